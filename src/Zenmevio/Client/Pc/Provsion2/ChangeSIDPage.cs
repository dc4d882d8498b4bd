/*
 * Shows the result page of a provisioning wizard. It writes the current user's Sid into a
 * rich-text label, embeds a browser in a panel and navigates it to a redirect address built from
 * the user's configuration. Wizard buttons are disabled before navigation. They come back, with
 * CanMoveNext set true, when the document completes, navigation fails, or the address is
 * malformed. Finishing passes the wizard's mobile number and password to the account manager and
 * closes the wizard.
 */
using WelreTia;
using Core = WelreTia;
using Zenmevio.Client.Pc.BizControls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.Provsion2
{
    public class ChangeSIDPage : ProvsionControlBase
    {
        /// <summary>
        /// Composite format string whose {0} receives CurrentUser.Sid in init; the doubled quotes
        /// are verbatim-string escapes for the color attribute.
        /// </summary>
        const string msgSuccess = @"<font size=8.25>您输入的手机号已经成功开通星河通信飞信业务，飞信号
为<font color = ""red"">{0}</font>，感谢您的使用。
点击“完成”登录PC客户端，点击“取消”退出向导。</font>";

        /// <summary>
        /// Reads through to the wizard's shared provisioning data on every access, so it reflects
        /// whichever user the wizard holds at that moment.
        /// </summary>
        public Core.User CurrentUser { get { return Wizard.ProvsionData.CurrentUser; } }

        WebBrowserContainer webContainer = null;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBoxLianghao;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupBox1;
        private Zenmevio.Client.Pc.BizControls.HtmlLabel lblSuccess;

        public ChangeSIDPage(ProvisionWizard host)
            : base(host)
        {
            InitializeComponent();
            this.init();
        }

        private void init()
        {
            // This overwrites the placeholder text that InitializeComponent gives the label, so it
            // must run after InitializeComponent.
            this.lblSuccess.Text = string.Format(msgSuccess, CurrentUser.Sid);

            // The container must exist before navigate, which attaches handlers to its browser and
            // navigates it.
            initWebContainer();

            // The buttons are disabled before navigating, so DocumentCompleted, NavigateError or a
            // malformed URL can re-enable them afterwards.
            DisableAllControls();

            navigate();
        }



        private void initWebContainer()
        {
            webContainer = new WebBrowserContainer();
            webContainer.WebBrowser.ScrollBarsEnabled = false;
            webContainer.Dock = DockStyle.Fill;
            webContainer.WebBrowser.ScrollBarsEnabled = false;
            // Clearing the panel first leaves the browser as its only child, docked to fill it.
            panel1.Controls.Clear();
            panel1.Controls.Add(webContainer);
        }

        private void navigate()
        {
            try
            {
                string url = GetRedirectUrl();
                // On a malformed URL no handler is attached, so the buttons are re-enabled here.
                // Otherwise only DocumentCompleted or NavigateError re-enable them.
                if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
                {
                    ClientLogger.WriteGeneral("注册，ChangeSIDPage，InvalidUrl:" + url);
                    RestoreAllControlsStatus();
                    return;
                }
                attachEventHandler();
                webContainer.Navigate(url);
            }
            catch (System.Exception ex)
            {
                // Exceptions are logged and swallowed; no restore call runs on this path.
                ClientLogger.WriteException(ex);
            }
        }

        private void attachEventHandler()
        {
            webContainer.WebBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowser_DocumentCompleted);


            webContainer.WebBrowser.NavigateError += new EventHandler<BWebBrowserNavigatingEventArgs>(webBrowser_NavigateError);

        }

        /// <summary>
        /// Appends the configured base address, or a fixed fallback when there is no user, then the
        /// literal 1014, then an optional c parameter. For example, base B and SsicUrlEncoded xyz
        /// give B1014&amp;c=xyz, while an empty token gives just B1014.
        /// </summary>
        private string GetRedirectUrl()
        {
            StringBuilder redirectUrl = new StringBuilder();
            if (CurrentUser != null)
            {
                redirectUrl.Append(CurrentUser.Configuration.SystemSetting.SysClientSetting.NN_InfoRedirectUrl);
            }
            else
            {
                redirectUrl.Append(@"https://uid.lornelix.example/SSIPortal/Redirect.aspx?key=");
            }
            redirectUrl.Append(1014);
            if (CurrentUser != null && !string.IsNullOrEmpty(CurrentUser.SsicUrlEncoded))
            {
                redirectUrl.Append(@"&c=");
                redirectUrl.Append(CurrentUser.SsicUrlEncoded);
            }
            return redirectUrl.ToString();
        }




        void webBrowser_NavigateError(object sender, BWebBrowserNavigatingEventArgs e)
        {
            // The logged address is rebuilt with GetRedirectUrl rather than read from the event
            // arguments.
            string msg = "注册，ChangeSIDPage，NavigateError:" + GetRedirectUrl();
            ClientLogger.WriteGeneral(msg);
            RestoreAllControlsStatus();
        }

        void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // The browser is shown and the buttons restored only after the page has finished
            // loading.
            webContainer.Show();
            RestoreAllControlsStatus();
        }

        private void ChangeSIDPage_Load(object sender, EventArgs e)
        {
            DisableAllControls();
        }

        public override string NextStepText
        {
            get { return "完成(&F)"; }
        }

        public override bool CanMovePrivious
        {
            get { return false; }
        }

        /// <summary>
        /// Starts false, and only RestoreAllControlsStatus sets it true.
        /// </summary>
        private bool canMoveNext = false;
        /// <summary>
        /// 點擊下一步时，檢查數據是否有效的標記
        /// </summary>
        public override bool CanMoveNext
        {
            get { return canMoveNext; }
        }

        protected override void DisableAllControls()
        {
            canMoveNext = false;
            Wizard.DisableAllButtons();
        }

        protected override void RestoreAllControlsStatus()
        {
            canMoveNext = true;
            // Passes this page so the wizard can set its buttons from the page's properties, after
            // canMoveNext has been updated.
            Wizard.SetButtonStatus(this);
        }

        /// <summary>
        /// Removes the same two handlers that attachEventHandler adds.
        /// </summary>
        public override void DetachEventHandler()
        {
            ((System.Windows.Forms.WebBrowser)webContainer.WebBrowser).DocumentCompleted -= new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser_DocumentCompleted);
            webContainer.WebBrowser.NavigateError -= new System.EventHandler<Zenmevio.Client.Pc.BizControls.BWebBrowserNavigatingEventArgs>(this.webBrowser_NavigateError);
        }

        public override void MoveToNextStage()
        {
            // The login form is filled before the wizard closes, passing along the wizard's
            // autoLogin choice.
            Wizard.frmWnd.AccountManager.FillUserIdAndPassword(Wizard.ProvsionData.MobileNo, Wizard.ProvsionData.Password, Wizard.autoLogin);
            // Cleared before Close so the closing path sees an empty cancel message.
            base._cancelMessage = string.Empty;
            ((Form)Wizard).Close();
        }

        public override bool GetValidData()
        {
            // The page has no input to check, so validation always passes.
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The tip group is docked at the top, 99 pixels high, and the browser group sits below it
        /// at y=105, with panel1 filling it.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxLianghao = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblSuccess = new Zenmevio.Client.Pc.BizControls.HtmlLabel();
            this.groupBoxLianghao.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxLianghao
            // 
            this.groupBoxLianghao.Controls.Add(this.panel1);
            this.groupBoxLianghao.Location = new System.Drawing.Point(0, 105);
            this.groupBoxLianghao.Name = "groupBoxLianghao";
            this.groupBoxLianghao.Size = new System.Drawing.Size(393, 211);
            this.groupBoxLianghao.TabIndex = 0;
            this.groupBoxLianghao.TabStop = false;
            this.groupBoxLianghao.Text = "飞信靓号";
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 17);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(387, 191);
            this.panel1.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblSuccess);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(393, 99);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "提示";
            // 
            // lblSuccess
            // 
            this.lblSuccess.LinkColor = System.Drawing.Color.Blue;
            this.lblSuccess.Location = new System.Drawing.Point(6, 17);
            this.lblSuccess.Name = "lblSuccess";
            this.lblSuccess.ShowBackgroundImage = false;
            this.lblSuccess.Size = new System.Drawing.Size(372, 60);
            this.lblSuccess.SpaceDistance = 5;
            this.lblSuccess.TabIndex = 1;
            this.lblSuccess.Text = "欢迎！您已经开通了{0}服务。\r\n{1}号为{2}。\r\n为了您能够更好地享受我们的服务，请填写您的个人资料。";
            this.lblSuccess.UseMnemonic = false;
            // 
            // ChangeSIDPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBoxLianghao);
            this.Name = "ChangeSIDPage";
            this.Size = new System.Drawing.Size(393, 316);
            this.groupBoxLianghao.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }
}
