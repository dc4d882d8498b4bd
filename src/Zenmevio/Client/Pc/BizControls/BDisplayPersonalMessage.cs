/*
 * Draws a single-line mood phrase in a drop-down control and switches to an embedded TextBox for
 * editing. A click on the text area calls BeginEdit, which lays the box over the whole control and
 * sets _editing so PaintText stops drawing. Enter, Esc or loss of focus lead to EndEdit, which
 * hides the box. Only when the accepted text differs does EndEdit store it and raise
 * TextBoxAccepted. The phrase is kept in a rich_string so emoticons are measured and drawn, and
 * line breaks are flattened when it is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// The mood phrase under the nickname: the phrase is drawn with its emoticons (or a grey hint
    /// when empty); a click on it turns it into a text box, where Enter or leaving the box accepts
    /// the new phrase (TextBoxAccepted) and Esc gives up. The drop-down button opens the phrase
    /// history menu.
    /// </summary>
    public class BDisplayPersonalMessage : BDropdownControl
    {
        /// <summary>The text box of the main window's mood phrase, for code that must know whether
        /// the user is typing in it.</summary>
        public static TextBox PersonalMessageTextBoxRef;

        public event EventHandler TextBoxAccepted;

        private readonly rich_string m_text = new rich_string();
        private readonly TextBox _textBox = new TextBox();
        private readonly ToolTip _buttonTip = new ToolTip();
        private string _emptyPersonalMessageText = string.Empty;
        private Color _emptyPersonalMessageTextForeColor = Color.Silver;
        private Color _textboxBorderColor = SystemColors.WindowFrame;
        private string _dropdownButtonTootipText = string.Empty;
        private Rectangle _textRect;
        /// <summary>
        /// True between BeginEdit and EndEdit; it also keeps EndEdit from running twice.
        /// </summary>
        private bool _editing;

        public BDisplayPersonalMessage()
        {
            _textBox.Visible = false;
            _textBox.BorderStyle = BorderStyle.FixedSingle;
            _textBox.KeyDown += new KeyEventHandler(textBox_KeyDown);
            _textBox.LostFocus += new EventHandler(textBox_LostFocus);
            Controls.Add(_textBox);
        }

        #region Properties

        public TextBox PersonalMessageTextBox
        {
            get { return _textBox; }
        }

        /// <summary>The phrase shown.</summary>
        [Browsable(true)]
        public override string Text
        {
            get { return m_text.plane_text; }
            set
            {
                // Line breaks are removed so the phrase stays on one line: "a\r\nb" becomes "a b",
                // and null becomes empty.
                m_text.plane_text = value == null ? string.Empty : value.Replace("\r", string.Empty).Replace("\n", " ");
                Invalidate();
            }
        }

        public string PersonalMessageText
        {
            get { return Text; }
            set { Text = value; }
        }

        public string EmptyPersonalMessageText
        {
            get { return _emptyPersonalMessageText; }
            set { _emptyPersonalMessageText = value ?? string.Empty; Invalidate(); }
        }

        public Color EmptyPersonalMessageTextForeColor
        {
            get { return _emptyPersonalMessageTextForeColor; }
            set { _emptyPersonalMessageTextForeColor = value; Invalidate(); }
        }

        public Color TextboxBorderColor
        {
            get { return _textboxBorderColor; }
            set { _textboxBorderColor = value; }
        }

        public int MaxLength
        {
            get { return _textBox.MaxLength; }
            set { _textBox.MaxLength = value; }
        }

        public string DropdownButtonTootipText
        {
            get { return _dropdownButtonTootipText; }
            set { _dropdownButtonTootipText = value ?? string.Empty; }
        }

        protected override bool AutoFitWidth
        {
            get { return false; }
        }

        #endregion

        #region Text drawing

        protected override int MeasureTextWidth(Graphics g)
        {
            // An empty phrase is measured by the hint that PaintText draws in its place, so the
            // width matches what is shown.
            if (m_text.plane_text.Length == 0)
                return (int)Math.Ceiling(g.MeasureString(_emptyPersonalMessageText, Font).Width);
            return (int)Math.Ceiling(m_text.MeasureText(g, Font).Width);
        }

        protected override void AdjustTextSize(Graphics g)
        {
            // The text stops 4 pixels before the drop-down button, or 2 pixels before the right
            // edge without it. Math.Max keeps the right edge at least at the left edge of 2 when
            // the control is narrower. Example: a width of 120 with no button gives a rectangle
            // from x 2 to 118.
            int right = EnableDropdownButton ? Width - dropDownButtonWidth - 4 : Width - 2;
            _textRect = Rectangle.FromLTRB(2, 0, Math.Max(2, right), Height);
        }

        protected override void PaintText(Graphics g)
        {
            // While editing, the text box covers the control, so nothing is drawn beneath it.
            if (_editing)
                return;
            using (StringFormat format = new StringFormat())
            {
                format.LineAlignment = StringAlignment.Center;
                format.FormatFlags |= StringFormatFlags.NoWrap;
                // One line, vertically centred, with an ellipsis where the phrase does not fit in
                // _textRect.
                format.Trimming = StringTrimming.EllipsisCharacter;
                if (m_text.plane_text.Length == 0)
                {
                    using (Brush brush = new SolidBrush(_emptyPersonalMessageTextForeColor))
                        g.DrawString(_emptyPersonalMessageText, Font, brush, _textRect, format);
                    return;
                }
                // A disabled control draws the phrase in the system grey text colour instead of
                // ForeColor.
                m_text.Draw(g, Font, Enabled ? ForeColor : SystemColors.GrayText, _textRect, format);
            }
        }

        #endregion

        #region Editing

        protected override bool OnTextAreaMouseDown(MouseEventArgs e)
        {
            BeginEdit();
            return true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Over the drop-down button the button's own tip is shown; elsewhere the control's
            // ToolTipText.
            string tip = EnableDropdownButton && DropDownButtonBounds.Contains(e.Location) ? _dropdownButtonTootipText : ToolTipText;
            // The tip is set only when it changes, not on every mouse move.
            if (_buttonTip.GetToolTip(this) != tip)
                _buttonTip.SetToolTip(this, tip);
        }

        /// <summary>Shows the text box over the phrase, with the phrase selected.</summary>
        public void BeginEdit()
        {
            // A disabled control does not enter editing.
            if (!Enabled)
                return;
            _editing = true;
            _textBox.Font = Font;
            // The box covers the whole control, drop-down button included.
            _textBox.Bounds = new Rectangle(0, 0, Width, Height);
            _textBox.Text = Text;
            _textBox.Visible = true;
            _textBox.Focus();
            // Selecting all lets typing replace the phrase at once.
            _textBox.SelectAll();
            Invalidate();
        }

        private void EndEdit(bool accept)
        {
            if (!_editing)
                return;
            // The flag is cleared before the box is hidden. Hiding the focused box moves focus
            // away and raises LostFocus, whose EndEdit(true) then returns at once, so Esc is not
            // turned into an accept.
            _editing = false;
            _textBox.Visible = false;
            // Unchanged text raises no TextBoxAccepted. Assigning to Text applies the same
            // line-break rules as any other set.
            if (accept && _textBox.Text != Text)
            {
                Text = _textBox.Text;
                if (TextBoxAccepted != null)
                    TextBoxAccepted(this, EventArgs.Empty);
            }
            Invalidate();
        }

        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // SuppressKeyPress stops the key from also reaching the box as a character.
                e.SuppressKeyPress = true;
                EndEdit(true);
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                EndEdit(false);
            }
        }

        private void textBox_LostFocus(object sender, EventArgs e)
        {
            // Leaving the box counts as accepting, the same as Enter.
            EndEdit(true);
        }

        #endregion
    }
}
