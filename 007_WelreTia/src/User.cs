using System;
using System.Collections.Generic;
using Zenmevio.Client.Data;
using System.Xml;
using Zenmevio.Client.RemoteInterface;
using Zenmevio.Utils;
using Zenmevio.Common;
using Zenmevio.Base.Sipc;
using System.Net.Sockets;
using System.Xml.XPath;
using Zenmevio.Client.Base;
using System.IO;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Resource;
using System.Windows.Forms;
using Zenmevio.Client.P2P;
using Zenmevio.Client.Base.SharedContent;
using Zenmevio.Utils.Base;
using Zenmevio.Base.Configuration;
using WelreTia.Configuration;

namespace WelreTia
{
    /// <summary>
    /// 当前登录用户对象
    /// </summary>
    public partial class User : DataObject, IEmployeeProperty
    {
        /// <summary>
        /// A single polling manager shared by all users; presence changes switch its mode.
        /// </summary>
        private static IPollingManager pollingManager = ConfigManager.GetPollingManager();

        public static User CurrentUser;
        SipHeartBeater _heartBeater;

        IicUri _iicUri;
        UserBuddyList _userBuddyList;

        DateTime _loginTime;
        AccountSetting _accountSetting;

        private List<ShareContent.OtherSideOption> _shareContentOptions = new List<ShareContent.OtherSideOption>();
        public event EventHandler<SipRequestReceivedEventArgs> SipRequestReceived;
        public event EventHandler<SipRequestReceivedEventArgs> SipNotifyReceived;

        private List<AsyncShareContent> receivedAsyncP2PContent = new List<AsyncShareContent>();
        private List<AsyncShareContent> openedAsyncP2PContent = new List<AsyncShareContent>();

        private static readonly SoldetiaManager soldetiaManager = new SoldetiaManager();

        /// <summary>
        /// Falls back to local time when no user is logged in or the time client throws, so callers
        /// always get a value.
        /// </summary>
        public static DateTime ServerTime
        {
            get
            {
                try
                {
                    if (CurrentUser == null)
                    {
                        return DateTime.Now;
                    }
                    return CurrentUser.TimeServerClient.CurrentTime;
                }
                catch
                {
                    return DateTime.Now;
                }
            }
        }
        public User(AsyncBizOperation op, IicUri uri)
            : base(op)
        {
            _userBuddyList = new UserBuddyList(this);
            this._ownerStatus = new Presence(this);
            _iicUri = uri;
            _accountSetting = new AccountSetting(this);
        }

        #region Info

        public IicUri Uri
        {
            get { return _iicUri; }
        }
        public Presence Presence
        {
            get { return _ownerStatus; }
        }

        public int Sid
        {
            get
            {
                return _iicUri.Sid;
            }
        }

