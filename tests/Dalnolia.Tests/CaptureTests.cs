/*
 * Tests the camera page as the hub's "NewFromCapture" button opens it. The phone's camera key
 * starts and stops a shot, and Phone.Record records a whole one. Buttons and lists are driven by
 * name through OpenCamera and ItemClick. Assertions read CaptureViewModel, the view's text, saved
 * projects and SettingsService, checking that shots, insertion points, effects and camera choices
 * are honoured and remembered.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dalnolia.Phone.App.ViewModels.Capture;
using Dalnolia.Phone.App.ViewModels.Editing;
using Dalnolia.Phone.App.Views.Capture;
using Dalnolia.Phone.App.Views.Editing;
using Dalnolia.Phone.App.Views.Projects;
using Dalnolia.Phone.AppService;
using Windows.Media.Devices;
using Windows.Phone.UI.Input;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Xunit;

namespace Dalnolia.Tests
{
    /// <summary>The camera page as the app opens it; shots are recorded with the phone's camera key.</summary>
    public class CaptureTests : PhoneTest
    {
        /// <summary>Opens the camera from the hub's new project section.</summary>
        static CaptureView OpenCamera()
        {
            var hub = Phone.Start();
            Application.RunOnUIThread(() => Phone.Click(Phone.Section(hub, 0), "NewFromCapture"));
            return Phone.Page<CaptureView>();
        }

        /// <summary>
        /// Raises the named list's item click for the given item. Callers run it on the UI thread.
        /// </summary>
        static void ItemClick(CaptureView view, string list, object item) => ((ListView)view.FindName(list)).PerformItemClick(item);

        [Fact]
        public void ShotsRecordedAfterARetakeBecomeANewProject()
        {
            var view = OpenCamera();
            var vm = (CaptureViewModel)view.DataContext;

            // A shot over a second long, so that the total shows it before the retake.
            Application.RunOnUIThread(HardwareButtons.PressCamera);
            // The delay runs between the two key presses, so the shot lasts about 1.6 s, and the
            // total shows "0:01".
            Application.RunOnUIThread(() => Task.Delay(1600));
            Application.RunOnUIThread(HardwareButtons.PressCamera);
            Assert.Equal("0:01", ((TextBlock)view.FindName("TotalDuration")).Text);
            Application.RunOnUIThread(() => Phone.Click(view, "Retake"));
            // Retake clears the shots, so the total goes back to "0:00".
            Assert.Equal("0:00", ((TextBlock)view.FindName("TotalDuration")).Text);
            Phone.Record();
            Phone.Record();
            // Clicking a recorded shot must leave the camera in Preview, not recording.
            Application.RunOnUIThread(() => ItemClick(view, "RecordedVideos", vm.RecordedVideos[0]));
            Assert.Equal(CaptureState.Preview, vm.CurrentState);
            // Numbering restarted after the retake, so only the two later shots remain.
            Assert.Equal(new[] { 1, 2 }, vm.RecordedVideos.Select(r => r.ShotNumber));
            Phone.Answer<ProjectNameDialogView>(() => Phone.Click(view, "Accept"), d => Phone.EnterName(d, "Shots"));

            var project = Assert.Single(Phone.SavedProjects());
            var clips = project.LoadCompositionAsync().Result.Clips;
            // The project's clips are the recorded files in the order they were recorded.
            Assert.Equal(vm.RecordedVideos.Select(r => Path.GetFileNameWithoutExtension(r.File.Path)), clips.Select(c => c.UserData[CompositionService.UserDataKeys.Filename]));
            Assert.All(clips, c => Assert.InRange(c.OriginalDuration, TimeSpan.FromMilliseconds(150), TimeSpan.FromSeconds(5)));
            Assert.Equal(project.Id, Assert.IsType<StoryboardViewModel>(Phone.Page<Page>().DataContext).Id);
        }

        [Fact]
        public void AShortShotShowsItsOwnLength()
        {
            var vm = (CaptureViewModel)OpenCamera().DataContext;
            Application.RunOnUIThread(HardwareButtons.PressCamera);
            // Held past the timer's 500 ms tick, so the first shot's length is shown.
            Application.RunOnUIThread(() => Task.Delay(700));
            Application.RunOnUIThread(HardwareButtons.PressCamera);
            Phone.Record();
            Assert.True(vm.RecordedVideos[1].Length < vm.RecordedVideos[0].Length);
        }

        [Fact]
        public void TheCameraCannotBeSwitchedWhileAShotRecords()
        {
            var view = OpenCamera();
            Application.RunOnUIThread(HardwareButtons.PressCamera);
            // Both the switch and the effect swipe happen between the start and stop presses,
            // while the shot records.
            Application.RunOnUIThread(() => Phone.Click(view, "SwitchCameras"));
            // Nor can the effect strip be swiped.
            var vm = (CaptureViewModel)view.DataContext;
            var effects = (ListView)view.FindName("Effects");
            Application.RunOnUIThread(() => effects.PerformDrag(() => effects.SelectedItem = vm.Effects[1]));
            Application.RunOnUIThread(HardwareButtons.PressCamera);
            // The effect and the camera are unchanged, and the single recording is the one shot
            // taken.
            Assert.Same(vm.Effects[0], vm.SelectedEffect);
            Assert.Single(vm.RecordedVideos);
            Assert.False(new SettingsService().UseFrontCamera);
        }

        [Fact]
        public void ShotsGoIntoAnExistingProjectAtTheInsertionIndex()
        {
            // A storyboard of two clips, which the later assertion reads back as 2 s and 3 s long.
            var storyboard = Phone.NewProject(Root, "Trip", 2, 3);
            // Accepting no shots at the end brings the storyboard back with no error.
            Phone.Answer<AddClipContextMenuView>(() => StoryboardTests.Click(storyboard, "Add"), d => Phone.Click(d, "Take"));
            Assert.DoesNotContain("MessageDialog", Phone.Printed(() => Application.RunOnUIThread(() => Phone.Click(Phone.Page<CaptureView>(), "Accept"))));
            // The storyboard's view model is taken again from the page now shown.
            storyboard = (StoryboardViewModel)Phone.Page<StoryboardView>().DataContext;
            // The "+" after the first clip.
            Phone.Answer<AddClipContextMenuView>(() => StoryboardTests.OnClip<Button>(storyboard, 0, "Add").PerformClick(), d => Phone.Click(d, "Take"));
            var vm = (CaptureViewModel)Phone.Page<CaptureView>().DataContext;

            Phone.Record();
            Application.RunOnUIThread(() => Phone.Click(Phone.Page<CaptureView>(), "Accept"));

            var clips = storyboard.Project.LoadCompositionAsync().Result.Clips;
            // The new short shot rounds to 0 s and sits at index 1, between the 2 s and 3 s clips.
            Assert.Equal(new[] { 2.0, 0, 3 }, clips.Select(c => Math.Round(c.OriginalDuration.TotalSeconds)));
            Assert.IsType<StoryboardView>(Phone.Page<Page>());
        }

        [Fact]
        public void CameraResolutionColourAndEffectAreChosenAndRemembered()
        {
            var view = OpenCamera();
            var vm = (CaptureViewModel)view.DataContext;
            // Each offered resolution as its description, marked " *" when selected.
            Func<string[]> offered = () => vm.Resolutions.Select(r => r.Description + (r.IsSelected ? " *" : "")).ToArray();

            // Only known sizes at frame rates in tens are offered, one per size.
            Assert.Equal(new[] { "1080p at 30 fps *", "720p at 30 fps", "VGA at 30 fps" }, offered());
            Application.RunOnUIThread(() => Phone.Click(view, "ViewSettings"));
            // Chooses 720p for the back camera. After the switch, the front camera offers only
            // 720p and VGA.
            Application.RunOnUIThread(() => ItemClick(view, "Resolutions", vm.Resolutions[1]));
            Application.RunOnUIThread(() => Phone.Click(view, "SwitchCameras"));
            Assert.Equal(new[] { "720p at 30 fps *", "VGA at 30 fps" }, offered());
            // Chooses VGA for the front camera. Switching back shows the back camera still on
            // 720p.
            Application.RunOnUIThread(() => ItemClick(view, "Resolutions", vm.Resolutions[1]));
            Application.RunOnUIThread(() => Phone.Click(view, "SwitchCameras"));
            Assert.Equal(new[] { "1080p at 30 fps", "720p at 30 fps *", "VGA at 30 fps" }, offered());
            Assert.Equal(-20, ((CompositeTransform)((FrameworkElement)view.FindName("ResolutionSelectionPoint")).RenderTransform).Rotation);

            Application.RunOnUIThread(() =>
            {
                ItemClick(view, "ColorPresets", vm.ColorPresets.Single(c => c.Temperature == ColorTemperaturePreset.Cloudy));
                // The settings close; a swipe to another effect shows the effects.
                Phone.Click(view, "ViewSettings");
                ((ListView)view.FindName("Effects")).SelectedItem = vm.Effects[1];
            });
            // A swipe to another effect shows the effect overlay with that effect's name.
            Assert.Equal(Visibility.Visible, ((UIElement)view.FindName("EffectOverlay")).Visibility);
            Assert.Equal(vm.Effects[1].Name, ((TextBlock)view.FindName("SelectedEffect_Name")).Text);
            Phone.Record();
            Assert.Same(vm.Effects[1], vm.RecordedVideos[0].AppliedEffect);

            var settings = new SettingsService();
            // Stored afterwards: the back camera in use, 720p for the back camera, VGA for the
            // front, and the Cloudy preset.
            Assert.Equal(new object[] { false, "720p", "VGA", ColorTemperaturePreset.Cloudy },
                new object[] { settings.UseFrontCamera, settings.BackCameraResolution, settings.FrontCameraResolution, settings.ColorTemperature });
        }
    }
}
