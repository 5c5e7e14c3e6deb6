using System;
using Windows.ApplicationModel;
using Windows.UI.Popups;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Dalnolia.Phone.App.Views
{
    /// <summary>
    /// Base class for all views. Can provide common views functionality.
    /// </summary>
    public class ViewBase : Page, IView
    {
        public ViewBase()
        {
            Loaded += OnLoaded;
        }

        /// <summary>
        /// Called when the page is loaded.
        /// </summary>
        /// <param name="sender">The origin of the event.</param>
        /// <param name="e">The event args.</param>
        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The designer also raises Loaded, and StatusBar is not used there.
            if (DesignMode.DesignModeEnabled)
            {
                return;
            }

            // StatusBar is checked for null before use, and the page is left as it is when none is
            // returned.
            var statusBar = StatusBar.GetForCurrentView();
            if (statusBar != null)
            {
                // The wait happens inside an async void handler, so the load event returns before
                // the bar is hidden, and any exception here does not reach the caller.
                await statusBar.HideAsync();
            }
        }

        /// <summary>
        /// Changes the visual state of the view.
        /// </summary>
        /// <param name="stateName">Name of the state.</param>
        /// <param name="useTransitions">If set to true should use transitions.</param>
        public virtual void GoToState(string stateName, bool useTransitions = true)
        {
            // The state name must match a visual state defined for this page. Derived views may
            // override this to change how the state is applied.
            VisualStateManager.GoToState(this, stateName, useTransitions);
        }
    }
}
