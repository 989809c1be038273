/*
 * Read-only list of permanently deleted cards; tapping one opens its history page.
 */
using Citable.Core.Interfaces;
using Citable.Core.Models;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Citable.Core.ViewModels
{
    public class PermanentlyDeletedCardsListViewModel : MvxViewModel
    {
        private IMvxNavigationService _navigationService;
        private ICardService _cardService;

        /// <summary>
        /// Plain auto-property with no change notification; it is filled only in Initialize, so the
        /// list does not refresh when the page reappears.
        /// </summary>
        public MvxObservableCollection<Card> Cards { get; set; }

        public PermanentlyDeletedCardsListViewModel(IMvxNavigationService navigationService, ICardService cardService)
        {
            _navigationService = navigationService;
            _cardService = cardService;
        }
        public override Task Initialize()
        {
            ReadCards();

            return base.Initialize();
        }

        /// <summary>
        /// An empty result gives an empty collection, never null.
        /// </summary>
        private void ReadCards()
        {
            var cards = _cardService.GetCards(CardStatus.PermanentlyDeleted);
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
                // MvxNotifyTask.Create starts the async navigation from this synchronous command
                // and passes the tapped card itself to CardHistoryViewModel.
                return new MvxCommand<Card>((card) =>
                   MvxNotifyTask.Create(async () =>
                   {
                       await _navigationService.Navigate<CardHistoryViewModel, Card>(card);
                   }));
            }
        }
    }
}
