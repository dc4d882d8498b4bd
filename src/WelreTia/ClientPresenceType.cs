namespace WelreTia
{
    /// <summary>
    /// Category of a business-operation log record, passed to ClientLogger.WriteBizOperation as
    /// its level.
    /// </summary>
    public enum ClientPresenceType : byte
    {
        /// <summary>
        /// 文件传输异常：creating a P2P sender or receiver failed.
        /// </summary>
        FileTranOut = 1
    }
}
