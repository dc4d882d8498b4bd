/*
 * Holds the main window's settings in three places and converts them to and from XML fragments.
 * Contact-list options (grouping, display mode, online-only, details) are ProposedData values in
 * the inherited property dictionary, read by LoadXml and written by ToString. Window options such
 * as hotkeys, TopMost and auto-hide are plain dictionary values read by LoadWndXml and written by
 * ToWndXml, while tree expansion, mouse trails and the last window bounds live in private fields.
 * Local user config goes through LoadLocalUserCfg or LoadLocalUserCfgV4 and is written by
 * ToLocalUserCfg(StringBuilder). The Clear methods drop dictionary keys by name and leave the
 * fields alone.
 */
using System;
using System.Text;
using System.Xml;
using Zenmevio.Client.Base;
using Zenmevio.Client.Resource;
namespace WelreTia
{
	public class MainWindowSetting:PropertyDictionary, IUserConfig
	{
		/// <summary>
		/// 内部主窗口配置项。内部主窗口持久化数据，仅限IMPS内部使用
		/// </summary>

		public const uint HotKeyShowMainwindowDef = 12451841U;
		/// <summary>
		/// Default hotkey codes, passed as fallback arguments by the hotkey getters;
		/// HotKeyShowMainwindowFinal also falls back to the show-window default when the stored
		/// code is 0.
		/// </summary>
		public const uint HotKeyCaptureScreenDef = 5242883U;
		internal MainWindowSetting()
		{
			// Starts LiveUpdateTime at "next", the same value its getter reports for null.
			this.liveUpdateTime = "next";
		}

		#region 需要持久化存储到服务器的属性列表
		
		/// <summary>
		/// Each ProposedData property here stores under a key equal to its own name, which LoadXml
		/// relies on because it writes entries under the XML element name; the internal setters
		/// limit changes to this assembly.
		/// </summary>
		[ConfigCategory(ConfigCategory.User)]
		public ProposedData<int> GroupByMode
		{
			get
			{
				return InnerGetPropertyValue<ProposedData<int>>("GroupByMode", new ProposedData<int>(0));
			}
			internal set
			{
				InnerSetPropertyValue<ProposedData<int>>("GroupByMode", value);
			}
		}
		[ConfigCategory(ConfigCategory.User)]
		public ProposedData<int> DisplayMode
		{
			get
			{
				return InnerGetPropertyValue<ProposedData<int>>("DisplayMode",new ProposedData<int>(1));
			}
			internal set
			{
				InnerSetPropertyValue<ProposedData<int>>("DisplayMode", value);
			}
		}

		[ConfigCategory(ConfigCategory.User)]
		public ProposedData<bool> ShowOnlineContactOnly		
		{
			get
			{
				return InnerGetPropertyValue<ProposedData<bool>>("ShowOnlineContactOnly",new ProposedData<bool>(false));
			}
			internal set
			{
				InnerSetPropertyValue<ProposedData<bool>>("ShowOnlineContactOnly", value);

			}
		}

		/// <summary>
		/// 是否显示最新消息
		/// </summary>
		public ProposedData<bool> ShowMoreDetails
		{
			// Unlike the three properties above, this one has a public setter and no
			// ConfigCategory attribute.
			get
			{
				return InnerGetPropertyValue<ProposedData<bool>>("ShowMoreDetails",new ProposedData<bool>(true));
			}
			set
			{
				InnerSetPropertyValue<ProposedData<bool>>("ShowMoreDetails", value);
			}
		}
		
		#endregion

		#region 需要持久化存到本地配置下的属性列表

		/// <summary>
		/// Kept in a field, not in the dictionary, so it changes only through the setter and the
		/// two local loaders; ToLocalUserCfg writes it inside CDATA.
		/// </summary>
		string _TreeExpandStatus = string.Empty;
		/// <summary>
		/// 联系人分组折叠状态
		/// </summary>
		[ConfigCategory(ConfigCategory.User)]
		public string TreeExpandStatus
		{
			get	{ return this._TreeExpandStatus; }
			set { this._TreeExpandStatus = value; }
		}

		/// <summary>
		/// Field-backed like _TreeExpandStatus; the loaders pass it to bool.TryParse as the out
		/// target, so unreadable text sets it to false.
		/// </summary>
		private bool _ShowMouseTrails = false;
		/// <summary>
		/// 显示鼠标轨迹效果
		/// </summary>
		[ConfigCategory(ConfigCategory.User)]
		public bool ShowMouseTrails
		{
			get { return this._ShowMouseTrails; }
			set { this._ShowMouseTrails = value; }
		}
		/// <summary>
		/// Dictionary-backed window option with true as the fallback argument; LoadWndXml assigns
		/// it only when the text parses, so a bad value keeps the one already held.
		/// </summary>
		public bool AutoPopup
		{
			get
			{
				return InnerGetPropertyValue<bool>("AutoPopup", true);
			}
			set
			{
				InnerSetPropertyValue<bool>("AutoPopup", value);
			}
		}

