using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using WelreTia;
using Xunit;
using Zenmevio.Base.Sipc;
using Zenmevio.Client;
using Zenmevio.Common;
using Zenmevio.Client.Base;
using Zenmevio.Client.CommLayer;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.WndlessControls;

namespace Zenmevio.Tests
{
    /// <summary>
    /// Conversations: what the chat window and its dialog do with a message, a
    /// conversation notify and the chat window's own controls.
    /// </summary>
    public class ChatJobTests
    {
        /// <summary>The user's main connection: keeps what is sent, hands in what the server sends.</summary>
        private class Connection : ISipConnection
        {
            /// <summary>
            /// Every message passed to Send, oldest first; Send and Last lock on it, and the tests
            /// take their answers from its end.
            /// </summary>
            public readonly List<SipMessageBase> Sent = new List<SipMessageBase>();
            /// <summary>
            /// Counter behind NextCallId: the first id handed out is 1, then 2, 3 and so on, per
            /// Connection.
            /// </summary>
            private long _callId;
            public object Context { get { return null; } }
            public long CurrentAdapterSpeed { get { return 0; } }
            public System.Net.IPEndPoint LocalEndPoint { get; set; }
            public System.Net.IPEndPoint RemoteEndPoint { get { return null; } }
            /// <summary>
            /// Always Connected, so the client treats the connection as up although Connect and
            /// ReConnect do nothing.
            /// </summary>
            public ConnectionState State { get { return ConnectionState.Connected; } }
            public void ReConnect() { }
            public void Connect(string host, int port) { }
            public void Close() { }
            public void Dispose() { }
            public void Send(SipMessageBase msg) { lock (Sent) Sent.Add(msg); }
            /// <summary>
            /// Pre-increment, so the id is the new counter value; for a fresh connection 1.
            /// </summary>
            public long NextCallId() { return ++_callId; }
            /// <summary>
            /// Receive raises this with no null check, so something must have subscribed before a
            /// test calls Receive.
            /// </summary>
            public event EventHandler<SipRequestReceivedEventArgs> RequestReceived;
            /// <summary>
            /// The add and remove accessors drop every handler, so no validation, send failure,
            /// connect failure or state change is ever raised.
            /// </summary>
            public event EventHandler<SipValidateEventArgs> Validate { add { } remove { } }
            public event EventHandler<SendFailedEventArgs> SendFailed { add { } remove { } }
            public event EventHandler<FailedEventArgs> ConnectFailed { add { } remove { } }
            public event EventHandler<StateChangedEventArgs> StateChanged { add { } remove { } }
            public Zenmevio.Client.SipConnectionType ConnectionType { get { return Zenmevio.Client.SipConnectionType.Tcp; } }
            public bool IsForConversationConnection { get; set; }
            /// <summary>
            /// Wraps the request as the client receives it; delegate invocation is synchronous, so
            /// the handlers run on the calling thread before Receive returns.
            /// </summary>
            public void Receive(SipcRequest r) { RequestReceived(this, new SipRequestReceivedEventArgs(new SipRequest(r))); }
            public SipRequest Last(string method)
            {
                // The latest request with that Method; responses are skipped by the type test, and
                // with no match FindLast gives null. Example: after an M and then an S, Last("M")
                // gives the M.
                lock (Sent) return (SipRequest)Sent.FindLast(m => m is SipRequest && ((SipRequest)m).Message.Method == method);
            }
        }

        /// <summary>
        /// A User with no persistent store and no real sign-in, made to look signed in by sid, uri
        /// and connection alone.
        /// </summary>
        private static User SignedIn(Connection conn)
        {
            User user = new User(null);
            user.Sid = 900001;
            // The uri the tests' SIPC requests are addressed to, as 900001.
            user.Uri = new IicUri("sip:900001@im.example");
            user.SipConnection = conn;
            return user;
        }

