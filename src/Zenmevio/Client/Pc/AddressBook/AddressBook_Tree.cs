/*
 * Shows an address book as a two-level tree on top of the generic tree_widget, with named group
 * headers holding contact rows and further contacts placed directly at the top level. Callers add
 * groups first with add_group or add_group_sorted, then contacts with the add_buddy overloads. Two
 * dictionaries map group names and (contact, group) pairs to tree iterators, so lookups, removals
 * and event unhooking need not walk the tree. Member rows turn mouse clicks into ClickIcon and
 * DoubleClickItem, which the tree re-raises publicly, and dragging a member onto another group is
 * reported through on_drop_contact_into_group. Hovering a member drives a shared detail tip window
 * through a one-shot GlobalTimer callback, and repaint requests are posted to the control's own
 * handle as message 1034 with wParam 2.
 */
using System;
using System.Collections.Generic;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.BizControls.Common;
using WelreTia;
using System.ComponentModel;
using System.Drawing;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Utils.Win32;
using Zenmevio.Utils;
using System.Windows.Forms;
using Zenmevio.Client;
using std;

namespace Zenmevio.Client.Pc.AddressBook
{
    public class AddressBook_Tree : tree_widget
    {
        /// <summary>
        /// Holds the IFrameworkWindow reached through iframework_wnd. It is created in the
        /// constructor before the DesignMode check, so the property never sees a null agency.
        /// </summary>
        private IFrameworkWindowAgency m_ifwnd_agency;

        public AddressBook_Tree()
        {
            m_ifwnd_agency = new IFrameworkWindowAgency();
            // Design-time instances stop here, so they get no expand/collapse images and no
            // item-change handlers. The images are only loaded when none is set yet, so an image
            // assigned earlier stays in place.
            if (DesignMode) return;

            if (expand_image == null)
            {
                expand_image = ZenmevioResources.GetImage(@"Images.tree_expand.png");
            }
            if (collapse_image == null)
            {
                collapse_image = ZenmevioResources.GetImage(@"Images.tree_collapse.png");
            }

            // Of the three handlers hooked here, only the hover handler has a body; it schedules
            // the detail tip.
            OnFocusedItemChanged += new OnFocusedItemChangedHandler(PhoneBookTree_widgt_OnFocusedItemChanged);
            OnHoverItemChanged += new OnHoverItemChangedHandler(PhoneBookTree_widgt_OnHoverItemChanged);
            OnSelectedItemsChanged += new OnSelectedItemsChangedHandler(PhoneBookTree_widgt_OnSelectedItemsChanged);
        }

        /// <summary>
        /// OnDragDropItem raises this with the name of the target group and the dragged contact.
        /// This class does not move the row itself.
        /// </summary>
        public delegate void drop_contact_into_group_handler
            (object sender, string targetGroupName, AddressBookContact abContact);

        public event drop_contact_into_group_handler on_drop_contact_into_group;

        /// <summary>
        /// Signature of on_group_expand_changed. The group argument is the group name string taken
        /// from Group.group, not the Group object.
        /// </summary>
        public delegate void group_expand_changed_handler(object sender, object group, bool fExpanded);

        /// <summary>
        /// Plain flag exposed through searching. Nothing in this class reads it.
        /// </summary>
        private bool m_searching;

        /// <summary>
        /// Header row for a group. Both its context and its drawn text are the group name. When it
        /// is built with isDraw false, it paints nothing and reports a zero-height bounds.
        /// </summary>
        public class Group : tree_widget.item_type
        {
            private bool m_isDraw;
            public Group(String group) : this(group, true) { }
            public Group(String group, bool isDraw)
            {
                m_isDraw = isDraw;
                m_group = group;

            }

            /// <summary>
            /// Paints the expand or collapse image centred in the indent column, then the name to
            /// its right, vertically centred, on one line and trimmed with an ellipsis. Example:
            /// with indent 20 and a 12-pixel-wide image, left is (20-12)/2 = 4, so the icon starts
            /// 4 pixels inside rc.
            /// </summary>
            internal override void draw(System.Drawing.Graphics g, Rectangle rc, tree_widget.item_state state)
            {
                if(!m_isDraw) return;
                Rectangle rcIcon = Rectangle.Empty;
                System.Drawing.Image img = null;
                if (expand)
                    img = host.expand_image;
                else
                    img = host.collapse_image;


                // With no image, rcIcon stays Rectangle.Empty, whose Right is 0, so the text
                // rectangle starts at x = 0.
                if (img != null)
                {
                    int left = (host.indent - img.Width) / 2;
                    int top = (rc.Height - img.Height) / 2;
                    rcIcon = Rectangle.FromLTRB(rc.Left + left, rc.Top + top, rc.Left + left + img.Width, rc.Top + top + img.Height);
 
                    g.DrawImage(img, rcIcon);
                }
                using (StringFormat sf = new StringFormat())
                {
                    sf.Alignment = StringAlignment.Near;
                    sf.LineAlignment = StringAlignment.Center;
                    sf.FormatFlags |= StringFormatFlags.NoWrap;
                    sf.Trimming = StringTrimming.EllipsisCharacter;
                    g.DrawString(group, host.Font, Brushes.Black, Rectangle.FromLTRB(rcIcon.Right, rc.Top, rc.Width, rc.Bottom), sf);
                }
            }

