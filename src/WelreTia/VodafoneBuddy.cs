/*
 * Defines a contact type derived from FederationContact with fixed capabilities: it is hidden from
 * the contact list, has SMS and portrait reuse turned off, and allows editing of the profile the
 * user sets. Its display name is read from and written to PersonalInfo. Deleting it builds a SIP
 * request with a DeleteBuddyV4 event header and an XML body naming the buddy by InternalId, then
 * sends it. Two XML writers give this contact's fragments: one for updating its info, carrying uri
 * and nickname, and one for the contact list, carrying uri, local name, groups, relation status
 * and online notification.
 */
#define Trace
using System;

using System.Web;

using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;

using Debug = System.Diagnostics.Debug;
using Trace = System.Diagnostics.Trace;

using Zenmevio.Common;
using Zenmevio.Base.Sipc;

namespace WelreTia
{
    /// <summary>
    /// 威立通用户
    /// </summary>
    public class VodafoneBuddy : FederationContact
    {
        public VodafoneBuddy( User owner, string uri )
            : base( owner, uri )
        {
        }

        public VodafoneBuddy( User owner, string uri, bool getInfo )
            : base( owner, uri, getInfo )
        {
        }

        public override bool CanSaveAndUseMyPortrait
        {
            get { return false; }
        }

        public override ContactType Type
        {
            get
            {
                return ContactType.VodafoneBuddy;
            }
        }
        public override bool IsShowInContactList
        {
            get
            {
                return false;
            }
        }

        public override bool EnableEditUserSetProfile
        {
            get
            {
                return true;
            }
        }
        public override bool EnableSMS
        {
            get { return false; }
        }

        public override string DisplayName
        {
            get
            {
                return PersonalInfo.DisplayName;
            }
            internal set
            {
                // Name is replaced first and UpdateDisplayName runs after it, because the getter
                // returns PersonalInfo.DisplayName rather than Name.
                PersonalInfo.Name = PersonalInfo.Name.CloneWithUserSetValue( value, string.Empty );
                PersonalInfo.UpdateDisplayName();
            }
        }

        #region 添加联系人、删除联系人
        public override bool AsyncDelete( AsyncBizOperation op )
        {
            // SIP请求
            SipRequest sipRequest = Owner.CreateSipRequest( "S" );
            sipRequest.Message.AddHeader( new SipcEventHeader( "DeleteBuddyV4" ) );
            System.IO.StringWriter messageWriter = new System.IO.StringWriter();
            // Produces a contacts/buddies/buddy element with a user-id attribute. The three
            // WriteEndElement calls close the elements in reverse order of opening.
            XmlHelper.CreateXmlWriterForSipRequest( messageWriter, null, delegate( System.Xml.XmlWriter writer, object context )
            {
                writer.WriteStartElement( "contacts" );
                writer.WriteStartElement( "buddies" );
                writer.WriteStartElement( "buddy" );
                writer.WriteAttributeString( "user-id", InternalId );
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            } );
            // The body is read only after the delegate has finished writing, and the writer is
            // disposed after that.
            sipRequest.Message.Body = messageWriter.ToString();
            messageWriter.Dispose();
            ErrorHelper.HandleSendRequestErrorAndTimeout( sipRequest );

            // Both error/timeout handling and the final-response handler are set up before
            // SendSipMessage, so a response that arrives quickly still reaches them.
            sipRequest.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>( finalResponse_AsyncDelete );

            SendSipMessage( sipRequest );
            // Returns true as soon as the request is sent, before any response. The final-response
            // handler does nothing, so the outcome is not reported through this method.
            return true;
        }

        private void finalResponse_AsyncDelete( object sender, SipResponseReceivedEventArgs e )
        {
        }
        #endregion

        #region 保存联系人资料

        /// <summary>
        /// 写传真好友个人资料的XML
        /// </summary>
        /// <param name="writer">XML文本写入器</param>
        internal override void WriteContactSetInfoXml( System.Xml.XmlTextWriter writer )
        {
            // Writes one contact element holding only uri and a personal element with nickname.
            // The caller supplies any enclosing elements.
            writer.WriteStartElement( "contact" ); // contacts.contact
            writer.WriteAttributeString( "uri", Uri.Raw );
            writer.WriteStartElement( "personal" ); // contacts.contact.personal
            writer.WriteAttributeString( "nickname", PersonalInfo.Nickname );
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        #endregion

        #region WriteContactListInfoXML
        internal void WriteContactListInfoXml(System.Xml.XmlTextWriter writer)
        {
            string groupIDs = string.Empty;
            // Joins the group IDs with ";". For example, groups 1 and 3 give "1;3", and no groups
            // give an empty attribute.
            foreach( int groupID in this.BelongToGroups )
            {
                if ( groupIDs.Length > 0 )
                {
                    groupIDs += ";";
                }
                groupIDs += groupID.ToString();
            }
            writer.WriteStartElement( "buddy" );// contacts.contact-list.buddies.buddy
            writer.WriteAttributeString( "uri", this.Uri.Raw );
            writer.WriteAttributeString( "local-name", this.InnerLocalName );
            writer.WriteAttributeString( "buddy-lists", groupIDs );

            // A null RelationStatus is written as "0".
            writer.WriteAttributeString( "relation-status", ( this.RelationStatus ?? 0 ).ToString() );

            // The boolean is written as "1" or "0".
            writer.WriteAttributeString( "online-notify", ( this.OnlineNotify ? "1" : "0" ) );
            
            writer.WriteEndElement();
        }
        #endregion
    }
}
