using System;
using System.Collections.Generic;

namespace Zenmevio.Utils
{
    /// <summary>
    /// Brings a keyed collection up to date with a new list of its items.
    /// </summary>
    public static class CollectionHelper
    {
        /// <summary>
        /// What to do to the collection: the keys to delete, the items to update (their keys
        /// were there) and the items to add.
        /// </summary>
        public class RefreshResult<TKey, TValue>
        {
            private readonly List<TKey> _toDelete = new List<TKey>();
            private readonly List<KeyValuePair<TKey, TValue>> _toUpdate = new List<KeyValuePair<TKey, TValue>>();
            private readonly List<KeyValuePair<TKey, TValue>> _toAdd = new List<KeyValuePair<TKey, TValue>>();

            public List<TKey> ToDelete
            {
                get { return _toDelete; }
            }

            public List<KeyValuePair<TKey, TValue>> ToUpdate
            {
                get { return _toUpdate; }
            }

            public List<KeyValuePair<TKey, TValue>> ToAdd
            {
                get { return _toAdd; }
            }
        }

        /// <summary>
        /// Compares the keys the collection holds with the new items: an item whose key is
        /// held is to update, any other to add; with deleteMissing, held keys that no new item
        /// has are to delete. A key repeated among the new items counts once, the first time.
        /// </summary>
        public static RefreshResult<TKey, TValue> RefreshCollection<TKey, TValue>(TKey[] heldKeys, KeyValuePair<TKey, TValue>[] newItems, bool deleteMissing)
        {
            RefreshResult<TKey, TValue> result = new RefreshResult<TKey, TValue>();
            Dictionary<TKey, bool> held = new Dictionary<TKey, bool>();
            foreach (TKey key in heldKeys)
            {
                held[key] = false;
            }
            Dictionary<TKey, bool> seen = new Dictionary<TKey, bool>();
            foreach (KeyValuePair<TKey, TValue> item in newItems)
            {
                if (seen.ContainsKey(item.Key))
                {
                    continue;
                }
                seen[item.Key] = true;
                if (held.ContainsKey(item.Key))
                {
                    held[item.Key] = true;
                    result.ToUpdate.Add(item);
                }
                else
                {
                    result.ToAdd.Add(item);
                }
            }
            if (deleteMissing)
            {
                foreach (TKey key in heldKeys)
                {
                    if (!held[key])
                    {
                        result.ToDelete.Add(key);
                        held[key] = true;
                    }
                }
            }
            return result;
        }
    }
}
