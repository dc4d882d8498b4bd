/*
 * Keeps one user's conversation-window settings in two places: some values sit in the inherited
 * property dictionary, read through InnerGetPropertyValue with a ProposedData default and written
 * through InnerSetPropertyValue, while window geometry, font, color and paths are plain fields.
 * Four loaders walk the child elements of an XML node by name and fill these stores; when text
 * does not parse, they fall back to false or zero. Four writers build matching XML strings by
 * concatenation, each wrapped in the RootNode element. Font and color make a round trip through
 * StrFont and ParseFontString/ParseColor, and the share-content path is built lazily from loaded
 * values and a default under the owner's Sid. Several getters read _owner, so the owner given to
 * the constructor must be non-null by the time they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Zenmevio.Client.Resource;
using System.Xml;
using System.Drawing;
using System.IO;

namespace WelreTia
{
	/// <summary>
	/// 会话窗口的设置
	/// </summary>
	public class ConversationSetting : PropertyDictionary, IUserConfig
	{
		/// <summary>
		/// Geometry of the one-to-one window, filled by LoadWndXml or LoadLocalUserCfgV4 and
		/// written by ToWndXml or ToLocalUserCfgV4; it starts at 0 until loaded.
		/// </summary>
		int _lastX;
		int _lastY;
		int _lastWidth;
		int _lastHeight;
		int _LastInputAreaHeight;

		/// <summary>
		/// Same geometry for the group window, loaded and written by the same methods under the
		/// LastGroup* element names.
		/// </summary>
		int _lastGroupX;
		int _lastGroupY;
		int _lastGroupWidth;
		int _lastGroupHeight;
		int _lastGroupInputAreaHeight;
		/// <summary>
		/// Loaded only by LoadLocalUserCfg and LoadLocalUserCfgV4 and written only by the two
		/// ToLocalUserCfg methods.
		/// </summary>
		int _printScreenType;
        bool _setUnifiedFont = false;

		/// <summary>
		/// Starts true, but a loaded element whose text does not parse as a boolean sets it to
		/// false, because bool.TryParse writes false on failure; the same holds for every boolean
		/// field loaded below.
		/// </summary>
		bool _ShowPortrait = true;
        bool _lastGdpTopicIsOpen = true;
        bool _lastGdpMembersIsOpen = true;
		/// <summary>
		/// Message-history directory; a field, so base.Clear does not reach it, which is why Clear
		/// and ClearUserCfg reset it themselves.
		/// </summary>
		string _defaultMsgHistoryDir = string.Empty;
		string _currentPortraitFileInfo = string.Empty;
		/// <summary>
		/// The share path in use; LoadLocalUserCfg fills it, and an empty value makes the
		/// DefaultShareContentSavePath getter rebuild and cache it.
		/// </summary>
		string _defaultShareContentSavePath = string.Empty;
        /// <summary>
        /// Share path read from window XML (LoadWndXml and LoadLocalUserCfgV4); it is consulted
        /// only while _defaultShareContentSavePath is empty.
        /// </summary>
        string _defaultShareContentSavePathOld = string.Empty;
        string _defaultImagePath = string.Empty;
        string _conversationBackgroundImage = string.Empty;
        /// <summary>
        /// Current font, 宋体 at 10.5 points; ParseFontString replaces it, and both Font and
        /// DefaultFont return this same instance.
        /// </summary>
        Font f = new Font("宋体", 10.5f, FontStyle.Regular);
        Color c = Color.Black; 
		User _owner;

		/// <summary>
		/// Loaded from and written to the element spelled "MutiChatProtrialVisible", so the load
		/// and save names must change together.
		/// </summary>
		bool _mutiChatPortialVisible = true;

		/// <summary>
		/// Starts at 1, but a loaded WindowState element with unparseable text stores 0, as
		/// int.TryParse writes 0 on failure.
		/// </summary>
		int _WindowState = 1;
		
		int _GroupWindowState = 1;
		
		bool _ShowPersonalGroupDetail = true;

		/// <summary>
		/// Backing delegate for SaveMessagesChanged; only the SaveMessages setter invokes it.
		/// </summary>
		System.EventHandler hd;
		/// <summary>
		/// 信息存储的变化事件
		/// </summary>
		public event EventHandler SaveMessagesChanged
		{
			add { hd += value; }
			remove { hd -= value; }
		}

		internal ConversationSetting(User owner)
		{
			// The owner supplies the Sid for default paths and the portrait fallback, and the
			// SaveMessages default, so those getters need it set.
			_owner = owner;
		}

		/// <summary>
		/// 换行的时间间隔（分钟）
		/// </summary>
		public int NewLineInterval
		{
			// No setter exists in this class, so unless the dictionary already holds this key the
			// getter reports 10.
			get { return (int)InnerGetPropertyValue("NewLineInterval", new ProposedData<int>(10)); }
		}

		/// <summary>
		/// 消息中显示时间味道
		/// </summary>
		public ProposedData<bool> ShowTimestampEveryMsg
		{
			// LoadXml has no named case for this key, so it arrives through the default branch as
			// a boolean ProposedData; ToString writes it and ClearUserCfg removes it.
			get { return InnerGetPropertyValue("ShowTimestampEveryMsg", new ProposedData<bool>(true)); }
			internal set { InnerSetPropertyValue("ShowTimestampEveryMsg", value); }
		}

		/// <summary>
		/// 是否总是显示最近的消息
		/// </summary>
		[ConfigCategory( ConfigCategory.User)]
		public ProposedData<bool> ShowLatestMessages
		{
			// Stored under its own name; LoadXml has an explicit case for it that parses a boolean
			// with false on failure.
			get { return InnerGetPropertyValue("ShowLatestMessages", new ProposedData<bool>(false)); }
			internal set { InnerSetPropertyValue("ShowLatestMessages", value); }
		}

		[ConfigCategory(ConfigCategory.User)]
		public ProposedData<bool> AutoReplyEnabled
		{
			// LoadXml stores this through its default branch as a boolean; ClearUserCfg removes
			// the key.
			get { return InnerGetPropertyValue("AutoReplyEnabled", new ProposedData<bool>(false)); }
			internal set { InnerSetPropertyValue("AutoReplyEnabled", value); }
		}

		
		/// <summary>
		/// 是否向手机发送短信
		/// </summary>
		[ConfigCategory(ConfigCategory.User)]
		public ProposedData<bool> MessageToSMS
		{
			get
			{
				// Written by ToString and read back through LoadXml's default branch; it is not
				// among the keys ClearUserCfg passes to TryRemove.
				return InnerGetPropertyValue("MessageToSMS", new ProposedData<bool>(false)); 
			}
			internal set { InnerSetPropertyValue("MessageToSMS", value); }
		}

		
		/// <summary>
		/// 是否保存消息到文本
		/// </summary>
		[ConfigCategory(ConfigCategory.User)]
		public bool SaveMessages
		{
            // When the dictionary has no "save-message" entry, the result falls back to the
            // owner's UserSetting.SaveMyInfo, so it can differ per owner without any value stored
            // here.
            get { return InnerGetPropertyValue<bool>("save-message", _owner.Configuration.UserSetting.SaveMyInfo); }
            // Raises SaveMessagesChanged on every assignment, even when the value is unchanged,
            // and so also while LoadLocalUserCfg or LoadLocalUserCfgV4 reads a "save-message"
            // element.
            set { InnerSetPropertyValue("save-message", value); if (hd != null) hd(this, new EventArgs()); }
		}

		/// <summary>
		/// 是否使用硬键盘发送消息
		/// </summary>
		[ConfigCategory(ConfigCategory.User)]
		public ProposedData<bool> SendMessageByEnterKey
		{
			// The key is "EnterToSend", not the property name; both local-config loaders, both
			// writers and ClearUserCfg use that key.
			get { return InnerGetPropertyValue("EnterToSend", new ProposedData<bool>(true)); }
			set { InnerSetPropertyValue("EnterToSend", value); }
		}

		/// <summary>
		/// 自动回复的消息。
		/// </summary>
		[ConfigCategory(ConfigCategory.User)]
		public ProposedData<int> AutoReplyIndex
		{
			get
			{
				// Defaults to 0; the setter below keeps stored values in 0 to 4.
				return InnerGetPropertyValue("AutoReplyIndex", new ProposedData<int>(0));
			}
			internal set
			{
				// Out-of-range values become 0, for example 7 or -1 both store 0; LoadXml calls
				// InnerSetPropertyValue directly, so a loaded 7 skips this check and is kept.
				if ((int)value < 0 || (int)value > 4)
				{
					value = new ProposedData<int>(0);
				}
                InnerSetPropertyValue("AutoReplyIndex", value);
			}
		}

		public string MsgHistoryColor
		{
			get
			{
				// Read-only, with a default of "#808080" when the dictionary holds no
				// "MsgHistoryColor" key.
				return InnerGetPropertyValue("MsgHistoryColor", "#808080");
			}
		}

        public string DefaultMsgHistoryDir
		{
			get
			{
				// Plain field access; LoadLocalUserCfg and LoadLocalUserCfgV4 fill it from the
				// "DefaultMsgDir" element.
				return _defaultMsgHistoryDir;
			}
			set
			{
				_defaultMsgHistoryDir = value;
			}
		}

		public int PrintScreenType
		{
			get
			{
				return _printScreenType;
			}
			set
			{
				_printScreenType = value;
			}
		}

		public string CurrentPortraitFileInfo
		{
			get
			{
				// Returns the stored text when it is non-empty, otherwise "1," followed by the
				// owner's Sid, for example "1,12345" for Sid 12345; the setter must not be given
				// null because Length is read here.
				if (_currentPortraitFileInfo.Length > 0)
				{
					return _currentPortraitFileInfo;
				}
				// ToLocalUserCfg writes this getter's result, so after one save the fallback text
				// becomes the stored value on the next load.
				return string.Format("{0},{1}", "1", _owner.Sid.ToString());
			}
			set
			{
				_currentPortraitFileInfo = value;
			}
		}

		/// <summary>
		/// 是否支持飞信心情
		/// </summary>
		[ConfigCategory(ConfigCategory.User)]
		public ProposedData<bool> FetionEmotionEnabled
		{
			// Defaults to true; LoadLocalUserCfg and LoadLocalUserCfgV4 assign it through this
			// setter, so the loaded value lands in the dictionary.
			get { return InnerGetPropertyValue("FetionEmotionEnabled", new ProposedData<bool>(true)); }
			set { InnerSetPropertyValue("FetionEmotionEnabled", value); }
		}

		/// <summary>
		/// 多人会话区域是否可见
		/// </summary>
		[ConfigCategory(ConfigCategory.User)]
		public bool MutiChatPortialVisible
		{
			// Field-backed despite the User category; the loaders set the field directly through
			// bool.TryParse.
			get { return _mutiChatPortialVisible; }
			set { _mutiChatPortialVisible = value; }
		}

		/// <summary>
		/// 是否支持个人自定义心情
		/// </summary>
		[ConfigCategory(ConfigCategory.User)]
		public ProposedData<bool> CustomEmotionEnabled
		{
			// Defaults to true and is loaded through the setter, like FetionEmotionEnabled.
			get { return InnerGetPropertyValue("CustomEmotionEnabled", new ProposedData<bool>(true)); }
			set { InnerSetPropertyValue("CustomEmotionEnabled", value); }
		}

        /// <summary>
        /// 会话窗口的背景图片
        /// </summary>
        [ConfigCategory(ConfigCategory.User)]
        public string ConversationBackgroundImage
        {
            // Cleared by ClearUserCfg; the writers emit an empty CDATA section when it is null.
            get { return _conversationBackgroundImage; }
            set { _conversationBackgroundImage = value; }
        }

        /// <summary>
        /// 最近一次使用的会话窗口的字体
        /// </summary>
	    [ConfigCategory(ConfigCategory.User)]
        public Font Font
	    {
            // Returns the shared instance in f rather than a copy, and the setter replaces it with
            // the caller's instance.
            get { return f; }
            set { f = value; }
	    }

        /// <summary>
        /// 会话窗口内容区域使用的颜色
        /// </summary>
        public Color Color
        {
            // Also set by ParseColor, and StrFont reads it to build the color part of the saved
            // font string.
            get { return c; }
            set { c = value; }
        }

        [ConfigCategory(ConfigCategory.User)]
        public bool SetUnifiedFont
        {
            // Saved and loaded as the element "SetUnifiedFontEnabled", not under the property
            // name.
            get { return _setUnifiedFont; }
            set { _setUnifiedFont = value; }
        }

		/// <summary>
		/// 默认的会话窗口的字体
		/// </summary>
        public Font DefaultFont
		{
            // Returns the same f as Font, so it reports the current font, not a fixed starting
            // value.
            get { return f; }
		}

        /// <summary>
        /// 将字体保存成字符串，用指定的格式。
        /// </summary>
        [ConfigCategory(ConfigCategory.LocalWindowsAccount)]
        internal string StrFont
        {
            get
            {
                string colorString=string.Format("{0}.{1}.{2}.{3}",
                                                    Color.A,
                                                    Color.R,
                                                    Color.G,
                                                    Color.B);
                string fontString = string.Format("Color={0},Name={1},Size={2},Style={3}",
                                                        colorString,
                                                        Font.FontFamily.Name,
                                                        Font.Size,
                                                        Font.Style.ToString());
                return fontString;
            }
        }


		/// <summary>
		/// 最近一次保存的会话窗口的左侧横坐标
		/// </summary>
		[ConfigCategory(ConfigCategory.LocalWindowsAccount)]
		public int LastX
		{
			// These geometry values are stored as given; nothing here checks them against screen
			// bounds, and an element missing from the XML leaves the field unchanged.
			get { return _lastX; }
			set { _lastX = value;}
		}
		/// <summary>
		/// 最近一次保存的会话窗口的顶部纵坐标
		/// </summary>
		[ConfigCategory(ConfigCategory.LocalWindowsAccount)]
		public int LastY
		{
			get { return _lastY; }
			set { _lastY = value;}
		}
		/// <summary>
		/// 最近一次保存的会话窗口的宽度
		/// </summary>
		[ConfigCategory(ConfigCategory.LocalWindowsAccount)]
		public int LastWidth
		{
			get { return _lastWidth; }
			set { _lastWidth = value;}
		}
		/// <summary>
		///  最近一次保存的会话窗口的高度
		/// </summary>
		[ConfigCategory(ConfigCategory.LocalWindowsAccount)]
		public int LastHeight
		{
			get { return _lastHeight; }
			set { _lastHeight = value;}
		}

		/// <summary>
		/// 最近输入框的高度
		/// </summary>
		[ConfigCategory(ConfigCategory.LocalWindowsAccount)]
		public int LastInputAreaHeight
		{
			get { return _LastInputAreaHeight; }
			set { _LastInputAreaHeight = value; }
		}

		/// <summary>
		/// 上次是否是将头像显示在右侧
		/// </summary>
		[ConfigCategory(ConfigCategory.LocalWindowsAccount)]
		public bool ShowPortrait
		{
			// Loaded by LoadWndXml and LoadLocalUserCfgV4, with false when the text does not
			// parse.
			get { return _ShowPortrait; }
			set { _ShowPortrait = value; }
		}

		/// <summary>
		/// 最近一次保存的会话窗口的左侧横坐标
		/// </summary>
		[ConfigCategory(ConfigCategory.LocalWindowsAccount)]
		public int LastGroupX
		{
			// Group-window counterparts of the LastX to LastHeight properties above.
			get { return _lastGroupX; }
			set { _lastGroupX = value; }
		}
		/// <summary>
		/// 最近一次保存的会话窗口的顶部纵坐标
		/// </summary>
		[ConfigCategory(ConfigCategory.LocalWindowsAccount)]
		public int LastGroupY
		{
			get { return _lastGroupY; }
			set { _lastGroupY = value; }
		}
		/// <summary>
		/// 最近一次保存的会话窗口的宽度
		/// </summary>
		[ConfigCategory(ConfigCategory.LocalWindowsAccount)]
		public int LastGroupWidth
		{
			get { return _lastGroupWidth; }
			set { _lastGroupWidth = value; }
		}
		
		/// <summary>
		///  最近一次保存的会话窗口的高度
		/// </summary>
		[ConfigCategory(ConfigCategory.LocalWindowsAccount)]
		public int LastGroupHeight
		{
			get { return _lastGroupHeight; }
			set { _lastGroupHeight = value; }
		}
        /// <summary>
        /// 上次打开的窗口是主题是否是打开的
        /// </summary>
	    [ConfigCategory(ConfigCategory.LocalWindowsAccount)]
        public bool LastGdpTopicIsOpen
        {
            // Only LoadLocalUserCfgV4 and ToLocalUserCfgV4 read and write this; LoadWndXml and
            // ToWndXml leave it at its value.
            get { return _lastGdpTopicIsOpen; }
            set { _lastGdpTopicIsOpen = value; }
        }

        /// <summary>
        /// 上次打开的窗口是成员是否是打开的
        /// </summary>
        [ConfigCategory(ConfigCategory.LocalWindowsAccount)]
        public bool LastGdpMembersIsOpen
        {
            // Same V4-only handling as LastGdpTopicIsOpen; it starts true.
            get { return _lastGdpMembersIsOpen; }
            set { _lastGdpMembersIsOpen = value; }
        }

		/// <summary>
		/// 最近输入框的高度
		/// </summary>
		[ConfigCategory(ConfigCategory.LocalWindowsAccount)]
		public int LastGroupInputAreaHeight
		{
			// Loaded and written with the other group geometry values.
			get { return _lastGroupInputAreaHeight; }
			set { _lastGroupInputAreaHeight = value; }
		}


		/// <summary>
		/// 保存分享给好友的文件的目录。
		/// </summary>
		[ConfigCategory(ConfigCategory.User)]
		public string DefaultShareContentSavePath
		{
			get
			{
				// Resolution order: an already set value wins; otherwise the window-XML value in
				// the Old field is used if it is non-empty and differs from
				// ZenmevioPathInfo.DefaultShareContentSavePath; otherwise the base default
				// combined with the owner's Sid. Whichever is chosen is cached in the field, so
				// later reads skip this branch.
				if (string.IsNullOrEmpty(_defaultShareContentSavePath))
				{
                    // Example: Old "D:\Share" that differs from the base default becomes the path;
                    // an empty Old, or one equal to the base default, falls through to the per-Sid
                    // folder.
                    if (!string.IsNullOrEmpty(_defaultShareContentSavePathOld) && _defaultShareContentSavePathOld != ZenmevioPathInfo.DefaultShareContentSavePath)
                    {
                        _defaultShareContentSavePath = _defaultShareContentSavePathOld;
                    }
                    else
                    {
                        // 此处说明原来版本的默认用户照片本地保存路径不是当前用户对应的目录
                        // 强制为当前用户对应的默认文件保存路径
                        _defaultShareContentSavePath = Path.Combine(
                            ZenmevioPathInfo.DefaultShareContentSavePath,
                            _owner.Sid.ToString());
                    }
				}
				return _defaultShareContentSavePath;
			}
			set
			{
				_defaultShareContentSavePath = value;
			}
		}

        /// <summary>
        /// 保存分享图片的目录。
        /// </summary>
        public string DefaultImagePath
        {
            get
            {
                if (string.IsNullOrEmpty(_defaultImagePath))
                {
                    // Builds "My Images" under the resolved share path on first use and caches it,
                    // so a later change of the share path does not move it unless this field is
                    // set back to empty.
                    string p = Path.Combine(DefaultShareContentSavePath, "My Images");
                    _defaultImagePath = p;
                }
                return _defaultImagePath;
            }
            set
            {
                _defaultImagePath = value;
            }
        }

		internal string GetDefaultShareContentSavePath()
		{
			// Returns empty when the resolved path equals the per-Sid default, so the writers
			// store "" and the next load rebuilds the default from the owner's Sid instead of
			// keeping a fixed folder; reading the property here also caches the resolved path as a
			// side effect.
			if (DefaultShareContentSavePath == Path.Combine(
				ZenmevioPathInfo.DefaultShareContentSavePath,
				_owner.Sid.ToString()))
			{
				return string.Empty;
			}
			return DefaultShareContentSavePath;
		}

		/// <summary>
		///个人窗口大小状态
		/// </summary>
		[ConfigCategory(ConfigCategory.LocalWindowsAccount)]
		public int WindowState
		{
			// Starts at 1; stored as a plain int, with no range check here.
			get { return _WindowState; }
			set { _WindowState = value; }
		}
		
		[ConfigCategory(ConfigCategory.LocalWindowsAccount)]
		public int GroupWindowState
		{
			// Group-window counterpart of WindowState, also starting at 1.
			get { return _GroupWindowState; }
			set { _GroupWindowState = value; }
		}

		/// <summary>
		/// 翻转个人窗口显示和会话详情窗口显示
		/// </summary>
		[ConfigCategory(ConfigCategory.LocalWindowsAccount)]
		public bool ShowPersonalGroupDetail
		{
			// Field-backed; it starts true and is loaded with false when the text is unparseable.
			get { return _ShowPersonalGroupDetail; }
			set { _ShowPersonalGroupDetail = value; }
		}
		#region IUserConfig 成员

		public void LoadXml(XmlNode xmlNode)
		{
			// Only two element names get their own handling; every other child is stored as a
			// boolean ProposedData under its element name, so
			// "<AutoReplyEnabled>True</AutoReplyEnabled>" stores true (bool.TryParse ignores case)
			// and any unparseable text stores false.
			foreach (XmlNode n in xmlNode.ChildNodes)
			{
				switch (n.Name)
				{
					case "AutoReplyIndex":
						int iv = 0;
						int.TryParse(n.InnerText, out iv);
						// Goes straight to the dictionary, bypassing the AutoReplyIndex setter's 0
						// to 4 check; a non-numeric value stores 0.
						InnerSetPropertyValue("AutoReplyIndex", new ProposedData<int>(iv));
						break;
					case "ShowLatestMessages":
						bool bv = false;
						bool.TryParse(n.InnerText, out bv);
						InnerSetPropertyValue("ShowLatestMessages", new ProposedData <bool>(bv));
						break;
					default:
						bool bVal = false;
						bool.TryParse(n.InnerText, out bVal);
						InnerSetPropertyValue(n.Name, new ProposedData<bool>(bVal));
						break;
				}
			}
		}

		public void LoadWndXml(XmlNode xmlNode)
		{
			// One variable serves every numeric case, which is safe because int.TryParse
			// overwrites it, with 0 on failure, before each use; elements not listed below are
			// ignored.
			int iv = 0;
			foreach (XmlNode n in xmlNode.ChildNodes)
			{
				switch (n.Name)
				{
					case "Font":
                        // Replaces the font and possibly the color; bad text leaves the previous
                        // font in place.
                        ParseFontString(n.InnerText);
						break;
					case "LastX":
						int.TryParse(n.InnerText, out iv);
						_lastX = iv;
						break;
					case "LastY":
						int.TryParse(n.InnerText, out iv);
						_lastY = iv;
						break;
					case "LastWidth":
						int.TryParse(n.InnerText, out iv);
						_lastWidth = iv;
						break;
					case "LastHeight":
						int.TryParse(n.InnerText, out iv);
						_lastHeight = iv;
						break;
					case "LastInputAreaHeight":
						int.TryParse(n.InnerText, out iv);
						_LastInputAreaHeight = iv;
						break;
					case "ShowPortrait":
						bool showPortrait = false;
						bool.TryParse(n.InnerText, out showPortrait);
						_ShowPortrait = showPortrait;
						break;
					case "LastGroupX":
						int.TryParse(n.InnerText, out iv);
						_lastGroupX = iv;
						break;
					case "LastGroupY":
						int.TryParse(n.InnerText, out iv);
						_lastGroupY = iv;
						break;
					case "LastGroupWidth":
						int.TryParse(n.InnerText, out iv);
						_lastGroupWidth = iv;
						break;
					case "LastGroupHeight":
						int.TryParse(n.InnerText, out iv);
						_lastGroupHeight = iv;
						break;
					case "LastGroupInputAreaHeight":
						int.TryParse(n.InnerText, out iv);
						_lastGroupInputAreaHeight = iv;
						break;
					case "DefaultShareContentSavePath":
                        // Goes into the Old field, not the active path, so it only matters while
                        // the active path is empty.
                        _defaultShareContentSavePathOld = n.InnerText;
						break;
					case "WindowState":
						int.TryParse(n.InnerText, out iv);
						_WindowState = iv;
						break;
					case "GroupWindowState":
						int.TryParse(n.InnerText, out iv);
						_GroupWindowState = iv;
						break;
					case "ShowPersonalGroupDetail":
						bool bDetail = false;
						bool.TryParse(n.InnerText, out bDetail);
						_ShowPersonalGroupDetail = bDetail;
						break;
                    case "SetUnifiedFontEnabled":
					{
                        bool bValue = false;
                        bool.TryParse(n.InnerText, out bValue);
						_setUnifiedFont = bValue;
						break;
					}
				}
			}
		}

        /// <summary>
        /// 只是本地的一些状态信息
        /// </summary>
		public void LoadLocalUserCfg(XmlNode node)
		{
			// Reads local per-user state; four values are assigned through their property setters
			// so they land in the dictionary, and the rest go straight into fields.
			foreach (XmlNode n in node.ChildNodes)
			{
				switch (n.Name)
				{
					case "DefaultMsgDir":
						_defaultMsgHistoryDir = n.InnerText;
						break;
					case "PrintScreenType":
						int iv = 0;
						int.TryParse(n.InnerText, out iv);
						_printScreenType = iv;
						break;
					case "CurrentPortraitFileInfo":
						_currentPortraitFileInfo = n.InnerText;
						break;
					case "DefaultShareContentSavePath":
						// Unlike the window loaders, this sets the active path directly; an empty
						// value lets the getter fall back to Old or the per-Sid default.
						_defaultShareContentSavePath = n.InnerText;
						break;
					case "FetionEmotionEnabled":
						bool bFetion = false;
						bool.TryParse(n.InnerText, out bFetion);
						FetionEmotionEnabled = new ProposedData<bool>(bFetion);
						break;
					case "CustomEmotionEnabled":
						bool bCustom = false;
						bool.TryParse(n.InnerText, out bCustom);
						CustomEmotionEnabled = new ProposedData<bool>(bCustom);
						break;
                    case "ConversationBackgroundImage":
                        _conversationBackgroundImage = n.InnerText;
                        break;
					case "MutiChatProtrialVisible":
						// bool.TryParse writes the field directly, so unparseable text sets it to
						// false.
						bool.TryParse(n.InnerText, out _mutiChatPortialVisible);
						break;
					case "EnterToSend":
						bool bEnter = false;
						bool.TryParse(n.InnerText, out bEnter);
						SendMessageByEnterKey = new ProposedData<bool>(bEnter);
						break;
					case "save-message":
						bool bSave = false;
						bool.TryParse(n.InnerText, out bSave);
						// Going through the setter raises SaveMessagesChanged during load.
						SaveMessages = (bool)new ProposedData<bool>(bSave);
						break;
				}
			}
		}

        public void LoadLocalUserCfgV4(XmlNode node)
        {
            // Reads a single node that holds both the local user state and the window settings; it
            // keeps the same parse fallbacks as LoadLocalUserCfg and LoadWndXml, and adds the two
            // LastGdp flags.
            foreach (XmlNode n in node.ChildNodes)
            {
                switch (n.Name)
                {
                    case "DefaultMsgDir":
                        _defaultMsgHistoryDir = n.InnerText;
                        break;
                    case "PrintScreenType":
                        int iv = 0;
                        int.TryParse(n.InnerText, out iv);
                        _printScreenType = iv;
                        break;
                    case "CurrentPortraitFileInfo":
                        _currentPortraitFileInfo = n.InnerText;
                        break;
                    case "FetionEmotionEnabled":
                        bool bFetion = false;
                        bool.TryParse(n.InnerText, out bFetion);
                        FetionEmotionEnabled = new ProposedData<bool>(bFetion);
                        break;
                    case "CustomEmotionEnabled":
                        bool bCustom = false;
                        bool.TryParse(n.InnerText, out bCustom);
                        CustomEmotionEnabled = new ProposedData<bool>(bCustom);
                        break;
                    case "ConversationBackgroundImage":
                        _conversationBackgroundImage = n.InnerText;
                        break;
                    case "MutiChatProtrialVisible":
                        bool.TryParse(n.InnerText, out _mutiChatPortialVisible);
                        break;
                    case "EnterToSend":
                        bool bEnter = false;
                        bool.TryParse(n.InnerText, out bEnter);
                        SendMessageByEnterKey = new ProposedData<bool>(bEnter);
                        break;
                    case "save-message":
                        bool bSave = false;
                        bool.TryParse(n.InnerText, out bSave);
                        SaveMessages = (bool)new ProposedData<bool>(bSave);
                        break;
                    case "Font":
                        ParseFontString(n.InnerText);
                        break;
                    case "LastX":
                        {
                            // The braces give each case its own scope, so every case can declare a
                            // variable named parsed.
                            int parsed = 0;
                            int.TryParse(n.InnerText, out parsed);
                            _lastX = parsed;
                            break;
                        }
                    case "LastY":
                        {
                            int parsed = 0;
                            int.TryParse(n.InnerText, out parsed);
                            _lastY = parsed;
                            break;
                        }
                    case "LastWidth":
                        {
                            int parsed = 0;
                            int.TryParse(n.InnerText, out parsed);
                            _lastWidth = parsed;
                            break;
                        }
                    case "LastHeight":
                        {
                            int parsed = 0;
                            int.TryParse(n.InnerText, out parsed);
                            _lastHeight = parsed;
                            break;
                        }
                    case "LastInputAreaHeight":
                        {
                            int parsed = 0;
                            int.TryParse(n.InnerText, out parsed);
                            _LastInputAreaHeight = parsed;
                            break;
                        }
                    case "ShowPortrait":
                        bool showPortrait = false;
                        bool.TryParse(n.InnerText, out showPortrait);
                        _ShowPortrait = showPortrait;
                        break;
                    case "LastGroupX":
                        {
                            int parsed = 0;
                            int.TryParse(n.InnerText, out parsed);
                            _lastGroupX = parsed;
                            break;
                        }
                    case "LastGroupY":
                        {
                            int parsed = 0;
                            int.TryParse(n.InnerText, out parsed);
                            _lastGroupY = parsed;
                            break;
                        }
                    case "LastGroupWidth":
                        {
                            int parsed = 0;
                            int.TryParse(n.InnerText, out parsed);
                            _lastGroupWidth = parsed;
                            break;
                        }
                    case "LastGroupHeight":
                        {
                            int parsed = 0;
                            int.TryParse(n.InnerText, out parsed);
                            _lastGroupHeight = parsed;
                            break;
                        }
                    case "LastGroupInputAreaHeight":
                        {
                            int parsed = 0;
                            int.TryParse(n.InnerText, out parsed);
                            _lastGroupInputAreaHeight = parsed;
                            break;
                        }
                    case "DefaultShareContentSavePath":
                        // Same as LoadWndXml: the value goes into the Old field, and
                        // ToLocalUserCfgV4 writes "" here when the path was the per-Sid default,
                        // so a reload rebuilds that default.
                        _defaultShareContentSavePathOld = n.InnerText;
                        break;
                    case "WindowState":
                        {
                            int parsed = 0;
                            int.TryParse(n.InnerText, out parsed);
                            _WindowState = parsed;
                            break;
                        }
                    case "GroupWindowState":
                        {
                            int parsed = 0;
                            int.TryParse(n.InnerText, out parsed);
                            _GroupWindowState = parsed;
                            break;
                        }
                    case "ShowPersonalGroupDetail":
                        {
                            bool bValue = false;
                            bool.TryParse(n.InnerText, out bValue);
                            _ShowPersonalGroupDetail = bValue;
                            break;
                        }
                    case "SetUnifiedFontEnabled":
                        {
                            bool bValue = false;
                            bool.TryParse(n.InnerText, out bValue);
                            _setUnifiedFont = bValue;
                            break;
                        }
                    case "LastGdpTopicIsOpen":
                        {
                            bool bValue = false;
                            bool.TryParse(n.InnerText, out bValue);
                            _lastGdpTopicIsOpen = bValue;
                            break;
                        }
                    case "LastGdpMembersIsOpen":
                        {
                            bool bValue = false;
                            bool.TryParse(n.InnerText, out bValue);
                            _lastGdpMembersIsOpen = bValue;
                            break;
                        }
                }
           }
        }

		internal override void Clear()
		{
			// After the base clears its own state, the field-backed history directory is reset
			// here.
			base.Clear();
			_defaultMsgHistoryDir = string.Empty;
		}

		public void ClearWndCfg()
		{
			// Passes each name to the inherited TryRemove; the fields behind the same-named
			// properties such as _lastX are not assigned here.
			TryRemove("LastX");
			TryRemove("LastY");
			TryRemove("LastWidth");
			TryRemove("LastHeight");
			TryRemove("LastInputAreaHeight");
			TryRemove("LastGroupX");
			TryRemove("LastGroupY");
			TryRemove("LastGroupWidth");
			TryRemove("LastGroupHeight");
            TryRemove("LastGdpTopicIsOpen");
            TryRemove("LastGdpMembersIsOpen");
			TryRemove("LastGroupInputAreaHeight");
			TryRemove("ShowPortrait");
			TryRemove("DefaultShareContentSavePath");
            TryRemove("Font");
		}
		public void ClearUserCfg()
		{
			// Removes the dictionary-backed user keys, then resets three fields; with the share
			// path emptied, the next getter read rebuilds it from Old or the per-Sid default.
			TryRemove("ShowLatestMessages");
			TryRemove("ShowTimestampEveryMsg");
			TryRemove("save-message");
			TryRemove("EnterToSend");
			TryRemove("AutoReplyEnabled");
			TryRemove("AutoReplyIndex");
			TryRemove("CustomEmotionEnabled");
			TryRemove("FetionEmotionEnabled");
			_defaultMsgHistoryDir = string.Empty;
			_defaultShareContentSavePath = string.Empty;
            _conversationBackgroundImage = string.Empty;
		}
		public override string ToString()
		{
			// Output pairs with LoadXml: one element per dictionary-backed setting inside the
			// RootNode element; the values are booleans and an int, so no escaping is applied.
			string xml=string.Format("<{0}>",RootNode);
			xml+=string.Format("<{0}>{1}</{0}>","ShowLatestMessages",ShowLatestMessages.ToString());
			xml+=string.Format("<{0}>{1}</{0}>","ShowTimestampEveryMsg",ShowTimestampEveryMsg.ToString());
			xml+=string.Format("<{0}>{1}</{0}>","AutoReplyEnabled",AutoReplyEnabled.ToString());
			xml+=string.Format("<{0}>{1}</{0}>","MessageToSMS",MessageToSMS.ToString());
			xml+=string.Format("<{0}>{1}</{0}>","AutoReplyIndex",AutoReplyIndex);
			xml+=string.Format("</{0}>",RootNode);
			return xml;
		}

		public string ToWndXml()
		{
			// Pairs with LoadWndXml; it does not write DefaultShareContentSavePath or the LastGdp
			// flags, although LoadWndXml accepts the former.
			string xml = string.Format("<{0}>", RootNode);
            xml += string.Format("<{0}>{1}</{0}>", "Font",StrFont);
			xml += string.Format("<{0}>{1}</{0}>", "LastX", LastX);
			xml += string.Format("<{0}>{1}</{0}>", "LastY", LastY);
			xml += string.Format("<{0}>{1}</{0}>", "LastWidth", LastWidth);
			xml += string.Format("<{0}>{1}</{0}>", "LastHeight", LastHeight);
			xml += string.Format("<{0}>{1}</{0}>", "LastInputAreaHeight", LastInputAreaHeight);
			xml += string.Format("<{0}>{1}</{0}>", "ShowPortrait", ShowPortrait.ToString());
			xml += string.Format("<{0}>{1}</{0}>", "LastGroupX", LastGroupX);
			xml += string.Format("<{0}>{1}</{0}>", "LastGroupY", LastGroupY);
			xml += string.Format("<{0}>{1}</{0}>", "LastGroupWidth", LastGroupWidth);
			xml += string.Format("<{0}>{1}</{0}>", "LastGroupHeight", LastGroupHeight);
			xml += string.Format("<{0}>{1}</{0}>", "LastGroupInputAreaHeight", LastGroupInputAreaHeight);
			xml += string.Format("<{0}>{1}</{0}>", "WindowState", WindowState.ToString());
			xml += string.Format("<{0}>{1}</{0}>", "GroupWindowState", GroupWindowState.ToString());
			xml += string.Format("<{0}>{1}</{0}>", "ShowPersonalGroupDetail", ShowPersonalGroupDetail.ToString());
            xml += string.Format("<{0}>{1}</{0}>", "SetUnifiedFontEnabled", SetUnifiedFont.ToString());
			xml += string.Format("</{0}>", RootNode);
			return xml;
		}

		public string ToLocalUserCfg()
		{
			// Path-like values go inside CDATA so characters such as & or < survive; the share
			// path is written through GetDefaultShareContentSavePath, so the default is stored as
			// empty.
			string xml = string.Format("<{0}>", RootNode);
			xml += string.Format("<{0}><![CDATA[{1}]]></{0}>", "DefaultMsgDir", DefaultMsgHistoryDir);
			xml += string.Format("<{0}><![CDATA[{1}]]></{0}>", "CurrentPortraitFileInfo", CurrentPortraitFileInfo);
			xml += string.Format("<{0}>{1}</{0}>", "PrintScreenType", PrintScreenType.ToString());
			xml += string.Format("<{0}><![CDATA[{1}]]></{0}>", "DefaultShareContentSavePath", GetDefaultShareContentSavePath());
			xml += string.Format("<{0}>{1}</{0}>", "FetionEmotionEnabled", FetionEmotionEnabled.ToString());
			xml += string.Format("<{0}>{1}</{0}>", "CustomEmotionEnabled", CustomEmotionEnabled.ToString());
            // A null background image is written as an empty CDATA section, which loads back as
            // the empty string.
            xml += string.Format("<{0}><![CDATA[{1}]]></{0}>", "ConversationBackgroundImage", ConversationBackgroundImage == null ? "" : ConversationBackgroundImage.ToString());
            xml += string.Format("<{0}>{1}</{0}>", "MutiChatProtrialVisible", MutiChatPortialVisible.ToString());
			xml += string.Format("<{0}>{1}</{0}>", "EnterToSend", SendMessageByEnterKey.ToString());
			xml += string.Format("<{0}>{1}</{0}>", "save-message", SaveMessages.ToString());
			xml += string.Format("</{0}>", RootNode);
			return xml;
		}

        public string ToLocalUserCfgV4()
        {
            // Combines the ToLocalUserCfg content with the window settings plus the LastGdp flags
            // into one element, read back by LoadLocalUserCfgV4.
            string xml = string.Format("<{0}>", RootNode);
            xml += string.Format("<{0}><![CDATA[{1}]]></{0}>", "DefaultMsgDir", DefaultMsgHistoryDir);
            xml += string.Format("<{0}><![CDATA[{1}]]></{0}>", "CurrentPortraitFileInfo", CurrentPortraitFileInfo);
            xml += string.Format("<{0}>{1}</{0}>", "PrintScreenType", PrintScreenType.ToString());
            xml += string.Format("<{0}><![CDATA[{1}]]></{0}>", "DefaultShareContentSavePath", GetDefaultShareContentSavePath());
            xml += string.Format("<{0}>{1}</{0}>", "FetionEmotionEnabled", FetionEmotionEnabled.ToString());
            xml += string.Format("<{0}>{1}</{0}>", "CustomEmotionEnabled", CustomEmotionEnabled.ToString());
            xml += string.Format("<{0}><![CDATA[{1}]]></{0}>", "ConversationBackgroundImage", ConversationBackgroundImage == null ? "" : ConversationBackgroundImage.ToString());
            xml += string.Format("<{0}>{1}</{0}>", "MutiChatProtrialVisible", MutiChatPortialVisible.ToString());
            xml += string.Format("<{0}>{1}</{0}>", "EnterToSend", SendMessageByEnterKey.ToString());
            xml += string.Format("<{0}>{1}</{0}>", "save-message", SaveMessages.ToString());

            xml += string.Format("<{0}>{1}</{0}>", "Font", StrFont);
            xml += string.Format("<{0}>{1}</{0}>", "LastX", LastX);
            xml += string.Format("<{0}>{1}</{0}>", "LastY", LastY);
            xml += string.Format("<{0}>{1}</{0}>", "LastWidth", LastWidth);
            xml += string.Format("<{0}>{1}</{0}>", "LastHeight", LastHeight);
            xml += string.Format("<{0}>{1}</{0}>", "LastInputAreaHeight", LastInputAreaHeight);
            xml += string.Format("<{0}>{1}</{0}>", "ShowPortrait", ShowPortrait.ToString());
            xml += string.Format("<{0}>{1}</{0}>", "LastGroupX", LastGroupX);
            xml += string.Format("<{0}>{1}</{0}>", "LastGroupY", LastGroupY);
            xml += string.Format("<{0}>{1}</{0}>", "LastGroupWidth", LastGroupWidth);
            xml += string.Format("<{0}>{1}</{0}>", "LastGroupHeight", LastGroupHeight);
            // bool formats as "True" or "False", which bool.TryParse accepts when loading.
            xml += string.Format("<{0}>{1}</{0}>", "LastGdpTopicIsOpen", LastGdpTopicIsOpen);
            xml += string.Format("<{0}>{1}</{0}>", "LastGdpMembersIsOpen", LastGdpMembersIsOpen);
            xml += string.Format("<{0}>{1}</{0}>", "LastGroupInputAreaHeight", LastGroupInputAreaHeight);
            xml += string.Format("<{0}>{1}</{0}>", "WindowState", WindowState.ToString());
            xml += string.Format("<{0}>{1}</{0}>", "GroupWindowState", GroupWindowState.ToString());
            xml += string.Format("<{0}>{1}</{0}>", "ShowPersonalGroupDetail", ShowPersonalGroupDetail.ToString());
            xml += string.Format("<{0}>{1}</{0}>", "SetUnifiedFontEnabled", SetUnifiedFont.ToString());
            
            xml += string.Format("</{0}>", RootNode);
            return xml;
        }
        /// <summary>
	    /// 将一个同时指定了字体和颜色的字符串转换成字体和颜色
	    /// </summary>
	    /// <param name="input"></param>
        private void ParseFontString(string input)
        {
            try
            {
                string[] oneList = input.Split(new char[] { ',' });
                if (oneList.Length > 3)
                {
                    for (int i = 4; i < oneList.Length; i++)
                    {
                        oneList[3] += ("," + oneList[i]);
                    }
                }

                // Defaults for keys that are absent or have no value; the fallback size is 11.0,
                // not the 10.5 of the starting font.
                StringBuilder sbName = new StringBuilder("宋体");//默认为宋体
                float fSize = 11.0f;
                FontStyle fontStyle = FontStyle.Regular;

                //分割单个属性
                for (int i = 0; i < 4; i++)
                {
                    string[] nameAndValue = oneList[i].Split(new char[] { '=' });

                    switch (nameAndValue[0])
                    {
                        case "Name":
                            if (nameAndValue.Length >= 2)
                            {
                                //附加单个属性值
                                sbName.Remove(0, sbName.Length);
                                sbName.Append(nameAndValue[1]);
                            }
                            break;
                        case "Size":
                            if (nameAndValue.Length >= 2)
                            {
                                //附加单个属性值
                                float.TryParse(nameAndValue[1], out fSize);
                            }
                            break;
                        case "Style":
                            if (nameAndValue.Length >= 2)
                            {
                                //附加单个属性值
                                fontStyle = (FontStyle)Enum.Parse(typeof(FontStyle), nameAndValue[1]);
                            }
                            break;
                        case "Color":
                            if (nameAndValue.Length >= 2)
                            {
                                // The color is applied immediately, so it stays changed even if a
                                // later part makes the font construction fail.
                                ParseColor(nameAndValue[1]);
                            }
                            break;
                    }
                }
                // f is replaced only when all four parts were handled without an exception.
                f = new Font(sbName.ToString(), fSize, fontStyle);
            }
            catch { }
        }

        /// <summary>
        /// 将字符串解析成颜色
        /// </summary>
        /// <param name="input"></param>
        private void ParseColor(string input)
        {
            //使用配置文件中保存的字符串构造颜色。
            //字符串是以点号分隔的四个整数，分别是ARGB值
            try
            {
                // Missing parts stay 0 and extra parts are ignored; for example "255.0.0" gives
                // opaque black, while an empty string gives alpha 0 (fully transparent black).
                string[] argbParts = input.Split(new char[] { '.' });
                int a = 0;
                int r = 0;
                int g = 0;
                int b = 0;
                for (int i = 0; i < argbParts.Length; i++)
                {
                    switch (i)
                    {
                        case 0:
                            int.TryParse(argbParts[i], out a);
                            break;
                        case 1:
                            int.TryParse(argbParts[i], out r);
                            break;
                        case 2:
                            int.TryParse(argbParts[i], out g);
                            break;
                        case 3:
                            int.TryParse(argbParts[i], out b);
                            break;
                    }
                }
                this.Color = Color.FromArgb(a, r, g, b);
            }
            catch { }
        }

        internal void ResetProposedProperties()
        {
            // Delegates to the inherited InnerResetProposedProperties; fields in this class are
            // not touched.
            InnerResetProposedProperties();
        }


        #endregion

		#region IUserConfig 成员

		public string RootNode
		{
			// Used as the wrapper element name by every To* method in this class.
			get { return "ConversationSetting"; }
		}

		#endregion

        /// <summary>
        /// 清除本地用户配置
        /// </summary>
        public void ClearLocalUserCfg()
        {
            
        }
    }
}
