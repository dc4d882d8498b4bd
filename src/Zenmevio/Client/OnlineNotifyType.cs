namespace Zenmevio.Client
{
    /// <summary>
    /// Which contacts raise a notice when they come online (UserSetting.OnlineNotify): every one,
    /// none, or only those whose own OnlineNotify flag is set.
    /// </summary>
    public enum OnlineNotifyType
    {
        All = 0,
        Nothing = 1,
        Special = 2
    }
}
