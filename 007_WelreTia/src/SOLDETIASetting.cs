namespace WelreTia
{
    /// <summary>
    /// Tri-state setting where Unknow (2) marks a value not yet determined.
    /// </summary>
    public enum SOLDETIASetting
    {
        Enable = 0,
        Disable = 1,
        Unknow = 2
    }
}
