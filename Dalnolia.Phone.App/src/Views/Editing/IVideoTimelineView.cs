/*
 * Timeline view on IView that toggles reordering and scrolls to an item or checks whether it is
 * visible.
 */
using System.Runtime.InteropServices.WindowsRuntime;

namespace Dalnolia.Phone.App.Views.Editing
{
    public interface IVideoTimelineView : IView
    {
        void ToggleReorder();
        void ScrollIntoView(object obj);
        bool IsInView(object obj);
    }
}
