/*
 * An options page for password-related links and contact permissions: who may add the user as a
 * buddy, stranger contact, offline stranger messages, and two voice-chat invitation combos. The
 * constructor builds the designer controls, fills the buddy combo, and only then subscribes the
 * change handlers that set Modified. UpdateData(false) loads the current user's GlobalPermission
 * and UserSetting values into the controls, and UpdateData(true) validates the input and writes
 * them back. The second combo only offers a prefix of the first combo's options. The
 * stranger-block checkbox disables and resets that combo and the offline-message radios.
 */
namespace Zenmevio.Client.Pc.Options
{
    using Zenmevio.Client;
    using WelreTia;
    using Zenmevio.Client.Pc;
    using Zenmevio.Client.Pc.Controls;
    using Zenmevio.Client.Pc.Utils;
    using Zenmevio.Client.Pc.Properties;
    using Zenmevio.Client.Resource;
    using Zenmevio.Common.Permission;
    using Zenmevio.Client.Utils;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class PsPassControl : OptionsControlBase
    {
        /// <summary>
        /// The full three-entry option list (values 0, 1, 2) for xcbIvrBuddy, kept so
        /// ReFillIvrElseComboBox can copy a prefix of it into xcbIvrElse.
        /// </summary>
        private ValueNameDescList<int> _listIvrBuddy;
        /// <summary>
        /// Source of the account manager, current user, message box and entry point control; it is
        /// set before InitializeComponent runs and every other member depends on it.
        /// </summary>
        private IFrameworkWindow _frameworkWindow;
        private System.ComponentModel.IContainer components;
        private XLabel lbRule;
        private XComboBox xcbIvrElse;
        private XComboBox xcbIvrBuddy;
        private System.Windows.Forms.CheckBox cbStrangerBlock;
        private System.Windows.Forms.RadioButton rbRejectAll;
        private System.Windows.Forms.RadioButton rbNeedApply;
        private System.Windows.Forms.RadioButton rbAgreeAll;
        private XLabel lbAddBuddyTip;
        private System.Windows.Forms.GroupBox groupBoxValidate;
        private System.Windows.Forms.GroupBox groupXenoSetting;
        private System.Windows.Forms.GroupBox groupBoxSoundChat;
        private XLabel xLabel2;
        private XLabel xLabel1;
        private XLabel lbReceiveType;
        private System.Windows.Forms.RadioButton rbStrangerReject;
        private System.Windows.Forms.RadioButton rbReceiveNext;
        private System.Windows.Forms.GroupBox groupBoxSafeProtect;
        private XLabel labShow;
        private System.Windows.Forms.GroupBox groupBoxChangePass;
        private System.Windows.Forms.LinkLabel linkLabChangePass;
        private XLabel labPassShow;
        private System.Windows.Forms.LinkLabel linkSetting;
        private XLabel labSafe;
        private XTextBox tbxSafeMail;
        private System.Windows.Forms.PictureBox pictureBox;

        /// <summary>
        /// Reads AccountManager.CurrentUser on each access rather than caching it, the same as
        /// CurrentUser below, so both always see whichever user is current.
        /// </summary>
        private User _user => this._frameworkWindow.AccountManager.CurrentUser;

        public PsPassControl(IFrameworkWindow iFrameworkWindow)
        {
            this._frameworkWindow = iFrameworkWindow;
            // InitializeComponent wires xcbIvrBuddy_SelectedIndexChanged, so binding the list in
            // initIvrBuddyComboBox already fills xcbIvrElse through ReFillIvrElseComboBox.
            this.InitializeComponent();
            this.initIvrBuddyComboBox();
            // Subscribed last so that filling the combos during construction does not run
            // uiData_Changed and mark the page as modified.
            this.HandleUiEvent();
        }

        /// <summary>
        /// Rebuilds xcbIvrElse from the first SelectedIndex+1 entries of _listIvrBuddy and keeps
        /// the old selection where it still fits. For example, with buddy index 1 the list holds
        /// entries 0 and 1, and a previous index of 2 is clamped to 1. With no buddy selection
        /// (-1), the list is empty, newIndex is -1, and no selection is set.
        /// </summary>
        private void ReFillIvrElseComboBox()
        {
            int selectedIndex = this.xcbIvrBuddy.SelectedIndex;
            int index = this.xcbIvrElse.SelectedIndex;
            ValueNameDescList<int> list = new ValueNameDescList<int>();
            for (int i = 0; i <= selectedIndex; i++)
            {
                list.Add(this._listIvrBuddy[i]);
            }
            OptionsControlBase.InnerSetListControlDataSource((ListControl) this.xcbIvrElse, list);
            int newIndex = Math.Min(index, list.Count - 1);
            if (newIndex >= 0)
            {
                this.xcbIvrElse.SelectedIndex = newIndex;
            }
        }

        private void initIvrBuddyComboBox()
        {
            ValueNameDescList<int> list = new ValueNameDescList<int>();
            list.Add(0, StringTable.Permission.Ivr_Reject);
            list.Add(1, StringTable.Permission.Ivr_NeedApply);
            list.Add(2, StringTable.Permission.Ivr_Permit);
            this._listIvrBuddy = list;
            OptionsControlBase.InnerSetListControlDataSource((ListControl) this.xcbIvrBuddy, list);
        }

        private void HandleUiEvent()
        {
            this.rbAgreeAll.CheckedChanged += new EventHandler(this.uiData_Changed);
            this.rbNeedApply.CheckedChanged += new EventHandler(this.uiData_Changed);
            this.rbRejectAll.CheckedChanged += new EventHandler(this.uiData_Changed);
            this.cbStrangerBlock.CheckedChanged += new EventHandler(this.uiData_Changed);
            this.xcbIvrBuddy.SelectedIndexChanged += new EventHandler(this.uiData_Changed);
            this.xcbIvrElse.SelectedIndexChanged += new EventHandler(this.uiData_Changed);
            this.rbReceiveNext.CheckedChanged += new EventHandler(this.uiData_Changed);
            this.rbStrangerReject.CheckedChanged += new EventHandler(this.uiData_Changed);
        }

        /// <summary>
        /// Runs for every tracked radio, checkbox and combo change, including the radio being
        /// unchecked; setting Modified is idempotent, so duplicate events do no harm.
        /// </summary>
        private void uiData_Changed(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(this._frameworkWindow, new SimpleEventHandler(() => {
                this.Modified = true;
            }));
        }

        private void PsPassControl_Load(object sender, EventArgs e)
        {
            this.lbRule.Text = StringTable.Password.PasswordRules;
            // Voice chat settings are editable only when the user has the C_Ivr capability and is
            // online.
            this.groupBoxSoundChat.Enabled = this._user.Capability.C_Ivr && this._user.Status == UserAccountStatus.Online;
            if (this._user.IsLiteUser)
            {
                // Lite users get fixed combo values (buddy 2, other 0); setting the buddy combo
                // first refills the other combo before its value is set.
                this.xcbIvrBuddy.SelectedValue = 2;
                this.xcbIvrElse.SelectedValue = 0;
            }
            // When a password question is already set, the prompt label is hidden and the texts
            // are changed to match the query link used in linkSetting_LinkClicked.
            if (this._user.Configuration.UserSetting.SetPwdQuestion)
            {
                this.SetLabSafeInCenter();
                this.labShow.Visible = false;
                this.labSafe.Text = "您已经对您的密码设置了密码保护";
                this.linkSetting.Text = "查看密码保护状态";
            }
        }

        /// <summary>
        /// Vertically centres labSafe and pictureBox in their group box using integer division:
        /// with the designer height 79 and a control height of 16, y = (79 - 16) / 2 = 31. The X
        /// positions are kept.
        /// </summary>
        private void SetLabSafeInCenter()
        {
            this.labSafe.Location = new Point(this.labSafe.Location.X, (this.groupBoxSafeProtect.Height - this.labSafe.Height) / 2);
            this.pictureBox.Location = new Point(this.pictureBox.Location.X, (this.groupBoxSafeProtect.Height - this.pictureBox.Height) / 2);
        }

        private User CurrentUser
        {
            get
            {
                return this._frameworkWindow.AccountManager.CurrentUser;
            }
        }

        private void btnChangePassword_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Re-saves the latest account when it stores its password and reloads the entry point's
        /// account list; any exception there is only logged, so the data reload and success message
        /// still follow.
        /// </summary>
        private void op_Successed(object sender, EventArgs e)
        {
            try
            {
                if (UserAccounts.LastestAccount.SavePassword)
                {
                    UserAccounts.TrySaveLastestAccount(true);
                    ((EntryPointControl) this._frameworkWindow.AccountManager.EntryPointControl).LoadUserAccounts();
                }
            }
            catch (Exception exception)
            {
                ClientLogger.WriteGeneral("Save new password failed.", exception.ToString(), 10);
            }
            this.UpdateData(false);
            this._frameworkWindow.UnifiedMessageBox.ShowInfo(this, StringTable.PersonalInfo.MsgChangePassword_200);
        }

        private void op_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            // Shows the failure text together with the error's Summary.
            this._frameworkWindow.UnifiedMessageBox.ShowError(this, StringTable.PersonalInfo.MsgChangePassword_Failed, e.Summary);
        }

