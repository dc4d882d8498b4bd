/*
 * Holds plain parameter carriers: RegisterData bundles the inputs for registration, and
 * ParamForBiz is a loosely named bag of optional values for business-layer calls. Neither type
 * checks or computes anything; each only stores what callers assign.
 */
using System.Xml.Serialization;
using Zenmevio.Common;

namespace WelreTia
{
    /// <summary>
    /// 注册使用的参数
    /// </summary>
    public struct RegisterData
    {
        /// <summary>
        /// Stored as a number, so a leading zero in a typed phone number is not kept. As a struct,
        /// a RegisterData is copied on assignment, and setting a property on the copy leaves the
        /// original unchanged. A default instance holds 0 here and null in both strings.
        /// </summary>
        private long _mobileNo;
        private string _password;
        private string _verCode;

        /// <summary>
        /// 手机号，必须的参数
        /// </summary>
        public long MobileNo
        {
            get { return _mobileNo; }
            set { _mobileNo = value; }
        }

        /// <summary>
        /// 登录密码，必须的参数
        /// </summary>
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        /// <summary>
        /// 验证码，可选的参数
        /// </summary>
        public string VerifyCode
        {
            get { return _verCode; }
            set { _verCode = value; }
        }
    }

    /// <summary>
    /// 业务层使用的参数
    /// </summary>    
    public class ParamForBiz
    {
        private User _user; //位于Core层
        /// <summary>
        /// The nullable fields let null mean "not supplied", as distinct from 0 or false.
        /// </summary>
        private int? _int1;
        private IicUri _iicUri;
        private bool? _bool1;
        private bool? _bool2;

        /// <summary>
        /// These two are plain strings, so null is simply their default.
        /// </summary>
        private string string1;
        private string string2;

        public bool? Bool2
        {
            get { return _bool2; }
            set { _bool2 = value; }
        }

        public bool? Bool1
        {
            get { return _bool1; }
            set { _bool1 = value; }
        }

        public IicUri IicUri
        {
            get { return _iicUri; }
            set { _iicUri = value; }
        }

        public int? Int1
        {
            get { return _int1; }
            set { _int1 = value; }
        }

        public User User
        {
            get { return _user; }
            set { _user = value; }
        }

        public string String1
        {
            get { return string1; }
            set { string1 = value; }
        }

        public string String2
        {
            get { return string2; }
            set { string2 = value; }
        }
    }
}
