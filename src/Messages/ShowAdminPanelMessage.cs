/*
 * Messenger message without a payload, carrying only its sender.
 */
using MvvmCross.Plugin.Messenger;

namespace Citable.Core.Messages
{
    public class ShowAdminPanelMessage : MvxMessage
    {
        public ShowAdminPanelMessage(object sender) : base(sender)
        {
        }
    }
}
