/*
 * Builds a base dialog for IVR windows that ties each form to a framework window, an IVR manager
 * and an owning IVR dialog. The constructor tracks activation and subscribes to the current user's
 * status changes, so the form closes itself when the account leaves the Connected state. Closing
 * the form also closes the owning dialog and removes that status handler. Derived forms put their
 * setup in InitIVRDialog, which runs after the base load, and can call SetContactInfoForItem to
 * show a contact's IVR availability on a list item.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Properties;
using WelreTia;
using Core = WelreTia;
using Zenmevio.Utils;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Resource;

namespace Zenmevio.Client.Pc
{
    public class IVRFormBase : XIMDialog
    {
        private IVRManager _iVRmanager;
        private IFrameworkWindow _frameworkWindow;
        private WelreTia.IVRDialog _ownerDialog;
        private bool _isActived;

        /// <summary>
        /// Leaves every field unset and subscribes to no events, so members that read CurrentUser
        /// or OwnerDialog depend on the other constructor having been used.
        /// </summary>
        public IVRFormBase()
        {
        }

        public IVRFormBase(IFrameworkWindow frameworkWnd, IVRManager manager, WelreTia.IVRDialog dialog)
        {
            _iVRmanager = manager;
            _frameworkWindow = frameworkWnd;
            _ownerDialog = dialog;
            // Activated and Deactivate keep _isActived in step with focus, so IsActived reports
            // whether this form currently holds focus.
            Activated += (a, c) => _isActived = true;
            Deactivate += (a, c) => _isActived = false;
            if (CurrentUser != null)
            {
                CurrentUser.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
            }
        }

        public string GetContactDisplayName(string displayName)
        {
            // Passes a fixed limit of 20 to the string helper, so every contact name shown through
            // this method is shaped to the same width.
            return StringHelper.GetPaddingStringEndEllipsis(displayName, 20);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs after the base load so a derived InitIVRDialog sees a fully loaded form.
            InitIVRDialog();
        }

        void CurrentUser_StatusChanged(object sender, Core.UserSatusChangedEventArgs e)
        {
            // Any status other than Connected closes the form, and OnFormClosed then closes the
            // owning dialog as well.
            if (e.NewStatus != UserAccountStatus.Connected)
            {
                this.Close();
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // Closes the owning IVR dialog together with this form. The next line detaches the
            // handler; a new delegate to the same method compares equal, so the original
            // subscription is the one removed.
            _ownerDialog.Close();
            CurrentUser.StatusChanged -= new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
        }

        public string ChargeInfo
        {
            get { return CurrentUser.Configuration.SystemSetting.SysClientSetting.NN_IvrChargeDesc; }
        }

        public int WaitTime
        {
            get { return CurrentUser.Configuration.SystemSetting.IvrSetting.TimeoutForIVRInvite; }
        }

        public bool IsActived
        {
            get { return _isActived; }
            set { _isActived = value; }
        }

        internal IFrameworkWindow FrameworkWindow
        {
            get { return _frameworkWindow; }
        }

        internal IVRManager IVRmanager
        {
            get { return _iVRmanager; }
        }

        internal WelreTia.IVRDialog OwnerDialog
        {
            get { return _ownerDialog; }
        }

        internal User CurrentUser
        {
            get { return _frameworkWindow.AccountManager.CurrentUser; }
        }

        /// <summary>
        /// Empty hook that OnLoad calls once; derived dialogs override it to fill their controls.
        /// </summary>
        protected virtual void InitIVRDialog() { }

        /// <summary>
        /// Sets the image, icon, description, mood phrase and name of a list item from a contact.
        /// Null arguments return without change, and any exception is logged and swallowed so one
        /// bad item does not break the dialog.
        /// </summary>
        protected void SetContactInfoForItem(IVRListItem item, Contact contact)
        {
            try
            {
                if (null == item || null == contact)
                {
                    return;
                }
                if (!contact.EnableAcceptIvr)
                {
                    item.Image = ImageHelper.ConvertToGrayscale(contact.PersonalInfo.Portrait);
                    item.DescriptionIcon = Resources.error;
                    item.ShowCancelButton = false;
                    item.Disable = true;
                    // Picks the reason text in this order: lite user first, then a paused carrier,
                    // otherwise the general IVR-disabled message.
                    if (contact.IsLiteUser)
                    {
                        item.Description = StringTable.IVR.MsgLiteUser;
                    }
                    else if (contact.CarrierStatus == CarrierStatus.Pausing)
                    {
                        item.Description = StringTable.IVR.MsgMobilePaused;
                    }
                    else
                    {
                        item.Description = StringTable.IVR.MsgIvrDisabled;
                    }
                }
                else
                {
                    IVR ivr = item.Context as IVR;
                    // The portrait stays in colour only while the item's Context is an IVR whose
                    // status is Accepted or Inviting; every other case, including a missing or
                    // non-IVR context, shows it in grayscale.
                    if (ivr != null && (ivr.Status == IVRParticipantStatus.Accepted || ivr.Status == IVRParticipantStatus.Inviting))
                    {
                        item.Image = contact.PersonalInfo.Portrait;
                    }
                    else
                    {
                        item.Image = ImageHelper.ConvertToGrayscale(contact.PersonalInfo.Portrait);
                    }
                    item.DescriptionIcon = null;
                    // Clears the description only when it holds one of the three unavailability
                    // messages, so any other text set on the item is kept.
                    if (item.Description.Equals(StringTable.IVR.MsgLiteUser) || item.Description.Equals(StringTable.IVR.MsgMobilePaused) || item.Description.Equals(StringTable.IVR.MsgIvrDisabled))
                    {
                        item.Description = String.Empty;
                    }
                }
                item.MoodePhrase = contact.Presence.MoodPhrase;
                item.Name = contact.DisplayName;
                // Repaints the whole list box because MoodePhrase, set just above, does not
                // invalidate anything itself.
                item.OwnerListBox.Invalidate();
            }
            catch(Exception err)
            {
                ClientLogger.WriteException(err);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                this.Close();
            }
            // Escape closes the form, and base handling still runs afterwards.
            base.OnKeyDown(e);
        }
    }
}
