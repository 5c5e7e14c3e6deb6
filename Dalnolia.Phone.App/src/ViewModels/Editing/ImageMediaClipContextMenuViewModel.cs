/*
 * Context menu for image clips on the video timeline. It adds nothing of its own and passes every
 * argument to the shared clip menu base, inheriting Split, Replace and Delete.
 */
using Windows.Foundation;
using Windows.Media.Editing;

namespace Dalnolia.Phone.App.ViewModels.Editing
{
    public class ImageMediaClipContextMenuViewModel : ClipContextMenuViewModelBase
    {
        public ImageMediaClipContextMenuViewModel(ViewModelService viewModelService, VideoTimelineViewModel timeline, MediaComposition composition, MediaClipViewModel clipViewModel, Point invocationPoint)
            : base(viewModelService, timeline, composition, clipViewModel, invocationPoint)
        {
        }
    }
}
