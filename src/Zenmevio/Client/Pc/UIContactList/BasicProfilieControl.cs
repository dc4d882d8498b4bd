/*
 * Shows one contact's profile in a panel and writes back only the user's own display name and
 * online-alert choice for that contact. The constructor builds the designer controls, adds
 * windowless portrait, membership-level and score boxes, and sets up rich-edit managers that
 * render the nickname, mood phrase and display name with optional emoticon conversion. ControlLoad
 * subscribes to the contact's personal-info and presence change events, whose handlers repaint
 * through UpdateData(false), and ControlUnload removes them. UpdateData(true) validates and stores
 * edits as proposed values; both directions clear Modified, which the handlers attached in
 * HandleUiChanged set on any edit. Two context menus act either on whichever read-only box has
 * focus or on the display-name box.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using WelreTia;
using Core = WelreTia;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.WndlessControls;

#endregion
namespace Zenmevio.Client.Pc.UIContactList
{
    /// <summary>
    /// <c>BasicProfilieControl</c> is used to show a contact's basic profile.
    /// </summary>
    public class BasicProfilieControl : ProfileControlBase
    {
        /// <summary>
        /// Rich-edit manager for the read-only mood-phrase box. UpdateData fills the box through
        /// it, and the read-only context menu copies through it when that box has focus.
        /// </summary>
        private ChatEditCtrlManager m_xTextBoxMoodPhraseMng;

        /// <summary>
        /// Manager for the read-only nickname box. It is built with the same second argument, true,
        /// as the mood-phrase manager.
        /// </summary>
        private ChatEditCtrlManager m_txtNicknameMng;
        /// <summary>
        /// Manager for the editable display-name box. It is the only one built without the second
        /// argument, and every command on the editable context menu goes through it.
        /// </summary>
        private ChatEditCtrlManager m_xTextBoxBackNameMng;

        /// <summary>
        /// Scroll widget taken from the shared scroll_maker instance when the field is initialised.
        /// The constructor adds it straight to this control, not to either group box.
        /// </summary>
        private vscroll_widget m_txtNotes_vscroll = scroll_maker.instance.vscroll();

        /// <summary>
        /// Hosts the windowless controls on groupBoxMain. It is created in
        /// InitializeWndlessControl, which runs after InitializeComponent so that groupBoxMain
        /// already exists.
        /// </summary>
        private WndlessControlCollection _controlCollection;
        /// <summary>
        /// Windowless portrait box. Every UpdateData(false) sets its Image from the contact or a
        /// generic portrait, and sets its VIPIcon frame.
        /// </summary>
        private WndlessPortrait xpbProtrait;
        /// <summary>
        /// Windowless membership-level icon. Clicking it runs the same GotoVipWeb as the membership
        /// link.
        /// </summary>
        private WndlessPictureBox xpbVIPLevel;
        /// <summary>
        /// Windowless score box. UpdateData(false) sets its ScoreLevel and ToolTipText, and a click
        /// opens the score FAQ address from the current user's settings.
        /// </summary>
        private WndlessScorePictureBox _scoreBox;
        
        /// <summary>
        /// Supplies the account manager, contact manager, message box and error routing used by the
        /// handlers in this class.
        /// </summary>
        private IFrameworkWindow _iFrameworkWindow;
        /// <summary>
        /// The contact on display. Every handler reads it, and the write-back path stores the
        /// user's edits as its proposed values.
        /// </summary>
        private Contact _contact;
        /// <summary>
        /// Creats an instance of contact profile control.
        /// </summary>
        /// <param name="frameworkWnd">The object that captures associated framework window.</param>
        /// <param name="contact">The contact.</param>
        public BasicProfilieControl(IFrameworkWindow frameworkWnd, Contact contact)
        {
            _iFrameworkWindow = frameworkWnd;
            _contact = contact;
            // This must run before anything below, because the windowless setup and the rich-edit
            // managers refer to the controls it creates.
            InitializeComponent();
            InitializeWndlessControl();
            // This runs after InitializeComponent, so 256 replaces the designer's limit of 500.
            xTextBoxMoodPhrase.MaxLength = 256;
            
            // The scroll widget is attached only after the designer controls have been laid out.
            this.Controls.Add(m_txtNotes_vscroll);
            // An exception here is logged and the constructor carries on. Any manager whose
            // creation had not yet been reached then stays unassigned.
            try
            {
                
                // The nickname manager gets the control's font as its default and is told to use
                // it, so text it renders matches the rest of the panel.
                m_txtNicknameMng = new ChatEditCtrlManager(txtNickname, true);

                txtNickname.Font = this.Font;
                m_txtNicknameMng.DefaultTextFont = this.Font;
                m_txtNicknameMng.UseDefaultFont = true;
                // A click on the read-only nickname box focuses it, so the copy and select-all
                // items can find it by Focused.
                this.txtNickname.MouseDown += new MouseEventHandler(on_richedit_mousedown);

                m_txtNicknameMng.ConvertString = new DelegateConvert(Zenmevio.Utils.StringHelper.EncodString);
                // Emoticon symbols are converted only when the animated-GIF control is registered;
                // otherwise the text is shown as plain converted text.
                if (EnvHelper.DynamicGifCtlRegistered)
                {
                    m_txtNicknameMng.ConvertSymbol = true;
                }
                // Emoticon images are drawn at 14 by 14 pixels. All three managers use the same
                // size.
                m_txtNicknameMng.SympolSize = new Size(14, 14);
                // With URL detection off, web addresses in a nickname appear as plain text rather
                // than links.
                this.txtNickname.DetectUrls = false;


                // The mood-phrase manager gets the same font, click-to-focus, conversion and
                // emoticon settings as the nickname manager.
                m_xTextBoxMoodPhraseMng = new ChatEditCtrlManager(this.xTextBoxMoodPhrase, true);
                m_xTextBoxMoodPhraseMng.DefaultTextFont = this.Font;
                m_xTextBoxMoodPhraseMng.UseDefaultFont = true;
                this.xTextBoxMoodPhrase.Font = this.Font;
                this.xTextBoxMoodPhrase.MouseDown += new MouseEventHandler(on_richedit_mousedown);
                m_xTextBoxMoodPhraseMng.ConvertString = new DelegateConvert(Zenmevio.Utils.StringHelper.EncodString);
                if (EnvHelper.DynamicGifCtlRegistered)
                {
                    m_xTextBoxMoodPhraseMng.ConvertSymbol = true;
                }
                m_xTextBoxMoodPhraseMng.SympolSize = new Size(14, 14);
                // The display-name manager gets the same font, conversion and emoticon settings
                // but no MouseDown handler. The editable menu always targets this box and never
                // checks Focused.
                m_xTextBoxBackNameMng = new ChatEditCtrlManager(this.xTextBoxBackName);
                m_xTextBoxBackNameMng.DefaultTextFont = this.Font;
                m_xTextBoxBackNameMng.UseDefaultFont = true;
                this.xTextBoxBackName.Font = this.Font;
                m_xTextBoxBackNameMng.ConvertString = new DelegateConvert(Zenmevio.Utils.StringHelper.EncodString);
                if (EnvHelper.DynamicGifCtlRegistered)
                {
                    m_xTextBoxBackNameMng.ConvertSymbol = true;
                }
                m_xTextBoxBackNameMng.SympolSize = new Size(14, 14);

                // The designer already turns URL detection off for this box, so this line repeats
                // that setting.
                xTextBoxMoodPhrase.DetectUrls = false;
                //添加分组名的控制
                xTextBoxGroupName.Text = string.Empty;


                // A double-click on the panel itself reaches BasicProfilieControl_DoubleClick,
                // which does anything only while Ctrl is held.
                this.DoubleClick += new EventHandler(BasicProfilieControl_DoubleClick);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
            // This is outside the try so the change handlers are attached even if the rich-edit
            // setup throws.
            HandleUiChanged();

            //在开始时清除初始值
            xLabelCrbt.Text = String.Empty;
            // The constructor starts with the CrbtToMe icon. UpdateData(false) later replaces it
            // with CrbtToBuddy.
            pbCrbt.Image = ZenmevioIcons.CrbtToMe;

            // hardcode:限制姓名控件输入不超过64个字符
            xTextBoxBackName.MaxLength = 64;

            // Both portrait buttons follow one flag on the contact: saving and reusing the
            // portrait are allowed together or not at all.
            btnSaveP.Enabled = contact.CanSaveAndUseMyPortrait;
            btnUserP.Enabled = contact.CanSaveAndUseMyPortrait;
            // Load later sets this again from EnableSpace, and that value is the one the user
            // sees.
            this.LinkFeike.Visible = (contact.Type != Zenmevio.Common.ContactType.Mobile);
        }

        private void BasicProfilieControl_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                // GetKeyState sets the high bit (32768, 0x8000) while the key is held. So this
                // branch runs only for a Ctrl+double-click, which writes the contact's diagnostic
                // fields to the log.
                if (!((Client.Utils.Win32.NativeMethods.GetKeyState((int)System.Windows.Forms.Keys.ControlKey) & 32768) == 0))
                {
                    string strValue;
                    // The first string identifies the contact. The second gathers carrier,
                    // presence, client category, membership, provision and relation fields, and
                    // the category is derived from the presence client-type string.
                    string strGeneral = string.Format("联系人:{0}/User-ID:{1}/Uri:{2}", _contact.DisplayName, _contact.InternalId, _contact.Uri.Raw);
                    strValue = string.Format("Carrier:{0}/IsLiteUser:{1}/CarrierStatus:{2}/MainPresence:{3}/ClientTypeCategory:{4}/IsVip:{5}/Provision:{6}/RelationStatus:{7}", _contact.Carrier, _contact.IsLiteUser.ToString(), _contact.CarrierStatus.ToString(), _contact.Presence.MainPresence.ToString(), Zenmevio.Common.ClientTypeHelper.String2ClientTypeCategory(_contact.Presence.ClientType), _contact.ValueAddedService.IsVip.ToString(), _contact.PersonalInfo.Provision, _contact.RelationStatus);

                    // Any failure while building the log text is swallowed, so the diagnostic
                    // gesture never disturbs the panel.
                    ClientLogger.WriteGeneral(strGeneral, strValue);
                }
            }
            catch { }
        }

        /// <summary>
        /// Read from the framework window on every access rather than cached. The score click and
        /// the use-portrait button rely on it.
        /// </summary>
        private User CurrentUser
        {
            get { return _iFrameworkWindow.AccountManager.CurrentUser; }
        }

        /// <summary>
        /// The rich boxes are read-only and may not take focus on a click. Focusing them here lets
        /// the context-menu handlers, which pick their target by Focused, act on the clicked box.
        /// </summary>
        void on_richedit_mousedown(object sender, MouseEventArgs e)
        {
            try
            {
                // With 'as', a sender of another type gives null. The exception Focus then raises
                // is logged rather than thrown out of the event.
                ChatRichTextBox rbox = sender as ChatRichTextBox;
                rbox.Focus();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Only the MouseDown handlers are removed here. The text and checkbox handlers added
            // by HandleUiChanged stay attached.
            base.OnHandleDestroyed(e);
            try
            {
                // These two removals pair with the MouseDown subscriptions made in the
                // constructor.
                this.txtNickname.MouseDown -= new MouseEventHandler(on_richedit_mousedown);
                this.xTextBoxMoodPhrase.MouseDown -= new MouseEventHandler(on_richedit_mousedown);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
        /// <summary>
        /// 加载控件
        /// </summary>
        /// <returns></returns>
        public override bool ControlLoad()
        {
            // These subscriptions must be paired with the removals in ControlUnload. Otherwise the
            // contact keeps a reference to this control and keeps calling UpdateData on it.
            _contact.PersonalInfo.PropertiesChanged += new EventHandler<PropertiesChangedEventArgs>(PersonalInfo_PropertiesChanged);
            _contact.Presence.PropertiesChanged += new EventHandler<PropertiesChangedEventArgs>(Presence_PropertiesChanged);
            // The base load runs only after both contact subscriptions are in place.
            return base.ControlLoad();
        }

        /// <summary>
        /// 卸载控件
        /// </summary>
        /// <returns></returns>
        public override bool ControlUnload()
        {
            // A new delegate instance still removes the earlier one, because delegates compare by
            // target and method.
            _contact.PersonalInfo.PropertiesChanged -= new EventHandler<PropertiesChangedEventArgs>(PersonalInfo_PropertiesChanged);
            _contact.Presence.PropertiesChanged -= new EventHandler<PropertiesChangedEventArgs>(Presence_PropertiesChanged);
            return base.ControlUnload();
        }

        /// <summary>
        /// Event handles when user input data changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void UIData_Changed(object sender, EventArgs e)
        {
            // Any edit to a watched control marks the panel modified. Errors are routed through
            // the framework window instead of escaping the event.
            UiErrorHelper.HandEventSafely(_iFrameworkWindow, delegate()
            {
                Modified = true;
            });
        }

        void Presence_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            // Property-change events can arrive after the panel is disposed, so they are dropped
            // here instead of touching dead controls.
            if (IsDisposed) return;
            // Whenever one of the watched properties changes, UpdateData(false) rereads the whole
            // contact, not just that property.
            UiErrorHelper.HandEventSafely(_iFrameworkWindow, delegate()
            {
                // Only these two presence properties cause a refresh; other presence changes are
                // ignored.
                if (e.ContainsAnyOfProperties("mobile-device-status", "MoodPhrase"))
                    UpdateData(false);

            });
        }

        private void PersonalInfo_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            if (IsDisposed) return;
            // As with presence, the sender is ignored and only the property names carried in e
            // decide whether the panel refreshes.
            UiErrorHelper.HandEventSafely(_iFrameworkWindow, delegate()
            {
                // Only these personal-info properties refresh the panel. Any other property name
                // leaves it as it is.
                if (e.ContainsAnyOfProperties("nickname",
                    "name", "gender",
                    "province", "city",
                    "Portrait", "score-level", "user-region"))
                    UpdateData(false);
            });
        }

        /// <summary>
        /// Updates ui or contact depending on parameter value.
        /// </summary>
        /// <param name="update">If true, update ui with contact information; otherwise, update contact with user input.</param>
        public override bool UpdateData(bool update)
        {
            // When update is true, the user's input is written into the contact's proposed values.
            // When false, the contact's current data is pushed into the controls. Both paths end
            // by clearing Modified.
            if (update)
            {
                //write back ui for save
                if (CheckUserInput() == false)
                {
                    // Nothing is written to the contact when validation fails.
                    return false;
                }

                // The display name is trimmed before it becomes the proposed value, so leading or
                // trailing spaces are never saved.
                _contact.PersonalInfo.Name.UserSetDataProposedValue = this.m_xTextBoxBackNameMng.Text.Trim();
                // The checkbox value is stored as proposed whether or not the checkbox is
                // currently enabled.
                _contact.OnlineNotify.ProposedValue = this.chkOnlineNotify.Checked;

                // The checkbox can only be edited when the user's global setting is AskMe. Always
                // and Never fix its value.
                if (this._iFrameworkWindow.AccountManager.CurrentUser.Configuration.UserSetting.OnlineNotify == (int)OnlineNotifyType.Special)
                {
                    this.chkOnlineNotify.Enabled = true;
                }
                else
                {
                    this.chkOnlineNotify.Enabled = false;
                }

                // After saving, the tone label's text is refreshed here, but its visibility is
                // left as the last refresh set it.
                if (_contact.Presence.CrbtToMe != null)
                {
                    xLabelCrbt.Text = _contact.Presence.CrbtToMe.ToneName;
                }
            }
            else //Write contact to ui
            {
                //Portrait general settings
                if (_contact.PersonalInfo.Provision == 1 || ((_contact.Type & Zenmevio.Common.ContactType.PC) != 0))
                {
                    // A contact's own portrait is shown when its provision is 1 or its Type mask
                    // includes the PC bit. Example: provision 0 with no PC bit gives the generic
                    // mobile portrait.
                    xpbProtrait.Image = _contact.PersonalInfo.Portrait;
                }
                else
                {
                    // The generic portrait is requested at 120x120, although the portrait box
                    // draws images at 96.
                    xpbProtrait.Image = Zenmevio.Client.Resource.ZenmevioPortrait.GetMobilePortrait(120, 120);
                }

                // The image from the previous refresh is disposed and cleared first. A VipLevel
                // outside the switch then leaves the box empty instead of showing the old image.
                if (xpbVIPLevel.Image != null)
                {
                    xpbVIPLevel.Image.Dispose();
                    xpbVIPLevel.Image = null;
                }

                //显示哪种VIP
                switch (_contact.ValueAddedService.VipLevel)
                {
                    // Each of the three paid levels shows a blue link, an enabled icon, and its
                    // own label and level image.
                    case VipLevel.VipLevel1:
                        linkVIP.LinkColor = Color.Blue;
                        xpbVIPLevel.Visible = true;
                        xpbVIPLevel.Enabled = true;
                        linkVIP.Text = "会员";
                        xpbVIPLevel.Image = ZenmevioResources.GetImage("Images.vip_lvl1.png");
                        break;
                    case VipLevel.VipLevel2:
                        linkVIP.LinkColor = Color.Blue;
                        xpbVIPLevel.Visible = true;
                        xpbVIPLevel.Enabled = true;
                        linkVIP.Text = "中级会员";
                        xpbVIPLevel.Image = ZenmevioResources.GetImage("Images.vip_lvl2.png");
                        break;
                    case VipLevel.VipLevel3:
                        linkVIP.LinkColor = Color.Blue;
                        xpbVIPLevel.Visible = true;
                        xpbVIPLevel.Enabled = true;
                        linkVIP.Text = "高级会员";
                        xpbVIPLevel.Image = ZenmevioResources.GetImage("Images.vip_lvl3.png");
                        break;
                    // Plain users get the lighter link colour (128,128,255), a visible but
                    // disabled icon, and the level-one image.
                    case VipLevel.None:
                        linkVIP.Text = "普通用户";
                        linkVIP.LinkColor = Color.FromArgb(128, 128, 255);
                        xpbVIPLevel.Visible = true;
                        xpbVIPLevel.Enabled = false;
                        xpbVIPLevel.Image = ZenmevioResources.GetImage("Images.vip_lvl1.png");
                        break;
                    // Any other level leaves the link text, colour and icon state as the previous
                    // refresh set them. Only the image cleared above changes.
                    default:
                        break;
                }

                //是VIP用户，需要显示VIP头像框
                if (VipHelper.IsUIVip(_contact))
                {
                    // IsUIVip decides the frame. When it is false, the block below overwrites
                    // whatever the switch set with the plain-user look, so a paid-level display
                    // from the switch survives only if IsUIVip agrees.
                    xpbProtrait.VIPIcon = ZenmevioIcons.VipIcon;
                }
                else
                {
                    xpbProtrait.VIPIcon = null;
                    //非会员的会员等级都设置为"普通用户"
                    linkVIP.Text = "普通用户";
                    linkVIP.LinkColor = Color.FromArgb(128, 128, 255);
                    xpbVIPLevel.Visible = true;
                    xpbVIPLevel.Enabled = false;
                    xpbVIPLevel.Image = ZenmevioResources.GetImage("Images.vip_lvl1.png");
                }
                //vip end...

                int score = _contact.PersonalInfo.ScoreLevel;
                try
                {
                    // With provision 0 the score box gets -1 and the tooltip shows level 0,
                    // regardless of ScoreLevel.
                    if (_contact.PersonalInfo.Provision == 0)
                    {
                        _scoreBox.ScoreLevel = -1;
                        score = 0;
                    }
                    else
                    {
                        // An out-of-range level can throw OverflowException here. It is only
                        // logged, and the tooltip below is still built from the raw score.
                        _scoreBox.ScoreLevel = _contact.PersonalInfo.ScoreLevel;
                    }
                }
                catch (OverflowException)
                {
                    // The bad value is logged and the refresh continues, so the rest of the panel
                    // is still filled.
                    ClientLogger.WriteGeneral("收到的积分数据不合法");
                }
                // This uses IsVip rather than IsUIVip, so the acceleration text depends on a
                // different test than the portrait frame above.
                if (_contact.IsVip)
                    _scoreBox.ToolTipText = string.Format("等级：{0} {1}{2}倍加速升级中...", score.ToString(), VipServiceHelper.GetVipDisplayName(_contact.ValueAddedService.VipLevel), VipServiceHelper.GetVipScoreAccelerate(_contact.ValueAddedService.VipLevel));
                else
                    _scoreBox.ToolTipText = string.Format("等级：{0}", score.ToString());

                // Clearing Text first makes AddRichTextString replace the old content rather than
                // append to it. ClearUndo then stops the user from undoing back past the loaded
                // value.
                this.txtNickname.Text = String.Empty;
                // The nickname is shown only when the URI has no mobile number; otherwise the box
                // stays empty.
                if (string.IsNullOrEmpty(_contact.Uri.MobileNo))
                    this.m_txtNicknameMng.AddRichTextString(_contact.PersonalInfo.Nickname.Value);
                else
                    this.m_txtNicknameMng.AddRichTextString(string.Empty);
                this.txtNickname.ClearUndo();
                // The read-only name box shows the name the contact set. The editable display-name
                // box further down shows the user's own proposed name. CheckUserInput validates
                // this read-only box.
                this.txtName.Text = _contact.PersonalInfo.Name.ContactSetData;

                #region gender

                // The indexes follow the combo item order set in InitializeComponent: 0 is male, 1
                // is female, 2 is not disclosed. Any other gender value falls to 2.
                if (_contact.PersonalInfo.Gender == Zenmevio.Common.Gender.Male)
                {
                    this.cboGender.SelectedIndex = 0;
                }
                else if (_contact.PersonalInfo.Gender == Zenmevio.Common.Gender.Female)
                {
                    this.cboGender.SelectedIndex = 1;
                }
                else
                {
                    this.cboGender.SelectedIndex = 2;
                }


                #endregion

                //province city
                CodeTraslator trans = new CodeTraslator();
                // This fills the region object from its code, so it must run before the
                // nationality, province and city are read from it.
                trans.CodeToUserRegionInfo(_contact.PersonalInfo.UserRegion.Value);
                this.xtbCountry.Text = _contact.PersonalInfo.UserRegion.Value.UserNationality;
                this.xtbProvince.Text = _contact.PersonalInfo.UserRegion.Value.Province;
                this.xtbCity.Text = _contact.PersonalInfo.UserRegion.Value.City;

                this.xTextBoxMoodPhrase.Text = String.Empty;
                m_xTextBoxMoodPhraseMng.AddRichTextString(_contact.Presence.MoodPhrase);
                // The mood phrase follows the same clear, add and ClearUndo steps as the nickname,
                // but with no mobile-number condition, so it is always shown.
                this.xTextBoxMoodPhrase.ClearUndo();



                //添加分组名的控制
                this.xTextBoxGroupName.Text = _contact.BelongToGroupsName;

                //Crbt
                pbCrbt.Image = Zenmevio.Client.Resource.ZenmevioIcons.CrbtToBuddy;
                // The tone name is always copied into the label, but the label and icon are shown
                // only when the tone is valid.
                this.xLabelCrbt.Text = _contact.Presence.CrbtToMe.ToneName;
                this.xLabelCrbt.Visible = _contact.Presence.CrbtToMe.IsValid();
                this.pbCrbt.Visible = _contact.Presence.CrbtToMe.IsValid();
                
                this.xTextBoxBackName.Text = String.Empty;
                // This reads the same proposed value that the write-back path sets, so an unsaved
                // edit reappears on refresh.
                m_xTextBoxBackNameMng.AddRichTextString(_contact.PersonalInfo.Name.UserSetDataProposedValue);
                this.xTextBoxBackName.ClearUndo();

                // The contact's own setting is shown first, then overridden by the global setting
                // when that is Always (checked) or Never (unchecked).
                this.chkOnlineNotify.Checked = _contact.OnlineNotify.Value;
                // Example: with the global setting All, a contact whose own OnlineNotify value is
                // false still shows as checked.
                if (this._iFrameworkWindow.AccountManager.CurrentUser.Configuration.UserSetting.OnlineNotify == (int)OnlineNotifyType.All)
                {
                    this.chkOnlineNotify.Checked = true;
                }
                else if (this._iFrameworkWindow.AccountManager.CurrentUser.Configuration.UserSetting.OnlineNotify == (int)OnlineNotifyType.Nothing)
                {
                    this.chkOnlineNotify.Checked = false;
                }
            }
            // Filling the controls raises TextChanged and CheckedChanged, and those route to
            // UIData_Changed and set Modified. Resetting it here means a freshly loaded or saved
            // panel does not count as edited.
            Modified = false;
            // Validation failure on the write-back path is the only way this method returns false.
            return true;
        }

        /// <summary>
        /// Routine subscribes UI event handler including data changed and crbt changed.
        /// </summary>
        protected override void HandleUiChanged()
        {
            // Base subscriptions are attached first. This override adds only the online-alert
            // checkbox and the display-name box, so among this class's own controls only those two
            // set Modified.
            base.HandleUiChanged();
            this.chkOnlineNotify.CheckedChanged += new EventHandler(UIData_Changed);
            this.xTextBoxBackName.TextChanged += new EventHandler(UIData_Changed);
        }

        #region IContactProfileControl Members

        /// <summary>
        /// Checks whether user input valid or not.
        /// </summary>
        public override bool CheckUserInput()
        {
            // The rule is a trimmed length of at most 64 characters. On failure the user sees a
            // message and the caller gets false.
            if (this.txtName.Text.Trim().Length > 64)
            {
                // The message appears over the form hosting this panel. The limit of 64 matches
                // the MaxLength the designer gives txtName.
                _iFrameworkWindow.UnifiedMessageBox.ShowInfo(this.FindForm(), Resource.StringTable.PersonalInfo.MsgPleaseInputName);
                return false;
            }

            return true;
        }

        #endregion

        private void AddStar()
        {
        }

        private void InitializeWndlessControl()
        {
            // Windowless controls are hosted by groupBoxMain, so the locations below are relative
            // to that group box rather than this control.
            _controlCollection = new WndlessControlCollection(this.groupBoxMain);

            // The location (235,19) is in groupBoxMain coordinates, to the right of the nickname
            // and name boxes, which start at x 72.
            xpbProtrait = new WndlessPortrait();
            xpbProtrait.Location = new Point(235, 19);
            xpbProtrait.Cursor = Cursors.Default;
            xpbProtrait.ToolTipText = "";
            xpbProtrait.Size = new Size(112, 112);
            // The portrait image is drawn at 96 inside a 112x112 box, which leaves room around it
            // for the VIP frame.
            xpbProtrait.PortraitSize = 96;

            // The level icon sits at (262,258), below the membership link, and takes the hand
            // cursor to show it is clickable.
            xpbVIPLevel = new WndlessPictureBox();
            xpbVIPLevel.Location = new Point(262, 258);
            xpbVIPLevel.Size = new Size(16, 16);
            xpbVIPLevel.Cursor = Cursors.Hand;
            xpbVIPLevel.Click += new EventHandler(xpbVIPLevel_Click);
            _controlCollection.Add(xpbVIPLevel);

            
            _scoreBox = new WndlessScorePictureBox();

            _scoreBox.Location = new Point(72, 256);
            // A score-box click opens a web page, and UpdateData(false) sets the text shown on
            // hover.
            _scoreBox.Click += new EventHandler(_scoreBox_Click);
            _scoreBox.Cursor = Cursors.Hand;

            // The portrait is added after the level icon. With the score box, the collection holds
            // three controls.
            _controlCollection.Add(xpbProtrait);
            _controlCollection.Add(_scoreBox);
        }

        /// <summary>
        /// 用户积分数，打开Web
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _scoreBox_Click(object sender, EventArgs e)
        {
            // The user's credentials are passed with the URL to the shell helper.
            ShellHelper.StartUrl(CurrentUser.Configuration.SystemSetting.SysClientSetting.NN_ScoreFaqUrl, CurrentUser.Credentials);
        }

        /// <summary>
        /// Windows Forms window load event processing procedure.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void BasicProfilieControl_Load(object sender, EventArgs e)
        {
            // This uses the same rule as the write-back path: editable only when the global
            // online-alert setting is AskMe.
            this.chkOnlineNotify.Enabled = this._iFrameworkWindow.AccountManager.CurrentUser.Configuration.UserSetting.OnlineNotify == (int)OnlineNotifyType.Special;
            // Without permission to edit this contact's user-set profile, the display-name box is
            // disabled. The online-alert checkbox follows only the global-setting rule above.
            if (!_contact.EnableEditUserSetProfile)
            {
                xTextBoxBackName.Enabled = false;
            }

            // Online alerts are hidden for Near, Mobile and Group contacts.
            if (_contact.Type == Zenmevio.Common.ContactType.Near || _contact.Type == Zenmevio.Common.ContactType.Mobile || _contact.Type == Zenmevio.Common.ContactType.Group)
            {
                chkOnlineNotify.Visible = false;
            }
            else
            {
                chkOnlineNotify.Visible = true;
            }
            // This overrides the visibility set in the constructor.
            xLabel5.Visible = _contact.EnableSpace;
            this.LinkFeike.Visible = _contact.EnableSpace;

            // Focus starts in the display-name box, the only editable text field on the panel.
            this.xTextBoxBackName.Focus();
        }

        private void on_menu_edit_copy(object sender, EventArgs e)
        {
            try
            {
                // Copy acts only on the nickname or mood-phrase box, chosen by focus. When neither
                // has focus, the click does nothing.
                ChatEditCtrlManager mng = null;
                if (txtNickname.Focused)
                {
                    mng = m_txtNicknameMng;
                }
                else if (xTextBoxMoodPhrase.Focused)
                {
                    mng = m_xTextBoxMoodPhraseMng;
                }
                if (mng != null)
                {
                    mng.DoCopy();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
        private void on_menu_edit_selectall(object sender, EventArgs e)
        {
            try
            {
                // Select-all works on the text boxes themselves rather than through their
                // managers, unlike copy.
                if (txtNickname.Focused)
                {
                    txtNickname.SelectAll();
                }
                else if (xTextBoxMoodPhrase.Focused)
                {
                    xTextBoxMoodPhrase.SelectAll();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Copy is enabled from whichever read-only box has focus. If neither has focus, the item
        /// keeps its previous state.
        /// </summary>
        private void on_menu_edit_opening(object sender, CancelEventArgs e)
        {
            try
            {
                ChatEditCtrlManager mng = null;
                if (txtNickname.Focused)
                {
                    mng = m_txtNicknameMng;
                }
                else if (xTextBoxMoodPhrase.Focused)
                {
                    mng = m_xTextBoxMoodPhraseMng;
                }
                if (mng != null)
                {
                    m_menu_edit_copy.Enabled = mng.CanCopy;
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
        private void on_menu_wedit_opening(object sender, CancelEventArgs e)
        {
            try
            {
                // Each item's enabled state comes from the display-name manager, whichever control
                // has focus.
                m_menu_wedit_undo.Enabled = m_xTextBoxBackNameMng.CanUndo;
                m_menu_wedit_cut.Enabled = m_xTextBoxBackNameMng.CanCut;
                m_menu_wedit_copy.Enabled = m_xTextBoxBackNameMng.CanCopy;
                m_menu_wedit_paste.Enabled = m_xTextBoxBackNameMng.CanPaste;
                // Delete uses the same condition as cut, because both need a selection in an
                // editable box.
                m_menu_wedit_delete.Enabled = m_xTextBoxBackNameMng.CanCut;
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void on_menu_wedit_undo(object sender, EventArgs e)
        {
            try
            {
                m_xTextBoxBackNameMng.DoUndo();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
        private void on_menu_wedit_cut(object sender, EventArgs e)
        {
            try
            {
                m_xTextBoxBackNameMng.DoCut();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
        private void on_menu_wedit_copy(object sender, EventArgs e)
        {
            try
            {
                m_xTextBoxBackNameMng.DoCopy();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
        private void on_menu_wedit_paste(object sender, EventArgs e)
        {
            try
            {
                m_xTextBoxBackNameMng.DoPaste();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
        private void on_menu_wedit_delete(object sender, EventArgs e)
        {
            try
            {
                // Delete clears the selection directly on the text box, without going through the
                // manager used for cut and paste.
                xTextBoxBackName.SelectedText = string.Empty;
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
        private void on_menu_wedit_selectall(object sender, EventArgs e)
        {
            try
            {
                xTextBoxBackName.SelectAll();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void xTextBoxGroupName_TextChanged(object sender, EventArgs e)
        {

        }

        private void btnSaveP_Click(object sender, EventArgs e)
        {
            // Only available when the constructor enabled this button from the contact's portrait
            // permission flag.
            PortraitExHelper.SaveContactPortrait(saveFileDialog, _contact, this);
        }

        private void btnUserP_Click(object sender, EventArgs e)
        {
            // Shares its enabled state with the save button, so both portrait actions are on or
            // off together.
            PortraitExHelper.UseContactPortrait(CurrentUser, _contact, _iFrameworkWindow, this);
        }

        private void LinkFeike_LinkClicked(object sender, EventArgs e)
        {
            _iFrameworkWindow.ContactManager.ViewContactFeike(_contact);
        }

        /// <summary>
        /// The designer wires this overload to LinkClicked; both overloads open the same space
        /// page.
        /// </summary>
        private void LinkFeike_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            _iFrameworkWindow.ContactManager.ViewContactFeike(this._contact);
        }

        /// <summary>
        /// 点击tone名称后显示该tone的具体信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void xLabelCrbt_Click(object sender, EventArgs e)
        {
            try
            {
                // The tip opens only for a non-empty tone name. The label bounds are turned into
                // screen coordinates so the tip form can be placed next to it.
                if (_contact.Presence.CrbtToMe != null && !(_contact.Presence.CrbtToMe.ToneName.Length == 0))
                {
                    Rectangle rect = this.RectangleToScreen(Rectangle.FromLTRB(this.xLabelCrbt.Left,
                        this.xLabelCrbt.Top, this.xLabelCrbt.Right, this.xLabelCrbt.Bottom));
                    // The tip form is shown beside the label for this contact and then raised
                    // above other windows.
                    Tip_Builder.Instance(this._iFrameworkWindow).ShowTipForm(this.FindForm(), rect, _contact);
                    Tip_Builder.Instance(this._iFrameworkWindow).TipForm.BringToFront();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void xLabel1_Click(object sender, EventArgs e)
        {

        }

        private void linkVIP_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            GotoVipWeb();
        }

        /// <summary>
        /// The level icon and the membership link lead to the same page for the contact's level.
        /// </summary>
        private void xpbVIPLevel_Click(object sender, EventArgs e)
        {
            GotoVipWeb();
        }

        /// <summary>
        /// 打开链接，根据用户会员等级打开不同的链接
        /// </summary>
        private void GotoVipWeb()
        {
            try
            {
                // Each membership level opens its own page, and plain users get an explanation
                // page. A level outside these cases opens nothing.
                switch (_contact.ValueAddedService.VipLevel)
                {
                    case VipLevel.VipLevel1:
                        // Levels 1 to 3 and None each map to a different web function, which is
                        // started with an empty argument.
                        FunctionHelper.StartFunc(WebFunction.CS_COM_COUPLE_NONE_VIP_WEB, string.Empty);
                        break;
                    case VipLevel.VipLevel2:
                        FunctionHelper.StartFunc(WebFunction.CS_COM_COUPLE_NET_VIP_WEB, string.Empty);
                        break;
                    case VipLevel.VipLevel3:
                        FunctionHelper.StartFunc(WebFunction.CS_COM_COUPLE_CARD_VIP_WEB, string.Empty);
                        break;
                    case VipLevel.None:
                        FunctionHelper.StartFunc(WebFunction.CS_COM_COUPLE_HOW_COME, string.Empty);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Unlike the menu handlers, which only log, errors here go to the framework
                // window's error handler.
                UiErrorHelper.HandExceptionSafely(_iFrameworkWindow, ex);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is the container passed to both menu_widget constructors in
            // InitializeComponent.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Lays out groupBoxMain at the top with the read-only profile fields, membership, score
        /// and tone labels, and gbSetting below it at y 293 with the display name and online-alert
        /// checkbox. The m_menu_redit menu serves the nickname and mood-phrase boxes, and
        /// m_menu_wedit serves the display-name box.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BasicProfilieControl));
            this.lblNickName_Nav = new XLabel();
            this.lblName_Nav = new XLabel();
            this.txtName = new XTextBox();
            this.lblSex_Nav = new XLabel();
            this.lblProvinceCity_Nav = new XLabel();
            this.label3 = new XLabel();
            this.xTextBoxBackName = new ChatRichTextBox();
            this.m_menu_wedit = new menu_widget(this.components);
            this.m_menu_wedit_undo = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_menu_wedit_cut = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menu_wedit_copy = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menu_wedit_paste = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menu_wedit_delete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_menu_wedit_selectall = new System.Windows.Forms.ToolStripMenuItem();
            this.chkOnlineNotify = new System.Windows.Forms.CheckBox();
            this.txtNickname = new ChatRichTextBox();
            this.m_menu_redit = new menu_widget(this.components);
            this.m_menu_edit_copy = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menu_edit_selectall = new System.Windows.Forms.ToolStripMenuItem();
            this.label6 = new XLabel();
            this.xTextBoxMoodPhrase = new ChatRichTextBox();
            this.xLabel1 = new XLabel();
            this.xTextBoxGroupName = new XTextBox();
            this.groupBoxMain = new System.Windows.Forms.GroupBox();
            this.xtbCountry = new XTextBox();
            this.lblProvinceCity_Country = new XLabel();
            this.linkVIP = new System.Windows.Forms.LinkLabel();
            this.xLabel4 = new XLabel();
            this.xLabelCrbt = new XLabel();
            this.pbCrbt = new System.Windows.Forms.PictureBox();
            this.btnSaveP = new XButton();
            this.btnUserP = new XButton();
            this.cboGender = new XComboBox();
            this.xLabel3 = new XLabel();
            this.xLabel2 = new XLabel();
            this.xtbCity = new XTextBox();
            this.xtbProvince = new XTextBox();
            this.xLabel5 = new XLabel();
            this.LinkFeike = new System.Windows.Forms.LinkLabel();
            this.gbSetting = new System.Windows.Forms.GroupBox();
            this.xLabelSysAlert = new XLabel();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.m_menu_wedit.SuspendLayout();
            this.m_menu_redit.SuspendLayout();
            this.groupBoxMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbCrbt)).BeginInit();
            this.gbSetting.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblNickName_Nav
            // 
            this.lblNickName_Nav.AutoSize = true;
            this.lblNickName_Nav.BorderColor = System.Drawing.Color.Empty;
            this.lblNickName_Nav.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lblNickName_Nav.Location = new System.Drawing.Point(28, 21);
            this.lblNickName_Nav.Name = "lblNickName_Nav";
            this.lblNickName_Nav.Size = new System.Drawing.Size(35, 12);
            this.lblNickName_Nav.TabIndex = 21;
            this.lblNickName_Nav.Text = "昵称:";
            this.lblNickName_Nav.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblNickName_Nav.UseMnemonic = false;
            // 
            // lblName_Nav
            // 
            this.lblName_Nav.AutoSize = true;
            this.lblName_Nav.BorderColor = System.Drawing.Color.Empty;
            this.lblName_Nav.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lblName_Nav.Location = new System.Drawing.Point(28, 44);
            this.lblName_Nav.Name = "lblName_Nav";
            this.lblName_Nav.Size = new System.Drawing.Size(35, 12);
            this.lblName_Nav.TabIndex = 21;
            this.lblName_Nav.Text = "姓名:";
            this.lblName_Nav.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblName_Nav.UseMnemonic = false;
            // 
            // txtName
            // 
            this.txtName.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.txtName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtName.EmptyTextTip = "";
            this.txtName.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.txtName.Location = new System.Drawing.Point(72, 41);
            this.txtName.MaxLength = 64;
            this.txtName.Name = "txtName";
            this.txtName.ReadOnly = true;
            this.txtName.Size = new System.Drawing.Size(151, 21);
            this.txtName.TabIndex = 1;
            this.txtName.TipText = null;
            // 
            // lblSex_Nav
            // 
            this.lblSex_Nav.AutoSize = true;
            this.lblSex_Nav.BorderColor = System.Drawing.Color.Empty;
            this.lblSex_Nav.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lblSex_Nav.Location = new System.Drawing.Point(28, 69);
            this.lblSex_Nav.Name = "lblSex_Nav";
            this.lblSex_Nav.Size = new System.Drawing.Size(35, 12);
            this.lblSex_Nav.TabIndex = 21;
            this.lblSex_Nav.Text = "性别:";
            this.lblSex_Nav.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSex_Nav.UseMnemonic = false;
            // 
            // lblProvinceCity_Nav
            // 
            this.lblProvinceCity_Nav.AutoSize = true;
            this.lblProvinceCity_Nav.BorderColor = System.Drawing.Color.Empty;
            this.lblProvinceCity_Nav.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lblProvinceCity_Nav.Location = new System.Drawing.Point(28, 117);
            this.lblProvinceCity_Nav.Name = "lblProvinceCity_Nav";
            this.lblProvinceCity_Nav.Size = new System.Drawing.Size(35, 12);
            this.lblProvinceCity_Nav.TabIndex = 21;
            this.lblProvinceCity_Nav.Text = "省份:";
            this.lblProvinceCity_Nav.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblProvinceCity_Nav.UseMnemonic = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BorderColor = System.Drawing.Color.Empty;
            this.label3.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.label3.Location = new System.Drawing.Point(22, 23);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(59, 12);
            this.label3.TabIndex = 28;
            this.label3.Text = "显示名称:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label3.UseMnemonic = false;
            // 
            // xTextBoxBackName
            // 
            this.xTextBoxBackName.BackColor = System.Drawing.Color.White;
            this.xTextBoxBackName.BorderColor = System.Drawing.Color.Silver;
            this.xTextBoxBackName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xTextBoxBackName.ContextMenuStrip = this.m_menu_wedit;
            this.xTextBoxBackName.Location = new System.Drawing.Point(92, 18);
            this.xTextBoxBackName.MaxLength = 64;
            this.xTextBoxBackName.Multiline = false;
            this.xTextBoxBackName.Name = "xTextBoxBackName";
            this.xTextBoxBackName.Size = new System.Drawing.Size(149, 19);
            this.xTextBoxBackName.SupportDualFont = false;
            this.xTextBoxBackName.TabIndex = 0;
            this.xTextBoxBackName.Text = "";
            this.xTextBoxBackName.TextEx = "";
            this.xTextBoxBackName.Transparent = false;
            this.xTextBoxBackName.VscrollBar = null;
            // 
            // m_menu_wedit
            // 
            this.m_menu_wedit.drop_to_down = true;
            this.m_menu_wedit.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_menu_wedit_undo,
            this.toolStripSeparator1,
            this.m_menu_wedit_cut,
            this.m_menu_wedit_copy,
            this.m_menu_wedit_paste,
            this.m_menu_wedit_delete,
            this.toolStripSeparator2,
            this.m_menu_wedit_selectall});
            this.m_menu_wedit.Name = "m_menu_wedit";
            this.m_menu_wedit.OwnerObject = null;
            this.m_menu_wedit.ShowImageMargin = false;
            this.m_menu_wedit.Size = new System.Drawing.Size(88, 148);
            this.m_menu_wedit.UseMnemonic = true;
            this.m_menu_wedit.Opening += new System.ComponentModel.CancelEventHandler(this.on_menu_wedit_opening);
            // 
            // m_menu_wedit_undo
            // 
            this.m_menu_wedit_undo.Name = "m_menu_wedit_undo";
            this.m_menu_wedit_undo.Size = new System.Drawing.Size(87, 22);
            this.m_menu_wedit_undo.Text = "撤消(&U)";
            this.m_menu_wedit_undo.Click += new System.EventHandler(this.on_menu_wedit_undo);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(84, 6);
            // 
            // m_menu_wedit_cut
            // 
            this.m_menu_wedit_cut.Name = "m_menu_wedit_cut";
            this.m_menu_wedit_cut.Size = new System.Drawing.Size(87, 22);
            this.m_menu_wedit_cut.Text = "剪切(&T)";
            this.m_menu_wedit_cut.Click += new System.EventHandler(this.on_menu_wedit_cut);
            // 
            // m_menu_wedit_copy
            // 
            this.m_menu_wedit_copy.Name = "m_menu_wedit_copy";
            this.m_menu_wedit_copy.Size = new System.Drawing.Size(87, 22);
            this.m_menu_wedit_copy.Text = "复制(&C)";
            this.m_menu_wedit_copy.Click += new System.EventHandler(this.on_menu_wedit_copy);
            // 
            // m_menu_wedit_paste
            // 
            this.m_menu_wedit_paste.Name = "m_menu_wedit_paste";
            this.m_menu_wedit_paste.Size = new System.Drawing.Size(87, 22);
            this.m_menu_wedit_paste.Text = "粘贴(&P)";
            this.m_menu_wedit_paste.Click += new System.EventHandler(this.on_menu_wedit_paste);
            // 
            // m_menu_wedit_delete
            // 
            this.m_menu_wedit_delete.Name = "m_menu_wedit_delete";
            this.m_menu_wedit_delete.Size = new System.Drawing.Size(87, 22);
            this.m_menu_wedit_delete.Text = "删除(&D)";
            this.m_menu_wedit_delete.Click += new System.EventHandler(this.on_menu_wedit_delete);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(84, 6);
            // 
            // m_menu_wedit_selectall
            // 
            this.m_menu_wedit_selectall.Name = "m_menu_wedit_selectall";
            this.m_menu_wedit_selectall.Size = new System.Drawing.Size(87, 22);
            this.m_menu_wedit_selectall.Text = "全选(&A)";
            this.m_menu_wedit_selectall.Click += new System.EventHandler(this.on_menu_wedit_selectall);
            // 
            // chkOnlineNotify
            // 
            this.chkOnlineNotify.AutoSize = true;
            this.chkOnlineNotify.Checked = true;
            this.chkOnlineNotify.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkOnlineNotify.Location = new System.Drawing.Point(25, 45);
            this.chkOnlineNotify.Name = "chkOnlineNotify";
            this.chkOnlineNotify.Size = new System.Drawing.Size(120, 16);
            this.chkOnlineNotify.TabIndex = 1;
            this.chkOnlineNotify.Text = "显示好友上线通知";
            this.chkOnlineNotify.UseVisualStyleBackColor = true;
            // 
            // txtNickname
            // 
            this.txtNickname.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.txtNickname.BorderColor = System.Drawing.Color.Silver;
            this.txtNickname.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtNickname.ContextMenuStrip = this.m_menu_redit;
            this.txtNickname.Location = new System.Drawing.Point(72, 18);
            this.txtNickname.Multiline = false;
            this.txtNickname.Name = "txtNickname";
            this.txtNickname.ReadOnly = true;
            this.txtNickname.Size = new System.Drawing.Size(151, 19);
            this.txtNickname.SupportDualFont = false;
            this.txtNickname.TabIndex = 0;
            this.txtNickname.Text = "";
            this.txtNickname.TextEx = "";
            this.txtNickname.Transparent = false;
            this.txtNickname.VscrollBar = null;
            // 
            // m_menu_redit
            // 
            this.m_menu_redit.drop_to_down = true;
            this.m_menu_redit.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_menu_edit_copy,
            this.m_menu_edit_selectall});
            this.m_menu_redit.Name = "m_menu_edit";
            this.m_menu_redit.OwnerObject = null;
            this.m_menu_redit.ShowImageMargin = false;
            this.m_menu_redit.Size = new System.Drawing.Size(88, 48);
            this.m_menu_redit.UseMnemonic = true;
            this.m_menu_redit.Opening += new System.ComponentModel.CancelEventHandler(this.on_menu_edit_opening);
            // 
            // m_menu_edit_copy
            // 
            this.m_menu_edit_copy.Name = "m_menu_edit_copy";
            this.m_menu_edit_copy.Size = new System.Drawing.Size(87, 22);
            this.m_menu_edit_copy.Text = "复制(&C)";
            this.m_menu_edit_copy.Click += new System.EventHandler(this.on_menu_edit_copy);
            // 
            // m_menu_edit_selectall
            // 
            this.m_menu_edit_selectall.Name = "m_menu_edit_selectall";
            this.m_menu_edit_selectall.Size = new System.Drawing.Size(87, 22);
            this.m_menu_edit_selectall.Text = "全选(&A)";
            this.m_menu_edit_selectall.Click += new System.EventHandler(this.on_menu_edit_selectall);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BorderColor = System.Drawing.Color.Empty;
            this.label6.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.label6.Location = new System.Drawing.Point(4, 168);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(59, 12);
            this.label6.TabIndex = 37;
            this.label6.Text = "心情短语:";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label6.UseMnemonic = false;
            // 
            // xTextBoxMoodPhrase
            // 
            this.xTextBoxMoodPhrase.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.xTextBoxMoodPhrase.BorderColor = System.Drawing.Color.Silver;
            this.xTextBoxMoodPhrase.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xTextBoxMoodPhrase.ContextMenuStrip = this.m_menu_redit;
            this.xTextBoxMoodPhrase.DetectUrls = false;
            this.xTextBoxMoodPhrase.Location = new System.Drawing.Point(72, 165);
            this.xTextBoxMoodPhrase.MaxLength = 500;
            this.xTextBoxMoodPhrase.Name = "xTextBoxMoodPhrase";
            this.xTextBoxMoodPhrase.ReadOnly = true;
            this.xTextBoxMoodPhrase.Size = new System.Drawing.Size(271, 37);
            this.xTextBoxMoodPhrase.SupportDualFont = false;
            this.xTextBoxMoodPhrase.TabIndex = 8;
            this.xTextBoxMoodPhrase.Text = "";
            this.xTextBoxMoodPhrase.TextEx = "";
            this.xTextBoxMoodPhrase.Transparent = false;
            this.xTextBoxMoodPhrase.VscrollBar = null;
            // 
            // xLabel1
            // 
            this.xLabel1.AutoSize = true;
            this.xLabel1.BorderColor = System.Drawing.Color.Empty;
            this.xLabel1.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel1.Location = new System.Drawing.Point(16, 210);
            this.xLabel1.Name = "xLabel1";
            this.xLabel1.Size = new System.Drawing.Size(47, 12);
            this.xLabel1.TabIndex = 39;
            this.xLabel1.Text = "所属组:";
            this.xLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.xLabel1.UseMnemonic = false;
            this.xLabel1.Click += new System.EventHandler(this.xLabel1_Click);
            // 
            // xTextBoxGroupName
            // 
            this.xTextBoxGroupName.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.xTextBoxGroupName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xTextBoxGroupName.EmptyTextTip = "";
            this.xTextBoxGroupName.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xTextBoxGroupName.Location = new System.Drawing.Point(72, 209);
            this.xTextBoxGroupName.MaxLength = 64;
            this.xTextBoxGroupName.Name = "xTextBoxGroupName";
            this.xTextBoxGroupName.ReadOnly = true;
            this.xTextBoxGroupName.Size = new System.Drawing.Size(271, 21);
            this.xTextBoxGroupName.TabIndex = 9;
            this.xTextBoxGroupName.TipText = null;
            this.xTextBoxGroupName.TextChanged += new System.EventHandler(this.xTextBoxGroupName_TextChanged);
            // 
            // groupBoxMain
            // 
            this.groupBoxMain.Controls.Add(this.xtbCountry);
            this.groupBoxMain.Controls.Add(this.lblProvinceCity_Country);
            this.groupBoxMain.Controls.Add(this.linkVIP);
            this.groupBoxMain.Controls.Add(this.xLabel4);
            this.groupBoxMain.Controls.Add(this.xLabelCrbt);
            this.groupBoxMain.Controls.Add(this.pbCrbt);
            this.groupBoxMain.Controls.Add(this.btnSaveP);
            this.groupBoxMain.Controls.Add(this.btnUserP);
            this.groupBoxMain.Controls.Add(this.cboGender);
            this.groupBoxMain.Controls.Add(this.xTextBoxGroupName);
            this.groupBoxMain.Controls.Add(this.xLabel3);
            this.groupBoxMain.Controls.Add(this.xLabel1);
            this.groupBoxMain.Controls.Add(this.txtNickname);
            this.groupBoxMain.Controls.Add(this.lblNickName_Nav);
            this.groupBoxMain.Controls.Add(this.lblName_Nav);
            this.groupBoxMain.Controls.Add(this.xTextBoxMoodPhrase);
            this.groupBoxMain.Controls.Add(this.lblSex_Nav);
            this.groupBoxMain.Controls.Add(this.label6);
            this.groupBoxMain.Controls.Add(this.xLabel2);
            this.groupBoxMain.Controls.Add(this.lblProvinceCity_Nav);
            this.groupBoxMain.Controls.Add(this.xtbCity);
            this.groupBoxMain.Controls.Add(this.xtbProvince);
            this.groupBoxMain.Controls.Add(this.txtName);
            this.groupBoxMain.Controls.Add(this.xLabel5);
            this.groupBoxMain.Controls.Add(this.LinkFeike);
            this.groupBoxMain.Location = new System.Drawing.Point(3, 3);
            this.groupBoxMain.Name = "groupBoxMain";
            this.groupBoxMain.Size = new System.Drawing.Size(364, 284);
            this.groupBoxMain.TabIndex = 41;
            this.groupBoxMain.TabStop = false;
            this.groupBoxMain.Text = "飞信信息";
            // 
            // xtbCountry
            // 
            this.xtbCountry.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.xtbCountry.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xtbCountry.EmptyTextTip = "";
            this.xtbCountry.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtbCountry.Location = new System.Drawing.Point(72, 90);
            this.xtbCountry.MaxLength = 64;
            this.xtbCountry.Name = "xtbCountry";
            this.xtbCountry.ReadOnly = true;
            this.xtbCountry.Size = new System.Drawing.Size(151, 21);
            this.xtbCountry.TabIndex = 3;
            this.xtbCountry.TipText = null;
            // 
            // lblProvinceCity_Country
            // 
            this.lblProvinceCity_Country.BorderColor = System.Drawing.Color.Empty;
            this.lblProvinceCity_Country.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lblProvinceCity_Country.Location = new System.Drawing.Point(28, 93);
            this.lblProvinceCity_Country.Name = "lblProvinceCity_Country";
            this.lblProvinceCity_Country.Size = new System.Drawing.Size(35, 12);
            this.lblProvinceCity_Country.TabIndex = 60;
            this.lblProvinceCity_Country.Text = "国家:";
            this.lblProvinceCity_Country.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // linkVIP
            // 
            this.linkVIP.Location = new System.Drawing.Point(287, 236);
            this.linkVIP.Name = "linkVIP";
            this.linkVIP.Size = new System.Drawing.Size(58, 12);
            this.linkVIP.TabIndex = 11;
            this.linkVIP.TabStop = true;
            this.linkVIP.Text = "未开通";
            this.linkVIP.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkVIP_LinkClicked);
            // 
            // xLabel4
            // 
            this.xLabel4.AutoSize = true;
            this.xLabel4.BorderColor = System.Drawing.Color.Empty;
            this.xLabel4.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel4.Location = new System.Drawing.Point(223, 236);
            this.xLabel4.Name = "xLabel4";
            this.xLabel4.Size = new System.Drawing.Size(35, 12);
            this.xLabel4.TabIndex = 57;
            this.xLabel4.Text = "会员:";
            this.xLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.xLabel4.UseMnemonic = false;
            // 
            // xLabelCrbt
            // 
            this.xLabelCrbt.AutoEllipsis = true;
            this.xLabelCrbt.BorderColor = System.Drawing.Color.Empty;
            this.xLabelCrbt.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabelCrbt.Cursor = System.Windows.Forms.Cursors.Hand;
            this.xLabelCrbt.Font = this.Font;
            this.xLabelCrbt.ForeColor = System.Drawing.Color.Blue;
            this.xLabelCrbt.Location = new System.Drawing.Point(256, 263);
            this.xLabelCrbt.Name = "xLabelCrbt";
            this.xLabelCrbt.Size = new System.Drawing.Size(99, 11);
            this.xLabelCrbt.TabIndex = 9;
            this.xLabelCrbt.Text = "CrbtToMe";
            this.xLabelCrbt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.xLabelCrbt.UseMnemonic = false;
            this.xLabelCrbt.Visible = false;
            this.xLabelCrbt.Click += new System.EventHandler(this.xLabelCrbt_Click);
            // 
            // pbCrbt
            // 
            this.pbCrbt.Location = new System.Drawing.Point(227, 261);
            this.pbCrbt.Name = "pbCrbt";
            this.pbCrbt.Size = new System.Drawing.Size(16, 15);
            this.pbCrbt.TabIndex = 43;
            this.pbCrbt.TabStop = false;
            // 
            // btnSaveP
            // 
            this.btnSaveP.AutoArrangementX = true;
            this.btnSaveP.AutoSizeToImage = false;
            this.btnSaveP.BackColor = System.Drawing.Color.Transparent;
            this.btnSaveP.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSaveP.BackgroundImage")));
            this.btnSaveP.BackgroundImageDisable = ((System.Drawing.Image)(resources.GetObject("btnSaveP.BackgroundImageDisable")));
            this.btnSaveP.BackgroundImageDown = ((System.Drawing.Image)(resources.GetObject("btnSaveP.BackgroundImageDown")));
            this.btnSaveP.BackgroundImageHover = ((System.Drawing.Image)(resources.GetObject("btnSaveP.BackgroundImageHover")));
            this.btnSaveP.ChangeSkin = false;
            this.btnSaveP.Location = new System.Drawing.Point(246, 124);
            this.btnSaveP.Name = "btnSaveP";
            this.btnSaveP.Size = new System.Drawing.Size(40, 21);
            this.btnSaveP.TabIndex = 6;
            this.btnSaveP.Text = "保存";
            this.btnSaveP.UseVisualStyleBackColor = false;
            this.btnSaveP.Click += new System.EventHandler(this.btnSaveP_Click);
            // 
            // btnUserP
            // 
            this.btnUserP.AutoArrangementX = true;
            this.btnUserP.AutoSizeToImage = false;
            this.btnUserP.BackColor = System.Drawing.Color.Transparent;
            this.btnUserP.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnUserP.BackgroundImage")));
            this.btnUserP.BackgroundImageDisable = ((System.Drawing.Image)(resources.GetObject("btnUserP.BackgroundImageDisable")));
            this.btnUserP.BackgroundImageDown = ((System.Drawing.Image)(resources.GetObject("btnUserP.BackgroundImageDown")));
            this.btnUserP.BackgroundImageHover = ((System.Drawing.Image)(resources.GetObject("btnUserP.BackgroundImageHover")));
            this.btnUserP.ChangeSkin = false;
            this.btnUserP.Location = new System.Drawing.Point(292, 124);
            this.btnUserP.Name = "btnUserP";
            this.btnUserP.Size = new System.Drawing.Size(42, 21);
            this.btnUserP.TabIndex = 7;
            this.btnUserP.Text = "使用";
            this.btnUserP.UseVisualStyleBackColor = false;
            this.btnUserP.Click += new System.EventHandler(this.btnUserP_Click);
            // 
            // cboGender
            // 
            this.cboGender.BackColor = System.Drawing.Color.White;
            this.cboGender.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboGender.EmptyTextTip = "";
            this.cboGender.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.cboGender.Enabled = false;
            this.cboGender.FormattingEnabled = true;
            this.cboGender.Items.AddRange(new object[] {
            "男",
            "女",
            "未公开"});
            this.cboGender.Location = new System.Drawing.Point(72, 66);
            this.cboGender.Name = "cboGender";
            this.cboGender.Size = new System.Drawing.Size(151, 20);
            this.cboGender.TabIndex = 2;
            // 
            // xLabel3
            // 
            this.xLabel3.AutoSize = true;
            this.xLabel3.BorderColor = System.Drawing.Color.Empty;
            this.xLabel3.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel3.Location = new System.Drawing.Point(28, 236);
            this.xLabel3.Name = "xLabel3";
            this.xLabel3.Size = new System.Drawing.Size(35, 12);
            this.xLabel3.TabIndex = 39;
            this.xLabel3.Text = "等级:";
            this.xLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.xLabel3.UseMnemonic = false;
            // 
            // xLabel2
            // 
            this.xLabel2.AutoSize = true;
            this.xLabel2.BorderColor = System.Drawing.Color.Empty;
            this.xLabel2.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel2.Location = new System.Drawing.Point(28, 142);
            this.xLabel2.Name = "xLabel2";
            this.xLabel2.Size = new System.Drawing.Size(35, 12);
            this.xLabel2.TabIndex = 21;
            this.xLabel2.Text = "城市:";
            this.xLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.xLabel2.UseMnemonic = false;
            // 
            // xtbCity
            // 
            this.xtbCity.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.xtbCity.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xtbCity.EmptyTextTip = "";
            this.xtbCity.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtbCity.Location = new System.Drawing.Point(72, 140);
            this.xtbCity.MaxLength = 64;
            this.xtbCity.Name = "xtbCity";
            this.xtbCity.ReadOnly = true;
            this.xtbCity.Size = new System.Drawing.Size(151, 21);
            this.xtbCity.TabIndex = 5;
            this.xtbCity.TipText = null;
            // 
            // xtbProvince
            // 
            this.xtbProvince.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.xtbProvince.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xtbProvince.EmptyTextTip = "";
            this.xtbProvince.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtbProvince.Location = new System.Drawing.Point(72, 115);
            this.xtbProvince.MaxLength = 64;
            this.xtbProvince.Name = "xtbProvince";
            this.xtbProvince.ReadOnly = true;
            this.xtbProvince.Size = new System.Drawing.Size(151, 21);
            this.xtbProvince.TabIndex = 4;
            this.xtbProvince.TipText = null;
            // 
            // xLabel5
            // 
            this.xLabel5.AutoSize = true;
            this.xLabel5.BorderColor = System.Drawing.Color.Empty;
            this.xLabel5.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel5.Location = new System.Drawing.Point(28, 261);
            this.xLabel5.Name = "xLabel5";
            this.xLabel5.Size = new System.Drawing.Size(35, 12);
            this.xLabel5.TabIndex = 39;
            this.xLabel5.Text = "空间:";
            this.xLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.xLabel5.UseMnemonic = false;
            // 
            // LinkFeike
            // 
            this.LinkFeike.Location = new System.Drawing.Point(72, 261);
            this.LinkFeike.Name = "LinkFeike";
            this.LinkFeike.Size = new System.Drawing.Size(58, 12);
            this.LinkFeike.TabIndex = 10;
            this.LinkFeike.TabStop = true;
            this.LinkFeike.Text = "进入空间";
            this.LinkFeike.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkFeike_LinkClicked);
            // 
            // gbSetting
            // 
            this.gbSetting.Controls.Add(this.xLabelSysAlert);
            this.gbSetting.Controls.Add(this.chkOnlineNotify);
            this.gbSetting.Controls.Add(this.xTextBoxBackName);
            this.gbSetting.Controls.Add(this.label3);
            this.gbSetting.Location = new System.Drawing.Point(3, 293);
            this.gbSetting.Name = "gbSetting";
            this.gbSetting.Size = new System.Drawing.Size(364, 67);
            this.gbSetting.TabIndex = 42;
            this.gbSetting.TabStop = false;
            this.gbSetting.Text = "设置";
            // 
            // xLabelSysAlert
            // 
            this.xLabelSysAlert.AutoSize = true;
            this.xLabelSysAlert.BorderColor = System.Drawing.Color.Empty;
            this.xLabelSysAlert.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabelSysAlert.Cursor = System.Windows.Forms.Cursors.Hand;
            this.xLabelSysAlert.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xLabelSysAlert.ForeColor = System.Drawing.Color.Green;
            this.xLabelSysAlert.Location = new System.Drawing.Point(146, 47);
            this.xLabelSysAlert.Name = "xLabelSysAlert";
            this.xLabelSysAlert.Size = new System.Drawing.Size(209, 12);
            this.xLabelSysAlert.TabIndex = 2;
            this.xLabelSysAlert.Text = "你已经在系统设置中允许好友上线通知";
            this.xLabelSysAlert.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.xLabelSysAlert.UseMnemonic = false;
            this.xLabelSysAlert.Visible = false;
            // 
            // BasicProfilieControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.groupBoxMain);
            this.Controls.Add(this.gbSetting);
            this.Name = "BasicProfilieControl";
            this.Size = new System.Drawing.Size(370, 378);
            this.Load += new System.EventHandler(this.BasicProfilieControl_Load);
            this.m_menu_wedit.ResumeLayout(false);
            this.m_menu_redit.ResumeLayout(false);
            this.groupBoxMain.ResumeLayout(false);
            this.groupBoxMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbCrbt)).EndInit();
            this.gbSetting.ResumeLayout(false);
            this.gbSetting.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Container handed to both context menus and disposed in Dispose when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private XLabel lblNickName_Nav;
        private XLabel lblName_Nav;
        /// <summary>
        /// Read-only in the designer, yet CheckUserInput checks its trimmed length against 64.
        /// </summary>
        private XTextBox txtName;
        private XLabel lblSex_Nav;
        private XLabel lblProvinceCity_Nav;
        private XLabel label3;
        /// <summary>
        /// The only editable text box. Its 64-character limit is set both in the designer and in
        /// the constructor.
        /// </summary>
        private ChatRichTextBox xTextBoxBackName;
        /// <summary>
        /// Checked by default in the designer. UpdateData(false) sets its real state, and Load sets
        /// whether it is enabled and visible.
        /// </summary>
        private System.Windows.Forms.CheckBox chkOnlineNotify;
        private ChatRichTextBox txtNickname;
        private XLabel label6;
        private ChatRichTextBox xTextBoxMoodPhrase;
        private menu_widget m_menu_redit;
        private System.Windows.Forms.ToolStripMenuItem m_menu_edit_copy;
        private System.Windows.Forms.ToolStripMenuItem m_menu_edit_selectall;
        private menu_widget m_menu_wedit;
        private System.Windows.Forms.ToolStripMenuItem m_menu_wedit_undo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem m_menu_wedit_cut;
        private System.Windows.Forms.ToolStripMenuItem m_menu_wedit_copy;
        private System.Windows.Forms.ToolStripMenuItem m_menu_wedit_paste;
        private System.Windows.Forms.ToolStripMenuItem m_menu_wedit_delete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem m_menu_wedit_selectall;
        private XLabel xLabel1;
        private XTextBox xTextBoxGroupName;
        private System.Windows.Forms.GroupBox groupBoxMain;
        /// <summary>
        /// Disabled in the designer. Only its SelectedIndex is set, from the contact's gender.
        /// </summary>
        private XComboBox cboGender;
        private XLabel xLabel2;
        private XTextBox xtbCity;
        private XTextBox xtbProvince;
        private XButton btnSaveP;
        private XButton btnUserP;
        private XLabel xLabelCrbt;
        private System.Windows.Forms.PictureBox pbCrbt;
        private System.Windows.Forms.GroupBox gbSetting;
        private XLabel xLabelSysAlert;
        /// <summary>
        /// Handed to the portrait helper when the save button is clicked.
        /// </summary>
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private XLabel xLabel3;
        private XLabel xLabel5;
        private System.Windows.Forms.LinkLabel LinkFeike;
        /// <summary>
        /// Text and colour come from the membership level in UpdateData(false). The designer text
        /// shows only until that first runs.
        /// </summary>
        private System.Windows.Forms.LinkLabel linkVIP;
        private XLabel xLabel4;
        private XLabel lblProvinceCity_Country;
        /// <summary>
        /// Shows the nationality read from the region object after CodeToUserRegionInfo fills it.
        /// </summary>
        private XTextBox xtbCountry;
    }
}
