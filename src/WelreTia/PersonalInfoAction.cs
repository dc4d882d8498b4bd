/*
 * Runs the login stage that fetches the user's own personal information over SIP. LocalCacheHit
 * counts a stored version that parses to a positive integer as a cache hit. Execute skips the
 * request when that version equals Reg2Result.PersonalInfoVer. Otherwise it sends a
 * GetPersonalInfo request and blocks on an AutoResetEvent. Any of the request's three callbacks
 * (final response, send failure or response timeout) sets result and signals; if none does, the
 * wait gives up after TimeOut. Retry reuses Execute unless an earlier run already succeeded.
 */
using System;
using WelreTia.Login;
using Zenmevio.Client.Data;
using Zenmevio.Client.Utils;
using Zenmevio.Base.Sipc;
using System.Xml;
using Zenmevio.Client.Base;
using Zenmevio.Utils;
namespace WelreTia
{
    public sealed class PersonalInfoAction : LoginAction
    {
        private const string errorMessage = "获取个人信息过程中出现错误";
        /// <summary>
        /// Unlike the other login actions, the version-match shortcut also sets this to true, and
        /// Retry relies on that.
        /// </summary>
        private bool result;
        private bool? localCacheHit = null;
        private System.Threading.AutoResetEvent waitPersonalInfo;

        public PersonalInfoAction(User user, ILoginListner listener)
            : base(user, listener)
        { }

        public override LoginStage LoginStage
        {
            get { return LoginStage.RetrivePersonalInfo; }
        }

        public override bool LocalCacheHit
        {
            get
            {
                // Cached once. If the check throws, it counts as no cache.
                if (!localCacheHit.HasValue)
                {
                    try
                    {
                        NotifyMessage("开始加载个人信息本地缓存");

                        // Examples: "12" parses to 12, a hit; "abc" fails to parse and leaves 0,
                        // no hit; an empty or null version skips parsing, no hit.
                        int version = 0;
                        if (!string.IsNullOrEmpty(User.PersonalInfo.Version))
                            int.TryParse(User.PersonalInfo.Version, out version);
                        localCacheHit = (version > 0);

                        NotifyMessage("个人信息本地缓存加载完毕");
                    }
                    catch (Exception ex)
                    {
                        NotifyException(errorMessage, ex);
                        localCacheHit = false;
                    }
                }

                return localCacheHit.Value;
            }
        }

        public override void Retry(RetryResult retryResult)
        {
            try
            {
                // A run that already succeeded marks the retry completed without sending anything.
                if (result)
                {
                    retryResult.IsCompleted = true;
                    return;
                }

                // Otherwise a full Execute runs on this thread and its return value becomes
                // IsSucceed. An exception is swallowed and leaves retryResult as it was.
                retryResult.IsSucceed = Execute();
            }
            catch (Exception)
            {
            }
        }

        public override bool Execute()
        {
            try
            {
                // Example: a local version "7" and a PersonalInfoVer of "7" set result to true and
                // return without a request.
                if (!string.IsNullOrEmpty(User.PersonalInfo.Version) && string.Equals(User.PersonalInfo.Version, User.Reg2Result.PersonalInfoVer))
                {
                    result = true;
                    return result;
                }

                result = false;
                NotifyMessage("开始获取个人信息");

                // The body comes from the personal-info object. All three callbacks are attached
                // before the send, so none of them can be missed.
                SipRequest req = User.CreateSipRequest("S");
                req.Message.AddHeader(new SipcEventHeader("GetPersonalInfo"));
                string body = User.PersonalInfo.CreateSipmsgGetPersonalInfo();
                req.Message.Body = body;
                req.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(req_FinalResponseReceived);
                req.SendMessageFailed += new EventHandler<FailedEventArgs>(req_SendMessageFailed);
                req.WaitResponseTimeout += new EventHandler(req_WaitResponseTimeout);

                if (waitPersonalInfo == null)
                    waitPersonalInfo = new System.Threading.AutoResetEvent(false);
                User.SendSipMessage(req);
                // On timeout, ClearAllEvents is called on the request before the failure is
                // reported. Execute then returns result, normally false.
                if (!waitPersonalInfo.WaitOne(TimeOut, false))
                {
                    ReflectionHelper.ClearAllEvents(req);
                    NotifyLoginFailed("获取个人信息超时", ExceptionType.SipCException, null);
                }

                NotifyMessage("获取个人信息结束");
            }
            catch (System.Threading.ThreadAbortException tae)
            {
                NotifyWarning(errorMessage, tae);
            }
            catch (Exception ex)
            {
                NotifyLoginFailed(errorMessage, ExceptionType.CommonException, ex);
            }

            return result;
        }
        
        void req_WaitResponseTimeout(object sender, EventArgs e)
        {
            // Reported as a SIP failure with code 901. It then signals Execute, leaving result
            // false.
            this.NotifyLoginFailed(errorMessage, ExceptionType.SipCException, new SipCException(901, errorMessage));
            this.result = false;
            waitPersonalInfo.Set();
        }

        void req_SendMessageFailed(object sender, FailedEventArgs e)
        {
            // Reported as a common failure with code 900, then signals.
            this.NotifyLoginFailed(errorMessage, ExceptionType.CommonException, new SipCException(900, errorMessage));
            this.result = false;
            waitPersonalInfo.Set();
        }

        void req_FinalResponseReceived(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse resp = e.Response;

            try
            {
                // Only status 200 counts as success. The body is parsed into the user's personal
                // info, and then the event is signalled.
                if (resp.Message.StatusCode == 200)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(e.Response.Message.Body);
                    this.User.PersonalInfo.parseUserInfodoc(doc);
                    result = true;
                    waitPersonalInfo.Set();
                }
                else
                {
                    // Any other status is reported with that status code and ends with result
                    // false.
                    this.NotifyLoginFailed(errorMessage, ExceptionType.SipCException, new SipCException(resp.Message.StatusCode, errorMessage));
                    result = false;
                    waitPersonalInfo.Set();
                }

                // Runs after the event has been set, so Execute may already have resumed while
                // SaveUri is still working. It is skipped if parsing threw.
                SaveUri();
            }
            catch (Exception ex)
            {
                // A parse error or other exception is reported as a failure and also signals
                // Execute, so it does not wait for the timeout.
                NotifyLoginFailed(errorMessage, ExceptionType.CommonException, ex);
                result = false;
                waitPersonalInfo.Set();
            }
        }

        public override void Cancel()
        {
        }

        public override void Dispose()
        {
        }

        public override void Clear()
        {
        }
    }
}
