/*
 * Makes a label editable in place. A click lays a TextBox over the label inside the owner control,
 * seeded with the label's own text. Return hides the box and then raises TextBoxAccepted. Escape
 * or loss of focus only hides it. While the user types, the typed text is kept in _flyingText, and
 * the label resizes itself to fit the wider of its current text and the typed text. This class
 * never copies the typed text into Text, so a TextBoxAccepted handler has to read it from
 * TextBox.Text.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Zenmevio.Client.Pc.WndlessControls;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// 心情短语标签
    /// </summary>
    [Obsolete("该控件目前无人使用！", false)]
    public class MoodPhraseLabel : WndlessMixedLabel
    {
        /// <summary>
        /// Fallback returned by the Text getter while the real text is empty; never null, because
        /// the setter maps null to empty.
        /// </summary>
        string _hintText;
        TextBox _tbPhrase;
        /// <summary>
        /// Text currently being typed in the box; while it is non-empty, PreferredClientSize
        /// measures it as well, and HideTextBox resets it to empty.
        /// </summary>
        string _flyingText;

        #region ctor/properties/events
        public MoodPhraseLabel()
            : base()
        {
            _hintText = string.Empty;
            _flyingText = string.Empty;
        }

        public string HintText
        {
            get { return _hintText; }
            set { _hintText = value == null ? string.Empty : value; }
        }

        /// <summary>
        /// Reading Text gives the hint when the base text is empty, so code that needs the real
        /// text uses base.Text, as OnLabelClick does when filling the box.
        /// </summary>
        public override string Text
        {
            get
            {
                if (base.Text.Length > 0)
                    return base.Text;
                else
                    return _hintText;
            }
            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// Raised only on Return, after the box has already been removed from the owner control.
        /// </summary>
        public event EventHandler TextBoxAccepted;

        /// <summary>
        /// Created on first access, so the three handlers are attached exactly once;
        /// OnBoundsChanged reads this property, so any bounds change creates the box too.
        /// </summary>
        public System.Windows.Forms.TextBox TextBox
        {
            get
            {
                if (_tbPhrase == null)
                {
                    _tbPhrase = new TextBox();
                    _tbPhrase.BorderStyle = BorderStyle.FixedSingle;

                    _tbPhrase.KeyDown += (sender, e) =>
                    {
                        if (e.KeyCode == Keys.Return)
                        {
                            this.HideTextBox();
                            this.OnTextBoxAccepted(EventArgs.Empty);
                        }
                        else if (e.KeyCode == Keys.Escape)
                            this.HideTextBox();
                    };
                    _tbPhrase.LostFocus += (a, b) => this.HideTextBox();
                    _tbPhrase.TextChanged += (a, b) =>
                    {
                        // Each keystroke updates the in-progress text and re-runs auto-size, so
                        // the label widens as the typed text grows.
                        _flyingText = this._tbPhrase.Text;
                        this.DoAutoSize(true);
                    };
                }

                return _tbPhrase;
            }
        }
        #endregion

        #region public methods
        private void HideTextBox()
        {
            // Cleared before DoAutoSize so the size returns to the base preferred size instead of
            // staying wide enough for the typed text.
            _flyingText = string.Empty;


            var c = OwnerControl;
            if (c != null)
                c.Controls.Remove(_tbPhrase);
            this.DoAutoSize(true);
        }

        public override Size PreferredClientSize
        {
            get
            {
                // Example: Text measures 80x16, the typed text 120x18, and the button is 20x20;
                // the width takes the larger of the two, 120, plus 20, giving 140, and the height
                // is max(16, 18, 20) = 20.
                if (_flyingText.Length > 0)
                {
                    var c = TextRenderer.MeasureText(Text, Font);
                    var c1 = TextRenderer.MeasureText(_flyingText, Font);

                    if (c.Width < c1.Width)
                        c.Width = c1.Width;

                    if (c.Height < c1.Height)
                        c.Height = c1.Height;

                    var br = this.ButtonRectangle;

                    c.Width += br.Width;
                    if (c.Height < br.Height)
                        c.Height = br.Height;

                    return c;
                }

                return base.PreferredClientSize;
            }
        }

        protected override void OnBoundsChanged(EventArgs e)
        {
            base.OnBoundsChanged(e);
            var tb = TextBox;

            // Repositioned only while visible, so a box that is not showing is not moved on every
            // layout change.
            if (tb.Visible)
                this.ReplaceTextBox(tb);
        }

        private void ReplaceTextBox(TextBox tb)
        {
            var rc = Bounds;
            // The box covers the label minus the button's width, leaving the button clickable; for
            // example, bounds of 100 wide with a 16-wide button give an 84-wide box at the same
            // left and top.
            rc.Width = rc.Width - ButtonRectangle.Width;

            tb.SetBounds(rc.Left, rc.Top, rc.Width, this.Height, BoundsSpecified.All);
        }

        protected override void OnLabelClick(EventArgs e)
        {
            var control = this.OwnerControl;
            // Without an owner control there is nowhere to host the box, so the click does
            // nothing.
            if (control == null)
                return;

            var tb = this.TextBox;

            tb.Font = this.Font;
            this.ReplaceTextBox(tb);

            tb.Text = base.Text;
            tb.SelectAll();
            tb.Visible = true;
            // Added to the owner before Focus, because a control that has no parent cannot take
            // focus.
            control.Controls.Add(tb);
            tb.Focus();
        }

        protected override void OnDropDownIconClick(EventArgs e)
        {
            // Checks the field rather than the property so that clicking the icon does not create
            // a box that was never opened.
            if (this._tbPhrase != null)
                this.HideTextBox();

            base.OnDropDownIconClick(e);
        }

        private void OnTextBoxAccepted(EventArgs e)
        {
            if (TextBoxAccepted != null)
                TextBoxAccepted(this, e);
        }        
        #endregion
    }
}
