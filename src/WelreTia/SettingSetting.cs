/*
 * Holds three groups of client settings. SoundSetting and NotifyWinodwSetting keep switch and path
 * values as ProposedData entries in their inherited PropertyDictionary, load them from XML child
 * nodes with TryParse, and write them back as XML strings. Text that does not parse becomes false
 * or 0. SoundSetting uses the window-config path, LoadWndXml and ToWndXml, and leaves out sound
 * paths equal to the bundled files; NotifyWinodwSetting uses LoadXml and ToString instead.
 * SvcNoSetting reads numeric service numbers from a SystemSetting and writes them as a service-no
 * fragment. IUserConfig members a class does not use are left empty.
 */
using System;
using System.Linq;
using System.Text;
using Zenmevio.Client.Resource;
using System.IO;
using System.Xml;
using Zenmevio.Utils;

namespace WelreTia
{
    public class SoundSetting : PropertyDictionary, IUserConfig
    {
        private const string _defaultOnlineWaveFileName = "online.wav";
        private const string _defaultSysWaveFileName = "sys.wav";
        private const string _defaultNewMsgFileName = "newmessage.wav";
        private const string _defaultLudgeFileName = "ludge.wav";
        private const string _initSoundsDir = "Sounds";

        /// <summary>
        /// Each path is computed once at type initialisation from StartupPath and the Sounds
        /// folder. For example, a startup path of C:\App gives C:\App\Sounds\online.wav. These
        /// paths serve both as getter defaults and as the values ToWndXml compares against.
        /// </summary>
        private static string _onlineWavePath = Path.Combine(Path.Combine(ZenmevioPathInfo.StartupPath, _initSoundsDir), _defaultOnlineWaveFileName);
        private static string _sysWavePath = Path.Combine(Path.Combine(ZenmevioPathInfo.StartupPath, _initSoundsDir), _defaultSysWaveFileName);
        private static string _newMsgWavePath = Path.Combine(Path.Combine(ZenmevioPathInfo.StartupPath, _initSoundsDir), _defaultNewMsgFileName);
        private static string _ludgeWavePath = Path.Combine(Path.Combine(ZenmevioPathInfo.StartupPath, _initSoundsDir), _defaultLudgeFileName);

        internal SoundSetting() : base () { }


        /// <summary>
        /// 桌面通知声音开关
        /// </summary>
        [ConfigCategory(ConfigCategory.LocalWindowsAccount)]
        public ProposedData<bool> SoundEnabled
        {
            get { return new ProposedData<bool>(true); }
            internal set { InnerSetPropertyValue("SoundEnabled", value); }
        }

        /// <summary>
        /// 上线通知音
        /// </summary>
        [ConfigCategory(ConfigCategory.LocalWindowsAccount)]
        public ProposedData<bool> OnlineEnabled
        {
            get 
            {                
                // The second argument is the value used when no OnlineEnabled entry exists, so
                // this switch reads as on by default.
                return InnerGetPropertyValue("OnlineEnabled", new ProposedData<bool>(true)); 
            }

            internal set 
            { 
                InnerSetPropertyValue("OnlineEnabled", value); 
            }

        }

        /// <summary>
        /// 收到消息
        /// </summary>
        [ConfigCategory(ConfigCategory.LocalWindowsAccount)]
        public ProposedData<bool> MsgEnabled
        {
            get { return InnerGetPropertyValue("MsgEnabled", new ProposedData<bool>(true)); }
            internal set { InnerSetPropertyValue("MsgEnabled", value); }
        }

        /// <summary>
        /// 系统提示音
        /// </summary>
        [ConfigCategory(ConfigCategory.LocalWindowsAccount)]
        public ProposedData<bool> SysEnabled
        {
            get { return InnerGetPropertyValue("SysEnabled", new ProposedData<bool>(true)); }
            internal set { InnerSetPropertyValue("SysEnabled", value); }
        }

        /// <summary>
        /// 收到生气
        /// </summary>
        [ConfigCategory(ConfigCategory.LocalWindowsAccount)]
        public ProposedData<bool> NudgeEnabled
        {
            // The property is named NudgeEnabled, but the stored key is LudgeEnabled. LoadWndXml
            // matches that same name and ToWndXml writes it, so all three must stay in step.
            get { return InnerGetPropertyValue("LudgeEnabled", new ProposedData<bool>(true)); }
            internal set { InnerSetPropertyValue("LudgeEnabled", value); }
        }

