/*
 * Draws a windowless text label on a form that can be placed in the client or the non-client area.
 * The text is flattened to one line and parsed into a rich_string, which does the measuring,
 * drawing and URL hit tests. An optional SpecialCapitalDrawer delegate replaces the default
 * drawing. Mouse handlers keep the last client point and switch the parent's cursor to a hand over
 * a URL; Ctrl with a click opens that URL. A right mouse up shows the context menu strip, and
 * double clicks raise DoubleClick.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Base;
using WelreTia;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;

namespace Zenmevio.Client.Pc.BizControls
{
    public class XFormWndlessLabel : XFormWndlessControl
    {
        #region Mouse Event
        private bool _supportLink = false;
        private Point _lastPoint = new Point();
        protected string _text;
        /// <summary>
        /// Rebuilt on every Text assignment, so anything set on it later is lost when Text changes.
        /// </summary>
        protected rich_string _rich_string;
        private string _CaptionUserName = "";
        private Color _foreColor = SystemColors.ControlText;
        public delegate void DrawSpecialCapital(Graphics g, Font font, Color foreColor, RectangleF rect, ref int offset, bool isSupportLink);
        public DrawSpecialCapital SpecialCapitalDrawer = null;
        /// <summary>
        /// The label owns this font: the TextFont setter and Dispose both dispose it.
        /// </summary>
        protected Font _textFont = new Font("宋体", 9);

        public XFormWndlessLabel(string text)
        {
            _foreColor = SystemColors.ControlText;
            Text = text;
        }

        public XFormWndlessLabel(string text, bool bSupportLink)
        {
            _foreColor = SystemColors.ControlText;
            // Must be set before Text, because the rich_string receives the link flag when it is
            // created.
            _supportLink = bSupportLink;
            Text = text;
        }
        public string CaptionUserName
        {
            set
            {
                // Writes through to the current rich_string, so a later Text assignment drops the
                // user name.
                _rich_string.UserName = value;
            }
        }

        public Color ForeColor
        {
            get
            {
                return _foreColor;
            }
            set
            {
                _foreColor = value;
            }
        }

        public override void Dispose()
        {
            _textFont.Dispose();
        }

        public Font TextFont
        {
            get
            {
                return _textFont;
            }
            set
            {
                // Disposes the previous font, so a font passed in here must not be shared with
                // other code.
                if (_textFont != null)
                    _textFont.Dispose();
                _textFont = value;
            }
        }

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                // Replaces CR and LF with spaces, so the label always draws a single line.
                _text = Zenmevio.Utils.StringHelper.ReplaceCrLfToSpace(value);
                _rich_string = new rich_string(_text, _supportLink);
            }
        }

        public rich_string RichText
        {
            get
            {
                // When no text was ever set, a new empty rich_string is returned on each call; it
                // is not cached.
                return _rich_string == null ? new rich_string() : _rich_string;
            }
        }
        
        public override void OnPaint(Graphics g, Rectangle clipRectangle)
        {
            try
            {
                
                if (!Visible || NonClientArea)
                    return;
                Rectangle rect = Rectangle;
                if (clipRectangle.IntersectsWith(rect))
                {
                    PaintText(g, rect);
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        public override void OnNcPaint(Graphics g, Rectangle clipRectangle)
        {
            // Reuses OnPaint, and that method's NonClientArea check decides whether anything is
            // drawn.
            OnPaint(g, clipRectangle);
        }

        protected Size PaintText(Graphics g, Rectangle rect)
        {
            RectangleF paintRect = rect;
            // The drawer advances offset by ref as it draws, so the returned width is the drawn
            // extent. For example, if rect.Left is 40 and offset ends at 130, the width is 90.
            int offset = rect.Left;
            SizeF textSize = RichText.MeasureText(g, _textFont);
            textSize.Height = (float)Math.Ceiling(textSize.Height);
            // The measured height is rounded up, with a minimum of 16 pixels.
            if (textSize.Height < 16)
                textSize.Height = 16;
            paintRect.Y = ((paintRect.Top + paintRect.Bottom) / 2) - (textSize.Height / 2);
            paintRect.Height = textSize.Height + 1;

            if (SpecialCapitalDrawer == null)
            {
                RichText.Draw(g, _textFont, _foreColor, rect, null, ref offset);
            }
            else
            {
                SpecialCapitalDrawer(g, _textFont, _foreColor, rect, ref offset, _supportLink);
            }

            return new Size(offset - rect.Left, rect.Height);
        }

        public override bool OnNcMouseUp(Graphics g, Point pt, MouseButtons button)
        {
            if (button == MouseButtons.Right)
            {
                if (_menustrip != null)
                {
                    // The menu opens at the current screen cursor position, not at pt. The method
                    // returns true for any button.
                    System.Drawing.Point pe = System.Drawing.Point.Empty;
                    ChatEditCtrlManager.GetCursorPos(ref pe);
                    _menustrip.Show(pe);
                }
            }
            return true;
        }
        public override bool OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (_menustrip != null)
                {
                    // The client point is converted to screen coordinates for
                    // ContextMenuStrip.Show.
                    Point virtualToolWindow = _parent.PointToScreen(new Point(e.X, e.Y));
                    _menustrip.Show(virtualToolWindow);
                }
            }
            return true;
        }

        public override bool NcMouseDblClick(Graphics g, Point pt)
        {
            return RaiseDoubleClick(this, EventArgs.Empty);
        }

        public override void MouseDblClick(EventArgs e)
        {
            RaiseDoubleClick(this, e);
        }

        public override bool MouseClick(EventArgs e)
        {
            // An empty point, meaning no move seen yet or a move at (0, 0), makes the click
            // unhandled.
            if (_lastPoint.IsEmpty)
                return false;

            // Only Ctrl alone counts. For example, Ctrl+Shift does not open the URL.
            if (Control.ModifierKeys == (Keys.Control))
            {
                // The URL is hit-tested at the last move point, not at the click position.
                string url = RichText.UrlMouseHitTest(_lastPoint);
                if (!string.IsNullOrEmpty(url))
                {
                    ShellHelper.StartUrl(url, null);
                }
            }
            return true;
        }

        public override bool OnMouseMove(MouseEventArgs e)
        {
            _lastPoint = e.Location;

            // The cursor is updated only on a move, so pressing Ctrl without moving does not turn
            // it into a hand.
            if (RichText.UrlMouseTest(e.Location) && Control.ModifierKeys == (Keys.Control))
            {
                _parent.Cursor = Cursors.Hand;
            }
            else
            {
                _parent.Cursor = Cursors.Default;
            }
            return true;
        }

        public override bool OnNcMouseMove(Graphics g, Point pt)
        {
            // In the non-client area, a URL shows the hand without needing Ctrl.
            if (RichText.UrlMouseTest(pt))
            {
                _parent.Cursor = Cursors.Hand;
            }
            else
            {
                _parent.Cursor = Cursors.Default;
            }
            return false;
        }

        public FormDirection UrlHitTest(Point pt)
        {
            // A URL under the point with Ctrl held returns Normal, so the URL takes precedence
            // over the control's own HitTestCode.
            if (RichText.UrlMouseTest(pt) && Control.ModifierKeys == (Keys.Control))
            {
                return FormDirection.Normal;
            }
            else
            {
                return HitTestCode;
            }
        }

        public override void OnMouseLeave(EventArgs e)
        {
            // The cursor is assigned only when it differs from Default.
            if (_parent.Cursor != Cursors.Default)
                _parent.Cursor = Cursors.Default;
        }

        public override void OnNcMouseLeave(EventArgs e)
        {
        }

        #endregion Mouse Event
    }
}
