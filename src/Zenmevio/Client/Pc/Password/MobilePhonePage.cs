/*
 * A wizard page that collects a mobile number and a picture verification code, then requests an
 * SMS confirmation code. The constructor attaches handlers, and Init either loads the system
 * configuration, whose event then requests the picture, or requests the picture directly. When the
 * picture arrives, the code box and the next button are enabled. MoveToNextStage validates the
 * input, stores it in the host's passwordData, sends the SMS request and disables the page; the
 * SMS-result event then moves on or restores the controls. State is shared through
 * passwordData.Flag and the host's SMS timer fields.
 */
using WelreTia;
using WelreTia.Password;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.Utils;
using Zenmevio.Utils;
using System;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;


namespace Zenmevio.Client.Pc.Password
{
	public partial class MobilePhonePage : StepPageBase
	{
		#region Fields

		/// <summary>
		/// Each handler is kept in a field so that DetachEventHandler removes the same delegate
		/// instance that was added.
		/// </summary>
		EventHandler _showHandler = null;
		EventHandler<SysCfgEventArgs> _sysCfgAvaildHanlder = null;
		EventHandler<CertPicEventArgs> _certPicRecivedHandler = null;
		EventHandler<CertSmsEventArgs> _certSmsRequestSenedHandler = null;
		vscroll_widget _vscroll = scroll_maker.instance.vscroll();

		#endregion

		#region constructor
		
		public MobilePhonePage(SetPasswordWizard host)
            : base(host)
		{
			InitializeComponent();
            // Fills the label from the message table with the change-password number; LoadResource
            // formats this result again later.
            lbSmsKtTip.Text = string.Format(StringTable.User.MsgForgetPass, FixedClientSetting.Instance.ChangePasswordNo);
            AttachEventHandler();
            // The host and ModifyPassword subscriptions would otherwise keep calling into this
            // page after it is disposed.
            this.Disposed += new EventHandler(MobilePhonePage_Disposed);
            Init();
			LoadResource();
		}

		void MobilePhonePage_Disposed(object sender, EventArgs e)
		{
            DetachEventHandler();
		}
		private void LoadResource()
		{
			if (_host.passwordData.ImgCertCode != null)
					pbValiCode.Image = _host.passwordData.ImgCertCode;
			// Formats the label's current text a second time, passing these two settings as
			// arguments {0} and {1}.
			lbSmsKtTip.Text = string.Format(lbSmsKtTip.Text, FixedClientSetting.Instance.KTSmsCode, FixedClientSetting.Instance.SmsNo);
		}
      
		#endregion

