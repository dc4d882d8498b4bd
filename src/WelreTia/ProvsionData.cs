/*
 * Holds the client-side state of the provisioning flow and the signed-in user's data. This covers
 * the endpoint addresses in a ProvsionUrl, the progress flags in a ProvsionFlag, and the values
 * entered or received during sign-up: mobile number, picture code and its session id, SMS code,
 * password and agreement text. It also holds subscription results and user details. Every member
 * except GetAttributeListString is a plain get/set property; that method writes the profile
 * attribute names into a personal element through XmlHelper and returns the text. Most strings
 * start empty, the images and the user start null, and the province index starts at 1.
 */
using System;
using System.Text;
using System.Drawing;
using Zenmevio.Common;
using Zenmevio.Utils;

namespace WelreTia
{
    public class ProvsionData
    {

        #region WebProvision

        /// <summary>
        /// Created together with this object, so callers can fill single addresses without building
        /// a new set; the setter replaces the whole set.
        /// </summary>
        private ProvsionUrl _ProvsionUrl = new ProvsionUrl();
        /// <summary>
        /// 获取登录地址
        /// </summary>
        public ProvsionUrl ProvsionUrl
        {
            get
            {
                return _ProvsionUrl;
            }
            set
            {
                _ProvsionUrl = value;
            }
        }

        /// <summary>
        /// Follows the same pattern as ProvsionUrl: created here, and replaceable only as a whole.
        /// </summary>
        private ProvsionFlag _flag = new ProvsionFlag();
        public ProvsionFlag Flag
        {
            get
            {
                return _flag;
            }
            set
            {
                _flag = value;
            }
        }
        /// <summary>
        /// Starts at 1 rather than 0.
        /// </summary>
        private int _ProvinceIndex = 1;
        public int ProvinceIndex
        {
            get
            {
                return _ProvinceIndex;
            }
            set
            {
                _ProvinceIndex = value;
            }
        }
        private string _Agreement = string.Empty;
        private string _mobileNo = string.Empty;
        private string _picCertCode = string.Empty;
        private string _picCertSessionId = string.Empty;
        private string _smsValiCode = string.Empty;
        private string _password = string.Empty;
        private string _SsiCredential = string.Empty;

        private string _uri = string.Empty;
        private string _freeEndMonth = string.Empty;
        /// <summary>
        /// Stays null until an image is assigned through ImgCertCode.
        /// </summary>
        private System.Drawing.Image _imgCertCode;
        /// <summary>
        /// A plain flag that nothing in this class sets; it changes only when a caller assigns
        /// IsModified.
        /// </summary>
        private bool _isModified;

        /// <summary>
        /// This flag, IsFreeUser, FreeEndMonth and Uri share their names with properties of
        /// SubscribeEventArgs. Here they start false or empty until copied in.
        /// </summary>
        private bool _isFreshUser = false;
        public bool IsFreshUser
        {
            get
            {
                return _isFreshUser;
            }
            set
            {
                _isFreshUser = value;
            }
        }

        private bool _isFreeUser = false;
        public bool IsFreeUser
        {
            get
            {
                return _isFreeUser;
            }
            set
            {
                _isFreeUser = value;
            }
        }


        /// <summary>
        /// 完全ParserID
        /// </summary>
        public string Uri
        {
            get
            {
                return _uri;
            }
            set
            {
                _uri = value;
            }
        }

        /// <summary>
        /// 免费截止月份
        /// </summary>
        public string FreeEndMonth
        {
            get
            {
                return _freeEndMonth;
            }
            set
            {
                _freeEndMonth = value;
            }
        }

