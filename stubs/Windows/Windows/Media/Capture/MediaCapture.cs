// Stand-in for Windows.Media.Capture.MediaCapture: a camera without a sensor. Initialising opens one of the
// cameras DeviceInformation lists; the preview shows nothing; a recording writes, when it stops, an MP4
// container whose duration is the wall-clock time between the start and the stop of the recording.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Windows.Devices.Enumeration;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Media.Devices;
using Windows.Media.Editing;
using Windows.Media.MediaProperties;
using Windows.Storage;

namespace Windows.Media.Capture
{
    public enum StreamingCaptureMode { AudioAndVideo }

    public enum PhotoCaptureSource { VideoPreview }

    public enum MediaStreamType { VideoPreview, VideoRecord }

    public sealed class MediaCaptureInitializationSettings
    {
        public string VideoDeviceId { get; set; }

        public string AudioDeviceId { get; set; }

        public StreamingCaptureMode StreamingCaptureMode { get; set; }

        public PhotoCaptureSource PhotoCaptureSource { get; set; }

        public AudioProcessing AudioProcessing { get; set; }
    }

    public sealed class MediaCaptureFailedEventArgs
    {
        internal MediaCaptureFailedEventArgs() { }
    }

    public delegate void MediaCaptureFailedEventHandler(MediaCapture sender, MediaCaptureFailedEventArgs errorEventArgs);

    public sealed class MediaCapture : IDisposable
    {
        VideoDeviceController _controller;
        bool _previewing, _disposed;
        string _recordPath;
        readonly Stopwatch _recordClock = new Stopwatch();
        readonly List<KeyValuePair<MediaStreamType, string>> _effects = new List<KeyValuePair<MediaStreamType, string>>();

        public event MediaCaptureFailedEventHandler Failed;

        public VideoDeviceController VideoDeviceController => Opened()._controller;

        VideoDeviceController Device()
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(MediaCapture));
            return _controller;
        }

        MediaCapture Opened()
        {
            if (Device() == null)
                throw new InvalidOperationException("The capture is not initialized.");
            return this;
        }

        /// <summary>Opens the camera the settings name; an unknown camera or a second call fails.</summary>
        public IAsyncAction InitializeAsync(MediaCaptureInitializationSettings mediaCaptureInitializationSettings)
        {
            return Op.Do(() =>
            {
                if (Device() != null)
                    throw new InvalidOperationException("The capture is already initialized.");
                // Only VideoDeviceId is read here; the audio device, streaming mode, photo source
                // and audio processing settings are ignored, unlike the platform class.
                var id = mediaCaptureInitializationSettings.VideoDeviceId;
                var camera = DeviceInformation.Cameras.FirstOrDefault(d => d.Id == id)
                    ?? throw new ArgumentException("No camera has the id " + id + ".");
                _controller = new VideoDeviceController(camera.EnclosureLocation.Panel == Panel.Back);
            });
        }

        public IAsyncAction StartPreviewAsync()
        {
            return Op.Do(() =>
            {
                // Only a flag changes and no frames are produced, unlike the platform class, which
                // streams camera frames to the preview.
                if (Opened()._previewing)
                    throw new InvalidOperationException("The preview is already running.");
                _previewing = true;
            });
        }

        public IAsyncAction StopPreviewAsync()
        {
            return Op.Do(() =>
            {
                if (!Opened()._previewing)
                    throw new InvalidOperationException("The preview is not running.");
                _previewing = false;
            });
        }

        public IAsyncAction AddEffectAsync(MediaStreamType mediaStreamType, string effectActivationID, IPropertySet effectSettings)
        {
            return Op.Do(() =>
            {
                Opened();
                if (string.IsNullOrEmpty(effectActivationID))
                    throw new ArgumentException("An effect needs its class id.", nameof(effectActivationID));
                // effectSettings is ignored and the effect is never activated or applied; the
                // platform class loads it onto the stream.
                _effects.Add(new KeyValuePair<MediaStreamType, string>(mediaStreamType, effectActivationID));
            });
        }

        public IAsyncAction ClearEffectsAsync(MediaStreamType mediaStreamType)
        {
            return Op.Do(() => { Opened()._effects.RemoveAll(e => e.Key == mediaStreamType); });
        }

        public IAsyncAction StartRecordToStorageFileAsync(MediaEncodingProfile encodingProfile, IStorageFile file)
        {
            return Op.Do(() =>
            {
                if (Opened()._recordPath != null)
                    throw new InvalidOperationException("A recording is already running.");
                if (encodingProfile == null || file == null)
                    throw new ArgumentNullException(encodingProfile == null ? nameof(encodingProfile) : nameof(file));
                // The file is opened for writing now, as the camera does; the container is written at the stop.
                File.WriteAllBytes(file.Path, new byte[0]);
                _recordPath = file.Path;
                _recordClock.Restart();
            });
        }

        public IAsyncAction StopRecordAsync()
        {
            return Op.Do(() =>
            {
                if (Opened()._recordPath == null)
                    throw new InvalidOperationException("No recording is running.");
                FinishRecording();
            });
        }

        void FinishRecording()
        {
            // Only an MP4 container with no tracks is written and the encoding profile goes
            // unused, while the platform class records encoded audio and video.
            _recordClock.Stop();
            var path = _recordPath;
            _recordPath = null;
            try
            {
                using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
                    MediaFileHeaders.WriteMp4(stream, _recordClock.Elapsed);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Failed?.Invoke(this, new MediaCaptureFailedEventArgs());
                throw;
            }
        }

        /// <summary>Releases the camera; a running recording is finished first (a failure is told by Failed).</summary>
        public void Dispose()
        {
            if (_disposed)
                return;
            try
            {
                if (_recordPath != null)
                    FinishRecording();
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { }
            _disposed = true;
            _controller = null;
        }
    }
}
