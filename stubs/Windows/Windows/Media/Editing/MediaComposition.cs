// Stand-in for Windows.Media.Editing.MediaComposition: the real model of clips and background tracks,
// saved as JSON to its file; thumbnails are blank PNGs and rendering writes an MP4 container whose
// duration is the composition's.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Graphics.Imaging;
using Windows.Media.Core;
using Windows.Media.MediaProperties;
using Windows.Media.Transcoding;
using Windows.Storage;
using Windows.UI;

namespace Windows.Media.Editing
{
    public sealed class MediaComposition
    {
        public MediaComposition()
        {
            Clips = new ClipList(this);
            BackgroundAudioTracks = new List<BackgroundAudioTrack>();
        }

        public IList<MediaClip> Clips { get; private set; }

        public IList<BackgroundAudioTrack> BackgroundAudioTracks { get; private set; }

        public TimeSpan Duration
        {
            get { return Clips.Aggregate(TimeSpan.Zero, (sum, c) => sum + c.TrimmedDuration); }
        }

        public MediaComposition Clone()
        {
            var clone = new MediaComposition();
            foreach (var clip in Clips) clone.Clips.Add(clip.Clone());
            foreach (var track in BackgroundAudioTracks) clone.BackgroundAudioTracks.Add(track.Clone());
            return clone;
        }

        public IAsyncAction SaveAsync(IStorageFile file)
        {
            var saved = new Saved
            {
                Clips = Clips.Select(c => new SavedItem
                {
                    Kind = c.Kind.ToString(), Path = c.Path, Color = new[] { c.Color.A, c.Color.R, c.Color.G, c.Color.B },
                    Original = c.OriginalDuration.Ticks, TrimStart = c.TrimTimeFromStart.Ticks, TrimEnd = c.TrimTimeFromEnd.Ticks,
                    Volume = c.Volume, UserData = new Dictionary<string, string>(c.UserData),
                    Effects = c.VideoEffectDefinitions.Select(e => new SavedEffect
                    {
                        Id = e.ActivatableClassId,
                        Properties = (e.Properties ?? Enumerable.Empty<KeyValuePair<string, object>>())
                            .ToDictionary(p => p.Key, p => Convert.ToString(p.Value, CultureInfo.InvariantCulture)),
                    }).ToList(),
                }).ToList(),
                Tracks = BackgroundAudioTracks.Select(t => new SavedItem
                {
                    Path = t.Path, Original = t.OriginalDuration.Ticks, Delay = t.Delay.Ticks, TrimStart = t.TrimTimeFromStart.Ticks,
                    TrimEnd = t.TrimTimeFromEnd.Ticks, Volume = t.Volume, UserData = new Dictionary<string, string>(t.UserData),
                }).ToList(),
            };
            var json = JsonSerializer.Serialize(saved);
            return AsyncOperation.Run(() => File.WriteAllTextAsync(file.Path, json));
        }

        /// <summary>Reads a saved composition back; fails when a clip's or track's source file is gone.</summary>
        public static IAsyncOperation<MediaComposition> LoadAsync(StorageFile file)
        {
            return AsyncOperation.Run(async () =>
            {
                var saved = JsonSerializer.Deserialize<Saved>(await File.ReadAllTextAsync(file.Path));
                var composition = new MediaComposition();
                foreach (var s in saved.Clips)
                {
                    var kind = Enum.Parse<MediaClip.Kinds>(s.Kind);
                    if (kind != MediaClip.Kinds.Color) EnsureExists(s.Path);
                    var clip = new MediaClip(kind, s.Path, Color.FromArgb(s.Color[0], s.Color[1], s.Color[2], s.Color[3]), TimeSpan.FromTicks(s.Original))
                    {
                        TrimTimeFromStart = TimeSpan.FromTicks(s.TrimStart), TrimTimeFromEnd = TimeSpan.FromTicks(s.TrimEnd), Volume = s.Volume,
                    };
                    foreach (var u in s.UserData) clip.UserData.Add(u);
                    foreach (var e in s.Effects)
                        clip.VideoEffectDefinitions.Add(MediaClip.CloneEffect(e.Id, e.Properties.Select(p => new KeyValuePair<string, object>(p.Key, p.Value))));
                    composition.Clips.Add(clip);
                }
                foreach (var s in saved.Tracks)
                {
                    EnsureExists(s.Path);
                    var track = new BackgroundAudioTrack(s.Path, TimeSpan.FromTicks(s.Original))
                    {
                        Delay = TimeSpan.FromTicks(s.Delay), TrimTimeFromStart = TimeSpan.FromTicks(s.TrimStart),
                        TrimTimeFromEnd = TimeSpan.FromTicks(s.TrimEnd), Volume = s.Volume,
                    };
                    foreach (var u in s.UserData) track.UserData.Add(u);
                    composition.BackgroundAudioTracks.Add(track);
                }
                return composition;
            });
        }