            /// <summary>
            /// Any left-button press anywhere on the header toggles expand and repaints. Other
            /// buttons only reach the base handler.
            /// </summary>
            internal override void on_mousedown(MouseEventArgs args, Rectangle rc)
            {
                base.on_mousedown(args, rc);
                if (MouseButtons.Left != args.Button) return;
                expand = !expand;
                host.paint();
            }


            public string group
            {
                get
                {
                    return m_group;
                }
            }
            String m_group;

            /// <summary>
            /// A hidden group keeps its X, Y and width but reports height 0.
            /// </summary>
            public override Rectangle bounds
            {
                get
                {
                    if (!m_isDraw)
                    {
                        var tempRect = base.bounds;
                        return new Rectangle(tempRect.X,base.bounds.Y,base.bounds.Width,0);
                    }
                    return base.bounds;
                }
                internal set
                {
                    base.bounds = value;
                }
            }


            /// <summary>
            /// Always true. OnPreDragItem copies it into fCancel when a member is dragged over a
            /// group header.
            /// </summary>
            internal bool can_drag
            {
                get { return true; }
            }
        }


        /// <summary>
        /// Backing field for DisplayMode. Member.draw and Member.height read it through the owner
        /// to pick the row style and height.
        /// </summary>
        private BuddyTreeDisplayMode _displayMode;

        /// <summary>
        /// Row for one contact. Its text doubles as Name. Left presses on the style's special part
        /// are counted here and then raised through ClickIcon or DoubleClickItem.
        /// </summary>
        public class Member : tree_widget.item_type
        {
            public Member(AddressBook_Tree OwnerTree, AddressBookContact info)
            {
                _info = info;
                _owner = OwnerTree;
                m_ClickCount = 0;
            }


	        public String Name
	        {
		        get { return text; }
		        set { text = value; }
	        }


            public AddressBookContact contact
            {
                get
                {
                    return _info;
                }
            }
	


            /// <summary>
            /// Drawing is handed to the style that AddressBook_TreeStyle selects for the owner's
            /// display mode. Any exception from it is swallowed, and the row is left as drawn so
            /// far.
            /// </summary>
            internal override void draw(System.Drawing.Graphics g, Rectangle rcItem, tree_widget.item_state state)
            {
                try
                {
                    AddressBook_TreeStyle.Instance.SetItemStyle(_owner._displayMode).Draw(g, rcItem, state, _info);
                }
                catch (Exception)
                {
                }
            }
            /// <summary>
            /// A row is 20 pixels high, or 40 when the owner is in DoubleLine mode. While host is
            /// null, the row reports 20 whatever the mode.
            /// </summary>
            public override int height
            {
                get
                {
                    int h = 20;

                    if (host != null)
                    {
                        BuddyTreeDisplayMode mode = _owner.DisplayMode;

                        if (mode == BuddyTreeDisplayMode.DoubleLine)
                            h = 40;
                    }

                    return h;
                }

            }


            /// <summary>
            /// Formats as display name, a space, then the mobile number, both read from the current
            /// contact's PersonalInfo.
            /// </summary>
            public override string ToString()
            {
                return String.Format("{0} {1}", _info.PersonalInfo.DisplayName, _info.PersonalInfo.MobileNo);
            }

            /// <summary>
            /// A null contact throws. Otherwise the stored contact is replaced and repainting is
            /// handed to the overload below.
            /// </summary>
            public void update_contact_info(AddressBookContact info, ContactEventType event_type,
                bool fRepaint)
            {
                if (info == null)
                {
                    throw new ArgumentNullException("AddressBookContact ");
                }
                _info = info;
                update_contact_info(event_type, fRepaint);
            }

            /// <summary>
            /// Invalidates only this row's own bounds. It does so only when fRepaint is set and the
            /// host has a live, undisposed handle, so before the control is shown or after disposal
            /// the call does nothing.
            /// </summary>
            public void update_contact_info(ContactEventType event_type, bool fRepaint)
            {
                if (!fRepaint) return;
                if (host != null && host.IsHandleCreated && !host.IsDisposed)
                {
                    host.Invalidate(bounds);
                }
            }

            public override Rectangle bounds
            {
                get
                {
                    return base.bounds;
                }
                internal set
                {
                    base.bounds = value;
                }
            }


            /// <summary>
            /// Always false for members.
            /// </summary>
            internal bool can_drag
            {
                get { return false; }
            }

            /// <summary>
            /// Shows a hand cursor while the pointer is over the part the current style reports as
            /// the icon. The style comes from AddressBook_TreeStyle.Instance.GetItemStyle rather
            /// than from the owner's DisplayMode.
            /// </summary>
            internal override void on_mousemove(MouseEventArgs args, Rectangle rcItem)
            {
                base.on_mousemove(args, rcItem);
                BuddyTreeDisplayMode mode = AddressBook_TreeStyle.Instance.GetItemStyle;
                if (AddressBook_TreeStyle.Instance.SetItemStyle(mode).InSpecialLocation(args.Location) == AddressBook_TreeStyle.Style.ClickPart.Icon)
                {
                    _owner.Cursor = Cursors.Hand;
                }
                else
                {
                    _owner.Cursor = Cursors.Default;
                }
            }

