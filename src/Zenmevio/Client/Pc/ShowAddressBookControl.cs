/*
 * Shows the current user's address-book contacts in a tree with a search box, and keeps one chosen
 * contact in a list that callers read through SelectedContacts. OnLoad sets up the search handlers
 * and scroll bars and hooks the host form's Shown event. When the form is shown, bindList fills
 * the tree, and selecting a node (by the user or by bindList) checks it and makes it the only
 * entry in _selectedContacts. Typing in the search box rebuilds the tree from
 * AddressContactMatchHelper matches, and clearing it restores the full list. Each change to the
 * selection raises SelectedContactsChanged.
 */
namespace Zenmevio.Client.Pc
{
    using Zenmevio.Client;
    using WelreTia;
    using Zenmevio.Client.Pc.BizControls;
    using Zenmevio.Client.Pc.Controls;
    using Zenmevio.Client.Resource;
    using Zenmevio.Client.Utils;
    using Zenmevio.Utils;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;

    internal class ShowAddressBookControl : UserControl
    {
        protected Image _defaultPortrait;
        /// <summary>
        /// Set once in the constructor from a local that is always SelectContactsType.None.
        /// </summary>
        private SelectContactsType _selectType;
        private IFrameworkWindow _framework;
        /// <summary>
        /// Upper bound on selections, int.MaxValue here; it also appears in the limit warning text
        /// and caps how many entries ReSelectNodes re-checks.
        /// </summary>
        private int _maxSelectedCount = 2147483647;
        /// <summary>
        /// Live selection list; it is created lazily either in OnLoad or in the SelectedContacts
        /// getter, whichever runs first.
        /// </summary>
        private List<WelreTia.AddressBookContact> _selectedContacts;
        private bool _searchTextboxAtTop;
        /// <summary>
        /// Created on first use through MatchHelper, and cleared when the search text becomes
        /// empty.
        /// </summary>
        private AddressContactMatchHelper _matchHelper;
        /// <summary>
        /// Trimmed text of the last search that was handled, so an edit that trims to the same
        /// keyword does not rebuild the tree.
        /// </summary>
        private string _lastSearchKeyWord = "";
        private IContainer components;
        public BuddySelectionTree treeContacts;
        private BListControlToolbar toolbarSearch;
        private ToolStripMenuItem menuDelete;
        private Zenmevio.Client.Pc.Controls.XSplitContainer xSplitContainer;
        private XTextBox txtSearch;
        private BizControls.menu_widget menuOperation;
        private Panel pnlOnlyForBorderShit;
        private FlowLayoutPanel flowPanlContacts;
        private Label lblNoneContacts;
        private Label lblMessage;
        private Panel panel1;
        private Panel panel2;
        /// <summary>
        /// Read only in OnLoad as the search box's empty-text tip, so it must be assigned before
        /// the control loads.
        /// </summary>
        public string emptyText = StringTable.Contact.ContactSearchEmptyText;

        public event EventHandler<SplitterEventArgs> SplitterMoved;

        public event EventHandler SelectedContactsChanged;
        public event EventHandler TxtSearchFocus;
        public event EventHandler TxtSearchLostFocus;


        public ShowAddressBookControl(IFrameworkWindow framework, string message, ICollection<WelreTia.AddressBookContact> contacts)
        {
            this.InitializeComponent();
            // The orientation is fixed to Horizontal, so the else branch runs: a height of 382
            // gives a splitter distance of 382 * 3 / 4 = 286. OnLoad later overrides this.
            Orientation horizontal = Orientation.Horizontal;
            SelectContactsType none = SelectContactsType.None;
            if (horizontal == Orientation.Vertical)
            {
                this.SplitterDistance = base.Width / 2;
                this.xSplitContainer.Panel2MinSize = 170;
                this.xSplitContainer.Panel1MinSize = 170;
            }
            else
            {
                this.SplitterDistance = base.Height * 3 / 4;
            }
            // The search box belongs to the toolbar, so the field is repointed to it before OnLoad
            // attaches the text handlers.
            this.txtSearch = this.toolbarSearch.SearchTextBox;
            this._selectType = none;
            this._framework = framework;
            this.xSplitContainer.SplitterMoved += new SplitterEventHandler(this.xSplitContainer_SplitterMoved);
            // Focus given to the whole control is passed on to the search box.
            this.GotFocus += new EventHandler(this.InviteControl_GotFocus);
            // Adding or removing a control in the flow panel counts as a selection change for
            // subscribers.
            this.flowPanlContacts.ControlAdded += new ControlEventHandler(this.flowPanlContacts_ControlsChanged);
            this.flowPanlContacts.ControlRemoved += new ControlEventHandler(this.flowPanlContacts_ControlsChanged);

            // The default portrait is an embedded resource in the assembly that defines
            // TabControlEx, and it is used for contacts that have no linked Contact.
            Assembly asm = System.Reflection.Assembly.GetAssembly(typeof(Zenmevio.Client.Pc.TabControlEx));
            _defaultPortrait = Zenmevio.Client.Utils.ResourceHelper.GetResImage(asm, "Zenmevio.Client.Pc.Resource.addressBookDefaultIcon1.png");
        }

