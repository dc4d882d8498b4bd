/*
 * Runs a two-step verification dialog. When the form loads it asks the server for a picture code.
 * The user types that code, which requests an SMS code; on success the dialog swaps to the SMS
 * panel. The SMS code is then submitted through CallbackValidate and the dialog closes. _SmsState
 * selects which panel, handler and textbox are active, and _verificationInfo holds the Id from the
 * latest server response that each step checks before going on. Whatever way the dialog closes,
 * OnFormClosing reports back to VerificationManagerV4.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WelreTia;
using WelreTia.CustomEmotion;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.Utils;
using Zenmevio.Client.Utils.Win32;
using Zenmevio.Client.Base;
using Zenmevio.Client.Pc.BizControls;

namespace Zenmevio.Client.Pc
{
    public class ValidateSmsForm : Zenmevio.Client.Pc.BizControls.XIMDialog
    {
        /// <summary>
        /// Supplies the fallback parent window and the message box used for every prompt in this
        /// dialog.
        /// </summary>
        private IFrameworkWindow _frameworkWin;
        /// <summary>
        /// Carries the certificate type and value used by both requests, and is handed back in
        /// CallbackValidate, CancelValidate and SendMessageFailed.
        /// </summary>
        private ValidateEventArgs _validateEventArgs;
        /// <summary>
        /// Null until the first picture arrives, then replaced by each successful picture or SMS
        /// response; both OK paths refuse to continue while it or its Id is empty.
        /// </summary>
        private VerificationInfo _verificationInfo;
        private User _currentUser;

        /// <summary>
        /// The window that was active at construction, or the main window if none was.
        /// </summary>
        private IWin32Window _parentWnd;

        /// <summary>
        /// Starts true, so any close counts as a cancellation except the one after a successful SMS
        /// submit; only OnSmsOKClick clears it.
        /// </summary>
        private bool _cancelled = true;

        /// <summary>
        /// False means the picture step and true means the SMS step; it is changed only through
        /// SwitchState.
        /// </summary>
        private bool _SmsState;

        private System.ComponentModel.IContainer components = null;
        private Panel panel1;
        private XButton btClose;
        private XButton btOK;
        private Panel panelSms;
        private XLabel smslb4;
        private XLabel smsLb3;
        private XTextBox smsTb;
        private XLabel smslb2;
        private XLabel smslb1;
        private LinkLabel smsRetryLB;
        private Panel panelPic;
        private XTextBox picTb;
        private PictureBox pbInfoImage;
        private PictureBox pbVerification;
        private LinkLabel picRetryLb;
        private XLabel picLb1;
        private XLabel xLabel1;
        private XLabel xLabel2;
        private HtmlLabel labelHint;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ValidateSmsForm(IFrameworkWindow frmWin, ValidateEventArgs validateEventArgs)
        {
            // Must run first, because every following line touches controls that it creates.
            InitializeComponent();
            btOK.Enabled = false;
            SwitchState(false);
            _frameworkWin = frmWin;
            // GetActiveWindow returns zero when the calling thread has no active window; in that
            // case the framework's main window is used instead.
            IntPtr activeWnd = NativeMethods.GetActiveWindow();
            if (activeWnd == IntPtr.Zero)
            {
                _parentWnd = _frameworkWin.MainWindow;
            }
            else
            {
                _parentWnd = Control.FromHandle(activeWnd);
            }

            this._validateEventArgs = validateEventArgs;
            this._currentUser = frmWin.AccountManager.CurrentUser;
            // Removed again in Dispose; while attached, the user object holds a reference to this
            // form.
            this._currentUser.StatusChanged += _currentUser_StatusChanged;
            this.picRetryLb.Click += picRetryLb_Click;
            this.smsRetryLB.Click += smsRetryLB_Click;
            this.picTb.TextChanged += tb_TextChanged;
            this.smsTb.TextChanged += tb_TextChanged;

            this.pbInfoImage.Image = ZenmevioIcons.WarningImage;

            this.labelHint.AutoDetectUrls = true;
            // Replaces the designer's default text for the picture step with the reason supplied
            // by the caller.
            this.picLb1.Text = validateEventArgs.ReasonText;
            this.labelHint.Text = validateEventArgs.Tips;
            this.labelHint.LabelLinkClick += labelHint_LabelLinkClick;
        }

        void labelHint_LabelLinkClick(object sender, LabelLinkClickEventArgs e)
        {
            // Links without a URL are ignored rather than passed to the shell.
            if (string.IsNullOrEmpty(e.Url))
            {
                return;
            }
            ShellHelper.StartUrl(e.Url);
        }

        /// <summary>
        /// 切换直接短信/网络互联的验证方式
        /// </summary>
        /// <param name="toSms"></param>
        private void SwitchState(bool toSms)
        {
            this._SmsState = toSms;
            this.btOK.Text = toSms ? "确定" : "继续";
            // OK is disabled on every switch and is enabled again only by tb_TextChanged, once the
            // active textbox holds non-whitespace text.
            this.btOK.Enabled = false;
            this.panelPic.Visible = !toSms;
            this.panelSms.Visible = toSms;
        }

        /// <summary>
        /// tbSms或tbPic文本的变化
        /// </summary>
        private void tb_TextChanged(object sender, EventArgs e)
        {
            // Only the textbox of the current step decides. For example, "  " trims to empty and
            // leaves OK disabled.
            if (_SmsState)
            {
                btOK.Enabled = !string.IsNullOrEmpty(smsTb.Text.Trim());
            }
            else
            {
                btOK.Enabled = !string.IsNullOrEmpty(picTb.Text.Trim());
            }
        }

        /// <summary>
        /// 当前用户状态变化的处理程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _currentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            // Any status other than Online closes the dialog. Because _cancelled is still true at
            // that point, OnFormClosing reports a cancellation.
            if (e.NewStatus != UserAccountStatus.Online)
            {
                this.Close();
            }
        }
        /// <summary>
        /// 点击重新获取的处理程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void llbRetry_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
        }

        /// <summary>
        /// 点击确认的处理程序
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            // Routes OK to the handler for the step currently shown.
            if (!_SmsState)
            {
                this.OnPicOKClick();
            }
            else
            {
                this.OnSmsOKClick();
            }
        }

        /// <summary>
        /// 点击关闭按钮的处理程序
        /// </summary>
        private void btClose_Click(object sender, EventArgs e)
        {
            // Closing runs OnFormClosing, which sends CancelValidate here because _cancelled is
            // still true.
            this.Close();
        }

        /// <summary>
        /// smsRetryLB的点击事件处理程序
        /// </summary>
        private void smsRetryLB_Click(object sender, EventArgs e)
        {
            // Goes back to the picture step and fetches a fresh image; opPic_Successed will then
            // overwrite _verificationInfo.
            this.SwitchState(false);
            this.GetCertPic();
        }

        /// <summary>
        /// picRetryLb的点击事件处理程序
        /// </summary>
        private void picRetryLb_Click(object sender, EventArgs e)
        {
            this.GetCertPic();
        }

        /// <summary>
        /// 点击图形验证的确认按钮
        /// </summary>
        private void OnPicOKClick()
        {
            string pic = picTb.Text.Trim();

            // Disabled before validation. Clearing the textbox on the early-return paths keeps OK
            // off until the user types again, and on the success path it stays off while the SMS
            // request runs.
            this.btOK.Enabled = false;

            if (string.IsNullOrEmpty(pic))
            {
                BalloonHelper.ShowBallon(picTb, "请输入图形验证码。");
                picTb.Focus();
                picTb.Text = string.Empty;
                return;
            }

            // Covers an OK pressed before any picture has arrived, or after the last fetch failed
            // to set the info.
            if (this._verificationInfo == null || string.IsNullOrEmpty(_verificationInfo.Id))
            {
                _frameworkWin.UnifiedMessageBox.ShowInfo(this, "请重新获取图形验证码。");
                picTb.Focus();
                picTb.Text = string.Empty;
                return;
            }

            // Sends the picture Id together with the typed text. GetCertSms reads picTb.Text
            // directly, without trimming it.
            GetCertSms();
        }

        /// <summary>
        /// 点击短信验证的确认按钮
        /// </summary>
        private void OnSmsOKClick()
        {
            string txt = smsTb.Text.Trim();
            if (string.IsNullOrEmpty(txt))
            {
                BalloonHelper.ShowBallon(picTb, "请输入短信验证码。");
                smsTb.Focus();
                smsTb.Text = string.Empty;
                return;
            }
            if (this._verificationInfo == null || string.IsNullOrEmpty(_verificationInfo.Id))
            {
                _frameworkWin.UnifiedMessageBox.ShowInfo(this, "请重新获取短信验证码。");
                smsTb.Focus();
                smsTb.Text = string.Empty;
                return;
            }
            // Cleared before Close so that OnFormClosing skips CancelValidate and takes its other
            // branch.
            this._cancelled = false;
            this._currentUser.VerificationManagerV4.CallbackValidate(_validateEventArgs, _currentUser.MobileNo, txt);
            this.Close();
        }

        /// <summary>
        /// 停用图形验证的控件
        /// </summary>
        /// <param name="enable"></param>
        private void SetPicCtlsEnable(bool enable)
        {
            // Both the textbox and the retry link are disabled while a request is in flight, so it
            // cannot be sent twice; focus moves only when they are enabled again.
            this.picTb.Enabled = enable;
            this.picRetryLb.Enabled = enable;
            if (enable)
            {
                picTb.Focus();
            }
        }

        /// <summary>
        /// 停用短信验证的控件
        /// </summary>
        /// <param name="enable"></param>
        private void SetSmsCtlsEnable(bool enable)
        {
            this.smsTb.Enabled = enable;
            this.smsRetryLB.Enabled = enable;
            if (enable)
            {
                smsTb.Focus();
            }
        }

        /// <summary>
        /// 获取图形验证码
        /// </summary>
        private void GetCertPic()
        {
            SetPicCtlsEnable(false);
            // The operation is bound to this form. Its response can arrive after the dialog has
            // closed, which is why every handler first checks IsDisposed.
            AsyncBizOperation op = new AsyncBizOperation(this);
            op.Successed += opPic_Successed;
            op.ZenmevioError += opPic_ZenmevioError;
            _currentUser.VerificationManagerV4.GetCertPic(op, _validateEventArgs.CertificateType, _validateEventArgs.CertificateValue);
        }


        /// <summary>
        /// 图片验证过程中的服务器错误
        /// </summary>
        private void opPic_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            // The dialog may already be closed and disposed when the server answers.
            if (this.IsDisposed)
            {
                return;
            }
            this.SetPicCtlsEnable(true);
            this.picRetryLb.Focus();
            try
            {
                _frameworkWin.UnifiedMessageBox.ShowInfo(this, string.Format("图形验证码获取失败：{0}", e.Summary));
                // After the message box is dismissed, a new picture is requested at once, so a
                // lasting server error repeats the prompt-and-retry cycle. Exceptions from either
                // call are logged locally and recorded through SoldetiaManager.
                this.GetCertPic();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                // The record puts the server time (yyyy-MM-dd HH:mm:ss) in a, an empty b,
                // "exception" in c and a description in d.
                string log = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>", User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), "", "exception", "重新获取验证码失败");
                _currentUser.SoldetiaManager.Record(log);
                return;
            }

        }

        /// <summary>
        /// 已接受到图形验证消息
        /// </summary>
        private void opPic_Successed(object sender, EventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            SetPicCtlsEnable(true);
            Image oldImage = null;
            try
            {
                // Only VerificationRecivedEventArgs carries a picture; with any other args, the
                // old image and _verificationInfo stay in place.
                VerificationRecivedEventArgs ee = e as VerificationRecivedEventArgs;
                if (ee != null)
                {
                    this._verificationInfo = ee.VerificationInfo;
                    // The old image is captured before it is replaced and disposed only
                    // afterwards, so the PictureBox never holds a disposed image.
                    oldImage = pbVerification.Image;
                    pbVerification.Image = CustomEmotionUtils.ClearImage(this._verificationInfo.Picture);
                    // Clearing the input raises TextChanged, which keeps OK disabled until the new
                    // code is typed.
                    picTb.Text = "";
                    if (oldImage != null)
                    {
                        oldImage.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                _frameworkWin.UnifiedMessageBox.ShowInfo(this, "获取验证码失败。");
                ClientLogger.WriteException(ex);
                string log = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>", User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), "", "exception", "获取验证码失败");
                _currentUser.SoldetiaManager.Record(log);
            }
        }

        /// <summary>
        /// 获取短信验证码
        /// </summary>
        private void GetCertSms()
        {
            // The picture controls stay disabled during the request; the SMS controls are enabled
            // later, in opSms_Successed.
            SetPicCtlsEnable(false);
            AsyncBizOperation op = new AsyncBizOperation(this);
            op.Successed += opSms_Successed;
            op.ZenmevioError += opSms_ZenmevioError;
            // Relies on the Id from the picture step; OnPicOKClick has already checked that it is
            // present.
            _currentUser.VerificationManagerV4.GetSmsCertCode(op, _validateEventArgs.CertificateType, _verificationInfo.Id, picTb.Text, _currentUser.MobileNo);
        }

        /// <summary>
        /// 短信验证过程中的服务器错误
        /// </summary>
        private void opSms_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            // Every server error here is treated as a wrong picture code: the dialog stays in the
            // picture step, shows a hint and fetches a new picture.
            this.SetPicCtlsEnable(true);
            this.smsRetryLB.Focus();
            try
            {
                BalloonHelper.ShowBallon(picTb, "图形验证码错误，请重新输入。");
                this.GetCertPic();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                string log = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>", User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), "", "exception", "重新获取验证码失败");
                _currentUser.SoldetiaManager.Record(log);
                return;
            }

        }

        /// <summary>
        /// 已接受到短信验证消息
        /// </summary>
        private void opSms_Successed(object sender, EventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            try
            {
                // The step switches before the args are read. If they are not
                // VerificationRecivedEventArgs, the picture-step info is kept, and its Id still
                // passes the check in OnSmsOKClick.
                SwitchState(true);
                SetSmsCtlsEnable(true);
                VerificationRecivedEventArgs ee = e as VerificationRecivedEventArgs;
                if (ee != null)
                {
                    this._verificationInfo = ee.VerificationInfo;
                }
                // Clearing the text raises TextChanged, which disables OK until an SMS code is
                // entered.
                smsTb.Text = "";
            }
            catch (Exception ex)
            {
                _frameworkWin.UnifiedMessageBox.ShowInfo(this, "获取短信验证码失败。");
                ClientLogger.WriteException(ex);
                string log = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>", User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), "", "exception", "获取验证码失败");
                _currentUser.SoldetiaManager.Record(log);
            }
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The report depends on _cancelled: CancelValidate is sent after a cancel, and
            // SendMessageFailed after a submit, but the latter only while the SIP connection is
            // not Closed.
            if (_cancelled)
            {
                _currentUser.VerificationManagerV4.CancelValidate(_validateEventArgs);
            }
            else if (_currentUser.SipConnection.State != ConnectionState.Closed)
            {
                _currentUser.VerificationManagerV4.SendMessageFailed(_validateEventArgs);
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// 窗口载入
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs after base loading, so the picture panel is shown empty until the first image
            // arrives.
            this.GetCertPic();
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Detaches the handlers hooked up in the constructor, including the one on the
            // longer-lived user object, before the base disposal runs.
            this.picTb.TextChanged -= tb_TextChanged;
            this.smsTb.TextChanged -= tb_TextChanged;
            this._currentUser.StatusChanged -= _currentUser_StatusChanged;
            this.picRetryLb.Click -= picRetryLb_Click;
            this.smsRetryLB.Click -= smsRetryLB_Click;
            this.labelHint.LabelLinkClick -= labelHint_LabelLinkClick;
            if (disposing && (components != null))
            {
                components.Dispose();

            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both step panels share the same location and size inside panel1, so only their Visible
        /// flags from SwitchState tell them apart. Each textbox accepts at most 10 characters.
        /// Enter triggers OK only while it is enabled, and Esc triggers the close button.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.panelPic = new Panel();
            this.labelHint = new HtmlLabel();
            this.picTb = new XTextBox();
            this.pbInfoImage = new PictureBox();
            this.pbVerification = new PictureBox();
            this.picRetryLb = new LinkLabel();
            this.xLabel1 = new XLabel();
            this.picLb1 = new XLabel();
            this.panelSms = new Panel();
            this.xLabel2 = new XLabel();
            this.smslb4 = new XLabel();
            this.smsLb3 = new XLabel();
            this.smsTb = new XTextBox();
            this.smslb2 = new XLabel();
            this.smslb1 = new XLabel();
            this.smsRetryLB = new LinkLabel();
            this.btClose = new XButton();
            this.btOK = new XButton();
            this.panel1.SuspendLayout();
            this.panelPic.SuspendLayout();
            ((ISupportInitialize)(this.pbInfoImage)).BeginInit();
            ((ISupportInitialize)(this.pbVerification)).BeginInit();
            this.panelSms.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.Transparent;
            this.panel1.Controls.Add(this.panelPic);
            this.panel1.Controls.Add(this.panelSms);
            this.panel1.Location = new Point(25, 61);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(382, 185);
            this.panel1.TabIndex = 2;
            // 
            // panelPic
            // 
            this.panelPic.BackColor = Color.Transparent;
            this.panelPic.Controls.Add(this.labelHint);
            this.panelPic.Controls.Add(this.picTb);
            this.panelPic.Controls.Add(this.pbInfoImage);
            this.panelPic.Controls.Add(this.pbVerification);
            this.panelPic.Controls.Add(this.picRetryLb);
            this.panelPic.Controls.Add(this.xLabel1);
            this.panelPic.Controls.Add(this.picLb1);
            this.panelPic.Location = new Point(0, 0);
            this.panelPic.Name = "panelPic";
            this.panelPic.Size = new Size(382, 185);
            this.panelPic.TabIndex = 6;
            // 
            // labelHint
            // 
            this.labelHint.LinkColor = Color.Blue;
            this.labelHint.Location = new Point(19, 137);
            this.labelHint.Name = "labelHint";
            this.labelHint.ShowBackgroundImage = false;
            this.labelHint.Size = new Size(346, 43);
            this.labelHint.TabIndex = 6;
            this.labelHint.Text = "labelHint";
            this.labelHint.UseMnemonic = false;
            // 
            // picTb
            // 
            this.picTb.BackColor = Color.White;
            this.picTb.BorderStyle = BorderStyle.FixedSingle;
            this.picTb.EmptyTextTip = "请输入图形验证码";
            this.picTb.EmptyTextTipColor = Color.DarkGray;
            this.picTb.Location = new Point(158, 74);
            this.picTb.MaxLength = 10;
            this.picTb.Name = "picTb";
            this.picTb.Size = new Size(194, 20);
            this.picTb.TabIndex = 0;
            this.picTb.TipText = null;
            // 
            // pbInfoImage
            // 
            this.pbInfoImage.Location = new Point(14, 36);
            this.pbInfoImage.Name = "pbInfoImage";
            this.pbInfoImage.Size = new Size(48, 48);
            this.pbInfoImage.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pbInfoImage.TabIndex = 3;
            this.pbInfoImage.TabStop = false;
            // 
            // pbVerification
            // 
            this.pbVerification.Location = new Point(158, 98);
            this.pbVerification.Name = "pbVerification";
            this.pbVerification.Size = new Size(130, 36);
            this.pbVerification.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pbVerification.TabIndex = 2;
            this.pbVerification.TabStop = false;
            // 
            // picRetryLb
            // 
            this.picRetryLb.AutoSize = true;
            this.picRetryLb.Location = new Point(296, 121);
            this.picRetryLb.Name = "picRetryLb";
            this.picRetryLb.Size = new Size(55, 13);
            this.picRetryLb.TabIndex = 1;
            this.picRetryLb.TabStop = true;
            this.picRetryLb.Text = "重新获取";
            // 
            // xLabel1
            // 
            this.xLabel1.BorderColor = Color.Empty;
            this.xLabel1.ButtonBorderStyle = ButtonBorderStyle.None;
            this.xLabel1.Location = new Point(71, 72);
            this.xLabel1.Name = "xLabel1";
            this.xLabel1.Size = new Size(81, 24);
            this.xLabel1.TabIndex = 0;
            this.xLabel1.Text = "图形验证码：";
            this.xLabel1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // picLb1
            // 
            this.picLb1.BorderColor = Color.Empty;
            this.picLb1.ButtonBorderStyle = ButtonBorderStyle.None;
            this.picLb1.Location = new Point(71, 26);
            this.picLb1.Name = "picLb1";
            this.picLb1.Size = new Size(289, 41);
            this.picLb1.TabIndex = 0;
            this.picLb1.Text = "您是第一次使用直接短信功能，需要激活。请首先输入图形验证码。";
            this.picLb1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // panelSms
            // 
            this.panelSms.BackColor = Color.Transparent;
            this.panelSms.BorderStyle = BorderStyle.FixedSingle;
            this.panelSms.Controls.Add(this.xLabel2);
            this.panelSms.Controls.Add(this.smslb4);
            this.panelSms.Controls.Add(this.smsLb3);
            this.panelSms.Controls.Add(this.smsTb);
            this.panelSms.Controls.Add(this.smslb2);
            this.panelSms.Controls.Add(this.smslb1);
            this.panelSms.Controls.Add(this.smsRetryLB);
            this.panelSms.Location = new Point(0, 0);
            this.panelSms.Name = "panelSms";
            this.panelSms.Size = new Size(382, 185);
            this.panelSms.TabIndex = 5;
            // 
            // xLabel2
            // 
            this.xLabel2.AutoSize = true;
            this.xLabel2.BorderColor = Color.Empty;
            this.xLabel2.ButtonBorderStyle = ButtonBorderStyle.None;
            this.xLabel2.Location = new Point(345, 111);
            this.xLabel2.Name = "xLabel2";
            this.xLabel2.Size = new Size(19, 13);
            this.xLabel2.TabIndex = 5;
            this.xLabel2.Text = "。";
            this.xLabel2.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // smslb4
            // 
            this.smslb4.AutoSize = true;
            this.smslb4.BorderColor = Color.Empty;
            this.smslb4.ButtonBorderStyle = ButtonBorderStyle.None;
            this.smslb4.Location = new Point(13, 111);
            this.smslb4.Name = "smslb4";
            this.smslb4.Size = new Size(235, 13);
            this.smslb4.TabIndex = 5;
            this.smslb4.Text = "如果您在一分钟内没有收到短信验证码，请";
            this.smslb4.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // smsLb3
            // 
            this.smsLb3.BorderColor = Color.Empty;
            this.smsLb3.ButtonBorderStyle = ButtonBorderStyle.None;
            this.smsLb3.Location = new Point(13, 86);
            this.smsLb3.Name = "smsLb3";
            this.smsLb3.Size = new Size(336, 21);
            this.smsLb3.TabIndex = 5;
            this.smsLb3.Text = "注意：短信可能由于网络等原因有一些延迟，请稍候……";
            this.smsLb3.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // smsTb
            // 
            this.smsTb.BackColor = Color.White;
            this.smsTb.BorderStyle = BorderStyle.FixedSingle;
            this.smsTb.EmptyTextTip = "请输入短信验证码";
            this.smsTb.EmptyTextTipColor = Color.DarkGray;
            this.smsTb.Location = new Point(102, 49);
            this.smsTb.MaxLength = 10;
            this.smsTb.Name = "smsTb";
            this.smsTb.Size = new Size(191, 20);
            this.smsTb.TabIndex = 4;
            this.smsTb.TipText = null;
            // 
            // smslb2
            // 
            this.smslb2.BorderColor = Color.Empty;
            this.smslb2.ButtonBorderStyle = ButtonBorderStyle.None;
            this.smslb2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.smslb2.Location = new Point(13, 39);
            this.smslb2.Name = "smslb2";
            this.smslb2.Size = new Size(92, 41);
            this.smslb2.TabIndex = 3;
            this.smslb2.Text = "短信验证码：";
            this.smslb2.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // smslb1
            // 
            this.smslb1.BorderColor = Color.Empty;
            this.smslb1.ButtonBorderStyle = ButtonBorderStyle.None;
            this.smslb1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.smslb1.Location = new Point(13, 5);
            this.smslb1.Name = "smslb1";
            this.smslb1.Size = new Size(358, 41);
            this.smslb1.TabIndex = 3;
            this.smslb1.Text = "飞信已经将短信验证码发送到您的手机，请输入短信验证码。";
            this.smslb1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // smsRetryLB
            // 
            this.smsRetryLB.Location = new Point(246, 110);
            this.smsRetryLB.Name = "smsRetryLB";
            this.smsRetryLB.Size = new Size(103, 13);
            this.smsRetryLB.TabIndex = 2;
            this.smsRetryLB.TabStop = true;
            this.smsRetryLB.Text = "点击此处重新激活";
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
            this.btClose.Location = new Point(269, 271);
            this.btClose.Name = "btClose";
            this.btClose.Size = new Size(73, 23);
            this.btClose.TabIndex = 4;
            this.btClose.Text = "取消";
            this.btClose.UseVisualStyleBackColor = false;
            this.btClose.Click += new EventHandler(this.btClose_Click);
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
            this.btOK.Location = new Point(190, 271);
            this.btOK.Name = "btOK";
            this.btOK.Size = new Size(73, 23);
            this.btOK.TabIndex = 3;
            this.btOK.Text = "确定";
            this.btOK.UseVisualStyleBackColor = false;
            this.btOK.Click += new EventHandler(this.btOK_Click);
            // 
            // ValidateSmsForm
            // 
            this.AcceptButton = this.btOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BaseHeight = 780;
            this.BaseWidth = 830;
            this.CancelButton = this.btClose;
            this.ClientSize = new Size(830, 780);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.btOK);
            this.DisplayLocation = new Point(15, 15);
            this.DisplaySize = new Size(830, 780);
            this.MinimizeBox = false;
            this.Name = "ValidateSmsForm";
            this.Padding = new Padding(4, 0, 4, 43);
            this.Text = "直接短信";
            this.panel1.ResumeLayout(false);
            this.panelPic.ResumeLayout(false);
            this.panelPic.PerformLayout();
            ((ISupportInitialize)(this.pbInfoImage)).EndInit();
            ((ISupportInitialize)(this.pbVerification)).EndInit();
            this.panelSms.ResumeLayout(false);
            this.panelSms.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
