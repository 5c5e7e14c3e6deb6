/*
 * Gives image clips their own view model type; it adds nothing to the base.
 */
namespace Dalnolia.Phone.App.ViewModels.Editing
{
    using Windows.Media.Editing;

    public class ImageMediaClipViewModel : MediaClipViewModel
    {
        public ImageMediaClipViewModel(MediaClip clip) : base(clip)
        {
        }
    }
}
