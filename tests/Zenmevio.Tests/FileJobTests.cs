using System;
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
using Zenmevio.Client.Base;
using Zenmevio.Client.CommLayer;
using Zenmevio.Common;

namespace Zenmevio.Tests
{
    /// <summary>
    /// A file to a buddy (C5): alice's chat sets up the conversation and offers the file, bob's
    /// dialog raises the offer to the handler the chat window hooks and takes it as the 接收 link
    /// does, through the stand-in server's conversation server and relay.
    /// </summary>
    public class FileJobTests : StandInTests
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "file-" + Guid.NewGuid().ToString("N"));

        public FileJobTests()
        {
            _server.RelayDir = Path.Combine(_dir, "relay");
        }

        public override void Dispose()
        {
            base.Dispose();
            ConnectionFactory.RegisterConnectionManager(null);
            if (Directory.Exists(_dir)) Directory.Delete(_dir, true);
        }

        User SignIn(string sid, string password)
        {
            string http = "http://127.0.0.1:" + _server.Port;
            User user = StandIn.SignIn(_server, _conns, sid, password, null, new MZMemoryPersistentManager());
            user.Sid = long.Parse(sid);
            XmlDocument nav = new XmlDocument();
            nav.LoadXml(new WebClient().UploadString(http + "/nav/getsystemconfig.aspx", "<config><client type=\"PC\" version=\"0.0.0000\"/></config>"));
            user.Configuration.LoadSysSetting(nav.SelectSingleNode("config"));
            string digest = BitConverter.ToString(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(password))).Replace("-", "");
            HttpWebRequest signIn = (HttpWebRequest)WebRequest.Create(http + "/ssi/signin?mobileno=1390000000" + sid.Substring(5) + "&v4digest-type=1&v4digest=" + digest);
            signIn.CookieContainer = new CookieContainer();
            using (HttpWebResponse rsp = (HttpWebResponse)signIn.GetResponse()) user.SsiCredential = rsp.Cookies["ssic"].Value;
            // as the sign-in hands the user to the P2P layer (User.AsyncLogin), which listens while he is online
            P2PManager.Instace.LocalUser = user;
            user.Status = UserAccountStatus.Online;
            return user;
        }

        [Fact]
        public void C5_a_file_offered_in_a_new_chat_reaches_the_buddy_who_accepts_it_byte_for_byte()
        {
            User alice = SignIn("900001", "alice-pw");
            User bob = SignIn("900002", "bob-pw");
            ConnectionFactory.RegisterConnectionManager(new ConnectionManagerImp(alice));
            DownLoadShareContent offered = null;
            var raised = new ManualResetEvent(false);
            // bob's chat window: it shows the conversation and hooks its dialog's offers
            bob.ConversationManager.FindConversationForm += (s, e) =>
            {
                e.Conversation.OwnerFormCreated = true;
                e.Conversation.CurrentDialog.AddShareContent += (s2, e2) => { offered = (DownLoadShareContent)e2.ShareContent; raised.Set(); };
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
    }
}
