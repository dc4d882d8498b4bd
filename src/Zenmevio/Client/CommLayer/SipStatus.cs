namespace Zenmevio.Client.CommLayer
{
    #region SipStatus enum
    /// <summary>
    /// Three status values; None comes first, so it is the default zero.
    /// </summary>
    public enum SipStatus
    {
        None,
        SkipRetry,
        CloseImmediately
    }
    #endregion
}
