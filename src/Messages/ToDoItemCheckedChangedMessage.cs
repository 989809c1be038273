using MvvmCross.Plugin.Messenger;

namespace Citable.Core.Messages
{
    public class ToDoItemCheckedChangedMessage : MvxMessage
    {
        public string OldValue { get; set; }
        public string NewValue { get; set; }
        public bool NewIsCheckedValue { get; set; }

        public ToDoItemCheckedChangedMessage(object sender, string oldValue, string newValue, bool newIsCheckedValue) : base(sender)
        {
            OldValue = oldValue;
            NewValue = newValue;
            NewIsCheckedValue = newIsCheckedValue;
        }
    }
}
