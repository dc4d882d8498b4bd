using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;

namespace Zenmevio.Client.Pc.UIContactList
{
    /// <summary>
    /// A buddy's profile: the pages that ProfileManager offers for the contact (basic, extended,
    /// permissions, address book, ...) listed on the left, the chosen page on the right. OK and
    /// Apply write the changed pages into the contact and commit its personal info; ShowProfile
    /// opens the form on the page with the given key.
    /// </summary>
    public class ProfileForm : XIMDialog
    {
        private readonly IFrameworkWindow _framework;
        private readonly Contact _contact;
        private readonly ProfileManager _manager;
        private readonly ListBox lstPages;
        private readonly Panel pnlPage;
        private readonly Button btnApply;
        private readonly List<ProfileNavItem> _items = new List<ProfileNavItem>();

        public ProfileForm(IFrameworkWindow framework, Contact contact)
        {
            _framework = framework;
            _contact = contact;
            _manager = new ProfileManager(framework, contact);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            ClientSize = new Size(560, 485);

            lstPages = new ListBox();
            lstPages.Location = new Point(10, 38);
            lstPages.Size = new Size(110, 410);
            lstPages.DisplayMember = "Text";
            lstPages.SelectedIndexChanged += delegate { ShowSelectedPage(); };
            pnlPage = new Panel();
            pnlPage.Location = new Point(130, 38);
            pnlPage.Size = new Size(420, 410);
            Button btnOk = new Button();
            btnOk.Text = "确定";
            btnOk.Location = new Point(310, 455);
            btnOk.Click += delegate
            {
                if (Save())
                {
                    Close();
                }
            };
            Button btnCancel = new Button();
            btnCancel.Text = "取消";
            btnCancel.Location = new Point(392, 455);
            btnCancel.Click += delegate { Close(); };
            btnApply = new Button();
            btnApply.Text = "应用";
            btnApply.Location = new Point(474, 455);
            btnApply.Enabled = false;
            btnApply.Click += delegate { Save(); };
            Controls.AddRange(new Control[] { lstPages, pnlPage, btnOk, btnCancel, btnApply });
            CancelButton = btnCancel;

            ProfileNavCategory[] categories = _manager.Categories;
            if (categories != null)
            {
                foreach (ProfileNavCategory category in categories)
                {
                    foreach (ProfileNavItem item in category.Items)
                    {
                        if (item != null)
                        {
                            _items.Add(item);
                            lstPages.Items.Add(item);
                        }
                    }
                }
            }
            UpdateTitle();
            _contact.PersonalInfo.PropertiesChanged += PersonalInfo_PropertiesChanged;
        }

        private void PersonalInfo_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            UpdateTitle();
        }

        private void UpdateTitle()
        {
            Text = string.Format("{0} - 个人资料", StringHelper.GetPaddingStringEndEllipsis(_contact.DisplayName, 13));
        }

        private void ShowSelectedPage()
        {
            ProfileNavItem item = lstPages.SelectedItem as ProfileNavItem;
            if (item == null)
            {
                return;
            }
            bool created = item.ControlAvailable;
            IProfileControl page = item.ProfileNavControl;
            if (!created)
            {
                page.ModifiedChanged += delegate { UpdateApply(); };
            }
            pnlPage.SuspendLayout();
            pnlPage.Controls.Clear();
            pnlPage.Controls.Add(page.Control);
            pnlPage.ResumeLayout();
        }

        private void UpdateApply()
        {
            bool modified = false;
            foreach (ProfileNavItem item in _items)
            {
                modified |= item.ControlAvailable && item.ProfileNavControl.Modified;
            }
            btnApply.Enabled = modified;
        }

        private bool Save()
        {
            List<IProfileControl> changed = new List<IProfileControl>();
            foreach (ProfileNavItem item in _items)
            {
                if (item.ControlAvailable && item.ProfileNavControl.Modified)
                {
                    if (!item.ProfileNavControl.CheckUserInput())
                    {
                        lstPages.SelectedItem = item;
                        return false;
                    }
                    changed.Add(item.ProfileNavControl);
                }
            }
            if (changed.Count == 0)
            {
                return true;
            }
            foreach (IProfileControl page in changed)
            {
                if (!page.UpdateData(true))
                {
                    return false;
                }
            }
            AsyncBizOperation op = new AsyncBizOperation();
            op.ZenmevioError += delegate(object sender, ZenmevioErrorEventArgs e)
            {
                _framework.UnifiedMessageBox.ShowError(_framework.MainWindow, e.Summary);
            };
            _contact.PersonalInfo.CommitChanges(op);
            UpdateApply();
            return true;
        }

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

        /// <summary>
        /// Selects the page whose key is name (the first page when there is none) and shows the
        /// form centred on owner, or on the main window; a form already shown is raised.
        /// </summary>
        public void ShowProfile(IWin32Window owner, string name)
        {
            ProfileNavItem page = _items.Find(delegate(ProfileNavItem i) { return i.Name == name; });
            if (page != null)
            {
                lstPages.SelectedItem = page;
            }
            else if (lstPages.SelectedIndex < 0 && lstPages.Items.Count > 0)
            {
                lstPages.SelectedIndex = 0;
            }
            if (Visible)
            {
                BringToFront();
                Activate();
                return;
            }
            ControlHelper.ShowFormCenterOnParent(this, owner ?? _framework.MainWindow);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _contact.PersonalInfo.PropertiesChanged -= PersonalInfo_PropertiesChanged;
            foreach (ProfileNavItem item in _items)
            {
                if (item.ControlAvailable)
                {
                    item.ProfileNavControl.ControlUnload();
                }
            }
            base.OnFormClosed(e);
        }
    }
}
