/*
 * Holds one user's client settings: some live in the inherited property dictionary under string
 * keys, some in plain fields, and several in child setting objects created on first use. Server
 * XML is read by ParseConfigsV4, which handles the plain configs block, and by
 * ParseCustomConfigV4, which handles the gzip-compressed custom-config block. The local file's
 * UserSystemSetting block is read by LoadLocalUserSysUserCfg. ToStringV4 and LocalToString write
 * these shapes back, and GetCompressedCfgString builds the compressed part for both. Clear,
 * ClearZenmevioUserCfg and ResetUserSetting each return a different subset of settings to
 * defaults, and the HasProposedValue flags of the ProposedData settings feed HasProposedProperty
 * and decide whether ToStringV4 writes its configs block.
 */
namespace WelreTia
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Windows.Forms;
    using Zenmevio.Base.Sipc;
    using Zenmevio.Common.PersonalInfo;
    using Zenmevio.Client.Base;
    using Zenmevio.Utils;
    using Zenmevio.Client.Utils;
    using System.Xml;
    /// <summary>
    /// Two storage styles sit side by side here: properties backed by
    /// InnerGetPropertyValue/InnerSetPropertyValue live in the base dictionary under the key string
    /// they pass, while the others are plain fields that reach disk only through LocalToString or
    /// the child settings' own serializers.
    /// </summary>
    public class UserSetting : PropertyDictionary
    {
        /// <summary>
        /// Element-name prefix for auto-reply slots; GetAutoReplies writes "string0" to "string4",
        /// and InitAutoReplies reads a slot index from the character after this prefix.
        /// </summary>
        private const string strPrfix = "string";
        private User _owner;
        private MoodPhraseCollection _moodPhrases;
        private CustomPresenceCollection _customPresences;
        private MainWindowSetting _mainWindowSetting;
        private NotifyWinodwSetting _tipWinodwSetting;
        private SensorSetting _sensorSetting;
        private ConversationSetting _conversationSetting;
        private SoundSetting _soundSetting;
        /// <summary>
        /// Fixed to five slots by the constructor, Clear and ClearZenmevioUserCfg; empty or null
        /// slots are skipped when serialized.
        /// </summary>
        private string[] _autoReplies;
        private MmsSetting _mmsSetting;
        private SkinSetting _skinSetting;
        private ChanelItemSetting _chanelItemSetting;

        //以下成员用于保存用户个人的皮肤设置
        private bool _hiddenTab;
        private bool _hiddenBanner;
        private bool _hiddenMsgType;
        private string _colorSetting;
        private double _opacitySetting;
        //是否保存我的登录信息（账号+密码）
        private bool _saveMyInfo;
        /// <summary>
        /// The initial values of these flags match what ResetUserSetting and the parse fallbacks in
        /// LoadLocalUserSysUserCfg restore, so a reset user and a new user look the same.
        /// </summary>
        private bool miniPageAutoShow = true;
        //登录积分提示
        private bool logonScorePop = true;
        private bool _miniMainWndOnClickX = true;
        private bool _hideNotifyOnClickX = false;
        //点击关闭主窗口是否退出飞信
        private bool _exitOnClickX = false;
        private bool _WndAnchor = true;
        /// <summary>
        /// Created on first read by DirectSMSSign, so callers of the property never see null even
        /// after it is set to null.
        /// </summary>
        private List<string> _directSMSSign;
        /// <summary>
        /// 保存登录密码
        /// </summary>
        private bool _saveMyPassword;
        //新信息通知
        private bool _newMessageNotify = true;
        //好友上线通知：0：随系统配置；1：任何好友上线通知；2：指定分组 ；3：指定好友
        private int _onlineNotify;


        /// <summary>
        /// The main window, skin and channel settings and the five-slot auto-reply array are
        /// created here; the remaining child settings are created on first access by their getters.
        /// </summary>
        public UserSetting(User owner)
        {
            _owner = owner;
            _mainWindowSetting = new MainWindowSetting();
            _autoReplies = new string[5];
            _skinSetting = new SkinSetting();
            _chanelItemSetting = new ChanelItemSetting();
        }

        /// <summary>
        /// 清空用户的自定义UserSystemSetting，禁用本地用户信息
        /// </summary>
        public void ResetUserSetting()
        {
            //重置是否自动显示微缩版
            miniPageAutoShow = true;
            //重置登录积分提示
            logonScorePop= true;
            //点击叉号不隐藏托盘消息
            _hideNotifyOnClickX = false;
            //点击叉号隐藏状态窗口命令
            _miniMainWndOnClickX = true;
            //点击叉号不退出飞信
            _exitOnClickX = false;
            //新消息通知复选框设置
            _newMessageNotify = true;
            //好友上线通知复位
            _onlineNotify = 0;

            //清除直接短信签名
            if (DirectSMSSign != null)
            {
                // DirectSMSSign's getter creates the list when it is missing, so this clears the
                // list in place rather than dropping it.
                DirectSMSSign.Clear();
            }

            //清除窗口自定义透明度
            OpacitySetting = 1;

            //天气预报属性复位
            WeatherRegionSetting.ProposedValue = string.Empty;
            // Only the proposed values are blanked here; the ProposedData objects themselves are
            // kept.
            WeatherReportSetting.ProposedValue = string.Empty;
            CustomWeatherSetting.ProposedValue = 0;

            // Unknow is also the getter's default and the fallback when ParseCustomConfigV4 cannot
            // parse the stored name.
            SoldetiaSetting.ProposedValue = SOLDETIASetting.Unknow;

        }
        #region 个人终端逻辑
        /// <summary>
        /// 是否已设置密码提示问题
        /// </summary>
        [ConfigCategory(ConfigCategory.User)]
		public bool SetPwdQuestion
		{
			get
			{
				// Stored in the base dictionary under "SetPwdQuestion"; it reads false until a
				// value has been set, for example from the "set-pwd-question" element.
				return InnerGetPropertyValue("SetPwdQuestion", false);
			}
			set
			{
				InnerSetPropertyValue("SetPwdQuestion", value);
			}
		}
        #endregion

        #region PC individual logic
        /// <summary>
        /// 保存我的登录信息（账号+密码）
        /// </summary>
        public bool SaveMyInfo
        {
            get { return _saveMyInfo; }
            set { _saveMyInfo = value; }
        }
        /// <summary>
        /// 保存登录密码
        /// </summary>
        public bool SaveMyPassword
        {
            get { return _saveMyPassword; }
            set { _saveMyPassword = value; }
        }

        #endregion

        #region 窗口颜色透明度属性 (from user config)
        /// <summary>
        /// The setter swaps the whole object, so code holding the old SkinSetting keeps a detached
        /// instance.
        /// </summary>
        public SkinSetting SkinSetting
        {
            get
            {
                return _skinSetting;
            }
            set 
            {
                _skinSetting = value;
            }
        }

        public ChanelItemSetting ChanelItemSetting
        {
            get
            {
                return _chanelItemSetting;
            }

            set
            {
                _chanelItemSetting = value;
            }
        }

        public MainWindowSetting MainWindowSetting
        {
            get
            {
                return _mainWindowSetting;
            }
        }

        /// <summary>
        /// Created on first read, so Clear, HasProposedProperty and the serializers can call into
        /// it without a null check.
        /// </summary>
        public NotifyWinodwSetting NotifyWinodwSetting
        {
            get
            {
                if (_tipWinodwSetting == null)
                {
                    _tipWinodwSetting = new NotifyWinodwSetting();
                }
                return _tipWinodwSetting;
            }
        }

        public SensorSetting SensorSetting
        {
            get
            {
                if (_sensorSetting == null)
                {
                    _sensorSetting = new SensorSetting();
                }

                return _sensorSetting;
            }
        }

        public ConversationSetting ConversationSetting 
        {
            get 
            {
                if (_conversationSetting == null) 
                {
                    // Unlike the other child settings, this one is built with the owning User.
                    _conversationSetting = new ConversationSetting(_owner);
                }
                return _conversationSetting;
            }
        }

        public SoundSetting SoundSetting 
        {
            get 
            {
                if (_soundSetting == null) 
                {
                    _soundSetting = new SoundSetting();
                }
                return _soundSetting;
            }
        }
        #endregion

        #region Conversation Extension
        [ConfigCategory(ConfigCategory.User)]
        public MoodPhraseCollection MoodPhrases 
        {
            get 
            {
                if (_moodPhrases == null)
                {
                    // Lazily created with the argument 5; Clear and ClearZenmevioUserCfg empty it
                    // instead of replacing it.
                    _moodPhrases = new MoodPhraseCollection(5);
                }
                return _moodPhrases;
            }
        }

        [ConfigCategory(ConfigCategory.User)]
        public string[] AutoReplies 
        {
            get { return _autoReplies; }
            set 
            {
                // Arrays longer than five are rejected; shorter arrays are accepted as they are,
                // and a null value fails on the Length check.
                if (value.Length > 5)
                {
                    throw new Exception("The length of the array should 5!");
                }
                _autoReplies = value;
            }
        }
        #endregion

        #region 以下属性使用PC配置的方式，配合配置优先级策略使用
        /// <summary>
        /// The getter returns the shared NetworkSetting.Instance, so every UserSetting sees the
        /// same network configuration.
        /// </summary>
        public NetworkSetting NetworkSetting { get { return NetworkSetting.Instance; } }

        /// <summary>
        /// 配置版本号
        /// </summary>
        [ConfigCategory(ConfigCategory.User)]
        public int CfgVersion
        {
            // Stored under "CfgVersion", which ClearZenmevioUserCfg removes by the same key; a
            // missing entry reads as 0.
            get { return InnerGetPropertyValue<int>("CfgVersion", 0); }
            internal set { InnerSetPropertyValue<int>("CfgVersion", value); }
        }

        /// <summary>
        /// 客户化配置版本号
        /// </summary>
        [ConfigCategory(ConfigCategory.User)]
        public int CustomerCfgVersion
        {
            // The dictionary key is spelled "CustomCfgVerion"; ClearZenmevioUserCfg removes it
            // under that exact string, so both places must change together.
            get { return InnerGetPropertyValue<int>("CustomCfgVerion", 0); }
            internal set { InnerSetPropertyValue<int>("CustomCfgVerion", value); }
        }

        [ConfigCategory(ConfigCategory.User)]
        public CustomPresenceCollection CustomPresences
        {
            get
            {
                if (_customPresences == null)
                {
                    _customPresences = new CustomPresenceCollection();
                }
                return _customPresences;
            }
        }


        /// <summary>
        /// 短信是否要分条
        /// </summary>
        [ConfigCategory(ConfigCategory.User)]
        public ProposedData<LongSMSSetting> LongSmsSetting
        {
            // When no "LongSMS" entry exists, the getter returns a fresh Enable value; it is not
            // stored until the setter runs.
            get { return InnerGetPropertyValue<ProposedData<LongSMSSetting>>("LongSMS", new ProposedData<LongSMSSetting>(LongSMSSetting.Enable)); }
            set { InnerSetPropertyValue<ProposedData<LongSMSSetting>>("LongSMS", value); }
        }

        /// <summary>
        /// 短信是否要分条（旧配置）
        /// </summary>
        [ConfigCategory(ConfigCategory.User)]
        public LongSMSSetting LongSmsSetting_Old
        {
            // Kept under the separate key "LongSMSSetting"; InitLongSmsSetting_Old falls back to
            // Disable when the stored text is not an enum name.
            get { return InnerGetPropertyValue<LongSMSSetting>("LongSMSSetting", LongSMSSetting.Enable); }
            set { InnerSetPropertyValue<LongSMSSetting>("LongSMSSetting", value); }
        }


        /// <summary>
        /// 用户天气预报城市设置
        /// </summary>
        [ConfigCategory(ConfigCategory.User)]
        public ProposedData<string> WeatherReportSetting
        {
            // Holds the weather city code as text; an empty string means no city is chosen, and
            // ParseCustomConfigV4 only loads its weather entries while it is empty.
            get { return InnerGetPropertyValue<ProposedData<string>>("WeatherReportSetting", (ProposedData<string>)string.Empty); }
            set { InnerSetPropertyValue<ProposedData<string>>("WeatherReportSetting", value); }
        }

        [ConfigCategory(ConfigCategory.User)]
        public ProposedData<string> WeatherRegionSetting
        {
            get { return InnerGetPropertyValue<ProposedData<string>>("weather-region", (ProposedData<string>)string.Empty); }
            set { InnerSetPropertyValue<ProposedData<string>>("weather-region", value); }
        }

        /// <summary>
        /// 是否启用自定义城市的天气
        /// </summary>
        [ConfigCategory(ConfigCategory.User)]
        public ProposedData<int> CustomWeatherSetting
        {
            // Acts as a flag for ToStringV4: any value above 0 sends WeatherReportSetting as
            // "weather-city", otherwise "-1" is sent; for example a setting of 1 with city "123"
            // writes 123.
            get { return InnerGetPropertyValue<ProposedData<int>>("CustomWeatherSetting", (ProposedData<int>)0); }
            set { InnerSetPropertyValue<ProposedData<int>>("CustomWeatherSetting", value); }
        }

        /// <summary>
        /// 是否保存小秘书消息到本地的配置属性
        /// </summary>
        [ConfigCategory(ConfigCategory.User)]
        public ProposedData<int> SaveXenoMessage
        {
            get { return InnerGetPropertyValue<ProposedData<int>>("save-xeno-msg", (ProposedData<int>)0); }
            set { InnerSetPropertyValue<ProposedData<int>>("save-xeno-msg", value); }
        }

        /// <summary>
        /// 停机时是否显示提示消息
        /// </summary>
        [ConfigCategory(ConfigCategory.User)]
        public bool ShowMsgWhenTelStop
        {
            get { return InnerGetPropertyValue<bool>("ShowMsgIfTelStop", false); }
            set { InnerSetPropertyValue<bool>("ShowMsgIfTelStop", value); }
        }

        /// <summary>
        /// 用户直发短信接收设置
        /// </summary>
        [ConfigCategory(ConfigCategory.User)]
        public ProposedData<int> DirectSMSRecSetting
        {
            // ParseConfigsV4 only accepts 0, 1 or 2 from the server for this value; other numbers
            // leave the current value alone.
            get { return InnerGetPropertyValue<ProposedData<int>>("directsms-rec", (ProposedData<int>)0); }
            set { InnerSetPropertyValue<ProposedData<int>>("directsms-rec", value); }
        }

        /// <summary>
        /// 直发短信发送结果提醒设置
        /// </summary>
        [ConfigCategory(ConfigCategory.User)]
        public ProposedData<bool> DirectSMSResult
        {
            get { return InnerGetPropertyValue<ProposedData<bool>>("DirectSMSResult", (ProposedData<bool>)true); }
            set { InnerSetPropertyValue<ProposedData<bool>>("DirectSMSResult", value); }
        }

        /// <summary>
        /// 用户的飞信访问模式设置项
        /// </summary>
        [ConfigCategory(ConfigCategory.User)]
        public ProposedData<SOLDETIASetting> SoldetiaSetting
        {
            // Serialized inside the compressed custom config as element "SOLDETIASetting" and
            // parsed back with Enum.Parse on the enum name.
            get { return InnerGetPropertyValue<ProposedData<SOLDETIASetting>>("SOLDETIASetting", (ProposedData<SOLDETIASetting>)SOLDETIASetting.Unknow); }
            set { InnerSetPropertyValue<ProposedData<SOLDETIASetting>>("SOLDETIASetting", value); }
        }
        #endregion

        #region 保存或加载用户皮肤设置
        /// <summary>
        /// 好友列表窗体是否隐藏标签页
        /// </summary>
        public bool HiddenTab
        {
            get { return _hiddenTab; }
            set { _hiddenTab = value; }
        }
        /// <summary>
        /// 是否隐藏横幅
        /// </summary>
        public bool HiddenBanner
        {
            get { return _hiddenBanner; }
            set { _hiddenBanner = value; }
        }
        /// <summary>
        /// 是否隐藏消息类型
        /// </summary>
        public bool HiddenMsgType
        {
            // Unlike its neighbours, this value goes through the base dictionary under
            // "HiddenMsgType" rather than a field, so base.Clear in Clear removes it.
            get { return InnerGetPropertyValue<bool>("HiddenMsgType"); }
            set { InnerSetPropertyValue<bool>("HiddenMsgType", value); }
        }
        /// <summary>
        /// 窗体背景颜色设置
        /// </summary>
        public string ColorSetting
        {
            get { return _colorSetting; }
            set { _colorSetting = value; }
        }
        /// <summary>
        /// 窗体背景透明度设置
        /// </summary>
        public double OpacitySetting
        {
            get { return _opacitySetting; }
            set { _opacitySetting = value; }
        }
        /// <summary>
        /// 是否自动显示微缩版
        /// </summary>
        public bool MiniPageAutoShow
        {
            get { return miniPageAutoShow; }
            set { miniPageAutoShow = value; }
        }


        /// <summary>
        /// 登录积分提示
        /// </summary>
        public bool LogonScorePop
        {
            get { return logonScorePop; }
            set { logonScorePop = value; }
        }


        /// <summary>
        /// 点击状态窗口红色叉号时缩小到托盘或者关闭时退出程序
        /// </summary>
        public bool MiniMainWndOnClickX
        {
            get { return _miniMainWndOnClickX; }
            set { _miniMainWndOnClickX = value; }
        }

        /// <summary>
        /// 点击主窗口退出按钮是否同时退出飞信
        /// </summary>
        public bool ExitOnClickX
        {
            get { return _exitOnClickX; }
            set { _exitOnClickX = value; }
        }


        /// <summary>
        /// 点击托盘消息窗口叉号时隐藏托盘消息窗口
        /// </summary>
        public bool HideNotifyOnClickX
        {
            get { return _hideNotifyOnClickX; }
            set { _hideNotifyOnClickX = value; }
        }


        /// <summary>
        /// 直发短信签名
        /// </summary>
        public List<string> DirectSMSSign
        {
            get{
                if (_directSMSSign == null)
                {
                    _directSMSSign = new List<string>();
                }
                return _directSMSSign;
            }
            set { _directSMSSign = value; }
        }

        /// <summary>
        /// 新消息提示
        /// </summary>
        [ConfigCategory(ConfigCategory.User)]
        public bool NewMessageNotify
        {
            get { return _newMessageNotify; }
            set { _newMessageNotify = value; }
        }

        /// <summary>
        /// 好友上线通知：0：随系统配置；1：任何好友上线通知；2：指定分组 ；3：指定好友
        /// </summary>
        [ConfigCategory(ConfigCategory.User)]
        public int OnlineNotify
        {
            // Documented as 0 to 3, but the setter stores any integer and LoadLocalUserSysUserCfg
            // does not range-check it.
            get { return _onlineNotify; }
            set { _onlineNotify = value; }
        }

        #endregion

        #region 配置载入函数
        /// <summary>
        /// Each child whose name is one character longer than the prefix has that last character
        /// parsed as a slot index, and its text lands in that slot when the index is 0 to 4. For
        /// example "string3" fills slot 3. Children with other name lengths are ignored.
        /// </summary>
        public void InitAutoReplies(XmlNode xmlNode)
        {
            foreach (XmlNode node in xmlNode.ChildNodes)
            {
                if (node.Name.Length == strPrfix.Length + 1)
                {
                    int index = -1;
                    int.TryParse(node.Name.Substring(strPrfix.Length), out index);
                    if (index > -1 && index < 5)
                        _autoReplies[index] = node.InnerText;
                }
            }
        }

        public void InitLongSmsSetting_Old(XmlNode xmlNode)
        {
            try
            {
                // Enum.Parse throws on text that is not an enum name, and the catch then stores
                // Disable.
                LongSmsSetting_Old = (LongSMSSetting)Enum.Parse(typeof(LongSMSSetting), xmlNode.InnerText);
            }
            catch
            {
                LongSmsSetting_Old = LongSMSSetting.Disable;
            }
        }

        public void InitLongSmsSetting(XmlNode xmlNode)
        {
            try
            {
                // The same parsing as the old setting, but the result is wrapped in ProposedData
                // and stored under "LongSMS".
                LongSmsSetting = new ProposedData<LongSMSSetting>(((LongSMSSetting)Enum.Parse(typeof(LongSMSSetting), xmlNode.InnerText)));
            }
            catch
            {
                LongSmsSetting = new ProposedData<LongSMSSetting>(LongSMSSetting.Disable);
            }
        }

        public void InitDirectSMSResult(XmlNode xmlNode)
        {
            try
            {
                // bool.Parse accepts only "True"/"False" in any case; anything else, such as "1",
                // throws and falls back to true.
                DirectSMSResult = new ProposedData<bool>(bool.Parse(xmlNode.InnerText));
            }
            catch
            {
                DirectSMSResult = new ProposedData<bool>(true);
            }
        }


        internal void InitWeatherRepoctSetting(XmlNode xmlNode)
        {
            try
            {
                // Constructing a string ProposedData from the node text is not expected to throw
                // here, so the catch mainly guards a null InnerText path.
                WeatherReportSetting = new ProposedData<string>(xmlNode.InnerText);
            }
            catch
            {
                WeatherReportSetting = new ProposedData<string>(string.Empty);
            }

        }

        internal void InitCustomWeatherSetting(XmlNode xmlNode)
        {
            int t;
            // TryParse leaves 0 in t when the text is not an integer, so bad input turns the
            // custom weather flag off.
            int.TryParse(xmlNode.InnerText, out t);
            CustomWeatherSetting = new ProposedData<int>(t);
        }
        #endregion


        /// <summary>
        /// This is a fuller reset than ClearZenmevioUserCfg. The base dictionary is cleared too, and
        /// the skin returns to "default" with an empty channel item string.
        /// </summary>
        internal override void Clear()
        {
            // Clearing the base dictionary drops every dictionary-backed property, including
            // SetPwdQuestion, the version numbers and HiddenMsgType, before the fields and child
            // settings below are reset.
            base.Clear();

            //以下成员用于保存用户个人的皮肤设置
            _hiddenBanner = false;
            _hiddenMsgType = false;
            _hiddenTab = false;
            ColorSetting = string.Empty;
            OpacitySetting = 1;
            SensorSetting.Clear();
            NotifyWinodwSetting.Clear();
            MoodPhrases.Clear();
            // The skin name and channel string are replaced with fresh ProposedData values, so
            // they count as new proposals rather than server-confirmed values.
            SkinSetting.CurrentSkinName = new ProposedData<string>("default");
            ChanelItemSetting.ChanelItemSettingString = new ProposedData<string>("");
            // A fresh five-slot array, so the AutoReplies and GetAutoReplies length assumptions
            // still hold after a clear.
            _autoReplies = new string[5];
            CustomPresences.Clear();
            //天气预报属性复位
            WeatherReportSetting = new ProposedData<string>(string.Empty);
            WeatherRegionSetting = new ProposedData<string>(string.Empty);
            CustomWeatherSetting = new ProposedData<int>(0);
            DirectSMSResult = new ProposedData<bool>(true);
            SaveXenoMessage = new ProposedData<int>(0);

        }

        #region 用户配置文件分解
        /// <summary>
        /// 清除窗口配置
        /// </summary>
        public void ClearWndUserCfg()
        {
            // Clears only window placement data held by the conversation and main window settings;
            // user preferences stay.
            this.ConversationSetting.ClearWndCfg();
            this.MainWindowSetting.ClearWndCfg();
        }

        /// <summary>
        /// 清除IMPS服务端用户配置
        /// </summary>
        public void ClearZenmevioUserCfg()
        {
            // The keys are removed rather than set to defaults, so the getters fall back to their
            // defaults (0 for both versions) on the next read.
            TryRemove("CustomCfgVerion");
            TryRemove("CfgVersion");
            TryRemove("ColorSetting");
            TryRemove("OpacitySetting");

            //以下成员用于保存用户个人的皮肤设置

            _colorSetting = string.Empty;
            _opacitySetting =1;

            // Only the user-configuration parts of these child settings are cleared here;
            // ClearWndUserCfg handles their window parts.
            ConversationSetting.ClearUserCfg();
            MainWindowSetting.ClearUserCfg();
            MoodPhrases.Clear();
            _autoReplies = new string[5];
            CustomPresences.Clear();
            SensorSetting.Clear();
            NotifyWinodwSetting.Clear();

            SkinSetting.ClearUserCfg();

            // Called last so the flags, notification settings, DirectSMSSign, opacity and weather
            // proposals it resets take the values it defines.
            ResetUserSetting();
        }
        #endregion

        #region 用户配置文件的序列化
        public override string ToString()
        {
            // The string form of a UserSetting is the V4 server payload, including its
            // empty-string result when the compressed part is too large.
            return ToStringV4();
        }
        /// <summary>
        /// 生成用户配置
        /// </summary>
        /// <returns></returns>
        public string ToStringV4()
        {
            // Builds the server payload: an optional configs block followed by the custom-config
            // element holding the compressed settings.
            StringBuilder sb = new StringBuilder();
            //总配置
            if (CustomWeatherSetting.HasProposedValue ||
                WeatherReportSetting.HasProposedValue ||
                DirectSMSRecSetting.HasProposedValue ||
                WeatherRegionSetting.HasProposedValue)
            {
                // The configs block is written only when at least one of the four server-side
                // values carries a proposed value; otherwise the payload starts directly with
                // custom-config.
                sb.Append("<configs>");
                //用户定参数
                sb.AppendFormat("<config name=\"{0}\">{1}</config>",
                    "weather-city",
                    this.CustomWeatherSetting > 0 ? (string)this.WeatherReportSetting : "-1");
                sb.AppendFormat("<config name=\"{0}\">{1}</config>",
                    "directsms-rec",
                    this.DirectSMSRecSetting);
                sb.AppendFormat("<config name=\"{0}\">{1}</config>",
                        "weather-region",
                        this.WeatherRegionSetting);
                sb.Append("</configs>");
            }
            //客户化配置
            sb.Append(string.Format("<{0} version=\"{1}\" type=\"{2}\">", "custom-config", CustomerCfgVersion, "PC"));
            // Compressed once and reused, both for the payload and for the size check below.
            string cfgcompress = GetCompressedCfgString();
            sb.Append(cfgcompress);
            sb.Append(string.Format("</{0}>", "custom-config"));
            // A compressed body over 4096 ASCII bytes is not sent; the settings are saved to the
            // local user config instead and an empty string is returned. For example 5000 bytes of
            // compressed text gives "".
            if (Encoding.ASCII.GetBytes(cfgcompress).Length > 4096)
            {
                this._owner.Configuration.SaveUserCfg();
                return string.Empty;
            }
            return sb.ToString();
        }
        
        /// <summary>
        /// Builds the local-file form: the same configs and custom-config parts as ToStringV4 but
        /// with the configs block always present and no size limit, plus a local-config element for
        /// client-only settings.
        /// </summary>
        internal string LocalToString()
        {
            StringBuilder sb = new StringBuilder();

            //总配置
            sb.Append("<configs>");
            //用户定参数
            sb.AppendFormat("<config name=\"{0}\">{1}</config>",
                "weather-city",
                this.CustomWeatherSetting > 0 ? (string)this.WeatherReportSetting : "-1");
            // Unlike ToStringV4, these entries are written whether or not any proposed value
            // exists.
            sb.AppendFormat("<config name=\"{0}\">{1}</config>",
                "directsms-rec",
                this.DirectSMSRecSetting);
            sb.AppendFormat("<config name=\"{0}\">{1}</config>",
                "weather-region",
                this.WeatherRegionSetting);
            sb.Append("</configs>");
            //(配置2）客户化配置
            sb.Append(string.Format("<{0} version=\"{1}\" type=\"{2}\">", "custom-config", CustomerCfgVersion, "PC"));
            string custom = GetCompressedCfgString();
            sb.Append(custom);
            sb.Append(string.Format("</{0}>", "custom-config"));
            // Skin and window-chrome values collected here are handed to
            // MainWindowSetting.ToLocalUserCfg, which decides where they go in its own output.
            StringBuilder sbInUserSetting = new StringBuilder();
            //添加部分用户个人配置xml
            sbInUserSetting.Append(string.Format("<{0}>{1}</{0}>", "HiddenBanner", HiddenBanner.ToString()));
            sbInUserSetting.Append(string.Format("<{0}>{1}</{0}>", "HiddenMsgType", HiddenMsgType.ToString()));
            sbInUserSetting.Append(string.Format("<{0}>{1}</{0}>", "HiddenTab", HiddenTab.ToString()));
            sbInUserSetting.Append(string.Format("<{0}>{1}</{0}>", "MiniMainWndOnClickX", MiniMainWndOnClickX.ToString()));
            sbInUserSetting.Append(string.Format("<{0}>{1}</{0}>", "ExitOnClickX", ExitOnClickX.ToString()));
            sbInUserSetting.Append(string.Format("<{0}>{1}</{0}>", "ColorSetting", ColorSetting));
            sbInUserSetting.Append(string.Format("<{0}>{1}</{0}>", "OpacitySetting", OpacitySetting.ToString()));
            sbInUserSetting.Append(string.Format("<{0}>{1}</{0}>", "SkinName", SkinSetting.CurrentSkinName.Value));
            // This UserSystemSetting block is what LoadLocalUserSysUserCfg reads back, so element
            // names here and in that switch must match.
            StringBuilder userSetting = new StringBuilder();
            userSetting.Append("<UserSystemSetting>");
            userSetting.Append(string.Format("<{0}>{1}</{0}>", "minipage-autoshow", MiniPageAutoShow));
            userSetting.Append(string.Format("<{0}>{1}</{0}>", "LogonScorePop", LogonScorePop.ToString()));
            userSetting.Append(ChanelItemSetting.ToLocalUserCfg());
            userSetting.Append(string.Format("<{0}>{1}</{0}>", "NewMessageNotify", NewMessageNotify.ToString()));
            userSetting.Append(string.Format("<{0}>{1}</{0}>", "OnlineNotify", OnlineNotify.ToString()));
            userSetting.Append(string.Format("<{0}>{1}</{0}>", "DirectSMSSign", GetDirectSMSSign()));
            // Written as "1"/"0"; the loader treats any text other than "0" as true.
            userSetting.Append(string.Format("<{0}>{1}</{0}>", "set-pwd-question", SetPwdQuestion ? "1" : "0"));
            userSetting.Append(string.Format("</{0}>", "UserSystemSetting"));
            // This reads the _conversationSetting field directly rather than the lazily creating
            // ConversationSetting property.
            sb.Append(string.Format("<{0}>{1}</{0}>", "local-config", _conversationSetting.ToLocalUserCfgV4()
                + _mainWindowSetting.ToLocalUserCfg(sbInUserSetting) + userSetting.ToString()));
            return sb.ToString();
        }

        /// <summary>
        /// Reads the children of a UserSystemSetting element by name and ignores unknown names. A
        /// value that fails to parse falls back to the same default the field starts with: true for
        /// the bool flags and 0 for OnlineNotify.
        /// </summary>
        public void LoadLocalUserSysUserCfg(XmlNode node)
        {
            foreach (XmlNode n in node.ChildNodes)
            {
                switch (n.Name)
                {
                    case "minipage-autoshow":
                        try
                        {
                            MiniPageAutoShow = bool.Parse(n.InnerText);
                        }
                        catch
                        {
                            MiniPageAutoShow = true;
                        }
                        break;
                    case "LogonScorePop":
                        try
                        {
                            LogonScorePop = bool.Parse(n.InnerText);
                        }
                        catch
                        {
                            LogonScorePop = true;
                        }
                        break;
                    case "ChanelItemSetting":
                        // The channel string is taken as raw text and wrapped as a new
                        // ProposedData value.
                        ChanelItemSetting.ChanelItemSettingString = new ProposedData<string>(n.InnerText);
                        break;
                    case "NewMessageNotify":
                        try
                        {
                            NewMessageNotify = bool.Parse(n.InnerText);
                        }
                        catch
                        {
                            NewMessageNotify = true;
                        }
                        break;
                    case "OnlineNotify":
                        try
                        {
                            OnlineNotify = int.Parse(n.InnerText);
                        }
                        catch
                        {
                            OnlineNotify = 0;
                        }
                        break;
                    case "DirectSMSSign":
                        loadDirectSMSSign(n);
                        break;
                    case "set-pwd-question":
                        // Any text other than "0", including an empty string, sets the flag.
                        SetPwdQuestion = new ProposedData<bool>(n.InnerText != "0");
                        break;
                }
            }
        }

        /// <summary>
        /// 获取直发短信签名
        /// </summary>
        /// <returns></returns>
        private string GetDirectSMSSign()
        {
            // Each signature is encoded with StringHelper.EncodString and wrapped in its own sign
            // element; an empty list gives an empty string.
            StringBuilder sb = new StringBuilder();
            if (DirectSMSSign.Count > 0)
            {
                foreach (string n in DirectSMSSign)
                {
                    sb.Append(string.Format("<{0}>{1}</{0}>", "sign", StringHelper.EncodString(n)));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 加载直发短信签名
        /// </summary>
        /// <param name="node"></param>
        public void loadDirectSMSSign(XmlNode node)
        {
            // Every child node is decoded whatever its name, so this expects the sign elements
            // GetDirectSMSSign writes.
            try
            {
                // The list is cleared first so loading replaces rather than appends to the current
                // signatures.
                DirectSMSSign.Clear();
                foreach (XmlNode n in node)
                {
                    DirectSMSSign.Add(StringHelper.DecodString(n.InnerText));
                }
            }
            catch (Exception e)
            {
                // If any entry fails to decode, the exception is logged and the list is emptied,
                // so a partly loaded list is never kept.
                ClientLogger.WriteException(e);
                DirectSMSSign.Clear();
            }
        }

        


        /// <summary>
        /// Concatenates the XML of the child settings and the scalar custom settings, then
        /// gzip-compresses the result. ParseCustomConfigV4 reverses this and dispatches on the
        /// element names written here.
        /// </summary>
        private string GetCompressedCfgString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ConversationSetting.ToString());
            sb.Append(MoodPhrases.ToString());
            GetAutoReplies(sb);
            sb.Append(string.Format("<{0}>{1}</{0}>", "LongSMS", LongSmsSetting));
            sb.Append(string.Format("<{0}>{1}</{0}>", "ShowMsgIfTelStop", ShowMsgWhenTelStop));
            sb.Append(string.Format("<{0}>{1}</{0}>", "CustomWeatherSetting", CustomWeatherSetting));
            sb.Append(string.Format("<{0}>{1}</{0}>", "DirectSMSResult", DirectSMSResult));
            sb.Append(CustomPresences.ToString());
            sb.Append(MainWindowSetting.ToString());        //主聊天窗口
            sb.Append(SensorSetting.ToString());
            sb.Append(SoundSetting.ToString());
            sb.Append(NotifyWinodwSetting.ToString());
            sb.Append(string.Format("<{0}>{1}</{0}>", "SOLDETIASetting", SoldetiaSetting.ToString()));
            // The compressed text is what ToStringV4 measures against its 4096-byte limit.
            return GZipHelper.CompressString(sb.ToString());
        }
        /// <summary>
        /// 窗口配置文件
        /// </summary>
        /// <returns></returns>
        public string ToWndUserXml()
        {
            // Gathers only window-related XML from the conversation, main window, network and
            // sound settings; this is separate from the compressed user configuration.
            StringBuilder sb = new StringBuilder();
            sb.Append(ConversationSetting.ToWndXml());
            sb.Append(MainWindowSetting.ToWndXml());
            sb.Append(NetworkSetting.ToWndXml());
            sb.Append(SoundSetting.ToWndXml());
            return sb.ToString();
        }
        /// <summary>
        /// Writes each non-empty slot as "string{i}" with its text in CDATA; for example a reply in
        /// slot 2 becomes string2, which InitAutoReplies maps back to slot 2.
        /// </summary>
        private void GetAutoReplies(StringBuilder sb)
        {
            sb.Append("<AutoReplies>");
            for (int i = 0; i < _autoReplies.Length; i++)
            {
                if (_autoReplies[i] != null && _autoReplies[i].Length > 0)
                {
                    sb.Append(string.Format("<{0}{1}><![CDATA[{2}]]></{0}{1}>",strPrfix, i.ToString(), _autoReplies[i]));
                }
            }
            sb.Append("</AutoReplies>");
        }
        #endregion

        /// <summary>
        /// Maps true to 1 and false to 0; used to fill the numeric save-message attribute.
        /// </summary>
        public static int Boolean2Int(bool bValue)
        {
            if (bValue)
                return 1;
            else
                return 0;
        }
        /// <summary>
        /// Only 1 maps to true; 0 and every other number, such as 2 or -1, map to false.
        /// </summary>
        public static bool Int2Boolean(int iValue)
        {
            bool a = false;
            switch (iValue)
            {
                case 0:
                    a = false;
                    break;
                case 1:
                    a = true;
                    break;
                default:
                    a = false;
                    break;
            }
            return a;
        }
        public static bool String2Boolean(string sValue)
        {
            try
            {
                // Text that is not an integer makes int.Parse throw and yields false, so "1" is
                // true while "true" is false.
                return UserSetting.Int2Boolean(int.Parse(sValue));
            }
            catch
            {
                return false;
            }
        }

        internal override void CommitProposedProperties(AsyncBizOperation op)
        {
            // Always throws, so this base-class commit path cannot be used for this type.
            throw new Exception("放弃使用转到V4");
        }

        /// <summary>
        /// Saves the window and user configuration files as a side effect before checking for
        /// changes, so every call writes both files even when nothing changed.
        /// </summary>
        public override bool HasProposedProperty()
        {
            //保存窗口配置和用户配置
            _owner.Configuration.SaveWndUserCfg();
            // The base dictionary is checked first, and the chain short-circuits on the first
            // child that reports a pending change.
            _owner.Configuration.SaveUserCfg();
            return base.HasProposedProperty()
                || MainWindowSetting.HasProposedProperty()
                || ConversationSetting.HasProposedProperty()
                || SensorSetting.HasProposedProperty()
                || NotifyWinodwSetting.HasProposedProperty()
                || CustomPresences.Modified
                || this.MoodPhrases.HasProposedValue
                || this.LongSmsSetting.HasProposedValue 
                || this.WeatherReportSetting.HasProposedValue
                || this.WeatherRegionSetting.HasProposedValue
                || this.CustomWeatherSetting.HasProposedValue
                || this.SaveXenoMessage.HasProposedValue
                || this.SoldetiaSetting.HasProposedValue
                || this.DirectSMSResult.HasProposedValue;
        }

        /// <summary>
        /// Drops pending proposals from the mood phrases and the listed ProposedData settings.
        /// </summary>
        internal void RemoveAllProposedValue()
        {
            MoodPhrases.RemoveProposedValue();
            this.LongSmsSetting.RemoveProposedValue();
            this.WeatherReportSetting.RemoveProposedValue();
            this.WeatherRegionSetting.RemoveProposedValue();
            this.CustomWeatherSetting.RemoveProposedValue();
            this.DirectSMSResult.RemoveProposedValue();
            this.SaveXenoMessage.RemoveProposedValue();
        }

        /// <summary>
        /// Resets pending proposals in the child settings and the base dictionary; the ProposedData
        /// values cleared by RemoveAllProposedValue are left alone.
        /// </summary>
        internal void ResetAllProposedValue()
        {
            MainWindowSetting.ResetProposedProperties();
            ConversationSetting.ResetProposedProperties();
            SensorSetting.ResetProposedProperties();
            NotifyWinodwSetting.ResetProposedProperties();
            InnerResetProposedProperties();
        }

        /// <summary>
        /// On an OK response, the response body is parsed and the results/config node is updated
        /// with the local save-message choice before the whole results node is loaded as user
        /// settings and saved. Parse errors, such as a missing results node, are swallowed. A
        /// non-OK response goes to ErrorHelper.
        /// </summary>
        internal void SetPersonalInfo_FinalResponseReceived(object sender, SipResponseReceivedEventArgs e)
        {
            if (e.Response.IsOK)
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    string xmlOld = ((SipcMessage)e.Response.Message).Body;
                    xmlDoc.LoadXml(xmlOld);
                    XmlNode xnConfigs = xmlDoc.SelectSingleNode("results");
                    XmlNode configNode = xnConfigs.SelectSingleNode("config");
                    // The save-message attribute is overwritten with the local ConversationSetting
                    // value, converted to 1 or 0, so the loaded configuration keeps the client's
                    // choice rather than the server's.
                    configNode.Attributes["save-message"].Value = Boolean2Int(ConversationSetting.SaveMessages).ToString();
                    _owner.Configuration.LoadUserSetting(xnConfigs);
                    _owner.Configuration.SaveUserCfg();
                }
                catch
                {
                }
            }
            else
            {
                ErrorHelper.HandleReceivedErrorResponse(e.Response);
            }
        }

        /// <summary>
        /// Reads the name/value config elements of the server configs block; missing input or an
        /// empty list leaves all settings unchanged.
        /// </summary>
        internal void ParseConfigsV4(XmlNode configsNode)
        {
            if (configsNode == null) { return; }
            XmlNodeList nl = configsNode.SelectNodes("config");
            if (nl == null || nl.Count == 0) { return; }
            foreach (XmlNode n in nl)
            {
                string key = XmlHelper.ReadXmlAttributeString(n,"name");
                // For "weather-city", a positive number is a chosen city, zero or a negative
                // number means no chosen city, and other non-empty text falls back to "10". For
                // example ToStringV4 sends "-1" when CustomWeatherSetting is 0, which lands in the
                // middle branch.
                if (key == "weather-city")
                {
                    int result;
                    bool isOK = int.TryParse(n.InnerText, out result);
                    if (isOK)
                    {
                        // A positive city code is stored with the custom flag set to 1, mirroring
                        // how ToStringV4 writes it.
                        if (result > 0)
                        {
                            //PC版本保存外面的
                            WeatherReportSetting = new ProposedData<string>(result.ToString());
                            CustomWeatherSetting = new ProposedData<int>(1);
                        }
                        else
                        {
                            // With no chosen city, the city code comes from the user's own region
                            // via UserRegionInfo and is set as a proposed value.
                            UserRegionInfo region = new UserRegionInfo(_owner.PersonalInfo.UserRegion.Value);
                            WeatherReportSetting = new ProposedData<string>();
                            WeatherReportSetting.ProposedValue = region.CityCode;
                            // The region setting is filled from the user's region only when empty;
                            // a later weather-region element in the same list still overrides it.
                            if (string.IsNullOrEmpty(this.WeatherRegionSetting))
                            {
                                WeatherRegionSetting = new ProposedData<string>();
                                WeatherRegionSetting.ProposedValue = _owner.PersonalInfo.UserRegion.Value;
                            }
                            // Lite users get the custom flag 1 here and other users 0.
                            CustomWeatherSetting = new ProposedData<int>(_owner.IsLiteUser?1:0);
                            // && binds tighter than ||, so "10" is used either for a lite user
                            // outside "CN" or whenever the derived city code is empty, for any
                            // user.
                            if (region.UserNationalityCode != "CN" && _owner.IsLiteUser && CustomWeatherSetting == 1 || string.IsNullOrEmpty(this.WeatherReportSetting))
                            {
                                WeatherReportSetting.ProposedValue = "10";
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(n.InnerText))
                    {
                        // Non-numeric, non-empty text is replaced by "10" with the custom flag on;
                        // empty text changes nothing.
                        WeatherReportSetting = new ProposedData<string>("10");
                        CustomWeatherSetting = new ProposedData<int>(1);
                    }
                }
                else if (key == "directsms-rec")
                {
                    //直发短信收件箱
                    int rec;
                    // TryParse leaves 0 on bad text, so unparseable text is stored as 0, while
                    // numbers outside 0 to 2 are ignored.
                    int.TryParse(n.InnerText, out rec);
                    if (rec >= 0 && rec < 3)
                    {
                        DirectSMSRecSetting.ProposedValue = rec;
                    }
                }
                else if (key == "weather-region")
                {
                    // An empty region element never clears an existing region.
                    if (!string.IsNullOrEmpty(n.InnerText))
                    {
                        WeatherRegionSetting = new ProposedData<string>(n.InnerText);
                    }
                }
            }
        }

        
        /// <summary>
        /// Decompresses the custom-config element in place and loads each child into the matching
        /// setting by element name; unknown names are skipped.
        /// </summary>
        internal void ParseCustomConfigV4(XmlNode CusCfgNode)
        {
            if (CusCfgNode == null) { return; }
            // The node's compressed text is replaced by the decompressed XML, so after this call
            // the node holds plain child elements and its original text is gone.
            CusCfgNode.InnerXml = GZipHelper.DecompressString(CusCfgNode.InnerText);
            if (CusCfgNode.Attributes["version"] != null)
            {
                int version = 0; ;
                int.TryParse(CusCfgNode.Attributes["version"].Value, out version);
                // The version is adopted only when the decompressed content is non-blank, so an
                // empty custom config leaves CustomerCfgVersion unchanged.
                if (CusCfgNode.InnerText.Trim().Length > 0)
                {
                    CustomerCfgVersion = version;
                }
            }
            foreach (XmlNode node in CusCfgNode.ChildNodes)
            {
                switch (node.Name)
                {
                    case "MainWindowSetting":
                        MainWindowSetting.LoadXml(node);
                        break;
                    case "ConversationSetting":
                        ConversationSetting.LoadXml(node);
                        break;
                    case "SensorSetting":
                        SensorSetting.LoadXml(node);
                        break;
                    // TryParse leaves 0 when the text is not a number.
                    case "save-xeno-msg":
                        int txn = 0;
                        int.TryParse(node.InnerText, out txn);
                        this.SaveXenoMessage = new ProposedData<int>(txn);
                        break;
                    case "ShowMsgIfTelStop":
                        // The true initializer does not survive a failed parse, because TryParse
                        // sets the out value to false, so unparseable text gives false.
                        bool show = true;
                        bool.TryParse(node.InnerText, out show);
                        this.ShowMsgWhenTelStop = show;
                        break;
                    case "MoodPhrases":
                        MoodPhrases.LoadXml(node);
                        break;
                    case "AutoReplies":
                        InitAutoReplies(node);
                        break;
                    case "LongSMS":
                        InitLongSmsSetting(node);
                        break;
                    case "WeatherReportSetting":
                        // A city code already present, for example one set by ParseConfigsV4
                        // before this call, is kept, and the stored one here is ignored.
                        if (string.IsNullOrEmpty(WeatherReportSetting.Value))
                        {
                            InitWeatherRepoctSetting(node);
                        }
                        break;
                    case "CustomWeatherSetting":
                        // Guarded by the city code rather than by its own value, so both weather
                        // entries are loaded from here only while no city is set.
                        if (string.IsNullOrEmpty(WeatherReportSetting.Value))
                        {
                            InitCustomWeatherSetting(node);
                        }
                        break;
                    case "CustomerPresences":
                        CustomPresences.LoadXml(node);
                        break;
                    case "DirectSMSResult":
                        InitDirectSMSResult(node);
                        break;
                    case "SOLDETIASetting":
                        try
                        {
                            string ds = node.InnerText;
                            // Enum.Parse throws on an unknown name, which the catch turns into
                            // Unknow.
                            this.SoldetiaSetting = new ProposedData<SOLDETIASetting>((SOLDETIASetting)Enum.Parse(typeof(SOLDETIASetting), ds));
                        }
                        catch
                        {
                            this.SoldetiaSetting = new ProposedData<SOLDETIASetting>(SOLDETIASetting.Unknow);
                        }
                        break;
                    default:
                        break;

                }
            }
        }
    }
}
