using System;
using System.IO;
using System.Threading.Tasks;
using Dalnolia.AppService;
using Dalnolia.Model;
using Dalnolia.Phone.AppService;
using Dalnolia.Phone.Common.Storage;
using Windows.ApplicationModel.Activation;
using Windows.Foundation.Collections;
using Windows.Media.MediaProperties;
using Windows.Storage;
using Windows.Storage.Pickers;
using Xunit;

namespace Dalnolia.Tests
{
    public class StorageTests : PhoneTest
    {
        [Fact]
        public async Task ProjectsPersistAcrossServicesAndDelete()
        {
            var project = await new ProjectsService(new JsonStorageService()).CreateAsync("Holiday");
            Assert.True(File.Exists(Path.Combine(Root, "Local", "projects.json")));

            var reread = new ProjectsService(new JsonStorageService());
            var found = await reread.GetProjectAsync(project.Id);
            Assert.Equal("Holiday", found.Name);
            Assert.Null(await reread.GetProjectAsync(Guid.NewGuid()));

            await reread.DeleteAsync(found);
            Assert.Null(await new ProjectsService(new JsonStorageService()).GetProjectAsync(project.Id));
        }

        [Fact]
        public void SettingsKeepLocalAndRoamingApartWithDefaults()
        {
            var settings = new SettingsService();
            Assert.False(settings.ShownToolTips);
            Assert.Equal(HelperServices.IsLowMemory ? VideoEncodingQuality.Wvga : VideoEncodingQuality.Auto, settings.OutputQuality);

            settings.ShownToolTips = true;
            settings.OutputQuality = VideoEncodingQuality.Vga;
            settings.PublishFolderToken = "token";

            var reread = new SettingsService();
            Assert.True(reread.ShownToolTips);
            Assert.Equal(VideoEncodingQuality.Vga, reread.OutputQuality);
            Assert.Equal("token", reread.PublishFolderToken);
            Assert.True(Directory.Exists(Path.Combine(Root, "Settings", "Roaming", "Dalnolia")));
            Assert.DoesNotContain("ShownToolTips", File.ReadAllText(Path.Combine(Root, "Settings", "Local", "Dalnolia", "values.json")));
        }

        [Fact]
        public void ResourceServiceReadsShippedStrings()
        {
            Assert.Equal("cross fade", new ResourceService().GetResource("TransitionCrossFade"));
            Assert.Equal("cross fade", new TransitionsService(new ResourceService()).GetTransition((int)TransitionType.CrossFade).Name);
        }

        [Fact]
        public async Task PickerHandsHostFilesToTheMatchingRequest()
        {
            var video = Path.Combine(Root, "a.mp4");
            File.WriteAllBytes(video, new byte[1]);
            File.WriteAllBytes(Path.Combine(Root, "b.txt"), new byte[1]);
            Environment.SetEnvironmentVariable("DALNOLIA_PHONE_PICK", video + ";" + Path.Combine(Root, "b.txt"));

            var pickers = new PickerService();
            pickers.ShowMediaPicker("NewProject", "add", 2);
            var args = (IFileOpenPickerContinuationEventArgs)PickerHost.TakePending();

            Assert.Equal("a.mp4", Assert.Single(args.Files).Name);
            Assert.True(pickers.IsVideoFile(args.Files[0]));
            Assert.False(pickers.IsVideoFile(await StorageFile.GetFileFromPathAsync(Path.Combine(Root, "b.txt"))));
            Assert.True(pickers.ShouldAcceptMessage(args.ContinuationData, "NewProject"));
            Assert.False(pickers.ShouldAcceptMessage(args.ContinuationData, "AudioTimeline"));
            Assert.False(pickers.ShouldAcceptMessage(new ValueSet(), "NewProject"));
        }
    }
}
