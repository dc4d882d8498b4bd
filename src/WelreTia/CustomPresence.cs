/*
 * Pairs a user-written status description with the basic presence it stands for. Equality, hashing
 * and the text form all use both fields.
 */
using System;

namespace WelreTia
{
    /// <summary>
    /// 自定义状态
    /// </summary>
    public class CustomPresence
    {
        Zenmevio.Common.MainPresence _basicPresence;
        string _desc;

        /// <summary>
        /// Null descriptions are rejected here and in the setter, so _desc is never null after
        /// construction.
        /// </summary>
        public CustomPresence(string desc, Zenmevio.Common.MainPresence basicPresence)
        {
            if (desc == null)
            {
                throw new ArgumentNullException("desc");
            }
            _desc = desc;
            _basicPresence = basicPresence;
        }

        public Zenmevio.Common.MainPresence BasicPresence
        {
            get { return _basicPresence; }
            set { _basicPresence = value; }
        }

        public string Desccription
        {
            get { return _desc; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                _desc = value;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is CustomPresence)
            {
                CustomPresence pres = (CustomPresence)obj;
                // Two entries match only when both the description, compared as strings through
                // object.Equals, and the basic presence are equal.
                return object.Equals(_desc, pres._desc) && object.Equals(_basicPresence, pres._basicPresence);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Both inputs are fields that Equals compares, so equal objects always get equal
            // hashes.
            int code = _basicPresence.GetHashCode();
            if (_desc != null)
            {
                code &= _desc.GetHashCode();
            }
            return code;
        }

        public override string ToString()
        {
            // Example: description Meeting with basic presence Busy formats as Meeting(Busy).
            return string.Format("{0}({1})", _desc, _basicPresence);
        }
    }
}
