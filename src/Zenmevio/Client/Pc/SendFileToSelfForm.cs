/*
 * Shows a dialog that tracks one upload share content and turns its complete, failed and progress
 * events into updates of a progress bar, a status label and the cancel button. The constructor
 * subscribes to those events. Closing while the transfer is still running asks for confirmation
 * unless ForceToCloseWindow is set. Once closed, the form detaches its handlers and closes the
 * content. CloseWindow removes the form from the conversation manager's list of send-file forms
 * before closing it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Utils;
using System.Drawing.Drawing2D;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Pc.BizControls;

namespace Zenmevio.Client.Pc
{
    public partial class SendFileToSelfForm : XIMDialog, IForceToCloseWindow
    {
        private UploadShareContent _sc;
        private IFrameworkWindow _framworkWnd;
      
        #region SendFileForm constructor

        public SendFileToSelfForm(UploadShareContent sc, IFrameworkWindow framworkWnd)
        {
            InitializeComponent();
            // These colours replace the ones the designer set on the progress bar.
            this.proSendPercent.ForeColor = System.Drawing.Color.FromArgb(95, 255, 63);
            this.proSendPercent.TextColor = System.Drawing.Color.FromArgb(0, 0, 0);
            _framworkWnd = framworkWnd;
            this.initComponentRegion();
            _sc = sc;
            _sc.ShareContentComplete += new EventHandler(_sc_ShareContentComplete);
            _sc.ShareContentFailed += new EventHandler<ShareContentFailedEventArgs>(_sc_ShareContentFailed);
            _sc.ShareContentProgress += new EventHandler<ShareContentProcessEventArgs>(_sc_ShareContentProgress);
            // The designer leaves the bar at 50, so it is reset to 0 before any progress event
            // arrives.
            this.proSendPercent.Value = 0;
        }



        #endregion


        #region SendFileForm event

        protected override void OnFormClosing(System.Windows.Forms.FormClosingEventArgs e)
        {
            // A forced close skips the confirmation. Otherwise the user is asked only while the
            // content is neither completed, failed nor cancelled, and any answer other than Yes
            // keeps the form open.
            if (!this.forceToCloseWindow)
            {
                if (_sc != null && !_sc.IsCompleted && !_sc.IsFailed && !_sc.IsCancel && _framworkWnd.UnifiedMessageBox.ShowConfirmation(this, StringTable.Conversation.MsgShareContentConfirmCloseForm) != DialogResult.Yes)
                {
                    e.Cancel = true;
                    return;
                }
            }

            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(System.Windows.Forms.FormClosedEventArgs e)
        {
            try
            {
                // The handlers are detached before Close so the content no longer calls into this
                // form. Any exception is swallowed so that base.OnFormClosed still runs.
                if (_sc != null)
                {
                    _sc.ShareContentComplete -= _sc_ShareContentComplete;
                    _sc.ShareContentFailed -= _sc_ShareContentFailed;
                    _sc.ShareContentProgress -= _sc_ShareContentProgress;
                    _sc.Close();
                }
                _sc = null;
            }
            catch (Exception)
            {

            }

            base.OnFormClosed(e);
        }

        private void _sc_ShareContentComplete(object sender, EventArgs e)
        {
            // Each handler checks IsDisposed first, because events can still arrive after the form
            // is gone.
            if (!IsDisposed)
            {
                this.proSendPercent.Value = 100;
                this.lblSendFileStatus.Text = "发送完成！请您根据手机接收到的WAP PUSH消息\r\n完成文件接收操作";
                this.btnCancel.Text = "关闭";
                // Clearing the overlay text and calling Refresh redraws the bar at once, showing a
                // full bar with no remaining-size text.
                this.proSendPercent.Text = string.Empty;
                this.proSendPercent.Refresh();
            }
        }

        private void _sc_ShareContentFailed(object sender, ShareContentFailedEventArgs e)
        {
            if (!IsDisposed)
            {
                lblSendFileStatus.Text = "发送失败！";
                _framworkWnd.UnifiedMessageBox.ShowInfo(this, "发送文件失败！");
                CloseWindow();
            }
        }

        private void _sc_ShareContentProgress(object sender, ShareContentProcessEventArgs e)
        {
            if (!IsDisposed)
            {
                // Percent is a fraction of the file. For FileSize 2,000,000 and Percent 0.25, the
                // remaining size is 1,500,000 and the bar value is 25. A negative remainder, from
                // Percent above 1, is shown as 0.
                int remainSize = Convert.ToInt32(_sc.FileSize * (1 - e.Percent));
                string remainSizeString = StringHelper.GetFileSize(remainSize < 0 ? 0 : remainSize);
                string rateString = StringHelper.GetFileSize(Convert.ToInt32(_sc.Rate));
                this.proSendPercent.Text = String.Format("还剩余{0}没有传输完成 速度：{1}/s", remainSizeString, rateString);
                this.proSendPercent.Value = Convert.ToInt32(e.Percent * 100);
                this.proSendPercent.Invalidate(this.proSendPercent.ClientRectangle);
            }
        }

        #endregion
                    


        #region SendFileForm eventHandler 

        private void btnCancel_Click(object sender, EventArgs e)
        {
            CloseWindow();
        }

        #endregion


        /// <summary>
        /// When set, OnFormClosing skips the unfinished-transfer confirmation.
        /// </summary>
        public bool ForceToCloseWindow
        {
            get
            {
                return this.forceToCloseWindow;
            }
            set
            {
                this.forceToCloseWindow = value;
            }
        }

        private bool forceToCloseWindow = false;

        public void CloseWindow()
        {
            // A failure to remove the form from the manager's list is only logged, and the form
            // still closes.
            try
            {
                ((ConversationManagerImp)_framworkWnd.ConversationManager).AllSendFileForms.Remove(this);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
            this.Close();
        }
    }
}
