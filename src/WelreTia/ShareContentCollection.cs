/*
 * Holds a Dialog's file transfers and reports changes to it: additions from the other side and
 * every removal go to the dialog's Raise methods, which reach the UI only while the conversation
 * form exists. Add and Remove lock the collection; Count, the indexer and enumeration read the
 * list unlocked.
 */
using System;
using System.Collections.Generic;

namespace WelreTia
{
    public class ShareContentCollection
    {
        List<ShareContent> _shareContents = new List<ShareContent>();
        Dialog _owner;
        internal ShareContentCollection(Dialog owner)
        {
            _owner = owner;
        }
        /// <summary>
        /// type为true表示文件是自己发的，false表示是对方发来的
        /// </summary>
        /// <param name="item"></param>
        /// <param name="type"></param>
        public void Add(ShareContent item, bool type)
        {

            lock (this)
            {
                // A duplicate is ignored and raises nothing.
                if (_shareContents.Contains(item))
                {
                    return;
                }

                _shareContents.Add(item);
            }
            if (!type)//type为true表示文件是自己发的，false表示是对方发来的
            {
                _owner.RaiseAddShareContent(new ShareContentEventArgs(item));
            }
        }
        public bool Remove(ShareContent item)
        {
            lock (this)
            {
                // The event is raised only when the item was present; the result says whether it
                // was.
                if (_shareContents.Remove(item))//remove移除item，成功返回true
                {
                    _owner.RaiseRemoveShareContent(new ShareContentEventArgs(item));

                    return true;
                }
            }

            return false;
        }
        public int Count
        {
            get
            {
                return _shareContents.Count;
            }
        }
        public void Clear()
        {
            lock (this)
            {
                // Cancels each transfer but keeps it in the list; Dialog.Close calls this when
                // closing by choice or offline.
                foreach (ShareContent sc in _shareContents)
                {
                    sc.CancelShareContent();
                }
            }
        }
        public ShareContent this[int index]
        {
            get
            {
                return _shareContents[index];
            }
        }
        public IEnumerator<ShareContent> GetEnumerator()
        {
            return _shareContents.GetEnumerator();
        }
    }
}
