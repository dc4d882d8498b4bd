/*
 * Hosts a multi-step registration wizard dialog that shows one page control at a time in pnlPage,
 * chosen by the current stage. Each page reports a result through OnMoveNext. On success the
 * wizard asks that page for its NextStage and loads it; on failure it shows an error. The Previous
 * button returns to the picture-code stage. ProvsionData holds the user, carrier and server URLs,
 * and most URLs are filled in once the system configuration arrives through
 * Provisioning.OnSysCfgRecived. A one-second timer throttles SMS requests, and closing the dialog
 * detaches the wizard's and the page's handlers, after a confirmation if the page asks for one.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Utils;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using System.Drawing;
using Zenmevio.Client.Base;

namespace Zenmevio.Client.Pc.Provsion2
{
    public class ProvisionWizard : XIMDialog, IHandleUserStatusSelf
    {
        internal Configuration Config;
        internal IUnifiedMessageBox MsgBox;
        /// <summary>
        /// Selects which page LoadControl builds; it starts at the enum's default value and is
        /// changed only by GetPreStage and GetNextStage.
        /// </summary>
        private ProvsionStage _provsionStage;

        /// <summary>
        /// The current page, replaced on every stage change; its handlers are unhooked before it is
        /// replaced.
        /// </summary>
        private ProvsionControlBase ProvsionControl;
        public ProvsionData ProvsionData;

        internal bool autoLogin;
        /// <summary>
        /// Length of the SMS cooldown in seconds; smsTimer ticks once per second, so smsTickCounter
        /// counts elapsed seconds toward this value.
        /// </summary>
        internal int MinSmsRequestSpanSeconds;
        /// <summary>
        /// Incremented on each timer tick and reset to zero when the cooldown ends.
        /// </summary>
        internal volatile int smsTickCounter;
        /// <summary>
        /// Seconds left in the cooldown: with MinSmsRequestSpanSeconds 60 and 15 ticks elapsed, it
        /// yields 45.
        /// </summary>
        internal int NextSmsInterval
        {
            get
            {
                return MinSmsRequestSpanSeconds - smsTickCounter;
            }
        }
        /// <summary>
        /// Write-only; its only effect is to update ProvsionData.MobileNo.
        /// </summary>
        internal string CurrentMobileNo
        {
            set
            {
                // Values rejected by IsSelmelinMobileNo are dropped silently, so MobileNo keeps its
                // previous value.
                if (ZenmevioHelper.IsSelmelinMobileNo(value))
                    ProvsionData.MobileNo = value;
            }
        }

        internal IFrameworkWindow frmWnd;

        /// <summary>
        /// Private backing delegate so the wizard can raise the event itself in
        /// Provisioning_OnSysCfgRecived; the explicit accessors forward to it.
        /// </summary>
        private EventHandler<SysCfgEventArgs> SysCfgAvaild;
        public event EventHandler<SysCfgEventArgs> OnSysCfgAvaild
        {
            add { SysCfgAvaild += value; }
            remove { SysCfgAvaild -= value; }
        }

        /// <summary>
        /// These fields keep the exact delegate instances that are subscribed, so the same
        /// instances can later be removed with -=.
        /// </summary>
        public EventHandler<SysCfgEventArgs> SysCfgReceivedHandler;
        public EventHandler<HttpAppEventArgs> OnMoveNextHandler;
        public EventHandler<UserSatusChangedEventArgs> UserStatusChangedHandler;
        public EventHandler<TipMessageEventArgs> OnTipMessageChangedHandler;

        private IContainer components;
        private Panel pnlPage;
        internal Timer smsTimer;
        private PictureBox pbProvision;
        private XButton btnCancel;
        private XButton btnNext;
        private Panel pnlContainer;
        private XLabel lbTip;
        private XButton btnPrevious;

        /// <summary>
        /// Starts true so the first SMS request is allowed; smsTimer_Tick sets it back to true each
        /// time a cooldown ends.
        /// </summary>
        internal bool canSendSmsRequest = true;

        /// <summary>
        /// InitializeComponent must run first because later steps use pnlPage, pbProvision and the
        /// buttons; Init must precede AttachEventHandler so the handler fields are not null when
        /// subscribed.
        /// </summary>
        public ProvisionWizard(IFrameworkWindow wnd)
        {
            InitializeComponent();
            Init(wnd);
            AttachEventHandler();
            LoadResource();
            LoadControl();
        }

        private void Init(IFrameworkWindow wnd)
        {
            frmWnd = wnd;
            MsgBox = wnd.UnifiedMessageBox;
            // Configuration and user come from the account manager's current user, whose
            // StatusChanged event AttachEventHandler hooks.
            Config = wnd.AccountManager.CurrentUser.Configuration;
            ProvsionData = new ProvsionData();
            ProvsionData.CurrentUser = wnd.AccountManager.CurrentUser;
            OnMoveNextHandler = ProvsionControl_OnMoveNext;
            OnTipMessageChangedHandler = ProvsionControl_OnTipMessageChanged;
            SysCfgReceivedHandler = Provisioning_OnSysCfgRecived;
            // Only the system-configuration URI is set here; the other URLs are set by InitSvrUrl
            // once the configuration arrives.
            ProvsionData.ProvsionUrl.UriGetSysCfg = Configuration.FixedClientSetting.NavigatorServerUri;
            UserStatusChangedHandler = CurrentUser_StatusChanged;
        }

        private void ProvsionControl_OnTipMessageChanged(object sender, TipMessageEventArgs e)
        {
            lbTip.Text = e.Tip;
        }

        private void AttachEventHandler()
        {
            Provisioning.OnSysCfgRecived += SysCfgReceivedHandler;
            frmWnd.AccountManager.CurrentUser.StatusChanged += UserStatusChangedHandler;
        }

        /// <summary>
        /// Any status change of the current user closes the wizard; clearing CancelConfirmMsg first
        /// makes OnClosing skip the confirmation prompt.
        /// </summary>
        private void CurrentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            ProvsionControl.CancelConfirmMsg = string.Empty;
            Close();
        }

        private void LoadResource()
        {
            Text = string.Format("{0}注册向导", AppDictionary.CurrentClientName);
            pbProvision.Image = ZenmevioResources.GetImage("Images.provsion.png");
        }

        /// <summary>
        /// Empty override with no base call, so this form does not raise its KeyDown event from
        /// here.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
        }

        /// <summary>
        /// Unhooks the old page, builds the page for _provsionStage and docks it into pnlPage, then
        /// hooks the new page's events and takes the button state and tip text from it.
        /// </summary>
        private void LoadControl()
        {
            // Null only on the first call, from the constructor, since every later call leaves a
            // new page assigned.
            if (ProvsionControl != null)
            {
                ProvsionControl.DetachEventHandler();
                ProvsionControl.OnMoveNext -= OnMoveNextHandler;
                ProvsionControl.OnTipMessageChanged -= OnTipMessageChangedHandler;
            }
            switch (_provsionStage)
            {
                case ProvsionStage.Init:
                    ProvsionControl = new SelectRegType(this);
                    break;
                // GetPicCode and any stage not listed here load LicencePage.
                case ProvsionStage.GetPicCode:
                default:
                    ProvsionControl = new LicencePage(this);
                    break;
                case ProvsionStage.GetSmsPwd:
                    ProvsionControl = new PasswordPage(this);
                    break;
                case ProvsionStage.SetProfileAndPwd:
                    ProvsionControl = new CompactProfile(this);
                    break;
                case ProvsionStage.ChangeSID:
                    ProvsionControl = new ChangeSIDPage(this);
                    break;
            }
            // Layout is suspended while the panel's single child is swapped, so the panel is laid
            // out once, after both Clear and Add.
            SuspendLayout();
            pnlPage.Controls.Clear();
            pnlPage.Controls.Add(ProvsionControl);
            ProvsionControl.Dock = DockStyle.Fill;
            ResumeLayout();
            ProvsionControl.OnMoveNext += OnMoveNextHandler;
            ProvsionControl.OnTipMessageChanged += OnTipMessageChangedHandler;
            SetButtonStatus(ProvsionControl);
            lbTip.Text = ProvsionControl.TipMessage;
        }

        /// <summary>
        /// An empty ErrorMessage means success and advances the stage. An SMS error opens a dialog,
        /// and answering Yes returns to the picture-code stage. Any other error is shown in a
        /// message box.
        /// </summary>
        private void ProvsionControl_OnMoveNext(object sender, HttpAppEventArgs e)
        {
            if (string.IsNullOrEmpty(e.ErrorMessage))
                GetNextStage();
            else if (e.SMSError)
            {
                ErrorMsgValidate err = new ErrorMsgValidate();
                err.StartPosition = FormStartPosition.CenterParent;
                err.ShowInTaskbar = false;
                if (err.ShowDialog(this) == DialogResult.Yes)
                {
                    GetPreStage();
                }
                err.Focus();
            }
            else
                MsgBox.ShowError(this, e.ErrorMessage);
        }

        /// <summary>
        /// Previous is hidden as well as disabled when the page forbids it, while Next takes its
        /// visibility and its enabled state from separate flags.
        /// </summary>
        internal void SetButtonStatus(ProvsionControlBase control)
        {
            btnPrevious.Enabled = control.CanMovePrivious;
            btnPrevious.Visible = control.CanMovePrivious;
            btnNext.Enabled = control.CanMoveNext;
            btnNext.Visible = control.CanShowNext;
            btnCancel.Enabled = control.CanCancel;
            btnNext.Text = control.NextStepText;
        }

        internal void DisableAllButtons()
        {
            btnPrevious.Enabled = false;
            btnNext.Enabled = false;
            btnCancel.Enabled = false;
        }

        /// <summary>
        /// If the page has a non-empty CancelConfirmMsg, the user must answer Yes. Any other answer
        /// cancels the close and resets DialogResult to None, so the dialog stays open. When the
        /// close goes ahead, the page and wizard handlers are detached.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            btnCancel.Focus();
            if (ProvsionControl != null)
                if (ProvsionControl.CancelConfirmMsg.Length > 0)
                {
                    DialogResult result = MsgBox.ShowConfirmation(this, ProvsionControl.CancelConfirmMsg);
                    if (result != DialogResult.Yes)
                    {
                        e.Cancel = true;
                        DialogResult = DialogResult.None;
                        return;
                    }
                    else
                    {
                        ProvsionControl.DetachEventHandler();
                        DetachEventHandler();
                    }
                }
                else
                {
                    ProvsionControl.DetachEventHandler();
                    DetachEventHandler();
                }
            
        }

        private void btnPrevious_Click(object sender, EventArgs e)
        {
            GetPreStage();
        }

        /// <summary>
        /// Always jumps to GetPicCode, which loads LicencePage, whatever the current stage; it does
        /// not step back by one.
        /// </summary>
        internal void GetPreStage()
        {
            _provsionStage = ProvsionStage.GetPicCode;
            LoadControl();
        }

        /// <summary>
        /// MoveToNextStage is called only when the page's GetValidData returns true.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            if (ProvsionControl.GetValidData())
                ProvsionControl.MoveToNextStage();
        }

        /// <summary>
        /// The current page decides the next stage, so the wizard keeps no fixed order of stages.
        /// </summary>
        private void GetNextStage()
        {
            _provsionStage = ProvsionControl.NextStage;
            LoadControl();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Removes the wizard's own subscriptions using the stored delegates, and also detaches the
        /// current page.
        /// </summary>
        private void DetachEventHandler()
        {
            Provisioning.OnSysCfgRecived -= SysCfgReceivedHandler;
            frmWnd.AccountManager.CurrentUser.StatusChanged -= UserStatusChangedHandler;
            ProvsionControl.DetachEventHandler();
        }

        /// <summary>
        /// Resets ConnectionFactory when the form loads.
        /// </summary>
        private void ProvisionWizard_Load(object sender, EventArgs e)
        {
            ConnectionFactory.Reset();
        }

        #region Callback

        /// <summary>
        /// Requests the system configuration with the current ProvsionData; results are handled in
        /// Provisioning_OnSysCfgRecived, which AttachEventHandler subscribes.
        /// </summary>
        internal void LoadSysCfg()
        {
            Provisioning.GetSysCfg(ProvsionData);
        }

        /// <summary>
        /// Parses the response into Config, marks the system configuration as initialised, records
        /// the carrier, then fills the server URLs. IsValid is set to true before InitSvrUrl, but
        /// any exception in the try block sets it to false. SysCfgAvaild subscribers are notified
        /// in both cases.
        /// </summary>
        private void Provisioning_OnSysCfgRecived(object sender, SysCfgEventArgs e)
        {
            try
            {
                Config.InitSysSetting(e.ResponseBody);
                ProvsionData.Flag.SysCfgInited = true;
                ProvsionData.Carrier = Config.SystemSetting.Carrier;
                e.IsValid = true;
                InitSvrUrl(ProvsionData, Config.SystemSetting.ServerUriSetting);
                if (SysCfgAvaild != null)
                    SysCfgAvaild(this, e);
            }
            catch
            {
                e.IsValid = false;
                if (SysCfgAvaild != null)
                    SysCfgAvaild(this, e);
            }
        }

        /// <summary>
        /// Copies server URI settings into the provisioning URLs: the SMS URL comes from
        /// UriApplySubSvc and the profile URL from UriGetPersonalInfo.
        /// </summary>
        internal void InitSvrUrl(ProvsionData pdata, ServerUriSetting SvrUri)
        {
            pdata.ProvsionUrl.UriGetPic = SvrUri.UriGetPicCode;
            pdata.ProvsionUrl.UriGetSms = SvrUri.UriApplySubSvc;
            pdata.ProvsionUrl.UriSubSvc = SvrUri.UriSubSvc;
            pdata.ProvsionUrl.UriSsiLogin = SvrUri.UriSsiAppSignIn;
            pdata.ProvsionUrl.UriSetProfile = SvrUri.UriInitProfile;
            pdata.ProvsionUrl.UriGetGeneralInfo = SvrUri.UriGetGeneralInfo;
            pdata.ProvsionUrl.UriGetProfile = SvrUri.UriGetPersonalInfo;
        }

        #endregion

        internal void EnableNextStep(bool enable)
        {
            btnNext.Enabled = enable;
        }

        /// <summary>
        /// Runs every 1000 ms; with MinSmsRequestSpanSeconds 60, the 60th tick allows SMS requests
        /// again and resets the counter to 0.
        /// </summary>
        private void smsTimer_Tick(object sender, EventArgs e)
        {
            smsTickCounter++;
            if (smsTickCounter >= MinSmsRequestSpanSeconds)
            {
                canSendSmsRequest = true;
                smsTickCounter = 0;
            }
        }

        public void ShowWizard(IWin32Window owner)
        {
            ControlHelper.ShowFormCenterOnParent(this, owner);
        }

        internal void ShowProgress(bool show)
        {
        }

        internal void HidePreAndNext()
        {
            btnPrevious.Visible = false;
            btnNext.Visible = false;
        }

        internal void ShowPreAndNext()
        {
            btnPrevious.Visible = true;
            btnNext.Visible = true;
        }

        #region IHandleUserStatusSelf 成员

        /// <summary>
        /// Always reports true for IHandleUserStatusSelf.
        /// </summary>
        public bool Handled
        {
            get { return true; }
        }

        #endregion

        /// <summary>
        /// Disposing components also disposes smsTimer, which was created with this.components as
        /// its container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. LoadControl replaces lbTip's text and LoadResource replaces the
        /// caption's {0} placeholder at runtime. smsTimer gets a 1000 ms interval but is not
        /// started here, and btnNext is the form's AcceptButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.pnlPage = new Panel();
            this.btnCancel = new XButton();
            this.btnNext = new XButton();
            this.btnPrevious = new XButton();
            this.pbProvision = new PictureBox();
            this.pnlContainer = new Panel();
            this.lbTip = new XLabel();
            this.smsTimer = new Timer(this.components);
            ((ISupportInitialize)(this.pbProvision)).BeginInit();
            this.pnlContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlPage
            // 
            this.pnlPage.Location = new Point(157, 5);
            this.pnlPage.Name = "pnlPage";
            this.pnlPage.Size = new Size(382, 302);
            this.pnlPage.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.AutoArrangementX = true;
            this.btnCancel.AutoSizeToImage = false;
            this.btnCancel.BackColor = Color.Transparent;
            this.btnCancel.BackgroundImageDisable = null;
            this.btnCancel.BackgroundImageDown = null;
            this.btnCancel.BackgroundImageHover = null;
            this.btnCancel.ChangeSkin = true;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(472, 383);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 25);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnNext
            // 
            this.btnNext.AutoArrangementX = true;
            this.btnNext.AutoSizeToImage = false;
            this.btnNext.BackColor = Color.Transparent;
            this.btnNext.BackgroundImageDisable = null;
            this.btnNext.BackgroundImageDown = null;
            this.btnNext.BackgroundImageHover = null;
            this.btnNext.ChangeSkin = true;
            this.btnNext.Location = new Point(391, 383);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new Size(75, 25);
            this.btnNext.TabIndex = 3;
            this.btnNext.Text = "下一步(&N)";
            this.btnNext.UseVisualStyleBackColor = false;
            this.btnNext.Click += new EventHandler(this.btnNext_Click);
            // 
            // btnPrevious
            // 
            this.btnPrevious.AutoArrangementX = true;
            this.btnPrevious.AutoSizeToImage = false;
            this.btnPrevious.BackColor = Color.Transparent;
            this.btnPrevious.BackgroundImageDisable = null;
            this.btnPrevious.BackgroundImageDown = null;
            this.btnPrevious.BackgroundImageHover = null;
            this.btnPrevious.ChangeSkin = true;
            this.btnPrevious.Location = new Point(310, 383);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.Size = new Size(75, 25);
            this.btnPrevious.TabIndex = 2;
            this.btnPrevious.Text = "上一步(&P)";
            this.btnPrevious.UseVisualStyleBackColor = false;
            this.btnPrevious.Click += new EventHandler(this.btnPrevious_Click);
            // 
            // pbProvision
            // 
            this.pbProvision.Dock = DockStyle.Left;
            this.pbProvision.ErrorImage = null;
            this.pbProvision.InitialImage = null;
            this.pbProvision.Location = new Point(0, 0);
            this.pbProvision.Name = "pbProvision";
            this.pbProvision.Size = new Size(151, 316);
            this.pbProvision.TabIndex = 0;
            this.pbProvision.TabStop = false;
            // 
            // pnlContainer
            // 
            this.pnlContainer.BackColor = Color.Transparent;
            this.pnlContainer.Controls.Add(this.pnlPage);
            this.pnlContainer.Controls.Add(this.lbTip);
            this.pnlContainer.Controls.Add(this.pbProvision);
            this.pnlContainer.Location = new Point(6, 31);
            this.pnlContainer.Name = "pnlContainer";
            this.pnlContainer.Size = new Size(546, 316);
            this.pnlContainer.TabIndex = 0;
            // 
            // lbTip
            // 
            this.lbTip.AutoSize = true;
            this.lbTip.BorderColor = Color.Empty;
            this.lbTip.ButtonBorderStyle = ButtonBorderStyle.None;
            this.lbTip.Location = new Point(8, 329);
            this.lbTip.Name = "lbTip";
            this.lbTip.Size = new Size(30, 13);
            this.lbTip.TabIndex = 26;
            this.lbTip.Text = "lbTip";
            this.lbTip.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // smsTimer
            // 
            this.smsTimer.Interval = 1000;
            this.smsTimer.Tick += new EventHandler(this.smsTimer_Tick);
            // 
            // ProvisionWizard
            // 
            this.AcceptButton = this.btnNext;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BaseHeight = 729;
            this.BaseWidth = 605;
            this.ClientSize = new Size(605, 729);
            this.Controls.Add(this.pnlContainer);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnPrevious);
            this.Controls.Add(this.btnNext);
            this.DisplayLocation = new Point(18, -114);
            this.DisplaySize = new Size(605, 729);
            this.Name = "ProvisionWizard";
            this.Padding = new Padding(6, 31, 19, 8);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "{0}注册向导";
            this.Load += new EventHandler(this.ProvisionWizard_Load);
            ((ISupportInitialize)(this.pbProvision)).EndInit();
            this.pnlContainer.ResumeLayout(false);
            this.pnlContainer.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
