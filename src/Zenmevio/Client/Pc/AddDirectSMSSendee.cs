/*
 * Wraps an InviteControl, limited to mobile-book contacts, in a dialog. The selection limit and
 * the prompt that shows it are read once from the current user's SMS settings when the form is
 * built. OK refuses to close while nothing is selected.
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
    /// Picks the receivers of a direct SMS from the address book or typed mobile numbers, starting from the ones already
    /// chosen, up to the batch limit of the system's SMS settings. Sendees is the choice on OK.
    /// </summary>
    public class AddDirectSMSSendee : XIMDialog
    {
        private readonly IFrameworkWindow _framework;

        private InviteControl inviteControl;
        private XButton btnOK;
        private XButton btnCancel;

        public AddDirectSMSSendee(IFrameworkWindow framework, List<Contact> sendees)
        {
            _framework = framework;
            InitializeComponent(sendees);
        }

        public List<Contact> Sendees
        {
            // Reads the control's current selection on each call rather than a copy taken on OK,
            // so the value means the chosen receivers only after an OK result.
            get { return inviteControl.SelectedContacts; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (inviteControl.SelectedContacts.Count == 0)
            {
                _framework.UnifiedMessageBox.ShowWarning(this, "请至少选择一个收信人。");
                return;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void InitializeComponent(List<Contact> sendees)
        {
            this.inviteControl = new InviteControl(_framework, sendees, null, Zenmevio.Client.SelectContactsType.SelectMobileBookContact);
            this.btnOK = new XButton();
            this.btnCancel = new XButton();
            this.SuspendLayout();
            this.inviteControl.Location = new Point(8, 32);
            this.inviteControl.Size = new Size(440, 330);
            this.inviteControl.MaxSelectedCount = _framework.AccountManager.CurrentUser.Configuration.SystemSetting.SysSmsSetting.MaxDirectSmsBatchReceivers;
            this.inviteControl.Message = string.Format("请选择收信人（最多{0}人）：", this.inviteControl.MaxSelectedCount);
            this.btnOK.Location = new Point(292, 372);
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "确定";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(373, 372);
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "取消";
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(456, 404);
            this.Controls.Add(this.inviteControl);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Text = "添加收信人";
            this.ResumeLayout(false);
        }
    }
}
