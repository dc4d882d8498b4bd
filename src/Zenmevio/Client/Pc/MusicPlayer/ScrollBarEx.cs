/*
 * A hand-drawn vertical scroll bar whose thumb marks a window from Begin to End inside the range
 * Min to Max, not a single position. OnSizeChanged lays out the up arrow, track and down arrow
 * from Width and Height, and ResetThumbRectangle maps Begin and End onto a thumb rectangle in the
 * track whenever a value or the size changes. Dragging the thumb turns pixel travel into value
 * offsets rounded to Span, and pressing the bare track centres the thumb on the click. Holding an
 * arrow steps by Span once and then again on each 200 ms timer tick. Value changes raise Scroll,
 * and the hover and press states pick the colours OnPaint uses.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Zenmevio.Client.Pc.MusicPlayer
{
    /// <summary>
    /// 滚动条
    /// </summary>
    public class ScrollBarEx : System.Windows.Forms.Control
    {
        #region State 按钮状态
        /// <summary>
        /// Visual state is kept separately for the thumb and for each arrow; on the thumb, Down
        /// also marks a drag in progress, which OnMouseMove checks before moving values.
        /// </summary>
        private enum State
        {
            Normal = 0,
            Hover = 1,
            Down = 2
        }
        #endregion

        #region 组件声明
        private Rectangle _ThumbRectangle;//滑块矩形区域
        private Rectangle _TrackerRecatangle;//滚动条的轨道所在的矩形区域
        private Rectangle _UpArrowRectangle;//向上箭头矩形区域
        private Rectangle _DownArrowRectangle;//向下箭头矩形区域

        private State _ThumbState;//滑块状态
        private State _UpState;//向上箭头状态
        private State _DownState;//向下箭头状态

        /// <summary>
        /// Mouse point the thumb rectangle was last moved from during a drag; it is reset to the
        /// current point after each accepted step, so pixel movement of the thumb is applied in
        /// increments.
        /// </summary>
        private Point _OrigPtThumb;
        /// <summary>
        /// Set at the press and never moved during the drag, so value offsets are always measured
        /// from the press point rather than in increments.
        /// </summary>
        private Point _OrigPtValue;//用于计算数值

        /// <summary>
        /// Begin and End captured at the press; every drag step adds its rounded offset to these,
        /// not to the current values, so the window width End-Begin stays the same.
        /// </summary>
        int _OrigBegin;
        int _OrigEnd;

        /// <summary>
        /// The layout expects Min &lt;= Begin &lt; End &lt;= Max; VerifyValues checks this, and
        /// while it fails the thumb keeps its previous rectangle.
        /// </summary>
        private int _Min;
        private int _Max;
        private int _Begin;
        private int _End;
        #region 属性
        public int Min
        {
            get { return _Min; }
            set
            {
                // Each setter re-lays out the thumb at once. Setting several values through an
                // invalid middle state just skips layout until the last assignment makes them
                // consistent.
                _Min = value;
                ResetThumbRectangle();
                this.Invalidate();
            }
        }

        public int Max
        {
            get { return _Max; }
            set
            {
                _Max = value;
                ResetThumbRectangle();
                this.Invalidate();
            }
        }

        public int Begin
        {
            get { return _Begin; }
            set
            {
                _Begin = value;
                ResetThumbRectangle();
                this.Invalidate();
            }
        }
        public int End
        {
            get { return _End; }
            set
            {
                _End = value;
                ResetThumbRectangle();
                this.Invalidate();
            }
        }
        #endregion

        /// <summary>
        /// Step for arrow clicks and the unit that drag offsets are rounded to; it starts at 1 and
        /// has no getter.
        /// </summary>
        private int _Span = 1;
        #region 属性
        /// <summary>
        /// 滚动速度
        /// </summary>
        public int Span
        {
            set { _Span = value; }
        }
        #endregion

        private bool _ScrollingUp;//当鼠标按住向上箭头或者向下箭头不动时，对应滚动方向。
        private Timer _Timer = new Timer();//鼠标按住向上箭头或者向下箭头不动时，控制滚动速度

        /// <summary>
        /// Background fill colour for each paint; Dispose releases it.
        /// </summary>
        private SolidBrush _BackBrush = new SolidBrush(Color.FromArgb(241, 245, 250));
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public ScrollBarEx()
        {
            InitializeComponent();
            // The timer is started only by OnMouseDown on an arrow and stopped in OnMouseUp, so a
            // held arrow repeats its step every 200 ms after the immediate first step.
            _Timer.Interval = 200;
            _Timer.Tick += new System.EventHandler(_Timer_Tick);
        } 
        #endregion

        #region 函数

        #region 事件处理

        /// <summary>
        /// Timer Tick时间事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _Timer_Tick(object sender, System.EventArgs e)
        {
            // The direction is the one set by the most recent arrow press.
            if (_ScrollingUp)
            {
                ScrollUp();
            }
            else
            {
                ScrollDown();
            }
            // ScrollUp and ScrollDown re-lay out the thumb but do not repaint, so the tick
            // requests the repaint.
            this.Invalidate();
        }

        #region 事件处理函数

        /// <summary>
        /// 鼠标离开、进入、移动、按下、抬起时OnPaint函数
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Layers go background, thumb, arrows, then the one-pixel outer border, so each later
            // layer covers the earlier ones; only the clip rectangle is refilled.
            base.OnPaint(e);

            #region 重绘
            //清空绘图面(背景色)
            e.Graphics.FillRectangle(_BackBrush, e.ClipRectangle);

            //画滑块
            DrawThumb(e.Graphics);

            //画向上、向下箭头
            DrawUpArrows(e.Graphics);
            DrawDownArrows(e.Graphics);

            //画外边框
            e.Graphics.DrawRectangle(new Pen(Color.FromArgb(226, 234, 243)), new Rectangle(0, 0, Width - 1, Height - 1));
            #endregion
        }

        /// <summary>
        /// 鼠标进入事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseEnter(System.EventArgs e)
        {
            base.OnMouseEnter(e);
            // The enter event carries no location, so each hover state is tested against the
            // cursor position converted to client coordinates.
            _ThumbState = _ThumbRectangle.Contains(this.PointToClient(MousePosition)) ? State.Hover : State.Normal;
            _UpState = _UpArrowRectangle.Contains(this.PointToClient(MousePosition)) ? State.Hover : State.Normal;
            _DownState = _DownArrowRectangle.Contains(this.PointToClient(MousePosition)) ? State.Hover : State.Normal;
            Invalidate();
        }

        /// <summary>
        /// 鼠标离开事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            // Any state that is not Normal, Down included, goes back to Normal, and the control
            // repaints only if at least one state changed.
            bool isStateChanged = false;
            if (_ThumbState != State.Normal)
            {
                _ThumbState = State.Normal;
                isStateChanged = true;
            }
            if (_UpState != State.Normal)
            {
                _UpState = State.Normal;
                isStateChanged = true;
            }
            if (_DownState != State.Normal)
            {
                _DownState = State.Normal;
                isStateChanged = true;
            }
            if (isStateChanged)
                Invalidate();
        }

        /// <summary>
        /// 鼠标进入并且按下事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            bool isStateChanged;
            bool isShouldInvalidate = false;
            if (_ThumbState != State.Down)//当前的拖拽滑块的状态不为按下的状态时，鼠标状态需要根据当前鼠标位置根据不同的状态做响应的调整
            {
                isStateChanged = _ThumbRectangle.Contains(e.Location);//判定鼠标位置是否处于拖拽块的范围内
                // The XOR is true only when the stored Hover flag and the hit test disagree; for
                // example Hover stored and cursor still inside gives true^true = false, so nothing
                // is written or repainted.
                if (_ThumbState == State.Hover ^ isStateChanged)//鼠标状态与滑块当前状态不同的时候，作出响应的变更
                {
                    _ThumbState = isStateChanged ? State.Hover : State.Normal;
                    isShouldInvalidate = true;
                }
            }
            else
            {//拖拽滑块块，用鼠标控制调整值

                // The thumb follows the mouse pixel for pixel, clamped to the track, regardless of
                // the value rounding below.
                _ThumbRectangle = GetThumbRectangleByOffset(_OrigPtThumb, e.Location);
                // Value offset is the total mouse travel since the press, scaled by range over
                // track height and truncated toward zero; e.g. range 0..1000, track 200 px, 7 px
                // down gives 1000*7/200 = 35.
                int nOffset = (_Max - _Min) * (e.Location.Y - _OrigPtValue.Y) / _TrackerRecatangle.Height;

                #region 计算偏移到个位上
                // A zero offset changes no value; the thumb anchor moves to the current point and
                // the method returns before the arrow hover checks.
                if (nOffset == 0)
                {
                    _OrigPtThumb = e.Location;
                    return;
                }
                int nPlus;
                // Sign of the offset, +1 or -1, used to round away from zero.
                int nVar = nOffset / Math.Abs(nOffset);
                // Rounds the offset to the nearest multiple of _Span, halves away from zero. With
                // _Span 10: 34 has remainder 4 and 8 < 10, giving 30; 35 has remainder 5 and 10 is
                // not < 10, giving 35+10-5 = 40; -36 has remainder -6, giving -36-10+6 = -40.
                if (2 * Math.Abs(nOffset % _Span) < _Span)
                {
                    nPlus = nOffset - nOffset % _Span;
                }
                else
                {
                    nPlus = nOffset + nVar * _Span - nOffset % _Span;
                }
                #endregion

                int begin = (_OrigBegin + nPlus);
                int end = (_OrigEnd + nPlus);

                if (begin >= _Min && end <= _Max)//范围之内的计算:重新设置开始值和结束值,赋值当前位置为原始起点
                {
                    _Begin = begin;
                    _End = end;

                    _OrigPtThumb = e.Location;
                }
                else
                {
                    if (begin < _Min)//小过了最小值,开始值赋值为最小值,结束值通过偏差计算重新得到
                    {
                        _Begin = _Min;
                        // Clamping shifts both values by the same amount, so the width is kept;
                        // e.g. _OrigBegin 20, _OrigEnd 120, Min 0 gives Begin 0, End 120-(20-0) =
                        // 100. In the clamped cases the thumb anchor is not reset.
                        _End = _OrigEnd - (_OrigBegin - _Begin);
                    }
                    else
                    {
                        if (end > _Max)
                        {
                            // E.g. _OrigBegin 850, _OrigEnd 950, Max 1000 gives Begin 850+50 =
                            // 900, End 1000.
                            _Begin = _OrigBegin + (_Max - _OrigEnd);
                            _End = _Max;
                        }
                    }
                }

  
                // Scroll is raised on each drag step with a nonzero offset, even if clamping left
                // Begin and End unchanged; handlers get this control as sender and null EventArgs.
                if (_ScrollHandler != null)
                {
                    _ScrollHandler(this, null);
                }

                isShouldInvalidate = true;
            }

            #region 判定上、下滚动按钮上的鼠标状态
            // An arrow in Down is left alone here; otherwise it gets the same XOR transition test
            // as the thumb, even while the thumb is being dragged.
            if (_UpState != State.Down)
            {
                isStateChanged = _UpArrowRectangle.Contains(e.Location);
                if (_UpState == State.Hover ^ isStateChanged)
                {
                    _UpState = isStateChanged ? State.Hover : State.Normal;
                    isShouldInvalidate = true;
                }
            }

            if (_DownState != State.Down)
            {
                isStateChanged = _DownArrowRectangle.Contains(e.Location);
                if (_DownState == State.Hover ^ isStateChanged)
                {
                    _DownState = isStateChanged ? State.Hover : State.Normal;
                    isShouldInvalidate = true;
                }
            }
            #endregion

            if (isShouldInvalidate)
                Invalidate();
        }

        /// <summary>
        /// 鼠标弹起事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Releasing ends any drag by replacing Down with Hover or Normal from the cursor's
            // current position, and it stops repeat scrolling.
            _ThumbState = _ThumbRectangle.Contains(this.PointToClient(MousePosition)) ? State.Hover : State.Normal;

            if (_Timer.Enabled)
            {
                _Timer.Stop();
            }

            Invalidate();
        }

        /// <summary>
        /// 鼠标按下事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseDown(e);
            bool isShouldInvalidate = false;

            // A drag starts only when the thumb is already Hover, as set by OnMouseMove or
            // OnMouseEnter; both the value anchor and the thumb anchor start at the press point.
            if (_ThumbState == State.Hover)//按下拖拽块
            {
                _OrigPtThumb = e.Location;
                _OrigPtValue = e.Location;

                _OrigBegin = _Begin;
                _OrigEnd = _End;

                _ThumbState = State.Down;
                isShouldInvalidate = true;
            }
            else
            {
                // A press on the bare track centres the thumb on the click and converts that
                // rectangle back to values through OnScroll. It then enters the same drag state,
                // so the user can keep dragging from there.
                if (_ThumbState == State.Normal && _TrackerRecatangle.Contains(e.Location))//按下非拖拽块非拖动轨道块区
                {
                    _ThumbRectangle = GetThumbRectangleFormCenterPt(e.Location);
                    OnScroll();

                    _OrigBegin = _Begin;
                    _OrigEnd = _End;
                    _ThumbState = State.Down;
                    _OrigPtThumb = e.Location;
                    _OrigPtValue = e.Location;
                    isShouldInvalidate = true;
                }
            }


            // The arrow tests run regardless of the thumb branch above; a press steps once at
            // once, and the timer repeats the same direction until release.
            if (_UpArrowRectangle.Contains(e.Location))//按下向上选择按钮
            {
                _UpState = State.Down;
                ScrollUp();
                _ScrollingUp = true;
                _Timer.Start();//开启计时器，当鼠标按下向上按钮不松开，执行连续向上滚动
                isShouldInvalidate = true;
            }

            if (_DownArrowRectangle.Contains(e.Location))//按下向下选择按钮
            {
                _DownState = State.Down;
                ScrollDown();
                _ScrollingUp = false;
                _Timer.Start();//开启计时器，当鼠标按下向下按钮不松开，执行连续向下滚动
                isShouldInvalidate = true;
            }

            if (isShouldInvalidate)
                Invalidate();
        }

        /// <summary>
        /// 当控件大小发生改变时，重新计算各矩形块区域大小坐标
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(System.EventArgs e)
        {
            #region 求取矩形坐标
            base.OnSizeChanged(e);
            // Arrows are squares with side Width-2 inside the one-pixel border, and the track
            // fills the gap. E.g. Width 17, Height 200: up arrow y 1 to 16, track y 16 to 184
            // (height 168), down arrow y 184 to 199.
            _UpArrowRectangle = new Rectangle(1, 1, Width - 2, Width - 2);
            _DownArrowRectangle = new Rectangle(1, Height - (Width - 2) - 1, Width - 2, Width - 2);
            _TrackerRecatangle = new Rectangle(1, Width - 1, Width - 2, Height - 2 * Width + 2);
            // The thumb depends on the track rectangle, so it must be rebuilt after the track.
            ResetThumbRectangle();
            #endregion
            Invalidate();
        }
        #endregion

        #region 计算滑块区域

        /// <summary>
        /// 根据当前鼠标单击位置求对应滑块矩形区域(以中心点计算)
        /// </summary>
        /// <returns></returns>
        private Rectangle GetThumbRectangleFormCenterPt(Point pt)
        {
            // Near the ends the thumb is clamped: within half a thumb of the top it sits one pixel
            // below the track top, and within half a thumb of the bottom it ends two pixels above
            // the track bottom. Otherwise the click is its centre. Width and height stay as they
            // are, so only the position changes.
            if (pt.Y - _TrackerRecatangle.Top < _ThumbRectangle.Height / 2)
            {
                return new Rectangle(_ThumbRectangle.Left, _TrackerRecatangle.Top + 1, _ThumbRectangle.Width, _ThumbRectangle.Height);
            }
            else
            {
                if (_TrackerRecatangle.Bottom - pt.Y < _ThumbRectangle.Height / 2)
                {
                    return new Rectangle(_ThumbRectangle.Left, _TrackerRecatangle.Bottom - _ThumbRectangle.Height - 2, _ThumbRectangle.Width, _ThumbRectangle.Height);
                }
            }
            return new Rectangle(_ThumbRectangle.Left, pt.Y - _ThumbRectangle.Height / 2, _ThumbRectangle.Width, _ThumbRectangle.Height);
        }

        /// <summary>
        /// 当按下滑块进行拖拽时，计算滑块目前所对应的矩形块（精确到象素）
        /// </summary>
        /// <returns></returns>
        private Rectangle GetThumbRectangleByOffset(Point origPt, Point curPt)
        {
            // Moves the thumb by the vertical distance between the two points, then clamps it
            // inside the track; e.g. top 50, moving from y 100 to 130, gives top 80 unless that
            // crosses a track edge.
            int nTop = _ThumbRectangle.Top + (curPt.Y - origPt.Y);
            if (nTop <= _TrackerRecatangle.Top)
            {
                nTop = _TrackerRecatangle.Top;
            }
            if (nTop + _ThumbRectangle.Height >= _TrackerRecatangle.Bottom)
            {
                nTop = _TrackerRecatangle.Bottom - _ThumbRectangle.Height;
            }
            return new Rectangle(_ThumbRectangle.Left, nTop, _ThumbRectangle.Width, _ThumbRectangle.Height);
        }

        /// <summary>
        /// 控件当前数值改变时，重置滑块所在的矩形区域【用于正确的矩形显示】
        /// </summary>
        private void ResetThumbRectangle()
        {
            #region 验证
            // Passing the check means Min <= Begin < End <= Max, which also makes Max - Min
            // positive for the divisions below.
            if (VerifyValues() == false) return;
            #endregion
            // Positions scale against the track height minus 2; e.g. track 168, range 0..1000,
            // Begin 250, End 500: nHeight 166, top offset 166*250/1000 = 41, bottom offset 83.
            int nHeight = _TrackerRecatangle.Height - 2;//滚动条的轨道区域的高度
            int nTop = nHeight * (_Begin - _Min) / (_Max - _Min);//根据当前开始值与最大值，最小值的关系求取与轨道起始点纵坐标偏移量
            int nBottom = nHeight * (_End - Min) / (_Max - _Min);//根据当前结束值与最大值，最小值的关系求取与轨道起始点纵坐标偏移量

            // When End equals Max, the thumb bottom is pinned to the track bottom instead of the
            // scaled offset.
            _ThumbRectangle = Rectangle.FromLTRB(_TrackerRecatangle.Left, _TrackerRecatangle.Top + nTop, _TrackerRecatangle.Right, (_Max == _End) ? _TrackerRecatangle.Bottom : _TrackerRecatangle.Top + nBottom);
        }

        /// <summary>
        /// 验证起始值和结束值取值范围是否在最大值和最小值之间
        /// </summary>
        /// <returns></returns>
        private bool VerifyValues()
        {
            // Fails when Begin is below Min, End is above Max, or the window is empty or reversed
            // (Begin >= End).
            if (_Min > _Begin || _Begin >= _End || _End > _Max)
                return false;
            return true;
        }

        /// <summary>
        /// 根据滑块相对于滚动轨道的坐标位置计算起始值
        /// </summary>
        /// <returns></returns>
        private int GetBegin()
        {
            // Maps the thumb top back to a value using the full track height; e.g. track top 16,
            // height 168, range 0..1000, thumb top 58: 1000*42/168 = 250.
            int nHeight = _TrackerRecatangle.Height;//轨道高度
            int nTop = _ThumbRectangle.Top - _TrackerRecatangle.Top;//滑块相对于滚动轨道的相对纵坐标位置
            return ((int)((_Max - _Min) * (double)nTop / nHeight) + _Min);
        }

        /// <summary>
        /// 根据滑块相对于滚动轨道的坐标位置计算结束值
        /// </summary>
        /// <returns></returns>
        private int GetEnd()
        {
            // Same mapping for the thumb bottom; e.g. bottom 100 gives 1000*84/168 = 500.
            int nHeight = _TrackerRecatangle.Height;
            int nBottom = _ThumbRectangle.Bottom - _TrackerRecatangle.Top;
            return ((int)((_Max - _Min) * (double)nBottom) / nHeight + _Min);
        }

        /// <summary>
        /// Recomputes both values from the thumb rectangle and clamps them to the range. They are
        /// committed, with Scroll raised, only when Begin and End both differ from the current
        /// values; a change in just one is dropped.
        /// </summary>
        private void OnScroll()
        {
            int begin = GetBegin();
            int end = GetEnd();
            if (begin < _Min)
                begin = _Min;
            if (end > _Max)
                end = Max;
            if (begin != _Begin && end != _End)
            {
                _Begin = begin;
                _End = end;
                if (_ScrollHandler != null)
                {
                    _ScrollHandler(this, null);
                }
            }
        }
        #endregion

        #region 控件重绘

        #region 画滑块
        /// <summary>
        /// 绘制竖直方向边框渐变矩形块
        /// </summary>
        /// <param name="g">绘图对象</param>
        /// <param name="rect">范围矩形区域</param>
        /// <param name="clrBegin">开始颜色</param>
        /// <param name="clrEnd">结束颜色</param>
        /// <param name="clrFrame">边框颜色</param>
        private void DrawVThumb(Graphics g, Rectangle rect, Color clrBegin, Color clrEnd, Color clrFrame)
        {
            #region 验证数据
            // An empty or negative rectangle draws nothing.
            if (rect.Width <= 0 || rect.Height <= 0)
                return;
            #endregion
            #region 绘画
            g.InterpolationMode = InterpolationMode.Bilinear;
            //求取两个矩形平分区域
            Rectangle rectTop = new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height / 2);
            // The thumb is two halves with mirrored vertical gradients: clrEnd to clrBegin on top,
            // clrBegin to clrEnd below, so the tint meets in the middle. For odd heights the
            // bottom half gets the extra pixel.
            Rectangle rectBottom = new Rectangle(rect.Left, rectTop.Bottom, rect.Width, rect.Height - rectTop.Height);


            #region 上方区域渐变成分
            //求取矩形渐变的范围
            Rectangle rectContTop = new Rectangle(0, 0, rectTop.Width, rectTop.Height);
            //生成渐变画刷
            Brush brushTop = new LinearGradientBrush(rectContTop, clrEnd, clrBegin, LinearGradientMode.Vertical);


            // Each half is filled into its own bitmap from 0,0 and then drawn at the half's
            // position, so the gradient always starts at the bitmap origin wherever the thumb
            // sits.
            Bitmap bmpT = new Bitmap(rectContTop.Width, rectContTop.Height);
            Graphics gT = Graphics.FromImage(bmpT);//填充到bitmap中
            gT.FillRectangle(brushTop, rectContTop);
            g.DrawImage(bmpT, rectTop.X, rectTop.Y);
            gT.Dispose();
            bmpT.Dispose();
            #endregion

            #region 下方区域渐变成分
            Rectangle rectContBottom = new Rectangle(0, 0, rectBottom.Width, rectBottom.Height);
            //生成渐变画刷
            Brush brushBottom = new LinearGradientBrush(rectContBottom, clrBegin, clrEnd, LinearGradientMode.Vertical);


            Bitmap bmpB = new Bitmap(rectContBottom.Width, rectContBottom.Height);
            Graphics gB = Graphics.FromImage(bmpB);
            gB.FillRectangle(brushBottom, rectContBottom);//填充到bitmap中
            g.DrawImage(bmpB, rectBottom.X, rectBottom.Y);
            gB.Dispose();
            bmpB.Dispose();
            #endregion

            #region 边框
            Pen p = new Pen(clrFrame);
            // The frame is one pixel smaller on each axis so it stays inside the thumb rectangle.
            g.DrawRectangle(p, new Rectangle(rect.Left, rect.Top, rect.Width - 1, rect.Height - 1));
            p.Dispose();
            #endregion
            #endregion
            brushTop.Dispose();
            brushBottom.Dispose();
        }
        #endregion

        #region 绘制向上、向下箭头
        /// <summary>
        /// 绘制上、下箭头
        /// </summary>
        /// <param name="g">this.Graphics</param>
        /// <param name="rect">绘画区域</param>
        /// <param name="clr">绘图颜色</param>
        /// <param name="up">向上方向:true|向下方向:false</param>
        private void DrawArrow(Graphics g, Rectangle rect, Color clr, bool up)
        {
            // The arrow sits in a square half the box height, inset a quarter from the left and
            // top, drawn as one-pixel rows each two narrower and one pixel further in; e.g. a 15
            // px box gives a 7 px square at offset 3 with rows 7, 5, 3 and 1 wide.
            Rectangle rectArrow = new Rectangle(rect.Left + rect.Height / 4, rect.Top + rect.Height / 4, rect.Height / 2, rect.Height / 2);
            using (Brush b = new SolidBrush(clr))
            {
                using (Pen p = new Pen(clr))
                {
                    int nLeft = rectArrow.Left + 1;
                    int nWidth = rectArrow.Width;
                    int nTop;

                    // Up starts the widest row at the square's bottom and climbs; down starts it
                    // one pixel below the top and descends, so the point faces the right way.
                    if (up)
                        nTop = rectArrow.Bottom;
                    else
                        nTop = rectArrow.Top + 1;
                    while (nWidth >= 1)
                    {
                        g.FillRectangle(b, new Rectangle(nLeft, nTop, nWidth, 1));
                        nLeft += 1;
                        nWidth = nWidth - 2;
                        if (up)
                            nTop = nTop - 1;
                        else
                            nTop = nTop + 1;
                    }
                    // The whole box is framed in the same colour as the arrow.
                    g.DrawRectangle(p, new Rectangle(rect.Left, rect.Top, rect.Width - 1, rect.Height - 1));
                }
            }
        }
        #endregion

        #region 画滑块
        private void DrawThumb(Graphics g)
        {
            Color clrBegin;
            // Only the tinted gradient end and the frame colour depend on state; Down has the
            // strongest tint, Hover a lighter one, Normal the palest.
            Color clrEnd = Color.White;//白色的背景
            Color clrFrame;//边框色彩
            #region 为真实绘画阶段修改数值和矩形区域
            if (_ThumbState == State.Down)
            {
                clrBegin = Color.FromArgb(172, 231, 255);
                clrFrame = Color.FromArgb(74, 148, 204);
            }
            else
            {
                if (_ThumbState == State.Hover)
                {
                    clrBegin = Color.FromArgb(210, 233, 245);
                    clrFrame = Color.FromArgb(74, 149, 204);
                }
                else
                {
                    clrBegin = Color.FromArgb(226, 234, 243);
                    clrFrame = Color.FromArgb(168, 193, 218);
                }
            }
            #endregion

            #region 绘画
            DrawVThumb(g, _ThumbRectangle, clrBegin, clrEnd, clrFrame);
            #endregion
        }
        #endregion

        #region 绘制向上箭头
        void DrawUpArrows(Graphics g)
        {
            Color clr;
            #region 为真正绘画阶段修改数值和矩形区域
            // The colour follows the up arrow's state; Down and Hover differ only by one in green.
            if (_UpState == State.Down)
                clr = Color.FromArgb(74, 148, 204);
            else
            {
                if (_UpState == State.Hover)
                    clr = Color.FromArgb(74, 149, 204);
                else
                    clr = Color.FromArgb(168, 193, 218);
            }
            #endregion

            #region 绘画
            DrawArrow(g, _UpArrowRectangle, clr, true);
            #endregion
        }
        #endregion

        #region 绘制向下箭头
        void DrawDownArrows(Graphics g)
        {
            Color clr;
            #region 为真正绘画阶段修改数值和矩形区域
            // Same colour choice as DrawUpArrows, using the down arrow's state.
            if (_DownState == State.Down)
                clr = Color.FromArgb(74, 148, 204);
            else
            {
                if (_DownState == State.Hover)
                    clr = Color.FromArgb(74, 149, 204);
                else
                    clr = Color.FromArgb(168, 193, 218);
            }
            #endregion

            #region 绘画
            DrawArrow(g, _DownArrowRectangle, clr, false);
            #endregion
        }
        #endregion
        #endregion

        #region 鼠标点击向上向下连续滚动函数控制
        /// <summary>
        /// Moves the window up by _Span, keeping its width; if less than _Span is left above, it
        /// stops at Min. E.g. Min 0, Begin 3, End 53, Span 10 gives End 50, Begin 0. At Min it
        /// returns without raising Scroll.
        /// </summary>
        void ScrollUp()
        {
            if (_Begin == _Min) return;
            if (_Begin - _Min >= _Span)
            {
                _Begin -= _Span;
                _End -= _Span;
            }
            else
            {
                _End -= (_Begin - _Min);
                _Begin = _Min;
            }
            ResetThumbRectangle();
            if (_ScrollHandler != null)
            {
                _ScrollHandler(this, null);
            }
        }
        /// <summary>
        /// Mirror of ScrollUp toward Max; e.g. Max 100, Begin 40, End 95, Span 10 gives Begin 45,
        /// End 100.
        /// </summary>
        void ScrollDown()
        {
            if (_End == _Max) return;
            if (_Max - _End >= _Span)
            {
                _Begin += _Span;
                _End += _Span;
            }
            else
            {
                _Begin += (_Max - _End);
                _End = _Max;
            }
            ResetThumbRectangle();
            if (_ScrollHandler != null)
            {
                _ScrollHandler(this, null);
            }
        }
        #endregion

        #endregion

        #region Scroll事件
        /// <summary>
        /// Backing delegate for Scroll; every raise passes this control and null EventArgs.
        /// </summary>
        private EventHandler _ScrollHandler;
        public event System.EventHandler Scroll
        {
            // Synchronized accessors lock the instance while a handler is added or removed.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _ScrollHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _ScrollHandler -= value;
            }
        }
        #endregion
        #endregion

        #region 组件设计器生成的代码

        private System.ComponentModel.IContainer components = null;


        protected override void Dispose(bool disposing)
        {
            // The brush and timer are released whatever the disposing flag, with the tick handler
            // unhooked first; designer components are disposed only when disposing is true.
            _BackBrush.Dispose();
            _BackBrush = null;
            _Timer.Tick -= new System.EventHandler(_Timer_Tick);
            if (_Timer != null)
            {
                _Timer.Dispose();
                _Timer = null;
            }
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Double buffering avoids flicker from the frequent repaints caused by mouse moves and
        /// timer ticks.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            DoubleBuffered = true;
            Name = "ColorTrackerBar";
            ResumeLayout(false);
        }
        #endregion
    }
}
