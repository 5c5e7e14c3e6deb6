// Stand-in for Windows.Storage.ApplicationData: the app's folders and settings containers, kept on the
// host under the phone's root folder (env DALNOLIA_PHONE_ROOT, default ./phone).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Windows.Foundation.Collections;

namespace Windows.Storage
{
    static class PhoneFolders
    {
        /// <summary>Read on each use, so a new value of the variable moves the whole phone.</summary>
        public static string Path
        {
            get
            {
                var root = Environment.GetEnvironmentVariable("DALNOLIA_PHONE_ROOT");
                return global::System.IO.Path.GetFullPath(string.IsNullOrEmpty(root) ? "phone" : root);
            }
        }

        public static StorageFolder Folder(string name, string displayName = null)
        {
            var path = global::System.IO.Path.Combine(Path, name);
            Directory.CreateDirectory(path);
            return new StorageFolder(path, displayName);
        }
    }

    public sealed class ApplicationData
    {
        static ApplicationData _current;
        readonly string _root;

        ApplicationData(string root)
        {
            _root = root;
            LocalFolder = PhoneFolders.Folder("Local");
            LocalSettings = new ApplicationDataContainer("Settings/Local");
            RoamingSettings = new ApplicationDataContainer("Settings/Roaming");
        }

        /// <summary>
        /// In Windows, Current is one object for the app's whole life. Here it is replaced by a new
        /// instance whenever the phone root read from the environment has changed since the last
        /// call.
        /// </summary>
        public static ApplicationData Current
        {
            get
            {
                var root = PhoneFolders.Path;
                if (_current == null || _current._root != root)
                    _current = new ApplicationData(root);
                return _current;
            }
        }

        public StorageFolder LocalFolder { get; private set; }
        public ApplicationDataContainer LocalSettings { get; private set; }
        /// <summary>
        /// These settings are only a folder on this host, so nothing roams between devices as
        /// Windows roaming settings can.
        /// </summary>
        public ApplicationDataContainer RoamingSettings { get; private set; }
    }

    public enum ApplicationDataCreateDisposition { Always, Existing }

    /// <summary>
    /// A folder under the phone root; its values live in values.json there, read and written on
    /// each access, so a container held across a change of root follows the current phone.
    /// </summary>
    public sealed class ApplicationDataContainer
    {
        readonly string _relativePath;

        internal ApplicationDataContainer(string relativePath)
        {
            _relativePath = relativePath;
        }

        internal string Directory { get { return Path.Combine(PhoneFolders.Path, _relativePath); } }

        public string Name { get { return Path.GetFileName(_relativePath); } }

        /// <summary>
        /// Each access reloads values.json, so a stored value comes back with its JSON kind rather
        /// than its own type, unlike Windows, which keeps the type. An int 5 is written as 5 and
        /// read back as a long, and a double 2.0 is written as 2 and also read back as a long. A
        /// DateTimeOffset comes back as a string, and arrays or objects come back as null.
        /// </summary>
        public IPropertySet Values { get { return new ApplicationDataContainerSettings(Path.Combine(Directory, "values.json")); } }

        public ApplicationDataContainer CreateContainer(string name, ApplicationDataCreateDisposition disposition)
        {
            var child = new ApplicationDataContainer(Path.Combine(_relativePath, Op.Child(".", name).Substring(2)));
            if (!global::System.IO.Directory.Exists(child.Directory))
            {
                if (disposition == ApplicationDataCreateDisposition.Existing)
                    throw new InvalidOperationException("The container does not exist: " + name);
                global::System.IO.Directory.CreateDirectory(child.Directory);
            }
            return child;
        }
    }

    /// <summary>A container's values, saved to their file on every change.</summary>
    sealed class ApplicationDataContainerSettings : IPropertySet
    {
        readonly string _file;
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public ApplicationDataContainerSettings(string file)
        {
            _file = file;
            if (!File.Exists(file))
                return;
            foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)))
                _values[pair.Key] = Read(pair.Value);
        }

        static object Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Number: return e.TryGetInt64(out var l) ? (object)l : e.GetDouble();
                default: return null;
            }
        }

        void Save()
        {
            global::System.IO.Directory.CreateDirectory(Path.GetDirectoryName(_file));
            File.WriteAllText(_file, JsonSerializer.Serialize(_values));
        }

        public object this[string key]
        {
            get { return _values.TryGetValue(key, out var value) ? value : null; }
            set { _values[key] = value; Save(); }
        }

        public ICollection<string> Keys { get { return _values.Keys; } }
        public ICollection<object> Values { get { return _values.Values; } }
        public int Count { get { return _values.Count; } }
        public bool IsReadOnly { get { return false; } }

        public void Add(string key, object value) { _values.Add(key, value); Save(); }
        public void Add(KeyValuePair<string, object> item) { Add(item.Key, item.Value); }
        public void Clear() { _values.Clear(); Save(); }
        public bool Contains(KeyValuePair<string, object> item) { return _values.Contains(item); }
        public bool ContainsKey(string key) { return _values.ContainsKey(key); }
        public void CopyTo(KeyValuePair<string, object>[] array, int index) { ((ICollection<KeyValuePair<string, object>>)_values).CopyTo(array, index); }
        public bool Remove(string key) { var removed = _values.Remove(key); Save(); return removed; }
        public bool Remove(KeyValuePair<string, object> item) { return Contains(item) && Remove(item.Key); }
        public bool TryGetValue(string key, out object value) { return _values.TryGetValue(key, out value); }
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() { return _values.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public static class KnownFolders
    {
        public static StorageFolder PicturesLibrary { get { return PhoneFolders.Folder("Pictures", "Pictures"); } }
        public static StorageFolder VideosLibrary { get { return PhoneFolders.Folder("Videos", "Videos"); } }
        public static StorageFolder MusicLibrary { get { return PhoneFolders.Folder("Music", "Music"); } }
    }

    public static class FileIO
    {
        public static Windows.Foundation.IAsyncOperation<string> ReadTextAsync(IStorageFile file)
        {
            return Op.Do(() => File.ReadAllText(StorageFile.At(file.Path).Path));
        }

        public static Windows.Foundation.IAsyncAction WriteTextAsync(IStorageFile file, string contents)
        {
            return Op.Do(() => File.WriteAllText(StorageFile.At(file.Path).Path, contents));
        }

        public static Windows.Foundation.IAsyncAction WriteBufferAsync(IStorageFile file, Windows.Storage.Streams.IBuffer buffer)
        {
            return Op.Do(() => File.WriteAllBytes(StorageFile.At(file.Path).Path, global::System.Runtime.InteropServices.WindowsRuntime.WindowsRuntimeBufferExtensions.ToArray(buffer)));
        }
    }
}
