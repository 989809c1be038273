// Stands in for the phone platform: its one UI thread. Work posted to it runs on the thread that
// calls Run, and Run returns when the work has finished or only waits for the user.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Base;

namespace ConsolePlatform
{
    public class UiThread : SynchronizationContext, IMvxMainThreadAsyncDispatcher
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly TextWriter _output;
        private int _operations;

        public UiThread(TextWriter output)
        {
            _output = output;
        }

        public override void Post(SendOrPostCallback d, object state) => _queue.Add(() => d(state));

        public override void OperationStarted() => Interlocked.Increment(ref _operations);

        // Wakes Run, which may be waiting for the last operation.
        public override void OperationCompleted()
        {
            if (Interlocked.Decrement(ref _operations) == 0)
                _queue.Add(() => { });
        }

        public Task ExecuteOnMainThreadAsync(Action action)
        {
            var done = new TaskCompletionSource();
            _queue.Add(() =>
            {
                action();
                done.SetResult();
            });
            return done.Task;
        }

        /// <summary>
        /// Runs the action on this thread, then all that it posts, until no operation (an async
        /// command, or background work it awaits) is left. What throws is printed, and the rest goes on.
        /// </summary>
        public void Run(Action action)
        {
            SynchronizationContext previous = Current;
            SetSynchronizationContext(this);
            try
            {
                _queue.Add(action);
                while (_queue.Count > 0 || Volatile.Read(ref _operations) > 0)
                {
                    try
                    {
                        _queue.Take()();
                    }
                    catch (Exception e)
                    {
                        if (e is TargetInvocationException && e.InnerException != null)
                            e = e.InnerException;
                        _output.WriteLine("Error: " + e.GetType().Name + ": " + e.Message);
                    }
                }
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }
    }
}