        private void flowPanlContacts_ControlsChanged(object sender, ControlEventArgs e)
        {
            if (SelectedContactsChanged != null)
            {
                SelectedContactsChanged(this, EventArgs.Empty);
            }
        }

        private void InviteControl_GotFocus(object sender, EventArgs e)
        {
            this.txtSearch.Focus();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            
            // Keeps any list the SelectedContacts getter already created before load instead of
            // replacing it.
            if (this._selectedContacts == null)
            {
                this._selectedContacts = new List<WelreTia.AddressBookContact>();
            }

            // Hiding panel2, dropping Panel2's minimum and moving the splitter to the full height
            // collapses the lower pane, so the tree takes the whole control; fixing the splitter
            // stops the user from dragging it back.
            this.panel2.Visible = false;
            this.xSplitContainer.Panel2MinSize = 0;
            this.SplitterDistance = base.Height;
            this.xSplitContainer.IsSplitterFixed = true;

            this.treeContacts._bolDrawCheckBox = false;
            this.treeContacts._bolDrawCheckBox = true;
            // Subscribed here, before bindList runs on Shown, so the first-node selection made by
            // bindList goes through this handler.
            this.treeContacts.AfterSelect += new TreeViewEventHandler(this.treeContacts_AfterSelect);

            this.lblNoneContacts.Text = StringTable.ContactTree.FoundNone;
            // Limits the search text to 64 characters.
            this.txtSearch.MaxLength = 0x40;
            this.txtSearch.EmptyTextTip = this.emptyText;
            this.txtSearch.TextChanged += new EventHandler(this.txtSearch_TextChanged);
            this.txtSearch.KeyDown += new KeyEventHandler(this.txtSearch_KeyDown);
            this.txtSearch.GotFocus += new EventHandler(this.txtSearch_GotFocus);
            this.txtSearch.LostFocus += new EventHandler(this.txtSearch_LostFocus);
            // Custom scroll widgets are attached to the parents of the tree and the flow panel and
            // are linked to them through host.
            vscroll_widget widget = scroll_maker.instance.vscroll();
            widget.host = this.treeContacts;
            widget.sensitive = true;
            this.treeContacts.Parent.Controls.Add(widget);
            vscroll_widget _w = scroll_maker.instance.vscroll();
            _w.sensitive = true;
            _w.for_pane = true;
            _w.stylized_mode = true;
            _w.host = this.flowPanlContacts;
            this.flowPanlContacts.Parent.Controls.Add(_w);
            hscroll_widget _h = scroll_maker.instance.hscroll();
            _h.sensitive = true;
            _h.for_pane = true;
            _h.stylized_mode = true;
            _h.host = this.flowPanlContacts;
            this.flowPanlContacts.Parent.Controls.Add(_h);

            // The tree is filled only once the hosting form is shown, so the control must already
            // be inside a form when it loads; FindForm would otherwise return null.
            base.FindForm().Shown += new EventHandler(this.InviteControl_Shown);
        }

