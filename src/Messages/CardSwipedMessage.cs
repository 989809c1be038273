/*
 * Messenger message announcing a swipe on a card, carrying the card's index and whether it was
 * deleted, archived or restored.
 */
using Citable.Core.Models;
using MvvmCross.Plugin.Messenger;

namespace Citable.Core.Messages
{
    public class CardSwipedMessage : MvxMessage
    {
        public int CardIndex { get; set; }
        public SwipeAction SwipeAction { get; set; }
        public CardSwipedMessage(object sender, int cardIndex, SwipeAction swipeAction) : base(sender)
        {
            CardIndex = cardIndex;
            SwipeAction = swipeAction;
        }
    }
}
