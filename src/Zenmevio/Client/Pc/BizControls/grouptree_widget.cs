/*
 * Shows personal groups as top-level tree rows with their members beneath them, and members with
 * no group directly at the root. Two dictionaries map each group, and each (member, group) pair,
 * to its tree iterator, so lookups and removals never walk the tree; every add, remove and clear
 * method updates these maps and the group node event subscriptions together with the tree. The
 * sorted variants insert first and then reorder with the current comparer. Hovering a group row
 * schedules a GlobalTimer tick, and that tick shows, swaps or hides a shared tip form holding one
 * reused Group_tip_widget. Repaints are requested asynchronously by posting WM_USER_UPDATE_WIDGET
 * to the control's own handle.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using std;
using WelreTia;

using Zenmevio.Client.Utils;
using Zenmevio.Client.Utils.Win32;
using Zenmevio.Utils;

namespace Zenmevio.Client.Pc.BizControls
{
    public partial class grouptree_widget : tree_widget
    {
        /// <summary>
        /// Comparer used by every sort method; while it is null, sort_members, sort_allitems and
        /// the sorting branches of the add and update methods do nothing.
        /// </summary>
        private IComparer<item_type> m_cmp = null;

        /// <summary>
        /// Group whose tip should replace the one already on screen; it is set only when the tip
        /// form is visible for a different group, and OnTipTimerTick consumes and clears it.
        /// </summary>
        private grouptree_group m_tip_timer_arg = null;
        /// <summary>
        /// True once this widget's handlers are attached to the tip form; on_tip_handledestroyed
        /// resets it so the next tick that shows a tip attaches them again.
        /// </summary>
        private bool m_tip_equiped = false;

        /// <summary>
        /// Window handed both to Tip_Builder.Instance, to find the shared tip form, and to the tip
        /// widget gt.
        /// </summary>
        private IFrameworkWindow _iframework;

        public delegate void group_expand_changed_handler(object sender, grouptree_group groupNode, bool fExpanded);
        public event group_expand_changed_handler on_group_expand_changed;
        public delegate void group_expand_changing_handler(object sender, grouptree_group group, bool fExpanding, CancelEventArgs args);
        /// <summary>
        /// The CancelEventArgs object from the group node is passed through unchanged, so a
        /// subscriber that sets Cancel writes to the node's own arguments.
        /// </summary>
        public event group_expand_changing_handler on_group_expand_changing;
        public delegate void group_click_portrait_handler(object sender, grouptree_group group);
        public event group_click_portrait_handler on_group_click_portrait;
        public delegate void group_click_socrerank_handler(object sender, grouptree_group group);
        public event group_click_socrerank_handler on_group_click_socrerank;
        public delegate void group_doubleclick_handler(object sender, grouptree_group group);
        public event group_doubleclick_handler on_group_doubleclick;

        /// <summary>
        /// 所有分组的哈希表
        /// </summary>
        Dictionary<PersonalGroup, tree<item_type>.iterator> m_group_iterator_map = new Dictionary<PersonalGroup, tree<item_type>.iterator>();

        /// <summary>
        /// 所有成员的哈希表
        /// </summary>
        Dictionary<pair<PersonalGroupMember, PersonalGroup>, tree<item_type>.iterator> m_member_iterator_map = new Dictionary<pair<PersonalGroupMember, PersonalGroup>, tree<item_type>.iterator>();

        /// <summary>
        /// Exposes the ToolTip created with the field myToolTip.
        /// </summary>
        public ToolTip MyToolTip
        {
            get { return myToolTip; }
        }

        /// <summary>
        /// 获取当前是否存在任何分组。
        /// </summary>
        public bool hasGroup
        {
            // Counts only groups that were inserted successfully, because add_group records a
            // group in the map only when insert returns a real iterator.
            get { return m_group_iterator_map.Count > 0; }
        }

        /// <summary>
        /// 获取或设置是否显示详细信息的值
        /// </summary>
        public bool show_detail
        {
            // Read by on_tip_mouse_leavehide: while false, the tip form's leave-hide request is
            // not cancelled.
            get { return m_show_detail; }
            set
            {
                // Assigning the current value returns early, so no repaint is posted.
                if (value == m_show_detail)
                {
                    return;
                }
                m_show_detail = value;
                // Before the handle exists, or after disposal, the value is stored but no repaint
                // is posted, because PostMessage needs a live window handle.
                if (IsHandleCreated && !IsDisposed)
                {
                    win32api_wrapper.PostMessage(Handle, (uint)win32_message.WM_USER_UPDATE_WIDGET, (IntPtr)tree_widget_update_type.tu_repaint, IntPtr.Zero);
                }
            }
        }
        /// <summary>
        /// Details are shown by default.
        /// </summary>
        private bool m_show_detail = true;

        //设置、获取用来成员间排序的比较子
        public IComparer<item_type> comparer
        {
            // The comparer is always stored, but an immediate full resort happens only when the
            // handle exists and the new value is non-null; assigning null keeps the current order.
            set
            {
                m_cmp = value;
                if (!IsHandleCreated || IsDisposed)
                {
                    return;
                }
                if (m_cmp == null)
                {
                    return;
                }
                // Reorders members inside each group and then the top level, and posts a repaint.
                sort_allitems(true);
            }
            get
            {
                return m_cmp;
            }
        }

        public IFrameworkWindow Iframework_wnd
        {
            get { return _iframework; }
            // The tip widget receives the same window, so gt and Tip_Builder both work from one
            // framework instance.
            set
            {
                _iframework = value;
                gt.iframe = _iframework;
            }
        }

        /// <summary>
        /// A single tip widget is reused for every group tip; its Group property is reassigned just
        /// before each show.
        /// </summary>
        Group_tip_widget gt = new Group_tip_widget();
        /// <summary>
        /// 构造函数
        /// </summary>
        public grouptree_widget()
        {
            // PreInitializeComponent, InitializeComponent and PostInitializeComponent run in this
            // order; the last one fills in images only after the designer part has run.
            PreInitializeComponent();
            InitializeComponent();
            PostInitializeComponent();

            // Hover changes drive the tip form through OnBaseHoverItemChanged and OnTipTimerTick.
            OnHoverItemChanged += new OnHoverItemChangedHandler(OnBaseHoverItemChanged);
        }

        /// <summary>
        /// 初始化组件之前执行内容
        /// </summary>
        private void PreInitializeComponent()
        {

        }

        /// <summary>
        /// Loads the default expand and collapse images only when none are set, so images assigned
        /// earlier are kept.
        /// </summary>
        private void PostInitializeComponent()
        {
            if (expand_image == null)
            {
                expand_image = ZenmevioResources.GetImage("Images.tree_expand.png");
            }
            if (collapse_image == null)
            {
                collapse_image = ZenmevioResources.GetImage("Images.tree_collapse.png");
            }
        }
        ToolTip myToolTip = new ToolTip();

        /// <summary>
        /// 清除所有节点。
        /// </summary>
        /// <param name="fRepaint">指示是否重绘。</param>
        public override void clear(bool fRepaint)
        {
            // Goes through remove_allitems so that both maps and the group event handlers are
            // cleared too; clearing the base tree alone would leave iterators to erased nodes in
            // the maps.
            remove_allitems(fRepaint);
        }

        /// <summary>
        /// 加入一个分组
        /// </summary>
        /// <param name="group">分组对象</param>
        /// <param name="fRepaint">指示是否重绘</param>
        public tree<item_type>.iterator add_group(PersonalGroup group, bool fRepaint)
        {
            // A null group is rejected before anything is inserted.
            if (group == null)
            {
                throw new ArgumentNullException("group");
            }
            grouptree_group gr = new grouptree_group(group);
            gr.context = group;
            // Groups are appended at the root without a repaint; insert returns end when it fails.
            tree<item_type>.iterator it = insert(gr, false);
            // Handlers are attached and the group is recorded only on success. A group that is
            // already in the map makes Dictionary.Add throw ArgumentException.
            if (!tree<item_type>.iterator.is_equal(it, end))
            {
                gr.OnExpandChanged += on_expand_group;
                gr.OnExpandChanging += on_expanding_group;
                gr.on_group_click_scorerank += on_click_group_socrerank;
                gr.on_group_click_portrait += on_click_group_portrait;
                // New groups start collapsed.
                gr.expand = false;
                m_group_iterator_map.Add(group, it);
            }
            // The repaint request is posted whenever fRepaint is set, even if the insert failed.
            if (fRepaint)
            {
                win32api_wrapper.PostMessage(Handle, (uint)win32_message.WM_USER_UPDATE_WIDGET, (IntPtr)tree_widget_update_type.tu_repaint, IntPtr.Zero);
            }
            return it;
        }

        /// <summary>
        /// 根据当前的比较子的规则加入一个已排序的分组
        /// </summary>
        /// <param name="group">分组对象</param>
        /// <param name="fRepaint">指示是否重绘</param>
        public tree<item_type>.iterator add_group_sorted(PersonalGroup group, bool fRepaint)
        {
            if (group == null)
            {
                throw new ArgumentNullException("group");
            }
            // Inserts without repainting, so that only the sort step below repaints once.
            tree<item_type>.iterator it = add_group(group, false);
            if (m_cmp != null)
            {
                // Sorting the root children reorders every top-level row, which covers all groups
                // and any members without a group; the members inside the groups keep their order.
                // Without a comparer, the group stays where it was appended.
                sort_children(m_items.root, m_cmp, fRepaint);
            }
            return it;
        }

        /// <summary>
        /// 删除指定分组及其包含的所有联系人
        /// </summary>
        /// <param name="group">分组对象</param>
        /// <param name="fRepaint">指示是否重绘</param>
        public tree<item_type>.iterator remove_group(PersonalGroup group, bool fRepaint)
        {
            // Unknown groups return end. A null group makes Dictionary.TryGetValue throw
            // ArgumentNullException.
            tree<item_type>.iterator it = null;
            if (m_group_iterator_map.TryGetValue(group, out it))
            {
                if (it == null || is_equal(end, it))
                {
                    return end;
                }
                grouptree_group gr = it.data as grouptree_group;
                gr.OnExpandChanged -= on_expand_group;
                gr.OnExpandChanging -= on_expanding_group;
                gr.on_group_click_portrait -= on_click_group_portrait;
                gr.on_group_click_scorerank -= on_click_group_socrerank;
                // Members are cleared before the group node is erased, so their entries leave
                // m_member_iterator_map instead of pointing into an erased subtree.
                clear_members(group, false);
                m_group_iterator_map.Remove(group);
                // The group's map entry is removed before the node is erased, and erase decides
                // both the returned iterator and the repaint.
                return erase(it, fRepaint);
            }
            else
            {
                return end;
            }
        }

        /// <summary>
        /// 向指定分组中加入联系人
        /// </summary>
        /// <param name="group">分组对象，若为指定为null，则该成员不属于任何组。</param>
        /// <param name="member">成员对象</param>
        /// <param name="fRepaint">指示是否重绘。</param>
        public tree<item_type>.iterator add_member(PersonalGroup group, PersonalGroupMember member, bool fRepaint)
        {
            // Only the member is checked here; the string passed as the parameter name is the
            // literal "group or member".
            if (member == null)
            {
                throw new ArgumentNullException("group or member");
            }
            grouptree_member gr = new grouptree_member(member);
            gr.context = member;
            tree<item_type>.iterator it;
            if (group != null)
            {
                tree<item_type>.iterator grit;
                // A group that is not in the map, or whose iterator is end, makes the call return
                // end, and the member is not added anywhere.
                if (!m_group_iterator_map.TryGetValue(group, out grit))
                {
                    return end;
                }
                if (grit == null || is_equal(end, grit))
                {
                    return end;
                }
                it = insert(gr, grit, fRepaint);
            }
            else
            {
                // With no group, the member becomes a root row beside the groups.
                it = insert(gr, fRepaint);
            }
            if (it != null && !is_equal(end, it))
            {
                // The key pairs the member with the group passed in, so one member under two
                // groups gets two separate entries; adding the same pair twice makes Add throw.
                m_member_iterator_map.Add(new pair<PersonalGroupMember,PersonalGroup>(member, group), it);
            }
            // insert already received fRepaint, so a repainting call both inserts with a repaint
            // and posts one more update message.
            if (fRepaint)
            {
                win32api_wrapper.PostMessage(Handle, (uint)win32_message.WM_USER_UPDATE_WIDGET, (IntPtr)tree_widget_update_type.tu_repaint, IntPtr.Zero);
            }
            return it;
        }

        /// <summary>
        /// 根据当前的比较子的规则向指定分组中加入已排序的联系人。
        /// </summary>
        /// <param name="group">分组对象，若为指定为null，则该成员不属于任何组。</param>
        /// <param name="member">成员对象</param>
        /// <param name="fRepaint">指示是否重绘。</param>
        public tree<item_type>.iterator add_member_sorted(PersonalGroup group, PersonalGroupMember member, bool fRepaint)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }
            // Adds without a repaint, then sorts once with the caller's fRepaint.
            tree<item_type>.iterator it = add_member(group, member, false);
            // A root member is sorted through sort_allitems, because it sits among the top-level
            // rows; a grouped member needs only its own group's children sorted.
            if (group == null)
            {
                sort_allitems(fRepaint);
            }
            else
            {
                sort_members(group, fRepaint);
            }
            // The returned iterator comes from add_member, so it is end when the group was
            // unknown, and the sort above still runs.
            return it;
        }

        /// <summary>
        /// 删除指定分组中的指定联系人。
        /// </summary>
        /// <param name="group">分组对象，若为指定为null，则成员属于无分组联系人根节点。</param>
        /// <param name="member">成员对象</param>
        /// <param name="fRepaint">指示是否重绘。</param>
        public tree<item_type>.iterator remove_member(PersonalGroup group, PersonalGroupMember member, bool fRepaint)
        {
            tree<item_type>.iterator it;
            // The lookup builds the same pair that add_member stored, so the caller must pass the
            // same group, or null, that was used when the member was added.
            if (m_member_iterator_map.TryGetValue(new pair<PersonalGroupMember, PersonalGroup>(member, group), out it))
            {
                if (it == null || is_equal(end, it))
                {
                    return end;
                }
                // The map entry is removed first, so the map never keeps an iterator to an erased
                // node.
                m_member_iterator_map.Remove(new pair<PersonalGroupMember, PersonalGroup>(member, group));
                return erase(it, fRepaint);
            }
            else
            {
                return end;
            }
        }

        /// <summary>
        /// 清除指定分组中的所有联系人。
        /// </summary>
        /// <param name="group">分组对象，若为指定为null，则成员属于无分组联系人根节点。</param>
        /// <param name="fRepaint">指示是否重绘。</param>
        public void clear_members(PersonalGroup group, bool fRepaint)
        {
            tree<item_type>.iterator grit;
            // A null group throws ArgumentNullException here, before the try block.
            if (!m_group_iterator_map.TryGetValue(group, out grit))
            {
                return;
            }
            if (grit == null || is_equal(end, grit))
            {
                return;
            }
            try
            {
                // Example: for children A, B and C, last is C and is then advanced to the position
                // after C; the loop erases A, B and C, using each erase result as the next
                // iterator, and stops when it reaches that position or end.
                tree<item_type>.iterator last = last_child(grit);
                if (last != null && !is_equal(end, last))
                {
                    last++;
                    for (tree<item_type>.iterator it = first_child(grit); it != null && !is_equal(end, it) && !is_equal(last, it); it = erase(it, false))
                    {
                        // Waiting items are not grouptree_member, so their key becomes (null,
                        // group), which is exactly how add_waiting_item stored them; their entries
                        // are removed as well.
                        m_member_iterator_map.Remove(new pair<PersonalGroupMember, PersonalGroup>(it.data is grouptree_member ? (it.data as grouptree_member).member : null, group));
                    }
                }
                if (fRepaint)
                {
                    win32api_wrapper.PostMessage(Handle, (uint)win32_message.WM_USER_UPDATE_WIDGET, (IntPtr)tree_widget_update_type.tu_repaint, IntPtr.Zero);
                }
            }
            catch(Exception e)
            {
                // Exceptions are logged and not rethrown, so when one occurs, part of the group's
                // members may already be erased and unmapped.
                ClientLogger.WriteException(e);
            }
        }

        /// <summary>
        /// 在一个分组对象中加入一个等待项
        /// </summary>
        /// <param name="group">分组对象，若为指定为null，则该成员不属于任何组。</param>
        /// <param name="strWaitingText">向分组中加入的等待项的提示文本</param>
        /// <param name="fRepaint">指示是否重绘。</param>
        public tree<item_type>.iterator add_waiting_item(PersonalGroup group, string strWaitingText, bool fRepaint)
        {
            // A null text adds nothing and returns end; an empty string is accepted.
            if (strWaitingText == null)
            {
                return end;
            }
            tree<item_type>.iterator it = end;
            if (group == null)
            {
                // With no group, the waiting item goes to the root, and its key is (null, null).
                grouptree_waiting gr = new grouptree_waiting(group, strWaitingText);
                it = insert(gr, fRepaint);
            }
            else
            {
                tree<item_type>.iterator grit;
                // An unknown group adds nothing and returns end.
                if (!m_group_iterator_map.TryGetValue(group, out grit))
                {
                    return end;
                }
                if (grit == null || is_equal(end, grit))
                {
                    return end;
                }
                grouptree_waiting gr = new grouptree_waiting(group, strWaitingText);
                it = insert(gr, grit, fRepaint);
            }
            if (it != null && !is_equal(end, it))
            {
                // A null member marks the waiting item's key; add_member rejects null members, so
                // these keys never clash with real members, but a second waiting item for the same
                // group makes Add throw.
                m_member_iterator_map.Add(new pair<PersonalGroupMember, PersonalGroup>(null, group), it);
            }
            if (fRepaint)
            {
                win32api_wrapper.PostMessage(Handle, (uint)win32_message.WM_USER_UPDATE_WIDGET, (IntPtr)tree_widget_update_type.tu_repaint, IntPtr.Zero);
            }
            return it;
        }

        /// <summary>
        /// 从一个分组对象中删除等待项
        /// </summary>
        /// <param name="group">分组对象，若为指定为null，则该成员不属于任何组。</param>
        /// <param name="fRepaint">指示是否重绘。</param>
        public tree<item_type>.iterator remove_waiting_item(PersonalGroup group, bool fRepaint)
        {
            tree<item_type>.iterator it;
            // Looks up the (null, group) key that add_waiting_item stored.
            if (m_member_iterator_map.TryGetValue(new pair<PersonalGroupMember, PersonalGroup>(null, group), out it))
            {
                if (it == null || is_equal(end, it))
                {
                    return end;
                }
                m_member_iterator_map.Remove(new pair<PersonalGroupMember, PersonalGroup>(null, group));
                return erase(it, fRepaint);
            }
            else
            {
                return end;
            }
        }

        /// <summary>
        /// Declared with new, not override, so a call through a tree_widget reference runs the base
        /// method and leaves both maps untouched; clear is the overridden entry point that reaches
        /// this code.
        /// </summary>
        public new void remove_allitems(bool fRepaint)
        {
            foreach (tree<item_type>.iterator it in m_group_iterator_map.Values)
            {
                // Skips entries whose iterator is null or end, or whose data is not a group node.
                if (it != null && !is_equal(end, it) && it.data is grouptree_group)
                {
                    (it.data as grouptree_group).OnExpandChanged -= on_expand_group;
                    (it.data as grouptree_group).OnExpandChanging -= on_expanding_group;
                    (it.data as grouptree_group).on_group_click_portrait -= on_click_group_portrait;
                    (it.data as grouptree_group).on_group_click_scorerank -= on_click_group_socrerank;
                }
            }
            // Both maps are emptied before the tree, so no entry survives the nodes it points to.
            m_group_iterator_map.Clear();
            m_member_iterator_map.Clear();
            // Calls tree_widget's clear directly; calling this class's clear here would come back
            // to this method.
            base.clear(fRepaint);
        }

        /// <summary>
        /// 更新一个分组对象的显示信息
        /// </summary>
        /// <param name="group">要更新的分组对象</param>
        /// <param name="fSort">指示是否更新完之后按比较子的规则排序</param>
        public void update_group(PersonalGroup group, bool fSort, bool fRepaint)
        {
            tree<item_type>.iterator it;
            // An unknown group returns silently; a null group throws from TryGetValue.
            if (!m_group_iterator_map.TryGetValue(group, out it))
            {
                return;
            }
            if (it == null || is_equal(end, it))
            {
                return;
            }
            // With fSort set, the top-level rows are resorted and repainted as fRepaint says;
            // without a comparer, nothing happens, not even a repaint.
            if (fSort)
            {
                if (m_cmp != null)
                {
                    sort_children(m_items.root, m_cmp, fRepaint);
                    return;
                }
            }
            else if (fRepaint)
            {
                // When no sort is asked for, only this group's row is redrawn.
                draw_item(it);
            }
        }

        /// <summary>
        /// 更新一个联系人对象的显示信息
        /// </summary>
        /// <param name="group">联系人所在的分组</param>
        /// <param name="member">要更新的联系人</param>
        /// <param name="fSort">指示是否更新完之后按比较子的规则排序</param>
        public void update_member(PersonalGroup group, PersonalGroupMember member, bool fSort, bool fRepaint)
        {
            tree<item_type>.iterator it;
            // As in remove_member, the pair must match the one used when the member was added.
            if (!m_member_iterator_map.TryGetValue(new pair<PersonalGroupMember, PersonalGroup>(member, group), out it))
            {
                return;
            }
            if (it == null || is_equal(end, it))
            {
                return;
            }
            (it.data as grouptree_member).update();
            // The member node's update() call above runs first, so any sort below works on the
            // refreshed node.
            if (fSort)
            {
                // Grouped members need only their group sorted; root members need the full sort,
                // because they share the root with the groups.
                if (group != null)
                {
                    sort_members(group, fRepaint);
                    return;
                }
                else
                {
                    sort_allitems(fRepaint);
                    return;
                }
            }
            // This redraw runs only when fSort is false, because both sort branches return.
            if (fRepaint)
            {
                draw_item(it);
            }
        }

        /// <summary>
        /// 使用当前的比较子对一个分组中的所有联系人排序
        /// </summary>
        public void sort_members(PersonalGroup group, bool fRepaint)
        {
            // Without a comparer the group's order stays as it is and no repaint is requested.
            if (m_cmp == null)
            {
                return;
            }
            tree<item_type>.iterator it;
            if (!m_group_iterator_map.TryGetValue(group, out it))
            {
                return;
            }
            if (it == null || is_equal(end, it))
            {
                return;
            }
            // Sorts only this group's direct children.
            sort_children(it, m_cmp, fRepaint);
        }

        /// <summary>
        /// 使用当前的比较子对所有联系人对象排序
        /// </summary>
        public void sort_allitems(bool fRepaint)
        {
            if (m_cmp == null)
            {
                return;
            }
            // Sorts the children of every top-level row without repainting, so that at most one
            // repaint follows.
            for (tree<item_type>.iterator it = first_item; !is_equal(end, it); it = next_sibling(it))
            {
                sort_children(it, m_cmp, false);
            }
            // When the root is end the tree has no root to sort, and a repaint is posted even if
            // fRepaint is false.
            if (!is_equal(end, m_items.root))
            {
                sort_children(m_items.root, m_cmp, fRepaint);
            }
            else
            {
                win32api_wrapper.PostMessage(Handle, (uint)win32_message.WM_USER_UPDATE_WIDGET, (IntPtr)tree_widget_update_type.tu_repaint, IntPtr.Zero);
            }
        }

        /// <summary>
        /// 当某分组的展开状态改变后
        /// </summary>
        /// <param name="sender"></param>
        private void on_expand_group(object sender, bool bExpanded)
        {
            // Re-raises the node's event with this widget as sender and the node as the group
            // argument.
            if (on_group_expand_changed != null)
            {
                on_group_expand_changed(this, sender as grouptree_group, bExpanded);
            }
        }

        /// <summary>
        /// 当某分组即将改变展开状态时
        /// </summary>
        /// <param name="sender"></param>
        private void on_expanding_group(object sender, bool fExpanding, CancelEventArgs args)
        {
            // Forwards the expanding notice and its cancel arguments, with this widget as sender.
            if (on_group_expand_changing != null)
            {
                on_group_expand_changing(this, sender as grouptree_group, fExpanding, args);
            }
        }

        /// <summary>
        /// 点击分组联系人头像后
        /// </summary>
        /// <param name="sender">发送此次事件的对象</param>
        private void on_click_group_portrait(object sender)
        {
            // Exceptions thrown by subscribers are logged instead of propagating into the group
            // node.
            try
            {
                if (on_group_click_portrait != null)
                {
                    on_group_click_portrait(this, sender as grouptree_group);
                }
            }
            catch (Exception e)
            {
                ClientLogger.WriteException(e);
            }
        }

        /// <summary>
        /// 点击会话状态及等级后
        /// </summary>
        /// <param name="sender"></param>
        private void on_click_group_socrerank(object sender)
        {
            // Same forwarding and logging as the portrait click, for the score and rank area of a
            // group row.
            try
            {
                if (on_group_click_socrerank != null)
                {
                    on_group_click_socrerank(this, sender as grouptree_group);
                }
            }
            catch (Exception e)
            {
                ClientLogger.WriteException(e);
            }
        }

        /// <summary>
        /// HoverItem改变时执行的函数
        /// </summary>
        /// <param name="sender">触发此事件的对象</param>
        private void OnBaseHoverItemChanged(object sender)
        {
            try
            {
                Tip_Form form = Tip_Builder.Instance(Iframework_wnd).TipForm;
                // Without a shared tip form there is nothing to schedule.
                if (form == null) { return; }

                win32api_wrapper.WINDOWINFO wi = new win32api_wrapper.WINDOWINFO();
                wi.cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(wi);

                // The pointer has left every row; the tick that would hide the tip is scheduled
                // only when the cursor is not over the tip and the tip is not playing.
                if (hover_item == null || is_equal(hover_item, end))
                {
                    if (!form.Bounds.Contains(Cursor.Position) && !form.IsPlaying)
                    {
                        GlobalTimer.Register(OnTipTimerTick, 5);
                    }
                    return;
                }
                else if (!(hover_item.data is grouptree_group))
                {
                    //如果之前的Widget出现着Group_tip_widget则立即消失
                    if (!form.IsPlaying)
                    {
                        GlobalTimer.Register(OnTipTimerTick, 5);
                    }
                    return;
                }
                else if (form.Visible)
                {
                    // A pending tick is cancelled first; when the hovered group differs from the
                    // one shown, it is remembered in m_tip_timer_arg and the tick is scheduled
                    // again so the tip can switch to it.
                    GlobalTimer.Unregister(OnTipTimerTick);
                    //不是同一个Group
                    if (Tip_Builder.Instance(Iframework_wnd).Contact != ((hover_item.data as grouptree_group).group) && !form.IsPlaying)
                    {
                        m_tip_timer_arg = (hover_item.data as grouptree_group);
                        GlobalTimer.Register(OnTipTimerTick, 5);
                    }
                    return;
                }
                else
                {
                    // The tip is hidden and a group is hovered, so the tick is scheduled to show
                    // it after the delay.
                    GlobalTimer.Register(OnTipTimerTick, 5);
                    return;
                }
            }
            catch(Exception ex)
            {
                ClientLogger.WriteException(ex);
                return;
            }
        }

        /// <summary>
        /// Tips显示定时器到达
        /// </summary>
        /// <param name="sender">触发此事件的对象</param>
        /// <param name="e">事件参数</param>
        private void OnTipTimerTick(object sender, EventArgs e)
        {
            // Unregistering first makes each scheduled tick run once.
            GlobalTimer.Unregister(OnTipTimerTick);
            // No tip is shown or hidden while a row is being edited or when the window is gone.
            if (!IsHandleCreated || IsDisposed || is_editing_item)
            {
                return;
            }

            Tip_Form form = Tip_Builder.Instance(Iframework_wnd).TipForm;
            if (form == null) { return; }
            if (m_tip_timer_arg != null)
            {
                // Content is swapped only when the pointer is still on the remembered group and
                // the tip is still visible; otherwise the pending group is dropped and the normal
                // path below runs.
                if (form.Visible && hover_item != null && !is_equal(hover_item, end) && (hover_item.data == m_tip_timer_arg))
                {
                    grouptree_group group = hover_item.data as grouptree_group;
                    if (group == null)
                    {
                        return;
                    }
                    gt.Group = group.group;
                    gt.BringToFront();
                    form.show(this, m_tip_timer_arg.bounds, gt);
                    m_tip_timer_arg = null;
                    return;
                }
                else
                {
                    m_tip_timer_arg = null;
                }
            }
            // A visible tip is hidden only when the cursor is outside it, so moving from the row
            // onto the tip keeps it open.
            if (form.Visible)
            {
                if (!form.Bounds.Contains(Cursor.Position))
                {
                    form.TryHideObject(this);
                }
                return;
            }
            // A new tip is shown only while the main window is the foreground window.
            if (Iframework_wnd.MainWindow.Handle != NativeMethods.GetForegroundWindow())
            {
                return;
            }
            if (hover_item == null || is_equal(end, hover_item))
                return;
            // Only rows whose data is a grouptree_group and not a tree_widget_group reach
            // form.show below.
            if ((hover_item.data is tree_widget_group))
            {
                return;
            }
            // The shared form's handlers are attached once; on_tip_handledestroyed detaches them
            // and clears the flag.
            if (!m_tip_equiped)
            {
                form.on_mouse_leavehide += on_tip_mouse_leavehide;
                form.HandleDestroyed += on_tip_handledestroyed;
                m_tip_equiped = true;
            }
            if (!form.Visible)
            {
                // The tip takes this control's font, then shows gt at the hovered group's bounds.
                form.Font = Font;
                grouptree_group group = hover_item.data as grouptree_group;
                if (group == null)
                {
                    return;
                }
                gt.Group = group.group;
                gt.BringToFront();
                form.show(this, group.bounds, gt);
                return;
            }
        }

        /// <summary>
        /// Tip窗口里的鼠标离开后被触发的事件
        /// </summary>
        /// <param name="sender">触发此事件的对象</param>
        /// <param name="args">事件参数</param>
        private void on_tip_mouse_leavehide(object sender, CancelEventArgs args)
        {
            try
            {
                // While show_detail is false the arguments are left as they came, so the
                // leave-hide is not cancelled here.
                if (!show_detail)
                {
                    return;
                }
                Tip_Form form = sender as Tip_Form;
                if (form == null) return;
                // The hide is cancelled for now; the checks below decide whether a delayed tick
                // should hide the tip instead.
                args.Cancel = true;

                Point mousePos = PointToClient(Cursor.Position);
                // When the cursor is outside this control, hiding is left to a tick, which hides
                // the tip only if the cursor is also outside it.
                if (!ClientRectangle.Contains(mousePos))
                {
                    if (!(sender as Tip_Form).IsPlaying)
                    {
                        GlobalTimer.Register(OnTipTimerTick, 5);
                    }
                    return;
                }
                // A tip owned by another object is left alone, with the hide still cancelled.
                if (form.OwnerObject != null && this != form.OwnerObject)
                {
                    return;
                }
                MouseEventArgs e = new MouseEventArgs(
                    MouseButtons.None,
                    0, mousePos.X, mousePos.Y, 0);

                // Replays a mouse move at the current cursor position through this control's own
                // mouse handling; hover_item is checked right after it.
                OnMouseMove(e);

                if (hover_item == null || is_equal(hover_item, end))
                {
                    if (!(sender as Tip_Form).IsPlaying)
                    {
                        GlobalTimer.Register(OnTipTimerTick, 5);
                    }
                    return;
                }
                else
                {
                    args.Cancel = true;
                }
            }
            catch (Exception e)
            {
                ClientLogger.WriteException(e);
            }
        }

        /// <summary>
        /// 在Tip窗口即将被释放资源时
        /// </summary>
        private void on_tip_handledestroyed(object sender, EventArgs args)
        {
            try
            {
                // The flag is cleared first, so the next tip shown attaches the handlers again.
                m_tip_equiped = false;
                (sender as Tip_Form).on_mouse_leavehide -= on_tip_mouse_leavehide;
                (sender as Tip_Form).HandleDestroyed -= on_tip_handledestroyed;
            }
            catch (Exception e)
            {
                ClientLogger.WriteException(e);
            }
        }

        /// <summary>
        /// A double-click (or F6) on a group row is raised as on_group_doubleclick.
        /// </summary>
        protected override void OnItemDoubleClick(object sender, item_type item)
        {
            // The base handling runs before on_group_doubleclick is raised.
            base.OnItemDoubleClick(sender, item);
            if (item is grouptree_group && on_group_doubleclick != null)
            {
                on_group_doubleclick(this, (grouptree_group)item);
            }
        }

        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            // While the in-place editor is visible, every key goes to the base handling, so F6
            // does not trigger the group action during editing.
            if (m_item_edit != null && m_item_edit.Visible)
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }
            // F6 on a focused row takes the same path as a double-click, and returning true
            // consumes the key.
            if (keyData == Keys.F6 && !focus_item.is_end)
            {
                OnItemDoubleClick(this, focus_item.data);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Disposes the designer container, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Only creates the components container, which Dispose releases.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
