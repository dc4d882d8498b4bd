/*
 * Runs the personal-group requests against a server that StandIn.NewServer builds and starts
 * afresh for each test, so each fact finds the same starting data: group Tea (PG800001), with
 * Alice at identity 1 and Bob and Carol as members. Most facts drive raw SIPC connections through
 * the nested Client. Its Ok asserts a 200 and parses the reply, and its Event pulls the next BN
 * PGGroup event of a given type from the incoming requests. Other facts build a client User and
 * load replies through its PersonalGroupManager, some by reflection on nonpublic members, or build
 * the groups tab and tree to check the rows they show. Dispose clears the connection manager that
 * some facts register.
 */
using System;
using System.IO;
using System.Xml;
using WelreTia;
using Xunit;
using Zenmevio.Base.Sipc;
using Zenmevio.Common;
using ZenmevioServer;

namespace Zenmevio.Tests
{
    /// <summary>
    /// The personal-group jobs against the stand-in server: each request carries the body
    /// PersonalGroupManager writes, and the reply and the events the other members get are read
    /// where the client reads them.
    /// </summary>
    public class GroupJobTests : IDisposable
    {
        const string Tea = "sip:PG800001@im.example";
        /// <summary>
        /// The three member URIs; each signs in with the number after sip: as its sid and its own
        /// password.
        /// </summary>
        const string Alice = "sip:900001@im.example", Bob = "sip:900002@im.example", Carol = "sip:900003@im.example";
        /// <summary>
        /// xUnit builds a new class instance for each fact, so each fact gets its own server and no
        /// group, member or message carries over.
        /// </summary>
        readonly Server _server;

        public GroupJobTests()
        {
            // Started in the constructor so Port is known before any Client connects.
            _server = StandIn.NewServer();
            _server.Start();
        }

        public void Dispose()
        {
            // Stops the server, then registers null as the connection manager, so a manager one
            // fact registered for its User does not reach the next fact.
            _server.Dispose();
            Zenmevio.Client.Base.ConnectionFactory.RegisterConnectionManager(null);
        }

        Client SignIn(string sid, string password)
        {
            // Each call opens its own raw connection on the server's port; the facts dispose it
            // with using blocks.
            Client c = new Client(_server.Port);
            c.SignIn(sid, password);
            return c;
        }

        static string Create(Client owner, string name, int validType)
        {
            // name is spliced into the attribute as given, and the other settings are fixed:
            // category 11, member invites and search enabled. validType is passed through as
            // valid-type; the facts pass 3, and with it an application comes back with status 3,
            // waiting.
            XmlDocument reply = owner.Ok("PGCreateGroup", "<args><group name=\"" + name + "\" category=\"11\" introduce=\"Weekly games\" bulletin=\"\" valid-type=\"" + validType + "\" enable-member-invited=\"1\" enable-searched=\"1\"/></args>");
            // The new group's URI comes from the first group element in the reply.
            return reply.SelectSingleNode("//group").Attributes["uri"].Value;
        }

        [Fact]
        public void My_groups_and_their_members_with_roles()
        {
            using (Client alice = SignIn("900001", "alice-pw"))
            {
                // Alice's group list holds Tea, and her identity there is 1, the same value the
                // creator gets for a new group.
                XmlNode group = alice.Ok("PGGetGroupList", "<args><group-list attributes=\"name;identity\"/></args>").SelectSingleNode("//group");
                Assert.Equal(Tea, group.Attributes["uri"].Value);
                Assert.Equal("1", group.Attributes["identity"].Value);
                // Asks for the five member attributes by name; the reply has three rows, with
                // Bob's as the second.
                XmlNodeList members = alice.Ok("PGGetGroupMembers", "<args><groups attributes=\"member-uri;member-nickname;member-iicnickname;member-identity;member-t6svcid\"><group uri=\"" + Tea + "\"/></groups></args>").SelectNodes("//member");
                Assert.Equal(3, members.Count);
                // Bob starts at identity 3, the value Managers_removal_leaving_and_deleting sets
                // him back to.
                Assert.Equal("Bob", members[1].Attributes["iicnickname"].Value);
                Assert.Equal("3", members[1].Attributes["identity"].Value);
                // the group's number as the tab and the dialogs show it
                Assert.Equal("800001", new IicUri(Tea).Id);
                // IicUri leaves out the scheme, the PG prefix and the domain: Id is the string
                // 800001 and Sid the same number as a long.
                Assert.Equal(800001L, new IicUri(Tea).Sid);
            }
        }

