/*
 * Represents a buddy-type contact. It reports ContactType.Buddy, allows editing the user-set
 * profile, and decides when the buddy's portrait may be saved and reused. It also writes itself as
 * a compact "b" element for the stored contact list, with single-letter attributes for ids, name,
 * groups, read version, relation status, online-notify flag and permissions.
 */
using System;
using System.Xml;

using Zenmevio.Client;
using WelreTia;
using Zenmevio.Client.Base;

using Zenmevio.Base;
using Zenmevio.Base.Sipc;
using Zenmevio.Common;
using Zenmevio.Utils;
using Zenmevio.Client.Utils;
using System.Xml.XPath;


namespace WelreTia
{
    public class Buddy : ZenmevioContact
    {
        public Buddy(User owner, string uri) : base(owner, uri) { }
        public Buddy(User owner, string uri, bool getInfo) : base(owner, uri, getInfo) { }

        public override ContactType Type
        {
            get { return ContactType.Buddy; }
        }

        public override bool CanSaveAndUseMyPortrait
        {
            // True only when RelationStatus equals 1 and the portrait CRC is neither empty nor
            // "0". A null RelationStatus never equals 1, so it gives false.
            get { return this.RelationStatus == 1 && !String.IsNullOrEmpty(PersonalInfo.PortraitCrc) && PersonalInfo.PortraitCrc != "0"; }
        }

        public override bool EnableEditUserSetProfile
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 因为要支持在Contact.InnerDoGetContactInfoSipCallback中Insert调用，
        /// 因为Insert传个XmlTextWriter，所以替换成WriterContactListInfoXml。
        /// </summary>
        internal void WriterContactListInfoXml(XmlTextWriter writer)
        {
            // Group ids are joined with semicolons and no trailing separator. For example, groups
            // 3 and 7 give "3;7", and no groups give an empty "l" attribute.
            string groups = string.Empty;
            foreach (int group in BelongToGroups)
            {
                if (groups.Length > 0)
                    groups += ";";
                groups += group;
            }

            writer.WriteStartElement("b");
            writer.WriteAttributeString("i", InternalId);
            writer.WriteAttributeString("u", Uri.Raw);
            writer.WriteAttributeString("n",InnerLocalName);
            writer.WriteAttributeString("l", groups);
            writer.WriteAttributeString("f", PersonalInfo.FeikeReadVersion.Value.ToString());
            // A null relation status is written as "0" rather than left out.
            writer.WriteAttributeString("r", RelationStatus == null ? 0.ToString()
                : RelationStatus.Value.ToString());
            writer.WriteAttributeString("o", this.OnlineNotify?"1":"0");
            writer.WriteAttributeString("p", Permissions.ToString());
            
            writer.WriteEndElement();
            
        }
    }
}
