/*
 * Runs the program's jobs end to end: each test starts from the admin panel that a fresh Setup
 * opens, drives pages through the Tap, Publish and Back helpers of ProgramTest, and then checks
 * the page now on top, the cards that ICardService has stored, and the text written to Output.
 * Cards that a job needs beforehand are stored with Add, which dates them a minute apart from
 * 12:00, so any order that rests on dates is fixed. Each test gets its own data folder, and one
 * test builds a second Setup on that folder to check what survives a restart.
 */
using System;
using System.IO;
using System.Linq;
using Citable.Core.Interfaces;
using Citable.Core.Messages;
using Citable.Core.Models;
using Citable.Core.ViewModels;
using ConsolePlatform;
using Newtonsoft.Json.Linq;
using Xunit;
using static Citable.Core.Models.CardActionType;

namespace Citable.Core.Tests
{
    /// <summary>
    /// One test a job of the program, run from its start.
    /// </summary>
    public class JobTests : ProgramTest
    {
        /// <summary>
        /// Expected console text uses the line end that StringWriter.WriteLine writes by default,
        /// so the Output checks match on any platform.
        /// </summary>
        private static readonly string NL = Environment.NewLine;

        /// <summary>
        /// Where CopyDatabaseCommand puts its copy; the JSON export is expected beside it under the
        /// same name with ".json" appended.
        /// </summary>
        private string CopyPath => Resolve<IDatabaseAccess>().DatabasePathInCitableDirectory();

        [Fact]
        public void StartOpensTheAdminPanel()
        {
            // A fresh Setup shows the admin panel alone, with no page under it, so every test
            // starts its navigation there.
            Assert.IsType<AdminPanelViewModel>(Setup.Pages.Top);
            Assert.Equal(1, Setup.Pages.Count);
        }

        [Fact]
        public void ShowAdminPanelMessageRevealsThePanelOnlyWhileItIsVisible()
        {
            // The message is published while About covers the panel; after Back the flag is still
            // false, so a message sent to a hidden panel is dropped rather than kept for later.
            Tap<AdminPanelViewModel>(p => p.NavigateToAboutViewModel);
            Publish(new ShowAdminPanelMessage(this));
            Back();
            Assert.False(Top<AdminPanelViewModel>().ShowAdminPanel);

            // Sent again with the panel on top, the same message sets the flag.
            Publish(new ShowAdminPanelMessage(this));
            Assert.True(Top<AdminPanelViewModel>().ShowAdminPanel);
        }

        [Fact]
        public void CopyDatabaseCopiesTheFileAndReportsAMissingOne()
        {
            // No card has been stored yet, and the expected output has the copy fail with a
            // not-found message after the start message and the progress line, leaving no copy
            // behind.
            Tap<AdminPanelViewModel>(p => p.CopyDatabaseCommand);
            Assert.Contains("Message: Database copying started." + NL + "(progress shown)" + NL + "Message: Could not find file", Output.ToString());
            Assert.False(File.Exists(CopyPath));

            // Storing one card is enough for the copy to succeed, and the copy must match
            // Citable.db in the data folder byte for byte.
            Add(new NoteCard(DateTime.Now), "Shopping");
            Tap<AdminPanelViewModel>(p => p.CopyDatabaseCommand);
            Assert.Equal(File.ReadAllBytes(Path.Combine(DataFolder, "Citable.db")), File.ReadAllBytes(CopyPath));
            // The success message is followed by an empty line and the copy's path, and the
            // progress indicator is hidden last.
            Assert.EndsWith("Message: Database copied successfully." + NL + NL + CopyPath + NL + "(progress hidden)" + NL, Output.ToString());
        }

