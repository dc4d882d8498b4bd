using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// The contact card at the right of a one-to-one chat: the portrait in a frame, the VIP mark
    /// on its corner and the contact's mobile and service numbers below it. A left click on the
    /// portrait raises PictureMouseClick (Tag holds the contact's uri); a right click opens
    /// DropDown.
    /// </summary>
    public class ContactInfoControl : Control
    {
        private const int PortraitSize = 120;
        private const int PortraitTop = 6;

        private Contact _contact;
        private Image _image;
        private Image _vipImage;
        private Color _borderColor = Color.Gray;
        private string _mobileNo = string.Empty;
        private string _number = string.Empty;
        private string _toolTipText = string.Empty;
        private ContextMenuStrip _dropDown;
        private IFrameworkWindow _framework;
        private readonly ToolTip _toolTip = new ToolTip();

        public event EventHandler<MouseEventArgs> PictureMouseClick;

        public ContactInfoControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
        }

        /// <summary>The contact shown; its portrait and uri (as Tag) come with it.</summary>
        [Browsable(false)]
        public Contact Contact
        {
            get { return _contact; }
            set
            {
                _contact = value;
                this.Tag = value == null ? null : value.Uri.Raw;
                if (value != null)
                {
                    _image = value.PersonalInfo.Portrait;
                    ToolTipText = value.DisplayName;
                }
                Invalidate();
            }
        }

        public Image Image
        {
            get { return _image; }
            set { _image = value; Invalidate(); }
        }

        public Image VIPImage
        {
            get { return _vipImage; }
            set { _vipImage = value; Invalidate(); }
        }

        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; Invalidate(); }
        }

        public string MobileNo
        {
            get { return _mobileNo; }
            set { _mobileNo = value ?? string.Empty; Invalidate(); }
        }

        public string FetionNo
        {
            get { return _number; }
            set { _number = value ?? string.Empty; Invalidate(); }
        }

        public string ToolTipText
        {
            get { return _toolTipText; }
            set
            {
                _toolTipText = value ?? string.Empty;
                _toolTip.SetToolTip(this, _toolTipText);
            }
        }

        public ContextMenuStrip DropDown
        {
            get { return _dropDown; }
            set { _dropDown = value; }
        }

        public IFrameworkWindow Framwork
        {
            get { return _framework; }
            set { _framework = value; }
        }

        private Rectangle PortraitRect
        {
            get { return new Rectangle((Width - PortraitSize) / 2, PortraitTop, PortraitSize, PortraitSize); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle rect = PortraitRect;
            if (_image != null)
            {
                e.Graphics.DrawImage(_image, rect);
            }
            using (Pen pen = new Pen(_borderColor))
            {
                e.Graphics.DrawRectangle(pen, rect.X - 1, rect.Y - 1, rect.Width + 1, rect.Height + 1);
            }
            if (_vipImage != null)
            {
                e.Graphics.DrawImage(_vipImage, rect.Right - _vipImage.Width, rect.Bottom - _vipImage.Height, _vipImage.Width, _vipImage.Height);
            }
            int y = rect.Bottom + 6;
            TextRenderer.DrawText(e.Graphics, _mobileNo, Font, new Rectangle(0, y, Width, Font.Height + 2), ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis);
            TextRenderer.DrawText(e.Graphics, _number, Font, new Rectangle(0, y + Font.Height + 4, Width, Font.Height + 2), ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Right && _dropDown != null)
            {
                _dropDown.Show(this, e.Location);
            }
            else if (e.Button == MouseButtons.Left && PortraitRect.Contains(e.Location) && PictureMouseClick != null)
            {
                PictureMouseClick(this, e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _toolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
