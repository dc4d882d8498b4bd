using System;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Side panel of a chat window holding the contact's ActiveX avatar; the counterpart of
    /// UserInfoShowControl for the other side. The avatar's detail command opens the contact's
    /// details, and a right click opens DropDown.
    /// </summary>
    public class ContactInfoShowControl : UserControl
    {
        private const string comUserDetail = "AVACMD_INFO_DETAIL";

        private AxAvatarLib.AxAvatarX avatarContact;
        private IFrameworkWindow _framework;
        private Contact _contact;
        private ContextMenuStrip _dropDown;

        public ContactInfoShowControl()
        {
            this.avatarContact = new AxAvatarLib.AxAvatarX();
            ((System.ComponentModel.ISupportInitialize)(this.avatarContact)).BeginInit();
            this.SuspendLayout();
            this.avatarContact.Enabled = true;
            this.avatarContact.Location = new Point(7, 5);
            this.avatarContact.Name = "avatarContact";
            this.avatarContact.Size = new Size(120, 180);
            this.avatarContact.TabIndex = 0;
            this.BackColor = Color.White;
            this.Controls.Add(this.avatarContact);
            this.Name = "ContactInfoShowControl";
            this.Size = new Size(135, 245);
            ((System.ComponentModel.ISupportInitialize)(this.avatarContact)).EndInit();
            this.ResumeLayout(false);

            this.BackgroundImage = ZenmevioResources.GetImage("Images.UserShowBackground.png") as Bitmap;
            this.avatarContact.GetSendCommand += new AxAvatarLib._DAvatarXEvents_GetSendCommandEventHandler(avatarContact_GetSendCommand);
            this.MouseUp += new MouseEventHandler(ContactInfoShowControl_MouseUp);
        }

        public AxAvatarLib.AxAvatarX AvatarContact
        {
            get { return this.avatarContact; }
        }

        public IFrameworkWindow Framework
        {
            get { return _framework; }
            set { _framework = value; }
        }

        public ContextMenuStrip DropDown
        {
            get { return _dropDown; }
            set { _dropDown = value; }
        }

        public Contact Contact
        {
            get { return _contact; }
            set
            {
                _contact = value;
                InitContactInfo(value);
            }
        }

        /// <summary>
        /// Hands the contact's id, number and nickname to the avatar again, as after a change of
        /// the contact's details.
        /// </summary>
        public void InitContactInfo(Contact contact)
        {
            if (contact == null)
            {
                return;
            }
            try
            {
                this.avatarContact.SetFriendInfo(contact.InternalId, contact.PersonalInfo.MobileNo, contact.PersonalInfo.Nickname.ToString());
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void avatarContact_GetSendCommand(object sender, AxAvatarLib._DAvatarXEvents_GetSendCommandEvent e)
        {
            // Other avatar commands are ignored.
            if (e.command != comUserDetail || _framework == null || _contact == null)
            {
                return;
            }
            try
            {
                _framework.ContactManager.ShowContactDetail(this.FindForm(), _contact.Uri.Raw);
            }
            catch (Exception ex)
            {
                // Logged here so the exception does not propagate into the ActiveX event.
                ClientLogger.WriteException(ex);
            }
        }

        private void ContactInfoShowControl_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && _dropDown != null)
            {
                _dropDown.Show(this, e.Location);
            }
        }

        protected override void SetVisibleCore(bool value)
        {
            this.Enabled = false;
            base.SetVisibleCore(value);
            this.Enabled = true;
        }
    }
}
