/*
 * A WinForms tip control for a group: a 120-pixel header shows the group's portrait, name, ID and
 * member counts above a vertical hot-level bar, and a bulletin box can follow below. Setting Group
 * loads the bulletin text and portrait, measures the bulletin against the current width and stores
 * the result in szBulletin, which the Paint handler later reuses to size the bulletin box. Paint
 * draws the themed title image, then the bulletin (unless the user's identity is Rejected), the
 * hot bar and the text lines. Mouse handlers hit-test bulletin links and the hot bar's last
 * painted bounds to switch the cursor, show a tooltip or open a URL.
 */
using System;
using System.Windows.Forms;
using WelreTia;
using System.Drawing;

using ZenmevioUtils = Zenmevio.Client.Utils;
using ZenmevioResource = Zenmevio.Client.Resource;

namespace Zenmevio.Client.Pc
{
    public class Group_tip_widget : UserControl
    {
        private IFrameworkWindow _iframe;
        /// <summary>
        /// The vertical hot-level bar; its Bound is assigned only in drawHotCtrl, so the mouse
        /// handlers hit-test the rectangle from the most recent paint.
        /// </summary>
        private BizControls.grouptree_hotctrl m_hotCtrl;
        private PersonalGroup _group;

        /// <summary>
        /// Links are enabled in the constructor so UrlMouseTest and UrlMouseHitTest can find URLs
        /// in the bulletin text.
        /// </summary>
        protected  rich_string m_bulletin = new rich_string();
        protected rich_string m_groupName = new rich_string();
        /// <summary>
        /// Width is the control width, and height is the measured bulletin height plus twice the
        /// vertical inner space; it stays Empty until Group is set.
        /// </summary>
        private Size szBulletin = Size.Empty;
        /// <summary>
        /// Matches the 16x16 bulletin icon drawn in drawBulletin and is subtracted from the
        /// bulletin text width.
        /// </summary>
        protected Size m_bulletin_icon_size = new Size(16, 16);
        protected Size m_inner_space = new Size(9, 4);
        /// <summary>
        /// The bulletin is limited to this many lines when it is both measured and drawn.
        /// </summary>
        protected int m_maxlines = 4;

        /// <summary>
        /// grpToolTip serves the hot bar on the control itself, while grpPicTip serves only the
        /// portrait.
        /// </summary>
        private ToolTip grpToolTip = null;
        private ToolTip grpPicTip = null;

        private string strHotInfo = String.Empty;
        protected Color m_background_color = Color.White;

        private System.ComponentModel.IContainer components = null;
        private Panel panel1;
        private PictureBox picPortrait;

        /// <summary>
        /// Passes null for both arguments, so Group must be assigned before a paint can draw
        /// anything but the title image; the Paint handler catches and logs the resulting
        /// exception.
        /// </summary>
        public Group_tip_widget()
            : this(null,null)
        {
        }

        public Group_tip_widget(IFrameworkWindow iframe, PersonalGroup group)
        {
            _group = group;
            _iframe = iframe;

            m_hotCtrl = new Zenmevio.Client.Pc.BizControls.grouptree_hotctrl();
            m_hotCtrl.ImageHeader = ZenmevioResource.ZenmevioIcons.GroupHotHead;
            m_hotCtrl.ImageMiddle = ZenmevioResource.ZenmevioIcons.GroupHotMiddle;
            m_hotCtrl.ImageEnd = ZenmevioResource.ZenmevioIcons.GroupHotEnd;
            m_hotCtrl.IsHorz = false;

            m_bulletin.support_link = true;
            // Must run before the Group setter is used, because that setter writes to picPortrait.
            InitializeComponent();
            grpToolTip = new ToolTip();
            grpToolTip.ShowAlways = true;
            grpPicTip = new ToolTip();
            grpPicTip.ShowAlways = true; 

        }

        public IFrameworkWindow iframe
        {
            get { return _iframe; }
            set { _iframe = value; }
        }

