namespace Dalnolia.Phone.App.Views.Editing
{
    /// <summary>
    /// The background music under the video timeline; a tap adds music or opens its menu.
    /// </summary>
    public sealed partial class AudioTimelineView
    {
        public AudioTimelineView()
        {
            InitializeComponent();
        }
    }
}
