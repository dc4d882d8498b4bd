/*
 * Models one contact group of a User and drives its server-side delete and rename through SIP
 * requests. AsyncDelete and AsyncUpdate check the request locally, build an XML body naming this
 * group's id, attach a final-response handler and then send. The handlers check the returned
 * version and the echoed id before they change the owner's ContactList and save it. The copy, move
 * and remove helpers only forward to the contact's PersonalInfo with a SetBuddyListsType. The
 * group with id -1 is treated specially: it cannot be deleted and shows only a total count. The
 * GetEnable* methods filter members by a capability flag into an array of raw URIs.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Zenmevio.Utils;
using Zenmevio.Common;
using SR = Zenmevio.Client.Resource.StringTable;
using System.Collections;
using Zenmevio.Client.Base;
using Zenmevio.Base.Sipc;

namespace WelreTia
{
    /// <summary>
    /// Only the id and name are held here; Contacts, Owner, InnerOnInfoChanged and the SIP helpers
    /// are inherited.
    /// </summary>
    public class ContactGroup : ContactGroupBase
    {
        private string _name;
        private int _id;

        /// <summary>
        /// Assigns the fields directly, so unlike the Name setter it raises no InnerOnInfoChanged.
        /// </summary>
        public ContactGroup(User owner, int id, string name)
            : base(owner)
        {
            _id = id;
            _name = name;
        }

        /// <summary>
        /// The mode passed to AsyncSetContactInfo. Add has the same value as Copy (0), so the two
        /// cannot be told apart at run time, for example in a switch or in ToString; Move is 1 and
        /// Delete is 2.
        /// </summary>
        internal enum SetBuddyListsType
        {
            Copy,
            Move,
            Delete,
            // ContactInfo.AsyncSetContactInfo calls copying into a group Add.
            Add = Copy
        }

        public override int Id
        {
            get { return _id; }
        }

        public override string DisplayName
        {
            get { return this.Name; }
        }

        /// <summary>
        /// The -1 id is the one marker this class checks for a special group: such a group cannot
        /// be deleted, and DisplayContactCount shows only its total.
        /// </summary>
        public bool IsChatFriendGroup
        {
            get { return Id == -1; }
        }

        /// <summary>
        /// 获取联系人在线数量
        /// </summary>
        public string DisplayContactCount
        {
            // Returns empty text for a group with no members. For other groups it counts members
            // whose main presence displays as online and formats online and total together, e.g. 5
            // contacts with 2 online fill ContactCountIncludeAll with 2 and 5. The -1 group skips
            // the online count and formats only the total.
            get
            {
                if (Contacts.Count == 0)
                {
                    return string.Empty;
                }
                else
                {
                    int iOnlineCout = 0;
                    if (Id != -1)
                    {
                        foreach (Contact buddy in this.Contacts)
                        {
                            if (buddy.Presence.IsDisplayOnline(buddy.Presence.MainPresence))
                            {
                                iOnlineCout++;
                            }
                        }
                        return string.Format(SR.ContactTree.ContactCountIncludeAll, iOnlineCout, this.Contacts.Count);
                    }
                    return string.Format(SR.ContactTree.ContactCount, this.Contacts.Count);
                }
            }
        }

        public override string Name
        {
            get { return _name; }
            // Internal, so only this assembly can rename. Every assignment raises
            // InnerOnInfoChanged, including the one from finalResponse_AsyncUpdate.
            internal set
            {
                _name = value;
                InnerOnInfoChanged();
            }
        }


        /// <summary>
        /// 复制
        /// </summary>
        public static void AsyncCopyContactTo(User owner, Contact con, int? sourceGroupId, int? targetGroupId, AsyncBizOperation op)
        {
            // Both group ids are passed through as given, null included; the Copy mode decides
            // what AsyncSetContactInfo does with them.
            con.PersonalInfo.AsyncSetContactInfo(op, sourceGroupId, targetGroupId, SetBuddyListsType.Copy);
        }

        /// <summary>
        /// 移除好友
        /// </summary>
        public static void AsyncRemoveContact(User owner, Contact con, int? sourceGroupID, int? targetGroupID, AsyncBizOperation op)
        {
            // The same forwarding call as the copy helper, with Delete as the mode.
            con.PersonalInfo.AsyncSetContactInfo(op, sourceGroupID, targetGroupID, SetBuddyListsType.Delete);
        }

        /// <summary>
        /// 移动用户到新的组
        /// </summary>
        public static void AsyncMoveContactTo(User owner, Contact con, int? sourceGroupID, int? targetGroupID, AsyncBizOperation op)
        {
            // The same forwarding call, with Move as the mode.
            con.PersonalInfo.AsyncSetContactInfo(op, sourceGroupID, targetGroupID, SetBuddyListsType.Move);
        }

        /// <summary>
        /// 删除指定的组，异步操作
        /// </summary>
        public bool AsyncDelete(AsyncBizOperation op)
        {
            // Returns false for the -1 group without raising any error. A true result from this
            // method only means the request was sent; the outcome arrives in
            // finalResponse_AsyncDelete.
            if (this.Id == -1)
            {
                return false;
            }
            // Refuses to delete the last remaining group. Groups[-1] is looked up with the same -1
            // used above. If it exists, a count of 2 means this is the only other group, e.g. {-1
            // group, this} gives Count 2 and is refused; otherwise a count of 1 means this group
            // is alone.
            if ((Owner.ContactList.Groups[-1] != null && Owner.ContactList.Groups.Count == 2)
               || (Owner.ContactList.Groups[-1] == null && Owner.ContactList.Groups.Count == 1))
            {
                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(SR.ContactGroup.MsgCannotDelelte_OnlyOne), op);
                return false;
            }
            // Only an empty group may be deleted; members must be moved or removed first. This
            // error carries 402 for the caller.
            if (this.Contacts.Count > 0)
            {
                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(SR.ContactGroup.MsgCannotDelelte_HasContacts, 402), op);
                return false;
            }
            // The DeleteBuddyList body is contacts/buddy-lists/buddy-list with only the id
            // attribute.
            SipRequest req = Owner.CreateSipRequest("S");
            req.Message.AddHeader(new SipcEventHeader("DeleteBuddyList"));
            String xmlContent;
            using (System.IO.StringWriter sw = new System.IO.StringWriter())
            {
                XmlHelper.CreateXmlWriterForSipRequest(sw, null, delegate(XmlWriter writer, object context)
                {
                    writer.WriteStartElement("contacts");
                    writer.WriteStartElement("buddy-lists");
                    writer.WriteStartElement("buddy-list");
                    writer.WriteAttributeString("id", this.Id.ToString());
                    writer.WriteEndElement(); //buddy-list
                    writer.WriteEndElement(); //buddy-lists
                    writer.WriteEndElement(); //contacts
                });
                xmlContent = sw.ToString();
            }
            req.Message.Body = xmlContent;
            // This call and the handler attachment both happen before SendSipMessage. No Context
            // is set on this request, so the response handler raises its errors without an
            // operation.
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            req.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(finalResponse_AsyncDelete);
            SendSipMessage(req);

            return true;
        }

        public void finalResponse_AsyncDelete(object sender, SipResponseReceivedEventArgs e)
        {
            // Each non-OK status is logged and mapped to a message, and none of them changes the
            // local list. A 404 breaks out without raising any error.
            SipResponse resp = e.Response;
            if (!resp.IsOK)
            {
                LogHelper.LogReceivedSipMessage(resp);
                switch (resp.Message.StatusCode)
                {
                    case 400:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(SR.MsgBadRequest));
                        return;
                    case 461:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(SR.ContactGroup.MsgCannotDelelte_HasContacts));
                        return;
                    case 500:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(SR.MsgSipRespInternalServerError));
                        return;
                    case 404: //not found
                        {
                            break;
                        }
                    default:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(SR.ContactGroup.MsgDeleteFailed));
                        break;
                }
                return;
            }
            // On success the body must carry a non-empty version attribute on the contacts child
            // of the root element. Without it the deletion is reported as failed and nothing local
            // changes.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(resp.Message.Body);
            string version = XmlHelper.ReadXmlAttributeString(doc.DocumentElement.SelectSingleNode("contacts"), "version");
            if (version.Length == 0)
            {
                LogHelper.LogFatalError("DeleteGroup,返回版本号错误");
                LogHelper.LogReceivedSipMessage(resp);
                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(SR.ContactGroup.MsgDeleteFailed));
                return;
            }

            string xpathOfXmlResult = string.Concat("contacts", "/",
                "buddy-lists", "/",
                "buddy-list");
            XmlNode xnGroup = doc.DocumentElement.SelectSingleNode(xpathOfXmlResult);
            // The id echoed in contacts/buddy-lists/buddy-list must match this group. A missing
            // attribute reads as 0, so it also fails the check.
            int groupId = XmlHelper.ReadXmlAttributeInt32(xnGroup, "id", 0);
            if (groupId != this.Id)
            {
                LogHelper.LogFatalError("DeleteGroup,返回Id错误");
                LogHelper.LogReceivedSipMessage(resp);
                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(SR.ContactGroup.MsgDeleteFailed));
                return;
            }

            // Local state changes only after both checks pass: the group is removed, the list
            // version is set to the server's, and the list is saved, in that order.
            Owner.ContactList.Groups.Remove(this);
            Owner.ContactList.Version = version;
            Owner.ContactList.SaveContactListXml();
        }

        /// <summary>
        /// 异步操作，修改组名，不允许重名，组的名字 不允许为空
        /// </summary>
        /// <param name="newName"></param>
        public bool AsyncUpdate(string newName, AsyncBizOperation op)
        {
            // The name is trimmed first, so every check and the request use the trimmed value,
            // e.g. "  Work " becomes "Work". The checks run in this order: empty, longer than 64,
            // unchanged, reserved, then duplicate.
            newName = newName.Trim();
            if (newName.Length == 0)
            {
                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(SR.ContactGroup.MsgNameNotAllowEmpty, 110), op);
                return false;
            }
            if (newName.Length > 64)
            {
                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(SR.ContactGroup.MsgAddGroupNameTooLong), op);
                return false;
            }
            // An unchanged name returns true without sending anything, so no success event reaches
            // op.
            if (newName == this.Name)
            {
                return true;
            }
            // The display names of the fixed groups are refused as new names.
            if (newName == SR.ContactGroup.ChatFriendGroup || newName == SR.ContactGroup.UnGrouped)
            {
                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(SR.ContactGroup.NotAllowFixedGroupName), op);
                return false;
            }
            // The duplicate scan holds the collection's SyncRoot while it iterates. It compares
            // with exact, case-sensitive string equality.
            lock (Owner.ContactList.Groups.SyncRoot)
            {
                foreach (ContactGroup cg in Owner.ContactList.Groups)
                {
                    if (cg.Name == newName)
                    {
                        //如果找到同名的组，则提示不允许重名                       
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(SR.ContactGroup.NotAllowSameName), op);
                        return false;
                    }
                }
            }//end lock
            // Uses this group's own CreateSipRequest, whereas AsyncDelete calls the one on Owner.
            SipRequest req = CreateSipRequest("S");
            req.Message.AddHeader(new SipcEventHeader("SetBuddyListInfo"));
            //构建请求消息体
            String xmlContent;
            using (System.IO.StringWriter sw = new System.IO.StringWriter())
            {
                XmlHelper.CreateXmlWriterForSipRequest(sw, null, delegate(XmlWriter writer, object context)
                {
                    writer.WriteStartElement("contacts");
                    writer.WriteStartElement("buddy-lists");
                    writer.WriteStartElement("buddy-list");
                    writer.WriteAttributeString("id", this.Id.ToString());
                    writer.WriteAttributeString("name", newName);
                    writer.WriteEndElement(); //buddy-list
                    writer.WriteEndElement(); //buddy-lists
                    writer.WriteEndElement(); //contacts
                });
                xmlContent = sw.ToString();
            }//end using
            req.Message.Body = xmlContent;
            // Context carries op to finalResponse_AsyncUpdate, which reads it back from
            // e.Response.Request.Context to report failure or success.
            req.Context = op;
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            req.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(finalResponse_AsyncUpdate);
            SendSipMessage(req);

            return true;
        }

        private void finalResponse_AsyncUpdate(object sender, SipResponseReceivedEventArgs e)
        {

            SipResponse resp = e.Response;
            // A non-OK response is only logged; neither an error nor a success reaches op from
            // here.
            if (!resp.IsOK)
            {
                LogHelper.LogReceivedSipMessage(resp);
                return;
            }

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(resp.Message.Body);
            string version = XmlHelper.ReadXmlAttributeString(doc.DocumentElement.SelectSingleNode("contacts"), "version");
            if (version.Length == 0)
            {
                LogHelper.LogFatalError("修改用户组，返回版本号错误");
                LogHelper.LogReceivedSipMessage(resp);
                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(SR.ContactGroup.MsgUpdateFailed), e.Response.Request.Context as AsyncBizOperation);
                return;
            }

            string xpathOfXmlResult = string.Concat("contacts", "/",
                "buddy-lists", "/",
                "buddy-list");
            XmlNode xnGroup = doc.DocumentElement.SelectSingleNode(xpathOfXmlResult);
            // A response without a buddy-list node returns silently and leaves the name and
            // version untouched.
            if (xnGroup == null)
            {
                return;
            }
            int groupId = XmlHelper.ReadXmlAttributeInt32(xnGroup, "id", 0);
            if (groupId != this.Id)
            {
                LogHelper.LogFatalError("修改用户组，返回Id错误");
                LogHelper.LogReceivedSipMessage(resp);
                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(SR.ContactGroup.MsgUpdateFailed), e.Response.Request.Context as AsyncBizOperation);
                return;
            }

            // The name applied comes from the response, not from the newName that was sent.
            // Setting Name already raises InnerOnInfoChanged; it is raised again after the version
            // update and the re-sort. The list is saved before op is told of success.
            string newName = XmlHelper.ReadXmlAttributeString(xnGroup, "name");
            this.Name = newName;
            Owner.ContactList.Version = version;
            Owner.ContactList.Groups.ForceSort();
            InnerOnInfoChanged();
            Owner.ContactList.SaveContactListXml();
            AsyncBizOperation op = e.Response.Request.Context as AsyncBizOperation;
            if (op != null)
            {
                op.FireSuccessedInUiThread(EventArgs.Empty);
            }
        }


        /// <summary>
        /// 获取组内可进行多人聊天的联系人的Uri
        /// </summary>
        public string[] GetEnableImContacts()
        {
            // Collects the raw URI of each member whose EnableMultiIM is set, in Contacts order.
            // An empty group or no match gives an empty array, not null.
            IList bos = new ArrayList();
            for (int i = 0; i < this.Contacts.Count; i++)
            {
                if (this.Contacts[i].EnableMultiIM)
                {
                    bos.Add(this.Contacts[i].Uri.Raw);
                }
            }
            return (string[])(bos as ArrayList).ToArray(typeof(string));
        }

        public string[] GetEnableFileShareContacts()
        {
            // The same pattern, filtered on EnableMultiSendFile.
            IList bos = new ArrayList();
            for (int i = 0; i < this.Contacts.Count; i++)
            {
                if (this.Contacts[i].EnableMultiSendFile)
                {
                    bos.Add(this.Contacts[i].Uri.Raw);
                }
            }
            return (string[])(bos as ArrayList).ToArray(typeof(string));
        }

        public string[] GetEnableIvrContacts()
        {
            // The same pattern, filtered on EnableIvr.
            IList bos = new ArrayList();
            for (int i = 0; i < this.Contacts.Count; i++)
            {
                if (this.Contacts[i].EnableIvr)
                {
                    bos.Add(this.Contacts[i].Uri.Raw);
                }
            }
            return (string[])(bos as ArrayList).ToArray(typeof(string));
        }

        public string[] GetEnableSmsContacts()
        {
            // The same pattern, filtered on EnableSMS.
            IList bos = new ArrayList();
            for (int i = 0; i < this.Contacts.Count; i++)
            {
                if (this.Contacts[i].EnableSMS)
                {
                    bos.Add(this.Contacts[i].Uri.Raw);
                }
            }
            return (string[])(bos as ArrayList).ToArray(typeof(string));
        }

        internal void WriteRecordXml(XmlTextWriter writer)
        {
            //<buddy-list id="35" name="................"></buddy-list>
            writer.WriteStartElement("buddy-list");
            // Writes one buddy-list element with id and name attributes, the same element shape
            // this class sends in its requests.
            writer.WriteAttributeString("id", this.Id.ToString());
            writer.WriteAttributeString("name", this.Name.ToString());
            writer.WriteEndElement();
        }
    }
}
