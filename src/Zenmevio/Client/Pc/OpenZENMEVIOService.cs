/*
 * Dialog that invites several mobile numbers to open the service. Each number is a checked item
 * that shows the contact's name. On OK, the checked numbers and the trimmed sender name go out in
 * one asynchronous request, and the dialog closes without waiting for the answer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Invites several mobile numbers at once to open the service: the direct-SMS window hands
    /// in the receivers who are not buddies; the checked ones get one invitation, signed with the
    /// name the user gives.
    /// </summary>
    public class OpenZENMEVIOService : XIMDialog
    {
        /// <summary>
        /// Gives access to the current user, the message boxes and the main window.
        /// </summary>
        private readonly IFrameworkWindow _framework;

        private XLabel lblPrompt;
        private CheckedListBox clbNumbers;
        private XLabel lblName;
        private TextBox txtName;
        private XButton btnOK;
        private XButton btnCancel;

        public OpenZENMEVIOService(IFrameworkWindow framework, Dictionary<Contact, string> sendees)
        {
            _framework = framework;
            InitializeComponent();
            foreach (KeyValuePair<Contact, string> sendee in sendees)
            {
                // When the display name equals the number, only the number is shown; otherwise the
                // display name is followed by the number in parentheses.
                string text = sendee.Key.DisplayName == sendee.Value ? sendee.Value : string.Format("{0}({1})", sendee.Key.DisplayName, sendee.Value);
                // Every number starts checked.
                clbNumbers.Items.Add(new InviteItem(sendee.Value, text), true);
            }
            txtName.Text = framework.AccountManager.CurrentUser.Nickname;
        }

        /// <summary>
        /// A list entry that keeps the mobile number for sending apart from the text that
        /// CheckedListBox shows through ToString.
        /// </summary>
        private sealed class InviteItem
        {
            public readonly string MobileNo;
            private readonly string _text;

            public InviteItem(string mobileNo, string text)
            {
                MobileNo = mobileNo;
                _text = text;
            }

            public override string ToString()
            {
                return _text;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            List<FetionInviteInfo> invites = new List<FetionInviteInfo>();
            foreach (InviteItem item in clbNumbers.CheckedItems)
            {
                FetionInviteInfo invite = new FetionInviteInfo();
                invite.strTarget = item.MobileNo;
                invite.TargetType = FetionInviteType.MobileNo;
                invite.blnValidate = true;
                invites.Add(invite);
            }
            // With nothing checked, a warning is shown and the dialog stays open.
            if (invites.Count == 0)
            {
                _framework.UnifiedMessageBox.ShowWarning(this, "请至少选择一个要邀请的号码。");
                return;
            }
            // A name made only of spaces counts as empty.
            if (txtName.Text.Trim().Length == 0)
            {
                _framework.UnifiedMessageBox.ShowWarning(this, "请输入您的姓名，以便对方知道是谁邀请的。");
                txtName.Focus();
                return;
            }
            AsyncBizOperation op = new AsyncBizOperation();
            // The success notice goes to the main window because this dialog has already closed by
            // the time the answer arrives.
            op.Successed += delegate { _framework.UnifiedMessageBox.ShowInfo(_framework.MainWindow, "邀请已发送。"); };
            // Disabled before sending so that a second click cannot send the invitations twice.
            btnOK.Enabled = false;
            _framework.AccountManager.CurrentUser.ContactList.AsyncInviteMobileOpenZENMEVIOService(txtName.Text.Trim(), invites, op);
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblPrompt = new XLabel();
            this.clbNumbers = new CheckedListBox();
            this.lblName = new XLabel();
            this.txtName = new TextBox();
            this.btnOK = new XButton();
            this.btnCancel = new XButton();
            this.SuspendLayout();
            this.lblPrompt.AutoSize = true;
            this.lblPrompt.Location = new Point(12, 12);
            this.lblPrompt.Text = "邀请以下号码开通服务，体验更多精彩：";
            this.clbNumbers.CheckOnClick = true;
            this.clbNumbers.Location = new Point(12, 34);
            this.clbNumbers.Size = new Size(300, 120);
            this.lblName.AutoSize = true;
            this.lblName.Location = new Point(12, 168);
            this.lblName.Text = "我的姓名：";
            this.txtName.Location = new Point(90, 164);
            this.txtName.MaxLength = 32;
            this.txtName.Size = new Size(222, 21);
            this.btnOK.Location = new Point(156, 200);
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "邀请";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(237, 200);
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "取消";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(326, 236);
            this.Controls.Add(this.lblPrompt);
            this.Controls.Add(this.clbNumbers);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Text = "邀请开通";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
