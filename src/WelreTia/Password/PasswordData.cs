/*
 * Holds the inputs that the ModifyPassword steps read, as plain get/set properties whose string
 * fields start empty. Each Inner method sends to its own URI property and skips the request when
 * that URI is empty. The SMS step reads PicCertSessionId, CertPicCode and MobileNo, and the submit
 * step reads MobileNo, Password and SmsValiCode, so these are filled before those calls.
 */
using System.Drawing;

namespace WelreTia.Password
{
    public class PasswordData
    {
        /// <summary>
        /// An empty MobileNo makes the configuration request send the fallback number. The SMS and
        /// submit bodies insert it as it is.
        /// </summary>
        private string _mobileNo = string.Empty;
        public string MobileNo
        {
            get { return _mobileNo; }
            set { _mobileNo = value; }
        }

        private string _uriGetSysCfg = string.Empty;
        public string UriGetSysCfg
        {
            get { return _uriGetSysCfg; }
            set { _uriGetSysCfg = value; }
        }

        private string _uriGetPic = string.Empty;
        public string UriGetPic
        {
            get { return _uriGetPic; }
            set { _uriGetPic = value; }
        }

        private string _uriModifyPassword = string.Empty;
        public string UriModifyPassword
        {
            get { return _uriModifyPassword; }
            set { _uriModifyPassword = value; }
        }

        /// <summary>
        /// Each PasswordData starts with its own PasswordFlag, with all flags false.
        /// </summary>
        private PasswordFlag _flag = new PasswordFlag();
        public PasswordFlag Flag
        {
            get { return _flag; }
            set { _flag = value; }
        }

        private Image _imgCertCode;
        public Image ImgCertCode
        {
            get { return _imgCertCode; }
            set { _imgCertCode = value; }
        }

        private string _picCertSessionId = string.Empty;
        public string PicCertSessionId
        {
            get { return _picCertSessionId; }
            set { _picCertSessionId = value; }
        }

        private string _certPicCode = string.Empty;
        public string CertPicCode
        {
            get { return _certPicCode; }
            set { _certPicCode = value; }
        }

        private string _uriGetGeneralInfo = string.Empty;
        public string UriGetGeneralInfo
        {
            get { return _uriGetGeneralInfo; }
            set { _uriGetGeneralInfo = value; }
        }

        private string _uriGetSms = string.Empty;
        public string UriGetSms
        {
            get { return _uriGetSms; }
            set { _uriGetSms = value; }
        }

        private string _smsValiCode = string.Empty;
        public string SmsValiCode
        {
            get { return _smsValiCode; }
            set { _smsValiCode = value; }
        }

        /// <summary>
        /// Held as plain text until InnerSubmit passes it through HttpWebRequestHelper.UrlEncode
        /// into the form body.
        /// </summary>
        private string _password = string.Empty;
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }
    }
}
