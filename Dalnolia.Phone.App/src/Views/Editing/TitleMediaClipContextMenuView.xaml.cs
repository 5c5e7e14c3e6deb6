namespace Dalnolia.Phone.App.Views.Editing
{
    /// <summary>
    /// The menu of a title clip: delete it.
    /// </summary>
    public sealed partial class TitleMediaClipContextMenuView
    {
        public TitleMediaClipContextMenuView()
        {
            InitializeComponent();
        }
    }
}