        [Fact]
        public void A_new_group_needs_a_name_and_is_listed_as_its_creators()
        {
            using (Client alice = SignIn("900001", "alice-pw"))
            {
                // A name made only of a space is refused with 400, and nothing is created, so the
                // next group still gets 800002.
                Assert.Equal(400, alice.Service("PGCreateGroup", "<args><group name=\" \" category=\"\" introduce=\"\" bulletin=\"\" valid-type=\"3\" enable-member-invited=\"1\" enable-searched=\"1\"/></args>").StatusCode);
                string uri = Create(alice, "Chess Club", 3);
                Assert.Equal("sip:PG800002@im.example", uri);
                // Looks the new group up by its URI, since Tea is in Alice's list too.
                XmlNode listed = alice.Ok("PGGetGroupList", "<args><group-list attributes=\"name;identity\"/></args>").SelectSingleNode("//group[@uri='" + uri + "']");
                Assert.Equal("Chess Club", listed.Attributes["name"].Value);
                Assert.Equal("1", listed.Attributes["identity"].Value);
            }
        }

        [Fact]
        public void An_application_waits_for_the_owner_and_can_be_withdrawn()
        {
            using (Client alice = SignIn("900001", "alice-pw"))
            using (Client bob = SignIn("900002", "bob-pw"))
            {
                string chess = Create(alice, "Chess Club", 3);
                // Bob is not a member of Chess Club, so the application is taken, and valid-type 3
                // keeps it waiting for the owner.
                XmlDocument applied = bob.Ok("PGApplyGroup", "<args><group uri=\"" + chess + "\" nickname=\"Bob\" desc=\"I play chess\"/></args>");
                // read as finalResponseReceived_AsyncApplyJoinGroup reads it: 3 = waiting
                Assert.Equal("3", applied.DocumentElement.SelectSingleNode("status-code").Attributes["value"].Value);
                // The owner hears of the application in a PGApplyJoinGroup event; its user element
                // carries the applicant's URI and his desc as note.
                XmlNode user = alice.Event("PGApplyJoinGroup").SelectSingleNode("//group/user");
                Assert.Equal(Bob, user.Attributes["uri"].Value);
                Assert.Equal("I play chess", user.Attributes["note"].Value);

                // The withdrawal names only the group, and each application in the reply carries
                // its own status-code, 200 here.
                XmlDocument undone = bob.Ok("PGCancelApplication", "<args><applications><application group-uri=\"" + chess + "\"/></applications></args>");
                Assert.Equal("200", undone.SelectSingleNode("//applications").SelectSingleNode("application").Attributes["status-code"].Value);
                // Applying to Tea, where Bob is already a member, is refused with 461.
                Assert.Equal(461, bob.Service("PGApplyGroup", "<args><group uri=\"" + Tea + "\" nickname=\"Bob\" desc=\"\"/></args>").StatusCode);
            }
        }

        [Fact]
        public void The_owner_lets_one_applicant_in_and_turns_one_away_and_an_invitee_accepts()
        {
            using (Client alice = SignIn("900001", "alice-pw"))
            using (Client bob = SignIn("900002", "bob-pw"))
            using (Client carol = SignIn("900003", "carol-pw"))
            {
                // Both applications are waiting when the owner answers them in turn.
                string chess = Create(alice, "Chess Club", 3);
                bob.Ok("PGApplyGroup", "<args><group uri=\"" + chess + "\" nickname=\"Bob\" desc=\"\"/></args>");
                carol.Ok("PGApplyGroup", "<args><group uri=\"" + chess + "\" nickname=\"Carol\" desc=\"\"/></args>");
                // approve-advice is 1 for Bob and 2 for Carol; each authorize row answers 200, and
                // each applicant gets his advice back as approve-result.
                Assert.Equal("200", alice.Ok("PGHandleApplication", Authorize(chess, Bob, "1")).SelectSingleNode("//authorize").Attributes["status-code"].Value);
                Assert.Equal("200", alice.Ok("PGHandleApplication", Authorize(chess, Carol, "2")).SelectSingleNode("//authorize").Attributes["status-code"].Value);
                Assert.Equal("1", bob.Event("PGJoinGroupResult").SelectSingleNode("//authorize").Attributes["approve-result"].Value);
                Assert.Equal("2", carol.Event("PGJoinGroupResult").SelectSingleNode("//authorize").Attributes["approve-result"].Value);
                // Only the applicant answered with 1 is added, so Chess Club holds Alice and Bob.
                Assert.Equal(2, alice.Ok("PGGetGroupMembers", "<args><groups><group uri=\"" + chess + "\"/></groups></args>").SelectNodes("//member").Count);

                // an answer to no invitation is refused; after the invitation it is taken
                Assert.Equal(438, carol.Service("PGHandleInviteJoinGroup", Handle(chess, "1")).StatusCode);
                // Before this invitation Carol's answer got 438; after it the same answer gets
                // 200.
                alice.Ok("PGInviteJoinGroup", "<args><group uri=\"" + chess + "\" inviter-nickname=\"Alice\"><user uri=\"" + Carol + "\" nickname=\"Carol\"/></group></args>");
                Assert.Equal(200, carol.Service("PGHandleInviteJoinGroup", Handle(chess, "1")).StatusCode);
                // The inviter learns the outcome from PGInviteJoinResult, whose group element
                // names the invitee, and the group then holds three members.
                Assert.Equal(Carol, alice.Event("PGInviteJoinResult").SelectSingleNode("//group").Attributes["invitee-uri"].Value);
                Assert.Equal(3, alice.Ok("PGGetGroupMembers", "<args><groups><group uri=\"" + chess + "\"/></groups></args>").SelectNodes("//member").Count);
            }
        }

