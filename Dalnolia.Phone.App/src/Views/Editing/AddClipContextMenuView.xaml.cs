namespace Dalnolia.Phone.App.Views.Editing
{
    /// <summary>
    /// The menu at a gap in the video timeline: take a video, choose one or add a title.
    /// </summary>
    public sealed partial class AddClipContextMenuView
    {
        public AddClipContextMenuView()
        {
            InitializeComponent();
        }
    }
}
