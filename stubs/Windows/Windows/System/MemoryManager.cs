// Stand-in for Windows.System.MemoryManager: this process's memory use against the memory it may have.
using System.Diagnostics;

namespace Windows.System
{
    public enum AppMemoryUsageLevel { Low, Medium, High }

    public static class MemoryManager
    {
        public static ulong AppMemoryUsage
        {
            get
            {
                using (var process = Process.GetCurrentProcess())
                    return (ulong)process.WorkingSet64;
            }
        }

        public static ulong AppMemoryUsageLimit
        {
            get { return (ulong)global::System.GC.GetGCMemoryInfo().TotalAvailableMemoryBytes; }
        }

        /// <summary>High above 80% of the limit, Medium above 50%.</summary>
        public static AppMemoryUsageLevel AppMemoryUsageLevel
        {
            get
            {
                double share = (double)AppMemoryUsage / AppMemoryUsageLimit;
                return share > 0.8 ? AppMemoryUsageLevel.High : share > 0.5 ? AppMemoryUsageLevel.Medium : AppMemoryUsageLevel.Low;
            }
        }
    }
}