        static string Authorize(string group, string user, string advice)
        {
            // Builds one authorize row; advice goes in as approve-advice, and note stays empty.
            return "<args><authorizes><authorize group-uri=\"" + group + "\" apply-user-uri=\"" + user + "\" approve-advice=\"" + advice + "\" note=\"\"/></authorizes></args>";
        }

        static string Handle(string group, string action)
        {
            // The invitee nickname and the inviter are fixed to Carol and Alice, the one
            // invitation the facts answer; action is passed through, and the facts pass 1.
            return "<args><handle group-uri=\"" + group + "\" invitee-nickname=\"Carol\" inviter-uri=\"" + Alice + "\" inviter-nickname=\"Alice\" action=\"" + action + "\"/></args>";
        }

        [Fact]
        public void A_member_who_joins_in_the_session_is_told_online_to_the_others()
        {
            using (Client alice = SignIn("900001", "alice-pw"))
            using (Client bob = SignIn("900002", "bob-pw"))
            {
                // Chess Club is new, so Bob's presence in it is told only after he has been let in
                // during this session.
                string chess = Create(alice, "Chess Club", 3);
                bob.Ok("PGApplyGroup", "<args><group uri=\"" + chess + "\" nickname=\"Bob\" desc=\"\"/></args>");
                alice.Ok("PGHandleApplication", Authorize(chess, Bob, "1"));
                // the stand-in answers the owner before it adds the member: the joiner's client sets
                // its presence in the group (PersonalGroupManager.AsyncSetPresence) once told it is in
                bob.Event("PGJoinGroupResult");
                // Sets Bob's presence in Chess Club only; 400 is the state Alice's event must then
                // carry.
                Assert.Equal(200, bob.Service("PGSetPresence", "<args><groups><group uri=\"" + chess + "\"><presence><basic value=\"400\" client-type=\"PC\"/></presence></group></groups></args>").StatusCode);
                // as LoadGroupsPresenceChangedXmlNode reads it (bob's sign-in told Tea Club before)
                XmlNode told = null;
                while (told == null) told = alice.Event("PGMemberPresenceChanged").SelectSingleNode("//group[@uri='" + chess + "']/member[@uri='" + Bob + "']");
                Assert.Equal("400", told.Attributes["state"].Value);
            }
        }

        [Fact]
        public void An_invitation_reaches_the_buddy_and_a_member_is_not_invited_again()
        {
            using (Client alice = SignIn("900001", "alice-pw"))
            using (Client bob = SignIn("900002", "bob-pw"))
            {
                string chess = Create(alice, "Chess Club", 3);
                // Invites Bob, who is outside the group, and Alice herself, a member as creator;
                // the reply's group holds one row per user, in the order they were sent.
                XmlDocument sent = alice.Ok("PGInviteJoinGroup", "<args><group uri=\"" + chess + "\" inviter-nickname=\"Alice\"><user uri=\"" + Bob + "\" nickname=\"Bob\"/><user uri=\"" + Alice + "\" nickname=\"Alice\"/></group></args>");
                XmlNodeList users = sent.DocumentElement.SelectSingleNode("group").ChildNodes;
                Assert.Equal("200", users[0].Attributes["status-code"].Value);
                // Alice's row is refused with 434 while Bob's gets 200, and the request as a whole
                // still answers 200.
                Assert.Equal("434", users[1].Attributes["status-code"].Value);
                // as DoReceiveInviteJoinGroup reads it: the event's first child
                XmlNode invite = bob.Event("PGInviteJoinGroup").DocumentElement.ChildNodes[0].FirstChild;
                Assert.Equal(chess, invite.Attributes["group-uri"].Value);
                Assert.Equal(Alice, invite.Attributes["inviter-uri"].Value);
                Assert.Equal("Chess Club", invite.Attributes["group-name"].Value);
            }
        }

