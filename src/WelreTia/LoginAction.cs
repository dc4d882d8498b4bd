/*
 * Base for the steps of a login. Each step reports its stage and whether local data can stand in
 * for it, runs before and after login, and can undo its changes. The shared helpers pass messages,
 * warnings and failures to an optional listener and swallow the listener's own exceptions. They
 * also parse HTTP responses into XML, pick the presence to log in with, and save or clear the
 * user's Uri and account mapping. Steps sort by their stage's place in a fixed list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.IO;
using System.Xml;
using System.Resources;
using System.Security.Cryptography;

using Zenmevio.Utils;
using Zenmevio.Common;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Data;
using WelreTia.Login;

using System.Xml.XPath;
using System.Net;
using Zenmevio.Client;

namespace WelreTia
{
    public abstract class LoginAction : IDisposable, IComparable<LoginAction>
    {
        /// <summary>
        /// Milliseconds; the default value of TimeOut.
        /// </summary>
        private const int DEFAULT_TIMEOUT    = 90000;
        protected const int SipcTransActionTimeout = 90;
        private const int MAX_GROUP_COUNT    = 16;
        protected const int SubscribeTimeOut = 180000;

        /// <summary>
        /// Position in this list is the priority used by CompareTo; the first entry sorts last, and
        /// LoginFramework runs the sorted steps from the end, so it runs first.
        /// </summary>
        private static readonly ReadOnlyCollection<LoginStage> _postActionPriorityList =
            CreatePostActionPriorityList();

        private User _user;
        protected ILoginListner listener;

        public abstract LoginStage LoginStage{ get; }
        public abstract bool LocalCacheHit { get; }
        public abstract Boolean Execute();
        /// <summary>
        /// By default a step after login just runs Execute again; a subclass can override this to
        /// skip it.
        /// </summary>
        public virtual bool PostLoginExecute() 
        {
            return Execute();
        }

        private static ReadOnlyCollection<LoginStage> CreatePostActionPriorityList()
        {
            return new List<LoginStage>
            {
                LoginStage.SubscribePresence,
                LoginStage.GetOfflineMessage,
                LoginStage.RetriveSystemConfig,
                LoginStage.RetriveUri,
                LoginStage.GetAddressBook,
                LoginStage.DownloadPortrait

            }.AsReadOnly();
        }

        /// <summary>
        /// Starts from the user's initial presence and uses the remembered last presence only when
        /// it belongs to this user and auto-login is on. Offline is turned into Available, so login
        /// never sets the user offline; for example, a remembered Offline gives Available.
        /// </summary>
        protected MainPresence GetCurrentLoginPresence()
        {
            MainPresence mp = User.InitPresence;
            if (User._lastPresence != null && User._lastPresence.IsForCurrentUser(User) && User.AutoLogin)
            {
                mp = User._lastPresence._presence;
            }

            if (mp == MainPresence.Offline) mp = MainPresence.Available;
            return mp;
        }

        /// <summary>
        /// Retry budget for each instance. A subclass that decrements before checking gets one
        /// retry from the starting value: 2 becomes 1 and retries, then 1 becomes 0 and stops.
        /// </summary>
        protected int tryTimes = 2;

        public LoginAction(User user, ILoginListner listener)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user should not be null reference!");
            }

            _user = user;
            this.listener = listener;
        }

        protected User User
        {
            get { return _user; }
        }

        /// <summary>
        /// 该任务的最大运行时间
        /// </summary>
        public virtual int TimeOut
        {
            get { return DEFAULT_TIMEOUT; }
        }

        public virtual void Cancel()
        {
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// The default reports the retry as finished and successful without doing anything.
        /// </summary>
        public virtual void Retry(RetryResult result)
        {
            result.IsCompleted = true;
            result.IsSucceed = true;
        }

        /// <summary>
        /// 清理登录阶段更改的内存数据，用于登录失败后清理内存
        /// </summary>
        public virtual void Clear()
        {
            this.Dispose();
        }

        protected void SaveUri()
        {
            PersistentDelegate d = null;
            // The stored user node is written only for a valid Uri; the account mapping below is
            // updated either way.
            if (User.Uri.IsValid)
            {
                IPersistentManager pm = User.PersistentManager;
                
                if (d == null)
                {
                    d = node =>
                    {
                        // The uri attribute goes on the parent of the node passed in. It is
                        // overwritten when present and created otherwise, and then the personal
                        // info is written into the node itself.
                        XmlNode userNode = node.ParentNode;
                        if (userNode != null)
                        {
                            if (userNode.Attributes["uri"]!=null)
                            {
                                userNode.Attributes["uri"].Value = User.Uri.ToString();
                            }
                            else
                            {
                                XmlAttribute att = userNode.OwnerDocument.CreateAttribute("uri");
                                att.Value = User.Uri.ToString();
                                userNode.Attributes.SetNamedItem(att);
                            }
                        }
                        User.PersonalInfo.SaveToXmlNode(node);
                    };
                }
                pm.SaveUserInfo(d);
            }

            // Saves the accounts file only when the mapping call reports a change.
            if (UserAccounts.AddUpdateAccountMappingElement(User.MobileNo, User.Sid, User.InternalId))
            {
                UserAccounts.SaveToLocal();
            }
        }

        protected void ClearUri()
        {
            try
            {
                // Removes the Sid mapped to the mobile number and saves only if one was removed.
                // The Uri is then blanked and Sid set to 0. Failures are reported, not rethrown.
                if (UserAccounts.EraseMappedSid(User.MobileNo))
                {
                    UserAccounts.SaveToLocal();
                }

                User.Uri = new IicUri(string.Empty);
                User.Sid = 0;
            }
            catch (Exception ex)
            {
                NotifyException(string.Empty, ex);
            }
        }

        #region Utilities

        protected void NotifyMessage(string message)
        {
            try
            {
                // A listener exception is swallowed so that a notice cannot break the step.
                if (listener != null) listener.NotifyMessage(LoginStage, message);
            }
            catch
            {
            }
        }

        protected void NotifyException(string message,Exception ex)
        {
            try
            {
                if (listener != null)
                {
                    listener.NotifyException(LoginStage, message, ex);
                }
            }
            catch
            {
            }
        }

        protected void NotifyWarning(string message, Exception ex)
        {
            try
            {
                if (listener != null)
                {
                    listener.NotifyWarning(LoginStage, message, ex);
                }
            }
            catch
            {
            }
        }

        protected static XmlDocument GetResponseDOM(HttpWebResponse response)
        {
            try
            {
                String responseString;
                using (Stream stream = response.GetResponseStream())
                {
                    using (StreamReader reader = new StreamReader(stream, System.Text.Encoding.UTF8))
                    {
                        responseString = reader.ReadToEnd();
                    }
                }
                XmlDocument document = new XmlDocument();
                document.LoadXml(responseString);
                return document;
            }
            catch
            {
                // Any read or parse failure gives null rather than an exception; GetResultCode
                // accepts that null.
                return null;
            }
        }

        protected static string GetResultCode(XmlDocument xmlDocument)
        {
            string resultCode = string.Empty;
            if (xmlDocument == null) return resultCode;

            // Reads the status-code attribute of a root results element. A missing node or a null
            // document gives an empty string.
            XmlNode resultNode = xmlDocument.SelectSingleNode("results/@status-code");
            if (resultNode != null) resultCode = resultNode.Value;

            return resultCode;
        }

        protected void NotifyLoginFailed(string message, LoginException ex)
        {
            try
            {
                // The listener gets a login failure only while the user is still logging in;
                // otherwise the same error goes out as an exception notice.
                if (User.Status == UserAccountStatus.Logining)
                {
                    if (listener != null) listener.NotifyLoginFailed(LoginStage, message, ex);
                }
                else
                {
                    NotifyException(message, ex);
                }
            }
            catch
            {
            }
        }

        protected void NotifyLoginFailed(string message, ExceptionType type, Exception ex)
        {
            // Wraps the cause with this step's stage and the given type before reporting.
            LoginException le = new LoginException(message, ex);
            le.Stage = LoginStage;
            le.ExType = type;
            this.NotifyLoginFailed(message, le);
        }
        #endregion

        #region IComparable<LoginAction>
        public int CompareTo(LoginAction other)
        {
            // Subtracts this stage's index from the other's. For example, this SubscribePresence
            // (0) against DownloadPortrait (5) gives 5, so SubscribePresence sorts later. A stage
            // not in the list has index -1 and so sorts after every listed stage.
            return _postActionPriorityList.IndexOf(other.LoginStage) - _postActionPriorityList.IndexOf(this.LoginStage);
        }
        #endregion
    }
}
