using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// Base of the program's dialogs: a FormEx drawn from the "Dialog" skin section, with no
    /// maximize box and no resizer unless the subclass asks for them, and a border in the colour
    /// of the "XDialog" theme style.
    /// </summary>
    public class XIMDialog : FormEx
    {
        private static readonly XDialogStyle _dialogStyle = new XDialogStyle();

        public XIMDialog()
            : base(false, XFormStyle.Dialog)
        {
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
        }

        public static XDialogStyle DialogStyle
        {
            get { return _dialogStyle; }
        }

        protected override Color BorderColor
        {
            get
            {
                Color color = _dialogStyle.BorderColor;
                return color.IsEmpty ? base.BorderColor : color;
            }
        }

        /// <summary>
        /// Shows the dialog modally, centred on the form that owns parent when that form is shown,
        /// else on the screen. The dialog is not disposed.
        /// </summary>
        public DialogResult ShowDialogCenterOnParent(IWin32Window parent)
        {
            return ControlHelper.ShowDialogCenterOnParent(this, parent, false);
        }
    }
}
