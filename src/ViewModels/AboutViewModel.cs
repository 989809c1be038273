/*
 * View model for the About screen, holding no state or commands.
 */
using MvvmCross.ViewModels;

namespace Citable.Core.ViewModels
{
    public class AboutViewModel : MvxViewModel
    {
        public AboutViewModel()
        {
        }
    }
}
