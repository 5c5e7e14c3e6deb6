// Stand-in for Windows.Storage.Pickers' phone pickers: what the user would pick is taken from the
// host (env DALNOLIA_PHONE_PICK, ';'-separated paths), and the result goes back to the app as a
// continuation activation, as on the phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Windows.ApplicationModel.Activation;
using Windows.Foundation.Collections;

namespace Windows.Storage.Pickers
{
    public enum PickerLocationId { MusicLibrary, PicturesLibrary, VideosLibrary }

    public enum PickerViewMode { List, Thumbnail }

    /// <summary>
    /// Not a Windows type: holds the continuation of the last picker shown until the phone's
    /// Application stand-in takes it and hands it to App.OnActivated.
    /// </summary>
    public static class PickerHost
    {
        static IActivatedEventArgs _pending;

        /// <summary>The waiting continuation, or null; each one is handed out once.</summary>
        public static IActivatedEventArgs TakePending()
        {
            var pending = _pending;
            _pending = null;
            return pending;
        }

        internal static void Continue(IActivatedEventArgs args)
        {
            _pending = args;
        }

        /// <summary>The host's picks: existing paths only.</summary>
        internal static IEnumerable<string> Picks()
        {
            var picks = Environment.GetEnvironmentVariable("DALNOLIA_PHONE_PICK") ?? string.Empty;
            return picks.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim())
                .Where(p => File.Exists(p) || Directory.Exists(p)).Select(p => global::System.IO.Path.GetFullPath(p));
        }
    }

    public sealed class FileOpenPicker
    {
        public FileOpenPicker()
        {
            FileTypeFilter = new List<string>();
            ContinuationData = new ValueSet();
        }

        public string CommitButtonText { get; set; }
        public string SettingsIdentifier { get; set; }
        public PickerLocationId SuggestedStartLocation { get; set; }
        public PickerViewMode ViewMode { get; set; }
        public IList<string> FileTypeFilter { get; private set; }
        public ValueSet ContinuationData { get; private set; }

        /// <summary>Files of the filter's types only ("*" takes all), as the picker would list.</summary>
        IReadOnlyList<StorageFile> Picked()
        {
            return PickerHost.Picks().Where(File.Exists)
                .Where(p => FileTypeFilter.Contains("*") || FileTypeFilter.Any(t => string.Equals(t, global::System.IO.Path.GetExtension(p), StringComparison.OrdinalIgnoreCase)))
                .Select(StorageFile.At).ToList();
        }

        public void PickMultipleFilesAndContinue()
        {
            PickerHost.Continue(new FileOpenPickerContinuationEventArgs(Picked(), ContinuationData));
        }

        public void PickSingleFileAndContinue()
        {
            PickerHost.Continue(new FileOpenPickerContinuationEventArgs(Picked().Take(1).ToList(), ContinuationData));
        }
    }

    public sealed class FolderPicker
    {
        public FolderPicker()
        {
            ContinuationData = new ValueSet();
        }

        public string CommitButtonText { get; set; }
        public string SettingsIdentifier { get; set; }
        public PickerLocationId SuggestedStartLocation { get; set; }
        public PickerViewMode ViewMode { get; set; }
        public ValueSet ContinuationData { get; private set; }

        public void PickFolderAndContinue()
        {
            var folder = PickerHost.Picks().Where(Directory.Exists).Select(StorageFolder.At).FirstOrDefault();
            PickerHost.Continue(new FolderPickerContinuationEventArgs(folder, ContinuationData));
        }
    }
}
