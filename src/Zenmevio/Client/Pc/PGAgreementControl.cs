/*
 * Shows a read-only disclaimer and asks the current user's PersonalGroupManager for its text as
 * soon as the control is built. On success, the operation's ContextForBiz string replaces the
 * placeholder text.
 */
using System;
using System.Windows.Forms;

using WelreTia;
using Zenmevio.Client.Pc.Controls;

namespace Zenmevio.Client.Pc
{
    public partial class PGAgreementControl : UserControl
    {
        private IFrameworkWindow _framework;

        public PGAgreementControl(IFrameworkWindow wnd)
        {
            _framework = wnd;
            this.InitializeComponent();
            AsyncBizOperation op = new AsyncBizOperation();
            op.Successed += new EventHandler(op_Successed);
            _framework.AccountManager.CurrentUser.PersonalGroupManager.AsyncGetGroupResponsibility(op);
        }

        void op_Successed(object sender, EventArgs e)
        {
            try
            {
                // If reading the result throws, the exception is logged and the placeholder text
                // stays.
                xtxtDutyFreeContent.Text = (sender as AsyncBizOperation).ContextForBiz.ToString();
            }
            catch (System.Exception ex)
            {
                Client.Utils.ClientLogger.WriteException(ex);
            }
        }
    }
}
