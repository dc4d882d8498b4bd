/*
 * Hosts the signed-in user's buddy tree and keeps it in step with the user's contact list. The
 * constructor wires the toolbar, the menus and the user's status and contact-list events, and Load
 * wires the tree's own events. On Online or Busy the saved grouping mode, display mode and tip
 * setting are applied, and refreshContactList fills the tree. Later contact events either change
 * nodes at once or, for presence and name changes, are queued and applied on a global timer tick.
 * The tree groups by the user's own groups or by presence, terminal or frequency groups, which are
 * built lazily and dropped on each mode change; the toolbar search box switches the tree to a flat
 * list of matches, and an empty-list panel stands in when there are no contacts.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using WelreTia;
using Core = WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Resource;
using Zenmevio.Common;

using System.Collections.Generic;

using Zenmevio.Client.Pc.WndlessControls;

namespace Zenmevio.Client.Pc.UIContactList
{
	/// <summary>
	/// ContactListControl 的摘要说明。
	/// </summary>
    public class ContactListControl : UserControl
    {
        /// <summary>
        /// Used twice: as the interval passed to GlobalTimer.Register for both change queues, and
        /// as the horizontal offset of lblId from the tree's left edge.
        /// </summary>
        private const int TIMESPAN = 10;
        /// <summary>
        /// Last tip setting applied by changeTreeShowDetailTip, which compares against it to skip
        /// repeated calls unless forced.
        /// </summary>
        private bool m_fTreeShowDetailTip = true;
        /// <summary>
        /// Display drop-down shown from the toolbar; holds the four grouping radio items, a
        /// disabled separator and the mouse-over tip toggle.
        /// </summary>
        private BizControls.menu_widget mw_DisplayMenu;
        private BizControls.menu_radioitem mr_d_Group;
        private BizControls.menu_radioitem mr_d_Terminal;
        private BizControls.menu_radioitem mr_d_Presence;
        private BizControls.menu_radioitem mr_d_Frequency;
        /// <summary>
        /// A plain menu item rather than a radio item, because it toggles on its own and shows its
        /// state through Checked.
        /// </summary>
        private ToolStripMenuItem mr_d_DetailMouseOver;

        /// <summary>
        /// Ids of collapsed groups as strings; on_group_expand_changed joins them with ';' into
        /// TreeExpandStatus, and loadGroupCollapse reads that string back.
        /// </summary>
        private ArrayList _collapsedGroups = new ArrayList();

        private IFrameworkWindow _iFrameworkWnd;
        private ContactTreeGroupByType _currentTreeGroupByType;
        private ContactNotifyWindowManager _contactNotifyWindowManager;

        /// <summary>
        /// Each of these three collections is built on first use by its property and set back to
        /// null by changeTreeGroupByType, so every mode change rebuilds them for the current user.
        /// </summary>
        private SystemFixedContactGroupCollection _groupsByPresence;
        private SystemFixedContactGroupCollection _gorupsByTerminal;
        private SystemFixedContactGroupCollection _gorupsByFrequency;

        /// <summary>
        /// Win32 key-state query. m_buddytree_widget_MouseUp uses it to tell whether a
        /// multi-selection is still being extended with a modifier key.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetKeyState",
         ExactSpelling = false, CharSet = CharSet.Auto, PreserveSig = true,
         CallingConvention = CallingConvention.StdCall, SetLastError = false)
        ]
        public static extern short GetKeyState(int nVirtKey);

        # region 右键菜单
        /// <summary>
        /// 右键菜单
        /// </summary>
        public BizControls.menu_widget DisplayMenu { get { return mw_DisplayMenu; } }

        /// <summary>
        /// Needs _toolbar, components and m_buddytree_widget, so the constructor calls it after
        /// InitializeComponent and InitToolbar.
        /// </summary>
        private void InitializeContextMenuComponent()
        {
            // 按照分组显示（单选）
            this.mr_d_Group = new BizControls.menu_radioitem();
            // Group starts as the checked choice; changeTreeGroupByType later sets all four
            // Radioed flags from the active mode.
            this.mr_d_Group.Radioed = true;
            this.mr_d_Group.Name = "tsmiGroup";
            this.mr_d_Group.Size = new System.Drawing.Size(206, 22);
            this.mr_d_Group.Text = "按分组";
            this.mr_d_Group.Click += new System.EventHandler(this.mr_d_Group_Click);
            // 按照终端排序（单选）
            this.mr_d_Terminal = new BizControls.menu_radioitem();
            this.mr_d_Terminal.Name = "tsmiTer";
            this.mr_d_Terminal.Size = new System.Drawing.Size(206, 22);
            this.mr_d_Terminal.Text = "按终端分类";
            this.mr_d_Terminal.Click += new System.EventHandler(this.mr_d_Ter_Click);
            // 按照在线状态排序（单选）
            this.mr_d_Presence = new BizControls.menu_radioitem();
            this.mr_d_Presence.Name = "tsmiPresence";
            this.mr_d_Presence.Size = new System.Drawing.Size(206, 22);
            this.mr_d_Presence.Text = "按在线状态";
            this.mr_d_Presence.Click += new System.EventHandler(this.mr_d_Presence_Click);
            // 按照联系频次分组（单选）
            this.mr_d_Frequency = new BizControls.menu_radioitem();
            this.mr_d_Frequency.Name = "tsmiFrequency";
            this.mr_d_Frequency.Size = new System.Drawing.Size(206, 22);
            this.mr_d_Frequency.Text = "按联系频率";
            this.mr_d_Frequency.Click += new System.EventHandler(this.mr_d_Frequency_Click);
            // 加载悬浮提示 允许
            this.mr_d_DetailMouseOver = new System.Windows.Forms.ToolStripMenuItem();
            this.mr_d_DetailMouseOver.Name = "tsmiDetailMouseOver";
            this.mr_d_DetailMouseOver.Size = new System.Drawing.Size(206, 22);
            this.mr_d_DetailMouseOver.Text = "鼠标悬停时显示更多信息";
            this.mr_d_DetailMouseOver.Click += new System.EventHandler(this.mr_d_DetailMouseOver_Click);
            // 
            // mw_DisplayMenu
            // 
            this.mw_DisplayMenu = new BizControls.menu_widget(components);
            // Disabled so the divider between the grouping choices and the tip toggle can't be
            // clicked.
            ToolStripSeparator t_Separator = new System.Windows.Forms.ToolStripSeparator();
            t_Separator.Enabled = false;
            this.mw_DisplayMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mr_d_Group, this.mr_d_Terminal, this.mr_d_Presence, this.mr_d_Frequency, t_Separator, this.mr_d_DetailMouseOver });
            // The toolbar owns the button that opens this menu; the control only supplies the
            // items.
            _toolbar.DropDownMenu = this.mw_DisplayMenu;
            // 好友/组右键菜单
            this.m_buddytree_widget.ContextMenuStrip = new BizControls.menu_widget(components);
            // BuddyTreeMenu_Opening clears and rebuilds the items, and cancels the opening when
            // none were added.
            this.m_buddytree_widget.ContextMenuStrip.Opening += new CancelEventHandler(this.BuddyTreeMenu_Opening);
        }
        /// <summary>
        /// Filled for the row under the pointer: a buddy can be deleted or have its frequency
        /// cleared, a user group renamed or deleted; elsewhere the menu does not open.
        /// </summary>
        private void BuddyTreeMenu_Opening(object sender, CancelEventArgs e)
        {
            ContextMenuStrip menu = (ContextMenuStrip)sender;
            // Items from the last opening are dropped first, or the entries would pile up across
            // openings.
            menu.Items.Clear();
            IContactManager manager = _iFrameworkWnd.ContactManager;
            // The pointer is read in screen coordinates and converted to the tree's client
            // coordinates before hit-testing the row.
            std.tree<tree_widget.item_type>.iterator it = m_buddytree_widget.item_at(m_buddytree_widget.PointToClient(Cursor.Position));
            if (!it.is_end && it.data is tree_widget_buddy)
            {
                // The contact and, below, the group id are captured here, so each click acts on
                // the row the menu was opened for even if the tree changes meanwhile.
                Contact contact = ((tree_widget_buddy)it.data).contact;
                menu.Items.Add(StringTable.MI_CL_DelContact, null, delegate { manager.ShowContactDeleteWindow(contact.Uri); });
                menu.Items.Add("联系频率清零", null, delegate { manager.ClearContactFrequency(contact); });
            }
            else if (!it.is_end && it.data.context is ContactGroup)
            {
                int groupId = ((ContactGroup)it.data.context).Id;
                menu.Items.Add(StringTable.ContactGroup.TitleText_Rename, null, delegate { manager.ShowGroupEditWindow(groupId); });
                menu.Items.Add(StringTable.MI_CL_DelGroup, null, delegate { manager.ShowGroupDeleteWindow(groupId); });
            }
            // With no items, cancelling keeps an empty menu from appearing.
            e.Cancel = menu.Items.Count == 0;
        }
        /// <summary>
        /// Toggles from the tree's current show_detailtip, not from m_fTreeShowDetailTip, and
        /// passes forceUpdate false so an unchanged value is skipped.
        /// </summary>
        private void mr_d_DetailMouseOver_Click(object sender, EventArgs e)
        {
            try
            {
                this.changeTreeShowDetailTip(!m_buddytree_widget.show_detailtip, false);
            }
            catch (Exception exp)
            {
                ClientLogger.WriteException(exp);
            }
        }
        /// <summary>
        /// The four grouping handlers differ only in the mode they pass; any failure is logged
        /// instead of escaping the menu click.
        /// </summary>
        private void mr_d_Group_Click(object sender, EventArgs e)
        {
            try
            {
                changeTreeGroupByType(ContactTreeGroupByType.Group, false);
            }
            catch (Exception exp)
            {
                ClientLogger.WriteException(exp);
            }
        }

        private void mr_d_Ter_Click(object sender, EventArgs e)
        {
            try
            {
                changeTreeGroupByType(ContactTreeGroupByType.Terminal, false);
            }
            catch (Exception exp)
            {
                ClientLogger.WriteException(exp);
            }
        }
        private void mr_d_Presence_Click(object sender, EventArgs e)
        {
            try
            {
                changeTreeGroupByType(ContactTreeGroupByType.Presence, false);
            }
            catch (Exception exp)
            {
                ClientLogger.WriteException(exp);
            }
        }

        private void mr_d_Frequency_Click(object sender, EventArgs e)
        {
            try
            {
                changeTreeGroupByType(ContactTreeGroupByType.ContactFrequency, false);
            }
            catch (Exception exp)
            {
                ClientLogger.WriteException(exp);
            }
        }
        /// <summary>
        /// Applies a grouping mode: skips it when already active unless forced, drops the cached
        /// fixed groups, sets the tree's sort style, moves the radio check, stores the mode in the
        /// user's settings and rebuilds the tree. The Online and Busy branch of _user_StatusChanged
        /// forces it so a saved mode is applied even when it matches the field.
        /// </summary>
        private void changeTreeGroupByType(ContactTreeGroupByType type, bool forceUpdate)
        {
            if (_currentTreeGroupByType == type && !forceUpdate)
                return;

            _currentTreeGroupByType = type;

            // Clearing the caches makes the Groups* properties rebuild the fixed groups from the
            // current contacts on the next refresh.
            if (_gorupsByTerminal != null)
                _gorupsByTerminal = null;

            if (_groupsByPresence != null)
                _groupsByPresence = null;

            if (_gorupsByFrequency != null)
                _gorupsByFrequency = null;

            switch (type)
            {
                case ContactTreeGroupByType.Group:
                    m_buddytree_widget.sort_style = BizControls.buddytree_widget.SORTSTYLE.ALLGROUPS;
                    break;
                case ContactTreeGroupByType.Presence:
                    m_buddytree_widget.sort_style = BizControls.buddytree_widget.SORTSTYLE.BYPRESENCEGROUPS;
                    break;
                case ContactTreeGroupByType.Terminal:
                    m_buddytree_widget.sort_style = BizControls.buddytree_widget.SORTSTYLE.BYTERMINALGROUPS;
                    break;
                case ContactTreeGroupByType.ContactFrequency:
                    m_buddytree_widget.sort_style = BizControls.buddytree_widget.SORTSTYLE.BYFREQUENCYGROUP;
                    break;
                default:
                    // An unknown mode throws before the radio items or settings change, but after
                    // _currentTreeGroupByType was set.
                    throw new Exception("Unsupported sort style");
            }

            mr_d_Group.Radioed = (type == ContactTreeGroupByType.Group);
            mr_d_Terminal.Radioed = (type == ContactTreeGroupByType.Terminal);
            mr_d_Presence.Radioed = (type == ContactTreeGroupByType.Presence);
            mr_d_Frequency.Radioed = (type == ContactTreeGroupByType.ContactFrequency);

            // ProposedValue takes the enum's integer value; the Online branch of
            // _user_StatusChanged parses it back into a mode.
            CurrentUser.Configuration.UserSetting.MainWindowSetting.GroupByMode.ProposedValue = (int)type;

            // Rebuilds the tree under the new mode; it returns early unless the user is Online or
            // Busy.
            refreshContactList();
        }

        # endregion

        #region 联系人树事件
        #region 拖拽
        /// <summary>
        /// Handles one buddy dropped on a group. group and contact must be non-null, srcGroupId may
        /// be null, and fMove chooses between move and copy.
        /// </summary>
        private void on_drop_contact_into_group(object sender, WelreTia.ContactGroupBase group, int? srcGroupId, WelreTia.Contact contact, bool fMove)
        {
            if (group == null)
                throw new ArgumentNullException("group");
            if (contact == null)
                throw new ArgumentNullException("contact");

            AsyncBizOperation op = new AsyncBizOperation();
            // Marks the operation's errors as handled by the framework, so nothing here waits on
            // or inspects the result.
            op.IsZenmevioErrorHandled = true;

            // 拖拽群成员的时候要显示添加的提示窗口
            if (ContactType.Discussion == contact.Type)
            {
                // The add-buddy window is prefilled with MobileNo, or with MobileNoUserSet when
                // MobileNo is null or empty.
                string mobiloNumber = string.IsNullOrEmpty(contact.PersonalInfo.MobileNo) ? contact.PersonalInfo.MobileNoUserSet : contact.PersonalInfo.MobileNo;
                // For a Discussion contact the drop opens an add-buddy window aimed at the target
                // group instead of moving or copying, and nothing else runs.
                _iFrameworkWnd.ContactManager.ShowAddBuddyWindow(_iFrameworkWnd.MainWindow, mobiloNumber, contact.Uri.Sid, string.Empty, group.Id, ContactType.Mobile | ContactType.Fetion | ContactType.Pc);
                return;
            }
            if (fMove)
            {
                // Move and copy are both asynchronous; the tree updates later, when the
                // contact-list events for the change arrive.
                WelreTia.ContactGroup.AsyncMoveContactTo(CurrentUser, contact, srcGroupId, group.Id, op);
            }
            else
            {
                WelreTia.ContactGroup.AsyncCopyContactTo(CurrentUser, contact, srcGroupId, group.Id, op);
            }
        }
        /// <summary>
        /// Several dropped buddies: each one's list holds the source and target group id of each
        /// of its dragged rows, and each row is moved or copied as a single dropped buddy is.
        /// </summary>
        private void on_drop_contacts_into_group(object sender, Dictionary<Zenmevio.Common.IicUri, ArrayList> dic, bool fMove)
        {
            // Each buddy's list holds flat pairs of source and target id, e.g. {3, 7, 5, 9} means
            // from 3 into 7 and from 5 into 9.
            foreach (KeyValuePair<Zenmevio.Common.IicUri, ArrayList> pair in dic)
            {
                // A uri missing from the contact list yields null, and the loop condition then
                // skips that buddy entirely.
                WelreTia.Contact contact = CurrentUser.ContactList.Contacts[pair.Key];
                // Steps by two and requires i + 1 < Count, so a trailing unpaired id is ignored.
                for (int i = 0; contact != null && i + 1 < pair.Value.Count; i += 2)
                {
                    // A target id not found among the groups yields null, and the single-drop
                    // handler then throws ArgumentNullException for it.
                    on_drop_contact_into_group(sender, CurrentUser.ContactList.Groups[(int?)pair.Value[i + 1]], (int?)pair.Value[i], contact, fMove);
                }
            }
        }
        #endregion

        private void on_showdetail_change_cmd(object sender, bool command)
        {
        }

        /// <summary>
        /// Tip toggles from the tree go through the same unforced path as the menu toggle.
        /// </summary>
        private void on_showdetailtip_change_cmd(object sender, bool command)
        {
            changeTreeShowDetailTip(command, false);
        }

        /// <summary>
        /// Maps a sort style requested by the tree back to a grouping mode, so the tree and the
        /// menu share changeTreeGroupByType; unknown styles throw.
        /// </summary>
        private void on_sortstyle_change_cmd(object sender, BizControls.buddytree_widget.SORTSTYLE newStyle)
        {
            switch (newStyle)
            {
                case BizControls.buddytree_widget.SORTSTYLE.ALLGROUPS:
                    changeTreeGroupByType(ContactTreeGroupByType.Group, false);
                    break;
                case BizControls.buddytree_widget.SORTSTYLE.BYTERMINALGROUPS:
                    changeTreeGroupByType(ContactTreeGroupByType.Terminal, false);
                    break;
                case BizControls.buddytree_widget.SORTSTYLE.BYPRESENCEGROUPS:
                    changeTreeGroupByType(ContactTreeGroupByType.Presence, false);
                    break;
                case BizControls.buddytree_widget.SORTSTYLE.BYFREQUENCYGROUP:
                    changeTreeGroupByType(ContactTreeGroupByType.ContactFrequency, false);
                    break;
                default:
                    throw new Exception("Unsupported sort style");
            }
        }

        #endregion
        #region inner fields

        /// <summary>
        /// Matches for the current search; null until the first non-empty search, set by
        /// tstbSearch_TextChanged and edited by the info-change tick and by deletes.
        /// </summary>
        private ContactCollection _searchResult;

        /// <summary>
        /// Queues drained on timer ticks. Each is locked while touched, and both are cleared when
        /// the user goes Offline or Unknown.
        /// </summary>
        private IList<ContactChangedEventArgs> _contactPresenceChangedCol = new List<ContactChangedEventArgs>();
        private IList<Contact> _contactInfoChangedCol = new List<Contact>();
        private IList<Contact> _contactForceUpdateCol = new List<Contact>();

        private WndlessLabel lblId;

        private WndlessControlCollection _wndlessCtls;
        /// <summary>
        /// Cap on selected buddies, enforced by the PreAddSelectedItem and PreSelectItems handlers.
        /// </summary>
        private int maximumAllowSelectedBuddyAmount = 32;
        /// <summary>
        /// Created on first search through MatchHelper and cleared when the search text becomes
        /// empty.
        /// </summary>
        private ContactMatchHelper _matchHelper;

        #endregion

        #region inner property
        /// <summary>
        /// Read from AccountManager on every access, so it reflects whichever user is current at
        /// the time.
        /// </summary>
        private User CurrentUser
        {
            get
            {
                return _iFrameworkWnd.AccountManager.CurrentUser;
            }
        }

        private ContactList ContactList
        {
            get
            {
                return CurrentUser.ContactList;
            }
        }

        /// <summary>
        /// Built on first access from the current user's contacts and kept until
        /// changeTreeGroupByType clears it; the terminal and frequency properties below follow the
        /// same pattern.
        /// </summary>
        private SystemFixedContactGroupCollection GroupsByPresence
        {
            get
            {
                if (_groupsByPresence == null)
                {
                    SystemFixedContactGroupHelper helper = new SystemFixedContactGroupHelper(CurrentUser);
                    _groupsByPresence = helper.GetContactGroup(SystemFixContactGroupType.Presence);
                }
                return _groupsByPresence;
            }
        }

        private SystemFixedContactGroupCollection GroupsByTerminal
        {
            get
            {
                if (_gorupsByTerminal == null)
                {
                    SystemFixedContactGroupHelper helper = new SystemFixedContactGroupHelper(CurrentUser);
                    _gorupsByTerminal = helper.GetContactGroup(SystemFixContactGroupType.Terminal);
                }
                return _gorupsByTerminal;
            }
        }

        private SystemFixedContactGroupCollection GroupsByFrequency
        {
            get
            {
                if (_gorupsByFrequency == null)
                {
                    SystemFixedContactGroupHelper helper = new SystemFixedContactGroupHelper(CurrentUser);
                    _gorupsByFrequency = helper.GetContactGroup(SystemFixContactGroupType.Frequency);
                }
                return _gorupsByFrequency;
            }
        }    

        internal ContactTreeGroupByType CurrentTreeGroupByType
        {
            get { return _currentTreeGroupByType; }
        }

        /// <summary>
        /// Lazily created for CurrentUser at first use and reused for every later search.
        /// </summary>
        private ContactMatchHelper MatchHelper
        {
            get
            {
                if (_matchHelper == null)
                {
                    _matchHelper = new ContactMatchHelper(CurrentUser);
                }

                return _matchHelper;
            }
        }

        public bool BuddyTreeItemEditFocused { get { return m_buddytree_widget.ItemEditFocused; } }

        #endregion
        private Controls.XTextBox tstbSearch;
        private Controls.BListControlToolbar _toolbar;

        /// <summary>
        /// Order matters: the designer controls exist before the toolbar and menus are wired, and
        /// the wndless label takes its position from the tree. The status and list events are
        /// subscribed on the user and list that are current at construction.
        /// </summary>
        public ContactListControl(IFrameworkWindow iFrameworkWnd)
        {
            _iFrameworkWnd = iFrameworkWnd;
            InitializeComponent();
            InitToolbar();
            InitializeContextMenuComponent();
            InitializeWndlessComponent();
            m_buddytree_widget.iframework_wnd = iFrameworkWnd;
            CurrentUser.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(_user_StatusChanged);
            // Created before the list events are wired, since AddBuddyResult and presence handling
            // both go through it.
            _contactNotifyWindowManager = new ContactNotifyWindowManager(CurrentUser, _iFrameworkWnd);
            ContactList.AddBuddyResult += new EventHandler<AddBuddyResultEventArgs>(contactList_AddBuddyResult);
            ContactList.Changed += new EventHandler<ContactListEventArgs>(contactList_Changed);
            ContactList.ContactsChanged += new EventHandler<ContactsChangedEventArgs>(contactList_ContactChanged);
            ContactList.ContactGroupChanged += new EventHandler<ContactGroupChangedEventArgs>(contactList_ContactGroupChanged);
        }

        //available in pc ui context
        private void InitToolbar()
        {
            // The toolbar control comes from ContactManager and must be a BListControlToolbar, or
            // this cast throws.
            _toolbar = (BListControlToolbar)_iFrameworkWnd.ContactManager.ToolbarControl;
            _toolbar.TrackbarMenu = new ContectListStyleMenu(_iFrameworkWnd);
            // Trackbar moves go through TrackbarMenu_EventTrack, which sets the tree's display
            // mode and saves it.
            _toolbar.TrackbarMenu.EventTrackBarChange += new TrackBarMenuItem.TrackArgs(TrackbarMenu_EventTrack);
            //set text event and methods
            tstbSearch = _toolbar.SearchTextBox;
            _toolbar.SearchTextBox.KeyDown += new KeyEventHandler(tstbSearch_KeyDown);
            _toolbar.SearchTextBox.TextChanged += new EventHandler(tstbSearch_TextChanged);

            //set triwondows
            _toolbar.SearchTextBox.Click += new EventHandler(SearchTextBox_Click);
            _toolbar.SearchTextBox.SizeChanged += new EventHandler(SearchTextBox_SizeChanged);
            // Search text is limited to 64 characters.
            tstbSearch.MaxLength = 64;
        }

        /// <summary>
        /// Re-arms the one-shot click handler on every size change and collapses the selection to
        /// the start.
        /// </summary>
        void SearchTextBox_SizeChanged(object sender, EventArgs e)
        {
            _toolbar.SearchTextBox.Select(0, 0);
            _toolbar.SearchTextBox.Click += new EventHandler(SearchTextBox_Click);
        }

        /// <summary>
        /// The first click after arming selects all text, then unsubscribes so later clicks place
        /// the caret normally; SearchTextBox_SizeChanged arms it again.
        /// </summary>
        void SearchTextBox_Click(object sender, EventArgs e)
        {
            _toolbar.SearchTextBox.SelectAll();
            _toolbar.SearchTextBox.Click -= new EventHandler(SearchTextBox_Click);
        }

        /// <summary>
        /// The trackbar value is used directly as a BuddyTreeDisplayMode and stored unchanged in
        /// the display-mode setting.
        /// </summary>
        void TrackbarMenu_EventTrack(int value)
        {
            m_buddytree_widget.DisplayMode = (BuddyTreeDisplayMode)value;
            CurrentUser.Configuration.UserSetting.MainWindowSetting.DisplayMode.ProposedValue = value;
        }

        /// <summary>
        /// Called once from ContactListControl_Load, so each tree event has one handler.
        /// </summary>
        private void InitBuddyTree()
        {
            #region on_drop_contact_into_group
            m_buddytree_widget.on_drop_contact_into_group += new BizControls.buddytree_widget.drop_contact_into_group_handler(this.on_drop_contact_into_group);
            #endregion

            #region on_drop_contacts_into_group
            m_buddytree_widget.on_drop_contacts_into_group += new BizControls.buddytree_widget.drop_contacts_into_group_handler(this.on_drop_contacts_into_group);
            #endregion

            #region on_group_expand_changed
            m_buddytree_widget.on_group_expand_changed += new BizControls.buddytree_widget.group_expand_changed_handler(this.on_group_expand_changed);
            #endregion

            #region PreAddSelectedItem ,PreSelectItems
            m_buddytree_widget.PreAddSelectedItem += new BizControls.tree_widget.PreAddSelectedItemHandler(m_buddytree_widget_PreAddSelectedItem);
            m_buddytree_widget.PreSelectItems += new BizControls.tree_widget.PreSelectItemsHandler(m_buddytree_widget_PreSelectItems);
            m_buddytree_widget.MouseEnter += new EventHandler(m_buddytree_widget_MouseEnter);
            m_buddytree_widget.MouseUp += new MouseEventHandler(m_buddytree_widget_MouseUp);
            #endregion

            #region on_showdetail_change_cmd
            m_buddytree_widget.on_showdetail_change_cmd += new BizControls.buddytree_widget.showstyle_change_cmd_handler(this.on_showdetail_change_cmd);
            #endregion
            #region on_showdetailtip_change_cmd
            m_buddytree_widget.on_showdetailtip_change_cmd += new BizControls.buddytree_widget.showstyle_change_cmd_handler(this.on_showdetailtip_change_cmd);
            #endregion
            #region on_sortstyle_change_cmd
            m_buddytree_widget.on_sortstyle_change_cmd += new BizControls.buddytree_widget.sortstyle_change_cmd_handler(this.on_sortstyle_change_cmd);
            #endregion
        }

        /// <summary>
        /// One tooltip, shared by the enter, mouse-up and pre-select handlers, shows how many
        /// buddies are selected or the over-limit warning.
        /// </summary>
        ToolTip amountTip = new ToolTip();

        /// <summary>
        /// On entry, the count tip is shown only when more than one item is selected; otherwise any
        /// tip is removed.
        /// </summary>
        void m_buddytree_widget_MouseEnter(object sender, EventArgs e)
        {
            if (m_buddytree_widget.selected_items.Count > 1)
            {
                amountTip.SetToolTip(m_buddytree_widget, string.Format(StringTable.ContactList.SelectedContactAmountTip, m_buddytree_widget.selected_items.Count));
            }
            else
            {
                amountTip.RemoveAll();
            }
        }

        /// <summary>
        /// Keeps the count tip while a multi-selection is built with a modifier key held, and drops
        /// it on a plain click.
        /// </summary>
        void m_buddytree_widget_MouseUp(object sender, MouseEventArgs e)
        {
            short ctrl = ContactListControl.GetKeyState(0x11);
            short shift = ContactListControl.GetKeyState(0x10);

            if (m_buddytree_widget.selected_items.Count > 1)
            {
                // The mask picks the high bit of the key state. A set bit makes the short
                // negative, and ANDing with 0x8000 then gives 32768, which is greater than 1.
                if ((ctrl & 0x8000) > 1 || (shift & 0x8000) > 1)
                {
                    amountTip.SetToolTip(m_buddytree_widget, string.Format(StringTable.ContactList.SelectedContactAmountTip, m_buddytree_widget.selected_items.Count));
                    return;
                }
            }
            amountTip.RemoveAll();
        }

        /// <summary>
        /// Never blocks an addition. At 32 selected it first drops the earliest non-null selected
        /// entry, so the new item takes its place and the count stays at the cap.
        /// </summary>
        void m_buddytree_widget_PreAddSelectedItem(object sender, Zenmevio.Client.Pc.BizControls.cancel_event_args_t<std.tree<Zenmevio.Client.Pc.BizControls.tree_widget.item_type>.iterator> args)
        {
            if (m_buddytree_widget.selected_items.Count >= maximumAllowSelectedBuddyAmount)
            {

                std.tree<BizControls.tree_widget.item_type>.iterator node = null;
                for (int i = 0; i < m_buddytree_widget.selected_items.Count; i++)
                {
                    node = m_buddytree_widget.selected_items[i];
                    if (node != null)
                    {
                        m_buddytree_widget.remove_selected_item(node, true);
                        break;
                    }
                }
                args.Cancel = false;
                return;

            }

            args.Cancel = false;

        }
        /// <summary>
        /// Strips non-buddy rows from the requested range, then cancels the whole selection if the
        /// buddies exceed the cap. For example, 40 rows including 5 group headers leave 35 buddies,
        /// which is over 32, so nothing is selected and the warning tip is set.
        /// </summary>
        void m_buddytree_widget_PreSelectItems(object sender, Zenmevio.Client.Pc.BizControls.cancel_event_args_t<List<std.tree<Zenmevio.Client.Pc.BizControls.tree_widget.item_type>.iterator>> args)
        {
            List<std.tree<BizControls.tree_widget.item_type>.iterator> iterators = args.context;


            // Walks backwards so RemoveAt never shifts an entry that hasn't been checked yet.
            for (int i = iterators.Count; i != 0; i--)
            {
                if (!(iterators[i - 1].data is BizControls.tree_widget_buddy))
                {
                    iterators.RemoveAt(i - 1);
                }
            }

            if (iterators.Count > this.maximumAllowSelectedBuddyAmount)
            {
                args.Cancel = true;
                amountTip.SetToolTip(m_buddytree_widget, string.Format("一次最多只能选择{0}个联系人", maximumAllowSelectedBuddyAmount));
                return;
            }
            else
            {
                args.Cancel = false;
                return;
            }
        }

        /// <summary>
        /// lblId is painted by the wndless collection on this control rather than as a child
        /// window; setWizardUiOnNoneContact shows it only while searching.
        /// </summary>
        private void InitializeWndlessComponent()
        {
            lblId = new WndlessLabel();
            lblId.AutoSize = true;
            // Placed TIMESPAN pixels right of and 8 pixels below the tree's top-left corner.
            lblId.Location = new Point(this.m_buddytree_widget.Location.X + TIMESPAN, this.m_buddytree_widget.Location.Y + 8);
            lblId.Text = StringTable.ContactTree.FoundNone;
            lblId.BackColor = this.m_buddytree_widget.BackColor;
            lblId.Visible = true;
            _wndlessCtls = new WndlessControlCollection(this);
            // Double buffering cuts flicker when the wndless label is painted with the control.
            this.DoubleBuffered = true;
            _wndlessCtls.Add(lblId);
        }


        /// <summary>
        /// The tree's events are wired here rather than in the constructor, once: Mono raises Load
        /// again when the control's window is made anew, and each drop would be handled twice. The
        /// current status is then replayed with None as the old status, so a user who is already
        /// online when the control loads still gets the tree built.
        /// </summary>
        private void ContactListControl_Load(object sender, EventArgs e)
        {
            this.Load -= new System.EventHandler(this.ContactListControl_Load);
            InitBuddyTree();
            _user_StatusChanged(CurrentUser, new UserSatusChangedEventArgs(UserAccountStatus.None, CurrentUser.Status));
        }
        /// <summary>
        /// True while the empty-list panel is shown; contactNodes_Add reads it to hide the panel
        /// once a contact is added.
        /// </summary>
        private bool _isWizardVisible;
        /// <summary>
        /// Nullable so that unset, false and true differ; the empty-list panel appears only when
        /// this is true.
        /// </summary>
        private bool? _forceDisplayGroup = null;
        /// <summary>
        /// Shows (state true) or removes (state false) the empty-list panel. While searching the
        /// panel is only hidden, never shown, and lblId is visible exactly when searching.
        /// </summary>
        private void setWizardUiOnNoneContact(bool state)
        {
            lblId.Visible = m_buddytree_widget.searching;

            if (m_buddytree_widget.searching)
            {
                if (panelEmpty != null)
                    panelEmpty.Visible = false;
                _isWizardVisible = false;
                return;
            }
            if (state)
            {
                if (panelEmpty == null)
                {
                    // A newly created panel is added to Controls and brought to the front, so it
                    // covers the tree without further steps.
                    panelEmpty = this.CreateEmptyPanel();
                }
                else
                {
                    panelEmpty.Visible = state;
                }
                _isWizardVisible = true;
                return;
            }
            if (panelEmpty != null)
            {
                // Hiding removes and disposes the panel rather than leaving it invisible, so the
                // next show builds a fresh one from the current status and settings.
                this.Controls.Remove(panelEmpty);
                panelEmpty.Dispose();
                panelEmpty = null;
            }
            _isWizardVisible = false;
        }
        /// <summary>
        /// Shows the panel at once only when the value is true and there are no contacts; setting
        /// false stores the value but leaves any shown panel until the next refresh.
        /// </summary>
        public void SetWizardForceDisplayGroup(bool value)
        {
            this._forceDisplayGroup = value;
            if (CurrentUser.ContactList.Contacts.Count <= 0 && _forceDisplayGroup == true)
            {
                setWizardUiOnNoneContact(true);
            }
        }
        /// <summary>
        /// Pushes an InfoChanged update for this contact into the tree with the same arguments the
        /// portrait-change path uses.
        /// </summary>
        public void hideBuddyFlag(Contact contact)
        {
            m_buddytree_widget.update_contact_info(contact, Core.ContactEventType.InfoChanged, false, true);
        }
        public bool GetFeikeFlag(Contact contact)
        {
            return m_buddytree_widget.BuddyFeikeFlag(contact);
        }

        /// <summary>
        /// Builds the empty-list panel. The links work only while the user is Online, and the match
        /// link exists only when the server settings enable matching; rows sit top to bottom as
        /// add, match and import.
        /// </summary>
        Panel CreateEmptyPanel()
        {
            PictureBox imgMatch = null;
            LinkLabel lnklMatch = null;

            Panel panel = new Panel();
            PictureBox imgImport = new PictureBox();
            LinkLabel lnklImport = new LinkLabel();
            PictureBox imgAddBuddy = new PictureBox();
            LinkLabel lnklAddBuddy = new LinkLabel();
            Label label1 = new Label();

            //
            //  label1
            //
            label1.AutoSize = true;
            label1.Font = new Font("SimSun", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            label1.Location = new Point(8, 10);
            label1.Name = "label1";
            label1.Size = new Size(111, 13);
            label1.TabIndex = 2;
            label1.Text = "您现在还没有好友";
            //
            //  pbInput
            //
            imgImport.ErrorImage = null;
            imgImport.Location = new Point(39, 102);
            imgImport.Name = "pbInput";
            imgImport.Size = new Size(24, 24);
            imgImport.TabIndex = 6;
            imgImport.TabStop = false;
            imgImport.Image = Zenmevio.Client.Resource.ZenmevioIcons.Import;
            //
            //  lblImport
            //  
            lnklImport.AutoSize = true;
            lnklImport.Font = new Font("SimSun", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            lnklImport.Location = new Point(69, 107);
            lnklImport.Name = "lblImport";
            lnklImport.Size = new Size(67, 15);
            lnklImport.TabIndex = 5;
            lnklImport.TabStop = true;
            lnklImport.Text = "导入好友";

            // Links are disabled and get no click handler unless the status is exactly Online;
            // Busy or Restricted users see inert links.
            bool enable = (CurrentUser.Status == UserAccountStatus.Online);
            lnklImport.Enabled = enable;
            if (enable) lnklImport.Click += new EventHandler(lblImput_Click);

            //
            //  速配交友  配置中开启才显示
            bool isMatchEnabled = this._iFrameworkWnd.AccountManager.CurrentUser.Configuration.SystemSetting.ServerUriSetting.MatchingEnabled;
            // Without matching, the middle row at y 72 stays empty instead of the rows moving up.
            if (isMatchEnabled)
            {
                imgMatch = new PictureBox();
                lnklMatch = new LinkLabel();
                //
                //  pbMatch
                //
                imgMatch.ErrorImage = null;
                imgMatch.Location = new Point(39, 72);
                imgMatch.Name = "pbMatch";
                imgMatch.Size = new Size(24, 24);
                imgMatch.TabIndex = 4;
                imgMatch.TabStop = false;
                imgMatch.Image = Zenmevio.Client.Resource.ZenmevioIcons.Match;
                //
                //  lblMatch
                //  
                lnklMatch.AutoSize = true;
                lnklMatch.Font = new Font("SimSun", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
                lnklMatch.Location = new Point(69, 77);
                lnklMatch.Name = "lblMatch";
                lnklMatch.Size = new Size(67, 15);
                lnklMatch.TabIndex = 3;
                lnklMatch.TabStop = true;
                lnklMatch.Text = "速配交友";
                lnklMatch.Enabled = enable;
                if (enable)
                    lnklMatch.Click += new EventHandler(lblMatch_Click);
            }

            //
            //  pbAddBuddy
            //
            imgAddBuddy.ErrorImage = null;
            imgAddBuddy.Location = new Point(39, 42);
            imgAddBuddy.Name = "pbAddBuddy";
            imgAddBuddy.Size = new Size(24, 24);
            imgAddBuddy.TabIndex = 1;
            imgAddBuddy.TabStop = false;
            imgAddBuddy.Image = Zenmevio.Client.Resource.ZenmevioIcons.AddBuddy_24;
            //
            //  添加好友
            //
            lnklAddBuddy.AutoSize = true;
            lnklAddBuddy.Font = new Font("SimSun", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            lnklAddBuddy.Location = new Point(69, 46);
            lnklAddBuddy.Name = "lblAddBuddy";
            lnklAddBuddy.Size = new Size(67, 15);
            lnklAddBuddy.TabIndex = 0;
            lnklAddBuddy.TabStop = true;
            lnklAddBuddy.Text = "添加好友";
            lnklAddBuddy.Enabled = enable;
            if (enable)
                lnklAddBuddy.Click += new EventHandler(this.lblAddBuddy_Click);

            //
            //  panel
            //
            panel.BackColor = System.Drawing.Color.Transparent;
            panel.Controls.Add(imgImport);
            panel.Controls.Add(lnklImport);
            if (isMatchEnabled)
            {
                panel.Controls.Add(imgMatch);
                panel.Controls.Add(lnklMatch);
            }
            panel.Controls.Add(label1);
            panel.Controls.Add(imgAddBuddy);
            panel.Controls.Add(lnklAddBuddy);
            panel.Location = new System.Drawing.Point(14, 73);
            // Dock Fill overrides the Location set above, so the panel takes the whole control.
            panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Controls.Add(panel);
            panel.BringToFront();
            return panel;
        }

        #region 刷新
        /// <summary>
        /// Closes any open context menu, then acts on the new status. Offline and Unknown reset the
        /// search, tree, notify windows and queues; Restricted only removes the empty-list panel;
        /// Online and Busy rebuild from saved settings. Exceptions are logged, not rethrown.
        /// </summary>
        private void _user_StatusChanged(object sender, WelreTia.UserSatusChangedEventArgs e)
        {
            try
            {
                if (m_buddytree_widget != null && m_buddytree_widget.ContextMenuStrip != null)
                    m_buddytree_widget.ContextMenuStrip.Close();

                if (e.NewStatus == UserAccountStatus.Offline)
                {
                    // Clearing the search text raises TextChanged, which leaves search mode before
                    // the tree is cleared.
                    this.tstbSearch.Text = string.Empty;
                    clear();
                    _contactNotifyWindowManager.Clear();
                    _contactForceUpdateCol.Clear();
                    _contactInfoChangedCol.Clear();
                    _contactPresenceChangedCol.Clear();
                    setWizardUiOnNoneContact(false);
                }
                else if (e.NewStatus == UserAccountStatus.Unknown)
                {
                    this.tstbSearch.Text = string.Empty;
                    clear();
                    _contactNotifyWindowManager.Clear();
                    _contactForceUpdateCol.Clear();
                    _contactInfoChangedCol.Clear();
                    _contactPresenceChangedCol.Clear();
                    setWizardUiOnNoneContact(false);
                }
                else if (e.NewStatus == UserAccountStatus.Restricted)
                {
                    setWizardUiOnNoneContact(false);
                }
                else if (e.NewStatus == UserAccountStatus.Online || e.NewStatus == UserAccountStatus.Busy)
                {
                    tstbSearch.Text = string.Empty;
                    // F2 renaming in the tree is allowed only when Online, not when Busy.
                    m_buddytree_widget.F2Edit = (e.NewStatus == UserAccountStatus.Online);
                    // The stored value is turned into text and parsed back into the enum. A number
                    // with no defined member still parses, e.g. 9 yields
                    // (ContactTreeGroupByType)9, so the IsDefined check below falls back to Group.
                    this._currentTreeGroupByType = (ContactTreeGroupByType)Enum.Parse(typeof(ContactTreeGroupByType), (CurrentUser.Configuration.UserSetting.MainWindowSetting.GroupByMode.Value).ToString());
                    if (Enum.IsDefined(typeof(ContactTreeGroupByType), this._currentTreeGroupByType) == false)
                    {
                        this._currentTreeGroupByType = ContactTreeGroupByType.Group;
                    }
                    // Display mode and tip setting are forced so the tree matches saved settings
                    // even when the cached values already agree.
                    changeTreeShowDetail(((BuddyTreeDisplayMode)CurrentUser.Configuration.UserSetting.MainWindowSetting.DisplayMode.Value), true);
                    changeTreeShowDetailTip(CurrentUser.Configuration.UserSetting.MainWindowSetting.ShowMoreDetails.Value, true);
                    // The forced call rebuilds the tree through refreshContactList.
                    changeTreeGroupByType(_currentTreeGroupByType, true);
                    // The panel is shown only when forced display is on and the list is empty.
                    if (CurrentUser.ContactList.Contacts.Count == 0 && _forceDisplayGroup == true)
                    //当强制要求显示此提示时,要考虑到离线登录时存在本地助手很多的情况.
                    {
                        this.setWizardUiOnNoneContact(true);
                    }
                    _contactNotifyWindowManager.ShowWindow();
                    // The search box is disabled and cleared when there are no contacts and
                    // re-enabled once there are some; contactList_ContactChanged repeats this
                    // after each batch.
                    if (CurrentUser.ContactList.Contacts.Count <= 0 && tstbSearch.Enabled)
                    {
                        tstbSearch.Text = string.Empty;
                        tstbSearch.Enabled = false;
                    }
                    else if (CurrentUser.ContactList.Contacts.Count > 0 && !tstbSearch.Enabled)
                    {
                        tstbSearch.Enabled = true;
                    }
                    _toolbar.Invalidate();
                }
            }
            catch (Exception exp)
            {
                ClientLogger.WriteGeneral("ContactListControl", exp.ToString(), 10);
            }
        }
        /// <summary>
        /// Reapplies saved collapse states after a rebuild: TreeExpandStatus holds ';'-separated
        /// ids, e.g. "3;12;" gives 3, 12 and an empty piece that is skipped. Each id is looked up
        /// in the collection of the active mode and, when found, passed to expand_group with false.
        /// </summary>
        private void loadGroupCollapse()
        {
            string strCollspsed = this._iFrameworkWnd.AccountManager.CurrentUser.Configuration.UserSetting.MainWindowSetting.TreeExpandStatus;
            if (strCollspsed.Length == 0)
                return;
            string[] arrGroupId = strCollspsed.Split(';');
            int Id;
            foreach (string strId in arrGroupId)
            {
                if (strId.Length == 0)
                {
                    continue;
                }
                // A piece that isn't a number leaves Id at 0, and the lookup below runs with 0.
                Int32.TryParse(strId, out Id);
                if (_currentTreeGroupByType == ContactTreeGroupByType.Group)
                {
                    WelreTia.ContactGroup grp = this.ContactList.Groups[Id] as WelreTia.ContactGroup;
                    if (grp != null)
                    {
                        m_buddytree_widget.expand_group(grp, false, false);
                    }
                }
                else if (_currentTreeGroupByType == ContactTreeGroupByType.Presence)
                {
                    SystemFixedContactGroup grp = (this.GroupsByPresence)[Id];
                    if (grp != null)
                    {
                        m_buddytree_widget.expand_group(grp, false, false);
                    }
                }
                else if (this._currentTreeGroupByType == ContactTreeGroupByType.Terminal)
                {
                    SystemFixedContactGroup grp = (this.GroupsByTerminal)[Id];
                    if (grp != null)
                    {
                        m_buddytree_widget.expand_group(grp, false, false);
                    }
                }
                else if (this._currentTreeGroupByType == ContactTreeGroupByType.ContactFrequency)
                {
                    SystemFixedContactGroup grp = (this.GroupsByFrequency)[Id];
                    if (grp != null)
                    {
                        m_buddytree_widget.expand_group(grp, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// Applied only while Online. Renames and removals always reach the tree; added groups are
        /// inserted only outside search and only under user-group grouping. On failure the tree is
        /// re-sorted and the error logged.
        /// </summary>
        private void contactList_ContactGroupChanged(object sender, ContactGroupChangedEventArgs e)
        {
            try
            {
                if (CurrentUser.Status != UserAccountStatus.Online)
                    return;
                //若在搜索过程中群组有任何改变也不更新界面
                if (e.Type == ContactGroupEventType.RENAMED)
                    m_buddytree_widget.rename_group(e.ContactGroup, e.ContactGroup.DisplayName, true);
                else if (e.Type == ContactGroupEventType.Added)
                {
                    if (m_buddytree_widget.searching == false && _currentTreeGroupByType == ContactTreeGroupByType.Group)
                    {
                        m_buddytree_widget.add_group_sorted(e.ContactGroup, true);
                    }
                }
                else if (e.Type == ContactGroupEventType.Removed)
                    m_buddytree_widget.remove_group(e.ContactGroup, true);
            }
            catch (Exception exp)
            {
                m_buddytree_widget.sort_allitems(true);
                ClientLogger.WriteGeneral("ContactListControl", exp.ToString(), 10);
            }

        }

        /// <summary>
        /// Ignores events unless Online or Busy. Presence changes and name-like info changes are
        /// queued for the timer; portrait, add, remove, group, update, hover and frequency events
        /// change the tree at once. The search box's enabled state is then updated from the contact
        /// count.
        /// </summary>
        private void contactList_ContactChanged(object sender, WelreTia.ContactsChangedEventArgs e)
        {
            try
            {
                if (CurrentUser.Status != UserAccountStatus.Online && CurrentUser.Status != UserAccountStatus.Busy)   //当不在线时 丢弃所有在线状态事件.
                    return;
                foreach (WelreTia.ContactChangedEventArgs contactChanged in e.ContactChangedEventArgsCollection)
                {
                    #region local para
                    Contact contact = contactChanged.Contact;
                    #endregion

                    switch (contactChanged.ContactEventType)
                    {
                        case ContactEventType.PresenceChanged:

                            cacheContactPresenceChanged(contactChanged);
                            break;

                        case ContactEventType.InfoChanged:

                            // Only these properties affect the label or sort order, so other info
                            // changes skip the queued update.
                            if (contactChanged.ContactInfoPropertiesChangedEventArgs.ContainsAnyOfProperties("nickname", "name", "DisplayName", "impresa")) //Name必须监测 否则离线好友将以随机显示联系人列表,带来错误数据.
                            {
                                cacheContactInfoChanged(contact);
                            }
                            // Portrait changes refresh the node immediately instead of waiting for
                            // the timer.
                            if (contactChanged.ContactInfoPropertiesChangedEventArgs.ContainsProperty("Portrait") == true)
                            {
                                m_buddytree_widget.update_contact_info(contact, Core.ContactEventType.InfoChanged, false, true);
                            }
                            break;

                        // An added contact gets its nodes for the current mode, then the whole
                        // tree is re-sorted.
                        case ContactEventType.Added:
                            contactNodes_Add(contact);
                            m_buddytree_widget.sort_allitems(true);
                            break;

                        case ContactEventType.MouseHover:
                            m_buddytree_widget.update_contact_info(contact, Core.ContactEventType.MouseHover, false, true);
                            break;

                        // a move or copy between buddy lists puts the contact's nodes where it now belongs
                        case ContactEventType.Groups:
                        case ContactEventType.Updated:
                            contactNodes_Update(contact);
                            m_buddytree_widget.sort_allitems(true);
                            break;

                        // No sort follows a removal, since deleting nodes leaves the rest in
                        // order.
                        case ContactEventType.Removed:
                            contactNodes_Delete(contact);
                            break;
                        // Ignored unless grouping by frequency; see handleContactFrequencyChanged.
                        case ContactEventType.ContactFrequencyChanged:
                            handleContactFrequencyChanged(contact);
                            break;
                    }
                }
                if (CurrentUser.ContactList.Contacts.Count <= 0 && tstbSearch.Enabled)
                {
                    tstbSearch.Text = string.Empty;
                    tstbSearch.Enabled = false;
                }
                else if (CurrentUser.ContactList.Contacts.Count > 0 && !tstbSearch.Enabled)
                {
                    tstbSearch.Enabled = true;
                }
                _toolbar.Invalidate();
            }
            catch (Exception exp)
            {
                m_buddytree_widget.sort_allitems(true);
                ClientLogger.WriteGeneral("ContactListControl", exp.ToString(), 10);
            }
        }

        /// <summary>
        /// Any list-level change rebuilds the whole tree under the current mode.
        /// </summary>
        private void contactList_Changed(object sender, ContactListEventArgs e)
        {
            refreshContactList();
        }
        /// <summary>
        /// Records a group's collapse state under its id, whether a user group or a fixed group,
        /// and saves the whole set. Collapsing 3 then 12 saves "3;12"; expanding 3 then saves "12".
        /// Objects of other types are ignored.
        /// </summary>
        private void on_group_expand_changed(object sender, object group, bool fExpanded)
        {
            int? groupId;
            groupId = null;
            if (group is ContactGroupBase)
            {
                groupId = (group as ContactGroupBase).Id;
            }
            else if (group is SystemFixedContactGroup)
            {
                groupId = (group as SystemFixedContactGroup).Id;
            }
            if (groupId.HasValue == false)
            {
                return;
            }
            if (fExpanded)
            {
                if (_collapsedGroups.Contains(groupId.ToString()))
                {
                    _collapsedGroups.Remove(groupId.ToString());
                }
            }
            else
            {
                if (!_collapsedGroups.Contains(groupId.ToString()))
                {
                    _collapsedGroups.Add(groupId.ToString());
                }
            }
            // The saved string is rebuilt from the full list on every toggle, not appended to.
            string tmpCollapsedGroup = string.Join(";", (string[])_collapsedGroups.ToArray(typeof(string)));
            CurrentUser.Configuration.UserSetting.MainWindowSetting.TreeExpandStatus = tmpCollapsedGroup;
        }

        #region 在线状态改变
        /// <summary>
        /// Queues a presence change. The timer is registered only when the queue goes from empty to
        /// one entry, so a burst of events shares one registration: three events before a tick
        /// register once and queue three.
        /// </summary>
        private void cacheContactPresenceChanged(ContactChangedEventArgs e)
        {
            lock (_contactPresenceChangedCol)
            {
                if (_contactPresenceChangedCol.Count <= 0)
                {
                    Zenmevio.Utils.GlobalTimer.Register(new EventHandler(handleContactPresenceChanged_Tick), TIMESPAN);
                }
                _contactPresenceChangedCol.Add(e);
            }
        }

        /// <summary>
        /// Drains the presence queue from newest to oldest and re-sorts the tree at the end.
        /// Nothing runs unless the user is Online, so while Busy the entries and timer stay in
        /// place for a later tick.
        /// </summary>
        private void handleContactPresenceChanged_Tick(object sender, EventArgs e)
        {
            if (CurrentUser.Status != UserAccountStatus.Online) return;

            lock (_contactPresenceChangedCol)
            {
                int i;

                // Walking backwards lets RemoveAt(i) drop the handled entry without disturbing the
                // ones still ahead, e.g. [A, B, C] is handled as C, B, A.
                for (i = _contactPresenceChangedCol.Count - 1; i >= 0; i--)
                {
                    ContactChangedEventArgs eventArgs = _contactPresenceChangedCol[i];
                    Contact contact = eventArgs.Contact;
                    // Pc contacts are dropped from the queue without touching the tree.
                    if (contact.Type == ContactType.Pc)
                    {
                        _contactPresenceChangedCol.RemoveAt(i);
                        continue;
                    }

                    // User-group and frequency modes only repaint the node. Presence and terminal
                    // modes first recompute which fixed groups the contact belongs to, then delete
                    // and re-add its nodes so it moves between groups.
                    if (_currentTreeGroupByType == ContactTreeGroupByType.Group)
                        m_buddytree_widget.update_contact_info(contact, eventArgs.ContactEventType, false, false);
                    else if (_currentTreeGroupByType == ContactTreeGroupByType.ContactFrequency)
                    {
                        m_buddytree_widget.update_contact_info(contact, eventArgs.ContactEventType, false, false);
                    }
                    else if (_currentTreeGroupByType == ContactTreeGroupByType.Presence)
                    {
                        foreach (SystemFixedContactGroup g in GroupsByPresence)
                        {
                            g.UpdateBelong(contact);
                        }
                        contactNodes_Update(contact);
                    }
                    else if (_currentTreeGroupByType == ContactTreeGroupByType.Terminal)
                    {
                        foreach (SystemFixedContactGroup g in GroupsByTerminal)
                        {
                            g.UpdateBelong(contact);
                        }
                        contactNodes_Update(contact);
                    }
                    else
                    {
                        contactNodes_Update(contact);
                    }

                    // A NullReferenceException while notifying is logged, and the entry is still
                    // removed below, so one bad entry doesn't stall the queue.
                    try
                    {
                        if (eventArgs.PresencePropertiesChangedEventArgs != null)
                        {
                            _contactNotifyWindowManager.ContactPresenceChanged_NotifyWnd(contact, eventArgs.PresencePropertiesChangedEventArgs);
                        }
                    }
                    catch (NullReferenceException except)
                    {
                        ClientLogger.WriteGeneral(except.Message, except.Source + "\r\n" + except.StackTrace);
                    }
                    _contactPresenceChangedCol.RemoveAt(i);
                }
                // Once empty, the tick is unregistered; the next queued change registers it again.
                if (_contactPresenceChangedCol.Count <= 0)
                {
                    Zenmevio.Utils.GlobalTimer.Unregister(new EventHandler(handleContactPresenceChanged_Tick));
                }
            }

            m_buddytree_widget.sort_allitems(true);
        }

		//当联系人联系频率值改变时触发
        private void handleContactFrequencyChanged(Contact contact)
        {
            // Frequency changes matter only when grouping by frequency, since only that mode
            // places contacts by it.
            if (this.CurrentTreeGroupByType != ContactTreeGroupByType.ContactFrequency)
            {
                return;
            }

            // Delete-then-add moves the contact into its new frequency group; the sort below
            // passes false instead of the usual true.
            contactNodes_Update(contact);

			//排序重绘
            m_buddytree_widget.sort_allitems(false);
        }
        #endregion

        #region 个性签名改变
        /// <summary>
        /// Queues an info change under the same register-when-empty rule as the presence queue.
        /// </summary>
        private void cacheContactInfoChanged(Contact contact)
        {
            lock (_contactInfoChangedCol)
            {
                if (_contactInfoChangedCol.Count <= 0)
                {
                    Zenmevio.Utils.GlobalTimer.Register(new EventHandler(handleContactInfoChanged_Tick), TIMESPAN);
                }

                _contactInfoChangedCol.Add(contact);
            }
        }

        /// <summary>
        /// Drains the info queue from newest to oldest and re-sorts at the end. Outside search the
        /// node is refreshed; during search the contact is kept, dropped or added depending on
        /// whether it still matches the current text.
        /// </summary>
        private void handleContactInfoChanged_Tick(object sender, EventArgs e)
        {
            lock (_contactInfoChangedCol)
            {
                int i;

                for (i = _contactInfoChangedCol.Count - 1; i >= 0; i--)
                {
                    Contact contact = _contactInfoChangedCol[i];

                    if (contact.Type == ContactType.Pc)
                    {
                        _contactInfoChangedCol.RemoveAt(i);
                        continue;
                    }

                    // Unlike the presence tick, this one doesn't check status.
                    if (!m_buddytree_widget.searching)
                    {
                        m_buddytree_widget.update_contact_info(contact, Core.ContactEventType.InfoChanged, false, false);
                    }
                    else
                    {
                        // wasShown is taken from the current results and nowMatches from the
                        // trimmed, lower-cased search text; the four combinations give update,
                        // remove, add or no change.
                        bool wasShown = _searchResult.Contains(contact);
                        bool nowMatches = contact.MatchSearch(tstbSearch.Text.Trim().ToLower());
                        if (wasShown)
                        {
                            if (nowMatches)
                            {
                                m_buddytree_widget.update_contact_info(contact, Core.ContactEventType.InfoChanged, false, false);
                            }
                            else
                            {
                                // Removing and then rebinding redraws the search list without the
                                // contact that no longer matches.
                                _searchResult.Remove(contact);
                                bindSearchResult();
                            }
                        }
                        else
                        {
                            if (nowMatches)
                            {
                                _searchResult.Add(contact);
                                bindSearchResult();
                            }
                        }
                    }

                    _contactInfoChangedCol.RemoveAt(i);
                }

                if (_contactInfoChangedCol.Count <= 0)
                {
                    Zenmevio.Utils.GlobalTimer.Unregister(new EventHandler(handleContactInfoChanged_Tick));
                }
            }

            m_buddytree_widget.sort_allitems(true);
        }
        #endregion

#endregion

        #region buddytree刷新

        /// <summary>
        /// Rebuilds the tree for the current mode: adds the group headers (user groups or the
        /// lazily built fixed groups), adds every contact under them, reapplies collapse states and
        /// sorts. Only Online or Busy users get a rebuild; any failure re-sorts, logs and shows a
        /// load error.
        /// </summary>
        private void refreshContactList()
        {
            try
            {
                if (CurrentUser.Status != UserAccountStatus.Online && CurrentUser.Status != UserAccountStatus.Busy)
                    return;

                if (ContactList == null)
                    return;

                // The empty-list panel follows the contact count here: shown when empty with
                // forced display on, removed otherwise.
                if (ContactList.Contacts.Count <= 0 && _forceDisplayGroup == true)
                {
                    setWizardUiOnNoneContact(true);
                }
                else
                {
                    setWizardUiOnNoneContact(false);
                }

                // Set false before nodes are added, as bindSearchResult does; clear sets it to
                // true.
                m_buddytree_widget.allitems = false;

                switch (_currentTreeGroupByType)
                {
                    case ContactTreeGroupByType.Group:
                        // Both enumerations run under the collections' SyncRoot locks, so other
                        // code locking the same objects can't change them mid-loop.
                        lock (ContactList.Groups.SyncRoot)
                            foreach (ContactGroup c in ContactList.Groups)
                                m_buddytree_widget.add_group(c, false);

                        lock (ContactList.Contacts.SyncRoot)
                            foreach (Contact c in ContactList.Contacts)
                                contactNodes_Add(c);
                        break;
                    case ContactTreeGroupByType.Presence:
                        foreach (SystemFixedContactGroup c in this.GroupsByPresence)
                        {
                            m_buddytree_widget.add_group(c, false);
                        }

                        lock (ContactList.Contacts.SyncRoot)
                            foreach (Contact c in ContactList.Contacts)
                                contactNodes_Add(c);
                        break;
                    case ContactTreeGroupByType.Terminal:
                        foreach (SystemFixedContactGroup c in this.GroupsByTerminal)
                        {
                            m_buddytree_widget.add_group(c, false);
                        }
                        lock (ContactList.Contacts.SyncRoot)
                            foreach (Contact c in ContactList.Contacts)
                                contactNodes_Add(c);
                        break;
                    case ContactTreeGroupByType.ContactFrequency:
                        foreach (SystemFixedContactGroup c in this.GroupsByFrequency)
                        {
                            m_buddytree_widget.add_group(c, false);
                        }
                        lock (ContactList.Contacts.SyncRoot)
                            foreach (Contact c in ContactList.Contacts)
                                contactNodes_Add(c);
                        break;
                }
                // Collapse states are applied after all nodes exist, so the saved groups can be
                // found.
                loadGroupCollapse();
                m_buddytree_widget.sort_allitems(true);
            }
            catch (Exception e)
            {
                m_buddytree_widget.sort_allitems(true);
                ClientLogger.WriteGeneral("ContactListControl", e.ToString(), 20);
                _iFrameworkWnd.UnifiedMessageBox.ShowError(StringTable.Contact.ContactList_LoadError);
            }
        }

        /// <summary>
        /// Puts one contact's nodes into the tree. Null contacts and those with IsShowInContactList
        /// false are skipped; exceptions are logged, not rethrown.
        /// </summary>
        private void contactNodes_Add(Contact contact)
        {
            try
            {
                if (contact == null)
                {
                    return;
                }
                if (contact.IsShowInContactList == false)
                {
                    return;
                }
                // Outside search, nodes go under groups for the current mode; during search the
                // contact is added flat and only if it matches the trimmed, lower-cased text.
                if (!m_buddytree_widget.searching)
                {
                    Core.ContactGroup oneGroup;
                    switch (_currentTreeGroupByType)
                    {
                        case ContactTreeGroupByType.Group:
                            // A contact in several user groups gets one node per group; one with
                            // no groups gets a single ungrouped node.
                            if (contact.BelongToGroups.Count > 0)
                            {
                                lock (ContactList.Groups.SyncRoot)
                                    foreach (int groupId in contact.BelongToGroups)
                                    {
                                        oneGroup = this.ContactList.Groups[groupId] as Core.ContactGroup;
                                        // A failure adding under one group is logged and the loop
                                        // goes on, so the contact still appears in the other
                                        // groups.
                                        try
                                        {
                                            m_buddytree_widget.add_buddy(oneGroup, contact, false);
                                        }
                                        catch (Exception e)
                                        {
                                            ClientLogger.WriteGeneral("ContactListControl.ContactNodes_Add", e.ToString(), 10);
                                        }
                                    }
                            }
                            else
                            {
                                m_buddytree_widget.add_buddy(contact, false);
                            }
                            break;
                        case ContactTreeGroupByType.Presence:
                            // UpdateBelong decides membership and returns true for each fixed
                            // group that should hold the contact, which may be more than one.
                            foreach (SystemFixedContactGroup g in this.GroupsByPresence)
                            {
                                if (g.UpdateBelong(contact))
                                {
                                    m_buddytree_widget.add_buddy(g, contact, false);
                                }
                            }
                            break;
                        case ContactTreeGroupByType.Terminal:
                            foreach (SystemFixedContactGroup g in this.GroupsByTerminal)
                            {
                                if (g.UpdateBelong(contact))
                                {
                                    m_buddytree_widget.add_buddy(g, contact, false);
                                }
                            }
                            break;
                        case ContactTreeGroupByType.ContactFrequency:
                            foreach (SystemFixedContactGroup g in this.GroupsByFrequency)
                            {
                                if (g.UpdateBelong(contact))
                                {
                                    m_buddytree_widget.add_buddy(g, contact, false);
                                }
                            }
                            break;
                    }
                }
                else
                {
                    if (contact.MatchSearch(tstbSearch.Text.Trim().ToLower()))
                    {
                        m_buddytree_widget.add_buddy(contact, false);
                    }
                }

                // Any added contact ends the empty-list state, so a shown panel is removed.
                if (_isWizardVisible == true)
                {
                    setWizardUiOnNoneContact(false);
                }
            }
            catch (Exception e)
            {
                ClientLogger.WriteGeneral("ContactListControl", e.ToString(), 10);
            }

        }
        /// <summary>
        /// Removes the node and any search-result entry. When the last contact is gone and
        /// _forceDisplayGroup is true the empty-list panel is shown here, as at sign-in, and
        /// contactNodes_Add hides it again if the contact is re-added.
        /// </summary>
        private void contactNodes_Delete(WelreTia.Contact contact)
        {
            m_buddytree_widget.remove_buddy(contact, true);
            if (_searchResult != null && _searchResult.Contains(contact))
            {
                _searchResult.Remove(contact);
            }
            if (CurrentUser.ContactList.Contacts.Count <= 0 && _forceDisplayGroup == true)
            {
                setWizardUiOnNoneContact(true);
            }
        }
        /// <summary>
        /// Re-places a contact by deleting all its nodes and adding them again for the current
        /// mode, so a change of group or belonging moves it. Between the two steps the empty-list
        /// panel may briefly appear when this was the only contact.
        /// </summary>
        private void contactNodes_Update(Contact contact)
        {
            contactNodes_Delete(contact);
            contactNodes_Add(contact);
        }
        #endregion

        #region 添加联系人/速配交友/导入联系人触发
        /// <summary>
        /// Opens the add-buddy window with no prefilled number or group, allowing mobile, Fetion
        /// and PC contact types.
        /// </summary>
        private void lblAddBuddy_Click(object sender, EventArgs e)
        {
            _iFrameworkWnd.ContactManager.ShowAddBuddyWindow(_iFrameworkWnd.MainWindow, null, null, string.Empty, null, ContactType.Mobile | ContactType.Fetion | ContactType.Pc);
        }

        private void lblMatch_Click(object sender, EventArgs e)
        {
            _iFrameworkWnd.ContactManager.ShowMatchWindow();
        }
        private void lblImput_Click(object sender, EventArgs e)
        {
            _iFrameworkWnd.ImportExportManager.Import();
        }
        #endregion

        /// <summary>
        /// Passes add-buddy results to the notify-window manager, then re-sorts the tree; errors
        /// are logged.
        /// </summary>
        private void contactList_AddBuddyResult(object sender, WelreTia.AddBuddyResultEventArgs e)
        {
            try
            {
                _contactNotifyWindowManager.AddNotifyWnd_AddBuddyResult(e);
                m_buddytree_widget.sort_allitems(true);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("contactList_AddBuddyResult", ex.ToString(), 10);
            }
        }

        #region 搜索
        /// <summary>
        /// Each text change rebuilds the view. Empty (after trimming) leaves search mode, rebuilds
        /// the grouped tree and re-enables the grouping items; otherwise the matches are fetched,
        /// grouping items are disabled and the results are bound.
        /// </summary>
        private void tstbSearch_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Selection is cleared first, since the rows it points to are about to be
                // replaced.
                m_buddytree_widget.selected_items.Clear();
                string keyWord = ((TextBox)sender).Text.Trim();
                if (keyWord.Length == 0)
                {
                    //未搜索的状态
                    m_buddytree_widget.searching = false;
                    m_buddytree_widget.Visible = true;


                    // refreshContactList runs only after searching is set to false, so
                    // contactNodes_Add places contacts in groups again.
                    refreshContactList();
                    mr_d_Presence.Enabled = true;
                    mr_d_Terminal.Enabled = true;
                    mr_d_Group.Enabled = true;
                    mr_d_Frequency.Enabled = true;
                    MatchHelper.Clear();
                    _searchResult.Clear();
                    return;
                }

                // The match helper is given the trimmed text; contactNodes_Add later checks
                // matches against the trimmed, lower-cased text.
                _searchResult = MatchHelper.GetMatchContacts(keyWord);

                m_buddytree_widget.searching = true;
                m_buddytree_widget.Visible = true;
                // Leaving the wizard off during search keeps the empty-list panel out of the way
                // of the results.
                setWizardUiOnNoneContact(false);
                mr_d_Presence.Enabled = false;
                mr_d_Terminal.Enabled = false;
                mr_d_Group.Enabled = false;
                mr_d_Frequency.Enabled = false;
                bindSearchResult();
            }
            catch (Exception exp)
            {
                m_buddytree_widget.sort_allitems(true);
                ClientLogger.WriteGeneral("ContactListControl", exp.ToString(), 10);
            }
        }

        /// <summary>
        /// Shows the current results as a flat list. When there are none the tree is hidden,
        /// leaving lblId (visible while searching) in view.
        /// </summary>
        private void bindSearchResult()
        {
            //如果为0个显示，并且结果也为0
            if (m_buddytree_widget.item_count == 0 && _searchResult.Count == 0)
            {
                //让出现面板 
                m_buddytree_widget.Visible = false;
                return;
            }

            // Set false before re-adding, as in refreshContactList, and the tree is painted once
            // after all results are added.
            m_buddytree_widget.allitems = false; //刷新
            if (_searchResult.Count > 0)
            {
                m_buddytree_widget.Visible = true;

                foreach (Contact c in _searchResult)
                    contactNodes_Add(c);
                m_buddytree_widget.paint();
            }
            else
            {
                m_buddytree_widget.Visible = false;
            }
        }
        /// <summary>
        /// Enter opens the first row when it is a buddy, Escape clears the search, and Down moves
        /// focus into the tree.
        /// </summary>
        private void tstbSearch_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    {
                        // An empty tree or a group header as first row makes Enter do nothing.
                        std.tree<BizControls.tree_widget.item_type>.iterator it = m_buddytree_widget.first_item;

                        if (m_buddytree_widget.end.is_equal(it))
                        {
                            return;
                        }

                        if (!(it.data is BizControls.tree_widget_buddy))
                        {
                            return;
                        }

                        // A Busy user gets the contact's details instead of a chat window.
                        if (CurrentUser.Status == UserAccountStatus.Busy)
                        {
                            _iFrameworkWnd.ContactManager.ShowContactDetail((it.data as BizControls.tree_widget_buddy).contact.Uri.Raw);
                        }
                        else
                        {
                            _iFrameworkWnd.ConversationManager.StartConversation(_iFrameworkWnd.MainWindow, ConversationOperation.Chat, (it.data as BizControls.tree_widget_buddy).contact.Uri.Raw);
                        }
                        // Clearing the text fires TextChanged, which ends the search and rebuilds
                        // the grouped tree.
                        tstbSearch.Text = "";
                    }
                    break;
                case Keys.Escape:
                    tstbSearch.Text = "";
                    break;
                case Keys.Down:
                    m_buddytree_widget.SetFocus();
                    break;
            }
        }
        #endregion

        #region 改变buddytree显示样式

        /// <summary>
        /// Applies a display mode unless the tree already has it and the call isn't forced. The
        /// trackbar is moved to match, and its value is what gets saved.
        /// </summary>
        private void changeTreeShowDetail(BuddyTreeDisplayMode command, bool forceUpdate)
        {
            if (command == m_buddytree_widget.DisplayMode && forceUpdate == false)
            {
                return;
            }

            m_buddytree_widget.DisplayMode = command;
            _toolbar.TrackbarMenu.Value = (int)command;

            CurrentUser.Configuration.UserSetting.MainWindowSetting.DisplayMode.ProposedValue = _toolbar.TrackbarMenu.Value;
        }
        #endregion

        #region 改变buddytree显示提示样式
        /// <summary>
        /// Applies the tip setting unless it equals the cached flag and the call isn't forced; the
        /// menu check, saved setting and tree flag all take the same value.
        /// </summary>
        private void changeTreeShowDetailTip(bool command, bool forceUpdate)
        {
            if (command == m_fTreeShowDetailTip && forceUpdate == false)
            {
                return;
            }

            m_fTreeShowDetailTip = command;
            mr_d_DetailMouseOver.Checked = m_fTreeShowDetailTip;

            CurrentUser.Configuration.UserSetting.MainWindowSetting.ShowMoreDetails.ProposedValue = m_fTreeShowDetailTip;

            m_buddytree_widget.show_detailtip = m_fTreeShowDetailTip;
        }
        #endregion

        #region 清除
        /// <summary>
        /// Only sets allitems on the tree; the Offline and Unknown branches call it to empty the
        /// tree.
        /// </summary>
        private void clear()
        {
            m_buddytree_widget.allitems = true;
        }

        #endregion

        #region 空白处添加联系人按钮
        /// <summary>
        /// Same add-buddy window as the panel link, but with no owner window and an empty number;
        /// exceptions are shown in a message box.
        /// </summary>
        private void stbtnAddBuddy_Click(object sender, EventArgs e)
        {
            try
            {
                _iFrameworkWnd.ContactManager.ShowAddBuddyWindow(null, string.Empty, null, string.Empty, null, ContactType.Mobile | ContactType.Fetion | ContactType.Pc);
            }
            catch (Exception ex)
            {
                _iFrameworkWnd.UnifiedMessageBox.ShowException(ex);
            }
        }
        #endregion



        /// <summary> 
        /// 清理资源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the components container is disposed here; event subscriptions on the user and
            // contact list are not removed.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region 控件初始化
        private System.Windows.Forms.ImageList imageListDrag;
        private System.Windows.Forms.ImageList imageListTree;
        private BizControls.buddytree_widget m_buddytree_widget;
        private BizControls.vscroll_widget m_buddytree_vscroll_widget;
        private System.ComponentModel.IContainer components;
        private Panel panelEmpty;


        /// <summary>
        /// Designer layout: the scroll widget is hosted on the buddy tree, the tree fills the
        /// control, and Load is wired to ContactListControl_Load. The hover colours match the focus
        /// colours except that most carry an alpha of 100 out of 255.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContactListControl));
            BizControls.crystal_band_colors crystal_band_colors1 = new BizControls.crystal_band_colors();
            BizControls.crystal_band_colors crystal_band_colors2 = new BizControls.crystal_band_colors();
            BizControls.crystal_band_colors crystal_band_colors3 = new BizControls.crystal_band_colors();
            this.imageListDrag = new System.Windows.Forms.ImageList(this.components);
            this.imageListTree = new System.Windows.Forms.ImageList(this.components);
            this.m_buddytree_vscroll_widget = new BizControls.vscroll_widget();
            this.m_buddytree_widget = new BizControls.buddytree_widget();
            this.SuspendLayout();
            // 
            // imageListDrag
            // 
            this.imageListDrag.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageListDrag.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListDrag.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // imageListTree
            // 
            this.imageListTree.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTree.ImageStream")));
            this.imageListTree.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListTree.Images.SetKeyName(0, "java_16x16.gif");
            this.imageListTree.Images.SetKeyName(1, "女头像（灰度）_16x16.png");
            // 
            // m_buddytree_vscroll_widget
            // 
            this.m_buddytree_vscroll_widget.active_arrow_color = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(96)))), ((int)(((byte)(168)))));
            this.m_buddytree_vscroll_widget.active_arrow_frame_color = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(149)))), ((int)(((byte)(204)))));
            this.m_buddytree_vscroll_widget.active_thumb_frame_color = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(149)))), ((int)(((byte)(204)))));
            this.m_buddytree_vscroll_widget.arrow_color = System.Drawing.Color.FromArgb(((int)(((byte)(136)))), ((int)(((byte)(152)))), ((int)(((byte)(152)))));
            this.m_buddytree_vscroll_widget.begin_color = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(247)))), ((int)(((byte)(250)))));
            this.m_buddytree_vscroll_widget.cover_host = true;
            this.m_buddytree_vscroll_widget.end_color = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(234)))), ((int)(((byte)(243)))));
            this.m_buddytree_vscroll_widget.for_buddytree = false;
            this.m_buddytree_vscroll_widget.for_pane = false;
            this.m_buddytree_vscroll_widget.frame_color = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(234)))), ((int)(((byte)(243)))));
            this.m_buddytree_vscroll_widget.hook_host = true;
            this.m_buddytree_vscroll_widget.host = this.m_buddytree_widget;
            this.m_buddytree_vscroll_widget.hot_begin_color = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(247)))), ((int)(((byte)(250)))));
            this.m_buddytree_vscroll_widget.hot_end_color = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(232)))), ((int)(((byte)(245)))));
            this.m_buddytree_vscroll_widget.Location = new System.Drawing.Point(580, 0);
            this.m_buddytree_vscroll_widget.Name = "m_buddytree_vscroll_widget";
            this.m_buddytree_vscroll_widget.sensitive = true;
            this.m_buddytree_vscroll_widget.Size = new System.Drawing.Size(17, 327);
            this.m_buddytree_vscroll_widget.TabIndex = 6;
            this.m_buddytree_vscroll_widget.Text = "buddytree_vscroll_widget";
            this.m_buddytree_vscroll_widget.thumb_frame_color = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(193)))), ((int)(((byte)(218)))));
            this.m_buddytree_vscroll_widget.toggle_begin_color = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(247)))), ((int)(((byte)(250)))));
            this.m_buddytree_vscroll_widget.toggle_end_color = System.Drawing.Color.FromArgb(((int)(((byte)(172)))), ((int)(((byte)(231)))), ((int)(((byte)(255)))));
            this.m_buddytree_vscroll_widget.tunnel_color = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            // 
            // m_buddytree_widget
            // 
            this.m_buddytree_widget.AllowDrop = true;
            this.m_buddytree_widget.BackColor = System.Drawing.SystemColors.Window;
            this.m_buddytree_widget.collapse_image = ((System.Drawing.Image)(resources.GetObject("m_buddytree_widget.collapse_image")));
            this.m_buddytree_widget.Cursor = System.Windows.Forms.Cursors.Default;
            this.m_buddytree_widget.DisplayMode = BizControls.BuddyTreeDisplayMode.Normal;
            this.m_buddytree_widget.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_buddytree_widget.Editable = true;
            this.m_buddytree_widget.expand_image = ((System.Drawing.Image)(resources.GetObject("m_buddytree_widget.expand_image")));
            this.m_buddytree_widget.F2Edit = true;
            crystal_band_colors1.border_color = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(198)))), ((int)(((byte)(214)))));
            crystal_band_colors1.bottompart_down_color = System.Drawing.Color.FromArgb(((int)(((byte)(215)))), ((int)(((byte)(229)))), ((int)(((byte)(247)))));
            crystal_band_colors1.bottompart_up_color = System.Drawing.Color.FromArgb(((int)(((byte)(179)))), ((int)(((byte)(208)))), ((int)(((byte)(245)))));
            crystal_band_colors1.highlight_color = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            crystal_band_colors1.toppart_down_color = System.Drawing.Color.FromArgb(((int)(((byte)(199)))), ((int)(((byte)(220)))), ((int)(((byte)(248)))));
            crystal_band_colors1.toppart_up_color = System.Drawing.Color.FromArgb(((int)(((byte)(215)))), ((int)(((byte)(230)))), ((int)(((byte)(249)))));
            this.m_buddytree_widget.focus_band_colors = crystal_band_colors1;
            crystal_band_colors2.border_color = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(180)))), ((int)(((byte)(198)))), ((int)(((byte)(214)))));
            crystal_band_colors2.bottompart_down_color = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(215)))), ((int)(((byte)(229)))), ((int)(((byte)(247)))));
            crystal_band_colors2.bottompart_up_color = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(179)))), ((int)(((byte)(208)))), ((int)(((byte)(245)))));
            crystal_band_colors2.highlight_color = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            crystal_band_colors2.toppart_down_color = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(199)))), ((int)(((byte)(220)))), ((int)(((byte)(248)))));
            crystal_band_colors2.toppart_up_color = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(215)))), ((int)(((byte)(230)))), ((int)(((byte)(249)))));
            this.m_buddytree_widget.hover_band_colors = crystal_band_colors2;
            this.m_buddytree_widget.iframework_wnd = null;
            this.m_buddytree_widget.Location = new System.Drawing.Point(0, 0);
            this.m_buddytree_widget.multi_select = true;
            this.m_buddytree_widget.Name = "m_buddytree_widget";
            this.m_buddytree_widget.NormalCursor = System.Windows.Forms.Cursors.Default;
            this.m_buddytree_widget.searching = false;
            crystal_band_colors3.border_color = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(198)))), ((int)(((byte)(214)))));
            crystal_band_colors3.bottompart_down_color = System.Drawing.Color.FromArgb(((int)(((byte)(215)))), ((int)(((byte)(229)))), ((int)(((byte)(247)))));
            crystal_band_colors3.bottompart_up_color = System.Drawing.Color.FromArgb(((int)(((byte)(179)))), ((int)(((byte)(208)))), ((int)(((byte)(245)))));
            crystal_band_colors3.highlight_color = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            crystal_band_colors3.toppart_down_color = System.Drawing.Color.FromArgb(((int)(((byte)(199)))), ((int)(((byte)(220)))), ((int)(((byte)(248)))));
            crystal_band_colors3.toppart_up_color = System.Drawing.Color.FromArgb(((int)(((byte)(215)))), ((int)(((byte)(230)))), ((int)(((byte)(249)))));
            this.m_buddytree_widget.select_band_colors = crystal_band_colors3;
            this.m_buddytree_widget.show_detailtip = true;
            this.m_buddytree_widget.Size = new System.Drawing.Size(597, 327);
            this.m_buddytree_widget.sort_style = BizControls.buddytree_widget.SORTSTYLE.ALLGROUPS;
            this.m_buddytree_widget.TabIndex = 5;
            // 
            // ContactListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.m_buddytree_vscroll_widget);
            this.Controls.Add(this.m_buddytree_widget);
            this.Name = "ContactListControl";
            this.Size = new System.Drawing.Size(597, 327);
            this.Load += new System.EventHandler(this.ContactListControl_Load);
            this.ResumeLayout(false);

        }


        #endregion

    }
}
