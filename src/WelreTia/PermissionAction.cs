/*
 * Runs the login stage that loads the user's permissions. LocalCacheHit loads the stored
 * permissions into the permission manager once and remembers whether that worked. Execute returns
 * at once when the manager's permission version equals the one in Reg2Result. Otherwise it starts
 * the manager's asynchronous initialization and blocks on an AutoResetEvent until a handler sets
 * result and signals, or TimeOut elapses.
 */
using System;
using Zenmevio.Client;
using WelreTia.Login;
using Zenmevio.Client.Data;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;

namespace WelreTia
{
    public sealed class PermissionAction : LoginAction
    {
        private const string errorMessage = "获取权限的时候发生错误";
        /// <summary>
        /// Null until LocalCacheHit first runs. After that it holds whether the stored permissions
        /// loaded without error.
        /// </summary>
        private bool? localCacheHit;
        private System.Threading.AutoResetEvent waitPermission;
        private bool result;

        public PermissionAction(User user, ILoginListner listner) : base(user, listner)
        {
        }

        public override LoginStage LoginStage
        {
            get { return LoginStage.GetPermission; }
        }

        public override bool LocalCacheHit
        {
            get
            {
                if (!localCacheHit.HasValue)
                {
                    try
                    {
                        // The load runs only on the first read. Later reads return the remembered
                        // outcome without loading again.
                        NotifyMessage("开始加载权限本地缓存");

                        //Load and apply permissions
                        User.PersistentManager.LoadPermissions(new PersistentDelegate(User.PermissionManager.InnerLoadXmlNode));

                        localCacheHit = true;

                        NotifyMessage("加载权限本地缓存结束");
                    }
                    catch (Exception ex)
                    {
                        // A failed load clears the global permission, so nothing from a partial
                        // load is left in place, and the stage reports no cache.
                        User.PermissionManager.UserGlobalPermission = null;
                        localCacheHit = false;
                        NotifyException("加载权限本地缓存的时候发生错误", ex);
                    }
                }

                return localCacheHit.Value;
            }
        }

        /// <summary>
        /// The retry is handed to the permission manager instead of running Execute again.
        /// </summary>
        public override void Retry(RetryResult result)
        {
            User.PermissionManager.AsyncRetry(result);
        }

        public override bool Execute()
        {
            try
            {
                // Example: PermissionVersion "3" and Reg2Result.PermissionVer "3" return true
                // without a request. This path leaves the result field unchanged.
                if (!string.IsNullOrEmpty(User.PermissionManager.PermissionVersion) && string.Equals(User.PermissionManager.PermissionVersion, User.Reg2Result.PermissionVer))
                    return true;

                result = false;
                NotifyMessage("开始从服务器获取权限信息");

                AsyncBizOperation op = new AsyncBizOperation(User);
                op.Successed += new EventHandler(op_Successed);
                op.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);

                // Created on the first Execute and reused afterwards. Both handlers signal it
                // after writing result.
                if (waitPermission == null)
                    waitPermission = new System.Threading.AutoResetEvent(false);
                User.PermissionManager.AsyncInitialize(op,false);
                if (!waitPermission.WaitOne(TimeOut, false))
                {
                    // On timeout, ClearAllEvents is called on op before the failure is reported.
                    // Execute then returns result, normally false.
                    ReflectionHelper.ClearAllEvents(op);
                    NotifyLoginFailed(errorMessage, ExceptionType.CommonException, null);
                }

                NotifyMessage("从服务器获取权限信息结束");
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

        void op_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            this.NotifyLoginFailed(errorMessage, ExceptionType.CommonException, null);
            result = false;
            waitPermission.Set();
        }

        void op_Successed(object sender, EventArgs e)
        {
            // Writes result before Set, so the waiting thread reads true once it wakes.
            result = true;
            waitPermission.Set();
        }

        public override void Cancel()
        {
        }

        public override void Dispose()
        {
        }

        /// <summary>
        /// Clears the permission manager's data for this user.
        /// </summary>
        public override void Clear()
        {
            User.PermissionManager.Clear();
        }
    }
}
