/*
 * Holds the endpoint addresses for the provisioning flow: system config, picture, SMS, SSI login,
 * profile get and set, service subscription, general info, and portrait get and set. Every address
 * starts as an empty string and is a plain settable property with no validation here, so an
 * address that has not been filled reads as empty.
 */
namespace WelreTia
{
    public class ProvsionUrl
    {
        private string _UriGetSysCfg = string.Empty;
        public string UriGetSysCfg
        {
            get
            {
                return _UriGetSysCfg;
            }
            set
            {
                _UriGetSysCfg = value;
            }
        }
        private string _UriGetPic = string.Empty;
        public string UriGetPic
        {
            get
            {
                return _UriGetPic;
            }
            set
            {
                _UriGetPic = value;
            }
        }
        private string _UriGetSms = string.Empty;
        public string UriGetSms
        {
            get
            {
                return _UriGetSms;
            }
            set
            {
                _UriGetSms = value;
            }
        }
        /// <summary>
        /// ProvisionCode.LoginToSsi puts this address first, followed by the mobile number and the
        /// password as query values.
        /// </summary>
        private string _UriSsiLogin = string.Empty;
        public string UriSsiLogin
        {
            get
            {
                return _UriSsiLogin;
            }
            set
            {
                _UriSsiLogin = value;
            }
        }

        // 用于设置用户信息
        private string _UriSetProfile = string.Empty;
        /// <summary>
        /// Kept separate from UriGetProfile, so the read and write addresses can differ.
        /// </summary>
        public string UriSetProfile
        {
            get
            {
                return _UriSetProfile;
            }
            set
            {
                _UriSetProfile = value;
            }
        }
        // 用于取得用户信息
        private string _UriGetProfile = string.Empty;
        /// <summary>
        /// The _UriGetProfile field declared just above is exposed further down by UriGetProfile;
        /// this field backs UriSubSvc.
        /// </summary>
        private string _UriSubSvc = string.Empty;
        public string UriSubSvc
        {
            get
            {
                return _UriSubSvc;
            }
            set
            {
                _UriSubSvc = value;
            }
        }
        /// <summary>
        /// ProvisionCode.GetGeneralInfo puts this address before its query string, which carries
        /// four more values.
        /// </summary>
        private string _UriGetGeneralInfo = string.Empty;
        public string UriGetGeneralInfo
        {
            get
            {
                return _UriGetGeneralInfo;
            }
            set
            {
                _UriGetGeneralInfo = value;
            }
        }
        /// <summary>
        /// Reads and writes _UriGetProfile, the field declared above the subscription address.
        /// </summary>
        public string UriGetProfile
        {
            get
            {
                return _UriGetProfile;
            }
            set
            {
                _UriGetProfile = value;
            }
        }

        /// <summary>
        /// The portrait get and set addresses are separate fields, and each starts empty.
        /// </summary>
        private string _UriGetProtrait = string.Empty;
        public string UriGetProtrait
        {
            get
            {
                return _UriGetProtrait;
            }
            set
            {
                _UriGetProtrait = value;
            }
        }

        private string _UriSetProtrait = string.Empty;
        public string UriSetProtrait
        {
            get
            {
                return _UriSetProtrait;
            }
            set
            {
                _UriSetProtrait = value;
            }
        }




    }
}
