/*
 * Declares async storage of T values, addressed by folder and file name. It supports listing files
 * (optionally by search pattern), checking existence, reading, appending, overwriting, deleting a
 * file and clearing a folder.
 */
using System.Threading.Tasks;

namespace WelneVio.Internals.Storage
{
    internal interface IFileStore<T>
    {
        Task<string[]> ListFilesInFolder(string folder);
        Task<string[]> ListFilesInFolder(string folder, string searchPattern);
        Task<bool> FileExists(string folder, string file);
        Task<T> ReadFromFile(string folder, string file);
        Task AppendToFile(string folder, string file, T data);
        Task WriteToFile(string folder, string file, T data);
        Task DeleteFile(string folder, string file);
        Task ClearDirectory(string folder);
    }
}
