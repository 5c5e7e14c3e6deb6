/*
 * Gives media clips their own context menu view model type. It passes the services, timeline,
 * composition, clip and invocation point straight to ClipContextMenuViewModelBase and adds
 * nothing.
 */
namespace Dalnolia.Phone.App.ViewModels.Editing
{
    using Windows.Foundation;
    using Windows.Media.Editing;

    public class MediaClipContextMenuViewModel : ClipContextMenuViewModelBase
    {
        public MediaClipContextMenuViewModel(ViewModelService viewModelService, VideoTimelineViewModel timeline, MediaComposition composition, MediaClipViewModel clipViewModel, Point invocationPoint)
            : base(viewModelService, timeline, composition, clipViewModel, invocationPoint)
        {
        }
    }
}