        [Fact]
        public void ExportWritesEveryCardOfEveryStatusWithItsType()
        {
            // One card in each of three statuses, a permanently deleted one included, to show that
            // the export keeps every status and the order in which the cards were stored.
            Add(new NoteCard(DateTime.Now), "Shopping", CardStatus.Active, "#home");
            Add(new ToDoCard(DateTime.Now), "Chores", CardStatus.Archived);
            Add(new NoteCard(DateTime.Now), "Gone", CardStatus.PermanentlyDeleted);

            Tap<AdminPanelViewModel>(p => p.CopyDatabaseToJsonCommand);

            JArray cards = JArray.Parse(File.ReadAllText(CopyPath + ".json"));
            Assert.Equal(new[] { "Shopping", "Chores", "Gone" }, cards.Select(c => (string)c["Title"]));
            // "$type" holds an assembly-qualified name; for "Citable.Core.Models.NoteCard,
            // Citable.Core" the part before the comma is "Citable.Core.Models.NoteCard" and its
            // last dotted segment is "NoteCard".
            Assert.Equal(new[] { "NoteCard", "ToDoCard", "NoteCard" }, cards.Select(c => ((string)c["$type"]).Split(',')[0].Split('.').Last()));
            Assert.Equal("#home", (string)cards[0]["Hashtags"][0]);
            Assert.Contains("Message: Export successful.", Output.ToString());
        }

        [Fact]
        public void ImportStoresTheNewestJsonAgainAsNewCards()
        {
            // The Citable directory holds no JSON yet, so import only reports that and stores
            // nothing.
            Tap<AdminPanelViewModel>(p => p.ImportJsonCommand);
            Assert.Contains("Message: No JSON found in Citable directory.", Output.ToString());

            var toDoCard = new ToDoCard(DateTime.Now);
            toDoCard.ToDoList.Add(new ToDoItem(true, "Milk"));
            Add(toDoCard, "Groceries", CardStatus.Archived, "#home");
            Add(new NoteCard(DateTime.Now) { Text = "Call" }, "Phone");
            // Export then import: each exported card is stored again as a new card, so every title
            // appears twice.
            Tap<AdminPanelViewModel>(p => p.CopyDatabaseToJsonCommand);
            Tap<AdminPanelViewModel>(p => p.ImportJsonCommand);

            Card[] cards = Resolve<ICardService>().GetCards().ToArray();
            Assert.Equal(new[] { "Groceries", "Groceries", "Phone", "Phone" }, Titles(cards).OrderBy(t => t));
            // Ids are counted per card type, so the imported to-do card gets Id 2 although three
            // cards were stored before it.
            Assert.Equal(new[] { 1, 2 }, cards.OfType<ToDoCard>().Select(c => c.Id).OrderBy(i => i));
            var imported = (ToDoCard)cards.Single(c => c is ToDoCard && c.Id == 2);
            // The round trip keeps the checked item, the Archived status and the note's text.
            Assert.Equal("☑ Milk", imported.ToDoListToString());
            Assert.Equal(new[] { CardStatus.Archived, CardStatus.Active }, new[] { imported.CardStatus, cards.OfType<NoteCard>().Last().CardStatus });
            Assert.Equal("Call", cards.OfType<NoteCard>().Last().Text);
            Assert.EndsWith("Message: Import successful." + NL + "(progress hidden)" + NL, Output.ToString());
        }

        [Fact]
        public void AdminPanelOpensMainAboutAndPermanentlyDeletedPages()
        {
            // OpenMain taps the panel's command, and Back returns to the panel, which then opens
            // About and the permanently deleted list in turn.
            OpenMain();
            Back();
            Tap<AdminPanelViewModel>(p => p.NavigateToAboutViewModel);
            Top<AboutViewModel>();
            Back();
            Tap<AdminPanelViewModel>(p => p.NavigateToPermanentlyDeletedCardsViewModel);
            Top<PermanentlyDeletedCardsListViewModel>();
        }

        [Fact]
        public void MainListsTheActiveCardsByLastModified()
        {
            // Later is stored at 12:01 and Chores at 12:02; moving Later's DateLastModified an
            // hour on, to 13:01, puts it after Chores, and the deleted card stays out of the main
            // list.
            Card later = Add(new NoteCard(DateTime.Now), "Later");
            Add(new ToDoCard(DateTime.Now), "Chores");
            Add(new NoteCard(DateTime.Now), "Deleted", CardStatus.Deleted);
            later.DateLastModified = later.DateLastModified.AddHours(1);
            Resolve<ICardService>().UpdateCard(later);

            Assert.Equal(new[] { "Chores", "Later" }, Titles(OpenMain().Cards));
        }

