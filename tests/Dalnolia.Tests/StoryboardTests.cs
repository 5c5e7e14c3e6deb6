/*
 * Drives the storyboard through its views as a user would. Open stores a project named Trip with
 * an empty composition and opens it from the hub's projects list. Helpers find named controls in
 * timeline rows and dialogs, tap them, or answer the add menu with picked files. Most checks
 * reload the composition from storage through SavedComposition, so they test what was saved and
 * not only the view models. Dialogs are reached with Phone.Next or Phone.Answer, which wait for
 * the popup that each step opens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dalnolia.AppService;
using Dalnolia.Model;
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
using Windows.Media.Editing;
using Windows.Storage.AccessCache;
using Windows.System;
using Windows.UI.Input;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Media.Imaging;
using Xunit;
using Keys = Dalnolia.Phone.AppService.CompositionService.UserDataKeys;

namespace Dalnolia.Tests
{
    /// <summary>The storyboard's jobs, as its views' buttons and dialogs run them over the app's services.</summary>
    public class StoryboardTests : PhoneTest
    {
        /// <summary>Opens a new, empty project's storyboard from the hub's projects list.</summary>
        static StoryboardViewModel Open()
        {
            // The project is created and saved before the hub starts, so the projects section
            // (index 1) lists it.
            var project = new ProjectsService(new JsonStorageService()).CreateAsync("Trip").Result;
            project.SaveCompositionAsync(new MediaComposition()).Wait();
            return OpenFromList((ProjectsViewModel)((HubViewModel)Phone.Start().DataContext).Sections[1]);
        }

        static StoryboardViewModel OpenFromList(ProjectsViewModel projects)
        {
            // Single requires exactly one project in the list. Clicking that project opens its
            // storyboard page.
            Application.RunOnUIThread(() => Find<ListView>((FrameworkElement)projects.GetView(), "Projects").PerformItemClick(projects.Projects.Single()));
            return (StoryboardViewModel)Phone.Page<StoryboardView>().DataContext;
        }

        /// <summary>Clicks the timeline's button (Add, AddToStart).</summary>
        internal static void Click(StoryboardViewModel storyboard, string button) => Phone.Click((FrameworkElement)storyboard.VideoTimeline.GetView(), button);

        /// <summary>The named control of the clip's row in the timeline.</summary>
        internal static T OnClip<T>(StoryboardViewModel storyboard, int index, string name)
        {
            var clips = Find<ListView>((FrameworkElement)storyboard.VideoTimeline.GetView(), "Clips");
            // ContentFromItem gives the row shown for the clip at that index, and the control is
            // looked up by name within that row.
            return Find<T>((FrameworkElement)clips.ContentFromItem(storyboard.VideoTimeline.Clips[index]), name);
        }

        static void Tap(StoryboardViewModel storyboard, int index, string name) => OnClip<UIElement>(storyboard, index, name).PerformTap(new Point());

        static void TapTrack(StoryboardViewModel storyboard) => Find<UIElement>((FrameworkElement)storyboard.AudioTimeline.GetView(), "TrackRoot").PerformTap(new Point());

        static T Find<T>(FrameworkElement view, string name) => (T)view.FindName(name);

        /// <summary>
        /// The play/pause button is found as the parent of its named icon.
        /// </summary>
        static void PlayPause(CustomMediaPlayerView player) => ((Button)Find<ContentControl>(player, "PlayPauseIcon").Parent).PerformClick();

        static void Select<T>(FrameworkElement view, string name, Func<T, bool> item)
        {
            var list = Find<ListBox>(view, name);
            // The first item in the list's source that matches becomes selected. First throws when
            // nothing matches.
            list.SelectedItem = ((IEnumerable)list.ItemsSource).OfType<T>().First(item);
        }

        static void Choose(Action openAddMenu, params string[] files)
        {
            // The picker returns these files once Choose is clicked on the add menu that
            // openAddMenu brings up.
            Phone.Picking(() => Phone.Answer<AddClipContextMenuView>(openAddMenu, m => Phone.Click(m, "Choose")), files);
        }

        /// <summary>
        /// The close button is the only Button directly inside DialogRoot; Single fails if there is
        /// more than one.
        /// </summary>
        static void ClosePreview(PreviewDialogView preview) => Find<Grid>(preview, "DialogRoot").Children.OfType<Button>().Single().PerformClick();

        static Project Saved() => Phone.SavedProjects().Single();

        static MediaComposition SavedComposition() => Saved().LoadCompositionAsync().Result;

        /// <summary>
        /// Every call rewrites the same beach.mp4 with the given length.
        /// </summary>
        string Video(int seconds) => Phone.Video(Path.Combine(Root, "beach.mp4"), seconds);

        string Image() => Phone.Image(Path.Combine(Root, "sunset.png"));

        [Fact]
        public void OpeningListsClipsAndMusicAndShowsTheHelpOnlyTheFirstTime()
        {
            var storyboard = Open();
            // This is read before anything is added, so it holds what a first opening shows.
            var firstTime = storyboard.HelpVisible;
            Choose(() => Click(storyboard, "Add"), Video(4));
            // The first tap on the empty track picks the music; it does not open a menu.
            Phone.Picking(() => Application.RunOnUIThread(() => TapTrack(storyboard)), Phone.Wav(Path.Combine(Root, "music.wav"), 6));
            Application.RunOnUIThread(() =>
            {
                // HideHelp is clicked, then the frame goes back to the hub so the project can be
                // opened afresh from its list.
                Phone.Click(Phone.Page<Page>(), "HideHelp");
                ((Frame)Window.Current.Content).GoBack();
            });
            var reopened = OpenFromList((ProjectsViewModel)((HubViewModel)Phone.Page<HubView>().DataContext).Sections[1]);
            Assert.True(firstTime);
            Assert.False(reopened.HelpVisible);
            Assert.Equal(TimeSpan.FromSeconds(4), Assert.Single(reopened.VideoTimeline.Clips).Clip.TrimmedDuration);
            // The track is known by its file name without the extension.
            Assert.Equal("music", reopened.AudioTimeline.CurrentTrack.Filename);
            // The duration follows the 4 s video, not the 6 s music.
            Assert.Equal(TimeSpan.FromSeconds(4), reopened.Duration);
        }

        [Fact]
        public void RenamingAndDeletingTheProject()
        {
            Open();
            // The storyboard's title opens the name dialog; Enter in the name saves.
            Phone.Answer<ProjectNameDialogView>(() => Phone.Click(Phone.Page<Page>(), "EditProjectName"), d =>
            {
                Find<TextBox>(d, "EnteredName").Text = "Road trip";
                Find<TextBox>(d, "EnteredName").PerformKeyUp(VirtualKey.Enter);
            });
            // Both the stored project and the page title carry the new name.
            Assert.Equal("Road trip", Saved().Name);
            Assert.Equal("Road trip", Find<TextBlock>(Phone.Page<Page>(), "Project_Name").Text);

            Phone.Answer<MessageDialogView>(() => Phone.Click(Phone.Page<Page>(), "Delete"), d => Phone.Click(d, "Confirm"));
            Assert.Empty(Phone.SavedProjects());
            // Deleting asks for confirmation first, then leaves the storyboard for the hub.
            Assert.IsType<HubView>(Phone.Page<Page>());
        }

        [Fact]
        public void PickedFilesGoInWhereTheAddMenuWasOpened()
        {
            var storyboard = Open();
            Choose(() => Click(storyboard, "Add"), Video(4));
            // AddToStart puts the image in front of the 4 s video.
            Choose(() => Click(storyboard, "AddToStart"), Image());
            // The "+" after a clip inserts behind it.
            Choose(() => OnClip<Button>(storyboard, 0, "Add").PerformClick(), Phone.Video(Path.Combine(Root, "harbour.mp4"), 2));

            var clips = SavedComposition().Clips;
            // The image's 20 s comes first, then harbour's 2 s inserted behind it, then beach's 4
            // s, giving 20, 2, 4.
            Assert.Equal(new[] { 20.0, 2, 4 }, clips.Select(c => c.OriginalDuration.TotalSeconds));
            // The indices follow the new order, 0 to 2, after the inserts.
            Assert.Equal(new[] { 0, 1, 2 }, storyboard.VideoTimeline.Clips.Select(c => c.Index));
            // Written for a project edited now: the live tile shows the video's first frame.
            Assert.True(File.Exists(Path.Combine(Root, "Local", "tiles", Saved().Id.ToString(), "0.png")));
        }

        [Fact]
        public void ANewTitleTakesTheTextFontColoursSizeAndDurationChosen()
        {
            var storyboard = Open();
            Application.RunOnUIThread(async () =>
            {
                // Both dialogs are awaited inside one UI-thread run, so the title dialog opens
                // from the menu that is still on screen.
                var menu = await Phone.Next<AddClipContextMenuView>(() => Click(storyboard, "Add"));
                var d = await Phone.Next<TitleMediaClipEditDialogView>(() => Phone.Click(menu, "Title"));
                Find<TextBox>(d, "Text").Text = "Day one";
                Select<Font>(d, "Fonts", f => f.Id == 1);
                // Backgrounds and Foregrounds are chosen by their place in the source: the third
                // entry and the second entry.
                Find<ListBox>(d, "Backgrounds").SelectedItem = ((IList)Find<ListBox>(d, "Backgrounds").ItemsSource)[2];
                Find<ListBox>(d, "Foregrounds").SelectedItem = ((IList)Find<ListBox>(d, "Foregrounds").ItemsSource)[1];
                Find<Slider>(d, "Size").Value = 40;
                Find<Slider>(d, "Duration").Value = 8;
                Phone.Click(d, "Confirm");
            });

            // With Duration 8, the 20 s image is trimmed by 12 s from its end.
            var title = Assert.Single(SavedComposition().Clips);
            // The stored data is the text, the font id, the two colour positions (2 and 1, as
            // chosen) and the size, all as strings.
            Assert.Equal(new[] { "Day one", "1", "2", "1", "40" }, new[] { Keys.Text, Keys.Font, Keys.Background, Keys.Foreground, Keys.Size }.Select(k => title.UserData[k]));
            // A title is a 20 s image trimmed down to its duration.
            Assert.Equal(TimeSpan.FromSeconds(12), title.TrimTimeFromEnd);

            // Tapping the title in the timeline edits it.
            Phone.Answer<TitleMediaClipEditDialogView>(() => Tap(storyboard, 0, "Thumbnail"), d =>
            {
                Find<TextBox>(d, "Text").Text = "Day two";
                Phone.Click(d, "Confirm");
            });
            // Editing changes the clip's data in place, and the composition still holds a single
            // clip.
            Assert.Equal("Day two", Assert.Single(SavedComposition().Clips).UserData[Keys.Text]);
        }

        [Fact]
        public void SplitHalvesShareTheFileTokenUntilBothAreRemoved()
        {
            var storyboard = Open();
            var timeline = storyboard.VideoTimeline;
            Choose(() => Click(storyboard, "Add"), Video(4));
            var seek = TimeSpan.Zero;
            Application.RunOnUIThread(async () =>
            {
                var menu = await Phone.Next<MediaClipContextMenuView>(() => Tap(storyboard, 0, "Menu"));
                var d = await Phone.Next<SplitMediaClipDialogView>(() => Phone.Click(menu, "Split"));
                // Paused first, so the split point does not follow the playing preview.
                PlayPause(Find<CustomMediaPlayerView>(d, "PreviewElement"));
                var split = Find<SplitSlider>(d, "SplitSlider");
                // The split slider counts milliseconds here. 1000 on the 4 s clip gives halves of
                // 1 s and 3 s, and the paused preview sits at about 1 s.
                split.PerformDrag(() => split.Value = 1000);
                seek = Find<CustomMediaPlayerView>(d, "PreviewElement").PlayerPosition;
                Phone.Click(d, "Confirm");
            });
            Assert.Equal(1, seek.TotalSeconds, 1);
            var halves = SavedComposition().Clips;
            // Both halves carry the permission token of the one picked file.
            var token = halves[0].UserData[Keys.PermissionToken];
            Assert.Equal(new[] { 1.0, 3.0 }, halves.Select(c => c.TrimmedDuration.TotalSeconds));
            Assert.Equal(token, halves[1].UserData[Keys.PermissionToken]);

            // Once a split from the menu is cancelled, the app bar's 'preview' can be tapped again.
            Application.RunOnUIThread(async () =>
            {
                var menu = await Phone.Next<MediaClipContextMenuView>(() => Tap(storyboard, 0, "Menu"));
                // Cancelling the split must leave nothing that stops the Preview button from
                // opening its dialog.
                Phone.Click(await Phone.Next<SplitMediaClipDialogView>(() => Phone.Click(menu, "Split")), "Cancel");
            });
            Phone.Answer<PreviewDialogView>(() => Phone.Click(Phone.Page<Page>(), "Preview"), ClosePreview);

            // A tap beside the menu closes it.
            MediaClipContextMenuView beside = null;
            // beside keeps the menu so its popup can be checked after the tap on the page.
            Phone.Answer<MediaClipContextMenuView>(() => Tap(storyboard, 0, "Menu"), m => { beside = m; Phone.Page<Page>().PerformTap(new Point()); });
            Assert.False(((Popup)beside.Parent).IsOpen);

            Phone.Answer<MediaClipContextMenuView>(() => Tap(storyboard, 0, "Menu"), m => Phone.Click(m, "Delete"));
            Assert.Single(SavedComposition().Clips);
            // After one half is deleted, the token stays in the future access list because the
            // other half still holds it. Removing the second half releases the token.
            Assert.True(StorageApplicationPermissions.FutureAccessList.ContainsItem(token));

            Phone.Answer<MediaClipContextMenuView>(() => Tap(storyboard, 0, "Menu"), m => Phone.Click(m, "Delete"));
            Assert.Empty(SavedComposition().Clips);
            Assert.False(StorageApplicationPermissions.FutureAccessList.ContainsItem(token));
        }

        [Fact]
        public void ReplacingAndReorderingClips()
        {
            var storyboard = Open();
            var timeline = storyboard.VideoTimeline;
            Choose(() => Click(storyboard, "Add"), Video(4));
            // This gives two clips of 4 s and 2 s; Video rewrites the same file for each.
            Choose(() => Click(storyboard, "Add"), Video(2));
            Phone.Picking(() => Application.RunOnUIThread(async () =>
            {
                var menu = await Phone.Next<MediaClipContextMenuView>(() => Tap(storyboard, 0, "Menu"));
                // Replace opens the add menu again, and Choose there swaps clip 0 for the picked
                // image.
                Phone.Click(await Phone.Next<AddClipContextMenuView>(() => Phone.Click(menu, "Replace")), "Choose");
            }), Image());
            Assert.Equal(new[] { "Image", "Video" }, SavedComposition().Clips.Select(c => c.UserData[Keys.Type]));

            // The row's Image shows the very BitmapImage that the view model holds for the clip.
            Assert.Same(timeline.Clips[0].ThumbnailImage, Assert.IsType<BitmapImage>(OnClip<Image>(storyboard, 0, "Thumbnail").Source));
            var addOpened = new List<bool>();

            Application.RunOnUIThread(() =>
            {
                // Holding a clip switches reordering on and off; meanwhile a tap on a clip or an add button opens nothing.
                OnClip<UIElement>(storyboard, 0, "Thumbnail").PerformHold(HoldingState.Started);
                Tap(storyboard, 0, "Thumbnail");
                foreach (var add in new[] { "AddToStart", "Add" })
                {
                    Click(storyboard, add);
                    // Records whether any popup opened after each add button. Both must stay false
                    // while reordering is on.
                    addOpened.Add(((Panel)Phone.Page<Page>().Content).Children.OfType<Popup>().Any(p => p.IsOpen));
                }
                // The list moves a dragged item by removing and inserting it.
                var dragged = timeline.Clips[1];
                timeline.Clips.RemoveAt(1);
                timeline.Clips.Insert(0, dragged);
                // Holding the list itself switches reordering off again, and the moved order is
                // saved.
                Find<UIElement>((FrameworkElement)timeline.GetView(), "Clips").PerformHold(HoldingState.Started);
            });
            Assert.DoesNotContain(((Panel)Phone.Page<Page>().Content).Children.OfType<Popup>(), p => p.IsOpen);
            // Moving the 2 s video in front of the image gives Video, Image in storage.
            Assert.Equal(new[] { "Video", "Image" }, SavedComposition().Clips.Select(c => c.UserData[Keys.Type]));
            Assert.False(timeline.ReorderEnabled);
            Assert.Equal(new[] { false, false }, addOpened);
            // With reordering off, tapping the thumbnail opens the edit dialog again.
            Phone.Answer<MediaClipEditDialogView>(() => Tap(storyboard, 0, "Thumbnail"), d => Phone.Click(d, "Cancel"));
            Choose(() => Click(storyboard, "Add"), Video(1));
            // An ordinary pick adds its clip again, making three in all.
            Assert.Equal(3, SavedComposition().Clips.Count);
            // A pick that comes back while reordering is on (the closing menu tapped away, a clip held) adds its clip once.
            Phone.Picking(() => Application.RunOnUIThread(async () =>
            {
                Phone.Click(await Phone.Next<AddClipContextMenuView>(() => Click(storyboard, "Add")), "Choose");
                // The tap and hold happen before the pick returns and leave reordering switched
                // on.
                Tap(storyboard, 0, "Thumbnail");
                OnClip<UIElement>(storyboard, 0, "Thumbnail").PerformHold(HoldingState.Started);
            }), Video(1));
            Assert.True(timeline.ReorderEnabled);
            // The pick's clip is added once, making four.
            Assert.Equal(4, SavedComposition().Clips.Count);
        }

        [Fact]
        public void AVideoClipKeepsItsTrimVolumeAndEffect()
        {
            var storyboard = Open();
            Choose(() => Click(storyboard, "Add"), Video(4));
            var seek = TimeSpan.Zero;
            var previewed = TimeSpan.Zero;
            Phone.Answer<MediaClipEditDialogView>(() => Tap(storyboard, 0, "Thumbnail"), d =>
            {
                Phone.Click(d, "TrimTitle");
                var trim = Find<RangeSlider>(d, "TrimSlider");
                trim.PerformDrag(() =>
                {
                    // The values are milliseconds of the 4 s clip. The lower thumb goes to 500,
                    // then the upper at 300 pulls it down to 300, and the upper ends at 3000.
                    trim.LowerValue = 500;
                    // The upper thumb moved below the lower one takes it along.
                    trim.UpperValue = 300;
                    trim.UpperValue = 3000;
                });
                // The preview plays the trimmed part only.
                previewed = Find<MediaElement>(Find<CustomMediaPlayerView>(d, "PreviewElement"), "PlayerElement").NaturalDuration.TimeSpan;
                // Moving the position thumb seeks the trimmed preview.
                trim.PerformDrag(() => trim.Value = 2000);
                // The position thumb at 2000 is 1700 ms past the 300 ms trim start, so the trimmed
                // preview seeks to 1.7 s.
                seek = Find<CustomMediaPlayerView>(d, "PreviewElement").PlayerPosition;
                Phone.Click(d, "VolumeTitle");
                // Each tab shows its own panel only.
                Assert.Equal(new[] { Visibility.Visible, Visibility.Collapsed, Visibility.Collapsed }, new[] { "VolumeRoot", "TrimRoot", "EffectsRoot" }.Select(n => Find<UIElement>(d, n).Visibility));
                // Volume is a fraction and is saved on the clip as 0.5.
                Find<Slider>(d, "Volume").Value = 0.5;
                Phone.Click(d, "EffectsTitle");
                Select<Effect>(d, "Effects", e => e.Id == 2);
                Phone.Click(d, "Confirm");
            });

            var clip = Assert.Single(SavedComposition().Clips);
            // Trimming 300 ms from the start and 4 - 3 = 1 s from the end leaves the 2.7 s that
            // the preview played.
            Assert.Equal(new[] { 0.3, 1, 0.5 }, new[] { clip.TrimTimeFromStart.TotalSeconds, clip.TrimTimeFromEnd.TotalSeconds, clip.Volume });
            Assert.Equal(1.7, seek.TotalSeconds, 1);
            Assert.Equal(TimeSpan.FromSeconds(2.7), previewed);
            Assert.Equal("2", clip.UserData[Keys.SelectedEffect]);
            // The effect chosen as id 2 is stored both as its id and as one effect definition.
            Assert.Equal("VintageFilter.VintageEffect", Assert.Single(clip.VideoEffectDefinitions).ActivatableClassId);
        }

        [Fact]
        public void AnImageClipIsTrimmedToItsDurationAndKeepsItsEffect()
        {
            var storyboard = Open();
            Choose(() => Click(storyboard, "Add"), Image());
            Phone.Answer<ImageMediaClipEditDialogView>(() => Tap(storyboard, 0, "Thumbnail"), d =>
            {
                // The slider stops at the 20 s its markup sets.
                Find<Slider>(d, "Duration").Value = 30;
                Select<Effect>(d, "Effects", e => e.Id == 1);
                Phone.Click(d, "Confirm");
            });

            var clip = Assert.Single(SavedComposition().Clips);
            // Asking for 30 s leaves the 20 s image untrimmed: the trim is 0 and the trimmed
            // length is 20.
            Assert.Equal(new[] { 20.0, 0, 20 }, new[] { clip.OriginalDuration, clip.TrimTimeFromEnd, clip.TrimmedDuration }.Select(t => t.TotalSeconds));
            // Effect id 1 becomes the clip's one effect definition.
            Assert.Equal("GrayscaleTransform.GrayscaleEffect", Assert.Single(clip.VideoEffectDefinitions).ActivatableClassId);
        }

        [Fact]
        public void AChosenTransitionAndItsDurationAreKeptOnTheClip()
        {
            var storyboard = Open();
            Choose(() => Click(storyboard, "Add"), Video(4));
            var preview = MediaElementState.Closed;
            Phone.Answer<TransitionEditDialogView>(() => OnClip<Button>(storyboard, 0, "Transition").PerformClick(), d =>
            {
                var player = Find<CustomMediaPlayerView>(d, "PreviewElement");
                // The preview is paused before a transition is chosen.
                PlayPause(player);
                // The paused preview opens again with the chosen transition.
                Select<Transition>(d, "AvailableTransitions", t => t.Id == (int)TransitionType.CrossFade);
                // This is read right after choosing, so it shows the preview being opened again.
                preview = Find<MediaElement>(player, "PlayerElement").CurrentState;
                Find<Slider>(d, "Duration").Value = 1.5;
                Phone.Click(d, "Confirm");
            });

            var clip = Assert.Single(SavedComposition().Clips);
            Assert.Equal(MediaElementState.Opening, preview);
            // The transition is stored by its number, together with its duration, both as strings.
            Assert.Equal(new[] { "1", "1.5" }, new[] { clip.UserData["Transition"], clip.UserData["TransitionDuration"] });
            // A transition adds two effect definitions, one for its beginning and one for its end.
            Assert.Equal(new[] { EffectsService.EffectTypes.TransitionBegin, EffectsService.EffectTypes.TransitionEnd },
                clip.VideoEffectDefinitions.Select(e => e.Properties[EffectsService.PropertyKeys.Type]));
        }

        [Fact]
        public void BackgroundMusicIsTrimmedLoopedSetAndRemoved()
        {
            var storyboard = Open();
            Choose(() => Click(storyboard, "Add"), Video(4));
            var audio = storyboard.AudioTimeline;
            // The first tap on the empty track picks the 6 s music.
            Phone.Picking(() => Application.RunOnUIThread(() => TapTrack(storyboard)), Phone.Wav(Path.Combine(Root, "music.wav"), 6));
            Application.RunOnUIThread(async () =>
            {
                // With a track set, the next tap opens its menu instead.
                var menu = await Phone.Next<BackgroundAudioTrackContextMenuView>(() => TapTrack(storyboard));
                var d = await Phone.Next<BackgroundAudioTrackEditDialogView>(() => Phone.Click(menu, "Edit"));
                Phone.Click(d, "TrimTitle");
                var trim = Find<RangeSlider>(d, "TrimSlider");
                // On the 6 s track, 1000 and 5000 leave 1 s trimmed at each end.
                trim.LowerValue = 1000;
                trim.UpperValue = 5000;
                Phone.Click(d, "LoopTitle");
                Find<ToggleSwitch>(d, "IsLooped").IsOn = true;
                Phone.Click(d, "VolumeTitle");
                Find<Slider>(d, "Volume").Value = 0.3;
                Phone.Click(d, "Confirm");
            });

            var track = Assert.Single(SavedComposition().BackgroundAudioTracks);
            Assert.Equal(new[] { 1.0, 1, 0.3 }, new[] { track.TrimTimeFromStart.TotalSeconds, track.TrimTimeFromEnd.TotalSeconds, track.Volume });
            // The flag under the key rendering reads to repeat the music to the video's end.
            Assert.Equal("True", track.UserData[Keys.IsLooped]);

            Phone.Answer<BackgroundAudioTrackContextMenuView>(() => TapTrack(storyboard), m => Phone.Click(m, "Delete"));
            // Delete removes the track from storage and clears the timeline's current track.
            Assert.Empty(SavedComposition().BackgroundAudioTracks);
            Assert.Null(audio.CurrentTrack);
        }

        [Fact]
        public void PreviewPlaysTheSavedCompositionPausesAndCloses()
        {
            var storyboard = Open();
            Choose(() => Click(storyboard, "Add"), Video(4));
            // preview and player are kept outside so their closed state can be checked once Answer
            // returns.
            PreviewDialogView preview = null;
            CustomMediaPlayerView player = null;
            var states = new MediaElementState[2];
            Phone.Answer<PreviewDialogView>(() => Phone.Click(Phone.Page<Page>(), "Preview"), d =>
            {
                preview = d;
                player = Find<CustomMediaPlayerView>(d, "MediaPlayer");
                var element = Find<MediaElement>(player, "PlayerElement");
                // The preview plays the saved 4 s composition and is already playing when its
                // dialog opens.
                Assert.Equal(TimeSpan.FromSeconds(4), element.NaturalDuration.TimeSpan);
                states[0] = element.CurrentState;
                PlayPause(player);
                states[1] = element.CurrentState;
                // Closing goes through the dialog's only close button.
                ClosePreview(d);
            });
            Assert.Equal(new[] { MediaElementState.Playing, MediaElementState.Paused }, states);
            Assert.False(((Popup)preview.Parent).IsOpen);
            // The closed player's position no longer ticks.
            Assert.False(player.PositionTimerEnabled);
        }
    }
}
