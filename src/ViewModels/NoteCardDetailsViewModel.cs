/*
 * Detail editor for one note card, opened with the card and returning a bool to its caller.
 * ViewAppearing snapshots the card, and the commands edit color, hashtags and status in place.
 * ViewDisappearing compares the card with the snapshot to append history entries before saving it
 * through the card service. Delete and archive only set the status and close with true; their
 * history entry and the save happen in ViewDisappearing.
 */
using Citable.Core.Interfaces;
using Citable.Core.Models;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Citable.Core.ViewModels
{
    public class NoteCardDetailsViewModel : MvxViewModel<NoteCard, bool>
    {
        private IMvxNavigationService _navigationService;
        private ICardService _cardService;

        public List<CardColor> CardColors { get; set; }
        /// <summary>
        /// Snapshot made by the copy constructor each time the view appears; FillCardActionHistory
        /// compares against it.
        /// </summary>
        public NoteCard OldNoteCardValues { get; set; }
        public NoteCard NoteCard { get; set; }

        private string _hashtag;

        public string Hashtag
        {
            get { return _hashtag; }
            set { SetProperty(ref _hashtag, value); }
        }


        public NoteCardDetailsViewModel(IMvxNavigationService navigationService, ICardService cardService)
        {
            _navigationService = navigationService;
            _cardService = cardService;
            // Palette loaded once per view model instance, in the constructor.
            CardColors = _cardService.GetCardColors().ToList();
        }

        public override void Prepare(NoteCard parameter)
        {
            NoteCard = parameter;
        }

        public ICommand ItemTappedCommand
        {
            get
            {
                return new MvxCommand<CardColor>((ItemTapped) =>
                {
                    // Changes color in place; FillCardActionHistory logs no entry for color
                    // changes.
                    NoteCard.CardColor = ItemTapped;
                });
            }
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            OldNoteCardValues = new NoteCard(NoteCard);
        }
        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            // History must be filled before UpdateCard so the new entries are saved with the card.
            FillCardActionHistory();
            _cardService.UpdateCard(NoteCard);
        }

        /// <summary>
        /// Example: a title changed from "A" to "B" with the text untouched adds one TitleModified
        /// entry holding "A" and "B" and sets DateLastModified. A status change adds CardDeleted or
        /// CardArchived but does not touch DateLastModified; any other new status adds nothing.
        /// </summary>
        private void FillCardActionHistory()
        {
            if (NoteCard.Title != OldNoteCardValues.Title)
            {
                NoteCard.CardActionHistory.Add(new CardAction(CardActionType.TitleModified, OldNoteCardValues.Title, NoteCard.Title));
                NoteCard.DateLastModified = DateTime.Now;
            }
            if (NoteCard.Text != OldNoteCardValues.Text)
            {
                NoteCard.CardActionHistory.Add(new CardAction(CardActionType.TextModified, OldNoteCardValues.Text, NoteCard.Text));
                NoteCard.DateLastModified = DateTime.Now;
            }
            if (NoteCard.CardStatus != OldNoteCardValues.CardStatus)
            {
                switch (NoteCard.CardStatus)
                {
                    case CardStatus.Deleted:
                        NoteCard.CardActionHistory.Add(new CardAction(CardActionType.CardDeleted));
                        break;
                    case CardStatus.Archived:
                        NoteCard.CardActionHistory.Add(new CardAction(CardActionType.CardArchived));
                        break;
                }
            }
        }

        public ICommand DeleteNoteCardCommand
        {
            get
            {
                return new MvxCommand(() => MvxNotifyTask.Create(async () =>
                {
                    NoteCard.CardStatus = CardStatus.Deleted;
                    // Closing with true tells MainViewModel to drop the card from its list instead
                    // of rereading.
                    await _navigationService.Close(this, true);
                }));
            }
        }

        public ICommand ArchiveNoteCardCommand
        {
            get
            {
                return new MvxCommand(() => MvxNotifyTask.Create(async () =>
                {
                    NoteCard.CardStatus = CardStatus.Archived;
                    await _navigationService.Close(this, true);
                }));
            }
        }

        public ICommand ShowNoteCardHistoryCommand
        {
            get
            {
                return new MvxCommand(() => MvxNotifyTask.Create(async () =>
                {
                    await _navigationService.Navigate<CardHistoryViewModel, Card>(NoteCard);
                }));
            }
        }

        public ICommand AddHashtagCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Rejects null, empty and the lone "#". No duplicate check is made here, and
                    // the hashtag is logged at once rather than in FillCardActionHistory.
                    if (!String.IsNullOrEmpty(Hashtag) && Hashtag != "#")
                    {
                        NoteCard.Hashtags.Add(Hashtag);
                        NoteCard.CardActionHistory.Add(new CardAction(CardActionType.HashtagAdded, Hashtag, true));
                        Hashtag = String.Empty;
                    }
                });
            }
        }

        public ICommand HashtagItemTappedCommand
        {
            get { return new MvxCommand<string>(RemoveHashtag); }
        }

        public void RemoveHashtag(string hashtag)
        {
            // The HashtagRemoved entry is added whether or not the hashtag was in the list.
            NoteCard.Hashtags.Remove(hashtag);
            NoteCard.CardActionHistory.Add(new CardAction(CardActionType.HashtagRemoved, hashtag, false));
        }
    }
}
