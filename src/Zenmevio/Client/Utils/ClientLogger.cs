using System;
using System.Diagnostics;

namespace Zenmevio.Client.Utils
{
    /// <summary>
    /// The program's log. Every record goes to Logger (the main window sets it at start, writing
    /// under the folder of the LoggerArgs setting) in one of the categories the logger switches
    /// on and off: General, Biz, Connection, LogIn, Sipc and Exception. Before a logger is set,
    /// records go to the trace listeners.
    /// </summary>
    public static class ClientLogger
    {
        private const string CategoryGeneral = "General";
        private const string CategoryBiz = "Biz";
        private const string CategoryConnection = "Connection";
        private const string CategoryLogIn = "LogIn";
        private const string CategorySipc = "Sipc";
        private const string CategoryException = "Exception";

        private static IZenmevioLogger _logger;
        public static IZenmevioLogger Logger
        {
            get { return _logger; }
            set { _logger = value; }
        }

        private static void Write(string category, int level, string summary, string detail, string ext)
        {
            summary = summary ?? string.Empty;
            detail = detail ?? string.Empty;
            IZenmevioLogger logger = _logger;
            if (logger != null)
            {
                logger.WriteLine(category, level, summary, detail, ext ?? string.Empty);
            }
            else
            {
                Trace.WriteLine(string.Format("[{0}] {1} {2}: {3}", category, level, summary, detail));
            }
        }

        #region Exception
        public static void WriteException(Exception ex)
        {
            Write(CategoryException, (int)LogLevel.Error, ex == null ? string.Empty : ex.Message, ex == null ? string.Empty : ex.ToString(), null);
        }

        public static void WriteException(string summary, Exception ex)
        {
            Write(CategoryException, (int)LogLevel.Error, summary, ex == null ? string.Empty : ex.ToString(), null);
        }
        #endregion

        #region General
        public static void WriteGeneral(string summary)
        {
            Write(CategoryGeneral, (int)LogLevel.Debug, summary, string.Empty, null);
        }

        public static void WriteGeneral(string summary, string detail)
        {
            Write(CategoryGeneral, (int)LogLevel.Debug, summary, detail, null);
        }

        public static void WriteGeneral(string summary, string detail, int level)
        {
            Write(CategoryGeneral, level, summary, detail, null);
        }

        /// <summary>
        /// The level may be given by any of the level enums (LogLevel, ClientLogLevel, ...); its
        /// number is the level.
        /// </summary>
        public static void WriteGeneral(string summary, string detail, Enum level)
        {
            Write(CategoryGeneral, Convert.ToInt32(level), summary, detail, null);
        }
        #endregion

        #region Biz
        public static void WriteBizOperation(string summary)
        {
            Write(CategoryBiz, (int)LogLevel.Debug, summary, string.Empty, null);
        }

        public static void WriteBizOperation(string summary, string detail)
        {
            Write(CategoryBiz, (int)LogLevel.Debug, summary, detail, null);
        }

        public static void WriteBizOperation(string summary, string detail, int level)
        {
            Write(CategoryBiz, level, summary, detail, null);
        }

        public static void WriteBizOperation(string summary, string detail, Enum level)
        {
            Write(CategoryBiz, Convert.ToInt32(level), summary, detail, null);
        }
        #endregion

        #region Connection
        public static void WriteConnection(string summary, int level, string detail)
        {
            Write(CategoryConnection, level, summary, detail, null);
        }

        public static void WriteConnection(string summary, Enum level, string detail)
        {
            Write(CategoryConnection, Convert.ToInt32(level), summary, detail, null);
        }

        public static void WriteConnection(string summary, int level, string detail, string ext)
        {
            Write(CategoryConnection, level, summary, detail, ext);
        }

        /// <summary>
        /// The last number named the file a record went to when each kind had its own file;
        /// all records now go through the one logger, so it selects nothing.
        /// </summary>
        public static void WriteConnection(string summary, int level, string detail, int logFile)
        {
            Write(CategoryConnection, level, summary, detail, null);
        }

        public static void WriteConnection(string summary, Enum level, string detail, int logFile)
        {
            Write(CategoryConnection, Convert.ToInt32(level), summary, detail, null);
        }

        public static void WriteConnectionFailed(string summary, object detail)
        {
            Write(CategoryConnection, (int)LogLevel.Error, summary, detail == null ? string.Empty : detail.ToString(), null);
        }
        #endregion

        #region Login
        /// <summary>
        /// See WriteConnection for the last number.
        /// </summary>
        public static void WriteLogin(string summary, int level, string detail, int logFile)
        {
            Write(CategoryLogIn, level, summary, detail, null);
        }

        public static void WriteLoginFailed(string summary, string detail)
        {
            Write(CategoryLogIn, (int)LogLevel.Error, summary, detail, null);
        }
        #endregion

        /// <summary>
        /// Logs a SIPC message as sent or received; the detail is the message text.
        /// </summary>
        public static void WriteSipc(string summary, object message)
        {
            Write(CategorySipc, (int)LogLevel.Debug, summary, message == null ? string.Empty : message.ToString(), null);
        }
    }
}
