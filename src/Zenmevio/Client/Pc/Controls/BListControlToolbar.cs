/*
 * A search toolbar control that pairs a borderless text box with windowless elements hosted in a
 * WndlessControlCollection: a magnifier on the left, and a clear button, an optional menu button
 * and a display-mode button on the right. AdjustChildControls lays the elements out from right to
 * left. It runs at construction, on every resize, and whenever the menu or display-mode button is
 * shown or hidden. The text box then takes whatever width is left. OnPaint reads images and
 * colours from the shared ListControlToolbarStyle singleton on each repaint, and the control
 * listens to that singleton's style and colour events until Dispose. A single ToolTip shows a
 * different text depending on which element the mouse is over.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Pc.Theme;

namespace Zenmevio.Client.Pc.Controls
{
    /// <summary>
    /// User control with a fixed height, taken from the style singleton; the text box stretches to
    /// fill the space between the left and right elements.
    /// </summary>
    public class BListControlToolbar : UserControl
    {
        #region Resize相关声明

        private event EventHandler ResizeBegin;
        private event EventHandler ResizeEnd;

        /// <summary>
        /// Raises ResizeBegin with the caller's sender and args, and does nothing when no handler
        /// is attached; because the event is private, only this class can subscribe to it.
        /// </summary>
        public void OnResizeBegin(object sender, EventArgs e)
        {
            if (this.ResizeBegin != null)
            {
                this.ResizeBegin(sender, e);
            }
        }

        public void OnResizeEnd(object sender, EventArgs e)
        {
            if (this.ResizeEnd != null)
            {
                this.ResizeEnd(sender, e);
            }
        }

        #endregion

        #region 公开属性

        /// <summary>
        /// Falls back to the contact search tip from the string table whenever the stored value is
        /// null or empty, so assigning null or empty restores the default on the next read.
        /// </summary>
        public string TipText
        {
            get
            {
                if (string.IsNullOrEmpty(_tipText))
                {
                    _tipText = StringTable.Contact.ContactSearchTip;
                }
                return _tipText;
            }
            set
            {
                _tipText = value;
            }
        }

        /// <summary>
        /// Tip for the menu button, with the same lazy fallback as TipText.
        /// </summary>
        public string TipTextMenu
        {
            get
            {
                if (string.IsNullOrEmpty(_tipTextMenu))
                {
                    _tipTextMenu = StringTable.Contact.ContactSearchMenuTip;
                }
                return _tipTextMenu;
            }
            set
            {
                _tipTextMenu = value;
            }
        }

        /// <summary>
        /// Tip for the clear button, with the same lazy fallback as TipText.
        /// </summary>
        public string TipTextClear
        {
            get
            {
                if (string.IsNullOrEmpty(_tipTextClear))
                {
                    _tipTextClear = StringTable.Contact.ContactSearchClearTip;
                }
                return _tipTextClear;
            }
            set
            {
                _tipTextClear = value;
            }
        }

        /// <summary>
        /// Tip for the magnifier; its default is the same string-table entry as TipText.
        /// </summary>
        public string TipTextMagnifier
        {
            get
            {
                if (string.IsNullOrEmpty(_tipTextMagnifier))
                {
                    _tipTextMagnifier = StringTable.Contact.ContactSearchTip;
                }
                return _tipTextMagnifier;
            }
            set
            {
                _tipTextMagnifier = value;
            }
        }

        /// <summary>
        /// Tip for the display-mode button, with the same lazy fallback as TipText.
        /// </summary>
        public string TipTextContectList
        {
            get
            {
                if (string.IsNullOrEmpty(_tipTextContectList))
                {
                    _tipTextContectList = StringTable.Contact.ContactDisplayModeTip;
                }
                return _tipTextContectList;
            }
            set
            {
                _tipTextContectList = value;
            }
        }

        public string TipTextDisplayMode { get { return string.Empty; } set { } }

        /// <summary>
        /// 简单模式，去掉BackgroundImage
        /// </summary>
        public bool SimpleMode
        {
            get
            {
                return _simpleMode;
            }

            set
            {
                // Acts only on a real change. Entering or leaving simple mode both clear the menu
                // and hide the display-mode button, and each of those setters runs a layout pass.
                if (_simpleMode != value)
                {
                    _simpleMode = value;
                    this.DropDownMenu = null;
                    this.ShowDisplayModeBar = false;
                }
            }
        }

        /// <summary>
        /// 设置或者获取菜单
        /// </summary>
        public ToolStripDropDown DropDownMenu
        {
            get
            {
                return _dropdown;
            }
            set
            {
                // The menu button is visible exactly when a dropdown is assigned, and layout is
                // redone so the text box narrows or widens to match.
                _dropdown = value;
                _pbMenu.Visible = (_dropdown != null);
                AdjustChildControls();
            }
        }

        /// <summary>
        /// 获取查询输入框控件
        /// </summary>
        public XTextBox SearchTextBox
        {
            get { return tbSearch; }
        }

        /// <summary>
        /// 显示或者隐藏Display模式按钮
        /// </summary>
        public bool ShowDisplayModeBar
        {
            get
            {
                return _pbContectList.Visible;
            }
            set
            {
                // Returning early skips a needless layout pass when the visibility is unchanged.
                if (_pbContectList.Visible == value)
                {
                    return;
                }
                _pbContectList.Visible = value;
                AdjustChildControls();
            }
        }
        #endregion


        #region 私有字段
        private Color _clrTextBoxBorder = Color.FromArgb(26, 104, 179);
        
        /// <summary>
        /// One ToolTip serves the whole toolbar and is also handed to the text box in the
        /// constructor; ResetTip swaps its text for each hovered element.
        /// </summary>
        private ToolTip _searchTip = new ToolTip();
        public static XTextBox SearchTextBoxRef;

        /// <summary>
        /// Constructed with this control as its owner, so the windowless elements live on this
        /// control's surface rather than as child windows.
        /// </summary>
        private Zenmevio.Client.Pc.WndlessControls.WndlessControlCollection _wndlessControls;

        private Zenmevio.Client.Pc.WndlessControls.WndlessPictureBox _pbMagnifier;
        private Zenmevio.Client.Pc.WndlessControls.WndlessPictureBox _pbClear;
        private Zenmevio.Client.Pc.WndlessControls.WndlessButton _pbMenu;
        private Zenmevio.Client.Pc.WndlessControls.WndlessButton _pbContectList;
        
        private string _tipText;
        private string _tipTextClear = string.Empty;
        private string _tipTextMenu = string.Empty;
        private string _tipTextMagnifier = string.Empty;
        private string _tipTextContectList = string.Empty;
        private string _tipDisplayMode = string.Empty;
        private bool _simpleMode;

        /// <summary>
        /// Text from the previous TextChanged call, used to detect changes between empty and
        /// non-empty.
        /// </summary>
        private string _lastString = string.Empty;
        private ToolStripDropDown _dropdown;
        private TrackbarMenu _TrackbarMenu;

        /// <summary>
        /// Area painted behind the text box; OnPaint recomputes it on every paint.
        /// </summary>
        private Rectangle _rectTextBox = Rectangle.Empty;

        #endregion

        /// <summary>
        /// Order matters here. InitializeComponent creates the text box, InitializeWndlessComponent
        /// creates the elements that TryLoadStyle gives images to, and layout runs last, once every
        /// element exists and has its image.
        /// </summary>
        public BListControlToolbar()
        {
            this.DoubleBuffered = true;
            this.InitializeComponent();
            this.InitializeWndlessComponent();
            this.TryLoadStyle();
            this.AdjustChildControls();
            _searchTip.ShowAlways = true;
            //检查主题色改变
            ListControlToolbarStyle.Instance.StyleChanged += new EventHandler(Instance_StyleChanged);
            ListControlToolbarStyle.Instance.ColorChanged += new EventHandler(Instance_ColorChanged);

            this.SizeChanged += new EventHandler(BListControlToolbar_SizeChanged);
            this.MouseLeave += new EventHandler(BListControlToolbar_MouseLeave);
            this.MouseMove += new MouseEventHandler(BListControlToolbar_MouseMove);
            this.GotFocus += new EventHandler(BListControlToolbar_GotFocus);
            tbSearch.ToolTip = _searchTip;
        }

        private void BListControlToolbar_GotFocus(object sender, EventArgs e)
        {
            
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
        }

        /// <summary>
        /// Hides the tooltip currently shown for this control.
        /// </summary>
        public void HideTip()
        {
            _searchTip.Hide(this);
        }

        void BListControlToolbar_MouseLeave(object sender, EventArgs e)
        {
            // Leaving the control deactivates the tooltip without clearing its text; ResetTip
            // turns it on again once a tip is chosen.
            _searchTip.Active = false;
        }

        void BListControlToolbar_MouseMove(object sender, MouseEventArgs e)
        {
            // Any exception from hit-testing is swallowed, so a mouse move never throws out of the
            // handler.
            try
            {
                ResetTip();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Hit-tests the cursor in client coordinates against the clear, menu, magnifier and
        /// display-mode rectangles, in that order, and the first match wins. If the matched element
        /// is hidden or its tip is empty, sTip keeps the default TipText; for example, hovering
        /// where the hidden clear button sits shows the search tip. A cursor over none of the four
        /// deactivates the tooltip and leaves its text unchanged.
        /// </summary>
        private void ResetTip()
        {
            try
            {
                Rectangle rectClear = new Rectangle(_pbClear.Left, _pbClear.Top, _pbClear.Width, _pbClear.Height);
                Rectangle rectMenu = new Rectangle(_pbMenu.Left, _pbMenu.Top, _pbMenu.Width, _pbMenu.Height);
                Rectangle rectMagnifier = new Rectangle(_pbMagnifier.Left, _pbMagnifier.Top, _pbMagnifier.Width, _pbMagnifier.Height);
                // Band that starts at the magnifier's right edge and is as wide as the text box,
                // covering the typing area.
                Rectangle rectToolTip = new Rectangle(_pbMagnifier.Right, _pbMagnifier.Top, tbSearch.Width, _pbMagnifier.Height);
                Rectangle rectContectList = new Rectangle(_pbContectList.Location, _pbContectList.Size);

                string sTip = this.TipText;
                Point tip = this.PointToClient(MousePosition);
                if (rectClear.Contains(this.PointToClient(MousePosition)))
                {
                    if (!string.IsNullOrEmpty(this.TipTextClear) && _pbClear.Visible)
                    {
                        sTip = this.TipTextClear;
                    }
                }
                else if (rectMenu.Contains(this.PointToClient(MousePosition)))
                {
                    if (!string.IsNullOrEmpty(this.TipTextMenu) && _pbMenu.Visible)
                    {
                        sTip = this.TipTextMenu;
                    }
                }
                else if (rectMagnifier.Contains(this.PointToClient(MousePosition)))
                {
                    if (!string.IsNullOrEmpty(this.TipTextMagnifier) && _pbMagnifier.Visible)
                    {
                        sTip = this.TipTextMagnifier;
                    }
                }
                else if (rectContectList.Contains(this.PointToClient(MousePosition)))
                {
                    if (!string.IsNullOrEmpty(this.TipTextContectList) && _pbContectList.Visible)
                    {
                        sTip = this.TipTextContectList;
                    }
                }
                else
                {
                    _searchTip.Active = false;
                    sTip = string.Empty;
                }

                // This check is independent of the branch above; hovering the typing area
                // refreshes the text box's own tip text as well.
                if (rectToolTip.Contains(tip))
                {
                    this.tbSearch.TipText = this.TipText;
                }

                if (!string.IsNullOrEmpty(sTip))
                {
                    _searchTip.Active = true;
                    // The text is set only when it differs, so repeated mouse moves do not reset
                    // the tooltip.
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

        void BListControlToolbar_MouseHover(object sender, EventArgs e)
        {
        }

        void tbSearch_MouseLeave(object sender, EventArgs e)
        {

        }

        void tbSearch_MouseHover(object sender, EventArgs e)
        {
            try
            {
                ResetTip();
            }
            catch
            {
            }
        }

        /// <summary>
        /// A repaint is enough here, because OnPaint reads the background image and colours from
        /// the singleton each time.
        /// </summary>
        void Instance_ColorChanged(object sender, EventArgs e)
        {
            this.Invalidate();
        }

        void Instance_StyleChanged(object sender, EventArgs e)
        {
            this.TryLoadStyle();
        }

        /// <summary>
        /// Each element image comes from the style singleton when it is set, and otherwise from an
        /// embedded resource in this assembly. BackgroundImage is cleared so OnPaint uses the
        /// style's image. An exception part-way through is swallowed, which leaves the later images
        /// unassigned.
        /// </summary>
        private void TryLoadStyle()
        {
            try
            {
                Assembly assembly = Assembly.GetAssembly(typeof(BListControlToolbar));

                this.BackgroundImage = null;
                if (ListControlToolbarStyle.Instance.ContactTrackerImage == null)
                {
                    Zenmevio.Client.Utils.ResourceHelper.GetResImage(assembly, "Zenmevio.Client.Pc.Resource.Tracker_Contact.png");
                }

                this._pbMagnifier.Image = ListControlToolbarStyle.Instance.MagnifierImage ??
                                          Zenmevio.Client.Utils.ResourceHelper.GetResImage(assembly, "Zenmevio.Client.Pc.Resource.Magnifier.png");
                this._pbClear.Image = ListControlToolbarStyle.Instance.ClearImage ??
                                      Zenmevio.Client.Utils.ResourceHelper.GetResImage(assembly, "Zenmevio.Client.Pc.Resource.Clear.png");
                this._pbMenu.Image = ListControlToolbarStyle.Instance.MenuImage ??
                                      Zenmevio.Client.Utils.ResourceHelper.GetResImage(assembly, "Zenmevio.Client.Pc.Resource.ListControlToolbar_Menu.png");
                this._pbContectList.Image = ListControlToolbarStyle.Instance.TrackerMenuImage ??
                                      Zenmevio.Client.Utils.ResourceHelper.GetResImage(assembly, "Zenmevio.Client.Pc.Resource.ContactBtn-Normal.png");

                LoadDefaultResource();
            }
            catch
            {
            }
        }


        /// <summary>
        /// Re-lays out the elements for the new size.
        /// </summary>
        void BListControlToolbar_SizeChanged(object sender, EventArgs e)
        {
            this.AdjustChildControls();
        }

        private void LoadDefaultResource()
        {
        }

        /// <summary>
        /// Creates the four windowless elements. The clear and menu buttons start hidden and the
        /// display-mode button starts visible. An exception is traced and not rethrown.
        /// </summary>
        private void InitializeWndlessComponent()
        {
            try
            {
                this._wndlessControls = new Zenmevio.Client.Pc.WndlessControls.WndlessControlCollection(this);

                this._pbMagnifier = new Zenmevio.Client.Pc.WndlessControls.WndlessPictureBox();
                this._pbMagnifier.AutoSize = true;
                this._pbMagnifier.Anchor = AnchorStyles.Left;

                this._pbClear = new Zenmevio.Client.Pc.WndlessControls.WndlessPictureBox();
                this._pbClear.AutoSize = true;
                this._pbClear.Anchor = AnchorStyles.Right;
                // Hidden until text is typed; tbSearch_TextChanged toggles it.
                this._pbClear.Visible = false;
                this._pbClear.Click += new EventHandler(this._pbClear_Click);


                this._pbMenu = new Zenmevio.Client.Pc.WndlessControls.WndlessButton();
                this._pbMenu.AutoSize = true;
                this._pbMenu.Visible = false;
                this._pbMenu.Anchor = AnchorStyles.Right;
                this._pbMenu.Click += new EventHandler(pbMenu_Click);

                this._pbContectList = new Zenmevio.Client.Pc.WndlessControls.WndlessButton();
                this._pbContectList.AutoSize = true;
                this._pbContectList.Visible = true;
                this._pbContectList.Anchor = AnchorStyles.Right;
                this._pbContectList.Click += new EventHandler(_pbContectList_Click);

                this._wndlessControls.Add(this._pbMagnifier);
                this._wndlessControls.Add(this._pbClear);
                this._wndlessControls.Add(this._pbContectList);
                this._wndlessControls.Add(this._pbMenu);

            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }

        public TrackbarMenu TrackbarMenu { get { return _TrackbarMenu; } set { _TrackbarMenu = value; } }

        /// <summary>
        /// Does nothing when no TrackbarMenu is set. Otherwise it opens the menu at the button's
        /// location offset by the parent control's location, moved down by the button's height so
        /// the menu sits below the button. It requires a parent control.
        /// </summary>
        void _pbContectList_Click(object sender, EventArgs e)
        {
            if (this.TrackbarMenu == null)
            {
                return;
            }
            this.TrackbarMenu.DisplayWithActive(_pbContectList.Location.X + this.Parent.Location.X, _pbContectList.Location.Y + this.Parent.Location.Y + _pbContectList.Height);
        }

        /// <summary>
        /// Clearing the text raises TextChanged, which also hides the clear button. The tooltip is
        /// then reset to the default TipText and hidden.
        /// </summary>
        void _pbClear_Click(object sender, EventArgs e)
        {
            tbSearch.Clear();
            _pbClear.Visible = false;
            _searchTip.SetToolTip(this, this.TipText);
            _searchTip.Hide(this);
        }

        /// <summary>
        /// Opens the dropdown at the menu button's bottom-left corner, in this control's
        /// coordinates.
        /// </summary>
        void pbMenu_Click(object sender, EventArgs e)
        {
            
            if (_dropdown == null)
            {
                return;
            }
            _dropdown.Show(this, _pbMenu.Left, _pbMenu.Bottom);
        }

        /// <summary>
        /// 根据当前状态，调整子控件位置
        /// </summary>
        public void AdjustChildControls()
        {
            try
            {
                // Paired with ResumeLayout in the finally block, so layout resumes even when an
                // exception is swallowed.
                this.SuspendLayout();

                //	调整BackgroundImage右边控件位置（关闭 菜单）

                int margin = 2;
                // Starts at the last pixel column and moves left as each visible element is
                // placed.
                int x = this.Width - 1;
                int y = 0;

                //	工具区
                if (_pbContectList.Visible)
                {
                    x -= _pbContectList.Width + margin;
                    y = (this.Height - _pbContectList.Height) / 2;
                    this._pbContectList.SetBounds(x, y, 0, 0, BoundsSpecified.Location);
                }

                if (_pbMenu.Visible)
                {
                    x -= _pbMenu.Width + margin;
                    y = (this.Height - _pbMenu.Height) / 2;
                    this._pbMenu.SetBounds(x, y, 0, 0, BoundsSpecified.Location);
                }


                // 关闭按钮
                x -= (_pbClear.Width + 4);
                // The clear button is positioned even while hidden, so the text box always leaves
                // room for it. This y is reused for the magnifier, so both share the same top.
                y = (this.Height - _pbClear.Height - 1) / 2;
                this._pbClear.SetBounds(x, y, 0, 0, BoundsSpecified.Location);


                //	查询输入控件
                this._pbMagnifier.SetBounds(4, y, 0, 0, BoundsSpecified.Location);

                x = this._pbMagnifier.Right + margin;
                y = (this.Height - tbSearch.Height) / 2;
                int width = this._pbClear.Left - margin;
                width -= x;
                // Only location and width are set, so the text box keeps its existing height.
                tbSearch.SetBounds(x, y, width, 0, BoundsSpecified.Location | BoundsSpecified.Width);
            }
            catch
            {
            }
            finally
            {
                this.ResumeLayout();
            }
        }


        /// <summary>
        /// Mirrors the text box's enabled state onto the magnifier and clear elements. The null
        /// checks matter because InitializeComponent hooks this handler before those elements are
        /// created.
        /// </summary>
        private void tbSearch_EnabledChanged(object sender, EventArgs e)
        {
            bool bEnabled = this.tbSearch.Enabled;
            if (this._pbMagnifier != null)
                this._pbMagnifier.Enabled = bEnabled;
            if (this._pbClear != null)
                this._pbClear.Enabled = bEnabled;
        }

        /// <summary>
        /// Shows the clear button exactly when there is text. _lastString is updated after the
        /// transition checks, so the next call compares against this text.
        /// </summary>
        private void tbSearch_TextChanged(object sender, EventArgs e)
        {
            this._pbClear.Visible = (this.tbSearch.Text.Length > 0);
            if (_lastString.Length > 0 && tbSearch.Text.Length == 0)
            {
                BListControlToolbar_MouseHover(null, null);
            }
            else if (_lastString.Length == 0 && tbSearch.Text.Length > 0)
            {
                BListControlToolbar_MouseHover(null, null);
            }
            _lastString = tbSearch.Text;
        }

        /// <summary>
        /// Forces the height to the style's height after every size change. If that changes Height,
        /// SizeChanged fires again with the height already matching, so the second pass makes no
        /// further change.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.Height = ListControlToolbarStyle.Instance._height;
        }

        /// <summary>
        /// y is the left inset of the text-box backdrop relative to the magnifier: 2 when a
        /// background was drawn or in simple mode, and 4 when there is no image. Simple mode fills
        /// with BackColor. Otherwise the image is tiled, through an offscreen bitmap when a
        /// transparent colour is set, so that colour is keyed out and the theme matrix is applied.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                //绘制背景色
                int y = 2;
                Graphics grfx = e.Graphics;

                Image image = ListControlToolbarStyle.Instance.BackgoundImage;
                if(image == null)
                    image = this.BackgroundImage;
                if (this.SimpleMode)
                {
                    using (Brush br = new SolidBrush(this.BackColor))
                    {
                        grfx.FillRectangle(br, this.ClientRectangle);
                    }
                }
                else if(image != null)
                {
                    if (ListControlToolbarStyle.Instance.TransParentColor != null)
                    {
                        using (ImageAttributes ia = new ImageAttributes())
                        {
                            // The same colour is used as both the low and high key, so only pixels
                            // of exactly that colour become transparent.
                            ia.SetColorKey(ListControlToolbarStyle.Instance.TransParentColor.Color,
                                           ListControlToolbarStyle.Instance.TransParentColor.Color);

                            if (ThemeManager.IsColorMatrix)
                            {
                                ia.SetColorMatrix(ThemeManager.ChangedColorMatrix);
                            }

                            using (Bitmap bmp = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height))
                            {
                                using (Graphics g = Graphics.FromImage(bmp))
                                {
                                    Zenmevio.Client.Utils.DrawHelper.DrawImage(g, this.ClientRectangle, image, ImageLayout.Tile);
                                    grfx.DrawImage(bmp, this.ClientRectangle, 0, 0, this.ClientRectangle.Width, this.ClientRectangle.Height, GraphicsUnit.Pixel, ia);
                                }
                            }
                        }
                    }
                    else
                    {
                        Zenmevio.Client.Utils.DrawHelper.DrawImage(grfx, this.ClientRectangle, image, ImageLayout.Tile);
                    }
                }
                else
                {
                    y = 4;
                }

                //绘制输入框背景色
                if (this.SimpleMode)
                {
                    // Example: magnifier Left 4, Top 4, Bottom 17, clear Right 225 and y=2 give
                    // LTRB(2,4,228,18) in simple mode, against (2,3,228,17) otherwise. The
                    // simple-mode backdrop sits one pixel lower.
                    _rectTextBox = Rectangle.FromLTRB(this._pbMagnifier.Left - y, _pbMagnifier.Top,
                                                       this._pbClear.Right + 3, _pbMagnifier.Bottom + 1);
                }
                else
                {
                    _rectTextBox = Rectangle.FromLTRB(this._pbMagnifier.Left - y, _pbMagnifier.Top - 1,
                                                       this._pbClear.Right + 3, _pbMagnifier.Bottom);
                }
                // A disabled text box gets the system control colour behind it, and an enabled one
                // gets white to match its own background.
                if (tbSearch != null && (!tbSearch.Enabled))
                {
                    using (Brush br = new SolidBrush(SystemColors.Control))
                    {
                        grfx.FillRectangle(br, _rectTextBox);
                    }
                }
                else
                {
                    grfx.FillRectangle(Brushes.White, _rectTextBox);
                }

                //调用base
                base.OnPaint(e);
            }
            catch (Exception ex)
            {
                Zenmevio.Client.Utils.ClientLogger.WriteException(ex);
            }
        }

        public void SetSearchFocus()
        {
            tbSearch.Focus();
        }

        /// <summary>
        /// Unhooks the singleton events whatever the value of disposing. Removing with new delegate
        /// instances works because delegates compare equal by target and method.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            ListControlToolbarStyle.Instance.StyleChanged -= new EventHandler(Instance_StyleChanged);
            ListControlToolbarStyle.Instance.ColorChanged -= new EventHandler(Instance_ColorChanged);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 窗体设计器生成的代码

        /// <summary>
        /// Designer setup: the text box is borderless, white and out of the tab order. Its location
        /// and width are overwritten by AdjustChildControls, and its enabled and text handlers are
        /// wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbSearch = new XTextBox();
            this.SuspendLayout();
            // 
            // tbSearch
            // 
            this.tbSearch.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.tbSearch.BackColor = System.Drawing.Color.White;
            this.tbSearch.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbSearch.EmptyTextTip = "";
            this.tbSearch.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.tbSearch.Font = this.Font;
            this.tbSearch.Location = new System.Drawing.Point(0, 1);
            this.tbSearch.Name = "tbSearch";
            this.tbSearch.Size = new System.Drawing.Size(138, 14);
            this.tbSearch.TabIndex = 1;
            this.tbSearch.TabStop = false;
            this.tbSearch.TipText = null;
            this.tbSearch.EnabledChanged += new System.EventHandler(this.tbSearch_EnabledChanged);
            this.tbSearch.TextChanged += new System.EventHandler(this.tbSearch_TextChanged);
            // 
            // BListControlToolbar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tbSearch);
            this.Name = "BListControlToolbar";
            this.Size = new System.Drawing.Size(252, 21);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Dispose only disposes this container when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private XTextBox tbSearch;
    }
}