            /// <summary>
            /// Tells single and double clicks on the icon part apart with a counter and a one-shot
            /// timer, not with the system double-click event.
            /// </summary>
            internal override void on_mousedown(MouseEventArgs args, Rectangle rcItem)
            {
                base.on_mousedown(args, rcItem);
                BuddyTreeDisplayMode mode = AddressBook_TreeStyle.Instance.GetItemStyle;
                // A press resets the counter and cancels any pending tick if it is not a left
                // press, the style is not DoubleLine, or it falls outside every special part
                // (value 0).
                if (args.Button != MouseButtons.Left || AddressBook_TreeStyle.Instance.GetItemStyle != BuddyTreeDisplayMode.DoubleLine ||
            (int)AddressBook_TreeStyle.Instance.SetItemStyle(mode).InSpecialLocation(args.Location) == 0)
                {
                    m_ClickCount = 0;
                    GlobalTimer.Unregister(OnLeftDoubleClickIconTimerTick);
                    return;
                }
                // Each qualifying press registers the tick and bumps the count. With a 500 ms
                // double-click time, the period argument is 500/100 = 5.
                GlobalTimer.Register(OnLeftDoubleClickIconTimerTick, SystemInformation.DoubleClickTime / 100);
                m_ClickCount++;
            }

            /// <summary>
            /// Runs once per burst of presses because it unregisters itself first. One press raises
            /// ClickIcon, two raise DoubleClickItem, and three or more raise nothing. The count is
            /// cleared in finally, so a handler exception, which is logged, never leaves a stale
            /// count.
            /// </summary>
            private void OnLeftDoubleClickIconTimerTick(object sender, EventArgs e)
            {
                try
                {
                    GlobalTimer.Unregister(OnLeftDoubleClickIconTimerTick);
                    if (m_ClickCount == 1 && ClickIcon != null)
                        ClickIcon(this.contact);
                    else if (m_ClickCount == 2 && DoubleClickItem != null)
                    { DoubleClickItem(this.contact); }
                }
                catch (Exception x)
                {
                    ClientLogger.WriteException(x);
                }
                finally
                {
                    m_ClickCount = 0;
                }
            }
            internal override bool on_mouseup(MouseEventArgs args, Rectangle rcItem)
            {
                return base.on_mouseup(args, rcItem);
            }
            /// <summary>
            /// The control's own double-click also raises DoubleClickItem, separately from the icon
            /// timer path.
            /// </summary>
            internal override void on_mousedoubleclick(MouseEventArgs args, Rectangle rcItem)
            {
                base.on_mousedoubleclick(args, rcItem);
                DoubleClickItem(this.contact);
            }
            /// <summary>
            /// The tree subscribes to these in add_buddy, unsubscribes on removal, and forwards
            /// them as ClickedBuddyPart and DoubleClickedBuddy.
            /// </summary>
            public event ClickContact ClickIcon;
            public event ClickContact DoubleClickItem;

            private AddressBook_Tree _owner;
            private AddressBookContact _info;
            /// <summary>
            /// Number of qualifying left presses since the last tick or reset.
            /// </summary>
            private int m_ClickCount;

        }

        /// <summary>
        /// Handler shape shared by the member click events and the tree's public contact events.
        /// </summary>
        public delegate void ClickContact(AddressBookContact contact);

        /// <summary>
        /// Comparer used by every sorted add and by sort_allitems.
        /// </summary>
        private adrBookbuddytree_comparer m_cmp = new adrBookbuddytree_comparer();

        /// <summary>
        /// Maps a group name to its header iterator and is filled by add_group. add_buddy with a
        /// group requires the name to be present here.
        /// </summary>
        private Dictionary<string, tree<item_type>.iterator> m_group_iterator_map
            = new Dictionary<string, tree<item_type>.iterator>();

        /// <summary>
        /// Maps (contact, group name) to the row iterator, with a null group for top-level
        /// contacts. It lets remove_buddy(group, contact) find a row directly and lets
        /// remove_allitems unhook every member.
        /// </summary>
        private Dictionary<pair<AddressBookContact, object>, tree<item_type>.iterator> m_contact_iterator_map
            = new Dictionary<pair<AddressBookContact, object>, tree<item_type>.iterator>();

        private tree<item_type>.iterator m_first_visible_item = new tree<item_type>.iterator(true);

        /// <summary>
        /// 在未设置IFrameworkWindow前,不要创建任何tree item
        /// </summary>
        public tree<item_type>.iterator add_buddy(string group, AddressBookContact contact, bool fRepaint)
        {
            // Null input throws, and a group that was never added throws
            // ArgumentOutOfRangeException. A contact already in that group returns its existing
            // iterator, so no second row is created.
            if (group == null || contact == null)
            {
                throw new ArgumentNullException("group or contact");
            }

            tree<item_type>.iterator groupIterator;

            if (!m_group_iterator_map.TryGetValue(group, out groupIterator))
            {
                throw new ArgumentOutOfRangeException("group");
            }

            //重复的联系人不用重复添加
            tree<item_type>.iterator _iterator;
            if (m_contact_iterator_map.TryGetValue(new pair<AddressBookContact, object>(contact, group), out _iterator))
            {
                return _iterator;
            }

            Member member = new Member(this, contact);

            member.context = contact;

            // Inserted as a child of the group header without repaint. The map entry and click
            // wiring are added only when insert does not return end.
            tree<item_type>.iterator newItem = insert((AddressBook_Tree.item_type)member, groupIterator, false);

            if (!newItem.is_equal(end))
            {
                m_contact_iterator_map.Add(new pair<AddressBookContact, object>(contact, group), newItem);
                member.ClickIcon += new ClickContact(buddyNode_ClickIcon);
                member.DoubleClickItem += new ClickContact(buddyNode_DoubleClickItem);
            }

            if (fRepaint)
            {
                // The repaint request is the same posted message 1034 with wParam 2 that every
                // method in this class uses.
                win32api_wrapper.PostMessage(this.Handle, 1034, (IntPtr)2, IntPtr.Zero);
            }

            return newItem;
        }

