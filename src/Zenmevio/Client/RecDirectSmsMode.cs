namespace Zenmevio.Client
{
    /// <summary>
    /// How the user receives direct SMS (UserSetting.DirectSMSRecSetting, "directsms-rec"; only
    /// 0 to 2 are read). The default 0 receives them on the PC first.
    /// </summary>
    public enum RecDirectSmsMode
    {
        PcFirstNoToMobile = 0,
        PcOnlyNoToMobile = 1,
        Reject = 2
    }
}
