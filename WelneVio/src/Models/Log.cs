/*
 * Holds one log entry as the client sends it, mapping the raw exception once at construction; the
 * three error getters then read from that mapped copy.
 */
using System;
using System.Collections.Generic;
using WelneVio.Internals;
using WelneVio.Models.Common;
using WelneVio.Models.Enums;
using Windows.Foundation.Collections;

namespace WelneVio.Models
{
    /// <summary>
    /// One log message: its level, text, exception and state, as the client sends it.
    /// </summary>
    public sealed class Log : ILogMessage
    {
        public Log(LogLevel level, string message, Exception exception, IDictionary<string, string> state)
        {
            Level = level;
            Message = message;
            State = state;
            Exception = ExceptionHelper.MapException(exception);
        }

        /// <summary>
        /// Turns the PropertySet into a string dictionary and hands off to the other constructor,
        /// so both ways of building a Log store State the same way.
        /// </summary>
        public Log(LogLevel level, string message, Exception exception, PropertySet state)
            : this(level, message, exception, state.ToStringDictionary())
        {
        }

        public LogLevel Level { get; set; }
        public string Message { get; set; }
        public IDictionary<string, string> State { get; set; }
        internal MKException Exception { get; set; }

        /// <summary>
        /// Each of these getters returns null when no mapped exception is stored.
        /// </summary>
        public string ExceptionType { get { return Exception != null ? Exception.ErrorType : null; } }
        public string ErrorMessage { get { return Exception != null ? Exception.ErrorMessage : null; } }
        public string ErrorStackTrace { get { return Exception != null ? Exception.StackTrace : null; } }
    }
}
