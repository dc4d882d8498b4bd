/*
 * Shows a contact's profile dialog for Vodafone contacts. The constructor stores the framework
 * window and contact. The Load handler either passes a non-Vodafone contact to the contact
 * manager's detail view and closes, or fills the labels and portrait and subscribes to the
 * contact's personal-info changes. Those changes refill the UI through setUI, and closing the form
 * removes the subscription. Every ShowProfile overload routes to one method that shows the dialog
 * centered on an owner.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Pc.BizControls;
using WelreTia;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Utils;

namespace Zenmevio.Client.Pc.UIContactList
{
    public partial class ProfileFormVodafone : Zenmevio.Client.Pc.BizControls.XIMDialog
    {
        #region 成员变量

        private IFrameworkWindow _iFrameworkWindow;
        private Contact _contact;
        private User _user;

        #endregion

        public ProfileFormVodafone(IFrameworkWindow iFrameworkWnd, Contact contact)
        {
            InitializeComponent();

            _iFrameworkWindow = iFrameworkWnd;
            _contact = contact;

            _user = _iFrameworkWindow.AccountManager.CurrentUser;
        }

        private void ProfileFormVodafone_Load(object sender, EventArgs e)
        {
            if (!_contact.Uri.IsVodafoneUri)
            {
                _iFrameworkWindow.ContactManager.ShowContactDetail(_iFrameworkWindow.MainWindow, _contact.Uri.Raw);
                // Returning here keeps the stretch mode, the subscription and setUI from running
                // on a form that is already closing.
                this.Close();
                return;
            }

            pictureBoxProtrait.SizeMode = PortraitSizeMode.Stretch;

           _contact.PersonalInfo.PropertiesChanged += new EventHandler<PropertiesChangedEventArgs>(PersonalInfo_PropertiesChanged);

            AsyncBizOperation op = new AsyncBizOperation();
            setUI();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            try
            {
                // Removing the handler stops the contact's event from holding this form. Any
                // exception is swallowed so base.OnFormClosed still runs.
                _contact.PersonalInfo.PropertiesChanged -= new EventHandler<PropertiesChangedEventArgs>(PersonalInfo_PropertiesChanged);
            }
            catch { }

            base.OnFormClosed(e);
        }

        void PersonalInfo_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            // Only these three property names refresh the dialog. Other changes are ignored, even
            // though setUI also writes DisplayName.
            if (e.ContainsAnyOfProperties("MobileNo", "sid", "Portrait"))
            {
                setUI();
            }
        }

        private void setUI()
        {
            // The title gets the display name clipped with an ellipsis by the helper, using 13 as
            // its limit. labelNickname below gets the full name.
            string clipedName = StringHelper.GetPaddingStringEndEllipsis(_contact.DisplayName, 13);
            this.Text = string.Format("{0} - 个人资料", clipedName);
            labelMobileNo.Text = _contact.PersonalInfo.MobileNo;
            labelNickname.Text = _contact.DisplayName;

            // A Sid of 0 shows an empty ID rather than "0".
            labelID.Text = _contact.Uri.Sid  != 0 ? _contact.Uri.Sid.ToString() : string.Empty;
            pictureBoxProtrait.Image = _contact.PersonalInfo.Portrait;
        }

        #region 外部操作

        public void ShowProfile()
        {
            ShowProfile(null, string.Empty);
        }

        public void ShowProfile(IWin32Window owner)
        {
            ShowProfile(owner, string.Empty);
        }

        public void ShowProfile(string name)
        {
            ShowProfile(null, name);
        }

        public void ShowProfile(IWin32Window owner, string name)
        {
            // A dialog already on screen is raised and focused instead of being shown again.
            if (this.Visible)
            {
                this.BringToFront();
                this.Activate();
                return;
            }

            if (owner == null)
            {
                // A null owner falls back to the main window, so the dialog is still centered on a
                // parent.
                owner = _iFrameworkWindow.MainWindow;
            }

            ControlHelper.ShowFormCenterOnParent(this, owner);
        }
        #endregion

        #region 界面操作
        private void buttonOk_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion
    }
}
