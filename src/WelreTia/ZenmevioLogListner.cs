/*
 * Receives login progress from the framework and its actions, writing each message to the client
 * login log and to an in-memory text kept for this login. The constructor writes a header with the
 * client version, login ID, OS, culture, network details and the enabled connection modes.
 * NotifyLoginFailed decides whether a failure reaches the user's DoLoginFailed: always while
 * notifications are resumed, and only for certain failure types while they are suspended. Clear
 * drops the text and the user, after which appends do nothing.
 */
using System;
using Resource = Zenmevio.Client.Resource;

namespace WelreTia
{
    public class ZenmevioLogListner : ILoginListner
    {
        /// <summary>
        /// 用于日志时间格式的定义
        /// </summary>
        const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss.fff";

        public string LoginLog
        {
            get
            {
                return loginLog.ToString();
            }
        }
        System.Text.StringBuilder loginLog = new System.Text.StringBuilder();

        private User curUser;
        public ZenmevioLogListner(User user)
        {
            if (user == null)
            {
                throw new NullReferenceException("user should not be null");
            }
            
            curUser = user;
            BuildLogHeader(user);
        }

        /// <summary>
        /// 构建日志的header部分
        /// </summary>
        private void BuildLogHeader(User user)
        {
            string ver = string.Format("【飞信版本】：{0}(Build {1}) - {2}",
                Configuration.FixedClientSetting.Version,
                Configuration.FixedClientSetting.BuildDate,
                Configuration.FixedClientSetting.Branch);
            string os = Environment.OSVersion.ToString();
            string dC = System.Globalization.CultureInfo.CurrentCulture.Name;
            
            loginLog.AppendFormat("{0}\r\n", ver);
            // The login ID is the SID when one is known, otherwise the mobile number.
            loginLog.AppendFormat("【登录ID】：{0}\r\n", user.Sid > 0 ? user.Sid.ToString() : user.MobileNo);
            loginLog.AppendFormat("【操作系统】：{0} \r\n【默认语言】：{1}\r\n", os, dC);
            loginLog.AppendFormat("【本机网络信息】：\r\n{0}\r\n",
                Zenmevio.Client.Utils.Information.Hardware.NetworkInfo.Instance.Network);

            string hintInfo = "【候选连接方式】：";
            // Each enabled connection mode adds an indented line; the IE proxy note is only
            // appended after the HTTP proxy line.
            if (NetworkSetting.Instance.UseDirect)
            {
                hintInfo += "\r\n\t直接连接";
            }
            if (NetworkSetting.Instance.UseHttpProxy)
            {
                hintInfo += "\r\n\t通过HTTP代理连接";
                if (NetworkSetting.Instance.UseIeProxy)
                {
                    hintInfo += "且使用IE代理设置";
                }
            }
            loginLog.Append(hintInfo);
            loginLog.Append("\r\n-------------------------\r\n\r\n");
        }

        #region ILoginListener 成员

        /// <summary>
        /// Logged at level 0, where exceptions use 99 and warnings 10 in the methods below.
        /// </summary>
        public void NotifyMessage(LoginStage stage, string message)
        {
            //以前是每个步骤有独立的文件，现在统一记录到同一个文件了。
            Zenmevio.Client.Utils.ClientLogger.WriteLogin(message, 0, string.Empty, 2); 
            //以前只记录最后一次登录的日志，现在记录每次登录的日志
            AppendLog(message);
        }

        public void NotifyException(LoginStage stage, string message, Exception ex)
        {
            Zenmevio.Client.Utils.ClientLogger.WriteLogin(message, 99, ex.ToString(), 2);
            AppendLog(message, ex);
        }

        private void AppendLog(string message)
        {
            // A null builder means Clear was called, so later notifications reach only the file
            // log.
            if (loginLog == null)
            {
                return;
            }

            loginLog.AppendFormat("[{0}]-{1}\r\n", DateTime.Now.ToString(DateTimeFormat), message);
        }

        private void AppendLog(string message, Exception ex)
        {
            if (loginLog == null)
            {
                return;
            }

            // Only the inner exception's message is kept in the in-memory text; the full exception
            // goes to the file log.
            loginLog.AppendFormat("[{0}]-{1}\r\n\t{2}\r\n", 
                                            DateTime.Now.ToString(DateTimeFormat), 
                                            message,
                                            ex.InnerException != null ? ex.InnerException.Message : string.Empty);
        }
        public void NotifyLoginFailed(LoginStage stage, string message, LoginException lEx)
        {
            // Any exception in here, including one from DoLoginFailed, is swallowed, so reporting
            // a failure never throws back into the calling action.
            try
            {
                Zenmevio.Client.Utils.ClientLogger.WriteLoginFailed(message, lEx.ToString());
                AppendLog(message, lEx);

                // With notifications resumed, every failure is passed on to the user.
                if (!suspend)
                {

                    curUser.DoLoginFailed(lEx);
                    return;
                }

                // While suspended, only these failures are passed on: function and SSI auth
                // errors, web errors whose text matches one of the listed account or service
                // messages, and SipC errors with status 404. Anything else is left for the retry
                // pass in DoLogin.
                switch (lEx.ExType)
                {
                    case ExceptionType.FunctionException:
                    case ExceptionType.SSIAuthException:
                        curUser.DoLoginFailed(lEx);
                        break;
                    case ExceptionType.WebException:
                        if (lEx.PlainText == Resource.StringTable.MsgLoginServiceClosed ||
                            lEx.PlainText == Resource.StringTable.User.MsgUnauthorization ||
                            lEx.PlainText == Resource.StringTable.MsgLoginNotIicUser ||
                            lEx.PlainText == Resource.StringTable.MsgLoginClientDisable ||
                            lEx.PlainText == Resource.StringTable.MsgLoginSIDChanging ||
                            lEx.PlainText == Resource.StringTable.MsgLoginSIDDisable ||
                            lEx.PlainText == Resource.StringTable.MsgLoginSuspend ||
                            lEx.PlainText == Resource.StringTable.MsgLoginInvalidation)
                        {
                            curUser.DoLoginFailed(lEx);
                        }
                        break;
                    case ExceptionType.SipCException:
                        SipCException sEx = lEx.InnerException as SipCException;
                        if (sEx != null)
                        {
                            int code = sEx.SipCStatusCode;

                            if (code == 404)
                            {
                                curUser.DoLoginFailed(lEx);
                            }
                        }
                        break;

                }
            }
            catch
            { 
            }
        }

        /// <summary>
        /// Set by DoLogin for its first pass and cleared before the retry pass and on the offline
        /// path.
        /// </summary>
        private bool suspend = false;
        public void SuspendNotify()
        {
            suspend = true;
        }
        public void ResumeNotify()
        {
            suspend = false;
        }
 
        public void NotifyWarning(LoginStage stage, string message, Exception ex)
        {
            Zenmevio.Client.Utils.ClientLogger.WriteLogin(message, 10, ex.ToString(), 2);
            AppendLog(message, ex);
        }

        /// <summary>
        /// True while notifications are resumed, that is, outside DoLogin's suspended first pass.
        /// </summary>
        public bool IsRetrial
        {
            get
            {
                return (!suspend);
            }
        }

        #endregion

        /// <summary>
        /// Drops the in-memory log and the user reference; later appends check for the null builder
        /// and do nothing.
        /// </summary>
        public void Clear()
        {
            loginLog = null;
            this.curUser = null;
        }
    }
}
