/*
 * Runs a password change as four network steps: fetch system configuration, fetch a picture
 * captcha, request an SMS code, and submit the new password. Each public method queues its Inner
 * counterpart on the thread pool and returns at once. The Inner method sends an HTTP request to a
 * URI from PasswordData and captures the status and body, even from error replies. It then fills
 * step-specific event args and raises that step's static event with a null sender through
 * FuncDispatcher.InvokeEventHandlerInUiThread. The SMS step reads the captcha session id and typed
 * code from PasswordData, and Submit reads the SMS code, so those fields are filled between steps.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Net;
using System.Threading;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;

namespace WelreTia.Password
{
    public class ModifyPassword
    {
        /// <summary>
        /// The events are static, so every attached handler receives the result of every request,
        /// whichever caller started it.
        /// </summary>
        public static event EventHandler<SysCfgEventArgs> OnSysCfgRecived;
        public static event EventHandler<CertPicEventArgs> OnCertPicRecived;
        public static event EventHandler<CertSmsEventArgs> OnSmsCertCodeRequestSended;
        public static event EventHandler<HttpAppEventArgs> OnSubmit;

        /// <summary>
        /// Sent as the mobile-no attribute when PasswordData.MobileNo is empty.
        /// </summary>
        private const string NoExisitMobileNo = "13910000000";
        // 请求中的Source字段的值
        private const string RequestSource = "Client.Pc.RichClient.";
        // ExternalOrder标志位
        private const string externalOrderFlag = "0";
        // 短信验证码发送成功
        private const int SendSuccssNotify = 1;
        // 基本服务定义名
        private const string BasicServiceEnum = "Zenmevio";
        // 服务协议XML节点名
        private const string SvcAgreement = "SvcAgreement";
        // XML节点属性名
        private const string FeeText = "FeeText";
        // 项目标识
        private const string SizeValue = "L";

        /// <summary>
        /// Returns before any request is sent. The result comes back only through OnSysCfgRecived.
        /// </summary>
        public static void GetSysCfg(PasswordData args)
        {
            ThreadPool.QueueUserWorkItem(InnerGetSysCfg, args);
        }

        /// <summary>
        /// 获取系统配置
        /// </summary>
        internal static void InnerGetSysCfg(object args)
        {
            // Pool threads are reused and a thread's Name can be set only once, so it is written
            // only while still empty.
            if (string.IsNullOrEmpty(Thread.CurrentThread.Name)) Thread.CurrentThread.Name = "[ModifyPassword]--[GetSysCfg]";

            PasswordData data = args as PasswordData;
            // Created before the guard, so the event gets an args object even when nothing is
            // sent.
            SysCfgEventArgs eventArgs = new SysCfgEventArgs();
            // With no data or no URI nothing is sent, and the event still fires with the args as
            // freshly constructed.
            if (data != null && !string.IsNullOrEmpty(data.UriGetSysCfg))
            {
                int statusCode = 0;
                string responseBody = string.Empty;
                string no = NoExisitMobileNo;
                if (data.MobileNo.Length > 0)
                {
                    no = data.MobileNo;
                }

                try
                {
                    #region Compose request and get Response

                    HttpWebRequest request = ConnectionFactory.CreateHttpWebRequest(data.UriGetSysCfg, null, true, false);
                    // Write request data
                    using (Stream stream = request.GetRequestStream())
                    {
                        using (XmlTextWriter writer = new XmlTextWriter(stream, System.Text.Encoding.UTF8))
                        {
                            // Writes a config element holding user mobile-no, client
                            // type/version/platform, servers version 0 and http-applications
                            // version 0. The using blocks close the writer and stream, completing
                            // the body, before GetResponse is called.
                            writer.WriteStartElement("config");


                            writer.WriteStartElement("user");
                            writer.WriteAttributeString("mobile-no", no);
                            writer.WriteEndElement();


                            writer.WriteStartElement("client");
                            writer.WriteAttributeString("type", "PC");
                            writer.WriteAttributeString("version", "1.0.0");
                            writer.WriteAttributeString("platform", "W5.1");
                            writer.WriteEndElement();


                            writer.WriteStartElement("servers");
                            writer.WriteAttributeString("version", "0");
                            writer.WriteEndElement();

                            writer.WriteStartElement("http-applications");
                            writer.WriteAttributeString("version", "0");
                            writer.WriteEndElement();

                            writer.WriteEndElement();
                        }
                    }
                    // Read response
                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        // Convert.ToInt32 on the HttpStatusCode enum yields its number, for
                        // example 200 for OK.
                        statusCode = Convert.ToInt32(response.StatusCode);
                        using (Stream stream = response.GetResponseStream())
                        {
                            using (StreamReader streamReader = new StreamReader(stream))
                            {
                                responseBody = streamReader.ReadToEnd();
                            }
                        }
                    }

                    #endregion
                }
                catch (WebException wex)
                {
                    // HttpWebRequest throws WebException for 4xx and 5xx replies, and Response
                    // then holds the server's answer, whose status and body are still captured. A
                    // null Response means no HTTP reply arrived, and only then is the network
                    // message set.
                    using (HttpWebResponse response = wex.Response as HttpWebResponse)
                    {
                        if (response != null)
                        {
                            statusCode = Convert.ToInt32(response.StatusCode);
                            using (Stream stream = response.GetResponseStream())
                            {
                                using (StreamReader streamReader = new StreamReader(stream, System.Text.Encoding.UTF8))
                                {
                                    responseBody = streamReader.ReadToEnd();
                                }
                            }
                        }
                        else
                        {
                            eventArgs.ErrorMessage = "无法连接服务器，请检查您电脑的网络环境！";
                        }
                    }
                    eventArgs.WebException = wex;
                    ClientLogger.WriteBizOperation("修改密码——获取系统配置", wex.ToString(), 20);
                }
                catch (Exception wex)
                {
                    // Other failures are logged with a generic message. Status and body keep
                    // whatever was read before the failure, 0 and empty if nothing was.
                    ClientLogger.WriteBizOperation("修改密码——获取系统配置", wex.ToString(), 20);
                    eventArgs.ErrorMessage = "未知错误！";
                }

                // Copied after the try so the event carries whatever was received on every path.
                // This step does not parse the body and leaves that to the handler.
                eventArgs.HttpStautsCode = statusCode;
                eventArgs.ResponseBody = responseBody;
            }
            FuncDispatcher.InvokeEventHandlerInUiThread(null, OnSysCfgRecived, eventArgs);
        }

        public static void GetCertPic(PasswordData args)
        {
            ThreadPool.QueueUserWorkItem(InnerGetCertPic, args);
        }

        /// <summary>
        /// 获取图片验证码
        /// </summary>
        internal static void InnerGetCertPic(object args)
        {
            if (string.IsNullOrEmpty(Thread.CurrentThread.Name)) Thread.CurrentThread.Name = "[ModifyPassword]--[GetCertPic]";

            PasswordData data = args as PasswordData;
            CertPicEventArgs eventArgs = new CertPicEventArgs();
            if (data != null && data.UriGetPic.Length > 0)
            {
                int statusCode = 0;
                string responseBody = string.Empty;

                try
                {
                    #region Compose request and get Response
                    // No request body is written here, unlike the configuration, SMS and submit
                    // steps.
                    HttpWebRequest request = ConnectionFactory.CreateHttpWebRequest(data.UriGetPic, null, false, false);
                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        statusCode = Convert.ToInt32(response.StatusCode);
                        using (Stream stream = response.GetResponseStream())
                        {
                            using (StreamReader streamReader = new StreamReader(stream, System.Text.Encoding.UTF8))
                            {
                                responseBody = streamReader.ReadToEnd();
                            }
                        }
                    }
                    #endregion
                }
                catch (WebException wex)
                {
                    using (HttpWebResponse response = wex.Response as HttpWebResponse)
                    {
                        if (response != null)
                        {
                            statusCode = (int)response.StatusCode;
                            using (Stream stream = response.GetResponseStream())
                            {
                                using (StreamReader streamReader = new StreamReader(stream, System.Text.Encoding.UTF8))
                                {
                                    responseBody = streamReader.ReadToEnd();
                                }
                            }
                        }
                        else
                        {
                            eventArgs.ErrorMessage = "无法连接服务器，请检查您电脑的网络环境！";
                        }
                    }
                    // The exception is kept on the args even when a body was read, so handlers see
                    // both.
                    eventArgs.WebException = wex;
                    ClientLogger.WriteBizOperation("修改密码——获取图片验证码", wex.ToString(), 20);
                }
                catch (Exception wex)
                {
                    eventArgs.ErrorMessage = "未知错误！";
                    ClientLogger.WriteBizOperation("修改密码——获取图片验证码", wex.ToString(), 20);
                }
                finally
                {
                    // The finally copies status and body whether the call succeeded, failed with a
                    // reply or failed without one.
                    eventArgs.HttpStautsCode = statusCode;
                    eventArgs.ResponseBody = responseBody;
                }

                // 分析返回内容
                if (responseBody.Length > 0)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // With no resolver, LoadXml does not fetch external DTDs or entities that the
                    // body refers to.
                    xmlDoc.XmlResolver = null;
                    try
                    {
                        xmlDoc.LoadXml(responseBody);

                        // 服务器是否返回CertPic
                        System.Xml.XmlNode nodeCertPic = xmlDoc.DocumentElement.SelectSingleNode("pic-certificate");
                        // 服务器是否返回错误信息
                        System.Xml.XmlNode nodeError = xmlDoc.DocumentElement.SelectSingleNode("error");

                        if (nodeCertPic != null)
                        {
                            // The id attribute becomes SessionID and the pic attribute is decoded
                            // from Base64 into an Image. A missing attribute throws and lands in
                            // the catch below.
                            eventArgs.SessionID = nodeCertPic.Attributes["id"].Value;
                            eventArgs.CertPic = ImageHelper.Base64ToImage(nodeCertPic.Attributes["pic"].Value);
                        }
                        // An error element wins over a picture in the same reply: its code is
                        // stored, a failure message is set and CertPic is cleared.
                        if (nodeError != null)
                        {
                            int tempCode = 0;
                            // TryParse leaves tempCode at 0 for a non-numeric code, so a
                            // ProvisionErrorCode of 0 can also mean the code was unreadable.
                            int.TryParse(nodeError.Attributes["code"].Value, out tempCode);
                            eventArgs.ProvisionErrorCode = tempCode;
                            eventArgs.ErrorMessage = "获取图片验证码失败！";
                            eventArgs.CertPic = null;
                        }
                    }
                    catch (Exception wex)
                    {
                        // Invalid XML or a missing attribute ends here, and the generic message
                        // overwrites any message set earlier.
                        eventArgs.ErrorMessage = "未知错误！";
                        ClientLogger.WriteBizOperation("修改密码——获取图片验证码", wex.ToString(), 20);
                    }
                }
            }
            // Raised after both the request and parsing steps, and also when nothing was sent.
            FuncDispatcher.InvokeEventHandlerInUiThread(null, OnCertPicRecived, eventArgs);
        }

        public static void GetSmsCertCode(PasswordData args)
        {
            ThreadPool.QueueUserWorkItem(InnerGetSmsCertCode, args);
        }

        /// <summary>
        /// 获取短信验证码
        /// </summary>
        internal static void InnerGetSmsCertCode(object args)
        {
            if (string.IsNullOrEmpty(Thread.CurrentThread.Name)) Thread.CurrentThread.Name = "[ModifyPassword]--[Get SMS]";

            PasswordData data = args as PasswordData;
            CertSmsEventArgs eventArgs = new CertSmsEventArgs();
            if (data != null && data.UriGetSms.Length > 0)
            {
                string responseBody = string.Empty;
                // Fills the form template in the order session id, picture code, mobile number,
                // giving PicCertSessionId=s1&PicCertCode=ab12&MobileNo= followed by the number.
                string postData = string.Format(ModifyPasswordCode.GetSmsValiCode, data.PicCertSessionId, data.CertPicCode, data.MobileNo);
                byte[] postBytes = Encoding.UTF8.GetBytes(postData);
                try
                {
                    #region Compose request and get Response
                    HttpWebRequest request = ConnectionFactory.CreateHttpWebRequest(data.UriGetSms, null, true, false);
                    // ContentLength is the UTF-8 byte count, not the string length, so it matches
                    // the bytes written next.
                    request.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
                    request.ContentLength = postBytes.Length;

                    // Write request data
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(postBytes, 0, postBytes.Length);
                    }

                    // Read response
                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        // The status is stored directly on eventArgs because the error mapping
                        // below tests it.
                        eventArgs.HttpStautsCode = Convert.ToInt32(response.StatusCode);
                        using (Stream streamResponse = response.GetResponseStream())
                        {
                            using (StreamReader reader = new StreamReader(streamResponse, System.Text.Encoding.UTF8))
                            {
                                responseBody = reader.ReadToEnd();
                            }
                        }
                    }
                    #endregion
                }
                catch (WebException wex)
                {
                    using (HttpWebResponse response = wex.Response as HttpWebResponse)
                    {
                        if (response != null)
                        {
                            eventArgs.HttpStautsCode = Convert.ToInt32(response.StatusCode);
                            using (Stream stream = response.GetResponseStream())
                            {
                                using (StreamReader streamReader = new StreamReader(stream, System.Text.Encoding.UTF8))
                                {
                                    responseBody = streamReader.ReadToEnd();
                                }
                            }
                        }
                    }
                    // No message is set in this catch. It is chosen after parsing, and only when a
                    // body was read.
                    eventArgs.WebException = wex;

                    ClientLogger.WriteBizOperation("修改密码——获取短信验证码", wex.ToString(), 20);
                }
                catch (Exception wex)
                {
                    // A non-web failure is only logged, with no message and no WebException set.
                    ClientLogger.WriteBizOperation("修改密码——获取短信验证码", wex.ToString(), 20);
                }
                finally
                {
                    eventArgs.ResponseBody = responseBody;
                }

                // 分析返回内容
                if (!string.IsNullOrEmpty(responseBody))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    try
                    {
                        xmlDoc.LoadXml(responseBody);
                        // 服务器是否返回错误信息
                        System.Xml.XmlNode nodeError = xmlDoc.DocumentElement.SelectSingleNode("error");

                        if (nodeError != null)
                        {
                            int tempCode = 0;
                            int.TryParse(nodeError.Attributes["code"].Value, out tempCode);
                            eventArgs.ProvisionErrorCode = tempCode;

                            // 如果是验证码错误
                            if (eventArgs.HttpStautsCode == 400 && eventArgs.ProvisionErrorCode == -104)
                            {
                                eventArgs.ErrorMessage = "验证码错误，请重新输入！";
                            }
                        }
                    }
                    catch (Exception wex)
                    {
                        ClientLogger.WriteBizOperation("修改密码——获取短信验证码", wex.ToString(), 20);
                    }

                    // A failed request, or a body with an error code, that did not yield a specific
                    // message gets a generic one. A successful response with a body is no error.
                    if (string.IsNullOrEmpty(eventArgs.ErrorMessage) && (eventArgs.WebException != null || eventArgs.ProvisionErrorCode != 0))
                    {
                        // Example: a 400 reply with code -105 has WebException set, so the message
                        // carries GetErrorCode(1103, exception). A 200 reply whose error element
                        // has a nonzero code gets the retry message.
                        if (eventArgs.WebException != null)
                        {
                            eventArgs.ErrorMessage = string.Format("获取短信验证码过程中出现错误，错误码：{0}", ModifyPasswordBizCode.GetErrorCode(ModifyPasswordBizCode.SendSmsCertCode, eventArgs.WebException));
                        }
                        else
                        {
                            eventArgs.ErrorMessage = "获取短信验证码过程中出现错误，请重试！";
                        }
                    }
                }
            }
            // Raised whether or not a request was made.
            FuncDispatcher.InvokeEventHandlerInUiThread(null, OnSmsCertCodeRequestSended, eventArgs);
        }

        public static void Submit(PasswordData args)
        {
            ThreadPool.QueueUserWorkItem(InnerSubmit, args);
        }

        /// <summary>
        /// 提交修改密码
        /// </summary>
        internal static void InnerSubmit(object args)
        {
            if (string.IsNullOrEmpty(Thread.CurrentThread.Name)) Thread.CurrentThread.Name = "[ModifyPassword]--[Submit]";

            PasswordData data = args as PasswordData;
            HttpAppEventArgs eventArgs = new HttpAppEventArgs();
            if (data != null && data.UriModifyPassword.Length > 0)
            {
                string responseBody = string.Empty;
                // Only Password goes through HttpWebRequestHelper.UrlEncode. MobileNo and
                // SmsValiCode are inserted into the template as they are.
                string postData = string.Format(ModifyPasswordCode.Submit, data.MobileNo, HttpWebRequestHelper.UrlEncode(data.Password), data.SmsValiCode);
                byte[] postBytes = Encoding.UTF8.GetBytes(postData);
                try
                {
                    #region Compose request and get Response

                    HttpWebRequest request = ConnectionFactory.CreateHttpWebRequest(data.UriModifyPassword, null, true, false);
                    request.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
                    request.ContentLength = postBytes.Length;

                    // Write request data
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(postBytes, 0, postBytes.Length);
                    }

                    // Read response
                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        eventArgs.HttpStautsCode = Convert.ToInt32(response.StatusCode);
                        using (Stream streamResponse = response.GetResponseStream())
                        {
                            using (StreamReader reader = new StreamReader(streamResponse, System.Text.Encoding.UTF8))
                            {
                                responseBody = reader.ReadToEnd();
                            }
                        }
                    }

                    #endregion
                }
                catch (WebException wex)
                {
                    using (HttpWebResponse response = wex.Response as HttpWebResponse)
                    {
                        if (response != null)
                        {
                            eventArgs.HttpStautsCode = Convert.ToInt32(response.StatusCode);
                            using (Stream stream = response.GetResponseStream())
                            {
                                using (StreamReader streamReader = new StreamReader(stream, System.Text.Encoding.UTF8))
                                {
                                    responseBody = streamReader.ReadToEnd();
                                }
                            }
                        }
                    }
                    // Setting the message here means the status-code mapping below never replaces
                    // it for HTTP error replies. The number in it comes from GetErrorCode(1105,
                    // exception).
                    eventArgs.WebException = wex;
                    eventArgs.ErrorMessage = string.Format("修改密码过程中出现错误，错误码：{0}", ModifyPasswordBizCode.GetErrorCode(ModifyPasswordBizCode.SubmitModifyPassword, eventArgs.WebException));
                    ClientLogger.WriteBizOperation("修改密码——修改密码", wex.ToString(), 20);
                }
                catch (Exception wex)
                {
                    // Other failures are only logged, and no message is produced for them.
                    ClientLogger.WriteBizOperation("修改密码——修改密码", wex.ToString(), 20);
                }
                finally
                {
                    eventArgs.ResponseBody = responseBody;
                }

                // 分析返回内容
                if (!string.IsNullOrEmpty(responseBody))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    try
                    {
                        xmlDoc.LoadXml(responseBody);
                        // Unlike the other steps, the result code is read from the root element's
                        // status-code attribute rather than from a child error element.
                        XmlNode nodeProvision = xmlDoc.DocumentElement;
                        if (nodeProvision != null)
                        {
                            int tempCode = 0;
                            // A missing attribute throws into the catch below and leaves
                            // ProvisionErrorCode at 0.
                            int.TryParse(nodeProvision.Attributes["status-code"].Value, out tempCode);
                            eventArgs.ProvisionErrorCode = tempCode;
                        }
                    }
                    catch (Exception wex)
                    {
                        ClientLogger.WriteBizOperation("修改密码——修改密码", wex.ToString(), 20);
                    }

                    // Only a status-code of 200 counts as success; anything else, including 0 from
                    // an unreadable body, gets a message when none was set. Example: an HTTP 200
                    // reply with status-code="412" yields the weak-password message.
                    if (eventArgs.ProvisionErrorCode != 200 && string.IsNullOrEmpty(eventArgs.ErrorMessage))
                    {
                        if (eventArgs.ProvisionErrorCode == 406)
                        {
                            eventArgs.ErrorMessage = "短信验证码错误，请检查后重试！";
                        }
                        else if (eventArgs.ProvisionErrorCode == 404)
                        {
                            eventArgs.ErrorMessage = "您已关闭飞信服务，不能修改密码！";
                        }
                        else if (eventArgs.ProvisionErrorCode == 412)
                        {
                            eventArgs.ErrorMessage = "您设置的密码过于简单，请使用6-16个数字、字母和符号组合的混合密码，且必须同时包含字母和数字。";
                        }
                        else
                        {
                            eventArgs.ErrorMessage = "修改密码过程中出现错误，请稍后重试！";
                        }
                        // The chosen message and its code are logged together, for example the 406
                        // message followed by ErrorCode:406.
                        ClientLogger.WriteBizOperation("修改密码——修改密码", eventArgs.ErrorMessage + Environment.NewLine + "ErrorCode:" + eventArgs.ProvisionErrorCode, 20);
                    }
                }
            }
            // Raised whether or not a request was made. On success ErrorMessage stays empty and
            // ProvisionErrorCode is 200.
            FuncDispatcher.InvokeEventHandlerInUiThread(null, OnSubmit, eventArgs);
        }
    }
}
