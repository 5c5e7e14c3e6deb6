/*
 * Declares the SDK's internal diagnostic logger together with its own level scale, which is
 * separate from the public LogLevel.
 */
using System;

namespace WelneVio.Internals.InternalErrorLogging
{
    internal interface ILogger
    {
        void Log(InternalLogLevel logLevel, string message);
        void Log(string message);
        void LogError(string message, Exception ex, params object[] state);
        void LogError(InternalLogLevel logLevel, string message, Exception ex, params object[] state);
    }

    /// <summary>
    /// The numbers differ from the public LogLevel, where Debug is 0 here but 2 there and Trace is
    /// 2 here but 0 there, so casting one enum to the other changes the level.
    /// </summary>
    internal enum InternalLogLevel
    {
        Debug = 0,
        Info = 1,
        Trace = 2,
        Warn = 3,
        Error = 4,
    }
}
