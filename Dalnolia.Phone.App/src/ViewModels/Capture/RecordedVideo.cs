/*
 * Holds one recorded clip as a bindable object, raising PropertyChanged whenever a stored value
 * changes. Callers must set File, AppliedEffect and Resolution, then await CreateCompositionAsync
 * before CreateThumbnailAsync or GetPreviewSource, because both read the composition it builds.
 * The computed LengthDisplay and ThumbnailHeight are announced again when Length or Resolution
 * change, so bound views refresh them too.
 */
using Dalnolia.Model;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Windows.Media.Core;
using Windows.Media.Editing;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.UI.Xaml.Media.Imaging;
using Dalnolia.Common.Extensions;

namespace Dalnolia.Phone.App.ViewModels.Capture
{
    public class RecordedVideo : INotifyPropertyChanged
    {
        private StorageFile _file;
        private TimeSpan _length;
        private int _shotnumber;
        private Effect _appliedeffect;
        private BitmapImage _thumbnail;
        private MediaComposition _composition;
        private ResolutionViewModel _resolution;

        public StorageFile File
        {
            get { return _file; }
            set
            {
                if (_file == value) return;
                _file = value;
                OnPropertyChanged("File");
            }
        }

        public TimeSpan Length
        {
            get { return _length; }
            set
            {
                if (TimeSpan.Equals(_length, value)) return;
                _length = value;
                // LengthDisplay is computed from Length and has no setter, so it is announced here
                // so that the formatted text updates.
                OnPropertyChanged("LengthDisplay");
                OnPropertyChanged("Length");
            }
        }

        public int ShotNumber
        {
            get { return _shotnumber; }
            set
            {
                if (_shotnumber == value) return;
                _shotnumber = value;
                OnPropertyChanged("ShotNumber");
            }
        }

        public Effect AppliedEffect
        {
            get { return _appliedeffect; }
            set
            {
                if (_appliedeffect == value) return;
                _appliedeffect = value;
                OnPropertyChanged("AppliedEffect");
            }
        }

        public string LengthDisplay
        {
            get { return Length.Format(); }
        }

        public BitmapImage Thumbnail
        {
            get { return _thumbnail; }
            set
            {
                if (_thumbnail == value) return;
                _thumbnail = value;
                OnPropertyChanged("Thumbnail");
            }
        }

        public MediaComposition Composition
        {
            get { return _composition; }
            // Only CreateCompositionAsync assigns this; each call replaces the previous
            // composition with a new one.
            private set
            {
                if (_composition == value) return;
                _composition = value;
                OnPropertyChanged("Composition");
            }
        }

        public ResolutionViewModel Resolution
        {
            get { return _resolution; }
            set
            {
                if (_resolution == value) return;
                _resolution = value;
                // ThumbnailHeight is derived from the resolution's aspect ratio, so it changes
                // whenever Resolution does.
                OnPropertyChanged("ThumbnailHeight");
                OnPropertyChanged("Resolution");
            }
        }

        /// <summary>
        /// Builds a composition holding the single clip read from File. AppliedEffect must not be
        /// null because IsNone is read. The effect is attached to the clip only when one is
        /// selected.
        /// </summary>
        public async Task CreateCompositionAsync(ViewModelService viewModelService)
        {
            Composition = new MediaComposition();
            var clip = await MediaClip.CreateFromFileAsync(File);
            Composition.Clips.Add(clip);
            if (!AppliedEffect.IsNone)
            {
                clip.VideoEffectDefinitions.Add(viewModelService.EffectsService.CreateClipEffect(AppliedEffect));
            }
        }

        public int ThumbnailWidth
        {
            get { return 144; }
        }

        public int ThumbnailHeight
        {
            get
            {
                // Falls back to 90 while no resolution is known.
                if (Resolution == null)
                    return 90;
                // Keeps the aspect ratio at the fixed width of 144; for 1280x720 the scale is
                // 0.1125, giving a height of 81.
                double scale = (double) ThumbnailWidth/Resolution.Properties.Width;
                return (int) (Resolution.Properties.Height*scale);
            }
        }

        public async Task CreateThumbnailAsync()
        {
            // Any exception, such as one from a null Composition or Resolution, is caught and
            // discarded, so the returned task completes without an error.
            try
            {
                // Renders at 288 wide, twice ThumbnailWidth, keeping the aspect ratio; for
                // 1920x1080 the scale is 0.15, giving a height of 162.
                double scale = (double) 288/Resolution.Properties.Width;
                var height = (int) (Resolution.Properties.Height*scale);
                // Takes the key frame nearest the start of the clip.
                using (var stream = await Composition.GetThumbnailAsync(TimeSpan.Zero, 288, height, VideoFramePrecision.NearestKeyFrame))
                {
                    Thumbnail = new BitmapImage();
                    Thumbnail.SetSource(stream);
                }
            }
            catch (Exception)
            {
            }
        }

        public IMediaSource GetPreviewSource()
        {
            int width, height;
            // Caps the preview at 800 wide only when an effect is applied; 1600x900 scales by 0.5
            // to 800x450, while clips without an effect keep their full size.
            if (Resolution.Properties.Width > 800 && !AppliedEffect.IsNone)
            {
                var scale = 800.0/Resolution.Properties.Width;
                width = (int) (Resolution.Properties.Width*scale);
                height = (int) (Resolution.Properties.Height*scale);
            }
            else
            {
                width = (int) Resolution.Properties.Width;
                height = (int) Resolution.Properties.Height;
            }
            return Composition.GeneratePreviewMediaStreamSource(width, height);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(String propertyName)
        {
            // Copying the handler into a local means a subscriber removed between the null check
            // and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
