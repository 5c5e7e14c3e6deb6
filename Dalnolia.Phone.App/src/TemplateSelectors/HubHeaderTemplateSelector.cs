/*
 * Picks the data template for hub header items: NewProjectViewModel gets NewProject, and every
 * other item, null included, gets Default.
 */
using Dalnolia.Phone.App.ViewModels.Projects;

namespace Dalnolia.Phone.App.TemplateSelectors
{
    public class HubHeaderTemplateSelector : Windows.UI.Xaml.Controls.DataTemplateSelector
    {
        protected override Windows.UI.Xaml.DataTemplate SelectTemplateCore(object item, Windows.UI.Xaml.DependencyObject container)
        {
            if (item is NewProjectViewModel)
            {
                return this.NewProject;
            }

            return this.Default;
        }

        /// <summary>
        /// Set from XAML; if it is left unset, the selector returns null for new-project items.
        /// </summary>
        public Windows.UI.Xaml.DataTemplate NewProject
        {
            get;
            set;
        }

        public Windows.UI.Xaml.DataTemplate Default
        {
            get;
            set;
        }
    }
}
