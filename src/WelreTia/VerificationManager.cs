/*
 * Fetches a picture verification code over HTTP on a thread-pool thread and reports the outcome
 * through events raised on the UI thread. GetVerification queues InnerGetCertPic, which picks a
 * URI by certificate type, appends the algorithm query parameter, and reads the response body,
 * even from an error response. The body is parsed as XML, and a pic-certificate element fills the
 * shared VerificationInfo with its id and decoded image before OnVerificationRecived fires. Any
 * other outcome raises OnVerificationFaild. Failures are logged and recorded through the owner's
 * SoldetiaManager.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Xml;
using System.Threading;

using Zenmevio.Utils;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;

namespace WelreTia
{
    /// <summary>
    /// 图片验证码管理器，通过它获取图片验证码
    /// </summary>
    public class VerificationManager
    {
        /// <summary>
        /// The owning user, which supplies the URIs, the connection settings and the SoldetiaManager.
        /// </summary>
        private User _currentUser;
        /// <summary>
        /// Created once and refilled in place by every successful fetch, so holders of the
        /// Verification reference see the newest id and picture.
        /// </summary>
        private VerificationInfo _verification;

        public event EventHandler OnVerificationRecived;
        public event EventHandler OnVerificationFaild;
        public event EventHandler OnVerificationTimeout;

        private string _certificateOperate;
        private string _certificateType;
        private string _reasonText;
        private string _referUrl;
        /// <summary>
        /// Created unsignaled. Callers reach it through the Validating property.
        /// </summary>
        private ManualResetEvent _validating = new ManualResetEvent(false);
        private bool _validateAgain;
        private bool _validateCancelled;
        private bool _validatBegin;

        public VerificationManager(User owner)
        {
            _currentUser = owner;
            _verification = new VerificationInfo();
        }

        public string CertificateOperate
        {
            get { return _certificateOperate; }
            set { _certificateOperate = value; }
        }

        public string CertificateType
        {
            get { return _certificateType; }
            set { _certificateType = value; }
        }

        public string ReasonText
        {
            get {return _reasonText;}
            set { _reasonText = value; }
        }

        public string Tips
        {
            get { return _referUrl; }
            set { _referUrl = value; }
        }

        public bool ValidateAgain
        {
            get { return _validateAgain; }
            set { _validateAgain = value; }
        }

        public bool ValidateCancelled
        {
            get { return _validateCancelled; }
            set { _validateCancelled = value; }
        }

        public VerificationInfo Verification
        {
            get { return _verification; }
        }

        public ManualResetEvent Validating
        {
            get { return _validating; }
        }

        public bool ValidatBegin
        {
            get { return _validatBegin; }
            set { _validatBegin = value; }
        }

        public void GetVerification()
        {
            // An empty type always takes the server URI branch, with algorithm picc-AddBuddy.
            GetVerification("", "picc-AddBuddy");
        }

        public void GetVerification(string type, string certificateValue)
        {
            // Returns at once. The result reaches callers only through the received or failed
            // events, which InnerGetCertPic raises from the pool thread via the UI dispatcher.
            ThreadPool.QueueUserWorkItem(delegate { InnerGetCertPic(type, certificateValue); });
        }

        internal void InnerGetCertPic(string type, string certificateValue)
        {
            ClientLogger.WriteGeneral("获取图片验证码", "开始", (int)LoggerLevel.ltTrace);
            string UriGetPicCode = String.Empty;
            bool isFixedUri = false;
            // Lower-casing makes the match case-insensitive, so "PicSms" and "picsms" both select
            // the fixed user-picture URI.
            type = type.ToLower();
            // These three types use the fixed UriUserPicCode address and pass isFixedUri to the
            // request factory. All other types use the server-supplied UriGetPicCode.
            if (type == "picsms" || type == "sms" || type == "userpic")
            {
                UriGetPicCode = _currentUser.Configuration.SystemSetting.UriUserPicCode;
                isFixedUri = true;
            }
            else
            {
                UriGetPicCode = _currentUser.Configuration.SystemSetting.ServerUriSetting.UriGetPicCode;
            }
            int statecode = 0;
            // When the chosen URI is empty, nothing is requested and neither event is raised, so
            // callers waiting on an event get no reply.
            if (!String.IsNullOrEmpty(UriGetPicCode))
            {
                string getRes = String.Empty;

                if (UriGetPicCode.IndexOf('?') > 0) UriGetPicCode += "&algorithm=" + certificateValue;
                else UriGetPicCode += "?algorithm=" + certificateValue;

                try
                {
                    HttpWebRequest request = ConnectionFactory.CreateHttpWebRequest(UriGetPicCode, null, false, isFixedUri);
                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        // Kept so a later error record can report the HTTP status code.
                        statecode = Convert.ToInt32(response.StatusCode);
                        using (Stream dataStream = response.GetResponseStream())
                        {
                            using (StreamReader sr = new StreamReader(dataStream, Encoding.UTF8))
                            {
                                getRes = sr.ReadToEnd();
                            }
                        }
                    }
                }
                catch (WebException ex)
                {
                    // An error status with a body is still read, so a body holding a
                    // pic-certificate counts as success. With no response, statecode stays 0 and
                    // getRes stays empty.
                    using (HttpWebResponse response = ex.Response as HttpWebResponse)
                    {
                        if (response != null)
                        {
                            statecode = (int)response.StatusCode;
                            using (Stream dataStream = response.GetResponseStream())
                            {
                                using (StreamReader sr = new StreamReader(dataStream, Encoding.UTF8))
                                {
                                    getRes = sr.ReadToEnd();

                                }
                            }
                        }
                    }
                    ClientLogger.WriteBizOperation("获取图片验证码", ex.ToString(), (int)LoggerLevel.ltCritical);
                    // Records the status code under type "http", for example "404", or "0" when
                    // the failure produced no response.
                    RecordErrorToSoldetia(statecode.ToString(), "http", "获取图片验证码发生错误");
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteBizOperation("获取图片验证码", ex.ToString(), (int)LoggerLevel.ltCritical);
                    RecordErrorToSoldetia("", "exception", "获取图片验证码发生错误");
                }

                if (getRes.Length > 0)
                {
                    XmlDocument xdoc = new XmlDocument();
                    // With no resolver, LoadXml does not fetch external DTDs or entities named in
                    // the response.
                    xdoc.XmlResolver = null;
                    try
                    {
                        xdoc.LoadXml(getRes);
                        // The element is looked up among the root's direct children. A body with
                        // only an error element, or no match, falls through to the failure event.
                        XmlNode xNodePicCode = xdoc.DocumentElement.SelectSingleNode("pic-certificate");
                        XmlNode xNodeError = xdoc.DocumentElement.SelectSingleNode("error");
                        if (xNodePicCode != null)
                        {
                            // A missing id or pic attribute throws inside the try, so it is
                            // logged, recorded and reported as a failure.
                            _verification.Id = xNodePicCode.Attributes["id"].Value;
                            _verification.Picture = ImageHelper.Base64ToImage(xNodePicCode.Attributes["pic"].Value);
                            ClientLogger.WriteGeneral("获取图片验证码", "成功结束", (int)LoggerLevel.ltTrace);
                            FuncDispatcher.InvokeEventHandlerInUiThread(this, OnVerificationRecived, new EventArgs());
                            // Returning here skips the failure trace and event below, so exactly
                            // one of the two events fires per completed request.
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        ClientLogger.WriteBizOperation("获取图片验证码", ex.ToString(), (int)LoggerLevel.ltCritical);
                        RecordErrorToSoldetia("", "exception", "获取图片验证码发生错误");
                    }
                }
                ClientLogger.WriteGeneral("获取图片验证码", "失败结束", (int)LoggerLevel.ltTrace);
                FuncDispatcher.InvokeEventHandlerInUiThread(this, OnVerificationFaild, new EventArgs());
            }
        }

        private void RecordErrorToSoldetia(string code, string errorType,string summary)
        {
            // Builds a single RAA element with the server time as "yyyy-MM-dd HH:mm:ss" in a, then
            // the code, error type and summary in b, c and d.
            string soldetiaXml = String.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>",User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), code, errorType, summary);
            _currentUser.SoldetiaManager.Record(soldetiaXml);
        }
    }
}
