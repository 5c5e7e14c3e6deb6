/*
 * Holds the behaviour shared by context menus on video timeline clips, each shown at its
 * invocation point. Split asks for the split point in a dialog and, only if confirmed, creates the
 * second part, shortens the original, prepares it through the composition service, inserts the new
 * clip after the original and loads its thumbnail. It then refreshes the original clip and
 * publishes a timeline update. Replace and Delete both remove the clip; Replace then calls the
 * timeline's Add with the clip's index.
 */
using Dalnolia.Phone.App.Views;
using Dalnolia.Phone.App.Views.Editing;
using System;
using Windows.Foundation;
using Windows.Media.Editing;

namespace Dalnolia.Phone.App.ViewModels.Editing
{
    public class ClipContextMenuViewModelBase : ViewModelBase
    {
        private readonly VideoTimelineViewModel   _timeline;
        /// <summary>
        /// Composition passed to LoadThumbnailAsync for the clip created by a split.
        /// </summary>
        private readonly MediaComposition         _composition;
        private readonly Point                    _invocationPoint;
        private readonly MediaClipViewModel       _clipViewModel;

        public ClipContextMenuViewModelBase(ViewModelService viewModelService, VideoTimelineViewModel timeline, MediaComposition composition, MediaClipViewModel clipViewModel, Point invocationPoint)
            : base(viewModelService)
        {
            _timeline        = timeline;
            _composition     = composition;
            _invocationPoint = invocationPoint;
            _clipViewModel   = clipViewModel;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            ContextMenuView.SetInvocationPoint(_invocationPoint);
        }

        #region IContextMenuView

        /// <summary>
        /// Protected so derived menus can dismiss the same view.
        /// </summary>
        protected IContextMenuView ContextMenuView
        {
            get { return (IContextMenuView)GetView(); }
        }

        #endregion

        #region Commands

        public async void Split()
        {
            ContextMenuView.Dismiss();

            // Display split dialog
            var vm = new SplitMediaClipDialogViewModel(ViewModelService, _clipViewModel);
            var confirmed = await ViewModelService.WindowManager.ShowConfirmationDialogAsync(vm);
            if (!confirmed) return;

            using (_timeline.Working())
            {
                // Create is called on the original clip before Apply changes it.
                var splitClip = vm.Create(_clipViewModel);

                // Update the original clip
                vm.Apply(_clipViewModel);

                // Warmup offline clip for project
                ViewModelService.CompositionService.PrepareSplitMediaClipForProject(_timeline.Project, _clipViewModel.Clip);

                // Insert the new clip right after the original clip
                await _timeline.InsertAsync(_clipViewModel.Index + 1, splitClip);

                // Make sure there's a thumbnail for the new clip
                await splitClip.LoadThumbnailAsync(_composition);
            }

            // Update the original clip view model to clear its thumbnail cache etc
            _clipViewModel.Refresh();

            // Publish timeline update event
            _timeline.PublishUpdate();
        }

        public void Replace()
        {
            ContextMenuView.Dismiss();

            // Removes the clip, then passes its Index to the timeline's Add for the replacement.
            _timeline.Remove(_clipViewModel);
            _timeline.Add(_clipViewModel.Index);
        }

        public void Delete()
        {
            ContextMenuView.Dismiss();

            _timeline.Remove(_clipViewModel);
        }

        #endregion
    }
}