		/// <summary>
		/// 窗口总是在最前面
		/// </summary>
		public bool TopMost
		{
			get
			{
				return InnerGetPropertyValue<bool>("TopMost", false);
			}
			set
			{
				InnerSetPropertyValue<bool>("TopMost", value);
			}
		}

		/// <summary>
		/// 窗口吸附到桌面边缘
		/// </summary>
		public bool WindowsAnchor
		{
			get
			{
				return InnerGetPropertyValue<bool>("WindowsAnchor", true);
			}
			set
			{
				InnerSetPropertyValue<bool>("WindowsAnchor", value);
			}
		}

		/// <summary>
		/// 显示主窗口热键
		/// </summary>
		public uint HotKeyShowMainwindow
		{
			get
			{
				// Stored under the key "HotKey", not "HotKeyShowMainwindow", although the XML
				// element uses the longer name.
				return InnerGetPropertyValue<uint>("HotKey", HotKeyShowMainwindowDef);
			}
			set
			{
				InnerSetPropertyValue<uint>("HotKey", value);
			}
		}

		/// <summary>
		/// 隐藏主窗口热键
		/// </summary>
		public uint HotKeyHideMainwindow
		{
			get
			{
				// Reports 0 when nothing is stored under "HotKeyHide".
				return InnerGetPropertyValue<uint>("HotKeyHide", 0);
			}
			set
			{
				InnerSetPropertyValue<uint>("HotKeyHide", value);
			}
		}

		/// <summary>
		/// 截图
		/// </summary>
		public uint HotKeyCaptureScreen
		{
			get
			{
				return InnerGetPropertyValue<uint>("CaptureScreen", HotKeyCaptureScreenDef);
			}
			set
			{
				InnerSetPropertyValue<uint>("CaptureScreen", value);
			}
		}
		
		/// <summary>
		/// 显示主窗口热键，如果为0，则返回默认的键
		/// </summary>
		public uint HotKeyShowMainwindowFinal
		{
			get
			{
				// A stored 0, which the loaders produce when uint.TryParse fails on the element
				// text, falls back to HotKeyShowMainwindowDef; any other code is returned as
				// stored.
				if (this.HotKeyShowMainwindow != 0)
					return this.HotKeyShowMainwindow;
				else
					return HotKeyShowMainwindowDef;
			}
		}

		public int AutoHideSeconds
		{
			get
			{
				// Fallback argument is 30; the value is not range-checked here, and LoadWndXml
				// stores 0 when the text is not a number.
				return InnerGetPropertyValue<int>("AutoHideSeconds", 30);
			}
			set
			{
				InnerSetPropertyValue<int>("AutoHideSeconds", value);
			}
		}

		public bool AutoHide
		{
			get
			{
				return InnerGetPropertyValue<bool>("AutoHide", false);
			}
			set
			{
				InnerSetPropertyValue<bool>("AutoHide", value);
			}
		}

		/// <summary>
		/// The last window bounds are plain fields starting at 0; LoadWndXml writes the fields
		/// directly and ToWndXml reads them through the properties.
		/// </summary>
		int _lastX = 0;

		public int LastPostionX
		{
			get { return _lastX; }
			set { _lastX = value; }
		}

		int _lastY = 0;

		public int LastPostionY
		{
			get { return _lastY; }
			set { _lastY = value; }
		}

		int _lastWidth = 0;

		public int LastWidth
		{
			get { return _lastWidth; }
			set { _lastWidth = value; }
		}

		int _lastHeight = 0;

		public int LastHeight
		{
			get { return _lastHeight; }
			set { _lastHeight = value; }
		}


		/// <summary>
		/// 上次更新已读时间的方式
		/// </summary>
		string liveUpdateTime;
		/// <summary>
		/// The setter keeps the text as given and the getter lowercases it, so "Next" is stored as
		/// set but read back as "next"; null reads as "next".
		/// </summary>
		public string LiveUpdateTime
		{
			get
			{
				if (this.liveUpdateTime == null)
					return "next";
				return liveUpdateTime.ToLower();
			}
			set
			{
				liveUpdateTime = value;
			}
		}

		#endregion

