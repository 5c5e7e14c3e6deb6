namespace Dalnolia.Phone.App.Views.Editing
{
    /// <summary>
    /// The storyboard of a project: its video and audio timelines.
    /// </summary>
    public sealed partial class StoryboardView
    {
        public StoryboardView()
        {
            InitializeComponent();
        }
    }
}
