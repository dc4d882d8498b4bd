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
        Removed
    }
}
