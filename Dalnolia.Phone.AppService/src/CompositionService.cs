/*
 * Builds and tears down Windows.Media.Editing clips, background audio tracks and published-video
 * files for projects, tagging each object with string entries in its UserData. Each Prepare method
 * that reads a user file registers it in the FutureAccessList, stores the returned token in
 * UserData and adds it to the project. The Cleanup methods take the token off its owner and then
 * drop it from the FutureAccessList only when no project or published video still uses it.
 * PrepareComposition works on a clone, looping background audio before trimming to a length.
 */
using WelneVio;
using Dalnolia.AppService;
using Dalnolia.Common;
using Dalnolia.Common.Extensions;
using Dalnolia.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Windows.Media.Editing;
using Windows.Storage;
using Windows.Storage.AccessCache;
using Windows.UI;

namespace Dalnolia.Phone.AppService
{
    public class CompositionService
    {
        /// <summary>
        /// Values stored under UserDataKeys.Type; IsTitleClip compares against Title. Background
        /// audio tracks get no Type entry.
        /// </summary>
        public static class MediaClipTypes
        {
            public const string Video = "Video";
            public const string Title = "Title";
            public const string Image = "Image";
        }

        /// <summary>
        /// UserData holds only strings, so numbers, indices and ids are written as
        /// invariant-culture text under these keys.
        /// </summary>
        public static class UserDataKeys
        {
            public const string Type = "Type";
            public const string Filename = "Filename";
            public const string PermissionToken = "PermissionToken";
            public const string Text = "Text";
            public const string Background = "Background";
            public const string SelectedEffect = "SelectedEffect";
            public const string IsLooped = "IsLooped";
            public const string Font = "Font";
            public const string Foreground = "Foreground";
            public const string Size = "Size";
        }

        /// <summary>
        /// Seconds. Image and title clips are created this long and then trimmed from the end down
        /// to DefaultLengths, leaving 20 - 5 = 15s of trimmed time that can be reduced again.
        /// </summary>
        public static class MaxLengths
        {
            public const double Image = 20;
            public const double Title = 20;
        }

        public static class DefaultLengths
        {
            public const double Image = 5;
            public const double Title = 5;
        }

        private readonly ProjectsService _projectsService;
        private readonly PublishedVideosService _publishedVideosService;
        private readonly ColorsService _colorsService;
        private readonly TitlesService _titlesService;
        private readonly TilesService _tilesService;
        private readonly EffectsService _effectsService;
        private readonly FontsService _fontsService;

        public CompositionService(
            ProjectsService projectsService,
            PublishedVideosService publishedVideosService,
            ColorsService colorsService,
            TitlesService titlesService,
            TilesService tilesService,
            EffectsService effectsService,
            FontsService fontsService)
        {
            _projectsService = projectsService;
            _publishedVideosService = publishedVideosService;
            _colorsService = colorsService;
            _titlesService = titlesService;
            _tilesService = tilesService;
            _effectsService = effectsService;
            _fontsService = fontsService;
        }

        /// <summary>
        /// Background audio is looped against the untrimmed composition, then clips are trimmed; a
        /// null length skips trimming.
        /// </summary>
        public MediaComposition PrepareComposition(MediaComposition composition, TimeSpan? length)
        {
            var clone = composition.Clone();

            LoopBackgroundAudio(clone);
            TrimToLength(clone, length);

            return clone;
        }

