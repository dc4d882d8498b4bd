using System;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Resource;

namespace Zenmevio.Client.Pc.UserAccount
{
    /// <summary>
    /// Tells the user that signing in failed (the error text, or the error code) and offers the
    /// network check: "Check network" closes the dialog with OK, which the callers answer by
    /// opening NetworkDetectForm; "Close" closes it with Cancel.
    /// </summary>
    public class LoginFailedForm : XIMDialog
    {
        private readonly User _user;

        public LoginFailedForm(int errorCode, User user)
            : this(string.Format(StringTable.MsgLoginFailedWithCode, errorCode), null, user)
        {
        }

        public LoginFailedForm(ZenmevioErrorEventArgs e, User user)
            : this(string.IsNullOrEmpty(e.Summary) ? StringTable.MsgLoginFailed : e.Summary, e.Description, user)
        {
        }

        private LoginFailedForm(string summary, string detail, User user)
        {
            _user = user;
            Text = StringTable.MsgLoginFailed;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(340, 200);

            Label lblSummary = new Label();
            lblSummary.Location = new Point(20, 40);
            lblSummary.Size = new Size(300, 64);
            lblSummary.Font = new Font(Font, FontStyle.Bold);
            lblSummary.Text = summary;
            Label lblDetail = new Label();
            lblDetail.Location = new Point(20, 110);
            lblDetail.Size = new Size(300, 40);
            lblDetail.Text = string.IsNullOrEmpty(detail)
                ? "如果您的网络连接有问题，可以使用网络检测查找原因。"
                : detail;

            Button btnDetect = new Button();
            btnDetect.Text = "网络检测";
            btnDetect.DialogResult = DialogResult.OK;
            btnDetect.Location = new Point(160, 160);
            btnDetect.Size = new Size(80, 25);
            Button btnClose = new Button();
            btnClose.Text = "关闭";
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Location = new Point(248, 160);
            btnClose.Size = new Size(75, 25);
            Controls.AddRange(new Control[] { lblSummary, lblDetail, btnDetect, btnClose });
            AcceptButton = btnClose;
            CancelButton = btnClose;
        }

        /// <summary>
        /// The account that failed to sign in.
        /// </summary>
        public User User
        {
            get { return _user; }
        }
    }
}
