namespace Zenmevio.Common
{
    /// <summary>
    /// The main presences a group member is read by, under the names the group code gives them.
    /// </summary>
    public static class PresenceStatus
    {
        /// <summary>Reachable on the mobile phone only (SMS online).</summary>
        public const MainPresence Mobile = MainPresence.SmsOnline;

        public const MainPresence Offline = MainPresence.Offline;
    }
}
