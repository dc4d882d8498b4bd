/*
 * Carries a user's activity feed. UserDynamics owns a list of UserDynamicsData records, created
 * empty the first time UserDynamicsList is read. Each record holds a link, a type, a reminder type
 * name, a reminder window name, a title and the CDATE string. Every field is a plain string stored
 * as assigned, without parsing or validation.
 */
using System;
using System.Collections.Generic;

namespace WelreTia.Blog
{
    /// <summary>
    /// 类
    /// </summary>
    public class UserDynamicsData
    {
        private string _url;

        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        private string _type;

        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// The CDATE property reads and writes this field, so the two differently spelled names
        /// refer to the same value.
        /// </summary>
        private string _CDATA;
        public string CDATE
        {
            get { return _CDATA; }
            set { _CDATA = value; }
        }


        private string _remindTypeName;

        public string RemindTypeName
        {
            get { return _remindTypeName; }
            set { _remindTypeName = value; }
        }

        private string _remindWindowName;

        public string RemindWindowName
        {
            get { return _remindWindowName; }
            set { _remindWindowName = value; }
        }

        private string _title;

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
    }

    public class UserDynamics
    {
        private IList<UserDynamicsData> _userDynamicsDataList;

        public IList<UserDynamicsData> UserDynamicsList
        {
            get
            {
                if (_userDynamicsDataList == null)
                    _userDynamicsDataList = new List<UserDynamicsData>();
                return _userDynamicsDataList;
            }
            set { _userDynamicsDataList = value; }
        }
    }
}