        [Fact]
        public void A_group_message_reaches_the_other_signed_in_members_in_order()
        {
            using (Client alice = SignIn("900001", "alice-pw"))
            using (Client bob = SignIn("900002", "bob-pw"))
            {
                // Bob subscribes to Tea with Call-ID 77 before Alice sends, and the group messages
                // he is handed carry that Call-ID.
                bob.Subscribe(Tea, 77);
                alice.Message(Tea, "Tea at five?");
                alice.Message(Tea, "Or six");
                // The first two M requests that reach Bob, in the order they are read.
                SipcRequest first = bob.Next("M"), second = bob.Next("M");
                // A group message comes From the group's URI, with the sender in the source
                // header.
                Assert.Equal(Tea, first.From.Value);
                Assert.Equal(77L, (long)first.CallId.CallId);
                Assert.Equal(Alice, first.SourceHeader.Value);
                Assert.Equal("Tea at five?", first.Body);
                // the group dialog takes only rising CSeqs
                Assert.True(second.CSeq.Number > first.CSeq.Number);
            }
        }

        [Fact]
        public void Settings_and_my_group_card_are_kept_and_only_managers_change_the_group()
        {
            using (Client alice = SignIn("900001", "alice-pw"))
            using (Client bob = SignIn("900002", "bob-pw"))
            {
                // An empty name is refused with 400, as it is at creation.
                Assert.Equal(400, alice.Service("PGUpdateGroupInfo", "<args><group uri=\"" + Tea + "\" name=\"\" enable-searched=\"1\" valid-type=\"3\" enable-member-invited=\"1\"/></args>").StatusCode);
                // Alice, at identity 1, renames Tea and changes its category, bulletin, valid-type
                // and member invites in one request.
                XmlDocument changed = alice.Ok("PGUpdateGroupInfo", "<args><group uri=\"" + Tea + "\" name=\"Tea Masters\" category=\"12\" bulletin=\"Green only\" enable-searched=\"1\" valid-type=\"1\" enable-member-invited=\"2\"/></args>");
                // finalResponseReceived_AsyncUpdateGroupInfo loads the root's first child
                XmlNode group = changed.DocumentElement.ChildNodes[0];
                Assert.Equal("Tea Masters", group.Attributes["name"].Value);
                Assert.Equal("12", group.Attributes["category"].Value);
                // Bob hears of the change through a PGGetGroupInfo event that carries the new
                // name.
                Assert.Equal("Tea Masters", bob.Event("PGGetGroupInfo").SelectSingleNode("//groups/group").Attributes["name"].Value);
                // Bob, at identity 3, may not change the group and gets 461.
                Assert.Equal(461, bob.Service("PGUpdateGroupInfo", "<args><group uri=\"" + Tea + "\" name=\"Bob's\" enable-searched=\"1\" valid-type=\"3\" enable-member-invited=\"1\"/></args>").StatusCode);

                // The card is per member and per group: Bob's group nickname and message policy
                // hold for Tea only.
                bob.Ok("PGUpdatePersonalInfo", "<args><personal-properties><personal-property group-uri=\"" + Tea + "\" group-nickname=\"Bobby\" msg-recv-policy=\"2\"/></personal-properties></args>");
                // Read back with attributes all, the card holds both values as its first child.
                XmlNode card = bob.Ok("PGGetPersonalInfo", "<args><personal-properties attributes=\"all\"><personal-property group-uri=\"" + Tea + "\"/></personal-properties></args>").SelectSingleNode("//personal-properties").ChildNodes[0];
                Assert.Equal("Bobby", card.Attributes["group-nickname"].Value);
                Assert.Equal("2", card.Attributes["msg-recv-policy"].Value);
                // the others' member rows show it (LoadMemberInfoFromXmlNode reads nickname)
                XmlNode row = alice.Ok("PGGetGroupMembers", "<args><groups><group uri=\"" + Tea + "\"/></groups></args>").SelectSingleNode("//member[@uri='" + Bob + "']");
                // Bob's row in Alice's member list shows the group nickname.
                Assert.Equal("Bobby", row.Attributes["nickname"].Value);
                // and so do the headers of his messages (Dialog.GetReceiveMsg reads SN before the member)
                alice.Subscribe(Tea, 78);
                bob.Message(Tea, "Green tea");
                // The SN header is URI-escaped, so its raw value is unescaped before it is
                // compared with the nickname.
                Assert.Equal("Bobby", Uri.UnescapeDataString(alice.Next("M").SNHeader.RawValue));
            }
        }

