using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dalnolia.AppService;
using Dalnolia.Model;
using Dalnolia.Phone.App;
using Dalnolia.Phone.App.ViewModels;
using Dalnolia.Phone.App.ViewModels.Editing;
using Dalnolia.Phone.App.ViewModels.Projects;
using Dalnolia.Phone.App.Views;
using Dalnolia.Phone.App.Views.Editing;
using Dalnolia.Phone.App.Views.Projects;
using Dalnolia.Phone.AppService;
using Dalnolia.Phone.Common.Storage;
using Dalnolia.Phone.Common.UI.Controls;
using Windows.Foundation;
using Windows.Graphics.Imaging;
using Windows.Media.Editing;
using Windows.Storage.AccessCache;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Xunit;
using Keys = Dalnolia.Phone.AppService.CompositionService.UserDataKeys;

namespace Dalnolia.Tests
{
    /// <summary>The storyboard's jobs, as its views' buttons and dialogs run them over the app's services.</summary>
    public class StoryboardTests : PhoneTest
    {
        static Page Page => (Page)((Frame)Window.Current.Content).Content;

        /// <summary>Opens a new, empty project's storyboard from the hub's projects list.</summary>
        static StoryboardViewModel Open()
        {
            var project = new ProjectsService(new JsonStorageService()).CreateAsync("Trip").Result;
            project.SaveCompositionAsync(new MediaComposition()).Wait();
            Application.Start(p => new App());
            var projects = (ProjectsViewModel)((HubViewModel)Page.DataContext).Sections[1];
            Application.RunOnUIThread(() => projects.View(projects.Projects.Single()));
            return (StoryboardViewModel)Page.DataContext;
        }

        /// <summary>The user's next step, on the dialog (or menu) of that type once it is shown.</summary>
        static async void When<T>(Action<T> step) where T : FrameworkElement
        {
            for (var i = 0; i < 100; i++)
            {
                await Task.Delay(50);
                var dialog = ((Panel)Page.Content).Children.OfType<Popup>().Where(p => p.IsOpen).Select(p => p.Child).OfType<T>().LastOrDefault();
                if (dialog != null)
                {
                    // Lets the dialog's Loaded, queued when it was shown, run first.
                    await Task.Yield();
                    step(dialog);
                    return;
                }
            }
        }

        static void Click(FrameworkElement view, string name) => ((ButtonBase)view.FindName(name)).PerformClick();

        static T Find<T>(FrameworkElement view, string name) => (T)view.FindName(name);

        static void Select<T>(FrameworkElement view, string name, Func<T, bool> item)
        {
            var list = Find<ListBox>(view, name);
            list.SelectedItem = ((IEnumerable)list.ItemsSource).OfType<T>().First(item);
        }

        /// <summary>Runs the step with the host's picker answering with the files.</summary>
        static void Picking(Action step, params string[] files)
        {
            Environment.SetEnvironmentVariable("DALNOLIA_PHONE_PICK", string.Join(";", files));
            Application.RunOnUIThread(step);
            Environment.SetEnvironmentVariable("DALNOLIA_PHONE_PICK", null);
        }

        static void Choose(Action openAddMenu, params string[] files)
        {
            Picking(() => { openAddMenu(); When<AddClipContextMenuView>(m => Click(m, "Choose")); }, files);
        }

        static Project Saved() => new ProjectsService(new JsonStorageService()).GetAllAsync().Result.Single();

        static MediaComposition SavedComposition() => Saved().LoadCompositionAsync().Result;

        string Video(int seconds)
        {
            var path = Path.Combine(Root, "beach.mp4");
            using (var stream = File.Create(path))
                MediaFileHeaders.WriteMp4(stream, TimeSpan.FromSeconds(seconds));
            return path;
        }

        string Image()
        {
            var path = Path.Combine(Root, "sunset.png");
            File.WriteAllBytes(path, PngWriter.Blank(8, 8));
            return path;
        }

        /// <summary>An 8 kHz 8-bit mono WAV of silence.</summary>
        string Wav(int seconds)
        {
            var path = Path.Combine(Root, "music.wav");
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write("RIFF"u8); w.Write(36 + 8000 * seconds); w.Write("WAVEfmt "u8); w.Write(16);
                w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
                w.Write("data"u8); w.Write(8000 * seconds); w.Write(new byte[8000 * seconds]);
            }
            return path;
        }

