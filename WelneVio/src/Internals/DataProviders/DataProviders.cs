/*
 * Gathers the six data provider factories into one object that the rest of the SDK reaches through
 * a single static Instance. The static initializer calls SetFactories once to build the WinRT and
 * simple implementations. Four of them share LoggingManager.Instance as their error logger, and
 * the user properties factory also gets a Guid file store. After construction the factory
 * properties cannot be replaced from outside, because their setters are private.
 */
using System;
using WelneVio.Internals.DataProviders.AppPropertiesImpl;
using WelneVio.Internals.DataProviders.DateTimeImpl;
using WelneVio.Internals.DataProviders.DevicePropertiesImpl;
using WelneVio.Internals.DataProviders.NavigationDataImpl;
using WelneVio.Internals.DataProviders.UserPropertiesImpl;
using WelneVio.Internals.DataProviders.WelneVioPropertiesImpl;

namespace WelneVio.Internals.DataProviders
{
    class DataProviders
    {
        /// <summary>
        /// The protected constructor keeps outside code from building other sets of factories;
        /// inside this class, SetFactories is the only caller.
        /// </summary>
        protected DataProviders(IAppPropertiesFactory appPropertiesFactory, IDateTimeFactory dateTimeFactory, IDevicePropertiesFactory devicePropertiesFactory, 
            INavigationDataFactory navigationDataFactory, IUserPropertiesFactory userPropertiesFactory, IWelneVioPropertiesFactory welneVioPropertiesFactory)
        {
            AppPropertiesFactory = appPropertiesFactory;
            DateTimeFactory = dateTimeFactory;
            DevicePropertiesFactory = devicePropertiesFactory;
            NavigationDataFactory = navigationDataFactory;
            UserPropertiesFactory = userPropertiesFactory;
            WelneVioPropertiesFactory = welneVioPropertiesFactory;
        }

        /// <summary>
        /// The date-time and WelneVio property factories are built without a logger, while the
        /// others receive LoggingManager.Instance. A GetFileStore&lt;Guid&gt;() store is also
        /// passed to the user properties factory.
        /// </summary>
        static DataProviders SetFactories()
        {
            return new DataProviders(
                new WinRTAppPropertiesFactory(InternalErrorLogging.LoggingManager.Instance),
                new SimpleDateTimeFactory(),
                new WinRTDevicePropertiesFactory(InternalErrorLogging.LoggingManager.Instance),
                new SimpleNavigationDataFactory(InternalErrorLogging.LoggingManager.Instance),
                new WinRTUserPropertiesFactory(InternalErrorLogging.LoggingManager.Instance,Storage.FileStoreFactory.GetFileStore<Guid>()),
                new WelneVioPropertiesFactory());
        }

        /// <summary>
        /// The static field initializer runs before Instance is first read, so every caller shares
        /// the same object.
        /// </summary>
        static DataProviders _instance = SetFactories();
        public static DataProviders Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Private setters mean these factories are set only in the constructor.
        /// </summary>
        public IAppPropertiesFactory AppPropertiesFactory { get; private set; }

        public IDateTimeFactory DateTimeFactory { get; private set; }

        public IDevicePropertiesFactory DevicePropertiesFactory { get; private set; }

        public INavigationDataFactory NavigationDataFactory { get; private set; }

        public IUserPropertiesFactory UserPropertiesFactory { get; private set; }

        public IWelneVioPropertiesFactory WelneVioPropertiesFactory { get; private set; }
    }
}
