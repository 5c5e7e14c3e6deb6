using System;
using System.IO;
using System.Linq;
using Caliburn.Micro;
using Dalnolia.AppService;
using Dalnolia.Model;
using Dalnolia.Phone.App;
using Dalnolia.Phone.App.ViewModels;
using Dalnolia.Phone.App.ViewModels.Capture;
using Dalnolia.Phone.App.ViewModels.Editing;
using Dalnolia.Phone.App.ViewModels.Projects;
using Dalnolia.Phone.App.Views;
using Dalnolia.Phone.App.Views.Capture;
using Dalnolia.Phone.App.Views.Editing;
using Dalnolia.Phone.App.Views.Projects;
using Dalnolia.Phone.AppService;
using Dalnolia.Phone.Common.Storage;
using Windows.Media.Devices;
using Windows.Media.Editing;
using Windows.Phone.UI.Input;
using Windows.Storage;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Media;
using Xunit;

namespace Dalnolia.Tests
{
    /// <summary>The camera page as the app opens it; shots are recorded with the phone's camera key.</summary>
    public class CaptureTests : PhoneTest
    {
        [Fact]
        public void ShotsRecordedAfterARetakeBecomeANewProject()
        {
            var hub = Phone.Start();
            Application.RunOnUIThread(() => ((NewProjectViewModel)((HubViewModel)hub.DataContext).Sections[0]).NewFromCapture());
            var view = Phone.Page<CaptureView>();
            var vm = (CaptureViewModel)view.DataContext;

            Phone.Record();
            Application.RunOnUIThread(() => vm.Retake());
            Phone.Record();
            Phone.Record();
            Application.RunOnUIThread(() => vm.Preview(vm.RecordedVideos[0]));
            Assert.Equal(CaptureState.Preview, vm.CurrentState);
            Application.RunOnUIThread(() =>
            {
                vm.Accept();
                Phone.EnterName(view, "Shots");
            });

            var project = Assert.Single(Phone.SavedProjects());
            var clips = project.LoadCompositionAsync().Result.Clips;
            Assert.Equal(vm.RecordedVideos.Select(r => Path.GetFileNameWithoutExtension(r.File.Path)), clips.Select(c => c.UserData[CompositionService.UserDataKeys.Filename]));
            Assert.All(clips, c => Assert.InRange(c.OriginalDuration, TimeSpan.FromMilliseconds(150), TimeSpan.FromSeconds(5)));
            Assert.Equal(project.Id, Assert.IsType<StoryboardViewModel>(Phone.Page<Page>().DataContext).Id);
        }

        [Fact]
        public void ShotsGoIntoAnExistingProjectAtTheInsertionIndex()
        {
            var project = Phone.NewProject(Root, "Trip", 2, 3);
            var storyboard = Phone.OpenStoryboard();
            Console.WriteLine("DBG1");
            Application.RunOnUIThread(() =>
            {
                storyboard.VideoTimeline.Add(1);
                Console.WriteLine("DBG2");
                ((Button)Phone.Dialog<AddClipContextMenuView>(Phone.Page<Page>()).FindName("Take")).PerformClick();
                Console.WriteLine("DBG3");
            });
            Console.WriteLine("DBG4");
            var vm = (CaptureViewModel)Phone.Page<CaptureView>().DataContext;

            Phone.Record();
            Console.WriteLine("DBG5");
            Application.RunOnUIThread(() => vm.Accept());
            Console.WriteLine("DBG6");

            var clips = project.LoadCompositionAsync().Result.Clips;
            Assert.Equal(new[] { 2.0, 0, 3 }, clips.Select(c => Math.Round(c.OriginalDuration.TotalSeconds)));
            Assert.Equal(1, VideoTimelineViewModel.CaptureInsertionIndex);
            Assert.IsType<StoryboardView>(Phone.Page<Page>());
        }

