/*
 * Plain data holders for a group search: PersonalGroupSearchResult carries one page of
 * PersonalGroup objects with the page size and the overall match count, and
 * PersonalGroupSearchResultView carries one result row as display strings.
 */
using System;
using System.Collections.Generic;

namespace WelreTia
{
    public class PersonalGroupSearchResult
    {
        /// <summary>
        /// Result stays null until assigned; nothing here ties its Count to PageSize or TotalCount.
        /// </summary>
        private List<PersonalGroup> _result;
        public List<PersonalGroup> Result
        {
            get { return _result; }
            set { _result = value; }
        }
        private int _pageSize;
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }
        private int _totalCount;
        public int TotalCount
        {
            get { return _totalCount; }
            set { _totalCount = value; }
        }
    }
    public class PersonalGroupSearchResultView
    {
        private String _verifyMethod;
        public String VerifyMethod
        {
            get { return _verifyMethod; }
            set { _verifyMethod = value; }
        }
        /// <summary>
        /// Member count and hot value are kept as strings, so any numeric comparison has to parse
        /// them first.
        /// </summary>
        private String _groupMemberCount;
        public String GroupMemberCount
        {
            get { return _groupMemberCount; }
            set { _groupMemberCount = value; }
        }
        private String _groupID;
        public String GroupID
        {
            get { return _groupID; }
            set { _groupID = value; }
        }
        private String _groupHot;
        public String GroupHot
        {
            get { return _groupHot; }
            set { _groupHot = value; }
        }
        private String _groupName;
        public String GroupName
        {
            get { return _groupName; }
            set { _groupName = value; }
        }
        private String _groupCategory;
        public String GroupCategory
        {
            get { return _groupCategory; }
            set { _groupCategory = value; }
        }

    }
}
