using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WelreTia;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Starts voice chats from the UI (toolbar, Tools menu, chat window, channels): picks the
    /// buddies when asked to, opens the user's voice-chat dialog for them, shows it in the
    /// one-to-one or multi-party window and sends the invitations.
    /// </summary>
    public class IVRManager : IIVRManager
    {
        private readonly IFrameworkWindow _frameworkWnd;

        public IVRManager(IFrameworkWindow frameworkWnd)
        {
            _frameworkWnd = frameworkWnd;
        }

        private User CurrentUser
        {
            get { return _frameworkWnd.AccountManager.CurrentUser; }
        }

        /// <summary>
        /// With no contact given, the buddy picker is shown first.
        /// </summary>
        public void StartIVR(IWin32Window owner, params string[] contactUris)
        {
            StartIVR(owner, contactUris == null || contactUris.Length == 0, contactUris);
        }

        public void StartIVR(IWin32Window owner, bool showSelectContactsForm, params string[] contactUris)
        {
            List<Contact> contacts = new List<Contact>();
            if (contactUris != null)
            {
                foreach (string uri in contactUris)
                {
                    Contact contact = string.IsNullOrEmpty(uri) ? null : CurrentUser.ContactList.Contacts.FindContact(uri);
                    if (contact != null && !contacts.Contains(contact))
                    {
                        contacts.Add(contact);
                    }
                }
            }
            if (showSelectContactsForm)
            {
                using (InviteForm form = new InviteForm(_frameworkWnd, "请选择语音聊天的好友：", SysMaxParticipations, true, false,
                    contacts, null, false, true, false, false))
                {
                    form.Text = "语音聊天";
                    form.StartPosition = FormStartPosition.CenterParent;
                    if (form.ShowDialog(owner) != DialogResult.OK)
                    {
                        return;
                    }
                    contacts = form.SelectedContacts;
                }
            }
            if (contacts.Count == 0)
            {
                return;
            }

            IVRDialog dialog = CurrentUser.IVRManager.OpenIVRDialog(contacts);
            IVRFormBase ivrForm;
            if (contacts.Count == 1)
            {
                ivrForm = new SingleIVRForm(_frameworkWnd, this, dialog);
            }
            else
            {
                ivrForm = new MultiIVRForm(_frameworkWnd, this, dialog);
            }
            ivrForm.Show(owner);
            dialog.SendInvite();
        }

        /// <summary>
        /// The most people a voice chat takes besides the user (max-ivr-participants counts the
        /// user too), as the chat window counts it before it opens the picker.
        /// </summary>
        private int SysMaxParticipations
        {
            get { return CurrentUser.Configuration.SystemSetting.IvrSetting.MaxNumForIVR - 1; }
        }
    }
}