        static void EnsureExists(string path)
        {
            if (!File.Exists(path)) throw new FileNotFoundException("A source file of the composition is missing", path);
        }

        /// <summary>A blank PNG of the asked size.</summary>
        public IAsyncOperation<ImageStream> GetThumbnailAsync(TimeSpan timeFromStart, int scaledWidth, int scaledHeight, VideoFramePrecision framePrecision)
        {
            if (Clips.Count == 0) throw new InvalidOperationException("The composition has no clips");
            // timeFromStart and framePrecision are ignored and the image is black, unlike the
            // platform class, which renders the frame at that time.
            return AsyncOperation.Run(() => Task.FromResult(new ImageStream(PngWriter.Blank(scaledWidth, scaledHeight))));
        }

        public MediaStreamSource GeneratePreviewMediaStreamSource(int scaledWidth, int scaledHeight)
        {
            // The size is ignored and the source carries only the duration, with no frames, unlike
            // the platform's preview source.
            return new MediaStreamSource(Duration);
        }

        public IAsyncOperationWithProgress<TranscodeFailureReason, double> RenderToFileAsync(IStorageFile destination, MediaTrimmingPreference trimmingPreference)
        {
            return RenderToFileAsync(destination, trimmingPreference, MediaEncodingProfile.CreateMp4(VideoEncodingQuality.Auto));
        }

        /// <summary>Reports progress 0-100, honours cancellation and writes an MP4 container of the composition's duration.</summary>
        public IAsyncOperationWithProgress<TranscodeFailureReason, double> RenderToFileAsync(IStorageFile destination, MediaTrimmingPreference trimmingPreference, MediaEncodingProfile encodingProfile)
        {
            var duration = Duration;
            var empty = Clips.Count == 0;
            return AsyncOperation.WithProgress<TranscodeFailureReason, double>(async (cancel, progress) =>
            {
                if (empty) return TranscodeFailureReason.InvalidProfile;
                // Progress comes from a fixed loop of eleven reports, 0 to 100 in steps of 10 with
                // 5 ms waits, not from encoding work.
                for (var p = 0; p <= 100; p += 10)
                {
                    cancel.ThrowIfCancellationRequested();
                    if (progress != null) progress.Report(p);
                    await Task.Delay(5, cancel);
                }
                // The trimming preference and encoding profile are ignored, and the file holds
                // only an MP4 header with the composition's duration, not the encoded media the
                // platform class writes.
                using (var stream = File.Create(destination.Path))
                    MediaFileHeaders.WriteMp4(stream, duration);
                return TranscodeFailureReason.None;
            });
        }

        sealed class ClipList : Collection<MediaClip>
        {
            readonly MediaComposition _owner;

            public ClipList(MediaComposition owner)
            {
                _owner = owner;
            }

            protected override void InsertItem(int index, MediaClip item)
            {
                item.Owner = _owner;
                base.InsertItem(index, item);
            }

            protected override void SetItem(int index, MediaClip item)
            {
                item.Owner = _owner;
                base.SetItem(index, item);
            }

            protected override void RemoveItem(int index)
            {
                if (this[index].Owner == _owner) this[index].Owner = null;
                base.RemoveItem(index);
            }
        }

        sealed class Saved
        {
            public List<SavedItem> Clips { get; set; }
            public List<SavedItem> Tracks { get; set; }
        }

        sealed class SavedItem
        {
            public string Kind { get; set; }
            public string Path { get; set; }
            public byte[] Color { get; set; }
            public long Original { get; set; }
            public long Delay { get; set; }
            public long TrimStart { get; set; }
            public long TrimEnd { get; set; }
            public double Volume { get; set; }
            public Dictionary<string, string> UserData { get; set; }
            public List<SavedEffect> Effects { get; set; }
        }

        sealed class SavedEffect
        {
            public string Id { get; set; }
            public Dictionary<string, string> Properties { get; set; }
        }
    }
}
