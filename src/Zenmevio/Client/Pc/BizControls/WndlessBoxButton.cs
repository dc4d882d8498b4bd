/*
 * Draws an image button without its own window, painted by its owner onto a form in either the
 * client or the non-client area. The source image is cut into an ImageList grid by
 * ThemeManager.GetImageList. The numeric value of the current BoxButtonState is used as the index
 * of the frame to draw, so the frame order in the grid must follow the enum's values. Mouse
 * handlers move the state between Normal, Hover and Pressed and either invalidate or redraw at
 * once. A Click is raised on a non-client mouse up that follows a press. Each frame is centered in
 * the control's bounds, using the size of the first frame.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Pc.Theme;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.BizControls
{
    public class WndlessBoxButton : XFormWndlessControl
    {
        /// <summary>
        /// Width and height of one frame, read from the first image in the list. All drawing uses
        /// them to center the frame.
        /// </summary>
        private int _iImageWidth;
        private int _iImageHeight;
        /// <summary>
        /// Only the TransColor setter sets this flag, and nothing clears it.
        /// </summary>
        private bool _IsTransColor = false;
        private Color _transColor;
        private ImageList _imageList;
        private BoxButtonState _state = BoxButtonState.Normal;
        public WndlessBoxButton(string imageFileName, int ColumnCount, int RowCount)
        {
            // The file is loaded here. InitClass then clones the image before slicing it.
            Image img = Image.FromFile(imageFileName);
            InitClass(img, ColumnCount, RowCount);
        }
        public Color TransColor
        {
            get
            {
                return _transColor;
            }
            set
            {
                _transColor = value;
                // Any assignment, even Color.Empty, switches every later draw to the overload that
                // takes a transparent color.
                _IsTransColor = true;
            }
        }

        public override void Dispose()
        {
            // The field is set to null after disposal so that a second Dispose call skips the
            // list.
            if (_imageList != null)
            {
                _imageList.Dispose();
                _imageList = null;
            }
        }
        void _timer_OnTick(object sender, EventArgs e)
        {
        }

        private void showTipHandler(string sText, Point pt)
        {
        }

        private void ShowToolTipText(string tooltip, Point pt)
        {
            tooltip.Equals(String.Empty);
        }
        public void HideTooltip(Point pt)
        {
            ShowToolTipText("", pt);
        }
        public void ShowTooltip(Point pt)
        {
            ShowToolTipText(this.ToolTipText, pt);
        }
        private void InitClass(Image image, int ColumnCount, int RowCount)
        {
            // A null image leaves the current image list and frame size untouched, so
            // UpdateImage(null, ...) keeps the present look.
            if (image == null)
                return;
            // The image is cloned, so the list is built from a separate Image instance and not
            // from the caller's object.
            _imageList = ThemeManager.GetImageList(image.Clone() as Image, ColumnCount, RowCount, false);
            try
            {
                // If the list is null or empty, reading Images[0] throws, and the catch below
                // falls back to a 9 by 7 frame.
                _iImageWidth = _imageList.Images[0].Width;
                _iImageHeight = _imageList.Images[0].Height;
            }
            catch
            {
                _iImageWidth = 9;
                _iImageHeight = 7;
            }
          
        }
        public WndlessBoxButton(Image image, int ColumnCount, int RowCount)
        {

            InitClass(image, ColumnCount, RowCount);
        }
        public ImageList ImageList
        {
            get
            {
                return _imageList;
            }
        }
        public void UpdateImage(Image image, int ColumnCount, int RowCount)
        {
            // Rebuilds the frames from the new image. TransColor and the current state stay as
            // they were.
            InitClass(image, ColumnCount, RowCount);
        }

        public bool Hover
        {
            get
            {
                if (_state != BoxButtonState.Hover)
                    return false;
                return true;
            }
        }
        public bool Pressed
        {
            get
            {
                if (_state != BoxButtonState.Pressed)
                    return false;
                return true;
            }
        }
        public BoxButtonState State
        {
            get
            {
                return _state;
            }
            set
            {
                BoxButtonState oldState = _state;
                _state = value;

                // Invalidates only on a real change, so assigning the same state again does not
                // cause a repaint.
                if (_state != oldState)
                {
                    Invalidate();
                }
            }
        }
        public override void OnNcPaint(Graphics g, Rectangle clipRectangle)
        {
            // Centering uses integer division. For example, Left 100, Width 20 and a frame width
            // of 9 give x = 100 + 11 / 2 = 105. Non-client drawing happens only when NonClientArea
            // is true, which mirrors OnPaint.
            Rectangle location = new Rectangle(Left + (Width - _iImageWidth) / 2, Top + (Height - _iImageHeight) / 2, _iImageWidth, _iImageHeight);
            if (!Visible || NonClientArea == false)
                return;
            if (clipRectangle.IntersectsWith(this.Rectangle))
            {
                if (_IsTransColor)
                    DrawHelper.DrawImageList(g, _imageList, (int)_state, location, _transColor);
                else
                    DrawHelper.DrawImageList(g, _imageList, (int)_state, location);
            }
        }
        public override void OnPaint(Graphics g, Rectangle clipRectangle)
        {
            try
            {
                // The same centering is used here. The try block logs any drawing error through
                // ClientLogger instead of letting it leave the paint handler.
                Rectangle location = new Rectangle(Left + (Width - _iImageWidth) / 2, Top + (Height - _iImageHeight) / 2, _iImageWidth, _iImageHeight);
                if (!Visible || NonClientArea)
                    return;
                if (clipRectangle.IntersectsWith(this.Rectangle))
                {
                    if (_IsTransColor)
                        DrawHelper.DrawImageList(g, _imageList, (int)_state, location, _transColor);
                    else
                        DrawHelper.DrawImageList(g, _imageList, (int)_state, location);
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
        public override bool OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            if (!Visible || NonClientArea)
                return false;
            {
                // The State setter invalidates only on a change. The explicit Invalidate forces a
                // repaint even when the button was already Pressed.
                State = BoxButtonState.Pressed;
                Invalidate();
            }
            return true;
        }
        public override bool OnNcMouseDown(Graphics g, Point pt, MouseButtons button)
        {

            if (!Visible)
                return false;
            // A right-button press leaves the state unchanged and reports the event as not
            // handled.
            if (button == MouseButtons.Right)
                return false;
            Rectangle location = new Rectangle(Left + (Width - _iImageWidth) / 2, Top + (Height - _iImageHeight) / 2, _iImageWidth, _iImageHeight);
            State = BoxButtonState.Pressed;
            // Draws the pressed frame at once on the supplied Graphics instead of waiting for an
            // invalidation.
            if (_IsTransColor)
                DrawHelper.DrawImageList(g, _imageList, (int)_state, location, _transColor);
            else
                DrawHelper.DrawImageList(g, _imageList, (int)_state, location);
            return true;
        }
        public override bool OnNcMouseUp(Graphics g, Point pt, MouseButtons button)
        {
            if (!Visible)
                return false;
            if (button == MouseButtons.Right)
                return false;
            // A Click is raised only when the press started on this button, which left it in the
            // Pressed state.
            if (State == BoxButtonState.Pressed)
            {
                EventArgs e = new EventArgs();

                RaiseClick(_parent, e);
                // The field is written directly, bypassing the State setter, so no Invalidate is
                // requested here.
                _state = BoxButtonState.Normal;
                return true;
            }
            return false;
        }

        public override bool OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            if (!Visible || NonClientArea)
                return false;
            // Any client move over the button sets Hover, even while it is Pressed.
            State = BoxButtonState.Hover;
            Invalidate();
            return true;
        }
        public override void OnNcMouseLeave(EventArgs e)
        {
            // Leaving the non-client area returns the button to Normal and asks for a repaint.
            State = BoxButtonState.Normal;
            Invalidate();
        }
        public override bool OnNcMouseMove(Graphics g, Point pt)
        {
            // This handler only redraws. It draws whichever frame the current state selects and
            // does not change the state; WndlessControlManager sets Hover for buttons.
            if (!Visible || !NonClientArea)
                return false;
            Rectangle location = new Rectangle(Left + (Width - _iImageWidth) / 2, Top + (Height - _iImageHeight) / 2, _iImageWidth, _iImageHeight);
            if (_IsTransColor)
                DrawHelper.DrawImageList(g, _imageList, (int)_state, location, _transColor);
            else
                DrawHelper.DrawImageList(g, _imageList, (int)_state, location);
            return true;
        }
        public override void OnMouseLeave(EventArgs e)
        {
            // Leaving the client area returns the button to Normal and asks for a repaint.
            State = BoxButtonState.Normal;
            Invalidate();
        }

    }
}
