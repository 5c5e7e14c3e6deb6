using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Collections.Generic;
using WelneVio.Internals;
using WelneVio.Clients;
using WelneVio.Clients.NoOp;
using WelneVio.Clients.Composite;
using WelneVio.Internals.Networking;
using WelneVio.Internals.Networking.NetworkManagerImpl;
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Internals.Queuing;
using WelneVio.Internals.Queuing.Durability;
using WelneVio.Models.Common;
using System.Threading;
using System.Threading.Tasks;
using WelneVio.Internals.DataProviders;
using WelneVio.Internals.OptOut;
using WelneVio.Models.Exceptions;
using Windows.Foundation.Metadata;
using Windows.Graphics.Display;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;
using UnhandledExceptionEventArgs = Windows.UI.Xaml.UnhandledExceptionEventArgs;

namespace WelneVio
{
    [MarshalingBehavior(MarshalingType.Agile)]
    [Threading(ThreadingModel.Both)]
    [Version(16973824u)]
    [StaticAttribute(typeof(IAnalyticClientStatic), 16973824u)]
    public sealed class AnalyticClient : IAnalyticClientClass
    {
        #region Internal members

        /// <summary>
        /// These keys are kept for re-initialization on opt-in. The list is replaced, not appended
        /// to, on each Initialize.
        /// </summary>
        static List<string> _apiKeys = new List<string>();

        //zero-param ctor. Used by the application before initialization of the SDK
        static AnalyticClient _instance = new AnalyticClient();

        //Properties for managing initialization
        static readonly ReaderWriterLockSlim IsInitializedLock = new ReaderWriterLockSlim();
        static bool _isInitialized = false;

        //Current pending logs
        static ConcurrentQueue<Action> pendingCalls = new ConcurrentQueue<Action>();

        /// <summary>
        /// Runs a public call at once when Initialize has finished; before that it is kept in
        /// pendingCalls and Initialize runs it.
        /// </summary>
        static void Call(Action call)
        {
            lock (pendingCalls)
            {
                if (!IsInitialized)
                {
                    pendingCalls.Enqueue(call);
                    return;
                }
            }
            call();
        }

        /// <summary>
        /// Marks the SDK initialized and runs the calls made before, in order, under the same lock
        /// so no call slips in between.
        /// </summary>
        static void SetInitialized()
        {
            lock (pendingCalls)
            {
                IsInitialized = true;
                //process any pending calls
                Action pendingCall;
                while (pendingCalls.TryDequeue(out pendingCall))
                {
                    pendingCall();
                }
            }
        }

        /// <summary>
        /// This is the UTC time at which the current session started. It is null until SetUpEvents
        /// runs and after the window is deactivated, and while it is null the next resume or
        /// activation always starts a session.
        /// </summary>
        static long? TimeActivated = null;

        readonly ICircularBuffer<OutboundMessage> _messageQueue;
        readonly IPriorityQueue<OutboundMessage, int> _retryQueue;
        readonly INetworkManager _networkManager;

        IClient _client;

        private AnalyticClient(IEnumerable<string> apiKeys)
        {
            // The outbound buffer holds 1000 messages. The retry queue holds 100 messages and is
            // ordered by SecondsUntilSendable.
            _messageQueue = QueueFactory.GetDurableBuffer(StoragePaths.OutboundQueueFolder, Constants.OutboundQueueFile, QueueFactory.DEFAULT_BUFFER_CAPACITY);
            _retryQueue = QueueFactory.GetDurablePriorityQueue(StoragePaths.RetryQueueFolder, Constants.RetryQueueFile, QueueFactory.DEFAULT_QUEUE_CAPACITY,
                x => { return x.SecondsUntilSendable; });

            // The composite client writes into the same buffer that the network manager drains, so
            // both must be given this one instance.
            _client = new CompositeClient(apiKeys.ToArray(), _messageQueue, DataProviders.Instance);
            _networkManager = NetworkManagerFactory.GetNetworkManager(
                _messageQueue,
                _retryQueue);
            LoggingManager.Instance.Log(InternalLogLevel.Debug, string.Format("Composite client successfully initialized with API keys {0}", string.Join(",", apiKeys.ToArray())));
        }

        /// <summary>
        /// This constructor leaves the queues and the network manager null. It is only safe while
        /// _client is NoOpClient.
        /// </summary>
        private AnalyticClient()
        {
            _client = new NoOpClient();
        }

        static AnalyticClient Instance { get { return _instance; } }

