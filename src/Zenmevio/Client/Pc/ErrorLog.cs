/*
 * Passes error text to the client logger with a fixed theme-manager exception.
 */
using System;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// 错误跟踪日志类
    /// </summary>
    static class ErrorLog
    {
        public static void WriteLog(string errInfo)
        {
            Zenmevio.Client.Utils.ClientLogger.WriteException(errInfo, new Exception("Exception in ThemeManager!"));
        }
    }
}
