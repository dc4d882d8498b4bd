/*
 * Sends an SMS over the SIP connection and handles the answer. AsyncSendSMS builds the request and
 * picks its event from the long-SMS setting and whether the target is a personal group. It adds a
 * verification header when the operation carries one. When a final response comes back, it records
 * timing data, reports success or failure through the operation, updates the free-quota counts and
 * saves the message to history. The send time is kept in a static field shared by all sends.
 */
using System;
using System.Collections.Generic;
using Zenmevio.Utils;
using Zenmevio.Client.Data;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;
using Zenmevio.Base.Sipc;
using System.Xml;
using Zenmevio.Common;
using WelreTia;
using WelreTia.History;


namespace WelreTia
{
    public class SMSManager
    {
        /// <summary>
        /// Server time at the latest send, shared by all calls. The response handler subtracts it
        /// from the current server time to get the elapsed milliseconds.
        /// </summary>
        private static DateTime sendSmsRecTime;
        public static string smsType = string.Empty;


        public static void AsyncSendSMS(User Owner,string uri, string content, AsyncBizOperation op)
        {
            SipRequest req = Owner.CreateSipRequest("M", Owner.SipConnection.NextCallId(), 1);
            req.Message.AddHeader(new SipcToHeader(uri));
            if (op.ContextForUi != null)
            {
                Dictionary<string, string> dic = op.ContextForUi as Dictionary<string, string>;
                if (dic != null)
                {
                    // A dictionary context must contain both the id and value keys or the indexer
                    // throws. The header is added only when both values are non-empty.
                    string id = dic["id"];
                    string value = dic["value"];
                    if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(value))
                    {
                        string response = string.Format("Verify algorithm=\"picc\",chid=\"{0}\",response=\"{1}\"", id, value);
                        req.Message.AddHeader(new SipcAuthorizationHeader(response));
                    }
                }
            }
            IicUri iic = new IicUri(uri);
            // Four events result. With long SMS enabled the event is SendCatSMS or PGSendCatSMS;
            // otherwise it is SendSMS or PGSendSMS. The PG form is used for personal groups.
            if (Owner.Configuration.UserSetting.LongSmsSetting == LongSMSSetting.Enable)
            {
                if (iic.Type != IicUriType.PGroup)
                {
                    req.Message.AddHeader(new SipcEventHeader("SendCatSMS"));
                }
                else
                {
                    req.Message.AddHeader(new SipcEventHeader("PGSendCatSMS"));
                }
            }
            else
            {
                if (iic.Type != IicUriType.PGroup)
                {
                    req.Message.AddHeader(new SipcEventHeader("SendSMS"));
                }
                else
                {
                    req.Message.AddHeader(new SipcEventHeader("PGSendSMS"));

                }
            }

            if (iic.Type != IicUriType.PGroup)
            {
                // Only non-group bodies go through StringHelper.EncodString; group content is sent
                // as given.
                req.Message.Body = StringHelper.EncodString(content);
            }
            else
            {
                req.Message.Body = content;
               
            }
            // Captured by the handler below and filled just before sending, so the handler sees
            // the final length.
            string msgByteLength=string.Empty;
            req.FinalResponseReceived += delegate(object sender, SipResponseReceivedEventArgs e)
            {
                SipResponse response = e.Response;
                #region 分析
                try
                {
                    int smsStatus = e.Response.Message.StatusCode;
                    // Elapsed time from sendSmsRecTime to the response, for example 1500 if the
                    // server clock advanced 1.5 seconds. The record also holds the send time,
                    // status, smsType and byte length. Any error here is ignored, so the result
                    // handling still runs.
                    TimeSpan interval = User.ServerTime - sendSmsRecTime;
                    int eTime = (int)interval.TotalMilliseconds;
                    string smsInfo = string.Format("<QAD a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\" e=\"{4}\" />",
                     sendSmsRecTime.ToString("yyyy-MM-dd HH:mm:ss"), smsStatus, smsType,msgByteLength, eTime);
                    Owner.SoldetiaManager.Record(smsInfo);
                }
                catch { }
                #endregion
                #region 短信结果通知
                if (op != null)
                {
                    // Codes of 300 and above, except 406, fail the operation with the content and
                    // status code attached. The handler then returns before the message is saved.
                    if (e.Response.Message.StatusCode >= 300 && e.Response.Message.StatusCode != 406)
                    {
                        op.ContextForBiz = content;
                        string err = ConversationManager.GetSendMessageErrorDes(e, false, iic.Type == IicUriType.PGroup);
                        ZenmevioErrorEventArgs args = new ZenmevioErrorEventArgs(err, response.Message.StatusCode.ToString());
                        args.ErrorCode = response.Message.StatusCode;
                        op.FireZenmevioErrorInUiThread(args);
                        return;
                    }
                    // A code below 200 ends the handler with no event and no saved message.
                    if (e.Response.Message.StatusCode < 200)
                    {
                        return;
                    }

                    // A 406 still counts as success: it is logged, the quota is left unchanged,
                    // success is fired and the message is saved. Any other code from 200 to 299
                    // updates the quota instead.
                    if (e.Response.Message.StatusCode == 406)
                    {
                        //通知发送的短信内容有不合法字符
                        ClientLogger.WriteGeneral("敏感词过滤", req.Message.ToString());
                    }
                    else
                    {
                        //更新免费计费
                        UpdateFreeSmsCount(Owner, response);
                    }
                    op.FireSuccessedInUiThread(EventArgs.Empty);
                }
                #endregion

                //保存短信标记
                SaveSMSMessage(Owner,uri, content, response);
            };
            // A send failure and a response timeout both fail the operation with null arguments.
            req.SendMessageFailed += delegate(object a, FailedEventArgs b)
            {
                op.FireZenmevioErrorInUiThread(null);
            };
            req.WaitResponseTimeout += delegate(object a, EventArgs b)
            {
                op.FireZenmevioErrorInUiThread(null);
            };
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);

