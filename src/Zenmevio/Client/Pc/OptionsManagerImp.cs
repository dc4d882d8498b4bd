/*
 * Builds the options dialog's page list from the current user's account status, and creates the
 * page controls for it by reflection. Reading Categories rebuilds the category array each time.
 * CreateOptionsControl then looks items up in that array by reference, so a caller reads
 * Categories before creating controls for its items. HandleConnectionFailed shows a login-failed
 * dialog and, if that dialog closes with OK, a network detection dialog.
 */
namespace Zenmevio.Client.Pc
{
    using System;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;

    public class OptionsManagerImp : IOptionsManager
    {
        /// <summary>
        /// Holds either two categories (personal, then system) or one (system only), depending on
        /// the account status at the last read of Categories.
        /// </summary>
        private OptionsCategory[] _categories;
        /// <summary>
        /// Set once in the constructor. Gives access to the account manager and is handed to option
        /// controls that take it in their constructor.
        /// </summary>
        private IFrameworkWindow _frameworkWnd;

        /// <summary>
        /// The user comes from the stored framework window, but both modal dialogs are centred on
        /// the main window of the wnd argument. The network dialog opens only after the first
        /// dialog returns OK.
        /// </summary>
        public void HandleConnectionFailed(IFrameworkWindow wnd, int ErrorCode)
        {
            WelreTia.User currentUser = this._frameworkWnd.AccountManager.CurrentUser;
            Zenmevio.Client.Pc.UserAccount.LoginFailedForm control = new Zenmevio.Client.Pc.UserAccount.LoginFailedForm(ErrorCode, currentUser);
            Zenmevio.Client.Utils.ControlHelper.ShowDialogCenterOnParent(control, wnd.MainWindow);
            if (control.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                NetworkDetectForm form = new NetworkDetectForm();
                Zenmevio.Client.Utils.ControlHelper.ShowDialogCenterOnParent(form, wnd.MainWindow);
            }
        }

        public OptionsManagerImp(IFrameworkWindow framework)
        {
            this._frameworkWnd = framework;
        }

        public IOptionsControl CreateOptionsControl(OptionsItem oi)
        {
            IOptionsControl control = null;
            // Prefers a constructor that takes exactly one IFrameworkWindow. Otherwise Activator
            // falls back to the type's parameterless constructor.
            ConstructorInfo constructor = oi.ControlType.GetConstructor(new Type[] { typeof(IFrameworkWindow) });
            if (constructor == null)
            {
                control = (IOptionsControl) Activator.CreateInstance(oi.ControlType);
            }
            else
            {
                control = (IOptionsControl) constructor.Invoke(new object[] { this._frameworkWnd });
            }
            InitOptionsControl(control.Control);
            // While the user is TryLosing, every page of the first category is disabled. In the
            // second category only the sound page is disabled. Only direct children are switched
            // off; nested controls follow their parent's Enabled state.
            if ((this._frameworkWnd.AccountManager.CurrentUser != null) && (this._frameworkWnd.AccountManager.CurrentUser.Status == Zenmevio.Client.UserAccountStatus.TryLosing))
            {
                // Matches by reference, so oi must be the very instance from the current
                // _categories, not an equal copy.
                if (Array.Exists<OptionsItem>(this._categories[0].Items, item => (object) item == (object) oi))
                {
                    foreach (Control child in control.Control.Controls)
                    {
                        child.Enabled = false;
                    }
                }
                if (Array.Exists<OptionsItem>(this._categories[1].Items, item => (object) item == (object) oi) && (control is Zenmevio.Client.Pc.Options.SsSoundControl))
                {
                    foreach (Control child in control.Control.Controls)
                    {
                        child.Enabled = false;
                    }
                }
            }
            // Loading and the initial data pass run only after any disabling, so the page is
            // filled while its children are already off.
            control.ControlLoad();
            control.UpdateData(false);
            return control;
        }

        /// <summary>
        /// Pins the page to the top-left of its host and makes it transparent and visible, so every
        /// page is laid out the same way whatever its designer settings.
        /// </summary>
        private static void InitOptionsControl(Control ctrl)
        {
            ctrl.Location = new System.Drawing.Point(0, 0);
            ctrl.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
            ctrl.BackColor = System.Drawing.Color.Transparent;
            ctrl.Visible = true;
        }

