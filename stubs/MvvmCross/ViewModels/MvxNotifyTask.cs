// Stands in for MvvmCross (not served by any registry here): runs a task from a synchronous
// command. Like an async void method it counts as an operation of the caller's
// SynchronizationContext, and its exception is rethrown there, so the platform's UI thread knows
// when the work has finished and reports what it threw.
using System;
using System.Threading.Tasks;

namespace MvvmCross.ViewModels
{
    public sealed class MvxNotifyTask
    {
        private MvxNotifyTask()
        {
        }

        public static MvxNotifyTask Create(Func<Task> task)
        {
            Watch(task);
            return new MvxNotifyTask();
        }

        private static async void Watch(Func<Task> task)
        {
            await task();
        }
    }
}