        [Fact]
        public void Managers_removal_leaving_and_deleting()
        {
            using (Client alice = SignIn("900001", "alice-pw"))
            using (Client bob = SignIn("900002", "bob-pw"))
            using (Client carol = SignIn("900003", "carol-pw"))
            {
                // Member builds the body; permission 2 takes Bob to identity 2, and Bob is told
                // through PGMemberIdentityChanged.
                alice.Ok("PGSetMemberPermission", Member(Bob, "permission=\"2\""));
                Assert.Equal("2", bob.Event("PGMemberIdentityChanged").SelectSingleNode("//member[@uri='" + Bob + "']").Attributes["identity"].Value);
                // Even at identity 2, Bob may not set Carol's permission and gets 461.
                Assert.Equal(461, bob.Service("PGSetMemberPermission", Member(Carol, "permission=\"2\"")).StatusCode);
                // Permission 3 returns Bob to the identity he started with.
                alice.Ok("PGSetMemberPermission", Member(Bob, "permission=\"3\""));

                // The deletion answers per member with its own status-code, and Carol is told
                // through a PGMemberDeleted event that names her.
                Assert.Equal("200", alice.Ok("PGDeleteGroupMember", Member(Carol, "")).SelectSingleNode("//member").Attributes["status-code"].Value);
                Assert.Equal(Carol, carol.Event("PGMemberDeleted").SelectSingleNode("//member").Attributes["uri"].Value);
                // Alice, at identity 1, may not quit the group and gets 403; Bob's quit right
                // after is taken.
                Assert.Equal(403, alice.Service("PGQuitGroup", "<args><group uri=\"" + Tea + "\"/></args>").StatusCode);
                bob.Ok("PGQuitGroup", "<args><group uri=\"" + Tea + "\"/></args>");
                // After Carol's removal and Bob's quit, only Alice is left.
                Assert.Equal(1, alice.Ok("PGGetGroupMembers", "<args><groups><group uri=\"" + Tea + "\"/></groups></args>").SelectNodes("//member").Count);
                // With Tea deleted, Alice's list holds no group element, so SelectSingleNode
                // returns null.
                alice.Ok("PGDeleteGroup", "<args><group uri=\"" + Tea + "\"/></args>");
                Assert.Null(alice.Ok("PGGetGroupList", "<args><group-list attributes=\"name;identity\"/></args>").SelectSingleNode("//group"));
            }
        }

        /// <summary>Tea as alice's client knows it from the group info the server gives now.</summary>
        static WelreTia.PersonalGroup TeaOf(User user, Client alice)
        {
            // PersonalGroup's constructor is nonpublic, so it is called by reflection with Any,
            // passing user and Tea's URI.
            WelreTia.PersonalGroup tea = (WelreTia.PersonalGroup)Activator.CreateInstance(typeof(WelreTia.PersonalGroup), Any, null, new object[] { user, Tea }, null);
            // Fetches every attribute of Tea as the server holds it at this moment.
            XmlNode info = alice.Ok("PGGetGroupInfo", "<args><groups attributes=\"all\"><group uri=\"" + Tea + "\"/></groups></args>").SelectSingleNode("//group");
            // Runs the manager's private loader on the new object; each call builds a fresh
            // PersonalGroup, so two calls give two separate snapshots.
            typeof(WelreTia.PersonalGroupManager).GetMethod("LoadGroupInfoFromXmlNode", Any).Invoke(user.PersonalGroupManager, new object[] { tea, info });
            return tea;
        }

        /// <summary>
        /// Instance and NonPublic together reach the private constructor, method and property used
        /// here.
        /// </summary>
        const System.Reflection.BindingFlags Any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;

        [Fact]
        public void A_groups_rank_is_the_heat_of_its_last_weeks_messages()
        {
            using (Client alice = SignIn("900001", "alice-pw"))
            {
                // The User comes from ContactJobTests.UserFrom applied to Alice's Reg2Body, so
                // TeaOf loads through that User's PersonalGroupManager.
                User user = ContactJobTests.UserFrom(alice.Reg2Body);
                // With no messages sent yet, Tea's rank is 0.
                Assert.Equal(0, TeaOf(user, alice).GroupInfo.GroupRank);
                for (int i = 0; i < 5; i++) alice.Message(Tea, "cup " + i);
                // After Alice's five messages, a second snapshot gives rank 2 and a hot percent of
                // 20.
                WelreTia.PersonalGroup tea = TeaOf(user, alice);
                Assert.Equal(2, tea.GroupInfo.GroupRank);
                Assert.Equal(20, tea.GroupInfo.GetHotPercent.Value);
            }
        }

