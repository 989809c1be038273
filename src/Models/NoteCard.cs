/*
 * Card whose body is a Text string with change notification; only the dated constructor sets
 * CardType to Note, and the copy constructor adds Text to the base copy.
 */
using MvvmCross.ViewModels;
using System;

namespace Citable.Core.Models
{
    public class NoteCard : Card
    {
        private string _text;
        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }
        public NoteCard() : base()
        {
        }

        public NoteCard(DateTime dateCreated) : base(dateCreated)
        {
            CardType = CardType.Note;
        }

        public NoteCard(NoteCard noteCard) : base(noteCard)
        {
            Text = noteCard.Text;
        }
    }
}
