/*
 * Checks the rules under the jobs by calling the services that the program registers directly,
 * with cards stored through ProgramTest.Add. The tests cover how a to-do list is written as text,
 * how the note and to-do services filter by status, hashtag and count, and how ICardService sorts,
 * routes and lists hashtags. Further tests cover how import refuses a type that is not a card, and
 * when checking an item sends a message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Citable.Core.Interfaces;
using Citable.Core.Messages;
using Citable.Core.Models;
using Citable.Core.ViewModels;
using MvvmCross.Plugin.Messenger;
using Xunit;

// The tests share the static IoC container, so they do not run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Citable.Core.Tests
{
    /// <summary>
    /// The rules that the jobs rest on, through the services that the program registers.
    /// </summary>
    public class RuleTests : ProgramTest
    {
        [Fact]
        public void ToDoListToStringBoxesItemsButNotHeadersAndEndsWithoutNewline()
        {
            // An empty list gives the empty string; a header, made with the third constructor
            // argument true, has no box, and no newline follows the last line.
            var card = new ToDoCard(DateTime.Now);
            Assert.Equal("", card.ToDoListToString());

            card.ToDoList.Add(new ToDoItem(true, "Milk"));
            card.ToDoList.Add(new ToDoItem(false, "Later", true));
            card.ToDoList.Add(new ToDoItem(false, "Eggs"));
            Assert.Equal("☑ Milk" + Environment.NewLine + "Later" + Environment.NewLine + "☐ Eggs", card.ToDoListToString());
        }

        [Fact]
        public void NoteCardsAreFilteredByStatusHashtagAndCount()
        {
            AssertFilters(Resolve<INoteCardService>().GetNoteCards, d => new NoteCard(d));
        }

        [Fact]
        public void ToDoCardsAreFilteredByStatusHashtagAndCount()
        {
            AssertFilters(Resolve<IToDoCardService>().GetToDoCards, d => new ToDoCard(d));
        }

        /// <summary>
        /// Runs the same filter cases against the note or the to-do service: get takes a status, a
        /// hashtag, a flag and a count, with -1 meaning no count.
        /// </summary>
        private void AssertFilters<T>(Func<CardStatus, string, bool, int, IEnumerable<T>> get, Func<DateTime, T> create) where T : Card
        {
            Add(create(DateTime.Now), "home", CardStatus.Active, "#home");
            Add(create(DateTime.Now), "none");
            Add(create(DateTime.Now), "work", CardStatus.Active, "#work", "#home");
            Add(create(DateTime.Now), "archived", CardStatus.Archived, "#home");

            // A null hashtag filters by status only; "" keeps the cards without hashtags and "#"
            // those with any.
            Assert.Equal(new[] { "home", "none", "work" }, Titles(get(CardStatus.Active, null, false, -1)));
            Assert.Equal(new[] { "archived" }, Titles(get(CardStatus.Archived, null, true, -1)));
            Assert.Equal(new[] { "none" }, Titles(get(CardStatus.Active, "", false, -1)));
            Assert.Equal(new[] { "home", "work" }, Titles(get(CardStatus.Active, "#", false, -1)));
            Assert.Equal(new[] { "work" }, Titles(get(CardStatus.Active, "#work", false, -1)));
            // A count reads the last records by Id before filtering.
            Assert.Equal(new[] { "work" }, Titles(get(CardStatus.Active, "#home", false, 2)));
            Assert.Equal(new[] { "work", "archived" }, Titles(get(CardStatus.None, "#none", false, 2)));
            // With status None and the flag true, all four cards come back, whatever their status
            // or hashtag.
            Assert.Equal(new[] { "home", "none", "work", "archived" }, Titles(get(CardStatus.None, "#work", true, -1)));
        }

        [Fact]
        public void CardServiceSortsByStatusAndRoutesByCardType()
        {
            var cardService = Resolve<ICardService>();
            Card note = Add(new NoteCard(DateTime.Now), "note");
            Card toDo = Add(new ToDoCard(DateTime.Now), "toDo");
            Card archivedNote = Add(new NoteCard(DateTime.Now), "archivedNote", CardStatus.Archived);
            Card archivedToDo = Add(new ToDoCard(DateTime.Now), "archivedToDo", CardStatus.Archived);
            note.DateLastModified = toDo.DateLastModified.AddMinutes(1);
            archivedNote.CardActionHistory.Add(new CardAction(CardActionType.CardArchived) { ModifiedDateTime = archivedToDo.DateLastModified.AddMinutes(1) });
            cardService.UpdateCard(note);
            cardService.UpdateCard(archivedNote);

            // Active cards by DateLastModified, the others by the last history entry.
            Assert.Equal(new[] { "toDo", "note" }, Titles(cardService.GetCards(CardStatus.Active)));
            Assert.Equal(new[] { "archivedToDo", "archivedNote" }, Titles(cardService.GetCards(CardStatus.Archived)));

            // DeleteCard returns the instance it was given and drops the card from the active
            // list.
            Assert.Same(toDo, cardService.DeleteCard(toDo));
            Assert.Equal(new[] { "note" }, Titles(cardService.GetCards(CardStatus.Active)));
            Assert.Equal(new[] { "archivedNote" }, Titles(Resolve<INoteCardService>().GetNoteCards(CardStatus.Archived)));
            // A NoteCard from the parameterless constructor is refused: CreateCard returns null
            // and stores nothing, so the count stays at three.
            Assert.Null(cardService.CreateCard(new NoteCard { Title = "untyped" }));
            Assert.Equal(3, cardService.GetCards().Count());
        }

        [Fact]
        public void DistinctHashtagsOfAStatusComeSortedWithAnyAndNone()
        {
            Add(new NoteCard(DateTime.Now), "a", CardStatus.Active, "#work", "#home");
            Add(new ToDoCard(DateTime.Now), "b", CardStatus.Active, "#home", "#car");
            Add(new NoteCard(DateTime.Now), "c", CardStatus.Deleted, "#old");

            // "" and "#" lead every list, followed by the distinct hashtags of that status alone,
            // sorted.
            Assert.Equal(new[] { "", "#", "#car", "#home", "#work" }, Resolve<ICardService>().GetDistinctHashtags(CardStatus.Active));
            Assert.Equal(new[] { "", "#", "#old" }, Resolve<ICardService>().GetDistinctHashtags(CardStatus.Deleted));
        }

        [Fact]
        public void ImportRefusesAJsonWhoseTypeIsNotACard()
        {
            // The first element is a valid NoteCard and the second names CardColor; import reports
            // the second and stores neither, yet still hides the progress indicator.
            File.WriteAllText(Path.Combine(Resolve<IDatabaseAccess>().CitableDirectoryPath(), "cards.json"),
                "[{\"$type\":\"Citable.Core.Models.NoteCard, Citable.Core\",\"Title\":\"ok\",\"CardType\":1,\"CardActionHistory\":[{}]},"
                + "{\"$type\":\"Citable.Core.Models.CardColor, Citable.Core\"}]");

            Tap<AdminPanelViewModel>(p => p.ImportJsonCommand);

            Assert.Contains("Message: Unsupported card type: Citable.Core.Models.CardColor", Output.ToString());
            Assert.EndsWith("(progress hidden)" + Environment.NewLine, Output.ToString());
            Assert.DoesNotContain("Import successful.", Output.ToString());
            Assert.Empty(Resolve<ICardService>().GetCards());
        }

        [Fact]
        public void CheckingAnItemSendsAMessageOnlyOnARealChange()
        {
            var messages = new List<ToDoItemCheckedChangedMessage>();
            Resolve<IMvxMessenger>().Subscribe<ToDoItemCheckedChangedMessage>(messages.Add);
            var item = new ToDoItem(false, "Milk");

            // Setting the value the item already has sends nothing, so four assignments give two
            // messages, each with the boxed text before and after.
            item.IsChecked = false;
            item.IsChecked = true;
            item.IsChecked = true;
            item.IsChecked = false;

            Assert.Equal(new[] { ("☐ Milk", "☑ Milk", true), ("☑ Milk", "☐ Milk", false) },
                messages.Select(m => (m.OldValue, m.NewValue, m.NewIsCheckedValue)));
        }
    }
}
