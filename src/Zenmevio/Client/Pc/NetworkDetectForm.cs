/*
 * Shows a network diagnosis that runs detection stages one at a time and lists each result. Every
 * stage is built from its stage value and shares one DetectData, which the constructor seeds with
 * the sign-in server's host and port. A stage reports back on another thread. The report is passed
 * to the UI thread, where it is listed and then either starts the stage it names as next or ends
 * the run. Only one stage is held in _current at a time, so closing the form cancels whatever is
 * still running.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.CommLayer;
using Zenmevio.Client.CommLayer.NetworkDetect;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Network diagnosis after a failed sign-in: runs the comm layer's detection stages one after
    /// the other (adapter, IP, gateway, offline setting, hosts file, DNS, proxy, key ports), each
    /// naming the stage that follows, and lists what each found. A stage that fails and cannot
    /// resume ends the run.
    /// </summary>
    public class NetworkDetectForm : XIMDialog
    {
        /// <summary>
        /// Shared by every stage of every run: stages read the server host and port put here by the
        /// constructor.
        /// </summary>
        private readonly DetectData _detectData = new DetectData();
        /// <summary>
        /// The stage now running, or null once a run has finished; OnFormClosing cancels it if it
        /// is set.
        /// </summary>
        private DetectAction _current;
        /// <summary>
        /// Set when closing starts, so that stage reports arriving later are dropped instead of
        /// touching a closing form.
        /// </summary>
        private bool _closing;

        private XLabel lblStatus;
        private ListView lvResults;
        private XButton btnRedetect;
        private XButton btnClose;

        public NetworkDetectForm()
        {
            InitializeComponent();
            try
            {
                // If the server URI cannot be parsed, the exception is only logged and the run
                // starts with no server entries.
                Uri navigator = new Uri(FixedClientSetting.Instance.NavigatorServerUri);
                _detectData.ServerDnsName.Add(navigator.Host);
                // Maps host to port, so a repeated host keeps one entry with the latest port.
                _detectData.Servers[navigator.Host] = navigator.Port;
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Starts in OnShown rather than the constructor, so the dialog is already on screen
            // while the first stage runs.
            StartDetect();
        }

        /// <summary>
        /// Returns null for any stage outside these eight; RunStage treats that as the end of the
        /// run, which is how the stage after KeyPort finishes it.
        /// </summary>
        private static DetectAction CreateAction(NetworkDetectStage stage)
        {
            switch (stage)
            {
                case NetworkDetectStage.NetworkAdapter:
                    return new AdapterDetectAction();
                case NetworkDetectStage.IPEndPoint:
                    return new IPDetectAction();
                case NetworkDetectStage.GateWay:
                    return new GateWayDetectAction();
                case NetworkDetectStage.IeOffline:
                    return new OfflineDetecAction();
                case NetworkDetectStage.HostFile:
                    return new HostFileDetectAction();
                case NetworkDetectStage.DNS:
                    return new DNSDetecAction();
                case NetworkDetectStage.Proxy:
                    return new ProxyDetectAction();
                case NetworkDetectStage.KeyPort:
                    return new KeyPortDetectAction();
                default:
                    return null;
            }
        }

        private void StartDetect()
        {
            lvResults.Items.Clear();
            // Stays disabled until Finish, so a second run cannot start over one that is still
            // going.
            btnRedetect.Enabled = false;
            RunStage(NetworkDetectStage.NetworkAdapter);
        }

        private void RunStage(NetworkDetectStage stage)
        {
            _current = CreateAction(stage);
            if (_current == null)
            {
                Finish("网络诊断完成。");
                return;
            }
            _current.DetectData = _detectData;
            // Subscribed before BeginDetectAction, so a stage that finishes at once still has its
            // report handled.
            _current.OnDetectFinished += new EventHandler<DetectEventArgs>(Action_OnDetectFinished);
            lblStatus.Text = string.Format("正在检测{0}...", _current.Description);
            _current.BeginDetectAction();
        }

        private void Action_OnDetectFinished(object sender, DetectEventArgs e)
        {
            // The stages report from pool threads.
            if (_closing || this.IsDisposed)
            {
                return;
            }
            // BeginInvoke posts the result to the UI thread without blocking the stage's thread.
            this.BeginInvoke(new EventHandler<DetectEventArgs>(ShowStageResult), sender, e);
        }

        private void ShowStageResult(object sender, DetectEventArgs e)
        {
            DetectAction action = (DetectAction)sender;
            action.OnDetectFinished -= new EventHandler<DetectEventArgs>(Action_OnDetectFinished);
            // Checked again because the form may have started closing between the post and this
            // call.
            if (_closing)
            {
                return;
            }
            ListViewItem stageItem = new ListViewItem(action.Description);
            // Green 通过 means passed and red 未通过 means failed; detail rows follow, indented by four
            // spaces.
            stageItem.SubItems.Add(e.Passed ? "通过" : "未通过");
            stageItem.ForeColor = e.Passed ? Color.Green : Color.Red;
            lvResults.Items.Add(stageItem);
            if (e.Details != null)
            {
                foreach (DetectResult detail in e.Details)
                {
                    ListViewItem detailItem = new ListViewItem("    " + detail.Desscription);
                    detailItem.SubItems.Add(StatusText(detail.Status));
                    lvResults.Items.Add(detailItem);
                }
            }
            action.Dispose();
            // A failed stage ends the run only if it cannot resume; a failed stage with CanResume
            // still goes on to NextStage.
            if (!e.Passed && !action.CanResume)
            {
                Finish(string.Format("{0}检测未通过，诊断结束。", action.Description));
                return;
            }
            RunStage(action.NextStage);
        }

        /// <summary>
        /// Every status other than Passed or Failed, including any added later, shows as 可疑.
        /// </summary>
        private static string StatusText(DetectStatus status)
        {
            switch (status)
            {
                case DetectStatus.Passed:
                    return "正常";
                case DetectStatus.Failed:
                    return "异常";
                default:
                    return "可疑";
            }
        }

        private void Finish(string text)
        {
            // Cleared so that closing after the run ends does not cancel an action that is already
            // disposed.
            _current = null;
            lblStatus.Text = text;
            btnRedetect.Enabled = true;
        }

        private void btnRedetect_Click(object sender, EventArgs e)
        {
            StartDetect();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            _closing = true;
            if (_current != null)
            {
                _current.CancelDetectAction();
            }
            base.OnFormClosing(e);
        }

        private void InitializeComponent()
        {
            this.lblStatus = new XLabel();
            this.lvResults = new ListView();
            this.btnRedetect = new XButton();
            this.btnClose = new XButton();
            this.SuspendLayout();
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new Point(12, 36);
            this.lvResults.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lvResults.Columns.Add("检测项目", 300);
            this.lvResults.Columns.Add("结果", 80);
            this.lvResults.FullRowSelect = true;
            this.lvResults.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.lvResults.Location = new Point(12, 58);
            this.lvResults.Size = new Size(400, 240);
            this.lvResults.View = View.Details;
            this.btnRedetect.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnRedetect.Enabled = false;
            this.btnRedetect.Location = new Point(256, 308);
            this.btnRedetect.Size = new Size(75, 23);
            this.btnRedetect.Text = "重新检测";
            this.btnRedetect.Click += new EventHandler(this.btnRedetect_Click);
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new Point(337, 308);
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.Text = "关闭";
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(424, 342);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lvResults);
            this.Controls.Add(this.btnRedetect);
            this.Controls.Add(this.btnClose);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Text = "网络诊断";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
