/*
 * Lists the user's published videos, newest first, and handles the view, rename, share and delete
 * actions for each item. On initialization it loads the stored videos, sorts them and wraps each
 * in an item view model. It adds them to the bound collection and then awaits each item's own
 * initialization. Share saves the chosen item in a field and opens the system share UI.
 * OnShareRequested later reads that field to fill the data request, then clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Dalnolia.Common.Extensions;
using Dalnolia.Model;
using Dalnolia.Phone.App.Resources;
using Dalnolia.Phone.Common.Extensions;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.ApplicationModel.DataTransfer;

namespace Dalnolia.Phone.App.ViewModels.Projects
{
    public class VideosViewModel : ViewModelBase, ISupportSharing
    {
        /// <summary>
        /// Set by Share and used once by OnShareRequested, which clears it after filling a request.
        /// A later request with no new Share therefore fails with the no-file message.
        /// </summary>
        private PublishedVideoViewModel _shareSource;
        private BindableCollection<PublishedVideoViewModel> _videos;

        public VideosViewModel(ViewModelService viewModelService) : base(viewModelService)
        {
            Videos = new BindableCollection<PublishedVideoViewModel>();

            DisplayName = AppResources.VideosDisplayName;
        }

        protected async override void OnInitialize()
        {
            base.OnInitialize();

            IList<PublishedVideo> videos = await ViewModelService.PublishedVideosService.GetAllAsync();
            if (videos != null)
            {
                // Sorts by Created descending, with ties broken by Name ascending. For example,
                // two videos created at the same moment and named "B" and "A" are listed as A,
                // then B.
                IOrderedEnumerable<PublishedVideo> orderedVideos = videos.OrderByDescending(p => p.Created).ThenBy(p => p.Name);
                List<PublishedVideoViewModel> viewModels = orderedVideos.Select(p => new PublishedVideoViewModel(p)).ToList();
                // Items are added to the list before their InitialiseAsync calls are awaited
                // through WhenAllAsync, so they appear while they are still initializing.
                Videos.AddRange(viewModels);
                await viewModels.WhenAllAsync(p => p.InitialiseAsync());
            }
        }

        public void GetStarted()
        {
            Navigate.ToCapture();
        }

        public async void View(PublishedVideoViewModel listItem)
        {
            // With no file, the deleted-file dialog is shown and the method returns without
            // navigating.
            if (listItem.File == null)
            {
                var deletedDialogViewModel = new MessageDialogViewModel(ViewModelService);
                deletedDialogViewModel.Title = AppResources.VideosDeletedFileTitle;
                deletedDialogViewModel.Message = AppResources.VideosDeletedFileMessage;
                deletedDialogViewModel.ConfirmLabel = AppResources.VideosDeletedFileConfirm;
                deletedDialogViewModel.ShowCancel = false;
                await ViewModelService.WindowManager.ShowConfirmationDialogAsync(deletedDialogViewModel);

                return;
            }

            try
            {
                // Opens the file for reading and disposes the stream at once, as a check that it
                // can still be opened. Any exception skips navigation and falls through to the
                // same deleted-file dialog below.
                using (IRandomAccessStream stream = await listItem.File.OpenAsync(FileAccessMode.Read))
                {
                }

                Navigate.ToPlayer(listItem.Video.Name, listItem.File);
                return;
            }
            catch { }

            var notFoundDialogViewModel = new MessageDialogViewModel(ViewModelService);
            notFoundDialogViewModel.Title = AppResources.VideosDeletedFileTitle;
            notFoundDialogViewModel.Message = AppResources.VideosDeletedFileMessage;
            notFoundDialogViewModel.ConfirmLabel = AppResources.VideosDeletedFileConfirm;
            notFoundDialogViewModel.ShowCancel = false;
            await ViewModelService.WindowManager.ShowConfirmationDialogAsync(notFoundDialogViewModel);
        }

        public async void Edit(PublishedVideoViewModel listItem)
        {
            listItem.DismissMenu();

            // The dialog starts with the current name. If Completed is false, the name is left
            // unchanged and nothing is saved.
            var nameDialogViewModel = new VideoNameDialogViewModel(ViewModelService) { EnteredName = listItem.Video.Name };
            await ViewModelService.WindowManager.ShowPopupAsync(nameDialogViewModel);

            if (!nameDialogViewModel.Completed)
            {
                return;
            }

            // The model's name is updated first, then the service saves, and Refresh then updates
            // the item so it shows the new name.
            listItem.Video.UpdateName(nameDialogViewModel.EnteredName);
            await ViewModelService.PublishedVideosService.SaveAsync();
            listItem.Refresh();
        }

        public void MenuShare(PublishedVideoViewModel listItem)
        {
            listItem.DismissMenu();
            // Closes the item's menu, then Share records the item and opens the share UI.
            Share(listItem);
        }

        public void Share(PublishedVideoViewModel listItem)
        {
            _shareSource = listItem;
            ViewModelService.SharingService.ShowShareUI();
        }

        public async void Delete(PublishedVideoViewModel listItem)
        {
            listItem.DismissMenu();

            var confirmationViewModel = new MessageDialogViewModel(ViewModelService);
            confirmationViewModel.Title = AppResources.VideosDeleteTitle;
            confirmationViewModel.Message = string.Format(AppResources.VideosDeleteMessageFormat, listItem.Video.Name);
            confirmationViewModel.ConfirmLabel = AppResources.VideosDeleteConfirm;
            confirmationViewModel.CancelLabel = AppResources.VideosDeleteCancel;
            bool confirmed = await ViewModelService.WindowManager.ShowConfirmationDialogAsync(confirmationViewModel);

            if (!confirmed)
            {
                return;
            }

            // The record is deleted first and the composition output cleaned up second. The item
            // leaves the list only after both awaits finish, so if either throws, the item stays
            // listed.
            await ViewModelService.PublishedVideosService.DeleteAsync(listItem.Video);
            await ViewModelService.CompositionService.CleanupPublishedVideoAsync(listItem.Video);
            Videos.Remove(listItem);
        }

        public BindableCollection<PublishedVideoViewModel> Videos
        {
            get { return _videos; }
            // Raises the change notification only when a different instance is assigned.
            private set
            {
                if (_videos == value)
                {
                    return;
                }

                _videos = value;
                NotifyOfPropertyChange(() => Videos);
            }
        }

        public void OnShareRequested(DataRequest dataRequest)
        {
            // Fails the request with the no-published-file text when no Share came before this
            // request or the chosen item has no file.
            if (_shareSource == null || _shareSource.File == null)
            {
                dataRequest.FailWithDisplayText(AppResources.VideosShareNoPublishedFile);
                return;
            }

            dataRequest.Data.Properties.Title = _shareSource.Video.Name;
            dataRequest.Data.Properties.Description = AppResources.VideosShareDescription;
            // The second argument, true, hands the file to the share target as read-only.
            dataRequest.Data.SetStorageItems(new StorageFile[] { _shareSource.File }, true);
            _shareSource = null;
        }
    }
}
