/*
 * Both constructors end in the three-argument one; the FunctionException one then replaces the
 * link text with the exception's button text when there is one. The link is hidden when no URL is
 * given, so its click handler only runs with a page to open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Shows a server's refusal that comes with a reason and a web page about it (a function the
    /// account may not use, or a verification the server refused); the link opens that page.
    /// </summary>
    public class ErrorInfoForm : XIMDialog
    {
        private IFrameworkWindow _frameworkWnd;
        private string _referUrl;
        private XLabel lblReason;
        private LinkLabel llRefer;
        private XButton btnOK;

        public ErrorInfoForm(IFrameworkWindow frameworkWnd, FunctionException ex)
            : this(frameworkWnd, ex.ReferUrl, ex.Text)
        {
            if (!string.IsNullOrEmpty(ex.ButtonText))
            {
                llRefer.Text = ex.ButtonText;
            }
        }

        public ErrorInfoForm(IFrameworkWindow frameworkWnd, string referUrl, string reasonText)
        {
            _frameworkWnd = frameworkWnd;
            _referUrl = referUrl;
            InitializeComponent();
            // A null reason shows as an empty label.
            lblReason.Text = reasonText ?? string.Empty;
            llRefer.Visible = !string.IsNullOrEmpty(referUrl);
        }

        private void llRefer_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // A failure to open the page is only logged, and the dialog stays open.
                ShellHelper.StartUrl(_referUrl);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void InitializeComponent()
        {
            this.lblReason = new XLabel();
            this.llRefer = new LinkLabel();
            this.btnOK = new XButton();
            this.SuspendLayout();
            this.lblReason.SetBounds(16, 16, 328, 60);
            this.llRefer.AutoSize = true;
            this.llRefer.Location = new Point(16, 84);
            this.llRefer.Text = "查看详情";
            this.llRefer.LinkClicked += new LinkLabelLinkClickedEventHandler(llRefer_LinkClicked);
            this.btnOK.SetBounds(269, 110, 75, 23);
            this.btnOK.Text = "确定";
            this.btnOK.DialogResult = DialogResult.OK;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnOK;
            this.ClientSize = new Size(360, 146);
            this.Controls.Add(this.lblReason);
            this.Controls.Add(this.llRefer);
            this.Controls.Add(this.btnOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Text = "提示";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