        /// <summary>
        /// 根据指定的内部比较器自动排序，插入指定的联系人
        /// </summary>
        /// <param name="group"></param>
        /// <param name="contact"></param>
        /// <param name="fRepaint"></param>
        /// <returns></returns>
        public tree<item_type>.iterator add_buddy_sorted(string group, AddressBookContact contact, bool fRepaint)
        {
            if (group == null || contact == null)
            {
                throw new ArgumentNullException("group or contact");
            }

            // Adds without repainting, then re-sorts only the siblings under the new row's parent
            // group. fRepaint is honoured by that sort.
            tree<item_type>.iterator newItem = add_buddy(group, contact, false);
            sort_children(parent(newItem), m_cmp, fRepaint);

            return newItem;
        }

        /// <summary>
        /// 虚Group之外的联系人暂时无GROUP，如在线状态中的断线、离线列表
        /// </summary>
        /// <param name="mobileInfo"></param>
        /// <param name="fRepaint"></param>
        /// <returns></returns>
        public tree<item_type>.iterator add_buddy(AddressBookContact mobileInfo, bool fRepaint)
        {
            // Adds a top-level contact with no group. It is stored under (contact, null), the key
            // that remove_buddy(contact) removes.
            if (mobileInfo == null)
            {
                throw new ArgumentNullException("MobileInfo");
            }

            Member member = new Member(this, mobileInfo);

            member.context = mobileInfo;

            // insert receives fRepaint, and the repaint message below is posted as well.
            tree<item_type>.iterator newItem = insert((AddressBook_Tree.item_type)member, fRepaint);

            if (!newItem.is_equal(end))
            {
                m_contact_iterator_map.Add(new pair<AddressBookContact, object>(mobileInfo, null), newItem);

                member.ClickIcon += new ClickContact(buddyNode_ClickIcon);
                member.DoubleClickItem += new ClickContact(buddyNode_DoubleClickItem);
            }

            if (fRepaint)
            {
                win32api_wrapper.PostMessage(this.Handle, 1034, (IntPtr)2, IntPtr.Zero);
            }

            return newItem;
        }

        /// <summary>
        /// 从所有分组中删除指定的联系人
        /// </summary>
        /// <param name="mobileInfo"></param>
        /// <param name="fRepaint"></param>
        public void remove_buddy(AddressBookContact mobileInfo, bool fRepaint)
        {
            if (mobileInfo == null)
            {
                throw new ArgumentNullException("AddressBookContact");
            }

            // Walks the top-level items. Each group header has its children scanned, and each
            // top-level member is compared directly, so a contact in several groups and at top
            // level is removed from all of them.
            tree<item_type>.iterator a = this.first_item;
            while (a != this.end)
            {
                if (a == null)
                {
                    throw new Exception("Null context in tree_widget node");
                }
                if (a.data is Group)
                {
                    tree<item_type>.iterator c = this.first_child(a);
                    while (!c.is_equal(this.end))
                    {
                        // Children are treated as Member rows and matched with == on
                        // AddressBookContact. A match unhooks both click handlers, drops the
                        // (contact, group) map entry and erases the row.
                        if ((c.data as Member).contact == mobileInfo)
                        {
                            (c.data as Member).ClickIcon -= new ClickContact(buddyNode_ClickIcon);
                            (c.data as Member).DoubleClickItem -= new ClickContact(buddyNode_DoubleClickItem);
                            m_contact_iterator_map.Remove(new pair<AddressBookContact, object>(mobileInfo, (a.data as Group).group));
                            // erase returns the next sibling, so the loop examines that position
                            // without calling next_sibling. Reaching end or a Group ends the scan
                            // of this group.
                            c = erase(c, false);
                            if (c.is_equal(this.end))
                            {
                                break;
                            }
                            if (c.data is Group)
                            {
                                break;
                            }
                        }
                        else
                        {
                            c = next_sibling(c);
                        }
                    }
                    a = next_sibling(a);
                }
                else if (a.data is Member)
                {
                    if ((a.data as Member).contact == mobileInfo)
                    {
                        m_contact_iterator_map.Remove(new pair<AddressBookContact, object>(mobileInfo, null));
                        // Same pattern at top level: the loop continues from the iterator erase
                        // returned instead of advancing again.
                        a = erase(a, false);
                        continue;
                    }
                    a = next_sibling(a);
                }
            }

            if (fRepaint)
            {
                win32api_wrapper.PostMessage(this.Handle, 1034, (IntPtr)2, IntPtr.Zero);
            }
        }

