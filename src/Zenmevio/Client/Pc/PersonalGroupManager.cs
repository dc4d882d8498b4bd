/*
 * Serves as the main window's single entry point for personal groups: it builds the Groups tab and
 * its toolbar on demand, keeps one chat window per group, and opens modal dialogs owned by the
 * caller's window or, when none is given, by the main window. Destructive commands (delete, exit,
 * transfer super manager, remove member) ask for confirmation first and then only start an async
 * request on the current user's group manager, so results arrive elsewhere. The current user is
 * read through the framework on each call. Server invitations and join requests are subscribed to
 * once, after the main window has loaded.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Utils;
using Zenmevio.Common;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// The personal-group side of the main window: the Groups tab and its toolbar, the group chat
    /// windows, the group dialogs (create, search, settings, invite, apply) and the member and
    /// group commands, which go to the signed-in user's group manager. Invitations and join
    /// requests that the server sends open their answer forms.
    /// </summary>
    public class PersonalGroupManager : IPersonalGroupManager
    {
        /// <summary>
        /// Every service used here is reached through this framework at call time: the main window,
        /// the account, conversation, contact and message history managers, and the message box.
        /// </summary>
        private readonly IFrameworkWindow _framework;
        /// <summary>
        /// Keyed by the group's raw URI. An entry is removed when its window closes, and a disposed
        /// window found here is replaced on the next start.
        /// </summary>
        private readonly Dictionary<string, PGConversationWindow> _groupWindows = new Dictionary<string, PGConversationWindow>();
        /// <summary>
        /// Created on first read and created again if the previous instance was disposed.
        /// </summary>
        private PersonalGroupEntryListControl _entryListControl;
        private BGroupListControlToolbar _toolbarControl;
        /// <summary>
        /// Guards against a second MainWindowLoaded adding the handlers twice, which would open two
        /// forms for each invitation or request.
        /// </summary>
        private bool _userEventsHooked;

        public PersonalGroupManager(IFrameworkWindow framework)
        {
            _framework = framework;
            // The account manager is made after this one, so the user's group events are hooked
            // once the main window has loaded.
            _framework.MainWindowLoaded += new EventHandler(Framework_MainWindowLoaded);
        }

        private User CurrentUser
        {
            get { return _framework.AccountManager.CurrentUser; }
        }

        /// <summary>
        /// A null owner falls back to the main window, so every dialog and window here has a parent
        /// to center on.
        /// </summary>
        private IWin32Window Owner(IWin32Window owner)
        {
            return owner ?? _framework.MainWindow;
        }

        private void Framework_MainWindowLoaded(object sender, EventArgs e)
        {
            if (_userEventsHooked)
            {
                return;
            }
            // The flag is set before subscribing; any later MainWindowLoaded returns at the check
            // above.
            _userEventsHooked = true;
            CurrentUser.PersonalGroupManager.InviteJoinGroup += new EventHandler<InviteJoinGroupEventArgs>(Manager_InviteJoinGroup);
            CurrentUser.PersonalGroupManager.ApplyJoinGroup += new EventHandler<ApplyJoinGroupEventArgs>(Manager_ApplyJoinGroup);
        }

        private void Manager_InviteJoinGroup(object sender, InviteJoinGroupEventArgs e)
        {
            // Both server events open a non-modal form centered on the main window; nothing waits
            // for the user's answer here.
            UiErrorHelper.HandEventSafely(_framework, delegate {
                BeInvitedForm form = new BeInvitedForm(_framework, e.Group, e.Inviter);
                ControlHelper.ShowFormCenterOnParent(form, _framework.MainWindow);
            });
        }

        private void Manager_ApplyJoinGroup(object sender, ApplyJoinGroupEventArgs e)
        {
            UiErrorHelper.HandEventSafely(_framework, delegate {
                // ApplyJoinGroupForm takes a Contact, so the applicant URI from the event goes
                // through the contact list's FindOrCreateContact first.
                Contact applicant = CurrentUser.ContactList.FindOrCreateContact(e.MemberUri, new AsyncBizOperation());
                ApplyJoinGroupForm form = new ApplyJoinGroupForm(_framework, applicant, e.Name, e.Group, e.Description);
                ControlHelper.ShowFormCenterOnParent(form, _framework.MainWindow);
            });
        }

        public Control PersonalGroupEntryListControl
        {
            get
            {
                // The same instance is returned on every read until it is disposed; the fill
                // docking is set only when it is created.
                if (_entryListControl == null || _entryListControl.IsDisposed)
                {
                    _entryListControl = new PersonalGroupEntryListControl(_framework);
                    _entryListControl.Dock = DockStyle.Fill;
                }
                return _entryListControl;
            }
        }

        public Control ToolbarControl
        {
            get
            {
                if (_toolbarControl == null || _toolbarControl.IsDisposed)
                {
                    _toolbarControl = new BGroupListControlToolbar();
                    _toolbarControl.Dock = DockStyle.Top;
                    // Click handlers are attached only when the toolbar is created, so repeated
                    // reads of this property do not stack handlers. Both dialogs are owned by the
                    // main window.
                    _toolbarControl.CreateGroupButton.Click += delegate { CreatePersonalGroup(_framework.MainWindow); };
                    _toolbarControl.SearchGroupButton.Click += delegate { SearchGroup(_framework.MainWindow); };
                }
                return _toolbarControl;
            }
        }

        /// <summary>
        /// One chat window per group: a second start brings the open one forward. A group SMS
        /// start switches the window to SMS.
        /// </summary>
        public void StartGroupConversation(IWin32Window owner, PersonalGroup group, ConversationOperation operation)
        {
            // A null group, or one whose user state is IsRejctOrWaitingApprove, returns before any
            // request is made or window is shown.
            if (group == null || group.UserInfo.IsRejctOrWaitingApprove)
            {
                return;
            }
            // The async start is requested on every call, even when a window for the group already
            // exists.
            CurrentUser.PersonalGroupManager.AsyncStartGroupConversation(group);
            PGConversationWindow window;
            if (!_groupWindows.TryGetValue(group.Uri.Raw, out window) || window.IsDisposed)
            {
                window = new PGConversationWindow(_framework, group);
                // The key is copied into a local, so the close handler removes the same entry this
                // call adds.
                string key = group.Uri.Raw;
                // On close the entry is dropped and the conversation's OwnerFormCreated is reset,
                // so the next start builds a fresh window.
                window.FormClosed += delegate
                {
                    _groupWindows.Remove(key);
                    if (group.GroupConversation != null)
                    {
                        group.GroupConversation.OwnerFormCreated = false;
                    }
                };
                _groupWindows[key] = window;
            }
            // AttachDialog runs for both new and reused windows.
            window.AttachDialog();
            if (operation == ConversationOperation.SmsChat)
            {
                // SendSms is only ever set to true here; a later plain chat start does not clear
                // it.
                window.SendSms = true;
            }
            ControlHelper.ShowFormCenterOnParent(window, Owner(owner));
        }

        public void StartMemeberConversation(IWin32Window owner, PersonalGroupMember member, ConversationOperation operation)
        {
            // Member chats go to the general conversation manager by the member's raw URI and are
            // not tracked in the dictionary.
            _framework.ConversationManager.StartConversation(Owner(owner), operation, member.Uri.Raw);
        }

        public void CloseAllGroupConversationWindow()
        {
            // The values are copied first because Close raises FormClosed, which removes entries
            // from the dictionary; changing it while enumerating it directly would throw.
            foreach (PGConversationWindow window in new List<PGConversationWindow>(_groupWindows.Values))
            {
                if (!window.IsDisposed)
                {
                    window.Close();
                }
            }
            // Clear also drops entries whose windows were already disposed and so were not closed
            // above.
            _groupWindows.Clear();
        }

        public void CreatePersonalGroup(IWin32Window owner)
        {
            // Each modal dialog is disposed by the using block as soon as ShowDialogCenterOnParent
            // returns.
            using (CreatePersonalGroup form = new CreatePersonalGroup(_framework))
            {
                form.ShowDialogCenterOnParent(Owner(owner));
            }
        }

        public void SearchGroup(IWin32Window owner)
        {
            using (SearchPersonalGroupForm form = new SearchPersonalGroupForm(_framework))
            {
                form.ShowDialogCenterOnParent(Owner(owner));
            }
        }

        public void ShowGroupSetting(IWin32Window owner, PersonalGroup group, GroupOption option)
        {
            using (GroupOptionFrom form = new GroupOptionFrom(_framework, group, option))
            {
                form.ShowDialogCenterOnParent(Owner(owner));
            }
        }

        public void ShowGroupMessageHistory(PersonalGroup group)
        {
            // The history keys a group by its URI.
            _framework.MessageHistoryManager.ShowMessageHistory(_framework.MainWindow, group.Uri.Raw, true);
        }

        public void DeleteGroup(PersonalGroup group)
        {
            // Delete and exit always confirm on the main window. Answering anything but Yes sends
            // nothing.
            if (Confirm(_framework.MainWindow, string.Format("解散后群将不再存在，确定要解散群“{0}”吗？", group.GroupInfo.Name.Value)))
            {
                CurrentUser.PersonalGroupManager.AsyncDeletePersonalGroup(group, new AsyncBizOperation());
            }
        }

        public void ExitGroup(PersonalGroup member)
        {
            if (Confirm(_framework.MainWindow, string.Format("确定要退出群“{0}”吗？", member.GroupInfo.Name.Value)))
            {
                CurrentUser.PersonalGroupManager.AsyncExitGroup(member, new AsyncBizOperation());
            }
        }

        public void AddGroupMemberToFriend(IWin32Window owner, PersonalGroupMember member)
        {
            // The add-buddy window receives the member's Sid rather than the raw URI, with the
            // other lookups passed as null.
            _framework.ContactManager.ShowAddBuddyWindow(Owner(owner), null, member.Uri.Sid, null, null, ContactType.All);
        }

        public void ShowMemberInfo(IWin32Window owner, PersonalGroupMember member)
        {
            _framework.ContactManager.ShowContactDetail(Owner(owner), member.Uri.Raw);
        }

        public void ShowMemberMessageHistory(IWin32Window owner, PersonalGroupMember member)
        {
            // Member history is keyed by InternalId, unlike group history, which uses the raw URI.
            _framework.MessageHistoryManager.ShowMessageHistory(Owner(owner), member.InternalId, true);
        }

        public void SetGroupManager(IWin32Window owner, PersonalGroupMember member)
        {
            // Setting or cancelling a manager asks nothing; only the super-manager transfer below
            // confirms first.
            ChangeIdentity(member, UserIdentity.Manager);
        }

        public void CancelGroupManager(IWin32Window owner, PersonalGroupMember member)
        {
            ChangeIdentity(member, UserIdentity.Member);
        }

        public void SetGroupSuperManager(IWin32Window owner, PersonalGroupMember member)
        {
            if (Confirm(Owner(owner), string.Format("确定要把超级管理员身份转让给“{0}”吗？", member.DisplayName)))
            {
                ChangeIdentity(member, UserIdentity.SuperManager);
            }
        }

        /// <summary>
        /// The new role is proposed on the member and sent; a refusal drops the proposal again.
        /// </summary>
        private void ChangeIdentity(PersonalGroupMember member, UserIdentity identity)
        {
            member.GroupMemeberInfo.GroupUserIdentity.ProposedValue = identity;
            CurrentUser.PersonalGroupManager.AsyncSetMemberPermission(member, new AsyncBizOperation());
        }

        public void DeleteGroupMember(IWin32Window owner, PersonalGroupMember member)
        {
            if (Confirm(Owner(owner), string.Format("确定要把“{0}”移出本群吗？", member.DisplayName)))
            {
                CurrentUser.PersonalGroupManager.AsyncDeleteGroupMember(member, new AsyncBizOperation());
            }
        }

        public void VisitGroupWebSite(PersonalGroup group)
        {
            OpenGroupPage(CurrentUser.Configuration.SystemSetting.ServerUriSetting.GroupWebsite, group);
        }

        public void VisitGroupFeike(PersonalGroup group)
        {
            OpenGroupPage(CurrentUser.Configuration.SystemSetting.ServerUriSetting.FeikeUserHomeUrl, group);
        }

        /// <summary>
        /// A page address with a "{0}" gets the group's number there; the page opens signed in.
        /// </summary>
        private void OpenGroupPage(string url, PersonalGroup group)
        {
            // An empty or missing address setting opens nothing.
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            // For example, "page?id={0}" with Sid "123" becomes "page?id=123"; an address without
            // the placeholder is opened unchanged.
            if (url.Contains("{0}"))
            {
                url = string.Format(url, group.Uri.Sid);
            }
            ShellHelper.StartUrl(url, CurrentUser.Credentials);
        }

        public void ShowInviteForm(IWin32Window owner, List<Contact> inviteContacts, PersonalGroup group)
        {
            using (GroupInviteForm form = new GroupInviteForm(_framework, inviteContacts, group))
            {
                form.ShowDialogCenterOnParent(Owner(owner));
            }
        }

        public void ShowApplyGroupForm(IWin32Window owner, PersonalGroup group)
        {
            using (ApplyForJoinForm form = new ApplyForJoinForm(_framework, group, ApplyForJoinForm.FormKind.ApplyGroup))
            {
                form.ShowDialogCenterOnParent(Owner(owner));
            }
        }

        private bool Confirm(IWin32Window owner, string text)
        {
            // Only Yes counts as consent; No or closing the box returns false.
            return _framework.UnifiedMessageBox.ShowConfirmation(owner, text) == DialogResult.Yes;
        }
    }
}
