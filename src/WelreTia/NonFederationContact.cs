/*
 * Base for contacts outside the federation. It adds a mobile number read from personal info, two
 * Crbt values kept only on this object, and a display name backed by personal info.
 */
using Zenmevio.Common.PersonalInfo;

namespace WelreTia
{
    /// <summary>
    /// 非联盟用户联系人类
    /// </summary>
    public abstract class NonFederationContact : Contact
    {
        #region 构造函数
        protected NonFederationContact(User owner, string uri)
            : base(owner, uri)
        {
        }

        protected NonFederationContact(User owner, string uri, bool getInfo)
            : base(owner, uri, getInfo)
        {
        }
        #endregion

        #region 属性
        public string MobileNo
        {
            // Read from PersonalInfo on each access, never cached here.
            get { return PersonalInfo.MobileNo; }
        }

        /// <summary>
        /// 该联系人彩铃
        /// 联系人向自己上传的彩铃，自己可以设定给该联系人使用
        /// </summary>
        private string _crbtToBuddy = null;
        public string CrbtToBuddy
        {
            get
            {
                return this._crbtToBuddy;
            }
            set
            {
                this._crbtToBuddy = value;
            }
        }


        /// <summary>
        /// 当前用户彩铃
        /// 向联系人上传的彩铃，联系人可以设定给自己使用
        /// </summary>
        private string _crbtToMe = null;
        public string CrbtToMe
        {
            get
            {
                return this._crbtToMe;
            }
            set
            {
                this._crbtToMe = value;
            }
        }

        public override string DisplayName
        {
            get
            {
                return this.PersonalInfo.DisplayName;
            }
            internal set
            {
                // The new name replaces Name as a user-set clone, and UpdateDisplayName must run
                // afterwards so the getter returns the recomputed name; the setter is internal, so
                // only this assembly can rename.
                this.PersonalInfo.Name = this.PersonalInfo.Name.CloneWithUserSetValue(value, string.Empty);
                this.PersonalInfo.UpdateDisplayName();
            }
        }
        #endregion
    }
}
