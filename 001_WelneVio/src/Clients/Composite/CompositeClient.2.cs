using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Foundation.Collections;

namespace WelneVio.Clients.Composite
{
    /// <summary>
    /// This is an internal class - it acts as a composite if multiple
    /// client instances exist. Very useful for unit and integration
    /// testing, as well as robustness.
    /// </summary>
    sealed partial class CompositeClient : IClient
    {
        #region ILoggingApi Members

        /// <summary>
        /// Fire-and-forget wrapper. As an async void method it returns to the caller at its first
        /// incomplete await. The caller cannot observe completion, and exceptions from the inner
        /// client go to the synchronization context instead of back to the caller.
        /// </summary>
        public async void Fatal(string message, Exception exception, IDictionary<string, string> state)
        {
            await FatalAsync(message, exception, state);
        }

        public async Task FatalAsync(string message)
        {
            // The cast is needed because a bare null would match the Exception, IDictionary and
            // PropertySet overloads alike. The cast picks the Exception overload, with no state.
            await FatalAsync(message, (Exception)null);
        }

        public async Task FatalAsync(string message, IDictionary<string, string> state)
        {
            await FatalAsync(message, null, state);
        }

        public async Task FatalAsync(string message, Exception exception)
        {
            // A bare null third argument would match both the IDictionary<string, string> and the
            // PropertySet overloads. The cast keeps this on the dictionary overload.
            await FatalAsync(message, exception, (IDictionary<string, string>)null);
        }

        public async Task FatalAsync(string message, Exception exception, IDictionary<string, string> state)
        {
            // Goes through the fire-and-forget Log, so this method itself does not await the inner
            // client.
            Log(new Log(LogLevel.Fatal, message, exception, state));
        }

        public async void Log(Log log)
        {
            await LogAsync(log);
        }

        /// <summary>
        /// Every log entry, from any overload, reaches the inner client through this method.
        /// </summary>
        public async Task LogAsync(Log log)
        {
            // The detailed text is built only when debug output is on, so normal runs skip the
            // formatting.
            if (WelneVioClient.Debug) WelneVioClient.DebugMessage(WelneVioClient.FORMAT_LOG_DETAILED(log));
            await innerClient.LogAsync(log);
        }

        #endregion

        #region ISessionApi Members

        /// <summary>
        /// The session wrappers below each forward to their awaitable counterpart, which passes the
        /// call unchanged to innerClient. Arguments, including null page names or parameters, are
        /// not checked here.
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

        public async Task AppStartAsync()
        {
            await innerClient.AppStartAsync();
        }

        public async Task AppSuspendAsync()
        {
            await innerClient.AppSuspendAsync();
        }

        public async Task AppExitAsync()
        {
            await innerClient.AppExitAsync();
        }

        public async Task AppResumeAsync()
        {
            await innerClient.AppResumeAsync();
        }

        public async void EnterPage(string page)
        {
            await EnterPageAsync(page);
        }

        public async void ExitPage(string page)
        {
            await ExitPageAsync(page);
        }

        public async void OrientationChanged(string page, Orientation orientation)
        {
            await OrientationChangedAsync(page, orientation);
        }

        public async Task EnterPageAsync(string page)
        {
            await innerClient.EnterPageAsync(page);
        }

        public async Task ExitPageAsync(string page)
        {
            await innerClient.ExitPageAsync(page);
        }

        public async Task OrientationChangedAsync(string page, Orientation orientation)
        {
            await innerClient.OrientationChangedAsync(page, orientation);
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
            await innerClient.SessionEventAsync(eventName);
        }

        public async Task SessionEventAsync(string eventName, IDictionary<string, string> parameters)
        {
            await innerClient.SessionEventAsync(eventName, parameters);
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
            await innerClient.StartSessionAsync();
        }

        public async Task EndSessionAsync()
        {
            await innerClient.EndSessionAsync();
        }

        #endregion

        #region Soon to be deprecated API methods

        /// <summary>
        /// These overloads take a PropertySet and have no await of their own. Each returns once the
        /// Log entry has been handed to the fire-and-forget Log.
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
            Log(new Log(LogLevel.Info, message, null, state));
        }

        public async void Info(string message, Exception exception, PropertySet state)
        {
            Log(new Log(LogLevel.Info, message, exception, state));
        }

        public async void Debug(string message, PropertySet state)
        {
            Log(new Log(LogLevel.Debug, message, null, state));
        }

        public async void Debug(string message, Exception exception, PropertySet state)
        {
            Log(new Log(LogLevel.Debug, message, exception, state));
        }

        public async void Error(string message, PropertySet state)
        {
            Log(new Log(LogLevel.Error, message, null, state));
        }

        public async void Error(string message, Exception exception, PropertySet state)
        {
            Log(new Log(LogLevel.Error, message, exception, state));
        }

        public async void Fatal(string message, PropertySet state)
        {
            Log(new Log(LogLevel.Fatal, message, null, state));
        }

        public async void Fatal(string message, Exception exception, PropertySet state)
        {
            Log(new Log(LogLevel.Fatal, message, exception, state));
        }

        public async void SessionEvent(string eventName, PropertySet parameters)
        {
            await SessionEventAsync(eventName, parameters);
        }

        /// <summary>
        /// The awaitable legacy overloads await LogAsync directly, so their tasks complete only
        /// after the inner client finishes, unlike the void forms above.
        /// </summary>
        public async Task TraceAsync(string message, PropertySet state)
        {
            await LogAsync(new Log(LogLevel.Trace, message, null, state));
        }

        public async Task TraceAsync(string message, Exception exception, PropertySet state)
        {
            await LogAsync(new Log(LogLevel.Trace, message, exception, state));
        }

        public async Task InfoAsync(string message, PropertySet state)
        {
            await LogAsync(new Log(LogLevel.Info, message, null, state));
        }

        public async Task InfoAsync(string message, Exception exception, PropertySet state)
        {
            await LogAsync(new Log(LogLevel.Info, message, exception, state));
        }

        public async Task DebugAsync(string message, PropertySet state)
        {
            await LogAsync(new Log(LogLevel.Debug, message, null, state));
        }

        public async Task DebugAsync(string message, Exception exception, PropertySet state)
        {
            await LogAsync(new Log(LogLevel.Debug, message, exception, state));
        }

        public async Task ErrorAsync(string message, PropertySet state)
        {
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
            await LogAsync(new Log(LogLevel.Fatal, message, exception, state));
        }

        #endregion
    }
}
