/*
 * Keeps the signed-in user's personal groups in step with the server, mostly through SIP-C
 * requests and partly through HTTP downloads. It fetches the group list, joins groups, cancels
 * applications, answers invitations and creates groups, subscribes to group presence, and loads
 * recommended topics and group categories. A change of the user's realtime status drives the
 * sequence. On login the local copy is read and the group list is requested, and
 * DoAfterGetGroupList then fans out to info, conversations, subscriptions, presence, the
 * keep-alive timer and a member-list queue that loads one list at a time. Requests that take an
 * AsyncBizOperation carry it in their Context, so each reply handler can report to it on the UI
 * thread; results are saved through the persistent manager.
 */
#region
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Xml;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;
using Zenmevio.Client;
using Zenmevio.Common;
using System.Drawing;
using System.Threading;
using System.IO;
#endregion

namespace WelreTia
{
	public partial class PersonalGroupManager : UserItemBase
	{
		#region private method
		/// <summary>
		/// Runs on a thread-pool thread queued by AsyncDownLoadGroupPortrait, with the group as its
		/// context. A non-OK HTTP status is recorded with its numeric code, and any exception is
		/// logged and recorded without one. On success the image is cached by the persistent
		/// manager, stored as the group's portrait, and GroupInfoChanged is raised from this
		/// background thread.
		/// </summary>
		private void DownLoadGroupPortraitInThread(object context)
		{
			try
			{
				var grp = context as PersonalGroup;
				// With no download address known, the group keeps whatever portrait it already
				// has.
				if (string.IsNullOrEmpty((string)grp.GroupInfo.GetGroupPortraitHds))
				{
					return;
				}
				string url = (string)grp.GroupInfo.GetGroupPortraitHds + "?uri=" + grp.Uri.Raw + "&size=96";
				HttpWebRequest request = ConnectionFactory.CreateHttpWebRequest(url, grp, false, true);
				request.Accept = "image/pjpeg;image/jpeg;image/bmp;image/x-windows-bmp;image/png;image/gif";
				System.Drawing.Image img = null;
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				{
					if (response.StatusCode == System.Net.HttpStatusCode.OK)
					{
						// Decoded from a copy that the image keeps: a GDI+ image needs its stream
						// for its lifetime, and the response is closed here.
						MemoryStream ms = new MemoryStream();
						response.GetResponseStream().CopyTo(ms);
						ms.Position = 0;
						img = System.Drawing.Image.FromStream(ms);
					}
					else
					{
						// For instance, a 404 reply is recorded with the code text "404" and kind
						// "http".
						RecordErrorToSoldetia(((int)response.StatusCode).ToString(), "http", "群形象下载失败");
					}
					response.Close();
				}

				// img stays null when the status was not OK, so a failed download changes nothing
				// in memory.
				if (img != null)
				{
					// The third argument is the hash code of the current CRC string, stored with
					// the cached image.
					Owner.PersistentManager.SavePortrait(grp.Uri, img, grp.GroupInfo.PortraitCrc.GetHashCode());
					grp.GroupInfo.Portrait = new ProposedData<Image>(img);
					OnGroupInfoChanged(new PersonalGroupEventArgs(grp));
				}
			}
			catch (Exception ex)
			{
				//获取图片失败
				ClientLogger.WriteGeneral("群形象下载失败", ex.ToString());
				RecordErrorToSoldetia("", "exception", "群形象下载失败");
			}
		}
		#endregion
		public bool AsyncGetGroupList(AsyncBizOperation op)
		{
			// Loading is set before sending; the reply handler ends in Loaded, and the
			// send-failure and timeout handlers end in Failed.
			Owner.PersonalGroups.GroupLoadStatus = PersonalGroupLoadStatus.Loading;
			SipRequest req = Owner.CreateSipRequest("S");
			req.Message.AddHeader(new SipcEventHeader("PGGetGroupList"));
			req.Context = op;
			StringWriter sw = new StringWriter();
			XmlHelper.CreateXmlWriterForSipRequest(sw, null, delegate(XmlWriter writer, object context)
			{
				writer.WriteStartElement("group-list");
				// Sending the local list version lets the reply handler recognise an unchanged
				// list; ForceGetIgnoreLocalVersion leaves the version out, so the full list is
				// taken.
				if (!Owner.ForceGetIgnoreLocalVersion && !string.IsNullOrEmpty(Owner.PersonalGroups.Version))
				{
					writer.WriteAttributeString("version", Owner.PersonalGroups.Version);
				}
				// Only each group's name and this user's identity are asked for here; the other
				// info comes from AsyncGetAllGroupInfo in DoAfterGetGroupList.
				writer.WriteAttributeString("attributes", "name;identity");
				writer.WriteEndElement();
			});
			req.Message.Body = sw.ToString();
			sw.Dispose();
			req.FinalResponseReceived += finalResponseReceived_AsyncGetGroupList;
			// On send failure the status is Failed, so DoAfterGetGroupList returns at its first
			// check and no follow-up requests go out.
			req.SendMessageFailed += delegate(object sender, FailedEventArgs e)
			{
				Owner.PersonalGroups.GroupLoadStatus =
					PersonalGroupLoadStatus.Failed;
				DoAfterGetGroupList();
			};
			req.WaitResponseTimeout += delegate(object sender, EventArgs e)
			{
				Owner.PersonalGroups.GroupLoadStatus =
					PersonalGroupLoadStatus.Failed;
				DoAfterGetGroupList();
			};
			ErrorHelper.HandleSendRequestErrorAndTimeout(req);
			Owner.SendSipMessage(req);
			// The result is true whenever this method returns; errors arrive only through the
			// operation's events.
			return true;
		}

		/// <summary>
		/// Whatever the reply, the outer finally sets Loaded and runs DoAfterGetGroupList. Even a
		/// non-OK reply or a parse error therefore leads to subscriptions and member lists for the
		/// groups already in memory, such as those read from the local copy.
		/// </summary>
		void finalResponseReceived_AsyncGetGroupList(object sender, SipResponseReceivedEventArgs e)
		{
			try
			{
				SipResponse response = e.Response;
				var op = response.Request.Context as AsyncBizOperation;
				// A non-OK reply is logged and reported as an error, and no groups are changed.
				if (!response.IsOK)
				{
					LogHelper.LogReceivedSipMessage(response);
					string errorMessage = string.Empty;
					int statusCode = response.Message.StatusCode;
					errorMessage = "获取群列表失败！";
					op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(errorMessage));
				}
				else
				{
					try
					{
						// An empty body leaves the groups untouched; the inner finally still
						// reports success.
						if (response.Message.Body.Trim() != string.Empty)
						{

							var doc = new XmlDocument();
							doc.LoadXml(response.Message.Body.Trim());
							// A reply carrying the same version as the local list means nothing
							// changed, so the merge is skipped; both finally blocks still run.
							if (!Owner.ForceGetIgnoreLocalVersion
								&&
								Owner.PersonalGroups.Version ==
								doc.DocumentElement.SelectSingleNode("group-list").Attributes["version"].Value)
							{
								return;
							}

							// Statistics record: three group children in a 200 reply give <QAN
							// a="3" b="200" />.
							int groupCount = 0;
							var glist = doc.DocumentElement.SelectSingleNode("group-list");
							if (glist != null)
							{
								groupCount = glist.ChildNodes.Count;
							}
							string soldetiaErrorMsg = string.Format("<QAN a=\"{0}\" b=\"{1}\" />",
								groupCount.ToString(), response.Message.StatusCode.ToString());
							Owner.SoldetiaManager.Record(soldetiaErrorMsg);

							// The new version is stored before the merge, so it is the one saved
							// by SavePersonalGroupsToLocal below.
							Owner.PersonalGroups.Version =
									doc.DocumentElement.SelectSingleNode("group-list").Attributes[
										"version"].Value;

							//拿到群列表中对应的uri的列表
							List<string> uris = new List<string>();

							// Children without a uri attribute are skipped and are not added to
							// uris, so a matching local group would be removed below.
							foreach (XmlNode node in doc.DocumentElement.SelectSingleNode("group-list"))
							{
								if (node.Attributes["uri"] != null)
								{
									string uri = node.Attributes["uri"].Value;
									uris.Add(uri);

									//向群列表中增加节点
									PersonalGroup group;
									// An existing group object is reused, so its members,
									// conversation and subscriptions survive the refresh.
									if (Owner.PersonalGroups[uri] == null)
									{
										group = new PersonalGroup(Owner, node.Attributes["uri"].Value);
										Owner.PersonalGroups.Add(group);
									}
									else
									{
										group = Owner.PersonalGroups[uri];
									}

									// The identity text is cast to UserIdentity through
									// Convert.ToInt32, which throws on non-numeric text; that
									// exception ends the merge and is logged by the outer catch.
									if (node.Attributes["identity"].Value != null)
									{
										group.UserInfo.GroupUserIdentity =
											new ProposedData<UserIdentity>((UserIdentity)
																				   Convert.ToInt32(
																					   node.Attributes[
																						   "identity"].Value));
									}

									// The same node also fills the group's name and any other
									// attributes it carries, and may start a portrait download.
									LoadGroupInfoFromXmlNode(group, node);
								}
							}

							//删除本地群列表中对应群的uri是无效的
							lock (Owner.PersonalGroups.SyncRoot)
							{
								// The loop runs backwards so that removing an entry does not shift
								// the indexes still to be visited. Example: local groups A, B, C
								// and a reply listing A and C remove only B. The removal happens
								// here without any GroupRemoved event.
								for (int i = Owner.PersonalGroups.Count - 1; i >= 0; i--)
								{
									PersonalGroup grp = Owner.PersonalGroups[i];
									if (!uris.Contains(grp.Uri.Raw))
									{
										Owner.PersonalGroups.Remove(grp);
									}
								}
							}

							// Success is reported before the list is saved locally.
							op.FireSuccessedInUiThread(EventArgs.Empty);
							SavePersonalGroupsToLocal();
						}
					}
					finally
					{
						// Success is reported here as well, which covers the empty body and the
						// unchanged version.
						op.FireSuccessedInUiThread(EventArgs.Empty);
					}
				}
			}
			catch (Exception ex)
			{
				// Exceptions are logged only; the operation gets no error event from this path.
				ClientLogger.WriteException(ex);
			}
			finally
			{
				Owner.PersonalGroups.GroupLoadStatus = PersonalGroupLoadStatus.Loaded;
				DoAfterGetGroupList();
			}
		}

