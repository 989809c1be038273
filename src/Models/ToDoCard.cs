using MvvmCross.ViewModels;
using System;
using System.Linq;

namespace Citable.Core.Models
{
    public class ToDoCard : Card
    {
        public MvxObservableCollection<ToDoItem> ToDoList { get; set; }

        public ToDoCard() : base()
        {

        }

        public ToDoCard(DateTime dateCreated) : base(dateCreated)
        {
            CardType = CardType.ToDo;
            ToDoList = new MvxObservableCollection<ToDoItem>();
        }

        /// <summary>
        /// Deep-copies every item; a copy publishes no checked-changed message.
        /// </summary>
        public ToDoCard(ToDoCard toDoCard) : base(toDoCard)
        {
            ToDoList = new MvxObservableCollection<ToDoItem>(toDoCard.ToDoList.Select(x => new ToDoItem(x)));
        }

        /// <summary>
        /// Renders one line per item, with boxes only on non-header items and a newline between
        /// lines but none after the last: a header "Shop", an unchecked "Milk" and a checked "Eggs"
        /// give "Shop", "☐ Milk", "☑ Eggs"; an empty list gives an empty string.
        /// </summary>
        public string ToDoListToString()
        {
            string listInString = string.Empty;

            for (int i = 0; i < ToDoList.Count; i++)
            {
                ToDoItem item = ToDoList[i];
                if (!item.IsHeader)
                {
                    listInString += item.IsChecked ? "☑ " : "☐ ";
                }

                if (i < ToDoList.Count - 1)
                {
                    listInString += item.Text + Environment.NewLine;
                }
                else
                {
                    listInString += item.Text;
                }
            }

            return listInString;
        }
    }
}
