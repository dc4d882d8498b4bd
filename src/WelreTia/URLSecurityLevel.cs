namespace WelreTia
{
    /// <summary>
    /// Unknown marks a URL found in neither list.
    /// </summary>
    public enum URLSecurityLevel
    {
        WhiteList = 0,
        BlackList = 1,
        Unknown = 2,
        // Names the chat editor uses.
        Safe = WhiteList,
        Suspected = Unknown
    }
}
