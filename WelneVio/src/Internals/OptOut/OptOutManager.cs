using WelneVio.Internals.Storage;

namespace WelneVio.Internals.OptOut
{
    /// <summary>
    /// Holds the SDK's one opt-out service, which keeps the user's choice in the metadata folder.
    /// </summary>
    internal static class OptOutManager
    {
        public static IOptOutService Instance { get; set; } = new MobileOptOutService(FileStoreFactory.GetFileStore<OptOutPreferences>());
    }
}
