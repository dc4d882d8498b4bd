/*
 * Paints an address-book contact card as a fixed-size user control. Update stores the object only
 * if it is an AddressBookContact and then invalidates, so every repaint uses that stored contact.
 * OnPaintBackground stretches the theme's title image over the whole client area and fills an
 * inner Snow-coloured panel. OnPaint then calls Draw, which places the portrait at the top right
 * and stacks label/value rows downward from a running position. When no contact is stored, only
 * the background is painted.
 */
using System;
using System.Windows.Forms;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Utils.Win32;
using System.Drawing;
using System.Drawing.Imaging;
using WelreTia;
using Zenmevio.Client.Pc.Theme;
namespace Zenmevio.Client.Pc
{
    class addressBook_tip_widget : UserControl
    {

        #region constructor & destructor

        public addressBook_tip_widget(IFrameworkWindow iframe)
        {
            // The whole card is repainted on every Invalidate, and double buffering keeps that
            // repaint from flickering.
            this.DoubleBuffered = true;
            System.Reflection.Assembly thisExe = System.Reflection.Assembly.GetAssembly(typeof(addressBook_tip_widget));
            // The image is loaded from this assembly's embedded resources by its manifest name.
            this._BgImage =   Zenmevio.Client.Utils.ResourceHelper.GetResImage(thisExe, "Zenmevio.Client.Pc.Resource.tipsBg2.png");
            
            this._iframe = iframe;

            // Field initializers run before the constructor body, so _DefaultSize is already
            // 280x150 when InitializeComponent copies it into Size.
            InitializeComponent();
        }
        #endregion

        #region Paint
        /// <summary>
        /// pictureFix is extra right margin beside the portrait, boardWidth is the inset of the
        /// Snow panel on each side, and boldFix is one extra pixel of spacing after the name row.
        /// </summary>
        const int pictureFix = 3;
        const int boardWidth = 6;
        const int boldFix = 1;
        private IFrameworkWindow _iframe;
        private Image _BgImage;
        WelreTia.AddressBookContact _AddressBookContact;
        /// <summary>
        /// Top-left corner of the first text row. Draw copies it into a local, so each paint starts
        /// from here again.
        /// </summary>
        Point _startLocation = new Point(10, 14);
        /// <summary>
        /// Rectangle size for each text row. The detail rows below the separator widen it by 40, to
        /// 220.
        /// </summary>
        Size _labelSize = new Size(180, 14);
        Size _DefaultSize = new Size(280, 150);
        
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Draw(e.Graphics);
        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            Image HeadTitle = MiscStyle.Instance.ContactTipTitle;
            if (HeadTitle != null)
            {
                if (MiscStyle.Instance.TransParentColor != null)
                {
                    using (ImageAttributes mattr = new ImageAttributes())
                    {
                        // Passing the same colour as low and high key makes exactly that colour
                        // transparent in the drawn image.
                        mattr.SetColorKey((MiscStyle.Instance.TransParentColor).Color, (MiscStyle.Instance.TransParentColor).Color);
                        // When the theme has been recoloured, the same matrix tints the title
                        // image so it matches.
                        if (ThemeManager.IsColorMatrix)
                            mattr.SetColorMatrix(Zenmevio.Client.Pc.Theme.ThemeManager.ChangedColorMatrix);
                        e.Graphics.DrawImage(HeadTitle, this.ClientRectangle,
                            0, 0, HeadTitle.Width, HeadTitle.Height, GraphicsUnit.Pixel, mattr);
                    }
                }
                else
                {
                    e.Graphics.DrawImage(HeadTitle, this.ClientRectangle);
                }
            }
            // With the default 280x150 size this gives a panel at (6,6) sized 268x138, leaving a 6
            // px frame of the title image visible.
            Rectangle boardRect = new Rectangle(boardWidth, boardWidth, Width - boardWidth * 2, Height - boardWidth * 2);
            using (Brush tbrush = new SolidBrush(Color.Snow))
            {
                e.Graphics.FillRectangle(tbrush, boardRect);
            }
        }
        private void Draw(Graphics g)
        {
            // Update turns a null or non-contact argument into null, and in that case the card
            // keeps only its background.
            if (_AddressBookContact == null)
                return;
            using (Brush brushValue = new SolidBrush(Color.Black))
            using (Brush brushName = new SolidBrush(Color.FromArgb(138, 166, 195)))
            {
                //左上角
                Point nextPos = new Point();
                nextPos.X = _startLocation.X;
                nextPos.Y = _startLocation.Y;

                //文本宽高
                Size textSz = new Size();
                textSz.Width = _labelSize.Width;
                textSz.Height = _labelSize.Height;

                // The portrait sits at the top right: x = 280 - 10 - 3 - portrait width, so a 40
                // px wide portrait lands at x = 227. It is sized by PortraitSmaller and positioned
                // from _DefaultSize, not from the current Width.
                DrawHelper.DrawImage(g, _AddressBookContact.PortraitSmallMedium,
                    new Rectangle(new Point(_DefaultSize.Width - nextPos.X - pictureFix - _AddressBookContact.PortraitSmaller.Size.Width, nextPos.Y), _AddressBookContact.PortraitSmaller.Size));

                //绘制字体
                Font fontName = new Font("宋体", 9, FontStyle.Regular);
                Font fontValue = new Font("宋体", 9, FontStyle.Bold);
                // Rows below the separator are spaced 3 px apart. addGap adds the same amount
                // after the name row.
                const int gap = 3;
                int addGap = 3;
                // Only the name value uses the bold font. Afterwards Y moves from 14 by 14 + 1 + 3
                // to 32.
                DrawString_StringAlignmentBoth(g, "姓名：", _AddressBookContact.Name, new Rectangle(nextPos, textSz), fontName, fontValue, brushName, brushName);
                nextPos.Y += textSz.Height + boldFix + addGap;


                // When no Contact is linked, the account row shows an empty value. Y then moves to
                // 46.
                DrawString_StringAlignmentBoth(g, "帐号：", _AddressBookContact.Contact == null ? string.Empty : _AddressBookContact.Contact.Uri.Sid.ToString(), new Rectangle(nextPos, textSz), fontName, fontName, brushName, brushName);
                nextPos.Y += textSz.Height;

                //矩形框
                nextPos.Y += 3;
                // Y is 49 here, so the separator runs from x = 8 to Width - 12. The next row then
                // starts at Y = 56.
                g.DrawLine(new Pen(brushName), new Point(boardWidth + 2, nextPos.Y), new Point(Width - boardWidth * 2, nextPos.Y));
                nextPos.Y += 7;

                textSz.Width += 40;
                
                // From here on the brushes are passed in swapped order: labels are drawn black and
                // values in the blue-grey. Each row advances 17 px, giving rows at Y = 56, 73, 90,
                // 107 and 124.
                DrawString_StringAlignmentBoth(g, "手  机：", _AddressBookContact.DisplayNo, new Rectangle(nextPos, textSz), fontName, fontName, brushValue, brushName);
                nextPos.Y += textSz.Height + gap;

                DrawString_StringAlignmentBoth(g, "工作电话：", _AddressBookContact.WorkPhone, new Rectangle(nextPos, textSz), fontName, fontName, brushValue, brushName);
                nextPos.Y += textSz.Height + gap;

                DrawString_StringAlignmentBoth(g, "工作单位：", _AddressBookContact.Company, new Rectangle(nextPos, textSz), fontName, fontName, brushValue, brushName);
                nextPos.Y += textSz.Height + gap;

                DrawString_StringAlignmentBoth(g, "职  位：", _AddressBookContact.JobTitle, new Rectangle(nextPos, textSz), fontName, fontName, brushValue, brushName);
                nextPos.Y += textSz.Height + gap;

                DrawString_StringAlignmentBoth(g, "电子邮件：", _AddressBookContact.Email, new Rectangle(nextPos, textSz), fontName, fontName, brushValue, brushName);
            }
        }

