/*
 * Keeps objects as JSON text files in the app's local folder, one file per key. GetOrCreateAsync
 * reads and deserializes an existing file, and falls back to the creator callback when the file is
 * missing. The created value is not written here, so a caller pairs it with SaveAsync to persist
 * it.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Dalnolia.Common.Storage;
using Windows.Storage;

namespace Dalnolia.Phone.Common.Storage
{
    public class JsonStorageService : IStorageService
    {
        private static string CreateFilename(string key)
        {
            // Example: key "profile" maps to the file "profile.json".
            return String.Format("{0}.json", key);
        }

        public async Task<T> GetOrCreateAsync<T>(string key, Func<Task<T>> create)
        {
            string filename = CreateFilename(key);
            bool isNew = false;

            StorageFile storageFile;
            try
            {
                storageFile = await ApplicationData.Current.LocalFolder.GetFileAsync(filename);
                string json = await FileIO.ReadTextAsync(storageFile);
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (FileNotFoundException)
            {
                isNew = true;
            }

            if (!isNew)
                throw new InvalidOperationException();

            return await create();
        }

        public async Task SaveAsync<T>(string key, T value)
        {
            string filename = CreateFilename(key);
            // OpenIfExists reuses an existing file, and WriteTextAsync then replaces its whole
            // content.
            StorageFile storageFile = await ApplicationData.Current.LocalFolder.CreateFileAsync(filename, CreationCollisionOption.OpenIfExists);
            string json = JsonConvert.SerializeObject(value);
            await FileIO.WriteTextAsync(storageFile, json);
        }
    }
}
