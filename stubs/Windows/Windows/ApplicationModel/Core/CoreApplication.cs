// Stand-in for Windows.ApplicationModel.Core.CoreApplication: the app's life-cycle events and its main
// view, whose window is the phone's window while the app's UI runs (none otherwise, as in a
// background task).
using System;

namespace Windows.ApplicationModel.Core
{
    public sealed class CoreApplicationView
    {
        internal CoreApplicationView() { }

        public Windows.UI.Core.CoreWindow CoreWindow
        {
            get
            {
                var window = Windows.UI.Xaml.Window.Current;
                return window.Dispatcher.IsRunning ? window.CoreWindow : null;
            }
        }
    }

    public static class CoreApplication
    {
        public static CoreApplicationView MainView { get; } = new CoreApplicationView();

        public static event EventHandler<SuspendingEventArgs> Suspending;
        public static event EventHandler<object> Resuming;
        public static event EventHandler<object> Exiting;
    }
}

namespace Windows.ApplicationModel
{
    public sealed class SuspendingDeferral
    {
        internal SuspendingDeferral() { }

        public void Complete() { }
    }

    public sealed class SuspendingOperation
    {
        internal SuspendingOperation() { }

        public SuspendingDeferral GetDeferral() => new SuspendingDeferral();
    }

    public sealed class SuspendingEventArgs
    {
        internal SuspendingEventArgs() { }

        public SuspendingOperation SuspendingOperation { get; } = new SuspendingOperation();
    }
}