        /// <summary>
        /// Returns false only when CheckUserInput rejects the input, and then Modified is left
        /// unchanged. Both paths end by clearing Modified.
        /// </summary>
        public override bool UpdateData(bool update)
        {
            if (update)
            {
                // Validation runs before anything is written, so a rejected save changes none of
                // the permissions.
                if (!this.CheckUserInput())
                {
                    return false;
                }
                // If no buddy radio is checked, the buddy permission's ProposedValue is left as it
                // was.
                if (this.rbAgreeAll.Checked)
                {
                    this._user.GlobalPermission[PermissionPointName.LetMeAddYou_Because_Buddy].Value.ProposedValue = (int) PermissionValueOnlyBuddy.AllowToBuddyToMe;
                }
                else if (this.rbNeedApply.Checked)
                {
                    this._user.GlobalPermission[PermissionPointName.LetMeAddYou_Because_Buddy].Value.ProposedValue = (int) PermissionValueOnlyBuddy.NeedApplyWhenBuddyToMe;
                }
                else if (this.rbRejectAll.Checked)
                {
                    this._user.GlobalPermission[PermissionPointName.LetMeAddYou_Because_Buddy].Value.ProposedValue = (int) PermissionValueOnlyBuddy.RejectWhenBuddyToMe;
                }
                if (this.cbStrangerBlock.Checked)
                {
                    this._user.GlobalPermission[PermissionPointName.LetMeAddYou_Because_Stranger].Value.ProposedValue = (int) PermissionValueOnlyStranger.RejectStranger;
                }
                else
                {
                    this._user.GlobalPermission[PermissionPointName.LetMeAddYou_Because_Stranger].Value.ProposedValue = (int) PermissionValueOnlyStranger.AllowStranger;
                }
                if (this.rbReceiveNext.Checked)
                {
                    // Unlike the permissions, which get a ProposedValue, this setting's Value is
                    // assigned directly.
                    this.CurrentUser.Configuration.UserSetting.SaveXenoMessage.Value = (int) PermissionValueOfXenoMessage.NextMomentOnline;
                }
                else
                {
                    this.CurrentUser.Configuration.UserSetting.SaveXenoMessage.Value = (int) PermissionValueOfXenoMessage.NotReceiveOnline;
                }
                // The two combo selections are collapsed into one Ivr permission value by
                // getIvrValue.
                int ivrValue = this.getIvrValue();
                this._user.GlobalPermission[PermissionPointName.Ivr].Value.ProposedValue = ivrValue;
            }
            else
            {
                // Each assignment here raises uiData_Changed; Modified is cleared at the end, so
                // loading does not count as an edit.
                if ((int) this._user.GlobalPermission[PermissionPointName.LetMeAddYou_Because_Buddy].Value == (int) PermissionValueOnlyBuddy.AllowToBuddyToMe)
                {
                    this.rbAgreeAll.Checked = true;
                }
                else if ((int) this._user.GlobalPermission[PermissionPointName.LetMeAddYou_Because_Buddy].Value == (int) PermissionValueOnlyBuddy.NeedApplyWhenBuddyToMe)
                {
                    this.rbNeedApply.Checked = true;
                }
                else if ((int) this._user.GlobalPermission[PermissionPointName.LetMeAddYou_Because_Buddy].Value == (int) PermissionValueOnlyBuddy.RejectWhenBuddyToMe)
                {
                    this.rbRejectAll.Checked = true;
                }
                // Any stranger value other than AllowStranger is shown as blocked.
                if ((int) this._user.GlobalPermission[PermissionPointName.LetMeAddYou_Because_Stranger].Value == (int) PermissionValueOnlyStranger.AllowStranger)
                {
                    this.cbStrangerBlock.Checked = false;
                }
                else
                {
                    this.cbStrangerBlock.Checked = true;
                }
                // Only a stored 0 selects receive-next; any other value selects reject.
                if (this.CurrentUser.Configuration.UserSetting.SaveXenoMessage.Value == 0)
                {
                    this.rbReceiveNext.Checked = true;
                }
                else
                {
                    this.rbStrangerReject.Checked = true;
                }
                this.selectIvr();
                // Runs after selectIvr so that a blocked stranger setting overrides the loaded
                // xcbIvrElse value and radio choice.
                this.DoEnableIvrElse();
            }
            this.Modified = false;
            return true;
        }

