/*
 * Context menu for a title clip on the timeline. It adds no behavior of its own and only passes
 * the timeline, composition, clip and tap point to its base.
 */
using Windows.Foundation;
using Windows.Media.Editing;

namespace Dalnolia.Phone.App.ViewModels.Editing
{
    public class TitleMediaClipContextMenuViewModel : ClipContextMenuViewModelBase
    {
        public TitleMediaClipContextMenuViewModel(ViewModelService viewModelService, VideoTimelineViewModel timeline, MediaComposition composition, TitleMediaClipViewModel clipViewModel, Point invocationPoint)
            : base(viewModelService, timeline, composition, clipViewModel, invocationPoint)
        {
        }
    }
}
