/*
 * Draws a custom tab control. TabControlEx paints a strip TabHeight pixels high, using the
 * parent's colour, an image or a gradient, with a bottom line and an optional close cross. Each
 * TabPageEx is a fill-docked panel whose Region clips it to its tab rectangle plus the body below
 * the strip. Pages added through TabPageExList get a left offset after the tabs already present
 * and a hooked Click; removing one shifts later tabs back. A tab click unmarks the previous page,
 * marks the new one, brings it to front and raises SelectedTabChange. Each page leaves its tab
 * drawing to an ITabStyleEx and keeps its child controls in an inner panel below the strip.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;

namespace Zenmevio.Client.Pc
{
    [ToolboxBitmap(typeof(TabControl))]
    [DefaultEvent("SelectedTabChange")]
    public class TabControlEx : UserControl
    {
        /// <summary>
        /// Height of the tab strip. Pages start their body panel at this height, and the close
        /// button is centred vertically within it.
        /// </summary>
        private int _tabHeigh = 35;
        private int _spaceFix = 0;
        private int _tabStartPos = 20;
        private bool _showCloseButton;
        private bool _isUseThemeStyle;
        private TabPageExCollection _tabPageExList;
        private System.Drawing.Color _ColorLine = Color.FromArgb(180, 180, 210);
        private Image _tabImageBackgroup = null;
        /// <summary>
        /// The currently selected page; only NewMethod changes it.
        /// </summary>
        private TabPageEx _selectedTagePageEx;
        private EventHandler _SelectedTabChange;

        public int TabHeight
        {
            get { return _tabHeigh; }
            set { _tabHeigh = value; }
        }

        /// <summary>Where the first tab starts, from the left edge.</summary>
        public int TabStartPos
        {
            get { return _tabStartPos; }
            set { _tabStartPos = value; }
        }

        /// <summary>The space between two tabs.</summary>
        public int SpaceFix
        {
            get { return _spaceFix; }
            set { _spaceFix = value; }
        }

        /// <summary>A close button at the right end of the strip raises EventClickCloseButton.</summary>
        public bool ShowCloseButton
        {
            get { return _showCloseButton; }
            set { _showCloseButton = value; this.Invalidate(); }
        }

        /// <summary>The strip takes the parent's colour instead of its own gradient.</summary>
        public bool IsUseThemeStyle
        {
            get { return _isUseThemeStyle; }
            set { _isUseThemeStyle = value; this.Invalidate(); }
        }

        /// <summary>The pages in the order they were added; adding one here adds its tab.</summary>
        public TabPageExCollection TabPageExList
        {
            // Created on first access and bound to this control, so its Add and Remove go through
            // AddTabPage and RemoveTabPage.
            get
            {
                if (_tabPageExList == null)
                    _tabPageExList = new TabPageExCollection(this);
                return _tabPageExList;
            }
        }

        public event EventHandler EventClickCloseButton;

        /// <summary>Raised with the control's new size, so that its form can follow it.</summary>
        public event Action<Size> eventRenewSize;

        #region 重绘的背景

        public Image BackGroupImage
        {
            get { return _tabImageBackgroup; }
            set { _tabImageBackgroup = value; }
        }

        #endregion

        public TabControlEx()
        {
            this.DoubleBuffered = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Selects the page at index 0 of Controls when the control loads. Later BringToFront
            // calls move the selected page to that index.
            if (this.Controls.Count > 0)
            {
                tpe_Click((TabPageEx)this.Controls[0], null);
            }
        }

        public void AddTabPage(TabPageEx value)
        {
            if (this.Controls.Contains(value))
                return;
            // Each new tab starts after the widths plus spacing of the pages already present. With
            // a start of 20, no spacing and two 60-pixel tabs, the third starts at 140.
            int i = _tabStartPos;//左开始位置
            // Every child control must be a TabPageEx, because the loop casts each one.
            foreach (TabPageEx item in this.Controls)
            {
                i += item.TabStyleEx.TabRectangle.Width + _spaceFix;
            }
            // Owner is set before TabLeftFix because that setter calls DrawControl only when an
            // owner exists, and DrawControl reads Owner.TabHeight.
            value.Owner = this;
            value.TabLeftFix = i;
            value.Click += new EventHandler(tpe_Click);
            this.Controls.Add(value);
        }

        public void RemoveTabPage(TabPageEx value)
        {
            // The handler is detached even when the page is not a child.
            value.Click -= new EventHandler(tpe_Click);
            if (!this.Controls.Contains(value))
                return;
            this.Controls.Remove(value);
            // Tabs to the right of the removed one move left by its width.
            int w = value.TabStyleEx.TabRectangle.Width + _spaceFix;
            // With tabs at 20, 80 and 140, each 60 wide and with no spacing, removing the tab at
            // 80 moves the one at 140 to 80. The tab at 20 stays where it is.
            foreach (TabPageEx item in this.Controls)
            {
                if (item.TabLeftFix > value.TabLeftFix)
                    item.TabLeftFix -= w;
            }
        }

        /// <summary>Selects the page at index in TabPageExList, as a click on its tab does.</summary>
        public void SelectTab(int index)
        {
            // Indexes add order through TabPageExList rather than Controls, whose order changes as
            // selected pages are brought to front.
            tpe_Click(TabPageExList[index], EventArgs.Empty);
        }

        private Rectangle CloseButtonRectangle
        {
            // A 12×12 box 18 pixels from the right edge, centred in the strip. With a height of
            // 35, its top is (35 − 12) / 2 = 11 by integer division.
            get { return new Rectangle(Width - 18, (_tabHeigh - 12) / 2, 12, 12); }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // Only clicks on the strip control itself reach this handler; clicks on a page go to
            // that page's own Click.
            if (_showCloseButton && CloseButtonRectangle.Contains(e.Location) && EventClickCloseButton != null)
            {
                EventClickCloseButton(this, EventArgs.Empty);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (eventRenewSize != null)
            {
                // Passes the new size to any listener each time the size changes.
                eventRenewSize(this.Size);
            }
        }

        public TabPageEx SelectedTagePageEx
        {
            get
            {
                if (this.Controls.Count < 0)
                {
                    return null;
                }
                return _selectedTagePageEx;
            }
        }

        private void tpe_Click(object sender, EventArgs e)
        {
            TabPageEx tpeClick = (TabPageEx)sender;
            // Clicking the page that is already selected does nothing, so SelectedTabChange is not
            // raised again.
            if (tpeClick.ClickMe) return;
            NewMethod(tpeClick, e);
        }

        private void NewMethod(TabPageEx tpeClick, EventArgs e)
        {
            // The old page is unmarked before the new one is marked, so at most one page has
            // ClickMe set through this path.
            if (_selectedTagePageEx != null)
            {
                _selectedTagePageEx.ClickMe = false;
            }
            _selectedTagePageEx = tpeClick;
            tpeClick.ClickMe = true;
            // Bringing the page to front lets its body cover the other overlapping fill-docked
            // pages.
            tpeClick.BringToFront();

            if (_SelectedTabChange != null)
            {
                // The selected page is passed as the sender, and the event args are null.
                _SelectedTabChange(tpeClick, null);
            }
        }

        #region 选项改变
        public event EventHandler SelectedTabChange
        {
            add { _SelectedTabChange += value; }
            remove { _SelectedTabChange -= value; }
        }
        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Rectangle t = new Rectangle(0, 0, this.Width, _tabHeigh);

            // Precedence: the parent's colour when theming is on and a parent exists, then the
            // image drawn at the origin, then the vertical gradient.
            if (_isUseThemeStyle && Parent != null)
            {
                using (SolidBrush brush = new SolidBrush(Parent.BackColor))
                    e.Graphics.FillRectangle(brush, t);
            }
            else if (_tabImageBackgroup != null)
            {
                e.Graphics.DrawImage(_tabImageBackgroup, new Point(0, 0));
            }
            else
            {
                using (LinearGradientBrush brush = new LinearGradientBrush(t,
                                                        Color.FromArgb(210, 210, 255), Color.White,
                                                                        LinearGradientMode.Vertical))
                {
                    e.Graphics.FillRectangle(brush, t);
                }
            }
            using (Pen pen = new Pen(_ColorLine, 1))
            {
                // The line along the bottom pixel row of the strip separates the tabs from the
                // page bodies.
                e.Graphics.DrawLine(pen, new Point(0, _tabHeigh - 1), new Point(Width, _tabHeigh - 1));
                if (_showCloseButton)
                {
                    Rectangle r = CloseButtonRectangle;
                    // The two diagonals, inset 2 pixels from the box corners, form the close
                    // cross.
                    e.Graphics.DrawLine(pen, r.Left + 2, r.Top + 2, r.Right - 2, r.Bottom - 2);
                    e.Graphics.DrawLine(pen, r.Right - 2, r.Top + 2, r.Left + 2, r.Bottom - 2);
                }
            }
        }

        /// <summary>The pages of a TabControlEx, in the order their tabs were added.</summary>
        public class TabPageExCollection : System.Collections.Generic.IEnumerable<TabPageEx>
        {
            /// <summary>
            /// Keeps pages in add order, separately from Controls, whose order follows selection.
            /// </summary>
            private readonly TabControlEx _owner;
            private readonly System.Collections.Generic.List<TabPageEx> _pages = new System.Collections.Generic.List<TabPageEx>();

            public TabPageExCollection(TabControlEx owner)
            {
                _owner = owner;
            }

            public TabPageEx this[int index]
            {
                get { return _pages[index]; }
            }

            public int Count
            {
                get { return _pages.Count; }
            }

            public void Add(TabPageEx page)
            {
                if (_pages.Contains(page))
                    return;
                // If the page is already a child but is not in this list, AddTabPage returns early
                // and the page is still added to the list.
                _owner.AddTabPage(page);
                _pages.Add(page);
            }

            public void Remove(TabPageEx page)
            {
                // RemoveTabPage runs first, while the page is still a child, so the tabs after it
                // are shifted.
                _owner.RemoveTabPage(page);
                _pages.Remove(page);
            }

            public System.Collections.Generic.IEnumerator<TabPageEx> GetEnumerator()
            {
                return _pages.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return _pages.GetEnumerator();
            }
        }
    }

    [ToolboxItem(false), DesignTimeVisible(false)]
    public class TabPageEx : Panel
    {
        private ITabStyleEx _tabStyleEx;
        private TabPageExControlCollection _TabPageExControlCollection;
        private Panel _Panel;
        private TabControlEx _owner;
        private int _tabLeftFix = 0;
        /// <summary>
        /// Selection flag; when set, OnPaint draws the click style.
        /// </summary>
        private bool _isThisBeClick;

        #region 外观样式

        public ITabStyleEx TabStyleEx
        {
            get { return _tabStyleEx; }
            set { _tabStyleEx = value; }
        }

        #endregion

        #region 父控件

        public TabControlEx Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        #endregion

        #region 取得上t tab 坐标

        public int TabTopFix
        {
            get
            {
                // Throws if the page has no owner yet.
                return _owner.TabHeight;
            }
        }

        #endregion

        #region 取得Left tab 坐标

        public int TabLeftFix
        {
            get
            {
                return _tabLeftFix;
            }
            set
            {
                _tabLeftFix = value;
                // Without an owner, only the offset is stored; the region is rebuilt on the next
                // resize or offset change once an owner exists.
                if (_owner != null)
                    DrawControl();
                this.Invalidate();
            }
        }

        #endregion

        #region 是否单击

        public bool ClickMe
        {
            get { return _isThisBeClick; }
            // Repaints so that the click style appears or disappears.
            set { _isThisBeClick = value; this.Invalidate(); }
        }

        #endregion

        public TabPageEx()
            : this(new TabStyle2D())
        {
        }

        public TabPageEx(string name)
            : this(new TabStyle2D())
        {
            this.Name = name;
        }

        public TabPageEx(ITabStyleEx tabStyleEx)
        {
            this.DoubleBuffered = true;
            this.Dock = DockStyle.Fill;
            _tabStyleEx = tabStyleEx;
            _Panel = new Panel();
            this.BackColor = Color.Transparent;
            _isThisBeClick = false;
            // Gives the style a reference back to this page.
            tabStyleEx.Owner = this;
            // Creating the collection also adds the inner panel to this page's real Controls.
            _TabPageExControlCollection = new TabPageExControlCollection(this, _Panel);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Only the selected page paints the click style; every page draws its text.
            if (_isThisBeClick)
            {
                _tabStyleEx.ClickStyle(e.Graphics);
            }
            _tabStyleEx.DrawString(e.Graphics, _text);
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            DrawControl();
        }

        private void DrawControl()
        {
            // The region joins the style's tab rectangle with everything from the tab's height
            // down. This hides the page's area beside other tabs so that they remain clickable.
            GraphicsPath gr = new GraphicsPath();
            gr.AddRectangle(_tabStyleEx.TabRectangle);
            gr.AddRectangle(new Rectangle(0, _tabStyleEx.TabRectangle.Height, Width, Height));
            this.Region = new Region(gr);
            // The inner panel fills the page below the strip, so controls added through
            // TabControls sit under the tabs.
            _Panel.Size = new Size(Width, Height - Owner.TabHeight);
            _Panel.Location = new Point(0, Owner.TabHeight);
        }

        /// <value>容器控件 </value>
        public TabPageExControlCollection TabControls
        {
            get
            {
                return _TabPageExControlCollection;
            }
        }

        #region 内部类

        [ComVisible(false)]
        public class TabPageExControlCollection : Control.ControlCollection
        {
            private Panel _panel;

            public TabPageExControlCollection(TabPageEx owner, Panel panel)
                : base(owner)
            {
                _panel = panel;
                owner.Controls.Add(panel);
            }

            public override void Add(Control value)
            {
                // Only Add is redirected; other members of the collection act on the page's own
                // controls.
                _panel.Controls.Add(value);
            }
        }

        #endregion

        private string _text;

        /// <summary>
        /// This property hides the base Text. Its value is painted by OnPaint, and setting it does
        /// not invalidate, so a change appears at the next repaint.
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;

            }
        }
    }
}