        public static bool IsInitialized
        {
            get
            {
                try
                {
                    // The lock is entered inside try, so if EnterReadLock throws, the finally
                    // still calls ExitReadLock on a lock that is not held.
                    IsInitializedLock.EnterReadLock();
                    return _isInitialized;
                }
                finally
                {
                    IsInitializedLock.ExitReadLock();
                }
            }
            private set
            {
                try
                {
                    IsInitializedLock.EnterWriteLock();
                    _isInitialized = value;
                }
                finally
                {
                    IsInitializedLock.ExitWriteLock();
                }
            }
        }

        public static void Initialize(string apiKey)
        {
            Initialize(new[] { apiKey });
        }

        /// <summary>
        /// Main entry point to the SDK; called in App.xaml.cs
        /// </summary>
        [DefaultOverload]
        public static async void Initialize(IEnumerable<string> apiKeys) {
            // don't run initialization code twice
            if (IsInitialized) return;

            // The keys are stored before the opt-out check so that a later opt-in through OptOut
            // can re-run Initialize with the same keys.
            _apiKeys = apiKeys.ToList();

            LoggingManager.Instance.Log(InternalLogLevel.Debug, String.Format("Initialize called with api keys {0}", string.Join(",", _apiKeys.ToArray())));

            //Determine whether or not the user has opted out of analytics.
            //This MUST be done first - we cannot proceed with client setup
            //if the user does not wish to use analytics.
            if(await OptOutManager.Instance.IsOptedOut())
            {
                // The flag is set even on the opt-out path so later Initialize calls return at
                // once. _instance stays the parameterless no-op client, and every public API call
                // then goes to NoOpClient.
                SetInitialized();
                LoggingManager.Instance.Log(InternalLogLevel.Debug, String.Format("User is opted-out of WelneVio Analytics; terminating SDK."));
                return;
            }

            // The queues and network manager are built only after the opt-out check passes, so an
            // opted-out user never touches the durable queue files.
            _instance = new AnalyticClient(_apiKeys);
            Instance._networkManager.Start();
            //need to start restoring queues FIRST, in case some messages were dropped while we were offline last run;
            //we don't want those messages to appear "out of order" when running analytics and the user looks for them.
            await PersistenceManager.Instance.RestoreQueues().ConfigureAwait(false); //restore old queues from disk; new messages won't be read until they've been restored.

            // Persistence is started only after RestoreQueues completes, so restored messages are
            // in the queues before any new state is written.
            PersistenceManager.Instance.Start();
            //Setup internal event hooks
            Instance.SetUpEvents();
            // IsInitialized becomes true only at the very end. Until then a second Initialize call
            // can pass the guard and run setup again, because the check and the set are separate
            // lock acquisitions.
            SetInitialized();
        }

        /// <summary>
        /// Main entry point for logging exceptions caught from the global application error handlers
        /// WinRT-specific
        /// Private use only
        /// </summary>
        [DefaultOverload]
        public static void LogLastChanceException(ILogMessage log)
        {
            // A null message is ignored, and failures are logged rather than rethrown because this
            // runs from the app's global error handler.
            if (log != null)
            {
                try
                {
                    var ex = new LastChanceExceptionRecord()
                    {
                        ExceptionType = !String.IsNullOrWhiteSpace(log.ExceptionType) ? log.ExceptionType : "Exception",
                        Message = log.ErrorMessage,
                        StackTrace = log.ErrorStackTrace
                    };

                    Call(() => Instance._client.SaveLastChanceException(ex));
                }
                catch (Exception exc)
                {
                    LoggingManager.Instance.LogError("Unable to log last-chance exception", exc, log);
                }
            }
        }

