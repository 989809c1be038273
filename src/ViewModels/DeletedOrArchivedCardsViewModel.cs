/*
 * Lists deleted or archived cards, chosen by the status in the navigation parameter, and handles
 * restore swipes, undo and taps. Prepare stores the status and hashtag before Initialize loads the
 * list. While the view is shown, a swipe saves the swiped card, setting it to Active if the action
 * was Restore, and removes it from the list; undo puts the list's own status back on that card and
 * reloads. Tapping opens the detail screen, whose true result removes the card.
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
using Citable.Core.Parameters;

namespace Citable.Core.ViewModels
{
    public class DeletedOrArchivedCardsViewModel : MvxViewModel<DeletedCardsListViewModelParameter, bool>
    {
        private IMvxNavigationService _navigationService;
        private IMvxMessenger _messenger;
        private ICardService _cardService;

        MvxSubscriptionToken _tokenCardSwiped;
        MvxSubscriptionToken _tokenCardUndoLastSwipeAction;
        private MvxObservableCollection<Card> _cards;
        public MvxObservableCollection<Card> Cards { get => _cards; set => SetProperty(ref _cards, value); }

        /// <summary>
        /// Only Deleted and Archived load cards; any other status gives an empty list.
        /// </summary>
        public CardStatus ShowCardsWithStatus { get; set; }
        public string Hashtag { get; set; }

        public DeletedOrArchivedCardsViewModel(
            IMvxNavigationService navigationService,
            IMvxMessenger messenger,
            ICardService cardService)
        {
            _navigationService = navigationService;
            _messenger = messenger;
            _cardService = cardService;
        }

        public override void Prepare(DeletedCardsListViewModelParameter parameter)
        {
            ShowCardsWithStatus = parameter.CardStatus;
            Hashtag = parameter.Hashtag;
        }

        public override Task Initialize()
        {
            ReadCards();
            return base.Initialize();
        }

        private void ReadCards()
        {
            IEnumerable<Card> cardsSource;
            switch (ShowCardsWithStatus)
            {
                case CardStatus.Deleted:
                    // Deleted cards are read without the hashtag filter; only the archived list is
                    // narrowed by Hashtag.
                    cardsSource = _cardService.GetCards(CardStatus.Deleted);
                    break;
                case CardStatus.Archived:
                    cardsSource = _cardService.GetCards(CardStatus.Archived, Hashtag);
                    break;
                default:
                    cardsSource = new MvxObservableCollection<Card>();
                    break;
            }
            if (cardsSource.Any())
            {
                Cards = new MvxObservableCollection<Card>(cardsSource);
            }
            else
            {
                Cards = new MvxObservableCollection<Card>();
            }
        }

        public ICommand ItemTappedCommand
        {
            get => new MvxCommand<Card>((Card card)
                => MvxNotifyTask.Create(async () =>
                {
                    // The details screen returns true after restoring or permanently deleting, so
                    // the card no longer belongs in this list.
                    if (await _navigationService.Navigate<DeletedOrArchivedCardDetailsViewModel, Card, bool>(card))
                    {
                        Cards.Remove(card);
                    }
                }));
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            _tokenCardSwiped = _messenger.Subscribe<CardSwipedMessage>(OnCardSwipedMessage);
            _tokenCardUndoLastSwipeAction = _messenger.Subscribe<CardUndoLastSwipeActionMessage>(OnCardUndoLastSwipeActionMessage);
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            _messenger.Unsubscribe<CardSwipedMessage>(_tokenCardSwiped);
            _messenger.Unsubscribe<CardUndoLastSwipeActionMessage>(_tokenCardUndoLastSwipeAction);
        }

        /// <summary>
        /// Set by each swipe and used by undo, so only the latest swipe can be undone.
        /// </summary>
        Card _lastSwipedCard;
        void OnCardSwipedMessage(CardSwipedMessage message)
        {
            _lastSwipedCard = Cards[message.CardIndex];
            // Any other swipe action leaves the status as it is, yet the card is still saved and
            // removed from the list.
            if (message.SwipeAction == SwipeAction.Restore)
            {
                _lastSwipedCard.CardStatus = CardStatus.Active;
                _lastSwipedCard.CardActionHistory.Add(new CardAction(CardActionType.CardRestored));
            }
            _cardService.UpdateCard(_lastSwipedCard);
            Cards.Remove(_lastSwipedCard);
        }

        void OnCardUndoLastSwipeActionMessage(CardUndoLastSwipeActionMessage message)
        {
            // Undo reapplies the status this list shows, e.g. in the archived list a restored card
            // becomes Archived again with a CardArchived history entry; for any other status
            // nothing changes before saving and reloading.
            switch (ShowCardsWithStatus)
            {
                case CardStatus.Deleted:
                    _lastSwipedCard.CardStatus = CardStatus.Deleted;
                    _lastSwipedCard.CardActionHistory.Add(new CardAction(CardActionType.CardDeleted));
                    break;
                case CardStatus.Archived:
                    _lastSwipedCard.CardStatus = CardStatus.Archived;
                    _lastSwipedCard.CardActionHistory.Add(new CardAction(CardActionType.CardArchived));
                    break;
            }
            _cardService.UpdateCard(_lastSwipedCard);
            ReadCards();
        }
    }
}
