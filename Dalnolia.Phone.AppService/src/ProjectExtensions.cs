/*
 * Saves and reads a project's media composition as a file in a "projects" folder under the app's
 * local data folder. The folder is opened, or created if absent, on every call. The existence
 * check and load swallow all exceptions and return false or null. Save instead wraps any failure
 * in an ApplicationException that names the project id.
 */
using System;
using System.Threading.Tasks;
using Dalnolia.Common;
using Dalnolia.Phone.Common.Extensions;
using Dalnolia.Model;
using Windows.Media.Editing;
using Windows.Storage;

namespace Dalnolia.Phone.AppService
{
    public static class ProjectExtensions
    {
        /// <summary>
        /// OpenIfExists creates the folder on first use and reuses it afterwards, so callers never
        /// need to create it beforehand.
        /// </summary>
        static Task<StorageFolder> GetProjectFolderAsync()
        {
            return ApplicationData.Current.LocalFolder.CreateFolderAsync("projects",CreationCollisionOption.OpenIfExists).AsTask();
        }

        public static async Task<bool> CompositionExistsAsync(this Project project)
        {
            try
            {
                var folder = await GetProjectFolderAsync();
                return await folder.FileExistsAsync(project.CompositionFilename);
            }
            catch
            {
                // Any failure, including failing to open the folder, is reported as "no
                // composition".
                return false;
            }
        }

        public static async Task<MediaComposition> LoadCompositionAsync(this Project project)
        {
            try
            {
                var folder = await GetProjectFolderAsync();
                var file = await folder.GetFileAsync(project.CompositionFilename);

                return await MediaComposition.LoadAsync(file);
            }
            catch
            {
                // A missing file and an unreadable composition both yield null, so callers cannot
                // tell them apart.
                return null;
            }
        }

        public static async Task SaveCompositionAsync(this Project project, MediaComposition composition)
        {
            try
            {
                var folder = await GetProjectFolderAsync();
                // ReplaceExisting means each save overwrites the project's previous composition
                // file.
                var file = await folder.CreateFileAsync(project.CompositionFilename,CreationCollisionOption.ReplaceExisting);
                await composition.SaveAsync(file);
            }
            catch (Exception ex)
            {
                // The underlying exception is kept as the inner exception for diagnosis.
                throw new Dalnolia.Common.ApplicationException(String.Format("Save Composition for project {0} failed", project.Id), ex);
            }
        }
    }
}
