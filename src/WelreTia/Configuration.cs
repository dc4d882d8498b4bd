/*
 * Holds one user's client configuration as a system part and a user part, and moves both between
 * XML and those two setting objects. Loading walks the children of a config element and sends each
 * child, by element name, to a matching initializer on SystemSetting or UserSetting; names it
 * doesn't list are ignored. Saving hands a callback to the owner's persistent manager, which
 * passes in the node to fill from the settings' own XML output. System, user and window settings
 * each have their own load, save and clear path. The user file carries a V4 marker that decides
 * how its local-config section is read back.
 */
using System;
using System.Xml;
using System.Text;
using Zenmevio.Utils;
using Zenmevio.Common.PersonalInfo;
using Utils = Zenmevio.Client.Utils;

namespace WelreTia
{
    /// <summary>
    /// 圈子系统配置类
    /// </summary>
    public class Configuration : ICommittable
    {
        /// <summary>
        /// Created in the constructor and never reassigned, so the SystemSetting property returns
        /// the same object for this configuration's whole life; Clear and the loaders change it in
        /// place.
        /// </summary>
        private SystemSetting _sysSetting;
        /// <summary>
        /// Built from the owner and, like the system settings, assigned only in the constructor.
        /// </summary>
        private UserSetting _userSetting;

        /// <summary>
        /// 配置的所有者
        /// </summary>
        private User _owner;

        /// <summary>
        /// Static, so every Configuration shares one FixedClientSetting instance; SaveSysCfg takes
        /// its Version when no client version has been loaded.
        /// </summary>
        private static FixedClientSetting _fixedClientSetting = FixedClientSetting.Instance;

        public Configuration(User owner)
        {
            // A null owner is rejected here because the user settings, the weather fallback in
            // LoadUserSetting and every save and load path go through it.
            if (owner == null)
            {
                throw new NullReferenceException("owner");
            }

            this._owner = owner;
            this._userSetting = new UserSetting(owner);
            this._sysSetting = new SystemSetting();

            // Both setting objects must exist before this call, since Clear resets each of them in
            // place.
            this.Clear();
        }

        #region 属性

        public UserSetting UserSetting
        {
            get
            {
                return this._userSetting;
            }
        }

        public SystemSetting SystemSetting
        {
            get
            {
                return this._sysSetting;
            }
        }

        public static FixedClientSetting FixedClientSetting
        {
            get
            {
                return _fixedClientSetting;
            }
        }

#endregion

#region 加载配置
        /// <summary>
        /// 代理加载配置函数
        /// </summary>
        public void InitSysSetting(string strXml)
        {
            // Parses the whole string as XML and loads from its root config element. Malformed
            // text makes LoadXml throw. A document whose root isn't config gives a null node,
            // which LoadSysSetting treats as nothing to load.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(strXml);
            this.LoadSysSetting(xmlDoc.SelectSingleNode("config"));
        }
        /// <summary>
        /// 加载配置信息,并直接保存
        /// </summary>
    
        public void LoadSysSetting(XmlNode xmlNode)
        {
            //
            // init user-agent config
            //
            if (xmlNode == null)
            {
                return;
            }

            // Each child is handled by its element name and unlisted names are skipped; a repeated
            // name runs its branch again, so for a plain assignment such as ClientVersion the last
            // one read wins.
            foreach (System.Xml.XmlNode node in xmlNode.ChildNodes)
            {
                switch (node.Name)
                {
                    case "service-no"://省内服务号码
                        this._sysSetting.InitSvcNo(node);
                        break;
                    case "parameters":
                        this._sysSetting.InitParameters(node);//终端参数
                        break;
                    case "servers"://服务器
                        this._sysSetting.InitSvrUriSetting(node);
                        break;
                    case "http-applications":
                        this._sysSetting.InitHttpSvrUriSetting(node);
                        break;
                    case "hints":
                        this._sysSetting.InitHintsSetting(node);//更新提示
                        break;
                    case "client-config":
                        this._sysSetting.InitSysClientConfig(node);
                        break;
                    case "services":
                        this._sysSetting.InitServicesConfig(node);
                      
                        break;
                    case "ClientVersion":
                        this._sysSetting.ClientVersion = node.InnerText;
                     
                        break;
                }//end switch
            }

            //设置结果构建区
            if (xmlNode.Attributes["Navigator"] != null)
            {
                // The Navigator and carrier attributes on the config element itself are read after
                // the children, and a missing attribute keeps the current value; SaveSysCfg writes
                // both back as attributes.
                this._sysSetting.NavigatorServerUri = xmlNode.Attributes["Navigator"].Value;
            }
            if (xmlNode.Attributes["carrier"] != null)
            {
                this._sysSetting.Carrier = xmlNode.Attributes["carrier"].Value;
            }
        }

