// Stand-in for the basic Windows.UI.Xaml.Controls elements: plain objects holding their content.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Windows.UI.Xaml.Controls
{
    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;

        public FocusState FocusState { get; private set; }

        /// <summary>Takes the focus (raising GotFocus) unless disabled.</summary>
        public bool Focus(FocusState value)
        {
            // Only IsEnabled is checked, unlike UWP, which also refuses a control that is hidden,
            // not a tab stop or not in the visual tree. Nothing here moves FocusState back to
            // Unfocused when another control takes the focus.
            if (!IsEnabled || value == FocusState.Unfocused)
                return false;
            FocusState = value;
            RaiseGotFocus();
            return true;
        }
    }

    public class ContentControl : Control
    {
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(object), typeof(ContentControl), new PropertyMetadata(null));

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        /// <summary>
        /// Kept only: Content is never built from it, unlike UWP, which shows non-element content
        /// through this template.
        /// </summary>
        public DataTemplate ContentTemplate { get; set; }

        internal override void OnPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            if (dp != ContentProperty)
                return;
            RemoveChild(oldValue as UIElement);
            AddChild(newValue as UIElement);
        }

        /// <summary>
        /// Only element content counts as a child, so other content has no element here, where UWP
        /// would show its text.
        /// </summary>
        internal override IEnumerable<UIElement> LogicalChildren => Enumerable.Repeat(Content as UIElement, Content is UIElement ? 1 : 0);
    }

    public class UserControl : Control
    {
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(UIElement), typeof(UserControl), new PropertyMetadata(null));

        public UIElement Content
        {
            get { return (UIElement)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        internal override void OnPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            if (dp != ContentProperty)
                return;
            RemoveChild(oldValue as UIElement);
            AddChild(newValue as UIElement);
        }

        internal override IEnumerable<UIElement> LogicalChildren => Enumerable.Repeat(Content, Content != null ? 1 : 0);
    }

    public class Page : UserControl
    {
        /// <summary>The page is its app bar's parent, so a collapsed bar stops its buttons.</summary>
        public AppBar BottomAppBar
        {
            get { return _bottomAppBar; }
            set
            {
                RemoveChild(_bottomAppBar);
                _bottomAppBar = value;
                AddChild(_bottomAppBar);
            }
        }

        AppBar _bottomAppBar;
    }

    public sealed class UIElementCollection : Collection<UIElement>
    {
        readonly Panel _owner;

        internal UIElementCollection(Panel owner) { _owner = owner; }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            _owner.AddChild(item);
        }

        protected override void SetItem(int index, UIElement item)
        {
            _owner.RemoveChild(this[index]);
            base.SetItem(index, item);
            _owner.AddChild(item);
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            _owner.RemoveChild(item);
        }

        protected override void ClearItems()
        {
            var items = this.ToList();
            base.ClearItems();
            items.ForEach(_owner.RemoveChild);
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }

        public UIElementCollection Children { get; }

        internal override IEnumerable<UIElement> LogicalChildren => Children;
    }

    public sealed class RowDefinition : DependencyObject
    {
    }

    public sealed class ColumnDefinition : DependencyObject
    {
    }

    public class Grid : Panel
    {
        public static readonly DependencyProperty RowProperty =
            DependencyProperty.RegisterAttached("Row", typeof(int), typeof(Grid), new PropertyMetadata(0));

        public static void SetRow(FrameworkElement element, int value) => element.SetValue(RowProperty, value);
    }

    public class StackPanel : Panel
    {
    }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty =
            DependencyProperty.RegisterAttached("Left", typeof(double), typeof(Canvas), new PropertyMetadata(0.0));
        public static readonly DependencyProperty TopProperty =
            DependencyProperty.RegisterAttached("Top", typeof(double), typeof(Canvas), new PropertyMetadata(0.0));

        public static void SetLeft(UIElement element, double length) => element.SetValue(LeftProperty, length);

        public static void SetTop(UIElement element, double length) => element.SetValue(TopProperty, length);
    }

    public class Border : FrameworkElement
    {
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

        UIElement _child;

        internal override IEnumerable<UIElement> LogicalChildren => Enumerable.Repeat(Child, Child != null ? 1 : 0);
    }

    public class TextBlock : FrameworkElement
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(TextBlock), new PropertyMetadata(""));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
