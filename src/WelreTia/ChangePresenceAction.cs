/*
 * Sets the user's main presence during login and blocks the calling thread until the server
 * answers or the timeout passes. Execute starts an asynchronous change through an operation
 * object. The operation's success and error handlers record the outcome in a shared flag and
 * release a shared wait handle, and Execute then reads that flag. Only a confirmed change leads to
 * saving the account data and marking the user logged in.
 */
using System;
using System.Threading;

using Zenmevio.Utils;
using Zenmevio.Client.Base;
using Zenmevio.Common;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Data;
using Zenmevio.Client;

namespace WelreTia
{
    public sealed class ChangePresenceAction : LoginAction
    {
        private const string errorMessage = "修改在线状态的时候发生错误";
        AutoResetEvent waitChange;
        /// <summary>
        /// Written by the operation handlers before they signal waitChange, so Execute sees the
        /// final value once the wait returns.
        /// </summary>
        bool result;

        public ChangePresenceAction(User user, ILoginListner listener)
            : base(user, listener)
        {
        }

        public override LoginStage LoginStage
        {
            get { return LoginStage.ChangePresence; }
        }

        public override bool LocalCacheHit
        {
            get { return false; }
        }

        public override void Clear()
        {
            User.Presence.Clear();
        }

        public override Boolean Execute()
        {
            try
            {
                NotifyMessage("开始设置在线状态");
                // Reset first, so a timeout with no handler call leaves the step reported as
                // failed.
                result = false;
                AsyncBizOperation op = new AsyncBizOperation(User);
                op.Successed += new EventHandler(op_Successed);
                op.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);
                // Created once per instance and reused across calls. An AutoResetEvent returns to
                // unsignaled after it releases the wait, so each call waits again.
                if (waitChange == null) waitChange = new AutoResetEvent(false);
                MainPresence currentPresence = GetCurrentLoginPresence();
                User.Presence.AsyncChangeMainPresence(currentPresence, string.Empty, op);
                // Waits TimeOut milliseconds, 90000 unless a subclass overrides it. On timeout
                // result is still false, so nothing below is saved.
                if (!waitChange.WaitOne(TimeOut, false))
                {
                    NotifyLoginFailed("等待设置状态超时", ExceptionType.SipCException, null);
                }
                
                if (result)
                {
                    //设置了在线状态并且得到回应的情况下，才保存帐号，同时修改状态为Login
                    //目的是：避免先保存帐号之后设置在线状态不成功，自动登录的时候会出现问题
                    try
                    {
                        this.SaveUri();
                        UserAccounts.EraseInvalidAccountElement();
                        UserAccounts.SaveToLocal();
                        UserAccounts.TrySaveLastestAccount(true);
                    }
                    catch (Exception ex)
                    {
                        // A failed save is only reported; the status still becomes Login below.
                        NotifyException(errorMessage, ex);
                    }
                    User.Status = UserAccountStatus.Login;
                }
                NotifyMessage("设置在线状态结束");
            }
            catch (ThreadAbortException ex)
            {
                NotifyWarning(errorMessage, ex);
            }
            catch (Exception ex)
            {
                NotifyLoginFailed(errorMessage, ExceptionType.CommonException, ex);
            }
            return result;
        }

        void op_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            NotifyLoginFailed(errorMessage, ExceptionType.CommonException, e.ErrorException);
            result = false;
            waitChange.Set();
        }

        void op_Successed(object sender, EventArgs e)
        {
            result = true;
            waitChange.Set();
        }

        public override void Cancel()
        {
        }

        public override void Dispose()
        {
        }
    }
}
