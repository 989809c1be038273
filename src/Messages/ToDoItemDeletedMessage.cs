using Citable.Core.Models;
using MvvmCross.Plugin.Messenger;

namespace Citable.Core.Messages
{
    /// <summary>
    /// Carries the removed item by reference, not a copy.
    /// </summary>
    public class ToDoItemDeletedMessage : MvxMessage
    {
        public ToDoItem ToDoItem { get; set; }

        public ToDoItemDeletedMessage(object sender, ToDoItem toDoItem) : base(sender)
        {
            ToDoItem = toDoItem;
        }
    }
}
