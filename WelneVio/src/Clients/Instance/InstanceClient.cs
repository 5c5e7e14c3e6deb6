/*
 * Every public call becomes a builder delegate handed to Send, which keeps calls in order through
 * a lock and a chain of tasks held in _building. Queue then runs the builder, stamps the payload
 * with the key, session, user and time, and puts it on the shared outbound queue.
 * StartSessionAsync creates a new session id, and its message is always built on the thread pool;
 * any call made while that build or one chained after it is pending waits its turn. The returned
 * tasks complete when a message is queued, not when it is sent. A crash record can be saved to a
 * per-key file and later reported as a fatal log message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WelneVio.Internals;
using WelneVio.Internals.DataProviders;
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Internals.Networking;
using WelneVio.Internals.OptOut;
using WelneVio.Internals.Queuing;
using WelneVio.Internals.Storage;
using WelneVio.Models;
using WelneVio.Models.Common;
using WelneVio.Models.Enums;
using WelneVio.Models.Exceptions;
using Windows.Foundation.Collections;
using Names = WelneVio.Internals.SessionEventNameConstants;

namespace WelneVio.Clients.Instance
{
    /// <summary>
    /// The reporting stream of one API key: turns each call into a payload, addresses it to its
    /// endpoint and puts it on the outbound queue that the network manager drains. A call never
    /// fails its caller; a message that cannot be built is logged internally and dropped.
    /// </summary>
    internal sealed class InstanceClient : IAsyncClient
    {
        /// <summary>
        /// Factories read while a payload is built, for app, device, user, page and time values.
        /// </summary>
        private readonly DataProviders _dataProviders;
        /// <summary>
        /// This class only enqueues into it.
        /// </summary>
        private readonly ICircularBuffer<OutboundMessage> _outboundMessageQueue;
        /// <summary>
        /// Written into every payload and into the crash record's file name.
        /// </summary>
        private readonly string _apiKey;
        /// <summary>
        /// One store for the record type; the per-key file name keeps streams apart.
        /// </summary>
        private readonly IFileStore<LastChanceExceptionRecord> _lastChanceExceptions = FileStoreFactory.GetFileStore<LastChanceExceptionRecord>();
        /// <summary>
        /// Null until StartSessionAsync, so earlier messages carry no session id; read once per
        /// call, before the lock.
        /// </summary>
        private string _sessionId;
        /// <summary>
        /// Guards reading and replacing _building.
        /// </summary>
        private readonly object _sendLock = new object();
        /// <summary>
        /// Tail of the build chain; it starts completed, so the first message that isn't a session
        /// start is queued on the caller's thread.
        /// </summary>
        private Task _building = Task.FromResult(true);

        public InstanceClient(DataProviders dataProviders, ICircularBuffer<OutboundMessage> outboundMessageQueue, string apiKey)
        {
            _dataProviders = dataProviders;
            _outboundMessageQueue = outboundMessageQueue;
            _apiKey = apiKey;
        }

        /// <summary>
        /// Each stream keeps its own crash record, so every key reports the crash once.
        /// </summary>
        private string LastChanceExceptionFile
        {
            // For a key k the name is the shared base name, a hyphen and k, so streams with
            // different keys use different files.
            get { return String.Format("{0}-{1}", Constants.LastChanceExceptionFile, _apiKey); }
        }

        /// <summary>
        /// Queues the message in call order, with the session current at the call. A session's message is
        /// built off the caller's thread, as its device properties are read through the UI thread, which may
        /// be the caller's; a message called for meanwhile is queued after it.
        /// </summary>
        private Task Send(Func<SessionModel> build, string destinationUri, string httpMethod, bool offCallersThread = false)
        {
            // Taken before the lock and the build, so a message chained behind a session start
            // still carries the id current at its call.
            var sessionId = _sessionId;
            lock (_sendLock)
            {
                // Chaining whenever _building is still running keeps call order: a message called
                // while a session build is pending is queued only after it. The continuation runs
                // on the thread pool whether or not the earlier task faulted.
                if (offCallersThread || !_building.IsCompleted)
                    return _building = _building.ContinueWith(_ => Queue(build, sessionId, destinationUri, httpMethod), TaskScheduler.Default);
                // Nothing is pending, so the message is built and queued now, under the lock, and
                // the already completed _building is returned.
                Queue(build, sessionId, destinationUri, httpMethod);
                return _building;
            }
        }

        /// <summary>
        /// Builds and enqueues one message, either under _sendLock on the caller's thread or on the
        /// thread pool as a continuation.
        /// </summary>
        private void Queue(Func<SessionModel> build, string sessionId, string destinationUri, string httpMethod)
        {
            try
            {
                // The builder runs here, so values it reads, such as the current page, are those
                // at build time, which for a chained message can be later than the call.
                var payload = build();
                // One reading supplies both the timestamp and its offset, so the two agree.
                var time = _dataProviders.DateTimeFactory.GetDateTimeAndUtcOffset();
                // Stamped after building, so these fields always come from the client and not the
                // builder.
                payload.ApiKey = _apiKey;
                payload.SessionId = sessionId;
                payload.UserId = _dataProviders.UserPropertiesFactory.GetUserId();
                payload.Timestamp = time.Item1;
                payload.UtcOffset = time.Item2;
                _outboundMessageQueue.Enqueue(new OutboundMessage(payload, destinationUri, httpMethod));
            }
            catch (Exception ex)
            {
                // Whether the builder or the enqueue failed, only this message is lost; the
                // failure isn't passed to the caller's task.
                LoggingManager.Instance.LogError(String.Format("Unable to queue a message for {0}", destinationUri), ex);
            }
        }

        private Task Event(string eventName, SessionEventType eventType, IDictionary<string, string> parameters, string page = null)
        {
            // A null page means the page current at build time; null parameters become an empty
            // dictionary, so the payload always has one.
            return Send(() => new NewSessionEvent
            {
                EventName = eventName,
                EventType = eventType,
                PageName = page ?? _dataProviders.NavigationDataFactory.GetCurrentPageName(),
                Parameters = parameters ?? new Dictionary<string, string>()
            }, NetworkConstants.CreateSessionEventUri, NetworkConstants.CreateSessionEventHttpMethod);
        }

        private Task Commerce(string eventName, CommerceType commerceType, string productId, string productName)
        {
            // Every transaction names the default commerce engine.
            return Send(() => new NewCommercialTransaction
            {
                EventName = eventName,
                CommerceType = commerceType,
                ProductId = productId,
                ProductName = productName,
                CommerceEngine = Constants.DefaultCommerceEngine
            }, NetworkConstants.CreateCommercialTransactionUri, NetworkConstants.CreateCommercialTransactionHttpMethod);
        }

        private Task Log(LogLevel level, string message, Exception exception, IDictionary<string, string> state)
        {
            return LogAsync(new Log(level, message, exception, state));
        }

        #region session

        public Task StartSessionAsync()
        {
            // Set before Send reads it, so the session message itself carries the new id; the "N"
            // format gives 32 hex digits without hyphens.
            _sessionId = Guid.NewGuid().ToString("N");
            // Passing true chains this build on the thread pool even when nothing is pending, so
            // calls made before it finishes are queued after it.
            return Send(() => new NewSession
            {
                AppProperties = _dataProviders.AppPropertiesFactory.GetAppProperties(),
                DeviceProperties = _dataProviders.DevicePropertiesFactory.GetDeviceProperties(),
                UserProperties = _dataProviders.UserPropertiesFactory.GetUserProperties(),
                WelneVioProperties = _dataProviders.WelneVioPropertiesFactory.GetWelneVioProperties()
            }, NetworkConstants.CreateNewSessionUri, NetworkConstants.CreateNewSessionHttpMethod, true);
        }

        public Task EndSessionAsync()
        {
            // Goes through the same ordering as any other message, so it is queued after a pending
            // session start.
            return Send(() => new SessionEnd(), NetworkConstants.EndOpenSessionUri, NetworkConstants.EndOpenSessionHttpMethod);
        }

        /// <summary>
        /// Lifecycle events have no parameters and take the page current when each message is
        /// built.
        /// </summary>
        public Task AppStartAsync() { return Event(Names.LifeCycleEvents.AppStart, SessionEventType.LifeCycle, null); }
        public Task AppSuspendAsync() { return Event(Names.LifeCycleEvents.AppSuspend, SessionEventType.LifeCycle, null); }
        public Task AppExitAsync() { return Event(Names.LifeCycleEvents.AppExit, SessionEventType.LifeCycle, null); }
        public Task AppResumeAsync() { return Event(Names.LifeCycleEvents.AppResume, SessionEventType.LifeCycle, null); }

        /// <summary>
        /// Navigation events name the page explicitly rather than reading the current one.
        /// </summary>
        public Task EnterPageAsync(string page) { return Event(Names.NavigationEvents.PageEnter, SessionEventType.Navigation, null, page); }
        public Task ExitPageAsync(string page) { return Event(Names.NavigationEvents.PageExit, SessionEventType.Navigation, null, page); }

        public Task OrientationChangedAsync(string page, DeviceOrientation orientation)
        {
            // The orientation is sent as its enum member's name under the orientation key.
            var parameters = new Dictionary<string, string> { { Names.MetaDataKeys.Orientation, orientation.ToString() } };
            return Event(Names.NavigationEvents.OrientationChanged, SessionEventType.Navigation, parameters, page);
        }

        /// <summary>
        /// Custom events; the property set overload turns its argument into a string dictionary on
        /// the caller's thread, at call time.
        /// </summary>
        public Task SessionEventAsync(string eventName) { return Event(eventName, SessionEventType.Custom, null); }
        public Task SessionEventAsync(string eventName, IDictionary<string, string> parameters) { return Event(eventName, SessionEventType.Custom, parameters); }
        public Task SessionEventAsync(string eventName, PropertySet parameters) { return Event(eventName, SessionEventType.Custom, parameters.ToStringDictionary()); }

        #endregion

        #region commerce

        public Task InAppPurchaseCompleteAsync(InAppPurchase purchase)
        {
            // The product id and name are read at call time and passed through unchanged.
            return Commerce(Names.CommerceEvents.InAppPurchaseComplete, CommerceType.InAppPurchase, purchase.ProductId, purchase.ProductName);
        }

        /// <summary>
        /// The product of a trial conversion is the app itself unless the caller names one.
        /// </summary>
        public Task TrialConversionCompleteAsync(TrialConversion purchase)
        {
            // The fallbacks are read on the caller's thread when the call is made, not when the
            // message is built.
            return Commerce(Names.CommerceEvents.TrialConversionComplete, CommerceType.Trial,
                purchase.ProductId ?? _dataProviders.AppPropertiesFactory.GetAppStoreId(),
                purchase.ProductName ?? _dataProviders.AppPropertiesFactory.GetAppProperties().AppName);
        }

        #endregion

        #region opt-out and last-chance exceptions

        public Task ChangeOptOutPreferencesAsync(bool optOut)
        {
            // The preference is set before its message is queued, so it holds even if that message
            // is dropped.
            OptOutManager.Instance.SetOptOut(optOut);
            return Send(() => new NewOptOut { OptOut = optOut }, NetworkConstants.CreateOptOutUri, NetworkConstants.CreateOptOutHttpMethod);
        }

        public async Task SaveLastChanceExceptionAsync(LastChanceExceptionRecord lastChanceException)
        {
            await _lastChanceExceptions.WriteToFile(StoragePaths.LastChanceExceptionsFolder, LastChanceExceptionFile, lastChanceException).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends the saved record as a fatal log message, then deletes it so it is reported once.
        /// </summary>
        public async Task ReportLastChanceExceptionsAsync()
        {
            var record = await _lastChanceExceptions.ReadFromFile(StoragePaths.LastChanceExceptionsFolder, LastChanceExceptionFile).ConfigureAwait(false);
            // A null record means there is nothing to report, so nothing is sent or deleted.
            if (record == null) return;
            // The cast gives the null state a dictionary type, which selects that constructor; the
            // exception is then rebuilt from the record's fields, since only the saved type,
            // message and stack trace are at hand.
            var log = new Log(LogLevel.Fatal, record.Message, null, (IDictionary<string, string>)null)
            {
                Exception = new MKException { ErrorType = record.ExceptionType, ErrorMessage = record.Message, StackTrace = record.StackTrace }
            };
            // LogAsync completes once the message is queued, not once it is delivered, so the
            // record is deleted at that point.
            await LogAsync(log).ConfigureAwait(false);
            await _lastChanceExceptions.DeleteFile(StoragePaths.LastChanceExceptionsFolder, LastChanceExceptionFile).ConfigureAwait(false);
        }

        #endregion

        #region logging

        public Task LogAsync(Log log)
        {
            // A null state becomes an empty dictionary; the page name is read when the message is
            // built.
            return Send(() => new NewLogMessage
            {
                Level = log.Level,
                Message = log.Message,
                Exception = log.Exception,
                State = log.State ?? new Dictionary<string, string>(),
                PageName = _dataProviders.NavigationDataFactory.GetCurrentPageName()
            }, NetworkConstants.CreateLogMessageUri, NetworkConstants.CreateLogMessageHttpMethod);
        }

        /// <summary>
        /// Each level has six overloads: the exception and state left out are passed as null, and
        /// property sets become string dictionaries at call time.
        /// </summary>
        public Task TraceAsync(string message) { return Log(LogLevel.Trace, message, null, null); }
        public Task TraceAsync(string message, IDictionary<string, string> state) { return Log(LogLevel.Trace, message, null, state); }
        public Task TraceAsync(string message, Exception exception) { return Log(LogLevel.Trace, message, exception, null); }
        public Task TraceAsync(string message, Exception exception, IDictionary<string, string> state) { return Log(LogLevel.Trace, message, exception, state); }
        public Task TraceAsync(string message, PropertySet state) { return Log(LogLevel.Trace, message, null, state.ToStringDictionary()); }
        public Task TraceAsync(string message, Exception exception, PropertySet state) { return Log(LogLevel.Trace, message, exception, state.ToStringDictionary()); }

        public Task InfoAsync(string message) { return Log(LogLevel.Info, message, null, null); }
        public Task InfoAsync(string message, IDictionary<string, string> state) { return Log(LogLevel.Info, message, null, state); }
        public Task InfoAsync(string message, Exception exception) { return Log(LogLevel.Info, message, exception, null); }
        public Task InfoAsync(string message, Exception exception, IDictionary<string, string> state) { return Log(LogLevel.Info, message, exception, state); }
        public Task InfoAsync(string message, PropertySet state) { return Log(LogLevel.Info, message, null, state.ToStringDictionary()); }
        public Task InfoAsync(string message, Exception exception, PropertySet state) { return Log(LogLevel.Info, message, exception, state.ToStringDictionary()); }

        public Task DebugAsync(string message) { return Log(LogLevel.Debug, message, null, null); }
        public Task DebugAsync(string message, IDictionary<string, string> state) { return Log(LogLevel.Debug, message, null, state); }
        public Task DebugAsync(string message, Exception exception) { return Log(LogLevel.Debug, message, exception, null); }
        public Task DebugAsync(string message, Exception exception, IDictionary<string, string> state) { return Log(LogLevel.Debug, message, exception, state); }
        public Task DebugAsync(string message, PropertySet state) { return Log(LogLevel.Debug, message, null, state.ToStringDictionary()); }
        public Task DebugAsync(string message, Exception exception, PropertySet state) { return Log(LogLevel.Debug, message, exception, state.ToStringDictionary()); }

        public Task ErrorAsync(string message) { return Log(LogLevel.Error, message, null, null); }
        public Task ErrorAsync(string message, IDictionary<string, string> state) { return Log(LogLevel.Error, message, null, state); }
        public Task ErrorAsync(string message, Exception exception) { return Log(LogLevel.Error, message, exception, null); }
        public Task ErrorAsync(string message, Exception exception, IDictionary<string, string> state) { return Log(LogLevel.Error, message, exception, state); }
        public Task ErrorAsync(string message, PropertySet state) { return Log(LogLevel.Error, message, null, state.ToStringDictionary()); }
        public Task ErrorAsync(string message, Exception exception, PropertySet state) { return Log(LogLevel.Error, message, exception, state.ToStringDictionary()); }

        /// <summary>
        /// Fatal is also the level ReportLastChanceExceptionsAsync gives a saved crash record.
        /// </summary>
        public Task FatalAsync(string message) { return Log(LogLevel.Fatal, message, null, null); }
        public Task FatalAsync(string message, IDictionary<string, string> state) { return Log(LogLevel.Fatal, message, null, state); }
        public Task FatalAsync(string message, Exception exception) { return Log(LogLevel.Fatal, message, exception, null); }
        public Task FatalAsync(string message, Exception exception, IDictionary<string, string> state) { return Log(LogLevel.Fatal, message, exception, state); }
        public Task FatalAsync(string message, PropertySet state) { return Log(LogLevel.Fatal, message, null, state.ToStringDictionary()); }
        public Task FatalAsync(string message, Exception exception, PropertySet state) { return Log(LogLevel.Fatal, message, exception, state.ToStringDictionary()); }

        #endregion
    }
}
