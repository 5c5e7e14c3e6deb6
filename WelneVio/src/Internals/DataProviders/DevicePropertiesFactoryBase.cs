/*
 * Abstract base for device data sources: it keeps the error logger handed in by each subclass and
 * leaves device properties, orientation and connectivity for subclasses to supply.
 */
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Models.Common;
using WelneVio.Models.Enums;

namespace WelneVio.Internals.DataProviders
{
    /// <summary>
    /// Base for device sources, covering properties, orientation and connectivity.
    /// </summary>
    abstract class DevicePropertiesFactoryBase : IDevicePropertiesFactory
    {
        /// <summary>
        /// Set once in the constructor; the base itself never writes to it, only subclasses use it.
        /// </summary>
        protected readonly ILogger ErrorLogger;
        protected DevicePropertiesFactoryBase(ILogger logger)
        {
            ErrorLogger = logger;
        }

        public abstract DeviceProperties GetDeviceProperties();

        public abstract DeviceOrientation GetDeviceOrientation();

        public abstract NetworkConnectivity GetNetworkConnectivity();
    }
}
