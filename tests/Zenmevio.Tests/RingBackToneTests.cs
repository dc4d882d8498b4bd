using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Xml;
using WelreTia;
using Xunit;
using Zenmevio.Client.Base;
using Zenmevio.Client.CommLayer;
using ZenmevioServer;

namespace Zenmevio.Tests
{
    /// <summary>
    /// The ring-back tone job: a buddy's tone in his presence, bought and set as the user's
    /// own through UserPresence, against the stand-in server.
    /// </summary>
    public class RingBackToneTests : StandInTests
    {

        public override void Dispose()
        {
            base.Dispose();
            User.CurrentUser = null;
        }

        /// <summary>Alice signed in, with the buddy list the sign-in reply gives her.</summary>
        User Alice()
        {
            string reg2;
            using (RawSipc raw = new RawSipc(_server.Port))
            {
                raw.SignIn("900001", "alice-pw");
                reg2 = raw.Reg2Body;
            }
            User alice = StandIn.SignIn(_server, _conns, "900001", "alice-pw", null, new MemoryPersistentManager());
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(reg2);
            alice.Reg2ResultV4.LoadReg2ResultV4(doc.FirstChild);
            typeof(User).GetMethod("ParseUserInfoNode", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(alice, new object[] { true });
            return alice;
        }

        static ZenmevioErrorEventArgs Run(Action<AsyncBizOperation> call)
        {
            var op = new AsyncBizOperation();
            var done = new ManualResetEvent(false);
            ZenmevioErrorEventArgs error = null;
            op.Successed += (s, e) => done.Set();
            op.ZenmevioError += (s, e) => { error = e; done.Set(); };
            call(op);
            Assert.True(done.WaitOne(10000), "the operation did not end");
            return error;
        }

        [Fact]
        public void Buddys_tone_comes_in_his_presence_is_bought_and_set_for_the_users_callers()
        {
            User alice = Alice();
            Contact bob = alice.ContactList.FindContact("sip:900002@im.example");
            using (RawSipc bobSignsIn = new RawSipc(_server.Port))
            using (RawSipc carol = new RawSipc(_server.Port))
            {
                bobSignsIn.SignIn("900002", "bob-pw");
                for (int i = 0; i < 100 && !bob.Presence.CrbtToMe.IsValid(); i++) Thread.Sleep(100);
                CrbtToBuddy tone = Assert.IsType<CrbtToBuddy>(bob.Presence.CrbtToMe);
                Assert.Equal("Morning Bell", tone.ToneName);
                Assert.Equal(2.0, tone.Price);

                // bought (reported as code 500, the card then offers to set it), then owned already
                Assert.Equal(ZenmevioErrorCode.Crbt_Download_Success, Run(op => alice.Presence.AsyncDownloadBuddyCrbt(bob, op)).ErrorType);
                Assert.Equal(ZenmevioErrorCode.Crbt_Download_CrbtExisted, Run(op => alice.Presence.AsyncDownloadBuddyCrbt(bob, op)).ErrorType);

                carol.SignIn("900003", "carol-pw");
                Assert.Null(Run(op => alice.Presence.AsyncSetDefaultCrbtToBuddy(tone, op)));
                Assert.Contains("<tone-code>600001</tone-code>", carol.Next("BN").Body);

                // Bob's tone for Alice alone (target type 1) is the one her card shows
                Assert.Contains("code=\"500\"", bobSignsIn.Service("SetCrbtToBuddy", "<args><settings><setting target-type=\"1\" target=\"sip:900001@im.example\" tone-code=\"600002\" time-type=\"0\"/></settings></args>").Body);
                for (int i = 0; i < 100 && bob.Presence.CrbtToMe.ToneName != "Tea for Two"; i++) Thread.Sleep(100);
                Assert.Equal("Tea for Two", bob.Presence.CrbtToMe.ToneName);

                // a tone she does not own is not set
                tone.ToneCode = "600003";
                Assert.Equal(ZenmevioErrorCode.Crbt_SetCrbtToBuddy_NotOwn, Run(op => alice.Presence.AsyncSetDefaultCrbtToBuddy(tone, op)).ErrorType);
            }
        }
    }
}
