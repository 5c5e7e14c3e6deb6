/*
 * Implemented by types told when the app window is shown or hidden.
 */
namespace Dalnolia.Common.UI
{
    public interface IHandleWindowVisibility
    {
        void OnWindowVisibilityChanged(bool isVisible);
    }
}