        [Fact]
        public void A_message_outside_a_conversation_server_goes_as_plain_text_without_the_font_tags()
        {
            Connection conn = new Connection();
            User alice = SignedIn(conn);
            Contact bob = alice.ContactList.FindOrCreateContact("sip:900002@im.example", new AsyncBizOperation());
            Conversation conv = alice.ConversationManager.OpenConversation("sip:900002@im.example", bob);

            // The text as the input box hands it, wrapped in a Font tag; the assertions below
            // expect only the inner text on the wire.
            conv.CurrentDialog.AsyncSendIm("<Font Face='DejaVu Sans' Color='-16777216' Size='8.25'>hello bob</Font>");

            // The M the dialog sent; with no conversation server it goes on the main connection,
            // so the fake Connection holds it.
            SipRequest m = conn.Last("M");
            Assert.Equal("sip:900002@im.example", m.Message.To.Value);
            Assert.Equal("text/plain", m.Message.ContentType.Value);
            Assert.Equal("hello bob", m.Message.Body);
        }

        [Fact]
        public void While_away_a_message_is_answered_with_the_reply_chosen_on_the_page_and_forwarded_to_the_phone()
        {
            Connection conn = new Connection();
            User alice = SignedIn(conn);
            // Status before the presence is set to Away below.
            alice.Status = Zenmevio.Client.UserAccountStatus.InternetConnected;
            // The lambda answers the get_CurrentUser call with alice and anything else with null.
            var accounts = HistoryJobTests.Stub<Zenmevio.Client.Pc.IUserAccountManager>((name, args) => name == "get_CurrentUser" ? alice : null);
            var page = new Zenmevio.Client.Pc.Options.SsStatusReplayControl(HistoryJobTests.Stub<Zenmevio.Client.Pc.IFrameworkWindow>((name, args) => name == "get_AccountManager" ? accounts : null));
            // Reads a private instance field of the options page by name, so the test can set the
            // page's own controls.
            Func<string, object> field = name => page.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(page);
            // UpdateData(false) comes first, before the controls are changed.
            page.UpdateData(false);
            ((CheckBox)field("chkAutoReply")).Checked = true;
            ((RadioButton[])field("rbReplies"))[1].Checked = true;
            ((TextBox[])field("txtReplies"))[1].Text = "back at 9";
            ((CheckBox)field("chkMessageToSms")).Checked = true;
            // && stops at the first false, so a rejected input fails the test without
            // UpdateData(true) running.
            Assert.True(page.CheckUserInput() && page.UpdateData(true));
            typeof(Presence).GetProperty("RealValue").SetValue(alice.Presence, (int)MainPresence.Away, null); // as the server's answer sets it

            // An M from bob to alice as the server hands it on: call id 41, CSeq 1, plain text.
            SipcRequest m = new SipcRequest("M", "900001");
            m.AddHeader(new SipcFromHeader("sip:900002@im.example"));
            m.AddHeader(new SipcCallIdHeader(41));
            m.AddHeader(new SipcCSeqHeader(1, "M"));
            m.AddHeader(new SipcContentTypeHeader("text/plain"));
            m.Body = "are you there?";
            conn.Receive(m);

            // The auto-reply is the last M sent, and its text is the one typed for the second
            // reply choice, index 1 of the radio buttons.
            Assert.Equal("back at 9", conn.Last("M").Message.Body);
            // The forward to the phone goes as an S whose event is CCToSms, with bob's text inside
            // its body.
            Assert.Equal("CCToSms", conn.Last("S").Message.Event.Value);
            Assert.Contains("are you there?", conn.Last("S").Message.Body);
        }

        [Fact]
        public void A_background_and_a_share_folder_named_with_an_ampersand_are_kept_for_the_next_sign_in()
        {
            // One store shared by both User objects, so the second reads what the first saved.
            MemoryPersistentManager store = new MemoryPersistentManager();
            User alice = new User(store);
            ConversationSetting setting = alice.Configuration.UserSetting.ConversationSetting;
            // The path holds &, < and >, and the asserts compare the whole string after reloading.
            setting.ConversationBackgroundImage = "/home/alice/R&B <1>.png";
            setting.DefaultShareContentSavePath = "/home/alice/Tom & Jerry";
            alice.Configuration.SaveUserCfg();

            // A second User on the same store, loading the saved configuration afresh.
            User again = new User(store);
            again.Configuration.LoadZenmevioUserCfg();
            Assert.Equal("/home/alice/R&B <1>.png", again.Configuration.UserSetting.ConversationSetting.ConversationBackgroundImage);
            Assert.Equal("/home/alice/Tom & Jerry", again.Configuration.UserSetting.ConversationSetting.DefaultShareContentSavePath);
        }

