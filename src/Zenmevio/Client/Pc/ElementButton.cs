/*
 * A clickable element that paints a state image, an optional icon and optional text, and tracks
 * normal, hover, down and disabled states from mouse events. The constructor creates its
 * ElementButtonStyle and subscribes to it: StyleChanged rebuilds the font and text from the style,
 * and ColorChanged forces a repaint. The mouse handlers move the state and raise a click only when
 * a left press and its release both happen on the button, and state changes call RaiseInvalidate
 * so OnPaint redraws. Layout comes from the style's default rectangle or from a named position
 * chosen by OnPositionChanged, converted to window coordinates in OnSizeChanged.
 */
using System;
using System.Drawing;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.Theme;
using Zenmevio.Client.Resource;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc
{
    public class ElementButton : Element
    {
        /// <summary>
        /// Set by a left press and cleared on release. It lets hover restore the down look when the
        /// pointer comes back while the button is still held.
        /// </summary>
        protected bool _down;
        protected ButtonState _state;
        public string _tooltip;
        public Font _font;
        /// <summary>
        /// Fallback text colour, used when the style's colour for the current state is Color.Empty.
        /// </summary>
        public Color _font_color = Color.Black;

        /// <summary>
        /// Name of the active entry in Style.Positions, or "default" for the style's own location
        /// and size.
        /// </summary>
        private string _current = "default";

        /// <summary>
        /// Falls back to the default rectangle when the named lookup throws. The recursion runs
        /// only once, because _current is reset to "default" first and the second call takes the
        /// first branch.
        /// </summary>
        public Rectangle CurrentRect
        {
            get
            {
                if (_current == "default")
                    return new Rectangle(Style._location, Style._size);
                try
                {
                    return Style.Positions[_current];

                }
                catch
                {
                    this._current = "default";
                    return CurrentRect;
                }
            }
        }

        public Image Icon
        {
            get { return Style._icon; }
            // Writes into the style object rather than into the element, then repaints.
            set { Style._icon = value; RaiseInvalidate(false); }
        }

        private string _text;
        public string Text
        {
            get { return _text; }
            // Setting Text does not repaint; the new text shows on the next paint.
            set { _text = value; }
        }

        public ElementButtonStyle Style
        {
            get { return (ElementButtonStyle)_style; }
        }

        public ButtonState State
        {
            get { return _state; }
            set
            {
                // Repaints only on a real change, so repeated hover events with the same state
                // cause no redraw.
                ButtonState last = _state;
                _state = value;
                if (last != _state)
                    RaiseInvalidate(false);
            }
        }

        /// <summary>
        /// Rebuilds _font from the style's family, size and style name. An empty family uses the
        /// control default font, and OnPaint then draws no text at all.
        /// </summary>
        protected virtual void style_StyleChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(Style._fontFamily))
            {
                _font = System.Windows.Forms.Control.DefaultFont;
            }
            else
            {
                FontStyle fs = FontStyle.Regular;
                // Unknown or missing names keep FontStyle.Regular.
                switch (Style._fontStyle)
                {
                    case "Bold":
                        fs = System.Drawing.FontStyle.Bold;
                        break;
                    case "Italic":
                        fs = System.Drawing.FontStyle.Italic;
                        break;
                    case "Regular":
                        fs = System.Drawing.FontStyle.Regular;
                        break;
                    case "Underline":
                        fs = System.Drawing.FontStyle.Underline;
                        break;
                }
                try
                {
                    _font = new Font(Style._fontFamily, Style._fontSize, fs);
                    // Text is replaced only when the style supplies a string, so text set in code
                    // survives a style change that has no string.
                    if (!string.IsNullOrEmpty(Style._string))
                    {
                        Text = Style._string;
                    }
                }
                catch
                {
                    // If the font cannot be created, Text is cleared, and with Text null OnPaint
                    // skips the text step.
                    _font = System.Windows.Forms.Control.DefaultFont;
                    Text = null;
                }

            }
        }

        public ElementButton()
        {
            _style = new ElementButtonStyle();
            _style.StyleChanged += new EventHandler(style_StyleChanged);
            _style.ColorChanged += new EventHandler(color_StyleChanged);
            this._tooltip = string.Empty;
        }

        private void color_StyleChanged(object sender, EventArgs e)
        {
            RaiseInvalidate(true);
        }

        /// <summary>
        /// Paints in three layers, each only if present: the state image at its natural size at
        /// _location, then the icon sized and aligned within Rectangle, then the text. Any
        /// exception is logged and stops the rest of the paint.
        /// </summary>
        public override void OnPaint(PaintEventArgs e)
        {
            if (!Visible)
                return;
            try
            {
                Image image;
                switch (_state)
                {
                    case ButtonState.STATE_NORMAL:
                        image = Style._normal_image;
                        break;
                    case ButtonState.STATE_HOVER:
                        image = Style._hover_image;
                        break;
                    case ButtonState.STATE_DOWN:
                        image = Style._down_image;
                        break;
                    case ButtonState.STATE_DISABLE:
                        image = Style._disable_image;
                        break;
                    default:
                        image = null;
                        break;
                }

                Graphics g = e.Graphics;
                
                // A state with no image of its own, or an unknown state, falls back to the normal
                // image.
                if (image == null)
                    image = Style._normal_image;
                if (image != null)
                {
                    if (Style.TransParentColor != null)
                    {
                        // The colour key makes every pixel of TransParentColor transparent. The
                        // theme colour matrix is applied only on this path, so images drawn
                        // without a transparent colour are not recoloured.
                        using (System.Drawing.Imaging.ImageAttributes attr = new System.Drawing.Imaging.ImageAttributes())
                        {
                            attr.SetColorKey(Style.TransParentColor.Color, Style.TransParentColor.Color);
                            if (ThemeManager.IsColorMatrix)
                                attr.SetColorMatrix(ThemeManager.ChangedColorMatrix);
                            g.DrawImage(image, new Rectangle(_location.X, _location.Y, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attr);
                        }
                    }
                    else
                    {
                        g.DrawImage(image, new Rectangle(_location.X, _location.Y, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel);
                    }
                }

                if (Icon != null)
                {
                    try
                    {
                        // The icon is first sized by the stretch mode, then that size is placed by
                        // the alignments. A 16x16 icon with none stretch and center alignment in a
                        // 40x24 rectangle lands 12 pixels in from the left and 4 from the top.
                        System.Drawing.Rectangle r = EStyleBase.GetStretchRectangle(Icon.Size, Rectangle, Style._icon_stretch);
                        System.Drawing.Rectangle src = EStyleBase.GetAlignmentRectangle(new System.Drawing.Size(r.Width, r.Height), Rectangle, Style._icon_hor_alignment, Style._icon_ver_alignment);

                        g.DrawImage(Icon, src);
                    }
                    catch (System.Exception ex)
                    {
                        // Icon errors are caught here so that the text below still gets painted.
                        ClientLogger.WriteException(ex);
                    }
                }

                if (Text != null && !string.IsNullOrEmpty(Style._fontFamily))
                {
                    // A zero width or height leaves no room to draw, so the text is skipped.
                    if (Rectangle.Width != 0 && Rectangle.Height != 0)
                    {
                        using (StringFormat format = new StringFormat())
                        {
                            switch (Style._text_hor_alignment)
                            {
                                case EAlignment.left:
                                    format.Alignment = StringAlignment.Near;
                                    break;
                                case EAlignment.right:
                                    format.Alignment = StringAlignment.Far;
                                    break;
                                default:
                                    format.Alignment = StringAlignment.Center;
                                    break;
                            }
                            switch (Style._text_ver_alignment)
                            {
                                case EAlignment.top:
                                    format.LineAlignment = StringAlignment.Near;
                                    break;
                                case EAlignment.bottom:
                                    format.LineAlignment = StringAlignment.Far;
                                    break;
                                default:
                                    format.LineAlignment = StringAlignment.Center;
                                    break;
                            }
                            // Text stays on one line, and text too long for the box ends in an
                            // ellipsis.
                            format.FormatFlags |= StringFormatFlags.NoWrap;
                            format.Trimming = StringTrimming.EllipsisCharacter;
                            Color c = _font_color;
                            switch (State)
                            {
                                case ButtonState.STATE_NORMAL:
                                    c = Style._fontNormalColor;
                                    break;
                                case ButtonState.STATE_HOVER:
                                    c = Style._fontHoverColor;
                                    break;
                                case ButtonState.STATE_DOWN:
                                    c = Style._fontDownColor;
                                    break;
                                case ButtonState.STATE_DISABLE:
                                    c = Style._fontDisableColor;
                                    break;
                            }
                            // States whose style colour is unset fall back to _font_color, which
                            // starts as black.
                            if (c == Color.Empty)
                                c = _font_color;

                            using (Brush brush = new SolidBrush(c))
                            {
                                // Padding moves the box right and down and shrinks it by the same
                                // amount, so its right and bottom edges stay put. A size of 80x20
                                // with padding 4 and 2 gives a 76x18 box.
                                Rectangle textRect = new Rectangle(_location.X + Style._fontPaddingLeft, _location.Y + Style._fontPaddingTop,
                                    _size.Width - Style._fontPaddingLeft, _size.Height - Style._fontPaddingTop);
                                g.DrawString(Text, _font, brush, textRect, format);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Takes the size from the style and anchors the current rectangle's corner to the window
        /// edges named by the style's x and y alignments. w and h are the host window's size.
        /// </summary>
        public override void OnSizeChanged(int w, int h)
        {
            _size = Style._size;
            _location = EStyleBase.StyleLocationToWindowLocation(CurrentRect.Location,Style._xAlignment,Style._yAlignment,new Size(w,h));
        }

        /// <summary>
        /// Switches to the position named by the event if the style has one, otherwise to the
        /// default, then lays out again at the sender's size. The sender must be an EForm;
        /// otherwise form is null and the layout call throws.
        /// </summary>
        public void OnPositionChanged(object sender, PositionEventArgs e)
        {
            EForm form = sender as EForm;
            
            try
            {
                if (Style.Positions.ContainsKey(e.EventName))
                {
                    Rectangle rec = Style.Positions[e.EventName];
                    this._current = e.EventName ;
                }
                else
                {
                    this._current = "default";
                }
            }
            catch
            {
                this._current = "default";
            }
            this.OnSizeChanged(form.Width, form.Height);
        }

        public override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // Hides and clears the host's tooltip only when this button has a tooltip. _host must
            // be an EForm for these casts.
            if (!string.IsNullOrEmpty(this._tooltip))
            {
                ((EForm)_host).toolTip.Active = false;
                ((EForm)_host).toolTip.RemoveAll();
            }
            // A disabled button keeps its state when the pointer leaves. Any other button returns
            // to normal, which also drops the down look while _down stays true.
            if (State == ButtonState.STATE_DISABLE)
                return;
            State = ButtonState.STATE_NORMAL;
        }

        public override void OnMouseHover(MouseEventArgs e)
        {
            // A disabled button still shows its tooltip, with an extra line from the string table,
            // but its state does not change.
            if (State == ButtonState.STATE_DISABLE)
            {
                if (!string.IsNullOrEmpty(this._tooltip))
                {
                    ((EForm)_host).toolTip.Active = true;
                    ((EForm)_host).toolTip.SetToolTip(_host, this._tooltip + "\n" + StringTable.MI_SuspendToolTip);
                }
                return;
            }
            if (!string.IsNullOrEmpty(this._tooltip))
            {
                ((EForm)_host).toolTip.Active = true;
                ((EForm)_host).toolTip.SetToolTip(_host, this._tooltip);
            }
            // If the left button is still held after the pointer left and came back, the down look
            // returns, so releasing here still clicks.
            if (_down)
                State = ButtonState.STATE_DOWN;
            else
                State = ButtonState.STATE_HOVER;
            base.OnMouseHover(e);
        }

        public override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            if (State == ButtonState.STATE_DISABLE)
                return;
            _down = true;
            State = ButtonState.STATE_DOWN;
        }

        public override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            if (State == ButtonState.STATE_DISABLE)
                return;
            // _state is set directly instead of through State, so this repaint passes true.
            ButtonState last = State;
            this._state = ButtonState.STATE_NORMAL;
            if (last != _state)
                RaiseInvalidate(true);
            // A click fires only when the press started on this button (_down) and the state is
            // still down. If OnMouseLeave has reset the state to normal, no click is raised.
            if (_down && last == ButtonState.STATE_DOWN)
                OnMouseClick(e);
            // Cleared on every left release, so the next hover shows the hover look rather than
            // the down look.
            _down = false;
        }

        /// <summary>
        /// The removals use new delegate instances, which still match the added ones because
        /// delegates compare by target and method.
        /// </summary>
        public override void Dispose()
        {
            _style.StyleChanged -= new EventHandler(style_StyleChanged);
            _style.ColorChanged -= new EventHandler(color_StyleChanged);
            base.Dispose();
        }

        /// <summary>
        /// STATE_DISABLE blocks presses and releases and is kept through leave and hover. Nothing
        /// in this class sets it, so it has to be set through State.
        /// </summary>
        public enum ButtonState
        {
            STATE_NORMAL,
            STATE_DOWN,
            STATE_HOVER,
            STATE_DISABLE
        }
    }
}
