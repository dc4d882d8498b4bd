/*
 * Holds one setting record (identifier, target and its type, tone code, time type, start and end
 * times) and keeps such records in a collection that wraps a List and ignores repeated adds. Every
 * collection member forwards to that list, so order is insertion order and removal frees a slot
 * for re-adding.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelreTia
{
    public class CrbtToBuddySetting
    {
        private String _id;
        private int _targetType;
        private String _target;

        private String _toneCode;
        private int _timeType;

        private DateTime _startTime;
        private DateTime _endTime;

        public String Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public int TargetType
        {
            get { return _targetType; }
            set { _targetType = value; }
        }

        public String Target
        {
            get { return _target; }
            set { _target = value; }
        }

        public String ToneCode
        {
            get { return _toneCode; }
            set { _toneCode = value; }
        }

        public int TimeType
        {
            get { return _timeType; }
            set { _timeType = value; }
        }

        public DateTime StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }

        public DateTime EndTime
        {
            get { return _endTime; }
            set { _endTime = value; }
        }
    }


    public class CrbtToBuddySettings : ICollection<CrbtToBuddySetting>
    {

        private ICollection<CrbtToBuddySetting> _col;

        public CrbtToBuddySettings()
        { 
            _col = new List<CrbtToBuddySetting>();
        }

        public void Add(CrbtToBuddySetting item)
        {
            // No Equals override is shown on CrbtToBuddySetting, so this check compares
            // references: adding the same instance twice stores it once, but two distinct
            // instances with identical fields are both kept.
            if (!_col.Contains(item))
            {
                _col.Add(item);
            }
        }

        public void Clear()
        {
            _col.Clear();
        }

        public bool Contains(CrbtToBuddySetting item)
        {
            return _col.Contains(item);
        }

        public void CopyTo(CrbtToBuddySetting[] array, int arrayIndex)
        {
            // A null array or negative index makes the call return without copying or throwing;
            // other invalid cases, such as too little room, still reach List.CopyTo.
            if (array == null || arrayIndex < 0)
            {
                return;
            }
            _col.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _col.Count; }
        }

        public bool IsReadOnly
        {
            // The wrapped collection is always the List created in the constructor, so this
            // reports false.
            get { return _col.IsReadOnly; }
        }

        public bool Remove(CrbtToBuddySetting item)
        {
            return _col.Remove(item);
        }

        public IEnumerator<CrbtToBuddySetting> GetEnumerator()
        {
            return _col.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Routes non-generic enumeration through the generic enumerator, so both walk the list
            // in insertion order.
            return this.GetEnumerator();
        }
    }
}
