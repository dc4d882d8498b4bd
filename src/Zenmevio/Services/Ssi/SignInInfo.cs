/*
 * Holds one user's sign-in token details and copies them from any ISignInInfo, either through the
 * copy constructor or through SetSignInInfo. GetSignInInfoLen then reports the length of each
 * field, plus their total, from the current values.
 */
using System;

namespace Zenmevio.Services.Ssi
{
    /// <summary>
    /// 用户登录SSI Token信息
    /// </summary>
    public class SignInInfo : ISignInInfo
    {
        /// <summary>
        /// Strings start empty, the user type starts at None and both times start at
        /// DateTime.MinValue, so a new instance still reports lengths without failing.
        /// </summary>
        private string _userUri = string.Empty;
        private SSIUserType _userType = SSIUserType.None;
        private string _domain = string.Empty;
        private DateTime _signInTime = DateTime.MinValue;
        private DateTime _signInTimeout = DateTime.MinValue;
        private string _userIp = string.Empty;
        private string _userMobileNo = string.Empty;
        private string _usersid = string.Empty; //用户Sid

        /// <summary>
        /// 用户Sid
        /// </summary>
        public string UserSid
        {
            get { return _usersid; }
            set { _usersid = value; }
        }

        /// <summary>
        /// 用户Uri
        /// </summary>
        public string UserUri
        {
            get { return _userUri; }
            set { _userUri = value; }
        }

        /// <summary>
        /// 手机号码
        /// </summary>
        public string UserMobileNo
        {
            get { return _userMobileNo; }
            set { _userMobileNo = value; }
        }

        /// <summary>
        /// 用户域
        /// </summary>
        public string Domain
        {
            get { return _domain; }
            set { _domain = value; }
        }

        /// <summary>
        /// 用户类型
        /// </summary>
        public SSIUserType UserType
        {
            get { return _userType; }
            set { _userType = value; }
        }

        /// <summary>
        /// 登录时间
        /// </summary>
        public DateTime SignInTime
        {
            get { return _signInTime; }
            set { _signInTime = value; }
        }

        /// <summary>
        /// 登录超时时间
        /// </summary>
        public DateTime SignInTimeOut
        {
            get { return _signInTimeout; }
            set { _signInTimeout = value; }
        }

        /// <summary>
        /// 用户IP
        /// </summary>
        public string UserIp
        {
            get { return _userIp; }
            set { _userIp = value; }
        }

        #region Constructor

        public SignInInfo()
        {

        }

        /// <summary>
        /// 根据ISignInInfo初始化
        /// </summary>
        /// <param name="signInInfo"></param>
        public SignInInfo(ISignInInfo signInInfo)
        {
            // Copies all eight values in the same order as SetSignInInfo. A null argument throws a
            // NullReferenceException on the first read.
            this._userUri = signInInfo.UserUri;
            this._userType = signInInfo.UserType;
            this._signInTime = signInInfo.SignInTime;
            this._signInTimeout = signInInfo.SignInTimeOut;
            this._userIp = signInInfo.UserIp;
            this._domain = signInInfo.Domain;
            this._userMobileNo = signInInfo.UserMobileNo;
            this._usersid = signInInfo.UserSid;
        }

        #endregion

        /// <summary>
        /// Each DateTime field always counts as 8, whatever its value.
        /// </summary>
        private const int _len = 8;
        /// <summary>
        /// Returns 0 for null or empty strings and otherwise the character count as a ushort, so a
        /// null field adds nothing to the total.
        /// </summary>
        private ushort CountLen(string data)
        {
            if (string.IsNullOrEmpty(data))
                return 0;
            else
                return (ushort)data.Length;
        }

        /// <summary>
        /// 设置签名
        /// </summary>
        /// <param name="signInInfo"></param>
        public void SetSignInInfo(ISignInInfo signInInfo)
        {
            // Overwrites every field, so values left on this instance do not survive. It does the
            // same work as the copy constructor but reuses an existing object.
            this._userUri = signInInfo.UserUri;
            this._userType = signInInfo.UserType;
            this._signInTime = signInInfo.SignInTime;
            this._signInTimeout = signInInfo.SignInTimeOut;
            this._userIp = signInInfo.UserIp;
            this._domain = signInInfo.Domain;
            this._userMobileNo = signInInfo.UserMobileNo;
            this._usersid = signInInfo.UserSid;
        }

        /// <summary>
        /// Index 0 holds the sum, and indexes 1 to 8 hold the user type name, Uri, domain, IP,
        /// mobile number, the two fixed time slots and Sid. For a new instance with type None this
        /// gives 4, then 0, 0, 0, 0, 8, 8 and 0, so index 0 is 20.
        /// </summary>
        public UInt16[] GetSignInInfoLen()
        {
            int total = 9;
            UInt16[] lenData = new UInt16[total];
            lenData[0] = 0;
            // Measures the enum's text from ToString, so its length depends on the type.
            lenData[1] = CountLen(_userType.ToString()); //长度不固定
            lenData[2] = CountLen(_userUri);
            lenData[3] = CountLen(_domain);
            lenData[4] = CountLen(_userIp);
            lenData[5] = CountLen(_userMobileNo);
            lenData[6] = _len;  //SignInTime固定长度
            lenData[7] = _len;  //SignInTimeOut固定长度
            lenData[8] = CountLen(_usersid); //长度不固定

            // Starts at index 1 so the total slot is not added into itself.
            for (int indx = 1; indx < total; indx++)
                lenData[0] += lenData[indx];
            return lenData;
        }
    }
}
