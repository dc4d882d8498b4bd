using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// A tab shown by its icon: the selected tab stands raised, with a shaded face and a frame
    /// open at the bottom so it joins the page below. Owner and Owner.Owner must be set before
    /// drawing, as with TabStyle2D.
    /// </summary>
    [ToolboxItem(false), DesignTimeVisible(false)]
    public class TabStyle3D : ITabStyleEx
    {
        private TabPageEx _owner;
        private Image _icon;

        private System.Drawing.Color _colorFrame = Color.FromArgb(150, 160, 190);
        private System.Drawing.Color _colorFrom = Color.White;
        private System.Drawing.Color _colorTo = Color.FromArgb(225, 230, 245);
        private int _iconSpace = 6;
        private int _roundSize = 4;

        public TabStyle3D(Image icon)
        {
            _icon = icon;
        }

        public TabPageEx Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        private int TabWidth
        {
            get { return (_icon == null ? 16 : _icon.Width) + 2 * _iconSpace; }
        }

        public void NormalStyle(System.Drawing.Graphics g)
        {
        }

        public void HoverStyle(System.Drawing.Graphics g)
        {
            ClickStyle(g);
        }

        public void ClickStyle(System.Drawing.Graphics g)
        {
            Rectangle tab = TabRectangle;
            tab.Width -= 1;
            using (LinearGradientBrush brush = new LinearGradientBrush(tab, _colorFrom, _colorTo, LinearGradientMode.Vertical))
            using (GraphicsPath path = DrawHelper.CreateRoundRectPath(new Rectangle(tab.X, tab.Y + 2, tab.Width, tab.Height + _roundSize), _roundSize))
            using (Pen pen = new Pen(_colorFrame))
            {
                g.FillPath(brush, path);
                g.DrawPath(pen, path);
            }
        }

        /// <summary>Draws the icon in the middle of the tab; the text of the page is not shown.</summary>
        public void DrawString(System.Drawing.Graphics g, string text)
        {
            if (_icon == null)
                return;
            Rectangle tab = TabRectangle;
            g.DrawImage(_icon, new Rectangle(tab.X + (tab.Width - _icon.Width) / 2, tab.Y + (tab.Height - _icon.Height) / 2 + 1, _icon.Width, _icon.Height));
        }

        public System.Drawing.Rectangle TabRectangle
        {
            get { return new Rectangle(_owner.TabLeftFix, 0, TabWidth, _owner.Owner.TabHeight); }
        }
    }
}
