// Stand-in for Windows.UI.Xaml.Application: the app object, and the phone's start of it
// (Application.Start, which the generated Main calls).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel.Activation;
using Windows.UI.Xaml.Controls;

namespace Windows.UI.Xaml
{
    public class ApplicationInitializationCallbackParams
    {
        internal ApplicationInitializationCallbackParams() { }
    }

    public delegate void ApplicationInitializationCallback(ApplicationInitializationCallbackParams p);

    public delegate void UnhandledExceptionEventHandler(object sender, UnhandledExceptionEventArgs e);

    public sealed class UnhandledExceptionEventArgs
    {
        internal UnhandledExceptionEventArgs(Exception exception)
        {
            Exception = exception;
            Message = exception.Message;
        }

        public Exception Exception { get; }
        public string Message { get; }
        public bool Handled { get; set; }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        public event UnhandledExceptionEventHandler UnhandledException;

        protected virtual void OnLaunched(LaunchActivatedEventArgs args) { }

        protected virtual void OnActivated(IActivatedEventArgs args) { }

        /// <summary>
        /// The phone's start: a fresh window, the app made by the callback, OnLaunched, then the UI
        /// dispatcher run until nothing is left to do. Each page a frame navigates to is printed.
        /// Run as the process's start (the generated Main), the app then stays in front for
        /// DALNOLIA_PHONE_SECONDS (default 0) and the user leaves it.
        /// </summary>
        public static void Start(ApplicationInitializationCallback callback)
        {
            Window.Reset();
            Windows.Phone.UI.Input.HardwareButtons.Reset();
            Windows.ApplicationModel.Core.CoreApplication.Reset();
            Windows.Graphics.Display.DisplayInformation.Reset();
            Windows.Networking.Connectivity.NetworkInformation.Reset();
            Windows.Storage.Pickers.PickerHost.TakePending();
            Frame.NavigatedToPage = type => Console.WriteLine("Navigated: " + type.Name);
            RunOnUIThread(() =>
            {
                callback(new ApplicationInitializationCallbackParams());
                Current.OnLaunched(new LaunchActivatedEventArgs());
            });
            if (callback.Method.Module.Assembly != Assembly.GetEntryAssembly())
                return;
            int seconds;
            int.TryParse(Environment.GetEnvironmentVariable("DALNOLIA_PHONE_SECONDS"), out seconds);
            for (var front = Stopwatch.StartNew(); front.Elapsed < TimeSpan.FromSeconds(seconds);)
                RunOnUIThread(() => { });
            Windows.ApplicationModel.Core.CoreApplication.Leave();
        }

        /// <summary>
        /// Stand-in hook for the start and for tests: runs the action as UI work on the calling thread,
        /// then the dispatcher until nothing is left to do (awaits resume on it). A picker shown
        /// meanwhile hands its result back to the app through OnActivated, as the phone does. The phone's
        /// UI thread is a thread of its own, so a pool thread (a test's) has the work run on a new thread.
        /// </summary>
        public static void RunOnUIThread(Action action)
        {
            if (Thread.CurrentThread.IsThreadPoolThread)
            {
                ExceptionDispatchInfo error = null;
                var ui = new Thread(() =>
                {
                    try { RunOnUIThread(action); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                });
                ui.Start();
                ui.Join();
                error?.Throw();
                return;
            }
            var dispatcher = Window.Current.Dispatcher;
            dispatcher.HandleException = e => Current != null && Current.RaiseUnhandledException(e);
            dispatcher.Post(action);
            dispatcher.RunUntilIdle();
            IActivatedEventArgs continuation;
            while (Current != null && (continuation = Windows.Storage.Pickers.PickerHost.TakePending()) != null)
            {
                dispatcher.Post(() => Current.OnActivated(continuation));
                dispatcher.RunUntilIdle();
            }
        }

        /// <summary>
        /// Stand-in hook for tests: runs the work as UI work and the dispatcher until the work's task has
        /// completed and nothing is left to do; the task's exception is rethrown.
        /// </summary>
        public static void RunOnUIThread(Func<Task> work)
        {
            Task task = null;
            RunOnUIThread(() => { task = work(); });
            var waited = Stopwatch.StartNew();
            while (!task.IsCompleted && waited.Elapsed < TimeSpan.FromSeconds(30))
                RunOnUIThread(() => { });
            if (!task.IsCompleted)
                throw new TimeoutException("The UI work did not complete.");
            task.GetAwaiter().GetResult();
        }

        bool RaiseUnhandledException(Exception exception)
        {
            var handler = UnhandledException;
            if (handler == null)
                return false;
            var args = new UnhandledExceptionEventArgs(exception);
            handler(this, args);
            return args.Handled;
        }
    }
}
