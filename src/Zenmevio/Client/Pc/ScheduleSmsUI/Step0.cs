/*
 * First step of the scheduled-SMS wizard, where the user picks receivers in an InviteControl that
 * fills the docked panel. The picker's selection turns Next on or off, and GetData passes the
 * selection back to the wizard through its ref parameter. Prev stays off because this is step 0.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;


namespace Zenmevio.Client.Pc.ScheduleSmsUI
{
    public partial class Step0 : StepControlBase
    {
        /// <summary>
        /// The contact picker built in the constructor; its SelectedContacts drives both EnableNext
        /// and GetData.
        /// </summary>
        InviteControl _inviteControl;

        public Step0(IFrameworkWindow framework, List<Contact> receivers)
        {
            InitializeComponent();

            _framework = framework;

            this._inviteControl = new InviteControl(_framework, receivers, null, SelectContactsType.SelectContactsSms, Orientation.Vertical);
            // The per-batch SMS limit from the current user's system settings both caps the
            // selection and is formatted into the prompt. For example, a limit of 50 shows 50 in
            // the message and blocks a 51st pick.
            int max = _framework.AccountManager.CurrentUser.Configuration.SystemSetting.SysSmsSetting.MaxFriendsNumBatchSms;
            this._inviteControl.MaxSelectedCount = max;
            this._inviteControl.Message = string.Format(StringTable.Conversation.MsgSelectSmsContacts, max);
            this._inviteControl.AutoResizeMessageLabel = true;
            this._inviteControl.SearchTextboxAtTop = false;
            this._inviteControl.ShowSelf = true;
            this._inviteControl.ShowLiteUser = false;

            this._inviteControl.Dock = DockStyle.Fill;

            this._pInvite.Controls.Add(this._inviteControl);
            _inviteControl.SelectedContactsChanged += new EventHandler(_inviteControl_SelectedContactsChanged);

            this.EnablePrev = false;
            // Next starts enabled only when pre-filled receivers were passed in; later changes are
            // tracked by the SelectedContactsChanged handler.
            if (receivers != null && receivers.Count > 0)
            {
                this.EnableNext = true;
            }
            else
            {
                this.EnableNext = false;
            }

            this.StepNum = 0;
        }

        /// <summary>
        /// Any non-empty selection enables Next and an empty one disables it; exceptions are logged
        /// rather than escaping the event.
        /// </summary>
        void _inviteControl_SelectedContactsChanged(object sender, EventArgs e)
        {
            try
            {
                if (_inviteControl.SelectedContacts.Count > 0)
                {
                    this.EnableNext = true;
                }
                else
                {
                    this.EnableNext = false;
                }
            }
            catch (Exception exc)
            {
                ClientLogger.WriteException(exc);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Only receivers is touched. With a null receivers argument or an empty selection it
        /// returns false and leaves receivers as it was; otherwise receivers is set to the picker's
        /// SelectedContacts.
        /// </summary>
        public override bool GetData(ref List<Contact> receivers, ref string content, ref DateTime sendtime, ref int afterSend)
        {
            if (receivers == null || this._inviteControl.SelectedContacts.Count <= 0)
            {
                return false;
            }
            receivers = this._inviteControl.SelectedContacts;
            return true;
        }

        public override void UpdateControl(List<Contact> receivers, string content, DateTime sendtime, int afterSend)
        {
            base.UpdateControl(receivers, content, sendtime, afterSend);
        }

        public override void Clear()
        {
            this._inviteControl.ClearSelection();
        }
    }
}
