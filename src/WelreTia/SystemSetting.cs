/*
 * Keeps the client's server-delivered configuration in one string-keyed property store
 * (PropertyDictionary) and builds a family of sub-setting objects around it, each given this
 * instance at construction. The Init methods take XML sections from the server, write every child
 * element into the store under its element name, and record the section's "version" attribute
 * under a fixed key. The version properties read those keys back, and several of them report 0
 * unless particular entries are also present. ToString goes the other way: it writes the sections
 * back out as concatenated XML, taking values through the sub-settings and this class's own URI
 * properties.
 */
using System;
using System.Xml;
using System.Text;
using Zenmevio.Utils;

namespace WelreTia
{
    /// <summary>
    /// A property store with typed accessors, where each sub-setting object covers one area of the
    /// configuration and all of them are built over this same instance.
    /// </summary>
    public class SystemSetting : PropertyDictionary
    {
        private ServerUriSetting _serverUriSetting;
        private FileShareSetting _fileShareSetting;
        private PortraitSetting _portraitSetting;
        private SvcNoSetting _svcNoSetting;
        private HintsSetting _hintsSetting;
        private MsgHistorySetting _msgHistorySetting;
        private IvrSetting _ivrSetting;
        private SysSmsSetting _sysSmsSetting;
        private SysConversationSetting _sysConversationSetting;
        private BuddyListSetting _buddyListSetting;
        private PermissionSetting _permissionSetting;
        private CarrierSetting _carrierSetting;
        private SysClientConfig _sysClientSetting;
        private GroupMsgSetting _groupMsgSetting;
        private ExServicesSetting _exServicesSetting;
        private string _passwordStrength;
        /// <summary>
        /// Backs RecordMyLog; it lives in a field rather than in the store, and the Clear override
        /// below does not reset it.
        /// </summary>
        private bool _recordeMyLog;
        private ScoreConfigSetting _scoreConfigSetting;
        /// <summary>
        /// Every sub-setting except PermissionSetting receives this instance; PermissionSetting is
        /// the shared Instance, so every SystemSetting holds the same permission object. The static
        /// FuncLimitedSetting.SystemSetting is pointed at the newest SystemSetting built, so
        /// creating a second one redirects it.
        /// </summary>
        internal SystemSetting()
        {
            this._serverUriSetting = new ServerUriSetting(this);           
            this._fileShareSetting = new FileShareSetting(this);
            this._portraitSetting = new PortraitSetting(this);
            this._svcNoSetting = new SvcNoSetting(this);
            this._hintsSetting = new HintsSetting(this);
            this._exServicesSetting = new ExServicesSetting(this);
            this._msgHistorySetting = new MsgHistorySetting(this);
            this._ivrSetting = new IvrSetting(this);
            this._sysSmsSetting = new SysSmsSetting(this);
            this._sysConversationSetting = new SysConversationSetting(this);
            this._buddyListSetting = new BuddyListSetting(this);
            this._permissionSetting = PermissionSetting.Instance;
            this._carrierSetting = new CarrierSetting(this);
            _sysClientSetting = new SysClientConfig(this);
            this._groupMsgSetting = new GroupMsgSetting(this);
            this._scoreConfigSetting = new ScoreConfigSetting(this);
            FuncLimitedSetting.SystemSetting = this;
        }

        public bool RecordMyLog
        {
            get { return _recordeMyLog; }
            set { _recordeMyLog = value; }
        }

        public GroupMsgSetting GroupMsgSetting
        {
            get { return _groupMsgSetting; }
        }
        
