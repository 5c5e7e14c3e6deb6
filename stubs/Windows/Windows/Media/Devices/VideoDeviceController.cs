// Stand-in for Windows.Media.Devices' camera controls: the stream formats each camera offers and the one
// chosen per stream, its flash and its white balance. The back camera has a flash and records up to 1080p;
// the front one has none and records up to 720p.
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Foundation;
using Windows.Media.Capture;
using Windows.Media.MediaProperties;
using Windows.Storage;

namespace Windows.Media.Devices
{
    public sealed class VideoDeviceController
    {
        // width, height, frames per second
        static readonly uint[][] BackRecord = { new uint[] { 1920, 1080, 30 }, new uint[] { 1920, 1080, 24 }, new uint[] { 1280, 720, 30 }, new uint[] { 1280, 720, 60 }, new uint[] { 640, 480, 30 } };
        static readonly uint[][] BackPreview = { new uint[] { 1280, 720, 30 }, new uint[] { 800, 448, 30 }, new uint[] { 640, 480, 30 } };
        static readonly uint[][] FrontRecord = { new uint[] { 1280, 720, 30 }, new uint[] { 640, 480, 30 }, new uint[] { 640, 480, 15 } };
        static readonly uint[][] FrontPreview = { new uint[] { 1280, 720, 30 }, new uint[] { 640, 480, 30 } };

        /// <summary>
        /// The formats come from fixed tables chosen by the back flag, not from the device as on
        /// the platform class.
        /// </summary>
        readonly Dictionary<MediaStreamType, uint[][]> _formats;
        readonly Dictionary<MediaStreamType, uint[]> _chosen = new Dictionary<MediaStreamType, uint[]>();

        internal VideoDeviceController(bool back)
        {
            _formats = new Dictionary<MediaStreamType, uint[][]>
            {
                { MediaStreamType.VideoRecord, back ? BackRecord : FrontRecord },
                { MediaStreamType.VideoPreview, back ? BackPreview : FrontPreview }
            };
            foreach (var f in _formats)
                _chosen[f.Key] = f.Value[0];
            FlashControl = new FlashControl(back);
            WhiteBalanceControl = new WhiteBalanceControl();
        }

        public FlashControl FlashControl { get; }

        public WhiteBalanceControl WhiteBalanceControl { get; }

        public IReadOnlyList<VideoEncodingProperties> GetAvailableMediaStreamProperties(MediaStreamType mediaStreamType)
        {
            return _formats[mediaStreamType].Select(f =>
            {
                var p = new VideoEncodingProperties { Width = f[0], Height = f[1] };
                p.FrameRate.Numerator = f[2];
                p.FrameRate.Denominator = 1;
                return p;
            }).ToList();
        }

        /// <summary>Chooses one of the formats the stream offers; any other fails.</summary>
        public IAsyncAction SetMediaStreamPropertiesAsync(MediaStreamType mediaStreamType, VideoEncodingProperties mediaEncodingProperties)
        {
            return Op.Do(() =>
            {
                var p = mediaEncodingProperties;
                var format = _formats[mediaStreamType].FirstOrDefault(f => p != null && p.FrameRate.Denominator != 0
                    && f[0] == p.Width && f[1] == p.Height && f[2] == p.FrameRate.Numerator / p.FrameRate.Denominator);
                _chosen[mediaStreamType] = format ?? throw new ArgumentException("The camera does not offer this format.", nameof(mediaEncodingProperties));
            });
        }
    }

    public sealed class FlashControl
    {
        bool _enabled;

        internal FlashControl(bool supported) { Supported = supported; }

        public bool Supported { get; }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (!Supported)
                    throw new InvalidOperationException("This camera has no flash.");
                _enabled = value;
            }
        }
    }

    public sealed class WhiteBalanceControl
    {
        internal WhiteBalanceControl() { }

        /// <summary>Any of the presets the camera knows is accepted.</summary>
        public IAsyncAction SetPresetAsync(ColorTemperaturePreset preset)
        {
            return Op.Do(() =>
            {
                // The preset is only checked, never stored or applied, unlike the platform class,
                // which sets the camera's white balance.
                if (!Enum.IsDefined(typeof(ColorTemperaturePreset), preset))
                    throw new ArgumentOutOfRangeException(nameof(preset));
            });
        }
    }
}
