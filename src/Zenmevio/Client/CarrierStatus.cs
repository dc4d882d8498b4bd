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
        /// <summary>
        /// Other names the callers use: None is the normal state, Suspended, Suspend and Pausing
        /// are Paused, Closed, Deregistration and NotExist are Removed. The rest are restricted states of
        /// their own, each its own number.
        /// </summary>
        None = Normal,
        Suspended = Paused,
        Suspend = Paused,
        Pausing = Paused,
        Closed = Removed,
        Deregistration = Removed,
        NotExist = Removed,
        NeedToOperate = 3,
        NotAvailable,
        Mournful,
        Teleservice,
        Tourist,
        Inactive,
        NoCarrier,
        WaitMigrationToMcloud,
        Mobile
    }
}