        [Fact]
        public void A_managers_new_portrait_is_uploaded_fetched_and_told_to_the_members()
        {
            using (Client alice = SignIn("900001", "alice-pw"))
            using (Client bob = SignIn("900002", "bob-pw"))
            {
                User user = ContactJobTests.UserFrom(alice.Reg2Body);
                // A connection manager built on Alice's User is registered before her upload;
                // Bob's replaces it further down, and Dispose clears it.
                Zenmevio.Client.Base.ConnectionFactory.RegisterConnectionManager(new Zenmevio.Client.CommLayer.ConnectionManagerImp(user));
                WelreTia.PersonalGroup tea = TeaOf(user, alice);
                // before is the portrait Tea loaded with, and sent is a 48 by 48 bitmap; the loop
                // below waits for a third image that is neither.
                System.Drawing.Image before = tea.GroupInfo.Portrait.Value, sent = new System.Drawing.Bitmap(48, 48);
                tea.GroupInfo.Portrait.ProposedValue = sent;
                AsyncBizOperation uploaded = new AsyncBizOperation();
                System.Threading.ManualResetEvent told = new System.Threading.ManualResetEvent(false);
                // Success sets told, which is waited on only after Bob's event has been read.
                uploaded.Successed += (s, e) => told.Set();
                user.PersonalGroupManager.AsyncUploadGroupPortrait(tea, uploaded);
                // Bob, a member, is told the new portrait CRC through PGGetGroupInfo, and the CRC
                // must not be empty.
                string crc = bob.Event("PGGetGroupInfo").SelectSingleNode("//group").Attributes["portrait-crc"].Value;
                Assert.NotEqual(string.Empty, crc);
                // Allows up to five seconds for the upload's success callback.
                Assert.True(told.WaitOne(5000));
                // the answer's CRC is kept and the portrait (sent as a 120-pixel JPEG) fetched again
                for (int i = 0; i < 200 && (tea.GroupInfo.Portrait.Value == before || tea.GroupInfo.Portrait.Value == sent || tea.GroupInfo.Portrait.Value.Width != 120); i++) System.Threading.Thread.Sleep(100);
                Assert.Equal(120, tea.GroupInfo.Portrait.Value.Width);
                // PortraitCrc is nonpublic and is read by reflection; it must equal the CRC Bob
                // was told.
                Assert.Equal(crc, typeof(WelreTia.PersonalGroupInfo).GetProperty("PortraitCrc", Any).GetValue(tea.GroupInfo));

                // a member who is no manager may not change it
                User bobUser = ContactJobTests.UserFrom(bob.Reg2Body);
                // From here on, the registered connection manager is built on Bob's User, for his
                // own upload.
                Zenmevio.Client.Base.ConnectionFactory.RegisterConnectionManager(new Zenmevio.Client.CommLayer.ConnectionManagerImp(bobUser));
                WelreTia.PersonalGroup bobsTea = TeaOf(bobUser, bob);
                bobsTea.GroupInfo.Portrait.ProposedValue = new System.Drawing.Bitmap(48, 48);
                AsyncBizOperation refused = new AsyncBizOperation();
                using (System.Threading.ManualResetEvent done = new System.Threading.ManualResetEvent(false))
                {
                    // The refusal comes through ZenmevioError, which sets done; if it never comes,
                    // the five-second wait fails the test.
                    refused.ZenmevioError += (s, e) => done.Set();
                    bobUser.PersonalGroupManager.AsyncUploadGroupPortrait(bobsTea, refused);
                    Assert.True(done.WaitOne(5000));
                }
                // The server still holds the CRC from Alice's upload.
                Assert.Equal(crc, alice.Ok("PGGetGroupInfo", "<args><groups attributes=\"all\"><group uri=\"" + Tea + "\"/></groups></args>").SelectSingleNode("//group").Attributes["portrait-crc"].Value);
            }
        }

        [Fact]
        public void A_members_card_shows_in_the_groups_tab_when_a_sign_in_loads_the_groups_again()
        {
            // Connections that StandIn.SignIn opens are gathered here and closed in finally.
            var conns = new System.Collections.Generic.List<Zenmevio.Client.Base.ISipConnection>();
            try
            {
                using (Client bob = SignIn("900002", "bob-pw"))
                {
                    // Bob sets his nickname in Tea and signs out before Alice's client loads the
                    // groups.
                    bob.Ok("PGUpdatePersonalInfo", "<args><personal-properties><personal-property group-uri=\"" + Tea + "\" group-nickname=\"Bobby\"/></personal-properties></args>");
                }
                User user = StandIn.SignIn(_server, conns, "900001", "alice-pw");
                // The stubs answer by method name: the account manager gives Alice's User for
                // get_CurrentUser, the window gives that manager for get_AccountManager, and every
                // other call gets null.
                Zenmevio.Client.Pc.IUserAccountManager accounts = HistoryJobTests.Stub<Zenmevio.Client.Pc.IUserAccountManager>((name, args) => name == "get_CurrentUser" ? user : null);
                Zenmevio.Client.Pc.IFrameworkWindow framework = HistoryJobTests.Stub<Zenmevio.Client.Pc.IFrameworkWindow>((name, args) => name == "get_AccountManager" ? accounts : null);
                using (var tab = new Zenmevio.Client.Pc.PersonalGroupEntryListControl(framework))
                {
                    // The tab's first control is its group tree, whose rows are walked below.
                    var tree = (Zenmevio.Client.Pc.BizControls.grouptree_widget)tab.Controls[0];
                    var rows = new System.Collections.Concurrent.BlockingCollection<string>();
                    // heard after the tab's own handlers: the rows as the loaded member list left them
                    user.PersonalGroups.GroupLoadStatusChanged += delegate
                    {
                        // Each time the group list's load status changes, a member-load handler is
                        // added to every group the list holds at that moment.
                        foreach (WelreTia.PersonalGroup g in user.PersonalGroups)
                        {
                            g.MemberLoadStatusChanged += (s, e) =>
                            {
                                // Only a finished member load is read; any other status is
                                // ignored.
                                if (e.NewStatus != PersonalGroupLoadStatus.Loaded) return;
                                var names = new System.Collections.Generic.List<string>();
                                // Walks every tree item from first_item to the end and keeps the
                                // plain display text of member rows; the as cast skips group and
                                // other rows.
                                for (var it = tree.first_item; !it.is_end; it++)
                                {
                                    var row = it.data as Zenmevio.Client.Pc.BizControls.grouptree_member;
                                    if (row != null) names.Add(row.member.RichDisplayName.plane_text);
                                }
                                // One comma-joined line per loaded group; the fact reads only the
                                // first.
                                rows.Add(string.Join(",", names));
                            };
                        }
                    };
                    // as each sign-in does: the group list, whose groups are new objects, then their member lists
                    user.PersonalGroupManager.AsyncGetGroupList(new AsyncBizOperation());
                    string shown;
                    // Waits up to ten seconds for the first loaded member list.
                    Assert.True(rows.TryTake(out shown, 10000));
                    // Bob's row shows his group nickname, Bobby.
                    Assert.Contains("Bobby", shown.Split(','));
                }
            }
            finally
            {
                foreach (Zenmevio.Client.Base.ISipConnection c in conns) c.Close();
            }
        }

