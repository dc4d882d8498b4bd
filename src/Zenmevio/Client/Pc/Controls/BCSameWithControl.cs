/*
 * UserControl that copies its parent's BackColor and BackgroundImage, keeping them in step through
 * the parent-changed events. It draws its own Text horizontally centred, 2 pixels from the top.
 * Drawing uses a cached brush whose colour is refreshed on each paint, and double buffering is
 * enabled for the Invalidate-driven repaints.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;

namespace Zenmevio.Client.Pc.Controls
{
    /// <summary>
    /// 用于创建样式与其同级的控件
    /// </summary>
    public class BCSameWithControl :UserControl
    {
        System.Drawing.SolidBrush backColorBrush;
        System.Drawing.SolidBrush foreColorBrush;

        public BCSameWithControl()
        {
            this.DoubleBuffered = true;
            this.backColorBrush = new System.Drawing.SolidBrush(this.BackColor);
            this.foreColorBrush = new System.Drawing.SolidBrush(this.ForeColor);           
        }

        /// <summary>
        /// Both brushes are freed whatever the disposing flag is. They are then nulled so that a
        /// repeated Dispose skips them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.backColorBrush != null)
            {
                backColorBrush.Dispose();
                backColorBrush = null;
            }
            if (this.foreColorBrush != null)
            {
                foreColorBrush.Dispose();
                foreColorBrush = null;
            }
            base.Dispose(disposing);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();

            // Copies the parent's colour as an explicit value once the control exists, and keeps
            // the cached brush matching it.
            this.BackColor = this.Parent.BackColor;
            this.backColorBrush.Color = this.BackColor;

            this.BackgroundImage = this.Parent.BackgroundImage;
        }

        protected override void OnParentBackColorChanged(EventArgs e)
        {
            base.OnParentBackColorChanged(e);
            this.BackColor = this.Parent.BackColor;
            this.backColorBrush.Color = this.BackColor;
        }

        protected override void OnParentBackgroundImageChanged(EventArgs e)
        {
            base.OnParentBackgroundImageChanged(e);
            this.BackgroundImage = this.Parent.BackgroundImage;
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The image is cleared before the base paints, so the background is filled with
            // BackColor only. A parent image change copies the image back, and the next paint
            // clears it again.
            this.BackgroundImage = null;
            base.OnPaintBackground(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Empty text draws nothing. In the default 62-pixel width, text measuring 40 pixels
            // starts at x = (62 - 40) / 2 = 11; text wider than the control gets a negative x and
            // is clipped on both sides.
            if (this.Text.Length > 0)
            {
                System.Drawing.Size textSize = e.Graphics.MeasureString(this.Text,
                    this.Font).ToSize();
                this.foreColorBrush.Color = this.ForeColor;
                e.Graphics.DrawString(this.Text,
                    this.Font,
                    this.foreColorBrush,
                    (this.ClientRectangle.Width - textSize.Width) / 2,
                    2
                    );
            }
        }
        // 
        // BCSameWithControl
        // 
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "BCSameWithControl";
            this.Size = new System.Drawing.Size(62, 83);
            this.ResumeLayout(false);

        }
    }
}
