/*
 * Turns internal log calls into formatted text and passes each string to a subclass's LogInternal,
 * which decides where the text goes. Plain messages become one line; error calls add a line for
 * the exception and, when arguments are supplied, a line listing them. Formatting failures are
 * caught, and "logger error" plus the exception text are passed to LogInternal instead.
 */
using System;
using System.Linq;

namespace WelneVio.Internals.InternalErrorLogging
{
    abstract class LoggerBase : ILogger
    {
        protected abstract void LogInternal(string message);
        /// <summary>
        /// If formatting throws, the fallback still calls LogInternal, so an exception thrown by
        /// LogInternal itself escapes from this catch.
        /// </summary>
        public void Log(InternalLogLevel logLevel, string message)
        {
            try
            {
                var outputString = WriteString(logLevel, message);
                LogInternal(outputString);
            }
            catch (Exception e)
            {
                LogInternal("logger error");
                LogInternal(e.ToString());
            }
        }

        /// <summary>
        /// Messages with no level are logged at Debug.
        /// </summary>
        public void Log(string message)
        {
            Log(InternalLogLevel.Debug, message);
        }

        /// <summary>
        /// Logs at Error level; the overload below takes the level from the caller.
        /// </summary>
        public virtual void LogError(string message, Exception ex, params object[] state)
        {
            LogError(InternalLogLevel.Error, message, ex, state);
        }

        public virtual void LogError(InternalLogLevel logLevel, string message, Exception ex, params object[] state)
        {
            {
                try
                {
                    // A null element in state makes x.ToString() throw inside WriteString, so the
                    // call ends in this catch and writes "logger error" instead of the message.
                    var outputString = WriteString(logLevel, message, ex, state);
                    LogInternal(outputString);
                }
                catch (Exception e)
                {
                    LogInternal("logger error");
                    LogInternal(e.ToString());
                }
            }
        }

        /// <summary>
        /// Sample format of the outputString
        /// Windows Runtime - INFO 12/30/2014 8:50:31 PM: typed log message
        /// 12/30/2014 8:50:31 PM is the timestamp
        /// </summary>
        static string WriteString(InternalLogLevel logLevel, string inputStr)
        {
            string outputString = GetPlatformName();
            // Builds "platform - LEVEL time: message"; ToUpper turns a level named Error into
            // "ERROR".
            outputString = string.Format("{0} - {1} {2}: {3}", outputString, logLevel.ToString().ToUpper(), DateTime.Now, inputStr);
            return outputString + Environment.NewLine;
        }

        /// <summary>
        /// Produces up to three lines with the same prefix: the message, the exception's ToString
        /// text, and a comma-joined list of the arguments; for arguments 3 and "a" the last line
        /// reads "arguments 3,a".
        /// </summary>
        static string WriteString(InternalLogLevel logLevel, string inputStr, Exception ex, params object[] state)
        {
            var platformName = GetPlatformName();
            var outputString = string.Format("{0} - {1} {2}: {3}", platformName, logLevel.ToString().ToUpper(), DateTime.Now, inputStr)
                               + Environment.NewLine;
            outputString += string.Format("{0} - {1} {2}: {3}", platformName, logLevel.ToString().ToUpper(), DateTime.Now, ex)
                            + Environment.NewLine;
            // The arguments line is left out when state is null or empty.
            if (state != null && state.Length > 0)
                outputString += string.Format("{0} - {1} {2}: arguments {3}", platformName, logLevel.ToString().ToUpper(), DateTime.Now,
                    string.Join(",", state.Select(x => x.ToString()).ToArray()))
                                + Environment.NewLine;
            return outputString;
        }


        static string GetPlatformName()
        {
            return  "Windows Runtime";
        }
    }
}