        public string NavigatorServerUri
        {
            get 
            {
                // Only an exact empty string falls back to FixedClientSetting, whether because no
                // "Navigator" entry exists or because it is stored empty; a stored null is
                // returned as null.
                string navi = this.InnerGetPropertyValue<string>("Navigator", string.Empty);
                if (navi==string.Empty)
                {
                    navi = FixedClientSetting.Instance.NavigatorServerUri;
                }
                return navi;
            }
            internal set
            {
                this.InnerSetPropertyValue<string>("Navigator", value);
            }
        }
        public string Carrier
        {
            get
            {
                // Same fallback rule as NavigatorServerUri, under the lowercase "carrier" key.
                string _carrier = this.InnerGetPropertyValue<string>("carrier", string.Empty);
                if (_carrier == string.Empty)
                {
                    _carrier = FixedClientSetting.Instance.Carrier;
                }
                return _carrier;
            }
            internal set
            {
                this.InnerSetPropertyValue<string>("carrier", value);
            }
        }
        /// <summary>
        /// Kept outside the store, which is why Clear resets it by hand; ToString writes it as the
        /// ClientVersion element.
        /// </summary>
        private string _clientVersion=string.Empty;
        internal string ClientVersion
        {
            get
            {
                return _clientVersion;
            }
            set
            {
                _clientVersion = value;
            }
        }

        public ServerUriSetting ServerUriSetting
        {
            get{return this._serverUriSetting;}
        }

        /// <summary>
        /// Version of the server URI section, as recorded by InitSvrUriSetting under "SvrUriVer".
        /// </summary>
        public int SvrUriVerion
        {
            get 
            {
                // If either SipcProxy or UriSsiAppSignIn is null or empty, the version is 0 no
                // matter what number was stored.
                if (string.IsNullOrEmpty(this.ServerUriSetting.SipcProxy) 
                    || string.IsNullOrEmpty(this.ServerUriSetting.UriSsiAppSignIn))
                {
                    return 0;
                }
                return this.InnerGetPropertyValue<int>("SvrUriVer");
            }
        }
        public SysClientConfig SysClientSetting
        {
            get { return this._sysClientSetting; }
        }

        /// <summary>
        /// Version of the client-config section, as recorded by InitSysClientConfig.
        /// </summary>
        public int SysClientConfigVersion
        {
            get
            {
                // Reports 0 unless both of these client-config entries are non-empty, regardless
                // of the stored "client-config-version".
                if (string.IsNullOrEmpty(SysClientSetting.NN_FreeChargeDescUrl)
                    || string.IsNullOrEmpty(SysClientSetting.NN_IvrChargeDesc))
                {
                    return 0;
                }
                return this.InnerGetPropertyValue<int>("client-config-version");
            }
        }

        public FileShareSetting FileShareSetting
        {
            get{return this._fileShareSetting;}
        }

        public PortraitSetting PortraitSetting
        {
            get{return this._portraitSetting;}
        }

        public SvcNoSetting SvcNoSetting
        {
            get { return this._svcNoSetting; }
        }

        public ScoreConfigSetting ScoreConfigSetting
        {
            get { return this._scoreConfigSetting; }
        }
        public MsgHistorySetting MsgHistorySetting
        {
            get { return this._msgHistorySetting; }
        }
        /// <summary>
        /// The stored number comes from the "version" attribute that InitSvcNo reads.
        /// </summary>
        [ConfigCategory( ConfigCategory.System)]
        public int SvcNoVerion
        {
            get { return this.InnerGetPropertyValue<int>("SvcNoVer"); }
        }
        [ConfigCategory(ConfigCategory.System)]
        public HintsSetting HintsSetting
        {
            get { return this._hintsSetting; }
        }

