/*
 * Message bundling the picked StorageFile collection with a ValueSet, both stored as the
 * references passed in and exposed read-only.
 */
using System.Collections.Generic;
using Windows.Foundation.Collections;
using Windows.Storage;

namespace Dalnolia.Phone.App.Messages
{
    public class FileOpenPickerCompletedMessage
    {
        private readonly ICollection<StorageFile> _files;
        private readonly ValueSet _data;

        /// <summary>
        /// Neither argument is checked for null.
        /// </summary>
        public FileOpenPickerCompletedMessage(ICollection<StorageFile> files, ValueSet data)
        {
            _files = files;
            _data = data;
        }

        public ICollection<StorageFile> Files
        {
            get { return _files; }
        }

        public ValueSet Data
        {
            get { return _data; }
        }
    }
}
