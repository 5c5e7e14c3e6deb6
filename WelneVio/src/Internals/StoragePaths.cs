using System.IO;

namespace WelneVio.Internals
{
    internal static class StoragePaths
    {
        /// <summary>
        /// All other folders sit beneath this one, so clearing it removes all stored data. For
        /// example, the outbound queue lives at WelneVio/Deliverables.
        /// </summary>
        public static readonly string StorageBaseFolder = "WelneVio";
        public static readonly string MetadataStorageLocation = Path.Combine(StorageBaseFolder, "Metadata");
        public static readonly string OutboundQueueFolder = Path.Combine(StorageBaseFolder, "Deliverables");
        public static readonly string LastChanceExceptionsFolder = Path.Combine(StorageBaseFolder, "AppCrashes");
        public static readonly string RetryQueueFolder = Path.Combine(StorageBaseFolder, "Retries");

    }
}