        /// <summary>
        /// Single-choice selection: every top-level node is unchecked, the chosen one is checked,
        /// and the list is cleared before the contact is added, so it always holds exactly that one
        /// contact. Nodes whose Tag is not an AddressBookContact are ignored.
        /// </summary>
        private void treeContacts_AfterSelect(object sender, TreeViewEventArgs e)
        {
            BuddySelectionBuddyNode node = e.Node as BuddySelectionBuddyNode;
            if (node != null)
            {
                if (node.Tag is WelreTia.AddressBookContact)
                {
                    WelreTia.AddressBookContact item = node.Tag as WelreTia.AddressBookContact;
                    // The count is tested before the clear, so the warning appears only when the
                    // list already holds _maxSelectedCount entries.
                    if (this._selectedContacts.Count < this._maxSelectedCount)
                    {
                        for (int i = 0; i < this.treeContacts.Nodes.Count; i++)
                        {
                            (this.treeContacts.Nodes[i] as PaintTreeNode as BuddySelectionBuddyNode).CheckState = CheckState.Unchecked;
                        }
                        node.CheckState = CheckState.Checked;
                        this._selectedContacts.Clear();
                        this._selectedContacts.Add(item);

                        if (this.SelectedContactsChanged != null)
                        {
                            this.SelectedContactsChanged(this, EventArgs.Empty);
                        }
                    }
                    else
                    {
                        this._framework.UnifiedMessageBox.ShowWarning(this, string.Format(StringTable.Conversation.MsgSelectLimit, this._maxSelectedCount));
                    }
                }
            }
        }

        private void txtSearch_LostFocus(object sender, EventArgs e)
        {
            if (this.TxtSearchLostFocus != null)
            {
                // Raised with a null sender and null args, so subscribers must not rely on either.
                this.TxtSearchLostFocus(null, null);
            }
        }

        private void InviteControl_Shown(object sender, EventArgs e)
        {
            this.bindList();
        }

        /// <summary>
        /// Re-checks at most _maxSelectedCount stored contacts in list order, for example only the
        /// first 2 if the limit were 2.
        /// </summary>
        private void ReSelectNodes()
        {
            for (int i = 0; i < this._selectedContacts.Count; i++)
            {
                if (i < this._maxSelectedCount)
                {
                    this.CheckContactNode(this._selectedContacts[i]);
                }
                if (i >= this._maxSelectedCount)
                {
                    break;
                }
            }
        }
         
        public int SplitterDistance
        {
            get
            {
                return this.xSplitContainer.SplitterDistance;
            }
            set
            {
                this.xSplitContainer.SplitterDistance = value;
            }
        }

        /// <summary>
        /// Docked controls at the back of the z-order are placed first, so sending the toolbar to
        /// the back puts it above the message label. The label then takes the same blue-grey as the
        /// toolbar; sending the label back restores the default order with a transparent label.
        /// Nothing happens when the value does not change.
        /// </summary>
        public bool SearchTextboxAtTop
        {
            get
            {
                return this._searchTextboxAtTop;
            }
            set
            {
                if (this._searchTextboxAtTop != value)
                {
                    this._searchTextboxAtTop = value;
                    if (value)
                    {
                        this.toolbarSearch.SendToBack();
                        this.lblMessage.BackColor = Color.FromArgb(0xca, 0xd4, 0xde);
                    }
                    else
                    {
                        this.lblMessage.SendToBack();
                        this.lblMessage.BackColor = Color.Transparent;
                    }
                }
            }
        }

        public string Message
        {
            get
            {
                return this.lblMessage.Text;
            }
            set
            {
                this.lblMessage.Text = value;
            }
        }

        private WelreTia.User CurrentUser
        {
            get
            {
                return this._framework.AccountManager.CurrentUser;
            }
        }

        /// <summary>
        /// Returns the live list and not a copy; the tree handlers clear and refill it in place.
        /// </summary>
        public List<WelreTia.AddressBookContact> SelectedContacts
        {
            get
            {
                if (this._selectedContacts == null)
                {
                    this._selectedContacts = new List<WelreTia.AddressBookContact>();
                }
                return this._selectedContacts;
            }
        }

         

