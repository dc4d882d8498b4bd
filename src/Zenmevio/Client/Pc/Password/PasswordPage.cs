/*
 * Runs the wizard step where the user enters the SMS verification code sent to their phone and a
 * new password typed twice. The constructor subscribes to the ModifyPassword SMS-resend and submit
 * events and to the host's smsTimer, and Disposed removes those subscriptions. MoveToNextStage
 * checks the input, copies it into _host.passwordData, calls ModifyPassword.Submit and locks the
 * page. Password_OnSubmit then unlocks the page for another try, closes the wizard, or moves on to
 * the sign-in stage.
 */
using System;
using System.Windows.Forms;
using WelreTia.Password;
using WelreTia;
using Zenmevio.Client.Resource;
using Zenmevio.Utils;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.Utils;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.Password
{
  public partial class PasswordPage : StepPageBase
  {
    #region Object Fields
    private GroupBox groupBox1;
    private LinkLabel lnkRegetSmsValiCode;
    private Label label1;
    private XLabel lbValiCodeTip;
    private XLabel lbIDTips;
    private XTextBox txtSmsValiCode;
    private XLabel lbSmsValiCodeNotice;
    private Label label3;
    private XTextBox txtRePassword;
    private GroupBox groupBox2;
    private XTextBox txtPassword;
    private XLabel lbPass;
    private XLabel lbPasswordTip;
    private XLabel lbRePassword;

    /// <summary>
    /// Kept so DetachEventHandler removes the same delegates AttachEventHandler added; they stay
    /// null until attached, which the null checks there rely on.
    /// </summary>
    private EventHandler<CertSmsEventArgs> _certSmsRequestSenedHandler;
    private EventHandler<HttpAppEventArgs> _submitEventHandler;
    private EventHandler _hostSmsTimerTick;

    #endregion

    public PasswordPage(SetPasswordWizard host)
      : base(host)
    {
      // InitializeComponent must run before Init, because Init fills the designer text of
      // lbValiCodeTip, which holds a {0} placeholder.
      InitializeComponent();
      LoadResource();
      // Handlers are attached in the constructor, so event results can arrive before the page is
      // loaded.
      this.AttachEventHandler();
      this.Disposed += new EventHandler(PasswordPage_Disposed);
      this.Init();
    }

    void PasswordPage_Disposed(object sender, EventArgs e)
    {
      // Stops the ModifyPassword events and the host timer from calling into a page that has been
      // disposed.
      this.DetachEventHandler();
    }

    private void LoadResource()
    {
    }

    private void Init()
    {
      _tipMessage = string.Empty;

      // The placeholder is consumed here, so a second call would leave the text unchanged rather
      // than insert the number again.
      this.lbValiCodeTip.Text = string.Format(this.lbValiCodeTip.Text, _host.passwordData.MobileNo);
      this.lbPasswordTip.Text = StringTable.Password.PasswordRules;
      ControlHelper.SetAcceptPasswordChar(this.txtPassword);
      ControlHelper.SetAcceptPasswordChar(this.txtRePassword);
      ControlHelper.ForceControlImeDisable(this.txtSmsValiCode, true);
    }


    private void PasswordPage_Load(object sender, EventArgs e)
    {
      this.ShowSendedInfo();
      // Disables the host's next-step control.
      _host.EnableNextStep(false);
    }

    private void ShowSendedInfo()
    {
      this.txtSmsValiCode.Focus();
      BalloonHelper.ShowBallon(this.txtSmsValiCode,
        "短信验证码已发送，请注意查收！",
        "请注意！", ToolTipIcon.Info, 1500);
    }

    private void AttachEventHandler()
    {
      _certSmsRequestSenedHandler = new EventHandler<CertSmsEventArgs>(Password_OnSmsCertCodeRequestSended);
      ModifyPassword.OnSmsCertCodeRequestSended += _certSmsRequestSenedHandler;

      _submitEventHandler = new EventHandler<HttpAppEventArgs>(Password_OnSubmit);
      ModifyPassword.OnSubmit += _submitEventHandler;

      _hostSmsTimerTick = new EventHandler(smsTimer_Tick);
      _host.smsTimer.Tick += _hostSmsTimerTick;
    }

    public override void DetachEventHandler()
    {
      if (this._hostSmsTimerTick != null)
      {
        _host.smsTimer.Tick -= _hostSmsTimerTick;
      }

      if (_certSmsRequestSenedHandler != null)
      {
        ModifyPassword.OnSmsCertCodeRequestSended -= _certSmsRequestSenedHandler;
      }

      if (_submitEventHandler != null)
      {
        ModifyPassword.OnSubmit -= _submitEventHandler;
      }
      
    }

    /// <summary>
    /// While the host blocks resending, the link shows a countdown from _host.NextSmsInterval (30
    /// gives "请 [30] 秒后重试！"). Otherwise it shows the clickable retry text again.
    /// </summary>
    void smsTimer_Tick(object sender, EventArgs e)
    {
      if (!_host.canSendSmsRequest)
      {
        this.lnkRegetSmsValiCode.Text = string.Format("请 [{0}] 秒后重试！", _host.NextSmsInterval);
      }
      else
      {
        this.lnkRegetSmsValiCode.Text = "请点击这里重试！";
      }
    }

    /// <summary>
    /// A non-empty ErrorMessage means the resend failed. The HTTP status is tested first, so a 423
    /// shows the retry-limit balloon even if the provision code is also -104. A -104 sends the
    /// wizard back to the previous stage to re-enter the phone number and image code. Success
    /// focuses the code box and repeats the "sent" balloon.
    /// </summary>
    void Password_OnSmsCertCodeRequestSended(object sender, CertSmsEventArgs e)
    {
      if (e.ErrorMessage.Length > 0)
      {
        if (e.HttpStautsCode == 423)
        {
          BalloonHelper.ShowBallon(lnkRegetSmsValiCode,
            "对不起，您已经超过最大重试次数！", "错误", ToolTipIcon.Error, 1500);
        }
        else if (e.ProvisionErrorCode == -104)
        {
          _host.frmWnd.UnifiedMessageBox.ShowError(this, "对不起，由于您长时间没有操作，您的图形验证码已经失效。\r\n请重新输入手机号和图形验证码。");
          _host.GetPreStage();
        }
        else
        {
          BalloonHelper.ShowBallon(lnkRegetSmsValiCode, e.ErrorMessage, "错误", ToolTipIcon.Error, 1500);
        }
      }
      else
      {
        this.ShowSendedInfo();
      }
    }

    void Password_OnSubmit(object sender, HttpAppEventArgs e)
    {
      if (e.ErrorMessage.Length > 0)
      {
        // The error is always shown first, then handled by provision code.
        _host.MsgBox.ShowError(this.FindForm(), e.ErrorMessage);

        _cancelMessage = string.Empty;
        // Code 406 re-enables the inputs and focuses the SMS code box so the user can correct it.
        // Any other error closes the whole wizard.
        if (e.ProvisionErrorCode == 406)
        {
          RestoreAllControlsStatus();
          this.txtSmsValiCode.Focus();
        }
        else
        {
          _host.Close();
        }
      }
      else
      {
        // On success the mobile number and new password are handed to the account manager before
        // moving to the sign-in stage.
        _host.frmWnd.AccountManager.FillUserIdAndPassword(_host.passwordData.MobileNo, _host.passwordData.Password, false);

        _nextStage = PasswordStage.SIGNINPAGE;
        FireMoveNextEvent(this, e);
      }
    }

    private void lnkRegetSmsValiCode_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // Works only for a left click while the host allows sending. The flag is cleared right after
      // the request, so later clicks do nothing until it is set true again; meanwhile the timer
      // tick shows the countdown.
      if (MouseButtons.Left == e.Button && _host.canSendSmsRequest)
      {
        ModifyPassword.GetSmsCertCode(_host.passwordData);
        _host.canSendSmsRequest = false;
      }
    }

    public override void MoveToNextStage()
    {
      // The submit result comes back through Password_OnSubmit, so the controls stay disabled
      // until that handler restores them, closes the wizard or moves on.
      if (GetValidData())
      {
        ModifyPassword.Submit(_host.passwordData);
        _host.DisableAllButtons();
        this.DisableAllControls();
      }
    }

    public override bool GetValidData()
    {
      bool bReturn = CheckData();

      // passwordData is written only when every check passes, and it receives the trimmed text
      // CheckData wrote back into the boxes.
      if (bReturn)
      {
        _host.passwordData.SmsValiCode = txtSmsValiCode.Text;
        _host.passwordData.Password = txtPassword.Text;
      }

      return bReturn;
    }


    private bool CheckData()
    {
      // Trimming is written back into the boxes, so the user sees the values that were checked.
      txtSmsValiCode.Text = txtSmsValiCode.Text.Trim();
      txtPassword.Text = txtPassword.Text.Trim();
      txtRePassword.Text = txtRePassword.Text.Trim();

      // Checks run in a fixed order: code present, code ASCII, password present, confirmation
      // present, both match, strength. The first failure shows a balloon and returns false.
      if (txtSmsValiCode.Text.Length == 0)
      {
        BalloonHelper.ShowBallon(this.txtSmsValiCode,
          "请填写短信验证码！",
          "错误！",
          ToolTipIcon.Error, 1500);
        this.txtSmsValiCode.Focus();
        return false;
      }

      if (!StringHelper.IsAscii(txtSmsValiCode.Text))
      {
        BalloonHelper.ShowBallon(this.txtSmsValiCode,
          StringTable.MsgAsciiOnly,
          "请注意", ToolTipIcon.Info, 1500);
        // Unlike the other failures, this one does not move focus.
        return false;
      }

      if (txtPassword.Text.Length > 0)
      {
        if (txtRePassword.Text.Length > 0)
        {
          if (txtPassword.Text != txtRePassword.Text)
          {
            BalloonHelper.ShowBallon(this.txtRePassword,
              "您两次输入的密码不一致！",
              "错误！",
              ToolTipIcon.Error, 1500);
            txtRePassword.SelectAll();
            txtRePassword.Focus();
            return false;
          }
          // With no password-strength setting from the current user's configuration,
          // ControlHelper.IsValidPassword is used. Otherwise PasswordRule.CheckPasswordStrength
          // checks against that setting and returns the message to show in strength.
          if (string.IsNullOrEmpty(_host.frmWnd.AccountManager.CurrentUser.Configuration.SystemSetting.SysClientSetting.NN_PasswordStrength))
          {
            if (!ControlHelper.IsValidPassword(txtPassword.Text))
            {
              BalloonHelper.ShowBallon(this.txtRePassword,
                "密码不符合规则！",
                "错误！",
                ToolTipIcon.Error, 1500);

              txtPassword.SelectAll();
              txtPassword.Focus();

              return false;
            }
          }
          else
          {
            string strength = string.Empty;

            if (!PasswordRule.CheckPasswordStrength(this.txtPassword.Text, _host.frmWnd.AccountManager.CurrentUser.Configuration.SystemSetting.SysClientSetting.NN_PasswordStrength, out strength))
            {
              BalloonHelper.ShowInputErrorBallon(this.txtPassword, strength, "错误！");
              return false;
            }
          }
        }
        else
        {
          BalloonHelper.ShowBallon(this.txtRePassword,
            "请再一次输入密码！",
            "错误！",
            ToolTipIcon.Error, 1500);
          txtRePassword.Focus();
          return false;
        }
      }
      else
      {
        BalloonHelper.ShowBallon(this.txtPassword,
          "请输入密码！",
          "错误！",
          ToolTipIcon.Error, 1500);
        txtPassword.Focus();
        return false;
      }
      return true;
    }

    public override bool CanMoveNext
    {
      get
      {
        return _canMoveNext;
      }
    }

    private bool _canMoveNext = true;

    public override bool CanCancel
    {
      get { return true; }
    }

    public override bool CanMovePrivious
    {
      get { return true; }
    }

    protected override void DisableAllControls()
    {
      // The chained assignment sets all four inputs to false in one statement.
      txtSmsValiCode.Enabled =
        txtPassword.Enabled =
        txtRePassword.Enabled =
        this.lnkRegetSmsValiCode.Enabled = false;

      _host.DisableAllButtons();
    }

    protected override void RestoreAllControlsStatus()
    {
      txtSmsValiCode.Enabled =
        txtPassword.Enabled =
        txtRePassword.Enabled =
        this.lnkRegetSmsValiCode.Enabled = true;

      // Gives button state back to the host, passing this page so it can read the page's Can*
      // properties.
      _host.SetButtonStatus(this);
    }

  }
}
