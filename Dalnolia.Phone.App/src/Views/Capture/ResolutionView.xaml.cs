/*
 * Code-behind for a XAML view; its constructor only loads the markup.
 */
namespace Dalnolia.Phone.App.Views.Capture
{
    public sealed partial class ResolutionView
    {
        public ResolutionView()
        {
            InitializeComponent();
        }
    }
}
