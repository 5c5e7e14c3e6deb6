/*
 * Declares the public Windows Runtime class MKLog, which has no members here, and the internal
 * synchronous logging contract. ILoggingApi has the same five levels and six overloads per level
 * as IAsyncLoggingApi, returning void instead of Task, plus Log for a prebuilt Models.Log.
 */
using WelneVio.Internals;
using Windows.Foundation.Collections;
using System;
using System.Collections.Generic;


namespace WelneVio
{
    /// <summary>
    /// Sealed because public Windows Runtime classes cannot be inherited; its interface IMKLogClass
    /// declares nothing.
    /// </summary>
    public sealed class MKLog : IMKLogClass
    {
    }
    internal interface ILoggingApi
    {
        void Trace(string message);
        void Trace(string message, IDictionary<string, string> state);
        /// <summary>
        /// Three overloads take two arguments: the Exception form, the IDictionary form and the
        /// PropertySet form. DefaultOverload marks the Exception form as the one that Windows
        /// Runtime projections such as JavaScript call when they cannot choose among those three by
        /// argument type.
        /// </summary>
        [Windows.Foundation.Metadata.DefaultOverload]
        void Trace(string message, Exception exception);
        void Trace(string message, Exception exception, IDictionary<string, string> state);
        /// <summary>
        /// Accepts a Windows Runtime property bag in place of a string dictionary.
        /// </summary>
        void Trace(string message, PropertySet state);
        void Trace(string message, Exception exception, PropertySet state);

        void Info(string message);
        void Info(string message, IDictionary<string, string> state);
        [Windows.Foundation.Metadata.DefaultOverload]
        void Info(string message, Exception exception);
        void Info(string message, Exception exception, IDictionary<string, string> state);
        void Info(string message, PropertySet state);
        void Info(string message, Exception exception, PropertySet state);

        void Debug(string message);
        void Debug(string message, IDictionary<string, string> state);
        [Windows.Foundation.Metadata.DefaultOverload]
        void Debug(string message, Exception exception);
        void Debug(string message, Exception exception, IDictionary<string, string> state);
        void Debug(string message, PropertySet state);
        void Debug(string message, Exception exception, PropertySet state);

        void Error(string message);
        void Error(string message, IDictionary<string, string> state);
        [Windows.Foundation.Metadata.DefaultOverload]
        void Error(string message, Exception exception);
        void Error(string message, Exception exception, IDictionary<string, string> state);
        void Error(string message, PropertySet state);
        void Error(string message, Exception exception, PropertySet state);

        void Fatal(string message);
        void Fatal(string message, IDictionary<string, string> state);
        [Windows.Foundation.Metadata.DefaultOverload]
        void Fatal(string message, Exception exception);
        void Fatal(string message, Exception exception, IDictionary<string, string> state);
        void Fatal(string message, PropertySet state);
        void Fatal(string message, Exception exception, PropertySet state);

        /// <summary>
        /// Takes a whole Models.Log instead of separate message, exception and state.
        /// </summary>
        void Log(Models.Log log);
    }
}
