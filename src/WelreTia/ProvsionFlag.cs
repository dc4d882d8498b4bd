/*
 * Holds six independent booleans that record how far the provisioning steps have got. They cover
 * system config initialised and refreshed, SMS request sent, picture and agreement received, and
 * old profile retrieved. Each one starts false, and nothing in this class links them, orders them
 * or resets them; callers set and read them.
 */
namespace WelreTia
{
    public class ProvsionFlag
    {
        private bool _SysCfgInited;
        public bool SysCfgInited
        {
            get
            {
                return _SysCfgInited;
            }
            set
            {
                _SysCfgInited = value;
            }
        }
        /// <summary>
        /// Like every flag here, this is a plain stored value with no side effect on set, so the
        /// order of setting the flags makes no difference within this class.
        /// </summary>
        private bool _SmsRequestSended;
        public bool SmsRequestSended
        {
            get
            {
                return _SmsRequestSended;
            }
            set
            {
                _SmsRequestSended = value;
            }
        }
        private bool _certPicRecived;
        public bool CertPicRecived
        {
            get
            {
                return _certPicRecived;
            }
            set
            {
                _certPicRecived = value;
            }
        }
        private bool _AgreementRecived;
        public bool AgreementRecived
        {
            get
            {
                return _AgreementRecived;
            }
            set
            {
                _AgreementRecived = value;
            }
        }
        private bool _SysCfgRefreshed;
        public bool SysCfgRefreshed
        {
            get
            {
                return _SysCfgRefreshed;
            }
            set
            {
                _SysCfgRefreshed = value;
            }
        }
        private bool _isOldProfileRetrived;
        public bool IsOldProfileRetrived
        {
            get
            {
                return _isOldProfileRetrived;
            }
            set
            {
                _isOldProfileRetrived = value;
            }
        }
        

    }
}