        /// <summary>
        /// Main entry point for runtime opt-out / opt-in of the SDK analytics gathering
        /// Cross-platform in characteristics.
        /// </summary>
        /// <param name="optOut">true to opt-out of analytics gathering; false to re-enable analytics gathering</param>
        public static async void OptOut(bool optOut)
        {
            try
            {
                var currentSetting = await OptOutManager.Instance.IsOptedOut();
                // When the stored preference already matches the request, nothing is done;
                // repeated calls are therefore harmless.
                if(currentSetting != optOut)
                {
                    if (optOut)
                    {
                        LoggingManager.Instance.Log(InternalLogLevel.Debug, String.Format("User is attempting to opt-out"));
                        //already not opted out; switch to no-op client
                        Instance._client.ChangeOptOutPreferences(optOut);
                        if (!(Instance._client is NoOpClient))
                        {
                            // Only the client is replaced. The network manager and persistence
                            // manager started by Initialize keep running.
                            Instance._client = new NoOpClient();
                        }
                    }
                    else
                    {
                        LoggingManager.Instance.Log(InternalLogLevel.Debug, String.Format("User is attempting to opt-in"));
                        //already opted out; switch to composite client
                        Instance._client.ChangeOptOutPreferences(optOut);
                        if (Instance._client is NoOpClient)
                        {
                            IsInitialized = false;
                            // Initialize bails out when IsInitialized is true, so the flag is
                            // cleared just before this call. Initialize is async void and is not
                            // awaited. It replaces _instance (and with it Instance._client) only
                            // after the opt-out check and queue restore complete, so the next line
                            // may still act on the old client.
                            Initialize(_apiKeys);   //occurs before the client swap since this will overwrite Instance._client with a new composite client.
                            Instance._client.ChangeOptOutPreferences(optOut);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (optOut)
                {
                    LoggingManager.Instance.LogError("Unable to process opt-out for user", e);
                }
                else
                {
                    LoggingManager.Instance.LogError("Unable to process opt-in for user", e);
                }
            }
        }

        void ReportLastChanceExceptions()
        {
            try
            {
                Instance._client.ReportLastChanceExceptions();
            }
            catch (Exception e)
            {
                LoggingManager.Instance.LogError("Failed trying to read last-chance exception from disk", e);
            }
        }

        async Task SaveState()
        {
            try
            {
                await PersistenceManager.Instance.PersistQueues().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // An awaited failure arrives unwrapped, so any exception from PersistQueues is
                // logged here.
                LoggingManager.Instance.LogError("Error persisting queues to disk", ex);
            }
        }

        void SetUpEvents()
        {
            LoggingManager.Instance.Log(InternalLogLevel.Debug, "Setting up event hooks");

            //Initially set this value to ensure correct session creation behavior on start BEFORE OnActivated is fired
            TimeActivated = DataProviders.Instance.DateTimeFactory.GetUtcDateTime();

            //start the session first, before sending app starts
            Instance._client.StartSession();

            //report that the app has started
            Instance._client.AppStart();
            //try reading in any last-chance exceptions
            ReportLastChanceExceptions();
            //attempt to start analytics on the application
            Instance._client.EnterPage(DataProviders.Instance.NavigationDataFactory.GetCurrentPageName());

            ListenToConnectivityChanges();
            ListenToDeviceOrientationChanges();
            ListenToResumeSuspendChanges();
            ListenToCurrentWindowChanges();
        }

        static void ResumeInternal()
        {
            LoggingManager.Instance.Log(InternalLogLevel.Debug, "Resuming SDK");

            // A new session starts only when no activation time is recorded (none is after the
            // window's deactivation) or the recorded time is older than
            // Constants.MaxAppInActiveTime. The comparison subtracts UTC values and
            // compares the difference with the timespan's Ticks, so GetUtcDateTime is assumed to
            // return tick counts. For example, if the limit is 30 seconds (300,000,000 ticks), a
            // resume 10 seconds after activation keeps the current session and a resume 40 seconds
            // after starts a new one.
            if (!TimeActivated.HasValue || DataProviders.Instance.DateTimeFactory.GetUtcDateTime() - TimeActivated.Value > Constants.MaxAppInActiveTime.Ticks)
            {
                Instance._client.StartSession();
                // The timestamp is reset only when a session starts, so the inactivity window is
                // measured from the start of the current session and not from the last resume.
                TimeActivated = DataProviders.Instance.DateTimeFactory.GetUtcDateTime();
            }

            Instance._client.AppResume();
            // The network and persistence managers are restarted on every resume because suspend
            // stops persistence.
            Instance._networkManager.Start();
            PersistenceManager.Instance.Start();
        }

        async Task SuspendInternal()
        {
            LoggingManager.Instance.Log(InternalLogLevel.Debug, "Suspending SDK");

            // AppSuspend is sent before EndSession so that the suspend event still belongs to the
            // ending session.
            Instance._client.AppSuspend();
            Instance._client.EndSession();
            // The queues are written before the persistence manager is stopped.
            await SaveState();
            PersistenceManager.Instance.Stop();
        }

        void ShutdownInternal()
        {
            LoggingManager.Instance.Log(InternalLogLevel.Debug, "Shutting down SDK");
            SuspendInternal();
            // The network manager is stopped only on shutdown. A plain suspend leaves it running.
            Instance._networkManager.Stop();
        }

        #endregion

        #region Public API

        /// <summary>
        /// Called on the completion of an in-app purchase
        /// </summary>
        /// <param name="purchase">The in-app purchase which has been completed</param>
        public static void InAppPurchaseComplete(InAppPurchase purchase)
        {
            Call(() => Instance._client.InAppPurchaseComplete(purchase));
        }

        /// <summary>
        /// Called when a trial has been converted to a full purchase
        /// </summary>
        /// <param name="purchase">The conversion event</param>
        public static void TrialConversionComplete(TrialConversion purchase)
        {
            Call(() => Instance._client.TrialConversionComplete(purchase));
        }

        #region Trace-level Logging
        /// <summary>
        /// Public API
        /// Log a trace-level log message
        /// </summary>
        /// <param name="message">The simple, textual representation of the message.</param>
        public static void Trace(string message)
        {
            Call(() => Instance._client.Trace(message));
        }

        /// <summary>
        /// Public API
        /// Log a trace-level log message
        /// </summary>
        /// <param name="message">The simple, textual representation of the message.</param>
        /// <param name="state">Any dictionary of key-value data pairs that should be 
        /// associated with this log message</param>
        public static void Trace(string message, IDictionary<string, string> state)
        {
            Call(() => Instance._client.Trace(message, state));
        }

        /// <summary>
        /// Public API
        /// Log a trace-level log message
        /// </summary>
        /// <param name="message">The simple, textual representation of the message.</param>
        /// <param name="exception">An Exception object</param>
        [DefaultOverload]
        public static void Trace(string message, Exception exception)
        {
            Call(() => Instance._client.Trace(message, exception));
        }

        /// <summary>
        /// Public API
        /// Log a trace-level log message
        /// </summary>
        /// <param name="message">The simple, textual representation of the message.</param>
        /// <param name="exception">An Exception object</param>
        /// <param name="state">Any dictionary of key-value data pairs that should be 
        /// associated with this log message</param>
        public static void Trace(string message, Exception exception, IDictionary<string, string> state)
        {
            Call(() => Instance._client.Trace(message, exception, state));
        }

        #endregion

        #region Info-level Logging
        /// <summary>
        /// Public API
        /// Log a info-level log message
        /// </summary>
        /// <param name="message">The simple, textual representation of the message.</param>
        public static void Info(string message)
        {
            Call(() => Instance._client.Info(message));
        }

        /// <summary>
        /// Public API
        /// Log a info-level log message
        /// </summary>
        /// <param name="message">The simple, textual representation of the message.</param>
        /// <param name="state">Any dictionary of key-value data pairs that should be 
        /// associated with this log message</param>
        public static void Info(string message, IDictionary<string, string> state)
        {
            Call(() => Instance._client.Info(message, state));
        }

        /// <summary>
        /// Public API
        /// Log a info-level log message
        /// </summary>
        /// <param name="message">The simple, textual representation of the message.</param>
        /// <param name="exception">An Exception object</param>
        [DefaultOverload]
        public static void Info(string message, Exception exception)
        {
            Call(() => Instance._client.Info(message, exception));
        }

        /// <summary>
        /// Public API
        /// Log a info-level log message
        /// </summary>
        /// <param name="message">The simple, textual representation of the message.</param>
        /// <param name="exception">An Exception object</param>
        /// <param name="state">Any dictionary of key-value data pairs that should be 
        /// associated with this log message</param>
        public static void Info(string message, Exception exception, IDictionary<string, string> state)
        {
            Call(() => Instance._client.Info(message, exception, state));
        }

        #endregion

        #region Debug-level Logging
        /// <summary>
        /// Public API
        /// Log a debug-level log message
        /// </summary>
        /// <param name="message">The simple, textual representation of the message.</param>
        public static void Debug(string message)
        {
            Call(() => Instance._client.Debug(message));
        }

        /// <summary>
        /// Public API
        /// Log a debug-level log message
        /// </summary>
        /// <param name="message">The simple, textual representation of the message.</param>
        /// <param name="state">Any dictionary of key-value data pairs that should be 
        /// associated with this log message</param>
        public static void Debug(string message, IDictionary<string, string> state)
        {
            Call(() => Instance._client.Debug(message, state));
        }

        /// <summary>
        /// Public API
        /// Log a debug-level log message
        /// </summary>
        /// <param name="message">The simple, textual representation of the message.</param>
        /// <param name="exception">An Exception object</param>
        [DefaultOverload]
        public static void Debug(string message, Exception exception)
        {
            Call(() => Instance._client.Debug(message, exception));
        }

        /// <summary>
        /// Public API
        /// Log a debug-level log message
        /// </summary>
        /// <param name="message">The simple, textual representation of the message.</param>
        /// <param name="exception">An Exception object</param>
        /// <param name="state">Any dictionary of key-value data pairs that should be 
        /// associated with this log message</param>
        public static void Debug(string message, Exception exception, IDictionary<string, string> state)
        {
            Call(() => Instance._client.Debug(message, exception, state));
        }

        #endregion

        #region Error-level Logging
        /// <summary>
        /// Public API
        /// Log a error-level log message
        /// </summary>
        /// <param name="message">The simple, textual representation of the message.</param>
        public static void Error(string message)
        {
            Call(() => Instance._client.Error(message));
        }

        /// <summary>
        /// Public API
        /// Log a error-level log message
        /// </summary>
        /// <param name="message">The simple, textual representation of the message.</param>
        /// <param name="state">Any collection of key-value data pairs that should be 
        /// associated with this log message</param>
        public static void Error(string message, IDictionary<string, string> state)
        {
            Call(() => Instance._client.Error(message, state));
        }

        /// <summary>
        /// Public API
        /// Log a error-level log message
        /// </summary>
        /// <param name="message">The simple, textual representation of the message.</param>
        /// <param name="exception">An Exception object</param>
        [DefaultOverload]
        public static void Error(string message, Exception exception)
        {
            Call(() => Instance._client.Error(message, exception));
        }

        /// <summary>
        /// Public API
        /// Log a error-level log message
        /// </summary>
        /// <param name="message">The simple, textual representation of the message.</param>
        /// <param name="exception">An Exception object</param>
        /// <param name="state">Any dictionary of key-value data pairs that should be 
        /// associated with this log message</param>
        public static void Error(string message, Exception exception, IDictionary<string, string> state)
        {
            Call(() => Instance._client.Error(message, exception, state));
        }
        #endregion

        #region Fatal-level Logging
        /// <summary>
        /// Public API
        /// Log a fatal-level log message
        /// </summary>
        /// <param name="message">The simple, textual representation of the message.</param>
        public static void Fatal(string message)
        {
            Call(() => Instance._client.Fatal(message));
        }

        /// <summary>
        /// Public API
        /// Log a fatal-level log message
        /// </summary>
        /// <param name="message">The simple, textual representation of the message.</param>
        /// <param name="state">Any dictionary of key-value data pairs that should be 
        /// associated with this log message</param>
        public static void Fatal(string message, IDictionary<string, string> state)
        {
            Call(() => Instance._client.Fatal(message, state));
        }

        /// <summary>
        /// Public API
        /// Log a fatal-level log message
        /// </summary>
        /// <param name="message">The simple, textual representation of the message.</param>
        /// <param name="exception">An Exception object</param>
        [DefaultOverload]
        public static void Fatal(string message, Exception exception)
        {
            Call(() => Instance._client.Fatal(message, exception));
        }

        /// <summary>
        /// Public API
        /// Log a fatal-level log message
        /// </summary>
        /// <param name="message">The simple, textual representation of the message.</param>
        /// <param name="exception">An Exception object</param>
        /// <param name="state">Any dictionary of key-value data pairs that should be 
        /// associated with this log message</param>
        public static void Fatal(string message, Exception exception, IDictionary<string, string> state)
        {
            Call(() => Instance._client.Fatal(message, exception, state));
        }
        #endregion

        /// <summary>
        /// Public API
        /// Log a general message with one of the pre-defined severity levels
        /// </summary>
        /// <param name="log">The fully-populated log message; includes severity level, message, and any data associated with the message</param>
        public static void Log(ILogMessage log)
        {
            Call(() => Instance._client.Log(log as Models.Log));
        }

        /// <summary>
        /// Public API
        /// Called when the user enters a designated "page" within your app.
        /// </summary>
        /// <param name="page">The name of the page the user has entered</param>
        public static void EnterPage(string page)
        {
            Call(() => Instance._client.EnterPage(page));
        }

        /// <summary>
        /// Public API
        /// Called when the user exits a designated "page" within your app
        /// </summary>
        /// <param name="page">The name of the current active page</param>
        public static void ExitPage(string page)
        {
            Call(() => Instance._client.ExitPage(page));
        }

        /// <summary>
        /// Public API
        /// Tells us the device has changed orientation, e.g. it was tilted
        /// </summary>
        /// <param name="page">The current active page</param>
        /// <param name="orientation">The new orientation of the user's device</param>
        public static void OrientationChanged(string page, DeviceOrientation orientation)
        {
            Call(() => Instance._client.OrientationChanged(page, orientation));
        }

        #region Session-level Events

        /// <summary>
        /// Public API
        /// Track a session-level event, such as logging in, logging out, or starting a download.
        /// </summary>
        /// <param name="eventName">The name of the session-level event</param>
        [DefaultOverload]
        public static void SessionEvent(string eventName)
        {
            Call(() => Instance._client.SessionEvent(eventName));
        }

        /// <summary>
        /// Public API
        /// Track a session-level event, such as logging in, logging out, or starting a download.
        /// </summary>
        /// <param name="eventName">The name of the session-level event</param>
        /// <param name="parameters">Dictionary of optional parameters to include with the session event</param>
        public static void SessionEvent(string eventName, IDictionary<string, string> parameters)
        {
            Call(() => Instance._client.SessionEvent(eventName, parameters));
        }

        #endregion

        #endregion

        /// <summary>
        /// Public entry point for the app's own UnhandledException handler; saves the exception
        /// for reporting on the next start.
        /// </summary>
        public static void LogLastChanceException(UnhandledExceptionEventArgs ex)
        {
            Call(() => LogLastChanceExceptionInternal(ex));
        }

        /// <summary>
        /// Main entry point for logging exceptions caught from the global application error handlers
        /// WinRT-specific
        /// Private use only
        /// </summary>
        internal static void LogLastChanceExceptionInternal(UnhandledExceptionEventArgs ex)
        {
            if (ex != null)
            {
                try
                {
                    var mappedException = ExceptionHelper.MapException(ex.Exception);

                    var exceptionRecord = new LastChanceExceptionRecord()
                    {
                        ExceptionType = mappedException.ErrorType,
                        Message = mappedException.ErrorMessage,
                        StackTrace = mappedException.StackTrace ?? ex.Message
                    };

                    Instance._client.SaveLastChanceException(exceptionRecord);
                }
                catch (Exception exc)
                {
                    LoggingManager.Instance.LogError("Unable to record last chance exception on WinRT", exc, ex);
                }
            }
        }

        /// <summary>
        /// Helper method for registering frame-level navigation changes
        /// </summary>
        /// <param name="frame">The frame we wish to add listeners for. Make sure it's a root-level frame (not i.e. a Panorama item)</param>
        public static void RegisterNavigationFrame(Frame frame)
        {
            Call(() => RegisterNavigationFrameInternal(frame));
        }

        static void RegisterNavigationFrameInternal(Frame frame)
        {
            try
            {
                if (frame == null)
                {
                    // A null frame is ignored.
                    return; //abort - already detached.
                }

                //Have to include this here because we miss the original Navigated event on startup otherwise; the listener doesn't get setup fast enough
                if (frame.Content != null)
                    Instance._client.EnterPage(frame.Content.GetType().Name);

                frame.Navigated += (sender, args) =>
                {
                    // Refresh navigations are not counted as page changes; only New, Back and
                    // Forward navigations are.
                    if (args.NavigationMode == NavigationMode.New || args.NavigationMode == NavigationMode.Back || args.NavigationMode == NavigationMode.Forward)
                    {
                        if (args.Content != null)
                        {
                            var pageName = args.Content.GetType().Name;
                            // The previous page is exited before the new one is entered, so at
                            // most one page is open at a time.
                            Instance._client.ExitPage(BackingStore.CurrentPageName);
                            Instance._client.EnterPage(pageName);
                        }
                    }
                };

            }
            catch (Exception e)
            {
                LoggingManager.Instance.LogError("Unable to listen to changes in NavigationFrame on WinRT", e);
            }
        }

        internal void ListenToConnectivityChanges()
        {
            try
            {
                // The handler is attached every time this runs; calling SetUpEvents more than once
                // would report each network change more than once.
                Windows.Networking.Connectivity.NetworkInformation.NetworkStatusChanged += Instance._networkManager.OnNetworkConnectionChanged;
            }
            catch (Exception e)
            {
                LoggingManager.Instance.LogError("Error while listening to network connectivity change events in WinRT", e);
            }
        }

        internal void ListenToDeviceOrientationChanges()
        {
            try
            {
                CoreWindowExtensions.FromCoreWindow(() =>
                {
                    var displayInformation = DisplayInformation.GetForCurrentView();
                    // The handler reads the orientation again at the time of the event rather than
                    // taking it from the event arguments. Values with no case, such as None, are
                    // sent as DeviceOrientation.None.
                    displayInformation.OrientationChanged += (sender, args) =>
                    {
                        try
                        {
                            var pageName = DataProviders.Instance.NavigationDataFactory.GetCurrentPageName();
                            switch (DisplayInformation.GetForCurrentView().CurrentOrientation)
                            {
                                case DisplayOrientations.Landscape:
                                    // Landscape is sent as LandscapeRight, and LandscapeFlipped as
                                    // LandscapeLeft.
                                    Instance._client.OrientationChanged(pageName, DeviceOrientation.LandscapeRight);
                                    break;
                                case DisplayOrientations.LandscapeFlipped:
                                    Instance._client.OrientationChanged(pageName, DeviceOrientation.LandscapeLeft);
                                    break;
                                case DisplayOrientations.Portrait:
                                    Instance._client.OrientationChanged(pageName, DeviceOrientation.Portrait);
                                    break;
                                case DisplayOrientations.PortraitFlipped:
                                    Instance._client.OrientationChanged(pageName, DeviceOrientation.UpsideDown);
                                    break;
                                default:
                                    Instance._client.OrientationChanged(pageName, DeviceOrientation.None);
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            LoggingManager.Instance.LogError("Error while listening to orientation change events in WinRT", ex);
                        }
                    };
                });
            }
            catch (Exception e)
            {
                LoggingManager.Instance.LogError("Error while attempting to setup orientation change events in WinRT", e);
            }
        }

        internal void ListenToResumeSuspendChanges()
        {
            try
            {
                /*
                 * Also listen to session ends due to application having been abruptly terminated
                 */
                Windows.ApplicationModel.Core.CoreApplication.Resuming += OnResumeInternal;
                Windows.ApplicationModel.Core.CoreApplication.Suspending += OnSuspendingInternal;
                // On exit the session is ended without persisting the queues. Only suspend saves
                // state.
                Windows.ApplicationModel.Core.CoreApplication.Exiting += (sender, o) =>
                {
                    Instance._client.AppExit();
                    Instance._client.EndSession();
                };

                // Application.Current can be null when there is no XAML application; in that case
                // unhandled exceptions are not captured here.
                if (Windows.UI.Xaml.Application.Current != null)
                {
                    Windows.UI.Xaml.Application.Current.UnhandledException +=
                       (sender, args) => { LogLastChanceExceptionInternal(args); };

                }
            }
            catch (Exception e)
            {
                LoggingManager.Instance.LogError("Error binding to Application events for WinRT", e);
            }
        }

        void OnResumeInternal(object sender, object o)
        {
            ResumeInternal();
        }
        async void OnSuspendingInternal(object sender, Windows.ApplicationModel.SuspendingEventArgs suspendingEventArgs)
        {
            // The suspending deferral keeps the app alive until SuspendInternal, with its queue
            // save, has finished.
            var deferral = suspendingEventArgs.SuspendingOperation.GetDeferral();
            await SuspendInternal();
            deferral.Complete();
        }

        internal async void ListenToCurrentWindowChanges()
        {
            try
            {
                // MainView.CoreWindow is read here, but the handler is attached through the
                // window's dispatcher so that the attachment runs on the UI thread.
                var window = Windows.ApplicationModel.Core.CoreApplication.MainView.CoreWindow; //can only be accessed on the UI thread.

                if (window != null)
                {
                    await window.Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () =>
                        {
                            window.Activated += (sender, e) =>
                            {
                                // Deactivation ends the session and clears TimeActivated, so the
                                // next resume or activation starts a new one.
                                if (e.WindowActivationState == CoreWindowActivationState.Deactivated)
                                {
                                    /* Window is get hidden, probaby a phonecall */
                                    Instance._client.EndSession();
                                    TimeActivated = null;
                                }

                                // Only code and pointer activations count; other activation states
                                // leave the session untouched.
                                if (e.WindowActivationState == CoreWindowActivationState.CodeActivated ||
                                         e.WindowActivationState == CoreWindowActivationState.PointerActivated)
                                {
                                    /* A new session still need to be started depending on last user enter time */

                                    if (!TimeActivated.HasValue || DataProviders.Instance.DateTimeFactory.GetUtcDateTime() - TimeActivated.Value > Constants.MaxAppInActiveTime.Ticks)
                                    {
                                        Instance._client.StartSession();
                                        TimeActivated = DataProviders.Instance.DateTimeFactory.GetUtcDateTime();
                                    }

                                }

                            };
                        });
                }
            }
            catch (Exception e)
            {
                LoggingManager.Instance.LogError("Error binding to current Window changes for WinRT", e);
            }
        }

        #region PropertySet compatibility

        #region Logging methods for compatibility with PropertySet

        /// <summary>
        /// Public API
        /// Log a trace-level log message
        /// </summary>
        /// <remarks>
        /// Windows Runtime custom version
        /// </remarks>
        /// <param name="message">The simple, textual representation of the message.</param>
        /// <param name="state">Any dictionary of key-value data pairs that should be 
        /// associated with this log message</param>
        public static void Trace(string message, Windows.Foundation.Collections.PropertySet state)
        {
            Call(() => Instance._client.Trace(message, state));
        }

        /// <summary>
        /// Public API
        /// Log a trace-level log message
        /// </summary>
        /// <remarks>
        /// Windows Runtime custom version
        /// </remarks>
        /// <param name="message">The simple, textual representation of the message.</param>
        /// <param name="exception">An Exception object</param>
        /// <param name="state">Any dictionary of key-value data pairs that should be 
        /// associated with this log message</param>
        [DefaultOverload]
        public static void Trace(string message, Exception exception, Windows.Foundation.Collections.PropertySet state)
        {
            Call(() => Instance._client.Trace(message, exception, state));
        }

        /// <summary>
        /// Public API
        /// Log a info-level log message
        /// </summary>
        /// <remarks>
        /// Windows Runtime custom version
        /// </remarks>
        /// <param name="message">The simple, textual representation of the message.</param>
        /// <param name="state">Any dictionary of key-value data pairs that should be 
        /// associated with this log message</param>
        public static void Info(string message, Windows.Foundation.Collections.PropertySet state)
        {
            Call(() => Instance._client.Info(message, state));
        }

        /// <summary>
        /// Public API
        /// Log a info-level log message
        /// </summary>
        /// <remarks>
        /// Windows Runtime custom version
        /// </remarks>
        /// <param name="message">The simple, textual representation of the message.</param>
        /// <param name="exception">An Exception object</param>
        /// <param name="state">Any dictionary of key-value data pairs that should be 
        /// associated with this log message</param>
        [DefaultOverload]
        public static void Info(string message, Exception exception, Windows.Foundation.Collections.PropertySet state)
        {
            Call(() => Instance._client.Info(message, exception, state));
        }

        /// <summary>
        /// Public API
        /// Log a debug-level log message
        /// </summary>
        /// <remarks>
        /// Windows Runtime custom version
        /// </remarks>
        /// <param name="message">The simple, textual representation of the message.</param>
        /// <param name="state">Any dictionary of key-value data pairs that should be 
        /// associated with this log message</param>
        public static void Debug(string message, Windows.Foundation.Collections.PropertySet state)
        {
            Call(() => Instance._client.Debug(message, state));
        }

        /// <summary>
        /// Public API
        /// Log a debug-level log message
        /// </summary>
        /// <remarks>
        /// Windows Runtime custom version
        /// </remarks>
        /// <param name="message">The simple, textual representation of the message.</param>
        /// <param name="exception">An Exception object</param>
        /// <param name="state">Any dictionary of key-value data pairs that should be 
        /// associated with this log message</param>
        [DefaultOverload]
        public static void Debug(string message, Exception exception, Windows.Foundation.Collections.PropertySet state)
        {
            Call(() => Instance._client.Debug(message, exception, state));
        }

        /// <summary>
        /// Public API
        /// Log a error-level log message
        /// </summary>
        /// <remarks>
        /// Windows Runtime custom version
        /// </remarks>
        /// <param name="message">The simple, textual representation of the message.</param>
        /// <param name="state">Any collection of key-value data pairs that should be 
        /// associated with this log message</param>
        public static void Error(string message, Windows.Foundation.Collections.PropertySet state)
        {
            Call(() => Instance._client.Error(message, state));

        }

        /// <summary>
        /// Public API
        /// Log a error-level log message
        /// </summary>
        /// <remarks>
        /// Windows Runtime custom version
        /// </remarks>
        /// <param name="message">The simple, textual representation of the message.</param>
        /// <param name="exception">An Exception object</param>
        /// <param name="state">Any dictionary of key-value data pairs that should be 
        /// associated with this log message</param>
        [DefaultOverload]
        public static void Error(string message, Exception exception, Windows.Foundation.Collections.PropertySet state)
        {
            Call(() => Instance._client.Error(message, exception, state));
        }

        /// <summary>
        /// Public API
        /// Log a fatal-level log message
        /// </summary>
        /// <remarks>
        /// Windows Runtime custom version
        /// </remarks>
        /// <param name="message">The simple, textual representation of the message.</param>
        /// <param name="state">Any dictionary of key-value data pairs that should be 
        /// associated with this log message</param>
        public static void Fatal(string message, Windows.Foundation.Collections.PropertySet state)
        {
            Call(() => Instance._client.Fatal(message, state));
        }

        /// <summary>
        /// Public API
        /// Log a fatal-level log message
        /// </summary>
        /// <remarks>
        /// Windows Runtime custom version
        /// </remarks>
        /// <param name="message">The simple, textual representation of the message.</param>
        /// <param name="exception">An Exception object</param>
        /// <param name="state">Any dictionary of key-value data pairs that should be 
        /// associated with this log message</param>
        [DefaultOverload]
        public static void Fatal(string message, Exception exception, Windows.Foundation.Collections.PropertySet state)
        {
            Call(() => Instance._client.Fatal(message, exception, state));
        }

        #endregion

        #region Analytics API for compatibility with PropertySet

        /// <summary>
        /// Public API
        /// Track a session-level event, such as logging in, logging out, or starting a download.
        /// </summary>
        /// <remarks>
        /// Windows Runtime custom version
        /// </remarks>
        /// <param name="eventName">The name of the session-level event</param>
        /// <param name="parameters">Dictionary of optional parameters to include with the session event</param>
        [DefaultOverload]
        public static void SessionEvent(string eventName, Windows.Foundation.Collections.PropertySet parameters)
        {
            Call(() => Instance._client.SessionEvent(eventName, parameters));
        }

        #endregion
        #endregion
    }
}
