/*
 * Shows an outgoing one-to-one voice call invitation: the current user's portrait and name on top,
 * the invited contact's below, a status line and a button to cancel or close. InitIVRDialog reads
 * the first participant of OwnerDialog. If that contact can take the call, the form subscribes to
 * status changes and runs a countdown through GlobalTimer. Otherwise it greys the contact out and
 * shows the reason. A status change stops the countdown and switches the form to its final Close
 * state through FormatForm. Profile and presence handlers keep names and portraits current, and
 * OnFormClosed detaches all of them along with the timer.
 */
using System;
using System.Windows.Forms;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.Theme;
using WelreTia;
using Zenmevio.Client.Utils;
using System.Drawing;
using Zenmevio.Client.Resource;

namespace Zenmevio.Client.Pc
{
    public partial class SingleIVRForm : IVRFormBase
    {
        /// <summary>
        /// Tick count taken when the wait began. ShowInviteTime subtracts it from
        /// Environment.TickCount to get elapsed seconds. It stays 0 when the contact cannot take
        /// the call, because no countdown runs then.
        /// </summary>
        private int _startTickets = 0;
        public SingleIVRForm(IFrameworkWindow frameworkWnd, IVRManager manager, IVRDialog dialog)
            : base(frameworkWnd, manager, dialog)
        {
            InitializeComponent();
            this.initComponentRegion();
            lblInviteInfo.Text = "您正在发起飞信语聊，请等待对方接受邀请。";
            lblContact.UseMnemonic = false;
            lblCurrentUser.UseMnemonic = false;
            lblInviteInfo.UseMnemonic = false;
            // Replaces the designer's CancelButton (btnClose), so Esc clicks btnCancel while the
            // invitation is pending.
            this.CancelButton = btnCancel;
        }
        protected override void InitIVRDialog()
        {
            try
            {
                ShowMyInfo();

                // Only the first participant is used. An empty list throws here, the catch below
                // logs it, and the form is left only partly filled.
                Contact oppositeContact = OwnerDialog.IVRList[0].Contact;
                ShowContactInfo(oppositeContact);

                if (oppositeContact.EnableIvr)
                {
                    // Status changes are only subscribed in this branch. The matching removal in
                    // OnFormClosed runs in every case, which has no effect when nothing was
                    // attached.
                    OwnerDialog.IVRStatusChange += new EventHandler<IVREventArgs>(OwnerDialog_IVRStatusChange);
                    picWait.Image = ZenmevioResources.GetImage("Images.loading1.gif");   //载入动画
                    picWait.Visible = true;
                    pictureBoxError.Visible = false;
                    _startTickets = Environment.TickCount;
                    // Shows the full WaitTime before the first tick, replacing the fixed number in
                    // the designer text.
                    btnCancel.Text = string.Format("点击这里可以取消通话({0}秒后自动取消)", WaitTime);
                    Zenmevio.Utils.GlobalTimer.Register(ShowInviteTime, this, 5);
                }
                else
                {
                    lblStatus.ForeColor = Color.FromArgb(164, 170, 220);
                    lblContact.ForeColor = Color.FromArgb(164, 170, 220);
                    btnCancel.Visible = false;
                    btnClose.Visible = true;
                    this.AcceptButton = btnClose;
                    picWait.Visible = false;
                    pictureBoxError.Visible = true;
                    pictureBoxError.Image = global::Zenmevio.Client.Pc.Properties.Resources.error;
                    // Checks run in order: a lite user first, then an inactive carrier, and
                    // otherwise the generic disabled message.
                    if (oppositeContact.IsLiteUser)
                    {
                        lblStatus.Text = StringTable.IVR.MsgLiteUser;
                    }
                    else if (oppositeContact.CarrierStatus == CarrierStatus.Inactive)
                    {
                        lblStatus.Text = StringTable.IVR.MsgMobilePaused;
                    }
                    else
                    {
                        lblStatus.Text = StringTable.IVR.MsgIvrDisabled;
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void ShowContactInfo(Contact contact)
        {
            if (contact.EnableIvr)
            {
                picContact.Image = contact.PersonalInfo.Portrait;
            }
            else
            {
                // A grey portrait marks a contact who cannot take the call, matching the dimmed
                // labels set in InitIVRDialog.
                picContact.Image = Zenmevio.Utils.ImageHelper.ConvertToGrayscale(contact.PersonalInfo.Portrait);
            }
            // picContact_Click reads this raw URI string back from Tag.
            picContact.Tag = contact.Uri.Raw;
            ShowContactNameInfo(contact);
            contact.PersonalInfo.PropertiesChanged += Contact_PropertiesChanged;
            contact.Presence.PropertiesChanged += Contact_Presence_PropertiesChanged;
        }

        private void Contact_Presence_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            // Only a MoodPhrase change redraws the name line. Other presence changes are ignored.
            if (e.ContainsAnyOfProperties("MoodPhrase"))
            {
                Contact contact = (sender as ContactPresence).Owner;
                ShowContactNameInfo(contact);
            }
        }

        /// <summary>
        /// The name line is refreshed on every profile change. The portrait is faded in only when
        /// Portrait changed, and it stays grey when IVR is disabled.
        /// </summary>
        private void Contact_PropertiesChanged(object sender, PropertiesChangedEventArgs ev)
        {
            var contact = (sender as ContactInfo).Owner;
            if (ev.ContainsProperty("Portrait"))
            {
                if (contact.EnableIvr)
                {
                    ControlHelper.FadeinImage(picContact, contact.PersonalInfo.Portrait);
                }
                else
                {
                    ControlHelper.FadeinImage(picContact, Zenmevio.Utils.ImageHelper.ConvertToGrayscale(contact.PersonalInfo.Portrait));
                }
            }
            ShowContactNameInfo(contact);
        }

        private void ShowContactNameInfo(Contact contact)
        {
            // Example: name "Ann" with mood "busy" gives "Ann－busy". An empty or null mood shows
            // the name alone.
            string displayInfo = contact.DisplayName;
            if (!string.IsNullOrEmpty(contact.Presence.MoodPhrase))
            {
                displayInfo += "－" + contact.Presence.MoodPhrase;
            }
            lblContact.Text = displayInfo;
        }

        private void ShowMyInfo()
        {
            PicOwner.Image = CurrentUser.PersonalInfo.Portrait;
            ShowMyNameInfo();
            CurrentUser.PersonalInfo.PropertiesChanged += PersonalInfo_PropertiesChanged;
            CurrentUser.Presence.PropertiesChanged += Presence_PropertiesChanged;
        }

        private void PersonalInfo_PropertiesChanged(object sender, PropertiesChangedEventArgs ev)
        {
            if (ev.ContainsProperty("Portrait"))
            {
                ControlHelper.FadeinImage(PicOwner, CurrentUser.PersonalInfo.Portrait);
            }
            ShowMyNameInfo();
        }

        private void Presence_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            ShowMyNameInfo();
        }

        private void ShowMyNameInfo()
        {
            string displayInfo = CurrentUser.Nickname;
            if (!string.IsNullOrEmpty(CurrentUser.Presence.MoodPhrase))
            {
                displayInfo += "－" + CurrentUser.Presence.MoodPhrase;
            }
            lblCurrentUser.Text = displayInfo;
        }

        void OwnerDialog_IVRStatusChange(object sender, IVREventArgs e)
        {
            // Stops the countdown first, so later ticks cannot overwrite the final state or mark
            // the dialog overtime.
            if (Zenmevio.Utils.GlobalTimer.IsHandlerRegistered(ShowInviteTime))
            {
                Zenmevio.Utils.GlobalTimer.Unregister(ShowInviteTime);
            }
            if (OwnerDialog.IsClosed)
                return;

            string status = ZENMEVIOEnums.GetEnumDescription(e.IVR.Status);
            string inviteInfo = string.Empty;

            // Any other status leaves inviteInfo empty. FormatForm then clears lblInviteInfo but
            // still shows the status description and switches to Close.
            switch (e.IVR.Status)
            {
                case IVRParticipantStatus.Accepted:
                    // The number shown is the configured service number followed directly by the
                    // user's Sid.
                    inviteInfo = string.Format("{0}已经接受邀请，请稍后接听来自{1} 的电话。",
                        e.IVR.Contact.DisplayName, CurrentUser.Configuration.SystemSetting.SvcNoSetting.SvcNoIVR.ToString() + CurrentUser.Sid);
                    OwnerDialog.StartIVR();
                    OwnerDialog.IsAccepted = true;
                    picWait.Image = ThemeManager.GetImage("IVR_OnThePhone.gif");
                    break;
                case IVRParticipantStatus.Reject:
                // InsufficientBalance falls through and shows the same rejection text as Reject.
                case IVRParticipantStatus.InsufficientBalance:
                    inviteInfo = string.Format("{0}拒绝了您的语聊邀请！", e.IVR.Contact.DisplayName);
                    OwnerDialog.IsCanceled = true;
                    picWait.Image = ThemeManager.GetImage("IVR_Refuse.png");
                    break;
                case IVRParticipantStatus.Overtime:
                    OwnerDialog.IsOvertime = true;
                    inviteInfo = "您的邀请已超时，请关闭后重新邀请！";
                    break;
            }

            FormatForm(status, inviteInfo);
        }

        private void ShowInviteTime(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(FrameworkWindow, () =>
            {
                // Elapsed time is rounded to whole seconds. Example: 7,400 ms gives 7, so the
                // label shows WaitTime minus 7. Int subtraction keeps the difference correct
                // across a TickCount wrap.
                int result = Convert.ToInt32(Math.Round((double)(Environment.TickCount - _startTickets) / 1000));
                btnCancel.Text = string.Format("点击这里可以取消通话({0}秒后自动取消)", WaitTime - result);
                // Once the remaining time reaches zero or less, the timer is removed and both the
                // participant and the dialog are marked overtime.
                if (WaitTime - result <= 0)
                {
                    Zenmevio.Utils.GlobalTimer.Unregister(ShowInviteTime);
                    OwnerDialog.IVRList[0].Status = IVRParticipantStatus.Overtime;
                    OwnerDialog.IsOvertime = true;
                }
            });
        }

        private void FormatForm(string status, string inviteInfo)
        {
            // Puts the form in its final state: status and info shown, Cancel hidden, and Close
            // made the accept button.
            lblStatus.ForeColor = Color.DarkOrchid;
            lblStatus.Text = status;
            lblInviteInfo.ForeColor = Color.DarkOrchid;
            lblInviteInfo.Text = inviteInfo;
            btnCancel.Visible = false;
            btnClose.Visible = true;
            this.AcceptButton = btnClose;

            // Flashes the window only when it is still alive and not active, so a user in another
            // window notices the result.
            if (!this.IsDisposed && !IsActived)
            {
                ControlHelper.FlashWindow(this);
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Detaches every handler attached in InitIVRDialog, ShowMyInfo and ShowContactInfo.
            // Without this, the long-lived user and contact objects would keep calling into a
            // closed form.
            Zenmevio.Utils.GlobalTimer.Unregister(ShowInviteTime);
            OwnerDialog.IVRStatusChange -= OwnerDialog_IVRStatusChange;
            CurrentUser.PersonalInfo.PropertiesChanged -= PersonalInfo_PropertiesChanged;
            CurrentUser.Presence.PropertiesChanged -= Presence_PropertiesChanged;
            // Reads the same first participant that ShowContactInfo subscribed to.
            Contact contact = OwnerDialog.IVRList[0].Contact;
            contact.PersonalInfo.PropertiesChanged -= Contact_PropertiesChanged;
            contact.Presence.PropertiesChanged -= Contact_Presence_PropertiesChanged;
            base.OnFormClosed(e);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Close runs OnFormClosed, which removes the timer and all subscriptions.
            UiErrorHelper.HandEventSafely(FrameworkWindow, () => this.Close());
        }

        private void picContact_Click(object sender, EventArgs e)
        {
            // Uses the URI string stored in Tag by ShowContactInfo.
            UiErrorHelper.HandEventSafely(FrameworkWindow, () => FrameworkWindow.ContactManager.ShowContactDetail(this, (sender as BizControls.DisplayPortrait).Tag as string));
        }

        private void PicCurrentUser_Click(object sender, EventArgs e)
        {
            // Opens the options window with the "PsGeneral" page key.
            UiErrorHelper.HandEventSafely(FrameworkWindow,
                                     () => FrameworkWindow.ShowOptions(this, "PsGeneral"));
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void linkChargeInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the charge information URL from the system client settings.
            ShellHelper.StartUrl(CurrentUser.Configuration.SystemSetting.SysClientSetting.NN_IvrChargeUrl);
        }
    }
}
