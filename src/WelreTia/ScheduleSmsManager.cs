using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Base;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Common;
using Zenmevio.Utils;

namespace WelreTia
{
    /// <summary>
    /// The user's scheduled SMS on the server: the list (ids and versions), the details of each
    /// entry, new entries and the quota. All are S requests whose body root is args; the replies
    /// carry a schedule-sms-list node as ScheduleSmsList and ScheduleSms read it. The list is kept
    /// locally between sign-ins.
    /// </summary>
    public class ScheduleSmsManager : UserItemBase
    {
        private readonly ScheduleSmsList _list;
        private bool _localLoaded;

        public ScheduleSmsManager(User owner)
            : base(owner)
        {
            _list = new ScheduleSmsList(owner);
        }

        /// <summary>
        /// The list, read from the local copy on first use.
        /// </summary>
        public ScheduleSmsList ScheduleSmsList
        {
            get
            {
                if (!_localLoaded)
                {
                    _localLoaded = true;
                    LoadFromLocal();
                }
                return _list;
            }
        }

        private void LoadFromLocal()
        {
            try
            {
                if (Owner.PersistentManager == null)
                {
                    return;
                }
                Owner.PersistentManager.LoadScheduleSmses(delegate(XmlNode section)
                {
                    XmlNode listNode = section == null ? null : section.SelectSingleNode("descendant-or-self::" + ConstTable.XmlItems.NN_Schedule_Sms_List);
                    if (listNode == null)
                    {
                        return;
                    }
                    _list.LoadXml(listNode, true);
                    foreach (XmlNode node in listNode.SelectNodes(ConstTable.XmlItems.NN_Schedule_Sms))
                    {
                        ScheduleSms sms = _list.ScheduleSmses[XmlHelper.ReadXmlAttributeString(node, "id")];
                        if (sms != null && node.SelectSingleNode("message") != null)
                        {
                            sms.LoadXml(node);
                            sms.BeenGetInfo = true;
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void SaveToLocal()
        {
            try
            {
                if (Owner.PersistentManager == null)
                {
                    return;
                }
                StringBuilder sb = new StringBuilder();
                using (XmlTextWriter writer = new XmlTextWriter(new StringWriter(sb)))
                {
                    _list.WriteLocalXml(writer);
                }
                Owner.PersistentManager.SaveScheduleSmses(delegate(XmlNode section)
                {
                    section.InnerXml = sb.ToString();
                });
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private SipRequest CreateRequest(string eventName, AsyncBizOperation op, XmlHelper.WriteXmlContentDelegate write)
        {
            SipRequest req = Owner.CreateSipRequest("S");
            req.Message.AddHeader(new SipcEventHeader(eventName));
            req.Context = op;
            StringWriter sw = new StringWriter();
            XmlHelper.CreateXmlWriterForSipRequest(sw, null, write);
            req.Message.Body = sw.ToString();
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            return req;
        }

        /// <summary>
        /// A request naming the entries by id: a schedule-sms-list with one schedule-sms per id.
        /// </summary>
        private SipRequest CreateIdsRequest(string eventName, IEnumerable<string> ids, AsyncBizOperation op)
        {
            return CreateRequest(eventName, op, delegate(XmlWriter writer, object ctx)
            {
                writer.WriteStartElement(ConstTable.XmlItems.NN_Schedule_Sms_List);
                foreach (string id in ids)
                {
                    writer.WriteStartElement(ConstTable.XmlItems.NN_Schedule_Sms);
                    writer.WriteAttributeString("id", id);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            });
        }

        /// <summary>
        /// Sends req. A 200 hands the reply's schedule-sms-list node, when it has one, to apply,
        /// then the list is saved locally and op succeeds; a refusal fails op with refusalText's
        /// text, any other fault with the unknown-error text.
        /// </summary>
        private void SendForList(SipRequest req, Converter<SipResponse, string> refusalText, Action<XmlNode> apply)
        {
            req.FinalResponseReceived += delegate(object sender, SipResponseReceivedEventArgs e)
            {
                AsyncBizOperation aop = (AsyncBizOperation)e.Response.Request.Context;
                try
                {
                    if (!e.Response.IsOK)
                    {
                        LogHelper.LogReceivedSipMessage(e.Response);
                        aop.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(refusalText(e.Response)));
                        return;
                    }
                    XmlNode listNode = ReadListNode(e.Response);
                    if (listNode != null)
                    {
                        apply(listNode);
                        SaveToLocal();
                    }
                    aop.FireSuccessedInUiThread(EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException(ex);
                    aop.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgUnknownError));
                }
            };
            Owner.SendSipMessage(req);
        }

        private static XmlNode ReadListNode(SipResponse response)
        {
            string body = response.Message.Body == null ? string.Empty : response.Message.Body.Trim();
            if (body.Length == 0)
            {
                return null;
            }
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(body);
            return doc.SelectSingleNode("//" + ConstTable.XmlItems.NN_Schedule_Sms_List);
        }

        /// <summary>
        /// Asks for the list (SSGetScheduleSmsList) with the version held; an empty reply or the
        /// same version keeps the list. context is handed on as op.ContextForBiz.
        /// </summary>
        public void AsyncGetScheduleSmsList(string version, object context, AsyncBizOperation op)
        {
            op.ContextForBiz = context;
            SipRequest req = CreateRequest(ConstTable.SipCommand.SSGetScheduleSmsList, op, delegate(XmlWriter writer, object ctx)
            {
                writer.WriteStartElement(ConstTable.XmlItems.NN_Schedule_Sms_List);
                writer.WriteAttributeString("version", version ?? string.Empty);
                writer.WriteEndElement();
            });
            SendForList(req, delegate { return StringTable.MsgUnknownError; }, delegate(XmlNode listNode)
            {
                ScheduleSmsList.LoadXml(listNode, false);
            });
        }

        /// <summary>
        /// Asks for the details (SSGetScheduleSms) of every entry whose details are missing or
        /// older than its listed version.
        /// </summary>
        public void AsyncGetScheduleSmsBatch(AsyncBizOperation op)
        {
            List<string> ids = new List<string>();
            lock (ScheduleSmsList.ScheduleSmses.SyncRoot)
            {
                foreach (ScheduleSms sms in ScheduleSmsList.ScheduleSmses)
                {
                    if (!sms.BeenGetInfo || sms.Version != sms.NewVersion)
                    {
                        ids.Add(sms.Id);
                    }
                }
            }
            if (ids.Count == 0)
            {
                op.FireSuccessedInUiThread(EventArgs.Empty);
                return;
            }
            SipRequest req = CreateIdsRequest(ConstTable.SipCommand.SSGetScheduleSms, ids, op);
            SendForList(req, delegate { return StringTable.MsgUnknownError; }, delegate(XmlNode listNode)
            {
                foreach (XmlNode node in listNode.SelectNodes(ConstTable.XmlItems.NN_Schedule_Sms))
                {
                    ScheduleSms sms = ScheduleSmsList.ScheduleSmses[XmlHelper.ReadXmlAttributeString(node, "id")];
                    if (sms != null)
                    {
                        sms.LoadXml(node);
                        sms.BeenGetInfo = true;
                    }
                }
            });
        }

        /// <summary>
        /// Schedules a message (SSSetScheduleSms, or SSSetScheduleCatSms with long SMS on) for the
        /// receivers at sendTime (sent as UTC). isDirectSms marks a message to plain numbers. The
        /// reply lists the new entry, which joins the list. The list keeps its version: the server's
        /// also counts entries sent meanwhile, so the next list request reloads. A refusal may name
        /// its reason (send-time, daily-limit, monthly-limit, non-send-limit), reported with its text.
        /// </summary>
        public void AsyncSetScheduleSms(DateTime sendTime, string message, bool isDirectSms, IicUri[] receivers, AsyncBizOperation op)
        {
            string eventName = Owner.Configuration.UserSetting.LongSmsSetting == LongSMSSetting.Enable
                ? ConstTable.SipCommand.SSSetScheduleCatSms : ConstTable.SipCommand.SSSetScheduleSms;
            SipRequest req = CreateRequest(eventName, op, delegate(XmlWriter writer, object ctx)
            {
                writer.WriteStartElement(ConstTable.XmlItems.NN_Schedule_Sms);
                writer.WriteAttributeString("send-time", sendTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));
                writer.WriteAttributeString("type", isDirectSms ? "1" : "0");
                writer.WriteStartElement("message");
                writer.WriteString(message ?? string.Empty);
                writer.WriteEndElement();
                writer.WriteStartElement("receivers");
                foreach (IicUri uri in receivers ?? new IicUri[0])
                {
                    writer.WriteStartElement("receiver");
                    writer.WriteAttributeString("uri", uri.Raw);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            });
            SendForList(req, RefusalText, delegate(XmlNode listNode)
            {
                foreach (XmlNode node in listNode.SelectNodes(ConstTable.XmlItems.NN_Schedule_Sms))
                {
                    string id = XmlHelper.ReadXmlAttributeString(node, "id");
                    if (string.IsNullOrEmpty(id) || ScheduleSmsList.ScheduleSmses[id] != null)
                    {
                        continue;
                    }
                    ScheduleSms sms = new ScheduleSms(ScheduleSmsList, XmlHelper.ReadXmlAttributeString(node, "version"),
                        sendTime, id, receivers, message);
                    // through the property, so the receivers join the list's receiver contacts (their names)
                    sms.ReceiverUris = receivers ?? new IicUri[0];
                    sms.IsDirectSms = isDirectSms;
                    sms.NewVersion = sms.Version;
                    sms.BeenGetInfo = true;
                    ScheduleSmsList.ScheduleSmses.Add(sms);
                }
            });
        }

        /// <summary>
        /// Cancels the entries (SSDeleteScheduleSms, their ids as for SSGetScheduleSms); they
        /// leave the list, which keeps its version (as after a new entry).
        /// </summary>
        public void AsyncDeleteScheduleSms(string[] ids, AsyncBizOperation op)
        {
            SipRequest req = CreateIdsRequest(ConstTable.SipCommand.SSDeleteScheduleSms, ids, op);
            SendForList(req, delegate { return StringTable.MsgUnknownError; }, delegate(XmlNode listNode)
            {
                foreach (string id in ids)
                {
                    ScheduleSms sms = ScheduleSmsList.ScheduleSmses[id];
                    if (sms != null)
                    {
                        ScheduleSmsList.ScheduleSmses.Remove(sms);
                    }
                }
            });
        }

        private static string RefusalText(SipResponse response)
        {
            if (response.Message.StatusCode == 486)
            {
                return StringTable.SchduleSms.SetSms.Error486;
            }
            try
            {
                string body = response.Message.Body == null ? string.Empty : response.Message.Body.Trim();
                if (body.Length > 0)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(body);
                    XmlNode reason = doc.SelectSingleNode("//reason");
                    switch (reason == null ? string.Empty : XmlHelper.ReadXmlAttributeString(reason, "type"))
                    {
                        case "send-time":
                            return StringTable.SchduleSms.SetSms.Err_sms_send_time;
                        case "daily-limit":
                            return StringTable.SchduleSms.SetSms.Err_sms_daily_limit;
                        case "monthly-limit":
                            return StringTable.SchduleSms.SetSms.Err_sms_monthly_limit;
                        case "non-send-limit":
                            return StringTable.SchduleSms.SetSms.Err_sms_non_send_limit;
                    }
                }
            }
            catch (XmlException)
            {
            }
            return StringTable.MsgUnknownError;
        }

        /// <summary>
        /// Asks whether another message may be scheduled (SSQueryScheduleSmsQuota). The reply's
        /// quota node has day-count/day-limit, month-count/month-limit and
        /// non-send-count/non-send-limit; a count at its limit fails op with that limit's text.
        /// </summary>
        public void AsyncQueryScheduleSmsQuota(AsyncBizOperation op)
        {
            SipRequest req = CreateRequest(ConstTable.SipCommand.SSQueryScheduleSmsQuota, op, delegate(XmlWriter writer, object ctx)
            {
                writer.WriteStartElement("quota");
                writer.WriteEndElement();
            });
            req.FinalResponseReceived += delegate(object sender, SipResponseReceivedEventArgs e)
            {
                AsyncBizOperation aop = (AsyncBizOperation)e.Response.Request.Context;
                try
                {
                    if (!e.Response.IsOK)
                    {
                        LogHelper.LogReceivedSipMessage(e.Response);
                        aop.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgUnknownError));
                        return;
                    }
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(e.Response.Message.Body.Trim());
                    XmlNode quota = doc.SelectSingleNode("//quota");
                    string limitText = null;
                    if (quota != null)
                    {
                        if (AtLimit(quota, "day")) limitText = StringTable.SchduleSms.SetSms.Err_sms_daily_limit;
                        else if (AtLimit(quota, "month")) limitText = StringTable.SchduleSms.SetSms.Err_sms_monthly_limit;
                        else if (AtLimit(quota, "non-send")) limitText = StringTable.SchduleSms.SetSms.Err_sms_non_send_limit;
                    }
                    if (limitText != null)
                    {
                        aop.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(limitText));
                    }
                    else
                    {
                        aop.FireSuccessedInUiThread(EventArgs.Empty);
                    }
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException(ex);
                    aop.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgUnknownError));
                }
            };
            Owner.SendSipMessage(req);
        }

        private static bool AtLimit(XmlNode quota, string prefix)
        {
            int? count = XmlHelper.ReadXmlAttributeInt32(quota, prefix + "-count");
            int? limit = XmlHelper.ReadXmlAttributeInt32(quota, prefix + "-limit");
            return count.HasValue && limit.HasValue && count.Value >= limit.Value;
        }
    }
}
