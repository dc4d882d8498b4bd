/*
 * Handles the server's verification challenge for a SIP request and fetches the picture and SMS
 * codes the user needs to answer it. ExecuteValidate passes the challenge response to the UI
 * through the Validate event. The UI then ends the exchange in one of two ways. CallbackValidate
 * writes the answer into a Verify authorization header and resends the same request.
 * CancelValidate or SendMessageFailed instead finish the request with the challenge response or a
 * failure. GetCertPic and GetSmsCertCode run HTTP calls on pool threads and report to the given
 * AsyncBizOperation on the UI thread. All of them rely on _currentUser for the connection, the
 * send path and the configured URIs.
 */
using System;
using System.Text;
using Zenmevio.Client.Base;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Utils;
using System.Net;
using System.IO;
using System.Xml;
using Zenmevio.Client.Resource;
using Zenmevio.Utils;
using Zenmevio.Base;
using Zenmevio.Client.Base.Comm;
using System.Threading;

namespace WelreTia {
    public class VerificationManagerV4 {
        /// <summary>
        /// Supplies the SIP connection state, SendSipMessage and the URI settings. CallbackValidate
        /// checks it for null before sending; the HTTP helpers read it directly.
        /// </summary>
        User _currentUser;

        public VerificationManagerV4(User owner) {
            _currentUser = owner;
        }


        /// <summary>
        /// 响应此事件是对JM收到SIP响应进行处理，调出负责界面显示的VerificationForm
        /// </summary>
        public event EventHandler<ValidateEventArgs> Validate;


        /// <summary>
        /// 此函数为SIPManagerV4响应(RecivedSipValidate)之后进行的相关处理
        /// 检验该事件是否有订阅，如果有则触发(RecivedSipValidate),没有则监听Response事件
        /// 用户点击取消验证按钮调用CancelValidate函数。
        /// </summary>
        public void ExecuteValidate(SipValidateEventArgs args) {
            // Builds the arguments off the calling thread and raises Validate on the UI thread.
            // Any failure completes the original request with the server's response, as if
            // cancelled.
            ThreadPool.QueueUserWorkItem(delegate {
                try {
                    // CallbackValidate, CancelValidate and SendMessageFailed later read Request
                    // and Response from these args, so the same instance must be handed back from
                    // the UI.
                    ValidateEventArgs eventArgs = new ValidateEventArgs(args.Response);
                    FuncDispatcher.InvokeEventHandlerInUiThreadImmediately<ValidateEventArgs>(this, Validate, eventArgs);
                } catch (Exception) //  请求发送失败，等同于请求取消
                {
                    SipMessageHelper.RaiseFinalResponseReceived(args.Response.Request, args.Response);
                }
            });
        }

