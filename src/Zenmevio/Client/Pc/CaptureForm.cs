/*
 * Shows a borderless, topmost form the size of the primary screen, painted with a darkened copy of
 * a screenshot taken when the form is built, on which the user marks a region and then saves it,
 * accepts it or cancels. The constructor builds the toolbar and hands RT four drawing delegates,
 * then grabs the screen with BitBlt into originalImage and clones and tints it into blendedImage.
 * After that it sizes the form to the screen. Mouse-up shows the toolbar beside the selection.
 * Enter, a double-click and Send copy the selection into the static
 * CaptureFormHelper.CapturedImage and close the dialog with OK; Save writes that same static image
 * to a file and leaves the form open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using WelreTia;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Resource;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// The form owns originalImage, blendedImage and RT and releases them in Dispose, but never the
    /// crop in CaptureFormHelper.CapturedImage, which callers read after the form is gone.
    /// </summary>
    public class CaptureForm : Form
    {
        ToolTip imgButtonTip;
        ImageButton btnSave;
        ImageButton btnSend;
        ImageButton btnCancel;
        Panel pnlToolBar;
        public Zenmevio.Client.Pc.Controls.RectTracker RT = null;

        /// <summary>
        /// Tinted copy of the screenshot; Paint draws it over the whole form, and the cancel paths
        /// draw it back over RT.InvalidatedRect.
        /// </summary>
        Bitmap blendedImage;
        /// <summary>
        /// Untinted screenshot; every crop and every DrawOriginal* delegate reads from here, so the
        /// result shows the screen as it was at construction, not as it is now.
        /// </summary>
        Bitmap originalImage;

        /// <summary>
        /// Used with the colour below by AlphaBlendImage; 100 of 255 means about 39% of the grey is
        /// mixed into each pixel.
        /// </summary>
        byte alpha = 100; //threshold 0-255
        byte redColor = 50;
        byte greenColor = 50;
        byte blueColor = 50;

        /// <summary>
        /// Gap in pixels that RepositionToolBar leaves between the selection's handle offset and
        /// the toolbar.
        /// </summary>
        private int _padding = 5;
        /// <summary>
        /// Kept as a field so sFD_FileOk can read the FileName the user typed while the dialog is
        /// still open.
        /// </summary>
        SaveFileDialog sFD = null;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The order matters: InitializeComponent must create pnlToolBar before InitImageButtons
        /// fills it, and RT must exist before the mouse handlers run, because they dereference it.
        /// The screen is grabbed here, before ShowDialog makes the form visible, so the form itself
        /// is not in the screenshot.
        /// </summary>
        public CaptureForm()
        {
            InitializeComponent();

            InitializeCapture();
            InitImageButtons();

            this.MouseDown += new MouseEventHandler(CaptureForm_MouseDown);
            this.MouseUp += new MouseEventHandler(CaptureForm_MouseUp);

            CaptureFullScreenImage();
            SetFullScreen();
        }

        private void InitializeCapture()
        {
            // Double buffering, together with the empty OnPaintBackground, means nothing erases
            // the window before Paint draws blendedImage over all of it.
            this.SetStyle(ControlStyles.ResizeRedraw
               | ControlStyles.AllPaintingInWmPaint
               | ControlStyles.OptimizedDoubleBuffer, true);
            originalImage = new Bitmap(Screen.PrimaryScreen.Bounds.Width,
                     Screen.PrimaryScreen.Bounds.Height);


            // RT receives this form and four delegates that copy rectangles of originalImage or
            // blendedImage. Through these delegates alone it reaches the private bitmaps.
            RT = new Zenmevio.Client.Pc.Controls.RectTracker(this);
            RT.dlgtDrawOriginalImage = new RectTracker.DlgtDrawOriginalImage(DrawOriginalImage);
            RT.dlgtDrawBlendedBufferImage = new RectTracker.DlgtDrawBlendedBufferImage(DrawBlendedBufferImage);
            RT.dlgtDrawOriginalBufferImage = new RectTracker.DlgtDrawOriginalBufferImage(DrawOriginalBufferImage);
            RT.dlgtDrawImageToForm = new RectTracker.DlgtDrawImageToForm(DrawImageToForm);
        }

        /// <summary>
        /// Builds a hidden 105×25 toolbar holding Save, Send and Cancel at x = 0, 35 and 70. Each
        /// button's four state images are embedded resources loaded from the assembly that defines
        /// ImageButton. Any exception is swallowed, so a missing resource leaves the toolbar partly
        /// built without any message.
        /// </summary>
        private void InitImageButtons()
        {
            try
            {
                Assembly imscontrolAssembly = Assembly.GetAssembly(typeof(ImageButton));

                btnSave = new ImageButton();
                btnSend = new ImageButton();
                btnCancel = new ImageButton();
                imgButtonTip = new ToolTip();

                this.pnlToolBar.SuspendLayout();
                this.pnlToolBar.Controls.Add(this.btnSave);
                this.pnlToolBar.Controls.Add(this.btnSend);
                this.pnlToolBar.Controls.Add(this.btnCancel);
                this.pnlToolBar.Location = new System.Drawing.Point(100, 200);
                this.pnlToolBar.Size = new System.Drawing.Size(105, 25);
                this.pnlToolBar.Visible = false;

                this.btnSave.NormalBackgroundImage = ResourceHelper.GetResImage(imscontrolAssembly,
                    "Zenmevio.Client.Pc.Resource.CaptureScreen.save_normal.png");
                this.btnSave.HoverBackgroundImage = ResourceHelper.GetResImage(imscontrolAssembly,
                    "Zenmevio.Client.Pc.Resource.CaptureScreen.save_hover.png");
                this.btnSave.PushedBackgroundImage = ResourceHelper.GetResImage(imscontrolAssembly,
                    "Zenmevio.Client.Pc.Resource.CaptureScreen.save_pushed.png");
                this.btnSave.DisableDackgroundImage = ResourceHelper.GetResImage(imscontrolAssembly,
                    "Zenmevio.Client.Pc.Resource.CaptureScreen.save_disable.png");
                this.btnSave.AutoSizeToImage = true;
                this.btnSave.Location = new Point(0, 0);
                this.btnSave.MouseClick += new MouseEventHandler(btnSave_MouseClick);
                this.imgButtonTip.SetToolTip(this.btnSave, StringTable.CaptureForm.SaveButtonTip);

                this.btnSend.NormalBackgroundImage = ResourceHelper.GetResImage(imscontrolAssembly,
                    "Zenmevio.Client.Pc.Resource.CaptureScreen.send_normal.png");
                this.btnSend.HoverBackgroundImage = ResourceHelper.GetResImage(imscontrolAssembly,
                    "Zenmevio.Client.Pc.Resource.CaptureScreen.send_hover.png");
                this.btnSend.PushedBackgroundImage = ResourceHelper.GetResImage(imscontrolAssembly,
                    "Zenmevio.Client.Pc.Resource.CaptureScreen.send_pushed.png");
                this.btnSend.DisableDackgroundImage = ResourceHelper.GetResImage(imscontrolAssembly,
                    "Zenmevio.Client.Pc.Resource.CaptureScreen.send_disable.png");
                this.btnSend.AutoSizeToImage = true;
                this.btnSend.Location = new Point(35, 0);
                this.btnSend.MouseClick += new MouseEventHandler(btnSend_MouseClick);
                this.imgButtonTip.SetToolTip(this.btnSend, StringTable.CaptureForm.SendButtonTip);

                this.btnCancel.NormalBackgroundImage = ResourceHelper.GetResImage(imscontrolAssembly,
                    "Zenmevio.Client.Pc.Resource.CaptureScreen.cancel_normal.png");
                this.btnCancel.HoverBackgroundImage = ResourceHelper.GetResImage(imscontrolAssembly,
                    "Zenmevio.Client.Pc.Resource.CaptureScreen.cancel_hover.png");
                this.btnCancel.PushedBackgroundImage = ResourceHelper.GetResImage(imscontrolAssembly,
                    "Zenmevio.Client.Pc.Resource.CaptureScreen.cancel_pushed.png");
                this.btnCancel.DisableDackgroundImage = ResourceHelper.GetResImage(imscontrolAssembly,
                    "Zenmevio.Client.Pc.Resource.CaptureScreen.cancel_disable.png");
                this.btnCancel.AutoSizeToImage = true;
                this.btnCancel.Location = new Point(70, 0);
                this.btnCancel.MouseClick += new MouseEventHandler(btnCancel_MouseClick);
                this.imgButtonTip.SetToolTip(this.btnCancel, StringTable.CaptureForm.CancelButtonTip);                
                this.pnlToolBar.ResumeLayout(false);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only a left click with RT.SelectionIsEmpty() false does anything. The crop is taken
        /// before the dialog opens, so sFD_FileOk's size check and the saved file both use the
        /// current selection.
        /// </summary>
        private void btnSave_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && !RT.SelectionIsEmpty())
            {
                CaptureRectangledImage();

                using (sFD = new SaveFileDialog())
                {
                    sFD.OverwritePrompt = true;
                    sFD.AddExtension = false;
                    sFD.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                    sFD.DefaultExt = ".png";
                    // The suggested name sits on the desktop, is passed through
                    // DirectoryHelper.GetUniqueFileName, and is shown without folder or extension;
                    // AddExtension is off, so the switch below appends one.
                    string defaultFileName = Path.Combine(sFD.InitialDirectory, StringTable.CaptureForm.DefaultSaveFileName + ".png");
                    string uniqueFileName = DirectoryHelper.GetUniqueFileName(defaultFileName);
                    sFD.FileName = Path.GetFileNameWithoutExtension(uniqueFileName);
                    sFD.Filter = "PNG文件 (*.png)|*.png|BMP文件 (*.bmp)|*.bmp|JPEG文件 (*.jpg;*.jpeg)|*.JPG";
                    // FileOk fires before the dialog closes; setting Cancel there keeps the dialog
                    // open, which is how the disk-space check refuses a save.
                    sFD.FileOk += new CancelEventHandler(sFD_FileOk);

                    if (sFD.ShowDialog(this) == DialogResult.OK)
                    {
                        // FilterIndex is 1-based and follows the order of the Filter string. For
                        // example, with the JPEG filter, "…\capture" ends in neither ".jpg" nor
                        // ".jpeg", so it becomes "…\capture.JPG", while "…\capture.jpeg" is kept
                        // as it is.
                        switch (sFD.FilterIndex)
                        {
                            case 1:
                                if (sFD.FileName.Substring(sFD.FileName.Length - 4).ToLower() != ".png")
                                {
                                    sFD.FileName = sFD.FileName + ".png";
                                }
                                break;
                            case 2:
                                if (sFD.FileName.Substring(sFD.FileName.Length - 4).ToLower() != ".bmp")
                                {
                                    sFD.FileName = sFD.FileName + ".bmp";
                                }
                                break;
                            case 3:
                                if (sFD.FileName.Substring(sFD.FileName.Length - 4).ToLower() != ".jpg" && sFD.FileName.Substring(sFD.FileName.Length - 5).ToLower() != ".jpeg")
                                {

                                    sFD.FileName = sFD.FileName + ".JPG";
                                }
                                break;
                            default:
                                // Any other index gets DefaultExt, so the file ends in ".png".
                                sFD.FileName = sFD.FileName + sFD.DefaultExt;
                                break;
                        }

                        try
                        {
                            // The chosen filter, which also fixed the extension above, decides
                            // whether PNG, BMP or JPEG is written.
                            CaptureFormHelper.CapturedImage.Save(sFD.FileName, sFD.FilterIndex == 2 ? ImageFormat.Bmp : sFD.FilterIndex == 3 ? ImageFormat.Jpeg : ImageFormat.Png);
                        }
                        catch (Exception ex)
                        {
                            // A failed write is logged and reported, and the capture form stays
                            // open so the user can try again.
                            ClientLogger.WriteException(ex);
                            MessageBox.Show("保存" + sFD.FileName + "失败。");
                        }
                    }
                }
            }
        }
             

        /// <summary>
        /// Estimates the file size as an uncompressed 32-bit image, width × height × 4 bytes, and
        /// compares it with the free space reported by GetDiskFreeSpaceEx. With a null root path,
        /// that call queries the disk of the current directory. For example, an 800×600 crop needs
        /// 1,920,000 bytes; if no more than that is free, a message box appears and the dialog
        /// stays open. If the API call returns 0, the dialog is cancelled with no message.
        /// </summary>
        private void sFD_FileOk(object sender, CancelEventArgs e)
        {
            int imgSize = 0;
            long lpFreeBytesAvailable = 0;
            long lpTotalNumberOfBytes = 0;
            long lpTotalNumberOfFreeBytes = 0;

            if (CaptureForm.GetDiskFreeSpaceEx(null, out lpFreeBytesAvailable, out lpTotalNumberOfBytes, out lpTotalNumberOfFreeBytes) != 0)
            {
                
                using (Bitmap saveImage = new Bitmap(CaptureFormHelper.CapturedImage))
                {
                    Rectangle startRect = new Rectangle(0, 0, saveImage.Width, saveImage.Height);
                    BitmapData startData = saveImage.LockBits(startRect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    imgSize = saveImage.Width * saveImage.Height * 4;
                    saveImage.UnlockBits(startData);
                }


                if (imgSize >= lpFreeBytesAvailable)
                {

                    e.Cancel = true;
                    XIMDialog msgBox = new ZenmevioMessageBox(null, string.Format(StringTable.CaptureForm.DiskFreeSpaceInsufficient, sFD.FileName), MessageBoxButtons.OK, MessageBoxIcon.Question);
                    msgBox.TopMost = true;
                    msgBox.StartPosition = FormStartPosition.CenterParent;
                    msgBox.ShowDialog();
                    msgBox.Close();

                }
                else
                {
                    e.Cancel = false;
                }
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Binds the ANSI export. A nonzero return means success, and the out values are in bytes;
        /// the first one is the space available to the calling user.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetDiskFreeSpaceExA")]
        public static extern int GetDiskFreeSpaceEx(string lpRootPathName, out long lpFreeBytesAvailable, out long lpTotalNumberOfBytes, out long lpTotalNumberOfFreeBytes);
  
        /// <summary>
        /// Setting DialogResult closes the modal form, and CaptureFormHelper.CaptureImage then
        /// returns true with the crop already stored.
        /// </summary>
        private void btnSend_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && !RT.SelectionIsEmpty())
            {
                CaptureRectangledImage();
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Cancel works in two stages. If RT.SelectStatus is Finished, it paints blendedImage back
        /// over RT.InvalidatedRect, calls RT.InitilizeTracker, hides the toolbar and keeps the form
        /// open. If it is NotStarted, it closes the form with Cancel. Any other status does
        /// nothing. Escape and a right-click repeat the same logic.
        /// </summary>
        private void btnCancel_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (RT.SelectStatus == Zenmevio.Client.Pc.Controls.SelectStatus.Finished)
                {
                    using (Graphics g = Graphics.FromHwnd(this.Handle))
                    {
                        g.DrawImage(blendedImage, RT.InvalidatedRect, RT.InvalidatedRect, GraphicsUnit.Pixel);
                    }
                    RT.InitilizeTracker();
                    pnlToolBar.Visible = false;
                }
                else if (RT.SelectStatus == Zenmevio.Client.Pc.Controls.SelectStatus.NotStarted)
                {
                    this.DialogResult = DialogResult.Cancel;
                }
            }
        }

        /// <summary>
        /// A left press hides the toolbar; MouseUp decides whether it comes back.
        /// </summary>
        private void CaptureForm_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                pnlToolBar.Visible = false;
            }
        }

        /// <summary>
        /// Runs for any button. The toolbar is placed and shown only while RT.SelectionIsEmpty() is
        /// false.
        /// </summary>
        private void CaptureForm_MouseUp(object sender, MouseEventArgs e)
        {
            if (!RT.SelectionIsEmpty())
            {
                RepositionToolBar();
                pnlToolBar.Visible = true;
            }
            else
            {
                pnlToolBar.Visible = false;
            }
        }

        /// <summary>
        /// Tries five spots in order: to the right of the selection, aligned with its bottom; below
        /// it, aligned with its right edge; above it, aligned right; to its left, aligned with its
        /// bottom; and finally inside its bottom-right corner. Each outside test adds
        /// RectTracker.HandleOffsetX or HandleOffsetY and _padding. For example, on a 1920-wide
        /// working area, with the selection's right edge at 1700 and a 105-wide panel, the first
        /// spot holds while 1700 + HandleOffsetX + 5 + 105 &lt; 1920.
        /// </summary>
        private void RepositionToolBar()
        {
            if (RT.TrueRect.Right + RectTracker.HandleOffsetX + _padding + pnlToolBar.Width < Screen.PrimaryScreen.WorkingArea.Width) //first position (pnlToolbar is at the bottom of rightside of the rect)
            {
                // When the selection's bottom passes the working area's bottom, for instance by
                // reaching over the taskbar, the toolbar's bottom is pinned to the working area
                // instead.
                if (RT.TrueRect.Bottom < Screen.PrimaryScreen.WorkingArea.Bottom)
                {
                    pnlToolBar.Location = new Point(RT.TrueRect.Right + RectTracker.HandleOffsetX + _padding, RT.TrueRect.Bottom - pnlToolBar.Height);
                }
                else
                {
                    pnlToolBar.Location = new Point(RT.TrueRect.Right + RectTracker.HandleOffsetX + _padding, Screen.PrimaryScreen.WorkingArea.Bottom - pnlToolBar.Height);
                }
            }
            else if (RT.TrueRect.Bottom + RectTracker.HandleOffsetY + _padding + pnlToolBar.Height < Screen.PrimaryScreen.WorkingArea.Height) // second position (pnlToolbar is at the right of the bottomside of the rect)
            {
                // If the selection's right edge passes the working area's right edge, the toolbar
                // is pinned against the working area's right edge.
                if (RT.TrueRect.Right <= Screen.PrimaryScreen.WorkingArea.Right)
                {
                    pnlToolBar.Location = new Point(RT.TrueRect.Right - pnlToolBar.Width, RT.TrueRect.Bottom + RectTracker.HandleOffsetY + _padding);
                }
                else
                {
                    pnlToolBar.Location = new Point(Screen.PrimaryScreen.WorkingArea.Right - pnlToolBar.Width, RT.TrueRect.Bottom + RectTracker.HandleOffsetY + _padding);
                }
            }
            else if (RT.TrueRect.Top - RectTracker.HandleOffsetY - _padding - pnlToolBar.Height > Screen.PrimaryScreen.WorkingArea.Top) // third position (pnlToolbar is at top of the rightside of the rect)
            {
                if (RT.TrueRect.Right <= Screen.PrimaryScreen.WorkingArea.Right)
                {
                    pnlToolBar.Location = new Point(RT.TrueRect.Right - pnlToolBar.Width, RT.TrueRect.Top - RectTracker.HandleOffsetY - _padding - pnlToolBar.Height);
                }
                else
                {
                    pnlToolBar.Location = new Point(Screen.PrimaryScreen.WorkingArea.Right - pnlToolBar.Width, RT.TrueRect.Top - RectTracker.HandleOffsetY - _padding - pnlToolBar.Height);
                }
            }
            else if (RT.TrueRect.Left - RectTracker.HandleOffsetX - _padding - pnlToolBar.Width > Screen.PrimaryScreen.WorkingArea.Left) // fourth position (pnlToolbar is at left of the bottomside of the rect)
            {
                pnlToolBar.Location = new Point(RT.TrueRect.Left - RectTracker.HandleOffsetX - _padding - pnlToolBar.Width, RT.TrueRect.Bottom - pnlToolBar.Height);
            }
            else //last position (pnlToolbar is at inside of the rectangle)
            {
                if (RT.TrueRect.Right <= Screen.PrimaryScreen.WorkingArea.Right)
                {
                    pnlToolBar.Location = new Point(RT.TrueRect.Right - RectTracker.HandleOffsetX - pnlToolBar.Width, RT.TrueRect.Bottom - RectTracker.HandleOffsetY - pnlToolBar.Height);
                }
                else
                {
                    pnlToolBar.Location = new Point(Screen.PrimaryScreen.WorkingArea.Right - RectTracker.HandleOffsetX - pnlToolBar.Width, RT.TrueRect.Bottom - RectTracker.HandleOffsetY - pnlToolBar.Height);
                }
            }
        }

        /// <summary>
        /// Fills the whole bitmap with a translucent colour. Graphics composites by SourceOver by
        /// default, so each pixel is mixed with the colour, not replaced by it.
        /// </summary>
        private void AlphaBlendImage(Bitmap toBlendImage)
        {
            using (Graphics graphic = Graphics.FromImage(toBlendImage))
            {
                // With alpha 100 and grey 50, a white channel of 255 becomes about 255 − (255 −
                // 50) × 100 / 255 ≈ 175, and a black channel of 0 becomes about 20.
                Color alphaColor = Color.FromArgb(alpha, redColor, greenColor, blueColor);
                using (SolidBrush b = new SolidBrush(alphaColor))
                {
                    graphic.FillRectangle(b,
                       new Rectangle(0, 0, toBlendImage.Width, toBlendImage.Height));
                }
            }
        }

        private void DrawBlendedImage(Rectangle blendedRect, Graphics g)
        {
            g.DrawImage(blendedImage, blendedRect, blendedRect, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Source and destination rectangles are the same. The form is placed at the screen origin
        /// with the screenshot's size, so image pixels map 1:1 onto the window. A null g draws
        /// straight onto the window through its handle.
        /// </summary>
        private void DrawOriginalImage(Rectangle originalRect, Graphics g)
        {
            if (g == null) //no graphics param
            {
                using (Graphics myGraphics = Graphics.FromHwnd(this.Handle))
                {
                    myGraphics.DrawImage(originalImage, originalRect, originalRect, GraphicsUnit.Pixel);
                }
            }
            else
            {
                g.DrawImage(originalImage, originalRect, originalRect, GraphicsUnit.Pixel);
            }

        }

        /// <summary>
        /// Copies bufferImageRect from blendedImage to the origin of g, so buffer coordinates are
        /// relative to that rectangle.
        /// </summary>
        private void DrawBlendedBufferImage(Rectangle bufferImageRect, Graphics g)
        {
            g.DrawImage(blendedImage,
                new Rectangle(0, 0, bufferImageRect.Width, bufferImageRect.Height),
                bufferImageRect, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Copies bufferImageRect from originalImage into g at offsetPoint, letting RT place the
        /// untinted pixels anywhere in its buffer.
        /// </summary>
        private void DrawOriginalBufferImage(Rectangle bufferImageRect, Point offsetPoint, Graphics g)
        {
            Rectangle realRect = new Rectangle(offsetPoint, bufferImageRect.Size);
            g.DrawImage(originalImage, realRect, bufferImageRect, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Copies the top-left originalRect.Size area of bufferImage onto the window at
        /// originalRect. It pairs with the buffer delegates above, which write starting at a
        /// buffer's origin.
        /// </summary>
        private void DrawImageToForm(Rectangle originalRect, Image bufferImage)
        {
            using (Graphics myGraphics = Graphics.FromHwnd(this.Handle))
            {
                myGraphics.DrawImage(bufferImage,
                    originalRect, new Rectangle(0, 0, originalRect.Width, originalRect.Height), GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// The clone is taken before tinting, so originalImage keeps the true pixels used for
        /// cropping.
        /// </summary>
        private void CaptureFullScreenImage()
        {
            originalImage = CaptureFullScreen();
            blendedImage = (Bitmap)originalImage.Clone();
            AlphaBlendImage(blendedImage);
        }
       

        #region PInvoke
        [DllImport("gdi32.dll")]
        static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight,
           IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);
        #endregion

        /// <summary>
        /// StartPosition is Manual in InitializeComponent, so these bounds place the form over the
        /// primary screen.
        /// </summary>
        private void SetFullScreen()
        {
            this.SetBounds(0, 0,
                Screen.PrimaryScreen.Bounds.Width,
                Screen.PrimaryScreen.Bounds.Height);
        }

        /// <summary>
        /// Copies RT.TrueRect, clipped to the primary screen by AbsNormalizeRect, from
        /// originalImage into a new bitmap of the same size. The previous CapturedImage is disposed
        /// first, so repeated saves or sends do not keep old crops alive.
        /// </summary>
        public void CaptureRectangledImage()
        {
            Rectangle realRect;
            realRect = new Rectangle(RT.TrueRect.Location, RT.TrueRect.Size);
            CaptureFormHelper.AbsNormalizeRect(ref realRect);
            if (CaptureFormHelper.CapturedImage != null)
            {
                CaptureFormHelper.CapturedImage.Dispose();
                CaptureFormHelper.CapturedImage = null;
            }
            CaptureFormHelper.CapturedImage = new Bitmap(realRect.Width, realRect.Height);
            using (Graphics g = Graphics.FromImage(CaptureFormHelper.CapturedImage))
            {
                g.DrawImage(originalImage,
                    new Rectangle(0, 0, CaptureFormHelper.CapturedImage.Width, CaptureFormHelper.CapturedImage.Height),
                    realRect,
                    GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// Left empty on purpose: Paint covers the whole client area, so erasing first would only
        /// flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //no need to paint backforund
        }

        /// <summary>
        /// Returning true marks F1 as handled, so it goes no further than here.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            if (keyData == Keys.F1)
            {
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);

        }

        /// <summary>
        /// Escape follows the same two-stage cancel as the Cancel button.
        /// </summary>
        private void CaptureForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)(Keys.Escape))
            {
                if (RT.SelectStatus == Zenmevio.Client.Pc.Controls.SelectStatus.Finished)
                {
                    using (Graphics g = Graphics.FromHwnd(this.Handle))
                    {
                        g.DrawImage(blendedImage, RT.InvalidatedRect, RT.InvalidatedRect, GraphicsUnit.Pixel);
                    }
                    RT.InitilizeTracker();
                    pnlToolBar.Visible = false;
                }
                else if (RT.SelectStatus == Zenmevio.Client.Pc.Controls.SelectStatus.NotStarted)
                {
                    this.DialogResult = DialogResult.Cancel;
                }
            }
            // Enter accepts whenever TrueRect is not Rectangle.Empty. It checks the rectangle
            // directly instead of calling RT.SelectionIsEmpty() as the other accept paths do.
            if (e.KeyChar == (char)(Keys.Enter))
            {
                if (!RT.TrueRect.IsEmpty)
                {
                    CaptureRectangledImage();
                    this.DialogResult = DialogResult.OK;
                }
            }
        }

        /// <summary>
        /// A left double-click accepts under the same test as the Send button.
        /// </summary>
        private void CaptureForm_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && !RT.SelectionIsEmpty())
            {
                CaptureRectangledImage();
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// A right-click runs the same two-stage cancel as the Cancel button and Escape.
        /// </summary>
        private void CaptureForm_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (RT.SelectStatus == Zenmevio.Client.Pc.Controls.SelectStatus.Finished)
                {
                    using (Graphics g = Graphics.FromHwnd(this.Handle))
                    {
                        g.DrawImage(blendedImage, RT.InvalidatedRect, RT.InvalidatedRect, GraphicsUnit.Pixel);
                    }
                    RT.InitilizeTracker();
                    pnlToolBar.Visible = false;
                }
                else if (RT.SelectStatus == Zenmevio.Client.Pc.Controls.SelectStatus.NotStarted)
                {
                    this.DialogResult = DialogResult.Cancel;
                }
            }
        }

        /// <summary>
        /// Draws the whole tinted screenshot at 1:1 from the form's origin.
        /// </summary>
        private void CaptureForm_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawImage(blendedImage, 0, 0);
        }

        private void CaptureForm_Load(object sender, EventArgs e)
        {
            // Activating the form gives it the keyboard focus that the Escape and Enter handling
            // in KeyPress needs.
            this.Activate();
            pnlToolBar.Visible = false;
        }

        /// <summary>
        /// 拍摄全屏
        /// </summary>
        /// <returns></returns>
        public static Bitmap CaptureFullScreen()
        {
            // A Graphics for window handle zero draws on the whole screen. The bitmap is created
            // from that Graphics so its resolution matches, and BitBlt copies the primary screen's
            // area from the origin into it. Each HDC is released before its Graphics is disposed,
            // because a Graphics cannot be used or disposed properly while its HDC is checked out.
            Graphics g1 = Graphics.FromHwnd(IntPtr.Zero);
            Bitmap temp = new Bitmap(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height, g1);
            Graphics g2 = Graphics.FromImage(temp);
            IntPtr dc1 = g1.GetHdc();
            IntPtr dc2 = g2.GetHdc();
            BitBlt(dc2, 0, 0, temp.Width, temp.Height, dc1, 0, 0, 1087111200);
            g2.ReleaseHdc(dc2);
            g1.ReleaseHdc(dc1);
            g2.Dispose();
            g1.Dispose();
            return temp;
        }

        /// <summary>
        /// The bitmaps and RT are released whether or not disposing is true. CapturedImage is left
        /// untouched so the crop outlives the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (RT != null)
            {
                RT.Dispose();
            }
            if (originalImage != null)
            {
                originalImage.Dispose();
            }
            if (blendedImage != null)
            {
                blendedImage.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlToolBar = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // pnlToolBar
            // 
            this.pnlToolBar.BackColor = System.Drawing.Color.Transparent;
            this.pnlToolBar.Location = new System.Drawing.Point(46, 39);
            this.pnlToolBar.Name = "pnlToolBar";
            this.pnlToolBar.Size = new System.Drawing.Size(149, 53);
            this.pnlToolBar.TabIndex = 0;
            // 
            // CaptureForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(242, 219);
            this.ControlBox = false;
            this.Controls.Add(this.pnlToolBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CaptureForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "CaptureForm";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.CaptureForm_Load);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.CaptureForm_MouseClick);
            this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.CaptureForm_MouseDoubleClick);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.CaptureForm_KeyPress);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.CaptureForm_Paint);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
