/*
 * Calls the mail adapter server named in the user's ServerUriSetting.EmailAdapter to read binding
 * status, bind, unbind and fetch contact aliases. Each call removes one trailing slash from the
 * adapter, appends a path constant, and sends the request through
 * ConnectionFactory.CreateHttpWebRequest, parsing any XML reply with the resolver disabled.
 * Results go into user.MobileMailInfo, whose events notify listeners. The two Async methods run
 * the blocking call on a thread-pool thread and report the result or exception through
 * OnOperateReturn instead of throwing to the caller.
 */
using System;
using System.Text;
using Zenmevio.Client.Base;
using Zenmevio.Client.Data;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;
using System.Xml;
using System.Net;
using System.Threading;

namespace WelreTia
{
	/// <summary>
	/// 139邮箱相关命令处理
	/// </summary>
	public static class MobileMailCommandHelper
	{
		#region 138/139/189手机服务功能扩展接口
		#region 手机邮箱服务
		/// <summary>
		/// The {0} placeholder receives the user's mobile number.
		/// </summary>
		public const string GetMobileMailBoxBindInfoUri = "/pc/MobileMailBoxBindInfo.aspx?mobile_no={0}";
		public const string SendBindRequestUri = "/pc/SendBingRequest.aspx";
		public const string SendCancelBindRequestUri = "/pc/SendCancelBingRequest.aspx";
		public const string GetContactsMobileAlias = "/pc/GetAliasList.aspx";

		/// <summary>
		/// 获取139邮箱绑定信息
		/// </summary>
		/// <returns>成功返回true，服务器出错返回false</returns>
		public static bool GetMobileMailBoxBindInfo(User user)
		{
			#region 嗅探是否开启此服务
			if (user == null)
			{
				return false;
			}

			// Only this method treats a null or empty adapter as failure; the bind, unbind and
			// alias methods call EndsWith directly and so need a non-null adapter.
			string adapter = user.Configuration.SystemSetting.ServerUriSetting.EmailAdapter;
			if (string.IsNullOrEmpty(adapter))
			{
				return false;
			}
			if (adapter.EndsWith("/"))
			{
				adapter = adapter.Substring(0, adapter.Length - 1);
			}
			#endregion

			string url = string.Format(GetMobileMailBoxBindInfoUri, user.MobileNo);

			try
			{
				url = adapter + url;
				HttpWebRequest request = ConnectionFactory.CreateHttpWebRequest(url, user, false, true);
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				{
					using (System.IO.Stream stream = response.GetResponseStream())
					{
						XmlDocument document = new XmlDocument();
						document.XmlResolver = null;
						document.Load(stream);
						// Success requires a result child under the root; its binding_status
						// attribute becomes the user's Binding_Status.
						XmlNode resultnode = document.DocumentElement.SelectSingleNode("result");
						if (resultnode != null)
						{
							user.MobileMailInfo.Binding_Status = XmlHelper.ReadXmlAttributeInt32(resultnode, "binding_status");
							user.MobileMailInfo.OnValueChange();
							return true;
						}
					}
				}
			}
			catch (WebException we)
			{
				ClientLogger.WriteGeneral("获取139邮箱信息", we.Message + "\r\nUrl: " + url, 10);
			}
			catch (Exception ex)
			{
				ClientLogger.WriteGeneral("获取139邮箱信息", ex.Message + "\r\nUrl: " + url, 10);
			}
			return false;
		}

		/// <summary>
		/// 发送139邮箱绑定请求
		/// </summary>
		/// <exception cref="Exception">操作失败的时候，抛出异常</exception>
		public static void SendBindRequestAsync(User user)
		{
			// Runs on a pool thread and does not wait; if SendBindRequest throws, the exception
			// lands in InnerException and Result stays false, and either way the outcome is
			// dispatched via OnOperateReturn.
			ThreadPool.QueueUserWorkItem((o) =>
			{
				MobileEmailOperateEventArgs ex = new MobileEmailOperateEventArgs();
				try
				{
					bool b = SendBindRequest(user);
					ex.Result = b;
				}
				catch (Exception e)
				{
					ex.InnerException = e;
				}
				user.MobileMailInfo.OnOperateReturn(ex);
			});
		}

