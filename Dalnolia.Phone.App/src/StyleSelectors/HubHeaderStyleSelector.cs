/*
 * Chooses the style for each hub header list item and also places its container in a Grid row by
 * item type. NewProjectViewModel goes to row 0, ProjectsViewModel to row 1, and anything else to
 * row 2, where it gets the Default style.
 */
using Dalnolia.Phone.App.ViewModels.Projects;
using Windows.UI.Xaml;

namespace Dalnolia.Phone.App.StyleSelectors
{
    public class HubHeaderStyleSelector : Windows.UI.Xaml.Controls.StyleSelector
    {
        protected override Windows.UI.Xaml.Style SelectStyleCore(object item, Windows.UI.Xaml.DependencyObject container)
        {
            // The hard cast throws InvalidCastException when the container is not a ListBoxItem.
            var listboxitem = (Windows.UI.Xaml.Controls.ListBoxItem)container;
            if (item is NewProjectViewModel)
            {
                Windows.UI.Xaml.Controls.Grid.SetRow(listboxitem, 0);
            }
            else if (item is ProjectsViewModel)
            {
                Windows.UI.Xaml.Controls.Grid.SetRow(listboxitem, 1);
            }
            else
            {
                Windows.UI.Xaml.Controls.Grid.SetRow(listboxitem, 2);
            }

            if (item is NewProjectViewModel)
            {
                return this.NewProject;
            }

            return this.Default;
        }

        public Windows.UI.Xaml.Style NewProject
        {
            get;
            set;
        }

        public Windows.UI.Xaml.Style Default
        {
            get;
            set;
        }
    }
}
