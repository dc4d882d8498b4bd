/*
 * Checks the group search from several sides: ParseSearchGroupResult turning a PGSearchGroup reply
 * into a PersonalGroupSearchResult of totals and groups, the search form's result page after an
 * empty reply, the CheckGroupId number rule, and a server answering searches over a raw SIPC
 * connection. Owner supplies the User that parsed groups belong to. Client wraps RawSipc so that
 * each search sends one request and reads the reply through the same parser the other tests use.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using WelreTia;
using Xunit;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Pc;
using ZenmevioServer;

namespace Zenmevio.Tests
{
    /// <summary>
    /// The group search: the PGSearchGroup reply read into a page of groups, and the group number
    /// rule of the search dialog's first step.
    /// </summary>
    public class GroupSearchTests
    {
        // the groups of a reply only need an owner to belong to; a signed-in User needs the settings files
        static User Owner()
        {
            // GetUninitializedObject runs no constructor, so every field of this User keeps its
            // default; this works only while parsing never reads the owner's state.
            return (User)FormatterServices.GetUninitializedObject(typeof(User));
        }

        [Fact]
        public void Search_reply_becomes_a_page_of_groups_with_the_total()
        {
            // The third group has no uri and is dropped, so three group elements give a list of
            // two; total-count and page-size come from the groups element itself, not from
            // counting.
            PersonalGroupSearchResult result = WelreTia.PersonalGroupManager.ParseSearchGroupResult(Owner(), 
                "<results><groups total-count=\"23\" page-size=\"20\">"
                + "<group uri=\"sip:PG800001@im.example\" name=\"Tea Club\" category=\"12\" member-count=\"3\" limit-member-count=\"100\" valid-type=\"2\" hot-percent=\"40\"/>"
                + "<group uri=\"sip:PG800002@im.example\" name=\"Chess\" valid-type=\"3\"/>"
                + "<group name=\"no uri, skipped\"/>"
                + "</groups></results>");

            Assert.Equal(23, result.TotalCount);
            Assert.Equal(20, result.PageSize);
            Assert.Equal(2, result.Result.Count);
            WelreTia.PersonalGroup tea = result.Result[0];
            Assert.Equal("sip:PG800001@im.example", tea.Uri.Raw);
            Assert.Equal("Tea Club", tea.GroupInfo.Name.Value);
            Assert.Equal("12", tea.GroupInfo.Category.Value);
            Assert.Equal(3, tea.GroupInfo.MembersCount);
            Assert.Equal(100, tea.GroupInfo.LimitMemberCount);
            // valid-type 2 reads as AllRejct, and 3 (the second group, checked below) reads as
            // NeedValidate.
            Assert.Equal(PersonalGroupValidateType.AllRejct, tea.GroupInfo.ValidateType.Value);
            Assert.Equal(40, tea.GroupInfo.GetHotPercent.Value);
            Assert.Equal(PersonalGroupValidateType.NeedValidate, result.Result[1].GroupInfo.ValidateType.Value);
        }

        [Fact]
        public void Empty_reply_is_no_result_and_missing_total_counts_the_page()
        {
            // An empty string is not XML, yet the parser still returns a result with a zero total
            // and an empty list instead of throwing.
            PersonalGroupSearchResult empty = WelreTia.PersonalGroupManager.ParseSearchGroupResult(Owner(), "");
            Assert.Equal(0, empty.TotalCount);
            Assert.Empty(empty.Result);

            PersonalGroupSearchResult one = WelreTia.PersonalGroupManager.ParseSearchGroupResult(Owner(), "<results><groups><group uri=\"sip:PG800001@im.example\" name=\"Tea Club\"/></groups></results>");
            // Without a total-count attribute the total falls back to the number of groups parsed,
            // here 1.
            Assert.Equal(1, one.TotalCount);
            // what the reply leaves out reads as empty, and joining as needing approval
            Assert.Equal(string.Empty, one.Result[0].GroupInfo.Introduce.Value);
            Assert.Equal(string.Empty, one.Result[0].GroupInfo.Category.Value);
            Assert.Equal(PersonalGroupValidateType.NeedValidate, one.Result[0].GroupInfo.ValidateType.Value);
        }

        [Fact]
        public void A_search_that_finds_nothing_says_so_on_the_result_page()
        {
            // A real User over MemoryPersistentManager, reached through two stubs: the framework
            // answers get_AccountManager with the account stub, which answers get_CurrentUser with
            // this user, and every other member answers null.
            User alice = new User(new MemoryPersistentManager());
            IUserAccountManager accounts = HistoryJobTests.Stub<IUserAccountManager>((name, args) => name == "get_CurrentUser" ? alice : null);
            IFrameworkWindow framework = HistoryJobTests.Stub<IFrameworkWindow>((name, args) => name == "get_AccountManager" ? accounts : null);
            using (SearchPersonalGroupForm form = new SearchPersonalGroupForm(framework))
            {
                // as Next makes the page after sending the search, whose reply can be out before the page is
                form.m_ucSearchStepTwo = new PGSearchStepTwoControl(framework, new AsyncBizOperation(), form);
                form.m_ucSearchStepTwo.updateSearchResultGrid(null);
                // A parsed reply with a zero total is put in ContextForBiz of the form's own bz by
                // reflection, and the private bz_Successed handler is then invoked directly, as if
                // that operation had finished.
                typeof(AsyncBizOperation).GetProperty("ContextForBiz").SetValue(form.bz, WelreTia.PersonalGroupManager.ParseSearchGroupResult(Owner(), "<results><groups total-count=\"0\" page-size=\"20\"/></results>"), null);
                typeof(SearchPersonalGroupForm).GetMethod("bz_Successed", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(form, new object[] { form.bz, EventArgs.Empty });
                // lblResult is private, so its text is read by reflection after the handler has
                // run.
                var label = (System.Windows.Forms.Control)typeof(PGSearchStepTwoControl).GetField("lblResult", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form.m_ucSearchStepTwo);
                Assert.Equal("没有找到符合条件的群", label.Text);
            }
        }

        [Theory]
        [InlineData("800001", true)]
        [InlineData("", false)]
        [InlineData("12345", false)]
        [InlineData("1234567890123", false)]
        [InlineData("80000a", false)]
        public void Group_number_is_six_to_twelve_digits(string id, bool good)
        {
            // CheckGroupId returns null for an accepted number and a non-null value otherwise: six
            // digits pass, while empty, five digits, thirteen digits and a letter all fail.
            Assert.Equal(good, PGSearchStepOneControl.CheckGroupId(id) == null);
        }

        [Fact]
        public void Stand_in_server_answers_the_search_by_number_and_by_keyword()
        {
            using (Server server = StandIn.NewServer())
            {
                // The client connects to the server's Port, so the server must be started first;
                // both using blocks close them even when an assert fails.
                server.Start();
                using (Client alice = new Client(server.Port))
                {
                    alice.SignIn("900001", "alice-pw");

                    // The body builder takes a group number, a keyword, a third value and paging
                    // of 0 and 20; a search by number fills only the first.
                    PersonalGroupSearchResult byId = alice.Search(WelreTia.PersonalGroupManager.SearchGroupRequestBody("800001", null, null, 0, 20));
                    Assert.Equal(1, byId.TotalCount);
                    Assert.Equal("Tea Club", byId.Result[0].GroupInfo.Name.Value);

                    // The lower-case keyword "tea" still finds the group named "Tea Club", so the
                    // server's match here does not depend on case.
                    PersonalGroupSearchResult byKeyword = alice.Search(WelreTia.PersonalGroupManager.SearchGroupRequestBody(null, "tea", "", 0, 20));
                    Assert.Equal(1, byKeyword.TotalCount);
                    Assert.Equal("sip:PG800001@im.example", byKeyword.Result[0].Uri.Raw);

                    // A number with no group still gets status 200 (Search asserts it), with a
                    // zero total and an empty list.
                    PersonalGroupSearchResult none = alice.Search(WelreTia.PersonalGroupManager.SearchGroupRequestBody("999999", null, null, 0, 20));
                    Assert.Equal(0, none.TotalCount);
                    Assert.Empty(none.Result);
                }
            }
        }

        /// <summary>A raw SIPC connection; Search sends S PGSearchGroup.</summary>
        class Client : RawSipc
        {
            public Client(int port) : base(port)
            {
            }

            public PersonalGroupSearchResult Search(string body)
            {
                // Any status other than 200 fails the test before the body is parsed.
                SipcResponse rsp = Service("PGSearchGroup", body);
                Assert.Equal(200, rsp.StatusCode);
                return WelreTia.PersonalGroupManager.ParseSearchGroupResult(Owner(), rsp.Body);
            }
        }
    }
}
