/*
 * Holds the text, colour and font of one run as plain settable state, with no validation beyond
 * null text.
 */
using System.Drawing;

namespace Zenmevio.Client.Pc.WndlessControls
{
    /// <summary>
    /// One piece of a WndlessLabel's text. Color.Transparent and a null font take the label's.
    /// </summary>
    public class LabelExItem
    {
        private string _text;
        private Color _foreColor;
        private Font _font;

        public LabelExItem(string text, Color foreColor, Font font)
        {
            // Null text is stored as empty here and in the Text setter, so Text never returns null
            // and readers need no null check.
            _text = text ?? string.Empty;
            _foreColor = foreColor;
            _font = font;
        }

        public string Text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; }
        }

        public Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        public Font Font
        {
            get { return _font; }
            set { _font = value; }
        }
    }
}
