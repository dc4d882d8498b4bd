namespace WelreTia
{
    /// <summary>
    /// Unknown (0) is the default for unset values.
    /// </summary>
    public enum ShareContentFileType
    {
        Unknown = 0,
        DirectSendImage = 1
    }
}
