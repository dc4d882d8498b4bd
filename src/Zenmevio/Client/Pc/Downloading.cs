/*
 * Showing the form starts a background thread that runs the Downloader into the update file. The
 * Downloader's part event advances the bar, and its end event sets the result and closes the form.
 * Cancel aborts the thread and answers No.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Downloads the update package into the live update's update file while showing the
    /// progress against the size the update info gives. Yes when the file is there, No when the
    /// download failed or was cancelled; a cancelled download keeps its ".Downloading" part for
    /// the next try.
    /// </summary>
    internal class Downloading : XIMDialog
    {
        private readonly UpdateInfo _updateInfo;
        private readonly string _downloadUri;
        private readonly string _updateFile;
        private readonly Downloader _downloader = new Downloader();
        private Thread _thread;
        /// <summary>
        /// Running total of bytes, summed from every part event since the dialog was created.
        /// </summary>
        private long _received;

        private XLabel lblStatus;
        private ProgressBar progress;
        private XButton btnCancel;

        public Downloading(UpdateInfo updateInfo, string downloadUri)
        {
            _updateInfo = updateInfo;
            _downloadUri = downloadUri;
            _updateFile = StaticTools.GetFullPath(new WorkPathInfo().ClientUpdateFile);
            InitializeComponent();
            _downloader.PartDownloaded += new EventHandler<PartDownloadedEventArgs>(downloader_PartDownloaded);
            _downloader.EndDownload += new EventHandler<EndDownloadedEventArgs>(downloader_EndDownload);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            _thread = new Thread(DownloadProc);
            // As a background thread it does not keep the process alive if the application exits
            // mid-download.
            _thread.IsBackground = true;
            _thread.Start();
        }

        private void DownloadProc()
        {
            try
            {
                _downloader.Download(_downloadUri, _updateFile);
            }
            catch (ThreadAbortException)
            {
                // Cancel aborts this thread. Resetting the abort lets the method end normally,
                // instead of the exception being raised again at the end of the catch.
                Thread.ResetAbort();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void downloader_PartDownloaded(object sender, PartDownloadedEventArgs e)
        {
            // Part events can still arrive after the dialog has closed, for example after Cancel.
            if (IsDisposed)
            {
                return;
            }
            _received += e.Size;
            long total = _updateInfo.Size;
            // A zero or unknown size leaves the bar unchanged, which avoids dividing by zero. For
            // example, 512 KB of 2048 KB gives 25, and any overshoot is capped at 100.
            if (total > 0)
            {
                progress.Value = (int)Math.Min(100, _received * 100 / total);
            }
            lblStatus.Text = string.Format("正在下载更新包…… {0} KB", _received / 1024);
        }

        private void downloader_EndDownload(object sender, EndDownloadedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            // Yes requires both a completed download and the update file present on disk; anything
            // else answers No.
            this.DialogResult = e.IsComplete && System.IO.File.Exists(_updateFile) ? DialogResult.Yes : DialogResult.No;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (_thread != null && _thread.IsAlive)
            {
                _thread.Abort();
            }
            this.DialogResult = DialogResult.No;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblStatus = new XLabel();
            this.progress = new ProgressBar();
            this.btnCancel = new XButton();
            this.SuspendLayout();
            this.lblStatus.Location = new Point(12, 12);
            this.lblStatus.Size = new Size(336, 20);
            this.lblStatus.Text = "正在下载更新包……";
            this.progress.Location = new Point(12, 38);
            this.progress.Size = new Size(336, 18);
            this.btnCancel.Location = new Point(273, 66);
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.ClientSize = new Size(360, 100);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.progress);
            this.Controls.Add(this.btnCancel);
            this.MinimizeBox = false;
            this.ShowInTaskbar = true;
            this.Text = "在线升级";
            this.ResumeLayout(false);
        }
    }
}
