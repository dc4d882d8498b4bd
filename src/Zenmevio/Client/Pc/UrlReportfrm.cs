/*
 * A dialog where the signed-in user reports a link as malicious, with an optional description,
 * against a contact. Submit stays disabled until both the link and the description are non-blank
 * after trimming. The link must also match EmoticonParser's protocol patterns before the dialog
 * hands an AsyncBizOperation to the conversation manager. That operation's success and error
 * callbacks either close the dialog or re-enable Submit. The dialog closes itself when the account
 * goes offline. The static NowUrlList is shared by every instance, and the closing handler removes
 * this dialog's URL from it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Utils;
using WelreTia;

namespace Zenmevio.Client.Pc
{
    public class UrlReportfrm : XIMDialog
    {
        private IFrameworkWindow _frame;
        private Contact _contact;
        private String _url;
        /// <summary>
        /// Static, so one list serves all dialogs. Entries are compared or removed in upper case.
        /// </summary>
        public static List<string> NowUrlList = new List<string>();

        public UrlReportfrm(IFrameworkWindow frame,Contact contact,String url, Boolean canEditUrl)
        {
            this._url = url;
            InitializeComponent();
            // Index 0 puts the panel at the front of the form's z-order, above the buttons added
            // after it.
            this.Controls.SetChildIndex(ReportPanel, 0);
            this._frame = frame;
            _contact = contact;
            tbLink.Text = this._url;
            tbLink.ReadOnly = false;
            // Starts disabled even when a link is pre-filled, because the description is still
            // empty and the text-changed handler has not run yet.
            btnOk.Enabled = false;
            tbLink.ReadOnly = !canEditUrl;
            // Subscribes to an object that outlives the form. UrlReportfrm_FormClosed detaches
            // this handler.
            _frame.AccountManager.CurrentUser.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
        }
        
        void CurrentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            if (e.NewStatus != UserAccountStatus.Online)
            {
                this.Close();
            }
        }

        #region 属性
        public String ReportUrl
        {
            get { return _url; }
            set { this._url = value; }
        }
        #endregion

        #region 事件
        private void btnOk_Click(object sender, EventArgs e)
        {
            // Zero matches means the link has no recognised protocol form. Returning here leaves
            // Submit enabled so the user can correct the link.
            if (EmoticonParser.AllProtocolRegexMatch(tbLink.Text).Count <= 0)
            {
                ZenmevioMessageBox msgBox = new ZenmevioMessageBox(this, "网址不合法！", MessageBoxButtons.OK, MessageBoxIcon.Information);
                msgBox.Text = "提示";
                ControlHelper.ShowDialogCenterOnParent(msgBox, this);
                return;
            }

            // Stops repeat submits while the request runs. Only op_ZenmevioError turns it back on, and
            // success closes the form.
            btnOk.Enabled = false;
            AsyncBizOperation op = new AsyncBizOperation();
            op.Successed += new EventHandler(op_Successed);
            op.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);
            
            // Sends the trimmed textbox link, not _url. If the link was editable, ReportUrl and
            // the closing handler still see the constructor's value.
            _frame.AccountManager.CurrentUser.ConversationManager.AsyncReportBadNessURL(op, _frame.AccountManager.CurrentUser.SsiCredential, _contact, tbMemo.Text.Trim(), tbLink.Text.Trim());
        }

        void op_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            ZenmevioMessageBox msgBox = new ZenmevioMessageBox(this, "举报网址失败，请重试！", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            msgBox.Text = "提示";
            ControlHelper.ShowDialogCenterOnParent(msgBox, this);
            btnOk.Enabled = true;
        }

        void op_Successed(object sender, EventArgs e)
        {
            ZenmevioMessageBox msgBox = new ZenmevioMessageBox(this, "您的举报已成功提交，我们会立即审核处理。", MessageBoxButtons.OK, MessageBoxIcon.Information);
            msgBox.Text = "提示";
            ControlHelper.ShowDialogCenterOnParent(msgBox, this);
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Both tbMemo and tbLink raise this handler. For example, a link with the memo "  "
        /// (spaces only) trims to empty and keeps Submit disabled.
        /// </summary>
        private void tbMemo_TextChanged(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(tbMemo.Text.Trim()) || String.IsNullOrEmpty(tbLink.Text.Trim()))
            {
                tbMemo.EmptyTextTip = "请您描述此网址的恶意内容和行为";
                btnOk.Enabled = false;
                return;
            }
            btnOk.Enabled = true;
        }

        public static bool HaveSameReportUrl(String url)
        {
            foreach (String urlTmp in NowUrlList)
            {
                if (urlTmp.ToUpper() == url.ToUpper())
                {
                    return true;
                }
            }

            return false;
        }

        public static void ClearReportUrl()
        {
            NowUrlList.Clear();
        }

        private void UrlReportfrm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (NowUrlList.Contains(_url.ToUpper()))
            {
                NowUrlList.Remove(_url.ToUpper());
            }

            // Removing a new delegate instance works because delegate equality compares the target
            // and the method. Without this line the user object keeps a reference to the closed
            // form.
            _frame.AccountManager.CurrentUser.StatusChanged -= new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
        }
        #endregion

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region 控件初始化
        private System.ComponentModel.IContainer components = null;
        private Panel ReportPanel;
        private XLabel labTitle;
        private XTextBox tbMemo;
        private XLabel labMemo;
        private XTextBox tbLink;
        private XLabel lablink;
        private XButton btnCancel;
        private XButton btnOk;

        private void InitializeComponent()
        {
            this.ReportPanel = new System.Windows.Forms.Panel();
            this.tbMemo = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.labMemo = new Zenmevio.Client.Pc.Controls.XLabel();
            this.tbLink = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.lablink = new Zenmevio.Client.Pc.Controls.XLabel();
            this.labTitle = new Zenmevio.Client.Pc.Controls.XLabel();
            this.btnCancel = new Zenmevio.Client.Pc.Controls.XButton();
            this.btnOk = new Zenmevio.Client.Pc.Controls.XButton();
            this.ReportPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ReportPanel
            // 
            this.ReportPanel.BackColor = System.Drawing.Color.White;
            this.ReportPanel.Controls.Add(this.tbMemo);
            this.ReportPanel.Controls.Add(this.labMemo);
            this.ReportPanel.Controls.Add(this.tbLink);
            this.ReportPanel.Controls.Add(this.lablink);
            this.ReportPanel.Controls.Add(this.labTitle);
            this.ReportPanel.Location = new System.Drawing.Point(4, 0);
            this.ReportPanel.Name = "ReportPanel";
            this.ReportPanel.Size = new System.Drawing.Size(373, 324);
            this.ReportPanel.TabIndex = 1;
            // 
            // tbMemo
            // 
            this.tbMemo.BackColor = System.Drawing.Color.White;
            this.tbMemo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbMemo.EmptyTextTip = "请您描述此网址的恶意内容和行为";
            this.tbMemo.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.tbMemo.Location = new System.Drawing.Point(85, 122);
            this.tbMemo.MaxLength = 50;
            this.tbMemo.Multiline = true;
            this.tbMemo.Name = "tbMemo";
            this.tbMemo.Size = new System.Drawing.Size(252, 121);
            this.tbMemo.TabIndex = 7;
            this.tbMemo.TipText = null;
            this.tbMemo.TextChanged += new System.EventHandler(this.tbMemo_TextChanged);
            // 
            // labMemo
            // 
            this.labMemo.AutoSize = true;
            this.labMemo.BackColor = System.Drawing.Color.Transparent;
            this.labMemo.BorderColor = System.Drawing.Color.Empty;
            this.labMemo.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.labMemo.Location = new System.Drawing.Point(12, 122);
            this.labMemo.Name = "labMemo";
            this.labMemo.Size = new System.Drawing.Size(58, 13);
            this.labMemo.TabIndex = 6;
            this.labMemo.Text = "附加说明:";
            this.labMemo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbLink
            // 
            this.tbLink.BackColor = System.Drawing.Color.White;
            this.tbLink.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbLink.EmptyTextTip = "";
            this.tbLink.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.tbLink.Location = new System.Drawing.Point(85, 70);
            this.tbLink.MaxLength = 2083;
            this.tbLink.Name = "tbLink";
            this.tbLink.Size = new System.Drawing.Size(252, 20);
            this.tbLink.TabIndex = 5;
            this.tbLink.TipText = null;
            this.tbLink.TextChanged += new System.EventHandler(this.tbMemo_TextChanged);
            // 
            // lablink
            // 
            this.lablink.AutoSize = true;
            this.lablink.BackColor = System.Drawing.Color.Transparent;
            this.lablink.BorderColor = System.Drawing.Color.Empty;
            this.lablink.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lablink.Location = new System.Drawing.Point(12, 70);
            this.lablink.Name = "lablink";
            this.lablink.Size = new System.Drawing.Size(58, 13);
            this.lablink.TabIndex = 2;
            this.lablink.Text = "网址链接:";
            this.lablink.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labTitle
            // 
            this.labTitle.AutoSize = true;
            this.labTitle.BackColor = System.Drawing.Color.Transparent;
            this.labTitle.BorderColor = System.Drawing.Color.Empty;
            this.labTitle.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.labTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labTitle.Location = new System.Drawing.Point(11, 21);
            this.labTitle.Name = "labTitle";
            this.labTitle.Size = new System.Drawing.Size(145, 20);
            this.labTitle.TabIndex = 1;
            this.labTitle.Text = "举报恶意网址链接";
            this.labTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnCancel
            // 
            this.btnCancel.AutoArrangementX = true;
            this.btnCancel.AutoSizeToImage = false;
            this.btnCancel.BackColor = System.Drawing.Color.Transparent;
            this.btnCancel.BackgroundImageDisable = null;
            this.btnCancel.BackgroundImageDown = null;
            this.btnCancel.BackgroundImageHover = null;
            this.btnCancel.ChangeSkin = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(302, 342);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.AutoArrangementX = true;
            this.btnOk.AutoSizeToImage = false;
            this.btnOk.BackColor = System.Drawing.Color.Transparent;
            this.btnOk.BackgroundImageDisable = null;
            this.btnOk.BackgroundImageDown = null;
            this.btnOk.BackgroundImageHover = null;
            this.btnOk.ChangeSkin = true;
            this.btnOk.Location = new System.Drawing.Point(221, 342);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "提交";
            this.btnOk.UseVisualStyleBackColor = false;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // UrlReportfrm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 800;
            this.BaseWidth = 1024;
            this.ClientSize = new System.Drawing.Size(1018, 775);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.ReportPanel);
            this.DisplayLocation = new System.Drawing.Point(15, -24);
            this.DisplaySize = new System.Drawing.Size(1024, 800);
            this.Name = "UrlReportfrm";
            this.Padding = new System.Windows.Forms.Padding(4, 0, 4, 43);
            this.Text = "举报恶意网址";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.UrlReportfrm_FormClosed);
            this.ReportPanel.ResumeLayout(false);
            this.ReportPanel.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
