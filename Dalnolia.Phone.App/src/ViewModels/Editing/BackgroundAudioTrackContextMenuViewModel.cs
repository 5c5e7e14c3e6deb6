/*
 * Backs the context menu for the audio timeline's background track, positioned at the point where
 * it was invoked. Edit opens a confirmation dialog over the current track and, only when
 * confirmed, copies the dialog's values onto that track and publishes a timeline update. Delete
 * removes the track through the timeline.
 */
using Dalnolia.Phone.App.Views;
using System;
using Windows.Foundation;

namespace Dalnolia.Phone.App.ViewModels.Editing
{
    public class BackgroundAudioTrackContextMenuViewModel : ViewModelBase
    {
        private readonly AudioTimelineViewModel _timeline;
        private readonly Point                  _invocationPoint;

        public BackgroundAudioTrackContextMenuViewModel(ViewModelService viewModelService, AudioTimelineViewModel timeline, Point invocationPoint)
            : base(viewModelService)
        {
            _timeline       = timeline;
            _invocationPoint = invocationPoint;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Positions the menu at the point captured at construction, once the view is reachable
            // through GetView.
            ContextMenuView.SetInvocationPoint(_invocationPoint);
        }

        #region IContextMenuView

        private IContextMenuView ContextMenuView
        {
            get { return (IContextMenuView)GetView(); }
        }

        #endregion

        #region Commands

        public async void Edit()
        {
            ContextMenuView.Dismiss();

            BackgroundAudioTrackEditDialogViewModel dialogViewModel = new BackgroundAudioTrackEditDialogViewModel(ViewModelService, _timeline.CurrentTrack);

            bool confirmed = await ViewModelService.WindowManager.ShowConfirmationDialogAsync(dialogViewModel);

            if (!confirmed) return;

            // The live track changes only here; the dialog edits a clone for its preview, so a
            // cancelled dialog leaves the track as it was.
            dialogViewModel.Apply(_timeline.CurrentTrack);

            // Published after Apply, so listeners see the new volume, trim and loop settings
            // together.
            _timeline.PublishUpdate();
        }

        public void Delete()
        {
            ContextMenuView.Dismiss();

            _timeline.Delete();
        }

        #endregion
    }
}
