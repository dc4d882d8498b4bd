namespace Zenmevio.Client.Logger
{
    /// <summary>
    /// Record priority, logged at the level of the same value (see Zenmevio.Client.Utils.LogLevel).
    /// </summary>
    public enum Priority
    {
        HIGH = 20
    }
}
