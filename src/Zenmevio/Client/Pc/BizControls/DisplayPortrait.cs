/*
 * Draws a user portrait inside a thin border in one of three sizes, with an optional small badge
 * over the lower right corner of the image, and raises its own Click event on a left mouse click.
 * The size properties do not resize the control themselves. SetSize maps SizeMode and
 * ShowSecondBorder to a fixed outer size, and it runs from the constructor and again at the start
 * of every paint. OnPaint draws the whole frame into an off-screen bitmap the size of the control
 * and then copies that bitmap to the screen in one call. Setting Image, BorderColor or VIPIcon
 * repaints the control at once.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using Zenmevio.Client.Resource;
using Zenmevio.Pc.Base;
namespace Zenmevio.Client.Pc.BizControls
{    
    public class DisplayPortrait: BControl
    {
        /// <summary>
        /// Null until it is set, or until the first paint stores the default portrait here.
        /// </summary>
        protected Image image;
        protected Color borderColor = Color.FromArgb(164, 170, 220);
        /// <summary>
        /// Read by SetSize and OnPaint. The setter only stores the value, so a change shows on the
        /// next paint.
        /// </summary>
        private PortraitSizeMode sizeMode = PortraitSizeMode.Size_96;
        private Boolean _showSecondBorder = true;
        private bool _useHandCursor = true;
        private Image _imageVIP;
        /// <summary>
        /// One ToolTip per control. ToolTipText binds it to this control.
        /// </summary>
        private readonly ToolTip _toolTip = new ToolTip();
        private string _toolTipText = string.Empty;

        public DisplayPortrait()
        {
          // With UserPaint and OptimizedDoubleBuffer, OnPaint does all the drawing itself.
          // SupportsTransparentBackColor allows BackColor to be transparent.
          SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
          BackColor = Color.White;
          // Applies the default Size_96 mode with the second border, so a new control starts at
          // 118 by 118.
          SetSize();
        }

        public DisplayPortrait(Image image):this()
        {
            this.image = image;
        }

        /// <summary>
        /// Maps the mode to an outer size. The 48 and 64 modes add 6 pixels, a 3 pixel margin on
        /// each side, giving 54 and 70. The 96 mode gives 102 without the second border, or 118
        /// with it, which leaves room for an extra outer frame.
        /// </summary>
        void SetSize()
        {
            if (SizeMode == PortraitSizeMode.Size_48)
                Size = new Size(54, 54);
            else if (SizeMode == PortraitSizeMode.Size_64)
                Size = new Size(70, 70);
            else
            {
                if (ShowSecondBorder)
                    Size = new Size(118, 118);
                else
                    Size = new Size(102, 102);
            }
       }

        /// <summary>The text shown when the mouse rests on the portrait.</summary>
        public string ToolTipText
        {
            get { return _toolTipText; }
            set
            {
                // Null is stored as an empty string, so the getter never returns null.
                _toolTipText = value ?? string.Empty;
                _toolTip.SetToolTip(this, _toolTipText);
            }
        }

        public Image VIPIcon
        {
            get { return _imageVIP; }
            set
            {
                // Assigning the same reference skips the repaint.
                if (_imageVIP == value) return;
                _imageVIP = value;
                Refresh();
            }
        }

        /// <summary>
        /// Cursor hover changed setting
        /// </summary>
        [Browsable(true)]
        [Description("Set the cursor while hover on this control")]
        [Category("ZENMEVIO")]
        [DefaultValue(true)]
        public bool UseHandCursor
        {
            get { return _useHandCursor; }
            set { _useHandCursor = value; }
        }

        /// <summary>
        /// Set the size of image
        /// </summary>
        [Category("ZENMEVIO")]
        [Description("Set the portrait size mode")]
        [Browsable(true)]
        [DefaultValue(PortraitSizeMode.Size_96)]
        public PortraitSizeMode SizeMode
        {
            get
            {
                return sizeMode;
            }
            set
            {
                // No resize or repaint happens here. OnPaint calls SetSize, so the new mode
                // applies the next time the control paints.
                sizeMode = value;
            }
        }

        /// <summary>
        /// Integrate portrait into this control
        /// </summary>
        [Category("ZENMEVIO")]
        [DefaultValue(null)]
        [Browsable(true)]
        [Description("Set the portrait image to be displayed!")]
        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                Refresh();
            }
        }

        /// <summary>
        /// Border color
        /// </summary>
        [Category("ZENMEVIO")]
        [Description("Set the border color of the portrait!")]
        [Browsable(true)]
        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; Refresh(); }
        }

        /// <summary>
        /// Support show the second border when size mode is Size_96
        /// </summary>
        [Category("ZENMEVIO")]
        [Browsable(true)]
        [Description("Set whether display the second border outside the image when the image sizemode set to Size_96")]
        [DefaultValue(true)]
        public Boolean ShowSecondBorder
        {
            get
            {
                return _showSecondBorder;
            }

            set
            {
                // Only stored, like SizeMode. It changes the outer size (118 or 102) and the
                // frames only in the Size_96 mode, and only on the next paint.
                _showSecondBorder = value;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {            
            // Resizing here keeps Size in step with SizeMode and ShowSecondBorder, since neither
            // property sets a size itself.
            SetSize();
            // A missing portrait is replaced by the 96 by 96 default and kept in the field, so the
            // Image getter returns it afterwards. If no default is available, nothing is drawn.
            if (image == null)
                image = ZenmevioPortrait.GetDefaultPortrait(96, 96);
            if (image == null)
                return;
            //prepare double buffer image
            using (Bitmap bBitmap = new Bitmap(this.Width, this.Height))
            {
                //get double buffer graphics
                using (Graphics bGraphic = Graphics.FromImage(bBitmap))
                {
                    // Starts from a fully transparent bitmap, so only the frames, the image and
                    // the badge cover what is already on screen when the bitmap is copied.
                    bGraphic.Clear(Color.Transparent);
                    if (SizeMode == PortraitSizeMode.Size_96)
                    {
                        if (ShowSecondBorder)
                        {
                            using (Pen outPen = new Pen(borderColor, 1))
                            {
                                // A 117 wide rectangle covers pixels 0 to 117, the full 118 pixel
                                // control. The inner frame spans 8 to 109, which leaves a 2 pixel
                                // gap around the image drawn from 11 to 106.
                                bGraphic.DrawRectangle(outPen, 0, 0, 117, 117);
                                bGraphic.DrawRectangle(outPen, 8, 8, 101, 101);
                            }
                            bGraphic.DrawImage(image, 11, 11, 96, 96);

                            if (_imageVIP != null)
                            { 
                                var rectImg = new Rectangle(11, 11, 96, 96);                            
                                // The badge keeps its own pixel size and is aligned to the bottom
                                // right corner of the image. For example, a 16 by 16 badge lands
                                // at 91,91 here, because the image rectangle ends at 107.
                                Rectangle rectVIP = new Rectangle(rectImg.Right - _imageVIP.Width, rectImg.Bottom - _imageVIP.Height, _imageVIP.Width, _imageVIP.Height);
                                bGraphic.DrawImage(_imageVIP, rectVIP);
                            }
                        }
                        else
                        {
                            using (Pen outPen = new Pen(borderColor, 1))
                            {
                                // A single frame from 0 to 101, with the image starting at 3,
                                // leaves a 2 pixel gap between frame and image on every side.
                                bGraphic.DrawRectangle(outPen, 0, 0, 101, 101);
                            }
                            bGraphic.DrawImage(image, 3, 3, 96, 96);

                            if (_imageVIP != null)
                            {
                                var rectImg = new Rectangle(3, 3, 96, 96);
                                Rectangle rectVIP = new Rectangle(rectImg.Right - _imageVIP.Width, rectImg.Bottom - _imageVIP.Height, _imageVIP.Width, _imageVIP.Height);
                                bGraphic.DrawImage(_imageVIP, rectVIP);
                            }
                        }
                    }
                    else if (SizeMode == PortraitSizeMode.Size_48)
                    {
                        using (Pen outPen = new Pen(borderColor, 1))
                        {
                            // The frame from 0 to 53 fills the 54 pixel control, and the image
                            // covers 3 to 50.
                            bGraphic.DrawRectangle(outPen, 0, 0, 53, 53);
                        }
                        bGraphic.DrawImage(image, 3, 3, 48, 48);

                        if (_imageVIP != null)
                        {
                            var rectImg = new Rectangle(3, 3, 48, 48);
                            Rectangle rectVIP = new Rectangle(rectImg.Right - _imageVIP.Width, rectImg.Bottom - _imageVIP.Height, _imageVIP.Width, _imageVIP.Height);
                            bGraphic.DrawImage(_imageVIP, rectVIP);
                        }
                    }
                    else if (SizeMode == PortraitSizeMode.Size_64)
                    {
                        using (Pen outPen = new Pen(borderColor, 1))
                        {
                            bGraphic.DrawRectangle(outPen, 0, 0, 69, 69);
                        }

                        bGraphic.DrawImage(image, 3, 3, 64, 64);

                        if (_imageVIP != null)
                        {
                            var rectImg = new Rectangle(3, 3, 64, 64);
                            Rectangle rectVIP = new Rectangle(rectImg.Right - _imageVIP.Width, rectImg.Bottom - _imageVIP.Height, _imageVIP.Width, _imageVIP.Height);
                            bGraphic.DrawImage(_imageVIP, rectVIP);
                        }                    
                    }

                }
                // The finished frame is copied in a single draw call, so the portrait appears in
                // one step.
                e.Graphics.DrawImage(bBitmap, 0, 0);
            }
        }

        /// <summary>
        /// Backs the hiding Click event below. Handlers added through a DisplayPortrait reference
        /// are stored here, not in the Click event of the base Control.
        /// </summary>
        EventHandler _click;
        /// <summary>
        /// Portrait Click event
        /// </summary>
        public new event EventHandler Click
        {
            add
            {
                _click += value;
            }

            remove
            {
                _click -= value;
            }
        }

        /// <summary>
        /// Public and hiding Control.OnClick rather than overriding it, so callers can raise the
        /// portrait's Click directly. It invokes only the handlers stored in _click.
        /// </summary>
        public void OnClick(EventArgs e)
        {
            if (_click != null)
            {
                _click(this, e);
            }
        }

        /// <summary>
        /// The cursor becomes a hand on enter and returns to Default on leave, each only while
        /// UseHandCursor is true.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            if (UseHandCursor)
            {
                this.Cursor = Cursors.Hand;
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (UseHandCursor)
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Only the left button raises the portrait's Click. Other buttons do nothing here.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                OnClick(EventArgs.Empty);
            }
        }
    }
}
