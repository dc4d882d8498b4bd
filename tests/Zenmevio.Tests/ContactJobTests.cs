/*
 * Runs the client's contact code against a fresh local server that the constructor starts and
 * Dispose stops. Most tests sign in over a raw connection, send service requests as XML and check
 * the reply bodies. Some then rebuild a User from the registration reply with UserFrom and feed it
 * notifications through Notify, which calls the same private handler that incoming ones reach.
 * Tests that sign in again check that a change is still there at the next sign-in to the same
 * server. Connections made through StandIn.SignIn go into a list that a finally block closes.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using WelreTia;
using Xunit;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Base;
using Zenmevio.Client.Pc.BizControls.NotifyWindows;
using Zenmevio.Common;
using ZenmevioServer;

namespace Zenmevio.Tests
{
    /// <summary>
    /// The contacts jobs against the stand-in server: the requests the client's contact
    /// code sends, and the replies and notifications read back by that code (User, ContactList).
    /// </summary>
    [Collection("Theme")]
    public class ContactJobTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test gets its own server
        /// and store, and changes made by one test do not reach another.
        /// </summary>
        readonly Server _server;

        public ContactJobTests()
        {
            _server = StandIn.NewServer();
            _server.Start();
        }

        public void Dispose()
        {
            _server.Dispose();
            // a User made here is the process's current user: later tests expect none
            User.CurrentUser = null;
        }

        /// <summary>
        /// Opens a raw connection to this test's server and signs in with it. Callers dispose it
        /// with using, which ends that session.
        /// </summary>
        RawSipc SignIn(string sid, string password)
        {
            RawSipc c = new RawSipc(_server.Port);
            c.SignIn(sid, password);
            return c;
        }

        /// <summary>The signed-in user as the registration reply leaves it (profile, list, blacklist).</summary>
        internal static User UserFrom(string reg2Body)
        {
            // Builds the User with an in-memory persistent manager, loads the reply's first node
            // into Reg2ResultV4, and then calls the private ParseUserInfoNode with true to fill
            // the profile, lists and blacklist. The uri is always the one set on the next line,
            // whichever account signed in.
            User user = new User(new MemoryPersistentManager());
            // the sign-in's SSI step gives the uri (the list leaves the user out of the blacklist)
            user.Uri = new IicUri("sip:900001@im.example");
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(reg2Body);
            user.Reg2ResultV4.LoadReg2ResultV4(doc.FirstChild);
            // If the private method is renamed, GetMethod returns null and this line throws a
            // NullReferenceException instead of failing an assertion.
            typeof(User).GetMethod("ParseUserInfoNode", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(user, new object[] { true });
            return user;
        }

        [Fact]
        public void Sign_in_list_shows_buddies_in_their_lists()
        {
            using (RawSipc alice = SignIn("900001", "alice-pw"))
            {
                User user = UserFrom(alice.Reg2Body);
                Contact bob = user.ContactList.FindContact("sip:900002@im.example");
                Assert.Equal("Bob", bob.DisplayName);
                // Groups is looked up by buddy-list id, as in
                // Created_renamed_and_deleted_buddy_lists, where a deleted id gives null.
                Assert.Equal("Friends", user.ContactList.Groups[1].Name);
                Assert.Equal("Work", user.ContactList.Groups[2].Name);
                Assert.NotNull(user.ContactList.FindContact("sip:900003@im.example"));
            }
        }

        [Fact]
        public void Search_finds_a_buddy_by_name()
        {
            using (RawSipc alice = SignIn("900001", "alice-pw"))
            {
                User user = UserFrom(alice.Reg2Body);
                // The fragment "bo" must match Bob and no other contact. Assert.Single fails on
                // zero hits or on more than one.
                ContactCollection hits = new ContactMatchHelper(user).GetMatchContacts("bo");
                Assert.Single(hits);
                Assert.Equal("sip:900002@im.example", hits[0].Uri.Raw);
            }
        }

        [Fact]
        public void Search_finds_a_local_name_by_its_whole_spelling()
        {
            using (RawSipc alice = SignIn("900001", "alice-pw"))
            {
                // Sets a local name on user-id 700002, the contact found as sip:900002. This
                // connection is closed before the second sign-in reads the name back from the new
                // registration reply.
                alice.Service("SetContactInfoV4", "<args><contacts><contact user-id=\"700002\" local-name=\"张伟\"/></contacts></args>");
            }
            using (RawSipc again = SignIn("900001", "alice-pw"))
            {
                User user = UserFrom(again.Reg2Body);
                // The whole spelling finds the contact, and the unrelated "xyz" finds nothing, so
                // the match is not just any input.
                Assert.Equal("sip:900002@im.example", Assert.Single(new ContactMatchHelper(user).GetMatchContacts("zhangwei")).Uri.Raw);
                Assert.Empty(new ContactMatchHelper(user).GetMatchContacts("xyz"));
            }
        }

        [Fact]
        public void Refused_then_accepted_request_reaches_the_askers_list()
        {
            using (RawSipc carol = SignIn("900003", "carol-pw"))
            using (RawSipc bob = SignIn("900002", "bob-pw"))
            {
                // Carol adds Bob by phone number to list 1. The same request is sent again after
                // the refusal.
                string add = "<args><contacts><buddies><buddy uri=\"tel:13900000002\" buddy-lists=\"1\" desc=\"Carol\"/></buddies></contacts></args>";
                Assert.Equal(200, carol.Service("AddBuddyV4", add).StatusCode);
                // The server forwards the request to Bob as a BN notification.
                Assert.Contains("AddBuddyApplication", bob.Next("BN").Body);
                using (RawSipc carolAgain = SignIn("900003", "carol-pw"))
                {
                    User user = UserFrom(carolAgain.Reg2Body);
                    // Until Bob answers, the new entry on Carol's side has relation status 0.
                    Assert.Equal(0, user.ContactList.FindContactByInternalID("700002").RelationStatus);
                    // result 2 refuses the request. The notification goes to carolAgain, Carol's
                    // newest connection, and the assertion below checks that it is a
                    // SyncUserInfoV4.
                    bob.Service("HandleContactRequestV4", "<args><contacts><buddies><buddy user-id=\"700003\" result=\"2\"/></buddies></contacts></args>");
                    SipcRequest refused = carolAgain.Next("BN");
                    Assert.Equal("SyncUserInfoV4", refused.Event.Value);
                    Notify(user, refused);
                    Assert.Equal(2, user.ContactList.FindContactByInternalID("700002").RelationStatus);
                    carolAgain.Service("AddBuddyV4", add);
                    // result 1 accepts the second request. Applying the notification moves the
                    // status from 2 to 1.
                    bob.Service("HandleContactRequestV4", "<args><contacts><buddies><buddy user-id=\"700003\" result=\"1\"/></buddies></contacts></args>");
                    Notify(user, carolAgain.Next("BN"));
                    Assert.Equal(1, user.ContactList.FindContactByInternalID("700002").RelationStatus);
                }
            }
        }

        [Fact]
        public void A_request_from_a_stranger_no_longer_in_the_list_is_still_answered()
        {
            // Connections opened by StandIn.SignIn collect here, so the finally block closes them
            // even when an assertion throws.
            var conns = new System.Collections.Generic.List<ISipConnection>();
            try
            {
                User bob = StandIn.SignIn(_server, conns, "900002", "bob-pw");
                var asked = new System.Threading.ManualResetEvent(false);
                // The event fires on another thread when Carol's request reaches Bob. WaitOne
                // gives it up to ten seconds.
                bob.ContactList.AddBuddyRequest += (s, e) => asked.Set();
                using (RawSipc carolSipc = SignIn("900003", "carol-pw"))
                    carolSipc.Service("AddBuddyV4", "<args><contacts><buddies><buddy uri=\"sip:900002@im.example\" buddy-lists=\"1\"/></buddies></contacts></args>");
                Assert.True(asked.WaitOne(10000));
                Contact carol = bob.ContactList.FindContact("sip:900003@im.example");
                // the direct SMS window drops the strangers it looked up when it closes
                bob.ContactList.Strangers.Remove(carol);
                AsyncBizOperation op = new AsyncBizOperation();
                var done = new System.Threading.ManualResetEvent(false);
                op.Successed += (s, e) => done.Set();
                // Answers with Agree for a contact that is no longer in Strangers. The call must
                // return true, and Successed must fire within ten seconds.
                Assert.True(bob.ContactList.AsyncHandleContactRequestV4(carol, (int)ContactRelationStatus.Agree, null, 1, false, "Carol", op));
                Assert.True(done.WaitOne(10000));
                // The server's own store is checked, not the client state, to prove that the
                // answer made Carol a buddy of Bob.
                Assert.NotNull(_server.Store.BySid("900002").FindBuddy(_server.Store.BySid("900003")));
            }
            finally
            {
                foreach (ISipConnection c in conns) c.Close();
            }
        }

        [Fact]
        public void A_batch_add_answers_a_buddy_of_both_sides_521_and_keeps_his_name()
        {
            using (RawSipc alice = SignIn("900001", "alice-pw"))
            {
                XmlDocument reply = new XmlDocument();
                // Two entries: Bob's number, already a buddy, with the local name "Robert", and a
                // second number.
                reply.LoadXml(alice.Service("AddBuddyV4", "<args><contacts><buddies><buddy uri=\"tel:13900000002\" local-name=\"Robert\" buddy-lists=\"1\"/><buddy uri=\"tel:13900000009\" local-name=\"Nobody\" buddy-lists=\"1\"/></buddies></contacts></args>").Body);
                // each entry as getAddContactResult reads it
                Assert.Equal("521", reply.SelectSingleNode("//buddy").Attributes["status-code"].Value);
                using (RawSipc again = SignIn("900001", "alice-pw"))
                    Assert.Equal("Bob", UserFrom(again.Reg2Body).ContactList.FindContact("sip:900002@im.example").DisplayName);
            }
        }

        [Fact]
        public void A_batch_entry_whose_sid_is_no_number_is_refused_as_invalid()
        {
            // No server is involved: the sid "9000o2" is refused before any request is sent.
            // ZenmevioError is raised before AsyncBatchAddBuddy returns, so error is already set
            // when it is checked.
            User user = new User(new MemoryPersistentManager());
            AsyncBizOperation op = new AsyncBizOperation();
            string error = null;
            op.ZenmevioError += (s, e) => error = e.Summary;
            AddBuddyInfo info = new AddBuddyInfo();
            info.Sid = "9000o2";
            Assert.False(user.ContactList.AsyncBatchAddBuddy(null, null, new[] { info }, op));
            // The expected summary is the resource message formatted with null and the sid, which
            // are the arguments the test expects the client to use.
            Assert.Equal(string.Format(Zenmevio.Client.Resource.StringTable.ContactList.MobileNoOrSidIsInvalid, null, "9000o2"), error);
        }

        [Fact]
        public void Buddy_added_in_the_session_comes_online_with_one_notice()
        {
            using (RawSipc alice = SignIn("900001", "alice-pw"))
            {
                User user = UserFrom(alice.Reg2Body);
                Contact carol = user.ContactList.FindContact("sip:900003@im.example");
                // Puts Alice's own presence at Online through the private setter of RealValue.
                typeof(Presence).GetProperty("RealValue").GetSetMethod(true).Invoke(user.Presence, new object[] { (int)MainPresence.Online });
                // as for a buddy added in the session (ContactList.SyncUserInfoToAdd)
                typeof(ContactPresence).GetProperty("IsLogonPresence").GetSetMethod(true).Invoke(carol.Presence, new object[] { false });
                var steps = new System.Collections.Generic.List<PropertiesChangedEventArgs>();
                // Records only the changes that carry "value", so they can be replayed into the
                // notice manager below.
                carol.Presence.PropertiesChanged += (s, e) => { if (e.ContainsProperty("value")) steps.Add(e); };
                // Carol signing in makes the server send Alice a BN, and applying it produces the
                // recorded presence steps.
                using (RawSipc carolSignsIn = SignIn("900003", "carol-pw"))
                    Notify(user, alice.Next("BN"));
                // the notice's skin images, which a test run has not loaded
                foreach (string image in new[] { "BackgroundImage", "CaptionImage", "CloseImage", "IconImage" })
                    typeof(NotifyWindowStyle).GetProperty(image, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(NotifyWindowStyle.Instance, new System.Drawing.Bitmap(30, 30));
                var notices = new Zenmevio.Client.Pc.UIContactList.ContactNotifyWindowManager(user, null);
                // Every recorded step is replayed, so a second notice for the same sign-in would
                // show in the count below.
                foreach (PropertiesChangedEventArgs e in steps) notices.ContactPresenceChanged_NotifyWnd(carol, e);
                // Reads the static list of open notify windows, which must hold exactly one
                // window.
                var shown = (System.Collections.IList)typeof(NotifyWindowManager)
                    .GetField("_windows", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                Assert.Equal(1, shown.Count);
                // The window list is static, so it is cleared here to leave later tests with none.
                NotifyWindowManager.Clear();
            }
        }

        [Fact]
        public void The_chat_card_of_a_VIP_buddy_alone_has_the_badge()
        {
            using (RawSipc alice = SignIn("900001", "alice-pw"))
            {
                User user = UserFrom(alice.Reg2Body);
                // Carol and Bob each sign in and sign out. Alice's BN for each is applied so that
                // both contacts carry the server's data.
                using (RawSipc carol = SignIn("900003", "carol-pw"))
                    Notify(user, alice.Next("BN"));
                using (RawSipc bob = SignIn("900002", "bob-pw"))
                    Notify(user, alice.Next("BN"));
                // GetUninitializedObject makes the window without running its constructor, so no
                // UI is built. Only picContact is set, as the card the method writes the badge to.
                var chat = (Zenmevio.Client.Pc.ConversationWindow)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Zenmevio.Client.Pc.ConversationWindow));
                var card = new Zenmevio.Client.Pc.ContactInfoControl();
                const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic;
                typeof(Zenmevio.Client.Pc.ConversationWindow).GetField("picContact", Any).SetValue(chat, card);
                MethodInfo init = typeof(Zenmevio.Client.Pc.ConversationWindow).GetMethod("initContactVIPImage", Any);
                init.Invoke(chat, new object[] { user.ContactList.FindContact("sip:900003@im.example") });
                Assert.NotNull(card.VIPImage);
                // The same window and card are reused, so the second call must clear the badge
                // that the first call set.
                init.Invoke(chat, new object[] { user.ContactList.FindContact("sip:900002@im.example") });
                Assert.Null(card.VIPImage);
            }
        }

        /// <summary>
        /// Wraps the raw notification in a SipRequest and raises the User's private handler, the
        /// same path a live connection takes.
        /// </summary>
        static void Notify(User user, SipcRequest bn)
        {
            typeof(User).GetMethod("RaiseSipNotifyReceived", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(user, new object[] { new SipRequestReceivedEventArgs(new SipRequest(bn)) });
        }

        [Fact]
        public void Invitation_goes_by_SMS_to_a_number_without_an_account()
        {
            using (RawSipc alice = SignIn("900001", "alice-pw"))
            {
                // One number has no account and the other is Bob's. Each contact element in the
                // reply carries its own status code.
                string body = alice.Service("InviteUserV4", "<args><contacts invite-desc=\"Alice\"><contact uri=\"tel:13900000007\"/><contact uri=\"tel:13900000002\"/></contacts></args>").Body;
                Assert.Contains("uri=\"tel:13900000007\" email=\"\" status-code=\"200\"", body);
                Assert.Contains("uri=\"tel:13900000002\" email=\"\" status-code=\"460\"", body);
                // Only the number without an account is sent an SMS, so exactly one is recorded.
                SmsRecord sms = Assert.Single(_server.SentSms);
                Assert.Equal("13900000007", sms.To);
            }
        }

        [Fact]
        public void Local_name_is_kept_for_the_next_sign_in()
        {
            using (RawSipc alice = SignIn("900001", "alice-pw"))
            {
                // Sets a local name and a permission on Carol (user-id 700003) in one request.
                SipcResponse set = alice.Service("SetContactInfoV4", "<args><contacts><contact user-id=\"700003\" local-name=\"Caro\" permission=\"identity=0\"/></contacts></args>");
                // The server's contact-list version is 2 after this change.
                Assert.Contains("contact-list-version=\"2\"", set.Body);
            }
            using (RawSipc again = SignIn("900001", "alice-pw"))
            {
                // The permission comes back in the registration reply as the p attribute.
                Assert.Contains("p=\"identity=0\"", again.Reg2Body);
                Assert.Equal("Caro", UserFrom(again.Reg2Body).ContactList.FindContact("sip:900003@im.example").DisplayName);
            }
        }

        [Fact]
        public void Deleted_and_blocked_buddy_is_on_the_blacklist_only()
        {
            using (RawSipc alice = SignIn("900001", "alice-pw"))
            {
                // Deletes Carol, then blocks her by phone number. The block reply names her
                // user-id even though she is no longer a buddy.
                Assert.Equal(200, alice.Service("DeleteBuddyV4", "<args><contacts><buddies><buddy user-id=\"700003\"/></buddies></contacts></args>").StatusCode);
                SipcResponse blocked = alice.Service("AddToBlacklist", "<args><contacts><blacklist><blocked uri=\"tel:13900000003\"/></blacklist></contacts></args>");
                Assert.Contains("user-id=\"700003\"", blocked.Body);
                // A number with no account cannot be blocked and gives 404.
                Assert.Equal(404, alice.Service("AddToBlacklist", "<args><contacts><blacklist><blocked uri=\"tel:123\"/></blacklist></contacts></args>").StatusCode);
                // Bob is blocked and then removed from the blacklist. The removal reply names his
                // user-id.
                alice.Service("AddToBlacklist", "<args><contacts><blacklist><blocked uri=\"sip:900002@im.example\"/></blacklist></contacts></args>");
                Assert.Contains("700002", alice.Service("RemoveFromBlacklistV4", "<args><contacts><blacklist><blocked user-id=\"700002\"/></blacklist></contacts></args>").Body);
            }
            using (RawSipc again = SignIn("900001", "alice-pw"))
            {
                User user = UserFrom(again.Reg2Body);
                // After signing in again, Carol is on the blacklist but not in the contact list,
                // and Bob is on neither list.
                Assert.Null(user.ContactList.FindContact("sip:900003@im.example"));
                Assert.True(user.BlackList.Contains(new IicUri("sip:900003@im.example")));
                Assert.False(user.BlackList.Contains(new IicUri("sip:900002@im.example")));
            }
        }

        [Fact]
        public void Created_renamed_and_deleted_buddy_lists()
        {
            using (RawSipc alice = SignIn("900001", "alice-pw"))
            {
                // Lists 1 and 2 already exist, so Family gets id 3 and Club gets id 4. Id 3 is
                // then renamed Home, and id 4 is deleted.
                Assert.Contains("id=\"3\"", alice.Service("CreateBuddyList", "<args><contacts><buddy-lists><buddy-list name=\"Family\"/></buddy-lists></contacts></args>").Body);
                alice.Service("CreateBuddyList", "<args><contacts><buddy-lists><buddy-list name=\"Club\"/></buddy-lists></contacts></args>");
                alice.Service("SetBuddyListInfo", "<args><contacts><buddy-lists><buddy-list id=\"3\" name=\"Home\"/></buddy-lists></contacts></args>");
                alice.Service("DeleteBuddyList", "<args><contacts><buddy-lists><buddy-list id=\"4\"/></buddy-lists></contacts></args>");
            }
            using (RawSipc again = SignIn("900001", "alice-pw"))
            {
                User user = UserFrom(again.Reg2Body);
                Assert.Equal("Home", user.ContactList.Groups[3].Name);
                Assert.Null(user.ContactList.Groups[4]);
            }
        }

        [Fact]
        public void The_same_address_book_entry_is_found_existing_once_added_and_another_is_not()
        {
            var conns = new System.Collections.Generic.List<ISipConnection>();
            try
            {
                // A full client User is signed in, with the in-memory persistent manager, so the
                // address book runs through the client's own code.
                User alice = StandIn.SignIn(_server, conns, "900001", "alice-pw", null, new MemoryPersistentManager());
                alice.AddressBookList.AsyncAddContact(new AsyncBizOperation(), Entry(alice, "YukiB"));
                // The add is asynchronous. SpinUntil polls for up to ten seconds until the
                // server's reply has added the entry.
                Assert.True(System.Threading.SpinWait.SpinUntil(() => alice.AddressBookList.Contacts.Count == 1, 10000), "the server did not answer");
                // the check the address-book page makes before it adds what its boxes hold
                Assert.Same(alice.AddressBookList.ListAddressBook[0], alice.AddressBookList.ExistSameContact(Entry(alice, "YukiB")));
                Assert.Null(alice.AddressBookList.ExistSameContact(Entry(alice, "YukiC")));
            }
            finally
            {
                foreach (ISipConnection c in conns) c.Close();
            }
        }

        [Fact]
        public void A_batch_add_with_a_nameless_entry_gives_the_ids_to_the_named_ones()
        {
            var conns = new System.Collections.Generic.List<ISipConnection>();
            try
            {
                User alice = StandIn.SignIn(_server, conns, "900001", "alice-pw", null, new MemoryPersistentManager());
                // The nameless middle entry is refused, so only two entries arrive.
                alice.AddressBookList.AsyncAddContacts(new AsyncBizOperation(), new[] { Entry(alice, "YukiB"), Entry(alice, ""), Entry(alice, "YukiC") });
                Assert.True(System.Threading.SpinWait.SpinUntil(() => alice.AddressBookList.Contacts.Count == 2, 10000), "the server did not answer");
                // The order of the list is not fixed, so the name:id pairs are sorted before they
                // are compared. The ids 1 and 2 go to the two named entries and none to the
                // refused one.
                var entries = alice.AddressBookList.ListAddressBook.ConvertAll(c => c.Name.Value + ":" + c.Id);
                entries.Sort();
                Assert.Equal(new[] { "YukiB:1", "YukiC:2" }, entries);
            }
            finally
            {
                foreach (ISipConnection c in conns) c.Close();
            }
        }

        /// <summary>An entry as the address-book page builds it from its boxes (GetAddressContatFromUI).</summary>
        static AddressBookContact Entry(User user, string name)
        {
            // Every entry gets the same mobile number and an empty email, so entries differ only
            // by name.
            AddressBookContact entry = new AddressBookContact(user, null);
            entry.Name.UserSetDataProposedValue = name;
            entry.Mobile1.UserSetDataProposedValue = "13955557777";
            entry.Email.UserSetDataProposedValue = string.Empty;
            return entry;
        }

        [Fact]
        public void Address_book_entries_are_added_edited_deleted_and_listed()
        {
            using (RawSipc alice = SignIn("900001", "alice-pw"))
            {
                // action 1 adds entries. The nameless contact gets an empty id and status 400, and
                // the other two get ids 1 and 2 in order.
                SipcResponse added = alice.Service("SetAddressListV4", "<args><contacts action=\"1\">"
                    + "<contact type=\"1\" user-id=\"\" name=\"Dave\" mobile1=\"13900000009\"/><contact type=\"1\" user-id=\"\" name=\"\"/>"
                    + "<contact type=\"1\" user-id=\"\" name=\"Eve\" mobile1=\"13900000008\"/></contacts></args>");
                Assert.Contains("<contact id=\"1\" status-code=\"200\"/><contact id=\"\" status-code=\"400\"/><contact id=\"2\" status-code=\"200\"/>", added.Body);
                // action 2 edits entry 1 and sets its company, and action 3 deletes entry 2.
                alice.Service("SetAddressListV4", "<args><contacts action=\"2\"><contact type=\"1\" id=\"1\" user-id=\"\" name=\"Dave\" company=\"Acme\"/></contacts></args>");
                alice.Service("SetAddressListV4", "<args><contacts action=\"3\"><contact type=\"1\" id=\"2\"/></contacts></args>");
                XmlDocument list = new XmlDocument();
                // Version 0 asks for the whole list, which must now hold only entry 1 with company
                // Acme.
                list.LoadXml(alice.Service("GetAddressListV4", "<args><contacts version=\"0\"/></args>").Body);
                XmlNodeList entries = list.SelectNodes("results/contacts/contact");
                Assert.Equal(1, entries.Count);
                Assert.Equal("Acme", ((XmlElement)entries[0]).GetAttribute("company"));
            }
        }
    }
}
