/*
 * Builds and maintains the buddy tree. m_group_map maps each shown group object to its row, and
 * m_buddy_map maps each (contact, group) pair to the buddy's row under that group, or under the
 * root when the group is null. Group rows must exist before buddies can be added under them, and
 * every add or remove refreshes the parent group's online/total counts. Drag handlers find the
 * target user group under the pointer and raise drop events for the caller to act on. Hover
 * changes schedule one-shot GlobalTimer ticks that show, switch or hide the shared tip card.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using std;
using WelreTia;
using Zenmevio.Client.Pc.BizControls.Common;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Utils.Win32;
using Zenmevio.Common;
using Zenmevio.Utils;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// The buddy list of the main window: group rows (user groups, or the fixed presence,
    /// terminal and frequency groups) with one tree_widget_buddy row for each buddy in them, or
    /// buddies at the top level while searching. The rows are kept in order by a
    /// buddytree_comparer of the current sort style, and dragging a buddy onto another user group
    /// moves it there (copies it with Ctrl).
    /// </summary>
    public class buddytree_widget : tree_widget
    {
        /// <summary>
        /// The SORT_BY_* names share the values of the BY*GROUPS members, so either spelling
        /// compares equal.
        /// </summary>
        public enum SORTSTYLE
        {
            ALLGROUPS = 0,
            BYPRESENCEGROUPS = 1,
            BYTERMINALGROUPS = 2,
            BYFREQUENCYGROUP = 3,
            SORT_BY_STATE = BYPRESENCEGROUPS,
            SORT_BY_DEVICE = BYTERMINALGROUPS,
            SORT_BY_ContactFrequency = BYFREQUENCYGROUP
        }

        /// <summary>
        /// srcGroupId is null when the buddy row is not under a user group.
        /// </summary>
        public delegate void drop_contact_into_group_handler(object sender, ContactGroupBase group, int? srcGroupId, Contact contact, bool fMove);
        /// <summary>
        /// Each buddy URI maps to alternating source and target group ids, one pair for each
        /// dragged row of that buddy.
        /// </summary>
        public delegate void drop_contacts_into_group_handler(object sender, Dictionary<IicUri, ArrayList> dic, bool fMove);
        public delegate void group_expand_changed_handler(object sender, object group, bool fExpanded);
        public delegate void showstyle_change_cmd_handler(object sender, bool command);
        public delegate void sortstyle_change_cmd_handler(object sender, SORTSTYLE newStyle);

        public event drop_contact_into_group_handler on_drop_contact_into_group;
        public event drop_contacts_into_group_handler on_drop_contacts_into_group;
        public event group_expand_changed_handler on_group_expand_changed;
        public event showstyle_change_cmd_handler on_showdetail_change_cmd;
        public event showstyle_change_cmd_handler on_showdetailtip_change_cmd;
        public event sortstyle_change_cmd_handler on_sortstyle_change_cmd;

        /// <summary>
        /// The comparer holds the current sort style, and sort_style reads and writes it directly.
        /// </summary>
        private readonly buddytree_comparer m_cmp = new buddytree_comparer();
        private readonly Dictionary<object, tree<item_type>.iterator> m_group_map = new Dictionary<object, tree<item_type>.iterator>();
        /// <summary>
        /// One contact can have several rows, one for each group it is shown in. Top-level rows use
        /// a null group in the key.
        /// </summary>
        private readonly Dictionary<pair<Contact, object>, tree<item_type>.iterator> m_buddy_map = new Dictionary<pair<Contact, object>, tree<item_type>.iterator>();
        private readonly ToolTip m_tooltip = new ToolTip();

        private BuddyTreeDisplayMode m_display_mode = BuddyTreeDisplayMode.DoubleLine;
        private IFrameworkWindow m_iframework_wnd;
        /// <summary>
        /// Never null. Without a framework window it is an empty agency.
        /// </summary>
        private IFrameworkWindowAgency m_agency = new IFrameworkWindowAgency();
        private bool m_searching;
        private bool m_show_detailtip = true;

        public buddytree_widget()
        {
            this.indent = 17;
            OnHoverItemChanged += on_hover_item_changed;
        }

        #region Properties

        public IFrameworkWindow iframework_wnd
        {
            get { return m_iframework_wnd; }
            set
            {
                m_iframework_wnd = value;
                // The agency is rebuilt on every assignment, null included.
                m_agency = value == null ? new IFrameworkWindowAgency() : new IFrameworkWindowAgency(value);
            }
        }

        public IFrameworkWindowAgency iframework_wnd_agency
        {
            get { return m_agency; }
        }

        public ToolTip MyToolTip
        {
            get { return m_tooltip; }
        }

        /// <summary>
        /// Buddy row layout. The icon modes set the buddies side by side as tiles.
        /// </summary>
        public new BuddyTreeDisplayMode DisplayMode
        {
            get { return m_display_mode; }
            set
            {
                m_display_mode = value;
                // The icon modes map to multiline_single, and every other mode maps to
                // multiline_corrent.
                base.DisplayMode = (value == BuddyTreeDisplayMode.Icon || value == BuddyTreeDisplayMode.LargeIcon)
                    ? TreeDisplayMode.multiline_single : TreeDisplayMode.multiline_corrent;
            }
        }

        /// <summary>
        /// While searching, buddies are added at the top level and no group rows are shown.
        /// </summary>
        public bool searching
        {
            get { return m_searching; }
            set { m_searching = value; }
        }

        /// <summary>Hover cards are shown for buddies.</summary>
        public bool show_detailtip
        {
            get { return m_show_detailtip; }
            set { m_show_detailtip = value; }
        }

        public SORTSTYLE sort_style
        {
            get { return m_cmp.sort_style; }
            set
            {
                m_cmp.sort_style = value;
                // Before the handle exists, only the comparer changes. The re-sort then happens on
                // the next sort_allitems.
                if (IsHandleCreated && !IsDisposed)
                    sort_allitems(true);
            }
        }

        /// <summary>
        /// Empties the tree; true also repaints it.
        /// </summary>
        public bool allitems
        {
            set { remove_allitems(value); }
        }

        public new void remove_allitems(bool fRepaint)
        {
            // Expand handlers are removed before the maps are cleared, because the map is the only
            // list of group rows to unsubscribe.
            foreach (tree<item_type>.iterator it in m_group_map.Values)
            {
                if (it != null && !it.is_end)
                    it.data.OnExpandChanged -= on_group_item_expand_changed;
            }
            m_group_map.Clear();
            m_buddy_map.Clear();
            base.remove_allitems(fRepaint);
        }

        public override void clear(bool fRepaint)
        {
            remove_allitems(fRepaint);
        }

        #endregion

        #region Groups

        public tree<item_type>.iterator add_group(ContactGroupBase group, bool fRepaint)
        {
            if (group == null)
                throw new ArgumentNullException("group");
            return add_group_item(group, group.Name, fRepaint);
        }

        public tree<item_type>.iterator add_group(SystemFixedContactGroup group, bool fRepaint)
        {
            if (group == null)
                throw new ArgumentNullException("group");
            return add_group_item(group, group.Name, fRepaint);
        }

        /// <summary>
        /// A group that is already present is not added again, but the top level is still re-sorted
        /// and the existing row is returned.
        /// </summary>
        public tree<item_type>.iterator add_group_sorted(ContactGroupBase group, bool fRepaint)
        {
            tree<item_type>.iterator it = add_group(group, false);
            sort_children(m_items.root, m_cmp, fRepaint);
            return it;
        }

        private tree<item_type>.iterator add_group_item(object group, string name, bool fRepaint)
        {
            tree<item_type>.iterator it;
            // A duplicate group returns its existing row without adding a second row or a second
            // expand handler.
            if (m_group_map.TryGetValue(group, out it))
                return it;
            tree_widget_group item = new tree_widget_group(group, name);
            item.OnExpandChanged += on_group_item_expand_changed;
            it = insert(item, fRepaint);
            m_group_map.Add(group, it);
            return it;
        }

        public tree<item_type>.iterator remove_group(ContactGroupBase group, bool fRepaint)
        {
            tree<item_type>.iterator it;
            if (group == null || !m_group_map.TryGetValue(group, out it))
                return end;
            it.data.OnExpandChanged -= on_group_item_expand_changed;
            m_group_map.Remove(group);
            // Map keys for the group's buddies are dropped, so a later add_buddy into a re-added
            // group will not find stale rows.
            forget_buddies_of(group);
            return erase(it, fRepaint);
        }

        public void rename_group(ContactGroupBase group, string name, bool fRepaint)
        {
            tree<item_type>.iterator it;
            if (group == null || !m_group_map.TryGetValue(group, out it))
                return;
            ((tree_widget_group)it.data).name = name;
            // Only this row is redrawn, because a rename does not change the layout.
            if (fRepaint)
                draw_item(it);
        }

        public void expand_group(ContactGroupBase group, bool fExpand, bool fRepaint)
        {
            expand_group_item(group, fExpand, fRepaint);
        }

        public void expand_group(SystemFixedContactGroup group, bool fExpand, bool fRepaint)
        {
            expand_group_item(group, fExpand, fRepaint);
        }

        private void expand_group_item(object group, bool fExpand, bool fRepaint)
        {
            tree<item_type>.iterator it;
            if (group == null || !m_group_map.TryGetValue(group, out it))
                return;
            it.data.expand = fExpand;
            // Relayout runs only when requested, so several expands can be batched.
            if (fRepaint)
                relayout();
        }

        private void on_group_item_expand_changed(object sender, bool bExpanded)
        {
            // The sender is the group row, and its context is forwarded together with the new
            // state.
            if (on_group_expand_changed != null)
                on_group_expand_changed(this, ((item_type)sender).context, bExpanded);
        }

        #endregion

        #region Buddies

        /// <summary>Adds a buddy at the top level (no group, or a search hit).</summary>
        public tree<item_type>.iterator add_buddy(Contact contact, bool fRepaint)
        {
            return add_buddy_item(null, contact, fRepaint);
        }

        public tree<item_type>.iterator add_buddy(ContactGroupBase group, Contact contact, bool fRepaint)
        {
            return add_buddy_item(group, contact, fRepaint);
        }

        public tree<item_type>.iterator add_buddy(SystemFixedContactGroup group, Contact contact, bool fRepaint)
        {
            return add_buddy_item(group, contact, fRepaint);
        }

        /// <summary>
        /// Adds one row for the buddy under the group (null: the top level). A buddy already in
        /// that group, or a group the tree does not show, adds nothing.
        /// </summary>
        private tree<item_type>.iterator add_buddy_item(object group, Contact contact, bool fRepaint)
        {
            if (contact == null)
                throw new ArgumentNullException("contact");
            // The same contact in two groups gets two separate keys and two rows.
            pair<Contact, object> key = new pair<Contact, object>(contact, group);
            tree<item_type>.iterator it;
            if (m_buddy_map.TryGetValue(key, out it))
                return it;
            tree<item_type>.iterator parent = m_items.root;
            // A group the tree does not show returns end and adds nothing, so the group must be
            // added first.
            if (group != null && !m_group_map.TryGetValue(group, out parent))
                return end;
            tree_widget_buddy item = new tree_widget_buddy(contact);
            item.context = contact;
            // The row is inserted without repaint. The single relayout below runs after the counts
            // are updated.
            it = insert(item, parent, false);
            m_buddy_map.Add(key, it);
            update_group_counts(parent);
            if (fRepaint)
                relayout();
            return it;
        }

        /// <summary>Removes every row of the buddy.</summary>
        public void remove_buddy(Contact contact, bool fRepaint)
        {
            // The keys are copied first, because removing from a Dictionary while enumerating it
            // would throw.
            foreach (pair<Contact, object> key in new List<pair<Contact, object>>(m_buddy_map.Keys))
            {
                if (key.first != contact)
                    continue;
                tree<item_type>.iterator it = m_buddy_map[key];
                m_buddy_map.Remove(key);
                // The parent is taken before erase, while the iterator is still valid, so the
                // group's counts can be refreshed afterwards.
                tree<item_type>.iterator parent = this.parent(it);
                erase(it, false);
                update_group_counts(parent);
            }
            if (fRepaint)
                relayout();
        }

        /// <summary>
        /// Only map entries are removed here. remove_group erases the group row right after calling
        /// this.
        /// </summary>
        private void forget_buddies_of(object group)
        {
            foreach (pair<Contact, object> key in new List<pair<Contact, object>>(m_buddy_map.Keys))
            {
                if (key.second == group)
                    m_buddy_map.Remove(key);
            }
        }

        /// <summary>The rows of a buddy, one per group it is shown in.</summary>
        private List<tree<item_type>.iterator> rows_of(Contact contact)
        {
            List<tree<item_type>.iterator> rows = new List<tree<item_type>.iterator>();
            // Scans every entry, so the cost grows with the total number of rows in the tree.
            foreach (KeyValuePair<pair<Contact, object>, tree<item_type>.iterator> entry in m_buddy_map)
            {
                if (entry.Key.first == contact)
                    rows.Add(entry.Value);
            }
            return rows;
        }

        /// <summary>
        /// Refreshes the rows of a buddy after a change of the given kind, and the counts of the
        /// groups they are in; fSort re-sorts the tree.
        /// </summary>
        public void update_contact_info(Contact contact, ContactEventType event_type, bool fSort, bool fRepaint)
        {
            if (contact == null)
                return;
            foreach (tree<item_type>.iterator it in rows_of(contact))
            {
                tree_widget_buddy buddy = it.data as tree_widget_buddy;
                if (buddy != null)
                    buddy.update_contact_info(contact, event_type, false);
                // Counts are refreshed for each row's group, because the change may be a presence
                // change that moves the online count.
                update_group_counts(parent(it));
            }
            // Sorting repaints through sort_allitems. Otherwise a plain Invalidate is enough,
            // since no row moved.
            if (fSort)
                sort_allitems(fRepaint);
            else if (fRepaint)
                Invalidate();
        }

        /// <summary>True when a row of the buddy shows the "space updated" flag.</summary>
        public bool BuddyFeikeFlag(Contact contact)
        {
            foreach (tree<item_type>.iterator it in rows_of(contact))
            {
                tree_widget_buddy buddy = it.data as tree_widget_buddy;
                if (buddy != null && buddy.ShowFeikeFlag)
                    return true;
            }
            return false;
        }

        /// <summary>Online and total buddies of a group row.</summary>
        private void update_group_counts(tree<item_type>.iterator group)
        {
            if (group == null || group.is_end)
                return;
            tree_widget_group item = group.data as tree_widget_group;
            if (item == null)
                return;
            // Non-buddy rows and rows without a contact are skipped, and a null presence counts as
            // offline. For example, three buddies with two online give set_counts(2, 3).
            int online = 0, total = 0;
            for (tree<item_type>.iterator it = first_child(group); !it.is_end; it = next_sibling(it))
            {
                tree_widget_buddy buddy = it.data as tree_widget_buddy;
                if (buddy == null || buddy.contact == null)
                    continue;
                total++;
                if (buddy.contact.Presence != null && buddy.contact.Presence.IsOnline)
                    online++;
            }
            item.set_counts(online, total);
        }

        /// <summary>
        /// Sorts the buddies of every group, then the top level, by the current sort style.
        /// </summary>
        public void sort_allitems(bool fRepaint)
        {
            // Each top-level row gets fresh counts and sorted children. Buddy rows at the top
            // level are left alone by update_group_counts.
            for (tree<item_type>.iterator it = first_item; !it.is_end; it = next_sibling(it))
            {
                update_group_counts(it);
                sort_children(it, m_cmp, false);
            }
            // The top level is sorted last, after every group's counts and children are up to
            // date.
            sort_children(m_items.root, m_cmp, fRepaint);
            if (fRepaint)
                relayout();
        }

        #endregion

        #region Drag and drop

        protected override void OnPreDragItem(dragging_data data, ref bool fCancel)
        {
            base.OnPreDragItem(data, ref fCancel);
            // Only buddy rows can be dragged. Any other row cancels the drag, even if the base
            // allowed it.
            if (!(data.dragging_item.data is tree_widget_buddy))
                fCancel = true;
        }

        /// <summary>The user group a drop on the hovered row goes into, or null.</summary>
        private ContactGroupBase drop_target()
        {
            tree<item_type>.iterator target = hover_item;
            if (target == null || target.is_end)
                return null;
            // Hovering a buddy row resolves to its parent group. A top-level buddy or a fixed
            // group gives null because its context is not a ContactGroupBase.
            if (!(target.data is tree_widget_group))
                target = parent(target);
            if (target == null || target.is_end || target.data == null)
                return null;
            return target.data.context as ContactGroupBase;
        }

        protected override void OnDragItemOver(DragEventArgs drgevent, dragging_data data)
        {
            base.OnDragItemOver(drgevent, data);
            ContactGroupBase target = drop_target();
            // Drags from other controls, or over anything but a user group, keep the effect the
            // base set.
            if (target == null || data.source != this)
                return;
            ContactGroupBase source = parent(data.dragging_item).is_end ? null : parent(data.dragging_item).data.context as ContactGroupBase;
            // A drop back into the buddy's own group leaves the effect unchanged.
            if (source == target)
                return;
            // Bit 8 of KeyState is the Ctrl key, so Ctrl gives Copy and anything else gives Move.
            drgevent.Effect = (drgevent.KeyState & 8) == 8 ? DragDropEffects.Copy : DragDropEffects.Move;
        }

        /// <summary>
        /// A buddy dropped on another user group is moved there, or copied with Ctrl; several
        /// buddies are handed on together.
        /// </summary>
        protected override void OnDragDropItem(dragging_data data)
        {
            base.OnDragDropItem(data);
            ContactGroupBase target = drop_target();
            if (target == null || data.source != this)
                return;
            // At drop time the modifier state is read from Control.ModifierKeys instead of the
            // drag event.
            bool fMove = (Control.ModifierKeys & Keys.Control) != Keys.Control;
            if (data.dragging_items.Count > 1)
            {
                Dictionary<IicUri, ArrayList> dic = new Dictionary<IicUri, ArrayList>();
                foreach (tree<item_type>.iterator it in data.dragging_items)
                {
                    tree_widget_buddy buddy = it.data as tree_widget_buddy;
                    if (buddy == null)
                        continue;
                    ArrayList groups;
                    if (!dic.TryGetValue(buddy.contact.Uri, out groups))
                    {
                        groups = new ArrayList();
                        dic.Add(buddy.contact.Uri, groups);
                    }
                    // For example, a buddy dragged from group 4 to target 7 adds [4, 7]. If its
                    // row in group 5 was also dragged, the list becomes [4, 7, 5, 7]. A top-level
                    // row adds null as its source.
                    groups.Add(source_group_id(it));
                    groups.Add(target.Id);
                }
                // The multi-row branch returns here, so the single-buddy event is never raised for
                // it.
                if (on_drop_contacts_into_group != null)
                    on_drop_contacts_into_group(this, dic, fMove);
                return;
            }
            tree_widget_buddy dragged = data.dragging_item.data as tree_widget_buddy;
            if (dragged != null && on_drop_contact_into_group != null)
                on_drop_contact_into_group(this, target, source_group_id(data.dragging_item), dragged.contact, fMove);
        }

        private int? source_group_id(tree<item_type>.iterator it)
        {
            tree<item_type>.iterator group = parent(it);
            // Gives null for top-level rows and for groups whose context is not a
            // ContactGroupBase, such as fixed groups.
            if (group == null || group.is_end || group.data == null)
                return null;
            ContactGroupBase source = group.data.context as ContactGroupBase;
            return source == null ? (int?)null : source.Id;
        }

        #endregion

        #region Hover card

        /// <summary>A buddy the pointer moved to while the card showed another.</summary>
        private tree_widget_buddy m_tip_timer_arg;

        /// <summary>
        /// As in the group and address-book trees: each hover change schedules one tick of the
        /// shared GlobalTimer, and the tick decides whether the card shows, moves or hides.
        /// </summary>
        private void on_hover_item_changed(object sender)
        {
            if (!show_detailtip || iframework_wnd == null)
                return;
            try
            {
                Tip_Form tipForm = Tip_Builder.Instance(iframework_wnd).TipForm;
                tree_widget_buddy buddy = hover_item.is_end ? null : hover_item.data as tree_widget_buddy;
                if (buddy == null)
                {
                    // When the pointer leaves buddy rows, a tick is scheduled to hide the card. No
                    // tick is scheduled if the pointer is over the card itself or the card is
                    // playing.
                    if (!tipForm.Bounds.Contains(Cursor.Position) && !tipForm.IsPlaying)
                        GlobalTimer.Register(on_tip_timer_tick, 5);
                    return;
                }
                if (tipForm.Visible)
                {
                    // Any pending tick is cancelled first. A new one is scheduled only to switch
                    // the card to a different contact.
                    GlobalTimer.Unregister(on_tip_timer_tick);
                    if (Tip_Builder.Instance(iframework_wnd).Contact != buddy.contact && !tipForm.IsPlaying)
                    {
                        m_tip_timer_arg = buddy;
                        GlobalTimer.Register(on_tip_timer_tick, 5);
                    }
                }
                else
                {
                    // While the card is hidden, every hover change schedules a tick to show it.
                    GlobalTimer.Register(on_tip_timer_tick, 5);
                }
            }
            catch (Exception e)
            {
                ClientLogger.WriteException(e);
            }
        }

        /// <summary>
        /// One-shot. A new card shows only while the main window is the foreground window.
        /// </summary>
        private void on_tip_timer_tick(object sender, EventArgs e)
        {
            // The tick unregisters itself first, so each registration fires at most once.
            GlobalTimer.Unregister(on_tip_timer_tick);
            // No card is shown during disposal, while a row is being edited, or when hover cards
            // are turned off.
            if (!IsHandleCreated || IsDisposed || is_editing_item || !show_detailtip)
                return;
            Tip_Form tipForm = Tip_Builder.Instance(iframework_wnd).TipForm;
            tree_widget_buddy buddy = hover_item.is_end ? null : hover_item.data as tree_widget_buddy;
            tree_widget_buddy moved_to = m_tip_timer_arg;
            m_tip_timer_arg = null;
            if (tipForm.Visible)
            {
                // The card switches only if the pointer is still on the buddy it moved to.
                // Otherwise the card hides, unless the pointer is over the card.
                if (moved_to != null && buddy == moved_to)
                    Tip_Builder.Instance(iframework_wnd).ShowTipForm(this, buddy.bounds, buddy.contact);
                else if (!tipForm.Bounds.Contains(Cursor.Position))
                    tipForm.TryHideObject(this);
                return;
            }
            // A hidden card is shown only for a hovered buddy, and only while the main window is
            // in the foreground.
            if (buddy == null || iframework_wnd.MainWindow.Handle != NativeMethods.GetForegroundWindow())
                return;
            // The card uses the tree's font, so its text matches the rows.
            tipForm.Font = Font;
            Tip_Builder.Instance(iframework_wnd).ShowTipForm(this, buddy.bounds, buddy.contact);
        }

        #endregion
    }
}