        /// <summary>
        /// Reads the tree's current node rather than the checked-contact list, and returns null
        /// when nothing is selected or the node's Tag is not an AddressBookContact.
        /// </summary>
        public WelreTia.AddressBookContact SelectedContact
        {
            get
            {
                if (this.treeContacts.SelectedNode == null)
                {
                    return null;
                }
                if (this.treeContacts.SelectedNode.Tag is WelreTia.AddressBookContact)
                {
                    return (this.treeContacts.SelectedNode.Tag as WelreTia.AddressBookContact);
                }
                return null;
            }
        }

 

        public bool SearchTextBoxVisible
        {
            get
            {
                return this.toolbarSearch.Visible;
            }
            set
            {
                this.toolbarSearch.Visible = value;
            }
        }

        private AddressContactMatchHelper MatchHelper
        {
            get
            {
                if (this._matchHelper == null)
                {
                    this._matchHelper = new AddressContactMatchHelper(this.CurrentUser);
                }
                return this._matchHelper;
            }
        }
 

        private bool IsContactCanShow(WelreTia.AddressBookContact contact)
        {
            return true;
        }
        
        /// <summary>
        /// Appends every contact of the current user's address book as a top-level node; the caller
        /// clears the tree first when rebuilding. Setting SelectedNode to the first node raises
        /// AfterSelect, which checks that contact and makes it the selection.
        /// </summary>
        private void bindList()
        {
            try
            {
                treeContacts.BeginUpdate();

                ICollection<AddressBookContact> lst = this.CurrentUser.AddressBookList.Contacts;
                this.BindContacts(null, lst);

                if (this.treeContacts.Nodes.Count > 0)
                {
                    this.treeContacts.SelectedNode = this.treeContacts.Nodes[0] as PaintTreeNode;
                }

                treeContacts.EndUpdate();
             
            }
            catch (Exception exception)
            {
                // Exceptions are logged and not rethrown; the finally block still updates the
                // empty label from whatever nodes were added.
                ClientLogger.WriteException(exception);
            }
            finally
            {
                this.lblNoneContacts.Visible = this.treeContacts.Nodes.Count == 0;
            }
        }

        private void PersonalInfo_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
        }
        
        /// <summary>
        /// Copies only the contacts that pass IsContactCanShow into a new list and leaves the
        /// source unchanged.
        /// </summary>
        private ICollection<WelreTia.AddressBookContact> GetAllowContacts(ICollection<WelreTia.AddressBookContact> sourceList)
        {
            ICollection<WelreTia.AddressBookContact> is2 = new List<WelreTia.AddressBookContact>();
            foreach (WelreTia.AddressBookContact contact in sourceList)
            {
                if (IsContactCanShow(contact))
                {
                    is2.Add(contact);
                }
            }
            return is2;
        }

        /// <summary>
        /// Every caller shown passes a null parent.
        /// </summary>
        private void BindContacts(BuddySelectionGroupNode parent, ICollection<WelreTia.AddressBookContact> lstContacts)
        {
            foreach (AddressBookContact contact in lstContacts)
            { 
                this.AddBuddyNode(parent, contact);
            }
        }

