/*
 * Runs the import and shows its progress: on load it builds an ImportDb for the current user,
 * subscribes to its progress, completion and failure events, and starts it with the parameters the
 * host collected earlier. Progress fills one of two bars by phase; completion or failure swaps in
 * a result panel, changes the Next caption and enables Next, which then closes the wizard.
 * Suspend, Resume and Cancel are forwarded to the running import.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Pc.MessageHistory2;

namespace Zenmevio.Client.Pc.MessageHistory2
{
    public partial class ImportSelect : ImportControlBase
    {
        /// <summary>
        /// Stays false until the import ends either way, so the wizard cannot leave this page
        /// mid-import.
        /// </summary>
        bool canMoveNext = false;
        string _nextStepText = "完成(&F)";
        Import import;

        public ImportSelect(ImportWizard host)
            : base(host)
        {
            InitializeComponent();
            panelImporting.Visible = true;
            panelSuccess.Visible = false;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Resets to the progress panel, then creates the import and attaches all three
            // handlers before Execute, so events raised as soon as the import starts still reach
            // this page.
            PanelControl("");
            import = new ImportDb(_host.frmWnd.AccountManager.CurrentUser);
            import.Completed += new EventHandler(import_Completed);
            import.Failed += new EventHandler<WelreTia.MessageIEErrorEventArgs>(import_Failed);
            import.ProgressChanged += new EventHandler<ProgressChangedEventArgs>(import_ProgressChanged);
            import.Execute(_host.importParam);
        }

        void import_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // UserState names the phase: "check" feeds pbCheck, "import" feeds pbImport, compared
            // in lower case; any other state is ignored.
            if (e.UserState.ToString().ToLower() == "check")
            {
                // ProgressBar.Value throws outside Minimum..Maximum, so out-of-range values are
                // dropped; with the default 0 to 100 range, 105 leaves the bar unchanged.
                if(e.ProgressPercentage >= pbCheck.Minimum && e.ProgressPercentage <= pbCheck.Maximum)
                {
                pbCheck.Value = e.ProgressPercentage;
                }
            }
            else if (e.UserState.ToString().ToLower() == "import")
            {
                if (e.ProgressPercentage >= pbImport.Minimum && e.ProgressPercentage <= pbImport.Maximum)
                {
                    pbImport.Value = e.ProgressPercentage;
                }
            }
        }

        void import_Failed(object sender, WelreTia.MessageIEErrorEventArgs e)
        {
            // The caption is set before ImportCompleted hands the page back to the host, so the
            // refreshed button shows the new text.
            _nextStepText = "确定(&O)";
            lbMessage.Text = "历史记录导入失败。";
            lbMessage.ForeColor = Color.Red;
            lbMsg.Text = e.Message;
            PanelControl("fail");
            ImportCompleted(true);
        }

        void import_Completed(object sender, EventArgs e)
        {
            // A cancelled import ends here, not in import_Failed, and reuses the success panel
            // with red text and an OK caption.
            if (import.IsCanceled)
            {
                _nextStepText = "确定(&O)";
                lbMessage.Text = "历史记录导入被取消。";
                lbMessage.ForeColor = Color.Red;
            }
            else
            {
                _nextStepText = "完成(&F)";
                lbMessage.Text = "历史记录导入成功。";
                lbMessage.ForeColor = SystemColors.ControlText;
            }
            PanelControl("success");
            ImportCompleted(false);
        }

        private void PanelControl(string status)
        {
            if (status == "success")//导入成功
            {
                panelImporting.Visible = false;
                panelSuccess.Visible = true;
                panelFail.Visible = false;
                // In the designer layout the result panels sit lower (success at y 215, fail at y
                // 330); each moves to the progress panel's spot when shown.
                panelSuccess.Location = panelImporting.Location;
            }
            else if (status == "fail")//导入失败
            {
                panelImporting.Visible = false;
                panelSuccess.Visible = false;
                panelFail.Visible = true;
                panelFail.Location = panelImporting.Location;
            }
            else
            {
                panelImporting.Visible = true;
                panelSuccess.Visible = false;
                panelFail.Visible = false;
            }
        }

        private void ImportCompleted(bool fail)
        {
            this.canMoveNext = true;
            CancelConfirmMsg = string.Empty;
            _host.SetButtonStatus(this);
        }

        public override bool CanMovePrivious
        {
            get { return false; }
        }

        public override bool CanMoveNext
        {
            get { return canMoveNext; }
        }

        public override bool CanCancel
        {
            get { return false; }
        }

        public override string NextStepText
        {
            get
            {
                return _nextStepText;
            }
        }

        /// <summary>
        /// import is only assigned in OnLoad; these three forward straight to it.
        /// </summary>
        public override void Suspend()
        {
            import.Suspend();
        }

        public override void Resume()
        {
            import.Resume();
        }

        public override void Cancel()
        {
            import.Cancel();
        }

        public override void DetachEventHandler()
        {
            // Removing a newly built delegate works because delegates compare equal by target and
            // method; the null check covers a page that never loaded.
            if (import != null)
            {
                import.Completed -= new EventHandler(import_Completed);
                import.Failed -= new EventHandler<WelreTia.MessageIEErrorEventArgs>(import_Failed);
                import.ProgressChanged -= new EventHandler<ProgressChangedEventArgs>(import_ProgressChanged);
            }
        }

        #region 父类方法覆盖
        public override IEStage NextStage
        {
            get { return IEStage.ExportForm; }
        }

        public override void MoveToNextStage()
        {
            ((Form)_host).Close();
        }
        

        public override bool GetValidData()
        {
            return true;
        }
        #endregion
    }
}
