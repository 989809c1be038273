/*
 * Detail screen for a deleted or archived card, navigated to with the Card and returning a bool.
 * Restoring or permanently deleting changes the card's status, appends a history entry, saves it
 * through the card service and closes with true, which the list screen uses to drop the card.
 */
using MvvmCross.ViewModels;
using MvvmCross.Commands;
using Citable.Core.Models;
using System.Windows.Input;
using MvvmCross.Navigation;
using Citable.Core.Interfaces;

namespace Citable.Core.ViewModels
{
    public class DeletedOrArchivedCardDetailsViewModel : MvxViewModel<Card, bool>
    {
        private IMvxNavigationService _navigationService;
        private IDialogService _dialogService;
        private ICardService _cardService;

        public DeletedOrArchivedCardDetailsViewModel(
            IMvxNavigationService navigationService,
            IDialogService dialogService,
            ICardService cardService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _cardService = cardService;
        }

        public Card Card { get; set; }

        public override void Prepare(Card parameter)
        {
            Card = parameter;
        }

        public ICommand ItemTappedCommand
        {
            // Sets the colour on the shown Card object; this command makes no UpdateCard call.
            get => new MvxCommand<CardColor>(ItemTapped =>
            {
                Card.CardColor = ItemTapped;
            });
        }

        public ICommand PermanentlyDeleteCardClickCommand
        {
            // A plain tap only shows a hint; permanent deletion needs the long-click command
            // below.
            get => new MvxCommand(() => _dialogService.ShowMessage("Hold the button to permanently delete the card."));
        }

        public ICommand PermanentlyDeleteCardLongClickCommand
        {
            get => new MvxCommand(()
                => MvxNotifyTask.Create(async () =>
                 {
                     // Status, history entry and save all happen before the screen closes.
                     Card.CardStatus = CardStatus.PermanentlyDeleted;
                     Card.CardActionHistory.Add(new CardAction(CardActionType.CardPermanentlyDeleted));
                     _cardService.UpdateCard(Card);
                     await _navigationService.Close<bool>(this, true);
                 }));
        }

        public ICommand RestoreCardCommand
        {
            get => new MvxCommand(()
                    => MvxNotifyTask.Create(async () =>
                    {
                        Card.CardStatus = CardStatus.Active;
                        Card.CardActionHistory.Add(new CardAction(CardActionType.CardRestored));
                        _cardService.UpdateCard(Card);
                        await _navigationService.Close<bool>(this, true);
                    }));
        }

        public ICommand ShowCardHistoryCommand
        {
            // Opens the history screen with the same Card object.
            get => new MvxCommand(()
                    => MvxNotifyTask.Create(async () => await _navigationService.Navigate<CardHistoryViewModel, Card>(Card)));
        }
    }
}
