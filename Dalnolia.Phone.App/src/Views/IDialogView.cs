/*
 * Minimal dialog contract: all a dialog must offer is a Dismiss call.
 */
namespace Dalnolia.Phone.App.Views
{
    public interface IDialogView
    {
        void Dismiss();
    }
}