        /// <summary>
        /// 联系人上线自定义音 
        /// </summary>
        [ConfigCategory(ConfigCategory.LocalWindowsAccount)]
        public ProposedData<string> OnlineNotify
        {
            // The default argument is built before the call, so File.Exists runs on every read.
            // The default is the bundled path only if that file exists at that moment; otherwise
            // it is an empty string.
            get 
            {
                //默认有上线音则标记
                return InnerGetPropertyValue("SoundOnlineNotify", new ProposedData<String>(File.Exists(_onlineWavePath) ? _onlineWavePath : string.Empty)); 
            }
            internal set { InnerSetPropertyValue("SoundOnlineNotify", value); }
        }

        /// <summary>
        /// 收到消息自定义语音
        /// </summary>
        [ConfigCategory(ConfigCategory.LocalWindowsAccount)]
        public ProposedData<string> MsgNotify
        {
            get { return InnerGetPropertyValue("SoundMsgNotify", new ProposedData<String>(File.Exists(_newMsgWavePath) ? _newMsgWavePath : string.Empty)); }
            internal set { InnerSetPropertyValue("SoundMsgNotify", value); }
        }

        /// <summary>
        /// 系统提示自定义音
        /// </summary>
        [ConfigCategory(ConfigCategory.LocalWindowsAccount)]
        public ProposedData<string> SysNotify
        {
            get { return InnerGetPropertyValue("SoundSysNotify", new ProposedData<String>(File.Exists(_sysWavePath) ? _sysWavePath : string.Empty)); }
            internal set { InnerSetPropertyValue("SoundSysNotify", value); }
        }

        /// <summary>
        /// 收到生气自定义声
        /// </summary>
        [ConfigCategory(ConfigCategory.LocalWindowsAccount)]
        public ProposedData<string> NudgeNotify
        {
            get 
            {
                // The key is SoundLudgeNotify, the same element name ToWndXml emits and LoadWndXml
                // stores through its default branch.
                return InnerGetPropertyValue("SoundLudgeNotify", new ProposedData<String>(File.Exists(_ludgeWavePath) ? _ludgeWavePath : string.Empty));
            }
            internal set { InnerSetPropertyValue("SoundLudgeNotify", value); }
        }


        /// <summary>
        /// Left empty because SoundSetting's data comes in through LoadWndXml.
        /// </summary>
        public void LoadXml(XmlNode xmlNode)
        {
        }

        /// <summary>
        /// Each child element is stored under its own element name. Any name outside the five
        /// switches, including unknown ones, is kept as a string entry by the default branch.
        /// </summary>
        public void LoadWndXml(XmlNode xmlNode)
        {
            bool enabled;

            foreach (XmlNode node in xmlNode.ChildNodes)
            {
                //直接加到DICTIONARY里
                //属性
                //声音是否可用、开启声音前是否确认、上线提示是否能用、是否获到消息是否能用、系统提示音是否能用
                switch (node.Name)
                {
                    case "SoundEnabled":
                    case "OnlineEnabled":
                    case "MsgEnabled":
                    case "SysEnabled":
                    case "LudgeEnabled":
                        enabled = false;

                        // TryParse leaves enabled false when the text does not parse. For example,
                        // "yes" gives false, while "True" and "true" both give true.
                        Boolean.TryParse(node.InnerText, out enabled);
                        InnerSetPropertyValue(node.Name, new ProposedData<bool>(enabled));
                        break;
                    //声音路径
                    //上线提示音路径、是否获到消息提示音路径、系统提示音路径
                    default:
                        // InnerText resolves entity escapes, so the stored path is the plain
                        // text of the node.
                        InnerSetPropertyValue(node.Name, new ProposedData<string>(node.InnerText));
                        break;

                }
            }
        }

        /// <summary>
        /// Returns empty; SoundSetting's values are written only by ToWndXml.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }

        public string ToWndXml()
        {

            // Switch elements are always written. Each path element is written only when its value
            // differs from the bundled path, so a kept default produces no element and the getter
            // default applies again on reload. For example, OnlineNotify equal to _onlineWavePath
            // writes nothing. An empty string, which results when the bundled file is absent,
            // differs from that path and is written as an empty element.
            string res = "<SoundSetting>";
            //声音开关配置
            //属性
            //声音是否可用、开启声音前是否确认、上线提示是否能用、是否获到消息是否能用、系统提示音是否能用
            res += String.Format("<SoundEnabled>{0}</SoundEnabled>", SoundEnabled.ToString());
            res += String.Format("<OnlineEnabled>{0}</OnlineEnabled>", OnlineEnabled.ToString());
            res += String.Format("<MsgEnabled>{0}</MsgEnabled>", MsgEnabled.ToString());
            res += String.Format("<SysEnabled>{0}</SysEnabled>", SysEnabled.ToString());
            res += String.Format("<LudgeEnabled>{0}</LudgeEnabled>", NudgeEnabled.ToString());

            //上线提示声音修改，文件和路径修改
            if (!object.Equals(OnlineNotify.Value, _onlineWavePath))
            {
                res += String.Format("<SoundOnlineNotify>{0}</SoundOnlineNotify>", StringHelper.EncodString(OnlineNotify.ToString()));
            }
            //是否有新信息，修改声音路径
            if (!object.Equals(MsgNotify.Value, _newMsgWavePath))
            {
                res += String.Format("<SoundMsgNotify>{0}</SoundMsgNotify>", StringHelper.EncodString(MsgNotify.ToString()));
            }
            //系统提示音，修改声音路径
            if (!object.Equals(SysNotify.Value, _sysWavePath))
            {
                res += String.Format("<SoundSysNotify>{0}</SoundSysNotify>", StringHelper.EncodString(SysNotify.ToString()));
            }

            //收到生气声音配置，修改声音路径
            if (!object.Equals(NudgeNotify.Value, _ludgeWavePath))
            {
                res += String.Format("<SoundLudgeNotify>{0}</SoundLudgeNotify>", StringHelper.EncodString(NudgeNotify.ToString()));
            }

            res += "</SoundSetting>";

            return res;
        }



