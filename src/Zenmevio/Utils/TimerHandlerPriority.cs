namespace Zenmevio.Utils
{
    /// <summary>
    /// The order in which handlers due on the same GlobalTimer tick run: higher first.
    /// </summary>
    public enum TimerHandlerPriority
    {
        BelowNormal = 0,
        Normal = 1,
        AboveNormal = 2
    }
}
