/*
 * Keeps an editable timeline list of clip view models in step with a MediaComposition. The list
 * and the composition's clip list are kept in the same order, so a position in one is the same
 * position in the other. InitialiseAsync must run first, because it supplies the project and
 * composition that every later edit uses. Clips picked from files arrive as a
 * FileOpenPickerCompletedMessage while the page is active. Most edits end in PublishUpdate, which
 * renumbers the clips and broadcasts the changed composition. While drag reorder is on, the
 * collection-changed handler carries list moves into the composition.
 */
using System;
using System.Linq;
using Windows.Foundation;
using Windows.Media.Editing;
using Caliburn.Micro;
using Dalnolia.Common.Extensions;
using Dalnolia.Model;
using Dalnolia.Phone.App.Messages;
using Dalnolia.Phone.App.Resources;
using Dalnolia.Phone.App.Views.Editing;
using Dalnolia.Phone.Common.UI;
using System.Collections.Generic;
using System.Threading.Tasks;
using DisposableAction = Dalnolia.Common.DisposableAction;

namespace Dalnolia.Phone.App.ViewModels.Editing
{
    /// <summary>
    /// Acts as the timeline page's view model and handles file picker results addressed to it.
    /// </summary>
    public class VideoTimelineViewModel : ViewModelBase,
        IHandle<FileOpenPickerCompletedMessage>
    {
        /// <summary>
        /// Set only by InitialiseAsync and null before then, so any edit made earlier would fail on
        /// it.
        /// </summary>
        private MediaComposition _composition;
        private Project _project;
        private BindableCollection<MediaClipViewModel> _clips;
        private bool _reorderEnabled;

        public VideoTimelineViewModel(ViewModelService viewModelService)
            : base(viewModelService)
        {
            Clips = new BindableCollection<MediaClipViewModel>();

            // This mirrors UI drags into the composition only while ReorderEnabled is true. A drag
            // shows up as a Remove followed by an Add: the Remove takes the clip out of the
            // composition, and the Add puts it back at the new index and publishes once. Only the
            // first item of each change is handled. Outside reorder mode, callers update the
            // composition themselves.
            Clips.CollectionChanged += async (s, e) =>
            {
                if (ReorderEnabled)
                {
                    switch (e.Action)
                    {
                        case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                            var added = (MediaClipViewModel) e.NewItems[0];
                            _composition.Clips.Insert(e.NewStartingIndex, added.Clip);
                            PublishUpdate();
                            break;
                        case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                            var removed = (MediaClipViewModel) e.OldItems[0];
                            _composition.Clips.Remove(removed.Clip);
                            break;
                    }
                }
            };
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // Subscribing only while the page is active keeps picker results from reaching an
            // inactive timeline.
            ViewModelService.EventAggregator.Subscribe(this);
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);

            ViewModelService.EventAggregator.Unsubscribe(this);
        }

        /// <summary>
        /// Sets Project and the composition, then fills Clips from the composition's existing
        /// clips.
        /// </summary>
        public async Task InitialiseAsync(Project project, MediaComposition mediaComposition)
        {
            Project = project;
            _composition = mediaComposition;

            // Creates one view model per composition clip in the same order, so list positions
            // match composition positions.
            List<MediaClipViewModel> clipViewModels = _composition.Clips.Select(MediaClipViewModel.Create).ToList();

            Clips.AddRange(clipViewModels);

            // Thumbnails load one at a time, after every item is already in the list.
            foreach (var x in Clips)
            {
                await x.LoadThumbnailAsync(_composition);
            }
            
            // The static index is read once and cleared. If it is null, the lifted comparison is
            // false and nothing scrolls. For example, with 5 clips an index of 3 scrolls to the
            // fourth clip, while an index of 5 does nothing.
            var insertionIndex = CaptureInsertionIndex;
            CaptureInsertionIndex = null;
            if (insertionIndex < Clips.Count)
            {
                VideoTimelineView.ScrollIntoView(Clips[insertionIndex.Value]);
            }
        }

        /// <summary>
        /// Offers the add menu with insertion index 0, which puts new clips before the first clip.
        /// </summary>
        public async void AddToStart()
        {
            await ViewModelService.WindowManager.ShowPopupAsync(new AddClipContextMenuViewModel(ViewModelService, this, 0));
        }

