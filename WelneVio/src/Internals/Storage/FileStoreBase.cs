/*
 * Base class for file stores over a typed payload: it holds the serializer given at construction
 * and leaves listing, existence checks, reading, appending, writing, deleting and directory
 * clearing to subclasses. Each operation names a folder plus a file, or a folder alone.
 */
using System.Threading.Tasks;
using WelneVio.Internals.Storage.Serialization;

namespace WelneVio.Internals.Storage
{
    internal abstract class FileStoreBase<T> : IFileStore<T>
    {
        /// <summary>
        /// Set once by the constructor; subclasses reach it through this protected field.
        /// </summary>
        protected ISerializer<T> Serializer;

        protected FileStoreBase(ISerializer<T> serializer)
        {
            Serializer = serializer;
        }

        public abstract Task<string[]> ListFilesInFolder(string folder);

        public abstract Task<string[]> ListFilesInFolder(string folder, string searchPattern);

        public abstract Task<bool> FileExists(string folder, string file);

        public abstract Task<T> ReadFromFile(string folder, string file);

        public abstract Task AppendToFile(string folder, string file, T data);
        
        public abstract Task WriteToFile(string folder, string file, T data);

        public abstract Task DeleteFile(string folder, string file);

        public abstract Task ClearDirectory(string folder);
    }
}