        /// <summary>
        /// 用户取消证书验证
        /// </summary>
        public void CancelValidate(ValidateEventArgs e) {
            try {
                // Ends the pending request with the challenge response as its final result.
                SipMessageHelper.RaiseFinalResponseReceived(e.Request, e.Response);
            } catch (Exception ex) {
                // A failure here is only logged; the caller gets no signal and the request keeps
                // whatever state the helper left.
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// 用户验证证书时,发送请求失败并调用此方法
        /// </summary>
        public void SendMessageFailed(ValidateEventArgs e) {
            try {
                // The pending request ends with a connection-closed failure rather than a final
                // response. CallbackValidate calls this when the connection is not up.
                SipMessageHelper.RaiseSendMessageFailed(e.Request, null, StringTable.ClientCommLayerString.ConnectionClosed, null);
            } catch (Exception ex) {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// 用户发送(重新验证)证书请求
        /// </summary>
        public void CallbackValidate(ValidateEventArgs e, string id, string value) {
            // Reuses an existing Verify authorization header on the request or adds one, fills in
            // the answer, then resends the same request. Any failure cancels the validation.
            try {
                SipcAuthorizationHeader header = null;
                SipRequest request = e.Request;
                // The request object is resent as is, so a second answer after a wrong one updates
                // this same header in place. Without the search a new Verify header would be added
                // on every retry.
                foreach (SipcHeader h in request.Message.Headers) {
                    if (h is SipcAuthorizationHeader
                        && ((SipcAuthorizationHeader)h).Method == "Verify") {
                        header = h as SipcAuthorizationHeader;
                        break;
                    }
                }

                if (header == null) {
                    // The constructor sets algorithm, then response, and the two lines after it
                    // add type and chid. Value therefore renders Verify
                    // algorithm="…",response="…",type="…",chid="…", and any part that is null is
                    // left out.
                    header = new SipcAuthorizationHeader("Verify", e.CertificateValue, value);
                    // Holds the enum member name as text, for example "PicSms", not its number.
                    header.Type = e.CertificateType.ToString();
                    // When id is empty, a new header carries no chid.
                    if (!string.IsNullOrEmpty(id)) {
                        header.ChID = id;
                    }
                    request.Message.AddHeader(header);
                } else {
                    // Each setter clears the header's cached raw text, so the next read of Value
                    // rebuilds it from the new parts.
                    header.Algorithm = e.CertificateValue;

                    header.Response = value;

                    header.Type = e.CertificateType.ToString();
                    // When id is empty, a reused header keeps the chid from the previous attempt.
                    if (!string.IsNullOrEmpty(id)) {
                        header.ChID = id;
                    }
                }

                // When not connected the request is not sent and is reported as failed.
                if (_currentUser != null && _currentUser.SipConnection.State == ConnectionState.Connected)
                    _currentUser.SendSipMessage(request);
                else
                    SendMessageFailed(e);
            } catch (Exception ex) {
                ClientLogger.WriteException(ex);
                // Even if the header was already changed, any exception still ends the request
                // through CancelValidate, so the waiting request gets a final response.
                CancelValidate(e);
            }
        }

        /// <summary>
        /// 获取验证图片
        /// </summary>
        public void GetCertPic(AsyncBizOperation op, CertificateTypeEnum type, string certificateValue) {
            // Runs on a pool thread; results reach op on the UI thread.
            ThreadPool.QueueUserWorkItem(delegate {
                InnerGetCertPic(op, type, certificateValue);
            });
        }

        /// <summary>
        /// Blocking form of GetCertPic: the GET request and the XML parsing run on the calling
        /// thread, and only the results are marshalled to the UI thread by op.
        /// </summary>
        internal void InnerGetCertPic(AsyncBizOperation op, CertificateTypeEnum type, string certificateValue) {
            ClientLogger.WriteGeneral("获取图片验证码", "开始");
           
            string requestUri = string.Empty;
            bool needTokent = false;
            // General types use the server URI setting; user-scoped types use the user's URI and
            // need a token on the request.
            switch (type) {
                case CertificateTypeEnum.GeneralPic:
                case CertificateTypeEnum.GeneralSms:
                    requestUri = _currentUser.Configuration.SystemSetting.ServerUriSetting.UriGetPicCode;
                    break;
                case CertificateTypeEnum.UserPic:
                case CertificateTypeEnum.Sms:
                case CertificateTypeEnum.PicSms:
                    requestUri = _currentUser.Configuration.SystemSetting.UriUserPicCode;
                    needTokent = true;
                    break;
            }

            // Any type not listed in the switch leaves the URI empty and takes the else branch,
            // which ends in the generic failure.
            if (!string.IsNullOrEmpty(requestUri)) {
                string responseContent = string.Empty;
                // The algorithm is appended as a query parameter, joined with & if the URI already
                // has a query.
                if (requestUri.IndexOf('?') > 0) {
                    // For example, a URI u?x=1 with value picc becomes u?x=1&algorithm=picc. The
                    // value is appended as given.
                    requestUri = requestUri + "&algorithm=" + certificateValue;
                } else {
                    requestUri = requestUri + "?algorithm=" + certificateValue;
                }

                try {
                    HttpWebRequest request = ConnectionFactory.CreateHttpWebRequest(requestUri, null, false, needTokent);

                    // The response, its stream and the reader are all disposed even when reading
                    // throws. The exception then goes to the catches below with responseContent
                    // still empty.
                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    using (Stream stream = response.GetResponseStream())
                    using (StreamReader reader = new StreamReader(stream, Encoding.UTF8)) {
                        responseContent = reader.ReadToEnd();
                    }
                } catch (WebException ex) {
                    // Error responses can still carry an XML body with an error element, so the
                    // body is read rather than discarded.
                    try {
                        // ex.Response is null when no HTTP reply arrived, such as on a timeout. In
                        // that case responseContent stays empty and the method ends in the generic
                        // failure.
                        using (HttpWebResponse response = ex.Response as HttpWebResponse) {
                            if (response != null) {
                                using (Stream stream = response.GetResponseStream())
                                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8)) {
                                    responseContent = reader.ReadToEnd();
                                }
                            }
                        }
                    } catch (Exception readEx) {
                        ClientLogger.WriteBizOperation("获取图片验证码", readEx.ToString(), ClientEventType.BizError);
                    }

                    ClientLogger.WriteBizOperation("获取图片验证码", ex.ToString(), ClientEventType.BizError);
                } catch (Exception ex) {

                    ClientLogger.WriteBizOperation("获取图片验证码", ex.ToString(), ClientEventType.BizError);
                }

                // The body may come from a success or from an error status. A pic element in an
                // error body is still treated as success.
                if (responseContent.Length > 0) {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, the parser does not fetch external DTDs or entities named
                    // in the server's XML.
                    doc.XmlResolver = null;
                    try {
                        doc.LoadXml(responseContent);
                        // A bare element name matches only direct children of the root element, so
                        // nested pic-certificate or error elements are not found.
                        XmlNode pic = doc.DocumentElement.SelectSingleNode("pic-certificate");
                        XmlNode error = doc.DocumentElement.SelectSingleNode("error");
                        // A pic element means success; an error element reports the server code
                        // and user message. Anything else falls through to the generic failure.
                        if (pic != null) {
                            VerificationInfo info = new VerificationInfo();
                            // A missing id or pic attribute throws NullReferenceException. The
                            // catch below logs it, and the method ends in the generic failure.
                            info.Id = pic.Attributes["id"].Value;
                            info.Picture = ImageHelper.Base64ToImage(pic.Attributes["pic"].Value);
                            ClientLogger.WriteGeneral("获取图片验证码", "成功结束");
                            op.FireSuccessedInUiThread(new VerificationRecivedEventArgs(info));
                            // The return skips the generic failure at the end, so op gets only
                            // this one result.
                            return;
                        } else if (error != null) {
                            string errorCode = error.Attributes["code"].Value;
                            string userMsg = error.Attributes["user-msg"].Value;
                            ClientLogger.WriteGeneral("获取图片验证码", error.OuterXml);
                            ZenmevioErrorEventArgs eventArgs = new ZenmevioErrorEventArgs(userMsg);
                            // A non-numeric code makes Convert.ToInt32 throw. The server's message
                            // is then dropped in favour of the generic failure, unlike the SMS
                            // path, which falls back to 0.
                            eventArgs.ErrorCode = Convert.ToInt32(errorCode);
                            op.FireZenmevioErrorInUiThread(eventArgs);
                            return;
                        }
                    } catch (Exception ex) {
                        ClientLogger.WriteBizOperation("获取图片验证码", ex.ToString(), ClientEventType.BizError);
                    }
                }
                ClientLogger.WriteGeneral("获取图片验证码", "失败结束");
            } else {
                ClientLogger.WriteGeneral("获取图片验证码", "url为空");
            }

            // Reached on every path that did not already fire success or an error, so op always
            // gets exactly one result.
            op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs("获取图形验证码失败"));
        }

        /// <summary>
        /// 通过图片验证码获取短信验证码
        /// </summary>
        public void GetSmsCertCode(AsyncBizOperation op, CertificateTypeEnum type, string picCertSessionId, string certPicCode, string mobileNo) {
            ThreadPool.QueueUserWorkItem(delegate {
                InnerGetSmsCertCode(op, type, picCertSessionId, certPicCode, mobileNo);
            });
        }

        /// <summary>
        /// Blocking form of GetSmsCertCode. It POSTs the picture session id, the typed picture code
        /// and the mobile number, then reports exactly one result to op.
        /// </summary>
        private void InnerGetSmsCertCode(AsyncBizOperation op, CertificateTypeEnum type, string picCertSessionId, string certPicCode, string mobileNo) {
            ClientLogger.WriteGeneral("获取短信验证码", "开始");
            string requestUri = string.Empty;
            bool needTokent = false;
            // GeneralPic and UserPic have no case here, so they always end in the generic failure.
            switch (type) {
                case CertificateTypeEnum.GeneralSms:
                    requestUri = _currentUser.Configuration.SystemSetting.ServerUriSetting.UriApplySubSvc;
                    break;
                case CertificateTypeEnum.Sms:
                case CertificateTypeEnum.PicSms:
                    requestUri = _currentUser.Configuration.SystemSetting.UriUserSmsCode;
                    needTokent = true;
                    break;
            }

            if (!string.IsNullOrEmpty(requestUri)) {
                string responseContent = string.Empty;
                //get content
                string strContent = string.Format("PicCertSessionId={0}&PicCertCode={1}&MobileNo={2}", picCertSessionId, certPicCode, mobileNo);
                byte[] content = Encoding.UTF8.GetBytes(strContent);
                try {
                    HttpWebRequest request = ConnectionFactory.CreateHttpWebRequest(requestUri, null, true, needTokent);
                    request.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
                    // ContentLength must be the byte count of the UTF-8 body, which differs from
                    // strContent.Length when any value holds non-ASCII characters.
                    request.ContentLength = content.Length;

                    // The body is written and its stream closed before GetResponse, which is the
                    // order HttpWebRequest requires for a POST.
                    using (Stream stream = request.GetRequestStream()) {
                        stream.Write(content, 0, content.Length);
                    }

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    using (Stream stream = response.GetResponseStream())
                    using (StreamReader reader = new StreamReader(stream, Encoding.UTF8)) {
                        responseContent = reader.ReadToEnd();
                    }

                    // Any successful HTTP response counts as success; its body is not inspected.
                    op.FireSuccessedInUiThread(EventArgs.Empty);
                    return;
                } catch (WebException ex) {
                    // Keeps the error body so the server's error element can be reported below.
                    // When no HTTP reply arrived, it stays empty.
                    using (HttpWebResponse response = ex.Response as HttpWebResponse) {
                        if (response != null) {
                            using (Stream stream = response.GetResponseStream())
                            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8)) {
                                responseContent = reader.ReadToEnd();
                            }
                        }
                    }

                    ClientLogger.WriteGeneral("获取短信验证码", ex.ToString(), ClientEventType.BizError);
                } catch (Exception ex) {

                    ClientLogger.WriteGeneral("获取短信验证码", ex.ToString(), ClientEventType.BizError);
                }

                // Only error responses are parsed, to report the server's code and message.
                if (!string.IsNullOrEmpty(responseContent)) {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    try {
                        doc.LoadXml(responseContent);
                        XmlNode root = doc.DocumentElement.SelectSingleNode("error");
                        if (root != null) {
                            int errorCode = 0;
                            // A non-numeric code leaves errorCode at 0.
                            int.TryParse(root.Attributes["code"].Value, out errorCode);
                            string userMsg = root.Attributes["user-msg"].Value;
                            ClientLogger.WriteGeneral("获取短信验证码", root.OuterXml);
                            ZenmevioErrorEventArgs eventArgs = new ZenmevioErrorEventArgs(userMsg);
                            eventArgs.ErrorCode = Convert.ToInt32(errorCode);
                            op.FireZenmevioErrorInUiThread(eventArgs);
                            return;
                        }
                    } catch (Exception ex) {
                        ClientLogger.WriteGeneral("获取短信验证码", ex.ToString(), ClientEventType.BizError);
                    }
                }
            } else {
                ClientLogger.WriteGeneral("获取短信验证码", "url为空");
            }

            // Generic failure for an empty URI, an unreadable body or a body without an error
            // element.
            op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs("获取短信验证码过程中出现错误，请重试！"));
        }

        #region Helper Method

        /// <summary>
        /// Maps a challenge's certificate value to the prompt shown above the picture code.
        /// certificateValue must not be null, because it is lowered before matching.
        /// </summary>
        public string Description(string certificateValue) {
            // Matching ignores case; unknown values get the generic prompt.
            string value = certificateValue.ToLower();
            switch (value) {
                case "picc-addbuddy":
                    return "您发送的添加好友请求过于频繁，您需要输入图形验证码才能继续添加。";
                case "picc-senddirectsms":
                    return "为了防止短信骚扰，在您使用PC客户端发送直接短信时，需要进行图形验证。";
                default:
                    return "请输入图形验证码。";
            }
        }

        #endregion
    }
}