        /// <summary>
        /// 在树的对象中，对应的组实例只能有一个存在
        /// Model中对应的AddressBookContact实例可以多个，但相等
        /// </summary>
        public void remove_buddy(string group, AddressBookContact mobileInfo, bool fRepaint)
        {
            // An empty group name or a null contact throws. An unknown group, or a contact not in
            // that group, returns quietly.
            if (String.IsNullOrEmpty(group))
            {
                throw new ArgumentNullException("group");
            }

            if (mobileInfo == null)
            {
                throw new ArgumentNullException("AddressBookContact");
            }

            tree<item_type>.iterator groupIterator;

            if (!m_group_iterator_map.TryGetValue(group, out groupIterator))
            {

                return;
            }


            tree<item_type>.iterator _iterator;

            if (!m_contact_iterator_map.TryGetValue(new pair<AddressBookContact, object>(mobileInfo, group), out _iterator))
            {

                return;
            }

            // Removes a single row found through the map, unlike the overload that searches all
            // groups.
            m_contact_iterator_map.Remove(new pair<AddressBookContact, object>(mobileInfo, group));
            erase(_iterator, false);

            (_iterator.data as Member).ClickIcon -= new ClickContact(buddyNode_ClickIcon);
            (_iterator.data as Member).DoubleClickItem -= new ClickContact(buddyNode_DoubleClickItem);
            if (fRepaint)
            {
                win32api_wrapper.PostMessage(this.Handle, 1034, (IntPtr)2, IntPtr.Zero);
            }
        }

        public tree<item_type>.iterator add_group_sorted(string group, bool fRepaint)
        {
            if (group == null)
            {
                throw new ArgumentNullException("group");
            }

            // Adds the header without repaint, then sorts all root children with m_cmp, so groups
            // and top-level contacts are ordered together.
            tree<item_type>.iterator newItem = add_group(group, false);

            sort_children(base.m_items.root, m_cmp, fRepaint);

            return newItem;
        }

        public tree<item_type>.iterator add_group(string group, bool fRepaint)
        {
            if (group == null)
            {
                throw new ArgumentNullException("group");
            }

            if (!(group is string))
            {
                throw new ArgumentException("Unsupported group type", "group");
            }
            // A new header is registered in m_group_iterator_map so that add_buddy can find it. It
            // starts expanded.
            Group _group = new Group(group);

            _group.context = group;

            tree<item_type>.iterator newItem = insert((AddressBook_Tree.item_type)_group, false);

            if (!newItem.is_equal(end))
            {
                // The expand handler is attached before expand is set to true. Any change
                // notification raised by that assignment therefore reaches on_expand_group.
                _group.OnExpandChanged += new item_type.OnExpandChangedHandler(on_expand_group);
                _group.expand = true;
                m_group_iterator_map.Add(group, newItem);
            }

            if (fRepaint)
            {
                win32api_wrapper.PostMessage(this.Handle, 1034, (IntPtr)2, IntPtr.Zero);
            }

            return newItem;
        }

        /// <summary>
        /// 从指定的内部排序器在groupiterator中为止执行排序
        /// </summary>
        public void sort_allitems(bool fRepaint)
        {
            // Sorts each top-level item's children without repaint, then the top level itself.
            // fRepaint is passed only to that last sort.
            for (tree<item_type>.iterator it = first_item; !end.is_equal(it); it = next_sibling(it))
            {
                sort_children(it, m_cmp, false);
            }

            // The root sort is skipped when root equals end.
            if (!this.end.is_equal(base.m_items.root))
            {
                sort_children(base.m_items.root, m_cmp, fRepaint);
            }
        }

        public tree<item_type>.iterator add_buddy_sorted(AddressBookContact contact, bool fRepaint)
        {
            if (contact == null)
            {
                throw new ArgumentNullException("contact");
            }

            // Adds at top level without repaint, then sorts the root's children, honouring
            // fRepaint.
            tree<item_type>.iterator newItem = add_buddy(contact, false);

            sort_children(base.m_items.root, m_cmp, fRepaint);

            return newItem;
        }

        /// <summary>
        /// Forwards a member's icon click to ClickedBuddyPart when it has subscribers.
        /// </summary>
        void buddyNode_ClickIcon(AddressBookContact contact)
        {
            if (ClickedBuddyPart != null)
                ClickedBuddyPart(contact);
        }
        void buddyNode_DoubleClickItem(AddressBookContact contact)
        {
            if (DoubleClickedBuddy != null)
                DoubleClickedBuddy(contact);
        }


        /// <summary>
        /// Switches the hover tip on or off. The hover handler, the tick and the leave handler all
        /// return early while it is false.
        /// </summary>
        private bool m_showDetailTip = true;

        public bool show_detailtip
        {
            get { return m_showDetailTip; }
            set
            {
                if (value == m_showDetailTip)
                    return;
                m_showDetailTip = value;
            }
        }


        /// <summary>
        /// Hides the tip if this tree hooked it, unhooks every group and member handler reachable
        /// through the two maps, clears both maps and then clears the tree. Any exception along the
        /// way is logged, not rethrown.
        /// </summary>
        public void remove_allitems(bool fRepaint)
        {
            try
            {
                if (m_tip_equiped)
                {
                    Tip_Form tipForm = Tip_Builder.Instance(this.iframework_wnd).TipForm;

                    if (tipForm.IsHandleCreated && !tipForm.IsDisposed)
                        tipForm.TryHideObject(this);
                }
                // Iterators that are null or equal to end are skipped.
                foreach (var item in m_group_iterator_map.Values)
                {
                    if (item == null) continue;
                    if (end.is_equal(item)) continue;
                    if (item.data is Group)
                    {
                        (item.data as Group).OnExpandChanged -= new item_type.OnExpandChangedHandler(on_expand_group);
                    }
                }
                foreach (var item in m_contact_iterator_map.Values)
                {
                    if (item == null) continue;
                    if (end.is_equal(item)) continue;

                    if (item.data is Member)
                    {
                        (item.data as Member).ClickIcon -= new ClickContact(buddyNode_ClickIcon);
                        (item.data as Member).DoubleClickItem -= new ClickContact(buddyNode_DoubleClickItem);
                    }
                }
                m_group_iterator_map.Clear();
                m_contact_iterator_map.Clear();
                base.clear(fRepaint);
            }
            catch (Exception e)
            {
                ClientLogger.WriteException(e);
            }
        }