        [Fact]
        public void OpeningListsClipsAndMusicAndShowsTheHelpOnlyTheFirstTime()
        {
            var storyboard = Open();
            var firstTime = storyboard.HelpVisible;
            Choose(() => storyboard.VideoTimeline.Add(), Video(4));
            Picking(() => storyboard.AudioTimeline.Add(new Point()), Wav(6));
            Application.RunOnUIThread(() =>
            {
                Click(Page, "HideHelp");
                ((Frame)Window.Current.Content).GoBack();
            });
            var projects = (ProjectsViewModel)((HubViewModel)Page.DataContext).Sections[1];
            Application.RunOnUIThread(() => projects.View(projects.Projects.Single()));
            var reopened = (StoryboardViewModel)Page.DataContext;
            Assert.True(firstTime);
            Assert.False(reopened.HelpVisible);
            Assert.Equal(TimeSpan.FromSeconds(4), Assert.Single(reopened.VideoTimeline.Clips).Clip.TrimmedDuration);
            Assert.Equal("music", reopened.AudioTimeline.CurrentTrack.Filename);
            Assert.Equal(TimeSpan.FromSeconds(4), reopened.Duration);
        }

        [Fact]
        public void RenamingAndDeletingTheProject()
        {
            var storyboard = Open();
            Application.RunOnUIThread(() =>
            {
                storyboard.EditProjectName();
                When<ProjectNameDialogView>(d =>
                {
                    Find<TextBox>(d, "EnteredName").Text = "Road trip";
                    Click(d, "Save");
                });
            });
            Assert.Equal("Road trip", Saved().Name);

            Application.RunOnUIThread(() =>
            {
                Click(Page, "Delete");
                When<MessageDialogView>(d => Click(d, "Confirm"));
            });
            Assert.Empty(new ProjectsService(new JsonStorageService()).GetAllAsync().Result);
            Assert.IsType<HubView>(Page);
        }

        [Fact]
        public void PickedFilesGoInWhereTheAddMenuWasOpened()
        {
            var storyboard = Open();
            Choose(() => storyboard.VideoTimeline.Add(), Video(4));
            Choose(() => storyboard.VideoTimeline.AddToStart(), Image());

            var clips = SavedComposition().Clips;
            Assert.Equal(new[] { "Image", "Video" }, clips.Select(c => c.UserData[Keys.Type]));
            Assert.Equal(new[] { 0, 1 }, storyboard.VideoTimeline.Clips.Select(c => c.Index));
            // Written for a project edited now: the live tile shows the video's first frame.
            Assert.True(File.Exists(Path.Combine(Root, "Local", "tiles", Saved().Id.ToString(), "0.png")));
        }

        [Fact]
        public void ANewTitleTakesTheTextFontColoursSizeAndDurationChosen()
        {
            var storyboard = Open();
            Application.RunOnUIThread(() =>
            {
                storyboard.VideoTimeline.Add();
                When<AddClipContextMenuView>(m => Click(m, "Title"));
                When<TitleMediaClipEditDialogView>(d =>
                {
                    Find<TextBox>(d, "Text").Text = "Day one";
                    Select<Font>(d, "Fonts", f => f.Id == 1);
                    Find<ListBox>(d, "Backgrounds").SelectedItem = ((IList)Find<ListBox>(d, "Backgrounds").ItemsSource)[2];
                    Find<ListBox>(d, "Foregrounds").SelectedItem = ((IList)Find<ListBox>(d, "Foregrounds").ItemsSource)[1];
                    Find<Slider>(d, "Size").Value = 40;
                    Find<Slider>(d, "Duration").Value = 8;
                    Click(d, "Confirm");
                });
            });

            var title = Assert.Single(SavedComposition().Clips);
            Assert.Equal(new[] { "Day one", "1", "2", "1", "40" }, new[] { Keys.Text, Keys.Font, Keys.Background, Keys.Foreground, Keys.Size }.Select(k => title.UserData[k]));
            // A title is a 20 s image trimmed down to its duration.
            Assert.Equal(TimeSpan.FromSeconds(12), title.TrimTimeFromEnd);
        }