        private void DrawString_StringAlignmentBoth(Graphics g, string str, string value, Rectangle rect, Font fontName, Font fontValue, System.Drawing.Brush brushName, System.Drawing.Brush brushValue)
        {
            // Converts the font size from points to pixels at 96 DPI: 9 * 96 / 72 = 12. Every
            // label character then gets a fixed 12 px cell, whatever its glyph width.
            int height = (int)(fontName.Size * 96.0 / 72.0);
            int left = rect.Left;
            // Fixed cells are what line up the values: "手  机：" and "工作电话：" are both 5 characters,
            // so both labels end 60 px to the right and their values start at the same x.
            foreach (char c in str)
            {
                g.DrawString(c.ToString(), fontName, brushName, left, rect.Y);
                left += height;
            }
            // The width subtracts the absolute end of the label, not the label's length. For
            // example, rect.Left 10 and a 60 px label give left = 70 and a value width of 220 - 70
            // = 150.
            Rectangle rectValue = new Rectangle(left, rect.Y, rect.Width - left, rect.Height);
            WelreTia.rich_string richValue = new WelreTia.rich_string(value);
            var sf =new StringFormat();
            sf.LineAlignment = StringAlignment.Center;
            // The cast requires a SolidBrush; every caller in Draw passes one. The value is
            // centred vertically within its row.
            richValue.Draw(g, fontValue, ((SolidBrush)brushValue).Color, rectValue,sf);
        }
        #endregion

        void PersonalInfo_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            // Re-applies the stored contact, which only triggers a repaint.
            Update(_AddressBookContact);
        }

        #region IPlugin

        /// <summary>
        /// 初始化控件
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.BackColor = Color.Transparent;
            this.Name = "addressBook_tip_widget";
            this.Size = this._DefaultSize;
            this.ResumeLayout(false);
        }
        #endregion

        public Size Calc_bounds_size
        {
            get
            {
                // Reading this property has a side effect: it resets the control back to 280x150.
                this.Size = this._DefaultSize;
                return this._DefaultSize;
            }
        }

        public void Update(object obj)
        {
            //用户信息
            AddressBookContact _info = obj as AddressBookContact;
            this._AddressBookContact = _info;

            Invalidate();
        }

        public System.Windows.Forms.Control TipControl
        {
            get
            {
                // The host places the control itself as the tip content.
                return this;
            }
        }
    }
}
