using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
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
            Assert.Equal(new[] { 1, 2 }, vm.RecordedVideos.Select(r => r.ShotNumber));
            Phone.Answer<ProjectNameDialogView>(vm.Accept, d => Phone.EnterName(d, "Shots"));

            var project = Assert.Single(Phone.SavedProjects());
            var clips = project.LoadCompositionAsync().Result.Clips;
            Assert.Equal(vm.RecordedVideos.Select(r => Path.GetFileNameWithoutExtension(r.File.Path)), clips.Select(c => c.UserData[CompositionService.UserDataKeys.Filename]));
            Assert.All(clips, c => Assert.InRange(c.OriginalDuration, TimeSpan.FromMilliseconds(150), TimeSpan.FromSeconds(5)));
            Assert.Equal(project.Id, Assert.IsType<StoryboardViewModel>(Phone.Page<Page>().DataContext).Id);
        }

        [Fact]
        public void ShotsGoIntoAnExistingProjectAtTheInsertionIndex()
        {
            var storyboard = Phone.NewProject(Root, "Trip", 2, 3);
            Phone.Answer<AddClipContextMenuView>(() => storyboard.VideoTimeline.Add(1), d => Phone.Click(d, "Take"));
            var vm = (CaptureViewModel)Phone.Page<CaptureView>().DataContext;

            Phone.Record();
            Application.RunOnUIThread(() => vm.Accept());

            var clips = storyboard.Project.LoadCompositionAsync().Result.Clips;
            Assert.Equal(new[] { 2.0, 0, 3 }, clips.Select(c => Math.Round(c.OriginalDuration.TotalSeconds)));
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

        /// <summary>
        /// Runs the start (UI work) and gives the new dialog it brings up. The dialog is looked for off the UI
        /// thread, so the UI work (a picker's return, an awaited dialog) runs on meanwhile.
        /// </summary>
        public static Task<T> Next<T>(Action start) where T : FrameworkElement
        {
            var old = Dialogs<T>();
            start();
            return Task.Run(async () =>
            {
                T dialog;
                while ((dialog = Dialogs<T>().Except(old).LastOrDefault()) == null)
                    await Task.Delay(10);
                return dialog;
            });
        }

        public static void Answer<T>(Action start, Action<T> answer) where T : FrameworkElement
        {
            Application.RunOnUIThread(async () => answer(await Next<T>(start)));
        }

        static T[] Dialogs<T>()
        {
            try
            {
                return ((Panel)Page<Page>().Content).Children.OfType<Popup>().Select(p => p.Child).OfType<T>().ToArray();
            }
            catch (InvalidOperationException)
            {
                return new T[0]; // the UI changed the page meanwhile
            }
        }

        public static void Click(FrameworkElement view, string button)
        {
            ((ButtonBase)view.FindName(button)).PerformClick();
        }

        public static void EnterName(ProjectNameDialogView dialog, string name)
        {
            ((TextBox)dialog.FindName("EnteredName")).Text = name;
            Click(dialog, "Save");
        }

        /// <summary>Starts and stops a shot with the camera key; it lasts as long as the dispatcher runs (about 0.2 s).</summary>
        public static void Record()
        {
            Application.RunOnUIThread(HardwareButtons.PressCamera);
            Application.RunOnUIThread(HardwareButtons.PressCamera);
        }

        /// <summary>Starts the app and makes a project of picked videos of the given lengths in seconds; its storyboard opens.</summary>
        public static StoryboardViewModel NewProject(string root, string name, params double[] seconds)
        {
            var paths = seconds.Select((s, i) => System.IO.Path.Combine(root, name + i + ".mp4")).ToArray();
            for (var i = 0; i < seconds.Length; i++)
                using (var stream = File.Create(paths[i]))
                    MediaFileHeaders.WriteMp4(stream, TimeSpan.FromSeconds(seconds[i]));
            Environment.SetEnvironmentVariable("DALNOLIA_PHONE_PICK", string.Join(";", paths));
            var hub = Start();
            Answer<ProjectNameDialogView>(((NewProjectViewModel)((HubViewModel)hub.DataContext).Sections[0]).NewFromVideo, d => EnterName(d, name));
            Environment.SetEnvironmentVariable("DALNOLIA_PHONE_PICK", null);
            return (StoryboardViewModel)Page<StoryboardView>().DataContext;
        }

        public static Project[] SavedProjects()
        {
            return new ProjectsService(new JsonStorageService()).GetAllAsync().Result.ToArray();
        }
    }
}
