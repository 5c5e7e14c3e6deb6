// Stand-in for Windows.Storage's files and folders: each item is a real file or directory on the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage.Search;
using Windows.Storage.Streams;

namespace Windows.Storage
{
    /// <summary>
    /// This enum has no FailIfExists, which Windows defines with the value 2, so here OpenIfExists
    /// is 2 instead of 3, and no option makes creation fail on an existing name.
    /// </summary>
    public enum CreationCollisionOption { GenerateUniqueName, ReplaceExisting, OpenIfExists }

    public enum StorageDeleteOption { Default, PermanentDelete }

    public enum FileAccessMode { Read, ReadWrite }

    /// <summary>
    /// Only Name and Path are declared, whereas Windows' IStorageItem also has Attributes,
    /// DateCreated, RenameAsync, DeleteAsync and more.
    /// </summary>
    public interface IStorageItem
    {
        string Name { get; }
        string Path { get; }
    }

    public interface IStorageFile : IStorageItem
    {
        string FileType { get; }
        string ContentType { get; }
        IAsyncOperation<IRandomAccessStream> OpenAsync(FileAccessMode accessMode);
    }

    static class Op
    {
        // Storage work here is quick and local, so it runs at once; a failure surfaces when awaited.
        public static AsyncOperation<T, double> Do<T>(Func<T> work)
        {
            try { return AsyncOperation.From(Task.FromResult(work())); }
            catch (Exception e) { return AsyncOperation.From(Task.FromException<T>(e)); }
        }

        public static IAsyncAction Do(Action work)
        {
            return Do(() => { work(); return true; });
        }

        public static string Child(string folder, string name)
        {
            if (string.IsNullOrWhiteSpace(name) || name.IndexOfAny(global::System.IO.Path.GetInvalidFileNameChars()) >= 0 || name == "." || name == "..")
                throw new ArgumentException("The name is not a valid file name: " + name, "name");
            return global::System.IO.Path.Combine(folder, name);
        }
    }

    public partial class StorageFile : IStorageFile
    {
        readonly string _path;

        StorageFile(string path)
        {
            _path = global::System.IO.Path.GetFullPath(path);
        }

        internal static StorageFile At(string path)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException("The file does not exist.", path);
            return new StorageFile(path);
        }

        public static IAsyncOperation<StorageFile> GetFileFromPathAsync(string path)
        {
            return Op.Do(() => At(path));
        }

        public string Path { get { return _path; } }
        public string Name { get { return global::System.IO.Path.GetFileName(_path); } }
        public string DisplayName { get { return global::System.IO.Path.GetFileNameWithoutExtension(_path); } }
        public string FileType { get { return global::System.IO.Path.GetExtension(_path); } }

        public string ContentType
        {
            get
            {
                switch (FileType.ToLowerInvariant())
                {
                    case ".mp4": return "video/mp4";
                    case ".wmv": return "video/x-ms-wmv";
                    case ".mp3": return "audio/mpeg";
                    case ".wav": return "audio/wav";
                    case ".png": return "image/png";
                    case ".jpg": case ".jpeg": return "image/jpeg";
                    case ".json": return "application/json";
                    case ".txt": return "text/plain";
                    default: return "application/octet-stream";
                }
            }
        }

        public IAsyncOperation<IRandomAccessStream> OpenAsync(FileAccessMode accessMode)
        {
            return Op.Do<IRandomAccessStream>(() => Open(accessMode));
        }

        public IAsyncOperation<IRandomAccessStreamWithContentType> OpenReadAsync()
        {
            return Op.Do<IRandomAccessStreamWithContentType>(() => Open(FileAccessMode.Read));
        }

        internal RandomAccessStreamOverStream Open(FileAccessMode accessMode)
        {
            if (!File.Exists(_path))
                throw new FileNotFoundException("The file does not exist.", _path);
            Stream stream = accessMode == FileAccessMode.Read
                ? new FileStream(_path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)
                : new FileStream(_path, FileMode.Open, FileAccess.ReadWrite, FileShare.Read | FileShare.Delete);
            return new RandomAccessStreamOverStream(stream, ContentType);
        }

