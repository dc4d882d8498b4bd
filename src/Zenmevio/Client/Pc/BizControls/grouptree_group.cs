/*
 * Draws one personal group as a 24-pixel tree row and turns clicks on parts of that row into
 * events. Each draw pass places the parts in two directions. The expand glyph, portrait and
 * caption go from the left, and the rank goes from the right. The pass also stores the portrait
 * and rank rectangles, and the mouse handlers hit-test against those stored rectangles, so clicks
 * always match the most recent paint. Once the group's members are loaded, the caption counts the
 * loaded list; before that it shows the count carried in the group info. In-place renaming is
 * always refused.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// Group row of the personal-group tree: the expand glyph in the indent column, the group
    /// portrait, the group name with its member count, and the group rank at the right edge.
    /// A click on the portrait or on the rank raises its event; a left press elsewhere toggles
    /// the group.
    /// </summary>
    public class grouptree_group : tree_widget.item_type
    {
        /// <summary>
        /// Handlers receive the row itself as sender; they reach the group through its group
        /// property.
        /// </summary>
        public delegate void group_click_handler(object sender);

        public event group_click_handler on_group_click_portrait;
        public event group_click_handler on_group_click_scorerank;

        /// <summary>
        /// Side of the square portrait in pixels. InnerSpace is the gap at the right edge, and
        /// twice InnerSpace separates the portrait from the caption.
        /// </summary>
        private const int PortraitSize = 16;
        private const int InnerSpace = 2;

        private readonly PersonalGroup m_group;
        /// <summary>
        /// Both rectangles stay Rectangle.Empty until the first draw, and Rectangle.Empty contains
        /// no point, so a press before any paint hits neither part.
        /// </summary>
        private Rectangle m_rcPortrait = Rectangle.Empty;
        private Rectangle m_rcRank = Rectangle.Empty;

        public grouptree_group(PersonalGroup group)
        {
            if (group == null)
                throw new ArgumentNullException("group");
            m_group = group;
            // context carries the group, so tree-level code can reach it without knowing this
            // type.
            context = group;
            // Seeded here so the row has a name before it is painted; draw refreshes it every pass
            // so a renamed group shows its new name.
            text = group_name;
        }

        public PersonalGroup group
        {
            get { return m_group; }
        }

        private string group_name
        {
            get
            {
                // A missing GroupInfo, a missing Name, or a null Name.Value each give an empty
                // name rather than an exception.
                if (m_group.GroupInfo == null || m_group.GroupInfo.Name == null)
                    return string.Empty;
                return m_group.GroupInfo.Name.Value ?? string.Empty;
            }
        }

        public override int height
        {
            get { return 24; }
        }

        internal override void draw(Graphics g, Rectangle rc, tree_widget.item_state state)
        {
            if (host == null)
                return;
            text = group_name;
            if ((state & tree_widget.item_state.selected) == tree_widget.item_state.selected && host.select_band_colors != null)
                crystal_band_tools.draw_crystal_band(g, rc, host.select_band_colors, false);
            else if ((state & tree_widget.item_state.hover) == tree_widget.item_state.hover && host.hover_band_colors != null)
                crystal_band_tools.draw_crystal_band(g, rc, host.hover_band_colors, false);

            Image glyph = expand ? host.expand_image : host.collapse_image;
            if (glyph != null)
            {
                // Centres the glyph in the indent column. With indent 17 and a 9-pixel glyph, x is
                // rc.Left + 4. A glyph wider than the indent is pinned to the left edge by
                // Math.Max.
                int x = rc.Left + Math.Max(0, (host.indent - glyph.Width) / 2);
                g.DrawImage(glyph, x, rc.Top + (rc.Height - glyph.Height) / 2, glyph.Width, glyph.Height);
            }
            int left = rc.Left + host.indent;

            Image portrait = m_group.GroupInfo == null || m_group.GroupInfo.Portrait == null ? null : m_group.GroupInfo.Portrait.Value;
            // The rectangle is stored even when there is no image, so the portrait area stays
            // clickable. In a 24-pixel row the 16-pixel square starts 4 pixels below the top.
            m_rcPortrait = new Rectangle(left, rc.Top + (rc.Height - PortraitSize) / 2, PortraitSize, PortraitSize);
            if (portrait != null)
                g.DrawImage(portrait, m_rcPortrait);
            left = m_rcPortrait.Right + InnerSpace * 2;

            int right = rc.Right - InnerSpace;
            // Reset every pass, so a group whose rank falls to 0 loses its clickable rank area.
            m_rcRank = Rectangle.Empty;
            if (m_group.GroupInfo != null && m_group.GroupInfo.GroupRank > 0)
            {
                // For rank 3 the text is "Lv3". It is measured with the host font and
                // right-aligned 2 pixels from the edge, and the caption then stops 2 pixels short
                // of it.
                string rank = "Lv" + m_group.GroupInfo.GroupRank;
                Size size = TextRenderer.MeasureText(g, rank, host.Font);
                m_rcRank = new Rectangle(right - size.Width, rc.Top, size.Width, rc.Height);
                TextRenderer.DrawText(g, rank, host.Font, m_rcRank, Color.FromArgb(0, 102, 204),
                    TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
                right = m_rcRank.Left - InnerSpace;
            }
            // For a group named "Team" with 5 loaded members the caption is "Team (5)". Without
            // group info, only the name is drawn.
            string caption = m_group.GroupInfo == null ? text
                : string.Format("{0} ({1})", text, m_group.MemberLoadStatus == PersonalGroupLoadStatus.Loaded ? m_group.Members.Count : m_group.GroupInfo.MembersCount);
            TextRenderer.DrawText(g, caption, host.Font, Rectangle.FromLTRB(left, rc.Top, right, rc.Bottom), ForeColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }

        internal override void on_mousemove(MouseEventArgs args, Rectangle rcItem)
        {
            base.on_mousemove(args, rcItem);
            // The hand cursor shows over the portrait or the rank; elsewhere the tree's
            // NormalCursor comes back.
            bool hot = m_rcPortrait.Contains(args.Location) || m_rcRank.Contains(args.Location);
            host.Cursor = hot ? Cursors.Hand : host.NormalCursor;
        }

        internal override void on_mousedown(MouseEventArgs args, Rectangle rcItem)
        {
            base.on_mousedown(args, rcItem);
            if (args.Button != MouseButtons.Left)
                return;
            if (m_rcPortrait.Contains(args.Location))
            {
                if (on_group_click_portrait != null)
                    on_group_click_portrait(this);
                return;
            }
            if (m_rcRank.Contains(args.Location))
            {
                if (on_group_click_scorerank != null)
                    on_group_click_scorerank(this);
                return;
            }
            // Toggles only when neither Ctrl nor Shift is held, so the tree's multi-select clicks
            // do not also fold the group. The expand setter lays the tree out again.
            if ((Control.ModifierKeys & (Keys.Control | Keys.Shift)) == Keys.None)
                expand = !expand;
        }

        internal override void on_before_edit(Rectangle rcItem, Point ptClick, ref Rectangle rcEdit, ref string strInitText, ref object context, ref bool fCancel)
        {
            // Both overloads cancel, so neither a click on the focused row nor begin_edit/F2 opens
            // the edit box on a group.
            fCancel = true;
        }

        internal override void on_before_edit(object initParam, ref Rectangle rcEdit, ref string strInitText, ref object context, ref bool fCancel)
        {
            fCancel = true;
        }
    }
}
