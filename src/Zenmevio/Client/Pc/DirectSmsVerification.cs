/*
 * The constructor subscribes to the VerificationManager's received and failed events, then asks
 * for a picture straight away. Either answer re-enables the refresh link; a received picture also
 * clears and focuses the code box. OK writes the trimmed code into the manager's Verification and
 * clears ValidateCancelled, while every other way of closing sets it. Closing also unsubscribes,
 * so the manager no longer calls into a closed form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Utils;
using SR = Zenmevio.Client.Resource.StringTable;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Asks for the code of a verification picture before a message goes to someone who is not a
    /// friend. The picture comes through the VerificationManager; OK stores the typed code in its
    /// Verification.Value for the authorization request that follows, Cancel marks the check as
    /// cancelled.
    /// </summary>
    public class DirectSmsVerification : XIMDialog
    {
        public enum VerificationType
        {
            XenoConversation
        }

        /// <summary>
        /// Algorithm name sent with every picture request, both the first and each refresh.
        /// </summary>
        private const string XenoAlgorithm = "picc";

        private readonly IFrameworkWindow _frameworkWnd;
        private readonly VerificationManager _manager;
        private readonly VerificationType _type;

        private readonly Label lblReason = new Label();
        private readonly PictureBox pbCode = new PictureBox();
        private readonly LinkLabel lnkRefresh = new LinkLabel();
        private readonly XTextBox txtCode = new XTextBox();
        private readonly XButton btnOK = new XButton();
        private readonly XButton btnCancel = new XButton();

        public DirectSmsVerification(IFrameworkWindow frameworkWnd, VerificationManager manager, VerificationType type, string title)
        {
            _frameworkWnd = frameworkWnd;
            _manager = manager;
            _type = type;
            this.Text = title;
            this.ClientSize = new Size(320, 200);

            lblReason.SetBounds(12, 40, 296, 36);
            // ValidateAgain means the previous code was refused, so the retry text replaces the
            // server's reason. A null reason shows as empty.
            lblReason.Text = manager.ValidateAgain ? "验证码错误，请重新输入！" : (manager.ReasonText ?? string.Empty);
            pbCode.SetBounds(12, 80, 130, 50);
            pbCode.SizeMode = PictureBoxSizeMode.Zoom;
            pbCode.BorderStyle = BorderStyle.FixedSingle;
            lnkRefresh.SetBounds(150, 110, 100, 20);
            lnkRefresh.Text = "看不清，换一张";
            // Each click asks the manager for a new picture. The link stays disabled until the
            // received or failed event answers, so requests do not pile up.
            lnkRefresh.LinkClicked += delegate(object sender, LinkLabelLinkClickedEventArgs e) { RequestPicture(); };
            txtCode.SetBounds(12, 140, 130, 21);
            btnOK.SetBounds(150, 168, 76, 24);
            btnOK.Text = SR.DialogButton.btnOk;
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel.SetBounds(232, 168, 76, 24);
            btnCancel.Text = SR.DialogButton.btnCancel;
            btnCancel.DialogResult = DialogResult.Cancel;
            this.Controls.AddRange(new Control[] { lblReason, pbCode, lnkRefresh, txtCode, btnOK, btnCancel });
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;

            // Subscribed before the first request, so the answer to that request is not missed.
            _manager.OnVerificationRecived += new EventHandler(manager_OnVerificationRecived);
            _manager.OnVerificationFaild += new EventHandler(manager_OnVerificationFaild);
            RequestPicture();
        }

        private void RequestPicture()
        {
            lnkRefresh.Enabled = false;
            _manager.GetVerification(string.Empty, XenoAlgorithm);
        }

        private void manager_OnVerificationRecived(object sender, EventArgs e)
        {
            // The manager's events can arrive after the dialog has closed. A disposed form's
            // controls must not be touched.
            if (IsDisposed)
            {
                return;
            }
            lnkRefresh.Enabled = true;
            // The picture is read from the manager's current Verification, which this event
            // signals has been filled.
            pbCode.Image = _manager.Verification.Picture;
            txtCode.Text = string.Empty;
            txtCode.Focus();
        }

        private void manager_OnVerificationFaild(object sender, EventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            lnkRefresh.Enabled = true;
            lblReason.Text = "没有成功获取图形验证码！";
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string code = txtCode.Text.Trim();
            // An empty or all-space code keeps the dialog open with the cursor in the box, so no
            // empty value is stored.
            if (code.Length == 0)
            {
                txtCode.Focus();
                return;
            }
            _manager.Verification.Value = code;
            // Set to false here and to true in OnFormClosed for any other close (Cancel, Esc or
            // the close box), so the caller can tell them apart.
            _manager.ValidateCancelled = false;
            this.DialogResult = DialogResult.OK;
            Close();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (this.DialogResult != DialogResult.OK)
            {
                _manager.ValidateCancelled = true;
            }
            // A new delegate for the same method and target compares equal to the one added in the
            // constructor, so this removes that subscription.
            _manager.OnVerificationRecived -= new EventHandler(manager_OnVerificationRecived);
            _manager.OnVerificationFaild -= new EventHandler(manager_OnVerificationFaild);
            base.OnFormClosed(e);
        }
    }
}
