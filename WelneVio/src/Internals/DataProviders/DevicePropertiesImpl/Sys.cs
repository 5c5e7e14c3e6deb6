/*
 * Finds the processor architecture of the machine through the native GetNativeSystemInfo call and
 * maps it to the SDK's PlatformArchitecture value. GetPlatform fills a SYSTEM_INFO struct and
 * turns its processor architecture code into the internal Platform enum. GetSystemArchitecture
 * then maps that to the public enum and catches any exception, logging it and returning Unknown.
 */
using System.Runtime.InteropServices;
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Models.Enums;
using System;
namespace WelneVio.Internals.DataProviders.DevicePropertiesImpl
{
    class Sys
    {
        /// <summary>
        /// The function is loaded from the Windows sysinfo API set DLL. Because the struct is
        /// passed by reference, the native call fills the caller's SYSTEM_INFO in place.
        /// </summary>
        [DllImport("api-ms-win-core-sysinfo-l1-2-0.dll")]
        internal static extern void GetNativeSystemInfo(
            ref SYSTEM_INFO lpSystemInfo);

        /// <summary>
        /// These match the Windows processor architecture codes that the switch in GetPlatform
        /// compares against.
        /// </summary>
        internal const ushort PROCESSOR_ARCHITECTURE_INTEL = 0;
        internal const ushort PROCESSOR_ARCHITECTURE_IA64 = 6;
        internal const ushort PROCESSOR_ARCHITECTURE_AMD64 = 9;
        internal const ushort PROCESSOR_ARCHITECTURE_UNKNOWN = 0xFFFF;

        internal enum Platform
        {
            X86,
            X64,
            IA64,
            Unknown
        }

        /// <summary>
        /// Any code other than Intel, IA64 or AMD64, including 0xFFFF, comes back as
        /// Platform.Unknown.
        /// </summary>
        internal static Platform GetPlatform()
        {
            var systemInfo = new SYSTEM_INFO();
            GetNativeSystemInfo(ref systemInfo);

            switch (systemInfo.wProcessorArchitecture)
            {
                case PROCESSOR_ARCHITECTURE_IA64:
                    return Platform.IA64;
                case PROCESSOR_ARCHITECTURE_AMD64:
                    return Platform.X64;
                case PROCESSOR_ARCHITECTURE_INTEL:
                    return Platform.X86;
                default:
                    return Platform.Unknown;
            }
        }

        /// <summary>
        /// A failure to load or call the native function is caught here and reported as
        /// PlatformArchitecture.Unknown rather than thrown.
        /// </summary>
        public static PlatformArchitecture GetSystemArchitecture()
        {
            try
            {
                // Only X86 and X64 have their own cases, so Platform.IA64 and Platform.Unknown
                // both reach the default branch and return Arm.
                switch (GetPlatform())
                {
                    case Platform.X86: //win32 - both 32 and 64 bit programs
                        return PlatformArchitecture.X86;
                    case Platform.X64: // 64-bit on a 64-bit machine - can no longer have an actual 32-bit app on 64-bit machine
                        return PlatformArchitecture.X64;
                    default: //arm
                        return PlatformArchitecture.Arm;
                }
            }
            catch (Exception ex) //fail gracefully
            {
                LoggingManager.Instance.LogError("Error while resolving computer's platform architecture", ex);
                return PlatformArchitecture.Unknown;
            }
        }

        #region windows only

        /// <summary>
        /// The fields are laid out in sequence and in the native order, so the native call writes
        /// each value into the matching field; reordering or removing a field would shift every
        /// field after it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct SYSTEM_INFO
        {
            public ushort wProcessorArchitecture;
            public ushort wReserved;
            public uint dwPageSize;
            public IntPtr lpMinimumApplicationAddress;
            public IntPtr lpMaximumApplicationAddress;
            public UIntPtr dwActiveProcessorMask;
            public uint dwNumberOfProcessors;
            public uint dwProcessorType;
            public uint dwAllocationGranularity;
            public ushort wProcessorLevel;
            public ushort wProcessorRevision;
        }

        #endregion
    }
}