        /// <summary>
        /// Exposes the inherited InnerResetProposedProperties publicly; NotifyWinodwSetting's
        /// counterpart is internal.
        /// </summary>
        public void ResetProposedProperties()
        {
            this.InnerResetProposedProperties();
        }

        /// <summary>
        /// Matches the root element name that ToWndXml writes.
        /// </summary>
        public string RootNode
        {
            get { return "SoundSetting"; }
        }

        public void LoadLocalUserCfg(XmlNode node)
        {
        }



        public string ToLocalUserCfg()
        {
            return string.Empty;
        }

        public void ClearUserCfg()
        {

        }

        public void ClearLocalUserCfg()
        {
        }

        public void ClearWndCfg()
        {
            
        }
    }

    /// <summary>
    /// A read-only view over long-valued keys of a SystemSetting. Nothing is stored locally, so
    /// each read goes back to the SystemSetting.
    /// </summary>
    public class SvcNoSetting
    {
        private SystemSetting _systemSetting;

        internal SvcNoSetting(SystemSetting systemSetting)
        {
            _systemSetting = systemSetting;
        }

        /// <summary>
        /// 普通短信特服号
        /// </summary>
        [ConfigCategory(ConfigCategory.System)]
        public long SvcNoSms
        {
            get { return _systemSetting.GetPropertyValue<long>("sms"); }
        }

        /// <summary>
        /// 普通彩信特服号
        /// </summary>
        [ConfigCategory(ConfigCategory.System)]
        public long SvcNoMms
        {
            get { return _systemSetting.GetPropertyValue<long>("mms"); }
        }

        /// <summary>
        /// crbt呼叫特服号
        /// </summary>
        [ConfigCategory(ConfigCategory.System)]
        public long SvcNoCrbt
        {
            get { return _systemSetting.GetPropertyValue<long>("rbt"); }
        }

        /// <summary>
        /// ivr呼叫传服号
        /// </summary>
        [ConfigCategory(ConfigCategory.System)]
        public long SvcNoIVR
        {
            get { return _systemSetting.GetPropertyValue<long>("ivr"); }
        }

        /// <summary>
        /// 帮助台号码
        /// </summary>
        [ConfigCategory(ConfigCategory.System)]
        public long SvcNoHelpDesk
        {
            // This is the only getter here that passes a default value, 10086L, to
            // GetPropertyValue.
            get { return _systemSetting.GetPropertyValue<long>("help-desk", 10086L); }
        }

        /// <summary>
        /// The help-desk value is written under the element name call-center, not under the
        /// help-desk key its getter reads. The version attribute comes from
        /// SystemSetting.SvcNoVerion.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(String.Format("<service-no version=\"{0}\">", _systemSetting.SvcNoVerion));
            sb.Append(String.Format("<sms>{0}</sms>", SvcNoSms));
            sb.Append(String.Format("<mms>{0}</mms>", SvcNoMms));
            sb.Append(String.Format("<rbt>{0}</rbt>", SvcNoCrbt));
            sb.Append(String.Format("<ivr>{0}</ivr>", SvcNoIVR));
            sb.Append(String.Format("<call-center>{0}</call-center>", SvcNoHelpDesk));
            sb.Append("</service-no>");



