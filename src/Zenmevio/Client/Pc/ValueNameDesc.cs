/*
 * Pairs a value with a display name and an optional description, and provides a list of such pairs
 * that works both as a generic and a non-generic IList. ToString returns Description, which falls
 * back to Name, so a control that displays items by ToString shows the description when there is
 * one. Equality compares value, name and raw description together. ValueNameDescList wraps a List
 * and forwards every interface member to it, adding lookups by value or by name that return the
 * first match or null.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Zenmevio.Client.Pc
{
    public class ValueNameDesc<T>
    {
        private T _val;
        private string _name;
        private string _desc;

        /// <summary>
        /// Leaves the description null, so Description returns the name.
        /// </summary>
        public ValueNameDesc(T value, string name)
        {
            _val = value;
            _name = name;
        }

        public ValueNameDesc(T value, string name, string desc)
        {
            _val = value;
            _name = name;
            _desc = desc;
        }

        public T Value
        {
            get { return _val; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Null and "" both count as no description. For example, a value with name "Red" and desc
        /// "" returns "Red".
        /// </summary>
        public string Description
        {
            get
            {
                if (!string.IsNullOrEmpty(_desc))
                {
                    return _desc;
                }
                return _name;
            }
            // Stores the raw value; setting null or "" brings back the fallback to Name.
            set { _desc = value; }
        }

        /// <summary>
        /// Compares the raw _desc, not the fallback. So (1, "n", null) and (1, "n", "n") are
        /// unequal even though both display "n". Each field is compared with object.Equals, so two
        /// nulls match.
        /// </summary>
        public bool Equals(ValueNameDesc<T> item)
        {
            if (item == null)
            {
                return false;
            }
            return object.Equals(_val, item._val) && object.Equals(_name, item._name) && object.Equals(_desc, item._desc);
        }

        public override bool Equals(object obj)
        {
            // Null, or an object of any other type (including a ValueNameDesc with a different T),
            // gives false.
            return obj is ValueNameDesc<T> && Equals((ValueNameDesc<T>)obj);
        }

        /// <summary>
        /// Combines the field hashes with bitwise AND and leaves out a null description. Equal
        /// items share all three fields, so they get equal hashes, as Equals requires.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = _val.GetHashCode() & _name.GetHashCode();
            if (_desc != null)
            {
                hash &= _desc.GetHashCode();
            }
            return hash;
        }

        public override string ToString()
        {
            return Description;
        }
    }

    public class ValueNameDescList<T> : IList<ValueNameDesc<T>>, IList
    {
        private List<ValueNameDesc<T>> _list;

        public ValueNameDescList()
        {
            _list = new List<ValueNameDesc<T>>();
        }

        /// <summary>
        /// The capacity only presizes the inner list; Count still starts at 0.
        /// </summary>
        public ValueNameDescList(int capacity)
        {
            _list = new List<ValueNameDesc<T>>(capacity);
        }

        /// <summary>
        /// Shortcuts that build the pair and then go through Add.
        /// </summary>
        public void Add(T value, string name)
        {
            Add(new ValueNameDesc<T>(value, name));
        }

        public void Add(T value, string name, string desc)
        {
            Add(new ValueNameDesc<T>(value, name, desc));
        }

        /// <summary>
        /// Appends in the collection's order, without checking for duplicates.
        /// </summary>
        public void AddRange(IEnumerable<ValueNameDesc<T>> collection)
        {
            _list.AddRange(collection);
        }

        /// <summary>
        /// Linear scan that returns the first item whose value is equal by object.Equals, so a null
        /// value can match a stored null; returns null when nothing matches.
        /// </summary>
        public ValueNameDesc<T> FindByValue(T value)
        {
            foreach (ValueNameDesc<T> item in _list)
            {
                if (object.Equals(item.Value, value))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Case-sensitive, ordinal comparison by name; returns the first match, or null.
        /// </summary>
        public ValueNameDesc<T> FindByName(string name)
        {
            foreach (ValueNameDesc<T> item in _list)
            {
                if (item.Name == name)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// List.IndexOf, Contains and Remove fall back to the overridden Equals(object), so a
        /// separately built pair with the same three fields is found.
        /// </summary>
        public int IndexOf(ValueNameDesc<T> item)
        {
            return _list.IndexOf(item);
        }

        public void Insert(int index, ValueNameDesc<T> item)
        {
            _list.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            _list.RemoveAt(index);
        }

        public ValueNameDesc<T> this[int index]
        {
            get { return _list[index]; }
            set { _list[index] = value; }
        }

        public void Add(ValueNameDesc<T> item)
        {
            _list.Add(item);
        }

        public void Clear()
        {
            _list.Clear();
        }

        public bool Contains(ValueNameDesc<T> item)
        {
            return _list.Contains(item);
        }

        public void CopyTo(ValueNameDesc<T>[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public bool IsReadOnly
        {
            get { return ((ICollection<ValueNameDesc<T>>)_list).IsReadOnly; }
        }

        public bool Remove(ValueNameDesc<T> item)
        {
            return _list.Remove(item);
        }

        public IEnumerator<ValueNameDesc<T>> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)_list).GetEnumerator();
        }

        /// <summary>
        /// The non-generic path goes through the List's own IList members. Adding an object that is
        /// not a ValueNameDesc of this T throws ArgumentException.
        /// </summary>
        int IList.Add(object value)
        {
            return ((IList)_list).Add(value);
        }

        void IList.Clear()
        {
            ((IList)_list).Clear();
        }

        /// <summary>
        /// For a value of the wrong type, Contains returns false and IndexOf returns -1, instead of
        /// throwing.
        /// </summary>
        bool IList.Contains(object value)
        {
            return ((IList)_list).Contains(value);
        }

        int IList.IndexOf(object value)
        {
            return ((IList)_list).IndexOf(value);
        }

        void IList.Insert(int index, object value)
        {
            ((IList)_list).Insert(index, value);
        }

        bool IList.IsFixedSize
        {
            get { return ((IList)_list).IsFixedSize; }
        }

        bool IList.IsReadOnly
        {
            get { return ((IList)_list).IsReadOnly; }
        }

        void IList.Remove(object value)
        {
            ((IList)_list).Remove(value);
        }

        void IList.RemoveAt(int index)
        {
            ((IList)_list).RemoveAt(index);
        }

        object IList.this[int index]
        {
            get { return ((IList)_list)[index]; }
            set { ((IList)_list)[index] = value; }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)_list).CopyTo(array, index);
        }

        int ICollection.Count
        {
            get { return ((ICollection)_list).Count; }
        }

        bool ICollection.IsSynchronized
        {
            get { return ((ICollection)_list).IsSynchronized; }
        }

        /// <summary>
        /// Returns the inner list's SyncRoot, so locking on it locks the same object as the wrapped
        /// list.
        /// </summary>
        object ICollection.SyncRoot
        {
            get { return ((ICollection)_list).SyncRoot; }
        }
    }
}
