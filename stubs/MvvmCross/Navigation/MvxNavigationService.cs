// Stands in for MvvmCross (not served by any registry here): builds view models through the IoC
// container, prepares and initializes them, and hands them to the platform's presenter.
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation
{
    public class MvxNavigationService : IMvxNavigationService
    {
        private readonly IMvxViewPresenter _presenter;
        private readonly Dictionary<IMvxViewModel, TaskCompletionSource<object>> _results =
            new Dictionary<IMvxViewModel, TaskCompletionSource<object>>();

        public MvxNavigationService(IMvxViewPresenter presenter)
        {
            _presenter = presenter;
        }

        public Task Navigate<TViewModel>() where TViewModel : IMvxViewModel
        {
            return Show(Construct<TViewModel>());
        }

        public Task Navigate<TViewModel, TParameter>(TParameter param) where TViewModel : IMvxViewModel<TParameter>
        {
            TViewModel viewModel = Construct<TViewModel>();
            viewModel.Prepare(param);
            return Show(viewModel);
        }

        /// <summary>
        /// Completes with the result given to Close, or with default(TResult) when the page is
        /// closed without one (the back button).
        /// </summary>
        public async Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param) where TViewModel : IMvxViewModel<TParameter, TResult>
        {
            TViewModel viewModel = Construct<TViewModel>();
            viewModel.Prepare(param);
            var result = new TaskCompletionSource<object>();
            _results[viewModel] = result;
            await Show(viewModel);

            // From here the caller waits for the user, not for work: its SynchronizationContext
            // (the UI thread) may go idle until the page is closed.
            SynchronizationContext context = SynchronizationContext.Current;
            context?.OperationCompleted();
            try
            {
                return await result.Task is TResult value ? value : default;
            }
            finally
            {
                context?.OperationStarted();
            }
        }

        public Task<bool> Close(IMvxViewModel viewModel)
        {
            return CloseWithResult(viewModel, null);
        }

        public Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result)
        {
            return CloseWithResult(viewModel, result);
        }

        private static TViewModel Construct<TViewModel>()
        {
            return (TViewModel)Mvx.IoCProvider.IoCConstruct(typeof(TViewModel));
        }

        private async Task Show(IMvxViewModel viewModel)
        {
            await viewModel.Initialize();
            _presenter.Show(viewModel);
        }

        private Task<bool> CloseWithResult(IMvxViewModel viewModel, object result)
        {
            _presenter.Close(viewModel);
            if (_results.Remove(viewModel, out var waiting))
                waiting.SetResult(result);
            return Task.FromResult(true);
        }
    }
}
