/*
 * Fetches offline messages during login only when registration says some are waiting, and
 * otherwise succeeds at once. When there are messages, Execute sends one SIP "S" request with a
 * GetOfflineMessages event header. It then blocks on an AutoResetEvent. Each of the three request
 * handlers sets the shared result field and signals that event, so Execute returns whatever the
 * handler that fired last wrote.
 */
using System;
using System.Threading;
using Zenmevio.Utils;
using Zenmevio.Client.Data;
using Zenmevio.Client.Base;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Utils;

namespace WelreTia
{
    /// <summary>
    /// Fetches offline messages when registration reported some; otherwise it succeeds straight
    /// away.
    /// </summary>
    public sealed class GetOfflineMessageAction : LoginAction
    {
        private const string errorMessage = "获取离线消息出现错误";
        /// <summary>
        /// Written by the request handlers and read by Execute after its wait ends.
        /// </summary>
        bool result;
        /// <summary>
        /// Created on the first fetch and reused after that; each handler calls Set on it to
        /// release Execute.
        /// </summary>
        AutoResetEvent waitOfflineMsg;
        private int retryTime = 3;

        public GetOfflineMessageAction(User user, ILoginListner listener)
            : base(user, listener)
        {
        }

        public override LoginStage LoginStage
        {
            get { return LoginStage.GetOfflineMessage; }
        }

        public override bool LocalCacheHit
        {
            get { return true; }
        }


        public override Boolean Execute()
        {
            try
            {
                if (User.Reg2Result.HasOfflineMessage)
                {
                    NotifyMessage("开始获取离线消息");
                    // Reset before sending so that only a handler can make the step succeed.
                    result = false;
                    SipRequest request = User.CreateSipRequest("S");
                    request.Message.AddHeader(new SipcEventHeader("GetOfflineMessages"));
                    // Retries happen at the SIP layer; this step sends only once.
                    request.RetryTimes = retryTime;
                    request.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(req_FinalResponseReceived);
                    request.SendMessageFailed += new EventHandler<FailedEventArgs>(req_SendMessageFailed);
                    request.WaitResponseTimeout += new EventHandler(req_WaitResponseTimeout);
                    // Created before the request is sent, so a handler that fires at once can
                    // still signal it. Because it is an AutoResetEvent, a Set that lands before
                    // WaitOne still releases the wait.
                    if (waitOfflineMsg == null)
                        waitOfflineMsg = new AutoResetEvent(false);
                    User.SendSipMessage(request);
                    // A timeout here is not reported and leaves result false, so the step fails
                    // silently unless a handler fired.
                    waitOfflineMsg.WaitOne(TimeOut, false);
                    NotifyMessage("获取离线消息结束");
                }
                else
                {
                    result = true;
                    NotifyMessage("没有离线消息");
                }
            }
            catch (Exception ex)
            {
                // Any exception from building or sending the request is reported. The result keeps
                // the value it already had, which is false once the reset above has run.
                NotifyException(errorMessage, ex);
            }
            return result;
        }

        void req_WaitResponseTimeout(object sender, EventArgs e)
        {
            // 901 (timeout) and 900 (send failure) are local codes that tell these two cases apart
            // from server status codes.
            NotifyException(errorMessage, new SipCException(901, errorMessage));
            result = false;
            waitOfflineMsg.Set();
        }

        void req_SendMessageFailed(object sender, FailedEventArgs e)
        {
            NotifyException(errorMessage, new SipCException(900, errorMessage));
            result = false;
            waitOfflineMsg.Set();
        }

        /// <summary>
        /// For example, a final 200 sets result to true, while a 486 reports a SipCException
        /// carrying 486 and leaves the step failed.
        /// </summary>
        void req_FinalResponseReceived(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse res = e.Response;
            try
            {
                int code = res.Message.StatusCode;
                // Only 200 counts as success; any other final code is reported and fails the step.
                if (code == 200)
                {
                    result = true;
                    waitOfflineMsg.Set();
                }
                else
                {
                    NotifyException(errorMessage, new SipCException(res.Message.StatusCode, errorMessage));
                    result = false;
                    waitOfflineMsg.Set();
                }
            }
            catch (Exception ex)
            {
                NotifyException(errorMessage, ex);
                result = false;
                waitOfflineMsg.Set();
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