        public void LoadUserSetting(XmlNode xmlNode)
        {
            // Null means there is no user configuration to read, and nothing changes.
            if (xmlNode == null)
            {
                return;
            }
            XmlAttribute nodeAttr = xmlNode.Attributes["version"];
            bool versionV4 = false;
            if (nodeAttr != null)
            {
                // Only the exact, case-sensitive text V4 selects the V4 reader for local-config
                // below; a missing attribute or any other value falls back to the older reader.
                // SaveUserCfg always writes V4, so files saved by this class take the V4 path.
                versionV4 = nodeAttr.Value == "V4";
            }

            foreach (XmlNode node in xmlNode.ChildNodes)
            {
                string nodeName = node.Name;
                switch (nodeName)
                {
                    case "configs"://weather
                        // In the configs form each setting key sits in an attribute value of a
                        // child element, and the child's text holds the value; any attribute whose
                        // value matches a key triggers that case.
                        foreach (XmlNode childNode in node.ChildNodes)
                        {
                            foreach (XmlAttribute attr in childNode.Attributes)
                            {
                                switch (attr.Value)
                                {
                                    case "weather-city":
                                        int weatherCityId;
                                        // Three outcomes. A positive number is stored as the city
                                        // and marks the weather as custom. Zero or a negative
                                        // number derives a city from the owner's region. Text that
                                        // doesn't parse but isn't empty stores 10 with custom 1,
                                        // while empty text changes nothing.
                                        bool result = int.TryParse(childNode.InnerText, out weatherCityId);
                                        if (result)
                                        {
                                            if (weatherCityId <= 0)
                                            {
                                                // The city code comes from the owner's registered
                                                // region; lite users get custom weather 1 and all
                                                // others 0.
                                                UserRegionInfo rUri = new UserRegionInfo(this._owner.PersonalInfo.UserRegion.Value);
                                                this._userSetting.WeatherReportSetting.ProposedValue = rUri.CityCode;
                                                this._userSetting.CustomWeatherSetting = new ProposedData<int>(_owner.IsLiteUser ? 1 : 0);
                                                // The proposed city becomes 10 when a lite user
                                                // whose nationality code isn't CN has custom weather
                                                // 1, or when the derived city code is empty.
                                                // Example: text 0 for such a lite user gives custom
                                                // 1 and city 10, while the same text for a non-lite
                                                // CN user keeps the region's city code with custom
                                                // 0.
                                                if ((rUri.UserNationalityCode != "CN" && _owner.IsLiteUser && (int)this._userSetting.CustomWeatherSetting == 1)
                                                    || String.IsNullOrEmpty((string)this._userSetting.WeatherReportSetting))
                                                {
                                                    this._userSetting.WeatherReportSetting.ProposedValue = "10";
                                                }
                                            }
                                            else
                                            {
                                                this._userSetting.WeatherReportSetting = new ProposedData<string>(weatherCityId.ToString());
                                                // weatherCityId is positive on this branch, so
                                                // custom weather is always 1 here.
                                                this._userSetting.CustomWeatherSetting = new ProposedData<int>(weatherCityId > 0 ? 1 : 0);
                                            }
                                        }
                                        else
                                        {
                                            if (!String.IsNullOrEmpty(childNode.InnerText))
                                            {
                                                this._userSetting.WeatherReportSetting = new ProposedData<string>("10");
                                                this._userSetting.CustomWeatherSetting = new ProposedData<int>(1);
                                            }
                                        }
                                        break;
                                    case "weather-region":
                                        // Empty text moves on to the next attribute and keeps the
                                        // previous region.
                                        if (String.IsNullOrEmpty(childNode.InnerText)) continue;
                                        this._userSetting.WeatherRegionSetting = new ProposedData<string>(childNode.InnerText);
                                        break;
                                    case "directsms-rec":
                                        int directsmsRec;
                                        // A non-numeric value is only logged and leaves the
                                        // previous setting in place.
                                        if (int.TryParse(childNode.InnerText, out directsmsRec))
                                            this._userSetting.DirectSMSRecSetting = new ProposedData<int>(directsmsRec);
                                        else
                                            Utils.ClientLogger.WriteGeneral("获取直接短信失败");
                                        break;
                                }
                            }
                        }
                        break;
                    case "config"://save log ,weather
                        // In the config form the key is an attribute value on this element itself,
                        // not on its children.
                        foreach (XmlAttribute attribute in node.Attributes)
                        {
                            switch (attribute.Value)
                            {
                                case "save-message":
                                    // The text is converted by UserSetting.String2Boolean, wrapped
                                    // in ProposedData and cast straight back to a bool.
                                    this._userSetting.ConversationSetting.SaveMessages = (bool)new ProposedData<bool>(UserSetting.String2Boolean(node.InnerText));
                                    break;
                                case "weather-city":
                                    int weatherCityId;
                                    // Unlike the configs form, zero and negative numbers are
                                    // stored as they are, with custom weather 0. Examples: text 0
                                    // stores city 0 with custom 0; 1234 stores 1234 with custom 1;
                                    // non-numeric, non-empty text stores 10 with custom 1.
                                    bool result = int.TryParse(node.InnerText, out weatherCityId);
                                    if (result)
                                    {
                                        //weatherCityId ion the config.xml is user set value
                                        this._userSetting.WeatherReportSetting = new ProposedData<string>(weatherCityId.ToString());
                                        this._userSetting.CustomWeatherSetting = new ProposedData<int>(weatherCityId > 0 ? 1 : 0);
                                    }
                                    else
                                    {
                                        if (!String.IsNullOrEmpty(node.InnerText))
                                        {
                                            this._userSetting.WeatherReportSetting = new ProposedData<string>("10");
                                            this._userSetting.CustomWeatherSetting = new ProposedData<int>(1);
                                        }
                                    }
                                    break;
                                case "weather-region":
                                    if (String.IsNullOrEmpty(node.InnerText)) continue;
                                    this._userSetting.WeatherRegionSetting = new ProposedData<string>(node.InnerText);
                                    break;
                                case "directsms-rec":
                                    int dire;
                                    if (int.TryParse(node.InnerText, out dire))
                                        this._userSetting.DirectSMSRecSetting = new ProposedData<int>(dire);
                                    else
                                        Utils.ClientLogger.WriteGeneral("获取直接短信失败");
                                    break;

                            }
                        }
                        break;
                    case "custom-config":
                        // A missing version attribute leaves CustomerCfgVersion untouched; a
                        // present but non-numeric one stores 0, since TryParse sets its output to
                        // 0 on failure.
                        if (node.Attributes["version"] != null)
                        {
                            int ver=0;
                            int.TryParse(node.Attributes["version"].Value, out ver);
                            this._userSetting.CustomerCfgVersion = ver;
                        }
                        // The element's text holds GZip-compressed XML. Replacing InnerXml with
                        // the decompressed text turns it into child elements of the loaded node.
                        // This must come before InitCustomerCfgNode, which reads only children.
                        node.InnerXml = Zenmevio.Utils.GZipHelper.DecompressString(node.InnerText);
                        this.InitCustomerCfgNode(node);
                        break;
                    case "local-config":
                        if (versionV4)
                        {
                            this.InitLocalCfgNodeV4(node);
                        }
                        else
                        {
                            this.InitLocalCfgNode(node);
                        }
                        break;
                    case "LongSMS":
                        this._userSetting.InitLongSmsSetting(node);
                        break;
                    case "minipage-autoshow":
                        // bool.Parse accepts True or False in any letter case, with surrounding
                        // spaces; any other text throws, and the catch stores the default, true
                        // here. The flags below follow the same pattern, each with its own
                        // default.
                        try
                        {
                            this._userSetting.MiniPageAutoShow = bool.Parse(node.InnerText);
                        }
                        catch { this._userSetting.MiniPageAutoShow = true; }
                        break;
                    case "SkinName":
                        this._userSetting.SkinSetting.CurrentSkinName = new ProposedData<string>(node.InnerText);
                        break;
                    case "ChanelItemSetting":
                        this._userSetting.ChanelItemSetting.ChanelItemSettingString = new ProposedData<string>(node.InnerText);
                        break;
                    case "HiddenTab":
                        try
                        {
                            this._userSetting.HiddenTab = bool.Parse(node.InnerText);
                        }
                        catch { this._userSetting.HiddenTab = false; }
                        break;
                    case "HiddenMsgType":
                        try
                        {
                            this._userSetting.HiddenMsgType = bool.Parse(node.InnerText);
                        }
                        catch { this._userSetting.HiddenMsgType = false; }
                        break;
                    case "HiddenBanner":
                        try
                        {
                            this._userSetting.HiddenBanner = bool.Parse(node.InnerText);
                        }
                        catch { this._userSetting.HiddenBanner = false; }
                        break;
                    case "ColorSetting":
                        try
                        {
                            this._userSetting.ColorSetting = node.InnerText;
                        }
                        catch { this._userSetting.ColorSetting = string.Empty; }
                        break;
                    case "OpacitySetting":
                        try
                        {
                            // double.Parse uses the current culture's number format, and the
                            // result is clamped to 0.3 through 1. Examples: 1.5 becomes 1, 0.1
                            // becomes 0.3, 0.8 stays, and unparseable text gives 1.
                            double db=double.Parse(node.InnerText);
                            if (db > 1)
                            {
                                db = 1;
                            }
                            else if (db < 0.3)
                            {
                                db = 0.3;
                            }
                            this._userSetting.OpacitySetting = db;
                        }
                        catch { this._userSetting.OpacitySetting = 1; }
                        break;
                    case "MiniMainWndOnClickX":
                        try
                        {
                            this._userSetting.MiniMainWndOnClickX = bool.Parse(node.InnerText);
                        }
                        catch { this._userSetting.MiniMainWndOnClickX = true; }
                        break;
                    case "ExitOnClickX":
                        try
                        {
                            this._userSetting.ExitOnClickX = bool.Parse(node.InnerText);
                        }
                        catch { this._userSetting.ExitOnClickX = false; }
                        break;
                    case "LogonScorePop":
                        try
                        {
                            this._userSetting.LogonScorePop = bool.Parse(node.InnerText);
                        }
                        catch { this._userSetting.LogonScorePop = true; }
                        break;
                    case "NewMessageNotify":
                        try
                        {
                            this._userSetting.NewMessageNotify = bool.Parse(node.InnerText);
                        }
                        catch { this._userSetting.NewMessageNotify = true; }
                        break;
                    case "OnlineNotify":
                        try
                        {
                            // Non-integer or overflowing text falls back to 0.
                            this._userSetting.OnlineNotify = int.Parse(node.InnerText);
                        }
                        catch { this._userSetting.OnlineNotify = 0; }
                        break;
                    case "DirectSMSSign":
                        this._userSetting.loadDirectSMSSign(node);
                        break;
                }
            }
        }

