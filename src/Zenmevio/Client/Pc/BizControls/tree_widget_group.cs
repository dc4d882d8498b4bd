using System;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// Group row of the buddy tree: the expand glyph in the indent column, the group name and the
    /// online/total count of its buddies. A left press toggles the group. Only a user group
    /// (ContactGroup with a positive Id) can be renamed.
    /// </summary>
    public class tree_widget_group : tree_widget.item_type
    {
        private int m_online_count;
        private int m_total_count;

        public tree_widget_group(object group, string name)
        {
            context = group;
            text = name ?? string.Empty;
        }

        public object group
        {
            get { return context; }
        }

        public string name
        {
            get { return text; }
            set { text = value ?? string.Empty; }
        }

        public override int height
        {
            get { return 22; }
        }

        /// <summary>Sets the counts shown after the name.</summary>
        public void set_counts(int online, int total)
        {
            m_online_count = online;
            m_total_count = total;
        }

        public int online_count
        {
            get { return m_online_count; }
        }

        public int total_count
        {
            get { return m_total_count; }
        }

        internal override void draw(Graphics g, Rectangle rc, tree_widget.item_state state)
        {
            if (host == null)
                return;
            if ((state & tree_widget.item_state.selected) == tree_widget.item_state.selected && host.select_band_colors != null)
                crystal_band_tools.draw_crystal_band(g, rc, host.select_band_colors, false);
            else if ((state & tree_widget.item_state.hover) == tree_widget.item_state.hover && host.hover_band_colors != null)
                crystal_band_tools.draw_crystal_band(g, rc, host.hover_band_colors, false);
            Image img = expand ? host.expand_image : host.collapse_image;
            int left = rc.Left + host.indent;
            if (img != null)
            {
                int x = rc.Left + Math.Max(0, (host.indent - img.Width) / 2);
                g.DrawImage(img, x, rc.Top + (rc.Height - img.Height) / 2, img.Width, img.Height);
            }
            string caption = string.Format("{0} [{1}/{2}]", text, m_online_count, m_total_count);
            TextRenderer.DrawText(g, caption, host.Font, Rectangle.FromLTRB(left, rc.Top, rc.Right, rc.Bottom), ForeColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }

        internal override void on_mousemove(MouseEventArgs args, Rectangle rcItem)
        {
            base.on_mousemove(args, rcItem);
            host.Cursor = host.NormalCursor;
        }

        internal override void on_mousedown(MouseEventArgs args, Rectangle rcItem)
        {
            base.on_mousedown(args, rcItem);
            if (args.Button == MouseButtons.Left && (Control.ModifierKeys & (Keys.Control | Keys.Shift)) == Keys.None)
                expand = !expand;
        }

        internal override void on_before_edit(Rectangle rcItem, Point ptClick, ref Rectangle rcEdit, ref string strInitText, ref object context, ref bool fCancel)
        {
            fCancel = true;
        }

        internal override void on_before_edit(object initParam, ref Rectangle rcEdit, ref string strInitText, ref object context, ref bool fCancel)
        {
            ContactGroup group = this.context as ContactGroup;
            if (group == null || group.Id <= 0)
            {
                fCancel = true;
                return;
            }
            rcEdit = Rectangle.FromLTRB(rcEdit.Left + host.indent, rcEdit.Top + 1, rcEdit.Right - 2, rcEdit.Bottom - 1);
            strInitText = group.Name;
            context = group;
        }

        /// <summary>Renames the user group on the server.</summary>
        internal override void on_after_edit(string strNewText, object context)
        {
            ContactGroup group = context as ContactGroup;
            if (group == null || strNewText == null || strNewText.Trim().Length == 0 || strNewText.Trim() == group.Name)
                return;
            group.AsyncUpdate(strNewText, new AsyncBizOperation());
        }
    }
}
