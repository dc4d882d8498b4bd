/*
 * Builds one process-wide, read-only string dictionary of client settings when the type is first
 * used. Values come from the entry assembly's version and configuration attribute, then from
 * Client.config, then from the optional ClientFixed.config, and a key that is already present is
 * never replaced. Client.config is written from an embedded default resource when it is missing or
 * cannot be parsed. The typed properties then read single keys from that dictionary, supply
 * built-in defaults, and parse booleans, integers, dates and hex numbers. After construction, the
 * internal Version setter is the only code that changes the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Xml;
using System.Reflection;
using System.IO;
using System.Reflection.Emit;
using Zenmevio.Client.Resource;
using Zenmevio.Client;

namespace WelreTia
{
    /// <summary>
    /// 客户端设置相关。本类会去读取exe目录下的 Client.config 和 ClientFixed.config 文件
    /// </summary>
    public class FixedClientSetting : IDictionary<string, string>
    {
        #region 单例实现
        /// <summary>
        /// Created by the static initialiser, so all file reading happens once per process when the
        /// type is first touched. Later edits to either config file are not seen until the process
        /// restarts.
        /// </summary>
        static FixedClientSetting _instance = new FixedClientSetting();
        #endregion

        #region 公共常量

        /// <summary>
        /// Resolved against ZenmevioPathInfo.StartupPath. GetCfgXml may create or overwrite this
        /// file.
        /// </summary>
        private const string _cfgFile="Client.config";
        /// <summary>
        /// Also resolved against StartupPath, but only ever read, never created.
        /// </summary>
        private const string _noUpdateAbleCfgFile = "ClientFixed.config";
        /// <summary>
        /// Prefix of the embedded resource name. With it the default resource is looked up as
        /// "WelreTia.Configuration.defaultAppSetting.xml" in this assembly.
        /// </summary>
        private const string _ourNamespace = "WelreTia.Configuration";
        /// <summary>
        /// Looked up as a child of the document element, not as the root itself, in both config
        /// files.
        /// </summary>
        private const string _rootNodeName = "AppSettings";
        #endregion


        #region fields

        /// <summary>
        /// Null until ShareContentType is first read. It then holds the parsed or default value for
        /// the life of the process.
        /// </summary>
        private ShareContentType? _shareContentType;

        /// <summary>
        /// Only reached through DuringDebug. It is never loaded from configuration.
        /// </summary>
        private bool _duringDebug = false;

        /// <summary>
        /// Uses the default ordinal, case-sensitive comparer, so "Carrier" and "carrier" would be
        /// different keys.
        /// </summary>
        private Dictionary<string, string> _dic = new Dictionary<string, string>();
        #endregion

        #region constructor
        /// <summary>
        /// Order matters: the first source to add a key wins. Entry-assembly values come first,
        /// then Client.config, then ClientFixed.config.
        /// </summary>
        private FixedClientSetting()
        {
            // Besides reading, this step may create or rewrite Client.config on disk through
            // GetCfgXml.
            this.InitUpdateAbleCfg();
            // Because it runs last, a key in ClientFixed.config takes effect only when neither the
            // assembly attribute nor Client.config defines it.
            this.InitNoUpdateAbleCfg();
        }


        /// <summary>
        /// 初始化 UpdateAble的配置信息
        /// </summary>
        private void InitUpdateAbleCfg()
        {
            // The dictionary is still empty here, so the computed version is always added. A
            // "Version" entry in the attribute or in either config file is therefore ignored.
            if (!_dic.ContainsKey("Version"))
            {
                // GetEntryAssembly returns null when the process was not started from a managed
                // executable, so this assembly's version is used instead.
                Version ver = (Assembly.GetEntryAssembly() ?? typeof(FixedClientSetting).Assembly).GetName().Version;
                string verStr = "{0}.{1}.{2}";
                // The build number is padded to four digits. For example, version 2.5.312 becomes
                // "2.5.0312"; the revision is dropped.
                verStr = string.Format(verStr, ver.Major.ToString(), ver.Minor.ToString(), ver.Build.ToString().PadLeft(4, '0'));

                _dic.Add("Version", verStr);
            }

            // Reads the attribute from the same assembly chosen for the version. Inherited
            // attributes are not considered, and with no attribute the loop does nothing.
            object[] assemblyAts = (Assembly.GetEntryAssembly() ?? typeof(FixedClientSetting).Assembly).GetCustomAttributes(typeof(AssemblyConfigurationAttribute), false);
            foreach (object objTemp in assemblyAts)
            {
                string value = ((AssemblyConfigurationAttribute)objTemp).Configuration;
                // The configuration attribute holds "key=value;key=value" pairs. A pair without
                // exactly one '=' is skipped, and the first value for a key wins.
                string[] kvs = value.Split(';');
                if (kvs != null && kvs.Length > 0)
                {
                    foreach (string kvsTemp in kvs)
                    {
                        // Example: "Mode=Nav;Debug;A=1=2; B=x" adds Mode=Nav and " B"=x. "Debug"
                        // has one part and "A=1=2" has three, so both are skipped. Keys and values
                        // are not trimmed.
                        string[] tempKvs = kvsTemp.Split('=');
                        if (tempKvs != null && tempKvs.Length == 2 && !this._dic.ContainsKey(tempKvs[0]))
                        {
                            this._dic.Add(tempKvs[0], tempKvs[1]);
                        }
                    }
                }
            }

            {
                // Never returns null. On a missing or broken file it returns the embedded default
                // document.
                XmlDocument cfgXml = this.GetCfgXml();
                {
                    XmlNode nodeAppSetting;
                    // A missing AppSettings node or an entry without key/value attributes ends the
                    // loop silently. Entries read before that are kept.
                    try
                    { 
                        // Only comment nodes are skipped below. Any other child, whatever its
                        // element name, must carry both key and value attributes, or the resulting
                        // exception ends the loop.
                        nodeAppSetting = cfgXml.DocumentElement.SelectSingleNode(_rootNodeName); 
                        foreach (XmlNode xmlNodetemp in nodeAppSetting.ChildNodes)
                        {
                            if (!(xmlNodetemp is XmlComment))
                            {
                                // 如果 当前配置文件中有此 KEY 则跳过
                                if (!this._dic.ContainsKey(xmlNodetemp.Attributes["key"].Value))
                                    this._dic.Add(xmlNodetemp.Attributes["key"].Value, xmlNodetemp.Attributes["value"].Value);
                            }
                        }
                    }
                    catch
                    {
                        // 如果此处抛出异常的话，也没有相应的解决方案 所以直接吃掉异常 因为后面有针对异常的处理，此处无需向上抛出异常
                    } 
                }
            }
        }


        /// <summary>
        /// Reads the optional fixed config with the same AppSettings layout. Unlike Client.config,
        /// nothing is written when it is absent or malformed.
        /// </summary>
        private void InitNoUpdateAbleCfg()
        {
            string path = Path.Combine(ZenmevioPathInfo.StartupPath, _noUpdateAbleCfgFile);

            XmlDocument doc = new XmlDocument();
            // 如果存在配置文件则初始化
            if (File.Exists(path))
            {
                // A parse error or a child without key/value attributes stops reading. Entries
                // added before that point stay in the dictionary.
                try
                {
                    doc.Load(path);
                    XmlNode nodeAppSetting = doc.DocumentElement.SelectSingleNode(_rootNodeName); 
                    // 将配置文件初始化到 Dictionary 当中
                    foreach (XmlNode xmlNodetemp in nodeAppSetting.ChildNodes)
                    {
                        if (!(xmlNodetemp is XmlComment))
                        {
                            // 如果 当前配置文件中有此 KEY 则跳过
                            if (!this._dic.ContainsKey(xmlNodetemp.Attributes["key"].Value))
                                this._dic.Add(xmlNodetemp.Attributes["key"].Value, xmlNodetemp.Attributes["value"].Value);
                        }
                    }
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// 获得到AppSetting 里面的数据
        /// 1 如果没有则创建默认值
        /// 2 如果有该文件但是改文件损坏则返回默认值
        /// 3 如果该文件没问题的话则返回文件
        /// </summary>
        private XmlDocument GetCfgXml()
        {
            // The path is rebuilt on each call from StartupPath and the file name constant.
            string path = Path.Combine(ZenmevioPathInfo.StartupPath, _cfgFile);
            XmlDocument xmlAppSetting = new XmlDocument();

            if (!File.Exists(path))
            {
                // 如果没有配置文件 则创建默认的配置文件
                xmlAppSetting.Load(this.GetDefaultAppSetingXml());
                // Writing the default file is best effort. If it fails, the defaults are still
                // returned and used for this run.
                try
                {
                    this.SaveAppSetting(xmlAppSetting);
                }
                catch
                { }
            }
            else
            {
                // 加载配置文件的时候如果失败则重新创建 配置文件
                try
                {
                    // If the file exists but is not well-formed XML, the catch replaces it on disk
                    // with the embedded default, so hand edits in a broken file are lost.
                    xmlAppSetting.Load(path);
                }
                catch
                {
                    // A missing embedded resource makes Load throw here, uncaught, from the static
                    // initialiser.
                    xmlAppSetting.Load(this.GetDefaultAppSetingXml());
                    // Overwrites the unreadable file. SaveAppSetting swallows its own IO errors,
                    // so a read-only folder does not stop start-up.
                    this.SaveAppSetting(xmlAppSetting);
                }
            }

            return xmlAppSetting;
        }

        private Stream GetDefaultAppSetingXml()
        {
            // GetManifestResourceStream returns null when no resource has this exact name.
            return Assembly.GetExecutingAssembly().GetManifestResourceStream(_ourNamespace + ".defaultAppSetting.xml");
        }

        private void SaveAppSetting(XmlDocument xmlCfg)
        {
            try
            {
                // This XmlTextWriter constructor creates or truncates the file and writes UTF-8,
                // which in .NET includes a byte-order mark.
                using (XmlTextWriter writer = new XmlTextWriter(Path.Combine(ZenmevioPathInfo.StartupPath, _cfgFile), System.Text.Encoding.UTF8))
                {
                    xmlCfg.Save(writer);
                }
            }
            catch
            { }
        }

        #endregion

        #region properties
        /// <summary>
        /// The single shared instance. There is no public constructor.
        /// </summary>
        public static FixedClientSetting Instance
        {
            get
            {
                return _instance;
            }
        }

        public OemSetting OemSetting
        {
            get
            {
                // Delegates to OemSetting's own singleton. Nothing is read from this dictionary.
                return OemSetting.Instance;
            }
        }

        public string AppEnglishName
        {
            get
            {
                return AppDictionary.ShortEnglishName;
            }
        }

        public string AppName
        {
            get
            {
                return AppDictionary.ShortLocalName;
            }
        }

        [ConfigCategoryAttribute(ConfigCategory.LocalFixed)]
        public string NavigatorServerUri
        {
            get
            {
                // Each URL setting falls back to a built-in address when its key is absent.
                string uri = "http://nav.example/nav/getsystemconfig.aspx";
                // The configured text is returned as written, with no URL validation. An empty
                // value replaces the default.
                if (_dic.ContainsKey("Navigator"))
                {
                    uri = _dic["Navigator"];
                }

                return uri;
            }
        }

        [ConfigCategoryAttribute(ConfigCategory.LocalFixed)]
        public string NavigatorServerUriCandidateIP
        {
            get
            {
                // Read from its own key, NavigatorCandidateIP, and unaffected by whether
                // "Navigator" is set.
                string ip = "http://203.0.113.10/nav/getsystemconfig.aspx";
                if (_dic.ContainsKey("NavigatorCandidateIP"))
                {
                    ip = _dic["NavigatorCandidateIP"];
                }

                return ip;
            }
        }

        [ConfigCategoryAttribute(ConfigCategory.LocalFixed)]
        public bool IsDebugEdtion
        {
            get
            {
                string value;
                // When the key is absent, TryGetValue sets value to null and bool.TryParse(null)
                // fails. bool.TryParse accepts "true" or "false" in any case, so "1" or "yes" read
                // as false.
                this.TryGetValue("DebugEdtion", out value);
                bool b;
                // A missing or unparsable value reads as false.
                if (bool.TryParse(value, out b))
                    return b;
                else
                {
                    return false;
                }
            }
        }

        [ConfigCategoryAttribute(ConfigCategory.LocalFixed)]
        public bool SupportVodafone
        {
            get
            {
                string value;
                // Same parsing as IsDebugEdtion: only a case-insensitive "true" turns it on.
                this.TryGetValue("SupportVodafone", out value);
                bool b;
                if (bool.TryParse(value, out b))
                    return b;
                else
                {
                    return false;
                }
            }
        }

        [ConfigCategoryAttribute(ConfigCategory.LocalFixed)]
        public bool IsTraceEnabled
        {
            get
            {
                string value;
                // Same rule: absent, "1" or "on" all give false.
                this.TryGetValue("TraceEnabled", out value);
                bool b;
                if (bool.TryParse(value, out b))
                    return b;
                else
                {
                    return false;
                }
            }
        }


        [ConfigCategoryAttribute(ConfigCategory.LocalFixed)]
        public bool ShowChatTime
        {
            get
            {
                string value;
                // Same true-only parsing as the other flags in this group.
                this.TryGetValue("ShowChatTime", out value);
                bool b;
                if (bool.TryParse(value, out b))
                    return b;
                else
                {
                    return false;
                }
            }
        }


        [ConfigCategoryAttribute(ConfigCategory.LocalFixed)]
        public string DefaultLanguage
        {
            get
            {
                //Client.config 中的默认语言
                string lang = "zh-CN";//如果配置文件中有指定默认语言，则覆盖之
                // Unlike LinkType or Branch, an empty configured value is returned as the empty
                // string rather than "zh-CN".
                if (_dic.ContainsKey("DefaultLanguage"))
                    lang = _dic["DefaultLanguage"];

                return lang;
            }
        }

        public string Version
        {
            get
            {
                string version = "2.0.0.0";
                if (_dic.ContainsKey("Version"))
                    version = _dic["Version"];

                return version;
            }
            // Lets assembly code change the version after loading. This and construction are the
            // only writes to the dictionary.
            internal set
            {
                if (!_dic.ContainsKey("Version"))
                {
                    _dic.Add("Version", value);
                }
                else
                {
                    // Replaces the version computed from the assembly in the constructor.
                    _dic["Version"] = value;
                }
            }
        }

        public DateTime BuildDate
        {
            get
            {
                try
                {
                    DateTime dt = DateTime.Now;
                    // Missing key: the indexer throws and the catch returns now. Unparsable value:
                    // TryParse sets dt to default(DateTime), not now.
                    DateTime.TryParse(_dic["BuildDate"], out dt);
                    return dt;
                }
                catch
                {
                    return DateTime.Now;
                }
            }
        }

        public string Debug_ConnectionType
        {
            get
            {
                // This initial value is overwritten: TryGetValue sets t to null when the key is
                // missing.
                string t = string.Empty;
                this.TryGetValue("Debug_ConnectionType", out t);
                // Lower-cased with the current culture, so callers can compare with lowercase
                // literals. Example: "TCP" becomes "tcp".
                return t == null ? string.Empty : t.ToLower();
            }
        }

        public ShareContentType ShareContentType
        {
            get
            {
                // Computed once and cached. It defaults to 0xFFFFFFF when the key is absent or not
                // valid hex. For example, "1F" gives 31.
                if (!this._shareContentType.HasValue)
                {
                    // Stored before parsing, so a value that fails to convert leaves the default
                    // cached and is not parsed again.
                    this._shareContentType = (ShareContentType)(0xFFFFFFF);
                    string value;
                    this.TryGetValue("ShareContentType", out value);
                    if (!string.IsNullOrEmpty(value))
                    {
                        try
                        {
                            // Convert.ToInt32 with base 16 also accepts a "0x" prefix. Eight
                            // digits wrap into the sign bit: "FFFFFFFF" gives -1. Nine or more
                            // digits throw OverflowException, which is caught and leaves the
                            // default.
                            this._shareContentType = (ShareContentType)(Convert.ToInt32(value, 16));
                        }
                        catch
                        { }
                    }
                }

                // Unwraps the cached nullable. It always has a value by this point.
                return (ShareContentType)this._shareContentType;
            }
        }

        public string Debug_MobileEmailCheckInterval
        {
            get
            {
                //移动邮箱检测时间间隔
                string time;
                // No default: returns null when the key is missing, so callers must handle null.
                this.TryGetValue("Debug_MobileEmailCheckInterval", out time);
                return time;
            }
        }

        public bool SingleInstance
        {
            get
            {
                string s;
                this.TryGetValue("SingleInstance", out s);
                // Unparsable or missing input leaves bRet false, because TryParse writes false on
                // failure.
                bool bRet = false;
                if (!bool.TryParse(s, out bRet))
                    bRet = false;

                return bRet;
            }
        }

        public bool EnableFetionShow
        {
            get
            {
                try
                {
                    string state;
                    this.TryGetValue("EnableFetionShow", out state);
                    // Only an explicit "false", ignoring case and spaces, disables it. Absence or
                    // any other text enables it.
                    if (string.IsNullOrEmpty(state))
                    {
                        return true;
                    }
                    if (state.Trim().ToLower().Equals("false"))
                    {
                        return false;
                    }
                }
                catch
                {
                }

                return true;
            }
        }

        public bool? EnableGameToolbar
        {
            get
            {
                try
                {
                    string state;
                    this.TryGetValue("EnableGameToolbar", out state);
                    // Null means unset, so callers can tell absence apart from an explicit true or
                    // false.
                    if (string.IsNullOrEmpty(state))
                    {
                        return null;
                    }
                    if (state.Trim().ToLower().Equals("false"))
                    {
                        return false;
                    }
                }
                catch
                {
                }
                return true;
            }
        }

        public string Debug_LiveupdateUrl
        {
            get
            {
                string url = string.Empty;
                // The lookup key spells "LiveUpdate" with a capital U. Because keys are
                // case-sensitive, the config must use that exact spelling.
                if (_dic.ContainsKey("Debug_LiveUpdateUrl"))
                {
                    url = _dic["Debug_LiveUpdateUrl"];
                }
                return url;
            }
        }

        public string Debug_RelayOrBlockUrl
        {
            get
            {
                string url = string.Empty;
                // Empty string, not null, when the key is missing. The same holds for the STUN URL
                // below.
                if (_dic.ContainsKey("Debug_RelayOrBlockUrl"))
                {
                    url = _dic["Debug_RelayOrBlockUrl"];
                }
                return url;
            }
        }

        public int HTKeepAliveInterval
        {
            get
            {
                int interval = 30; //单位：秒
                if (_dic.ContainsKey("HTKeepAliveInterval"))
                {
                    // An unparsable value gives 0, not 30, because TryParse writes its out value
                    // on failure.
                    int.TryParse(_dic["HTKeepAliveInterval"], out interval);
                }

                return interval;
            }
        }


        //正式环境下全部写Nav即可
        public string HTMode
        {
            get
            {
                //Nav模式：向Nav请求配置信息   Local模式：从本地Client.config里取路径
                string mode = "Nav";
                // The value is returned exactly as configured, with no check that it is "Nav" or
                // "Local" and no case folding.
                if (_dic.ContainsKey("HTMode"))
                {
                    mode = _dic["HTMode"];
                }

                return mode;
            }
        }

        public string Debug_STUNServerUrl
        {
            get
            {
                string url = string.Empty;
                // Same empty-string fallback as the other Debug_ URLs.
                if (_dic.ContainsKey("Debug_STUNServerUrl"))
                {
                    url = _dic["Debug_STUNServerUrl"];
                }
                return url;
            }
        }

        public string Debug_MiniPageUrl
        {
            get
            {
                string url = string.Empty;
                if (_dic.ContainsKey("Debug_MiniPageUrl"))
                {
                    url = _dic["Debug_MiniPageUrl"];
                }
                else
                {
                    // Unlike the other Debug_ URLs, this one has a non-empty built-in default.
                    url = "http://mini.example/home/mini.php";
                }
                return url;
            }
        }

        public string Debug_LiveUpdateSwitch
        {
            get
            {
                //是否打开Liveupdate服务
                string request;
                // Returns null when absent, and the raw string otherwise. No parsing is done here.
                this.TryGetValue("Debug_LiveUpdateSwitch", out request);
                return request;
            }
        }

        public string LoggerArgs
        {
            get
            {
                // Default is a ';'-separated list of key=value pairs. %AppData% is left unexpanded
                // in this text.
                string args = "Folder=%AppData%\\Fetion\\Log;Type=1;HisLen=9;Threshold=10;Category=11001";
                if (_dic.ContainsKey("LoggerArgs"))
                {
                    args = _dic["LoggerArgs"];
                }

                return args;
            }
        }

        public string KTSmsCode
        {
            get
            {
                // Fixed value that no configuration key can change. The same holds for SmsNo and
                // the two name-length limits.
                return "KTFX";
            }
        }

        /// <summary>
        /// 当前是否处于Debug模式（Trace生成是否启用详细消息）。默认值为false
        /// </summary>
        public bool DuringDebug
        {
            get
            {
                // Held only in memory on the shared instance, so a change made by any caller is
                // seen process-wide.
                return _duringDebug;
            }

            set
            {
                _duringDebug = value;
            }
        }

        public string HelpPage
        {
            get
            {
                string page = "http://help.example/pchelp0.aspx";
                if (_dic.ContainsKey("HelpPage"))
                {
                    page = _dic["HelpPage"];
                }
                return page;
            }
        }

        //移动自检连接地址
        public string TestConnectionUrl
        {
            get
            {
                string url = "https://nav.example/nav/tc.aspx";
                if (_dic.ContainsKey("TestConnectionUrl"))
                {
                    url = _dic["TestConnectionUrl"];
                }
                return url;
            }
        }

        public string TestConnectionUrlCandidateIP
        {
            get
            {
                //自检连接备用ip地址
                string ip = "https://203.0.113.10/nav/tc.aspx";
                if (_dic.ContainsKey("TestConnectionUrlCandidateIP"))
                {
                    ip = _dic["TestConnectionUrlCandidateIP"];
                }
                return ip;
            }
        }

        public string Carrier
        {
            get
            {
                string value = "";
                // Read from the lowercase key "carrier". An empty string is returned when it is
                // missing.
                if (_dic.ContainsKey("carrier"))
                {
                    value = _dic["carrier"];
                }
                return value;
            }
        }

        public int MaxInviteRequestNameLength
        {
            get
            {
                // Constant, not read from configuration.
                return 10;
            }
        }

        public int MaxInviteIICNameLength
        {
            get
            {
                return 10;
            }
        }

        public string ChangePasswordNo
        {
            get
            {
                string No = string.Empty;
                if (_dic.ContainsKey("ChangePasswordNo"))
                {
                    No = _dic["ChangePasswordNo"];
                }

                // An empty configured value falls back to the default, as with LinkType, Branch
                // and SelfServiceUrl.
                if (No.Length <= 0)
                {
                    return "19999999";
                }

                return No;

            }
        }

        public string LinkType
        {
            get
            {

                string type = string.Empty;
                if (_dic.ContainsKey("LinkType"))
                {
                    type = _dic["LinkType"];
                }
                if (type.Length <= 0)
                {
                    return "Salamander";
                }
                else
                    return type;
            }
        }

        public string Branch
        {
            get
            {
                string type = string.Empty;
                if (_dic.ContainsKey("Branch"))
                {
                    type = _dic["Branch"];
                }
                if (type.Length <= 0)
                {
                    return "Default";
                }
                else
                    return type;
            }
        }

        public string SmsNo
        {
            get
            {
                // Constant. The dictionary is not consulted.
                return "19999";
            }
        }

        public string SelfServiceUrl
        {
            get
            {
                string url = string.Empty;
                if (_dic.ContainsKey("SelfServiceUrl"))
                {
                    url = _dic["SelfServiceUrl"];
                }
                if (url.Length <= 0)
                {
                    return "http://selfservice.example/account_jbzl.aspx";
                }
                else
                {
                    return url;
                }
            }
        }

        public bool UseV2Protocol
        {
            get
            {
                bool useV2 = false;
                // Both conditions must hold. A missing key or text such as "yes" gives false.
                if (_dic.ContainsKey("UseV2Protocol") && bool.TryParse(_dic["UseV2Protocol"], out useV2))
                {
                    return useV2;
                }
                return false;
            }
        }

        public void Add(string key, string value)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool ContainsKey(string key)
        {
            // Reflects the merged dictionary, including computed keys such as Version.
            return this._dic.ContainsKey(key);
        }

        public ICollection<string> Keys
        {
            // Returns the dictionary's live key collection, not a snapshot.
            get { return this._dic.Keys; }
        }

        public bool Remove(string key)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool TryGetValue(string key, out string value)
        {
            // Used by most typed properties. On a miss it returns false and sets value to null.
            return this._dic.TryGetValue(key, out value);
        }

        public ICollection<string> Values
        {
            get { return this._dic.Values; }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an absent key. Use TryGetValue when a key may be
        /// missing.
        /// </summary>
        public string this[string key]
        {
            get
            {
                return this._dic[key];
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }


        public void Add(KeyValuePair<string, string> item)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Clear()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool Contains(KeyValuePair<string, string> item)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void CopyTo(KeyValuePair<string, string>[] array, int arrayIndex)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public int Count
        {
            get { return this._dic.Count; }
        }

        public bool IsReadOnly
        {
            // Reports read-only to IDictionary callers, in line with the dictionary being filled
            // only at construction.
            get { return true; }
        }

        public bool Remove(KeyValuePair<string, string> item)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            // Enumerates the merged entries in the dictionary's own order, which is not the file
            // order.
            return this._dic.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this._dic.GetEnumerator();
        }

        public string PwdDomain
        {
            get
            {
                string d;
                // Falls back to a built-in domain when the key is missing. An empty configured
                // value is returned as is.
                if (this._dic.ContainsKey("PwdDomain"))
                {
                    d = this._dic["PwdDomain"];
                }
                else
                {
                    d = "pwd.example";
                }

                return d;
            }
        }

        public string PublicKey
        {
            get
            {
                string value = string.Empty;
                // Returns the configured or built-in hex text unchanged. This getter does not
                // parse or validate it.
                if (this._dic.ContainsKey("PublicKey"))
                {
                    value = this._dic["PublicKey"];
                }
                else
                {
                    value = "E864B3BDDDA492D8348A4C7A21DDD14E7CB86C860B424900E8992ADED1526487475949910509597C9B1EABEA2CEEA9D8FAB4433E1985E5607FBA360C9DA734E3D4887B890F7876810A8B255D94B09CD77226AB07F1325F4FE3B931F2C54DA9C4141BA909B5B8410E1339817D1FF0CA1D11B4174C28DFFDB50BED18877F003527010001";
                }

                return value;
            }
        }
        public string IV
        {
            get
            {
                string value = string.Empty;
                // Same pattern as PublicKey: configured text if present, otherwise the built-in
                // hex string, with no checking.
                if (this._dic.ContainsKey("IV"))
                {
                    value = this._dic["IV"];
                }
                else
                {
                    value = "00399F3D125DB5530AB5E000D6B0F45A";
                }

                return value;
            }
        }

        #endregion
    }



}