        /// <summary>
        /// V3 local-config
        /// </summary>
        /// <param name="LocalCfgNode"></param>
        private void InitLocalCfgNode(XmlNode LocalCfgNode)
        {
            // Reader for local-config in files without the V4 marker; it handles only the
            // conversation and main-window sections.
            if (LocalCfgNode == null) return;

            foreach (XmlNode node in LocalCfgNode.ChildNodes)
            {
                switch (node.Name)
                {
                    case "ConversationSetting":
                        this._userSetting.ConversationSetting.LoadLocalUserCfg(node);
                        break;
                    case "MainWindowSetting":
                        this._userSetting.MainWindowSetting.LoadLocalUserCfg(node);
                        break;
                }
            }
        }

        public void UpdateOldCfgToV4()
        {
            // need not to update
        }

        /// <summary>
        /// Reader for local-config when the root carries version V4. Besides the two sections the
        /// older reader handles, it loads sound settings and user system settings, and it passes
        /// the whole UserSetting to the main-window loader.
        /// </summary>
        private void InitLocalCfgNodeV4(XmlNode LocalCfgNode)
        {
            if (LocalCfgNode == null) return;

            foreach (XmlNode node in LocalCfgNode.ChildNodes)
            {
                switch (node.Name)
                {
                    case "ConversationSetting":
                        this._userSetting.ConversationSetting.LoadLocalUserCfgV4(node);
                        break;
                    case "MainWindowSetting":
                        this._userSetting.MainWindowSetting.LoadLocalUserCfgV4(node, this._userSetting);
                        break;
                    case "SoundSetting":
                        this._userSetting.SoundSetting.LoadLocalUserCfg(node);
                        break;
                    case "UserSystemSetting":
                        this._userSetting.LoadLocalUserSysUserCfg(node);
                        break;
                }
            }
        }

