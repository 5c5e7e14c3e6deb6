/*
 * Wraps a published video record for display, loading its storage file and play length from the
 * stored path when InitialiseAsync is called, and dismissing the attached dialog view on request.
 */
using Dalnolia.Model;
using Dalnolia.Phone.App.Views;
using System;
using System.IO;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.FileProperties;

namespace Dalnolia.Phone.App.ViewModels.Projects
{
    public class PublishedVideoViewModel : Caliburn.Micro.ViewAware
    {
        private readonly PublishedVideo _video;
        private StorageFile _file;
        private TimeSpan _length;

        public PublishedVideoViewModel(PublishedVideo video)
        {
            _video = video;
        }

        public PublishedVideo Video { get { return _video; } }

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

                NotifyOfPropertyChange("File");
            }
        }

        public TimeSpan Length
        {
            get { return _length; }
            set
            {
                if (TimeSpan.Equals(_length, value))
                {
                    return;
                }

                _length = value;

                NotifyOfPropertyChange("Length");
            }
        }

        /// <summary>
        /// Until this runs, File is null and Length is zero. If the file is no longer at the path,
        /// or opening it or reading its video properties fails, File and Length keep whatever
        /// values they already had.
        /// </summary>
        public async Task InitialiseAsync()
        {
            try
            {
                File = await StorageFile.GetFileFromPathAsync(Video.Path);
                VideoProperties properties = await File.Properties.GetVideoPropertiesAsync();
                Length = properties.Duration;
            }
            catch (FileNotFoundException)
            {
                // Already Deleted
            }
            catch (Exception)
            {

            }
        }

        public void DismissMenu()
        {
            DialogView.Dismiss();
        }

        /// <summary>
        /// Expects the attached view to implement IDialogView; the cast throws otherwise.
        /// </summary>
        private IDialogView DialogView { get { return (IDialogView)GetView(); } }
    }
}
