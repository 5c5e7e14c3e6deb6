using System;
using System.IO;
using System.Linq;
using Caliburn.Micro;
using Dalnolia.AppService;
using Dalnolia.Model;
using Dalnolia.Phone.App;
using Dalnolia.Phone.App.ViewModels;
using Dalnolia.Phone.App.ViewModels.Projects;
using Dalnolia.Phone.App.Views;
using Dalnolia.Phone.App.Views.Projects;
using Dalnolia.Phone.AppService;
using Dalnolia.Phone.Common.Storage;
using Windows.Graphics.Imaging;
using Windows.Media.Editing;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Xunit;

namespace Dalnolia.Tests
{
    /// <summary>The app as the phone starts it; the user acts through the views' named controls.</summary>
    public class AppTests : PhoneTest
    {
        static HubView Start()
        {
            Application.Start(p => new App());
            return (HubView)((Frame)Window.Current.Content).Content;
        }

        /// <summary>The dialog the window manager shows over the page.</summary>
        static T Dialog<T>(Page page)
        {
            return ((Panel)page.Content).Children.OfType<Popup>().Select(p => p.Child).OfType<T>().Last();
        }

        static void EnterName(HubView hub, string name)
        {
            var dialog = Dialog<ProjectNameDialogView>(hub);
            ((TextBox)dialog.FindName("EnteredName")).Text = name;
            ((Button)dialog.FindName("Save")).PerformClick();
        }

        static Project[] SavedProjects()
        {
            return new ProjectsService(new JsonStorageService()).GetAllAsync().Result.ToArray();
        }

        [Fact]
        public void StartBuildsTheContainerAndShowsTheHub()
        {
            var vm = Assert.IsType<HubViewModel>(Start().DataContext);
            Assert.True(vm.IsActive);
            Assert.IsType<NewProjectView>(vm.Sections[0].GetView());
            Assert.True(vm.Sections.All(s => s.IsActive));
        }

        [Fact]
        public void BlankProjectGetsTheEnteredNameAndATitleClip()
        {
            var hub = Start();
            Application.RunOnUIThread(() =>
            {
                ((HubViewModel)hub.DataContext).NewBlankProject();
                EnterName(hub, "Holiday");
            });
            var project = Assert.Single(SavedProjects());
            Assert.Equal("Holiday", project.Name);
            Assert.Single(project.LoadCompositionAsync().Result.Clips);
        }

        [Fact]
        public void AnEmptyNameCannotBeSaved()
        {
            var hub = Start();
            var canSave = true;
            Application.RunOnUIThread(() =>
            {
                ((HubViewModel)hub.DataContext).NewBlankProject();
                var dialog = Dialog<ProjectNameDialogView>(hub);
                var save = (Button)dialog.FindName("Save");
                canSave = save.IsEnabled;
                save.PerformClick();
                dialog.Dismiss();
            });
            Assert.False(canSave);
            Assert.Empty(SavedProjects());
        }

        [Fact]
        public void PickedImageAndVideoBecomeTheProjectsClips()
        {
            var video = Path.Combine(Root, "beach.mp4");
            using (var stream = File.Create(video))
                MediaFileHeaders.WriteMp4(stream, TimeSpan.FromSeconds(3));
            var image = Path.Combine(Root, "sunset.png");
            File.WriteAllBytes(image, PngWriter.Blank(8, 8));
            Environment.SetEnvironmentVariable("DALNOLIA_PHONE_PICK", video + ";" + image);
            var hub = Start();

            Application.RunOnUIThread(() => ((NewProjectViewModel)((HubViewModel)hub.DataContext).Sections[0]).NewFromVideo());
            Application.RunOnUIThread(() => EnterName(hub, "Picked"));

            var clips = Assert.Single(SavedProjects()).LoadCompositionAsync().Result.Clips;
            Assert.Equal(new[] { "Video", "Image" }, clips.Select(c => c.UserData[CompositionService.UserDataKeys.Type]));
            Assert.Equal(TimeSpan.FromSeconds(3), clips[0].TrimmedDuration);
        }

        [Fact]
        public void DeletingAProjectAsksFirstAndRemovesIt()
        {
            new ProjectsService(new JsonStorageService()).CreateAsync("Old").Wait();
            var hub = Start();
            var projects = (ProjectsViewModel)((HubViewModel)hub.DataContext).Sections[1];
            var keptWhileAsking = 0;
            Application.RunOnUIThread(() =>
            {
                projects.Delete(projects.Projects.Single());
                keptWhileAsking = SavedProjects().Length;
                ((Button)Dialog<MessageDialogView>(hub).FindName("Confirm")).PerformClick();
            });
            Assert.Equal(1, keptWhileAsking);
            Assert.Empty(projects.Projects);
            Assert.Empty(SavedProjects());
        }
    }
}
