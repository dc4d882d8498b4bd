using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;
using Zenmevio.Base.Sipc;
using Zenmevio.Client;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Resource;
using Zenmevio.Common;
using Zenmevio.Utils;

namespace WelreTia
{
    /// <summary>
    /// The presence of the signed-in user: the value the server holds for the user, the mood
    /// phrase (kept in the user's profile), and the idle sensors that switch it to away and back.
    /// </summary>
    public class UserPresence : Presence, ICommittable
    {
        /// <summary>
        /// Milliseconds between two polls of the presence sensors.
        /// </summary>
        private const int SensorPollPeriod = 5000;

        /// <summary>
        /// The presence in which a VIP user shows the VIP badge even without a VIP icon (online).
        /// </summary>
        public const MainPresence SUPER = MainPresence.Online;

        private readonly User _owner;
        private int _previousPresencePriority;
        private IPresenceSensor[] _sensors = new IPresenceSensor[0];
        private IPresenceSensor _activeSensor;
        private MainPresence _presenceBeforeSensor;
        private Timer _sensorTimer;

        public UserPresence(User owner)
            : base(MainPresence.Offline, string.Empty)
        {
            _owner = owner;
        }

        public User Owner
        {
            get { return _owner; }
        }

        /// <summary>
        /// The mood phrase of the user; it is part of the profile (impresa).
        /// </summary>
        public ProposedData<string> MoodPhrase
        {
            get { return _owner.PersonalInfo.MoodPhrase; }
        }

        /// <summary>
        /// Priority of the presence that was set before this login (lower is stronger); a sensor
        /// of a weaker priority does not override it.
        /// </summary>
        public int PreviousPresencePriority
        {
            get { return _previousPresencePriority; }
            internal set { _previousPresencePriority = value; }
        }

        /// <summary>
        /// True when messages go on to the phone by SMS after the user signs out: the SMS status
        /// is the pause (miNotBySms sends its hours, miBySms a zero span), none means no pause.
        /// </summary>
        public bool TransmitBySmsAfterSingout
        {
            get { return SmsStatus != null && SmsStatus.OriginalValue <= TimeSpan.Zero; }
        }

        /// <summary>
        /// The user's own value is shown as the server holds it, without the contact adjustments.
        /// </summary>
        internal override void UpdateValue()
        {
            Value = GetValidPresence(RealValue);
        }

        public void AsyncChangeMainPresence(MainPresence presence, string desc)
        {
            AsyncChangeMainPresence(presence, desc, new AsyncBizOperation());
        }

