/*
 * Plays a media file chosen by path and offers it for sharing. Path is set before the view loads;
 * OnViewLoaded then resolves it to a StorageFile, stores it in File and hands an open read stream
 * with its content type to the view through IPlayerView. Share opens the system share UI, and
 * OnShareRequested fills the request from File and Title, failing with a message while File is
 * still null.
 */
using System;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.UI.Popups;
using Caliburn.Micro;
using Dalnolia.Phone.App.Resources;
using Dalnolia.Phone.App.Views.Capture;
using Dalnolia.Phone.Common;

namespace Dalnolia.Phone.App.ViewModels.Capture
{
    public class PlayerViewModel : ViewModelBase, ISupportSharing
    {
        private string _title;
        private string _path;
        private StorageFile _file;

        public PlayerViewModel(ViewModelService viewModelService) 
            : base(viewModelService)
        {
        }

        /// <summary>
        /// async void so the override matches the base; any failure opening or playing the file is
        /// reported with the app's error dialog, and the player stays empty.
        /// </summary>
        protected override async void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            try
            {
                // Assigning File here is what lets OnShareRequested share; if OpenReadAsync or
                // playback fails afterwards, File stays set even though the error dialog is shown.
                File = await StorageFile.GetFileFromPathAsync(Path);
                IRandomAccessStreamWithContentType stream = await File.OpenReadAsync();
                PlayerView.PlayStream(stream, File.ContentType);
            }
            catch
            {
                await new MessageDialog(AppResources.AppUnknownError, AppResources.ApplicationErrorTitle).ShowAsync();
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                // The comparison ignores case, so a value that differs only in letter case is
                // dropped: the old text stays and no change notification is raised.
                if (string.Equals(_title, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                _title = value;
                NotifyOfPropertyChange(() => Title);
            }
        }

        public string Path
        {
            get { return _path; }
            set
            {
                // Same case-insensitive rule as Title, so the stored path keeps the casing it was
                // first given.
                if (string.Equals(_path, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                _path = value;
                NotifyOfPropertyChange(() => Path);
            }
        }

        public StorageFile File
        {
            get { return _file; }
            set
            {
                if (_file == value)
                {
                    return;
                }
                _file = value;
                NotifyOfPropertyChange(() => File);
            }
        }

        /// <summary>
        /// Casts the attached view, so a view that does not implement IPlayerView makes this throw
        /// InvalidCastException.
        /// </summary>
        private IPlayerView PlayerView
        {
            get { return (IPlayerView) GetView(); }
        }

        public void Share()
        {
            ViewModelService.SharingService.ShowShareUI();
        }

        public void OnShareRequested(DataRequest dataRequest)
        {
            // Before the file is resolved, or when the lookup by path failed, the request fails
            // with a user-facing message instead of sharing an empty item.
            if (File == null)
            {
                dataRequest.FailWithDisplayText(AppResources.PlayerShareNoPublishedFile);
                return;
            }

            dataRequest.Data.Properties.Title = Title;
            dataRequest.Data.Properties.Description = AppResources.PlayerShareDescription;

            dataRequest.Data.SetStorageItems(new[] {File});
        }
    }
}
