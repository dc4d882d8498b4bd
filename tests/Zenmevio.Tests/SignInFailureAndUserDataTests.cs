/*
 * Exercises how sign-in failures become the code and text shown to the user, and which network
 * failures are retried. It also checks how user-owned data is stored and merged: custom presence
 * texts saved to and loaded from XML, a contact detail the user overrides locally, a pending
 * setting edit, and a buddy's ring-back tone read from presence XML. Failures are built by hand
 * with a chosen stage and exception type, because the shown code and text depend on both.
 */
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
    /// configuration download retries), the user's own presence texts,
    /// local overrides of a contact's details and a buddy's ring-back tone.
    /// </summary>
    public class SignInFailureAndUserDataTests
    {
        /// <summary>
        /// Sets Stage and ExType after construction. The code and text the tests read come from
        /// these two fields together with the inner exception, so each test chooses all three.
        /// </summary>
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
            // RetriveUri yields business code 1002 and a refused connection yields error code
            // 1602. The shown text formats the two written side by side, 10021602, followed by a
            // full stop, into the code message.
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
            // Status 404 from SIP-C registration is mapped to a dedicated service-closed message
            // and keeps 404 as its error code.
            LoginException closed = Failure(LoginStage.SipcRegister, ExceptionType.SipCException, new SipCException(404, "closed"));
            Assert.Equal(StringTable.MsgLoginServiceClosed, closed.PlainText);
            Assert.Equal(404, closed.ErrorCode);

            // Other statuses get a leading 2, so 486 becomes 2486, and the text carries it after
            // the SipcAuth stage code, giving 10052486.
            LoginException busy = Failure(LoginStage.SipcAuth, ExceptionType.SipCException, new SipCException(486, "busy"));
            Assert.Contains("10052486", busy.PlainText);
            Assert.Equal(2486, busy.ErrorCode);
        }

        [Fact]
        public void Failure_of_an_unexpected_kind_keeps_a_marker_code()
        {
            // When the inner exception does not match the declared type or is missing, a fixed
            // code follows the stage code: 1999 for web failures, 2999 for SIP-C failures and 1805
            // for XML failures.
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
            // Timeouts and failed name lookups are retried, while a refused connection and a null
            // exception are not.
            Assert.True(ExceptionHandler.IsRetryNeeded(new WebException("t", WebExceptionStatus.Timeout)));
            Assert.True(ExceptionHandler.IsRetryNeeded(new WebException("d", WebExceptionStatus.NameResolutionFailure)));
            Assert.False(ExceptionHandler.IsRetryNeeded(new WebException("c", WebExceptionStatus.ConnectFailure)));
            Assert.False(ExceptionHandler.IsRetryNeeded(null));
            // HandleWebException maps null to 1629 and a timeout to 1604.
            Assert.Equal(1629, ExceptionHandler.HandleWebException(null));
            Assert.Equal(1604, ExceptionHandler.HandleWebException(new WebException("t", WebExceptionStatus.Timeout)));
        }
        /// <summary>
        /// The constructor is not public, so the collection is created by reflection with nonPublic
        /// set to true, and each call returns an empty collection.
        /// </summary>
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
            // ToString writes the collection as XML, and parsing it back shows that the markup
            // characters in the second text were escaped.
            doc.LoadXml(saved.ToString());

            CustomPresenceCollection loaded = NewCustomPresences();
            // Loading leaves Modified false, and entries keep their order, so index 1 is the
            // second text added.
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
            // Texts act as keys: a second add of the same text fails whatever its presence, and
            // renaming b to the taken text a fails. Keeping the same text and changing only the
            // presence succeeds.
            Assert.False(c.TryAdd("a", MainPresence.Busy));
            Assert.True(c.TryAdd("b", MainPresence.Busy));
            Assert.False(c.TryUpdate("b", "a", MainPresence.Busy));
            Assert.True(c.TryUpdate("b", "b", MainPresence.Away));
            Assert.Equal(MainPresence.Away, c["b"]);
            // An unknown text reads as MainPresence.InValid rather than throwing, and removing it
            // reports false.
            Assert.Equal(MainPresence.InValid, c["x"]);
            Assert.False(c.TryRemove("x"));
            Assert.True(c.Modified);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<CustomerPresences><CustomerPresence100>x</CustomerPresence100><Other>y</Other>"
                + "<CustomerPresenceAbc>z</CustomerPresenceAbc><CustomerPresence600>x</CustomerPresence600></CustomerPresences>");
            // LoadXml replaces the earlier entries, and of the four children only the first is
            // kept, as the text x with presence Away. A child with another name or a non-numeric
            // suffix is skipped, and the later x entry does not add a second item.
            c.LoadXml(doc.DocumentElement);
            Assert.Equal(1, c.Count);
            Assert.Equal(MainPresence.Away, c["x"]);
        }
        [Fact]
        public void A_local_override_of_a_contact_detail_wins_and_asks_again_when_the_contact_changes_it()
        {
            // A value set only by the contact carries no user-set data.
            ContactInfoItem<string> name = new ContactInfoItem<string>("Tom");
            Assert.Equal("Tom", name.Value);
            Assert.False(name.HasUserSetData);

            // Cloning returns a new item and leaves name unchanged, and the user's value takes
            // over Value.
            ContactInfoItem<string> mine = name.CloneWithUserSetValue("Tommy", string.Empty);
            Assert.Equal("Tommy", mine.Value);
            Assert.False(mine.ShouldPrompt);

            // When the contact changes the detail, the user's value still wins, but ShouldPrompt
            // asks whether to keep it. AcceptUserSetData keeps it and clears the prompt.
            ContactInfoItem<string> changed = mine.CloneWithContactSetValue("Thomas");
            Assert.Equal("Tommy", changed.Value);
            Assert.True(changed.ShouldPrompt);
            changed.AcceptUserSetData();
            Assert.False(changed.ShouldPrompt);

            // OverrideUserSetData drops the local value in favour of the contact's, and an empty
            // user value never counts as user-set data.
            changed.OverrideUserSetData();
            Assert.Equal("Thomas", changed.Value);
            Assert.False(name.CloneWithUserSetValue(string.Empty, string.Empty).HasUserSetData);
        }

        [Fact]
        public void A_pending_setting_edit_counts_only_when_it_differs_and_can_be_dropped()
        {
            // The int converts implicitly into a ProposedData whose original value is 5.
            ProposedData<int> minutes = 5;
            Assert.False(minutes.HasProposedValue);
            // Setting the original value again records no proposal, but 7 does. The cast and Value
            // then read 7 while OriginalValue stays 5, until RemoveProposedValue restores it.
            minutes.Value = 5;
            Assert.False(minutes.HasProposedValue);
            minutes.Value = 7;
            Assert.True(minutes.HasProposedValue);
            Assert.Equal(7, (int)minutes);
            Assert.Equal(5, minutes.OriginalValue);
            minutes.RemoveProposedValue();
            Assert.Equal(5, minutes.Value);
        }

        [Fact]
        public void A_buddys_ring_back_tone_is_read_from_its_presence_node()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<tone><tone-name>Song</tone-name><singer>Ann</singer><price>x</price>"
                + "<download-times>12</download-times><tone-valid>1</tone-valid><unknown>y</unknown></tone>");
            CrbtToBuddy tone = new CrbtToBuddy();
            // A new tone is invalid until a node has been loaded into it.
            Assert.False(tone.IsValid());

            // Each known child element fills one property. The unreadable price leaves Price at 0,
            // and the unknown element is ignored.
            tone.TryLoadXmlNode(doc.DocumentElement);

            Assert.True(tone.IsValid());
            Assert.Equal("Song", tone.ToneName);
            Assert.Equal("Ann", tone.Singer);
            Assert.Equal(0d, tone.Price);
            Assert.Equal(12, tone.DownloadTimes);
            Assert.True(tone.IsExpired);
        }

        [Fact]
        public void A_ring_back_tone_name_and_link_with_an_ampersand_are_read_as_text()
        {
            XmlDocument doc = new XmlDocument();
            // Entity-escaped ampersands come back as plain characters, so the properties hold each
            // element's text, not its raw markup.
            doc.LoadXml("<tone><tone-name>Rock &amp; Roll</tone-name><prelisten-url>http://127.0.0.1/crbt?id=7&amp;fmt=wma</prelisten-url></tone>");
            CrbtToBuddy tone = new CrbtToBuddy();
            tone.TryLoadXmlNode(doc.DocumentElement);
            Assert.Equal("Rock & Roll", tone.ToneName);
            Assert.Equal("http://127.0.0.1/crbt?id=7&fmt=wma", tone.Url);
        }
    }
}
