/*
 * Keeps one color ring window for the whole process, shows it for a chosen friend and points its
 * embedded browser at a redirect URL built from that friend's sid. Show either builds, wires and
 * opens a new form, or reuses the live one by restoring, retitling and re-navigating it. The
 * browser container is revealed only once a page finishes loading. The window is disposed when the
 * current user's status leaves Online, and the field is cleared when it closes.
 */
using System;
using System.Windows.Forms;

using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Utils.Win32;
using Microsoft.Win32;

namespace Zenmevio.Client.Pc {
    class ColorRingManager {
        private readonly IFrameworkWindow _iframe;
        private User currentUser
        {
            get
            {
                return _iframe.AccountManager.CurrentUser;
            }
        }
        /// <summary>
        /// Static, so all instances share one window; null or disposed means the next Show must
        /// build a new form.
        /// </summary>
        static ColorRingForm _colorRingForm = null;

        public ColorRingManager(IFrameworkWindow framework) {
            this._iframe = framework;
            // Subscribes to the user present at construction time, so status changes of a later
            // user are not seen here.
            currentUser.StatusChanged += currentUser_StatusChanged;
        }

        private void currentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            if (e.NewStatus != UserAccountStatus.Online)
            {
                if (_colorRingForm != null && !_colorRingForm.IsDisposed)
                {
                    _colorRingForm.Dispose();
                }
            }
        }

        public void Show(string friendname, string friendsid) {
            string name = friendname;
            string sid = friendsid;
            // A disposed form cannot be shown again, so it is treated like a missing one and
            // replaced.
            if (_colorRingForm == null || _colorRingForm.IsDisposed) {
                _colorRingForm = new ColorRingForm(name);
                _colorRingForm.Closed += colorRingForm_Closed;
                Navigate(sid);
                _colorRingForm.Show();
            } else {
                _colorRingForm.Activate();
                _colorRingForm.WindowState = FormWindowState.Normal;
                _colorRingForm.SetFormTitle = name;
                Navigate(sid);
            }
        }

        private void Navigate(string sid) {
            try {
                // Example: sid "123" gives the header "tosid=123", which is passed to the redirect
                // helper.
                string header ="tosid=" + sid;
                string url = FunctionHelper.RedirectUrl(WebFunction.SetColorRing, header);
                // If the URL is not absolute and well formed, this returns without navigating,
                // leaving the form's current content in place.
                if (!Uri.IsWellFormedUriString(url, UriKind.Absolute)) return;
                _colorRingForm.WebContainer.WebBrowser.DocumentCompleted += WebBrowser_DocumentCompleted;
                _colorRingForm.WebContainer.Navigate(url);
            } catch (Exception ex) {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Shows the web container only after a load completes; failures are logged, not rethrown.
        /// </summary>
        private void WebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e) {
            try {
                _colorRingForm.WebContainer.Show();    
            } catch(Exception ex) {
                ClientLogger.WriteException(ex);
            }
        }

        private void colorRingForm_Closed(object sender, EventArgs e) {
            // Clearing the shared field makes the next Show create a fresh form.
            _colorRingForm = null;
        }
    }
}