        /// <summary>
        /// Reads the decompressed custom-config element by child name. It is public, so a caller
        /// may pass any node with these children directly. Unknown names are ignored, and a null
        /// node does nothing.
        /// </summary>
        public void InitCustomerCfgNode(XmlNode CusCfgNode)
        {
            if (CusCfgNode == null) return;
            foreach (XmlNode node in CusCfgNode.ChildNodes)
            {
                switch (node.Name)
                {
                    case "MainWindowSetting":
                        this._userSetting.MainWindowSetting.LoadXml(node);
                        break;
                    case "ConversationSetting":
                        this._userSetting.ConversationSetting.LoadXml(node);
                        break;
                    case "SensorSetting":
                        this._userSetting.SensorSetting.LoadXml(node);
                        break;
                    case "save-xeno-msg":
                        int value = 0;
                        // This reads the element text; if it does not parse, value stays 0.
                        int.TryParse(node.InnerText, out value);
                        this._userSetting.SaveXenoMessage = new ProposedData<int>(value);
                        break;
                    case "ShowMsgIfTelStop":
                        bool showmsg = true;
                        // TryParse sets showmsg to false whenever the text doesn't parse, so the
                        // starting value true does not survive an empty or invalid value.
                        bool.TryParse(node.InnerText, out showmsg);
                        this._userSetting.ShowMsgWhenTelStop = showmsg;
                        break;
                    case "MoodPhrases":
                        this._userSetting.MoodPhrases.LoadXml(node);
                        break;
                    case "AutoReplies":
                        this._userSetting.InitAutoReplies(node);
                        break;
                    case "LongSMS":
                        this._userSetting.InitLongSmsSetting(node);
                        break;
                    case "WeatherReportSetting":
                        this._userSetting.InitWeatherRepoctSetting(node);
                        break;
                    case "CustomWeatherSetting":
                        this._userSetting.InitCustomWeatherSetting(node);
                        break;
                    case "CustomerPresences":
                        this._userSetting.CustomPresences.LoadXml(node);
                        break;
                    case "DirectSMSResult":
                        this._userSetting.InitDirectSMSResult(node);
                        break;
					case "SOLDETIASetting":
						try
						{
							string soldetiaValue = node.InnerText;
							// The text must match an SOLDETIASetting member name. Anything else,
							// including empty or missing text, stores SOLDETIASetting.Unknow.
							this._userSetting.SoldetiaSetting = new ProposedData<SOLDETIASetting>((SOLDETIASetting)Enum.Parse(typeof(SOLDETIASetting), soldetiaValue));
						}
						catch
						{
							this._userSetting.SoldetiaSetting = new ProposedData<SOLDETIASetting>(SOLDETIASetting.Unknow);
						}
						break;
                }
            }
        }

