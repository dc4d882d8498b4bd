using System;
using System.IO;
using System.Xml;
using Zenmevio.Base.Sipc;
using Zenmevio.Client;
using Zenmevio.Client.Base;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;
using WelreTia.Login;

namespace WelreTia
{
    /// <summary>
    /// The user's permission tables: the global one (who may see the presence, phone, birthday, …
    /// of the user, sent with the profile as "global-permission") and the default table a contact
    /// gets when none of its own was set. A contact's final value is its own value where it has
    /// one, else the global value.
    /// </summary>
    public class PermissionManager : UserItemBase, ICommittable
    {
        private PermissionDict _userGlobalPermission = new PermissionDict();
        private string _permissionVersion = string.Empty;

        public PermissionManager(User owner)
            : base(owner)
        {
        }

        public event EventHandler UserGlobalPermissionChanged;

        /// <summary>
        /// Version of the permissions held, as the cache or the server gave it.
        /// </summary>
        public string PermissionVersion
        {
            get { return _permissionVersion; }
        }

        public PermissionDict UserGlobalPermission
        {
            get { return _userGlobalPermission; }
            internal set { _userGlobalPermission = value ?? new PermissionDict(); }
        }

        internal void InnerFireUserGlobalPermissionChanged()
        {
            FuncDispatcher.InvokeEventHandlerInUiThread(this, UserGlobalPermissionChanged, EventArgs.Empty);
        }

        /// <summary>
        /// Reads the cached permissions: version and global attributes of the saved section.
        /// </summary>
        internal void InnerLoadXmlNode(XmlNode section)
        {
            if (section == null)
            {
                return;
            }
            _permissionVersion = XmlHelper.ReadXmlAttributeString(section, "version");
            _userGlobalPermission.Parse(XmlHelper.ReadXmlAttributeString(section, "global"), this);
            UpdateAllContactPermissions();
            InnerFireUserGlobalPermissionChanged();
        }

        private void SaveToXmlNode(XmlNode section)
        {
            XmlHelper.SetNodeAttribute(section, "version", _permissionVersion);
            XmlHelper.SetNodeAttribute(section, "global", _userGlobalPermission.ToString());
        }

        /// <summary>
        /// Asks the server for the profile, whose global-permission attribute sets the global
        /// table; op succeeds when the reply has been applied.
        /// </summary>
        public void AsyncInitialize(AsyncBizOperation op, bool force)
        {
            if (force)
            {
                Owner.PersonalInfo.Version = string.Empty;
            }
            AsyncBizOperation inner = new AsyncBizOperation(op);
            inner.MultiMessageReceiver = new LightMultiMessageReceiver(1);
            inner.MultiMessageReceiver.AllMessagesReceived += delegate
            {
                _permissionVersion = Owner.Reg2Result.PermissionVer ?? string.Empty;
                Owner.PersistentManager.SavePermissions(SaveToXmlNode);
                op.FireSuccessedInUiThread(EventArgs.Empty);
            };
            Owner.PersonalInfo.AsyncGetUserInfo(inner);
        }

        public void AsyncRetry(RetryResult result)
        {
            AsyncBizOperation op = new AsyncBizOperation();
            op.Successed += delegate
            {
                result.IsSucceed = true;
                result.IsCompleted = true;
            };
            op.ZenmevioError += delegate(object sender, ZenmevioErrorEventArgs e)
            {
                result.IsSucceed = false;
                result.IsCompleted = true;
            };
            AsyncInitialize(op, false);
        }

        public void Clear()
        {
            _userGlobalPermission = new PermissionDict();
            _permissionVersion = string.Empty;
        }

        /// <summary>
        /// Proposed global values go to the server with the profile (SetUserInfoV4).
        /// </summary>
        public bool CommitChanges(AsyncBizOperation op)
        {
            return Owner.PersonalInfo.CommitChanges(op);
        }

