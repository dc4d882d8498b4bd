/*
 * Runs the wizard's first step. It loads the agreement text and a picture code once the system
 * configuration is present, checks the mobile number and typed code, and asks for the SMS
 * password. The page listens to three provisioning results through handlers kept in fields and
 * detaches them when disposed. Next is enabled only while the agreement box is ticked. The wizard
 * moves on only after the SMS request reports success.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.Utils;

namespace Zenmevio.Client.Pc.Provsion2
{
    /// <summary>
    /// The first page of the sign-up wizard (stage GetPicCode): the service agreement, the mobile
    /// number to sign up and the characters of a picture code. Next asks the server to send the
    /// SMS password to that number; when it is sent the wizard goes on to the password page.
    /// </summary>
    public class LicencePage : ProvsionControlBase
    {
        private readonly TextBox txtAgreement;
        private readonly CheckBox chkAgree;
        private readonly TextBox txtMobileNo;
        private readonly PictureBox pbCertPic;
        private readonly TextBox txtCertCode;
        /// <summary>
        /// The handlers are kept in fields so DetachEventHandler removes the same delegate
        /// instances that were added.
        /// </summary>
        private EventHandler<AgreementEventArgs> _agreementHandler;
        private EventHandler<CertPicEventArgs> _certPicHandler;
        private EventHandler<CertSmsEventArgs> _smsHandler;

        public LicencePage(ProvisionWizard host)
            : base(host)
        {
            txtAgreement = new TextBox();
            txtAgreement.Multiline = true;
            txtAgreement.ReadOnly = true;
            txtAgreement.ScrollBars = ScrollBars.Vertical;
            txtAgreement.Location = new Point(15, 10);
            txtAgreement.Size = new Size(420, 120);
            chkAgree = new CheckBox();
            chkAgree.Text = "我已阅读并同意以上服务协议";
            chkAgree.Location = new Point(15, 136);
            chkAgree.AutoSize = true;
            // Ticking or unticking the agreement box turns the wizard's Next on or off at once.
            chkAgree.CheckedChanged += delegate { Wizard.EnableNextStep(chkAgree.Checked); };
            Label lblMobile = new Label();
            lblMobile.Text = "手机号码：";
            lblMobile.Location = new Point(15, 170);
            lblMobile.AutoSize = true;
            txtMobileNo = new TextBox();
            txtMobileNo.Location = new Point(100, 167);
            txtMobileNo.Size = new Size(150, 21);
            // Eleven characters is also the length the regex in GetValidData accepts.
            txtMobileNo.MaxLength = 11;
            Label lblCode = new Label();
            lblCode.Text = "验证码：";
            lblCode.Location = new Point(15, 205);
            lblCode.AutoSize = true;
            txtCertCode = new TextBox();
            txtCertCode.Location = new Point(100, 202);
            txtCertCode.Size = new Size(80, 21);
            pbCertPic = new PictureBox();
            pbCertPic.Location = new Point(190, 195);
            pbCertPic.Size = new Size(110, 35);
            pbCertPic.SizeMode = PictureBoxSizeMode.Zoom;
            pbCertPic.Cursor = Cursors.Hand;
            // Clicking the picture fetches a new one, which also clears the typed code.
            pbCertPic.Click += delegate { RequestCertPic(); };
            Controls.AddRange(new Control[] { txtAgreement, chkAgree, lblMobile, txtMobileNo, lblCode, txtCertCode, pbCertPic });
            _tipMessage = "请阅读服务协议，填写手机号码和图中的字符。";
            // Refills the number kept in the wizard data, for example when the page is built
            // again.
            txtMobileNo.Text = Wizard.ProvsionData.MobileNo;

            _agreementHandler = Provisioning_OnAgreementRecived;
            _certPicHandler = Provisioning_OnCertPicRecived;
            _smsHandler = Provisioning_OnSmsCertCodeRequestSended;
            Provisioning.OnAgreementRecived += _agreementHandler;
            Provisioning.OnCertPicRecived += _certPicHandler;
            Provisioning.OnSmsCertCodeRequestSended += _smsHandler;
            // A disposed page stops receiving provisioning results.
            Disposed += delegate { DetachEventHandler(); };
            // The agreement and picture addresses come with the system configuration.
            if (Wizard.ProvsionData.Flag.SysCfgInited)
            {
                // The configuration is already present, so the agreement and the picture are asked
                // for at once.
                LoadAgreementAndPicture(this, null);
            }
            else
            {
                // The handler is subscribed before LoadSysCfg is called, so a configuration that
                // arrives straight away is still caught.
                Wizard.OnSysCfgAvaild += LoadAgreementAndPicture;
                Wizard.LoadSysCfg();
            }
        }

        private void LoadAgreementAndPicture(object sender, SysCfgEventArgs e)
        {
            // The handler unsubscribes itself, so the loading runs only once per page.
            Wizard.OnSysCfgAvaild -= LoadAgreementAndPicture;
            Provisioning.GetAgreement(Wizard.ProvsionData);
            RequestCertPic();
        }

        /// <summary>
        /// This is the first page, so Back is always off.
        /// </summary>
        public override bool CanMovePrivious
        {
            get { return false; }
        }

        public override bool CanMoveNext
        {
            get { return chkAgree.Checked; }
        }

        private void RequestCertPic()
        {
            // A new picture makes the old characters meaningless, so the box is emptied before
            // every request.
            txtCertCode.Text = string.Empty;
            Provisioning.GetCertPic(Wizard.ProvsionData);
        }

        private void Provisioning_OnAgreementRecived(object sender, AgreementEventArgs e)
        {
            // On an error the agreement box keeps the text it had.
            if (string.IsNullOrEmpty(e.ErrorMessage))
            {
                txtAgreement.Text = e.Agreement;
            }
        }

        private void Provisioning_OnCertPicRecived(object sender, CertPicEventArgs e)
        {
            // On an error the old picture stays shown, and the user clicks it to try again.
            if (!string.IsNullOrEmpty(e.ErrorMessage))
            {
                BalloonHelper.ShowBallon(pbCertPic, e.ErrorMessage + "点击图片重试。", "错误", ToolTipIcon.Error, 1500);
                return;
            }
            // The session id and the picture go into the shared wizard data, the object passed to
            // every later Provisioning call.
            Wizard.ProvsionData.PicCertSessionId = e.SessionID;
            Wizard.ProvsionData.ImgCertCode = e.CertPic;
            pbCertPic.Image = e.CertPic;
        }

        /// <summary>
        /// A mobile number is 11 digits starting with 1.
        /// </summary>
        public override bool GetValidData()
        {
            // The number is trimmed first, so " 12345678901 " passes. Numbers such as "1234567890"
            // (ten digits) or "22345678901" (not starting with 1) fail.
            string mobileNo = txtMobileNo.Text.Trim();
            if (!Regex.IsMatch(mobileNo, @"^1\d{10}$"))
            {
                BalloonHelper.ShowInputErrorBallon(txtMobileNo, "请输入正确的11位手机号码。", "错误");
                return false;
            }
            string code = txtCertCode.Text.Trim();
            if (code.Length == 0)
            {
                BalloonHelper.ShowInputErrorBallon(txtCertCode, "请输入图中的字符。", "错误");
                return false;
            }
            // The wizard data is written only when both checks pass.
            Wizard.ProvsionData.MobileNo = mobileNo;
            Wizard.ProvsionData.CertPicCode = code;
            return true;
        }

        public override void MoveToNextStage()
        {
            // All buttons stay off until the SMS request answers.
            Wizard.DisableAllButtons();
            Provisioning.GetSmsCertCode(Wizard.ProvsionData);
        }

        private void Provisioning_OnSmsCertCodeRequestSended(object sender, CertSmsEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.ErrorMessage))
            {
                // On an error the buttons come back and a new picture is requested, so the user
                // must type fresh characters.
                Wizard.SetButtonStatus(this);
                BalloonHelper.ShowBallon(txtCertCode, e.ErrorMessage, "错误", ToolTipIcon.Error, 1500);
                RequestCertPic();
                return;
            }
            // The next stage is set before the move event is fired, so whatever handles the event
            // reads GetSmsPwd.
            _nextStage = ProvsionStage.GetSmsPwd;
            FireMoveNextEvent(this, e);
        }

        public override void DetachEventHandler()
        {
            Provisioning.OnAgreementRecived -= _agreementHandler;
            Provisioning.OnCertPicRecived -= _certPicHandler;
            Provisioning.OnSmsCertCodeRequestSended -= _smsHandler;
        }
    }
}
