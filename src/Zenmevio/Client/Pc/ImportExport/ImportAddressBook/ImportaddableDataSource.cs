/*
 * Two value types hold the results of an address-book import. ErrorItem pairs a name and mobile
 * number with a reason text. ImportItem holds one contact's fields plus an integer tag, and its
 * ToString builds a one-line summary from those fields.
 */
using Zenmevio.Common;

namespace Zenmevio.Client.Pc.ImportExport.ImportAddressBook
{
    public struct ErrorItem
    {
        public string _name;
        public string _mob;
        public string _reason;

        public ErrorItem(string name, string mob, string reason)
        {
            this._name = name;
            this._mob = mob;
            this._reason = reason;
        }
    }
    public struct ImportItem
    {
        public string name;
        public string mob1;
        public string mob2;
        public string mob3;
        public string title;
        public string company;
        public string companyadr;
        public string homeadr;
        public string phonehome;

        public string phonework;
        public string email;

        public int tag;

        /// <summary>
        /// The summary gives the name, then the company, then only the first non-empty mobile of
        /// mob1, mob2 and mob3, then the email, and it skips empty parts. With name "Li", no
        /// company, an empty mob1, mob2 "139" and email "e", it yields "Li 139  e", with two
        /// spaces, because the mobile's trailing space meets the email's leading one.
        /// </summary>
        public override string ToString()
        {
            // A null name leaves the builder empty at the start, so the summary then begins with
            // the separator space of the first part that is present.
            System.Text.StringBuilder sb = new System.Text.StringBuilder(name);
            if (!string.IsNullOrEmpty(company))
            {
                sb.Append(" ");
                sb.Append(company);
                sb.Append(" ");
            }
            if (!string.IsNullOrEmpty(mob1))
            {
                sb.Append(" ");
                sb.Append(mob1);
                sb.Append(" ");
            }
            else if (!string.IsNullOrEmpty(mob2))
            {
                sb.Append(" ");
                sb.Append(mob2);
                sb.Append(" ");
            }
            else if (!string.IsNullOrEmpty(mob3))
            {
                sb.Append(" ");
                sb.Append(mob3);
                sb.Append(" ");
            }
            if (!string.IsNullOrEmpty(email))
            {
                sb.Append(" ");
                sb.Append(email);
            }
            return sb.ToString();
        }
    }
}
