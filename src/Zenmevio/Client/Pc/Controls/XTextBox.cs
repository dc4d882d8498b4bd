using System;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Pc.XControlStyle;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.Controls
{
    /// <summary>
    /// Text box with a hint shown while it is empty and unfocused, a tool tip on hover, and the
    /// theme's border colour (XTextBoxStyle).
    /// </summary>
    public class XTextBox : TextBox
    {
        private const int WM_PAINT = 0x000F;

        private string mTipText;
        private ToolTip mToolTip;
        private string _emptyTip = string.Empty;
        private Color _emptyTipColor = Color.DarkGray;

        private static XTextBoxStyle _Style = new XTextBoxStyle();

        public static XTextBoxStyle Style
        {
            get { return _Style; }
            set { _Style = value; }
        }

        /// <summary>
        /// Text of the tool tip shown while the mouse is over the box; it needs ToolTip.
        /// </summary>
        public string TipText
        {
            get { return mTipText; }
            set { mTipText = value; }
        }

        public ToolTip ToolTip
        {
            get { return mToolTip; }
            set { mToolTip = value; }
        }

        /// <summary>
        /// Hint drawn while the box is empty and unfocused; empty draws none.
        /// </summary>
        public string EmptyTextTip
        {
            get { return _emptyTip; }
            set { _emptyTip = value; Invalidate(); }
        }

        public Color EmptyTextTipColor
        {
            get { return _emptyTipColor; }
            set { _emptyTipColor = value; Invalidate(); }
        }

        public XTextBox()
        {
            BorderStyle = BorderStyle.FixedSingle;
            SetBackColor();
        }

        /// <summary>
        /// Lets only digits in (ControlHelper.SetAcceptDigitOnly).
        /// </summary>
        public void SetAcceptDigitOnly()
        {
            ControlHelper.SetAcceptDigitOnly(this);
        }

        /// <summary>
        /// Keeps the input method off, or hands it back (ControlHelper.ForceControlImeDisable).
        /// </summary>
        public void ForceControlImeDisable(bool disabled)
        {
            ControlHelper.ForceControlImeDisable(this, disabled);
        }

        private void SetBackColor()
        {
            if (!Enabled)
                BackColor = Color.FromKnownColor(KnownColor.ControlLight);
            else if (ReadOnly)
                BackColor = Color.FromArgb(255, 240, 240, 240);
            else
                BackColor = Color.White;
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            SetBackColor();
            base.OnEnabledChanged(e);
        }

        protected override void OnReadOnlyChanged(EventArgs e)
        {
            SetBackColor();
            base.OnReadOnlyChanged(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            if (mToolTip != null && !String.IsNullOrEmpty(mTipText))
            {
                mToolTip.Active = true;
                mToolTip.SetToolTip(this, mTipText);
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (mToolTip != null)
            {
                mToolTip.Hide(this);
                mToolTip.Active = false;
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        protected override void WndProc(ref Message m)
        {
            // The native paint runs first; the hint and the border are drawn over it.
            base.WndProc(ref m);
            if (m.Msg != WM_PAINT)
                return;
            using (Graphics g = Graphics.FromHwnd(this.Handle))
            {
                if (TextLength == 0 && !string.IsNullOrEmpty(EmptyTextTip) && !Focused)
                {
                    TextRenderer.DrawText(g, EmptyTextTip, Font, ClientRectangle, EmptyTextTipColor,
                        TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.TextBoxControl);
                }
                if (Style.UseTheme && BorderStyle == BorderStyle.FixedSingle)
                {
                    using (Pen p = new Pen(Style.BorderColor))
                        g.DrawRectangle(p, 0, 0, Width - 1, Height - 1);
                }
            }
        }
    }
}
