// Stands in for MvvmCross (not served by any registry here): the platform implements it to show
// and close its pages.
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation
{
    public interface IMvxViewPresenter
    {
        void Show(IMvxViewModel viewModel);
        void Close(IMvxViewModel viewModel);
    }
}
