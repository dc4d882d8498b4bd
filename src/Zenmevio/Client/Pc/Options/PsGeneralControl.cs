/*
 * Edits the current account's profile as one options page: nickname and mood phrase in rich boxes
 * driven by ChatEditCtrlManager, plus gender, birthday and age, blood type, birthday visibility
 * and a country, province and city region. It also shows read-only score, membership and portrait
 * displays. UpdateData(false) copies the user's values into the controls, and UpdateData(true)
 * validates them with CheckUserInput and writes them back as ProposedValue entries; both end by
 * clearing Modified, which the change handlers otherwise set. The region boxes cascade through the
 * shared area tree, with the country handler setting IsEmptyProvince for the province handler to
 * read. The age box and the birthday control rewrite each other under the
 * _duringAgeOrBirthdayChanging flag, and the user's portrait and score events are attached in
 * OnLoad and detached in OnHandleDestroyed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using WelreTia;
using Core = WelreTia;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Resource;
using Zenmevio.Utils;
using Zenmevio.Common;
using Zenmevio.Client.Pc.Utils;
using Zenmevio.Client.Pc.WndlessControls;

namespace Zenmevio.Client.Pc.Options
{
    /// <summary>
    /// An options page built on OptionsControlBase. UpdateData(false) fills it from the current
    /// user, UpdateData(true) writes it back after CheckUserInput passes, and Modified records
    /// edits made between the two. Designer controls, windowless controls on groupBoxMain, the
    /// region cascade and the age and birthday pair all share the user returned by ActiveUser.
    /// </summary>
    internal class PsGeneralControl : OptionsControlBase
    {
        /// <summary>
        /// Windowless portrait at (285, 25) in groupBoxMain coordinates, drawn through
        /// _controlCollection instead of being a child control. UpdateData sets its Portrait and
        /// VIPIcon, a PropertiesChanged event carrying "Portrait" fades in a new picture, and a
        /// click opens the portrait dialog.
        /// </summary>
        private WndlessPortrait xpbProtrait;
        /// <summary>
        /// Created over groupBoxMain in InitializeWndlessControl and holding the portrait,
        /// membership and score pictures, so it must exist before any of them is added.
        /// </summary>
        private WndlessControlCollection _controlCollection;

        /// <summary>
        /// Membership icon. Each load disposes the previous Image before assigning a new one from
        /// resources, and Enabled tells a member (clickable) from an ordinary user (disabled).
        /// </summary>
        private WndlessPictureBox xpbVIPLevel;

        /// <summary>
        /// 积分图片对象
        /// </summary>
        private WndlessScorePictureBox xpbScore;

        /// <summary>
        /// Wraps txtMoodPharse. CheckUserInput and the save path read the manager's Text rather
        /// than the box's own Text, and the load path refills the box through AddRichTextString.
        /// </summary>
        private ChatEditCtrlManager m_txtMoodPharseMng;
        /// <summary>
        /// Wraps textBoxNickname in the same way as the mood manager. The nickname is validated and
        /// saved from this manager's Text after trimming.
        /// </summary>
        private ChatEditCtrlManager m_textBoxNicknameMng;
        /// <summary>
        /// Static, so it is shared by every instance and read once from the provider. Values holds
        /// the countries, SubArea is keyed by country key, and each country's SubArea is keyed by
        /// province key, or by the country key plus "NullProvince".
        /// </summary>
        private static readonly AdministrativeAreaTree areaTree = WorldAdminAreaDataProvider.Instance.Tree;

        /// <summary>
        /// Gives access to the account manager behind ActiveUser, to the message box used for error
        /// 406, and to the context passed to UiErrorHelper.
        /// </summary>
        private IFrameworkWindow _frameworkWnd;
        /// <summary>
        /// Written only by the country handler and read by the province handler. It describes the
        /// country selected most recently, so the province handler depends on the country handler
        /// having run first for that country.
        /// </summary>
        private bool IsEmptyProvince = false;

        #region private ActiveUser
        /// <summary>
        /// Read through the account manager on every access, not cached, so it follows whichever
        /// user the account manager currently holds.
        /// </summary>
        private Core.User ActiveUser
        {
            get { return _frameworkWnd.AccountManager.CurrentUser; }
        }
        #endregion

        //支持个性化是生日可见
        public PsGeneralControl(IFrameworkWindow frameworkWnd, bool showPer)
            : this(frameworkWnd)
        {
            // Passing false hides the birthday permission combo.
            if (!showPer)
            {
                // Runs after the chained constructor has finished, so the permission combo already
                // exists and is already bound.
                xcbPerBirthday.Visible = false;
            }
        }

        /// <summary>
        /// Setup order is designer controls first, then the windowless controls drawn on
        /// groupBoxMain, then the handlers. A failure while setting up the rich-text managers is
        /// logged, and the rest of setup continues.
        /// </summary>
        public PsGeneralControl(IFrameworkWindow frameworkWnd)
        {
            // Stored before InitializeComponent because setup further down reads the account
            // manager through it, including the lite-user check at the end of this constructor.
            _frameworkWnd = frameworkWnd;
            InitializeComponent();
            // Needs groupBoxMain, which InitializeComponent creates on the line above.
            InitializeWndlessControl();

            // These four cascade and lazy-binding handlers are attached here rather than in
            // handleUiEvent, and removeUiEvent detaches them again.
            comboBoxCountry.SelectedValueChanged += new EventHandler(comboBoxCountry_SelectedValueChanged);
            comboBoxProvince.SelectedValueChanged += new EventHandler(comboBoxProvince_SelectedValueChanged);
            comboBoxCity.SelectedValueChanged += new EventHandler(comboBoxCity_SelectedValueChanged);
            comboBoxCountry.DropDown += new EventHandler(comboBoxCountry_DropDown);
            // The profile box stays out of view, but CheckUserInput still checks its length and
            // uiData_Changed still tracks its text.
            textBoxProfile.Visible = false;

            AsyncBizOperation op = new AsyncBizOperation();
            op.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);
            
            try
            {
                // Disables the two separators before any of the edit menu's items can be opened.
                init_menu();
                m_txtMoodPharseMng = new ChatEditCtrlManager(txtMoodPharse, false);
                txtMoodPharse.MouseDown += new MouseEventHandler(on_richedit_mousedown);
                
                m_txtMoodPharseMng.DefaultTextFont = this.Font;
                m_txtMoodPharseMng.UseDefaultFont = true;
                m_txtMoodPharseMng.ConvertString = new DelegateConvert(StringHelper.EncodString);
                // Emoticon symbols are converted only when the animated GIF control is registered.
                if (EnvHelper.DynamicGifCtlRegistered)
                    m_txtMoodPharseMng.ConvertSymbol = true;

                // Sets SympolSize to 14 by 14. The nickname manager gets the same value further
                // down.
                m_txtMoodPharseMng.SympolSize = new System.Drawing.Size(14, 14);

                // Same setup as the mood manager, with one difference: the default font is the
                // system default instead of this control's font.
                m_textBoxNicknameMng = new ChatEditCtrlManager(textBoxNickname, false);
                textBoxNickname.MouseDown += new MouseEventHandler(on_richedit_mousedown);
                // The nickname manager's default font is the system default, while both boxes
                // display this control's font.
                m_textBoxNicknameMng.DefaultTextFont = System.Drawing.SystemFonts.DefaultFont;
                m_textBoxNicknameMng.UseDefaultFont = true;
                txtMoodPharse.Font = this.Font;
                textBoxNickname.Font = this.Font;
                m_textBoxNicknameMng.ConvertString = new DelegateConvert(StringHelper.EncodString);
                if (EnvHelper.DynamicGifCtlRegistered)
                    m_textBoxNicknameMng.ConvertSymbol = true;

                m_textBoxNicknameMng.SympolSize = new System.Drawing.Size(14, 14);
            }
            catch (Exception ex)
            {
                // Only the rich-text setup inside the try block is skipped on failure. Limits, the
                // birthday range, the lists and the event wiring below still run.
                ClientLogger.WriteException(ex);
            }

            // Runs after InitializeComponent, so these limits replace the designer's. For example,
            // the mood box's designer MaxLength of 64 becomes 256.
            SetLimitation();

            // Replaces the designer range: birthdays run from 1900-01-01 up to the current server
            // time.
            ctlBirthdate.MinDateTime = new DateTime(1900, 1, 1);
            // ServerTime is read once here, so the upper bound stays fixed for as long as this
            // page exists.
            ctlBirthdate.MaxDateTime = Core.User.ServerTime;
            // Binds the blood type list before handleUiEvent attaches uiData_Changed, so the
            // selection change raised by binding does not mark the page Modified.
            InitBloodType();
            // Binds the two-item permission list, likewise before its SelectedIndexChanged is
            // wired to uiData_Changed.
            InitPermissions();
            // Two digits cover the box's maximum of 99.
            numericUpDownAge.MaxLength = 2;
            // With digits only and at most two characters, the box can hold 0 to 99, which matches
            // its designer Maximum of 99.
            numericUpDownAge.SetAcceptDigitOnly();


            // Attached after every initial value above is set, so construction itself leaves
            // Modified unset.
            handleUiEvent();
            // Uses only the static FuncLimitedSetting flag, not the user's score, so it is safe to
            // run before any user data is loaded.
            InitScoreValue();

             // Region combos stay editable only for lite users. Each region handler repeats this
             // check because the handlers themselves re-enable the combos when rebinding.
             if (!this._frameworkWnd.AccountManager.CurrentUser.IsLiteUser || this._frameworkWnd.AccountManager.CurrentUser == null)
             {
                 comboBoxCountry.Enabled = false;//地区设置仅飞信用户可见
                 comboBoxProvince.Enabled = false;
                 comboBoxCity.Enabled = false;
             }
        }

        /// <summary>
        /// Attached to an AsyncBizOperation created in the constructor. The switch maps error codes
        /// to messages shown on this control.
        /// </summary>
        private void op_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            // Only error 406 gets a message; other codes are ignored.
            switch (e.ErrorCode)
            {
                case 406:
                    {
                        // Shown with this control as the owner through the framework's unified
                        // message box.
                        _frameworkWnd.UnifiedMessageBox.ShowError(this, "输入有误，请重新输入。");
                        break;
                    }
            }
        }


        /// <summary>
        /// 初始化积分显示
        /// </summary>
        private void InitScoreValue()
        {
            
            // Score icon and value are shown only when the score feature is not limited.
            if (!Core.FuncLimitedSetting.ScorFuncLimited)
            {
                xpbScore.Visible = true;
                xLabelScoreValue.Visible = true;
            }
            else
            {
                //隐藏积分
                xpbScore.Visible = false;
                xLabelScoreValue.Visible = false;
            }
        }

        /// <summary>
        /// 积分变化事件
        /// </summary>
        private void on_score_change(Object sender,EventArgs e)
        {
            // Any exception from missing score, configuration or VIP data ends the update
            // silently, leaving the bar and labels as they were.
            try
            {
                // Runs on NewScoreDataArrive and once from UpdateData; sender and args are not
                // read. Exceptions are swallowed, leaving whatever was already set.
                Core.User user = ActiveUser;
                //积分值改变
                xLabelScoreValue.Text = user.ScoreInfo.ScoreValue.ToString();

                //积分赋值                            
                xpbScore.ScoreLevel = user.ScoreInfo.ScoreLevel;
                // The VIP tooltip combines the level with the membership display name and the
                // acceleration factor that VipServiceHelper gives for the user's VipLevel.
                if (user.IsVip)
                {
                    //是Vip用户 
                    xpbScore.ToolTipText = String.Format(
                        "等级：{0} {1}{2}倍加速升级中...",
                        user.ScoreInfo.ScoreLevel,
                        VipServiceHelper.GetVipDisplayName(user.ValueAddedService.VipLevel),
                        VipServiceHelper.GetVipScoreAccelerate(user.ValueAddedService.VipLevel));

                }
                else
                {
                    // Non-VIP users get the level number alone.
                    xpbScore.ToolTipText = "等级：" + user.ScoreInfo.ScoreLevel.ToString();
                }

                //当前级显示
                LevelScoreBar.Minimum = user.Configuration.SystemSetting.ScoreConfigSetting.GetLevelValue(user.ScoreInfo.ScoreLevel);
                // The bar runs from the current level's threshold to the next one. At level 5 it
                // spans GetLevelValue(5) to GetLevelValue(6), and the level score sits inside that
                // range.
                LevelScoreBar.Maximum = user.Configuration.SystemSetting.ScoreConfigSetting.GetLevelValue(user.ScoreInfo.ScoreLevel + 1);
                
                //超级杯处理
                if (user.ScoreInfo.ScoreLevel >= 81)
                {
                    // From level 81 upward, the bar starts at the previous level's threshold and
                    // is shown full.
                    LevelScoreBar.Minimum = user.Configuration.SystemSetting.ScoreConfigSetting.GetLevelValue(user.ScoreInfo.ScoreLevel - 1);
                    // Value is set equal to the new Maximum, so the bar shows full whatever the
                    // level score is.
                    LevelScoreBar.Value = LevelScoreBar.Maximum;
                }
                //处理立即升级积分大于Maximum的情况
                else if (user.ScoreInfo.LevelScore > LevelScoreBar.Maximum)
                {
                    // A level score past the next threshold is pinned to the maximum.
                    LevelScoreBar.Value = LevelScoreBar.Maximum;
                }
                else
                {
                    // A level score at or below the next threshold is shown as it is. The bar's
                    // Minimum is the current level's threshold, so a score below that threshold
                    // would fall outside the range.
                    LevelScoreBar.Value = user.ScoreInfo.LevelScore;
                }

                //级数显示
                LevelScoreBar.Text = "";              
            }
            catch 
            {
                
            }            
        }

        /// <summary>
        /// Opens the ChangeSid web function with no arguments; nothing on this page changes until
        /// the SID is reloaded by UpdateData(false).
        /// </summary>
        void linkChangeSID_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            FunctionHelper.StartFunc(WebFunction.ChangeSid, string.Empty);
        }



        #region CancelEventHandler group

        /// <summary>
        /// Rebuilds the mood menu on every opening. The manager's GetText(0, -1) gives the current
        /// phrase to check, and the erase item is enabled only while the box holds text.
        /// HandEventSafely wraps the call so an exception does not escape the Opening event.
        /// </summary>
        private void cmMoodPhrases_Opening(object sender, CancelEventArgs e)
        {
            UiErrorHelper.HandEventSafely(_frameworkWnd, delegate()
            {
                FillMoodPhrasesMenu(cmMoodPhrases, _frameworkWnd.AccountManager.CurrentUser.Configuration.UserSetting.MoodPhrases,
                    m_txtMoodPharseMng.GetText(0, -1), txtMoodPharse.Text.Length > 0, new EventHandler(tiMoodPhrase_Click));
            });
        }

        /// <summary>
        /// The mood-phrase menu (here and the main window's drop-down): the saved phrases, the
        /// current one checked, then the erase item; click takes the item's ToolTipText.
        /// </summary>
        internal static void FillMoodPhrasesMenu(ToolStrip menu, MoodPhraseCollection moodphrases, string curmoodphrase, bool canErase, EventHandler click)
        {
            // The menu is rebuilt from the saved phrases each time it opens.
            menu.Items.Clear();
            // Phrases are added in collection order, so the menu follows the order in which the
            // user's settings store them.
            for (int i = 0; i < moodphrases.Count; i++)
            {
                // A multi-line phrase becomes a single-line label, while ToolTipText keeps the
                // original text with its line breaks.
                string tmp = StringHelper.ReplaceCrLfToSpace(moodphrases[i]);

                // Labels are cut to 16 characters with an ellipsis. The full phrase stays in
                // ToolTipText, which is what a click inserts.
                tmp = StringHelper.GetPaddingStringEndEllipsis(tmp, 16);
                // menu_radioitem is used so that the current phrase can be shown with a radio mark
                // through Radioed.
                menu_radioitem mi = new menu_radioitem(tmp);
                menu.Items.Add(mi);
                mi.ToolTipText = moodphrases[i];
                // The phrase equal to the current text is shown checked and gets no click
                // handler, so choosing it again does nothing.
                if (string.Equals(moodphrases[i], curmoodphrase))
                    mi.Radioed = true;
                else
                    mi.Click += click;
            }
            // The separator is added only when phrases precede the erase item.
            if (moodphrases.Count > 0)
            {
                // Disabled so it cannot be picked; it only divides the phrases from the erase
                // item.
                ToolStripSeparator separator = new ToolStripSeparator();
                separator.Enabled = false;
                menu.Items.Add(separator);
            }
            // The erase item is always added, even with no saved phrases, in which case it is the
            // only item in the menu.
            ToolStripItem item = menu.Items.Add(Zenmevio.Client.Resource.StringTable.User.UI_EraseMoodPhrase);
            // The erase item has an empty tooltip, so the shared click handler clears the box
            // and inserts nothing.
            item.ToolTipText = string.Empty;
            // Erasing is offered only when the box holds text.
            item.Enabled = canErase;
            // The erase item shares the phrase click handler, which tells the two apart only by
            // ToolTipText.
            item.Click += click;
        }

        #endregion

        #region EventHandler group

        /// <summary>
        /// Handles both phrase items and the erase item. Any other sender does nothing, and
        /// exceptions from the manager are swallowed, so a failed insert leaves the box empty.
        /// </summary>
        private void tiMoodPhrase_Click(object sender, EventArgs e)
        {
            if (sender is ToolStripItem)
            {
                try
                {
                    // The box is cleared first so the chosen phrase replaces the current text
                    // instead of joining it.
                    txtMoodPharse.Text = string.Empty;
                    // The manager inserts the phrase as rich text, so emoticon symbols are
                    // converted in the same way as typed text.
                    m_txtMoodPharseMng.AddRichTextString(((ToolStripItem)sender).ToolTipText);
                }
                catch
                {
                }
            }
        }

        #endregion

        #region Initialize group

        /// <summary>
        /// Builds the three windowless pictures. Their locations are in groupBoxMain coordinates,
        /// and double buffering on groupBoxMain keeps them from flickering when they are redrawn.
        /// </summary>
        private void InitializeWndlessControl()
        {
            _controlCollection = new WndlessControlCollection(groupBoxMain);
            ControlHelper.SetDoubleBuffered(groupBoxMain);

            this.xpbProtrait = new WndlessPortrait();

            // Sits to the right of the nickname and mood boxes, above the change-portrait button
            // at (300, 128).
            this.xpbProtrait.Location = new System.Drawing.Point(285, 25);
            this.xpbProtrait.ToolTipText = StringHelper.EmptyString;
            this.xpbProtrait.Cursor = Cursors.Hand;
            // The picture and xBtnProtrait both open the same portrait dialog through
            // show_portraitform.
            this.xpbProtrait.Click += new EventHandler(xpbProtrait_Click);
            this._controlCollection.Add(this.xpbProtrait);


            //会员图标处理
            xpbVIPLevel = new WndlessPictureBox();
            // Placed at the left of linkVIP (96, 194), in the membership row. Its image and
            // Enabled state are set per load in UpdateData.
            xpbVIPLevel.Location = new System.Drawing.Point(76, 210);
            xpbVIPLevel.Size = new Size(16, 16);
            xpbVIPLevel.Cursor = Cursors.Hand;
            xpbVIPLevel.Click += new EventHandler(xpbVIPLevel_Click);
            this._controlCollection.Add(xpbVIPLevel);
            
            //积分图标处理
            xpbScore = new WndlessScorePictureBox();
            xpbScore.Location = new System.Drawing.Point(76, 168);
            xpbScore.Cursor = Cursors.Hand;
            xpbScore.ToolTipText = string.Empty;
            // Opens the score FAQ address, while a click on the score value label opens the Score
            // web function instead.
            xpbScore.Click += new EventHandler(xpbScore_Click);
            this._controlCollection.Add(xpbScore);
        }

        #endregion

        #region Binding group

        /// <summary>
        /// 初始化血型下拉框
        /// </summary>
        private void InitBloodType()
        {
            // Item values are BloodType members, which the save path casts SelectedValue back to.
            comboBoxBloodType.DataSource = ZENMEVIOEnums.GetEnumDescriptionList<BloodType>();
            // Description is shown in the list, and Value, a BloodType member, is what
            // SelectedValue returns.
            comboBoxBloodType.DisplayMember = "Description";
            comboBoxBloodType.ValueMember = "Value";
        }

        /// <summary>
        /// 初始化生日权限下拉列表
        /// </summary>
        private void InitPermissions()
        {
            // Value 0 keeps the birthday secret and 1 shows it to everyone. These integers are
            // written to PermissionPointBirthday.
            ValueNameDescList<int> permissionList = new ValueNameDescList<int>(2);
            // Index 0 holds value 0 and index 1 holds value 1, so xcbPerBirthday_MouseHover can
            // test SelectedIndex where the save path reads SelectedValue.
            permissionList.Add(0, StringTable.Permission.Keep_Secret);
            permissionList.Add(1, StringTable.Permission.Open_Everyone);
            // The combo gets its items only through this call. The load path then selects one by
            // the stored integer value.
            InnerSetListControlDataSource(xcbPerBirthday, permissionList);
        }
        #endregion
        
        #region Layout group

        /// <summary>
        /// Called from the constructor after InitializeComponent, so these values override the ones
        /// the designer set.
        /// </summary>
        private void SetLimitation()
        {
            // These lengths match the ones enforced in CheckUserInput.
            this.textBoxNickname.MaxLength = 64;
            // 256 matches the mood limit in CheckUserInput and the "最长256字符" hint in label2.
            this.txtMoodPharse.MaxLength = 256;
        }

        #endregion

        #region OptionsControlBase group

        /// <summary>
        /// With update true, the form is validated and its values are written as proposed values on
        /// the user. With update false, the user's data is loaded into the form. Both paths end by
        /// clearing Modified, so the change handlers fired while loading do not count as edits.
        /// Returns false on a failed check or on any exception, which is logged.
        /// </summary>
        public override bool UpdateData(bool update)
        {
            try
            {
                MainWindowSetting mainWindowSetting = ActiveUser.Configuration.UserSetting.MainWindowSetting;
                // The save direction. Nothing is written unless every check in CheckUserInput
                // passes.
                if (update)
                {
                    if (!CheckUserInput())
                        return false;

                    // The initial value is overwritten by the branches below; Unknown is kept only
                    // through the final else.
                    Gender gender = Gender.Unknown;
                    // Indexes follow the designer's item order: male, female, secret. Any other
                    // index, including -1 for no selection, saves Unknown.
                    if (comboBoxGender.SelectedIndex == 0)
                    {
                        gender = Gender.Male;
                    }
                    else if (comboBoxGender.SelectedIndex == 1)
                    {
                        gender = Gender.Female;
                    }
                    else
                    {
                        gender = Gender.Unknown;
                    }

                    // Every write on this path goes to ProposedValue, leaving the current Value on
                    // the user unchanged.
                    ActiveUser.PersonalInfo.Gender.ProposedValue = gender;

                    // Uses the same trimmed manager text that CheckUserInput validated, so the
                    // saved nickname is 1 to 64 characters.
                    ActiveUser.PersonalInfo.Nickname.ProposedValue = m_textBoxNicknameMng.Text.Trim();
                    // Line breaks in the mood phrase become spaces before saving, as they do in
                    // the phrase menu.
                    ActiveUser.Presence.MoodPhrase.ProposedValue = StringHelper.ReplaceCrLfToSpace(m_txtMoodPharseMng.Text.Trim());
                    // A missing date is stored as 1900-01-01. 1900 is also the birthday control's
                    // null year, so loading and validation both read year 1900 as "no year given".
                    DateTime birthday = ctlBirthdate.SelectedDateTime ?? new DateTime(1900, 1, 1);
                    // The same date feeds the horoscope and lunar-animal calculations, so all
                    // three values describe one date.
                    ActiveUser.PersonalInfo.BirthDate.ProposedValue = birthday;
                    // For a null-year date, calHoroscope compares the year with
                    // PersonalInfoBase.NullBirthDate and can return Unknow.
                    ActiveUser.PersonalInfo.Horoscope.ProposedValue = calHoroscope(birthday);
                    ActiveUser.PersonalInfo.LunarAnimal.ProposedValue = calLunarAnimal(birthday);
                    // A month or day of zero means only the year is known. The date is still
                    // saved, and this flag tells readers whether its month and day count.
                    ActiveUser.PersonalInfo.IsBirthdayValid.ProposedValue = ctlBirthdate.SelectedDay != 0;
                    // The blood type list always has a value once it is bound, so this check
                    // matters only before binding or with no selection.
                    if (comboBoxBloodType.SelectedValue != null)
                    {
                        // With no selection, the stored blood type is left unchanged.
                        ActiveUser.PersonalInfo.BloodType.ProposedValue = (BloodType)comboBoxBloodType.SelectedValue;
                    }

                    // SelectedValue is 0 or 1 from InitPermissions, converted from object with
                    // Convert.ToInt32.
                    if (xcbPerBirthday.SelectedValue != null)
                    {
                        ActiveUser.GlobalPermission.PermissionPointBirthday.Value.ProposedValue =
                            Convert.ToInt32(xcbPerBirthday.SelectedValue);
                    }


                    // The region is saved only when a country is selected. The branches decide
                    // which of province and city are written, using empty strings for the parts
                    // that are missing.
                    if (comboBoxCountry.SelectedValue != null)
                    {
                        // The special-area test runs first, so a special area selected as a
                        // province takes this branch whatever the city combo holds.
                        if (comboBoxProvince.SelectedValue != null &&
                            IsSpecialArea(comboBoxProvince.SelectedValue.ToString()))
                        {
                            // A special area is saved alone as the nationality code, with province
                            // and city empty, even though the combos show it as a province under
                            // its parent country.
                            ActiveUser.PersonalInfo.UserRegion.ProposedValue = new Zenmevio.Common.PersonalInfo.UserRegionInfo(
                                comboBoxProvince.SelectedValue.ToString(), "", "").ToString();
                        }
                        else if (comboBoxCity.SelectedValue != null && comboBoxProvince.SelectedValue != null)
                        {
                            // The full three-part region: country, province and city codes, in
                            // that order.
                            ActiveUser.PersonalInfo.UserRegion.ProposedValue = new Zenmevio.Common.PersonalInfo.UserRegionInfo(
                                comboBoxCountry.SelectedValue.ToString(),
                                comboBoxProvince.SelectedValue.ToString(),
                                comboBoxCity.SelectedValue.ToString()).ToString();
                        }
                        else if (comboBoxCity.SelectedValue == null && comboBoxProvince.SelectedValue != null)
                        {
                            // A province without a city, for example when the province has no
                            // cities or none is selected yet.
                            ActiveUser.PersonalInfo.UserRegion.ProposedValue =
                                new Zenmevio.Common.PersonalInfo.UserRegionInfo(comboBoxCountry.SelectedValue.ToString(),
                                                                comboBoxProvince.SelectedValue.ToString(),
                                                                "").ToString();
                        }
                        else if (comboBoxCity.SelectedValue == null && comboBoxProvince.SelectedValue == null)
                        {
                            // Country only. This happens when the country has no sub-areas and the
                            // province list has been unbound.
                            ActiveUser.PersonalInfo.UserRegion.ProposedValue =
                                new Zenmevio.Common.PersonalInfo.UserRegionInfo(comboBoxCountry.SelectedValue.ToString(), "",
                                                                "").ToString();
                        }
                        else if (comboBoxCity.SelectedValue != null && comboBoxProvince.SelectedValue == null)
                        {
                            // A city with no province code. UserRegionInfo is built with an empty
                            // middle part.
                            ActiveUser.PersonalInfo.UserRegion.ProposedValue =
                                new Zenmevio.Common.PersonalInfo.UserRegionInfo(comboBoxCountry.SelectedValue.ToString(), "",
                                                                comboBoxCity.SelectedValue.ToString()).ToString();
                        }
                    }
                }
                else
                {
                    // Read-only box; it shows the SID as a string and is never saved back.
                    textBoxSid.Text = ActiveUser.Sid.ToString();
                    // The box is emptied and refilled through its manager. Its undo history is
                    // then cleared so Undo cannot bring back the text from before the load.
                    textBoxNickname.Text = StringHelper.EmptyString;
                    // The stored nickname goes through the manager, so emoticon symbols in it are
                    // drawn the same way as when typed.
                    m_textBoxNicknameMng.AddRichTextString(ActiveUser.PersonalInfo.Nickname);
                    textBoxNickname.ClearUndo();
                    txtMoodPharse.Text = StringHelper.EmptyString;
                    m_txtMoodPharseMng.AddRichTextString(ActiveUser.Presence.MoodPhrase);
                    // Only the mood manager has its TextEx set after the insert; the nickname
                    // manager does not get this step.
                    m_txtMoodPharseMng.TextEx = ActiveUser.Presence.MoodPhrase;
                    txtMoodPharse.ClearUndo();


                    // Gender is read once into a local, then mapped to the combo index used on the
                    // save path.
                    Gender gender = ActiveUser.PersonalInfo.Gender;
                    // Uses the same index mapping as the save path.
                    if (gender == Gender.Male)
                    {
                        comboBoxGender.SelectedIndex = 0;
                    }
                    else if (gender == Gender.Female)
                    {
                        comboBoxGender.SelectedIndex = 1;
                    }
                    else
                    {
                        // Any stored value other than Male or Female, including Unknown, selects
                        // index 2, the "保密" item.
                        comboBoxGender.SelectedIndex = 2;
                    }

                    // Turns region codes into display names; CodeToRegionInfo fills the names on
                    // the region object in place.
                    CodeTraslator ct = new CodeTraslator();

                    // An empty stored region leaves the country list unbound and the lower boxes
                    // disabled. The list is bound on the first drop-down.
                    if (!string.IsNullOrEmpty(ActiveUser.PersonalInfo.UserRegion.Value.ToString()))
                    {
                        // Binding the countries raises the country handler, which fills the
                        // province list for whichever country binding selects first.
                        InitializeComboBox();
                        // Parses the stored region string into nationality, province and city
                        // codes.
                        Zenmevio.Common.PersonalInfo.UserRegionInfo myPersonalInfo = new Zenmevio.Common.PersonalInfo.UserRegionInfo(
                            ActiveUser.PersonalInfo.UserRegion.Value);
                        // This reverses the save rule. A special-area code stored as the
                        // nationality is shown as its parent country, with the code in both the
                        // province and city slots. For example, a stored code S under parent P
                        // becomes country P, province S, city S.
                        if (IsSpecialArea(myPersonalInfo.UserNationalityCode))
                        {
                            string code = myPersonalInfo.UserNationalityCode;
                            myPersonalInfo.UserNationalityCode = GetSpeciaAreaParent(myPersonalInfo.UserNationalityCode);
                            myPersonalInfo.ProvinceCode = code;
                            myPersonalInfo.CityCode = code;
                        }
                        // Fills UserNationality, Province and City names from the codes, which the
                        // combos are then matched against.
                        ct.CodeToRegionInfo(myPersonalInfo);
                        // Selecting by display text. A change of country runs the country handler,
                        // which rebinds the province list for the new country.
                        comboBoxCountry.Text = myPersonalInfo.UserNationality;
                        // Used below to recognise a country whose selected province is the
                        // pseudo-province.
                        string countryValue = comboBoxCountry.SelectedValue + "NullProvince";
                        // The province list is null when the chosen country had no sub-areas, and
                        // then the province and city texts are left as they are.
                        if (comboBoxProvince.DataSource != null)
                        {
                            // Setting Text to the province that is already selected raises no
                            // change event. The handler is therefore called directly to fill the
                            // city list before the city text is applied.
                            if (comboBoxProvince.SelectedValue.ToString() == myPersonalInfo.ProvinceCode || comboBoxProvince.SelectedValue.ToString() == countryValue)
                            {
                                comboBoxProvince_SelectedValueChanged(comboBoxProvince, null);
                            }
                            // The province selection is made by name. If it changes, the province
                            // handler rebinds the city list before the next line selects the city.
                            comboBoxProvince.Text = myPersonalInfo.Province;
                            comboBoxCity.Text = myPersonalInfo.City;
                        }
                    }
                    else
                    {
                        // With no stored region the country list may still be unbound; setting
                        // empty texts and disabling the lower boxes shows the region as unset.
                        comboBoxCountry.Text = "";
                        comboBoxProvince.Enabled = false;
                        comboBoxProvince.Text = "";
                        comboBoxCity.Enabled = false;
                        comboBoxCity.Text = "";
                    }

                    //地区修改功能仅飞信用户可见
                    if (!this._frameworkWnd.AccountManager.CurrentUser.IsLiteUser || this._frameworkWnd.AccountManager.CurrentUser == null)
                    {
                        comboBoxCountry.Enabled = false;
                        comboBoxProvince.Enabled = false;
                        comboBoxCity.Enabled = false;
                    }

                    // Shows the stored portrait at once; later changes arrive through
                    // PersonalInfo.PropertiesChanged.
                    xpbProtrait.Portrait = ActiveUser.PersonalInfo.Portrait;

                    //清除前一次的Image对象
                    if (xpbVIPLevel.Image != null)
                    {
                        // The icon owns the image taken from resources, so it is disposed before
                        // the switch below assigns a new one.
                        xpbVIPLevel.Image.Dispose();
                        xpbVIPLevel.Image = null;
                    }
                    // A VipLevel with no case here leaves the icon without an image and the link
                    // with its current text and colour.
                    switch (ActiveUser.ValueAddedService.VipLevel)
                    {
                        case VipLevel.VipLevel1:
                            // Members get a blue, clickable link and an enabled icon.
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
                        // Ordinary users still see the level-1 icon, but with the box disabled.
                        case VipLevel.VipLevel0:
                            linkVIP.Text = "普通用户";
                            // Ordinary users get a lighter blue, the same colour the non-VIP
                            // branch below applies.
                            linkVIP.LinkColor = Color.FromArgb(128, 128, 255);
                            xpbVIPLevel.Enabled = false;
                            xpbVIPLevel.Visible = true;
                            xpbVIPLevel.Image = ZenmevioResources.GetImage("Images.vip_lvl1.png");
                            break;
                    }


                    // When VipHelper.IsUIVip returns false, the ordinary-user look replaces
                    // whatever the switch above chose, whatever the stored level.
                    if (VipHelper.IsUIVip(ActiveUser))
                    {
                        //普通用户只在会员等级处有标示，VIP显示在头像口！
                        xpbProtrait.VIPIcon = Zenmevio.Client.Resource.ZenmevioIcons.VipIcon;
                    }
                    else
                    {
                        //不显示VIP标示
                        xpbProtrait.VIPIcon = null;
                        linkVIP.Text = "普通用户";
                        linkVIP.LinkColor = Color.FromArgb(128, 128, 255);
                        xpbVIPLevel.Enabled = false;
                        xpbVIPLevel.Visible = true;
                        xpbVIPLevel.Image = ZenmevioResources.GetImage("Images.vip_lvl1.png");
                    }


                    // With a null BirthDate, the designer's null-year date stays in the control.
                    if (ActiveUser.PersonalInfo.BirthDate != null)
                    {
                        // Setting the date raises the birthday change event, which runs
                        // SetBirthDate to fill the age, horoscope and lunar-animal boxes.
                        ctlBirthdate.SelectedDateTime = ActiveUser.PersonalInfo.BirthDate.Value;
                        // A stored year of 1900 is the null year, so the year box is left blank
                        // instead of showing 1900.
                        if (ctlBirthdate.SelectedDateTime.Value.Year == 1900)
                            ctlBirthdate.SelectedYearText = string.Empty;
                        // This mirrors the save path: an invalid birthday keeps its year but shows
                        // a blank month and day.
                        if (!(bool)ActiveUser.PersonalInfo.IsBirthdayValid)
                        {
                            ctlBirthdate.SelectedMonth = 0;
                            ctlBirthdate.SelectedDay = 0;
                        }
                    }
                    // Selects the blood type item whose Value equals the stored member.
                    comboBoxBloodType.SelectedValue = ActiveUser.PersonalInfo.BloodType.Value;
                    // Selects by the stored integer, matching the 0 and 1 values bound in
                    // InitPermissions.
                    xcbPerBirthday.SelectedValue = ActiveUser.GlobalPermission.PermissionPointBirthday.Value.Value;
                    // Fills the score displays once on load; after that, updates arrive through
                    // NewScoreDataArrive.
                    this.on_score_change(null,null);
                }
                // Reached on both paths. On load it also cancels the Modified set by the region
                // handlers and uiData_Changed while the controls were filled.
                this.Modified = false;
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, on save or load, is logged and reported as false instead of being
                // rethrown.
                ClientLogger.WriteException(ex);
                return false;
            }
        }
        /// <summary>
        /// 初始化三个下拉框的联动
        /// </summary>
        private void InitializeComboBox()
        {
            // Each call builds a new BindingSource over the top level of the shared area tree.
            // Name is displayed, and Key is the value written into the region string.
            BindingSource source = new BindingSource();
            // Values of the shared tree's top level; each entry exposes Name and Key, which the
            // lines below name as display and value members.
            source.DataSource = areaTree.Values;
            // Assigning DataSource selects an item and so raises SelectedValueChanged, which runs
            // comboBoxCountry_SelectedValueChanged while DisplayMember and ValueMember are still
            // unset.
            comboBoxCountry.DataSource = source;
            comboBoxCountry.DisplayMember = "Name";
            comboBoxCountry.ValueMember = "Key";
        }


        /// <summary>
        /// All limits are checked on trimmed text. The nickname must be 1 to 64 characters and not
        /// the reserved guest name; the mood phrase and the profile may be up to 256. The first
        /// failure shows a balloon on its box and ends the check.
        /// </summary>
        public override bool CheckUserInput()
        {
            // Reads the manager's text rather than the box's, the same text the save path uses.
            string nickNameInput = m_textBoxNicknameMng.Text.Trim();
            if (nickNameInput.Length <= 0)
            {
                BalloonHelper.ShowInputErrorBallon(
                    textBoxNickname,
                    StringTable.PersonalInfo.MsgNicknameNotEmpty,
                    StringTable.Options.TitleInvalidInput);
                return false;
            }

            // Matches the MaxLength of 64 set in SetLimitation.
            int MaxNicknameLen = 64;

            if (nickNameInput.Length > MaxNicknameLen)
            {
                BalloonHelper.ShowInputErrorBallon(
                    textBoxNickname,
                    string.Format(StringTable.PersonalInfo.MsgNicknameTooLong, MaxNicknameLen),
                    StringTable.Options.TitleInvalidInput);
                return false;
            }
            // Exact, case-sensitive comparison with the reserved guest name, after trimming.
            if (nickNameInput == StringTable.PersonalInfo.NicknameGuest)
            {
                BalloonHelper.ShowInputErrorBallon(
                    textBoxNickname,
                    string.Format(StringTable.PersonalInfo.MsgNicknameReserved, StringTable.PersonalInfo.NicknameGuest),
                    StringTable.Options.TitleInvalidInput);
                return false;
            }

            // Trimmed before measuring, so surrounding spaces do not count toward the 256 limit.
            string MoodPhraseInput = m_txtMoodPharseMng.Text.Trim();
            int MaxMoodPhraseLen = 256;
            if (MoodPhraseInput.Length > MaxMoodPhraseLen)
            {
                BalloonHelper.ShowInputErrorBallon(
                    txtMoodPharse,
                    string.Format(StringTable.Presence.MsgMoodPhraseTooLong, MaxMoodPhraseLen),
                    StringTable.Options.TitleInvalidInput);
                return false;
            }

            // The profile length is taken from the box's Text without trimming.
            int MaxProfileLen = 256;
            if (this.textBoxProfile.Text.Length > MaxProfileLen)
            {
                BalloonHelper.ShowInputErrorBallon(
                    textBoxProfile,
                    string.Format(StringTable.PersonalInfo.MsgTooLongProfile, MaxProfileLen),
                    StringTable.Options.TitleInvalidInput);
                return false;
            }

            // Every birthday failure is reported on the age box.
            DateTime? selectedDateTime = ctlBirthdate.SelectedDateTime;

            // A year typed as "1900" would be saved and later read back as no year, so it is
            // rejected before the date is looked at.
            if (ctlBirthdate.SelectedYearText == "1900")
            {
                BalloonHelper.ShowInputErrorBallon(
                    numericUpDownAge,
                    StringTable.PersonalInfo.MsgInvalidAge,
                    StringTable.Options.TitleInvalidInput);
                return false;
            }

            // A null date, for example an incomplete entry in the birthday control, fails before
            // any age is computed.
            if (!selectedDateTime.HasValue)
            {
                BalloonHelper.ShowInputErrorBallon(
                    numericUpDownAge,
                    StringTable.PersonalInfo.MsgInvalidAge,
                    StringTable.Options.TitleInvalidInput);
                return false;
            }

            // Year 1900 skips the age check because it means no year. Any other date must give an
            // age from 1 to 99 against server time, the same range SetBirthDate accepts.
            if (selectedDateTime.Value.Year != 1900 &&
                !ZenmevioHelper.IsBirthdayValid(selectedDateTime.Value, 1, 99, Core.User.ServerTime))
            {
                BalloonHelper.ShowInputErrorBallon(
                    numericUpDownAge,
                    StringTable.PersonalInfo.MsgInvalidAge,
                    StringTable.Options.TitleInvalidInput);
                return false;
            }

            // Reached only when every check above passes; UpdateData then writes the values.
            return true;
        }
        #endregion

        /// <summary>
        /// Linear scan of every special area under every country. Each node must carry a Code
        /// attribute.
        /// </summary>
        public static bool IsSpecialArea(string areaCode)
        {
            // SpecialArea is keyed by country, and each value is a list of XmlNodes whose Code
            // attribute holds a special-area code.
            foreach (var country in WorldAdminAreaDataProvider.SpecialArea)
            {
                foreach (XmlNode node in country.Value)
                {
                    // A code that matches no node falls through to false after the whole scan.
                    if (node.Attributes["Code"].Value == areaCode)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the owning country key, or an empty string when the code is not a special area.
        /// </summary>
        public static string GetSpeciaAreaParent(string areaCode)
        {
            // The same scan as IsSpecialArea, but it returns the key of the country whose list
            // holds the code, so the first match wins.
            foreach (var country in WorldAdminAreaDataProvider.SpecialArea)
            {
                foreach (XmlNode node in country.Value)
                {
                    if (node.Attributes["Code"].Value == areaCode)
                        return country.Key;
                }
            }
            return string.Empty;
        }

        #region handle ui event
        /// <summary>
        /// Wires every edit to uiData_Changed, and wires the age box and birthday control to the
        /// handlers that keep them in step with each other.
        /// </summary>
        private void handleUiEvent()
        {
            // Every edit below marks the page Modified.
            textBoxNickname.TextChanged += new EventHandler(uiData_Changed);
            comboBoxGender.SelectedValueChanged += new EventHandler(uiData_Changed);
            textBoxProfile.TextChanged += new EventHandler(uiData_Changed);
            txtMoodPharse.TextChanged += new EventHandler(uiData_Changed);
            numericUpDownAge.ValueChanged += new EventHandler(uiData_Changed);
            comboBoxBloodType.SelectedIndexChanged += new EventHandler(uiData_Changed);
            xcbPerBirthday.SelectedIndexChanged += new EventHandler(uiData_Changed);
            xcbPerBirthday.MouseHover += new EventHandler(xcbPerBirthday_MouseHover);

            // Both the date change and a year-text change count as edits, since the year can be
            // typed without giving a full date.
            ctlBirthdate.SelectedDateTimeChange += new EventHandler(uiData_Changed);
            ctlBirthdate.YearTextChange += new EventHandler(uiData_Changed);
            numericUpDownAge.ValueChanged += new EventHandler(numericUpDownAge_ValueChanged);
            ctlBirthdate.SelectedDateTimeChange += new EventHandler(ctlBirthdate_SelectedDateTimeChange);
            numericUpDownAge.ValueChanged += new EventHandler(numericUpDownAge_ValueChanged);
            // Turns a typed "0" or an empty box into Value 0 and a blank year.
            numericUpDownAge.TextChanged += new EventHandler(NumericUpDownAge_TextChanged);
            ctlBirthdate.YearTextChange += new EventHandler(ctlBirthdate_YearTextChange);
        }


        /// <summary>
        /// OnDispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Handlers are detached before the base class disposes the child controls.
            removeUiEvent();
            // Detaches the handlers on every Dispose call, before the base class disposes the
            // child controls.
            base.Dispose(disposing);
        }

        /// <summary>
        /// 去除UIEvent 事件的绑定
        /// </summary>
        private void removeUiEvent()
        {
            // A new delegate removes the earlier one because delegates compare equal when their
            // target and method match.
            comboBoxCountry.SelectedValueChanged -= new EventHandler(comboBoxCountry_SelectedValueChanged);
            comboBoxProvince.SelectedValueChanged -= new EventHandler(comboBoxProvince_SelectedValueChanged);
            comboBoxCity.SelectedValueChanged -= new EventHandler(comboBoxCity_SelectedValueChanged);
            comboBoxCountry.DropDown -= new EventHandler(comboBoxCountry_DropDown);

            textBoxNickname.TextChanged -= new EventHandler(uiData_Changed);
            comboBoxGender.SelectedValueChanged -= new EventHandler(uiData_Changed);
            textBoxProfile.TextChanged -= new EventHandler(uiData_Changed);
            txtMoodPharse.TextChanged -= new EventHandler(uiData_Changed);
            numericUpDownAge.ValueChanged -= new EventHandler(uiData_Changed);
            comboBoxBloodType.SelectedIndexChanged -= new EventHandler(uiData_Changed);
            xcbPerBirthday.SelectedIndexChanged -= new EventHandler(uiData_Changed);
            xcbPerBirthday.MouseHover -= new EventHandler(xcbPerBirthday_MouseHover);

            ctlBirthdate.SelectedDateTimeChange -= new EventHandler(uiData_Changed);
            ctlBirthdate.YearTextChange -= new EventHandler(uiData_Changed);
            numericUpDownAge.ValueChanged -= new EventHandler(numericUpDownAge_ValueChanged);
            ctlBirthdate.SelectedDateTimeChange -= new EventHandler(ctlBirthdate_SelectedDateTimeChange);
            numericUpDownAge.ValueChanged-= new EventHandler(numericUpDownAge_ValueChanged);
            numericUpDownAge.TextChanged -= new EventHandler(NumericUpDownAge_TextChanged);
            ctlBirthdate.YearTextChange -= new EventHandler(ctlBirthdate_YearTextChange);

        }

        /// <summary>
        /// Rebinds the province list for the selected country, and records in IsEmptyProvince
        /// whether that country uses the pseudo-province.
        /// </summary>
        void comboBoxCountry_SelectedValueChanged(object sender, EventArgs e)
        {
            // The country list is still unbound when the stored region was empty and the drop-down
            // has not opened yet.
            if (comboBoxCountry.DataSource == null)
            {
                comboBoxProvince.Enabled = false;
                comboBoxCity.Enabled = false;
            }
            else
            {
                // A country key without a sub-area entry leaves the province and city lists as
                // they were.
                if (!areaTree.SubArea.ContainsKey(comboBoxCountry.SelectedValue.ToString()))
                    return;
                // A country without provinces carries a pseudo-province keyed by the country key
                // plus "NullProvince"; key K gives "KNullProvince". Its sub-areas are the
                // country's cities.
                string countryValue = comboBoxCountry.SelectedValue + "NullProvince";
                // The pseudo-province appears as the country's only or one of its sub-area keys;
                // its presence is all that decides IsEmptyProvince.
                if (areaTree.SubArea[comboBoxCountry.SelectedValue.ToString()].ContainsKey(countryValue))
                {
                    IsEmptyProvince = true;
                }
                else
                {
                    IsEmptyProvince = false;
                }
                // A new BindingSource per call, so the province combo never shares a source with
                // the country combo.
                BindingSource source = new BindingSource();
                source.DataSource = areaTree.SubArea[comboBoxCountry.SelectedValue.ToString()].Values;
                // An empty sub-area unbinds the province list. The province handler then disables
                // both the province and city boxes.
                if (source.Count <= 0)
                {
                    // Unbinding first lets the province handler see a null DataSource and disable
                    // the province and city boxes.
                    comboBoxProvince.DataSource = null;
                    comboBoxProvince_SelectedValueChanged(comboBoxProvince, null);
                    Modified = true;
                    return;
                }
                // Assigning the source raises the province handler for the first province, which
                // binds its cities.
                comboBoxProvince.DataSource = source;
                comboBoxProvince.DisplayMember = "Name";
                comboBoxProvince.ValueMember = "Key";
                // Also runs while UpdateData loads a region; the load path clears Modified at its
                // end.
                Modified = true;

                if (!this._frameworkWnd.AccountManager.CurrentUser.IsLiteUser || this._frameworkWnd.AccountManager.CurrentUser == null)
                {
                    comboBoxCountry.Enabled = false;
                    comboBoxProvince.Enabled = false;
                    comboBoxCity.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Rebinds the city list for the selected province, or for the pseudo-province when
        /// IsEmptyProvince is set.
        /// </summary>
        void comboBoxProvince_SelectedValueChanged(object sender, EventArgs e)
        {
            // With no province list, the city list is unbound and both boxes are disabled.
            if (comboBoxProvince.DataSource == null)
            {
                comboBoxProvince.Enabled = false;
                comboBoxCity.Enabled = false;
                comboBoxCity.DataSource = null;
            }
            else
            {
                // No province selected leaves the province box disabled and the city list
                // untouched.
                if (comboBoxProvince.SelectedValue == null)
                {
                    comboBoxProvince.Enabled = false;
                    return;
                }
                // Re-enabled before the lookups below, so a province missing from the tree still
                // leaves both boxes editable.
                comboBoxProvince.Enabled = true;
                comboBoxCity.Enabled = true;
                // A province key missing from the country's sub-areas keeps the current city list.
                if (!areaTree.SubArea[comboBoxCountry.SelectedValue.ToString()].ContainsKey(comboBoxProvince.SelectedValue.ToString()))
                    return;
                // For such a country the province box is locked, and the city list comes from the
                // pseudo-province instead of the selected province.
                if (IsEmptyProvince)
                {
                    // For a pseudo-province country the province box shows the single pseudo entry
                    // and is locked, while the cities stay selectable.
                    comboBoxProvince.Enabled = false;
                    BindingSource source = new BindingSource();
                    // The city list comes from the country key plus "NullProvince"; for country
                    // key K this is SubArea[K].SubArea["KNullProvince"].
                    source.DataSource = areaTree.SubArea[comboBoxCountry.SelectedValue.ToString()].SubArea[comboBoxCountry.SelectedValue + "NullProvince"].Values;
                    comboBoxCity.DataSource = source;

                }
                else
                {
                    comboBoxProvince.Enabled = true;
                    BindingSource source = new BindingSource();
                    // Ordinary countries take the cities under the selected province key.
                    source.DataSource = areaTree.SubArea[comboBoxCountry.SelectedValue.ToString()].SubArea[comboBoxProvince.SelectedValue.ToString()].Values;
                    comboBoxCity.DataSource = source;
                }
                comboBoxCity.DisplayMember = "Name";
                comboBoxCity.ValueMember = "Key";
                // Like the country handler, this also fires during load, and UpdateData clears the
                // flag afterwards.
                Modified = true;

                if (!this._frameworkWnd.AccountManager.CurrentUser.IsLiteUser || this._frameworkWnd.AccountManager.CurrentUser == null)
                {
                    comboBoxCountry.Enabled = false;
                    comboBoxProvince.Enabled = false;
                    comboBoxCity.Enabled = false;
                }
            }
        }
        /// <summary>
        /// Enables the city box unless both lower lists are unbound, then records a real city
        /// choice as an edit.
        /// </summary>
        void comboBoxCity_SelectedValueChanged(object sender, EventArgs e)
        {
            // The city box stays enabled unless both the province and city lists are unbound.
            if (comboBoxProvince.DataSource == null && comboBoxCity.DataSource == null)
                comboBoxCity.Enabled = false;
            else
                comboBoxCity.Enabled = true;
            
            // Modified is set only once a city is actually selected.
            if (comboBoxCity.SelectedValue == null)
            {
                return;
            }

            // Set only once a city is selected; rebinding to an empty city list returns above
            // without it.
            Modified = true;

            if (!this._frameworkWnd.AccountManager.CurrentUser.IsLiteUser || this._frameworkWnd.AccountManager.CurrentUser == null)
            {
                comboBoxCountry.Enabled = false;
                comboBoxProvince.Enabled = false;
                comboBoxCity.Enabled = false;
            }
        }
        /// <summary>
        /// Binds the country list on first use. Later drop-downs find it bound and do nothing.
        /// </summary>
        void comboBoxCountry_DropDown(object sender, EventArgs e)
        {
            if (comboBoxCountry.DataSource == null)
            {
                // The country list is bound lazily here when the stored region was empty.
                InitializeComboBox();
            }
        }
        #endregion
        
        /// <summary>
        /// Handles a typed age that is not yet a committed Value. It does nothing while the age and
        /// birthday pair is being synchronised.
        /// </summary>
        private void NumericUpDownAge_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (_duringAgeOrBirthdayChanging)
                    return;

                // A typed "0" is treated as an empty box. Clearing the box blanks the year and
                // sets Value to 0, which the age handler then reads as "not given".
                if (((Control)sender).Text.Trim() == Convert.ToString(0))
                {
                    ((Control)sender).Text = string.Empty;
                }

                // Setting Value to 0 raises ValueChanged when the value differs.
                // numericUpDownAge_ValueChanged then sees age 0 and blanks the year, since this
                // handler leaves the flag unset.
                if (((Control)sender).Text.Trim().Length == 0)
                {
                    ctlBirthdate.SelectedYearText = string.Empty;
                    numericUpDownAge.Value = 0;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Recomputes the age and derived fields from the control's current date whenever the year
        /// text changes.
        /// </summary>
        void ctlBirthdate_YearTextChange(object sender, EventArgs e)
        {
            SetBirthDate(ctlBirthdate.SelectedDateTime);
        }

        /// <summary>
        /// Shown on hover over the permission combo. With no selection, index -1 also shows the
        /// hint.
        /// </summary>
        private void xcbPerBirthday_MouseHover(object sender, EventArgs e)
        {
            // Index 0 is "keep secret"; the hint balloon appears only for the public choice.
            if (xcbPerBirthday.SelectedIndex == 0)
            {
                return;
            }
            else
            {
                // The hint balloon closes after 1500 ms.
                BalloonHelper.ShowBallon(xcbPerBirthday,"您的年龄默认是公开的！",
                    "温馨提示", ToolTipIcon.Info,1500);
            }
        }
        /// <summary>
        /// Fills the age box from the birthday control. The parameter is replaced by the control's
        /// own date below, so callers' values are not used.
        /// </summary>
        private void SetBirthDate(DateTime? birthday)
        {
            // Horoscope and lunar animal are refreshed before the guard check, so they follow the
            // date even when the change came from the age box.
            textBoxHoroscope.Text =  ZENMEVIOEnums.GetEnumDescription<Horoscope>(ctlBirthdate.Horoscope);
            // The lunar animal comes as text from the control, while the horoscope is looked up as
            // an enum description.
            textBoxLunarAnimal.Text = ctlBirthdate.LunalAnimal;
            if (_duringAgeOrBirthdayChanging)
                return;
            // Set so that the Value change below does not run numericUpDownAge_ValueChanged and
            // write a year back into the control.
            _duringAgeOrBirthdayChanging = true;
            try
            {
                // Stays 0 for a null date, which falls into the reset branch below.
                int userAge = 0;
                birthday = ctlBirthdate.SelectedDateTime;
                if (birthday.HasValue && birthday.HasValue)
                    userAge = ZenmevioHelper.BirthdayToAge(birthday.Value, User.ServerTime);
                // The null-year date shows an empty age, and ages outside 1 to 99 reset the box.
                // Otherwise the text is filled first if empty, then Value is set.
                if (birthday != null && birthday == new DateTime(1900, 1, 1))
                {
                    numericUpDownAge.Text = string.Empty;
                }
                else if (userAge < 1 || userAge > 99)
                {
                    // Covers ages computed as 0 or less, such as a date later than the server
                    // time, and ages above the box's 99.
                    numericUpDownAge.ResetText();
                }
                else
                {
                    if (numericUpDownAge.Text.Length <= 0)
                    {
                        numericUpDownAge.Text = userAge.ToString();
                    }
                    // Assigning Value raises ValueChanged, but the age handler returns at once
                    // because the flag is still set.
                    numericUpDownAge.Value = userAge;
                }
            }
            finally
            {
                // Cleared in finally, so the next edit to either box is handled normally.
                _duringAgeOrBirthdayChanging = false;
            }
        }
        /// <summary>
        /// 生日改变
        /// </summary>
        private void ctlBirthdate_SelectedDateTimeChange(object sender, EventArgs e)
        {
            // Wrapped so that an exception from the control or the helpers is handled through the
            // framework instead of escaping the event.
            UiErrorHelper.HandEventSafely(_frameworkWnd, delegate()
            {
                DateTime? birth = ctlBirthdate.SelectedDateTime;
                SetBirthDate(birth);
            });
        }
        /// <summary>
        /// Turns a committed age into a birth year in the birthday control, keeping the month and
        /// day when both are known.
        /// </summary>
        private void numericUpDownAge_ValueChanged(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(_frameworkWnd, delegate()
            {
                if (_duringAgeOrBirthdayChanging)
                    return;

                _duringAgeOrBirthdayChanging = true;
                try
                {
                    // Value is a decimal limited to 0 through 99, so the conversion cannot
                    // overflow.
                    int age = Convert.ToInt32(numericUpDownAge.Value);
                    if (age != 0)
                    {
                        DateTime dt;
                        // With the month or day unknown, the age is turned into a year by assuming
                        // January 1. The control's month and day are set to match, so the saved
                        // date agrees with the year shown.
                        if (ctlBirthdate.SelectedMonth != 0 && ctlBirthdate.SelectedDay != 0)
                        {
                            // AgeToBirthday places the birthday at the given month and day; only
                            // its Year is used below.
                            dt = ZenmevioHelper.AgeToBirthday(age, ctlBirthdate.SelectedMonth, ctlBirthdate.SelectedDay);
                        }
                        else
                        {
                            dt = ZenmevioHelper.AgeToBirthday(age, 1, 1);
                            ctlBirthdate.SelectedMonth = 1;
                            ctlBirthdate.SelectedDay = 1;
                        }

                        // If the control raises YearTextChange for this,
                        // ctlBirthdate_YearTextChange calls SetBirthDate. That refreshes the
                        // horoscope and animal boxes, then returns at the flag without touching
                        // the age.
                        ctlBirthdate.SelectedYearText = dt.Year.ToString();
                    }
                    else
                    {
                        // Age 0 stands for "not given" and blanks the year.
                        ctlBirthdate.SelectedYearText = StringHelper.EmptyString;
                    }
                }
                finally
                {
                    // Released in finally, so an exception from AgeToBirthday leaves both boxes
                    // free for the next edit.
                    _duringAgeOrBirthdayChanging = false;
                }
            });
        }

        /// <summary>
        /// Reentrancy guard shared by the age box and the birthday control. Each of them rewrites
        /// the other, so a handler that finds the flag set returns at once instead of sending the
        /// change back. Every setter clears the flag in a finally block, so an exception cannot
        /// leave both boxes stuck.
        /// </summary>
        bool _duringAgeOrBirthdayChanging = false;

        /// <summary>
        /// Computes the year from the current Value and the control's month and day under the same
        /// guard, without the January 1 fallback that the ValueChanged handler uses.
        /// </summary>
        private void numericUpDownAge_KeyPress(object sender, KeyPressEventArgs e)
        {
            UiErrorHelper.HandEventSafely(_frameworkWnd, delegate()
            {
                if (_duringAgeOrBirthdayChanging)
                    return;

                _duringAgeOrBirthdayChanging = true;
                try
                {
                    int age = Convert.ToInt32(numericUpDownAge.Value);
                    DateTime dt = ZenmevioHelper.AgeToBirthday(age, ctlBirthdate.SelectedMonth, ctlBirthdate.SelectedDay);
                    ctlBirthdate.SelectedYearText = dt.Year.ToString();
                }
                finally
                {
                    _duringAgeOrBirthdayChanging = false;
                }

            });
        }

        private static LunarAnimal calLunarAnimal(DateTime date)
        {
            // The calendar is built from the date before the range check, so the date is always
            // passed to the constructor.
            ChineseCalendar chCalendar = new ChineseCalendar(date);
            // Dates outside the calendar's supported range give Unknow instead of a lookup.
            if (date < chCalendar.MinSupportedDateTime || date > chCalendar.MaxSupportedDateTime)
                return LunarAnimal.Unknow;
            // The calendar gives the animal as a string, which is mapped back to the LunarAnimal
            // member whose description matches it.
            return ZENMEVIOEnums.GetEnumByDescription<LunarAnimal>(chCalendar.LunarAnimal);
        }

        /// <summary>
        /// Computed only for saving; the horoscope shown on screen comes from the birthday control
        /// instead.
        /// </summary>
        private static Horoscope calHoroscope(DateTime date)
        {
            // Null-year dates have no horoscope.
            if (date.Year == PersonalInfoBase.NullBirthDate.Year)
                return Horoscope.Unknow;
            else
            {
                string horoscope;
                ChineseCalendar ch = new ChineseCalendar(date);
                // FormatHoroscope also writes a text into horoscope, which is not used; only the
                // returned integer matters here.
                int formatHoroscopeResult = ch.FormatHoroscope(out horoscope);
                // The integer from FormatHoroscope is cast directly, so Horoscope's values must
                // follow its numbering.
                return (Horoscope)formatHoroscopeResult;

            }
        }
        #region 头像真正数据相关
        /// <summary>
        /// Raised by the user's PersonalInfo, subscribed in OnLoad and removed in
        /// OnHandleDestroyed.
        /// </summary>
        private void ActiveUser_PersonalInfoChanged(
            object sender, PropertiesChangedEventArgs e)
        {
            // User events can arrive after the control is disposed, so they are ignored then. Only
            // a Portrait change reloads the picture.
            if (this.IsDisposed)
            {
                return;
            }
            UiErrorHelper.HandEventSafely(_frameworkWnd, delegate()
            {
                if (e.ContainsProperty("Portrait"))
                {
                    // Reads the portrait again from ActiveUser instead of from the event
                    // arguments, so it shows the current stored value.
                    ControlHelper.FadeinImage(this.xpbProtrait, ActiveUser.PersonalInfo.Portrait);
                }
            });
        }

        #endregion

        #region event handlers

        /// <summary>
        /// Every wired edit only sets the flag; nothing is saved until UpdateData(true).
        /// </summary>
        private void uiData_Changed(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(_frameworkWnd, delegate()
            {
                this.Modified = true;
            });
        }

        /// <summary>
        /// The portrait button and the portrait picture both go through show_portraitform.
        /// </summary>
        private void xBtnProtrait_Click(object sender, EventArgs e)
        {
            show_portraitform();
        }
        


        private void xpbProtrait_Click(object sender, EventArgs e)
        {
            show_portraitform();
        }
        /// <summary>
        /// 点击会员图标,跳转到会员中心
        /// </summary>
        private void xpbVIPLevel_Click(object sender, EventArgs e)
        {
            // Shares GotoVipWeb with the membership link, so the icon and the link open the same
            // page for a given level.
            GotoVipWeb();
        }
        /// <summary>
        /// 点击积分图标,跳转到积分方法
        /// </summary>
        private void xpbScore_Click(object sender, EventArgs e)
        {
            // Opens the score FAQ address with the user's credentials.
            ShellHelper.StartUrl(
                ActiveUser.Configuration.SystemSetting.SysClientSetting.NN_ScoreFaqUrl, ActiveUser.Credentials);
        }


        /// <summary>
        /// Modal and centred on this control. A new portrait reaches the page through the
        /// PropertiesChanged handler, not through the dialog's result.
        /// </summary>
        private void show_portraitform()
        {
            PortraitForm form = new PortraitForm(_frameworkWnd);
            ControlHelper.ShowDialogCenterOnParent(form, this);
        }
        #endregion

        #region blocked events could be recover
        protected override void OnLoad(EventArgs e)
        {
            // The base OnLoad runs first; any exception while subscribing is swallowed, leaving
            // the page without live updates.
            base.OnLoad(e);
            try
            {
                // Subscriptions on the user object are made when the control loads and dropped
                // when its handle is destroyed.
                this.ActiveUser.PersonalInfo.PropertiesChanged += new EventHandler<PropertiesChangedEventArgs>(ActiveUser_PersonalInfoChanged);
                // Score updates are subscribed only when the score feature is not limited. The
                // unconditional removal in OnHandleDestroyed has no effect on a handler that was
                // never added.
                if (!Core.FuncLimitedSetting.ScorFuncLimited)
                {
                    // Attached to the same handler that UpdateData calls directly for the first
                    // fill.
                    this.ActiveUser.ScoreInfo.NewScoreDataArrive += new EventHandler(on_score_change);
                }
            }
            catch
            { 
                
            }
        }

        /// <summary>
        /// Undoes the OnLoad subscriptions and the rich-box mouse handlers once the window handle
        /// is gone.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            try
            {
                // Removing a handler that was never added has no effect, so this runs whatever the
                // score setting was at load.
                ActiveUser.ScoreInfo.NewScoreDataArrive -= new EventHandler(on_score_change);
                this.ActiveUser.PersonalInfo.PropertiesChanged -= new EventHandler<PropertiesChangedEventArgs>(ActiveUser_PersonalInfoChanged);
                // The mouse handlers were attached in the constructor but are removed here, not in
                // removeUiEvent.
                this.txtMoodPharse.MouseDown -= new MouseEventHandler(on_richedit_mousedown);
                this.textBoxNickname.MouseDown -= new MouseEventHandler(on_richedit_mousedown);
            }
            catch
            { 
            }
        }
        #endregion

        #region init_menu,on_menu_edit_opening ..
        /// <summary>
        /// Only the separators are changed here; the command items are enabled per opening in
        /// on_menu_edit_opening.
        /// </summary>
        private void init_menu()
        {
            // Separators are disabled so they cannot be picked.
            m_menuitem_spt1.Enabled = false;
            m_menuitem_spt2.Enabled = false;
        }

        /// <summary>
        /// Both rich boxes use m_menu_edit as their context menu, so the focused box decides which
        /// manager's state sets the items.
        /// </summary>
        private void on_menu_edit_opening(object sender, CancelEventArgs e)
        {
            try
            {
                ChatEditCtrlManager editMng = null;
                // With neither box focused, the items keep their previous enabled state.
                if (textBoxNickname.Focused)
                {
                    editMng = m_textBoxNicknameMng;
                }
                else if (txtMoodPharse.Focused)
                {
                    editMng = m_txtMoodPharseMng;
                }

                if (editMng != null)
                {
                    // The undo item, labelled "撤消", follows the focused manager's CanUndo.
                    m_menuitem_cancel.Enabled = editMng.CanUndo;

                    m_menuitem_cut.Enabled = editMng.CanCut;
                    m_menuitem_copy.Enabled = editMng.CanCopy;
                    // Paste depends on the manager's CanPaste, so the clipboard contents decide
                    // whether the item is enabled.
                    m_menuitem_paste.Enabled = editMng.CanPaste;
                    // Delete needs a selection, the same as Cut.
                    m_menuitem_delete.Enabled = editMng.CanCut;
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Works only for ChatRichTextBox senders; any other sender makes the as-cast null, and the
        /// resulting exception is logged.
        /// </summary>
        private void on_richedit_mousedown(object sender, MouseEventArgs e)
        {
            // Clicking a rich box focuses it, because every edit menu command acts on whichever
            // box has focus.
            try
            {
                (sender as ChatRichTextBox).Focus();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Undo acts on the focused box through its manager; when neither box has focus, nothing
        /// happens.
        /// </summary>
        private void on_edit_cancel(object sender, EventArgs e)
        {
            try
            {
                if (txtMoodPharse.Focused)
                {
                    m_txtMoodPharseMng.DoUndo();
                }
                else if (textBoxNickname.Focused)
                {
                    m_textBoxNicknameMng.DoUndo();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Cut acts on the focused box through its manager.
        /// </summary>
        private void on_edit_cut(object sender, EventArgs e)
        {
            try
            {
                if (txtMoodPharse.Focused)
                {
                    m_txtMoodPharseMng.DoCut();
                }
                else if (textBoxNickname.Focused)
                {
                    m_textBoxNicknameMng.DoCut();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Copy acts on the focused box through its manager.
        /// </summary>
        private void on_edit_copy(object sender, EventArgs e)
        {
            try
            {
                if (txtMoodPharse.Focused)
                {
                    m_txtMoodPharseMng.DoCopy();
                }
                else if (textBoxNickname.Focused)
                {
                    m_textBoxNicknameMng.DoCopy();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }


        /// <summary>
        /// Pasting through the manager lets it apply its own conversion of pasted content.
        /// </summary>
        private void on_edit_paste(object sender, EventArgs e)
        {
            try
            {
                if (txtMoodPharse.Focused)
                {
                    m_txtMoodPharseMng.DoPaste();
                }
                else if (textBoxNickname.Focused)
                {
                    m_textBoxNicknameMng.DoPaste();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Deletes by writing the box's SelectedText directly instead of going through the manager.
        /// </summary>
        private void on_edit_delete(object sender, EventArgs e)
        {
            try
            {
                if (txtMoodPharse.Focused)
                {
                    txtMoodPharse.SelectedText = StringHelper.EmptyString;
                }
                else if (textBoxNickname.Focused)
                {
                    textBoxNickname.SelectedText = StringHelper.EmptyString;
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Selects all text in the focused box only; with no focused box, nothing is selected.
        /// </summary>
        private void on_edit_selectall(object sender, EventArgs e)
        {
            try
            {
                if (txtMoodPharse.Focused)
                {
                    txtMoodPharse.SelectAll();
                }
                else if (textBoxNickname.Focused)
                {
                    textBoxNickname.SelectAll();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
        #endregion

        private void btnMoodPhrases_Click(object sender, EventArgs e)
        {
            // The button is 5 by 25 pixels, so the offset (5, 27) opens the menu at its right
            // edge, 2 pixels below its bottom.
            cmMoodPhrases.Show(btnMoodPhrases, 5, 27);
        }

        /// <summary>
        /// Attached by InitializeComponent to ValueChanged. The age logic itself runs in
        /// numericUpDownAge_ValueChanged, which handleUiEvent attaches.
        /// </summary>
        private void numericUpDownAge_ValueChanged_1(object sender, EventArgs e)
        {

        }

        private void groupBoxMain_Enter(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// A click on the score number opens the Score web function, while the score picture opens
        /// the FAQ address.
        /// </summary>
        private void xLabelScoreValue_Click(object sender, EventArgs e)
        {
            FunctionHelper.StartFunc(WebFunction.Score, StringHelper.EmptyString);
        }

        /// <summary>
        /// 鼠标停留
        /// </summary>
        private void xLabelScoreValue_MouseHover(object sender, EventArgs e)
        {
            // The hint balloon closes after 1000 ms.
            BalloonHelper.ShowBallon(xLabelScoreValue, "具体积分使用方法，请点击登录网站后查询",1000);
        }

        private void LinkFeike_LinkClicked(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 点击空间链接
        /// </summary>
        private void LinkFeike_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
          
            // The user's Uri.Id is passed as "SID={0}", so the Feike function receives it as a SID
            // argument.
            FunctionHelper.StartFunc(WebFunction.Feike, String.Format("SID={0}", ActiveUser.Uri.Id));
        }

        private void linkVIP_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Same destination as a click on the membership icon.
            GotoVipWeb();
        }
        /// <summary>
        /// 点击跳转到会员页面
        /// </summary>
        private void GotoVipWeb()
        {
            // Any exception from reading the level or starting the function goes to
            // HandExceptionSafely instead of escaping the click.
            try
            {
                // The membership level selects the page to open; any other level opens nothing.
                switch (ActiveUser.ValueAddedService.VipLevel)
                {
                    case VipLevel.VipLevel1:
                        FunctionHelper.StartFunc(WebFunction.VipMain, string.Empty);
                        break;
                    case VipLevel.VipLevel2:
                        FunctionHelper.StartFunc(WebFunction.VipMiddle, string.Empty);
                        break;
                    case VipLevel.VipLevel3:
                        FunctionHelper.StartFunc(WebFunction.VipSenior, string.Empty);
                        break;
                    case VipLevel.VipLevel0:
                        FunctionHelper.StartFunc(WebFunction.VipGuide, string.Empty);
                        break;

                }
            }
            catch (Exception ex)
            {
                UiErrorHelper.HandExceptionSafely(_frameworkWnd, ex);
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Creates and lays out the designer controls. Handlers wired here (edit menu, mood menu,
        /// links, score label) stay attached, unlike those added later in code and removed in
        /// removeUiEvent.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Zenmevio.Client.Pc.Controls.XLabel xLabel3;
            Zenmevio.Client.Pc.Controls.XLabel xLabel1;
            Zenmevio.Client.Pc.Controls.XLabel label2;
            Zenmevio.Client.Pc.Controls.XLabel label4;
            Zenmevio.Client.Pc.Controls.XLabel label3;
            Zenmevio.Client.Pc.Controls.XLabel label6;
            Zenmevio.Client.Pc.Controls.XLabel lbCity;
            Zenmevio.Client.Pc.Controls.XLabel lbProvince;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PsGeneralControl));
            this.textBoxSid = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.textBoxNickname = new Zenmevio.Client.Pc.BizControls.ChatRichTextBox();
            this.m_menu_edit = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
            this.m_menuitem_cancel = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuitem_spt1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_menuitem_cut = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuitem_copy = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuitem_paste = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuitem_delete = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuitem_spt2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_menuitem_selectall = new System.Windows.Forms.ToolStripMenuItem();
            this.xtbProvince = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.xtbCity = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.textBoxProfile = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.comboBoxGender = new Zenmevio.Client.Pc.Controls.XComboBox();
            this.groupBoxMain = new System.Windows.Forms.GroupBox();
            this.linkVIP = new System.Windows.Forms.LinkLabel();
            this.xLabel4 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.linkChangeSID = new System.Windows.Forms.LinkLabel();
            this.LevelScoreBar = new ScoreProgressBar();
            this.txtMoodPharse = new Zenmevio.Client.Pc.BizControls.ChatRichTextBox();
            this.xBtnProtrait = new Zenmevio.Client.Pc.Controls.XButton();
            this.label1 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.btnMoodPhrases = new Zenmevio.Client.Pc.Controls.UButton();
            this.xLabelFeike = new Zenmevio.Client.Pc.Controls.XLabel();
            this.LinkFeike = new System.Windows.Forms.LinkLabel();
            this.xGroupBox2 = new System.Windows.Forms.GroupBox();
            this.numericUpDownAge = new Zenmevio.Client.Pc.Controls.XNumericUpDown();
            this.xLabel2 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.ctlBirthdate = new Zenmevio.Client.Pc.BizControls.DateTimeSelectControl();
            this.xcbPerBirthday = new Zenmevio.Client.Pc.Controls.XComboBox();
            this.labelBirthday = new Zenmevio.Client.Pc.Controls.XLabel();
            this.xGroupBox1 = new System.Windows.Forms.GroupBox();
            this.comboBoxCity = new Zenmevio.Client.Pc.Controls.XComboBox();
            this.comboBoxProvince = new Zenmevio.Client.Pc.Controls.XComboBox();
            this.lbCountry = new Zenmevio.Client.Pc.Controls.XLabel();
            this.comboBoxCountry = new Zenmevio.Client.Pc.Controls.XComboBox();
            this.comboBoxBloodType = new Zenmevio.Client.Pc.Controls.XComboBox();
            this.lbBloodType = new Zenmevio.Client.Pc.Controls.XLabel();
            this.lbLunarAnimal = new Zenmevio.Client.Pc.Controls.XLabel();
            this.textBoxHoroscope = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.lbHoroscope = new Zenmevio.Client.Pc.Controls.XLabel();
            this.textBoxLunarAnimal = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.cmMoodPhrases = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
            xLabel3 = new Zenmevio.Client.Pc.Controls.XLabel();
            xLabel1 = new Zenmevio.Client.Pc.Controls.XLabel();
            label2 = new Zenmevio.Client.Pc.Controls.XLabel();
            label4 = new Zenmevio.Client.Pc.Controls.XLabel();
            label3 = new Zenmevio.Client.Pc.Controls.XLabel();
            label6 = new Zenmevio.Client.Pc.Controls.XLabel();
            lbCity = new Zenmevio.Client.Pc.Controls.XLabel();
            lbProvince = new Zenmevio.Client.Pc.Controls.XLabel();
            this.xLabelScoreValue = new Zenmevio.Client.Pc.Controls.XLabel();
            Zenmevio.Client.Pc.Controls.XLabel xLabel5 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.m_menu_edit.SuspendLayout();
            this.groupBoxMain.SuspendLayout();
            this.xGroupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAge)).BeginInit();
            this.xGroupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // xLabel3
            // 
            xLabel3.BorderColor = System.Drawing.Color.Empty;
            xLabel3.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            xLabel3.Location = new System.Drawing.Point(293, 174);
            xLabel3.Name = "xLabel3";
            xLabel3.Size = new System.Drawing.Size(48, 12);
            xLabel3.TabIndex = 12;
            xLabel3.Text = "积分:";
            xLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // xLabel1
            // 
            xLabel1.BorderColor = System.Drawing.Color.Empty;
            xLabel1.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            xLabel1.Location = new System.Drawing.Point(11, 155);
            xLabel1.Name = "xLabel1";
            xLabel1.Size = new System.Drawing.Size(59, 12);
            xLabel1.TabIndex = 10;
            xLabel1.Text = "等级:";
            xLabel1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label2
            // 
            label2.BorderColor = System.Drawing.Color.Empty;
            label2.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            label2.Location = new System.Drawing.Point(11, 74);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(167, 12);
            label2.TabIndex = 6;
            label2.Text = "心情短语:  （最长256字符）";
            label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            label4.BorderColor = System.Drawing.Color.Empty;
            label4.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            label4.Location = new System.Drawing.Point(35, 49);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(35, 12);
            label4.TabIndex = 4;
            label4.Text = "昵称:";
            label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label3
            // 
            label3.BorderColor = System.Drawing.Color.Empty;
            label3.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            label3.Location = new System.Drawing.Point(11, 23);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(59, 12);
            label3.TabIndex = 1;
            label3.Text = "Fetion号:";
            label3.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label6
            // 
            label6.BorderColor = System.Drawing.Color.Empty;
            label6.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            label6.Location = new System.Drawing.Point(35, 78);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(35, 12);
            label6.TabIndex = 3;
            label6.Text = "性别:";
            label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbCity
            // 
            lbCity.BorderColor = System.Drawing.Color.Empty;
            lbCity.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            lbCity.Location = new System.Drawing.Point(282, 51);
            lbCity.Name = "lbCity";
            lbCity.Size = new System.Drawing.Size(35, 12);
            lbCity.TabIndex = 7;
            lbCity.Text = "城市:";
            lbCity.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbProvince
            // 
            lbProvince.BorderColor = System.Drawing.Color.Empty;
            lbProvince.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            lbProvince.Location = new System.Drawing.Point(156, 51);
            lbProvince.Name = "lbProvince";
            lbProvince.Size = new System.Drawing.Size(35, 12);
            lbProvince.TabIndex = 5;
            lbProvince.Text = "省份:";
            lbProvince.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxSid
            // 
            this.textBoxSid.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.textBoxSid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxSid.EmptyTextTip = "";
            this.textBoxSid.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.textBoxSid.Location = new System.Drawing.Point(76, 21);
            this.textBoxSid.Name = "textBoxSid";
            this.textBoxSid.ReadOnly = true;
            this.textBoxSid.Size = new System.Drawing.Size(107, 21);
            this.textBoxSid.TabIndex = 2;
            this.textBoxSid.TipText = null;
            // 
            // textBoxNickname
            // 
            this.textBoxNickname.BackColor = System.Drawing.Color.White;
            this.textBoxNickname.BorderColor = System.Drawing.Color.Silver;
            this.textBoxNickname.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxNickname.ContextMenuStrip = this.m_menu_edit;
            this.textBoxNickname.Location = new System.Drawing.Point(76, 47);
            this.textBoxNickname.MaxLength = 64;
            this.textBoxNickname.Multiline = false;
            this.textBoxNickname.Name = "textBoxNickname";
            this.textBoxNickname.Size = new System.Drawing.Size(196, 21);
            this.textBoxNickname.SupportDualFont = false;
            this.textBoxNickname.TabIndex = 5;
            this.textBoxNickname.Text = "";
            this.textBoxNickname.TextEx = "";
            this.textBoxNickname.Transparent = false;
            this.textBoxNickname.VscrollBar = null;
            // 
            // m_menu_edit
            // 
            this.m_menu_edit.drop_to_down = true;
            this.m_menu_edit.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_menuitem_cancel,
            this.m_menuitem_spt1,
            this.m_menuitem_cut,
            this.m_menuitem_copy,
            this.m_menuitem_paste,
            this.m_menuitem_delete,
            this.m_menuitem_spt2,
            this.m_menuitem_selectall});
            this.m_menu_edit.Name = "m_menu_edit";
            this.m_menu_edit.OwnerObject = null;
            this.m_menu_edit.ShowImageMargin = false;
            this.m_menu_edit.Size = new System.Drawing.Size(88, 148);
            this.m_menu_edit.UseMnemonic = true;
            this.m_menu_edit.Opening += new System.ComponentModel.CancelEventHandler(this.on_menu_edit_opening);
            // 
            // m_menuitem_cancel
            // 
            this.m_menuitem_cancel.Name = "m_menuitem_cancel";
            this.m_menuitem_cancel.Size = new System.Drawing.Size(87, 22);
            this.m_menuitem_cancel.Text = "撤消(&U)";
            this.m_menuitem_cancel.Click += new System.EventHandler(this.on_edit_cancel);
            // 
            // m_menuitem_spt1
            // 
            this.m_menuitem_spt1.Name = "m_menuitem_spt1";
            this.m_menuitem_spt1.Size = new System.Drawing.Size(84, 6);
            // 
            // m_menuitem_cut
            // 
            this.m_menuitem_cut.Name = "m_menuitem_cut";
            this.m_menuitem_cut.Size = new System.Drawing.Size(87, 22);
            this.m_menuitem_cut.Text = "剪切(&T)";
            this.m_menuitem_cut.Click += new System.EventHandler(this.on_edit_cut);
            // 
            // m_menuitem_copy
            // 
            this.m_menuitem_copy.Name = "m_menuitem_copy";
            this.m_menuitem_copy.Size = new System.Drawing.Size(87, 22);
            this.m_menuitem_copy.Text = "复制(&C)";
            this.m_menuitem_copy.Click += new System.EventHandler(this.on_edit_copy);
            // 
            // m_menuitem_paste
            // 
            this.m_menuitem_paste.Name = "m_menuitem_paste";
            this.m_menuitem_paste.Size = new System.Drawing.Size(87, 22);
            this.m_menuitem_paste.Text = "粘贴(&P)";
            this.m_menuitem_paste.Click += new System.EventHandler(this.on_edit_paste);
            // 
            // m_menuitem_delete
            // 
            this.m_menuitem_delete.Name = "m_menuitem_delete";
            this.m_menuitem_delete.Size = new System.Drawing.Size(87, 22);
            this.m_menuitem_delete.Text = "删除(&D)";
            this.m_menuitem_delete.Click += new System.EventHandler(this.on_edit_delete);
            // 
            // m_menuitem_spt2
            // 
            this.m_menuitem_spt2.Name = "m_menuitem_spt2";
            this.m_menuitem_spt2.Size = new System.Drawing.Size(84, 6);
            // 
            // m_menuitem_selectall
            // 
            this.m_menuitem_selectall.Name = "m_menuitem_selectall";
            this.m_menuitem_selectall.Size = new System.Drawing.Size(87, 22);
            this.m_menuitem_selectall.Text = "全选(&A)";
            this.m_menuitem_selectall.Click += new System.EventHandler(this.on_edit_selectall);
            // 
            // xtbProvince
            // 
            this.xtbProvince.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.xtbProvince.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xtbProvince.EmptyTextTip = "";
            this.xtbProvince.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtbProvince.Location = new System.Drawing.Point(197, 82);
            this.xtbProvince.Name = "xtbProvince";
            this.xtbProvince.ReadOnly = true;
            this.xtbProvince.Size = new System.Drawing.Size(74, 21);
            this.xtbProvince.TabIndex = 9;
            this.xtbProvince.TipText = null;
            this.xtbProvince.Visible = false;
            // 
            // xtbCity
            // 
            this.xtbCity.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.xtbCity.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xtbCity.EmptyTextTip = "";
            this.xtbCity.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtbCity.Location = new System.Drawing.Point(323, 82);
            this.xtbCity.Name = "xtbCity";
            this.xtbCity.ReadOnly = true;
            this.xtbCity.Size = new System.Drawing.Size(74, 21);
            this.xtbCity.TabIndex = 10;
            this.xtbCity.TipText = null;
            this.xtbCity.Visible = false;
            // 
            // textBoxProfile
            // 
            this.textBoxProfile.AcceptsReturn = true;
            this.textBoxProfile.AcceptsTab = true;
            this.textBoxProfile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxProfile.BackColor = System.Drawing.Color.White;
            this.textBoxProfile.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxProfile.EmptyTextTip = "";
            this.textBoxProfile.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.textBoxProfile.Location = new System.Drawing.Point(76, 259);
            this.textBoxProfile.MaxLength = 256;
            this.textBoxProfile.Multiline = true;
            this.textBoxProfile.Name = "textBoxProfile";
            this.textBoxProfile.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxProfile.Size = new System.Drawing.Size(321, 44);
            this.textBoxProfile.TabIndex = 11;
            this.textBoxProfile.TipText = null;
            this.textBoxProfile.Visible = false;
            // 
            // comboBoxGender
            // 
            this.comboBoxGender.BackColor = System.Drawing.Color.White;
            this.comboBoxGender.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxGender.EmptyTextTip = "";
            this.comboBoxGender.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.comboBoxGender.FormattingEnabled = true;
            this.comboBoxGender.Items.AddRange(new object[] {
            "男",
            "女",
            "保密"});
            this.comboBoxGender.Location = new System.Drawing.Point(76, 74);
            this.comboBoxGender.MaxDropDownItems = 3;
            this.comboBoxGender.MaxLength = 1;
            this.comboBoxGender.Name = "comboBoxGender";
            this.comboBoxGender.Size = new System.Drawing.Size(74, 20);
            this.comboBoxGender.TabIndex = 7;
            // 
            // groupBoxMain
            // 
            this.groupBoxMain.Controls.Add(xLabel5);
            this.groupBoxMain.Controls.Add(this.xLabelScoreValue);
            this.groupBoxMain.Controls.Add(this.linkVIP);
            this.groupBoxMain.Controls.Add(this.xLabel4);
            this.groupBoxMain.Controls.Add(this.linkChangeSID);
            this.groupBoxMain.Controls.Add(this.LevelScoreBar);
            this.groupBoxMain.Controls.Add(xLabel3);
            this.groupBoxMain.Controls.Add(xLabel1);
            this.groupBoxMain.Controls.Add(this.txtMoodPharse);
            this.groupBoxMain.Controls.Add(label2);
            this.groupBoxMain.Controls.Add(label4);
            this.groupBoxMain.Controls.Add(this.xBtnProtrait);
            this.groupBoxMain.Controls.Add(label3);
            this.groupBoxMain.Controls.Add(this.textBoxNickname);
            this.groupBoxMain.Controls.Add(this.textBoxProfile);
            this.groupBoxMain.Controls.Add(this.textBoxSid);
            this.groupBoxMain.Controls.Add(this.label1);
            this.groupBoxMain.Controls.Add(this.btnMoodPhrases);
            this.groupBoxMain.Controls.Add(this.xLabelFeike);
            this.groupBoxMain.Controls.Add(this.LinkFeike);
            this.groupBoxMain.Location = new System.Drawing.Point(5, 8);
            this.groupBoxMain.Name = "groupBoxMain";
            this.groupBoxMain.Size = new System.Drawing.Size(412, 233);
            this.groupBoxMain.TabIndex = 0;
            this.groupBoxMain.TabStop = false;
            this.groupBoxMain.Text = "飞信信息";
            this.groupBoxMain.Enter += new System.EventHandler(this.groupBoxMain_Enter);
            // 
            // xLabelScoreValue
            // 
            this.xLabelScoreValue.AutoSize = true;
            this.xLabelScoreValue.BackColor = System.Drawing.Color.Transparent;
            this.xLabelScoreValue.BorderColor = System.Drawing.Color.Empty;
            this.xLabelScoreValue.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabelScoreValue.Cursor = System.Windows.Forms.Cursors.Hand;
            this.xLabelScoreValue.ForeColor = System.Drawing.Color.Blue;
            this.xLabelScoreValue.Location = new System.Drawing.Point(342, 174);
            this.xLabelScoreValue.Name = "xLabelScoreValue";
            this.xLabelScoreValue.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.xLabelScoreValue.Size = new System.Drawing.Size(11, 12);
            this.xLabelScoreValue.TabIndex = 13;
            this.xLabelScoreValue.Text = "0";
            this.xLabelScoreValue.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.xLabelScoreValue.Click += new System.EventHandler(this.xLabelScoreValue_Click);
            this.xLabelScoreValue.MouseHover += new System.EventHandler(this.xLabelScoreValue_MouseHover);
            // 
            // linkVIP
            // 
            this.linkVIP.Location = new System.Drawing.Point(96, 194);
            this.linkVIP.Name = "linkVIP";
            this.linkVIP.Size = new System.Drawing.Size(58, 13);
            this.linkVIP.TabIndex = 15;
            this.linkVIP.TabStop = true;
            this.linkVIP.Text = "未开通";
            this.linkVIP.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkVIP_LinkClicked);
            // 
            // xLabel4
            // 
            this.xLabel4.BorderColor = System.Drawing.Color.Empty;
            this.xLabel4.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel4.Location = new System.Drawing.Point(11, 194);
            this.xLabel4.Name = "xLabel4";
            this.xLabel4.Size = new System.Drawing.Size(59, 12);
            this.xLabel4.TabIndex = 14;
            this.xLabel4.Text = "会员:";
            this.xLabel4.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // linkChangeSID
            // 
            this.linkChangeSID.AutoSize = true;
            this.linkChangeSID.Location = new System.Drawing.Point(189, 23);
            this.linkChangeSID.Name = "linkChangeSID";
            this.linkChangeSID.Size = new System.Drawing.Size(77, 12);
            this.linkChangeSID.TabIndex = 3;
            this.linkChangeSID.TabStop = true;
            this.linkChangeSID.Text = "挑选飞信靓号";
            this.linkChangeSID.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkChangeSID_LinkClicked);
            // 
            // LevelScoreBar
            // 
            this.LevelScoreBar.BackColor = System.Drawing.Color.Transparent;
            this.LevelScoreBar.Location = new System.Drawing.Point(76, 172);
            this.LevelScoreBar.Maximum = 100;
            this.LevelScoreBar.Minimum = 0;
            this.LevelScoreBar.Name = "LevelScoreBar";
            this.LevelScoreBar.Size = new System.Drawing.Size(198, 14);
            this.LevelScoreBar.TabIndex = 11;
            this.LevelScoreBar.TextColor = System.Drawing.Color.Black;
            this.LevelScoreBar.TextFont = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.LevelScoreBar.Value = 0;
            // 
            // txtMoodPharse
            // 
            this.txtMoodPharse.BackColor = System.Drawing.Color.White;
            this.txtMoodPharse.BorderColor = System.Drawing.Color.Silver;
            this.txtMoodPharse.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtMoodPharse.ContextMenuStrip = this.m_menu_edit;
            this.txtMoodPharse.Location = new System.Drawing.Point(76, 89);
            this.txtMoodPharse.MaxLength = 64;
            this.txtMoodPharse.Name = "txtMoodPharse";
            this.txtMoodPharse.Size = new System.Drawing.Size(196, 58);
            this.txtMoodPharse.SupportDualFont = false;
            this.txtMoodPharse.TabIndex = 7;
            this.txtMoodPharse.Text = "";
            this.txtMoodPharse.TextEx = "";
            this.txtMoodPharse.Transparent = false;
            this.txtMoodPharse.VscrollBar = null;
            // 
            // xBtnProtrait
            // 
            this.xBtnProtrait.AutoArrangementX = true;
            this.xBtnProtrait.AutoSizeToImage = false;
            this.xBtnProtrait.BackColor = System.Drawing.Color.Transparent;
            this.xBtnProtrait.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("xBtnProtrait.BackgroundImage")));
            this.xBtnProtrait.BackgroundImageDisable = ((System.Drawing.Image)(resources.GetObject("xBtnProtrait.BackgroundImageDisable")));
            this.xBtnProtrait.BackgroundImageDown = ((System.Drawing.Image)(resources.GetObject("xBtnProtrait.BackgroundImageDown")));
            this.xBtnProtrait.BackgroundImageHover = ((System.Drawing.Image)(resources.GetObject("xBtnProtrait.BackgroundImageHover")));
            this.xBtnProtrait.ChangeSkin = false;
            this.xBtnProtrait.Location = new System.Drawing.Point(300, 128);
            this.xBtnProtrait.Name = "xBtnProtrait";
            this.xBtnProtrait.Size = new System.Drawing.Size(81, 21);
            this.xBtnProtrait.TabIndex = 9;
            this.xBtnProtrait.Text = "更改头像...";
            this.xBtnProtrait.UseVisualStyleBackColor = false;
            this.xBtnProtrait.Click += new System.EventHandler(this.xBtnProtrait_Click);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.label1.BorderColor = System.Drawing.Color.Empty;
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label1.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.label1.Location = new System.Drawing.Point(277, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "对所有人公开";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnMoodPhrases
            // 
            this.btnMoodPhrases.BackColor = System.Drawing.Color.Transparent;
            this.btnMoodPhrases.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnMoodPhrases.BackgroundImage")));
            this.btnMoodPhrases.DisabledBackgroundImage = null;
            this.btnMoodPhrases.FlatAppearance.BorderSize = 0;
            this.btnMoodPhrases.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMoodPhrases.ForeColor = System.Drawing.Color.White;
            this.btnMoodPhrases.HoverBackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnMoodPhrases.HoverBackgroundImage")));
            this.btnMoodPhrases.Location = new System.Drawing.Point(272, 93);
            this.btnMoodPhrases.Name = "btnMoodPhrases";
            this.btnMoodPhrases.NormalBackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnMoodPhrases.NormalBackgroundImage")));
            this.btnMoodPhrases.PushedBackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnMoodPhrases.PushedBackgroundImage")));
            this.btnMoodPhrases.Size = new System.Drawing.Size(5, 25);
            this.btnMoodPhrases.TabIndex = 8;
            this.btnMoodPhrases.TabStop = false;
            this.btnMoodPhrases.UseVisualStyleBackColor = false;
            this.btnMoodPhrases.Click += new System.EventHandler(this.btnMoodPhrases_Click);
            // 
            // xLabelFeike
            // 
            this.xLabelFeike.BorderColor = System.Drawing.Color.Empty;
            this.xLabelFeike.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabelFeike.Location = new System.Drawing.Point(11, 214);
            this.xLabelFeike.Name = "xLabelFeike";
            this.xLabelFeike.Size = new System.Drawing.Size(59, 12);
            this.xLabelFeike.TabIndex = 16;
            this.xLabelFeike.Text = "空间:";
            this.xLabelFeike.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // LinkFeike
            // 
            this.LinkFeike.Location = new System.Drawing.Point(74, 214);
            this.LinkFeike.Name = "LinkFeike";
            this.LinkFeike.Size = new System.Drawing.Size(58, 13);
            this.LinkFeike.TabIndex = 17;
            this.LinkFeike.TabStop = true;
            this.LinkFeike.Text = "进入空间";
            this.LinkFeike.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkFeike_LinkClicked);
            // 
            // xGroupBox2
            // 
            this.xGroupBox2.Controls.Add(this.numericUpDownAge);
            this.xGroupBox2.Controls.Add(this.xLabel2);
            this.xGroupBox2.Controls.Add(this.ctlBirthdate);
            this.xGroupBox2.Controls.Add(this.xcbPerBirthday);
            this.xGroupBox2.Controls.Add(this.labelBirthday);
            this.xGroupBox2.Location = new System.Drawing.Point(5, 247);
            this.xGroupBox2.Name = "xGroupBox2";
            this.xGroupBox2.Size = new System.Drawing.Size(412, 83);
            this.xGroupBox2.TabIndex = 1;
            this.xGroupBox2.TabStop = false;
            this.xGroupBox2.Text = "基本信息";
            // 
            // numericUpDownAge
            // 
            this.numericUpDownAge.InterceptArrowKeys = false;
            this.numericUpDownAge.Location = new System.Drawing.Point(76, 55);
            this.numericUpDownAge.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.numericUpDownAge.MaxLength = 32767;
            this.numericUpDownAge.Name = "numericUpDownAge";
            this.numericUpDownAge.Size = new System.Drawing.Size(74, 21);
            this.numericUpDownAge.TabIndex = 6;
            this.numericUpDownAge.ValueChanged += new System.EventHandler(this.numericUpDownAge_ValueChanged_1);
            // 
            // xLabel2
            // 
            this.xLabel2.BorderColor = System.Drawing.Color.Empty;
            this.xLabel2.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel2.Location = new System.Drawing.Point(35, 57);
            this.xLabel2.Name = "xLabel2";
            this.xLabel2.Size = new System.Drawing.Size(35, 12);
            this.xLabel2.TabIndex = 1;
            this.xLabel2.Text = "年龄:";
            this.xLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ctlBirthdate
            // 
            this.ctlBirthdate.AutoSize = true;
            this.ctlBirthdate.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ctlBirthdate.BackColor = System.Drawing.Color.Transparent;
            this.ctlBirthdate.Location = new System.Drawing.Point(76, 26);
            this.ctlBirthdate.MaxDateTime = new System.DateTime(2006, 5, 18, 0, 0, 0, 0);
            this.ctlBirthdate.MinDateTime = new System.DateTime(((long)(0)));
            this.ctlBirthdate.Name = "ctlBirthdate";
            this.ctlBirthdate.NullYear = 1900;
            this.ctlBirthdate.SelectedDateTime = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
            this.ctlBirthdate.SelectedDay = 1;
            this.ctlBirthdate.SelectedMonth = 1;
            this.ctlBirthdate.SelectedYearText = "";
            this.ctlBirthdate.Size = new System.Drawing.Size(236, 24);
            this.ctlBirthdate.TabIndex = 5;
            // 
            // xcbPerBirthday
            // 
            this.xcbPerBirthday.BackColor = System.Drawing.Color.White;
            this.xcbPerBirthday.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.xcbPerBirthday.EmptyTextTip = "";
            this.xcbPerBirthday.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xcbPerBirthday.FormattingEnabled = true;
            this.xcbPerBirthday.Location = new System.Drawing.Point(277, 0);
            this.xcbPerBirthday.Name = "xcbPerBirthday";
            this.xcbPerBirthday.Size = new System.Drawing.Size(120, 20);
            this.xcbPerBirthday.TabIndex = 4;
            // 
            // labelBirthday
            // 
            this.labelBirthday.BorderColor = System.Drawing.Color.Empty;
            this.labelBirthday.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.labelBirthday.Location = new System.Drawing.Point(35, 29);
            this.labelBirthday.Name = "labelBirthday";
            this.labelBirthday.Size = new System.Drawing.Size(35, 12);
            this.labelBirthday.TabIndex = 2;
            this.labelBirthday.Text = "生日:";
            this.labelBirthday.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // xGroupBox1
            // 
            this.xGroupBox1.BackColor = System.Drawing.Color.Transparent;
            this.xGroupBox1.Controls.Add(this.comboBoxCity);
            this.xGroupBox1.Controls.Add(this.comboBoxProvince);
            this.xGroupBox1.Controls.Add(this.lbCountry);
            this.xGroupBox1.Controls.Add(this.comboBoxCountry);
            this.xGroupBox1.Controls.Add(this.comboBoxBloodType);
            this.xGroupBox1.Controls.Add(this.lbBloodType);
            this.xGroupBox1.Controls.Add(this.lbLunarAnimal);
            this.xGroupBox1.Controls.Add(this.textBoxHoroscope);
            this.xGroupBox1.Controls.Add(label6);
            this.xGroupBox1.Controls.Add(lbCity);
            this.xGroupBox1.Controls.Add(this.lbHoroscope);
            this.xGroupBox1.Controls.Add(this.comboBoxGender);
            this.xGroupBox1.Controls.Add(this.textBoxLunarAnimal);
            this.xGroupBox1.Controls.Add(lbProvince);
            this.xGroupBox1.Controls.Add(this.xtbProvince);
            this.xGroupBox1.Controls.Add(this.xtbCity);
            this.xGroupBox1.Location = new System.Drawing.Point(5, 336);
            this.xGroupBox1.Name = "xGroupBox1";
            this.xGroupBox1.Size = new System.Drawing.Size(412, 103);
            this.xGroupBox1.TabIndex = 2;
            this.xGroupBox1.TabStop = false;
            this.xGroupBox1.Text = "扩展信息";
            // 
            // comboBoxCity
            // 
            this.comboBoxCity.BackColor = System.Drawing.Color.White;
            this.comboBoxCity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCity.EmptyTextTip = "";
            this.comboBoxCity.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.comboBoxCity.FormattingEnabled = true;
            this.comboBoxCity.Location = new System.Drawing.Point(323, 48);
            this.comboBoxCity.Name = "comboBoxCity";
            this.comboBoxCity.Size = new System.Drawing.Size(74, 20);
            this.comboBoxCity.TabIndex = 6;
            // 
            // comboBoxProvince
            // 
            this.comboBoxProvince.BackColor = System.Drawing.Color.White;
            this.comboBoxProvince.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxProvince.EmptyTextTip = "";
            this.comboBoxProvince.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.comboBoxProvince.FormattingEnabled = true;
            this.comboBoxProvince.Location = new System.Drawing.Point(197, 48);
            this.comboBoxProvince.Name = "comboBoxProvince";
            this.comboBoxProvince.Size = new System.Drawing.Size(74, 20);
            this.comboBoxProvince.TabIndex = 5;
            // 
            // lbCountry
            // 
            this.lbCountry.BorderColor = System.Drawing.Color.Empty;
            this.lbCountry.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lbCountry.Location = new System.Drawing.Point(35, 51);
            this.lbCountry.Name = "lbCountry";
            this.lbCountry.Size = new System.Drawing.Size(35, 12);
            this.lbCountry.TabIndex = 14;
            this.lbCountry.Text = "国家:";
            this.lbCountry.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBoxCountry
            // 
            this.comboBoxCountry.BackColor = System.Drawing.Color.White;
            this.comboBoxCountry.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCountry.EmptyTextTip = "";
            this.comboBoxCountry.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.comboBoxCountry.FormattingEnabled = true;
            this.comboBoxCountry.Location = new System.Drawing.Point(76, 48);
            this.comboBoxCountry.Name = "comboBoxCountry";
            this.comboBoxCountry.Size = new System.Drawing.Size(74, 20);
            this.comboBoxCountry.TabIndex = 4;
            // 
            // comboBoxBloodType
            // 
            this.comboBoxBloodType.BackColor = System.Drawing.Color.White;
            this.comboBoxBloodType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBloodType.EmptyTextTip = "";
            this.comboBoxBloodType.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.comboBoxBloodType.FormattingEnabled = true;
            this.comboBoxBloodType.Location = new System.Drawing.Point(323, 20);
            this.comboBoxBloodType.Name = "comboBoxBloodType";
            this.comboBoxBloodType.Size = new System.Drawing.Size(74, 20);
            this.comboBoxBloodType.TabIndex = 3;
            // 
            // lbBloodType
            // 
            this.lbBloodType.BorderColor = System.Drawing.Color.Empty;
            this.lbBloodType.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lbBloodType.Location = new System.Drawing.Point(282, 24);
            this.lbBloodType.Name = "lbBloodType";
            this.lbBloodType.Size = new System.Drawing.Size(35, 12);
            this.lbBloodType.TabIndex = 3;
            this.lbBloodType.Text = "血型:";
            this.lbBloodType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbLunarAnimal
            // 
            this.lbLunarAnimal.BorderColor = System.Drawing.Color.Empty;
            this.lbLunarAnimal.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lbLunarAnimal.Location = new System.Drawing.Point(35, 24);
            this.lbLunarAnimal.Name = "lbLunarAnimal";
            this.lbLunarAnimal.Size = new System.Drawing.Size(35, 12);
            this.lbLunarAnimal.TabIndex = 5;
            this.lbLunarAnimal.Text = "生肖:";
            this.lbLunarAnimal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxHoroscope
            // 
            this.textBoxHoroscope.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.textBoxHoroscope.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxHoroscope.EmptyTextTip = "";
            this.textBoxHoroscope.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.textBoxHoroscope.Location = new System.Drawing.Point(197, 20);
            this.textBoxHoroscope.Name = "textBoxHoroscope";
            this.textBoxHoroscope.ReadOnly = true;
            this.textBoxHoroscope.Size = new System.Drawing.Size(74, 21);
            this.textBoxHoroscope.TabIndex = 2;
            this.textBoxHoroscope.TipText = null;
            // 
            // lbHoroscope
            // 
            this.lbHoroscope.BorderColor = System.Drawing.Color.Empty;
            this.lbHoroscope.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lbHoroscope.Location = new System.Drawing.Point(156, 24);
            this.lbHoroscope.Name = "lbHoroscope";
            this.lbHoroscope.Size = new System.Drawing.Size(35, 12);
            this.lbHoroscope.TabIndex = 7;
            this.lbHoroscope.Text = "星座:";
            this.lbHoroscope.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxLunarAnimal
            // 
            this.textBoxLunarAnimal.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.textBoxLunarAnimal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxLunarAnimal.EmptyTextTip = "";
            this.textBoxLunarAnimal.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.textBoxLunarAnimal.Location = new System.Drawing.Point(76, 20);
            this.textBoxLunarAnimal.Name = "textBoxLunarAnimal";
            this.textBoxLunarAnimal.ReadOnly = true;
            this.textBoxLunarAnimal.Size = new System.Drawing.Size(74, 21);
            this.textBoxLunarAnimal.TabIndex = 1;
            this.textBoxLunarAnimal.TipText = null;
            // 
            // cmMoodPhrases
            // 
            this.cmMoodPhrases.drop_to_down = true;
            this.cmMoodPhrases.Name = "cmMoodPhrases";
            this.cmMoodPhrases.OwnerObject = null;
            this.cmMoodPhrases.Size = new System.Drawing.Size(61, 4);
            this.cmMoodPhrases.UseMnemonic = false;
            this.cmMoodPhrases.Opening += new System.ComponentModel.CancelEventHandler(this.cmMoodPhrases_Opening);
            // 
            // xLabel5
            // 
            xLabel5.BorderColor = System.Drawing.Color.Empty;
            xLabel5.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            xLabel5.Location = new System.Drawing.Point(11, 173);
            xLabel5.Name = "xLabel5";
            xLabel5.Size = new System.Drawing.Size(59, 12);
            xLabel5.TabIndex = 18;
            xLabel5.Text = "经验值:";
            xLabel5.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // PsGeneralControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.xGroupBox2);
            this.Controls.Add(this.xGroupBox1);
            this.Controls.Add(this.groupBoxMain);
            this.Name = "PsGeneralControl";
            this.Size = new System.Drawing.Size(420, 480);
            this.m_menu_edit.ResumeLayout(false);
            this.groupBoxMain.ResumeLayout(false);
            this.groupBoxMain.PerformLayout();
            this.xGroupBox2.ResumeLayout(false);
            this.xGroupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownAge)).EndInit();
            this.xGroupBox1.ResumeLayout(false);
            this.xGroupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Hidden read-only province box at (197, 82) in the extended-info group; the shown code
        /// never reads or writes it after InitializeComponent.
        /// </summary>
        private Zenmevio.Client.Pc.Controls.XTextBox xtbProvince;
        /// <summary>
        /// Hidden read-only city box at (323, 82), beside xtbProvince.
        /// </summary>
        private Zenmevio.Client.Pc.Controls.XTextBox xtbCity;
        private Zenmevio.Client.Pc.Controls.XTextBox textBoxProfile;
        /// <summary>
        /// Items are "男", "女", "保密" in that order, which is the index mapping the save and load
        /// paths rely on.
        /// </summary>
        private Zenmevio.Client.Pc.Controls.XComboBox comboBoxGender;
        /// <summary>
        /// Read-only and grey; filled from ActiveUser.Sid on load.
        /// </summary>
        private Zenmevio.Client.Pc.Controls.XTextBox textBoxSid;
        /// <summary>
        /// Clickable score value; its Text is the user's ScoreValue, and InitScoreValue hides it
        /// with the score picture.
        /// </summary>
        private Zenmevio.Client.Pc.Controls.XLabel xLabelScoreValue;
        private System.Windows.Forms.GroupBox groupBoxMain;
        private Zenmevio.Client.Pc.Controls.XButton xBtnProtrait;
        /// <summary>
        /// A fixed "对所有人公开" label at the top right of groupBoxMain, at the same position that
        /// xcbPerBirthday has in its own group.
        /// </summary>
        private Zenmevio.Client.Pc.Controls.XLabel label1;
        private Zenmevio.Client.Pc.BizControls.ChatRichTextBox textBoxNickname;
        private Zenmevio.Client.Pc.BizControls.ChatRichTextBox txtMoodPharse;
        /// <summary>
        /// Shared edit context menu for both rich boxes; its Opening handler enables items for
        /// whichever box has focus.
        /// </summary>
        private Zenmevio.Client.Pc.BizControls.menu_widget m_menu_edit;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStripMenuItem m_menuitem_cancel;
        private System.Windows.Forms.ToolStripSeparator m_menuitem_spt1;
        private System.Windows.Forms.ToolStripMenuItem m_menuitem_cut;
        private System.Windows.Forms.ToolStripMenuItem m_menuitem_copy;
        private System.Windows.Forms.ToolStripMenuItem m_menuitem_paste;
        private System.Windows.Forms.ToolStripSeparator m_menuitem_spt2;
        private System.Windows.Forms.ToolStripMenuItem m_menuitem_selectall;
        private System.Windows.Forms.ToolStripMenuItem m_menuitem_delete;
        private System.Windows.Forms.GroupBox xGroupBox2;
        /// <summary>
        /// Range 0 to 99, where 0 stands for no age given.
        /// </summary>
        private Zenmevio.Client.Pc.Controls.XNumericUpDown numericUpDownAge;
        private Zenmevio.Client.Pc.Controls.XLabel xLabel2;
        /// <summary>
        /// The designer sets NullYear 1900 and a starting date of 1900-01-01, the same null-year
        /// value that UpdateData and CheckUserInput use.
        /// </summary>
        private Zenmevio.Client.Pc.BizControls.DateTimeSelectControl ctlBirthdate;
        /// <summary>
        /// Birthday visibility: index 0 keeps the birthday secret and index 1 shows it to everyone.
        /// </summary>
        private Zenmevio.Client.Pc.Controls.XComboBox xcbPerBirthday;
        private System.Windows.Forms.GroupBox xGroupBox1;
        private Zenmevio.Client.Pc.Controls.XComboBox comboBoxBloodType;
        private Zenmevio.Client.Pc.Controls.XLabel lbBloodType;
        private Zenmevio.Client.Pc.Controls.XLabel lbLunarAnimal;
        /// <summary>
        /// Read-only; SetBirthDate fills it from the birthday control's Horoscope description.
        /// </summary>
        private Zenmevio.Client.Pc.Controls.XTextBox textBoxHoroscope;
        private Zenmevio.Client.Pc.Controls.XLabel lbHoroscope;
        /// <summary>
        /// Read-only; SetBirthDate fills it from the birthday control's LunalAnimal text.
        /// </summary>
        private Zenmevio.Client.Pc.Controls.XTextBox textBoxLunarAnimal;
        private Zenmevio.Client.Pc.Controls.XLabel labelBirthday;
        private Zenmevio.Client.Pc.Controls.UButton btnMoodPhrases;
        /// <summary>
        /// Filled anew on each opening by FillMoodPhrasesMenu, and shown below btnMoodPhrases by
        /// its click handler.
        /// </summary>
        private Zenmevio.Client.Pc.BizControls.menu_widget cmMoodPhrases;
        private Zenmevio.Client.Pc.Controls.XLabel xLabelFeike;
        private System.Windows.Forms.LinkLabel LinkFeike;
        /// <summary>
        /// Its Minimum, Maximum and Value are set by on_score_change from the level thresholds in
        /// the user's score configuration.
        /// </summary>
        private ScoreProgressBar LevelScoreBar;
        private System.Windows.Forms.LinkLabel linkChangeSID;
        /// <summary>
        /// Text and colour show the membership level set in UpdateData; a click goes to GotoVipWeb.
        /// </summary>
        private System.Windows.Forms.LinkLabel linkVIP;
        private Zenmevio.Client.Pc.Controls.XLabel xLabel4;
        private Zenmevio.Client.Pc.Controls.XLabel lbCountry;
        /// <summary>
        /// Top of the region cascade; left unbound until a stored region exists or the drop-down
        /// opens.
        /// </summary>
        private Zenmevio.Client.Pc.Controls.XComboBox comboBoxCountry;
        /// <summary>
        /// Bottom of the cascade; bound by the province handler to the selected province's cities.
        /// </summary>
        private Zenmevio.Client.Pc.Controls.XComboBox comboBoxCity;
        /// <summary>
        /// Middle of the cascade; bound by the country handler, and locked when the country uses
        /// the pseudo-province.
        /// </summary>
        private Zenmevio.Client.Pc.Controls.XComboBox comboBoxProvince;
    }
}