        [Fact]
        public void SplitHalvesShareTheFileTokenUntilBothAreRemoved()
        {
            var storyboard = Open();
            var timeline = storyboard.VideoTimeline;
            Choose(() => timeline.Add(), Video(4));
            Application.RunOnUIThread(() =>
            {
                timeline.EditMediaMenu(new Point(), timeline.Clips[0]);
                When<MediaClipContextMenuView>(m => Click(m, "Split"));
                When<SplitMediaClipDialogView>(d =>
                {
                    Find<SplitSlider>(d, "SplitSlider").Value = 1000;
                    Click(d, "Confirm");
                });
            });
            var halves = SavedComposition().Clips;
            var token = halves[0].UserData[Keys.PermissionToken];
            Assert.Equal(new[] { 1.0, 3.0 }, halves.Select(c => c.TrimmedDuration.TotalSeconds));
            Assert.Equal(token, halves[1].UserData[Keys.PermissionToken]);

            Application.RunOnUIThread(() =>
            {
                timeline.EditMediaMenu(new Point(), timeline.Clips[0]);
                When<MediaClipContextMenuView>(m => Click(m, "Delete"));
            });
            Assert.Single(SavedComposition().Clips);
            Assert.True(StorageApplicationPermissions.FutureAccessList.ContainsItem(token));

            Application.RunOnUIThread(() =>
            {
                timeline.EditMediaMenu(new Point(), timeline.Clips[0]);
                When<MediaClipContextMenuView>(m => Click(m, "Delete"));
            });
            Assert.Empty(SavedComposition().Clips);
            Assert.False(StorageApplicationPermissions.FutureAccessList.ContainsItem(token));
        }

        [Fact]
        public void ReplacingAndReorderingClips()
        {
            var storyboard = Open();
            var timeline = storyboard.VideoTimeline;
            Choose(() => timeline.Add(), Video(4));
            Choose(() => timeline.Add(), Video(2));
            Picking(() =>
            {
                timeline.EditMediaMenu(new Point(), timeline.Clips[0]);
                When<MediaClipContextMenuView>(m => Click(m, "Replace"));
                When<AddClipContextMenuView>(m => Click(m, "Choose"));
            }, Image());
            Assert.Equal(new[] { "Image", "Video" }, SavedComposition().Clips.Select(c => c.UserData[Keys.Type]));

            Application.RunOnUIThread(() =>
            {
                timeline.ToggleReorder();
                // The list moves a dragged item by removing and inserting it.
                var dragged = timeline.Clips[1];
                timeline.Clips.RemoveAt(1);
                timeline.Clips.Insert(0, dragged);
                timeline.ToggleReorder();
            });
            Assert.Equal(new[] { "Video", "Image" }, SavedComposition().Clips.Select(c => c.UserData[Keys.Type]));
            Assert.False(timeline.ReorderEnabled);
        }

        [Fact]
        public void AVideoClipKeepsItsTrimVolumeAndEffect()
        {
            var storyboard = Open();
            Choose(() => storyboard.VideoTimeline.Add(), Video(4));
            Application.RunOnUIThread(() =>
            {
                storyboard.VideoTimeline.EditMedia(storyboard.VideoTimeline.Clips[0]);
                When<MediaClipEditDialogView>(d =>
                {
                    var trim = Find<RangeSlider>(d, "TrimSlider");
                    trim.LowerValue = 500;
                    trim.UpperValue = 3000;
                    Find<Slider>(d, "Volume").Value = 0.5;
                    Select<Effect>(d, "Effects", e => e.Id == 2);
                    Click(d, "Confirm");
                });
            });

            var clip = Assert.Single(SavedComposition().Clips);
            Assert.Equal(new[] { 0.5, 1, 0.5 }, new[] { clip.TrimTimeFromStart.TotalSeconds, clip.TrimTimeFromEnd.TotalSeconds, clip.Volume });
            Assert.Equal("2", clip.UserData[Keys.SelectedEffect]);
            Assert.Equal("VintageFilter.VintageEffect", Assert.Single(clip.VideoEffectDefinitions).ActivatableClassId);
        }

