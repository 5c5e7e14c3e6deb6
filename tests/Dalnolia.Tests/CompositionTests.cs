using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dalnolia.AppService;
using Dalnolia.Model;
using Dalnolia.Phone.AppService;
using Dalnolia.Phone.Common.Storage;
using Windows.Media.Editing;
using Windows.Storage;
using Windows.Storage.AccessCache;
using Xunit;
using Keys = Dalnolia.Phone.AppService.CompositionService.UserDataKeys;

namespace Dalnolia.Tests
{
    public class CompositionTests : PhoneTest
    {
        readonly ProjectsService _projects;
        readonly PublishedVideosService _videos;
        readonly CompositionService _service;
        readonly ResourceService _resources = new ResourceService();

        public CompositionTests()
        {
            var storage = new JsonStorageService();
            _projects = new ProjectsService(storage);
            _videos = new PublishedVideosService(storage);
            _service = new CompositionService(_projects, _videos, new ColorsService(), new TitlesService(), new TilesService(),
                new EffectsService(_resources), new FontsService(_resources));
        }

        /// <summary>The file the writer made in the local folder.</summary>
        static StorageFile Local(string name, Func<string, string> write)
        {
            // The writer returns the path it wrote, which is then opened as a StorageFile.
            return StorageFile.GetFileFromPathAsync(write(Path.Combine(ApplicationData.Current.LocalFolder.Path, name))).AsTask().Result;
        }

        static StorageFile Video(string name, double seconds)
        {
            return Local(name, path => Phone.Video(path, seconds));
        }

        async Task<MediaComposition> ThreeClipsAsync()
        {
            var composition = new MediaComposition();
            for (var i = 0; i < 3; i++)
                composition.Clips.Add(await MediaClip.CreateFromFileAsync(Video("v" + i + ".mp4", 10)));
            return composition;
        }

        [Fact]
        public async Task PrepareCompositionDropsClipsPastTheLengthAndTrimsTheLast()
        {
            var composition = await ThreeClipsAsync();

            // At 15 s the first clip stays whole, the second loses 5 s from its end and the third
            // is dropped.
            var prepared = _service.PrepareComposition(composition, TimeSpan.FromSeconds(15));

            Assert.Equal(2, prepared.Clips.Count);
            Assert.Equal(TimeSpan.FromSeconds(5), prepared.Clips[1].TrimTimeFromEnd);
            Assert.Equal(TimeSpan.FromSeconds(15), prepared.Duration);
            // The composition passed in is left at its full 30 s.
            Assert.Equal(TimeSpan.FromSeconds(30), composition.Duration);
            // A length past the composition trims nothing.
            Assert.Equal(TimeSpan.FromSeconds(30), _service.PrepareComposition(composition, TimeSpan.FromSeconds(40)).Duration);
        }

        [Fact]
        public async Task PrepareCompositionLoopsTheFirstTrackOnlyWhenFlagged()
        {
            var composition = await ThreeClipsAsync();
            composition.BackgroundAudioTracks.Add(await BackgroundAudioTrack.CreateFromFileAsync(Local("a.wav", path => Phone.Wav(path, 12))));

            // Not flagged as looped: the one track is kept as it is.
            Assert.Single(_service.PrepareComposition(composition, null).BackgroundAudioTracks);

            composition.BackgroundAudioTracks[0].UserData[Keys.IsLooped] = "True";
            var tracks = _service.PrepareComposition(composition, null).BackgroundAudioTracks;
            // A 12 s track looped over 30 s starts at 0, 12 and 24 s.
            Assert.Equal(new[] { 0d, 12, 24 }, tracks.Select(t => t.Delay.TotalSeconds));
        }

        [Fact]
        public async Task CleaningAClipFreesItsTokenOnlyWhenNothingElseUsesIt()
        {
            var project = new Project("p");
            var clip = await _service.PrepareMediaClipForProjectAsync(project, Video("clip.mp4", 10));
            var token = clip.UserData[Keys.PermissionToken];
            var other = await _projects.CreateAsync("other");
            other.AddToken(token);
            await _projects.SaveAsync();

            await _service.CleanupMediaClipFromProjectAsync(project, clip);
            // The other project still holds the token, so cleanup keeps it.
            Assert.True(StorageApplicationPermissions.FutureAccessList.ContainsItem(token));

            other.RemoveToken(token);
            await _projects.SaveAsync();
            // Now only this project holds the token, so cleanup frees it.
            project.AddToken(token);
            await _service.CleanupMediaClipFromProjectAsync(project, clip);
            Assert.False(StorageApplicationPermissions.FutureAccessList.ContainsItem(token));
        }

        [Fact]
        public async Task ACompositionWithAMissingSourceLoadsAsNull()
        {
            var project = new Project("p");
            await project.SaveCompositionAsync(await ThreeClipsAsync());

            // v2.mp4 is the third clip's source.
            File.Delete(Path.Combine(ApplicationData.Current.LocalFolder.Path, "v2.mp4"));
            Assert.Null(await project.LoadCompositionAsync());
        }

        [Fact]
        public async Task ThumbnailPointSkipsTitleClips()
        {
            var composition = await ThreeClipsAsync();
            composition.Clips[0].UserData[Keys.Type] = CompositionService.MediaClipTypes.Title;

            // The first clip is a title, so the point falls at the start of the second clip, 10 s
            // in.
            Assert.Equal(TimeSpan.FromSeconds(10), composition.GetThumbnailPoint());
        }

        [Fact]
        public void NothingIsPublishedBeforeTheStoreIsInitialised()
        {
            Assert.False(new StoreService(_resources, new AnalyticsService()).CanPublish(TimeSpan.FromSeconds(1)));
        }
    }
}
