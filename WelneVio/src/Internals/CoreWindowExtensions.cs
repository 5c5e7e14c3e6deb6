using System;
using Windows.ApplicationModel.Core;
using Windows.UI.Core;

namespace WelneVio.Internals
{
    /// <summary>
    /// Helpers that marshal work onto the main view's UI thread, swallowing any exception so
    /// callers never see a failure.
    /// </summary>
    internal static class CoreWindowExtensions
    {
        /// <summary>
        /// The returned task completes once the dispatcher has run the action; an exception thrown
        /// by func is caught and never reaches the caller.
        /// </summary>
        public static async System.Threading.Tasks.Task FromCoreWindow(System.Action func)
        {
            //This is required because of the daft materialisation rules for dispatching events on RT.
            //see " main thread not pumping events and the dispatcher not processing background thread events"
            //on http://msdn2.microsoft.com/en-us/library/windows/apps/windows.ui.core.coredispatcher.runasync.aspx 
            await CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal,
                () =>
                {
                    try
                    {
                        // Runs on the UI thread, so func may touch XAML objects but should not
                        // block.
                        func();
                    }
                    catch (System.Exception)
                    {
                        //ignoring failures since this is very defensive
                        //code designed to avoid exploding at all costs.
                        //not using Task.ContinueWith because of the threading issues described on the MSDN page.
                    }
                });
        }


        /// <summary>
        /// Unlike the void overload, this one hands back the value func produced on the UI thread.
        /// </summary>
        public static async System.Threading.Tasks.Task<TOut> FromCoreWindow<TOut>(System.Func<TOut> func)
        {
            //This is required because of the daft materialisation rules for dispatching events on RT.
            //see " main thread not pumping events and the dispatcher not processing background thread events"
            //on http://msdn2.microsoft.com/en-us/library/windows/apps/windows.ui.core.coredispatcher.runasync.aspx
            System.Threading.Tasks.TaskCompletionSource<TOut> source = new System.Threading.Tasks.TaskCompletionSource<TOut>();
            await CoreApplication.MainView.CoreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal,
                () =>
                {
                    // SetResult is called exactly once on both paths, so awaiting source.Task
                    // never hangs.
                    try
                    {
                        source.SetResult(func());
                    }
                    catch (System.Exception)
                    {
                        //returning default values in the event of failure since this is very defensive
                        //code designed to avoid exploding at all costs.
                        //not using Task.ContinueWith because of the threading issues described on the MSDN page.
                        source.SetResult(default(TOut));
                    }
                });
            // Yields default(TOut) when func threw, so callers cannot tell a failure from a real
            // default value.
            return await source.Task;
        }


    }
}