        [SuppressMessage("ReSharper", "ImplicitlyCapturedClosure")]
        private static void TrimToLength(MediaComposition composition, TimeSpan? length)
        {
            if (length == null)
            {
                return;
            }

            // Clips starting at or after the length are dropped whole: with a 10s length, a clip
            // starting at 10s goes. ToList copies the matches first so Clips is not changed while
            // it is being enumerated.
            var removeClips = composition.Clips.Where(c => c.StartTimeInComposition >= length).ToList();
            removeClips.ForEach(c => composition.Clips.Remove(c));

            // Last throws InvalidOperationException when no clips remain, such as for an empty
            // composition or a zero length.
            var last = composition.Clips.Last();
            // How far the last clip overshoots the target length. For a clip ending at 12s with a
            // 10s length, diff is 2s and 2s more is trimmed from its end. A clip that ends within the
            // length is left as it is.
            var diff = last.EndTimeInComposition - length.Value;
            if (last.TrimmedDuration - diff <= TimeSpan.Zero)
            {
                composition.Clips.Remove(last);
            }
            else if (diff > TimeSpan.Zero)
            {
                last.TrimTimeFromEnd = last.TrimTimeFromEnd + diff;
            }
        }

        private static void LoopBackgroundAudio(MediaComposition composition)
        {
            if (!composition.BackgroundAudioTracks.Any())
            {
                return;
            }

            var first = composition.BackgroundAudioTracks[0];
            // Only the first track is checked, and only an IsLooped value that Convert.ToBoolean
            // reads as true, such as "True", turns looping on; a non-boolean string throws
            // FormatException.
            if (!first.UserData.ContainsKey(UserDataKeys.IsLooped) || !Convert.ToBoolean(first.UserData[UserDataKeys.IsLooped]))
            {
                return;
            }

            // Copies are laid back to back from the first track's trimmed duration, regardless of
            // its own Delay: a 30s track in a 70s composition gets copies delayed 30s and 60s, the
            // last one running past the end.
            var offset = first.TrimmedDuration;
            while (offset < composition.Duration)
            {
                var track = first.Clone();
                track.Delay = offset;
                composition.BackgroundAudioTracks.Add(track);
                offset += track.TrimmedDuration;
            }
        }

        /// <summary>
        /// Any exception, including one from FutureAccessList.Add, is reported through
        /// AnalyticClient.Error and turns into a null result that callers must check.
        /// </summary>
        public async Task<MediaClip> PrepareMediaClipForProjectAsync(Project project, StorageFile file, Effect effect = null)
        {
            try
            {
                var clip = await MediaClip.CreateFromFileAsync(file);
                var token = StorageApplicationPermissions.FutureAccessList.Add(file);
                clip.UserData.Add(UserDataKeys.PermissionToken, token);
                clip.UserData.Add(UserDataKeys.Filename, file.DisplayName);
                clip.UserData.Add(UserDataKeys.Type, MediaClipTypes.Video);

                project.AddToken(token);

                if (effect != null && !effect.IsNone)
                {
                    // The effect's Id is stored beside the effect definition so the chosen effect
                    // can be read back from UserData later.
                    clip.VideoEffectDefinitions.Add(_effectsService.CreateClipEffect(effect));
                    clip.UserData.Add(UserDataKeys.SelectedEffect, effect.Id.ToString());
                }

                return clip;
            }
            catch (Exception e)
            {
                AnalyticClient.Error("CompositionService.PrepareMediaClipForProjectAsync", e);
                return null;
            }
        }

        /// <summary>
        /// A split clip reuses the token already in its UserData, so the project gets that token
        /// again without any new FutureAccessList entry.
        /// </summary>
        public void PrepareSplitMediaClipForProject(Project project, MediaClip clip)
        {
            if (clip.UserData.ContainsKey(UserDataKeys.PermissionToken))
            {
                var token = clip.UserData[UserDataKeys.PermissionToken];
                project.AddToken(token);
            }
        }

