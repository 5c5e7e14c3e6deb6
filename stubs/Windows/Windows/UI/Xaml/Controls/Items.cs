// Stand-in for Windows.UI.Xaml.Controls' item lists, text box and selectors: plain objects keeping
// their items, selection and text. Each item gets the content its template builds, or a text of its
// DisplayMemberPath property or else of the item (with the item as DataContext and the list as
// parent); no item containers are generated (nothing is rendered) but a ListBox's: each item's content
// in a ListBoxItem (the list its parent), which gets the style its ItemContainerStyleSelector selects.
// The ItemsPanel is only kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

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

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public sealed class ItemClickEventArgs : RoutedEventArgs
    {
        public ItemClickEventArgs(object clickedItem) { ClickedItem = clickedItem; }

        public object ClickedItem { get; }
    }

    public class ItemsControl : Control
    {
        object _itemsSource;
        readonly List<KeyValuePair<object, UIElement>> _contents = new List<KeyValuePair<object, UIElement>>();

        public DataTemplate ItemTemplate { get; set; }
        public DataTemplateSelector ItemTemplateSelector { get; set; }
        public StyleSelector ItemContainerStyleSelector { get; set; }

        /// <summary>Kept: nothing is laid out.</summary>
        public ItemsPanelTemplate ItemsPanel { get; set; }

        /// <summary>With no template, each item shows this property of it as a text (else the item's own text).</summary>
        public string DisplayMemberPath { get; set; }

        /// <summary>The items; a collection that tells its changes is followed.</summary>
        public object ItemsSource
        {
            get { return _itemsSource; }
            set
            {
                var old = _itemsSource as INotifyCollectionChanged;
                if (old != null)
                    old.CollectionChanged -= OnItemsChanged;
                _itemsSource = value;
                var changed = value as INotifyCollectionChanged;
                if (changed != null)
                    changed.CollectionChanged += OnItemsChanged;
                OnItemsChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        /// <summary>Only a ListBox's items get containers in the stand-in.</summary>
        public DependencyObject ContainerFromItem(object item) => _contents.FirstOrDefault(c => Equals(c.Key, item)).Value as ListBoxItem;

        /// <summary>Stand-in hook: the content the item's template built for it, or null.</summary>
        public UIElement ContentFromItem(object item)
        {
            var content = _contents.FirstOrDefault(c => Equals(c.Key, item)).Value;
            return (content as ListBoxItem)?.Content as UIElement ?? content;
        }

        /// <summary>The element that holds an item's content (a ListBox's ListBoxItem), or null.</summary>
        protected virtual DependencyObject GetContainerForItemOverride() => null;

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var content in _contents)
                RemoveChild(content.Value);
            var old = _contents.ToList();
            _contents.Clear();
            foreach (var item in (_itemsSource as IEnumerable ?? new object[0]).Cast<object>())
            {
                // An item keeps the content it had; a new item gets its template's new content.
                var kept = old.FirstOrDefault(c => ReferenceEquals(c.Key, item));
                old.Remove(kept);
                var content = kept.Key != null ? kept.Value : LoadContent(item);
                _contents.Add(new KeyValuePair<object, UIElement>(item, content));
                AddChild(content);
            }
        }

        UIElement LoadContent(object item)
        {
            var container = GetContainerForItemOverride() as ContentControl;
            var template = ItemTemplate ?? ItemTemplateSelector?.SelectTemplate(item, (DependencyObject)container ?? this);
            var content = template?.LoadContent() as FrameworkElement;
            if (template == null)
                content = new TextBlock { Text = (string.IsNullOrEmpty(DisplayMemberPath) ? item : item.GetType().GetProperty(DisplayMemberPath)?.GetValue(item))?.ToString() ?? "" };
            if (content != null)
                content.DataContext = item;
            if (container == null)
                return content;
            // The container is the content's parent; a null style keeps its default one.
            container.Content = content;
            container.Style = ItemContainerStyleSelector?.SelectStyle(item, container) ?? container.Style;
            return container;
        }

        internal override IEnumerable<UIElement> LogicalChildren => _contents.Select(c => c.Value).Where(c => c != null);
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
        protected override DependencyObject GetContainerForItemOverride() => new ListBoxItem();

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

        public bool IsItemClickEnabled { get; set; }

        public event ItemClickEventHandler ItemClick;

        /// <summary>Stand-in hook: the user taps the item (raises ItemClick when item clicks are enabled and the list is reachable).</summary>
        public void PerformItemClick(object item)
        {
            if (IsItemClickEnabled && IsReachable)
                ItemClick?.Invoke(this, new ItemClickEventArgs(item) { OriginalSource = this });
        }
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

        public object Header { get; set; }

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
        public Style SelectStyle(object item, DependencyObject container) => SelectStyleCore(item, container);

        protected virtual Style SelectStyleCore(object item, DependencyObject container) => null;
    }

    /// <summary>The XAML step hands it the build of its panel; nothing is laid out, so it is not built.</summary>
    public sealed class ItemsPanelTemplate : DependencyObject
    {
        public ItemsPanelTemplate(Func<DependencyObject> build) { }
    }

    public class DataTemplateSelector
    {
        public DataTemplate SelectTemplate(object item, DependencyObject container) => SelectTemplateCore(item, container);

        protected virtual DataTemplate SelectTemplateCore(object item, DependencyObject container) => null;
    }
}
