/*
 * Shows a borderless popup of actions for a link in a conversation: open, copy and report. For a
 * blacklisted link it offers only a copy label, with a warning icon and warning text. The popup
 * closes itself when it loses focus and after opening or reporting. Opening and reporting use the
 * report form's ReportUrl, while copying uses CopyUrl, which the caller sets separately.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client;

namespace Zenmevio.Client.Pc
{
    public partial class UrlOperateFrm : Form
    {
     
        private UrlReportfrm _frm; 
        private ConversationWindow _conversation;
        private bool _isGroup;
        private string _copyUrl = string.Empty;
        public UrlOperateFrm()
        {
            InitializeComponent();
            this.LostFocus += new EventHandler(UrlOperateFrm_LostFocus);
        }
        public UrlOperateFrm(UrlReportfrm frm , ConversationWindow convertsation,bool isGroup ,bool isBlackUrl)
            :this()
        {
            _frm = frm;
            _isGroup = isGroup;
            _conversation = convertsation;
            // The black-URL copy label stays hidden unless isBlackUrl is true. In that mode it is
            // moved to the open label's spot, so it appears first in the row.
            this.labCopyBlackUrl.Visible = false;
            this.pictureBox.Image = ZenmevioResources.GetImage("Images.unsafeurlV4.png");
            if (isBlackUrl)
            {
                this.labCopyLink.Visible = false;
                this.labOpenLink.Visible = false;
                this.labReport.Visible = false;
                this.labCopyBlackUrl.Visible = true;
                this.labCopyBlackUrl.Location = this.labOpenLink.Location;
                this.labMemo.Text = "该链接存在恶意行为或不安全因素，\r\n建议您只打开来源只可靠的网址。";
                this.pictureBox.Image = ZenmevioResources.GetImage("Images.PhishingWebsite.png");
            }
            this.BackColor = Color.FromArgb(0xF6, 0xFB, 0xFF);
        }
        private void UrlOperateFrm_LostFocus(object sender, EventArgs e)
        {
            if (!this.Focused)
            {
                this.Close();
            }
        }
        private void labOpenLink_Click(object sender, EventArgs e)
        {
            // In a group, the static ExecuteFile opens the link with this popup as owner.
            // Otherwise the conversation window opens it.
            if (_isGroup)
            {
                ConversationManagerImp.ExecuteFile(this, _frm.ReportUrl);
            }
            else
            {
                _conversation.ExecuteFile(_frm.ReportUrl);
 
            }
            this.Close();
        }

        private void labCopyLink_Click(object sender, EventArgs e)
        {
            // This copies _copyUrl, which stays empty unless CopyUrl was set. Passing true keeps
            // the data on the clipboard after the application exits.
            Clipboard.SetDataObject(_copyUrl, true);
            this.labMemo.Text = "该链接已成功复制到剪贴板";
        }
 
        #region Properties

        public string CopyUrl
        {
            get { return _copyUrl; }
            set { _copyUrl = value; }
        }

        #endregion Properties

        private void labReport_Click(object sender, EventArgs e)
        {
            // Without a live report form there is nothing to show, so the case is logged and the
            // popup closes.
            if (_frm == null || _frm.IsDisposed)
            {
                Client.Utils.ClientLogger.WriteException(new Exception("传入了空的举报窗口"));      
                this.Close();
                return;
            }
            this._frm.StartPosition = FormStartPosition.CenterParent;
            // The report form is shown only for a URL not already recorded. URLs are stored
            // upper-cased in the shared static list, and the popup closes in both cases.
            if (!UrlReportfrm.HaveSameReportUrl(_frm.ReportUrl))
            {
                UrlReportfrm.NowUrlList.Add(_frm.ReportUrl.ToUpper());
                this._frm.Show();
            }
            this.Close();
        }

        private void UrlOperateFrm_Load(object sender, EventArgs e)
        {
            // The same LostFocus handler is attached again here, but only when the form has focus
            // at load.
            if (this.Focused)
            {
                this.LostFocus+=new EventHandler(UrlOperateFrm_LostFocus);
            }
        }

        private void UrlOperateFrm_Paint(object sender, PaintEventArgs e)
        {
            // The width and height are reduced by 2 so the right and bottom edges of the border
            // fall inside the drawable area.
            e.Graphics.DrawRectangle(new Pen(new SolidBrush(Color.FromArgb(0x1D, 0x9D, 0xE8))), new Rectangle(this.DisplayRectangle.Location,new Size(this.DisplayRectangle.Width-2,this.DisplayRectangle.Height-2)));
        }

        private void labCopyBlackUrl_Click(object sender, EventArgs e)
        {
            Clipboard.SetDataObject(_copyUrl, true);
            this.labMemo.Text = "该链接已成功复制到剪贴板";
        }

      
    }
}
