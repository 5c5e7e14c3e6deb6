// Stand-in for Windows.UI.Xaml.Navigation: what a Frame reports about its navigations.
using System;

namespace Windows.UI.Xaml.Navigation
{
    public enum NavigationMode { New, Back, Forward, Refresh }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public delegate void NavigatingCancelEventHandler(object sender, NavigatingCancelEventArgs e);

    public sealed class NavigationEventArgs
    {
        internal NavigationEventArgs(object content, object parameter, Type sourcePageType, NavigationMode mode)
        {
            Content = content;
            Parameter = parameter;
            SourcePageType = sourcePageType;
            NavigationMode = mode;
        }

        public object Content { get; }
        public object Parameter { get; }
        public Type SourcePageType { get; }
        public NavigationMode NavigationMode { get; }
    }

    public sealed class NavigatingCancelEventArgs
    {
        internal NavigatingCancelEventArgs(Type sourcePageType, NavigationMode mode)
        {
            SourcePageType = sourcePageType;
            NavigationMode = mode;
        }

        public bool Cancel { get; set; }
        public Type SourcePageType { get; }
        public NavigationMode NavigationMode { get; }
    }

    public sealed class PageStackEntry
    {
        public PageStackEntry(Type sourcePageType, object parameter, object navigationTransitionInfo)
        {
            // The navigationTransitionInfo argument is dropped here, unlike the real
            // PageStackEntry, which keeps it in its NavigationTransitionInfo property.
            SourcePageType = sourcePageType;
            Parameter = parameter;
        }

        public Type SourcePageType { get; }
        public object Parameter { get; }
    }
}
