/*
 * Shows the current user's mobile phone book as a numbered list, with one row for each non-empty
 * number, and lets the user start adding a selected number as a buddy. The constructor subscribes
 * to the user's status and phone-book change events, and detaches both when the form closes. A
 * phone-book change clears and refills the list, and an offline, kicked or sleep status closes the
 * form. Clicking a row trims its number and sets the add button's state; the add button opens the
 * add-buddy window with that row's name and trimmed number.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Utils;
using Zenmevio.Common;
using Zenmevio.Utils;

namespace Zenmevio.Client.Pc
{
    public partial class MobilePhonebookForm : XIMDialog
    {
        private readonly IFrameworkWindow _framework;
        /// <summary>
        /// Captured once at construction, so the handlers are attached to and later detached from
        /// the same user object even if the current user changes.
        /// </summary>
        private readonly User _user;

        public MobilePhonebookForm(IFrameworkWindow framework)
        {
            InitializeComponent();
            _framework = framework;
            _user = framework.AccountManager.CurrentUser;
            _user.StatusChanged += _user_StatusChanged;
            _user.MobilePhoneBook.MobilePhoneBookChangeed += MobilePhoneBook_MobilePhoneBookChangeed;
            // Detaching on close stops the user object from keeping the closed form referenced and
            // calling Close or refilling its list later.
            FormClosed += (s, e) =>
            {
                _user.StatusChanged -= _user_StatusChanged;
                _user.MobilePhoneBook.MobilePhoneBookChangeed -= MobilePhoneBook_MobilePhoneBookChangeed;
            };
            // The list is filled here, before Load runs.
            ShowMobilePhoneBookList();
        }
        private void _user_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            if (e.NewStatus == UserAccountStatus.Offline || e.NewStatus == UserAccountStatus.Kicked || e.NewStatus == UserAccountStatus.Sleep)
            {
                Close();
            }
        }
        /// <summary>
        /// 显示通讯录列表
        /// </summary>
        private void ShowMobilePhoneBookList()
        {
            // j counts rows across all contacts, not within one contact. For example, a contact
            // with a mobile and a business number but no home number, reached after two rows, gets
            // rows 3 and 4. The sub-item order of index, name and number matches the three
            // columns.
            var j = 0;
            foreach (var info in _user.MobilePhoneBook)
            {
                if (!string.IsNullOrEmpty(info.MobileNo))
                {
                    listViewPhoneBook.Items.Add(new ListViewItem(new[] { (++j).ToString(), info.Name, info.MobileNo }));
                }
                if (!string.IsNullOrEmpty(info.MobileNo_Home))
                {
                    listViewPhoneBook.Items.Add(new ListViewItem(new[] { (++j).ToString(), info.Name, info.MobileNo_Home }));
                }
                if (!string.IsNullOrEmpty(info.MobileNo_Business))
                {
                    listViewPhoneBook.Items.Add(new ListViewItem(new[] { (++j).ToString(), info.Name, info.MobileNo_Business }));
                }
            }
        }
        /// <summary>
        /// 窗体Load
        /// </summary>
        private void MobilePhonebookForm_Load(object sender, EventArgs e)
        {
            Dock = DockStyle.Fill;
            // Until a row is clicked, both Enter and Esc close the form.
            AcceptButton = xbtnCancel;
            CancelButton = xbtnCancel;
            // The button stays disabled until a clicked row's number passes the check in
            // listViewPhoneBook_Click.
            xbtnaddbuddy.Enabled = false;
        }

        /// <summary>
        /// 手机通讯录更改
        /// </summary>
        private void MobilePhoneBook_MobilePhoneBookChangeed(object sender, EventArgs e)
        {
            SuspendLayout();
            // ListView.Clear removes the columns as well as the items, so the three headers are
            // added back before the rows are refilled.
            listViewPhoneBook.Clear();
            listViewPhoneBook.Columns.AddRange(new[] {
                    CHindex,
                    CHname,
                    CHmobileNo});
            ShowMobilePhoneBookList();
            ResumeLayout(false);
        }
        /// <summary>
        /// 加为好友
        /// </summary>
        private void xbtnaddbuddy_Click(object sender, EventArgs e)
        {
            if (listViewPhoneBook.SelectedItems == null)
            {
                return;
            }
            try
            {
                // Sub-item 1 is the name and sub-item 2 is the number, in the order
                // ShowMobilePhoneBookList builds them.
                var name = listViewPhoneBook.SelectedItems[0].SubItems[1].Text;
                var mobileNo = listViewPhoneBook.SelectedItems[0].SubItems[2].Text;
                // Only the last 11 characters are kept; a 14-character entry loses its first 3
                // characters.
                if (mobileNo.Length > 11)
                {
                    mobileNo = mobileNo.Substring(mobileNo.Length - 11);
                }
                _framework.ContactManager.ShowAddBuddyWindow(_framework.MainWindow, mobileNo, null, null, name, null, Zenmevio.Common.ContactType.All);
            }
            catch (Exception exception)
            {
                // Failures are logged and the form stays open.
                ClientLogger.WriteException(exception);
            }
        }
        /// <summary>
        /// 关闭
        /// </summary>
        private void xbtnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
        /// <summary>
        /// 手机通讯录点击
        /// </summary>
        private void listViewPhoneBook_Click(object sender, EventArgs e)
        {
            if (listViewPhoneBook.SelectedItems == null)
            {
                return;
            }
            try
            {
                // The same trimming as in xbtnaddbuddy_Click, so the number that is checked here
                // is the one later passed on.
                var mobileNo = listViewPhoneBook.SelectedItems[0].SubItems[2].Text;
                if (mobileNo.Length > 11)
                {
                    mobileNo = mobileNo.Substring(mobileNo.Length - 11);
                }
                // The add button is enabled only when ZenmevioHelper.IsSelmelinMobileNo accepts the
                // trimmed number, and Enter then triggers it.
                xbtnaddbuddy.Enabled = ZenmevioHelper.IsSelmelinMobileNo(mobileNo);
                AcceptButton = xbtnaddbuddy.Enabled ? xbtnaddbuddy : xbtnCancel;
            }
            catch (Exception exception)
            {
                ClientLogger.WriteException(exception);
                // On any failure the add button is disabled and Enter goes back to closing the
                // form.
                xbtnaddbuddy.Enabled = false;
                AcceptButton = xbtnCancel;
            }
        }
    }
}
