// Stand-in for Windows.ApplicationModel.Core.CoreApplication: the app's life-cycle events and its main
// view, whose window is the phone's window while the app's UI runs (none otherwise, as in a
// background task). Leave, ComeBack and Close are the stand-in's hooks for the host and tests.
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using Windows.UI.Xaml;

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

        /// <summary>True from the end of Suspending and its deferrals until ComeBack: the start's timers do not fire meanwhile. Each start has its own.</summary>
        internal static StrongBox<bool> Suspended = new StrongBox<bool>();

        /// <summary>
        /// The user leaves the app: its window is hidden and deactivated, then it is suspended; the phone
        /// runs the UI until each deferral taken is completed (at most 5 s). Then the app does not run.
        /// </summary>
        public static void Leave()
        {
            var args = new SuspendingEventArgs();
            args.SuspendingOperation.Suspended = Suspended;
            Application.RunOnUIThread(() =>
            {
                Window.Current.SetVisible(false);
                Suspending?.Invoke(null, args);
                args.SuspendingOperation.Release();
            });
            for (var waited = Stopwatch.StartNew(); args.SuspendingOperation.Deferrals > 0 && waited.Elapsed < TimeSpan.FromSeconds(5);)
                Application.RunOnUIThread(() => { });
            Suspended.Value = true;
        }

        /// <summary>The user comes back to the app: it is resumed, then its window shown and activated.</summary>
        public static void ComeBack()
        {
            Suspended.Value = false;
            Application.RunOnUIThread(() =>
            {
                Resuming?.Invoke(null, null);
                Window.Current.SetVisible(true);
            });
        }

        /// <summary>The app is closed.</summary>
        public static void Close()
        {
            Application.RunOnUIThread(() => Exiting?.Invoke(null, null));
        }

        /// <summary>A new start of the app: the handlers of the one before are gone.</summary>
        internal static void Reset()
        {
            Suspending = null;
            Resuming = null;
            Exiting = null;
            Suspended = new StrongBox<bool>();
        }
    }
}

namespace Windows.ApplicationModel
{
    public sealed class SuspendingDeferral
    {
        readonly SuspendingOperation _operation;

        internal SuspendingDeferral(SuspendingOperation operation) { _operation = operation; }

        public void Complete() => _operation.Release();
    }

    public sealed class SuspendingOperation
    {
        /// <summary>Deferrals taken and not yet completed, and the Suspending handlers until they have returned.</summary>
        internal int Deferrals = 1;
        internal StrongBox<bool> Suspended;

        internal SuspendingOperation() { }

        /// <summary>The handlers have returned or a deferral is completed; with none left the app is suspended at once.</summary>
        internal void Release()
        {
            if (Interlocked.Decrement(ref Deferrals) == 0)
                Suspended.Value = true;
        }

        public SuspendingDeferral GetDeferral()
        {
            Interlocked.Increment(ref Deferrals);
            return new SuspendingDeferral(this);
        }
    }

    public sealed class SuspendingEventArgs
    {
        internal SuspendingEventArgs() { }

        public SuspendingOperation SuspendingOperation { get; } = new SuspendingOperation();
    }
}
