/*
 * Lets the user name an entry for one mobile number and adds it to the current user's address
 * book. The OK handler builds an AddressBookContact from the name and the number and starts the
 * asynchronous add. It then closes the dialog with OK at once, without waiting. The info box
 * appears only if the operation later reports success; a failure shows nothing here.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Adds the one receiver of a direct SMS to the address book: the user names the entry, the
    /// mobile number is the receiver's. MultiImport does the same for several receivers.
    /// </summary>
    public class AddAddressBookForm : XIMDialog
    {
        private readonly IFrameworkWindow _framework;
        private readonly string _mobileNo;

        private XLabel lblName;
        private XTextBox txtName;
        private XLabel lblMobile;
        private XButton btnOK;
        private XButton btnCancel;

        public AddAddressBookForm(IFrameworkWindow framework, string mobileNo)
        {
            _framework = framework;
            _mobileNo = mobileNo;
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Only leading and trailing blanks are trimmed, so a name of blanks counts as empty.
            string name = txtName.Text.Trim();
            if (name.Length == 0)
            {
                // A name-less entry would not be sent, so the number stands in for it.
                name = _mobileNo;
            }
            User user = _framework.AccountManager.CurrentUser;
            AddressBookContact item = new AddressBookContact(user, null);
            item.Name.UserSetDataProposedValue = name;
            item.Mobile1.UserSetDataProposedValue = _mobileNo;
            AsyncBizOperation op = new AsyncBizOperation();
            op.Successed += delegate { _framework.UnifiedMessageBox.ShowInfo(_framework.MainWindow, "已添加到通讯录。"); };
            user.AddressBookList.AsyncAddContact(op, item);
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblName = new XLabel();
            this.txtName = new XTextBox();
            this.lblMobile = new XLabel();
            this.btnOK = new XButton();
            this.btnCancel = new XButton();
            this.SuspendLayout();
            this.lblName.AutoSize = true;
            this.lblName.Location = new Point(12, 44);
            this.lblName.Text = "姓名：";
            this.txtName.Location = new Point(84, 40);
            this.txtName.Size = new Size(160, 21);
            this.lblMobile.AutoSize = true;
            this.lblMobile.Location = new Point(12, 74);
            this.lblMobile.Text = "手机号码：" + _mobileNo;
            this.btnOK.Location = new Point(88, 104);
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "确定";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Click += delegate { this.Close(); };
            this.btnCancel.Location = new Point(169, 104);
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "取消";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(256, 140);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblMobile);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Text = "添加到通讯录";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
