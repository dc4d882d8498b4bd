/*
 * Sends SMS and sets timed SMS through the client's own managers against the in-process `_server`,
 * signing users in with StandIn.SignIn and then reading what the server recorded. Each manager
 * call takes an AsyncBizOperation. Run hands one in, blocks until it reports success or error, and
 * returns the error or null, so each test's steps happen in order. Sent messages are found by
 * their text in `_server.SentSms`, which server threads fill, hence the lock in Sms. Two tests
 * build client objects directly: GroupSMSForm, whose private pickers are reached by reflection,
 * and ConversationManagerImp, built without its constructor while the client logger is swapped to
 * capture the address StartMms hands on.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using WelreTia;
using Xunit;
using Zenmevio.Base.Sipc;
using Zenmevio.Client;
using Zenmevio.Client.Base;
using Zenmevio.Client.CommLayer;
using Zenmevio.Client.Utils;
using Zenmevio.Common;
using ZenmevioServer;

namespace Zenmevio.Tests
{
    /// <summary>
    /// The SMS jobs through the program's own managers (SMSManager, ConversationManager,
    /// ScheduleSmsManager, ConversationManagerImp) on a User whose SIPC connection is the comm
    /// layer's TcpSipConnection, signed in to the stand-in server.
    /// </summary>
    public class SmsJobTests : StandInTests
    {

        /// <summary>
        /// Passes the class's shared `_server` and `_conns` along. When `incoming` is given,
        /// requests the server sends to this user are collected there, which is how tests see
        /// delivered messages.
        /// </summary>
        User SignIn(string sid, string password, BlockingCollection<SipRequest> incoming = null)
        {
            return StandIn.SignIn(_server, _conns, sid, password, incoming);
        }

        /// <summary>Runs a manager call and waits for its operation: null on success, else the error.</summary>
        static ZenmevioErrorEventArgs Run(Action<AsyncBizOperation> call)
        {
            // A fresh operation and event for each call, so handlers from one call never fire for
            // another.
            var op = new AsyncBizOperation();
            var done = new ManualResetEvent(false);
            ZenmevioErrorEventArgs error = null;
            op.Successed += (s, e) => done.Set();
            // The error args can arrive null; a placeholder keeps a null return meaning success
            // only.
            op.ZenmevioError += (s, e) => { error = e ?? new ZenmevioErrorEventArgs("failed"); done.Set(); };
            call(op);
            // A call that never reports either outcome fails the test after ten seconds instead of
            // hanging it.
            Assert.True(done.WaitOne(10000), "the operation did not end");
            return error;
        }

        List<SmsRecord> Sms(string text)
        {
            // Server threads add to SentSms, so it is read under its own lock. FindAll keeps the
            // order the server recorded, which the group and multi-number tests compare against.
            lock (_server.SentSms) return _server.SentSms.FindAll(s => s.Text == text);
        }

        /// <summary>
        /// The receiver signs in first, with a collection for its incoming requests, so the message
        /// has a live receiver. The server records the SMS under the receiver's phone number, the
        /// sender's day count reads 1, and the text arrives unchanged, '&amp;' included.
        /// </summary>
        [Fact]
        public void Sms_to_a_buddy_is_recorded_counted_and_reaches_the_signed_in_buddy()
        {
            var bobGets = new BlockingCollection<SipRequest>();
            SignIn("900002", "bob-pw", bobGets);
            User alice = SignIn("900001", "alice-pw");

            Assert.Null(Run(op => SMSManager.AsyncSendSMS(alice, "sip:900002@im.example", "tea at 5 & cake", op)));

            Assert.Equal("13900000002", Assert.Single(Sms("tea at 5 & cake")).To);
            Assert.Equal(1, alice.ValueAddedService.Frequencyquota.dayCount);
            SipRequest m;
            // Other requests can reach the receiver before the message, so they are skipped until
            // one with method M comes or ten seconds pass with nothing.
            while (bobGets.TryTake(out m, 10000) && m.Message.Method != "M") { }
            Assert.Equal("sip:900001@im.example", m.Message.From.Value);
            Assert.Equal("tea at 5 & cake", m.Message.Body);
        }

        [Fact]
        public void Group_sms_goes_to_each_buddy_and_a_timed_one_waits_on_the_server()
        {
            User alice = SignIn("900001", "alice-pw");
            foreach (string uri in new[] { "sip:900002@im.example", "sip:900003@im.example" })
            {
                // smsType is a static setting of SMSManager, and it is set to group before each
                // send in the loop.
                SMSManager.smsType = "group";
                Assert.Null(Run(op => SMSManager.AsyncSendSMS(alice, uri, "meeting moved", op)));
            }
            // One SMS per buddy, recorded in send order, each under that buddy's number.
            Assert.Equal(new[] { "13900000002", "13900000003" }, Sms("meeting moved").ConvertAll(s => s.To).ToArray());

            IicUri[] both = { new IicUri("sip:900002@im.example"), new IicUri("sip:900003@im.example") };
            // A time two hours ahead makes the server hold the message. It shows in the manager's
            // list with both receivers and one semicolon-separated display name per receiver,
            // while nothing with that text has been sent.
            Assert.Null(Run(op => alice.ScheduleSmsMgr.AsyncSetScheduleSms(DateTime.Now.AddHours(2), "later", false, both, op)));
            ScheduleSms timed = Assert.Single(alice.ScheduleSmsMgr.ScheduleSmsList.ScheduleSmses);
            Assert.Equal(2, timed.ReceiverUris.Length);
            Assert.Equal(2, timed.DisplayReceviersName.Split(';').Length);
            Assert.Empty(Sms("later"));
        }

        [Fact]
        public void A_timed_group_sms_offered_for_11_58_is_set_for_12_00()
        {
            // the window offers server time plus half an hour, the hour set first (InitTimingDate)
            User alice = SignIn("900001", "alice-pw");
            // The lambda answers only get_CurrentUser, with `alice`; every other member gets null.
            Zenmevio.Client.Pc.IUserAccountManager accounts = HistoryJobTests.Stub<Zenmevio.Client.Pc.IUserAccountManager>((name, args) => name == "get_CurrentUser" ? alice : null);
            // The form is given the framework window, whose AccountManager getter returns the
            // account manager above; using disposes the form at the end.
            using (var form = new Zenmevio.Client.Pc.GroupSMSForm(HistoryJobTests.Stub<Zenmevio.Client.Pc.IFrameworkWindow>((name, args) => name == "get_AccountManager" ? accounts : null)))
            {
                // The hour and minute pickers are private fields, so they are read by reflection
                // on their names.
                Func<string, System.Windows.Forms.NumericUpDown> picker = name => (System.Windows.Forms.NumericUpDown)typeof(Zenmevio.Client.Pc.GroupSMSForm).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
                picker("pickHour").Value = 11;
                picker("pickMinute").Value = 58;
                // After the two assignments both pickers have moved: the minute to 0 and the hour
                // on to 12.
                Assert.Equal(12, picker("pickHour").Value);
                Assert.Equal(0, picker("pickMinute").Value);
            }
        }

        [Fact]
        public void Direct_sms_with_signature_to_several_numbers_and_a_malformed_number_fails()
        {
            User alice = SignIn("900001", "alice-pw");
            var numbers = new List<IicUri> { new IicUri("tel:13900000003"), new IicUri("tel:13812345678") };

            // With a signature, the server records the text as signature, colon, text (here
            // Alice:hello), once per number, in list order.
            Assert.Null(Run(op => alice.ConversationManager.AsyncMultiReceiverDirectSMS(numbers, "hello", "Alice", op, null)));
            Assert.Equal(new[] { "13900000003", "13812345678" }, Sms("Alice:hello").ConvertAll(s => s.To).ToArray());

            // A seven-digit number is refused, and the operation's error carries 404 as its
            // ErrorCode.
            ZenmevioErrorEventArgs bad = Run(op => alice.ConversationManager.AsyncSendDirectSMS("tel:1390000", "hello", null, op, null));
            Assert.Equal(404, bad.ErrorCode);
        }

        [Fact]
        public void Sms_to_my_own_phone_is_recorded_for_my_number_only()
        {
            var aliceGets = new BlockingCollection<SipRequest>();
            User alice = SignIn("900001", "alice-pw", aliceGets);

            // Sending to one's own URI records one SMS, under the sender's own number only.
            Assert.Null(Run(op => SMSManager.AsyncSendSMS(alice, alice.Uri.Raw, "buy milk", op)));

            Assert.Equal("13900000001", Assert.Single(Sms("buy milk")).To);
            SipRequest m;
            // The condition fails both when nothing arrives within half a second and when what
            // arrives is not M, so any M request fails the test.
            Assert.False(aliceGets.TryTake(out m, 500) && m.Message.Method == "M");
        }

        [Fact]
        public void Scheduled_sms_quota_create_list_cancel_and_a_past_time_is_refused()
        {
            User alice = SignIn("900001", "alice-pw");
            ScheduleSmsManager mgr = alice.ScheduleSmsMgr;
            IicUri[] bob = { new IicUri("sip:900002@im.example") };

            // The quota query only has to succeed; its numbers are not checked.
            Assert.Null(Run(op => mgr.AsyncQueryScheduleSmsQuota(op)));
            Assert.Null(Run(op => mgr.AsyncSetScheduleSms(DateTime.Now.AddDays(1), "happy birthday", false, bob, op)));
            Assert.Null(Run(op => mgr.AsyncSetScheduleSms(DateTime.Now.AddDays(2), "see you", false, bob, op)));
            // An hour in the past is refused, with the resource string Err_sms_send_time as the
            // Summary. It is not stored, so two entries remain below.
            ZenmevioErrorEventArgs past = Run(op => mgr.AsyncSetScheduleSms(DateTime.Now.AddHours(-1), "too late", false, bob, op));
            Assert.Equal(Zenmevio.Client.Resource.StringTable.SchduleSms.SetSms.Err_sms_send_time, past.Summary);

            // the list form's refresh: the list, then the details of each
            mgr.ScheduleSmsList.Clear();
            // The list call passes the cleared list's Version. The batch call then fetches each
            // entry's details, the messages and receivers read below.
            Assert.Null(Run(op => mgr.AsyncGetScheduleSmsList(mgr.ScheduleSmsList.Version, null, op)));
            Assert.Null(Run(op => mgr.AsyncGetScheduleSmsBatch(op)));
            Assert.Equal(2, mgr.ScheduleSmsList.ScheduleSmses.Count);
            ScheduleSms first = null;
            foreach (ScheduleSms s in mgr.ScheduleSmsList.ScheduleSmses) if (s.Message == "happy birthday") first = s;
            Assert.Equal("sip:900002@im.example", first.ReceiverUris[0].Raw);

            // Deleting by Id drops the entry from the manager's list and from the server's store
            // for the account found by SID 900001, leaving one on each side.
            Assert.Null(Run(op => mgr.AsyncDeleteScheduleSms(new[] { first.Id }, op)));
            Assert.Equal("see you", Assert.Single(mgr.ScheduleSmsList.ScheduleSmses).Message);
            Assert.Single(_server.ScheduledSms[_server.Store.BySid("900001")]);
        }

        [Fact]
        public void An_entry_sent_meanwhile_leaves_the_list_after_a_new_one()
        {
            User alice = SignIn("900001", "alice-pw");
            ScheduleSmsManager mgr = alice.ScheduleSmsMgr;
            IicUri[] bob = { new IicUri("sip:900002@im.example") };
            // Set three seconds ahead, then polled up to 50 times at 100 ms, five seconds in all,
            // for the server to send it when due.
            Assert.Null(Run(op => mgr.AsyncSetScheduleSms(DateTime.Now.AddSeconds(3), "soon", false, bob, op)));
            for (int i = 0; i < 50 && Sms("soon").Count == 0; i++) Thread.Sleep(100);

            Assert.Null(Run(op => mgr.AsyncSetScheduleSms(DateTime.Now.AddDays(1), "tomorrow", false, bob, op)));
            Assert.Null(Run(op => mgr.AsyncGetScheduleSmsList(mgr.ScheduleSmsList.Version, null, op)));
            Assert.Null(Run(op => mgr.AsyncGetScheduleSmsBatch(op)));
            // Only the newer entry is left after the refresh; the one already sent is gone.
            Assert.Equal("tomorrow", Assert.Single(mgr.ScheduleSmsList.ScheduleSmses).Message);
        }

        [Fact]
        public void Mms_hands_the_web_mms_page_to_the_shell()
        {
            // no browser here: the shell refuses the address and ShellHelper logs it
            IZenmevioLogger old = ClientLogger.Logger;
            // Log lines are captured by swapping the static logger; finally restores the old one
            // even if StartMms throws.
            var logger = new ClientLoggerTests.RecordingLogger();
            ClientLogger.Logger = logger;
            // no signed-in user left by an earlier test: the address starts with the default portal
            Zenmevio.Client.Utils.FunctionHelper.CurrentUser = null;
            try
            {
                // GetUninitializedObject creates the manager without running any constructor, so
                // all its fields keep their default values.
                var mgr = (Zenmevio.Client.Pc.ConversationManagerImp)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Zenmevio.Client.Pc.ConversationManagerImp));
                mgr.StartMms(null, true, "&picurl=p.jpg", "sip:900002@im.example");
            }
            finally
            {
                ClientLogger.Logger = old;
            }
            // the redirect page is the navigator's when a test before has read one, else the default
            Assert.Contains(logger.Lines.ConvertAll(l => l.Split('|')[2]), l => l.StartsWith("StartUrl ") && l.Contains((int)WebFunction.Mms + "&picurl=p.jpg"));
        }
    }
}
