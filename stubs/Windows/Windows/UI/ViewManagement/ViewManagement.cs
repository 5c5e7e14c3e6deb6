// Stand-in for Windows.UI.ViewManagement: the phone's status bar and on-screen keyboard.
using System;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.UI.ViewManagement
{
    public sealed class StatusBar
    {
        static readonly StatusBar Current = new StatusBar();

        StatusBar() { }

        public bool IsVisible { get; private set; } = true;

        public static StatusBar GetForCurrentView() => Current;

        public IAsyncAction HideAsync()
        {
            IsVisible = false;
            return Task.CompletedTask.AsAsyncAction();
        }
    }

    /// <summary>The keyboard: no text input reaches the stand-in, so it never covers the screen.</summary>
    public sealed class InputPane
    {
        static readonly InputPane Current = new InputPane();

        InputPane() { }

        public Rect OccludedRect { get; private set; }

        public static InputPane GetForCurrentView() => Current;

        public bool TryHide()
        {
            OccludedRect = new Rect();
            return true;
        }
    }
}
