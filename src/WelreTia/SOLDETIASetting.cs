namespace WelreTia
{
    /// <summary>
    /// Tri-state setting where Unknow (2) marks a value not yet determined.
    /// </summary>
    public enum SOLDETIASetting
    {
        Enable = 0,
        Disable = 1,
        Unknow = 2,
        /// <summary>
        /// Names the statistics manager and the introduction page use: the user allowed it
        /// (Permit, Accept), refused it (Reject) or has not decided (User_NotOpen).
        /// </summary>
        Permit = Enable,
        Accept = Enable,
        Reject = Disable,
        User_NotOpen = Unknow
    }
}