		#region 生成XML
		/// <summary>
		/// 加载配置，服务器端
		/// </summary>
		/// <param name="xmlNode"></param>
		public void LoadXml(XmlNode xmlNode)
		{
			// Server-side load: each child element's name becomes the dictionary key, so element
			// names must match the property keys above.
			foreach (XmlNode node in xmlNode.ChildNodes)
			{
				switch (node.Name)
				{
					// The two bool options use bool.TryParse, which accepts true or false in any
					// letter case and yields false otherwise; passing the bool relies on an
					// implicit conversion to ProposedData<bool>.
					case "ShowOnlineContactOnly":
					case "ShowMoreDetails":
						{
							bool tmp = false;
							bool.TryParse(node.InnerText, out tmp);
							InnerSetPropertyValue<ProposedData<bool>>(node.Name, tmp);
							break;
						}
					// Every other element, known or not, is stored as ProposedData<int> under its
					// own name; non-numeric text becomes 0.
					default:
						{
							int d = 0;
							int.TryParse(node.InnerText, out d);
							InnerSetPropertyValue<ProposedData<int>>(node.Name, d);
							break;
						}
				}
			}
		}

		/// <summary>
		/// 加载配置，客户端
		/// </summary>
		/// <param name="xmlNode"></param>
		public void LoadWndXml(XmlNode xmlNode)
		{
			// Client-side window load: unlisted elements are ignored, and each recognised one
			// overwrites the current value, so an element absent from the XML keeps the value
			// already held.
			foreach (XmlNode node in xmlNode.ChildNodes)
			{
				bool b = false;
				int i = 0;
				switch (node.Name)
				{
					case "WindowsAnchor":
						// bool.TryParse sets b to false when the text does not parse, so a bad
						// value turns these options off.
						bool.TryParse(node.InnerText, out b);
						this.WindowsAnchor = b;
						break;
					case "TopMost":
						bool.TryParse(node.InnerText, out b);
						this.TopMost = b;
						break;
					case "HotKeyShowMainwindow":
						uint showMainKey = 0;
						// uint.TryParse gives 0 for text that is empty, negative or above
						// uint.MaxValue; a 0 show-window code is then replaced by the default
						// through HotKeyShowMainwindowFinal.
						uint.TryParse(node.InnerText, out showMainKey);
						this.HotKeyShowMainwindow = showMainKey;
						break;
					case "HotKeyHideMainwindow":
						uint hideMainKey = 0;
						uint.TryParse(node.InnerText, out hideMainKey);
						this.HotKeyHideMainwindow = hideMainKey;
						break;

					case "HotKeyCaptureScreen":
						uint captureKey = 0;
						uint.TryParse(node.InnerText, out captureKey);
						this.HotKeyCaptureScreen = captureKey;
						break;
					case "AutoPopup":
						if (bool.TryParse(node.InnerText, out b))
							this.AutoPopup = b;
						break;
					case "AutoHide":
						bool.TryParse(node.InnerText, out b);
						this.AutoHide = false;
						break;
					case "AutoHideSeconds":
						int.TryParse(node.InnerText, out i);
						this.AutoHideSeconds = i;
						break;
					// Bounds go straight to the backing fields; for example "<LastX>-8</LastX>"
					// stores -8 and "abc" stores 0.
					case "LastX":
						int.TryParse(node.InnerText, out i);
						this._lastX = i;
						break;
					case "LastY":
						int.TryParse(node.InnerText, out i);
						this._lastY = i;
						break;
					case "LastWidth":
						int.TryParse(node.InnerText, out i);
						this._lastWidth = i;
						break;
					case "LastHeight":
						int.TryParse(node.InnerText, out i);
						this._lastHeight = i;
						break;
					case "LiveUpdateTime":
						try
						{
							this.LiveUpdateTime = node.InnerText;

						}
						catch { this.LiveUpdateTime = "next"; }
						break;
					default: break;
				}
			}
		}
		/// <summary>
		/// Builds the server-side fragment from the four contact-list properties, each formatted
		/// through ProposedData's own ToString; LoadXml reads these element names back.
		/// </summary>
		public override string ToString()
		{
			string xml = string.Format("<{0}>", "MainWindowSetting");
			xml += string.Format("<{0}>{1}</{0}>", "GroupByMode", GroupByMode);
			xml += string.Format("<{0}>{1}</{0}>", "DisplayMode", DisplayMode);
			xml += string.Format("<{0}>{1}</{0}>", "ShowOnlineContactOnly", ShowOnlineContactOnly);
			xml += string.Format("<{0}>{1}</{0}>", "ShowMoreDetails", ShowMoreDetails);
			xml += string.Format("</{0}>", "MainWindowSetting");
			xml += string.Format("<{0}>{1}</{0}>", "LiveUpdateTime", this.LiveUpdateTime);
			return xml;
		}

