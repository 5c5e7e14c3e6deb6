// Stand-in for Windows.Graphics.Display.DisplayInformation: the phone's one display, 480x800 at
// scale 1 (96 dpi), held upright until the stand-in's hook Turn turns it.
using Windows.Foundation;
using Windows.UI.Xaml;

namespace Windows.Graphics.Display
{
    [global::System.Flags]
    public enum DisplayOrientations { None = 0, Landscape = 1, Portrait = 2, LandscapeFlipped = 4, PortraitFlipped = 8 }

    public sealed class DisplayInformation
    {
        static DisplayInformation Current = new DisplayInformation();

        DisplayInformation() { }

        public static DisplayInformation GetForCurrentView() => Current;

        public DisplayOrientations CurrentOrientation { get; private set; } = DisplayOrientations.Portrait;

        public float LogicalDpi => 96f;

        public float RawDpiX => 96f;

        public float RawDpiY => 96f;

        public double RawPixelsPerViewPixel => 1.0;

        public event TypedEventHandler<DisplayInformation, object> OrientationChanged;

        /// <summary>The user turns the phone; the change is raised as UI work.</summary>
        public static void Turn(DisplayOrientations orientation)
        {
            Application.RunOnUIThread(() =>
            {
                Current.CurrentOrientation = orientation;
                Current.OrientationChanged?.Invoke(Current, null);
            });
        }

        /// <summary>A new start of the app: upright, and the handlers of the one before are gone.</summary>
        internal static void Reset() => Current = new DisplayInformation();
    }
}
