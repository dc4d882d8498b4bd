using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Resource;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Tells that a direct SMS went out. When some receivers are not buddies it offers, through a
    /// link, to add them (AddBuddy); the check box lets the user stop this notice, which the SMS
    /// window stores from ShowDirectSMSInfo when the dialog ends with OK.
    /// </summary>
    public class SendDirectSMSSuccess : XIMDialog
    {
        private XLabel lblSuccess;
        private HtmlLabel lblAddBuddy;
        private CheckBox chkNotShowAgain;
        private XButton btnOK;

        public event EventHandler AddBuddy;

        public SendDirectSMSSuccess(IFrameworkWindow frameworkWnd, List<Contact> enableAddBuddy, bool showAddBuddyMenuItem)
        {
            InitializeComponent();
            // The link follows the window's own check that some receiver is no buddy yet: the list of
            // addable receivers fills only from contact-info replies the window never asks for.
            lblAddBuddy.Visible = showAddBuddyMenuItem;
        }

        /// <summary>
        /// False once the user asked not to see this notice again.
        /// </summary>
        public bool ShowDirectSMSInfo
        {
            get { return !chkNotShowAgain.Checked; }
        }

        private void lblAddBuddy_LabelLinkClick(object sender, LabelLinkClickEventArgs e)
        {
            if (AddBuddy != null)
            {
                AddBuddy(this, EventArgs.Empty);
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblSuccess = new XLabel();
            this.lblAddBuddy = new HtmlLabel();
            this.chkNotShowAgain = new CheckBox();
            this.btnOK = new XButton();
            this.SuspendLayout();
            this.lblSuccess.AutoSize = true;
            this.lblSuccess.Location = new Point(16, 46);
            this.lblSuccess.Text = "短信已发送成功。";
            this.lblAddBuddy.Location = new Point(16, 72);
            this.lblAddBuddy.Size = new Size(300, 36);
            this.lblAddBuddy.Text = StringTable.DirectSms.SendDirectSMSSuccess;
            this.lblAddBuddy.LabelLinkClick += new EventHandler<LabelLinkClickEventArgs>(this.lblAddBuddy_LabelLinkClick);
            this.chkNotShowAgain.AutoSize = true;
            this.chkNotShowAgain.Location = new Point(16, 120);
            this.chkNotShowAgain.Text = "以后不再提示";
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(242, 116);
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "确定";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnOK;
            this.ClientSize = new Size(332, 152);
            this.Controls.Add(this.lblSuccess);
            this.Controls.Add(this.lblAddBuddy);
            this.Controls.Add(this.chkNotShowAgain);
            this.Controls.Add(this.btnOK);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Text = "发送成功";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
