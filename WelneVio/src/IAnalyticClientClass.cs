namespace WelneVio
{
    /// <summary>
    /// Windows Runtime instance interface of AnalyticClient; its whole surface is static.
    /// </summary>
    internal interface IAnalyticClientClass
    {
    }

    /// <summary>
    /// Windows Runtime interface naming AnalyticClient's static members.
    /// </summary>
    internal interface IAnalyticClientStatic
    {
    }
}
