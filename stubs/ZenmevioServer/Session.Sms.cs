// ZenmevioServer, a local stand-in for the navigator, sign-in and SIPC servers, for tests and tries.
// SMS: to a buddy, a group, a number or oneself (M SendSMS and its kin), and the scheduled SMS
// (S SS*ScheduleSms*). The server sends no SMS: it records them (Server.SentSms) and hands a
// buddy's SMS to the buddy's signed-in client as a message; a scheduled SMS is recorded when its
// time comes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Xml;
using Zenmevio.Base.Sipc;
using Zenmevio.Utils;

namespace ZenmevioServer
{
    /// <summary>
    /// A scheduled SMS the server holds until its send time.
    /// </summary>
    public class ScheduledSms
    {
        public string Id;
        public int Version = 1;
        /// <summary>UTC, "yyyy-MM-dd HH:mm:ss" as the client sends it.</summary>
        public DateTime SendTime;
        public string Type;
        public string Message;
        public List<string> Receivers = new List<string>();
        internal Timer Timer;
    }

    public partial class Server
    {
        /// <summary>Each account's scheduled SMS not yet sent, and its list version.</summary>
        public readonly Dictionary<Account, List<ScheduledSms>> ScheduledSms = new Dictionary<Account, List<ScheduledSms>>();
        internal readonly Dictionary<Account, int> ScheduleListVersions = new Dictionary<Account, int>();
        private int _scheduleId = 500000;

        internal string NextScheduleId()
        {
            return Interlocked.Increment(ref _scheduleId).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>When each account's SMS were sent, for its day and month counts.</summary>
        private readonly List<KeyValuePair<Account, DateTime>> _smsTimes = new List<KeyValuePair<Account, DateTime>>();

        internal void CountSms(Account from)
        {
            lock (_smsTimes)
            {
                _smsTimes.Add(new KeyValuePair<Account, DateTime>(from, DateTime.Now));
            }
        }

        /// <summary>
        /// The SMS the account sent since the given time (its day or month count).
        /// </summary>
        internal int SmsCount(Account from, DateTime since)
        {
            lock (_smsTimes)
            {
                return _smsTimes.FindAll(s => s.Key == from && s.Value >= since).Count;
            }
        }
    }

    public partial class Session
    {
        #region SMS

        /// <summary>
        /// M SendSMS, SendCatSMS, PGSendSMS, PGSendCatSMS, SendDirectSMS, SendDirectCatSMS: recorded
        /// once a receiver (each member for a group); 200 with T and the sender's day and month
        /// counts (SMSManager.UpdateFreeSmsCount). A buddy's (or a number's) signed-in receiver
        /// gets the text as a message from the sender. An unknown sip uri or a malformed number is 404.
        /// </summary>
        private void SendSms(SipcRequest req, string ev, string to)
        {
            bool group = ev.StartsWith("PG", StringComparison.Ordinal);
            string text = group ? req.Body : StringHelper.DecodString(req.Body);
            List<string> receivers = new List<string>();
            Account peer = null;
            if (group)
            {
                PersonalGroup g = Store.GroupByUri(to);
                if (g == null || !g.Members.Contains(Account))
                {
                    Reply(req, 404, "Not Found", null);
                    return;
                }
                foreach (Account m in g.Members)
                {
                    if (m != Account)
                    {
                        receivers.Add(m.MobileNo);
                    }
                }
            }
            else
            {
                peer = Store.ByUri(to);
                string mobile = peer != null ? peer.MobileNo : null;
                if (mobile == null && to != null && to.StartsWith("tel:", StringComparison.OrdinalIgnoreCase))
                {
                    mobile = to.Substring(4);
                }
                if (mobile == null || !IsMobileNo(mobile))
                {
                    Reply(req, 404, "Not Found", null);
                    return;
                }
                receivers.Add(mobile);
            }
            foreach (string mobile in receivers)
            {
                _server.RecordSms(new SmsRecord { FromSid = Account.Sid, To = mobile, Event = ev, Text = text });
                _server.CountSms(Account);
            }
            DateTime now = DateTime.Now;
            Reply(req, 200, "OK", string.Format(
                "<results><quota-frequency><frequency name=\"send-sms\" day-count=\"{0}\" month-count=\"{1}\"/></quota-frequency></results>",
                _server.SmsCount(Account, now.Date), _server.SmsCount(Account, new DateTime(now.Year, now.Month, 1))));
            if (peer != null && peer != Account && _server.OnlineSession(peer) != null)
            {
                long[] pair = _server.PairCallId(Account, peer);
                _server.Deliver(peer, new SipcRequestData
                {
                    From = Account.Uri(Domain),
                    CallId = pair[0],
                    CSeq = (int)pair[1],
                    ContentType = "text/plain",
                    Nickname = Account.Nickname,
                    Body = text
                });
            }
        }

