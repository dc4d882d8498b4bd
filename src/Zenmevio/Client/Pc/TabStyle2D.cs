/*
 * Draws one tab of a TabPageEx: a rounded gradient highlight for the selected tab, the tab's
 * caption, and the rectangle that sets the tab's width and clickable area. Every position combines
 * the fixed offsets below with the owning page's TabLeftFix and the strip height of that page's
 * TabControlEx, so moving a tab only means changing TabLeftFix.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    [ToolboxItem(false), DesignTimeVisible(false)]
    public class TabStyle2D : ITabStyleEx
    {
        /// <summary>
        /// Every rectangle is computed from Owner and Owner.Owner, so both must be set before
        /// drawing.
        /// </summary>
        private TabPageEx _owner;

        #region 默认外观值

        private System.Drawing.Color _ColorFrame = Color.FromArgb(180, 180, 210);
        private System.Drawing.Color _colorFrom = Color.FromArgb(230, 230, 250);
        private System.Drawing.Color _colorTo = Color.White;
        private int _leftFix = 1;
        /// <summary>
        /// With a 35-pixel strip, the highlight starts at 35 - 32 + 6 = 9 and, being 32 - 5 = 27
        /// tall, ends at 36.
        /// </summary>
        private int _topFix = 6;
        private int _buttomFix = 5;
        private int _rightFix = 1;
        private int _tabHeight = 32;
        private int _tabWidth = 70;
        private int _textTopFix = 13;
        private int _roundSize = 5;

        #endregion

        /// <summary>
        /// TabPageEx's constructor sets this to the page itself.
        /// </summary>
        public TabPageEx Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        public TabStyle2D()
        {
        }

        public void NormalStyle(System.Drawing.Graphics g)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void HoverStyle(System.Drawing.Graphics g)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void ClickStyle(System.Drawing.Graphics g)
        {
            // The brush spans the full 70 by 32 box, while the path is 68 by 27 and starts one
            // pixel in, so the gradient runs past the drawn shape.
            using (LinearGradientBrush brush = new LinearGradientBrush(
                    new Rectangle(_leftFix + _owner.TabLeftFix, _owner.Owner.TabHeight - _tabHeight + _topFix,
                            _tabWidth, _tabHeight), _colorFrom, _colorTo, LinearGradientMode.Vertical))
            {
                GraphicsPath path = DrawHelper.CreateRoundRectPath(
                    new Rectangle(_leftFix + _owner.TabLeftFix, _owner.Owner.TabHeight - _tabHeight + _topFix,
                                                         _tabWidth - _rightFix - _leftFix, _tabHeight - _buttomFix), _roundSize);
                // The fill comes first and the frame-coloured outline follows on the same path, so
                // the border stays visible over the fill's edge.
                g.FillPath(brush, path);
                using (Pen pen = new Pen(_ColorFrame))
                    g.DrawPath(pen, path);
            }
        }

        public System.Drawing.Rectangle TabRectangle
        {
            get
            {
                // Covers the whole strip height at the page's left offset, 70 wide. AddTabPage
                // uses its width for spacing and TabPageEx uses it for its region.
                return new Rectangle(_owner.TabLeftFix, 0, _tabWidth, _owner.Owner.TabHeight);
            }
        }

        public void DrawString(System.Drawing.Graphics g, string text)
        {
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;

            // The text is centred across the 70-pixel tab, and its top is strip height - 32 + 13,
            // which gives 16 for a 35-pixel strip. A new font, brush and format are made on each
            // call.
            g.DrawString(text, new Font("宋体", 10), new SolidBrush(Color.Black),
                new RectangleF(new PointF(_owner.TabLeftFix, _owner.Owner.TabHeight - _tabHeight + _textTopFix),
                            new SizeF(_tabWidth, _tabHeight)), format);
        }
    }

}