        #region 事件

        /// <summary>
        /// Public contact events, fed by buddyNode_ClickIcon, buddyNode_DoubleClickItem and the
        /// Enter key in ProcessCmdKey.
        /// </summary>
        public event ClickContact ClickedBuddyPart;
        public event ClickContact DoubleClickedBuddy;

        #endregion
        public event group_expand_changed_handler on_group_expand_changed;

        /// <summary>
        /// Re-raises a group's expand change with the tree as sender and the group name in place of
        /// the Group object.
        /// </summary>
        private void on_expand_group(object sender, bool fExpand)
        {
            if (on_group_expand_changed != null)
            {
                on_group_expand_changed(this, (sender as Group).group, fExpand);
            }
        }

        #region DetailToolTip原理

        //敏感区显示|错位区延时隐藏|外围区隐藏
        private bool m_tip_equiped = false;
        /// <summary>
        /// The member whose tip should replace the one currently visible. The hover handler sets
        /// it, and the next tick either shows it or clears it.
        /// </summary>
        private Member m_tip_timer_arg = null;

        /// <summary>
        /// One-shot: it unregisters itself first, so each Register call yields at most one run. It
        /// returns while the control has no handle, is disposed, is editing an item, or has tips
        /// off. With no hovered node, it hides the tip.
        /// </summary>
        private void OnTipTimerTick(object sender, EventArgs e)
        {
            GlobalTimer.Unregister(OnTipTimerTick);

            if (!IsHandleCreated || IsDisposed || is_editing_item || !show_detailtip) return;

            Tip_Form tipForm = Tip_Builder.Instance(this.iframework_wnd).TipForm;
            if (tipForm == null) return;

            //如果当前Item为空，则清楚TOOLTIP的状态
            if (hover_item.node == null)
            {
                    tipForm.TryHideObject(this);
                    return;
            }
            //判断当前Item是否已经改变,如果改变,则需要启动定时器,重新检测
            if (m_tip_timer_arg != null)
            {
                // A pending replacement is shown only if the tip is still visible and the mouse is
                // still over that same member. Otherwise the request is dropped and the show/hide
                // path below runs.
                if (tipForm.Visible && hover_item != null &&
                    !hover_item.is_equal(this.end) && hover_item.data == m_tip_timer_arg)
                {
                    Tip_Builder.Instance(iframework_wnd).ShowTipForm(this, m_tip_timer_arg.bounds, m_tip_timer_arg.contact);
                    return;
                }
                else
                {
                    m_tip_timer_arg = null;
                }
            }

            // A visible tip is hidden once the cursor leaves the tip's own screen bounds. A hidden
            // tip is shown only while the framework's main window is the foreground window and an
            // item is hovered.
            if (tipForm.Visible)
            {
                //如果鼠标已经不在当前Tip的Rect上，则尝试隐藏
                if (!tipForm.Bounds.Contains(Cursor.Position))
                    tipForm.Hide();
            }
            else
            {
                if (iframework_wnd.MainWindow.Handle != NativeMethods.GetForegroundWindow())
                    return;
                if (hover_item == null || hover_item.is_equal(this.end)) return;


                // The leave-hide and handle-destroyed handlers are attached once per tip handle.
                // on_tip_handledestroyed clears the flag, so a recreated tip gets them again.
                if (!m_tip_equiped)
                {
                    tipForm.on_mouse_leavehide += new Tip_Form.mouse_leavehide_handler(this.on_tip_mouse_leavehide);
                    tipForm.HandleDestroyed += new EventHandler(on_tip_handledestroyed);
                    m_tip_equiped = true;
                }
                if (!tipForm.Visible)
                {
                    // The tip takes this tree's font and is placed using the hovered member's
                    // bounds. Non-member items get no tip.
                    tipForm.Font = Font;

                    Member member = hover_item.data as Member;
                    if (member == null) return;

                    Tip_Builder.Instance(iframework_wnd).ShowTipForm(this, member.bounds, member.contact);
                }
            }
        }

        /// <summary>
        /// Handles the tip asking to hide when the mouse leaves it, and always cancels that hide.
        /// If the cursor is outside this control, a tick is scheduled to decide. If it is inside, a
        /// synthetic move refreshes hover_item, and a tick is scheduled only when nothing is
        /// hovered. No tick is scheduled while the tip IsPlaying.
        /// </summary>
        private void on_tip_mouse_leavehide(object sender, CancelEventArgs args)
        {
            try
            {
                if (!show_detailtip) return;
                Tip_Form tipForm = sender as Tip_Form;

                if (tipForm == null) return;
                //default always cancel the event
                args.Cancel = true;
                Point mouse = this.PointToClient(Cursor.Position);
                if (!ClientRectangle.Contains(mouse))
                {
                    if (!(sender as Tip_Form).IsPlaying)
                        GlobalTimer.Register(OnTipTimerTick, 5);
                    return;
                }

                // When the tip belongs to another owner, nothing more happens, and the hide stays
                // cancelled.
                if (tipForm.OwnerObject != null && this != tipForm.OwnerObject) return;
                MouseEventArgs mouseEvent = new MouseEventArgs(MouseButtons.None, 0, mouse.X, mouse.Y, 0);
                this.OnMouseMove(mouseEvent);
                if (hover_item == null || hover_item.is_equal(this.end))
                {
                    if (!(sender as Tip_Form).IsPlaying)
                        GlobalTimer.Register(OnTipTimerTick, 5);
                    return;
                }
                args.Cancel = true;
            }
            catch (Exception e)
            {
                ClientLogger.WriteException(e);
            }
        }