        [Fact]
        public void A_new_groups_member_list_is_loaded_and_holds_its_creator()
        {
            var conns = new System.Collections.Generic.List<Zenmevio.Client.Base.ISipConnection>();
            try
            {
                User user = StandIn.SignIn(_server, conns, "900001", "alice-pw");
                // A PersonalGroupInfo with only Name set, by reflection, as a ProposedData; every
                // other setting stays as the constructor leaves it.
                PersonalGroupInfo info = new PersonalGroupInfo(null);
                typeof(PersonalGroupInfo).GetProperty("Name").SetValue(info, new ProposedData<string>("Chess Club"));
                user.PersonalGroupManager.AsyncCreatePersonalGroup(new AsyncBizOperation(), info);
                // a later joiner is added to this list, so it must hold the creator and count as loaded
                WelreTia.PersonalGroup chess = null;
                // Polls every 100 ms, up to 100 times or about ten seconds, until the group is in
                // the user's list and its member list counts as loaded.
                for (int i = 0; i < 100 && (chess == null || chess.MemberLoadStatus != PersonalGroupLoadStatus.Loaded); i++)
                {
                    System.Threading.Thread.Sleep(100);
                    chess = user.PersonalGroups["sip:PG800002@im.example"];
                }
                Assert.Equal(PersonalGroupLoadStatus.Loaded, chess.MemberLoadStatus);
                // The creator, Alice, is in the loaded member list.
                Assert.NotNull(chess.Members[Alice]);
            }
            finally
            {
                foreach (Zenmevio.Client.Base.ISipConnection c in conns) c.Close();
            }
        }

        [Fact]
        public void The_categories_are_there_when_the_create_dialog_first_reads_them()
        {
            // A User built with null takes its settings from the server's system config here, not
            // from a sign-in.
            User user = new User(null);
            XmlDocument nav = new XmlDocument();
            // Posts the client type and version to the server's nav page over plain HTTP and
            // parses the config that comes back.
            nav.LoadXml(new System.Net.WebClient().UploadString("http://127.0.0.1:" + _server.Port + "/nav/getsystemconfig.aspx", "<config><client type=\"PC\" version=\"0.0.0000\"/></config>"));
            // The config is loaded into the User's Configuration before anything reads the
            // categories.
            user.Configuration.LoadSysSetting(nav.SelectSingleNode("config"));
            Zenmevio.Client.Base.ConnectionFactory.RegisterConnectionManager(new Zenmevio.Client.CommLayer.ConnectionManagerImp(user));
            // PGCreateGroupControl fills its lists once, from this first read
            Assert.NotEmpty(user.PersonalGroupManager.GroupCategory.Categorys);
        }

        static string Member(string uri, string attributes)
        {
            // Builds a body that names one member of Tea; attributes is spliced in as given and is
            // empty for a deletion.
            return "<args><group uri=\"" + Tea + "\"><member uri=\"" + uri + "\" " + attributes + "/></group></args>";
        }

        /// <summary>
        /// Tree makes the widget's protected OnItemDoubleClick callable, so a fact can raise a
        /// double click without a mouse.
        /// </summary>
        class Tree : Zenmevio.Client.Pc.BizControls.grouptree_widget
        {
            public void DoubleClick(item_type item)
            {
                OnItemDoubleClick(this, item);
            }
        }

