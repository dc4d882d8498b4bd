/*
 * A contact tip page that draws a row of icon tabs across a gradient strip and switches the
 * selected tab on click. Tabs are laid out left to right from x = 2, each 48 px wide with a 5 px
 * gap, and the first tab added starts checked. On mouse-up, the tab under the pointer becomes the
 * only checked one, the strip is invalidated and eventTabChanged reports the tab's index. Each
 * tab's hit rectangle is recorded the first time it is painted.
 */
using System;
using System.Collections.Generic;
using Zenmevio.Client.Pc.BizControls;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelreTia;
using System.Windows.Forms;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.Theme;
using System.Drawing.Imaging;

namespace Zenmevio.Client.Pc.ContactTreeManager
{
    class contact_tip_Tab:contact_tip_page
    {
        public delegate void SelectedTab(int pageNum);
        /// <summary>
        /// Receives the zero-based index of the tab chosen by a click.
        /// </summary>
        public event SelectedTab eventTabChanged;//所选中的Tab

        /// <summary>
        /// The canvas from the last paint, used to invalidate only the tab strip after a click. It
        /// stays empty until the first paint.
        /// </summary>
        private  Rectangle _rect;
        private contact_tip_widget _Owner;
        private List<TipTab> _Tabs;
        private int _leftFix = 2;//最左边的空间
        private int _SpaceFix = 5;//每个Tab之间的空隙
        private Color _LabFrom = Color.FromArgb(130, 205, 255);
        private Color _LabTo= Color.FromArgb(170, 230, 255);
        
        public contact_tip_Tab(contact_tip_widget owner)
        {
            // Only _Owner is set here, not the base owner; the size override returns base.size
            // (height 24) until the base owner is assigned.
            _Owner = owner;
            m_size.Height = 24;
            _Tabs = new List<TipTab>();
            _rect = Rectangle.Empty;
        }

        public void AddTab(TipTab tipTab)
        {
            _Tabs.Add(tipTab);

            // The first tab added is checked automatically, so a selection exists as soon as any
            // tab does.
            if (_Tabs.Count == 1)
                _Tabs[0].IsChecked = true;
        }

        /// <summary>
        /// Width follows the owner. Height is lineheight times the line count plus m_padding.Height above
        /// and below, e.g. 2 lines give 18*2+4*2 = 44. The getter writes m_size, which TipTab reads
        /// for its own height.
        /// </summary>
        public override Size size
        {
            get
            {
                if (owner == null) { return base.size; }
                if (!visible) { m_size = new Size(0, 0); }
                else if (expanded) { m_size = new Size((int)Math.Ceiling((double)owner.Width), lineheight * m_maxlines + m_padding.Height * 2); }
                else { m_size = new Size((int)Math.Ceiling((double)owner.Width), lineheight * m_minlines + m_padding.Height * 2); }
                return m_size;
            }
            set { m_size = value; }
        }

        public override bool IsValid()
        {
            // The page is valid only while the owner widget has a contact.
            return !(null == _Owner.contact);
        }

        public void SetTipPage(int page)
        {
            // Indexes past the last tab fall back to the first; for example, page 3 with three
            // tabs selects tab 0.
            if (page > _Tabs.Count - 1)
                page = 0;

            foreach (TipTab tip in _Tabs)
            {
                tip.IsChecked = false;            
            }

            _Tabs[page].IsChecked = true;
        }

        public override void paint(Graphics g, Rectangle canvas)
        {
                using (LinearGradientBrush lgb = new LinearGradientBrush(canvas, _LabFrom, _LabTo, System.Drawing.Drawing2D.LinearGradientMode.Horizontal))
                    g.FillRectangle(lgb, canvas);

            // With three tabs they start at x = 2, 55 and 108 (2 + 48 + 5 = 55).
            int lastPOS = _leftFix;
            foreach (TipTab child in _Tabs)
            {
                child.OnPaint(g, lastPOS);
                lastPOS+=child.TabWidth+_SpaceFix;
            }
            _rect = canvas;
        }

        public override bool OnMouseUp(MouseEventArgs e)
        {
            int page = 0;
            // A click outside every tab changes nothing and raises no event.
            if (!_Tabs.Exists(delegate(TipTab t) { return t.IsOnLocation(e.Location); }))
                return base.OnMouseUp(e);
            foreach (TipTab tip in _Tabs)
            {
                if (tip.IsOnLocation(e.Location))
                {
                    page = _Tabs.IndexOf(tip);
                    tip.IsChecked = true;
                }
                else
                {
                    tip.IsChecked = false;
                }
            }
            // Only the tab strip is repainted.
            _Owner.Invalidate(_rect);
            if (eventTabChanged != null)
                eventTabChanged(page);

             return base.OnMouseUp(e);
        }

        #region 内部类
        /// <summary>
        /// One tab: a fixed 48 px width, an optional icon, a checked flag and a hit rectangle
        /// recorded on first paint.
        /// </summary>
        public  class TipTab
        {
            private contact_tip_Tab _Owner;
            private bool _isChecked;
            private Image _TabIcon;
            private int _tabWidth = 48;
            private int _topFix = 2;
            private Color _LabFrom = Color.FromArgb(220, 205, 255);
            private Color _LabTo = Color.FromArgb(130, 230, 255);
            //鼠标位置是指向Tab的
            private Rectangle _Location;

            internal TipTab(contact_tip_Tab owner)
            {
                _Owner = owner;
                _Location = Rectangle.Empty;
            }
            public void MouseMove()
            { }

            public bool IsChecked
            {
                get { return _isChecked; }
                set { _isChecked = value; }
            }

            public int TabWidth
            {
                get { return _tabWidth; }
            }

            public Image TabIcon
            {
                get { return _TabIcon; }
                set { _TabIcon = value; }
            }

            public void OnPaint(Graphics g, int lastPOS)
            {
                // The height comes from the owning page's m_size, which holds the value from the
                // last size read; with the constructor's 24 the tab is 22 px high at y = 2.
                Rectangle rect = new Rectangle(new Point(lastPOS, _topFix), new Size(_tabWidth, _Owner.m_size.Height -_topFix));

                // Only the checked tab gets the vertical highlight gradient.
                if (_isChecked)
                    using (LinearGradientBrush lgb = new LinearGradientBrush(rect, _LabFrom, _LabTo, System.Drawing.Drawing2D.LinearGradientMode.Vertical))
                        g.FillRectangle(lgb, rect);

                if (_TabIcon != null)
                {
                    // A clone of the icon is drawn and disposed. It is centred horizontally;
                    // vertically it is centred on rect.Height without adding the 2 px top offset.
                    // A 16 px icon in a 48x22 tab at x = 2 lands at (18, 3).
                    using (Image img = (Image)_TabIcon.Clone())                    	
                        g.DrawImage(img, new Point(rect.Left+(rect.Width-img.Width)/2, (rect.Height - img.Height) / 2));
                }

                // The hit rectangle is recorded once; later paints at another position or height
                // do not move it.
                if (_Location == Rectangle.Empty)
                    _Location = new Rectangle(new Point(lastPOS, _topFix), new Size(_tabWidth, _Owner.m_size.Height - _topFix));
            }

            public bool IsOnLocation(Point Mouselocation)
            {
                // All edges are inclusive, so x = 50 still hits the tab spanning 2 to 50, and the
                // 5 px gap keeps neighbouring tabs from sharing a point.
                return Mouselocation.X >= _Location.Left && Mouselocation.X <= _Location.Right && Mouselocation.Y >= _Location.Top && Mouselocation.Y <= _Location.Bottom;
            }
        }
        #endregion
    }
}
