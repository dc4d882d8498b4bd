/*
 * A toolbar button that works in two modes. In split mode (HasDropDownMen, on by default), it
 * hides the base image, paints its own icon and an arrow, and sets its own width. In that mode it
 * also uses ClickEx to report whether a press missed the icon. Image and HasDropDownMen both keep
 * base.Image in step: null in split mode so the base paint never draws the icon, and the stored
 * image otherwise. Mouse enter and leave toggle a hover flag and invalidate the button, so OnPaint
 * shows or hides a divider between icon and arrow.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// DropDown is true when the press fell outside the icon rectangle and false when it hit the
    /// icon.
    /// </summary>
    public class TSSBClickEventArgs : EventArgs
    {
        private bool _DropDown;
        public bool DropDown
        {
            get { return _DropDown; }
        }
        public TSSBClickEventArgs(bool dropDown)
        {
            this._DropDown = dropDown;
        }
    }

    public class ToolStripSpliteButtonEx : ToolStripButton
    {
        public event EventHandler ClickEx;

        private Image _Image;
        public Image Image
        {
            get { return this._Image; }
            // In split mode base.Image stays null so only OnPaint shows the icon.
            set { this._Image = value; base.Image = this._HasDropDownMenu ? null : this._Image; }
        }
        private Image _ImageGray;
        public Image ImageGray
        {
            get { return this._ImageGray; }
            set { this._ImageGray = value; }
        }

        private Image _ArrowImage;
        public Image ArrowImage
        {
            get { return this._ArrowImage; }
            set { this._ArrowImage = value; }
        }
        private Image _ArrowImageGray;
        public Image ArrowImageGray
        {
            get { return this._ArrowImageGray; }
            set { this._ArrowImageGray = value; }
        }

        private bool _HasDropDownMenu = true;
        public bool HasDropDownMen
        {
            get { return this._HasDropDownMenu; }
            set
            {
                this._HasDropDownMenu = value;
                base.Image = this._HasDropDownMenu ? null : this._Image;
                // Split mode turns AutoSize off because OnPaint sets Width itself; plain mode lets
                // the base size the button.
                this.AutoSize = !this._HasDropDownMenu;
            }
        }
        /// <summary>
        /// True while the pointer is over the button; OnPaint draws the divider only then.
        /// </summary>
        private bool _Hover;

        public ToolStripSpliteButtonEx()
        {
            // Starts off to match the default split mode, where OnPaint controls Width.
            this.AutoSize = false;
            this._ArrowImage = Zenmevio.Client.Pc.Properties.Resources.splitarrow;
            this._ArrowImageGray = Zenmevio.Client.Pc.Properties.Resources.splitarrowgray0;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // In plain mode the base paint alone draws the button.
            if (!this._HasDropDownMenu) return;
            if (this._Image != null && this._ArrowImage != null)
            {
                // With a 16-px icon and a 7-px arrow, Width is 33: icon at x 3 to 19, divider at x
                // 21, arrow at x 23 to 30.
                this.Width = this._Image.Width + this._ArrowImage.Width + 10;
                // When disabled, the gray images are drawn; if ImageGray is not set, the normal
                // icon is drawn instead.
                e.Graphics.DrawImage((this.Enabled || this._ImageGray == null) ? this._Image : this._ImageGray, new Rectangle(3, (this.Height - this._Image.Height) / 2, this._Image.Width, this._Image.Height));
                // The arrow is right-aligned 3 px from the edge and vertically centered one pixel
                // low; the gray arrow is placed using the normal arrow's size.
                e.Graphics.DrawImage(this.Enabled ? this._ArrowImage : this._ArrowImageGray, new Rectangle(this.Width - this._ArrowImage.Width - 3, (this.Height - this._ArrowImage.Height) / 2 + 1, this._ArrowImage.Width, this._ArrowImage.Height));

                if (this._Hover)
                {
                    using (Pen pen = new Pen(this.ForeColor))
                    {
                        // The divider sits 5 px past the icon width and runs from row 1 to Height
                        // - 1.
                        e.Graphics.DrawLine(pen, new Point(this._Image.Width + 5, 1), new Point(this._Image.Width + 5, this.Height - 1));
                    }
                }
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            this._Hover = true;
            this.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this._Hover = false;
            this.Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // ClickEx fires on mouse down rather than on click, and only when a handler is
            // attached; handlers receive EventArgs and must cast to TSSBClickEventArgs to read
            // DropDown.
            if (this.ClickEx == null) return;
            // This is the same rectangle the icon is drawn in, so a press on the arrow side or in
            // the margins reports DropDown true.
            Rectangle rect = new Rectangle(3, (this.Height - this._Image.Height) / 2, this._Image.Width, this._Image.Height);
            this.ClickEx(this, new TSSBClickEventArgs(!rect.Contains(e.Location)));
        }
    }
}
