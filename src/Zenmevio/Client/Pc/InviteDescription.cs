/*
 * Collects a short free-text remark in a multiline box; the caller shows the dialog and, after OK,
 * reads InviteDes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Asks for the note that goes with an invitation into a group whose admin must approve it;
    /// on OK the inviter sends InviteDes as the remark.
    /// </summary>
    public class InviteDescription : XIMDialog
    {
        /// <summary>
        /// Used both for the TextBox limit and in the prompt text, so the two always agree.
        /// </summary>
        private const int MaxLength = 50;

        private IFrameworkWindow _framework;
        private XLabel lblPrompt;
        private TextBox txtDescription;
        private XButton btnOK;
        private XButton btnCancel;

        public InviteDescription(IFrameworkWindow framework)
        {
            _framework = framework;
            InitializeComponent();
        }

        public string InviteDes
        {
            // Trimmed, so a remark made only of spaces comes back as an empty string.
            get { return txtDescription.Text.Trim(); }
        }

        private void InitializeComponent()
        {
            this.lblPrompt = new XLabel();
            this.txtDescription = new TextBox();
            this.btnOK = new XButton();
            this.btnCancel = new XButton();
            this.SuspendLayout();
            this.lblPrompt.AutoSize = true;
            this.lblPrompt.Location = new Point(16, 16);
            this.lblPrompt.Text = string.Format("邀请需要管理员批准，请填写邀请附言（最多{0}字）：", MaxLength);
            this.txtDescription.SetBounds(16, 40, 300, 60);
            this.txtDescription.Multiline = true;
            this.txtDescription.MaxLength = MaxLength;
            this.btnOK.SetBounds(160, 112, 75, 23);
            this.btnOK.Text = "确定";
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnCancel.SetBounds(241, 112, 75, 23);
            this.btnCancel.Text = "取消";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(332, 148);
            this.Controls.Add(this.lblPrompt);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Text = "邀请好友加入群";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
