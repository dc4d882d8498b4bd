namespace WelreTia
{
    /// <summary>
    /// Values 0 to 2 must stay in line with TransportMode's first entries where both are mapped.
    /// </summary>
    public enum ShareContentTransmitType
    {
        Block = 0,
        Relay = 1,
        P2P = 2,
        /// <summary>
        /// Through the TCP channel of the conversation server (ShareContentV2).
        /// </summary>
        RTcp = 3,
        /// <summary>
        /// No way chosen yet.
        /// </summary>
        Unknown = -1
    }
}