        [Fact]
        public void AddingANoteOrToDoCardStoresItAndOpensItsPage()
        {
            OpenMain();
            // Each add command stores the new card at once and opens its page; the test keeps the
            // card from each page to match Ids and types against the store.
            Tap<MainViewModel>(m => m.AddNewNoteCardCommand);
            NoteCard note = Top<NoteCardDetailsViewModel>().NoteCard;
            Back();
            Tap<MainViewModel>(m => m.AddNewToDoCardCommand);
            ToDoCard toDo = Top<ToDoCardDetailsViewModel>().ToDoCard;

            Card[] stored = Resolve<ICardService>().GetCards().ToArray();
            Assert.Equal(new[] { (note.Id, CardType.Note), (toDo.Id, CardType.ToDo) }, stored.Select(c => (c.Id, c.CardType)));
            // Both cards get a colour from the palette that GetCardColors returns and a single
            // "Card Created" history entry.
            Assert.All(stored, c => Assert.Contains(c.CardColor.Bright, Colors.Select(color => color.Bright)));
            Assert.All(stored, c => Assert.Equal("Card Created", Assert.Single(c.CardActionHistory).ChangedPropertyName));
        }

        [Fact]
        public void EditingANoteCardStoresItAndItsHistoryOnLeaving()
        {
            OpenMain();
            Tap<MainViewModel>(m => m.AddNewNoteCardCommand);
            var page = Top<NoteCardDetailsViewModel>();
            // Title and text are set directly on the card; they reach the history only when the
            // page is left, after the hashtag entries.
            page.NoteCard.Title = "Shopping";
            page.NoteCard.Text = "Milk, eggs";
            Tap<NoteCardDetailsViewModel>(p => p.ItemTappedCommand, Colors[3]);
            // The empty string and a bare "#" are expected to add nothing: only "#home" and
            // "#work" appear as HashtagAdded entries.
            foreach (string hashtag in new[] { "", "#", "#home", "#work" })
            {
                page.Hashtag = hashtag;
                Tap<NoteCardDetailsViewModel>(p => p.AddHashtagCommand);
            }
            // Tapping a listed hashtag removes it, recorded with the hashtag as old value and null
            // as new.
            Tap<NoteCardDetailsViewModel>(p => p.HashtagItemTappedCommand, "#work");
            Back();

            var card = (NoteCard)Assert.Single(Top<MainViewModel>().Cards);
            Assert.Equal(("Shopping", "Milk, eggs", Colors[3].Bright), (card.Title, card.Text, card.CardColor.Bright));
            Assert.Equal(new[] { "#home" }, card.Hashtags);
            // The colour change from ItemTappedCommand is stored but adds no entry to the history.
            Assert.Equal(new[] { CardCreated, HashtagAdded, HashtagAdded, HashtagRemoved, TitleModified, TextModified },
                card.CardActionHistory.Select(a => a.CardActionType));
            Assert.Equal(("#work", null), (card.CardActionHistory[3].OldValue, card.CardActionHistory[3].NewValue));
            // The title entry runs from null, the title the new card had, to "Shopping".
            Assert.Equal((null, "Shopping"), (card.CardActionHistory[4].OldValue, card.CardActionHistory[4].NewValue));
        }

        [Fact]
        public void EditingAToDoCardStoresItsListChecksAndHistoryOnLeaving()
        {
            OpenMain();
            Tap<MainViewModel>(m => m.AddNewToDoCardCommand);
            var page = Top<ToDoCardDetailsViewModel>();
            page.ToDoCard.Title = "Chores";
            page.ToDoItemText = "Today";
            Tap<ToDoCardDetailsViewModel>(p => p.AddToDoItemHeaderCommand);
            foreach (string item in new[] { "Dishes", "Laundry" })
            {
                page.ToDoItemText = item;
                Tap<ToDoCardDetailsViewModel>(p => p.AddToDoItemCommand);
            }
            page.ToDoCard.ToDoList[1].IsChecked = true;
            Publish(new ToDoItemDeletedMessage(this, page.ToDoCard.ToDoList[2]));
            Tap<ToDoCardDetailsViewModel>(p => p.ItemTappedCommand, Colors[5]);
            page.Hashtag = "#work";
            Tap<ToDoCardDetailsViewModel>(p => p.AddHashtagCommand);
            Back();

            var card = (ToDoCard)Stored("Chores");
            // The header is written without a box, and only Dishes, checked, remains as an item.
            Assert.Equal("Today" + NL + "☑ Dishes", card.ToDoListToString());
            Assert.Equal((Colors[5].Bright, "#work"), (card.CardColor.Bright, card.Hashtags.Single()));
            Assert.Equal(new[] { CardCreated, ToDoItemAdded, ToDoItemAdded, ToDoItemAdded, ToDoItemChecked, ToDoItemRemoved, HashtagAdded, ToDoListModified, TitleModified },
                card.CardActionHistory.Select(a => a.CardActionType));
            Assert.Equal(("☐ Dishes", "☑ Dishes"), (card.CardActionHistory[4].OldValue, card.CardActionHistory[4].NewValue));
            Assert.Equal("☐ Laundry", card.CardActionHistory[5].OldValue);
        }

