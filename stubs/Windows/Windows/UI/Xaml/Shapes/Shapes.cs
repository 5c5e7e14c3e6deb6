// Stand-in for Windows.UI.Xaml.Shapes: shapes as plain elements.
using Windows.UI.Xaml.Media;

namespace Windows.UI.Xaml.Shapes
{
    public class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }
    }

    public sealed class Rectangle : Shape
    {
    }
}
