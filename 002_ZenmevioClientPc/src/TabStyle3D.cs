using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// A tab that shows an icon, for the hover card's tab strip: the selected tab is drawn
    /// raised (a light gradient in a 3D border), every tab draws its icon centred, and a text, if
    /// the page has one, below the icon.
    /// </summary>
    [ToolboxItem(false), DesignTimeVisible(false)]
    public class TabStyle3D : ITabStyleEx
    {
        private const int TabWidth = 32;
        private readonly Image _icon;
        private TabPageEx _owner;
        private readonly Color _colorFrom = Color.White;
        private readonly Color _colorTo = Color.FromArgb(220, 228, 240);

        public TabStyle3D(Image icon)
        {
            _icon = icon;
        }

        public TabPageEx Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        public Rectangle TabRectangle
        {
            get { return new Rectangle(_owner.TabLeftFix, 0, TabWidth, _owner.Owner.TabHeight); }
        }

        public void NormalStyle(Graphics g)
        {
            // An unselected tab has no frame of its own; only its icon is drawn.
        }

        public void HoverStyle(Graphics g)
        {
            using (Pen pen = new Pen(_colorTo))
            {
                Rectangle rect = TabRectangle;
                g.DrawRectangle(pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
            }
        }

        public void ClickStyle(Graphics g)
        {
            Rectangle rect = TabRectangle;
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }
            using (LinearGradientBrush brush = new LinearGradientBrush(rect, _colorFrom, _colorTo, LinearGradientMode.Vertical))
            {
                g.FillRectangle(brush, rect);
            }
            ControlPaint.DrawBorder3D(g, rect, Border3DStyle.RaisedInner, Border3DSide.Left | Border3DSide.Top | Border3DSide.Right);
        }

        public void DrawString(Graphics g, string text)
        {
            Rectangle rect = TabRectangle;
            int textHeight = string.IsNullOrEmpty(text) ? 0 : 14;
            if (_icon != null)
            {
                int x = rect.X + (rect.Width - _icon.Width) / 2;
                int y = rect.Y + (rect.Height - textHeight - _icon.Height) / 2;
                g.DrawImage(_icon, new Rectangle(x, y, _icon.Width, _icon.Height));
            }
            if (textHeight > 0)
            {
                using (StringFormat format = new StringFormat())
                using (Font font = new Font("宋体", 9))
                {
                    format.Alignment = StringAlignment.Center;
                    g.DrawString(text, font, Brushes.Black, new RectangleF(rect.X, rect.Bottom - textHeight, rect.Width, textHeight), format);
                }
            }
        }
    }
}
