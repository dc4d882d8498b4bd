/*
 * Lets the current user pick friends and invite them into a personal group, sending the invitation
 * asynchronously. The constructor builds a header label that links to the group, hosts an
 * InviteControl in pnlInvite capped at a configured maximum, and keeps the Send button and
 * AcceptButton in step with the selection. On send, a SuperManager or Manager, or any member of a
 * group whose ValidateType is AllAgree, invites directly; anyone else first enters a description
 * in InviteDescription. The result arrives through an AsyncBizOperation whose success and error
 * handlers show a message and close the form, which also closes when the user leaves Online.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using WelreTia;
using Zenmevio.Client.Utils;
using Zenmevio.Common;

using Zenmevio.Utils;

namespace Zenmevio.Client.Pc
{
    public partial class GroupInviteForm : XIMDialog
    {
        /// <summary>
        /// Created in the constructor and placed inside pnlInvite; its SelectedContacts list is
        /// what gets sent.
        /// </summary>
        private InviteControl _inviteControl;
        private IFrameworkWindow _framework;
        private PersonalGroup _inviteGroup;
        /// <summary>
        /// The pending invite operation; a new one is created on each send, and its Successed and
        /// ZenmevioError handlers both end by closing the form.
        /// </summary>
        AsyncBizOperation op;
        /// <summary>
        /// 飞信群对象
        /// </summary>
        internal PersonalGroup OwnedGroup
        {
            get { return _inviteGroup; }
        }
        /// <param name="wnd">Parent.</param>
        /// <param name="selectedContacts">已经邀请的联系人.</param>        
        /// <param name="group">飞信群</param>
        public GroupInviteForm(IFrameworkWindow wnd, List<Contact> selectedContacts, PersonalGroup group)
        {
            this.InitializeComponent();
            // Moves pnlMain to the front of the form's z-order, above the buttons added around it
            // in InitializeComponent.
            this.Controls.SetChildIndex(this.pnlMain, 0);
            this._framework = wnd;
            this._inviteGroup = group;
            // StatusChanged is removed again in OnClosed.
            this.CurrentUser.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
            CurrentUser.PersonalGroupManager.GroupDeleted += new EventHandler<PersonalGroupEventArgs>(PersonalGroupManager_GroupDeleted);

            // The group name is cut to 11 characters with an ellipsis and then encoded before
            // going into the label's markup; the link target is the raw group URI so
            // lblInfo_LabelLinkClick can rebuild an IicUri from it.
            string tmp = StringHelper.GetPaddingStringEndEllipsis(group.GroupInfo.Name.Value, 11);
            tmp = StringHelper.EncodString(tmp);
            lblInfo.Text = string.Format("欢迎邀请您的好友加入群<a href='{0}'>{1}（{2}）</a>\r\n注意：对方开通飞信，并使用新版本客户端，才能收到您的邀请信！", group.Uri.Raw, tmp, group.Uri.Id);
            lblInfo.LabelLinkClick += new EventHandler<LabelLinkClickEventArgs>(lblInfo_LabelLinkClick);

            this._inviteControl = new InviteControl(wnd, selectedContacts, null, SelectContactsType.Friend);

            // Upper bound on how many contacts may be picked, taken from the system settings.
            int iMaxCount = CurrentUser.Configuration.SystemSetting.GroupMsgSetting.MaxJoinGroupInviteCount;

            this._inviteControl.Message = "";
            this._inviteControl.MaxSelectedCount = iMaxCount;
            this._inviteControl.Dock = DockStyle.Fill;
            this._inviteControl.MessageLabelHeight = 1;
            this._inviteControl.SearchTextboxAtTop = true;
            pnlInvite.Controls.Add(this._inviteControl);
            // Sets only the initial Send state from any preselected contacts; AcceptButton is left
            // unset until the selection or search-box handlers run.
            if (this._inviteControl.SelectedContacts != null && this._inviteControl.SelectedContacts.Count > 0)
            {
                this.xbtnSend.Enabled = true;
            }
            else
            {
                this.xbtnSend.Enabled = false;
            }

            this._inviteControl.SelectedContactsChanged += new EventHandler(_inviteControl_SelectedContactsChanged);
            this._inviteControl.TxtSearchFocus += new EventHandler(_inviteControl_TxtSearchFocus);
            this._inviteControl.TxtSearchLostFocus += new EventHandler(_inviteControl_TxtSearchLostFocus);
        }

        private void _inviteControl_SelectedContactsChanged(object sender, EventArgs e)
        {
            try
            {
                // For example, picking the first contact enables Send and makes Enter trigger it;
                // clearing the list back to zero disables Send and points Enter at Cancel.
                if ((sender as InviteControl).SelectedContacts != null && (sender as InviteControl).SelectedContacts.Count > 0)
                {
                    this.xbtnSend.Enabled = true;
                    base.AcceptButton = this.xbtnSend;
                }
                else
                {
                    this.xbtnSend.Enabled = false;
                    base.AcceptButton = this.xbtnCancel;
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void _inviteControl_TxtSearchFocus(object sender, EventArgs e)
        {
            // With no AcceptButton, pressing Enter in the search box is not turned into a click on
            // Send or Cancel.
            this.AcceptButton = null;
        }

        private void _inviteControl_TxtSearchLostFocus(object sender, EventArgs e)
        {
            // Restores AcceptButton by the same rule as the selection handler, using Send's
            // current enabled state.
            if (this.xbtnSend.Enabled)
            {
                this.AcceptButton = this.xbtnSend;
            }
            else
            {
                this.AcceptButton = this.xbtnCancel; ;
            }
        }

        private void lblInfo_LabelLinkClick(object sender, LabelLinkClickEventArgs e)
        {
            try
            {
                // An empty URL is ignored; otherwise the group is looked up by URI and its
                // settings are opened in View mode only if the user still has it.
                if (string.IsNullOrEmpty(e.Url))
                {
                    return;
                }
                IicUri iicUri = new IicUri(e.Url);
                PersonalGroup m = CurrentUser.PersonalGroups[iicUri];
                if (m != null)
                {
                    this._framework.PersonalGroupManager.ShowGroupSetting(this, m, GroupOption.View);
                }

            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// 邀请好友按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void xbtnSend_Click(object sender, EventArgs e)
        {
            try
            {
                // Guard for a click with nothing selected: shows an error and sends nothing.
                if (this._inviteControl.SelectedContacts.Count <= 0)
                {
                    this._framework.UnifiedMessageBox.ShowError(this, "请至少选择一个联系人！");
                    return;
                }
                //创建一个异步操作
                op = new AsyncBizOperation();
                op.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);
                // Handlers are attached before the invite call, so the result events are not
                // missed.
                op.Successed += new EventHandler(op_Successed);
                //只有群主或是管理员可以直接邀请好友加入群
                if (_inviteGroup.UserInfo.GroupUserIdentity.Value == UserIdentity.SuperManager
                    || _inviteGroup.UserInfo.GroupUserIdentity.Value == UserIdentity.Manager
                    || _inviteGroup.GroupInfo.ValidateType.Value == PersonalGroupValidateType.AllAgree)
                {
                    //直接发送好友邀请
                    CurrentUser.PersonalGroupManager.AsyncInviteFriends(this._inviteControl.SelectedContacts, _inviteGroup, op);
                    // Disabled once the request is started, so Send cannot be clicked again while
                    // op is pending.
                    this.xbtnSend.Enabled = false;
                }
                //需要认证确认。
                else
                {
                    InviteDescription idc = new InviteDescription(_framework);
                    // Shown modally over this form; only an OK result goes on to send, any other
                    // result sends nothing and leaves the dialog open.
                    DialogResult result = ControlHelper.ShowDialogCenterOnParent(idc, this);
                    if (result == DialogResult.OK)
                    {
                        //显示发送邀请被受约操作请求的提示信息窗体，提示用户：您的邀请已向 管理员发出!
                        ZenmevioMessageBox mb = new ZenmevioMessageBox(this, "您的邀请需要管理员批准，邀请申请已向管理员发出", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        mb.Text = "邀请好友加入群";
                        ControlHelper.ShowDialogCenterOnParent(mb, this);
                        // The notice is shown before the request is sent, and the description
                        // typed into idc travels with the invite.
                        CurrentUser.PersonalGroupManager.AsyncInviteFriends(this._inviteControl.SelectedContacts, _inviteGroup, idc.InviteDes, op);
                        this.xbtnSend.Enabled = false;
                        idc.Dispose();
                        idc = null;
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                // Any exception is logged and a record holding the server time and a fixed text is
                // passed to SoldetiaManager.
                string record = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>", User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), "", "sipc", "邀请好友加入群发生错误");
                this.CurrentUser.SoldetiaManager.Record(record);
            }
        }

        private void xbtnCancel_Click(object sender, EventArgs e)
        {
            // Closing runs OnClosed, which removes the event subscriptions.
            this.Close();
        }

        private void op_Successed(object sender, EventArgs e)
        {
            try
            {
                // The message names the group and its URI id before the form closes.
                this._framework.UnifiedMessageBox.ShowInfo(this, string.Format("邀请加入群{0}（{1}）已经发送成功！", this._inviteGroup.GroupInfo.Name.Value, this._inviteGroup.Uri.Id));
                this.Close();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void op_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            try
            {
                // A failed invite shows its summary and closes the dialog rather than letting the
                // user retry from it.
                this._framework.UnifiedMessageBox.ShowError(this, e.Summary);
                this.Close();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        void CurrentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            try
            {
                // Any status other than Online closes the dialog, since invites are only sent
                // while online.
                if (e.NewStatus != UserAccountStatus.Online)
                {
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// 窗体关闭时，取消对“状态发生改变”事件的监控
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosed(EventArgs e)
        {
            try
            {
                // Removing with a new delegate instance works because delegates compare equal by
                // target and method.
                this.CurrentUser.StatusChanged -= new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
                _inviteControl.SelectedContactsChanged -= new EventHandler(_inviteControl_SelectedContactsChanged);
            }
            catch (Exception er)
            {
                ClientLogger.WriteException(er);
            }
            // Runs even when unsubscribing throws, because the exception is caught and logged
            // above.
            base.OnClosed(e);
        }



        private void PersonalGroupManager_GroupDeleted(object sender, PersonalGroupEventArgs e)
        {
            try
            {
                // Disables the link label, the contact picker and Send, leaving only Cancel usable
                // to close the dialog.
                lblInfo.Enabled = false;
                _inviteControl.Enabled = false;
                xbtnSend.Enabled = false;
            }
            catch (Exception ex)
            {
                Zenmevio.Client.Utils.ClientLogger.WriteException(ex);
            }
        }
        /// <summary>
        /// 当前登录用户
        /// </summary>
        private User CurrentUser
        {
            // Looked up through the framework on every access, so it reflects whichever user is
            // current at call time.
            get { return this._framework.AccountManager.CurrentUser; }
        }

    }
}