        /// <summary>
        /// Sends S / SetPresenceV4 with &lt;presence&gt;&lt;basic value desc/&gt;&lt;/presence&gt;; on 200
        /// the new value is taken and op succeeds, else op gets the error.
        /// </summary>
        public void AsyncChangeMainPresence(MainPresence presence, string desc, AsyncBizOperation op)
        {
            if (op == null)
            {
                op = new AsyncBizOperation();
            }
            int value = (int)presence;
            string description = desc ?? string.Empty;
            SipRequest req = _owner.CreateSipRequest("S");
            req.Message.AddHeader(new SipcEventHeader(ConstTable.SipCommand.SetPresenceV4));
            req.Context = op;
            StringWriter w = new StringWriter();
            XmlHelper.CreateXmlWriterForSipRequest(w, null, writer =>
            {
                writer.WriteStartElement("presence");
                writer.WriteStartElement("basic");
                writer.WriteAttributeString("value", value.ToString());
                writer.WriteAttributeString("desc", description);
                writer.WriteEndElement();
                writer.WriteEndElement();
            });
            req.Message.Body = w.ToString();
            req.FinalResponseReceived += delegate(object sender, SipResponseReceivedEventArgs e)
            {
                AsyncBizOperation aop = e.Response.Request.Context as AsyncBizOperation;
                if (e.Response.IsOK)
                {
                    PresenceDesc = description;
                    RealValue = value;
                    aop.FireSuccessedInUiThread(EventArgs.Empty);
                }
                else
                {
                    LogHelper.LogReceivedSipMessage(e.Response);
                    _owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgUnknownError), aop);
                }
            };
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            _owner.SendSipMessage(req);
        }

        /// <summary>
        /// Proposes the phrase in the profile and commits it (SetUserInfoV4).
        /// </summary>
        public void AsyncChangeMoodPhrase(string phrase, AsyncBizOperation op)
        {
            _owner.PersonalInfo.MoodPhrase.ProposedValue = phrase ?? string.Empty;
            _owner.PersonalInfo.CommitChanges(op);
        }

        /// <summary>
        /// Proposed presence values (shown presence, SMS-online time) go to the server with the
        /// profile (SetUserInfoV4); with nothing proposed nothing is sent.
        /// </summary>
        public bool CommitChanges(AsyncBizOperation op)
        {
            return _owner.PersonalInfo.CommitChanges(op);
        }

        #region Sensors

        /// <summary>
        /// Starts polling the sensors. The first one (by priority, lowest first) whose Poll is
        /// true sets its presence; when none is true any more the presence from before returns.
        /// </summary>
        public void RegisterSensors(IPresenceSensor[] sensors)
        {
            DisposeSensors();
            List<IPresenceSensor> list = new List<IPresenceSensor>(sensors ?? new IPresenceSensor[0]);
            list.Sort(delegate(IPresenceSensor a, IPresenceSensor b) { return a.Priority.CompareTo(b.Priority); });
            _sensors = list.ToArray();
            if (_sensors.Length > 0)
            {
                _sensorTimer = new Timer(PollSensors, null, SensorPollPeriod, SensorPollPeriod);
            }
        }

        public void DisposeSensors()
        {
            Timer t = _sensorTimer;
            _sensorTimer = null;
            if (t != null)
            {
                t.Dispose();
            }
            _sensors = new IPresenceSensor[0];
            _activeSensor = null;
        }

        private void PollSensors(object state)
        {
            try
            {
                if (!User.IsLogonStatus(_owner.Status))
                {
                    return;
                }
                IPresenceSensor fired = null;
                foreach (IPresenceSensor sensor in _sensors)
                {
                    // A sensor with nothing to report polls true with Offline (its reset value),
                    // or Online once its cause is over.
                    if (sensor.Poll() && sensor.PresenseValue != MainPresence.Offline
                        && sensor.PresenseValue != MainPresence.Online)
                    {
                        fired = sensor;
                        break;
                    }
                }
                if (fired == _activeSensor)
                {
                    return;
                }
                if (fired != null)
                {
                    // Only an online-like presence is replaced: a busy or hidden user stays so.
                    if (_activeSensor == null)
                    {
                        if (!IsOnline)
                        {
                            return;
                        }
                        _presenceBeforeSensor = MainPresence;
                    }
                    _activeSensor = fired;
                    AsyncChangeMainPresence(fired.PresenseValue, fired.PresenceDescription);
                }
                else
                {
                    _activeSensor = null;
                    foreach (IPresenceSensor sensor in _sensors)
                    {
                        sensor.Reset();
                    }
                    AsyncChangeMainPresence(_presenceBeforeSensor, string.Empty);
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        #endregion

        #region Ring-back tones

        /// <summary>
        /// SIPC events of the ring-back tone service. The tree holds no trace of their names; these
        /// follow the result codes (ZenmevioErrorCode.Crbt_Download_*, Crbt_SetCrbtToBuddy_*).
        /// </summary>
        internal const string DownloadCrbtEvent = "DownloadCrbt";
        internal const string SetCrbtToBuddyEvent = "SetCrbtToBuddy";

        /// <summary>
        /// Buys the tone that the contact plays to this user (its Presence.CrbtToMe):
        /// S / DownloadCrbt with &lt;args&gt;&lt;tone uri tone-code region/&gt;&lt;/args&gt;. The result is a
        /// Crbt code (results@code, 500 when absent) reported through op.ZenmevioError with the
        /// tone as context, success included: the caller then offers 500 (bought) and 504 (already
        /// owned) to be set as the default tone with AsyncSetDefaultCrbtToBuddy.
        /// </summary>
        public void AsyncDownloadBuddyCrbt(Contact contact, AsyncBizOperation op)
        {
            if (op == null)
            {
                op = new AsyncBizOperation();
            }
            CrbtToBuddy tone = contact == null ? null : contact.Presence.CrbtToMe as CrbtToBuddy;
            if (tone == null || tone.IsExpired || string.IsNullOrEmpty(tone.ToneCode))
            {
                _owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs("好友没有可以下载的彩铃。", string.Empty, null,
                    ZenmevioErrorCode.Crbt_Download_NoCrbt, tone), op);
                return;
            }
            SendCrbtRequest(DownloadCrbtEvent, tone, op, delegate(XmlWriter writer)
            {
                writer.WriteStartElement("tone");
                writer.WriteAttributeString("uri", contact.Uri.Raw);
                writer.WriteAttributeString("tone-code", tone.ToneCode);
                writer.WriteAttributeString("region", tone.Region ?? string.Empty);
                writer.WriteEndElement();
            });
        }

        /// <summary>
        /// Makes a tone the user owns the default ring-back tone for everyone:
        /// S / SetCrbtToBuddy with &lt;args&gt;&lt;settings&gt;&lt;setting target-type="0" tone-code
        /// time-type="0"/&gt;&lt;/settings&gt;&lt;/args&gt; (target type 0 = all callers, time type 0 = always).
        /// Code 500 fires op.Successed, any other Crbt code op.ZenmevioError with the tone as context.
        /// </summary>
        public void AsyncSetDefaultCrbtToBuddy(CrbtToBuddy tone, AsyncBizOperation op)
        {
            if (op == null)
            {
                op = new AsyncBizOperation();
            }
            if (tone == null || string.IsNullOrEmpty(tone.ToneCode))
            {
                _owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs("没有可以设置的彩铃。", string.Empty, null,
                    ZenmevioErrorCode.Crbt_SetCrbtToBuddy_NoCrbt, tone), op);
                return;
            }
            SendCrbtRequest(SetCrbtToBuddyEvent, tone, op, delegate(XmlWriter writer)
            {
                writer.WriteStartElement(ConstTable.XmlItems.NN_Settings);
                writer.WriteStartElement(ConstTable.XmlItems.NN_Setting);
                writer.WriteAttributeString(ConstTable.XmlItems.NN_Target_Type, "0");
                writer.WriteAttributeString(ConstTable.XmlItems.NN_Tone_Code, tone.ToneCode);
                writer.WriteAttributeString(ConstTable.XmlItems.NN_Time_Type, "0");
                writer.WriteEndElement();
                writer.WriteEndElement();
            });
        }

        private void SendCrbtRequest(string eventName, CrbtToBuddy tone, AsyncBizOperation op, XmlHelper.WriteXmlDelegate writeArgs)
        {
            bool reportSuccessAsCode = eventName == DownloadCrbtEvent;
            SipRequest req = _owner.CreateSipRequest("S");
            req.Message.AddHeader(new SipcEventHeader(eventName));
            req.Context = op;
            StringWriter w = new StringWriter();
            XmlHelper.CreateXmlWriterForSipRequest(w, null, writeArgs);
            req.Message.Body = w.ToString();
            req.FinalResponseReceived += delegate(object sender, SipResponseReceivedEventArgs e)
            {
                AsyncBizOperation aop = e.Response.Request.Context as AsyncBizOperation;
                if (!e.Response.IsOK)
                {
                    LogHelper.LogReceivedSipMessage(e.Response);
                    _owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgUnknownError, string.Empty, null,
                        ZenmevioErrorCode.Crbt_Error, tone), aop);
                    return;
                }
                int code = ReadCrbtResultCode(e.Response.Message.Body);
                if (code == ZenmevioErrorCode.Crbt_Success && !reportSuccessAsCode)
                {
                    aop.FireSuccessedInUiThread(EventArgs.Empty);
                    return;
                }
                _owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(CrbtResultText(code, reportSuccessAsCode), string.Empty, null,
                    code, tone), aop);
            };
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            _owner.SendSipMessage(req);
        }

        /// <summary>
        /// The Crbt code of a 200 reply: results@code, 500 (success) for an empty body or a missing
        /// or unreadable code.
        /// </summary>
        internal static int ReadCrbtResultCode(string body)
        {
            int code = ZenmevioErrorCode.Crbt_Success;
            if (string.IsNullOrEmpty(body))
            {
                return code;
            }
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(body);
                int? c = XmlHelper.ReadXmlAttributeInt32(doc.DocumentElement, "code");
                if (c.HasValue)
                {
                    code = c.Value;
                }
            }
            catch (XmlException ex)
            {
                ClientLogger.WriteException(ex);
            }
            return code;
        }

        private static string CrbtResultText(int code, bool download)
        {
            switch (code)
            {
                case ZenmevioErrorCode.Crbt_Success:
                    return download ? "彩铃下载成功，是否设为您的默认彩铃？" : "彩铃设置成功。";
                case ZenmevioErrorCode.Crbt_Download_NoCrbt:
                    return "没有找到这首彩铃。";
                case ZenmevioErrorCode.Crbt_Download_CrbtOverflow:
                    return "您的彩铃库已满，请先删除不用的彩铃。";
                case ZenmevioErrorCode.Crbt_Download_CrbtExisted:
                    return "您已经拥有这首彩铃，是否设为您的默认彩铃？";
                case ZenmevioErrorCode.Crbt_SetCrbtToBuddy_InvalidGroupId:
                    return "设置彩铃的分组不存在。";
                case ZenmevioErrorCode.Crbt_SetCrbtToBuddy_NotOwn:
                    return "您还没有这首彩铃，请先下载。";
                case ZenmevioErrorCode.Crbt_WithoutCrbtService:
                    return "您还没有开通彩铃业务。";
                default:
                    return download ? "彩铃下载失败，请稍后再试。" : "彩铃设置失败，请稍后再试。";
            }
        }

        #endregion

        /// <summary>
        /// A contact's ring-back tone for this user changed: the contact list is told through the
        /// presence change event.
        /// </summary>
        internal void update_buddy_crbttobuddy(Contact contact)
        {
            InnerSetPropertyValue("crbt-to-buddy", contact, false, true);
        }
    }
}
