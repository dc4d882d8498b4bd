/*
 * Filters a user's contacts by a lowercased keyword and caches the last keyword and result, so
 * that a longer keyword narrows the previous matches instead of rescanning the whole list. The
 * one-argument GetMatchContacts picks the source collection, and the two-argument overload filters
 * it and stores the new cache. Clear, ClearKeyWord or ClearResult each send the next search back
 * to the full list.
 */
using System;

namespace WelreTia
{
    /// <summary>
    /// 联系人搜索类
    /// </summary>
    public class ContactMatchHelper
    {
        /// <summary>
        /// Matches from the most recent filtering pass; an empty collection means there is nothing
        /// to narrow from.
        /// </summary>
        private ContactCollection _lastResult;
        /// <summary>
        /// Lowercased keyword that produced _lastResult.
        /// </summary>
        private String _lastKeyWord;
        private User _user;

        /// <summary>
        /// 联系人匹配辅助类
        /// </summary>
        /// <param name="user">将要匹配的用户</param>
        public ContactMatchHelper(User user)
        {
            _user = user;
            _lastResult = new ContactCollection();
        }

        /// <summary>
        /// 按关键字进行匹配
        /// </summary>
        /// <param name="keyWord">关键字</param>
        /// <returns>匹配的联系人</returns>
        public ContactCollection GetMatchContacts(String keyWord)
        {
            // keyWord must not be null, since ToLower runs before any check.
            keyWord = keyWord.ToLower();
            // Narrowing is used only when the new keyword extends the old one: after "ab", "abc"
            // searches the cached matches, while "ac" or "a" goes back to the full contact list.
            if (_lastResult.Count != 0 && String.IsNullOrEmpty(_lastKeyWord) == false &&
                keyWord.StartsWith(_lastKeyWord))
            {
                return GetMatchContacts(_lastResult, keyWord);
            }
            return GetMatchContacts(_user.ContactList.Contacts, keyWord);
        }

        /// <summary>
        /// 按关键字进行匹配
        /// </summary>
        /// <param name="contacts">联系人集合</param>
        /// <param name="keyWord">关键字</param>
        /// <returns>匹配的联系人</returns>
        public ContactCollection GetMatchContacts(ContactCollection contacts, String keyWord)
        {
            ContactCollection matchedContacts = new ContactCollection();
            if (contacts == null || contacts.Count == 0)
            {
                return matchedContacts;
            }

            // An empty keyword returns the input collection itself, not a copy, and leaves the
            // cache untouched.
            if (String.IsNullOrEmpty(keyWord))
            {
                return contacts;
            }

            keyWord = keyWord.ToLower();

            // For "ab" then "abc", the else branch stores "abc" and re-enters this method with
            // _lastResult; the re-entry sees equal keywords, filters by "abc" and stores the
            // result, and this call stores that same result again.
            if (Object.ReferenceEquals(contacts, _lastResult) &&
                _lastResult.Count != 0 && String.IsNullOrEmpty(_lastKeyWord) == false &&
                keyWord.StartsWith(_lastKeyWord))
            {
                if (_lastKeyWord.CompareTo(keyWord) == 0)
                {
                    _lastKeyWord = String.Empty;
                    foreach (Contact contact in contacts)
                    {
                        // The Contains check drops duplicates in the source, so each contact
                        // appears once.
                        if ((matchedContacts.Contains(contact) == false) && contact.MatchSearch(keyWord))
                        {
                            matchedContacts.Add(contact);
                        }
                    }
                }
                else
                {
                    _lastKeyWord = keyWord;
                    matchedContacts = GetMatchContacts(_lastResult, keyWord);
                }

            }
            else
            {
                foreach (Contact contact in contacts)
                {
                    if ((matchedContacts.Contains(contact) == false) && contact.MatchSearch(keyWord))
                    {
                        matchedContacts.Add(contact);
                    }
                }
            }
            _lastKeyWord = keyWord;
            _lastResult = matchedContacts;
            matchedContacts.Sorted = true;
            return matchedContacts;
        }

        /// <summary>
        /// 清空已有的匹配信息
        /// </summary>
        public void Clear()
        {
            ClearKeyWord();
            ClearResult();
        }

        /// <summary>
        /// 清除关键字
        /// </summary>
        internal void ClearKeyWord()
        {
            _lastKeyWord = String.Empty;
        }

        /// <summary>
        /// 清除匹配结果
        /// </summary>
        internal void ClearResult()
        {
            _lastResult = new ContactCollection();
        }
    }
}
