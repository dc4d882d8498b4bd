using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.AddressBook;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// The address book tab of the main window: the user's address book entries in a tree,
    /// narrowed to the entries matching the search text (as the contact search matches them). A double click opens the entry
    /// for editing, the right-click menu edits or deletes it. The tree is filled on first show (FillTree) and again when the address book
    /// changes.
    /// </summary>
    public class AddressBookListControl : UserControl
    {
        private readonly IFrameworkWindow _framework;
        private readonly AddressBook_Tree _tree;
        private readonly AddressContactMatchHelper _matcher;
        private string _filter = string.Empty;
        private bool _filled;

        public AddressBookListControl(IFrameworkWindow framework)
        {
            _framework = framework;
            _matcher = new AddressContactMatchHelper(framework.AccountManager.CurrentUser);
            _tree = new AddressBook_Tree();
            _tree.iframework_wnd = framework;
            _tree.Dock = DockStyle.Fill;
            _tree.DoubleClickedBuddy += new AddressBook_Tree.ClickContact(tree_DoubleClickedBuddy);
            // 通讯录联系人右键菜单
            _tree.ContextMenuStrip = new menu_widget(new Container());
            _tree.ContextMenuStrip.Opening += new CancelEventHandler(TreeMenu_Opening);
            this.Controls.Add(_tree);
            this.BackColor = Color.White;
            AddressBookList.ContactsChanged += new EventHandler<ContactsChangedEventArgs>(AddressBookList_ContactsChanged);
        }

        private AddressBookList AddressBookList
        {
            get { return _framework.AccountManager.CurrentUser.AddressBookList; }
        }

        /// <summary>The search text; only the entries it matches are listed.</summary>
        public string Filter
        {
            get { return _filter; }
            set
            {
                _filter = (value ?? string.Empty).Trim();
                FillTree();
            }
        }

        /// <summary>Fills the tree the first time the tab is shown.</summary>
        public void DelayShowTree()
        {
            if (!_filled)
            {
                FillTree();
            }
        }

        /// <summary>
        /// Lists the matching entries, sorted by name.
        /// </summary>
        public void FillTree()
        {
            try
            {
                _filled = true;
                _tree.remove_allitems(false);
                ICollection<AddressBookContact> contacts = _filter.Length == 0 ? AddressBookList.Contacts : _matcher.GetMatchContacts(_filter);
                foreach (AddressBookContact contact in new List<AddressBookContact>(contacts))
                {
                    _tree.add_buddy_sorted(contact, false);
                }
                _tree.Invalidate();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void AddressBookList_ContactsChanged(object sender, ContactsChangedEventArgs e)
        {
            if (IsDisposed || !_filled)
            {
                return;
            }
            // The matcher narrows its last result; a changed address book needs a fresh search.
            _matcher.Clear();
            FillTree();
        }

        private void tree_DoubleClickedBuddy(AddressBookContact contact)
        {
            _framework.AddressBookManager.ShowEditAddressBookContact(contact, this.FindForm());
        }

        /// <summary>
        /// Filled for the entry under the pointer: view or edit it, or delete it (with the other
        /// selected entries when it is one of them) after a confirmation; elsewhere it does not open.
        /// </summary>
        private void TreeMenu_Opening(object sender, CancelEventArgs e)
        {
            ContextMenuStrip menu = (ContextMenuStrip)sender;
            menu.Items.Clear();
            std.tree<tree_widget.item_type>.iterator it = _tree.item_at(_tree.PointToClient(Cursor.Position));
            AddressBook_Tree.Member member = it.is_end ? null : it.data as AddressBook_Tree.Member;
            if (member != null)
            {
                List<AddressBookContact> entries = new List<AddressBookContact>();
                foreach (std.tree<tree_widget.item_type>.iterator s in _tree.is_selected(it) ? _tree.selected_items : new List<std.tree<tree_widget.item_type>.iterator>())
                {
                    if (s.data is AddressBook_Tree.Member)
                        entries.Add(((AddressBook_Tree.Member)s.data).contact);
                }
                if (entries.Count == 0)
                    entries.Add(member.contact);
                menu.Items.Add(StringTable.AdrsBook.ViewAddress, null, delegate { tree_DoubleClickedBuddy(member.contact); });
                menu.Items.Add(StringTable.AdrsBook.DelAddress, null, delegate { DeleteEntries(entries); });
            }
            e.Cancel = menu.Items.Count == 0;
        }

        private void DeleteEntries(List<AddressBookContact> entries)
        {
            string question = entries.Count == 1 ? string.Format(StringTable.AdrsBook.MsgWarnWhenDel, entries[0].DisplayName)
                : string.Format(StringTable.AdrsBook.MsgWarnWhenMulDel, entries.Count);
            if (_framework.UnifiedMessageBox.Show(question, string.Empty, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                return;
            if (entries.Count == 1)
                _framework.AddressBookManager.DelAddressContact(new AsyncBizOperation(), entries[0]);
            else
                _framework.AddressBookManager.DelAddressContacts(new AsyncBizOperation(), entries);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                AddressBookList.ContactsChanged -= new EventHandler<ContactsChangedEventArgs>(AddressBookList_ContactsChanged);
            }
            base.Dispose(disposing);
        }
    }
}