        public IAsyncAction DeleteAsync()
        {
            return DeleteAsync(StorageDeleteOption.Default);
        }

        /// <summary>
        /// The option is ignored and the file is always deleted for good, whereas Windows' Default
        /// can send it to the Recycle Bin.
        /// </summary>
        public IAsyncAction DeleteAsync(StorageDeleteOption option)
        {
            return Op.Do(() =>
            {
                if (!File.Exists(_path))
                    throw new FileNotFoundException("The file does not exist.", _path);
                File.Delete(_path);
            });
        }

        public override string ToString()
        {
            return _path;
        }
    }

    public partial class StorageFolder : IStorageItem
    {
        readonly string _path;
        readonly string _displayName;

        internal StorageFolder(string path, string displayName = null)
        {
            _path = global::System.IO.Path.GetFullPath(path);
            _displayName = displayName;
        }

        internal static StorageFolder At(string path)
        {
            if (!Directory.Exists(path))
                throw new FileNotFoundException("The folder does not exist.", path);
            return new StorageFolder(path);
        }

        public string Path { get { return _path; } }
        public string Name { get { return global::System.IO.Path.GetFileName(_path); } }
        public string DisplayName { get { return _displayName ?? Name; } }

        public IAsyncOperation<StorageFile> CreateFileAsync(string desiredName, CreationCollisionOption options)
        {
            return Op.Do(() =>
            {
                var path = Free(Op.Child(_path, desiredName), options);
                if (options == CreationCollisionOption.ReplaceExisting || !File.Exists(path))
                    File.WriteAllBytes(path, new byte[0]);
                return StorageFile.At(path);
            });
        }

        public IAsyncOperation<StorageFolder> CreateFolderAsync(string desiredName, CreationCollisionOption options)
        {
            return Op.Do(() =>
            {
                var path = Free(Op.Child(_path, desiredName), options);
                if (options == CreationCollisionOption.ReplaceExisting && Directory.Exists(path))
                    Directory.Delete(path, true);
                Directory.CreateDirectory(path);
                return new StorageFolder(path);
            });
        }

        // The path to create under the collision option: a unique "name (n).ext" or the name itself.
        string Free(string path, CreationCollisionOption options)
        {
            if (!File.Exists(path) && !Directory.Exists(path))
            {
                Directory.CreateDirectory(_path);
                return path;
            }
            if (options != CreationCollisionOption.GenerateUniqueName)
                return path;
            var stem = global::System.IO.Path.Combine(_path, global::System.IO.Path.GetFileNameWithoutExtension(path));
            var ext = global::System.IO.Path.GetExtension(path);
            for (int n = 2; ; n++)
            {
                var candidate = string.Format("{0} ({1}){2}", stem, n, ext);
                if (!File.Exists(candidate) && !Directory.Exists(candidate))
                    return candidate;
            }
        }

        public IAsyncOperation<StorageFile> GetFileAsync(string name)
        {
            return Op.Do(() => StorageFile.At(Op.Child(_path, name)));
        }

        public IAsyncOperation<IReadOnlyList<StorageFile>> GetFilesAsync()
        {
            return Op.Do<IReadOnlyList<StorageFile>>(() =>
            {
                At(_path);
                return Directory.GetFiles(_path).OrderBy(f => f, StringComparer.Ordinal).Select(StorageFile.At).ToList();
            });
        }

        public IAsyncOperation<IReadOnlyList<StorageFile>> GetFilesAsync(CommonFileQuery query)
        {
            return GetFilesAsync();
        }

        public IAsyncAction DeleteAsync()
        {
            return DeleteAsync(StorageDeleteOption.Default);
        }

        public IAsyncAction DeleteAsync(StorageDeleteOption option)
        {
            return Op.Do(() =>
            {
                if (!Directory.Exists(_path))
                    throw new FileNotFoundException("The folder does not exist.", _path);
                Directory.Delete(_path, true);
            });
        }

        public override string ToString()
        {
            return _path;
        }
    }
}
