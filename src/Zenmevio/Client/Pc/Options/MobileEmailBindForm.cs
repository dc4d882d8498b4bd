/*
 * Dialog that asks the user to confirm binding the mobile mailbox and sends the bind request on
 * OK. It listens to MobileMailInfo.OperateReturn from construction until the form closes. The
 * reply decides the DialogResult and closes the form. While waiting, the OK button stays disabled
 * and the label shows progress.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.Options
{
    /// <summary>
    /// Binds the carrier mailbox of the user's mobile number (number + MobileMailInfo.Postfix) to
    /// the account: OK sends the bind request, the answer comes back through
    /// MobileMailInfo.OperateReturn and is shown before the dialog closes.
    /// </summary>
    public class MobileEmailBindForm : XIMDialog
    {
        private readonly IFrameworkWindow _framework;
        private readonly Label lblInfo;
        private readonly Button btnOk;
        private readonly Button btnCancel;
        /// <summary>
        /// True only between the OK click and the first reply, so OperateReturn events this form
        /// did not ask for are ignored.
        /// </summary>
        private bool _waiting;

        public MobileEmailBindForm(IFrameworkWindow framework)
        {
            _framework = framework;
            Text = "绑定手机邮箱";
            ClientSize = new Size(320, 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            lblInfo = new Label();
            lblInfo.Location = new Point(20, 20);
            lblInfo.Size = new Size(280, 55);
            lblInfo.Text = string.Format("将手机邮箱 {0}{1} 绑定到您的帐号后，可以在客户端查看新邮件提醒。确定要绑定吗？",
                CurrentUser.MobileNo, MobileMailInfo.Postfix);
            btnOk = new Button();
            btnOk.Text = "确定";
            btnOk.Location = new Point(150, 90);
            // OK has no DialogResult, so clicking it keeps the dialog open until the reply
            // arrives.
            btnOk.Click += btnOk_Click;
            btnCancel = new Button();
            btnCancel.Text = "取消";
            btnCancel.Location = new Point(232, 90);
            btnCancel.DialogResult = DialogResult.Cancel;
            Controls.AddRange(new Control[] { lblInfo, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            // Removed again in OnFormClosed, so the user object does not keep calling a closed
            // form.
            CurrentUser.MobileMailInfo.OperateReturn += MobileMailInfo_OperateReturn;
        }

        private User CurrentUser
        {
            get { return _framework.AccountManager.CurrentUser; }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            btnOk.Enabled = false;
            _waiting = true;
            lblInfo.Text = "正在绑定，请稍候...";
            MobileMailCommandHelper.SendBindRequestAsync(CurrentUser);
        }

        private void MobileMailInfo_OperateReturn(object sender, MobileEmailOperateEventArgs e)
        {
            if (!_waiting || IsDisposed)
            {
                return;
            }
            _waiting = false;
            // Binding counts as done only if no exception came back and Result is true.
            if (e.InnerException == null && e.Result)
            {
                // Fetches the binding info again so it reflects the new binding.
                MobileMailCommandHelper.GetMobileMailBoxBindInfo(CurrentUser);
                _framework.UnifiedMessageBox.ShowInfo(this, "手机邮箱绑定成功。");
                DialogResult = DialogResult.OK;
            }
            else
            {
                if (e.InnerException != null)
                {
                    ClientLogger.WriteException(e.InnerException);
                }
                _framework.UnifiedMessageBox.ShowError(this, "手机邮箱绑定失败，请稍后再试。");
                // Every failure closes the dialog as Cancel after showing the error; the
                // exception, if any, is logged first.
                DialogResult = DialogResult.Cancel;
            }
            Close();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            CurrentUser.MobileMailInfo.OperateReturn -= MobileMailInfo_OperateReturn;
            base.OnFormClosed(e);
        }
    }
}
