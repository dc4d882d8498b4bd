namespace Zenmevio.Client
{
    public enum UserAccountStatus
    {
        /// <summary>
        /// None is 0 and the default. The other values follow declaration order.
        /// </summary>
        None,
        Initialized,
        Loginning,
        Logon,
        Logouting,
        Logoff,
        Disconnected,
        WaitReconnect,
        StandBy,
        OfflineLogon
    }
}
