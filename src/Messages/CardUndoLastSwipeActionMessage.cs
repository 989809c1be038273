/*
 * Messenger message without a payload; only its sender and type are carried.
 */
using MvvmCross.Plugin.Messenger;

namespace Citable.Core.Messages
{
    public class CardUndoLastSwipeActionMessage : MvxMessage
    {
        public CardUndoLastSwipeActionMessage(object sender) : base(sender)
        {
        }
    }
}
