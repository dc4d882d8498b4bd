/*
 * Builds a check-list of contacts that are not address-book entries and have a mobile number, lets
 * the user untick rows or edit names, and on OK sends the ticked ones to the current user's
 * address book in one asynchronous call. The dialog closes as soon as the request is started; the
 * success notice appears later over the main window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Adds several receivers of a direct SMS to the address book at once: each one that is not
    /// an address-book entry yet is listed with an editable name and its mobile number; the
    /// checked rows are added in one request.
    /// </summary>
    public class MultiImport : XIMDialog
    {
        /// <summary>
        /// These indices follow the order in which InitializeComponent adds the three columns;
        /// changing one without the other reads the wrong cells.
        /// </summary>
        private const int ColumnAdd = 0;
        private const int ColumnName = 1;
        private const int ColumnMobile = 2;

        private readonly IFrameworkWindow _framework;

        private XLabel lblPrompt;
        private DataGridView dgvContacts;
        private XButton btnOK;
        private XButton btnCancel;

        public MultiImport(IFrameworkWindow framework, List<Contact> contacts)
        {
            _framework = framework;
            InitializeComponent();
            foreach (Contact contact in contacts)
            {
                if (contact is AddressBookContact)
                {
                    continue;
                }
                string mobileNo = contact.Uri.MobileNo;
                if (string.IsNullOrEmpty(mobileNo))
                {
                    continue;
                }
                // Rows start ticked, so by default every listed contact is added.
                dgvContacts.Rows.Add(true, contact.DisplayName, mobileNo);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Commits a cell still being edited, such as a name being typed or a box just clicked,
            // so the loop reads its final value.
            dgvContacts.EndEdit();
            User user = _framework.AccountManager.CurrentUser;
            List<AddressBookContact> adds = new List<AddressBookContact>();
            foreach (DataGridViewRow row in dgvContacts.Rows)
            {
                // An empty cell converts to false, so only ticked rows pass.
                if (!Convert.ToBoolean(row.Cells[ColumnAdd].Value))
                {
                    continue;
                }
                // Convert.ToString turns a null cell into an empty string, so Trim cannot fail on
                // a cleared name.
                string name = Convert.ToString(row.Cells[ColumnName].Value).Trim();
                string mobileNo = Convert.ToString(row.Cells[ColumnMobile].Value);
                if (name.Length == 0)
                {
                    // A name-less entry would not be sent, so the number stands in for it.
                    name = mobileNo;
                }
                AddressBookContact item = new AddressBookContact(user, null);
                item.Name.UserSetDataProposedValue = name;
                item.Mobile1.UserSetDataProposedValue = mobileNo;
                adds.Add(item);
            }
            // With nothing ticked the dialog stays open after the warning.
            if (adds.Count == 0)
            {
                _framework.UnifiedMessageBox.ShowWarning(this, "请至少选择一个要添加的联系人。");
                return;
            }
            AsyncBizOperation op = new AsyncBizOperation();
            op.Successed += delegate { _framework.UnifiedMessageBox.ShowInfo(_framework.MainWindow, "已添加到通讯录。"); };
            user.AddressBookList.AsyncAddContacts(op, adds);
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblPrompt = new XLabel();
            this.dgvContacts = new DataGridView();
            this.btnOK = new XButton();
            this.btnCancel = new XButton();
            ((System.ComponentModel.ISupportInitialize)(this.dgvContacts)).BeginInit();
            this.SuspendLayout();
            this.lblPrompt.AutoSize = true;
            this.lblPrompt.Location = new Point(12, 12);
            this.lblPrompt.Text = "将以下收信人添加到通讯录：";
            this.dgvContacts.AllowUserToAddRows = false;
            this.dgvContacts.AllowUserToDeleteRows = false;
            this.dgvContacts.BackgroundColor = Color.White;
            this.dgvContacts.Columns.Add(new DataGridViewCheckBoxColumn() { HeaderText = "添加", Width = 40 });
            this.dgvContacts.Columns.Add(new DataGridViewTextBoxColumn() { HeaderText = "姓名", Width = 130 });
            this.dgvContacts.Columns.Add(new DataGridViewTextBoxColumn() { HeaderText = "手机号码", Width = 120, ReadOnly = true });
            this.dgvContacts.Location = new Point(12, 34);
            this.dgvContacts.RowHeadersVisible = false;
            this.dgvContacts.Size = new Size(320, 160);
            this.btnOK.Location = new Point(176, 204);
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "确定";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(257, 204);
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "取消";
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(344, 240);
            this.Controls.Add(this.lblPrompt);
            this.Controls.Add(this.dgvContacts);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Text = "添加到通讯录";
            ((System.ComponentModel.ISupportInitialize)(this.dgvContacts)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
