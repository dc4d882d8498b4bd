/*
 * Loads a personal group's category, introduction, search visibility, join method and invite
 * setting into the controls, and writes edits back as proposed values. UpdateData(false) fills the
 * controls from _personalGroup, hooks change tracking and applies edit permissions.
 * UpdateData(true) checks permission and copies control states into the group's ProposedValue
 * fields. Any control change sets GroupInfoModified, and both paths clear it again. The
 * introduction box's context menu acts only while that box has focus, mostly through the
 * ChatEditCtrlManager wrapper.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using Zenmevio.Client.Utils;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;

using ZENMEVIO = Zenmevio.Client.UserAccountStatus;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// 扩展信息
    /// </summary>
    public partial class ExtendInfoControl : GroupOptionsControlBase
    {
        #region 变量定义

        private IFrameworkWindow _framework;

        /// <summary>
        /// 群共能
        /// </summary>
        private ChatEditCtrlManager m_ManagerGroupIntroduce;

        private User CurrentUser
        {
            get { return _framework.AccountManager.CurrentUser; }
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public ExtendInfoControl(IFrameworkWindow wnd)
        {
            _framework = wnd;
            InitializeComponent();

            // Created after InitializeComponent because it wraps ricGroupIntroduce, which does not
            // exist earlier; the introduction saved by UpdateData is read from this manager.
            m_ManagerGroupIntroduce = new ChatEditCtrlManager(ricGroupIntroduce, false);
            // Focusing on mouse down means a right-click gives the box focus, which every
            // context-menu handler below requires before acting.
            ricGroupIntroduce.MouseDown += new MouseEventHandler(on_richedit_mousedown);
            m_ManagerGroupIntroduce.DefaultTextFont = this.Font;
            m_ManagerGroupIntroduce.UseDefaultFont = true;
            m_ManagerGroupIntroduce.ConvertString = new DelegateConvert(Zenmevio.Utils.StringHelper.EncodString);

            // Symbol conversion is switched on only when the dynamic GIF control is registered.
            if (EnvHelper.DynamicGifCtlRegistered) { m_ManagerGroupIntroduce.ConvertSymbol = true; }
            m_ManagerGroupIntroduce.SympolSize = new Size(14, 14);
        }

        #endregion

        #region 初始化

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Runs on each load, before the stored values are written to the controls, so those writes
        /// also raise the modified flag until UpdateData's finally block resets it.
        /// </summary>
        private void handleUiEvent()
        {
            ucGroupCategory.xcmbCategoryOne.SelectedIndexChanged += new EventHandler(uiData_Changed);
            ucGroupCategory.xcmbCategoryTwo.SelectedIndexChanged += new EventHandler(uiData_Changed);
            ricGroupIntroduce.TextChanged += new EventHandler(uiData_Changed);
            cbEnbalSearched.CheckedChanged += new EventHandler(uiData_Changed);
            rbAllReject.CheckedChanged += new EventHandler(uiData_Changed);
            rbAllAgree.CheckedChanged += new EventHandler(uiData_Changed);
            rbNeedApprove.CheckedChanged += new EventHandler(uiData_Changed);
            cbEnableBuddyInvite.CheckedChanged += new EventHandler(uiData_Changed);
        }

        private void uiData_Changed(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(_framework, delegate { GroupInfoModified = true; });
        }

        /// <summary>
        /// Every input follows EnableModifyGroupInfo; the introduction becomes read-only rather
        /// than disabled, so its text can still be selected and copied. The background change uses
        /// a different condition, a blocked current user or no EnableGroupManage, so read-only
        /// state and background colour can differ.
        /// </summary>
        private void setContolsEditable()
        {
            ucGroupCategory.Enabled = _personalGroup.UserInfo.EnableModifyGroupInfo;
            ricGroupIntroduce.ReadOnly = !(_personalGroup.UserInfo.EnableModifyGroupInfo);
            cbEnbalSearched.Enabled = _personalGroup.UserInfo.EnableModifyGroupInfo;
            rbAllReject.Enabled = _personalGroup.UserInfo.EnableModifyGroupInfo;
            rbAllAgree.Enabled = _personalGroup.UserInfo.EnableModifyGroupInfo;
            rbNeedApprove.Enabled = _personalGroup.UserInfo.EnableModifyGroupInfo;
            cbEnableBuddyInvite.Enabled = _personalGroup.UserInfo.EnableModifyGroupInfo;

            if (CurrentUser.Status == ZENMEVIO.Blocked
                || (!_personalGroup.UserInfo.EnableGroupManage))
            {
                ricGroupIntroduce.BackColor = Color.FromArgb(241, 239, 226); // 页面背景色
            }
        }

        private void uiData_Updated()
        {
            UiErrorHelper.HandEventSafely(_framework, delegate
            {
                GroupInfoModified = false;
                UserInfoModified = false;
            });
        }

        /// <summary>
        /// 数据提交
        /// </summary>
        public override bool UpdateData(bool update)
        {
            // true saves controls into the group and false loads the group into controls. It
            // returns false when input checking fails, the user lacks EnableModifyGroupInfo, or an
            // exception occurs.
            if (update)
            {
                if (!CheckUserInput()) { return false; }

                #region 群主权限控制

                // Without modify permission nothing is written and the save reports failure.
                if (!_personalGroup.UserInfo.EnableModifyGroupInfo)
                {
                    return false;
                }

                #endregion

                try
                {
                    _personalGroup.GroupInfo.Category.ProposedValue = ucGroupCategory.Value;

                    // Trimmed, so leading and trailing spaces in the introduction are not saved.
                    _personalGroup.GroupInfo.Introduce.ProposedValue = m_ManagerGroupIntroduce.Text.Trim();
                    _personalGroup.GroupInfo.EnableSearched.ProposedValue = cbEnbalSearched.Checked;

                    // Anything other than reject or agree maps to NeedValidate.
                    if (rbAllReject.Checked)
                    {
                        _personalGroup.GroupInfo.ValidateType.ProposedValue = PersonalGroupValidateType.AllRejct;
                    }
                    else if (rbAllAgree.Checked)
                    {
                        _personalGroup.GroupInfo.ValidateType.ProposedValue = PersonalGroupValidateType.AllAgree;
                    }
                    else
                    {
                        _personalGroup.GroupInfo.ValidateType.ProposedValue = PersonalGroupValidateType.NeedValidate;
                    }

                    #region v4.1.6 加入成员邀请控制

                    // Under AllRejct, invites are Disable whatever the checkbox shows; otherwise
                    // the checkbox decides. Example: rbAllAgree with cbEnableBuddyInvite checked
                    // gives AllAgree and Enable, while rbAllReject gives AllRejct and Disable.
                    if (rbAllReject.Checked)
                    {
                        _personalGroup.GroupInfo.EnableMemberInvited.ProposedValue = PersonalGroupEnableMemberInvited.Disable;
                    }
                    else if (cbEnableBuddyInvite.Checked)
                    {
                        _personalGroup.GroupInfo.EnableMemberInvited.ProposedValue = PersonalGroupEnableMemberInvited.Enable;
                    }
                    else
                    {
                        _personalGroup.GroupInfo.EnableMemberInvited.ProposedValue = PersonalGroupEnableMemberInvited.Disable;
                    }

                    #endregion

                    // Flags are cleared only after every proposed value is set; an exception
                    // before this leaves them set and shows its text in an error box.
                    uiData_Updated();
                }
                catch (Exception ex)
                {
                    _framework.UnifiedMessageBox.ShowError(this, ex.ToString());
                    return false;
                }

            }
            else
            {
                try
                {
                    // The category list comes from the current user's group manager and is
                    // assigned before the group's own category value.
                    ucGroupCategory.Categorys = CurrentUser.PersonalGroupManager.GroupCategory.Categorys;
                    handleUiEvent();
                    setContolsEditable();

                    ucGroupCategory.Value = _personalGroup.GroupInfo.Category.Value;

                    // Cleared first so the stored introduction is not added onto earlier text. The
                    // undo history is then cleared so Undo cannot step back into a previous load.
                    ricGroupIntroduce.Text = string.Empty;
                    m_ManagerGroupIntroduce.AddRichTextString(_personalGroup.GroupInfo.Introduce.Value);
                    ricGroupIntroduce.ClearUndo();
                    cbEnbalSearched.Checked = _personalGroup.GroupInfo.EnableSearched.Value;

                    PersonalGroupValidateType validateType = _personalGroup.GroupInfo.ValidateType.Value;
                    if (validateType == PersonalGroupValidateType.AllRejct)
                    {
                        rbAllReject.Checked = true;
                    }
                    else if (validateType == PersonalGroupValidateType.AllAgree)
                    {
                        rbAllAgree.Checked = true;
                    }
                    else
                    {
                        rbNeedApprove.Checked = true;
                    }

                    #region

                    // Mirrors the save rule: AllRejct unchecks and disables the invite box;
                    // otherwise it is checked only when EnableMemberInvited is Enable.
                    if (validateType == PersonalGroupValidateType.AllRejct)
                    {
                        cbEnableBuddyInvite.Checked = false;
                        cbEnableBuddyInvite.Enabled = false;
                    }
                    else if (_personalGroup.GroupInfo.EnableMemberInvited.Value == PersonalGroupEnableMemberInvited.Enable)
                    {
                        cbEnableBuddyInvite.Checked = true;
                    }
                    else
                    {
                        cbEnableBuddyInvite.Checked = false;
                    }

                    #endregion

                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException(ex);
                    return false;
                }
                finally
                {
                    // Runs even on failure; the value writes above fire uiData_Changed, so without
                    // this reset a freshly loaded page would count as modified.
                    GroupInfoModified = false;
                }
            }
            return true;
        }

        /// <summary>
        /// 用户输入检查
        /// </summary>
        public override bool CheckUserInput()
        {
            string sIntroduce = ricGroupIntroduce.Text.Trim();

            return true;
        }

        /// <summary>
        /// Keeps the invite box consistent with the join method: rejecting everyone unchecks and
        /// disables it, and any other choice enables it. As a grouped radio button, rbAllReject
        /// raises this both when gaining and losing the check.
        /// </summary>
        private void rbAllReject_CheckedChanged(object sender, EventArgs e)
        {
            if (rbAllReject.Checked)
            {
                cbEnableBuddyInvite.Checked = false;
                cbEnableBuddyInvite.Enabled = false;
            }
            else
            {
                cbEnableBuddyInvite.Enabled = true;
            }
        }

        private void on_richedit_mousedown(object sender, MouseEventArgs e)
        {
            try
            {
                ChatRichTextBox rtb = sender as ChatRichTextBox;
                rtb.Focus();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Items are enabled from the focused editor's state; with no focused editor, self stays
        /// null and the items keep their previous state. Without modify permission only Copy can be
        /// enabled, matching the read-only box.
        /// </summary>
        private void on_menu_edit_opening(object sender, CancelEventArgs e)
        {
            try
            {
                ChatEditCtrlManager self = null;
                if (ricGroupIntroduce.Focused)
                {
                    self = m_ManagerGroupIntroduce;
                }

                if (self != null)
                {
                    if (!_personalGroup.UserInfo.EnableModifyGroupInfo)
                    {
                        m_menuitem_cancel.Enabled = false;
                        m_menuitem_cut.Enabled = false;
                        m_menuitem_copy.Enabled = self.CanCopy;
                        m_menuitem_paste.Enabled = false;
                        m_menuitem_delete.Enabled = false;
                    }
                    else
                    {
                        m_menuitem_cancel.Enabled = self.CanUndo;
                        m_menuitem_cut.Enabled = self.CanCut;
                        m_menuitem_copy.Enabled = self.CanCopy;
                        m_menuitem_paste.Enabled = self.CanPaste;
                        m_menuitem_delete.Enabled = self.CanCut; // 是否可以Cut和是否可以Delete一样的
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Each menu handler acts only while the introduction box has focus and logs any exception.
        /// </summary>
        private void on_edit_cancel(object sender, EventArgs e)
        {
            try
            {
                if (ricGroupIntroduce.Focused)
                {
                    m_ManagerGroupIntroduce.DoUndo();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void on_edit_cut(object sender, EventArgs e)
        {
            try
            {
                if (ricGroupIntroduce.Focused)
                {
                    m_ManagerGroupIntroduce.DoCut();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void on_edit_copy(object sender, EventArgs e)
        {
            try
            {
                if (ricGroupIntroduce.Focused)
                {
                    m_ManagerGroupIntroduce.DoCopy();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void on_edit_paste(object sender, EventArgs e)
        {
            try
            {
                if (ricGroupIntroduce.Focused)
                {
                    m_ManagerGroupIntroduce.DoPaste();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void on_edit_delete(object sender, EventArgs e)
        {
            try
            {
                if (ricGroupIntroduce.Focused)
                {
                    // Replacing the selection with an empty string removes it without touching the
                    // clipboard.
                    ricGroupIntroduce.SelectedText = string.Empty;
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void on_edit_selectall(object sender, EventArgs e)
        {
            try
            {
                if (ricGroupIntroduce.Focused)
                {
                    ricGroupIntroduce.SelectAll();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        #endregion
    }
}
