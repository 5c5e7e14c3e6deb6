namespace Dalnolia.Phone.App.Views.Editing
{
    /// <summary>
    /// The menu of the background music: edit or delete it.
    /// </summary>
    public sealed partial class BackgroundAudioTrackContextMenuView
    {
        public BackgroundAudioTrackContextMenuView()
        {
            InitializeComponent();
        }
    }
}
