/*
 * Shows the service agreement for subscribing and lets the user accept it. The constructor builds
 * the controls, binds to the current user's configuration, subscribes to the Provisioning
 * agreement event and then picks which provisioning requests to start from the flags in
 * provsionData. The agreement text arrives through the event handler. That handler either fills
 * the read-only text box or shows a failure tip and disables the checkbox. The checkbox drives the
 * register button, and the handler is removed again in OnFormClosed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;

namespace Zenmevio.Client.Pc.IPI.UI
{
    /// <summary>
    /// Dialog for subscribing to the service: it shows the service agreement, and the register
    /// button is enabled only while the agreement checkbox is ticked.
    /// </summary>
    public class RegisterIPIDialog : XIMDialog
    {
        private const string serverId = "VodafoneFederation";
        internal IFrameworkWindow frmWnd;
        internal Configuration config;
        private User user;
        private IContainer components;
        private Panel pnlContainer;
        private XLabel label1;
        private XButton btnRegister;
        private XButton btnCancel;
        private Panel pnlPage;
        private PictureBox pbProvision;
        private XLabel lbTip;
        private XTextBox txtLicence;
        private CheckBox chkAgreeLicence;
        private XLabel lbLicence;
        private XLabel lblSeperate;
        /// <summary>
        /// Created once per dialog and passed to every Provisioning call. Its Flag values choose
        /// the branch in LoadControl, and a non-empty Agreement suppresses a new agreement request.
        /// </summary>
        private ProvsionData provsionData = new ProvsionData();

        public RegisterIPIDialog(IFrameworkWindow wnd)
        {
            DialogResult = DialogResult.No;
            
            // Order matters: the controls must exist before anything writes to them, and Init must
            // run before LoadControl because LoadControl reads config and
            // provsionData.AgreementName.
            InitializeComponent();
            Init(wnd);
            // The handler is attached before LoadControl, which may request the agreement, so a
            // reply raised during that request is still caught.
            AttachEventHandler();
            LoadResource();
            LoadControl();
        }

        private void AttachEventHandler()
        {
            Provisioning.OnAgreementRecived += Provsioning_OnAgreementRecived;
        }

        /// <summary>
        /// An agreement is stored and marked received only when the error message is empty and the
        /// agreement text is non-empty. Any other reply goes to ShowLoadError.
        /// </summary>
        private void Provsioning_OnAgreementRecived(object sender, AgreementEventArgs e)
        {
            if (e.ErrorMessage.Length == 0)
            {
                if (e.Agreement.Length > 0)
                {
                    provsionData.Agreement = e.Agreement;
                    provsionData.Flag.AgreementRecived = true;
                    // txtLicence is read-only, so the agreement can be read and scrolled but not
                    // edited.
                    txtLicence.Text = e.Agreement;
                }
                else
                {
                    ShowLoadError();
                }
            }
            else
            {
                ShowLoadError();
            }
        }

        /// <summary>
        /// Tells the user below the empty agreement box, with the provisioning's text, and takes
        /// the agreement box away: there is nothing to agree to, so 开通 stays disabled.
        /// </summary>
        private void ShowLoadError()
        {
            lbTip.Text = "获取服务协议失败！";
            // The chained assignment sets Enabled to false first and then Checked to false. If the
            // box was ticked, unticking it raises CheckedChanged, which disables btnRegister
            // again.
            chkAgreeLicence.Checked = chkAgreeLicence.Enabled = false;
        }

        private void LoadControl()
        {
            // An agreement already held in provsionData is shown at once. Further down, it also
            // stops a new GetAgreement request.
            if (provsionData.Agreement.Length > 0)
            {
                txtLicence.Text = provsionData.Agreement;
            }
            // Setting Checked raises CheckedChanged, which also enables btnRegister.
            if (provsionData.Flag.SmsRequestSended)
            {
                chkAgreeLicence.Checked = true;
            }
            // There are three paths: config not yet initialised with both URIs present, config not
            // yet initialised with a URI missing, and config already initialised.
            if (!provsionData.Flag.SysCfgInited)
            {
                ServerUriSetting SvrUri = config.SystemSetting.ServerUriSetting;

                // Both URIs must be non-empty before the configured server URIs are used.
                // Otherwise the system configuration is requested and no agreement is requested
                // here.
                if ((SvrUri.UriGetPicCode.Length > 0) && (SvrUri.UriGetGeneralInfo.Length > 0))
                {
                    provsionData.Flag.SysCfgInited = true;
                    InitSvrUrl(provsionData, SvrUri);
                    if (provsionData.Agreement.Length == 0)
                    {
                        Provisioning.GetAgreement(provsionData);
                    }
                }
                else
                {
                    // When either URI is empty, only the system configuration is requested, and
                    // this method makes no agreement request.
                    LoadSysCfg();
                }
            }
            else
            {
                // When the system configuration is already initialised, the certificate picture is
                // requested as well, before any agreement request.
                Provisioning.GetCertPic(provsionData);
                if (provsionData.Agreement.Length == 0)
                {
                    Provisioning.GetAgreement(provsionData);
                }
            }
        }

        /// <summary>
        /// Several target names differ from their sources, for example UriGetSms is taken from
        /// UriApplySubSvc.
        /// </summary>
        private void InitSvrUrl(ProvsionData pdata, ServerUriSetting SvrUri)
        {
            // Seven URIs are copied into pdata.ProvsionUrl, overwriting earlier values. Only the
            // two checked in LoadControl are known to be non-empty here.
            pdata.ProvsionUrl.UriGetPic = SvrUri.UriGetPicCode;
            pdata.ProvsionUrl.UriGetSms = SvrUri.UriApplySubSvc;
            pdata.ProvsionUrl.UriSubSvc = SvrUri.UriSubSvc;
            pdata.ProvsionUrl.UriSsiLogin = SvrUri.UriSsiAppSignIn;
            pdata.ProvsionUrl.UriSetProfile = SvrUri.UriInitProfile;
            pdata.ProvsionUrl.UriGetGeneralInfo = SvrUri.UriGetGeneralInfo;
            pdata.ProvsionUrl.UriGetProfile = SvrUri.UriGetPersonalInfo;
        }

        /// <summary>
        /// Internal, so other code in the assembly can request the system configuration with this
        /// dialog's provsionData.
        /// </summary>
        internal void LoadSysCfg()
        {
            Provisioning.GetSysCfg(provsionData);
        }

        private void Init(IFrameworkWindow wnd)
        {
            frmWnd = wnd;
            // user and config are captured once here, so they stay bound to the user who was
            // current when the dialog was constructed.
            user = wnd.AccountManager.CurrentUser;
            config = wnd.AccountManager.CurrentUser.Configuration;
            // This is set before LoadControl issues any request using provsionData.
            provsionData.AgreementName = serverId;
        }

        private void LoadResource()
        {
            pbProvision.Image = ZenmevioResources.GetImage("Images.provsion.png");
            // LoadResource runs after InitializeComponent, so this formatted title replaces the
            // designer's fixed Text.
            Text =
                string.Format(
                    Resource.StringTable.Framework.MI_SubscribeVodafoneFormTitle,
                    Resource.StringTable.Services.ServiceName_Vodafone);
        }

        private void chkAgreeLicence_CheckedChanged(object sender, EventArgs e)
        {
            // btnRegister starts disabled, so this checkbox is the only way to enable it.
            btnRegister.Enabled = chkAgreeLicence.Checked;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (DialogResult != DialogResult.OK)
            {
                return;
            }
        }
        
        /// <summary>
        /// Removing the handler matters because Provisioning.OnAgreementRecived is reached through
        /// the type, not an instance. Without this, the event would keep a reference to the closed
        /// dialog.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The handler is detached here so later agreement replies no longer reach this closed
            // dialog.
            Provisioning.OnAgreementRecived -= Provsioning_OnAgreementRecived;
            base.OnFormClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// btnRegister returns OK and is the AcceptButton, so clicking it or pressing Enter closes
        /// with OK, but only while the checkbox keeps it enabled. btnCancel returns Cancel and is
        /// the CancelButton, so Escape closes the dialog too.
        /// </summary>
        private void InitializeComponent()
        {
            pnlContainer = new Panel();
            lbTip = new Controls.XLabel();
            label1 = new Controls.XLabel();
            btnRegister = new Controls.XButton();
            btnCancel = new Controls.XButton();
            pnlPage = new Panel();
            lblSeperate = new Controls.XLabel();
            lbLicence = new Controls.XLabel();
            chkAgreeLicence = new CheckBox();
            txtLicence = new Controls.XTextBox();
            pbProvision = new PictureBox();
            pnlContainer.SuspendLayout();
            pnlPage.SuspendLayout();
            ((ISupportInitialize) (pbProvision)).BeginInit();
            SuspendLayout();
            // 
            // pnlContainer
            // 
            pnlContainer.BackColor = Color.Transparent;
            pnlContainer.Controls.Add(lbTip);
            pnlContainer.Controls.Add(label1);
            pnlContainer.Controls.Add(btnRegister);
            pnlContainer.Controls.Add(btnCancel);
            pnlContainer.Controls.Add(pnlPage);
            pnlContainer.Controls.Add(pbProvision);
            pnlContainer.Dock = DockStyle.Fill;
            pnlContainer.Location = new Point(6, 31);
            pnlContainer.Name = "pnlContainer";
            pnlContainer.Padding = new Padding(2);
            pnlContainer.Size = new Size(503, 399);
            pnlContainer.TabIndex = 1;
            // 
            // lbTip
            // 
            lbTip.AutoSize = true;
            lbTip.Location = new Point(5, 361);
            lbTip.Name = "lbTip";
            lbTip.Size = new Size(0, 13);
            lbTip.TabIndex = 26;
            // 
            // label1
            // 
            label1.BorderStyle = BorderStyle.Fixed3D;
            label1.Location = new Point(1, 350);
            label1.Name = "label1";
            label1.Size = new Size(500, 2);
            label1.TabIndex = 25;
            // 
            // btnRegister
            // 
            btnRegister.Enabled = false;
            btnRegister.Location = new Point(336, 355);
            btnRegister.Name = "btnRegister";
            btnRegister.Size = new Size(75, 25);
            btnRegister.TabIndex = 3;
            btnRegister.Text = "开通";
            btnRegister.UseVisualStyleBackColor = true;
            btnRegister.DialogResult = DialogResult.OK;
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(417, 355);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 25);
            btnCancel.TabIndex = 4;
            btnCancel.Text = "取消";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // pnlPage
            // 
            pnlPage.Controls.Add(lblSeperate);
            pnlPage.Controls.Add(lbLicence);
            pnlPage.Controls.Add(chkAgreeLicence);
            pnlPage.Controls.Add(txtLicence);
            pnlPage.Location = new Point(132, 5);
            pnlPage.Name = "pnlPage";
            pnlPage.Size = new Size(360, 340);
            pnlPage.TabIndex = 0;
            // 
            // lblSeperate
            // 
            lblSeperate.BorderStyle = BorderStyle.Fixed3D;
            lblSeperate.Location = new Point(60, 11);
            lblSeperate.Name = "lblSeperate";
            lblSeperate.Size = new Size(296, 2);
            lblSeperate.TabIndex = 10;
            // 
            // lbLicence
            // 
            lbLicence.AutoSize = true;
            lbLicence.Location = new Point(5, 5);
            lbLicence.Name = "lbLicence";
            lbLicence.Size = new Size(55, 13);
            lbLicence.TabIndex = 9;
            lbLicence.Text = "用户协议";
            // 
            // chkAgreeLicence
            // 
            chkAgreeLicence.AutoSize = true;
            chkAgreeLicence.Location = new Point(3, 320);
            chkAgreeLicence.Name = "chkAgreeLicence";
            chkAgreeLicence.Size = new Size(218, 17);
            chkAgreeLicence.TabIndex = 5;
            chkAgreeLicence.Text = "我已经阅读并且接受上面的用户协议";
            chkAgreeLicence.UseVisualStyleBackColor = true;
            chkAgreeLicence.CheckedChanged += chkAgreeLicence_CheckedChanged;
            // 
            // txtLicence
            // 
            txtLicence.BackColor = Color.FromArgb(240, 240, 240);
            txtLicence.BorderStyle = BorderStyle.FixedSingle;
            txtLicence.ImeMode = ImeMode.Disable;
            txtLicence.Location = new Point(4, 21);
            txtLicence.Multiline = true;
            txtLicence.Name = "txtLicence";
            txtLicence.ReadOnly = true;
            txtLicence.ScrollBars = ScrollBars.Vertical;
            txtLicence.Size = new Size(352, 293);
            txtLicence.TabIndex = 4;
            // 
            // pbProvision
            // 
            pbProvision.BorderStyle = BorderStyle.FixedSingle;
            pbProvision.ErrorImage = null;
            pbProvision.InitialImage = null;
            pbProvision.Location = new Point(6, 5);
            pbProvision.Name = "pbProvision";
            pbProvision.Size = new Size(120, 340);
            pbProvision.TabIndex = 0;
            pbProvision.TabStop = false;
            // 
            // RegisterIPIDialog
            // 
            AcceptButton = btnRegister;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(528, 438);
            Controls.Add(pnlContainer);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            Name = "RegisterIPIDialog";
            Padding = new Padding(6, 31, 19, 8);
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "开通与Vodafone互通业务 ";
            pnlContainer.ResumeLayout(false);
            pnlContainer.PerformLayout();
            pnlPage.ResumeLayout(false);
            pnlPage.PerformLayout();
            ((ISupportInitialize) (pbProvision)).EndInit();
            ResumeLayout(false);
        }
    }
}
