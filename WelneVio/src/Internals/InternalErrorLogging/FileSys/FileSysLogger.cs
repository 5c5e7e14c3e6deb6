/*
 * Writes internal log lines to the SDK event log file in the storage base folder, appending each
 * message.
 */
using System.Threading.Tasks;
using WelneVio.Internals.Storage;

namespace WelneVio.Internals.InternalErrorLogging.FileSys
{
    class FileSysLogger : LoggerBase
    {
        static readonly IFileStore<string> FileStore = FileStoreFactory.GetStringFileStore();
        /// <summary>
        /// Because the method is async void and the catch is empty, callers of Log get control back
        /// before the write ends, and write failures are silently dropped.
        /// </summary>
        protected override async void LogInternal(string message)
        {
            try
            {
                await FileStore.AppendToFile(StoragePaths.StorageBaseFolder, Constants.InternalLog, message).ConfigureAwait(false);
            }
            catch
            {
            }
        }
    }
}
