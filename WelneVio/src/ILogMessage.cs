namespace WelneVio
{
    /// <summary>
    /// The exception details of a log message, as the last-chance handler reads them.
    /// </summary>
    public interface ILogMessage
    {
        string ExceptionType { get; }
        string ErrorMessage { get; }
        string ErrorStackTrace { get; }
    }
}