        /// <summary>
        /// Passes Clips.Count as the insertion index, which appends after the last clip.
        /// </summary>
        public async void Add()
        {
            await
                ViewModelService.WindowManager.ShowPopupAsync(new AddClipContextMenuViewModel(ViewModelService, this,
                    Clips.Count));
        }

        /// <summary>
        /// Inserts after the given clip: a clip with Index 2 gives insertion index 3. This relies
        /// on Index being current, which UpdateIndexes maintains.
        /// </summary>
        public void Add(MediaClipViewModel clipViewModel)
        {
            Add(clipViewModel.Index + 1);
        }

        public async void Add(int index)
        {
            await ViewModelService.WindowManager.ShowPopupAsync(new AddClipContextMenuViewModel(ViewModelService, this, index));
        }

        /// <summary>
        /// The picker service checks the message data against DisplayName, so this view model
        /// ignores results meant for other pickers.
        /// </summary>
        public async void Handle(FileOpenPickerCompletedMessage message)
        {
            if (ViewModelService.PickerService.ShouldAcceptMessage(message.Data, DisplayName))
            {
                var addedClips = new List<MediaClipViewModel>();

                // The starting position comes from the data the add menu attached to the picker
                // request.
                var insertionIndex = Convert.ToInt32(message.Data["InsertionIndex"]);
                MediaClipViewModel scrollTo = null;

                // Each file is prepared as a video clip or an image clip, and the same check then
                // picks the matching view model type.
                foreach (var f in message.Files)
                {
                    var mediaClip = ViewModelService.PickerService.IsVideoFile(f) ?
                        await ViewModelService.CompositionService.PrepareMediaClipForProjectAsync(Project, f) :
                        await ViewModelService.CompositionService.PrepareImageMediaClipForProjectAsync(Project, f);

                    // A null clip means the file could not be prepared. A dialog names the file,
                    // the file is skipped, and the insertion index does not advance.
                    if (mediaClip == null)
                    {
                        await
                            ViewModelService.WindowManager.ShowConfirmationDialogAsync(
                                new MessageDialogViewModel(ViewModelService)
                                {
                                    Title = AppResources.VideoTimelineInvalidFileTitle,
                                    Message =
                                        String.Format(AppResources.VideoTimelineInvalidFileMessageFormat,
                                            f.Name),
                                    ConfirmLabel = AppResources.VideoTimelineInvalidFileConfirm,
                                    ShowCancel = false
                                }, null, null, false);
                    }
                    else
                    {
                        var viewModel = ViewModelService.PickerService.IsVideoFile(f) ? 
                            new MediaClipViewModel(mediaClip) : 
                            new ImageMediaClipViewModel(mediaClip);

                        addedClips.Add(viewModel);

                        // ReorderEnabled may be true here, and then the list handler inserts the
                        // clip into the composition, so it is inserted here only otherwise.
                        if (!ReorderEnabled)
                            _composition.Clips.Insert(insertionIndex, mediaClip);
                        // The view model goes in at the same index as the composition clip, so
                        // both lists stay aligned.
                        Clips.Insert(insertionIndex, viewModel);
                        // Advancing the index keeps the pick order: starting at 2, three files
                        // land at 2, 3 and 4.
                        insertionIndex++;

                        // Remembers the first clip that was successfully added, so the view
                        // scrolls there.
                        if (scrollTo == null)
                        {
                            scrollTo = viewModel;
                        }
                    }
                }
                
                // Publishes once for the whole batch, which also renumbers every clip's Index.
                PublishUpdate();

                // Call thumbnail requests after event fired to re-order clips
                foreach (var x in addedClips)
                {
                    await x.LoadThumbnailAsync(_composition);
                }
                
                VideoTimelineView.ScrollIntoView(scrollTo);
            }
        }

        /// <summary>
        /// Indexes are refreshed before the message goes out, so anything reacting to it sees
        /// current positions.
        /// </summary>
        public void PublishUpdate()
        {
            UpdateIndexes();

            ViewModelService.EventAggregator.PublishOnUIThread(new CompositionChangedMessage(_composition));
        }

        public BindableCollection<MediaClipViewModel> Clips
        {
            get { return _clips; }
            private set
            {
                if (_clips == value)
                {
                    return;
                }
                _clips = value;
                // StartPosition is computed from Clips, so it is notified along with the
                // collection itself.
                NotifyOfPropertyChange("StartPosition");
                NotifyOfPropertyChange("Clips");
            }
        }

        public Project Project
        {
            get { return _project; }
            set
            {
                if (ReferenceEquals(_project, value))
                {
                    return;
                }
                _project = value;
                NotifyOfPropertyChange("Project");
            }
        }

