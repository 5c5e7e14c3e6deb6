/*
 * Runs the app the way the phone starts it and acts as a user on its views. Each test starts with
 * Phone.Start and drives the UI through named controls, dialogs and hardware buttons, mostly
 * inside Application.RunOnUIThread. Phone.Answer<T> runs an action that opens a dialog of type T
 * and hands that dialog to a second delegate. The assertions read view state, view models, printed
 * output and the projects stored on disk.
 */
using System;
using System.IO;
using System.Linq;
using Dalnolia.AppService;
using Dalnolia.Phone.App.Resources;
using Dalnolia.Phone.App.ViewModels;
using Dalnolia.Phone.App.ViewModels.Projects;
using Dalnolia.Phone.App.ViewModels.Editing;
using Dalnolia.Phone.App.Views;
using Dalnolia.Phone.App.Views.Editing;
using Dalnolia.Phone.App.Views.Projects;
using Dalnolia.Phone.App.Views.Settings;
using Dalnolia.Phone.AppService;
using Dalnolia.Phone.Common.Storage;
using Windows.ApplicationModel.Store;
using Windows.Phone.UI.Input;
using Windows.Foundation;
using Windows.UI.Input;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Xunit;

namespace Dalnolia.Tests
{
    /// <summary>The app as the phone starts it; the user acts through the views' named controls.</summary>
    public class AppTests : PhoneTest
    {
        [Fact]
        public void StartBuildsTheContainerAndShowsTheHub()
        {
            var hub = Phone.Start();
            var vm = Assert.IsType<HubViewModel>(hub.DataContext);
            // The hub's view model and every one of its sections must be activated once the hub is
            // shown.
            Assert.True(vm.IsActive);
            // The loaded page hides the phone's status bar.
            Assert.False(StatusBar.GetForCurrentView().IsVisible);
            Assert.IsType<NewProjectView>(vm.Sections[0].GetView());
            Assert.True(vm.Sections.All(s => s.IsActive));
            // The projects and videos sections show their names above them; the new-project section has no header.
            var sections = (ItemsControl)hub.FindName("Sections");
            // Section 0's item container holds the section view directly, with no header around
            // it.
            Assert.Same(Phone.Section(hub, 0), ((ContentControl)sections.ContentFromItem(vm.Sections[0])).Content);
            foreach (var index in new[] { 1, 2 })
            {
                // Sections 1 and 2 are held in a panel: a header TextBlock first, then a
                // ContentControl with the section view. So index 1 maps to "projects" and index 2
                // to "videos".
                var rows = Assert.IsAssignableFrom<Panel>(sections.ContentFromItem(vm.Sections[index])).Children;
                Assert.Equal(new[] { "projects", "videos" }[index - 1], Assert.IsType<TextBlock>(rows[0]).Text);
                Assert.Same(Phone.Section(hub, index), ((ContentControl)rows[1]).Content);
            }
        }

        [Fact]
        public void BlankProjectGetsTheEnteredNameAndATitleClip()
        {
            var hub = Phone.Start();
            // The projects section's Grid holds exactly one TextBlock, the message that no
            // projects exist.
            var emptyText = ((Grid)((UserControl)Phone.Section(hub, 1)).Content).Children.OfType<TextBlock>().Single();
            Assert.Equal(Visibility.Visible, emptyText.Visibility);
            Phone.Answer<ProjectNameDialogView>(() => Phone.Click(hub, "NewBlankProject"), d => Phone.EnterName(d, "Holiday"));
            var project = Assert.Single(Phone.SavedProjects());
            Assert.Equal("Holiday", project.Name);
            // A project started blank is saved with one clip already in its composition.
            Assert.Single(project.LoadCompositionAsync().Result.Clips);
            // Back on the hub, the projects page lists it and no longer says there are none.
            Application.RunOnUIThread(() => HardwareButtons.PressBack());
            // The current HubView is looked up again after the back press, not taken from the
            // earlier hub variable.
            var projects = (UserControl)Phone.Section(Phone.Page<HubView>(), 1);
            Assert.Equal(Visibility.Collapsed, ((Grid)projects.Content).Children.OfType<TextBlock>().Single().Visibility);
            Assert.Equal(Visibility.Collapsed, ((UIElement)projects.FindName("GetStarted")).Visibility);
        }

