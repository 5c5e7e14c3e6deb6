/*
 * Message bundling a StorageFolder with a ValueSet, both stored as given and exposed read-only;
 * neither is null-checked.
 */
using Windows.Foundation.Collections;
using Windows.Storage;

namespace Dalnolia.Phone.App.Messages
{
    public class FolderPickerCompletedMessage
    {
        private readonly StorageFolder _folder;
        private readonly ValueSet _data;

        public FolderPickerCompletedMessage(StorageFolder folder, ValueSet data)
        {
            _folder = folder;
            _data = data;
        }

        public StorageFolder Folder
        {
            get { return _folder; }
        }

        public ValueSet Data
        {
            get { return _data; }
        }
    }
}
