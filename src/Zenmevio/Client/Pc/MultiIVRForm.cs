/*
 * Runs the invitation stage of a multi-party voice chat. It shows the current user and one list
 * row per invited participant taken from the owner dialog's IVR list, then follows their status
 * changes while a countdown runs on the start button. InitIVRDialog fills the list and attaches
 * timer, dialog and contact handlers, and OnFormClosed detaches them again. Status changes,
 * countdown expiry and the start button all go through TryStartIVR, which starts the call once at
 * least one participant has accepted. FormatForm then puts the form into its final state, where
 * only the close button is left.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;

namespace Zenmevio.Client.Pc
{
    public partial class MultiIVRForm : IVRFormBase
    {
        /// <summary>
        /// Environment.TickCount taken when the countdown begins; ShowInviteTime subtracts it from
        /// the current tick count to get the elapsed milliseconds.
        /// </summary>
        private int _startTickets;

        public MultiIVRForm(IFrameworkWindow frameworkWnd, IVRManager manager, IVRDialog dialog)
            : base(frameworkWnd, manager, dialog)
        {
            InitializeComponent();
            // The vertical scroll widget is hosted by lstContacts but added to the list's parent
            // panel, so it sits beside the list rather than inside it.
            scroll_widget scrollBar = scroll_maker.instance.vscroll();
            scrollBar.host = lstContacts;
            lstContacts.Parent.Controls.Add(scrollBar);
            this.initComponentRegion();
            lblInviteInfo.Text = "您正在发起飞信语聊，请等待对方接受邀请。";
            // With mnemonics off, an '&' in a nickname, mood phrase or info text is drawn
            // literally instead of being taken as an access-key marker.
            lblBeInviteUsers.UseMnemonic = false;
            lblCurrentUser.UseMnemonic = false;
            lblInviteInfo.UseMnemonic = false;
            lblBeInviteUsers.UseMnemonic = false;
        }

        /// <summary>
        /// Detaches every handler that InitIVRDialog attached, including the one on each
        /// participant's personal info. New delegate instances can be removed because delegates
        /// compare equal by target and method.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            try
            {
                GlobalTimer.Unregister(new EventHandler(ShowInviteTime));
                CurrentUser.PersonalInfo.PropertiesChanged -= new EventHandler<PropertiesChangedEventArgs>(PersonalInfo_PropertiesChanged);
                CurrentUser.Presence.PropertiesChanged -= new EventHandler<PropertiesChangedEventArgs>(Presence_PropertiesChanged);
                CurrentUser.ContactList.ContactsChanged -= new EventHandler<ContactsChangedEventArgs>(ContactList_ContactsChanged);
                OwnerDialog.IVRStatusChange -= new EventHandler<IVREventArgs>(OwnerDialog_IVRStatusChange);
                for (int i = 0; i < OwnerDialog.IVRList.Count; i++)
                {
                    IVR ivr = OwnerDialog.IVRList[i];
                    ivr.Contact.PersonalInfo.PropertiesChanged -= new EventHandler<PropertiesChangedEventArgs>(ContactPersonalInfo_PropertiesChanged);
                }
                base.OnFormClosed(e);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Builds the participant list and starts the countdown. If no invited contact has
        /// EnableIvr, it moves the form straight to its final state.
        /// </summary>
        protected override void InitIVRDialog()
        {
            try
            {
                ShowMyInfo();
                PicOwner.Image = CurrentUser.PersonalInfo.Portrait;
                // Shows the full WaitTime before the first timer tick replaces it with the
                // remaining seconds.
                btnStart.Text = string.Format("开始通话({0}秒后将自动开始)", WaitTime);
                // The start tick must be recorded before the timer is registered, because every
                // ShowInviteTime tick measures elapsed time from it.
                _startTickets = Environment.TickCount;
                GlobalTimer.Register(new EventHandler(ShowInviteTime), this, 10);
                OwnerDialog.IVRStatusChange += new EventHandler<IVREventArgs>(OwnerDialog_IVRStatusChange);
                CurrentUser.PersonalInfo.PropertiesChanged += new EventHandler<PropertiesChangedEventArgs>(PersonalInfo_PropertiesChanged);
                CurrentUser.Presence.PropertiesChanged += new EventHandler<PropertiesChangedEventArgs>(Presence_PropertiesChanged);
                CurrentUser.ContactList.ContactsChanged += new EventHandler<ContactsChangedEventArgs>(ContactList_ContactsChanged);
                lstContacts.CancelImage = Properties.Resources.error;
                lstContacts.IVRItemHeight = 80;
                // Each IVR gets one IVRListItem whose Context is that IVR. GetListItem and the
                // status handler find rows by this reference.
                for (int i = 0; i < OwnerDialog.IVRList.Count; i++)
                {
                    IVR ivr = OwnerDialog.IVRList[i];
                    IVRListItem item = new IVRListItem(lstContacts);
                    item.Description = ZENMEVIOEnums.GetEnumDescription<IVRParticipantStatus>(ivr.Status);
                    item.ShowCancelButton = true;
                    item.Context = ivr;
                    SetContactInfoForItem(item, ivr.Contact);
                    ivr.Contact.PersonalInfo.PropertiesChanged += new EventHandler<PropertiesChangedEventArgs>(ContactPersonalInfo_PropertiesChanged);
                    lstContacts.Items.Add(item);
                    // Separators go only between rows. For example, three participants give five
                    // entries (row, separator, row, separator, row), so code that walks Items must
                    // check the entry's type.
                    if (i < OwnerDialog.IVRList.Count - 1)
                    {
                        lstContacts.Items.Add(new IVRSeperatorItem());
                    }
                }
                lstContacts.IVRNameClick += new EventHandler<IVRListItemEventArgs>(lstContacts_IVRNameClick);
                lstContacts.IVRImageClick += new EventHandler<IVRListItemEventArgs>(lstContacts_IVRImageClick);
                lstContacts.IVRCancelClick += new EventHandler<IVRListItemEventArgs>(lstContacts_IVRCancelClick);
                // When no invited contact has IVR enabled, nobody can accept, so the countdown is
                // stopped and the wait message becomes the final text.
                bool anyIvrEnabled = false;
                foreach (IVR ivr in OwnerDialog.IVRList)
                {
                    if (ivr.Contact.EnableIvr)
                    {
                        anyIvrEnabled = true;
                        break;
                    }
                }
                if (!anyIvrEnabled)
                {
                    GlobalTimer.Unregister(new EventHandler(ShowInviteTime));
                    FormatForm(StringTable.IVR.MsgWaitForAccept);
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Refreshes the row of each changed contact that was invited. GetListItem returns null for
        /// contacts not in the list, and those are skipped.
        /// </summary>
        private void ContactList_ContactsChanged(object sender, ContactsChangedEventArgs e)
        {
            UiErrorHelper.HandEventSafely(FrameworkWindow, new SimpleEventHandler(delegate
            {
                foreach (ContactChangedEventArgs args in e.ContactChangedEventArgsCollection)
                {
                    Contact contact = args.Contact;
                    IVRListItem item = GetListItem(contact);
                    if (item != null)
                    {
                        SetContactInfoForItem(item, contact);
                    }
                }
            }));
        }

        /// <summary>
        /// The sender is the ContactInfo whose handler was attached in InitIVRDialog, and its Owner
        /// is the contact to refresh. Failures are logged.
        /// </summary>
        private void ContactPersonalInfo_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            try
            {
                Contact contact = (sender as ContactInfo).Owner;
                IVRListItem item = GetListItem(contact);
                if (item != null)
                {
                    SetContactInfoForItem(item, contact);
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Scans the list in order, skipping separators, and returns the first row whose IVR
        /// contact is the same reference as the given contact. Any exception during the scan is
        /// swallowed and the result is null.
        /// </summary>
        private IVRListItem GetListItem(Contact contact)
        {
            try
            {
                foreach (object obj in lstContacts.Items)
                {
                    if (obj is IVRListItem && ((obj as IVRListItem).Context as IVR).Contact == contact)
                    {
                        return obj as IVRListItem;
                    }
                }
            }
            catch
            {
            }
            return null;
        }

        private void Presence_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            UiErrorHelper.HandEventSafely(FrameworkWindow, new SimpleEventHandler(delegate
            {
                ShowMyInfo();
            }));
        }

        private void PersonalInfo_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            UiErrorHelper.HandEventSafely(FrameworkWindow, new SimpleEventHandler(delegate
            {
                if (e.ContainsProperty("Portrait"))
                {
                    ControlHelper.FadeinImage(PicOwner, CurrentUser.PersonalInfo.Portrait);
                }
                ShowMyInfo();
            }));
        }

        /// <summary>
        /// Builds the label text from the nickname and, when present, the mood phrase. For example,
        /// nickname "Ann" with phrase "busy" gives "Ann－busy", and an empty phrase gives "Ann".
        /// </summary>
        private void ShowMyInfo()
        {
            string text = CurrentUser.Nickname;
            if (!string.IsNullOrEmpty((string)CurrentUser.Presence.MoodPhrase))
            {
                text = text + "－" + (string)CurrentUser.Presence.MoodPhrase;
            }
            lblCurrentUser.Text = text;
        }

        /// <summary>
        /// Updates the row of the IVR that changed, then checks whether anyone is still being
        /// invited. If nobody is, the call is started or the form is closed out.
        /// </summary>
        private void OwnerDialog_IVRStatusChange(object sender, IVREventArgs e)
        {
            UiErrorHelper.HandEventSafely(FrameworkWindow, new SimpleEventHandler(delegate
            {
                foreach (object obj in lstContacts.Items)
                {
                    if (obj is IVRListItem)
                    {
                        IVRListItem item = obj as IVRListItem;
                        if (e.IVR == (item.Context as IVR))
                        {
                            // Rows of lite-user contacts keep their description, colors and cancel
                            // button.
                            if (e.IVR == null || !e.IVR.Contact.IsLiteUser)
                            {
                                item.Description = ZENMEVIOEnums.GetEnumDescription<IVRParticipantStatus>(e.IVR.Status);
                                // Once a participant has answered in any way, their row no longer
                                // offers a cancel button.
                                item.ShowCancelButton = false;
                                // Accepted rows are recolored. Rejected, cancelled and timed-out
                                // rows are grayed and disabled. Any other status only updates the
                                // description text.
                                switch (e.IVR.Status)
                                {
                                    case IVRParticipantStatus.Accepted:
                                        item.DescriptColor = Color.DarkMagenta;
                                        break;
                                    case IVRParticipantStatus.Rejected:
                                    case IVRParticipantStatus.Cancelled:
                                    case IVRParticipantStatus.Timeout:
                                        item.Image = ImageHelper.ConvertToGrayscale(item.Image);
                                        item.Disable = true;
                                        break;
                                }
                            }
                        }
                    }
                }
                // For example, with three invitees who are accepted, rejected and inviting,
                // nothing happens here. When the third one rejects, nobody is still inviting, and
                // TryStartIVR succeeds because one participant has accepted.
                bool anyInviting = false;
                foreach (IVR ivr in OwnerDialog.IVRList)
                {
                    if (ivr.Status == IVRParticipantStatus.Inviting)
                    {
                        anyInviting = true;
                        break;
                    }
                }
                if (!anyInviting)
                {
                    // A false result means nobody accepted, so the countdown is stopped and the
                    // form ends with the all-cancelled message.
                    if (!TryStartIVR())
                    {
                        GlobalTimer.Unregister(new EventHandler(ShowInviteTime));
                        FormatForm("所有联系人都取消了飞信语聊，请点击关闭结束此次飞信语聊！");
                    }
                    // The window flashes only if the form still exists and is not the active
                    // window, to draw the user's attention to the outcome.
                    if (!this.IsDisposed && !IsActived)
                    {
                        ControlHelper.FlashWindow(this);
                    }
                }
            }));
        }

        /// <summary>
        /// Only sends the cancellation. The row itself changes later, in the status-change handler.
        /// </summary>
        private void lstContacts_IVRCancelClick(object sender, IVRListItemEventArgs e)
        {
            UiErrorHelper.HandEventSafely(FrameworkWindow, new SimpleEventHandler(delegate
            {
                IVR ivr = e.Item.Context as IVR;
                ivr.AsyncSendCancel();
            }));
        }

        /// <summary>
        /// Clicking the picture or the name both open the contact detail for the participant's raw
        /// URI.
        /// </summary>
        private void lstContacts_IVRImageClick(object sender, IVRListItemEventArgs e)
        {
            UiErrorHelper.HandEventSafely(FrameworkWindow, new SimpleEventHandler(delegate
            {
                IVR ivr = e.Item.Context as IVR;
                FrameworkWindow.ContactManager.ShowContactDetail(this, ivr.Contact.Uri.Raw);
            }));
        }

        private void lstContacts_IVRNameClick(object sender, IVRListItemEventArgs e)
        {
            UiErrorHelper.HandEventSafely(FrameworkWindow, new SimpleEventHandler(delegate
            {
                IVR ivr = e.Item.Context as IVR;
                FrameworkWindow.ContactManager.ShowContactDetail(this, ivr.Contact.Uri.Raw);
            }));
        }

        /// <summary>
        /// Runs on each GlobalTimer callback. Elapsed milliseconds are rounded to whole seconds,
        /// and Math.Round rounds halves to even. For example, with WaitTime 60, 30,500 ms gives 30
        /// and a label of 30, while 59,600 ms gives 60 and a remaining time of 0, which ends the
        /// countdown.
        /// </summary>
        private void ShowInviteTime(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(FrameworkWindow, new SimpleEventHandler(delegate
            {
                int elapsedSeconds = Convert.ToInt32(Math.Round((Environment.TickCount - _startTickets) / 1000d));
                btnStart.Text = string.Format("开始通话({0}秒后将自动开始)", WaitTime - elapsedSeconds);
                if (WaitTime - elapsedSeconds <= 0)
                {
                    GlobalTimer.Unregister(new EventHandler(ShowInviteTime));
                    // On expiry, the dialog is marked overtime and every participant still
                    // inviting is set to Timeout before one last attempt to start the call.
                    OwnerDialog.IsOvertime = true;
                    foreach (IVR ivr in OwnerDialog.IVRList)
                    {
                        if (ivr.Status == IVRParticipantStatus.Inviting)
                        {
                            ivr.Status = IVRParticipantStatus.Timeout;
                        }
                    }
                    if (!TryStartIVR())
                    {
                        FormatForm("您的邀请已超时，请关闭后重新邀请！");
                    }
                }
            }));
        }

        /// <summary>
        /// Puts the form into its final state: start and cancel are hidden, and close becomes
        /// visible and the accept button, so Enter closes the form. The info label shows the given
        /// text in a highlight color.
        /// </summary>
        private void FormatForm(string inviteInfo)
        {
            btnCancel.Visible = false;
            btnStart.Visible = false;
            btnClose.Visible = true;
            this.AcceptButton = btnClose;
            lblInviteInfo.ForeColor = Color.DarkOrchid;
            lblInviteInfo.Text = inviteInfo;
        }

        private void PicOwner_Click(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(FrameworkWindow, new SimpleEventHandler(delegate
            {
                FrameworkWindow.ShowOptions(this, "PsGeneral");
            }));
        }

        /// <summary>
        /// Lets the user start before the countdown ends. If nobody has accepted yet, only an
        /// information box is shown and the countdown continues.
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(FrameworkWindow, new SimpleEventHandler(delegate
            {
                if (!TryStartIVR())
                {
                    FrameworkWindow.UnifiedMessageBox.ShowInfo("必须有联系人接受才可以开始IVR会话！");
                }
            }));
        }

        /// <summary>
        /// Closing the form detaches all handlers in OnFormClosed.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Returns true as soon as any participant has accepted, even when the call was already
        /// started. This keeps callers from showing failure messages a second time. The HasStart
        /// check makes sure only the first successful call stops the countdown, starts and closes
        /// the dialog, and shows the callback message. That message joins the service number and
        /// the user's Sid with no separator.
        /// </summary>
        private bool TryStartIVR()
        {
            foreach (IVR ivr in OwnerDialog.IVRList)
            {
                if (ivr.Status == IVRParticipantStatus.Accepted)
                {
                    if (!OwnerDialog.HasStart)
                    {
                        GlobalTimer.Unregister(new EventHandler(ShowInviteTime));
                        OwnerDialog.StartIVR();
                        OwnerDialog.Close();
                        FormatForm(string.Format("请稍后接听来自{0} 的电话",
                            CurrentUser.Configuration.SystemSetting.SvcNoSetting.SvcNoIVR.ToString() + CurrentUser.Sid.ToString()));
                    }
                    return true;
                }
            }
            return false;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Opens the charge-information URL taken from the user's client configuration.
        /// </summary>
        private void linkChargeInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShellHelper.StartUrl(CurrentUser.Configuration.SystemSetting.SysClientSetting.NN_IvrChargeUrl);
        }
    }
}