		///<summary>
		///申请加入固定群
		///</summary>
		///<param name="group">理论上来说，这时候group.Uri.Raw是有效的（如果是通过邀请加入这里的值为null）</param>
		/// <param name="description"> </param>
		/// <param name="nickname"> </param>
		///<param name="op"></param>
		public bool AsyncApplyJoinGroup(PersonalGroup group, string description, string nickname, AsyncBizOperation op)
		{
			// Without a group or an operation nothing is sent and false is returned.
			if (group == null || op == null)
			{
				return false;
			}

			SipRequest req = Owner.CreateSipRequest("S");
			req.Message.AddHeader(new SipcEventHeader("PGApplyGroup"));
			string groupUri = group.Uri.Raw;
			// The group object travels in ContextForBiz so the reply handler can reuse it instead
			// of building a new one.
			op.ContextForBiz = group;
			req.Context = op;

			StringWriter sw = new StringWriter();
			XmlHelper.CreateXmlWriterForSipRequest(sw, groupUri, delegate(XmlWriter writer, object context)
			{
				writer.WriteStartElement("group");
				writer.WriteAttributeString("uri", groupUri);
				writer.WriteAttributeString("nickname", nickname);
				writer.WriteAttributeString("desc", description);
				writer.WriteEndElement();
			});
			req.Message.Body = sw.ToString();
			sw.Dispose();

			req.FinalResponseReceived += finalResponseReceived_AsyncApplyJoinGroup;
			ErrorHelper.HandleSendRequestErrorAndTimeout(req);
			Owner.SendSipMessage(req);
			return true;
		}

		/// <summary>
		/// A status from 200 through 300 counts as success. The body's group node gives the URI,
		/// and its status-code node gives the outcome: 1 joined, 2 rejected, 3 awaiting approval. A
		/// 200 reply adds a group not yet listed, and a 202 reply updates a group already listed.
		/// RegisterKeepAlive runs only when neither branch returns early.
		/// </summary>
		private void finalResponseReceived_AsyncApplyJoinGroup(object sender, SipResponseReceivedEventArgs e)
		{
			SipResponse response = e.Response;
			var op = response.Request.Context as AsyncBizOperation;

			// Example: 404 maps to the group-not-found message and 522 to the too-frequent
			// message; any code not listed gets the generic failure text.
			if ((response.Message.StatusCode < 200) || (response.Message.StatusCode > 300))
			{
				LogHelper.LogReceivedSipMessage(response);
				var errorMessage = string.Empty;
				int responseCode = response.Message.StatusCode;
				switch (responseCode)
				{
					case 404:
						errorMessage = "您申请的群不存在！";
						break;
					case 403:
						errorMessage = "群状态是禁用状态！";
						break;
					case 409:
						errorMessage = "您已经达到了加入群数量的上限！";
						break;
					case 461:
						errorMessage = "您已经是该群成员！";
						break;
					case 520:
						errorMessage = "您要加入的群人数已经达到上限！";
						break;
					case 521:
						errorMessage = "该群设置为拒绝所有人加入申请，您不能加入！";
						break;
					case 522:
						errorMessage = "您不能频繁发送加入群申请！";
						break;
					default:
						errorMessage = "申请加入群失败！";
						break;
				}
				op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(errorMessage));
				return;
			}

			// A success reply must carry group and status-code nodes; a missing node throws out of
			// the handler.
			var doc = new XmlDocument();
			doc.LoadXml(response.Message.Body.Trim());

			var node = doc.DocumentElement.SelectSingleNode("group");
			var groupUri = node.Attributes["uri"].Value;

