/*
 * Keeps an ordered list of custom presences in which each description appears only once. Lookups
 * scan the list linearly by exact description. Every add, update, removal or clear raises the
 * Modified flag, and LoadXml lowers it again after loading. ToString writes each entry as an
 * element named CustomerPresence followed by the presence's integer value, and LoadXml reads that
 * same form, so a saved list can be reloaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using Zenmevio.Common;
namespace WelreTia
{
    public class CustomPresenceCollection : IEnumerable<CustomPresence>
    {
        /// <summary>
        /// The element-name prefix; LoadXml removes this many characters from each child name to
        /// reach the presence value.
        /// </summary>
        const string strNodeName = "CustomerPresence";
        List<CustomPresence> _customerPresences;
        bool _modified;

        public bool Modified
        {
            get { return _modified; }
            set { _modified = value; }
        }

        internal CustomPresenceCollection()
        {
            _customerPresences = new List<CustomPresence>();
            _modified = false;
        }

        #region 状态管理

        /// <summary>
        /// A description already in the list is refused, and both the list and the flag are left
        /// untouched.
        /// </summary>
        public bool TryAdd(string desc, MainPresence basicPresence)
        {
            if (Countains(desc))
            {
                return false;
            }
            _customerPresences.Add(new CustomPresence(desc, basicPresence));
            _modified = true;
            return true;
        }

        public bool TryUpdate(string oldDesc, string desc, MainPresence basicPresence)
        {
            int index = IndexOf(oldDesc);
            if (index < 0)
            {
                return false;
            }
            // Renaming to a description held by a different entry is refused. Keeping the same
            // description (desc1Index equal to index) is allowed, so only the presence changes.
            int desc1Index = IndexOf(desc);
            if (desc1Index >= 0 && index != desc1Index)
            {
                return false;
            }
            // The existing entry is changed in place and keeps its position in the list.
            _customerPresences[index].Desccription = desc;
            _customerPresences[index].BasicPresence = basicPresence;
            _modified = true;
            return true;
        }

        public bool Countains(string desc)
        {
            return IndexOf(desc) >= 0;
        }

        public int IndexOf(string desc)
        {
            // The first match wins, using ordinal string equality; a null desc never matches
            // because entries never hold null.
            for (int i = 0; i < _customerPresences.Count; i++)
            {
                if (_customerPresences[i].Desccription == desc)
                {
                    return i;
                }
            }
            return -1;
        }

        public bool TryRemove(string desc)
        {
            int index = IndexOf(desc);
            if (index < 0)
            {
                return false;
            }
            _customerPresences.RemoveAt(index);
            _modified = true;
            return true;
        }

        public void Clear()
        {
            _customerPresences.Clear();
            _modified = true;
        }

        public int Count
        {
            get { return _customerPresences.Count; }
        }

        public CustomPresence this[int index]
        {
            get
            {
                return _customerPresences[index];
            }
        }

        public MainPresence this[string desc]
        {
            get
            {
                int index = IndexOf(desc);
                if (index < 0)
                {
                    // An unknown description yields InValid instead of throwing.
                    return MainPresence.InValid;
                }
                return _customerPresences[index].BasicPresence;
            }
        }

        #endregion

        #region IEnumerable<CustomPresence> 成员

        public IEnumerator<CustomPresence> GetEnumerator()
        {
            return _customerPresences.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _customerPresences.GetEnumerator();
        }

        #endregion

        public void LoadXml(XmlNode xmlNode)
        {
            // Clear raises _modified, and the flag is lowered again at the end, so loading alone
            // never marks the collection as changed.
            Clear();
            foreach (XmlNode node in xmlNode.ChildNodes)
            {
                try
                {
                    // The text after the prefix may be digits, which Enum.Parse accepts as a
                    // numeric value. A name shorter than the prefix throws in Substring, and a
                    // suffix that is neither numeric nor a member name throws in Enum.Parse; both
                    // entries are skipped.
                    MainPresence presence = (MainPresence)Enum.Parse(typeof(MainPresence), node.Name.Substring(strNodeName.Length));
                    // With duplicate descriptions in the XML, TryAdd keeps the first one and drops
                    // the rest.
                    TryAdd(node.InnerText, presence);
                }
                catch
                {
                    //ignore
                }
            }
            _modified = false;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("<CustomerPresences>");
            foreach (CustomPresence pres in _customerPresences)
            {
                // The presence is written as its integer so LoadXml can parse it back; the
                // description is placed in a CDATA section as-is.
                builder.Append(string.Format("<{0}><![CDATA[{1}]]></{0}>", string.Format("CustomerPresence{0}", (int)pres.BasicPresence), pres.Desccription));
            }
            builder.Append("</CustomerPresences>");
            return builder.ToString();
        }
    }
}