        /// <summary>
        /// 加载windows用户设置
        /// </summary>
        /// <param name="wndNode"></param>
        private void LoadWindowsUserSetting(XmlNode wndNode)
        {
            // Fills window-related settings. It runs only through LoadWndUserCfg, which LoadAll
            // does not call.
            if (wndNode == null) return;
            foreach (XmlNode node in wndNode.ChildNodes)
            {
                switch (node.Name)
                {
                    case "MainWindowSetting":
                        this._userSetting.MainWindowSetting.LoadWndXml(node);
                        break;
                    case "ConversationSetting":
                        this._userSetting.ConversationSetting.LoadWndXml(node);
                        break;
                    case "NetworkSetting":
                        this._userSetting.NetworkSetting.LoadXml(node);
                        break;
                    case "SoundSetting":
                        this._userSetting.SoundSetting.LoadWndXml(node);
                        break;
                    case "SystemSetting":
                        // record-log is read with false as its fallback; when the SystemSetting
                        // element is absent this case never runs, and RecordMyLog keeps its
                        // current value.
                        this._sysSetting.RecordMyLog = XmlHelper.ReadXmlAttributeBoolean(node, "record-log", false);
                        break;
                }
            }
        }
#endregion

#region 保存配置
        /// <summary>
        /// 保存所有配置
        /// </summary>
        public void SaveAll()
        {
            // Saves system, then user, then window configuration, so an exception in one step
            // stops the later ones; each step throws NullReferenceException when the owner has no
            // persistent manager.
            this.SaveSysCfg();
            this.SaveUserCfg();
            this.SaveWndUserCfg();
        }

