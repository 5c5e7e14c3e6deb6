using Windows.UI.Xaml;

namespace Dalnolia.Phone.App.Views.Projects
{
    /// <summary>
    /// A project in the projects list, with its context menu.
    /// </summary>
    public sealed partial class ProjectListItemView : IDialogView
    {
        public ProjectListItemView()
        {
            InitializeComponent();
        }

        /// <summary>Closes the context menu.</summary>
        public void Dismiss()
        {
            Menu.Visibility = Visibility.Collapsed;
        }
    }
}
