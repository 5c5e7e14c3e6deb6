/*
 * Drives publishing through the phone's pages. Each test builds a project named Beach with
 * Phone.NewProject, taps the storyboard's Publish and then the publish page's Save. It then checks
 * the MP4 that was written, the list kept by PublishedVideosService, and the lines captured by
 * Phone.Printed. A restarted hub's videos tab then plays, renames, shares and deletes what was
 * published. Other tests vary the licence, the output folder and quality, and taps or Back during
 * encoding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dalnolia.AppService;
using Dalnolia.Phone.App.Extensions;
using Dalnolia.Phone.App.Resources;
using Dalnolia.Phone.App.ViewModels;
using Dalnolia.Phone.App.ViewModels.Projects;
using Dalnolia.Phone.App.ViewModels.Editing;
using Dalnolia.Phone.App.Views;
using Dalnolia.Phone.App.Views.Editing;
using Dalnolia.Phone.App.Views.Projects;
using Dalnolia.Phone.AppService;
using Dalnolia.Phone.Common.Storage;
using Windows.ApplicationModel.Store;
using Windows.Media.Editing;
using Windows.Media.MediaProperties;
using Windows.Phone.UI.Input;
using Windows.Storage;
using Windows.Storage.AccessCache;
using Windows.UI.Input;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace Dalnolia.Tests
{
    /// <summary>Publishing a project from its storyboard.</summary>
    public class PublishTests : PhoneTest
    {
        /// <summary>Makes a project of videos of the given lengths in seconds and opens its publish page.</summary>
        PublishView OpenPublish(params double[] seconds)
        {
            // NewProject leaves the storyboard on screen, so its Publish button can be clicked at
            // once. A project over the length limit brings up a dialog first, as the trim test
            // shows.
            Phone.NewProject(Root, "Beach", seconds);
            Application.RunOnUIThread(() => Phone.Click(Phone.Page<StoryboardView>(), "Publish"));
            return Phone.Page<PublishView>();
        }

        /// <summary>
        /// The tests read Output() and the saved list right after this call, so each one depends on
        /// the encoding having finished when it returns.
        /// </summary>
        static void Publish() => Application.RunOnUIThread(() => Phone.Click(Phone.Page<PublishView>(), "Save"));

        static string Output()
        {
            // The file takes the project's name, so every test here finds Beach.mp4 in the default
            // published folder under the Pictures library. Only the settings test, which picks its
            // own folder, looks elsewhere.
            return Path.Combine(KnownFolders.PicturesLibrary.Path, AppResources.DefaultVideoFolderName, AppResources.PublishedFolderName, "Beach.mp4");
        }

        [Fact]
        public void AShortProjectIsPublishedListedPlayedAndShared()
        {
            var view = OpenPublish(5);
            var printed = Phone.Printed(() =>
            {
                // Play is not offered before the video is published.
                Application.RunOnUIThread(() => Phone.Click(view, "Play"));
                Publish();
                Application.RunOnUIThread(() => { Phone.Click(view, "Play"); Phone.Click(view, "Share"); });
            });

            // Neither the Play tapped before publishing nor the later steps may bring up a message
            // dialog.
            Assert.DoesNotContain("MessageDialog", printed);

            // A 5 s project is under the 30 s limit that the trim test's name gives, so the output
            // keeps its full length.
            Assert.Equal(TimeSpan.FromSeconds(5), MediaFileHeaders.ReadDuration(Output()));
            var video = Assert.Single(new PublishedVideosService(new JsonStorageService()).GetAllAsync().Result);
            Assert.Equal(Output(), video.Path);
            Assert.True(new FileInfo(Path.Combine(ApplicationData.Current.LocalFolder.Path, "thumbnails", video.ThumbnailFilename)).Length > 0);
            Assert.Contains("Launcher: open file " + Output(), printed);
            Assert.Contains("Share: Beach - " + AppResources.PublishShareDescription + " [" + Output() + "]", printed);
        }

        [Fact]
        public void APublishedVideoIsPlayedRenamedSharedAndDeletedFromTheList()
        {
            OpenPublish(5);
            Publish();
            // Starting again builds a fresh hub. Its section 2 lists published videos, and the one
            // from Publish must be its only item.
            var videos = (VideosViewModel)((HubViewModel)Phone.Start().DataContext).Sections[2];
            var item = videos.Videos.Single();
            var row = (FrameworkElement)item.GetView();
            object saveLabel = null;
            var printed = Phone.Printed(() =>
            {
                // Each row action first holds the row, then clicks the named button on it. Answer
                // waits for the name dialog before filling it in.
                Phone.Answer<VideoNameDialogView>(() => { row.PerformHold(HoldingState.Started); Phone.Click(row, "Edit"); }, d =>
                {
                    saveLabel = ((Button)d.FindName("Save")).Content;
                    ((TextBox)d.FindName("EnteredName")).Text = "Sunny beach";
                    Phone.Click(d, "Save");
                });
                Application.RunOnUIThread(() =>
                {
                    ((ListView)((FrameworkElement)videos.GetView()).FindName("Videos")).PerformItemClick(item);
                    row.PerformHold(HoldingState.Started);
                    Phone.Click(row, "Share");
                });
            });
            Assert.Equal("ok", saveLabel);
            Assert.Equal("Sunny beach", ((TextBlock)row.FindName("Video_Name")).Text);
            Assert.Contains("Launcher: open file " + Output(), printed);
            Assert.Contains("Share: Sunny beach", printed);

            // Delete asks first. After Confirm, the item, the file and the saved record must all
            // be gone.
            Phone.Answer<MessageDialogView>(() => { row.PerformHold(HoldingState.Started); Phone.Click(row, "Delete"); }, d => Phone.Click(d, "Confirm"));
            Assert.Empty(videos.Videos);
            Assert.False(File.Exists(Output()));
            Assert.Empty(new PublishedVideosService(new JsonStorageService()).GetAllAsync().Result);
        }

        [Fact]
        public void APublishedVideoWhoseFileIsGoneIsDeletedFromTheList()
        {
            OpenPublish(5);
            Publish();
            // The file is removed without the app's knowledge, so the restarted list still holds
            // its saved record.
            File.Delete(Output());
            var videos = (VideosViewModel)((HubViewModel)Phone.Start().DataContext).Sections[2];
            var row = (FrameworkElement)videos.Videos.Single().GetView();

            // Deleting a row whose file is missing must still remove it, without any message
            // dialog.
            var printed = Phone.Printed(() => Phone.Answer<MessageDialogView>(() => { row.PerformHold(HoldingState.Started); Phone.Click(row, "Delete"); }, d => Phone.Click(d, "Confirm")));
            Assert.DoesNotContain("MessageDialog", printed);
            Assert.Empty(videos.Videos);
        }

        [Fact]
        public void AnUnpaidPublishOver30SecondsOffersThePurchaseAndIsTrimmed()
        {
            // Two 20 s clips make 40 s, over the 30 s the test's name gives, so Publish brings up
            // a dialog before the publish page. Confirm goes on to that page.
            Phone.NewProject(Root, "Beach", 20, 20);
            Phone.Answer<MessageDialogView>(() => Phone.Click(Phone.Page<StoryboardView>(), "Publish"), d => Phone.Click(d, "Confirm"));

            Publish();

            // With no UnlimitedLength licence active, the 40 s are cut to
            // StoreService.LengthRestriction.
            Assert.Equal(StoreService.LengthRestriction, MediaFileHeaders.ReadDuration(Output()));
        }

        [Fact]
        public void TheUnlimitedLengthLicencePublishesInFull()
        {
            // The licence is switched on before the project is built and switched off in finally,
            // so no other test sees it.
            CurrentApp.SetProductLicenseActive("UnlimitedLength", true);
            try
            {
                OpenPublish(20, 20);
                Publish();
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
            var view = OpenPublish(5);
            var folders = new[] { "First", "Second" }.Select(n => Directory.CreateDirectory(Path.Combine(Root, n)).FullName).ToArray();
            var tokens = new List<string>();
            PublishSettingsViewModel quality = null;
            Application.RunOnUIThread(async () =>
            {
                var settings = await Phone.Next<PublishSettingsView>(() => Phone.Click(view, "Settings"));
                foreach (var folder in folders)
                {
                    Environment.SetEnvironmentVariable("DALNOLIA_PHONE_PICK", folder);
                    var shown = settings;
                    // shown keeps the dialog whose buttons are clicked. settings is replaced by
                    // the new settings view that Next waits for after Change and Dismiss.
                    settings = await Phone.Next<PublishSettingsView>(() => { Phone.Click(shown, "Change"); Phone.Click(shown, "Dismiss"); });
                    // The token saved after each pick is kept, so the first one can be checked
                    // after the second pick has replaced it.
                    tokens.Add(new SettingsService().PublishFolderToken);
                }
                quality = (PublishSettingsViewModel)settings.DataContext;
                var qualities = (ListView)settings.FindName("OutputQualities");
                qualities.SelectedItem = ((IEnumerable<EnumDescription<VideoEncodingQuality>>)qualities.ItemsSource).Single(q => q.Value == VideoEncodingQuality.Vga);
                Phone.Click(settings, "Dismiss");
            });

            Publish();

            // Replacing the folder drops the first folder's token from the future access list, and
            // Publish writes into the second folder.
            Assert.False(StorageApplicationPermissions.FutureAccessList.ContainsItem(tokens[0]));
            Assert.Equal(Path.GetFileName(folders[1]), quality.SaveLocationDescription);
            Assert.Equal(VideoEncodingQuality.Vga, new SettingsService().OutputQuality);
            Assert.True(File.Exists(Path.Combine(folders[1], "Beach.mp4")));
        }

        [Fact]
        public void PublishCannotBeTappedAgainWhileEncoding()
        {
            var view = OpenPublish(5);
            var tapped = false;
            Application.RunOnUIThread(() =>
            {
                ((PublishViewModel)view.DataContext).PropertyChanged += (s, e) =>
                {
                    // tapped makes the second Save happen only once, at the first Progress change,
                    // while the encoding runs.
                    if (e.PropertyName == "Progress" && !tapped)
                    {
                        tapped = true;
                        Phone.Click(view, "Save");
                    }
                };
                Phone.Click(view, "Save");
            });

            Assert.True(tapped);
            // The extra tap must not start a second publish, so only one video is saved.
            Assert.Single(new PublishedVideosService(new JsonStorageService()).GetAllAsync().Result);
        }

        [Fact]
        public void GoingBackWhileEncodingCancelsThePublish()
        {
            var view = OpenPublish(5);
            var vm = (PublishViewModel)view.DataContext;
            Application.RunOnUIThread(() =>
            {
                vm.PropertyChanged += (s, e) =>
                {
                    // Back is pressed only while the page is still active; once the page has left,
                    // later Progress changes do nothing.
                    if (e.PropertyName == "Progress" && vm.IsActive)
                        HardwareButtons.PressBack();
                };
                Phone.Click(view, "Save");
            });

            Assert.IsType<StoryboardView>(Phone.Page<Page>());
            Assert.Empty(new PublishedVideosService(new JsonStorageService()).GetAllAsync().Result);
        }
    }
}