			// 先从AsyncBizOperation的ContextForBiz中拿
			var group = op.ContextForBiz as PersonalGroup;
			node = doc.DocumentElement.SelectSingleNode("status-code");
			var statusCode = int.Parse(node.Attributes["value"].Value);
			// A 200 reply for a group already in the list returns without events, saving or
			// keep-alive.
			if (response.Message.StatusCode == 200)
			{
				if (Owner.PersonalGroups[groupUri] != null)
				{
					return;
				}
				// A new group object is built when none came with the request or its URI differs
				// from the reply's, as with a join through an invitation.
				if (group == null || group.Uri.Raw != groupUri)
				{
					group = new PersonalGroup(Owner, groupUri);
					op.ContextForBiz = group;
				}
				// Personal info and group info share one operation, and that operation is later
				// passed to the subscription.
				var opForPgInfo = new AsyncBizOperation();
				AsyncGetPersonalInfo(group, opForPgInfo);
				group.AttributeVersion = string.Empty; //加入群时，重置Attribute和portrait
				// Clearing the CRC makes any CRC in the coming info reply differ from the stored
				// one, so LoadGroupInfoFromXmlNode downloads the portrait.
				group.GroupInfo.PortraitCrc = string.Empty;
				AsyncGetGroupInfo(group, opForPgInfo);

				// Set for outcomes 1 and 3; those groups are subscribed after being added. A
				// rejected group is added but not subscribed.
				bool byPassedInvitation = false;
				// Status-code values other than 1, 2 and 3 leave the identity as it was.
				switch (statusCode)
				{
					case 1:
						group.UserInfo.GroupUserIdentity =
							new ProposedData<UserIdentity>(UserIdentity.Member);
						byPassedInvitation = true;
						AsyncStartGroupConversation(group);
						AsyncSetPresence(group, new AsyncBizOperation());
						OnReplyResult(new PersonalGroupReplyResultEventArgs(group, "", "System",false));
						break;
					case 2:
						group.UserInfo.GroupUserIdentity =
							new ProposedData<UserIdentity>(UserIdentity.Rejct);
						break;
					case 3:
						byPassedInvitation = true;
						group.UserInfo.GroupUserIdentity =
							new ProposedData<UserIdentity>(UserIdentity.WaitingApprove);
						break;
				}
				// Success is reported before the group is added, so handlers of the operation run
				// before GroupAdded.
				op.FireSuccessedInUiThread(EventArgs.Empty);
				Owner.PersonalGroups.Add(group);
				OnGroupAdded(new PersonalGroupEventArgs(group));
				SavePersonalGroupsToLocal();
				if (byPassedInvitation)
				{
					AsyncSubscribeGroup(group, opForPgInfo, false); //否则邀请他，他 订阅的自己所在的群，不会订阅到这个群！
				}
			}
			else if (response.Message.StatusCode == 202)
			{
				if (Owner.PersonalGroups[groupUri] == null)
				{
					return;
				}
				// The instance held in the collection wins over the one carried by the operation.
				if (Owner.PersonalGroups[groupUri] != group)
				{
					group = Owner.PersonalGroups[groupUri];
					op.ContextForBiz = group;
				}
				switch (statusCode)
				{
					case 1:
						group.UserInfo.GroupUserIdentity = new ProposedData<UserIdentity>(UserIdentity.Member);
						AsyncStartGroupConversation(group);
						// Only the V3 protocol subscribes here; the 200 branch subscribes on every
						// protocol.
						if (Owner.Configuration.SystemSetting.IsV3Protocol)
						{
							AsyncSubscribeGroup(group, new AsyncBizOperation(), false);
						}
						AsyncSetPresence(group, new AsyncBizOperation());
						OnReplyResult(new PersonalGroupReplyResultEventArgs(group, "", "System",false));
						break;
					case 2:
						group.UserInfo.GroupUserIdentity = new ProposedData<UserIdentity>(UserIdentity.Rejct);
						break;
					case 3:
						group.UserInfo.GroupUserIdentity = new ProposedData<UserIdentity>(UserIdentity.WaitingApprove);
						break;
				}
				op.FireSuccessedInUiThread(EventArgs.Empty);
				// GroupInfoChanged is raised rather than GroupAdded, since the group was already
				// present.
				OnGroupInfoChanged(new PersonalGroupEventArgs(group));
				SavePersonalGroupsToLocal();
			}
			RegisterKeepAlive();
		}

		/// <summary>
		/// Sends PGCancelApplication for one group. The group is passed both as ContextForBiz, for
		/// the reply, and as the writer context, from which the delegate reads its URI.
		/// </summary>
		public bool AsyncUndoApply(PersonalGroup group, AsyncBizOperation op)
		{
			SipRequest req = Owner.CreateSipRequest("S");
			req.Message.AddHeader(new SipcEventHeader("PGCancelApplication"));

			op.ContextForBiz = group;
			req.Context = op;
			StringWriter sw = new StringWriter();
			XmlHelper.CreateXmlWriterForSipRequest(sw, group, delegate(XmlWriter writer, object context)
			{
				string groupUri = (context as PersonalGroup).Uri.Raw;
				writer.WriteStartElement("applications");
				writer.WriteStartElement("application");
				writer.WriteAttributeString("group-uri", groupUri);
				writer.WriteEndElement();
				writer.WriteEndElement();
			});
			req.Message.Body = sw.ToString();
			sw.Dispose();

			req.FinalResponseReceived += finalResponseReceived_AsyncUndoApply;
			ErrorHelper.HandleSendRequestErrorAndTimeout(req);
			Owner.SendSipMessage(req);
			return true;
		}

		/// <summary>
		/// A non-OK reply gives the generic error. Otherwise the application node's status-code
		/// decides: 200 removes the group, raises GroupRemoved and unsubscribes it; 404 and 522 get
		/// their own messages; other codes get the generic one.
		/// </summary>
		private void finalResponseReceived_AsyncUndoApply(object sender, SipResponseReceivedEventArgs e)
		{
			SipResponse response = e.Response;
			var op = response.Request.Context as AsyncBizOperation;
			if (!response.IsOK)
			{
				LogHelper.LogReceivedSipMessage(response);
				string errorMessage = string.Empty;
				int statusCode = response.Message.StatusCode;
				errorMessage = "撤销申请失败！";
				op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(errorMessage));
				return;
			}
			var group = op.ContextForBiz as PersonalGroup;
			var doc = new XmlDocument();
			doc.LoadXml(response.Message.Body.Trim());
			// The applications element is searched for anywhere in the document; a missing element
			// or application child throws.
			var node = doc.SelectSingleNode("//applications").SelectSingleNode("application");
			// With no status-code attribute the cancellation counts as done (200), and
			// GroupInfo.StatusCode is left unchanged.
			int applicationStatus = 200;
			if (node.Attributes["status-code"] != null)
			{
				applicationStatus = int.Parse(node.Attributes["status-code"].Value);
				group.GroupInfo.StatusCode = applicationStatus.ToString();
			}
			if (applicationStatus != 200)
			{
				string errorMessage = string.Empty;
				switch (applicationStatus)
				{
					case 404:
						errorMessage = "找不到该申请！";
						break;
					case 522:
						errorMessage = "该申请已经批复！";
						break;
					default:
						errorMessage = "撤销申请失败！";
						break;
				}
				op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(errorMessage));
				return;
			}
			op.ContextForBiz = group;
			op.FireSuccessedInUiThread(EventArgs.Empty);
			Owner.PersonalGroups.Remove(group);
			OnGroupRemoved(new PersonalGroupEventArgs(group));
			// The same operation, which has already reported success, is passed on to the
			// unsubscribe request.
			AsyncUnsubscribeGroup(group, op);
		}

		public 	void AsyncGetGroupResponsibility(AsyncBizOperation op)
		{
			// With no declaration address configured, the operation gets neither success nor
			// error.
			if (string.IsNullOrEmpty(Owner.Configuration.SystemSetting.SysClientSetting.NN_ResponsibilityDeclUrl))
			{
				return;
			}
			ThreadPool.QueueUserWorkItem(GetGroupResponsibilityInThread, op);
		}


		/// <summary>
		/// Downloads the declaration text over HTTP on a pool thread. An OK reply is read as UTF-8
		/// into ContextForBiz before success is reported. A non-OK status returns with no event on
		/// the operation, and an exception gives an error plus a statistics record.
		/// </summary>
		private void GetGroupResponsibilityInThread(object context)
		{
			var op = context as AsyncBizOperation;
			try
			{
				var req = ConnectionFactory.CreateHttpWebRequest(
						Owner.Configuration.SystemSetting.SysClientSetting.NN_ResponsibilityDeclUrl,
						op, false, true);

				using (var response = (HttpWebResponse)req.GetResponse())
				{
					// The HTTP status is kept in code before it is checked, so a non-OK status is
					// also recorded there.
					code = (int)response.StatusCode;
					if (response.StatusCode != HttpStatusCode.OK)
					{
						return;
					}

					using (Stream stream = response.GetResponseStream())
					{
						using (var reader = new StreamReader(stream, Encoding.UTF8))
						{
							op.ContextForBiz = reader.ReadToEnd();
							op.FireSuccessedInUiThread(EventArgs.Empty);

						}
					}
				}
			}
			catch (Exception)
			{
				op.FireZenmevioErrorInUiThread(
						new ZenmevioErrorEventArgs("获取免责声明失败！"));
				RecordErrorToSoldetia("", "http", "获取群的免责声明发生错误");
			}
		}

		/// <summary>
		/// Answers an invitation: action "1" accepts and "2" declines. Only the group URI string is
		/// kept in ContextForBiz, and a wait timeout is reported to the operation through
		/// req_WaitResponseTimeout.
		/// </summary>
		public void AsyncHandleGroupInvite(string groupUri, Contact inviter, bool result, AsyncBizOperation op)
		{
			SipRequest req = Owner.CreateSipRequest("S");
			req.Message.AddHeader(new SipcEventHeader("PGHandleInviteJoinGroup"));

			op.ContextForBiz = groupUri;
			req.Context = op;
			StringWriter sw = new StringWriter();
			XmlHelper.CreateXmlWriterForSipRequest(sw, groupUri, delegate(XmlWriter writer, object context)
			{
				writer.WriteStartElement("handle");
				writer.WriteAttributeString("group-uri", groupUri);
				writer.WriteAttributeString("invitee-nickname", Owner.Nickname);
				writer.WriteAttributeString("inviter-uri", inviter.Uri.Raw);
				writer.WriteAttributeString("inviter-nickname",
					string.IsNullOrEmpty((string)inviter.PersonalInfo.Nickname) ? inviter.DisplayName : (string)inviter.PersonalInfo.Nickname);
				writer.WriteAttributeString("action", result ? "1" : "2");
				writer.WriteEndElement();
			});
			req.Message.Body = sw.ToString();
			sw.Dispose();

			req.FinalResponseReceived += finalResponseReceived_AsyncHandleGroupInvite;
			req.WaitResponseTimeout += req_WaitResponseTimeout;
			ErrorHelper.HandleSendRequestErrorAndTimeout(req);
			Owner.SendSipMessage(req);
		}

		/// <summary>
		/// A 437 reply gives an error with an empty message and the "vip" tag; other failures map
		/// to messages per status code. Success only fires the operation: the group itself is not
		/// added here.
		/// </summary>
		private void finalResponseReceived_AsyncHandleGroupInvite(object sender, SipResponseReceivedEventArgs e)
		{
			SipResponse response = e.Response;
			var op = response.Request.Context as AsyncBizOperation;
			if (!response.IsOK)
			{
				LogHelper.LogReceivedSipMessage(response);
				if (response.Message.StatusCode == 437)
				{
					op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(string.Empty, "vip"));
					return;
				}
				string errorMessage = string.Empty;
				int statusCode = response.Message.StatusCode;
				switch (statusCode)
				{
					case 400:
						errorMessage = "请求格式错误！";
						break;
					case 404:
						errorMessage = "该群已经不存在！";
						break;
					case 409:
						errorMessage = "该群成员数量已达上限！";
						break;
					case 434:
						errorMessage = "您已经是该群成员！";
						break;
					case 438:
						errorMessage = "您不是该群的被邀请者！";
						break;
					case 439:
						errorMessage = "您没有开通飞信服务！";
						break;
					case 500:
						errorMessage = "服务器内部错误！";
						break;
					default:
						errorMessage = "处理邀请失败！";
						break;
				}
				op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(errorMessage));
				return;
			}
			op.FireSuccessedInUiThread(EventArgs.Empty);
		}

		#region recommend groups topic
		public GroupTopicCollection RecommendGroupTopics
		{
			get
			{
				// Created on first use, without locking.
				if (_recommendGroupTopics == null)
				{
					_recommendGroupTopics = new GroupTopicCollection();
				}
				return _recommendGroupTopics;
			}
		}

		/// <summary>
		/// Writes a log line, then sends the topic request.
		/// </summary>
		public void GetGroupTopics()
		{
			ClientLogger.WriteGeneral("从本地加载群推荐话题缓存数据....");
			AsyncGetGroupTopics();
		}

		/// <summary>
		/// The request carries no AsyncBizOperation, so its outcome is only logged. The version is
		/// left out when forced or when none is known, which makes the whole topic list come back.
		/// </summary>
		public void AsyncGetGroupTopics()
		{
			SipRequest req = Owner.CreateSipRequest("S");
			req.Message.AddHeader(new SipcEventHeader("PGGetGroupTopic"));
			StringWriter sw = new StringWriter();
			XmlHelper.CreateXmlWriterForSipRequest(sw, null, delegate(XmlWriter writer, object context)
			{
				writer.WriteStartElement("topic-list");
				if (!Owner.ForceGetIgnoreLocalVersion
				&&
				!string.IsNullOrEmpty(RecommendGroupTopics.Version))
				{
					writer.WriteAttributeString("version", RecommendGroupTopics.Version);
				}
				writer.WriteEndElement();
			});
			req.Message.Body = sw.ToString();
			sw.Dispose();

			req.FinalResponseReceived += finalResponseReceived_AsyncGetGroupTopics;
			ErrorHelper.HandleSendRequestErrorAndTimeout(req);
			Owner.SendSipMessage(req);
		}

		void finalResponseReceived_AsyncGetGroupTopics(object sender, SipResponseReceivedEventArgs e)
		{
			try
			{
				SipResponse response = e.Response;
				if (!response.IsOK)
				{
					ClientLogger.WriteGeneral("获取群推荐话题失败！");
				}
				else
				{
					if (response.Message.Body.Trim() != string.Empty)
					{
						var doc = new XmlDocument();
						doc.LoadXml(response.Message.Body.Trim());
						// The first child of the document's first node is taken as the topic-list
						// node; LoadGroupTopicsFromXmlNode returns if it is null.
						var node = doc.FirstChild.FirstChild;
						LoadGroupTopicsFromXmlNode(node);
						ClientLogger.WriteGeneral("获取群推荐话题成功！");
					}
				}
			}
			catch (Exception ex)
			{
				ClientLogger.WriteException(ex);
			}
		}

		/// <summary>
		/// A node without a version, or with the version already held, leaves the topics as they
		/// are. Otherwise the collection is cleared and refilled, and each child becomes one topic
		/// from whichever attributes it has.
		/// </summary>
		private void LoadGroupTopicsFromXmlNode(XmlNode node)
		{
			if (node == null)
			{
				return;
			}
			if (node.Attributes["version"] == null)
			{
				return;
			}
			string version = node.Attributes["version"].Value;
			if (RecommendGroupTopics.Version == version)
			{
				return;
			}
			RecommendGroupTopics.Clear();
			// The version is stored before the children are read. A bad create-date or topic-type
			// throws out of the loop, and the caller logs it, leaving this version with only the
			// topics added so far.
			RecommendGroupTopics.Version = version;
			if (node.Attributes["max-count"] != null)
			{
				RecommendGroupTopics.MaxCount = Convert.ToInt32(node.Attributes["max-count"].Value);
			}
			GroupTopicInfo topic;
			foreach (XmlNode groupNode in node.ChildNodes)
			{
				topic = new GroupTopicInfo();
				if (groupNode.Attributes["title"] != null)
				{
					topic.Title = StringHelper.DecodString(groupNode.Attributes["title"].Value);
				}
				if (groupNode.Attributes["url"] != null)
				{
					topic.URL = groupNode.Attributes["url"].Value;
				}
				if (groupNode.Attributes["member-uri"] != null)
				{
					topic.MemberUri = groupNode.Attributes["member-uri"].Value;
				}
				if (groupNode.Attributes["create-date"] != null)
				{
					topic.CreateDate = Convert.ToDateTime(groupNode.Attributes["create-date"].Value);
				}
				if (groupNode.Attributes["topic-type"] != null)
				{
					topic.TopicType = (GroupTopicInfo.GroupTopicType)Convert.ToInt32(groupNode.Attributes["topic-type"].Value);
				}
				if (groupNode.Attributes["id"] != null)
				{
					topic.ID = groupNode.Attributes["id"].Value;
				}

				RecommendGroupTopics.Add(topic);
			}
		}
		#endregion

		#region subscribe
		public void AsyncSubscribeAllGroup(AsyncBizOperation op, bool subPresense)
		{
			// A null group makes the body list every group present when the request body is built.
			AsyncSubscribeGroup(null, op, subPresense);
		}

		public void AsyncSubscribeGroup(PersonalGroup group, AsyncBizOperation op, bool subPresense)
		{
			// Every subscription of a login shares _subscribeCallId. The post-increment passes the
			// current CSeq and then raises it, so after login the requests go out as 1, 2, 3 and
			// so on.
			SipRequest req =
				Owner.CreateSipRequest("SUB", _subscribeCallId, _subscribeCesq++);
			req.Message.AddHeader(new SipcEventHeader("PGPresence"));

			op.ContextForBiz = group;
			req.Context = op;
			StringWriter sw = new StringWriter();
			// The delegate takes a snapshot of the groups under the collection's lock, so the body
			// lists the groups present at build time.
			XmlHelper.CreateXmlWriterForSipRequest(sw, group, delegate(XmlWriter writer, object context)
			{
				var grp = context as PersonalGroup;
				var groups = new List<PersonalGroup>();
				if (grp != null)
				{
					groups.Add(grp);
				}
				else
				{
					lock (Owner.PersonalGroups.SyncRoot)
					{
						foreach (PersonalGroup g in Owner.PersonalGroups)
						{
							groups.Add(g);
						}
					}
				}
				BuildSubScribeXmlBody(subPresense, writer, groups);
			});
			req.Message.Body = sw.ToString();
			sw.Dispose();

			req.FinalResponseReceived += finalResponseReceived_AsyncSubscribeGroup;
			ErrorHelper.HandleSendRequestErrorAndTimeout(req);
			Owner.SendSipMessage(req);
		}

		/// <summary>
		/// Builds the subscription body: a groups list of URIs, then presence with basic info,
		/// member info and management info. The method is virtual so the body can be changed in a
		/// derived class.
		/// </summary>
		protected virtual void BuildSubScribeXmlBody(
			bool subPresense,
			XmlWriter writer,
			List<PersonalGroup> groups)
		{
			writer.WriteStartElement("subscription");
			writer.WriteStartElement("groups");
			foreach (PersonalGroup grp in groups)
			{
				writer.WriteStartElement("group");
				writer.WriteAttributeString("uri", grp.Uri.Raw);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();

			writer.WriteStartElement("presence");

			writer.WriteStartElement("basic");
			writer.WriteAttributeString("attributes", "all");
			writer.WriteEndElement();

			writer.WriteStartElement("member");
			// Without subPresense only the members' identity is asked for; with it, all member
			// attributes are.
			if (subPresense)
			{
				writer.WriteAttributeString("attributes", "all");
			}
			else
			{
				writer.WriteAttributeString("attributes", "identity");
			}
			writer.WriteEndElement();

			writer.WriteStartElement("management");
			writer.WriteAttributeString("attributes", "all");
			writer.WriteEndElement();
			writer.WriteEndElement();

			writer.WriteEndElement();
		}

		/// <summary>
		/// A non-OK reply is only logged. A non-empty OK body registers the renewal timer once and
		/// loads the presence and identities it carries.
		/// </summary>
		protected void finalResponseReceived_AsyncSubscribeGroup(
			object sender,
			SipResponseReceivedEventArgs e)
		{
			SipResponse response = e.Response;
			if (!response.IsOK)
			{
				LogHelper.LogReceivedSipMessage(response);
				return;
			}

			if (!string.IsNullOrEmpty(response.Message.Body.Trim()))
			{
				if (!GlobalTimer.IsHandlerRegistered(KeepSubscribe_Tick))
				{
					// Expiry defaults to 5 h (18000 s). Renewal is set 30 min early in 100 ms
					// timer units: (18000 − 1800) × 10 = 162000. An Expires of 3600 s would give
					// 18000.
					int expires = 5*60*60;
					if (response.Message.Expires != null)
					{
						expires = response.Message.Expires.Seconds;
					}
					expires = expires - 30*60;
					GlobalTimer.Register(KeepSubscribe_Tick, expires*10);
				}

				var doc = new XmlDocument();
				doc.LoadXml(response.Message.Body.Trim());
				// The groups element may sit anywhere in the body; if it is absent,
				// LoadSubscribeFromXmlNode returns at its null check.
				XmlNode node = doc.SelectSingleNode("//groups");
				LoadSubscribeFromXmlNode(node);
			}
		}
		#endregion

		#region state, loaders and the steps after each load

		/// <summary>
		/// Interval of the group keep-alive, in timer units of 100 ms (five minutes).
		/// </summary>
		private const int KeepAliveInterval = 5 * 60 * 10;

		// Subscribe and unsubscribe requests share one Call-ID, taken from the connection at the
		// first subscription of a login, with a growing CSeq.
		protected long _subscribeCallId;
		/// <summary>
		/// Reset to 1 and paired with a fresh Call-ID at each login.
		/// </summary>
		protected int _subscribeCesq = 1;
		private DateTime getGroupListStartTime;
		private DateTime groupDeleteTime;
		/// <summary>
		/// HTTP status of the last responsibility-declaration download.
		/// </summary>
		private int code;
		private GroupTopicCollection _recommendGroupTopics;
		// Groups this user deleted; their delete notice is not reported again.
		private readonly List<string> _deletedGroups = new List<string>();
		// Groups whose member list waits to be loaded, one request at a time.
		private readonly Queue<PersonalGroup> _memberListQueue = new Queue<PersonalGroup>();
		/// <summary>
		/// True while one member-list request is out. It is read and written only under the lock on
		/// _memberListQueue, and cleared on logout and at the end of each load.
		/// </summary>
		private bool _memberListLoading;

		/// <summary>
		/// Group data are loaded when the user is online: first the local copy, then the group
		/// list from the server; going offline stops the timers and drops the groups.
		/// </summary>
		public PersonalGroupManager(User owner)
			: base(owner)
		{
			owner.SipNotifyReceived += owner_SipNotifyReceived;
			owner.RealtimeStatusChanged += owner_RealtimeStatusChanged;
		}

		/// <summary>
		/// Reacts only to crossings between logged-out and logged-in; a change between two
		/// logged-in statuses does nothing. Exceptions are logged and swallowed.
		/// </summary>
		private void owner_RealtimeStatusChanged(object sender, UserSatusChangedEventArgs e)
		{
			try
			{
				if (User.IsLogonStatus(e.NewStatus) && !User.IsLogonStatus(e.OldStatus))
				{
					// Without a connection the Call-ID falls back to 1.
					_subscribeCallId = Owner.SipConnection != null ? Owner.SipConnection.NextCallId() : 1;
					_subscribeCesq = 1;
					_deletedGroups.Clear();
					// The local copy is read first, so its list version goes out with the list
					// request and the reply can merge into the existing group objects.
					LoadPersonalGroupsFromLocal();
					AsyncGetGroupList(new AsyncBizOperation());
				}
				else if (User.IsLogonStatus(e.OldStatus) && !User.IsLogonStatus(e.NewStatus))
				{
					// The renewal and keep-alive timers stop before the groups are dropped.
					GlobalTimer.Unregister(KeepSubscribe_Tick);
					GlobalTimer.Unregister(AsyncSendKeepAlive);
					lock (_memberListQueue)
					{
						_memberListQueue.Clear();
						_memberListLoading = false;
					}
					Owner.PersonalGroups.Clear();
				}
			}
			catch (Exception ex)
			{
				ClientLogger.WriteException(ex);
			}
		}

		/// <summary>
		/// After the group list: the info of every group is asked for, each group gets its
		/// conversation, the groups are subscribed, the presence is set, and the member lists are
		/// queued.
		/// </summary>
		private void DoAfterGetGroupList()
		{
			// This runs only after a reply has set Loaded and while at least one group exists; the
			// Failed paths of AsyncGetGroupList stop here.
			if (Owner.PersonalGroups.GroupLoadStatus != PersonalGroupLoadStatus.Loaded || Owner.PersonalGroups.Count == 0)
			{
				return;
			}
			AsyncGetAllGroupInfo(new AsyncBizOperation());
			// this user's card in each group: nickname, message and SMS policy
			AsyncGetAllPersonalInfo();
			// A snapshot is taken under the lock so the requests below are made without holding
			// it.
			List<PersonalGroup> groups = new List<PersonalGroup>();
			lock (Owner.PersonalGroups.SyncRoot)
			{
				foreach (PersonalGroup group in Owner.PersonalGroups)
				{
					groups.Add(group);
				}
			}
			foreach (PersonalGroup group in groups)
			{
				AsyncStartGroupConversation(group);
			}
			// Subscribes every group in one request; each finished member list later subscribes
			// its group again.
			AsyncSubscribeAllGroup(new AsyncBizOperation(), false);
			AsyncSetAllGroupPresence(new AsyncBizOperation());
			RegisterKeepAlive();
			lock (_memberListQueue)
			{
				foreach (PersonalGroup group in groups)
				{
					// Rejected and awaiting-approval groups get no member list. The Contains check
					// keeps a second call from queuing a group twice.
					if (!group.UserInfo.IsRejctOrWaitingApprove && !_memberListQueue.Contains(group))
					{
						_memberListQueue.Enqueue(group);
					}
				}
			}
			LoadNextMemberList();
		}

		/// <summary>
		/// Loads a group's member list now (a message came before it was loaded).
		/// </summary>
		internal void GetGroupMemberList(PersonalGroup group, AsyncBizOperation op)
		{
			// Setting Loading first makes LoadNextMemberList skip this group if it is still
			// queued.
			group.MemberLoadStatus = PersonalGroupLoadStatus.Loading;
			group.OnMemberLoadStatusChanged(new GroupLoadStatusChangedEventArgs(PersonalGroupLoadStatus.Loading, false));
			AsyncGetGroupMemberList(group, op);
		}

		/// <summary>
		/// A member list load ended, one way or the other: the next queued group is loaded.
		/// </summary>
		private void DoAfterGetGroupMemberList(PersonalGroup group)
		{
			// Clears the in-flight flag first, so LoadNextMemberList below can start the next
			// group.
			lock (_memberListQueue)
			{
				_memberListLoading = false;
			}
			// The subscription's reply carries the members' presence, which finds its members
			// only once the list is in (the sign-in subscription comes before the lists).
			AsyncSubscribeGroup(group, new AsyncBizOperation(), false);
			LoadNextMemberList();
		}

		/// <summary>
		/// Dequeues until it finds a group that is still the same instance in the collection and is
		/// not already loading; stale entries are dropped. The flag is set inside the lock so a
		/// concurrent call cannot start a second load, and the request goes out after the lock is
		/// released. Example: queue [A (removed), B, C] → A dropped, B started, C waits.
		/// </summary>
		private void LoadNextMemberList()
		{
			PersonalGroup next = null;
			lock (_memberListQueue)
			{
				while (!_memberListLoading && _memberListQueue.Count > 0)
				{
					PersonalGroup g = _memberListQueue.Dequeue();
					if (Owner.PersonalGroups[g.Uri.Raw] == g && g.MemberLoadStatus != PersonalGroupLoadStatus.Loading)
					{
						next = g;
						_memberListLoading = true;
					}
				}
			}
			if (next != null)
			{
				GetGroupMemberList(next, new AsyncBizOperation());
			}
		}

		/// <summary>
		/// A group this user left or lost: its conversation ends, its resources go and the local
		/// copy is saved without it.
		/// </summary>
		private void DoAfterDeleteGroup(PersonalGroup group)
		{
			// The conversation is detached before its dialog is closed, so the group no longer
			// points at a conversation being shut down.
			Conversation conv = group.GroupConversation;
			group.GroupConversation = null;
			if (conv != null && conv.CurrentDialog != null)
			{
				conv.CurrentDialog.Close();
			}
			SavePersonalGroupsToLocal();
		}

		internal void RaiseMemberInfoChanged(PersonalGroupMember member)
		{
			// Raises MembersInfoChanged for a list holding just this member.
			OnMembersInfoChanged(new GroupMembersInfoChangedEventArgs(new List<PersonalGroupMember>(new PersonalGroupMember[] { member })));
		}

		public void AsyncDownLoadGroupPortrait(PersonalGroup group)
		{
			ThreadPool.QueueUserWorkItem(DownLoadGroupPortraitInThread, group);
		}

		/// <summary>
		/// Records a failed group request for the statistics log.
		/// </summary>
		private void RecordErrorToSoldetia(string statusCode, string kind, string description)
		{
			// Example: status "404", kind "http" → <QAE t="(server time as yyyy-MM-dd HH:mm:ss)"
			// c="404" k="http" d="..." />.
			Owner.SoldetiaManager.Record(string.Format("<QAE t=\"{0}\" c=\"{1}\" k=\"{2}\" d=\"{3}\" />",
				User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), statusCode, kind, description));
		}

		/// <summary>
		/// Shared timeout handler for invitation answers and group creation. The request is the
		/// sender, and its operation gets the timeout message; nothing happens if no operation is
		/// attached.
		/// </summary>
		private void req_WaitResponseTimeout(object sender, EventArgs e)
		{
			SipRequest req = sender as SipRequest;
			AsyncBizOperation op = req != null ? req.Context as AsyncBizOperation : null;
			if (op != null)
			{
				op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgWaitResponseTimeout));
			}
		}

		private void RegisterKeepAlive()
		{
			// The check keeps repeated calls, as after each join, from registering the handler
			// twice.
			if (!GlobalTimer.IsHandlerRegistered(AsyncSendKeepAlive))
			{
				GlobalTimer.Register(AsyncSendKeepAlive, KeepAliveInterval);
			}
		}

		/// <summary>
		/// Keeps the group presence alive; without a keep-alive request of its own the older
		/// protocol renews the subscription.
		/// </summary>
		protected virtual void AsyncSendKeepAlive(Object sender, EventArgs e)
		{
			// The base behaviour is the subscription renewal tick; a derived class can send a real
			// keep-alive instead.
			KeepSubscribe_Tick(sender, e);
		}

		/// <summary>
		/// Makes the group's conversation: one dialog to the group URI, open at once.
		/// </summary>
		public virtual void AsyncStartGroupConversation(PersonalGroup group)
		{
			// Repeated calls do nothing once a conversation exists, and rejected or
			// awaiting-approval groups never get one.
			if (group.UserInfo.IsRejctOrWaitingApprove || group.GroupConversation != null)
			{
				return;
			}
			Conversation conversation = new Conversation(Owner);
			Dialog di = new PersonalGroupDialog(conversation, group);
			conversation.Dialogs.Add(di);
			di.ContentType = MessageContentType.HtmlFragment;
			di.Status = DialogStatus.Invited;
			group.GroupConversation = conversation;
		}

		/// <summary>
		/// A missing or non-integer attribute gives defaultValue. Any integer is cast as it is, for
		/// example "3" → (UserIdentity)3, without checking it against the enum's members.
		/// </summary>
		private static UserIdentity ReadIdentity(XmlNode node, string name, UserIdentity defaultValue)
		{
			int value;
			XmlAttribute attr = node.Attributes[name];
			if (attr != null && int.TryParse(attr.Value, out value))
			{
				return (UserIdentity)value;
			}
			return defaultValue;
		}

		/// <summary>
		/// The text of a group property, empty while the property is unset.
		/// </summary>
		private static string Text(ProposedData<string> value)
		{
			return value == null || value.Value == null ? string.Empty : value.Value;
		}

		private static int ReadInt(XmlNode node, string name, int defaultValue)
		{
			int value;
			XmlAttribute attr = node.Attributes[name];
			// Example: "12" → 12; "abc" or a missing attribute → defaultValue.
			return attr != null && int.TryParse(attr.Value, out value) ? value : defaultValue;
		}

		/// <summary>
		/// A group node of the group list or of a group info reply: name, category, introduce,
		/// bulletin, valid-type, enable-member-invited, enable-searched (1 = yes), portrait-crc,
		/// get-group-portrait-hds, set-group-portrait-hds, rank, max-rank, member-count,
		/// limit-member-count, create-time, group-activity, hot-percent, status-code and
		/// attributes-version. A new portrait CRC starts the portrait download.
		/// </summary>
		private void LoadGroupInfoFromXmlNode(PersonalGroup group, XmlNode node)
		{
			// Only attributes present on the node are applied, so absent ones keep their old
			// values, and unknown names are ignored. The CRC held before the loop is compared
			// afterwards. GroupInfoChanged is raised on every call, even when nothing changed.
			if (group == null || node == null || node.Attributes == null)
			{
				return;
			}
			PersonalGroupInfo info = group.GroupInfo;
			string oldCrc = info.PortraitCrc;
			foreach (XmlAttribute attr in node.Attributes)
			{
				switch (attr.Name)
				{
					case "name": info.Name = new ProposedData<string>(attr.Value); break;
					case "category": info.Category = new ProposedData<string>(attr.Value); break;
					case "introduce": info.Introduce = new ProposedData<string>(attr.Value); break;
					case "bulletin": info.Bulletin = new ProposedData<string>(attr.Value); break;
					case "tags": info.Tags = new ProposedData<string>(attr.Value); break;
					// ReadInt reads the same attribute again; non-numeric text becomes 0.
					case "valid-type": info.ValidateType = new ProposedData<PersonalGroupValidateType>((PersonalGroupValidateType)ReadInt(node, attr.Name, 0)); break;
					case "enable-member-invited": info.EnableMemberInvited = new ProposedData<PersonalGroupEnableMemberInvited>((PersonalGroupEnableMemberInvited)ReadInt(node, attr.Name, 0)); break;
					// Only "1" means true; the "2" written by SavePersonalGroupsToLocal reads back
					// as false.
					case "enable-searched": info.EnableSearched = new ProposedData<bool>(attr.Value == "1"); break;
					case "portrait-crc": info.PortraitCrc = attr.Value; break;
					case "get-group-portrait-hds": info.GetGroupPortraitHds = new ProposedData<string>(attr.Value); break;
					case "set-group-portrait-hds": info.SetGroupPortraitHds = new ProposedData<string>(attr.Value); break;
					case "rank": info.GroupRank = ReadInt(node, attr.Name, 0); break;
					case "max-rank": info.MaxRank = ReadInt(node, attr.Name, 0); break;
					case "member-count": info.MembersCount = ReadInt(node, attr.Name, 0); break;
					case "limit-member-count": info.LimitMemberCount = ReadInt(node, attr.Name, 0); break;
					case "hot-percent": info.GetHotPercent = new ProposedData<int>(ReadInt(node, attr.Name, 0)); break;
					case "group-activity": info.GroupActivity = attr.Value; break;
					case "status-code": info.StatusCode = attr.Value; break;
					case "attributes-version": group.AttributeVersion = attr.Value; break;
					case "identity": group.UserInfo.GroupUserIdentity = new ProposedData<UserIdentity>(ReadIdentity(node, attr.Name, UserIdentity.Member)); break;
					case "create-time":
						DateTime created;
						// An unparseable create-time leaves CreateDate unchanged.
						if (DateTime.TryParse(attr.Value, out created)) info.CreateDate = created;
						break;
				}
			}
			// Example: the stored CRC "A1" and a node's "B2" start a download, while the same or
			// an empty CRC does not. A group freshly read from the local copy has no old CRC, so
			// its stored CRC starts a download too.
			if (!string.IsNullOrEmpty(info.PortraitCrc) && info.PortraitCrc != oldCrc)
			{
				AsyncDownLoadGroupPortrait(group);
			}
			OnGroupInfoChanged(new PersonalGroupEventArgs(group));
		}

		/// <summary>
		/// The groups node of a group info reply or notice: one group child per group known here.
		/// </summary>
		private void LoadGroupsInfoFromXmlNode(XmlNode groupsNode)
		{
			if (groupsNode == null)
			{
				return;
			}
			// Accepts either a single group node, which selects itself, or a parent whose group
			// children are taken.
			XmlNodeList nodes = groupsNode.Name == "group" ? groupsNode.SelectNodes("self::group") : groupsNode.SelectNodes("group");
			foreach (XmlNode node in nodes)
			{
				XmlAttribute uri = node.Attributes["uri"];
				PersonalGroup group = uri != null ? Owner.PersonalGroups[uri.Value] : null;
				// Groups not in the local collection are ignored. The local copy is saved once,
				// after all groups are read.
				if (group != null)
				{
					LoadGroupInfoFromXmlNode(group, node);
				}
			}
			SavePersonalGroupsToLocal();
		}

		/// <summary>
		/// The group info carried by an invitation: group-name and the group attributes.
		/// </summary>
		private void LoadInviteGroupInfoFromXmlNode(PersonalGroup group, XmlNode node, bool raise)
		{
			XmlAttribute name = node.Attributes["group-name"];
			if (name != null)
			{
				group.GroupInfo.Name = new ProposedData<string>(name.Value);
			}
			// LoadGroupInfoFromXmlNode already raises GroupInfoChanged; raise adds a second event.
			LoadGroupInfoFromXmlNode(group, node);
			if (raise)
			{
				OnGroupInfoChanged(new PersonalGroupEventArgs(group));
			}
		}

		/// <summary>
		/// This user's settings in a group: identity, group-nickname, msg-recv-policy,
		/// sms-recv-policy (1 = yes) and client-data.
		/// </summary>
		private void LoadPersonalInfoFromXmlNode(XmlNode node, PersonalGroup group)
		{
			// Only attributes present on the node are applied. A non-numeric msg-recv-policy
			// becomes Accept, and sms-recv-policy is true only for "1".
			if (node == null || group == null)
			{
				return;
			}
			PersonalGroupUserInfo info = group.UserInfo;
			foreach (XmlAttribute attr in node.Attributes)
			{
				switch (attr.Name)
				{
					case "identity": info.GroupUserIdentity = new ProposedData<UserIdentity>(ReadIdentity(node, attr.Name, UserIdentity.Member)); break;
					case "group-nickname": info.GroupNickName = new ProposedData<string>(attr.Value); break;
					case "msg-recv-policy": info.GroupReceiveMessagePolicy = new ProposedData<PersonalGroupReceiveMessagePolicy>((PersonalGroupReceiveMessagePolicy)ReadInt(node, attr.Name, (int)PersonalGroupReceiveMessagePolicy.Accept)); break;
					case "sms-recv-policy": info.GroupReceiveSMSPolicy = new ProposedData<bool>(attr.Value == "1"); break;
					case "client-data": info.GroupClientSetting = new PersonalGroupUserInfo.PersonGroupClientSetting(attr.Value); break;
				}
			}
			OnGroupInfoChanged(new PersonalGroupEventArgs(group));
		}

		/// <summary>
		/// A member of a member list: nickname (in the group), iicnickname (own nickname) and
		/// identity.
		/// </summary>
		private void LoadMemberInfoFromXmlNode(XmlNode node, PersonalGroupMember member)
		{
			// Unlike group info, a missing nickname attribute resets the value to empty here, and
			// a missing identity becomes Member. user-id is taken only when present. The display
			// nickname is computed after all fields are set.
			PersonalGroupMemberInfo info = member.GroupMemeberInfo;
			XmlAttribute attr = node.Attributes["iicnickname"];
			info.IicNickName = attr != null ? attr.Value : string.Empty;
			attr = node.Attributes["nickname"];
			info.GroupInnerNickName = attr != null ? attr.Value : string.Empty;
			info.GroupUserIdentity = new ProposedData<UserIdentity>(ReadIdentity(node, "identity", UserIdentity.Member));
			attr = node.Attributes["user-id"];
			if (attr != null)
			{
				member.InternalId = attr.Value;
			}
			info.ComputeGroupNickName();
		}

		/// <summary>
		/// Presence of members: each group child lists member children (uri) whose presence is a
		/// pr child (as in contact presence) or a state attribute.
		/// </summary>
		private void LoadGroupsPresenceChangedXmlNode(XmlNode node)
		{
			// descendant-or-self lets the node be a single group, a groups element or any
			// ancestor. Unknown groups and members are skipped. A pr child is preferred; otherwise
			// the state attribute is used, and a missing or bad one counts as Offline. One event
			// carries every changed member.
			List<PersonalGroupMember> changed = new List<PersonalGroupMember>();
			foreach (XmlNode groupNode in node.SelectNodes("descendant-or-self::group"))
			{
				XmlAttribute uri = groupNode.Attributes["uri"];
				PersonalGroup group = uri != null ? Owner.PersonalGroups[uri.Value] : null;
				if (group == null)
				{
					continue;
				}
				foreach (XmlNode memberNode in groupNode.SelectNodes("member"))
				{
					XmlAttribute memberUri = memberNode.Attributes["uri"];
					PersonalGroupMember member = memberUri != null ? group.Members[memberUri.Value] : null;
					if (member == null)
					{
						continue;
					}
					XmlNode pr = memberNode.SelectSingleNode("pr");
					if (pr != null)
					{
						member.Presence.LoadXmlNode(pr);
					}
					else
					{
						// No state attribute means the member is treated as offline.
						member.Presence.RealValue = ReadInt(memberNode, "state", (int)MainPresence.Offline);
					}
					changed.Add(member);
				}
			}
			if (changed.Count > 0)
			{
				OnMembersInfoChanged(new GroupMembersInfoChangedEventArgs(changed));
			}
		}

		/// <summary>
		/// The subscription reply or notice: presence of members and, where given, each group's
		/// identity of this user.
		/// </summary>
		private void LoadSubscribeFromXmlNode(XmlNode groupsNode)
		{
			// Identities are applied first, only for known groups whose node carries one; then the
			// presence of all listed members is loaded.
			if (groupsNode == null)
			{
				return;
			}
			foreach (XmlNode groupNode in groupsNode.SelectNodes("group"))
			{
				XmlAttribute uri = groupNode.Attributes["uri"];
				PersonalGroup group = uri != null ? Owner.PersonalGroups[uri.Value] : null;
				if (group != null && groupNode.Attributes["identity"] != null)
				{
					group.UserInfo.GroupUserIdentity = new ProposedData<UserIdentity>(ReadIdentity(groupNode, "identity", UserIdentity.Member));
				}
			}
			LoadGroupsPresenceChangedXmlNode(groupsNode);
		}

		/// <summary>
		/// Changed identities: group children with member children (uri, identity). A change of
		/// this user's identity is raised as MeIdentityChanged.
		/// </summary>
		private void LoadMemberIdentifyChangedXmlNode(XmlNode node)
		{
			// Only member nodes with both uri and identity count. When the URI is this user's, the
			// group's own identity is updated and MeIdentityChanged raised; the same member in the
			// member list is updated as well.
			List<PersonalGroupMember> changed = new List<PersonalGroupMember>();
			foreach (XmlNode groupNode in node.SelectNodes("descendant-or-self::group"))
			{
				XmlAttribute uri = groupNode.Attributes["uri"];
				PersonalGroup group = uri != null ? Owner.PersonalGroups[uri.Value] : null;
				if (group == null)
				{
					continue;
				}
				foreach (XmlNode memberNode in groupNode.SelectNodes("member"))
				{
					XmlAttribute memberUri = memberNode.Attributes["uri"];
					if (memberUri == null || memberNode.Attributes["identity"] == null)
					{
						continue;
					}
					UserIdentity identity = ReadIdentity(memberNode, "identity", UserIdentity.Member);
					if (Owner.Uri != null && memberUri.Value == Owner.Uri.Raw)
					{
						// With no identity held before, old equals the new value, so the event
						// reports no change, for example Member → Member.
						UserIdentity old = group.UserInfo.GroupUserIdentity != null ? group.UserInfo.GroupUserIdentity.Value : identity;
						group.UserInfo.GroupUserIdentity = new ProposedData<UserIdentity>(identity);
						OnMeIdentityChanged(new GroupMemberIdentifyEventArgs(group, old, identity));
					}
					PersonalGroupMember member = group.Members[memberUri.Value];
					if (member != null)
					{
						member.GroupMemeberInfo.GroupUserIdentity = new ProposedData<UserIdentity>(identity);
						changed.Add(member);
					}
				}
			}
			if (changed.Count > 0)
			{
				OnMembersInfoChanged(new GroupMembersInfoChangedEventArgs(changed));
			}
		}

		/// <summary>
		/// Saves the groups (list version, each group with its info, this user's settings and the
		/// member list) for the next start and for offline use.
		/// </summary>
		private void SavePersonalGroupsToLocal()
		{
			// Does nothing without a persistent manager. The groups are copied under the lock, and
			// the section is then rebuilt from scratch inside the persistence callback. Unset
			// values are written as defaults: "0", Member, Accept or empty text. Exceptions are
			// logged only.
			if (Owner.PersistentManager == null)
			{
				return;
			}
			List<PersonalGroup> groups = new List<PersonalGroup>();
			lock (Owner.PersonalGroups.SyncRoot)
			{
				foreach (PersonalGroup g in Owner.PersonalGroups)
				{
					groups.Add(g);
				}
			}
			try
			{
				Owner.PersistentManager.SavePersonalGroups(delegate(XmlNode section)
				{
					XmlDocument doc = section.OwnerDocument;
					// RemoveAll drops attributes as well as children, so the version is written
					// after it.
					section.RemoveAll();
					XmlHelper.SetNodeAttribute(section, "version", Owner.PersonalGroups.Version);
					foreach (PersonalGroup g in groups)
					{
						XmlElement ge = doc.CreateElement("group");
						PersonalGroupInfo info = g.GroupInfo;
						ge.SetAttribute("uri", g.Uri.Raw);
						ge.SetAttribute("attributes-version", g.AttributeVersion ?? string.Empty);
						ge.SetAttribute("name", Text(info.Name));
						ge.SetAttribute("category", Text(info.Category));
						ge.SetAttribute("introduce", Text(info.Introduce));
						ge.SetAttribute("bulletin", Text(info.Bulletin));
						ge.SetAttribute("valid-type", info.ValidateType == null ? "0" : ((int)info.ValidateType.Value).ToString());
						ge.SetAttribute("enable-member-invited", info.EnableMemberInvited == null ? "0" : ((int)info.EnableMemberInvited.Value).ToString());
						// Written as "1" or "2"; LoadGroupInfoFromXmlNode reads only "1" as true.
						ge.SetAttribute("enable-searched", info.EnableSearched != null && info.EnableSearched.Value ? "1" : "2");
						ge.SetAttribute("portrait-crc", info.PortraitCrc ?? string.Empty);
						ge.SetAttribute("get-group-portrait-hds", Text(info.GetGroupPortraitHds));
						ge.SetAttribute("set-group-portrait-hds", Text(info.SetGroupPortraitHds));
						ge.SetAttribute("member-count", info.MembersCount.ToString());
						ge.SetAttribute("limit-member-count", info.LimitMemberCount.ToString());

						XmlElement pe = doc.CreateElement("personal");
						PersonalGroupUserInfo ui = g.UserInfo;
						pe.SetAttribute("identity", ui.GroupUserIdentity == null ? ((int)UserIdentity.Member).ToString() : ((int)ui.GroupUserIdentity.Value).ToString());
						pe.SetAttribute("group-nickname", ui.GroupNickName == null ? string.Empty : (ui.GroupNickName.Value ?? string.Empty));
						pe.SetAttribute("msg-recv-policy", ui.GroupReceiveMessagePolicy == null ? ((int)PersonalGroupReceiveMessagePolicy.Accept).ToString() : ((int)ui.GroupReceiveMessagePolicy.Value).ToString());
						pe.SetAttribute("sms-recv-policy", ui.GroupReceiveSMSPolicy != null && ui.GroupReceiveSMSPolicy.Value ? "1" : "2");
						if (ui.GroupClientSetting != null)
						{
							pe.SetAttribute("client-data", ui.GroupClientSetting.ToString());
						}
						ge.AppendChild(pe);

						XmlElement me = doc.CreateElement("members");
						me.SetAttribute("member-list-major-version", g.Members.MainVersion ?? string.Empty);
						me.SetAttribute("member-list-minor-version", g.Members.SecondVersion ?? string.Empty);
						// Each member list is written under its own lock, so members added
						// meanwhile wait until the group is written.
						lock (g.Members.SyncObject)
						{
							foreach (PersonalGroupMember m in g.Members)
							{
								XmlElement mm = doc.CreateElement("member");
								mm.SetAttribute("uri", m.Uri.Raw);
								mm.SetAttribute("user-id", m.InternalId ?? string.Empty);
								mm.SetAttribute("iicnickname", m.GroupMemeberInfo.IicNickName ?? string.Empty);
								mm.SetAttribute("nickname", m.GroupMemeberInfo.GroupInnerNickName ?? string.Empty);
								mm.SetAttribute("identity", m.GroupMemeberInfo.GroupUserIdentity == null ? ((int)UserIdentity.Member).ToString() : ((int)m.GroupMemeberInfo.GroupUserIdentity.Value).ToString());
								me.AppendChild(mm);
							}
						}
						ge.AppendChild(me);
						section.AppendChild(ge);
					}
				});
			}
			catch (Exception ex)
			{
				ClientLogger.WriteException(ex);
			}
		}

		/// <summary>
		/// Reads what SavePersonalGroupsToLocal wrote, so the groups show before the server
		/// answers and the versions let the server send only what changed.
		/// </summary>
		internal void LoadPersonalGroupsFromLocal()
		{
			// Restores the list version and the groups. Entries without a URI, or whose URI is
			// already in the collection, are skipped. Each group is filled before it is added, so
			// the events raised while loading its info concern a group not yet in the collection.
			// Exceptions are logged only.
			if (Owner.PersistentManager == null)
			{
				return;
			}
			try
			{
				Owner.PersistentManager.LoadPersonalGroups(delegate(XmlNode section)
				{
					if (section == null)
					{
						return;
					}
					Owner.PersonalGroups.Version = XmlHelper.ReadXmlAttributeString(section, "version");
					foreach (XmlNode ge in section.SelectNodes("group"))
					{
						string uri = XmlHelper.ReadXmlAttributeString(ge, "uri");
						if (string.IsNullOrEmpty(uri) || Owner.PersonalGroups[uri] != null)
						{
							continue;
						}
						PersonalGroup group = new PersonalGroup(Owner, uri);
						LoadGroupInfoFromXmlNode(group, ge);
						// A group saved without a personal element keeps its default user
						// settings, because the loader returns on a null node.
						LoadPersonalInfoFromXmlNode(ge.SelectSingleNode("personal"), group);
						XmlNode me = ge.SelectSingleNode("members");
						if (me != null)
						{
							// The member-list versions come back with the members; the text before
							// the loop says they let the server send only what changed.
							group.Members.MainVersion = XmlHelper.ReadXmlAttributeString(me, "member-list-major-version");
							group.Members.SecondVersion = XmlHelper.ReadXmlAttributeString(me, "member-list-minor-version");
							foreach (XmlNode mm in me.SelectNodes("member"))
							{
								PersonalGroupMember member = new PersonalGroupMember(Owner, XmlHelper.ReadXmlAttributeString(mm, "uri"), group);
								LoadMemberInfoFromXmlNode(mm, member);
								group.Members.Add(member);
							}
						}
						Owner.PersonalGroups.Add(group);
					}
				});
			}
			catch (Exception ex)
			{
				ClientLogger.WriteException(ex);
			}
		}

		#endregion

		#region create group, group categories

		private PersonalGroupCategory _groupCategory;

		/// <summary>
		/// The group categories (a tree of id and name) from the group-category address, kept
		/// locally and fetched again when the system configuration has a newer
		/// groupcategory-version. With no local copy they are fetched before the first dialog
		/// fills its lists; a newer version fills in when its download ends.
		/// </summary>
		public PersonalGroupCategory GroupCategory
		{
			get
			{
				// Runs once per manager, since _groupCategory stays set afterwards. The local copy
				// is read first and its version compared with the configured server version. With
				// no categories, the download runs on the calling thread and blocks this getter;
				// with an older version it is queued on a pool thread, and an equal version needs
				// nothing.
				if (_groupCategory == null)
				{
					_groupCategory = new PersonalGroupCategory();
					try
					{
						if (Owner.PersistentManager != null)
						{
							Owner.PersistentManager.LoadPersonalGroupCategorys(delegate(XmlNode section)
							{
								LoadGroupCategoryXmlNode(section);
							});
						}
					}
					catch (Exception ex)
					{
						ClientLogger.WriteException(ex);
					}
					string serverVersion = Owner.Configuration.SystemSetting.GroupMsgSetting.GroupCategoryVersion.ToString();
					if (_groupCategory.Categorys.Count == 0)
					{
						DownloadGroupCategoryInThread(serverVersion);
					}
					else if (_groupCategory.Version != serverVersion)
					{
						ThreadPool.QueueUserWorkItem(DownloadGroupCategoryInThread, serverVersion);
					}
				}
				return _groupCategory;
			}
		}

		/// <summary>
		/// &lt;categories version&gt; with category children (id, name), each holding its
		/// sub-categories.
		/// </summary>
		private void LoadGroupCategoryXmlNode(XmlNode root)
		{
			if (root == null)
			{
				return;
			}
			// The root may be the categories element itself, as in a download, or a section
			// holding it as a child, as in the saved copy.
			XmlNode categories = root.Name == "categories" ? root : root.SelectSingleNode("categories");
			if (categories == null)
			{
				return;
			}
			// The list is cleared and refilled under a lock on the category object.
			lock (_groupCategory)
			{
				_groupCategory.Categorys.Clear();
				_groupCategory.Version = XmlHelper.ReadXmlAttributeString(categories, "version");
				foreach (XmlNode node in categories.SelectNodes("category"))
				{
					PersonalGroupCategory.Category category = new PersonalGroupCategory.Category();
					category.Id = XmlHelper.ReadXmlAttributeString(node, "id");
					category.Name = XmlHelper.ReadXmlAttributeString(node, "name");
					List<PersonalGroupCategory.Category> subs = new List<PersonalGroupCategory.Category>();
					// Only two levels are read: top categories and their direct category children.
					foreach (XmlNode subNode in node.SelectNodes("category"))
					{
						PersonalGroupCategory.Category sub = new PersonalGroupCategory.Category();
						sub.Id = XmlHelper.ReadXmlAttributeString(subNode, "id");
						sub.Name = XmlHelper.ReadXmlAttributeString(subNode, "name");
						sub.Parent = category;
						subs.Add(sub);
					}
					// Each top-level category is the key for the list of its sub-categories.
					_groupCategory.Categorys[category] = subs;
				}
			}
		}

		/// <summary>
		/// Fetches the category document from the configured address as UTF-8. It loads the
		/// document into GroupCategory and stores its root element as the saved section's content.
		/// With no address nothing happens; failures are logged and recorded.
		/// </summary>
		private void DownloadGroupCategoryInThread(object state)
		{
			try
			{
				string url = Owner.Configuration.SystemSetting.ServerUriSetting.GroupCategory;
				if (string.IsNullOrEmpty(url))
				{
					return;
				}
				HttpWebRequest request = ConnectionFactory.CreateHttpWebRequest(url, Owner, false, true);
				string body;
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
				{
					body = reader.ReadToEnd();
				}
				XmlDocument doc = new XmlDocument();
				// With no resolver, external resources such as DTDs named in the document are not
				// fetched while parsing.
				doc.XmlResolver = null;
				doc.LoadXml(body);
				LoadGroupCategoryXmlNode(doc.DocumentElement);
				if (Owner.PersistentManager != null)
				{
					Owner.PersistentManager.SavePersonalGroupCategorys(delegate(XmlNode section)
					{
						section.InnerXml = doc.DocumentElement.OuterXml;
					});
				}
			}
			catch (Exception ex)
			{
				ClientLogger.WriteGeneral("群分类下载失败", ex.ToString());
				RecordErrorToSoldetia("", "http", "群分类下载失败");
			}
		}

		/// <summary>
		/// Creates a group (S / PGCreateGroup) from the details the user filled in; the reply's
		/// group node gives its URI. The user is its super manager; op succeeds with the new
		/// group's info as ContextForBiz.
		/// </summary>
		public void AsyncCreatePersonalGroup(AsyncBizOperation op, PersonalGroupInfo info)
		{
			// The submitted info object goes into ContextForBiz, and its fields are written into
			// the group element. Unset values become "0" or empty, and enable-searched is written
			// as "1" or "2".
			SipRequest req = Owner.CreateSipRequest("S");
			req.Message.AddHeader(new SipcEventHeader("PGCreateGroup"));
			op.ContextForBiz = info;
			req.Context = op;
			StringWriter sw = new StringWriter();
			XmlHelper.CreateXmlWriterForSipRequest(sw, info, delegate(XmlWriter writer, object context)
			{
				writer.WriteStartElement("group");
				writer.WriteAttributeString("name", Text(info.Name));
				writer.WriteAttributeString("category", Text(info.Category));
				writer.WriteAttributeString("introduce", Text(info.Introduce));
				writer.WriteAttributeString("bulletin", Text(info.Bulletin));
				writer.WriteAttributeString("valid-type", info.ValidateType == null ? "0" : ((int)info.ValidateType.Value).ToString());
				writer.WriteAttributeString("enable-member-invited", info.EnableMemberInvited == null ? "0" : ((int)info.EnableMemberInvited.Value).ToString());
				writer.WriteAttributeString("enable-searched", info.EnableSearched != null && info.EnableSearched.Value ? "1" : "2");
				writer.WriteEndElement();
			});
			req.Message.Body = sw.ToString();
			sw.Dispose();
			req.FinalResponseReceived += finalResponseReceived_AsyncCreatePersonalGroup;
			req.WaitResponseTimeout += req_WaitResponseTimeout;
			ErrorHelper.HandleSendRequestErrorAndTimeout(req);
			Owner.SendSipMessage(req);
		}

		/// <summary>
		/// 486 and 400 get their own messages, and other failures get the generic one. A success
		/// reply without a group URI is reported as an error. Any exception is logged and reported
		/// as an error, so the operation always hears back.
		/// </summary>
		private void finalResponseReceived_AsyncCreatePersonalGroup(object sender, SipResponseReceivedEventArgs e)
		{
			SipResponse response = e.Response;
			AsyncBizOperation op = response.Request.Context as AsyncBizOperation;
			PersonalGroupInfo info = op.ContextForBiz as PersonalGroupInfo;
			try
			{
				if (!response.IsOK)
				{
					LogHelper.LogReceivedSipMessage(response);
					string error;
					switch (response.Message.StatusCode)
					{
						case 486:
							error = "您创建的群数量已达上限！";
							break;
						case 400:
							error = "输入有误，请重新输入。";
							break;
						default:
							error = "创建群失败！";
							break;
					}
					op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(error));
					return;
				}
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(response.Message.Body.Trim());
				XmlNode node = doc.SelectSingleNode("//group");
				string uri = node == null ? null : XmlHelper.ReadXmlAttributeString(node, "uri");
				if (string.IsNullOrEmpty(uri))
				{
					op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs("创建群失败！"));
					return;
				}
				PersonalGroup group = new PersonalGroup(Owner, uri);
				// The caller's own info object becomes the group's info, so later updates to the
				// group show in it.
				group.GroupInfo = info;
				// SuperManager is set before the reply node is applied, so an identity attribute
				// in the reply replaces it.
				group.UserInfo.GroupUserIdentity = new ProposedData<UserIdentity>(UserIdentity.SuperManager);
				LoadGroupInfoFromXmlNode(group, node);
				// The list version from the reply replaces the stored one, so the saved version
				// belongs to the list that includes the new group.
				if (node.Attributes["group-list-version"] != null)
				{
					Owner.PersonalGroups.Version = node.Attributes["group-list-version"].Value;
				}
				Owner.PersonalGroups.Add(group);
				// the creator is its first member: the list is loaded, so later joiners add to it
				GetGroupMemberList(group, new AsyncBizOperation());
				AsyncStartGroupConversation(group);
				AsyncSubscribeGroup(group, new AsyncBizOperation(), false);
				AsyncSetPresence(group, new AsyncBizOperation());
				OnGroupAdded(new PersonalGroupEventArgs(group));
				SavePersonalGroupsToLocal();
				// Success is reported last, after the group has been added, subscribed and saved.
				op.FireSuccessedInUiThread(EventArgs.Empty);
			}
			catch (Exception ex)
			{
				ClientLogger.WriteException(ex);
				op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs("创建群失败！"));
			}
		}

		#endregion
	}
}
