namespace WelreTia
{
    /// <summary>
    /// Enable is 1 and Disable is 0, the reverse of SOLDETIASetting.
    /// </summary>
    public enum LongSMSSetting
    {
        Enable = 1,
        Disable = 0,
        // Long messages go out as one concatenated SMS of 154-character parts.
        SMS157 = Enable
    }
}
