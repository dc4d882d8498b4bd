/*
 * Keeps a WinForms Panel aligned with this element's computed layout: each size change copies the
 * element's location and size onto the panel and hides it when the size is empty, and setting
 * Visible updates the element and the panel together.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc
{
    internal class AdvPanel : ElementPanel
    {

        public Panel _panel;

        public bool Visible
        {
            get { return base.Visible; }
            set
            {
                base.Visible = value;
                _panel.Visible = value;
            }
        }

        public AdvPanel(Panel panel)
        {
            HandleMouse = false;
            this._panel = panel;
        }

        public override void OnSizeChanged(int w, int h)
        {
            base.OnSizeChanged(w, h);
            _panel.Location = _location;
            _panel.Size = _size;
            if (_size.IsEmpty)
            {
                _panel.Visible = false;
            }
            else
            {
                _panel.Visible = Visible;
            }
        }
    }
}
