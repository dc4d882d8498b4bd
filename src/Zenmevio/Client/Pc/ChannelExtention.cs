/*
 * Exposes an object that pages in hosted browser windows call from script, turning their requests
 * into host actions: opening the add-buddy and contact-detail windows, starting conversations,
 * opening more browser windows and returning the current user's portrait as Base64. Every action
 * goes through the IFrameworkWindow given to the constructor. Each browser form it creates gets
 * this same object as its scripting target, so those pages can call back in. Two fields hold
 * reusable forms and are cleared by FormClosed handlers, and a cached Base64 string is tied to the
 * user's internal id.
 */
using System;
using System.IO;
using System.Drawing;


using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Utils.Win32;
using System.Windows.Forms;
using Zenmevio.Client;
using Zenmevio;
namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// The WinForms WebBrowser accepts an ObjectForScripting only if its class is COM-visible, so
    /// this attribute lets the forms below expose this object to script.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ChannelExtention
    {
        IFrameworkWindow _host;
        public ChannelExtention(IFrameworkWindow host)
        {
            _host = host;
        }
        public void AddBuddy(string internalId)
        {
            // Resolves or creates the contact from the internal id. When one is found, its Uri.Id
            // is parsed as a long to prefill the add-buddy window, and a non-numeric Uri.Id makes
            // long.Parse throw. Otherwise the window opens with no id.
            Contact contact = _host.AccountManager.CurrentUser.ContactList.FindOrCreateContactByInternalId(internalId, new AsyncBizOperation());
            if (contact != null)
            {
                _host.ContactManager.ShowAddBuddyWindow(_host.MainWindow,
                    string.Empty,
                    long.Parse(contact.Uri.Id),
                    string.Empty,
                    null,
                    Zenmevio.Common.ContactType.All);
            }
            else
            {
                _host.ContactManager.ShowAddBuddyWindow(_host.MainWindow,
                    string.Empty,
                    null,
                    string.Empty,
                    null,
                    Zenmevio.Common.ContactType.All);
            }
        }
        private void AddBuddyBySid(string sid)
        {
            long lSid;
            // TryParse keeps bad input from throwing: "12345" opens the window prefilled with
            // 12345, while "abc" opens it with a null id.
            if (long.TryParse(sid, out lSid))
            {
                _host.ContactManager.ShowAddBuddyWindow(_host.MainWindow,
                    string.Empty,
                    lSid,
                    string.Empty,
                    null,
                    Zenmevio.Common.ContactType.All);
            }
            else
            {
                _host.ContactManager.ShowAddBuddyWindow(_host.MainWindow,
                    string.Empty,
                    null,
                    string.Empty,
                    null,
                    Zenmevio.Common.ContactType.All);
            }
        }
        private void AddbuddyByModileNo(string mobileNo)
        {
            // The mobile number goes in the first argument and the id stays null, so only the
            // number is prefilled.
            _host.ContactManager.ShowAddBuddyWindow(_host.MainWindow,
               mobileNo,
               null,
               string.Empty,
               null,
               Zenmevio.Common.ContactType.All);
        }
        public void ShowContactDetail(string internalId)
        {
        }
        private void ShowContactDetailByUri(string uri)
        {
            _host.ContactManager.ShowContactDetail(_host.MainWindow, uri);
        }
        private BrowserForm singletonForm;
        private BrowserForm MmsForm;
        
        public void ShowBrowserForm(string url)
        {
            // One MMS form is created and then reused. Its FormClosed handler clears the field, so
            // the next call builds a fresh form rather than using a closed one.
            if (null == MmsForm)
            {
                MmsForm = new BrowserForm(_host);
                MmsForm.Text = "彩信库";
                MmsForm.FormClosed += new FormClosedEventHandler(MmsForm_FormClosed);
                MmsForm.WebContainer.ObjectForScripting = this;
                MmsForm.WebContainer.Navigate(url);
                MmsForm.Show();
            }
            else
            {
                MmsForm.WebContainer.Navigate(url);
                // Restores the window in case it was minimized, then Activate brings it to the
                // front after navigating to the new URL.
                Zenmevio.Client.Utils.Win32.NativeMethods.ShowWindow(MmsForm.Handle, (int)WindowShowStyle.Restore);
                MmsForm.Activate();
            }
        }

        void MmsForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            MmsForm = null;
        }

        public void ShowWebBrowserForm(string url, int width, int height, bool singleton)
        {
            if (!singleton)
            {
                BrowserForm form = new BrowserForm(_host);
                // The size is applied only when both sizes are nonzero, so 800 by 0 keeps the
                // form's default size.
                if(width !=0 && height!=0)
                {
                    form.Size = new System.Drawing.Size(width, height);
                }
                form.WebContainer.ObjectForScripting = this;
                form.WebContainer.Navigate(url);
                form.Show();
            }
            else
            {
                // The close handler and scripting object are attached only when the form is
                // created, so repeated calls do not add the handler twice. The size and URL are
                // applied on every call.
                if (null == singletonForm)
                {
                    singletonForm = new BrowserForm(_host);
                    singletonForm.FormClosed += new FormClosedEventHandler(singletonForm_FormClosed);
                    singletonForm.WebContainer.ObjectForScripting = this;
                }
                if (width != 0 && height != 0)
                {
                    singletonForm.Size = new System.Drawing.Size(width, height);
                }
                singletonForm.WebContainer.Navigate(url);
                singletonForm.Show();
            }
        }

        void singletonForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            singletonForm = null;
        }
        public void StartConversation(string internalId)
        {
            // Null or empty ids are ignored before any lookup.
            if (string.IsNullOrEmpty(internalId))
            {
                return;
            }
            // Looks for an existing contact first and falls back to find-or-create only when none
            // is found.
            Contact mdaContact = CurrentUser.ContactList.FindContactByInternalID(internalId);
            if (mdaContact == null)
            {
                mdaContact = CurrentUser.ContactList.FindOrCreateContactByInternalId(internalId, new AsyncBizOperation());
            }
            _host.ConversationManager.StartStrangerConversation(_host.MainWindow, mdaContact.Uri.Raw);
        }
        private User CurrentUser
        {
            get
            {
                return _host.AccountManager.CurrentUser;
            }
        }
        private string PortraitFilePath
        {
            get
            {
                // Builds the path by plain concatenation of the base directory, the internal id
                // and the file name.
                return CurrentUser.PersistentManager.BaseDirForWindows + CurrentUser.InternalId + "\\CurrentUserPortrait.jpg";
            }
        }
        private string strOldInternalId = string.Empty;
        private string OldInternalId
        {
            get
            {
                return strOldInternalId;
            }
            set
            {
                if (strOldInternalId != value)
                {
                    strOldInternalId = value;
                    
                }
            }
        }
        /// <summary>
        /// Holds the last encoded portrait. It is valid for the internal id stored in
        /// strOldInternalId.
        /// </summary>
        string base64 = string.Empty;
        public string PortraitToBase64String
        {
            get
            {
                // Re-encodes only when the current user's internal id differs from the one
                // recorded at the last encoding. Repeated reads for the same user reuse the cached
                // string, and a change of user triggers a fresh encode.
                if (OldInternalId != CurrentUser.InternalId)
                {
                    OldInternalId = CurrentUser.InternalId;
                    Image img = _host.AccountManager.CurrentUser.PersonalInfo.PortraitMedium;
                    MemoryStream ms = new MemoryStream();
                    // The image is saved as a bitmap, so the string is Base64 of BMP bytes,
                    // whatever format the portrait came from.
                    img.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                    byte[] bytes = ms.ToArray();
                    base64 = Convert.ToBase64String(bytes);
                }
                return base64;
            }
        }
        public void ShowMMSForm(string url)
        {
        }

     
    }

}
