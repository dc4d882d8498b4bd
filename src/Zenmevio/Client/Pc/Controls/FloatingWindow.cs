using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.Controls
{
    /// <summary>
    /// A small clickable strip that floats over an item control (its Parent, such as a
    /// ResourceItemControl): it is shown only while the mouse is over that item, and draws its
    /// Image and Text.
    /// </summary>
    public class FloatingWindow : Control
    {
        private Image _image;

        public FloatingWindow()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = Color.FromArgb(160, Color.Black);
            ForeColor = Color.White;
            Cursor = Cursors.Hand;
            Visible = false;
        }

        public Image Image
        {
            get { return _image; }
            set { _image = value; Invalidate(); }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (Parent != null)
            {
                Parent.MouseEnter += Parent_MouseEnter;
                Parent.MouseLeave += Parent_MouseLeave;
            }
        }

        private void Parent_MouseEnter(object sender, EventArgs e)
        {
            Visible = true;
            BringToFront();
        }

        private void Parent_MouseLeave(object sender, EventArgs e)
        {
            // Moving from the item onto this strip is not leaving the item.
            if (Parent != null && !Parent.ClientRectangle.Contains(Parent.PointToClient(Control.MousePosition)))
                Visible = false;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            Parent_MouseLeave(this, e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int x = 2;
            if (_image != null)
            {
                e.Graphics.DrawImage(_image, x, (Height - _image.Height) / 2, _image.Width, _image.Height);
                x += _image.Width + 2;
            }
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(x, 0, Width - x, Height), ForeColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }
}
