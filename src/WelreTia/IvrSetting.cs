/*
 * Exposes IVR limits, each read by key on demand from the SystemSetting passed to the internal
 * constructor.
 */
namespace WelreTia
{
    public class IvrSetting
    {
        SystemSetting _systemSetting;
        internal IvrSetting(SystemSetting systemSetting)
        {
            _systemSetting = systemSetting;
        }


        [ConfigCategoryAttribute(ConfigCategory.System)]
        public int MaxNumForIVR
        {
            get
            {
                // 8 here and 120 below are fallbacks handed to GetPropertyValue along with each
                // key.
                return this._systemSetting.GetPropertyValue<int>("max-ivr-participants", 8);
            }
        }

        [ConfigCategoryAttribute(ConfigCategory.System)]
        public int TimeoutForIVRInvite
        {
            get
            {
                return this._systemSetting.GetPropertyValue<int>("ivr-invite-timeout", 120);
            }
        }
    }
}
