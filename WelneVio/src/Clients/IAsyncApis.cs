/*
 * Declares the task-returning contracts for commerce, logging and session events, which
 * IAsyncClient combines into one interface. The logging contract matches the synchronous
 * ILoggingApi overload for overload. The session contract matches ISessionApi except that it has
 * no StartSession or EndSession. Only signatures are declared here, and each call hands back a
 * Task that the caller awaits to learn when the work has finished.
 */
using WelneVio.Internals.Commerce;
using WelneVio.Internals.SessionEvents;
using WelneVio.Models;
using WelneVio.Models.Enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Foundation.Collections;

namespace WelneVio.Clients
{
    /// <summary>
    /// Takes the public InAppPurchase and TrialConversion models, each of which carries only a
    /// product id and a product name.
    /// </summary>
    internal interface IAsyncCommerceApi
    {
        Task InAppPurchaseCompleteAsync(InAppPurchase purchase);
        Task TrialConversionCompleteAsync(TrialConversion purchase);
    }

    /// <summary>
    /// Each of the five levels, named as in the public LogLevel enum, has six overloads: the
    /// message alone, with a string dictionary of state, with an exception, with both, and two
    /// forms that take a Windows Runtime PropertySet in place of the dictionary.
    /// </summary>
    internal interface IAsyncLoggingApi
    {
        Task TraceAsync(string message);
        Task TraceAsync(string message, IDictionary<string, string> state);
        Task TraceAsync(string message, Exception exception);
        Task TraceAsync(string message, Exception exception, IDictionary<string, string> state);
        Task TraceAsync(string message, PropertySet state);
        Task TraceAsync(string message, Exception exception, PropertySet state);

        Task InfoAsync(string message);
        Task InfoAsync(string message, IDictionary<string, string> state);
        Task InfoAsync(string message, Exception exception);
        Task InfoAsync(string message, Exception exception, IDictionary<string, string> state);
        Task InfoAsync(string message, PropertySet state);
        Task InfoAsync(string message, Exception exception, PropertySet state);

        Task DebugAsync(string message);
        Task DebugAsync(string message, IDictionary<string, string> state);
        Task DebugAsync(string message, Exception exception);
        Task DebugAsync(string message, Exception exception, IDictionary<string, string> state);
        Task DebugAsync(string message, PropertySet state);
        Task DebugAsync(string message, Exception exception, PropertySet state);

        Task ErrorAsync(string message);
        Task ErrorAsync(string message, IDictionary<string, string> state);
        Task ErrorAsync(string message, Exception exception);
        Task ErrorAsync(string message, Exception exception, IDictionary<string, string> state);
        Task ErrorAsync(string message, PropertySet state);
        Task ErrorAsync(string message, Exception exception, PropertySet state);

        Task FatalAsync(string message);
        Task FatalAsync(string message, IDictionary<string, string> state);
        Task FatalAsync(string message, Exception exception);
        Task FatalAsync(string message, Exception exception, IDictionary<string, string> state);
        Task FatalAsync(string message, PropertySet state);
        Task FatalAsync(string message, Exception exception, PropertySet state);

        /// <summary>
        /// Takes a prebuilt Log model instead of separate message, exception and state arguments.
        /// </summary>
        Task LogAsync(Log log);
    }

    /// <summary>
    /// The lifecycle calls take no arguments, while the page and event calls name their subject
    /// with a plain string.
    /// </summary>
    internal interface IAsyncSessionApi
    {
        Task AppStartAsync();
        Task AppSuspendAsync();
        Task AppExitAsync();
        Task AppResumeAsync();

        Task EnterPageAsync(string page);
        Task ExitPageAsync(string page);
        /// <summary>
        /// Pairs the page name with the new DeviceOrientation value.
        /// </summary>
        Task OrientationChangedAsync(string page, DeviceOrientation orientation);

        Task SessionEventAsync(string eventName);
        Task SessionEventAsync(string eventName, IDictionary<string, string> parameters);
        Task SessionEventAsync(string eventName, PropertySet parameters);
    }
}
