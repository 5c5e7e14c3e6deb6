/*
 * Base for views hosted in a Popup: on load it runs the ConfigureStoryboards hook and animates
 * from Closed to Opened, and Dismiss animates back to Closed before closing the popup.
 */
using System;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;

namespace Dalnolia.Phone.App.Views
{
    public class DialogViewBase : UserControl, IDialogView
    {
        public DialogViewBase()
        {
            Loaded += OnLoaded;
        }

        protected class VisualStates
        {
            public const string Opened = "Opened";
            public const string Closed = "Closed";
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ConfigureStoryboards();
            // Jumping to Closed without a transition first makes the Opened transition start from
            // the closed state on every load.
            VisualStateManager.GoToState(this, VisualStates.Closed, false);
            VisualStateManager.GoToState(this, VisualStates.Opened, true);
        }

        public virtual async void Dismiss()
        {
            // Only a view whose direct parent is a Popup can be dismissed; otherwise the call does
            // nothing.
            var popup = Parent as Popup;
            if (popup == null)
            {
                return;
            }

            VisualStateManager.GoToState(this, VisualStates.Closed, true);

            // Wait for storyboard to complete
            await Task.Delay(TimeSpan.FromMilliseconds(700));

            popup.IsOpen = false;
        }

        protected virtual void ConfigureStoryboards()
        {
        }
    }
}
