/*
 * Models a contact known only by a mobile number. Both constructors copy the number held by the
 * URI into PersonalInfo and reset Provision to 0, and several capability properties return fixed
 * values. SMS and MMS availability is worked out from capability flags, carrier status, relation
 * status and block state. The name setter and getter share PersonalInfo, so setting a name changes
 * what DisplayName returns. Two writers serialize the contact: a compact "b" element with
 * one-letter attributes and a semicolon-joined group list, and a nested contact/personal element
 * pair.
 */
using System;
using System.Xml;
using Zenmevio.Utils;

namespace WelreTia
{
    /// <summary>
    /// 手机好友
    /// </summary>
    public class MobileBuddy : NonFederationContact
    {
        private string _notes;

        public MobileBuddy(User owner, string uri)
            : base(owner, uri)
        {
            // Runs after the base constructor, so Uri and PersonalInfo are read as the base left
            // them.
            PersonalInfo.MobileNo = Uri.MobileNo;
            PersonalInfo.Provision = 0;
        }

        /// <summary>
        /// 是否可以保存我的形象，并作为默认形象呈现给我的受邀人
        /// </summary>
        public override bool CanSaveAndUseMyPortrait
        {
            get { return false; }
        }

        /// <summary>
        /// Same setup as the two-argument constructor, and getInfo is passed to the base unchanged.
        /// </summary>
        public MobileBuddy(User owner, string uri, bool getInfo)
            : base(owner, uri, getInfo)
        {
            PersonalInfo.MobileNo = Uri.MobileNo;
            PersonalInfo.Provision = 0;
        }


        /// <summary>
        /// 联系人类型
        /// </summary>
        public override Zenmevio.Common.ContactType Type
        {
            get { return Zenmevio.Common.ContactType.MobileBuddy; }
        }

        public override bool EnableEditUserSetProfile
        {
            get { return true; }
        }
        /// <summary>
        /// 该联系人是否可以发送短信
        /// </summary>
        public override bool EnableSMS
        {
            get 
            {
                // SMS needs C_ForceSms set in both UserCaps and Capability, and if either lacks it
                // the later checks are skipped.
                if (!UserCaps.C_ForceSms ||
                    !Capability.C_ForceSms)
                {
                    return false;
                }
                // A carrier status of NotExist turns SMS off even when both flags are set.
                if (CarrierStatus == Zenmevio.Client.CarrierStatus.NotExist)
                {
                    return false;
                }
                // Otherwise SMS is allowed only when RelationStatus is exactly 1 and the contact
                // is not blocked, and any other relation value gives false.
                return ( 
                    RelationStatus == 1 &&
                    !IsBlocked);
            }
        }

        /// <summary>
        /// 该联系人是否可以发送彩信
        /// </summary>
        public override bool EnableMMS 
        {
            get 
            {
                // MMS goes through the same three checks as EnableSMS, gated on C_SendMMS instead
                // of C_ForceSms.
                if (!UserCaps.C_SendMMS ||
                    !Capability.C_SendMMS)
                {
                    return false;
                }
                if (CarrierStatus == Zenmevio.Client.CarrierStatus.NotExist)
                {
                    return false;
                }
                return (
                    RelationStatus == 1 &&
                    !IsBlocked);
            }
        }

        public override bool IsVip
        {
            get { return false; }
        }

        public override string DisplayName
        {
            get { return PersonalInfo.DisplayName; }
            internal set
            {
                // Replaces Name with a clone that carries value as its user-set part, with an
                // empty second argument. UpdateDisplayName then refreshes what the getter returns.
                PersonalInfo.Name = PersonalInfo.Name.CloneWithUserSetValue(
                    value, string.Empty);
                PersonalInfo.UpdateDisplayName();
            }
        }

        public string Notes
        {
            get { return _notes; }
            internal set { _notes = value; }
        }

        /// <summary>
        /// 手机用户固定显示:短信在线
        /// </summary>
        public override string PresenceDesc
        {
            get { return "短信在线"; }
        }


        internal void WriteContactListInfoXml(
                 System.Xml.XmlTextWriter writer)
        {
            string groups = string.Empty;
            // Appends each group id followed by ";", so groups 3 and 7 give "3;7;", which the trim
            // below turns into "3;7". With no groups the string stays empty and "l" is written as
            // an empty attribute.
            foreach (int i in BelongToGroups)
            {
                groups += i + ";";
            }
            //去掉最后一个分号
            if (groups.Length > 0)
            {
                groups = groups.Substring(0, groups.Length - 1);
            }
            writer.WriteStartElement("b");
            writer.WriteAttributeString("i", InternalId);
            writer.WriteAttributeString("u", Uri.Raw);
            writer.WriteAttributeString("n", InnerLocalName);
            writer.WriteAttributeString("l", groups);
            writer.WriteAttributeString("r", RelationStatus.ToString());
            writer.WriteAttributeString("p", Permissions.ToString());
            writer.WriteEndElement();
        }


        internal override void WriteContactSetInfoXml(System.Xml.XmlTextWriter writer)
        {
            writer.WriteStartElement("contact");

            writer.WriteAttributeString("uri", Uri.Raw);
            // On the outer contact element, user-id is written only when InternalId is non-empty,
            // while the personal element below writes it unconditionally.
            if (!string.IsNullOrEmpty(InternalId))
            {
                writer.WriteAttributeString("user-id", InternalId);
            }
            writer.WriteStartElement("personal");
            if( !string.IsNullOrEmpty(PersonalInfo.Version) )
            {
                writer.WriteAttributeString("version", PersonalInfo.Version);
            }
            writer.WriteAttributeString("user-id", InternalId);
            writer.WriteAttributeString("name", PersonalInfo.Name.ContactSetData);
            writer.WriteAttributeString("mobile-no", MobileNo);
            writer.WriteAttributeString("carrier", Carrier);
            // Carrier status is written as the integer value of the enum rather than its name.
            XmlHelper.WriteAttributeStringNotEmpty(writer, "carrier-status", 
                ((int)this.CarrierStatus).ToString());
            XmlHelper.WriteAttributeStringNotEmpty(writer, "register-email",
                RegisterEmail);
            XmlHelper.WriteAttributeStringNotEmpty(writer, "services",
                ValueAddedService.ToServiceString());
            XmlHelper.WriteAttributeStringNotEmpty(writer, "space",
                Presence.FeikeVersion.ToString());
            // The Show flag maps to "1" or "0", so this value is never empty.
            XmlHelper.WriteAttributeStringNotEmpty(writer, "show",
                Presence.Show ? "1" : "0");
            XmlHelper.WriteAttributeStringNotEmpty(writer, "sms-online-status",
                Presence.SmsStatus.ToString());



            XmlHelper.WriteAttributeStringNotEmpty(writer, "email-binding-alias", PersonalInfo.MobileMailAlias);


            // Closes the personal element, and the next WriteEndElement closes contact. Dropping
            // either leaves an element open in the writer.
            writer.WriteEndElement();




            writer.WriteEndElement();
        }

    }
}
