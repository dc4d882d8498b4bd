/*
 * Shows a popup picker that lays emoticons out in a paged grid of rowCount by colCount cells,
 * split across a recently used tab, a built-in tab and a custom tab. Hovering a tab label resets
 * the page, stores the category's item count and calls UpdateEmotionDisplay, which clamps the
 * page, enables or disables the paging items and rebuilds emoticonRegions through one of the three
 * Get*Region methods. The Paint handler draws those regions, their borders, the bottom operation
 * bar and the tab strip. MouseMove keeps the hover highlight, the tooltip and a delayed preview in
 * step, using GlobalTimer for the delay. MouseDown pages or opens the manager, and MouseClick
 * hides the popup and raises EmoticonSelected.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Resource;
using System.Collections.Generic;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Utils;
using WelreTia.CustomEmotion;


namespace Zenmevio.Client.Pc.BizControls
{
    public class DisplayEmoticons : PopupWindow
    {
        #region 枚举
        public enum MoreTextStatus
        {
            Normal,
            Hover,
            Leave
        }

        /// <summary>
        /// Chooses which of the three region builders UpdateEmotionDisplay calls and which tab
        /// label is drawn as active.
        /// </summary>
        enum EmotionCategory
        {
            FrequentEmotion,
            SystemEmotion,
            CustomEmotion,
        }
        #endregion

        #region 变量
        /// <summary>
        /// Each cell is this image size plus 12 pixels (see EmoticonSize), so with the defaults a
        /// cell is 31 by 31 and one page holds 11 * 5 = 55 emoticons.
        /// </summary>
        private int emoticonImageWidth = 19;
        private int emoticonImageHeight = 19;
        private int colCount = 11;
        private int rowCount = 5;

        /// <summary>
        /// Values stored in toolTip.Tag to record which bottom-bar item the tooltip currently
        /// shows; they are negative so they never equal the 1-based region counter used in
        /// MouseMove or the idle value -1.
        /// </summary>
        private const int constMgrTag = -10;
        private const int constPrevPageTag = -11;
        private const int constBackPageTag = -12;
        private const int constShowPageTag = -13;

        /// <summary>
        /// Extra height added to the form below the grid for the operation bar; seperatorHeight is
        /// the gap between the last grid row and the top of that bar.
        /// </summary>
        private int seperatorOperationItemHeight = 10;
        private Color fontOperationItemHoverColor = Color.FromArgb(0, 0, 255);
        private Color fontOperationItemColor = Color.FromArgb(0, 75, 151);

        private int paddingLeft = 7;
        private int paddingRight = 7;
        /// <summary>
        /// Equals the 24-pixel height of the tab strip, so the first grid row starts right under
        /// the tabs.
        /// </summary>
        private int paddingTop = 24;
        private int paddingBottom = 20;
        private int seperatorHeight = 5;
        private Color tabRegionColor = Color.FromArgb(230, 230, 230);
        private TabLabel lblFrequentEmotion;
        private TabLabel lblSystemEmotion;
        private TabLabel lblCustomEmotion;
        /// <summary>
        /// Strip behind the tab labels, sized in InitTabLabel once Width is known.
        /// </summary>
        private Rectangle tabRegion = new Rectangle();

        private Color lineColor = Color.FromArgb(222, 222, 222);

        private Color borderHightlightOutsideColor = Color.FromArgb(49, 106, 197);
        private Color borderHightlightInsideColor = Color.FromArgb(216, 227, 244);

        private Color fontColor = Color.FromArgb(51, 51, 51);
        private Color foreColorHover = Color.FromArgb(0, 136, 228);

        private EmotionCategory emotionCategory;

        /// <summary>
        /// Item count of the current category; UpdateEmotionDisplay and MouseMove both derive the
        /// page count from it as ceil(total / (rowCount * colCount)).
        /// </summary>
        private int totalEmotionAmount;
        /// <summary>
        /// Zero-based page number; it is reset to 0 on every tab switch and on deactivation.
        /// </summary>
        private int pageIndex;

        public event EventHandler<EmoticonEventArgs> EmoticonSelected;
        public event EventHandler DisplayEmoticonsHide;

        /// <summary>
        /// One args instance reused for every selection; its Emoticon is overwritten before each
        /// raise.
        /// </summary>
        EmoticonEventArgs ee = new EmoticonEventArgs();

        /// <summary>
        /// Bottom-bar items: the manager link, the page counter and the two paging links. Their
        /// rectangles are placeholders until the first paint measures their text.
        /// </summary>
        private OperationItem emoticonMgrOperation;
        private OperationItem emoticonMgrPageShow;
        private OperationItem emoticonMgrPageBack;
        private OperationItem emoticonMgrPagePrev;
        private System.Drawing.Font fontOperationItemHover;
        private System.Drawing.Font fontOperationItem;

        private bool _showCustomEmotion = true;
        /// <summary>
        /// The recently used tab and the custom tab are shown or hidden together; the built-in tab
        /// always stays. Nothing happens when the value is unchanged.
        /// </summary>
        public bool ShowCustomEmotion
        {
            get { return _showCustomEmotion; }
            set
            {
                if ( _showCustomEmotion != value )
                {
                    _showCustomEmotion = value;
                    if ( _showCustomEmotion )
                    {
                        lblCustomEmotion.Visible = true;
                        lblFrequentEmotion.Visible = true;
                        ReArrangeTabLabel();
                    }
                    else
                    {
                        lblCustomEmotion.Visible = false;
                        lblFrequentEmotion.Visible = false;
                        ReArrangeTabLabel();
                    }
                }
            }
        }
        #endregion
        #region 私有变量
        /// <summary>
        /// Cells of the current page; cleared and rebuilt on every UpdateEmotionDisplay and
        /// hit-tested by MouseMove and MouseClick.
        /// </summary>
        private List<Zenmevio.Client.Resource.Emoticon> frequentEmoticons;
        private List<SystemEmoticon> emoticons;
        private List<EmoticonRegion> emoticonRegions;

        private DisplayPreviewEmotion _preview_emotion;

        /// <summary>
        /// Filled during each paint by DrawEmoticon so that all cell borders of one colour are
        /// drawn in a single DrawRectangles call.
        /// </summary>
        private List<Rectangle> rects = new List<Rectangle>();
        private List<Rectangle> rectsHightlightOutside = new List<Rectangle>();
        private List<Rectangle> rectsHightlightInside = new List<Rectangle>();
        private Rectangle rectBorder;

        /// <summary>
        /// Region under the pointer and the one that was under it on the previous move; comparing
        /// their Ids decides whether the preview image must be reloaded.
        /// </summary>
        private EmoticonRegion currentEmoticonRS;
        private EmoticonRegion lastEmoticonRS;
        private Font fontHover;

        /// <summary>
        /// Sid of the account whose custom emotion manager is held; -1 until a framework window
        /// supplies one. Activated compares it to spot an account change.
        /// </summary>
        private long m_lLastUserSid = -1;

        /// <summary>
        /// Recreated and disposed by each Paint, and used by DrawBorder and DrawOperationRegion
        /// only while that paint runs.
        /// </summary>
        private Pen pen;
        protected ToolTip toolTip;
        private IFrameworkWindow m_frameworkWindow;
        private ICustomEmotionManager m_customEmotionMgr;
        #endregion

        /// <summary>
        /// InitComponent must run first because it creates the operation items and preview that
        /// later steps use. Width and Height come from the grid only here: with defaults Width = 7
        /// + 7 + 11 * 31 = 355 and Height = 24 + 20 + 5 * 31 + 10 = 209, so later changes to rows,
        /// columns or image size do not resize the form. InitTabLabel and CalOperationItemRect read
        /// Width, so they come after it is set.
        /// </summary>
        public DisplayEmoticons( IFrameworkWindow frameworkWindow )
        {
            InitComponent();
            m_frameworkWindow = frameworkWindow;

            // Without a framework window the custom emotion manager stays null, and
            // UpdateEmotionDisplay then returns before building any regions.
            if ( m_frameworkWindow != null )
            {
                m_customEmotionMgr = m_frameworkWindow.AccountManager.CurrentUser.CustomEmotionManager;
                m_lLastUserSid = m_frameworkWindow.AccountManager.CurrentUser.Sid;
            }

            Width = paddingLeft + paddingRight + colCount * EmoticonSize.Width;
            Height = paddingTop + paddingBottom + rowCount * EmoticonSize.Height + seperatorOperationItemHeight;
            emoticons = SystemEmoticons.DistinctList;
            emoticonRegions = new List<EmoticonRegion>();

            InitTabLabel();
            CalOperationItemRect();
        }

        #region 初始化成员
        /// <summary>
        /// Creates fonts, hooks the form's own events, builds the four bottom-bar items with empty
        /// rectangles and adds the hidden 57 by 57 preview control at the grid's top-left corner.
        /// </summary>
        protected void InitComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.fontHover = new System.Drawing.Font( this.Font, FontStyle.Underline );
            this.fontOperationItemHover = new System.Drawing.Font( "Arial",9f, System.Drawing.FontStyle.Underline );
            this.fontOperationItem = new System.Drawing.Font( "Arial",9f, System.Drawing.FontStyle.Regular );
            // DisplayEmoticons
            this.Name = "我的表情";
            this.ForeColor = fontColor;
            this.Paint += new PaintEventHandler( this.DisplayEmoticons_Paint );
            this.MouseMove += new MouseEventHandler( this.DisplayEmoticons_MouseMove );
            this.MouseClick += new System.Windows.Forms.MouseEventHandler( this.DisplayEmoticons_MouseClick );
            this.MouseDown += new System.Windows.Forms.MouseEventHandler( this.DisplayEmoticons_MouseDown );
            this.MouseLeave += new System.EventHandler( this.DisplayEmoticons_MouseLeave );
            this.Deactivate += new System.EventHandler( this.DisplayEmoticons_Deactivate );
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler( this.DisplayEmoticons_FormClosed );
            this.Activated += new System.EventHandler( this.DisplayEmoticons_Activated );

            Rectangle rect = Rectangle.Empty;

            // Only the manager item starts clickable; UpdateEmotionDisplay decides for the paging
            // items.
            emoticonMgrOperation = new OperationItem( 1, rect, false, true, "+表情管理" );
            emoticonMgrPageShow = new OperationItem( 2, rect, false, false, "1/1" );
            emoticonMgrPageBack = new OperationItem( 3, rect, false, false, "上一页" );
            emoticonMgrPagePrev = new OperationItem( 4, rect, false, false, "下一页" );

            this.toolTip = new ToolTip( this.components );
            // MouseMove casts Tag to int, so it has to hold an int from the start; -1 means no
            // tooltip is shown.
            toolTip.Tag = -1;

            this._preview_emotion = new DisplayPreviewEmotion();
            this.SuspendLayout();

            this._preview_emotion.Location = new System.Drawing.Point( paddingLeft, paddingTop );
            this._preview_emotion.Size = new System.Drawing.Size( 57, 57 );

            this._preview_emotion.Visible = false;

            this.Controls.Add( this._preview_emotion );
            this.ResumeLayout( false );
        }

        /// <summary>
        /// Releases the tooltip, the fonts created in InitComponent and the last paint's pen after
        /// the base form has been disposed.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            base.Dispose( disposing );

            if ( disposing )
            {
                if ( toolTip != null )
                {
                    toolTip.Dispose();
                }
                if ( fontOperationItem != null )
                {
                    fontOperationItem.Dispose();
                }
                if ( fontOperationItemHover != null )
                {
                    fontOperationItemHover.Dispose();
                }
                if ( fontHover != null )
                {
                    fontHover.Dispose();
                }
                if ( pen != null )
                {
                    pen.Dispose();
                }
            }
        }
        #endregion

        /// <summary>
        /// Shows the form at the given point, then fakes a hover on the default tab so the grid is
        /// filled: the recently used tab when custom emotions are on, otherwise the built-in tab.
        /// The handlers ignore their null arguments.
        /// </summary>
        public void Display( int x, int y )
        {
            this.DisplayWithActive( x, y );
            _preview_emotion.Visible = false;
            if ( this.ShowCustomEmotion )
            {
                lblFrequentEmotion_MouseEnter( null, null );
            }
            else
            {
                lblSystemEmotion_MouseEnter( null, null );
            }
        }

        /// <summary>
        /// Copies the delegate to a local before the null check so an unsubscribe between the check
        /// and the call cannot leave a null to invoke.
        /// </summary>
        public void OnEmoticonSelected( EmoticonEventArgs e )
        {
            EventHandler<EmoticonEventArgs> temp = EmoticonSelected;
            if ( null != temp )
            {
                temp( this, e );
            }
        }

        public void OnDisplayEmoticonsHide( EventArgs e )
        {
            EventHandler temp = DisplayEmoticonsHide;
            if ( null != temp )
            {
                temp( this, e );
            }
        }

        /// <summary>
        /// Hides the form, tells subscribers and stops the preview animation. Being declared with
        /// new, it runs only when called through a DisplayEmoticons reference, not through a
        /// base-typed one.
        /// </summary>
        public new void Hide()
        {
            base.Hide();
            OnDisplayEmoticonsHide( EventArgs.Empty );
            _preview_emotion.Visible = false;
            this._preview_emotion.EndAnimate();
        }

        #region 获取表情区域属性

        /// <summary>
        /// Builds one region per grid cell from the distinct built-in list. The cell's absolute
        /// index is its position in the page plus pageIndex * rowCount * colCount; for example on
        /// page 1 the cell at row 0, column 3 maps to 55 + 3 = 58. Cells past the end of the list
        /// stay empty, so the last page can be partly filled.
        /// </summary>
        private void GetSystemEmotionRegion( int startIndex,int amount )
        {
            this.rectBorder = new Rectangle( 0, 0, this.Width - 1, this.Height - 1 );
            Point p = new Point( paddingLeft, paddingTop );
            emoticonRegions.Clear();

            SystemEmoticon item;
            string shortCut = string.Empty;
            for ( int i = 0; i < this.rowCount; i++ )
            {
                // Cell origins step by the full cell size, so column j starts at 7 + j * 31 with
                // the defaults.
                p.Y = paddingTop + i * EmoticonSize.Height;

                for ( int j = 0; j < this.colCount; j++ )
                {
                    p.X = paddingLeft + j * EmoticonSize.Width;
                    int index = i * colCount + j+pageIndex*this.rowCount*this.colCount;
                    item = null;
                    shortCut = string.Empty;

                    if ( index < emoticons.Count && index >= startIndex )
                    {
                        item = emoticons[index];
                        shortCut = item.Shortcut;
                        EmoticonRegion er = new EmoticonRegion( p, EmoticonImageSize,item );
                        er.ID = shortCut;
                        emoticonRegions.Add( er );
                    }
                }
            }
        }

        /// <summary>
        /// Fetches just the current page's custom emotions from the manager and wraps each one,
        /// with its thumbnail, as a CustomEmoticon whose Id also becomes the region's ID. Returns
        /// with the old regions untouched when there is no manager, and with the regions cleared
        /// when the fetch is empty.
        /// </summary>
        private void GetCustomEmotionRegion( int startIndex , int amount )
        {
            if ( m_customEmotionMgr == null )
            {
                return;
            }

            this.rectBorder = new Rectangle( 0, 0, this.Width - 1, this.Height - 1 );
            Point p = new Point( paddingLeft, paddingTop );
            emoticonRegions.Clear();

            CustomEmoticon cItem;
            // The end index is clamped to the last owned emotion. With 60 emotions on page 1,
            // start is 55 and end becomes 59 rather than 110.
            int endIndex = startIndex + amount;
            if ( endIndex >= m_customEmotionMgr.OwnerEmotions.Count )
            {
                endIndex = m_customEmotionMgr.OwnerEmotions.Count - 1;
            }

            List<WelreTia.CustomEmotion.CustomEmotion> continueEmos =
                m_customEmotionMgr.OwnerEmotions.GetEmotions( startIndex, endIndex );

            if ( continueEmos.Count <= 0 )
            {
                return;
            }

            string shortCut = string.Empty;
            for ( int i = 0; i < this.rowCount; i++ )
            {
                p.Y = paddingTop + i * EmoticonSize.Height;

                for ( int j = 0; j < this.colCount; j++ )
                {
                    p.X = paddingLeft + j * EmoticonSize.Width;
                    int index = i * colCount + j + pageIndex * this.rowCount * this.colCount;
                    // The fetched list holds only this page, so it is indexed by the cell's
                    // position within the page rather than by the absolute index.
                    int conIndex = i * colCount + j;
                    cItem = null;
                    shortCut = string.Empty;

                    // A cell is filled only while its absolute index falls inside the fetched
                    // range, so trailing cells of the last page stay empty.
                    if ( index < startIndex + continueEmos.Count && index >= startIndex )
                    {
                        System.Drawing.Image img = m_customEmotionMgr.GetThumbnailEmotionImage( continueEmos[conIndex]);
                        shortCut = continueEmos[conIndex].Id;
                        cItem = new CustomEmoticon( continueEmos[ conIndex ].ShortCut, img, continueEmos[ conIndex ].Name, shortCut );
                        EmoticonRegion er = new EmoticonRegion( p, EmoticonImageSize, cItem );
                        er.ID = shortCut;
                        emoticonRegions.Add( er );
                    }
                }
            }
        }

        /// <summary>
        /// Same cell mapping as the custom builder, but the items come from the manager's recently
        /// used list, fetched from startIndex to startIndex + amount, and are used as they are.
        /// </summary>
        private void GetFrequentEmotionRegion(int startIndex,int amount)
        {
            if ( m_customEmotionMgr == null )
            {
                return;
            }

            this.rectBorder = new Rectangle(0,0,this.Width-1,this.Height-1);
            Point p = new Point(paddingLeft,paddingTop);
            emoticonRegions.Clear();
            this.frequentEmoticons = m_customEmotionMgr.GetRecentlyUsedEmoticons( startIndex, startIndex + amount );

            if ( frequentEmoticons.Count <= 0 )
            {
                return;
            }

            Emoticon it;
            string shortCut = string.Empty;
            for (int i=0;i<this.rowCount;i++)
            {
                p.Y = paddingTop + i * EmoticonSize.Height;

                for (int j=0;j<this.colCount;j++)
                {
                    p.X = paddingLeft + j * EmoticonSize.Width;
                    int index = i * colCount + j+pageIndex*this.rowCount*this.colCount;
                    int currentIndex = i * colCount + j;
                    it = null;
                    shortCut = string.Empty;

                    if (index < startIndex+frequentEmoticons.Count && index >= startIndex)
                    {
                        it = frequentEmoticons[currentIndex];
                        shortCut = it.Shortcut;
                        EmoticonRegion er = new EmoticonRegion(p,EmoticonImageSize,it);
                        er.ID = shortCut;
                        emoticonRegions.Add(er);
                    }
                }
            }
        }

        /// <summary>
        /// Places the bottom-bar items at the same top, 24 + 5 * 31 + 5 = 184 with the defaults.
        /// The int.MaxValue width marks a rectangle as not yet measured; DrawOperationRegion
        /// replaces it with one sized to the text on the first paint, so the lefts given here are
        /// provisional.
        /// </summary>
        public void CalOperationItemRect()
        {
            int top = paddingTop + rowCount * EmoticonSize.Height + seperatorHeight;

            emoticonMgrOperation.RectOperation = new Rectangle( 10, top, int.MaxValue, int.MaxValue );
            emoticonMgrPageShow.RectOperation = new Rectangle( this.Width / 2, top, int.MaxValue, int.MaxValue );
            emoticonMgrPageBack.RectOperation = new Rectangle( this.Width / 5 * 3, top, int.MaxValue, int.MaxValue );
            emoticonMgrPagePrev.RectOperation = new Rectangle( this.Width / 5 * 4, top, int.MaxValue, int.MaxValue );
        }

        /// <summary>
        /// Clamps pageIndex to the available pages, enables the paging items, writes the page
        /// counter text and rebuilds the regions for the current category, then invalidates.
        /// Returns -1 on the first page, 1 on the last page and 0 in between; a single page returns
        /// 1 because the later test wins. Returns 0 without doing anything when there is no custom
        /// emotion manager, whatever the category, and logs and returns on any exception.
        /// </summary>
        public int UpdateEmotionDisplay()
        {
            int pageEdge = 0;
            try
            {
                if ( this.m_customEmotionMgr == null )
                {
                    return pageEdge;
                }

                // For example 120 items at 55 per page gives ceil(2.18) = 3 pages.
                int pageCount = (int)Math.Ceiling( totalEmotionAmount / ( (double)rowCount * (double)colCount ) );

                // An empty category gives 0 pages and pageIndex -1 here, which the next check
                // raises back to 0.
                if ( pageIndex >= pageCount )
                {
                    pageIndex = pageCount - 1;
                }

                if ( pageIndex < 0 )
                {
                    pageIndex = 0;
                }

                if ( pageIndex > 0 )
                {
                    emoticonMgrPageBack.IsCanClick = true;
                }
                else
                {
                    emoticonMgrPageBack.IsCanClick = false;
                    pageEdge = -1;
                }

                if ( pageIndex + 1 < pageCount )
                {
                    emoticonMgrPagePrev.IsCanClick = true;
                }
                else
                {
                    emoticonMgrPagePrev.IsCanClick = false;
                    pageEdge = 1;
                }

                // Only the counter text is changed here, so an empty category reads as 1/1 while
                // both paging items stay disabled.
                if ( pageCount == 0 )
                {
                    pageCount = 1;
                }
                int displayPageIndex = pageIndex + 1;
                emoticonMgrPageShow.Text = displayPageIndex.ToString() + "/" + pageCount.ToString();

                switch ( this.emotionCategory )
                {
                    case EmotionCategory.FrequentEmotion:
                        this.GetFrequentEmotionRegion( pageIndex * rowCount * colCount, rowCount * colCount );
                        break;
                    case EmotionCategory.SystemEmotion:
                        this.GetSystemEmotionRegion( pageIndex * rowCount * colCount, rowCount * colCount );
                        break;
                    case EmotionCategory.CustomEmotion:
                        this.GetCustomEmotionRegion( pageIndex * rowCount * colCount, rowCount * colCount );
                        break;
                }

                this.Invalidate();
                return pageEdge;
            }
            catch ( Exception ex )
            {
                ClientLogger.WriteException( ex );
                return pageEdge;
            }
        }

        /// <summary>
        /// Draws only the regions whose image rectangle meets the paint's clip rectangle, which
        /// keeps small invalidations cheap.
        /// </summary>
        private void DrawEmoticons( Graphics g, Rectangle r )
        {
            Rectangle rect;
            foreach ( EmoticonRegion item in this.emoticonRegions )
            {
                rect = item.RectEmoticonImage;
                if ( rect.IntersectsWith( r ) )
                {
                    this.DrawEmoticon( g, item );
                }
            }
        }

        /// <summary>
        /// Draws the image and queues the cell's border rectangles; Paint strokes the queued
        /// rectangles afterwards in one call per colour. A selected cell adds two extra borders for
        /// the hover highlight.
        /// </summary>
        private void DrawEmoticon( Graphics g, EmoticonRegion er )
        {
            if ( er == null )
            {
                return;
            }
            this.rects.Add( er.RectEmoticonInside );

            if ( er.Emoticon != null && er.Emoticon.PreviewImage != null )
            {
                g.DrawImage( er.Emoticon.PreviewImage, er.RectEmoticonImage );
            }

            if ( er.IsSelected )
            {
                this.rectsHightlightOutside.Add( er.RectEmoticonOutside );
                this.rectsHightlightInside.Add( er.RectEmoticonMiddle );
            }
        }
        #endregion

        #region TabLabel
        /// <summary>
        /// Label used as a tab: it draws a grey border and, when active, a white background plus a
        /// white line over its bottom border so it merges with the grid area below.
        /// </summary>
        class TabLabel : Label
        {
            private bool actived;

            public TabLabel()
            {
            }

            public bool Actived
            {
                get { return actived; }
                set { actived = value; }
            }

            Color activedBackColor = Color.White;
            Color deactivedBackColor = Color.FromArgb( 230, 230, 230 );
            public static Color borderColor = Color.FromArgb( 200, 200, 200 );

            protected override void OnPaint( PaintEventArgs e )
            {
                base.OnPaint( e );

                e.Graphics.DrawRectangle( new Pen( borderColor ), new Rectangle( this.ClientRectangle.Left,
                    this.ClientRectangle.Top, this.ClientRectangle.Width - 1, this.ClientRectangle.Height - 1 ) );

                if ( actived )
                {
                    this.BackColor = activedBackColor;
                    e.Graphics.DrawLine( new Pen( Color.White ), new Point(
                        this.ClientRectangle.Left + 1, this.ClientRectangle.Bottom - 1 ), new Point( 
                        this.ClientRectangle.Right - 2, this.ClientRectangle.Bottom - 1 ) );
                }
                else
                {
                    this.BackColor = deactivedBackColor;
                }
            }
        }
        #endregion

        #region TabLabel初始化
        /// <summary>
        /// Creates the three tab labels at top 4 and height 20, each as wide as its measured
        /// caption plus 4 pixels, placed left to right with no gap. Reading Handle forces the
        /// form's window handle to exist so a Graphics can measure the text.
        /// </summary>
        private void InitTabLabel()
        {
            int top = 4;
            int height = 20;
            using ( Graphics g = Graphics.FromHwnd( this.Handle ) )
            {
                SizeF s = SizeF.Empty;
                lblFrequentEmotion = new TabLabel();
                lblFrequentEmotion.Text = "常用表情";
                lblFrequentEmotion.AutoSize = false;
                lblFrequentEmotion.TextAlign = ContentAlignment.MiddleCenter;
                lblFrequentEmotion.ForeColor = fontOperationItemColor;
                s = g.MeasureString( lblFrequentEmotion.Text, this.Font );
                lblFrequentEmotion.Size = new System.Drawing.Size( (int)s.Width + 4, height );
                lblFrequentEmotion.Location = new Point( paddingLeft, top );
                lblFrequentEmotion.MouseEnter += new EventHandler( this.lblFrequentEmotion_MouseEnter );

                lblSystemEmotion = new TabLabel();
                lblSystemEmotion.Text = "飞信表情";
                lblSystemEmotion.AutoSize = false;
                lblSystemEmotion.TextAlign = ContentAlignment.MiddleCenter;
                lblSystemEmotion.ForeColor = fontOperationItemColor;
                s = g.MeasureString( lblSystemEmotion.Text, this.Font );
                lblSystemEmotion.Size = new System.Drawing.Size( (int)s.Width + 4, height );
                lblSystemEmotion.Location = new Point( lblFrequentEmotion.Right, top );
                lblSystemEmotion.MouseEnter += new EventHandler( this.lblSystemEmotion_MouseEnter );

                lblCustomEmotion = new TabLabel();
                lblCustomEmotion.Text = "自定义表情";
                lblCustomEmotion.AutoSize = false;
                lblCustomEmotion.TextAlign = ContentAlignment.MiddleCenter;
                lblCustomEmotion.ForeColor = fontOperationItemColor;
                s = g.MeasureString( lblCustomEmotion.Text, this.Font );
                lblCustomEmotion.Size = new System.Drawing.Size( (int)s.Width + 4, height );
                lblCustomEmotion.Location = new Point( lblSystemEmotion.Right, top );
                lblCustomEmotion.MouseEnter += new EventHandler( this.lblCustomEmotion_MouseEnter );
            }

            // The strip is 24 pixels high, matching paddingTop, and spans almost the full form
            // width.
            this.tabRegion.Location = new Point( 1, 0 );
            this.tabRegion.Size = new Size( this.Width - 1, 24 );

            this.SuspendLayout();
            this.Controls.Add( this.lblFrequentEmotion );
            this.Controls.Add( this.lblSystemEmotion );
            this.Controls.Add( this.lblCustomEmotion );
            this.ResumeLayout( false );
            this.PerformLayout();
        }

        /// <summary>
        /// Returns quietly if the labels do not exist yet. With custom emotions off, only the
        /// built-in label is moved to the left edge, since the other two are hidden by the
        /// ShowCustomEmotion setter.
        /// </summary>
        private void ReArrangeTabLabel()
        {
            int top = 4;
            if ( lblFrequentEmotion == null ||
                lblSystemEmotion == null ||
                lblCustomEmotion == null )
            {
                return;
            }

            if ( ShowCustomEmotion )
            {
                lblFrequentEmotion.Location = new Point( paddingLeft, top );
                lblSystemEmotion.Location = new Point( lblFrequentEmotion.Right, top );
                lblCustomEmotion.Location = new Point( lblSystemEmotion.Right, top );
            }
            else
            {
                lblSystemEmotion.Location = new Point( paddingLeft, top );
            }
        }

        /// <summary>
        /// Deactivates the label of the category still stored in emotionCategory and activates the
        /// new one, so callers must call it before they assign the new category.
        /// </summary>
        private void UpdateTabLabelState( EmotionCategory newEC )
        {
            switch ( this.emotionCategory )
            {
                case EmotionCategory.FrequentEmotion:
                    this.lblFrequentEmotion.Actived = false;
                    this.lblFrequentEmotion.Invalidate();
                    break;
                case EmotionCategory.SystemEmotion:
                    this.lblSystemEmotion.Actived = false;
                    this.lblSystemEmotion.Invalidate();
                    break;
                case EmotionCategory.CustomEmotion:
                    this.lblCustomEmotion.Actived = false;
                    this.lblCustomEmotion.Invalidate();
                    break;
            }

            switch ( newEC )
            {
                case EmotionCategory.FrequentEmotion:
                    this.lblFrequentEmotion.Actived = true;
                    this.lblFrequentEmotion.Invalidate();
                    break;
                case EmotionCategory.SystemEmotion:
                    this.lblSystemEmotion.Actived = true;
                    this.lblSystemEmotion.Invalidate();
                    break;
                case EmotionCategory.CustomEmotion:
                    this.lblCustomEmotion.Actived = true;
                    this.lblCustomEmotion.Invalidate();
                    break;
            }
        }

        #endregion TabLabel

        /// <summary>
        /// Hides the preview, stops its animation and cancels any pending delayed show. Unlike
        /// HideEmotionPreview, it always ends the animation and unregisters without checking first.
        /// </summary>
        private void HidePreviewEmotion( )
        {
            this._preview_emotion.Visible = false;
            this._preview_emotion.EndAnimate();
            GlobalTimer.Unregister( new EventHandler( _preview_timer_Tick ) );
        }

        #region TabLabel MouseEvent
        /// <summary>
        /// Tabs switch on hover rather than on click. Each handler hides the preview, moves the
        /// active tab, resets to page 0 and stores the item count before rebuilding the grid.
        /// </summary>
        private void lblFrequentEmotion_MouseEnter( object sender,EventArgs e )
        {
            HidePreviewEmotion();
            UpdateTabLabelState( EmotionCategory.FrequentEmotion );
            this.pageIndex = 0;
            // With no manager the recent and custom tabs count no items.
            this.totalEmotionAmount = m_customEmotionMgr != null ? m_customEmotionMgr.RecentlyUsedCount : 0;
            this.emotionCategory = EmotionCategory.FrequentEmotion;
            
            this.UpdateEmotionDisplay();
        }

        private void lblSystemEmotion_MouseEnter( object sender,EventArgs e )
        {
            HidePreviewEmotion();
            UpdateTabLabelState( EmotionCategory.SystemEmotion );
            this.pageIndex = 0;
            // The built-in count comes from the distinct list loaded in the constructor.
            this.totalEmotionAmount = this.emoticons.Count;
            this.emotionCategory = EmotionCategory.SystemEmotion;

            this.UpdateEmotionDisplay();
        }

        private void lblCustomEmotion_MouseEnter( object sender, EventArgs e )
        {
            HidePreviewEmotion();
            UpdateTabLabelState( EmotionCategory.CustomEmotion );
            this.pageIndex = 0;
            this.totalEmotionAmount = m_customEmotionMgr != null ? m_customEmotionMgr.OwnerEmotions.Count : 0;
            this.emotionCategory = EmotionCategory.CustomEmotion;

            // With no custom emotions the grid is just cleared and repainted, and
            // UpdateEmotionDisplay is skipped.
            if ( this.totalEmotionAmount <= 0 )
            {
                this.emoticonRegions.Clear();
                this.Invalidate();
                return;
            }

            this.UpdateEmotionDisplay();
        }
        #endregion

        /// <summary>
        /// Uses the pen created by the current Paint, so it may only be called from inside Paint.
        /// </summary>
        private void DrawBorder( Graphics g )
        {
            pen.Color = lineColor;
            g.DrawRectangle( pen, this.rectBorder );
        }

        /// <summary>
        /// Measures each bottom-bar item the first time it is drawn, then draws it. The manager
        /// link sits at x = 10, the counter is centred, the next-page link is right-aligned at
        /// Width - 7 - its width, and the previous-page link sits 7 pixels to the left of that. For
        /// example, if both paging texts measure 40 pixels, next starts at 355 - 7 - 40 = 308 and
        /// previous at 308 - 7 - 40 = 261.
        /// </summary>
        private void DrawOperationRegion( Graphics g )
        {
            int left = 10;
            if ( emoticonMgrOperation.RectOperation.Width > this.Width )
            {
                SizeF size = g.MeasureString( emoticonMgrOperation.Text, fontOperationItem );
                emoticonMgrOperation.RectOperation = new Rectangle( left, emoticonMgrOperation.RectOperation.Top,
                    (int)size.Width + 1, (int)size.Height + 1 );
            }

            if ( emoticonMgrPageShow.RectOperation.Width > this.Width )
            {
                SizeF size = g.MeasureString( emoticonMgrPageShow.Text, fontOperationItem );
                left = (int)( this.Width / 2 - size.Width / 2f );
                emoticonMgrPageShow.RectOperation = new Rectangle( left, emoticonMgrPageShow.RectOperation.Top,
                    (int)size.Width + 1, (int)size.Height + 1 );
            }

            if ( emoticonMgrPagePrev.RectOperation.Width > this.Width )
            {
                SizeF size = g.MeasureString( emoticonMgrPagePrev.Text, fontOperationItem );
                left = (int)( this.Width - this.paddingRight - size.Width );
                emoticonMgrPagePrev.RectOperation = new Rectangle( left, emoticonMgrPagePrev.RectOperation.Top,
                    (int)size.Width + 1, (int)size.Height + 1 );
            }

            if ( emoticonMgrPageBack.RectOperation.Width > this.Width )
            {
                SizeF size = g.MeasureString( emoticonMgrPageBack.Text, fontOperationItem );
                // Depends on left still holding the next-page link's position from the block
                // above, so those two blocks have to run in this order during the first paint.
                left = left - paddingRight - (int)size.Width;
                emoticonMgrPageBack.RectOperation = new Rectangle( left, emoticonMgrPageBack.RectOperation.Top,
                    (int)size.Width + 1, (int)size.Height + 1 );
            }

            pen.Color = fontOperationItemColor;

            // An item is drawn in the hover colour with the underlined font only when it is both
            // hovered and clickable; the shifted one-pixel offset gives a pressed look.
            if ( emoticonMgrOperation.IsSelected && emoticonMgrOperation.IsCanClick )
            {
                pen.Color = fontOperationItemHoverColor;
            }

            using ( System.Drawing.Brush brush = pen.Brush )
            {
                if ( emoticonMgrOperation.IsSelected && emoticonMgrOperation.IsCanClick )
                {
                    g.DrawString( emoticonMgrOperation.Text, fontOperationItemHover,
                        brush, emoticonMgrOperation.RectOperation.Left + 1, emoticonMgrOperation.RectOperation.Top + 1 );
                }
                else
                {
                    g.DrawString( emoticonMgrOperation.Text, fontOperationItem,
                        brush, emoticonMgrOperation.RectOperation.Left, emoticonMgrOperation.RectOperation.Top );
                }
            }

            pen.Color = fontOperationItemColor;

            if ( emoticonMgrPageShow.IsSelected && emoticonMgrPageShow.IsCanClick )
            {
                pen.Color = fontOperationItemHoverColor;
            }

            using ( System.Drawing.Brush brush = pen.Brush )
            {
                if ( emoticonMgrPageShow.IsSelected && emoticonMgrPageShow.IsCanClick )
                {
                    g.DrawString( emoticonMgrPageShow.Text, fontOperationItemHover,
                        brush, emoticonMgrPageShow.RectOperation.Left, emoticonMgrPageShow.RectOperation.Top );
                }
                else
                {
                    g.DrawString( emoticonMgrPageShow.Text, fontOperationItem,
                        brush, emoticonMgrPageShow.RectOperation.Left , emoticonMgrPageShow.RectOperation.Top );
                }
            }

            // Paging links are drawn only while they are clickable, so on the first or last page
            // the matching link disappears. The page counter is always drawn.
            if ( emoticonMgrPagePrev.IsCanClick )
            {
                pen.Color = fontOperationItemColor;

                if ( emoticonMgrPagePrev.IsSelected && emoticonMgrPagePrev.IsCanClick )
                {
                    pen.Color = fontOperationItemHoverColor;
                }

                using ( System.Drawing.Brush brush = pen.Brush )
                {
                    if ( emoticonMgrPagePrev.IsSelected && emoticonMgrPagePrev.IsCanClick )
                    {
                        g.DrawString( emoticonMgrPagePrev.Text, fontOperationItemHover,
                            brush, emoticonMgrPagePrev.RectOperation.Left + 1, emoticonMgrPagePrev.RectOperation.Top + 1 );
                    }
                    else
                    {
                        g.DrawString( emoticonMgrPagePrev.Text, fontOperationItem,
                            brush, emoticonMgrPagePrev.RectOperation.Left, emoticonMgrPagePrev.RectOperation.Top );
                    }
                }
            }

            if ( emoticonMgrPageBack.IsCanClick )
            {
                pen.Color = fontOperationItemColor;

                if ( emoticonMgrPageBack.IsSelected && emoticonMgrPageBack.IsCanClick )
                {
                    pen.Color = fontOperationItemHoverColor;
                }

                using ( System.Drawing.Brush brush = pen.Brush )
                {
                    if ( emoticonMgrPageBack.IsSelected && emoticonMgrPageBack.IsCanClick )
                    {
                        g.DrawString( emoticonMgrPageBack.Text, fontOperationItemHover,
                            brush, emoticonMgrPageBack.RectOperation.Left + 1, emoticonMgrPageBack.RectOperation.Top + 1 );
                    }
                    else
                    {
                        g.DrawString( emoticonMgrPageBack.Text, fontOperationItem,
                            brush, emoticonMgrPageBack.RectOperation.Left, emoticonMgrPageBack.RectOperation.Top );
                    }
                }
            }
        }

        #region 属性相关
        /// <summary>
        /// Sizes are read each time regions are built, but the form's own size was fixed in the
        /// constructor.
        /// </summary>
        public int EmoticonImageWidth
        {
            get
            {
                return this.emoticonImageWidth;
            }
            set
            {
                this.emoticonImageWidth = value;
            }
        }

        public int EmoticonImageHeight
        {
            get
            {
                return this.emoticonImageHeight;
            }
            set
            {
                this.emoticonImageHeight = value;
            }
        }

        public Size EmoticonImageSize
        {
            get
            {
                return new Size( this.EmoticonImageWidth, this.EmoticonImageHeight );
            }
        }
        /// <summary>
        /// Cell size is the image size plus 12 pixels, leaving 6 on each side for the border rings.
        /// </summary>
        public Size EmoticonSize
        {
            get
            {
                return new Size( this.EmoticonImageWidth + 12, this.EmoticonImageHeight + 12 );
            }
        }

        public int ColCount
        {
            get
            {
                return this.colCount;
            }
            set
            {
                this.colCount = value;
            }
        }

        public int RowCount
        {
            get
            {
                return this.rowCount;
            }
            set
            {
                this.rowCount = value;
            }
        }

        public Color LineColor
        {
            get
            {
                return this.lineColor;
            }
            set
            {
                this.lineColor = value;
            }
        }

        public Color BorderHightlightOutsideColor
        {
            get
            {
                return this.borderHightlightOutsideColor;
            }
            set
            {
                this.borderHightlightOutsideColor = value;
            }
        }

        public Color BorderHightlightInsideColor
        {
            get
            {
                return this.borderHightlightInsideColor;
            }
            set
            {
                this.borderHightlightInsideColor = value;
            }
        }

        public Font FontHover
        {
            get
            {
                return this.fontHover;
            }
            set
            {
                this.fontHover = value;
            }
        }

        public Color ForeColorHover
        {
            get
            {
                return this.foreColorHover;
            }
            set
            {
                this.foreColorHover = value;
            }
        }

        #endregion

        #region 事件相关
        /// <summary>
        /// Clears the three border lists, draws the visible emoticons (which refills those lists),
        /// then strokes the plain cell borders, the outer highlight and the inner highlight in that
        /// order so highlights are drawn on top. The outer frame is drawn only when the clip covers
        /// the whole form. The pen lives only for this paint.
        /// </summary>
        private void DisplayEmoticons_Paint( object sender, PaintEventArgs e )
        {
            rects.Clear();
            rectsHightlightOutside.Clear();
            rectsHightlightInside.Clear();

            Graphics g = e.Graphics;
            Rectangle rect = e.ClipRectangle;
            this.pen = new Pen( this.LineColor, 1 );
            using ( pen )
            {
                DrawEmoticons( g, rect );

                if ( rects.Count > 0 )
                {
                    g.DrawRectangles( pen, rects.ToArray() );
                }

                if ( rectsHightlightOutside.Count > 0 )
                {
                    pen.Color = this.BorderHightlightOutsideColor;
                    g.DrawRectangles( pen, rectsHightlightOutside.ToArray() );
                }

                if ( rectsHightlightInside.Count > 0 )
                {
                    pen.Color = this.BorderHightlightInsideColor;
                    g.DrawRectangles( pen, rectsHightlightInside.ToArray() );
                }

                if ( rect.Width == this.Width && rect.Height == Height )
                {
                    DrawBorder( g );
                }

                DrawOperationRegion( g );
                DrawTabRegion( g );
                DrawTabLabel( g );
            }
        }

        /// <summary>
        /// Fills the strip behind the tab labels and draws a bottom line in the tabs' border
        /// colour; the labels are child controls and paint themselves over it.
        /// </summary>
        private void DrawTabRegion( Graphics g )
        {
            g.FillRectangle( new SolidBrush( tabRegionColor ), tabRegion );
            g.DrawLine( new Pen( TabLabel.borderColor ),
                tabRegion.Left, tabRegion.Bottom - 1, tabRegion.Right, tabRegion.Bottom - 1 );
        }

        private void DrawTabLabel( Graphics g )
        {
        }

        /// <summary>
        /// Resetting the tag makes the next hover set its tooltip again, even over the same item.
        /// </summary>
        private void DisplayEmoticons_MouseLeave( object sender, EventArgs e )
        {
            this.toolTip.Tag = -1;
        }

        /// <summary>
        /// Hit-tests the bottom-bar items first, in the order manager, counter, previous page, next
        /// page, then the grid. toolTip.Tag remembers what the tooltip shows, a negative constant
        /// for a bar item or a 1-based region number for a cell, and SetToolTip is called only when
        /// that changes. tipSet stops the grid pass from switching off a tooltip a bar item just
        /// set. Hovering either paging link returns early, so the grid pass and preview logic are
        /// skipped.
        /// </summary>
        private void DisplayEmoticons_MouseMove( object sender, MouseEventArgs e )
        {
            bool bActive = false;
            int index = 0;
            bool tipSet = false;
            // Used only for the page tooltip text; for example 120 items on pageIndex 1 gives 3
            // pages, current page 2.
            int pageCount = (int)Math.Ceiling( totalEmotionAmount / ( (double)rowCount * (double)colCount ) );
            int displayPageIndex = pageIndex + 1;

            if ( emoticonMgrOperation.RectOperation.Contains( e.X, e.Y ) )
            {
                HideEmotionPreview();

                emoticonMgrPageShow.IsSelected = false;
                emoticonMgrPageBack.IsSelected = false;
                emoticonMgrPagePrev.IsSelected = false;
                emoticonMgrOperation.IsSelected = true;

                if ( emoticonMgrOperation.IsCanClick )
                {
                    this.Cursor = Cursors.Hand;
                }

                this.Invalidate();

                int tag = (int)toolTip.Tag;

                if ( tag != constMgrTag )
                {
                    if ( !toolTip.Active )
                    {
                        this.toolTip.Active = true;
                    }

                    toolTip.Tag = constMgrTag;
                    toolTip.SetToolTip( this, "管理您的自定义表情" );
                }

                tipSet = true;
            }
            else if ( emoticonMgrPageShow.RectOperation.Contains( e.X, e.Y ) )
            {
                HideEmotionPreview();

                emoticonMgrOperation.IsSelected = false;
                emoticonMgrPageBack.IsSelected = false;
                emoticonMgrPagePrev.IsSelected = false;
                emoticonMgrPageShow.IsSelected = true;

                if ( emoticonMgrPageShow.IsCanClick )
                {
                    this.Cursor = Cursors.Hand;
                }

                this.Invalidate();

                int tag = (int)toolTip.Tag;

                if ( tag != constShowPageTag )
                {
                    if ( !toolTip.Active )
                    {
                        this.toolTip.Active = true;
                    }

                    toolTip.Tag = constShowPageTag;
                    toolTip.SetToolTip( this, "共" + pageCount.ToString() + "页,当前第" + displayPageIndex.ToString() + "页" );
                }

                tipSet = true;
            }
            else if ( emoticonMgrPageBack.RectOperation.Contains( e.X, e.Y ) )
            {
                HideEmotionPreview();
                emoticonMgrPageShow.IsSelected = false;
                emoticonMgrOperation.IsSelected = false;
                emoticonMgrPagePrev.IsSelected = false;
                emoticonMgrPageBack.IsSelected = true;

                if ( emoticonMgrPageBack.IsCanClick )
                {
                    this.Cursor = Cursors.Hand;
                }

                this.Invalidate();

                int tag = (int)toolTip.Tag;

                if ( tag != constBackPageTag )
                {
                    if ( !toolTip.Active )
                    {
                        this.toolTip.Active = true;
                    }

                    toolTip.Tag = constBackPageTag;
                    toolTip.SetToolTip( this, "共" + pageCount.ToString() + "页,当前第" + displayPageIndex.ToString() + "页" );
                }

                tipSet = true;
                return;
            }
            else if ( emoticonMgrPagePrev.RectOperation.Contains( e.X, e.Y ) )
            {
                HideEmotionPreview();
                emoticonMgrPageShow.IsSelected = false;
                emoticonMgrPageBack.IsSelected = false;
                emoticonMgrOperation.IsSelected = false;
                emoticonMgrPagePrev.IsSelected = true;

                if ( emoticonMgrPagePrev.IsCanClick )
                {
                    this.Cursor = Cursors.Hand;
                }

                this.Invalidate();

                int tag = (int)toolTip.Tag;

                if ( tag != constBackPageTag )
                {
                    if ( !toolTip.Active )
                    {
                        this.toolTip.Active = true;
                    }

                    toolTip.Tag = constBackPageTag;
                    toolTip.SetToolTip( this, "共" + pageCount.ToString() + "页,当前第" + displayPageIndex.ToString() + "页" );
                }

                tipSet = true;
                return;
            }
            else
            {
                emoticonMgrOperation.IsSelected = false;
                emoticonMgrPageBack.IsSelected = false;
                emoticonMgrPagePrev.IsSelected = false;
                emoticonMgrPageShow.IsSelected = false;
                this.Cursor = Cursors.Arrow;
                this.Invalidate();
            }

            foreach ( EmoticonRegion item in this.emoticonRegions )
            {
                // The counter is 1-based so a region number never equals the idle tag -1.
                index++;
                if ( item.RectEmoticon.Contains( e.X, e.Y ) )
                {
                    bActive = true;
                    int tag = (int)toolTip.Tag;
                    if ( tag != index )
                    {
                        if ( item.Emoticon != null )
                        {
                            if ( !toolTip.Active )
                            {
                                this.toolTip.Active = true;
                            }

                            toolTip.SetToolTip( this, item.Emoticon.Tooltip );
                            toolTip.Tag = index;
                        }
                        else
                        {
                            if ( !tipSet )
                            {
                                this.toolTip.Active = false;
                                toolTip.Tag = -1;
                            }
                        }
                    }

                    if ( item.Emoticon != null )
                    {
                        // Moving onto a new cell selects it, clears the previous highlight and
                        // shifts the old current region into lastEmoticonRS. Staying on the same
                        // cell copies current into last, which makes the preview step below skip
                        // reloading its image.
                        if ( item != this.currentEmoticonRS )
                        {
                            //hightlight rect
                            item.IsSelected = true;
                            this.Invalidate( item.RectEmoticon );

                            if ( this.currentEmoticonRS != null )
                            {
                                //clear prev hightlight rect
                                this.currentEmoticonRS.IsSelected = false;
                                this.Invalidate( this.currentEmoticonRS.RectEmoticon );
                            }

                            this.lastEmoticonRS = this.currentEmoticonRS;
                            this.currentEmoticonRS = item;
                            this.Invalidate();
                        }
                        else
                        {
                            this.lastEmoticonRS = currentEmoticonRS;
                        }
                    }
                    else
                    {
                        bActive = false;
                    }
                }
            }

            // Leaving all cells drops the tooltip, unless a bar item set it, and clears the
            // highlight.
            if ( !bActive )
            {
                if ( !tipSet )
                {
                    this.toolTip.Active = false;
                    toolTip.Tag = -1;
                }

                if ( this.currentEmoticonRS != null )
                {
                    this.currentEmoticonRS.IsSelected = false;
                    this.currentEmoticonRS = null;
                    this.Invalidate();
                }
            }
            // The preview is shown only for cells whose emoticon has a non-empty Id.
            if ( currentEmoticonRS != null && currentEmoticonRS.Emoticon != null && !string.IsNullOrEmpty( currentEmoticonRS.Emoticon.Id ) )
            {
                int x = paddingLeft;
                int y = paddingTop + 3;
                // The preview goes on the side away from the pointer. With defaults, a pointer
                // left of 177 + 31 / 2 = 192 puts it at 355 - 7 - 57 - 2 = 289; otherwise it goes
                // at x = 10.
                x = e.X < ( Width / 2 + currentEmoticonRS.RectEmoticon.Width / 2 ) ? ( Width - paddingRight - _preview_emotion.Width - 2 ) : ( paddingLeft + 3 );
                _preview_emotion.Location = new Point( x, y );

                // The image is reloaded only when the hovered emoticon's Id differs from the last
                // one. Built-in items use their original image, custom items load the full image
                // by Id, and any other type passes a null image.
                if ( this.lastEmoticonRS == null ||
                    ( this.lastEmoticonRS != null &&
                      ( this.lastEmoticonRS.Emoticon == null ||
                      this.lastEmoticonRS.Emoticon.Id != this.currentEmoticonRS.Emoticon.Id ) ) )
                {
                    AmigoImage img = null;
                    if ( currentEmoticonRS.Emoticon is SystemEmoticon )
                    {
                        img = SystemEmoticons.GetOriginalImage( (SystemEmoticon)currentEmoticonRS.Emoticon );
                    }
                    else if ( currentEmoticonRS.Emoticon is CustomEmoticon )
                    {
                        img = new AmigoImage( m_customEmotionMgr.GetEmotionImageById( ( (CustomEmoticon)currentEmoticonRS.Emoticon ).Id ) );
                    }
                    _preview_emotion.UpdateImage( img, true );
                }

                // A hidden preview gets a delayed show through a one-shot GlobalTimer
                // registration, made only if none is pending; once the preview is visible any
                // pending tick is cancelled.
                if ( !this._preview_emotion.Visible &&
                    !GlobalTimer.IsHandlerRegistered( _preview_timer_Tick ) )
                {
                    GlobalTimer.Register( _preview_timer_Tick, 3 );
                }
                else if ( this._preview_emotion.Visible )
                {
                    GlobalTimer.Unregister( _preview_timer_Tick );
                }
            }
            else
            {
                _preview_emotion.Visible = false;
                this._preview_emotion.EndAnimate();
                GlobalTimer.Unregister( _preview_timer_Tick );
            }
        }

        /// <summary>
        /// Hides the preview and cancels a pending show, but unlike HidePreviewEmotion it leaves
        /// the animation running.
        /// </summary>
        private void HideEmotionPreview()
        {
            if ( _preview_emotion.Visible )
            {
                _preview_emotion.Visible = false;
            }

            if ( GlobalTimer.IsHandlerRegistered( _preview_timer_Tick ) )
            {
                GlobalTimer.Unregister( _preview_timer_Tick );
            }
        }

        /// <summary>
        /// Fires once: it shows and animates the preview, then unregisters itself.
        /// </summary>
        void _preview_timer_Tick( object sender, EventArgs e )
        {
            _preview_emotion.Visible = true;
            this._preview_emotion.BeginAnimate();
            GlobalTimer.Unregister( _preview_timer_Tick );
        }

        /// <summary>
        /// Acts on the left button only. The manager link opens the custom emotion manager with
        /// this form's owner, while clicking the counter does nothing. The previous link lowers
        /// pageIndex and the next link raises it; UpdateEmotionDisplay clamps the result.
        /// </summary>
        private void DisplayEmoticons_MouseDown( object sender, MouseEventArgs e )
        {
            if ( e.Button == MouseButtons.Left )
            {
                if ( emoticonMgrOperation.RectOperation.Contains( e.X, e.Y ) && emoticonMgrOperation.IsCanClick )
                {
                    if ( m_frameworkWindow != null )
                    {
                        m_frameworkWindow.ConversationManager.ShowCustomEmotionManageForm( Owner );
                    }
                }
                else if ( emoticonMgrPageShow.RectOperation.Contains( e.X, e.Y ) && emoticonMgrPageShow.IsCanClick )
                {
                }
                else if ( emoticonMgrPageBack.RectOperation.Contains( e.X, e.Y ) && emoticonMgrPageBack.IsCanClick )
                {
                    this.pageIndex--;
                    this.UpdateEmotionDisplay();

                    // At the first page the previous link is no longer drawn, so the hand cursor
                    // would point at nothing.
                    if ( this.pageIndex <= 0 )
                    {
                        this.Cursor = Cursors.Arrow;
                    }
                }
                else if ( emoticonMgrPagePrev.RectOperation.Contains( e.X, e.Y ) && emoticonMgrPagePrev.IsCanClick )
                {
                    this.pageIndex++;
                    int pageEdge = this.UpdateEmotionDisplay();
                    // A return of 1 means the last page was reached and the next link has just
                    // disappeared.
                    if ( 1 == pageEdge )
                    {
                        this.Cursor = Cursors.Arrow;
                    }
                }
            }
        }

        /// <summary>
        /// Selects only if the click lands inside the region that was highlighted by the last move.
        /// The form hides before the event is raised.
        /// </summary>
        private void DisplayEmoticons_MouseClick( object sender, MouseEventArgs e )
        {
            if ( e.Button == MouseButtons.Left && this.currentEmoticonRS != null )
            {
                if ( this.currentEmoticonRS.RectEmoticon.Contains( e.Location ) )
                {
                    this.Hide();
                    this.ee.Emoticon = currentEmoticonRS.Emoticon;
                    this.OnEmoticonSelected( ee );
                }
            }
        }

        /// <summary>
        /// On each activation, swaps in the current user's custom emotion manager if the
        /// owned-emotion counts differ or the signed-in account's Sid changed, then rebuilds the
        /// current page.
        /// </summary>
        private void DisplayEmoticons_Activated( object sender, EventArgs e )
        {
            if ( m_frameworkWindow != null )
            {
                if ( m_customEmotionMgr.OwnerEmotions.Count != m_frameworkWindow.AccountManager.CurrentUser.CustomEmotionManager.OwnerEmotions.Count
                    || m_frameworkWindow.AccountManager.CurrentUser.Sid != m_lLastUserSid )
                {
                    m_lLastUserSid = m_frameworkWindow.AccountManager.CurrentUser.Sid;
                    m_customEmotionMgr = m_frameworkWindow.AccountManager.CurrentUser.CustomEmotionManager;
                }
            }

            UpdateEmotionDisplay();
        }

        /// <summary>
        /// Losing focus closes the popup and resets it to the first page.
        /// </summary>
        private void DisplayEmoticons_Deactivate( object sender, EventArgs e )
        {
            pageIndex = 0;
            this.Hide();
        }

        /// <summary>
        /// Closing the form raises the same hide event as Hide.
        /// </summary>
        private void DisplayEmoticons_FormClosed( object sender, FormClosedEventArgs e )
        {
            this.OnDisplayEmoticonsHide( EventArgs.Empty );
        }

        private void timer_Tick( object sender, EventArgs e )
        {
        }
        #endregion

        /// <summary>
        /// Visibility saved when the boss key hides the window, so it can be restored afterwards.
        /// </summary>
        private bool _oldVisible = false;

        /// <summary>
        /// When BossKey.Hidden is set, remembers whether the form was visible and hides it;
        /// otherwise restores that remembered state.
        /// </summary>
        protected override void HandleBossKey()
        {
            if ( BossKey.Hidden == true )
            {
                this._oldVisible = this.Visible;
                this.Visible = false;
            }
            else
            {
                this.Visible = this._oldVisible;
            }
        }


        /// <summary>
        /// One text link in the bottom bar, holding its hover state, whether it reacts to clicks,
        /// its hit-test and draw rectangle, and its caption. The owning form reads and changes all
        /// of these while painting and handling mouse events.
        /// </summary>
        public class OperationItem
        {
            private int ID = -1;
            private bool isSelected = false;
            private bool isCanClick = false;
            private Rectangle rectOperation = Rectangle.Empty;
            private string strText = string.Empty;

            internal OperationItem()
            {
                this.isSelected = false;
                this.isCanClick = false;
                this.rectOperation = Rectangle.Empty;
                this.strText = string.Empty;
                this.ID = -1;
            }

            public OperationItem( int nID, Rectangle rect, bool bIsSelected, bool bIsCanClick, string Text )
            {
                this.isSelected = bIsSelected;
                this.isCanClick = bIsCanClick;
                this.ID = nID;
                this.rectOperation = rect;
                this.strText = Text;
            }

            public bool IsSelected
            {
                get
                {
                    return this.isSelected;
                }
                set
                {
                    this.isSelected = value;
                }
            }

            public bool IsCanClick
            {
                get
                {
                    return this.isCanClick;
                }
                set
                {
                    this.isCanClick = value;
                }
            }

            /// <summary>
            /// Width int.MaxValue means not yet measured; the first paint replaces the rectangle
            /// with one fitted to the text.
            /// </summary>
            public Rectangle RectOperation
            {
                get
                {
                    return this.rectOperation;
                }
                set
                {
                    this.rectOperation = value;
                }
            }

            public string Text
            {
                get
                {
                    return this.strText;
                }
                set
                {
                    this.strText = value;
                }
            }
        }
    }
}
