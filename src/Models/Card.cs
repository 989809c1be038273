/*
 * Base card model in which Title, Hashtags, CardColor and both dates raise change notifications
 * through SetProperty, while Id, status, type, importance and the action history are plain
 * properties. The dated constructor builds a new card, the parameterless one only creates an empty
 * hashtag list, and the copy constructor takes only Title and CardStatus, leaving every other
 * member at its default.
 */
using MvvmCross;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Citable.Core.Models
{
    public class Card : MvxNotifyPropertyChanged
    {
        private MvxObservableCollection<string> _hashtags;
        private CardColor _cardColor;
        private string _title;
        private DateTime _dateCreated;
        private DateTime _dateLastModified;

        public int Id { get; set; }

        public MvxObservableCollection<string> Hashtags
        {
            get => _hashtags;
            set => SetProperty(ref _hashtags, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public CardColor CardColor
        {
            get => _cardColor;
            set => SetProperty(ref _cardColor, value);
        }

        public DateTime DateCreated
        {
            get => _dateCreated;
            set => SetProperty(ref _dateCreated, value);
        }

        public DateTime DateLastModified
        {
            get => _dateLastModified;
            set => SetProperty(ref _dateLastModified, value);
        }
        public CardStatus CardStatus { get; set; }

        public List<CardAction> CardActionHistory { get; set; }

        public CardType CardType { get; set; }

        public bool IsImportant { get; set; }

        public Card()
        {
            Hashtags = new MvxObservableCollection<string>();
        }

        public Card(DateTime dateCreated)
        {
            DateCreated = dateCreated;
            DateLastModified = dateCreated;

            // An ICardService must be registered in the MvvmCross IoC container before any dated
            // card is built.
            List<CardColor> cardColors = Mvx.IoCProvider.Resolve<Interfaces.ICardService>().GetCardColors().ToList();
            // Random.Next(n) yields 0 to n-1, so with three colors the index is 0, 1 or 2; an
            // empty color list would throw here.
            CardColor = cardColors[new Random().Next(cardColors.Count)];

            CardStatus = CardStatus.Active;
            CardActionHistory = new List<CardAction>();
            CardActionHistory.Add(new CardAction(CardActionType.CardCreated));

            Hashtags = new MvxObservableCollection<string>();
        }

        public Card(Card card)
        {
            Title = card.Title;
            CardStatus = card.CardStatus;
        }
    }
}
