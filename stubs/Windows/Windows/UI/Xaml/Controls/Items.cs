// Stand-in for Windows.UI.Xaml.Controls' item lists, text box and selectors: plain objects keeping
// their items, selection and text. No item containers are generated (nothing is rendered).
using System;
using System.Collections.Generic;

namespace Windows.UI.Xaml.Controls
{
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public enum ListViewReorderMode { Disabled, Enabled }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList<object> removedItems, IList<object> addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }

        public IList<object> AddedItems { get; }
        public IList<object> RemovedItems { get; }
    }

    public sealed class ItemClickEventArgs : RoutedEventArgs
    {
        public ItemClickEventArgs(object clickedItem) { ClickedItem = clickedItem; }

        public object ClickedItem { get; }
    }

    public class ItemsControl : Control
    {
        public object ItemsSource { get; set; }

        /// <summary>Items get no containers in the stand-in.</summary>
        public DependencyObject ContainerFromItem(object item) => null;
    }

    public class Selector : ItemsControl
    {
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(Selector), new PropertyMetadata(null));

        public event SelectionChangedEventHandler SelectionChanged;

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        internal override void OnPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            if (dp == SelectedItemProperty)
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(
                    oldValue == null ? new object[0] : new[] { oldValue }, newValue == null ? new object[0] : new[] { newValue }));
        }
    }

    public class ListBox : Selector
    {
        /// <summary>Nothing is shown, so nothing scrolls.</summary>
        public void ScrollIntoView(object item) { }
    }

    public class ListViewBase : Selector
    {
        public static readonly DependencyProperty ReorderModeProperty =
            DependencyProperty.Register("ReorderMode", typeof(ListViewReorderMode), typeof(ListViewBase), new PropertyMetadata(ListViewReorderMode.Disabled));

        public ListViewReorderMode ReorderMode
        {
            get { return (ListViewReorderMode)GetValue(ReorderModeProperty); }
            set { SetValue(ReorderModeProperty, value); }
        }

        public void ScrollIntoView(object item) { }
    }

    public class ListView : ListViewBase
    {
    }

    public class SelectorItem : ContentControl
    {
    }

    public class ListBoxItem : SelectorItem
    {
    }

    public class ListViewItem : SelectorItem
    {
    }

    public class ContentPresenter : FrameworkElement
    {
        public object Content { get; set; }
    }

    public class TextBox : Control
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(TextBox), new PropertyMetadata(""));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public int SelectionStart { get; private set; }
        public int SelectionLength { get; private set; }

        public void SelectAll()
        {
            SelectionStart = 0;
            SelectionLength = Text.Length;
        }
    }

    public class StyleSelector
    {
        protected virtual Style SelectStyleCore(object item, DependencyObject container) => null;
    }

    public class DataTemplateSelector
    {
        protected virtual DataTemplate SelectTemplateCore(object item, DependencyObject container) => null;
    }
}
