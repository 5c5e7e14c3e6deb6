namespace Dalnolia.Phone.App.Views.Editing
{
    /// <summary>
    /// The menu of a video clip: split, replace or delete it.
    /// </summary>
    public sealed partial class MediaClipContextMenuView
    {
        public MediaClipContextMenuView()
        {
            InitializeComponent();
        }
    }
}
