/*
 * Takes a one-time snapshot of the current window size and the display's raw DPI and scale when
 * the view model is initialized, and exposes the values as bindable properties. Nothing shown
 * refreshes them afterwards, so rotation or resizing after OnInitialize is not reflected.
 */
using Windows.Graphics.Display;
using Windows.Foundation;
using Windows.UI.Xaml;

namespace Dalnolia.Phone.App.ViewModels
{
    public class DisplayInfoViewModel : ViewModelBase
    {
        private double _windowWidth;
        private double _windowHeight;
        private double _rawDpiX;
        private double _rawDpiY;
        private double _rawPixelsPerViewPixel;

        public DisplayInfoViewModel(ViewModelService viewModelService) : base(viewModelService)
        {
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Window bounds are in view pixels; multiplying by RawPixelsPerViewPixel gives
            // physical pixels, so a width of 400 at a factor of 1.8 is 720 raw pixels.
            Rect bounds = Window.Current.Bounds;
            WindowWidth = bounds.Width;
            WindowHeight = bounds.Height;

            // GetForCurrentView belongs to the view of the calling thread, so this step has to run
            // on the UI thread.
            DisplayInformation info = DisplayInformation.GetForCurrentView();
            RawDpiX = info.RawDpiX;
            RawDpiY = info.RawDpiY;
            RawPixelsPerViewPixel = info.RawPixelsPerViewPixel;
        }

        public double WindowWidth
        {
            get { return _windowWidth; }
            set
            {
                // This is an exact double comparison, so any difference, however small, counts as
                // a change and raises a notification; the other setters follow the same pattern.
                if (_windowWidth == value)
                {
                    return;
                }
                _windowWidth = value;
                NotifyOfPropertyChange(() => WindowWidth);
            }
        }

        public double WindowHeight
        {
            get { return _windowHeight; }
            set
            {
                if (_windowHeight == value)
                {
                    return;
                }
                _windowHeight = value;
                NotifyOfPropertyChange(() => WindowHeight);
            }
        }

        public double RawDpiX
        {
            get { return _rawDpiX; }
            set
            {
                if (_rawDpiX == value)
                {
                    return;
                }
                _rawDpiX = value;
                NotifyOfPropertyChange(() => RawDpiX);
            }
        }

        public double RawDpiY
        {
            get { return _rawDpiY; }
            set
            {
                if (_rawDpiY == value)
                {
                    return;
                }
                _rawDpiY = value;
                NotifyOfPropertyChange(() => RawDpiY);
            }
        }

        public double RawPixelsPerViewPixel
        {
            get { return _rawPixelsPerViewPixel; }
            set
            {
                if (_rawPixelsPerViewPixel == value)
                {
                    return;
                }
                _rawPixelsPerViewPixel = value;
                NotifyOfPropertyChange(() => RawPixelsPerViewPixel);
            }
        }
    }
}
