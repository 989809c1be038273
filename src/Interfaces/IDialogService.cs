/*
 * Contract for showing a message and showing or hiding a progress indicator.
 */
namespace Citable.Core.Interfaces
{
    public interface IDialogService
    {
        void ShowMessage(string message);
        void ShowProgress();
        void HideProgress();
    }
}
