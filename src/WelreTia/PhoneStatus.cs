namespace WelreTia
{
    /// <summary>
    /// Kind of phone a contact is on (presence "mobile-device-status"): an ordinary mobile, one
    /// that is always online, or one that takes picture messages.
    /// </summary>
    public enum PhoneStatus
    {
        Mobile = 0,
        FixedOnline = 1,
        Mms = 2
    }
}
