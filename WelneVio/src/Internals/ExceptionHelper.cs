/*
 * Turns a .NET exception into the SDK's MKException model, folding the whole inner exception chain
 * into one StackTrace string. The one-argument overload copies the outer exception's fields and
 * then hands off to the two-argument overload. That overload appends one text block for each inner
 * exception, calling itself until the chain ends.
 */
using System;
using WelneVio.Models.Common;

namespace WelneVio.Internals
{
    static class ExceptionHelper
    {
        /// <summary>
        /// Returns null for a null exception. ErrorCode holds HResult as a decimal string,
        /// ErrorDescription takes HelpLink and LineNumber takes Source. For example, an exception
        /// with HResult -2147024809 gives an ErrorCode of "-2147024809".
        /// </summary>
        public static MKException MapException(Exception ex)
        {
            if (ex != null)
            {
                var mkException = new MKException()
                {
                    ErrorMessage = ex.Message,
                    StackTrace = ex.StackTrace,
                    ErrorType = ex.GetType().Name,
                    ErrorCode = ex.HResult.ToString(),
                    ErrorDescription = ex.HelpLink,
                    LineNumber = ex.Source
                };

                // Inner exceptions are not separate objects in the result; they are appended as
                // text to the outer StackTrace.
                if (ex.InnerException != null)
                    return MapException(mkException, ex.InnerException);

                return mkException;
            }
            return null;
        }

        public static MKException MapException(MKException mkException, Exception ex)
        {
            // Null on either side returns the model unchanged, which also ends the recursion.
            if (ex == null || mkException == null)
                return mkException;

            // A null StackTrace is set to an empty string before blocks are appended.
            if (mkException.StackTrace == null)
                mkException.StackTrace = string.Empty;

            // Each inner exception adds a header followed by lines for Message, Source,
            // StackTrace, HResult and HelpLink, with "Unknown" in place of null values. An
            // exception with two nested inners therefore ends up with two such blocks after its
            // own stack trace.
            mkException.StackTrace += String.Format("{0}----- INNER EXCEPTION ------{0}", Environment.NewLine);

            mkException.StackTrace += String.Format("Message: {0} {1}", ex.Message ?? "Unknown", Environment.NewLine);

            mkException.StackTrace += String.Format("Source: {0} {1}", ex.Source ?? "Unknown", Environment.NewLine);

            mkException.StackTrace += String.Format("StackTrace: {0} {1}", ex.StackTrace ?? "Unknown", Environment.NewLine);

            mkException.StackTrace += String.Format("HResult: {0} {1}", ex.HResult.ToString(), Environment.NewLine);

            mkException.StackTrace += String.Format("HelpLink: {0} {1}", ex.HelpLink ?? "Unknown", Environment.NewLine);

            if (ex.InnerException != null)
                return MapException(mkException, ex.InnerException);

            return mkException;

        }
    }
}
