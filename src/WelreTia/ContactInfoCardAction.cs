/*
 * Runs the login stage that fetches detailed information for contacts in one batch request.
 * Execute starts the asynchronous batch through the user's contact list and blocks the calling
 * thread on an AutoResetEvent. The operation's success or error handler sets the shared result
 * flag and then signals the event; if neither fires within five minutes, the wait ends as a
 * failure. LocalCacheHit is always true, and Retry passes the retry object to the contact list.
 */
using System;
using WelreTia.Login;
using Zenmevio.Client.Data;
using Zenmevio.Client.Utils;

namespace WelreTia
{
    public sealed class ContactInfoCardAction : LoginAction
    {
        /// <summary>
        /// 5 * 60 * 1000 = 300000 milliseconds. The TimeOut property returns it, and Execute uses
        /// that value as the wait limit.
        /// </summary>
        private const int ContactInfoTimeOut = 5 * 60 * 1000;//5 minets
        private const string errorMessage = "获取联系人详细信息出现错误";
        private bool result;
        /// <summary>
        /// Created lazily on the first Execute and reused by later calls. Both handlers signal it
        /// after writing result.
        /// </summary>
        private System.Threading.AutoResetEvent waitContactInfo;

        public ContactInfoCardAction(User user, ILoginListner listner)
            : base(user, listner)
        {
        }

        public override LoginStage LoginStage
        {
            get { return LoginStage.GetContactsInfo; }
        }

        public override void Retry(RetryResult result)
        {
            User.ContactList.RetryGetContactsInfo(result);
        }

        public override bool LocalCacheHit
        {
            // Fixed at true, so this stage never reports a missing local cache.
            get { return true; }
        }

        public override int TimeOut
        {
            get { return ContactInfoTimeOut; }
        }

        public override bool Execute()
        {
            try
            {
                this.NotifyMessage("开始获取联系人详细信息");

                // Each Execute builds a new operation object and attaches both handlers to it, so
                // a previous call's operation cannot signal this call through op.
                AsyncBizOperation op = new AsyncBizOperation(User);
                op.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);
                op.Successed += new EventHandler(op_Successed);

                if (waitContactInfo == null)
                    waitContactInfo = new System.Threading.AutoResetEvent(false);

                // Reset drops any signal left over from an earlier run, so the wait below ends
                // only on this call's outcome or the timeout.
                result = false;
                waitContactInfo.Reset();

                User.ContactList.AsyncGetContactsInfoBatchAll(op);
                // A timeout reports the failure, leaves result false and detaches the handlers so
                // a late success or error no longer sets it.
                if (!waitContactInfo.WaitOne(TimeOut, false))
                {
                    // Removing new delegates detaches the originals, because delegates for the
                    // same target and method compare equal.
                    op.ZenmevioError -= new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);
                    op.Successed -= new EventHandler(op_Successed);
                    result = false;
                    NotifyLoginFailed(errorMessage, ExceptionType.CommonException, null);
                }

                this.NotifyMessage("获取联系人详细信息结束");
            }
            catch (System.Threading.ThreadAbortException tae)
            {
                // An abort is reported only as a warning. The runtime rethrows
                // ThreadAbortException at the end of this catch block, so Execute does not reach
                // its return after an abort.
                this.NotifyWarning(errorMessage, tae);
            }
            catch (Exception)
            {
                this.NotifyLoginFailed(errorMessage, ExceptionType.CommonException, null);
            }

            // Is true only when op_Successed ran before the wait ended.
            return result;
        }

        /// <summary>
        /// Writes result before calling Set, so the thread waking in Execute reads true.
        /// </summary>
        void op_Successed(object sender, EventArgs e)
        {
            this.result = true;
            waitContactInfo.Set();
        }

        /// <summary>
        /// The failure is reported here as well as by the false result, so both an operation error
        /// and a timeout produce a NotifyLoginFailed call.
        /// </summary>
        void op_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            this.NotifyLoginFailed(errorMessage, ExceptionType.CommonException, null);
            result = false;
            waitContactInfo.Set();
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
