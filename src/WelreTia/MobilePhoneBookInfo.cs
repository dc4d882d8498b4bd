/*
 * Represents one phone-book entry as a Contact whose identity is a tel URI built from its mobile
 * number. It keeps the name and three numbers in read-only fields and mirrors the name and main
 * number into PersonalInfo. Its overrides make the entry show by name or number, subscribe to no
 * presence and write nothing to the contact-set XML. They also mark it as a mobile contact that is
 * not VIP and cannot use the user's portrait.
 */
using System;
using Zenmevio.Common;
using System.Xml;
using Zenmevio.Utils;

namespace WelreTia
{
    /// <summary>
    /// 由手机号添加进来的联系人
    /// </summary>
    public class MobilePhoneBookInfo : Contact
    {
        private readonly string _name;
        private readonly string _mobileNo;
        private readonly string _mobileNo_home;
        private readonly string _mobileNo_business;

        /// <summary>
        /// 手机通讯录联系人姓名
        /// </summary>
        public string Name
        {
            get
            {
                return this._name;
            }
        }

        /// <summary>
        /// 手机通讯录联系人手机号码
        /// </summary>
        public string MobileNo
        {
            get
            {
                return this._mobileNo;
            }
        }


        /// <summary>
        /// 手机通讯录联系人手机号码_家庭
        /// </summary>
        public string MobileNo_Home
        {
            get { return this._mobileNo_home; }
        }


        /// <summary>
        /// 手机通讯录联系人手机号码_工作
        /// </summary>
        public string MobileNo_Business
        {
            get { return this._mobileNo_business; }
        }
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="name">手机通讯录联系人姓名</param>
        /// <param name="mobileNo">手机通讯录联系人手机号</param>
        /// <param name="mobileNo_home">联系人手机号码_家庭</param>
        /// <param name="mobileNo_business">联系人手机号码_工作</param>
        public MobilePhoneBookInfo(User owner, string name, string mobileNo, string mobileNo_home, string mobileNo_business)
            : base(owner, IicUri.CreateTelUri(mobileNo).Raw, false)
        {
            // The base constructor has already received IicUri.CreateTelUri(mobileNo).Raw, so
            // mobileNo alone decides the contact's URI, before any field below is set.
            this._name = name;
            this._mobileNo = mobileNo;
            this._mobileNo_home = mobileNo_home;
            this._mobileNo_business = mobileNo_business;
            // Copies the name and main number into PersonalInfo so code reading contact details
            // through PersonalInfo sees the same values.
            this.PersonalInfo.MobileNo = mobileNo;
            this.PersonalInfo.Name = new ContactInfoItem<string>(name);
        }

        /// <summary>
        /// 显示名
        /// </summary>
        public override string DisplayName
        {
            get
            {
                // A null or empty name falls back to the number: name "" with mobileNo "12345"
                // displays "12345".
                if (!string.IsNullOrEmpty(this.Name))
                {
                    return _name;
                }
                else
                {
                    return this._mobileNo;
                }
            }
            // Ignores the assigned value; the display name is always derived from name and number.
            internal set
            {

            }
        }

        /// <summary>
        /// Phone-book entries never take part in presence subscription.
        /// </summary>
        internal override bool CanSubscribedPresence
        {
            get { return false; }
        }

        /// <summary>
        /// Intentionally writes nothing, so these entries add no element to the contact-set XML.
        /// </summary>
        internal override void WriteContactSetInfoXml(XmlTextWriter writer)
        {
        }

        public override ContactType Type
        {
            get { return ContactType.MobileContact; }
        }

        public override bool IsVip
        {
            get
            {
                return false;
            }
        }

        public override bool CanSaveAndUseMyPortrait
        {
            get
            {
                return false;
            }
        }
    }
}
