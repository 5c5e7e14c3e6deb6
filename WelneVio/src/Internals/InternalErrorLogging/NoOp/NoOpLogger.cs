/*
 * Logger that discards every formatted message.
 */
namespace WelneVio.Internals.InternalErrorLogging.NoOp
{
    class NoOpLogger : LoggerBase
    {
        protected override void LogInternal(string message)
        {
        }
    }
}