        [Fact]
        public void CameraResolutionColourAndEffectAreChosenAndRemembered()
        {
            var hub = Phone.Start();
            Application.RunOnUIThread(() => ((NewProjectViewModel)((HubViewModel)hub.DataContext).Sections[0]).NewFromCapture());
            var view = Phone.Page<CaptureView>();
            var vm = (CaptureViewModel)view.DataContext;
            Func<string[]> offered = () => vm.Resolutions.Select(r => r.Description + (r.IsSelected ? " *" : "")).ToArray();

            // Only known sizes at frame rates in tens are offered, one per size.
            Assert.Equal(new[] { "1080p at 30 fps *", "720p at 30 fps", "VGA at 30 fps" }, offered());
            Application.RunOnUIThread(() => vm.SelectResolution(vm.Resolutions[1]));
            Application.RunOnUIThread(() => vm.SwitchCameras());
            Assert.Equal(new[] { "720p at 30 fps *", "VGA at 30 fps" }, offered());
            Application.RunOnUIThread(() => vm.SelectResolution(vm.Resolutions[1]));
            Application.RunOnUIThread(() => vm.SwitchCameras());
            Assert.Equal(new[] { "1080p at 30 fps", "720p at 30 fps *", "VGA at 30 fps" }, offered());
            Assert.Equal(-20, ((CompositeTransform)((FrameworkElement)view.FindName("ResolutionSelectionPoint")).RenderTransform).Rotation);

            Application.RunOnUIThread(() =>
            {
                vm.SelectColorPreset(vm.ColorPresets.Single(c => c.Temperature == ColorTemperaturePreset.Cloudy));
                vm.SelectedEffect = vm.Effects[1];
            });
            Assert.Equal(Visibility.Visible, ((UIElement)view.FindName("EffectOverlay")).Visibility);
            Phone.Record();
            Assert.Same(vm.Effects[1], vm.RecordedVideos[0].AppliedEffect);

            var settings = new SettingsService();
            Assert.Equal(new object[] { false, "720p", "VGA", ColorTemperaturePreset.Cloudy },
                new object[] { settings.UseFrontCamera, settings.BackCameraResolution, settings.FrontCameraResolution, settings.ColorTemperature });
        }
    }

    /// <summary>The app as the phone starts it, and what the user does on its pages.</summary>
    static class Phone
    {
        public static HubView Start()
        {
            Application.Start(p => new App());
            return (HubView)((Frame)Window.Current.Content).Content;
        }

        public static T Page<T>()
        {
            return (T)((Frame)Window.Current.Content).Content;
        }

        /// <summary>The dialog the window manager shows over the page.</summary>
        public static T Dialog<T>(Page page)
        {
            return ((Panel)page.Content).Children.OfType<Popup>().Select(p => p.Child).OfType<T>().Last();
        }

        public static void EnterName(Page page, string name)
        {
            var dialog = Dialog<ProjectNameDialogView>(page);
            ((TextBox)dialog.FindName("EnteredName")).Text = name;
            ((Button)dialog.FindName("Save")).PerformClick();
        }

        /// <summary>Starts and stops a shot with the camera key; it lasts as long as the dispatcher runs (about 0.2 s).</summary>
        public static void Record()
        {
            Application.RunOnUIThread(HardwareButtons.PressCamera);
            Application.RunOnUIThread(HardwareButtons.PressCamera);
        }

        /// <summary>Starts the app and opens the one saved project from the hub.</summary>
        public static StoryboardViewModel OpenStoryboard()
        {
            var projects = (ProjectsViewModel)((HubViewModel)Start().DataContext).Sections[1];
            Application.RunOnUIThread(() => projects.View(projects.Projects.Single()));
            return (StoryboardViewModel)Page<StoryboardView>().DataContext;
        }

        /// <summary>A saved project whose composition holds videos of the given lengths in seconds.</summary>
        public static Project NewProject(string root, string name, params double[] seconds)
        {
            var project = new ProjectsService(new JsonStorageService()).CreateAsync(name).Result;
            var composition = new MediaComposition();
            for (var i = 0; i < seconds.Length; i++)
            {
                var path = System.IO.Path.Combine(root, name + i + ".mp4");
                using (var stream = File.Create(path))
                    MediaFileHeaders.WriteMp4(stream, TimeSpan.FromSeconds(seconds[i]));
                composition.Clips.Add(MediaClip.CreateFromFileAsync(StorageFile.GetFileFromPathAsync(path).AsTask().Result).AsTask().Result);
            }
            project.SaveCompositionAsync(composition).Wait();
            return project;
        }

        public static Project[] SavedProjects()
        {
            return new ProjectsService(new JsonStorageService()).GetAllAsync().Result.ToArray();
        }
    }
}
