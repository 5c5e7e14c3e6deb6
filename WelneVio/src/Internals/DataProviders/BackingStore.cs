using System;
using System.Threading;
using WelneVio.Models.Enums;

namespace WelneVio.Internals.DataProviders
{
    /// <summary>
    /// This class is used by the public and client APIs to define properties that can
    /// be set programatically for insertion later into data providers. This is very
    /// useful and important for things like iOS and Android OS version, because the SDK
    /// is compiled once and delivered in the form of a .dll. Because of that, we need to do runtime platform
    /// checks to determine OS-specific device properties.
    /// </summary>
    static class BackingStore
    {
        #region thread-safe properties

        /// <summary>
        /// Each property has its own lock, so readers of one value never block writers of another.
        /// ReaderWriterLockSlim is not recursive by default, so a thread must not set a property
        /// while it already holds that property's lock.
        /// </summary>
        private static readonly ReaderWriterLockSlim DeviceOrientationRwl = new ReaderWriterLockSlim();
        /// <summary>
        /// Reports LandscapeLeft until some caller sets the orientation.
        /// </summary>
        private static DeviceOrientation _deviceOrientation = DeviceOrientation.LandscapeLeft;
        public static DeviceOrientation DeviceOrientation 
        { 
            get
            {
                try
                {
                    DeviceOrientationRwl.EnterReadLock();
                    return _deviceOrientation;
                }
                finally
                {
                    DeviceOrientationRwl.ExitReadLock();
                }
                
            }
            set
            {
                try
                {
                    DeviceOrientationRwl.EnterWriteLock();
                    _deviceOrientation = value;
                }
                finally
                {
                    DeviceOrientationRwl.ExitWriteLock();
                }
            }
        }

        private static readonly ReaderWriterLockSlim CurrentPageNameRwl = new ReaderWriterLockSlim();
        /// <summary>
        /// The page name is an empty string, not null, until a page is recorded.
        /// </summary>
        private static string _currentPageName = String.Empty;
        public static string CurrentPageName
        {
            get
            {
                try
                {
                    CurrentPageNameRwl.EnterReadLock();
                    return _currentPageName;
                }
                finally
                {
                    CurrentPageNameRwl.ExitReadLock();
                }
            }
            set
            {
                try
                {
                    CurrentPageNameRwl.EnterWriteLock();
                    _currentPageName = value;
                }
                finally
                {
                    CurrentPageNameRwl.ExitWriteLock();
                }
            }
        }

        private static readonly ReaderWriterLockSlim AppListingRwl = new ReaderWriterLockSlim();
        /// <summary>
        /// The listing stays null until it is set. Readers must handle the null case.
        /// </summary>
        private static ListingInformation _currentAppStoreListing = null;
        public static ListingInformation CurrentAppStoreListing
        {
            get
            {
                try
                {
                    AppListingRwl.EnterReadLock();
                    return _currentAppStoreListing;
                }
                finally
                {
                    AppListingRwl.ExitReadLock();
                }
            }
            set
            {
                try
                {
                    AppListingRwl.EnterWriteLock();
                    _currentAppStoreListing = value;
                }
                finally
                {
                    AppListingRwl.ExitWriteLock();
                }
            }
        }

        #endregion
    }
}
