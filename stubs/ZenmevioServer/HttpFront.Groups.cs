// ZenmevioServer, a local stand-in for the navigator, sign-in and SIPC servers, for tests and tries.
// Personal groups over HTTP: the group categories (the create and settings dialogs' lists) and the
// no-responsibility declaration a user agrees to before creating a group.
using System;

namespace ZenmevioServer
{
    public partial class Server
    {
        /// <summary>
        /// The categories as PersonalGroupManager.LoadGroupCategoryXmlNode reads them: category
        /// (id, name) with its sub-categories.
        /// </summary>
        private const string GroupCategories =
            "<categories version=\"1\">"
            + "<category id=\"1\" name=\"Hobbies\"><category id=\"11\" name=\"Games\"/><category id=\"12\" name=\"Tea and food\"/></category>"
            + "<category id=\"2\" name=\"Work\"><category id=\"21\" name=\"Colleagues\"/><category id=\"22\" name=\"Trade\"/></category>"
            + "</categories>";

        private const string GroupDeclaration =
            "A group's owner answers for what its members share in it. The service keeps no copy of a group's messages.";

        private HttpAnswer PersonalGroups(string path)
        {
            if (path.Equals("/pg/category.aspx", StringComparison.OrdinalIgnoreCase))
            {
                return new HttpAnswer(200, "OK", GroupCategories);
            }
            if (path.Equals("/pg/declaration.aspx", StringComparison.OrdinalIgnoreCase))
            {
                return new HttpAnswer(200, "OK", GroupDeclaration);
            }
            return new HttpAnswer(404, "Not Found", string.Empty);
        }
    }
}