        public bool ReorderEnabled
        {
            get { return _reorderEnabled; }
            set
            {
                if (_reorderEnabled == value)
                {
                    return;
                }
                _reorderEnabled = value;
                NotifyOfPropertyChange("ReorderEnabled");
            }
        }

        /// <summary>
        /// Opens the edit dialog and applies the changes only when it is confirmed. The thumbnail
        /// is then reloaded from the composition and the clip refreshed, so the list shows the
        /// edited clip.
        /// </summary>
        public async void EditMedia(MediaClipViewModel clipViewModel)
        {
            var viewModel = new MediaClipEditDialogViewModel(ViewModelService, clipViewModel);

            var confirmOK =
                await
                    ViewModelService.WindowManager.ShowConfirmationDialogAsync(
                        viewModel, null, null);

            if (confirmOK)
            {
                viewModel.Apply(clipViewModel);

                await clipViewModel.LoadThumbnailAsync(_composition);

                clipViewModel.Refresh();

                PublishUpdate();
            }
        }

        /// <summary>
        /// Shows the context menu at the tap point, giving it this timeline and the composition.
        /// </summary>
        public async void EditMediaMenu(Point invocationPoint, MediaClipViewModel clipViewModel)
        {
            await
                ViewModelService.WindowManager.ShowPopupAsync(new MediaClipContextMenuViewModel(ViewModelService, this,
                    _composition,
                    clipViewModel, invocationPoint));
        }

        /// <summary>
        /// Follows the same confirm, apply, reload thumbnail, refresh and publish order as
        /// EditMedia, but uses the image edit dialog.
        /// </summary>
        public async void EditImage(ImageMediaClipViewModel clipViewModel)
        {
            var viewModel = new ImageMediaClipEditDialogViewModel(ViewModelService, clipViewModel);

            var confirmOK =
                await
                    ViewModelService.WindowManager.ShowConfirmationDialogAsync(
                        viewModel, null, null);

            if (confirmOK)
            {
                viewModel.Apply(clipViewModel);

                await clipViewModel.LoadThumbnailAsync(_composition);

                clipViewModel.Refresh();

                PublishUpdate();
            }
        }

        public async void EditImageMenu(Point invocationPoint, ImageMediaClipViewModel clipViewModel)
        {
            await
                ViewModelService.WindowManager.ShowPopupAsync(
                    new ImageMediaClipContextMenuViewModel(ViewModelService, this,
                        _composition,
                        clipViewModel, invocationPoint));
        }

        /// <summary>
        /// Title edits are not applied in place. The dialog builds a new clip view model, and
        /// ReplaceAsync swaps it into the same position. Working shows the busy state and restores
        /// it when disposed, even if an await throws.
        /// </summary>
        public async void EditTitle(TitleMediaClipViewModel clipViewModel)
        {
            var viewModel = new TitleMediaClipEditDialogViewModel(ViewModelService, clipViewModel);

            var confirmOK =
                await
                    ViewModelService.WindowManager.ShowConfirmationDialogAsync(
                        viewModel, null, null);

            if (confirmOK)
            {
                using (Working())
                {
                    var newVm = await viewModel.CreateAsync();
                    await ReplaceAsync(clipViewModel, newVm);
                }
            }
        }

        public async void EditTitleMenu(Point invocationPoint, TitleMediaClipViewModel clipViewModel)
        {
            await
                ViewModelService.WindowManager.ShowPopupAsync(new TitleMediaClipContextMenuViewModel(ViewModelService,
                    this,
                    _composition,
                    clipViewModel, invocationPoint));
        }

        /// <summary>
        /// Removes the clip from both the list and the composition, then asks the composition
        /// service to clean up the clip's project data before publishing.
        /// </summary>
        public async void Remove(MediaClipViewModel clipViewModel)
        {
            Clips.Remove(clipViewModel);
            _composition.Clips.Remove(clipViewModel.Clip);
            await ViewModelService.CompositionService.CleanupMediaClipFromProjectAsync(Project, clipViewModel.Clip);
            PublishUpdate();
        }

        /// <summary>
        /// After a confirmed transition edit the clip is only republished; no thumbnail reload is
        /// done.
        /// </summary>
        public async void EditTransition(MediaClipViewModel clipViewModel)
        {
            var viewModel = new TransitionEditDialogViewModel(ViewModelService, clipViewModel);

            var confirmOK =
                await
                    ViewModelService.WindowManager.ShowConfirmationDialogAsync(
                        viewModel, null, null);

            if (confirmOK)
            {
                viewModel.Apply(clipViewModel);
                

                PublishUpdate();
            }
        }

