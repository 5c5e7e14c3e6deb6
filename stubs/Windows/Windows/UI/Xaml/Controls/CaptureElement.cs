// Stand-in for Windows.UI.Xaml.Controls.CaptureElement: holds the camera whose preview it shows (nothing is drawn).
using Windows.Media.Capture;

namespace Windows.UI.Xaml.Controls
{
    public sealed class CaptureElement : FrameworkElement
    {
        public MediaCapture Source { get; set; }
    }
}
