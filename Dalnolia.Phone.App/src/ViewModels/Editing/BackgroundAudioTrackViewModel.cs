/*
 * Wraps a composition's background audio track for binding, reading its file name and loop flag
 * from the track's UserData strings and writing the loop flag back there.
 */
using System;
using Windows.Media.Editing;
using Windows.UI.Xaml.Media.Imaging;

namespace Dalnolia.Phone.App.ViewModels.Editing
{
    public class BackgroundAudioTrackViewModel : Caliburn.Micro.PropertyChangedBase
    {
        private readonly BackgroundAudioTrack _track;

        public BackgroundAudioTrackViewModel(BackgroundAudioTrack track)
        {
            _track = track;
        }

        public BackgroundAudioTrack Track { get { return _track; } }

        /// <summary>
        /// Expects a "Filename" entry in UserData; the dictionary indexer throws when the key is
        /// missing.
        /// </summary>
        public string Filename { get { return _track.UserData["Filename"]; } }

        public bool IsLooped
        {
            get
            {
                // A missing key reads as false. Stored values are bool.ToString() text ("True" or
                // "False"), which Convert.ToBoolean parses back.
                return (Track.UserData.ContainsKey("IsLooped") && Convert.ToBoolean(Track.UserData["IsLooped"]));
            }
            set
            {
                if (IsLooped == value)
                {
                    return;
                }

                Track.UserData["IsLooped"] = value.ToString();

                NotifyOfPropertyChange("IsLooped");
            }
        }
    }
}
