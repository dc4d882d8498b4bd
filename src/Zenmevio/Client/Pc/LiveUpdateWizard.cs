/*
 * Shows the result of one manual update check. The handler is attached in the constructor, the
 * check starts in OnLoad, and the handler is removed in OnFormClosed. In between, the handler
 * swaps the progress bar for either a final message or the details box and the upgrade button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Help › Online upgrade: runs LiveUpdate's manual check while it shows, then tells that the
    /// version is the latest, or shows the new version and answers Yes when the user chooses to
    /// upgrade (ManulCreate then downloads it).
    /// </summary>
    internal class LiveUpdateWizard : XIMDialog
    {
        private IFrameworkWindow _mainWnd;
        private XLabel lblMessage;
        private TextBox txtDetails;
        private ProgressBar progressCheck;
        private XButton btnUpdate;
        private XButton btnClose;

        public LiveUpdateWizard(IFrameworkWindow mainWnd)
        {
            _mainWnd = mainWnd;
            InitializeComponent();
            LiveUpdate.Instance.OnManualCheckComplete += new EventHandler<UpdateInfo>(LiveUpdate_OnManualCheckComplete);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LiveUpdate.Instance.AsyncManulCheck();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The LiveUpdate singleton outlives the form, so this subscription must go on close; a
            // fresh delegate to the same method compares equal and removes it.
            LiveUpdate.Instance.OnManualCheckComplete -= new EventHandler<UpdateInfo>(LiveUpdate_OnManualCheckComplete);
            base.OnFormClosed(e);
        }

        /// <summary>
        /// A null UpdateInfo means no newer version, or the check failed.
        /// </summary>
        private void LiveUpdate_OnManualCheckComplete(object sender, UpdateInfo e)
        {
            // A completion arriving after the form is disposed returns here without touching
            // disposed controls.
            if (IsDisposed)
            {
                return;
            }
            progressCheck.Visible = false;
            // An empty DownloadURL counts as no update; the Close button only changes its text and
            // still returns Cancel.
            if (e == null || string.IsNullOrEmpty(e.DownloadURL))
            {
                lblMessage.Text = "您使用的已经是最新版本，无需升级。";
                btnClose.Text = "确定";
                return;
            }
            // Size is in bytes: 5,767,168 bytes shows as 5.5.
            lblMessage.Text = string.Format("发现新版本 {0}（{1:F1}MB），是否立即升级？", e.TargetVersion, e.Size / 1024.0 / 1024.0);
            if (e.Details != null)
            {
                txtDetails.Lines = e.Details;
            }
            txtDetails.Visible = true;
            btnUpdate.Visible = true;
        }

        private void InitializeComponent()
        {
            this.lblMessage = new XLabel();
            this.txtDetails = new TextBox();
            this.progressCheck = new ProgressBar();
            this.btnUpdate = new XButton();
            this.btnClose = new XButton();
            this.SuspendLayout();
            this.lblMessage.SetBounds(16, 16, 348, 36);
            this.lblMessage.Text = "正在检查更新，请稍候……";
            this.progressCheck.SetBounds(16, 60, 348, 16);
            this.progressCheck.Style = ProgressBarStyle.Marquee;
            this.txtDetails.SetBounds(16, 60, 348, 110);
            this.txtDetails.Multiline = true;
            this.txtDetails.ReadOnly = true;
            this.txtDetails.ScrollBars = ScrollBars.Vertical;
            this.txtDetails.Visible = false;
            this.btnUpdate.SetBounds(196, 184, 80, 23);
            this.btnUpdate.Text = "立即升级(&U)";
            this.btnUpdate.DialogResult = DialogResult.Yes;
            this.btnUpdate.Visible = false;
            this.btnClose.SetBounds(284, 184, 80, 23);
            this.btnClose.Text = "取消";
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(380, 220);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.progressCheck);
            this.Controls.Add(this.txtDetails);
            this.Controls.Add(this.btnUpdate);
            this.Controls.Add(this.btnClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Text = "在线升级";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
