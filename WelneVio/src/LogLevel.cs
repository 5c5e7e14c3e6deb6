namespace WelneVio
{
    //
    // Summary:
    //     Log levels.
    public enum LogLevel
    {
        //
        // Summary:
        //     Tracing is for informational purposes.
        Trace = 0,
        //
        // Summary:
        //     Informational messages represent events that are not errors.
        Info = 1,
        //
        // Summary:
        //     Used for debugging.
        Debug = 2,
        //
        // Summary:
        //     Recoverable errors.
        Error = 3,
        //
        // Summary:
        //     Truly shouldn't ever happen.
       Fatal = 4,
    }
}