        public async Task<MediaClip> PrepareImageMediaClipForProjectAsync(Project project, StorageFile file, Effect effect = null)
        {
            try
            {
                var clip = await MediaClip.CreateFromImageFileAsync(file, TimeSpan.FromSeconds(MaxLengths.Image));
                var token = StorageApplicationPermissions.FutureAccessList.Add(file);
                // Created 20s long and trimmed by 20 - 5 = 15s from the end, so the clip shows for
                // 5s.
                clip.TrimTimeFromEnd = TimeSpan.FromSeconds(MaxLengths.Image - DefaultLengths.Image);
                clip.UserData.Add(UserDataKeys.PermissionToken, token);
                clip.UserData.Add(UserDataKeys.Filename, file.DisplayName);
                clip.UserData.Add(UserDataKeys.Type, MediaClipTypes.Image);

                project.AddToken(token);

                if (effect != null && !effect.IsNone)
                {
                    clip.VideoEffectDefinitions.Add(_effectsService.CreateClipEffect(effect));
                    clip.UserData.Add(UserDataKeys.SelectedEffect, effect.Id.ToString());
                }

                return clip;
            }
            catch (Exception e)
            {
                AnalyticClient.Error("CompositionService.PrepareImageMediaClipForProjectAsync", e);
                return null;
            }
        }

        /// <summary>
        /// Titles have no user file and no token; the image is generated under filename, which
        /// CleanupMediaClipFromProjectAsync later uses to delete it. Unlike the other Prepare
        /// methods, errors are not caught here.
        /// </summary>
        public async Task<MediaClip> PrepareTitleClipForProjectAsync(
              string filename
            , string text
            , Font font = null
            , double? size = null
            , Color? foreground = null
            , Color? background = null)
        {
            // The lists are materialised for indexing and IndexOf; taking element 0 as the default
            // throws if a list is empty.
            var backgrounds = _colorsService.GetBackgrounds().ToList();
            var foregrounds = _colorsService.GetForegrounds().ToList();

            background = background ?? backgrounds[0];
            foreground = foreground ?? foregrounds[0];
            font = font ?? _fontsService.GetDefault();
            size = size ?? TitlesService.DefaultFontSize;

            var imageFile = await _titlesService.CreateTitleImageAsync(filename, text, font, size.Value, foreground.Value, background.Value);
            var clip = await MediaClip.CreateFromImageFileAsync(imageFile, TimeSpan.FromSeconds(MaxLengths.Title));

            clip.TrimTimeFromEnd = TimeSpan.FromSeconds(MaxLengths.Title - DefaultLengths.Title);
            clip.UserData.Add(UserDataKeys.Type, MediaClipTypes.Title);
            clip.UserData.Add(UserDataKeys.Filename, filename);
            // Colours are stored as list indices, so a colour not in the list is stored as "-1".
            clip.UserData.Add(UserDataKeys.Foreground, foregrounds.IndexOf(foreground.Value).ToString(CultureInfo.InvariantCulture));
            clip.UserData.Add(UserDataKeys.Background, backgrounds.IndexOf(background.Value).ToString(CultureInfo.InvariantCulture));
            clip.UserData.Add(UserDataKeys.Text, text);
            clip.UserData.Add(UserDataKeys.Font, font.Id.ToString(CultureInfo.InvariantCulture));
            // Invariant culture keeps a size such as 12.5 written with a dot in every locale.
            clip.UserData.Add(UserDataKeys.Size, size.Value.ToString(CultureInfo.InvariantCulture));

            return clip;
        }

        /// <summary>
        /// Tracks get a token and filename but no Type, and any failure yields null.
        /// </summary>
        public async Task<BackgroundAudioTrack> PrepareBackgroundAudioTrackForProjectAsync(Project project, StorageFile file)
        {
            try
            {
                var track = await BackgroundAudioTrack.CreateFromFileAsync(file);
                var token = StorageApplicationPermissions.FutureAccessList.Add(file);
                track.UserData.Add(UserDataKeys.PermissionToken, token);
                track.UserData.Add(UserDataKeys.Filename, file.DisplayName);
                project.AddToken(token);

                return track;
            }
            catch (Exception e)
            {
                AnalyticClient.Error("CompositionService.PrepareBackgroundAudioTrackForProjectAsync", e);
                return null;
            }
        }

        public void PreparePublishFile(PublishedVideo publishedVideo, StorageFile file)
        {
            // Any token already on the video is overwritten without being removed from the
            // FutureAccessList.
            publishedVideo.Token = StorageApplicationPermissions.FutureAccessList.Add(file);
        }

