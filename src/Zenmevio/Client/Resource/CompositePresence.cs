/*
 * Holds a presence value with an optional client type category and lite-user and block flags. All
 * four are fixed at construction. Equals and GetHashCode are overridden, so two instances built
 * from the same four values compare equal.
 */
using Zenmevio.Common;

namespace Zenmevio.Client.Resource
{
    public class CompositePresence
    {
        private MainPresence _mp;
        private ClientTypeCategory? _ct;
        private bool _isLiteUser;
        private bool _isBlock;

        public CompositePresence(MainPresence mp, ClientTypeCategory? ct, bool IsLiteUser, bool IsBlock)
        {
            _mp = mp;
            _ct = ct;
            _isLiteUser = IsLiteUser;
            _isBlock = IsBlock;
        }

        public CompositePresence(MainPresence mp, ClientTypeCategory? ct, bool IsLiteUser)
        {
            _mp = mp;
            _ct = ct;
            _isLiteUser = IsLiteUser;
            _isBlock = false;
        }
        /// <summary>
        /// Chains to the two-argument constructor, which leaves the client type null and both flags
        /// false.
        /// </summary>
        public CompositePresence(MainPresence mp)
            : this(mp, null)
        {
        }
        public CompositePresence(MainPresence mp, ClientTypeCategory? ct)
        {
            _mp = mp;
            _ct = ct;
            _isLiteUser = false;
            _isBlock = false;
        }
        public MainPresence MainPresence
        {
            get
            { return _mp; }
        }

        public ClientTypeCategory? ClientTypeCategory
        {
            get
            { return _ct; }
        }

        public bool IsLiteUser
        {
            get
            {
                return _isLiteUser;
            }
        }
        public override bool Equals(object obj)
        {
            CompositePresence rightObj = obj as CompositePresence;
            if (rightObj == null) return false;


            // All four fields must match. The nullable category comparison treats two nulls as
            // equal, and null against a value as unequal.
            if (rightObj.ClientTypeCategory == ClientTypeCategory && rightObj.MainPresence == MainPresence
                && rightObj._isLiteUser == _isLiteUser && rightObj._isBlock == _isBlock)
            {
                return true;
            }

            return false;
        }
        public override int GetHashCode()
        {
            // The flags are left out of the hash, so instances that differ only in them share a
            // hash while Equals still tells them apart. Example: category value 2 with presence
            // value 3 hashes to 5.
            if (_ct.HasValue)
            {
                return (int)_ct.Value + (int)_mp;
            }
            return (int)_mp + 10000; // just for differ to nullable
        }
    }
}
