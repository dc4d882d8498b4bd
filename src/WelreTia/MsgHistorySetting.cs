/*
 * Exposes message-history settings as read-only views over the SystemSetting passed to the
 * constructor, and stores nothing in this class's own dictionary.
 */
namespace WelreTia
{
	/// <summary>
	/// 说明：消息记录设置项。内部持久化数据，仅限IMPS内部使用
	/// </summary>
	public class MsgHistorySetting : PropertyDictionary
	{
		SystemSetting _systemSetting;
		internal MsgHistorySetting(SystemSetting systemSetting)
		{
			_systemSetting = systemSetting;
		}

		#region 需要持久化存储到服务器的属性列表

		/// <summary>
		/// 删除消息记录的URI
		/// </summary>
		[WelreTia.ConfigCategory(ConfigCategory.System)]
		public string UriDelMsgHistory
		{
			get { return _systemSetting.GetPropertyValue<string>("delete-msg-history"); }
		}

		/// <summary>
		/// 查询消息记录的URI
		/// </summary>
		[WelreTia.ConfigCategory(ConfigCategory.System)]
		public string UriQueryMsgHistory
		{
			get { return _systemSetting.GetPropertyValue<string>("query-msg-history"); }
		}
		#endregion
		public int MsgHistoryPageSize
		{
			// Page size is read from SystemSetting with 20 as the fallback argument.
			get { return _systemSetting.GetPropertyValue<int>("MsgHistoryPageSize",20); }
		}

	}
}
