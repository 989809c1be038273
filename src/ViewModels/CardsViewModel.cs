/*
 * Lists active cards for one hashtag and handles swipes, undo and taps. The hashtag comes from
 * Prepare, before Initialize loads the list from the card service. While the view is shown, a
 * swipe message changes the swiped card's status, saves it and drops it from the list, remembering
 * it so an undo message can set it back to Active and reload. Tapping a card opens its detail
 * screen and then either removes it or reloads, depending on the bool that screen returns.
 */
using MvvmCross.ViewModels;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using System.Collections.Generic;
using System.Windows.Input;
using Citable.Core.Models;
using System.Threading.Tasks;
using System.Linq;
using Citable.Core.Interfaces;
using Citable.Core.Messages;
using MvvmCross.Plugin.Messenger;

namespace Citable.Core.ViewModels
{
    public class CardsViewModel : MvxViewModel<string>
    {
        MvxSubscriptionToken _tokenCardSwiped;
        MvxSubscriptionToken _tokenCardUndoLastSwipeAction;

        private IMvxNavigationService _navigationService;
        private IMvxMessenger _messenger;
        private ICardService _cardService;

        private MvxObservableCollection<Card> _cards;
        public MvxObservableCollection<Card> Cards { get => _cards; set => SetProperty(ref _cards, value); }
        /// <summary>
        /// Set by each swipe and read by undo, so only the most recent swipe can be undone.
        /// </summary>
        private Card _lastSwipedCard;
        public string Hashtag { get; set; }

        public CardsViewModel(
            IMvxNavigationService navigationService,
            IMvxMessenger messenger,
            ICardService cardService)
        {
            _navigationService = navigationService;
            _messenger = messenger;
            _cardService = cardService;
        }

        public override void Prepare(string parameter)
        {
            this.Hashtag = parameter;
        }

        public override Task Initialize()
        {
            ReadCards();
            return base.Initialize();
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            _tokenCardSwiped = _messenger.Subscribe<CardSwipedMessage>(OnCardSwipedMessage);
            _tokenCardUndoLastSwipeAction = _messenger.Subscribe<CardUndoLastSwipeActionMessage>(OnCardUndoLastSwipeActionMessage);
        }

        void OnCardUndoLastSwipeActionMessage(CardUndoLastSwipeActionMessage message)
        {
            // Undo always sets Active, whatever the swipe did, and re-reads the list from the
            // service instead of reinserting the card at its old position.
            _lastSwipedCard.CardStatus = CardStatus.Active;
            _lastSwipedCard.CardActionHistory.Add(new CardAction(CardActionType.CardRestored));
            _cardService.UpdateCard(_lastSwipedCard);
            ReadCards();
        }

        void OnCardSwipedMessage(CardSwipedMessage message)
        {

            // CardIndex is a position in Cards as currently shown, e.g. index 2 is the third
            // visible card.
            _lastSwipedCard = Cards[message.CardIndex];
            // Swipe actions other than Delete and Archive leave the card unchanged, but it is
            // still saved and removed from the list below.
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
            _cardService.UpdateCard(_lastSwipedCard);

            Cards.Remove(_lastSwipedCard);
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            _messenger.Unsubscribe<CardSwipedMessage>(_tokenCardSwiped);
            _messenger.Unsubscribe<CardUndoLastSwipeActionMessage>(_tokenCardUndoLastSwipeAction);
        }

        private void ReadCards()
        {
            // Both branches replace Cards with a new collection, so an empty result gives an empty
            // list rather than null.
            IEnumerable<Card> cards = _cardService.GetCards(CardStatus.Active, Hashtag);
            if (cards.Any())
            {
                Cards = new MvxObservableCollection<Card>(cards);
            }
            else
            {
                Cards = new MvxObservableCollection<Card>();
            }
        }

        public ICommand ItemTappedCommand => new MvxAsyncCommand<Card>(ShowCardDetailsPageAsync);

        public async Task ShowCardDetailsPageAsync(Card card)
        {
            // CardType picks the detail screen and the cast; a true result removes the card from
            // the list, false reloads the list from the service. Other card types do nothing.
            switch (card.CardType)
            {

                case CardType.Note:
                    if (await _navigationService.Navigate<NoteCardDetailsViewModel, NoteCard, bool>((NoteCard)card))
                    {
                        Cards.Remove(card);
                    }
                    else
                    {
                        ReadCards();
                    }
                    break;
                case CardType.ToDo:
                    if (await _navigationService.Navigate<ToDoCardDetailsViewModel, ToDoCard, bool>((ToDoCard)card))
                    {
                        Cards.Remove(card);
                    }
                    else
                    {
                        ReadCards();
                    }
                    break;
            }
        }
    }
}