        public PersonalGroup Group
        {
            set
            {
                _group = value;
                // Reading this.Handle creates the window handle if it does not exist yet, so a
                // Graphics object can be made for measuring.
                m_bulletin.plane_text = _group.GroupInfo.Bulletin;
                this.picPortrait.Image = _group.GroupInfo.Portrait;
                using (Graphics g = Graphics.FromHwnd(this.Handle))
                {
                    int top_skip_line;
                    // Resets to the 120-pixel header height before measuring. The text width is
                    // Width minus 18 minus 16; for the default width of 240 that gives 206.
                    this.Height = 120;
                    SizeF sz = m_bulletin.MeasureMultiLineMode(g, this.Font, this.Width - m_inner_space.Width * 2 - m_bulletin_icon_size.Width, m_maxlines, out top_skip_line);
                    // For example, a measured text height of 45 gives 45 + 4*2 = 53.
                    szBulletin = new Size((int)Math.Ceiling((double)this.Width), (int)(sz.Height + m_inner_space.Height * 2));
                    if (_group.GroupInfo.Bulletin.Value.Length > 0)
                    {
                        // The bulletin box is capped at 80 pixels, so the control can be at most
                        // 200 pixels tall.
                        if (szBulletin.Height > 80)
                        {
                            szBulletin.Height = 80;
                        }
                        this.Height += szBulletin.Height;
                    }
                    else
                    {
                        this.Height = 120;
                    }
                }
                this.Invalidate();
            }
            get
            {
                return _group;
            }
        }
        
        /// <summary>
        /// Repeats the Group setter's measuring, but applies no 80-pixel cap to the bulletin
        /// height.
        /// </summary>
        private void changeSize()
        {
            using (Graphics g = Graphics.FromHwnd(this.Handle))
            {
                int top_skip_line;
                this.Height = 120;
                SizeF sz = m_bulletin.MeasureMultiLineMode(g, this.Font, this.Width - m_inner_space.Width * 2 - m_bulletin_icon_size.Width, m_maxlines, out top_skip_line);
                szBulletin = new Size((int)Math.Ceiling((double)this.Width), (int)(sz.Height + m_inner_space.Height * 2));
                if (_group.GroupInfo.Bulletin.Value.Length > 0)
                {
                    this.Height += szBulletin.Height;
                }
                else
                {
                    this.Height = 120;
                }
            }
        }

        /// <summary>
        /// Draws the name, ID and member-count lines to the right of the portrait panel, starting
        /// at (79,14) with the default layout and moving down 21 pixels per line. The brush takes
        /// m_background_color (white) as its text color.
        /// </summary>
        private void drawString(Graphics g)
        {
            String strtext = String.Empty;

            SolidBrush textBrush = new SolidBrush(m_background_color);

            PointF pt = new PointF((float)panel1.Location.X + (float)panel1.Width + m_inner_space.Width, (float)(panel1.Location.Y) + m_inner_space.Height);

            string szText = string.Format("{0}", _group.GroupInfo.Name.Value.ToString());

            strtext = string.Format("群名称： {0}", szText);

            RectangleF rectText = new RectangleF();
            rectText.Width = 150;
            rectText.Height = 20;
            rectText.Location = pt;
            this.m_groupName.plane_text = strtext;
            // The name goes through rich_string and is clipped to one line inside a 150x20 box.
            this.m_groupName.DrawMultiLineMode(g, this.Font, Color.White, rectText, 1);


            strtext = string.Format("群  ID： {0}", _group.GroupInfo.Id);
            pt.Y += 21;
            g.DrawString(strtext, this.Font, textBrush, pt);

            if (_group.GroupInfo.OnLineMembersCount > 0)
            {
                // Prefers the count of the loaded Members list when it is non-empty, and otherwise
                // falls back to GroupInfo.MembersCount.
                strtext = string.Format("本群共{0}人/{1}人在线", 
                    _group.Members.Count > 0 ? _group.Members.Count : _group.GroupInfo.MembersCount, 
                    _group.GroupInfo.OnLineMembersCount);
            }
            else
            {
                strtext = string.Format("本群共{0}人", _group.GroupInfo.MembersCount, 0);
            }
            pt.Y += 21;
            g.DrawString(strtext, this.Font, textBrush, pt);

        }

        private void drawHotCtrl(Graphics g)
        {
            // With the panel at (10,10) and sized 60x60, the bar is at (10,80), 60 pixels wide and
            // 15 high.
            m_hotCtrl.Bound = new Rectangle(panel1.Location.X, panel1.Location.Y + panel1.Height + 10, panel1.Width, 15);

            m_hotCtrl.Percent = (int)_group.GroupInfo.GetHotPercent;
            m_hotCtrl.Draw(g);
        }

