namespace Zenmevio.Client
{
    public enum CarrierStatus
    {
        /// <summary>
        /// Unknown is -1, which makes Normal 0 and the default value.
        /// </summary>
        Unknown = -1,
        Normal,
        Paused,
        Removed,
        Pausing,
        Inactive,
        NotAvailable,
        NoCarrier,
        Mobile,
        Mournful,
        NeedToOperate,
        Teleservice,
        Tourist,
        WaitMigrationToMcloud,

        // Other callers' names for the states above.
        None = Normal,
        Suspend = Paused,
        Suspended = Paused,
        Deregistration = Removed,
        Closed = Removed,
        NotExist = Removed
    }
}
