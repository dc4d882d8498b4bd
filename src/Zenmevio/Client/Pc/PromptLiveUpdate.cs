/*
 * Shows a modal prompt for an update the caller has already found ready. The prompt gives the
 * target version, a readable size and the change notes. Its Yes or No button result is returned
 * from ShowUpdate. When the update is forced, the second button's caption changes.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Resource;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Tells that a new version is ready: its number, size and what changed, and asks whether to
    /// install it now (Yes) or later (No). For a forced update the "later" button says that the
    /// program will close, which the live update then does.
    /// </summary>
    internal class PromptLiveUpdate : XIMDialog
    {
        private readonly UpdateInfo _updateInfo;
        private readonly IFrameworkWindow _framework;

        private XLabel lblTitle;
        private TextBox txtDetails;
        private XButton btnUpdate;
        private XButton btnLater;

        public PromptLiveUpdate(UpdateInfo updateInfo, IFrameworkWindow framework)
        {
            _updateInfo = updateInfo;
            _framework = framework;
            InitializeComponent();
            // The tray menu stays shut while an update form is open.
            this.Tag = "LIVE_UPDATE_TAG";
            // Only the Forced type changes the second button's caption; every other type keeps the
            // "later" text.
            bool forced = updateInfo.Type == UpdateType.Forced;
            lblTitle.Text = string.Format("{0}新版本 {1} 已准备好（{2}），是否现在更新？",
                AppDictionary.CurrentClientName, updateInfo.TargetVersion, SizeText(updateInfo.Size));
            txtDetails.Text = DetailsText(updateInfo.Details);
            btnLater.Text = forced ? "退出" : "以后再说";
        }

        private static string SizeText(long size)
        {
            // From one MiB up, the size is given in MB with one decimal: 1,572,864 bytes gives
            // "1.5 MB".
            if (size >= 1024 * 1024)
            {
                return string.Format("{0:F1} MB", size / (1024.0 * 1024.0));
            }
            // Below that, integer division truncates and the result is at least 1: 3000 gives "2
            // KB", and 500 or 0 give "1 KB".
            return string.Format("{0} KB", Math.Max(1, size / 1024));
        }

        /// <summary>
        /// A null array gives an empty string; null or empty lines are skipped and every kept line
        /// ends with a newline.
        /// </summary>
        private static string DetailsText(string[] details)
        {
            StringBuilder text = new StringBuilder();
            if (details != null)
            {
                foreach (string line in details)
                {
                    if (!string.IsNullOrEmpty(line))
                    {
                        text.AppendLine(line);
                    }
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// Shown modally over the main window; Yes means install now.
        /// </summary>
        public DialogResult ShowUpdate()
        {
            // The result comes from the button pressed: Yes from the update button, No from the
            // later button or from Escape through CancelButton.
            return this.ShowDialogCenterOnParent(_framework.MainWindow);
        }

        private void InitializeComponent()
        {
            this.lblTitle = new XLabel();
            this.txtDetails = new TextBox();
            this.btnUpdate = new XButton();
            this.btnLater = new XButton();
            this.SuspendLayout();
            this.lblTitle.Location = new Point(12, 12);
            this.lblTitle.Size = new Size(336, 34);
            this.txtDetails.Location = new Point(12, 50);
            this.txtDetails.Multiline = true;
            this.txtDetails.ReadOnly = true;
            this.txtDetails.ScrollBars = ScrollBars.Vertical;
            this.txtDetails.Size = new Size(336, 120);
            this.btnUpdate.DialogResult = DialogResult.Yes;
            this.btnUpdate.Location = new Point(192, 180);
            this.btnUpdate.Size = new Size(75, 23);
            this.btnUpdate.Text = "立即更新";
            this.btnLater.DialogResult = DialogResult.No;
            this.btnLater.Location = new Point(273, 180);
            this.btnLater.Size = new Size(75, 23);
            this.AcceptButton = this.btnUpdate;
            this.CancelButton = this.btnLater;
            this.ClientSize = new Size(360, 214);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.txtDetails);
            this.Controls.Add(this.btnUpdate);
            this.Controls.Add(this.btnLater);
            this.MinimizeBox = false;
            this.ShowInTaskbar = true;
            this.Text = "在线升级";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
