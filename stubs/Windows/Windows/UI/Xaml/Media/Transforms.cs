// Stand-in for Windows.UI.Xaml.Media's transforms and tree walking: plain values, no layout.
using System.Collections.Generic;
using System.Linq;
using Windows.Foundation;

namespace Windows.UI.Xaml.Media
{
    public enum Stretch { None, Fill, Uniform, UniformToFill }

    public abstract class GeneralTransform : DependencyObject
    {
        public abstract Point TransformPoint(Point point);
    }

    public abstract class Transform : GeneralTransform
    {
    }

    public sealed class CompositeTransform : Transform
    {
        public double TranslateX { get; set; }
        public double TranslateY { get; set; }
        public double Rotation { get; set; }

        /// <summary>Translates (rotation left out).</summary>
        public override Point TransformPoint(Point point)
        {
            return new Point(point.X + TranslateX, point.Y + TranslateY);
        }
    }

    public static class VisualTreeHelper
    {
        public static int GetChildrenCount(DependencyObject reference)
        {
            return Enumerable.Count(Children(reference));
        }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            return Enumerable.ElementAt(Children(reference), childIndex);
        }

        static IEnumerable<UIElement> Children(DependencyObject reference)
        {
            // Children here are only the element's LogicalChildren, so template parts are not
            // counted, unlike the real helper, which walks the visual tree that includes each
            // control's template elements.
            return (reference as UIElement)?.LogicalChildren ?? Enumerable.Empty<UIElement>();
        }
    }
}