        /// <summary>
        /// Written by InitHintsSetting under "HintsVer".
        /// </summary>
        [ConfigCategory(ConfigCategory.System)]
        public int HintsVerion
        {
            get { return this.InnerGetPropertyValue<int>("HintsVer"); }
        }
        /// <summary>
        /// Written by InitParameters from the parameters node's "version" attribute, and echoed as
        /// the version attribute at the top of GetParametersXml.
        /// </summary>
        [ConfigCategory(ConfigCategory.System)]
        public int ParamsVerion
        {
            get { 
                return this.InnerGetPropertyValue<int>("ParamsVerion"); 
            }
        }
        /// <summary>
        /// Version of the HTTP application URI section, written by InitHttpSvrUriSetting and echoed
        /// by GetHttpSvrUriXml.
        /// </summary>
        [ConfigCategory(ConfigCategory.System)]
        public int HttpAppUriVerion
        {
            get 
            {
                // An empty UriGetTabInfo forces 0 here, and the same 0 is then written into the
                // http-applications version attribute by ToString.
                if (string.IsNullOrEmpty(this.ServerUriSetting.UriGetTabInfo))
                {
                    return 0;
                }
                return this.InnerGetPropertyValue<int>("HttpAppUriVerion");
            }
        }
        /// <summary>
        /// Written by InitServicesConfig before it calls
        /// ExServicesSetting.ProcessValueAddedService.
        /// </summary>
        [ConfigCategory(ConfigCategory.System)]
        public int ServicesVersion
        {
            get { return this.InnerGetPropertyValue<int>("ServicesVersion"); }
        }
       
        public SysSmsSetting SysSmsSetting
        {
            get { return this._sysSmsSetting; }
        }

        public SysConversationSetting SysConversationSetting
        {
            get { return this._sysConversationSetting; }
        }

        public BuddyListSetting BuddyListSetting
        {
            get { return this._buddyListSetting; }
        }

        public PermissionSetting PermissionSetting
        {
            get { return this._permissionSetting; }
        }

        public CarrierSetting CarrierSetting
        {
            get { return this._carrierSetting; }
        }

        public IvrSetting IvrSetting
        {
            get { return this._ivrSetting; }
        }

        /// <summary>
        /// Constant; no state affects it.
        /// </summary>
        public bool IsV3Protocol
        {
            get { return true; }
        }

       
        #region Uri

        /// <summary>
        /// These keys match the element names that GetHttpSvrUriXml writes and that
        /// InitHttpSvrUriSetting stores under, so the values can travel through ToString and back.
        /// </summary>
        public string UriUploadFeipdata
        {
            get { return GetPropertyValue<string>("upload-feipdata-url",string.Empty); }
        }
        /// <summary>
        /// Where the statistics records (Soldetia) are uploaded: the upload-feipdata-url address.
        /// </summary>
        public string UriSoldetiaUpload
        {
            get { return UriUploadFeipdata; }
        }
        public string UriGetFeiptactic
        {
            get
            {
                return GetPropertyValue<string>("get-feiptactic-url",string.Empty);
            }
        }

        public string UriComplaininfo
        {
            get { return GetPropertyValue<string>("complain-info-url", string.Empty); }
        }

        public string UriGetUserFeikeInfo
        {
            get { return GetPropertyValue<string>("get-personal-blog-info", string.Empty); }
        }

        public string UriGetFriendFeikeInfo
        {
            get { return GetPropertyValue<string>("get-contact-blog-info", string.Empty); }
        }
        public string UriGetWeatherReport
        {
            get { return GetPropertyValue<string>("weather-info-url", string.Empty); }
        }
        /// <summary>
        /// Unlike the entries above, which default to an empty string, this one and the next three
        /// default to "about:blank"; ToString then writes "about:blank" for them, and a later
        /// re-read stores that text.
        /// </summary>
        public string UriGetMda
        {
            get { return GetPropertyValue<string>("mda-mms-url", "about:blank"); }
        }
        public string UriUserPicCode
        {
            get { return GetPropertyValue<string>("get-userpic-code", "about:blank"); }
        }
        public string UriUserSmsCode
        {
            get { return GetPropertyValue<string>("get-usersms-code", "about:blank"); }
        }
        public string UriRtmConfig
        {
            get { return GetPropertyValue<string>("get-rtm-config-url", "about:blank"); }
        }

        #endregion

        public ExServicesSetting ExServicesSetting
        {
            get { return _exServicesSetting; }
        }

