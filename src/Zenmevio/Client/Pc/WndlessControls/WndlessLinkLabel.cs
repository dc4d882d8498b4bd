/*
 * A windowless label drawn as a hyperlink, blue and with a hand cursor. Setting LinkBehavior
 * builds a pair of fonts, one for normal and one for hover painting. OnPaint chooses between them
 * from the enabled and hover state. Fonts made by this class are disposed whenever the behavior
 * changes and on Dispose, but the label's own Font is left alone.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Zenmevio.Client.Pc.WndlessControls
{
    public class WndlessLinkLabel : WndlessLabel
    {
        protected LinkBehavior _linkBehavior;
        protected Font _linkFont;
        protected Font _hoverFont;

        public WndlessLinkLabel()
            : base()
        {
            this.ForeColor = Color.FromArgb(15, 119, 230);
            // The field starts at LinkBehavior's default value, so this differs from it and makes
            // the setter build the font pair.
            this.LinkBehavior = LinkBehavior.HoverUnderline;
            this.Cursor = Cursors.Hand;
        }

        public virtual LinkBehavior LinkBehavior
        {
            get
            {
                return _linkBehavior;
            }
            set
            {
                // The early return means the fonts are rebuilt only when the behavior actually
                // changes.
                if (_linkBehavior == value)
                    return;
                _linkBehavior = value;
                InnerDisposeFonts();
                // HoverUnderline keeps the plain font normally and adds an underlined copy for
                // hover. AlwaysUnderline shares one underlined copy for both states. Any other
                // value uses Font for both states.
                if (_linkBehavior == LinkBehavior.HoverUnderline)
                {
                    _linkFont = Font;
                    _hoverFont = new Font(Font, FontStyle.Underline);
                }
                else if (_linkBehavior == LinkBehavior.AlwaysUnderline)
                {
                    _linkFont = new Font(Font, FontStyle.Underline);
                    _hoverFont = _linkFont;
                }
                else
                {
                    _linkFont = Font;
                    _hoverFont = Font;
                }
            }
        }
        private void InnerDisposeFonts()
        {
            try
            {
                // Compares against Font so the label's own font is never disposed. With
                // AlwaysUnderline both fields hold the same object, so it may be disposed twice,
                // and any exception from that is swallowed.
                if (_hoverFont != null && _hoverFont != Font)
                {
                    _hoverFont.Dispose();
                }
            }
            catch
            {
            }

            try
            {
                if (_linkFont != null && _linkFont != Font)
                {
                    _linkFont.Dispose();
                }
            }
            catch
            {
            }
        }

        private bool IsMouseHover
        {
            get
            {
                return MouseHovered;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Text.Length > 0)
            {
                TextFormatFlags format = this.TextFormat;

                // draw the link
                if (!this.Enabled)
                {
                    // Disabled text is drawn greyed with the normal link font, whatever the hover
                    // state.
                    ControlPaint.DrawStringDisabled(e.Graphics, Text, _linkFont, this.BackColor, ClientRectangle, format);
                }
                else if (_linkFont != _hoverFont && IsMouseHover)
                {
                    TextRenderer.DrawText(e.Graphics, Text, _hoverFont, ClientRectangle, ForeColor, format);
                }
                else
                {
                    TextRenderer.DrawText(e.Graphics, Text, _linkFont, ClientRectangle, ForeColor, format);
                }
            }
        }

        /// <summary>
        /// Hover causes a repaint only when the hover font really differs from the normal one.
        /// </summary>
        protected override bool DoInvalidateWhenHover
        {
            get
            {
                return _linkFont != _hoverFont;
            }
        }

        public override void Dispose()
        {
            // The fonts are released before the base class disposes.
            InnerDisposeFonts();
            base.Dispose();
        }
    }
}