        [Fact]
        public void AnEmptyNameCannotBeSaved()
        {
            var hub = Phone.Start();
            // Each flag starts at the opposite of what is asserted, so a delegate that never ran
            // fails the test.
            var canSave = true;
            var openUnderBar = false;
            ProjectNameDialogView dialog = null;
            Phone.Answer<ProjectNameDialogView>(() => Phone.Click(hub, "NewBlankProject"), d =>
            {
                var save = (Button)d.FindName("Save");
                canSave = save.IsEnabled;
                // Clicking the disabled Save button must leave the dialog open.
                save.PerformClick();
                // The app bar is hidden while the dialog is open: its buttons can't be tapped.
                Phone.Click(hub, "ViewDisplayInfo");
                openUnderBar = ((Popup)d.Parent).IsOpen;
                // Tapping outside the dialog cancels it.
                ((UIElement)d.FindName("BackgroundRoot")).PerformTap(new Point());
                dialog = d;
            });
            Assert.False(canSave);
            Assert.True(openUnderBar);
            Assert.IsType<HubView>(Phone.Page<Page>());
            Assert.False(((Popup)dialog.Parent).IsOpen);
            Assert.Empty(Phone.SavedProjects());
        }

        [Fact]
        public void PickedImageAndVideoBecomeTheProjectsClips()
        {
            var hub = Phone.Start();
            File.WriteAllText(Path.Combine(Root, "notes.png"), "not an image");
            // The text named .png is refused with the invalid file dialog.
            Phone.Picking(() => Application.RunOnUIThread(async () =>
            {
                var d = await Phone.Next<ProjectNameDialogView>(() => Phone.Click(Phone.Section(hub, 0), "NewFromVideo"));
                Phone.Click(await Phone.Next<MessageDialogView>(() => Phone.EnterName(d, "Picked")), "Confirm");
            }), Phone.Video(Path.Combine(Root, "BEACH.MP4"), 3), Phone.Image(Path.Combine(Root, "sunset.png")), Path.Combine(Root, "notes.png"));

            var clips = Assert.Single(Phone.SavedProjects()).LoadCompositionAsync().Result.Clips;
            Assert.Equal(new[] { "Video", "Image" }, clips.Select(c => c.UserData[CompositionService.UserDataKeys.Type]));
            Assert.Equal(TimeSpan.FromSeconds(3), clips[0].TrimmedDuration);
        }

        [Fact]
        public void AProjectIsOpenedRenamedAndDeletedFromTheList()
        {
            new ProjectsService(new JsonStorageService()).CreateAsync("Old").Wait();
            new ProjectsService(new JsonStorageService()).CreateAsync("Trip").Wait();
            var projects = (ProjectsViewModel)((HubViewModel)Phone.Start().DataContext).Sections[1];
            var row = (FrameworkElement)projects.Projects.Single(p => p.Project.Name == "Old").GetView();
            // A hold that is started and completed opens the row's menu, and Edit opens the rename
            // dialog.
            Phone.Answer<ProjectNameDialogView>(() => { row.PerformHold(HoldingState.Started); row.PerformHold(HoldingState.Completed); Phone.Click(row, "Edit"); }, d => Phone.EnterName(d, "New"));
            Assert.Equal("New", ((TextBlock)row.FindName("ProjectName")).Text);
            var menu = (Popup)row.FindName("Menu");
            Assert.False(menu.IsOpen);
            // A tap beside the open menu closes it.
            Application.RunOnUIThread(() => { row.PerformHold(HoldingState.Started); ((UIElement)row.FindName("ProjectName")).PerformTap(new Point()); });
            Assert.False(menu.IsOpen);
            // Only the renamed project changed; "Trip" is still stored. Sorting makes the
            // comparison independent of storage order.
            Assert.Equal(new[] { "New", "Trip" }, Phone.SavedProjects().Select(p => p.Name).OrderBy(n => n));

            var keptWhileAsking = 0;
            Phone.Answer<MessageDialogView>(() => { row.PerformHold(HoldingState.Started); Phone.Click(row, "Delete"); }, d =>
            {
                // Read while the confirmation is still open: both projects must still be stored at
                // that point.
                keptWhileAsking = Phone.SavedProjects().Length;
                Phone.Click(d, "Confirm");
            });
            Assert.Equal(2, keptWhileAsking);
            Assert.Equal("Trip", Phone.SavedProjects().Single().Name);

            // Clicking the one project left opens the storyboard for it.
            Application.RunOnUIThread(() => ((ListView)((FrameworkElement)projects.GetView()).FindName("Projects")).PerformItemClick(projects.Projects.Single()));
            Assert.Equal("Trip", ((StoryboardViewModel)Phone.Page<StoryboardView>().DataContext).Project.Name);
        }