        /// <summary>
        /// Reads the parameters section: every child element becomes one entry under its own name,
        /// and the node's version becomes "ParamsVerion".
        /// </summary>
        public void InitParameters(System.Xml.XmlNode xmlNode)
        {

            foreach (XmlNode param in xmlNode.ChildNodes)
            {
                switch (param.Name)
                {
                    // These four are textual, so their inner XML is kept as a string instead of
                    // being parsed as a number.
                    case "portrait-file-type":
                    case "forbidden-share-content-type":
                    case "password-strength":
                    case "max-emotion-pic-rect":
                        this.InnerSetPropertyValue<string>(param.Name, param.InnerXml);
                        break;
                    // The score config is handed to ScoreConfigSetting.InitValue first and then
                    // also stored raw under "score-config".
                    case "score-config":
                        _scoreConfigSetting.InitValue(param);
                        this.InnerSetPropertyValue<string>(param.Name, param.InnerXml);
                        break;
                    default:
                        // Any other element is taken as an int. int.TryParse leaves 0 when the
                        // text is not a number or does not fit in an int, so "abc" and
                        // "3000000000" are both stored as 0.
                        int value = 0;
                        int.TryParse(param.InnerText, out value);
                        this.InnerSetPropertyValue<int>(param.Name, value);
                        break;
                }
            }
            // Without a readable "version" attribute, ver stays 0 and ParamsVerion then reads 0.
            int ver = 0;
            if (xmlNode.Attributes.Count > 0)
            {
                if (xmlNode.Attributes["version"] != null)
                {
                    string versionText = xmlNode.Attributes["version"].Value;
                    if (versionText!=null)
                    {
                        int.TryParse(versionText, out ver);
                    }
                }
            }
            this.InnerSetPropertyValue<int>("ParamsVerion", ver);
        }
        /// <summary>
        /// Service numbers are parsed as long, not int, and stored under their element names; text
        /// that does not parse is stored as 0.
        /// </summary>
        public void InitSvcNo(System.Xml.XmlNode xmlNode)
        {
            foreach (XmlNode svcNo in xmlNode.ChildNodes)
            {
                long value = 0;
                long.TryParse(svcNo.InnerText,out value);
                this.InnerSetPropertyValue<long>(svcNo.Name, value);
            }
            int ver = 0;

            // Same version handling as InitParameters, stored under "SvcNoVer".
            if (xmlNode.Attributes.Count > 0)
            {
                if (xmlNode.Attributes["version"] != null)
                {
                    string versionText = xmlNode.Attributes["version"].Value;
                    if (versionText != null)
                    {
                        int.TryParse(versionText,out ver);
                    }
                }
            }
            this.InnerSetPropertyValue<int>("SvcNoVer", ver);
        }
        /// <summary>
        /// Stores each server URI child as plain text (InnerText) under its element name;
        /// SvrUriVerion later reports this version only when the SipcProxy and SSI sign-in URIs are
        /// non-empty.
        /// </summary>
        internal void InitSvrUriSetting(System.Xml.XmlNode xmlNode)
        {
			
            foreach (XmlNode svrUri in xmlNode.ChildNodes)
            {
                this.InnerSetPropertyValue<string>(svrUri.Name, svrUri.InnerText);
            }
            int ver = 0;
            // The version attribute is read whenever the node has any attribute at all.
            if (xmlNode.Attributes.Count > 0)
            {
                string versionText = xmlNode.Attributes["version"].Value;
                if (versionText!=null)
                {
                    int.TryParse(versionText, out ver);
                }
            }
            this.InnerSetPropertyValue<int>("SvrUriVer", ver);
        }
        /// <summary>
        /// Client-config entries arrive as attributes of child elements rather than as element
        /// text: each child carries a key and a value.
        /// </summary>
        internal void InitSysClientConfig(System.Xml.XmlNode xmlNode)
        {
            foreach (XmlNode item in xmlNode.ChildNodes)
            {
                XmlAttribute keyAttr = item.Attributes["key"];
                XmlAttribute valueAttr = item.Attributes["value"];
                // A child missing either attribute is skipped entirely.
                if (keyAttr != null && valueAttr != null)
                {
                    // The Contains check keeps each key only once in the SysClientConfig key list,
                    // even when the same key appears several times.
                    if (!_sysClientSetting.Keys.Contains(keyAttr.Value))
                    {
                        _sysClientSetting.Keys.Add(keyAttr.Value);
                    }
                    InnerSetPropertyValue<string>(keyAttr.Value, valueAttr.Value);
                }
            }

            int ver = 0;
            if (xmlNode.Attributes.Count > 0)
            {
                string versionText = xmlNode.Attributes["version"].Value;
                // An empty version string here also leaves ver at 0.
                if (!string.IsNullOrEmpty(versionText))
                {
                    int.TryParse(versionText, out ver);
                }
            }
            this.InnerSetPropertyValue<int>("client-config-version", ver);
        }

