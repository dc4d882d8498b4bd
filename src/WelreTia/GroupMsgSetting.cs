/*
 * Exposes group-related limits as integer properties, each read from the shared SystemSetting
 * under a fixed key with its own default value. Nothing is cached, so every read asks
 * SystemSetting again and reflects whatever it holds at that moment.
 */
using Zenmevio.Common;
using Zenmevio.Utils;

namespace WelreTia
{
    /// <summary>
    /// 群相关设置
    /// </summary>
    public class GroupMsgSetting
    {
        private SystemSetting _systemSetting;

        /// <summary>
        /// Keeps the reference it is given, so all instances built on the same SystemSetting see
        /// the same values.
        /// </summary>
        internal GroupMsgSetting(SystemSetting systemSetting)
        {
            _systemSetting = systemSetting;
        }

        /// <summary>
        /// 群分组的版本
        /// </summary>
        public int GroupCategoryVersion
        {
            get
            {
                // The second argument is passed to GetPropertyValue as the default; for the
                // group-version key that default is 0.
                return _systemSetting.GetPropertyValue<int>("groupcategory-version",0);
            }
        }
        /// <summary>
        /// 超级管理员最大个数
        /// </summary>
        public int MaxSuperadminCount
        {
            get
            {
                return _systemSetting.GetPropertyValue<int>("max-superadmin-count",2);
            }
        }
        /// <summary>
        /// 最大加入的群的个数
        /// </summary>
        public int MaxJoingroupCount
        {
            get
            {
                return _systemSetting.GetPropertyValue<int>("max-joingroup-count",10);
            }
        }
        /// <summary>
        /// 一个群最大管理员的个数
        /// </summary>
        public int MaxGroupadminCount
        {
            get
            {
                return _systemSetting.GetPropertyValue<int>("max-groupadmin-count",3);
            }
        }
        /// <summary>
        /// 一个群最大用户个数
        /// </summary>
        public int MaxGroupuserCount
        {
            get
            {
                // Keys and defaults must stay paired as written, because the key string is the
                // only link to the stored setting; here "max-groupuser-count" goes with 150.
                return _systemSetting.GetPropertyValue<int>("max-groupuser-count",150);
            }
        }
        /// <summary>
        /// 最大需要邀请的用户数量
        /// </summary>
        public int MaxJoinGroupInviteCount
        {
            get
            {
                return _systemSetting.GetPropertyValue<int>("max-joingroup-invite-count",32);
            }
        }
        /// <summary>
        /// 每日可发短信条数
        /// </summary>
        public int MaxDailySMSTime
        {
            get
            {
                // The daily and monthly SMS limits use separate keys, with defaults of 3 and 20.
                return _systemSetting.GetPropertyValue<int>("max-daily-sms-time",3);
            }
        }
        /// <summary>
        /// 每月可发的短信条数
        /// </summary>
        public int MaxMonthSMSTime
        {
            get
            {
                return _systemSetting.GetPropertyValue<int>("max-month-sms-time",20);
            }
        }
        /// <summary>
        /// 搜索群每页的数量
        /// </summary>
        public int SearchGroupPageSize
        {
            get
            {
                return _systemSetting.GetPropertyValue<int>("searchgroup-pagesize",20);
            }
        }

        public override string ToString()
        {
            // Returns object's default text, the full type name WelreTia.GroupMsgSetting, not any
            // setting values.
            return base.ToString();
        }
    }
}
