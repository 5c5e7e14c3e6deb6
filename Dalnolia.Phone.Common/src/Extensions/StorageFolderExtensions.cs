/*
 * Reports whether a named file exists in a storage folder by trying to open it, treating a missing
 * file as false.
 */
namespace Dalnolia.Phone.Common.Extensions
{
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using Windows.Storage;

    public static class StorageFolderExtensions
    {
        public static async Task<bool> FileExistsAsync(this StorageFolder folder, string filename)
        {
            // A null folder or blank name yields false without touching storage.
            if (folder == null)
                return false;

            if (String.IsNullOrWhiteSpace(filename))
                return false;

            // Only a missing file is caught; other failures still reach the caller.
            try
            {
                await folder.GetFileAsync(filename);
                return true;
            }
            catch (FileNotFoundException)
            {
                return false;
            }
        }
    }
}