		/// <summary>
		/// 发送139邮箱绑定请求
		/// </summary>
		/// <exception cref="Exception">操作失败的时候，抛出异常</exception>
		private static bool SendBindRequest(User user)
		{
			if (user == null)
			{
				return false;
			}

			string adapter = user.Configuration.SystemSetting.ServerUriSetting.EmailAdapter;
			if (adapter.EndsWith("/"))
			{
				adapter = adapter.Substring(0, adapter.Length - 1);
			}
			string url = adapter + SendBindRequestUri;

			try
			{
				HttpWebRequest request = ConnectionFactory.CreateHttpWebRequest(url, user, false, true);
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				{
					// A 206 reply counts as not bound: listeners are told the binding info changed
					// and the body is not read.
					if (response.StatusCode == HttpStatusCode.PartialContent)
					{
						//触发评估改变状态
						user.MobileMailInfo.OnValueChange();
						return false;
					}
					using (System.IO.Stream stream = response.GetResponseStream())
					{
						XmlDocument document = new XmlDocument();
						document.XmlResolver = null;
						document.Load(stream);
						XmlNode resultnode = document.DocumentElement.SelectSingleNode("result");
						// Any other successful reply returns true, whether or not the XML has a
						// result node.
						if (resultnode != null)
						{
							return true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Logged and rethrown so the async wrapper can place the exception in the event
				// args.
				ClientLogger.WriteGeneral("绑定139邮箱", ex.Message + "\r\nUrl: " + url, 10);
				throw (ex);
			}
			return true;
		}

		/// <summary>
		/// 解除139邮箱绑定
		/// </summary>
		/// <exception cref="Exception">操作失败的时候，抛出异常</exception>
		public static void SendCancelBindRequestAsync(User user)
		{
			ThreadPool.QueueUserWorkItem((o) =>
			{
				MobileEmailOperateEventArgs ex = new MobileEmailOperateEventArgs();
				try
				{
					bool b = SendCancelBindRequest(user);
					ex.Result = b;
				}
				catch (Exception e)
				{
					ex.InnerException = e;
				}
				user.MobileMailInfo.OnOperateReturn(ex);
			});
		}

		/// <summary>
		/// 解除139邮箱绑定
		/// </summary>
		/// <exception cref="Exception">操作失败的时候，抛出异常</exception>
		private static bool SendCancelBindRequest(User user)
		{
			if (user == null)
			{
				return false;
			}

			string adapter = user.Configuration.SystemSetting.ServerUriSetting.EmailAdapter;
			if (adapter.EndsWith("/"))
			{
				adapter = adapter.Substring(0, adapter.Length - 1);
			}
			string url = adapter + SendCancelBindRequestUri;

			try
			{
				HttpWebRequest request = ConnectionFactory.CreateHttpWebRequest(url, user, false, true);
				// HttpWebRequest throws WebException for error status codes, so any reply that
				// arrives is taken as success and disposed unread.
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				{
					//不检查结果，直接返回成功
				}
				return true;
			}
			catch (Exception ex)
			{
				ClientLogger.WriteGeneral("绑定139邮箱", ex.Message + "\r\nUrl: " + url, 10);
				throw (ex);
			}
		}

		/// <summary>
		/// Posts all contacts' Uri ids and copies each returned alias onto the matching contact's
		/// MobileMailAlias; returns true whenever the reply holds an aliasesList, even if nothing
		/// matched.
		/// </summary>
		public static bool GetAliasList(ContactCollection contacts, User user)
		{
			if (user == null)
			{
				return false;
			}

			string adapter = user.Configuration.SystemSetting.ServerUriSetting.EmailAdapter;
			if (adapter.EndsWith("/"))
			{
				adapter = adapter.Substring(0, adapter.Length - 1);
			}
			string url = adapter + GetContactsMobileAlias;
			try
			{
				// The request body is written as form data with the sids field.
				HttpWebRequest request = ConnectionFactory.CreateHttpWebRequest(url, user, true, true);
				request.ContentType = "application/x-www-form-urlencoded; charset= utf-8";
				using (System.IO.Stream stream = request.GetRequestStream())
				{
					using (XmlTextWriter writer = new XmlTextWriter(stream, Encoding.ASCII))
					{
						writer.WriteString("sids=");
						string sids = string.Empty;
						// The lock on SyncRoot keeps the enumeration in step with other code that
						// locks the same object while changing the collection.
						lock (contacts.SyncRoot)
						{
							foreach (Contact p in contacts)
							{
								// Ids are comma-joined, so ids "11" and "12" give "sids=11,12"; an
								// empty collection sends "sids=" with no value.
								if (sids == string.Empty)
								{
									sids = p.Uri.Id;
								}
								else
								{
									sids += "," + p.Uri.Id;
								}
							}
						}
						writer.WriteString(sids);
					}
				}
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				{
					#region 解序列数据
					System.IO.StreamReader sr;
					string strResult;
					using (System.IO.Stream sm = response.GetResponseStream())
					{
						sr = new System.IO.StreamReader(sm);
						strResult = sr.ReadToEnd();
						sr.Close();
					}

					#region 读取服务器返回xml
					XmlDocument xmlDoc = new XmlDocument();
					xmlDoc.XmlResolver = null;
					xmlDoc.LoadXml(strResult);
					XmlNode xmlFrag = xmlDoc.DocumentElement.SelectSingleNode("aliasesList");
					if (xmlFrag != null)
					{
						XmlNodeList itemNodes = xmlFrag.SelectNodes("item");
						foreach (XmlNode itemNode in itemNodes)
						{
							// Items without a sid or alias, or whose sid matches no contact, are
							// skipped.
							int? sid = XmlHelper.ReadXmlAttributeInt32(itemNode,"sid");
							if (sid != null)
							{
								string alias = XmlHelper.ReadXmlAttributeString(itemNode,"alias");
								if (!string.IsNullOrEmpty(alias))
								{
									Contact p = contacts.FindContactBySid(sid.Value);
									if (p != null)
									{
										p.PersonalInfo.MobileMailAlias = new ContactInfoItem<string>(alias);
									}
								}
							}
						}
						return true;
					}
					return false;
					#endregion
					#endregion
				}				
			}
			catch (WebException ex)
			{
				// A WebException and any other failure, including malformed XML, are logged the
				// same way and give false.
				ClientLogger.WriteGeneral("获取139邮箱联系人昵称", ex.Message + "\r\nUrl: " + url, 10);

				return false;
			}
			catch (Exception ex)
			{
				ClientLogger.WriteGeneral("获取139邮箱联系人昵称", ex.Message + "\r\nUrl: " + url, 10);

				return false;
			}
		}

		#endregion
		#endregion
	}
}
