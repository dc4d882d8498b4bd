/*
 * Wraps an instant message for the history viewer and turns it into a single-quoted JSON-like
 * record whose fields are HTML fragments. ToJson reads MessageBody, which picks the text by
 * message type. It runs that text through BodyParse, which splits it into emoticon, URL and text
 * parts, converts each part to markup and escapes it with EncodString. It then adds the type icon
 * from MessageTypeFormatTransform. Keyword highlighting depends on the static UtilHelper.KeyWord
 * and UtilHelper.IsDisplay, so these must be set before ToJson is called. The Sender and Receiver
 * getters rename players in place, so reading them changes the underlying message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WelreTia;
using Zenmevio.Client.Resource;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using WelreTia.CustomEmotion;
using Zenmevio.Client.Pc.Properties;

namespace Zenmevio.Client.Pc.MessageHistory2
{
    /// <summary>
    /// Instances sort by Time through CompareTo, so sorting a List&lt;MessageView&gt; puts the
    /// earliest message first.
    /// </summary>
    public class MessageView :  InstantMessage,IComparable<MessageView>
    {
        #region 常用静态变量

        /// <summary>
        /// 拼接字符串用
        /// </summary>
        private const char CStrSplit=':';

        /// <summary>
        /// 图片格式
        /// </summary>
        private const string CstrImgFormat = "<img src = \\'{0}\\' />";

        /// <summary>
        /// Emoticon图片名
        /// </summary>
        private const string CstrImgName = "\\emoticons\\{0}.gif";

        /// <summary>
        /// MessageType图片名
        /// </summary>
        private const string CstrMessageTypeImgName = "\\MessageTypeImg\\{0}";

        /// <summary>
        /// 双斜杠
        /// </summary>
        private const string CstrDoubleSlash = "\\";

        /// <summary>
        /// 转义后双斜杠
        /// </summary>
        private const string CstrTransferredDoubleSlash = "\\\\";

        /// <summary>
        /// URL头
        /// </summary>
        private const string CstrURLHead = "http://";

        /// <summary>
        /// URL转义后的头
        /// </summary>
        private const string CstrURLHeadEscape = "http\\://";

        /// <summary>
        /// 文件格式
        /// </summary>
        private const string CstrFileFormat = "<a href='file:///{0}' onclick='AddLinkOnClick(this.href)'  target='_blank' >{1}</a> ";

        /// <summary>
        /// 无头URL
        /// </summary>
        private const string Cstr_URL_NoHead_Format = "<a href =\\' http://{0}\\' target=\\'_blank\\' >{1}</a>";

        /// <summary>
        /// 有头URL
        /// </summary>
        private const string Cstr_URL_Head_Format = "<a href =\\'{0}\\' target=\\'_blank\\' >{1}</a>";

        /// <summary>
        /// 红色的格式
        /// </summary>
        private const string CstrRedFormatString = "<span style=\\'color\\:red\\'>{0}</span>";

        /// <summary>
        /// 作用路径
        /// </summary>
        private String strAppStartPath = ZenmevioPathInfo.StartupPath;

        #endregion

        #region 成员变量

        private ImageList _imageList;

        /// <summary>
        /// Overwritten on every read of TagMultiConversation, so it only holds the value last
        /// computed there.
        /// </summary>
        private bool blnMultiConversation;

        #endregion

        public ImageList Images
        {
            get { return _imageList; }
            set { _imageList = value; }
        }

        #region 属性


        /// <summary>
        /// 解析群组发送者ID
        /// </summary>
        /// <param name="strInternalId"></param>
        /// <returns></returns>
        private string PraseInternalId(String strInternalId)
        {
            String strTempInternalId = String.Empty;

            if (!String.IsNullOrEmpty(strInternalId))
            {
                // Keeps only the piece between the first and second ':'. For "abc:123" the result
                // is "123", and for "a:b:c" it is "b". Callers check for ':' first, because a
                // string without one has no element 1.
                strTempInternalId = strInternalId.Split(CStrSplit)[1];
            }

            return strTempInternalId;
        }

        /// <summary>
        /// 接受方
        /// </summary>
        public String Receiver
        {
            get
            {
                // Reading Receiver renames receivers in place as a side effect; see GetReceiver.
                return GetReceiver();
            }
        }

        /// <summary>
        /// 是否群聊天
        /// </summary>
        public bool TagMultiConversation
        {
            get
            {
                // True only with two or more receivers; zero or one gives false.
                if (Receivers.Count > 1)
                {
                    blnMultiConversation = true;
                }
                else
                {
                    blnMultiConversation = false;
                }
                return blnMultiConversation;
            }
        }

        /// <summary>
        /// 获取接收者
        /// </summary>
        /// <returns></returns>
        private string GetReceiver()
        {
            for (int intIndex = 0; intIndex < Receivers.Count; intIndex++)
            {
                // The test (Type & MessageType.CHAT) == Type holds when Type has no flag bits
                // outside CHAT. This check always looks at Receivers[0], so a SELF first receiver
                // of a chat-type message is named "我" on every pass.
                if ((Type & MessageType.CHAT) == Type && Receivers[0].Type == PlayerType.SELF)
                {
                    Receivers[0].Name = "我";
                }
                if (Type == MessageType.SMS_FETION || Type == MessageType.SMS_DIRECT_SEND)
                {
                    // SMS receivers with an empty name get one from InternalID: the part after ':'
                    // when there is one, else the whole ID.
                    if (Receivers[intIndex].Name == "")
                    {
                        if (Receivers[intIndex].InternalID.Contains(CStrSplit.ToString()))
                        {
                            Receivers[intIndex].Name = PraseInternalId(Receivers[intIndex].InternalID);
                        }
                        else
                        {
                            Receivers[intIndex].Name = Receivers[intIndex].InternalID;
                        }
                    }

                }


            }
            // Names are fixed up in place before the list is turned into text, so the string
            // reflects the renamed players.
            return Receivers.ToString();
        }

        /// <summary>
        /// 发送方
        /// </summary>
        public new Player Sender
        {
            set { base.Sender = value; }
            // Reading has side effects. For chat types, a SELF sender's Name becomes "我". For SMS
            // types, a sender with an empty name takes it from InternalID, e.g. "abc:123" gives
            // "123". SYSTEM messages return Player.SYSTEM without touching base.Sender.
            get
            {
                if (Type == MessageType.SYSTEM)
                {
                    return Player.SYSTEM;
                }
                if ((Type & MessageType.CHAT) == Type && base.Sender.Type == PlayerType.SELF)
                {
                    base.Sender.Name = "我";
                }

                if (Type == MessageType.SMS_DIRECT_SEND || Type == MessageType.SMS_FETION)
                {
                    if (base.Sender.Name == "")
                    {
                        // A null InternalID falls to the else branch, which sets Name to null.
                        if (base.Sender.InternalID != null && base.Sender.InternalID.Contains(CStrSplit.ToString()))
                        {
                            base.Sender.Name = PraseInternalId(base.Sender.InternalID);
                        }
                        else
                        {
                            base.Sender.Name = base.Sender.InternalID;
                        }
                    }
                }

                return base.Sender;
            }

        }

        /// <summary>
        /// 日期
        /// </summary>
        public string DateString
        {
            get
            {
                // Uses a 24-hour clock with seconds; DayString and TimeString give the date part
                // and the time part of the same value.
                return Time.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }
        /// <summary>
        /// 时间
        /// </summary>
        public String TimeString
        {
            get
            {
                return Time.ToString("HH:mm:ss");
            }
        }

        /// <summary>
        /// 消息
        /// </summary>
        public string MessageBody
        {
            get
            {
                if (Type == MessageType.SYSTEM)
                {
                    // Content and Link are read from a SystemMessage built over this message.
                    SystemMessage objSystemMessage = new SystemMessage(this);
                    if (!String.IsNullOrEmpty(objSystemMessage.Link))
                    {
                        String strLink = objSystemMessage.Link.ToLower().StartsWith(CstrURLHead) || objSystemMessage.Link.ToLower().StartsWith("https://") ? objSystemMessage.Link :
                            String.Format("http://{0}", objSystemMessage.Link);

                        return String.Format("{0}    查看详情：{1}", objSystemMessage.Content, strLink);
                    }
                    else
                    {
                        return objSystemMessage.Content;
                    }
                }
                else if ((Type & MessageType.CHAT) == Type)
                {
                    // Chat-type messages with no receivers yield an empty body, since the buddy
                    // texts below index Receivers[0].
                    if (Receivers.Count <= 0) return String.Empty;
                    // Only the two buddy-request types get generated text; other chat types leave
                    // the switch and return Body at the end.
                    switch (Type)
                    {
                        case MessageType.TO_BE_BUDDY:
                            return Sender.Type == PlayerType.SELF ? String.Format("请求添加“{0}”为好友，等待对方确认", Receivers[0].Name) :
                                String.Format("“{0}”请求添加我为好友", Sender.Name);
                        case MessageType.ANSWER_TO_BE_BUDDY:
                            // AddBuddyResult supplies the verb from Extend, so Extend "2" puts 拒绝
                            // into the sentence.
                            return Sender.Type == PlayerType.SELF ?
                                String.Format("我{1}了“{0}”添加好友的请求", Receivers[0].Name, this.AddBuddyResult) : String.Format("“{0}”{1}了我添加为好友的请求", Sender.Name, this.AddBuddyResult);
                        default:
                            break;
                    }
                }
                else if (Type == MessageType.FILE || Type == MessageType.IM_FILE)
                {
                    // File messages return Body unchanged, the same result as the fall-through
                    // below.
                    return Body;
                }
                return Body;
            }
        }

        /// <summary>
        /// 获取添加请求结果
        /// 翻译
        /// </summary>
        /// 0=等待同意,1=同意,2=拒绝
        public String AddBuddyResult
        {
            get
            {
                // Any other value, including null, falls to default and reads as waiting.
                switch (Extend)
                {
                    case "0":
                        return "等待同意";
                    case "1":
                        return "同意";
                    case "2":
                        return "拒绝";
                    default:
                        return "等待同意";
                }
            }

        }

        /// <summary>
        /// 手机号
        /// </summary>
        public String MobileNo
        {
            get
            {
                // Chat types carry the number in Body and types within IM_INVITE carry it in
                // Extend; anything else gives an empty string. If a type passes both tests, the
                // chat branch wins.
                if ((Type & MessageType.CHAT) == Type)
                {
                    return Body;
                }
                else if ((Type & MessageType.IM_INVITE) == Type)
                {
                    return Extend;
                }
                return String.Empty;
            }
        }
        #endregion
        ///
        /// CompareTo 的摘要说明
        ///
        public int CompareTo(MessageView other)
        {
            // Orders by Time ascending, earliest first; other must be non-null.
            return DateTime.Compare(Time, other.Time);
        }

        /// <summary>
        /// 当前只计算天的数量
        /// </summary>
        public String DayString
        {
            // Date only, so all messages from the same calendar day share one DayString.
            get { return Time.ToString("yyyy-MM-dd"); }
        }

        #region 消息格式解析

        /// <summary>
        /// 创建图片路径
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        private String GetImagePath(String strName)
        {
            // The result is StartupPath followed by \MessageTypeImg\ and the given name; the names
            // come from resource strings.
            return strAppStartPath + String.Format(CstrMessageTypeImgName, strName);
        }

        /// <summary>
        /// 获取消息类型图片
        /// </summary>
        /// <param name="objMessageType"></param>
        /// <returns></returns>
        private string GetImagePath(MessageType objMessageType)
        {
            string strResult = string.Empty;
            // Types not listed yield an empty path, which MessageTypeFormatTransform still wraps
            // in an img tag.
            switch (objMessageType)
            {
                case MessageType.IM_MSG:
                    strResult = GetImagePath(Resources.MI);
                    break;
                case MessageType.SMS:
                    strResult = GetImagePath(Resources.ForceSMS);
                    break;
                case MessageType.MMS:
                    strResult = GetImagePath(Resources.MMS);
                    break;
                case MessageType.SMS_DIRECT_SEND:
                    strResult = GetImagePath(Resources.DirectNoteSMS);
                    break;
                case MessageType.SMS_FETION:
                    strResult = GetImagePath(Resources.FetionTransmitSMS);
                    break;
                case MessageType.IM_FILE:
                    strResult = GetImagePath(Resources.ImFile);
                    break;
                case MessageType.WAP_PUSH_FILE:
                    strResult = GetImagePath(Resources.WapPushFile);
                    break;
                // Both buddy-request types share the same icon.
                case MessageType.TO_BE_BUDDY:
                case MessageType.ANSWER_TO_BE_BUDDY:
                    strResult = GetImagePath(Resources.AddBuddy);
                    break;
                case MessageType.IM_INVITE:
                    strResult = GetImagePath(Resources.InviteJoinGroup);
                    break;
                case MessageType.SYSTEM:
                    strResult = GetImagePath(Resources.System);
                    break;
                default:
                    break;
            }
            return strResult;
        }

        /// <summary>
        /// 消息类型格式转换
        /// </summary>
        /// <param name="objMessageType"></param>
        /// <returns></returns>
        private string MessageTypeFormatTransform(MessageType objMessageType)
        {

            String strResult = String.Empty;
            String strPath = GetImagePath(objMessageType);

            strPath = strPath.Replace(CstrDoubleSlash, CstrTransferredDoubleSlash);//替换路径中的\转义后的\，否则路径中\t,\n会被解析
            // CstrImgFormat already carries \' around src, so the tag can sit inside the
            // single-quoted MessageType field of ToJson.
            strResult = String.Format(CstrImgFormat, strPath);

            return strResult;
        }

        /// <summary>
        /// 系统表情格式转换
        /// </summary>
        /// <param name="emoticon"></param>
        /// <returns></returns>
        private string SystemEmoticonFormatTransform(SystemEmoticon emoticon)
        {
            // Emoticon images are .gif files under \emoticons\, named after the emoticon.
            // Backslashes are doubled here for the same reason as in MessageTypeFormatTransform.
            String strPath = strAppStartPath + String.Format(CstrImgName, emoticon.Name);
            strPath = strPath.Replace(CstrDoubleSlash, CstrTransferredDoubleSlash);
            return String.Format(CstrImgFormat, strPath);
        }

        /// <summary>
        /// Escapes text for a single-quoted field in ToJson. Quotes, colons, brackets, braces and
        /// backslashes get a leading backslash, '\n' becomes the two characters \n, and '\r'
        /// becomes &lt;br&gt;. For other types, space, &lt;, &gt; and &amp; become &amp;nbsp,
        /// &amp;lt, &amp;gt and &amp;amp. For FILE and IM_FILE those four characters pass through,
        /// so file-link markup keeps its tags. For a chat message, "a'b &lt;c&gt;" becomes
        /// "a\'b&amp;nbsp&amp;ltc&amp;gt". Null or empty input is returned as it is.
        /// </summary>
        public String EncodString(String strSource)
        {
            if (String.IsNullOrEmpty(strSource))
            {
                return strSource;
            }

            StringBuilder sbResult = new StringBuilder();
            for (int intIndex = 0; intIndex < strSource.Length; intIndex++)
            {
                switch (strSource[intIndex])
                {
                    case '\'':
                        sbResult.Append("\\'");
                        break;

                    case ':':
                        sbResult.Append("\\:");
                        break;

                    case ' ':
                        if (Type == MessageType.IM_FILE ||
                             Type == MessageType.FILE)
                        {
                            sbResult.Append(strSource[intIndex]);
                        }
                        else
                        {
                            sbResult.Append("&nbsp");
                        }
                        break;

                    case '\n':
                        sbResult.Append("\\n");
                        break;

                    // A CRLF pair becomes "<br>\n", since each character is handled on its own.
                    case '\r':
                        sbResult.Append("<br>");
                        break;

                    case '<':
                        if (Type == MessageType.IM_FILE ||
                              Type == MessageType.FILE)
                        {
                            sbResult.Append(strSource[intIndex]);
                        }
                        else
                        {
                            sbResult.Append("&lt");
                        }
                        break;

                    case '>':
                        if (Type == MessageType.IM_FILE ||
                             Type == MessageType.FILE)
                        {
                            sbResult.Append(strSource[intIndex]);
                        }
                        else
                        {
                            sbResult.Append("&gt");
                        }
                        break;

                    case '&':
                        if (Type == MessageType.IM_FILE ||
                            Type == MessageType.FILE)
                        {
                            sbResult.Append(strSource[intIndex]);
                        }
                        else
                        {
                            sbResult.Append("&amp");
                        }
                        break;

                    case '[':
                        sbResult.Append("\\[");
                        break;
                    case ']':
                        sbResult.Append("\\]");
                        break;
                    case '{':
                        sbResult.Append("\\{");
                        break;
                    case '}':
                        sbResult.Append("\\}");
                        break;
                    // Backslashes are doubled, so "C:\t" becomes "C\:\\t".
                    case '\\':
                        sbResult.Append(CstrTransferredDoubleSlash);
                        break;
                    default:
                        sbResult.Append(strSource[intIndex]);
                        break;

                }
            }
            return sbResult.ToString();
        }


        private string URLFormatTransform(String strUrlNew, String strUrlOld)
        {
            String strResult = String.Empty;
            String strTempUrl = strUrlOld.ToLower();
            if (!String.IsNullOrEmpty(strTempUrl))
            {
                if (UtilHelper.IsDisplay)
                {
                    if (!strTempUrl.Contains(CstrURLHead))
                    {
                        // The four backslashes match a UNC path's leading "\\" after EncodString
                        // has doubled it.
                        if (strTempUrl.Contains(CstrURLHeadEscape) ||
                              strTempUrl.Contains("ftp\\://") ||
                              strTempUrl.Contains("https\\://") ||
                              strTempUrl.Contains("\\\\\\\\") ||
                              strTempUrl.Contains("mailto\\:"))
                        {
                            strResult = String.Format(Cstr_URL_Head_Format, strUrlOld, strUrlOld);
                        }
                        else
                        {
                            strResult = String.Format(Cstr_URL_NoHead_Format, strUrlOld, strUrlOld);
                        }
                    }
                    else
                    {
                        strResult = String.Format(Cstr_URL_Head_Format, strUrlOld, strUrlOld);
                    }
                }
                else
                {
                    if (!strTempUrl.Contains(CstrURLHead))
                    {
                        if (strTempUrl.Contains(CstrURLHeadEscape) ||
                             strTempUrl.Contains("ftp\\://") ||
                             strTempUrl.Contains("https\\://") ||
                             strTempUrl.Contains("\\\\\\\\") ||
                             strTempUrl.Contains("mailto\\:"))
                        {
                            // In search mode the link text is strUrlNew, which BodyParse fills
                            // with the keyword-highlighted URL.
                            strResult = String.Format(Cstr_URL_Head_Format, strUrlOld, strUrlNew);
                        }
                        else
                        {
                            strResult = String.Format(Cstr_URL_NoHead_Format, strUrlOld, strUrlNew);
                        }
                    }
                    else
                    {
                        strResult = String.Format(Cstr_URL_Head_Format, strUrlOld, strUrlNew);
                    }
                }

            }

            return strResult;
        }

        /// <summary>
        /// Converts the body into display markup part by part. EmoticonParser splits the body into
        /// parts, and each part becomes an img tag, an anchor or escaped text before it is
        /// appended. Keyword highlighting applies only when IsDisplay is false and KeyWord is set.
        /// </summary>
        private string BodyParse(String strBody)
        {
            List<Object> liImgList = WelreTia.EmoticonParser.ParseString(null, strBody);
            String strReturn = string.Empty;
            foreach (Object part in liImgList)
            {
                String strReString = string.Empty;
                if (part is SystemEmoticon)
                {
                    SystemEmoticon emoticon = (SystemEmoticon)part;
                    strReString = SystemEmoticonFormatTransform(emoticon);
                }
                else if (part is CustomEmotion)
                {
                    CustomEmotion emoticon = (CustomEmotion)part;
                }
                else if (part is URLObject)
                {
                    String strNewStr = String.Empty;
                    String strOldStr = String.Empty;
                    strReString = ((URLObject)part).UrlString;
                    // Escaping happens before the highlight and the anchor are added, so the
                    // inserted span and anchor markup is not escaped again.
                    strReString = EncodString(strReString);

                    strOldStr = strReString;

                    if (!UtilHelper.IsDisplay)
                    {
                        if (!String.IsNullOrEmpty(UtilHelper.KeyWord))
                        {
                            // Regex.Escape makes the keyword match literally, and each match is
                            // wrapped in the red span to form the link text.
                            strNewStr = Regex.Replace(strReString, Regex.Escape(UtilHelper.KeyWord), String.Format(CstrRedFormatString, UtilHelper.KeyWord));
                        }
                    }

                    strReString = URLFormatTransform(strNewStr, strOldStr);
                }
                else if (part is string)
                {
                    strReString = (string)part;
                    bool isRedString = false;
                    string redFormatString = string.Format(CstrRedFormatString, UtilHelper.KeyWord);
                    if (strReString.IndexOf("{0}") >= 0)
                    {/* 文件传输中心的特殊处理 */
                        try
                        {
                            string strFileName = System.Net.WebUtility.HtmlEncode(Extend);
                            string objiRet = strFileName;
                            if (!UtilHelper.IsDisplay && !string.IsNullOrEmpty(UtilHelper.KeyWord))
                            {
                                isRedString = true;
                                // The keyword is highlighted only inside the link text, and
                                // isRedString stops the general highlight below from wrapping it a
                                // second time.
                                objiRet = objiRet.Replace(UtilHelper.KeyWord, redFormatString);
                                objiRet = string.Format(CstrFileFormat, strFileName, objiRet);
                            }
                            else
                            {
                                objiRet = string.Format(CstrFileFormat, strFileName, strFileName);
                            }

                            // If formatting throws, e.g. on an unmatched brace in the part, the
                            // message goes to the console and the part stays unformatted.
                            strReString = string.Format(strReString, objiRet);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e.Message);
                        }

                    }


                    // This is the plain highlight for text parts the file-link branch has not
                    // already handled.
                    if (!UtilHelper.IsDisplay && !String.IsNullOrEmpty(UtilHelper.KeyWord) && !isRedString)
                    {
                        isRedString = true;
                        try
                        {
                            strReString = strReString.Replace(UtilHelper.KeyWord, redFormatString);
                        }
                        catch (Exception)
                        {
                        }
                    }

                    if (isRedString)
                    {
                        //保存红字并做替换
                        string strTemp = string.Empty;
                        // The red span must not be escaped. So each span is swapped for the '¿'
                        // marker, the rest is escaped (EncodString leaves '¿' unchanged), and then
                        // the spans are put back. With KeyWord "hi" and the chat text "say hi",
                        // the result is "say&nbsp" followed by the red span around hi.
                        char sp = '¿';//这是个生僻字
                        strTemp = strReString.Replace(redFormatString, sp.ToString());
                        strTemp = EncodString(strTemp);
                        strReString =strTemp.Replace(sp.ToString(),redFormatString);
                    }
                    else
                    {
                        strReString = EncodString(strReString);
                    }


                }

                // Parts are joined in the order the parser returns them.
                strReturn += strReString;
            }
            return strReturn;
        }



        #endregion


        /// <summary>
        /// Json
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            // Field values are single-quoted. The body and sender name are escaped by EncodString,
            // and the icon tag already escapes its own quotes. ID, SenderInternalID and the date
            // strings are inserted as they are. TagMultiConversation prints as True or False.
            String body = BodyParse(MessageBody);
            String strJson = "{'DayString':'" + DayString + "','ID':'" + ID + "','MessageType':'" +
                             MessageTypeFormatTransform(Type) + "','MessageBody':'" + body
                             + "','TagMultiConversation':'" + TagMultiConversation + "','SenderName':'" +
                             EncodString(Sender.Name) +
                             "','SenderInternalID':'" + Sender.InternalID + "','TimeString':'" + TimeString + "'}";
            return strJson;
        }

    }
}
