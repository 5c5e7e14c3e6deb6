/*
 * Manages the single background audio track shown on a composition's audio timeline.
 * InitialiseAsync stores the project and composition and wraps the first existing track as
 * CurrentTrack. Add opens the audio picker when the timeline is empty, or a context menu when it
 * is not. The picker's reply returns as a FileOpenPickerCompletedMessage through the event
 * aggregator. Handle, and later Delete, edit the composition, clean up project files through the
 * composition service, and broadcast a CompositionChangedMessage.
 */
using Caliburn.Micro;
using Dalnolia.Phone.App.Messages;
using Dalnolia.Phone.Common.UI;
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Media.Editing;
using Windows.Storage;

namespace Dalnolia.Phone.App.ViewModels.Editing
{
    public class AudioTimelineViewModel : ViewModelBase, Caliburn.Micro.IHandle<FileOpenPickerCompletedMessage>
    {
        private Model.Project _project;
        private MediaComposition _composition;
        private BackgroundAudioTrackViewModel _currentTrack;

        public AudioTimelineViewModel(ViewModelService viewModelService) : base(viewModelService)
        {

        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // Messages are received only while this view model is active; OnDeactivate removes the
            // subscription, so picker replies that arrive while inactive are not handled here.
            ViewModelService.EventAggregator.Subscribe(this);
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);

            ViewModelService.EventAggregator.Unsubscribe(this);
        }

        /// <summary>
        /// Must run before Add, Handle or Delete, because they all use the stored project and
        /// composition. If the composition has several background tracks, only the first is
        /// wrapped.
        /// </summary>
        public Task InitialiseAsync(Model.Project project, MediaComposition composition)
        {
            _project = project;
            _composition = composition;

            if (_composition.BackgroundAudioTracks.Any())
            {
                CurrentTrack = new BackgroundAudioTrackViewModel(_composition.BackgroundAudioTracks[0]);
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// With no track, the picker is tagged with DisplayName and its result arrives later in
        /// Handle. With a track, a context menu popup opens at the invocation point and receives
        /// this view model.
        /// </summary>
        public async void Add(Point invocationPoint)
        {
            if (CurrentTrack == null)
            {
                ViewModelService.PickerService.ShowAudioPicker(DisplayName, Resources.AppResources.AudioTimelineAddCommit);
            }
            else
            {
                await ViewModelService.WindowManager.ShowPopupAsync(new BackgroundAudioTrackContextMenuViewModel(ViewModelService, this, invocationPoint));
            }
        }

        public async void Handle(FileOpenPickerCompletedMessage message)
        {
            // The DisplayName tag passed to the picker in Add selects the replies meant for this
            // timeline and ignores picks made for other requests.
            if (ViewModelService.PickerService.ShouldAcceptMessage(message.Data, DisplayName))
            {
                StorageFile file = message.Files.First();
                var updatedTrack = await ViewModelService.CompositionService.PrepareBackgroundAudioTrackForProjectAsync(_project, file);

                // A null result means the file could not be prepared. A dialog with only a confirm
                // button names the file, and the composition and CurrentTrack stay as they were.
                if (updatedTrack == null)
                {
                    MessageDialogViewModel errorDialog = new MessageDialogViewModel(ViewModelService);
                    errorDialog.Title = Resources.AppResources.AudioTimelineInvalidFileTitle;
                    errorDialog.Message = string.Format(Resources.AppResources.AudioTimelineInvalidFileMessageFormat, file.Name);
                    errorDialog.ConfirmLabel = Resources.AppResources.AudioTimelineInvalidFileConfirm;
                    errorDialog.ShowCancel = false;

                    await ViewModelService.WindowManager.ShowConfirmationDialogAsync(errorDialog);
                }
                else
                {
                    BackgroundAudioTrackViewModel trackViewModel = new BackgroundAudioTrackViewModel(updatedTrack);

                    // The old track is taken out of the composition before its project files are
                    // cleaned up, and only then is the new track added, so the timeline holds one
                    // track.
                    if (CurrentTrack != null)
                    {
                        // Remove previous track
                        _composition.BackgroundAudioTracks.Remove(CurrentTrack.Track);
                        await ViewModelService.CompositionService.CleanupBackgroundAudioTrackFromProjectAsync(_project, CurrentTrack.Track);
                    }

                    _composition.BackgroundAudioTracks.Add(trackViewModel.Track);

                    CurrentTrack = trackViewModel;

                    // Listeners get the composition only after it and CurrentTrack both reflect
                    // the new track.
                    PublishUpdate();
                }
            }
        }

        /// <summary>
        /// Public so that code outside this class can announce changes it makes to the current
        /// track.
        /// </summary>
        public void PublishUpdate()
        {
            ViewModelService.EventAggregator.PublishOnUIThread(new CompositionChangedMessage(_composition));
        }

        /// <summary>
        /// Expects CurrentTrack to be set. Follows the same order as the replacement in Handle:
        /// remove from the composition, clean up, clear CurrentTrack, then publish.
        /// </summary>
        public async void Delete()
        {
            _composition.BackgroundAudioTracks.Remove(CurrentTrack.Track);
            await ViewModelService.CompositionService.CleanupBackgroundAudioTrackFromProjectAsync(_project, CurrentTrack.Track);
            CurrentTrack = null;

            PublishUpdate();
        }

        /// <summary>
        /// The setter is private and notifies only when the reference actually changes.
        /// </summary>
        public BackgroundAudioTrackViewModel CurrentTrack { get { return _currentTrack; } private set { if (_currentTrack == value) return; _currentTrack = value; NotifyOfPropertyChange("CurrentTrack"); } }
    }
}
