/*
 * Filters a user's address book contacts by a lowercased keyword and reuses the previous result
 * when the new keyword extends the previous one. The single-argument overload picks which list to
 * search. The two-argument overload does the filtering and records the keyword and result. Clear
 * resets that state, so the next search starts from the full contact list.
 */
using System.Collections.Generic;
using WelreTia;

namespace Zenmevio.Client.Pc
{
    class AddressContactMatchHelper
    {
        /// <summary>
        /// While this is non-empty, a keyword that extends _lastKeyWord is matched against it
        /// instead of the whole address book.
        /// </summary>
        protected ICollection<AddressBookContact> _lastResult;
        protected string _lastKeyWord;
        protected User _user;

        /// <summary>
        /// 联系人搜索
        /// </summary>
        public AddressContactMatchHelper(User user)
        {
            _user = user;
            _lastResult = new List<AddressBookContact>();
        }
        #region 取得与搜索关键字匹配的联系人

        /// <summary>
        /// After "li" returns matches, "lin" starts with "li", so only those matches are scanned.
        /// "al" does not start with "li", so the full contact list is scanned.
        /// </summary>
        public ICollection<AddressBookContact> GetMatchContacts(string keyWord)
        {
            keyWord = keyWord.ToLower();
            if (_lastResult.Count != 0 && !string.IsNullOrEmpty(_lastKeyWord) && keyWord.StartsWith(_lastKeyWord))
            {
                return GetMatchContacts(_lastResult, keyWord);
            }
            return GetMatchContacts(_user.AddressBookList.Contacts, keyWord);
        }

        public ICollection<AddressBookContact> GetMatchContacts(ICollection<AddressBookContact> contacts, string keyWord)
        {
            ICollection<AddressBookContact> matchedContacts = new List<AddressBookContact>();

            if (contacts == null || contacts.Count == 0)
            {
                return matchedContacts;
            }
            // An empty keyword returns the given collection itself and leaves the stored keyword
            // and result unchanged.
            if (string.IsNullOrEmpty(keyWord))
            {
                return contacts;
            }
            keyWord = keyWord.ToLower();
            if (_lastResult.Count != 0 && !string.IsNullOrEmpty(_lastKeyWord) && keyWord.StartsWith(_lastKeyWord))
            {
                // This branch is reached when the same keyword is searched again or through the
                // recursive call below. It scans the given contacts directly.
                if (_lastKeyWord.CompareTo(keyWord) == 0)
                {
                    _lastKeyWord = string.Empty;
                    foreach (var contact in contacts)
                    {
                        if (!matchedContacts.Contains(contact) && contact.MatchSearch(keyWord))
                            matchedContacts.Add(contact);
                    }
                }
                else
                {
                    // Storing the keyword first makes the recursive call take the equal-keyword
                    // branch, so it scans _lastResult once.
                    _lastKeyWord = keyWord;
                    matchedContacts = GetMatchContacts(_lastResult, keyWord);
                }
            }
            else
            {
                foreach (var contact in contacts)
                {
                    // The Contains check means a contact listed twice in the source is returned
                    // once.
                    if (!matchedContacts.Contains(contact) && contact.MatchSearch(keyWord))
                        matchedContacts.Add(contact);
                }
            }
            // An empty result here makes the next search fall back to the full contact list.
            _lastKeyWord = keyWord;
            _lastResult = matchedContacts;
            return matchedContacts;
        }
        #endregion

        #region 辅助函数
        /// <summary>
        /// 清空搜索上下文
        /// </summary>
        public void Clear()
        {
            ClearKeyWord();
            ClearResult();
        }

        internal void ClearKeyWord()
        {
            _lastKeyWord = string.Empty;
        }

        internal void ClearResult()
        {
            _lastResult = new List<AddressBookContact>();
        }
        #endregion
    }
}