            // Set after the handlers are attached and right before sending.
            sendSmsRecTime = User.ServerTime;
            msgByteLength = req.Message.ToBinary().Length.ToString();
            Owner.SendSipMessage(req);
        }

        static void UpdateFreeSmsCount(User owner, SipResponse response)
        {
            try
            {
                // An empty body is logged and leaves the counts unchanged.
                if (string.IsNullOrEmpty(response.Message.Body))
                {
                    ClientLogger.WriteGeneral("发送短信AsyncSendSMS返回消息体为空。", response.Message.Body);
                    return;
                }


                XmlDocument doc = new XmlDocument();

                doc.LoadXml(response.Message.Body.Trim());

                // Expects results, then quota-frequency, then frequency. A missing element makes
                // the next lookup throw, and the catch only logs it.
                XmlNode results = doc.SelectSingleNode("results");
                XmlNode freqnode = results.SelectSingleNode("quota-frequency");
                XmlNode frequencyNode = freqnode.SelectSingleNode("frequency");

                string nameAtt = XmlHelper.ReadXmlAttributeString(frequencyNode, "name");
                int? dayCountAtt = XmlHelper.ReadXmlAttributeInt32(frequencyNode, "day-count");
                int? monthCountAtt = XmlHelper.ReadXmlAttributeInt32(frequencyNode, "month-count");

                // Only a frequency named send-sms updates the counts. Each count changes only when
                // its attribute is present, so one can change without the other.
                if (nameAtt == "send-sms")
                {
                    if (dayCountAtt.HasValue)
                    {
                        owner.ValueAddedService.Frequencyquota.dayCount = dayCountAtt;
                    }
                    if (monthCountAtt.HasValue)
                    {
                        owner.ValueAddedService.Frequencyquota.monthCount = monthCountAtt;
                    }
                }



            }
            catch (Exception ex)
            {
                ClientLogger.WriteException("解析发送短信AsyncSendSMS返回消息体异常", ex);
            }
        }

        static void SaveSMSMessage(User Owner, string uri, string content, SipResponse response)
        {
            try
            {
                // Nothing is stored when saving messages is turned off.
                if (Owner.Configuration.UserSetting.ConversationSetting.SaveMessages)
                {
                    //保存短信回话模型
                    DateTime dateTime = DateTime.Now;
                    string msgId = null;
                    try
                    {
                        // The local time stays only when there is no Date header; otherwise the
                        // header's parsed value takes its place.
                        if (response.Message.DateHeader != null) DateTime.TryParse(response.Message.DateHeader.Value, out dateTime);
                    }
                    catch { }
                    if (response.Message.MessageIDHeader != null) msgId = response.Message.MessageIDHeader.Value;

                    string contactUri = string.Empty;
                    IicUri playeruri = new IicUri(uri);

                    string name = string.Empty;
                    PlayerType type = PlayerType.Contact;
                    // The recipient name decides whether anything is saved. The user's own Uri
                    // uses the nickname, other non-group targets need a known contact, and group
                    // targets need a personal group. An unknown target leaves the name empty, and
                    // the message is dropped.
                    if (uri == Owner.Uri.Raw)
                    {
                        name = Owner.Nickname;
                        contactUri = Owner.InternalId;
                    }
                    else if (playeruri.Type != IicUriType.PGroup)
                    {
                        Contact contact = Owner.ContactList.FindContact(uri);
                        if (contact != null)
                        {
                            name = contact.DisplayName;
                            contactUri = contact.InternalId;
                        }
                    }
                    else
                    {
                        type = PlayerType.Group;
                        PersonalGroup pg = Owner.PersonalGroups[uri];
                        if (pg != null)
                        {
                            name = pg.GroupInfo.Name.Value;
                            contactUri = pg.Uri.Raw;
                        }
                    }

                    if (!string.IsNullOrEmpty(name))
                    {
                        IHistoryManager history = Owner.HistoryManager;
                        Player from = new Player(Owner.InternalId, Owner.Nickname, PlayerType.User);
                        List<Player> tos = new List<Player>();
                        tos.Add(new Player(contactUri, name, type));
                        // Saved as a forced-SMS message from the user to the one recipient,
                        // stamped with the time chosen above.
                        IMessage message = new InstantMessage(msgId, from, content, tos.ToArray());
                        message.Type = MessageType.ForceSMS;
                        message.Time = dateTime;
                        history.SaveMessage(message);
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
    }
}
