namespace Dalnolia.Phone.App.Views
{
    /// <summary>
    /// The window size and screen density.
    /// </summary>
    public sealed partial class DisplayInfoView
    {
        public DisplayInfoView()
        {
            InitializeComponent();
        }
    }
}
