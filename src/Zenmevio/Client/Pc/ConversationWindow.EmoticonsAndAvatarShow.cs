/*
 * Runs the conversation window's emoticon picker, the history menu's image actions and two avatar
 * "show" panels, one for the current user and one for the contact. Clicking the toolbar button
 * creates the DisplayEmoticons popup if it is missing, places it above the button, and inserts
 * whatever is picked into the input box. InitFetionShowControls sets _loadFetionShowStart, and
 * most of the show methods do nothing until that flag is set. Whether each panel is shown comes
 * from the NeedDisplay checks, which read the client setting, the main form and the presence Show
 * flag. Commands from the user's avatar control are handled here or sent on the dialog, and are
 * queued while the dialog is still initializing. Commands and messages that arrive are passed to
 * the contact's control only once the window has been activated and the control is visible.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using AxAvatarLib;
using WelreTia;
using WelreTia.CustomEmotion;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.Sensor;
using Zenmevio.Client.Pc.Utils;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Common;

#region


#endregion

namespace Zenmevio.Client.Pc
{
    public partial class ConversationWindow : BaseConversationWindow
    {
        #region MessageType enum

        public enum MessageType
        {
            Im,
            Sms,
            Mms
        }

        #endregion

        private enum ShareBackgroundAction
        {
            AcceptShareBackground,
            DenyShareBackground,
            CancelShareBackground
        }

        private static string initialImagePath = string.Empty;

        #region 动画表情

        /// <summary>
        /// Acts on the runtime type of the selected history item: a CustomEmotion and a
        /// DirectSendImage each take their own add path. Any other type does nothing, and so does
        /// null, because "is" is false for null.
        /// </summary>
        private void tsHistoryAddToCustomEmotion_Click(object sender, EventArgs e)
        {
            if (_historyChatManager.SelectedObject is CustomEmotion)
            {
                HistoryAddToCustomEmotion(_historyChatManager.SelectedObject as CustomEmotion);
            }
            else if (_historyChatManager.SelectedObject is DirectSendImage)
            {
                HistoryImageAddToCustomEmotion(_historyChatManager.SelectedObject as DirectSendImage);
            }
        }

        #endregion

        #region 邀请朋友

        /// <summary>
        /// Uses the same type dispatch as the add handler, and both save paths share the form's
        /// saveFileDialog.
        /// </summary>
        private void tsHistorySaveAsImage_Click(object sender, EventArgs e)
        {
            if (_historyChatManager.SelectedObject is CustomEmotion)
            {
                HistorySaveAsImage(saveFileDialog, _historyChatManager.SelectedObject as CustomEmotion);
            }
            else if (_historyChatManager.SelectedObject is DirectSendImage)
            {
                HistoryImageSaveAs(saveFileDialog, _historyChatManager.SelectedObject as DirectSendImage);
            }
        }


        private void tsbEmoticons_Click(object sender, EventArgs e)
        {
            SelectEmotion();
        }

        /// <summary>
        /// Builds the picker owned by the framework window with 5 rows and hooks both events.
        /// SelectEmotion calls this again whenever the picker is null or disposed, so each new
        /// instance gets its handlers.
        /// </summary>
        private void InitDisplayEmoticon()
        {
            _displayEmotions = new DisplayEmoticons(_frameworkWnd);
            _displayEmotions.RowCount = 5;
            _displayEmotions.DisplayEmoticonsHide += de_DisplayEmoticonsHide;
            _displayEmotions.EmoticonSelected += emotion_EmoticonSelected;
        }

        /// <summary>
        /// The null check lets this run even if the picker was never opened.
        /// </summary>
        private void RemoveEmotionEvent()
        {
            if (_displayEmotions != null)
            {
                _displayEmotions.DisplayEmoticonsHide -= de_DisplayEmoticonsHide;
                _displayEmotions.EmoticonSelected -= emotion_EmoticonSelected;
            }
        }

        /// <summary>
        /// Custom emoticons are looked up by Id in the current user's OwnerEmotions. If found, the
        /// click count goes up and the custom emotion is inserted. Standard emoticons insert their
        /// shortcut text instead. Either way, InitSMSInputInfo then refreshes the input info.
        /// </summary>
        private void emotion_EmoticonSelected(object sender, EmoticonEventArgs e)
        {
            try
            {
                if (e.IsCustomEmoticon)
                {
                    var key = ((CustomEmoticon) e.Emoticon).Id;
                    var ce = CurrentUser.CustomEmotionManager.OwnerEmotions[key];
                    // When the lookup gives null nothing is inserted, but the emoticon is still
                    // recorded in _clickEmoticons below.
                    if (ce != null)
                    {
                        CurrentUser.CustomEmotionManager.AddClicks(ce);
                        _inputChatManager.InsertCustomEmotion(ce);
                        InitSMSInputInfo();
                    }
                }
                else
                {
                    _inputChatManager.InsertEmoticon(e.Emoticon.Shortcut);
                    InitSMSInputInfo();

                }

                // Every picked emoticon, custom or standard, is appended while holding a lock on
                // the list itself, so other code that locks the same list sees a consistent list.
                lock (_clickEmoticons)
                {
                    _clickEmoticons.Add(e.Emoticon);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Keeps the toolbar button's checked state in step with the popup closing.
        /// </summary>
        private void de_DisplayEmoticonsHide(object sender, EventArgs e)
        {
            tsbEmoticons.Checked = false;
        }

        /// <summary>
        /// Any exception while placing or showing the picker is logged rather than raised to the
        /// click handler.
        /// </summary>
        private void SelectEmotion()
        {
            try
            {
                tsbEmoticons.Checked = true;
                // Converts the button's top-left corner from tool strip coordinates to screen
                // coordinates; the next line moves it to the button's bottom edge.
                Point location = tsSendMessage.PointToScreen(tsbEmoticons.Bounds.Location);
                location.Y += tsbEmoticons.Bounds.Height;

                // Picks the working area of the screen the button lies on.
                _workAreaRectangle = Screen.GetWorkingArea(location);
                if (_displayEmotions == null || _displayEmotions.IsDisposed)
                    InitDisplayEmoticon();
                // The custom emoticon section is offered only when IsXenoConversationWindow is
                // false.
                _displayEmotions.ShowCustomEmotion = !IsXenoConversationWindow;

                // Keeps the panel from running past the right edge of the work area, e.g. X 1800,
                // panel width 300 and work area right edge 1920 gives X 1620.
                if (location.X + _displayEmotions.Width > _workAreaRectangle.Right)
                    location.X = _workAreaRectangle.Right - _displayEmotions.Width;

                // Moves the panel up so its bottom sits on the button's top. For example, a button
                // top of 1000, button height 25 and panel height 200 give 1025 - (25 + 200) = 800.
                location.Y =
                    location.Y - (tsbEmoticons.Bounds.Height + _displayEmotions.Height);

                _displayEmotions.Display(location.X, location.Y);
            }
            catch (Exception exp)
            {
                ClientLogger.WriteException(exp);
            }
        }

        #endregion

        #region 飞信秀

        /// <summary>
        /// 设置飞信秀显示
        /// </summary>
        private void SetUserFetionShowVisible(bool visible)
        {
            // Until InitFetionShowControls has run, this leaves both the panel and the control as
            // they are.
            if (!_loadFetionShowStart)
            {
                return;
            }

            if (visible)
            {
                if (_userFetionShow == null)
                {
                    CreateUserFetionShowAndInit();
                }

                // Checked again because creation is skipped when NeedDisplayUserFetionShow is
                // false, which leaves the field null.
                if (_userFetionShow != null)
                {
                    _userFetionShow.Visible = true;
                    pnlUserFetionShow.Visible = true;
                }
            }
            else
            {
                // The host panel is hidden even if the control was never created.
                pnlUserFetionShow.Visible = false;
                if (_userFetionShow == null)
                {
                    return;
                }
                _userFetionShow.Visible = false;
            }
        }

        /// <summary>
        /// 设置飞信秀显示
        /// </summary>
        private void SetContactFetionShowVisible(bool visible)
        {
            // Works like the user version: it is gated by the same flag, creates the control on
            // demand and hides the panel without needing the control.
            if (!_loadFetionShowStart)
            {
                return;
            }

            if (visible)
            {
                if (_contactFetionShow == null)
                {
                    CreateContactFetionShowAndInit();
                }

                if (_contactFetionShow != null)
                {
                    pnlContactFetionShow.Visible = true;
                    _contactFetionShow.Visible = true;
                }
            }
            else
            {
                pnlContactFetionShow.Visible = false;
                if (_contactFetionShow == null)
                {
                    return;
                }
                _contactFetionShow.Visible = false;
            }
        }

        /// <summary>
        /// 设置飞信秀E可用性
        /// </summary>
        private void SetFetionShowEnable(bool enable)
        {
            // Applies only to controls that exist; a null one is skipped.
            if (_userFetionShow != null)
            {
                _userFetionShow.Enabled = enable;
            }
            if (_contactFetionShow != null)
            {
                _contactFetionShow.Enabled = enable;
            }
        }

        /// <summary>
        /// 创建飞信秀控件
        /// </summary>
        private void CreateUserFetionShow()
        {
            // Safe to call more than once: it returns if the control already exists, and does not
            // create it when it isn't wanted.
            if (_userFetionShow != null)
            {
                return;
            }

            if (!NeedDisplayUserFetionShow())
            {
                return;
            }

            _userFetionShow = new UserInfoShowControl();
            _userFetionShow.BackColor = Color.Transparent;
            _userFetionShow.Name = "UserFetionShow";
            // The control and its host panel get the same 135x215 size, so the control fills the
            // panel.
            _userFetionShow.Size = new Size(135, 215);
            pnlUserFetionShow.Size = new Size(135, 215);
            pnlUserFetionShow.Controls.Add(_userFetionShow);
        }

        /// <summary>
        /// 创建飞信秀控件
        /// </summary>
        private void CreateContactFetionShow()
        {
            if (_contactFetionShow != null)
            {
                return;
            }

            if (!NeedDisplayContactFetionShow())
            {
                return;
            }
            _contactFetionShow = new ContactInfoShowControl();
            _contactFetionShow.BackColor = Color.Transparent;
            _contactFetionShow.Name = "ContactFetionShow";
            // The contact panel and its control are both 135x245.
            pnlContactFetionShow.Size = new Size(135, 245);
            _contactFetionShow.Size = new Size(135, 245);
            pnlContactFetionShow.Controls.Add(_contactFetionShow);
        }

        /// <summary>
        /// 结束飞信秀
        /// </summary>
        private void DisposeFetionShow()
        {
            #region 触发控件销毁

            // Both avatar controls are told to exit with argument 0. The user control's command
            // handler is removed first, so its commands no longer reach this window. Because both
            // calls share one try block, an exception from the contact control skips the user
            // control.
            try
            {
                if (_contactFetionShow != null)
                {
                    _contactFetionShow.AvatarContact.SetExitDialog(0);
                }
                if (_userFetionShow != null)
                {
                    RemoveUserFetionShowEvent();
                    _userFetionShow.AvatarUser.SetExitDialog(0);
                }
            }
            catch (Exception exp)
            {
                HandleException(exp);
            }

            #endregion
        }

        /// <summary>
        /// 注册控件事件
        /// </summary>
        private void AddUserFetionShowEvent()
        {
            if (_userFetionShow != null)
            {
                _userFetionShow.AvatarUser.GetSendCommand +=
                    UserInfoControl_AvatarUser_GetSendCommand;
            }
        }

        /// <summary>
        /// 移除控件事件
        /// </summary>
        private void RemoveUserFetionShowEvent()
        {
            if (_userFetionShow != null)
            {
                _userFetionShow.AvatarUser.GetSendCommand -=
                    UserInfoControl_AvatarUser_GetSendCommand;
            }
        }

        #region 初始化控件相关


        /// <summary>
        /// Sets the flag first because SetContactFetionShowInfo, reached through
        /// CreateContactFetionShowAndInit, returns early without it. Each control is then created
        /// only if wanted, and visibility is laid out last.
        /// </summary>
        private void InitFetionShowControls()
        {
            _loadFetionShowStart = true;
            if (NeedDisplayContactFetionShow())
            {
                CreateContactFetionShowAndInit();
            }
            if (NeedDisplayUserFetionShow())
            {
                CreateUserFetionShowAndInit();
            }
            InitFetionShowControlsVisible();
        }

        /// <summary>
        /// If creation was skipped, the init step returns at once on the null check.
        /// </summary>
        private void CreateUserFetionShowAndInit()
        {
            CreateUserFetionShow();
            InitUserFetionShow();
        }

        private void CreateContactFetionShowAndInit()
        {
            CreateContactFetionShow();
            InitContactFetionShow();
            // Pushes the current contact's details right after creation, so the new control
            // doesn't start empty.
            if (CurrentContact != null)
            {
                SetContactFetionShowInfo(CurrentContact);
            }
        }

        private void InitUserFetionShow()
        {
            if (_userFetionShow == null)
            {
                return;
            }
            try
            {
                _userFetionShow.AvatarUser.SetRectType(1);
                _userFetionShow.AvatarUser.SetUserDataPath(_currentUser.PersistentManager.BaseDirForZenmevio);
                // The token is passed only when the current user holds a credential under that
                // key.
                if(CurrentUser.Credentials.ContainsKey("www.ikuwa.cn"))
                {
                    _userFetionShow.AvatarUser.SetToken(CurrentUser.Credentials["www.ikuwa.cn"]);
                }
                _userFetionShow.AvatarUser.SetVersionInfo(FixedClientSetting.Instance.Version);
                _userFetionShow.AvatarUser.SetAvatarRect(0, 0, 120, 180);
                _userFetionShow.AvatarUser.SetCode(1);
                // The user's id, mobile number, nickname and birth date are passed as strings, the
                // birth date cast to DateTime and formatted as yyyy-MM-dd (for example
                // 1990-05-01). Gender is passed through GetHashCode as an integer.
                _userFetionShow.AvatarUser.SetUserInfo(_currentUser.InternalId.ToString(),
                                                       _currentUser.MobileNo,
                                                       _currentUser.PersonalInfo.Nickname.ToString(),
                                                       ((DateTime)_currentUser.PersonalInfo.BirthDate).ToString("yyyy-MM-dd"),
                                                       _currentUser.PersonalInfo.Gender.GetHashCode());
                // The VIP level enum is cast to int and then turned into a string.
                _userFetionShow.AvatarUser.SetUserInfoEx(10001, ((int)CurrentUser.ValueAddedService.VipLevel).ToString(), 1);
                _userFetionShow.AvatarUser.SetUserPresence(_currentUser.Presence.MainPresence.GetHashCode());
                _userFetionShow.CurrentUser = CurrentUser;


                _userFetionShow.Framwork = _frameworkWnd;


                // The command handler is hooked only after every setup call succeeds; if one
                // throws, the catch below is reached and no handler is attached.
                AddUserFetionShowEvent();
            }
            catch (Exception exp)
            {
                HandleException(exp);
            }
        }

        /// <summary>
        /// Only static setup happens here: rect type, token, avatar rect, framework and the
        /// drop-down menu. Per-contact details are set by SetContactFetionShowInfo.
        /// </summary>
        private void InitContactFetionShow()
        {
            if (_contactFetionShow == null)
            {
                return;
            }
            try
            {
                _contactFetionShow.BackColor = Color.Transparent;
                _contactFetionShow.AvatarContact.SetRectType(0);
                if (CurrentUser.Credentials.ContainsKey("www.ikuwa.cn"))
                {
                    _contactFetionShow.AvatarContact.SetToken(CurrentUser.Credentials["www.ikuwa.cn"]);
                }
                _contactFetionShow.AvatarContact.SetAvatarRect(0, 0, 120, 180);
                _contactFetionShow.Framework = _frameworkWnd;
                _contactFetionShow.DropDown=menuContctOperate;
            }
            catch(Exception exp)
            {
                HandleException(exp);
            }
        }

        private void SetContactFetionShowInfo(Contact contact)
        {
            // Like the other setters, this does nothing before InitFetionShowControls has set the
            // flag.
            if(!_loadFetionShowStart)
            {
                return;
            }
            try
            {
                if (_contactFetionShow == null || contact == null)
                {
                    return;
                }
                _contactFetionShow.AvatarContact.SetFriendInfo(contact.InternalId, contact.PersonalInfo.MobileNo,contact.PersonalInfo.Nickname.ToString());
                // The contact's real VIP level is sent only when VipHelper.IsUIVip agrees;
                // otherwise the string "0" is sent.
                if (VipHelper.IsUIVip(contact))
                {
                    _contactFetionShow.AvatarContact.SetUserInfoEx(10001, ((int)contact.ValueAddedService.VipLevel).ToString(), 1);
                }
                else
                {
                    _contactFetionShow.AvatarContact.SetUserInfoEx(10001, 0.ToString(), 1);
                }
                _contactFetionShow.AvatarContact.SetUserPresence(contact.Presence.MainPresence.GetHashCode());
                _contactFetionShow.Contact = contact;
            }
            catch (Exception exp)
            {
                HandleException(exp);
            }
        }

        /// <summary>
        /// Updates presence alone and has no flag check, so it works whenever the contact control
        /// exists.
        /// </summary>
        private void SetContactFetionShowPresence(Contact contact)
        {
            try
            {
                if (_contactFetionShow == null || contact == null)
                {
                    return;
                }
                _contactFetionShow.AvatarContact.SetUserPresence(contact.Presence.MainPresence.GetHashCode());
            }
            catch (Exception exp)
            {
                HandleException(exp);
            }
        }

        /// <summary>
        /// Pushes the current user's main presence to the user control, logging any failure rather
        /// than handing it to HandleException.
        /// </summary>
        private void SetUserFetionShowPresence()
        {
            try
            {
                if (_userFetionShow == null)
                {
                    return;
                }
                _userFetionShow.AvatarUser.SetUserPresence(_currentUser.Presence.MainPresence.GetHashCode());
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Flips the user's Show setting by proposing the opposite of its current value, then
        /// commits the personal info through an AsyncBizOperation.
        /// </summary>
        private void SwitchFetionShowSetting()
        {
            CurrentUser.Presence.Show.ProposedValue = !CurrentUser.Presence.Show;
            CurrentUser.PersonalInfo.CommitChanges(new AsyncBizOperation());
        }

        #endregion

        #region UI相关

        /// <summary>
        /// 初始化飞信秀控件和自定义头像的Visible状态
        /// </summary>
        private void InitFetionShowControlsVisible()
        {
            // 1.设置好控件的位置和大小
            // 2.设置控件的可见性
            if(!_loadFetionShowStart)
            {
                return;
            }

            // Sets visibility first, then recomputes the multi-party list height (only in multi
            // conversations), the navigator and the background.
            InitUserPortraitVisible();
            InitContactPortraitVisible();
            if(IsMultiConversation)
            {
                CalculateMultiLstHeight();
            }
            InitNavigaorSetup();
            AlphaBackgroundImage();
        }


        /// <summary>
        /// Same sequence as the full visibility setup, but only the user's side is refreshed.
        /// </summary>
        private void UserFetionShowPresenceChanged()
        {
            if(!_loadFetionShowStart)
            {
                return;
            }

            InitUserPortraitVisible();
            if (IsMultiConversation)
            {
                CalculateMultiLstHeight();
            }
            InitNavigaorSetup();
            AlphaBackgroundImage();
        }

        /// <summary>
        /// Contact-side counterpart. The flag check happens inside InitContactPortraitVisible, so
        /// the layout steps after it still run.
        /// </summary>
        private void ContactFetionShowPresenceChanged()
        {
            InitContactPortraitVisible();
            if (IsMultiConversation)
            {
                CalculateMultiLstHeight();
            }
            InitNavigaorSetup();
            AlphaBackgroundImage();
        }

        /// <summary>
        /// pnlImageOwner is shown exactly when the user's show panel is not wanted, so the two
        /// replace each other.
        /// </summary>
        private void InitUserPortraitVisible()
        {
            if (NeedDisplayUserFetionShow())
            {
                pnlImageOwner.Visible = false;
                SetUserFetionShowVisible(true);
            }
            else
            {
                SetUserFetionShowVisible(false);
                pnlImageOwner.Visible = true;
            }
        }

        private void InitContactPortraitVisible()
        {
            if(!_loadFetionShowStart)
            {
                return;
            }

            // In a multi-party conversation the contact list's parent replaces both the contact
            // picture and the show panel.
            if (IsMultiConversation)
            {
				SetContactFetionShowVisible(false);
                picContact.Visible = false;
				lstContacts.Parent.Visible = true;
            }
            else
            {
				lstContacts.Parent.Visible = false;
                // In a one-to-one conversation either the show panel or picContact is visible,
                // chosen by NeedDisplayContactFetionShow.
                if (NeedDisplayContactFetionShow())
                {
                    SetContactFetionShowVisible(true);
                    picContact.Visible = false;
                }
                else
                {
                    SetContactFetionShowVisible(false);
                    picContact.Visible = true;
                }
            }

        }

        /// <summary>
        /// Gives true only when all of these hold: the client setting is on, the conversation is
        /// not multi-party, a contact with presence exists, the main form's EnableShow is set, the
        /// contact's Show flag is set, and the contact is neither a phone nor an email contact. Any
        /// exception, including a failed MainForm cast, gives false.
        /// </summary>
        private bool NeedDisplayContactFetionShow()
        {
            try
            {
                if (!FixedClientSetting.Instance.EnableFetionShow)
                {
                    return false;
                }

                if (IsMultiConversation)
                {
                    return false;
                }

                if (CurrentContact != null && CurrentContact.Presence != null)
                {
                    return ((MainForm) _frameworkWnd).EnableShow &&
                        CurrentContact.Presence.Show && CurrentContact.Type != ContactType.PhoneContact &&
                        CurrentContact.Type != ContactType.EmailContact;
                }
            }
            catch (Exception exp)
            {
                HandleException(exp);
            }
            return false;
        }

        /// <summary>
        /// The user side needs only the client setting, the main form's EnableShow and the current
        /// user's Show flag.
        /// </summary>
        private bool NeedDisplayUserFetionShow()
        {
            try
            {
                if (!FixedClientSetting.Instance.EnableFetionShow)
                {
                    return false;
                }
                return ((MainForm) _frameworkWnd).EnableShow && CurrentUser.Presence.Show;
            }
            catch (Exception exp)
            {
                HandleException(exp);
            }
            return false;
        }

        /// <summary>
        /// True only when the user control exists and is visible.
        /// </summary>
        private bool NeedSendMessageToUserFetionShow()
        {
            if (_userFetionShow != null && _userFetionShow.Visible)
            {
                return true;
            }
            return false;
        }

        private void SendMessageToUserFetionShowControl(string message)
        {
            try
            {
                ClientLogger.WriteGeneral("飞信秀", "发送消息给飞信秀控件");

                if (_userFetionShow != null)
                {
                    _userFetionShow.AvatarUser.SetSendMessage(message);
                }
            }
            catch (Exception exp)
            {
                ClientLogger.WriteGeneral("发送消息给飞信控件时抛出异常");
                HandleException(exp);
            }
        }

        #endregion

        #region 飞信秀事件处理相关

        /// <summary>
        /// Called by the user's avatar control. Empty or null commands are logged and dropped.
        /// </summary>
        private void UserInfoControl_AvatarUser_GetSendCommand(object sender, _DAvatarXEvents_GetSendCommandEvent e)
        {
            ClientLogger.WriteGeneral("飞信秀", "收到飞信秀控件返回的命令:" + e.command);
            if (string.IsNullOrEmpty(e.command))
            {
                return;
            }
            ParseFetionShowCommand(e.command);
        }

        #endregion

        #region 发送飞信秀相关

        /// <summary>
        /// Two command strings are handled locally: the info-detail command is ignored and the
        /// switch command toggles the Show setting. Every other string is sent to the peer.
        /// </summary>
        private void ParseFetionShowCommand(string command)
        {
            switch (command)
            {
                case "AVACMD_INFO_DETAIL":
                    break;
                case "AVACMD_SWITCH_FETION":
                    SwitchFetionShowSetting();
                    break;
                default:
                    StartSendFetionShowCommand(command);
                    break;
            }
        }

        private void StartSendFetionShowCommand(string command)
        {

            try
            {
                // Xeno conversation windows never send commands. For commands with that prefix,
                // the user gets an info line unless the current dialog is multi-party.
                if (IsXenoConversationWindow)
                {
                    if (command.StartsWith("囧0x0004"))
                    {
                        //陌生人会话
                        if (CurrentConversation == null
                            || CurrentConversation.CurrentDialog == null
                            || !CurrentConversation.CurrentDialog.IsMultiConversation)
                        {
                            AppendInfo(StringTable.Conversation.MsgCannotSendShowToStranger);
                        }
                    }
                    return;
                }
                // Starts a conversation if none exists, then runs CheckConversaiton, and gives up
                // if there is still no dialog or the dialog is Closed.
                if (CurrentConversation == null || CurrentConversation.CurrentDialog == null)
                {
                    initConversation();
                }
                CheckConversaiton();
                if (CurrentConversation == null || CurrentConversation.CurrentDialog == null || CurrentConversation.CurrentDialog.Status == DialogStatus.Closed)
                {
                    ClientLogger.WriteGeneral("发送飞信秀命令失败，当前无会话");
                    return;
                }

                // While the dialog is Initializing, the command is queued and sent from the
                // status-change handler instead.
                if (CurrentConversation != null && CurrentConversation.CurrentDialog != null && CurrentConversation.CurrentDialog.Status==DialogStatus.Initializing)
                {
                    CurrentConversation.CurrentDialog.StatusChange+=CurrentDialog_StatusChange_FetionShowCommand;
                    _fetionShowCommands.Add(command);
                    return;
                }

                SendFetionShowCommandRequest(command);
                

            }
            catch (Exception exp)
            {
                ClientLogger.WriteGeneral("发送飞信秀命令失败", exp.ToString());
                HandleException(exp);
            }
        }

        /// <summary>
        /// Acts once the sender dialog has left Initializing. It unhooks itself, sends the queued
        /// commands in the order they were added, then empties the queue.
        /// </summary>
        void CurrentDialog_StatusChange_FetionShowCommand(object sender, DialogStatusChangeEventArgs e)
        {
            try
            {
                Dialog d = sender as Dialog;
                if (d!=null && d.Status!=DialogStatus.Initializing)
                {
                    CurrentConversation.CurrentDialog.StatusChange -= CurrentDialog_StatusChange_FetionShowCommand;
                    foreach (string command in _fetionShowCommands)
                    {
                        SendFetionShowCommandRequest(command);
                    }
                    _fetionShowCommands.Clear();
                }
            }
            catch(Exception exp)
            {
                HandleException(exp);
            }
        }

        /// <summary>
        /// Sends only when the current dialog reports SupportFetionShow. Otherwise the command is
        /// dropped, with an info line for that prefix in one-to-one dialogs.
        /// </summary>
        private void SendFetionShowCommandRequest(string command)
        {
            try
            {
                if (CurrentConversation == null || CurrentConversation.CurrentDialog == null)
                {
                    ClientLogger.WriteGeneral("当前无会话，无法发送飞信秀命令");
                    return;
                }
                ClientLogger.WriteGeneral("飞信秀", "开始发送飞信秀命令。当前会话是否支持飞信秀？" +
                                                    CurrentConversation.CurrentDialog.SupportFetionShow   );
                if (CurrentConversation.CurrentDialog.SupportFetionShow)
                {
                    CurrentConversation.CurrentDialog.AsyncSendFetionShowCommand(command);
                }
                else
                {
                    if (command.StartsWith("囧0x0004") && !CurrentConversation.CurrentDialog.IsMultiConversation)
                    {
                        AppendInfo(StringTable.Conversation.MsgCannotSendShow);
                    }
                }
            }
            catch (Exception exp)
            {
                HandleException(exp);
            }
        }

        #endregion

        #region 接收飞信秀相关

        private void DialogFetionShowCommandReceived(object sender, FetionShowCommandEventArgs e)
        {
            ClientLogger.WriteGeneral("飞信秀", "收到联系人发过来的飞信秀命令");
            DoReceiveFetionShowCommand(e.Message);
        }

        /// <summary>
        /// Commands are dropped while the main window's handle is reported as full screen. They are
        /// also dropped until the window's first activation and while the contact control is
        /// missing or hidden.
        /// </summary>
        private void DoReceiveFetionShowCommand(string message)
        {
            try
            {
                if (FullScreenSensor.IsFullScreen(_frameworkWnd.MainWindow.Handle))
                {
                    ClientLogger.WriteGeneral("飞信秀", "用户全屏使用其它软件，丢弃飞信秀命令");
                    return;
                }
                if (_firstActivate && _contactFetionShow != null && _contactFetionShow.Visible)
                {
                    ClientLogger.WriteGeneral("飞信秀", "将飞信秀命令传给飞信秀控件");
                    _contactFetionShow.AvatarContact.SetReceiveCommand(message);
                }
            }
            catch (Exception exp)
            {
                ClientLogger.WriteGeneral("处理收到的飞信秀命令时抛出异常");
                HandleException(exp);
            }
        }

        /// <summary>
        /// Received message text uses the same gate as commands: first activation done and the
        /// contact control present and visible.
        /// </summary>
        private void SetReceiveMessageToConatctFetionShow(string content)
        {
            try
            {
                if (_firstActivate && _contactFetionShow != null && _contactFetionShow.Visible)
                {
                    _contactFetionShow.AvatarContact.SetReceiveMessage(content);
                }
            }
            catch (Exception exp)
            {
                HandleException(exp);
            }
        }


        #endregion

        #endregion

        /// <summary>
        /// The send button is disabled whenever the input box is empty, and the SMS input info is
        /// refreshed on each change.
        /// </summary>
        private void rtfInput_TextChanged(object sender, EventArgs e)
        {
            btnSend.Disabled = rtfInput.TextLength == 0;
            InitSMSInputInfo();
        }

        #region 调用非托管库

        private delegate bool EnumThreadProc(IntPtr hwnd, IntPtr lParam);

        #endregion
    }
}
