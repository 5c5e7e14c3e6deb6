/*
 * Drives an edit dialog for a background audio track, covering volume, looping and a trim range
 * expressed as slider values in milliseconds. Changes are previewed on a cloned track that plays
 * under a solid-colour clip in a private composition, so the real track stays untouched until
 * Apply copies the values back onto it. Each setting change updates the clone and resets a timer
 * built with a one-second span and UpdatePreview as its callback. Deactivating the dialog stops
 * that timer.
 */
using Dalnolia.Phone.App.Views.Editing;
using Dalnolia.Phone.Common.UI;
using System;
using Windows.Foundation;
using Windows.Media.Editing;
using Windows.Media.MediaProperties;
using Windows.UI;
using Windows.UI.Xaml;

namespace Dalnolia.Phone.App.ViewModels.Editing
{
    public class BackgroundAudioTrackEditDialogViewModel : ConfirmationDialogViewModelBase
    {
        private readonly BackgroundAudioTrackViewModel _audioTrack;
        /// <summary>
        /// Composition that exists only for the preview and holds _previewClip and _previewTrack.
        /// </summary>
        private MediaComposition                       _previewComposition;
        /// <summary>
        /// Solid-colour clip that the preview track plays under; its trims are kept equal to the
        /// track's.
        /// </summary>
        private MediaClip                              _previewClip;
        /// <summary>
        /// Clone of the edited track; preview edits go here and never to _audioTrack.
        /// </summary>
        private BackgroundAudioTrack                   _previewTrack;
        /// <summary>
        /// Each setting change calls Reset on this timer instead of regenerating the preview
        /// directly.
        /// </summary>
        private readonly ExpiringTimer                 _updatePreviewTimer;

        public BackgroundAudioTrackEditDialogViewModel(ViewModelService viewModelService, BackgroundAudioTrackViewModel audioTrack)
            : base(viewModelService)
        {
            _audioTrack        = audioTrack;
            _updatePreviewTimer =  new ExpiringTimer(TimeSpan.FromSeconds(1), UpdatePreview);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Setting these properties runs their change handlers, but _previewTrack is still null
            // at this point, so the handlers return early and touch no preview.
            Volume   = _audioTrack.Track.Volume;
            IsLooped = _audioTrack.IsLooped;
            Filename = _audioTrack.Filename;

            Minimum    = 0;
            // The slider spans the untrimmed length in milliseconds. For example, a 60000 ms track
            // with 5000 ms trimmed from the start and 10000 ms from the end gives LowerValue 5000
            // and UpperValue 50000.
            Maximum    = _audioTrack.Track.OriginalDuration.TotalMilliseconds;
            LowerValue = _audioTrack.Track.TrimTimeFromStart.TotalMilliseconds;
            UpperValue = _audioTrack.Track.OriginalDuration.TotalMilliseconds - _audioTrack.Track.TrimTimeFromEnd.TotalMilliseconds;

            _previewComposition = new MediaComposition();

            _previewTrack = _audioTrack.Track.Clone();

            // The cast assumes the app resource under ShadowThemeColor is a Color.
            Color shadowThemeColor = (Color)Application.Current.Resources["ShadowThemeColor"];
            // The clip is created at the track's original duration and given the same trims, so
            // the clip and the audio have the same playable length.
            _previewClip = MediaClip.CreateFromColor(shadowThemeColor, _previewTrack.OriginalDuration);
            _previewClip.TrimTimeFromStart = _previewTrack.TrimTimeFromStart;
            _previewClip.TrimTimeFromEnd   = _previewTrack.TrimTimeFromEnd;

            _previewComposition.Clips.Add(_previewClip);
            _previewComposition.BackgroundAudioTracks.Add(_previewTrack);

            // Renders the first preview immediately rather than waiting for the timer.
            UpdatePreview();
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);

            // Stops any pending preview refresh once the dialog deactivates.
            _updatePreviewTimer.Stop();
        }

        private void UpdatePreview()
        {
            IPreviewDialogView previewDialogView = PreviewDialogView;

            // Skips the refresh when no view is attached.
            if (previewDialogView == null) return;

            // Each refresh regenerates the whole preview stream, at 480 by 270, from the preview
            // composition.
            previewDialogView.UpdateSource(_previewComposition.GeneratePreviewMediaStreamSource(480, 270));
        }

