/*
 * Fans every logging, session, commerce and last-chance-exception call out to one InstanceClient
 * per entry in the API key list, so one app can report to several WelneVio servers. The
 * constructors copy the keys and build those clients, and every client shares the same outbound
 * message queue and data providers. Each awaitable method calls the clients one after another in
 * list order. The purchase, opt-out, last-chance and Trace to Error methods block on each client
 * inside Task.Run, while Log and the session methods await each client directly. The async void
 * methods start their awaitable counterpart without giving the caller a task, and the PropertySet
 * overloads build a Log at a fixed level and route it through Log or LogAsync.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WelneVio.Clients.Instance;
using WelneVio.Internals;
using WelneVio.Internals.DataProviders;
using WelneVio.Internals.Networking;
using WelneVio.Internals.Queuing;
using WelneVio.Models;
using WelneVio.Models.Exceptions;
using WelneVio.Internals.InternalErrorLogging;
using Windows.Foundation.Collections;

namespace WelneVio.Clients.Composite
{
    /// <summary>
    /// Used to send data to multiple WelneVio Servers simultaneously
    /// </summary>
    internal sealed partial class CompositeClient : IClient, ILoggingApi, ISessionApi, ICommerceApi, IAsyncClient, IAsyncLoggingApi, IAsyncSessionApi, IAsyncCommerceApi
    {
        /// <summary>
        /// The constructor assigns this reference as given, and CreateReportingStreams passes the
        /// same instance to every per-key client.
        /// </summary>
        internal readonly WelneVio.Internals.DataProviders.DataProviders DataProvider;
        /// <summary>
        /// Readonly and handed unchanged to every per-key client, so all streams and this field
        /// refer to one buffer.
        /// </summary>
        internal readonly ICircularBuffer<OutboundMessage> MessageQueue;
        /// <summary>
        /// A copy of the constructor's keys, so later changes to the caller's collection do not
        /// reach it; CreateReportingStreams reads it to build one stream per entry.
        /// </summary>
        internal IList<string> ApiKeys;
        /// <summary>
        /// One InstanceClient per ApiKeys entry, in the same order; every fan-out method walks this
        /// list in order, and an empty list makes each call finish without sending anything.
        /// </summary>
        internal IList<InstanceClient> ReportingStreams;

        /// <summary>
        /// When all of the applications close at the same time, we want to send one InAppPurchase
        /// notification to each application instead of sending 3
        /// </summary>
        public async void InAppPurchaseComplete(InAppPurchase purchase)
        {
            // Because this is async void, the caller cannot wait for the fan-out, and an exception
            // from it is raised on the captured synchronization context rather than returned in a
            // task.
            await InAppPurchaseCompleteAsync(purchase);
        }

        /// <summary>
        /// When all of the applications close at the same time, we want to send one TrialConversion
        /// notification to each application instead of sending 3
        /// </summary>
        public async void TrialConversionComplete(TrialConversion purchase)
        {
            // Same fire-and-forget wrapper as InAppPurchaseComplete, for trial conversions.
            await TrialConversionCompleteAsync(purchase);
        }

        /// <summary>
        /// When all of the applications close at the same time, we want to send one InAppPurchase
        /// notification to each application instead of sending 3
        /// </summary>
        public async Task InAppPurchaseCompleteAsync(InAppPurchase purchase)
        {
            // Task.Run moves the blocking loop onto a thread-pool thread so the caller's thread is
            // not held, but the streams still run one at a time, each finished before the next
            // starts.
            await Task.Run(() =>
            {
                foreach (var stream in ReportingStreams)
                {
                    // Wait rethrows a stream's failure as an AggregateException, which ends the
                    // loop, so streams later in the list do not get the purchase and the returned
                    // task faults.
                    stream.InAppPurchaseCompleteAsync(purchase).Wait();
                }
            });
        }

        /// <summary>
        /// When all of the applications close at the same time, we want to send one TrialConversion
        /// notification to each application instead of sending 3
        /// </summary>
        public async Task TrialConversionCompleteAsync(TrialConversion purchase)
        {
            // Same sequential thread-pool loop as InAppPurchaseCompleteAsync; the same
            // TrialConversion object goes to every stream.
            await Task.Run(() =>
            {
                foreach (var stream in ReportingStreams)
                {
                    stream.TrialConversionCompleteAsync(purchase).Wait();
                }
            });
        }

        #region Constructors

        /// <summary>
        /// Wraps the single key in a one-element list and defers to the collection constructor,
        /// giving exactly one reporting stream.
        /// </summary>
        public CompositeClient(string apiKey, ICircularBuffer<OutboundMessage> outboundMessageQueue, WelneVio.Internals.DataProviders.DataProviders dataProviders) :
            this(new List<string>{apiKey}, outboundMessageQueue, dataProviders)
        {
        }

        /// <summary>
        /// Duplicate keys are kept, so a key listed twice yields two streams and each call is sent
        /// twice; a null collection fails in the List copy with ArgumentNullException.
        /// </summary>
        public CompositeClient(ICollection<string> apiKeys, ICircularBuffer<OutboundMessage> outboundMessageQueue, WelneVio.Internals.DataProviders.DataProviders dataProviders)
        {
            ApiKeys = new List<string>(apiKeys);
            // Sized to the key count up front, since exactly one stream is added per key.
            ReportingStreams = new List<InstanceClient>(apiKeys.Count);
            MessageQueue = outboundMessageQueue;
            DataProvider = dataProviders;
            // Must run after the assignments above: it reads ApiKeys, DataProvider and
            // MessageQueue, which would still be null if it ran first.
            CreateReportingStreams();
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Create the individual <see cref="InstanceClient"/> and add them to this object
        /// </summary>
        internal void CreateReportingStreams()
        {
            // Walks the keys in order, so stream i matches ApiKeys[i] while ReportingStreams
            // started empty; a second call appends a second full set of streams.
            foreach (var apiKey in ApiKeys)
            {
                ReportingStreams.Add(new InstanceClient(DataProvider, MessageQueue, apiKey));
            }
        }

        /// <summary>
        /// Logs an AggregateException under the given method name, flattening nested
        /// AggregateExceptions so all inner failures appear at one level; a null exception is
        /// ignored.
        /// </summary>
        internal void HandleAggregateException(string methodName, AggregateException ex)
        {
            if (ex == null) return;
            LoggingManager.Instance.LogError(String.Format("Aggregate exception for {0}", methodName),
                    ex.Flatten());
        }

        #endregion

        #region ILoggingAPI methods

        /// <summary>
        /// Allows a developer on the client to change their opt-out settings
        /// and send a change request up to the server
        /// </summary>
        public async void ChangeOptOutPreferences(bool optOut)
        {
            // Fire-and-forget wrapper; the caller cannot tell when every stream has the new
            // preference.
            await ChangeOptOutPreferencesAsync(optOut);
        }

        /// <summary>
        /// Allows a developer on the client to change their opt-out settings
        /// and send a change request up to the server
        /// </summary>
        public async Task ChangeOptOutPreferencesAsync(bool optOut)
        {
            // The same opt-out value is pushed to each stream in list order, and a failing stream
            // stops the ones after it.
            await Task.Run(() =>
            {
                foreach (var stream in ReportingStreams)
                {
                    stream.ChangeOptOutPreferencesAsync(optOut).Wait();
                }
            });
        }

        /// <summary>
        /// Blocks the caller until every stream has saved the record: the async save runs on a
        /// thread-pool thread, is converted to a Windows Runtime IAsyncAction and back to a Task,
        /// and both Wait calls hold until it ends.
        /// </summary>
        public void SaveLastChanceException(LastChanceExceptionRecord lastChanceException)
        {
            try
            {
                System.Threading.Tasks.Task.Run(() => SaveLastChanceExceptionAsync(lastChanceException).AsAsyncAction().AsTask().Wait()).Wait();
            }
            catch (AggregateException ex)
            {
                // Only AggregateException is caught, which is how Wait reports a stream's failure;
                // it is logged and swallowed so the caller goes on, while any other exception type
                // still propagates.
                LoggingManager.Instance.LogError("Expected error.", ex);
            }
        }

        public async void ReportLastChanceExceptions()
        {
            // Fire-and-forget wrapper over ReportLastChanceExceptionsAsync.
            await ReportLastChanceExceptionsAsync();
        }

        #endregion

        #region IAsyncLoggingAPI methods

        /// <summary>
        /// Report the saved LastChanceExceptions of each of the internal streams.
        /// </summary>
        public async Task ReportLastChanceExceptionsAsync()
        {
            await Task.Run(() =>
            {
                foreach (var stream in ReportingStreams)
                {
                    // Each stream reports the records it saved itself; streams are asked one after
                    // another, and a failure skips the rest.
                    stream.ReportLastChanceExceptionsAsync().Wait();
                }
            });
        }

        /// <summary>
        /// Save a LastChanceException to each of the internal streams.
        /// </summary>
        public async Task SaveLastChanceExceptionAsync(LastChanceExceptionRecord lastChanceException)
        {
            await Task.Run(() =>
            {
                foreach (var stream in ReportingStreams)
                {
                    // The same record instance is passed to every stream; nothing is copied here.
                    stream.SaveLastChanceExceptionAsync(lastChanceException).Wait();
                }
            });
        }

        #endregion

        #region ILoggingAPI methods

        /// <summary>
        /// The Trace, Info, Debug and Error wrappers below differ only in which arguments they pass
        /// on, and their awaitable counterparts fan out on a thread-pool thread like
        /// InAppPurchaseCompleteAsync.
        /// </summary>
        public async void Trace(string message)
        {
            await TraceAsync(message);
        }

        public async void Trace(string message, IDictionary<string, string> state)
        {
            await TraceAsync(message, state);
        }

        public async void Trace(string message, Exception exception)
        {
            await TraceAsync(message, exception);
        }

        public async void Trace(string message, Exception exception, IDictionary<string, string> state)
        {
            await TraceAsync(message, exception, state);
        }

        /// <summary>
        /// Each stream gets the same message; a stream that throws stops the loop, so the order of
        /// ApiKeys decides which servers still receive the entry.
        /// </summary>
        public async Task TraceAsync(string message)
        {
            await Task.Run(() =>
            {
                foreach (var stream in ReportingStreams)
                {
                    stream.TraceAsync(message).Wait();
                }
            });
        }

        public async Task TraceAsync(string message, IDictionary<string, string> state)
        {
            await Task.Run(() =>
            {
                foreach (var stream in ReportingStreams)
                {
                    // The same state dictionary instance is handed to every stream; nothing is
                    // copied here, so changing it while the task runs can change what later
                    // streams receive.
                    stream.TraceAsync(message, state).Wait();
                }
            });
        }

        public async Task TraceAsync(string message, Exception exception)
        {
            await Task.Run(() =>
            {
                foreach (var stream in ReportingStreams)
                {
                    // The exception object is passed unchanged to every stream.
                    stream.TraceAsync(message, exception).Wait();
                }
            });
        }

        public async Task TraceAsync(string message, Exception exception, IDictionary<string, string> state)
        {
            await Task.Run(() =>
            {
                foreach (var stream in ReportingStreams)
                {
                    stream.TraceAsync(message, exception, state).Wait();
                }
            });
        }

        /// <summary>
        /// Info wrappers follow the same pattern as Trace, ending in the matching InfoAsync
        /// overload.
        /// </summary>
        public async void Info(string message)
        {
            await InfoAsync(message);
        }

        public async void Info(string message, IDictionary<string, string> state)
        {
            await InfoAsync(message, state);
        }

        public async void Info(string message, Exception exception)
        {
            await InfoAsync(message, exception);
        }

        public async void Info(string message, Exception exception, IDictionary<string, string> state)
        {
            await InfoAsync(message, exception, state);
        }

        public async Task InfoAsync(string message)
        {
            await Task.Run(() =>
            {
                foreach (var stream in ReportingStreams)
                {
                    // Same sequential blocking loop as TraceAsync, at the info level.
                    stream.InfoAsync(message).Wait();
                }
            });
        }

        public async Task InfoAsync(string message, IDictionary<string, string> state)
        {
            await Task.Run(() =>
            {
                foreach (var stream in ReportingStreams)
                {
                    stream.InfoAsync(message, state).Wait();
                }
            });
        }

        public async Task InfoAsync(string message, Exception exception)
        {
            await Task.Run(() =>
            {
                foreach (var stream in ReportingStreams)
                {
                    stream.InfoAsync(message, exception).Wait();
                }
            });
        }

        public async Task InfoAsync(string message, Exception exception, IDictionary<string, string> state)
        {
            await Task.Run(() =>
            {
                foreach (var stream in ReportingStreams)
                {
                    stream.InfoAsync(message, exception, state).Wait();
                }
            });
        }

        /// <summary>
        /// Debug wrappers follow the same pattern, ending in the matching DebugAsync overload.
        /// </summary>
        public async void Debug(string message)
        {
            await DebugAsync(message);
        }

        public async void Debug(string message, IDictionary<string, string> state)
        {
            await DebugAsync(message, state);
        }

        public async void Debug(string message, Exception exception)
        {
            await DebugAsync(message, exception);
        }

        public async void Debug(string message, Exception exception, IDictionary<string, string> state)
        {
            await DebugAsync(message, exception, state);
        }

        public async Task DebugAsync(string message)
        {
            await Task.Run(() =>
            {
                foreach (var stream in ReportingStreams)
                {
                    // Same sequential blocking loop as TraceAsync, at the debug level.
                    stream.DebugAsync(message).Wait();
                }
            });
        }

        public async Task DebugAsync(string message, IDictionary<string, string> state)
        {
            await Task.Run(() =>
            {
                foreach (var stream in ReportingStreams)
                {
                    stream.DebugAsync(message, state).Wait();
                }
            });
        }

        public async Task DebugAsync(string message, Exception exception)
        {
            await Task.Run(() =>
            {
                foreach (var stream in ReportingStreams)
                {
                    stream.DebugAsync(message, exception).Wait();
                }
            });
        }

        public async Task DebugAsync(string message, Exception exception, IDictionary<string, string> state)
        {
            await Task.Run(() =>
            {
                foreach (var stream in ReportingStreams)
                {
                    stream.DebugAsync(message, exception, state).Wait();
                }
            });
        }

        /// <summary>
        /// Error wrappers follow the same pattern, ending in the matching ErrorAsync overload.
        /// </summary>
        public async void Error(string message)
        {
            await ErrorAsync(message);
        }

        public async void Error(string message, IDictionary<string, string> state)
        {
            await ErrorAsync(message, state);
        }

        public async void Error(string message, Exception exception)
        {
            await ErrorAsync(message, exception);
        }

        public async void Error(string message, Exception exception, IDictionary<string, string> state)
        {
            await ErrorAsync(message, exception, state);
        }

        public async Task ErrorAsync(string message)
        {
            await Task.Run(() =>
            {
                foreach (var stream in ReportingStreams)
                {
                    // Same sequential blocking loop as TraceAsync, at the error level.
                    stream.ErrorAsync(message).Wait();
                }
            });
        }

        public async Task ErrorAsync(string message, IDictionary<string, string> state)
        {
            await Task.Run(() =>
            {
                foreach (var stream in ReportingStreams)
                {
                    stream.ErrorAsync(message, state).Wait();
                }
            });
        }

        public async Task ErrorAsync(string message, Exception exception)
        {
            await Task.Run(() =>
            {
                foreach (var stream in ReportingStreams)
                {
                    stream.ErrorAsync(message, exception).Wait();
                }
            });
        }

        public async Task ErrorAsync(string message, Exception exception, IDictionary<string, string> state)
        {
            await Task.Run(() =>
            {
                foreach (var stream in ReportingStreams)
                {
                    stream.ErrorAsync(message, exception, state).Wait();
                }
            });
        }

        /// <summary>
        /// Fatal wrappers reach FatalAsync, which, unlike the other levels, goes through LogAsync
        /// rather than a Task.Run loop.
        /// </summary>
        public async void Fatal(string message)
        {
            await FatalAsync(message);
        }

        public async void Fatal(string message, IDictionary<string, string> state)
        {
            await FatalAsync(message, state);
        }

        public async void Fatal(string message, Exception exception)
        {
            await FatalAsync(message, exception);
        }

        #endregion 

        #region ILoggingApi Members

        public async void Fatal(string message, Exception exception, IDictionary<string, string> state)
        {
            await FatalAsync(message, exception, state);
        }

        public async Task FatalAsync(string message)
        {
            // The cast picks the Exception overload; a bare null would match the Exception,
            // IDictionary and PropertySet two-argument overloads alike and not compile.
            await FatalAsync(message, (Exception)null);
        }

        public async Task FatalAsync(string message, IDictionary<string, string> state)
        {
            // Example: FatalAsync("m", state) becomes FatalAsync("m", null, state), and because
            // state is typed as IDictionary the IDictionary three-argument overload is chosen.
            await FatalAsync(message, null, state);
        }

        public async Task FatalAsync(string message, Exception exception)
        {
            // Fills the missing state with null, cast so the IDictionary overload is called
            // instead of the PropertySet one; all four Fatal overloads end in one Log built with
            // LogLevel.Fatal.
            await FatalAsync(message, exception, (IDictionary<string, string>)null);
        }

        public async Task FatalAsync(string message, Exception exception, IDictionary<string, string> state)
        {
            // Awaits the inner client, so the entry is logged, or its error raised, before this
            // task completes.
            await LogAsync(new Log(LogLevel.Fatal, message, exception, state));
        }

        public async void Log(Log log)
        {
            // Fire-and-forget entry point also used by the PropertySet overloads below.
            await LogAsync(log);
        }

        public async Task LogAsync(Log log)
        {
            // Unlike the Trace to Error methods, this awaits each stream directly instead of
            // blocking on a thread-pool thread, so a stream's exception surfaces as itself, not
            // wrapped in AggregateException, and skips the remaining streams.
            foreach (var stream in ReportingStreams)
            {
                // The same Log object is given to every stream, and the next stream is not started
                // until this one's task completes.
                await stream.LogAsync(log);
            }
        }

        #endregion

        #region ISessionApi Members

        /// <summary>
        /// The session wrappers below each forward to their awaitable counterpart, which passes the
        /// call unchanged to every reporting stream. Arguments, including null page names or
        /// parameters, are not checked here.
        /// </summary>
        public async void AppStart()
        {
            await AppStartAsync();
        }

        public async void AppSuspend()
        {
            await AppSuspendAsync();
        }

        public async void AppExit()
        {
            await AppExitAsync();
        }

        public async void AppResume()
        {
            await AppResumeAsync();
        }

        /// <summary>
        /// Each stream's AppStartAsync must finish before the next begins, and an exception ends
        /// the loop for the streams after it.
        /// </summary>
        public async Task AppStartAsync()
        {
            foreach (var stream in ReportingStreams)
            {
                await stream.AppStartAsync();
            }
        }

        /// <summary>
        /// Same ordered, one-at-a-time delivery as AppStartAsync.
        /// </summary>
        public async Task AppSuspendAsync()
        {
            foreach (var stream in ReportingStreams)
            {
                await stream.AppSuspendAsync();
            }
        }

        /// <summary>
        /// Exit is sent to each stream in list order; if one throws, streams after it never see the
        /// exit.
        /// </summary>
        public async Task AppExitAsync()
        {
            foreach (var stream in ReportingStreams)
            {
                await stream.AppExitAsync();
            }
        }

        /// <summary>
        /// Same ordered delivery as AppStartAsync, for resume.
        /// </summary>
        public async Task AppResumeAsync()
        {
            foreach (var stream in ReportingStreams)
            {
                await stream.AppResumeAsync();
            }
        }

        public async void EnterPage(string page)
        {
            await EnterPageAsync(page);
        }

        public async void ExitPage(string page)
        {
            await ExitPageAsync(page);
        }

        public async void OrientationChanged(string page, DeviceOrientation orientation)
        {
            await OrientationChangedAsync(page, orientation);
        }

        public async Task EnterPageAsync(string page)
        {
            // The page entered is the current page that the frame's next navigation exits.
            BackingStore.CurrentPageName = page;
            // The page name is stored before the loop, so it is set even when the list is empty or
            // a stream throws.
            foreach (var stream in ReportingStreams)
            {
                await stream.EnterPageAsync(page);
            }
        }

        public async Task ExitPageAsync(string page)
        {
            foreach (var stream in ReportingStreams)
            {
                // Exit goes to every stream in order, with no change to the stored current page
                // name.
                await stream.ExitPageAsync(page);
            }
        }

        public async Task OrientationChangedAsync(string page, DeviceOrientation orientation)
        {
            foreach (var stream in ReportingStreams)
            {
                // Page and orientation are passed together to each stream in turn.
                await stream.OrientationChangedAsync(page, orientation);
            }
        }

        public async void SessionEvent(string eventName)
        {
            await SessionEventAsync(eventName);
        }

        public async void SessionEvent(string eventName, IDictionary<string, string> parameters)
        {
            await SessionEventAsync(eventName, parameters);
        }

        public async Task SessionEventAsync(string eventName)
        {
            foreach (var stream in ReportingStreams)
            {
                // The event name is passed unchanged; a stream that throws stops delivery to those
                // after it.
                await stream.SessionEventAsync(eventName);
            }
        }

        public async Task SessionEventAsync(string eventName, IDictionary<string, string> parameters)
        {
            foreach (var stream in ReportingStreams)
            {
                // The same parameters dictionary instance goes to every stream.
                await stream.SessionEventAsync(eventName, parameters);
            }
        }

        public async void StartSession()
        {
            await StartSessionAsync();
        }

        public async void EndSession()
        {
            await EndSessionAsync();
        }

        public async Task StartSessionAsync()
        {
            foreach (var stream in ReportingStreams)
            {
                // Each stream starts its session before the next one is asked.
                await stream.StartSessionAsync();
            }
        }

        public async Task EndSessionAsync()
        {
            foreach (var stream in ReportingStreams)
            {
                // Each stream ends its session in list order; a failure leaves later streams'
                // sessions open as far as this loop is concerned.
                await stream.EndSessionAsync();
            }
        }

        #endregion

        #region Soon to be deprecated API methods

        /// <summary>
        /// These PropertySet overloads build the Log themselves at a fixed level, passing null
        /// where no exception is given, and hand it to the async void Log wrapper, so the caller
        /// gets no task and returns once LogAsync first yields.
        /// </summary>
        public async void Trace(string message, PropertySet state)
        {
            Log(new Log(LogLevel.Trace, message, null, state));
        }

        public async void Trace(string message, Exception exception, PropertySet state)
        {
            Log(new Log(LogLevel.Trace, message, exception, state));
        }

        public async void Info(string message, PropertySet state)
        {
            // Same pattern at LogLevel.Info.
            Log(new Log(LogLevel.Info, message, null, state));
        }

        public async void Info(string message, Exception exception, PropertySet state)
        {
            Log(new Log(LogLevel.Info, message, exception, state));
        }

        public async void Debug(string message, PropertySet state)
        {
            // Same pattern at LogLevel.Debug.
            Log(new Log(LogLevel.Debug, message, null, state));
        }

        public async void Debug(string message, Exception exception, PropertySet state)
        {
            Log(new Log(LogLevel.Debug, message, exception, state));
        }

        public async void Error(string message, PropertySet state)
        {
            // Same pattern at LogLevel.Error.
            Log(new Log(LogLevel.Error, message, null, state));
        }

        public async void Error(string message, Exception exception, PropertySet state)
        {
            Log(new Log(LogLevel.Error, message, exception, state));
        }

        public async void Fatal(string message, PropertySet state)
        {
            // Same pattern at LogLevel.Fatal, bypassing the FatalAsync overload chain.
            Log(new Log(LogLevel.Fatal, message, null, state));
        }

        public async void Fatal(string message, Exception exception, PropertySet state)
        {
            Log(new Log(LogLevel.Fatal, message, exception, state));
        }

        public async void SessionEvent(string eventName, PropertySet parameters)
        {
            // Fire-and-forget wrapper over the PropertySet overload of SessionEventAsync.
            await SessionEventAsync(eventName, parameters);
        }

        public async Task SessionEventAsync(string eventName, PropertySet parameters)
        {
            foreach (var stream in ReportingStreams)
            {
                // Calls the PropertySet overload on each stream, so the parameters reach it as a
                // PropertySet rather than being turned into a string dictionary here.
                await stream.SessionEventAsync(eventName, parameters);
            }
        }

        public async Task TraceAsync(string message, PropertySet state)
        {
            // The awaitable PropertySet overloads go through LogAsync, so unlike TraceAsync with
            // an IDictionary they await each stream directly and use no Task.Run.
            await LogAsync(new Log(LogLevel.Trace, message, null, state));
        }

        public async Task TraceAsync(string message, Exception exception, PropertySet state)
        {
            await LogAsync(new Log(LogLevel.Trace, message, exception, state));
        }

        public async Task InfoAsync(string message, PropertySet state)
        {
            // Same LogAsync route at LogLevel.Info.
            await LogAsync(new Log(LogLevel.Info, message, null, state));
        }

        public async Task InfoAsync(string message, Exception exception, PropertySet state)
        {
            await LogAsync(new Log(LogLevel.Info, message, exception, state));
        }

        public async Task DebugAsync(string message, PropertySet state)
        {
            // Same LogAsync route at LogLevel.Debug.
            await LogAsync(new Log(LogLevel.Debug, message, null, state));
        }

        public async Task DebugAsync(string message, Exception exception, PropertySet state)
        {
            await LogAsync(new Log(LogLevel.Debug, message, exception, state));
        }

        public async Task ErrorAsync(string message, PropertySet state)
        {
            // Same LogAsync route at LogLevel.Error.
            await LogAsync(new Log(LogLevel.Error, message, null, state));
        }

        public async Task ErrorAsync(string message, Exception exception, PropertySet state)
        {
            await LogAsync(new Log(LogLevel.Error, message, exception, state));
        }

        public async Task FatalAsync(string message, PropertySet state)
        {
            await LogAsync(new Log(LogLevel.Fatal, message, null, state));
        }

        public async Task FatalAsync(string message, Exception exception, PropertySet state)
        {
            // Same LogAsync route at LogLevel.Fatal, with the given exception kept in the Log.
            await LogAsync(new Log(LogLevel.Fatal, message, exception, state));
        }

        #endregion
    }
}
