namespace Zenmevio.Client.Base
{
    /// <summary>
    /// 连接的状态
    /// </summary>
    public enum ConnectionState
    {
        /// <summary>
        /// Values are grouped by tens, with the teens for connecting and the twenties for closing.
        /// Keep the gaps when adding states.
        /// </summary>
        Initialized = 0,
        Connecting = 10,
        Connected = 11,
        Disconnecting = 20,
        Disconnected = 21
    }
}
