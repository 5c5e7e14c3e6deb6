/*
 * Wraps a Project as a bindable list entry. The constructor takes the project, and InitialiseAsync
 * then loads its composition to fill in Length, the Error flag or a thumbnail image. Each setter
 * raises a change notification only when the value differs. DismissMenu closes the attached view
 * through the IDialogView that view must implement.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Windows.Media.Editing;
using Windows.UI.Xaml.Media.Imaging;
using Dalnolia.Model;
using Dalnolia.Phone.App.Views;
using Dalnolia.Phone.AppService;

namespace Dalnolia.Phone.App.ViewModels.Projects
{
    public class ProjectListItemViewModel : ViewAware
    {
        readonly Project _project;
        bool _error;
        string _projectName;
        BitmapImage _thumbnailImage;
        TimeSpan _length;

        public ProjectListItemViewModel(Project project)
        {
            _project = project;
            ProjectName = _project.Name;
        }

        public Project Project
        {
            get { return _project; }
        }

        public bool Error
        {
            get { return _error; }
            set
            {
                // Equal values return early, so bindings get no redundant change event.
                if (_error == value)
                {
                    return;
                }

                _error = value;
                NotifyOfPropertyChange(() => Error);
            }
        }

        public string ProjectName
        {
            get { return _project.Name; }
            set
            {
                if (string.Equals(_projectName, value))
                {
                    return;
                }

                _projectName = value;
                NotifyOfPropertyChange(() => ProjectName);
            }
        }

        public BitmapImage ThumbnailImage
        {
            get { return _thumbnailImage; }
            set
            {
                if (_thumbnailImage == value)
                {
                    return;
                }
               
                _thumbnailImage = value;
                // HasThumbnail is derived from ThumbnailImage, so it must be announced again
                // whenever the image changes.
                NotifyOfPropertyChange(() => HasThumbnail);
                NotifyOfPropertyChange(() => ThumbnailImage);
                
            }
        }

        public bool HasThumbnail
        {
            get { return ThumbnailImage != null; }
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
                NotifyOfPropertyChange(() => Length);
            }
        }

        /// <summary>
        /// Call this once after construction. A null composition sets Error, and a zero duration
        /// returns before any thumbnail is requested.
        /// </summary>
        public async Task InitialiseAsync()
        {
            var composition = await _project.LoadCompositionAsync();

            if (composition == null)
            {
                Error = true;
                return;
            }

            Length = composition.Duration;

            if (Length == TimeSpan.Zero)
            {
                return;
            }

            // Any exception while making the thumbnail is caught and dropped, so the item still
            // shows its length but no picture.
            try
            {
                var point = composition.GetThumbnailPoint();

                // Asks for a 235 by 132 frame at the composition's thumbnail point, snapped to the
                // nearest key frame instead of an exact frame.
                var stream = await composition.GetThumbnailAsync(point, 235, 132, VideoFramePrecision.NearestKeyFrame);
               
                try
                {
                    if (stream != null)
                    {
                        ThumbnailImage = new BitmapImage();
                        // The image reads the stream here, and the finally block then disposes it,
                        // so SetSource must run before disposal.
                        ThumbnailImage.SetSource(stream);
                    }
                }
                finally
                {
                    if (stream != null)
                    {
                        stream.Dispose();
                    }
                }
            }
            catch
            {
            }
        }

        public void DismissMenu()
        {
            DialogView.Dismiss();
        }

        /// <summary>
        /// Casts the view that Caliburn.Micro attached to this item, so that view must implement
        /// IDialogView for DismissMenu to work.
        /// </summary>
        IDialogView DialogView
        {
            get { return (IDialogView)GetView(); }
        }
    }
}
