/*
 * Supplies the pieces of a form that draws its own controls: XML-loaded styles, latching and
 * toggling buttons, a static image, a group panel hosting a WinForms Panel, an ordered element
 * list and the manager that drives them. ElementsManager owns the list for one EForm, paints
 * visible elements in list order and routes mouse events by hit-testing each element's Rectangle.
 * The last matching element wins, so moving an element to the end of the list puts it on top for
 * both painting and input. Hover and leave are derived by comparing each move's hit against
 * _last_mouseon_element, which persists between calls. Reordering asked for during a mouse-down is
 * deferred through _rearrange_element until the dispatch loop has finished.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Drawing.Imaging;
using Zenmevio.Client.Pc.Theme;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Utils;
namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Panel style built the same way as the button style, with nine background bitmaps, four
    /// insets and named rectangles.
    /// </summary>
    public class ElementPanelStyle : EStyleBase
    {
        public Point _location;
        public Size _size;
        protected Dictionary<string, Rectangle> _positions;
        public EAlignment _xAlignment;
        public EAlignment _yAlignment;
        /// <summary>
        /// Kept separate from _xAlignment/_yAlignment and read from horizontalAlignment and
        /// virticalAlignment, with left and top as the fallbacks.
        /// </summary>
        public EAlignment _horAlignment;
        public EAlignment _verAlignment;

        public Bitmap _backgroundT;
        public Bitmap _backgroundTL;
        public Bitmap _backgroundTR;
        public Bitmap _backgroundB;
        public Bitmap _backgroundBL;
        public Bitmap _backgroundBR;
        public Bitmap _backgroundL;
        public Bitmap _backgroundC;
        public Bitmap _backgroundR;

        /// <summary>
        /// Insets read from paddingLeft, paddingTop, paddingRight and paddingBottom; a missing
        /// attribute gives whatever GetIntegerAttribute returns.
        /// </summary>
        public int _paddingLeft;
        public int _paddingTop;
        public int _paddingRight;
        public int _paddingBottom;

        RGB _transParentColor;
        internal RGB TransParentColor
        {
            get { return _transParentColor; }
            set { _transParentColor = value; }
        }
        /// <summary>
        /// Created lazily, so it is never null, even after Dispose.
        /// </summary>
        public Dictionary<string, Rectangle> Positions
        {
            get { if (_positions == null) { _positions = new Dictionary<string, Rectangle>(); } return _positions; }
        }
        protected override void LoadStyle(XmlElement elem)
        {
            base.LoadStyle(elem);
            _location.X = GetIntegerAttribute(elem, "left");
            _location.Y = GetIntegerAttribute(elem, "top");
            _size.Width = GetIntegerAttribute(elem, "width");
            _size.Height = GetIntegerAttribute(elem, "height");
            _xAlignment = AlignmentStringToValue(GetStringAttribute(elem, "xAlignment"), EAlignment.left);
            _yAlignment = AlignmentStringToValue(GetStringAttribute(elem, "yAlignment"), EAlignment.top);
            _horAlignment = AlignmentStringToValue(GetStringAttribute(elem, "horizontalAlignment"), EAlignment.left);
            _verAlignment = AlignmentStringToValue(GetStringAttribute(elem, "virticalAlignment"), EAlignment.top);

            _backgroundT = GetImageAttribute(elem, "backgroundT");
            _backgroundTL = GetImageAttribute(elem, "backgroundTL");
            _backgroundTR = GetImageAttribute(elem, "backgroundTR");
            _backgroundB = GetImageAttribute(elem, "backgroundB");
            _backgroundBL = GetImageAttribute(elem, "backgroundBL");
            _backgroundBR = GetImageAttribute(elem, "backgroundBR");
            _backgroundL = GetImageAttribute(elem, "backgroundL");
            _backgroundC = GetImageAttribute(elem, "backgroundC");
            _backgroundR = GetImageAttribute(elem, "backgroundR");

            _paddingLeft = GetIntegerAttribute(elem, "paddingLeft");
            _paddingTop = GetIntegerAttribute(elem, "paddingTop");
            _paddingRight = GetIntegerAttribute(elem, "paddingRight");
            _paddingBottom = GetIntegerAttribute(elem, "paddingBottom");

            TransParentColor = GetRGBAttribute(elem, "transColor");

            XmlNodeList _node = elem.ChildNodes;
            foreach (XmlNode node in _node)
            {
                XmlElement node_elem = node as XmlElement;
                if (node_elem == null)
                {
                    continue;
                }
                if (node_elem.Name == "Position")
                {
                    string ename = GetStringAttribute(node_elem, "event");
                    Rectangle pos = new Rectangle(GetIntegerAttribute(node_elem, "left"),
                                                     GetIntegerAttribute(node_elem, "top"),
                                                     GetIntegerAttribute(node_elem, "width"),
                                                     GetIntegerAttribute(node_elem, "height"));
                    // A repeated event name makes Add throw; the empty catch keeps the first
                    // rectangle.
                    try
                    {
                        Positions.Add(ename, pos);
                    }
                    catch
                    {

                    }
                }
            }
        }
        public override void Dispose()
        {
            base.Dispose();
            this._location = Point.Empty;
            this._size = Size.Empty;
            this._positions = null;
            this._xAlignment = EAlignment.left;
            this._yAlignment = EAlignment.top;
            this._horAlignment = EAlignment.left;
            this._verAlignment = EAlignment.top;
            this._backgroundT = null;
            this._backgroundTL = null;
            this._backgroundTR = null;
            this._backgroundB = null;
            this._backgroundBL = null;
            this._backgroundBR = null;
            this._backgroundL = null;
            this._backgroundC = null;
            this._backgroundR = null;
            this._paddingLeft = 0;
            this._paddingTop = 0;
            this._paddingRight = 0;
            this._paddingBottom = 0;
            this._transParentColor = null;
        }
        /// <summary>
        /// Recoloring is skipped when no color key was loaded.
        /// </summary>
        public override void ChangeColor(int hue, double sat, double lum)
        {
            if (this.TransParentColor == null)
            {
                return;
            }
            base.ChangeColor(hue, sat, lum);
        }
    }
    /// <summary>
    /// Latching button: once pressed it stays down, because mouse up does nothing and leave is
    /// ignored while down; only code setting Down to false releases it.
    /// </summary>
    public class ElementPushButton : ElementButton
    {
        public event EventHandler ButtonDown;
        /// <summary>
        /// Shown on right press; it can only be assigned through the write-only ContextMenuStrip
        /// property.
        /// </summary>
        menu_widget _Menu;

        public int _buttonID;

        public menu_widget ContextMenuStrip
        {
            set { _Menu = value; }
        }
        /// <summary>
        /// Assigning true sets the down state and raises ButtonDown every time, even when already
        /// down; assigning false restores the normal state without any event.
        /// </summary>
        public bool Down
        {
            get { return _down; }
            set
            {
                _down = value;
                if (_down)
                {
                    State = ButtonState.STATE_DOWN;
                    if (ButtonDown != null)
                    {
                        this.ButtonDown(this, EventArgs.Empty);
                    }
                }
                else
                {
                    State = ButtonState.STATE_NORMAL;
                }

            }
        }
        public override void OnMouseHover(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseHover(e);
        }

        /// <summary>
        /// While down, leave is swallowed so the base class cannot replace the down look with the
        /// normal one.
        /// </summary>
        public override void OnMouseLeave(System.Windows.Forms.MouseEventArgs e)
        {
            if (_down == false)
            {
                base.OnMouseLeave(e);
            }
        }

        /// <summary>
        /// Left empty so releasing the mouse does not undo the latch.
        /// </summary>
        public override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {

        }
        /// <summary>
        /// A left press on a disabled button is ignored. Otherwise OnMouseClick fires only on the
        /// change from up to down, so pressing an already-down button does not click again but
        /// still re-raises ButtonDown. A right press sets the menu owner, then shows the menu at
        /// Cursor.Position. Other buttons do nothing.
        /// </summary>
        public override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            switch (e.Button)
            {
                case MouseButtons.Left:
                    if (State == ButtonState.STATE_DISABLE)
                    {
                        return;
                    }
                    if (!Down)
                    {
                        OnMouseClick(e);
                    }
                    Down = true;
                    break;
                case MouseButtons.Right:
                    if (_Menu != null)
                    {
                        _Menu.OwnerObject = this;
                        _Menu.Show(new Point(Cursor.Position.X, Cursor.Position.Y));
                    }
                    break;
            }
        } 
    }
    /// <summary>
    /// Toggle button: any mouse button flips Down, since e.Button is never checked. Starting up, a
    /// press runs the Down setter (state down, ButtonDown) and then SwitchOn; the next press sets
    /// the state to normal and raises SwitchOff. No click event and no context menu are involved.
    /// </summary>
    public class ElementSwitchButton : ElementPushButton
    {
        public event EventHandler SwitchOn;
        public event EventHandler SwitchOff;
        public override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            if (State == ButtonState.STATE_DISABLE)
            {
                return;
            }
            Down = !_down;
            if (Down)
            {
                if (SwitchOn != null)
                {
                    this.SwitchOn(this, e);
                }
            }
            else
            {
                if (SwitchOff != null)
                {
                    this.SwitchOff(this, e);
                }
            }
        }
    }
     
    /// <summary>
    /// Typed wrapper over CollectionBase; the order of the list is both the paint order and the
    /// hit-test priority.
    /// </summary>
    public class ElementControls : System.Collections.CollectionBase
    {
        public ElementControls()
        {
        }
        public int Add(Element control)
        {
            return this.List.Add(control);
        }
        public bool Contains(Element control)
        {
            return this.List.Contains(control);
        }
        /// <summary>
        /// The front of the list is painted first and loses every hit test to later entries.
        /// </summary>
        public void AddHead(Element control)
        {
            this.List.Insert(0, control);
        }
        /// <summary>
        /// CollectionBase throws when the element is absent; the catch turns that into a no-op.
        /// </summary>
        public void Remove(Element control)
        {
            try
            {
                this.List.Remove(control);
            }
            catch { }
        }
        public Element this[int index]
        {
            get
            {
                return this.List[index] as Element;
            }
        }
        /// <summary>
        /// Returns the first element whose NameID matches, or null when none does.
        /// </summary>
        public Element Search(String name)
        {
            foreach (Element e in this.List)
            {
                if (e.NameID == name)
                    return e;
            }
            return null;
        }
    }

    public class ElementsManager
    {
        private ElementControls _controls;
        private EForm _owner;
        private Element _last_mouseon_element = null;
        /// <summary>
        /// Set by outside code; after the next OnMouseDown or OnNCRButtonDown dispatch it is moved
        /// to the end of the list and cleared. This defers the move, because changing the list
        /// inside a foreach over it throws.
        /// </summary>
        public Element _rearrange_element;
        /// <summary>
        /// The host is set before the element is appended, and appending places it on top.
        /// </summary>
        public void AddElement(Element element)
        {
            element._host = _owner;
            Controls.Add(element);
        }

        /// <summary>
        /// Remove followed by Add moves the element to the top. It must not run while the manager
        /// is iterating Controls, for example from inside an element's mouse handler.
        /// </summary>
        public void RearrangeElement(Element e)
        {
            if (e != null)
            {
                Controls.Remove(e);
                Controls.Add(e);
            }
        }
        private bool _visible = true;
        public ElementsManager(EForm form)
        {
            _controls = new ElementControls();
            _owner = form;
        }
        public ElementControls Controls
        {
            get { return _controls; }
        }
        /// <summary>
        /// The owner is invalidated only when the value actually changes.
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible != value)
                {
                    _owner.Invalidate();
                }
                _visible = value;
            }
        }
        /// <summary>
        /// Disposes only the styles; the elements stay in the list.
        /// </summary>
        public void StyleDispose()
        {
            foreach (Element element in _controls)
            {
                element._style.Dispose();
            }
        }
        public void Dispose()
        {
            foreach (Element element in _controls)
            {
                element._style.Dispose();
                element.Dispose();
            }
        }
        /// <summary>
        /// List order means later elements paint over earlier ones.
        /// </summary>
        public void OnPaint(PaintEventArgs e)
        {
            foreach (Element element in _controls)
            {
                if (element.Visible)
                {
                    element.OnPaint(e);
                }
            }
        }
        /// <summary>
        /// Every visible, mouse-handling element is hit-tested and the last hit wins. The leave
        /// target is either the tracked element when the pointer is no longer on it, or, when the
        /// pointer is still on it but a later element was hit, that tracked element via the check
        /// below. Example: A and B overlap, B later, pointer enters the overlap from A, so B is
        /// hovered and A gets leave.
        /// </summary>
        public void OnMouseMove(MouseEventArgs e)
        {
            Element moseover_element = null, mouseleave_element = null;
            foreach (Element element in Controls)
            {
                if (element.Visible && element.HandleMouse)
                {
                    if (PointInRect(new Point(e.X, e.Y), element.Rectangle))
                    {
                        moseover_element = element;
                    }
                    else
                    {
                        if (_last_mouseon_element == element)
                        {
                            mouseleave_element = element;
                        }
                    }
                }
            }
            if (moseover_element != null)
            {
                if (_last_mouseon_element != moseover_element && mouseleave_element == null)
                {
                    mouseleave_element = _last_mouseon_element;
                }
            }
            if (mouseleave_element != null)
            {
                mouseleave_element.OnMouseLeave(e);
                _owner.Cursor = Cursors.Default;
            }
            // A container panel gets the raw move forwarded to its own manager, with no hover call
            // or cursor change here.
            if (moseover_element is ElementContainerPanel)
            {
                ((ElementContainerPanel)moseover_element).OnMouseMove(e);
                _last_mouseon_element = moseover_element;
                return;
            }
            // Hover fires only when the pointer enters a different element. The cursor switches to
            // the style cursor if one is set and the button is not disabled; a leave has already
            // reset it to Default.
            if (moseover_element != null)
            {
                if (_last_mouseon_element != moseover_element)
                {
                    moseover_element.OnMouseHover(e);
                    ElementButton _button = moseover_element as ElementButton;
                    if (_button != null)
                    {
                        if (_button.Style.Cursor != null && _button.State != ElementButton.ButtonState.STATE_DISABLE)
                        {
                            _owner.Cursor = _button.Style.Cursor;
                        }
                    }
                }
            }
            // Null when the pointer is over nothing, so moving onto any element afterwards counts
            // as a new hover.
            _last_mouseon_element = moseover_element;
        }
        /// <summary>
        /// Only the topmost visible, mouse-handling element under the point gets the press; any
        /// queued move to the top is applied afterwards.
        /// </summary>
        public void OnMouseDown(MouseEventArgs e)
        {
            Element element = null;
            foreach (Element element_ in _controls)
            {
                if (element_.Visible && element_.HandleMouse)
                {
                    if (PointInRect(new Point(e.X, e.Y), element_.Rectangle))
                    {
                        element = element_;
                    }
                }
            }
            if (element != null)
            {
                element.OnMouseDown(e);
            }
            // rearrange element
            if (_rearrange_element != null)
            {
                Controls.Remove(_rearrange_element);
                Controls.Add(_rearrange_element);
                _rearrange_element = null;
            }
        }
        /// <summary>
        /// Same as OnMouseDown but only visible ChanelPanel elements are considered, and
        /// HandleMouse is not checked.
        /// </summary>
        public void OnNCRButtonDown(MouseEventArgs e)
        {
            Element element = null;
            foreach (Element element_ in _controls)
            {
                if (element_ is ChanelPanel)
                {
                    if (!element_.Visible)
                    {
                        continue;
                    }
                    if (PointInRect(new Point(e.X, e.Y), element_.Rectangle))
                    {
                        element = element_;
                    }
                }
            }
            if (element != null)
            {
                element.OnMouseDown(e);
            }
            // rearrange element
            if (_rearrange_element != null)
            {
                Controls.Remove(_rearrange_element);
                Controls.Add(_rearrange_element);
                _rearrange_element = null;
            }
        }
        /// <summary>
        /// Every visible, mouse-handling element not under the point gets OnMouseUp, so a press can
        /// end when the release happens outside it. Among those under the point, only the topmost
        /// gets it, last; overlapped ones underneath get nothing.
        /// </summary>
        public void OnMouseUp(MouseEventArgs e)
        {
            Element element = null;
            foreach (Element element_ in _controls)
            {
                if (element_.HandleMouse && element_.Visible)
                {
                    if (PointInRect(new Point(e.X, e.Y), element_.Rectangle))
                    {
                        element = element_;
                    }
                    else
                    {
                        // outside of element area
                        element_.OnMouseUp(e);
                    }
                }
            }
            if (element != null)
            {
                element.OnMouseUp(e);
            }
        }
        /// <summary>
        /// Only the tracked element gets leave, and clearing the tracking makes the next move onto
        /// it a fresh hover.
        /// </summary>
        public void OnMouseLeave(MouseEventArgs e)
        {
            foreach (Element element in _controls)
            {
                if (element.HandleMouse && element.Visible)
                {
                    if (_last_mouseon_element == element)
                    {
                        _last_mouseon_element = null;
                        element.OnMouseLeave(e);
                    }
                }
            }
        }
        public void OnMouseClick(MouseEventArgs e)
        {
            foreach (Element element in _controls)
            {
                if (element.Visible && element.HandleMouse)
                {
                    if (PointInRect(new Point(e.X, e.Y), element.Rectangle))
                    {

                    }
                }
            }
        }
        /// <summary>
        /// Runs for every element, hidden ones included, so their layout stays current for when
        /// they are shown again.
        /// </summary>
        public void OnSizeChanged(int w, int h)
        {
            foreach (Element element in _controls)
            {
                element.OnSizeChanged(w, h);
            }
        }
        /// <summary>
        /// Scans in list order and stops at the first hit, not the topmost. A container panel
        /// counts only when one of its nested elements is hit; otherwise the scan goes on to later
        /// elements.
        /// </summary>
        public bool MouseOnElement(Point pt)
        {
            bool onElement = false, temp = false;
            foreach (Element element in _controls)
            {
                if (element.Visible && element.HandleMouse)
                {
                    if (PointInRect(pt, element.Rectangle))
                    {
                        if (element is ElementContainerPanel)
                        {
                            temp = onElement = false;
                            temp = ((ElementContainerPanel)element).ElementMgr.MouseOnElement(pt);
                            if (temp)
                            {
                                onElement = true;
                                break;
                            }
                        }
                        else // ordinary element
                        {
                            onElement = true;
                            break;
                        }
                    }
                }
            }
            return onElement;
        }
        /// <summary>
        /// Inclusive on every edge, unlike Rectangle.Contains. For a rectangle at (0,0) of size
        /// 10x10, the point (10,10) is inside here.
        /// </summary>
        public static bool PointInRect(Point pt, Rectangle rect)
        {
            if (pt.X >= rect.Left && pt.X <= rect.Right && pt.Y >= rect.Top && pt.Y <= rect.Bottom)
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Image-only element with HandleMouse off, so the manager never hit-tests it.
    /// </summary>
    public class ElementStatic : Element
    {
        public ElementStaticStyle Style
        {
            get
            {
                return (ElementStaticStyle)_style;
            }
        }
        public ElementStatic()
        {
            _style = new ElementStaticStyle();
            HandleMouse = false;
        }
        /// <summary>
        /// Draws the style image at its own pixel size at _location, so the computed _size does not
        /// affect drawing.
        /// </summary>
        public override void OnPaint(PaintEventArgs e)
        {
            if (Visible == false)
            {
                return;
            }
            Graphics graphic = e.Graphics;
            Image image = Style.Image;
            if (image == null)
            {
                return;
            }
            // With a color key, pixels of exactly that color are left out, and the theme color
            // matrix is applied only in this branch.
            if (Style.TransParentColor != null)
            {
                using (ImageAttributes imgattr = new ImageAttributes())
                {
                    imgattr.SetColorKey(Style.TransParentColor.Color, Style.TransParentColor.Color);
                    if (ThemeManager.IsColorMatrix)
                    {
                        imgattr.SetColorMatrix(ThemeManager.ChangedColorMatrix);
                    }
                    graphic.DrawImage(image, new Rectangle(_location.X, _location.Y, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imgattr);
                }
            }
            else
            {
                graphic.DrawImage(image, new Rectangle(_location.X, _location.Y, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel);
            }
        }
        public override void OnSizeChanged(int w, int h)
        {
            _size = Style._size;
            // Window position from the style offset, its alignments and the new client size.
            _location = EStyleBase.StyleLocationToWindowLocation(Style._location, Style._xAlignment, Style._yAlignment, new Size(w, h));
        }
    }
    public class ElementStaticStyle : EStyleBase
    {
        Bitmap _image;
        public Point _location;
        public Size _size;
        public EAlignment _xAlignment;
        public EAlignment _yAlignment;
        RGB _transParentColor;
        /// <summary>
        /// The setter disposes the bitmap it held before taking the new one, so this style owns its
        /// image.
        /// </summary>
        public Bitmap Image
        {
            get { return _image; }
            set
            {
                if (_image != null)
                {
                    _image.Dispose();
                    _image = null;
                }
                _image = value;
            }
        }
        internal RGB TransParentColor
        {
            get { return _transParentColor; }
            set { _transParentColor = value; }
        }
        protected override void LoadStyle(XmlElement elem)
        {
            base.LoadStyle(elem);
            _location.X = GetIntegerAttribute(elem, "left");
            _location.Y = GetIntegerAttribute(elem, "top");
            _size.Width = GetIntegerAttribute(elem, "width");
            _size.Height = GetIntegerAttribute(elem, "height");
            _xAlignment = AlignmentStringToValue(GetStringAttribute(elem, "xAlignment"), EAlignment.left);
            _yAlignment = AlignmentStringToValue(GetStringAttribute(elem, "yAlignment"), EAlignment.top);
            Image = GetImageAttribute(elem, "image");
            TransParentColor = GetRGBAttribute(elem, "transColor");
        }
        public override void Dispose()
        {
            base.Dispose();
            _image = null;
            this._location = Point.Empty;
            this._size = Size.Empty;
            this._xAlignment = EAlignment.left;
            this._yAlignment = EAlignment.top;
            this._transParentColor = null;
        }
        /// <summary>
        /// Unlike the other styles, there is no color-key check; it always forwards to the base.
        /// </summary>
        public override void ChangeColor(int hue, double sat, double lum)
        {
            base.ChangeColor(hue, sat, lum);
        }
    }

    /// <summary>
    /// Group panel that keeps a WinForms Panel fitted inside its padded area. HandleMouse is off,
    /// so the manager leaves input to the hosted Panel.
    /// </summary>
    public class GroupPanel : ElementPanel
    {
        private Panel _panel;
        public System.Drawing.Image _curImage;
        public Image Image
        {
            // Stores the image and asks for a repaint.
            set { _curImage = value; RaiseInvalidate(false); }
        }

        public GroupPanel(Panel pa)
        {
            _panel = pa;
            HandleMouse = false;
        }

        /// <summary>
        /// Base layout runs first so _location and _size are current. Example: location (10,20),
        /// size 200x100, padding left 5, top 6, right 7, bottom 8 gives a panel at (15,26) with
        /// size 188x86.
        /// </summary>
        public override void OnSizeChanged(int w, int h)
        {
            base.OnSizeChanged(w, h);

            _panel.Location = new Point(_location.X + Style._paddingLeft, _location.Y + Style._paddingTop);
            _panel.Size = new System.Drawing.Size(_size.Width - Style._paddingLeft - Style._paddingRight, _size.Height - Style._paddingTop - Style._paddingBottom);
        }
    }
}
