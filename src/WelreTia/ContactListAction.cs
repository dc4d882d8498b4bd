/*
 * Runs the login stage that fetches the user's contact list. Execute returns at once when the
 * stored list version equals the contact version from Reg2Result and no forced refresh is
 * requested. Otherwise it starts the asynchronous request through InnerExecute and blocks on an
 * AutoResetEvent. That event is set by the success handler, the error handler or InnerExecute's
 * own catch block. LocalCacheHit checks cache validity once, then combines it with the current
 * presence and the force flag on every read.
 */
using System;
using WelreTia.Login;
using Zenmevio.Client.Data;
using Zenmevio.Client.Utils;

namespace WelreTia
{
    public sealed class ContactListAction : LoginAction
    {
        private const string errorMessage = "获取联系人相关信息出现错误";
        private System.Threading.AutoResetEvent waitContactList;
        private bool result;
        /// <summary>
        /// Null means the cache has not been checked yet. After the first LocalCacheHit read it
        /// holds the outcome of that check.
        /// </summary>
        private bool? IsLocalCacheValid = null;

        public ContactListAction(User user, ILoginListner listener)
            : base(user, listener)
        { }

        public override LoginStage LoginStage
        {
            get { return LoginStage.GetContactsList; }
        }

        public override bool LocalCacheHit
        {
            get
            {
                // The check runs only once per action. An exception during it is logged and counts
                // as an invalid cache.
                if (!IsLocalCacheValid.HasValue)
                {
                    try
                    {
                        NotifyMessage("开始加载联系人列表本地缓存");

                        IsLocalCacheValid = User.ContactList.IsLocalCacheHit;

                        NotifyMessage(string.Format("加载联系人列表本地缓存结束 ForceGetIgnoreLocalVersion : {0}", User.ForceGetIgnoreLocalVersion));
                    }
                    catch (Exception ex)
                    {
                        NotifyException("加载联系人列表本地缓存过程中出现错误", ex);
                        IsLocalCacheValid = false;//缓存无效
                    }
                }

                // An OnlineSms presence always reports a hit, whatever the cache state or force
                // flag.
                Zenmevio.Common.MainPresence mainPresence = GetCurrentLoginPresence();
                if (mainPresence == Zenmevio.Common.MainPresence.OnlineSms)
                {
                    return true;
                }

                // The force flag is read on every call and is not cached. For example, with a
                // valid cache and ForceGetIgnoreLocalVersion true, this returns false.
                if (User.ForceGetIgnoreLocalVersion)
                    return false;
                else
                    return IsLocalCacheValid.Value;
            }
        }


        public override bool Execute()
        {
            try
            {
                // Example: if ContactList.Version is "12", Reg2Result.ContactVer is "12" and the
                // force flag is off, Execute returns true and sends no request. This path does not
                // touch the result field.
                if (!string.IsNullOrEmpty(User.ContactList.Version) && string.Equals(User.ContactList.Version, User.Reg2Result.ContactVer) && (!User.ForceGetIgnoreLocalVersion))
                {
                    return true;
                }

                NotifyMessage("开始获取联系人相关信息");

                result = false;

                if (waitContactList == null)
                    waitContactList = new System.Threading.AutoResetEvent(false);
                // Runs synchronously on this thread, passing User as the object state. Only the
                // request is asynchronous.
                InnerExecute(User);
                // A timeout only reports the failure, so Execute returns whatever result holds at
                // that point, normally false. The handlers stay attached to the operation.
                if (!waitContactList.WaitOne(TimeOut, false))
                    NotifyLoginFailed("获取联系人相关信息超时", ExceptionType.SipCException, null);

                NotifyMessage("获取联系人相关信息结束");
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

        private void InnerExecute(object state)
        {
            try
            {
                // The state must be a User. Any other type, or null, is turned into a
                // NullReferenceException, which the catch below reports.
                User user = state as User;
                if (user == null)
                    throw new NullReferenceException("state object should be User and can not be null");

                AsyncBizOperation op = new AsyncBizOperation(user);
                op.Successed += new EventHandler(op_Successed);
                op.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);
                // Setting 120 here matters to ContactListV3's subscribe-response handler, which
                // replaces SubscribeExpiredSeconds only while it is 120 or less. The next
                // subscribe response can therefore install the server's value.
                user.ContactList.SubscribeExpiredSeconds = 120;
                
                user.ContactList.AsyncGetContactList(op,true);
            }
            catch (Exception ex)
            {
                // Signals the event after reporting, so a failure to start the request does not
                // leave Execute waiting for the full timeout.
                NotifyLoginFailed(errorMessage, ExceptionType.CommonException, ex);
                result = false;
                waitContactList.Set();
            }
        }

        void op_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            this.NotifyLoginFailed(errorMessage, ExceptionType.CommonException, null);
            result = false;
            waitContactList.Set();
        }

        void op_Successed(object sender, EventArgs e)
        {
            result = true;
            waitContactList.Set();
        }

        public override void Cancel()
        {
        }

        public override void Dispose()
        {
        }

        /// <summary>
        /// Discards the contacts held in the user's contact list.
        /// </summary>
        public override void Clear()
        {
            //清楚用户联系人列表中的联系人
            User.ContactList.Clear();
        }
    }
}
