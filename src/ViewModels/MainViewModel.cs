/*
 * Main list of active cards with swipe to delete or archive, a one-step undo, and entry points to
 * create cards and browse deleted, archived and hashtag views. Swipe and undo arrive as messenger
 * messages, subscribed in ViewAppearing and unsubscribed in ViewDisappearing, and both handlers
 * share _lastSwipedCard. Card edits go through the details pages, whose bool result decides
 * whether the list drops the card locally or rereads it from the card service.
 */
using Citable.Core.Interfaces;
using Citable.Core.Messages;
using Citable.Core.Models;
using Citable.Core.Parameters;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Citable.Core.ViewModels
{
    public class MainViewModel : MvxViewModel
    {
        private IMvxNavigationService _navigationService;
        private IMvxMessenger _messenger;
        private ICardService _cardService;

        /// <summary>
        /// Kept so ViewDisappearing can unsubscribe the same handlers that ViewAppearing
        /// subscribed; each appearance creates new subscriptions.
        /// </summary>
        private MvxSubscriptionToken _tokenCardSwiped;
        private MvxSubscriptionToken _tokenCardUndoLastSwipeAction;

        private MvxObservableCollection<Card> _cards;
        public MvxObservableCollection<Card> Cards
        {
            get { return _cards; }
            set { SetProperty(ref _cards, value); }
        }

        public MainViewModel(IMvxNavigationService navigationService, IMvxMessenger messenger, ICardService cardService)
        {
            _navigationService = navigationService;
            _messenger = messenger;
            _cardService = cardService;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // Reloading on every appearance refreshes the list after a child page changed cards.
            ReadCards();
            _tokenCardSwiped = _messenger.Subscribe<CardSwipedMessage>(OnCardSwipedMessage);
            _tokenCardUndoLastSwipeAction = _messenger.Subscribe<CardUndoLastSwipeActionMessage>(OnCardUndoLastSwipeActionMessage);
        }

        /// <summary>
        /// Only the most recent swipe is remembered; each new swipe overwrites it, so undo restores
        /// just that one card.
        /// </summary>
        private Card _lastSwipedCard;

        /// <summary>
        /// Whatever the card's earlier status, undo sets it back to Active, logs CardRestored and
        /// saves it. It then reloads the full list from the service instead of reinserting the
        /// card, so its position comes from GetCards.
        /// </summary>
        private void OnCardUndoLastSwipeActionMessage(CardUndoLastSwipeActionMessage message)
        {
            _lastSwipedCard.CardStatus = CardStatus.Active;
            _lastSwipedCard.CardActionHistory.Add(new CardAction(CardActionType.CardRestored));
            _cardService.UpdateCard(_lastSwipedCard);
            ReadCards();
        }

        private void OnCardSwipedMessage(CardSwipedMessage message)
        {
            // CardIndex is used as a position in the current Cards, so it must match the list as
            // displayed; after each Remove the later cards shift down by one.
            _lastSwipedCard = Cards[message.CardIndex];
            switch (message.SwipeAction)
            {
                case SwipeAction.Delete:
                    _lastSwipedCard.CardStatus = CardStatus.Deleted;
                    _lastSwipedCard.CardActionHistory.Add(new CardAction(CardActionType.CardDeleted));
                    break;
                case SwipeAction.Archive:
                    _lastSwipedCard.CardStatus = CardStatus.Archived;
                    _lastSwipedCard.CardActionHistory.Add(new CardAction(CardActionType.CardArchived));
                    break;
            }
            // Runs for every swipe action; an action other than Delete or Archive still saves the
            // card and removes it from the list without changing its status.
            _cardService.UpdateCard(_lastSwipedCard);
            Cards.Remove(_lastSwipedCard);
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            _messenger.Unsubscribe<CardSwipedMessage>(_tokenCardSwiped);
            _messenger.Unsubscribe<CardUndoLastSwipeActionMessage>(_tokenCardUndoLastSwipeAction);
        }

        /// <summary>
        /// A new collection replaces the old one so SetProperty notifies the view; an empty result
        /// gives an empty collection.
        /// </summary>
        private void ReadCards()
        {
            var cards = _cardService.GetCards(CardStatus.Active);
            if (cards.Any())
            {
                Cards = new MvxObservableCollection<Card>(cards);
            }
            else
            {
                Cards = new MvxObservableCollection<Card>();
            }
        }

        public ICommand ItemTappedCommand
        {
            get
            {
                return new MvxAsyncCommand<Card>(ShowCardDetailsPageAsync);
            }
        }

        /// <summary>
        /// Awaits the details page's bool result. True, which that page returns when it closes
        /// itself after delete or archive, removes the card locally. Otherwise the list is reread
        /// so edits saved by the details page show up.
        /// </summary>
        public async Task ShowCardDetailsPageAsync(Card card)
        {
            switch (card.CardType)
            {
                case CardType.Note:
                    bool isCardDeleted = await _navigationService.Navigate<NoteCardDetailsViewModel, NoteCard, bool>((NoteCard)card);
                    if (isCardDeleted)
                        Cards.Remove(card);
                    else
                        ReadCards();
                    break;
                case CardType.ToDo:
                    bool isToDoCardDeleted = await _navigationService.Navigate<ToDoCardDetailsViewModel, ToDoCard, bool>((ToDoCard)card);
                    if (isToDoCardDeleted)
                        Cards.Remove(card);
                    else
                        ReadCards();
                    break;
            }
        }

        public ICommand AddNewNoteCardCommand
        {
            get
            {
                return new MvxCommand(() => MvxNotifyTask.Create(async () => await ShowNoteCardDetailsPageAsync()));
            }
        }

        public async Task ShowNoteCardDetailsPageAsync()
        {
            // The service's CreateCard receives a blank card stamped with the current time, and
            // the card it returns is cast to NoteCard. That card is then opened through
            // ShowCardDetailsPageAsync so the same result handling applies.
            NoteCard newNoteCard = (NoteCard)_cardService.CreateCard(new NoteCard(DateTime.Now));
            await ShowCardDetailsPageAsync(newNoteCard);
        }

        public ICommand AddNewToDoCardCommand
        {
            get
            {
                return new MvxCommand(() => MvxNotifyTask.Create(async () => await ShowToDoCardDetailsPageAsync()));
            }
        }

        public async Task ShowToDoCardDetailsPageAsync()
        {
            ToDoCard newToDoCard = (ToDoCard)_cardService.CreateCard(new ToDoCard(DateTime.Now));
            await ShowCardDetailsPageAsync(newToDoCard);
        }

        public ICommand ShowDeletedCardsCommand
        {
            get
            {
                return new MvxCommand(() => MvxNotifyTask.Create(async () => await ShowCardsPageAsync(CardStatus.Deleted)));
            }
        }

        public async Task ShowCardsPageAsync(CardStatus cardStatus)
        {
            // Passes the literal "#" as the hashtag in the parameter.
            await _navigationService.Navigate<DeletedOrArchivedCardsViewModel, DeletedCardsListViewModelParameter>(new DeletedCardsListViewModelParameter(cardStatus, "#"));
        }

        public ICommand ShowArchivedCardsCommand
        {
            get
            {
                // Archived cards are reached through the hashtag page with status Archived, unlike
                // deleted cards, which open their list directly.
                return new MvxCommand(() => MvxNotifyTask.Create(async () => await ShowHashtagsPageAsync(CardStatus.Archived)));
            }
        }

        public ICommand ShowHashtagsCommand
        {
            get
            {
                return new MvxCommand(() => MvxNotifyTask.Create(async () => await ShowHashtagsPageAsync(CardStatus.Active)));
            }
        }

        public async Task ShowHashtagsPageAsync(CardStatus cardStatus)
        {
            await _navigationService.Navigate<HashtagsViewModel, CardStatus>(cardStatus);
        }
    }
}
