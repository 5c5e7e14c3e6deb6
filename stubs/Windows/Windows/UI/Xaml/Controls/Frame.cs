// Stand-in for Windows.UI.Xaml.Controls.Frame: creates the page of each navigation, keeps a back stack
// of PageStackEntry and raises Navigating/Navigated.
using System;
using System.Collections.Generic;
using Windows.UI.Xaml.Navigation;

namespace Windows.UI.Xaml.Controls
{
    public class Frame : ContentControl
    {
        /// <summary>Set by the start: told of each page type a frame shows.</summary>
        internal static Action<Type> NavigatedToPage;

        object _parameter;

        public event NavigatedEventHandler Navigated;
        public event NavigatingCancelEventHandler Navigating;

        public IList<PageStackEntry> BackStack { get; } = new List<PageStackEntry>();
        public bool CanGoBack => BackStack.Count > 0;
        public Type CurrentSourcePageType { get; private set; }
        public bool Navigate(Type sourcePageType, object parameter)
        {
            if (!Show(sourcePageType, parameter, NavigationMode.New))
                return false;
            return true;
        }

        public void GoBack()
        {
            if (!CanGoBack)
                throw new InvalidOperationException("The frame has no page to go back to.");
            var entry = BackStack[BackStack.Count - 1];
            Show(entry.SourcePageType, entry.Parameter, NavigationMode.Back);
        }

        bool Show(Type sourcePageType, object parameter, NavigationMode mode)
        {
            var navigating = new NavigatingCancelEventArgs(sourcePageType, mode);
            Navigating?.Invoke(this, navigating);
            if (navigating.Cancel)
                return false;

            var page = Activator.CreateInstance(sourcePageType);
            // Only Back and New are handled, and no ForwardStack is kept, unlike UWP's Frame,
            // which pushes the page it leaves onto one on going back.
            if (mode == NavigationMode.Back)
                BackStack.RemoveAt(BackStack.Count - 1);
            else if (CurrentSourcePageType != null)
                BackStack.Add(new PageStackEntry(CurrentSourcePageType, _parameter, null));

            CurrentSourcePageType = sourcePageType;
            _parameter = parameter;
            Content = page;
            NavigatedToPage?.Invoke(sourcePageType);

            var args = new NavigationEventArgs(page, parameter, sourcePageType, mode);
            Navigated?.Invoke(this, args);
            return true;
        }
    }
}
