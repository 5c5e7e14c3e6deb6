// Stand-in for Windows.UI.Xaml.Controls.Primitives.Popup: shows its child while open (the child is
// loaded) and raises Closed when IsOpen goes false. While a light-dismiss popup is open, a tap outside
// its child closes it and reaches nothing else.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Windows.UI.Xaml.Controls.Primitives
{
    public sealed class Popup : FrameworkElement
    {
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(Popup), new PropertyMetadata(false));

        UIElement _child;
        static Window _window;
        static List<Popup> _lightDismiss;

        public event EventHandler<object> Closed;

        public bool IsLightDismissEnabled { get; set; }
        public double HorizontalOffset { get; set; }
        public double VerticalOffset { get; set; }

        public UIElement Child
        {
            get { return _child; }
            set
            {
                RemoveChild(_child);
                _child = value;
                AddChild(_child);
            }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        /// <summary>The current window's open light-dismiss popups, the last opened last.</summary>
        static List<Popup> LightDismissPopups
        {
            get
            {
                if (_window != Window.Current)
                {
                    _window = Window.Current;
                    _lightDismiss = new List<Popup>();
                }
                return _lightDismiss;
            }
        }

        /// <summary>
        /// A tap on the element: outside the child of the last opened light-dismiss popup, it closes that
        /// popup and reaches nothing (true).
        /// </summary>
        internal static bool LightDismiss(UIElement element)
        {
            var popup = LightDismissPopups.LastOrDefault();
            var inside = element;
            while (inside != null && inside != popup)
                inside = (inside as FrameworkElement)?.Parent as UIElement;
            if (inside == popup)
                return false;
            popup.IsOpen = false;
            return true;
        }

        /// <summary>The child is in the tree only while the popup is open.</summary>
        internal override IEnumerable<UIElement> LogicalChildren => Enumerable.Repeat(_child, _child != null && IsOpen ? 1 : 0);

        internal override void OnPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            if (dp != IsOpenProperty)
                return;
            var child = _child as FrameworkElement;
            if ((bool)newValue)
            {
                // An open popup shows even outside the page's tree.
                child?.SetLoaded(IsLoaded || Parent == null);
                if (IsLightDismissEnabled)
                    LightDismissPopups.Add(this);
            }
            else
            {
                LightDismissPopups.Remove(this);
                child?.SetLoaded(false);
                Closed?.Invoke(this, null);
            }
        }
    }
}
