using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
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
    public class UserPresence : Presence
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
        /// True when messages go on to the phone by SMS after the user signs out.
        /// </summary>
        public bool TransmitBySmsAfterSingout
        {
            get { return SmsStatus != null && SmsStatus.OriginalValue > TimeSpan.Zero; }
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
                    if (sensor.Poll())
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