		#region private method

        
        /// <summary>
        /// Starts loading the picture code: without a loaded system configuration, the request
        /// happens later in _host_OnSysCfgAvaild.
        /// </summary>
        void Init()
        {
            if (!_host.passwordData.Flag.SysCfgInited)
            {
                _host.LoadSysCfg();
            }
            else
            {
                ModifyPassword.GetCertPic(_host.passwordData);
            }

            lbLoading.Text = "正在通过网络获取图形验证码，请稍候！";
			pbLoading.Image = ZenmevioResources.GetImage(@"Images.loading.gif");
            txtMobileNo.SetAcceptDigitOnly(true);
            txtValiCode.ForceControlImeDisable(true);
            _host.passwordData.ImgCertCode = null;
            // The flag is read before it is reset, so the loading indicator shows only when no
            // picture had arrived yet; the reset then makes the page wait for a fresh picture.
            bool certPicLoaded = _host.passwordData.Flag.CertPicRecived;
            ShowFormIssue(certPicLoaded);
            ShowLoading(!certPicLoaded);
            _host.passwordData.Flag.CertPicRecived = false;
			// Set after ShowFormIssue, so the code box starts disabled either way until
			// ModifyPassword_OnCertPicRecived enables it.
			txtValiCode.Enabled = false;
        }
        /// <summary>
        /// The spinner and its text are shown together, and the re-get link takes their place when
        /// they are hidden.
        /// </summary>
        private void ShowLoading(bool p)
        {
            pbLoading.Visible = p;
            lbLoading.Visible = p;
			linkCertReGet.Visible = !p;
        }
        /// <summary>
        /// Replaces the spinner with a failure image and writes the error into the loading label.
        /// For example, if no picture has arrived and e carries a WebException, the text gets the
        /// picture phrase plus a second line with the code from
        /// ModifyPasswordBizCode.GetErrorCode(bizCode, ...); a null e yields the plain failure
        /// text.
        /// </summary>
        private void ShowLoadError(int bizCode, HttpAppEventArgs e)
        {
			linkCertReGet.Visible = true;
			pbLoading.Image = ZenmevioResources.GetImage(@"Images.cancel.png");
			String txt = "错误：获取";
			if (!_host.passwordData.Flag.CertPicRecived)
				txt += "图形验证码";
			if (e == null)
			{
				txt += "失败！";
			}
			else if (e.WebException != null)
			{
				txt += "失败\r\n错误码：{0}。";
				txt = string.Format(txt, ModifyPasswordBizCode.GetErrorCode(bizCode, e.WebException));
			}
			else
				txt += "失败！";
			lbLoading.Text = txt;
        }
        private void ShowFormIssue(bool enable)
        {
            txtValiCode.Enabled = enable;
        }
        void AttachEventHandler()
        {
            _showHandler = new EventHandler(_host_Shown);
            _host.Shown += _showHandler;
            this.Load += new EventHandler(MobilePhonePage_Load);
            _certPicRecivedHandler = new EventHandler<CertPicEventArgs>(ModifyPassword_OnCertPicRecived);
            ModifyPassword.OnCertPicRecived += _certPicRecivedHandler;
            _certSmsRequestSenedHandler = new EventHandler<CertSmsEventArgs>(ModifyPassword_OnSmsCertCodeRequestSended);
            ModifyPassword.OnSmsCertCodeRequestSended += _certSmsRequestSenedHandler;
            _sysCfgAvaildHanlder = new EventHandler<SysCfgEventArgs>(_host_OnSysCfgAvaild);
            _host.OnSysCfgAvaild += _sysCfgAvaildHanlder;
        }
   
