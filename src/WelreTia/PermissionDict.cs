/*
 * Keeps a list of permission point values sorted by the integer value of each point name, so
 * lookups by name use binary search. Values arrive as text of the form name=value;name=value.
 * UpdateValues parses each pair, finds or creates the point, stores the number, and calls the
 * CalcFinalPointValue hook that subclasses override; Parse clears the list first and then does the
 * same. ToString and GetProposedValues write the list back in that text form, and
 * CopyTo(PermissionDict, manager) moves values by feeding one dictionary's text to another's
 * UpdateValues.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using Zenmevio.Common.Permission;
using Zenmevio.Client.Utils;

namespace WelreTia
{
    public class PermissionDict : ICollection<PermissionPointValue>, ICloneable
    {
        /// <summary>
        /// Must be sorted by point name before any lookup by name. Add appends without sorting, so
        /// code that calls Add directly must call Sort before it uses the name indexer or the named
        /// properties.
        /// </summary>
        List<PermissionPointValue> _col;

        public PermissionDict()
        {
            this._col = new List<PermissionPointValue>();
        }

        public PermissionPointValue this[Int32 index]
        {
            get
            {
                // A negative index returns null instead of throwing; an index at or past Count
                // still throws ArgumentOutOfRangeException from the list.
                if (index >= 0)
                    return this._col[index];
                return null;
            }
            set
            {
                _col[index] = value;
            }
        }

        public PermissionPointValue this[PermissionPointName name]
        {
            get
            {
                // The probe holds only the point name, and the comparer looks at nothing else, so
                // it matches any stored value with that name; with duplicate names, BinarySearch
                // may return either one.
                int index = _col.BinarySearch(new PermissionPointValue(new PermissionPoint(name)), new PermissionPointValueComparer());
                if (index < 0)
                {
                    return null;
                }
                return this[index];
            }
            set
            {
                int index = _col.BinarySearch(new PermissionPointValue(new PermissionPoint(name)), new PermissionPointValueComparer());
                // A negative result means the name is absent, so the given value is appended and
                // the list re-sorted to keep lookups working; otherwise the value at the found
                // slot is replaced.
                if (index < 0)
                {
                    this.Add(value);
                    Sort();
                }
                else
                {
                    this[index] = value;
                }
            }
        }

        /// <summary>
        /// Each of these named properties looks up one point by name and returns null when that
        /// point is absent.
        /// </summary>
        public PermissionPointValue PermissionPointBirthday
        {
            get
            {
                return this[PermissionPointName.Birthday];
            }
        }


        public PermissionPointValue PermissionPointBuddy
        {
            get
            {
                return this[PermissionPointName.Buddy];
            }
        }

        public PermissionPointValue PermissionPointBusiness
        {
            get
            {
                return this[PermissionPointName.Business];
            }
        }

        public PermissionPointValue PermissionPointContact
        {
            get
            {
                return this[PermissionPointName.Contact];
            }
        }

        public PermissionPointValue PermissionPointEmail
        {
            get
            {
                return this[PermissionPointName.Email];
            }
        }

        public PermissionPointValue PermissionPointIdentity
        {
            get
            {
                return this[PermissionPointName.Identity];
            }
        }

        public PermissionPointValue PermissionPointIvr
        {
            get
            {
                return this[PermissionPointName.Ivr];
            }
        }

        public PermissionPointValue PermissionPointLocation
        {
            get
            {
                return this[PermissionPointName.Location];
            }
        }

        public PermissionPointValue PermissionPointPhone
        {
            get
            {
                return this[PermissionPointName.Phone];
            }
        }

        public PermissionPointValue PermissionPointPresence
        {
            get
            {
                return this[PermissionPointName.Presence];
            }
        }

        public void Sort()
        {
            this._col.Sort(new PermissionPointValueComparer());
        }

        public void Add(PermissionPointValue item)
        {
            this._col.Add(item);
        }

        public void Clear()
        {
            this._col.Clear();
        }

        public bool Contains(PermissionPointValue item)
        {
            return this._col.Contains(item);
        }

        public void CopyTo(PermissionPointValue[] array, Int32 arrayIndex)
        {
            // Copying into an array always throws NotSupportedException; use the enumerator or the
            // PermissionDict overload instead.
            throw new NotSupportedException();
        }

        public void CopyTo(PermissionDict target, PermissionManager manager)
        {
            // Copies through text: the target merges this dictionary's original values through
            // UpdateValues. Points here whose Value is null are therefore not copied, and points
            // already in the target that are not listed here keep their values.
            target.UpdateValues(ToString(), manager);
        }

        public Int32 Count
        {
            get
            {
                return this._col.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public bool Remove(PermissionPointValue item)
        {
            return this._col.Remove(item);
        }

        /// <summary>
        /// 返回一个循环访问集合的枚举器。
        /// </summary>
        /// <returns>
        /// 一个可用于循环访问集合的 <see cref="T:System.Collections.Generic.IEnumerator`1"></see>。
        /// </returns>
        public IEnumerator<PermissionPointValue> GetEnumerator()
        {
            return _col.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        object ICloneable.Clone()
        {
            return Clone();
        }
        public PermissionDict Clone()
        {
            PermissionDict ret = new PermissionDict();
            // The clone holds the same PermissionPointValue objects, not copies of them, so
            // changing a value through the clone also changes it here.
            if (Count > 0)
            {
                PermissionPointValue[] ppvArray = new PermissionPointValue[Count];
                _col.CopyTo(ppvArray);
                ret._col.AddRange(ppvArray);
            }
            ret.Sort();
            return ret;
        }

        /// <summary>
        /// Writes only points whose Value is set and has a proposed value, as name=proposed pairs
        /// joined by ';'. For example, if only the points named a and b have proposed values 3 and
        /// 5, the result is a=3;b=5; with none, it is an empty string.
        /// </summary>
        public string GetProposedValues()
        {
            StringBuilder sb = new StringBuilder();
            foreach (PermissionPointValue ppv in _col)
            {
                if (ppv.Value != null && ppv.Value.HasProposedValue)
                {
                    // The separator goes before every pair except the first, so the text has no
                    // leading or trailing ';'.
                    if (sb.Length > 0)
                    {
                        sb.Append(";");
                    }
                    sb.Append(PermissionPointNameHelper.PermissionPointName2Str(ppv.PermissionPoint.PointName));
                    sb.Append("=");
                    sb.Append(ppv.Value.ProposedValue);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Uses the same format as GetProposedValues but writes each point's original value and
        /// includes every point with a non-null Value; CopyTo sends this text to another
        /// dictionary.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (PermissionPointValue ppv in _col)
            {
                if (ppv.Value != null)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(";");
                    }
                    sb.Append(PermissionPointNameHelper.PermissionPointName2Str(ppv.PermissionPoint.PointName));
                    sb.Append("=");
                    sb.Append(ppv.Value.OriginalValue);
                }
            }
            return sb.ToString();
        }

        public void Parse(string values, PermissionManager manager)
        {
            // Clearing first makes Parse a full replacement, while UpdateValues alone merges, so
            // points not named in the text keep their values.
            this.Clear();
            UpdateValues(values, manager);
        }

        public virtual void UpdateValues(string values, PermissionManager manager)
        {
            // Null or empty text changes nothing; after Parse, that leaves the dictionary empty.
            if (string.IsNullOrEmpty(values))
            {
                return;
            }
            string[] items = values.Split(';');
            string[] item;
            foreach (string value in items)
            {
                item = value.Split('=');
                // Pairs without exactly one '=' are skipped, so "a=1;;b" yields only a. A value
                // that is not an integer makes int.Parse throw FormatException, and the pairs
                // already processed stay applied.
                if (item.Length == 2)
                {
                    PermissionPointName name = PermissionPointNameHelper.Str2PermissionPointName(item[0].Trim());
                    // The list is sorted again after each new point, so the name lookup inside this
                    // loop finds points added earlier in the same loop.
                    PermissionPointValue ppv = this[name];
                    if (ppv == null)
                    {
                        ppv = new PermissionPointValue(new PermissionPoint(name));
                        Add(ppv);
                        Sort();
                    }
                    // Each point gets a new ProposedData built from the parsed integer, which
                    // replaces any earlier value object rather than editing it.
                    ppv.Value = new ProposedData<int>(int.Parse(item[1].Trim()));
                    // Runs after the value is stored so the hook sees the new number; the base
                    // hook does nothing.
                    this.CalcFinalPointValue(ppv, manager);
                }
            }
            this.Sort();
        }

        /// <summary>
        /// Hook for subclasses to derive a final value once a point's number is parsed;
        /// ContactPermissionDict overrides it.
        /// </summary>
        protected virtual void CalcFinalPointValue(PermissionPointValue ppv, PermissionManager manager)
        {
        }

        class PermissionPointValueComparer : IComparer<PermissionPointValue>
        {
            public int Compare(PermissionPointValue x, PermissionPointValue y)
            {
                // Sorts null values before any non-null value, treats two nulls as equal, and
                // otherwise compares the point names' integer values, so Sort and BinarySearch
                // agree on one order.
                if (x == null)
                {
                    if (y == null)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    if (y == null)
                    {
                        return 1;
                    }
                }
                return ((int)(x.PermissionPoint.PointName)).CompareTo((int)(y.PermissionPoint.PointName));
            }
        }
    }
}
