using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;
using WelreTia;
using WelreTia.P2P.FileTransportor;
using Xunit;
using Zenmevio.Client;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Base;
using Zenmevio.Client.Base.Comm;
using Zenmevio.Client.CommLayer;
using Zenmevio.Common;
using ZenmevioServer;

namespace Zenmevio.Tests
{
    /// <summary>
    /// A file to my own phone and to a buddy through the program's UploadShareContent,
    /// against the stand-in server's relay; the buddy import's batch request to people who
    /// are no buddies.
    /// </summary>
    public class PhoneJobTests : StandInTests
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "phone-" + Guid.NewGuid().ToString("N"));

        public PhoneJobTests()
        {
            _server.RelayDir = Path.Combine(_dir, "relay");
        }

        public override void Dispose()
        {
            base.Dispose();
            ConnectionFactory.RegisterConnectionManager(null);
            if (Directory.Exists(_dir)) Directory.Delete(_dir, true);
        }

        /// <summary>
        /// A user signed in to the stand-in with the navigator's configuration (the relay
        /// address) and the SSI cookie the relay asks for.
        /// </summary>
        User SignIn(string sid, string password, IPersistentManager pm = null)
        {
            string http = "http://127.0.0.1:" + _server.Port;
            User user = StandIn.SignIn(_server, _conns, sid, password, null, pm);
            user.Sid = long.Parse(sid);
            XmlDocument nav = new XmlDocument();
            nav.LoadXml(new WebClient().UploadString(http + "/nav/getsystemconfig.aspx", "<config><client type=\"PC\" version=\"0.0.0000\"/></config>"));
            user.Configuration.LoadSysSetting(nav.SelectSingleNode("config"));
            string digest = BitConverter.ToString(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(password))).Replace("-", "");
            HttpWebRequest signIn = (HttpWebRequest)WebRequest.Create(http + "/ssi/signin?mobileno=1390000000" + sid.Substring(5) + "&v4digest-type=1&v4digest=" + digest);
            signIn.CookieContainer = new CookieContainer();
            using (HttpWebResponse rsp = (HttpWebResponse)signIn.GetResponse()) user.SsiCredential = rsp.Cookies["ssic"].Value;
            return user;
        }

        [Fact]
        public void A_file_to_my_own_phone_is_accepted_uploaded_to_the_relay_and_pushed_to_my_number()
        {
            string http = "http://127.0.0.1:" + _server.Port;
            User alice = SignIn("900001", "alice-pw");
            ConnectionFactory.RegisterConnectionManager(new ConnectionManagerImp(alice));
            Directory.CreateDirectory(_dir);
            string path = Path.Combine(_dir, "photo.bin");
            byte[] data = new byte[70000];
            new Random(4).NextBytes(data);
            File.WriteAllBytes(path, data);

            // as ConversationManagerImp.SendFileToSelf starts it: a conversation with oneself
            Contact self = alice.ContactList.FindOrCreateContact(alice.Uri.Raw, new AsyncBizOperation());
            Conversation conv = alice.ConversationManager.OpenConversation(alice.Uri.Raw, self);
            UploadShareContent sc = new UploadShareContent(path, conv.CurrentDialog, true);
            conv.CurrentDialog.ShareContents.Add(sc, true);
            sc.SendFile();

            SmsRecord push = null;
            for (int i = 0; i < 100 && push == null; i++)
            {
                Thread.Sleep(100);
                lock (_server.SentSms) push = _server.SentSms.Find(s => s.Event == "WapPush");
            }
            Assert.NotNull(push);
            Assert.True(sc.IsCompleted);
            Assert.Equal("13900000001", push.To);
            Assert.StartsWith("photo.bin (70000 bytes) " + http + "/relay/", push.Text);
            Assert.Equal(data, File.ReadAllBytes(Assert.Single(Directory.GetFiles(_server.RelayDir))));
        }

        [Fact]
        public void A_file_offered_in_a_new_chat_reaches_the_buddy_who_accepts_it_byte_for_byte()
        {
            User alice = SignIn("900001", "alice-pw", new MemoryPersistentManager());
            User bob = SignIn("900002", "bob-pw", new MemoryPersistentManager());
            // as the sign-in hands the user to the P2P layer (User.AsyncLogin), which listens while he is online
            foreach (User user in new User[] { alice, bob })
            {
                P2PManager.Instace.LocalUser = user;
                user.Status = UserAccountStatus.Online;
            }
            ConnectionFactory.RegisterConnectionManager(new ConnectionManagerImp(alice));
            DownLoadShareContent offered = null;
            var raised = new ManualResetEvent(false);
            // bob's chat window: it shows the conversation and hooks its dialog's offers; the offer's
            // 接收 link is clicked once the dialog has handled the offer (Dialog.DoReceiveShareContent,
            // up to its own accept), so after what the dialog's event thread runs now
            bob.ConversationManager.FindConversationForm += (s, e) =>
            {
                e.Conversation.OwnerFormCreated = true;
                StandIn.HookContacts(e.Conversation.CurrentDialog);
                e.Conversation.CurrentDialog.AddShareContent += (s2, e2) =>
                {
                    offered = (DownLoadShareContent)e2.ShareContent;
                    SipMessageHelper.RaiseEventInThreadPool(new RaiseMethodWrapper<EventArgs>(a => raised.Set()), EventArgs.Empty);
                };
                e.AutoEvent.Set();
            };
            Directory.CreateDirectory(_dir);
            string path = Path.Combine(_dir, "report.bin");
            byte[] data = new byte[300000];
            new Random(5).NextBytes(data);
            File.WriteAllBytes(path, data);

            // alice's chat window: SendFile opens the chat (CheckConversaiton) and offers the file at once
            Contact bobContact = alice.ContactList.FindOrCreateContact("sip:900002@im.example", new AsyncBizOperation());
            Conversation conv = alice.ConversationManager.OpenConversation("sip:900002@im.example", bobContact);
            StandIn.HookContacts(conv.CurrentDialog);
            conv.CurrentDialog.AsyncSendInvite();
            UploadShareContent sc = new UploadShareContent(path, conv.CurrentDialog, false);
            conv.CurrentDialog.ShareContents.Add(sc, true);
            sc.SendFile();

            Assert.True(raised.WaitOne(40000), "bob's dialog raised no offer");
            Assert.Equal("report.bin", offered.FileName);
            // the 接收 link
            offered.FilePath = Path.Combine(_dir, "bob", "report.bin");
            Directory.CreateDirectory(Path.GetDirectoryName(offered.FilePath));
            offered.DownloadFile();
            // alice's side completes once the relay has the whole file and her complete is sent
            for (int i = 0; i < 600 && !(offered.IsCompleted && sc.IsCompleted); i++) Thread.Sleep(100);
            Assert.True(offered.IsCompleted && sc.IsCompleted);
            Assert.Equal(data, File.ReadAllBytes(offered.FilePath));
        }
        [Fact]
        public void An_imported_stranger_is_asked_and_a_buddy_who_kept_me_shows_his_presence_at_once()
        {
            using (RawSipc alice = new RawSipc(_server.Port))
            using (RawSipc carol = new RawSipc(_server.Port))
            {
                // carol first: her sign-in tells a signed-in alice her presence
                carol.SignIn("900003", "carol-pw");
                alice.SignIn("900001", "alice-pw");
                string import = "<args><contacts><buddies><buddy uri=\"tel:13900000002\" local-name=\"Bob\" desc=\"hi\"/><buddy uri=\"tel:13900000003\" local-name=\"Carol\" desc=\"hi\"/></buddies></contacts></args>";
                alice.Service("DeleteBuddyV4", "<args><contacts><buddies><buddy user-id=\"700003\"/></buddies></contacts></args>");
                Assert.Contains("relation-status=\"1\"", alice.Service("AddBuddyV4", import).Body);
                Assert.Contains("sid=\"900003\"", alice.Next("BN").Body);

                alice.Service("DeleteBuddyV4", "<args><contacts><buddies><buddy user-id=\"700003\"/></buddies></contacts></args>");
                carol.Service("DeleteBuddyV4", "<args><contacts><buddies><buddy user-id=\"700001\"/></buddies></contacts></args>");
                alice.Service("AddBuddyV4", import);
                // (alice's presence came first, at her sign-in)
                SipcRequest asked;
                do asked = carol.Next("BN"); while (!asked.Body.Contains("AddBuddyApplication"));
                Assert.Contains("desc=\"hi\"", asked.Body);
            }
        }
    }
}
