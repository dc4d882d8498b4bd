/*
 * Read-only view over a SystemSetting that exposes message-length and SMS limits, each read by a
 * fixed property key. Several of the reads pass a default value to GetPropertyValue.
 */
namespace WelreTia
{
	public class SysSmsSetting
	{
		SystemSetting _systemSetting;
		internal SysSmsSetting(SystemSetting systemSetting)
		{
			_systemSetting = systemSetting;
		}

		[ConfigCategory(ConfigCategory.System)]
		public int MaxMsgLenOnline
		{
			get { return _systemSetting.GetPropertyValue<int>("max-msg-length"); }
		}

		[ConfigCategory(ConfigCategory.System)]
		public int MaxMsgLenSmsOnline
		{
			get { return _systemSetting.GetPropertyValue<int>("max-sms-length"); }
		}

		[ConfigCategory(ConfigCategory.System)]
		public int MaxSmsNumPerMsg
		{
			get { return _systemSetting.GetPropertyValue<int>("max-msg-convert-sms"); }
		}

		[ConfigCategory(ConfigCategory.System)]
		public int MaxUnicodeSmsLen
		{
			get { return _systemSetting.GetPropertyValue<int>("max-sms-unicode");  }
		}

        /// <summary>
        /// This one is in the LocalFixed category, unlike the System-category limits around it, and
        /// passes 16 as its default.
        /// </summary>
        [ConfigCategory(ConfigCategory.LocalFixed)]
        public int MaxFriendsNumBatchSms
        {
            get { return _systemSetting.GetPropertyValue<int>("batch-sms-max-receivers", 16); }
        }

		[ConfigCategory(ConfigCategory.System)]
		public int MaxDirectSmsBatchReceivers
		{
			// Passes 3 as the default value; LiteUserFreeSmsCount below does the same.
			get { return _systemSetting.GetPropertyValue<int>("batch-directsms-max-receivers", 3); }
		}

		[ConfigCategory(ConfigCategory.System)]
		public int LiteUserFreeSmsCount
		{
			get { return _systemSetting.GetPropertyValue<int>("liteuser-freesms-count", 3); }
		}
	}
}
