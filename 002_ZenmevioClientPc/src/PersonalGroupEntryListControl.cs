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
    /// members (fetched the first time); double-clicking a group opens its chat.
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
            this.Controls.Add(_tree);

            WelreTia.PersonalGroupManager manager = CurrentUser.PersonalGroupManager;
            manager.GroupAdded += new EventHandler<PersonalGroupEventArgs>(Manager_GroupAdded);
            manager.GroupRemoved += new EventHandler<PersonalGroupEventArgs>(Manager_GroupRemoved);
            manager.GroupDeleted += new EventHandler<PersonalGroupEventArgs>(Manager_GroupRemoved);
            manager.MeBeDeleted += new EventHandler<PersonalGroupEventArgs>(Manager_GroupRemoved);
            manager.GroupInfoChanged += new EventHandler<PersonalGroupEventArgs>(Manager_GroupInfoChanged);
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
                _tree.add_group_sorted(group, false);
            }
            _tree.Invalidate();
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
            // A group the list already shows (a sign-in again) is replaced, not doubled.
            InUiThread(delegate
            {
                _tree.remove_group(e.PersonalGroup, false);
                _tree.add_group_sorted(e.PersonalGroup, true);
            });
        }

        private void Manager_GroupRemoved(object sender, PersonalGroupEventArgs e)
        {
            InUiThread(delegate { _tree.remove_group(e.PersonalGroup, true); });
        }

        private void Manager_GroupInfoChanged(object sender, PersonalGroupEventArgs e)
        {
            InUiThread(delegate { _tree.update_group(e.PersonalGroup, true, true); });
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
            if (group.Members.Count > 0)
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
            foreach (PersonalGroupMember member in group.Members)
            {
                _tree.add_member_sorted(group, member, false);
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
            }
            base.Dispose(disposing);
        }
    }
}