        /// <summary>
        /// Fills and outlines the bulletin box from y=120 down by szBulletin.Height. The right and
        /// bottom edges are reduced by 1 so the border stays inside the area.
        /// </summary>
        private void drawBulletin(Graphics g)
        {
            Pen p = new Pen(new SolidBrush(Color.FromArgb(173, 180, 188)), 1);
            Rectangle rc = new Rectangle(0, 120, this.Width - 1, szBulletin.Height - 1);
            using (Brush b = new SolidBrush(Color.Snow))
            {
                g.FillRectangle(b, rc);
                g.DrawRectangle(p, rc);
            }

            Image img = Zenmevio.Client.ZenmevioResources.GetImage("Images.tip_group_bulletin.png");

            RectangleF rctf = rc;
            rctf.Width = 16;
            rctf.Height = 16;
            // The icon is placed at (9,124) relative to the box's top-left corner.
            rctf.Location = new PointF(rc.Left + m_inner_space.Width, rc.Top + m_inner_space.Height);
            g.DrawImage(img, rctf);

            rctf = rc;
            rctf.Width = rc.Width - 2 * m_inner_space.Width - m_bulletin_icon_size.Width;
            rctf.Height = rc.Height - m_inner_space.Height * 2;
            // The text starts right of the icon, at 9*2+16 = 34 in x and 120+8 = 128 in y.
            rctf.Location = new PointF(rc.Left + m_inner_space.Width * 2 + m_bulletin_icon_size.Width, rc.Top + m_inner_space.Height * 2);
            m_bulletin.DrawMultiLineMode(g, this.Font, Color.Black, rctf, m_maxlines);
        }

        /// <summary>
        /// An empty text deactivates the tooltip. Otherwise the text is replaced only when it
        /// differs from the current one, and the tooltip is then activated. Exceptions are logged
        /// rather than thrown.
        /// </summary>
        private void ShowTip(string strTip)
        {
            try
            {
                if (string.IsNullOrEmpty(strTip))
                {
                    grpToolTip.Active = false;
                }
                else
                {
                    bool bReset = false;
                    if (strTip != grpToolTip.GetToolTip(this) )                 
                    {
                        grpToolTip.SetToolTip(this, strTip);
                        bReset = true;
                    }

                    if (!grpToolTip.Active || bReset )
                    {                   
                        grpToolTip.Active = true;
                    }
                }

            }
            catch (Exception ex)
            {
                ZenmevioUtils.ClientLogger.WriteGeneral("GroupTip-tip", ex.ToString(),10);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // A click on a bulletin link opens that URL and hides the control.
            if (m_bulletin.UrlMouseTest(e.Location))
            {
                string url = m_bulletin.UrlMouseHitTest(e.Location);
                if (!string.IsNullOrEmpty(url))
                {
                    ZenmevioUtils.ShellHelper.StartUrl(url, null);
                    this.Hide();
                }
            }
            String strHotHelpUrl;
            // The hot-bar check runs independently of the link check. The score-rule URL comes
            // from the current user's client settings and is opened only when it is non-empty.
            if (m_hotCtrl.Bound.Contains(e.X, e.Y))
            {
  
                strHotHelpUrl = this._iframe.AccountManager.CurrentUser.Configuration.SystemSetting.SysClientSetting.NN_GroupScoreRuleUrl;
                if (strHotHelpUrl != null && strHotHelpUrl != String.Empty)
                {
                    Zenmevio.Client.Utils.ShellHelper.StartUrl(strHotHelpUrl, null);
                }                
            }
        }
        
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            try
            {
                // Over a link, the cursor becomes a hand and the hot-bar tooltip is hidden. The
                // early return skips the hot-bar check.
                if (m_bulletin.UrlMouseTest(e.Location))
                {
                    string url = m_bulletin.UrlMouseHitTest(e.Location);
                    if (!string.IsNullOrEmpty(url))
                    {
                        this.Cursor = Cursors.Hand;
                        grpToolTip.Hide(this);
                        return;
                    }
                }
                else
                {
                    this.Cursor = Cursors.Arrow;
                }
                if (m_hotCtrl.Bound.Contains(e.X, e.Y))
                {
                    this.Cursor = Cursors.Hand;
                    // The tooltip text comes from a resource format string filled with the group's
                    // rank.
                    strHotInfo = string.Format(ZenmevioResource.StringTable.ContactGroup.HotCtrl, _group.GroupInfo.GroupRank);
                    ShowTip(strHotInfo);
                }
                else
                {
                    this.Cursor = Cursors.Arrow;
			        grpToolTip.Hide(this);
                }
            }
            catch (Exception ex)
            {
                ZenmevioUtils.ClientLogger.WriteGeneral("ContactTip", ex.ToString(), 20);
            }
        }
        private void Group_tip_widget_Paint(object sender, PaintEventArgs e)
        {
            Image img = MiscStyle.Instance.ContactTipTitle;            
            try
            {
                if (img != null)
                {
                    // The color key uses the same low and high color, so exactly that one color of
                    // the title image turns transparent. The theme's color matrix is added only
                    // when the theme enables it.
                    if (MiscStyle.Instance.TransParentColor != null)
                    {
                        using (System.Drawing.Imaging.ImageAttributes attr = new System.Drawing.Imaging.ImageAttributes())
                        {
                            attr.SetColorKey(MiscStyle.Instance.TransParentColor.Color, MiscStyle.Instance.TransParentColor.Color);

                            if (Zenmevio.Client.Pc.Theme.ThemeManager.IsColorMatrix)
                            {
                                attr.SetColorMatrix(Zenmevio.Client.Pc.Theme.ThemeManager.ChangedColorMatrix);
                            }

                            // The title image is stretched over the whole client rectangle,
                            // bulletin area included, before the other parts are drawn on top.
                            e.Graphics.DrawImage(img, this.ClientRectangle, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, attr);
                        }
                    }
                    else
                    {
                        e.Graphics.DrawImage(img, this.ClientRectangle);
                    }

                }

                // Users whose group identity is Rejected see no bulletin box.
                if (_group.UserInfo.GroupUserIdentity != UserIdentity.Rejected)
                {
                    drawBulletin(e.Graphics);
                }
                this.drawHotCtrl(e.Graphics);
                drawString(e.Graphics);
            }
            catch (Exception ex)
            {
                ZenmevioUtils.ClientLogger.WriteGeneral("GroupTip:Group_tip_widget: ", ex.ToString(),20);
            }
        }

