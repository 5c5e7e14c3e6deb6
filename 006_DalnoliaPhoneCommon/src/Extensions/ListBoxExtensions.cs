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
        /// Setting the value to false does not unhook the handler. Setting it to true again adds
        /// another subscription, so ScrollIntoView then runs once per subscription.
        /// </summary>
        public static void SetScrollToSelected(ListBox listBox, bool value)
        {
            listBox.SetValue(ScrollToSelectedProperty, value);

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
            if (listBox == null)
                return;

            // When the selection is cleared, SelectedItem is null, and that null is passed to
            // ScrollIntoView as it stands.
            listBox.ScrollIntoView(listBox.SelectedItem);
        }
    }
}