        private const int SmsDayLimit = 100;
        private const int SmsMonthLimit = 3000;

        /// <summary>
        /// What the REG2 reply's user-info says of SMS. The capability-list (User.LoadCapabilityNode):
        /// the SMS services every account has here. Basic: PC client 0x1, receive SMS 0x20, schedule
        /// SMS 0x80, batch SMS 0x2000, batch MMS 0x4000, batch group SMS 0x8000; contact (what may
        /// be done to a buddy; Contact.EnableSMS needs IM too): route SMS 0x1, force SMS 0x2,
        /// schedule SMS 0x4, add buddy 0x8, add mobile buddy 0x10, MMS 0x40, IM 0x1000, group SMS
        /// 0x100000; extended: direct SMS 0x2. The quotas (ValueAddedService.LoadQuotaXmlNodeV4):
        /// the SMS sent today and this month and their limits, which the chat window reckons the
        /// free SMS left from.
        /// </summary>
        private string SmsUserInfoXml(Account a)
        {
            DateTime now = DateTime.Now;
            return CapabilityListXml()
                + string.Format("<quotas><quota-frequency><frequency name=\"send-sms\" day-count=\"{0}\" day-limit=\"{1}\" month-count=\"{2}\" month-limit=\"{3}\"/></quota-frequency></quotas>",
                    _server.SmsCount(a, now.Date), SmsDayLimit, _server.SmsCount(a, new DateTime(now.Year, now.Month, 1)), SmsMonthLimit);
        }

        /// <summary>A mobile number: 11 digits starting with 1.</summary>
        private static bool IsMobileNo(string mobile)
        {
            if (mobile.Length != 11 || mobile[0] != '1')
            {
                return false;
            }
            foreach (char c in mobile)
            {
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region scheduled SMS

        private List<ScheduledSms> Scheduled
        {
            get
            {
                List<ScheduledSms> list;
                if (!_server.ScheduledSms.TryGetValue(Account, out list))
                {
                    _server.ScheduledSms[Account] = list = new List<ScheduledSms>();
                    _server.ScheduleListVersions[Account] = 1;
                }
                return list;
            }
        }

        /// <summary>
        /// The schedule-sms-list node ScheduleSmsList.LoadXml reads: the version and each entry's id
        /// and version; with details, each entry as ScheduleSms.LoadXml reads it.
        /// </summary>
        private string ScheduleListXml(IEnumerable<ScheduledSms> entries, bool details)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("<results><schedule-sms-list version=\"{0}\" page-size=\"20\">", _server.ScheduleListVersions[Account]);
            foreach (ScheduledSms s in entries)
            {
                sb.AppendFormat("<schedule-sms id=\"{0}\" version=\"{1}\"", s.Id, s.Version);
                if (details)
                {
                    sb.AppendFormat(" send-time=\"{0}\" type=\"{1}\"><message>{2}</message><receivers>",
                        s.SendTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), s.Type == "1" ? "1" : "0", Esc(s.Message));
                    foreach (string r in s.Receivers)
                    {
                        sb.AppendFormat("<receiver uri=\"{0}\"/>", Esc(r));
                    }
                    sb.Append("</receivers></schedule-sms>");
                }
                else
                {
                    sb.Append("/>");
                }
            }
            return sb.Append("</schedule-sms-list></results>").ToString();
        }

