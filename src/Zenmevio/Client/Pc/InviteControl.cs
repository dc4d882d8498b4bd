/*
 * Lets the user pick contacts from a tree and shows each pick as a clickable label in a flow panel
 * on the other side of a split container. The constructor only stores its inputs and wires a few
 * events. Loading adds the search handlers and scroll widgets. Building the tree waits for the
 * hosting form's Shown event, so the filter properties the host sets after construction are
 * already in place. From then on, checking a node runs CheckNode, which keeps three things in
 * step: the shared _selectedContacts list, the labels in flowPanlContacts, and the tri-state group
 * checkboxes. Removing a label by double-click, the Delete menu or the Delete key goes the other
 * way and unchecks the matching tree nodes. Typing in the search box rebuilds the tree as a flat
 * list of matches and then re-checks nodes for contacts that are still selected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Utils;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Common;
using Zenmevio.Utils;
using Win32 = Zenmevio.Client.Utils.Win32;

namespace Zenmevio.Client.Pc
{
    public partial class InviteControl : UserControl
    {
        /// <summary>
        /// Extra pixels added above and below the text when resizeMessageLabel recomputes the label
        /// height. For example, 2 lines with a Font.Height of 12 give 2*12 + 5*2 = 34.
        /// </summary>
        private const int lblMessagePadding = 5;
        /// <summary>
        /// When true (the default), bindList calls BindGroups and builds one group node per contact
        /// group. When false, the contacts are listed flat at the top level of the tree.
        /// </summary>
        private bool _showGroup = true;
        /// <summary>
        /// Upper bound on _selectedContacts.Count. The default int.MaxValue means no practical
        /// limit, and FormatSelectInfo then shows int.MaxValue minus the count as the remaining
        /// number.
        /// </summary>
        private int _maxSelectedCount = int.MaxValue;
        private bool _showJ2MER1 = true;
        private bool _showSymbianR1 = true;
        /// <summary>
        /// Read only by IsContactCanShow, and its two values apply different tests. False hides
        /// contacts whose presence is SMS-offline. True instead hides contacts whose
        /// PersonalInfo.Provision is not 1.
        /// </summary>
        private bool _showSMSOffline = true;

        /// <summary>
        /// Chooses which capability flag IsContactCanShow tests, and whether the address book is
        /// bound instead of the contact list. SelectMobileBookContact also makes OnLoad show the
        /// panel for typing a mobile number.
        /// </summary>
        private SelectContactsType _selectType;

        public event EventHandler<SplitterEventArgs> SplitterMoved;
        /// <summary>
        /// Raised by flowPanlContacts_ControlsChanged whenever a label is added to or removed from
        /// flowPanlContacts. This is how callers learn that the selection changed.
        /// </summary>
        public event EventHandler SelectedContactsChanged;

        /// <summary>
        /// The signed-in user's own Contact. bindList sets it only when ShowSelf is true, and it
        /// becomes the Tag of the self node. The search handler checks it for null before offering
        /// that node again.
        /// </summary>
        private Contact me = null;
        private IFrameworkWindow _framework;
        private bool _onlyShowOnline;
        /// <summary>
        /// Holds the caller's list reference when one is passed, not a copy. Pruning and trimming
        /// in InviteControl_Shown therefore change the caller's list as well. Every entry that is
        /// added also gets a label.
        /// </summary>
        private List<Contact> _selectedContacts;
        /// <summary>
        /// Contacts never shown. Membership is tested with List.Contains, so the equality of
        /// Contact decides what matches.
        /// </summary>
        private List<Contact> _excludeContacts;
        private bool _showSMSOnline;
        private bool _showSelf;
        private bool _showMobileBuddy;
        /// <summary>
        /// Created on first use through MatchHelper for the current user. Cleared when the search
        /// text becomes empty.
        /// </summary>
        private ContactMatchHelper _matchHelper;

        /// <summary>
        /// When true, OnSizeChanged recomputes lblMessage's height from its text. Setting
        /// MessageLabelHeight turns it off.
        /// </summary>
        private bool autoResizeMessageLabel;

        private bool showLiteUser = true;
        /// <summary>
        /// Copied into the search box's EmptyTextTip only during OnLoad. Assigning it after loading
        /// has no visible effect.
        /// </summary>
        public string emptyText = StringTable.Contact.ContactSearchEmptyText;
        private bool _searchTextboxAtTop;
        private AddressContactMatchHelper _AddressContactMatchHelper;
        /// <summary>
        /// While true, txtSearch_TextChanged returns at once and ignores text changes.
        /// </summary>
        private bool fireByFunction;
        /// <summary>
        /// Last trimmed search text. When the new trimmed text equals it, the tree is not rebuilt.
        /// For example, adding a trailing space does nothing.
        /// </summary>
        private string _lastSearchKeyWord = "";

        /// <summary>
        /// These shorter constructors chain down to the five-argument one. They pass null lists,
        /// SelectContactsType.None and a horizontal split.
        /// </summary>
        public InviteControl(IFrameworkWindow framework)
            : this(framework, null)
        {
        }

        public InviteControl(IFrameworkWindow framework, List<Contact> selectedContacts) :
            this(framework, selectedContacts, null)
        { }

        public InviteControl(IFrameworkWindow framework, List<Contact> selectedContacts, List<Contact> excludeContacts)
            : this(framework, selectedContacts, excludeContacts, SelectContactsType.None, Orientation.Horizontal)
        { }

        public InviteControl(IFrameworkWindow framework, List<Contact> selectedContacts, List<Contact> excludeContacts, SelectContactsType selectType)
            : this(framework, selectedContacts, excludeContacts, selectType, Orientation.Horizontal)
        { }

        public InviteControl(IFrameworkWindow framework, List<Contact> selectedContacts, List<Contact> excludeContacts, SelectContactsType selectType, Orientation orientation)
        {
            // Must run first, because every later line uses fields that the designer code creates.
            InitializeComponent();
            this.xSplitContainer.Orientation = orientation;
            // Width and Height here are still the designer size of 269x382. A vertical split
            // therefore starts at 269/2 = 134, and a horizontal one at 382*3/4 = 286.
            if (orientation == Orientation.Vertical)
            {
                SplitterDistance = this.Width / 2;
                // In vertical mode, both panes are kept at least 170 pixels wide. The designer
                // default is 125.
                this.xSplitContainer.Panel2MinSize = 170;
                this.xSplitContainer.Panel1MinSize = 170;
            }
            else
            {
                SplitterDistance = this.Height * 3 / 4;
            }
            // The search box belongs to the toolbar. This field aliases it so the rest of the
            // class can hook its events and read its text.
            this.txtSearch = toolbarSearch.SearchTextBox;
            _selectType = selectType;
            _framework = framework;
            this._selectedContacts = selectedContacts;
            _excludeContacts = excludeContacts;
            this.xSplitContainer.SplitterMoved += xSplitContainer_SplitterMoved;
            this.GotFocus += new EventHandler(InviteControl_GotFocus);
            // Both additions and removals go to the same handler, so every label change raises
            // SelectedContactsChanged.
            this.flowPanlContacts.ControlAdded += flowPanlContacts_ControlsChanged;
            this.flowPanlContacts.ControlRemoved += flowPanlContacts_ControlsChanged;

        }

        //主动改变选择后
        private void flowPanlContacts_ControlsChanged(object sender, ControlEventArgs e)
        {
            if (SelectedContactsChanged != null)
            {
                SelectedContactsChanged(this, EventArgs.Empty);
            }
        }

        private void InviteControl_GotFocus(object sender, EventArgs e)
        {
            // Passes focus on to the search box so that typing goes straight into the search.
            txtSearch.Focus();
        }

        /// <summary>
        /// Finishes the setup that needs the parent form. FindForm must return a form here, because
        /// its Shown event is subscribed at the end.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Makes sure the list exists before InviteControl_Shown prunes and sorts it.
            if (_selectedContacts == null)
            {
                _selectedContacts = new List<Contact>();
            }
            if (this._selectType == SelectContactsType.SelectMobileBookContact)
            {
                // The mobile-number box accepts digits only. The designer already limits it to 11
                // characters.
                ControlHelper.SetAcceptDigitOnly(txtMobileNo, true);
                pnlAddMobileBook.Visible = true;
            }

            this.lblNoneContacts.Text = StringTable.ContactTree.FoundNone;
            this.txtSearch.MaxLength = 64;

            this.txtSearch.EmptyTextTip = emptyText;
            txtSearch.TextChanged += new EventHandler(txtSearch_TextChanged);
            this.txtSearch.KeyDown += new KeyEventHandler(txtSearch_KeyDown);
            this.txtSearch.GotFocus += new EventHandler(txtSearch_GotFocus);
            this.txtSearch.LostFocus += new EventHandler(txtSearch_LostFocus);

            flowPanlContacts.LostFocus += (a, c) =>
            {
                // When the label panel loses focus, every label highlight is cleared. The Delete
                // key therefore acts only on labels highlighted while the panel has focus.
                UnCheckAllLable();
            };

            // Custom scrollbars are attached to the tree and to the label panel. Each one is added
            // to its host's parent, so the host must already have a parent at this point.
            vscroll_widget scroll_inst = BizControls.scroll_maker.instance.vscroll();
            scroll_inst.host = this.treeContacts;
            scroll_inst.sensitive = true;
            this.treeContacts.Parent.Controls.Add(scroll_inst);

            vscroll_widget scroll_inst2 = BizControls.scroll_maker.instance.vscroll();
            scroll_inst2.sensitive = true;
            scroll_inst2.for_pane = true;
            scroll_inst2.stylized_mode = true;
            scroll_inst2.host = this.flowPanlContacts;
            this.flowPanlContacts.Parent.Controls.Add(scroll_inst2);

            hscroll_widget scroll_inst3 = BizControls.scroll_maker.instance.hscroll();
            scroll_inst3.sensitive = true;
            scroll_inst3.for_pane = true;
            scroll_inst3.stylized_mode = true;
            scroll_inst3.host = this.flowPanlContacts;
            this.flowPanlContacts.Parent.Controls.Add(scroll_inst3);
            // Every checkbox change in the tree is routed to CheckNode.
            this.treeContacts.NodeAferCheck +=
                new NodeAfterCheck(treeContacts_NodeAferCheck);

            // Binding is deferred until the form is shown, so filter properties set after
            // construction still apply to the first build of the tree.
            FindForm().Shown += InviteControl_Shown;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Only auto-resizing labels are re-measured. A height set through MessageLabelHeight
            // stays as it is.
            if (this.AutoResizeMessageLabel)
            {
                resizeMessageLabel();
            }
        }

        void txtSearch_LostFocus(object sender, EventArgs e)
        {
            if (this.TxtSearchLostFocus != null)
            {
                // Relayed with a null sender and null args, so handlers must not depend on either.
                TxtSearchLostFocus(null, null);
            }
        }

        /// <summary>
        /// Builds the tree, then reconciles the initial selection with it. Contacts that fail
        /// IsContactCanShow are dropped. The rest are sorted, their nodes are checked, the list is
        /// trimmed to MaxSelectedCount, the count label is refreshed, and a warning is shown if
        /// anything was trimmed.
        /// </summary>
        void InviteControl_Shown(object sender, EventArgs e)
        {
            btnAddMobileBook.Size = new System.Drawing.Size(75, 21);
            bindList();
            // Walks backwards so that removing an entry does not shift the indices of entries not
            // yet visited.
            for (int i = _selectedContacts.Count - 1; i >= 0; i--)
            {
                if (!IsContactCanShow(_selectedContacts[i]))
                {
                    this._selectedContacts.Remove(_selectedContacts[i]);
                }
            }
            // Sorted with the default comparer, so labels are created in this order.
            this._selectedContacts.Sort();
            // Runs before trimming but only visits the first MaxSelectedCount entries. For
            // example, with a maximum of 3 and 5 entries, only entries 0 to 2 get checked nodes
            // and labels, and entries 3 and 4 are removed below.
            ReSelectNodes();
            bool islimit = false;
            if (_selectedContacts.Count > _maxSelectedCount)
            {
                // Removes entries from the end down to index _maxSelectedCount, so exactly the
                // first _maxSelectedCount entries remain.
                for (int i = _selectedContacts.Count - 1; i >= _maxSelectedCount; i--)
                {
                    this._selectedContacts.Remove(_selectedContacts[i]);
                }
                islimit = true;
            }
            FormatSelectInfo();
            if (islimit)
            {
                // Shown only when entries were dropped for the limit, not when they were dropped
                // by IsContactCanShow.
                this._framework.UnifiedMessageBox.ShowWarning(this, string.Format(StringTable.Conversation.MsgSelectLimit, _maxSelectedCount));
            }
        }

        private void ReSelectNodes()
        {
            // Handles the first min(Count, MaxSelectedCount) entries. The second test stops the
            // loop once the limit index is reached.
            for (int i = 0; i < _selectedContacts.Count; i++)
            {
                if (i < _maxSelectedCount)
                {
                    CheckContactNode(_selectedContacts[i]);
                }
                if (i >= _maxSelectedCount)
                {
                    break;
                }
            }
        }

        public int SplitterDistance
        {
            // Passes straight through to the inner split container. The constructor uses it to set
            // the first split position.
            get { return this.xSplitContainer.SplitterDistance; }
            set { this.xSplitContainer.SplitterDistance = value; }
        }

        public bool SearchTextboxAtTop
        {
            get
            {
                return _searchTextboxAtTop;
            }
            set
            {
                // Returning when the value is unchanged avoids reordering the docked controls a
                // second time.
                if (_searchTextboxAtTop == value) { return; }

                _searchTextboxAtTop = value;

                if (value)
                {
                    // Among the controls docked to the top, the one sent to the back is laid out
                    // first and takes the topmost strip. This puts the toolbar above the message
                    // label and the number panel, and the label takes the toolbar's color.
                    this.toolbarSearch.SendToBack();
                    lblMessage.BackColor = Color.FromArgb(202, 212, 222);
                }
                else
                {
                    // Sends the message label to the back, so it takes the topmost strip instead
                    // of the toolbar and goes back to a transparent background.
                    lblMessage.SendToBack();
                    lblMessage.BackColor = Color.Transparent;
                }
            }
        }

        /// <summary>
        /// 展示无效状态下的SMS用户
        /// </summary>
        public bool ShowSMSOffline
        {
            get { return _showSMSOffline; }
            set { this._showSMSOffline = value; }
        }

        public bool ShowSymbianR1
        {
            // When false, IsContactCanShow hides contacts whose client type is SymbianS60V3R1.
            // Like the other filters, a change only shows once the tree is rebuilt by bindList or
            // a search.
            get { return _showSymbianR1; }
            set { this._showSymbianR1 = value; }
        }

        public bool ShowJ2MER1
        {
            // When false, IsContactCanShow hides contacts whose client type is J2MER1.
            get { return _showJ2MER1; }
            set { this._showJ2MER1 = value; }
        }

        public bool ShowMobileBuddy
        {
            // Defaults to false, so contacts that are MobileBuddy instances are hidden unless this
            // is set.
            get { return _showMobileBuddy; }
            set { _showMobileBuddy = value; }
        }

        /// <summary>
        /// 展示手机在线的用户
        /// </summary>
        public bool ShowSMSOnline
        {
            // Defaults to false, which hides contacts whose MainPresence is
            // ZENMEVIO_CommOnlineMobOnline.
            get { return _showSMSOnline; }
            set { _showSMSOnline = value; }
        }

        public bool OnlyShowOnline
        {
            // When true, IsContactCanShow hides contacts whose MainPresence is Offline.
            get { return _onlyShowOnline; }
            set { _onlyShowOnline = value; }
        }

        public int MaxSelectedCount
        {
            // Checked only when new picks are made. Lowering it after the control is shown does
            // not remove picks already made; it only blocks further ones.
            get { return _maxSelectedCount; }
            set { this._maxSelectedCount = value; }
        }

        public bool ShowGroup
        {
            // Read by bindList to choose between the grouped and the flat layout.
            get { return _showGroup; }
            set { this._showGroup = value; }
        }

        public string Message
        {
            get { return lblMessage.Text; }
            // Only sets the text. The height follows it only when AutoResizeMessageLabel is true
            // and the control's size changes.
            set { lblMessage.Text = value; }
        }

        public bool AutoResizeMessageLabel
        {
            get
            {
                return autoResizeMessageLabel;
            }
            set
            {
                autoResizeMessageLabel = value;
            }
        }

        public int MessageLabelHeight
        {
            get
            {
                return lblMessage.Height;
            }
            set
            {
                // Fixes the height and switches auto-resize off, so the next size change does not
                // overwrite this value.
                lblMessage.Height = value;
                AutoResizeMessageLabel = false;
            }
        }

        private User CurrentUser
        {
            get
            {
                // Read from the framework's account manager on every access; the value is not
                // cached here.
                return _framework.AccountManager.CurrentUser;
            }
        }

        public List<Contact> SelectedContacts
        {
            // Returns the live list, not a copy. Changing it directly bypasses the labels and the
            // tree checkboxes.
            get
            {
                if (_selectedContacts == null)
                {
                    _selectedContacts = new List<Contact>();
                }
                return _selectedContacts;
            }
        }

        public Contact SelectedContact
        {
            get
            {
                // Returns the highlighted node, not a checked one. The result is null when no node
                // is highlighted or when the node's Tag is not a Contact, such as a group node.
                if (this.treeContacts.SelectedNode == null) { return null; }
                if (this.treeContacts.SelectedNode.Tag is Contact)
                {
                    return this.treeContacts.SelectedNode.Tag as Contact;
                }
                else return null;
            }
        }

        public bool SearchTextBoxVisible
        {
            get { return toolbarSearch.Visible; }
            // Hides or shows the whole search toolbar, not just the text box.
            set { toolbarSearch.Visible = value; }
        }

        public bool ShowSelf
        {
            // Read by bindList, which adds the self node at the top level ahead of the groups.
            get { return _showSelf; }
            set { _showSelf = value; }
        }

        AddressContactMatchHelper AddressContactMatchHelper
        {
            get
            {
                // Created for the current user on first use and then reused for the life of the
                // control.
                if (this._AddressContactMatchHelper == null)
                {
                    this._AddressContactMatchHelper = new AddressContactMatchHelper(CurrentUser);
                }
                return this._AddressContactMatchHelper;
            }
        }

        ContactMatchHelper MatchHelper
        {
            get
            {
                if (_matchHelper == null)
                {
                    this._matchHelper = new ContactMatchHelper(CurrentUser);
                }
                return this._matchHelper;
            }
        }


        public SelectContactsType SelectType
        {
            get
            {
                return _selectType;
            }
            internal set
            {
                // Only internal code can change it, and a change does not rebuild the tree that is
                // already bound.
                _selectType = value;
            }
        }

        /// <summary>
        /// 展示网站好友
        /// </summary>
        public bool ShowLiteUser
        {
            get { return showLiteUser; }
            // When false, IsContactCanShow hides contacts whose IsLiteUser is true.
            set { showLiteUser = value; }
        }

        /// <summary>
        /// The tests run in a fixed order and stop at the first decision. The current user is
        /// always shown. Excluded contacts and, when ShowLiteUser is false, lite users are hidden.
        /// For the five select types listed in the switch, a single capability flag decides.
        /// SelectContactsType.None, and any other value, falls through to the checks on relation,
        /// blocking and presence.
        /// </summary>
        private bool IsContactCanShow(Contact contact)
        {
            // Compared by raw URI, so the self contact passes even if it also appears in the
            // exclusion list.
            if (contact.Uri.Raw == CurrentUser.Uri.Raw)
            {
                return true;
            }
            if (this._excludeContacts != null && this._excludeContacts.Contains(contact))
            { return false; }
            if (!this.ShowLiteUser && contact.IsLiteUser)
            {
                return false;
            }

            if (this.SelectType != SelectContactsType.None)
            {
                // Each listed case returns at once, so in these modes the required checks below
                // are never applied.
                switch (this.SelectType)
                {
                    case SelectContactsType.SelectAddImContremarkable :
                        return contact.EnableMultiIM;
                    case SelectContactsType.SelectIVRContact :
                        return contact.EnableIvr;
                    case SelectContactsType.SelectRemarkable:
                        return contact.EnableSMS;
                    case SelectContactsType.SelectInviteContact :
                        return contact.EnableInviteJoinGroup;
                    case SelectContactsType.SelectMobileBookContact:
                        return true;
                }
            }


            {//必选条件
                // A contact must have RelationStatus 1 and must not be blocked, either by its type
                // or by its IsBlocked flag.
                if (contact.RelationStatus != 1) { return false; }
                if (contact.Type == ContactType.Block) { return false; }
                if (contact.IsBlocked) { return false; }
                if (!this.ShowSMSOffline)
                {
                    if (contact.Presence.IsSmsOffline)
                    {
                        return false;
                    }
                }
                else
                {
                    // With ShowSMSOffline true, this branch replaces the SMS-offline test with a
                    // provisioning test. For example, a contact whose Provision is 0 is hidden
                    // even if it is online.
                    if (contact.PersonalInfo.Provision != 1)
                    {
                        return false;
                    }
                }
                if (!this.ShowSymbianR1 && contact.Presence.ClientTypeType == ClientType.SymbianS60V3R1) { return false; }
                if (!this.ShowJ2MER1 && contact.Presence.ClientTypeType == ClientType.J2MER1) { return false; }
                // Applied after the SMS tests, so OnlyShowOnline and ShowSMSOnline can each hide a
                // contact that has already passed them.
                if (this.OnlyShowOnline && contact.Presence.MainPresence == MainPresence.Offline) { return false; }
                if (!this.ShowSMSOnline && contact.Presence.MainPresence == MainPresence.ZENMEVIO_CommOnlineMobOnline) { return false; }

                if (contact is MobileBuddy && !this.ShowMobileBuddy) { return false; }
            }

            return true;
        }

        /// <summary>
        /// Fills the tree in a fixed order: the optional self node, then groups or a flat list,
        /// then the first node is highlighted. Exceptions are logged and not rethrown. The finally
        /// block still updates the empty-tree label.
        /// </summary>
        private void bindList()
        {
            try
            {
                this.treeContacts.BeginUpdate();
                if (this.ShowSelf)
                {
                    // Looks up the user's own contact, creating it if needed, so that it can serve
                    // as the Tag of the self node.
                    this.me = this.CurrentUser.ContactList.FindOrCreateContact(this.CurrentUser.Uri.Raw, new AsyncBizOperation());
                    this.AddMySelfNode();
                }
                // ShowGroup takes precedence. In mobile-book mode with groups on, BindGroups
                // switches to the address-book groups by itself.
                if (this.ShowGroup)
                {
                    BindGroups();
                }
                else if (_selectType == SelectContactsType.SelectMobileBookContact)
                {
                    // The flat address-book list keeps only entries that allow direct SMS.
                    List<AddressBookContact> list = GetAllowAddressBookContacts(this.CurrentUser.AddressBookList.ListAddressBook);
                    BindAddressContacts(null, list);
                }
                else
                {
                    List<Contact> list = GetAllowContacts(this.CurrentUser.ContactList.Contacts.ListContacts);
                    BindContacts(null, list);
                }
                if (this.treeContacts.Nodes.Count > 0)
                {
                    // Highlights the first node so keyboard navigation starts there. This does not
                    // check it.
                    this.treeContacts.SelectedNode = this.treeContacts.Nodes[0] as PaintTreeNode;
                }
                this.treeContacts.EndUpdate();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
            finally
            {
                // Runs even after an exception, so the empty-tree label always matches the final
                // node count.
                this.lblNoneContacts.Visible = this.treeContacts.Nodes.Count == 0;
            }
        }

        private void BindMobileBookInfo(BuddySelectionGroupNode parent, List<AddressBookContact> list)
        {
        }
        /// <summary>
        /// 绑定手机帮记
        /// </summary>
        private void BindAddressContacts(BuddySelectionGroupNode node, List<AddressBookContact> list)
        {
            list.Sort();
            foreach (AddressBookContact contact in list)
            {
                AddAddressBuddyNode(node, contact);
            }
        }

        /// <summary>
        /// The mobile number goes in the mood-phrase slot and the entry's small portrait is used as
        /// the status image.
        /// </summary>
        private void AddAddressBuddyNode(BuddySelectionGroupNode node, AddressBookContact contact)
        {
            BuddySelectionBuddyNode n = new BuddySelectionBuddyNode();
            n.NickName = contact.DisplayName;
            n.MoodPhrase = contact.MobileNo;
            n.Tag = contact;
            n.StatusImage = contact.PortraitSmall;
            treeContacts.AddBuddyNode(node, n);
        }

        /// <summary>
        /// The caption is either the raw mobile number or "DisplayName&lt;MobileNo&gt;". For
        /// example, a display name "A" with number "123" gives "A&lt;123&gt;".
        /// </summary>
        private void AddMobileBookNode(BuddySelectionGroupNode parent, AddressBookContact contact)
        {
            BuddySelectionBuddyNode n = new BuddySelectionBuddyNode();
            if (string.IsNullOrEmpty(contact.DisplayName))
            {
                n.NickName = contact.Uri.MobileNo;
            }
            else
            {
                n.NickName = contact.DisplayName + "<" + contact.MobileNo + ">";
            }
            n.MoodPhrase = "";
            n.Tag = contact;
            n.StatusImage = null;
            treeContacts.AddBuddyNode(parent, n);
        }

        /// <summary>
        /// Adds a top-level node for the current user with a 16x16 thumbnail of their portrait and
        /// me as its Tag. If me is already selected, the node is checked and CheckNode adds its
        /// label. AddLabel skips duplicates, so re-adding the node during a search adds no second
        /// label.
        /// </summary>
        private void AddMySelfNode()
        {
            BuddySelectionBuddyNode n = new BuddySelectionBuddyNode();
            n.Name = "我自己";
            n.NickName = "我自己";
            n.MoodPhrase = "";
            n.StatusImage = ImageHelper.GetThumbnailImage(CurrentUser.PersonalInfo.Portrait, 16, 16);
            n.Tag = me;
            treeContacts.AddBuddyNode(null, n);
            if (this._selectedContacts.Contains(me))
            {
                n.CheckState = CheckState.Checked;
                CheckNode(n);
            }
        }

        /// <summary>
        /// In mobile-book mode, group Id 1 receives the non-mobile address-book entries and every
        /// other group receives the mobile ones. Otherwise, each contact group is filtered through
        /// GetAllowContacts and ungrouped contacts follow at the top level. Groups with no eligible
        /// members get no node, and captions carry the count, e.g. "Friends (3)".
        /// </summary>
        private void BindGroups()
        {
            try
            {
                if (_selectType == SelectContactsType.SelectMobileBookContact)
                {
                    List<AddressBookContact> list;
                    // Iterates while holding a lock on the groups collection, so other code that
                    // locks the same object cannot change it mid-loop.
                    lock (this.CurrentUser.AddressBookList.Groups)
                    {
                        foreach (ContactGroup group in this.CurrentUser.AddressBookList.Groups)
                        {
                            if (group.Id == 1)
                            {
                                list = GetAllowAddressBookContacts(this.CurrentUser.AddressBookList.ListAddressBook, false);
                            }
                            else
                            {
                                list = GetAllowAddressBookContacts(this.CurrentUser.AddressBookList.ListAddressBook, true);
                            }
                            if (list.Count > 0)
                            {
                                BuddySelectionGroupNode n = new BuddySelectionGroupNode(group.Name + string.Format(" ({0})", list.Count), CheckState.Unchecked);
                                n.Tag = group;
                                this.treeContacts.AddBuddyGroup(n);
                                BindAddressContacts(n, list);
                            }
                        }
                    }
                    // Ends mobile-book binding here, so BindNoneGroupContacts never runs in that
                    // mode.
                    return;
                }

                lock (this.CurrentUser.ContactList.Groups)
                {
                    foreach (ContactGroup group in this.CurrentUser.ContactList.Groups)
                    {
                        // A contact that belongs to several groups gets a node under each one.
                        // FormatOtherGroupBuddyNode keeps these copies in step.
                        List<Contact> list = GetAllowContacts(group.Contacts.ListContacts);
                        if (list.Count > 0)
                        {
                            BuddySelectionGroupNode n = new BuddySelectionGroupNode(group.Name + string.Format(" ({0})", list.Count), CheckState.Unchecked);
                            n.Tag = group;
                            this.treeContacts.AddBuddyGroup(n);
                            BindContacts(n, list);
                        }
                    }
                }
                // Adds contacts with no group at the top level, after all the group nodes.
                BindNoneGroupContacts();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Keeps entries that allow direct SMS and whose IsMobileAddressBook equals the flag, so
        /// one call yields either the mobile entries or the other entries.
        /// </summary>
        private List<AddressBookContact> GetAllowAddressBookContacts(List<AddressBookContact> list, bool IsMobileContact)
        {
            List<AddressBookContact> l = new List<AddressBookContact>();
            foreach (AddressBookContact contact in list)
            {
                if (contact.EnableSendDirectSMS && ((IsMobileContact == contact.IsMobileAddressBook)))
                {
                    l.Add(contact);
                }
            }
            return l;
        }
        /// <summary>
        /// Same filter as below without the mobile flag. The two overloads differ only in parameter
        /// type; the search path uses the ICollection one.
        /// </summary>
        private List<AddressBookContact> GetAllowAddressBookContacts(List<AddressBookContact> list)
        {
            List<AddressBookContact> l = new List<AddressBookContact>();
            foreach (AddressBookContact contact in list)
            {
                if (contact.EnableSendDirectSMS)
                {
                    l.Add(contact);
                }
            }
            return l;
        }

        private List<AddressBookContact> GetAllowAddressBookContacts(ICollection<AddressBookContact> list)
        {
            List<AddressBookContact> l = new List<AddressBookContact>();
            foreach (AddressBookContact contact in list)
            {
                if (contact.EnableSendDirectSMS)
                {
                    l.Add(contact);
                }
            }
            return l;
        }

        /// <summary>
        /// Builds a new list, so the later in-place sort never reorders the source collection.
        /// </summary>
        private List<Contact> GetAllowContacts(List<Contact> sourceList)
        {
            List<Contact> l = new List<Contact>();
            foreach (Contact contact in sourceList)
            {
                if (IsContactCanShow(contact))
                {
                    l.Add(contact);
                }
            }
            return l;
        }

        private void BindContacts(BuddySelectionGroupNode parent, List<Contact> lstContacts)
        {
            // Sorts the filtered copy, then adds nodes under parent. A null parent means the top
            // level.
            lstContacts.Sort();
            foreach (Contact contact in lstContacts)
            {
                AddBuddyNode(parent, contact);
            }
        }

        private void AddBuddyNode(BuddySelectionGroupNode parent, Contact contact)
        {
            BuddySelectionBuddyNode n = new BuddySelectionBuddyNode();
            n.NickName = contact.DisplayName;
            n.MoodPhrase = contact.Presence.MoodPhrase;
            // The Tag is how CheckNode, RemoveTreeNodeSelect and the other walkers recognise which
            // contact a node stands for.
            n.Tag = contact;
            n.StatusImage = contact.PresenceIcon;
            treeContacts.AddBuddyNode(parent, n);
        }

        private void BindNoneGroupContacts()
        {
            // Locks the collection's SyncRoot while scanning it for contacts with an empty
            // BelongToGroups.
            lock (this.CurrentUser.ContactList.Contacts.SyncRoot)
            {
                List<Contact> l = new List<Contact>();
                foreach (Contact contact in this.CurrentUser.ContactList.Contacts)
                {
                    if (contact.BelongToGroups.Count == 0)
                    {
                        if (IsContactCanShow(contact))
                        {
                            l.Add(contact);
                        }
                    }
                }
                // Nothing is added when no ungrouped contact passes the filter.
                if (l.Count > 0)
                {
                    BindContacts(null, l);
                }
            }
        }

        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // Clearing the text raises TextChanged, which rebuilds the full unfiltered tree.
                this.txtSearch.Text = string.Empty;
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Marking Return as an input key delivers it to the control instead of letting the
            // form handle it as a dialog key.
            if (keyData == Keys.Return)
            {
                return true;
            }
            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Dispatches on the node's Tag: group nodes go to CheckGroupNode, and contact nodes,
        /// including address-book entries, go to CheckContactNode. Exceptions are logged so they do
        /// not escape the tree's event.
        /// </summary>
        private void CheckNode(PaintTreeNode node)
        {
            try
            {
                if (node.Tag is ContactGroup)
                {
                    CheckGroupNode(node);
                }
                else if (node.Tag is Contact)
                {
                    CheckContactNode(node);
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// The node's checkbox has already been changed, and this brings the list, labels and group
        /// state in line with it. When checked, the contact is added if there is room; at the limit
        /// the checkbox is reverted, a warning is shown and the method stops. When unchecked, the
        /// contact and its label are removed. Both paths refresh the parent's tri-state and mirror
        /// the change to the contact's nodes in other groups.
        /// </summary>
        private void CheckContactNode(PaintTreeNode node)
        {
            Contact contact = node.Tag as Contact;
            if ((node as BuddySelectionBuddyNode).CheckState == CheckState.Checked)
            {
                // A contact that is already selected skips the limit test. This is the path
                // ReSelectNodes takes, and it only makes sure a label exists.
                if (!this._selectedContacts.Contains(contact))
                {
                    if (_selectedContacts.Count < _maxSelectedCount)
                    {
                        _selectedContacts.Add(contact);
                    }
                    else
                    {
                        (node as BuddySelectionBuddyNode).CheckState = CheckState.Unchecked;
                        // Recomputes the group checkbox after the revert, so it does not keep
                        // showing the rejected pick.
                        FormatGroupCheckState(node);
                        this._framework.UnifiedMessageBox.ShowWarning(this, string.Format(StringTable.Conversation.MsgSelectLimit, _maxSelectedCount));
                        return;
                    }
                }
                if (SelectType == SelectContactsType.SelectMobileBookContact)
                {
                    AddressBookContact c = contact as AddressBookContact;
                    // In mobile-book mode the label reads "Name<MobileNo>", which assumes the Tag
                    // is an AddressBookContact.
                    AddLabel(string.Format("{0}<{1}>", c.Name, c.MobileNo), contact);
                }
                else
                {
                    AddLabel(contact.DisplayName, contact);
                }
                FormatGroupCheckState(node);
                // Passes the parent group node so that group is skipped while copies in other
                // groups are updated.
                FormatOtherGroupBuddyNode(node.Parent, contact, true);
            }
            else
            {
                if (this._selectedContacts.Contains(contact))
                {
                    _selectedContacts.Remove(contact);
                }
                RemoveLable(contact);
                FormatGroupCheckState(node);
                FormatOtherGroupBuddyNode(node.Parent, contact, false);
            }
        }

        /// <summary>
        /// Walks two levels, top-level nodes and their direct children, and unchecks every node
        /// whose Tag equals the contact. For child nodes the group's tri-state is recomputed.
        /// Labels and the list are left to the caller.
        /// </summary>
        private void RemoveTreeNodeSelect(Contact contact)
        {
            try
            {
                for (int i = 0; i < this.treeContacts.Nodes.Count; i++)
                {
                    PaintTreeNode node = this.treeContacts.Nodes[i] as PaintTreeNode;
                    if ((node.Tag is Contact) && ((node.Tag as Contact) == contact))
                    {
                        (node as BuddySelectionBuddyNode).CheckState = CheckState.Unchecked;
                    }
                    foreach (PaintTreeNode n in this.treeContacts.Nodes[i].Nodes)
                    {
                        if ((n.Tag as Contact) == contact)
                        {
                            (n as BuddySelectionBuddyNode).CheckState = CheckState.Unchecked;
                            FormatGroupCheckState(n as BuddySelectionBuddyNode);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Checking a group checks its children one by one while there is room. Once the limit is
        /// reached, the remaining unselected children are unchecked. The warning appears at most
        /// once, because the first recompute leaves the group Indeterminate or Unchecked. For
        /// example, with a maximum of 5, 3 already picked and 4 new children, 2 are checked, the
        /// third triggers the warning and the fourth is unchecked silently.
        /// </summary>
        private void CheckGroupNode(PaintTreeNode node)
        {
            bool check = (node as BuddySelectionGroupNode).CheckState == CheckState.Checked;
            foreach (PaintTreeNode treenode in node.Nodes)
            {
                Contact contact = treenode.Tag as Contact;

                if (check)
                {
                    if (_selectedContacts.Count < _maxSelectedCount)
                    {
                        (treenode as BuddySelectionBuddyNode).CheckState = CheckState.Checked;
                        if (!this._selectedContacts.Contains(contact))
                        {
                            _selectedContacts.Add(contact);
                            if ((contact as AddressBookContact) != null)
                            {
                                // AddLabel returns false when a label for this contact already
                                // exists or creation fails, and the loop then stops, leaving the
                                // later children as they are.
                                if (!AddLabel(string.Format("{0}<{1}>", (contact as AddressBookContact).Name, (contact as AddressBookContact).MobileNo), contact))
                                {
                                    break;
                                }
                            }
                            else
                            {
                                if (!AddLabel(contact.DisplayName, contact))
                                {
                                    break;
                                }
                            }

                            // Passes the group node so this group's own children are not revisited
                            // while the copies elsewhere are checked.
                            FormatOtherGroupBuddyNode(node, contact, true);
                        }
                    }
                    else
                    {
                        if (!this._selectedContacts.Contains(contact))
                        {
                            (treenode as BuddySelectionBuddyNode).CheckState = CheckState.Unchecked;
                            if ((node as BuddySelectionGroupNode).CheckState == CheckState.Checked)
                            {
                                FormatGroupCheckState(treenode as BuddySelectionBuddyNode);
                                this._framework.UnifiedMessageBox.ShowWarning(this, string.Format(StringTable.Conversation.MsgSelectLimit, _maxSelectedCount));
                            }
                            this.FormatOtherGroupBuddyNode(treenode, contact, false);
                        }
                    }
                }
                else
                {
                    // Unchecking a group removes every child contact from the list and the labels.
                    // RemoveTreeNodeSelect also unchecks the contact's copies in other groups.
                    if (this._selectedContacts.Contains(contact))
                    {
                        this._selectedContacts.Remove(contact);
                    }
                    RemoveLable(contact);
                    RemoveTreeNodeSelect(contact);
                }
            }
        }

        /// <summary>
        /// Checks the node for a given contact, used when re-applying a selection. Address-book
        /// nodes at the top level match by Id, other top-level contact nodes by Uri.Raw, and child
        /// nodes by ==, expanding their group first. When the tree is empty, only a label is added.
        /// </summary>
        private void CheckContactNode(Contact contact)
        {
            if (this.treeContacts.Nodes.Count == 0)
            {
                AddLabel(contact.DisplayName, contact);
                return;
            }
            for (int i = 0; i < this.treeContacts.Nodes.Count; i++)
            {
                PaintTreeNode node = this.treeContacts.Nodes[i] as PaintTreeNode;
                AddressBookContact c = node.Tag as AddressBookContact;
                if (c != null)
                {
                    AddressBookContact c1 = contact as AddressBookContact;
                    if (c1 != null && c.Id == c1.Id)
                    {
                        (node as BuddySelectionBuddyNode).CheckState = CheckState.Checked;
                        CheckContactNode(node);
                        return;
                    }
                }
                else if (node.Tag is Contact)
                {
                    if ((node.Tag as Contact).Uri.Raw == contact.Uri.Raw)
                    {
                        (node as BuddySelectionBuddyNode).CheckState = CheckState.Checked;
                        CheckContactNode(node);
                        return;
                    }
                }
                foreach (PaintTreeNode n in this.treeContacts.Nodes[i].Nodes)
                {
                    if ((n.Tag as Contact) == contact)
                    {
                        if (!this.treeContacts.Nodes[i].IsExpanded)
                        {
                            this.treeContacts.Nodes[i].Expand();
                        }

                        (n as BuddySelectionBuddyNode).CheckState = CheckState.Checked;
                        CheckContactNode(n);
                        return;
                    }
                }

                // Reached for each top-level node that did not match. The first pass adds the
                // label. Later AddLabel calls return false because GetLabelByContact finds it, and
                // a later match still checks its node.
                if (contact is AddressBookContact)
                {
                    AddressBookContact c1 = contact as AddressBookContact;
                    AddLabel(string.Format("{0}<{1}>", c1.Name, c1.MobileNo), contact);
                }
                else
                {
                    AddLabel(contact.DisplayName, contact);
                }
            }
        }

        /// <summary>
        /// Syncs the other nodes of a contact that belongs to more than one group. Every top-level
        /// node except node is visited. A top-level buddy node for the contact gets the new state.
        /// In a group whose Id is in BelongToGroups, the matching child is updated and the group's
        /// tri-state recomputed. For example, checking the contact under group 2 also checks its
        /// copy under group 5.
        /// </summary>
        private void FormatOtherGroupBuddyNode(TreeNode node, Contact contact, bool check)
        {

            //loop all node内 找出带此buddy的BelongToGroup 不包括自己或者自己的group
            if (contact.BelongToGroups.Count <= 1)
            { return; }
            for (int i = 0; i < this.treeContacts.Nodes.Count; i++)
            {
                if (this.treeContacts.Nodes[i] != node)
                {
                    if (treeContacts.Nodes[i] is BuddySelectionBuddyNode)
                    {
                        if ((this.treeContacts.Nodes[i] as BuddySelectionBuddyNode).Tag as Contact == contact)
                        {
                            if (check)
                            {
                                (this.treeContacts.Nodes[i] as BuddySelectionBuddyNode).CheckState = CheckState.Checked;
                            }
                            else
                            {
                                (this.treeContacts.Nodes[i] as BuddySelectionBuddyNode).CheckState = CheckState.Unchecked;
                            }
                        }
                    }
                    else if (contact.BelongToGroups.Contains(((this.treeContacts.Nodes[i] as BuddySelectionGroupNode).Tag as ContactGroup).Id))
                    {
                        foreach (PaintTreeNode n in this.treeContacts.Nodes[i].Nodes)
                        {
                            if ((n as BuddySelectionBuddyNode).Tag as Contact == contact)
                            {
                                if (check)
                                {
                                    (n as BuddySelectionBuddyNode).CheckState = CheckState.Checked;
                                }
                                else
                                {
                                    (n as BuddySelectionBuddyNode).CheckState = CheckState.Unchecked;
                                }
                                FormatGroupCheckState(n);
                            }

                        }
                    }

                }
            }
        }
        /// <summary>
        /// Sets the parent group's checkbox from its children: all checked gives Checked, some
        /// gives Indeterminate, none gives Unchecked. For example, 1 checked child out of 3 gives
        /// Indeterminate. Top-level nodes have no parent and are left alone.
        /// </summary>
        private static void FormatGroupCheckState(PaintTreeNode node)
        {
            if (node.Parent != null)
            {
                bool hasSelected = false;
                bool isAllSelected = true;
                foreach (TreeNode n in node.Parent.Nodes)
                {
                    if ((n as BuddySelectionBuddyNode).CheckState != CheckState.Checked)
                    {
                        isAllSelected = false;
                    }
                    else
                    {
                        hasSelected = true;
                    }
                }
                if (isAllSelected)
                {
                    (node.Parent as BuddySelectionGroupNode).CheckState = CheckState.Checked;
                }
                else
                {
                    if (hasSelected)
                    {
                        (node.Parent as BuddySelectionGroupNode).CheckState = CheckState.Indeterminate;
                    }
                    else
                    {
                        (node.Parent as BuddySelectionGroupNode).CheckState = CheckState.Unchecked;
                    }
                }
            }
        }

        private void FormatSelectInfo()
        {
            int c = this._selectedContacts.Count;
            // Shows the selected count and the remaining room. For example, a maximum of 10 with 3
            // selected shows 3 and 7.
            this.lblSelectInfo.Text = string.Format(StringTable.Conversation.MsgInviteSelectedInfo, c, this._maxSelectedCount - c);
        }

        private void RemoveLable(object tag)
        {
            try
            {
                // Removes the first label whose Tag is the same object as tag, then refreshes the
                // count even if no label matched.
                for (int i = 0; i < this.flowPanlContacts.Controls.Count; i++)
                {
                    if ((this.flowPanlContacts.Controls[i] as Label).Tag == tag)
                    {
                        this.flowPanlContacts.Controls.Remove(this.flowPanlContacts.Controls[i]);
                        break;
                    }
                }
                this.FormatSelectInfo();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Creates the label for a pick but does not touch _selectedContacts; callers keep the list
        /// in step. It returns false if the contact already has a label or anything throws. Adding
        /// the label raises ControlAdded and so SelectedContactsChanged.
        /// </summary>
        private bool AddLabel(string name, object tag)
        {
            try
            {
                if (tag is Contact)
                {
                    Contact c = tag as Contact;
                    if (this.GetLabelByContact(c) != null)
                    {
                        return false;
                    }
                    // The current user's label uses the same fixed text as the self node instead
                    // of its display name.
                    if (c.Uri.Raw == this.CurrentUser.Uri.Raw)
                    {
                        name = "我自己";
                    }
                }
                Label lbl = new Label();
                lbl.UseMnemonic = false;
                lbl.Tag = tag;
                lbl.Text = name;
                lbl.Font = new Font("SimSun", 9, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                lbl.Size = new Size(41, 12);
                lbl.AutoSize = true;
                lbl.Padding = new Padding(1, 2, 1, 2);
                this.flowPanlContacts.Controls.Add(lbl);
                // A click toggles the label's highlight and a double-click removes the pick.
                lbl.MouseClick += new MouseEventHandler(lblContact_MouseClick);
                lbl.DoubleClick += new EventHandler(lblContact_DoubleClick);
                FormatSelectInfo();
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A double-click removes the contact entirely: from the list, from the panel and from
        /// every tree node.
        /// </summary>
        private void lblContact_DoubleClick(object sender, EventArgs e)
        {
            Label lb = sender as Label;
            if (lb == null)
                return;
            RemoveCheckedLabels(lb);
        }

        private void lblContact_MouseClick(object sender, MouseEventArgs e)
        {
            // Bit 0x8000 of GetKeyState is set while the key is held down, so these flags read the
            // state of Ctrl and Shift at the time of the click.
            bool ctrl = ((Win32.NativeMethods.GetKeyState((int)Keys.ControlKey) &
            0x8000) != 0);
            bool Shit = ((Win32.NativeMethods.GetKeyState((int)Keys.ShiftKey) &
            0x8000) != 0);

            // A plain click first clears all highlights, so it always ends with exactly this label
            // highlighted. A Ctrl-click on a highlighted label turns that highlight off.
            if (!ctrl && !Shit)
            {
                UnCheckAllLable();
            }

            // Focus moves to the panel so the Delete key reaches flowPanlContacts_PreviewKeyDown,
            // and so the panel's later LostFocus clears the highlights.
            flowPanlContacts.Focus();
            Label lb = sender as Label;

            Console.WriteLine(lb.ForeColor);

            if (IsCheckedLabel(lb))
            {
                UnCheckLabel(lb);
            }
            else
            {
                CheckLabel(lb);
                // This reads as (no Ctrl and no Shift) or (no anchor yet). A plain click therefore
                // always resets the anchor, while a modified click sets it only when none exists.
                if (!ctrl && !Shit || lastCheckIndex == -1)
                {
                    lastCheckIndex = GetLabelIndex(lb);
                }
                if (e.Button == MouseButtons.Right)
                {
                    // The menu item carries the clicked label, which menuDelete_Click reads back.
                    this.menuDelete.Tag = lb;
                    this.menuOperation.Show(MousePosition);
                }
            }

            // Shift selects the range between the anchor and the clicked label, inclusive, and
            // clears the rest. For example, with the anchor at 1, a Shift-click on index 4
            // highlights 1 to 4 and clears 0 and 5 onward. The bound check skips this when labels
            // removed since then left the anchor out of range.
            if (Shit && lastCheckIndex != -1 && lastCheckIndex < this.flowPanlContacts.Controls.Count)
            {
                int thisIndex = GetLabelIndex(lb);
                int start = thisIndex > lastCheckIndex ? lastCheckIndex : thisIndex;
                int end = thisIndex > lastCheckIndex ? thisIndex : lastCheckIndex;
                for (int i = start; i <= end; i++)
                {
                    CheckLabel(this.flowPanlContacts.Controls[i] as Label);
                }
                for (int i = 0; i < start; i++)
                {
                    UnCheckLabel(this.flowPanlContacts.Controls[i] as Label);
                }
                if (end < this.flowPanlContacts.Controls.Count)
                {
                    for (int i = end + 1; i < this.flowPanlContacts.Controls.Count; i++)
                    {
                        UnCheckLabel(this.flowPanlContacts.Controls[i] as Label);
                    }
                }

            }

        }

        /// <summary>
        /// Returns the label's position in the panel, or -1 when it is not there.
        /// </summary>
        private int GetLabelIndex(Label label)
        {
            for (int i = 0; i < this.flowPanlContacts.Controls.Count; i++)
            {
                if (this.flowPanlContacts.Controls[i] == label)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Finds a contact's label by comparing each label's Tag as a Contact with ==. AddLabel
        /// uses it to refuse duplicates.
        /// </summary>
        private Label GetLabelByContact(Contact contact)
        {
            for (int i = 0; i < this.flowPanlContacts.Controls.Count; i++)
            {
                if (this.flowPanlContacts.Controls[i].Tag as Contact == contact)
                {
                    return this.flowPanlContacts.Controls[i] as Label;
                }
            }
            return null;
        }

        /// <summary>
        /// The highlighted labels. The same state is also shown by their white-on-black colors.
        /// </summary>
        private List<Label> _CheckedLabel = new List<Label>();

        private void UnCheckAllLable()
        {
            // The loop casts every child to Label, so the panel must contain only labels.
            foreach (Label lbl in flowPanlContacts.Controls)
            {
                if (IsCheckedLabel(lbl))
                {
                    UnCheckLabel(lbl);
                }
            }
            _CheckedLabel.Clear();
        }

        private void CheckLabel(Label label)
        {
            // A highlight is stored both as colors and as list membership. The parameterless
            // RemoveCheckedLabels detects it by ForeColor White, so the two must stay in step.
            label.ForeColor = Color.White;
            label.BackColor = Color.Black;
            if (!_CheckedLabel.Contains(label))
            {
                _CheckedLabel.Add(label);
            }
        }

        private void UnCheckLabel(Label label)
        {
            label.ForeColor = Color.Black;
            label.BackColor = Color.Transparent;
            _CheckedLabel.Remove(label);
        }

        private bool IsCheckedLabel(Label lbl)
        {
            return _CheckedLabel.Contains(lbl);
        }

        /// <summary>
        /// Index of the anchor label for Shift ranges; -1 means there is no anchor.
        /// </summary>
        private int lastCheckIndex = -1;

        private void flowPanlContacts_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // The Delete key removes every highlighted label's contact through the same path as a
            // double-click.
            if (e.KeyValue == (int)Keys.Delete)
            {
                foreach (Label lb in this._CheckedLabel)
                {
                    RemoveCheckedLabels(lb);
                }
            }
        }

        private void menuDelete_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem mItem = sender as ToolStripMenuItem;
            if (mItem == null)
                return;
            // The Tag holds the label that was right-clicked. Labels whose Tag is not a Contact
            // are ignored.
            Label lb = mItem.Tag as Label;
            if (lb == null)
                return;
            Contact c = lb.Tag as Contact;
            if (c == null)
                return;
            RemoveCheckedLabels(lb);
        }

        /// <summary>
        /// Removes every label drawn in the highlight color, walking backwards so removals do not
        /// skip entries. When the label removed was the last one, the anchor index is moved down by
        /// one.
        /// </summary>
        private void RemoveCheckedLabels()
        {
            try
            {
                for (int i = this.flowPanlContacts.Controls.Count - 1; i >= 0; i--)
                {
                    if (this.flowPanlContacts.Controls[i].ForeColor == Color.White)
                    {
                        Contact c = (this.flowPanlContacts.Controls[i].Tag as Contact);
                        this._selectedContacts.Remove(c);
                        this.flowPanlContacts.Controls.Remove(this.flowPanlContacts.Controls[i]);
                        RemoveTreeNodeSelect(c);
                        if (i == this.flowPanlContacts.Controls.Count)
                        {
                            this.lastCheckIndex--;
                        }


                    }
                }
                this.FormatSelectInfo();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Removes the contact from the list before removing its label. The ControlRemoved event
        /// therefore raises SelectedContactsChanged with the list already updated, and the tree and
        /// the count label follow afterwards.
        /// </summary>
        private void RemoveCheckedLabels(Label lb)
        {
            if (lb == null)
                return;
            Contact c = lb.Tag as Contact;
            if (c == null)
                return;
            try
            {
                this._selectedContacts.Remove(c);
                this.flowPanlContacts.Controls.Remove(lb);
                RemoveTreeNodeSelect(c);
                this.FormatSelectInfo();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Rebuilds the tree for the trimmed search text. Empty text restores the full layout
        /// through bindList. Any other text gets a flat list of matches from the helper for the
        /// current mode, filtered the same way as normal binding. Afterwards, nodes are re-checked
        /// for contacts that are still selected; labels for selections outside the results stay
        /// because AddLabel skips duplicates.
        /// </summary>
        private void txtSearch_TextChanged(object sender, EventArgs e)
        {
            if (fireByFunction) { return; }
            try
            {
                string text = this.txtSearch.Text.Trim();
                if (text == _lastSearchKeyWord) { return; }
                _lastSearchKeyWord = text;

                // The tree is cleared before either branch, so a failure while binding leaves it
                // empty and the finally block shows the empty label.
                this.treeContacts.Nodes.Clear();

                if (text.Length <= 0)
                {
                    bindList();
                    MatchHelper.Clear();
                }
                else
                {
                    ContactCollection cols = null;
                    ICollection<AddressBookContact> addressBookCollection = null;
                    List<AddressBookContact> addressBookContacts = null;
                    if (_selectType == SelectContactsType.SelectMobileBookContact)
                    {
                        addressBookCollection = this.AddressContactMatchHelper.GetMatchContacts(text);
                    }
                    else
                    {
                        cols = MatchHelper.GetMatchContacts(text);
                    }
                    List<Contact> l = null;

                    if (_selectType == SelectContactsType.SelectMobileBookContact)
                    {
                        addressBookContacts = GetAllowAddressBookContacts(addressBookCollection);
                    }
                    else
                    {
                        l = GetAllowContacts(cols.ListContacts);
                    }

                    if (ShowSelf && me != null)
                    {
                        try
                        {
                            // The self node is offered when the text is a substring of either
                            // fixed literal, of the user's mobile number or of the user's Sid. For
                            // example, "ozi" matches "woziji". Any exception here is swallowed, so
                            // the rest of the search still runs.
                            if ("woziji".Contains(text) || "我自己".Contains(text) ||
                                CurrentUser.MobileNo.Contains(text) || CurrentUser.Sid.ToString().Contains(text))
                            {
                                AddMySelfNode();
                            }
                        }
                        catch { }
                    }

                    if (_selectType == SelectContactsType.SelectMobileBookContact)
                    {
                        BindAddressContacts(null, addressBookContacts);
                    }
                    else
                    {
                        BindContacts(null, l);
                    }
                }
                // Re-applies existing picks to the new nodes, keeping each visible node's checkbox
                // consistent with the labels.
                if (_selectedContacts.Count > 0)
                {
                    this.ReSelectNodes();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
            finally
            {
                // Runs even after an exception, so the empty-result label always matches the node
                // count.
                this.lblNoneContacts.Visible = this.treeContacts.Nodes.Count == 0;
            }
        }

        void txtSearch_GotFocus(object sender, EventArgs e)
        {
            if (this.TxtSearchFocus != null)
            {
                // Relayed with a null sender and null args, like TxtSearchLostFocus.
                TxtSearchFocus(null, null);
            }
        }

        public event EventHandler TxtSearchFocus;
        public event EventHandler TxtSearchLostFocus;

        public void SetTreeFocus()
        {
            this.treeContacts.Focus();
        }

        private void treeContacts_NodeAferCheck(object sender, BuddySelectionTreeCheckEventArgs e)
        {
            // Every checkbox change raised by the tree goes through CheckNode, which picks the
            // group or the contact path.
            CheckNode(e.Node);
        }

        private void xSplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            if (SplitterMoved != null)
            {
                // Forwards the inner container's sender and event args unchanged.
                SplitterMoved(sender, e);
            }
        }

        /// <summary>
        /// Unchecks every top-level contact node and every child node, recomputing each group's
        /// state. It then empties the list and the labels and refreshes the count. Only the first
        /// two levels of the tree are visited.
        /// </summary>
        public void ClearSelection()
        {
            try
            {
                for (int i = 0; i < this.treeContacts.Nodes.Count; i++)
                {
                    PaintTreeNode node = this.treeContacts.Nodes[i] as PaintTreeNode;
                    if (node.Tag is Contact)
                    {

                        (node as BuddySelectionBuddyNode).CheckState = CheckState.Unchecked;

                    }
                    foreach (PaintTreeNode n in this.treeContacts.Nodes[i].Nodes)
                    {
                        (n as BuddySelectionBuddyNode).CheckState = CheckState.Unchecked;
                        FormatGroupCheckState(n as BuddySelectionBuddyNode);
                    }
                }
                _selectedContacts.Clear();
                this.flowPanlContacts.Controls.Clear();
                FormatSelectInfo();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void btnAddMobileBook_Click(object sender, EventArgs e)
        {
            try
            {
                // The trimmed input must pass IsCmccMobileNo. If it does not, an error balloon
                // shows for 1500 ms and the text is selected so it can be typed again.
                if (ZenmevioHelper.IsCmccMobileNo(txtMobileNo.Text.Trim()) == false)
                {
                    BalloonHelper.ShowBallon(txtMobileNo, "请输入中国移动的手机号码！", "错误！", ToolTipIcon.Error,1500);
                    txtMobileNo.SelectAll();
                    txtMobileNo.Focus();
                    return;
                }
                // Returns silently when any current pick already has this number, either as an
                // address-book entry's MobileNo or through its Uri.MobileNo.
                foreach (Contact ctact in _selectedContacts)
                {
                    if (ctact is AddressBookContact && (ctact as AddressBookContact).MobileNo == txtMobileNo.Text.Trim() )
                    {
                        return ;
                    }
                    else if (ctact.Uri.MobileNo == txtMobileNo.Text.Trim())
                    {
                        return ;
                    }
                }

                {
                    if (this._selectedContacts.Count < this._maxSelectedCount)
                    {
                        bool isNodeTre = false;
                        // Only second-level nodes, the children of groups, are searched for an
                        // address-book entry with this number. A match is checked through the
                        // normal node path, which adds its label.
                        for (int i = 0; i < this.treeContacts.Nodes.Count; i++)
                        {
                            if (isNodeTre)
                            {
                                break;
                            }
                            foreach (PaintTreeNode n in this.treeContacts.Nodes[i].Nodes)
                            {
                                if ((n.Tag as Contact) is AddressBookContact &&
                                    ((n.Tag as Contact) as AddressBookContact).MobileNo == txtMobileNo.Text.Trim()
                                    )
                                {
                                    if ((n as BuddySelectionBuddyNode).CheckState == CheckState.Checked)
                                    {
                                        break;
                                    }
                                    (n as BuddySelectionBuddyNode).CheckState = CheckState.Checked;
                                    CheckContactNode(n);
                                    isNodeTre = true;
                                    break;
                                }
                            }
                        }
                        // When no node matched, a stranger is looked up or created from the typed
                        // text and added straight to the list and the labels.
                        if (!isNodeTre)
                        {
                            Stranger stranger = CurrentUser.ContactList.FindOrCreateStranger(txtMobileNo.Text);
                            this._selectedContacts.Add(stranger);
                            AddLabel(txtMobileNo.Text, stranger);
                        }
                        // The box is cleared only after a successful add, not after a duplicate or
                        // a limit warning.
                        txtMobileNo.Text = string.Empty;
                    }
                    else
                    {
                        this._framework.UnifiedMessageBox.ShowWarning(this, string.Format(StringTable.Conversation.MsgSelectLimit, _maxSelectedCount));
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException( ex) ;
            }
        }

        private void resizeMessageLabel()
        {
            // Measures the text within the label's current size with no prefix handling, matching
            // how the label itself draws it.
            Size textSize = TextRenderer.MeasureText(lblMessage.Text, lblMessage.Font, lblMessage.Size, TextFormatFlags.NoPrefix);
            // Estimates the line count from the measured width. For example, 500 pixels of text in
            // a 269-pixel label gives ceil(1.86) = 2 lines.
            int lines = (int)Math.Ceiling((double)textSize.Width / lblMessage.Width);
            // With Font.Height 12, 2 lines give a height of 2*12 + 5*2 = 34.
            lblMessage.Height = lines * lblMessage.Font.Height + lblMessagePadding * 2;
        }
    }
}
