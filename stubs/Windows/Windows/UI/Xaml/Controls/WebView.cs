// Stand-in for Windows.UI.Xaml.Controls.WebView: the phone stand-in has no web engine, so a page is
// never rendered: navigation does not complete and no script runs.
using System;
using System.Collections.Generic;
using Windows.Foundation;

namespace Windows.UI.Xaml.Controls
{
    public delegate void NotifyEventHandler(object sender, NotifyEventArgs e);

    public sealed class NotifyEventArgs
    {
        internal NotifyEventArgs() { }

        public string Value { get; internal set; }
    }

    public sealed class WebViewNavigationCompletedEventArgs
    {
        internal WebViewNavigationCompletedEventArgs() { }
    }

    public sealed class WebView : FrameworkElement
    {
        public event NotifyEventHandler ScriptNotify;
        public event TypedEventHandler<WebView, WebViewNavigationCompletedEventArgs> NavigationCompleted;

        public void NavigateToString(string text)
        {
        }

        public IAsyncOperation<string> InvokeScriptAsync(string scriptName, IEnumerable<string> arguments)
        {
            throw new NotSupportedException("The stand-in's WebView runs no script.");
        }
    }
}
