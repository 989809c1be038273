// Stands in for the phone platform: its presenter, a stack of pages. Like a phone, it tells the
// page that leaves the screen and the page that comes on it.
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace ConsolePlatform
{
    public class Pages : IMvxViewPresenter
    {
        private readonly List<IMvxViewModel> _stack = new List<IMvxViewModel>();

        public IMvxViewModel Top => _stack.LastOrDefault();

        public int Count => _stack.Count;

        public void Show(IMvxViewModel viewModel)
        {
            Top?.ViewDisappearing();
            _stack.Add(viewModel);
            viewModel.ViewAppearing();
        }

        public void Close(IMvxViewModel viewModel)
        {
            bool wasTop = viewModel == Top;
            if (wasTop)
                viewModel.ViewDisappearing();
            _stack.Remove(viewModel);
            if (wasTop)
                Top?.ViewAppearing();
        }
    }
}