        [Fact]
        public void A_voice_chat_invitation_from_one_who_may_call_is_answered_200()
        {
            Connection conn = new Connection();
            User alice = SignedIn(conn);
            // Grants ivr in the global permission table.
            alice.GlobalPermission.Parse("ivr=1", alice.PermissionManager);
            // Constructed and not kept; the test depends on what this constructor does to alice.
            new IVRManager(alice);
            // the invitation's permission point was found in no table, so this threw
            Assert.Equal(200, VoiceChatInvitationFromBob(conn, 77));
        }

        [Fact]
        public void The_answer_to_a_voice_chat_invitation_gives_the_local_address_and_port_apart()
        {
            Connection conn = new Connection();
            // The local end point whose address and port the answer's body must carry.
            conn.LocalEndPoint = new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 8080);
            User alice = SignedIn(conn);
            alice.GlobalPermission.Parse("ivr=1", alice.PermissionManager);
            new IVRManager(alice);
            Assert.Equal(200, VoiceChatInvitationFromBob(conn, 78));
            // The body of the 200 just sent back to the invitation.
            string body = ((SipResponse)conn.Sent.FindLast(m => m is SipResponse)).Message.Body;
            Assert.Contains("c=IN IP4 127.0.0.1" + Environment.NewLine, body);
            Assert.Contains("m=ivr 8080 sip ", body);
        }

        /// <summary>Bob's voice chat invitation as the server hands it on; the status the client answers.</summary>
        static int VoiceChatInvitationFromBob(Connection conn, int callId)
        {
            SipcRequest inv = new SipcRequest("I", "900001");
            inv.AddHeader(new SipcFromHeader("sip:900002@im.example"));
            inv.AddHeader(new SipcCallIdHeader(callId));
            inv.AddHeader(new SipcCSeqHeader(1, "I"));
            inv.Body = "v=0\r\ns=VoiceChat\r\n";
            conn.Receive(inv);
            // The status of the latest response sent; if the client sent none, FindLast gives null
            // and this line throws.
            return ((SipResponse)conn.Sent.FindLast(m => m is SipResponse)).Message.StatusCode;
        }

        [Fact]
        public void A_buddy_with_no_voice_chat_setting_of_his_own_follows_a_changed_global_one()
        {
            Connection conn = new Connection();
            User alice = SignedIn(conn);
            alice.GlobalPermission.Parse("ivr=1", alice.PermissionManager);
            new IVRManager(alice);
            // A buddy added with a permission table of his own.
            alice.ContactList.Contacts.Add(new Buddy(alice, "sip:900002@im.example"));
            // An empty update leaves the buddy with no value of his own for ivr.
            alice.ContactList.Contacts["sip:900002@im.example"].Permissions.UpdateValues("", alice.PermissionManager);
            alice.GlobalPermission.UpdateValues("ivr=0", alice.PermissionManager);   // as the profile reply does
            // Recomputes each contact's permissions from the changed global table, so bob should
            // now follow ivr=0 and not be answered 200.
            alice.PermissionManager.UpdateAllContactPermissions();
            // the buddy's table kept the old global ivr=1 as his own: answered 200
            Assert.NotEqual(200, VoiceChatInvitationFromBob(conn, 78));
        }