        /// <summary>
        /// The index is taken from Clips and reused in the composition, which assumes both lists
        /// are aligned. The old clip is removed and cleaned up first. The new one is then inserted
        /// at that same index into the composition and then into the list. Publishing happens
        /// before the thumbnail load, and scrolling comes last.
        /// </summary>
        public async Task ReplaceAsync(MediaClipViewModel exitingClip, MediaClipViewModel newClip)
        {
            var index = Clips.IndexOf(exitingClip);

            Clips.RemoveAt(index);
            _composition.Clips.Remove(exitingClip.Clip);
            await ViewModelService.CompositionService.CleanupMediaClipFromProjectAsync(Project, exitingClip.Clip);

            _composition.Clips.Insert(index, newClip.Clip);
            Clips.Insert(index, newClip);
            PublishUpdate();
            await newClip.LoadThumbnailAsync(_composition);

            VideoTimelineView.ScrollIntoView(newClip);
        }

        public async Task InsertTitleAsync(int index)
        {
            // A fresh GUID string is passed along with the default title text.
            var clip = await
                ViewModelService.CompositionService.PrepareTitleClipForProjectAsync(Guid.NewGuid().ToString(),
                    AppResources.VideoTimelineNewTitle);

            var clipViewModel = new TitleMediaClipViewModel(clip);

            _composition.Clips.Insert(index, clip);
            Clips.Insert(index, clipViewModel);
            PublishUpdate();

            VideoTimelineView.ScrollIntoView(clipViewModel);

            await clipViewModel.LoadThumbnailAsync(_composition);
        }

        /// <summary>
        /// Unlike InsertTitleAsync, this does not load a thumbnail for the inserted clip.
        /// </summary>
        public async Task InsertAsync(int index, MediaClipViewModel clipViewModel)
        {
            _composition.Clips.Insert(index, clipViewModel.Clip);
            Clips.Insert(index, clipViewModel);
            PublishUpdate();

            VideoTimelineView.ScrollIntoView(clipViewModel);
        }

        /// <summary>
        /// Switches the view to the working state and returns a disposable that switches it to the
        /// work-complete state. Callers are meant to wrap the work in a using block.
        /// </summary>
        public IDisposable Working()
        {
            View.GoToState("PageWorking");

            return new DisposableAction(() => View.GoToState("PageWorkComplete"));
        }

        /// <summary>
        /// Static, so the value is shared by all instances. InitialiseAsync consumes it once and
        /// then clears it.
        /// </summary>
        public static int? CaptureInsertionIndex { get; set; }

        /// <summary>
        /// Finds the first clip the view reports as visible and returns its start time plus 10 ms.
        /// A clip starting at 12 s gives 12.010 s. If no clip is visible, the result is zero.
        /// </summary>
        public System.TimeSpan StartPosition
        {
            get
            {
                foreach (var x in Clips)
                {
                    if (VideoTimelineView.IsInView(x))
                    {
                        return x.Clip.StartTimeInComposition + System.TimeSpan.FromMilliseconds(10.0);
                    }
                }

                return System.TimeSpan.Zero;
            }
        }

        public void ToggleReorder()
        {
            VideoTimelineView.ToggleReorder();
        }

        /// <summary>
        /// Casts the attached view, so this requires the view to implement IVideoTimelineView.
        /// </summary>
        private IVideoTimelineView VideoTimelineView
        {
            get { return (IVideoTimelineView) View; }
        }

        /// <summary>
        /// isDisabled true means reorder is off, and the clips are enabled for tapping. During
        /// reordering the clips are disabled, and ReorderEnabled lets the collection handler update
        /// the composition.
        /// </summary>
        public void ReorderChanged(bool isDisabled)
        {
            ReorderEnabled = !isDisabled;

            Clips.ForEach(c => c.IsEnabled = isDisabled);
        }

        /// <summary>
        /// Makes each clip's Index equal its list position. After removing the clip at index 1 of
        /// three, the remaining two are numbered 0 and 1.
        /// </summary>
        private void UpdateIndexes()
        {
            for (var i = 0; i < Clips.Count; i++)
            {
                Clips[i].Index = i;
            }
        }
    }
}
