/*
 * Builds small popup menus in which a vertical track bar sits beside a stack of image-and-text
 * rows, so a display mode can be picked by dragging the thumb or clicking a row. TrackbarMenu
 * hosts one TrackBarMenuItem and re-raises its EventValueChanged as EventTrackBarChange. It hides
 * itself when it loses activation and clamps its position to the primary screen before showing.
 * The three subclasses only add rows with AddnewItem, using values 0, 1, 2… in insertion order,
 * and then copy the item's size to the window. TrackBarMenuItem inverts the track bar value so
 * that index 0 is the top row, and grows its height and width with every row added.
 */
using System;
using System.Collections.Generic;
using Zenmevio.Client.Pc.Theme;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.Controls
{
    public class TrackbarMenu : PopupWindowEx
    {
 
        protected TrackBarMenuItem _TrackBarMenuItem;
        private bool _oldVisible;

        /// <summary>
        /// Protected, so instances come only from the subclasses below. The framework window is
        /// kept so DisplayWithActive can turn main-window client coordinates into screen
        /// coordinates.
        /// </summary>
        protected TrackbarMenu(IFrameworkWindow frameworkWin)
        {
            this.SuspendLayout();
            this.DoubleBuffered = true;
            // Created here rather than in the subclasses because the base constructor runs first,
            // so _TrackBarMenuItem already exists when a subclass constructor adds rows to it.
            _TrackBarMenuItem = new TrackBarMenuItem();
            _TrackBarMenuItem.EventValueChanged += new TrackBarMenuItem.TrackArgs(menu_ValueChanged);

            this.Controls.Add(_TrackBarMenuItem);

            FrameWork = frameworkWin;

            // Clicking anywhere outside the popup deactivates it, and this handler then hides it,
            // so it closes like a drop-down menu.
            this.Deactivate += new EventHandler(IconBar_Deactivate);

            this.ResumeLayout(false);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // BindToolTip indexes _MenuItems at the current selection, so at least one row must
            // exist by the time the window is shown; each subclass below adds its rows in its
            // constructor.
            _TrackBarMenuItem.BindToolTip();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            //防止窗口显示的过程中没有显示出来直接就隐藏了
            if (!Visible)
            {
                _TrackBarMenuItem.HideToolTip();
            }
        }

        /// <summary>
        /// Passes on the row index computed by the item, where 0 is the top row; when nothing is
        /// subscribed the change is dropped.
        /// </summary>
        private void menu_ValueChanged(int value)
        {
            if (EventTrackBarChange != null)
            {
                EventTrackBarChange(value);//将Caller传出去
            }
        }

        private void IconBar_Deactivate(object sender, EventArgs e)
        {
            Hide();
        }

        /// <summary>
        /// LocationX and LocationY are client coordinates of the main window. After conversion each
        /// axis is clamped to the primary screen. Example: bounds 0..1920, popup width 150,
        /// converted x 1850 gives 1850+150 = 2000 &gt; 1920, so x becomes 1770; x = -20 becomes 0.
        /// </summary>
        public void DisplayWithActive(int LocationX, int LocationY)
        {
            // Without a framework window there is no reference for the coordinates, so the popup
            // is not shown at all.
            if (FrameWork == null)
                return;
            Point p = FrameWork.MainWindow.PointToScreen(new Point(LocationX, LocationY));
            int x = p.X;
            int y = p.Y;
            Rectangle rec = Screen.PrimaryScreen.Bounds;
            if(x<rec.Left)
            {
                x = rec.Left;
            }else if(x+this.Width>rec.Right)
            {
                x = rec.Right - this.Width;
            }
            if (y < rec.Top)
            {
                y = rec.Top;
            }
            else if (y + this.Height > rec.Bottom)
            {
                y = rec.Bottom - this.Height;
            }
            // Both the explicit move and the base display call receive the clamped x and y.
            MoveWindow(x, y, this.Width, this.Height);
            base.DisplayWithActive(x, y);
        }

        public event TrackBarMenuItem.TrackArgs EventTrackBarChange;

        /// <summary>
        /// Row index of the selection, 0 for the top row; the item converts it to and from the
        /// inverted track bar value.
        /// </summary>
        public int Value
        {
            get { return _TrackBarMenuItem.Value; }
            set { _TrackBarMenuItem.Value = value; }
        }

    }

    /// <summary>
    /// 单聊和群 切换模式菜单
    /// </summary>
    public class ContectListStyleMenu : TrackbarMenu
    {
        /// <summary>
        /// The last argument to each AddnewItem must equal the row's position, because a click
        /// stores DisplayItem.Value as the selected index, and the index is then used to look up
        /// _MenuItems.
        /// </summary>
        public ContectListStyleMenu(IFrameworkWindow frameworkWin):base(frameworkWin)
        {
            this.SuspendLayout();
            Assembly assembly = Assembly.GetAssembly(typeof(TrackbarMenu));
            _TrackBarMenuItem.AddnewItem("单行模式", ResourceHelper.GetResImage(assembly, "Zenmevio.Client.Pc.Resource.ContactDisplayModeSingleLine.png"), Zenmevio.Client.Resource.StringTable.Contact.ContactDisplayModeTipSingleLine, 0);
            _TrackBarMenuItem.AddnewItem("双行模式", ResourceHelper.GetResImage(assembly, "Zenmevio.Client.Pc.Resource.ContactDisplayModeDoubleLine.png"), Zenmevio.Client.Resource.StringTable.Contact.ContactDisplayModeTipDoubleLine, 1);
            _TrackBarMenuItem.AddnewItem("相册模式", ResourceHelper.GetResImage(assembly, "Zenmevio.Client.Pc.Resource.ContactDisplayModeIcon.png"), Zenmevio.Client.Resource.StringTable.Contact.ContactDisplayModeTipIcon, 2);
            _TrackBarMenuItem.AddnewItem("大头像模式", ResourceHelper.GetResImage(assembly, "Zenmevio.Client.Pc.Resource.ContactDisplayModeLargeIcon.png"), Zenmevio.Client.Resource.StringTable.Contact.ContactDisplayModeTipLargeIcon, 3);
            // Copied only after every row is added, because each AddnewItem call grows the item's
            // Height and possibly its Width.
            this.Size = _TrackBarMenuItem.Size;
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// 群组切换模式菜单
    /// </summary>
    public class GroupListStyleMenu : TrackbarMenu
    {
        public GroupListStyleMenu(IFrameworkWindow frameworkWin) : base(frameworkWin)
        {
            this.SuspendLayout();
            Assembly assembly = Assembly.GetAssembly(typeof(TrackbarMenu));
            // The tip text is the same string as the row label.
            _TrackBarMenuItem.AddnewItem("群列表精简显示", ResourceHelper.GetResImage(assembly, "Zenmevio.Client.Pc.Resource.ContactDisplayModeSingleLine.png"), "群列表精简显示", 0);
            _TrackBarMenuItem.AddnewItem("群列表详细显示", ResourceHelper.GetResImage(assembly, "Zenmevio.Client.Pc.Resource.ContactDisplayModeDoubleLine.png"), "群列表详细显示", 1);
            this.Size = _TrackBarMenuItem.Size;
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// 通讯录切换模式菜单
    /// </summary>
    public class PhoneBookListStyleMenu : TrackbarMenu
    {
        public PhoneBookListStyleMenu(IFrameworkWindow frameworkWin)
            : base(frameworkWin)
        {
            this.SuspendLayout();
            Assembly assembly = Assembly.GetAssembly(typeof(TrackbarMenu));
            _TrackBarMenuItem.AddnewItem("单行模式", ResourceHelper.GetResImage(assembly, "Zenmevio.Client.Pc.Resource.ContactDisplayModeSingleLine.png"), Zenmevio.Client.Resource.StringTable.Contact.ContactDisplayModeTipSingleLine, 0);
            _TrackBarMenuItem.AddnewItem("双行模式", ResourceHelper.GetResImage(assembly, "Zenmevio.Client.Pc.Resource.ContactDisplayModeDoubleLine.png"), Zenmevio.Client.Resource.StringTable.Contact.ContactDisplayModeTipDoubleLine, 1);
            this.Size = _TrackBarMenuItem.Size;
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// User control that lays out a left-docked track bar next to top-docked DisplayItem rows,
    /// paints a border and white background itself, and maps track bar values to row indices. The
    /// track bar stays hidden until the first row arrives.
    /// </summary>
    public class TrackBarMenuItem : UserControl
    {
        private Zenmevio.Client.Pc.Theme.ChangeColorTrackBar trackBarEx1;
        private ToolTip _tooltip;
        private List<Control> _MenuItems;
        /// <summary>
        /// Width in pixels of the track bar column; also used by OnPaint and by the width estimate
        /// in AddnewItem.
        /// </summary>
        private int _TrackBarWidth = 27;
        /// <summary>
        /// Inset in pixels around the painted areas in OnPaint.
        /// </summary>
        private int _boardWith = 2;
        private Color _boardColor = ListControlToolbarStyle.Instance.ThumbPenColor;
        //文本显示模式，标题后应有一个冒号的空间
        private int _spaceFix = 3;

        public TrackBarMenuItem()
        {
            // The control's back color equals the border color, so any area OnPaint does not cover
            // shows as border.
            this.BackColor = _boardColor;

            this.trackBarEx1 = new ChangeColorTrackBar();
            this.trackBarEx1.AutoSize = false;
            this.trackBarEx1.Width = _TrackBarWidth;
            this.trackBarEx1.BackColor = _boardColor;

            this.trackBarEx1.Dock = DockStyle.Left;

            this.trackBarEx1.Orientation = Orientation.Vertical;
            Assembly assembly = Assembly.GetAssembly(typeof(TrackBarMenuItem));
            this.trackBarEx1.TrackBlockDownImage = ResourceHelper.GetResImage(assembly, "Zenmevio.Client.Pc.Resource.ContactMenu-Down.png");
            this.trackBarEx1.TrackBlockHoverImage = ResourceHelper.GetResImage(assembly, "Zenmevio.Client.Pc.Resource.ContactMenu-over.png");
            this.trackBarEx1.TrackBlockNormalImage = ResourceHelper.GetResImage(assembly, "Zenmevio.Client.Pc.Resource.ContactMenu-Normal.png");
            this.trackBarEx1.TrackLineImage = ResourceHelper.GetResImage(assembly, "Zenmevio.Client.Pc.Resource.ContactMenu-ScrollBar.png");
            this.trackBarEx1.TextTickStyle = TickStyle.None;
            this.trackBarEx1.DrawFocued = false;
            this.trackBarEx1.TickFrequency = 0;
            this.trackBarEx1.TickStyle = TickStyle.None;
            // Maximum is set by ReTrackBar to row count minus one, so every track bar value maps
            // to exactly one row.
            this.trackBarEx1.Minimum=0;
            //将滚动条的方向靠左，只有 Left和right 设定滚动条的方向才有起作用
            this.trackBarEx1.Dock = DockStyle.Left;

            this.Controls.Add(this.trackBarEx1);
            this.trackBarEx1.MouseEnter += new EventHandler(trackBarEx1_MouseEnter);
            this.trackBarEx1.ValueChanged += new ValueChangedHandler(trackBarEx1_ValueChanged);
            this.trackBarEx1.MouseLeave += new EventHandler(trackBarEx1_MouseLeave);
            _MenuItems = new List<Control>();
            _tooltip = new ToolTip();
            // AddnewItem makes it visible, so an item with no rows shows no thumb.
            this.trackBarEx1.Visible = false;
        }


        //显示ToolTip标签
        private void trackBarEx1_MouseEnter(object sender, EventArgs e)
        {
            // The tooltip shows the track bar's Text, positioned relative to this control.
            _tooltip.Show(this.trackBarEx1.Text, this);
        }

        /// <summary>
        /// Example with four rows: Maximum is 3, so the thumb at the top (Value 3) gives v = 0, the
        /// first row, and at the bottom (Value 0) gives v = 3. The tooltip switches to that row's
        /// tip before subscribers hear of the change.
        /// </summary>
        private void trackBarEx1_ValueChanged(object sender, decimal value)
        {
            //TrackBar 的滚动条原理相反 0++  是最大值的，需要反转过来
            int v = this.trackBarEx1.Maximum - this.trackBarEx1.Value;
            this._tooltip.SetToolTip(this.trackBarEx1, ((DisplayItem)_MenuItems[v]).Tip);

            //将滚动条的当前值传给外面
            if (EventValueChanged != null)
            {
                EventValueChanged(v);
            }
               
        }

        public void HideToolTip()
        {
        }

        /// <summary>
        /// Uses the same inversion as trackBarEx1_ValueChanged, so the tooltip matches the row
        /// selected before the window was shown.
        /// </summary>
        public void BindToolTip()
        {
            int index = trackBarEx1.Maximum - trackBarEx1.Value;
            _tooltip.SetToolTip(this.trackBarEx1, ((DisplayItem)_MenuItems[index]).Tip);
        }

        /// <summary>
        /// Fills the track bar column from (2,2) in the border color, then fills the rest in Snow,
        /// inset by the border on all sides. Example: Width 150, Height 100 gives the white area at
        /// x 29, y 2, width 150-27-4 = 119, height 96. The rows have a transparent back color, so
        /// this fill shows behind them.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Brush b = new SolidBrush(_boardColor))
            {
                e.Graphics.FillRectangle(b, _boardWith, _boardWith, _TrackBarWidth, Height);
                using (Brush white = new SolidBrush(Color.Snow))
                {
                    e.Graphics.FillRectangle(white, _boardWith + _TrackBarWidth, _boardWith, Width - _TrackBarWidth - 2*_boardWith, Height - 2*_boardWith);
                }
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

        }

        /// <summary>
        /// Same as the four-argument overload with an empty tip.
        /// </summary>
        public void AddnewItem(string text, Image image, int value)
        {
            AddnewItem(text, image, string.Empty, value);
        }

        /// <summary>
        /// image must not be null: its Width is read here and its Height in the DisplayItem
        /// constructor.
        /// </summary>
        public void AddnewItem(string text, Image image,string tips, int value)
        {
            this.trackBarEx1.Visible = true;
            Control displayItem = new DisplayItem(text, image, tips, value);
            displayItem.MouseHover += new EventHandler(button_MouseHover);
            displayItem.MouseLeave += new EventHandler(button_MouseLeave);
            displayItem.Click+=new EventHandler(MenuItem_Click);
            this.Controls.Add(displayItem);
            _MenuItems.Add(displayItem);

            // Height becomes the row count times the height of the row just added. Example: a
            // 32-pixel image gives a 42-pixel row, so the third row makes Height 126.
            this.Height = _MenuItems.Count * displayItem.Height;
            // Estimates each character at the font size converted from points to pixels (4/3) plus
            // one. Example: a 9-point font gives 13 pixels per character, so a 4-character label
            // with a 32-pixel image needs 27+32+52+3 = 114. Width only grows, never shrinks.
            int calcWidth = _TrackBarWidth + image.Width + ((int)(this.Font.Size * 4 / 3) + 1) *text.Length +_spaceFix;
            this.Width = calcWidth > this.Width ? calcWidth : this.Width;

            // Bringing each new row to the front leaves earlier rows further back, and WinForms
            // docks back-most controls first, so the first row added stays at the top.
            displayItem.BringToFront();
            ReTrackBar();
        }

        /// <summary>
        /// Only the item's text, image, tip and value are used; a new row is built, and the passed
        /// item itself is not added.
        /// </summary>
        public void AddnewItem(DisplayItem item)
        {
            AddnewItem(item.Text, item.Image, item.Tip, item.Value);
        }

        /// <summary>
        /// The clicked row's Value is treated as the row index. The value-changed handler is then
        /// called directly, so the tooltip and EventValueChanged follow the click; it ignores its
        /// value argument and recomputes the index from the track bar.
        /// </summary>
        void MenuItem_Click(object sender, EventArgs e)
        {
            Value = ((TrackBarMenuItem.DisplayItem)sender).Value;
            trackBarEx1_ValueChanged(sender, Value);
            
        }

        //当前索引
        public int Value
        {
            get { return this.trackBarEx1.Maximum - this.trackBarEx1.Value; }
            set { this.trackBarEx1.Value = this.trackBarEx1.Maximum - value; }
        }

        public delegate void TrackArgs(int value);

        public event TrackArgs EventValueChanged;

        /// <summary>
        /// 重新设置滚动条
        /// </summary>
        private void ReTrackBar()
        {
            // One step per row for both the keyboard and page moves.
            this.trackBarEx1.LargeChange = 1;
            this.trackBarEx1.SmallChange = 1;

            // With a single row Maximum is left unchanged; from two rows on it tracks the last
            // index.
            if (_MenuItems.Count > 1)
            {
                this.trackBarEx1.Maximum = _MenuItems.Count - 1;
            }
            // Sending the track bar to the back makes it dock first, so it takes the full-height
            // left strip before the rows dock along the top.
            this.trackBarEx1.SendToBack();

            this.trackBarEx1.Dock = DockStyle.Left;

            this.Refresh();
        }

        private void button_MouseLeave(object sender, EventArgs e)
        {
        }

        private void button_MouseHover(object sender, EventArgs e)
        {
        }
        //标签隐藏
        private void trackBarEx1_MouseLeave(object sender, EventArgs e)
        {
            // Pairs with trackBarEx1_MouseEnter, which showed the tooltip.
            _tooltip.Hide(trackBarEx1);
        }

        /// <summary>
        /// Detaches the hover and leave handlers from every row, empties the list and drops the
        /// tooltip; the Click handlers stay attached.
        /// </summary>
        private void Release()
        {
            foreach (DisplayItem disItem in _MenuItems)
            {
                disItem.MouseHover -= new EventHandler(button_MouseHover);
                disItem.MouseLeave -= new EventHandler(button_MouseLeave);
            }
            this._MenuItems.Clear();
            this._tooltip = null;
        }

        /// <summary>
        /// Keeps WinForms from drawing a focus rectangle on the item.
        /// </summary>
        protected override bool ShowFocusCues
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Label that draws one menu row itself: the image at a 5-pixel inset, the text to its
        /// right, and a 3D border in the Click state. Value is the row index and Tip the tooltip
        /// text.
        /// </summary>
        public class DisplayItem : Label
        {
            private enum State
            {
                Normal = 0,
                Click,
                Hover
            }

            State _state;
            private int _value;
            private string _Tip;
            //文本显示模式，菜单上、下面两个边为5像素
            private int _TopSpace = 5;
            private int _BottomSpace = 5;
            //文本显示模式，图片与文本间空白为5像素
            private int _ImageAndTextSpace = 5;
            //文本显示模式，图片显示距离控件左侧
            private int _ImageSpace = 5;
            public string Tip
            {
                get { return _Tip; }
            }

            public int Value
            {
                get { return _value; }
            }
            public DisplayItem()
            {
                this.BackColor = Color.Transparent;
                this.AutoSize = false;
                _state = State.Normal;
                this.ImageAlign = ContentAlignment.MiddleLeft;
                this.TextAlign = ContentAlignment.MiddleLeft;
                this.FlatStyle = FlatStyle.Flat;
                this.Dock = DockStyle.Top;
            }

            public DisplayItem(string text, Image image,int value):this(text,image,String.Empty,value) { }
            public DisplayItem(string text, Image image,string tips, int value)
            {
                _value = value;
                this.BackColor = Color.Transparent;
                this.AutoSize = false;
                _Tip = tips;
                _state = State.Normal;
                this.Text = text;
                this.Image = image;
                // Row height is the image height plus 5 pixels above and below. Example: a
                // 32-pixel image gives 42.
                this.Height = image.Height + _BottomSpace + _TopSpace;
                this.ImageAlign = ContentAlignment.MiddleLeft;
                this.TextAlign = ContentAlignment.MiddleLeft;
                this.FlatStyle = FlatStyle.Flat;
                this.Dock = DockStyle.Top;

             }

            protected override void OnPaint(PaintEventArgs pevent)
            {
                Graphics g = pevent.Graphics;
                // base.OnPaint is not called, so the Label's own image and text drawing is
                // replaced. The text starts at x = 5 + image width + 5 (42 for a 32-pixel image)
                // and y = 5, in a fixed 9-point font.
                g.DrawImage(Image, new Point(_ImageSpace, _TopSpace));
                g.DrawString(this.Text, new Font("宋体", 9), new SolidBrush(Color.Black), _ImageSpace+(Image.Width) + _ImageAndTextSpace, _TopSpace);
                // Only Click adds anything, a 3D border around the whole row; Normal and Hover
                // draw nothing extra.
                switch (_state)
                {
                    case State.Normal:
                        break;
                    case State.Click:
                        ControlPaint.DrawBorder3D(pevent.Graphics, new Rectangle(0, 0, this.Width, this.Height));
                        break;
                    case State.Hover:
                        break;
                    default:
                        break;
                }
            }

            protected override void OnPaintBackground(PaintEventArgs pevent)
            {
                base.OnPaintBackground(pevent);
               
            }

            protected override void OnMouseHover(EventArgs e)
            {
                base.OnMouseHover(e);
            }

           

            protected override void OnClick(EventArgs e)
            {
                base.OnClick(e);
            }

            protected override bool ShowFocusCues
            {
                get
                {
                    return false;
                }
            }

        }
    }

}
