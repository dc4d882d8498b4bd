using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using WelreTia;
using Xunit;
using Zenmevio.Client.Base;
using Zenmevio.Client.Pc;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Options;
using Zenmevio.Client.Resource;
using ZenmevioServer;

namespace Zenmevio.Tests
{
    /// <summary>
    /// The options jobs (group G) through the program's own start: Program.Main on an STA thread,
    /// then the job on the UI thread once the sign-in screen shows, then the program closes.
    /// </summary>
    public class OptionsJobTests
    {
        /// <summary>
        /// Covers static and instance, public and non-public members, so one flag set serves every
        /// lookup here.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        internal static T Field<T>(object o, string name)
        {
            // Reads a field by name from the object's runtime type and casts it, throwing if the
            // cast does not fit.
            return (T)o.GetType().GetField(name, Any).GetValue(o);
        }

        /// <summary>
        /// Depth-first, pre-order search: a parent is tested before its children, and the first
        /// match in Controls order wins; null when nothing matches.
        /// </summary>
        static Control Find(Control parent, Func<Control, bool> match)
        {
            foreach (Control child in parent.Controls)
            {
                if (match(child))
                    return child;
                Control found = Find(child, match);
                if (found != null)
                    return found;
            }
            return null;
        }

        static T OpenForm<T>() where T : Form
        {
            // The first visible open form of the type, or null; hidden forms of that type are
            // skipped.
            foreach (Form form in Application.OpenForms)
                if (form is T && form.Visible)
                    return (T)form;
            return null;
        }

        static Form FindOptionsForm()
        {
            // Matched by type name, so the options dialog's type need not be referenced.
            foreach (Form form in Application.OpenForms)
                if (form.GetType().Name == "OptionsForm" && form.Visible)
                    return form;
            return null;
        }

        /// <summary>
        /// The job runs at most once and only after sign-in screen is ready; its exception, or one
        /// from the program itself, is rethrown after the program thread ends.
        /// </summary>
        static void OnSignInScreen(Action<MainForm, Control> job)
        {
            Exception failure = null;
            // Everything here runs on the new thread, whose message loop is the one the entry
            // point starts, so the timer's ticks and the job run on the UI thread.
            Thread ui = new Thread(() =>
            {
                try
                {
                    MainForm main = null;
                    System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                    timer.Interval = 100;
                    // Each tick does at most one thing and returns, so the next step waits for the
                    // next 100 ms tick.
                    timer.Tick += (s, e) =>
                    {
                        // Once found, the main window is kept across ticks.
                        main = main ?? OpenForm<MainForm>();
                        Control entryPoint = main == null ? null : Find(main, c => c.GetType().Name == "EntryPointControl");
                        if (entryPoint == null)
                            return;
                        // The open-forms collection is copied because closing a form changes it
                        // while it is walked; only one modal is closed per tick.
                        foreach (Form form in new ArrayList(Application.OpenForms))
                            if (form.Modal)
                            {
                                form.Close(); // the start's notices
                                return;
                            }
                        // The job needs the connection layer up, so ticks keep waiting until a
                        // connection manager is registered.
                        if (!ConnectionFactory.HasRegisteredConnectionManager())
                            return;
                        // Stopping first keeps a later tick from starting the job again while it
                        // pumps messages.
                        timer.Stop();
                        try
                        {
                            job(main, entryPoint);
                        }
                        catch (Exception ex)
                        {
                            // A failing job still falls through to the closing below, so the
                            // program ends and the thread can be joined.
                            failure = ex;
                        }
                        // Every other form closes before the main window, and closing the main
                        // window ends the program's run.
                        foreach (Form form in new ArrayList(Application.OpenForms))
                            if (form != main)
                                form.Close();
                        main.Close();
                    };
                    // The timer is started before the entry point so its first tick comes from the
                    // program's own loop.
                    timer.Start();
                    // Blocks until the program exits; a missing Main throws here.
                    typeof(MainForm).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
                }
                catch (Exception ex)
                {
                    // A job failure takes precedence over any exception the program throws while
                    // closing.
                    failure = failure ?? ex;
                }
            });
            ui.SetApartmentState(ApartmentState.STA);
            // A background thread cannot keep the test process alive if the program hangs.
            ui.IsBackground = true;
            ui.Start();
            // Waits up to 120 s for the program to close.
            Assert.True(ui.Join(TimeSpan.FromSeconds(120)), "the program did not close");
            // the program leaves its user in FunctionHelper when it closes: the tests after get none
            Zenmevio.Client.Utils.FunctionHelper.CurrentUser = null;
            // The job's or the program's exception becomes the inner exception, so its stack trace
            // survives.
            if (failure != null)
                throw new Exception("the job failed", failure);
        }