		/// <summary>
		/// Builds the window fragment; every element written here has a matching case in
		/// LoadWndXml, and bools come out as "True" or "False", which bool.TryParse accepts.
		/// </summary>
		public string ToWndXml()
		{
			string xml = "<MainWindowSetting>";
			xml += string.Format("<TopMost>{0}</TopMost>", this.TopMost);
			xml += string.Format("<HotKeyShowMainwindow>{0}</HotKeyShowMainwindow>", this.HotKeyShowMainwindow);
			xml += string.Format("<HotKeyHideMainwindow>{0}</HotKeyHideMainwindow>", this.HotKeyHideMainwindow);
			xml += string.Format("<HotKeyCaptureScreen>{0}</HotKeyCaptureScreen>", this.HotKeyCaptureScreen);
			xml += string.Format("<AutoPopup>{0}</AutoPopup>", this.AutoPopup.ToString());
			xml += string.Format("<AutoHide>{0}</AutoHide>", this.AutoHide.ToString());
			xml += string.Format("<AutoHideSeconds>{0}</AutoHideSeconds>", this.AutoHideSeconds);
			xml += string.Format("<LastX>{0}</LastX>", this.LastPostionX);
			xml += string.Format("<LastY>{0}</LastY>", this.LastPostionY);
			xml += string.Format("<LastWidth>{0}</LastWidth>", this.LastWidth);
			xml += string.Format("<LastHeight>{0}</LastHeight>", this.LastHeight);
			xml += string.Format("<WindowsAnchor>{0}</WindowsAnchor>", this.WindowsAnchor);
			xml += string.Format("<LiveUpdateTime>{0}</LiveUpdateTime>", this.LiveUpdateTime);
			xml += string.Format("</MainWindowSetting>");
			return xml;
		}

		/// <summary>
		/// Removes window option keys from the dictionary by name; the bound and tree fields are
		/// untouched because they live outside the dictionary.
		/// </summary>
		public void ClearWndCfg()
		{
			TryRemove("WindowsAnchor");
			TryRemove("TopMost");
			TryRemove("HotKeyShowMainwindow");
			TryRemove("HotKeyHideMainwindow");
			TryRemove("AutoPopup");
			TryRemove("AutoHide");
			TryRemove("AutoHideSeconds");
			TryRemove("LastX");
			TryRemove("LastY");
			TryRemove("LastWidth");
			TryRemove("LastHeight");
			TryRemove("LiveUpdateTime");
		}
		#endregion



		#region IUserConfig 成员

		/// <summary>
		/// Root element name used by the XML builders in this class.
		/// </summary>
		public string RootNode
		{
			get { return "MainWindowSetting"; }
		}