        [Fact]
        public void AnImageClipIsTrimmedToItsDurationAndKeepsItsEffect()
        {
            var storyboard = Open();
            Choose(() => storyboard.VideoTimeline.Add(), Image());
            Application.RunOnUIThread(() =>
            {
                storyboard.VideoTimeline.EditImage((ImageMediaClipViewModel)storyboard.VideoTimeline.Clips[0]);
                When<ImageMediaClipEditDialogView>(d =>
                {
                    Find<Slider>(d, "Duration").Value = 8;
                    Select<Effect>(d, "Effects", e => e.Id == 1);
                    Click(d, "Confirm");
                });
            });

            var clip = Assert.Single(SavedComposition().Clips);
            Assert.Equal(new[] { 20.0, 12, 8 }, new[] { clip.OriginalDuration, clip.TrimTimeFromEnd, clip.TrimmedDuration }.Select(t => t.TotalSeconds));
            Assert.Equal("GrayscaleTransform.GrayscaleEffect", Assert.Single(clip.VideoEffectDefinitions).ActivatableClassId);
        }

        [Fact]
        public void AChosenTransitionAndItsDurationAreKeptOnTheClip()
        {
            var storyboard = Open();
            Choose(() => storyboard.VideoTimeline.Add(), Video(4));
            Application.RunOnUIThread(() =>
            {
                storyboard.VideoTimeline.EditTransition(storyboard.VideoTimeline.Clips[0]);
                When<TransitionEditDialogView>(d =>
                {
                    Select<Transition>(d, "AvailableTransitions", t => t.Id == (int)TransitionType.CrossFade);
                    Find<Slider>(d, "Duration").Value = 1.5;
                    Click(d, "Confirm");
                });
            });

            var clip = Assert.Single(SavedComposition().Clips);
            Assert.Equal(new[] { "1", "1.5" }, new[] { clip.UserData["Transition"], clip.UserData["TransitionDuration"] });
            Assert.Equal(new[] { EffectsService.EffectTypes.TransitionBegin, EffectsService.EffectTypes.TransitionEnd },
                clip.VideoEffectDefinitions.Select(e => e.Properties[EffectsService.PropertyKeys.Type]));
        }

        [Fact]
        public void BackgroundMusicIsTrimmedLoopedSetAndRemoved()
        {
            var storyboard = Open();
            Choose(() => storyboard.VideoTimeline.Add(), Video(4));
            var audio = storyboard.AudioTimeline;
            Picking(() => audio.Add(new Point()), Wav(6));
            Application.RunOnUIThread(() =>
            {
                audio.Add(new Point());
                When<BackgroundAudioTrackContextMenuView>(m => Click(m, "Edit"));
                When<BackgroundAudioTrackEditDialogView>(d =>
                {
                    var trim = Find<RangeSlider>(d, "TrimSlider");
                    trim.LowerValue = 1000;
                    trim.UpperValue = 5000;
                    Find<ToggleSwitch>(d, "IsLooped").IsOn = true;
                    Find<Slider>(d, "Volume").Value = 0.3;
                    Click(d, "Confirm");
                });
            });

            var track = Assert.Single(SavedComposition().BackgroundAudioTracks);
            Assert.Equal(new[] { 1.0, 1, 0.3 }, new[] { track.TrimTimeFromStart.TotalSeconds, track.TrimTimeFromEnd.TotalSeconds, track.Volume });
            // The flag under the key rendering reads to repeat the music to the video's end.
            Assert.Equal("True", track.UserData[Keys.IsLooped]);

            Application.RunOnUIThread(() =>
            {
                audio.Add(new Point());
                When<BackgroundAudioTrackContextMenuView>(m => Click(m, "Delete"));
            });
            Assert.Empty(SavedComposition().BackgroundAudioTracks);
            Assert.Null(audio.CurrentTrack);
        }

        [Fact]
        public void PreviewPlaysTheSavedComposition()
        {
            var storyboard = Open();
            Choose(() => storyboard.VideoTimeline.Add(), Video(4));
            TimeSpan playing = TimeSpan.Zero;
            Application.RunOnUIThread(() =>
            {
                Click(Page, "Preview");
                When<PreviewDialogView>(d =>
                {
                    playing = Find<MediaElement>(Find<CustomMediaPlayerView>(d, "MediaPlayer"), "PlayerElement").NaturalDuration.TimeSpan;
                    d.Dismiss();
                });
            });
            Assert.Equal(TimeSpan.FromSeconds(4), playing);
        }
    }
}