        public UserBuddyList GroupList
        {
            get { return _userBuddyList; }
        }

        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
            }
        }

        public DateTime Birthday
        {
            get { return _birthday; }
            set { _birthday = value; }
        }

        public string Country
        {
            get { return _country; }
            set { _country = value; }
        }

        #endregion

        public PersonalInfo PersonalInfo
        {
            get { return this; }
        }

        public AsyncBizOperation BizOperation
        {
            get
            {
                return this;
            }
        }

        public DateTime LoginTime
        {
            get { return _loginTime; }
        }

        public new void Save()
        {
            base.Save();
            OnSave();
        }

        internal void InnerSave()
        {
            DoSaveBasicData();
            SaveUserData(UserData);

            _accountSetting.Save();
        }
        internal void InnerSave(XmlDocument doc)
        {
            DoSaveBasicData();
            XmlHelper.SaveXmlDocumentByDelegate(doc, delegate (XmlWriter writer)
            {
                writer.WriteStartElement("configuration");
                writer.WriteStartElement("user");
                foreach (XmlNode n in UserData.ChildNodes)
                {
                    writer.WriteNode(n.CreateNavigator(), false);
                }
                writer.WriteEndElement();

                _accountSetting.Save(doc);
                writer.WriteEndElement();

            });
        }
        /// <summary>
        /// Skips saving when the account has no real mobile number, so no config file is written
        /// under an empty or "0" name.
        /// </summary>
        internal override void OnSave()
        {
            if (string.IsNullOrEmpty(Uri.PureMobileNo) || Uri.PureMobileNo == "0")
            {
                ClientLogger.WriteGeneral("SavePersonalInfoException", "MobileNo is Empty!!!");
                return;
            }

            ClientConfig.WriteDataFile(ClientConfig.ActualPersonalConfigPath, delegate (XmlWriter w, FileFormatModel cfmodel)
            {
                if (cfmodel is BinaryFileFormatModel)
                {
                    w.WriteStartElement("configuration");
                    w.WriteStartElement("user");
                    foreach (XmlNode n in UserData.ChildNodes)
                    {
                        w.WriteNode(n.CreateNavigator(), false);
                    }
                    w.WriteEndElement();
                    _accountSetting.Save();
                    w.WriteEndElement();
                }
                else
                {
                    w.WriteStartElement("configuration");
                    w.WriteStartElement("user");
                    foreach (XmlNode n in UserData.ChildNodes)
                    {
                        w.WriteNode(n.CreateNavigator(), false);
                    }
                    w.WriteEndElement();
                    _accountSetting.Save();
                    w.WriteEndElement();
                }
            });
        }

        public override void DoSaveBasicData()
        {
            base.DoSaveBasicData();

            BasicData.Attributes["uri"].Value = Uri.PureMobileNo;
            BasicData.Attributes["sid"].Value = Uri.Sid.ToString();
            BasicData.Attributes["impi"].Value = Uri.ImpiPureMobileNo;
            BasicData.Attributes["domain"].Value = Uri.Domain;
            BasicData.Attributes["pstn"].Value = Uri.Pstn;
            BasicData.Attributes["mobileuri"].Value = Uri.RawMobile;
            BasicData.Attributes["emailuri"].Value = Uri.RawEmail;
        }

        internal static void Remove()
        {
            CurrentUser = null;
        }
        public XmlNode GetSettingElement()
        {
            return null;
        }

        #region 用户本地文件的读取和保存

        /// <summary>
        /// 创建和读取 UserInfo.xml 的整体结构
        /// </summary>
        /// <param name="mobileNo"></param>
        /// <param name="s"></param>
        /// <returns></returns>
        internal static XmlDocument NewUserInfo(string mobileNo, out Stream s)
        {
            s = null;
            // The "+86" prefix is removed so that the file name and attributes use the bare mobile
            // number.
            if (mobileNo.StartsWith("+86"))
            {
                mobileNo = mobileNo.Remove(0, 3);
            }
            FileStream fs = null;
            string xmlPath = Path.Combine(Utility.SaveLocation.PersonalConfigDirectory, ClientContext.TrustedKey + "\\" + ClientConfig.GetPersonalConfigName(mobileNo));
            // A skeleton is written only for a new account. FileMode.CreateNew throws rather than
            // overwrite a file created meanwhile.
            if (!File.Exists(xmlPath))
            {
                Directory.CreateDirectory(Path.Combine(Utility.SaveLocation.PersonalConfigDirectory, ClientContext.TrustedKey));
                using (fs = new FileStream(xmlPath, FileMode.CreateNew, FileAccess.ReadWrite))
                using (XmlWriter writer = XmlWriter.Create(fs))
                {
                    writer.WriteStartElement("configuration");
                    writer.WriteStartElement("user");
                    writer.WriteStartElement("basic");
                    writer.WriteAttributeString("uri", mobileNo);
                    writer.WriteAttributeString("sid", mobileNo);
                    writer.WriteAttributeString("impi", mobileNo);
                    writer.WriteAttributeString("domain", ClientConfig._DomainString);
                    writer.WriteAttributeString("mobileuri", "tel:" + mobileNo);
                    writer.WriteAttributeString("emailuri", string.Empty);
                    writer.WriteAttributeString("call-forwarding", bool.FalseString.ToLowerInvariant());
                    writer.WriteEndElement();//basic
                    writer.WriteEndElement();//user
                    writer.WriteEndElement();//configuration

                    writer.Flush();

                }

            }

            return ClientConfig.ReadData(xmlPath, out s);
        }

        /// <summary>
        /// 创建和读取 personalinfo.xml 的整体结构
        /// </summary>
        /// <param name="userMobileNo"></param>
        /// <param name="s"></param>
        /// <returns></returns>
        internal static XmlDocument NewPersonalInfo(string userMobileNo, out Stream s)
        {
            s = null;
            if (userMobileNo.StartsWith("+86"))
            {
                userMobileNo = userMobileNo.Remove(0, 3);
            }
            FileStream fs = null;
            string ret = Path.Combine(Utility.SaveLocation.PersonalConfigDirectory, ClientContext.TrustedKey + "\\" + ClientConfig.GetPersonalConfigName(userMobileNo));
            if (!File.Exists(ret))
            {
                Directory.CreateDirectory(Path.Combine(Utility.SaveLocation.PersonalConfigDirectory, ClientContext.TrustedKey));
                using (fs = new FileStream(ret, FileMode.CreateNew, FileAccess.ReadWrite))
                using (XmlWriter writer = XmlWriter.Create(fs))
                {
                    IPersonalInfo_V3_5 p = NewPersonInfo35();
                    PersonalInfo.CreatePersonalInfoFile(writer, p);

                    writer.Flush();
                }
            }
            return ClientConfig.ReadData(ret, out s);
        }

        #endregion

        /// <summary>
        /// 心跳协商信令
        /// </summary>
        private void AsyncSendHeartBeatNegotiate()
        {
            SipRequest heartbeatinfo_req = InnerCreateSipRequest("IN");
            heartbeatinfo_req.Message.AddHeader(new SipcContentTypeHeader("application/heartbeatinfo"));
            heartbeatinfo_req.Message.AddHeader(new SipcToHeader(this.Uri.Raw));
            // The three Supported values are the heartbeat options offered to the server during
            // negotiation.
            heartbeatinfo_req.Message.AddHeader(new SipcSupportedHeader("264"));
            heartbeatinfo_req.Message.AddHeader(new SipcSupportedHeader("528"));
            heartbeatinfo_req.Message.AddHeader(new SipcSupportedHeader("1056"));

            StringWriter strWriter = new StringWriter();
            XmlHelper.CreateXmlWriterForSipMessage(strWriter, null, delegate (System.Xml.XmlWriter w, Object context)
            {
                w.WriteStartElement("services");
                w.WriteStartElement("service");
                w.WriteAttributeString("name", "Negotiate");
                w.WriteEndElement();
                w.WriteEndElement();
            }, "service");

            heartbeatinfo_req.Message.Body = strWriter.ToString();
            SendSipMessage(heartbeatinfo_req);
        }

        /// <summary>
        /// 发送心跳重置请求
        /// </summary>
        /// <param name="resetSeconds">心跳时间，单位：秒</param>
        public void AsyncSendHeartBeatReset(int resetSeconds)
        {
            SipRequest heartbeatinfo_req = InnerCreateSipRequest("IN");
            heartbeatinfo_req.Message.AddHeader(new SipcContentTypeHeader("application/heartbeatinfo"));
            heartbeatinfo_req.Message.AddHeader(new SipcToHeader(this.Uri.Raw));

            StringWriter strWriter = new StringWriter();
            XmlHelper.CreateXmlWriterForSipMessage(strWriter, resetSeconds.ToString(), delegate (System.Xml.XmlWriter w, Object context)
            {
                w.WriteStartElement("services");
                w.WriteStartElement("service");
                w.WriteAttributeString("name", "HeartBeat");
                w.WriteAttributeString("reset", resetSeconds.ToString());
                w.WriteEndElement();
                w.WriteEndElement();
            }, "service");

            heartbeatinfo_req.Message.Body = strWriter.ToString();
            SendSipMessage(heartbeatinfo_req);
        }

        private void AsyncSendTranfer(string to, string content)
        {
            SipRequest heartbeatinfo_req = InnerCreateSipRequest("IN");
            heartbeatinfo_req.Message.AddHeader(new SipcContentTypeHeader("application/datatranfer"));
            heartbeatinfo_req.Message.AddHeader(new SipcToHeader(Uri.Raw));

            StringWriter strWriter = new StringWriter();
            XmlHelper.CreateXmlWriterForSipMessage(strWriter, null, delegate (System.Xml.XmlWriter w, Object context)
            {
                w.WriteStartElement("transfer");
                w.WriteAttributeString("contenttype", "IncomingCalling");
                w.WriteAttributeString("to", to);
                w.WriteStartElement("notification");
                w.WriteAttributeString("content", content);
                w.WriteEndElement();
                w.WriteEndElement();
            }, "service");

            heartbeatinfo_req.Message.Body = strWriter.ToString();
            SendSipMessage(heartbeatinfo_req);
        }

        private void AsyncSendChangeDeviceRequest(SharedMobile mobile)
        {
            SipRequest heartbeatinfo_req = InnerCreateSipRequest("IN");
            heartbeatinfo_req.Message.AddHeader(new SipcContentTypeHeader("application/changedeviceinfo"));
            heartbeatinfo_req.Message.AddHeader(new SipcToHeader(Uri.Raw));

            StringWriter strWriter = new StringWriter();
            XmlHelper.CreateXmlWriterForSipMessage(strWriter, null, delegate (System.Xml.XmlWriter w, Object context)
            {
                w.WriteStartElement("request");
                w.WriteAttributeString("command", mobile.Command);
                w.WriteAttributeString("event-id", mobile.EventId);
                w.WriteAttributeString("user-id", mobile.Owner);
                w.WriteAttributeString("device-id", mobile.Guid);
                w.WriteEndElement();
            }, "service");

            heartbeatinfo_req.Message.Body = strWriter.ToString();
            SendSipMessage(heartbeatinfo_req);
        }

        private void OneStepLogin(SipInviteResponse sipLoginRespond)
        {
            // The first "K" header names the body type of the one-step login response; unknown
            // types are ignored.
            string contentType = sipLoginRespond.Message.GetHeaders("K")[0].Value;//One step sip invite body contentType
            switch (contentType)
            {
                case "application/om-privacy":
                    ResetMemberCard35(sipLoginRespond.Message.Body);
                    break;
                case "application/services":
                    ResetServiceConfigure(sipLoginRespond.Message.Body);
                    break;
                case "application/buddylist":
                    ResetUserBuddyList(sipLoginRespond.Message.Body);
                    break;
                case "application/passert+xml":
                    break;
                default:
                    break;
            }
        }

        #region Event

        /// <summary>
        /// 接收Dialog封装后掉上来的sip请求
        /// </summary>
        /// <param name="e"></param>
        internal void RaiseSipRequestReceived(SipRequestReceivedEventArgs e)
        {
            if (SipRequestReceived != null)
            {
                SipRequestReceived(this, e);
            }
        }
        internal void RaiseSipNotifyReceived(SipRequestReceivedEventArgs e)
        {
            if (SipNotifyReceived != null)
            {
                SipNotifyReceived(this, e);
            }
        }

        #endregion

        #region 获取短信存储对象

        internal SMSCollection SMSFromFeiXinContacts
        {
            get;
            set;
        }
        #endregion

        #region Soldetia
        public SoldetiaManager SoldetiaManager
        {
            get { return soldetiaManager; }
        }
        #endregion

        #region ShareContentOption
        public List<ShareContent.OtherSideOption> ShareContentOptions
        {
            get { return _shareContentOptions; }
        }

        #endregion

        internal void AddReceivedAsyncContent(AsyncShareContent content)
        {
            content.Owner = this;
            receivedAsyncP2PContent.Add(content);
        }

        #region 在离开或者忙碌的时候，心跳会发生变化
        private void Presence_PresenceChanged(object sender, EventArgs e)
        {
            // Away and busy switch to heartbeat-only polling; any other presence restores normal
            // polling.
            if (Presence.MainPresence == MainPresence.Away || Presence.MainPresence == MainPresence.Busy)
            {
                pollingManager.PollingHeartStart();
            }
            else
            {
                pollingManager.PollingStart();
            }
        }
        #endregion
    }
}
