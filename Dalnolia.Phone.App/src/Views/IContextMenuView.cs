/*
 * Dialog view that also takes the Point where the menu was invoked.
 */
using Windows.Foundation;

namespace Dalnolia.Phone.App.Views
{
    public interface IContextMenuView : IDialogView
    {
        void SetInvocationPoint(Point invocationPoint);
    }
}