        public void SaveSysCfg()
        {
            if (_owner.PersistentManager == null)
            {
                throw new NullReferenceException();
            }

            // The persistent manager supplies the node to fill through this callback; a null node
            // means nothing is written.
            _owner.PersistentManager.SaveSystemConfig(delegate(XmlNode xmlNode)
            {
                if (xmlNode == null)
                {
                    return;
                }
                //////////设置信息保存区域
                Zenmevio.Utils.XmlHelper.SetNodeAttribute(xmlNode, "Navigator", this._sysSetting.NavigatorServerUri);
                Zenmevio.Utils.XmlHelper.SetNodeAttribute(xmlNode, "carrier", this._sysSetting.Carrier);
                // An empty client version is filled from the fixed client setting before writing,
                // which also updates the in-memory system settings.
                if (string.IsNullOrEmpty(this._sysSetting.ClientVersion))
                {
                    this._sysSetting.ClientVersion = FixedClientSetting.Version;
                }
                // Replaces all existing children with the system settings' own XML text.
                xmlNode.InnerXml = this._sysSetting.ToString();
            });
        }

        public void SaveUserCfg()
        {
            if (_owner.PersistentManager == null)
            {
                throw new NullReferenceException();
            }
            _owner.PersistentManager.SaveZenmevioUserConfig((delegate(XmlNode xmlNode)
            {
                if (xmlNode == null)
                {
                    return;
                }

                // Marks the file as V4 so that LoadUserSetting later reads its local-config
                // through the V4 reader; the children are then replaced by LocalToString output.
                Zenmevio.Utils.XmlHelper.SetNodeAttribute(xmlNode, "version", "V4");
                xmlNode.InnerXml = this._userSetting.LocalToString();
            }));
        }

        public void SaveWndUserCfg()
        {
            if (_owner.PersistentManager == null)
            {
                throw new NullReferenceException();
            }
            _owner.PersistentManager.SaveWindowsUserCfg(delegate(XmlNode xmlNode)
            {
                if (xmlNode == null)
                {
                    return;
                }
                StringBuilder wndSettingNodeStr = new StringBuilder();
                wndSettingNodeStr.Append(this._userSetting.ToWndUserXml());
                // The SystemSetting element is written only while logging is on, as
                // record-log="True". When logging is off the element is left out, and loading a
                // file without it leaves RecordMyLog unchanged.
                if (this._sysSetting.RecordMyLog)
                {
                    wndSettingNodeStr.AppendFormat("<{0} {1}=\"{2}\"/>", "SystemSetting", "record-log", this._sysSetting.RecordMyLog);
                }
                xmlNode.InnerXml = wndSettingNodeStr.ToString();
            });
        }
#endregion

#region 重置配置
        /// <summary>
        /// Resets both setting objects in place; the constructor calls this, so a new configuration
        /// starts from their cleared state.
        /// </summary>
        public void Clear()
        {
            this._sysSetting.Clear();
            this._userSetting.Clear();
        }

        /// <summary>
        /// Hands off to the matching clear on UserSetting; system settings stay as they are.
        /// </summary>
        public void ClearZenmevioUserCfg()
        {
            this._userSetting.ClearZenmevioUserCfg();
        }

        public void ClearWndUserCfg()
        {
            this._userSetting.ClearWndUserCfg();
        }

        /// <summary>
        /// Resets only the system settings; user and window settings stay.
        /// </summary>
        public void ClearSysCfg()
        {
            this._sysSetting.Clear();
        }
#endregion

#region 加载所有配置
        /// <summary>
        /// Loads system configuration, then user configuration. Window settings are not loaded here
        /// and need a separate LoadWndUserCfg call.
        /// </summary>
        public void LoadAll()
        {
            this.LoadSysCfg();
            this.LoadZenmevioUserCfg();
        }

        public void LoadSysCfg()
        {
            // Whatever node the persistent manager provides goes straight to LoadSysSetting, which
            // returns early on null.
            _owner.PersistentManager.LoadSystemConfig(delegate(XmlNode xmlNode)
            {
                this.LoadSysSetting(xmlNode);
            });
        }

        public void LoadZenmevioUserCfg()
        {
            _owner.PersistentManager.LoadZenmevioUserConfig(delegate(XmlNode xmlNode)
            {
                this.LoadUserSetting(xmlNode);
            });
        }

        public void LoadWndUserCfg()
        {
            _owner.PersistentManager.LoadWindowsUserCfg(delegate(XmlNode xmlNode)
            {
                this.LoadWindowsUserSetting(xmlNode);
            });
        }
#endregion

        #region ICommittable 成员

        public bool CommitChanges(AsyncBizOperation op)
        {
            // Throws on every call with a message pointing to V4, and commits nothing.
            throw new Exception("放弃使用转到V4");
        }

        #endregion
    }
}
