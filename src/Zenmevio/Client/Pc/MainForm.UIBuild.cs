/*
 * Builds and runs the custom parts of the main window. InitMainUIForm creates the nickname and
 * mood-phrase controls, docks the ad bar and subscribes to user, style and channel events, so
 * later handlers can refresh the window. Hover popups for the weather report and the portrait tip
 * are driven by GlobalTimer callbacks that poll the cursor and then unregister themselves. The
 * weather handlers share the `_weatherReportDialog` and `bWeatherEnter` fields. The toolbar click
 * handlers hand their work to the account manager's framework window, and the skin methods push
 * opacity and theme settings to every open form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client;
using WelreTia;
using Zenmevio.Client.Pc;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Channel;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.EFormControl;
using Zenmevio.Client.Pc.Sensor;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Utils.Win32;
using Zenmevio.Utils;
using System.Diagnostics.CodeAnalysis;
using Zenmevio.Client.Pc.Theme;

namespace Zenmevio.Client.Pc
{
    public partial class MainForm : EForm, IFrameworkWindow
    {
        #region create custom ui

        public void InitMainUIForm(MainForm mainForm)
        {
            // `_main_form` must be set first, because InitializeMyComponent reads
            // `_main_form.AccountManager`, `AdBar` and `PortraitDropDownMenu` through it.
            _main_form = mainForm;
            this.Icon = global::Zenmevio.Client.Resource.ZenmevioIcons.Logo;
            InitializeMyComponent();

            InitAllElement();
            InitMailButtons();
            // This runs after InitializeMyComponent has created `ctlMoodPhrase`, so the static
            // reference points at this form's live text box and not at a designer instance.
            BDisplayPersonalMessage.PersonalMessageTextBoxRef = ctlMoodPhrase.PersonalMessageTextBox;
        }

        protected override void HandleBossKey()
        {
            // The sensor toggles the shared BossKey state first, and the branch below reads that
            // new state to decide whether to hide or restore the window.
            BossKeySensor bsensor = BossKeySensor.GetInstance(this);
            bsensor.ProcessBossKey();
            if (BossKey.Hidden)
            {
                // The visibility is saved before hiding. Restoring it later brings back only a
                // window that was visible, and does not force a hidden one into view.
                _oldVisible = this.Visible;
                this.Visible = false;
            }
            else
            {
                this.Visible = _oldVisible;
            }
        }

        /// <summary>
        /// This is a one-shot timer callback set by weather_MouseEnter. It cancels both pending
        /// weather timers, so a stale hide cannot close the popup it is about to open, and then
        /// opens the popup through weather_Click.
        /// </summary>
        private void DelayShowWeatherTips(object sender, EventArgs e)
        {
            if (GlobalTimer.IsHandlerRegistered(DelayShowWeatherTips))
            {
                GlobalTimer.Unregister(DelayShowWeatherTips);
            }
            if(GlobalTimer.IsHandlerRegistered(DelayHideWeatherTips))
            {
                GlobalTimer.Unregister(DelayHideWeatherTips);
            }
            weather_Click(sender, e);
        }

         /// <summary>
         /// This is a one-shot timer callback set by weather_MouseLeave or DelayCursorInTips. It
         /// clears both pending timers and closes the popup if it still exists. The closing runs
         /// the FormClosed handler from weather_Click, which clears the rest of the state.
         /// </summary>
         private void DelayHideWeatherTips(object sender, EventArgs e)
        {
            if (GlobalTimer.IsHandlerRegistered(DelayShowWeatherTips))
            {
                GlobalTimer.Unregister(DelayShowWeatherTips);
            }
            if(GlobalTimer.IsHandlerRegistered(DelayHideWeatherTips))
            {
                GlobalTimer.Unregister(DelayHideWeatherTips);
            }
            if((_weatherReportDialog != null) && ( !_weatherReportDialog.IsDisposed))
            {
                _weatherReportDialog.Close();
            }
        }

        /// <summary>
        /// This polls on an interval of 1 for as long as a weather popup exists. While the cursor
        /// is inside the popup it sets `bWeatherEnter` and cancels any pending hide, so the user
        /// can move from the button into the popup. When the cursor first leaves after having
        /// entered, it schedules one hide and clears the flag so that later polls do not schedule
        /// it again.
        /// </summary>
        private void DelayCursorInTips(object sender, EventArgs e)
        {
            if((_weatherReportDialog != null) && (!_weatherReportDialog.IsDisposed ) && (_weatherReportDialog.Visible))
            {
                if (_weatherReportDialog.DesktopBounds.Contains(Cursor.Position))
                {
                    bWeatherEnter = true;
                    if (GlobalTimer.IsHandlerRegistered(DelayHideWeatherTips))
                    {
                        GlobalTimer.Unregister(DelayHideWeatherTips);
                    }
                }
                else
                {
                    if(bWeatherEnter)
                    {
                        GlobalTimer.Register(DelayHideWeatherTips, 10);
                        this.bWeatherEnter = false;
                    }
                }
            }
        }

        /// <summary>
        /// A pending hide is cancelled, so quickly re-entering the button keeps an open popup. If a
        /// show is already pending, the method returns so that a second show timer is not stacked.
        /// </summary>
        private void weather_MouseEnter(object sender, EventArgs e)
        {
            if (GlobalTimer.IsHandlerRegistered(DelayHideWeatherTips))
            {
                GlobalTimer.Unregister(DelayHideWeatherTips);
            }
            if(GlobalTimer.IsHandlerRegistered(DelayShowWeatherTips))
            {
                return;
            }
            // The flag is reset so that DelayCursorInTips schedules a hide only after the cursor
            // has actually been inside the new popup.
            this.bWeatherEnter = false;
            GlobalTimer.Register(DelayShowWeatherTips, 10);
        }

        /// <summary>
        /// This cancels a show that has not fired yet and schedules a hide. If the cursor reaches
        /// the popup before the hide fires, DelayCursorInTips cancels it.
        /// </summary>
        private void weather_MouseLeave(object sender, EventArgs e)
        {
            if(GlobalTimer.IsHandlerRegistered(DelayShowWeatherTips))
            {
                GlobalTimer.Unregister(DelayShowWeatherTips);
            }
            GlobalTimer.Register(DelayHideWeatherTips, 10);
        }

        /// <summary>
        /// The icon is null only when UpdateWeatherImage found no weather image, and the button is
        /// hidden then, so there is nothing to show.
        /// </summary>
        private void weather_Click(object sender, EventArgs e)
        {
            if (this._weather_button.Icon == null)
                return;
            // An open popup is reused and brought forward. A new one is created only after the
            // FormClosed handler below has set the field back to null.
            if (this._weatherReportDialog != null && !this._weatherReportDialog.IsDisposed)
            {
                this._weatherReportDialog.DisplayWithActive();
                return;
            }
            this._weatherReportDialog = new WeatherReportForm(((UserAccountManager)(this._main_form.AccountManager)).FrameworkWnd);
            // The cursor-tracking poll starts together with the popup and is removed only in
            // FormClosed.
            GlobalTimer.Register(DelayCursorInTips, 1);

            // Closing the popup by any path removes every weather timer and drops the reference,
            // which returns the handlers to their starting state.
            this._weatherReportDialog.FormClosed += (a, c) =>
            {
                if (GlobalTimer.IsHandlerRegistered(DelayShowWeatherTips))
                {
                    GlobalTimer.Unregister(DelayShowWeatherTips);
                }
                if (GlobalTimer.IsHandlerRegistered(DelayHideWeatherTips))
                {
                    GlobalTimer.Unregister(DelayHideWeatherTips);
                }
                GlobalTimer.Unregister(DelayCursorInTips);
                this._weatherReportDialog = null;
            };


            this._weatherReportDialog.DisplayWithActive();
        }
        #endregion

        #region web business event
        /// <summary>
        /// click web business button to turn general web page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void _webbusinesshallBtn_Click(object sender, EventArgs e)
        {
            // The button does nothing until a web business channel has been set. It also does
            // nothing if the channel produces a null or empty URL.
            if(_webBusinessChannel != null)
            {
                string url = ((WebPageChannel)_webBusinessChannel.Channel).GetTargetUrl(_webBusinessChannel.StrUri, _webBusinessChannel.Args);
                if( !string.IsNullOrEmpty(url))
                {
                    ShellHelper.StartUrl(url, null);
                }
            }
        }
        #endregion web business event

        #region minipage event
        private void _minipageBtn_Click(object sender, EventArgs e)
        {
            // This shows the mini-page window held by `_miniPageManager`.
            _miniPageManager.Show();
        }
        #endregion

        #region feike minipage event

        private void _feikeBtn_Click(object sender, EventArgs e)
        {
            // The current user's Sid is passed as the argument text, for example "SID=12345".
            FunctionHelper.StartFunc(WebFunction.FeikeSite, string.Format("SID={0}", this.AccountManager.CurrentUser.Sid));
        }

        #endregion

        #region IVR
        /// <summary>
        /// The IVR start runs inside UiErrorHelper.HandEventSafely with the framework window. It is
        /// opened against that window's MainWindow.
        /// </summary>
        public void toolIVR_Click(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(
                ((UserAccountManager)(this._main_form.AccountManager)).FrameworkWnd
                , new SimpleEventHandler(
                delegate() { ((UserAccountManager)(this._main_form.AccountManager)).FrameworkWnd.IVRManager.StartIVR(((UserAccountManager)(this._main_form.AccountManager)).FrameworkWnd.MainWindow, null); }));
        }
        #endregion IVR

        #region SMS
        /// <summary>
        /// This starts a conversation in SendSms mode through the framework window's
        /// ConversationManager, wrapped in UiErrorHelper.HandEventSafely.
        /// </summary>
        public void toolSms_Click(object sender, EventArgs e)
        {

            UiErrorHelper.HandEventSafely(
                ((UserAccountManager)(this._main_form.AccountManager)).FrameworkWnd
                , new SimpleEventHandler(
                delegate() { ((UserAccountManager)(this._main_form.AccountManager)).FrameworkWnd.ConversationManager.StartConversation( ((UserAccountManager)(this._main_form.AccountManager)).FrameworkWnd.MainWindow, ConversationOperation.SendSms, null); }));

        }
        #endregion SMS

        #region IM
        /// <summary>
        /// This is the same as toolSms_Click but uses the StartIm operation.
        /// </summary>
        public void toolIm_Click(object sender, EventArgs e)
        {


            UiErrorHelper.HandEventSafely(
                ((UserAccountManager)(this._main_form.AccountManager)).FrameworkWnd
                , new SimpleEventHandler(
                delegate() { ((UserAccountManager)(this._main_form.AccountManager)).FrameworkWnd.ConversationManager.StartConversation( ((UserAccountManager)(this._main_form.AccountManager)).FrameworkWnd.MainWindow, ConversationOperation.StartIm,null); }));

        }
        #endregion IM

        #region free sms button
        #region avatar
        /// <summary>
        /// This opens the schedule-SMS wizard with this form passed to it.
        /// </summary>
        private void mScheduleSmsWizardButton_Click(object sender, EventArgs e)
        {
            ConversationManager.ShowScheduleSmsWizard(this);
        }
        #endregion avatar
        #endregion free sms button

        #region grow event
        /// <summary>
        /// The click is forwarded to the account manager's VIP area handler with the original
        /// sender and arguments.
        /// </summary>
        private void _vipMember_Click(object sender, EventArgs e)
        {
            ((UserAccountManager)(_main_form.AccountManager)).miVipArea_Click(sender, e);
        }
        #endregion grow event

        #region InitMainUIForm
        /// <summary>
        /// Designer-style defaults are set first, and then some are replaced with live values from
        /// the current user. For example, the placeholder display name gives way to
        /// `CurrentUser.Nickname`, and MaxLength 2147483647 drops to 256.
        /// </summary>
        private void InitializeMyComponent()
        {
            // This runs before the nickname control is configured, which uses `cmStatus` as its
            // drop-down menu.
            InitializeStatueMenu();

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.ctlNickname = new Zenmevio.Client.Pc.BizControls.BDisplayNameAndOnlineStatus();
            this.ctlMoodPhrase = new Zenmevio.Client.Pc.BizControls.BDisplayPersonalMessage();
            // Layout is suspended while the two controls are configured and added, and it resumes
            // with a single PerformLayout at the end.
            this.SuspendLayout();
            // 
            // ctlNickname
            // 
            this.ctlNickname.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.ctlNickname.BackColor = System.Drawing.Color.White;
            this.ctlNickname.DisplayName = "游客";
            this.ctlNickname.DisplayNameFont = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Bold);
            this.ctlNickname.DisplayNameForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(100)))), ((int)(((byte)(100)))));
            this.ctlNickname.DropDownButtonImage = ((System.Drawing.Image)(resources.GetObject("ctlNickname.DropDownButtonImage")));
            this.ctlNickname.DropDownMenu = this.cmStatus;
            this.ctlNickname.Location = new System.Drawing.Point(81, 34);
            this.ctlNickname.MouseDownBackColor = System.Drawing.Color.White;
            this.ctlNickname.MouseDownBackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctlNickname.MouseDownBackgroundImage")));
            this.ctlNickname.MouseDownBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(152)))), ((int)(((byte)(200)))), ((int)(((byte)(232)))));
            this.ctlNickname.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(218)))), ((int)(((byte)(220)))), ((int)(((byte)(238)))));
            this.ctlNickname.MouseOverBackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctlNickname.MouseOverBackgroundImage")));
            this.ctlNickname.MouseOverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(144)))), ((int)(((byte)(200)))));
            this.ctlNickname.Name = "ctlNickname";
            this.ctlNickname.OnlineStatusText = "(在线)";
            this.ctlNickname.OnlineStatusTextFont = new System.Drawing.Font("SimSun", 9F);
            this.ctlNickname.OnlineStatusTextForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(100)))), ((int)(((byte)(100)))));
            this.ctlNickname.Size = new System.Drawing.Size(157, 22);
            this.ctlNickname.TabIndex = 4;
            this.ctlNickname.ToolTipText = "";

            // 
            // ctlMoodPhrase
            // 
            this.ctlMoodPhrase.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.ctlMoodPhrase.BackColor = System.Drawing.Color.White;
            this.ctlMoodPhrase.DropDownButtonImage = ((System.Drawing.Image)(resources.GetObject("ctlMoodPhrase.DropDownButtonImage")));
            this.ctlMoodPhrase.DropdownButtonTootipText = "显示您的心情短语历史";
            this.ctlMoodPhrase.DropDownMenu = this.cmMoodPhrases;
            this.ctlMoodPhrase.EmptyPersonalMessageTextForeColor = System.Drawing.Color.Silver;
            this.ctlMoodPhrase.Font = new System.Drawing.Font("Arial", 9F);
            this.ctlMoodPhrase.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(100)))), ((int)(((byte)(100)))));
            this.ctlMoodPhrase.Location = new System.Drawing.Point(81, 56);
            this.ctlMoodPhrase.MaxLength = 2147483647;
            this.ctlMoodPhrase.MouseDownBackColor = System.Drawing.Color.White;
            this.ctlMoodPhrase.MouseDownBackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctlMoodPhrase.MouseDownBackgroundImage")));
            this.ctlMoodPhrase.MouseDownBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(152)))), ((int)(((byte)(200)))), ((int)(((byte)(232)))));
            this.ctlMoodPhrase.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(218)))), ((int)(((byte)(220)))), ((int)(((byte)(238)))));
            this.ctlMoodPhrase.MouseOverBackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctlMoodPhrase.MouseOverBackgroundImage")));
            this.ctlMoodPhrase.MouseOverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(144)))), ((int)(((byte)(200)))));
            this.ctlMoodPhrase.Name = "ctlMoodPhrase";
            this.ctlMoodPhrase.PersonalMessageText = "";
            this.ctlMoodPhrase.Size = new System.Drawing.Size(157, 22);
            this.ctlMoodPhrase.TabIndex = 4;
            this.ctlMoodPhrase.TextboxBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(152)))), ((int)(((byte)(151)))), ((int)(((byte)(139)))));
            this.ctlMoodPhrase.TextBoxAccepted += new System.EventHandler(this.displayPersonalMessage_TextBoxAccepted);

            this.Controls.Add(this.ctlNickname);
            this.Controls.Add(this.ctlMoodPhrase);

            // After these subscriptions, style changes, profile changes, mail updates, weather
            // updates, value-added service changes and channel updates reach handlers on this
            // form.
            NickNameStyle.Instance.StyleChanged += new EventHandler(NickNameStyle_StyleChanged);
            MoodPhaseStyle.Instance.StyleChanged += new EventHandler(MoodPhaseStyle_StyleChanged);
            this._main_form.AccountManager.CurrentUser.PersonalInfo.PropertiesChanged += new EventHandler<PropertiesChangedEventArgs>(ActiveUser_PersonalInfoChanged);

            ctlNickname.ToolTipText = global::Zenmevio.Client.Resource.StringTable.User.TipNickname;
            ctlNickname.DisplayName = this._main_form.AccountManager.CurrentUser.Nickname;
            // The entry point's initial status text is wrapped in parentheses. A status of
            // "Online" becomes "(Online)".
            ctlNickname.OnlineStatusText = "(" + ((EntryPointControl)(this._main_form.AccountManager.EntryPointControl)).InitStatusText + ")";


            ctlMoodPhrase.MaxLength = 256;
            ctlMoodPhrase.ToolTipText = global::Zenmevio.Client.Resource.StringTable.User.TipMoodPhrase;
            this.ctlMoodPhrase.EmptyPersonalMessageText = global::Zenmevio.Client.Resource.StringTable.User.UI_MoodPhraseHint;
            // The mood phrase is filled from the current presence, after the hint text is set, so
            // the hint applies when the phrase is empty.
            this.SetMoodPhrase(this._main_form.AccountManager.CurrentUser.Presence.MoodPhrase);
            
            // The shared ad bar control is moved into `panel2` and fills it with no padding.
            this.panel2.Controls.Add(this._main_form.AdBar.Bar);
            this._main_form.AdBar.Bar.Dock = DockStyle.Fill;
            this._main_form.AdBar.Bar.Padding = new Padding(0);

            
            // The portrait menu's Opening, Closing and Closed events are wired here. Their
            // handlers are defined on this form.
            this._main_form.PortraitDropDownMenu.Opening += new System.ComponentModel.CancelEventHandler(PortraitDropDownMenu_Opening);
            this._main_form.PortraitDropDownMenu.Closed += new ToolStripDropDownClosedEventHandler(PortraitDropDownMenu_Closed);
            this._main_form.PortraitDropDownMenu.Closing += new ToolStripDropDownClosingEventHandler(PortraitDropDownMenu_Closing);
            this._main_form.AccountManager.CurrentUser.MobileMailInfo.UnReadMailChanged += new EventHandler(MobileMailInfo_UnReadMailChanged);
            this._main_form.AccountManager.CurrentUser.MobileMailInfo.BindInfoChanged += new EventHandler(MobileMailInfo_BindInfoChanged);
            this._main_form.AccountManager.CurrentUser.WeatherReportManager.UpdateWeatherReport += new EventHandler(OnUpdateWeatherReport);
            this._main_form.AccountManager.CurrentUser.ValueAddedService.ValueAddedServiceChanged += new EventHandler(ValueAddedService_ValueAddedServiceChanged);


            this.InnerChannelManager.OnChannelLogoUpdated += new EventHandler(Event_OnChannelLogoUpdated);
            this.InnerChannelManager.OnChannelRetrived += new EventHandler(Event_OnChannelRetrived);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The VIP button's tooltip is recomputed on each service change. VIP users get the
        /// member-area text and other users get the sign-up text.
        /// </summary>
        void ValueAddedService_ValueAddedServiceChanged(object sender, EventArgs e)
        {
            if (this._main_form.AccountManager.CurrentUser.IsVip)
            {
                this._vip_button._tooltip = "进入会员专区";
            }
            else
            {
                this._vip_button._tooltip = "立即开通会员";
            }
        }
        #endregion InitMainUIForm

        #region MainUIForm_SizeChanged
        /// <summary>
        /// The style singletons hold positions relative to alignment settings.
        /// StyleRectToWindowRect turns them into concrete rectangles for the window's current size,
        /// so the controls follow each resize.
        /// </summary>
        private void MainUIForm_SizeChanged(object sender, EventArgs e)
        {
            Rectangle displayNameRectangle = EStyleBase.StyleRectToWindowRect(
            new Rectangle(NickNameStyle.Instance._location, NickNameStyle.Instance._size),
                NickNameStyle.Instance._xAlignment,
                NickNameStyle.Instance._yAlignment,
                NickNameStyle.Instance._horAlignment,
                NickNameStyle.Instance._verAlignment,
                new Size(this.Width, this.Height));

            // This guards the case where the size changes before InitializeMyComponent has created
            // the controls.
            if (ctlNickname != null)
            {
                ctlNickname.Location = displayNameRectangle.Location;
                ctlNickname.Size = displayNameRectangle.Size;
            }

            Rectangle moodPhaseRectangle = EStyleBase.StyleRectToWindowRect(
                new Rectangle(MoodPhaseStyle.Instance._location, MoodPhaseStyle.Instance._size),
                MoodPhaseStyle.Instance._xAlignment,
                MoodPhaseStyle.Instance._yAlignment,
                MoodPhaseStyle.Instance._horAlignment,
                MoodPhaseStyle.Instance._verAlignment,
                new Size(this.Width, this.Height));

            if (ctlMoodPhrase != null)
            {
                // The tooltip is set again on every resize, along with the new bounds.
                ctlMoodPhrase.ToolTipText = global::Zenmevio.Client.Resource.StringTable.User.TipMoodPhrase;
                ctlMoodPhrase.Location = moodPhaseRectangle.Location;
                ctlMoodPhrase.Size = moodPhaseRectangle.Size;
            }
        }
        #endregion MainUIForm_SizeChanged

        #region MainForm_VisibleChanged
        /// <summary>
        /// Any change of this form's visibility hides an open shared tip. Hiding the form therefore
        /// never leaves a stray tip on screen.
        /// </summary>
        private void MainForm_VisibleChanged(object sender, EventArgs e)
        {
            if (!Tip_Form.Instance.IsDisposed
                && Tip_Form.Instance.Visible)
            {
                Tip_Form.Instance.Hide();
            }
        }
        #endregion

        #region weather

        /// <summary>
        /// The icon is cleared before the new one is computed, so a missing image leaves the button
        /// without an icon, and weather_Click ignores clicks on it.
        /// </summary>
        private void UpdateWeatherImage()
        {
            try
            {
                WeatherUIInfo toadyInfo = WeatherHelper.GetTodayUIInfo(_main_form.CurrentUser.WeatherReportManager.TodayWeatherInfo, _main_form.CurrentUser.WeatherReportManager.Date, false);
                this._weather_button.Icon = null;
                if (toadyInfo != null && toadyInfo.DisplayDescFirstImg != null)
                {
                    // The image is cloned, so the button holds its own copy apart from the weather
                    // info object.
                    this._weather_button.Icon = (Image)toadyInfo.DisplayDescFirstImg.Clone();
                }

                // Visibility follows the icon. An exception after the icon is cleared is swallowed
                // and leaves the button's previous visibility as it was.
                if (this._weather_button.Icon != null)
                {
                    //将图标显示
                    this._weather_button.Visible = true;
                }
                else
                {
                    //将图标隐藏
                    this._weather_button.Visible = false;
                }
            }
            catch (Exception)
            {

            }
        }

        void OnUpdateWeatherReport(object Sender, EventArgs e)
        {
            UpdateWeatherImage();
        }
        #endregion

        #region Portrait

        /// <summary>
        /// 显示用户介绍
        /// 如果鼠标位置不在Portrait板块的rectangle以内，则将timer注销并开始计算
        /// 如果在Portrait位置内部，则timer注册并开始显示用户介绍
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _portrait_button_EnterOrLeave(object sender, EventArgs e)
        {
            // Entering or leaving the portrait starts two polls: the tip check on interval 5 and
            // the overlay redraw on interval 1.
            GlobalTimer.Register(UserTipTimer_Tick, this, 5);
            GlobalTimer.Register(OnEnterPortrait, 1);
        }

        /// <summary>
        /// This is a one-shot callback that unregisters itself in both branches. With the cursor
        /// over the portrait, it paints the tip icon in the portrait's bottom-right corner. If
        /// Right is 60 and the icon is 16 wide, the icon is drawn at x 44. Otherwise it invalidates
        /// the portrait area so the overlay is repainted away.
        /// </summary>
        private void OnEnterPortrait(object sender, EventArgs e)
        {
            Rectangle rect = this.RectangleToScreen(_portrait_button.Rectangle);
            if (rect.Contains(Control.MousePosition))
            {
                // show active icon if enable the user tip
                using (Graphics g = Graphics.FromHwnd(this.Handle))
                {
                    GlobalTimer.Unregister(OnEnterPortrait);
                    g.DrawImage(ZenmevioIcons.PortraitTip,
                        _portrait_button.Rectangle.Right - ZenmevioIcons.PortraitTip.Width,
                        _portrait_button.Rectangle.Bottom - ZenmevioIcons.PortraitTip.Height);
                }
            }
            else
            {
                GlobalTimer.Unregister(OnEnterPortrait);
                this.Invalidate(_portrait_button.Rectangle);
            }
        }

        /// <summary>
        /// 显示/隐藏用户介绍
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param> 
        private void UserTipTimer_Tick(object sender, EventArgs e)
        {
            // The tick unregisters itself first and re-registers only on the cursor-outside path.
            // Once the tip is shown, or the window is not in the foreground, polling stops until
            // the next enter or leave event.
            GlobalTimer.Unregister(UserTipTimer_Tick);

            try
            {
                Tip_Form tip = Zenmevio.Client.Pc.BizControls.Tip_Builder.Instance(_main_form).TipForm;
                if (tip == null)
                {
                    return;
                }

                Point pt = Cursor.Position;
                Rectangle rect = _portrait_button.Rectangle;
                rect = this.RectangleToScreen(rect);
                bool bOut = !rect.Contains(pt);

                if (tip.Visible)
                {
                    // The tip is hidden only if the cursor is outside both the portrait and the
                    // tip, no animation is playing, and the tip is owned by this form. This lets
                    // the user move onto the tip, and it does not touch a tip shown for another
                    // owner.
                    if (bOut)
                    {
                        // Mouse out 
                        if (!tip.Bounds.Contains(pt)
                             && !tip.IsPlaying
                             && tip.OwnerObject == this) // not contain the Show animation
                        {
                            tip.TryHideObject(this);
                            return;
                        }
                    }
                }

                // While the cursor stays outside, polling continues every 5 until the tip can be
                // hidden or the cursor comes back.
                if (bOut)
                {
                    GlobalTimer.Register(UserTipTimer_Tick, this, 5);
                    return;
                }

                // 非激活窗口不显示Tip
                if (this.Handle != NativeMethods.GetForegroundWindow())
                {
                    return;
                }

                // The handler is attached after showing. tip_VisibleChanged detaches it again when
                // the tip hides, so one show adds only one subscription.
                if (!tip.Visible)
                {
                    Zenmevio.Client.Pc.BizControls.Tip_Builder.Instance(_main_form)
                        .ShowTipForm(this, _portrait_button.CurrentRect, null);
                    tip.VisibleChanged += new EventHandler(tip_VisibleChanged);
                    return;
                }
            }
            catch (Exception exp)
            {
                UiErrorHelper.HandExceptionSafely(_main_form, exp);
            }
        }

        /// <summary>
        /// When the shared tip becomes hidden, this detaches itself and schedules OnEnterPortrait.
        /// That call redraws or erases the portrait overlay to match the cursor.
        /// </summary>
        void tip_VisibleChanged(object sender, EventArgs e)
        {
            Tip_Form tip = Zenmevio.Client.Pc.BizControls.Tip_Builder.Instance(_main_form).TipForm;
            if (tip != null)
            {
                if (!tip.Visible)
                {
                    // Removing a newly constructed delegate works because delegates compare equal
                    // when they have the same target and method.
                    tip.VisibleChanged -= new EventHandler(tip_VisibleChanged);
                    GlobalTimer.Register(OnEnterPortrait, 1);
                }
            }
        }
        #endregion

        #region MoodPhase
        /// <summary>
        /// The current style's color and images are applied. Any image the style leaves null falls
        /// back to the form's resource image, so the control never ends up without one.
        /// </summary>
        void MoodPhaseStyle_StyleChanged(object sender, EventArgs e)
        {
            ctlMoodPhrase.ForeColor = MoodPhaseStyle.Instance._textColor;
            ctlMoodPhrase.DropDownButtonImage = MoodPhaseStyle.Instance._dropDownImage;
            ctlMoodPhrase.MouseOverBackgroundImage = MoodPhaseStyle.Instance._mouseOverBackgroundImage;
            ctlMoodPhrase.MouseDownBackgroundImage = MoodPhaseStyle.Instance._mouseDownBackgroundImage;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            if (ctlMoodPhrase.DropDownButtonImage == null)
            {
                ctlMoodPhrase.DropDownButtonImage = ((System.Drawing.Image)(resources.GetObject("ctlMoodPhrase.DropDownButtonImage")));
            }
            if (ctlMoodPhrase.MouseOverBackgroundImage == null)
            {
                ctlMoodPhrase.MouseOverBackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctlMoodPhrase.MouseOverBackgroundImage")));
            }
            if (ctlMoodPhrase.MouseDownBackgroundImage == null)
            {
                ctlMoodPhrase.MouseDownBackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctlMoodPhrase.MouseDownBackgroundImage")));
            }
        }
        #endregion

        #region nickname
        /// <summary>
        /// This works like MoodPhaseStyle_StyleChanged, but it takes both text colors from the
        /// style with no fallback. Only the three images fall back to resources.
        /// </summary>
        void NickNameStyle_StyleChanged(object sender, EventArgs e)
        {
            ctlNickname.DisplayNameForeColor = NickNameStyle.Instance._displayNameColor;
            ctlNickname.OnlineStatusTextForeColor = NickNameStyle.Instance._onlineStatusColor;

            ctlNickname.DropDownButtonImage = NickNameStyle.Instance._dropDownImage;
            ctlNickname.MouseOverBackgroundImage = NickNameStyle.Instance._mouseOverBackgroundImage;
            ctlNickname.MouseDownBackgroundImage = NickNameStyle.Instance._mouseDownBackgroundImage;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            if (ctlNickname.DropDownButtonImage == null)
            {
                ctlNickname.DropDownButtonImage = ((System.Drawing.Image)(resources.GetObject("ctlNickname.DropDownButtonImage")));
            }
            if (ctlNickname.MouseOverBackgroundImage == null)
            {
                ctlNickname.MouseOverBackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctlNickname.MouseOverBackgroundImage")));
            }
            if (ctlNickname.MouseDownBackgroundImage == null)
            {
                ctlNickname.MouseDownBackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctlNickname.MouseDownBackgroundImage")));
            }
        }

        #endregion
        #region skin

        /// <summary>
        /// Loads the skin.
        /// </summary>
        private void LoadSkin()
        {
            // The user's opacity is stored in ThemeManager before use, which makes it the value
            // read by the loop and by other callers.
            ThemeManager.UsedOpacity = this._main_form.CurrentUser.Configuration.UserSetting.OpacitySetting;

            this._main_form.Opacity = ThemeManager.UsedOpacity;
            base.RemoveCaption();
            foreach (Form form in Application.OpenForms)
            {
                try
                {
                    // The Tag cast throws for any non-string tag. The per-form try/catch skips
                    // that form and keeps the loop going. Forms tagged TAG_UNOPACITY keep their
                    // own opacity and caption.
                    if (((string)(form.Tag)) != "TAG_UNOPACITY")
                    {
                        form.Opacity = ThemeManager.UsedOpacity;

                        FormEx f = form as FormEx;
                        if (f != null)
                        {
                            f.RemoveCaption();
                        }
                    }
                }
                catch
                {
                }
            }

            {
                // The skin is applied by its configured name with this form set as the target, and
                // then the user's skin color is applied.
                string skinFile = (string)this._main_form.CurrentUser.Configuration.UserSetting.SkinSetting.CurrentSkinName;
                ThemeManagerTemp.EFormWindow = this;
                ThemeManagerTemp.ApplyTheme(skinFile);
                SkinColor = this._main_form.CurrentUser.Configuration.UserSetting.ColorSetting;
            }

        }
        /// <summary>
        /// The user's opacity is still stored in ThemeManager, but every form except those tagged
        /// TAG_UNOPACITY is forced fully opaque, and the default theme is applied. Unlike LoadSkin,
        /// this does not remove captions or set SkinColor.
        /// </summary>
        private void LoadDefaultSkin()
        {
            ThemeManager.UsedOpacity = this._main_form.CurrentUser.Configuration.UserSetting.OpacitySetting;

            this._main_form.Opacity = 1;

            foreach (Form form in Application.OpenForms)
            {
                try
                {
                    if (((string)(form.Tag)) != "TAG_UNOPACITY")
                    {
                        form.Opacity = 1;
                    }
                }
                catch
                {
                }
            }

            ThemeManagerTemp.EFormWindow = this;
            ThemeManagerTemp.ApplyTheme(ThemeManager.DefaultThemeName);
        }
        #endregion
        /// <summary>
        /// 划变时触发
        /// </summary>
        /// <param name="eventName"></param>
        private void RaiseHideAdvChanel(string eventName)
        {
            // The null check skips the raise when nothing has subscribed to HideAdvChanel. The
            // event name is passed through in PositionEventArgs.
            if (HideAdvChanel != null)
            {
                HideAdvChanel(this, new PositionEventArgs(eventName));//通知处理过程中订阅了这个EVENT的方法 
            }
        }
    }
}
