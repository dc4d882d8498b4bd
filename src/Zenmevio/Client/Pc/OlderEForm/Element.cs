/*
 * Base for drawn elements hosted by a form. Each holds a style and a location and size in form
 * coordinates, receives paint, resize and mouse calls from its owner, and reports areas needing a
 * repaint through the Invalidate event, which EForm.AddElement hooks.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace Zenmevio.Client.Pc
{
    public abstract class Element : IDisposable
    {
        #region Event
        public event System.EventHandler Click;
        /// <summary>
        /// Raised by RaiseInvalidate; with no subscriber, repaint requests are dropped.
        /// </summary>
        public event InvalidateEventHandler Invalidate;
        #endregion
        #region member variable
        #region public
		/// <summary>
		/// 设置样式
		/// </summary>
        public EStyleBase _style;

		/// <summary>
		/// 窗口左上角坐标
		/// </summary>
        public Point _location;

		/// <summary>
		/// 窗口大小
		/// </summary>
        public Size _size;
        #endregion

        #region protected
        /// <summary>
        /// Elements start visible and handling mouse input.
        /// </summary>
        protected bool _visible = true;
        protected bool _handleMouse = true;
        protected string _id;
        #endregion
        #endregion

        #region Property
        /// <summary>
        /// 是否显示
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set
            {
                // Raises a non-forced invalidate only when the value actually changes, so repeated
                // assignments cause no repaint.
                if (_visible != value)
                {
                    _visible = value;
                    RaiseInvalidate(false);
                }
            }
        }

        /// <summary>
        /// 是否响应鼠标事件
        /// </summary>
        public bool HandleMouse
        {
            get { return _handleMouse; }
            set
            {
                _handleMouse = value;
            }
        }

        /// <summary>
        /// 控件 ID
        /// </summary>
        public string NameID
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// 获得Rect形式的矩形
        /// </summary>
        public Rectangle Rectangle
        {
            get
            {
                // Built from the public fields on each read, so direct edits to _location or _size
                // show up at once.
                return new Rectangle(_location, _size);
            }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// 处理绘制事件
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnPaint(PaintEventArgs e)
        {

        }

        /// <summary>
        /// 处理窗口大小改变
        /// </summary>
        /// <param name="w">窗口宽度</param>
        /// <param name="h">窗口高度</param>
        public virtual void OnSizeChanged(int w, int h)
        {
        }

        /// <summary>
        /// 处理鼠标单击事件
        /// </summary>
        /// <param name="e">鼠标事件</param>
        public virtual void OnMouseClick(MouseEventArgs e)
        {
            // Click handlers receive this element as sender and the mouse arguments as EventArgs.
            if (Click != null)
            {
                Click(this, e);
            }
        }

        /// <summary>
        /// 处理鼠标离开事件
        /// </summary>
        /// <param name="e">鼠标事件</param>
        public virtual void OnMouseLeave(MouseEventArgs e)
        {
        }

        /// <summary>
        /// 处理鼠标悬停事件
        /// </summary>
        /// <param name="e">鼠标事件</param>
        public virtual void OnMouseHover(MouseEventArgs e)
        {

        }

        /// <summary>
        /// 处理鼠标按下事件
        /// </summary>
        /// <param name="e">鼠标事件</param>
        public virtual void OnMouseDown(MouseEventArgs e)
        {
        }

        /// <summary>
        /// 处理鼠标弹起事件
        /// </summary>
        /// <param name="e">鼠标事件</param>
        public virtual void OnMouseUp(MouseEventArgs e)
        {
        }
        #endregion

        #region Support
        protected void RaiseInvalidate(bool forceRedraw)
        {
            // When EForm handles this event, forceRedraw true makes it call Update after
            // invalidating, which paints at once; false leaves the repaint to the next paint
            // cycle.
            if (Invalidate != null)
                Invalidate(this, new InvalidateEventArgs(forceRedraw));
        }
        #endregion

        #region Destructor
        /// <summary>
        /// Does nothing here; subclasses that hold resources override it.
        /// </summary>
        public virtual void Dispose()
        {
        }
        #endregion
    }
}
