/*
 * Exposes buddy-list limits as read-only integers, each fetched by key from the SystemSetting
 * given to the internal constructor on every read, with no caching in this class.
 */
namespace WelreTia
{
    public class BuddyListSetting
    {
        SystemSetting _systemSetting;

        internal BuddyListSetting(SystemSetting systemSetting)
        {
            _systemSetting = systemSetting;
        }

        /// <summary>
        /// 最大好友数目
        /// </summary>
        [ConfigCategoryAttribute(ConfigCategory.System)]
        public int MaxBuddyNum
        {
            get
            {
                return this._systemSetting.GetPropertyValue<int>("max-buddies");
            }
        }

        /// <summary>
        /// Unlike MaxBuddyNum beside it, this limit carries no ConfigCategory attribute.
        /// </summary>
        public int MaxBlackList
        {
            get
            {
                return this._systemSetting.GetPropertyValue<int>("max-blacklist");
            }
        }  

        /// <summary>
        /// 好友
        /// </summary>
        [ConfigCategoryAttribute(ConfigCategory.System)]
        public int MaxChatFriendNum
        {
            get
            {
                return this._systemSetting.GetPropertyValue<int>("max-chat-buddies");
            }
        }

        [ConfigCategoryAttribute(ConfigCategory.System)]
        public int MaxGroupNum
        {
            get
            {
                return this._systemSetting.GetPropertyValue<int>("max-buddy-list");
            }
        }

        /// <summary>
        /// 新朋友提醒期限
        /// </summary>
        public int NewBuddyTextDays
        {
            get
            {
                // Only this read passes a fallback, 3, to GetPropertyValue; the four limits above
                // pass none.
                return this._systemSetting.GetPropertyValue<int>("NewBuddyTextDays", 3);
            }
        }
    }
}
