// Stand-in for Windows.UI.Xaml.Controls.Image: holds the image source it shows (nothing is drawn).
using Windows.UI.Xaml.Media;

namespace Windows.UI.Xaml.Controls
{
    public sealed class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }
}
