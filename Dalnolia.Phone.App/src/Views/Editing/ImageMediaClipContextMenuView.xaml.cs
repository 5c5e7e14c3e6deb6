namespace Dalnolia.Phone.App.Views.Editing
{
    /// <summary>
    /// The menu of an image clip: replace or delete it.
    /// </summary>
    public sealed partial class ImageMediaClipContextMenuView
    {
        public ImageMediaClipContextMenuView()
        {
            InitializeComponent();
        }
    }
}