        /// <summary>
        /// Detaches both handlers from the destroyed tip and clears m_tip_equiped, so a later tick
        /// re-attaches to whatever tip form it gets.
        /// </summary>
        private void on_tip_handledestroyed(object sender, EventArgs args)
        {
            try
            {
                m_tip_equiped = false;
                (sender as Tip_Form).on_mouse_leavehide -=
                    new Tip_Form.mouse_leavehide_handler(this.on_tip_mouse_leavehide);
                (sender as Tip_Form).HandleDestroyed -= new EventHandler(on_tip_handledestroyed);
            }
            catch (Exception e)
            {
                ClientLogger.WriteException(e);
            }
        }


        /// <summary>
        /// Entry point of the tip logic. Most hover changes schedule OnTipTimerTick with argument 5
        /// unless the tip IsPlaying.
        /// </summary>
        private void PhoneBookTree_widgt_OnHoverItemChanged(object sender)
        {
            if (!show_detailtip) return;
            try
            {
                Tip_Form tipForm = Tip_Builder.Instance(this.iframework_wnd).TipForm;
                if (tipForm == null) return;

                win32api_wrapper.WINDOWINFO WndInfo;
                WndInfo = new win32api_wrapper.WINDOWINFO();
                WndInfo.cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(WndInfo);

                // Leaving every item schedules a check only if the cursor is not over the tip
                // itself.
                if (hover_item == null || hover_item.is_equal(this.end))
                {
                    if (!tipForm.Bounds.Contains(Cursor.Position) && !tipForm.IsPlaying)
                    {
                        GlobalTimer.Register(OnTipTimerTick, 5);
                    }
                    return;
                }

                //如果当前Item不是好友项,不要handle
                if (!(this.hover_item.data is Member)) { if (!tipForm.IsPlaying) GlobalTimer.Register(OnTipTimerTick, 5); return; }
                //如果当前已有TIP显示,并且显示的不是换过项的TIP,则关掉它,并且尝试显示新的TIP
                else if (this.hover_item.data is Member)
                {
                    // With a tip already visible, any pending tick is cancelled. A new tick is
                    // scheduled only if the hovered contact differs from the one the tip shows,
                    // and that member is recorded in m_tip_timer_arg so the tick swaps the tip
                    // rather than hiding it.
                    if (tipForm.Visible)
                    {
                        GlobalTimer.Unregister(OnTipTimerTick);
                        if ((this.hover_item.data is Member &&
                            Tip_Builder.Instance(iframework_wnd).Contact != (this.hover_item.data as Member).contact) &&
                            !tipForm.IsPlaying)
                        {
                            m_tip_timer_arg = this.hover_item.data as Member;
                            GlobalTimer.Register(OnTipTimerTick, 5);
                        }

                    }
                    else
                    {
                        GlobalTimer.Register(OnTipTimerTick, 5);
                    }
                }
            }
            catch (Exception e)
            {
                ClientLogger.WriteException(e);
            }

        }

        #endregion

        /// <summary>
        /// Empty hook run by the iframework_wnd setter.
        /// </summary>
        private void OnIFrameworkWindowChanged()
        {
        }

        private void PhoneBookTree_widgt_OnSelectedItemsChanged(object sender)
        {
        }

        private void PhoneBookTree_widgt_OnFocusedItemChanged(object sender)
        {
        }

