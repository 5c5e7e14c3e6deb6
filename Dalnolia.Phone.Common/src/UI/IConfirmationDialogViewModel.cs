/*
 * Declares a dialog model exposing a Confirmed result alongside Confirm and Cancel actions.
 */
namespace Dalnolia.Phone.Common.UI
{
    public interface IConfirmationDialogViewModel
    {
        bool Confirmed { get; }
        void Confirm();
        void Cancel();
    }
}
