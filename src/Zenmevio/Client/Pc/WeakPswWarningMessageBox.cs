/*
 * Warns that direct SMS is unavailable because the password is too weak, with links to change the
 * password and to read the fee details. Each link reads its URL from the current user's
 * configuration when clicked, does nothing if that URL is empty, and otherwise opens it with the
 * user's credentials. The Designer's Dispose detaches both click handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Pc.BizControls;

namespace Zenmevio.Client.Pc
{
    public partial class WeakPswWarningMessageBox : XIMDialog
    {
        private IFrameworkWindow _frameworkWindow;

        public WeakPswWarningMessageBox(IFrameworkWindow fw)
            : base()
        {
            InitializeComponent();

            this.Text = "提示";
            this.pbInfoImage.Image = ZenmevioIcons.WarningImage;

            _frameworkWindow = fw;
            // The handlers are attached here rather than in InitializeComponent, and Dispose
            // removes them again.
            llbChangePsw.Click += llbChangePsw_Click;

            llbSmsDetail.BackColor = Color.Transparent;
            llbSmsDetail.Click += llbSmsDetail_Click;
        }

        private void llbSmsDetail_Click(object sender, EventArgs e)
        {
            string url =
                _frameworkWindow.AccountManager.CurrentUser.Configuration.SystemSetting.SysClientSetting.NN_DirectsmsFeedescUrl;
            // An empty or missing URL is ignored without any message to the user.
            if (string.IsNullOrEmpty(url))
                return;

            ShellHelper.StartUrl(url, _frameworkWindow.AccountManager.CurrentUser.Credentials);
        }

        private void llbChangePsw_Click(object sender, EventArgs e)
        {
            string url =
                _frameworkWindow.AccountManager.CurrentUser.Configuration.SystemSetting.ServerUriSetting.UrlUpdatePwd;

            if (string.IsNullOrEmpty(url))
                return;

            ShellHelper.StartUrl(url, _frameworkWindow.AccountManager.CurrentUser.Credentials);
        }

    }
}
