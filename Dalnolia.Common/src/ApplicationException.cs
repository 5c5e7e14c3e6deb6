/*
 * Wraps a caught exception as the inner cause under a new message.
 */
using System;

namespace Dalnolia.Common
{
    public class ApplicationException : Exception
    {
        public ApplicationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
