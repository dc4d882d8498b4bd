/*
 * A notice dialog built entirely in InitializeComponent; Enter and Esc act as OK and Cancel
 * through AcceptButton and CancelButton, so the caller reads the choice from DialogResult.
 */
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Tells the user the SMS verification code was wrong before the code form shows again:
    /// OK asks for a new code, Cancel ends the verification.
    /// </summary>
    public class InvalideSmsCodeMessageCode : XIMDialog
    {
        private XLabel lblMessage;
        private XButton btnOK;
        private XButton btnCancel;

        public InvalideSmsCodeMessageCode()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblMessage = new XLabel();
            this.btnOK = new XButton();
            this.btnCancel = new XButton();
            this.SuspendLayout();
            this.lblMessage.SetBounds(16, 16, 280, 40);
            this.lblMessage.Text = "验证码错误，请重新输入。";
            this.btnOK.SetBounds(140, 66, 75, 23);
            this.btnOK.Text = "确定";
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnCancel.SetBounds(221, 66, 75, 23);
            this.btnCancel.Text = "取消";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(312, 102);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Text = "提示";
            this.ResumeLayout(false);
        }
    }
}
