/*
 * Backs a context menu that adds a clip at a fixed timeline position in one of three ways: capture
 * a new one, pick from the media library, or insert a title. Each command first dismisses the menu
 * view, then acts on the timeline and index given at construction.
 */
using Dalnolia.Phone.App.Resources;
using Dalnolia.Phone.App.Views;

namespace Dalnolia.Phone.App.ViewModels.Editing
{
    public class AddClipContextMenuViewModel : ViewModelBase
    {
        private readonly VideoTimelineViewModel _timeline;
        /// <summary>
        /// Position in the timeline's clip list where the added clip goes; it is passed unchanged
        /// to capture, to the picker and to title insertion.
        /// </summary>
        private readonly int                    _insertionIndex;

        public AddClipContextMenuViewModel(ViewModelService viewModelService, VideoTimelineViewModel timeline, int insertionIndex)
            : base(viewModelService)
        {
            _timeline       = timeline;
            _insertionIndex = insertionIndex;
        }

        #region IContextMenuView

        private IContextMenuView ContextMenuView
        {
            // Casts the attached view, so every command assumes the view implements
            // IContextMenuView.
            get { return (IContextMenuView)GetView(); }
        }

        #endregion

        #region Commands

        public void Take()
        {
            ContextMenuView.Dismiss();

            Navigate.ToCapture(_timeline.Project, _insertionIndex);
        }

        public void Choose()
        {
            ContextMenuView.Dismiss();

            ViewModelService.PickerService.ShowMediaPicker(_timeline.DisplayName, AppResources.VideoTimelineAddCommit, _insertionIndex);
        }

        /// <summary>
        /// Inserts a default title first and only then opens the edit dialog; if the dialog is
        /// cancelled, the default title stays in the timeline.
        /// </summary>
        public async void Title()
        {
            ContextMenuView.Dismiss();

            // Insert a default title clip at our insertion point
            await _timeline.InsertTitleAsync(_insertionIndex);

            // Reads the clip back by index, relying on InsertTitleAsync having placed the title at
            // _insertionIndex.
            TitleMediaClipViewModel clipViewModel = _timeline.Clips[_insertionIndex] as TitleMediaClipViewModel;

            TitleMediaClipEditDialogViewModel dialogViewModel = new TitleMediaClipEditDialogViewModel(ViewModelService, clipViewModel);

            bool confirmed = await ViewModelService.WindowManager.ShowConfirmationDialogAsync(dialogViewModel);

            if (!confirmed) return;

            // The edited title is built and swapped in for the default one inside the timeline's
            // Working scope, which is disposed only after both awaits finish.
            using (_timeline.Working())
            {
                TitleMediaClipViewModel newClipViewModel = await dialogViewModel.CreateAsync();

                await _timeline.ReplaceAsync(clipViewModel, newClipViewModel);
            }
        }

        #endregion
    }
}
