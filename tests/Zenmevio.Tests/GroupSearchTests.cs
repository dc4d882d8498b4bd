using System.Runtime.Serialization;
using WelreTia;
using Xunit;
using Zenmevio.Client.Pc;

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
            return (User)FormatterServices.GetUninitializedObject(typeof(User));
        }

        [Fact]
        public void Search_reply_becomes_a_page_of_groups_with_the_total()
        {
            PersonalGroupSearchResult result = WelreTia.PersonalGroupManager.ParseSearchGroupResult(Owner(), 
                "<results><groups total-count=\"23\" page-size=\"20\">"
                + "<group uri=\"sip:PG800001@im.example\" name=\"Tea Club\" category=\"12\" member-count=\"3\" limit-member-count=\"100\" valid-type=\"2\" hot-percent=\"40\"/>"
                + "<group uri=\"sip:PG800002@im.example\" name=\"Chess\" valid-type=\"3\"/>"
                + "<group name=\"no uri, skipped\"/>"
                + "</groups></results>");

            Assert.Equal(23, result.TotalCount);
            Assert.Equal(20, result.PageSize);
            Assert.Equal(2, result.Result.Count);
            PersonalGroup tea = result.Result[0];
            Assert.Equal("sip:PG800001@im.example", tea.Uri.Raw);
            Assert.Equal("Tea Club", tea.GroupInfo.Name.Value);
            Assert.Equal("12", tea.GroupInfo.Category.Value);
            Assert.Equal(3, tea.GroupInfo.MembersCount);
            Assert.Equal(100, tea.GroupInfo.LimitMemberCount);
            Assert.Equal(PersonalGroupValidateType.AllRejct, tea.GroupInfo.ValidateType.Value);
            Assert.Equal(40, tea.GroupInfo.GetHotPercent.Value);
            Assert.Equal(PersonalGroupValidateType.NeedValidate, result.Result[1].GroupInfo.ValidateType.Value);
        }

        [Fact]
        public void Empty_reply_is_no_result_and_missing_total_counts_the_page()
        {
            PersonalGroupSearchResult empty = WelreTia.PersonalGroupManager.ParseSearchGroupResult(Owner(), "");
            Assert.Equal(0, empty.TotalCount);
            Assert.Empty(empty.Result);

            PersonalGroupSearchResult one = WelreTia.PersonalGroupManager.ParseSearchGroupResult(Owner(), "<results><groups><group uri=\"sip:PG800001@im.example\" name=\"Tea Club\"/></groups></results>");
            Assert.Equal(1, one.TotalCount);
        }

        [Theory]
        [InlineData("800001", true)]
        [InlineData("", false)]
        [InlineData("12345", false)]
        [InlineData("1234567890123", false)]
        [InlineData("80000a", false)]
        public void Group_number_is_six_to_twelve_digits(string id, bool good)
        {
            Assert.Equal(good, PGSearchStepOneControl.CheckGroupId(id) == null);
        }
    }
}
