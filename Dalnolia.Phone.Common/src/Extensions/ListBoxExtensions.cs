namespace Dalnolia.Phone.Common.Extensions
{
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;

    public class ListBoxExtensions
    {
        public static readonly DependencyProperty ScrollToSelectedProperty =
            DependencyProperty.RegisterAttached(
            "ScrollToSelected",
            typeof(bool),
            typeof(ListBoxExtensions),
            new PropertyMetadata(false));

        /// <summary>
        /// Setting the value to false unhooks the handler, and setting it to true again hooks it
        /// once.
        /// </summary>
        public static void SetScrollToSelected(ListBox listBox, bool value)
        {
            listBox.SetValue(ScrollToSelectedProperty, value);

            listBox.SelectionChanged -= ListBoxOnSelectionChanged;
            if (value)
            {
                listBox.SelectionChanged += ListBoxOnSelectionChanged;
            }
        }

        public static bool GetScrollToSelected(ListBox listBox)
        {
            return (bool)listBox.GetValue(ScrollToSelectedProperty);
        }

        private static void ListBoxOnSelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            var listBox = sender as ListBox;
            // When the selection is cleared, SelectedItem is null and there is nothing to scroll to.
            if (listBox == null || listBox.SelectedItem == null)
                return;

            listBox.ScrollIntoView(listBox.SelectedItem);
        }
    }
}
