/*
 * Sizes, centers and rotates each capture-settings container about a pivot below it, so the items
 * fan out at the Angle their view model reports.
 */
using Dalnolia.Phone.App.ViewModels.Capture;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;

namespace Dalnolia.Phone.App.StyleSelectors
{
    public class RotationStyleSelector : Windows.UI.Xaml.Controls.StyleSelector
    {
        protected override Windows.UI.Xaml.Style SelectStyleCore(object item, Windows.UI.Xaml.DependencyObject container)
        {
            var vm = (CaptureSettingsViewModelBase)item;

            var cont = (Windows.UI.Xaml.Controls.ContentPresenter)container;
            
            cont.HorizontalAlignment = HorizontalAlignment.Center;
            cont.Height = this.Height;
            // The origin's Y is a fraction of Height. Example: Radius 200, Offset 50 and Height
            // 100 give (200 − 50 + 50) / 100 = 2.0, which puts the pivot 200 pixels below the
            // item's top edge.
            cont.RenderTransformOrigin = new Windows.Foundation.Point(0.5, (this.Radius - this.Offset + this.Height / 2.0) / this.Height);
            // Angle is read once here; a later change is applied only if the selector runs again.
            cont.RenderTransform = new CompositeTransform() { Rotation = vm.Angle };

            return base.SelectStyleCore(item, container);
        }

        public double Radius
        {
            get;
            set;
        }

        public double Offset
        {
            get;
            set;
        }

        public double Height
        {
            get;
            set;
        }
    }
}
