/*
 * Acts as the client's contact-list front end: it builds the main contact menu and the operation
 * menu, lazily creates the contact list control and toolbar, and opens the dialogs for adding
 * buddies, profiles, groups, invitations and black-list changes. Everything runs through the
 * IFrameworkWindow given to the constructor, whose current user is captured once into _user.
 * Profile windows are cached per lower-cased URI and drop themselves from the cache when closed,
 * while the add-buddy and invite forms are single reused instances that clear their own field on
 * close. Menu enablement is recomputed in the DropDownOpening handlers from the user's online
 * status and capabilities.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Zenmevio.Client;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.Options;
using Zenmevio.Client.Pc.UIContactList;
using Zenmevio.Client.Pc.UIContactList.AddBuddy;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Common;

namespace Zenmevio.Client.Pc
{
	public class ContactManager : IContactManager
	{
		/// <summary>
		/// Created on first access. The shown code never adds to this dictionary.
		/// </summary>
		private Dictionary<string, ProfileFormVodafone> ProfileFormsVodafone
		{
			get
			{
				if (this._profileFormsVodafone == null)
				{
					this._profileFormsVodafone = new Dictionary<string, ProfileFormVodafone>();
				}
				return this._profileFormsVodafone;
			}
		}

		/// <summary>
		/// Created on first access. It maps a lower-cased contact URI to its open ProfileForm so
		/// that repeated requests for one contact reuse a single window; the entry is removed by
		/// the form's FormClosed handler.
		/// </summary>
		private Dictionary<string, ProfileForm> ProfileForms
		{
			get
			{
				if (this._profileForms == null)
				{
					this._profileForms = new Dictionary<string, ProfileForm>();
				}
				return this._profileForms;
			}
		}

		/// <summary>
		/// Returns the one shared SendRequestForm and creates a new one when none exists or the old
		/// one is disposed. The FormClosed handler nulls the field, so the next access after a
		/// close builds a fresh form instead of reusing a closed one.
		/// </summary>
		private SendRequestForm InnerSendRequestFrom
		{
			get
			{
				if (this._sendRequestForm == null || this._sendRequestForm.IsDisposed)
				{
					this._sendRequestForm = new SendRequestForm(this._frameworkWnd);
					this._sendRequestForm.FormClosed += delegate(object sender, FormClosedEventArgs e)
					{
						this._sendRequestForm = null;
					};
				}
				return this._sendRequestForm;
			}
		}

		/// <summary>
		/// Same reuse pattern as InnerSendRequestFrom, except that an existing live form is kept
		/// and only gets its MobileNo replaced, so a second request retargets the open window
		/// rather than opening another.
		/// </summary>
		private FrmInviteDredge GetInnerInviteIICFForm(string mobileNo)
		{
			if (this.mFrmInviteDredge == null || this.mFrmInviteDredge.IsDisposed)
			{
				this.mFrmInviteDredge = new FrmInviteDredge(this._frameworkWnd, mobileNo);
				this.mFrmInviteDredge.FormClosed += delegate(object sender, FormClosedEventArgs e)
				{
					this.mFrmInviteDredge = null;
				};
			}
			else
			{
				this.mFrmInviteDredge.MobileNo = mobileNo;
			}
			return this.mFrmInviteDredge;
		}

		/// <summary>
		/// The current user is read once here; later methods use this captured _user, while several
		/// menu handlers ask AccountManager.CurrentUser again. The main contact menu is built
		/// immediately, so MenuItem is non-null right after construction.
		/// </summary>
		public ContactManager(IFrameworkWindow framework)
		{
			this._frameworkWnd = framework;
			this._user = this._frameworkWnd.AccountManager.CurrentUser;
			this.buildMenuItem();
		}

		/// <summary>
		/// Lazily (re)creates the control when it is missing or disposed. Methods that use
		/// _contactListControl directly, such as HideBuddyFlag and the group dialogs, depend on
		/// this getter having run first.
		/// </summary>
		public Control ContactListControl
		{
			get
			{
				if (this._contactListControl == null || this._contactListControl.IsDisposed)
				{
					this._contactListControl = new ContactListControl(this._frameworkWnd);
				}
				return this._contactListControl;
			}
		}

		/// <summary>
		/// Delegates to the contact list control through the field, so ContactListControl must
		/// already have been read or this throws.
		/// </summary>
		public void HideBuddyFlag(Contact contact)
		{
			this._contactListControl.hideBuddyFlag(contact);
		}

		public bool GetShowFeikeFlag(Contact contact)
		{
			return this._contactListControl.GetFeikeFlag(contact);
		}

		public Control ToolbarControl
		{
			get
			{
				// Rebuilt if disposed. Every rebuild also replaces the static SearchTextBoxRef, so
				// that static always points at the newest toolbar's search box.
				if (this._toolbar == null || this._toolbar.IsDisposed)
				{
					this._toolbar = new BListControlToolbar();
					BListControlToolbar.SearchTextBoxRef = this._toolbar.SearchTextBox;
					this._toolbar.SearchTextBox.EmptyTextTip = StringTable.Contact.ContactSearchEmptyText;
					this._toolbar.Dock = DockStyle.Top;
				}
				return this._toolbar;
			}
		}

		/// <summary>
		/// Convenience overload that forwards with an empty display name.
		/// </summary>
		public void ShowAddBuddyWindow(IWin32Window owner, string mobileNo, long? sid, string desc, int? targetGroupId, ContactType contactType)
		{
			this.ShowAddBuddyWindow(owner, mobileNo, sid, desc, string.Empty, targetGroupId, contactType);
		}

		/// <summary>
		/// Fills the shared send-request form with every field on each call, so values from an
		/// earlier request never carry over. An owner that is not a Form, null included, falls back
		/// to the framework window cast to Form.
		/// </summary>
		public void ShowAddBuddyWindow(IWin32Window owner, string mobileNo, long? sid, string desc, string displayname, int? targetGroupId, ContactType contactType)
		{
			SendRequestForm innerSendRequestFrom = this.InnerSendRequestFrom;
			innerSendRequestFrom.MobileNo = mobileNo;
			innerSendRequestFrom.Sid = sid;
			innerSendRequestFrom.Desc = desc;
			innerSendRequestFrom.TargetGroupId = targetGroupId;
			innerSendRequestFrom.ContactType = contactType;
			innerSendRequestFrom.DisplayName = displayname;
			Form form = (owner as Form) ?? (Form)this._frameworkWnd;
			ControlHelper.ShowFormCenterOnParent(innerSendRequestFrom, form);
		}

		public void ShowContactDetail(string contactUri)
		{
			this.ShowContactDetail(null, contactUri);
		}

		/// <summary>
		/// Invalid or non-contact URIs are ignored. The key is lower-cased, so "sip:A" and "sip:a"
		/// share one window. A cached form whose handle was never created is treated as stale and
		/// replaced.
		/// </summary>
		public void ShowContactDetail(IWin32Window owner, string contactUri)
		{
			IicUri iicUri = new IicUri(contactUri);
			if (iicUri.IsValid && iicUri.IsContact)
			{
				string key = contactUri.ToLower();
				ProfileForm profileForm;
				bool isStale = this.ProfileForms.TryGetValue(key, out profileForm) && !profileForm.IsHandleCreated;
				if (isStale)
				{
					this.ProfileForms.Remove(key);
					profileForm = null;
				}
				// A URI that sets this flag matches no branch here and opens nothing.
				if (!iicUri.IsVodafoneUri)
				{
					if (profileForm == null)
					{
						Contact contact = this._user.ContactList.FindOrCreateContact(contactUri, null);
						profileForm = new ProfileForm(this._frameworkWnd, contact);
						// The handler finds the entry by value and breaks right after Remove,
						// because continuing to enumerate a dictionary after changing it would
						// throw.
						profileForm.FormClosed += delegate(object sender, FormClosedEventArgs e)
						{
							ProfileForm closedForm = (ProfileForm)sender;
							foreach (KeyValuePair<string, ProfileForm> entry in this.ProfileForms)
							{
								if (entry.Value == closedForm)
								{
									this.ProfileForms.Remove(entry.Key);
									break;
								}
							}
						};
						this.ProfileForms.Add(key, profileForm);
					}
					if (profileForm.Visible)
					{
						profileForm.BringToFront();
						profileForm.Activate();
					}
					else
					{
						// If the owner is null or not a Form, the framework window becomes the
						// parent.
						Form form = owner as Form;
						if (form == null)
						{
							form = (Form)this._frameworkWnd;
						}
						profileForm.ShowProfile(form);
					}
				}
			}
		}

		/// <summary>
		/// The web function gets its argument as "SID=" plus the contact's SID; a SID of 123 gives
		/// "SID=123".
		/// </summary>
		public void ViewContactFeike(Contact contact)
		{
			contact.PersonalInfo.AsyncBlogVersion();
			FunctionHelper.StartFunc(WebFunction.ViewFeiKe, string.Format("SID={0}", contact.Uri.Sid));
		}

		/// <summary>
		/// The confirmation shows even for a null contact; in that case OK does nothing, because
		/// the null check is evaluated after the dialog returns.
		/// </summary>
		public void ClearContactFrequency(Contact contact)
		{
			if (this._frameworkWnd.UnifiedMessageBox.Show(StringTable.Contact.ConfirmClearContactFrequency, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK && contact != null)
			{
				contact.ClearContactFrequency(contact);
			}
		}

		public void SendContactMail(Contact contact)
		{
			FunctionHelper.StartFunc(WebFunction.MoblieMailNew, string.Format("Receive={0}", contact.PersonalInfo.PrimaryEmailAddress));
		}

		public void ExportContacts()
		{
		}

		/// <summary>
		/// Forwards straight to the contact list's batch add. The picID/picValue pair and the
		/// result both travel through op.
		/// </summary>
		public void ImportContacts(string picID, string picValue, ICollection<AddBuddyInfo> buddies, AsyncBizOperation op)
		{
			this._user.ContactList.AsyncBatchAddBuddy(picID, picValue, buddies, op);
		}

		/// <summary>
		/// The dialog opens only if ContactDelete resolved the URI to a contact; otherwise the call
		/// does nothing.
		/// </summary>
		public void ShowContactDeleteWindow(IicUri iicUri)
		{
			ContactDelete contactDelete = new ContactDelete(this._frameworkWnd, iicUri.Raw);
			if (contactDelete.contact != null)
			{
				ControlHelper.ShowDialogCenterOnParent(contactDelete, this._frameworkWnd.MainWindow);
			}
		}

		public void ShowMatchWindow()
		{
			this._frameworkWnd.NavigateToTab("BuddyMatch", string.Empty);
		}

		/// <summary>
		/// All three match entry points open the same "BuddyMatch" tab and differ only in the
		/// argument: empty, "status=1" or "status=2".
		/// </summary>
		public void ShowRadomMatchWindow()
		{
			this._frameworkWnd.NavigateToTab("BuddyMatch", "status=1");
		}

		public void ShowConditionalMatchWindow()
		{
			this._frameworkWnd.NavigateToTab("BuddyMatch", "status=2");
		}

		/// <summary>
		/// A null groupId does nothing. On error or on success the contact list is told to force
		/// the group display, so the list must already exist through ContactListControl.
		/// </summary>
		public void ShowGroupEditWindow(int? groupId)
		{
			if (groupId != null)
			{
				AsyncBizOperation op = new AsyncBizOperation();
				op.ZenmevioError += delegate(object sender, ZenmevioErrorEventArgs e)
				{
					this._contactListControl.SetWizardForceDisplayGroup(true);
				};
				op.Successed += delegate(object sender, EventArgs e)
				{
					this._contactListControl.SetWizardForceDisplayGroup(true);
				};
				ContactGroupForm form = new ContactGroupForm(this._frameworkWnd, groupId, op);
				ControlHelper.ShowDialogCenterOnParent(form, this._frameworkWnd.MainWindow);
			}
		}

		/// <summary>
		/// A null owner falls back to the main window. The form is created before the handlers are
		/// attached because the error handler uses it as the parent for the error message.
		/// </summary>
		public void ShowGroupCreateWindow(IWin32Window owner)
		{
			if (owner == null)
			{
				owner = this._frameworkWnd.MainWindow;
			}
			AsyncBizOperation op = new AsyncBizOperation();
			ContactGroupForm form = new ContactGroupForm(this._frameworkWnd, null, op);
			op.ZenmevioError += delegate(object sender, ZenmevioErrorEventArgs e)
			{
				this._contactListControl.SetWizardForceDisplayGroup(true);
				UiErrorHelper.ShowZenmevioError(this._frameworkWnd, form, e);
			};
			op.Successed += delegate(object sender, EventArgs e)
			{
				this._contactListControl.SetWizardForceDisplayGroup(true);
			};
			ControlHelper.ShowDialogCenterOnParent(form, owner);
		}

		public void ShowGroupDeleteWindow(int? groupId)
		{
			if (groupId != null)
			{
				// A group id that is missing or not a ContactGroup makes the method return
				// silently.
				ContactGroup contactGroup = this._user.ContactList.Groups[groupId] as ContactGroup;
				if (contactGroup != null)
				{
					if (contactGroup.Contacts.Count > 0)
					{
						this._frameworkWnd.UnifiedMessageBox.ShowInfo(StringTable.ContactGroup.MsgCannotDelelte_HasContacts);
					}
					else
					{
						// Group id -1 is counted apart from the others: with groups {-1, 5} the
						// count is 2, and with only {5} it is 1, so either case means group 5 is
						// the last one left and cannot be deleted.
						bool isOnlyGroup = (this._user.ContactList.Groups[-1] != null && this._user.ContactList.Groups.Count == 2) || (this._user.ContactList.Groups[-1] == null && this._user.ContactList.Groups.Count == 1);
						if (isOnlyGroup)
						{
							this._frameworkWnd.UnifiedMessageBox.ShowInfo(StringTable.ContactGroup.MsgCannotDelelte_OnlyOne);
						}
						else
						{
							// Deletion is asynchronous with a fresh operation that has no
							// handlers, so its outcome is not reported here.
							contactGroup.AsyncDelete(new AsyncBizOperation());
						}
					}
				}
			}
		}

		public void ShowInviteIICWindow(string mobileNo)
		{
			this.ShowInviteIICWindow(mobileNo, this._frameworkWnd.MainWindow);
		}

		/// <summary>
		/// The form is first moved to the top-left of the main window's client area in screen
		/// coordinates and then passed to ShowFormCenterOnParent with the given parent.
		/// </summary>
		public void ShowInviteIICWindow(string mobileNo, IWin32Window parent)
		{
			FrmInviteDredge innerInviteIICFForm = this.GetInnerInviteIICFForm(mobileNo);
			innerInviteIICFForm.Location = this._frameworkWnd.MainWindow.PointToScreen(this._frameworkWnd.MainWindow.ClientRectangle.Location);
			ControlHelper.ShowFormCenterOnParent(innerInviteIICFForm, parent);
		}

		/// <summary>
		/// Invalid URIs are skipped without touching op, so no op event fires for them.
		/// </summary>
		public void AddToBlackList(IicUri uri, AsyncBizOperation op)
		{
			if (uri.IsValid)
			{
				this._user.ContactList.AsyncAddToBlackList(uri, op);
			}
		}

		/// <summary>
		/// An empty userID is skipped; a null userID would throw on Length, so callers must pass a
		/// string.
		/// </summary>
		public void RemoveFromBlackList(string userID, AsyncBizOperation op)
		{
			if (userID.Length != 0)
			{
				this._user.ContactList.AsyncRemoveFromBlackListV4(userID, op);
			}
		}

		public ToolStripMenuItem MenuItem
		{
			get
			{
				return this._menuItem;
			}
		}

		public void ShowSendSmsToMeWindow()
		{
		}

		/// <summary>
		/// Uses the same cache, stale-handle check and close handler as ShowContactDetail, keyed on
		/// the lower-cased raw URI. It does not check whether the URI is a contact.
		/// </summary>
		public void ShowContactPermission(IWin32Window owner, IicUri uri)
		{
			if (uri.IsValid)
			{
				string key = uri.Raw.ToLower();
				ProfileForm profileForm;
				bool isStale = this.ProfileForms.TryGetValue(key, out profileForm) && !profileForm.IsHandleCreated;
				if (isStale)
				{
					this.ProfileForms.Remove(key);
					profileForm = null;
				}
				if (profileForm == null)
				{
					Contact contact = this._user.ContactList.FindOrCreateContact(uri.Raw, null);
					profileForm = new ProfileForm(this._frameworkWnd, contact);
					profileForm.FormClosed += delegate(object sender, FormClosedEventArgs e)
					{
						ProfileForm closedForm = (ProfileForm)sender;
						foreach (KeyValuePair<string, ProfileForm> entry in this.ProfileForms)
						{
							if (entry.Value == closedForm)
							{
								this.ProfileForms.Remove(entry.Key);
								break;
							}
						}
					};
					this.ProfileForms.Add(key, profileForm);
				}
				// ShowProfile is called first with the permission-settings key. After that a
				// visible form is raised; otherwise it is placed at the owner's client origin and
				// shown again with the resolved parent form.
				profileForm.ShowProfile(owner, StringTable.ContactProfile.KeyPermissionSettring);
				if (profileForm.Visible)
				{
					profileForm.BringToFront();
					profileForm.Activate();
				}
				else
				{
					Form form = owner as Form;
					if (form == null)
					{
						form = (Form)this._frameworkWnd;
					}
					profileForm.Location = form.PointToScreen(form.ClientRectangle.Location);
					profileForm.ShowProfile(form);
				}
			}
		}

		/// <summary>
		/// Same sequence as ShowContactPermission, but the first ShowProfile call passes the
		/// address-book key.
		/// </summary>
		public void ShowContactAddressBookInfo(IWin32Window owner, IicUri uri)
		{
			if (uri.IsValid)
			{
				string key = uri.Raw.ToLower();
				ProfileForm profileForm;
				bool isStale = this.ProfileForms.TryGetValue(key, out profileForm) && !profileForm.IsHandleCreated;
				if (isStale)
				{
					this.ProfileForms.Remove(key);
					profileForm = null;
				}
				if (profileForm == null)
				{
					Contact contact = this._user.ContactList.FindOrCreateContact(uri.Raw, null);
					profileForm = new ProfileForm(this._frameworkWnd, contact);
					profileForm.FormClosed += delegate(object sender, FormClosedEventArgs e)
					{
						ProfileForm closedForm = (ProfileForm)sender;
						foreach (KeyValuePair<string, ProfileForm> entry in this.ProfileForms)
						{
							if (entry.Value == closedForm)
							{
								this.ProfileForms.Remove(entry.Key);
								break;
							}
						}
					};
					this.ProfileForms.Add(key, profileForm);
				}
				profileForm.ShowProfile(owner, StringTable.ContactProfile.KeyAddressBook);
				if (profileForm.Visible)
				{
					profileForm.BringToFront();
					profileForm.Activate();
				}
				else
				{
					Form form = owner as Form;
					if (form == null)
					{
						form = (Form)this._frameworkWnd;
					}
					profileForm.Location = form.PointToScreen(form.ClientRectangle.Location);
					profileForm.ShowProfile(form);
				}
			}
		}

		public bool TryAddContactGroup(string name, out int? groupId)
		{
			groupId = new int?(1);
			return true;
		}

		/// <summary>
		/// Each read rebuilds the array with new item objects, so callers get a fresh set and
		/// _tiMobilemail points at the newest mobile-mail item.
		/// </summary>
		public ToolStripItem[] OperationMenuItems
		{
			get
			{
				this.BuildOperationMenuItems();
				return this._menuItemsOperation;
			}
		}

		/// <summary>
		/// Works on the array from the latest OperationMenuItems read, so that getter must run
		/// before this method or the loop has nothing to iterate.
		/// </summary>
		void IContactManager.OnOperationMenuItemsOpening(ToolStripMenuItem operationMenuItem)
		{
			bool onlineAtOpening = this._user.Status == UserAccountStatus.Online;
			foreach (ToolStripItem toolStripItem in this._menuItemsOperation)
			{
				if (toolStripItem is ToolStripSeparator)
				{
					toolStripItem.Enabled = false;
				}
				else
				{
					if (this._user.Status == UserAccountStatus.Online)
					{
						// Lite users and users whose CarrierStatus is Mournful keep the online
						// functions but lose the mobile-based ones.
						bool isRestricted = this._user.IsLiteUser || this._user.CarrierStatus == CarrierStatus.Mournful;
						if (isRestricted)
						{
							// The eight mobile-function captions are joined into one string, and
							// an item is disabled when its text is found inside it. The IM
							// caption, for example, stays enabled unless it occurs inside that
							// joined text.
							bool isMobileFunction = (StringTable.MI_SMS_Contacts + StringTable.MI_MMS_Contacts + StringTable.MI_Ivr_Contacts + StringTable.MI_ScheduleSms + StringTable.MI_SMS_Direct + StringTable.MI_SendSmsToMe + StringTable.MI_SendMmsToMe + StringTable.MI_SendFileToMe).Contains(toolStripItem.Text);
							if (isMobileFunction)
							{
								toolStripItem.Enabled = false;
							}
							else
							{
								toolStripItem.Enabled = true;
							}
						}
						else
						{
							toolStripItem.Enabled = true;
						}
					}
					else
					{
						// This branch runs only when the user is not online, so onlineAtOpening is always
						// false here and every non-separator item is disabled.
						toolStripItem.Enabled = onlineAtOpening;
					}
				}
			}
			// The mobile-mail item's visibility follows only the global limit setting, whatever
			// the user's status.
			if (FuncLimitedSetting.MobileEmailFuncLimited)
			{
				this._tiMobilemail.Visible = false;
			}
			else
			{
				this._tiMobilemail.Visible = true;
			}
		}

		/// <summary>
		/// Order in the menu: an optional direct-SMS item when the user's capability allows it,
		/// then the conversation items, a separator, the "to me" items and mobile mail, another
		/// separator, and the address-book submenu.
		/// </summary>
		private void BuildOperationMenuItems()
		{
			List<ToolStripItem> items = new List<ToolStripItem>();
			bool hasDirectSms = this._frameworkWnd.AccountManager.CurrentUser.Capability.E_DirectSms;
			if (hasDirectSms)
			{
				ToolStripMenuItem directSmsItem = new ToolStripMenuItem(StringTable.MI_SMS_Direct, null, new EventHandler(this.mi_DirectSms_Click));
				items.Add(directSmsItem);
			}
			ToolStripMenuItem imItem = new ToolStripMenuItem(StringTable.MI_IM_Contacts, ZenmevioResources.GetImage("Images.Chat.png"), new EventHandler(this.mi_Conversion_Click));
			items.Add(imItem);
			ToolStripMenuItem smsItem = new ToolStripMenuItem(StringTable.MI_SMS_Contacts, ZenmevioResources.GetImage("Images.Sms.png"), new EventHandler(this.mi_Sms_Click));
			items.Add(smsItem);
			ToolStripMenuItem mmsItem = new ToolStripMenuItem(StringTable.MI_MMS_Contacts, ZenmevioResources.GetImage("Images.Mms.png"), new EventHandler(this.mi_Mms_Click));
			items.Add(mmsItem);
			ToolStripMenuItem ivrItem = new ToolStripMenuItem(StringTable.MI_Ivr_Contacts, ZenmevioResources.GetImage("Images.Ivr.png"), new EventHandler(this.mi_Ivr_Click));
			items.Add(ivrItem);
			ToolStripMenuItem fileItem = new ToolStripMenuItem(StringTable.MI_File_Contacts, ZenmevioResources.GetImage("Images.FileShare.png"), new EventHandler(this.mi_File_Click));
			items.Add(fileItem);
			ToolStripMenuItem scheduleSmsItem = new ToolStripMenuItem(StringTable.MI_ScheduleSms, ZenmevioResources.GetImage("Images.ScheduleSMS.png"), new EventHandler(this.mi_ScheduleSms_Click));
			items.Add(scheduleSmsItem);
			ToolStripSeparator toolStripSeparator = new ToolStripSeparator();
			toolStripSeparator.Enabled = false;
			items.Add(toolStripSeparator);
			ToolStripMenuItem sendSmsToMeItem = new ToolStripMenuItem(StringTable.MI_SendSmsToMe, null, new EventHandler(this.mi_SendSmsToMe_Click));
			items.Add(sendSmsToMeItem);
			ToolStripMenuItem sendMmsToMeItem = new ToolStripMenuItem(StringTable.MI_SendMmsToMe, null, new EventHandler(this.mi_SendMmsToMe_Click));
			items.Add(sendMmsToMeItem);
			ToolStripMenuItem sendFileToMeItem = new ToolStripMenuItem(StringTable.MI_SendFileToMe, null, new EventHandler(this.mi_SendFileToMe_Click));
			items.Add(sendFileToMeItem);
			this._tiMobilemail = new ToolStripMenuItem(StringTable.MI_MobileMailBox, ZenmevioIcons.Mail, new EventHandler(this.mi_MobileMail_Click));
			items.Add(this._tiMobilemail);
			items.Add(new ToolStripSeparator());
			ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(StringTable.AdrsBook.AddressBook);
			// The submenu gets the same menu_widget dropdown type as the main contact menu.
			toolStripMenuItem.DropDown = new menu_widget(this._frameworkWnd.ComponentContainer);
			ToolStripMenuItem addAddressItem = new ToolStripMenuItem(StringTable.AdrsBook.AddAddress, null, new EventHandler(this.mi_AddAddressBookContact));
			toolStripMenuItem.DropDownItems.Add(addAddressItem);
			ToolStripMenuItem editAddressItem = new ToolStripMenuItem(StringTable.AdrsBook.EditAddress, null, new EventHandler(this.mi_EditAddressBookContact));
			toolStripMenuItem.DropDownItems.Add(editAddressItem);
			ToolStripMenuItem importAddressItem = new ToolStripMenuItem(StringTable.AdrsBook.ImportContact, null, new EventHandler(this.mi_ImportAddressBookContact));
			toolStripMenuItem.DropDownItems.Add(importAddressItem);
			items.Add(toolStripMenuItem);
			this._menuItemsOperation = items.ToArray();
		}

		/// <summary>
		/// Failures here are swallowed without logging, while the MMS handlers below log the
		/// exception.
		/// </summary>
		private void mi_DirectSms_Click(object sender, EventArgs e)
		{
			try
			{
				this._frameworkWnd.ConversationManager.StartDirectSms(this._frameworkWnd.MainWindow);
			}
			catch
			{
			}
		}

		private void mi_Conversion_Click(object sender, EventArgs e)
		{
			try
			{
				this._frameworkWnd.ConversationManager.StartConversation(this._frameworkWnd.MainWindow, ConversationOperation.IM, null);
			}
			catch
			{
			}
		}

		private void mi_Sms_Click(object sender, EventArgs e)
		{
			try
			{
				// SMSManager.smsType is shared static state, so each SMS entry point sets it
				// before starting the conversation: "group" here and "self" in
				// mi_SendSmsToMe_Click.
				SMSManager.smsType = "group";
				this._frameworkWnd.ConversationManager.StartConversation(this._frameworkWnd.MainWindow, ConversationOperation.SMS, null);
			}
			catch
			{
			}
		}

		private void mi_Mms_Click(object sender, EventArgs e)
		{
			try
			{
				this._frameworkWnd.ConversationManager.StartMms(this._frameworkWnd.MainWindow, false, string.Empty, null);
			}
			catch (Exception ex)
			{
				ClientLogger.WriteException(ex);
			}
		}

		/// <summary>
		/// Each address-book handler first runs the main form's addressBook_click and then the
		/// requested action. If the framework window is not a MainForm, the cast throws and the
		/// empty catch swallows it, so nothing happens.
		/// </summary>
		private void mi_AddAddressBookContact(object sender, EventArgs e)
		{
			try
			{
				((MainForm)this._frameworkWnd).addressBook_click(this, null);
				this._frameworkWnd.AddressBookManager.ShowEditAddressBookContact(null);
			}
			catch
			{
			}
		}

		private void mi_EditAddressBookContact(object sender, EventArgs e)
		{
			try
			{
				((MainForm)this._frameworkWnd).addressBook_click(this, null);
				this._frameworkWnd.AddressBookManager.ShowAddressBookTree(this._frameworkWnd);
			}
			catch
			{
			}
		}

		private void mi_ImportAddressBookContact(object sender, EventArgs e)
		{
			try
			{
				((MainForm)this._frameworkWnd).addressBook_click(this, null);
				this._frameworkWnd.AddressBookManager.ImportAdrBook();
			}
			catch
			{
			}
		}

		private void mi_Ivr_Click(object sender, EventArgs e)
		{
			this._frameworkWnd.IVRManager.StartIVR(this._frameworkWnd.MainWindow, null);
		}

		private void mi_File_Click(object sender, EventArgs e)
		{
			this._frameworkWnd.ConversationManager.StartConversation(this._frameworkWnd.MainWindow, ConversationOperation.File, null);
		}

		private void mi_ScheduleSms_Click(object sender, EventArgs e)
		{
			this._frameworkWnd.ConversationManager.ShowScheduleSmsWizard(this._frameworkWnd.MainWindow);
		}

		private void mi_RMatch_Click(object sender, EventArgs e)
		{
			this._frameworkWnd.ContactManager.ShowRadomMatchWindow();
		}

		/// <summary>
		/// Opens an SMS conversation whose only recipient is the current user's own raw URI.
		/// </summary>
		public void mi_SendSmsToMe_Click(object sender, EventArgs e)
		{
			SMSManager.smsType = "self";
			this._frameworkWnd.ConversationManager.StartConversation(this._frameworkWnd.MainWindow, ConversationOperation.SMS, new string[]
			{
				this._frameworkWnd.AccountManager.CurrentUser.Uri.Raw
			});
		}

		public void mi_SendMmsToMe_Click(object sender, EventArgs e)
		{
			try
			{
				this._frameworkWnd.ConversationManager.StartMms(this._frameworkWnd.MainWindow, false, string.Empty, new string[]
				{
					this._frameworkWnd.AccountManager.CurrentUser.Uri.Raw
				});
			}
			catch (Exception ex)
			{
				ClientLogger.WriteException(ex);
			}
		}

		public void mi_SendFileToMe_Click(object sender, EventArgs e)
		{
			this._frameworkWnd.ConversationManager.SendFileToSelf(this._frameworkWnd.MainWindow);
		}

		/// <summary>
		/// Decision order: a lite user gets the phone-binding dialog; otherwise a Binding_Status of
		/// exactly 0 opens the web binding page; otherwise a Mournful carrier status shows a fixed
		/// notice, and any other state opens the mobile-email bind dialog.
		/// </summary>
		public void mi_MobileMail_Click(object sender, EventArgs e)
		{
			if (this._frameworkWnd.AccountManager.CurrentUser.IsLiteUser)
			{
				MobileBindForm form = new MobileBindForm(this._frameworkWnd);
				ControlHelper.ShowDialogCenterOnParent(form, this._frameworkWnd.MainWindow);
			}
			else
			{
				int? bindingStatus = this._frameworkWnd.AccountManager.CurrentUser.MobileMailInfo.Binding_Status;
				// Both conditions are needed because GetValueOrDefault maps null to 0: a null
				// status gives false here, and only an actual 0 gives true.
				bool isStatusZero = bindingStatus.GetValueOrDefault() == 0 && bindingStatus != null;
				if (isStatusZero)
				{
					FunctionHelper.StartFunc(WebFunction.EmailBind, null);
				}
				else
				{
					if (this._user.CarrierStatus == CarrierStatus.Mournful)
					{
						this._frameworkWnd.UnifiedMessageBox.ShowInfo(this._frameworkWnd.MainWindow, "您的手机已停机，无法绑定139邮箱。");
					}
					else
					{
						MobileEmailBindForm bindForm = new MobileEmailBindForm(this._frameworkWnd);
						ControlHelper.ShowDialogCenterOnParent(bindForm, this._frameworkWnd.MainWindow);
					}
				}
			}
		}

		public void mi_Feike_Click(object sender, EventArgs e)
		{
			FunctionHelper.StartFunc(WebFunction.ViewFeiKe, string.Format("SID={0}", this._frameworkWnd.AccountManager.CurrentUser.Sid));
		}

		public void mi_Vip_Click(object sender, EventArgs e)
		{
			this._frameworkWnd.AccountManager.VipManager();
		}

		/// <summary>
		/// Shows the message history for the captured user's InternalId; failures are swallowed.
		/// </summary>
		public void mi_History_Click(object sender, EventArgs e)
		{
			try
			{
				this._frameworkWnd.MessageHistoryManager.ShowMessageHistory(this._frameworkWnd.MainWindow, this._user.InternalId, true);
			}
			catch
			{
			}
		}

		private void mi_CMatch_Click(object sender, EventArgs e)
		{
			this._frameworkWnd.ContactManager.ShowConditionalMatchWindow();
		}

		/// <summary>
		/// Runs once from the constructor. Item enablement is not set here;
		/// _menuItem_DropDownOpening sets it each time the menu opens. The sort item starts with no
		/// submenu, which is attached lazily when the menu opens.
		/// </summary>
		private void buildMenuItem()
		{
			this._menuItem = new ToolStripMenuItem(StringTable.MI_ContactList);
			this._miSort = new ToolStripMenuItem(StringTable.MI_CL_Sort);
			this._miAddContact = new ToolStripMenuItem(StringTable.MI_CL_AddContact, ZenmevioIcons.AddBuddy, new EventHandler(this.miAddContact_Click));
			this._miAddGroup = new ToolStripMenuItem(StringTable.MI_CL_AddGroup, null, new EventHandler(this.miAddGroup_Click));
			this._miImport = new ToolStripMenuItem(StringTable.MI_CL_Import, ZenmevioResources.GetImage("Images.Import.png"), new EventHandler(this.miImport_Click));
			this._miExport = new ToolStripMenuItem(StringTable.MI_CL_Export, ZenmevioResources.GetImage("Images.Export.png"), new EventHandler(this.miExport_Click));
			this._miInviteIIC = new ToolStripMenuItem(StringTable.MI_CL_InviteIIC, null, new EventHandler(this.miInviteIIC_Click));
			this._miBlockBuddy = new ToolStripMenuItem("加入黑名单", ZenmevioPresenceIcons.Instance.BlockIcon, new EventHandler(this._miBlockBuddy_Click));
			this._miBlackList = new ToolStripMenuItem("黑名单管理", null, new EventHandler(this._miBlackList_Click));
			this._miCreatePG = new ToolStripMenuItem(StringTable.MI_Group_Create, null, new EventHandler(this.miCreatePG_Click));
			this._miSearchPG = new ToolStripMenuItem(StringTable.MI_Group_Search, null, new EventHandler(this.miSearchPG_Click));
			this._menuItem.DropDown = new menu_widget(this._frameworkWnd.ComponentContainer);
			this._menuItem.DropDownOpening += this._menuItem_DropDownOpening;
			ToolStripSeparator blackListSeparator = new ToolStripSeparator();
			blackListSeparator.Enabled = false;
			ToolStripSeparator groupSeparator = new ToolStripSeparator();
			groupSeparator.Enabled = false;
			ToolStripSeparator sortSeparator = new ToolStripSeparator();
			groupSeparator.Enabled = false;
			this._menuItem.DropDown.Items.AddRange(new ToolStripItem[]
			{
				this._miAddContact,
				this._miInviteIIC,
				this._miAddGroup,
				this._miBlackList,
				blackListSeparator,
				this._miCreatePG,
				this._miSearchPG,
				groupSeparator,
				this._miSort,
				sortSeparator,
				this._miImport,
				this._miExport
			});
		}

		private void _miBlackList_Click(object sender, EventArgs e)
		{
			// The options page is opened through HandEventSafely rather than a local try/catch.
			UiErrorHelper.HandEventSafely(this._frameworkWnd, delegate
			{
				this._frameworkWnd.ShowOptions("PsBlackList");
			});
		}

		private void _miBlockBuddy_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Passes a null mobile number, so a newly created invite form starts without one, and an
		/// existing one has its number cleared.
		/// </summary>
		private void miInviteIIC_Click(object sender, EventArgs e)
		{
			try
			{
				this.ShowInviteIICWindow(null);
			}
			catch
			{
			}
		}

		/// <summary>
		/// ApplicationException is caught first and shows only its message; any other exception
		/// goes to the generic exception display.
		/// </summary>
		private void miExport_Click(object sender, EventArgs e)
		{
			try
			{
				this._frameworkWnd.ImportExportManager.Export();
			}
			catch (ApplicationException ex)
			{
				this._frameworkWnd.UnifiedMessageBox.ShowError(ex.Message);
			}
			catch (Exception ex)
			{
				this._frameworkWnd.UnifiedMessageBox.ShowException(ex);
			}
		}

		private void miImport_Click(object sender, EventArgs e)
		{
			try
			{
				this._frameworkWnd.ImportExportManager.Import();
			}
			catch (Exception ex)
			{
				this._frameworkWnd.UnifiedMessageBox.ShowException(ex);
			}
		}

		private void miCreatePG_Click(object sender, EventArgs e)
		{
			try
			{
				this._frameworkWnd.PersonalGroupManager.CreatePersonalGroup(this._frameworkWnd.MainWindow);
			}
			catch (Exception ex)
			{
				this._frameworkWnd.UnifiedMessageBox.ShowException(ex);
			}
		}

		private void miSearchPG_Click(object sender, EventArgs e)
		{
			try
			{
				this._frameworkWnd.PersonalGroupManager.SearchGroup(this._frameworkWnd.MainWindow);
			}
			catch (Exception ex)
			{
				this._frameworkWnd.UnifiedMessageBox.ShowException(ex);
			}
		}

		private void miAddGroup_Click(object sender, EventArgs e)
		{
			try
			{
				this.ShowGroupCreateWindow(this._frameworkWnd.MainWindow);
			}
			catch (Exception ex)
			{
				this._frameworkWnd.UnifiedMessageBox.ShowException(ex);
			}
		}

		public void miAddContact_Click(object sender, EventArgs e)
		{
			try
			{
				this.ShowAddBuddyWindow(null, string.Empty, null, string.Empty, null, ContactType.All);
			}
			catch (Exception ex)
			{
				this._frameworkWnd.UnifiedMessageBox.ShowException(ex);
			}
		}

		private void _menuItem_DropDownOpening(object sender, EventArgs e)
		{
			try
			{
				// The sort submenu is borrowed from the contact list control's DisplayMenu the
				// first time it is found missing or empty; reading ContactListControl here also
				// creates the control if needed.
				if (this._miSort.DropDown == null || this._miSort.DropDown.Items.Count == 0)
				{
					this._miSort.DropDown = (ToolStripDropDown)((ContactListControl)this.ContactListControl).DisplayMenu;
				}
				bool isOnline = this._user.Status == UserAccountStatus.Online;
				this._miAddContact.Enabled = isOnline;
				this._miInviteIIC.Enabled = isOnline;
				// Adding a group also needs the contact tree to be grouped by Group, so it stays
				// disabled in other tree views even when online.
				this._miAddGroup.Enabled = (isOnline && this._contactListControl != null && this._contactListControl.CurrentTreeGroupByType == ContactTreeGroupByType.Group);
				this._miImport.Enabled = isOnline;
				this._miExport.Enabled = isOnline;
				this._miBlockBuddy.Enabled = isOnline;
				this._miBlackList.Enabled = isOnline;
				this._miCreatePG.Enabled = isOnline;
				this._miSearchPG.Enabled = isOnline;
			}
			catch (Exception ex)
			{
				this._frameworkWnd.UnifiedMessageBox.ShowException(ex);
			}
		}

		/// <summary>
		/// Supplied by the constructor and never replaced; every manager, window and message box
		/// used here is reached through it.
		/// </summary>
		private IFrameworkWindow _frameworkWnd;

		private ContactListControl _contactListControl;

		/// <summary>
		/// The user as of construction. The online checks and most contact-list calls read this
		/// field.
		/// </summary>
		private User _user;

		private Dictionary<string, ProfileFormVodafone> _profileFormsVodafone;

		private Dictionary<string, ProfileForm> _profileForms;

		private SendRequestForm _sendRequestForm;

		private FrmInviteDredge mFrmInviteDredge = null;

		private BListControlToolbar _toolbar;

		private ToolStripMenuItem _menuItem;

		private ToolStripMenuItem _miAddContact;

		private ToolStripMenuItem _miAddGroup;

		private ToolStripMenuItem _miSort;

		private ToolStripMenuItem _miImport;

		private ToolStripMenuItem _miExport;

		private ToolStripMenuItem _miInviteIIC;

		private ToolStripMenuItem _miBlockBuddy;

		private ToolStripMenuItem _miBlackList;

		/// <summary>
		/// Filled by BuildOperationMenuItems and read by OnOperationMenuItemsOpening; it stays null
		/// until OperationMenuItems is read.
		/// </summary>
		private ToolStripItem[] _menuItemsOperation;

		/// <summary>
		/// The mobile-mail item from the latest build, whose visibility OnOperationMenuItemsOpening
		/// toggles.
		/// </summary>
		private ToolStripItem _tiMobilemail;

		private ToolStripMenuItem _miCreatePG;

		private ToolStripMenuItem _miSearchPG;
	}
}
