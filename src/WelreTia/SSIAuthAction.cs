/*
 * Logs a user in through the SSI sign-in service and stores the returned ssic credential, URI,
 * internal id and per-domain credentials on the shared User. Execute first tries to swap the last
 * saved ssic for a new one and falls back to a full password sign-in. DoExecute calls Init to
 * build the query URL, sends the digest, reads the ssic cookie and parses the response body
 * through ProcessResponseBody. HTTP failures are mapped to retries, verification prompts, password
 * fallback or login-failed notices. Timing and error records go to User.SoldetiaManager.
 */
using System;
using System.Net;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using System.Xml;
using Zenmevio.Common;
using Zenmevio.Client;

namespace WelreTia
{
	/// <summary>
	/// 登录到SSI Portal
	/// </summary>
	public sealed class SSIAuthAction : LoginAction
	{
		#region Constants

		private const string AN_Uri = "uri";
		private const string ssiHeaderName = "ssic";
		private const string errorMessage = "登录到SSI的时候发生错误";

		#endregion

		/// <summary>
		/// Set by Init, then extended by DoExecute with the password query, so Init must run first
		/// on each attempt.
		/// </summary>
		private string ssiUri;

		#region Constructor

		public SSIAuthAction(User user, ILoginListner listener)
			: base(user, listener)
		{
		}

		#endregion

		#region Properties

		public override WelreTia.LoginStage LoginStage
		{
			get { return WelreTia.LoginStage.LoginToSSIPortal; }
		}

		/// <summary>
		/// 是否本地缓存命中
		/// </summary>
		public override bool LocalCacheHit
		{
			get
			{
				// The cache is tried only when both an internal id and a positive Sid are known;
				// otherwise the getter returns false without loading anything.
				if (!(string.IsNullOrEmpty(User.InnerInternalId) || User.Sid <= 0))
				{
					try
					{
						this.User.PersistentManager.LoadUserInfo(
							delegate(XmlNode node)
							{
								XmlNode parentNode = node.ParentNode;

								// A cached URI is adopted only if its Sid equals User.Sid, so a
								// stale entry for another account is ignored.
								if (parentNode != null && parentNode.Attributes[AN_Uri] != null)
								{
									IicUri uri = new IicUri(parentNode.Attributes[AN_Uri].Value);
									if (uri.IsValid && uri.Sid > 0 && uri.Sid == User.Sid)
									{
										User.Uri = uri;
									}
								}
							}
						);

						// Any exception from loading or from this line goes to the catch, and the
						// getter returns false.
						ClientLogger.WriteGeneral("缓存中的uri", User.Uri.ToString());

						User.DoLoadZenmevioUserConfiguration();
						return true;
					}
					catch (Exception ex)
					{

						NotifyException(errorMessage, ex);
					}
				}
				return false;
			}
		}

		public override bool PostLoginExecute()
		{
			return true;
		}

		#endregion

		#region Methods

		/// <summary>
		/// 是否进行ssi替换验证  用于 ssic在很短的时间过期后 不用再到ssi验证 
		/// </summary>
		public override bool Execute()
		{
			bool bResult = false;
			if (!string.IsNullOrEmpty(User.LastSsiCredential))
			{
				// The value 2 allows up to three attempts in total. A failed swap clears
				// LastSsiCredential, so later calls go straight to the full sign-in.
				bResult = SsiCredentialReplace(2);
			}
			if (!bResult)
			{
				bResult = DoExecute();
			}

			return bResult;
		}

