/*
 * Holds two mutable values with value equality. The == operator compares both members and handles
 * nulls; Equals delegates to ==, and GetHashCode sums the members' hashes so that equal pairs hash
 * alike. Because first and second can be set, a pair's hash changes if it is modified while stored
 * in a hashed collection.
 */
using System;

namespace std
{
    public class pair<t_first,t_second>
    {
        public pair(t_first theFirst, t_second theSecond)
        {
            m_first = theFirst;
            m_second = theSecond;
        }

        public static bool operator == (pair<t_first,t_second> left, pair<t_first,t_second> right)
        {           
            // The casts to object compare references and avoid calling this operator recursively.
            if (null == (object)left && null != (object)right)
                return false;
            if (null != (object)left && null == (object)right)
                return false;
            if (null == (object)left && null == (object)right)
                return true;
            // When left's first is null, right's first must be null too, and the seconds are then
            // compared with the same null handling.
            if (null == (object)left.m_first)
            {
                if (null != (object)right.m_first)
                    return false;
                if (null == (object)left.m_second)
                    return null == (object)right.m_second;
                else
                    return left.m_second.Equals(right.m_second);
            }
            else if (null == (object)left.m_second)
            {
                // Left's first is known to be non-null here, so only its second needs the null
                // check.
                if (null != (object)right.m_second)
                    return false;
                return left.m_first.Equals(right.m_first);
            }
            else
            {
                return left.m_first.Equals(right.m_first) && left.m_second.Equals(right.m_second);
            }
        }
        public static bool operator !=(pair<t_first,t_second> left, pair<t_first,t_second> right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            // The type test also rejects null.
            if (false == obj is pair<t_first, t_second>)
                return false;
            return obj as pair<t_first, t_second> == this ? true :false;
        }
        public override int GetHashCode()
        {
            // For member hashes 3 and 4 the result is 7, and swapping the two values gives the
            // same hash; the sum wraps on overflow in the default unchecked context.
            int r = 0;
            if (null != (object)m_first)
                r += m_first.GetHashCode();
            if (null != (object)m_second)
                r += m_second.GetHashCode();
            return r;
        }
        public override string ToString()
        {
            return base.ToString();
        }
        public t_first first
        {
            get { return m_first; }
            set { m_first = value; }
        }
        public t_second second
        {
            get { return m_second; }
            set { m_second = value; }
        }
        private t_first m_first;
        private t_second m_second;
    }
}
