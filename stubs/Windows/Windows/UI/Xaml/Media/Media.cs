// Stand-in for Windows.UI.Xaml.Media: image sources and brushes as plain values.
namespace Windows.UI.Xaml.Media
{
    public class ImageSource : DependencyObject
    {
    }

    public class Brush : DependencyObject
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush() { }

        public SolidColorBrush(Color color) { Color = color; }

        public Color Color { get; set; }
    }
}
