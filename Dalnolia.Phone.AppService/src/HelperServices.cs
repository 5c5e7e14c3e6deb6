/*
 * Reports low memory when the app's memory usage limit is at most 190 MiB (199,229,440 bytes).
 */
using Windows.Media.Editing;
using Windows.System;

namespace Dalnolia.Phone.AppService
{
    public static class HelperServices
    {
        public static bool IsLowMemory
        {
            get
            {
                var limit = MemoryManager.AppMemoryUsageLimit;
                return limit <= 190 * 1024 * 1024;
            }
        }
    }
}
