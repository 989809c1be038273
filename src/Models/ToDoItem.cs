using Citable.Core.Messages;
using MvvmCross;
using MvvmCross.Plugin.Messenger;

namespace Citable.Core.Models
{
    /// <summary>
    /// One checklist line; a header line shows without a checkbox.
    /// </summary>
    public class ToDoItem
    {
        private bool isChecked;
        public bool IsChecked
        {
            get => isChecked;
            // Only a real change publishes; setting the same value again stays silent.
            set
            {
                if (value != isChecked)
                {
                    // Snapshots the text before and after the change so listeners can record both
                    // forms in history.
                    string oldValue = this.ToString();

                    isChecked = value;

                    string newValue = this.ToString();

                    // Resolves the messenger on each change, so IMvxMessenger must be registered
                    // before any item is checked, including through its constructors.
                    var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
                    messenger.Publish(new ToDoItemCheckedChangedMessage(this, oldValue, newValue, isChecked));
                }
            }
        }
        public string Text { get; set; }
        public bool IsHeader { get; set; }

        public ToDoItem() : base()
        {
        }

        /// <summary>
        /// IsChecked is set after Text and IsHeader, so a message raised here carries the item's
        /// text, like "☑ Milk".
        /// </summary>
        public ToDoItem(bool isChecked, string text, bool isHeader = false)
        {
            Text = text;
            IsHeader = isHeader;
            IsChecked = isChecked;
        }

        /// <summary>
        /// A copy is no change, so the check is copied without a message.
        /// </summary>
        public ToDoItem(ToDoItem toDoItem)
        {
            isChecked = toDoItem.IsChecked;
            Text = toDoItem.Text;
            IsHeader = toDoItem.IsHeader;
        }

        public override string ToString()
        {
            string asString = string.Empty;

            if (!IsHeader)
            {
                asString += IsChecked ? "☑ " : "☐ ";
            }
            asString += Text;

            return asString;
        }
    }
}