        private void BuildOptionsCategory()
        {
            WelreTia.User currentUser = this._frameworkWnd.AccountManager.CurrentUser;
            // A missing user counts as Connecting, which sends it to the single system-only
            // category below.
            Zenmevio.Client.UserAccountStatus status = (currentUser == null) ? Zenmevio.Client.UserAccountStatus.Connecting : currentUser.Status;
            // Online and TryLosing users get both categories. TryLosing users later see some of
            // these pages disabled in CreateOptionsControl.
            if ((status == Zenmevio.Client.UserAccountStatus.Online) || (status == Zenmevio.Client.UserAccountStatus.TryLosing))
            {
                this._categories = new OptionsCategory[2];
                OptionsItem[] items = new OptionsItem[] { 
                    new OptionsItem(this, "PsGeneral", Zenmevio.Client.Resource.StringTable.Options.PsGeneral, typeof(Zenmevio.Client.Pc.Options.PsGeneralControl)), new OptionsItem(this, "PsPrivacy", Zenmevio.Client.Resource.StringTable.Options.PsExInfo, typeof(Zenmevio.Client.Pc.Options.PsPrivacyControl)), new OptionsItem(this, "PsBlackList", Zenmevio.Client.Resource.StringTable.Options.PsBlakList, typeof(Zenmevio.Client.Pc.Options.PsBlackList)), new OptionsItem(this, "PsPass", Zenmevio.Client.Resource.StringTable.Options.PsPassword, typeof(Zenmevio.Client.Pc.Options.PsPassControl)), new OptionsItem(this, "SsHis", Zenmevio.Client.Resource.StringTable.Options.SsHistory, typeof(Zenmevio.Client.Pc.Options.PsHistroyControl)), new OptionsItem(this, "SsPresence", Zenmevio.Client.Resource.StringTable.Options.SsPresence, typeof(Zenmevio.Client.Pc.Options.SsStatusReplayControl)), 
                    new OptionsItem(this, "PsExtend", Zenmevio.Client.Resource.StringTable.Options.PsExtend, typeof(Zenmevio.Client.Pc.Options.PsExtendControl))
                 };
                // The array has six slots but only five items; its last element is null.
                OptionsItem[] itemArray2 = new OptionsItem[] { 
                    new OptionsItem(this, "SsGeneral", Zenmevio.Client.Resource.StringTable.Options.SsGeneral, typeof(Zenmevio.Client.Pc.Options.SsGeneralControl)), new OptionsItem(this, "SsApearance", Zenmevio.Client.Resource.StringTable.Options.SsApearance, typeof(Zenmevio.Client.Pc.Options.SsThemeControl)), new OptionsItem(this, "SsHotkey", Zenmevio.Client.Resource.StringTable.Options.SsHotkey, typeof(Zenmevio.Client.Pc.Options.SsHotKeyControl)), new OptionsItem(this, "SsSound", Zenmevio.Client.Resource.StringTable.Options.SsSound, typeof(Zenmevio.Client.Pc.Options.SsSoundControl)), new OptionsItem(this, "SsNet", Zenmevio.Client.Resource.StringTable.Options.SsNetwork, typeof(Zenmevio.Client.Pc.Options.SsNetworkControl)),
                     null
                 };
                this._categories[0] = new OptionsCategory(Zenmevio.Client.Resource.StringTable.Options.PersonalSetting, items);
                this._categories[1] = new OptionsCategory(Zenmevio.Client.Resource.StringTable.Options.SystemSetting, itemArray2);
            }
            else
            {
                // Any other status shows only the general, hotkey and network pages, all under the
                // system heading.
                this._categories = new OptionsCategory[1];
                OptionsItem[] itemArray3 = new OptionsItem[] { new OptionsItem(this, "SsGeneral", Zenmevio.Client.Resource.StringTable.Options.SsGeneral, typeof(Zenmevio.Client.Pc.Options.SsGeneralControl)), 
                    new OptionsItem(this, "SsHotkey", Zenmevio.Client.Resource.StringTable.Options.SsHotkey, typeof(Zenmevio.Client.Pc.Options.SsHotKeyControl)), new OptionsItem(this, "SsNet", Zenmevio.Client.Resource.StringTable.Options.SsNetwork, typeof(Zenmevio.Client.Pc.Options.SsNetworkControl))
                 };
                this._categories[0] = new OptionsCategory(Zenmevio.Client.Resource.StringTable.Options.SystemSetting, itemArray3);
            }
        }

        public OptionsCategory[] Categories
        {
            get
            {
                // A new array with new OptionsItem instances is built on every read. Items taken
                // from an earlier read no longer match by reference in CreateOptionsControl.
                this.BuildOptionsCategory();
                return this._categories;
            }
        }
    }
}
