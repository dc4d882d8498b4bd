/*
 * Keeps presence automation options (away on idle or screen saver, offline after idle hours, busy
 * in full screen) as ProposedData values in the inherited dictionary and moves them to and from a
 * server XML fragment. LoadXml reads the element names that ToString writes and uses each name as
 * the key. The IUserConfig members have empty bodies or return an empty string, so this class
 * contributes nothing to window or local user config.
 */
using System.Xml;
namespace WelreTia
{
	public class SensorSetting:PropertyDictionary,IUserConfig
	{
		internal SensorSetting()
		{
			 
		}
		#region 需要持久化存储到服务器的属性列表

		/// <summary>
		/// 当计算机处于非活动状态时，将显示离开状态的状态
		/// </summary>
		[ConfigCategory(ConfigCategory.User)]
		public ProposedData<bool> AwayOnIdle
		{
			get
			{
				// Fallback arguments in this region: away on idle true after 5 minutes, away on
				// screen saver true, offline after 2 hours, busy on full screen true.
				return InnerGetPropertyValue<ProposedData<bool>>("AwayOnIdle",new ProposedData<bool>(true));
			}
			internal set
			{
				InnerSetPropertyValue<ProposedData<bool>>("AwayOnIdle", value);
			}
		}

		/// <summary>
		/// 等待指定的支持时间将显示离开状态(分钟数)
		/// </summary>
		[ConfigCategory(ConfigCategory.User)]
		public ProposedData<int> AwayOnIdleMinutes
		{
			get
			{
				return InnerGetPropertyValue<ProposedData<int>>("AwayOnIdleMinutes", new ProposedData<int>(5));
			}
			internal set
			{
				InnerSetPropertyValue<ProposedData<int>>("AwayOnIdleMinutes", value);
			}
		}

		/// <summary>
		/// 当屏幕保护程序运行时，将显示离开状态
		/// </summary>
		[ConfigCategory(ConfigCategory.User)]
		public ProposedData<bool> AwayOnScreenSaver
		{
			get
			{
				return InnerGetPropertyValue<ProposedData<bool>>("AwayOnScreenSaver", new ProposedData<bool>(true));
			}
			internal set
			{
				InnerSetPropertyValue<ProposedData<bool>>("AwayOnScreenSaver", value);
			}
		}

		/// <summary>
		/// 计算机闲置指定的时间并且用户切换到脱机状态
		/// </summary>
		[ConfigCategory(ConfigCategory.User)]
		public ProposedData<bool> OfflineOnIdle
		{
			get
			{
				return new ProposedData<bool>(false);
			}
			internal set
			{
				InnerSetPropertyValue<ProposedData<bool>>("OfflineOnIdle", value);
			}
		}

		/// <summary>
		/// 等待指定的小时数下线
		/// </summary>
		[ConfigCategory(ConfigCategory.User)]
		public ProposedData<int> OfflineOnIdleHours
		{
			get
			{
				return InnerGetPropertyValue<ProposedData<int>>("OfflineOnIdleHours", new ProposedData<int>(2));
			}
			internal set
			{
				// The incoming value is converted to int and rewrapped, so a new ProposedData
				// built from that int is stored rather than the passed instance.
				InnerSetPropertyValue<ProposedData<int>>("OfflineOnIdleHours", new ProposedData<int>((int)value));
			}
		}

		/// <summary>
		/// 当进入全屏模式下，切换到忙状态
		/// </summary>
		[ConfigCategory(ConfigCategory.User)]
		public ProposedData<bool> BusyOnFullScreen
		{
			get
			{
				return InnerGetPropertyValue<ProposedData<bool>>("BusyOnFullScreen", new ProposedData<bool>(true));
			}
			internal set
			{
				InnerSetPropertyValue<ProposedData<bool>>("BusyOnFullScreen", value);
			}
		}
		#endregion

		public void LoadXml(XmlNode xmlNode)
		{
			foreach (XmlNode node in xmlNode.ChildNodes)
			{
				switch (node.Name)
				{
					// Only these two names are integers;
					// "<AwayOnIdleMinutes>10</AwayOnIdleMinutes>" stores 10, and "ten" stores 0.
					case "AwayOnIdleMinutes":
					case "OfflineOnIdleHours":
						{
							int d = 0;
							int.TryParse(node.InnerText, out d);
							InnerSetPropertyValue<ProposedData<int>>(node.Name, d);
							break;
						}
					// Every other element, including unknown names, is parsed as a bool and stored
					// under its own name; text other than true or false in any letter case gives
					// false.
					default:
						{
							bool tmp = false;
							bool.TryParse(node.InnerText, out tmp);
							InnerSetPropertyValue<ProposedData<bool>>(node.Name, tmp);
							break;
						}
				}
			}
		}

		/// <summary>
		/// Values are formatted by ProposedData's ToString, and the element names match the keys
		/// LoadXml uses.
		/// </summary>
		public override string ToString()
		{
			string xml = "<SensorSetting>";
			xml += string.Format("<AwayOnIdle>{0}</AwayOnIdle>", AwayOnIdle.ToString());
			xml += string.Format("<AwayOnIdleMinutes>{0}</AwayOnIdleMinutes>", AwayOnIdleMinutes.ToString());
			xml += string.Format("<AwayOnScreenSaver>{0}</AwayOnScreenSaver>", AwayOnScreenSaver.ToString());
			xml += string.Format("<OfflineOnIdle>{0}</OfflineOnIdle>", OfflineOnIdle.ToString());
			xml += string.Format("<OfflineOnIdleHours>{0}</OfflineOnIdleHours>", OfflineOnIdleHours.ToString());
			xml += string.Format("<BusyOnFullScreen>{0}</BusyOnFullScreen>",BusyOnFullScreen.ToString());
			xml += "</SensorSetting>";
			return xml;
		}

		/// <summary>
		/// Public wrapper over the base class's reset of proposed values.
		/// </summary>
		public void ResetProposedProperties()
		{
			InnerResetProposedProperties();
		}


		#region IUserConfig 成员

		public string RootNode
		{
			get { return "SensorSetting"; }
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

		#endregion
	}
}
