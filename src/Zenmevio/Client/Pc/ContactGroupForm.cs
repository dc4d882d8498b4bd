using System;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Utils;
using SR = Zenmevio.Client.Resource.StringTable;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Asks for the name of a buddy group: a new group when groupId is null, else a new name for
    /// that group. The request goes out through op, whose handlers the opener attaches; the
    /// checks of the name (empty, too long, reserved, taken) report through op too.
    /// </summary>
    public class ContactGroupForm : XIMDialog
    {
        private readonly IFrameworkWindow _frameworkWnd;
        private readonly int? _groupId;
        private readonly AsyncBizOperation _op;

        private readonly Label lblName = new Label();
        private readonly XTextBox txtName = new XTextBox();
        private readonly XButton btnOK = new XButton();
        private readonly XButton btnCancel = new XButton();

        public ContactGroupForm(IFrameworkWindow frameworkWnd, int? groupId, AsyncBizOperation op)
        {
            _frameworkWnd = frameworkWnd;
            _groupId = groupId;
            _op = op;
            this.Text = groupId == null ? SR.ContactGroup.TitleText_New : SR.ContactGroup.TitleText_Rename;
            this.ClientSize = new Size(300, 120);

            lblName.SetBounds(12, 44, 70, 20);
            lblName.Text = SR.ContactGroup.InputGroupName;
            txtName.SetBounds(84, 42, 204, 21);
            txtName.MaxLength = 64;
            btnOK.SetBounds(130, 86, 76, 24);
            btnOK.Text = SR.DialogButton.btnOk;
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel.SetBounds(212, 86, 76, 24);
            btnCancel.Text = SR.DialogButton.btnCancel;
            btnCancel.DialogResult = DialogResult.Cancel;
            this.Controls.AddRange(new Control[] { lblName, txtName, btnOK, btnCancel });
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;

            ContactGroupBase group = FindGroup();
            if (group != null)
            {
                txtName.Text = group.Name;
            }
        }

        private ContactGroupBase FindGroup()
        {
            if (_groupId == null)
            {
                return null;
            }
            return _frameworkWnd.AccountManager.CurrentUser.ContactList.Groups.FindContactGroup(_groupId);
        }

        /// <summary>
        /// The dialog closes once the request is sent; a name refused on the spot keeps it open.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                bool sent;
                if (_groupId == null)
                {
                    sent = _frameworkWnd.AccountManager.CurrentUser.ContactList.AsyncAddGroup(txtName.Text, _op);
                }
                else
                {
                    ContactGroup group = FindGroup() as ContactGroup;
                    if (group == null)
                    {
                        _frameworkWnd.UnifiedMessageBox.ShowError(this, SR.ContactGroup.MsgNotExist);
                        Close();
                        return;
                    }
                    sent = group.AsyncUpdate(txtName.Text, _op);
                }
                if (sent)
                {
                    this.DialogResult = DialogResult.OK;
                    Close();
                }
                else
                {
                    txtName.Focus();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
    }
}
