using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.AddressBook;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.UIContactList;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// The main window's address book: the tab's list and its search toolbar, the edit dialog of
    /// an entry, the import wizard, and the address book requests, which go to the user's
    /// AddressBookList with the caller's operation.
    /// </summary>
    public class AddressBookControlManager : IAddressBookManager
    {
        private readonly IFrameworkWindow _framework;
        private AddressBookListControl _listControl;
        private AddressBook_ToolBar _toolbar;

        public AddressBookControlManager(IFrameworkWindow framework)
        {
            _framework = framework;
        }

        private AddressBookList AddressBookList
        {
            get { return _framework.AccountManager.CurrentUser.AddressBookList; }
        }

        public Control AddressBookListControl
        {
            get
            {
                if (_listControl == null || _listControl.IsDisposed)
                {
                    _listControl = new AddressBookListControl(_framework);
                }
                return _listControl;
            }
        }

        /// <summary>The search toolbar; what is typed narrows the list.</summary>
        public Control ToolbarControl
        {
            get
            {
                if (_toolbar == null || _toolbar.IsDisposed)
                {
                    _toolbar = new AddressBook_ToolBar();
                    _toolbar.Dock = DockStyle.Top;
                    _toolbar.SearchTextBox.TextChanged += delegate
                    {
                        ((AddressBookListControl)AddressBookListControl).Filter = _toolbar.SearchTextBox.Text;
                    };
                }
                return _toolbar;
            }
        }

        /// <summary>
        /// True while typing in the main window should go to the search box: the toolbar is up
        /// and its box has no focus yet.
        /// </summary>
        public bool IsToolBarInEdit
        {
            get { return _toolbar != null && !_toolbar.IsDisposed && _toolbar.Visible && _toolbar.Enabled && !_toolbar.SearchTextBox.Focused; }
        }

        public void SetSearchBoxFocus(string startKey)
        {
            AddressBook_ToolBar toolbar = (AddressBook_ToolBar)ToolbarControl;
            toolbar.SetSearchFocus();
            toolbar.SearchTextBox.Text = startKey;
            toolbar.SearchTextBox.SelectionStart = toolbar.SearchTextBox.Text.Length;
        }

        public void ShowEditAddressBookContact(Contact contact)
        {
            ShowEditAddressBookContact(contact, _framework.MainWindow);
        }

        /// <summary>
        /// The entry's details in a dialog, the control in its entry mode (a new entry when contact
        /// is null, else the address book entry); OK checks and saves them.
        /// </summary>
        public void ShowEditAddressBookContact(Contact contact, IWin32Window form)
        {
            AddressBookInfoControl info = new AddressBookInfoControl(_framework, contact, true);
            using (XIMDialog dialog = new XIMDialog())
            {
                XButton btnOK = new XButton();
                XButton btnCancel = new XButton();
                dialog.Text = contact == null ? "添加通讯录联系人" : contact.DisplayName;
                dialog.ClientSize = new Size(Math.Max(info.Width, 360) + 24, info.Height + 80);
                info.Location = new Point(12, 36);
                btnOK.Text = "确定";
                btnOK.SetBounds(dialog.ClientSize.Width - 174, dialog.ClientSize.Height - 34, 75, 23);
                btnOK.Click += delegate
                {
                    if (info.CheckUserInput() && info.UpdateData(true))
                    {
                        dialog.DialogResult = DialogResult.OK;
                    }
                };
                btnCancel.Text = "取消";
                btnCancel.DialogResult = DialogResult.Cancel;
                btnCancel.SetBounds(dialog.ClientSize.Width - 93, dialog.ClientSize.Height - 34, 75, 23);
                dialog.Controls.AddRange(new Control[] { info, btnOK, btnCancel });
                dialog.CancelButton = btnCancel;
                dialog.ShowDialogCenterOnParent(form);
            }
        }

        /// <summary>Brings up the address book tab.</summary>
        public void ShowAddressBookTree(IFrameworkWindow wnd)
        {
            wnd.ActiveMainWindow();
            DelayShowTree();
        }

        public void DelayShowTree()
        {
            ((AddressBookListControl)AddressBookListControl).DelayShowTree();
        }

        public void ImportAdrBook()
        {
            _framework.ImportExportManager.ImportAdrBook();
        }

        public void AddAddressContacts(AsyncBizOperation op, List<AddressBookContact> list)
        {
            AddressBookList.AsyncAddContacts(op, list);
        }

        public void AddAddressContact(AsyncBizOperation op, AddressBookContact a)
        {
            AddressBookList.AsyncAddContact(op, a);
        }

        public void UpdateAddresasContact(AsyncBizOperation op, AddressBookContact a)
        {
            AddressBookList.AsyncUpdateContact(op, a);
        }

        public void UpdateAddresasContacts(AsyncBizOperation op, List<AddressBookContact> list)
        {
            AddressBookList.AsyncUpdateContacts(op, list);
        }

        public void DelAddressContact(AsyncBizOperation op, AddressBookContact a)
        {
            AddressBookList.AsyncDeleteContact(op, a);
        }

        public void DelAddressContacts(AsyncBizOperation op, List<AddressBookContact> list)
        {
            AddressBookList.AsyncDeleteContacts(op, list);
        }

        /// <summary>
        /// Copies entries (from the phone's book when listIsMobile) into the address book as new
        /// entries.
        /// </summary>
        public void CopyToAddressBooks(AsyncBizOperation op, List<AddressBookContact> list, bool listIsMobile)
        {
            AddressBookList.AsyncAddContacts(op, list);
        }

        public void CopyToAddressBook(AsyncBizOperation op, AddressBookContact a)
        {
            AddressBookList.AsyncAddContact(op, a);
        }

        public void ImportAddresasContacts(AsyncBizOperation op, List<AddressBookContact> list)
        {
            AddressBookList.AsyncAddContacts(op, list);
        }
    }
}
