/*
 * Collects periodic system and network facts, plus ad-hoc records, into local cache files and
 * uploads them, coordinated by InternalSoldetiaManager. Providers register keyed
 * SoldetiaRecordItems with a refresh interval. Each TimingRecords pass re-reads overdue items,
 * appends the new values to the current .dat file through SoldetiaCacheFileManager, and stores
 * each key's last record time in records.xml via SoldetiaLocalConfigManager, so intervals survive
 * restarts. TimingUpload sends every cache file except the one being written once four hours of
 * server time have passed since the last upload. Both managers are process-wide singletons created
 * on first use.
 */
namespace WelreTia.SOLDETIA
{
    using Zenmevio.Client;
    using WelreTia;
    using Zenmevio.Client.Resource;
    using Zenmevio.Client.Utils;
    using Zenmevio.Client.Utils.Information.Hardware;
    using Zenmevio.Client.Utils.Information.Network;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Threading;
    using System.Xml;

    /// <summary>
    /// Subclasses fill RecordDictionary in RegisterTimingRecords and compute each key's current
    /// value in GetRecordString.
    /// </summary>
    internal abstract class SoldetiaItemRecordProvider
    {
        protected Dictionary<string, SoldetiaRecordItem> _recordDictionary;

        protected void RegisterTimingRecord(string recordKey, TimeSpan recordTimeSpan)
        {
            // Registering a key again only replaces its interval; its value, last record time and
            // IsNew flag are kept.
            if (this.RecordDictionary.ContainsKey(recordKey))
            {
                this.RecordDictionary[recordKey].RecordTimeSpan = recordTimeSpan;
            }
            else
            {
                SoldetiaRecordItem item = new SoldetiaRecordItem();
                item.RecordTimeSpan = recordTimeSpan;
                this.RecordDictionary.Add(recordKey, item);
            }
        }

        /// <summary>
        /// Called after the config has been saved, so the next pass writes only items refreshed
        /// during that pass.
        /// </summary>
        internal void ClearIsNewFlag()
        {
            foreach (SoldetiaRecordItem item in this.RecordDictionary.Values)
            {
                item.IsNew = false;
            }
        }

        public abstract string GetRecordString(string recordKey);

        public abstract void RegisterTimingRecords();

        /// <summary>
        /// A never-recorded item has LastRecordTime MinValue and is therefore overdue on the first
        /// pass. Only item properties change inside the loop, which does not disturb the key
        /// enumeration.
        /// </summary>
        public void TimingRecords()
        {
            SoldetiaRecordItem item;
            foreach (string recordKey in this.RecordDictionary.Keys)
            {
                item = this.RecordDictionary[recordKey];
                if (item.IsOverdue)
                {
                    // GetRecordString returns an empty string for unknown keys or on failure, so
                    // an item can be marked new with an empty value.
                    item.Value = this.GetRecordString(recordKey);
                    item.IsNew = true;
                    // Server time is stored so the next refresh waits a full RecordTimeSpan from
                    // this moment.
                    item.LastRecordTime = User.ServerTime;
                }
            }
        }

        internal Dictionary<string, SoldetiaRecordItem> RecordDictionary
        {
            get
            {
                // Created lazily, so subclasses and the manager can use the dictionary without any
                // setup step.
                if (this._recordDictionary == null)
                {
                    this._recordDictionary = new Dictionary<string, SoldetiaRecordItem>();
                }
                return this._recordDictionary;
            }
            set
            {
                this._recordDictionary = value;
            }
        }
    }

    /// <summary>
    /// In-memory form of records.xml: the last upload time, the session id and each record key's
    /// last record time.
    /// </summary>
    internal class SoldetiaLocalConfig
    {
        private DateTime _lastUploadTime;
        private Dictionary<string, DateTime> _recordTimes;
        private string _sessionId;

        public SoldetiaLocalConfig()
        {
            // MinValue means no upload has happened yet, which makes the first TimingUpload check
            // due immediately.
            this._lastUploadTime = DateTime.MinValue;
            this._recordTimes = new Dictionary<string, DateTime>();
        }

