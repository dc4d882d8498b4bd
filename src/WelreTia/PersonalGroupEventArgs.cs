/*
 * Base event payload holding one personal group, set by the constructor and read-only;
 * GroupMemberIdentifyEventArgs derives from it to add identity details.
 */
using System;

namespace WelreTia
{
    /// <summary>
    /// PersonalGroup相关事件参数
    /// </summary>
    public class PersonalGroupEventArgs:EventArgs
    {
        private PersonalGroup _group;

        public PersonalGroupEventArgs(PersonalGroup personalGroup)
        {
            _group = personalGroup;
        }

        /// <summary>
        /// PersonalGroup
        /// </summary>
        public PersonalGroup PersonalGroup
        {
            get { return _group; }
        }
    }
}