        [Fact]
        public void DeletingOrArchivingFromTheDetailsPageStoresTheStatusAndLeavesTheList()
        {
            Add(new NoteCard(DateTime.Now), "Shopping");
            Add(new ToDoCard(DateTime.Now), "Chores");
            MainViewModel main = OpenMain();

            // Each details page stores the new status and closes itself, and the main list drops
            // the card at once, so Cards[0] is Chores for the second tap.
            Tap<MainViewModel>(m => m.ItemTappedCommand, main.Cards[0]);
            Tap<NoteCardDetailsViewModel>(p => p.DeleteNoteCardCommand);
            Assert.Equal(new[] { "Chores" }, Titles(main.Cards));
            Tap<MainViewModel>(m => m.ItemTappedCommand, main.Cards[0]);
            Tap<ToDoCardDetailsViewModel>(p => p.ArchiveToDoCardCommand);
            Assert.Empty(main.Cards);

            Assert.Equal((CardStatus.Deleted, CardDeleted), (Stored("Shopping").CardStatus, LastAction(Stored("Shopping"))));
            Assert.Equal((CardStatus.Archived, CardArchived), (Stored("Chores").CardStatus, LastAction(Stored("Chores"))));
        }

        [Fact]
        public void SwipingDeletesOrArchivesAndUndoBringsTheCardBack()
        {
            Add(new NoteCard(DateTime.Now), "Shopping", CardStatus.Active, "#home");
            Add(new ToDoCard(DateTime.Now), "Chores", CardStatus.Active, "#home");
            MainViewModel main = OpenMain();

            // The swipe index is the position in the list on top: 0 is Shopping here, and 1 is
            // Chores in the hashtag list opened below.
            Publish(new CardSwipedMessage(this, 0, SwipeAction.Delete));
            Assert.Equal(new[] { "Chores" }, Titles(main.Cards));
            Assert.Equal((CardStatus.Deleted, CardDeleted), (Stored("Shopping").CardStatus, LastAction(Stored("Shopping"))));
            // Undo sets the card back to Active with a CardRestored entry and puts it at its old
            // place, the head of the list.
            Publish(new CardUndoLastSwipeActionMessage(this));
            Assert.Equal(new[] { "Shopping", "Chores" }, Titles(main.Cards));
            Assert.Equal((CardStatus.Active, CardRestored), (Stored("Shopping").CardStatus, LastAction(Stored("Shopping"))));

            // The same swipe and undo messages work on the cards page reached through the hashtag
            // list.
            Tap<MainViewModel>(m => m.ShowHashtagsCommand);
            Tap<HashtagsViewModel>(h => h.ItemTappedCommand, "#home");
            var cards = Top<CardsViewModel>();
            Publish(new CardSwipedMessage(this, 1, SwipeAction.Archive));
            Assert.Equal(new[] { "Shopping" }, Titles(cards.Cards));
            Assert.Equal((CardStatus.Archived, CardArchived), (Stored("Chores").CardStatus, LastAction(Stored("Chores"))));
            Publish(new CardUndoLastSwipeActionMessage(this));
            Assert.Equal(new[] { "Shopping", "Chores" }, Titles(cards.Cards));
            Assert.Equal(CardStatus.Active, Stored("Chores").CardStatus);
        }