        [Fact]
        public void The_voice_chat_picker_takes_the_navigators_max_ivr_participants_less_the_user()
        {
            ZenmevioServer.Server server = StandIn.NewServer();
            server.Store.MaxIvrParticipants = 3;
            server.Start();
            try
            {
                User alice = new User(new MemoryPersistentManager());
                System.Xml.XmlDocument nav = new System.Xml.XmlDocument();
                // WebClient.UploadString sends a POST; the posted config names a PC client, and
                // the reply's config node is what LoadSysSetting reads.
                nav.LoadXml(new System.Net.WebClient().UploadString("http://127.0.0.1:" + server.Port + "/nav/getsystemconfig.aspx", "<config><client type=\"PC\" version=\"0.0.0000\"/></config>"));
                alice.Configuration.LoadSysSetting(nav.SelectSingleNode("config"));
                var accounts = HistoryJobTests.Stub<Zenmevio.Client.Pc.IUserAccountManager>((name, args) => name == "get_CurrentUser" ? alice : null);
                // The PC IVRManager reaches alice through two stubs, the framework window's
                // get_AccountManager and that manager's get_CurrentUser.
                var ivr = new Zenmevio.Client.Pc.IVRManager(HistoryJobTests.Stub<Zenmevio.Client.Pc.IFrameworkWindow>((name, args) => name == "get_AccountManager" ? accounts : null));
                // the most buddies StartIVR's picker lets the user choose
                Assert.Equal(2, typeof(Zenmevio.Client.Pc.IVRManager).GetProperty("SysMaxParticipations", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(ivr, null));
            }
            finally
            {
                // In finally, so the server's port is released even when an assertion fails.
                server.Dispose();
            }
        }

        [Fact]
        public void The_conversation_notify_of_who_entered_makes_the_chat_multi_person()
        {
            Connection conn = new Connection();
            User alice = SignedIn(conn);
            Contact bob = alice.ContactList.FindOrCreateContact("sip:900002@im.example", new AsyncBizOperation());
            Conversation conv = alice.ConversationManager.OpenConversation("sip:900002@im.example", bob);
            Dialog dlg = conv.CurrentDialog;

            SipcRequest bn = new SipcRequest("BN", "900001");
            // The dialog's own call id, which ties the notify to this dialog.
            bn.AddHeader(new SipcCallIdHeader(dlg.CallId));
            bn.AddHeader(new SipcCSeqHeader(1, "BN"));
            bn.AddHeader(new SipcEventHeader("conversation"));
            // Two members entered: bob and a third user.
            bn.Body = "<events><event type=\"UserEntered\"><member uri=\"sip:900002@im.example\"/><member uri=\"sip:900003@im.example\"/></event></events>";
            conn.Receive(bn);

            // Two participants make the chat multi-person, and the dialog counts as Invited.
            Assert.Equal(2, dlg.Participants.Count);
            Assert.True(dlg.IsMultiConversation);
            Assert.Equal(DialogStatus.Invited, dlg.Status);
        }

        [Fact]
        public void The_history_scroll_bar_draws_its_arrows()
        {
            // No assertion: the test passes if drawing to a bitmap throws nothing.
            using (vscroll_widget2 bar = new vscroll_widget2())
            using (Bitmap bmp = new Bitmap(20, 200))
            {
                bar.Size = new Size(20, 200);
                bar.DrawToBitmap(bmp, new Rectangle(0, 0, 20, 200));
            }
        }

        [Fact]
        public void A_windowless_control_repaints_only_when_its_border_changes()
        {
            using (Control host = new Control())
            {
                // Invalidate raises Invalidated only once a control has a handle, so the host
                // needs one before the count means anything.
                host.CreateControl();
                WndlessControl c = new WndlessControl();
                new WndlessControlCollection(host).Add(c);
                int invalidated = 0;
                host.Invalidated += delegate { invalidated++; };
                // A border style that counts as no change must not invalidate the host; the count
                // stays 0.
                c.BorderStyle = BorderStyle.None;
                Assert.Equal(0, invalidated);
                // A real change invalidates the host exactly once.
                c.BorderStyle = BorderStyle.FixedSingle;
                Assert.Equal(1, invalidated);
            }
        }

        [Fact]
        public void After_the_stranger_notice_and_its_link_the_history_still_takes_a_message()
        {
            using (ChatRichTextBox box = new ChatRichTextBox())
            {
                // A RichTextBox needs its handle for selection and inserted objects.
                box.CreateControl();
                // true for the history box here and in the read-only test; the input box below is
                // made with false.
                ChatEditCtrlManager history = new ChatEditCtrlManager(box, true);
                box.AppendText("do not trust money requests. ");
                // Inserted at the current end of text, with a new key and the command string the
                // link carries.
                history.InsertLink(box.TextLength, OleKeyManager.NewKey(), "block this person", "BLOCKSTRANGERS", null, Keys.None, new Font("SimSun", 9f));
                history.AppendCRLF();
                // what InsertString reads first where the message goes
                box.SelectionStart = box.TextLength;
                // RichTextBox.SelectionFont is null when the selection spans more than one font,
                // so this checks the caret at the end has one font.
                Assert.NotNull(box.SelectionFont);
            }
        }

        [Fact]
        public void Ctrl_x_or_a_drop_in_the_read_only_history_leaves_the_selected_text_in_place()
        {
            using (ChatRichTextBox box = new ChatRichTextBox())
            {
                box.CreateControl();
                ChatEditCtrlManager history = new ChatEditCtrlManager(box, true);
                // Read-only, as the history box is in a chat window.
                history.ReadOnly = true;   // as the chat window sets its history box
                box.AppendText("alice: see you at noon");
                // Finds Control's protected handlers by name; Invoke dispatches virtually, so the
                // box's own overrides run as with real input.
                Func<string, System.Reflection.MethodInfo> on = name => typeof(Control).GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                // "alice: " is 7 characters, so this selects "see".
                box.Select(7, 3);
                // Ctrl+X with "see" selected must cut nothing from a read-only box.
                on("OnKeyDown").Invoke(box, new object[] { new KeyEventArgs(Keys.Control | Keys.X) });
                Assert.Equal("alice: see you at noon", box.Text);
                // text dragged in from the input box and dropped while "see" is selected
                DragEventArgs drop = new DragEventArgs(new DataObject("hello"), 0, 0, 0, DragDropEffects.All, DragDropEffects.Move);
                // DragEnter before DragDrop, in the order a real drop raises them.
                on("OnDragEnter").Invoke(box, new object[] { drop });
                on("OnDragDrop").Invoke(box, new object[] { drop });
                Assert.Equal("alice: see you at noon", box.Text);
            }
        }

        [Fact]
        public void A_portrait_set_through_the_portrait_service_comes_back_with_its_crc()
        {
            ZenmevioServer.Server server = StandIn.NewServer();
            server.Start();
            try
            {
                User alice = new User(new MemoryPersistentManager());
                alice.Uri = new IicUri("sip:900001@im.example");
                // A global registration; the finally block clears it so later tests do not inherit
                // it.
                ConnectionFactory.RegisterConnectionManager(new Zenmevio.Client.CommLayer.ConnectionManagerImp(alice));
                string http = "http://127.0.0.1:" + server.Port;
                System.Xml.XmlDocument nav = new System.Xml.XmlDocument();
                nav.LoadXml(new System.Net.WebClient().UploadString(http + "/nav/getsystemconfig.aspx", "<config><client type=\"PC\" version=\"0.0.0000\"/></config>"));
                alice.Configuration.LoadSysSetting(nav.SelectSingleNode("config"));
                System.Net.HttpWebRequest signIn = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(http + "/ssi/signin?mobileno=13900000001&v4digest=alice-pw");
                // HttpWebResponse fills Cookies only when the request has a CookieContainer, so
                // the ssic cookie below needs this.
                signIn.CookieContainer = new System.Net.CookieContainer();
                // The ssic cookie becomes the credential the portrait service is called with.
                using (System.Net.HttpWebResponse rsp = (System.Net.HttpWebResponse)signIn.GetResponse()) alice.SsiCredential = rsp.Cookies["ssic"].Value;
                var shown = new System.Threading.ManualResetEvent(false);
                // Set when the shown portrait changes, which comes after the upload's crc.
                alice.PersonalInfo.PropertiesChanged += (s, e) => { if (e.ContainsProperty("Portrait")) shown.Set(); };
                var told = new System.Threading.ManualResetEvent(false);
                AsyncBizOperation uploaded = new AsyncBizOperation();
                // Set when the upload reports success.
                uploaded.Successed += (s, e) => told.Set();

                using (Bitmap picture = new Bitmap(120, 120))
                {
                    alice.PortraitDownloader.AsyncUploadPortrait(picture, uploaded);
                    // the upload's crc, then the picture the service gives back for the uri
                    Assert.True(shown.WaitOne(10000));
                    Assert.True(told.WaitOne(5000));
                }
                // The crc the client keeps must be the one the server stored for 900001.
                Assert.Equal(server.Store.BySid("900001").Personal["portrait-crc"], alice.PersonalInfo.PortraitCrc);
                // each caller gets a picture of its own to dispose, as the buddy tree does
                alice.PersonalInfo.Portrait.Dispose();
                // Width on a disposed Image throws ArgumentException, so this passes only if this
                // second get gives a different object.
                Assert.Equal(120, alice.PersonalInfo.Portrait.Width);
                // the downloaded picture saves to a file as 保存对方头像 saves it (Image.Save)
                string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "portrait-" + server.Port + ".jpg");
                alice.PersonalInfo.Portrait.Save(file);
                // Image.FromFile keeps the file locked until the image is disposed, so the using
                // ends before the delete.
                using (Image saved = Image.FromFile(file)) Assert.Equal(120, saved.Width);
                System.IO.File.Delete(file);
            }
            finally
            {
                ConnectionFactory.RegisterConnectionManager(null);
                server.Dispose();
            }
        }

