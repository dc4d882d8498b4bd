/*
 * Clickable tile that draws a ForeImage inset by 5 pixels and frames it according to state.
 * Disabled or idle tiles get a silver inner border, hover adds a blue outer border, and selection
 * adds a 4-pixel yellow outer border. The tile inherits parent colours from BCSameWithControl, but
 * any Text is cleared, so no caption appears. Size changes recompute the three rectangles used by
 * OnPaint, and state changes call Invalidate to repaint. ResourceString and TipText are only
 * stored.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.Controls
{
    public class ResourceItemControl : BCSameWithControl
    {

        enum MouseState
        {
            MOUSELEAVE,
            MOUSEENTER,            
        }
        /// <summary>
        /// Starts at MOUSELEAVE, the enum's first value, so a new tile shows no hover outline.
        /// </summary>
        MouseState buttonState;
        private bool _Selected;
        private Rectangle imageArea;
        private System.Drawing.Image _ForeImage;
        private Rectangle outsideBorder;
        private Rectangle insideBorder;
        private string resouceString;
        private string tipText;

        public bool Selected
        {
            get { return _Selected; }
            set
            {
                // While disabled, changes to Selected are ignored and the stored value is kept.
                if (!this.Enabled)
                    return;
                _Selected = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Hides the base Select; it focuses the control and also marks it selected.
        /// </summary>
        protected new void Select()
        {
            base.Select();
            this.Selected = true;
        }

        public string ResourceString
        {
            get
            {
                return resouceString;
            }
            set
            {
                resouceString = value;
            }
        }

        public string TipText
        {
            get
            {
                return tipText;
            }
            set
            {
                tipText = value;
            }
        }
        public System.Drawing.Image ForeImage
        {
            get 
            { 
                return _ForeImage; 
            }
            set 
            {
                _ForeImage = value;
            }
        }

         /// <summary>
         /// With the default pen alignment the 4-pixel stroke is centred on the outer border, so
         /// part of it falls outside the client area.
         /// </summary>
         System.Drawing.Pen selectedPen = new System.Drawing.Pen(System.Drawing.Color.Yellow,4f);

        public ResourceItemControl() : base()
        {
            this.AdjustRectangle();
            this.Enabled = true;
            this.ForeColor = System.Drawing.Color.Gainsboro;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this.buttonState = MouseState.MOUSELEAVE;
            this.Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            this.buttonState = MouseState.MOUSEENTER;
            this.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            // The control disposes the assigned image, so an image set through ForeImage must not
            // be disposed or shared by other code.
            if (this.ForeImage != null)
            {
                this.ForeImage.Dispose();
                this.ForeImage = null;
            }
            if (this.selectedPen != null)
            {
                this.selectedPen.Dispose();
                selectedPen = null;   
            }
            base.Dispose(disposing);                       
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // Re-enabling resets the hover state, so a stale blue outline from before disabling is
            // not drawn.
            if (this.Enabled)
                this.buttonState = MouseState.MOUSELEAVE;
            this.Invalidate();           
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            AdjustRectangle();
            this.Invalidate();
        } 

        protected override void OnTextChanged(EventArgs e)
        {           
            base.OnTextChanged(e);
            // Base OnTextChanged runs first and invalidates; then the text is cleared, so the
            // inherited OnPaint, which draws only non-empty text, never draws a caption.
            this.Text = String.Empty;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The image is drawn first so the borders that follow are painted over its edges.
            if (this._ForeImage != null)
            {
                e.Graphics.DrawImage(_ForeImage, imageArea);
               
            }
            // A disabled tile shows only the inner border, even when Selected is true.
            if (!this.Enabled)
            {                
                e.Graphics.DrawRectangle(System.Drawing.Pens.Silver, insideBorder);
            }
            else if (this.Selected)
            {
                e.Graphics.DrawRectangle(System.Drawing.Pens.Silver, insideBorder);
                if (selectedPen != null)
                    e.Graphics.DrawRectangle(selectedPen, outsideBorder);
                else
                    e.Graphics.DrawRectangle(System.Drawing.Pens.Yellow, outsideBorder);
            }
            else
            {
                switch (buttonState)
                {
                    case MouseState.MOUSELEAVE:
                        e.Graphics.DrawRectangle(System.Drawing.Pens.Silver, insideBorder);
                        break;
                    case MouseState.MOUSEENTER:
                        e.Graphics.DrawRectangle(System.Drawing.Pens.Silver, insideBorder);
                        e.Graphics.DrawRectangle(System.Drawing.Pens.Blue, outsideBorder);
                        break;
                }
            }
            // Called last, so Paint event handlers draw on top of the image and borders.
            base.OnPaint(e);
        }


        /// <summary>
        /// For a 62×83 client area this gives imageArea (5,5,52,73), outsideBorder (0,0,61,82) and
        /// insideBorder (3,3,55,76). DrawRectangle covers width + 1 pixels, so the outer frame ends
        /// on the last pixel and the inner frame leaves 3-pixel gaps on every side.
        /// </summary>
        private void AdjustRectangle()
        {
            imageArea.X = imageArea.Y = 5;
            imageArea.Width = this.ClientRectangle.Width - 10;
            imageArea.Height = this.ClientRectangle.Height - 10; 

            outsideBorder.X = outsideBorder.Y = 0;
            outsideBorder.Width = this.ClientRectangle.Width - 1;
            outsideBorder.Height = this.ClientRectangle.Height - 1;

            insideBorder.X = insideBorder.Y = 3;
            insideBorder.Width = this.ClientRectangle.Width - 7;
            insideBorder.Height = this.ClientRectangle.Height - 7;
        }


    }
}
