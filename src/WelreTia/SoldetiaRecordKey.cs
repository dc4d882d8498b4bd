/*
 * Defines string keys for statistics records. Some keys name properties of the machine and client,
 * such as the OS, language, hardware, the .NET frameworks, proxy and network details. Others name
 * user actions, such as conversations, nudges and saving history.
 */
using System;

namespace WelreTia
{
    /// <summary>
    /// 飞信统计关键字
    /// </summary>
    public static class SoldetiaRecordKey
    {
        /// <summary>
        /// Each value spells its constant's own name, so renaming a constant does not change the
        /// stored key unless its value is edited too.
        /// </summary>
        public const string OS = "OS";
        public const string TimeZone = "TimeZone";
        public const string Language = "Language";
        public const string IsAeroEnable = "IsAeroEnable";
        public const string InputLanguage = "InputLanguage";
        public const string Browse = "Browse";
        public const string NetFrameworks = "NetFrameworks";
        public const string Resolution = "Resolution";
        public const string CPU = "CPU";
        public const string Memory = "Memory";
        public const string VideoCard = "VideoCard";
        public const string NetworkCard = "NetworkCard";
        public const string FetionVersion = "FetionVersion";
        public const string Proxy = "Proxy";
        public const string Conversation = "Conversation";
        public const string SendNudge = "SendNudge";
        public const string HistorySaveAsImage = "HistorySaveAsImage";
        public const string HistoryAddToCustomEmotion = "HistoryAddToCustomEmotion";
        public const string Router = "Router";
        public const string NetworkInterfaceType = "NetworkInterfaceType";
    }
}