        [Fact]
        public void TappingAHashtagOpensTheCardsOfThatStatusFilteredByIt()
        {
            Add(new NoteCard(DateTime.Now), "Shopping", CardStatus.Active, "#home");
            Add(new NoteCard(DateTime.Now), "Plain");
            Add(new ToDoCard(DateTime.Now), "Old", CardStatus.Archived, "#old");
            OpenMain();

            Tap<MainViewModel>(m => m.ShowHashtagsCommand);
            // The list starts with "" for cards without hashtags and "#" for cards with any, then
            // the hashtags of active cards only, so "#old" is not listed.
            Assert.Equal(new[] { "", "#", "#home" }, Top<HashtagsViewModel>().Hashtags);
            // "" opens the cards that have no hashtag; the two Backs then leave the cards page and
            // the hashtag list.
            Tap<HashtagsViewModel>(h => h.ItemTappedCommand, "");
            Assert.Equal(new[] { "Plain" }, Titles(Top<CardsViewModel>().Cards));
            Back();
            Back();

            // Archived cards use the same hashtag page, but it lists only archived hashtags and
            // opens the deleted-or-archived list.
            Tap<MainViewModel>(m => m.ShowArchivedCardsCommand);
            Assert.Equal(new[] { "", "#", "#old" }, Top<HashtagsViewModel>().Hashtags);
            Tap<HashtagsViewModel>(h => h.ItemTappedCommand, "#old");
            Assert.Equal(new[] { "Old" }, Titles(Top<DeletedOrArchivedCardsViewModel>().Cards));
        }

        [Fact]
        public void DeletedListRestoresBySwipeAndUndoDeletesAgain()
        {
            Add(new NoteCard(DateTime.Now), "Plain", CardStatus.Deleted);
            Add(new ToDoCard(DateTime.Now), "Chores", CardStatus.Deleted, "#work");
            Add(new NoteCard(DateTime.Now), "Kept");
            OpenMain();

            Tap<MainViewModel>(m => m.ShowDeletedCardsCommand);
            var deleted = Top<DeletedOrArchivedCardsViewModel>();
            // Kept, still active, stays out of the deleted list.
            Assert.Equal(new[] { "Plain", "Chores" }, Titles(deleted.Cards));
            // Restore sets the card to Active; undo deletes it again with a new CardDeleted entry,
            // and it comes back after Chores, not at its old place.
            Publish(new CardSwipedMessage(this, 0, SwipeAction.Restore));
            Assert.Equal(new[] { "Chores" }, Titles(deleted.Cards));
            Assert.Equal((CardStatus.Active, CardRestored), (Stored("Plain").CardStatus, LastAction(Stored("Plain"))));
            Publish(new CardUndoLastSwipeActionMessage(this));
            Assert.Equal(new[] { "Chores", "Plain" }, Titles(deleted.Cards));
            Assert.Equal((CardStatus.Deleted, CardDeleted), (Stored("Plain").CardStatus, LastAction(Stored("Plain"))));
        }

        [Fact]
        public void DeletedOrArchivedCardDetailsRestoreOrPermanentlyDelete()
        {
            Add(new NoteCard(DateTime.Now), "Shopping", CardStatus.Archived, "#home");
            Add(new ToDoCard(DateTime.Now), "Chores", CardStatus.Archived, "#home");
            OpenMain();
            Tap<MainViewModel>(m => m.ShowArchivedCardsCommand);
            Tap<HashtagsViewModel>(h => h.ItemTappedCommand, "#home");
            var archived = Top<DeletedOrArchivedCardsViewModel>();

            Tap<DeletedOrArchivedCardsViewModel>(l => l.ItemTappedCommand, archived.Cards[0]);
            // The colour is changed first to show that Restore saves it together with the status.
            Tap<DeletedOrArchivedCardDetailsViewModel>(d => d.ItemTappedCommand, Colors[2]);
            // A short click only shows a hint and leaves the status alone; the long click further
            // down is what deletes permanently.
            Tap<DeletedOrArchivedCardDetailsViewModel>(d => d.PermanentlyDeleteCardClickCommand);
            Assert.Contains("Message: Hold the button to permanently delete the card.", Output.ToString());
            Assert.Equal(CardStatus.Archived, Stored("Shopping").CardStatus);
            Tap<DeletedOrArchivedCardDetailsViewModel>(d => d.RestoreCardCommand);
            Assert.Equal(new[] { "Chores" }, Titles(archived.Cards));
            Assert.Equal((CardStatus.Active, CardRestored, Colors[2].Bright),
                (Stored("Shopping").CardStatus, LastAction(Stored("Shopping")), Stored("Shopping").CardColor.Bright));

            Tap<DeletedOrArchivedCardsViewModel>(l => l.ItemTappedCommand, archived.Cards[0]);
            // After Restore removed Shopping, Cards[0] is Chores; the long click sets
            // PermanentlyDeleted and empties the list.
            Tap<DeletedOrArchivedCardDetailsViewModel>(d => d.PermanentlyDeleteCardLongClickCommand);
            Assert.Empty(archived.Cards);
            Assert.Equal((CardStatus.PermanentlyDeleted, CardPermanentlyDeleted), (Stored("Chores").CardStatus, LastAction(Stored("Chores"))));
        }

