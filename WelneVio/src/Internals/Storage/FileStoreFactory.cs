/*
 * Creates WinRT-backed file stores. Typed stores use JSON with type hints and log to the shared
 * logging manager by default, while string stores write plain text and default to
 * LoggingManager.None.
 */
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Internals.Storage.Serialization;

namespace WelneVio.Internals.Storage
{
    internal static class FileStoreFactory
    {
        internal static IFileStore<T> GetFileStore<T>(ILogger logger = null)
        {
            return new WinRTFileStore<T>(logger ?? LoggingManager.Instance, FileSerializerFactory.GetSerializer<T>(SerializationStrategy.Json, true));
        }

        internal static IFileStore<string> GetStringFileStore(ILogger logger = null)
        {
            return new WinRTFileStore<string>(logger ?? LoggingManager.None, FileSerializerFactory.GetStringSerializer());
        }
    }
}
