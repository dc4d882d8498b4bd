using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.AddressBook;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// The address book tab of the main window: the user's address book entries in a tree,
    /// narrowed to the entries matching the search text (as the contact search matches them). A double click opens the entry
    /// for editing. The tree is filled on first show (FillTree) and again when the address book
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
