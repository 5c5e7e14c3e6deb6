// Stand-in for Windows.Media.Editing.MediaClip and BackgroundAudioTrack: a media file, image or colour
// with its original duration (read from the file's header), trims, volume, user data and effects.
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Media.Effects;
using Windows.Storage;
using Windows.UI;

namespace Windows.Media.Editing
{
    public enum VideoFramePrecision { NearestFrame, NearestKeyFrame }

    public enum MediaTrimmingPreference { Fast, Precise }

    public sealed class MediaClip
    {
        internal enum Kinds { Video, Image, Color }

        internal Kinds Kind;
        internal string Path;
        internal Color Color;
        internal MediaComposition Owner;

        MediaClip()
        {
            Volume = 1;
            UserData = new Dictionary<string, string>();
            VideoEffectDefinitions = new List<IVideoEffectDefinition>();
        }

        internal MediaClip(Kinds kind, string path, Color color, TimeSpan original) : this()
        {
            Kind = kind;
            Path = path;
            Color = color;
            OriginalDuration = original;
        }

        public static IAsyncOperation<MediaClip> CreateFromFileAsync(IStorageFile file)
        {
            // The duration comes only from an MP4, WAV or MP3 header and any other format throws,
            // while the platform class decodes every format its codecs support.
            return AsyncOperation.Run(() => Task.FromResult(
                new MediaClip(Kinds.Video, file.Path, default(Color), MediaFileHeaders.ReadDuration(file.Path))));
        }

        public static IAsyncOperation<MediaClip> CreateFromImageFileAsync(IStorageFile file, TimeSpan originalDuration)
        {
            return AsyncOperation.Run(() =>
            {
                if (!File.Exists(file.Path)) throw new FileNotFoundException("Image not found", file.Path);
                // Only the file's first bytes are checked for a PNG, JPEG, GIF or BMP signature;
                // the image is not decoded as on the platform.
                MediaFileHeaders.CheckImage(file.Path);
                return Task.FromResult(new MediaClip(Kinds.Image, file.Path, default(Color), originalDuration));
            });
        }

        public static MediaClip CreateFromColor(Color color, TimeSpan originalDuration)
        {
            return new MediaClip(Kinds.Color, null, color, originalDuration);
        }

        public TimeSpan OriginalDuration { get; private set; }

        public TimeSpan TrimTimeFromStart { get; set; }

        public TimeSpan TrimTimeFromEnd { get; set; }

        public TimeSpan TrimmedDuration
        {
            get { return OriginalDuration - TrimTimeFromStart - TrimTimeFromEnd; }
        }

        /// <summary>Where the clip starts in its composition: the trimmed durations of the clips before it.</summary>
        public TimeSpan StartTimeInComposition
        {
            get
            {
                var start = TimeSpan.Zero;
                if (Owner == null) return start;
                foreach (var clip in Owner.Clips)
                {
                    if (clip == this) break;
                    start += clip.TrimmedDuration;
                }
                return start;
            }
        }

        public TimeSpan EndTimeInComposition
        {
            get { return StartTimeInComposition + TrimmedDuration; }
        }

        public double Volume { get; set; }

        public IDictionary<string, string> UserData { get; private set; }

        public IList<IVideoEffectDefinition> VideoEffectDefinitions { get; private set; }

        public MediaClip Clone()
        {
            var clone = new MediaClip(Kind, Path, Color, OriginalDuration)
            {
                TrimTimeFromStart = TrimTimeFromStart,
                TrimTimeFromEnd = TrimTimeFromEnd,
                Volume = Volume,
                UserData = new Dictionary<string, string>(UserData),
            };
            foreach (var effect in VideoEffectDefinitions)
                clone.VideoEffectDefinitions.Add(CloneEffect(effect.ActivatableClassId, effect.Properties));
            return clone;
        }

        internal static VideoEffectDefinition CloneEffect(string id, IEnumerable<KeyValuePair<string, object>> properties)
        {
            var set = new PropertySet();
            foreach (var p in properties ?? Enumerable.Empty<KeyValuePair<string, object>>())
                set[p.Key] = p.Value;
            return new VideoEffectDefinition(id, set);
        }
    }

    public sealed class BackgroundAudioTrack
    {
        internal readonly string Path;

        internal BackgroundAudioTrack(string path, TimeSpan original)
        {
            Path = path;
            OriginalDuration = original;
            Volume = 1;
            UserData = new Dictionary<string, string>();
        }

        public static IAsyncOperation<BackgroundAudioTrack> CreateFromFileAsync(IStorageFile file)
        {
            return AsyncOperation.Run(() => Task.FromResult(
                new BackgroundAudioTrack(file.Path, MediaFileHeaders.ReadDuration(file.Path))));
        }

        public TimeSpan Delay { get; set; }

        public TimeSpan OriginalDuration { get; private set; }

        public TimeSpan TrimTimeFromStart { get; set; }

        public TimeSpan TrimTimeFromEnd { get; set; }

        public TimeSpan TrimmedDuration
        {
            get { return OriginalDuration - TrimTimeFromStart - TrimTimeFromEnd; }
        }

        public double Volume { get; set; }

        public IDictionary<string, string> UserData { get; private set; }

        public BackgroundAudioTrack Clone()
        {
            return new BackgroundAudioTrack(Path, OriginalDuration)
            {
                Delay = Delay,
                TrimTimeFromStart = TrimTimeFromStart,
                TrimTimeFromEnd = TrimTimeFromEnd,
                Volume = Volume,
                UserData = new Dictionary<string, string>(UserData),
            };
        }
    }
}