        [Fact]
        public void AboutOpensItsLinksAndTheStoreReview()
        {
            var hub = Phone.Start();
            Application.RunOnUIThread(() => Phone.Click(hub, "ViewAbout"));
            var about = Phone.Page<AboutView>();
            // Printed collects what the actions print. Each link click is expected to log
            // "Launcher: open" with its URI.
            var printed = Phone.Printed(() => Application.RunOnUIThread(() =>
            {
                foreach (var link in new[] { "ViewWebsite", "ViewFacebook", "ViewTwitter", "ViewPrivacyPolicy", "SendFeedback", "Review" })
                    Phone.Click(about, link);
            }));
            // new Uri(u).AbsoluteUri normalizes each expected address the same way the printed URI
            // is compared.
            Assert.All(new[] { AppResources.AboutWebsiteUri, AppResources.AboutFacebookUri, AppResources.AboutTwitterUri, AppResources.AboutPrivacyUri,
                AppResources.AboutFeedbackUri, "ms-windows-store:REVIEWAPP?appid=" + CurrentApp.AppId }, u => Assert.Contains("Launcher: open " + new Uri(u).AbsoluteUri, printed));
        }

        [Fact]
        public void DisplayInfoShowsTheWindowSizeAndTheScreensDensity()
        {
            var hub = Phone.Start();
            Application.RunOnUIThread(() => Phone.Click(hub, "ViewDisplayInfo"));
            var view = Phone.Page<DisplayInfoView>();
            // The size and density the app is expected to show on this test phone.
            Assert.Equal(new[] { "480", "800", "96", "96", "1" },
                new[] { "WindowWidth", "WindowHeight", "RawDpiX", "RawDpiY", "RawPixelsPerViewPixel" }.Select(n => ((TextBlock)view.FindName(n)).Text));
        }

        [Fact]
        public void AnErrorInUIWorkShowsTheErrorDialogAndTheAppGoesOn()
        {
            var hub = Phone.Start();
            // The cast picks the Action overload: a block that only throws could also fit a
            // delegate that returns a value.
            var printed = Phone.Printed(() => Application.RunOnUIThread((Action)(() => { throw new InvalidOperationException(); })));
            // The click after the error must still navigate, proving the app kept running.
            Application.RunOnUIThread(() => Phone.Click(hub, "ViewAbout"));
            Assert.Contains("MessageDialog: " + AppResources.ApplicationErrorTitle + ": " + AppResources.AppUnknownError, printed);
            Assert.IsType<AboutView>(Phone.Page<Page>());
        }

        [Fact]
        public void HardwareBackLeavesAPageAndOnTheHubIsLeftToThePhone()
        {
            var hub = Phone.Start();
            Application.RunOnUIThread(() => Phone.Click(hub, "ViewDisplayInfo"));
            var handled = new bool[2];
            // From a page below the hub, PressBack returns true because the app navigated back.
            Application.RunOnUIThread(() => handled[0] = HardwareButtons.PressBack());
            Assert.IsType<HubView>(Phone.Page<Page>());
            // On the hub there is nowhere to go back to, so false leaves the press to the phone.
            Application.RunOnUIThread(() => handled[1] = HardwareButtons.PressBack());
            Assert.Equal(new[] { true, false }, handled);
        }
    }
}
