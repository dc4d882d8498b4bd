/*
 * Finds the user's Uri and mobile number as a login step, either from the local cache or from a
 * server request. LocalCacheHit loads stored user information once and remembers the outcome.
 * Execute asks the server only when the Uri or mobile number is still missing, retries some web
 * failures, and turns others into login-failure notices. Every run of Execute, retries included,
 * ends by trying to load the user configuration, which succeeds at most once per instance.
 */
using System;
using System.Net;
using System.Threading;
using System.Xml;
using System.Xml.XPath;
using Zenmevio.Client.Base;
using Zenmevio.Client.Data;
using Zenmevio.Client.Utils;
using WelreTia.Login;
using Zenmevio.Utils;
using Zenmevio.Common;

namespace WelreTia
{
	public sealed class GetUriAction:LoginAction
	{
		private const string NN_Uri = "uri";
		private const string NN_MobileNoe = "mobile-no";
		private const string errorMessage = "获取Uri发生错误";
		private const string regUri = "";
		private const string AN_Uri = "uri";
		private const string SsiCookieKey = "ssic";

		string getUriUrl;

		/// <summary>
		/// Null until LocalCacheHit first runs; after that it fixes the answer for the life of the
		/// instance.
		/// </summary>
		Boolean? localCacheHit;
		bool userConfigLoaded;

		public GetUriAction(User user, ILoginListner listener)
			: base(user, listener)
		{
		}

		public override LoginStage LoginStage
		{
			get { return LoginStage.RetriveUri; }
		}

        public override bool LocalCacheHit
        {
            get
            {
                if (localCacheHit == null)
                {
                    try
                    {
                        // Without a positive Sid the cache is not read and the answer is false.
                        if (User.Sid > 0)
                        {
                            NotifyMessage("开始加载用户个人信息，获取Uri的本地缓存");
                            bool hit = false;
                            User.PersistentManager.LoadUserInfo(
                                    delegate(XmlNode node)
                                    {
                                        XmlNode userNode = node.ParentNode;
                                        if (userNode != null && userNode.Attributes["uri"] != null)
                                        {
                                            IicUri uri = new IicUri(userNode.Attributes["uri"].Value);
                                            // A hit needs a uri attribute on the parent of the
                                            // loaded node that parses as valid. Only then is the
                                            // Uri set and the cached profile, settings and contact
                                            // list parsed.
                                            if (uri.IsValid)
                                            {
                                                User.Uri = uri;
                                                hit = true;
                                                User.PersonalInfo.LoadPersonalXmlNode(null);
                                                User.Configuration.UserSetting.ParseConfigsV4(null);
                                                User.Configuration.UserSetting.ParseCustomConfigV4(null);
                                                User.ContactList.ParseContactListXmlV4(null);
                                            }
                                        }
                                    });
                            // Runs whether or not the Uri was found.
                            User.PersistentManager.LoadSubscribedServiceInfos(User.LoadServicesNode);
                            localCacheHit = hit;
                            NotifyMessage("加载用户个人信息，获取Uri的本地缓存结束");
                        }
                        else
                            localCacheHit = false;
                    }
                    catch (Exception ex)
                    {
                        // Any failure while loading counts as a miss and is only reported.
                        localCacheHit = false;
                        NotifyException("加载用户个人信息，获取Uri的本地缓存结束过程中出错", ex);
                    }
                }
                return localCacheHit.Value;
            }
        }

		private void LoadUserConfig()
		{
			// A failed load leaves the flag false, so the next Execute tries again.
			if (userConfigLoaded) return;

			try
			{
				User.DoLoadZenmevioUserConfiguration();
				userConfigLoaded = true;
			}
			catch (Exception ex)
			{
				NotifyException(errorMessage, ex);
			}
		}

        /// <summary>
        /// After login this step returns true without running Execute again.
        /// </summary>
        public override bool PostLoginExecute()
        {
            return true;
        }
        
