/*
 * Wraps a MediaClip for data binding. It exposes the clip, its Index, an enabled flag and a
 * thumbnail, and keeps the chosen effect id inside the clip's own UserData. The static Create
 * factory reads the clip's Type entry to choose this class or its title or image subclass.
 * LoadThumbnailAsync needs the composition that holds the clip, because it grabs the frame at the
 * clip's start time in that composition.
 */
namespace Dalnolia.Phone.App.ViewModels.Editing
{
    using Caliburn.Micro;
    using System;
    using System.Threading.Tasks;
    using Windows.Media.Editing;
    using Windows.UI.Xaml.Media.Imaging;

    public class MediaClipViewModel : PropertyChangedBase
    {
        /// <summary>
        /// The wrapped clip is fixed for the object's lifetime. The dialogs change it only through
        /// Clip.
        /// </summary>
        private readonly MediaClip _clip;

        public MediaClipViewModel(MediaClip clip)
        {
            this.IsEnabled = true;
            this._clip = clip;
        }

        public async Task LoadThumbnailAsync(MediaComposition composition)
        {
            // Asks for a 480 by 270 frame at the clip's StartTimeInComposition, so the image
            // depends on where the clip sits in the composition passed in. The using block
            // disposes the returned stream after SetSource.
            using (var thumbnail = await composition.GetThumbnailAsync(
                this._clip.StartTimeInComposition, 480, 270, VideoFramePrecision.NearestFrame))
            {
                // A null thumbnail leaves any earlier image in place.
                if (thumbnail != null)
                {
                    this.ThumbnailImage = new BitmapImage();
                    this.ThumbnailImage.SetSource(thumbnail);
                }
            }
        }

        private BitmapImage _thumbnailImage;
        public BitmapImage ThumbnailImage
        {
            get
            {
                return this._thumbnailImage;
            }
            set
            {
                if (this._thumbnailImage == value)
                {
                    return;
                }

                this._thumbnailImage = value;
                // HasThumbnail is computed from ThumbnailImage, so both changes are announced
                // together.
                this.NotifyOfPropertyChange("HasThumbnail");
                this.NotifyOfPropertyChange("ThumbnailImage");
            }
        }

        public bool HasThumbnail
        {
            get
            {
                return this.ThumbnailImage != null;
            }
        }

        public MediaClip Clip
        {
            get
            {
                return this._clip;
            }
        }

        private int _index;
        public int Index
        {
            get
            {
                return this._index;
            }
            set
            {
                if (this._index == value)
                {
                    return;
                }

                this._index = value;
                this.NotifyOfPropertyChange("Index");
            }
        }

        /// <summary>
        /// Kept as a string in Clip.UserData under the SelectedEffect key, so the choice travels
        /// with the MediaClip itself. A missing entry reads as 0, and an entry that is not a number
        /// makes Convert.ToInt32 throw.
        /// </summary>
        public int SelectedEffect
        {
            get
            {
                if (this.Clip.UserData.ContainsKey("SelectedEffect"))
                {
                    return Convert.ToInt32(this.Clip.UserData["SelectedEffect"]);
                }

                return 0;
            }
            set
            {
                // Compares through the getter, so setting 0 on a clip with no entry writes
                // nothing.
                if (this.SelectedEffect == value)
                {
                    return;
                }

                this.Clip.UserData["SelectedEffect"] = value.ToString();
                this.NotifyOfPropertyChange("SelectedEffect");
            }
        }

        private bool _isEnabled;
        public bool IsEnabled
        {
            get
            {
                return this._isEnabled;
            }
            set
            {
                if (this._isEnabled == value)
                {
                    return;
                }

                this._isEnabled = value;
                this.NotifyOfPropertyChange("IsEnabled");
            }
        }

        /// <summary>
        /// Index is set through the object initializer, after the constructor has set IsEnabled to
        /// true.
        /// </summary>
        public static MediaClipViewModel Create(MediaClip clip, int index)
        {
            if (!clip.UserData.ContainsKey("Type"))
            {
                throw new InvalidOperationException("Media clips must have a type in user data");
            }

            // Matches exact, case-sensitive strings. Any other value throws
            // InvalidOperationException, as a missing Type key does.
            switch (clip.UserData["Type"])
            {
                case "Video":
                    return new MediaClipViewModel(clip) { Index = index };
                case "Title":
                    return new TitleMediaClipViewModel(clip) { Index = index };
                case "Image":
                    return new ImageMediaClipViewModel(clip) { Index = index };
            }

            throw new InvalidOperationException("Unknown media clip type");
        }
    }
}
