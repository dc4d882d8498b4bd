using System;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;

namespace Zenmevio.Client.Pc.UserAccount
{
    /// <summary>
    /// Asks for the characters of a picture code when the server wants a check (at sign-in, or
    /// before an SMS over the limit). The picture comes from the user's VerificationManager with
    /// the type and algorithm the server named; a click on it fetches another. OK stores the typed
    /// value beside the picture's id; closing without OK marks the check cancelled.
    /// </summary>
    public class VerificationForm : XIMDialog
    {
        private readonly IFrameworkWindow _framework;
        private readonly Label lblReason;
        private readonly PictureBox pbCode;
        private readonly Label lblPicState;
        private readonly TextBox txtCode;
        private readonly Label lblTips;

        public VerificationForm(IFrameworkWindow framework)
        {
            _framework = framework;
            Text = "验证";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(340, 238);

            lblReason = new Label();
            lblReason.Location = new Point(20, 43);
            lblReason.Size = new Size(300, 40);
            pbCode = new PictureBox();
            pbCode.Location = new Point(20, 88);
            pbCode.Size = new Size(130, 50);
            pbCode.SizeMode = PictureBoxSizeMode.Zoom;
            pbCode.BorderStyle = BorderStyle.FixedSingle;
            pbCode.Cursor = Cursors.Hand;
            pbCode.Click += delegate { RequestPicture(); };
            lblPicState = new Label();
            lblPicState.Location = new Point(160, 103);
            lblPicState.AutoSize = true;
            Label lblInput = new Label();
            lblInput.Text = "请输入图中的字符：";
            lblInput.Location = new Point(20, 151);
            lblInput.AutoSize = true;
            txtCode = new TextBox();
            txtCode.Location = new Point(140, 148);
            txtCode.Size = new Size(120, 21);
            lblTips = new Label();
            lblTips.Location = new Point(20, 176);
            lblTips.Size = new Size(300, 20);
            lblTips.ForeColor = Color.Gray;
            Button btnOk = new Button();
            btnOk.Text = "确定";
            btnOk.Location = new Point(165, 203);
            btnOk.Click += btnOk_Click;
            Button btnCancel = new Button();
            btnCancel.Text = "取消";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(250, 203);
            Controls.AddRange(new Control[] { lblReason, pbCode, lblPicState, lblInput, txtCode, lblTips, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;

            VerificationManager vm = Manager;
            lblReason.Text = vm.ValidateAgain ? "验证码输入错误，请重新输入。" + vm.ReasonText : vm.ReasonText;
            lblTips.Text = vm.Tips;
            vm.ValidateCancelled = false;
            vm.OnVerificationRecived += vm_OnVerificationRecived;
            vm.OnVerificationFaild += vm_OnVerificationFaild;
        }

        private VerificationManager Manager
        {
            get { return _framework.AccountManager.CurrentUser.VerificationManager; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            RequestPicture();
        }

        private void RequestPicture()
        {
            lblPicState.Text = "正在获取验证码...";
            Manager.GetVerification(Manager.CertificateType ?? string.Empty, Manager.CertificateOperate ?? string.Empty);
        }

        private void vm_OnVerificationRecived(object sender, EventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            pbCode.Image = Manager.Verification.Picture;
            lblPicState.Text = "看不清？点击图片换一张";
            txtCode.Text = string.Empty;
            txtCode.Focus();
        }

        private void vm_OnVerificationFaild(object sender, EventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            lblPicState.Text = "获取验证码失败，点击图片重试";
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            string code = txtCode.Text.Trim();
            if (code.Length == 0 || string.IsNullOrEmpty(Manager.Verification.Id))
            {
                Zenmevio.Client.Pc.Utils.BalloonHelper.ShowInputErrorBallon(txtCode, "请输入图中的字符。");
                return;
            }
            Manager.Verification.Value = code;
            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            VerificationManager vm = Manager;
            vm.OnVerificationRecived -= vm_OnVerificationRecived;
            vm.OnVerificationFaild -= vm_OnVerificationFaild;
            if (DialogResult != DialogResult.OK)
            {
                vm.ValidateCancelled = true;
            }
            base.OnFormClosed(e);
        }
    }
}
