/*
 * Receives a Card as navigation parameter in Prepare and exposes it for the history screen.
 */
using MvvmCross.ViewModels;
using Citable.Core.Models;

namespace Citable.Core.ViewModels
{
    public class CardHistoryViewModel : MvxViewModel<Card>
    {
        public Card Card { get; set; }

        public override void Prepare(Card card)
        {
            this.Card = card;
        }
    }
}