        [Fact]
        public void The_fonts_given_to_and_kept_from_the_input_outlive_it_and_an_empty_clipboard_pastes_nothing()
        {
            using (ChatRichTextBox box = new ChatRichTextBox())
            {
                box.CreateControl();
                // false: an input box, not a history.
                ChatEditCtrlManager input = new ChatEditCtrlManager(box, false);
                Font given = new Font("DejaVu Serif", 10.5f);   // the user's chat font, which every window is handed
                input.SelectionFont = given;
                // The getter's font, kept past the manager's life.
                Font kept = input.SelectionFont;   // as SaveWindowSetting keeps it
                bool canPaste = input.CanPaste;   // threw on an empty clipboard
                // CanPaste must agree with whether the clipboard holds text, and not fail when it
                // is empty.
                Assert.Equal(!string.IsNullOrEmpty(Clipboard.GetText()), canPaste);
                input.Dispose();
                // Both fonts are still used after the manager is disposed.
                Assert.True(kept.GetHeight() > 0 && given.GetHeight() > 0);
            }
        }

        [Fact]
        public void The_input_menu_of_an_edit_item_in_no_strip_draws()
        {
            using (menu_widget menu = new menu_widget(null))
            using (Bitmap bmp = new Bitmap(150, 60))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // The item owns the menu as its drop-down but sits in no ToolStrip itself.
                new ToolStripMenuItem("Edit").DropDown = menu;
                menu.Items.Add("Select all");
                menu.Size = new Size(150, 60);
                // No assertion: the test passes if drawing the menu throws nothing.
                menu_drawer.instance.draw(menu, new PaintEventArgs(g, new Rectangle(0, 0, 150, 60)));
            }
        }

        [Fact]
        public void Back_to_enter_after_ctrl_enter_checks_enter_again_for_the_key_handler()
        {
            const System.Reflection.BindingFlags Any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            User alice = new User(new MemoryPersistentManager());
            // The window is made without running its constructor, so no form or controls exist;
            // only the fields set below are filled.
            var window = (Zenmevio.Client.Pc.ConversationWindow)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Zenmevio.Client.Pc.ConversationWindow));
            typeof(Zenmevio.Client.Pc.BaseConversationWindow).GetField("_currentUser", Any).SetValue(window, alice);
            // Starts with send-by-Enter checked and Ctrl+Enter unchecked.
            ToolStripMenuItem enter = new ToolStripMenuItem { Checked = true }, ctrlEnter = new ToolStripMenuItem();
            typeof(Zenmevio.Client.Pc.ConversationWindow).GetField("tsSendEnter", Any).SetValue(window, enter);
            typeof(Zenmevio.Client.Pc.ConversationWindow).GetField("tsSendCtrlEnter", Any).SetValue(window, ctrlEnter);
            // as AddGlobalEvent joins the window to the setting
            alice.Configuration.UserSetting.ConversationSetting.PropertiesChanged += (EventHandler<PropertiesChangedEventArgs>)Delegate.CreateDelegate(typeof(EventHandler<PropertiesChangedEventArgs>), window, "ConversationSetting_PropertiesChanged");
            // Ctrl+Enter is clicked first, then Enter, so the end state must come back to Enter
            // alone.
            foreach (string click in new[] { "tsSendCtrlEnter_Click", "tsSendEnter_Click" })
            {
                typeof(Zenmevio.Client.Pc.ConversationWindow).GetMethod(click, Any).Invoke(window, new object[] { null, EventArgs.Empty });
            }
            Assert.True(enter.Checked && !ctrlEnter.Checked);
            Assert.True(alice.Configuration.UserSetting.ConversationSetting.SendMessageByEnterKey.Value);
        }

        [Fact]
        public void The_image_timer_of_a_chat_box_without_pictures_does_nothing()
        {
            using (ChatRichTextBox box = new ChatRichTextBox())
            {
                box.CreateControl();
                ChatEditCtrlManager manager = new ChatEditCtrlManager(box, true);
                // With no pictures in the box this must do nothing and leave no OLE objects.
                manager.UpdateImage();
                Assert.Empty(box.GetOleObjects());
            }
        }
    }

    /// <summary>
    /// A chat with a user whose chats stay on the main connection (a SOCKS sign-in keeps its
    /// dialog there, DialogHttpV3), against the stand-in server, with buddies on TCP (their own
    /// conversation-server connection, DialogTcpV3).
    /// </summary>
    public class MainConnectionChatTests : StandInTests
    {
        /// <summary>
        /// The SOCKS5 relay through which alice signs in.
        /// </summary>
        readonly Socks5Relay _socks = new Socks5Relay();
        /// <summary>Each user's received lines (not the notices of who joined or left), as "sender uri: text".</summary>
        readonly Dictionary<User, BlockingCollection<string>> _lines = new Dictionary<User, BlockingCollection<string>>();

        /// <summary>
        /// The global connection manager a test registers is cleared after the base and relay are
        /// disposed, whatever the test did.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _socks.Dispose();
            ConnectionFactory.RegisterConnectionManager(null);
        }

        User SignIn(string sid, string password, bool socks)
        {
            // A port of 0 signs in directly; the relay's port sends the sign-in through SOCKS.
            User user = StandIn.SignIn(_server, _conns, sid, password, null, new MemoryPersistentManager(), socks ? _socks.Port : 0);
            user.Sid = long.Parse(sid);
            user.Status = UserAccountStatus.Online;
            // The queue exists before any conversation can add a line to it.
            _lines[user] = new BlockingCollection<string>();
            // the chat window a conversation asks for: it shows the dialog's messages
            user.ConversationManager.FindConversationForm += (s, e) => { Show(e.Conversation); e.AutoEvent.Set(); };
            return user;
        }

        void Show(Conversation conv)
        {
            // The conversation behaves as if its window had been made.
            conv.OwnerFormCreated = true;
            StandIn.HookContacts(conv.CurrentDialog);
            // Only IM messages are queued, as "sender uri: text"; join and leave notices are not.
            conv.CurrentDialog.MessageRecieved += (s, e) => { if (e.Message is IMMessage) _lines[conv.Owner].Add(e.Message.FromUri + ": " + e.Message.Content); };
        }

        string Next(User user)
        {
            string line;
            // Waits up to 30 seconds; a timeout fails with the user's uri in the message.
            Assert.True(_lines[user].TryTake(out line, 30000), "no message reached " + user.Uri.Raw);
            return line;
        }

        /// <summary>The chat window's: a conversation with the buddy, opened (CheckConversaiton) and shown.</summary>
        Dialog Open(User user, string uri)
        {
            Conversation conv = user.ConversationManager.OpenConversation(uri, user.ContactList.FindOrCreateContact(uri, new AsyncBizOperation()));
            Show(conv);
            // The chat window's invitation, sent once the conversation is shown.
            conv.CurrentDialog.AsyncSendInvite();
            return conv.CurrentDialog;
        }

        [Fact]
        public void A_user_through_socks_chats_on_the_main_connection_whichever_side_opens_and_with_a_third_invited()
        {
            User alice = SignIn("900001", "alice-pw", true);
            User bob = SignIn("900002", "bob-pw", false);
            User carol = SignIn("900003", "carol-pw", false);
            const string A = "sip:900001@im.example", B = "sip:900002@im.example", C = "sip:900003@im.example";
            // as the sign-in registers it: the TCP users' connections to the conversation server come from it
            ConnectionFactory.RegisterConnectionManager(new ConnectionManagerImp(bob));

            // alice opens: her line waits until bob has entered, then reaches him, and his answer her
            Dialog toBob = Open(alice, B);
            // Signed in through SOCKS, alice's dialog stays on her main connection.
            Assert.IsType<DialogHttpV3>(toBob);
            toBob.AsyncSendIm("hello bob");
            Assert.Equal(A + ": hello bob", Next(bob));
            // Once bob entered and got her line, alice's dialog counts as Invited.
            Assert.Equal(DialogStatus.Invited, toBob.Status);
            bob.ConversationManager.FindConversationByUri(A).CurrentDialog.AsyncSendIm("hi alice");
            Assert.Equal(B + ": hi alice", Next(alice));

            // carol opens: alice answers the invitation on her main connection (taking carol's features from it) and is in once it is ACKed
            Dialog toAlice = Open(carol, A);
            toAlice.AsyncSendIm("hello alice");
            Assert.Equal(C + ": hello alice", Next(alice));
            Dialog fromCarol = alice.ConversationManager.FindConversationByUri(C).CurrentDialog;
            Assert.Equal(DialogStatus.Invited, fromCarol.Status);
            // Carol's features are taken from the invitation alice answered, and they include
            // nudge.
            Assert.True(fromCarol.OtherSupportNudge);
            fromCarol.AsyncSendIm("hi carol");
            Assert.Equal(A + ": hi carol", Next(carol));

            // alice asks bob in: once he entered, carol's line reaches both; when carol leaves, bob's reaches alice
            fromCarol.AsyncInviteParticipants(new List<Contact> { alice.ContactList.FindOrCreateContact(B, new AsyncBizOperation()) });
            // Polls for up to 300 × 100 ms, 30 seconds, until carol sees two participants and
            // alice's dialog is multi-person.
            for (int i = 0; i < 300 && !(toAlice.Participants.Count == 2 && fromCarol.IsMultiConversation); i++) Thread.Sleep(100);
            Assert.True(fromCarol.IsMultiConversation);
            toAlice.AsyncSendIm("all three");
            Assert.Equal(C + ": all three", Next(alice));
            Assert.Equal(C + ": all three", Next(bob));
            // carol closes her window as OnFormClosing does: a close that waits for her line's answer then ends with no window
            toAlice.CurrentConversation.OwnerFormCreated = false;
            toAlice.CurrentConversation.Close();
            // Polls up to 30 seconds for alice to learn that carol left.
            for (int i = 0; i < 300 && fromCarol.IsMultiConversation; i++) Thread.Sleep(100);
            Assert.False(fromCarol.IsMultiConversation, "alice was not told that carol left");
            // (bob's latest conversation is the one he was asked into)
            bob.ConversationManager.FindAllConversation().FindLast(c => c.CurrentDialog != null).CurrentDialog.AsyncSendIm("just us");
            Assert.Equal(B + ": just us", Next(alice));
        }
    }
}
