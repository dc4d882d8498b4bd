using System.Windows.Forms;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.Controls
{
    /// <summary>
    /// NumericUpDown whose edit part can be limited in length and to digits.
    /// </summary>
    public class XNumericUpDown : NumericUpDown
    {
        private int _maxLength = 32767;

        /// <summary>
        /// Most characters the user can type into the edit part.
        /// </summary>
        public int MaxLength
        {
            get { return _maxLength; }
            set
            {
                _maxLength = value;
                foreach (Control c in Controls)
                {
                    TextBox edit = c as TextBox;
                    if (edit != null)
                        edit.MaxLength = value;
                }
            }
        }

        /// <summary>
        /// Lets only digits in (ControlHelper.SetAcceptDigitOnly).
        /// </summary>
        public void SetAcceptDigitOnly()
        {
            ControlHelper.SetAcceptDigitOnly(this);
        }
    }
}
