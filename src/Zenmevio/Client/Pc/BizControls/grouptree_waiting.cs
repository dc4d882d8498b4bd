/*
 * Tree row for a PersonalGroup that shows a single line of grey text in the host font, vertically
 * centred and trimmed with an ellipsis. It does not wrap, and moving the mouse over it resets the
 * host cursor to normal.
 */
using System.Drawing;
using WelreTia;

namespace Zenmevio.Client.Pc.BizControls
{
    public class grouptree_waiting : tree_widget.item_type
    {
        private PersonalGroup m_owner;
        public PersonalGroup owner_group { get { return m_owner; } }

        public grouptree_waiting(PersonalGroup owner, string strText)
        {
            m_owner = owner;
            // A null text is stored as an empty string.
            text = null != strText ? strText : string.Empty;
        }

        internal override void dispose()
        {
            base.dispose();//called by item_type's dispose()
            // The text is cleared after base cleanup.
            this.text = null;
        }

        internal override void draw(Graphics g, Rectangle rcItem, tree_widget.item_state state)
        {
            using (StringFormat sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Near;
                sf.LineAlignment = StringAlignment.Center;
                sf.FormatFlags |= StringFormatFlags.NoWrap;
                sf.Trimming = StringTrimming.EllipsisCharacter;

                using (Brush brush = new SolidBrush(Color.Gray))
                {
                    g.DrawString(this.text, host.Font, brush, rcItem, sf);
                }
            }
        }
        internal override void on_mousemove(System.Windows.Forms.MouseEventArgs args, System.Drawing.Rectangle rcItem)
        {
            base.on_mousemove(args, rcItem);
            this.host.Cursor = this.host.NormalCursor;
        }
    }
}
