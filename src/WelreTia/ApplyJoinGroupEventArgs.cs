/*
 * Carries an application to join a personal group: the applicant's Uri, name and description, and
 * the target group. Values come only through the constructor, and the internal setters keep them
 * read-only outside the assembly.
 */
using System;

namespace WelreTia
{
    public class ApplyJoinGroupEventArgs:EventArgs
    {
        private string _memberUri;
        private PersonalGroup _group;
        private string _name;
        private string _description;

        /// <summary>
        /// The first argument becomes MemberUri, and the group comes last, so callers pass uri,
        /// name, description, then group.
        /// </summary>
        public ApplyJoinGroupEventArgs(string uri, string name, string description,PersonalGroup group)
        {
            _memberUri = uri;
            _name = name;
            _description = description;
            _group = group;
        }

        public string MemberUri
        {
            get { return _memberUri; }
            internal set { _memberUri = value; }
        }

        public string Name
        {
            get { return _name; }
            internal set { _name = value; }
        }

        public string Description
        {
            get { return _description; }
            internal set { _description = value; }
        }

        public PersonalGroup Group
        {
            get { return _group; }
            internal set { _group = value; }
        }
    }
}