        private void picPortrait_Click(object sender, EventArgs e)
        {
            // Opens the group settings with the containing form as owner and a default
            // GroupOption.
            _iframe.PersonalGroupManager.ShowGroupSetting(this.FindForm(), _group, default(GroupOption));
        }

        private void picPortrait_MouseHover(object sender, EventArgs e)
        {
            // Sets the portrait tooltip text again on every hover.
            grpPicTip.SetToolTip(picPortrait,"群设置资料…");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a 60x60 panel at (10,10) with 6-pixel padding holds the 48x48 portrait
        /// docked to fill it. The control defaults to 240x120, and the Paint handler is wired here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Group_tip_widget));
            this.panel1 = new System.Windows.Forms.Panel();
            this.picPortrait = new System.Windows.Forms.PictureBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picPortrait)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
            this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel1.Controls.Add(this.picPortrait);
            this.panel1.Location = new System.Drawing.Point(10, 10);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(6);
            this.panel1.Size = new System.Drawing.Size(60, 60);
            this.panel1.TabIndex = 0;
            // 
            // picPortrait
            // 
            this.picPortrait.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picPortrait.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picPortrait.Location = new System.Drawing.Point(6, 6);
            this.picPortrait.Margin = new System.Windows.Forms.Padding(0);
            this.picPortrait.Name = "picPortrait";
            this.picPortrait.Size = new System.Drawing.Size(48, 48);
            this.picPortrait.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picPortrait.TabIndex = 0;
            this.picPortrait.TabStop = false;
            this.picPortrait.Click += new System.EventHandler(this.picPortrait_Click);
            this.picPortrait.MouseHover += new System.EventHandler(this.picPortrait_MouseHover);
            // 
            // Group_tip_widget
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "Group_tip_widget";
            this.Size = new System.Drawing.Size(240, 120);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Group_tip_widget_Paint);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picPortrait)).EndInit();
            this.ResumeLayout(false);
        }

    }
}
