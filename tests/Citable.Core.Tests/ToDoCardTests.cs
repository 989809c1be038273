using System;
using Citable.Core.Models;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Xunit;

// The tests share the static IoC container, so they do not run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Citable.Core.Tests
{
    public class ToDoCardTests
    {
        [Fact]
        public void ToDoListToStringBoxesItemsButNotHeadersAndEndsWithoutNewline()
        {
            MvxIoCProvider.Initialize();
            Mvx.IoCProvider.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            var card = new ToDoCard { ToDoList = new MvxObservableCollection<ToDoItem>() };
            Assert.Equal("", card.ToDoListToString());

            card.ToDoList.Add(new ToDoItem(true, "Milk"));
            card.ToDoList.Add(new ToDoItem(false, "Later", true));
            card.ToDoList.Add(new ToDoItem(false, "Eggs"));
            Assert.Equal("☑ Milk" + Environment.NewLine + "Later" + Environment.NewLine + "☐ Eggs", card.ToDoListToString());
        }
    }
}
