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
        Disconnected = 21,
        /// <summary>
        /// Other names the code uses for the same states: the transports say Opened and Closed
        /// where the connection layer says Connected and Disconnected, and a connection that has
        /// registered counts as LoggedIn.
        /// </summary>
        NotInit = Initialized,
        Close = Initialized,
        Opened = Connected,
        LoggedIn = Connected,
        Closing = Disconnecting,
        DisConnecting = Disconnecting,
        Closed = Disconnected
    }
}
