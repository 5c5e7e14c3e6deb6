namespace Dalnolia.Phone.App.Views.Settings
{
    /// <summary>
    /// The version and the links about the app.
    /// </summary>
    public sealed partial class AboutView
    {
        public AboutView()
        {
            InitializeComponent();
        }
    }
}
