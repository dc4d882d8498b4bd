/*
 * Represents a chat-friend contact, which allows invites but not SMS, portrait reuse or editing
 * the user-set profile. Deletion is asynchronous: AsyncDelete sends a DeleteChatFriendV4 SIP
 * request carrying the friend's internal id. The final-response handler then either updates the
 * owner's contact list and saved contact-list XML, or reports an error through the owner. It does
 * so using the AsyncBizOperation stored on the request. The class also writes a minimal "c"
 * element for the stored contact list.
 */
using System;
using System.IO;
using System.Xml;

using Zenmevio.Client;
using Zenmevio.Client.Base;
using WelreTia;

using Zenmevio.Base;
using Zenmevio.Base.Sipc;
using Zenmevio.Common;
using Zenmevio.Utils;
using Zenmevio.Client.Utils;
using System.Xml.XPath;
using Zenmevio.Client.Resource;

namespace WelreTia
{
    public class ChatFriend : ZenmevioContact
    {
        public ChatFriend(User owner, string uri) : base(owner, uri) { }
        public ChatFriend(User owner, string uri, bool getInfo) : base(owner, uri, getInfo) { }
        public override ContactType Type
        {
            get { return ContactType.ChatFriend; }
        }
        public override bool EnableInvite
        {
            get { return true; }
        }

        public override bool EnableSMS
        {
            get { return false; }
        }
        public override bool CanSaveAndUseMyPortrait
        {
            get { return false; } 
        }
        public override bool EnableEditUserSetProfile
        {
            get
            {
                return false;
            }
        }

        
        /// <summary>
        /// Returns true as soon as the request is sent. The real outcome arrives later in
        /// finalResponse_AsyncDelete, and any failure is reported there through
        /// Owner.FireZenmevioErrorInUiThread rather than through this return value.
        /// </summary>
        public override bool AsyncDelete(AsyncBizOperation op)
        {
            SipRequest req = Owner.CreateSipRequest("S");

            req.Message.AddHeader(new SipcEventHeader("DeleteChatFriendV4"));
            // The operation rides on the request so the response handler can read it back from
            // res.Request.Context and pass it along with any error.
            req.Context = op;


			StringWriter s = new StringWriter();
			// The body is nested contacts, chat-friends and chat-friend elements, and the
			// innermost element's user-id attribute is this contact's InternalId.
			XmlHelper.CreateXmlWriterForSipRequest(s, null, delegate(XmlWriter writer, object context)
			{
				writer.WriteStartElement("contacts");
				writer.WriteStartElement("chat-friends");
				writer.WriteStartElement("chat-friend");
				writer.WriteAttributeString("user-id", InternalId);
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
			});
			req.Message.Body = s.ToString();
			s.Dispose();

			ErrorHelper.HandleSendRequestErrorAndTimeout(req);

			// The handler is attached before SendSipMessage, so it is in place when the final
			// response arrives.
			req.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(finalResponse_AsyncDelete);
            SendSipMessage(req);

            return true;
        }

        private void finalResponse_AsyncDelete(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse res = e.Response;
            AsyncBizOperation op = (AsyncBizOperation)res.Request.Context;

            // An OK response must echo both a new contact-list version and the deleted friend's
            // user-id. If either is empty, an error is raised and the contact stays in the list.
            if (res.IsOK)
            {
                XmlDocument reqBody = new XmlDocument();
                reqBody.LoadXml(res.Message.Body);

                if (reqBody.DocumentElement != null)
                {
                    string version = XmlHelper.ReadXmlAttributeString(reqBody.DocumentElement.SelectSingleNode("contacts"), "version");
                    if (version.Length == 0)
                    {
                        LogHelper.LogFatalError("AsyncDeleteChatFriend,服务器返回Version错误");
                        LogHelper.LogReceivedSipMessage(res);
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgDeleteChatFriendFailed), op);
                        return;
                    }
                    string xpath = "contacts" + "/" + "chat-friends" + "/" + "chat-friend";
					string uri = XmlHelper.ReadXmlAttributeString(reqBody.DocumentElement.SelectSingleNode(xpath), "user-id");

                    if (uri.Length == 0)
                    {
                        LogHelper.LogFatalError("AsyncDeleteChatFriend,服务器返回uri错误");
                        LogHelper.LogReceivedSipMessage(res);
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgDeleteChatFriendFailed), op);
                        return;
                    }

                    // The contact is removed locally only after both checks pass, and the server's
                    // version then replaces the list's version before saving.
                    Owner.ContactList.RemoveContact(this);

                    Owner.ContactList.Version = version;
                }
                Owner.ContactList.SaveContactListXml();
            }
            else
            {
                LogHelper.LogReceivedSipMessage(res);
                // Failures map to messages: 400 to bad request, 500 to internal server error, and
                // any other status to unknown error.
                switch (res.Message.StatusCode)
                {
                    // A 404 is handled like a finished delete: the contact is dropped locally and
                    // the list saved, with no error raised.
                    case 404://Zenmevio Server Only
                        Owner.ContactList.RemoveContact(this);
                        Owner.ContactList.SaveContactListXml();
                        break;
                    case 400:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgBadRequest), op);
                        break;
                    case 500:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgSipRespInternalServerError), op);
                        break;
                    default:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgUnknownError), op);
                        break; 
                }
            }

        }

        /// <summary>
        /// 因为要支持在Contact.InnerDoGetContactInfoSipCallback中Insert调用，
        /// 因为Insert传个XmlTextWriter，所以替换成WriterContactListInfoXml。
        /// </summary>
        internal void WriteContactListInfoXml(XmlTextWriter writer)
        {
            // Unlike Buddy's "b" element, only the internal id and raw uri are stored for a chat
            // friend.
            writer.WriteStartElement("c");
            writer.WriteAttributeString("i", InternalId);
            writer.WriteAttributeString("u", Uri.Raw);
            writer.WriteEndElement();
        }
        
    }
}
