// Stand-in for Windows.UI.Xaml.Controls.MediaElement: a player without output. It opens a source
// (its length from the file's header or the composition), and its position runs with the clock
// while playing; at the end it pauses (on the dispatcher).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Windows.Foundation.Collections;
using Windows.Media.Core;
using Windows.Storage.Streams;
using Windows.UI.Xaml.Media;

namespace Windows.UI.Xaml.Controls
{
    public enum MediaElementState { Closed, Opening, Playing, Paused, Stopped }

    public sealed class MediaElement : FrameworkElement
    {
        readonly Stopwatch _clock = new Stopwatch();
        TimeSpan _position;
        MediaElementState _state;
        Timer _end;

        public event RoutedEventHandler MediaOpened;
        public event RoutedEventHandler CurrentStateChanged;

        public bool AutoPlay { get; set; } = true;
        public Stretch Stretch { get; set; }
        public Duration NaturalDuration { get; private set; }
        public MediaElementState CurrentState => _state;

        Uri _source;

        public Uri Source
        {
            get { return _source; }
            set
            {
                _source = value;
                Open(value == null ? (TimeSpan?)null : Windows.Media.Editing.MediaFileHeaders.ReadDuration(value.LocalPath));
            }
        }

        public TimeSpan Position
        {
            get
            {
                var position = _position + _clock.Elapsed;
                return position < NaturalDuration.TimeSpan ? position : NaturalDuration.TimeSpan;
            }
            set
            {
                _position = value < TimeSpan.Zero ? TimeSpan.Zero : value;
                if (_clock.IsRunning)
                    _clock.Restart();
                else
                    _clock.Reset();
                ScheduleEnd();
            }
        }

        public void SetSource(IRandomAccessStream stream, string mimeType)
        {
            var file = (stream as RandomAccessStreamOverStream)?.Stream as FileStream;
            // A stream that is not over a file opens with zero length, unlike UWP, which reads the
            // length from the stream's own media.
            Open(file == null ? TimeSpan.Zero : Windows.Media.Editing.MediaFileHeaders.ReadDuration(file.Name));
        }

        public void SetMediaStreamSource(IMediaSource source)
        {
            Open((source as MediaStreamSource)?.Duration ?? TimeSpan.Zero);
        }

        readonly List<string> _effects = new List<string>();

        /// <summary>Effects applied to what plays (their class ids are kept; nothing is drawn).</summary>
        public void AddVideoEffect(string effectID, bool effectOptional, IPropertySet effectConfiguration) => _effects.Add(effectID);

        public void RemoveAllEffects() => _effects.Clear();

        public void Play() => SetState(MediaElementState.Playing);

        public void Pause() => SetState(MediaElementState.Paused);

        public void Stop()
        {
            SetState(MediaElementState.Stopped);
            Position = TimeSpan.Zero;
        }

        /// <summary>Opens a source of that length (null closes); MediaOpened follows on the dispatcher.</summary>
        void Open(TimeSpan? duration)
        {
            SetState(MediaElementState.Stopped);
            Position = TimeSpan.Zero;
            NaturalDuration = new Duration(duration ?? TimeSpan.Zero);
            if (duration == null)
            {
                SetState(MediaElementState.Closed);
                return;
            }
            SetState(MediaElementState.Opening);
            Window.Current.Dispatcher.Post(() =>
            {
                MediaOpened?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
                SetState(AutoPlay ? MediaElementState.Playing : MediaElementState.Paused);
            });
        }

        void SetState(MediaElementState state)
        {
            var position = Position;
            _state = state;
            _position = position;
            _clock.Reset();
            if (state == MediaElementState.Playing)
                _clock.Start();
            ScheduleEnd();
            CurrentStateChanged?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
        }

        /// <summary>While playing, the end of the media (as the position now stands) pauses it.</summary>
        void ScheduleEnd()
        {
            _end?.Dispose();
            _end = null;
            if (_state != MediaElementState.Playing)
                return;
            var dispatcher = Window.Current.Dispatcher;
            var left = NaturalDuration.TimeSpan - Position;
            Timer timer = null;
            timer = new Timer(_ => dispatcher.Post(() =>
            {
                if (_end != timer)
                    return;
                // The stub only pauses here; UWP's MediaElement also raises MediaEnded when the
                // media ends, an event this stub lacks.
                SetState(MediaElementState.Paused);
            }), null, left > TimeSpan.Zero ? left : TimeSpan.Zero, Timeout.InfiniteTimeSpan);
            _end = timer;
        }
    }
}
