/*
 * A Windows Forms sign-in panel. The user enters an id and a password, picks a starting presence
 * and the save options, and the panel checks the input and passes it to the UserAccountManager. It
 * also stores or erases the local account record through WelreTia.UserAccounts. After that the
 * panel is driven mostly by events. CurrentUser status changes switch the button between login and
 * cancel, lock or unlock the inputs, and start the AutoReconnect countdown, whose ticks and
 * time-up retry the sign-in while the network is available. The button text doubles as the
 * login-or-cancel state. The causedByUser and suspendIdChanged flags stop code-driven checkbox and
 * id changes from writing to saved accounts or refilling fields. Layout is computed by hand in
 * RearrangeControls on load and on every resize, shrinking three vertical gaps as the height drops
 * below 451.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Resource;
using WelreTia;
using System.Net.NetworkInformation;
using System.Threading;
using Zenmevio.Client.Pc.WndlessControls;
using Zenmevio.Common;
using Zenmevio.Client.Pc.BizControls;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Combines the designer controls built in InitializeComponent with the WndlessXxx controls.
    /// The WndlessXxx controls are not put in Controls; they are registered in _wndlessCtls, which
    /// is constructed with this control as its owner.
    /// </summary>
    internal class EntryPointControl : UserControl
    {
        /// <summary>
        /// Supplies CurrentUser, FrameworkWnd and the login and logout calls. The constructor
        /// subscribes to events on both CurrentUser and FrameworkWnd, so the panel reacts to status
        /// changes it did not start itself.
        /// </summary>
        private UserAccountManager _manager;
        private WndlessControlCollection _wndlessCtls;

        /// <summary>
        /// Filled lazily by DefaultPortrait and reused after that, so TryLoadPortrait can recognise
        /// the fallback image as the same instance.
        /// </summary>
        private Image _defaultPortrait;

        private WndlessLinkLabel llNetSetting;
        private WndlessPictureBox pbPortrait;
        private WndlessPictureBox pnPortrait;
        private WndlessLinkLabel llProvisioning;
        private WndlessLinkLabel llForgetPass;
        private WndlessLinkLabel llEraseInfo;
        private WndlessLabel lblStep;
        private WndlessLinkLabel llReconnectAtOnce;

        public EntryPointControl(UserAccountManager manager)
        {
            // The manager must be stored before the event subscriptions below, because every
            // handler reaches CurrentUser or FrameworkWnd through it.
            _manager = manager;

            _manager.CurrentUser.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);

            _manager.CurrentUser.LoginStepChanged += new EventHandler(CurrentUser_LoginStepChanged);

            _manager.CurrentUser.AutoLoginFailed += new EventHandler<ZenmevioErrorEventArgs>(CurrentUser_AutoLoginFailed);

            _manager.FrameworkWnd.MainWindowLoaded += new EventHandler(FrameworkWnd_Loaded); 

            _manager.FrameworkWnd.ImportEmoticonPackForceLogin += new EventHandler(FrameworkWnd_ImportEmoticonPackForceLogin);
	      _manager.FrameworkWnd.MainWindow.Activated += new EventHandler(MainWindow_Activated);
            _manager.FrameworkWnd.SuspendRestored += new EventHandler(FrameworkWnd_SuspendRestored);
            _manager.FrameworkWnd.BeginSuspend += new EventHandler(FrameworkWnd_BeginSuspend);

            // User painting plus double buffering lets OnPaint draw the dotted separator without
            // the background being painted separately first.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            this.DoubleBuffered = true;

            // Creates every designer control. Everything below that touches cmbId, tbPassword, the
            // checkboxes or InitStatusMenu depends on this call having run first.
            InitializeComponent();

            cmbId.EmptyTextTip = "请输入手机号或飞信号...";

            tbPassword.EmptyTextTip = StringTable.Password.EmptyPasswordTipText;
            tbPassword.ModifyPasswordTip = StringTable.Password.ModifyPasswordTipOfPasswordEdit;

            InitializeWndlessComponent();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(EntryPointControl));

            pictureBoxBg.Dock = DockStyle.Top;
            pictureBoxBg.Height = 100;
            pictureBoxBg.BackgroundImage = Zenmevio.Client.Pc.Properties.Resources.BannerBG;
            pictureBoxBg.BackgroundImageLayout = ImageLayout.Tile;
            pictureBoxBg.Image = Zenmevio.Client.Pc.Properties.Resources.Banner;
            pictureBoxBg.SizeMode = PictureBoxSizeMode.CenterImage;

            // The password box is given the hashing delegate of the current user.
            // FillUserIdAndPassword calls the same HashPasswordV4 directly with an empty first
            // argument.
            tbPassword.DoEncrypt = _manager.CurrentUser.HashPasswordV4;
            CalcSizeParameters();
            this.SizeChanged += new EventHandler(EntryPointControl_SizeChanged);
            // The digit-only filter and the designer MaxLength of 11 together limit the id box to
            // at most eleven digits. CheckInput still validates the value, because text can also
            // be set from code.
            ControlHelper.SetAcceptDigitOnly((Control)cmbId, true);
            cmbId.KeyDown += ControlHelper.ctrlAcceptDigitOnly_KeyDown;
            DoLocalize();

            // Setting these checkboxes raises their CheckedChanged handlers while causedByUser is
            // true. For example, cbAutoLogin becoming checked calls SetAccountAutoLogin for the
            // current cmbId text and saves to local storage.
            ResetCheckBox();

            // Must run after InitializeComponent, because it adds the manager's presence items to
            // InitStatusMenu and wires their Click handlers.
            InitStatusMenuItems();
        }
        /// <summary>
        /// Horizontal inset of the dotted line drawn in OnPaint, applied at both ends.
        /// </summary>
        private const int PaddingX = 5;

        /// <summary>
        /// Used by RearrangeControls to place the portrait and checkboxes relative to the centred
        /// banner column, and as the right margin that decides whether llEraseInfo fits.
        /// </summary>
        private const int MarginX = 24;

        private const int MarginY = 50;

        /// <summary>
        /// Shared by OnPaint and RearrangeControls. The dotted line is drawn at this y, and
        /// RearrangeControls adds it below the portrait frame when placing the step label and the
        /// login button.
        /// </summary>
        private const int SpacingLogin = 36;
        private const int PaddingY = 3;
        private const int WidthMaxId = 160;

        private const int WidthMinId = 80;

        private const int _switchHeight1 = 26;//图像 下头像，上ID之间的距离最大为26

        private const int _switchHeight2 = 19;//图像，登录区域 ，上ID之间的距离最大为19
        private const int _switchHeight3 = 6; //保存用户信息
        private const int _switchHeight4 = 12;//忘记密码 登录 最大为12
        private const int _InitHeight = 451;//不挤 使用正常值时最佳高度
        private int _lastHeight = 0;

        #region auto-reconnect

        /// <summary>
        /// Backing field for autoReconnect. Code that must not create a timer as a side effect
        /// reads this field directly and checks it for null.
        /// </summary>
        private AutoReconnect _autoReconnect;
        /// <summary>
        /// Creates the AutoReconnect on first use with int.MaxValue and subscribes AR_OnTick and
        /// AR_TimeUp once. After DisposeAutoReconnect nulls the field, the next access builds a
        /// fresh instance with fresh subscriptions.
        /// </summary>
        private AutoReconnect autoReconnect
        {
            get
            {
                if (_autoReconnect == null)
                {
                    _autoReconnect = new AutoReconnect(int.MaxValue);
                    _autoReconnect.OnTick += new EventHandler<TickEventArgs>(AR_OnTick);
                    _autoReconnect.TimeUp += new EventHandler(AR_TimeUp);
                }
                return _autoReconnect;
            }
        }

        /// <summary>
        /// 解决休眠后自动登录的时候 图片加载错误
        /// </summary>
        public PictureBox ProcessBarBox
        {
            get
            {
                return this.pbProgress;
            }
        }

        /// <summary>
        /// Holds the password read just before the forced logout in the Online case of
        /// FrameworkWnd_ImportEmoticonPackForceLogin. UserStatusChangedOnlineOfflineSwitch restores
        /// it once the user reaches Offline.
        /// </summary>
        private string switchPassword;
        /// <summary>
        /// Counts how many forced re-logins are pending. Only the call that raises it from 0 to 1
        /// subscribes the switch handler, so repeated requests do not stack subscriptions.
        /// </summary>
        private int statusChangedEventCount;

        /// <summary>
        /// Brings the user to a fresh sign-in, whatever the current state. When the connection is
        /// lost, it signs in at once if the network is up, or waits otherwise. From Inited,
        /// LostEnded or Offline it runs an automatic DoLogin. From Online it logs out and signs
        /// back in after the Offline transition. In WaitForLosting, PreSubscribe and any other
        /// status it does nothing.
        /// </summary>
        private void FrameworkWnd_ImportEmoticonPackForceLogin(object sender, EventArgs e)
        {
            try
            {
                switch (_manager.CurrentUser.Status)
                {
                    case UserAccountStatus.Lost:
                        // Same steps as AR_TimeUp: stop the countdown and sign in with the chosen
                        // presence, or hide the reconnect link and wait when no network interface
                        // is up.
                        if (NetworkInterface.GetIsNetworkAvailable())
                        {
                            UpdateStepLabelText(StringTable.User.StepSigning);
                            autoReconnect.StopTimer();
                            _manager.CurrentUser.AsyncLogin(_initPresence, true);
                        }
                        else
                        {
                            llReconnectAtOnce.Visible = false;
                            UpdateStepLabelText(StringTable.User.WaitForNetworkRecover);
                            autoReconnect.StopTimer();
                        }
                        break;

                    case UserAccountStatus.Inited://首次进入
                    case UserAccountStatus.LostEnded:
                    case UserAccountStatus.Offline:
                        DoLogin(true);
                        break;
                    case UserAccountStatus.Online:
                        // Interlocked.Increment returns the new value. The first request moves the
                        // count from 0 to 1 and subscribes; a second request made before Offline
                        // arrives gets 2 and skips the subscription.
                        if (Interlocked.Increment(ref statusChangedEventCount) == 1)
                        {
                            _manager.CurrentUser.StatusChanged += UserStatusChangedOnlineOfflineSwitch;
                        }
                        
                        // Read before LogoutForcibly, so the Offline handler can write it back to
                        // CurrentUser.Password before signing in again.
                        switchPassword = _manager.CurrentUser.Password;
                        _manager.LogoutForcibly();
                        break;
                    
                    case UserAccountStatus.WaitForLosting:
                        //do nothing.
                        break;

                    case UserAccountStatus.PreSubscribe:
                        //do nothing.
                        break;
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Acts only when the new status is Offline and ignores every other transition. It detaches
        /// itself first, so a later Offline does not trigger another sign-in.
        /// </summary>
        void UserStatusChangedOnlineOfflineSwitch(object sender, UserSatusChangedEventArgs e)
        {
            if (e.NewStatus == UserAccountStatus.Offline)
            {
                // Detaches once per pending request until the count drops to 0. With a count of 2,
                // the second removal finds no subscription and does nothing, because removing an
                // absent delegate is a no-op in C#.
                do
                {
                    _manager.CurrentUser.StatusChanged -= UserStatusChangedOnlineOfflineSwitch;
                } while (Interlocked.Decrement(ref statusChangedEventCount) > 0);

                // Sets the count back to 0 explicitly, so the next forced re-login starts from a
                // clean count.
                statusChangedEventCount = 0;
                
                _manager.CurrentUser.Password = switchPassword;
                // Signs in with the plain Online presence and false as the second argument. The
                // Lost paths instead use _initPresence and true.
                _manager.CurrentUser.AsyncLogin(MainPresence.Online, false);
            }
        }

        /// <summary>
        /// On suspend, stops a running countdown, but only when the connection is Lost and
        /// auto-login is off. It passes true to StopTimer and touches the field only if a timer
        /// exists. It then shows the network-settings link in every case. Exceptions are swallowed.
        /// </summary>
        private void FrameworkWnd_BeginSuspend(object sender, EventArgs e)
        {
            try
            {
                if (_manager.CurrentUser.Status == UserAccountStatus.Lost && !AutoLogin)
                {
                    ClientLogger.WriteBizOperation("开始休眠，清除倒计时！");
                    if (_autoReconnect != null)
                    {
                        _autoReconnect.StopTimer(true);
                    }
                }

                // ShowNetworkSetting(true) also hides the reconnect link, whatever the network
                // state.
                ShowNetworkSetting(true);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// On resume it runs TryAutoLogin, which starts a sign-in only if auto-login is checked and
        /// both the id and password are filled.
        /// </summary>
        private void FrameworkWnd_SuspendRestored(object sender, EventArgs e)
        {
            try
            {
                ClientLogger.WriteBizOperation("休眠恢复！");
                TryAutoLogin();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Before the presence menu opens, sets the radio mark on the item whose CustomPresence
        /// matches _initPresence and clears the others. Items that are not menu_radioitem, or whose
        /// Tag is not a CustomPresence, are left untouched.
        /// </summary>
        private void InitStatusMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            foreach (ToolStripItem item in InitStatusMenu.Items)
            {
                menu_radioitem mi = item as menu_radioitem;
                if (mi != null)
                {
                    CustomPresence cp = mi.Tag as CustomPresence;
                    if (cp != null)
                    {
                        if (cp.BasicPresence == _initPresence)
                        {
                            mi.Radioed = true;
                        }
                        else
                        {
                            mi.Radioed = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts the countdown only while the button shows the cancel text, which the status
        /// handler sets during PreLogining, WaitForLosting and Lost.
        /// </summary>
        void CurrentUser_AutoLoginFailed(object sender, ZenmevioErrorEventArgs e)
        {
            if (btnLogin.Text == StringTable.EP_BtnCancel)
            {
                StartReconnect();
            }
        }


        private void llReconnectAtOnce_Click(object sender, EventArgs e)
        {
            // Skips the rest of the countdown. What happens next is driven by the events that
            // AutoReconnect raises back into AR_OnTick and AR_TimeUp.
            this.autoReconnect.ConnectNow();
        }

        /// <summary>
        /// Every step message resets the label colour before setting the text, so an earlier colour
        /// change does not carry over to the next message.
        /// </summary>
        private void UpdateStepLabelText(string newLabelText)
        {
            this.lblStep.ForeColor = Color.FromArgb(15, 119, 230);
            this.lblStep.Text = newLabelText;
        }
        
        /// <summary>
        /// Runs on every countdown tick, and directly from the Lost case with null arguments. It
        /// forces the status to Lost. With a network, it shows the reconnect link and, when tick
        /// data is present, formats the remaining count into the step text. Without a network, it
        /// shows the wait message and stops the timer. Exceptions are logged.
        /// </summary>
        private void AR_OnTick(object sender, TickEventArgs e)
        {
            try
            {
                _manager.CurrentUser.Status = UserAccountStatus.Lost;
                bool networkAvailable = NetworkInterface.GetIsNetworkAvailable();
                if (networkAvailable)
                {
                    llReconnectAtOnce.Visible = true;
                    // The null check serves the status handler's direct call, which only refreshes
                    // the link visibility and leaves the step text as it was.
                    if (e != null)
                    {
                        UpdateStepLabelText(string.Format(StringTable.User.StepNextReconnect, e.CurrentTick));
                    }
                }
                else
                {
                    llReconnectAtOnce.Visible = false;
                    UpdateStepLabelText(StringTable.User.WaitForNetworkRecover);
                    autoReconnect.StopTimer();
                }
            }
            catch (Exception exp)
            {
                ClientLogger.WriteException(exp);
            }
        }

        /// <summary>
        /// When the countdown runs out, it acts only if the user is still Lost. A sign-in that has
        /// already moved the status on is left alone.
        /// </summary>
        private void AR_TimeUp(object sender, EventArgs e)
        {
            try
            {
                if (_manager.CurrentUser.Status == UserAccountStatus.Lost)
                {
                    if (NetworkInterface.GetIsNetworkAvailable())
                    {
                        UpdateStepLabelText(StringTable.User.StepSigning);
                        autoReconnect.StopTimer();
                        _manager.CurrentUser.AsyncLogin(_initPresence, true);
                    }
                    else
                    {
                        llReconnectAtOnce.Visible = false;
                        UpdateStepLabelText(StringTable.User.WaitForNetworkRecover);
                        autoReconnect.StopTimer();
                    }
                }
            }
            catch (Exception exp)
            {
                ClientLogger.WriteException(exp);
            }

        }

        /// <summary>
        /// Starts the countdown only when NextInterval is positive. The status is set to Lost
        /// first, so AR_TimeUp's Lost check holds when the timer fires.
        /// </summary>
        private void StartReconnect()
        {
            if (this.autoReconnect.NextInterval > 0)
            {
                ClientLogger.WriteGeneral("开始自动重连！");
                _manager.CurrentUser.Status = UserAccountStatus.Lost;
                this.autoReconnect.StartTimer();
            }
        }
        #endregion

        /// <summary>
        /// Adds each presence item from the manager to the drop-down. Each item's click updates
        /// both the displayed text and _initPresence, which must stay in step because DoLogin and
        /// AR_TimeUp sign in with _initPresence.
        /// </summary>
        private void InitStatusMenuItems()
        {
            ToolStripItem[] items = _manager.GetBasicPresenceMenuItems();
            for (int i = 0; i < items.Length; i++)
            {
                this.InitStatusMenu.Items.Add(items[i]);
                items[i].Click += (object sender, EventArgs e) =>
                    {
                        ToolStripItem tsi = sender as ToolStripItem;
                        if (tsi != null)
                        {
                            CustomPresence cp = tsi.Tag as CustomPresence;
                            if (cp != null)
                            {
                                InitStatus.OnlineStatusText = MainPresenceHelper.MainPresence2Str(cp.BasicPresence);
                                _initPresence = cp.BasicPresence;
                            }
                        }                
                    };
            }
        }

        /// <summary>
        /// When the main window loads, the saved accounts must be loaded first. That fills the id,
        /// password and auto-login checkbox that TryAutoLogin then reads.
        /// </summary>
        void FrameworkWnd_Loaded(object sender, EventArgs e)
        {
            try
            {
                LoadUserAccounts();
                TryAutoLogin();
            }
            catch (Exception exp)
            {
                UiErrorHelper.HandExceptionSafely(_manager.FrameworkWnd, exp);
            }

        }
        /// <summary>
        /// Puts focus in the id box whenever the main window is activated while this panel is
        /// visible. Exceptions are swallowed.
        /// </summary>
        void MainWindow_Activated(object sender, EventArgs e)
        {
            try
            {
                if (this.Visible)
                {
                    this.cmbId.Focus();
                }
            }
            catch { }
        }

        /// <summary>
        /// Creates the WndlessXxx controls, sets their text and click handlers, and registers them.
        /// llReconnectAtOnce starts hidden. pnPortrait auto-sizes to its background image, and
        /// RearrangeControls uses its width difference from pbPortrait to centre the two.
        /// </summary>
        private void InitializeWndlessComponent()
        {
            this.llNetSetting = new WndlessLinkLabel();
            this.pbPortrait = new WndlessPictureBox();
            this.pnPortrait = new WndlessPictureBox();
            this.llProvisioning = new WndlessLinkLabel();
            this.llForgetPass = new WndlessLinkLabel();
            this.llEraseInfo = new WndlessLinkLabel();
            this.llReconnectAtOnce = new WndlessLinkLabel();
            this.lblStep = new WndlessLabel();
           
            this.lblStep.AutoSize = true;
            this.lblStep.ForeColor = Color.Blue;
            this.lblStep.Text = string.Empty;

            this.llNetSetting.Text = StringTable.User.EP_LabelNetSetting;
            this.llNetSetting.Click += new EventHandler(llNetSetting_LinkClicked);
            this.llReconnectAtOnce.Text = StringTable.User.EP_LabelConnectNow;
            this.llReconnectAtOnce.Click += new EventHandler(llReconnectAtOnce_Click);
            this.llReconnectAtOnce.Visible = false;

            this.pbPortrait.Image = ZenmevioPortrait.GetDefaultPortrait(64, 64);
            this.pbPortrait.BorderStyle = BorderStyle.None;
            this.pbPortrait.Margin = new Padding(2);
            this.pbPortrait.SizeMode = PictureBoxSizeMode.Normal;
            this.pnPortrait.Image = Zenmevio.Client.Pc.Properties.Resources.portraitBackground;
            this.pnPortrait.BorderStyle = BorderStyle.None;
            this.pnPortrait.SizeMode = PictureBoxSizeMode.AutoSize;

            this.llProvisioning.Text = StringTable.User.EP_LabelProvioning;
            this.llProvisioning.Click += new EventHandler(llProvisioning_Click);
            this.llForgetPass.Text = StringTable.User.EP_LabelForgetPass;
            this.llForgetPass.Click += new EventHandler(llForgetPass_LinkClicked);

            this.llEraseInfo.Text = StringTable.User.EP_LabelEraseInfo;
            this.llEraseInfo.Click += new EventHandler(llEraseInfo_LinkClicked);


            // The collection is given this control as owner. Only controls added to it take part
            // in the panel.
            this._wndlessCtls = new WndlessControlCollection(this);
            this._wndlessCtls.Add(lblStep);
            this._wndlessCtls.Add(llNetSetting);
            this._wndlessCtls.Add(pbPortrait);
            this._wndlessCtls.Add(pnPortrait);
            this._wndlessCtls.Add(llProvisioning);
            this._wndlessCtls.Add(llForgetPass);
            this._wndlessCtls.Add(llEraseInfo);
            this._wndlessCtls.Add(llReconnectAtOnce);
        }


        /// <summary>
        /// 当前允许的登录ID
        /// </summary>
        public string CurrentId
        {
            get { return cmbId.Text; }
            set { if (value != string.Empty) cmbId.Text = value; }
        }

        /// <summary>
        /// The variable is true when any condition fails. DoLogin(true) runs only when auto-login
        /// is checked and both the id and the password are non-empty. For example, with the box
        /// checked, an id filled and the password empty, nothing happens.
        /// </summary>
        private void TryAutoLogin()
        {
            bool auto = !(cbAutoLogin.Checked
                && cmbId.Text.Length > 0
                && tbPassword.Text.Length > 0);

            if (!auto)
            {
                DoLogin(true);
            }
        }

        /// <summary>
        /// 找回密码或取零钱包功能调用的方法
        /// </summary>
        internal void FillUserIdAndPassword(string id, string pass)
        {
            cmbId.Text = id;
            tbPassword.Text = _manager.CurrentUser.HashPasswordV4(string.Empty, Encoding.UTF8.GetBytes(pass));
            // Removes the id mapping kept by UserAccounts for this id, after the fields are
            // filled.
            WelreTia.UserAccounts.EraseMappingElement(id);
        }

        /// <summary>
        /// Rebuilds the id list from UserAccounts in sorted order. It falls back to LatestId only
        /// when the box is empty, then fills the related fields. Any exception is logged and leaves
        /// the list as far as it got.
        /// </summary>
        internal void LoadUserAccounts()
        {
            cmbId.Items.Clear();
            try
            {
                string[] ids = WelreTia.UserAccounts.EnumAccounts();
                SortIds(ids);
                this.cmbId.Items.AddRange(ids);
                if (string.Empty == this.cmbId.Text)
                {
                    this.cmbId.Text = WelreTia.UserAccounts.LatestId;
                }

                // Called explicitly because, when the text was already set, no TextChanged fires
                // to run it.
                TryFillRelatedInfo();
            }
            catch (Exception exp)
            {
                ClientLogger.WriteGeneral(exp.ToString());
            }
        }

        /// <summary>
        /// Returns the index of the first existing item that CompareIds orders after the id, or -1
        /// to mean append. This keeps the list in the same order that SortIds produced.
        /// </summary>
        private int FindInsertIndexOfId(string id)
        {
            for (int i = 0; i < cmbId.Items.Count; i++)
            {
                string existId = (string)this.cmbId.Items[i];
                if (CompareIds(existId, id) > 0)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// In-place exchange sort using CompareIds. After outer pass i, ids[i] holds the smallest
        /// of the remaining entries. An empty or single-entry array is left unchanged.
        /// </summary>
        private static void SortIds(string[] ids)
        {
            int count = ids.Length;
            for (int i = 0; i < count - 1; i++)
            {
                for (int j = i + 1; j < count; j++)
                {
                    if (CompareIds(ids[i], ids[j]) > 0)
                    {
                        string t = ids[i];
                        ids[i] = ids[j];
                        ids[j] = t;
                    }
                }
            }
        }

        /// <summary>
        /// Sorts 11-character ids ahead of shorter ones; other pairs fall back to string.Compare.
        /// For example, ("12345", "13800000000") returns 1 and the reversed pair returns -1.
        /// Shorter ids compare as text, so "123" comes before "23".
        /// </summary>
        private static int CompareIds(string id1, string id2)
        {
            if (id1.Length < 11)
            {
                if (id2.Length == 11)
                {
                    return 1;
                }
            }
            else if (id2.Length < 11)
            {
                return -1;
            }
            return string.Compare(id1, id2);
        }
        /// <summary>
        /// The login button text doubles as state. DoLoginOrCancel and CurrentUser_AutoLoginFailed
        /// compare it with EP_BtnLogin and EP_BtnCancel.
        /// </summary>
        private void DoLocalize()
        {
            this.btnLogin.Text = StringTable.EP_BtnLogin;
        }

        private void ResetCheckBox()
        {
            this.rbPrivate.Checked = true;
            this.cbSaveAccount.Checked = true;
            this.cbSavePassword.Checked = true;
            this.cbAutoLogin.Checked = true;
        }

        /// <summary>
        /// Removes every balloon held by BalloonHelper, not only those shown by this panel. It runs
        /// on every key press and in TryFillRelatedInfo.
        /// </summary>
        private void HideErrorTip()
        {
            Zenmevio.Client.Pc.Utils.BalloonHelper.RemoveAll();
        }

        /// <summary>
        /// Selects the text of a text box or combo box so the user can retype it, moves focus
        /// there, and shows an error balloon anchored to that control.
        /// </summary>
        private void ShowErrorTip(string text, Control ctrl)
        {
            if (ctrl is TextBoxBase)
            {
                ((TextBoxBase)ctrl).SelectAll();
            }
            else if (ctrl is ComboBox)
            {
                ((ComboBox)ctrl).SelectAll();
            }

            ctrl.Focus();
            Zenmevio.Client.Pc.Utils.BalloonHelper.ShowBallon(
                ctrl,
                text,
                StringTable.User.MsgErrorTitle,
                ToolTipIcon.Error,
                new System.Drawing.Point(10, 5),
                2000
            );

        }

        /// <summary>
        /// 返回false表示界面有错误
        /// </summary>
        /// <returns>为true表示初步检查登录参数无误</returns>
        internal bool CheckInput(out long id, out string password, out PasswordTypeEnum passwordtype)
        {
            
            bool errIdFormat;
            bool errId,
                errSid,
                errSelmelinMobileNo,
                errPassword;

            id = 0;
            password = string.Empty;
            passwordtype = PasswordTypeEnum.Plain;

            if (cmbId.Text.Length <= 0)
            {
                this.ShowErrorTip(StringTable.User.MsgEmptyId, cmbId);
                return false;
            }

            char c1 = cmbId.Text[0];
            // The first-character test rejects a leading zero or a sign before TryParse runs. For
            // example, "0138" and "+138" fail, while "138" parses.
            errIdFormat = (c1 < '1' || c1 > '9' || !long.TryParse(this.cmbId.Text, out id));

            // Despite the err prefix, errSid and errSelmelinMobileNo are true when the id matches
            // that form. The id is rejected only when it matches neither.
            errSid = Zenmevio.Utils.ZenmevioHelper.IsSid(id);

            errSelmelinMobileNo = Zenmevio.Utils.ZenmevioHelper.IsSelmelinMobileNo(id);

            // A well-formed number is still rejected unless ZenmevioHelper classifies it as one of
            // the two accepted id forms.
            errId = errIdFormat || (id <= 0) || (!errSid && !errSelmelinMobileNo);

            if (errId)
            {
                this.ShowErrorTip(StringTable.User.MsgInvalidId, cmbId);
                return false;
            }

            // Also stores the saved record in currentAd. DoLogin's Invalid-presence branch reads
            // that field again and clears it.
            currentAd = WelreTia.UserAccounts.GetAccount(id.ToString());
           
            // If the id has no mapped internal id, the password is marked PlainNotPreserved;
            // otherwise it is Plain. A V3 password, filled in by TryFillRelatedInfo, overrides
            // both.
            tbPassword.UserID = WelreTia.UserAccounts.GetMappedInternalID(id.ToString());
            passwordtype = string.IsNullOrEmpty(tbPassword.UserID) ? PasswordTypeEnum.PlainNotPreserved : PasswordTypeEnum.Plain;
            password = tbPassword.Text;
            if (tbPassword.IsPasswordV3)
            {
                passwordtype = PasswordTypeEnum.PasswordV3;
            }

            errPassword = (password.Length <= 0);

            if (errPassword)
            {
                this.ShowErrorTip(StringTable.User.MsgInvalidPassword, tbPassword);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Entry point for a manual sign-in; it passes false for auto.
        /// </summary>
        internal bool DoLogin()
        {
            return this.DoLogin(false);
        }

        /// <summary>
        /// Validates the input, clears notifications, and optionally checks the password against
        /// the local record. It then calls LoginAs and updates the saved account according to the
        /// options. It returns true once LoginAs has been called, and false when validation, the
        /// local check or any step throws. An exception is shown and logged.
        /// </summary>
        private bool DoLogin(bool auto)
        {
            try
            {
                long id;
                string password;
                PasswordTypeEnum pType;

                if (!this.CheckInput(out id, out password, out pType))
                {
                    return false;
                }

                // TempText is read before anything else changes the box, and is passed to LoginAs
                // next to the checked password.
                string tempPassword = tbPassword.TempText;

                Zenmevio.Client.Pc.BizControls.NotifyWindows.NotifyWindowManager.Clear();
                this.btnLogin.Focus();

                if (!auto)
                {
                    // Only a manual sign-in clears the selection in the id box.
                    this.cmbId.Select(0, 0);
                }

                // With presence Invalid, the id must have a saved record whose password equals the
                // entered one. If there is no record or the password differs, a warning appears
                // and false is returned. Any exception also returns false. The finally block
                // always clears currentAd.
                if (_initPresence == MainPresence.Invalid)
                {
                    try
                    {
                        this.currentAd = WelreTia.UserAccounts.GetAccount(id.ToString());
                        if (currentAd == null)
                        {
                            this._manager.FrameworkWnd.UnifiedMessageBox.ShowWarning(StringTable.User.MsgConnectSeverValidate);
                            return false;
                        }

                        if (!string.Equals(password, this.currentAd.Password))
                        {
                            this._manager.FrameworkWnd.UnifiedMessageBox.ShowWarning(StringTable.User.MsgConnectSeverValidate);
                            return false;
                        }
                    }
                    catch
                    {
                        return false;
                    }
                    finally
                    {
                        this.currentAd = null;
                    }
                };
                //此处进行登录操作
                Zenmevio.Client.Base.ConnectionFactory.Reset();

                _manager.LoginAs(id, password, tempPassword, pType, _initPresence, auto);

                string idText = this.cmbId.Text;
                // The account is kept only in private mode with save-account checked. The password
                // is additionally kept only when save-password is checked.
                bool save = this.rbPrivate.Checked && this.cbSaveAccount.Checked;
                _manager.CurrentUser.Configuration.UserSetting.SaveMyInfo = save;
                _manager.CurrentUser.Configuration.UserSetting.SaveMyPassword = save && this.cbSavePassword.Checked;

                if (save)
                {
                    // The saved password is taken from CurrentUser, not from the text box. It is
                    // kept only when CurrentUser.PasswordType is Plain; any other type stores an
                    // empty string.
                    string pswd = (this.cbSavePassword.Checked && _manager.CurrentUser.PasswordType == PasswordTypeEnum.Plain)
                                  ? _manager.CurrentUser.Password
                                  : string.Empty;
                    WelreTia.UserAccounts.AccountData ad = new WelreTia.UserAccounts.AccountData(idText,
                                                     pswd,
                                                     cbAutoLogin.Checked,
                                                     _initPresence
                                                     );
                    
                    WelreTia.UserAccounts.LastestAccount = ad;
                    // A newly saved id is inserted at its sorted position, so the list keeps the
                    // SortIds order.
                    if (!cmbId.Items.Contains(idText))
                    {
                        int insertIndex = FindInsertIndexOfId(idText);
                        if (insertIndex < 0)
                        {
                            cmbId.Items.Add(idText);
                        }
                        else
                        {
                            cmbId.Items.Insert(insertIndex, idText);
                        }
                    }
                    
                }
                else
                {
                    // When not saving, the latest account, this id's record and LatestId are
                    // cleared, and the change is written to local storage.
                    WelreTia.UserAccounts.LastestAccount = null;
                    WelreTia.UserAccounts.EraseAccountElement(idText);
                    WelreTia.UserAccounts.LatestId = string.Empty;
                    WelreTia.UserAccounts.SaveToLocal();

                    // suspendIdChanged stops a TextChanged raised by removing the item from
                    // refilling the fields. If the box ends up empty, the id is written back.
                    this.suspendIdChanged = true;
                    this.cmbId.Items.Remove(idText);
                    if (this.cmbId.Text.Length <= 0)
                    {
                        this.cmbId.Text = idText;
                    }
                    this.suspendIdChanged = false;
                }
                return true;
            }
            catch (Exception exp)
            {
                this._manager.FrameworkWnd.UnifiedMessageBox.ShowException(exp);
                ClientLogger.WriteException(exp);
                return false;
            }
        }

        /// <summary>
        /// The step-label update has its own try block, so a failure there cannot stop the cancel.
        /// It then discards the reconnect timer, cancels the login asynchronously and unlocks the
        /// id box. A failure shows the exception.
        /// </summary>
        internal void CancelLogin()
        {
            try
            {
                UpdateStepLabelText("取消中...");
            }
            catch { }
            try
            {
                DisposeAutoReconnect();
                _manager.CurrentUser.AsyncCancelLogin();
                this.suspendIdChanged = false;

                this.cmbId.Enabled = true;
                this.cmbId.Focus();
            }
            catch (Exception exp)
            {
                this._manager.FrameworkWnd.UnifiedMessageBox.ShowException(exp);
                return;
            }
        }

        /// <summary>
        /// Detaches with new delegate instances. This works because delegate removal matches by
        /// target and method. The field is then nulled, so the next autoReconnect access builds a
        /// new timer.
        /// </summary>
        private void DisposeAutoReconnect()
        {
            if (_autoReconnect != null)
            {
                _autoReconnect.OnTick -= new EventHandler<TickEventArgs>(AR_OnTick);
                _autoReconnect.TimeUp -= new EventHandler(AR_TimeUp);
                _autoReconnect.Dispose();
                _autoReconnect = null;
            }
        }

        /// <summary>
        /// Acts only while the panel is visible. Exceptions are logged, not shown.
        /// </summary>
        private void btnLogin_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.Visible)
                {
                    DoLoginOrCancel();
                }
            }
            catch (Exception exp)
            {
                ClientLogger.WriteGeneral(exp.ToString());
            }
        }


        /// <summary>
        /// Set by DoLogin around removing an unsaved id from the list. It is cleared in CancelLogin
        /// and at the end of every status change.
        /// </summary>
        private bool suspendIdChanged;
        /// <summary>
        /// The presence used for the next sign-in. The value Invalid makes DoLogin require a
        /// matching local record before signing in.
        /// </summary>
        private MainPresence _initPresence = MainPresence.Online;
        /// <summary>
        /// The saved record found during input checks. DoLogin's Invalid branch overwrites it and
        /// always sets it back to null.
        /// </summary>
        private WelreTia.UserAccounts.AccountData currentAd = null;
        public string InitStatusText
        {
            get
            {
                return this.InitStatus.OnlineStatusText;
            }
        }
        /// <summary>
        /// Each change to the id refills the password, options and portrait from any saved record.
        /// It then reapplies the current enabled state, so the save options follow the
        /// private/public choice.
        /// </summary>
        private void cmbId_TextChanged(object sender, EventArgs e)
        {
            if (suspendIdChanged)
            {
                return;
            }
            try
            {
                TryFillRelatedInfo();
                this.EnableControls(this.cmbId.Enabled);

            }
            catch
            {

            }
        }

        /// <summary>
        /// Reapplies the enabled state of all controls, using the id box's current enabled state.
        /// </summary>
        private void tbPassword_TextChanged(object sender, EventArgs e)
        {
            try
            {
                this.EnableControls(this.cmbId.Enabled);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Shows the manager's current step text in the step label.
        /// </summary>
        private void CurrentUser_LoginStepChanged(object sender, EventArgs e)
        {
            try
            {
                UpdateStepLabelText(_manager.CurrentUser.LoginStep);
            }
            catch
            {
            }
    
        }

        /// <summary>
        /// Maps each new user status to the panel's state: the button text, which inputs are
        /// enabled, which of the network link or reconnect link shows, and the countdown.
        /// Exceptions go to UiErrorHelper.
        /// </summary>
        void CurrentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            try
            {
                Zenmevio.Client.Utils.ClientLogger.WriteGeneral(string.Format("EntryPointControl User Status:{0} -->{1}", e.OldStatus, e.NewStatus));
                switch (e.NewStatus)
                {
                    // Sign-in starting: the button becomes Cancel, inputs are locked and the
                    // network-settings link is shown.
                    case UserAccountStatus.PreLogining:
                        this.btnLogin.Text = StringTable.EP_BtnCancel;
                        EnableControls(false);
                        this.ShowNetworkSetting(true); 
                        break;
                    // The connection is about to drop: the network link is hidden in favour of the
                    // reconnect link, and the countdown starts if NextInterval allows it.
                    case UserAccountStatus.WaitForLosting:
                        this.btnLogin.Text = StringTable.EP_BtnCancel;
                        EnableControls(false);
                        this.ShowNetworkSetting(false); 
                        StartReconnect();
                        break;
                    case UserAccountStatus.LostEnded:
                        this.btnLogin.Text = StringTable.EP_BtnLogin;
                        EnableControls(true);
                        this.ShowNetworkSetting(true);
                        break;
                    // The direct AR_OnTick call with null arguments refreshes the reconnect link
                    // and the network check without showing a countdown number.
                    case UserAccountStatus.Lost:
                        EnableControls(false);
                        this.ShowNetworkSetting(false); 
                        this.btnLogin.Text = StringTable.EP_BtnCancel;
                        AR_OnTick(this, null);
                        break;
                    // A failed sign-in unlocks the inputs and throws away the reconnect timer.
                    // Which fields are cleared depends on the save options. The button text is not
                    // changed here.
                    case UserAccountStatus.Failed:
                        EnableControls(true);
                        DisposeAutoReconnect();
                        // For example, in public mode or with save-account unchecked, both the id
                        // and the password are cleared. With save-password unchecked, only the
                        // password is cleared. Otherwise the password is refilled from CurrentUser
                        // and auto-login from the latest account.
                        if (this.rbPublic.Checked || !this.cbSaveAccount.Checked)
                        {
                            this.cmbId.Text = string.Empty;
                            this.tbPassword.Text = string.Empty;
                        }
                        else if (!this.cbSavePassword.Checked)
                        {
                            this.tbPassword.Text = string.Empty;
                        }
                        else
                        {
                            this.tbPassword.Text = _manager.CurrentUser.Password;
                            this.cbAutoLogin.Checked = WelreTia.UserAccounts.LatestAccountAutoLogin;
                        }
                        this.ShowNetworkSetting(true); 
                        break;
                    // Same clearing rules as Failed, but auto-login is left as it is.
                    case UserAccountStatus.Online:
                        EnableControls(true);

                        if (this.rbPublic.Checked || !this.cbSaveAccount.Checked)
                        {
                            this.cmbId.Text = string.Empty;
                            this.tbPassword.Text = string.Empty;
                        }
                        else if (!this.cbSavePassword.Checked)
                        {
                            this.tbPassword.Text = string.Empty;
                        }
                        else
                        {
                            // As after a failure: the box takes the password the sign-in saved,
                            // which SwitchPwdCache may have replaced, so 脱机 matches it later.
                            this.tbPassword.Text = _manager.CurrentUser.Password;
                        }
                        break;
                    // After a successful login the inputs stay locked, the portrait for the id is
                    // loaded and the step text is cleared. When the info is not being saved, the
                    // starting presence goes back to Online for the next sign-in.
                    case UserAccountStatus.LoggedIn://显示新图片
                        EnableControls(false);
                        TryLoadPortrait(this.cmbId.Text);
                        this.ShowNetworkSetting(true); 
                        UpdateStepLabelText(string.Empty);
                        if (!_manager.CurrentUser.Configuration.UserSetting.SaveMyInfo)
                        {
                            InitStatus.OnlineStatusText = MainPresenceHelper.MainPresence2Str(Zenmevio.Common.MainPresence.Online);
                            _initPresence = Zenmevio.Common.MainPresence.Online;
                        }
                        break;
                    // Any other status puts the panel back to idle: Login text, empty step label,
                    // inputs unlocked.
                    default:
                        this.btnLogin.Text = StringTable.EP_BtnLogin;
                        UpdateStepLabelText(string.Empty);
                        EnableControls(true);
                        this.ShowNetworkSetting(true); 
                        break;

                }
                // Cleared after every status change, so an interrupted DoLogin cannot leave id
                // changes suppressed.
                this.suspendIdChanged = false;
            }
            catch (Exception exp)
            {
                UiErrorHelper.HandExceptionSafely(_manager.FrameworkWnd, exp);
            }

        }

        /// <summary>
        /// The two links are placed at the same spot by RearrangeControls, so at most one is shown.
        /// The reconnect link also needs a network interface to be up.
        /// </summary>
        private void ShowNetworkSetting(bool show)
        {
            this.llNetSetting.Visible = show;
            this.llReconnectAtOnce.Visible =(!show)&& NetworkInterface.GetIsNetworkAvailable();
        }

        /// <summary>
        /// Unchecking save-account also unchecks auto-login and save-password. causedByUser is
        /// false during this, so their handlers do not write to UserAccounts.
        /// </summary>
        private void cbSaveAccount_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!this.cbSaveAccount.Checked)
                {
                    this.causedByUser = false;
                    this.cbAutoLogin.Checked = false;
                    this.cbSavePassword.Checked = false;
                    this.causedByUser = true;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// True when a checkbox change comes from the user. Code that sets checkboxes itself lowers
        /// it around the change, so the handlers skip erasing or persisting account data.
        /// </summary>
        private bool causedByUser = true;

        /// <summary>
        /// Checking save-password forces save-account on. Unchecking it turns auto-login off,
        /// re-enables the password box and, only for a user action, erases the stored password for
        /// the current id and saves.
        /// </summary>
        private void cbSavePassword_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.cbSavePassword.Checked)
                {
                    this.cbSaveAccount.Checked = true;
                }
                else
                {
                    this.cbAutoLogin.Checked = false;
                    this.tbPassword.Enabled = true;
                    if (this.causedByUser)
                    {
                        WelreTia.UserAccounts.EraseAccountPassword(this.cmbId.Text);
                        WelreTia.UserAccounts.SaveToLocal();
                    }
                }
            }
            catch (Exception exp)
            {
                UiErrorHelper.HandExceptionSafely(_manager.FrameworkWnd, exp);
            }
        }

        /// <summary>
        /// Checking auto-login forces both save options on, since it needs the stored password.
        /// Only a user action writes the auto-login flag for the current id and saves it to local
        /// storage.
        /// </summary>
        private void cbAutoLogin_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (cbAutoLogin.Checked)
                {
                    this.cbSaveAccount.Checked = true;
                    this.cbSavePassword.Checked = true;
                }

                if (this.causedByUser)
                {
                    WelreTia.UserAccounts.SetAccountAutoLogin(this.cmbId.Text, cbAutoLogin.Checked);
                    WelreTia.UserAccounts.SaveToLocal();
                }
            }
            catch (Exception exp)
            {
                UiErrorHelper.HandExceptionSafely(_manager.FrameworkWnd, exp);
            }
        }

        /// <summary>
        /// Reapplies the enabled state, which disables the save options in public mode. It silently
        /// clears the save flags, and swaps an Invalid presence for Online, since the Invalid path
        /// in DoLogin needs a saved local record.
        /// </summary>
        private void rbPublic_CheckedChanged(object sender, EventArgs e)
        {
            this.EnableControls(cmbId.Enabled);
            if (this.rbPublic.Checked)
            {

                this.causedByUser = false;
                this.cbSaveAccount.Checked = false;
                this.cbSavePassword.Checked = false;
                this.causedByUser = true;

                if (_initPresence == MainPresence.Invalid)
                {
                    InitStatus.OnlineStatusText = MainPresenceHelper.MainPresence2Str(MainPresence.Online);
                    _initPresence = MainPresence.Online;
                }
            }
        }

        /// <summary>
        /// Calls the manager's Register. Exceptions go to UiErrorHelper.
        /// </summary>
        private void llProvisioning_Click(object sender, EventArgs e)
        {
            try
            {
                _manager.Register();
            }
            catch (Exception exp)
            {
                UiErrorHelper.HandExceptionSafely(_manager.FrameworkWnd, exp);
            }
        }

        /// <summary>
        /// Asks for confirmation with EraseAccountForm, then removes the id from the list and
        /// clears both fields. It resolves the id used for local data, deletes what the form
        /// selected, erases and saves the account record, and resets the portrait and fields. An
        /// empty id or a non-OK result returns with nothing changed.
        /// </summary>
        private void llEraseInfo_LinkClicked(object sender, EventArgs e)
        {
            try
            {
                string id = this.cmbId.Text;
               
                string iid = "";
                if (id.Length <= 0)//如果为空直接返回
                {
                    return;
                }
                EraseAccountForm f = new EraseAccountForm(id);
                System.Windows.Forms.DialogResult res = ControlHelper.ShowDialogCenterOnParent(f, this.ParentForm);
                if (res != DialogResult.OK)//chandle the case of closing from the titlebar control.
                {
                    return;
                }
                this.cmbId.Items.Remove(id);
                this.cmbId.Text = string.Empty;
                this.tbPassword.Text = string.Empty;

                // In the limited mode the mapped sid is used, but only for ids of at least 11
                // characters and only when it is positive. Otherwise the mapped internal id is
                // used. An empty result skips every local-data deletion below.
                if (FuncLimitedSetting.Server0630Limited)
                {
                    if (id.Length >= 11)
                    {
                        long uid = UserAccounts.GetMappedSid(id);
                        if (uid > 0)
                        {
                            iid = uid.ToString();
                        }
                    }
                }
                else
                {
                    iid = UserAccounts.GetMappedInternalID(id);
                }

                if (!string.IsNullOrEmpty(iid))
                {
                    // "All materials" deletes everything stored under the id. The detailed option
                    // deletes only the categories whose checkboxes are ticked.
                    if (f.RbAllMaterials.Checked)
                    {
                        _manager.FrameworkWnd.PersistentManager.DelById(iid);
                    }
                    else if (f.RbDetailOption.Checked)
                    {
                        if (f.CkChatHistory.Checked)
                        {
                            _manager.FrameworkWnd.PersistentManager.DelChatHistoryById(iid);
                        }
                        if (f.CkContactInfo.Checked)
                        {
                            _manager.FrameworkWnd.PersistentManager.DelContactsInfoById(iid);
                        }


                        if (f.CkCaches.Checked)
                        {
                            _manager.FrameworkWnd.PersistentManager.DelUserInfoById(iid);
                            _manager.FrameworkWnd.PersistentManager.DelPortraitsById(iid);
                            _manager.FrameworkWnd.PersistentManager.DelPluginsCfgById(iid);
                            _manager.FrameworkWnd.PersistentManager.DelPortraitsById(iid);
                        }
                    }
                }



                // The record is saved to local storage only when EraseAccountElement reports that
                // it removed something.
                if (UserAccounts.EraseAccountElement(id))
                {
                    UserAccounts.SaveToLocal();
                }
                TryLoadPortrait(string.Empty);
                TryFillRelatedInfo();
                this.cmbId.Focus();
            }
            catch (Exception exp)
            {
                UiErrorHelper.HandExceptionSafely(_manager.FrameworkWnd, exp);
            }
        }

        /// <summary>
        /// The password-recovery URL from the server settings is parsed and then opened. The log
        /// line and parsing run before the try, so only a failure while opening the URL reaches
        /// UiErrorHelper.
        /// </summary>
        private void llForgetPass_LinkClicked(object sender, EventArgs e)
        {
            string url = _manager.CurrentUser.Configuration.SystemSetting.ServerUriSetting.UrlGetPwdBeforLogin;
            ClientLogger.WriteGeneral("使用的找回密码的 URL是：" + _manager.CurrentUser.Configuration.SystemSetting.ServerUriSetting.UrlGetPwdBeforLogin);
            url = Zenmevio.Client.Utils.ShellHelper.ParseUrl(url, null);
            try
            {
                ConversationManagerImp.ExecuteFile(this, url);
            }
            catch (Exception exp)
            {
                UiErrorHelper.HandExceptionSafely(_manager.FrameworkWnd, exp);
            }
        }

        /// <summary>
        /// Opens the options window at the page named "SsNet". Exceptions go to UiErrorHelper.
        /// </summary>
        private void llNetSetting_LinkClicked(object sender, EventArgs e)
        {
            try
            {
                _manager.FrameworkWnd.ShowOptions("SsNet");
            }
            catch (Exception exp)
            {
                UiErrorHelper.HandExceptionSafely(_manager.FrameworkWnd, exp);
            }
        }

        /// <summary>
        /// Handles keys for this panel and its direct children, only while visible. Any key hides
        /// the balloons; Enter logs in or cancels, depending on the button; Escape cancels.
        /// </summary>
        private void InnerOnKeyPress(KeyPressEventArgs e)
        {
            try
            {
                if (this.Visible)
                {
                    this.HideErrorTip();

                    switch (e.KeyChar)
                    {
                        case '\r':
                            this.DoLoginOrCancel();
                            break;

                        case '\u001b':
                            this.CancelLogin();
                            break;
                    }
                }
            }
            catch { }
        }

        private void Child_KeyPress(object sender, KeyPressEventArgs e)
        {
            this.InnerOnKeyPress(e);
        }

        /// <summary>
        /// Every control added to Controls forwards its key presses here, so Enter and Escape work
        /// from the id and password boxes. The WndlessXxx controls are not in Controls and so do
        /// not forward.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            e.Control.KeyPress += Child_KeyPress;
            base.OnControlAdded(e);
        }

        /// <summary>
        /// Detaches the forwarder so a removed child stops reaching this panel.
        /// </summary>
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            e.Control.KeyPress -= Child_KeyPress;
            base.OnControlRemoved(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            this.InnerOnKeyPress(e);
            base.OnKeyPress(e);
        }

        /// <summary>
        /// The progress image shows only while inputs are disabled. The save options and the erase
        /// link additionally need private mode. For example, EnableControls(true) in public mode
        /// enables the id and password but disables the save options and the help menu.
        /// FrameworkWnd must be a MainForm for the help-menu line.
        /// </summary>
        private void EnableControls(bool enabled)
        {
            this.pbProgress.Visible = !enabled;
            this.cmbId.Enabled = enabled;
            this.tbPassword.Enabled = enabled;
            this.llForgetPass.Enabled = enabled;
            this.llNetSetting.Enabled = enabled;
            this.llProvisioning.Enabled = enabled;

            this.rbPrivate.Enabled = enabled;
            this.rbPublic.Enabled = enabled;

            enabled = enabled && this.rbPrivate.Checked;

            this.cbSaveAccount.Enabled = enabled;
            this.llEraseInfo.Enabled = enabled;
            this.cbSavePassword.Enabled = enabled;
            this.cbAutoLogin.Enabled = enabled;
            // The presence selector follows the password box, and its text is greyed to match.
            this.InitStatus.Enabled = this.tbPassword.Enabled;
            if (!this.InitStatus.Enabled)
            {
                this.InitStatus.OnlineStatusTextForeColor = SystemColors.GrayText;
            }
            else
            {
                this.InitStatus.OnlineStatusTextForeColor = SystemColors.ControlText;
            }
            this.InitStatus.Invalidate();
            var form = (_manager.FrameworkWnd as MainForm);
            form.HelpMenu.Enabled = enabled;
        }

        /// <summary>
        /// An id is complete at exactly 11 characters, the same length that CompareIds and cmbId's
        /// MaxLength use.
        /// </summary>
        private static bool IsIdCompleted(string id)
        {
            return (id.Length == 11);
        }


        /// <summary>
        /// Fills the form from the saved record for the current id. With a record: private mode,
        /// save-account on, the password or V3 password, the save and auto flags, and the presence.
        /// Without one, the password is cleared in some cases and all three options are checked.
        /// causedByUser stays false throughout and is restored in finally, even after an exception.
        /// </summary>
        private void TryFillRelatedInfo()
        {
            try
            {
                causedByUser = false;
                this.SuspendLayout();
                this.HideErrorTip();

                string id = this.cmbId.Text;

                WelreTia.UserAccounts.AccountData ad = WelreTia.UserAccounts.GetAccount(id);

                bool enabled = (null != ad);
                // SaveMyInfo reflects only whether a record exists for the id being typed. DoLogin
                // sets it again from the checkboxes.
                _manager.CurrentUser.Configuration.UserSetting.SaveMyInfo = enabled;

                TryLoadPortrait(enabled ? ad.Id : null);

                if (enabled)
                {
                    string passwordv3 = WelreTia.UserAccounts.GetPasswordV3(ad.Id);

                    rbPrivate.Checked = true;
                    this.cbSaveAccount.Checked = true;

                    // A stored plain password is preferred. Failing that, a V3 password is filled
                    // and flagged, so CheckInput reports PasswordV3.
                    if (string.IsNullOrEmpty(ad.Password))
                    {
                        if (!string.IsNullOrEmpty(passwordv3))
                        {
                            tbPassword.Text = passwordv3;
                            tbPassword.IsPasswordV3 = true;
                        }
                        else
                        {
                            tbPassword.Text = string.Empty;
                        }
                    }
                    else
                    {
                        this.tbPassword.Text = ad.Password;
                    }
                   
                    // Save-password is ticked if either kind of password exists. Auto-login also
                    // needs the record's AutoLogin flag.
                    var isok = !string.IsNullOrEmpty(ad.Password) || !string.IsNullOrEmpty(passwordv3);
                    cbSavePassword.Checked = isok;
                    this.cbAutoLogin.Checked = isok && ad.AutoLogin;

                    try
                    {
                        // Enum.Parse accepts either a member name or a numeric string. If parsing
                        // fails, the previous _initPresence is kept and the error is logged.
                        _initPresence = (MainPresence)Enum.Parse(typeof(MainPresence), ad.PresenceValue.ToString());
                    }
                    catch (Exception exp)
                    {
                        ClientLogger.WriteException("设置_initPresence 执行出错", exp);
                    }

                    
                    
                }
                else //选择了一个还没有保存过的ID
                {
                    if (id.Length <= 0)
                    {
                        this.tbPassword.Text = string.Empty;
                    }
                    else if (IsIdCompleted(id) || this.tbPassword.AutoInputed)
                    {
                        this.tbPassword.Text = string.Empty;
                    }
                }
                if (!enabled)
                {
                    rbPrivate.Checked = true;
                    this.cbSavePassword.Checked = true;
                    this.cbAutoLogin.Checked = true;
                }
                // The displayed presence is always refreshed from _initPresence, whichever branch
                // ran.
                InitStatus.OnlineStatusText = MainPresenceHelper.MainPresence2Str(_initPresence);

            }
            catch (Exception exp)
            {
                ClientLogger.WriteException("TryFillRelatedInfo 方法执行出错", exp);
            }
            finally
            {
                this.ResumeLayout(false);
                causedByUser = true;
            }


        }
        /// <summary>
        /// Built once at 64×64 and cached, so every fallback returns the same Image instance.
        /// </summary>
        public Image DefaultPortrait
        {
            get
            {
                if (_defaultPortrait == null)
                {
                    _defaultPortrait = ZenmevioPortrait.GetDefaultPortrait(64, 64);
                }
                return _defaultPortrait;
            }
        }
        /// <summary>
        /// When the mode is not limited, it first loads local data under the mapped internal id. It
        /// then finds a sid: numbers of 11 or more digits are mapped, smaller ones are used as they
        /// are. If the sid is positive, it loads the portrait by sid URI. Otherwise, or on failure,
        /// it uses the default. Errors while loading are swallowed.
        /// </summary>
        private void TryLoadPortrait(string id)
        {
            Image portrait = null;

            if (!string.IsNullOrEmpty(id))
            {
                string iid;
                if (!FuncLimitedSetting.Server0630Limited)
                {
                    iid = UserAccounts.GetMappedInternalID(id);
                    if (!string.IsNullOrEmpty(iid))
                    {
                        try
                        {
                            if (_manager.CurrentUser != null)
                            {
                                _manager.FrameworkWnd.PersistentManager.LoadById(iid);
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                long sid = -1;
                // For example, "13800000000" is at least 10000000000, so the mapped sid is used,
                // while "123456" is used directly. Non-numeric text makes TryParse set 0, and no
                // portrait is loaded.
                if (long.TryParse(id, out sid))
                {
                    if (sid >= 10000000000)
                    {
                        sid = UserAccounts.GetMappedSid((sid).ToString());
                    }
                }
                if (sid > 0)
                {
                    int L;
                    // The sid is narrowed to int for the URI.
                    IicUri uri = IicUri.CreateSidUri((int)sid);
                    try
                    {
                        if (_manager.CurrentUser != null)
                        {
                            if (FuncLimitedSetting.Server0630Limited)
                            {
                                _manager.FrameworkWnd.PersistentManager.LoadById(sid.ToString());
                            }
                            portrait = _manager.FrameworkWnd.PersistentManager.LoadPortrait(uri, out L);
                        }
                    }
                    catch
                    {
                    }

                }
            }
            if (portrait == null)
            {
                portrait = DefaultPortrait;
            }
            // Skips the fade when the image is the one already shown. The cached default compares
            // equal to itself, so repeated fallbacks do nothing.
            if (object.Equals(_curPortrait, portrait))
            {
                return;
            }
            _curPortrait = portrait;
            ControlHelper.FadeinImage(this.pbPortrait, Zenmevio.Utils.ImageHelper.TryGetThumbnailImage(portrait, 64, 64));
        }

        /// <summary>
        /// The login button text decides the action. After a cancel, the network-settings link is
        /// shown again.
        /// </summary>
        private void DoLoginOrCancel()
        {
            if (this.btnLogin.Text == StringTable.EP_BtnLogin)
            {
                this.DoLogin();
            }
            else
            {
                CancelLogin();
                this.ShowNetworkSetting(true);
            }
        }

        private Image _curPortrait;

        private void CalcSizeParameters()
        {
        }

        private int WidthMaxProvisioning
        {
            get
            {
                return Math.Max(llProvisioning.Width, llForgetPass.Width);
            }
        }
        private void EntryPointControl_SizeChanged(object sender, EventArgs e)
        {
            this.RearrangeControls();
        }

        /// <summary>
        /// The layout column is 260 wide and centred in the control. _BannerSpaceFix is added below
        /// the 100-pixel banner before the portrait.
        /// </summary>
        Size _Banner = new System.Drawing.Size(260, 100);
        int _BannerSpaceFix = 30;

        private void EntryPointControl_Load(object sender, EventArgs e)
        {
            this.RearrangeControls();
        }

        /// <summary>
        /// Places every control by hand inside the centred column. It first works out how much to
        /// shrink three vertical gaps when the control is shorter than _InitHeight. It then places
        /// the portrait, the id and password boxes, the links, the button, the step label and
        /// progress, and finally stacks the option checkboxes upward from the bottom edge.
        /// Exceptions are swallowed, and the suspended layout is always resumed.
        /// </summary>
        private void RearrangeControls()
        {
            this.SuspendLayout();

            Rectangle border = new Rectangle((this.Width - _Banner.Width) / 2, 0, _Banner.Width, this.Height);

            //根据初始登陆界面高度动态调整参数--强制折叠
            int switchHeight1 = _switchHeight1;//图像 下头像，上ID之间的距离最大为26
            int switchHeight2 = _switchHeight2;//图像，登录区域 ，上ID之间的距离最大为19
            int switchHeight3 = _switchHeight3;//保存用户信息 距离设置6
            // A shortfall up to 26 goes entirely into the first gap. For example, at height 440,
            // switchHeight1 is 11 and the other two are 0. At 420 the shortfall is 31: the first
            // gap stays 26, the second gets 5 and the third 0. At 400 (51) the third gets 6. At
            // 451 or more all three are 0.
            if (this.Height < _InitHeight)//需要挤缩
            {
                if (_InitHeight - this.Height > _switchHeight1)//只调整第一部分
                {
                    if (_InitHeight - this.Height - _switchHeight1 > _switchHeight2)//再调整第二部分
                    {
                        if (_InitHeight - this.Height - _switchHeight1 - _switchHeight2 <= _switchHeight3)
                        {
                            switchHeight3 = _InitHeight - this.Height - _switchHeight1 - _switchHeight2;//调整第三部分 只调整第三部分
                        }
                    }
                    else
                    {
                        switchHeight2 = _InitHeight - this.Height - _switchHeight1;//调整第一和第二部分 第三部分不调整
                        switchHeight3 = 0;
                    }

                }
                else
                {
                    switchHeight1 = _InitHeight - this.Height;//只调整第一部分，第二，第三部分不用调整
                    switchHeight2 = 0;
                    switchHeight3 = 0;
                }
            }
            else
            {
                switchHeight1 = 0;
                switchHeight2 = 0;
                switchHeight3 = 0;
            }

            //根据新版本最低高度设置动态  保存用户信息中 ，密码 登录区域关联显示 设置
            bool isVisibleAll = true;
            // Reads llNetSetting.Bottom as placed by the previous layout pass, because the link is
            // only moved further down.
            if (this.Height - 90 <= this.llNetSetting.Bottom + 9)
            {
                isVisibleAll = false;
            }

            _lastHeight = this.Height;

            try
            {
                // For example, at height 440 the portrait's top sits at 100 + 30 − 11 = 119.
                Rectangle rectPortrait = new Rectangle(new Point(border.X + MarginX - 1, _Banner.Height + _BannerSpaceFix - switchHeight1), new System.Drawing.Size(64, 64));

                pbPortrait.SetBounds(rectPortrait.X, rectPortrait.Y, rectPortrait.Width, rectPortrait.Height, System.Windows.Forms.BoundsSpecified.Location);
                // Centres the frame image horizontally over the portrait and raises it 5 pixels.
                this.pnPortrait.Location = new Point(rectPortrait.X - (pnPortrait.Width - pbPortrait.Width) / 2, rectPortrait.Y - 5);
                this.pbPortrait.SetBounds(rectPortrait.X, rectPortrait.Y, rectPortrait.Width, rectPortrait.Height, System.Windows.Forms.BoundsSpecified.Location);

                int widthMax = 130;

                int marginX = 8;

                // The id and password boxes share an x, 8 pixels to the right of the frame image,
                // and a fixed width of 130.
                int id_Tb_X = this.pnPortrait.Width + this.pnPortrait.Location.X + marginX;
                int paddingY = 3;
                this.cmbId.SetBounds(id_Tb_X, this.pnPortrait.Location.Y + paddingY, widthMax, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
                if (id_Tb_X != this.cmbId.Left)//位置有变化时再设置
                {
                    win32api_wrapper.MoveWindow(this.cmbId.Handle, id_Tb_X, this.pnPortrait.Location.Y + paddingY - 6, widthMax, this.cmbId.Height, true);//属性设置错误时 调用win32api 重新计算坐标
                }

                this.tbPassword.SetBounds(id_Tb_X, this.cmbId.Bottom + 10, widthMax, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
                this.InitStatus.SetBounds(pbPortrait.Right - this.InitStatus.Width - 2, pbPortrait.Bottom + paddingY - 4, 0, 0, BoundsSpecified.Location);

                int provX = 15;
                int gapX = 15;
                llProvisioning.SetBounds(id_Tb_X, this.tbPassword.Bottom + provX, 0, 0, BoundsSpecified.Location);
                llForgetPass.SetBounds(id_Tb_X + llProvisioning.Width + gapX, this.tbPassword.Bottom + provX, 0, 0, BoundsSpecified.Location);

                // Step label, progress image and login button sit below the frame image. Their
                // distance shrinks by switchHeight2. The button is pushed down a further
                // password-box height plus 6.
                int btnLoginY = pnPortrait.Bottom + SpacingLogin - switchHeight2;
                int btnLoginX = border.X + (border.Width - btnLogin.Width) / 2;
                this.lblStep.SetBounds(btnLoginX, btnLoginY - pbProgress.Height - paddingY , 0, 0, BoundsSpecified.Location);
                btnLoginY += tbPassword.Height + paddingY+3;
                this.btnLogin.SetBounds(btnLoginX + 1, btnLoginY, 0, 0, BoundsSpecified.Location);
                this.pbProgress.Location = new Point((this.Width - this.pbProgress.Width) / 2 + paddingY, btnLoginY - this.pbProgress.Height - paddingY);

                btnLoginY = this.btnLogin.Bottom + paddingY + paddingY - switchHeight3;
               
                // Centres the network link under the button. The reconnect link is placed at the
                // same spot, one pixel to the left.
                btnLoginX += (btnLogin.Width - llNetSetting.Width) / 2;
                this.llNetSetting.SetBounds(btnLoginX + 1, btnLoginY, 0, 0, BoundsSpecified.Location);
                this.llReconnectAtOnce.SetBounds(btnLoginX, btnLoginY, 0, 0, BoundsSpecified.Location);

                // When the control is too short, the private/public choice and the save options
                // are hidden. Otherwise they are shown, but llEraseInfo only if its right edge
                // from the previous pass fits inside the margin.
                if (!isVisibleAll)
                {
                    this.rbPublic.Visible = false;
                    this.rbPrivate.Visible = false;
                    this.cbAutoLogin.Visible = false;
                    this.cbSavePassword.Visible = false;
                    this.llEraseInfo.Visible = false;
                }
                else
                {
                    this.rbPublic.Visible = true;
                    this.rbPrivate.Visible = true;
                    this.cbAutoLogin.Visible = true;
                    this.cbSavePassword.Visible = true;
                    this.llEraseInfo.Visible = true;
                    this.llEraseInfo.Visible = this.llEraseInfo.Right < this.Width - MarginX;
                }

                // The checkboxes are stacked upward from the bottom. cbSaveAccount is lowest, then
                // auto-login, then save-password, then the two radio buttons shifted left by
                // MarginX. The erase link goes to the right of the private radio button.
                int x = rectPortrait.Left + MarginX;
                int y = border.Height - this.cbAutoLogin.Height;
                this.cbSaveAccount.SetBounds(x, y, 0, 0, BoundsSpecified.Location);
                y -= this.cbSavePassword.Height + paddingY;
                cbAutoLogin.Location = new Point(x, y);
                this.cbAutoLogin.SetBounds(x, y, 0, 0, BoundsSpecified.Location);
                y -= this.cbSaveAccount.Height + paddingY;
                this.cbSavePassword.Location = new Point(x, y);
                this.cbSavePassword.SetBounds(x, y, 0, 0, BoundsSpecified.Location);

                x -= MarginX;
                y -= this.rbPrivate.Height + paddingY;
                this.rbPrivate.SetBounds(x, y, 0, 0, BoundsSpecified.Location);
                y -= this.rbPublic.Height + paddingY;
                this.rbPublic.SetBounds(x, y, 0, 0, BoundsSpecified.Location);
                this.llEraseInfo.SetBounds(rbPrivate.Right + 20, rbPrivate.Top + 3, 0, 0, BoundsSpecified.Location);
            }
            catch
            {
            }
            finally
            {
                this.ResumeLayout(false);
            }
        }

        /// <summary>
        /// Setting this raises cbAutoLogin_CheckedChanged. When causedByUser is true, that handler
        /// persists the flag for the current id.
        /// </summary>
        public bool AutoLogin
        {
            get { return cbAutoLogin.Checked; }
            set { cbAutoLogin.Checked = value; }
        }
        /// <summary>
        /// Draws a grey dotted line across the full width, inset by PaddingX at each end, at the y
        /// given by SpacingLogin.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            using (Pen ppen = new Pen(System.Drawing.Color.Gray))
            {
                ppen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                e.Graphics.DrawLine(ppen, new Point(PaddingX, SpacingLogin), new Point(this.Width - PaddingX, SpacingLogin));
            }
        }

        /// <summary>
        /// Silently forces save-account on, then tells the manager whether the offline-login menu
        /// item should show, based on private mode.
        /// </summary>
        private void rbPrivate_CheckedChanged(object sender, EventArgs e)
        {
            this.causedByUser = false;
            this.cbSaveAccount.Checked = true;
            this.causedByUser = true;
            _manager.MIOfflineLoginVisible(this.rbPrivate.Checked);
        }

        /// <summary>
        /// Makes Enter on the given form press the login button.
        /// </summary>
        public void SetAcceptButton(Form m)
        {
            m.AcceptButton = this.btnLogin;
        }

        /// <summary>
        /// Besides the designer components, it also releases the reconnect timer, if one was
        /// created.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            DisposeAutoReconnect();
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        private Zenmevio.Client.Pc.Controls.XButton btnLogin;
        /// <summary>
        /// The designer MaxLength of 11 matches the 11-character rule in CompareIds and
        /// IsIdCompleted.
        /// </summary>
        private Zenmevio.Client.Pc.Controls.SIDComboBox cmbId;
        private System.Windows.Forms.CheckBox cbAutoLogin;
        private System.Windows.Forms.CheckBox cbSavePassword;
        /// <summary>
        /// Hidden by the designer. RearrangeControls never changes its Visible, so it is only ever
        /// checked or unchecked from code.
        /// </summary>
        private System.Windows.Forms.CheckBox cbSaveAccount;
        private Zenmevio.Client.Pc.Controls.XPasswordEdit tbPassword;
        private System.Windows.Forms.RadioButton rbPrivate;
        private System.Windows.Forms.RadioButton rbPublic;
        private Zenmevio.Client.Pc.BizControls.BDisplayNameAndOnlineStatus InitStatus;
        private Zenmevio.Client.Pc.BizControls.menu_widget InitStatusMenu;
        private System.Windows.Forms.PictureBox pbProgress;
        private System.Windows.Forms.PictureBox pictureBoxBg;

        /// <summary>
        /// Designer positions and sizes here are only starting values. RearrangeControls replaces
        /// the locations on Load and on every SizeChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntryPointControl));
            this.cbAutoLogin = new System.Windows.Forms.CheckBox();
            this.cbSavePassword = new System.Windows.Forms.CheckBox();
            this.cbSaveAccount = new System.Windows.Forms.CheckBox();
            this.rbPrivate = new System.Windows.Forms.RadioButton();
            this.rbPublic = new System.Windows.Forms.RadioButton();
            this.InitStatusMenu = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
            this.cmbId = new Zenmevio.Client.Pc.Controls.SIDComboBox();
            this.tbPassword = new Zenmevio.Client.Pc.Controls.XPasswordEdit();
            this.InitStatus = new Zenmevio.Client.Pc.BizControls.BDisplayNameAndOnlineStatus();
            this.pbProgress = new System.Windows.Forms.PictureBox();
            this.btnLogin = new Zenmevio.Client.Pc.Controls.XButton();
            this.pictureBoxBg = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbProgress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBg)).BeginInit();
            this.SuspendLayout();
            // 
            // cbAutoLogin
            // 
            this.cbAutoLogin.AutoSize = true;
            this.cbAutoLogin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbAutoLogin.Location = new System.Drawing.Point(13, 307);
            this.cbAutoLogin.Name = "cbAutoLogin";
            this.cbAutoLogin.Size = new System.Drawing.Size(69, 16);
            this.cbAutoLogin.TabIndex = 7;
            this.cbAutoLogin.Text = "自动登录";
            this.cbAutoLogin.UseVisualStyleBackColor = true;
            this.cbAutoLogin.CheckedChanged += new System.EventHandler(this.cbAutoLogin_CheckedChanged);
            // 
            // cbSavePassword
            // 
            this.cbSavePassword.AutoSize = true;
            this.cbSavePassword.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbSavePassword.Location = new System.Drawing.Point(13, 286);
            this.cbSavePassword.Name = "cbSavePassword";
            this.cbSavePassword.Size = new System.Drawing.Size(93, 16);
            this.cbSavePassword.TabIndex = 6;
            this.cbSavePassword.Text = "记住我的密码";
            this.cbSavePassword.UseVisualStyleBackColor = true;
            this.cbSavePassword.CheckedChanged += new System.EventHandler(this.cbSavePassword_CheckedChanged);
            // 
            // cbSaveAccount
            // 
            this.cbSaveAccount.AutoSize = true;
            this.cbSaveAccount.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbSaveAccount.Location = new System.Drawing.Point(13, 265);
            this.cbSaveAccount.Name = "cbSaveAccount";
            this.cbSaveAccount.Size = new System.Drawing.Size(93, 16);
            this.cbSaveAccount.TabIndex = 5;
            this.cbSaveAccount.Text = "保存我的信息";
            this.cbSaveAccount.UseVisualStyleBackColor = true;
            this.cbSaveAccount.Visible = false;
            this.cbSaveAccount.CheckedChanged += new System.EventHandler(this.cbSaveAccount_CheckedChanged);
            // 
            // rbPrivate
            // 
            this.rbPrivate.AutoSize = true;
            this.rbPrivate.Checked = true;
            this.rbPrivate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbPrivate.Location = new System.Drawing.Point(4, 244);
            this.rbPrivate.Name = "rbPrivate";
            this.rbPrivate.Size = new System.Drawing.Size(94, 16);
            this.rbPrivate.TabIndex = 4;
            this.rbPrivate.TabStop = true;
            this.rbPrivate.Text = "保存我的信息";
            this.rbPrivate.UseVisualStyleBackColor = true;
            this.rbPrivate.CheckedChanged += new System.EventHandler(this.rbPrivate_CheckedChanged);
            // 
            // rbPublic
            // 
            this.rbPublic.AutoSize = true;
            this.rbPublic.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbPublic.Location = new System.Drawing.Point(3, 222);
            this.rbPublic.Name = "rbPublic";
            this.rbPublic.Size = new System.Drawing.Size(82, 16);
            this.rbPublic.TabIndex = 3;
            this.rbPublic.Text = "公共计算机";
            this.rbPublic.UseVisualStyleBackColor = true;
            this.rbPublic.CheckedChanged += new System.EventHandler(this.rbPublic_CheckedChanged);
            // 
            // InitStatusMenu
            // 
            this.InitStatusMenu.drop_to_down = true;
            this.InitStatusMenu.Name = "InitStatusMenu";
            this.InitStatusMenu.Size = new System.Drawing.Size(61, 4);
            this.InitStatusMenu.UseMnemonic = true;
            this.InitStatusMenu.Opening += new System.ComponentModel.CancelEventHandler(this.InitStatusMenu_Opening);
            // 
            // cmbId
            // 
            this.cmbId.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cmbId.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbId.BackColor = System.Drawing.Color.White;
            this.cmbId.EmptyTextTip = "";
            this.cmbId.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.cmbId.Location = new System.Drawing.Point(24, 131);
            this.cmbId.MaxLength = 11;
            this.cmbId.Name = "cmbId";
            this.cmbId.Size = new System.Drawing.Size(157, 20);
            this.cmbId.TabIndex = 0;
            this.cmbId.TextChanged += new System.EventHandler(this.cmbId_TextChanged);
            // 
            // tbPassword
            // 
            this.tbPassword.BackColor = System.Drawing.Color.White;
            this.tbPassword.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbPassword.EmptyTextTip = "";
            this.tbPassword.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.tbPassword.Location = new System.Drawing.Point(24, 168);
            this.tbPassword.MaxLength = 16;
            this.tbPassword.ModifyPasswordTip = "";
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.PasswordChar = '*';
            this.tbPassword.Size = new System.Drawing.Size(157, 21);
            this.tbPassword.TabIndex = 1;
            this.tbPassword.TipText = null;
            this.tbPassword.UseSystemPasswordChar = true;
            this.tbPassword.TextChanged += new System.EventHandler(this.tbPassword_TextChanged);
            // 
            // InitStatus
            // 
            this.InitStatus.BackColor = System.Drawing.Color.Transparent;
            this.InitStatus.DisplayName = "";
            this.InitStatus.DisplayNameFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.InitStatus.DisplayNameForeColor = System.Drawing.Color.Black;
            this.InitStatus.DropDownButtonImage = ((System.Drawing.Image)(resources.GetObject("InitStatus.DropDownButtonImage")));
            this.InitStatus.DropDownMenu = this.InitStatusMenu;
            this.InitStatus.EnableDropdownButton = true;
            this.InitStatus.Location = new System.Drawing.Point(24, 104);
            this.InitStatus.MouseDownBackColor = System.Drawing.Color.White;
            this.InitStatus.MouseDownBackgroundImage = null;
            this.InitStatus.MouseDownBorderColor = System.Drawing.Color.FromArgb(152, 200, 232);
            this.InitStatus.MouseOverBackColor = System.Drawing.Color.White;
            this.InitStatus.MouseOverBackgroundImage = null;
            this.InitStatus.MouseOverBorderColor = System.Drawing.Color.FromArgb(72, 144, 200);
            this.InitStatus.Name = "InitStatus";
            this.InitStatus.OnlineStatusText = "在线";
            this.InitStatus.OnlineStatusTextFont = new System.Drawing.Font("宋体", 9F);
            this.InitStatus.OnlineStatusTextForeColor = System.Drawing.Color.Black;
            this.InitStatus.Size = new System.Drawing.Size(47, 20);
            this.InitStatus.TabIndex = 8;
            this.InitStatus.TabStop = false;
            this.InitStatus.ToolTipText = "";
            // 
            // pbProgress
            // 
            this.pbProgress.BackColor = System.Drawing.Color.Transparent;
            this.pbProgress.Image = ((System.Drawing.Image)(resources.GetObject("pbProgress.Image")));
            this.pbProgress.Location = new System.Drawing.Point(130, 195);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.Size = new System.Drawing.Size(102, 14);
            this.pbProgress.TabIndex = 9;
            this.pbProgress.TabStop = false;
            this.pbProgress.Visible = false;
            // 
            // btnLogin
            // 
            this.btnLogin.AutoArrangementX = true;
            this.btnLogin.AutoSizeToImage = true;
            this.btnLogin.BackColor = System.Drawing.Color.Transparent;
            this.btnLogin.BackgroundImage = Zenmevio.Client.Pc.Properties.Resources.logon;
            this.btnLogin.BackgroundImageDisable = Zenmevio.Client.Pc.Properties.Resources.logon_dis;
            this.btnLogin.BackgroundImageDown = Zenmevio.Client.Pc.Properties.Resources.logon_down;
            this.btnLogin.BackgroundImageHover = Zenmevio.Client.Pc.Properties.Resources.logon_hover;
            this.btnLogin.ChangeSkin = false;
            this.btnLogin.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnLogin.ForeColor = System.Drawing.Color.White;
            this.btnLogin.Location = new System.Drawing.Point(139, 222);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(91, 27);
            this.btnLogin.TabIndex = 2;
            this.btnLogin.UseVisualStyleBackColor = false;
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // pictureBoxBg
            // 
            this.pictureBoxBg.Location = new System.Drawing.Point(33, 22);
            this.pictureBoxBg.Name = "pictureBoxBg";
            this.pictureBoxBg.Size = new System.Drawing.Size(100, 50);
            this.pictureBoxBg.TabIndex = 10;
            this.pictureBoxBg.TabStop = false;
            // 
            // EntryPointControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(248, 252, 255);
            this.Controls.Add(this.pictureBoxBg);
            this.Controls.Add(this.InitStatus);
            this.Controls.Add(this.rbPublic);
            this.Controls.Add(this.rbPrivate);
            this.Controls.Add(this.cmbId);
            this.Controls.Add(this.pbProgress);
            this.Controls.Add(this.cbAutoLogin);
            this.Controls.Add(this.cbSavePassword);
            this.Controls.Add(this.cbSaveAccount);
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.btnLogin);
            this.MinimumSize = new System.Drawing.Size(166, 150);
            this.Name = "EntryPointControl";
            this.Size = new System.Drawing.Size(266, 250);
            this.Load += new System.EventHandler(this.EntryPointControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pbProgress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBg)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }//end class EntryPointControle
}//end namespace
