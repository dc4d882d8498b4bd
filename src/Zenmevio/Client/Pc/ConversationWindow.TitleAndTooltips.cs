/*
 * Builds the conversation window's title so it fits a given width, and fills the tooltip bar above
 * the chat history with a status hint about the user, the other party or the group. CalcTitleText
 * either draws the whole title or draws name, prefix, source and closing bracket as separately
 * sized pieces. InitTooltipInfo resets the shared tipInfo field and lets the contact, stranger and
 * multi-party helpers write into it. It then shows the result in lblTooltip and clears the field
 * again. The rest sets captions, edit-menu state, the owner's portrait, score box and portrait
 * toolbar, and applies the navigator's fold state to panel visibility and minimum window size,
 * restoring the history's scroll-to-end position around each layout change.
 */
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.WndlessControls;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Common;
using Zenmevio.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Net.Mail;
using System.Text;
using System.Windows.Forms;
namespace Zenmevio.Client.Pc
{
	public partial class ConversationWindow : BaseConversationWindow
	{
		/// <summary>
		/// The full title is the name plus either a bracketed source part or the stranger suffix.
		/// If it fits, it is drawn whole. If rect is narrower than a sample title plus 6 px, it is
		/// also drawn whole as is. Otherwise the name and source are capped at the sample string's
		/// width and drawn piece by piece, so the suffix or closing bracket keeps its place. Only
		/// the name and whole-title draws advance offset.
		/// </summary>
		private void CalcTitleText(Graphics g, Font font, Color foreColor, RectangleF rect, ref int offset, bool isSupportLink)
		{
			rich_string nameText = new rich_string(this._DisplayName, isSupportLink);
			rich_string sourceText = new rich_string(this._DisplaySources, isSupportLink);
			// string.Format with no arguments and no braces returns the format text unchanged, so
			// these three are plain literals.
			string strangerSuffix = string.Format(" - 陌生人", new object[0]);
			string sourcePrefix = string.Format(" - 陌生人(来自", new object[0]);
			string closeText = string.Format(")", new object[0]);
			// The sample string is a width yardstick only. Its measured width caps the name and
			// source pieces, and the sample titles built from it set the narrowest rect at which
			// piecewise drawing is tried.
			string sample = "非常特别群… ";
			StringBuilder sampleTitle = new StringBuilder();
			sampleTitle.Append(sample);
			sampleTitle.Append(strangerSuffix);
			StringBuilder sampleTitleWithSource = new StringBuilder();
			sampleTitleWithSource.Append(sample);
			sampleTitleWithSource.Append(sourcePrefix);
			sampleTitleWithSource.Append(sample);
			sampleTitleWithSource.Append(closeText);
			StringBuilder fullTitle = new StringBuilder();
			fullTitle.Append(this._DisplayName);
			if (!string.IsNullOrEmpty(this._DisplaySources))
			{
				fullTitle.Append(sourcePrefix);
				fullTitle.Append(this._DisplaySources);
				fullTitle.Append(closeText);
			}
			else
			{
				fullTitle.Append(strangerSuffix);
			}
			string text = fullTitle.ToString();
			// Line breaks in the name or source become spaces, so the title measures and draws as
			// one line.
			text = StringHelper.ReplaceCrLfToSpace(text);
			rich_string titleText = new rich_string(text, isSupportLink);
			// Fast path: the whole title fits inside the rect.
			if (titleText.MeasureText(g, font).Width < rect.Width)
			{
				titleText.Draw(g, font, foreColor, rect, null, ref offset);
			}
			else
			{
				// Picks the sample title to compare against using the same source test that built
				// the full title.
				if (!string.IsNullOrEmpty(this._DisplaySources))
				{
					// Capping would not help in a rect this narrow. Example: sample title 150 px
					// and rect 140 px gives 156 > 140, so the full title is drawn and the method
					// returns.
					if (new rich_string
					{
						plane_text = sampleTitleWithSource.ToString()
					}.MeasureText(g, font).Width + 6f > rect.Width)
					{
						titleText.Draw(g, font, foreColor, rect, null, ref offset);
						return;
					}
				}
				else
				{
					if (new rich_string
					{
						plane_text = sampleTitle.ToString()
					}.MeasureText(g, font).Width + 6f > rect.Width)
					{
						titleText.Draw(g, font, foreColor, rect, null, ref offset);
						return;
					}
				}
				rich_string sampleText = new rich_string(sample, isSupportLink);
				// sourceWidth starts as the sample width and later becomes the source's width limit; nameWidth
				// becomes the name's width limit. Both are capped at the sample width, so a short
				// name or source keeps its own width.
				float sourceWidth = sampleText.MeasureText(g, font).Width;
				float nameWidth = sampleText.MeasureText(g, font).Width;
				if (nameText.MeasureText(g, font).Width < sourceWidth)
				{
					nameWidth = nameText.MeasureText(g, font).Width;
				}
				// pieceRect walks left to right. Each piece starts at the previous piece's right
				// edge and keeps rect's top.
				RectangleF pieceRect = rect;
				if (string.IsNullOrEmpty(this._DisplaySources))
				{
					pieceRect.Width = nameWidth;
					nameText.Draw(g, font, foreColor, pieceRect, null, ref offset);
					// The suffix starts 4 px left of the name's right edge. It gets its measured
					// width plus 1 px, and Rectangle.Truncate drops the fractional pixels.
					pieceRect.Location = new PointF(pieceRect.Right - 4f, rect.Top);
					SizeF suffixSize = g.MeasureString(strangerSuffix, font);
					pieceRect.Size = new SizeF(suffixSize.Width + 1f, rect.Height);
					DrawHelper.DrawString(g, strangerSuffix, Rectangle.Truncate(pieceRect), font, new SolidBrush(foreColor), StringAlignment.Near, true);
				}
				else
				{
					if (sourceText.MeasureText(g, font).Width < sourceWidth)
					{
						sourceWidth = sourceText.MeasureText(g, font).Width;
					}
					// The name keeps its full width when name + prefix + shortened source + ")"
					// fit together. Otherwise the name is also cut to nameWidth. Example: name 80,
					// prefix 60, source capped at 70, ")" 5 gives 215, which fits a 220 px rect,
					// so the name stays at 80.
					if (nameText.MeasureText(g, font).Width + g.MeasureString(sourcePrefix, font).Width + sourceWidth + g.MeasureString(closeText, font).Width < rect.Width)
					{
						pieceRect.Width = nameText.MeasureText(g, font).Width;
					}
					else
					{
						pieceRect.Width = nameWidth;
					}
					nameText.Draw(g, font, foreColor, pieceRect, null, ref offset);
					// Same 4 px overlap as the stranger branch, here for the source prefix.
					pieceRect.Location = new PointF(pieceRect.Right - 4f, rect.Top);
					SizeF prefixSize = g.MeasureString(sourcePrefix, font);
					pieceRect.Size = new SizeF(prefixSize.Width + 1f, rect.Height);
					DrawHelper.DrawString(g, sourcePrefix, Rectangle.Truncate(pieceRect), font, new SolidBrush(foreColor), StringAlignment.Near, true);
					// The source starts 1 px left of the prefix's right edge and gets exactly
					// sourceWidth, so a long source is limited to the sample's width.
					pieceRect.Location = new PointF(pieceRect.Right - 1f, pieceRect.Top);
					pieceRect.Size = new SizeF(sourceWidth, pieceRect.Height);
					// This Draw overload takes no offset, so drawing the source does not advance
					// offset.
					sourceText.Draw(g, font, foreColor, pieceRect);
					// The closing bracket sits right after the source, sized to its measured
					// width.
					pieceRect.Location = new PointF(pieceRect.Right, pieceRect.Top);
					pieceRect.Size = new SizeF(g.MeasureString(closeText, font).Width, rect.Height);
					DrawHelper.DrawString(g, closeText, Rectangle.Truncate(pieceRect), font, new SolidBrush(foreColor), StringAlignment.Near, true);
				}
			}
		}
		/// <summary>
		/// The checks run in order. A user who is not online gets the disconnected message.
		/// Otherwise a one-to-one dialog uses its first participant, a multi-party dialog uses the
		/// multi helper, and with no dialog the contact is looked up by this.Uri. If no message
		/// results and the user's own presence is neither Online nor Unknown, the user's own
		/// presence is shown instead.
		/// </summary>
		private void InitTooltipInfo()
		{
			// A disposed window's controls must not be updated.
			if (base.IsDisposed)
			{
				return;
			}
			// Reset first, so the later empty check can tell that no helper produced a message.
			this.tipInfo = string.Empty;
			try
			{
				if (base.CurrentUser.Status != UserAccountStatus.Online)
				{
					this.tipInfo = StringTable.Conversation.MsgMyStatusIsDisconnected;
				}
				else
				{
					if (this.CurrentConversation != null && this.CurrentConversation.CurrentDialog != null)
					{
						if (!this.IsMultiConversation)
						{
							if (this.CurrentConversation.CurrentDialog.Participants.Count > 0)
							{
								Contact contact = this.CurrentConversation.CurrentDialog.Participants[0].Contact;
								this.InitContactToolTipInfo(contact, true);
								// In the stranger-conversation window the stranger-specific
								// message overwrites whatever InitContactToolTipInfo set.
								if (this.IsXenoConversationWindow)
								{
									this.InitXenoConversationTipInfo(contact);
								}
							}
						}
						else
						{
							this.InitMultiConversationTipInfo();
						}
					}
					else
					{
						// With no dialog, a Uri that is not in the contact list gives no contact
						// message.
						Contact contact = base.CurrentUser.ContactList.FindContact(this.Uri);
						if (contact != null)
						{
							this.InitContactToolTipInfo(contact, true);
							if (this.IsXenoConversationWindow)
							{
								this.InitXenoConversationTipInfo(contact);
							}
						}
					}
					// Example: a user whose presence is not Online, with description "meeting",
					// gets the presence name plus "[meeting]" formatted into MsgMyToolTipInfo. The
					// description goes through EncodeString before it is placed in the HTML text.
					if (this.tipInfo == string.Empty && base.CurrentUser.Presence.MainPresence != MainPresence.Online && base.CurrentUser.Presence.MainPresence != MainPresence.Unknown)
					{
						string text = MainPresenceHelper.MainPresence2Str(base.CurrentUser.Presence.MainPresence);
						if (!string.IsNullOrEmpty(base.CurrentUser.Presence.PresenceDesc))
						{
							text = text + "[" + BaseConversationWindow.EncodeString(base.CurrentUser.Presence.PresenceDesc) + "]";
						}
						this.tipInfo = string.Format(StringTable.Conversation.MsgMyToolTipInfo, text);
					}
				}
				// Read before the label's visibility changes, because showing or hiding it shifts
				// the history. The history is re-scrolled only if it was already at the end.
				bool alreadyScroll2End = this.historyVScrollBar.AlreadyScroll2End;
				this.lblTooltip.Visible = !string.IsNullOrEmpty(this.tipInfo);
				this.lblTooltip.HTML = this.tipInfo;
				if (!string.IsNullOrEmpty(this.tipInfo))
				{
					// Pale yellow background when there is a message, white when there is none.
					this.lblTooltip.BackColor = Color.FromArgb(249, 246, 219);
				}
				else
				{
					this.lblTooltip.BackColor = Color.White;
				}
				if (alreadyScroll2End)
				{
					this.rtfHistory.Refresh();
					this.historyVScrollBar.Scroll2End();
				}
				// tipInfo is cleared after display, so it holds a value only while this method
				// runs.
				this.tipInfo = null;
				this.rtfHistory.Invalidate();
			}
			catch (Exception ex)
			{
				// On failure the label is hidden, the scroll-to-end position is restored the same
				// way, and the exception is logged rather than rethrown.
				bool alreadyScroll2End2 = this.historyVScrollBar.AlreadyScroll2End;
				this.lblTooltip.Visible = false;
				if (alreadyScroll2End2)
				{
					this.rtfHistory.Refresh();
					this.historyVScrollBar.Scroll2End();
				}
				ClientLogger.WriteException(ex);
			}
		}
		/// <summary>
		/// The first match wins. A permission FinalValue equal to 2 gives the global-refusal
		/// message. A source group (only for a DialogXeno dialog) with stranger conversations
		/// disabled gives the group message. A blacklisted contact gives the remove message. Any
		/// other contact gets MsgChartFriendInfo with the raw Uri. The onclick values are action
		/// names embedded in the HTML links.
		/// </summary>
		private void InitXenoConversationTipInfo(Contact c)
		{
			PersonalGroup personalGroup = null;
			if (this.CurrentConversation != null && this.CurrentConversation.CurrentDialog != null && this.CurrentConversation.CurrentDialog is DialogXeno)
			{
				personalGroup = (this.CurrentConversation.CurrentDialog as DialogXeno).SourceGroup;
			}
			if (c.Permissions != null && c.Permissions.PermissionPointContact != null && c.Permissions.PermissionPointContact.FinalValue == 2)
			{
				this.tipInfo = string.Format("您拒绝了与任何陌生人进行会话。<a onclick=\"{0}\">点击此处更改设置</a>", "GlobalXenoSettiong");
				return;
			}
			if (personalGroup != null && !personalGroup.UserInfo.GroupClientSetting.EnableXenoConversation)
			{
				this.tipInfo = string.Format("您拒绝了与来自该群的陌生人进行会话。<a onclick=\"{0}\">点击此处更改设置</a>", "GroupXenoSetting");
				return;
			}
			if (c.IsInBlackList)
			{
				this.tipInfo = string.Format("对方在您的黑名单中，您不能和其会话。<a onclick=\"{0}\">点击此处将其移出黑名单</a>", "RemoveFromBlock");
				return;
			}
			this.tipInfo = string.Format(StringTable.Conversation.MsgChartFriendInfo, c.Uri.Raw);
		}
		/// <summary>
		/// Any ChatFriend or Stranger participant is listed. One gets a single-contact message with
		/// encoded name and raw Uri. Several get a fixed text plus one AddToFriend link each,
		/// joined by full-width commas with none after the last. Example: three contacts a, b, c
		/// give "a，b，c". Otherwise participants whose main presence is not Online are counted: none
		/// leaves tipInfo empty, and several give MsgContactsTooltipInfo.
		/// </summary>
		private void InitMultiConversationTipInfo()
		{
			// Stays null until the first match, so null means every participant is a contact-list
			// entry.
			List<Contact> notInContactList = null;
			foreach (ConversationParticipant current in this.CurrentConversation.CurrentDialog.Participants)
			{
				if (current.Contact is ChatFriend || current.Contact is Stranger)
				{
					if (notInContactList == null)
					{
						notInContactList = new List<Contact>();
					}
					notInContactList.Add(current.Contact);
				}
			}
			if (notInContactList != null)
			{
				if (notInContactList.Count == 1)
				{
					this.tipInfo = string.Format(StringTable.Conversation.MsgMultiChatFriendInfo, BaseConversationWindow.EncodeString(notInContactList[0].DisplayName), notInContactList[0].Uri.Raw);
					return;
				}
				this.tipInfo = "多个会话参与者不在您的联系人列表中，点击添加为好友：";
				for (int i = 0; i < notInContactList.Count; i++)
				{
					tipInfo += string.Format(" <a onclick=\"AddToFriend:{0}\">{1}</a>", notInContactList[i].Uri.Raw, BaseConversationWindow.EncodeString(notInContactList[i].DisplayName));
					if (i < notInContactList.Count - 1)
					{
						tipInfo += "，";
					}
				}
				return;
			}
			else
			{
				List<Contact> notOnline = new List<Contact>();
				foreach (ConversationParticipant participant in this.CurrentConversation.CurrentDialog.Participants)
				{
					if (participant.Contact.Presence.MainPresence != MainPresence.Online)
					{
						notOnline.Add(participant.Contact);
					}
				}
				if (notOnline.Count == 0)
				{
					return;
				}
				if (notOnline.Count == 1)
				{
					// The single contact is passed on, with showBlock false, only when
					// MainPresenceHelper.IsOnline accepts its presence; otherwise tipInfo stays
					// empty.
					if (MainPresenceHelper.IsOnline(notOnline[0].Presence.MainPresence))
					{
						this.InitContactToolTipInfo(notOnline[0], false);
					}
					return;
				}
				this.tipInfo = StringTable.Conversation.MsgContactsTooltipInfo;
				return;
			}
		}
		/// <summary>
		/// The first match wins. Unprovisioned contacts come first, except one ContactType. Then
		/// blocked contacts (only when showBlock is true), one specific ContactType, mobile-Uri
		/// strangers, chat friends and strangers, mobile buddies by relation status, and robots
		/// only when offline. Ordinary contacts follow: the SMS toggle first, then presence. An
		/// Online contact with the SMS toggle off leaves tipInfo unchanged.
		/// </summary>
		private void InitContactToolTipInfo(Contact contact, bool showBlock)
		{
			// longSmsEnabled selects the _LongSms variant of the SMS-related messages.
			bool longSmsEnabled = this.UserSetting.LongSmsSetting == LongSMSSetting.Enable;
			if (contact.PersonalInfo.Provision == 0 && contact.Type != ContactType.TencentConference)
			{
				this.tipInfo = StringTable.Conversation.MsgContactNotProvision;
				return;
			}
			// The multi-party path passes showBlock false, so blocked state is not reported there.
			if (contact.IsBlocked && showBlock)
			{
				// Blacklisted contacts get one message; contacts blocked for any other reason get
				// the no-permission message.
				if (contact.IsInBlackList)
				{
					this.tipInfo = StringTable.Conversation.MsgContactBlockTooltipInfo;
				}
				else
				{
					this.tipInfo = StringTable.Conversation.MsgContactNoPermissionTooltipInfo;
				}
				return;
			}
			if (contact.Type == ContactType.VodafoneBuddy)
			{
				this.tipInfo = StringTable.Conversation.MsgVodafoneInfo;
				return;
			}
			// The display name is encoded once and reused by every formatted message below.
			string text = BaseConversationWindow.EncodeString(contact.DisplayName);
			if (contact is Stranger && contact.Uri.Belongs(IicUriType.Mobile))
			{
				this.tipInfo = string.Format(StringTable.Conversation.MsgStrangerMobileBuddyInfo, text, contact.Uri);
				return;
			}
			if (contact is ChatFriend || contact is Stranger)
			{
				this.tipInfo = string.Format(StringTable.Conversation.MsgChartFriendInfo, contact.Uri);
				return;
			}
			if (contact is MobileBuddy)
			{
				// A relation status of 1 gives the agree message, the long-SMS variant when
				// enabled. Any other value gives the no-response message.
				int? relationStatus = contact.RelationStatus;
				int value = relationStatus.Value;
				if (value != 1)
				{
					this.tipInfo = string.Format(StringTable.Conversation.MsgMobileBuddyNoResponseInfo, text);
					return;
				}
				if (!longSmsEnabled)
				{
					this.tipInfo = string.Format(StringTable.Conversation.MsgMobileBuddyAgreeInfo, new object[0]);
					return;
				}
				this.tipInfo = string.Format(StringTable.Conversation.MsgMobileBuddyAgreeInfo_LongSms, new object[0]);
				return;
			}
			if (contact is Robot)
			{
				// An online robot gets no message.
				if (!contact.Presence.IsOnline)
				{
					this.tipInfo = string.Format(StringTable.Conversation.MsgRobotOfflineToolTipInfo, text);
					return;
				}
				return;
			}
			else
			{
				// When the send-SMS toolbar toggle is checked, the SMS messages take priority over
				// presence.
				if (this.tsSendSMS.Checked)
				{
					if (contact.Presence.IsSmsOffline)
					{
						this.tipInfo = string.Format(StringTable.Conversation.MsgForceSendSmsWhenSmsOffline, text);
						return;
					}
					if (!longSmsEnabled)
					{
						this.tipInfo = string.Format(StringTable.Conversation.MsgForceSendSmsInfo, new object[0]);
						return;
					}
					this.tipInfo = string.Format(StringTable.Conversation.MsgForceSendSmsInfo_LongSms, new object[0]);
					return;
				}
				else
				{
					if (contact.Presence.MainPresence != MainPresence.Online)
					{
						// Offline: lite-user contacts get the paused message. SMSOnline: a current
						// user who is lite or has CarrierStatus.Tourist also gets the paused
						// message; everyone else gets the SMS-online text.
						switch (contact.Presence.MainPresence)
						{
						case MainPresence.Offline:
							if (contact.IsLiteUser)
							{
								this.tipInfo = string.Format(StringTable.Conversation.MsgPausedContactOfflineTooltipInfo, text);
								return;
							}
							this.tipInfo = string.Format(StringTable.Conversation.MsgContactOfflineTooltipInfo, text);
							return;
						case MainPresence.SMSOnline:
							if (base.CurrentUser.IsLiteUser || base.CurrentUser.CarrierStatus == CarrierStatus.Tourist)
							{
								this.tipInfo = string.Format(StringTable.Conversation.MsgPausedContactOfflineTooltipInfo, text);
								return;
							}
							if (!longSmsEnabled)
							{
								this.tipInfo = string.Format(StringTable.Conversation.MsgContactSMSOnlineTooltipInfo, text);
								return;
							}
							this.tipInfo = string.Format(StringTable.Conversation.MsgContactSMSOnlineTooltipInfo_LongSms, text);
							return;
						}
						// Reached for every non-Online presence other than Offline and SMSOnline,
						// since both of those cases return.
						string presenceText = MainPresenceHelper.MainPresence2Str(contact.Presence.MainPresence);
						if (!string.IsNullOrEmpty(contact.Presence.PresenceDesc))
						{
							presenceText = presenceText + "[" + BaseConversationWindow.EncodeString(contact.Presence.PresenceDesc) + "]";
						}
						this.tipInfo = string.Format(StringTable.Conversation.MsgContactTooltipInfo, text, this.GetContactGenderDes(contact), presenceText);
					}
					return;
				}
			}
		}
		/// <summary>
		/// Returns the same pronoun for every contact. It fills the second placeholder of
		/// MsgContactTooltipInfo.
		/// </summary>
		private string GetContactGenderDes(Contact contact)
		{
			return "其";
		}
		/// <summary>
		/// When the input box has focus, its chat manager decides the items, and Delete follows
		/// CanCut. Otherwise the history is the target, so only Copy and Select All can be enabled,
		/// and font change is disabled.
		/// </summary>
		private void InitEditMenu()
		{
			if (this.rtfInput.Focused)
			{
				this.tsInputChatUndo.Enabled = this._inputChatManager.CanUndo;
				this.tsInputChatPaste.Enabled = this.CanPaste;
				this.tsInputChatCopy.Enabled = this._inputChatManager.CanCopy;
				this.tsInputChatCut.Enabled = this._inputChatManager.CanCut;
				this.tsInputChatDelete.Enabled = this._inputChatManager.CanCut;
				this.tsInputChatSelectALl.Enabled = (this.rtfInput.Text != string.Empty);
				this.tsInputChangeFont.Enabled = true;
				return;
			}
			this.tsInputChatUndo.Enabled = false;
			this.tsInputChatPaste.Enabled = false;
			this.tsInputChatCopy.Enabled = this._historyChatManager.CanCopy;
			this.tsInputChatCut.Enabled = false;
			this.tsInputChatDelete.Enabled = false;
			this.tsInputChatSelectALl.Enabled = (this.rtfHistory.Text != string.Empty);
			this.tsInputChangeFont.Enabled = false;
		}
		/// <summary>
		/// Marks the error handled so handlers that check Handled skip it. An already-handled event
		/// is left alone.
		/// </summary>
		private void _op_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
		{
			if (e.Handled)
			{
				return;
			}
			e.Handled = true;
		}
		/// <summary>
		/// Sets toolbar, menu and button captions from the string table, so those controls must
		/// already exist.
		/// </summary>
		private void Localize()
		{
			this.tsInvite.Text = StringTable.Conversation.Invite;
			this.tsSendFile.Text = StringTable.Conversation.SendFile;
			this.menuSendFileDirect.Text = StringTable.Conversation.SendFileDirect;
			this.menuSendFileToMobile.Text = StringTable.Conversation.SendFileToMobile;
			this.tsIVR.Text = StringTable.Conversation.IVR;
			this.tsSendSMS.Text = StringTable.Conversation.SendSMS;
			this.tsHistory.Text = StringTable.Conversation.MessageHistory;
			this.btnSend.Text = StringTable.Conversation.BtnSend;
			this.tsSendMMS.Text = StringTable.Conversation.SendMMs;
			this.tsAddFriend.Text = StringTable.Conversation.AddFriend;
			this.tsbBlock.Text = StringTable.Conversation.BBlock;
			this.tsReport.Text = StringTable.Conversation.Report;
			this.tsSdPicture.Text = StringTable.Conversation.SdPicture;
			this.tsCaptureScreenITB.Text = StringTable.Conversation.CaptureScreenITB;
		}
		/// <summary>
		/// Creates the owner's windowless portrait and score box inside the double-buffered
		/// pnlImageOwner. picOwner must be configured before InitOwnerPortraitToolBar, because that
		/// toolbar is positioned from picOwner.ImageRect.
		/// </summary>
		private void InitPicOwner()
		{
			ControlHelper.SetDoubleBuffered(this.pnlImageOwner);
			WndlessControlCollection wndlessControlCollection = new WndlessControlCollection(this.pnlImageOwner);
			this.picOwner = new WndlessPortrait();
			this.picOwner.Portrait = base.CurrentUser.PersonalInfo.Portrait;
			this.picOwner.PortraitMouseMove += new EventHandler(this.picOwner_PortraitMouseMove);
			this.picOwner.PortraitMouseLeave += new EventHandler(this.picOwner_PortraitMouseLeave);
			if (VipHelper.IsUIVip(base.CurrentUser))
			{
				this.picOwner.VIPIcon = ZenmevioIcons.VipIcon;
			}
			else
			{
				this.picOwner.VIPIcon = null;
			}
			this.picOwner.Location = new Point(0, 0);
			this.picOwner.PortraitSize = 120;
			this.picOwner.Padding = new Padding(4, 4, 4, 20);
			this.picOwner.ToolTipText = base.CurrentUser.Nickname;
			this.picOwner.BackgroundImage = ZenmevioResources.GetImage("Images.PortraitBackgroundOwner.png");
			this.picOwner.PortraitClicked += new EventHandler(this.picCurrentUser_Click);
			this.picOwner.PortraitCursor = Cursors.Hand;
			this._scoreBox = new WndlessScorePictureBox();
			// Placed just below the 120 px portrait and its 4 px top padding.
			this._scoreBox.Location = new Point(4, 129);
			this._scoreBox.ToolTipText = string.Empty;
			wndlessControlCollection.Add(this._scoreBox);
			wndlessControlCollection.Add(this.picOwner);
			// Needs _scoreBox, created above.
			this.InitOwnerScore();
			this.InitOwnerPortraitToolBar();
		}
		/// <summary>
		/// Builds a hidden panel along the bottom of the portrait image, as tall as the switch
		/// icon. Example: image bottom 124 and icon height 20 put its top at 104. Layout is
		/// suspended while the panel and its button are added.
		/// </summary>
		private void InitOwnerPortraitToolBar()
		{
			this.pnlOwnerPortraitToolBar = new Panel();
			this.pnlImageOwner.SuspendLayout();
			this.pnlOwnerPortraitToolBar.BackColor = Color.Black;
			this.pnlOwnerPortraitToolBar.Location = new Point(this.picOwner.ImageRect.Left, this.picOwner.ImageRect.Bottom - ZenmevioIcons.Switch2Portrait.Height);
			this.pnlOwnerPortraitToolBar.Name = "pnlOwnerPortraitToolBar";
			this.pnlOwnerPortraitToolBar.Size = new Size(this.picOwner.ImageRect.Width, ZenmevioIcons.Switch2Portrait.Height);
			this.pnlOwnerPortraitToolBar.TabIndex = 0;
			this.pnlOwnerPortraitToolBar.Visible = false;
			this.pnlOwnerPortraitToolBar.BackgroundImage = ZenmevioResources.GetImage("Images.OwnerPortrait_ToolBar_bkg.png");
			this.pnlImageOwner.Controls.Add(this.pnlOwnerPortraitToolBar);
			this.InitSwitchShowButton();
			this.pnlImageOwner.ResumeLayout();
		}
		private void InitSwitchShowButton()
		{
			this._btnSwitchShow = new ImageButton();
			this.pnlOwnerPortraitToolBar.Controls.Add(this._btnSwitchShow);
			this._btnSwitchShow.NormalBackgroundImage = ZenmevioIcons.Switch2Portrait;
			this._btnSwitchShow.HoverBackgroundImage = ZenmevioResources.GetImage("Images.OwnerPortrait_ToolBar_bkg_over.png");
			this._btnSwitchShow.PushedBackgroundImage = ZenmevioIcons.Switch2Portrait;
			this._btnSwitchShow.DisableDackgroundImage = ZenmevioIcons.Switch2Portrait;
			this._btnSwitchShow.NeedEraseBkgnd = true;
			this._btnSwitchShow.AutoSizeToImage = true;
			// Sits two icon widths in from the toolbar's right edge.
			this._btnSwitchShow.Location = new Point(this.pnlOwnerPortraitToolBar.Width - ZenmevioIcons.Switch2Portrait.Width * 2, 0);
			this._btnSwitchShow.MouseClick += new MouseEventHandler(this._btnSwitchShow_MouseClick);
			this.myToolTip.SetToolTip(this._btnSwitchShow, "切换到飞信秀头像");
		}
		private void _btnSwitchShow_MouseClick(object sender, MouseEventArgs e)
		{
			// Hides the toolbar before switching the portrait display setting.
			this.pnlOwnerPortraitToolBar.Visible = false;
			this.SwitchFetionShowSetting();
		}
		/// <summary>
		/// Refreshes the score box each time new score data arrives.
		/// </summary>
		private void ScoreInfo_NewScoreDataArrive(object sender, EventArgs e)
		{
			this.InitOwnerScore();
		}
		/// <summary>
		/// A failure while reading the score is logged and leaves the box's previous level.
		/// </summary>
		private void InitOwnerScore()
		{
			try
			{
				this._scoreBox.ScoreLevel = base.CurrentUser.ScoreInfo.ScoreLevel;
				this._scoreBox.ToolTipText = string.Empty;
			}
			catch (Exception ex)
			{
				ClientLogger.WriteException(ex);
			}
		}
		/// <summary>
		/// Builds the fold navigator in pnlNav and restores its State from the saved WindowState.
		/// Each click saves the new state, reapplies the layout and restores scroll-to-end; a click
		/// on the symbol also calls AlphaBackgroundImage. Setup errors are only written to Trace.
		/// </summary>
		private void InitNavigatorControl()
		{
			try
			{
				WndlessControlCollection wndlessControlCollection = new WndlessControlCollection(this.pnlNav);
				this._folderNavigator = new WndlessFolder();
				this._folderNavigator.Cursor = Cursors.Hand;
				this._folderNavigator.Location = new Point(1, this.scMain.Top);
				this._folderNavigator.FolderColor = Color.White;
				this._folderNavigator.TriangleSize = new Size(5, 3);
				this._folderNavigator.State = (WndlessFolder.FolderState)this.UserConversationSetting.WindowState;
				this.InitNavigaorSetup();
				this._folderNavigator.Click += delegate(object sender, EventArgs e)
				{
					this.isScroll2End = this.historyVScrollBar.AlreadyScroll2End;
					this.UserConversationSetting.WindowState = (int)this._folderNavigator.State;
					this.InitNavigaorSetup();
					this.InitSendTypePanelVisible();
					if (this.isScroll2End)
					{
						this.historyVScrollBar.Scroll2End();
					}
					if (this._folderNavigator.ClickPosition == WndlessFolder.FolderClickPosition.Symbol)
					{
						this.AlphaBackgroundImage();
					}
				};
				wndlessControlCollection.Add(this._folderNavigator);
			}
			catch (Exception value)
			{
				Trace.WriteLine(value.ToString());
			}
		}
		private void InitNavigaorSetup()
		{
			// Both values are read before any panel changes visibility, because those changes
			// alter the history's layout.
			this.isScroll2EndBeforeNavSetup = this.historyVScrollBar.AlreadyScroll2End;
			this.isShowedVScrollBarBeforeNavSetup = this.historyVScrollBar.Visible;
			// The Right bit set shows the right panel; the Down bit set hides the top panel. With
			// both hidden, both chat managers switch to simple mode and the minimum size drops to
			// 250×350.
			bool rightShown = (this._folderNavigator.State & WndlessFolder.FolderState.Right) == WndlessFolder.FolderState.Right;
			bool topShown = (this._folderNavigator.State & WndlessFolder.FolderState.Down) != WndlessFolder.FolderState.Down;
			this.pnlRight.Visible = rightShown;
			this.pnlTop.Visible = topShown;
			this._historyChatManager.SimpleConversationMode = ((!rightShown && !topShown) ? true : false);
			this._inputChatManager.SimpleConversationMode = ((!rightShown && !topShown) ? true : false);
			if (!rightShown && !topShown)
			{
				this.MinimumSize = new Size(250, 350);
			}
			else
			{
				this.initFormMinimumSize();
			}
			this.InitControlVisible();
			this.rtfHistory.Refresh();
			// A scrollbar that was visible is scrolled to the end only if it was at the end and is
			// still visible. One that was hidden always scrolls to the end.
			if (this.isShowedVScrollBarBeforeNavSetup)
			{
				if (this.isScroll2EndBeforeNavSetup && this.historyVScrollBar.Visible)
				{
					this._historyChatManager.ScrollToEnd();
				}
			}
			else
			{
				this._historyChatManager.ScrollToEnd();
			}
		}
		/// <summary>
		/// With the right panel hidden, the minimum is 435×500 when the top panel shows and 250×350
		/// when it does not. With the right panel shown, the width is its width plus 435, and the
		/// height is 600 if _userFetionShow or _contactFetionShow is visible, else 500. The window
		/// then grows to meet it. Example: right panel 200 gives 635×500, so a 600×450 window
		/// becomes 635×500.
		/// </summary>
		private void initFormMinimumSize()
		{
			bool rightShown = (this._folderNavigator.State & WndlessFolder.FolderState.Right) == WndlessFolder.FolderState.Right;
			if (!rightShown)
			{
				if (this.pnlTop.Visible)
				{
					this.MinimumSize = new Size(435, 500);
				}
				else
				{
					this.MinimumSize = new Size(250, 350);
				}
			}
			else
			{
				if ((this._userFetionShow != null && this._userFetionShow.Visible) || (this._contactFetionShow != null && this._contactFetionShow.Visible))
				{
					this.MinimumSize = new Size(this.pnlRight.Width + 435, 600);
				}
				else
				{
					this.MinimumSize = new Size(this.pnlRight.Width + 435, 500);
				}
			}
			if (base.Width < this.MinimumSize.Width)
			{
				base.Width = this.MinimumSize.Width;
			}
			if (base.Height < this.MinimumSize.Height)
			{
				base.Height = this.MinimumSize.Height;
			}
		}
	}
}
