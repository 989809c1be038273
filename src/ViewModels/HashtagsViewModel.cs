/*
 * Shows the distinct hashtags of cards with one status and opens the matching card list when a
 * hashtag is tapped. Navigation passes the status into Prepare, and Initialize then fills Hashtags
 * from the card service. ViewAppearing refills it each time the page shows again, so changes made
 * on pages opened from here are picked up on return.
 */
using Citable.Core.Interfaces;
using Citable.Core.Models;
using Citable.Core.Parameters;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Citable.Core.ViewModels
{
    public class HashtagsViewModel : MvxViewModel<CardStatus>
    {
        private IMvxNavigationService _navigationService;
        private ICardService _cardService;

        /// <summary>
        /// Set once in Prepare before Initialize runs; both the hashtag query and the choice of
        /// target page in ShowCardsPageAsync depend on it.
        /// </summary>
        public CardStatus CardStatus { get; set; }


        private MvxObservableCollection<string> _hashtags;
        public MvxObservableCollection<string> Hashtags
        {
            get { return _hashtags; }
            set { SetProperty(ref _hashtags, value); }
        }

        public HashtagsViewModel(IMvxNavigationService navigationService, ICardService cardService)
        {
            _navigationService = navigationService;
            _cardService = cardService;
        }

        public override void Prepare(CardStatus parameter)
        {
            CardStatus = parameter;
        }

        public override Task Initialize()
        {
            ReadDistinctHashtags();

            return base.Initialize();
        }

        /// <summary>
        /// Replaces the whole collection rather than editing it, so SetProperty raises a change
        /// notification and bound views rebind; an empty result still yields an empty collection,
        /// never null.
        /// </summary>
        private void ReadDistinctHashtags()
        {
            var hashtags = _cardService.GetDistinctHashtags(CardStatus);
            if (hashtags.Any())
            {
                Hashtags = new MvxObservableCollection<string>(hashtags);
            }
            else
            {
                Hashtags = new MvxObservableCollection<string>();
            }
        }

        public ICommand ItemTappedCommand
        {
            get
            {
                // A new command object is built on every read of the property.
                return new MvxAsyncCommand<string>(ShowCardsPageAsync);
            }
        }

        /// <summary>
        /// Active cards go to CardsViewModel with the bare hashtag; Deleted and Archived go to the
        /// shared DeletedOrArchivedCardsViewModel with a parameter carrying both status and
        /// hashtag. Any other status, such as PermanentlyDeleted, matches no case and the tap does
        /// nothing.
        /// </summary>
        public async Task ShowCardsPageAsync(string hashtag)
        {
            switch (CardStatus)
            {
                case CardStatus.Active:
                    await _navigationService.Navigate<CardsViewModel, string>(hashtag);
                    break;
                case CardStatus.Deleted:
                    await _navigationService.Navigate<DeletedOrArchivedCardsViewModel, DeletedCardsListViewModelParameter>(new DeletedCardsListViewModelParameter(CardStatus.Deleted, hashtag));
                    break;
                case CardStatus.Archived:
                    await _navigationService.Navigate<DeletedOrArchivedCardsViewModel, DeletedCardsListViewModelParameter>(new DeletedCardsListViewModelParameter(CardStatus.Archived, hashtag));
                    break;
            }
        }

        public async Task ShowCardDetailsPageAsync(Card card)
        {
            switch (card.CardType)
            {
                case CardType.Note:
                    await _navigationService.Navigate<NoteCardDetailsViewModel, NoteCard, bool>((NoteCard)card);
                    break;
                case CardType.ToDo:
                    await _navigationService.Navigate<ToDoCardDetailsViewModel, ToDoCard, bool>((ToDoCard)card);
                    break;
            }
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            ReadDistinctHashtags();
        }
    }
}
