/*
 * Read-only portrait limits, file type and service URIs, each looked up on the SystemSetting given
 * to the constructor.
 */
namespace WelreTia
{
	/// <summary>
	/// 说明：头像设置项。内部持久化数据，仅限IMPS内部使用
	/// </summary>
	public class PortraitSetting : PropertyDictionary
	{
		SystemSetting _sysSetting;
		internal PortraitSetting(SystemSetting sysSetting)
		{
			_sysSetting = sysSetting;
		}

		/// <summary>
		/// 头像最大尺寸。此值是由IMPS服务器返回的，作为上载头像的依据。
		/// </summary>
		public int MaxPortraitUnit
		{
			get
			{
				// 192 here and 200 below are fallback arguments passed to the SystemSetting
				// lookup.
				return _sysSetting.GetPropertyValue<int>("MaxPortraitUnit", 192);
			}
		}

		/// <summary>
		/// 头像内容最大长度。此值是由IMPS服务器返回的，作为上载头像的依据。
		/// </summary>
		public int MaxPortraitContentLength
		{
			get
			{
				return _sysSetting.GetPropertyValue<int>("MaxPortraitContentLength", 200);
			}
		}
		/// <summary>
		/// 头像文件类型
		/// </summary>
		public string PortraitFileType
		{
			get
			{
				return _sysSetting.GetPropertyValue<string>("portrait-file-type");
			}
		}

		#region 需要持久化存储到服务器的属性列表

		public string UriDownloadPortrait
		{
			get
			{
				return _sysSetting.GetPropertyValue<string>("get-portrait");
			}
		}

		public string UriUploadPortrait
		{
			get
			{
				// UriUploadPortrait and UriSetPortrait read the same "set-portrait" key and so
				// return the same value.
				return _sysSetting.GetPropertyValue<string>("set-portrait");
				
			}
		}

		public string UriSetPortrait
		{
			get
			{
				return _sysSetting.GetPropertyValue<string>("set-portrait");
			}
		}

		public string UriDelPortrait
		{
			get
			{
				return _sysSetting.GetPropertyValue<string>("del-portrait");
			}
		}

		#endregion


	}
}
