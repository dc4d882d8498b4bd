/*
 * Six independent boolean progress markers for the password-change steps, each false until set.
 * The class holds no logic linking them, and PasswordData creates one instance by default.
 */
namespace WelreTia.Password
{
    public class PasswordFlag
    {
        /// <summary>
        /// Setting one flag leaves the others unchanged, so resetting means clearing each flag or
        /// assigning a new PasswordFlag through PasswordData.Flag.
        /// </summary>
        private bool _SysCfgInited = false;
        public bool SysCfgInited
        {
            get { return _SysCfgInited; }
            set { _SysCfgInited = value; }
        }

        private bool _SmsRequestSended = false;
        public bool SmsRequestSended
        {
            get { return _SmsRequestSended; }
            set { _SmsRequestSended = value; }
        }

        private bool _certPicRecived = false;
        public bool CertPicRecived
        {
            get { return _certPicRecived; }
            set { _certPicRecived = value; }
        }

        private bool _AgreementRecived = false;
        public bool AgreementRecived
        {
            get { return _AgreementRecived; }
            set { _AgreementRecived = value; }
        }

        private bool _SysCfgRefreshed = false;
        public bool SysCfgRefreshed
        {
            get { return _SysCfgRefreshed; }
            set { _SysCfgRefreshed = value; }
        }

        private bool _isOldProfileRetrived = false;
        public bool IsOldProfileRetrived
        {
            get { return _isOldProfileRetrived; }
            set { _isOldProfileRetrived = value; }
        }
    }
}