        public async Task CleanupMediaClipFromProjectAsync(Project project, MediaClip clip)
        {
            // The token is taken off the project before CleanupTokenAsync checks all projects for
            // remaining use.
            if (clip.UserData.ContainsKey(UserDataKeys.PermissionToken))
            {
                var token = clip.UserData[UserDataKeys.PermissionToken];
                project.RemoveToken(token);
                await CleanupTokenAsync(token);
            }

            // Title clips also lose their generated image; other clips keep their files.
            if (IsTitleClip(clip))
            {
                await _titlesService.DeleteTitleImageAsync(clip.UserData[UserDataKeys.Filename]);
            }
        }

        public Task CleanupBackgroundAudioTrackFromProjectAsync(Project project, BackgroundAudioTrack track)
        {
            // Unlike clip cleanup, this indexer throws KeyNotFoundException when the track has no
            // token.
            var token = track.UserData[UserDataKeys.PermissionToken];
            project.RemoveToken(token);

            return CleanupTokenAsync(token);
        }

        public async Task CleanupPublishedVideoAsync(PublishedVideo publishedVideo)
        {
            // StartNew with an async lambda returns a Task<Task>; Unwrap waits until both deletions
            // finish and passes on their errors. A video whose file is already gone has only its
            // thumbnail left to delete.
            await Task.Factory.StartNew(async () =>
            {
                try
                {
                    var file = await StorageFile.GetFileFromPathAsync(publishedVideo.Path);
                    await file.DeleteAsync();
                }
                catch (FileNotFoundException) { }

                // OpenIfExists on both folder and file means a missing thumbnail is created and
                // then deleted instead of raising an error; PermanentDelete bypasses the recycle
                // bin.
                var folder = await ApplicationData.Current.LocalFolder.CreateFolderAsync("thumbnails", CreationCollisionOption.OpenIfExists);
                var thumb = await folder.CreateFileAsync(publishedVideo.ThumbnailFilename, CreationCollisionOption.OpenIfExists);
                await thumb.DeleteAsync(StorageDeleteOption.PermanentDelete);
            }).Unwrap();

            var token = publishedVideo.Token;
            // The token is cleared on the video before the usage check, and the old value is kept
            // locally to clean up.
            publishedVideo.Token = string.Empty;
            await CleanupTokenAsync(token);
        }

        public Task CleanupProjectAsync(Project project)
        {
            // ToArray forces the lazy Select before ClearTokens runs; otherwise the query would
            // read the already-cleared token list. The tile notification is cleared at the same
            // time as the tokens.
            var tokens = project.Tokens.Select(t => t.Token).ToArray();
            project.ClearTokens();

            return Task.WhenAll(new[]
            {
                CleanupTokenAsync(tokens),
                _tilesService.ClearProjectNotificationAsync(project),
            });
        }

        /// <summary>
        /// Both lists are loaded once for every token in the call. A token still used anywhere,
        /// such as one shared by split clips or a published video, stays in the FutureAccessList;
        /// an empty array still loads both lists.
        /// </summary>
        private async Task CleanupTokenAsync(params string[] tokens)
        {
            var projects = await _projectsService.GetAllAsync();
            var publishedVideos = await _publishedVideosService.GetAllAsync();

            foreach (var token in tokens)
            {
                var stillUsed = projects.Any(p => p.UsesToken(token)) || publishedVideos.Any(p => p.UsesToken(token));
                if (stillUsed)
                {
                    continue;
                }

                StorageApplicationPermissions.FutureAccessList.Remove(token);
            }
        }

        public static bool IsTitleClip(MediaClip clip)
        {
            // Clips without a Type entry, such as background audio or clips made elsewhere, are
            // never treated as titles.
            return clip.UserData.ContainsKey(UserDataKeys.Type) && clip.UserData[UserDataKeys.Type] == MediaClipTypes.Title;
        }
    }
}
