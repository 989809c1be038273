/*
 * Test base that starts the program as the console does: the constructor builds a Setup on a new
 * temporary data folder, Dispose deletes that folder, and the helpers reach services through the
 * static MvvmCross container. Tap, Publish and Back each run their action inside
 * Setup.UiThread.Run, and Add stores cards with dates spaced a minute apart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Citable.Core.Interfaces;
using Citable.Core.Models;
using Citable.Core.ViewModels;
using ConsolePlatform;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Xunit;

namespace Citable.Core.Tests
{
    /// <summary>
    /// Starts the program as the console does, on a fresh data folder, and taps its pages.
    /// </summary>
    public abstract class ProgramTest : IDisposable
    {
        /// <summary>
        /// A new Guid per test keeps the data folders apart; Dispose removes the folder with
        /// everything in it.
        /// </summary>
        protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "citable-" + Guid.NewGuid());
        protected readonly StringWriter Output = new StringWriter();
        protected Setup Setup;
        /// <summary>
        /// Fixed start, so the first Add dates its card 12:01, the next 12:02, and so on.
        /// </summary>
        private DateTime _clock = new DateTime(2026, 1, 1, 12, 0, 0);

        protected ProgramTest()
        {
            Setup = new Setup(DataFolder, Output);
        }

        public void Dispose() => Directory.Delete(DataFolder, true);

        protected static T Resolve<T>() where T : class => Mvx.IoCProvider.Resolve<T>();

        protected static List<CardColor> Colors => Resolve<ICardService>().GetCardColors().ToList();

        /// <summary>
        /// Fails the test unless the page on top is a T.
        /// </summary>
        protected T Top<T>() => Assert.IsType<T>(Setup.Pages.Top);

        protected void Tap<T>(Func<T, ICommand> command, object parameter = null) =>
            Setup.UiThread.Run(() => command(Top<T>()).Execute(parameter));

        protected void Publish(MvxMessage message) => Setup.UiThread.Run(() => Resolve<IMvxMessenger>().Publish(message));

        /// <summary>
        /// Closes whatever page is on top, through the navigation service.
        /// </summary>
        protected void Back() => Setup.UiThread.Run(() => Resolve<IMvxNavigationService>().Close(Setup.Pages.Top));

        protected MainViewModel OpenMain()
        {
            Tap<AdminPanelViewModel>(p => p.NavigateToMainViewModel);
            return Top<MainViewModel>();
        }

        /// <summary>
        /// Stores a card whose dates and first history entry are a minute after the last one's.
        /// </summary>
        protected T Add<T>(T card, string title, CardStatus status = CardStatus.Active, params string[] hashtags) where T : Card
        {
            _clock = _clock.AddMinutes(1);
            card.Title = title;
            card.CardStatus = status;
            card.DateLastModified = _clock;
            // The first history entry is the card's creation entry, and it gets the same minute as
            // the dates.
            card.CardActionHistory[0].ModifiedDateTime = _clock;
            foreach (string hashtag in hashtags)
                card.Hashtags.Add(hashtag);
            return (T)Resolve<ICardService>().CreateCard(card);
        }

        /// <summary>
        /// Single fails unless exactly one stored card has the title.
        /// </summary>
        protected static Card Stored(string title) => Resolve<ICardService>().GetCards().Single(c => c.Title == title);

        protected static CardActionType LastAction(Card card) => card.CardActionHistory.Last().CardActionType;

        protected static string[] Titles(IEnumerable<Card> cards) => cards.Select(c => c.Title).ToArray();
    }
}