        /// <summary>
        /// A contact table with the global points but no own values, so each final value is the
        /// global one until the contact gets its own.
        /// </summary>
        public PermissionDict GetDefaultContactPermission(Contact contact)
        {
            ContactPermissionDict dict = new ContactPermissionDict(contact);
            CalcContactFinalValues(contact, dict);
            return dict;
        }

        private void CalcContactFinalValues(Contact contact, PermissionDict dict)
        {
            foreach (PermissionPointValue global in _userGlobalPermission)
            {
                if (dict[global.PermissionPoint.PointName] == null)
                    dict[global.PermissionPoint.PointName] = new PermissionPointValue(global.PermissionPoint);
            }
            foreach (PermissionPointValue ppv in dict)
                CalcContactFinalPointValue(contact, ppv);
        }

        /// <summary>
        /// The final value of a contact's point: its own value when it has one (0 or more), else
        /// the global value of that point.
        /// </summary>
        internal void CalcContactFinalPointValue(Contact contact, PermissionPointValue ppv)
        {
            if (ppv.Value != null && ppv.Value.OriginalValue >= 0)
            {
                ppv.FinalValue = ppv.Value.OriginalValue;
                return;
            }
            PermissionPointValue global = _userGlobalPermission[ppv.PermissionPoint.PointName];
            ppv.FinalValue = (global != null && global.Value != null) ? global.Value.OriginalValue : 0;
        }

        /// <summary>
        /// After the global table changed, every contact's final values are worked out again.
        /// </summary>
        public void UpdateAllContactPermissions()
        {
            foreach (Contact contact in Owner.ContactList.Contacts)
            {
                CalcContactFinalValues(contact, contact.Permissions);
            }
        }

        /// <summary>
        /// Sends a contact's proposed permission values (S / SetContactInfoV4, contact user-id and
        /// permission). False when nothing was proposed and so nothing was sent.
        /// </summary>
        public bool AsyncSetContactPermission(Contact contact, AsyncBizOperation op)
        {
            PermissionDict dict = contact.Permissions;
            string proposed = dict.GetProposedValues();
            if (string.IsNullOrEmpty(proposed))
            {
                return false;
            }
            SipRequestEx req = Owner.CreateSipRequestEx("S", op);
            req.Message.AddHeader(new SipcEventHeader("SetContactInfoV4"));
            StringWriter w = new StringWriter();
            XmlHelper.CreateXmlWriterForSipRequest(w, null, writer =>
            {
                writer.WriteStartElement("contacts");
                writer.WriteStartElement("contact");
                writer.WriteAttributeString("user-id", contact.InternalId);
                writer.WriteAttributeString("permission", proposed);
                writer.WriteEndElement();
                writer.WriteEndElement();
            });
            req.Message.Body = w.ToString();
            req.Context = contact;
            req.FinalResponseReceived += delegate(object sender, SipResponseReceivedEventArgs e)
            {
                SipRequestEx r = (SipRequestEx)e.Response.Request;
                Contact c = (Contact)r.Context;
                if (e.Response.IsOK)
                {
                    PermissionDict d = c.Permissions;
                    foreach (PermissionPointValue ppv in d)
                    {
                        if (ppv.Value != null && ppv.Value.HasProposedValue)
                        {
                            ppv.Value = new ProposedData<int>(ppv.Value.ProposedValue);
                        }
                    }
                    c.SetUpdatePermissionValues(d.ToString(), this);
                    r.AsyncBizOp.FireSuccessedInUiThread(EventArgs.Empty);
                }
                else
                {
                    foreach (PermissionPointValue ppv in c.Permissions)
                    {
                        if (ppv.Value != null) ppv.Value.RemoveProposedValue();
                    }
                    LogHelper.LogReceivedSipMessage(e.Response);
                    Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgUnknownError), r.AsyncBizOp);
                }
            };
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            Owner.SendSipMessage(req);
            return true;
        }
    }
}