        /// <summary>
        /// While stranger blocking is on, the other combo and both offline-message radios are
        /// disabled, and the combo is forced to 0 and receive-next is checked. Unticking only
        /// re-enables them and does not restore earlier values. Any exception is swallowed.
        /// </summary>
        private void DoEnableIvrElse()
        {
            try
            {
                this.xcbIvrElse.Enabled = !this.cbStrangerBlock.Checked;
                this.rbStrangerReject.Enabled = !this.cbStrangerBlock.Checked;
                this.rbReceiveNext.Enabled = !this.cbStrangerBlock.Checked;
                if (this.cbStrangerBlock.Checked)
                {
                    this.xcbIvrElse.SelectedValue = 0;
                    this.rbReceiveNext.Checked = true;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets the buddy combo before the other combo each time, because changing the buddy combo
        /// rebuilds the other combo's list. A value that matches no case leaves both combos
        /// unchanged.
        /// </summary>
        private void selectIvr()
        {
            switch (((PermissionValue_Ivr) this._user.GlobalPermission[PermissionPointName.Ivr].Value.Value))
            {
                case PermissionValue_Ivr.RejectBuddyIvr_NoShowPhone:
                    this.xcbIvrBuddy.SelectedValue = 0;
                    this.xcbIvrElse.SelectedValue = 0;
                    break;

                case PermissionValue_Ivr.NeedApplyBuddyIvr_NoShowPhone:
                    this.xcbIvrBuddy.SelectedValue = 1;
                    this.xcbIvrElse.SelectedValue = 0;
                    break;

                case PermissionValue_Ivr.NeedApplyBuddyIvr_ShowPhone:
                    this.xcbIvrBuddy.SelectedValue = 1;
                    this.xcbIvrElse.SelectedValue = 1;
                    break;

                case PermissionValue_Ivr.AllowBuddyIvr_NoShowPhone:
                    this.xcbIvrBuddy.SelectedValue = 2;
                    this.xcbIvrElse.SelectedValue = 0;
                    break;

                case PermissionValue_Ivr.AllowBuddyIvr_ShowPhone:
                    this.xcbIvrBuddy.SelectedValue = 2;
                    this.xcbIvrElse.SelectedValue = 1;
                    break;

                case PermissionValue_Ivr.AllowBuddyIvr_HidePhone:
                    this.xcbIvrBuddy.SelectedValue = 2;
                    this.xcbIvrElse.SelectedValue = 2;
                    break;
            }
        }

        /// <summary>
        /// Maps the pair of combo values to a single number. A null selection counts as -1. Buddy 2
        /// gives 1, 2 or 3 for other 2, 1 or anything else. Buddy 1 gives 4 for other 1 and 5
        /// otherwise. Any other buddy value, including 0 and -1, gives 0. For example, buddy 2 with
        /// other 0 returns 3.
        /// </summary>
        private int getIvrValue()
        {
            int ivrValue = 0;
            int buddyValue = (this.xcbIvrBuddy.SelectedValue == null) ? -1 : ((int) this.xcbIvrBuddy.SelectedValue);
            int elseValue = (this.xcbIvrElse.SelectedValue == null) ? -1 : ((int) this.xcbIvrElse.SelectedValue);
            if (buddyValue == 2)
            {
                if (elseValue == 2)
                {
                    ivrValue = 1;
                }
                else if (elseValue == 1)
                {
                    ivrValue = 2;
                }
                else
                {
                    ivrValue = 3;
                }
            }
            else if (buddyValue == 1)
            {
                if (elseValue == 1)
                {
                    ivrValue = 4;
                }
                else
                {
                    ivrValue = 5;
                }
            }
            else
            {
                ivrValue = 0;
            }
            return ivrValue;
        }

        private void xcbIvrBuddy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps the other combo's choices no wider than the buddy choice.
            this.ReFillIvrElseComboBox();
        }

        private void groupBox2_Enter(object sender, EventArgs e)
        {
        }

        private void cbStrangerBlock_CheckedChanged(object sender, EventArgs e)
        {
            this.DoEnableIvrElse();
        }

        private void xcbIvrBuddy_MouseHover(object sender, EventArgs e)
        {
            // Both combos show the same balloon text and title on hover.
            BalloonHelper.ShowBallon(this.xcbIvrBuddy, "和您的好友手机聊天，免长途费。", "友情提示", ToolTipIcon.Info, 0x5dc);
        }

        private void xcbIvrElse_MouseHover(object sender, EventArgs e)
        {
            BalloonHelper.ShowBallon(this.xcbIvrElse, "和您的好友手机聊天，免长途费。", "友情提示", ToolTipIcon.Info, 0x5dc);
        }

        private void linkLabChangePass_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the server-provided password change URL, passing the current user's
            // credentials.
            ShellHelper.StartUrl(this._user.Configuration.SystemSetting.ServerUriSetting.UrlUpdatePwd, this._frameworkWindow.AccountManager.CurrentUser.Credentials);
        }

        /// <summary>
        /// The URL depends on SetPwdQuestion: the set URL when no question exists and the query URL
        /// otherwise, matching the link text chosen on load.
        /// </summary>
        private void linkSetting_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (!this._user.Configuration.UserSetting.SetPwdQuestion)
            {
                ShellHelper.StartUrl(this._user.Configuration.SystemSetting.ServerUriSetting.UrlSetPwdQuestion, this.CurrentUser.Credentials);
            }
            else
            {
                ShellHelper.StartUrl(this._user.Configuration.SystemSetting.ServerUriSetting.UrlQueryPwdQuestion, this.CurrentUser.Credentials);
            }
        }

