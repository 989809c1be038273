/*
 * A card color as a pair of strings, bright and pale; Card picks one at random from the card
 * service.
 */
using MvvmCross.ViewModels;

namespace Citable.Core.Models
{
    public class CardColor : MvxNotifyPropertyChanged
    {
        public string Bright { get; set; }
        public string Pale { get; set; }

        public CardColor(string bright, string pale)
        {
            Bright = bright;
            Pale = pale;
        }

        public CardColor()
        {
        }
    }
}
