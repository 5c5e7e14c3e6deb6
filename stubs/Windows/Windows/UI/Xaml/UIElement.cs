// Stand-in for Windows.UI.Xaml's UIElement and FrameworkElement: plain objects with a parent link,
// sizes, data context (DataContextChanged raised as it changes), names and Loaded/Unloaded raised
// (through the dispatcher) as elements join or leave the window's tree. No layout or drawing.
// A FrameworkElement keeps the Style it is given (a ListBox's item container style).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Windows.UI.Xaml
{
    public enum Visibility { Visible, Collapsed }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public sealed class DataContextChangedEventArgs
    {
    }

    public class RoutedEventArgs : EventArgs
    {
        public object OriginalSource { get; set; }
    }

    public sealed class RoutedEvent
    {
        internal RoutedEvent() { }
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public double Opacity { get; set; } = 1;
        public bool IsHitTestVisible { get; set; } = true;

        public Windows.UI.Xaml.Media.Transform RenderTransform { get; set; }
        public Windows.Foundation.Point RenderTransformOrigin { get; set; }

        public event Windows.UI.Xaml.Input.KeyEventHandler KeyUp;
        public event RoutedEventHandler GotFocus;

        internal void RaiseGotFocus() => GotFocus?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
        public event Windows.UI.Xaml.Input.TappedEventHandler Tapped;
        public event Windows.UI.Xaml.Input.HoldingEventHandler Holding;

        // Stand-in hooks for a finger or key: the event is raised on this element, then on each parent
        // (bubbling, as routed events do) until a handler marks it handled. Like a finger, they reach only
        // an element that is shown, enabled and hit-testable, and not in a closed popup. A touch beside an
        // open light-dismiss popup closes it instead; the lift that ends a hold is the same finger as its
        // start and closes none.

        /// <summary>Whether a new touch reaches this element: it is shown, and no open light-dismiss popup outside it is closed by the touch.</summary>
        internal bool IsReachable => IsShown && !Windows.UI.Xaml.Controls.Primitives.Popup.LightDismiss(this);

        /// <summary>Whether it and its parents are shown and hit-testable, the controls among them enabled and the popups among them open.</summary>
        bool IsShown
        {
            get
            {
                for (var element = this; element != null; element = (element as FrameworkElement)?.Parent as UIElement)
                    if (element.Visibility == Visibility.Collapsed || !element.IsHitTestVisible || (element as Windows.UI.Xaml.Controls.Control)?.IsEnabled == false
                        || (element as Windows.UI.Xaml.Controls.Primitives.Popup)?.IsOpen == false)
                        return false;
                return true;
            }
        }

        /// <summary>Stand-in hook: the user taps this element at a point of the window.</summary>
        public void PerformTap(Windows.Foundation.Point position)
        {
            var args = new Windows.UI.Xaml.Input.TappedRoutedEventArgs(position) { OriginalSource = this };
            for (var element = IsReachable ? this : null; element != null && !args.Handled; element = (element as FrameworkElement)?.Parent as UIElement)
                element.Tapped?.Invoke(element, args);
        }

        /// <summary>Stand-in hook: the user holds this element (Started, then Completed or Canceled).</summary>
        public void PerformHold(Windows.UI.Input.HoldingState state)
        {
            var args = new Windows.UI.Xaml.Input.HoldingRoutedEventArgs(state) { OriginalSource = this };
            for (var element = (state == Windows.UI.Input.HoldingState.Started ? IsReachable : IsShown) ? this : null; element != null && !args.Handled; element = (element as FrameworkElement)?.Parent as UIElement)
                element.Holding?.Invoke(element, args);
        }

        /// <summary>Stand-in hook: the user releases a key while this element has the focus.</summary>
        public void PerformKeyUp(Windows.System.VirtualKey key)
        {
            var args = new Windows.UI.Xaml.Input.KeyRoutedEventArgs(key) { OriginalSource = this };
            for (var element = IsReachable ? this : null; element != null && !args.Handled; element = (element as FrameworkElement)?.Parent as UIElement)
                element.KeyUp?.Invoke(element, args);
        }

        public static RoutedEvent PointerPressedEvent { get; } = new RoutedEvent();
        public static RoutedEvent PointerReleasedEvent { get; } = new RoutedEvent();
        public static RoutedEvent PointerCaptureLostEvent { get; } = new RoutedEvent();

        Dictionary<RoutedEvent, List<Delegate>> _handlers;

        /// <summary>Kept for the routed event, which PerformDrag raises.</summary>
        public void AddHandler(RoutedEvent routedEvent, object handler, bool handledEventsToo)
        {
            _handlers = _handlers ?? new Dictionary<RoutedEvent, List<Delegate>>();
            List<Delegate> list;
            if (!_handlers.TryGetValue(routedEvent, out list))
                _handlers[routedEvent] = list = new List<Delegate>();
            list.Add((Delegate)handler);
        }

        public void RemoveHandler(RoutedEvent routedEvent, object handler)
        {
            List<Delegate> list;
            if (_handlers != null && _handlers.TryGetValue(routedEvent, out list))
                list.Remove((Delegate)handler);
        }

        /// <summary>Stand-in hook: the user's finger presses this element, makes the move, and lifts.</summary>
        public void PerformDrag(Action move)
        {
            if (!IsReachable)
                return;
            RaisePointer(PointerPressedEvent);
            move();
            RaisePointer(PointerReleasedEvent);
            RaisePointer(PointerCaptureLostEvent);
        }

        void RaisePointer(RoutedEvent routedEvent)
        {
            List<Delegate> list;
            if (_handlers != null && _handlers.TryGetValue(routedEvent, out list))
                foreach (var handler in list.ToArray())
                    handler.DynamicInvoke(this, new Windows.UI.Xaml.Input.PointerRoutedEventArgs { OriginalSource = this });
        }

        /// <summary>No layout: every element sits at its parent's origin.</summary>
        public Windows.UI.Xaml.Media.GeneralTransform TransformToVisual(UIElement visual)
        {
            return new Windows.UI.Xaml.Media.CompositeTransform();
        }

        /// <summary>The elements directly below this one in the tree.</summary>
        internal virtual IEnumerable<UIElement> LogicalChildren => Enumerable.Empty<UIElement>();
    }

    public class FrameworkElement : UIElement
    {
        public static readonly DependencyProperty DataContextProperty =
            DependencyProperty.Register("DataContext", typeof(object), typeof(FrameworkElement), new PropertyMetadata(null));

        /// <summary>Raised when the DataContext this element sees changes, set on it or on a parent.</summary>
        public event Windows.Foundation.TypedEventHandler<FrameworkElement, DataContextChangedEventArgs> DataContextChanged;

        public event RoutedEventHandler Loaded;
        public event RoutedEventHandler Unloaded;

        public DependencyObject Parent { get; private set; }

        public object DataContext
        {
            get
            {
                var value = ReadLocalValue(DataContextProperty);
                if (value != DependencyProperty.UnsetValue)
                    return value;
                return (Parent as FrameworkElement)?.DataContext;
            }
            set
            {
                SetValue(DataContextProperty, value);
                RaiseDataContextChanged();
            }
        }

        void RaiseDataContextChanged()
        {
            DataContextChanged?.Invoke(this, new DataContextChangedEventArgs());
            foreach (var child in LogicalChildren.OfType<FrameworkElement>())
                if (child.ReadLocalValue(DataContextProperty) == DependencyProperty.UnsetValue)
                    child.RaiseDataContextChanged();
        }

        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;

        /// <summary>The set width, else the parent's (the window's for the root).</summary>
        public double ActualWidth => Actual(Width, e => e.ActualWidth, Window.Current.Bounds.Width);

        public double ActualHeight => Actual(Height, e => e.ActualHeight, Window.Current.Bounds.Height);

        double Actual(double set, Func<FrameworkElement, double> parent, double window)
        {
            if (!double.IsNaN(set))
                return set;
            if (Parent is FrameworkElement)
                return parent((FrameworkElement)Parent);
            return Window.Current.Content == this ? window : 0;
        }

        public string Name { get; set; } = "";

        public Style Style { get; set; }

        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Stretch;

        Dictionary<string, object> _names;

        /// <summary>Puts an x:Name'd object of this element's XAML in its name scope and sets its Name
        /// (the stubs/Xaml build step's InitializeComponent calls this).</summary>
        public void RegisterName(string name, object scopedElement)
        {
            (_names ?? (_names = new Dictionary<string, object>()))[name] = scopedElement;
            var property = scopedElement.GetType().GetProperty("Name", typeof(string));
            if (property != null && property.CanWrite)
                property.SetValue(scopedElement, name);
        }

        /// <summary>The element of that name in this element's tree, or null.</summary>
        public object FindName(string name)
        {
            object named;
            if (_names != null && _names.TryGetValue(name, out named))
                return named;
            if (Name == name)
                return this;
            // An item's content is in its template's name scope, not the list's.
            if (this is Windows.UI.Xaml.Controls.ItemsControl)
                return null;
            foreach (var child in LogicalChildren.OfType<FrameworkElement>())
            {
                var found = child.FindName(name);
                if (found != null)
                    return found;
            }
            return null;
        }

        internal bool IsLoaded { get; private set; }

        /// <summary>Links a child below this element; it loads when this element is loaded.</summary>
        internal void AddChild(UIElement child)
        {
            var element = child as FrameworkElement;
            if (element == null)
                return;
            element.Parent = this;
            if (element.ReadLocalValue(DataContextProperty) == DependencyProperty.UnsetValue)
                element.RaiseDataContextChanged();
            if (IsLoaded && LogicalChildren.Contains(child))
                element.SetLoaded(true);
        }

        internal void RemoveChild(UIElement child)
        {
            var element = child as FrameworkElement;
            if (element == null || element.Parent != this)
                return;
            element.Parent = null;
            element.SetLoaded(false);
        }

        /// <summary>Marks this tree as (no longer) shown and queues its Loaded or Unloaded events.</summary>
        internal void SetLoaded(bool loaded)
        {
            if (IsLoaded == loaded)
                return;
            IsLoaded = loaded;
            Window.Current.Dispatcher.Post(() =>
            {
                if (IsLoaded != loaded)
                    return;
                var handler = loaded ? Loaded : Unloaded;
                handler?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
            });
            foreach (var child in LogicalChildren.OfType<FrameworkElement>())
                child.SetLoaded(loaded);
        }
    }
}