		/// <summary>
		/// 执行Ssi验证
		/// </summary>
		private bool DoExecute()
		{
			bool bResult = false;

			try
			{
				Init();
				NotifyMessage(string.Format("开始执行SSI登录, SSI Url:{0} Userid:{1}", ssiUri, User.InnerInternalId));

				// The digest-type is the numeric PasswordTypeEnum value. The digest is URL-encoded
				// because it is placed in the query string.
				string v4pwd = string.Format("&v4digest-type={0}&v4digest={1}", (int)User.PasswordType, Zenmevio.Utils.HttpWebRequestHelper.UrlEncode(User.Password));

				// Present after a 420/421 prompt, so the retry carries the verification answer.
				if (!string.IsNullOrEmpty(User.VerificationManager.Verification.Id))
				{
					v4pwd += string.Format("&pid={0}&pic={1}", User.VerificationManager.Verification.Id, User.VerificationManager.Verification.Value);
				}

				if (!string.IsNullOrEmpty(User.InnerInternalId))
				{
					v4pwd += string.Format("&userid={0}", User.InnerInternalId);
				}

				if (!string.IsNullOrEmpty(User.VerificationManager.CertificateOperate))
				{
					v4pwd += string.Format("&algorithm={0}", User.VerificationManager.CertificateOperate);
				}

				HttpWebRequest httpWebReq = Zenmevio.Client.Base.ConnectionFactory.CreateHttpWebRequest(ssiUri + v4pwd, User, false, false);

				if (httpWebReq.CookieContainer == null)
				{
					httpWebReq.CookieContainer = new CookieContainer();
				}

				DateTime begin = DateTime.Now;
				Cookie cookie = null;

				using (HttpWebResponse httpRsp = (HttpWebResponse)httpWebReq.GetResponse())
				{
					int httpStatusCode = (int)httpRsp.StatusCode;
					TimeSpan timeSpan = DateTime.Now - begin;
					int httpUsedTime = (int)timeSpan.TotalMilliseconds;
					// Records start time, HTTP status and round-trip milliseconds. For example, a
					// 200 taking 350 ms gives b="200" c="350".
					string soldetia = "<QAA><ssi a=\"" + begin.ToString("yyyy-MM-dd HH:mm:ss") + "\" b=\"" + httpStatusCode + "\" c=\"" + httpUsedTime + "\"/></QAA>";
					User.SoldetiaManager.Record(soldetia);
					cookie = httpRsp.Cookies[ssiHeaderName];
					// Fills User.Credentials and the URI before the check below. Its own errors
					// are only logged.
					this.ProcessResponseBody(httpRsp, true);
				}

				// Success needs both a non-empty ssic cookie and a credential for that domain from
				// the body. Without them the SSIAuthException handler below reports the failure.
				if (cookie == null || string.IsNullOrEmpty(cookie.Value) || string.IsNullOrEmpty(User.GetDomainCredential("im.example")))
				{
					throw new SSIAuthException(StringTable.MsgLoginFailed);
				}

				User.SsiCredential = cookie.Value;
				User.LastSsiCredential = cookie.Value;
				bResult = true;
				try
				{
					User.DoLoadZenmevioUserConfiguration();
				}
				catch (Exception ex)
				{
					NotifyException(errorMessage, ex);
				}

				NotifyMessage("SSI登录完成");
			}
			catch (WebException ex)
			{
				XmlDocument doc = null;
				int statusCode = 0;
				string resultCode = string.Empty;
				try
				{
					using (HttpWebResponse webResp = ex.Response as HttpWebResponse)
					{
						if (webResp != null)
						{
							doc = GetResponseDOM(webResp);
							statusCode = (int)webResp.StatusCode;
							resultCode = GetResultCode(doc);
							if (doc != null)
								ClientLogger.WriteGeneral("Response Body.", doc.OuterXml);
						}
					}
					// A status that differs from the body's result code (for example 503 with no
					// body) is treated as transport trouble and retried while tryTimes lasts.
					// Matching codes go to the switch as a server verdict.
					if (--tryTimes > 0 && ExceptionHandler.IsRetryNeeded(ex) && !string.Equals(statusCode.ToString(), resultCode))
					{
						NotifyException(errorMessage, ex);
						return DoExecute();
					}
					else if (!string.Equals(statusCode.ToString(), resultCode))
					{
						NotifyLoginFailed(errorMessage, ExceptionType.CommonException, ex);
						return false;
					}
					else
					{
						NotifyMessage(string.Format("SSI登陆失败 StatusCode：{0}", statusCode));

						switch (statusCode)
						{
							case 401:
								NotifyLoginFailed(errorMessage, ExceptionType.SSIAuthException, new SSIAuthException(errorMessage, ex));
								break;
							case 420:
							case 421:
								// 420 and 421 both ask for verification; only 420 sets
								// ValidateAgain. The prompt data is read from the "verification"
								// child before the UI is shown.
								XmlNode verificationNode = doc.DocumentElement.SelectSingleNode("verification");

								User.VerificationManager.ValidateAgain = statusCode == 420 ? true : false;
								User.VerificationManager.CertificateOperate = Zenmevio.Utils.XmlHelper.ReadXmlAttributeString(verificationNode, "algorithm");
								User.VerificationManager.CertificateType = Zenmevio.Utils.XmlHelper.ReadXmlAttributeString(verificationNode, "type");
								User.VerificationManager.ReasonText = Zenmevio.Utils.XmlHelper.ReadXmlAttributeString(verificationNode, "text");
								User.VerificationManager.Tips = Zenmevio.Utils.XmlHelper.ReadXmlAttributeString(verificationNode, "tips");
								User.ValidateVerificationInUiThread(new EventArgs());

								if (User.VerificationManager.ValidateCancelled)
								{
									User.LoginCancelled = true;
									NotifyLoginFailed(errorMessage, ExceptionType.SSIAuthException, new SSIAuthException(StringTable.MsgLoginCancelled));
									return false;
								}
								else
								{
									// tryTimes is reset so the new attempt, which now carries the
									// verification id and value, gets its full retry budget.
									tryTimes = 2;
									return DoExecute();
								}
							case 424:
								NotifyLoginFailed(errorMessage, ExceptionType.FunctionException, new FunctionException(statusCode, "登录尝试超过规定次数", ""));
								break;
							case 431:
								NotifyLoginFailed(errorMessage, ExceptionType.FunctionException, new FunctionException(statusCode, "用户正在更换飞信号，暂时无法登陆", ""));
								break;
							case 432:
								NotifyLoginFailed(errorMessage, ExceptionType.FunctionException, new FunctionException(statusCode, "用户已启用新的飞信号，当前飞信号已停止使用", ""));
								break;
							case 435:
								string url = string.Format(this.User.Configuration.SystemSetting.ServerUriSetting.UrlBindMobileoremail, this.User.Sid);
								FunctionException fe = new FunctionException(statusCode, "对不起，您未绑定安全邮箱或手机号，无法登录。\r\n若要正常登录飞信，请绑定安全邮箱，或绑定手机号成为飞信移动用户。", url);
								fe.ButtonText = "立即绑定";
								NotifyLoginFailed(errorMessage, ExceptionType.FunctionException, fe);
								break;
							case 436:
								// The saved account and internal id are dropped. A retry is made
								// only when a different, non-empty temporary password exists.
								this.User.EraseAccount(this.User.CurrentAccount.Id);
								this.User.InternalId = "";
								if (User.Password == User.TempPassword || string.IsNullOrEmpty(User.TempPassword))
								{
									NotifyLoginFailed(errorMessage, ExceptionType.SSIAuthException, new SSIAuthException(errorMessage, ex));
								}
								else
								{
									User.Password = User.TempPassword;
									// Marking it V2Pm5 makes ProcessResponseBody rehash it into a
									// V4 digest once the internal id is known.
									User.PasswordType = PasswordTypeEnum.V2Pm5;
									bResult = DoExecute();
								}
								break;
							default:
								NotifyLoginFailed(errorMessage, ExceptionType.WebException, ex);
								break;
						}
					}
				}
				catch (Exception responseEx)
				{
					NotifyLoginFailed(errorMessage, ExceptionType.CommonException, responseEx);
				}
				// Reached only after a switch case that breaks, the 436 path or a failure while
				// reading the error response. Branches that return skip it.
				this.RecordErrorToSoldetia(statusCode.ToString(), "http", errorMessage);
			}
			catch (SSIAuthException ex)
			{
				NotifyLoginFailed(errorMessage, ExceptionType.SSIAuthException, ex);
				this.RecordErrorToSoldetia("", "exception", "SSIAuthException " + errorMessage);
			}
			catch (System.Threading.ThreadAbortException ex)
			{
				NotifyWarning(errorMessage, ex);
				this.RecordErrorToSoldetia("", "exception", "ThreadAbortException " + errorMessage);
			}
			catch (Exception ex)
			{
				NotifyLoginFailed(errorMessage, ExceptionType.CommonException, ex);
				this.RecordErrorToSoldetia("", "exception", errorMessage);
			}

			return bResult;
		}

