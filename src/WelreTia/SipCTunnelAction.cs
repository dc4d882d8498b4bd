/*
 * Establishes the User's SIP-C connection to the configured proxy address and waits for it to come
 * up. Execute creates a new connection through ConnectionFactory, subscribes to its state and
 * failure events, and starts a worker thread that parses host:port and calls Connect. The calling
 * thread waits up to three minutes on waitConn. If that wait expires while a verification has
 * begun, it waits for the verification and then up to another minute on waitConnAgain. Success
 * means the connection exists and is Connected at the moment the wait ends.
 */
using System;
using System.Threading;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;

namespace WelreTia
{
    public sealed class SipCTunnelAction : LoginAction
    {
        private const string errorMessage = "连接自适应过程中发生错误";
        /// <summary>
        /// 180 seconds in milliseconds; TimeOut returns it unchanged.
        /// </summary>
        private const int CONNECT_TIMEOUT = 180 * 1000;
        /// <summary>
        /// Both events are signalled together on a connect, a failure or the end of the worker, so
        /// whichever wait is active is released.
        /// </summary>
        private AutoResetEvent waitConn;
        private AutoResetEvent waitConnAgain;
        private string tagHost;
        private int tagPort;
        public SipCTunnelAction(User user, ILoginListner listener)
            : base(user, listener)
        {
        }

        /// <summary>
        /// Becomes true when the state leaves Connected and false again once Connected is reached.
        /// </summary>
        private bool connectionBroken;
        internal bool ConnectionBroken
        {
            get { return connectionBroken; }
        }

        #region Public Method

        public override LoginStage LoginStage
        {
            get { return LoginStage.ConnectToSipc; }
        }

        public override bool LocalCacheHit
        {
            get { return false; }
        }

        public override int TimeOut
        {
            get
            {
                return CONNECT_TIMEOUT;
            }
        }

        public override bool Execute()
        {
            Thread thd = null;
            bool result = false;

            try
            {
                NotifyMessage("开始连接自适应");

                // 新建Sip连接
                User.SipConnection = ConnectionFactory.CreateSipConnection(User);
                // Subscribed before the worker starts, so the first state change or failure is
                // seen.
                User.SipConnection.StateChanged += SipConnection_StateChanged;
                User.SipConnection.ConnectFailed += SipConnection_ConnectFailed;

                // 连接状态改变事件 - 初始化Wait对象
                if (waitConn == null)
                {
                    // Created once and reused by later Execute calls on this instance.
                    waitConn = new AutoResetEvent(false);
                }

                if (waitConnAgain == null)
                {
                    waitConnAgain = new AutoResetEvent(false);
                }

                thd = new Thread(new ParameterizedThreadStart(InnerExecute));
                thd.Name = "ConnectionAdaptThread";
                // The User is passed as the thread state, and InnerExecute casts it back.
                thd.Start(User);

                // A signal only ends the wait; the result comes from the connection's current
                // state, so a failure signal yields false.
                if (waitConn.WaitOne(TimeOut, true))
                {
                    result = User.SipConnection != null && User.SipConnection.State == ConnectionState.Connected;
                }
                else
                {
                    // Waits with no timeout on the verification manager's Validating handle; the
                    // second connection wait runs only when a validation has begun.
                    bool bValidating = this.User.VerificationManager.Validating.WaitOne();
                    if (this.User.VerificationManager.ValidatBegin && bValidating != false && waitConnAgain.WaitOne(60000, true))
                    {
                        result = User.SipConnection != null && User.SipConnection.State == ConnectionState.Connected;
                    }
                    else
                    {
                        NotifyLoginFailed(errorMessage, ExceptionType.CommonException, null);
                    }
                    // Reset after either branch, so the next timeout does not see an old
                    // validation flag.
                    this.User.VerificationManager.ValidatBegin = false;
                }

                NotifyMessage("连接自适应结束");
            }
            catch (ThreadAbortException ex)
            {
                // The worker is aborted only when this thread is itself aborted or an error
                // escapes.
                if (thd != null && thd.IsAlive)
                {
                    thd.Abort();
                }
                NotifyWarning(errorMessage, ex);
            }
            catch (Exception ex)
            {
                if (thd != null && thd.IsAlive)
                {
                    thd.Abort();
                }
                NotifyLoginFailed(errorMessage, ExceptionType.CommonException, ex);
            }
            return result;
        }

        void SipConnection_ConnectFailed(object sender, FailedEventArgs e)
        {
            try
            {
                NotifyLoginFailed(errorMessage, ExceptionType.CommonException, e.FailedException);
                waitConn.Set();
                waitConnAgain.Set();
            }
            catch (Exception ex)
            {
                NotifyException(errorMessage, ex);
            }
        }

        /// <summary>
        /// 连接状态切换处理事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SipConnection_StateChanged(object sender, StateChangedEventArgs e)
        {
            try
            {
                // old 处于Connected下事件通知, Connected表示已清空连接
                if (e.OldState == ConnectionState.Connected)
                {
                    // An old state of Connected means an established link has been lost.
                    connectionBroken = true;
                }
                // new 处于Connected下事件通知, Connected表示连接已建立                
                if (e.NewState == ConnectionState.Connected)
                {
                    connectionBroken = false;
                    waitConn.Set();
                    waitConnAgain.Set();
                }
            }
            catch (Exception ex)
            {
                NotifyException(errorMessage, ex);
            }
        }

        public void InnerExecute(object state)
        {
            try
            {
                User curUser = state as User;

                // 初始化IP连接与端口连接
                Init(curUser);

                // 连接
                curUser.SipConnection.Connect(tagHost, tagPort);
            }
            catch (ThreadAbortException)
            {
                ClientLogger.WriteGeneral("自适应结束", "线程Abort结束");
                waitConn.Set();
                waitConnAgain.Set();
            }
            catch (Exception ex)
            {
                NotifyLoginFailed(errorMessage, ExceptionType.CommonException, ex);
                waitConn.Set();
                waitConnAgain.Set();
            }
        }

        /// <summary>
        /// Splits SipcProxy on ':' and uses the first two parts: "host:8080" gives tagHost "host"
        /// and tagPort 8080, and a non-numeric port makes TryParse set tagPort to 0.
        /// </summary>
        private void Init(User curUser)
        {
            string sipcProxy = curUser.Configuration.SystemSetting.ServerUriSetting.SipcProxy;

            if (string.IsNullOrEmpty(sipcProxy))
            {
                // A missing address throws; InnerExecute reports it as a login failure and
                // releases both waits.
                throw new NullReferenceException("sipc proxy address should not be null!");
            }

            string[] parts = sipcProxy.Split(':');
            if (parts.Length < 2)
            {
                throw new Exception(string.Format("sipc proxy adress is invalid: {0}", sipcProxy));
            }

            tagHost = parts[0];
            int.TryParse(parts[1], out tagPort);
        }

        #endregion Public Method

        #region Public Method

        public override void Cancel()
        {
        }

        public override void Dispose()
        {
        }

        /// <summary>
        /// Detaches this instance's handlers from the current connection before dropping it, so
        /// events from the old connection no longer reach this action.
        /// </summary>
        public override void Clear()
        {
            //清除之前的连接
            ISipConnection conn = User.SipConnection;
            if (conn != null)
            {
                conn.StateChanged -= new EventHandler<StateChangedEventArgs>(SipConnection_StateChanged);
                conn.ConnectFailed -= new EventHandler<FailedEventArgs>(SipConnection_ConnectFailed);
            }

            User.SipConnection = null;
        }
        #endregion
    }
}