        private void GetUriFromServer()
        {
            // Skips the request when an earlier step already filled in a Uri other than the blank
            // one and a mobile number.
            if (!new IicUri(string.Empty).Equals(User.Uri) && !string.IsNullOrEmpty(User.MobileNo))
            {
                NotifyMessage("已经在SSIAction中成功获取Uri等属性");
                return;
            }

            NotifyMessage("开始获取Uri");

            Init();

            HttpWebRequest request = ConnectionFactory.CreateHttpWebRequest(getUriUrl, User, true, true);
            request.ContentLength = 0;
            request.KeepAlive = false;

            XmlDocument document;
            using (System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse())
            {
                // GetResponseDOM gives null for an unreadable body. The DocumentElement access
                // below then throws, and Execute's general catch reports a common failure.
                document = GetResponseDOM(response);
            }
            XmlNode uriNode = document.DocumentElement.SelectSingleNode(NN_Uri);
            XmlNode mobileNose = document.DocumentElement.SelectSingleNode(NN_MobileNoe);
            IicUri uri = new IicUri(XmlHelper.ReadXmlAttributeString(uriNode, "value"));

            // The Uri is set even when the uri node is absent. The mobile number is replaced only
            // when its node is present and non-empty.
            User.Uri = uri;
            if (mobileNose != null)
            {
                string mobileNo = XmlHelper.ReadXmlAttributeString(mobileNose, "value");
                if (!string.IsNullOrEmpty(mobileNo))
                {
                    User.PersonalInfo.MobileNo = mobileNo;
                }
            }
        }

		public override Boolean Execute()
		{
			Boolean result = false;

			try
			{
				GetUriFromServer();
				result = true;
				NotifyMessage("获取Uri完成");
			}
			catch (WebException ex)
			{
				// Retries while the shared tryTimes budget lasts and the exception counts as
				// retryable. The recursive result becomes the result of this call.
				if (--tryTimes > 0 && ExceptionHandler.IsRetryNeeded(ex))
                {
					NotifyException(errorMessage, ex);
					result = Execute();
				}
				else if (ex.Response is HttpWebResponse)
                {
					HttpWebResponse response = ex.Response as HttpWebResponse;

					// For a 404 the status code in the body decides. Any code other than 404 fails
					// the login, including the empty code produced by an unreadable body.
					if (response.StatusCode == HttpStatusCode.NotFound)
                    {
						string errorID = GetResultCode(GetResponseDOM(response));
						if (!string.Equals("404", errorID))
                        {
							NotifyLoginFailed(errorMessage, ExceptionType.CommonException, ex);
						}
                        else
                        {
							if (User.Sid > 0)
                            {
								// ClearUri resets Sid to 0, so a repeated 404 takes the else
								// branch below instead of recursing again. Example: Sid 42 and a
								// 404 with code 404 clears the Uri and runs Execute again; a
								// second such 404, if not retried above, sees Sid 0 and reports a
								// WebException.
								ClearUri();
								result = Execute();
							}
                            else
                            {
							    NotifyLoginFailed(errorMessage, ExceptionType.WebException, ex);
                            }
						}

					}
                    else
                    {
					    NotifyLoginFailed(errorMessage, ExceptionType.WebException, ex);
                    }

				}
                else
                {
					NotifyLoginFailed(errorMessage, ExceptionType.WebException, ex);
				}
			}
			catch (XmlException ex)
			{
				NotifyLoginFailed(errorMessage, ExceptionType.XmlException, ex);
			}
			catch (XPathException ex)
			{
				NotifyLoginFailed(errorMessage, ExceptionType.XPathException, ex);
			}
			catch (ThreadAbortException ex)
			{
				// A thread abort is only a warning here; the runtime raises it again after the
				// catch, once the finally block has run.
				NotifyWarning(errorMessage, ex);
			}
			catch (Exception ex)
			{
				NotifyLoginFailed(errorMessage, ExceptionType.CommonException, ex);
			}
			finally
			{
				// Runs after each Execute, including each recursive one, whatever the outcome.
				LoadUserConfig();
			}

			return result;
		}

		private void Init()
		{
			getUriUrl = User.Configuration.SystemSetting.ServerUriSetting.UriGet;
			// Thrown here, this ends in Execute's general catch and fails the login as a common
			// exception.
			if (string.IsNullOrEmpty(getUriUrl)) throw new NullReferenceException("getUriUri should not be null!");
		}

		public override void Cancel()
		{
		}

		public override void Dispose()
		{
		}


        public override void Clear()
        {
            // Sets the blank Uri that GetUriFromServer treats as missing.
            User.Uri = new IicUri(string.Empty);
        }
	}
}
