/*
 * Keeps a bounded list of phrases with the most recent first, and flags when the list has changed
 * so the caller can pick up the change. Add moves a repeated phrase to the front or inserts a new
 * one, dropping the oldest entry when full. ToString writes the list as a MoodPhrases XML element
 * with one string element per entry, and ProposedValue returns that text. LoadXml reads the same
 * shape back. RemoveProposedValue clears the change flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Zenmevio.Utils;

namespace WelreTia
{
    public class MoodPhraseCollection : ICollection<String>, IDataCanProposed
    {
        int _upperBound;
        /// <summary>
        /// Index 0 is the newest phrase and the last index is the oldest.
        /// </summary>
        List<string> _col;
        bool _hasProposedValue;

        public MoodPhraseCollection() : this(5)
        { }
        public MoodPhraseCollection(int uppderBound)
        {
            // The bound is set before the list exists, so the setter's null check skips trimming
            // here.
            UpperBound = uppderBound;
            _col = new List<string>(uppderBound);
        }
        public int UpperBound
        {
            get { return _upperBound; }
            set
            {
                if (value <= 0)
                    throw new ArgumentOutOfRangeException("value");
                // Shrinking drops the oldest entries at the tail: with 5 items and a new bound of
                // 3, RemoveRange(3, 2) leaves the 3 newest.
                if (_col != null && _col.Count > value)
                    _col.RemoveRange(value, _col.Count-value);
                
                _upperBound = value;
            }
        }

        public void Add(string item)
        {
            // Line breaks are turned into spaces before the lookup, so a phrase that differs only
            // in line breaks matches an existing entry.
            item = StringHelper.ReplaceCrLfToSpace(item);
            int index = _col.IndexOf(item);
            // A phrase already at the front leaves the list unchanged and does not raise the
            // change flag.
            if (index != 0)
            {
                if (index > 0)
                    _col.RemoveAt(index);
                else if (index < 0)
                {
                    // With bound 3 and [a, b, c], adding d removes c and gives [d, a, b].
                    if (_col.Count >= UpperBound)
                        _col.RemoveAt(_col.Count-1);
                }
                _col.Insert(0, item);
                _hasProposedValue = true;
            }
        }

        public void Clear()
        {
            _col.Clear();
            _hasProposedValue = false;
        }

        public bool Contains(string item)
        {
            return _col.Contains(item);
        }

        public void CopyTo(string[] array, int arrayIndex)
        {
            _col.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _col.Count; }
        }

        public bool IsReadOnly
        {
            get {  return ((ICollection<String>)_col).IsReadOnly; }
        }

        public bool Remove(string item)
        {
            // The change flag is raised only when the item was actually present.
            if (_col.Contains(item))
            {
                _hasProposedValue = true;
                return _col.Remove(item);
            }
            return false;
        }

        public IEnumerator<string> GetEnumerator()
        {
            return _col.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _col.GetEnumerator();
        }

        public string this[int index]
        {
            get { return _col[index]; }
        }
        public void LoadXml(XmlNode xmlNode)
        {
            // Entries are read in document order, which is the order ToString writes them.
            _col.Clear();
            foreach (XmlNode node in xmlNode.ChildNodes)
                _col.Add(node.InnerText);
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            using (XmlTextWriter writer = new XmlTextWriter(new System.IO.StringWriter(sb)))
            {
                writer.WriteStartElement("MoodPhrases");
                for(int i=0; i<_col.Count; i++)
                {
                    writer.WriteStartElement("string");
                    writer.WriteString(_col[i]);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.Flush();
                writer.Close();
            }
            return sb.ToString();
        }

        #region IDataCanProposed Members

        public bool HasProposedProperty()
        {
            return _hasProposedValue;
        }

        public bool HasProposedValue
        {
            get { return _hasProposedValue; }
        }

        public void RemoveProposedValue()
        {
            _hasProposedValue = false;
        }

        public object ProposedValue
        {
            get { return ToString(); }
        }

        #endregion
    }
}