        /// <summary>
        /// S SSGetScheduleSmsList, SSGetScheduleSms, SSSetScheduleSms(SSSetScheduleCatSms),
        /// SSDeleteScheduleSms and SSQueryScheduleSmsQuota.
        /// </summary>
        private void ScheduleSms(SipcRequest req, XmlDocument doc, string ev)
        {
            lock (_server.ScheduledSms)
            {
                List<ScheduledSms> list = Scheduled;
                switch (ev)
                {
                    case "SSGetScheduleSmsList":
                        Reply(req, 200, "OK", ScheduleListXml(list, false));
                        break;
                    case "SSGetScheduleSms":
                        List<ScheduledSms> asked = new List<ScheduledSms>();
                        foreach (XmlNode node in doc.SelectNodes("//schedule-sms"))
                        {
                            ScheduledSms s = list.Find(x => x.Id == Attr(node, "id"));
                            if (s != null)
                            {
                                asked.Add(s);
                            }
                        }
                        Reply(req, 200, "OK", ScheduleListXml(asked, true));
                        break;
                    case "SSQueryScheduleSmsQuota":
                        DateTime today = DateTime.UtcNow.Date;
                        Reply(req, 200, "OK", string.Format(
                            "<results><quota day-count=\"{0}\" day-limit=\"{1}\" month-count=\"{2}\" month-limit=\"{3}\" non-send-count=\"{4}\" non-send-limit=\"{5}\"/></results>",
                            list.FindAll(x => x.SendTime.Date == today).Count, ScheduleDayLimit,
                            list.FindAll(x => x.SendTime.Year == today.Year && x.SendTime.Month == today.Month).Count, ScheduleMonthLimit,
                            list.Count, ScheduleNonSendLimit));
                        break;
                    case "SSDeleteScheduleSms":
                        foreach (XmlNode node in doc.SelectNodes("//schedule-sms"))
                        {
                            ScheduledSms s = list.Find(x => x.Id == Attr(node, "id"));
                            if (s != null)
                            {
                                s.Timer.Dispose();
                                list.Remove(s);
                                _server.Log("scheduled SMS " + s.Id + " of " + Account.Sid + " cancelled");
                            }
                        }
                        _server.ScheduleListVersions[Account]++;
                        Reply(req, 200, "OK", ScheduleListXml(list, false));
                        break;
                    default:
                        SetScheduleSms(req, doc, list, ev);
                        break;
                }
            }
        }

        private const int ScheduleDayLimit = 20;
        private const int ScheduleMonthLimit = 200;
        private const int ScheduleNonSendLimit = 10;

        /// <summary>
        /// A new entry: its send time must be ahead (else 400 with reason send-time) and the
        /// pending entries under the limit (486); the reply lists the new entry.
        /// </summary>
        private void SetScheduleSms(SipcRequest req, XmlDocument doc, List<ScheduledSms> list, string ev)
        {
            XmlNode node = doc.SelectSingleNode("//schedule-sms");
            DateTime sendTime;
            if (node == null || !DateTime.TryParseExact(Attr(node, "send-time"), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out sendTime))
            {
                Reply(req, 400, "Bad Request", null);
                return;
            }
            if (sendTime <= DateTime.UtcNow)
            {
                Reply(req, 400, "Bad Request", "<results><reason type=\"send-time\"/></results>");
                return;
            }
            if (list.Count >= ScheduleNonSendLimit)
            {
                Reply(req, 486, "Busy Here", "<results><reason type=\"non-send-limit\"/></results>");
                return;
            }
            XmlNode message = node.SelectSingleNode("message");
            ScheduledSms s = new ScheduledSms
            {
                Id = _server.NextScheduleId(),
                SendTime = sendTime,
                Type = Attr(node, "type") ?? "0",
                Message = message != null ? message.InnerText : string.Empty
            };
            foreach (XmlNode r in node.SelectNodes("receivers/receiver"))
            {
                s.Receivers.Add(Attr(r, "uri"));
            }
            Account owner = Account;
            s.Timer = new Timer(delegate { SendScheduled(owner, s, ev); }, null,
                (long)Math.Min((sendTime - DateTime.UtcNow).TotalMilliseconds, int.MaxValue), Timeout.Infinite);
            list.Add(s);
            _server.ScheduleListVersions[Account]++;
            _server.Log("scheduled SMS " + s.Id + " of " + Account.Sid + " for " + Attr(node, "send-time") + " UTC to " + string.Join(";", s.Receivers.ToArray()) + ": " + s.Message);
            Reply(req, 200, "OK", ScheduleListXml(new ScheduledSms[] { s }, false));
        }

        /// <summary>
        /// At its time a scheduled SMS is recorded for each receiver and leaves the list.
        /// </summary>
        private void SendScheduled(Account owner, ScheduledSms s, string ev)
        {
            lock (_server.ScheduledSms)
            {
                List<ScheduledSms> list;
                if (!_server.ScheduledSms.TryGetValue(owner, out list) || !list.Remove(s))
                {
                    return;
                }
                _server.ScheduleListVersions[owner]++;
            }
            s.Timer.Dispose();
            foreach (string uri in s.Receivers)
            {
                Account peer = Store.ByUri(uri);
                _server.RecordSms(new SmsRecord { FromSid = owner.Sid, To = peer != null ? peer.MobileNo : uri, Event = ev, Text = s.Message });
            }
        }

        #endregion
    }
}
