/*
 * Drives the storyboard editing screen for one project, whose Id must be set before the screen
 * initialises. Initialisation loads the project and its composition, then fills the video and
 * audio timeline children in parallel. If the composition fails to load, the user is told and sent
 * back. While the screen is active it listens for composition changes and saves each one to the
 * project. User actions for preview, publish, delete and rename mostly leave the video timeline's
 * reorder mode first, and share the loaded Project.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Dalnolia.Common;
using Dalnolia.Phone.App.Messages;
using Dalnolia.Phone.App.Resources;
using Dalnolia.Phone.App.ViewModels.Projects;
using Dalnolia.Phone.AppService;
using Dalnolia.Phone.Common.UI;
using Windows.Media.Editing;

namespace Dalnolia.Phone.App.ViewModels.Editing
{
    public class StoryboardViewModel : ViewModelBase, IHandle<CompositionChangedMessage>
    {
        /// <summary>
        /// Set while a preview is loading or open, so repeated Preview calls are ignored until that
        /// preview's popup finishes.
        /// </summary>
        private bool _previewActive;
        private Guid _id;
        private Model.Project _project;
        private TimeSpan _duration;
        private VideoTimelineViewModel _videoTimeline;
        private AudioTimelineViewModel _audioTimeline;
        private bool _helpVisible;

        public StoryboardViewModel(ViewModelService viewModelService)
            : base(viewModelService)
        {
            // View models
            VideoTimeline = new VideoTimelineViewModel(viewModelService);
            AudioTimeline = new AudioTimelineViewModel(viewModelService);

            // Hook children
            VideoTimeline.ConductWith(this);
            // ConductWith ties each timeline's activation and deactivation to this screen, so the
            // children follow its lifecycle.
            AudioTimeline.ConductWith(this);

            // CanPublish is computed from the clip count and has no backing field, so it is
            // re-raised on every change to the clip collection to keep the Publish action enabled
            // or disabled correctly.
            VideoTimeline.Clips.CollectionChanged += (s, e) => NotifyOfPropertyChange(() => CanPublish);
        }

        /// <summary>
        /// The method is async void, so any exception here is not observed by a caller. Loading()
        /// is disposed on every exit, including the early return after a failed load.
        /// </summary>
        protected override async void OnInitialize()
        {
            // Initialise
            base.OnInitialize();

            using (Loading())
            {
                // Find project
                Project = await ViewModelService.ProjectsService.GetProjectAsync(Id);

                // Load composition
                var composition = await Project.LoadCompositionAsync();

                // Check composition
                if (composition == null)
                {
                    // Prompt user to re-select
                    var viewModel = new MessageDialogViewModel(ViewModelService)
                    {
                        Title = AppResources.CompositionFailedToLoadFormat,
                        Message = AppResources.CompositionFailedToLoadInstructions,
                        ShowCancel = false,
                        ConfirmLabel = AppResources.CompositionFailedToLoadConfirm
                    };

                    // Show and wait for confirmation
                    await ViewModelService.WindowManager.ShowConfirmationDialogAsync(viewModel);

                    // Return to projects
                    ViewModelService.NavigationService.GoBack();
                    // Returning here skips Duration and timeline setup, so the timelines are never
                    // initialised for a composition that could not be loaded.
                    return;
                }

                // Initialise details
                Duration = composition.Duration;

                // Begin timeline initialisation
                await Task.WhenAll(
                    VideoTimeline.InitialiseAsync(Project, composition),
                    AudioTimeline.InitialiseAsync(Project, composition)
                );

                // Check help
                if (!ViewModelService.SettingsService.ShownToolTips)
                {
                    // Help is shown only on the first run; the setting is written straight away so
                    // later visits start with help hidden.
                    HelpVisible = true;
                    ViewModelService.SettingsService.ShownToolTips = true;
                }
            }
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // Subscribing only while active means composition changes raised while this screen is
            // inactive are not saved by it.
            ViewModelService.EventAggregator.Subscribe(this);
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);

            ViewModelService.EventAggregator.Unsubscribe(this);
        }

        #region Properties

        public Guid Id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                    return;

                _id = value;
                NotifyOfPropertyChange(() => Id);
            }
        }

        public Model.Project Project
        {
            get { return _project; }
            set
            {
                if (_project == value)
                    return;

                _project = value;
                NotifyOfPropertyChange(() => Project);
            }
        }

        public TimeSpan Duration
        {
            get { return _duration; }
            set
            {
                if (_duration.Equals(value))
                    return;

                _duration = value;
                NotifyOfPropertyChange(() => Duration);
            }
        }

        public VideoTimelineViewModel VideoTimeline
        {
            get { return _videoTimeline; }
            private set
            {
                if (_videoTimeline == value)
                    return;

                _videoTimeline = value;
                // CanPublish reads VideoTimeline.Clips, so replacing the timeline must also
                // refresh that guard.
                NotifyOfPropertyChange(() => CanPublish);
                NotifyOfPropertyChange(() => VideoTimeline);
            }
        }

        public AudioTimelineViewModel AudioTimeline
        {
            get { return _audioTimeline; }
            private set
            {
                if (_audioTimeline == value)
                    return;

                _audioTimeline = value;
                NotifyOfPropertyChange(() => AudioTimeline);
            }
        }

        public bool HelpVisible
        {
            get { return _helpVisible; }
            set
            {
                if (_helpVisible == value)
                    return;

                _helpVisible = value;

                // Handle changed
                OnHelpVisibleChanged();

                // The visual state switch in OnHelpVisibleChanged runs before bindings hear of the
                // new value.
                NotifyOfPropertyChange(() => HelpVisible);
            }
        }

        #endregion Properties

        #region Methods

        public void HideHelp()
        {
            HelpVisible = false;
        }

        /// <summary>
        /// Leaves reorder mode before the view moves to the visual state named by the help state,
        /// so help never overlays a reordering timeline.
        /// </summary>
        public void OnHelpVisibleChanged()
        {
            // Toggle reorder if needed
            if (VideoTimeline.ReorderEnabled)
                VideoTimeline.ToggleReorder();

            // Determine state
            StoryboardHelpState state = HelpVisible
                ? StoryboardHelpState.HelpVisible
                : StoryboardHelpState.HelpNotVisible;

            // Change state
            View.GoToState(state.ToString(), true);
        }

        /// <summary>
        /// Order matters: the composition is written before the project list is saved, and Duration
        /// is updated only after both awaits succeed. Because this is async void, a failed save is
        /// not reported to the publisher.
        /// </summary>
        public async void Handle(CompositionChangedMessage message)
        {
            // Determine if a tile update should occur
            bool tileForceUpdate = Project.ShouldUpdateTile();

            // Update project
            Project.LastUpdated = DateTimeOffset.Now;
            Project.LastTileUpdate = DateTimeOffset.Now;

            await Project.SaveCompositionAsync(message.Composition);

            // Save project
            await ViewModelService.ProjectsService.SaveAsync();

            // Update local properties
            Duration = message.Composition.Duration;

            // Update tile notification
            if (tileForceUpdate)
                await ViewModelService.TilesService.UpdateProjectNotificationAsync(Project, message.Composition);
        }

        /// <summary>
        /// Reorder mode is exited even when the call is then ignored because a preview is already
        /// active.
        /// </summary>
        public async void Preview()
        {
            // Toggle reorder if needed
            if (VideoTimeline.ReorderEnabled)
                VideoTimeline.ToggleReorder();

            // Ignore while a preview is already open
            if (_previewActive)
                return;

            _previewActive = true;

            // The flag is cleared on every exit path, including the early return and any
            // exception, so a failed preview never blocks later ones.
            using (new DisposableAction(() => _previewActive = false))
            {
                // Load composition
                var composition = await Project.LoadCompositionAsync();

                // Check composition
                if (composition == null)
                {
                    // Prompt user to re-select
                    var viewModel = new MessageDialogViewModel(ViewModelService)
                    {
                        Title = AppResources.CompositionFailedToLoadFormat,
                        Message = AppResources.CompositionFailedToLoadInstructions,
                        ShowCancel = false,
                        ConfirmLabel = AppResources.CompositionFailedToLoadConfirm
                    };

                    // Show and wait for confirmation
                    await ViewModelService.WindowManager.ShowConfirmationDialogAsync(viewModel);

                    // Return to projects
                    ViewModelService.NavigationService.GoBack();
                    // This also returns from the whole screen, not only from the preview attempt.
                    return;
                }

                // Preview
                var previewViewModel = new PreviewDialogViewModel(ViewModelService, composition)
                {
                    StartPosition = VideoTimeline.StartPosition
                };

                await ViewModelService.WindowManager.ShowPopupAsync(previewViewModel);
            }
        }

        public bool CanPublish
        {
            // True as soon as the video timeline has at least one clip; audio clips alone do not
            // enable publishing.
            get { return VideoTimeline.Clips.Any(); }
        }

        public void Publish()
        {
            // Navigate
            Navigate.ToPublish(Project);
        }

        /// <summary>
        /// Nothing is removed unless the user confirms. The project is deleted before its
        /// composition files are cleaned up, and navigation back happens only after both awaits
        /// complete.
        /// </summary>
        public async void Delete()
        {
            // Prompt user
            var viewModel = new MessageDialogViewModel(ViewModelService)
            {
                Title = AppResources.ProjectsDeleteTitle,
                Message = string.Format(AppResources.ProjectsDeleteMessageFormat, Project.Name),
                ConfirmLabel = AppResources.ProjectsDeleteConfirm,
                CancelLabel = AppResources.ProjectsDeleteCancel
            };

            // Display and wait for result
            var result = await ViewModelService.WindowManager.ShowConfirmationDialogAsync(viewModel);

            // Handle deletion
            if (result)
            {
                // Delete project
                await ViewModelService.ProjectsService.DeleteAsync(Project);

                // Perform cleanup
                await ViewModelService.CompositionService.CleanupProjectAsync(Project);

                // Return immediately to projects
                ViewModelService.NavigationService.GoBack();
            }
        }

        public async void EditProjectName()
        {
            // While reordering, this tap only leaves reorder mode, so a second tap is needed to
            // rename.
            if (VideoTimeline.ReorderEnabled)
            {
                VideoTimeline.ToggleReorder();
                return;
            }

            // Ask for the new name
            var viewModel = new ProjectNameDialogViewModel(ViewModelService, ProjectDialogState.Edit)
            {
                EnteredName = Project.Name
            };
            await ViewModelService.WindowManager.ShowPopupAsync(viewModel);

            // Completed stays false when the dialog is dismissed, leaving the name unchanged.
            if (viewModel.Completed)
            {
                Project.UpdateName(viewModel.EnteredName);
                await ViewModelService.ProjectsService.SaveAsync();
                // The Project reference itself has not changed, so its setter would not notify;
                // raising the change directly makes bindings re-read the new name.
                NotifyOfPropertyChange(() => Project);
            }
        }

        #endregion Methods
    }
}
