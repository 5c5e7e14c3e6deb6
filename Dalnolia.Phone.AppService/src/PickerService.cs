/*
 * Opens file and folder pickers with the pick-and-continue calls, which deliver their result when
 * the app is activated again rather than to the calling method. Each picker stores the caller's
 * key under "Source" in its ContinuationData. ShouldAcceptMessage compares that key on return, so
 * only the matching receiver handles the result. The key is also used as SettingsIdentifier, so
 * pickers opened with different keys keep separate picker settings.
 */
using System.Linq;
using Dalnolia.Common.Extensions;
using Windows.Storage;
using Windows.Storage.Pickers;

namespace Dalnolia.Phone.AppService
{
    public class PickerService
    {
        /// <summary>
        /// Extensions are matched without case against StorageFile.FileType in IsVideoFile.
        /// </summary>
        private readonly string[] _videoExtensons = new[] { ".mp4", ".wmv" };
        /// <summary>
        /// Image types are only offered by the media picker; IsVideoFile checks the video list
        /// alone.
        /// </summary>
        private readonly string[] _imageExtensons = new[] { ".png", ".jpg" };

        public const string InsertionIndexKey = "InsertionIndex";
        private const string SourceKey = "Source";

        public bool IsVideoFile(StorageFile file)
        {
            // FileType includes the leading dot, and lowercasing lets ".MP4" match ".mp4".
            return _videoExtensons.Contains(file.FileType.ToLowerInvariant());
        }

        public void ShowMediaPicker(string key, string commitText, int insertionIndex = -1)
        {
            var filePicker = new FileOpenPicker { CommitButtonText = commitText, SettingsIdentifier = key, SuggestedStartLocation = PickerLocationId.VideosLibrary, ViewMode = PickerViewMode.Thumbnail };
            // Video and image extensions are both added, so one picker lets the user select files
            // of either kind.
            _videoExtensons.ForEach(e => filePicker.FileTypeFilter.Add(e));
            _imageExtensons.ForEach(e => filePicker.FileTypeFilter.Add(e));

            filePicker.ContinuationData.Add(SourceKey, key);
            // The index goes back to the receiver with the result. The default of -1 is stored
            // unchanged when the caller gives no index.
            filePicker.ContinuationData.Add(InsertionIndexKey, insertionIndex);

            // Several files can be picked; the selection arrives with the continuation data on
            // reactivation.
            filePicker.PickMultipleFilesAndContinue();
        }

        public void ShowAudioPicker(string key, string commitText)
        {
            var filePicker = new FileOpenPicker { CommitButtonText = commitText, SettingsIdentifier = key, SuggestedStartLocation = PickerLocationId.MusicLibrary, ViewMode = PickerViewMode.Thumbnail };
            // Only .mp3 and .wav files are offered, and just one file can be picked.
            filePicker.FileTypeFilter.Add(".mp3");
            filePicker.FileTypeFilter.Add(".wav");

            filePicker.ContinuationData.Add(SourceKey, key);

            filePicker.PickSingleFileAndContinue();
        }

        public void ShowFolderPicker(string key, string commitText)
        {
            var folderPicker = new FolderPicker { CommitButtonText = commitText, SettingsIdentifier = key, SuggestedStartLocation = PickerLocationId.PicturesLibrary, ViewMode = PickerViewMode.Thumbnail };
            folderPicker.ContinuationData.Add(SourceKey, key);
            folderPicker.PickFolderAndContinue();
        }

        public bool ShouldAcceptMessage(Windows.Foundation.Collections.ValueSet continuationData, string key)
        {
            // ContainsKey is checked first so results without a "Source" entry are rejected rather
            // than failing on the indexer.
            return continuationData.ContainsKey(SourceKey) && continuationData[SourceKey].Equals(key);
        }
    }
}