        [Fact]
        public void PermanentlyDeletedListShowsThoseCardsAndTheirHistory()
        {
            Add(new NoteCard(DateTime.Now), "Gone", CardStatus.PermanentlyDeleted);
            Add(new NoteCard(DateTime.Now), "Kept");

            // The permanently deleted list leaves out active cards, and tapping a card opens its
            // history.
            Tap<AdminPanelViewModel>(p => p.NavigateToPermanentlyDeletedCardsViewModel);
            var list = Top<PermanentlyDeletedCardsListViewModel>();
            Assert.Equal(new[] { "Gone" }, Titles(list.Cards));
            Tap<PermanentlyDeletedCardsListViewModel>(l => l.ItemTappedCommand, list.Cards[0]);
            Assert.Equal("Gone", Top<CardHistoryViewModel>().Card.Title);
        }

        [Fact]
        public void HistoryCommandsShowTheCardWithItsHistory()
        {
            Add(new NoteCard(DateTime.Now), "Plain", CardStatus.Deleted);
            OpenMain();
            Tap<MainViewModel>(m => m.AddNewNoteCardCommand);
            Top<NoteCardDetailsViewModel>().NoteCard.Title = "Shopping";
            // The history page already shows the title change before the details page is left, so
            // it sees the card with edits not yet stored.
            Tap<NoteCardDetailsViewModel>(p => p.ShowNoteCardHistoryCommand);
            Assert.Equal(new[] { CardCreated, TitleModified }, Top<CardHistoryViewModel>().Card.CardActionHistory.Select(a => a.CardActionType));
            // The two Backs close the history page and then the details page.
            Back();
            Back();

            Tap<MainViewModel>(m => m.AddNewToDoCardCommand);
            Tap<ToDoCardDetailsViewModel>(p => p.ShowToDoCardHistoryCommand);
            Assert.Equal(CardType.ToDo, Top<CardHistoryViewModel>().Card.CardType);
            Back();
            Back();

            Tap<MainViewModel>(m => m.ShowDeletedCardsCommand);
            Tap<DeletedOrArchivedCardsViewModel>(l => l.ItemTappedCommand, Top<DeletedOrArchivedCardsViewModel>().Cards[0]);
            Tap<DeletedOrArchivedCardDetailsViewModel>(d => d.ShowCardHistoryCommand);
            // Add sets the Deleted status directly, so this card's history holds nothing beyond
            // its creation.
            Assert.Equal(CardCreated, Assert.Single(Top<CardHistoryViewModel>().Card.CardActionHistory).CardActionType);
        }

        [Fact]
        public void CardsComeBackAfterARestart()
        {
            // Back stores the title; a new Setup on the same data folder and Output stands for a
            // restart and must list the card again.
            OpenMain();
            Tap<MainViewModel>(m => m.AddNewNoteCardCommand);
            Top<NoteCardDetailsViewModel>().NoteCard.Title = "Shopping";
            Back();

            Setup = new Setup(DataFolder, Output);
            Assert.Equal(new[] { "Shopping" }, Titles(OpenMain().Cards));
        }
    }
}
