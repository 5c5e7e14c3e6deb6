// Stand-in for Windows.Storage.AccessCache: the app's future-access list, tokens for files and
// folders kept in AccessList.json under the phone root.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Windows.Foundation;

namespace Windows.Storage.AccessCache
{
    public static class StorageApplicationPermissions
    {
        static readonly StorageItemAccessList _futureAccessList = new StorageItemAccessList();

        public static StorageItemAccessList FutureAccessList { get { return _futureAccessList; } }
    }

    /// <summary>
    /// This stub keeps any number of entries, whereas the Windows future-access list holds at most
    /// 1000 items.
    /// </summary>
    public sealed class StorageItemAccessList
    {
        internal StorageItemAccessList()
        {
        }

        static string File { get { return Path.Combine(PhoneFolders.Path, "AccessList.json"); } }

        static Dictionary<string, string> Load()
        {
            return global::System.IO.File.Exists(File)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(global::System.IO.File.ReadAllText(File))
                : new Dictionary<string, string>();
        }

        static void Save(Dictionary<string, string> entries)
        {
            Directory.CreateDirectory(PhoneFolders.Path);
            global::System.IO.File.WriteAllText(File, JsonSerializer.Serialize(entries));
        }

        public string Add(IStorageItem file)
        {
            var entries = Load();
            var token = Guid.NewGuid().ToString("B").ToUpperInvariant();
            entries[token] = file.Path;
            Save(entries);
            return token;
        }

        public void Remove(string token)
        {
            var entries = Load();
            if (!entries.Remove(token))
                throw new ArgumentException("The token is not in the list.", "token");
            Save(entries);
        }

        public bool ContainsItem(string token)
        {
            return Load().ContainsKey(token);
        }

        static string PathOf(string token)
        {
            string path;
            if (!Load().TryGetValue(token, out path))
                throw new ArgumentException("The token is not in the list.", "token");
            return path;
        }

        public IAsyncOperation<StorageFile> GetFileAsync(string token)
        {
            return Op.Do(() => StorageFile.At(PathOf(token)));
        }

        public IAsyncOperation<StorageFolder> GetFolderAsync(string token)
        {
            return Op.Do(() => StorageFolder.At(PathOf(token)));
        }
    }
}
