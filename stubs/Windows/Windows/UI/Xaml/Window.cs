// Stand-in for Windows.UI.Xaml.Window: the phone's one 480x800 window, holding the root content.
using Windows.Foundation;
using Windows.UI.Core;

namespace Windows.UI.Xaml
{
    public delegate void WindowVisibilityChangedEventHandler(object sender, VisibilityChangedEventArgs e);

    public sealed class Window
    {
        static Window _current = new Window();
        UIElement _content;

        Window()
        {
            Dispatcher = new CoreDispatcher();
            CoreWindow = new CoreWindow(Dispatcher);
        }

        public static Window Current => _current;

        /// <summary>A fresh window (and dispatcher) for a new start of the app.</summary>
        internal static void Reset() => _current = new Window();

        public Rect Bounds => new Rect(0, 0, 480, 800);
        public CoreDispatcher Dispatcher { get; }
        public CoreWindow CoreWindow { get; }
        public bool Visible { get; private set; }

        public event WindowVisibilityChangedEventHandler VisibilityChanged;

        public UIElement Content
        {
            get { return _content; }
            set
            {
                (_content as FrameworkElement)?.SetLoaded(false);
                _content = value;
                (_content as FrameworkElement)?.SetLoaded(true);
            }
        }

        public void Activate()
        {
            SetVisible(true);
        }

        /// <summary>The phone shows or hides the app (a call, the start screen...), and activates or deactivates its window.</summary>
        internal void SetVisible(bool visible)
        {
            if (Visible == visible)
                return;
            Visible = visible;
            VisibilityChanged?.Invoke(this, new VisibilityChangedEventArgs(visible));
            CoreWindow.Activate(visible ? CoreWindowActivationState.CodeActivated : CoreWindowActivationState.Deactivated);
        }
    }
}
