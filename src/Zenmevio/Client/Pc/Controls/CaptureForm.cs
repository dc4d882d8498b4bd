/*
 * Lets the user pick a rectangle on a frozen, dimmed snapshot of the primary screen and copies the
 * undimmed pixels of that rectangle out. The constructor grabs the screen into originalImage,
 * makes a darkened copy in blendedImage, and stretches the borderless topmost form over the
 * primary screen, where Paint shows the darkened copy. RectTracker RT gets four delegates back
 * into this form, so it can redraw regions from either bitmap without holding them itself. Enter
 * or a left double-click with a selection fills CaptureHelper.CapturedImage and sets DialogResult
 * to OK. Escape or right-click first clears an active selection, and in the Ready state sets
 * Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Zenmevio.Client.Pc.Controls
{
	/// <summary> 
	/// Summary description for CaptureForm.
	/// </summary>
public class CaptureForm : System.Windows.Forms.Form
{
    #region òÔ³ÖòÞÆ×Ó

    /// <summary>
    /// Overlay opacity out of 255, about 39%. For a white pixel each channel becomes roughly
    /// 255*155/255 + 50*100/255, about 175, so the screen looks grey-dark.
    /// </summary>
    private byte alpha = 100;

    private byte redColor = 50;
    private byte greenColor = 50;
    private byte blueColor = 50;

    public RectTracker RT;

    private Bitmap blendedImage;
    private Bitmap originalImage;
    private System.ComponentModel.IContainer components = null;

    #endregion

    #region  ¹¹Ôìº¯Êý

    public CaptureForm()
    {
        //
        // Required for Windows Form Designer support
        //
        InitializeComponent();

        // Must run before CaptureFullScreenImage, which draws into the originalImage bitmap
        // allocated here.
        this.InitializeCapture();

        this.CaptureFullScreenImage();

        this.SetFullScreen();
    }



    private void InitializeCapture()
    {
        // Double buffering together with the empty OnPaintBackground stops flicker, since every
        // paint covers the whole client area anyway.
        this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

        // Sized to the primary screen only, so other monitors are not part of the snapshot.
        this.originalImage = new Bitmap(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
        this.RT = new RectTracker(this);
        // The tracker draws only through these callbacks, which read this form's bitmaps.
        this.RT.dlgtDrawOriginalImage = new RectTracker.DlgtDrawOriginalImage(this.DrawOriginalImage);
        this.RT.dlgtDrawBlendedBufferImage = new RectTracker.DlgtDrawBlendedBufferImage(this.DrawBlendedBufferImage);
        this.RT.dlgtDrawOriginalBufferImage = new RectTracker.DlgtDrawOriginalBufferImage(this.DrawOriginalBufferImage);
        this.RT.dlgtDrawImageToForm = new RectTracker.DlgtDrawImageToForm(this.DrawImageToForm);
    }
    #endregion

    #region ÖØÔØäÖÈ¾Ïà¹Øº¯Êý
    private void AlphaBlendImage(Bitmap toBlendImage)
    {
        using (Graphics g = Graphics.FromImage(toBlendImage))
        {
            Color color = Color.FromArgb(this.alpha, this.redColor, this.greenColor, this.blueColor);

            using (SolidBrush sb = new SolidBrush(color))
            {
                // A semi-transparent fill over the whole bitmap darkens it in place.
                g.FillRectangle(sb, new Rectangle(0, 0, toBlendImage.Width, toBlendImage.Height));
            }
        }
    }

    private void DrawBlendedIedmage(Rectangle blendedRect, Graphics g)
    {
        // The form sits at 0,0 over the screen, so form coordinates equal bitmap pixels and the
        // same rectangle serves as source and destination.
        g.DrawImage(blendedImage, blendedRect, blendedRect, GraphicsUnit.Pixel);
    }

    private void DrawOriginalImage(Rectangle originalRect, Graphics g)
    {
        if (g != null)
        {
            g.DrawImage(originalImage, originalRect, originalRect, GraphicsUnit.Pixel);
        }

        else
        {
            // Without a supplied Graphics, draws straight onto the window.
            using (Graphics temp = Graphics.FromHwnd(this.Handle))
            {
                temp.DrawImage(originalImage, originalRect, originalRect, GraphicsUnit.Pixel);
            }
        }
    }

    private void DrawBlendedBufferImage(Rectangle bufferImageRect, Graphics g)
    {
        // Moves the region to the buffer's origin; a rectangle (100,50,30,20) lands at
        // (0,0,30,20).
        g.DrawImage(blendedImage, new Rectangle(0, 0, bufferImageRect.Width, bufferImageRect.Height), bufferImageRect, GraphicsUnit.Pixel);
    }

    private void DrawOriginalBufferImage(Rectangle bufferImageRect, Point offsetPoint, Graphics g)
    {
        // Places the undimmed pixels at offsetPoint inside the buffer instead of at their screen
        // position.
        Rectangle r = new Rectangle(offsetPoint, bufferImageRect.Size);

        g.DrawImage(originalImage, r, bufferImageRect, GraphicsUnit.Pixel);
    }

    private void DrawImageToForm(Rectangle originalRect, Image bufferImage)
    {
        using (Graphics g = Graphics.FromHwnd(this.Handle))
        {
            // The reverse of the buffer methods: the buffer's top-left block of the rectangle's
            // size is written back at originalRect on the form.
            g.DrawImage(bufferImage, originalRect, new Rectangle(0, 0, originalRect.Width, originalRect.Height), GraphicsUnit.Pixel);
        }
    }

    private void CaptureFullScreenImage()
    {
        using (Graphics g = Graphics.FromImage(this.originalImage))
        {
            g.CopyFromScreen(new Point(0, 0),
                             new Point(0, 0), Screen.PrimaryScreen.Bounds.Size);

            // Cloned after the screen copy so both bitmaps start with the same pixels before only
            // the clone is dimmed.
            this.blendedImage = (Bitmap)this.originalImage.Clone();
            this.AlphaBlendImage(this.blendedImage);
        }
    }

    private void SetFullScreen()
    {
        this.SetBounds(0, 0, Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
    }
    #endregion

    #region ¶ÔÍ¼ÏñµÄ¶ÁÈ¡ºÍ²Ù×÷

    public void CaptureRectangledImage()
    {
        Rectangle normalizedRect;
        // Copied into a local because the helper takes it by ref.
        normalizedRect = new Rectangle(this.RT.TrueRect.Location, this.RT.TrueRect.Size);
        CaptureHelper.AbsNormalizeRect(ref normalizedRect);

        CaptureHelper.CapturedImage = new Bitmap(normalizedRect.Width, normalizedRect.Height);
        Graphics gs = Graphics.FromImage(CaptureHelper.CapturedImage);
        using (gs)
        {
            // Reads from originalImage, so the result is the undimmed pixels, scaled one to one
            // into the new bitmap.
            gs.DrawImage(originalImage,
                         new Rectangle(0, 0, CaptureHelper.CapturedImage.Width, CaptureHelper.CapturedImage.Height),
                         normalizedRect,
                         GraphicsUnit.Pixel);
        }
    }
    #endregion
        #region ¹²ÓÐ)
    /// <summary>
    /// Left empty to skip background erasing; Paint redraws everything.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
    }
    #endregion

    #region Ô­Ê¼±íµ¥ÏÂ
    private void CaptureForm_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
        if (e.KeyChar == (char)Keys.Escape)
        {
            if (this.RT.SelectStatus == SelectStatus.Selected)
            {
                // Repaints the last invalidated area from the dimmed bitmap to wipe the selection
                // before the tracker resets.
                using (Graphics g = Graphics.FromHwnd(this.Handle))
                {
                    g.DrawImage(this.blendedImage, this.RT.InvalidatedRect,
                                this.RT.InvalidatedRect, GraphicsUnit.Pixel);
                }
                this.RT.InitilizeTracker();
            }
            else if (this.RT.SelectStatus == SelectStatus.Ready)
            {

                // Reached only when nothing is selected, so Escape first clears a selection and
                // only a later press cancels.
                this.DialogResult = DialogResult.Cancel;
            }
        }

        if (e.KeyChar == (char)Keys.Enter)
        {
            // Enter with an empty rectangle does nothing.
            if (!this.RT.TrueRect.IsEmpty)
            {
                this.CaptureRectangledImage();
                this.DialogResult = DialogResult.OK;
            }
        }
    }

    private void CaptureForm_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Left && !this.RT.SelectionIsEmpty())
        {
            this.CaptureRectangledImage();
            this.DialogResult = DialogResult.OK;
        }
    }

    private void CaptureForm_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Right)
        {
            if (this.RT.SelectStatus == SelectStatus.Selected)
            {
                using (Graphics g = Graphics.FromHwnd(this.Handle))
                {
                    // Same clearing as for Escape; the return stops a right-click from also
                    // cancelling in the same click.
                    g.DrawImage(this.blendedImage, this.RT.InvalidatedRect,
                                this.RT.InvalidatedRect, GraphicsUnit.Pixel);
                }
                this.RT.InitilizeTracker();
                return;
            }
            else if (this.RT.SelectStatus == SelectStatus.Ready)
            {
                this.DialogResult = DialogResult.Cancel;
            }
        }
    }

    private void CaptureForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
        // Draws the full dimmed bitmap whatever the clip area is.
        e.Graphics.DrawImage(this.blendedImage, 0, 0);
    }

    private void CaptureForm_Load(object sender, System.EventArgs e)
    {
        // Brings the form forward so it receives the key presses handled above.
        this.Activate();
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.SuspendLayout();
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
        this.ClientSize = new System.Drawing.Size(242, 219);
        this.ControlBox = false;
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "CaptureForm";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        this.Text = "CaptureForm";
        this.TopMost = true;
        this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.CaptureForm_MouseDoubleClick);
        this.Paint += new System.Windows.Forms.PaintEventHandler(this.CaptureForm_Paint);
        this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.CaptureForm_MouseClick);
        this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.CaptureForm_KeyPress);
        this.Load += new System.EventHandler(this.CaptureForm_Load);
        this.ResumeLayout(false);

    }
    #endregion

    #endregion
}
}