		/// <summary>
		/// Builds one RAA element from the server time, code, error type and summary, and hands it
		/// to the same recorder as the timing record.
		/// </summary>
		private void RecordErrorToSoldetia(string code, string errortype, string summary)
		{
			string soldetia = "<RAA"
				+ " a=\"" + (User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss")) + "\""
				+ " b=\"" + code + "\""
				+ " c=\"" + errortype + "\""
				+ " d=\"" + summary + "\""
				+ "/>";
			this.User.SoldetiaManager.Record(soldetia);
		}

		/// <summary>
		/// 用上次的ssic进行替换
		/// </summary>
		private bool SsiCredentialReplace(int retryTimes)
		{
			int i = 0;
			Cookie serverSsic = null;
			do
			{
				try
				{
					// Uses the bare sign-in URI with only the domains query; the old ssic in the
					// cookie stands in for the password.
					string url = this.User.Configuration.SystemSetting.ServerUriSetting.UriSsiAppSignIn +
						string.Format("?domains={0}%3b{1}%3b{2}",
						"im.example", "mail.example", "media.example");

					NotifyMessage("开始替换SsiCredential, SSI Url: " + url);
					HttpWebRequest httpWebReq = Zenmevio.Client.Base.ConnectionFactory.CreateHttpWebRequest(url, User, false, false);

					if (!string.IsNullOrEmpty(User.LastSsiCredential))
					{
						CookieCollection cookies = new CookieCollection();
						Cookie ck = new Cookie(ssiHeaderName, User.LastSsiCredential);
						cookies.Add(ck);
						httpWebReq.CookieContainer = new CookieContainer();
						httpWebReq.CookieContainer.Add(httpWebReq.RequestUri, cookies);
					}

					using (HttpWebResponse httpRsp = (HttpWebResponse)httpWebReq.GetResponse())
					{
						this.ProcessResponseBody(httpRsp, false);
						serverSsic = httpRsp.Cookies[ssiHeaderName];
						httpRsp.Close();
						break;
					}
				}
				catch (WebException ex)
				{
					// Retries only failures that ExceptionHandler accepts, waiting i × 10 s. With
					// retryTimes 2 that is 10 s, then 20 s, before giving up.
					if (++i <= retryTimes && ExceptionHandler.IsRetryNeeded(ex))
					{
						System.Threading.Thread.Sleep(i * 10000);
						continue;
					}
					ClientLogger.WriteGeneral("替换SsiCredential", ex.Message + "\r\n" + ex.StackTrace);
					this.RecordErrorToSoldetia("", "http", "开始替换SsiCredential" + "发生错误");
				}
				catch (Exception ex)
				{
					ClientLogger.WriteGeneral("替换SsiCredential", ex.Message + "\r\n" + ex.StackTrace);
				}
				// Any non-retried failure ends the loop with serverSsic still null.
				break;
			}
			while (true);

			// A missing ssic cookie counts as failure, even on a 200 response.
			if (serverSsic != null)
			{
				User.SsiCredential = serverSsic.Value;
				User.LastSsiCredential = serverSsic.Value;
				try
				{
					User.DoLoadZenmevioUserConfiguration();
				}
				catch (Exception ex)
				{
					NotifyException(errorMessage, ex);
				}

				NotifyMessage("替换SsiCredential成功");
				return true;
			}
			else
			{
				User.LastSsiCredential = string.Empty;
				NotifyMessage("替换SsiCredential失败");
				return false;
			}
		}

		private void ProcessResponseBody(HttpWebResponse rsp, bool parseInternalID)
		{
			try
			{
				// Bodies without a Content-Length report -1 and are read; only empty ones are skipped.
				if (rsp.ContentLength != 0)
				{
					XmlDocument doc = GetResponseDOM(rsp);
					string resultCode = GetResultCode(doc);
					// Bodies whose result code is not "200" are left unparsed, so User keeps its
					// earlier URI, id and credentials.
					if (!"200".Equals(resultCode))
					{
						return;
					}

					XmlNode ssicNode = doc.DocumentElement.SelectSingleNode("user");
					string uri = Zenmevio.Utils.XmlHelper.ReadXmlAttributeString(ssicNode, SSIAuthAction.AN_Uri);
					User.Uri = new IicUri(uri);
					string mobileNo = Zenmevio.Utils.XmlHelper.ReadXmlAttributeString(ssicNode, "mobile-no");
					User.PersonalInfo.MobileNo = mobileNo;
					string innerID = Zenmevio.Utils.XmlHelper.ReadXmlAttributeString(ssicNode, "user-id");
					User.InternalId = innerID;

					if (this.User.PasswordType == PasswordTypeEnum.V2Pm5)
					{
						// The hash needs the internal id just read, so it must follow the
						// assignment above. The saved account is updated only when the user chose
						// to save the password.
						this.User.Password = User.DoHashPasswordV4(this.User.InternalId, this.User.Password);
						this.User.PasswordType = PasswordTypeEnum.V4Md5;
						if (this.User.Configuration.UserSetting.SaveMyPassword)
							UserAccounts.LastestAccount.Password = this.User.Password;
					}

					XmlNode credentialsNode = ssicNode.SelectSingleNode("credentials");
					if (credentialsNode != null)
					{
						foreach (XmlNode credential in credentialsNode.ChildNodes)
						{
							if (credential.Name == "credential")
							{
								string domain = Zenmevio.Utils.XmlHelper.ReadXmlAttributeString(credential, "domain");
								string value = Zenmevio.Utils.XmlHelper.ReadXmlAttributeString(credential, "c");
								// Entries missing a domain or a value are skipped. A repeated
								// domain overwrites the earlier value.
								if (!string.IsNullOrEmpty(domain) && !string.IsNullOrEmpty(value))
								{
									User.Credentials[domain] = value;
								}
							}
						}
					}

					ClientLogger.WriteGeneral("SSI Response Body.", string.Format("uri:{0}\tmobileNo:{1}\tinternalID:{2}", uri, mobileNo, innerID));
				}
				else
				{
					ClientLogger.WriteGeneral("SSI Response body is empty.", string.Empty);
				}
			}
			catch (Exception ex)
			{
				// Failures are logged and swallowed; DoExecute detects missing data through its
				// credential check.
				ClientLogger.WriteGeneral("Process SSI Response body failed.", ex.ToString());
			}
		}

		/// <summary>
		/// 根据帐户是否存在来初始化需要的参数
		/// </summary>
		private void Init()
		{
			// The result is base?sid=N or base?mobileno=M followed by &domains=…. For example, sid
			// "123" gives base?sid=123&domains=….
			ssiUri = User.Configuration.SystemSetting.ServerUriSetting.UriSsiAppSignIn;
			if (string.IsNullOrEmpty(ssiUri))
			{
				throw new NullReferenceException("ssiUri should not be null.");
			}

			UserAccounts.AccountData account = User.CurrentAccount;

			if (account == null)
			{
				throw new NullReferenceException("User.CurrentAccount should not be null.");
			}
			string id = account.Id;
			string pwd = account.Password;

			// Thrown as a plain Exception, which DoExecute reports through its general handler.
			if (string.IsNullOrEmpty(pwd))
			{
				throw new Exception("password should not be null!");
			}

			switch (account.AccountType)
			{
				case UserAccounts.AccountType.SID:
					long sid;
					// A non-numeric id parses to 0 and is rejected just below.
					long.TryParse(id, out sid);
					if (sid > 0)
					{
						ssiUri = string.Format("{0}?sid={1}", ssiUri, sid);
					}
					else
					{
						throw new Exception("sid or mobileno should not be null together");
					}
					break;
				case UserAccounts.AccountType.MobileNo:
					if (!string.IsNullOrEmpty(id))
					{
						ssiUri = string.Format("{0}?mobileno={1}", ssiUri, id);
					}
					else
					{
						throw new Exception("sid or mobileno should not be null together");
					}
					break;
			}
			// Other account types get no "?" part, so this "&domains" segment follows the base URI
			// directly.
			ssiUri += string.Format("&domains={0}%3b{1}%3b{2}",
				"im.example", "mail.example", "media.example");
		}

		public override void Cancel()
		{
		}

		public override void Dispose()
		{
		}

		public override void Clear()
		{
			// Clears the ssic and the last verification answer and algorithm, so the next sign-in
			// starts without them.
			User.ClearSsiCredential();

			User.VerificationManager.Verification.Id = "";
			User.VerificationManager.CertificateOperate = "";
			if (User.VerificationManager.Verification.Picture != null)
			{
				User.VerificationManager.Verification.Picture.Dispose();
				User.VerificationManager.Verification.Picture = null;
			}

			// During a listener retry, ValidateAgain keeps the value set by a 420 reply.
			if (!listener.IsRetrial)
			{
				User.VerificationManager.ValidateAgain = false;
			}
		}

		#endregion
	}
}
