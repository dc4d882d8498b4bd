/*
 * Draws a fixed-height toolbar with two text buttons on the left and an image button on the right
 * that opens a TrackbarMenu. The constructor builds the windowless buttons, loads their images and
 * colours from the shared ListControlToolbarStyle singleton, lays them out, then subscribes to the
 * singleton's change events. StyleChanged reloads the images and text colours, while ColorChanged
 * only repaints. The background is tiled from the style's image and can be colour-keyed and
 * recoloured by the theme matrix. One ToolTip bound to the whole control changes its text with the
 * mouse position, and Dispose removes the singleton subscriptions.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Reflection;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Pc.Theme;

namespace Zenmevio.Client.Pc.Controls
{
    /// <summary>
    /// Group-list toolbar: create and search buttons on the left, and a display-mode button on the
    /// right that opens the trackbar menu.
    /// </summary>
    public class BGroupListControlToolbar : UserControl
    {
        #region 公开属性

        private Zenmevio.Client.Pc.WndlessControls.WndlessControlCollection _wndlessControls;
        private Zenmevio.Client.Pc.WndlessControls.WndlessButton _btnSearch;
        private Zenmevio.Client.Pc.WndlessControls.WndlessButton _btnCreate;
        private Zenmevio.Client.Pc.WndlessControls.WndlessButton _btnContectList;
        private TrackbarMenu _TrackbarMenu;
        private string _TipListButton;

        /// <summary>
        /// Assigned by the owner after construction; while it is null, clicking the display-mode
        /// button does nothing.
        /// </summary>
        public TrackbarMenu TrackbarMenu { get { return _TrackbarMenu; } set { _TrackbarMenu = value; } }
        public Zenmevio.Client.Pc.WndlessControls.WndlessButton CreateGroupButton { get { return _btnCreate; } }
        public Zenmevio.Client.Pc.WndlessControls.WndlessButton SearchGroupButton { get { return _btnSearch; } }
        /// <summary>
        /// Any null or empty value, including an assigned empty string, falls back to the group
        /// display-mode tip the next time it is read.
        /// </summary>
        public string TipListButton
        {
            get
            {
                if (string.IsNullOrEmpty(_TipListButton))
                {
                    _TipListButton = StringTable.Contact.GroupDisplayModeTip;
                }
                return _TipListButton;
            }
            set
            {
                _TipListButton = value;
            }
        }

        #endregion
        /// <summary>
        /// One tooltip for the whole control, not per button, so ResetTip swaps its text and turns
        /// it on or off as the mouse moves.
        /// </summary>
        private ToolTip _searchTip = new ToolTip();

        /// <summary>
        /// The display-mode button is configured after the first layout, so the first layout used
        /// its size before AutoSize was set; later resizes lay it out again.
        /// </summary>
        public BGroupListControlToolbar()
        {
            this.DoubleBuffered = true;
            this.InitializeComponent();
            this.InitializeWndlessComponent();
            this.TryLoadStyle();
            this.AdjustChildControls();
            _btnContectList.AutoSize = true;
            _btnContectList.Visible = true;
            _btnContectList.Anchor = AnchorStyles.Right;
            // The button gets no text, only the image set by TryLoadStyle, so its auto-sized width
            // follows that image.
            _btnContectList.Click += new EventHandler(_pbContectList_Click);

            Assembly assembly = Assembly.GetAssembly(typeof(BGroupListControlToolbar));

            //检查主题色改变
            ListControlToolbarStyle.Instance.StyleChanged += new EventHandler(Instance_StyleChanged);
            ListControlToolbarStyle.Instance.ColorChanged += new EventHandler(Instance_ColorChanged);
        }

        /// <summary>
        /// Positions the menu below the button, offset by the parent's location; a parent must be
        /// set.
        /// </summary>
        void _pbContectList_Click(object sender, EventArgs e)
        {
            if (this.TrackbarMenu == null)
            {
                return;
            }
            // Example: button at (229, 2) with height 17 and parent at (10, 40) opens the menu at
            // (239, 59), just under the button's bottom edge.
            this.TrackbarMenu.DisplayWithActive(_btnContectList.Location.X + this.Parent.Location.X, _btnContectList.Location.Y + this.Parent.Location.Y + _btnContectList.Height);
        }

        void Instance_ColorChanged(object sender, EventArgs e)
        {
            // A colour change keeps the same images and only forces OnPaint to draw the background
            // again with the current theme settings.
            this.Invalidate();
        }

        void Instance_StyleChanged(object sender, EventArgs e)
        {
            // A style change can supply new images and text colour, so the buttons are reloaded.
            // Layout is not redone here, so button sizes from the new images are not repositioned.
            this.TryLoadStyle();
        }

        /// <summary>
        /// Hides the base property so the background always comes from the current style; a
        /// background set by the designer is ignored when painting.
        /// </summary>
        public new Image BackgroundImage
        {
            get
            {
                Assembly assembly = Assembly.GetCallingAssembly();
                return ListControlToolbarStyle.Instance.BackgoundImage;
            }
        }

        /// <summary>
        /// GetCallingAssembly is the assembly that called this method, so the fallback images are
        /// looked up there; exceptions are swallowed.
        /// </summary>
        private void TryLoadStyle()
        {
            try
            {
                Assembly assembly = Assembly.GetCallingAssembly();
                // The ?? operator uses the embedded resource only when the style returns null for
                // that image.
                this._btnContectList.Image = ListControlToolbarStyle.Instance.TrackerMenuImage ??
                                          Zenmevio.Client.Utils.ResourceHelper.GetResImage(assembly, "Zenmevio.Client.Pc.Resource.ContactBtn-Normal.png");

                this._btnSearch.Image = ListControlToolbarStyle.Instance.GroupSearchImage ??
                                      Zenmevio.Client.Utils.ResourceHelper.GetResImage(assembly,
                                                                              "Zenmevio.Client.Pc.Resource.GroupListToolbar_Search.png");
                this._btnCreate.Image = ListControlToolbarStyle.Instance.GroupCreateImage ??
                                      Zenmevio.Client.Utils.ResourceHelper.GetResImage(assembly,
                                                                              "Zenmevio.Client.Pc.Resource.GroupListToolbar_Create.png");
                // The style's text colour replaces the white set when the buttons were created.
                this._btnCreate.ForeColor = ListControlToolbarStyle.Instance.GroupButtonTextColor;
                this._btnSearch.ForeColor = ListControlToolbarStyle.Instance.GroupButtonTextColor;
            }
            catch
            {
            }
        }



        private void InitializeWndlessComponent()
        {
            try
            {
                // The collection is created with this control as its host, and every button added
                // to it is positioned in this control's client coordinates.
                this._wndlessControls = new Zenmevio.Client.Pc.WndlessControls.WndlessControlCollection(this);

                this._btnSearch = new Zenmevio.Client.Pc.WndlessControls.WndlessButton();
                this._btnSearch.AutoSize = true;
                this._btnSearch.Text = "搜索群";
                this._btnSearch.ForeColor = Color.White;

                this._btnCreate = new Zenmevio.Client.Pc.WndlessControls.WndlessButton();
                this._btnCreate.AutoSize = true;
                this._btnCreate.Text = "创建群";
                this._btnCreate.ForeColor = Color.White;

                this._btnContectList = new Zenmevio.Client.Pc.WndlessControls.WndlessButton();

                this._wndlessControls.Add(this._btnSearch);
                this._wndlessControls.Add(this._btnCreate);
                // If creating any button throws, the error is traced and the later fields stay
                // null. TryLoadStyle and AdjustChildControls then fail inside their own catch
                // blocks.
                this._wndlessControls.Add(this._btnContectList);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Search is placed immediately to the right of Create, so Create must be laid out first;
        /// the display-mode button is right-aligned 1 pixel plus the margin in from the edge.
        /// </summary>
        public void AdjustChildControls()
        {
            try
            {
                this.SuspendLayout();

                int margin = 2;
                // Starting one pixel in from the right edge, each visible right-side button moves
                // x left by its width plus the margin.
                int x = this.Width - 1;
                int y = 0;

                //	工具区
                if (_btnContectList.Visible)
                {
                    x -= _btnContectList.Width + margin;
                    // Example: height 21 and button height 17 give y = 2. Integer division rounds
                    // odd gaps down, so the extra pixel goes below the button.
                    y = (this.Height - _btnContectList.Height) / 2;
                    // Only the location is set, so the button keeps its auto-sized width and
                    // height.
                    this._btnContectList.SetBounds(x, y, 0, 0, BoundsSpecified.Location);
                }

                x = 4;
                // Search reuses this y, so both left buttons share Create's vertical centre even
                // if their heights differ.
                y = (this.Height - _btnCreate.Height) / 2;
                this._btnCreate.SetBounds(x, y, 0, 0, BoundsSpecified.Location);

                // Example: Create at x 4 with width 40 ends at 44, so Search starts at 46.
                x = _btnCreate.Right + margin;
                this._btnSearch.SetBounds(x, y, 0, 0, BoundsSpecified.Location);
            }
            catch
            {
            }
            finally
            {
                // ResumeLayout runs in finally, so layout is resumed even when positioning throws.
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Pins the height to the style's fixed value, overriding any size a caller sets.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Setting Height raises SizeChanged again. On that second pass the height already
            // matches, so no further change follows and the recursion stops after one extra call.
            this.Height = ListControlToolbarStyle.Instance._height;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                Graphics grfx = e.Graphics;

                #region
                // Without a style background the control paints a flat fill in BackColor.
                if (this.BackgroundImage != null)
                {
                    // Both ends of the colour key are the same colour, so only pixels of exactly
                    // that colour become transparent.
                    if (ListControlToolbarStyle.Instance.TransParentColor != null)
                    {
                        using (ImageAttributes ia = new ImageAttributes())
                        {
                            ia.SetColorKey(ListControlToolbarStyle.Instance.TransParentColor.Color,
                                           ListControlToolbarStyle.Instance.TransParentColor.Color);

                            // The theme's colour matrix is applied only when ThemeManager reports
                            // that one is active. Otherwise only the colour key takes effect.
                            if (ThemeManager.IsColorMatrix)
                            {
                                ia.SetColorMatrix(ThemeManager.ChangedColorMatrix);
                            }
                            // Tiles into an offscreen bitmap so the colour key and theme matrix
                            // apply to the whole background in one draw.
                            using (Bitmap bmp = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height))
                            {
                                using (Graphics g = Graphics.FromImage(bmp))
                                {
                                    Zenmevio.Client.Utils.DrawHelper.DrawImage(g, this.ClientRectangle, this.BackgroundImage, ImageLayout.Tile);
                                    // Drawing the bitmap through the ImageAttributes applies the
                                    // key and the matrix to every pixel of the tiled background at
                                    // once.
                                    grfx.DrawImage(bmp, this.ClientRectangle, 0, 0, this.ClientRectangle.Width, this.ClientRectangle.Height, GraphicsUnit.Pixel, ia);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without a transparent colour, the image is tiled straight onto the
                        // control with no colour key or matrix.
                        Zenmevio.Client.Utils.DrawHelper.DrawImage(grfx, this.ClientRectangle, this.BackgroundImage, ImageLayout.Tile);
                    }
                
                }
                else
                {
                    using (Brush br = new SolidBrush(this.BackColor))
                    {
                        grfx.FillRectangle(br, this.ClientRectangle);
                    }
                }
                #endregion
                //调用base
                base.OnPaint(e);
            }
            catch (Exception ex)
            {
                // Painting errors are logged instead of rethrown, so one failed paint leaves the
                // area as it was and later paints can still succeed.
                Zenmevio.Client.Utils.ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// A tip is shown only over the display-mode button; anywhere else the tooltip is switched
        /// off.
        /// </summary>
        private void ResetTip()
        {
            try
            {
                // The button's location and size are in this control's client coordinates, the
                // same space as PointToClient(MousePosition).
                Rectangle rectList = new Rectangle(_btnContectList.Location, _btnContectList.Size);
                string sTip = string.Empty;
                if (rectList.Contains(this.PointToClient(MousePosition)))
                {
                    // Over a hidden button, or with an empty tip, sTip stays empty and the
                    // tooltip's Active state is left unchanged.
                    if (!string.IsNullOrEmpty(this.TipListButton) && _btnContectList.Visible)
                    {
                        sTip = this.TipListButton;
                    }
                }
                else
                {
                    _searchTip.Active = false;
                    sTip = string.Empty;
                }

                if (!string.IsNullOrEmpty(sTip))
                {
                    _searchTip.Active = true;
                    // Calling SetToolTip only when the text differs avoids restarting the tooltip
                    // timer on every mouse move.
                    if (_searchTip.GetToolTip(this) != sTip)
                    {
                        _searchTip.SetToolTip(this, sTip);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Hover and move both refresh the tip, so the text is correct whether the pointer rests or
        /// keeps moving.
        /// </summary>
        protected override void OnMouseHover(EventArgs e)
        {
            ResetTip();
            base.OnMouseHover(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            ResetTip();
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Unhooks from the style singleton so it does not keep this control alive after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // A new delegate for the same method and target compares equal to the one that was
            // added, so this removes the constructor's subscription.
            ListControlToolbarStyle.Instance.StyleChanged -= new EventHandler(Instance_StyleChanged);
            ListControlToolbarStyle.Instance.ColorChanged -= new EventHandler(Instance_ColorChanged);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 窗体设计器生成的代码

        private void InitializeComponent()
        {

            this.SuspendLayout();
            // 
            // BGroupListControlToolbar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "BGroupListControlToolbar";
            this.Size = new System.Drawing.Size(252, 21);
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
    }
}
