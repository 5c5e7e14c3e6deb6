/*
 * Base for context-menu dialogs that place their items on a circle around the point passed to
 * SetInvocationPoint.
 */
using System;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Dalnolia.Phone.App.Views
{
    public class ContextMenuViewBase : DialogViewBase, IContextMenuView
    {
        public virtual void SetInvocationPoint(Point invocationPoint)
        {           
        }

        /// <summary>
        /// Centers the element length pixels from the point, with 0 degrees above it and 90 degrees
        /// to its left (angle 90, length 100: center 100 px left). The transform origin lands on
        /// the invocation point, so scale or rotate animations pivot there.
        /// </summary>
        protected void PositionElement(Point invocationPoint, FrameworkElement element, double angle, double length)
        {
            angle = Math.PI*angle/180;
            var x = Math.Sin(angle)*length;
            var y = Math.Cos(angle)*length;

            Canvas.SetLeft(element, invocationPoint.X - x - element.Width/2);
            Canvas.SetTop(element, invocationPoint.Y - y - element.Height/2);

            var storyboardOriginX = x/element.Width;
            var storyboardOriginY = y/element.Height;

            element.RenderTransformOrigin = new Point(storyboardOriginX + 0.5, storyboardOriginY + 0.5);
        }
    }
}
