namespace Dalnolia.Phone.App.Views.Editing
{
    /// <summary>
    /// The publish settings popup: output quality and the folder videos are saved to.
    /// </summary>
    public sealed partial class PublishSettingsView
    {
        public PublishSettingsView()
        {
            InitializeComponent();
        }
    }
}
