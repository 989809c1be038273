// Stands in for the phone platform: its pages, drawn as text, and the taps and gestures on them,
// typed as lines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Citable.Core.Interfaces;
using Citable.Core.Messages;
using Citable.Core.Models;
using Citable.Core.ViewModels;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace ConsolePlatform
{
    public class Terminal
    {
        private readonly Setup _setup;
        private readonly TextWriter _output;

        public Terminal(Setup setup, TextWriter output)
        {
            _setup = setup;
            _output = output;
        }

        private object Page => _setup.Pages.Top;

        /// <summary>
        /// Runs one typed line on the UI thread; false when it ends the program.
        /// </summary>
        public bool Execute(string line)
        {
            if (line.Trim() == "back" && _setup.Pages.Count <= 1)
                return false;
            _setup.UiThread.Run(() => Interpret(line));
            return true;
        }

        private void Interpret(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;
            IMvxMessenger messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            PropertyInfo command = Page.GetType().GetProperty(words[0]);
            if (command != null && typeof(ICommand).IsAssignableFrom(command.PropertyType))
                RunCommand((ICommand)command.GetValue(Page), line.TrimStart().Substring(words[0].Length));
            else if (words[0] == "back")
                Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(_setup.Pages.Top);
            else if (words[0] == "undo")
                messenger.Publish(new CardUndoLastSwipeActionMessage(this));
            else if (words[0] == "admin")
                messenger.Publish(new ShowAdminPanelMessage(this));
            else if (words[0] == "swipe" && words.Length == 3 && int.TryParse(words[1], out int cardIndex)
                && Enum.TryParse(words[2], out SwipeAction swipeAction))
                messenger.Publish(new CardSwipedMessage(this, cardIndex, swipeAction));
            else if (words[0] == "remove-item" && words.Length == 2)
            {
                if (TryItem((Page as ToDoCardDetailsViewModel)?.ToDoCard.ToDoList, words[1], out object item))
                    messenger.Publish(new ToDoItemDeletedMessage(this, (ToDoItem)item));
                else
                    _output.WriteLine("No to-do item " + words[1] + " on this page.");
            }
            else if (line.Contains('='))
                SetPath(line.Substring(0, line.IndexOf('=')).Trim(), line.Substring(line.IndexOf('=') + 1));
            else
                _output.WriteLine("Unknown: " + line.Trim());
        }

        /// <summary>
        /// A Card argument is an index into the page's Cards, a CardColor an index into the colour
        /// list, a string the rest of the line.
        /// </summary>
        private void RunCommand(ICommand command, string argument)
        {
            Type parameterType = command.GetType().GetGenericArguments().FirstOrDefault();
            string text = argument.StartsWith(" ") ? argument.Substring(1) : argument;
            if (parameterType == null || parameterType == typeof(string))
            {
                command.Execute(parameterType == null ? null : text);
                return;
            }
            IList list = parameterType == typeof(CardColor)
                ? Mvx.IoCProvider.Resolve<ICardService>().GetCardColors().ToList()
                : Page.GetType().GetProperty("Cards")?.GetValue(Page) as IList;
            if (TryItem(list, text, out object item))
                command.Execute(item);
            else
                _output.WriteLine("No " + parameterType.Name + " at index '" + text.Trim() + "'.");
        }

        /// <summary>
        /// The list's item at the typed index, when the list exists and the index is in it.
        /// </summary>
        private static bool TryItem(IList list, string index, out object item)
        {
            int i = -1;
            bool found = list != null && int.TryParse(index, out i) && i >= 0 && i < list.Count;
            item = found ? list[i] : null;
            return found;
        }

        /// <summary>
        /// Sets a string or bool property by a dotted path, such as ToDoCard.ToDoList.0.IsChecked.
        /// </summary>
        private void SetPath(string path, string value)
        {
            object target = Page;
            string[] names = path.Split('.');
            foreach (string name in names.Take(names.Length - 1))
            {
                target = TryItem(target as IList, name, out object item)
                    ? item
                    : target?.GetType().GetProperty(name)?.GetValue(target);
            }
            PropertyInfo property = target?.GetType().GetProperty(names.Last());
            if (property == null || !property.CanWrite || (property.PropertyType != typeof(string) && property.PropertyType != typeof(bool)))
                _output.WriteLine("No string or bool property " + path + " on this page.");
            else if (property.PropertyType == typeof(bool) && !bool.TryParse(value.Trim(), out _))
                _output.WriteLine("Not true or false: " + value);
            else
                property.SetValue(target, property.PropertyType == typeof(bool) ? bool.Parse(value.Trim()) : value);
        }

        /// <summary>
        /// Prints the top page: its name, its data and the names of its commands.
        /// </summary>
        public void PrintScreen()
        {
            _output.WriteLine("== " + Page.GetType().Name + " ==");
            var commands = new List<string>();
            foreach (PropertyInfo property in Page.GetType().GetProperties())
            {
                object value = property.GetValue(Page);
                if (value is ICommand)
                    commands.Add(property.Name);
                else if (value is Card card)
                    PrintCard(property.Name + ":", card, Page is CardHistoryViewModel);
                else if (value is IEnumerable<Card> cards)
                {
                    _output.WriteLine(property.Name + ":");
                    int i = 0;
                    foreach (Card each in cards)
                        PrintCard("  [" + i++ + "]", each, false);
                }
                else if (value is IEnumerable<CardColor> colors)
                    _output.WriteLine(property.Name + ": " + string.Join(" ", colors.Select((c, i) => "[" + i + "] " + c.Bright)));
                else if (value is IEnumerable<string> strings)
                    _output.WriteLine(property.Name + ": " + string.Join(" ", strings.Select((s, i) => "[" + i + "] \"" + s + "\"")));
                else
                    _output.WriteLine(property.Name + ": " + value);
            }
            _output.WriteLine("Commands: " + string.Join(" ", commands));
        }

        private void PrintCard(string label, Card card, bool withHistory)
        {
            _output.WriteLine(label + " Id " + card.Id + " | " + card.CardType + " | " + card.CardStatus + " | " + card.CardColor?.Bright + " | " + card.Title);
            if (card is NoteCard noteCard)
                _output.WriteLine("      Text: " + noteCard.Text);
            if (card is ToDoCard toDoCard && toDoCard.ToDoList != null)
            {
                for (int i = 0; i < toDoCard.ToDoList.Count; i++)
                    _output.WriteLine("      " + i + ". " + toDoCard.ToDoList[i] + (toDoCard.ToDoList[i].IsHeader ? " (header)" : ""));
            }
            if (card.Hashtags != null)
                _output.WriteLine("      Hashtags: " + string.Join(" ", card.Hashtags));
            if (withHistory)
            {
                foreach (CardAction action in card.CardActionHistory)
                    _output.WriteLine("      " + action.ModifiedDateTime.ToString("yyyy-MM-dd HH:mm:ss") + " " + action.ChangedPropertyName
                        + ": \"" + OneLine(action.OldValue) + "\" -> \"" + OneLine(action.NewValue) + "\"");
            }
        }

        private static string OneLine(string value) => value?.Replace(Environment.NewLine, " / ");
    }
}