        /// <summary>
        /// Same pattern as InitSvrUriSetting, except the version goes to "HttpAppUriVerion".
        /// </summary>
        public void InitHttpSvrUriSetting(System.Xml.XmlNode xmlNode)
        {

            foreach (XmlNode svrUri in xmlNode.ChildNodes)
            {
                this.InnerSetPropertyValue<string>(svrUri.Name, svrUri.InnerText);
            }
            int ver = 0;
            if (xmlNode.Attributes.Count > 0)
            {
                string versionText = xmlNode.Attributes["version"].Value;
                if (versionText != null)
                {
                    int.TryParse(versionText, out ver);
                }
            }
            this.InnerSetPropertyValue<int>("HttpAppUriVerion", ver);
        }
        public void InitHintsSetting(System.Xml.XmlNode xmlNode)
        {

            foreach (XmlNode hints in xmlNode.ChildNodes)
            {
                // "addbuddy-phrases" keeps its full outer XML, with its own tags and nested
                // markup; every other hint keeps only its text content.
                if (hints.Name == "addbuddy-phrases")
                {
                    this.InnerSetPropertyValue<string>(hints.Name, hints.OuterXml);
                }
                else
                {
                    this.InnerSetPropertyValue<string>(hints.Name, hints.InnerText);
                }
            }
            int ver = 0;
            if (xmlNode.Attributes.Count > 0)
            {
                string versionText = xmlNode.Attributes["version"].Value;
                if (versionText != null)
                {
                    int.TryParse(versionText, out ver);
                }
            }
            this.InnerSetPropertyValue<int>("HintsVer", ver);
        }
        /// <summary>
        /// The whole services node is stored as one outer-XML string under the node's own name
        /// rather than being split into child entries.
        /// </summary>
        public void InitServicesConfig(System.Xml.XmlNode xmlNode)
        {
            this.InnerSetPropertyValue<string>(xmlNode.Name, xmlNode.OuterXml);
            int ver = 0;
            if (xmlNode.Attributes.Count > 0)
            {
                string versionText = xmlNode.Attributes["version"].Value;
                if (versionText != null)
                {
                    int.TryParse(versionText, out ver);
                }
            }
            this.InnerSetPropertyValue<int>("ServicesVersion", ver);

            // Runs only after the services XML and its version have been written to the store.
            _exServicesSetting.ProcessValueAddedService();
        }

        /// <summary>
        /// These internal wrappers give other types in the assembly access to the inner store, with
        /// or without a default value.
        /// </summary>
        internal T GetPropertyValue<T>(string propertyKey)
        {
            return InnerGetPropertyValue<T>(propertyKey);
        }

        internal T GetPropertyValue<T>(string propertyKey,T defaultValue)
        {
            return InnerGetPropertyValue<T>(propertyKey,defaultValue);
        }

        internal void SetPropertyValue<T>(string propertyKey, T objValue)
        {
            this.InnerSetPropertyValue<T>(propertyKey, objValue);
        }

