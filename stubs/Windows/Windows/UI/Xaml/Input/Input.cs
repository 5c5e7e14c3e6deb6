// Stand-in for Windows.UI.Xaml.Input: the routed event arguments of touch and keys.
using Windows.Foundation;
using Windows.System;
using Windows.UI.Input;

namespace Windows.UI.Xaml.Input
{
    public delegate void KeyEventHandler(object sender, KeyRoutedEventArgs e);
    public delegate void TappedEventHandler(object sender, TappedRoutedEventArgs e);
    public delegate void HoldingEventHandler(object sender, HoldingRoutedEventArgs e);
    public delegate void PointerEventHandler(object sender, PointerRoutedEventArgs e);

    public sealed class KeyRoutedEventArgs : RoutedEventArgs
    {
        public KeyRoutedEventArgs(VirtualKey key) { Key = key; }

        public VirtualKey Key { get; }
        public bool Handled { get; set; }
    }

    public sealed class TappedRoutedEventArgs : RoutedEventArgs
    {
        readonly Point _position;

        /// <summary>A tap at a point of the window.</summary>
        public TappedRoutedEventArgs(Point position) { _position = position; }

        public bool Handled { get; set; }

        /// <summary>The tap's point; no layout, so relative to any element it is the window's point.</summary>
        public Point GetPosition(UIElement relativeTo) => _position;
    }

    public sealed class HoldingRoutedEventArgs : RoutedEventArgs
    {
        public HoldingRoutedEventArgs(HoldingState holdingState) { HoldingState = holdingState; }

        public HoldingState HoldingState { get; }
        public bool Handled { get; set; }
    }

    public sealed class PointerRoutedEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
    }
}
