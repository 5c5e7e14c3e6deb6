// Stand-in for Windows.Media.MediaProperties' encoding profiles and video stream properties.
namespace Windows.Media.MediaProperties
{
    public sealed class VideoEncodingProperties
    {
        public uint Width { get; set; }

        public uint Height { get; set; }

        public MediaRatio FrameRate { get; } = new MediaRatio();
    }

    public sealed class MediaRatio
    {
        public uint Numerator { get; set; }

        public uint Denominator { get; set; }
    }

    /// <summary>An MP4 profile of a quality; the stand-in's renderer and camera write the same container for every quality.</summary>
    public sealed class MediaEncodingProfile
    {
        internal VideoEncodingQuality Quality { get; private set; }

        public static MediaEncodingProfile CreateMp4(VideoEncodingQuality quality)
        {
            return new MediaEncodingProfile { Quality = quality };
        }
    }
}
