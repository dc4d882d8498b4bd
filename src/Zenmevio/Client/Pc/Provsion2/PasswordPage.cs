/*
 * Drives the SMS code and password step of the provisioning wizard. The constructor subscribes to
 * the shared Provisioning events and the host's SMS timer, and disposal removes the same
 * delegates. Load shows the "code sent" balloon and turns Next on. MoveToNextStage validates the
 * inputs, copies them into ProvsionData, submits the subscription and locks the page. The
 * OnSubscribe result then moves the wizard to FinishPage, retries, closes the wizard, or unlocks
 * the inputs. A resend link requests another code, gated by the host's canSendSmsRequest flag, and
 * the timer keeps its text current.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using WelreTia;
using Core = WelreTia;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc;
using Zenmevio.Client.Pc.Utils;
using Zenmevio.Client.Resource;

namespace Zenmevio.Client.Pc.Provsion2 {
    /// <summary>
    /// Wizard step for the SMS code and password. Next is enabled only after Load, and submitting
    /// locks the inputs until the OnSubscribe result arrives.
    /// </summary>
    public class PasswordPage : ProvsionControlBase {
        /// <summary>
        /// The handler delegates are stored so that DetachEventHandler can remove exactly the
        /// instances that were added.
        /// </summary>
        private EventHandler<CertSmsEventArgs> _certSmsRequestSenedHandler;
        private EventHandler<SubscribeEventArgs> _subScribeEventHandler;
        private EventHandler _hostSmsTimerTick;
        private EventHandler<FeeInfoEventArgs> _feeInfoRecivedHandler;

        /// <summary>
        /// Read through CanMoveNext; it becomes true once in PasswordPage_Load and is never reset.
        /// </summary>
        private bool _canMoveNext = false;
        private IContainer components;
        private Controls.XLabel lbValiCodeTip;
        private Controls.XLabel lbIDTips;
        private Controls.XLabel lbSmsValiCodeNotice;
        private Controls.XLabel lbPass;
        private Controls.XLabel lbRePassword;
        private LinkLabel lnkRegetSmsValiCode;
        private Controls.XLabel lbPasswordTip;
        private Controls.XTextBox txtSmsValiCode;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private CheckBox cbAutoLogin;
        private Label label1;
        private Label label3;
        private Zenmevio.Client.Pc.Controls.XTextBox txtRePassword;
        private Zenmevio.Client.Pc.Controls.XTextBox txtPassword;

        public PasswordPage(ProvisionWizard host)
            : base(host) {
            InitializeComponent();
            LoadResource();
            AttachEventHandler();
            // Detaching on Disposed stops the Provisioning events and the host timer from calling
            // into a page that no longer exists.
            this.Disposed += new EventHandler(PasswordPage_Disposed);
            // Init runs after InitializeComponent because it formats and replaces designer-set
            // label text.
            Init();
        }

        private void PasswordPage_Disposed(object sender, EventArgs e) {
            DetachEventHandler();
        }

        private void LoadResource() {

        }

        private void Init() {
            _tipMessage = string.Empty;

            // The designer text holds a "{0}" placeholder for the mobile number, so this
            // formatting works only once per page instance.
            lbValiCodeTip.Text = string.Format(lbValiCodeTip.Text, Wizard.ProvsionData.MobileNo);
            // Replaces the designer placeholder text with the password rules from the string
            // table.
            lbPasswordTip.Text = StringTable.Password.PasswordRules;
            //使密码文本框允许输入符号
            ControlHelper.SetAcceptPasswordChar(txtPassword, true);
            ControlHelper.SetAcceptPasswordChar(txtRePassword, true);
            // The IME is turned off so the code is typed as plain characters, matching the ASCII
            // check in CheckData.
            ControlHelper.ForceControlImeDisable(txtSmsValiCode, true);
        }

        /// <summary>
        /// CanMoveNext stays false until the page has loaded and shown the "code sent" balloon.
        /// </summary>
        private void PasswordPage_Load(object sender, EventArgs e) {
            ShowSendedInfo();

            _canMoveNext = true;
            Wizard.EnableNextStep(true);
        }

        private void ShowSendedInfo() {
            // Focus moves to the code box first, so the user can type as soon as the balloon
            // appears on it.
            txtSmsValiCode.Focus();
            BalloonHelper.ShowBallon(txtSmsValiCode, "短信验证码已发送，请注意查收！", "请注意！", ToolTipIcon.Info, 1500);
        }

        private void AttachEventHandler() {
            _certSmsRequestSenedHandler = new EventHandler<CertSmsEventArgs>(Provisioning_OnSmsCertCodeRequestSended);
            // These Provisioning events are shared, so while this page exists it receives every
            // SMS and subscribe result.
            Provisioning.OnSmsCertCodeRequestSended += _certSmsRequestSenedHandler;

            _subScribeEventHandler = new EventHandler<SubscribeEventArgs>(Provisioning_OnSubscribe);
            Provisioning.OnSubscribe += _subScribeEventHandler;

            _hostSmsTimerTick = new EventHandler(smsTimer_Tick);
            // The timer belongs to the wizard, so its ticks reach this page only while the handler
            // is attached.
            Wizard.smsTimer.Tick += _hostSmsTimerTick;
        }

        public override void DetachEventHandler() {
            // Each removal is guarded, so this is harmless whether or not a handler was created;
            // removing an already-removed delegate with -= does nothing.
            if (_hostSmsTimerTick != null) {
                Wizard.smsTimer.Tick -= _hostSmsTimerTick;
            }

            if (_certSmsRequestSenedHandler != null) {
                Provisioning.OnSmsCertCodeRequestSended -= _certSmsRequestSenedHandler;
            }
            if (_subScribeEventHandler != null) {
                Provisioning.OnSubscribe -= _subScribeEventHandler;
            }
            if (_feeInfoRecivedHandler != null) {
                Provisioning.OnFeeInformationRecived -= _feeInfoRecivedHandler;
            }
        }

        /// <summary>
        /// Shows the countdown while the host blocks resending, and the retry prompt once it allows
        /// it again.
        /// </summary>
        private void smsTimer_Tick(object sender, EventArgs e) {
            if (!Wizard.canSendSmsRequest) {
                // For example, NextSmsInterval 30 shows "请 [30] 秒后重试！" on the link.
                lnkRegetSmsValiCode.Text = string.Format("请 [{0}] 秒后重试！", Wizard.NextSmsInterval);
            }
            else {
                lnkRegetSmsValiCode.Text = "请点击这里重试！";
            }
        }

        /// <summary>
        /// A 423 status is checked before the provision code. On -104 the picture code has expired,
        /// so the wizard steps back to re-enter it. Other errors show the server text as is.
        /// </summary>
        private void Provisioning_OnSmsCertCodeRequestSended(object sender, CertSmsEventArgs e) {
            // An empty ErrorMessage means the code was sent, which leads to the "code sent"
            // balloon again.
            if (e.ErrorMessage.Length > 0) {
                if (e.HttpStautsCode == Core.ConstTable.HttpResponseCodeEx.HC_TooManyRetries) {
                    BalloonHelper.ShowBallon(lnkRegetSmsValiCode, "对不起，您已经超过最大重试次数！", "错误", ToolTipIcon.Error, 1500);
                }
                else if (e.ProvisionErrorCode == -104) {
                    Wizard.frmWnd.UnifiedMessageBox.ShowError(this, "对不起，由于您长时间没有操作，您的图形验证码已经失效。\r\n请重新输入手机号和图形验证码。");
                    // GetPreStage returns the wizard to the earlier step with the mobile number
                    // and picture code.
                    Wizard.GetPreStage();
                }
                else {
                    BalloonHelper.ShowBallon(lnkRegetSmsValiCode, e.ErrorMessage, "错误", ToolTipIcon.Error, 1500);
                }
            }
            else {
                ShowSendedInfo();
            }
        }

        /// <summary>
        /// On every error path the inputs that MoveToNextStage disabled are re-enabled before
        /// returning.
        /// </summary>
        private void Provisioning_OnSubscribe(object sender, SubscribeEventArgs e) {
            if (e.ErrorMessage.Length > 0) {
                // -312 means the number is already registered. The wizard closes, and the password
                // just entered is not applied.
                if (e.ProvisionErrorCode == Core.ConstTable.ProvsionCode.ZenmevioAlreadySubscribed) {
                    // The error text is cleared on the args before the wizard is closed.
                    e.ErrorMessage = "";
                    Wizard.MsgBox.ShowError(this.FindForm(), "您已经注册过Fetion，请直接登录！\r\n您刚才所设置的密码并未生效，请使用旧密码登录。\r\n注册向导即将关闭！");
                    _cancelMessage = string.Empty;
                    Wizard.Close();
                }
                else {
                    // Other errors are passed on through FireMoveNextEvent with _nextStage
                    // unchanged.
                    FireMoveNextEvent(this, e);
                }

                // Runs after Close in the already-subscribed case as well.
                RestoreAllControlsStatus();
                return;
            }

            // do reg success
            Wizard.autoLogin = cbAutoLogin.Checked;
            Wizard.ProvsionData.CurrentUser.CurrentAccount = new Core.UserAccounts.AccountData(Wizard.ProvsionData.CurrentUser.MobileNo, Wizard.ProvsionData.CurrentUser.Password, true, Common.MainPresence.BSClientOnline);

            // Success needs both a URI and a credential for it. Anything else is handled as a
            // failure and offered a retry.
            if (!String.IsNullOrEmpty(e.Uri) && !String.IsNullOrEmpty(Wizard.ProvsionData.CurrentUser.GetCredential(e.Uri, true))) {
                Wizard.ProvsionData.CurrentUser.Uri = new Common.IicUri(e.Uri);
                Wizard.ProvsionData.IsFreeUser = e.IsFreeUser;
                Wizard.ProvsionData.IsFreshUser = e.IsFreshUser;
                Wizard.ProvsionData.FreeEndMonth = e.FreeEndMonth;

                // _nextStage is set before FireMoveNextEvent so the wizard moves on to FinishPage.
                _nextStage = ProvsionStage.FinishPage;
                FireMoveNextEvent(this, e);
            }
            else {
                if (e.WebException != null) {
                    string errMsg = string.Format("开通服务过程中发生错误(错误码：{0})，是否重试？\r\n选择“是”将再次尝试注册\r\n选择“否”则关闭注册向导窗口！", ProvisionBizCode.GetErrorCode(1105, e.WebException));
                }


                // Yes resubmits the same ProvsionData; No clears the cancel message and closes the
                // wizard.
                if (Wizard.MsgBox.ShowConfirmation(this.FindForm(), "开通服务过程中发生错误，是否重试？\r\n选择“是”将再次尝试注册\r\n选择“否”则关闭注册向导窗口！") == DialogResult.Yes) {
                    // A retry resubmits the same data while the inputs stay disabled.
                    Provisioning.Subscribe(Wizard.ProvsionData);
                }
                else {
                    _cancelMessage = string.Empty;
                    Wizard.Close();
                }
            }
        }

        private void lnkRegetSmsValiCode_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            // The flag is cleared at once, so further clicks send nothing until the host allows
            // another request.
            if (MouseButtons.Left == e.Button && Wizard.canSendSmsRequest) {
                Provisioning.GetSmsCertCode(Wizard.ProvsionData);
                Wizard.canSendSmsRequest = false;
            }
        }

        /// <summary>
        /// The outcome arrives through OnSubscribe. Until then all inputs and wizard buttons stay
        /// disabled.
        /// </summary>
        public override void MoveToNextStage() {

            // When validation fails, CheckData has already shown a balloon, and nothing is
            // submitted or disabled.
            if (GetValidData()) {
                Provisioning.Subscribe(Wizard.ProvsionData);
                Wizard.DisableAllButtons();
                DisableAllControls();
            }
        }

        /// <summary>
        /// Values reach ProvsionData only after every check has passed.
        /// </summary>
        public override bool GetValidData() {
            if (CheckData()) {
                // Only the trimmed code and the password are stored; the confirmation is used just
                // for the check.
                Wizard.ProvsionData.SmsValiCode = txtSmsValiCode.Text;
                Wizard.ProvsionData.Password = txtPassword.Text;
                return true;
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// Returns at the first failed check after showing a balloon on the related box and
        /// focusing it.
        /// </summary>
        private bool CheckData() {
            // Trimmed text is written back, so input of spaces only counts as empty and the boxes
            // show what was checked.
            txtSmsValiCode.Text = txtSmsValiCode.Text.Trim();
            txtPassword.Text = txtPassword.Text.Trim();
            txtRePassword.Text = txtRePassword.Text.Trim();

            if (txtSmsValiCode.Text.Length == 0) {
                BalloonHelper.ShowBallon(txtSmsValiCode, "请填写短信验证码！", "错误！", ToolTipIcon.Error, 1500);
                txtSmsValiCode.Focus();
                return false;
            }

            // The ASCII check runs only on a non-empty code and, unlike the other failures, leaves
            // the focus where it is.
            if (!Zenmevio.Utils.StringHelper.IsAscii(txtSmsValiCode.Text)) {
                BalloonHelper.ShowBallon(txtSmsValiCode, Resource.StringTable.MsgAsciiOnly, "请注意", ToolTipIcon.Info, 1500);
                return false;
            }

            // The checks run in order: password present, confirmation present, both equal, then
            // the password rule. Only the first failure is reported.
            if (txtPassword.Text.Length > 0) {
                if (txtRePassword.Text.Length > 0) {
                    // For example, "abc123" and "abc124" fail here: the confirmation is selected
                    // and focused, and IsValidPassword is never reached.
                    if (txtPassword.Text != txtRePassword.Text) {
                        BalloonHelper.ShowBallon(txtRePassword, "您两次输入的密码不一致！", "错误！", ToolTipIcon.Error, 1500);
                        txtRePassword.SelectAll();
                        txtRePassword.Focus();
                        return false;
                    }
                    else {
                        // The password rule is checked only once both entries match, and its
                        // failure selects the first box.
                        if (!ControlHelper.IsValidPassword(txtPassword.Text)) {
                            BalloonHelper.ShowBallon(txtRePassword, "错误！密码长度有误，应大于6位小于16位", "错误！", ToolTipIcon.Error, 1500);
                            txtPassword.SelectAll();
                            txtPassword.Focus();
                            return false;
                        }
                    }

                }
                else {
                    BalloonHelper.ShowBallon(txtRePassword, "请再一次输入密码！", "错误！", ToolTipIcon.Error, 1500);
                    txtRePassword.Focus();
                    return false;
                }
            }
            else {
                BalloonHelper.ShowBallon(txtPassword, "请输入密码！", "错误！", ToolTipIcon.Error, 1500);
                txtPassword.Focus();
                return false;
            }

            return true;
        }

        public override bool CanMoveNext {
            get {
                return _canMoveNext;
            }
        }

        /// <summary>
        /// Cancel and Previous are always allowed on this page, unlike Next.
        /// </summary>
        public override bool CanCancel {
            get {
                return true;
            }
        }

        public override bool CanMovePrivious {
            get {
                return true;
            }
        }

        /// <summary>
        /// Must stay the mirror of RestoreAllControlsStatus, which re-enables these same controls.
        /// </summary>
        protected override void DisableAllControls() {
            txtSmsValiCode.Enabled = false;

            txtPassword.Enabled = false;
            txtRePassword.Enabled = false;
            lnkRegetSmsValiCode.Enabled = false;
            // Wizard buttons are disabled here too, so every caller of this method also locks the
            // wizard.
            Wizard.DisableAllButtons();
        }

        protected override void RestoreAllControlsStatus() {
            txtSmsValiCode.Enabled = true;

            txtPassword.Enabled = true;
            txtRePassword.Enabled = true;
            lnkRegetSmsValiCode.Enabled = true;
            // The buttons are reset through SetButtonStatus with this page rather than all being
            // enabled.
            Wizard.SetButtonStatus(this);
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing) {
            // The designer container is disposed only on an explicit dispose, never from a
            // finalizer.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent() {
            this.lbValiCodeTip = new Zenmevio.Client.Pc.Controls.XLabel();
            this.lbIDTips = new Zenmevio.Client.Pc.Controls.XLabel();
            this.txtSmsValiCode = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.lbSmsValiCodeNotice = new Zenmevio.Client.Pc.Controls.XLabel();
            this.lbPass = new Zenmevio.Client.Pc.Controls.XLabel();
            this.lbRePassword = new Zenmevio.Client.Pc.Controls.XLabel();
            this.lnkRegetSmsValiCode = new System.Windows.Forms.LinkLabel();
            this.lbPasswordTip = new Zenmevio.Client.Pc.Controls.XLabel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.txtRePassword = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.txtPassword = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.cbAutoLogin = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbValiCodeTip
            // 
            this.lbValiCodeTip.BorderColor = System.Drawing.Color.Empty;
            this.lbValiCodeTip.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lbValiCodeTip.Location = new System.Drawing.Point(37, 17);
            this.lbValiCodeTip.Name = "lbValiCodeTip";
            this.lbValiCodeTip.Size = new System.Drawing.Size(337, 17);
            this.lbValiCodeTip.TabIndex = 2;
            this.lbValiCodeTip.Text = "飞信已经将短信验证码发送到手机“{0}”";
            this.lbValiCodeTip.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbValiCodeTip.UseMnemonic = false;
            // 
            // lbIDTips
            // 
            this.lbIDTips.AutoSize = true;
            this.lbIDTips.BorderColor = System.Drawing.Color.Empty;
            this.lbIDTips.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lbIDTips.Location = new System.Drawing.Point(-41, 39);
            this.lbIDTips.Name = "lbIDTips";
            this.lbIDTips.Size = new System.Drawing.Size(0, 12);
            this.lbIDTips.TabIndex = 3;
            this.lbIDTips.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbIDTips.UseMnemonic = false;
            // 
            // txtSmsValiCode
            // 
            this.txtSmsValiCode.BackColor = System.Drawing.Color.White;
            this.txtSmsValiCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSmsValiCode.EmptyTextTip = "";
            this.txtSmsValiCode.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.txtSmsValiCode.Location = new System.Drawing.Point(121, 47);
            this.txtSmsValiCode.MaxLength = 8;
            this.txtSmsValiCode.Name = "txtSmsValiCode";
            this.txtSmsValiCode.Size = new System.Drawing.Size(174, 21);
            this.txtSmsValiCode.TabIndex = 0;
            this.txtSmsValiCode.TipText = null;
            // 
            // lbSmsValiCodeNotice
            // 
            this.lbSmsValiCodeNotice.BorderColor = System.Drawing.Color.Empty;
            this.lbSmsValiCodeNotice.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lbSmsValiCodeNotice.Location = new System.Drawing.Point(37, 76);
            this.lbSmsValiCodeNotice.Name = "lbSmsValiCodeNotice";
            this.lbSmsValiCodeNotice.Size = new System.Drawing.Size(335, 19);
            this.lbSmsValiCodeNotice.TabIndex = 5;
            this.lbSmsValiCodeNotice.Text = "注意：短信可能由于网络等原因有一些延迟，请稍等．．．";
            this.lbSmsValiCodeNotice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbSmsValiCodeNotice.UseMnemonic = false;
            // 
            // lbPass
            // 
            this.lbPass.AutoSize = true;
            this.lbPass.BorderColor = System.Drawing.Color.Empty;
            this.lbPass.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lbPass.Location = new System.Drawing.Point(37, 27);
            this.lbPass.Name = "lbPass";
            this.lbPass.Size = new System.Drawing.Size(65, 12);
            this.lbPass.TabIndex = 9;
            this.lbPass.Text = "输入密码：";
            this.lbPass.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbPass.UseMnemonic = false;
            // 
            // lbRePassword
            // 
            this.lbRePassword.AutoSize = true;
            this.lbRePassword.BorderColor = System.Drawing.Color.Empty;
            this.lbRePassword.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lbRePassword.Location = new System.Drawing.Point(37, 54);
            this.lbRePassword.Name = "lbRePassword";
            this.lbRePassword.Size = new System.Drawing.Size(65, 12);
            this.lbRePassword.TabIndex = 11;
            this.lbRePassword.Text = "确认密码：";
            this.lbRePassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbRePassword.UseMnemonic = false;
            // 
            // lnkRegetSmsValiCode
            // 
            this.lnkRegetSmsValiCode.AutoSize = true;
            this.lnkRegetSmsValiCode.Location = new System.Drawing.Point(218, 107);
            this.lnkRegetSmsValiCode.Name = "lnkRegetSmsValiCode";
            this.lnkRegetSmsValiCode.Size = new System.Drawing.Size(101, 12);
            this.lnkRegetSmsValiCode.TabIndex = 1;
            this.lnkRegetSmsValiCode.TabStop = true;
            this.lnkRegetSmsValiCode.Text = "请点击这里重试！";
            this.lnkRegetSmsValiCode.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRegetSmsValiCode_LinkClicked);
            // 
            // lbPasswordTip
            // 
            this.lbPasswordTip.BorderColor = System.Drawing.Color.Empty;
            this.lbPasswordTip.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lbPasswordTip.ForeColor = System.Drawing.Color.Red;
            this.lbPasswordTip.Location = new System.Drawing.Point(37, 81);
            this.lbPasswordTip.Name = "lbPasswordTip";
            this.lbPasswordTip.Size = new System.Drawing.Size(282, 58);
            this.lbPasswordTip.TabIndex = 13;
            this.lbPasswordTip.Text = "lbPasswordTip";
            this.lbPasswordTip.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbPasswordTip.UseMnemonic = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lnkRegetSmsValiCode);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.lbValiCodeTip);
            this.groupBox1.Controls.Add(this.lbIDTips);
            this.groupBox1.Controls.Add(this.txtSmsValiCode);
            this.groupBox1.Controls.Add(this.lbSmsValiCodeNotice);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(393, 138);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "短信验证码";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(37, 49);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 12);
            this.label1.TabIndex = 7;
            this.label1.Text = "短信验证码：";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(37, 107);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(185, 12);
            this.label3.TabIndex = 8;
            this.label3.Text = "如果您在一分钟内没有收到短信，";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.txtRePassword);
            this.groupBox2.Controls.Add(this.txtPassword);
            this.groupBox2.Controls.Add(this.cbAutoLogin);
            this.groupBox2.Controls.Add(this.lbPass);
            this.groupBox2.Controls.Add(this.lbPasswordTip);
            this.groupBox2.Controls.Add(this.lbRePassword);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.Location = new System.Drawing.Point(0, 138);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(393, 178);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "设置密码";
            // 
            // txtRePassword
            // 
            this.txtRePassword.BackColor = System.Drawing.Color.White;
            this.txtRePassword.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtRePassword.EmptyTextTip = "";
            this.txtRePassword.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.txtRePassword.Location = new System.Drawing.Point(121, 54);
            this.txtRePassword.MaxLength = 16;
            this.txtRePassword.Name = "txtRePassword";
            this.txtRePassword.ShortcutsEnabled = false;
            this.txtRePassword.Size = new System.Drawing.Size(174, 21);
            this.txtRePassword.TabIndex = 1;
            this.txtRePassword.TipText = null;
            this.txtRePassword.UseSystemPasswordChar = true;
            // 
            // txtPassword
            // 
            this.txtPassword.BackColor = System.Drawing.Color.White;
            this.txtPassword.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPassword.EmptyTextTip = "";
            this.txtPassword.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.txtPassword.Location = new System.Drawing.Point(121, 18);
            this.txtPassword.MaxLength = 16;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.ShortcutsEnabled = false;
            this.txtPassword.Size = new System.Drawing.Size(174, 21);
            this.txtPassword.TabIndex = 0;
            this.txtPassword.TipText = null;
            this.txtPassword.UseSystemPasswordChar = true;
            // 
            // cbAutoLogin
            // 
            this.cbAutoLogin.AutoSize = true;
            this.cbAutoLogin.Checked = true;
            this.cbAutoLogin.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbAutoLogin.Location = new System.Drawing.Point(39, 142);
            this.cbAutoLogin.Name = "cbAutoLogin";
            this.cbAutoLogin.Size = new System.Drawing.Size(180, 16);
            this.cbAutoLogin.TabIndex = 2;
            this.cbAutoLogin.TabStop = false;
            this.cbAutoLogin.Text = "注册完成后自动登录我的飞信";
            this.cbAutoLogin.UseVisualStyleBackColor = true;
            // 
            // PasswordPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "PasswordPage";
            this.Size = new System.Drawing.Size(393, 316);
            this.Load += new System.EventHandler(this.PasswordPage_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