        /// <summary>
        /// 协议名
        /// </summary>
        private string agreementName = "Zenmevio";
        /// <summary>
        /// Unlike the other strings here, this one starts with a fixed default name instead of
        /// empty.
        /// </summary>
        public string AgreementName
        {
            get
            {
                return agreementName;
            }
            set
            {
                agreementName = value;
            }
        }
        /// <summary>
        /// 协议内容
        /// </summary>
        public string Agreement
        {
            get
            {
                return _Agreement;
            }
            set
            {
                _Agreement = value;
            }
        }
        /// <summary>
        /// 图形验证码会话
        /// </summary>
        public string PicCertSessionId
        {
            // ProvisionCode.GetSmsValiCode expects, in order, this session id, the typed picture
            // code and the mobile number.
            get
            {
                return _picCertSessionId;
            }
            set
            {
                _picCertSessionId = value;
            }
        }
        /// <summary>
        /// 手机号
        /// </summary>
        public string MobileNo
        {
            get
            {
                return _mobileNo;
            }
            set
            {
                _mobileNo = value;
            }
        }
        /// <summary>
        /// 图形验证码（用户输入的）
        /// </summary>
        public string CertPicCode
        {
            get
            {
                return _picCertCode;
            }
            set
            {
                _picCertCode = value;
            }
        }
        /// <summary>
        /// 短信验证码
        /// </summary>
        public string SmsValiCode
        {
            get
            {
                return _smsValiCode;
            }
            set
            {
                _smsValiCode = value;
            }
        }
        /// <summary>
        /// 密码
        /// </summary>
        public string Password
        {
            // Passed as a format argument to both ProvisionCode.Subscribe and
            // ProvisionCode.LoginToSsi, after the mobile number each time.
            get
            {
                return _password;
            }
            set
            {
                _password = value;
            }
        }
        /// <summary>
        /// 图形验证码
        /// </summary>
        public Image ImgCertCode
        {
            get
            {
                return _imgCertCode;
            }
            set
            {
                _imgCertCode = value;
            }
        }
        /// <summary>
        /// 是否被更新
        /// </summary>
        public bool IsModified
        {
            get
            {
                return _isModified;
            }
            set
            {
                _isModified = value;
            }
        }


        #endregion

        /// <summary>
        /// Null until it is assigned; nothing in this class creates it.
        /// </summary>
        private User _currentUser;
        public User CurrentUser
        {
            get
            {
                return _currentUser;
            }
            set
            {
                _currentUser = value;
            }
        }

        /// <summary>
        /// 头像
        /// </summary>
        private Image _portrait;
        public Image Portrait
        {
            get
            {
                return _portrait;
            }
            set
            {
                _portrait = value;
            }
        }

        /// <summary>
        /// Has no initializer, so unlike most strings here it starts null.
        /// </summary>
        private string _Carrier;
        public string Carrier
        {
            get
            {
                return _Carrier;
            }
            set
            {
                _Carrier = value;
            }
        }

        /// <summary>
        /// 属性列表
        /// </summary>
        /// <returns></returns>
        public string GetAttributeListString()
        {
            // The writer collects the XML text. It is disposed when the block ends, after ToString
            // has already produced the result.
            using (System.IO.StringWriter sw = new System.IO.StringWriter())
            {
                // Passes null as the context and a callback that writes the content. Whatever
                // XmlHelper wraps around the personal element is decided by that helper.
                XmlHelper.CreateXmlWriterForSipRequest(sw, null, delegate(System.Xml.XmlWriter writer, Object context)
                {
                    writer.WriteStartElement("personal");
                    // Builds a semicolon-separated list of 26 attribute names, with a separator
                    // after every name but the last; it starts with nickname;gender;impresa and
                    // ends with company-website.
                    StringBuilder sb = new StringBuilder();
                    sb.Append("nickname");
                    sb.Append(";");
                    sb.Append("gender");
                    sb.Append(";");
                    sb.Append("impresa");
                    sb.Append(";");
                    sb.Append("portrait-crc");
                    sb.Append(";");
                    sb.Append("name");
                    sb.Append(";");
                    sb.Append("birth-date");
                    sb.Append(";");
                    sb.Append("birthday-valid");
                    sb.Append(";");
                    sb.Append("nation");
                    sb.Append(";");
                    sb.Append("province");
                    sb.Append(";");
                    sb.Append("city");
                    sb.Append(";");
                    sb.Append("carrier-region");
                    sb.Append(";");
                    sb.Append("profile");
                    sb.Append(";");
                    sb.Append("lunar-animal");
                    sb.Append(";");
                    sb.Append("horoscope");
                    sb.Append(";");
                    sb.Append("blood-type");
                    sb.Append(";");
                    sb.Append("occupation");
                    sb.Append(";");
                    sb.Append("job-title");
                    sb.Append(";");
                    sb.Append("home-phone");
                    sb.Append(";");
                    sb.Append("work-phone");
                    sb.Append(";");
                    sb.Append("other-phone");
                    sb.Append(";");
                    sb.Append("personal-email");
                    sb.Append(";");
                    sb.Append("work-email");
                    sb.Append(";");
                    sb.Append("other-email");
                    sb.Append(";");
                    sb.Append("primary-email");
                    sb.Append(";");
                    sb.Append("company");
                    sb.Append(";");
                    // The last name gets no trailing semicolon.
                    sb.Append("company-website");
                    // The whole list goes into one attributes attribute on the personal element,
                    // which gets no child content.
                    writer.WriteAttributeString("attributes", sb.ToString());
                    writer.WriteEndElement();
                });
                return sw.ToString();
            }
        }
    }
}
