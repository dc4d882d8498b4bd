using System;
using System.Net;
using System.Xml;
using WelreTia;
using Xunit;
using Zenmevio.Common;
using StringTable = Zenmevio.Client.Resource.StringTable;

namespace Zenmevio.Tests
{
    /// <summary>
    /// Sign-in failures (the text and codes the sign-in screen shows, which network failures the
    /// configuration download retries) and the user's own presence texts.
    /// </summary>
    public class WelreTiaALTests
    {
        static LoginException Failure(LoginStage stage, ExceptionType type, System.Exception inner)
        {
            LoginException ex = new LoginException("login", inner);
            ex.Stage = stage;
            ex.ExType = type;
            return ex;
        }

        [Fact]
        public void Network_failure_at_sign_in_shows_stage_and_error_code()
        {
            LoginException ex = Failure(LoginStage.RetriveUri, ExceptionType.WebException,
                new WebException("no route", WebExceptionStatus.ConnectFailure));

            string text = ex.PlainText;

            Assert.Equal(1002, ex.BizCode);
            Assert.Equal(1602, ex.ErrorCode);
            Assert.StartsWith(string.Format(StringTable.MsgLoginFailedWithCode, "10021602。"), text);
        }

        [Fact]
        public void Sipc_refusals_name_the_cause_or_carry_the_status_behind_a_2()
        {
            LoginException closed = Failure(LoginStage.SipcRegister, ExceptionType.SipCException, new SipCException(404, "closed"));
            Assert.Equal(StringTable.MsgLoginServiceClosed, closed.PlainText);
            Assert.Equal(404, closed.ErrorCode);

            LoginException busy = Failure(LoginStage.SipcAuth, ExceptionType.SipCException, new SipCException(486, "busy"));
            Assert.Contains("10052486", busy.PlainText);
            Assert.Equal(2486, busy.ErrorCode);
        }

        [Fact]
        public void Failure_of_an_unexpected_kind_keeps_a_marker_code()
        {
            LoginException web = Failure(LoginStage.RetriveSystemConfig, ExceptionType.WebException, new System.Exception("x"));
            Assert.Contains("10001999", web.PlainText);

            LoginException sipc = Failure(LoginStage.SipcRegister, ExceptionType.SipCException, null);
            Assert.Contains("10042999", sipc.PlainText);

            LoginException xml = Failure(LoginStage.RetrivePersonalInfo, ExceptionType.XmlException, null);
            Assert.Contains("10101805", xml.PlainText);
        }

        [Fact]
        public void Only_transient_network_failures_are_retried()
        {
            Assert.True(ExceptionHandler.IsRetryNeeded(new WebException("t", WebExceptionStatus.Timeout)));
            Assert.True(ExceptionHandler.IsRetryNeeded(new WebException("d", WebExceptionStatus.NameResolutionFailure)));
            Assert.False(ExceptionHandler.IsRetryNeeded(new WebException("c", WebExceptionStatus.ConnectFailure)));
            Assert.False(ExceptionHandler.IsRetryNeeded(null));
            Assert.Equal(1629, ExceptionHandler.HandleWebException(null));
            Assert.Equal(1604, ExceptionHandler.HandleWebException(new WebException("t", WebExceptionStatus.Timeout)));
        }
        static CustomPresenceCollection NewCustomPresences()
        {
            return (CustomPresenceCollection)Activator.CreateInstance(typeof(CustomPresenceCollection), true);
        }

        [Fact]
        public void Custom_presence_texts_come_back_from_the_saved_settings()
        {
            CustomPresenceCollection saved = NewCustomPresences();
            Assert.True(saved.TryAdd("在开会", MainPresence.Busy));
            Assert.True(saved.TryAdd("吃饭去了 <&>", MainPresence.Away));
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(saved.ToString());

            CustomPresenceCollection loaded = NewCustomPresences();
            loaded.LoadXml(doc.DocumentElement);

            Assert.Equal(2, loaded.Count);
            Assert.Equal(MainPresence.Busy, loaded["在开会"]);
            Assert.Equal("吃饭去了 <&>", loaded[1].Desccription);
            Assert.Equal(MainPresence.Away, loaded[1].BasicPresence);
            Assert.False(loaded.Modified);
        }

        [Fact]
        public void Custom_presence_texts_stay_unique_and_unreadable_entries_are_skipped()
        {
            CustomPresenceCollection c = NewCustomPresences();
            Assert.True(c.TryAdd("a", MainPresence.Away));
            Assert.False(c.TryAdd("a", MainPresence.Busy));
            Assert.True(c.TryAdd("b", MainPresence.Busy));
            Assert.False(c.TryUpdate("b", "a", MainPresence.Busy));
            Assert.True(c.TryUpdate("b", "b", MainPresence.Away));
            Assert.Equal(MainPresence.Away, c["b"]);
            Assert.Equal(MainPresence.InValid, c["x"]);
            Assert.False(c.TryRemove("x"));
            Assert.True(c.Modified);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<CustomerPresences><CustomerPresence100>x</CustomerPresence100><Other>y</Other>"
                + "<CustomerPresenceAbc>z</CustomerPresenceAbc><CustomerPresence600>x</CustomerPresence600></CustomerPresences>");
            c.LoadXml(doc.DocumentElement);
            Assert.Equal(1, c.Count);
            Assert.Equal(MainPresence.Away, c["x"]);
        }
    }
}
