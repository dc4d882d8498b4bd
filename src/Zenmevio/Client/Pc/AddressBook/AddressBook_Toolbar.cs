/*
 * Builds a search bar from a borderless XTextBox and windowless elements: a magnifier on the left,
 * and clear, menu and display-mode buttons on the right. Their images and the bar's height come
 * from the shared ListControlToolbarStyle singleton, with embedded resources as fallback.
 * AdjustChildControls places the pieces from right to left and stretches the text box over the
 * remaining gap. It reruns on resize and from the DropDownMenu and ShowDisplayModeBar setters.
 * OnPaint draws the background and a filled rectangle behind the text box so the two read as one
 * field. A single ToolTip, also handed to the text box, is retargeted on mouse moves by ResetTip
 * according to the element under the pointer.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;
using Zenmevio.Client.Pc.Theme;
using System.Diagnostics;
using Zenmevio.Client.Pc.WndlessControls;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Resource;
using System.Drawing.Imaging;

namespace Zenmevio.Client.Pc.AddressBook
{
    public class AddressBook_ToolBar : UserControl
    {
        #region Fields

        /// <summary>
        /// 轻量级控件列表
        /// </summary> 
        private WndlessControlCollection _wndlessControls;

        /// <summary>
        /// 菜单按钮
        /// </summary>
        private WndlessButton _pbMenu;

        /// <summary>
        /// 展示形式按钮
        /// </summary>
        private WndlessButton _pbContectList;

        /// <summary>
        /// 搜索放大镜
        /// </summary>
        private WndlessPictureBox _pbMagnifier;

        /// <summary>
        /// 清除搜索框按钮
        /// </summary>
        private WndlessPictureBox _pbClear;

        /// <summary>
        /// 搜索框边框颜色
        /// </summary>
        private Color _clrTextBoxBorder = Color.FromArgb(26, 104, 179);

        /// <summary>
        /// 搜索框Tip
        /// </summary>
        private readonly ToolTip _searchTip = new ToolTip();
        /// <summary>
        /// Backing field for TipText, which is also the tooltip used when no button-specific text
        /// applies.
        /// </summary>
        private string _tipText = string.Empty;
        /// <summary>
        /// 重置搜索框tip
        /// </summary>
        private string _tipTextClear = string.Empty;
        /// <summary>
        /// 联系人管理tip
        /// </summary>
        private string _tipTextMenu = string.Empty;
        /// <summary>
        /// 放大镜tip
        /// </summary>
        private string _tipTextMagnifier = string.Empty;
        /// <summary>
        /// 显示方式管理tip
        /// </summary>
        private string _tipTextContectList = string.Empty;
        private string _tipDisplayMode = string.Empty;

        private System.ComponentModel.IContainer components;
        private XTextBox tbSearch;

        #region 简洁版属性

        /// <summary>
        /// 简洁版形态
        /// </summary>
        private bool _simpleMode;

        /// <summary>
        /// 菜单容器
        /// </summary>
        private ToolStripDropDown _dropdown;

        public event EventHandler EventButtonMenuClicked;

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Copy of the search text, kept current by tbSearch_TextChanged.
        /// </summary>
        private string _lastString = string.Empty;
        #region 背景区域优化
        /// <summary>
        /// Area filled behind the borderless search box; OnPaint recomputes it on each paint from
        /// the magnifier and clear-button positions.
        /// </summary>
        private Rectangle _rectTextBox = Rectangle.Empty;
        #endregion

        /// <summary>
        /// Each tip getter substitutes a default when its field is null or empty and stores that
        /// default, so assigning null or an empty string restores the default on the next read
        /// rather than removing the tip.
        /// </summary>
        public string TipText
        {
            get
            {
                if (string.IsNullOrEmpty(_tipText))
                {
                    _tipText = "请输入通讯人名称";
                }
                return _tipText;
            }
            set
            {
                _tipText = value;
            }
        }

        public string TipTextMenu
        {
            get
            {
                if (string.IsNullOrEmpty(_tipTextMenu))
                {
                    _tipTextMenu = "联系人管理";
                }
                return _tipTextMenu;
            }
            set
            {
                _tipTextMenu = value;
            }
        }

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

        public string TipTextMagnifier
        {
            get
            {
                if (string.IsNullOrEmpty(_tipTextMagnifier))
                {
                    _tipTextMagnifier = "请输入通讯人名称";
                }
                return _tipTextMagnifier;
            }
            set
            {
                _tipTextMagnifier = value;
            }
        }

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

        public bool SimpleMode
        {
            get { return _simpleMode; }
            set
            {
                // Setting the current value does nothing; a real change drops the dropdown menu
                // and hides the display-mode button, and both setters rerun the layout (the button
                // one only if its visibility actually changes).
                if (_simpleMode == value) return;
                _simpleMode = value;
                DropDownMenu = null;
                ShowDisplayModeBar = false;
            }
        }

        /// <summary>
        /// 菜单
        /// </summary>
        public ToolStripDropDown DropDownMenu
        {
            get { return _dropdown; }
            set
            {
                _dropdown = value;
                // Layout is recomputed even though the menu object itself is not positioned here.
                AdjustChildControls();
            }
        }

        /// <summary>
        /// 搜索框
        /// </summary>
        public XTextBox SearchTextBox
        {
            get
            {
                return tbSearch;
            }
        }

        /// <summary>
        /// 是否显示切换模式按钮
        /// </summary>
        public bool ShowDisplayModeBar
        {
            // Reads the button directly, so it works only after InitializeWndlessComponent has
            // created the button.
            get { return _pbContectList.Visible; }
            set
            {
                if (_pbContectList.Visible == value) return;
                _pbContectList.Visible = value;
                AdjustChildControls();
            }
        }
        #endregion

        private event EventHandler ResizeBegin;
        private event EventHandler ResizeEnd;
        public void OnResizeBegin(object sender, EventArgs e)
        {
            if (ResizeBegin != null)
                ResizeBegin(sender, e);
        }
        public void OnResizeEnd(object sender, EventArgs e)
        {
            if (ResizeEnd != null)
                ResizeEnd(sender, e);
        }

        /// <summary>
        /// 联系人管理菜单
        /// </summary>
        private TrackbarMenu _TrackbarMenu = null;
        public TrackbarMenu TrackbarMenu
        {
            get { return _TrackbarMenu; }
            set
            {
                _TrackbarMenu = value;
            }
        }

        #region Constructor

        /// <summary>
        /// 初始化搜索框
        /// </summary>
        public AddressBook_ToolBar()
        {
            this.DoubleBuffered = true;
            // Order matters: InitializeComponent creates tbSearch and InitializeWndlessComponent
            // the windowless elements, TryLoadStyle gives those elements their images, and only
            // then can AdjustChildControls read their sizes and place everything.
            InitializeComponent();
            InitializeWndlessComponent();
            TryLoadStyle();
            AdjustChildControls();
            _searchTip.ShowAlways = true;
            // Both subscriptions are removed in Dispose; until then the singleton's event lists
            // keep a reference to this control.
            ListControlToolbarStyle.Instance.StyleChanged += Instance_StyleChanged;
            ListControlToolbarStyle.Instance.ColorChanged += Instance_ColorChanged;
            this.SizeChanged += new System.EventHandler(this.BListControlToolbar_SizeChanged);
            this.MouseLeave += new System.EventHandler(this.BListControlToolbar_MouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.BListControlToolbar_MouseMove);
            // The text box gets the same ToolTip instance, so tips set here and by the text box
            // share one popup.
            tbSearch.ToolTip = _searchTip;
        }

        #endregion

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
        }

        public void HideTip()
        {
            _searchTip.Hide(this);
        }

        private void BListControlToolbar_MouseLeave(object sender, EventArgs e)
        {
            // The tip is deactivated rather than hidden, so it stays off until ResetTip activates
            // it again.
            _searchTip.Active = false;
        }

        private void BListControlToolbar_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // 重置tip
                ResetTip();
            }
            catch { }
        }

        /// <summary>
        /// Picks the tooltip from the element under the pointer, testing clear, menu, magnifier and
        /// display-mode in that order, with the first hit winning. A hit on a hidden button, or on
        /// one with an empty tip, keeps the default TipText, so hovering where the hidden clear
        /// button sits still shows the search prompt. Outside all four the tip is deactivated and
        /// nothing new is set.
        /// </summary>
        private void ResetTip()
        {
            try
            {
                Rectangle rectClear = new Rectangle(_pbClear.Left, _pbClear.Top, _pbClear.Width, _pbClear.Height);
                Rectangle rectMenu = new Rectangle(_pbMenu.Left, _pbMenu.Top, _pbMenu.Width, _pbMenu.Height);
                Rectangle rectMagnifier = new Rectangle(_pbMagnifier.Left, _pbMagnifier.Top, _pbMagnifier.Width, _pbMagnifier.Height);
                // The search area runs from the magnifier's right edge for the text box's width,
                // at the magnifier's height; a hit there only refreshes the text box's own TipText
                // and does not change the value chosen for this control.
                Rectangle rectSearchTextBox = new Rectangle(_pbMagnifier.Right, _pbMagnifier.Top, tbSearch.Width, _pbMagnifier.Height);//SearchTextBox
                Rectangle rectOption = new Rectangle(_pbContectList.Location, _pbContectList.Size);
                string value = TipText;
                // Left and Top of the elements are in client coordinates, so the screen mouse
                // position is converted into that space before the tests.
                Point mouseP = this.PointToClient(Control.MousePosition);
                if (rectClear.Contains(this.PointToClient(Control.MousePosition)))
                {
                    // Clear按钮
                    if (!string.IsNullOrEmpty(TipTextClear) && _pbClear.Visible)
                    {
                        value = TipTextClear;
                    }
                }
                else if (rectMenu.Contains(this.PointToClient(Control.MousePosition)))
                {
                    // 菜单按钮
                    if (!string.IsNullOrEmpty(TipTextMenu) && _pbMenu.Visible)
                    {
                        value = TipTextMenu;
                    }
                }
                else if (rectMagnifier.Contains(this.PointToClient(Control.MousePosition)))
                {
                    // 放大镜按钮
                    if (!string.IsNullOrEmpty(TipTextMagnifier) && _pbMagnifier.Visible)
                    {
                        value = TipTextMagnifier;
                    }
                }
                else if (rectOption.Contains(this.PointToClient(Control.MousePosition)))
                {
                    // 展示方式按钮
                    if (!string.IsNullOrEmpty(TipTextContectList) && _pbContectList.Visible)
                    {
                        value = TipTextContectList;
                    }
                }
                else
                {
                    _searchTip.Active = false;
                    value = string.Empty;
                }
                if (rectSearchTextBox.Contains(mouseP))
                {
                    tbSearch.TipText = TipText;
                }
                if (!string.IsNullOrEmpty(value))
                {
                    _searchTip.Active = true;
                    // SetToolTip is skipped when the text is unchanged, so steady movement over
                    // one element does not keep resetting the popup.
                    if (_searchTip.GetToolTip(this) != value)
                    {
                        _searchTip.SetToolTip(this, value);
                    }
                }
            }
            catch
            {
            }
        }

        private void tbSearch_MouseLeave(object sender, EventArgs e)
        {
        }

        private void tbSearch_MouseHover(object sender, EventArgs e)
        {
            try
            {
                // 重置tip
                ResetTip();
            }
            catch { }
        }

        /// <summary>
        /// A colour change needs only a repaint, because OnPaint reads the style on every paint.
        /// </summary>
        private void Instance_ColorChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Only the images are reloaded; positions are recomputed on the next resize or
        /// setter-driven layout.
        /// </summary>
        private void Instance_StyleChanged(object sender, EventArgs e)
        {
            TryLoadStyle();
        }

        private void TryLoadStyle()
        {
            try
            {
                Assembly currentAssembly = Assembly.GetAssembly(typeof(BListControlToolbar));
                // With BackgroundImage cleared, OnPaint draws a background image only when the
                // style supplies one.
                this.BackgroundImage = null;

                _pbMagnifier.Image = ListControlToolbarStyle.Instance.MagnifierImage
                    ?? ResourceHelper.GetResImage(currentAssembly, "Zenmevio.Client.Pc.Resource.Magnifier.png");

                _pbClear.Image = ListControlToolbarStyle.Instance.ClearImage
                    ?? ResourceHelper.GetResImage(currentAssembly, "Zenmevio.Client.Pc.Resource.Clear.png");

                // Unlike the other three elements, the menu icon always comes from the embedded
                // resource, never from the style.
                _pbMenu.Image = ResourceHelper.GetResImage(currentAssembly, "Zenmevio.Client.Pc.Resource.addressBookDefaultIcon1.png");

                _pbContectList.Image = ListControlToolbarStyle.Instance.TrackerMenuImage
                    ?? ResourceHelper.GetResImage(currentAssembly, "Zenmevio.Client.Pc.Resource.ContactBtn-Normal.png");
            }
            catch
            { }
        }

        private void BListControlToolbar_SizeChanged(object sender, System.EventArgs e)
        {
            AdjustChildControls();
        }

        /// <summary>
        /// 初始化无窗口控件
        /// </summary>
        private void InitializeWndlessComponent()
        {
            try
            {
                // The collection is bound to this control and receives the four windowless
                // elements created below.
                this._wndlessControls = new Zenmevio.Client.Pc.WndlessControls.WndlessControlCollection(this);

                // 放大镜按钮
                this._pbMagnifier = new Zenmevio.Client.Pc.WndlessControls.WndlessPictureBox();
                this._pbMagnifier.AutoSize = true;
                this._pbMagnifier.Anchor = AnchorStyles.Left;

                // 清空搜索框按钮
                _pbClear = new WndlessPictureBox();
                _pbClear.AutoSize = true;
                _pbClear.Anchor = AnchorStyles.Right;
                // The clear button starts hidden; tbSearch_TextChanged shows it once the box has
                // text.
                _pbClear.Visible = false;
                _pbClear.Click += new System.EventHandler(this._pbClear_Click);

                // 菜单按钮
                _pbMenu = new WndlessButton();
                _pbMenu.AutoSize = true;
                _pbMenu.Visible = true;
                _pbMenu.Anchor = AnchorStyles.Right;
                _pbMenu.Click += new EventHandler(pbMenu_Click);

                // 展示方式按钮
                _pbContectList = new WndlessButton();
                _pbContectList.AutoSize = true;
                _pbContectList.Visible = true;
                _pbContectList.Anchor = AnchorStyles.Right;
                _pbContectList.Click += new EventHandler(_pbContectList_Click);

                // 无窗口控件添加到列表中
                this._wndlessControls.Add(_pbMagnifier);
                this._wndlessControls.Add(_pbClear);
                this._wndlessControls.Add(_pbContectList);
                this._wndlessControls.Add(_pbMenu);
            }
            catch (System.Exception ex)
            {
                // Failures are only traced and construction of the toolbar continues.
                Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// 显示联系人菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _pbContectList_Click(object sender, EventArgs e)
        {
            // With no TrackbarMenu assigned, the click does nothing.
            if (TrackbarMenu == null) return;
            // The menu position is the button's location shifted by the parent's Location, with
            // the button's height added so the menu opens just below it.
            TrackbarMenu.DisplayWithActive(_pbContectList.Location.X + this.Parent.Location.X,
                _pbContectList.Location.Y + this.Parent.Location.Y + _pbContectList.Height);
        }

        private void _pbClear_Click(object sender, EventArgs e)
        {
            // Clearing raises TextChanged, whose handler also hides the clear button; the tip is
            // then reset to the search prompt and its popup closed.
            tbSearch.Clear();
            this._pbClear.Visible = false;
            _searchTip.SetToolTip(this, TipText);
            _searchTip.Hide(this);
        }

        private void pbMenu_Click(object sender, EventArgs e)
        {
            // Subscribers run before the dropdown is read, so a handler can still replace or clear
            // DropDownMenu before it is shown.
            if (EventButtonMenuClicked != null)
            {
                EventButtonMenuClicked(sender, e);
            }
            if (_dropdown != null)
            {
                // Opens at the menu button's bottom-left corner, in this control's coordinates.
                _dropdown.Show(this, _pbMenu.Left, _pbMenu.Bottom);
            }
        }

        /// <summary>
        /// Works leftward from Width-1: each visible right-hand button takes its width plus 2 px,
        /// the clear button its width plus 4 px, and the magnifier sits 4 px from the left. The
        /// text box then spans from 2 px right of the magnifier to 2 px left of the clear button.
        /// Example, Width 252 with 20 px buttons, a 12 px clear and a 14 px magnifier: display-mode
        /// at 229, menu at 207, clear at 191, text box X=20 and width 191-2-20 = 169.
        /// </summary>
        public void AdjustChildControls()
        {
            try
            {
                try
                {
                    // The inner catch swallows layout errors, and the outer finally still resumes
                    // layout, so every SuspendLayout is paired.
                    SuspendLayout();

                    const int gapPicutreBox = 2; //picturebox 间隔居中
                    const int gap = 4; //与左右边边距

                    // 为要展示方式按钮
                    int width = this.Width - 1;
                    int top = 0;

                    if (_pbContectList.Visible)
                    {
                        width -= _pbContectList.Width + gapPicutreBox;
                        // Each button is centred vertically, e.g. (21-18)/2 = 1 for an 18 px
                        // button in a 21 px bar.
                        top = (this.Height - _pbContectList.Height) / 2;
                        _pbContectList.SetBounds(width, top, 0, 0, BoundsSpecified.Location);
                    }
                    // 为菜单按钮留空
                    if (_pbMenu.Visible)
                    {
                        width -= _pbMenu.Width + gapPicutreBox;
                        top = (this.Height - _pbMenu.Height) / 2;
                        _pbMenu.SetBounds(width, top, 0, 0, BoundsSpecified.Location);
                    }

                    // Space for the clear button is reserved even while it is hidden, so the text
                    // box width does not jump when typing makes it appear.
                    width -= _pbClear.Width + gap;
                    // The clear button's top, computed with one pixel less height, is reused for
                    // the magnifier so both sit on the same line.
                    top = (this.Height - _pbClear.Height - 1) / 2;
                    _pbClear.SetBounds(width, top, 0, 0, BoundsSpecified.Location);
                    _pbMagnifier.SetBounds(gap, top, 0, 0, BoundsSpecified.Location);
                    // 为搜索框留空
                    width = _pbMagnifier.Right + gapPicutreBox;
                    top = (this.Height - tbSearch.Height) / 2;

                    int widthTextBox = _pbClear.Left - gapPicutreBox;
                    widthTextBox -= width;

                    // Only X, Y and Width are applied; the text box keeps its own height.
                    tbSearch.SetBounds(width, top, widthTextBox, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
                }
                catch { }
            }
            finally
            {
                ResumeLayout();
            }
        }

        public void SetDisapleToolbar()
        {
            // Acts only when both buttons are in the windowless collection; it unhooks their click
            // handlers (removal works because a new delegate to the same method and target
            // compares equal), then disables and hides them. AdjustChildControls is not called
            // here, so the text box keeps its width until the next layout run.
            if (_wndlessControls.Contains(_pbContectList)
                && _wndlessControls.Contains(_pbMenu))
            {
                _pbContectList.Click -= new EventHandler(_pbContectList_Click);
                _pbMenu.Click -= new EventHandler(pbMenu_Click);
                _pbContectList.Enabled = false;
                _pbMenu.Enabled = false;
                _pbContectList.Visible = false;
                _pbMenu.Visible = false;

            }
        }

        #region 背景区域优化
        /// <summary>
        /// tbSearch的EnabledChanged事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbSearch_EnabledChanged(object sender, EventArgs e)
        {
            bool value = this.tbSearch.Enabled;

            // The box's back colour and the rectangle OnPaint fills behind it both switch between
            // white and SystemColors.Control, and Invalidate keeps the two matching.
            this.tbSearch.BackColor = this.tbSearch.Enabled ? Color.White : SystemColors.Control;
            if (this._pbMagnifier != null)
            {
                this._pbMagnifier.Enabled = value;
            }

            if (this._pbClear != null)
            {
                this._pbClear.Enabled = value;
            }
            Invalidate();
        }

        /// <summary>
        /// tbSearch的TextChanged事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbSearch_TextChanged(object sender, EventArgs e)
        {
            // The clear button is visible exactly when the box has text.
            this._pbClear.Visible = tbSearch.Text.Length > 0;
            _lastString = tbSearch.Text;
        }
        #endregion


        /// <summary>
        /// Height is forced to the style's value; the nested size change this causes sets the same
        /// height again, which changes nothing further, and each pass reruns AdjustChildControls
        /// through the SizeChanged handler.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.Height = ListControlToolbarStyle.Instance._height;
        }

        /// <summary>
        /// In simple mode the background is a flat BackColor fill; otherwise the style's image, or
        /// this control's own, is tiled. With no image at all only heightGap widens to 4, which
        /// moves the text-box rectangle's left edge further out.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                #region 背景区域优化
                int heightGap = 2;
                Graphics g = e.Graphics;
                //绘制背景
                Image backgroundImage = ListControlToolbarStyle.Instance.BackgoundImage;
                if (backgroundImage == null)
                {
                    backgroundImage = this.BackgroundImage;
                }
                if (SimpleMode)
                {
                    using (var b = new SolidBrush(BackColor))
                    {
                        g.FillRectangle(b, ClientRectangle);
                    }
                }
                else
                {
                    if (backgroundImage != null)
                    {
                        // With a transparent colour set, the tiles are drawn into an offscreen
                        // bitmap and copied with a colour key whose low and high bounds are that
                        // one colour, so only pixels of exactly that colour are left undrawn; a
                        // theme colour matrix, if enabled, is applied in the same copy.
                        if (ListControlToolbarStyle.Instance.TransParentColor != null)
                        {
                            using (var ia = new ImageAttributes())
                            {
                                ia.SetColorKey(ListControlToolbarStyle.Instance.TransParentColor.Color, ListControlToolbarStyle.Instance.TransParentColor.Color);
                                if (ThemeManager.IsColorMatrix)
                                {
                                    ia.SetColorMatrix(ThemeManager.ChangedColorMatrix);
                                }
                                using (var bitmap = new Bitmap(ClientRectangle.Width, ClientRectangle.Height))
                                using (var backgroundPicture = Graphics.FromImage(bitmap))
                                {
                                    DrawHelper.DrawImage(backgroundPicture, ClientRectangle, backgroundImage, ImageLayout.Tile);
                                    g.DrawImage(bitmap, ClientRectangle, 0, 0, ClientRectangle.Width, ClientRectangle.Height, GraphicsUnit.Pixel, ia);
                                }
                            }
                        }
                        else
                        {
                            DrawHelper.DrawImage(g, ClientRectangle, backgroundImage, ImageLayout.Tile);
                        }
                    }
                    else
                    {
                        heightGap = 4;
                    }
                }
                // The rectangle runs from heightGap left of the magnifier to 3 px right of the
                // clear button. With the magnifier at Left 4, Top 4, Bottom 18 and the clear
                // button's Right at 203, normal mode gives (2,3)-(206,18) and simple mode one
                // pixel lower, (2,4)-(206,19).
                if (SimpleMode)
                {
                    _rectTextBox = Rectangle.FromLTRB(_pbMagnifier.Left - heightGap, _pbMagnifier.Top, _pbClear.Right + 3, _pbMagnifier.Bottom + 1);
                }
                else
                {
                    _rectTextBox = Rectangle.FromLTRB(_pbMagnifier.Left - heightGap, _pbMagnifier.Top - 1, _pbClear.Right + 3, _pbMagnifier.Bottom);
                }

                //绘制输入框背景
                if (tbSearch != null && !tbSearch.Enabled)
                {
                    // A disabled box gets SystemColors.Control behind it, matching the back colour
                    // tbSearch_EnabledChanged gives the box; an enabled one gets white.
                    using (var myBrush = new SolidBrush(SystemColors.Control))
                        g.FillRectangle(myBrush, _rectTextBox);
                }
                else
                    g.FillRectangle(Brushes.White, _rectTextBox);
                #endregion
                base.OnPaint(e);
            }
            catch (Exception ex)
            {
                // Paint errors are logged instead of propagating out of the paint cycle.
                ClientLogger.WriteException(ex);
            }
        }

        public void SetSearchFocus()
        {
            tbSearch.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribing first stops the long-lived singleton from calling back into this
            // control after disposal.
            ListControlToolbarStyle.Instance.StyleChanged -= Instance_StyleChanged;
            ListControlToolbarStyle.Instance.ColorChanged -= Instance_ColorChanged;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            tbSearch = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.SuspendLayout();
            // 
            // tbSearch
            // 
            this.tbSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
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
            // AddressBook_ToolBar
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
    }
}
