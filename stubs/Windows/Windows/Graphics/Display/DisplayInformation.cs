// Stand-in for Windows.Graphics.Display.DisplayInformation: the phone's one display, 480x800 at
// scale 1 (96 dpi), held upright.
using Windows.Foundation;

namespace Windows.Graphics.Display
{
    [global::System.Flags]
    public enum DisplayOrientations { None = 0, Landscape = 1, Portrait = 2, LandscapeFlipped = 4, PortraitFlipped = 8 }

    public sealed class DisplayInformation
    {
        static readonly DisplayInformation Current = new DisplayInformation();

        DisplayInformation() { }

        public static DisplayInformation GetForCurrentView() => Current;

        public DisplayOrientations CurrentOrientation => DisplayOrientations.Portrait;

        public float LogicalDpi => 96f;

        public float RawDpiX => 96f;

        public float RawDpiY => 96f;

        public double RawPixelsPerViewPixel => 1.0;

        public event TypedEventHandler<DisplayInformation, object> OrientationChanged;
    }
}