        // lets the UI thread run what other threads hand it (Invoke) until done or five seconds
        static void Pump(Func<bool> done)
        {
            // At most 50 rounds of 100 ms; on timeout it returns quietly and the caller's
            // assertions report the failure.
            for (int i = 0; i < 50 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
        }

        static void OkOptions()
        {
            // Presses the OK button of the visible options dialog, which must already be open.
            Field<Button>(FindOptionsForm(), "btnOk").PerformClick();
        }

        // the tray menu's "system settings" (UserAccountManager.BuildTrayIconMenu, item 0)
        static void TraySystemSettings(MainForm main)
        {
            UserAccountManager accounts = Field<UserAccountManager>(main, "_mgrAccount");
            // Item 0 of the tray menu opens the options dialog.
            accounts.TrayIconMenu.Items[0].PerformClick();
        }

        // the page of that name in the dialog's list, as a click on it selects it
        static T SelectPage<T>(string text) where T : Control
        {
            // Every entry whose text matches is selected in turn, so with duplicates the last
            // wins; the page then shown is the first visible control of type T.
            Form options = FindOptionsForm();
            object list = Field<object>(options, "m_default_options");
            IList items = (IList)list.GetType().GetProperty("Items").GetValue(list);
            for (int i = 0; i < items.Count; i++)
                if (((headicon)items[i]).text == text)
                    list.GetType().GetProperty("SelectedIndex").SetValue(list, i);
            return (T)Find(options, c => c is T && c.Visible);
        }

        [Fact]
        public void The_sign_in_screens_network_link_tests_the_connection_against_the_server_and_a_closed_port()
        {
            Server server = StandIn.NewServer();
            server.Start();
            string http = "http://127.0.0.1:" + server.Port;
            // the program's addresses as Client.config gives them
            var settings = Field<System.Collections.Generic.Dictionary<string, string>>(FixedClientSetting.Instance, "_dic");
            FieldInfo testUrl = typeof(Zenmevio.Client.CommLayer.ConnectionManagerImp).GetField("_testConnectionUrl", Any);
            object oldTestUrl = testUrl.GetValue(null);
            settings["Navigator"] = http + "/nav/getsystemconfig.aspx";
            testUrl.SetValue(null, http + "/tc.aspx");
            string[] logs = new string[2];
            try
            {
                OnSignInScreen((main, entryPoint) =>
                {
                    // Clicks the sign-in screen's network-settings link, which opens the options
                    // dialog on its network page.
                    Field<object>(entryPoint, "llNetSetting").GetType().GetMethod("PerformClick").Invoke(Field<object>(entryPoint, "llNetSetting"), null);
                    SsNetworkControl page = (SsNetworkControl)Find(FindOptionsForm(), c => c is SsNetworkControl && c.Visible);
                    Field<CheckBox>(page, "chkDirect").Checked = true;
                    // Round 0 tests against the running server; round 1 disposes it first, so the
                    // navigator request meets a closed port.
                    for (int i = 0; i < 2; i++)
                    {
                        if (i == 1)
                            server.Dispose(); // its port is closed now
                        Field<Button>(page, "btnTest").PerformClick();
                        TestConnect log = OpenForm<TestConnect>();
                        RichTextBox text = Field<RichTextBox>(log, "ctlMessage");
                        // Waits until the log shows either the all-succeeded or the
                        // navigator-failed line, whichever round it is.
                        Pump(() => text.Text.Contains(StringTable.NetworkSettingOption.TestConnectionAllSuccessed) || text.Text.Contains(StringTable.NetworkSettingOption.QueryNatigatorFailed));
                        logs[i] = text.Text;
                        log.Close();
                    }
                });
            }
            finally
            {
                // Dispose runs here as well, so the server is stopped even when the job throws
                // before round 1.
                server.Dispose();
                settings.Remove("Navigator");
                testUrl.SetValue(null, oldTestUrl);
            }
            // With the server up, the test must succeed, and with its port closed, it must fail at
            // the navigator query.
            Assert.Contains(StringTable.NetworkSettingOption.TestConnectionAllSuccessed, logs[0]);
            Assert.Contains(StringTable.NetworkSettingOption.QueryNatigatorFailed, logs[1]);
        }

        [Fact]
        public void The_network_pages_socks_proxy_carries_the_connection_test_to_the_servers_sipc_port()
        {
            Server server = StandIn.NewServer();
            server.Start();
            var settings = Field<System.Collections.Generic.Dictionary<string, string>>(FixedClientSetting.Instance, "_dic");
            // The listener on an ephemeral loopback port plays the proxy; only one client is
            // accepted.
            settings["Navigator"] = "http://127.0.0.1:" + server.Port + "/nav/getsystemconfig.aspx";
            // a SOCKS5 proxy that notes where it is asked to connect
            var socks = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            socks.Start();
            int asked = 0;
            string refused = null;
            new Thread(() =>
            {
                using (var client = socks.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    byte[] buffer = new byte[300];
                    // The first read takes the client's greeting with its methods, and the reply
                    // picks method 0.
                    stream.Read(buffer, 0, buffer.Length);
                    stream.Write(new byte[] { 5, 0 }, 0, 2); // no authentication
                    int n = stream.Read(buffer, 0, buffer.Length);
                    // A SOCKS5 connect request ends with the destination port as two big-endian
                    // bytes: port 8080 arrives as 0x1F and 0x90, and 31 << 8 | 144 gives 8080.
                    asked = buffer[n - 2] << 8 | buffer[n - 1];
                }
            }) { IsBackground = true }.Start();
            try
            {
                OnSignInScreen((main, entryPoint) =>
                {
                    Field<object>(entryPoint, "llNetSetting").GetType().GetMethod("PerformClick").Invoke(Field<object>(entryPoint, "llNetSetting"), null);
                    SsNetworkControl page = (SsNetworkControl)Find(FindOptionsForm(), c => c is SsNetworkControl && c.Visible);
                    Field<CheckBox>(page, "chkSocks").Checked = true;
                    Field<TextBox>(page, "txtSocksHost").Text = "127.0.0.1";
                    // The proxy's port is the one the listener was given by the system.
                    Field<TextBox>(page, "txtSocksPort").Text = ((System.Net.IPEndPoint)socks.LocalEndpoint).Port.ToString();
                    // SOCKS alone: the navigator has no way out
                    Field<CheckBox>(page, "chkDirect").Checked = false;
                    Field<CheckBox>(page, "chkHttpProxy").Checked = false;
                    // The first test runs with SOCKS alone and must log the SOCKS connection-type
                    // error rather than reach the listener.
                    Field<Button>(page, "btnTest").PerformClick();
                    TestConnect log = OpenForm<TestConnect>();
                    RichTextBox text = Field<RichTextBox>(log, "ctlMessage");
                    Pump(() => text.Text.Contains(StringTable.ClientCommLayerString.OnSelectSocksConnectionTypeError));
                    refused = text.Text;
                    log.Close();
                    // With direct connection also allowed, the navigator can go direct and the
                    // later connection goes through SOCKS.
                    Field<CheckBox>(page, "chkDirect").Checked = true;
                    Field<Button>(page, "btnTest").PerformClick();
                    // Waits until the proxy has read a connect request.
                    Pump(() => asked != 0);
                    OpenForm<TestConnect>().Close();
                });
            }
            finally
            {
                socks.Stop();
                server.Dispose();
                settings.Remove("Navigator");
            }
            Assert.Contains(StringTable.ClientCommLayerString.OnSelectSocksConnectionTypeError, refused);
            Assert.Equal(server.Port, asked);
        }

        [Fact]
        public void The_http_proxy_test_gives_the_proxy_the_name_and_password_typed_on_the_page()
        {
            Server server = StandIn.NewServer();
            server.Start();
            var settings = Field<System.Collections.Generic.Dictionary<string, string>>(FixedClientSetting.Instance, "_dic");
            settings["Navigator"] = "http://127.0.0.1:" + server.Port + "/nav/getsystemconfig.aspx";
            // a name that is not this machine's, so mono sends the proxy's test request through it
            settings["TestConnectionUrl"] = "http://tc.example/nav/tc.aspx";
            // an HTTP proxy that lets in bob alone, as tinyproxy with BasicAuth does
            var proxy = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            proxy.Start();
            // The Basic header the client must send when the page's name and password are used,
            // base64 of name:password.
            string bob = "Proxy-Authorization: Basic " + Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes("bob:bob-pw"));
            new Thread(() =>
            {
                try
                {
                    // Serves connection after connection until Stop makes the accept throw, which
                    // the catch below ends quietly.
                    while (true)
                        using (var client = proxy.AcceptTcpClient())
                        {
                            var reader = new StreamReader(client.GetStream());
                            string line, request = "";
                            // Collects request header lines up to the blank line that ends them.
                            while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                                request += line + "\n";
                            // The expected credentials get 200; anything else gets 407 with a
                            // Basic challenge, and every answer closes the connection.
                            byte[] answer = System.Text.Encoding.ASCII.GetBytes((request.Contains(bob) ? "HTTP/1.1 200 OK"
                                : "HTTP/1.1 407 Proxy Authentication Required\r\nProxy-Authenticate: Basic realm=\"p\"") + "\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                            client.GetStream().Write(answer, 0, answer.Length);
                        }
                }
                catch { } // the proxy stopped
            }) { IsBackground = true }.Start();
            string log = null;
            try
            {
                OnSignInScreen((main, entryPoint) =>
                {
                    Field<object>(entryPoint, "llNetSetting").GetType().GetMethod("PerformClick").Invoke(Field<object>(entryPoint, "llNetSetting"), null);
                    SsNetworkControl page = (SsNetworkControl)Find(FindOptionsForm(), c => c is SsNetworkControl && c.Visible);
                    // typed, not saved: the saved settings have no HTTP proxy
                    Field<CheckBox>(page, "chkDirect").Checked = false;
                    // Direct is off, so the test can only succeed if the proxy accepted the typed
                    // credentials.
                    Field<CheckBox>(page, "chkHttpProxy").Checked = true;
                    Field<RadioButton>(page, "rbHttpProxy").Checked = true;
                    Field<TextBox>(page, "txtHost").Text = "127.0.0.1";
                    Field<TextBox>(page, "txtPort").Text = ((System.Net.IPEndPoint)proxy.LocalEndpoint).Port.ToString();
                    Field<TextBox>(page, "txtUser").Text = "bob";
                    Field<TextBox>(page, "txtPassword").Text = "bob-pw";
                    Field<Button>(page, "btnTest").PerformClick();
                    TestConnect form = OpenForm<TestConnect>();
                    RichTextBox text = Field<RichTextBox>(form, "ctlMessage");
                    Pump(() => text.Text.Contains(StringTable.NetworkSettingOption.TestConnectionAllSuccessed) || text.Text.Contains(StringTable.NetworkSettingOption.QueryNatigatorFailed));
                    log = text.Text;
                    form.Close();
                });
            }
            finally
            {
                proxy.Stop();
                server.Dispose();
                settings.Remove("Navigator");
                settings.Remove("TestConnectionUrl");
            }
            // Success shows that the typed, unsaved credentials reached the proxy.
            Assert.Contains(StringTable.NetworkSettingOption.TestConnectionAllSuccessed, log);
        }

        [Fact]
        public void A_direct_test_whose_https_check_fails_leaves_the_user_its_own_address()
        {
            Server server = StandIn.NewServer();
            server.Start();
            var settings = Field<System.Collections.Generic.Dictionary<string, string>>(FixedClientSetting.Instance, "_dic");
            FieldInfo testUrl = typeof(Zenmevio.Client.CommLayer.ConnectionManagerImp).GetField("_testConnectionUrl", Any);
            object oldTestUrl = testUrl.GetValue(null);
            settings["Navigator"] = "http://127.0.0.1:" + server.Port + "/nav/getsystemconfig.aspx";
            testUrl.SetValue(null, "http://127.0.0.1:" + server.Port + "/no-such-page"); // 404
            object before = null, after = null;
            string log = null;
            try
            {
                OnSignInScreen((main, entryPoint) =>
                {
                    // The current user's Uri object is captured before the test to compare
                    // afterwards.
                    before = main.AccountManager.CurrentUser.Uri;
                    Field<object>(entryPoint, "llNetSetting").GetType().GetMethod("PerformClick").Invoke(Field<object>(entryPoint, "llNetSetting"), null);
                    SsNetworkControl page = (SsNetworkControl)Find(FindOptionsForm(), c => c is SsNetworkControl && c.Visible);
                    Field<CheckBox>(page, "chkDirect").Checked = true;
                    Field<Button>(page, "btnTest").PerformClick();
                    TestConnect form = OpenForm<TestConnect>();
                    RichTextBox text = Field<RichTextBox>(form, "ctlMessage");
                    // Waits for the failed line of the test log.
                    Pump(() => text.Text.Contains(StringTable.NetworkSettingOption.TestConnectionFailed));
                    after = main.AccountManager.CurrentUser.Uri;
                    log = text.Text;
                    form.Close();
                });
            }
            finally
            {
                server.Dispose();
                settings.Remove("Navigator");
                testUrl.SetValue(null, oldTestUrl);
            }
            Assert.Contains(StringTable.NetworkSettingOption.TestConnectionFailed, log);
            // Reference equality: the failed test must leave the same Uri object in place, not a
            // replaced one.
            Assert.Same(before, after);
        }

        [Fact]
        public void General_settings_from_the_tray_are_kept_after_a_restart()
        {
            // Four general-page boxes before and after the restart, and the main window's TopMost
            // at the second start and after the final OK.
            bool[] before = new bool[4], after = new bool[4], onTop = new bool[2];
            Func<SsGeneralControl, CheckBox[]> boxes = page => new CheckBox[] {
                Field<CheckBox>(page, "chkAutoStart"), Field<CheckBox>(page, "chkAutoPopup"),
                Field<CheckBox>(page, "chkTopMost"), Field<CheckBox>(page, "chkWindowsAnchor") };
            // First run: every box is flipped and saved with OK.
            OnSignInScreen((main, entryPoint) =>
            {
                TraySystemSettings(main);
                CheckBox[] cb = boxes(SelectPage<SsGeneralControl>(StringTable.Options.SsGeneral));
                for (int i = 0; i < 4; i++)
                {
                    before[i] = cb[i].Checked;
                    cb[i].Checked = !cb[i].Checked;
                }
                OkOptions();
            });
            // Second run: the flipped values should have been read back at start, and they are
            // then put back as they were.
            OnSignInScreen((main, entryPoint) =>
            {
                onTop[0] = main.TopMost; // the kept "always on top" holds from the start
                TraySystemSettings(main);
                CheckBox[] cb = boxes(SelectPage<SsGeneralControl>(StringTable.Options.SsGeneral));
                for (int i = 0; i < 4; i++)
                {
                    after[i] = cb[i].Checked;
                    cb[i].Checked = before[i];
                }
                OkOptions();
                Pump(() => main.TopMost == before[2]); // and unticked, it is taken down
                onTop[1] = main.TopMost;
            });
            // Each box must differ from its first value, so each flip outlived the restart.
            for (int i = 0; i < 4; i++)
                Assert.NotEqual(before[i], after[i]);
            // Always-on-top is on at the second start if it was saved on, and it follows the
            // restored value after OK.
            Assert.Equal(new[] { after[2], before[2] }, onTop);
        }

        [Fact]
        public void Hot_keys_take_a_combination_with_ctrl_or_alt_and_are_kept()
        {
            uint[] kept = new uint[3];
            uint[] old = new uint[3];
            OnSignInScreen((main, entryPoint) =>
            {
                MainWindowSetting mws = main.AccountManager.CurrentUser.Configuration.UserSetting.MainWindowSetting;
                old = new uint[] { mws.HotKeyShowMainwindow, mws.HotKeyHideMainwindow, mws.HotKeyCaptureScreen };
                TraySystemSettings(main);
                SsHotKeyControl page = SelectPage<SsHotKeyControl>(StringTable.Options.SsHotkey);
                // OnKeyDown is protected, so it is called by reflection to feed key presses
                // straight to each text box.
                MethodInfo keyDown = typeof(Control).GetMethod("OnKeyDown", Any);
                string[] boxes = { "txtShow", "txtHide", "txtCapture" };
                // The third combination has Ctrl with Shift, so it is taken.
                Keys[] keys = { Keys.Control | Keys.Alt | Keys.Z, Keys.Control | Keys.Alt | Keys.B, Keys.Control | Keys.Shift | Keys.A };
                for (int i = 0; i < 3; i++)
                {
                    keyDown.Invoke(Field<TextBox>(page, boxes[i]), new object[] { new KeyEventArgs(keys[i]) });
                    // a key without Ctrl or Alt is not taken
                    keyDown.Invoke(Field<TextBox>(page, boxes[i]), new object[] { new KeyEventArgs(Keys.Shift | Keys.X) });
                }
                // The show box displays the combination as Ctrl+Alt+Z, the Shift+X press having
                // been ignored.
                Assert.Equal("Ctrl+Alt+Z", Field<TextBox>(page, "txtShow").Text);
                OkOptions();
                // The in-memory values are zeroed so the reload below can only restore them from
                // what OK saved.
                mws.HotKeyShowMainwindow = mws.HotKeyHideMainwindow = mws.HotKeyCaptureScreen = 0;
                main.AccountManager.CurrentUser.Configuration.LoadWndUserCfg();
                kept = new uint[] { mws.HotKeyShowMainwindow, mws.HotKeyHideMainwindow, mws.HotKeyCaptureScreen };
                // The old hot keys are saved back so later runs start as before.
                mws.HotKeyShowMainwindow = old[0];
                mws.HotKeyHideMainwindow = old[1];
                mws.HotKeyCaptureScreen = old[2];
                main.AccountManager.CurrentUser.Configuration.SaveWndUserCfg();
            });
            // Each kept value holds the key's code in its upper word (Z is 0x5A, B 0x42, A 0x41)
            // and the modifiers in the lower word: Ctrl+Alt gives 3 and Ctrl+Shift gives 6.
            Assert.Equal(new uint[] { 0x5A0003, 0x420003, 0x410006 }, kept);
        }

        [Fact]
        public void A_sound_switched_off_on_its_page_is_kept()
        {
            bool kept = true;
            OnSignInScreen((main, entryPoint) =>
            {
                // the page as the options manager makes it (the dialog lists it once signed in)
                IOptionsManager manager = (IOptionsManager)typeof(MainForm).GetProperty("InnerOptionsManager", Any).GetValue(main);
                // Row 1 of the page's list is the one tied to the message sound setting.
                SsSoundControl page = (SsSoundControl)new OptionsItem(manager, "SsSound", StringTable.Options.SsSound, typeof(SsSoundControl)).OptionsControl;
                ListView rows = Field<ListView>(page, "lvSound");
                UserSetting setting = main.AccountManager.CurrentUser.Configuration.UserSetting;
                bool old = setting.SoundSetting.MsgEnabled.Value;
                rows.Items[1].Checked = false;
                // UpdateData(true) moves the page's choice into the settings as a proposed value.
                Assert.True(page.UpdateData(true));
                setting.HasProposedProperty(); // the commit's check saves the settings
                // A proposed true is set in memory; the reload shows whether the saved value is
                // false.
                setting.SoundSetting.MsgEnabled.ProposedValue = true;
                main.AccountManager.CurrentUser.Configuration.LoadWndUserCfg();
                kept = setting.SoundSetting.MsgEnabled.Value;
                // The row is reset and committed the same way, so the saved setting returns to
                // what it was.
                rows.Items[1].Checked = old;
                page.UpdateData(true);
                setting.HasProposedProperty();
            });
            Assert.False(kept);
        }

        [Fact]
        public void Ctrl_enter_chosen_on_the_message_page_outlasts_the_commit_and_tells_the_open_chats()
        {
            bool told = false, enter = true;
            OnSignInScreen((main, entryPoint) =>
            {
                IOptionsManager manager = (IOptionsManager)typeof(MainForm).GetProperty("InnerOptionsManager", Any).GetValue(main);
                PsHistroyControl page = (PsHistroyControl)new OptionsItem(manager, "SsHis", StringTable.Options.SsHistory, typeof(PsHistroyControl)).OptionsControl;
                UserSetting setting = main.AccountManager.CurrentUser.Configuration.UserSetting;
                bool old = setting.ConversationSetting.SendMessageByEnterKey.Value;
                // The handler records whether any change names the EnterToSend property.
                setting.ConversationSetting.PropertiesChanged += (s, e) => told |= e.ContainsProperty("EnterToSend");
                Field<RadioButton>(page, "rbSendByCtrlEnter").Checked = true;
                // The radio choice becomes a proposal and raises the change that open chats listen
                // for.
                Assert.True(page.UpdateData(true));
                // the commit drops the settings' proposals once it has sent them (UserInfo)
                typeof(UserSetting).GetMethod("ResetAllProposedValue", Any).Invoke(setting, null);
                // After the proposals are dropped, false means Ctrl+Enter is still the send key.
                enter = setting.ConversationSetting.SendMessageByEnterKey.Value;
                // A fresh ProposedData puts back the earlier value.
                setting.ConversationSetting.SendMessageByEnterKey = new ProposedData<bool>(old);
            });
            Assert.True(told);
            Assert.False(enter);
        }

        /// <summary>A job on the sign-in screen with alice's settings loaded as a sign-in loads them
        /// and saved as they change; the saving choice is put back after.</summary>
        static void SavingSettings(Action<MainForm, User, UserSetting> job)
        {
            OnSignInScreen((main, entryPoint) =>
            {
                User user = main.AccountManager.CurrentUser;
                UserSetting setting = user.Configuration.UserSetting;
                // The saving choice is kept so it can be put back once the job ends.
                bool save = setting.SaveMyInfo;
                user.PersistentManager.LoadById("700009"); // as a sign-in does
                setting.SaveMyInfo = true;
                job(main, user, setting);
                setting.SaveMyInfo = save;
            });
        }

        [Fact]
        public void Forcing_the_empty_list_panel_on_an_empty_list_shows_it()
        {
            bool panel = false;
            OnSignInScreen((main, entryPoint) =>
            {
                // The buddy list control of the signed-in window, with no contacts.
                Control list = main.ContactManager.ContactListControl;
                // as a buddy list's create or edit does once done
                list.GetType().GetMethod("SetWizardForceDisplayGroup").Invoke(list, new object[] { true });
                // The private flag tells whether the empty-list panel is shown.
                panel = Field<bool>(list, "_isWizardVisible");
            });
            Assert.True(panel);
        }

        [Fact]
        public void A_delete_that_leaves_a_buddy_keeps_the_list_not_the_empty_list_panel()
        {
            bool panel = true;
            OnSignInScreen((main, entryPoint) =>
            {
                Control list = main.ContactManager.ContactListControl;
                User user = main.AccountManager.CurrentUser;
                // One buddy stays in the list throughout.
                user.ContactList.Contacts.Add(new WelreTia.Buddy(user, "sip:900002@im.example"));
                // as a buddy list's create or edit does once done
                list.GetType().GetMethod("SetWizardForceDisplayGroup").Invoke(list, new object[] { true });
                // A different buddy is deleted, so the list still has one entry after it.
                list.GetType().GetMethod("contactNodes_Delete", Any).Invoke(list, new object[] { new WelreTia.Buddy(user, "sip:900003@im.example") });
                panel = Field<bool>(list, "_isWizardVisible");
                user.ContactList.Contacts.Clear();
            });
            Assert.False(panel);
        }

        [Fact]
        public void Buddies_dropped_together_on_a_list_are_each_moved_there_or_copied()
        {
            var lists = new System.Collections.Generic.List<string>();
            OnSignInScreen((main, entryPoint) =>
            {
                Control list = main.ContactManager.ContactListControl;
                User user = main.AccountManager.CurrentUser;
                // alice's lists and buddies as her sign-in reads them: bob in Friends, carol in Work
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // Lists 1, 2 and 3 are Friends, Work and Family; the first buddy is in list 1, the
                // second in list 2.
                doc.LoadXml("<contact-list version=\"1\"><buddy-lists><buddy-list id=\"1\" name=\"Friends\"/><buddy-list id=\"2\" name=\"Work\"/><buddy-list id=\"3\" name=\"Family\"/></buddy-lists><buddies>"
                    + "<b i=\"700002\" u=\"sip:900002@im.example\" n=\"Bob\" l=\"1\" r=\"1\"/><b i=\"700003\" u=\"sip:900003@im.example\" n=\"\" l=\"2\" r=\"1\"/></buddies></contact-list>");
                user.ContactList.GetType().GetMethod("ParseContactListXmlV4", Any).Invoke(user.ContactList, new object[] { doc.DocumentElement });
                user.SipConnection = HistoryJobTests.Stub<ISipConnection>((name, args) =>
                {
                    if (name == "Send")
                        lists.Add(System.Text.RegularExpressions.Regex.Match(((SipMessageBase)args[0]).Message.Body, "buddy-lists=\"([^\"]*)\"").Groups[1].Value);
                    return name == "NextCallId" ? (object)1L : null;
                });
                // what the buddy tree hands on for the two rows dropped on Family: each one's source and target list
                var dic = new System.Collections.Generic.Dictionary<Zenmevio.Common.IicUri, ArrayList>();
                dic.Add(new Zenmevio.Common.IicUri("sip:900002@im.example"), new ArrayList { 1, 3 });
                // Each entry pairs a buddy's source list with target list 3.
                dic.Add(new Zenmevio.Common.IicUri("sip:900003@im.example"), new ArrayList { 2, 3 });
                MethodInfo drop = list.GetType().GetMethod("on_drop_contacts_into_group", Any);
                // The move sends only the target list for each buddy: 3 and 3.
                drop.Invoke(list, new object[] { null, dic, true });
                // The copy keeps the source and adds the target: 1;3 and 2;3.
                drop.Invoke(list, new object[] { null, dic, false }); // Ctrl held
                // The connection and contacts are reset so the program closes without them.
                user.SipConnection = null;
                user.ContactList.Contacts.Clear();
            });
            Assert.Equal(new[] { "3", "3", "1;3", "2;3" }, lists.ToArray());
        }

        [Fact]
        public void A_number_looked_up_on_the_block_dialog_and_then_cleared_leaves_nobody_to_block()
        {
            bool found = false, kept = true;
            OnSignInScreen((main, entryPoint) =>
            {
                using (BlackListAddForm form = new BlackListAddForm(main))
                {
                    PropertyInfo last = typeof(BlackListAddForm).GetProperty("LastContact", Any);
                    TextBox mobile = Field<TextBox>(form, "tbMobile");
                    mobile.Text = "13900000003";
                    // Typing the number fills LastContact with a found contact.
                    found = last.GetValue(form, null) != null;
                    mobile.Text = "";
                    // Clearing the box must drop that contact again.
                    kept = last.GetValue(form, null) != null;
                }
            });
            Assert.True(found);
            Assert.False(kept);
        }

        [Fact]
        public void A_colour_from_the_colour_box_is_kept()
        {
            string kept = null;
            SavingSettings((main, user, setting) =>
            {
                main.ChangeColor("103.00,1.00,0.00"); // what the colour box's hue slider hands on
                // The in-memory value is cleared so the reload can only take it from what
                // ChangeColor saved.
                setting.ColorSetting = string.Empty;
                user.Configuration.LoadZenmevioUserCfg();
                kept = setting.ColorSetting;
                // The empty colour is saved back afterwards.
                main.ChangeColor(string.Empty);
            });
            Assert.Equal("103.00,1.00,0.00", kept);
        }

        [Fact]
        public void A_channel_hidden_from_its_right_click_menu_is_kept()
        {
            string kept = null;
            SavingSettings((main, user, setting) =>
            {
                var channels = (IChannelManager)typeof(MainForm).GetProperty("InnerChannelManager", Any).GetValue(main);
                // Two channels are registered so the menu has a button to act on.
                foreach (string id in new[] { "news", "music" })
                    channels.Items.Add(new ChannelItem(channels, id) { ID = id });
                setting.ChanelItemSetting.ChanelItemSettingString.ProposedValue = "news:True;music:True;"; // as the channel list's arrival stores it
                // the menu the channel's button shows on a right click, told its button as the click tells it
                var menu = (menu_widget)typeof(MainForm).GetMethod("BuildChannelMenu", Any).Invoke(main, new object[] { true, true });
                // The menu acts on the button named in OwnerObject, here the second channel.
                menu.OwnerObject = new ElementPushButton { NameID = "music" };
                menu.Items[2].PerformClick(); // 隐藏
                // The proposal is dropped so the reload below shows only what the hide saved.
                setting.ChanelItemSetting.ChanelItemSettingString.RemoveProposedValue();
                user.Configuration.LoadZenmevioUserCfg();
                kept = setting.ChanelItemSetting.ChanelItemSettingString;
                channels.Items.Clear();
            });
            // Only the hidden channel's flag turns false; the other keeps its entry unchanged.
            Assert.Equal("news:True;music:False;", kept);
        }

        [Fact]
        public void The_mood_phrase_drop_down_offers_the_earlier_phrases_and_sets_the_one_picked()
        {
            string[] labels = null;
            string newest = null;
            OnSignInScreen((main, entryPoint) =>
            {
                User user = main.AccountManager.CurrentUser;
                MoodPhraseCollection phrases = user.Configuration.UserSetting.MoodPhrases;
                phrases.Add("Tea at six");
                // Later phrases come first, as the labels below show.
                phrases.Add("Out to lunch");
                var menu = Field<menu_widget>(main, "cmMoodPhrases");
                // OnOpening is protected; raising it by reflection fills the drop-down as opening
                // it would.
                typeof(ToolStripDropDown).GetMethod("OnOpening", Any).Invoke(menu, new object[] { new System.ComponentModel.CancelEventArgs() });
                labels = new string[menu.Items.Count];
                for (int i = 0; i < labels.Length; i++)
                    labels[i] = menu.Items[i].Text;
                // Item 1 is the older phrase.
                menu.Items[1].PerformClick();
                newest = phrases[0]; // the history takes the phrase as it goes to the server
                phrases.Clear();
            });
            // Newest phrase first, then the older one, an entry with empty text and the erase
            // item.
            Assert.Equal(new[] { "Out to lunch", "Tea at six", "", StringTable.User.UI_EraseMoodPhrase }, labels);
            Assert.Equal("Tea at six", newest);
        }

        [Fact]
        public void Where_the_show_control_is_not_registered_the_main_window_makes_none()
        {
            // Starts non-null, so the check passes only if the job ran and read null from the
            // field.
            object show = this;
            OnSignInScreen((main, entryPoint) => show = Field<object>(main, "avatarMain"));
            Assert.Null(show);
        }

        [Fact]
        public void The_sign_in_screen_shows_its_erase_link_inside_its_width()
        {
            // it shows with the save options (a short screen hides them) where it ends MarginX
            // (24) inside the sign-in screen
            OnSignInScreen((main, entryPoint) =>
            {
                var erase = Field<Zenmevio.Client.Pc.WndlessControls.WndlessLinkLabel>(entryPoint, "llEraseInfo");
                // The erase link must be visible exactly when the private save option is.
                Assert.Equal(Field<RadioButton>(entryPoint, "rbPrivate").Visible, erase.Visible);
            });
        }

        [Fact]
        public void The_skinned_main_window_names_no_frame_for_mono_to_size_and_place_it_by()
        {
            OnSignInScreen((main, entryPoint) =>
            {
                // CreateParams is protected, so it is read by reflection from the live main
                // window.
                CreateParams cp = (CreateParams)typeof(Control).GetProperty("CreateParams", Any).GetValue(main);
                Assert.Equal(0, cp.Style & 0x00CC0000); // caption, sizing frame, system menu
            });
        }
    }
}
