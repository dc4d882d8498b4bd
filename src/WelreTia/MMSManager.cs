/*
 * Sends multimedia messages by two routes and records each attempt in the owner's message history.
 * AsyncSendMMS builds an XML body from an MMSMessage, sends it as a SIP request and reacts to its
 * final response, send-failure or timeout events. AsyncSendMMSEx posts a body the caller has
 * already prepared over HTTP and reads the server's XML reply. Both routes report the result to
 * the UI through the AsyncBizOperation and then write one history entry per receiver through the
 * owner's HistoryManager. The per-receiver save helpers do nothing when the SaveMessages setting
 * is off, and they log and swallow their own exceptions.
 */
namespace WelreTia
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Xml;

    using Zenmevio.Base.Sipc;
    using Zenmevio.Client.Base;
    using WelreTia.History;
    using Zenmevio.Client.Utils;
    using Zenmevio.Common;
    using Zenmevio.Utils;
    #endregion

    /// <summary>
    /// 彩信数据
    /// </summary>
    public class MMSMessage
    {
        #region Fun: MMSMessage
        private string _guid;
        private string _title;
        /// <summary>
        /// Defaults to "mms"; AsyncSendMMS writes it as the type attribute of the message element.
        /// </summary>
        private string _type = "mms";
        private DateTime _sendDate;
        /// <summary>
        /// AsyncSendMMS loops over this list without a null check to write one user element per
        /// contact, so it must be set before sending.
        /// </summary>
        private List<Contact> contactSendees;

        /// <summary>
        /// GUID
        /// </summary>
        public string GUID
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// 类型
        /// </summary>
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// 发送时间
        /// </summary>
        public DateTime SendDate
        {
            get { return _sendDate; }
            set { _sendDate = value; }
        }

        /// <summary>
        /// 收件人
        /// </summary>
        public List<Contact> Sendees
        {
            get { return contactSendees; }
            set { contactSendees = value; }
        }
        #endregion
    }

    /// <summary>
    /// Stateless; every member is static, and the outcome of each send reaches the caller only
    /// through the AsyncBizOperation callbacks.
    /// </summary>
    public class MMSManager
    {
        /// <summary>
        /// Templates used only by SaveAllHistory: {0} is the title after FilterEmotions and {1} is
        /// the error reason.
        /// </summary>
        private const string SendSucessMessage = "您发送的彩信“{0}”已经成功提交到服务器";
        private const string SendFailedMessage = "您发送的彩信“{0}”未能提交到服务器";
        private const string SendFailedMessageWithReason = "您发送的彩信“{0}”未能提交到服务器，错误原因：{1}";

        /// <summary>
        /// Posts a prepared body over HTTP, reports success or a code-500 failure to the UI through
        /// op, and then saves mmsHistory for every receiver. Every exception is logged, saved to
        /// history and reported to op as an error.
        /// </summary>
        public static void AsyncSendMMSEx(User owner, List<Contact> receivers, string sipcBody,string mmsHistory, AsyncBizOperation op)
        {
            // Returns before anything is sent or saved, and no callback fires on op.
            if (owner == null || op == null)
            {
                return;
            }

            // An empty body also returns silently, so a caller waiting for a success or error
            // event on op receives neither.
            if (string.IsNullOrEmpty(sipcBody))
            {
                return;
            }

            // Declared outside the try so the finally block can dispose it on every path.
            Stream postDataStream = null;

            try
            {
                string uri = owner.Configuration.SystemSetting.ServerUriSetting.UriSendmmsV4;
                HttpWebRequest request = ConnectionFactory.CreateHttpWebRequest(uri, op, true, true);
                request.ContentType = "text/xml";
                // ContentLength must be the UTF-8 byte count, not the string length: "彩信" is 2
                // characters but 6 bytes.
                byte[] bytes = UTF8Encoding.UTF8.GetBytes(sipcBody);
                request.ContentLength = bytes.Length;
                request.Headers.Add("Accept-Language", "zh-CN");

                // The whole body has to be written and the stream closed before GetHttpResponse
                // asks for the response.
                Stream streamSend = request.GetRequestStream();
                streamSend.Write(bytes, 0, bytes.Length);
                streamSend.Close();

                // GetHttpResponse also returns error responses, so a non-200 reply still reaches
                // the XML parsing below instead of jumping straight to the catch block.
                using (HttpWebResponse response = GetHttpResponse(request))
                {
                    postDataStream = response.GetResponseStream();
                    XmlDocument xmlResponseDoc = new XmlDocument();
                    string streamStr;
                    using (StreamReader reader = new StreamReader(postDataStream, UTF8Encoding.UTF8))
                    {
                        streamStr = reader.ReadToEnd();
                        xmlResponseDoc.LoadXml(streamStr);
                    }

                    // The XmlNodeList indexer returns null when no element matches, so a missing
                    // results element is caught by this null check and not by an index exception.
                    XmlElement results = xmlResponseDoc.GetElementsByTagName("results")[0] as XmlElement;
                    if (results == null)
                    {
                        throw new Exception("发送彩信失败：无效的返回信息！");
                    }

                    // Searched across the whole document, not only inside results; its id and
                    // send-date attributes become the history entry's id and time.
                    XmlElement message = xmlResponseDoc.GetElementsByTagName("message")[0] as XmlElement;
                    if (message == null)
                    {
                        throw new Exception("发送彩信失败：无效的返回信息！");
                    }

                    string messageID;
                    string messageDate;
                    // Set only for a failed user with code "500"; it stays empty on success and
                    // for any other failure code.
                    string errorReason = "";

                    messageID = message.GetAttribute("id");
                    messageDate = message.GetAttribute("send-date");
                    // On a non-OK status, only failed-users children whose code is "500" raise an
                    // error event, one per such child; a failure with any other code raises no
                    // event on op.
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        XmlElement failedUsers = results.GetElementsByTagName("failed-users")[0] as XmlElement;
                        if (failedUsers == null)
                        {
                            throw new Exception("发送彩信失败：无效的返回信息！");
                        }

                        foreach (XmlNode node in failedUsers.ChildNodes)
                        {
                            XmlElement element = node as XmlElement;
                            if (element != null)
                            {
                                string code = element.GetAttribute("code");
                                if (code=="500")
                                {//服务器内部错误
                                    errorReason = "未知的服务器内部错误.";
                                    //发送彩信失败
                                    op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(errorReason, code));
                                }                            
                            }                            
                        }                     
                    }
                    else
                    {
                        //发送彩信成功
                        op.FireSuccessedInUiThread(EventArgs.Empty);
                    }

                    // Runs after both branches, so history is written with the server's message id
                    // and date whether or not the send succeeded.
                    SaveAllMMSEx(owner, receivers, mmsHistory,errorReason, messageID, messageDate);
                }
            }         
            catch(Exception e)
            {
                // Any exception ends here, including the invalid-reply ones thrown above; history
                // is saved with a null id and date, so SaveMMSEx stamps entries with the local
                // time.
                ClientLogger.WriteException(e);
                SaveAllMMSEx(owner, receivers, mmsHistory, e.Message, null, null);
                op.FireZenmevioErrorInUiThread(null);
            }
            finally
            {
                // The StreamReader has normally closed this stream already; disposing a stream a
                // second time has no further effect.
                if (postDataStream != null)
                {
                    postDataStream.Dispose();
                }
            }
        }


        /// <summary>
        /// GetResponse throws a WebException for HTTP error statuses; this returns the response
        /// attached to it so its body can be read, and rethrows with the original stack when there
        /// is none, as when the connection fails.
        /// </summary>
        private static HttpWebResponse GetHttpResponse(HttpWebRequest request)
        {
            try
            {
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException we)
            {
                HttpWebResponse r = we.Response as HttpWebResponse;
                if (r == null)
                {
                    throw;
                }
                return r;
            }
        }

        /// <summary>
        /// Common Ver:C93 -异步彩信发送
        /// </summary>
        /// <param name="content"></param>
        /// <param name="op"></param>
        public static void AsyncSendMMS(User Owner, MMSMessage content, AsyncBizOperation op)
        {
            // 发送彩信
            SipRequest sipRequest = Owner.CreateSipRequest("S", Owner.SipConnection.NextCallId(), 1);
            // The SendMMS event header marks this request as an MMS send.
            sipRequest.Message.AddHeader(new SipcEventHeader("SendMMS"));

            //准备消息体的XML
            StringWriter writer = new StringWriter();
            // The callback writes the attributes, the sender and the sendees inside the root
            // element named by the last argument, "message".
            XmlHelper.CreateXmlWriterForSipMessage(writer, null, delegate(XmlWriter w, Object context)
            {
                w.WriteAttributeString("id", content.GUID);
                w.WriteAttributeString("type", content.Type);
                w.WriteAttributeString("title", content.Title);
                // Local time formatted with the current culture, so its text depends on the
                // machine's regional settings.
                w.WriteAttributeString("send-date", DateTime.Now.ToString());

                w.WriteStartElement("sender");
                w.WriteAttributeString("mobileno", Owner.MobileNo);
                w.WriteAttributeString("nickename", Owner.Nickname);
                w.WriteEndElement();

                w.WriteStartElement("sendees");
                foreach (Contact user in content.Sendees)
                {
                    w.WriteStartElement("user");
                    w.WriteAttributeString("userid", user.InternalId);
                    w.WriteEndElement();
                }
                w.WriteEndElement();

            }, "message");

            //装载消息
            sipRequest.Message.Body = writer.ToString();
            // Safe to dispose here because ToString has already copied the finished XML into the
            // request body.
            writer.Dispose();           

            // Every action in this handler is skipped when op is null, the history save included;
            // any status other than 200 counts as a failure.
            sipRequest.FinalResponseReceived += delegate(Object sender, SipResponseReceivedEventArgs e)
            {
                SipResponse response = e.Response;
                if (op != null)
                {
                    string errorReason = string.Empty;
                    if (response.Message.StatusCode != 200)
                    {
                        //向UI层发消息
                        op.ContextForBiz = content.ToString();
                        op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(ConversationManager.GetSendMMSErrorDesc(e), response.Message.StatusCode.ToString()));
                        // The same description that was sent to the UI is saved as the reason, and
                        // a non-empty reason makes SaveAllHistory use the failure-with-reason
                        // text.
                        errorReason = ConversationManager.GetSendMMSErrorDesc(e);
                    }
                    else
                    {
                        //发送彩信成功
                        op.FireSuccessedInUiThread(EventArgs.Empty);
                    }

                    //向彩信管理器发通知
                    SaveAllHistory(Owner, content.Sendees, content, response, errorReason);
                }
            };//FinalResponseReceived
            // A null response makes SaveAllHistory write the plain failure text; the fixed reason
            // given here is not used in that text.
            sipRequest.SendMessageFailed+= delegate(object a, FailedEventArgs b)
                {
                    SaveAllHistory(Owner, content.Sendees, content, null, "发送失败");
                    op.FireZenmevioErrorInUiThread(null);
                    
                };
            sipRequest.WaitResponseTimeout += delegate(object a, EventArgs b)
                {
                    SaveAllHistory(Owner, content.Sendees, content, null, "发送超时");
                    op.FireZenmevioErrorInUiThread(null);
                };

            ErrorHelper.HandleSendRequestErrorAndTimeout(sipRequest);
            // All handlers are attached before the request is sent, so an early response, failure
            // or timeout cannot fire before a handler is in place.
            Owner.SendSipMessage(sipRequest);
        }
        /// <summary>
        /// 保存彩信到客户端本地
        /// </summary>
        /// <param name="Owner"></param>
        /// <param name="users"></param>
        /// <param name="content"></param>
        /// <param name="response"></param>
        /// <param name="errorReason"></param>
        private static void SaveAllHistory(User Owner,List<Contact> users,MMSMessage  content,SipResponse response,string errorReason)
        {
            // The title is filtered once and shared by every receiver's entry.
            if (users == null)
                return;
            string title =FilterEmotions(content.Title); 
            foreach (Contact user in users)
            {
                // With no response (send failure or timeout), the plain failure text is saved for
                // the first receiver only, and the break ends the loop; with three sendees only
                // one entry is written.
                if (response == null)
                {
                   
                    SaveMMSMessage(Owner, user, string.Format(SendFailedMessage, title), response);
                    break;
                }

                // An empty reason means status 200; for example, title "Hi" with reason "x" gives
                // "您发送的彩信“Hi”未能提交到服务器，错误原因：x".
                if (string.IsNullOrEmpty(errorReason))
                {
                    SaveMMSMessage(Owner, user, string.Format(SendSucessMessage, title), response);
                }
                else
                {
                    SaveMMSMessage(Owner, user, string.Format(SendFailedMessageWithReason, title, errorReason), response);
                }
            }
        }

        /// <summary>
        /// Adds a space after every ASCII and full-width colon, so "a:)" becomes "a: )"; null or
        /// empty input is returned as it is.
        /// </summary>
        private static string FilterEmotions(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }
            input = input.Replace(":", ": ");
            input = input.Replace("：", "： ");
            return input; 
        }



        #region Save Message
        private static void SaveMMSMessage(User Owner,  Contact c, string content, SipResponse response)
        {
            try
            {
                // When the user has turned off saving messages, nothing is written.
                if (Owner.Configuration.UserSetting.ConversationSetting.SaveMessages)
                {
                    DateTime messageDate = DateTime.Now;
                    string messageID = null;
                    try
                    {
                        // When response is null this line throws NullReferenceException; the empty
                        // catch swallows it and the local time is kept.
                        if (response.Message.DateHeader!=null)
                        {
                            DateTime.TryParse(response.Message.DateHeader.Value, out messageDate);
                        }
                    }
                    catch { }
                    // With no response or no Message-ID header, messageID stays null.
                    if (response != null && response.Message.MessageIDHeader != null)
                    {
                        messageID = response.Message.MessageIDHeader.Value;
                    }
                    string userId = string.Empty;
                    IicUri userUri = c.Uri;
                    string nickname = string.Empty;
                    PlayerType type = PlayerType.Contact;
               
                        // Raw URIs are compared so a message sent to oneself is saved under the
                        // owner's own id and nickname instead of the contact's.
                        if (userUri.Raw == Owner.Uri.Raw)
                        {
                            nickname = Owner.Nickname;
                            userId=Owner.InternalId;


                        }
                        else
                        {
                            nickname =c.DisplayName;
                            userId=c.InternalId;


                        }
                    // A receiver with no display name gets no history entry.
                    if (!string.IsNullOrEmpty(nickname))
                    {
                        IHistoryManager historyManager = Owner.HistoryManager;
                        //Get owner
                        Player player = new Player(Owner.InternalId, Owner.Nickname, PlayerType.User);

                        //Create players
                        List<Player> players = new List<Player>();
                        players.Add(new Player(userId, nickname, type));

                        //Create and save message                       
                                              
                        IMessage message = new InstantMessage(messageID, player, content, players.ToArray());
                        message.Type = MessageType.MMS;
                        message.Time = messageDate;

                        historyManager.SaveMessage(message);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure while saving is logged and dropped, so one receiver's error does not
                // stop the loop in SaveAllHistory.
                ClientLogger.WriteException(e);
            }
        }

        #endregion
        #region SaveMMS
     
        /// <summary>
        /// Each receiver gets its own entry, and all of them share the same content text, message
        /// id and date.
        /// </summary>
        private static void SaveAllMMSEx(User owner, List<Contact> receivers, string content, string errorReason, string msgID, string msgDate)
        {
            if (receivers == null)
                return;
            foreach (Contact receiver in receivers)
            {
                SaveMMSEx(owner, receiver, content, msgID, msgDate);
            }
        }

        private static void SaveMMSEx(User owner, Contact receiver, string content, string msgID, string msgDate)
        {
            try
            {
                if (owner.Configuration.UserSetting.ConversationSetting.SaveMessages)
                {
                    DateTime messageDate = DateTime.Now;
                    // msgDate is null on the exception path, so those entries keep the local time.
                    if (!string.IsNullOrEmpty(msgDate))
                    {
                        DateTime.TryParse(msgDate, out messageDate);
                    }
                    string userId = string.Empty;
                    string nickname = string.Empty;


                    IicUri userUri = receiver.Uri;
                    PlayerType type = PlayerType.Contact;
                    if (userUri.Raw == owner.Uri.Raw)
                    {
                        nickname = owner.Nickname;
                        userId = owner.InternalId;
                    }
                    else
                    {
                        nickname = receiver.DisplayName;
                        userId = receiver.InternalId;
                    }
                    // A receiver with no internal id is skipped, because the entry could not name
                    // its participant.
                    if (string.IsNullOrEmpty(userId))
                    {
                        return;
                    }
                    // Falls back to the id, so a contact with id "123" and no display name is
                    // saved under the name "123"; the check below therefore always passes.
                    if (string.IsNullOrEmpty(nickname))
                    {
                        nickname = userId;
                    }
                    if (!string.IsNullOrEmpty(nickname))
                    {
                        IHistoryManager historyManager = owner.HistoryManager;
                        //Get owner
                        Player player = new Player(owner.InternalId, owner.Nickname, PlayerType.User);

                        //Create players
                        List<Player> players = new List<Player>();
                        players.Add(new Player(userId, nickname, type));

                        //Create and save message
                        IMessage message = new InstantMessage(msgID, player, content, players.ToArray());
                        message.Type = MessageType.MMS;
                        message.Time = messageDate;                        
                       
                        historyManager.SaveMessage(message);
                    }
                }
            }
            catch (Exception e)
            {
                // Logged and swallowed, so SaveAllMMSEx goes on to the next receiver.
                ClientLogger.WriteException(e);

            }
        }
        #endregion
    }
}
