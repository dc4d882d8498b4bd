/*
 * Wraps a configured InviteControl in a dialog and keeps OK enabled only while something is
 * selected. The constructor sets every filter on the control, hooks its selection-change event to
 * FormatButtons, then builds the form; callers read SelectedContacts after OK.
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
    /// Picks buddies to bring into a conversation: an InviteControl with OK/Cancel. The flags say
    /// which buddies the tree lists; the contacts already in the conversation are left out.
    /// </summary>
    public class InviteForm : XIMDialog
    {
        private InviteControl _inviteControl;
        private Panel pnlButtons;
        private XButton btnOK;
        private XButton btnCancel;

        public InviteForm(IFrameworkWindow framework, string message, int maxSelectedCount, bool showGroup, bool onlyShowOnline,
            List<Contact> selectedContacts, List<Contact> excludeContacts, bool showSMSOffline, bool showMobileBuddy, bool showSelf, bool showLiteUser)
        {
            // The control must exist before InitializeComponent, which adds it to the form.
            _inviteControl = new InviteControl(framework, selectedContacts, excludeContacts);
            _inviteControl.Message = message;
            _inviteControl.AutoResizeMessageLabel = true;
            _inviteControl.MaxSelectedCount = maxSelectedCount;
            _inviteControl.ShowGroup = showGroup;
            _inviteControl.OnlyShowOnline = onlyShowOnline;
            _inviteControl.ShowSMSOffline = showSMSOffline;
            _inviteControl.ShowMobileBuddy = showMobileBuddy;
            _inviteControl.ShowSelf = showSelf;
            _inviteControl.ShowLiteUser = showLiteUser;
            _inviteControl.SearchTextboxAtTop = true;
            _inviteControl.Dock = DockStyle.Fill;
            _inviteControl.SelectedContactsChanged += delegate { FormatButtons(); };
            InitializeComponent();
            // FormatButtons needs btnOK, so the first call waits until InitializeComponent has
            // created it; with nothing preselected, OK starts disabled.
            FormatButtons();
        }

        public SelectContactsType SelectType
        {
            get { return _inviteControl.SelectType; }
            set { _inviteControl.SelectType = value; }
        }

        public List<Contact> SelectedContacts
        {
            get { return _inviteControl.SelectedContacts; }
        }

        private void FormatButtons()
        {
            List<Contact> selected = _inviteControl.SelectedContacts;
            // A null selection counts as empty, so OK stays disabled until at least one contact is
            // picked.
            btnOK.Enabled = selected != null && selected.Count > 0;
        }

        /// <summary>
        /// The button strip is added after the Fill-docked InviteControl, so the strip takes the
        /// bottom edge first and the list fills the rest. The buttons are anchored right so they
        /// follow that edge on resize, and StartPosition is Manual so the caller sets Location.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlButtons = new Panel();
            this.btnOK = new XButton();
            this.btnCancel = new XButton();
            this.SuspendLayout();
            this.pnlButtons.Dock = DockStyle.Bottom;
            this.pnlButtons.Size = new Size(472, 36);
            this.btnOK.SetBounds(304, 7, 75, 23);
            this.btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnOK.Text = "确定";
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnCancel.SetBounds(385, 7, 75, 23);
            this.btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnCancel.Text = "取消";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.pnlButtons.Controls.Add(this.btnOK);
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(472, 420);
            this.Controls.Add(this._inviteControl);
            this.Controls.Add(this.pnlButtons);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