        /// <summary>
        /// The result has no single root element: it is a run of sibling sections in this order,
        /// namely server URIs, service numbers, hints, parameters, HTTP applications, carrier,
        /// client config and client version.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sysStr = new StringBuilder();
            sysStr.Append(this._serverUriSetting.ToString());
            sysStr.Append(this._svcNoSetting.ToString());
            sysStr.Append(this._hintsSetting.ToString());
            sysStr.Append(GetParametersXml());
            sysStr.Append(GetHttpSvrUriXml());
            sysStr.Append(this._carrierSetting.ToString());
            sysStr.Append(this._sysClientSetting.ToString());
            // ClientVersion comes from its field and is inserted without passing through
            // EncodString.
            sysStr.Append(string.Format("<{0}>{1}</{0}>", "ClientVersion", ClientVersion));
            return sysStr.ToString();
        }

        private string GetHttpSvrUriXml()
        {
            StringBuilder xmlString = new StringBuilder();
            // Values pass through EncodString, so a URI containing & or < stays valid XML.
            xmlString.Append(string.Format("<http-applications version=\"{0}\">", HttpAppUriVerion));
            // Each element name matches what InitHttpSvrUriSetting would store the value under;
            // the values are taken through the sub-setting objects rather than read from the store
            // by key.
            xmlString.Append(string.Format("<get-portrait>{0}</get-portrait>", StringHelper.EncodString(this.PortraitSetting.UriDownloadPortrait)));
            xmlString.Append(string.Format("<set-portrait>{0}</set-portrait>", StringHelper.EncodString(this.PortraitSetting.UriSetPortrait)));
            // The element holds UriDelPortrait.
            xmlString.Append(string.Format("<del-portrait>{0}</del-portrait>", StringHelper.EncodString(this.PortraitSetting.UriDelPortrait)));
            xmlString.Append(string.Format("<upload-share-content>{0}</upload-share-content>", StringHelper.EncodString(this.FileShareSetting.BlockUploadUri)));
            xmlString.Append(string.Format("<relay-upload-share-content>{0}</relay-upload-share-content>", StringHelper.EncodString(this.FileShareSetting.RelayUploadUri)));
            xmlString.Append(string.Format("<query-msg-history>{0}</query-msg-history>", StringHelper.EncodString(this.MsgHistorySetting.UriQueryMsgHistory)));
            xmlString.Append(string.Format("<delete-msg-history>{0}</delete-msg-history>", StringHelper.EncodString(this.MsgHistorySetting.UriDelMsgHistory)));
            xmlString.Append(string.Format("<get-ad>{0}</get-ad>", StringHelper.EncodString(this.ServerUriSetting.UriGetAD)));
            xmlString.Append(string.Format("<set-personal-info>{0}</set-personal-info>", StringHelper.EncodString(this.ServerUriSetting.UriInitProfile)));
            xmlString.Append(string.Format("<get-personal-ext-info>{0}</get-personal-ext-info>", StringHelper.EncodString(this.ServerUriSetting.UriGetPersonalExInfo)));
            xmlString.Append(string.Format("<crbt-common-access>{0}</crbt-common-access>", StringHelper.EncodString(this.ServerUriSetting.UriCrbtCommonAccess)));
            xmlString.Append(string.Format("<set-tone-info>{0}</set-tone-info>", StringHelper.EncodString(this.ServerUriSetting.UriSetToneInfo)));
            xmlString.Append(string.Format("<get-tab-info>{0}</get-tab-info>", StringHelper.EncodString(this.ServerUriSetting.UriGetTabInfo)));
            xmlString.Append(string.Format("<get-addressbook-info>{0}</get-addressbook-info>", StringHelper.EncodString(this.ServerUriSetting.GetAddressBookInfo)));
            xmlString.Append(string.Format("<send-mms-v4>{0}</send-mms-v4>", StringHelper.EncodString(this.ServerUriSetting.UriSendmmsV4)));
            xmlString.Append(string.Format("<check-emotion-pic-url>{0}</check-emotion-pic-url>", StringHelper.EncodString(this._sysConversationSetting.UriCheckEmotion)));
            xmlString.Append(string.Format("<set-emotion-pic-url>{0}</set-emotion-pic-url>", StringHelper.EncodString(this._sysConversationSetting.UriSetEmotion)));
            xmlString.Append(string.Format("<get-emotion-pic-url>{0}</get-emotion-pic-url>", StringHelper.EncodString(this._sysConversationSetting.UriGetEmotion)));

            // This group is built from this class's own URI properties, so their defaults apply:
            // empty for the first six and "about:blank" for the last four.
            xmlString.Append(string.Format("<{0}>{1}</{0}>", "get-feiptactic-url", StringHelper.EncodString(UriGetFeiptactic)));
            xmlString.Append(string.Format("<{0}>{1}</{0}>", "complain-info-url", StringHelper.EncodString(UriComplaininfo)));
            xmlString.Append(string.Format("<{0}>{1}</{0}>", "upload-feipdata-url", StringHelper.EncodString(UriUploadFeipdata)));
            xmlString.Append(string.Format("<{0}>{1}</{0}>", "get-personal-blog-info", StringHelper.EncodString(UriGetUserFeikeInfo)));
            xmlString.Append(string.Format("<{0}>{1}</{0}>", "get-contact-blog-info", Zenmevio.Utils.StringHelper.EncodString(UriGetFriendFeikeInfo)));
            xmlString.Append(string.Format("<{0}>{1}</{0}>", "weather-info-url", StringHelper.EncodString(UriGetWeatherReport)));
            xmlString.Append(string.Format("<{0}>{1}</{0}>", "mda-mms-url", StringHelper.EncodString(UriGetMda)));
            xmlString.Append(string.Format("<{0}>{1}</{0}>", "get-userpic-code", StringHelper.EncodString(UriUserPicCode)));
            xmlString.Append(string.Format("<{0}>{1}</{0}>", "get-usersms-code", StringHelper.EncodString(UriUserSmsCode)));
            xmlString.Append(string.Format("<{0}>{1}</{0}>", "get-rtm-config-url", StringHelper.EncodString(UriRtmConfig)));
            xmlString.Append("</http-applications>");
            return xmlString.ToString();
        }

