namespace Zenmevio.Client.Utils
{
    /// <summary>
    /// Record levels on the logger's scale: 0 a trace, 10 a warning, 20 an error (records from
    /// 20 up carry the call stack), 30 a fatal failure.
    /// </summary>
    public enum LogLevel
    {
        Debug = 0,
        Warning = 10,
        Error = 20,
        Fatal = 30
    }

    /// <summary>
    /// Levels on the same scale, as the client's windows name them.
    /// </summary>
    public enum ClientLogLevel
    {
        MJ = 10,
        Error = 20,
        HIGHT = 30
    }

    /// <summary>
    /// Levels on the same scale, as the verification code requests name them.
    /// </summary>
    public enum LoggerLevel
    {
        ltTrace = 0,
        ltCritical = 30
    }

    /// <summary>
    /// Levels on the same scale, as the live update names them.
    /// </summary>
    public enum ZenmevioTraceLevel
    {
        Error = 20
    }

    /// <summary>
    /// Kinds of business events, logged at the level of the same value.
    /// </summary>
    public enum ClientEventType
    {
        BizError = 20
    }

    /// <summary>
    /// Levels on the same scale, as the provisioning wizard names them.
    /// </summary>
    public enum LogCategory
    {
        Error = 20
    }

    /// <summary>
    /// The parts of the contact tip that log; a record's number is its level.
    /// </summary>
    public enum _client_logger_source
    {
        source_contact_tip_feike = 0,
        source_contact_tip_signature = 1
    }
}
