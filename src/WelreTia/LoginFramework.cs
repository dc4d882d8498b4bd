/*
 * Runs a client login as an ordered chain of LoginAction steps for one User. It takes either an
 * offline path that only checks local caches or an online path that executes each step. Login
 * builds the step list through InitActions, which picks steps from the presence
 * GetCurrentLoginPresence reports, and GetAction maps each stage to its action class. On the
 * online path, steps with a local cache hit are set aside and run after login through
 * PostLoginExecute, with later timed retries. The shared ZenmevioLogListner is suspended during
 * the first pass, so only some failures end the login, then resumed for a single retry pass.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;

using Zenmevio.Client.Utils;
using Zenmevio.Common;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Base;
using Zenmevio.Client.Data;
using Zenmevio.Client;

namespace WelreTia
{
    /// <summary>
    /// Login framework
    /// </summary>
    public sealed class LoginFramework
    {
        /// <summary>
        /// Rebuilt by each InitActions call; DoLogin and DoOfflineLogin walk it in the order it was
        /// filled.
        /// </summary>
        private List<LoginAction> actions = new List<LoginAction>();
        private ILoginListner _listener;
        // The owner of login action, NOTES: It makes sense if the loign framework is single used.
        private readonly User _user;
        /// <summary>
        /// Set by InitActions on the online path only. CheckConnectionState reads it, so without an
        /// online InitActions it stays null and the check throws.
        /// </summary>
        private SipCTunnelAction sipcTunnelAction;

        /// <summary>
        /// Resets the retry flag and installs a new ZenmevioLogListner as the user's login
        /// listener, so every action built later reports to it.
        /// </summary>
        internal LoginFramework(User user)
        {
            if (user == null)
            {
                throw new NullReferenceException("user should not be null!");
            }

            _user = user;
            _user.IsRetryPreLoggin = false;          
            _listener = new ZenmevioLogListner(_user);
            _user.LoginListner = _listener;
        }

        /// <summary>
        /// Do login operation
        /// </summary>
        public void Login()
        {
            // The step text is set before branching, so both the offline and the normal path start
            // from the signing step.
            _user.LoginStep = StringTable.User.StepSigning;

            try
            {
                //	Offline login
                if (GetCurrentLoginPresence() == MainPresence.Offline)
                {
                    System.Diagnostics.Trace.WriteLine("Offline login.");
                    DoOfflineLogin();
                    return;
                }

                // Normal login
                System.Diagnostics.Trace.WriteLine("Normal login.");
                DoLogin();
            }
            catch (System.Threading.ThreadAbortException tEx)
            {
                // A thread abort is only logged here and is not reported to the listener as a
                // failure.
                ClientLogger.WriteGeneral("登录线程被终止", tEx.ToString(), 10);
                return;
            }
            catch (Exception ex)
            {
                // Any other exception escaping DoLogin, including one thrown by
                // CheckConnectionState during the retry pass, is reported as an exception at an
                // unknown stage.
                _listener.NotifyException(LoginStage.Unknown, "执行登录操作过程中出现错误", ex);
                return;
            }
            finally
            {
                // The listener is dropped once Login finishes, so an instance serves a single
                // login; a second Login call would find no listener.
                _listener = null;
            }
        }

        /// <summary>
        /// 检查与服务器之间的连接是否正常.如线程已经停止,或者断开,则抛出异常
        /// </summary>
        private void CheckConnectionState()
        {
            //离线登录
            if (GetCurrentLoginPresence() == MainPresence.Offline)
            {
                return;
            }

            // Online, a missing tunnel action counts the same as a broken connection, and the
            // thrown exception lets the caller stop the step chain.
            if (sipcTunnelAction == null || sipcTunnelAction.ConnectionBroken)
            {
                throw new Exception("SipC连接已断开");
            }
        }

        /// <summary>
        /// InitActions calls this on the freshly created actions, so each new action's Clear runs
        /// before the action is used. For NavAction that clears the system configuration, and for
        /// PortraitAction it stops downloads. Null entries from GetAction are skipped.
        /// </summary>
        private void ClearActions()
        {
            if (actions == null)
            {
                return;
            }

            foreach (LoginAction action in actions)
            {
                if (action == null)
                {
                    continue;
                }
                action.Clear();
            }
        }
        #region DoOfflineLogin

        /// <summary>
        /// Offline login
        /// </summary>
        private void DoOfflineLogin()
        {
            InitActions();

            // Notifications are live here, so every cache miss below goes straight to the user's
            // login-failed handling.
            _listener.ResumeNotify();

            // If no SID is known, the SID mapped to the mobile number is used; e.g. a Sid of 0
            // with a mobile number set gives the stored mapped SID.
            long sid = _user.Sid;
            if (sid <= 0 && !string.IsNullOrEmpty(_user.MobileNo))
            {
                sid = UserAccounts.GetMappedSid(_user.MobileNo);
            }
            for (int i = 0; i < actions.Count; i++)
            {
                // Sid is set again before each step because reading LocalCacheHit may overwrite
                // User.Sid, as NavAction does when it runs its own lookup.
                _user.Sid = sid;
                // No step is executed offline; each one only checks its cache. Every miss is
                // reported but stops neither the remaining checks nor the rest of this method.
                if (!actions[i].LocalCacheHit)
                {
                    LoginException lEx = new LoginException("离线登录失败", new Exception());
                    lEx.Stage = actions[i].LoginStage;
                    lEx.ExType = ExceptionType.OfflineLoginException;
                    _listener.NotifyLoginFailed(actions[i].LoginStage, string.Format("离线登录失败, {0}", actions[i].LoginStage), lEx);
                }
            }

            ClientLogger.WriteGeneral("脱机登录获取个人配置信息。");
            // After the checks the user configuration is loaded from local storage, the user is
            // marked offline-with-login, and the account is saved as the latest one.
            _user.DoLoadZenmevioUserConfiguration();
            _user.Presence.RealValue = (int)MainPresence.Offline;
            _user.Status = UserAccountStatus.OfflineWithLogin;
            UserAccounts.TrySaveLastestAccount(true);
        }
        #endregion

        #region DoLogin

        /// <summary>
        /// Normal login
        /// </summary>
        private void DoLogin()
        {
            // Steps served from cache are collected here and run only after the user reaches
            // Normal status.
            List<LoginAction> backgroundActions = new List<LoginAction>();
            // While suspended, the listener passes only some failure types on to the user, so the
            // first pass can fail quietly and leave room for the retry below.
            _listener.SuspendNotify();

            InitActions();
            for (int i = 0; i < actions.Count; i++)
            {
                if (actions[i].LocalCacheHit)
                {
                    backgroundActions.Add(actions[i]);
                    continue;
                }
                // The first pass stops at the first step that returns false, or when the SipC
                // connection is missing or broken after a step.
                if (!actions[i].Execute())
                {
                    break;
                }
                try
                {
                    CheckConnectionState();
                }
                catch (Exception)
                {
                    break;
                }
            }
            // Waits one second, then turns notifications back on so that failures in the retry
            // pass reach the user.
            Thread.Sleep(1000);
            _listener.ResumeNotify();

            // Normal status marks success. Any other status triggers one retry with new actions,
            // and this pass runs every step, including those with a cache hit.
            if (_user.Status != UserAccountStatus.Normal)
            {
                _listener.NotifyMessage(LoginStage.Unknown, "首次登录失败，开始执行重试。");
                _user.Status = UserAccountStatus.Preloggin;
                _user.IsRetryPreLoggin = true;
                //重新建立连接并初始化step
                InitActions();
                if (_user.Status != UserAccountStatus.Normal)
                {
                    for (int i = 0; i < actions.Count; i++)
                    {
                        if (!actions[i].Execute())
                        {
                            break;
                        }
                        // Unlike the first pass, a failed connection check here is not caught and
                        // escapes to the handler in Login.
                        CheckConnectionState();
                    }
                }
            }

            if (_user.Status == UserAccountStatus.Normal)
            {
                // Sorting uses the actions' own comparison. The loop runs from the last index
                // down, so RemoveAt never shifts an entry not yet visited, and it stops once the
                // status leaves Normal.
                backgroundActions.Sort();
                for (int i = backgroundActions.Count - 1; i >= 0; i--)
                {
                    if (_user.Status != UserAccountStatus.Normal)
                    {
                        break;
                    }

                    if (backgroundActions[i].PostLoginExecute())
                    {
                        backgroundActions.RemoveAt(i);
                    }
                }
            }

            // Configuration is saved whether or not the login reached Normal.
            _user.Configuration.SaveAll();
            // Failures during background retries are swallowed, so they never surface from
            // DoLogin.
            try
            {
                if (backgroundActions.Count > 0 
                    && _user.Status == UserAccountStatus.Normal)
                {
                    // Runs up to three more rounds, each after a 180000 ms (three-minute) wait, so
                    // the last retry starts about nine minutes after this point. The loop ends
                    // early once every background action has succeeded.
                    for (int i = 0; i < 3; i++)
                    {
                        Thread.Sleep(180000);
                        for (int j = backgroundActions.Count - 1; j >= 0; j--)
                        {
                            if (_user.Status != UserAccountStatus.Normal)
                            {
                                break;
                            }

                            ClientLogger.WriteGeneral(string.Format("开始对{0}进行第{1}次重试。",
                                backgroundActions[j].LoginStage, i + 1));

                            if (backgroundActions[j].PostLoginExecute())
                            {
                                backgroundActions.RemoveAt(j);
                            }
                        }

                        if (backgroundActions.Count == 0)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// Uses the user's initial presence unless a saved last presence belongs to this user and
        /// auto-login is on. For example, a saved Offline presence with auto-login sends the whole
        /// login down the offline path.
        /// </summary>
        public static MainPresence GetCurrentLoginPresence(User user)
        {
            //	登录时需要使用上次设置的状态。（如果上次状态不是隐身的话）
            MainPresence mp = user.InitPresence;
            if(user._lastPresence != null
                && user._lastPresence.IsForCurrentUser(user)
                && user.AutoLogin)
            {
                mp = user._lastPresence._presence;
            }
            return mp;
        }
        private MainPresence GetCurrentLoginPresence()
        {
            return GetCurrentLoginPresence(_user);
        }

        /// <summary>
        /// Online, this builds nine steps: system config, password cache switch, SSI portal, SipC
        /// tunnel, SipC auth, address book, presence change, presence subscription and portrait.
        /// Offline, it builds five: system config, URI retrieval, address book, presence
        /// subscription and portrait.
        /// </summary>
        private void InitActions()
        {
            actions.Clear();
            // Retrieve configuration file version
            actions.Add(GetAction(LoginStage.RetriveSystemConfig));

            //如果不是离线登陆, 组织后台进行的操作
            if (GetCurrentLoginPresence() != MainPresence.Offline)
            {
                actions.Add(GetAction(LoginStage.SwitchPwdCache));
                actions.Add(GetAction(LoginStage.LoginToSSIPortal));
                // The tunnel action is also kept in a field, so CheckConnectionState can watch its
                // connection.
                sipcTunnelAction = (SipCTunnelAction)GetAction(LoginStage.ConnectToSipc);
                actions.Add(sipcTunnelAction);
                actions.Add(GetAction(LoginStage.SipcAuth));
            }

            //如果离线登陆,要强制重新获取URI
            if (GetCurrentLoginPresence() == MainPresence.Offline)
            {
                actions.Add(GetAction(LoginStage.RetriveUri));
            }

            actions.Add(GetAction(LoginStage.GetAddressBook));

            if (GetCurrentLoginPresence() != MainPresence.Offline)
            {
                actions.Add(GetAction(LoginStage.ChangePresence));
            }

            actions.Add(GetAction(LoginStage.SubscribePresence));
            actions.Add(GetAction(LoginStage.DownloadPortrait));

            ClearActions();
            // Runs after every rebuild, so the current account's mobile number or SID is back on
            // the user before any step runs.
            RestoreUserAccountInfo();
        }

        /// <summary>
        /// 恢复用户账户信息
        /// </summary>
        private void RestoreUserAccountInfo()
        {
            switch (_user.CurrentAccount.AccountType)
            {
                case UserAccounts.AccountType.MobileNo:
                    _user.PersonalInfo.MobileNo = _user.CurrentAccount.Id;
                    break;

                case UserAccounts.AccountType.SID:
                    long sid;
                    // A non-numeric SID leaves User.Sid as it was.
                    if (long.TryParse(_user.CurrentAccount.Id, out sid))
                    {
                        _user.Sid = sid;
                    }
                    break;
            }
        }

        /// <summary>
        /// Each call creates a new action bound to the current listener; a stage with no case
        /// returns null.
        /// </summary>
        private LoginAction GetAction(LoginStage stage)
        {
            LoginAction action = null;
            switch (stage)
            {
                case LoginStage.RetriveSystemConfig:
                    action = new NavAction(_user, _listener);
                    break;

                case LoginStage.SwitchPwdCache:
                    action = new SwitchPwdCacheAction(_user, _listener);
                    break;

                case LoginStage.LoginToSSIPortal:
                    action = new SSIAuthAction(_user, _listener);
                    break;

                case LoginStage.RetriveUri:
                    action = new GetUriAction(_user, _listener);
                    break;

                case LoginStage.ConnectToSipc:
                    action = new SipCTunnelAction(_user, _listener);
                    break;

                case LoginStage.SipcRegister: 
                    action = new SipCRegAction(_user, _listener); 
                    break;
                case LoginStage.SipcAuth:
                    action = new SipcAuthV4Action(_user, _listener);
                    break;

                case LoginStage.ChangePresence:
                    action = new ChangePresenceAction(_user, _listener);
                    break;

                case LoginStage.SubscribePresence:
                    action = new SubscribePresenceAction(_user, _listener);
                    break;

                case LoginStage.GetOfflineMessage:
                    action = new GetOfflineMessageAction(_user, _listener);
                    break;

                case LoginStage.DownloadPortrait:
                    action = new PortraitAction(_user, _listener);
                    break;

                case LoginStage.GetAddressBook:
                    action = new GetAddressBookAction(_user, _listener); break;
                default:
                    break;
            }
            return action;
        }
    }
}
