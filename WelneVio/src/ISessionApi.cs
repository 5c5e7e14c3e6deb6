/*
 * Declares the synchronous session-tracking contract. It covers app lifecycle calls, explicit
 * session start and end, page enter and exit, orientation changes, and named events with optional
 * parameters. It takes the same arguments as IAsyncSessionApi but returns void, and it adds
 * StartSession and EndSession, which the async contract lacks.
 */
using System.Collections.Generic;
using WelneVio.Internals;
using WelneVio.Internals.DataProviders;
using WelneVio.Internals.InternalErrorLogging;
using WelneVio.Internals.Networking;
using WelneVio.Internals.Queuing;
using WelneVio.Internals.Queuing.Durability;
using WelneVio.Internals.Storage;
using WelneVio.Internals.Storage.Serialization;
using WelneVio.Models;
using WelneVio.Models.Common;
using WelneVio.Models.Enums;
using WelneVio.Models.Exceptions;
using WelneVio.Internals.OptOut;
using Newtonsoft.Json;
using WelneVio.Internals.SessionEvents;
using Windows.Foundation.Collections;
using WelneVio.Clients;



namespace WelneVio
{
    /// <summary>
    /// Interface for internal use only
    /// </summary>
    internal interface ISessionApi
    {
        void AppStart();
        void AppSuspend();
        void AppExit();
        void AppResume();
        void StartSession();
        void EndSession();
       
        void EnterPage(string page);
        void ExitPage(string page);
        void OrientationChanged(string page, DeviceOrientation orientation);
        [Windows.Foundation.Metadata.DefaultOverload]
        void SessionEvent(string eventName);
        /// <summary>
        /// The two parameter-bag forms take either a PropertySet or a string dictionary for the
        /// same kind of event.
        /// </summary>
        void SessionEvent(string eventName, PropertySet parameters);
        void SessionEvent(string eventName, IDictionary<string, string> parameters);
    }
}
