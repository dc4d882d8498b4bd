/*
 * Shows a picture-code dialog for the current user and sends the typed answer back through the
 * user's VerificationManagerV4. The constructor subscribes to the user's status changes and the
 * hint's link clicks. Load starts the first fetch through GetCertPic, and the retry link starts
 * later ones. Each fetch runs as an AsyncBizOperation whose success or error handler re-enables
 * the input and stores the received VerificationInfo. btOK_Click pairs the typed text with that
 * picture's id and closes the dialog. OnFormClosed then reads _cancelled to choose between
 * cancelling and reporting a failed send, and detaches every handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using WelreTia;
using Zenmevio.Client.Utils;
using Core = WelreTia;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Picture-code dialog. Every way of closing it counts as a cancel except a successful OK, and
    /// it closes itself when the user leaves Online.
    /// </summary>
    public class ValidatePicForm : XIMDialog
    {
        /// <summary>
        /// Used for message boxes. Its account manager is read only once, in the constructor.
        /// </summary>
        private readonly IFrameworkWindow _frameworkWin;

        /// <summary>
        /// The request this dialog answers. It supplies the certificate for each fetch and is
        /// handed back unchanged to CancelValidate, SendMessageFailed or CallbackValidate.
        /// </summary>
        private readonly ValidateEventArgs _validateEventArgs;

        /// <summary>
        /// Captured once at construction. Its StatusChanged subscription outlives the form unless
        /// OnFormClosed removes it.
        /// </summary>
        private readonly User _currentUser;

        /// <summary>
        /// The last picture received. It is null until the first successful fetch, and its Id is
        /// what a typed code is checked against.
        /// </summary>
        private VerificationInfo _verificationInfo;

        /// <summary>
        /// The most recent fetch. Only this operation has handlers attached, and each GetCertPic
        /// replaces it.
        /// </summary>
        private AsyncBizOperation _op;

        private IContainer components;
        private XButton btOK;
        private XButton btClose;
        private XLabel label1;
        private Panel panel1;
        private LinkLabel llbRetry;
        private PictureBox pbInfoImage;
        private PictureBox pbVerification;
        private XTextBox txtVerification;
        private HtmlLabel labelHint;
        private XLabel labelValidateError;

        public ValidatePicForm(IFrameworkWindow frameworkWin, ValidateEventArgs validateEventArgs)
        {
            // Starts as cancelled so closing by the X, the Cancel button or a status change all
            // reach CancelValidate in OnFormClosed. Only btOK_Click clears it.
            _cancelled = true;
            InitializeComponent();
            // Runs after InitializeComponent, so it replaces the title the designer sets there.
            this.Text = Resource.AppDictionary.CurrentClientName;

            _frameworkWin = frameworkWin;
            _validateEventArgs = validateEventArgs;
            _currentUser = frameworkWin.AccountManager.CurrentUser;
            _currentUser.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(_currentUser_StatusChanged);
            this.labelHint.LabelLinkClick += new EventHandler<LabelLinkClickEventArgs>(labelHint_LabelLinkClick);

            // Tips are shown as HtmlLabel text. Links in them are opened by
            // labelHint_LabelLinkClick.
            if (!string.IsNullOrEmpty(_validateEventArgs.Tips))
            {
                labelHint.Visible = true;
                labelHint.Text = _validateEventArgs.Tips;
            }
            else
            {
                labelHint.Visible = false;
            }

            // An empty ReasonText keeps the designer's default prompt.
            if (!String.IsNullOrEmpty(_validateEventArgs.ReasonText))
            {
                this.label1.Text = _validateEventArgs.ReasonText;
            }
        }
        private bool _cancelled;

        private void _currentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            // Any status other than Online closes the dialog. _cancelled is still true then, so
            // the check is cancelled.
            if (e.NewStatus != UserAccountStatus.Online)
            {
                this.Close();
            }
        }

        private void labelHint_LabelLinkClick(object sender, LabelLinkClickEventArgs e)
        {
            try
            {
                if (String.IsNullOrEmpty(e.Url))
                    return;
                // An empty Url is ignored. Failures opening the link are logged rather than shown.
                ShellHelper.StartUrl(e.Url, _currentUser.Credentials);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Every way of closing ends here, including the Close in btOK_Click. After a submit on a
        /// connection that is still Connected, nothing further is reported.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            try
            {
                // A cancelled dialog always calls CancelValidate. A submitted code is reported as
                // failed only when the SIP connection is no longer Connected.
                if (_cancelled)
                {
                    _currentUser.VerificationManagerV4.CancelValidate(_validateEventArgs);
                }
                else if (_currentUser.SipConnection.State != Base.ConnectionState.Connected)
                {
                    _currentUser.VerificationManagerV4.SendMessageFailed(_validateEventArgs);
                }

                // Detaching from the long-lived user and the pending operation stops late
                // callbacks from reaching a closed form.
                _currentUser.StatusChanged -= new EventHandler<UserSatusChangedEventArgs>(_currentUser_StatusChanged);
                this.labelHint.LabelLinkClick -= new EventHandler<LabelLinkClickEventArgs>(labelHint_LabelLinkClick);
                // _op stays null only if Load never ran, so no fetch was started.
                if (_op != null)
                {
                    _op.Successed -= new EventHandler(op_Successed);
                    _op.ZenmevioError -= new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
            // Kept outside the try so base handling runs even if the cleanup above throws.
            base.OnFormClosed(e);
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            // Trimming makes a whitespace-only entry count as empty.
            string text = txtVerification.Text.Trim();
            if (string.IsNullOrEmpty(text))
            {
                _frameworkWin.UnifiedMessageBox.ShowInfo(this, "请输入验证码。");
                this.txtVerification.Focus();
                // Clears any leftover spaces so the empty-text tip shows again.
                this.txtVerification.Text = string.Empty;
                return;
            }
            // The code is only meaningful against a received picture id. With no picture yet, or
            // after a failed fetch, the user is asked to fetch again.
            if (_verificationInfo == null || string.IsNullOrEmpty(_verificationInfo.Id))
            {
                _frameworkWin.UnifiedMessageBox.ShowInfo(this, "请重新获取图形验证码。");
                this.txtVerification.Focus();
                this.txtVerification.Text = string.Empty;
                return;
            }
            // Cleared before Close so OnFormClosed does not cancel the code that was just sent.
            _cancelled = false;
            // Sends the trimmed answer together with the id of the picture it belongs to.
            _currentUser.VerificationManagerV4.CallbackValidate(_validateEventArgs, _verificationInfo.Id, text);
            this.Close();
        }

        /// <summary>
        /// Leaves _cancelled true, so OnFormClosed cancels the check. This button is also the
        /// form's CancelButton, so Esc takes the same route.
        /// </summary>
        private void btClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void ValidatePicForm_Load(object sender, EventArgs e)
        {
            // Shows the wrong-code notice when this dialog follows a rejected code.
            if (_validateEventArgs.ValidateAgain)
            {
                labelValidateError.Visible = true;
            }
            else
            {
                labelValidateError.Visible = false;
            }

            // Requests the first picture when the dialog loads. Later pictures come only from the
            // retry link.
            GetCertPic();
        }

        private void GetCertPic()
        {
            // Handlers are detached from the previous operation first. A slow reply to an older
            // request then cannot overwrite the newer picture or re-enable the controls.
            if (_op != null)
            {
                _op.Successed -= new EventHandler(op_Successed);
                _op.ZenmevioError -= new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);
            }

            // The operation is created with this form, and its replies arrive through the
            // Successed and ZenmevioError events attached below.
            _op = new AsyncBizOperation(this);
            _op.Successed += new EventHandler(op_Successed);
            _op.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);

            // Input, OK and retry stay disabled until op_Successed or op_ZenmevioError re-enables
            // them, so only one fetch is started from the dialog at a time.
            this.SetControlsEnable(false);

            // The certificate type and value from the request select which picture to fetch.
            _currentUser.VerificationManagerV4.GetCertPic(_op, _validateEventArgs.CertificateType, _validateEventArgs.CertificateValue);
        }

        private void op_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            try
            {
                // A reply can arrive after the dialog has closed. It is dropped then.
                if (this.IsDisposed)
                {
                    return;
                }

                // The controls are re-enabled even on error, so the user can type or press the
                // retry link again.
                this.SetControlsEnable(true);

                // An empty Summary falls back to a generic failure message.
                if (string.IsNullOrEmpty(e.Summary))
                {
                    _frameworkWin.UnifiedMessageBox.ShowError(this, "获取验证码失败。");
                }
                else
                {
                    _frameworkWin.UnifiedMessageBox.ShowError(this, e.Summary);
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                // Builds a one-element record with the server time in a, an empty b, "exception"
                // in c and a fixed description in d. The record is handed to SoldetiaManager.
                string mlog = String.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>", User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), "", "exception", "重新获取验证码失败");
                _currentUser.SoldetiaManager.Record(mlog);
            }
        }

        private void op_Successed(object sender, EventArgs e)
        {
            try
            {
                if (this.IsDisposed)
                {
                    return;
                }

                this.SetControlsEnable(true);

                // Successed carries a plain EventArgs, so the picture arrives only when the sender
                // passes a VerificationRecivedEventArgs.
                VerificationRecivedEventArgs vRe = e as VerificationRecivedEventArgs;
                // Other event types re-enable the controls but leave the picture and
                // _verificationInfo unchanged.
                if (vRe != null)
                {
                    _verificationInfo = vRe.VerificationInfo;
                    Image image = this.pbVerification.Image;
                    // The received picture goes through ClearImage before display. The PictureBox
                    // stretches it to 130 by 36.
                    this.pbVerification.Image = Core.CustomEmotion.CustomEmotionUtils.ClearImage(_verificationInfo.Picture);
                    // Any earlier entry belonged to the previous picture, so it is cleared.
                    this.txtVerification.Text = "";

                    // The old image is disposed only after the new one is assigned, so the
                    // PictureBox never holds a disposed image.
                    if (image != null) image.Dispose();
                }
            }
            catch (Exception ex)
            {
                // A failure while applying the picture shows the same message as a failed fetch,
                // then is logged and recorded like op_ZenmevioError.
                _frameworkWin.UnifiedMessageBox.ShowError(this, "获取验证码失败。");
                ClientLogger.WriteException(ex);
                string mlog = String.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>", User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), "", "exception", "获取验证码失败");
                _currentUser.SoldetiaManager.Record(mlog);
            }
        }

        private void llbRetry_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            GetCertPic();
        }

        /// <summary>
        /// btClose is left out, so the user can cancel while a fetch is pending.
        /// </summary>
        private void SetControlsEnable(bool enable)
        {
            this.llbRetry.Enabled = enable;
            this.txtVerification.Enabled = enable;
            this.btOK.Enabled = enable;
            if (enable)
            {
                // Focus moves to the input when the controls come back, so the user can type at
                // once.
                this.txtVerification.Focus();
            }
        }

        /// <summary>
        /// Disposes designer components only. Event handlers are detached in OnFormClosed, not
        /// here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. btOK and btClose are the AcceptButton and CancelButton, so Enter goes
        /// through btOK_Click and Esc through the cancel path. The error label starts hidden, and
        /// input is limited to 10 characters.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ValidatePicForm));
            this.btOK = new XButton();
            this.btClose = new XButton();
            this.label1 = new XLabel();
            this.panel1 = new Panel();
            this.labelHint = new HtmlLabel();
            this.labelValidateError = new XLabel();
            this.txtVerification = new XTextBox();
            this.pbInfoImage = new PictureBox();
            this.pbVerification = new PictureBox();
            this.llbRetry = new LinkLabel();
            this.panel1.SuspendLayout();
            ((ISupportInitialize)(this.pbInfoImage)).BeginInit();
            ((ISupportInitialize)(this.pbVerification)).BeginInit();
            this.SuspendLayout();
            // 
            // btOK
            // 
            this.btOK.AutoArrangementX = true;
            this.btOK.AutoSizeToImage = false;
            this.btOK.BackColor = Color.Transparent;
            this.btOK.BackgroundImageDisable = null;
            this.btOK.BackgroundImageDown = null;
            this.btOK.BackgroundImageHover = null;
            this.btOK.ChangeSkin = true;
            this.btOK.Location = new Point(205, 260);
            this.btOK.Name = "btOK";
            this.btOK.Size = new Size(73, 23);
            this.btOK.TabIndex = 1;
            this.btOK.Text = "确定";
            this.btOK.UseVisualStyleBackColor = false;
            this.btOK.Click += new EventHandler(this.btOK_Click);
            // 
            // btClose
            // 
            this.btClose.AutoArrangementX = true;
            this.btClose.AutoSizeToImage = false;
            this.btClose.BackColor = Color.Transparent;
            this.btClose.BackgroundImageDisable = null;
            this.btClose.BackgroundImageDown = null;
            this.btClose.BackgroundImageHover = null;
            this.btClose.ChangeSkin = true;
            this.btClose.DialogResult = DialogResult.Cancel;
            this.btClose.Location = new Point(284, 260);
            this.btClose.Name = "btClose";
            this.btClose.Size = new Size(73, 23);
            this.btClose.TabIndex = 2;
            this.btClose.Text = "取消";
            this.btClose.UseVisualStyleBackColor = false;
            this.btClose.Click += new EventHandler(this.btClose_Click);
            // 
            // label1
            // 
            this.label1.BorderColor = Color.Empty;
            this.label1.ButtonBorderStyle = ButtonBorderStyle.None;
            this.label1.Location = new Point(128, 26);
            this.label1.Name = "label1";
            this.label1.Size = new Size(235, 41);
            this.label1.TabIndex = 0;
            this.label1.Text = "请输入图形验证码。";
            this.label1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.Transparent;
            this.panel1.Controls.Add(this.labelHint);
            this.panel1.Controls.Add(this.labelValidateError);
            this.panel1.Controls.Add(this.txtVerification);
            this.panel1.Controls.Add(this.pbInfoImage);
            this.panel1.Controls.Add(this.pbVerification);
            this.panel1.Controls.Add(this.llbRetry);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new Point(5, 24);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(367, 200);
            this.panel1.TabIndex = 0;
            // 
            // labelHint
            // 
            this.labelHint.LinkColor = Color.Blue;
            this.labelHint.Location = new Point(17, 155);
            this.labelHint.Name = "labelHint";
            this.labelHint.ShowBackgroundImage = false;
            this.labelHint.Size = new Size(345, 40);
            this.labelHint.TabIndex = 5;
            this.labelHint.Text = "labelHint";
            this.labelHint.UseMnemonic = false;
            // 
            // labelValidateError
            // 
            this.labelValidateError.AutoSize = true;
            this.labelValidateError.BorderColor = Color.Empty;
            this.labelValidateError.ButtonBorderStyle = ButtonBorderStyle.None;
            this.labelValidateError.ForeColor = Color.Red;
            this.labelValidateError.Location = new Point(128, 135);
            this.labelValidateError.Name = "labelValidateError";
            this.labelValidateError.Size = new Size(199, 13);
            this.labelValidateError.TabIndex = 4;
            this.labelValidateError.Text = "您输入的验证码有误，请重新输入。";
            this.labelValidateError.TextAlign = ContentAlignment.MiddleLeft;
            this.labelValidateError.Visible = false;
            // 
            // txtVerification
            // 
            this.txtVerification.BackColor = Color.White;
            this.txtVerification.BorderStyle = BorderStyle.FixedSingle;
            this.txtVerification.EmptyTextTip = "请输入图形验证码";
            this.txtVerification.EmptyTextTipColor = Color.DarkGray;
            this.txtVerification.Location = new Point(131, 70);
            this.txtVerification.MaxLength = 10;
            this.txtVerification.Name = "txtVerification";
            this.txtVerification.Size = new Size(191, 20);
            this.txtVerification.TabIndex = 0;
            this.txtVerification.TipText = null;
            // 
            // pbInfoImage
            // 
            this.pbInfoImage.Image = ((Image)(resources.GetObject("pbInfoImage.Image")));
            this.pbInfoImage.InitialImage = ((Image)(resources.GetObject("pbInfoImage.InitialImage")));
            this.pbInfoImage.Location = new Point(34, 39);
            this.pbInfoImage.Name = "pbInfoImage";
            this.pbInfoImage.Size = new Size(55, 90);
            this.pbInfoImage.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pbInfoImage.TabIndex = 3;
            this.pbInfoImage.TabStop = false;
            // 
            // pbVerification
            // 
            this.pbVerification.Location = new Point(131, 96);
            this.pbVerification.Name = "pbVerification";
            this.pbVerification.Size = new Size(130, 36);
            this.pbVerification.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pbVerification.TabIndex = 2;
            this.pbVerification.TabStop = false;
            // 
            // llbRetry
            // 
            this.llbRetry.AutoSize = true;
            this.llbRetry.Location = new Point(267, 116);
            this.llbRetry.Name = "llbRetry";
            this.llbRetry.Size = new Size(55, 13);
            this.llbRetry.TabIndex = 1;
            this.llbRetry.TabStop = true;
            this.llbRetry.Text = "重新获取";
            this.llbRetry.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llbRetry_LinkClicked);
            // 
            // ValidatePicForm
            // 
            this.AcceptButton = this.btOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BaseHeight = 571;
            this.BaseWidth = 425;
            this.CancelButton = this.btClose;
            this.ClientSize = new Size(425, 571);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.btOK);
            this.DisplayLocation = new Point(18, 38);
            this.DisplaySize = new Size(425, 571);
            this.MinimizeBox = false;
            this.Name = "ValidatePicForm";
            this.Padding = new Padding(6, 24, 19, 8);
            this.Text = "Fetion 2010";
            this.Load += new EventHandler(this.ValidatePicForm_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((ISupportInitialize)(this.pbInfoImage)).EndInit();
            ((ISupportInitialize)(this.pbVerification)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
