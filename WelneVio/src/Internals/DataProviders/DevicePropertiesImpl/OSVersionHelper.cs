/*
 * Reads the Windows name and version from a WebView's user-agent string, and returns null when
 * that fails. GetOSVersion wraps GetOSVersionInternal and turns any exception into null. The inner
 * method builds a hidden WebView on the main view's dispatcher and loads a page with one script
 * function. Once navigation completes it calls that function, and the user agent comes back
 * through ScriptNotify. A TaskCompletionSource links these dispatcher callbacks to the awaiting
 * caller, and the regex splits the user-agent text into a name and a version.
 */
namespace WelneVio.Internals.DataProviders.DevicePropertiesImpl
{
    using System;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;

    using Windows.ApplicationModel.Core;
    using Windows.UI.Core;
    using Windows.UI.Xaml.Controls;

    internal static class OSVersionHelper
    {
        /// <summary>
        /// Matches the text that follows "Windows". For example, "Windows NT 6.3;" gives osname "
        /// NT " and osversion "6.3", because the greedy name part backs off until a digit-dot-digit
        /// can follow it.
        /// </summary>
        private const string OSVersionRegex = @"(?<=Windows)(?<osname>(\w|\s)*)(?<osversion>([0-9]\.[0-9]((\.[0-9])*)?))";
        private static readonly Regex OSVersionMatcher = new Regex(OSVersionRegex);

        internal static async Task<Tuple<string, string>> GetOSVersion()
        {
            Tuple<string, string> tuple = null;
            try
            {
                tuple = await GetOSVersionInternal();
            }
            catch (Exception)
            {
                tuple = null;
            }
            return tuple;
        }

        private static async Task<Tuple<string, string>> GetOSVersionInternal()
        {
            // Completed either by the ScriptNotify handler or by a setup failure inside the
            // dispatcher callback; its task is what the caller awaits.
            var taskCompletionSource = new TaskCompletionSource<Tuple<string, string>>();
            var coreWindow = CoreApplication.MainView.CoreWindow;
            if (coreWindow == null)
            {
                // With no core window there is no dispatcher to host the WebView, so the caller
                // receives null.
                return null;
            }

            await coreWindow.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
            {
                try
                {
                    var webView = new WebView();
                    NotifyEventHandler handler = null;
                    handler = (s, e) =>
                        {
                            try
                            {
                                var match = OSVersionMatcher.Match(e.Value);
                                var osVersion = match.Groups["osversion"].Value;
                                // If the regex finds no match, both groups are empty, giving the
                                // name "Windows" and an empty version.
                                var osName = "Windows" + match.Groups["osname"].Value;
                                taskCompletionSource.SetResult(Tuple.Create(osName, osVersion));
                            }
                            catch (Exception ex)
                            {
                                taskCompletionSource.SetException(ex);
                            }
                            finally
                            {
                                // Unsubscribes after the first notification so the result is set
                                // only once.
                                webView.ScriptNotify -= handler;
                            }
                        };

                    webView.ScriptNotify += handler;

                    webView.NavigationCompleted += async (sender, args) =>
                        {
                            // The page's script function can only be invoked after its content has
                            // loaded, which is why the call waits for NavigationCompleted.
                            await webView.InvokeScriptAsync("execScript", new[] { "" });
                        };

                    webView.NavigateToString(@"<html><script>function execScript(){ window.external.notify(navigator.userAgent); }</script></html>");
                }
                catch (Exception ex)
                {
                    taskCompletionSource.SetException(ex);
                }
            });

            return await taskCompletionSource.Task;
        }
    }
}