        [Fact]
        public void A_double_click_on_a_group_row_is_the_groups_double_click()
        {
            // The group comes from PersonalGroup's nonpublic constructor, given a User built with
            // null and Tea's URI.
            WelreTia.PersonalGroup group = (WelreTia.PersonalGroup)Activator.CreateInstance(typeof(WelreTia.PersonalGroup),
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null,
                new object[] { new User(null), Tea }, null);
            Zenmevio.Client.Pc.BizControls.grouptree_group row = new Zenmevio.Client.Pc.BizControls.grouptree_group(group);
            object seen = null;
            using (Tree tree = new Tree())
            {
                // The handler keeps whatever object on_group_doubleclick hands it.
                tree.on_group_doubleclick += (s, g) => seen = g;
                tree.DoubleClick(row);
            }
            // The handler must receive the very row that was double-clicked, not a copy or the
            // group.
            Assert.Same(row, seen);
        }

        [Fact]
        public void A_group_shown_again_takes_its_members_and_waiting_row_again()
        {
            User user = new User(null);
            WelreTia.PersonalGroup group = (WelreTia.PersonalGroup)Activator.CreateInstance(typeof(WelreTia.PersonalGroup),
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null,
                new object[] { user, Tea }, null);
            PersonalGroupMember member = new PersonalGroupMember(user, Bob, group);
            using (var tree = new Zenmevio.Client.Pc.BizControls.grouptree_widget())
            {
                // as the groups tab replaces a group it already shows (Manager_GroupAdded), while its members load
                tree.add_group(group, false);
                // This fact has no assertion: it passes if adding the group, its waiting row and
                // its member again after remove_group throws nothing.
                tree.add_waiting_item(group, "loading", false);
                tree.add_member(group, member, false);
                tree.remove_group(group, false);
                tree.add_group(group, false);
                tree.add_waiting_item(group, "loading", false);
                tree.add_member(group, member, false);
            }
        }

        /// <summary>
        /// ZenmevioBuddy and Buddy are the same enum value, so a check for one matches the other.
        /// </summary>
        [Fact]
        public void The_services_own_buddy_is_a_buddy()
        {
            // Contact.EnableInviteJoinGroup asks for ZenmevioBuddy; a buddy's Type is Buddy
            Assert.Equal(ContactType.Buddy, ContactType.ZenmevioBuddy);
        }

        /// <summary>A raw SIPC connection with the group requests; BN PGGroup events are read by Event.</summary>
        class Client : RawSipc
        {
            public Client(int port) : base(port)
            {
            }

            /// <summary>
            /// Any status other than 200 fails the test here; the body is trimmed and parsed, so a
            /// reply without an XML body throws.
            /// </summary>
            public XmlDocument Ok(string ev, string body)
            {
                SipcResponse rsp = Service(ev, body);
                Assert.Equal(200, rsp.StatusCode);
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(rsp.Body.Trim());
                return doc;
            }

            /// <summary>SUB PGPresence with the group conversation's Call-ID (V3 form).</summary>
            public void Subscribe(string group, long callId)
            {
                // Subscribes to the group named in the body, with type 1 and the given Call-ID;
                // the server must answer 200.
                SipcRequest req = Request("SUB", 1);
                req.AddHeader(new SipcEventHeader("PGPresence"));
                req.Body = "<args><subscription status=\"400\" client-type=\"PC\"><groups><group uri=\"" + group + "\" type=\"1\" call-id=\"" + callId + "\"/></groups></subscription></args>";
                Assert.Equal(200, Send(req).StatusCode);
            }

            public void Message(string to, string text)
            {
                // Sends an M request to the given URI with a text/plain body, and the server must
                // answer 200.
                SipcRequest req = Request("M", 1);
                req.AddHeader(new SipcToHeader(to));
                req.AddHeader(new SipcContentTypeHeader("text/plain"));
                req.Body = text;
                Assert.Equal(200, Send(req).StatusCode);
            }

            /// <summary>The body of the next BN PGGroup event of this type.</summary>
            public XmlDocument Event(string type)
            {
                SipcRequest req;
                // Takes incoming requests one at a time, waiting up to ten seconds for each.
                while (_requests.TryTake(out req, 10000))
                {
                    // Any request that is not BN with Event PGGroup is dropped.
                    if (req.Method != "BN" || req.Event == null || req.Event.Value != "PGGroup") continue;
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(req.Body);
                    // The event type sits on the root's first child; a PGGroup event of another
                    // type is dropped too, so a later Event call cannot read it.
                    if (doc.DocumentElement.ChildNodes[0].Attributes["type"].Value == type) return doc;
                }
                // Reached when ten seconds pass with no request at all.
                throw new TimeoutException("no " + type);
            }
        }
    }
}