            return sb.ToString();
        }
    }

    /// <summary>
    /// Uses the user-config path: LoadXml and ToString carry its data, while the window and
    /// local-user members are empty.
    /// </summary>
    public class NotifyWinodwSetting : PropertyDictionary, IUserConfig
    {
        internal NotifyWinodwSetting() : base()
        {
        }

        /// <summary>
        /// 在线提醒方式，1：弹框提醒 0：浮动面板
        /// </summary>
        [ConfigCategory(ConfigCategory.User)]
        public ProposedData<int> OnlineNotify
        {
            // The default is 0, the floating-panel mode described in the summary.
            get { return InnerGetPropertyValue("OnlineNotify", new ProposedData<int>(0)); }
            internal set { InnerSetPropertyValue("OnlineNotify", value); }
        }

        /// <summary>
        /// 在忙碌、离开或设置了HOLD请勿打扰后屏蔽在线提醒
        /// </summary>
        [ConfigCategory(ConfigCategory.User)]
        public ProposedData<bool> NoOnlineNotifyWhenBusy
        {
            get { return InnerGetPropertyValue("NoOnlineNotifyWhenBusy", new ProposedData<bool>(true)); }
            internal set { InnerSetPropertyValue("NoOnlineNotifyWhenBusy", value); }
        }

        /// <summary>
        /// 显示消息预览
        /// </summary>
        [ConfigCategory(ConfigCategory.User)]
        public ProposedData<bool> NewMessageNotify
        {
            get { return InnerGetPropertyValue("NewMessageNotify", new ProposedData<bool>(true)); }
            internal set { InnerSetPropertyValue("NewMessageNotify", value); }
        }

        /// <summary>
        /// 在忙碌、离开或设置了HOLD请勿打扰后屏蔽消息提醒
        /// </summary>
        [ConfigCategory(ConfigCategory.User)]
        public ProposedData<bool> NoMessageNotifyWhenBusy
        {
            get { return InnerGetPropertyValue("NoMessageNotifyWhenBusy", new ProposedData<bool>(true)); }
            internal set { InnerSetPropertyValue("NoMessageNotifyWhenBusy", value); }
        }



        public void LoadXml(XmlNode xmlNode)
        {
            // Only OnlineNotify is parsed as an int. Every other element, including unknown names,
            // falls to the shared branch and is stored as a bool, so an unrecognised element with
            // text "abc" is stored as false.
            int notifyOnline;
            bool isOn;

            foreach (XmlNode node in xmlNode.ChildNodes)
            {
                switch (node.Name)
                {
                    case "OnlineNotify":
                        notifyOnline = 0;

                        // Text such as "1" gives 1. Empty or non-numeric text leaves 0, the
                        // floating-panel choice.
                        int.TryParse(node.InnerText, out notifyOnline);
                        InnerSetPropertyValue(node.Name, new ProposedData<int>(notifyOnline));
                        break;
                    case "NoOnlineNotifyWhenBusy":
                    case "NewMessageNotify":
                    case "NoMessageNotifyWhenBusy":
                    default:
                        isOn = false;

                        Boolean.TryParse(node.InnerText, out isOn);
                        InnerSetPropertyValue(node.Name, new ProposedData<bool>(isOn));
                        break;
                }
            }
        }

        public override string ToString()
        {
            // The root name TipWindowSetting matches RootNode. Each element name is the key its
            // getter reads, which lets LoadXml take this output back in.
            string strRet = "<TipWindowSetting>";
            //在线提醒方式，1：弹框提醒 0：浮动面板
            //在忙碌、离开或设置了HOLD请勿打扰后屏蔽在线提醒
            //显示消息预览显示消息提醒消息窗口
            //在忙碌、离开或设置了HOLD请勿打扰后屏蔽消息提醒
            strRet += String.Format("<OnlineNotify>{0}</OnlineNotify>", OnlineNotify.ToString());
            strRet += String.Format("<NoOnlineNotifyWhenBusy>{0}</NoOnlineNotifyWhenBusy>", NoOnlineNotifyWhenBusy.ToString());
            strRet += String.Format("<NewMessageNotify>{0}</NewMessageNotify>", NewMessageNotify.ToString());
            strRet += String.Format("<NoMessageNotifyWhenBusy>{0}</NoMessageNotifyWhenBusy>", NoMessageNotifyWhenBusy.ToString());
            strRet += String.Format("</TipWindowSetting>");

            return strRet;
        }

        /// <summary>
        /// Internal, unlike SoundSetting's public ResetProposedProperties.
        /// </summary>
        internal void ResetProposedProperties()
        {
            this.InnerResetProposedProperties();
        }

        public string RootNode
        {
            get { return "TipWindowSetting"; }
        }

        public void LoadWndXml(XmlNode node)
        {
        }

        public void LoadLocalUserCfg(XmlNode node)
        {
        }

        public string ToWndXml()
        {
            return string.Empty;
        }

        public string ToLocalUserCfg()
        {
            return string.Empty;
        }

        public void ClearUserCfg()
        {

        }

        public void ClearLocalUserCfg()
        {

        }

        public void ClearWndCfg()
        {
            
        }
    }
}
