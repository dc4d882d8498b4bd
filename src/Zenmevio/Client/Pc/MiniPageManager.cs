/*
 * Runs the mini page windows. The main mini page form is kept and reused: Show opens it on demand,
 * and after login a GlobalTimer-driven DelayShow opens it once. Pages opened by the four-argument
 * Show are kept in formList. The users list records the Sid of each user the main page has been
 * shown for, so a pending auto-show is dropped once the page has been seen. When the status leaves
 * Online, the main form is disposed and the extra forms are closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Pc.BizControls;
using Core = WelreTia;


namespace Zenmevio.Client.Pc
{
    class MiniPageManager
    {
        /// <summary>
        /// The user is resolved on every access, so it follows an account switch.
        /// </summary>
        internal User CurrentUser { get { return frameworkWnd.AccountManager.CurrentUser; } }
        private readonly IFrameworkWindow frameworkWnd;
        private Zenmevio.Client.Pc.BizControls.MiniPageForm miniPageForm;
        /// <summary>
        /// Sid strings of users the main page has been shown for during this manager's life.
        /// </summary>
        private readonly List<string> users;
        /// <summary>
        /// Forms opened by the four-argument Show; they are closed when the user goes offline.
        /// </summary>
        private List<MiniPageForm> formList = new List<MiniPageForm>();
        private bool mannulShow;
        MiniPageExtend _minipageEx;
        
        public MiniPageManager(IFrameworkWindow framework)
        {
            users = new List<string>();
            frameworkWnd = framework;

            CurrentUser.StatusChanged += new EventHandler<WelreTia.UserSatusChangedEventArgs>(currentUser_StatusChanged);
        }

        public void Show()
        {
            try
            {
                // Only an online user can open the page; otherwise the call does nothing.
                if (CurrentUser.Status != Zenmevio.Client.UserAccountStatus.Online)
                    return;
                // An open page is restored, raised and activated without loading the page again.
                if (this.miniPageForm != null && !this.miniPageForm.IsDisposed && this.miniPageForm.Visible)
                {
                    this.miniPageForm.WindowState = FormWindowState.Normal;
                    this.miniPageForm.BringToFront();
                    this.miniPageForm.Activate();
                    return;
                }
                // Cancels any pending auto-show. .NET delegates for the same method and instance
                // compare equal, so the new delegate matches the registered one.
                if (Zenmevio.Utils.GlobalTimer.IsHandlerRegistered(new EventHandler(DelayShow)))
                {
                    Zenmevio.Utils.GlobalTimer.Unregister(new EventHandler(DelayShow));
                }
                // When no valid URL is built and no form exists yet, miniPageForm stays null, and
                // the next line throws into the catch below.
                navigate();
                miniPageForm.WindowState = FormWindowState.Normal;
                miniPageForm.Show();
                // Marks the user as shown, so a DelayShow that is still registered returns without
                // opening the page again.
                setIsShown();
                mannulShow = true;
            }
            catch (Exception ex)
            {

                Zenmevio.Client.Utils.ClientLogger.WriteException(ex);
            }
        }

        public void DelayShow(object sender, EventArgs e)
        {
            // The timer handler unregisters itself on every path, so it fires at most once per
            // registration.
            if (isShown())
            {
                // The page was already shown for this user, so the timer only removes itself.
                Zenmevio.Utils.GlobalTimer.Unregister(new EventHandler(DelayShow));
                return;
            }
            navigate();
            // navigate leaves no form when the URL is invalid; the timer then gives up instead of
            // retrying.
            if (miniPageForm == null || miniPageForm.IsDisposed)
            {
                Zenmevio.Utils.GlobalTimer.Unregister(new EventHandler(DelayShow));
                return;
            }
            miniPageForm.WindowState = FormWindowState.Normal;
            miniPageForm.Show();

            setIsShown();
            mannulShow = false;
            Zenmevio.Utils.GlobalTimer.Unregister(new EventHandler(DelayShow));
        }

        private void currentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            // On going Online, an auto-show is scheduled when both the user's setting and the
            // system's enable value allow it. A parse error is logged, and then no auto-show is
            // scheduled.
            if (e.NewStatus == UserAccountStatus.Online)
            {
                try
                {
                    bool autoShow = CurrentUser.Configuration.UserSetting.MiniPageAutoShow;
                    // The system value is parsed as an integer, and any value of 0 or less
                    // disables the page.
                    bool miniPageEnable = int.Parse(CurrentUser.Configuration.SystemSetting.SysClientSetting.NN_MiniPageEnable) > 0;
                    if (autoShow && miniPageEnable)
                    {
                        int time = int.Parse(CurrentUser.Configuration.SystemSetting.SysClientSetting.NN_MiniPageAutoOpenTime);

                        // The delay is the configured value times 10, so "30" registers 300 in the
                        // timer's units.
                        Zenmevio.Utils.GlobalTimer.Register(new EventHandler(DelayShow), time * 10);
                    }
                }
                catch (Exception ex)
                {
                    Zenmevio.Client.Utils.ClientLogger.WriteException(ex);
                }
            }
            else
            {
                // Other code checks IsDisposed as well as null, so the disposed form is rebuilt by
                // navigate on the next show.
                if (miniPageForm != null && !miniPageForm.IsDisposed)
                {
                    miniPageForm.Dispose();
                }

                // The list is not cleared; forms already closed are skipped by the IsDisposed
                // check.
                foreach (var tempForm in formList)
                {
                    if ((tempForm != null) && !tempForm.IsDisposed)
                    {
                        tempForm.Close();
                    }
                }
            }
        }

        private void navigate()
        {
            try
            {
                // The configured URL is passed through ParseUrl with the user's credentials, and
                // then "&v=" with the client version is appended.
                string url = CurrentUser.Configuration.SystemSetting.SysClientSetting.NN_MiniPageUrl;
                url = Client.Utils.ShellHelper.ParseUrl(url, CurrentUser.Credentials);
                Core.FixedClientSetting setting = Core.FixedClientSetting.Instance;
                url = string.Format("{0}&v={1}", url, setting.Version);
                // A URL that is not absolute and well-formed stops here, before any form is
                // created or loaded.
                if (!Uri.IsWellFormedUriString(url, UriKind.Absolute)) return;


                // The form is built lazily, only after the URL has passed the check.
                if (this.miniPageForm == null || this.miniPageForm.IsDisposed)
                {
                    initComponent();
                }

                miniPageForm.WebContainer.Navigate(url);
            }
            catch (Exception ex)
            {
                Zenmevio.Client.Utils.ClientLogger.WriteException(ex);
            }
        }

        private void initComponent()
        {
            // Each new form gets a new script object. Its Closed handler clears both references,
            // so the next navigate builds a fresh pair.
            miniPageForm = new MiniPageForm(frameworkWnd);

            _minipageEx = new MiniPageExtend(frameworkWnd);
            miniPageForm.WebContainer.ObjectForScripting = _minipageEx;

            miniPageForm.Closed += new EventHandler(miniPageForm_Closed);
        }

        private bool isShown()
        {
            // Keyed by Sid, so another account logging in on the same manager is treated
            // separately.
            return users.Contains(CurrentUser.Sid.ToString());
        }

        private void setIsShown()
        {
            if (!users.Contains(CurrentUser.Sid.ToString()))
                users.Add(CurrentUser.Sid.ToString());
        }



        private void miniPageForm_Closed(object sender, EventArgs e)
        {
            _minipageEx = null;
            this.miniPageForm = null;
        }

        //创建新的小页面窗体并跳转到指定地址
        public void Show(string id, string url, int width, int height)
        {
            try
            {
                // Every call builds a new form; these forms are never reused.
                MiniPageForm neWminiPageForm = new MiniPageForm(frameworkWnd);
                //小页面
                neWminiPageForm.IsLookDetail = true;
                // The page opens at the size requested, in the system's default position.
                neWminiPageForm.SetWindowSize(width, height);
                neWminiPageForm.Text = AppDictionary.CurrentClientName;
                neWminiPageForm.StartPosition = FormStartPosition.WindowsDefaultLocation;
                neWminiPageForm.WindowState = FormWindowState.Normal;
                neWminiPageForm.WebContainer.Navigate(url);
                neWminiPageForm.Show();
                // Tracked so the form is closed when the user goes offline.
                formList.Add(neWminiPageForm);
            }
            catch (Exception ex)
            {
                Zenmevio.Client.Utils.ClientLogger.WriteException(ex);
            }
        }

    }
}
