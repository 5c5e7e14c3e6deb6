using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dalnolia.AppService;
using Dalnolia.Phone.App.Resources;
using Dalnolia.Phone.App.ViewModels.Editing;
using Dalnolia.Phone.App.Views;
using Dalnolia.Phone.App.Views.Editing;
using Dalnolia.Phone.AppService;
using Dalnolia.Phone.Common.Storage;
using Windows.ApplicationModel.Store;
using Windows.Media.Editing;
using Windows.Media.MediaProperties;
using Windows.Phone.UI.Input;
using Windows.Storage;
using Windows.Storage.AccessCache;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace Dalnolia.Tests
{
    /// <summary>Publishing a project from its storyboard.</summary>
    public class PublishTests : PhoneTest
    {
        static PublishViewModel OpenPublish(StoryboardViewModel storyboard)
        {
            Application.RunOnUIThread(storyboard.Publish);
            return (PublishViewModel)Phone.Page<PublishView>().DataContext;
        }

        static string Output()
        {
            return Path.Combine(KnownFolders.PicturesLibrary.Path, AppResources.DefaultVideoFolderName, AppResources.PublishedFolderName, "Beach.mp4");
        }

        [Fact]
        public void AShortProjectIsPublishedListedPlayedAndShared()
        {
            var vm = OpenPublish(Phone.NewProject(Root, "Beach", 5));
            var printed = Phone.Printed(() =>
            {
                Application.RunOnUIThread(vm.Save);
                Application.RunOnUIThread(() => { vm.Play(); vm.Share(); });
            });

            Assert.Equal("Completed", VisualStateManager.GetCurrentState(Phone.Page<PublishView>()));
            Assert.Equal(TimeSpan.FromSeconds(5), MediaFileHeaders.ReadDuration(Output()));
            var video = Assert.Single(new PublishedVideosService(new JsonStorageService()).GetAllAsync().Result);
            Assert.Equal(Output(), video.Path);
            Assert.True(new FileInfo(Path.Combine(ApplicationData.Current.LocalFolder.Path, "thumbnails", video.ThumbnailFilename)).Length > 0);
            Assert.Contains("Launcher: open file " + Output(), printed);
            Assert.Contains("Share: Beach - " + AppResources.PublishShareDescription + " [" + Output() + "]", printed);
        }

        [Fact]
        public void AnUnpaidPublishOver30SecondsOffersThePurchaseAndIsTrimmed()
        {
            var storyboard = Phone.NewProject(Root, "Beach", 20, 20);
            Phone.Answer<MessageDialogView>(storyboard.Publish, d => Phone.Click(d, "Confirm"));

            Application.RunOnUIThread(((PublishViewModel)Phone.Page<PublishView>().DataContext).Save);

            Assert.Equal(StoreService.LengthRestriction, MediaFileHeaders.ReadDuration(Output()));
        }

        [Fact]
        public void TheUnlimitedLengthLicencePublishesInFull()
        {
            CurrentApp.SetProductLicenseActive("UnlimitedLength", true);
            try
            {
                var vm = OpenPublish(Phone.NewProject(Root, "Beach", 20, 20));
                Application.RunOnUIThread(vm.Save);
            }
            finally
            {
                CurrentApp.SetProductLicenseActive("UnlimitedLength", false);
            }

            Assert.Equal(TimeSpan.FromSeconds(40), MediaFileHeaders.ReadDuration(Output()));
        }

        [Fact]
        public void SettingsKeepTheQualityAndANewPickReplacesTheFolder()
        {
            var vm = OpenPublish(Phone.NewProject(Root, "Beach", 5));
            var folders = new[] { "First", "Second" }.Select(n => Directory.CreateDirectory(Path.Combine(Root, n)).FullName).ToArray();
            var tokens = new List<string>();
            PublishSettingsViewModel quality = null;
            Application.RunOnUIThread(async () =>
            {
                var settings = await Phone.Next<PublishSettingsView>(vm.Settings);
                foreach (var folder in folders)
                {
                    Environment.SetEnvironmentVariable("DALNOLIA_PHONE_PICK", folder);
                    var shown = settings;
                    settings = await Phone.Next<PublishSettingsView>(() => { Phone.Click(shown, "Change"); Phone.Click(shown, "Dismiss"); });
                    tokens.Add(new SettingsService().PublishFolderToken);
                }
                quality = (PublishSettingsViewModel)settings.DataContext;
                quality.SelectedOutputQuality = quality.OutputQualities.Single(q => q.Value == VideoEncodingQuality.Vga);
                Phone.Click(settings, "Dismiss");
            });

            Application.RunOnUIThread(vm.Save);

            Assert.False(StorageApplicationPermissions.FutureAccessList.ContainsItem(tokens[0]));
            Assert.Equal(Path.GetFileName(folders[1]), quality.SaveLocationDescription);
            Assert.Equal(VideoEncodingQuality.Vga, new SettingsService().OutputQuality);
            Assert.True(File.Exists(Path.Combine(folders[1], "Beach.mp4")));
        }

        [Fact]
        public void GoingBackWhileEncodingCancelsThePublish()
        {
            var vm = OpenPublish(Phone.NewProject(Root, "Beach", 5));
            Application.RunOnUIThread(() =>
            {
                vm.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == "Progress" && vm.IsActive)
                        HardwareButtons.PressBack();
                };
                vm.Save();
            });

            Assert.IsType<StoryboardView>(Phone.Page<Page>());
            Assert.Empty(new PublishedVideosService(new JsonStorageService()).GetAllAsync().Result);
        }
    }
}
