/*
 * Defines the drawn, windowless parts of a notification window and the contract its window drives
 * them through. The On* methods of NotifyWindowElementBase set IsMouseOver and IsMouseDown and
 * raise the matching events. Draw later reads those flags: the label picks its hover font and
 * colour, and the image button picks a frame from its image strip. PopupDirection and the handler
 * delegate are shared types for the notification window code.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Zenmevio.Client.Pc.Theme;

namespace Zenmevio.Client.Pc.BizControls.NotifyWindows
{
    /// <summary>
    /// Handler for every element event; the sender is the element that raised it.
    /// </summary>
    public delegate void NotifyWindowEventHandler(object sender, NotifyWindowEventArgs e);

    /// <summary>
    /// Where a notification grows from its start point: Up above it, Down below it.
    /// </summary>
    public enum PopupDirection
    {
        Up,
        Down
    }

    /// <summary>
    /// A drawn part of a notification window. The window hit-tests Rectangle and passes the mouse
    /// on; a click reaches only a Clickable element.
    /// </summary>
    public interface INotifyWindowElement : IDisposable
    {
        event NotifyWindowEventHandler Click;
        event NotifyWindowEventHandler MouseOver;
        event NotifyWindowEventHandler MouseDown;
        event NotifyWindowEventHandler MouseOut;
        event NotifyWindowEventHandler MouseUp;

        /// <summary>
        /// Bounds the element draws into; a label with IsReCalSize may grow the height of this
        /// while drawing.
        /// </summary>
        Rectangle Rectangle { get; set; }
        bool IsMouseOver { get; set; }
        bool Clickable { get; set; }

        void OnClick(NotifyWindowEventArgs e);
        void OnMouseOver(NotifyWindowEventArgs e);
        void OnMouseDown(NotifyWindowEventArgs e);
        void OnMouseOut(NotifyWindowEventArgs e);
        void OnMouseUp(NotifyWindowEventArgs e);
        void Draw(Graphics g);
    }

    /// <summary>
    /// Mouse state and events shared by the text and button elements.
    /// </summary>
    public abstract class NotifyWindowElementBase : INotifyWindowElement
    {
        public event NotifyWindowEventHandler Click;
        public event NotifyWindowEventHandler MouseOver;
        public event NotifyWindowEventHandler MouseDown;
        public event NotifyWindowEventHandler MouseOut;
        public event NotifyWindowEventHandler MouseUp;

        private Rectangle _rectangle;
        private bool _isMouseOver;
        /// <summary>
        /// Changed only by the On* methods; subclasses read it through IsMouseDown to draw a
        /// pressed state.
        /// </summary>
        private bool _isMouseDown;
        /// <summary>
        /// False by default; the image button sets it in its constructor.
        /// </summary>
        private bool _clickable;

        protected NotifyWindowElementBase(Rectangle rectangle)
        {
            _rectangle = rectangle;
        }

        public virtual Rectangle Rectangle
        {
            get { return _rectangle; }
            set { _rectangle = value; }
        }

        public bool IsMouseOver
        {
            get { return _isMouseOver; }
            set { _isMouseOver = value; }
        }

        protected bool IsMouseDown
        {
            get { return _isMouseDown; }
        }

        public bool Clickable
        {
            get { return _clickable; }
            set { _clickable = value; }
        }

        /// <summary>
        /// Raises Click without checking Clickable or the mouse flags; the caller decides when a
        /// click has happened.
        /// </summary>
        public void OnClick(NotifyWindowEventArgs e)
        {
            if (Click != null)
                Click(this, e);
        }

        public void OnMouseOver(NotifyWindowEventArgs e)
        {
            _isMouseOver = true;
            if (MouseOver != null)
                MouseOver(this, e);
        }

        /// <summary>
        /// A press also counts as being over the element, so a press with no prior OnMouseOver
        /// still draws the hover state.
        /// </summary>
        public void OnMouseDown(NotifyWindowEventArgs e)
        {
            _isMouseOver = true;
            _isMouseDown = true;
            if (MouseDown != null)
                MouseDown(this, e);
        }

        /// <summary>
        /// Leaving clears both flags, so a press that leaves the element and is released elsewhere
        /// stops drawing as pressed.
        /// </summary>
        public void OnMouseOut(NotifyWindowEventArgs e)
        {
            _isMouseOver = false;
            _isMouseDown = false;
            if (MouseOut != null)
                MouseOut(this, e);
        }

        /// <summary>
        /// Release clears only the press; the pointer still counts as over the element until
        /// OnMouseOut.
        /// </summary>
        public void OnMouseUp(NotifyWindowEventArgs e)
        {
            _isMouseDown = false;
            if (MouseUp != null)
                MouseUp(this, e);
        }

        public abstract void Draw(Graphics g);

        /// <summary>
        /// The base holds nothing to free; subclasses that hold resources can override this.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// Text of a notification window. The hover font and colour are used while the pointer is
    /// over a clickable label. With IsDrawEmotion the emoticon shortcuts in the text are drawn as
    /// images; with IsReCalSize the height grows to fit the text.
    /// </summary>
    public class NotifyWindowLabel : NotifyWindowElementBase
    {
        private string _text;
        /// <summary>
        /// Pixel-sized fonts keep the text at 12 pixels whatever the screen DPI.
        /// </summary>
        private Font _textFont = new Font("宋体", 12, FontStyle.Regular, GraphicsUnit.Pixel);
        private Font _hoverTextFont = new Font("宋体", 12, FontStyle.Underline, GraphicsUnit.Pixel);
        private Color _textColor = Color.Black;
        private Color _hoverTextColor = Color.Blue;
        private StringFormat _format = new StringFormat();
        private bool _isDrawEmotion;
        /// <summary>
        /// On by default, so a label grows to fit its text unless this is turned off.
        /// </summary>
        private bool _isReCalSize = true;

        public NotifyWindowLabel(string text, Rectangle rectangle)
            : base(rectangle)
        {
            _text = text ?? string.Empty;
        }

        public string Text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; }
        }

        public Font TextFont
        {
            get { return _textFont; }
            set { _textFont = value; }
        }

        public Font HoverTextFont
        {
            get { return _hoverTextFont; }
            set { _hoverTextFont = value; }
        }

        public Color TextColor
        {
            get { return _textColor; }
            set { _textColor = value; }
        }

        public Color HoverTextColor
        {
            get { return _hoverTextColor; }
            set { _hoverTextColor = value; }
        }

        public StringFormat Format
        {
            get { return _format; }
            set { _format = value; }
        }

        public bool IsDrawEmotion
        {
            get { return _isDrawEmotion; }
            set { _isDrawEmotion = value; }
        }

        public bool IsReCalSize
        {
            get { return _isReCalSize; }
            set { _isReCalSize = value; }
        }

        public override void Draw(Graphics g)
        {
            // Hover styling needs both flags, so a label that is not clickable always draws with
            // the normal font and colour.
            bool hover = IsMouseOver && Clickable;
            Font font = hover ? _hoverTextFont : _textFont;
            Color color = hover ? _hoverTextColor : _textColor;
            Rectangle rect = Rectangle;
            if (_isReCalSize)
            {
                // Measured with the label's width as the wrap limit. For example, text that wraps
                // to three 14-pixel lines in a 15-pixel-high rectangle gives 42, and the rectangle
                // becomes 42 pixels high.
                SizeF size = g.MeasureString(_text, font, rect.Width, _format);
                int height = (int)Math.Ceiling(size.Height);
                // The height only grows here, and shorter text leaves a taller rectangle
                // unchanged. The grown rectangle is stored back in Rectangle, so later hit-tests
                // use it too.
                if (height > rect.Height)
                {
                    rect.Height = height;
                    Rectangle = rect;
                }
            }
            if (_isDrawEmotion)
            {
                // rich_string draws with the same font, colour, bounds and format, and takes the
                // place of the plain DrawString below.
                WelreTia.rich_string rich = new WelreTia.rich_string(_text);
                rich.Draw(g, font, color, rect, _format);
                return;
            }
            using (Brush brush = new SolidBrush(color))
            {
                g.DrawString(_text, font, brush, rect, _format);
            }
        }
    }

    /// <summary>
    /// Button of a notification window, such as its close box. The image is a strip of equal
    /// frames (normal, hover, pressed) as wide as the button each; a single frame serves every
    /// state.
    /// </summary>
    public class NotifyWindowImageButton : NotifyWindowElementBase
    {
        private Image _image;
        /// <summary>
        /// Turned on by assigning TransColor; nothing in this class turns it off.
        /// </summary>
        private bool _isTransColor;
        private Color _transColor;

        public NotifyWindowImageButton(Image image, Rectangle rectangle)
            : base(rectangle)
        {
            _image = image;
            Clickable = true;
        }

        public Image Image
        {
            get { return _image; }
            set { _image = value; }
        }

        public Color TransColor
        {
            get { return _transColor; }
            set
            {
                _transColor = value;
                _isTransColor = true;
            }
        }

        public override void Draw(Graphics g)
        {
            if (_image == null)
                return;
            Rectangle rect = Rectangle;
            // The image counts as a strip only when it is at least twice as wide as the button. A
            // 57-pixel image on a 19-pixel button gives frameWidth 19. A 30-pixel image gives
            // frameWidth 30, a single frame scaled into the button.
            int frameWidth = rect.Width > 0 && _image.Width >= rect.Width * 2 ? rect.Width : _image.Width;
            // A 57-pixel image with 19-pixel frames gives 3 frames; the inner Max avoids a
            // division by zero when frameWidth is 0.
            int frames = Math.Max(1, _image.Width / Math.Max(1, frameWidth));
            // Pressed takes priority over hover. With fewer frames the index is clamped, so a
            // two-frame strip shows its hover frame while pressed.
            int frame = IsMouseDown ? 2 : (IsMouseOver ? 1 : 0);
            if (frame >= frames)
                frame = frames - 1;
            using (ImageAttributes attributes = new ImageAttributes())
            {
                if (_isTransColor)
                    attributes.SetColorKey(_transColor, _transColor);
                // When ThemeManager.IsColorMatrix is on, its matrix is applied to every pixel
                // drawn.
                if (ThemeManager.IsColorMatrix)
                    attributes.SetColorMatrix(ThemeManager.ChangedColorMatrix);
                // Copies the chosen frame column, at full image height, into the button rectangle.
                g.DrawImage(_image, rect, frame * frameWidth, 0, frameWidth, _image.Height, GraphicsUnit.Pixel, attributes);
            }
        }
    }
}
