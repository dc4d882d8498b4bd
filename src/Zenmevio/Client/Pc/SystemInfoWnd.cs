using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Shows the server's system messages: one given message, or else the unread ones the
    /// system-message manager holds, with previous/next to page through them. A message shown is
    /// marked read; closing the window drops the read ones from the manager's list, so the tray
    /// stops blinking for them.
    /// </summary>
    public class SystemInfoWnd : XIMDialog
    {
        private const string WindowTitle = "系统消息";

        private readonly MainForm _host;
        private readonly List<SystemMessage> _messages = new List<SystemMessage>();
        private int _index;

        private XLabel lblTime;
        private TextBox txtContent;
        private LinkLabel lnkDetail;
        private XLabel lblPage;
        private XButton btnPrevious;
        private XButton btnNext;
        private XButton btnClose;

        public SystemInfoWnd(MainForm host)
            : this(host, null)
        {
        }

        public SystemInfoWnd(MainForm host, SystemMessage msg)
        {
            _host = host;
            InitializeComponent();
            if (msg != null)
            {
                _messages.Add(msg);
            }
            else if (host.SystemMessageManager != null && host.SystemMessageManager.SysMessageList != null)
            {
                foreach (SystemMessage unread in host.SystemMessageManager.SysMessageList)
                {
                    if (!unread.Readok)
                    {
                        _messages.Add(unread);
                    }
                }
            }
            ShowAt(0);
        }

        /// <summary>
        /// Puts a newly arrived message last and shows it.
        /// </summary>
        public void ShowMessage(SystemMessage msg)
        {
            if (msg == null)
            {
                return;
            }
            if (!_messages.Contains(msg))
            {
                _messages.Add(msg);
            }
            ShowAt(_messages.IndexOf(msg));
        }

        private void ShowAt(int index)
        {
            if (_messages.Count == 0)
            {
                _index = 0;
                lblTime.Text = string.Empty;
                txtContent.Text = string.Empty;
                lnkDetail.Visible = false;
                lblPage.Text = string.Empty;
                btnPrevious.Enabled = false;
                btnNext.Enabled = false;
                return;
            }
            _index = Math.Max(0, Math.Min(index, _messages.Count - 1));
            SystemMessage msg = _messages[_index];
            msg.Readok = true;
            lblTime.Text = msg.Time == DateTime.MinValue ? string.Empty : msg.Time.ToString("yyyy-MM-dd HH:mm");
            txtContent.Text = msg.Content ?? string.Empty;
            lnkDetail.Visible = !string.IsNullOrEmpty(msg.Link);
            lblPage.Text = string.Format("{0}/{1}", _index + 1, _messages.Count);
            btnPrevious.Enabled = _index > 0;
            btnNext.Enabled = _index < _messages.Count - 1;
            // A "mini" message asks for its own window size.
            if (msg.IsMiniShow && msg.Width > 0 && msg.Height > 0)
            {
                this.ClientSize = new Size(msg.Width, msg.Height);
            }
        }

        private void lnkDetail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (_index >= _messages.Count)
            {
                return;
            }
            SystemMessage msg = _messages[_index];
            try
            {
                // A message with an SSO key opens its page signed in.
                if (string.IsNullOrEmpty(msg.SSO))
                {
                    ShellHelper.StartUrl(msg.Link);
                }
                else
                {
                    ShellHelper.StartUrl(msg.Link, _host.AccountManager.CurrentUser.Credentials);
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void btnPrevious_Click(object sender, EventArgs e)
        {
            ShowAt(_index - 1);
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            ShowAt(_index + 1);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            List<SystemMessage> read = _messages.FindAll(delegate(SystemMessage m) { return m.Readok; });
            if (_host.SystemMessageManager != null)
            {
                _host.SystemMessageManager.ClearReadedMessage(read);
            }
            base.OnFormClosed(e);
        }

        private void InitializeComponent()
        {
            this.lblTime = new XLabel();
            this.txtContent = new TextBox();
            this.lnkDetail = new LinkLabel();
            this.lblPage = new XLabel();
            this.btnPrevious = new XButton();
            this.btnNext = new XButton();
            this.btnClose = new XButton();
            this.SuspendLayout();
            // the skin's title bar and hemline first: the anchored controls keep their places
            // from this area, which FormEx would otherwise set only once shown (and move them up)
            this.SetPadding();
            this.lblTime.AutoSize = true;
            this.lblTime.Location = new Point(12, 34);
            this.txtContent.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.txtContent.Location = new Point(12, 56);
            this.txtContent.Multiline = true;
            this.txtContent.ReadOnly = true;
            this.txtContent.ScrollBars = ScrollBars.Vertical;
            this.txtContent.Size = new Size(336, 128);
            this.lnkDetail.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lnkDetail.AutoSize = true;
            this.lnkDetail.Location = new Point(12, 194);
            this.lnkDetail.Text = "查看详情";
            this.lnkDetail.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkDetail_LinkClicked);
            this.lblPage.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblPage.AutoSize = true;
            this.lblPage.Location = new Point(12, 226);
            this.btnPrevious.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnPrevious.Location = new Point(112, 220);
            this.btnPrevious.Size = new Size(75, 23);
            this.btnPrevious.Text = "上一条";
            this.btnPrevious.Click += new EventHandler(this.btnPrevious_Click);
            this.btnNext.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnNext.Location = new Point(193, 220);
            this.btnNext.Size = new Size(75, 23);
            this.btnNext.Text = "下一条";
            this.btnNext.Click += new EventHandler(this.btnNext_Click);
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new Point(274, 220);
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.Text = "关闭";
            this.btnClose.Click += delegate { this.Close(); };
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(360, 256);
            this.Controls.Add(this.lblTime);
            this.Controls.Add(this.txtContent);
            this.Controls.Add(this.lnkDetail);
            this.Controls.Add(this.lblPage);
            this.Controls.Add(this.btnPrevious);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnClose);
            this.MinimizeBox = true;
            this.ShowInTaskbar = true;
            this.Text = WindowTitle;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
