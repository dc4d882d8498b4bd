using System;

namespace Zenmevio.Client.Utils
{
    /// <summary>
    /// Where a logger writes: the numbered main log file, one file per category, or both.
    /// </summary>
    [Flags]
    public enum LogType
    {
        None = 0,
        File = 1,
        CategoryFile = 2
    }

    /// <summary>
    /// The program's log writer, set once on ClientLogger.Logger at start. Its switches are
    /// filled from the LoggerArgs setting.
    /// </summary>
    public interface IZenmevioLogger
    {
        string LogFolder { get; set; }
        int MaxLogNo { get; set; }
        LogType LogType { get; set; }
        int ThresholdLevel { get; set; }
        bool IsLogException { get; set; }
        bool IsLogInstall { get; set; }
        bool IsLogLiveUpdate { get; set; }
        bool IsLogLogin { get; set; }
        bool IsLogGeneral { get; set; }
        bool IsLogSipc { get; set; }
        bool IsLogConnection { get; set; }
        bool IsLogBiz { get; set; }

        /// <summary>
        /// Writes one record of the category at the level, with its summary, detail and
        /// extra data.
        /// </summary>
        void WriteLine(string category, int infoLevel, string summary, string detail, string ext);
    }
}
