/*
 * Orders buddy-tree items by the objects held in their context. Compare rejects null items and
 * passes both contexts to compare_func. The result there depends on which kinds of node the pair
 * holds and on the style set through sort_style before sorting. Named groups sort by name, fixed
 * system groups by SortIndex, and contacts by frequency, state or their default order. A
 * ContactGroup sorts after a node of any other kind.
 */
using System;
using System.Collections.Generic;
using WelreTia;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// buddytree排序专用的简单比较器
    /// 支持按状态排序
    /// </summary>
    public class buddytree_comparer : IComparer<tree_widget.item_type>
    {
        /// <summary>
        /// Read on each comparison, so setting it before a sort decides how contacts and fixed
        /// groups are ordered.
        /// </summary>
        private buddytree_widget.SORTSTYLE m_sortStyle;
        public buddytree_widget.SORTSTYLE sort_style
        {
            get { return this.m_sortStyle; }
            set { this.m_sortStyle = value; }
        }
        private int compare_func(object node1, object node2)
        {
            if (node1 == null || node2 == null)
            {
                return 0;
            }
            if (node1 is ContactGroup && node2 is ContactGroup)
            {
                ContactGroupBase g1, g2;
                g1 = (ContactGroupBase)node1;
                g2 = (ContactGroupBase)node2;

                // The group with Id -1 goes after any other group, before names are compared.
                if (g1.Id == -1)//Blacklist group 总是放在最后
                {
                    return 1;
                }
                if (g2.Id == -1)
                {
                    return -1;
                }
                // Uses the current culture's string comparison.
                return string.Compare(g1.Name, g2.Name);
            }
            else if (node1 is SystemFixedContactGroup && node2 is SystemFixedContactGroup)
            {
                // All three styles order fixed groups by ascending SortIndex; for example, indexes
                // 2 and 5 give a negative result, so the first goes first. Any other style falls
                // through to 0.
                if (buddytree_widget.SORTSTYLE.SORT_BY_STATE == this.m_sortStyle)
                {
                    SystemFixedContactGroup g1, g2;
                    g1 = (SystemFixedContactGroup)node1;
                    g2 = (SystemFixedContactGroup)node2;
                    return g1.SortIndex.CompareTo(g2.SortIndex);
                }
                else if (buddytree_widget.SORTSTYLE.SORT_BY_DEVICE == this.m_sortStyle)
                {
                    SystemFixedContactGroup g1, g2;
                    g1 = (SystemFixedContactGroup)node1;
                    g2 = (SystemFixedContactGroup)node2;
                    return g1.SortIndex.CompareTo(g2.SortIndex);
                }
                else if (buddytree_widget.SORTSTYLE.SORT_BY_ContactFrequency == this.m_sortStyle)
                {
                    SystemFixedContactGroup g1, g2;
                    g1 = (SystemFixedContactGroup)node1;
                    g2 = (SystemFixedContactGroup)node2;
                    return g1.SortIndex.CompareTo(g2.SortIndex);
                }
            }
            else if (node1 is ContactGroup || ((node1 is SystemFixedContactGroup) && (node2 is Contact)))
            {
                return 1;
            }
            else if (node2 is ContactGroup || ((node2 is SystemFixedContactGroup) && (node1 is Contact)))
            {
                return -1;
            }
            else if ((node1 is Contact) && (node2 is Contact))
            {
                Contact c1, c2;
                c1 = (Contact)node1;
                c2 = (Contact)node2;
                if (buddytree_widget.SORTSTYLE.SORT_BY_ContactFrequency == this.m_sortStyle)
                {
                    return c1.CompareFrequencyTo(c2);
                }
                else if (buddytree_widget.SORTSTYLE.SORT_BY_STATE == this.m_sortStyle)
                {
                    return c1.CompareStateTo(c2);
                }
                // Styles other than frequency and state use the contact's default comparison.
                return c1.CompareTo(c2);
            }
            return 0;
        }

        #region IComparer<TreeItem> 成员

        public int Compare(tree_widget.item_type x, tree_widget.item_type y)
        {
            // Null items throw; a null context only makes the pair compare equal.
            if (x == null || y == null)
            {
                throw new ArgumentNullException("x or y");
            }
            return compare_func(x.context, y.context);
        }

        #endregion
    }
}
