/*
 * Defines the base for elements that live inside a parent Control without a window of their own:
 * it stores position, size, visibility, padding, tooltip text, hit-test code, a context menu and
 * an arbitrary tag. Painting and mouse methods are virtual and do nothing here, so subclasses
 * override only what they need. Invalidate chooses between invalidating a rectangle of the
 * parent's client area and sending the parent WM_NCPAINT, depending on NonClientArea, and it needs
 * Parent assigned first. Click and DoubleClick handlers are kept in private delegates and run
 * through the internal RaiseClick and RaiseDoubleClick methods. The file also declares an
 * exception that carries no message of its own.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// Element without its own window, drawn and hit-tested by a parent control in client or
    /// non-client area.
    /// </summary>
    public class XFormWndlessControl : IDisposable
    {
        protected ContextMenuStrip _menustrip;

        /// <summary>
        /// Passed with WM_NCPAINT so the parent can tell this repaint request came from a
        /// windowless element.
        /// </summary>
        public static int WNDLESSCONTROL_INVALIDATE = 0x123;

        private Point _location;

        private Size _clientSize;

        /// <summary>
        /// Only this assembly can assign it, through the internal setter; nothing in this class
        /// gives it a value.
        /// </summary>
        private int _handle;

        private object _tag;

        private string _name;

        private string _toolTipText = string.Empty;

        private FormDirection _hitTestCode = FormDirection.NoDragMove;

        /// <summary>
        /// Invalidate uses this directly, so it must be assigned before Invalidate runs; only the
        /// Visible setter checks it for null first.
        /// </summary>
        protected Control _parent;

        private Padding _padding = Padding.Empty;

        private bool _visible = true;

        /// <summary>
        /// Selects the repaint path in Invalidate: false invalidates a client rectangle of the
        /// parent, true sends WM_NCPAINT with a region.
        /// </summary>
        private bool _NonClientArea;

        public XFormWndlessControl()
        {

        }

        public virtual void Dispose()
        {

        }

        public void Invalidate()
        {
            if (!_NonClientArea)
            {
                Rectangle rc = new Rectangle(this._location, this._clientSize);
                // An element without size still invalidates a 10x10 area at its location, the same
                // fallback the Rectangle property uses.
                if (rc.Width == 0 || rc.Height == 0)
                {
                    // Adds 10 to each side rather than replacing them: a 0x0 size gives 10x10, but
                    // a 0x20 size gives 10x30, larger than the 10x10 that Rectangle reports.
                    rc.Width += 10;
                    rc.Height += 10;
                    _parent.Invalidate(rc);
                }
                else
                {
                    _parent.Invalidate(rc);
                }
                return;
            }
            const int WM_NCPAINT = 0x85;
            // Non-client elements lie outside the client area, so the parent is sent WM_NCPAINT
            // with a region for this element.
            IntPtr dc = InnerWin32.GetWindowDC(_parent.Handle);
            using (Graphics g = Graphics.FromHdc(dc))
            {
                // The non-client path applies no zero-size fallback, so an element without size
                // yields an empty region.
                Rectangle rc = new Rectangle(this._location, this._clientSize);
                using (Region region = new Region(rc))
                {
                    IntPtr hrgn = region.GetHrgn(g);
                    // The region handle travels as wParam and the marker constant as lParam.
                    InnerWin32.SendMessage(_parent.Handle, WM_NCPAINT
                          , (int)hrgn, XFormWndlessControl.WNDLESSCONTROL_INVALIDATE);
                    // SendMessage returns only after the parent has handled the message, so the
                    // handle from GetHrgn can be freed here.
                    region.ReleaseHrgn(hrgn);
                }
            }
            // The window DC must be released after the Graphics built on it has been disposed.
            InnerWin32.ReleaseDC(_parent.Handle, dc);
        }

        public Point Location
        {
            get { return _location; }
            set { _location = value; }
        }

        public Size ClientSize
        {
            get { return _clientSize; }
            set { _clientSize = value; }
        }

        public int Left
        {
            get { return _location.X; }
        }

        public int Top
        {
            get { return _location.Y; }
        }

        /// <summary>
        /// Right and Bottom use the raw size, so for a zero-size element they equal Left and Top
        /// even though Rectangle reports a 10x10 area.
        /// </summary>
        public int Right
        {
            get { return _location.X + _clientSize.Width; }
        }

        public int Bottom
        {
            get { return _location.Y + _clientSize.Height; }
        }

        public Rectangle Rectangle
        {
            get
            {
                // If either dimension is zero, both become 10: a 0x20 size yields a 10x10
                // rectangle at Location.
                if (_clientSize.Width == 0 || _clientSize.Height == 0)
                {
                    return new Rectangle(this._location, new Size(10, 10));
                }
                return new Rectangle(this._location, _clientSize);
            }
        }

        public int Width
        {
            get { return _clientSize.Width; }
        }

        public int Height
        {
            get { return _clientSize.Height; }
        }

        public int Handle
        {
            get { return _handle; }
            internal set { _handle = value; }
        }

        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public Control Parent
        {
            get { return _parent; }
            // Parent can only be set inside this assembly; Invalidate and the Visible setter read
            // it.
            internal set { _parent = value; }
        }

        public string ToolTipText
        {
            get { return _toolTipText; }
            set { _toolTipText = value; }
        }

        public FormDirection HitTestCode
        {
            get { return _hitTestCode; }
            set { _hitTestCode = value; }
        }

        /// <summary>
        /// True only while no Click handler is attached, letting callers avoid attaching a second
        /// handler.
        /// </summary>
        public bool CanAttachClick()
        {
            return (_click == null);
        }

        public Padding Padding
        {
            get { return _padding; }
            set { _padding = value; }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                bool last = _visible;
                // The new value is stored before invalidating, so the repaint it triggers already
                // sees the new visibility.
                _visible = value;
                // Repaints only on a real change and only once the parent has a window handle.
                if (last != value && _parent != null && _parent.IsHandleCreated)
                {
                    this.Invalidate();
                }
            }
        }

        public bool NonClientArea
        {
            get { return _NonClientArea; }
            set { _NonClientArea = value; }
        }

        public ContextMenuStrip MenuStrip
        {
            get { return _menustrip; }
            set { _menustrip = value; }
        }

        public virtual void OnPaint(Graphics g, Rectangle clipRectangle)
        {
        }

        public virtual void OnNcPaint(Graphics g, Rectangle clipRectangle)
        {
        }

        /// <summary>
        /// Boolean mouse hooks report whether the element consumed the event; the base returns
        /// false, so an element that does not override them leaves input unhandled.
        /// </summary>
        public virtual bool OnMouseMove(MouseEventArgs e)
        {
            return false;
        }

        /// <summary>
        /// Non-client variants receive a Graphics and a point rather than MouseEventArgs.
        /// </summary>
        public virtual bool OnNcMouseMove(Graphics g, Point pt)
        {
            return false;
        }

        public virtual bool OnMouseDown(MouseEventArgs e)
        {
            return false;
        }

        public virtual bool OnMouseUp(MouseEventArgs e)
        {
            return false;
        }

        public virtual bool OnNcMouseDown(Graphics g, Point pt, MouseButtons button)
        {
            return false;
        }

        public virtual bool OnNcMouseUp(Graphics g, Point pt, MouseButtons button)
        {
            return false;
        }

        public virtual void OnMouseLeave(EventArgs e)
        {

        }

        public virtual void OnNcMouseLeave(EventArgs e)
        {
        }

        /// <summary>
        /// This hook does not raise the Click event; RaiseClick is a separate call.
        /// </summary>
        public virtual bool MouseClick(EventArgs e)
        {
            return false;
        }

        public virtual bool NcMouseClick(EventArgs e)
        {
            return false;
        }

        public virtual void MouseDblClick(EventArgs e)
        {
        }

        public virtual bool NcMouseDblClick(Graphics g, Point pt)
        {
            return false;
        }

        /// <summary>
        /// Backing delegate for Click; CanAttachClick and RaiseClick read it directly.
        /// </summary>
        private EventHandler _click;
        public event EventHandler Click
        {
            add
            {
                this._click += value;
            }
            remove
            {
                this._click -= value;
            }
        }

        private EventHandler _doubleClick;
        public event EventHandler DoubleClick
        {
            add
            {
                _doubleClick += value;
            }
            remove
            {
                _doubleClick -= value;
            }
        }

        internal void RaiseClick(object sender, EventArgs e)
        {
            // With no handler attached, the call does nothing and reports nothing, unlike
            // RaiseDoubleClick.
            if (_click != null)
            {
                // The caller-supplied sender is passed on unchanged, so handlers may receive
                // something other than this element.
                this._click(sender, e);
            }
        }

        /// <summary>
        /// Returns whether any handler ran, so callers can tell if the double click was used.
        /// </summary>
        internal bool RaiseDoubleClick(object sender, EventArgs e)
        {
            if (this._doubleClick != null)
            {
                this._doubleClick(sender, e);
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Parameterless, so its message is the default one from Exception; nothing in this file throws
    /// it.
    /// </summary>
    public class NoSystemMenuException : Exception
    {
        public NoSystemMenuException()
        {

        }
    }
}
