using System;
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
using Dalnolia.Phone.Common.Storage;
using Windows.Graphics.Imaging;
using Windows.Media.Editing;
using Windows.Phone.UI.Input;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;

namespace Dalnolia.Tests
{
    /// <summary>The app as the phone starts it, and what the user does on its pages.</summary>
    static class Phone
    {
        public static HubView Start()
        {
            Application.Start(p => new App());
            return Page<HubView>();
        }

        /// <summary>The view of the hub's section (0: new project, 1: projects, 2: videos).</summary>
        public static FrameworkElement Section(HubView hub, int index) => (FrameworkElement)((HubViewModel)hub.DataContext).Sections[index].GetView();

        public static T Page<T>()
        {
            return (T)((Frame)Window.Current.Content).Content;
        }

        /// <summary>
        /// Runs the start (UI work) and gives the new dialog it brings up. The dialog is looked for off the UI
        /// thread, so the UI work (a picker's return, an awaited dialog) runs on meanwhile.
        /// </summary>
        public static async Task<T> Next<T>(Action start) where T : FrameworkElement
        {
            var old = Dialogs<T>();
            start();
            var shown = await Task.Run(async () =>
            {
                T dialog;
                while ((dialog = Dialogs<T>().Except(old).LastOrDefault()) == null)
                    await Task.Delay(10);
                return dialog;
            });
            // Lets the dialog's Loaded, queued when it was shown, run first.
            await Task.Yield();
            return shown;
        }

        public static void Answer<T>(Action start, Action<T> answer) where T : FrameworkElement
        {
            Application.RunOnUIThread(async () => answer(await Next<T>(start)));
        }

        static T[] Dialogs<T>()
        {
            try
            {
                return ((Panel)Page<Page>().Content).Children.OfType<Popup>().Where(p => p.IsOpen).Select(p => p.Child).OfType<T>().ToArray();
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

        /// <summary>Runs the steps with the host's picker answering with the files.</summary>
        public static void Picking(Action steps, params string[] files)
        {
            Environment.SetEnvironmentVariable("DALNOLIA_PHONE_PICK", string.Join(";", files));
            steps();
            Environment.SetEnvironmentVariable("DALNOLIA_PHONE_PICK", null);
        }

        /// <summary>Runs the steps and gives the lines the stand-ins (dialogs, launcher, share) printed meanwhile.</summary>
        public static string Printed(Action steps)
        {
            var console = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                steps();
            }
            finally
            {
                Console.SetOut(console);
            }
            return printed.ToString();
        }

        /// <summary>Starts the app and makes a project of picked videos of the given lengths in seconds; its storyboard opens.</summary>
        public static StoryboardViewModel NewProject(string root, string name, params double[] seconds)
        {
            var paths = seconds.Select((s, i) => Video(Path.Combine(root, name + i + ".mp4"), s)).ToArray();
            var hub = Start();
            Picking(() => Answer<ProjectNameDialogView>(() => Click(Section(hub, 0), "NewFromVideo"), d => EnterName(d, name)), paths);
            return (StoryboardViewModel)Page<StoryboardView>().DataContext;
        }

        public static Project[] SavedProjects()
        {
            return new ProjectsService(new JsonStorageService()).GetAllAsync().Result.ToArray();
        }

        /// <summary>Writes an MP4 of the given length at the path, and gives the path.</summary>
        public static string Video(string path, double seconds)
        {
            using (var stream = File.Create(path))
                MediaFileHeaders.WriteMp4(stream, TimeSpan.FromSeconds(seconds));
            return path;
        }

        public static string Image(string path)
        {
            File.WriteAllBytes(path, PngWriter.Blank(8, 8));
            return path;
        }

        /// <summary>Writes an 8 kHz 8-bit mono WAV of silence at the path, and gives the path.</summary>
        public static string Wav(string path, int seconds)
        {
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write("RIFF"u8); w.Write(36 + 8000 * seconds); w.Write("WAVEfmt "u8); w.Write(16);
                w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
                w.Write("data"u8); w.Write(8000 * seconds); w.Write(new byte[8000 * seconds]);
            }
            return path;
        }
    }
}
