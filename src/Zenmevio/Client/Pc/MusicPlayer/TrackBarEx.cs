/*
 * Draws a slider from a single skin image and maps a ulong value between Minimum and Maximum onto
 * the pixel position of a thumb rectangle. The Value and Image setters, OnSizeChanged and
 * UpdateThumbRectangleByteValue turn a value into a position as (value - Minimum) * (length -
 * _ThumbSide) / (Maximum - Minimum). The mouse handlers do the reverse, position * (Maximum -
 * Minimum) / (length - _ThumbSide) + Minimum. OnPaint reads _ThumbRectangle and the _ThumbPressed
 * and _ThumbState flags to choose what to draw. A drag raises Scroll on each value change and
 * Scrolled on mouse-up, and IsScrolled blocks outside writes to Value while the drag lasts.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace Zenmevio.Client.Pc.MusicPlayer
{
    /// <summary>
    /// 扩展的TrackBar控件
    /// </summary>
    public class TrackBarEx : UserControl
    {
        /// <summary>
        /// Visual state of the thumb. OnPaint uses it to pick an image slice in horizontal mode or
        /// gradient colours in vertical mode, and _ThumbPressed takes priority over Hover.
        /// </summary>
        private enum ThumbState
        {
            Normal,
            Hover,
            Down
        }

        public TrackBarEx()
        {
            // Double buffering keeps the frequent Invalidate calls made during drags from
            // flickering.
            this.DoubleBuffered = true;
        }

        #region 事件
        /// <summary>
        /// 拖动事件
        /// </summary>
        public event EventHandler Scroll;
        /// <summary>
        /// Raises Scrolled, not Scroll. It is called when a key press, a track click or a mouse-up
        /// finishes a change.
        /// </summary>
        private void OnScrolled(object sender,EventArgs args)
        {
            if(Scrolled!=null)
                Scrolled(sender,args);
        }
        /// <summary>
        /// 拖动完成事件
        /// </summary>
        public event EventHandler Scrolled;
        /// <summary>
        /// Raises Scroll. It is called from OnMouseMove each time a drag changes the value.
        /// </summary>
        private void OnScroll(object sender,EventArgs args)
        {
            if(Scroll!=null)
                Scroll(sender,args);
        }
        #endregion


        #region 属性

        //滑动条的方向
        private bool _IsHorizontal=true;
        /// <summary>
        /// Changing this does not recompute _ThumbSide or the thumb rectangle. Set it before Image,
        /// because the Image setter chooses the thumb size from it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsHorizontal
        {
            get { return _IsHorizontal; }
            set { _IsHorizontal = value; }
        }

        //最小值
        private ulong _Minimum = 0;
        [EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ulong Minimum
        {
            get { return _Minimum; }
            set 
            {
                // A new value is accepted only when it is strictly below Maximum, so Maximum -
                // Minimum never reaches zero and the position formulas never divide by zero. A
                // rejected value is dropped silently. Marking the rectangle obsolete makes the
                // next Value write recompute the thumb even if the value is unchanged.
                if (value < _Maximum)
                {
                    _Minimum = value;
                    _RectObsolete = true;
                }
            }
        }

        //最大值
        private ulong _Maximum = 100;
        [EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ulong Maximum
        {
            get { return _Maximum; }
            set 
            {
                // A new value is accepted only when it is strictly above Minimum, which keeps the
                // range non-empty. It also marks the thumb rectangle for recomputation.
                if (value > _Minimum)
                {
                    _Maximum = value;
                    _RectObsolete = true;
                }

            }
        }

        //位置
        private ulong _Value = 0;
        [EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ulong Value
        {
            get { return _Value; }
            set
            {
                // Values outside the range are dropped. So is every write while a drag is in
                // progress, so outside updates cannot pull the thumb away from under the mouse
                // until OnMouseUp clears IsScrolled.
                if (value < _Minimum || value > _Maximum || IsScrolled) return;

                // The rectangle is rebuilt only if the value or the range has changed since the
                // last rebuild. Without an image, no rectangle is computed and _RectObsolete stays
                // set.
                if ((_Value != value) || _RectObsolete)
                {
                    if (_Image != null)
                    {
                        if (_IsHorizontal)
                        {
                            // Position is value scaled onto the free track length. Example: Width
                            // 200, _ThumbSide 20, range 0..100, value 50 gives x = 50 * 180 / 100
                            // = 90. Minimum is subtracted from value first.
                            _ThumbRectangle = new Rectangle(
                            (int)(((double)(value - _Minimum)) * (this.Width - _ThumbSide) / (_Maximum - _Minimum)),
                            0, _ThumbSide, _Image.Height);
                        }
                        else
                        {
                            // In vertical layout the thumb spans the width less a 1-pixel margin
                            // on each side and travels along Height - _ThumbSide.
                            _ThumbRectangle = new Rectangle(1,
                            (int)(((double)(value - _Minimum)) * (this.Height - _ThumbSide) / (_Maximum - _Minimum)),
                            this.Width-2, _ThumbSide);
                        }

                        _RectObsolete = false;
                    }
                }

                // _Value is stored even without an image, so a later Image assignment places the
                // thumb from it.
                _Value = value;

                Invalidate();
            }
        }

        //提示
        private string _Tip = null;
        [EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Tip
        {
            get { return _Tip; }
            set { _Tip = value; }
        }

        //图片
        private Image _Image = null;
        [EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image Image
        {
            get
            {
                return _Image;
            }
            set
            {
                this._Image = value;

                // This runs before _ThumbSide is recalculated, so this first pass uses the old
                // thumb size. The branch below rebuilds the rectangle with the new size.
                this.UpdateThumbRectangleByteValue();

                if (value != null)
                {
                    if (this._IsHorizontal)
                    {
                        // The horizontal skin holds 8 pixels of track pieces followed by three
                        // equal thumb frames, so each frame is (width - 8) / 3 wide. For example,
                        // a 68-pixel-wide image gives 20.
                        this._ThumbSide = (_Image.Width - 8) / 3;
                        this._ThumbRectangle = new Rectangle((int)(((double)_Value - _Minimum) * (this.Width - _ThumbSide) / (_Maximum - _Minimum)),
                            0, _ThumbSide, _Image.Height);
                    }
                    else
                    {
                        // The vertical thumb is a fixed 20 pixels tall and is painted with
                        // gradients, not taken from the image.
                        _ThumbSide = 20;
                        _ThumbRectangle = new Rectangle(1,
                            (int)(((double)_Value - _Minimum) * (this.Height - _ThumbSide) / (_Maximum - _Minimum)),
                            this.Width - 2, _ThumbSide);
                    }
                }
            }
        }

        /// <summary>
        /// Thumb length along the track, in pixels. It stays 0 until Image is set, so before that
        /// the thumb rectangle is empty.
        /// </summary>
        private int _ThumbSide = 0;

        /// <summary>
        /// 滑块
        /// </summary>
        private Rectangle _ThumbRectangle;

        /// <summary>
        /// 滑块是否被选中
        /// </summary>
        private bool _ThumbPressed = false;

        /// <summary>
        /// 需要更新滑块的大小
        /// </summary>
        private bool _RectObsolete=true;
        /// <summary>
        /// 鼠标更新滑块位置
        /// </summary>
        private bool IsScrolled = false;
        /// <summary>
        /// 滑块状态
        /// </summary>
        private ThumbState _ThumbState = ThumbState.Normal;
        /// <summary>
        /// 鼠标按下时鼠标所在位置
        /// </summary>
        private Point _MousicDownPt;

        //提示
        private ToolTip _ToolTip = new ToolTip();

        /// <summary>
        /// When false, OnPreviewKeyDown does not claim the arrow keys and leaves the value alone.
        /// </summary>
        private bool _HandleKeys = true;
        [EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HandleKeys
        {
            get { return _HandleKeys; }
            set { _HandleKeys = value; }
        }
        #endregion

        #region 绘图

        /// <summary>
        /// Recomputes _ThumbRectangle from _Value with the current _ThumbSide. It skips the range
        /// and drag checks of the Value setter, and is used after keyboard steps and inside the
        /// Image setter.
        /// </summary>
        private void UpdateThumbRectangleByteValue()
        {
            if(_Image!=null)
            {
                if (!this._IsHorizontal)
                {
                    _ThumbRectangle = new Rectangle(1,
                        (int)(((double)_Value - _Minimum) * (this.Height - _ThumbSide) / (_Maximum - _Minimum)),
                        this.Width - 2, _ThumbSide);
                }
                else
                {
                    _ThumbRectangle = new Rectangle(
                        (int)(((double)_Value - _Minimum) * (this.Width - _ThumbSide) / (_Maximum - _Minimum)),
                         0,
                        _ThumbSide, _Image.Height);
                }
            }
        }

        /// <summary>
        /// Draws the vertical thumb as two mirrored gradients, with clrEnd at the outer edges and
        /// clrBegin meeting in the middle, then adds a 1-pixel frame. An empty rectangle returns
        /// before any brush is created.
        /// </summary>
        private void DrawVThumb(Graphics g, Rectangle rect, Color clrBegin, Color clrEnd,Color  clrFrame)
        {
            if (rect.Width <= 0 || rect.Height <= 0)
                return;

            Rectangle rectUpper = new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height / 2);
            // The lower half takes the remaining height so odd heights are fully covered. For
            // example, a height of 21 gives 10 pixels above and 11 below.
            Rectangle rectBelow = new Rectangle(rect.Left, rect.Top + rect.Height - rectUpper.Height, rect.Width, rect.Height - rectUpper.Height);
            Pen penFrame = new Pen(clrFrame);
            Brush brushUpper = new LinearGradientBrush(rectUpper, clrEnd, clrBegin, LinearGradientMode.Vertical);
            Brush brushBelow = new LinearGradientBrush(rectBelow, clrBegin, clrEnd, LinearGradientMode.Vertical);
            g.FillRectangle(brushUpper, rectUpper);
            g.FillRectangle(brushBelow, rectBelow);
            // Width and height are reduced by one because DrawRectangle covers one pixel beyond
            // the given size.
            g.DrawRectangle(penFrame, new Rectangle(rect.Left, rect.Top, rect.Width-1, rect.Height-1));
            
            brushUpper.Dispose();
            brushBelow.Dispose();
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // In the designer, a red outline shows the control's bounds even when no image is
            // loaded.
            if (this.DesignMode)
            {
                using (Pen p = new Pen(Color.Red))
                {
                    e.Graphics.DrawRectangle(p, new Rectangle(0, 0, this.Size.Width - 1,
                        this.Size.Height - 1));
                }
            }
            if (_Image == null) return;
            
            if(this._IsHorizontal)
            {
                // The control forces its height to the image height and shifts Location by half
                // the difference to stay centred. For example, a height of 30 with a 20-pixel
                // image moves it down 5 and sets the height to 20. The resize goes through
                // OnSizeChanged, which recomputes the thumb.
                if (this.Height != _Image.Height)
                {
                    this.Location = new Point(this.Location.X,this.Location.Y+(this.Height - this._Image.Height)/2);
                    this.Size = new Size(this.Width, this._Image.Height);
                }
                
                //绘制左右边
                e.Graphics.DrawImage(_Image,
                    new Rectangle(0, 0, 3, _Image.Height),
                    new Rectangle(0, 0, 3, _Image.Height),
                    System.Drawing.GraphicsUnit.Pixel);
                // The left cap comes from image columns 0 to 2 and the right cap from columns 5 to
                // 7, each 3 pixels wide.
                e.Graphics.DrawImage(_Image,
                    new Rectangle(this.Width - 3, 0, 3, _Image.Height),
                    new Rectangle(5, 0, 3, _Image.Height),
                    System.Drawing.GraphicsUnit.Pixel);

                //绘制已选择区域
                Rectangle RectSelected = new Rectangle(3, 0,
                    (_ThumbRectangle.Left + _ThumbRectangle.Width / 2) - 3, _Image.Height);
                // The track splits at the thumb's centre. The filled part runs from x=3 to the
                // centre and the rest runs to Width-3, so neither part overdraws the caps.
                Rectangle RectUnselect = new Rectangle(_ThumbRectangle.Left + _ThumbRectangle.Width / 2, 0,
                    Width - _ThumbRectangle.Left - _ThumbRectangle.Width / 2 - 3, _Image.Height);

                // Column 3 of the image is tiled across the selected part and column 4 across the
                // unselected part.
                using(Brush BrushLeft = new System.Drawing.TextureBrush(_Image,new Rectangle(3,0,1,_Image.Height)))
                {
                    using(Brush BruthMid = new System.Drawing.TextureBrush(_Image,new Rectangle(4,0,1,_Image.Height)))
                    {
                        e.Graphics.FillRectangle(BrushLeft, RectSelected);
                        e.Graphics.FillRectangle(BruthMid, RectUnselect);
                    }
                }

                //绘制滑块
                Rectangle RectThumb;
                // Thumb slices are counted back from the image's right edge: the last frame is
                // pressed, the second-last is hover and the third-last is normal.
                if (_ThumbPressed)
                {
                    RectThumb = new Rectangle(_Image.Width - _ThumbSide, 0,
                         _ThumbSide, _Image.Height);
                }
                else if (_ThumbState == ThumbState.Hover)
                {
                    RectThumb = new Rectangle(_Image.Width - 2 * _ThumbSide, 0,
                         _ThumbSide, _Image.Height);
                }
                else
                {
                    RectThumb = new Rectangle(_Image.Width - 3 * _ThumbSide, 0,
                         _ThumbSide, _Image.Height);
                }
                // The thumb is drawn last so it covers the track fill at its centre.
                e.Graphics.DrawImage(_Image, _ThumbRectangle,
                    RectThumb,
                    System.Drawing.GraphicsUnit.Pixel);
            }
            else
            {
                //绘制已选择区域
                Rectangle RectSelected = new Rectangle(0, 3, 
                    _Image.Width,(_ThumbRectangle.Top + _ThumbRectangle.Height / 2) - 3);
                Rectangle RectUnselect = new Rectangle(0, _ThumbRectangle.Top + _ThumbRectangle.Height / 2,
                    this._Image.Height,this.Height - _ThumbRectangle.Top - _ThumbRectangle.Height / 2 - 3);

                using (Brush BrushDown = new System.Drawing.TextureBrush(_Image, new Rectangle(0, 3, _Image.Width, 1)))
                using (Brush BruthUpper = new System.Drawing.TextureBrush(_Image, new Rectangle(0, 4, _Image.Width, 1)))
                {
                    #region 绘制滑块
                    Color clrBegin;
                    Color clrEnd=Color.White;
                    Color clrFrame;
                    // The vertical thumb uses fixed colours for each state instead of image
                    // slices. Pressed is checked before hover.
                    if (_ThumbPressed)
                    {
                        clrBegin = Color.FromArgb(172, 231, 255);
                        clrFrame = Color.FromArgb(74, 148, 204);
                    }
                    else if (_ThumbState == ThumbState.Hover)
                    {
                        clrBegin = Color.FromArgb(210, 233, 245);
                        clrFrame = Color.FromArgb(74, 149, 204);
                    }
                    else
                    {
                        clrBegin = Color.FromArgb(226, 234, 243);
                        clrFrame = Color.FromArgb(168, 193, 218);
                    }
                    DrawVThumb(e.Graphics, _ThumbRectangle, clrBegin, clrEnd, clrFrame);
                    e.Graphics.DrawRectangle(new Pen(Color.Red), new Rectangle(0, 0, this.Width - 1,
                        this.Height - 1));
                    #endregion
                }
                
                
            }
        }

        #endregion

        #region 事件
        /// <summary>
        /// 处理鼠标事件
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // The tooltip text is set again on each entry, so a changed Tip takes effect. A null
            // or empty Tip skips SetToolTip.
            if (!string.IsNullOrEmpty(_Tip))
            {
                _ToolTip.SetToolTip(this, _Tip);
            }

            // Control.MousePosition is in screen coordinates, so it is converted to client
            // coordinates to match _ThumbRectangle. Entering straight onto the thumb shows the
            // hover state at once.
            if (_ThumbRectangle.Contains(this.PointToClient(Control.MousePosition)))
                _ThumbState = ThumbState.Hover;
            else
                _ThumbState = ThumbState.Normal;

            this.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            // Repaints only when the state actually changes. _ThumbPressed is left as it is, and
            // OnMouseUp clears it.
            if (_ThumbState != ThumbState.Normal)
            {
                _ThumbState = ThumbState.Normal;
                this.Invalidate();
            }
        }

        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // Arrow keys are claimed as input keys only when HandleKeys is on and the control has
            // focus. Left and Up step the value down by one, Right and Down step it up, and both
            // stay within the range. _Value is written directly, bypassing the Value setter and
            // its IsScrolled guard.
            if (_HandleKeys && this.Focused && (e.KeyCode == Keys.Left || e.KeyCode == Keys.Up
                || e.KeyCode == Keys.Right || e.KeyCode == Keys.Down))
            {
                e.IsInputKey = true;
                if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Up)
                {
                    if (_Value > _Minimum)
                        _Value--;
                }
                else if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Down)
                {
                    if (_Value < _Maximum)
                        _Value++;
                }
                UpdateThumbRectangleByteValue();
                // Scrolled is raised even when the value was already at a bound and did not
                // change.
                this.OnScrolled(this, null);
                this.Invalidate();
            }
            else
                e.IsInputKey = false;
        }
        /// <summary>
        /// 重载鼠标事件
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (e.Button == MouseButtons.Left && _ThumbPressed)
            {
                ulong Position;

                if (!this._IsHorizontal)
                {
                    // The thumb moves by the mouse delta since the last event, not to the absolute
                    // mouse position. A move that would leave 0..Height - _ThumbSide is dropped,
                    // and _MousicDownPt is not updated, so the next delta is measured from the
                    // same point.
                    int newY=_ThumbRectangle.Y + (e.Y - _MousicDownPt.Y);
                    if (newY < 0 || newY > (this.Height - _ThumbSide))
                        return;

                    _ThumbRectangle = new Rectangle(1,
                        _ThumbRectangle.Y + (e.Y - _MousicDownPt.Y),
                        this.Width - 2, _ThumbSide);

                    // Reverse mapping, truncated to an integer. For example, with Height 120,
                    // _ThumbSide 20, range 0..100 and Y 45, the result is 45 * 100 / 100 = 45.
                    Position = (ulong)(((double)_ThumbRectangle.Y) * (_Maximum - _Minimum) / (this.Height - _ThumbSide)) + this.Minimum;

                    _MousicDownPt = e.Location;

                    // Makes the Value setter ignore outside writes until OnMouseUp resets this
                    // flag.
                    IsScrolled = true;

                    if (Position != _Value)
                    {
                        _Value = Position;
                        this.OnScroll(this, null);
                    }

                    Invalidate();
                }
                else
                {
                    int newX = _ThumbRectangle.X + (e.X - _MousicDownPt.X);
                    if (newX < 0 || newX > (this.Width - _ThumbSide))
                        return;

                    // The horizontal thumb height is taken from the control here, while the
                    // setters use the image height. OnPaint keeps the two equal.
                    _ThumbRectangle = new Rectangle(
                        _ThumbRectangle.X + (e.X - _MousicDownPt.X),
                        0,
                        _ThumbSide, this.Height);

                    // For example, with Width 200, _ThumbSide 20, range 0..100 and X 90, the
                    // result is 90 * 100 / 180 = 50.
                    Position = (ulong)(((double)_ThumbRectangle.X) * (_Maximum - _Minimum) / (this.Width - _ThumbSide)) + _Minimum;

                    _MousicDownPt = e.Location;

                    IsScrolled = true;
                    if (Position != _Value)
                    {
                        _Value = Position;
                        this.OnScroll(this, null);
                    }

                    Invalidate();
                }
            }
            else
            {
                // With no drag in progress, the hover state changes only when the pointer crosses
                // the thumb edge, which the XOR detects.
                bool IsInRegion = _ThumbRectangle.Contains(e.Location);
                if ((!_ThumbPressed) && ((_ThumbState == ThumbState.Hover) ^ IsInRegion))
                {
                    if (IsInRegion)
                        _ThumbState = ThumbState.Hover;
                    else
                        _ThumbState = ThumbState.Normal;
                }
            }

            // Repaints on every move, whether or not a drag is in progress.
            this.Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.Button == MouseButtons.Left)
            {
                // Pressing on the thumb only starts a drag. The value changes later, in
                // OnMouseMove.
                if (_ThumbRectangle.Contains(new Point(e.X, e.Y)))
                {
                    this._ThumbPressed = true;
                    _MousicDownPt = e.Location;
                }
                else
                {
                    // This value is always overwritten in one of the two branches below.
                    ulong Position = this._Minimum - 10;
                    
                    if (!this._IsHorizontal)
                    {
                        // A track click centres the thumb on the click point. Near the start the
                        // thumb begins at the click instead, and near the end its far edge sits at
                        // the click.
                        if (e.Y < _ThumbSide / 2)
                        {
                            _ThumbRectangle = new Rectangle(1,e.Y,
                                Width-2, _ThumbSide);
                        }
                        else if (e.Y >= _ThumbSide / 2 && e.Y <= (Height - _ThumbSide / 2))
                        {
                            _ThumbRectangle = new Rectangle(1,
                                e.Y - _ThumbSide / 2,
                                Width-2, _ThumbSide);
                        }
                        else
                        {
                            _ThumbRectangle = new Rectangle(1,
                                e.Y - _ThumbSide,
                                Width-2, _ThumbSide);
                        }

                        Position = (ulong)(((double)_ThumbRectangle.Y) * (_Maximum - _Minimum) / (this.Height - this._ThumbSide)) + this._Minimum;
                    }
                    else
                    {
                        // For example, with Width 200 and _ThumbSide 20, a click at x 100 falls in
                        // the middle branch and puts the thumb at 90, which gives 50 over 0..100.
                        if (e.X < _ThumbSide / 2)
                        {
                            _ThumbRectangle = new Rectangle(e.X, 0,
                                _ThumbSide, this.Height);
                        }
                        else if (e.X >= _ThumbSide / 2 && e.X <= (Width - _ThumbSide / 2))
                        {
                            _ThumbRectangle = new Rectangle(
                                e.X - _ThumbSide / 2,0,
                                _ThumbSide, this.Height);
                        }
                        else
                        {
                            _ThumbRectangle = new Rectangle(
                                e.X - _ThumbSide, 0,
                                _ThumbSide, this.Height);
                        }

                        Position = (ulong)(((double)_ThumbRectangle.X) * (_Maximum - _Minimum) / (this.Width - _ThumbSide)) + _Minimum;
                    }

                    // A track click never leaves a drag active, and it raises Scrolled only if the
                    // computed value differs.
                    _ThumbPressed = false;
                   
                    if (Position != _Value)
                    {
                        _Value = Position;
                        this.OnScrolled(this, null);
                    }

                    Invalidate();
                }
            }
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Scrolled is raised on every mouse-up, whether or not a drag happened or the value
            // changed. After a track click that changed the value, it is therefore raised twice.
            this.OnScrolled(this, null);
            // Clearing this lets outside writes to Value move the thumb again.
            this.IsScrolled = false;
            _ThumbPressed = false;

            
        }

        /// <summary>
        /// 大小改变 
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Keeps the thumb at the same value when the control is resized, including the resize
            // OnPaint makes to match the image height.
            if (_Image != null)
            {
                if (!this._IsHorizontal)
                {
                    _ThumbRectangle = new Rectangle(1,
                        (int)(((double)_Value - _Minimum) * (this.Height - _ThumbSide) / (_Maximum - _Minimum)),
                        this.Width - 2, _ThumbSide);
                }
                else
                {
                    _ThumbRectangle = new Rectangle((int)(((double)_Value - _Minimum) * (this.Width - _ThumbSide) / (_Maximum - _Minimum)),
                        0, _ThumbSide, this._Image.Height);
                }
            }
            Invalidate();
        }
        #endregion
    }
}
