/*
 * A wizard step where the user sets a nickname and gender, and which drives the fetch and save of
 * that profile during provisioning. The constructor subscribes to the static Provisioning events
 * and to the current user's PersonalInfo changes; the step then locks its controls while a request
 * is out and unlocks them when the matching event arrives. For a returning user, Init loads the
 * system config; OnSysCfgRecived then fetches the old profile, and OnProfileRetrived unlocks the
 * form. MoveToNextStage validates input, stores it as proposed values and saves, and
 * OnPorfileUpdated advances the wizard on success. Disposal detaches every handler.
 */
using System;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.Options;
using Zenmevio.Client.Pc.Utils;
using Zenmevio.Client.Resource;
using Zenmevio.Common;
using System.Threading;
using DisplayPortrait=Zenmevio.Client.Pc.BizControls.DisplayPortrait;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.Provsion2 {
    public partial class CompactProfile : ProvsionControlBase {
        /// <summary>
        /// The delegates are kept in fields so DetachEventHandler removes the same instances that
        /// were added; a null field means that subscription never happened.
        /// </summary>
        private EventHandler<HttpAppEventArgs> _profileUpdateHanlder;
        private EventHandler<SysCfgEventArgs> _sysCfgAvaildHanlder;
        private EventHandler<ProfileRetrivedEventArgs> _profileRetrivedHandler;
        private EventHandler<PropertiesChangedEventArgs> _personalProfileChangedHanlder;

        /// <summary>
        /// Handlers are attached before Init calls LoadSysCfg, so a config result raised by that
        /// call already finds its handler.
        /// </summary>
        public CompactProfile(ProvisionWizard host) : base(host) {
            InitializeComponent();

            // Index 2 is the third item in the designer list, which ShowInfo and GetValidData map
            // to Gender.Unknow; ShowInfo overwrites it when the gender matches a case.
            comboBoxGender.SelectedIndex = 2;

            LoadResource();

            AttachEventHandler();

            this.Disposed += CompactProfile_Disposed;

            Init();

            linkBindMobilEmail.Init(Wizard.frmWnd);

            // The mailbox binding info is fetched on a pool thread so the constructor does not
            // block the UI thread; nothing here waits for it.
            ThreadPool.QueueUserWorkItem(state => {
                MobileMailCommandHelper.GetMobileMailBoxBindInfo(Wizard.frmWnd.AccountManager.CurrentUser);
            });
        }

        void CompactProfile_Disposed(object sender, EventArgs e) {
            DetachEventHandler();
        }

        /// <summary>
        /// A non-empty _cancelMessage makes the wizard ask before skipping; it is cleared only
        /// after a successful update.
        /// </summary>
        private void Init() {
            _tipMessage = string.Empty;
            ShowInfo();
            _cancelMessage = "您尚未完成个人资料填写，确实要跳过此步骤吗？";
            // Marking a fresh user's profile as retrieved makes TryRetriveProfile go straight to
            // SetProfile, since there is no old profile to fetch.
            if (!Wizard.ProvsionData.IsFreshUser) {
                Wizard.LoadSysCfg();
                DisableAllControls();
            } else {
                Wizard.ProvsionData.Flag.IsOldProfileRetrived = true;
            }


            Wizard.frmWnd.AccountManager.FillUserIdAndPassword(Wizard.ProvsionData.MobileNo, Wizard.ProvsionData.Password, false);
            Wizard.ProvsionData.CurrentUser = Wizard.frmWnd.AccountManager.CurrentUser;
        }
        /// <summary>
        /// The change notification can arrive after the control is gone, so it returns early once
        /// disposed. Property names are matched exactly as written ("Portrait", "nickname",
        /// "gender").
        /// </summary>
        void PersonalInfo_PropertiesChanged(object sender, PropertiesChangedEventArgs e) {
            if (IsDisposed) {
                return;
            }

            UiErrorHelper.HandEventSafely(Wizard.frmWnd, delegate {
                if (e.ContainsProperty("Portrait")) {
                    ControlHelper.FadeinImage(this.xpbProtrait, this.Wizard.ProvsionData.CurrentUser.PersonalInfo.Portrait);
                }

                if (e.ContainsProperty("nickname")) {
                    this.txtNickName.Text = (string) Wizard.ProvsionData.CurrentUser.PersonalInfo.Nickname;
                }
                if (e.ContainsProperty("gender")) {
                    // A gender value outside the three cases leaves the current selection
                    // unchanged.
                    switch (Wizard.ProvsionData.CurrentUser.PersonalInfo.Gender.Value) {
                        case Gender.Male:
                            this.comboBoxGender.SelectedIndex = 0;
                            break;
                        case Gender.FeMale:
                            this.comboBoxGender.SelectedIndex = 1;
                            break;
                        case Gender.Unknow:
                            this.comboBoxGender.SelectedIndex = 2;
                            break;
                    }
                }
            });
        }
        private void LoadResource() {
        }

        /// <summary>
        /// Gender maps to index 0, 1 or 2 in the same order as the combo box items.
        /// </summary>
        private void ShowInfo() {
            this.txtNickName.Text = (string) Wizard.ProvsionData.CurrentUser.PersonalInfo.Nickname;
            switch (Wizard.ProvsionData.CurrentUser.PersonalInfo.Gender.Value) {
                case Gender.Male:
                    this.comboBoxGender.SelectedIndex = 0;
                    break;
                case Gender.FeMale:
                    this.comboBoxGender.SelectedIndex = 1;
                    break;
                case Gender.Unknow:
                    this.comboBoxGender.SelectedIndex = 2;
                    break;
            }
        }

        public override void DetachEventHandler() {
            if (_profileRetrivedHandler != null) {
                Provisioning.OnProfileRetrived -= _profileRetrivedHandler;
            }
            if (_profileUpdateHanlder != null) {
                Provisioning.OnPorfileUpdated -= _profileUpdateHanlder;
            }
            if (_sysCfgAvaildHanlder != null) {
                Provisioning.OnSysCfgRecived -= _sysCfgAvaildHanlder;
            }
            if (_personalProfileChangedHanlder != null) {
                // This goes through the same frmWnd.AccountManager.CurrentUser path used in
                // AttachEventHandler, so it reaches the same PersonalInfo object only if
                // CurrentUser has not been replaced since.
                this.Wizard.frmWnd.AccountManager.CurrentUser.PersonalInfo.PropertiesChanged -= _personalProfileChangedHanlder;
            }
        }
        private void AttachEventHandler() {
            // Setting the flag means a later TryRetriveProfile saves instead of fetching again;
            // the fields are then refilled from the retrieved data.
            _profileRetrivedHandler = delegate(object sender, ProfileRetrivedEventArgs e) {
                Wizard.ProvsionData.Flag.IsOldProfileRetrived = true;
                RestoreAllControlsStatus();
                ShowInfo();
                this.txtNickName.Focus();
            };
            Provisioning.OnProfileRetrived += _profileRetrivedHandler;


            _profileUpdateHanlder = delegate(object sender, HttpAppEventArgs e)
            {
                // A non-empty ErrorMessage is treated as failure: the form is unlocked and the
                // error is shown, so the user can edit and retry.
                if (e.ErrorMessage.Length > 0) {
                    RestoreAllControlsStatus();
                    Wizard.ShowProgress(false);
                    Wizard.MsgBox.ShowError(FindForm(), e.ErrorMessage);
                } else {
                    // On success the persisted entry keyed by the user's Sid string is deleted,
                    // the skip prompt is cleared, and the wizard moves on.
                    Wizard.frmWnd.AccountManager.CurrentUser.PersistentManager.DelById(Wizard.ProvsionData.CurrentUser.Sid.ToString());
                    RestoreAllControlsStatus();
                    Wizard.ShowProgress(false);
                    _cancelMessage = string.Empty;
                    Wizard.EnableNextStep(true);

                    FireMoveNextEvent(this, e);
                }
            };
            Provisioning.OnPorfileUpdated += _profileUpdateHanlder;


            // A valid config copies the server URIs into ProvsionUrl and sets SysCfgRefreshed, so
            // later saves skip reloading the config. The controls are locked again until the
            // retrieve or update event answers TryRetriveProfile. An invalid config only unlocks
            // the form; the next Next click then reloads the config because SysCfgRefreshed is
            // still false.
            _sysCfgAvaildHanlder = delegate(object sender, SysCfgEventArgs e) {
                ServerUriSetting setting = Wizard.Config.SystemSetting.ServerUriSetting;
                if (e.IsValid) {
                    Wizard.ProvsionData.Flag.SysCfgRefreshed = true;
                    Wizard.ProvsionData.ProvsionUrl.UriGetPic = setting.UriGetPicCode;
                    Wizard.ProvsionData.ProvsionUrl.UriGetSms = setting.UriApplySubSvc;
                    Wizard.ProvsionData.ProvsionUrl.UriSubSvc = setting.UriSubSvc;
                    Wizard.ProvsionData.ProvsionUrl.UriSsiLogin = setting.UriSsiAppSignIn;

                    Wizard.ProvsionData.ProvsionUrl.UriSetProfile       = setting.UriInitProfile;
                    Wizard.ProvsionData.ProvsionUrl.UriGetGeneralInfo   = setting.UriGetGeneralInfo;
                    Wizard.ProvsionData.ProvsionUrl.UriGetProfile       = setting.UriGetPersonalInfo; 

                    TryRetriveProfile();
                    DisableAllControls();
                } else {
                    RestoreAllControlsStatus();
                }
            };
            Provisioning.OnSysCfgRecived += _sysCfgAvaildHanlder;

            this._personalProfileChangedHanlder = this.PersonalInfo_PropertiesChanged;
            this.Wizard.frmWnd.AccountManager.CurrentUser.PersonalInfo.PropertiesChanged += this._personalProfileChangedHanlder;
        }

        /// <summary>
        /// Example for a fresh user: Next finds SysCfgRefreshed false and calls LoadSysCfg. A valid
        /// OnSysCfgRecived reaches this method with IsOldProfileRetrived true, so it saves. For a
        /// returning user, the first pass reaches this method from Init's config load with the flag
        /// false, so it fetches instead.
        /// </summary>
        private void TryRetriveProfile() {
            if (Wizard.ProvsionData.Flag.IsOldProfileRetrived) {
                // 已经取回了用户的资料
                Provisioning.SetProfile(Wizard.ProvsionData);
            } else {
                Provisioning.RetriveProfile(Wizard.ProvsionData);
            }
            
        }

        #region ProvsionControlBase members

        public override string CancelConfirmMsg {
            get { return _cancelMessage; }
        }

        /// <summary>
        /// This step never allows going back.
        /// </summary>
        public override bool CanMovePrivious {
            get { return false; }
        }

        public override ProvsionStage NextStage {
            get { return ProvsionStage.SaveProperties; }
        }

        /// <summary>
        /// Values are written as ProposedValue, not Value. If no gender item is selected (index
        /// -1), the gender is left as it was.
        /// </summary>
        public override bool GetValidData() {
            if (CheckData()) {
                switch (this.comboBoxGender.SelectedIndex) {
                    case 0:
                        Wizard.ProvsionData.CurrentUser.PersonalInfo.Gender.ProposedValue = Gender.Male;
                        break;
                    case 1:
                        Wizard.ProvsionData.CurrentUser.PersonalInfo.Gender.ProposedValue = Gender.FeMale;
                        break;
                    case 2:
                        Wizard.ProvsionData.CurrentUser.PersonalInfo.Gender.ProposedValue = Gender.Unknow;
                        break;
                }
                Wizard.ProvsionData.CurrentUser.PersonalInfo.Nickname.ProposedValue = txtNickName.Text;
                return true;
            }
            return false;
        }

        private bool CheckData() {
            // The textbox is trimmed in place, so a nickname of only spaces fails as empty and the
            // saved nickname never has outer whitespace.
            txtNickName.Text = txtNickName.Text.Trim();
            if (string.IsNullOrEmpty(txtNickName.Text)) {
                BalloonHelper.ShowBallon(txtNickName, "请设置您的昵称！", "错误！", 1000);
                return false;
            }
            if (!ContentFilter.Instance.IsValidNickName(txtNickName.Text)) {
                BalloonHelper.ShowBallon(txtNickName, string.Format("昵称不能为{0}！", txtNickName.Text), "错误！", 1000);
                return false;
            }

            return true;
        }

        /// <summary>
        /// DisableAllControls and RestoreAllControlsStatus are used as a pair around each
        /// asynchronous request.
        /// </summary>
        protected override void DisableAllControls() {
            txtNickName.Enabled = false;
            this.comboBoxGender.Enabled = false;
            btnDetailProfile.Enabled = false;
            Wizard.DisableAllButtons();
        }

        protected override void RestoreAllControlsStatus() {
            this.comboBoxGender.Enabled = true;
            txtNickName.Enabled = true;
            btnDetailProfile.Enabled = true;
            // The wizard sets its buttons from this step's overrides, such as CanMovePrivious
            // being false.
            Wizard.SetButtonStatus(this);
        }

        public override void MoveToNextStage() {
            if (GetValidData()) {
                // When the config is missing, the save is left to the OnSysCfgRecived handler,
                // which calls TryRetriveProfile after the config arrives.
                if (!Wizard.ProvsionData.Flag.SysCfgRefreshed) {
                    // 系统配置没有配置好, 重取系统配置
                    Wizard.LoadSysCfg();
                } else {
                    Provisioning.SetProfile(Wizard.ProvsionData);
                }
                // The controls stay locked until OnPorfileUpdated, OnProfileRetrived or a failed
                // OnSysCfgRecived restores them. This keeps a second save from starting while one
                // is in flight.
                DisableAllControls();
            }
        }

        #endregion

        /// <summary>
        /// The current entries are pushed as proposed values without CheckData's trim and filter,
        /// so the detail dialog starts from them. An empty nickname is not pushed, so any earlier
        /// proposed nickname is kept. After the modal dialog closes, ShowInfo refreshes the fields.
        /// </summary>
        private void btnDetailProfile_Click(object sender, EventArgs e) {
            switch (this.comboBoxGender.SelectedIndex) {
                case 0:
                    Wizard.ProvsionData.CurrentUser.PersonalInfo.Gender.ProposedValue = Gender.Male;
                    break;
                case 1:
                    Wizard.ProvsionData.CurrentUser.PersonalInfo.Gender.ProposedValue = Gender.FeMale;
                    break;
                case 2:
                    Wizard.ProvsionData.CurrentUser.PersonalInfo.Gender.ProposedValue = Gender.Unknow;
                    break;
            }
            if (!string.IsNullOrEmpty(txtNickName.Text)) {
                Wizard.ProvsionData.CurrentUser.PersonalInfo.Nickname.ProposedValue = txtNickName.Text;
            }
            InitProfile infoForm = new InitProfile(Wizard.ProvsionData, Wizard.frmWnd);
            ControlHelper.ShowDialogCenterOnParent(infoForm, Wizard);

            ShowInfo();
        }

        /// <summary>
        /// Both the button and the portrait image open the same modal PortraitForm. If the portrait
        /// changes, the image is refreshed by PersonalInfo_PropertiesChanged, not by this method.
        /// </summary>
        private void xBtnProtrait_Click(object sender, EventArgs e) {
            PortraitForm form = new PortraitForm(this.Wizard.frmWnd);
            ControlHelper.ShowDialogCenterOnParent(form, this);
        }

        private void xpbProtrait_Click(object sender, EventArgs e) {
            PortraitForm form = new PortraitForm(this.Wizard.frmWnd);
            ControlHelper.ShowDialogCenterOnParent(form, this);
        }
    }
}