        /// <summary>
        /// The node shows the display name and mood phrase, and its Tag holds the contact, which
        /// SelectedContact and the check helpers read back. A linked Contact supplies a 16x16
        /// thumbnail of its portrait; otherwise the shared default portrait is used.
        /// </summary>
        private void AddBuddyNode(BuddySelectionGroupNode parent, WelreTia.AddressBookContact contact)
        {
            BuddySelectionBuddyNode bn = new BuddySelectionBuddyNode();
            bn.NickName =contact.DisplayName;
            bn.MoodPhrase = contact.Presence.MoodPhrase;
            bn.Tag = contact;
            if (contact.Contact != null)
            {
                bn.StatusImage = ImageHelper.GetThumbnailImage(contact.Contact.PersonalInfo.Portrait, 0x10, 0x10);
            }
            else
            {
                bn.StatusImage = this._defaultPortrait;
            }
            this.treeContacts.AddBuddyNode(parent, bn);
        }


        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Clearing the text raises TextChanged with an empty keyword, which restores the full
            // list.
            if (e.KeyCode == Keys.Escape)
            {
                this.txtSearch.Text = string.Empty;
            }


        }

        /// <summary>
        /// Treating Return as an input key lets the control receive Enter itself instead of having
        /// it handled as a dialog key.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            if (keyData == Keys.Return)
            {
                return true;
            }
            return base.IsInputKey(keyData);
        }
    
 

        /// <summary>
        /// Unchecks every top-level node and every first-level child whose Tag is this exact
        /// contact instance, compared by reference. Errors are logged and not rethrown.
        /// </summary>
        private void RemoveTreeNodeSelect(WelreTia.AddressBookContact contact)
        {
            try
            {
                for (int i = 0; i < this.treeContacts.Nodes.Count; i++)
                {
                    PaintTreeNode node = this.treeContacts.Nodes[i] as PaintTreeNode;
                    if (((node.Tag is WelreTia.AddressBookContact) && ((node.Tag as WelreTia.AddressBookContact) == contact)))
                    {
                        (node as BuddySelectionBuddyNode).CheckState = CheckState.Unchecked;
                    }
                    foreach (TreeNode child in this.treeContacts.Nodes[i].Nodes)
                    {
                        if ((child.Tag as WelreTia.AddressBookContact) == contact)
                        {
                            (child as BuddySelectionBuddyNode).CheckState = CheckState.Unchecked;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                ClientLogger.WriteException(exception);
            }
        }

        /// <summary>
        /// Top-level nodes are matched by Uri.Raw, but first-level children only by reference. The
        /// first match is checked and the method returns, and a collapsed parent is expanded so the
        /// checked child can be seen.
        /// </summary>
        private void CheckContactNode(Contact contact)
        {
            for (int i = 0; i < this.treeContacts.Nodes.Count; i++)
            {
                PaintTreeNode node = this.treeContacts.Nodes[i] as PaintTreeNode;
                if (((node.Tag is WelreTia.AddressBookContact) && ((node.Tag as WelreTia.AddressBookContact).Uri.Raw == contact.Uri.Raw)))
                {
                    (node as BuddySelectionBuddyNode).CheckState = CheckState.Checked;
                    return;
                }
                foreach (TreeNode child in this.treeContacts.Nodes[i].Nodes)
                {
                    if ((child.Tag as WelreTia.AddressBookContact) == contact)
                    {
                        if (!this.treeContacts.Nodes[i].IsExpanded)
                        {
                            this.treeContacts.Nodes[i].Expand();
                        }
                        (child as BuddySelectionBuddyNode).CheckState = CheckState.Checked;
                        return;
                    }
                }
            }
        }


        /// <summary>
        /// Tree nodes are cleared in both branches because bindList and BindContacts only append.
        /// For example, going from "ab" to "ab " trims to the same keyword and does nothing.
        /// </summary>
        private void txtSearch_TextChanged(object sender, EventArgs e)
        {
            try
            {
                string keyWord = this.txtSearch.Text.Trim();
                if (keyWord != _lastSearchKeyWord)
                {
                    _lastSearchKeyWord = keyWord;
                    this.treeContacts.Nodes.Clear();
                    if (keyWord.Length <= 0)
                    {

                        // An empty keyword rebuilds the full list, and bindList's first-node
                        // selection puts one contact back into the selection.
                        this.bindList();
                        this.MatchHelper.Clear();
                    }
                    else
                    {
                        ICollection<WelreTia.AddressBookContact> lst = this.MatchHelper.GetMatchContacts(keyWord);
                        // A non-empty search clears the selection and leaves every matched node
                        // unchecked, so the user must pick again; SelectedContactsChanged reports
                        // the emptied list.
                        this._selectedContacts.Clear();
                        this.BindContacts(null, lst);
                        if (this.treeContacts.Nodes.Count > 0)
                        {
                            for (int i = 0; i < this.treeContacts.Nodes.Count; i++)
                            {
                                (this.treeContacts.Nodes[i] as PaintTreeNode as BuddySelectionBuddyNode).CheckState = CheckState.Unchecked;
                            }
                        }
                        else
                        {
                            new PaintTreeNode();
                        }
                        if (this.SelectedContactsChanged != null)
                        {
                            this.SelectedContactsChanged(this, EventArgs.Empty);
                        }
                    }
                    // Only the empty-keyword branch can leave entries here, since the search
                    // branch clears the list.
                    if (this._selectedContacts.Count > 0)
                    {
                        this.ReSelectNodes();
                    }
                }
            }
            catch (Exception exception)
            {
                ClientLogger.WriteException(exception);
            }
            finally
            {
                // The "none found" label shows whenever the rebuilt tree has no nodes, even after
                // an exception.
                this.lblNoneContacts.Visible = this.treeContacts.Nodes.Count == 0;
            }
        }

        private void txtSearch_GotFocus(object sender, EventArgs e)
        {
            if (this.TxtSearchFocus != null)
            {
                this.TxtSearchFocus(null, null);
            }
        }

        public void SetTreeFocus()
        {
            this.treeContacts.Focus();
        }

        /// <summary>
        /// Passes on the inner container's sender and args unchanged.
        /// </summary>
        private void xSplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            if (this.SplitterMoved != null)
            {
                this.SplitterMoved(sender, e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Panel1 of the split container holds the message label, the search toolbar and a bordered
        /// panel around the tree; its blue-grey background and 1-pixel padding draw the border.
        /// Panel2 holds panel1, then panel2, then the flow panel. The label's design-time text is
        /// replaced in OnLoad.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.xSplitContainer = new Zenmevio.Client.Pc.Controls.XSplitContainer();
            this.pnlOnlyForBorderShit = new System.Windows.Forms.Panel();
            this.lblNoneContacts = new System.Windows.Forms.Label();
            this.treeContacts = new Zenmevio.Client.Pc.BizControls.BuddySelectionTree();
            this.toolbarSearch = new Zenmevio.Client.Pc.Controls.BListControlToolbar();
            this.lblMessage = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.flowPanlContacts = new System.Windows.Forms.FlowLayoutPanel();
            this.menuDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.menuOperation = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
            this.xSplitContainer.Panel1.SuspendLayout();
            this.xSplitContainer.Panel2.SuspendLayout();
            this.xSplitContainer.SuspendLayout();
            this.pnlOnlyForBorderShit.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.menuOperation.SuspendLayout();
            this.SuspendLayout();
            // 
            // xSplitContainer
            // 
            this.xSplitContainer.BackColor = System.Drawing.Color.Transparent;
            this.xSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.xSplitContainer.Name = "xSplitContainer";
            this.xSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.xSplitContainer.Panel1.BackColor = System.Drawing.Color.Transparent;
            this.xSplitContainer.Panel1.Controls.Add(this.pnlOnlyForBorderShit);
            this.xSplitContainer.Panel1.Controls.Add(this.toolbarSearch);
            this.xSplitContainer.Panel1.Controls.Add(this.lblMessage);
            this.xSplitContainer.Panel1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.xSplitContainer.Panel1MinSize = 125;
            this.xSplitContainer.Panel2.BackColor = System.Drawing.Color.Transparent;
            this.xSplitContainer.Panel2.Controls.Add(this.panel1);
            this.xSplitContainer.Panel2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.xSplitContainer.Panel2MinSize = 125;
            this.xSplitContainer.Size = new System.Drawing.Size(269, 382);
            this.xSplitContainer.SplitterDistance = 200;
            this.xSplitContainer.TabIndex = 5;
            // 
            // pnlOnlyForBorderShit
            // 
            this.pnlOnlyForBorderShit.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(202)))), ((int)(((byte)(212)))), ((int)(((byte)(222)))));
            this.pnlOnlyForBorderShit.Controls.Add(this.lblNoneContacts);
            this.pnlOnlyForBorderShit.Controls.Add(this.treeContacts);
            this.pnlOnlyForBorderShit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlOnlyForBorderShit.Location = new System.Drawing.Point(0, 51);
            this.pnlOnlyForBorderShit.Name = "pnlOnlyForBorderShit";
            this.pnlOnlyForBorderShit.Padding = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.pnlOnlyForBorderShit.Size = new System.Drawing.Size(269, 149);
            this.pnlOnlyForBorderShit.TabIndex = 5;
            // 
            // lblNoneContacts
            // 
            this.lblNoneContacts.AutoSize = true;
            this.lblNoneContacts.BackColor = System.Drawing.Color.White;
            this.lblNoneContacts.Location = new System.Drawing.Point(4, 6);
            this.lblNoneContacts.Name = "lblNoneContacts";
            this.lblNoneContacts.Size = new System.Drawing.Size(125, 12);
            this.lblNoneContacts.TabIndex = 2;
            this.lblNoneContacts.Text = "没有符合您条件的好友";
            this.lblNoneContacts.Visible = false;
            // 
            // treeContacts
            // 
            this.treeContacts.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeContacts.ContactShowMode = Zenmevio.Client.Pc.BizControls.ShowMode.ShowAll;
            this.treeContacts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeContacts.FullRowSelect = true;
            this.treeContacts.HideSelection = false;
            this.treeContacts.Indent = 20;
            this.treeContacts.ItemHeight = 20;
            this.treeContacts.Location = new System.Drawing.Point(1, 0);
            this.treeContacts.Name = "treeContacts";
            this.treeContacts.PaintSelected = true;
            this.treeContacts.SelectBorderColor = Color.FromArgb(131, 150, 195);
            this.treeContacts.SelectedNode = null;
            this.treeContacts.SelectionColor = Color.BlueViolet;
            this.treeContacts.ShowPlusMinus = false;
            this.treeContacts.Size = new System.Drawing.Size(267, 148);
            this.treeContacts.Sorted = true;
            this.treeContacts.TabIndex = 1;
            // 
            // toolbarSearch
            // 
            this.toolbarSearch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(202)))), ((int)(((byte)(212)))), ((int)(((byte)(222)))));
            this.toolbarSearch.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolbarSearch.DropDownMenu = null;
            this.toolbarSearch.Location = new System.Drawing.Point(0, 30);
            this.toolbarSearch.Name = "toolbarSearch";
            this.toolbarSearch.ShowDisplayModeBar = false;
            this.toolbarSearch.SimpleMode = true;
            this.toolbarSearch.Size = new System.Drawing.Size(269, 21);
            this.toolbarSearch.TabIndex = 0;
            this.toolbarSearch.TipText = "请输入昵称、姓名、手机号、飞信号等查找联系人";
            this.toolbarSearch.TipTextClear = "清除输入内容";
            this.toolbarSearch.TipTextContectList = "联系人头像显示方式";
            this.toolbarSearch.TipTextDisplayMode = "";
            this.toolbarSearch.TipTextMagnifier = "请输入昵称、姓名、手机号、飞信号等查找联系人";
            this.toolbarSearch.TipTextMenu = "好友列表显示方式";
            this.toolbarSearch.TrackbarMenu = null;
            // 
            // lblMessage
            // 
            this.lblMessage.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblMessage.Location = new System.Drawing.Point(0, 0);
            this.lblMessage.Margin = new System.Windows.Forms.Padding(0);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Padding = new System.Windows.Forms.Padding(1);
            this.lblMessage.Size = new System.Drawing.Size(269, 30);
            this.lblMessage.TabIndex = 4;
            this.lblMessage.Text = "Message";
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(202)))), ((int)(((byte)(212)))), ((int)(((byte)(222)))));
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(1);
            this.panel1.Size = new System.Drawing.Size(269, 178);
            this.panel1.TabIndex = 3;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.Controls.Add(this.flowPanlContacts);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(1, 1);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(3, 3, 0, 0);
            this.panel2.Size = new System.Drawing.Size(267, 176);
            this.panel2.TabIndex = 0;
            // 
            // menuOperation
            // 
            this.menuOperation.drop_to_down = true;
            this.menuOperation.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuDelete});
            this.menuOperation.Name = "menuOperation";
            this.menuOperation.OwnerObject = null;
            this.menuOperation.Size = new System.Drawing.Size(95, 26);
            this.menuOperation.UseMnemonic = true;
            // 
            // ShowAddressBookControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.xSplitContainer);
            this.Name = "ShowAddressBookControl";
            this.Size = new System.Drawing.Size(269, 382);
            this.xSplitContainer.Panel1.ResumeLayout(false);
            this.xSplitContainer.Panel2.ResumeLayout(false);
            this.xSplitContainer.ResumeLayout(false);
            this.pnlOnlyForBorderShit.ResumeLayout(false);
            this.pnlOnlyForBorderShit.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.menuOperation.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
