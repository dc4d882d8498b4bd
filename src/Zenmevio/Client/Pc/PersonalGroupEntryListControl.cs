using System;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// The Groups tab of the main window: the user's personal groups in a group tree, kept in
    /// step with the groups the server adds, removes or changes. Expanding a group lists its
    /// members (fetched the first time); double-clicking a group opens its chat. A right-click
    /// opens the group's or the member's menu, with what this user's role in the group allows.
    /// </summary>
    public class PersonalGroupEntryListControl : UserControl
    {
        private readonly IFrameworkWindow _framework;
        private readonly grouptree_widget _tree;

        public PersonalGroupEntryListControl(IFrameworkWindow framework)
        {
            _framework = framework;
            _tree = new grouptree_widget();
            _tree.Iframework_wnd = framework;
            _tree.Dock = DockStyle.Fill;
            _tree.on_group_doubleclick += new grouptree_widget.group_doubleclick_handler(Tree_on_group_doubleclick);
            _tree.on_group_expand_changed += new grouptree_widget.group_expand_changed_handler(Tree_on_group_expand_changed);
            _tree.on_group_click_socrerank += new grouptree_widget.group_click_socrerank_handler(Tree_on_group_click_socrerank);
            _tree.MouseUp += new MouseEventHandler(Tree_MouseUp);
            this.Controls.Add(_tree);

            WelreTia.PersonalGroupManager manager = CurrentUser.PersonalGroupManager;
            manager.GroupAdded += new EventHandler<PersonalGroupEventArgs>(Manager_GroupAdded);
            manager.GroupRemoved += new EventHandler<PersonalGroupEventArgs>(Manager_GroupRemoved);
            manager.GroupDeleted += new EventHandler<PersonalGroupEventArgs>(Manager_GroupRemoved);
            manager.MeBeDeleted += new EventHandler<PersonalGroupEventArgs>(Manager_GroupRemoved);
            manager.GroupInfoChanged += new EventHandler<PersonalGroupEventArgs>(Manager_GroupInfoChanged);
            manager.MemberJoined += new EventHandler<PersonalGroupMemberEventArgs>(Manager_MemberChanged);
            manager.MemberExited += new EventHandler<PersonalGroupMemberEventArgs>(Manager_MemberChanged);
            manager.MemberDeleted += new EventHandler<GroupMemberDeletedEventArgs>(Manager_MemberDeleted);
            manager.MembersInfoChanged += new EventHandler<GroupMembersInfoChangedEventArgs>(Manager_MembersInfoChanged);
            // each sign-in loads the groups anew as new objects, without GroupAdded
            CurrentUser.PersonalGroups.GroupLoadStatusChanged += new EventHandler(Groups_GroupLoadStatusChanged);
            ReloadGroups();
        }

        private User CurrentUser
        {
            get { return _framework.AccountManager.CurrentUser; }
        }

        /// <summary>
        /// Refills the tree from the user's group list, sorted.
        /// </summary>
        public void ReloadGroups()
        {
            _tree.clear(false);
            foreach (PersonalGroup group in CurrentUser.PersonalGroups)
            {
                AddGroup(group, false);
            }
            _tree.Invalidate();
        }

        /// <summary>
        /// A group's row, whose members are listed again each time the group's member list is
        /// loaded (at sign-in, or on expanding a list never loaded): the list then holds new
        /// members, with the names the server gives now.
        /// </summary>
        private void AddGroup(PersonalGroup group, bool fRepaint)
        {
            group.MemberLoadStatusChanged -= new EventHandler<GroupLoadStatusChangedEventArgs>(Group_MemberLoadStatusChanged);
            group.MemberLoadStatusChanged += new EventHandler<GroupLoadStatusChangedEventArgs>(Group_MemberLoadStatusChanged);
            _tree.add_group_sorted(group, fRepaint);
        }

        private void Group_MemberLoadStatusChanged(object sender, GroupLoadStatusChangedEventArgs e)
        {
            if (e.NewStatus != PersonalGroupLoadStatus.Loading)
            {
                InUiThread(delegate { FillMembers((PersonalGroup)sender); });
            }
        }

        private void Groups_GroupLoadStatusChanged(object sender, EventArgs e)
        {
            InUiThread(ReloadGroups);
        }

        private void InUiThread(MethodInvoker action)
        {
            if (this.IsDisposed)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                this.BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        private void Manager_GroupAdded(object sender, PersonalGroupEventArgs e)
        {
            // A group the list already shows is replaced, not doubled.
            InUiThread(delegate
            {
                _tree.remove_group(e.PersonalGroup, false);
                AddGroup(e.PersonalGroup, true);
            });
        }

        private void Manager_GroupRemoved(object sender, PersonalGroupEventArgs e)
        {
            InUiThread(delegate { _tree.remove_group(e.PersonalGroup, true); });
        }

        private void Manager_GroupInfoChanged(object sender, PersonalGroupEventArgs e)
        {
            InUiThread(delegate { _tree.update_group(e.PersonalGroup, false, true); });
        }

        private void Manager_MemberChanged(object sender, PersonalGroupMemberEventArgs e)
        {
            RefillMembers(e.Member);
        }

        private void Manager_MemberDeleted(object sender, GroupMemberDeletedEventArgs e)
        {
            RefillMembers(e.DeletedMember);
        }

        private void Manager_MembersInfoChanged(object sender, GroupMembersInfoChangedEventArgs e)
        {
            if (e.Members.Count > 0)
            {
                RefillMembers(e.Members[0]);
            }
        }

        /// <summary>
        /// The member's group is listed again, as it now stands, where the tree shows the group.
        /// </summary>
        private void RefillMembers(PersonalGroupMember member)
        {
            if (member == null || member.OwnerGroup == null)
            {
                return;
            }
            PersonalGroup group = CurrentUser.PersonalGroups[member.OwnerGroup.Uri.Raw];
            if (group != null)
            {
                InUiThread(delegate { FillMembers(group); });
            }
        }

        /// <summary>
        /// A click on a group's rank opens the page of the group heat rules, as the heat bars of
        /// the group's chat, card and settings do.
        /// </summary>
        private void Tree_on_group_click_socrerank(object sender, grouptree_group group)
        {
            string url = CurrentUser.Configuration.SystemSetting.SysClientSetting.NN_GroupScoreRuleUrl;
            if (!string.IsNullOrEmpty(url))
            {
                ShellHelper.StartUrl(url, null);
            }
        }

        private void Tree_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            std.tree<tree_widget.item_type>.iterator it = _tree.item_at(e.Location);
            if (it.is_end)
            {
                return;
            }
            ContextMenuStrip menu = new ContextMenuStrip();
            if (it.data is grouptree_group)
            {
                BuildGroupMenu(menu, ((grouptree_group)it.data).group);
            }
            else if (it.data is grouptree_member)
            {
                BuildMemberMenu(menu, ((grouptree_member)it.data).member);
            }
            if (menu.Items.Count > 0)
            {
                menu.Show(_tree, e.Location);
            }
        }

        private static void AddItem(ContextMenuStrip menu, string text, EventHandler click)
        {
            menu.Items.Add(new ToolStripMenuItem(text, null, click));
        }

        /// <summary>
        /// A group waiting for approval offers only to withdraw the application; otherwise the
        /// chat, the settings, the history, and leaving it (its owner deletes it instead).
        /// </summary>
        private void BuildGroupMenu(ContextMenuStrip menu, PersonalGroup group)
        {
            IPersonalGroupManager ui = _framework.PersonalGroupManager;
            UserIdentity identity = group.UserInfo.GroupUserIdentity.Value;
            if (identity == UserIdentity.WaitingApprove)
            {
                AddItem(menu, "撤销申请", delegate { CurrentUser.PersonalGroupManager.AsyncUndoApply(group, new AsyncBizOperation()); });
                return;
            }
            AddItem(menu, "群聊", delegate { ui.StartGroupConversation(this.FindForm(), group, ConversationOperation.ImChat); });
            AddItem(menu, "群设置", delegate { ui.ShowGroupSetting(this.FindForm(), group, GroupOption.Normal); });
            AddItem(menu, "群聊天记录", delegate { ui.ShowGroupMessageHistory(group); });
            menu.Items.Add(new ToolStripSeparator());
            if (identity == UserIdentity.SuperManager)
            {
                AddItem(menu, "解散群", delegate { ui.DeleteGroup(group); });
            }
            else
            {
                AddItem(menu, "退出群", delegate { ui.ExitGroup(group); });
            }
        }

        /// <summary>
        /// Another member: chat, profile, add as a buddy, block or unblock; the owner sets or
        /// cancels managers, and the owner or a manager removes those below them.
        /// </summary>
        private void BuildMemberMenu(ContextMenuStrip menu, PersonalGroupMember member)
        {
            IPersonalGroupManager ui = _framework.PersonalGroupManager;
            if (CurrentUser.Uri != null && member.Uri.Raw == CurrentUser.Uri.Raw)
            {
                return;
            }
            UserIdentity mine = member.OwnerGroup.UserInfo.GroupUserIdentity.Value;
            UserIdentity theirs = member.GroupMemeberInfo.GroupUserIdentity.Value;
            AddItem(menu, "发送消息", delegate { ui.StartMemeberConversation(this.FindForm(), member, ConversationOperation.ImChat); });
            AddItem(menu, "查看资料", delegate { ui.ShowMemberInfo(this.FindForm(), member); });
            AddItem(menu, "加为好友", delegate { ui.AddGroupMemberToFriend(this.FindForm(), member); });
            AddItem(menu, member.GroupMemeberInfo.IsBlocked.Value ? "取消屏蔽" : "屏蔽此人", delegate { CurrentUser.PersonalGroupManager.AsyncBlockMember(member); });
            if (mine == UserIdentity.SuperManager && theirs == UserIdentity.Member)
            {
                AddItem(menu, "设为管理员", delegate { ui.SetGroupManager(this.FindForm(), member); });
            }
            else if (mine == UserIdentity.SuperManager && theirs == UserIdentity.Manager)
            {
                AddItem(menu, "取消管理员", delegate { ui.CancelGroupManager(this.FindForm(), member); });
            }
            if ((mine == UserIdentity.SuperManager || mine == UserIdentity.Manager) && theirs > mine)
            {
                AddItem(menu, "移出本群", delegate { ui.DeleteGroupMember(this.FindForm(), member); });
            }
        }

        private void Tree_on_group_doubleclick(object sender, grouptree_group groupNode)
        {
            _framework.PersonalGroupManager.StartGroupConversation(this.FindForm(), groupNode.group, ConversationOperation.ImChat);
        }

        private void Tree_on_group_expand_changed(object sender, grouptree_group groupNode, bool fExpanded)
        {
            if (!fExpanded)
            {
                return;
            }
            PersonalGroup group = groupNode.group;
            // A list never loaded may hold only the members who joined since (a new group, or one
            // just joined), so it is fetched whole.
            if (group.Members.Count > 0 && group.MemberLoadStatus != PersonalGroupLoadStatus.None)
            {
                FillMembers(group);
                return;
            }
            _tree.add_waiting_item(group, "正在获取群成员...", true);
            AsyncBizOperation op = new AsyncBizOperation();
            op.Successed += delegate { InUiThread(delegate { FillMembers(group); }); };
            op.ZenmevioError += delegate { InUiThread(delegate { _tree.remove_waiting_item(group, true); }); };
            CurrentUser.PersonalGroupManager.AsyncGetGroupMemberList(group, op);
        }

        private void FillMembers(PersonalGroup group)
        {
            _tree.remove_waiting_item(group, false);
            _tree.clear_members(group, false);
            lock (group.Members.SyncObject)
            {
                foreach (PersonalGroupMember member in group.Members)
                {
                    _tree.add_member_sorted(group, member, false);
                }
            }
            _tree.relayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                WelreTia.PersonalGroupManager manager = CurrentUser.PersonalGroupManager;
                manager.GroupAdded -= new EventHandler<PersonalGroupEventArgs>(Manager_GroupAdded);
                manager.GroupRemoved -= new EventHandler<PersonalGroupEventArgs>(Manager_GroupRemoved);
                manager.GroupDeleted -= new EventHandler<PersonalGroupEventArgs>(Manager_GroupRemoved);
                manager.MeBeDeleted -= new EventHandler<PersonalGroupEventArgs>(Manager_GroupRemoved);
                manager.GroupInfoChanged -= new EventHandler<PersonalGroupEventArgs>(Manager_GroupInfoChanged);
                manager.MemberJoined -= new EventHandler<PersonalGroupMemberEventArgs>(Manager_MemberChanged);
                manager.MemberExited -= new EventHandler<PersonalGroupMemberEventArgs>(Manager_MemberChanged);
                manager.MemberDeleted -= new EventHandler<GroupMemberDeletedEventArgs>(Manager_MemberDeleted);
                manager.MembersInfoChanged -= new EventHandler<GroupMembersInfoChangedEventArgs>(Manager_MembersInfoChanged);
                CurrentUser.PersonalGroups.GroupLoadStatusChanged -= new EventHandler(Groups_GroupLoadStatusChanged);
            }
            base.Dispose(disposing);
        }
    }
}