        public DateTime LastUploadTime
        {
            get
            {
                return this._lastUploadTime;
            }
            set
            {
                this._lastUploadTime = value;
            }
        }

        /// <summary>
        /// Has no setter; callers change the contents of this one dictionary.
        /// </summary>
        public Dictionary<string, DateTime> RecordTimes
        {
            get
            {
                return this._recordTimes;
            }
        }

        public string SessionId
        {
            get
            {
                return this._sessionId;
            }
            set
            {
                this._sessionId = value;
            }
        }
    }

    internal class SoldetiaCacheFileManager
    {
        private string _currentFileName = string.Empty;
        private FileStream _fileStream;
        /// <summary>
        /// Same Log directory that SoldetiaLocalConfigManager uses for records.xml; UploadCache
        /// sends every .dat file found here.
        /// </summary>
        private static string SoldetiaCacheFileDir = Path.Combine(ZenmevioPathInfo.ApplicationDataDir, "Log");
        private static string SoldetiaCacheFileExtendName = ".dat";
        /// <summary>
        /// Rollover threshold in bytes. It is checked before each write, so a file can exceed it by
        /// up to one line.
        /// </summary>
        private static int SoldetiaMaxCacheFileSize = 1024000;
        private static string SoldetiaRecordTimeFormat = "yyyy-MM-dd HH:mm:ss.fff";
        private static SoldetiaCacheFileManager _instance;
        private object _locker;
        private User _currentUser;
        private StreamWriter _streamWriter;
        private string _sessionId = string.Empty;
        /// <summary>
        /// The session id is stamped into every cached line. A file name is chosen and its stream
        /// opened immediately, so the instance can write right after construction.
        /// </summary>
        private SoldetiaCacheFileManager(User currentUser, string sessionId)
        {
            this._locker = new object();
            this._currentUser = currentUser;
            this._sessionId = sessionId;
            lock (this._locker)
            {
                this._currentFileName = this.NewCacheFileName();
                this.CreateStream();
            }
        }

