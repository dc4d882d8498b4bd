/*
 * Downloads the user's mobile address book page by page into User.MobilePhoneBook. GetAddressBook
 * checks the PhoneBook sub-service and queues one thread-pool work item per page.
 * GetAddressBookThread requests that page and parses the XML reply. It merges the contacts under a
 * static lock and then queues the next page, so pages run one after another. The book is cleared
 * on page 1 and saved locally only after the last page.
 */
using System;
using System.Xml;
using System.Net;
using System.IO;
using System.Threading;
using Zenmevio.Utils;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;

namespace WelreTia
{
    public class MobilePhoneBookHelper
    {
        /// <summary>
        /// Filled in GetAddressBookThread; for example, page 3 yields
        /// "{url}?Platform=PC&amp;Version=2.0&amp;Page=3&amp;PageSize=200&amp;ContactType=Mobile".
        /// </summary>
        private const string GetAddressBookUri = "{0}?Platform={1}&Version={2}&Page={3}&PageSize={4}&ContactType={5}";

        /// <summary>
        /// Static, so every call for every user is serialized while the book is cleared and merged.
        /// </summary>
        private static readonly object syncObj = new object();

        private const string PageSize = "200";

        private const string version = "2.0";

        private const string ContactType = "Mobile";
        /// <summary>
        /// 获取手机的通讯录
        /// </summary>
        /// <param name="page">页数</param>
        public static void GetAddressBook(User _user, int page)
        {
            // This check repeats for every page, because each later page also goes through this
            // method.
            if (!_user.ValueAddedService.HasSubServices(EnumServices.PhoneBook))
            {
                return;
            }

            Parameter p = new Parameter(_user, page);
            // The user and page travel in one Parameter object because the WaitCallback takes a
            // single object argument.
            ThreadPool.QueueUserWorkItem(new WaitCallback(GetAddressBookThread), p);
        }
        public static void GetAddressBookThread(object obj)
        {
            Parameter p = obj as Parameter;

            if (p == null)
            {
                return;
            }

            User _user = p.user;
            int page = p.page;

            // Page numbering starts at 1, so zero or a negative page ends the chain before any
            // request.
            if (_user == null || page < 1)
            {
                return;
            }

            string url = _user.Configuration.SystemSetting.ServerUriSetting.GetAddressBookInfo;

            string _url = string.Format(GetAddressBookUri, url, "PC", version, page, PageSize, ContactType);

            try
            {
                HttpWebRequest req = ConnectionFactory.CreateHttpWebRequest(_url, _user, false, true);
                req.ContentLength = 0;
                using (HttpWebResponse res = (HttpWebResponse)req.GetResponse())
                {
                    if (res.StatusCode == HttpStatusCode.OK)
                    {
                        using (Stream stream = res.GetResponseStream())
                        {
                            XmlDocument doc = new XmlDocument();
                            doc.Load(stream);
                            XmlNode results = doc.SelectSingleNode("results");
                            // Reads .Value directly, so a missing status-code attribute throws
                            // InvalidOperationException, which the catch below logs. A status
                            // other than 200 ends the chain without changing the book.
                            int statusCode = XmlHelper.ReadXmlAttributeInt32(results, "status-code").Value;
                            if (statusCode == 200)
                            {
                                XmlNode contacts = results.SelectSingleNode("contacts");
                                int? pageCount = XmlHelper.ReadXmlAttributeInt32(contacts, "page-count");
                                int? current_Page = XmlHelper.ReadXmlAttributeInt32(contacts, "current-page");
                                // Without both paging attributes, the code cannot tell whether
                                // more pages exist, so it stops here without merging or asking for
                                // more.
                                if ((!pageCount.HasValue) || (!current_Page.HasValue))
                                    return;

                                XmlNodeList contactlist = contacts.SelectNodes("contact");

                                // When the book's Version already equals the constant "2.0", this
                                // page's contacts are skipped, but the paging below still
                                // continues.
                                if ((contactlist != null) && (version != _user.MobilePhoneBook.Version))
                                {
                                    lock (syncObj)
                                    {
                                        // Only page 1 clears the book; later pages are asked for
                                        // only once the page before them is merged.
                                        if (current_Page.Value == 1)
                                        {
                                            _user.MobilePhoneBook.Clear();
                                        }

                                        foreach (XmlNode node in contactlist)
                                        {
                                            string name = XmlHelper.ReadXmlAttributeString(node, "name");
                                            string mobileno = XmlHelper.ReadXmlAttributeString(node, "mobile-no");
                                            string mobilenohome = XmlHelper.ReadXmlAttributeString(node, "mobile-no-home");
                                            string mobilenobusiness = XmlHelper.ReadXmlAttributeString(node, "mobile-no-business");

                                            _user.MobilePhoneBook.Add(name, mobileno, mobilenohome, mobilenobusiness);
                                        }

                                        // Both values were checked for HasValue above, so this
                                        // lifted comparison is a plain integer comparison. For
                                        // example, pageCount 3 saves only after page 3 is merged.
                                        if (current_Page == pageCount)
                                        {
                                            // The saved version comes from PersonalInfo.Version,
                                            // not from the constant used in the skip check above.
                                            _user.MobilePhoneBook.Version = _user.PersonalInfo.Version;
                                            _user.MobilePhoneBook.SavePhoneBookToLocal();
                                        }
                                    }
                                }
                                if (current_Page.Value < pageCount.Value)
                                {
                                    // The next page is queued once this one is merged, so page 1's
                                    // clear never removes a later page's contacts.
                                    GetAddressBook(_user, current_Page.Value + 1);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Network, HTTP or XML failures are logged and end the chain. Contacts merged from
                // earlier pages stay in memory, but they are not saved, because saving happens
                // only on the last page.
                ClientLogger.WriteException(e);
            }
        }
        /// <summary>
        /// Holds the user and page number for the thread-pool callback; both fields are readonly
        /// after construction.
        /// </summary>
        private class Parameter
        {
            public readonly User user;
            public readonly int page;
            public Parameter(User user, int page)
            {
                this.user = user;
                this.page = page;
            }
        }
    }
}
