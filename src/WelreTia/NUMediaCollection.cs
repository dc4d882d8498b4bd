/*
 * Keeps a dialog's NUMedia items in a list: Add ignores an item already present and, when type is
 * false, announces it through the owning dialog's RaiseAddShareContent; Count and the indexer read
 * the list directly.
 */
using System;
using System.Collections.Generic;

namespace WelreTia
{
    public class NUMediaCollection
    {
        List<NUMedia> _NUMedias = new List<NUMedia>();
        Dialog _owner;
        internal NUMediaCollection(Dialog owner)
        {
            _owner = owner;
        }
        public void Add(NUMedia item, bool type)
        {

            lock (this)
            {
                if (_NUMedias.Contains(item))
                {
                    return;
                }

                _NUMedias.Add(item);
            }
            if (!type)
            {
                _owner.RaiseAddShareContent(new ShareContentEventArgs(item));
            }
        }
        public int Count
        {
            get
            {
                return _NUMedias.Count;
            }
        }
        /// <summary>
        /// Cancels each media under the lock but leaves them in the list, so Count is unchanged
        /// afterwards.
        /// </summary>
        public void Clear()
        {
            lock (this)
            {
                foreach (NUMedia media in _NUMedias)
                {
                    media.CancelMedia();
                }
            }
        }
        public NUMedia this[int index]
        {
            get
            {
                return _NUMedias[index];
            }
        }
    }
}
