/*
 * Runs a two-step wizard for creating a personal group. The content panel first shows the
 * agreement control, and the first OK click swaps it for the group-details control and relabels
 * both buttons. The second OK click collects the details and starts an asynchronous create
 * request. The buttons stay disabled until the request ends: success shows the group's name and id
 * and closes the dialog, while an error shows the message and re-enables the buttons. The dialog
 * also closes itself when the current user leaves the signed-in state.
 */
using System;
using System.Windows.Forms;

using Zenmevio.Client.Pc.Controls;
using WelreTia;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Pc.BizControls;

namespace Zenmevio.Client.Pc
{
    public partial class CreatePersonalGroup : XIMDialog
    {
        private IFrameworkWindow _framework;
        private PGAgreementControl m_ucAgreement;
        private PGCreateGroupControl m_ucCreateDetail;

        public CreatePersonalGroup(IFrameworkWindow framework)
        {
            _framework = framework;
            this.InitializeComponent();
            // Moves the content panel to child index 0, the front of the form's z-order, ahead of
            // the buttons that InitializeComponent added before it.
            this.Controls.SetChildIndex(pnlContent, 0);
            m_ucAgreement = new PGAgreementControl(_framework);
            m_ucAgreement.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlContent.Controls.Add(m_ucAgreement);
            // This subscription is removed in OnClosed; otherwise the user object keeps a
            // reference to the closed dialog and its handler keeps running.
            CurrentUser.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
        }

        protected override void OnClosed(EventArgs e)
        {
            try
            {
                // A new delegate can remove the handler because delegate equality compares the
                // target and the method.
                CurrentUser.StatusChanged -= new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
            }
            catch(Exception ex)
            {
                Client.Utils.ClientLogger.WriteException(ex);
            }
            base.OnClosed(e);
        }

        void CurrentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            try
            {
                // Every status other than signed-in closes the dialog, not only a sign-out.
                if (e.NewStatus != Zenmevio.Client.UserAccountStatus.SignIned)
                {
                    this.Close();
                }
            }
            catch (System.Exception ex)
            {
                Client.Utils.ClientLogger.WriteException(ex);
            }
        }

        private void op_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            // The buttons disabled when the request started are enabled again, so the user can
            // retry or cancel.
            _framework.UnifiedMessageBox.ShowError(this, e.Summary);
            xbtnCancel.Enabled = true;
            xbtnOK.Enabled = true;
        }

        private void op_Successed(object sender, EventArgs e)
        {
            // Reads the group from the operation's ContextForBiz and puts its name value and Id
            // into the success message.
            PersonalGroupInfo group = (sender as AsyncBizOperation).ContextForBiz as PersonalGroupInfo;
            _framework.UnifiedMessageBox.ShowInfo(this, string.Format(StringTable.CreatePersonalGroup.MsgCreateSuccess, group.Name.Value, group.Id));
            this.Close();
        }

        private User CurrentUser
        {
            get
            {
                return _framework.AccountManager.CurrentUser;
            }
        }

        private void xbtnOK_Click_1(object sender, EventArgs e)
        {
            try
            {                
                // Only the first step has the agreement control in the panel. After Clear removes
                // it, every later OK click goes to the else branch.
                if (pnlContent.Controls.Contains(m_ucAgreement))
                {
                    pnlContent.Controls.Clear();
                    m_ucCreateDetail = new PGCreateGroupControl(_framework);
                    pnlContent.Controls.Add(m_ucCreateDetail);
                    m_ucCreateDetail.Focus();
                    xbtnOK.Text = "确定";
                    xbtnCancel.Text = "取消";
                }
                else
                {
                    // The buttons are disabled only when a request actually started; a false
                    // result leaves them usable.
                    if (CreatePG())
                    {
                        xbtnOK.Enabled = false;
                        xbtnCancel.Enabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Client.Utils.ClientLogger.WriteException(ex);
            }
        }

        private void xbtnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        public bool CreatePG()
        {
            try
            {
                PersonalGroupInfo group = new PersonalGroupInfo(null);
                // When CollectData returns false, nothing is sent and the caller gets false.
                if (m_ucCreateDetail.CollectData(group))
                {
                    AsyncBizOperation op = new AsyncBizOperation();
                    // Both handlers are attached before the request starts, so neither outcome is
                    // raised without a listener.
                    op.Successed += new EventHandler(op_Successed);
                    op.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);
                    CurrentUser.PersonalGroupManager.AsyncCreatePersonalGroup(op, group);
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                Client.Utils.ClientLogger.WriteException(ex);
                return false;
            }
            // True means the request was started, not that the group exists; the outcome arrives
            // later through op_Successed or op_ZenmevioError.
            return true;
        }
    }
}
