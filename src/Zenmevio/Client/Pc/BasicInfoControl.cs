/*
 * Shows and edits one personal group's basic details: its ID, chief administrator, name, bulletin,
 * creation date, portrait, a heat bar, and the user's own nickname in the group. UpdateData(false)
 * fills the controls from _personalGroup, sets which fields can be edited, and may start loading
 * the member list. UpdateData(true) checks the name and writes the trimmed texts into
 * ProposedValue. TextChanged handlers and the portrait dialog set the modified flags that tell the
 * owner what changed. One context menu is shared by three rich edit boxes, and its handlers act on
 * whichever box has focus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Utils;
using WelreTia;
using Zenmevio.Utils;
using Zenmevio.Client.Pc.Utils;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// TextChanged handlers are attached only by UpdateData(false), so typing before the first load
    /// call marks nothing as modified.
    /// </summary>
    public class BasicInfoControl : GroupOptionsControlBase
    {
        /// <summary>
        /// Draws the group heat bar onto pnlHotCtrl in its Paint handler, using three images and a
        /// vertical layout (IsHorz false).
        /// </summary>
        private grouptree_hotctrl m_hotCtrl;
        /// <summary>
        /// Every method reads the current user, message box and error wrapper through this window,
        /// so it must be set before any handler runs.
        /// </summary>
        Zenmevio.Client.Pc.IFrameworkWindow _framework;
        /// <summary>
        /// Stays null until a portrait dialog returns OK. It is then set to the image shown in
        /// xpbProtrait, alongside PortraitModified.
        /// </summary>
        public Image _newImage;
        /// <summary>
        /// This reads the current user through the framework every time, so it reflects login
        /// changes.
        /// </summary>
        private User CurrentUser
        {
            get
            {
                return _framework.AccountManager.CurrentUser;
            }
        }

        /// <summary>
        /// This manager only loads the chief administrator's name. Its box is read-only and has no
        /// context menu.
        /// </summary>
        private ChatEditCtrlManager m_ManagerSuperManager;
        private ChatEditCtrlManager m_ManagerGroupName;
        private ChatEditCtrlManager m_ManagerGroupBulletin;
        private ChatEditCtrlManager m_ManagerGroupNickName;
        
        //提示
        private ToolTip myToolTip = new ToolTip();
        /// <summary>
        /// The {0} placeholder is filled with GroupRank on mouse hover.
        /// </summary>
        private string hottip = "群热度:{0}";
        public BasicInfoControl(Zenmevio.Client.Pc.IFrameworkWindow wnd)
        {
            _framework = wnd;

            // This must run before the managers below are built, because they wrap the rich text
            // boxes it creates.
            InitializeComponent();
            // The heat bar is built from a header, middle and end image, set here once and reused
            // on every paint.
            m_hotCtrl = new grouptree_hotctrl();
            m_hotCtrl.ImageHeader = ZenmevioIcons.GroupHotHead;
            m_hotCtrl.ImageMiddle = ZenmevioIcons.GroupHotMiddle;
            m_hotCtrl.ImageEnd = ZenmevioIcons.GroupHotEnd;
            m_hotCtrl.IsHorz = false;

            m_ManagerSuperManager = new ChatEditCtrlManager(ricSuperManager, false);
            m_ManagerSuperManager.DefaultTextFont = this.Font;
            m_ManagerSuperManager.UseDefaultFont = true;
            // All four edit boxes share the same setup. Text is converted with EncodString, and
            // symbols are drawn at 14x14 only when the animated GIF control is registered.
            m_ManagerSuperManager.ConvertString = new DelegateConvert(StringHelper.EncodString);
            if (EnvHelper.DynamicGifCtlRegistered)
            {
                m_ManagerSuperManager.ConvertSymbol = true;
            }
            m_ManagerSuperManager.SympolSize = new Size(14, 14);

            m_ManagerGroupName = new ChatEditCtrlManager(ricGroupName, false);
            // Only the three editable boxes get this focus-on-click handler. ricSuperManager has
            // no context menu, so the edit menu never targets it.
            this.ricGroupName.MouseDown += new MouseEventHandler(on_richedit_mousedown);

            m_ManagerGroupName.DefaultTextFont = this.Font;
            m_ManagerGroupName.UseDefaultFont = true;
            m_ManagerGroupName.ConvertString = new DelegateConvert(StringHelper.EncodString);
            if (EnvHelper.DynamicGifCtlRegistered)
            {
                m_ManagerGroupName.ConvertSymbol = true;
            }
            m_ManagerGroupName.SympolSize = new Size(14, 14);

            m_ManagerGroupBulletin = new ChatEditCtrlManager(ricGroupBulletin, false);
            this.ricGroupBulletin.MouseDown += new MouseEventHandler(on_richedit_mousedown);
            m_ManagerGroupBulletin.DefaultTextFont = this.Font;
            m_ManagerGroupBulletin.UseDefaultFont = true;
            m_ManagerGroupBulletin.ConvertString = new DelegateConvert(StringHelper.EncodString);
            if (EnvHelper.DynamicGifCtlRegistered)
            {
                m_ManagerGroupBulletin.ConvertSymbol = true;
            }
            m_ManagerGroupBulletin.SympolSize = new Size(14, 14);

            m_ManagerGroupNickName = new ChatEditCtrlManager(ricGroupNickName, false);
            this.ricGroupNickName.MouseDown += new MouseEventHandler(on_richedit_mousedown);
            m_ManagerGroupNickName.DefaultTextFont = this.Font;
            m_ManagerGroupNickName.UseDefaultFont = true;
            m_ManagerGroupNickName.ConvertString = new DelegateConvert(StringHelper.EncodString);
            if (EnvHelper.DynamicGifCtlRegistered)
            {
                m_ManagerGroupNickName.ConvertSymbol = true;
            }
            m_ManagerGroupNickName.SympolSize = new Size(14, 14);
        }

        /// <summary>
        /// Nothing is loaded here. The fields are filled only when the owner calls
        /// UpdateData(false).
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }
        #region UI Handling
        /// <summary>
        /// Called from UpdateData(false) before any field text is set. It reads the permission
        /// flags from _personalGroup.UserInfo, so that object must exist.
        /// </summary>
        private void setContolsEditable()
        {
            // The ID box is read-only, but setting its Text during a load still fires TextChanged.
            // The finally block of UpdateData then clears the flag this sets.
            this.xtbGroupID.ReadOnly = true;
            // Name, bulletin and picture follow EnableModifyGroupInfo, and the nickname follows
            // EnableModifyMyInfo. The group ID and chief administrator fields can never be edited.
            this.ricGroupBulletin.ReadOnly = !( _personalGroup.UserInfo.EnableModifyGroupInfo );
            this.ricGroupName.ReadOnly = !(_personalGroup.UserInfo.EnableModifyGroupInfo);
            this.ricSuperManager.ReadOnly = true;
            // The chief administrator box is always grey, whatever the user's status or rights.
            this.ricSuperManager.BackColor = Color.FromArgb(240, 240, 240);
            this.ricGroupNickName.ReadOnly = !(_personalGroup.UserInfo.EnableModifyMyInfo);

            
            // The picture box and the button are the only ways to open the portrait dialog, so
            // turning both off blocks portrait changes.
            this.xpbProtrait.Enabled = _personalGroup.UserInfo.EnableModifyGroupInfo;
            this.xbtnGroupPortrait.Enabled = _personalGroup.UserInfo.EnableModifyGroupInfo;

            // When logged out, the edit fields are only greyed out. Their ReadOnly state above
            // still comes from the permission flags alone.
            if (CurrentUser.Status == UserAccountStatus.Logout)
            {
                //离线状态下，群名称和群公告控件要显示为非编辑状态
                this.ricGroupName.BackColor = Color.FromArgb(240, 240, 240);
                this.ricGroupBulletin.BackColor = Color.FromArgb(240, 240, 240);
                this.ricGroupNickName.BackColor = Color.FromArgb(240, 240, 240);
            }
            else//改成联系人状态，预备按群角色区分可编辑性
            {
                // Online users without group-manage rights get grey name and bulletin fields.
                // Whether those fields can be edited still follows EnableModifyGroupInfo, not this
                // flag.
                if (_personalGroup.UserInfo.EnableGroupManage == false)
                {
                    this.ricGroupName.BackColor = Color.FromArgb(240, 240, 240);
                    this.ricGroupBulletin.BackColor = Color.FromArgb(240, 240, 240);
                }
            }
                        
        }

        /// <summary>
        /// The group ID, bulletin and name boxes all mark GroupInfoModified, and the nickname box
        /// marks UserInfoModified. Portrait changes do not go through TextChanged; the two click
        /// handlers set that flag.
        /// </summary>
        private void handleUiEvent()
        {            
            this.xtbGroupID.TextChanged += new EventHandler(uiData_GroupInfo_Changed);
            this.ricGroupBulletin.TextChanged += new EventHandler(uiData_GroupInfo_Changed);
            this.ricGroupName.TextChanged += new EventHandler(uiData_GroupInfo_Changed);

            this.ricGroupNickName.TextChanged += new System.EventHandler(this.uiData_UserInfo_Changed);
        }

        /// <summary>
        /// This check covers only the group name. The bulletin and nickname are limited only by the
        /// MaxLength set on their boxes.
        /// </summary>
        public override bool CheckUserInput()
        {
            // The text comes from the manager, the same source UpdateData(true) later trims and
            // proposes.
            string newName = m_ManagerGroupName.Text.Trim();
            // Trim runs first, so a name made only of spaces counts as empty and is rejected.
            if ( newName.Length <= 0)
            {
                // The balloon points at the name box, so the user sees which field was rejected
                // before the method returns false.
                BalloonHelper.ShowInputErrorBallon(ricGroupName, StringTable.CreatePersonalGroup.MsgGroupNameNotEmpty, StringTable.Options.TitleInvalidInput);
                return false;
            }

            //检查群名称长度
            int maxlen = 64;
            // The limit of 64 matches MaxLength on ricGroupName. For example, "  abc  " trims to 3
            // characters and passes, while a 65-character name fails and the message is formatted
            // with 64.
            if ( newName.Length > maxlen )
            {
                BalloonHelper.ShowInputErrorBallon(ricGroupName, string.Format(StringTable.CreatePersonalGroup.MsgGroupNameTooLong, maxlen), StringTable.Options.TitleInvalidInput);
                return false;
            }

            return true;
        }
        #endregion

        #region uiData

        /// <summary>
        /// Shared by three boxes. It only raises GroupInfoModified, and uiData_Updated or the
        /// finally block of a load clears it.
        /// </summary>
        private void uiData_GroupInfo_Changed(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(_framework,
                delegate()
                {
                    GroupInfoModified = true;
                });
        }

        /// <summary>
        /// Raised only by the nickname box.
        /// </summary>
        private void uiData_UserInfo_Changed(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(_framework,
                delegate()
                {
                    UserInfoModified = true;
                });            
        }

        /// <summary>
        /// Called only after a portrait dialog returns OK. Nothing in this class sets
        /// PortraitModified back to false, because both uiData_Updated and the load path clear only
        /// the other two flags.
        /// </summary>
        private void uiData_Portrait_Changed()
        {
            UiErrorHelper.HandEventSafely(_framework,
                delegate()
                {
                    PortraitModified = true;
                });            
        }


        /// <summary>
        /// Called after UpdateData(true) has proposed the new values, so the page counts as
        /// unchanged until the next edit.
        /// </summary>
        private void uiData_Updated()
        {
            UiErrorHelper.HandEventSafely(_framework,
                delegate()
                {
                    GroupInfoModified = false;
                    UserInfoModified = false;
                });            
        }
        #endregion

        /// <summary>
        /// A true argument saves the page into proposed values, and false loads it from
        /// _personalGroup. Both paths return false on failure and true otherwise.
        /// </summary>
        public override bool UpdateData(bool update)
        {
            // CheckUserInput runs first, so an empty or over-long name stops the save before any
            // ProposedValue is touched.
            if ( update )
            {//更新该页中的数据，包括群资料，群客户端参数，群成员资料客户端参数,不包括成员资料
                // If the input is rejected, the method returns false before anything is proposed,
                // and the modified flags keep their values.
                if (!CheckUserInput())
                {
                    return false;
                }

                try
                {
                    // Values go into ProposedValue only and are not applied here; committing them
                    // is left to the caller of UpdateData. The names are trimmed, so the text
                    // checked by CheckUserInput matches what is proposed.
                    _personalGroup.GroupInfo.Bulletin.ProposedValue = this.m_ManagerGroupBulletin.Text.Trim();
                    // The name is trimmed the same way as in CheckUserInput, so the 1 to 64
                    // character range checked there holds for the proposed value.
                    _personalGroup.GroupInfo.Name.ProposedValue = this.m_ManagerGroupName.Text.Trim();
                    _personalGroup.UserInfo.GroupNickName.ProposedValue = this.m_ManagerGroupNickName.Text.Trim();
                    //此处不能进行Apply

                    uiData_Updated();
                }
                catch (Exception ex)
                {
                    // On failure the error is shown and false is returned, so the change is not
                    // committed.
                    _framework.UnifiedMessageBox.ShowError(this, ex.ToString());
                    return false;
                }
            }
            else
            {
                try
                {
                    // handleUiEvent runs on every load call, so each call adds another set of
                    // TextChanged handlers. Because the modified flags are only ever set to true,
                    // the duplicates have no visible effect.
                    handleUiEvent();

                    // Permissions and background colours are set before text is filled, so the
                    // boxes show their final state as soon as the page appears.
                    setContolsEditable();

                    // The Id string goes straight into the box, and the resulting TextChanged is
                    // undone by the finally block.
                    this.xtbGroupID.Text = _personalGroup.GroupInfo.Id;

                    // Member list loading starts only when online, nothing has been loaded yet,
                    // and the user is still a member. Otherwise the chief administrator field
                    // keeps whatever SuperManger holds now, or stays empty if it is null.
                    if ((CurrentUser.Status == UserAccountStatus.Online)
                        && (_personalGroup.MemberLoadStatus == PersonalGroupLoadStatus.None)
                        && (_personalGroup.UserInfo.GroupUserIdentity.Value != UserIdentity.NotJoined)
                        && (_personalGroup.UserInfo.GroupUserIdentity.Value != UserIdentity.Quited))
                    {
                        // The operation object is created, passed to the request, and not kept.
                        // The result is taken from MemberLoadStatusChanged instead.
                        AsyncBizOperation op = new AsyncBizOperation();
                        // The request is only issued here. The chief administrator field is filled
                        // later by _personalGroup_MemberLoadStatusChanged when the status reaches
                        // Done.
                        CurrentUser.PersonalGroupManager.GetGroupMemberList(_personalGroup, op);

                        // The handler is attached after the request is issued, so a load that
                        // finishes before the subscription is missed. The field is still filled
                        // once here if SuperManger is already set. Calling UpdateData(false) again
                        // attaches one more handler each time, while Dispose removes only one.
                        _personalGroup.MemberLoadStatusChanged += new EventHandler<WelreTia.GroupLoadStatusChangedEventArgs>(_personalGroup_MemberLoadStatusChanged);
                    }

                    if (_personalGroup.SuperManger != null)
                    {
                        this.ricSuperManager.Text = string.Empty;
                        // The text is cleared first, so appending the display name replaces the
                        // old content instead of adding to it.
                        m_ManagerSuperManager.AddRichTextString(_personalGroup.SuperManger.DisplayName);
                        // ClearUndo stops Undo from going back to the empty or earlier text
                        // written during loading.
                        this.ricSuperManager.ClearUndo();
                    }

                    this.ricGroupBulletin.Text = string.Empty;
                    // Each box is emptied, refilled through its manager, and then has its undo
                    // history cleared. The same three steps repeat for the name and the nickname.
                    m_ManagerGroupBulletin.AddRichTextString(_personalGroup.GroupInfo.Bulletin.Value);
                    this.ricGroupBulletin.ClearUndo();

                    this.ricGroupName.Text = string.Empty;
                    m_ManagerGroupName.AddRichTextString(_personalGroup.GroupInfo.Name.Value);
                    this.ricGroupName.ClearUndo();

                    this.ricGroupNickName.Text = string.Empty;
                    m_ManagerGroupNickName.AddRichTextString(_personalGroup.UserInfo.GroupNickName.Value);
                    this.ricGroupNickName.ClearUndo();

                    // Clearing first replaces the designer's placeholder text, so a group with no
                    // creation date shows an empty label.
                    this.xlblCreateDate.Text = "";
                    if (_personalGroup.GroupInfo.CreateDate != null)
                    {
                        // The cast to DateTime? assumes CreateDate is a nullable date; a non-null
                        // value is unwrapped here.
                        DateTime CreatDate = _personalGroup.GroupInfo.CreateDate.Value;

                        DateTime DateNow = DateTime.Now;
                        // Both sides use only the date part, so the result counts whole calendar
                        // days. For example, created yesterday at 23:59 and viewed today at 00:01
                        // gives 1 day, not 0.
                        TimeSpan mytime = DateNow.Date - CreatDate.Date;

                        // TotalDays of a difference between two midnights is a whole number, so
                        // the cast loses nothing. A group created three days before today shows 3,
                        // and a creation date later than today gives a negative count.
                        int myTotalDays = (int)mytime.TotalDays;
                        // The label shows the creation year, month and day, then the day count
                        // worked out above.
                        this.xlblCreateDate.Text = string.Format("创建于{0}年{1}月{2}日，已存在{3}天", CreatDate.Date.Year.ToString(), CreatDate.Date.Month.ToString(), CreatDate.Date.Day.ToString(), myTotalDays.ToString());
                    }

                    // This shows the stored portrait. _newImage and PortraitModified are left as
                    // they are.
                    this.xpbProtrait.Image = _personalGroup.GroupInfo.Portrait;

                }
                catch (Exception e)
                {
                    // Any failure while loading the page is logged and reported as false, and
                    // fields filled before the failure keep their values.
                    ClientLogger.WriteException(e);
                    return false;
                }
                finally
                {
                    // Filling the fields above fires TextChanged, which sets the modified flags.
                    // They are cleared here, even after a failure, so a freshly loaded page never
                    // counts as edited.
                    GroupInfoModified = false;
                    UserInfoModified = false;
                }
            }

            return true;
        }

        /// <summary>
        /// Behaves the same as clicking the picture box. Both only open the dialog when
        /// EnableModifyGroupInfo has enabled them.
        /// </summary>
        private void xbtnGroupPortrait_Click(object sender, EventArgs e)
        {                    
            // _newImage is set only after the dialog returns OK. Cancelling leaves both the
            // picture and the modified flag as they were.
            bool isSucess = show_portraitform();

            if ( isSucess )
            {
                uiData_Portrait_Changed();
                // show_portraitform has just placed the dialog's ResultImg in xpbProtrait, so this
                // stores the new picture.
                _newImage = xpbProtrait.Image;
            }
        }

        /// <summary>
        /// Returns true only when the dialog ends with OK, after copying its ResultImg into
        /// xpbProtrait. The using block disposes the form after the image has been read.
        /// </summary>
        private bool show_portraitform()
        {
            // The dialog gets two folders: a GroupPortraits folder under the startup path, and the
            // current user's folder for group portraits.
            using (GroupPortraitForm form = new GroupPortraitForm(_framework, ZenmevioPathInfo.StartupPath + "\\GroupPortraits\\",
                CurrentUser.PersistentManager.BaseDirForGroupPortrait, this._personalGroup))
            {
                DialogResult dr = ControlHelper.ShowDialogCenterOnParent(form, this,false);

                if (dr == DialogResult.OK)
                {
                    //保存到头像队列
                    xpbProtrait.Image = form.ResultImg;
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Same flow as the portrait button.
        /// </summary>
        private void xpbProtrait_Click(object sender, EventArgs e)
        {
            bool issuccess = show_portraitform();

            if ( issuccess )
            {
                uiData_Portrait_Changed();
                _newImage = xpbProtrait.Image;
            }
            
        }

        private void _personalGroup_MemberLoadStatusChanged(object sender, WelreTia.GroupLoadStatusChangedEventArgs e)
        {
            // This can run at any later time when the member list finishes loading, and it
            // refreshes only the chief administrator field.
            if (e.NewStatus == PersonalGroupLoadStatus.Done
                && (_personalGroup.SuperManger != null) )
            {
                // Unlike the load path, this refresh does not clear the undo history of
                // ricSuperManager.
                this.ricSuperManager.Text = string.Empty;
                m_ManagerSuperManager.AddRichTextString(_personalGroup.SuperManger.DisplayName);
            }
        }

        /// <summary>
        /// For example, with the bulletin empty, Space is suppressed. With "abc" and the caret at
        /// position 0, Enter is suppressed. With the caret after "a", both keys pass.
        /// </summary>
        private void xtbGroupBulletin_KeyDown(object sender, KeyEventArgs e)
        {
            // A space is refused while the bulletin is empty, and Enter or space is refused at the
            // very start. This keeps the bulletin from starting with blank text. Pasted text is
            // not filtered here.
            if (e.KeyCode == Keys.Space)
            {
                if (this.ricGroupBulletin.Text == "")
                    e.SuppressKeyPress = true;   // 安静
            }
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Space)
            {
                if (this.ricGroupBulletin.SelectionStart == 0)
                    e.SuppressKeyPress = true;// 安静
            }
        }

        /// <summary>
        /// The tooltip text is rebuilt on each hover, so it shows the GroupRank value current at
        /// that moment.
        /// </summary>
        private void pnlHotCtrl_MouseHover(object sender, EventArgs e)
        {
            string s = String.Format(this.hottip,this._personalGroup.GroupInfo.GroupRank);
            myToolTip.SetToolTip(this.pnlHotCtrl, s);
        }

        private void pnlHotCtrl_MouseLeave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Any mouse button on the heat bar opens the address, and the current user's configuration
        /// must be reachable.
        /// </summary>
        private void pnlHotCtrl_MouseDown(object sender, MouseEventArgs e)
        {
            string url = this.CurrentUser.Configuration.SystemSetting.SysClientSetting.NN_GroupScoreRuleUrl;
            // The score-rule page opens only when a non-empty address is set.
            if ( url != null && url != String.Empty)
            {
                Zenmevio.Client.Utils.ShellHelper.StartUrl(url, null);
            }
        }

        private void pnlHotCtrl_Paint(object sender, PaintEventArgs e)
        {
            // The bounds are taken from the panel on every paint, so the bar follows any resize of
            // pnlHotCtrl.
            this.m_hotCtrl.Bound = this.pnlHotCtrl.ClientRectangle;
            // GetHotPercent is cast to int, so any fraction is dropped before it is drawn.
            this.m_hotCtrl.Percent = (int)this._personalGroup.GroupInfo.GetHotPercent;
            this.m_hotCtrl.Draw(e.Graphics);
        }

        
        protected override void OnHandleDestroyed(EventArgs e)
        {
            // The MouseDown handlers attached in the constructor are removed here. Any failure
            // while doing so is ignored.
            base.OnHandleDestroyed(e);

            try
            {
                // A new delegate with the same target and method equals the one added in the
                // constructor, so each line removes that handler.
                this.ricGroupName.MouseDown -= new MouseEventHandler(on_richedit_mousedown);
                this.ricGroupBulletin.MouseDown -= new MouseEventHandler(on_richedit_mousedown);
                this.ricGroupNickName.MouseDown -= new MouseEventHandler(on_richedit_mousedown);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 编辑菜单弹出事件处理
        /// </summary>
        /// <param name="sender">事件发起者</param>
        /// <param name="e">事件参数</param>
        private void on_menu_edit_opening(object sender, CancelEventArgs e)
        {
            // Runs as the shared menu opens. It chooses which items to enable from the focused box
            // and that box's permission.
            try
            {
                // With no edit box focused, mgrSel stays null and the menu items keep their
                // previous enabled state.
                bool enable = false;
                ChatEditCtrlManager mgrSel = null;

                if (this.ricGroupName.Focused)
                {
                    mgrSel = m_ManagerGroupName;
                    enable = _personalGroup.UserInfo.EnableModifyGroupInfo;
                }
                else if (this.ricGroupBulletin.Focused)
                {
                    mgrSel = m_ManagerGroupBulletin;
                    enable = _personalGroup.UserInfo.EnableModifyGroupInfo;
                }
                else if (this.ricGroupNickName.Focused)
                {
                    mgrSel = m_ManagerGroupNickName;
                    // The nickname box is always treated as editable here, even when
                    // EnableModifyMyInfo is false and the box is read-only.
                    enable = true;
                }

                // ricSuperManager has no context menu, so only these three boxes can be the target
                // here.
                if (mgrSel != null)
                {
                    // In read-only fields only Copy is offered. Select All is never disabled.
                    if (!enable)
                    {
                        m_menuitem_cancel.Enabled = false;
                        m_menuitem_cut.Enabled = false;
                        // Copy only reads the selection, so it stays available in read-only
                        // fields.
                        m_menuitem_copy.Enabled = mgrSel.CanCopy;
                        m_menuitem_paste.Enabled = false;
                        m_menuitem_delete.Enabled = false;
                    }
                    else
                    {
                        m_menuitem_cancel.Enabled = mgrSel.CanUndo;
                        m_menuitem_cut.Enabled = mgrSel.CanCut;
                        m_menuitem_copy.Enabled = mgrSel.CanCopy;
                        m_menuitem_paste.Enabled = mgrSel.CanPaste;
                        // Delete uses the same test as Cut, because both need a non-empty
                        // selection.
                        m_menuitem_delete.Enabled = mgrSel.CanCut;
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// 当用户点击编辑控件
        /// </summary>
        /// <param name="sender">事件发起者</param>
        /// <param name="e">事件参数</param>
        private void on_richedit_mousedown(object sender, MouseEventArgs e)
        {
            // Right-clicking does not focus a rich edit box by itself. The menu handlers decide
            // which box to act on by checking Focused.
            try
            {
                ((ChatRichTextBox)sender).Focus();
            }
            catch (Exception ex)
            {
                // A failed focus is only logged, and the menu then uses whichever box was already
                // focused.
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// 当用户点击撤消菜单项
        /// </summary>
        /// <param name="sender">事件发起者</param>
        /// <param name="e">事件参数</param>
        private void on_edit_cancel(object sender, EventArgs e)
        {
            // The menu item named cancel is the Undo item. The focus order, name first, then
            // bulletin, then nickname, matches the menu-opening handler.
            try
            {
                if (this.ricGroupName.Focused)
                {
                    m_ManagerGroupName.DoUndo();
                }
                else if (this.ricGroupBulletin.Focused)
                {
                    m_ManagerGroupBulletin.DoUndo();
                }
                else if (this.ricGroupNickName.Focused)
                {
                    m_ManagerGroupNickName.DoUndo();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// 当用户点击剪切菜单项
        /// </summary>
        /// <param name="sender">事件发起者</param>
        /// <param name="e">事件参数</param>
        private void on_edit_cut(object sender, EventArgs e)
        {
            // Cut runs through the focused box's manager, so the changed text still raises that
            // box's TextChanged flag.
            try
            {
                if (this.ricGroupName.Focused)
                {
                    m_ManagerGroupName.DoCut();
                }
                else if (this.ricGroupBulletin.Focused)
                {
                    m_ManagerGroupBulletin.DoCut();
                }
                else if (this.ricGroupNickName.Focused)
                {
                    m_ManagerGroupNickName.DoCut();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// 当用户点击复制菜单项
        /// </summary>
        /// <param name="sender">事件发起者</param>
        /// <param name="e">事件参数</param>
        private void on_edit_copy(object sender, EventArgs e)
        {
            // Copy works on any of the three boxes, read-only or not.
            try
            {
                if (this.ricGroupName.Focused)
                {
                    m_ManagerGroupName.DoCopy();
                }
                else if (this.ricGroupBulletin.Focused)
                {
                    m_ManagerGroupBulletin.DoCopy();
                }
                else if (this.ricGroupNickName.Focused)
                {
                    m_ManagerGroupNickName.DoCopy();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// 当用户点击粘贴菜单项
        /// </summary>
        /// <param name="sender">事件发起者</param>
        /// <param name="e">事件参数</param>
        private void on_edit_paste(object sender, EventArgs e)
        {
            // Paste is handled by the manager. The menu enables it only when the field is editable
            // and the manager reports CanPaste.
            try
            {
                if (this.ricGroupName.Focused)
                {
                    m_ManagerGroupName.DoPaste();
                }
                else if (this.ricGroupBulletin.Focused)
                {
                    m_ManagerGroupBulletin.DoPaste();
                }
                else if (this.ricGroupNickName.Focused)
                {
                    m_ManagerGroupNickName.DoPaste();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// 当用户点击删除菜单项
        /// </summary>
        /// <param name="sender">事件发起者</param>
        /// <param name="e">事件参数</param>
        private void on_edit_delete(object sender, EventArgs e)
        {
            try
            {
                if (this.ricGroupName.Focused)
                {
                    // Delete writes the selection directly instead of going through the manager.
                    // With nothing selected, no text is removed.
                    this.ricGroupName.SelectedText = string.Empty;
                }
                else if (this.ricGroupBulletin.Focused)
                {
                    this.ricGroupBulletin.SelectedText = string.Empty;
                }
                else if (this.ricGroupNickName.Focused)
                {
                    this.ricGroupNickName.SelectedText = string.Empty;
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// 当用户点击全选菜单项
        /// </summary>
        /// <param name="sender">事件发起者</param>
        /// <param name="e">事件参数</param>
        private void on_edit_selectall(object sender, EventArgs e)
        {
            try
            {
                if (this.ricGroupName.Focused)
                {
                    // Select All goes straight to the box. The menu never disables this item.
                    this.ricGroupName.SelectAll();
                }
                else if (this.ricGroupBulletin.Focused)
                {
                    this.ricGroupBulletin.SelectAll();
                }
                else if (this.ricGroupNickName.Focused)
                {
                    this.ricGroupNickName.SelectAll();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }        

        protected override void Dispose(bool disposing)
        {
            // This removes the handler that UpdateData may have attached, so the group does not
            // keep this control alive. Removing a handler that was never added is harmless.
            if (_personalGroup != null)
            {
                _personalGroup.MemberLoadStatusChanged -= new EventHandler<WelreTia.GroupLoadStatusChangedEventArgs>(_personalGroup_MemberLoadStatusChanged);
            }

            // The tooltip is disposed whether or not disposing is true, unlike the designer
            // components below.
            if (this.myToolTip != null) this.myToolTip.Dispose();

            // components holds the edit menu created in InitializeComponent, so disposing it
            // releases that menu too.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region 插入代码
        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BasicInfoControl));
            this.gbBasicInfo = new System.Windows.Forms.GroupBox();
            this.pnlHotCtrl = new System.Windows.Forms.Panel();
            this.m_menu_edit = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
            this.m_menuitem_cancel = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuitem_spt1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_menuitem_cut = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuitem_copy = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuitem_paste = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuitem_delete = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuitem_spt2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_menuitem_selectall = new System.Windows.Forms.ToolStripMenuItem();
            this.xbtnGroupPortrait = new Zenmevio.Client.Pc.Controls.XButton();
            this.ricGroupBulletin = new Zenmevio.Client.Pc.BizControls.ChatRichTextBox();
            this.xlblGroupBulletin = new Zenmevio.Client.Pc.Controls.XLabel();
            this.xlblCreateDate = new Zenmevio.Client.Pc.Controls.XLabel();
            this.ricGroupName = new Zenmevio.Client.Pc.BizControls.ChatRichTextBox();
            this.ricSuperManager = new Zenmevio.Client.Pc.BizControls.ChatRichTextBox();
            this.xtbGroupID = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.xlblGroupName = new Zenmevio.Client.Pc.Controls.XLabel();
            this.xlblSuperManager = new Zenmevio.Client.Pc.Controls.XLabel();
            this.xlblGroupID = new Zenmevio.Client.Pc.Controls.XLabel();
            this.xpbProtrait = new System.Windows.Forms.PictureBox();
            this.gbNickname = new System.Windows.Forms.GroupBox();
            this._xlblEditGroupNickName = new Zenmevio.Client.Pc.Controls.XLabel();
            this.ricGroupNickName = new Zenmevio.Client.Pc.BizControls.ChatRichTextBox();
            this.gbBasicInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xpbProtrait)).BeginInit();
            this.gbNickname.SuspendLayout();
            this.m_menu_edit.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbBasicInfo
            // 
            this.gbBasicInfo.Controls.Add(this.pnlHotCtrl);
            this.gbBasicInfo.Controls.Add(this.xbtnGroupPortrait);
            this.gbBasicInfo.Controls.Add(this.ricGroupBulletin);
            this.gbBasicInfo.Controls.Add(this.xlblGroupBulletin);
            this.gbBasicInfo.Controls.Add(this.xlblCreateDate);
            this.gbBasicInfo.Controls.Add(this.ricGroupName);
            this.gbBasicInfo.Controls.Add(this.ricSuperManager);
            this.gbBasicInfo.Controls.Add(this.xtbGroupID);
            this.gbBasicInfo.Controls.Add(this.xlblGroupName);
            this.gbBasicInfo.Controls.Add(this.xlblSuperManager);
            this.gbBasicInfo.Controls.Add(this.xlblGroupID);
            this.gbBasicInfo.Controls.Add(this.xpbProtrait);
            this.gbBasicInfo.Location = new System.Drawing.Point(3, 3);
            this.gbBasicInfo.Name = "gbBasicInfo";
            this.gbBasicInfo.Size = new System.Drawing.Size(307, 222);
            this.gbBasicInfo.TabIndex = 0;
            this.gbBasicInfo.TabStop = false;
            this.gbBasicInfo.Text = "基本资料";
            // 
            // pnlHotCtrl
            // 
            this.pnlHotCtrl.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pnlHotCtrl.Location = new System.Drawing.Point(222, 105);
            this.pnlHotCtrl.Name = "pnlHotCtrl";
            this.pnlHotCtrl.Size = new System.Drawing.Size(64, 15);
            this.pnlHotCtrl.TabIndex = 20;
            this.pnlHotCtrl.MouseLeave += new System.EventHandler(this.pnlHotCtrl_MouseLeave);
            this.pnlHotCtrl.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlHotCtrl_Paint);
            this.pnlHotCtrl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlHotCtrl_MouseDown);
            this.pnlHotCtrl.MouseHover += new System.EventHandler(this.pnlHotCtrl_MouseHover);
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
            this.m_menu_edit.ShowImageMargin = false;
            this.m_menu_edit.Size = new System.Drawing.Size(90, 148);
            this.m_menu_edit.UseMnemonic = true;
            this.m_menu_edit.Opening += new System.ComponentModel.CancelEventHandler(this.on_menu_edit_opening);
            // 
            // m_menuitem_cancel
            // 
            this.m_menuitem_cancel.Name = "m_menuitem_cancel";
            this.m_menuitem_cancel.Size = new System.Drawing.Size(89, 22);
            this.m_menuitem_cancel.Text = "撤消(&U)";
            this.m_menuitem_cancel.Click += new System.EventHandler(this.on_edit_cancel);
            // 
            // m_menuitem_spt1
            // 
            this.m_menuitem_spt1.Name = "m_menuitem_spt1";
            this.m_menuitem_spt1.Size = new System.Drawing.Size(86, 6);
            // 
            // m_menuitem_cut
            // 
            this.m_menuitem_cut.Name = "m_menuitem_cut";
            this.m_menuitem_cut.Size = new System.Drawing.Size(89, 22);
            this.m_menuitem_cut.Text = "剪切(&T)";
            this.m_menuitem_cut.Click += new System.EventHandler(this.on_edit_cut);
            // 
            // m_menuitem_copy
            // 
            this.m_menuitem_copy.Name = "m_menuitem_copy";
            this.m_menuitem_copy.Size = new System.Drawing.Size(89, 22);
            this.m_menuitem_copy.Text = "复制(&C)";
            this.m_menuitem_copy.Click += new System.EventHandler(this.on_edit_copy);
            // 
            // m_menuitem_paste
            // 
            this.m_menuitem_paste.Name = "m_menuitem_paste";
            this.m_menuitem_paste.Size = new System.Drawing.Size(89, 22);
            this.m_menuitem_paste.Text = "粘贴(&P)";
            this.m_menuitem_paste.Click += new System.EventHandler(this.on_edit_paste);
            // 
            // m_menuitem_delete
            // 
            this.m_menuitem_delete.Name = "m_menuitem_delete";
            this.m_menuitem_delete.Size = new System.Drawing.Size(89, 22);
            this.m_menuitem_delete.Text = "删除(&D)";
            this.m_menuitem_delete.Click += new System.EventHandler(this.on_edit_delete);
            // 
            // m_menuitem_spt2
            // 
            this.m_menuitem_spt2.Name = "m_menuitem_spt2";
            this.m_menuitem_spt2.Size = new System.Drawing.Size(86, 6);
            // 
            // m_menuitem_selectall
            // 
            this.m_menuitem_selectall.Name = "m_menuitem_selectall";
            this.m_menuitem_selectall.Size = new System.Drawing.Size(89, 22);
            this.m_menuitem_selectall.Text = "全选(&A)";
            this.m_menuitem_selectall.Click += new System.EventHandler(this.on_edit_selectall);
            // 
            // xbtnGroupPortrait
            // 
            this.xbtnGroupPortrait.AutoArrangementX = true;
            this.xbtnGroupPortrait.AutoSizeToImage = false;
            this.xbtnGroupPortrait.BackColor = System.Drawing.Color.Transparent;
            this.xbtnGroupPortrait.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("xbtnGroupPortrait.BackgroundImage")));
            this.xbtnGroupPortrait.BackgroundImageDisable = ((System.Drawing.Image)(resources.GetObject("xbtnGroupPortrait.BackgroundImageDisable")));
            this.xbtnGroupPortrait.BackgroundImageDown = ((System.Drawing.Image)(resources.GetObject("xbtnGroupPortrait.BackgroundImageDown")));
            this.xbtnGroupPortrait.BackgroundImageHover = ((System.Drawing.Image)(resources.GetObject("xbtnGroupPortrait.BackgroundImageHover")));
            this.xbtnGroupPortrait.ChangeSkin = false;
            this.xbtnGroupPortrait.Location = new System.Drawing.Point(204, 82);
            this.xbtnGroupPortrait.Name = "xbtnGroupPortrait";
            this.xbtnGroupPortrait.Size = new System.Drawing.Size(97, 21);
            this.xbtnGroupPortrait.TabIndex = 15;
            this.xbtnGroupPortrait.Text = "设置群形象...";
            this.xbtnGroupPortrait.UseVisualStyleBackColor = false;
            this.xbtnGroupPortrait.Click += new System.EventHandler(this.xbtnGroupPortrait_Click);
            // 
            // ricGroupBulletin
            // 
            this.ricGroupBulletin.BackColor = System.Drawing.Color.White;
            this.ricGroupBulletin.BorderColor = System.Drawing.Color.Silver;
            this.ricGroupBulletin.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ricGroupBulletin.ContextMenuStrip = this.m_menu_edit;
            this.ricGroupBulletin.Font = this.Font;
            this.ricGroupBulletin.Location = new System.Drawing.Point(21, 144);
            this.ricGroupBulletin.MaxLength = 256;
            this.ricGroupBulletin.Multiline = true;
            this.ricGroupBulletin.Name = "xtbGroupBulletin";
            this.ricGroupBulletin.Size = new System.Drawing.Size(265, 65);
            this.ricGroupBulletin.SupportDualFont = false;
            this.ricGroupBulletin.TabIndex = 19;
            this.ricGroupBulletin.Text = "";
            this.ricGroupBulletin.TextEx = "";
            this.ricGroupBulletin.Transparent = false;
            this.ricGroupBulletin.VscrollBar = null;
            this.ricGroupBulletin.KeyDown += new System.Windows.Forms.KeyEventHandler(this.xtbGroupBulletin_KeyDown);
            // 
            // xlblGroupBulletin
            // 
            this.xlblGroupBulletin.AutoSize = true;
            this.xlblGroupBulletin.BorderColor = System.Drawing.Color.Empty;
            this.xlblGroupBulletin.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xlblGroupBulletin.Location = new System.Drawing.Point(21, 128);
            this.xlblGroupBulletin.Name = "xlblGroupBulletin";
            this.xlblGroupBulletin.Size = new System.Drawing.Size(275, 12);
            this.xlblGroupBulletin.TabIndex = 18;
            this.xlblGroupBulletin.Text = "群公告：（仅群内成员可见，限制256个汉字以内）";
            this.xlblGroupBulletin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // xlblCreateDate
            // 
            this.xlblCreateDate.AutoSize = true;
            this.xlblCreateDate.BorderColor = System.Drawing.Color.Empty;
            this.xlblCreateDate.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xlblCreateDate.ForeColor = System.Drawing.Color.ForestGreen;
            this.xlblCreateDate.Location = new System.Drawing.Point(9, 106);
            this.xlblCreateDate.Name = "xlblCreateDate";
            this.xlblCreateDate.Size = new System.Drawing.Size(113, 12);
            this.xlblCreateDate.TabIndex = 17;
            this.xlblCreateDate.Text = "创建于，生命期为天";
            this.xlblCreateDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ricGroupName
            // 
            this.ricGroupName.BackColor = System.Drawing.Color.White;
            this.ricGroupName.BorderColor = System.Drawing.Color.Silver;
            this.ricGroupName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ricGroupName.ContextMenuStrip = this.m_menu_edit;
            this.ricGroupName.Font = this.Font;
            this.ricGroupName.Location = new System.Drawing.Point(87, 75);
            this.ricGroupName.MaxLength = 64;
            this.ricGroupName.Multiline = false;
            this.ricGroupName.Name = "xtbGroupName";
            this.ricGroupName.Size = new System.Drawing.Size(100, 21);
            this.ricGroupName.SupportDualFont = false;
            this.ricGroupName.TabIndex = 5;
            this.ricGroupName.Text = "";
            this.ricGroupName.TextEx = "";
            this.ricGroupName.Transparent = false;
            this.ricGroupName.VscrollBar = null;
            // 
            // ricSuperManager
            // 
            this.ricSuperManager.BackColor = System.Drawing.Color.White;
            this.ricSuperManager.BorderColor = System.Drawing.Color.Silver;
            this.ricSuperManager.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ricSuperManager.ContextMenuStrip = null;
            this.ricSuperManager.Font = this.Font;
            this.ricSuperManager.Location = new System.Drawing.Point(87, 45);
            this.ricSuperManager.MaxLength = 64;
            this.ricSuperManager.Multiline = false;
            this.ricSuperManager.Name = "xtbSuperManager";
            this.ricSuperManager.Size = new System.Drawing.Size(100, 21);
            this.ricSuperManager.SupportDualFont = false;
            this.ricSuperManager.TabIndex = 4;
            this.ricSuperManager.Text = "";
            this.ricSuperManager.TextEx = "";
            this.ricSuperManager.Transparent = false;
            this.ricSuperManager.VscrollBar = null;
            // 
            // xtbGroupID
            // 
            this.xtbGroupID.BackColor = System.Drawing.Color.White;
            this.xtbGroupID.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xtbGroupID.EmptyTextTip = "";
            this.xtbGroupID.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtbGroupID.Location = new System.Drawing.Point(87, 18);
            this.xtbGroupID.Name = "xtbGroupID";
            this.xtbGroupID.Size = new System.Drawing.Size(100, 21);
            this.xtbGroupID.TabIndex = 3;
            this.xtbGroupID.TipText = null;
            // 
            // xlblGroupName
            // 
            this.xlblGroupName.AutoSize = true;
            this.xlblGroupName.BorderColor = System.Drawing.Color.Empty;
            this.xlblGroupName.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xlblGroupName.Location = new System.Drawing.Point(26, 77);
            this.xlblGroupName.Name = "xlblGroupName";
            this.xlblGroupName.Size = new System.Drawing.Size(53, 12);
            this.xlblGroupName.TabIndex = 2;
            this.xlblGroupName.Text = "群名称：";
            this.xlblGroupName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // xlblSuperManager
            // 
            this.xlblSuperManager.AutoSize = true;
            this.xlblSuperManager.BorderColor = System.Drawing.Color.Empty;
            this.xlblSuperManager.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xlblSuperManager.Location = new System.Drawing.Point(2, 45);
            this.xlblSuperManager.Name = "xlblSuperManager";
            this.xlblSuperManager.Size = new System.Drawing.Size(77, 12);
            this.xlblSuperManager.TabIndex = 1;
            this.xlblSuperManager.Text = "超级管理员：";
            this.xlblSuperManager.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // xlblGroupID
            // 
            this.xlblGroupID.AutoSize = true;
            this.xlblGroupID.BorderColor = System.Drawing.Color.Empty;
            this.xlblGroupID.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xlblGroupID.Location = new System.Drawing.Point(26, 19);
            this.xlblGroupID.Name = "xlblGroupID";
            this.xlblGroupID.Size = new System.Drawing.Size(53, 12);
            this.xlblGroupID.TabIndex = 0;
            this.xlblGroupID.Text = "群号码：";
            this.xlblGroupID.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // xpbProtrait
            // 
            this.xpbProtrait.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.xpbProtrait.BackColor = System.Drawing.Color.Silver;
            this.xpbProtrait.Image = ((System.Drawing.Image)(resources.GetObject("xpbProtrait.Image")));
            this.xpbProtrait.Location = new System.Drawing.Point(222, 18);
            this.xpbProtrait.Name = "xpbProtrait";
            this.xpbProtrait.Padding = new System.Windows.Forms.Padding(1);
            this.xpbProtrait.Size = new System.Drawing.Size(64, 59);
            this.xpbProtrait.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.xpbProtrait.TabIndex = 16;
            this.xpbProtrait.TabStop = false;
            this.xpbProtrait.Click += new System.EventHandler(this.xpbProtrait_Click);
            // 
            // gbNickname
            // 
            this.gbNickname.Controls.Add(this._xlblEditGroupNickName);
            this.gbNickname.Controls.Add(this.ricGroupNickName);
            this.gbNickname.Location = new System.Drawing.Point(3, 231);
            this.gbNickname.Name = "gbNickname";
            this.gbNickname.Size = new System.Drawing.Size(307, 56);
            this.gbNickname.TabIndex = 1;
            this.gbNickname.TabStop = false;
            this.gbNickname.Text = "其他";
            // 
            // _xlblEditGroupNickName
            // 
            this._xlblEditGroupNickName.AutoSize = true;
            this._xlblEditGroupNickName.BorderColor = System.Drawing.Color.Empty;
            this._xlblEditGroupNickName.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this._xlblEditGroupNickName.Location = new System.Drawing.Point(19, 22);
            this._xlblEditGroupNickName.Name = "_xlblEditGroupNickName";
            this._xlblEditGroupNickName.Size = new System.Drawing.Size(65, 12);
            this._xlblEditGroupNickName.TabIndex = 3;
            this._xlblEditGroupNickName.Text = "群内昵称：";
            this._xlblEditGroupNickName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ricGroupNickName
            // 
            this.ricGroupNickName.BackColor = System.Drawing.Color.White;
            this.ricGroupNickName.BorderColor = System.Drawing.Color.Silver;
            this.ricGroupNickName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ricGroupNickName.ContextMenuStrip = this.m_menu_edit;
            this.ricGroupNickName.Font = this.Font;
            this.ricGroupNickName.Location = new System.Drawing.Point(87, 20);
            this.ricGroupNickName.MaxLength = 64;
            this.ricGroupNickName.Multiline = false;
            this.ricGroupNickName.Name = "xtbGroupNickName";
            this.ricGroupNickName.Size = new System.Drawing.Size(100, 21);
            this.ricGroupNickName.SupportDualFont = false;
            this.ricGroupNickName.TabIndex = 0;
            this.ricGroupNickName.Text = "";
            this.ricGroupNickName.TextEx = "";
            this.ricGroupNickName.Transparent = false;
            this.ricGroupNickName.VscrollBar = null;
            // 
            // BasicInfoControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.gbNickname);
            this.Controls.Add(this.gbBasicInfo);
            this.Name = "BasicInfoControl";
            this.Size = new System.Drawing.Size(314, 290);
            this.m_menu_edit.ResumeLayout(false);
            this.gbBasicInfo.ResumeLayout(false);
            this.gbBasicInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xpbProtrait)).EndInit();
            this.gbNickname.ResumeLayout(false);
            this.gbNickname.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private GroupBox gbBasicInfo;
        private GroupBox gbNickname;
        /// <summary>
        /// Single-line box, limited to 64 characters by MaxLength, whose text is checked by
        /// CheckUserInput.
        /// </summary>
        private ChatRichTextBox ricGroupName;
        /// <summary>
        /// Display-only box for the chief administrator's name, filled on load and again when the
        /// member list finishes loading.
        /// </summary>
        private ChatRichTextBox ricSuperManager;
        /// <summary>
        /// Shows _personalGroup.GroupInfo.Id and is always read-only.
        /// </summary>
        private XTextBox xtbGroupID;
        private XLabel xlblGroupName;
        private XLabel xlblSuperManager;
        private XLabel xlblGroupID;
        /// <summary>
        /// Receives the creation date and day count built in UpdateData(false).
        /// </summary>
        private XLabel xlblCreateDate;
        /// <summary>
        /// Shows the group portrait. Clicking it opens the same dialog as xbtnGroupPortrait.
        /// </summary>
        private global::System.Windows.Forms.PictureBox xpbProtrait;
        private global::Zenmevio.Client.Pc.Controls.XButton xbtnGroupPortrait;
        private XLabel xlblGroupBulletin;
        /// <summary>
        /// Multi-line bulletin box limited to 256 characters by MaxLength. Its KeyDown handler
        /// blocks leading spaces and line breaks typed at the start.
        /// </summary>
        private ChatRichTextBox ricGroupBulletin;
        /// <summary>
        /// The only field that sets UserInfoModified. It can be edited when EnableModifyMyInfo is
        /// true.
        /// </summary>
        private global::Zenmevio.Client.Pc.BizControls.ChatRichTextBox ricGroupNickName;
        /// <summary>
        /// The surface the heat bar is drawn on. Hovering shows the heat tooltip, and clicking
        /// opens the score-rule address.
        /// </summary>
        private Panel pnlHotCtrl;
        private XLabel _xlblEditGroupNickName;
        /// <summary>
        /// The one context menu shared by the name, bulletin and nickname boxes. Its handlers work
        /// out the target from focus.
        /// </summary>
        private global::Zenmevio.Client.Pc.BizControls.menu_widget m_menu_edit;
        /// <summary>
        /// The Undo entry, handled by on_edit_cancel.
        /// </summary>
        private global::System.Windows.Forms.ToolStripMenuItem m_menuitem_cancel;
        private global::System.Windows.Forms.ToolStripSeparator m_menuitem_spt1;
        private global::System.Windows.Forms.ToolStripMenuItem m_menuitem_cut;
        private global::System.Windows.Forms.ToolStripMenuItem m_menuitem_copy;
        private global::System.Windows.Forms.ToolStripMenuItem m_menuitem_paste;
        private global::System.Windows.Forms.ToolStripSeparator m_menuitem_spt2;
        private global::System.Windows.Forms.ToolStripMenuItem m_menuitem_selectall;
        /// <summary>
        /// Enabled under the same test as Cut, and handled by on_edit_delete.
        /// </summary>
        private global::System.Windows.Forms.ToolStripMenuItem m_menuitem_delete;
        #endregion
    }
}