        #region IsLooped : bool

        private bool _isLooped;
        public bool IsLooped
        {
            get { return _isLooped; }
            set
            {
                if (_isLooped == value) return;
                _isLooped = value;
                NotifyOfPropertyChange(() => IsLooped);
            }
        }

        #endregion

        #region Filename : string

        private string _filename;

        public string Filename 
        {
            get { return _filename; }
            set
            {
                if (string.Equals(_filename, value)) return;
                _filename = value;
                NotifyOfPropertyChange(() => Filename);
            }
        }

        #endregion

        #region Volume : double

        private double _volume;

        public double Volume
        {
            get { return _volume; }
            set
            {
                // Exact equality check: an unchanged value neither touches the preview nor raises
                // a notification.
                if (_volume == value) return;
                _volume = value;
                OnVolumeChanged();
                NotifyOfPropertyChange(() => Volume);
            }
        }

        /// <summary>
        /// Pushes the volume to the clone and resets the preview timer; it does nothing before
        /// OnInitialize has created the clone.
        /// </summary>
        public void OnVolumeChanged()
        {
            if (_previewTrack == null) return;
            _previewTrack.Volume = Volume;
            _updatePreviewTimer.Reset();
        }

        #endregion

        #region SliderValue : double

        private double _minimum;

        public double Minimum
        {
            get { return _minimum; }
            set
            {
                if (_minimum == value) return;
                _minimum = value;
                NotifyOfPropertyChange(() => Minimum);
            }
        }

        private double _maximum;

        public double Maximum
        {
            get { return _maximum; }
            set
            {
                if (_maximum == value) return;
                _maximum = value;
                NotifyOfPropertyChange(() => Maximum);
            }
        }

        private double _lowerValue;

        public double LowerValue
        {
            get { return _lowerValue; }
            set
            {
                if (_lowerValue == value) return;
                _lowerValue = value;
                // RangeValue is derived from both bounds, so its change is raised whenever either
                // bound moves.
                NotifyOfPropertyChange(() => RangeValue);
                OnLowerValueChanged();
                NotifyOfPropertyChange(() => LowerValue);
            }
        }

        public void OnLowerValueChanged()
        {
            if (_previewTrack == null) return;
            // The lower bound maps directly to the start trim and is applied to both the audio and
            // the colour clip, so the two stay aligned.
            TimeSpan startTrim = TimeSpan.FromMilliseconds(LowerValue);
            _previewTrack.TrimTimeFromStart = startTrim;
            _previewClip.TrimTimeFromStart  = startTrim;
            _updatePreviewTimer.Reset();
        }

        private double _upperValue;
        public double UpperValue
        {
            get { return _upperValue; }
            set
            {
                if (_upperValue == value) return;
                _upperValue = value;
                NotifyOfPropertyChange(() => RangeValue);
                OnUpperValueChanged();
                NotifyOfPropertyChange(() => UpperValue);
            }
        }

        public void OnUpperValueChanged()
        {
            if (_previewTrack == null) return;
            // The end trim is the distance from the upper bound to Maximum; with Maximum 60000 and
            // UpperValue 50000 it is 10000 ms.
            TimeSpan endTrim = TimeSpan.FromMilliseconds(Maximum - UpperValue);
            _previewTrack.TrimTimeFromEnd = endTrim;
            _previewClip.TrimTimeFromEnd  = endTrim;
            _updatePreviewTimer.Reset();
        }

        /// <summary>
        /// Length of the kept section in milliseconds; for example, 50000 minus 5000 gives 45000.
        /// </summary>
        public double RangeValue
        {
            get { return UpperValue - LowerValue; }
        }

        #endregion

        private IPreviewDialogView PreviewDialogView
        {
            get { return (IPreviewDialogView)GetView(); }
        }

        public void Apply(BackgroundAudioTrackViewModel trackViewModel)
        {
            // Writes the dialog state onto the given track using the same millisecond mappings as
            // the preview handlers; the target comes from the caller, not from the constructor.
            trackViewModel.Track.Volume                        = Volume;
            trackViewModel.Track.TrimTimeFromStart             = TimeSpan.FromMilliseconds(LowerValue);
            trackViewModel.Track.TrimTimeFromEnd               = TimeSpan.FromMilliseconds(Maximum - UpperValue);
            trackViewModel.IsLooped = IsLooped;
        }
    }
}