		/// <summary>
		/// Older local format: only tree state and mouse trails are read, and other children are
		/// ignored.
		/// </summary>
		public void LoadLocalUserCfg(XmlNode node)
		{
			foreach (XmlNode child in node.ChildNodes)
			{
				switch (child.Name)
				{
					case "TreeExpandStatus":
						this._TreeExpandStatus = child.InnerText;
						break;
					case "ShowMouseTrails":
						bool.TryParse(child.InnerText, out this._ShowMouseTrails);
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// V4 local format: besides this class's own fields and hotkeys, it fills options on the
		/// passed userSetting, which must be non-null whenever those elements occur.
		/// </summary>
		public void LoadLocalUserCfgV4(XmlNode node, UserSetting userSetting)
		{
			foreach (XmlNode settingNode in node.ChildNodes)
			{
				switch (settingNode.Name)
				{
					case "TreeExpandStatus":
						this._TreeExpandStatus = settingNode.InnerText;
						break;
					case "ShowMouseTrails":
						bool.TryParse(settingNode.InnerText, out this._ShowMouseTrails);
						break;
					case "HotKeyShowMainwindow":
						uint showMainKey = 0;
						uint.TryParse(settingNode.InnerText, out showMainKey);
						this.HotKeyShowMainwindow = showMainKey;
						break;
					case "HotKeyHideMainwindow":
						uint hideMainKey = 0;
						uint.TryParse(settingNode.InnerText, out hideMainKey);
						this.HotKeyHideMainwindow = hideMainKey;
						break;

					case "HotKeyCaptureScreen":
						uint captureKey = 0;
						uint.TryParse(settingNode.InnerText, out captureKey);
						this.HotKeyCaptureScreen = captureKey;
						break;
					// bool.Parse throws on unreadable text, and each catch stores a fixed default
					// instead: false for the Hidden options and ExitOnClickX, true for
					// MiniMainWndOnClickX.
					case "HiddenBanner":
						try
						{
							userSetting.HiddenBanner = bool.Parse(settingNode.InnerText);
						}
						catch
						{
							userSetting.HiddenBanner = false;
						}
						break;
					case "HiddenMsgType":
						try
						{
							userSetting.HiddenMsgType = bool.Parse(settingNode.InnerText);
						}
						catch
						{
							userSetting.HiddenMsgType = false;
						}
						break;
					case "HiddenTab":
						try
						{
							userSetting.HiddenTab = bool.Parse(settingNode.InnerText);
						}
						catch
						{
							userSetting.HiddenTab = false;
						}
						break;
					case "MiniMainWndOnClickX":
						try
						{
							userSetting.MiniMainWndOnClickX = bool.Parse(settingNode.InnerText);
						}
						catch
						{
							userSetting.MiniMainWndOnClickX = true;
						}
						break;
					case "ExitOnClickX":
						try
						{
							userSetting.ExitOnClickX = bool.Parse(settingNode.InnerText);
						}
						catch
						{
							userSetting.ExitOnClickX = false;
						}
						break;
					case "ColorSetting":
						try
						{
							userSetting.ColorSetting = settingNode.InnerText;
						}
						catch
						{
							userSetting.ColorSetting = string.Empty;
						}
						break;
					case "OpacitySetting":
						try
						{
							// Opacity is clamped to the range 0.3 to 1: 1.5 becomes 1, 0.1 becomes
							// 0.3, 0.6 is kept, and text that double.Parse rejects gives 1.
							double opacity = double.Parse(settingNode.InnerText);
							if (opacity > 1)
								opacity = 1;
							else if (opacity < 0.3)
								opacity = 0.3;
							userSetting.OpacitySetting = opacity;
						}
						catch
						{
							userSetting.OpacitySetting = 1;
						}
						break;
					case "SkinName":
						// The skin name is wrapped in a new ProposedData<string> without any
						// parsing or checking.
						userSetting.SkinSetting.CurrentSkinName = new ProposedData<string>(settingNode.InnerText);
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Writes the V4 local fragment read by LoadLocalUserCfgV4; the caller's builder content
		/// goes in just before the closing tag, and CDATA lets TreeExpandStatus hold characters
		/// like &lt; and &amp; without escaping.
		/// </summary>
		public string ToLocalUserCfg(StringBuilder mianWndBuilder)
		{
			string xml = string.Format("<{0}>", "MainWindowSetting");
			xml += string.Format("<{0}><![CDATA[{1}]]></{0}>", "TreeExpandStatus", this.TreeExpandStatus);
			xml += string.Format("<{0}>{1}</{0}>", "ShowMouseTrails", this.ShowMouseTrails);
			xml += string.Format("<HotKeyShowMainwindow>{0}</HotKeyShowMainwindow>", this.HotKeyShowMainwindow);
			xml += string.Format("<HotKeyHideMainwindow>{0}</HotKeyHideMainwindow>", this.HotKeyHideMainwindow);
			xml += string.Format("<{0}>{1}</{0}>", "HotKeyCaptureScreen", this.HotKeyCaptureScreen);
			xml += mianWndBuilder.ToString();
			xml += string.Format("</{0}>", "MainWindowSetting");
			return xml;
		}

		public string ToLocalUserCfg()
		{
			// The parameterless form always throws; local config is written through the
			// StringBuilder overload.
			throw new Exception("升级到V4版的配置。此方法已经被废弃");
		}

		/// <summary>
		/// Removes the server-side contact-list keys by name.
		/// </summary>
		public void ClearUserCfg()
		{
			TryRemove("GroupByMode");
			TryRemove("DisplayMode");
			TryRemove("ShowOnlineContactOnly");
		}

		public void ClearLocalUserCfg()
		{
		}

		#endregion
		/// <summary>
		/// Runs both user clears; ClearLocalUserCfg has an empty body, so only the three keys in
		/// ClearUserCfg are removed.
		/// </summary>
		internal override void Clear()
		{
			ClearUserCfg();
			ClearLocalUserCfg();
		}
		/// <summary>
		/// Internal entry point to the base class's reset of proposed values.
		/// </summary>
		internal void ResetProposedProperties()
		{
			InnerResetProposedProperties();
		}
	}
}