        /// <summary>
        /// Rebuilds the parameters section with the element names that InitParameters reads, taking
        /// each value from the sub-setting that exposes it.
        /// </summary>
        private string GetParametersXml()
        {
            StringBuilder xmlString = new StringBuilder();
            xmlString.Append(string.Format("<parameters version=\"{0}\">", ParamsVerion));
            xmlString.Append(string.Format("<max-buddies>{0}</max-buddies>", this._buddyListSetting.MaxBuddyNum));
            xmlString.Append(string.Format("<max-blacklist>{0}</max-blacklist>", this._buddyListSetting.MaxBlackList));
            xmlString.Append(string.Format("<max-chat-buddies>{0}</max-chat-buddies>", this._buddyListSetting.MaxChatFriendNum));
            xmlString.Append(string.Format("<max-buddy-list>{0}</max-buddy-list>", this._buddyListSetting.MaxGroupNum));
            xmlString.Append(string.Format("<max-msg-length>{0}</max-msg-length>", this._sysSmsSetting.MaxMsgLenOnline));
            xmlString.Append(string.Format("<max-sms-length>{0}</max-sms-length>", this._sysSmsSetting.MaxMsgLenSmsOnline));
            xmlString.Append(string.Format("<max-msg-convert-sms>{0}</max-msg-convert-sms>", this._sysSmsSetting.MaxSmsNumPerMsg));
            xmlString.Append(string.Format("<max-sms-unicode>{0}</max-sms-unicode>", this._sysSmsSetting.MaxUnicodeSmsLen));
            xmlString.Append(string.Format("<batch-sms-max-receivers>{0}</batch-sms-max-receivers>", this._sysSmsSetting.MaxFriendsNumBatchSms));
            xmlString.Append(string.Format("<max-ivr-participants>{0}</max-ivr-participants>", this._ivrSetting.MaxNumForIVR));
            xmlString.Append(string.Format("<ivr-invite-timeout>{0}</ivr-invite-timeout>", this._ivrSetting.TimeoutForIVRInvite));
            // This value and forbidden-share-content-type below, along with max-emotion-pic-rect,
            // are among the entries InitParameters stores as strings; most of the other elements
            // here go back through its int-parsing branch.
            xmlString.Append(string.Format("<portrait-file-type>{0}</portrait-file-type>", this._portraitSetting.PortraitFileType));
            xmlString.Append(string.Format("<forbidden-share-content-type>{0}</forbidden-share-content-type>", this._fileShareSetting.ForbiddenShareContentType));
            xmlString.Append(string.Format("<max-share-content-size>{0}</max-share-content-size>", this._fileShareSetting.MaxShareContentSize));
            xmlString.Append(string.Format("<offline-max-share-content-size>{0}</offline-max-share-content-size>", this._fileShareSetting.MaxSizeWhenOffline));
            xmlString.Append(string.Format("<temp-group-max-share-content-size>{0}</temp-group-max-share-content-size>", this._fileShareSetting.MaxSizeWhenMultiConversation));
            xmlString.Append(string.Format("<groupcategory-version>{0}</groupcategory-version>", this._groupMsgSetting.GroupCategoryVersion));
            xmlString.Append(string.Format("<max-superadmin-count>{0}</max-superadmin-count>", this._groupMsgSetting.MaxSuperadminCount));
            xmlString.Append(string.Format("<max-joingroup-count>{0}</max-joingroup-count>", this._groupMsgSetting.MaxJoingroupCount));
            xmlString.Append(string.Format("<max-groupadmin-count>{0}</max-groupadmin-count>", this._groupMsgSetting.MaxGroupadminCount));
            xmlString.Append(string.Format("<max-groupuser-count>{0}</max-groupuser-count>", this._groupMsgSetting.MaxGroupuserCount));
            xmlString.Append(string.Format("<max-joingroup-invite-count>{0}</max-joingroup-invite-count>", this._groupMsgSetting.MaxJoinGroupInviteCount));
            xmlString.Append(string.Format("<max-daily-sms-time>{0}</max-daily-sms-time>", this._groupMsgSetting.MaxDailySMSTime));
            xmlString.Append(string.Format("<max-month-sms-time>{0}</max-month-sms-time>", this._groupMsgSetting.MaxMonthSMSTime));
            xmlString.Append(string.Format("<searchgroup-pagesize>{0}</searchgroup-pagesize>", this._groupMsgSetting.SearchGroupPageSize));

            xmlString.Append(string.Format("<max-emotion-pic-size>{0}</max-emotion-pic-size>", this._sysConversationSetting.MaxEmotionPicSize));
            xmlString.Append(string.Format("<max-emotion-pic-rect>{0}</max-emotion-pic-rect>", this._sysConversationSetting.MaxEmotionPicRect));
            // The score config is written as its ScoreConfigSetting.ToString() text inside the
            // element that InitParameters passes back to InitValue.
            xmlString.Append(string.Format("<score-config>{0}</score-config>", this._scoreConfigSetting.ToString()));
            xmlString.Append(string.Format("<batch-directsms-max-receivers>{0}</batch-directsms-max-receivers>", this._sysSmsSetting.MaxDirectSmsBatchReceivers));
            xmlString.Append(string.Format("<{0}>{1}</{0}>", "liteuser-freesms-count", _sysSmsSetting.LiteUserFreeSmsCount));

            xmlString.Append("</parameters>");
            return xmlString.ToString();
        }


        /// <summary>
        /// The base class Clear is called first, and then the client version is reset, since that
        /// value is held in a field here rather than in the store.
        /// </summary>
        internal override void Clear()
        {
            base.Clear();
            _clientVersion = string.Empty;
            
        }
    }
}
