/*
 * Stacks collapsible panel items vertically, accordion-style. Items join through
 * DockPanelItems.Add, which adds each one as a child control and hooks its click events. Whenever
 * an item opens or closes, RefreshDockFill re-docks every item. Items before the last open one
 * dock to the top, items after it dock to the bottom, and the last open one fills the space left
 * between them. _OpenList records the order in which items opened, so that when more than OpenMax
 * are open the earliest one is closed. A before-click check refuses to close the last open item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.BizControls
{
    public class GroupDockPanel : UserControl
    {
        /// <summary>
        /// The collection gets this panel as its owner so that its Add can call back into
        /// AddNewPanelItem. Until OpenMax is set, at most 3 items may be open at once.
        /// </summary>
        public GroupDockPanel()
        {
            DoubleBuffered = true;
            _DockPanelItems = new DockPanelCollection(this);
            _OpenList = new List<GroupDockPanelItem>();
            BackColor = Color.Transparent;
        }


        /// <summary>
        /// Only read when an item opens inside RefreshDockFill, so lowering it does not close any
        /// items until the next item is opened.
        /// </summary>
        public int OpenMax
        {
            get
            {
                return _MaxOpen;
            }
            set
            {
                this._MaxOpen = value;
            }
        }

        /// <summary>
        /// Runs after an item's click has toggled its state. Layout is suspended around the
        /// re-docking so that all the Dock and z-order changes are applied in one layout pass.
        /// Every item is invalidated, not just the sender, because others may have changed state or
        /// position.
        /// </summary>
        private void panelItem_EventStateChange(object sender, EventArgs e)
        {
            SuspendLayout();
            RefreshDockFill((GroupDockPanelItem)sender);
            foreach (GroupDockPanelItem dpItem in _DockPanelItems)
            {
                dpItem.Invalidate();
            }
            
            ResumeLayout(true);
        }

        /// <summary>
        /// First brings _OpenList up to date, evicting the oldest open item if the limit is
        /// exceeded. Then it picks the fill item and re-docks everything around it. Example: items
        /// A, B, C, D with B and C open. C is the last open item, so it fills; A and B dock Top,
        /// and D docks Bottom.
        /// </summary>
        private void RefreshDockFill(GroupDockPanelItem dpItem)
        {
            GroupDockPanelItem dpFill = null;
            if (dpItem.IsOpen)
            {
                if (!_OpenList.Contains(dpItem))
                {
                    _OpenList.Add(dpItem);
                }

                // With OpenMax 3, opening a fourth item closes whichever item was opened earliest
                // and drops it from the list.
                if (_OpenList.Count > _MaxOpen)
                {
                    _OpenList[0].IsOpen = false;
                    _OpenList.RemoveAt(0);
                }
            }
            else
            {
                if (_OpenList.Contains(dpItem))
                {
                    _OpenList.Remove(dpItem);
                }
            }

            // Searches from the end, so the open item lowest in the collection becomes the fill
            // item.
            for (int i = _DockPanelItems.Count - 1; i >= 0; i--)
            {
                if (_DockPanelItems[i].IsOpen)
                {
                    dpFill = _DockPanelItems[i];
                    break;
                }
            }

            // After this loop, tokepFill holds the fill item's index, or Count when no item is
            // open. In that case Equals(null) never matches, so every item docks Top.
            int tokepFill = 0;
            for (; tokepFill < _DockPanelItems.Count; tokepFill++)
            {
                if (_DockPanelItems[tokepFill].Equals(dpFill))
                {
                    break;
                }
                _DockPanelItems[tokepFill].Dock = DockStyle.Top;
                _DockPanelItems[tokepFill].BringToFront();
            }

            // Starts at the last item and stops just after the fill item. When no item is open,
            // the start index is below tokepFill + 1, so this loop does nothing.
            for (int i = _DockPanelItems.Count - 1; i >= tokepFill + 1; i--)
            {
                _DockPanelItems[i].Dock = DockStyle.Bottom;
                _DockPanelItems[i].BringToFront();
            }

            // The fill item is brought to front last. WinForms docks controls in reverse z-order,
            // so it is laid out after the Top and Bottom items and takes only the space they
            // leave.
            if (dpFill != null)
            {
                dpFill.Dock = DockStyle.Fill;
                dpFill.BringToFront();
            }
        }

        /// <summary>
        /// Called only from DockPanelCollection.Add, after the item is already in the list. The
        /// item's own state then sets its docking immediately.
        /// </summary>
        private void AddNewPanelItem(GroupDockPanelItem panelItem)
        {
            panelItem.Name =
                string.Format("DockPanelItem : {0}", _DockPanelItems.Count + 1);
            Controls.Add(panelItem);
            panelItem.BringToFront();
            panelItem.EventBeforeClick += panelItem_EventBeforeClick;
            panelItem.EventAfterClick += panelItem_EventStateChange;
            
            RefreshDockFill(panelItem);
            Invalidate();
        }

        /// <summary>
        /// Returns false when closing this open item would leave fewer than _MinOpen (1) items
        /// open. Opening is always allowed.
        /// </summary>
        private bool panelItem_EventBeforeClick(GroupDockPanelItem item)
        {
            if (item.IsOpen)
            {
                if ((OpenCount - 1) < _MinOpen)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Counted from the items' live IsOpen flags rather than from _OpenList.
        /// </summary>
        private int OpenCount
        {
            get
            {
                int count = 0;
                foreach (GroupDockPanelItem dpItem in _DockPanelItems)
                {
                    if (dpItem.IsOpen)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DockPanelCollection DockPanelItems
        {
            get
            {
                return _DockPanelItems;
            }
        }

        /// <summary>
        /// Write-only. It applies only to items already in the collection; items added later keep
        /// their own value.
        /// </summary>
        public Color TransitionTop
        {
            set
            {
                foreach (GroupDockPanelItem dpItem in _DockPanelItems)
                {
                    dpItem.TransitionTop = value;
                }
            }
        }

        /// <summary>
        /// Write-only. Like TransitionTop, it reaches only the items present when it is set.
        /// </summary>
        public Color TransitionButtom
        {
            set
            {
                foreach (GroupDockPanelItem dpItem in _DockPanelItems)
                {
                    dpItem.TransitionButtom = value;
                }
            }
        }
        
        #region Class DockPanelCollection
        /// <summary>
        /// Because Add hides List.Add with new, the hook runs only when Add is called through this
        /// type. Calls through a List&lt;GroupDockPanelItem&gt; reference, or through Insert or
        /// AddRange, skip AddNewPanelItem.
        /// </summary>
        public class DockPanelCollection : List<GroupDockPanelItem>
        {
            private GroupDockPanel _Owner;

            public DockPanelCollection(GroupDockPanel owner)
            {
                _Owner = owner;
            }

            public new void Add(GroupDockPanelItem item)
            {
                base.Add(item);
                _Owner.AddNewPanelItem(item);
            }
        }
        #endregion

        #region Private members
        /// <summary>
        /// The lower bound that panelItem_EventBeforeClick enforces.
        /// </summary>
        const int _MinOpen = 1;
        private DockPanelCollection _DockPanelItems;
        private List<GroupDockPanelItem> _OpenList;
        private int _MaxOpen = 3;
        #endregion
    }

}