        void _host_Shown(object sender, EventArgs e)
        {
            txtMobileNo.Focus();
            // Restores the spinner image, since ShowLoadError may have swapped it for the failure
            // image.
            pbLoading.Image = ZenmevioResources.GetImage(@"Images.loading.gif");
        }
        void MobilePhonePage_Load(object sender, EventArgs e)
        {
			// Refills the number from passwordData so that it survives a return to this page,
			// while the picture code always starts empty.
			txtMobileNo.Text = _host.passwordData.MobileNo;
            txtValiCode.Text = string.Empty;
        }
        /// <summary>
        /// Handles the result of the request sent by MoveToNextStage. An empty ErrorMessage means
        /// success and moves the wizard on; any error re-enables the page, lets the host send a
        /// request again and shows a modal message.
        /// </summary>
        void ModifyPassword_OnSmsCertCodeRequestSended(object sender, CertSmsEventArgs e)
        {
           

            if (string.IsNullOrEmpty(e.ErrorMessage))
            {
                _host.passwordData.Flag.SmsRequestSended = true;
            }
            else
            {
                // Status 400 discards the current picture and requests a new one, so the user must
                // read a new code.
                if (e.HttpStautsCode == 400)
                {
                    txtValiCode.SelectAll();
                    pbValiCode.Image = null;
                    ModifyPassword.GetCertPic(_host.passwordData);
                    txtValiCode.Enabled = false;
					txtValiCode.Enabled = false;
                }
                else if (e.HttpStautsCode == 423)
                {
                    // Status 423 keeps the error path but swaps the server message for a
                    // retry-limit text with business code 1103.
                    e.ErrorMessage = string.Format("对不起，您重试次数太多，请稍候再试！错误码：{0}", ProvisionBizCode.GetErrorCode(1103, e.WebException));
                }
                RestoreAllControlsStatus();
				_host.canSendSmsRequest = true;
            }
            _host.EnableNextStep(true);
            if (string.IsNullOrEmpty(e.ErrorMessage))
            {
                FireMoveNextEvent(this, e);
                return;
            }
            ZenmevioMessageBox ib =   new ZenmevioMessageBox(_host, e.ErrorMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
            ib.ShowDialogCenterOnParent(_host);
            txtValiCode.SelectAll();
            txtValiCode.Focus();

        }
        void ModifyPassword_OnCertPicRecived(object sender, CertPicEventArgs e)
        {
           
            if (string.IsNullOrEmpty(e.ErrorMessage))
            {
                // A picture counts as received only with an image and a non-empty session id,
                // which is stored in passwordData.PicCertSessionId.
                if (e.CertPic != null && e.SessionID.Length > 0)
                {
                    _host.passwordData.PicCertSessionId = e.SessionID;
                    pbValiCode.Image = e.CertPic;
                    _host.passwordData.ImgCertCode = e.CertPic;
                    _host.passwordData.Flag.CertPicRecived = true;
                    txtValiCode.Enabled = true;
                    ShowFormIssue(true);
                    ShowLoading(false);
                    _host.EnableNextStep(true);
                   txtValiCode.SelectAll();
                    txtValiCode.Focus();
                    return;
                }
                 else
                {
                    _host.passwordData.Flag.CertPicRecived = false;
                    BalloonHelper.ShowBallon(pbValiCode, string.Format("无法获取图形验证码，错误码：{0}", ModifyPasswordBizCode.GetErrorCode(1101, e.WebException)), "错误", ToolTipIcon.Error, 1000);
                    ShowLoadError(1101, e);
					// Lets the host refresh its buttons, which now see CertPicRecived as false
					// through CanMoveNext.
					_host.SetButtonStatus(this);
                }
            }
            else
            {
                _host.passwordData.Flag.CertPicRecived = false;
				BalloonHelper.ShowBallon(pbValiCode, string.Format("无法获取图形验证码，错误码：{0}", ModifyPasswordBizCode.GetErrorCode(1101, e.WebException)), "错误", ToolTipIcon.Error, 1000);
                ShowLoadError(1101, e);
				_host.SetButtonStatus(this);
            }

        }

        /// <summary>
        /// Requests the picture only when the configuration is valid and both the picture URI and
        /// the general-info URI are set; otherwise it reports business code 1100.
        /// </summary>
        void _host_OnSysCfgAvaild(object sender, SysCfgEventArgs e)
        {
            ServerUriSetting serverUriSetting = _host.Config.SystemSetting.ServerUriSetting;
            if (e.IsValid)
            {
                if (!string.IsNullOrEmpty(_host.passwordData.UriGetPic) && !string.IsNullOrEmpty(_host.passwordData.UriGetGeneralInfo))
                {
                    ModifyPassword.GetCertPic(_host.passwordData);
                    return;
                }
                ShowLoadError(1100, e);
            }
            else
                ShowLoadError(1100, e);
        }

        /// <summary>
        /// Each removal is guarded, so a handler that was never created is skipped.
        /// </summary>
        public override void DetachEventHandler()
        {
            if (_showHandler != null)
                _host.Shown -= _showHandler;
            if (_sysCfgAvaildHanlder != null)
                _host.OnSysCfgAvaild -= _sysCfgAvaildHanlder;
            if (_certPicRecivedHandler != null)
                ModifyPassword.OnCertPicRecived -= _certPicRecivedHandler;
            if (_certSmsRequestSenedHandler != null)
                ModifyPassword.OnSmsCertCodeRequestSended -= _certSmsRequestSenedHandler;

		}

        /// <summary>
        /// Refuses to continue until both the configuration and a picture are available. Otherwise
        /// it sends the SMS request, starts the host's SMS timer, blocks further requests and
        /// zeroes the tick counter, then disables the page until
        /// ModifyPassword_OnSmsCertCodeRequestSended restores it.
        /// </summary>
        public override void MoveToNextStage()
		{
			if (!_host.passwordData.Flag.SysCfgInited || ! _host.passwordData.Flag.CertPicRecived)
			{
                BalloonHelper.ShowBallon(this.pbValiCode, "没有成功获取图形验证码！", "错误", ToolTipIcon.Error, 1000);
				return;
			}
			if (GetValidData())
			{
                ModifyPassword.GetSmsCertCode(_host.passwordData);
				if (! _host.smsTimer.Enabled)
					_host.smsTimer.Enabled = true;
				_host.canSendSmsRequest = false;
				_host.smsTickCounter = 0;
				DisableAllControls();
			}
		}

		/// <summary>
		/// Trims both boxes in place, then checks in order: number present, accepted by
		/// IsSelmelinMobileNo, ASCII only; then code present and ASCII only. It stops at the first
		/// failure with a balloon on the box in question.
		/// </summary>
		private bool CheckData()
		{
			txtMobileNo.Text = txtMobileNo.Text.Trim();
			txtValiCode.Text = txtValiCode.Text.Trim();
			if (txtMobileNo.Text.Length > 0)
			{
                if (!ZenmevioHelper.IsSelmelinMobileNo(txtMobileNo.Text))
                {
                    BalloonHelper.ShowBallon(txtMobileNo, "请输入蓝鲸通信的手机号码！", "错误！", ToolTipIcon.Error, 1500);
                    txtMobileNo.SelectAll();
                    txtMobileNo.Focus();
                    return false;
                }
                if (!StringHelper.IsAscii(txtMobileNo.Text))
                {
                    BalloonHelper.ShowBallon(txtMobileNo, StringTable.MsgAsciiOnly, "请注意", ToolTipIcon.Info, 1500);
                    return false;
                }
			}
			else
			{
                BalloonHelper.ShowBallon(txtMobileNo, "您尚未填写手机号码！", "错误！", ToolTipIcon.Error, 1500);
				txtMobileNo.Focus(); 
				return false;
			}

			if (txtValiCode.Text.Length == 0)
			{
                BalloonHelper.ShowBallon(txtValiCode, "您尚未填写验证码！", "错误！", ToolTipIcon.Error, 1500);
                txtValiCode.Focus();
                return false;
            }
            if (!StringHelper.IsAscii(txtValiCode.Text))
            {
                BalloonHelper.ShowBallon(txtValiCode, StringTable.MsgAsciiOnly, "请注意", ToolTipIcon.Info, 1500);
                return false;
            }
			return true;
		}

		public override bool GetValidData()
		{
			if (CheckData())
			{
				long mobileNo = 0;
                ZenmevioHelper.TryParseMobileNo(txtMobileNo.Text, out mobileNo);
				// Stores the text of the parsed long, not the typed text, so MobileNo holds the
				// number as TryParseMobileNo produced it.
				_host.passwordData.MobileNo = mobileNo.ToString();
				_host.passwordData.CertPicCode = txtValiCode.Text;
				return true;
			}
			return false;
		}
        public override bool CanMovePrivious
        {
            get { return false; }
        }

        public override PasswordStage NextStage
        {
            get { return PasswordStage.CertSmsGot; }
        }

		public override bool CanMoveNext
		{
			// Forward movement depends only on whether a picture code has been received.
			get { return _host.passwordData.Flag.CertPicRecived; }
		}

		protected override void DisableAllControls()
		{
            txtMobileNo.Enabled = false;
            txtValiCode.Enabled = false;
            _host.DisableAllButtons();
		}

		/// <summary>
		/// Shows the re-get link again and lets the host recompute its buttons for this page.
		/// </summary>
		protected override void RestoreAllControlsStatus()
		{
            txtMobileNo.Enabled = true;
            txtValiCode.Enabled = true;
			linkCertReGet.Visible = true;
			_host.SetButtonStatus(this);
		}

		private void linkCertReGet_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Clearing the flag first makes Init show the loading indicator and keep the code box
			// disabled while the new picture is fetched.
			_host.passwordData.Flag.CertPicRecived = false;
			Init();
			this.pbValiCode.Image = null;
			ModifyPassword.GetCertPic(_host.passwordData);
		}

		#endregion
	}
}