        /// <summary>
        /// Closes and deletes the current file without opening a new one, so every later
        /// CacheRecord call returns early on the null stream.
        /// </summary>
        internal void ClearCurrentCache()
        {
            try
            {
                lock (this._locker)
                {
                    this.DisposeStream();
                    File.Delete(this._currentFileName);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Append mode continues an existing file with the same name. If opening fails, both fields
        /// stay null and CacheRecord silently drops records.
        /// </summary>
        private void CreateStream()
        {
            try
            {
                this._fileStream = new FileStream(this._currentFileName, FileMode.Append, FileAccess.Write);
                this._streamWriter = new StreamWriter(this._fileStream, Encoding.UTF8);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The first call fixes the user and session id; later calls return the existing instance
        /// and ignore their arguments.
        /// </summary>
        internal static SoldetiaCacheFileManager CreateInstance(User currentUser, string sessionId)
        {
            if (_instance == null)
            {
                _instance = new SoldetiaCacheFileManager(currentUser, sessionId);
            }
            return _instance;
        }

        internal void Dispose()
        {
            lock (this._locker)
            {
                this.DisposeStream();
            }
        }

        /// <summary>
        /// Disposing the writer also closes the file stream, so the second Dispose call has nothing
        /// left to do. Setting both fields to null marks the manager as closed for CacheRecord.
        /// </summary>
        private void DisposeStream()
        {
            try
            {
                if (this._streamWriter != null)
                {
                    this._streamWriter.Dispose();
                }
                if (this._fileStream != null)
                {
                    this._fileStream.Dispose();
                }
                this._streamWriter = null;
                this._fileStream = null;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes one line per record. For example, type "OS" with information "abc" becomes &lt;OS
        /// S="session id" T="server time"&gt;YWJj&lt;/OS&gt;. Null or empty information gives empty
        /// content, and Base64 keeps markup characters out of the element.
        /// </summary>
        internal void CacheRecord(string type, string information)
        {
            try
            {
                lock (this._locker)
                {
                    if (this._fileStream == null)
                    {
                        return;
                    }
                    // Rolls over to a new timestamped file before writing once the current file is
                    // past the size limit.
                    if (this._fileStream.Length > SoldetiaMaxCacheFileSize)
                    {
                        this.ResetStream();
                    }
                    this._streamWriter.WriteLine(string.Format("<{0} S=\"{1}\" T=\"{2}\">{3}</{0}>", new object[] { type, this._sessionId, User.ServerTime.ToString(SoldetiaRecordTimeFormat), string.IsNullOrEmpty(information) ? string.Empty : Convert.ToBase64String(Encoding.UTF8.GetBytes(information)) }));
                    // Flushes after every line, so a file read by UploadCache or left behind after
                    // a crash holds only complete lines.
                    this._streamWriter.Flush();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The name uses local time to ten-thousandths of a second. Two calls within the same tick
        /// produce the same name, and Append mode then continues that file.
        /// </summary>
        private string NewCacheFileName()
        {
            if (!Directory.Exists(SoldetiaCacheFileDir))
            {
                Directory.CreateDirectory(SoldetiaCacheFileDir);
            }
            return Path.Combine(SoldetiaCacheFileDir, DateTime.Now.ToString("yyyyMMddHHmmssffff") + SoldetiaCacheFileExtendName);
        }

        /// <summary>
        /// Called from CacheRecord while _locker is held; it closes the current file and opens a
        /// new one.
        /// </summary>
        private void ResetStream()
        {
            this.DisposeStream();
            this._currentFileName = this.NewCacheFileName();
            this.CreateStream();
        }

        /// <summary>
        /// Uploads and then deletes every .dat file except the one being written, including files
        /// left by earlier runs. An exception ends the whole loop, and the remaining files wait for
        /// the next call. Thread.Sleep(0x2710) pauses 10000 ms after each file found, including the
        /// skipped current one.
        /// </summary>
        internal void UploadCache()
        {
            try
            {
                if (Directory.Exists(SoldetiaCacheFileDir))
                {
                    foreach (string cacheFile in Directory.GetFiles(SoldetiaCacheFileDir, "*" + SoldetiaCacheFileExtendName))
                    {
                        if (cacheFile != this._currentFileName)
                        {
                            using (FileStream stream = new FileStream(cacheFile, FileMode.Open, FileAccess.Read))
                            {
                                SoldetiaHelper.UploadSoldetiaFile(stream, this.UriSoldetiaUpload, cacheFile);
                            }
                            File.Delete(cacheFile);
                        }
                        System.Threading.Thread.Sleep(0x2710);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Read from the user's system settings on each upload.
        /// </summary>
        private string UriSoldetiaUpload
        {
            get
            {
                return this._currentUser.Configuration.SystemSetting.UriSoldetiaUpload;
            }
        }
    }

    internal sealed class SoldetiaLocalConfigManager
    {
        /// <summary>
        /// Element names for records.xml, whose layout is
        /// &lt;CFG&gt;&lt;LUT&gt;time&lt;/LUT&gt;&lt;SID&gt;id&lt;/SID&gt;&lt;RS&gt;&lt;R&gt;&lt;K&gt;key&lt;/K&gt;&lt;T&gt;time&lt;/T&gt;&lt;/R&gt;…&lt;/RS&gt;&lt;/CFG&gt;.
        /// </summary>
        private const string ElementName_Soldetia = "CFG";
        private const string ElementName_LastUploadTime = "LUT";
        private const string ElementName_Record = "R";
        private const string ElementName_Records = "RS";
        private const string ElementName_SessionId = "SID";
        private const string ElementName_Key = "K";
        private const string ElementName_RecordTime = "T";
        private static string SoldetiaLocalConfigTimeFormat = "yyyy-MM-dd HH:mm:ss.fff";
        /// <summary>
        /// Name of a system-wide mutex that SaveConfig holds while rewriting records.xml;
        /// LoadConfig does not take it.
        /// </summary>
        private static string SoldetiaMutex = "Zenmevio.PC.Client.Soldetia";
        /// <summary>
        /// Creates the Log directory on every access, so callers can open the path without
        /// checking.
        /// </summary>
        private static string LocalConfigFileName
        {
            get
            {
                if (!Directory.Exists(SoldetiaLocalConfigDir))
                {
                    Directory.CreateDirectory(SoldetiaLocalConfigDir);
                }
                return Path.Combine(SoldetiaLocalConfigDir, SoldetiaLocalConfigFileName);
            }
        }
        private static string SoldetiaLocalConfigDir = Path.Combine(ZenmevioPathInfo.ApplicationDataDir, "Log");
        private static string SoldetiaLocalConfigFileName = "records.xml";

        private SoldetiaLocalConfigManager()
        {
        }

        /// <summary>
        /// A missing file, a missing CFG element or any exception returns the defaults or whatever
        /// was parsed before the failure.
        /// </summary>
        internal static SoldetiaLocalConfig LoadConfig()
        {
            SoldetiaLocalConfig config = new SoldetiaLocalConfig();
            try
            {
                if (File.Exists(LocalConfigFileName))
                {
                    XmlDocument document = new XmlDocument();
                    document.Load(LocalConfigFileName);
                    XmlNode node = document.SelectSingleNode(ElementName_Soldetia);
                    if (node == null)
                    {
                        return config;
                    }
                    XmlNode childNode = node.SelectSingleNode(ElementName_LastUploadTime);
                    DateTime time;
                    // A missing or unparseable LUT value keeps MinValue, which makes an upload due
                    // right away.
                    if ((childNode != null) && (!string.IsNullOrEmpty(childNode.InnerText) && DateTime.TryParse(childNode.InnerText, out time)))
                    {
                        config.LastUploadTime = time;
                    }
                    childNode = node.SelectSingleNode(ElementName_SessionId);
                    if (childNode != null)
                    {
                        config.SessionId = childNode.InnerText;
                    }
                    childNode = node.SelectSingleNode(ElementName_Records);
                    if (childNode == null)
                    {
                        return config;
                    }
                    foreach (XmlNode recordNode in childNode.SelectNodes(ElementName_Record))
                    {
                        // An R element without K or T throws NullReferenceException, and a
                        // repeated key makes Add throw. Either way the catch stops loading, and
                        // the remaining records are dropped.
                        string key = recordNode.SelectSingleNode(ElementName_Key).InnerText;
                        string s = recordNode.SelectSingleNode(ElementName_RecordTime).InnerText;
                        DateTime recordTime;
                        // A failed parse leaves MinValue, so that record is overdue on the next
                        // pass.
                        DateTime.TryParse(s, out recordTime);
                        config.RecordTimes.Add(key, recordTime);
                    }
                }
            }
            catch
            {
            }
            return config;
        }

        /// <summary>
        /// Rewrites the whole file from the given config. Exceptions are swallowed, so the method
        /// returns true whether or not the write succeeded.
        /// </summary>
        internal static bool SaveConfig(SoldetiaLocalConfig config)
        {
            bool createdNew = false;
            // Requests initial ownership: when the mutex is newly created this call already owns
            // it; otherwise WaitOne below blocks until the other holder releases it.
            Mutex mutex = new Mutex(true, SoldetiaMutex, out createdNew);
            try
            {
                if (!createdNew)
                {
                    mutex.WaitOne();
                }
                using (XmlTextWriter writer = new XmlTextWriter(LocalConfigFileName, Encoding.UTF8))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement(ElementName_Soldetia);
                    // A never-uploaded config writes MinValue as "0001-01-01 00:00:00.000", which
                    // LoadConfig parses back to the same value.
                    writer.WriteElementString(ElementName_LastUploadTime, config.LastUploadTime.ToString(SoldetiaLocalConfigTimeFormat));
                    writer.WriteElementString(ElementName_SessionId, config.SessionId);
                    writer.WriteStartElement(ElementName_Records);
                    foreach (string key in config.RecordTimes.Keys)
                    {
                        writer.WriteStartElement(ElementName_Record);
                        writer.WriteElementString(ElementName_Key, key);
                        writer.WriteElementString(ElementName_RecordTime, config.RecordTimes[key].ToString(SoldetiaLocalConfigTimeFormat));
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
            }
            catch
            {
            }
            finally
            {
                // Releases the mutex in finally, so a failed write does not leave it held.
                mutex.ReleaseMutex();
            }
            return true;
        }
    }

    internal class SoldetiaRecordItem
    {
        private bool _isNew;
        private DateTime _lastRecordTime;
        private TimeSpan _recordTimeSpan;
        private string _value;

        public SoldetiaRecordItem()
        {
            // MinValue makes a fresh item overdue on its first check.
            this._lastRecordTime = DateTime.MinValue;
            this._isNew = false;
        }

        public bool IsNew
        {
            get
            {
                return this._isNew;
            }
            set
            {
                this._isNew = value;
            }
        }

        public bool IsOverdue
        {
            get
            {
                // Uses a strict comparison: with a 7-day span and a last record exactly 7 days
                // ago, the item is not yet overdue. An item whose span was never set has zero, so
                // it is overdue as soon as any server time has passed.
                return ((User.ServerTime - this._lastRecordTime) > this._recordTimeSpan);
            }
        }

        public DateTime LastRecordTime
        {
            get
            {
                return this._lastRecordTime;
            }
            set
            {
                this._lastRecordTime = value;
            }
        }

        public TimeSpan RecordTimeSpan
        {
            get
            {
                return this._recordTimeSpan;
            }
            set
            {
                this._recordTimeSpan = value;
            }
        }

        public string Value
        {
            get
            {
                return this._value;
            }
            set
            {
                this._value = value;
            }
        }
    }

    internal class InternalSoldetiaManager
    {
        private SoldetiaCacheFileManager _cacheManager;
        private SoldetiaLocalConfig _config;
        /// <summary>
        /// Minimum server-time gap between uploads: four hours.
        /// </summary>
        private static TimeSpan SoldetiaUploadTimeSpan = new TimeSpan(4, 0, 0);
        private static InternalSoldetiaManager _instance;
        private IList<SoldetiaItemRecordProvider> _providers;
        /// <summary>
        /// Order matters here. Providers must exist before RegisterTimingRecords fills their
        /// dictionaries, and SetLastRecordTime needs both the loaded config and the registered
        /// items. A session id is generated and saved only when none was stored, so later runs
        /// reuse it and the cache manager stamps it into every line.
        /// </summary>
        private InternalSoldetiaManager(User currentUser)
        {
            this._providers = new List<SoldetiaItemRecordProvider>();
            this.RegisterProviders();
            this._config = SoldetiaLocalConfigManager.LoadConfig();
            this.RegisterTimingRecords();
            this.SetLastRecordTime();
            if (string.IsNullOrEmpty(this._config.SessionId))
            {
                this._config.SessionId = Guid.NewGuid().ToString();
                SoldetiaLocalConfigManager.SaveConfig(this._config);
            }
            ClientLogger.WriteGeneral("Soldetia", "Soldetia SessionId:" + this._config.SessionId);
            this._cacheManager = SoldetiaCacheFileManager.CreateInstance(currentUser, this._config.SessionId);
        }

        private void SetLastRecordTime()
        {
            SoldetiaRecordItem item;

            // Iterates over a copy of the keys because removing entries from the dictionary being
            // enumerated would throw. Saved keys that no provider registers are dropped.
            foreach (string key in new List<string>(this._config.RecordTimes.Keys))
            {
                item = this.ContainsRecord(key);
                if (item == null)
                {
                    this._config.RecordTimes.Remove(key);
                }
                else
                {
                    item.LastRecordTime = this._config.RecordTimes[key];
                }
            }
            // Adds MinValue for each newly registered key, because TimingRecords only updates keys
            // already present in RecordTimes.
            foreach (SoldetiaItemRecordProvider provider in this._providers)
            {
                foreach (string key in provider.RecordDictionary.Keys)
                {
                    if (!this._config.RecordTimes.ContainsKey(key))
                    {
                        this._config.RecordTimes.Add(key, DateTime.MinValue);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the item from the first provider that has the key, or null when no provider
        /// registers it.
        /// </summary>
        private SoldetiaRecordItem ContainsRecord(string key)
        {
            foreach (SoldetiaItemRecordProvider provider in this._providers)
            {
                if (provider.RecordDictionary.ContainsKey(key))
                {
                    return provider.RecordDictionary[key];
                }
            }
            return null;
        }

        /// <summary>
        /// Deletes the current cache file; after this, Record and TimingRecords write nothing
        /// because the cache manager does not reopen a file.
        /// </summary>
        internal void ClearCurrentRecord()
        {
            if (this._cacheManager != null)
            {
                this._cacheManager.ClearCurrentCache();
            }
        }

        /// <summary>
        /// The first call's user is used; later calls return the same instance.
        /// </summary>
        internal static InternalSoldetiaManager CreateInstance(User currentUser)
        {
            if (_instance == null)
            {
                _instance = new InternalSoldetiaManager(currentUser);
            }
            return _instance;
        }

        internal void Dispose()
        {
            if (this._cacheManager != null)
            {
                this._cacheManager.Dispose();
            }
        }

        internal void Record(string type, string information)
        {
            if (this._cacheManager != null)
            {
                this._cacheManager.CacheRecord(type, information);
            }
        }

        private void RegisterProvider(SoldetiaItemRecordProvider provider)
        {
            this._providers.Add(provider);
        }

        private void RegisterProviders()
        {
            this.RegisterProvider(new SystemSoldetiaRecordProvider());
            this.RegisterProvider(new NetworkSoldetiaRecordProvider());
        }

        private void RegisterTimingRecords()
        {
            foreach (SoldetiaItemRecordProvider provider in this._providers)
            {
                provider.RegisterTimingRecords();
            }
        }

        /// <summary>
        /// Returns at once; each call queues a separate pass on the thread pool.
        /// </summary>
        internal void TimingRecords()
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.TimingRecords));
        }

        private void TimingRecords(object state)
        {
            bool anyNew = false;
            SoldetiaRecordItem item;
            foreach (SoldetiaItemRecordProvider provider in this._providers)
            {
                provider.TimingRecords();
                foreach (string key in provider.RecordDictionary.Keys)
                {
                    item = provider.RecordDictionary[key];
                    if (item.IsNew)
                    {
                        anyNew = true;
                        // The record key becomes the element name of the cached line.
                        this._cacheManager.CacheRecord(key, item.Value);
                        // Only keys present in the config are stored; SetLastRecordTime has added
                        // every registered key.
                        if (this._config.RecordTimes.ContainsKey(key))
                        {
                            this._config.RecordTimes[key] = item.LastRecordTime;
                        }
                    }
                }
            }
            // The config is saved once per pass, and only when something was recorded. The flags
            // are then cleared so the next pass writes only newly refreshed items.
            if (anyNew)
            {
                SoldetiaLocalConfigManager.SaveConfig(this._config);
                foreach (SoldetiaItemRecordProvider provider in this._providers)
                {
                    provider.ClearIsNewFlag();
                }
            }
        }

        internal void TimingUpload()
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.TimingUpload));
        }

        private void TimingUpload(object state)
        {
            try
            {
                // With LastUploadTime at MinValue the gap is huge and the upload runs at once;
                // after that, the next upload waits at least four hours of server time.
                if ((User.ServerTime - this._config.LastUploadTime) >= SoldetiaUploadTimeSpan)
                {
                    this._cacheManager.UploadCache();
                    // Set after UploadCache returns, even if some files failed, because
                    // UploadCache swallows its own exceptions.
                    this._config.LastUploadTime = User.ServerTime;
                    SoldetiaLocalConfigManager.SaveConfig(this._config);
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Records network facts, each refreshed at most once a day.
    /// </summary>
    internal class NetworkSoldetiaRecordProvider : SoldetiaItemRecordProvider
    {
        public override string GetRecordString(string recordKey)
        {
            try
            {
                if (recordKey != null)
                {
                    if (recordKey == "Router")
                    {
                        // Traces the route to a fixed host and records the result as text.
                        return Tracert.GetRouterString("www.messenger.example");
                    }
                    if (recordKey == "NetworkInterfaceType")
                    {
                        return NetworkInfo.Instance.NetworkInterfaceTypeString;
                    }
                }
            }
            catch
            {
            }
            // Unknown keys, a null key and any exception all record an empty string.
            return string.Empty;
        }

        public override void RegisterTimingRecords()
        {
            this.RegisterTimingRecord("Router", new TimeSpan(1, 0, 0, 0));
            this.RegisterTimingRecord("NetworkInterfaceType", new TimeSpan(1, 0, 0, 0));
        }
    }

    internal class SystemSoldetiaRecordProvider : SoldetiaItemRecordProvider
    {
        /// <summary>
        /// Maps each registered key to a software or hardware description; every value is returned
        /// as a string.
        /// </summary>
        public override string GetRecordString(string recordKey)
        {
            try
            {
                switch (recordKey)
                {
                    case "OS":
                        return Zenmevio.Client.Utils.Information.Software.SystemInfo.Instance.VersionString;

                    case "TimeZone":
                        return Zenmevio.Client.Utils.Information.Software.SystemInfo.Instance.TimeZone.TimeZoneString;

                    case "Language":
                        return Zenmevio.Client.Utils.Information.Software.SystemInfo.Instance.Language.LanguageString;

                    case "IsAeroEnable":
                        // The boolean is recorded as the text "true" or "false".
                        if (Zenmevio.Client.Utils.Information.Software.SystemInfo.Instance.IsAeroEnable)
                        {
                            return "true";
                        }
                        return "false";

                    case "InputLanguage":
                        return Zenmevio.Client.Utils.Information.Software.InputLanguageInfo.Instance.InputLanguatesString;

                    case "Browse":
                        return Zenmevio.Client.Utils.Information.Software.BrowseInfo.Instance.BrowseString;

                    case "NetFrameworks":
                        return Zenmevio.Client.Utils.Information.Software.SystemInfo.Instance.NetFrameworksString;

                    case "Resolution":
                        return MonitorInfo.Instance.Resolution;

                    case "CPU":
                        return CpuInfo.Instance.CpuString;

                    case "Memory":
                        return MemoryInfo.Instance.MemoryString;

                    case "VideoCard":
                        return MonitorInfo.Instance.MonitorString;

                    case "NetworkCard":
                        // The network card count is recorded as its decimal string.
                        return Zenmevio.Client.Utils.Information.Hardware.NetworkInfo.Instance.NetworkCardNumber.ToString();

                    case "FetionVersion":
                        return FixedClientSetting.Instance.Version;

                    case "Proxy":
                        return SoldetiaHelper.GetProxyString();
                }
            }
            catch
            {
            }
            // Unknown keys and any exception while reading system info give an empty string.
            return string.Empty;
        }

        /// <summary>
        /// Registers fourteen keys, all with the same interval. A key added here also needs a case
        /// in GetRecordString, or it records an empty string.
        /// </summary>
        public override void RegisterTimingRecords()
        {
            //7天更新一次信息
            this.RegisterTimingRecord("OS", new TimeSpan(7, 0, 0, 0));
            this.RegisterTimingRecord("TimeZone", new TimeSpan(7, 0, 0, 0));
            this.RegisterTimingRecord("Language", new TimeSpan(7, 0, 0, 0));
            this.RegisterTimingRecord("IsAeroEnable", new TimeSpan(7, 0, 0, 0));
            this.RegisterTimingRecord("InputLanguage", new TimeSpan(7, 0, 0, 0));
            this.RegisterTimingRecord("Browse", new TimeSpan(7, 0, 0, 0));
            this.RegisterTimingRecord("NetFrameworks", new TimeSpan(7, 0, 0, 0));
            this.RegisterTimingRecord("Resolution", new TimeSpan(7, 0, 0, 0));
            this.RegisterTimingRecord("CPU", new TimeSpan(7, 0, 0, 0));
            this.RegisterTimingRecord("Memory", new TimeSpan(7, 0, 0, 0));
            this.RegisterTimingRecord("VideoCard", new TimeSpan(7, 0, 0, 0));
            this.RegisterTimingRecord("NetworkCard", new TimeSpan(7, 0, 0, 0));
            this.RegisterTimingRecord("FetionVersion", new TimeSpan(7, 0, 0, 0));
            this.RegisterTimingRecord("Proxy", new TimeSpan(7, 0, 0, 0));

        }
    }
}