        /// <summary>
        /// Designer-style setup: turns on item backgrounds between BeginInit/EndInit of the edit
        /// background, inside a suspended layout.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.m_item_edit_backGround)).BeginInit();
            this.SuspendLayout();
            // 
            // AddressBook_Tree
            this.ItemBackgroundVisible = true;
            ((System.ComponentModel.ISupportInitialize)(this.m_item_edit_backGround)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Accepts a drop only for a left-button drag of a member onto a real item under a
        /// different parent, where the dragged row is inside a group and the target is not that
        /// group's header. Example: a member of group A onto a member of group B passes, onto
        /// another member of A fails, and a top-level contact never passes.
        /// </summary>
        private bool CanDropFilter(tree_widget.dragging_data data)
        {
            if (!(data.dragging_item.data is AddressBook_Tree.Member))
                return false;

            if (this.hover_item == this.end || this.hover_item.node == null)
                return false;

            // Same parent means the same group, or both rows at top level.
            if (parent(data.dragging_item).is_equal(parent(this.hover_item)))
                return false;

            tree<item_type>.iterator parentItem = parent(data.dragging_item);
            if (parentItem.is_equal(this.end) || parentItem.is_equal(this.m_items.root))
                return false;

            if (hover_item.is_equal(parentItem)) return false;

            if (MouseButtons.Right == data.toggled_button) return false;

            if (MouseButtons.Left == data.toggled_button) return true;

            return false;
        }

        /// <summary>
        /// fCancel is forced false for non-member drags, and when the hover target is a member, has
        /// no node, or is not a group. Over a group header, fCancel takes can_drag, which is true.
        /// </summary>
        protected override void OnPreDragItem(tree_widget.dragging_data data, ref bool fCancel)
        {
            base.OnPreDragItem(data, ref fCancel);

            if (!(data.dragging_item.data is AddressBook_Tree.Member))
            {
                fCancel = false;
                return;
            }

            if (this.hover_item.data is Member || this.hover_item.node == null)
            {
                fCancel = false;
                return;
            }

            if (!(this.hover_item.data is Group))
            {
                fCancel = false;
                return;
            }

            fCancel = (this.hover_item.data as Group).can_drag;
        }


        /// <summary>
        /// Shows the copy effect when CanDropFilter allows the drop, and no effect otherwise.
        /// </summary>
        protected override void OnDragItemOver(DragEventArgs drgevent, tree_widget.dragging_data data)
        {
            base.OnDragItemOver(drgevent, data);

            if (CanDropFilter(data))
            {
                drgevent.Effect = DragDropEffects.Copy;
            }
            else
            {
                drgevent.Effect = DragDropEffects.None;
            }
        }


        protected override void OnDragDropItem(tree_widget.dragging_data data)
        {
            base.OnDragDropItem(data);

            if (CanDropFilter(data))
            {
                // A drop onto a group header names that group directly.
                if (this.hover_item.data is Group && null != on_drop_contact_into_group)
                {
                    on_drop_contact_into_group(this,
                        (this.hover_item.data as Group).group,
                        (data.dragging_item.data as Member).contact);
                }

                // Dropping onto a contact means dropping into that contact's parent group.
                // Top-level contacts have no parent group, so a drop onto them does nothing.
                if (this.hover_item.data is Member && null != on_drop_contact_into_group)
                {
                    Group targetGroup = this.parent(this.hover_item).data as Group;
                    if (targetGroup != null)
                    {
                        on_drop_contact_into_group(this,
                            targetGroup.group,
                            (data.dragging_item.data as Member).contact);
                    }
                }
            }
        }

        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        protected override void OnDragItemIntoOver(DragEventArgs drgevent, tree_widget.dragging_data data)
        {
            base.OnDragItemIntoOver(drgevent, data);
        }

        /// <summary>
        /// Enter acts on the focused item only when it is also the single selected item. A member
        /// raises DoubleClickedBuddy, and a group toggles expand and posts the repaint message.
        /// Enter is always reported as handled, so it never reaches the base. Other keys go to the
        /// base.
        /// </summary>
        protected override Boolean ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            bool fCanOpen = false;
            bool isGroup = false;
            if (!focus_item.is_equal(this.end) && selected_items.Count == 1 && selected_items[0].is_equal(focus_item))
            {
                fCanOpen = focus_item.data is AddressBook_Tree.Member;
                isGroup = focus_item.data is AddressBook_Tree.Group;
            }
            switch (keyData)
            {
                case Keys.Enter:

                    if (fCanOpen)//打开联系人
                    {
                        if (DoubleClickedBuddy != null)
                        {
                            DoubleClickedBuddy((focus_item.data as Member).contact);
                        }
                    }
                    else if (isGroup)//打开关闭组
                    {
                        focus_item.data.expand = !focus_item.data.expand;
                        win32api_wrapper.PostMessage(this.Handle, 1034, (IntPtr)2, IntPtr.Zero);
                    }
                    return true;
                default:
                    break;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Stored only. No behaviour in this class depends on it.
        /// </summary>
        public bool searching
        {
            get
            {
                return m_searching;
            }
            set
            {
                m_searching = value;
            }

        }

        [CategoryAttribute("Appearance")]
        [DescriptionAttribute("The display mode of the tree")]
        public BuddyTreeDisplayMode DisplayMode
        {
            get
            {
                return _displayMode;
            }
            // SingleLine and DoubleLine map to the base multiline_corrent mode, and every other
            // value maps to multiline_single. If the base mode changes, the base setter takes over
            // and nothing is posted here. Otherwise only the repaint message is posted, at run
            // time and with a live handle.
            set
            {
                if (_displayMode == value)
                {
                    return;
                }

                _displayMode = value;
                TreeDisplayMode display_mode;
                if (_displayMode == BuddyTreeDisplayMode.SingleLine || _displayMode == BuddyTreeDisplayMode.DoubleLine)
                    display_mode = TreeDisplayMode.multiline_corrent;
                else
                    display_mode = TreeDisplayMode.multiline_single;

                if (display_mode != base.DisplayMode)
                {
                    base.DisplayMode = display_mode;	//this we call base property
                    return;
                }

                if (DesignMode) return;
                if (IsHandleCreated && !IsDisposed)
                {
                    win32api_wrapper.PostMessage(this.Handle, 1034, (IntPtr)2, IntPtr.Zero);
                }
            }
        }


        [Browsable(false)]
        public IFrameworkWindowAgency iframework_wnd_agency
        {
            get { return m_ifwnd_agency; }
        }

        /// <summary>
        /// The window is stored in the agency, then OnIFrameworkWindowChanged runs. The tip code
        /// passes this window to Tip_Builder.Instance to reach the shared tip.
        /// </summary>
        public IFrameworkWindow iframework_wnd
        {
            get
            {
                return m_ifwnd_agency.iframework_wnd;
            }
            set
            {
                m_ifwnd_agency.iframework_wnd = value;
                OnIFrameworkWindowChanged();
            }
        }
    }
}