        /// <summary>
        /// Disposes the designer container when one exists; the field is never assigned in the code
        /// shown, so normally only the base disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: each group box suspends layout while its children are configured and is
        /// resumed at the end. lbRule and tbxSafeMail start hidden, and rbReceiveNext starts
        /// checked. xcbIvrBuddy's SelectedIndexChanged is wired here, before the constructor binds
        /// its list.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbRule = new XLabel();
            this.xcbIvrElse = new XComboBox();
            this.xcbIvrBuddy = new XComboBox();
            this.cbStrangerBlock = new System.Windows.Forms.CheckBox();
            this.rbRejectAll = new System.Windows.Forms.RadioButton();
            this.rbNeedApply = new System.Windows.Forms.RadioButton();
            this.rbAgreeAll = new System.Windows.Forms.RadioButton();
            this.lbAddBuddyTip = new XLabel();
            this.groupBoxValidate = new System.Windows.Forms.GroupBox();
            this.tbxSafeMail = new XTextBox();
            this.groupXenoSetting = new System.Windows.Forms.GroupBox();
            this.rbStrangerReject = new System.Windows.Forms.RadioButton();
            this.rbReceiveNext = new System.Windows.Forms.RadioButton();
            this.lbReceiveType = new XLabel();
            this.groupBoxSoundChat = new System.Windows.Forms.GroupBox();
            this.xLabel2 = new XLabel();
            this.xLabel1 = new XLabel();
            this.groupBoxSafeProtect = new System.Windows.Forms.GroupBox();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.linkSetting = new System.Windows.Forms.LinkLabel();
            this.labSafe = new XLabel();
            this.labShow = new XLabel();
            this.groupBoxChangePass = new System.Windows.Forms.GroupBox();
            this.linkLabChangePass = new System.Windows.Forms.LinkLabel();
            this.labPassShow = new XLabel();
            this.groupBoxValidate.SuspendLayout();
            this.groupXenoSetting.SuspendLayout();
            this.groupBoxSoundChat.SuspendLayout();
            this.groupBoxSafeProtect.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) this.pictureBox).BeginInit();
            this.groupBoxChangePass.SuspendLayout();
            base.SuspendLayout();
            this.lbRule.BorderColor = Color.Empty;
            this.lbRule.ButtonBorderStyle = ButtonBorderStyle.None;
            this.lbRule.ForeColor = Color.Red;
            this.lbRule.Location = new Point(0x14f, -18);
            this.lbRule.Name = "lbRule";
            this.lbRule.Size = new Size(0x15b, 0x3b);
            this.lbRule.TabIndex = 9;
            this.lbRule.Text = "lbRule";
            this.lbRule.TextAlign = ContentAlignment.MiddleLeft;
            this.lbRule.Visible = false;
            this.xcbIvrElse.BackColor = Color.White;
            this.xcbIvrElse.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.xcbIvrElse.EmptyTextTip = "";
            this.xcbIvrElse.EmptyTextTipColor = Color.DarkGray;
            this.xcbIvrElse.FormattingEnabled = true;
            this.xcbIvrElse.Location = new Point(0xf6, 0x33);
            this.xcbIvrElse.Name = "xcbIvrElse";
            this.xcbIvrElse.Size = new Size(0x80, 20);
            this.xcbIvrElse.TabIndex = 2;
            this.xcbIvrElse.MouseHover += new EventHandler(this.xcbIvrElse_MouseHover);
            this.xcbIvrBuddy.BackColor = Color.White;
            this.xcbIvrBuddy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.xcbIvrBuddy.EmptyTextTip = "";
            this.xcbIvrBuddy.EmptyTextTipColor = Color.DarkGray;
            this.xcbIvrBuddy.FormattingEnabled = true;
            this.xcbIvrBuddy.Location = new Point(0xf6, 20);
            this.xcbIvrBuddy.Name = "xcbIvrBuddy";
            this.xcbIvrBuddy.Size = new Size(0x80, 20);
            this.xcbIvrBuddy.TabIndex = 1;
            this.xcbIvrBuddy.MouseHover += new EventHandler(this.xcbIvrBuddy_MouseHover);
            this.xcbIvrBuddy.SelectedIndexChanged += new EventHandler(this.xcbIvrBuddy_SelectedIndexChanged);
            this.cbStrangerBlock.AutoSize = true;
            this.cbStrangerBlock.Location = new Point(0x1d, 0x18);
            this.cbStrangerBlock.Name = "cbStrangerBlock";
            this.cbStrangerBlock.Size = new Size(0x84, 0x10);
            this.cbStrangerBlock.TabIndex = 0;
            this.cbStrangerBlock.Text = "拒绝陌生人和我联系";
            this.cbStrangerBlock.UseVisualStyleBackColor = true;
            this.cbStrangerBlock.CheckedChanged += new EventHandler(this.cbStrangerBlock_CheckedChanged);
            this.rbRejectAll.AutoSize = true;
            this.rbRejectAll.Location = new Point(0x121, 0x37);
            this.rbRejectAll.Name = "rbRejectAll";
            this.rbRejectAll.Size = new Size(0x47, 0x10);
            this.rbRejectAll.TabIndex = 2;
            this.rbRejectAll.TabStop = true;
            this.rbRejectAll.Text = "全部拒绝";
            this.rbRejectAll.UseVisualStyleBackColor = true;
            this.rbNeedApply.AutoSize = true;
            this.rbNeedApply.Location = new Point(0x98, 0x37);
            this.rbNeedApply.Name = "rbNeedApply";
            this.rbNeedApply.Size = new Size(0x5f, 0x10);
            this.rbNeedApply.TabIndex = 1;
            this.rbNeedApply.TabStop = true;
            this.rbNeedApply.Text = "需要向我申请";
            this.rbNeedApply.UseVisualStyleBackColor = true;
            this.rbAgreeAll.AutoSize = true;
            this.rbAgreeAll.Location = new Point(0x1d, 0x37);
            this.rbAgreeAll.Name = "rbAgreeAll";
            this.rbAgreeAll.Size = new Size(0x47, 0x10);
            this.rbAgreeAll.TabIndex = 0;
            this.rbAgreeAll.TabStop = true;
            this.rbAgreeAll.Text = "全部同意";
            this.rbAgreeAll.UseVisualStyleBackColor = true;
            this.lbAddBuddyTip.AutoSize = true;
            this.lbAddBuddyTip.BorderColor = Color.Empty;
            this.lbAddBuddyTip.ButtonBorderStyle = ButtonBorderStyle.None;
            this.lbAddBuddyTip.Location = new Point(0x1b, 0x1d);
            this.lbAddBuddyTip.Name = "lbAddBuddyTip";
            this.lbAddBuddyTip.Size = new Size(0x7d, 12);
            this.lbAddBuddyTip.TabIndex = 12;
            this.lbAddBuddyTip.Text = "其他人添加我为好友时";
            this.lbAddBuddyTip.TextAlign = ContentAlignment.MiddleLeft;
            this.groupBoxValidate.Controls.Add(this.lbAddBuddyTip);
            this.groupBoxValidate.Controls.Add(this.lbRule);
            this.groupBoxValidate.Controls.Add(this.tbxSafeMail);
            this.groupBoxValidate.Controls.Add(this.rbAgreeAll);
            this.groupBoxValidate.Controls.Add(this.rbNeedApply);
            this.groupBoxValidate.Controls.Add(this.rbRejectAll);
            this.groupBoxValidate.Location = new Point(3, 180);
            this.groupBoxValidate.Name = "groupBoxValidate";
            this.groupBoxValidate.Size = new Size(0x19e, 0x53);
            this.groupBoxValidate.TabIndex = 1;
            this.groupBoxValidate.TabStop = false;
            this.groupBoxValidate.Text = "好友身份验证";
            this.groupBoxValidate.Enter += new EventHandler(this.groupBox2_Enter);
            this.tbxSafeMail.BackColor = Color.FromArgb(240, 240, 240);
            this.tbxSafeMail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbxSafeMail.EmptyTextTip = "";
            this.tbxSafeMail.EmptyTextTipColor = Color.DarkGray;
            this.tbxSafeMail.Location = new Point(0x151, -5);
            this.tbxSafeMail.MaxLength = 60;
            this.tbxSafeMail.Name = "tbxSafeMail";
            this.tbxSafeMail.ReadOnly = true;
            this.tbxSafeMail.Size = new Size(0xaf, 0x15);
            this.tbxSafeMail.TabIndex = 4;
            this.tbxSafeMail.TipText = null;
            this.tbxSafeMail.Visible = false;
            this.groupXenoSetting.Controls.Add(this.rbStrangerReject);
            this.groupXenoSetting.Controls.Add(this.rbReceiveNext);
            this.groupXenoSetting.Controls.Add(this.lbReceiveType);
            this.groupXenoSetting.Controls.Add(this.cbStrangerBlock);
            this.groupXenoSetting.Location = new Point(3, 270);
            this.groupXenoSetting.Name = "groupXenoSetting";
            this.groupXenoSetting.Size = new Size(0x19e, 0x59);
            this.groupXenoSetting.TabIndex = 2;
            this.groupXenoSetting.TabStop = false;
            this.groupXenoSetting.Text = "陌生人联系验证";
            this.rbStrangerReject.AutoSize = true;
            this.rbStrangerReject.Location = new Point(0x98, 0x42);
            this.rbStrangerReject.Name = "rbStrangerReject";
            this.rbStrangerReject.Size = new Size(0x47, 0x10);
            this.rbStrangerReject.TabIndex = 15;
            this.rbStrangerReject.Text = "拒绝接收";
            this.rbStrangerReject.UseVisualStyleBackColor = true;
            this.rbReceiveNext.AutoSize = true;
            this.rbReceiveNext.Checked = true;
            this.rbReceiveNext.Location = new Point(30, 0x42);
            this.rbReceiveNext.Name = "rbReceiveNext";
            this.rbReceiveNext.Size = new Size(0x6b, 0x10);
            this.rbReceiveNext.TabIndex = 14;
            this.rbReceiveNext.TabStop = true;
            this.rbReceiveNext.Text = "下次登录时接收";
            this.rbReceiveNext.UseVisualStyleBackColor = true;
            this.lbReceiveType.AutoSize = true;
            this.lbReceiveType.BorderColor = Color.Empty;
            this.lbReceiveType.ButtonBorderStyle = ButtonBorderStyle.None;
            this.lbReceiveType.Location = new Point(0x1c, 0x2f);
            this.lbReceiveType.Name = "lbReceiveType";
            this.lbReceiveType.Size = new Size(0xf5, 12);
            this.lbReceiveType.TabIndex = 13;
            this.lbReceiveType.Text = "当客户端没有登录时，接收陌生人消息方式：";
            this.lbReceiveType.TextAlign = ContentAlignment.MiddleLeft;
            this.groupBoxSoundChat.Controls.Add(this.xcbIvrBuddy);
            this.groupBoxSoundChat.Controls.Add(this.xcbIvrElse);
            this.groupBoxSoundChat.Controls.Add(this.xLabel2);
            this.groupBoxSoundChat.Controls.Add(this.xLabel1);
            this.groupBoxSoundChat.Location = new Point(3, 0x16e);
            this.groupBoxSoundChat.Name = "groupBoxSoundChat";
            this.groupBoxSoundChat.Size = new Size(0x19e, 0x4d);
            this.groupBoxSoundChat.TabIndex = 3;
            this.groupBoxSoundChat.TabStop = false;
            this.groupBoxSoundChat.Text = "飞信语聊";
            this.xLabel2.AutoSize = true;
            this.xLabel2.BorderColor = Color.Empty;
            this.xLabel2.ButtonBorderStyle = ButtonBorderStyle.None;
            this.xLabel2.Location = new Point(0x1b, 0x36);
            this.xLabel2.Name = "xLabel2";
            this.xLabel2.Size = new Size(0xad, 12);
            this.xLabel2.TabIndex = 0x15;
            this.xLabel2.Text = "其他人向我发出飞信语聊邀请时";
            this.xLabel2.TextAlign = ContentAlignment.MiddleLeft;
            this.xLabel1.AutoSize = true;
            this.xLabel1.BorderColor = Color.Empty;
            this.xLabel1.ButtonBorderStyle = ButtonBorderStyle.None;
            this.xLabel1.Location = new Point(0x1b, 0x17);
            this.xLabel1.Name = "xLabel1";
            this.xLabel1.Size = new Size(0xa1, 12);
            this.xLabel1.TabIndex = 20;
            this.xLabel1.Text = "好友向我发出飞信语聊邀请时";
            this.xLabel1.TextAlign = ContentAlignment.MiddleLeft;
            this.groupBoxSafeProtect.Controls.Add(this.pictureBox);
            this.groupBoxSafeProtect.Controls.Add(this.linkSetting);
            this.groupBoxSafeProtect.Controls.Add(this.labSafe);
            this.groupBoxSafeProtect.Controls.Add(this.labShow);
            this.groupBoxSafeProtect.Location = new Point(3, 90);
            this.groupBoxSafeProtect.Name = "groupBoxSafeProtect";
            this.groupBoxSafeProtect.Size = new Size(0x19e, 0x4f);
            this.groupBoxSafeProtect.TabIndex = 6;
            this.groupBoxSafeProtect.TabStop = false;
            this.groupBoxSafeProtect.Text = "密码保护";
            this.pictureBox.Image = Resources.提示_16;
            this.pictureBox.Location = new Point(0x1a, 0x26);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new Size(0x10, 0x10);
            this.pictureBox.TabIndex = 4;
            this.pictureBox.TabStop = false;
            this.linkSetting.AutoSize = true;
            this.linkSetting.Location = new Point(0x133, 60);
            this.linkSetting.Name = "linkSetting";
            this.linkSetting.Size = new Size(0x4d, 12);
            this.linkSetting.TabIndex = 5;
            this.linkSetting.TabStop = true;
            this.linkSetting.Text = "设置密码保护";
            this.linkSetting.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkSetting_LinkClicked);
            this.labSafe.BorderColor = Color.Empty;
            this.labSafe.ButtonBorderStyle = ButtonBorderStyle.None;
            this.labSafe.Location = new Point(0x2f, 0x26);
            this.labSafe.Name = "labSafe";
            this.labSafe.Size = new Size(0x108, 0x10);
            this.labSafe.TabIndex = 4;
            this.labSafe.Text = "密码保护设置成功后，请重新登录飞信客户端";
            this.labSafe.TextAlign = ContentAlignment.MiddleLeft;
            this.labShow.BorderColor = Color.Empty;
            this.labShow.ButtonBorderStyle = ButtonBorderStyle.None;
            this.labShow.ForeColor = Color.Red;
            this.labShow.Location = new Point(0x1a, 0x11);
            this.labShow.Name = "labShow";
            this.labShow.Size = new Size(0x166, 0x10);
            this.labShow.TabIndex = 3;
            this.labShow.Text = "您尚未进行密码保护。为了您的帐号安全，建议您进行密码保护。";
            this.labShow.TextAlign = ContentAlignment.MiddleLeft;
            this.groupBoxChangePass.Controls.Add(this.linkLabChangePass);
            this.groupBoxChangePass.Controls.Add(this.labPassShow);
            this.groupBoxChangePass.Location = new Point(3, 3);
            this.groupBoxChangePass.Name = "groupBoxChangePass";
            this.groupBoxChangePass.Size = new Size(0x19e, 0x4f);
            this.groupBoxChangePass.TabIndex = 5;
            this.groupBoxChangePass.TabStop = false;
            this.groupBoxChangePass.Text = "修改密码";
            this.linkLabChangePass.AutoSize = true;
            this.linkLabChangePass.Location = new Point(0x14c, 0x34);
            this.linkLabChangePass.Name = "linkLabChangePass";
            this.linkLabChangePass.Size = new Size(0x35, 12);
            this.linkLabChangePass.TabIndex = 3;
            this.linkLabChangePass.TabStop = true;
            this.linkLabChangePass.Text = "修改密码";
            this.linkLabChangePass.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabChangePass_LinkClicked);
            this.labPassShow.BorderColor = Color.Empty;
            this.labPassShow.ButtonBorderStyle = ButtonBorderStyle.None;
            this.labPassShow.Location = new Point(0x19, 0x19);
            this.labPassShow.Name = "labPassShow";
            this.labPassShow.Size = new Size(0x145, 0x10);
            this.labPassShow.TabIndex = 2;
            this.labPassShow.Text = "定期重置安全的密码有助于增强您飞信帐号的安全性。";
            this.labPassShow.TextAlign = ContentAlignment.MiddleLeft;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.groupBoxSafeProtect);
            base.Controls.Add(this.groupBoxChangePass);
            base.Controls.Add(this.groupBoxSoundChat);
            base.Controls.Add(this.groupXenoSetting);
            base.Controls.Add(this.groupBoxValidate);
            base.Name = "PsPassControl";
            base.Size = new Size(420, 480);
            base.Load += new EventHandler(this.PsPassControl_Load);
            this.groupBoxValidate.ResumeLayout(false);
            this.groupBoxValidate.PerformLayout();
            this.groupXenoSetting.ResumeLayout(false);
            this.groupXenoSetting.PerformLayout();
            this.groupBoxSoundChat.ResumeLayout(false);
            this.groupBoxSoundChat.PerformLayout();
            this.groupBoxSafeProtect.ResumeLayout(false);
            this.groupBoxSafeProtect.PerformLayout();
            ((System.ComponentModel.ISupportInitialize) this.pictureBox).EndInit();
            this.groupBoxChangePass.ResumeLayout(false);
            this.groupBoxChangePass.PerformLayout();
            base.ResumeLayout(false);
        }
    }
}
