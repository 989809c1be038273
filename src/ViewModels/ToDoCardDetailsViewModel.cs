/*
 * Detail editor for one to-do card, opened with the card and returning a bool to its caller. Items
 * are added through commands here, while item deletions and check changes arrive as messenger
 * messages handled only while the view is visible. ViewAppearing snapshots the card.
 * ViewDisappearing appends history by comparing with that snapshot, saves through the card
 * service, then drops the subscriptions. Delete and archive set the status and close with true.
 */
using Citable.Core.Interfaces;
using Citable.Core.Messages;
using Citable.Core.Models;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Citable.Core.ViewModels
{
    public class ToDoCardDetailsViewModel : MvxViewModel<ToDoCard, bool>
    {
        private IMvxNavigationService _navigationService;
        private IMvxMessenger _messenger;
        private ICardService _cardService;

        /// <summary>
        /// Tokens for the ViewAppearing subscriptions; ViewDisappearing unsubscribes with them, so
        /// messages sent while the view is hidden are not handled.
        /// </summary>
        private MvxSubscriptionToken _tokenToDoItemDeleted;
        private MvxSubscriptionToken _tokenToDoItemCheckedChanged;

        public List<CardColor> CardColors { get; set; }
        /// <summary>
        /// Snapshot made by the copy constructor each time the view appears; FillCardActionHistory
        /// compares against it.
        /// </summary>
        public ToDoCard OldToDoCardValues { get; set; }
        public ToDoCard ToDoCard { get; set; }

        private string _hashtag;

        public string Hashtag
        {
            get { return _hashtag; }
            set { SetProperty(ref _hashtag, value); }
        }

        private string _toDoItemText;

        public string ToDoItemText
        {
            get { return _toDoItemText; }
            set { SetProperty(ref _toDoItemText, value); }
        }

        public ToDoCardDetailsViewModel(IMvxNavigationService navigationService, IMvxMessenger messenger, ICardService cardService)
        {
            _navigationService = navigationService;
            _messenger = messenger;
            _cardService = cardService;
            // Palette loaded once per view model instance, in the constructor.
            CardColors = _cardService.GetCardColors().ToList();
        }

        public override void Prepare(ToDoCard parameter)
        {
            ToDoCard = parameter;
        }

        public ICommand ItemTappedCommand
        {
            get
            {
                return new MvxCommand<CardColor>((ItemTapped) =>
                {
                    // Changes color in place; no history entry is written for color changes.
                    ToDoCard.CardColor = ItemTapped;
                });
            }
        }

        public ICommand AddToDoItemCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    ToDoItem newTask = new ToDoItem(false, ToDoItemText, false);
                    ToDoCard.ToDoList.Add(newTask);
                    ToDoCard.CardActionHistory.Add(new CardAction(CardActionType.ToDoItemAdded, newTask.ToString(), true));
                    ToDoItemText = String.Empty;
                });
            }
        }

        public ICommand AddToDoItemHeaderCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    ToDoItem newTask = new ToDoItem(false, ToDoItemText, true);
                    ToDoCard.ToDoList.Add(newTask);
                    ToDoCard.CardActionHistory.Add(new CardAction(CardActionType.ToDoItemAdded, newTask.ToString(), true));
                    ToDoItemText = String.Empty;
                });
            }
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            OldToDoCardValues = new ToDoCard(ToDoCard);
            _tokenToDoItemDeleted = _messenger.Subscribe<ToDoItemDeletedMessage>(OnDeleteToDoItemMessage);
            _tokenToDoItemCheckedChanged = _messenger.Subscribe<ToDoItemCheckedChangedMessage>(OnToDoItemCheckedChangedMessage);
        }

        private void OnToDoItemCheckedChangedMessage(ToDoItemCheckedChangedMessage message)
        {
            // The entry type follows the new checked state; OldValue and NewValue are copied from
            // the message as sent.
            if (message.NewIsCheckedValue)
                ToDoCard.CardActionHistory.Add(new CardAction(CardActionType.ToDoItemChecked, message.OldValue, message.NewValue));
            else
                ToDoCard.CardActionHistory.Add(new CardAction(CardActionType.ToDoItemUnchecked, message.OldValue, message.NewValue));
        }

        private void OnDeleteToDoItemMessage(ToDoItemDeletedMessage message)
        {
            // Removes by the item instance carried in the message; the removal is logged even if
            // the item was not in this card's list.
            ToDoCard.ToDoList.Remove(message.ToDoItem);
            ToDoCard.CardActionHistory.Add(new CardAction(CardActionType.ToDoItemRemoved, message.ToDoItem.ToString(), false));
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            // History is filled before UpdateCard so the new entries are saved; unsubscribing
            // comes last.
            FillCardActionHistory();
            _cardService.UpdateCard(ToDoCard);
            _messenger.Unsubscribe<ToDoItemDeletedMessage>(_tokenToDoItemDeleted);
            _messenger.Unsubscribe<ToDoItemCheckedChangedMessage>(_tokenToDoItemCheckedChanged);
        }

        private void FillCardActionHistory()
        {
            string oldToDoList = OldToDoCardValues.ToDoListToString();
            string newToDoList = ToDoCard.ToDoListToString();
            if (oldToDoList != newToDoList)
            {
                ToDoCard.CardActionHistory.Add(new CardAction(CardActionType.ToDoListModified, oldToDoList, newToDoList));
                ToDoCard.DateLastModified = DateTime.Now;
            }
            if (ToDoCard.CardStatus != OldToDoCardValues.CardStatus)
            {
                switch (ToDoCard.CardStatus)
                {
                    case CardStatus.Deleted:
                        ToDoCard.CardActionHistory.Add(new CardAction(CardActionType.CardDeleted));
                        break;
                    case CardStatus.Archived:
                        ToDoCard.CardActionHistory.Add(new CardAction(CardActionType.CardArchived));
                        break;
                }
            }
            if (ToDoCard.Title != OldToDoCardValues.Title)
            {
                ToDoCard.CardActionHistory.Add(new CardAction(CardActionType.TitleModified, OldToDoCardValues.Title, ToDoCard.Title));
                ToDoCard.DateLastModified = DateTime.Now;
            }
        }

        public ICommand DeleteToDoCardCommand
        {
            get
            {
                return new MvxCommand(() => MvxNotifyTask.Create(async () =>
                {
                    ToDoCard.CardStatus = CardStatus.Deleted;
                    // Closing with true makes MainViewModel remove the card from its list instead
                    // of rereading.
                    await _navigationService.Close(this, true);
                }));
            }
        }

        public ICommand ArchiveToDoCardCommand
        {
            get
            {
                return new MvxCommand(() => MvxNotifyTask.Create(async () =>
                {
                    ToDoCard.CardStatus = CardStatus.Archived;
                    await _navigationService.Close(this, true);
                }));
            }
        }

        public ICommand ShowToDoCardHistoryCommand
        {
            get
            {
                return new MvxCommand(() => MvxNotifyTask.Create(async () =>
                {
                    await _navigationService.Navigate<CardHistoryViewModel, Card>(ToDoCard);
                }));
            }
        }

        public ICommand AddHashtagCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Rejects null, empty and the lone "#"; no duplicate check is made, and the
                    // addition is logged at once.
                    if (!String.IsNullOrEmpty(Hashtag) && Hashtag != "#")
                    {
                        ToDoCard.Hashtags.Add(Hashtag);
                        ToDoCard.CardActionHistory.Add(new CardAction(CardActionType.HashtagAdded, Hashtag, true));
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
            // The HashtagRemoved entry is added whether or not the hashtag was present.
            ToDoCard.Hashtags.Remove(hashtag);
            ToDoCard.CardActionHistory.Add(new CardAction(CardActionType.HashtagRemoved, hashtag, false));
        }
    }
}
