/*
 * Ordered list of windowless controls attached to one host Control; it also creates the
 * WndlessContainerEngine that routes the host's events to these controls. Adding, removing and
 * clearing items mark their bounds for repainting. Pending areas are merged into one rectangle and
 * passed to the host's Invalidate. While invalidation is suspended, the areas accumulate until the
 * suspend count returns to zero.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace Zenmevio.Client.Pc.WndlessControls
{
    public class WndlessControlCollection : ICollection<WndlessControl>
    {
        private List<WndlessControl> _list;
        private Control _owner;
        private Rectangle _rcInvalidate = Rectangle.Empty;
        private WndlessContainerEngine _engine;
        /// <summary>
        /// Nesting depth of SuspendInvalidate calls; pending areas are flushed to the host only
        /// when it is zero.
        /// </summary>
        private volatile int _invalidateSuspendCount;

        public WndlessControlCollection(Control owner)
        {
            _owner = owner;
            _list = new List<WndlessControl>();
            // The engine subscribes to the owner's events through OwnerControl, so the owner must
            // be non-null when the collection is created.
            _engine = new WndlessContainerEngine(this);
        }

        public WndlessControl this[int index]
        {
            get
            {
                return _list[index];
            }
        }

        public Control OwnerControl
        {
            get
            {
                return _owner;
            }
        }

        public void Invalidate(Rectangle rc)
        {
            // Rectangle.Empty means nothing is pending; otherwise the new area is merged, so
            // (0,0,10,10) followed by (20,0,10,10) leaves (0,0,30,10).
            if (Rectangle.Empty != _rcInvalidate)
            {
                _rcInvalidate = Rectangle.Union(_rcInvalidate, rc);
            }
            else
            {
                _rcInvalidate = rc;
            }

            this.TryInvalidate();
        }

        public void SuspendInvalidate()
        {
            _invalidateSuspendCount++;
        }

        public void ResumeInvalidate()
        {
            _invalidateSuspendCount--;
            // Every Suspend needs exactly one matching Resume; the accumulated area is pushed to
            // the host when the count reaches zero.
            this.TryInvalidate();
        }

        private void TryInvalidate()
        {
            if (_invalidateSuspendCount == 0 && OwnerControl != null)
            {
                // The pending area is reset only after it has been passed to the host, so areas
                // added while suspended are kept.
                this.OwnerControl.Invalidate(_rcInvalidate);
                _rcInvalidate = Rectangle.Empty;
            }
        }

        #region ICollection<WndlessControl> Members

        public void Add(WndlessControl item)
        {
            item.OwnedCollection = this;
            _list.Add(item);

            this.Invalidate(item.Bounds);
        }

        public void Clear()
        {
            if (_list.Count > 0)
            {
                // The children's bounds are unioned before the list is emptied, so the whole area
                // they covered is repainted.
                Rectangle rc = _list[0].Bounds;
                for (int i = 1; i < _list.Count; i++)
                {
                    rc = Rectangle.Union(rc, _list[i].Bounds);
                }

                _list.Clear();
                Invalidate(rc);
            }
        }

        public bool Contains(WndlessControl item)
        {
            return _list.Contains(item);
        }

        void System.Collections.Generic.ICollection<WndlessControl>.CopyTo(WndlessControl[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _list.Count; }
        }

        bool System.Collections.Generic.ICollection<WndlessControl>.IsReadOnly
        {
            get { return (_list as ICollection<WndlessControl>).IsReadOnly; }
        }

        public bool Remove(WndlessControl item)
        {
            // Only an item that was actually in the list causes its area to be repainted.
            bool bRet = _list.Remove(item);
            if (bRet)
            {
                this.Invalidate(item.Bounds);
            }
            return bRet;
        }

        #endregion

        #region IEnumerable<WndlessControl> Members

        public IEnumerator<WndlessControl> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return (_list as System.Collections.IEnumerable).GetEnumerator();
        }

        #endregion
    }
}
