/*
 * Hands out a thumbnail file for a published video, stored in a "thumbnails" folder under local
 * data.
 */
using System;
using System.Threading.Tasks;

using Dalnolia.Model;
using Windows.Storage;

namespace Dalnolia.Phone.AppService
{

    public static class PublishedVideoExtensions
    {
        public async static Task<StorageFile> GetThumbnailFileAsync(this PublishedVideo video)
        {
            var folder = await ApplicationData.Current.LocalFolder.CreateFolderAsync("thumbnails", CreationCollisionOption.OpenIfExists);
            
            // ReplaceExisting discards any earlier thumbnail with this name, so each call returns
            // an empty file to write.
            return await folder.CreateFileAsync(video.ThumbnailFilename,CreationCollisionOption.ReplaceExisting);
        }

    }
}
