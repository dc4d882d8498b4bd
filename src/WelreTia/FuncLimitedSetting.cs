/*
 * Answers whether client features are limited, either with fixed values or by comparing the server
 * version from the system settings with a threshold version. SystemSetting must be assigned before
 * the version-based properties are read.
 */
using System;

namespace WelreTia
{
    /// <summary>
    /// 功能是否受限制配置
    /// </summary>
    public static class FuncLimitedSetting
    {
        private static SystemSetting _sysSetting;

        /// <summary>
        /// This is write-only. Until it is assigned, _sysSetting is null, and reading
        /// SmsSendOfLeavingLimited or QueryScheduleSmsQuotaLimited throws NullReferenceException.
        /// </summary>
        internal static SystemSetting SystemSetting { set { _sysSetting = value; } }

        /// <summary>
        /// 积分功能功能是否受限制
        /// </summary>
        public static bool ScorFuncLimited
        {
            get 
            {
                // Fixed answer; the server version is not consulted.
                return false;
            }
        }
        /// <summary>
        /// 手机邮箱功能是否受限制
        /// </summary>
        public static bool MobileEmailFuncLimited
        {
            get 
            {
                return false;
            }
        }

        /// <summary>
        /// SSI加密登录功能是否受限制
        /// </summary>
        public static bool SSIEncryptLoginLimited
        {
            get 
            {
                return false;
            }
        }
        /// <summary>
        /// 发送定制短信功能是否受限制
        /// 这是指飞信客户端是否支持发送定制短信，而不是说飞信客户端与服务器的通信
        /// </summary>
        public static bool SmsSendOfLeavingLimited
        {
            get
            {
                // An empty server version counts as limited. Otherwise System.Version compares the
                // versions part by part: a server version of "2.4.1.1230" equals the threshold and
                // is not limited, while "2.4.0.9999" is lower and stays limited. Text that Version
                // cannot parse throws from this getter.
                if (_sysSetting.ServerUriSetting.ServerVersion != string.Empty)
                {
                    Version ver = new Version(_sysSetting.ServerUriSetting.ServerVersion);
                    if (ver >= SendSMSOfLeavingLimitedVer)
                    {
                        return false;
                    }
                    return true;
                }
                return true;
                 
            }
        }

        /// <summary>
        /// 查询定制短信无损通数功能是否受限制
        /// </summary>
        public static bool QueryScheduleSmsQuotaLimited
        {
            get
            {
                if (_sysSetting.ServerUriSetting.ServerVersion != string.Empty)
                {
                    Version ver = new Version(_sysSetting.ServerUriSetting.ServerVersion);
                    if (ver >= QueryScheduleSmsQuotaLimitedVer)
                    {
                        return false;
                    }
                    return true;
                }
                return true;
            }
        }
        public static bool Server0930Limited
        {
            get
            {
                // Fixed values that ignore the server version: this one always reports limited,
                // and Server0630Limited never does.
                return true;
            }
        }

        public static bool Server0630Limited
        {
            get
            {
                return false;
            }
        }

        private static Version ScoreLimitedVer = new Version("2.4.0.1130");
        private static Version MobileEmailLimitedVer = new Version("2.4.1.1230");
        private static Version SSIEncryptLoginLimitedVer = new Version("2.4.0.1130");
        private static Version SendSMSOfLeavingLimitedVer = new Version("2.4.1.1230");
        private static Version QueryScheduleSmsQuotaLimitedVer = new Version("2.6.0.0530");

    }
}
