/*
 * Holds an editable copy of a clip's volume. Edits stay in this object until UpdateClip writes the
 * value to the clip passed in, which need not be the clip it was read from.
 */
using Windows.Media.Editing;

namespace Dalnolia.Phone.App.ViewModels.Editing
{
    public class EditMediaClipViewModel : Caliburn.Micro.PropertyChangedBase
    {
        private double _volume;
        public EditMediaClipViewModel(MediaClip clip)
        {
            Volume = clip.Volume;
        }

        public double Volume { get { return _volume; } set { if (_volume == value) return; _volume = value; NotifyOfPropertyChange("Volume"); } }

        public void UpdateClip(MediaClip clip)
        {
            clip.Volume = Volume;
        }
    }
}
