using System;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.Options
{
    /// <summary>
    /// The "bind mailbox" link of the profile pages. A click binds the mobile mailbox: a status of
    /// 0 opens the carrier's web page to open the mailbox first, otherwise MobileEmailBindForm.
    /// BindInfoChanged passes on the user's MobileMailInfo.BindInfoChanged so the page can show the
    /// bound address.
    /// </summary>
    public class MobileEmailLinkControl : LinkLabel
    {
        private IFrameworkWindow _framework;

        public event EventHandler BindInfoChanged;

        public void Init(IFrameworkWindow framework)
        {
            if (_framework != null)
            {
                _framework.AccountManager.CurrentUser.MobileMailInfo.BindInfoChanged -= MobileMailInfo_BindInfoChanged;
            }
            _framework = framework;
            if (_framework != null)
            {
                _framework.AccountManager.CurrentUser.MobileMailInfo.BindInfoChanged += MobileMailInfo_BindInfoChanged;
            }
        }

        private void MobileMailInfo_BindInfoChanged(object sender, EventArgs e)
        {
            if (BindInfoChanged != null)
            {
                BindInfoChanged(this, e);
            }
        }

        protected override void OnLinkClicked(LinkLabelLinkClickedEventArgs e)
        {
            base.OnLinkClicked(e);
            if (_framework == null)
            {
                return;
            }
            try
            {
                int? status = _framework.AccountManager.CurrentUser.MobileMailInfo.Binding_Status;
                if (status.HasValue && status.Value == 0)
                {
                    FunctionHelper.StartFunc(WebFunction.EmailBind, null);
                }
                else
                {
                    using (MobileEmailBindForm form = new MobileEmailBindForm(_framework))
                    {
                        ControlHelper.ShowDialogCenterOnParent(form, FindForm());
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Init(null);
            }
            base.Dispose(disposing);
        }
    }
}
