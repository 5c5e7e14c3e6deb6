namespace Dalnolia.Phone.App.Views
{
    /// <summary>
    /// The start page: the new project, projects and videos sections.
    /// </summary>
    public sealed partial class HubView
    {
        public HubView()
        {
            InitializeComponent();
        }
    }
}
