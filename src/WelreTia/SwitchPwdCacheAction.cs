/*
 * During login, swaps a plain password for a server-issued hash. It sends the password and session
 * id to a configured URL, and on a "200" result code in the XML reply stores the returned hash on
 * User and marks it as encrypted. Execute decides whether to run, DoExecute sends the request and
 * handles failures, and ProcessResponseBody parses the reply and changes User. Failed attempts are
 * retried through the tryTimes counter, and final failures are recorded as a small XML entry.
 */
using System;
using System.Net;
using System.Xml;

using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;
using Zenmevio.Client;


namespace WelreTia
{
    /// <summary>
    /// 登录时更新本地缓存密码
    /// </summary>
    public sealed class SwitchPwdCacheAction : LoginAction
    {
        private const string errorMessage = "更新本地缓存密码错误";

        public SwitchPwdCacheAction(User user, ILoginListner listener) : base(user, listener)
        {
        }

        public override LoginStage LoginStage
        {
            get { return LoginStage.SwitchPwdCache; }
        }

        public override bool LocalCacheHit
        {
            get { return false; }
        }

        public override bool Execute()
        {
            bool res = true;
            // Only a plain, non-empty password is swapped; in every other case the stage returns
            // true so login continues.
            if (User.PasswordType == PasswordTypeEnum.Plain && !string.IsNullOrEmpty(User.Password))
            {
                NotifyMessage("开始执行缓存密码替换");
                res = DoExecute();

                NotifyMessage("执行缓存密码替换" + res);
            }
            return res;
        }

        private bool DoExecute()
        {
            bool res = false;
            try
            {
                string ssiUri = this.User.Configuration.SystemSetting.SysClientSetting.NN_SwitchPwdCacheUrl;
                if (string.IsNullOrEmpty(ssiUri))
                {
                    throw new NullReferenceException("ssiUri should not be null.");
                }

                UserAccounts.AccountData curAccount = this.User.CurrentAccount;
                if (curAccount == null)
                {
                    throw new NullReferenceException("User.CurrentAccount should not be null.");
                }

                // Only the password is URL-encoded, as the digest parameter; the sid is inserted
                // as it is.
                ssiUri = string.Format("{0}?sid={1}&digest={2}", ssiUri, this.User.Sid, HttpWebRequestHelper.UrlEncode(this.User.Password));

                HttpWebRequest req = ConnectionFactory.CreateHttpWebRequest(ssiUri, this.User, false, false);
                if (req.CookieContainer == null)
                {
                    req.CookieContainer = new CookieContainer();
                }

                using (HttpWebResponse rsp = ((HttpWebResponse)req.GetResponse()))
                {
                    ProcessResponseBody(rsp);
                }

                // Success is judged from User state because ProcessResponseBody swallows its own
                // errors and returns quietly on a non-200 code; if the hash was not stored, the
                // exception thrown here reaches the general catch, which reports the failure.
                if (string.IsNullOrEmpty(User.Password) || User.PasswordType != PasswordTypeEnum.Encryption)
                {
                    throw new SSIAuthException();
                }

                res = true;
            }
            catch (WebException ex)
            {
                XmlDocument doc = null;
                int statusCode = 0;
                string resultCode = string.Empty;
                try
                {
                    using (HttpWebResponse webRep = ex.Response as HttpWebResponse)
                    {
                        if (webRep != null)
                        {
                            doc = GetResponseDOM(webRep);
                            statusCode = (int)webRep.StatusCode;
                            resultCode = GetResultCode(doc);
                        }
                    }

                    // Equal codes below 500, such as HTTP 401 with result code "401", count as a
                    // firm rejection and are not retried. A 5xx, mismatched codes, or no response
                    // at all (status 0 never equals an empty string) fall through to a retry.
                    if (string.Equals(statusCode.ToString(), resultCode) && statusCode < 500)
                    {
                        NotifyLoginFailed(errorMessage, ExceptionType.SSIAuthException, new SSIAuthException(errorMessage, ex));
                        return false;
                    }

                    // The counter is decremented before the check, so a tryTimes of 3 allows two
                    // more attempts; each retry runs the whole request again.
                    if (--this.tryTimes > 0)
                    {
                        return DoExecute();
                    }
                }
                catch (Exception responseEx)
                {
                    NotifyLoginFailed(errorMessage, ExceptionType.SSIAuthException, new SSIAuthException(errorMessage, responseEx));
                    return false;
                }

                // Reached once retries are used up; res stays false and no login failure is
                // reported on this path.
                this.RecordErrorToSoldetia("", "http", "开始执行缓存密码替换发生错误");
            }
            catch (Exception ex)
            {
                NotifyLoginFailed(errorMessage, ExceptionType.SSIAuthException, ex);
                this.RecordErrorToSoldetia("", "exception", "开始执行缓存密码替换发生错误");
            }
            return res;
        }

        private void ProcessResponseBody(HttpWebResponse rsp)
        {
            try
            {
                // Only an explicit zero length is skipped; an unknown length (-1) is still parsed.
                if (rsp.ContentLength != 0)
                {
                    XmlDocument xmlDoc = GetResponseDOM(rsp);
                    string resultCode = GetResultCode(xmlDoc);
                    if (!"200".Equals(resultCode))
                    {
                        return;
                    }

                    // The reply is expected to carry a password element under the root, holding
                    // the hash in its hash attribute.
                    XmlNode passwordNode = xmlDoc.DocumentElement.SelectSingleNode("password");

                    User.Password = XmlHelper.ReadXmlAttributeString(passwordNode, "hash");
                    User.PasswordType = PasswordTypeEnum.Encryption;


                    // The remembered account receives the hash only when the user chose to save
                    // the password.
                    if (User.Configuration.UserSetting.SaveMyPassword)
                    {
                        UserAccounts.LastestAccount.Password = User.Password;
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteLogin(LoginStage.ToString(), (int)this.LoginStage, "t替换密码返回错误：" + ex.ToString(),0);
            }
        }

        private void RecordErrorToSoldetia(string code, string errortype,string summary)
        {
            // Uses server time, so the recorded entry matches the server clock rather than the
            // local one.
            string ts = User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss");
            string xml = String.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>", ts, code, errortype, summary);
            this.User.SoldetiaManager.Record(xml);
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
