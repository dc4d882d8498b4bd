/*
 * Draws a contact tree on top of a WinForms TreeView, painting group rows and buddy rows itself in
 * either a single-row or a double-row layout. Row heights come from native integral item heights.
 * The Add/Insert methods split a buddy's nickname and mood-phrase text into emoticon and text
 * fragments and size the row for the current mode. Each paint walks the visible nodes from top to
 * bottom. For each node it rebinds the shared column fields to that node's columns, computes their
 * rectangles, clamps them to the free width and then draws them. Those column fields, _OffsetY,
 * _brush and _sf are shared state that is valid only during that per-node pass, and
 * vertical-scroll messages are passed on to subscribers as line deltas.
 */
#pragma warning disable 1591

namespace Zenmevio.Client.Pc.BizControls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Zenmevio.Client.Pc.Theme;
    using System.Collections.Generic;
    using WelreTia;
    using Zenmevio.Client.Resource;
    using Zenmevio.Client.Utils;
    using System.ComponentModel;
    using System.Drawing.Drawing2D;
    using System.Runtime.InteropServices;

    /// <summary>
    /// 好友列表控件
    /// </summary>
    public class ContactTreeCtrl : PaintTreeCtrl
    {
        #region 构造及成员

        protected const int _gifFrameInterval = 100;

        /// <summary>
        /// Native tree-view item mask flags and get/set messages: the mask tells TVM_GETITEM and
        /// TVM_SETITEM which TVITEMEX members (handle, lParam, integral height) are valid.
        /// </summary>
        private const int TVIF_PARAM = 0x0004;
        private const int TVIF_HANDLE = 0x0010;
        private const int TVIF_INTEGRAL = 0x0080;
        private const int TVM_GETITEM = 0x110C;
        private const int TVM_SETITEM = 0x110D;

        /// <summary>
        /// Scroll-info mask bits, combined in the constructor so that GetScrollInfo fills the
        /// range, page, position and track position in one call.
        /// </summary>
        private const int SIF_RANGE = 0x0001;
        private const int SIF_PAGE = 0x0002;
        private const int SIF_POS = 0x0004;
        private const int SIF_TRACKPOS = 0x0010;

        /// <summary>
        /// Template that WndProc copies before each GetScrollInfo call; its size and mask are set
        /// once in the constructor, so every copy is ready to pass.
        /// </summary>
        private Win32.tagSCROLLINFO m_scrollInfo = new Win32.tagSCROLLINFO();

        public bool IsDebug;
        private System.Windows.Forms.ImageList imageList1;
        /// <summary>
        /// Set by this class's SuspendLayout and cleared by its ResumeLayout overloads; while it is
        /// set, SetBuddy does not invalidate the row it changed.
        /// </summary>
        private bool _suspened;

        /// <summary>
        /// _bkColor fills the whole background on every paint; _selectionColor fills the rows of
        /// selected nodes.
        /// </summary>
        protected Color _bkColor;
        protected Color _selectBorderColor;
        protected Color _selectionColor;
        /// <summary>
        /// _clientRectangle is refreshed from ClientRectangle at the start of each paint;
        /// _clipedRectangle is the area handed to PaintNode and tested by CanPaint.
        /// </summary>
        protected Rectangle _clientRectangle;
        protected Rectangle _clipedRectangle;
        /// <summary>
        /// How far the tree is scrolled, recomputed on every paint. Single-row column rectangles
        /// are stored with this value added, and the single-row paint helpers subtract it again
        /// before drawing.
        /// </summary>
        protected int _OffsetY;
        protected ShowMode _contactShowMode;
        protected bool _modifyColumnRectTopOnly;

        public Image StreamExpandImg;
        public Image StreamCollapseImg;
        private Image _backGroundImg;

        /// <summary>
        /// References to the columns of the node currently being laid out or painted, rebound in
        /// PaintNodeColumns. Group rows use the first two and buddy rows use the rest. Layout
        /// writes rectangles straight into these column objects, so the results stay on the node
        /// between paints.
        /// </summary>
        private PaintTreeColumn _groupNameCol;
        private PaintTreeColumn _onLineStatisticCol;
        protected PaintTreeColumn _onLineStatusImgCol;
        protected PaintTreeColumn _updateBuddyInfoImgCol;
        protected PaintTreeColumn _buddyImgCol;
        protected PaintTreeColumn _mobileStatusImgCol;
        protected PaintTreeColumn _nickNameTextCol;
        protected PaintTreeColumn _moodPhraseTextCol;
        protected PaintTreeColumn _statusTextCol;
        protected PaintTreeColumn _crbtToMeImgCol;
        protected PaintTreeColumn _crbtToMeTextCol;
        protected PaintTreeColumn _crbtToBuddyImgCol;
        protected PaintTreeColumn _crbtToBuddyTextCol;

        /// <summary>
        /// _brush is created and disposed by the using block in OnPaint, so any helper that
        /// recolours it must run inside that block; _sf is replaced at the start of each paint.
        /// </summary>
        protected SolidBrush _brush;
        protected StringFormat _sf;
        /// <summary>
        /// Fragment lists of the node being laid out or painted. PaintNodeColumns rebinds them per
        /// node, and they are also set from the last buddy added or edited.
        /// </summary>
        protected ColumnCollection _nickNameCols;
        protected ColumnCollection _moodPhraseCols;

        /// <summary>
        /// Plus/minus glyph rectangle and image of the most recently drawn group node, overwritten
        /// on every group paint.
        /// </summary>
        public Rectangle PlusImgRect;
        public Image PlusImg;
        /// <summary>
        /// Vertical shift added to group rows and to double-row buddy rows; at its default of 0 it
        /// has no effect.
        /// </summary>
        protected int _nDiagnosedY;

        /// <summary>
        /// Pixel metrics for layout: the gap before the mood phrase, the single-row nickname
        /// indent, the double-row indent, the group indent and the text height of double-row
        /// fragments. _itemHeight becomes the tree's base ItemHeight, so an integral height of 2
        /// gives a 40-pixel row.
        /// </summary>
        protected int _moodPhraseInterval = 10;
        protected int _indent = 36;
        protected int _doubleRowIdent = 34;
        protected int _groupIndent = 15;
        protected int _buddyColumnHeight = 16;
        protected int _itemHeight = 20;

        /// <summary>
        /// Loaded from the theme only when the file exists, otherwise null. Its height sizes the
        /// update-info slot in both layouts, so the layout code needs this image to have loaded.
        /// </summary>
        private Image _defaultUpdateInfoImage = System.IO.File.Exists(ThemeManager.GetImagePath(TreePara.UpdateInfoImageFileName)) ? Image.FromFile(ThemeManager.GetImagePath(TreePara.UpdateInfoImageFileName)) : null;

        /// <summary>
        /// Only its height is used, as the side of the square presence-icon slot in single-row
        /// layout.
        /// </summary>
        private Image _defaultOnlineStatusImage = Zenmevio.Client.Resource.ZenmevioPresenceIcons.Instance.OnlineIcon;

        /// <summary>
        /// Public backing field of PaintSelected; writing it directly skips the invalidation that
        /// the property setter performs.
        /// </summary>
        public bool _paintSelected = true;


        public new bool PaintSelected
        {

            get
            {
                return _paintSelected;
            }
            set
            {
                // On a real change, a strip across the full client width at the selected node's
                // height is invalidated, so the highlight is drawn or erased across the whole row
                // and not just the node's text bounds.
                if (value != this._paintSelected && this.SelectedNode != null)
                {
                    Rectangle rect = this.SelectedNode.Bounds;
                    rect.X = 0;
                    rect.Width = this.ClientRectangle.Width;
                    this._paintSelected = value;
                    this.Invalidate(rect);
                }

                // Assigned here as well so the value is stored even when no node is selected.
                this._paintSelected = value;
            }
        }

        public ShowMode ContactShowMode
        {
            get
            {
                return _contactShowMode;
            }
            set
            {
                // contactModeChange runs before the field is updated, so it still sees the old
                // mode and derives the new row height from it.
                if (value != this._contactShowMode)
                {
                    this.contactModeChange();
                }
                this._contactShowMode = value;
            }
        }

        public ContactTreeCtrl()
        {
            // GetScrollInfo requires cbSize to hold the structure's byte size; the mask asks for
            // range, page, position and track position together.
            m_scrollInfo.cbSize = Marshal.SizeOf(m_scrollInfo);
            m_scrollInfo.fMask = SIF_RANGE | SIF_PAGE | SIF_POS | SIF_TRACKPOS;
            this._bkColor = Color.White;
            this._selectBorderColor = Color.FromArgb(131, 150, 195);
            this._selectionColor = Color.FromArgb(209, 234, 242);

            #region 初始化总面板

            this.InitializeComponent();

            // Expand/collapse glyphs are drawn by this control, so the native ones are turned off.
            // This also makes IsPointInPlusMinus return false until ShowPlusMinus is switched on
            // again.
            ShowPlusMinus = false;
#endregion
            // With UserPaint set, drawing goes through the OnPaint override below.
            this.SetStyle(ControlStyles.UserPaint, true);
            // Base unit for integral heights: a single-row buddy is 1 unit (20 px) and a
            // double-row buddy is 2 units (40 px).
            base.ItemHeight = _itemHeight;
            ShowNodeToolTips = false;
            // InitializeComponent keys image 1 as expanded.bmp and image 0 as collapsed.bmp.
            StreamExpandImg = imageList1.Images[1];
            StreamCollapseImg = imageList1.Images[0];
        }

        public Color BkColor
        {
            set { _bkColor = value; }
        }

        /// <summary>
        /// Reads the item with TVM_GETITEM and, only when that returns non-zero, writes nHeight
        /// back as its integral height, which is the row height in multiples of ItemHeight. hTree
        /// is the tree handle to send the message to; the callers in this class pass this.Handle.
        /// </summary>
        public void setItemHeight(IntPtr hTree, TreeNode node, int nHeight)
        {
            IntPtr temp = node.Handle;
            Win32.tagTVITEMEX tagItem = new Win32.tagTVITEMEX();
            tagItem.hItem = temp;
            tagItem.mask = TVIF_HANDLE | TVIF_PARAM | TVIF_INTEGRAL;
            int bResult = Win32.SendMessage(hTree, TVM_GETITEM, 0, ref tagItem);
            if (bResult != 0)
            {
                tagItem.iIntegral = nHeight;
                bResult = Win32.SendMessage(hTree, TVM_SETITEM, 0, ref tagItem);
            }
        }

        public Image BackGroupImage
        {
            set { _backGroundImg = value; }
        }

        #endregion

        #region GetRange

        /// <summary>
        /// 重排节点顺序
        /// </summary>
        public new void Sort()
        {
            // Sorting runs between BeginUpdate and EndUpdate so the tree redraws only once. In
            // single-row mode nothing else happens; in any other mode every buddy row gets
            // integral height 2 again, is flagged for relayout, and the control is invalidated.
            this.BeginUpdate();
            base.Sort();
            int contactHeight = 1;
            if (this._contactShowMode == ShowMode.SingleRow)
            {
                contactHeight = 1;
            }
            else
            {
                contactHeight = 2;
                SetContactModeHeight(contactHeight);
                Invalidate();
            }

            EndUpdate();

        }

        /// <summary>
        /// Walks only two levels. The children of each top-level group get nHeight, but the group
        /// row itself is left alone; any top-level node that is not a group gets nHeight directly.
        /// Buddy nodes are flagged NeedCaculate so their column rectangles are recomputed on the
        /// next paint. The native handle must exist, because messages are sent to this.Handle.
        /// </summary>
        internal void SetContactModeHeight(int nHeight)
        {
            for (int i = 0; i < this.Nodes.Count; i++)
            {
                TreeNode pNode = this.Nodes[i];
                if (pNode is ContactGroupNode)
                {
                    foreach (TreeNode pChild in pNode.Nodes)
                    {
                        setItemHeight(this.Handle, pChild, nHeight);
                        if (pChild is ContactBuddyNode)
                        {
                            ((ContactBuddyNode)pChild).NeedCaculate = true;
                        }
                    }
                }
                else
                {
                    setItemHeight(this.Handle, pNode, nHeight);
                    if (pNode is ContactBuddyNode)
                    {
                        ((ContactBuddyNode)pNode).NeedCaculate = true;
                    }
                }
            }
        }

        /// <summary>
        /// Called from the ContactShowMode setter before the field changes. A current SingleRow
        /// means the mode is moving away from it, so rows get height 2; any other current mode
        /// gives 1. this.SuspendLayout here is the hiding version, so _suspened stays set during
        /// the height changes, and the final Invalidate repaints the control in the new layout.
        /// </summary>
        private void contactModeChange()
        {
            int oldContactHeight = 1;
            if (this._contactShowMode == ShowMode.SingleRow)
            {
                oldContactHeight = 2;
            }
            else
            {
                oldContactHeight = 1;
            }

            this.SuspendLayout();
            this.BeginUpdate();
            SetContactModeHeight(oldContactHeight);
            this.Invalidate();
            this.ResumeLayout();
            this.EndUpdate();
        }

        /// <summary>
        /// 绘制背景
        /// </summary>
        /// <param name="g"></param>
        private void PaintBackGround(Graphics g)
        {
            // The whole client area is filled first, so rows that PaintNode does not draw show the
            // background colour. An optional image is centred: a 200x400 client with a 100x50
            // image puts it at (50, 175), and a larger image gets negative coordinates and is
            // cropped at the edges.
            TreeDrawHelper.FillRectangle(g, this._clientRectangle, this._bkColor);


            if (_backGroundImg != null)
            {
                Point imgPoint = new Point((_clientRectangle.Width - _backGroundImg.Width) / 2,
                                           (_clientRectangle.Height - _backGroundImg.Height) / 2);

                Rectangle imgRect = new Rectangle(imgPoint, _backGroundImg.Size);
                TreeDrawHelper.DrawImage(g, imgRect, _backGroundImg, false);
            }
        }


        /// <summary>
        /// 绘制相应指定节点的信息
        /// </summary>
        /// <param name="g"></param>
        /// <param name="rect"></param>
        private void PaintNode(Graphics g, Rectangle rect)
        {
            // Paints the nodes that cover rect by probing GetNodeAt down the left edge and
            // stepping by each found node's height. _clipedRectangle and _OffsetY are set here for
            // every later layout and paint helper. Nodes[0] must exist, which OnPaint guarantees.
            // OnPaint passes the client rectangle itself, so the second branch below is the one
            // that runs from there.
            g.PageUnit = GraphicsUnit.Pixel;

            _clipedRectangle = rect;
            // The client top is 0, so this is the negated top of the first node: scrolled down 60
            // px, Nodes[0].Bounds.Y is -60 and _OffsetY is 60.
            _OffsetY = this._clientRectangle.Y - Nodes[0].Bounds.Y;
            int offset = _OffsetY;

            bool bIdle = true;
            int orgZeroBottom = 0;
            // Partial repaint: each stride probes one pixel below the stride top, then its middle,
            // then its top, and painting stops at the first stride where no node is found.
            if (this._clipedRectangle.Size != this._clientRectangle.Size)
            {

                int nHeight = ItemHeight;
                for (int i = 0; i < _clipedRectangle.Height; i += nHeight)
                {
                    TreeNode caNode = GetNodeAt(0, i + _clipedRectangle.Y + 1);
                    if (caNode == null)
                    {
                        caNode = GetNodeAt(0, i + _clipedRectangle.Y + nHeight / 2);
                    }

                    if (caNode == null)
                    {
                        caNode = GetNodeAt(0, i + _clipedRectangle.Y);

                    }

                    if (caNode == null)
                    {
                        return;
                    }
                    // The first node's draw top is the bottom of the visible node above it, or 0
                    // when there is none; later tops add up each painted node's height.
                    if (orgZeroBottom == 0)
                    {
                        orgZeroBottom = caNode.PrevVisibleNode == null ? 0 : caNode.PrevVisibleNode.Bounds.Bottom;
                    }
                    Rectangle rectangle = caNode.Bounds;

                    // A zero height falls back to ItemHeight so the loop always moves forward.
                    nHeight = rectangle.Height;
                    if (nHeight == 0)
                    {
                        nHeight = ItemHeight;
                    }

                    if (caNode is ContactBuddyNode)
                    {
                        if (!bIdle)
                        {
                            break;
                        }
                        else
                        {
                            PaintNode(g, caNode, orgZeroBottom);
                        }
                    }
                    else
                    {
                        PaintNode(g, caNode, orgZeroBottom);
                    }
                    orgZeroBottom += caNode.Bounds.Height;
                }
            }
            else
            {
                // Marks this as a full repaint, so NeedReCaculate recomputes the column rectangles
                // of every buddy in this pass.
                _RePaintFullClient = true;
                int nHeight = ItemHeight;
                TreeNode lastPaintNode = null;
                for (int i = 0; i < _clipedRectangle.Height; i += nHeight)
                {
                    int y = i + _clipedRectangle.Y;
                    // Probes the stride top first, then its middle, and the y that found the node
                    // is passed on as its draw top. With a 20-pixel row followed by a 40-pixel
                    // row, the strides start at 0, 20 and then 60.
                    TreeNode caNode = GetNodeAt(0, i + _clipedRectangle.Y);
                    if (caNode == null)
                    {
                        y = i + _clipedRectangle.Y + nHeight / 2;
                        caNode = GetNodeAt(0, i + _clipedRectangle.Y + nHeight / 2);
                    }

                    // No node at either probe means the rest of the client area is empty, so
                    // painting ends here.
                    if (caNode == null)
                    {
                        break;
                    }

                    if (caNode != lastPaintNode)
                    {
                        nHeight = caNode.Bounds.Height;
                        if (nHeight == 0)
                        {
                            nHeight = ItemHeight;
                        }
                        PaintNode(g, caNode, y);
                    }

                }
            }
        }

        /// <summary>
        /// Always paints the background. For a non-empty tree it then clips to the invalidated area
        /// and paints the nodes with a fresh text format and with a brush that lives only for this
        /// call. At the end the clip is removed and its region is disposed.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {

            this._clientRectangle = this.ClientRectangle;
            Graphics g = e.Graphics;

            this.PaintBackGround(g);
            if (this.Nodes.Count == 0)
            {
                return;
            }
            Region clipRegion = new Region(e.ClipRectangle);
            g.Clip = clipRegion;

            using (_brush = new SolidBrush(SystemColors.ControlText))
            {
                if (_sf != null)
                {
                    _sf.Dispose();
                }
                // Single-line, vertically centred, left-aligned text that ends in an ellipsis when
                // trimmed; every column text drawn in this pass reuses this format.
                _sf = new StringFormat(StringFormatFlags.NoWrap);
                _sf.LineAlignment = StringAlignment.Center;
                _sf.Alignment = StringAlignment.Near;
                _sf.Trimming = StringTrimming.EllipsisCharacter;
                this.PaintNode(g, this.ClientRectangle);
            }



            g.ResetClip();
            clipRegion.Dispose();
        }


        /// <summary>
        /// The group's buddies go with it, since they are its child nodes.
        /// </summary>
        public void RemoveContactGroup(ContactGroupNode gNode)
        {
            Nodes.Remove(gNode);
        }

        public void RemoveBuddyNode(ContactGroupNode gNode, ContactBuddyNode contact)
        {
            gNode.Nodes.Remove(contact);
        }

        /// <summary>
        /// Inserts the group at positionKey.IndexOfOwner in the top-level collection and always
        /// returns 0.
        /// </summary>
        public int InsertBuddyGroup(NodeKey positionKey, ContactGroupNode gNode)
        {
            this.Nodes.Insert(positionKey.IndexOfOwner, gNode);
            return 0;
        }


        /// <summary>
        /// Text is a fixed placeholder; when the group is painted, the visible text comes from its
        /// columns. Returns the index given by Nodes.Add.
        /// </summary>
        public int AddBuddyGroup(ContactGroupNode gNode)
        {
            gNode.Text = "GroupText";
            int n = this.Nodes.Add(gNode);
            this._modifyColumnRectTopOnly = false;
            return n;

        }

        /// <summary>
        /// Stores the name and the statistic text on the node, invalidates the whole control, and
        /// always returns true.
        /// </summary>
        public bool SetBuddyGroup(ContactGroupNode gNode, string name, string staticCol)
        {
            gNode.GroupName = name;
            gNode.StaticCol = staticCol;
            this.Invalidate();
            return true;
        }

        /// <summary>
        /// A null group inserts the buddy at top level; otherwise it goes among the group's
        /// children at positionKey.IndexOfOwner. Columns 3 and 4 (nickname and mood phrase) are
        /// split into emoticon and text fragments that are stored on the buddy, and the row height
        /// is set from the current mode. Always returns 0.
        /// </summary>
        public int InsertBuddyNode(ContactGroupNode group, NodeKey positionKey, ContactBuddyNode buddy)
        {
            TreeNode nd = (TreeNode)group;
            buddy.Text = "BuddyText";
            buddy.NeedCaculate = true;
            if (nd == null)
            {
                this.Nodes.Insert(positionKey.IndexOfOwner, buddy);
            }
            else
            {
                TreeNode buddyTmp = buddy;
                buddyTmp.Tag = buddy.Tag;
                nd.Nodes.Insert(positionKey.IndexOfOwner, buddyTmp);
            }

            // The parsed fragment lists also become the shared current lists until
            // PaintNodeColumns rebinds them for the node being painted.
            this._nickNameTextCol = buddy.Columns[3];
            this._moodPhraseTextCol = buddy.Columns[4];
            ColumnCollection nickNameCols = this.ParseStringToColumnCollection(this._nickNameTextCol);
            if (nickNameCols != null)
            {
                buddy.NickNameCols = nickNameCols;
                _nickNameCols = nickNameCols;
            }
            ColumnCollection mCols = this.ParseStringToColumnCollection(this._moodPhraseTextCol);
            if (mCols != null)
            {
                buddy.MoodPhraseCols = mCols;
                _moodPhraseCols = mCols;
            }

            int bodyHeight = 1;
            if (this._contactShowMode == ShowMode.SingleRow)
            {
                bodyHeight = 1;
            }
            else
            {
                bodyHeight = 2;
            }
            // Integral height of 1 unit in single-row mode and 2 otherwise; this needs the native
            // handle and the node already placed in the tree.
            setItemHeight(this.Handle, buddy, bodyHeight);
            this._modifyColumnRectTopOnly = false;

            return 0;
        }

        /// <summary>
        /// Same steps as InsertBuddyNode, but appends the buddy. Returns its index among the
        /// group's children, or among the top-level nodes when group is null.
        /// </summary>
        public int AddBuddyNode(ContactGroupNode group, ContactBuddyNode buddy)
        {
            TreeNode nd = (TreeNode)group;
            buddy.Text = "BuddyText";
            buddy.NeedCaculate = true;
            int index = 0;
            if (nd == null)
            {
                index = this.Nodes.Add(buddy);
            }
            else
            {
                TreeNode buddyTmp = buddy;
                buddyTmp.Tag = buddy.Tag;
                index = nd.Nodes.Add(buddyTmp);
            }

            this._nickNameTextCol = buddy.Columns[3];
            this._moodPhraseTextCol = buddy.Columns[4];
            ColumnCollection nickNameCols = this.ParseStringToColumnCollection(this._nickNameTextCol);
            if (nickNameCols != null)
            {
                buddy.NickNameCols = nickNameCols;
                _nickNameCols = nickNameCols;
            }
            ColumnCollection mCols = this.ParseStringToColumnCollection(this._moodPhraseTextCol);
            if (mCols != null)
            {
                buddy.MoodPhraseCols = mCols;
                _moodPhraseCols = mCols;
            }

            int bodyHeight = 1;
            if (this._contactShowMode == ShowMode.SingleRow)
            {
                bodyHeight = 1;
            }
            else
            {
                bodyHeight = 2;
            }
            setItemHeight(this.Handle, buddy, bodyHeight);
            this._modifyColumnRectTopOnly = false;

            return index;
        }

        /// <summary>
        /// Updates one buddy column and repaints only that row. iColumn must map to an existing
        /// column index: with 11 columns, 0 to 10 are accepted and anything else returns false with
        /// nothing changed. Editing column 3 or 4 re-splits its text into fragments; other columns
        /// are just stored. The node is flagged NeedCaculate so its layout is redone on the next
        /// paint.
        /// </summary>
        public bool SetBuddy(ContactTreeBuddyColumn iColumn, ContactBuddyNode buddyNode,
                             string text, PaintTreeColumnType colType, Image colImage)
        {
            int iCol = (int)iColumn;
            if (iCol > buddyNode.Columns.Count - 1 || iCol < 0)
            {
                return false;
            }
            buddyNode.NeedCaculate = true;
            buddyNode.Columns[iCol].ColumnText = text;
            buddyNode.Columns[iCol].ColumnType = colType;
            buddyNode.Columns[iCol].image = colImage;

            if (iCol == 3)
            {
                ColumnCollection nickNameCols = this.ParseStringToColumnCollection(buddyNode.Columns[3]);
                if (nickNameCols != null)
                {
                    buddyNode.NickNameCols = nickNameCols;
                    _nickNameCols = nickNameCols;
                }
            }
            if (iCol == 4)
            {
                ColumnCollection mCols = this.ParseStringToColumnCollection(buddyNode.Columns[4]);
                if (mCols != null)
                {
                    buddyNode.MoodPhraseCols = mCols;
                    _moodPhraseCols = mCols;
                }
            }


            this._modifyColumnRectTopOnly = false;

            // While the control is suspended through this class's SuspendLayout, no repaint is
            // queued here; otherwise a full-width strip at the row's bounds is invalidated.
            if (!_suspened)
            {
                Rectangle rect = new Rectangle(0, buddyNode.Bounds.Top, this.ClientRectangle.Width,
                                               buddyNode.Bounds.Height);
                this.Invalidate(rect);
            }

            return true;
        }

        public bool IsSuspended
        {
            get { return _suspened; }
        }

        /// <summary>
        /// Top of the first node in client coordinates, which is the negative of _OffsetY once
        /// scrolled; at least one node must exist.
        /// </summary>
        public int OffsetY
        {
            get { return this.Nodes[0].Bounds.Top; }
        }

        /// <summary>
        /// Declared with new, so _suspened is tracked only when the call is made through a
        /// ContactTreeCtrl reference. A call through a Control reference reaches the base method
        /// and leaves the flag unchanged.
        /// </summary>
        public new void SuspendLayout()
        {
            base.SuspendLayout();
            _suspened = true;
        }

        /// <summary>
        /// Clears the flag after base.ResumeLayout; the same hiding rule applies to both overloads.
        /// </summary>
        public new void ResumeLayout()
        {
            base.ResumeLayout();
            _suspened = false;
        }

        public new void ResumeLayout(bool performLayout)
        {
            base.ResumeLayout(performLayout);
            _suspened = false;
        }

        /// <summary>
        /// 在指定位置绘制节点
        /// </summary>
        /// <param name="g"></param>
        /// <param name="node"></param>
        /// <param name="top"></param>
        private void PaintNode(Graphics g, TreeNode node, int top)
        {
            // Draws one node with its top replaced by the row position the caller computed. The
            // selected node is always drawn; any other node is skipped when its left edge and the
            // given top are both 0. Group rows then get the expand/collapse glyph, shown as
            // collapsed when the group has no children.
            if (node == null)
            {
                return;
            }
            Rectangle bounds = node.Bounds;
            bounds.Y = top;
            bool selected;
            if (node == this.SelectedNode)
            {
                selected = true;
            }
            else
            {
                if (bounds.Left == 0 && bounds.Top == 0)
                {
                    return;
                }
                selected = false;
            }
            PaintNodeColumns(g, node, bounds, selected);
            if (node is ContactGroupNode)
            {
                bool expanded = false;
                if (node.Nodes.Count > 0)
                {
                    expanded = node.IsExpanded;
                }
                DrawPlusMinusImg(g, bounds, expanded);
            }
        }

        /// <summary>
        /// Returns the same rectangle moved up by one pixel.
        /// </summary>
        private Rectangle CaculateBorder(Rectangle area)
        {
            return new Rectangle(area.Left, area.Top - 1, area.Width, area.Height);
        }

        /// <summary>
        /// Either branch returns a square of side maxHeight at the original position, so the
        /// incoming width and height make no difference. Example: (10, 5, 12, 16) with maxHeight 16
        /// becomes (10, 5, 16, 16).
        /// </summary>
        private Rectangle adjustImageBounds(Rectangle rect, int maxHeight)
        {
            if (rect.Width >= rect.Height)
            {
                rect.Width = maxHeight;
                rect.Height = maxHeight;
            }
            else
            {
                rect.Height = maxHeight;
                rect.Width = maxHeight;
            }
            return rect;
        }

        /// <summary>
        /// Set on full-client repaints; while it is true, NeedReCaculate reports every buddy as
        /// needing layout.
        /// </summary>
        private bool _RePaintFullClient;


        /// <summary>
        /// 计算各列区域
        /// </summary>
        /// <param name="g"></param>
        /// <param name="paintNode"></param>
        /// <param name="bounds"></param>
        private void CalculateColumnRect(Graphics g, PaintTreeNode paintNode, Rectangle bounds)
        {
            // Puts each column of the node at its base position. For a group row, the name text is
            // measured against the width left before the client's right edge and rounded up, and
            // the statistic text follows directly. A left of 15 and a 60.3-pixel name give width
            // 61, so the statistic starts at 76. Buddy rows are skipped unless NeedReCaculate says
            // otherwise.
            int top = bounds.Top;
            int height = bounds.Height;

            ContactBuddyNode buddyNode = paintNode as ContactBuddyNode;
            if (buddyNode == null)
            {
                Rectangle rect = new Rectangle(0, 0, 0, 0);
                rect.X = bounds.Left; rect.Y = top + _nDiagnosedY;
                SizeF sizef = g.MeasureString(this._groupNameCol.ColumnText, this._groupNameCol.ColumnFont, this.ClientRectangle.Right - rect.X);
                rect.Width = (int)Math.Ceiling((double)sizef.Width); rect.Height = height;
                this._groupNameCol.ColumnRec = rect;
                rect.X = this._groupNameCol.ColumnRec.Right;
                rect.Y = this._groupNameCol.ColumnRec.Top;
                sizef = g.MeasureString(this._onLineStatisticCol.ColumnText, this._onLineStatisticCol.ColumnFont, this.ClientRectangle.Right - rect.X);
                rect.Width = (int)Math.Ceiling((double)sizef.Width);
                rect.Height = height;
                this._onLineStatisticCol.ColumnRec = rect;
                return;
            }

            if (!NeedReCaculate(buddyNode))
            {
                return;
            }

            Rectangle colRect = new Rectangle(0, 0, 0, 0);
            // Single row, with positions stored including _OffsetY. A top-level buddy starts 2
            // pixels further left than the group indent from its bounds; a nested buddy starts the
            // full indent (36) to the left.
            if (this._contactShowMode == ShowMode.SingleRow)
            {
                if (paintNode.Level == 0)
                {
                    colRect.X = bounds.Left - this._groupIndent - 2;
                }
                else
                {
                    colRect.X = bounds.Left - this._indent;
                }
                colRect.Y = top + _OffsetY;

                Image updateInfoImg = this._updateBuddyInfoImgCol.image;

                // A missing update image still reserves a slot, because adjustImageBounds below
                // forces a square of the default image height. With a 16-pixel default in a
                // 20-pixel row, the slot is 16x16 and is moved down by (20 - 16) / 2 = 2.
                if (updateInfoImg == null)
                {
                    colRect.Width = 0;
                    colRect.Height = _defaultUpdateInfoImage.Height;
                }
                else
                {
                    colRect.Width = updateInfoImg.Width;
                    colRect.Height = updateInfoImg.Height;
                }
                colRect = adjustImageBounds(colRect, _defaultUpdateInfoImage.Height);
                this._updateBuddyInfoImgCol.ColumnRec = colRect;
                this._updateBuddyInfoImgCol.ColumnRec.Y += (bounds.Height - _defaultUpdateInfoImage.Height) / 2;


                colRect.X = colRect.Right;
                // The presence icon follows directly, squared to the default presence-icon height
                // and centred the same way. The nickname, mood phrase and status columns then get
                // the row height and a placeholder width of 1, with 10 pixels before the mood
                // phrase; adjustSingleRowColumnRectangles sets their real widths.
                Image presenceImg = this._onLineStatusImgCol.image;

                colRect.Width = presenceImg.Width;
                colRect = adjustImageBounds(colRect, _defaultOnlineStatusImage.Height);
                this._onLineStatusImgCol.ColumnRec = colRect;
                this._onLineStatusImgCol.ColumnRec.Y += (bounds.Height - _defaultOnlineStatusImage.Height) / 2;
                colRect.Height = height;
                colRect.X = colRect.Right;
                colRect.Width = 1;
                this._nickNameTextCol.ColumnRec = colRect;

                colRect.X = colRect.Right + _moodPhraseInterval;
                colRect.Width = 1;
                this._moodPhraseTextCol.ColumnRec = colRect;

                colRect.X = colRect.Right;
                colRect.Width = 1;
                this._statusTextCol.ColumnRec = colRect;
            }
            else
            {
                // Double row, with positions stored without _OffsetY. The avatar takes a square
                // the full row height, shrunk by 2 on each side, so a 40-pixel row gives a 36x36
                // box at (x + 2, top + 2).
                top += _nDiagnosedY;
                if (paintNode.Level == 0)
                {
                    colRect.X = bounds.Left - this._groupIndent;
                }
                else
                {
                    colRect.X = bounds.Left - this._doubleRowIdent;
                }

                colRect.Y = top;

                colRect.Width = this._buddyImgCol.image.Width;
                colRect.Height = this._buddyImgCol.image.Height;
                colRect = this.adjustImageBounds(colRect, height);
                colRect.Inflate(-2, -2);
                this._buddyImgCol.ColumnRec = colRect;


                colRect.X = colRect.Right + 1;
                // The presence icon sits 1 pixel right of the avatar, centred in the upper half
                // against the default update-image height: with height 40 and a 16-pixel default,
                // its top is top + (20 - 16) / 2 - 1 = top + 1.
                colRect.Y = (top) + ((height / 2) - _defaultUpdateInfoImage.Height) / 2 - 1;
                colRect.Width = this._onLineStatusImgCol.image.Width;
                colRect.Height = this._onLineStatusImgCol.image.Height;
                this._onLineStatusImgCol.ColumnRec = colRect;

                int right = colRect.Right;
                colRect.X = colRect.X;
                // The update-info icon goes in the lower half at the same X, at top + 20 + 2 = top
                // + 22 in that example, and is squared to the default height whether or not an
                // image is set.
                colRect.Y = (top) + (height) / 2 + ((height / 2) - _defaultUpdateInfoImage.Height) / 2;

                if (this._updateBuddyInfoImgCol.image == null)
                {
                    colRect.Width = 0;
                    colRect.Height = _defaultUpdateInfoImage.Height;
                }
                else if (this._updateBuddyInfoImgCol.image == null)
                {
                    colRect.Width = 0;
                    colRect.Height = _defaultUpdateInfoImage.Height;
                }
                else
                {
                    colRect.Width = this._updateBuddyInfoImgCol.image.Width;
                    colRect.Height = this._updateBuddyInfoImgCol.image.Height;
                }

                colRect = adjustImageBounds(colRect, _defaultUpdateInfoImage.Height);
                this._updateBuddyInfoImgCol.ColumnRec = colRect;


                // The nickname and then the mood phrase start right after the icon column in the
                // upper half, with widths measured from their full text;
                // adjustDoubleRowColumnRectangles moves and clips them afterwards.
                colRect.X = colRect.Right;
                colRect.Y = top;
                SizeF sizef = g.MeasureString(this._nickNameTextCol.ColumnText, this._nickNameTextCol.ColumnFont);
                colRect.Width = (int)Math.Ceiling((double)sizef.Width);
                colRect.Height = height / 2;
                this._nickNameTextCol.ColumnRec = colRect;


                colRect.X = colRect.Right;
                colRect.Y = top;
                sizef = g.MeasureString(this._moodPhraseTextCol.ColumnText, this._moodPhraseTextCol.ColumnFont);
                colRect.Width = (int)Math.Ceiling((double)sizef.Width);
                colRect.Height = bounds.Height / 2;
                this._moodPhraseTextCol.ColumnRec = colRect;
            }
            return;
        }


        /// <summary>
        /// A buddy needs layout when none is given, during a full repaint, when its mood phrase
        /// reaches past the left edge of the mobile-status column, when that column does not end at
        /// the client's right edge (for example after a resize), or when the node is flagged. The
        /// column checks read the shared fields, so they describe whichever columns are currently
        /// bound.
        /// </summary>
        protected bool NeedReCaculate(ContactBuddyNode buddyNode)
        {
            if (buddyNode == null)
            {
                return true;
            }
            if (_RePaintFullClient)
            {
                return true;
            }
            bool ret = false;
            Rectangle rect = this._mobileStatusImgCol.ColumnRec;
            if (this._moodPhraseTextCol.ColumnRec.Right > rect.Left)
            {
                ret = true;
            }
            if (rect.Right != this._clientRectangle.Right)
            {
                ret = true;
            }
            if (buddyNode.NeedCaculate)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Same tests as NeedReCaculate, but without the null and full-repaint shortcuts.
        /// </summary>
        private bool NeedRePaint(ContactBuddyNode buddyNode)
        {
            bool ret = false;
            Rectangle rect = this._mobileStatusImgCol.ColumnRec;

            if (this._moodPhraseTextCol.ColumnRec.Right > rect.Left)
            {
                ret = true;
            }
            if (rect.Right != this._clientRectangle.Right)
            {
                ret = true;
            }
            if (buddyNode.NeedCaculate)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Returns nickname left for singlerow and doublerow,to be overrided in derived classed, such as ,dailog shows only double column
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        protected virtual int GetNickNameLeft(Rectangle rect)
        {
            // One single-row indent (36) to the left of the given rectangle. In the recalculated
            // path below, this value is overwritten whenever the nickname has fragments.
            return rect.X - this._indent;
        }
        #region adjustRows
        /// <summary>
        /// adjustsingleRowColumnsRectancle
        /// </summary>
        /// <param name="g"></param>
        /// <param name="buddyNode"></param>
        /// <param name="bounds"></param>
        protected void adjustSingleRowColumnRectangles(Graphics g, ContactBuddyNode buddyNode, Rectangle bounds)
        {
            // Sets the final single-row widths. Nickname fragments are laid out one after another
            // from the nickname column's X. The nickname, mood phrase and status then share the
            // width between the presence icon and the mobile-status icon, taking it in that order.
            // Nothing changes unless NeedReCaculate is true.
            int top = bounds.Y;
            int count = this._nickNameCols.ColumnCount;

            int left = GetNickNameLeft(bounds);
            int originalLeft = 0;
            int originalRight = 0;

            int ColumnHeight = bounds.Height;

            if (NeedReCaculate(buddyNode))
            {
                if (count != 0)
                {
                    left = this._nickNameCols[0].ColumnRec.X;
                    originalLeft = this._nickNameTextCol.ColumnRec.X;
                    left = originalLeft;
                    originalRight = left;
                    // Image fragments are a fixed 16x16; text fragments take their measured width,
                    // rounded up, and the row height. Example: 'Al' at 14.2 px, an emoticon, then
                    // 'ce' at 12 px, starting from X 52, give fragments at 52, 67 and 83, a total
                    // of 43, ending at 95.
                    foreach (PaintTreeColumn col in this._nickNameCols)
                    {
                        col.ColumnRec.Y = top + _OffsetY;

                        int width;
                        int height;
                        if (col.ColumnType == PaintTreeColumnType.IMAGE)
                        {
                            width = 16;
                            height = 16;

                        }
                        else
                        {
                            SizeF sf = g.MeasureString(col.ColumnText, col.ColumnFont);

                            width = (int)Math.Ceiling(sf.Width);
                            height = ColumnHeight;
                        }
                        col.ColumnRec.Width = width;
                        col.ColumnRec.Height = height;
                        col.ColumnRec.X = originalLeft;
                        originalLeft += width;
                        originalRight += width;

                    }
                }



                // Free width between the presence icon and the mobile-status icon, or up to the
                // client's right edge when there is no mobile-status column.
                int width_client = 0;
                if (this._mobileStatusImgCol != null)
                {
                    width_client = this._mobileStatusImgCol.ColumnRec.Left - this._onLineStatusImgCol.ColumnRec.Right;
                }
                else
                {
                    width_client = this.ClientRectangle.Right - this._onLineStatusImgCol.ColumnRec.Right;
                }
                //重新分配,为moodPhrase预留间隔
                if (this._nickNameTextCol.ColumnText.Length == 0)
                {
                    this._moodPhraseTextCol.ColumnRec.X = this._nickNameTextCol.ColumnRec.X;
                }
                else
                {
                    // The nickname's width is the smaller of its fragment total and the free
                    // width, and the mood phrase and status start 10 pixels after it. Example:
                    // free width 120 and a total of 43 from X 52 give width 43 and a mood X of
                    // 105; a total of 150 is cut to 120, and the mood phrase starts at 182.
                    int maxWidth = originalRight - left;
                    if (width_client >= maxWidth)
                    {
                        this._nickNameTextCol.ColumnRec.Width = maxWidth;
                        this._moodPhraseTextCol.ColumnRec.X = originalRight + this._moodPhraseInterval;
                        if (this._statusTextCol != null)
                        {
                            this._statusTextCol.ColumnRec.X = originalRight + this._moodPhraseInterval;
                        }

                    }
                    else
                    {
                        this._nickNameTextCol.ColumnRec.Width = width_client;
                        this._moodPhraseTextCol.ColumnRec.X = left + width_client + this._moodPhraseInterval;
                        if (this._statusTextCol != null)
                        {
                            this._statusTextCol.ColumnRec.X = left + width_client + this._moodPhraseInterval;
                        }
                    }

                }



                // Mood-phrase fragments are laid out the same way, starting from wherever the mood
                // phrase now begins.
                int moodPhraseCount = buddyNode.MoodPhraseCols.ColumnCount;
                int moodPhraseLeft = 0;
                left = this._moodPhraseTextCol.ColumnRec.X;
                int moodPhraseRight = left;
                if (moodPhraseCount != 0)
                {
                    moodPhraseLeft = left;
                    left = this._moodPhraseTextCol.ColumnRec.X;
                    moodPhraseRight = moodPhraseLeft;
                    foreach (PaintTreeColumn col in this._moodPhraseCols)
                    {
                        col.ColumnRec.Y = top + _OffsetY;
                        int width;
                        int height;
                        if (col.ColumnType == PaintTreeColumnType.IMAGE)
                        {
                            width = 16;
                            height = 16;

                        }
                        else
                        {
                            SizeF sf = g.MeasureString(col.ColumnText, col.ColumnFont);
                            width = (int)Math.Ceiling(sf.Width);
                            height = ColumnHeight;
                        }
                        col.ColumnRec.Width = width;
                        col.ColumnRec.Height = height;
                        col.ColumnRec.X = left;
                        left += width;
                        moodPhraseRight += width;
                    }
                }

                //重新分配
                width_client = width_client - this._nickNameTextCol.ColumnRec.Width - this._moodPhraseInterval;
                // Width left for the mood phrase after the nickname and its gap, 120 - 43 - 10 =
                // 67 in the example above. The mood phrase takes the smaller of its fragment total
                // and that width, and status moves to its end.
                if (this._moodPhraseTextCol.ColumnText.Length == 0)
                {
                    this._moodPhraseTextCol.ColumnRec.Width = 0;
                }
                else
                {
                    int maxWidth = moodPhraseRight - moodPhraseLeft;
                    if (width_client >= maxWidth)
                    {
                        this._moodPhraseTextCol.ColumnRec.Width = maxWidth;
                        if (this._statusTextCol != null)
                        {
                            this._statusTextCol.ColumnRec.X = moodPhraseRight;
                        }
                    }
                    else
                    {
                        this._moodPhraseTextCol.ColumnRec.Width = width_client;
                        if (this._statusTextCol != null)
                        {
                            this._statusTextCol.ColumnRec.X = moodPhraseLeft + width_client;
                        }
                    }
                }

                // Status text gets whatever remains after the mood phrase, capped at its measured
                // width. Its Y is the row top without _OffsetY, which is how paintStatusText draws
                // it.
                if (this._statusTextCol != null && this._statusTextCol.ColumnText.Length > 0)
                {
                    width_client -= this._moodPhraseTextCol.ColumnRec.Width;
                    SizeF sf = g.MeasureString(this._statusTextCol.ColumnText, this._statusTextCol.ColumnFont);
                    int width = (int)Math.Ceiling(sf.Width);
                    int height = (int)Math.Ceiling(sf.Height);
                    this._statusTextCol.ColumnRec.Y = top;
                    this._statusTextCol.ColumnRec.Height = ColumnHeight;
                    if (width > width_client)
                    {
                        this._statusTextCol.ColumnRec.Width = width_client;
                        return;
                    }
                    this._statusTextCol.ColumnRec.Width = width;
                }
            }
        }

        /// <summary>
        /// Double-row version, with fragments in 16-pixel-high strips. When both crbt texts are
        /// empty (singleMoodPhrase), the mood phrase moves under the nickname on the second line
        /// and gets the full free width. Otherwise it follows the nickname on the first line, and
        /// the crbt columns fill the second line.
        /// </summary>
        private void adjustDoubleRowColumnRectangles(Graphics g, ContactBuddyNode buddyNode, Rectangle bounds)
        {
            int top = bounds.Y;
            int count = this._nickNameCols.ColumnCount;

            int left = bounds.X - this._indent;
            int originalLeft = 0;
            int originalRight = 0;
            int ColumnHeight = this._buddyColumnHeight;

            bool singleMoodPhrase = false;
            if (this._crbtToMeTextCol.ColumnText.Length == 0 && this._crbtToBuddyTextCol.ColumnText.Length == 0)
            {
                singleMoodPhrase = true;
            }
            if (buddyNode.NickNameCols.ColumnCount != 0)
            {
                left = this._nickNameCols[0].ColumnRec.X;
                originalLeft = this._nickNameTextCol.ColumnRec.X;
                left = originalLeft;
                originalRight = left;
                foreach (PaintTreeColumn col in this._nickNameCols)
                {
                    col.ColumnRec.Y = top;

                    int width;

                    if (col.ColumnType == PaintTreeColumnType.IMAGE)
                    {
                        width = 16;
                        col.ColumnRec.Height = 16;
                    }
                    else
                    {
                        SizeF sf = g.MeasureString(col.ColumnText, col.ColumnFont);
                        width = (int)Math.Ceiling(sf.Width);
                        col.ColumnRec.Height = ColumnHeight;
                    }
                    col.ColumnRec.Width = width;
                    col.ColumnRec.X = originalLeft;

                    originalLeft += width;
                    originalRight += width;

                }
            }

            // Free width between the presence icon and the mobile-status icon, shared by the
            // nickname and, on the first line, the mood phrase.
            int width_client = this._mobileStatusImgCol.ColumnRec.Left - this._onLineStatusImgCol.ColumnRec.Right;

            //重新分配
            if (this._nickNameTextCol.ColumnText.Length == 0)
            {
                this._moodPhraseTextCol.ColumnRec.X = this._nickNameTextCol.ColumnRec.X;
            }
            else
            {
                // The nickname gets the smaller of its fragment total and the free width. The mood
                // phrase either starts at the nickname's X, because it will move to the second
                // line, or directly after the possibly clipped nickname.
                int maxWidth = originalRight - left;
                if (width_client >= maxWidth)
                {
                    this._nickNameTextCol.ColumnRec.Width = maxWidth;
                    if (singleMoodPhrase)
                    {
                        this._moodPhraseTextCol.ColumnRec.X = this._nickNameTextCol.ColumnRec.X;
                    }
                    else
                    {
                        this._moodPhraseTextCol.ColumnRec.X = originalRight;
                    }


                }
                else
                {
                    this._nickNameTextCol.ColumnRec.Width = width_client;
                    if (singleMoodPhrase)
                    {
                        this._moodPhraseTextCol.ColumnRec.X = this._nickNameTextCol.ColumnRec.X;
                    }
                    else
                    {
                        this._moodPhraseTextCol.ColumnRec.X = left + width_client;
                    }
                }
            }
            int moodPhraseCount = buddyNode.MoodPhraseCols.ColumnCount;
            int moodPhraseLeft = 0;
            left = this._moodPhraseTextCol.ColumnRec.X;
            int moodPhraseRight = left;
            if (moodPhraseCount != 0)
            {
                moodPhraseLeft = left;
                left = this._moodPhraseTextCol.ColumnRec.X;
                moodPhraseRight = moodPhraseLeft;
                foreach (PaintTreeColumn col in this._moodPhraseCols)
                {
                    col.ColumnRec.Y = top;

                    int width;
                    if (col.ColumnType == PaintTreeColumnType.IMAGE)
                    {

                        width = 16;
                        col.ColumnRec.Height = 16;
                    }
                    else
                    {
                        SizeF sf = g.MeasureString(col.ColumnText, col.ColumnFont);
                        width = (int)Math.Ceiling(sf.Width);
                        col.ColumnRec.Height = ColumnHeight;
                    }
                    col.ColumnRec.Width = width;
                    col.ColumnRec.X = left;
                    left += width;
                    moodPhraseRight += width;
                }
            }

            //重新分配

            if (singleMoodPhrase)
            {
                // On a line of its own, the mood phrase can use the whole free width again; when
                // it shares the line, it gets what the nickname left over.
                width_client = this._mobileStatusImgCol.ColumnRec.Left - this._onLineStatusImgCol.ColumnRec.Right;
            }
            else
            {
                width_client -= this._nickNameTextCol.ColumnRec.Width;
            }

            if (this._moodPhraseTextCol.ColumnText.Length == 0)
            {
                this._moodPhraseTextCol.ColumnRec.Width = 0;
            }
            else
            {
                int maxWidth = moodPhraseRight - moodPhraseLeft;
                if (width_client >= maxWidth)
                {
                    this._moodPhraseTextCol.ColumnRec.Width = maxWidth;
                }
                else
                {
                    this._moodPhraseTextCol.ColumnRec.Width = width_client;
                }
            }
            // The second line starts at the mood phrase's bottom (row top plus half the row, from
            // CalculateColumnRect) and uses its height. The crbt-to-buddy text is clipped to the
            // gap between the two crbt images.
            Rectangle temp = this._crbtToMeTextCol.ColumnRec;
            width_client = this._crbtToBuddyImgCol.ColumnRec.Left - this._crbtToMeImgCol.ColumnRec.Right;


            int rowTop = this._moodPhraseTextCol.ColumnRec.Bottom;

            int rowHeight = this._moodPhraseTextCol.ColumnRec.Height;

            this._crbtToBuddyImgCol.ColumnRec.Y = rowTop;

            this._crbtToMeTextCol.ColumnRec.Y = rowTop;
            this._crbtToMeTextCol.ColumnRec.Height = rowHeight;

            /*adjust the width*/
            temp = this._crbtToBuddyTextCol.ColumnRec;
            if (width_client < temp.Width)
            {
                this._crbtToBuddyTextCol.ColumnRec.Width = width_client;
            }

            this._crbtToMeImgCol.ColumnRec.Y = rowTop;
            this._crbtToBuddyTextCol.ColumnRec.Y = rowTop;
            this._crbtToBuddyTextCol.ColumnRec.Height = rowHeight;

            // With no crbt text at all, the mood phrase and its fragments drop to the second
            // line's top. When both crbt texts exist, the to-me text is clipped to the gap before
            // the to-buddy image; when only the to-me text exists, it may run to the client's
            // right edge.
            if (this._crbtToMeTextCol.ColumnText.Length == 0)
            {

                if (this._crbtToBuddyTextCol.ColumnText.Length == 0)
                {
                    int TmpTop1 = this._crbtToMeImgCol.ColumnRec.Y;
                    this._moodPhraseTextCol.ColumnRec.Y = TmpTop1;
                    for (int i = 0; i < this._moodPhraseCols.ColumnCount; i++)
                    {
                        this._moodPhraseCols[i].ColumnRec.Y = TmpTop1;
                    }
                }
            }
            else if (!this._crbtToBuddyTextCol.ColumnText.Equals(string.Empty))
            {
                /*compute the width*/
                int width_colltobuddy = this._crbtToBuddyImgCol.ColumnRec.Left - this._crbtToMeImgCol.ColumnRec.Right;
                if (this._crbtToMeTextCol.ColumnRec.Width > width_colltobuddy)
                {
                    this._crbtToMeTextCol.ColumnRec.Width = width_colltobuddy;
                }
            }
            else
            {
                int width_col = this.ClientRectangle.Right - this._crbtToMeImgCol.ColumnRec.Right;
                if (this._crbtToMeTextCol.ColumnRec.Width > width_col)
                {
                    this._crbtToMeTextCol.ColumnRec.Width = width_col;
                }
            }
            // Status text follows the nickname when the mood phrase is on the second line, and
            // follows the mood phrase otherwise. It is clipped so it reaches no further than the
            // mobile-status icon and takes the nickname's line top and height.
            if (this._statusTextCol.ColumnText.Length > 0)
            {
                SizeF sfSize = g.MeasureString(_statusTextCol.ColumnText, _statusTextCol.ColumnFont);
                int width = (int)Math.Ceiling(sfSize.Width);
                if (singleMoodPhrase)
                {
                    width_client = this._mobileStatusImgCol.ColumnRec.Left - this._nickNameTextCol.ColumnRec.Right;//nicename + moodPhrase

                    this._statusTextCol.ColumnRec.X = this._nickNameTextCol.ColumnRec.Right;
                    if (width > width_client)
                    {
                        this._statusTextCol.ColumnRec.Width = width_client;
                    }
                    else
                    {
                        this._statusTextCol.ColumnRec.Width = width;
                    }

                }
                else
                {

                    width_client = this._mobileStatusImgCol.ColumnRec.Left - this._moodPhraseTextCol.ColumnRec.Right;
                    this._statusTextCol.ColumnRec.X = this._moodPhraseTextCol.ColumnRec.Right;
                    if (width > width_client)
                    {
                        this._statusTextCol.ColumnRec.Width = width_client;
                    }
                    else
                    {
                        this._statusTextCol.ColumnRec.Width = width;
                    }
                }
                this._statusTextCol.ColumnRec.Y = this._nickNameTextCol.ColumnRec.Y;
                this._statusTextCol.ColumnRec.Height = this._nickNameTextCol.ColumnRec.Height;




            }
        }
        #endregion

        /// <summary>
        /// Clamps or finishes column widths after CalculateColumnRect. Group columns are cut to end
        /// one pixel before the client's right edge: with client right 200 and a name at X 15 of
        /// width 200, the width becomes 184, and the statistic, now starting at 199, is cut to
        /// width 0. Buddy layout is handed off by mode, and NeedCaculate is cleared so later paints
        /// can reuse the node's rectangles.
        /// </summary>
        private void adjustColumnRect(Graphics g, PaintTreeNode paintNode, Rectangle bounds)
        {
            if (paintNode is ContactGroupNode)
            {
                if (this._groupNameCol.ColumnRec.Right >= this.ClientRectangle.Right)
                {
                    this._groupNameCol.ColumnRec.Width = this.ClientRectangle.Right - this._groupNameCol.ColumnRec.Left - 1;
                }
                this._onLineStatisticCol.ColumnRec.X = this._groupNameCol.ColumnRec.Right;
                if (this._onLineStatisticCol.ColumnRec.Right >= this.ClientRectangle.Right)
                {
                    this._onLineStatisticCol.ColumnRec.Width = this.ClientRectangle.Right - this._onLineStatisticCol.ColumnRec.Left - 1;
                }
                return;
            }
            ContactBuddyNode buddyNode = paintNode as ContactBuddyNode;

            if (this._contactShowMode == ShowMode.SingleRow)
            {
                adjustSingleRowColumnRectangles(g, buddyNode, bounds);
            }
            else
            {
                bounds.Y += _nDiagnosedY;
                adjustDoubleRowColumnRectangles(g, buddyNode, bounds);
            }
            buddyNode.NeedCaculate = false;

        }



        #endregion

        #region   Protected Method

        /// <summary>
        /// 'Image:Dram:Text'，analysis Dram，and return a collum collection
        /// the column width ,height and positon needed to caculated later.
        /// </summary>
        /// <param name="srcCol"></param>
        /// <returns></returns>
        protected ColumnCollection ParseStringToColumnCollection(PaintTreeColumn srcCol)
        {
            // Splits a column's text with EmoticonParser into fragments. Emoticons become image
            // fragments whose width equals the column height, URL objects become text fragments
            // holding their UrlString, and any other element must be a string or the cast throws.
            // Every fragment takes the column's colour, and text fragments also take its font.
            // Text with no parsed elements yields one empty text fragment, so callers always get
            // at least one.
            string src = srcCol.ColumnText;
            List<object> strObj = WelreTia.EmoticonParser.ParseString(null, srcCol.ColumnText);
            ColumnCollection coll = new ColumnCollection();
            Rectangle colRec = srcCol.ColumnRec;
            if (strObj.Count == 0)
            {
                PaintTreeColumn emptyColumn = new PaintTreeColumn();

                emptyColumn.ColumnType = PaintTreeColumnType.TEXT;
                emptyColumn.ColumnText = "";
                emptyColumn.ColumnRec = colRec;
                coll.Add(emptyColumn);
                colRec.X += colRec.Width;
                return coll;
            }
            foreach (object cell in strObj)
            {
                PaintTreeColumn col = new PaintTreeColumn();
                if (cell is Emoticon)
                {
                    Emoticon em = (Emoticon)cell;
                    col.ColumnType = PaintTreeColumnType.IMAGE;
                    col.image = em.PreviewImage;
                    col.ColumnColor = srcCol.ColumnColor;
                    colRec.Width = colRec.Height;
                    col.ColumnRec = colRec;
                    coll.Add(col);
                    colRec.X += colRec.Width;
                }
                else
                {
                    string tmp = string.Empty;
                    if (cell is URLObject)
                    {
                        URLObject url = (URLObject)cell;
                        tmp = url.UrlString;
                    }
                    else
                    {
                        tmp = (string)cell;
                    }
                    col.ColumnType = PaintTreeColumnType.TEXT;
                    col.ColumnText = tmp;
                    col.ColumnColor = srcCol.ColumnColor;
                    col.ColumnFont = srcCol.ColumnFont;
                    col.ColumnRec = colRec;
                    coll.Add(col);
                    colRec.X += colRec.Width;

                }

            }
            return coll;
        }
        #endregion

        #region   mouseEvent

        /// <summary>
        /// Selects the node under the click. base.OnMouseClick is not called, so MouseClick
        /// subscribers are not notified; a node that is not a PaintTreeNode sets the selection to
        /// null.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {

            TreeNode node = GetNodeAt(e.Location);
            if (node != null)
            {
                this.SelectedNode = node as PaintTreeNode;
            }
        }


        /// <summary>
        /// 绘制群组节点
        /// </summary>
        /// <param name="g"></param>
        /// <param name="bounds"></param>
        /// <param name="selected"></param>
        protected void paintGroupNodeColumns(Graphics g, Rectangle bounds, bool selected)
        {

            // Widened to the full client width so the highlight covers the whole row. In
            // double-row mode the group highlight is drawn even when PaintSelected is false.
            Rectangle gnRect = this._groupNameCol.ColumnRec;
            Rectangle dtRect = this._onLineStatisticCol.ColumnRec;
            bounds = new Rectangle(0, bounds.Top, this._clientRectangle.Width, bounds.Height);
            if (selected)
            {


                if (this._paintSelected|| this._contactShowMode == ShowMode.DoubleRow)
                {

                    TreeDrawHelper.FillRectangle(g, bounds, _selectionColor);
                }
            }
            this._brush.Color = this._groupNameCol.ColumnColor;
            this._sf.Trimming = StringTrimming.EllipsisCharacter;

            TreeDrawHelper.DrawString(g, this._groupNameCol.ColumnFont, this._brush, gnRect, this._groupNameCol.ColumnText, this._sf);
            this._brush.Color = _onLineStatisticCol.ColumnColor;


            TreeDrawHelper.DrawString(g, this._onLineStatisticCol.ColumnFont, this._brush, dtRect, this._onLineStatisticCol.ColumnText, this._sf);

        }

        /// <summary>
        /// 绘制子节点所占的一列
        /// </summary>
        /// <param name="g"></param>
        /// <param name="col"></param>
        private void paintContactColumn(Graphics g, PaintTreeColumn col)
        {
            // Draws a column at its stored rectangle without correcting for _OffsetY, as the
            // double-row layout needs. Column 2, the avatar, is inset a further 2 pixels on each
            // side; together with the inset from CalculateColumnRect, a 40-pixel row draws a 32x32
            // image.
            Rectangle rect = col.ColumnRec;
            if (RectIntercept(rect, _clipedRectangle))
            {
                if (col.ColumnType == PaintTreeColumnType.IMAGE)
                {
                    Image image = col.image;

                    if (image != null)
                    {
                        if (col.Column == 2)		//头像
                        {
                            rect.Inflate(-2, -2);
                        }
                        TreeDrawHelper.DrawImage(g, rect, image, false);
                    }

                }
                else
                {
                    this._brush.Color = col.ColumnColor;
                    TreeDrawHelper.DrawString(g, col.ColumnFont, this._brush, col.ColumnRec, col.ColumnText, this._sf);
                }
            }
            return;
        }

        /// <summary>
        /// Draws the image at index status from the given list, so status must be a valid index
        /// into that list.
        /// </summary>
        private void PaintContactColumnImageButton(Graphics g, PaintTreeColumn col, ImageList imageList, int status)
        {
            Rectangle rect = col.ColumnRec;
            if (RectIntercept(rect, _clipedRectangle) && col.ColumnType == PaintTreeColumnType.IMAGE && imageList != null)
            {
                TreeDrawHelper.DrawImage(g, rect, imageList.Images[status], false);
            }
        }

        /// <summary>
        /// 绘制子节点所占的一列，悬停时文字加下划线
        /// </summary>
        /// <param name="g"></param>
        /// <param name="col"></param>
        /// <param name="bHover"></param>
        private void paintContactColumn(Graphics g, PaintTreeColumn col, bool bHover)
        {
            // Hover variant: when bHover is true, the text is drawn with an underlined copy of the
            // column font.
            Rectangle rect = col.ColumnRec;
            if (RectIntercept(rect, _clipedRectangle))
            {
                if (col.ColumnType == PaintTreeColumnType.IMAGE)
                {
                    Image image = col.image;
                    if (image != null)
                    {
                        TreeDrawHelper.DrawImage(g, rect, image, false);
                    }

                }
                else
                {
                    this._brush.Color = col.ColumnColor;
                    Font font = col.ColumnFont;
                    if (bHover)
                    {
                        FontStyle fstyle = FontStyle.Regular;
                        fstyle = font.Style;
                        fstyle = fstyle | FontStyle.Underline;
                        font = new Font(font.FontFamily, font.Size, fstyle);
                    }
                    TreeDrawHelper.DrawString(g, font, this._brush, col.ColumnRec, col.ColumnText, this._sf);
                }
            }
        }

        /// <summary>
        /// Draws the fragments clipped at the parent column's right edge. An image fragment that
        /// crosses the edge ends the loop, and a text fragment that crosses it is cut to end there:
        /// with the edge at 150, text running from 130 to 170 is narrowed to 20. Each fragment
        /// takes the parent's height, and these changes are stored on the fragments.
        /// </summary>
        private void paintMixedColumnsInOneRow(Graphics g, PaintTreeColumn motherCol, ColumnCollection includedColumns)
        {
            Rectangle rect = motherCol.ColumnRec;
            int max = rect.Right;
            if (RectIntercept(rect, _clipedRectangle))
            {
                foreach (PaintTreeColumn col in includedColumns)
                {
                    if (col.ColumnRec.Right > max)
                    {
                        if (col.ColumnType == PaintTreeColumnType.IMAGE)
                        {
                            break;
                        }
                        if (col.ColumnType == PaintTreeColumnType.TEXT)
                        {
                            col.ColumnRec.Width = max - col.ColumnRec.Left;
                        }
                    }
                    col.ColumnRec.Height = rect.Height;

                    paintContactColumn(g, col);
                }

            }
        }

        private void paintUpdateBuddyInfoCol(Graphics g)
        {
            Rectangle rect = this._updateBuddyInfoImgCol.ColumnRec;
            // Stored single-row positions include _OffsetY, so it is removed here to draw in
            // client coordinates; the icon is also inset by 1 pixel.
            rect.Y -= _OffsetY;
            if (RectIntercept(rect, _clipedRectangle))
            {
                Image image = this._updateBuddyInfoImgCol.image;
                if (image != null)
                {
                    rect.Inflate(-1, -1);
                    TreeDrawHelper.DrawImage(g, rect, image, false);
                }
            }
        }

        private void paintOnlineStatusCol(Graphics g)
        {
            Rectangle rect = this._onLineStatusImgCol.ColumnRec;
            rect.Y -= _OffsetY;
            if (RectIntercept(rect, _clipedRectangle))
            {
                Image image = this._onLineStatusImgCol.image;
                if (image != null)
                {
                    TreeDrawHelper.DrawImage(g, rect, image, false);
                }
            }
        }

        private void paintMobileStatusCol(Graphics g)
        {
            Rectangle rect = this._mobileStatusImgCol.ColumnRec;
            rect.Y -= _OffsetY;
            if (RectIntercept(rect, _clipedRectangle))
            {
                Image image = this._mobileStatusImgCol.image;
                if (image != null)
                {
                    rect.Inflate(-1, -1);
                    TreeDrawHelper.DrawImage(g, rect, image, false);
                }
            }
        }

        /// <summary>
        /// Draws the single-row nickname with the same cut at the nickname's right edge as
        /// paintMixedColumnsInOneRow, converting each fragment back to client coordinates. It is
        /// virtual so derived controls can draw it differently.
        /// </summary>
        protected virtual void paintNickNameCol(Graphics g)
        {
            Rectangle nicknameAreaRect = this._nickNameTextCol.ColumnRec;
            nicknameAreaRect.Y -= _OffsetY;
            int areaRight = nicknameAreaRect.Right;
            if (RectIntercept(nicknameAreaRect, _clipedRectangle))
            {
                Font font = this._nickNameTextCol.ColumnFont;
                this._brush.Color = this._nickNameTextCol.ColumnColor;
                foreach (PaintTreeColumn col in this._nickNameCols)
                {
                    if (col.ColumnRec.Right > areaRight)
                    {
                        if (col.ColumnType == PaintTreeColumnType.IMAGE)
                        {
                            break;
                        }
                        if (col.ColumnType == PaintTreeColumnType.TEXT)
                        {
                            col.ColumnRec.Width = areaRight - col.ColumnRec.Left;
                        }
                    }
                    Rectangle crec = new Rectangle(0, 0, 0, 0);
                    crec = col.ColumnRec;
                    crec.Y -= _OffsetY;
                    if (RectIntercept(crec, _clipedRectangle))
                    {
                        if (col.ColumnType == PaintTreeColumnType.IMAGE)
                        {
                            Image image = col.image;
                            if (image != null)
                            {
                                TreeDrawHelper.DrawImage(g, crec, image, false);
                            }
                        }
                        else
                        {
                            TreeDrawHelper.DrawString(g, font, this._brush, crec, col.ColumnText, this._sf);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Mood-phrase version of paintNickNameCol. It reads the first fragment, which
        /// ParseStringToColumnCollection always provides.
        /// </summary>
        protected virtual void paintMoodPhraseCol(Graphics g)
        {
            Rectangle moodPhraseAreaRect = this._moodPhraseTextCol.ColumnRec;
            moodPhraseAreaRect.Y -= _OffsetY;
            int areaRight = moodPhraseAreaRect.Right;

            if (RectIntercept(moodPhraseAreaRect, _clipedRectangle))
            {
                Font font = this._moodPhraseTextCol.ColumnFont;
                this._brush.Color = this._moodPhraseTextCol.ColumnColor;

                if (!_moodPhraseCols[0].ColumnText.Equals(string.Empty))
                {
                    Rectangle rect = _moodPhraseCols[0].ColumnRec;
                    rect.X -= 5;
                    rect.Width = 10;
                    TreeDrawHelper.DrawString(g, font, this._brush, rect, "", this._sf);
                }
                foreach (PaintTreeColumn col in this._moodPhraseCols)
                {
                    if (col.ColumnRec.Right > areaRight)
                    {
                        if (col.ColumnType == PaintTreeColumnType.IMAGE)
                        {
                            break;
                        }
                        if (col.ColumnType == PaintTreeColumnType.TEXT)
                        {
                            col.ColumnRec.Width = areaRight - col.ColumnRec.Left;
                        }
                    }

                    Rectangle crec = new Rectangle(0, 0, 0, 0);
                    crec = col.ColumnRec;
                    crec.Y -= _OffsetY;
                    if (RectIntercept(moodPhraseAreaRect, _clipedRectangle))
                    {
                        if (col.ColumnType == PaintTreeColumnType.IMAGE)
                        {
                            Image image = col.image;
                            if (image != null)
                            {
                                TreeDrawHelper.DrawImage(g, crec, image, false);
                            }
                        }
                        else
                        {
                            TreeDrawHelper.DrawString(g, font, this._brush, crec, col.ColumnText, this._sf);
                        }
                    }
                }
            }
        }

        private void paintSingleRowContact(Graphics g, Rectangle boundsRect, bool selected)
        {
            // In single-row mode the highlight depends on PaintSelected. Drawing order is the
            // icons first, then the nickname, the mood phrase and the status.
            if (selected && this._paintSelected)
            {
                Rectangle rect = new Rectangle(0, boundsRect.Top, this._clientRectangle.Width, boundsRect.Height);
                TreeDrawHelper.FillRectangle(g, rect, _selectionColor);
            }
            paintUpdateBuddyInfoCol(g);
            paintOnlineStatusCol(g);
            paintMobileStatusCol(g);
            paintNickNameCol(g);
            paintMoodPhraseCol(g);
            paintStatusText(g);
        }

        private void paintStatusText(Graphics g)
        {
            // The status rectangle is used as stored, since its Y was set without _OffsetY.
            Rectangle statusRect = this._statusTextCol.ColumnRec;
            statusRect.Y = statusRect.Y;
            if (RectIntercept(statusRect, _clipedRectangle))
            {
                string status = this._statusTextCol.ColumnText;
                this._brush.Color = this._statusTextCol.ColumnColor;

                TreeDrawHelper.DrawString(g, this._statusTextCol.ColumnFont, this._brush, statusRect, status, this._sf);
            }

        }

        private void paintDoubleRowContact(Graphics g, PaintTreeNode paintNode, Rectangle boundRect, bool selected)
        {
            // Double-row buddies are highlighted whenever they are selected, whatever
            // PaintSelected says.
            if (selected)
            {
                Rectangle rect = new Rectangle(0, boundRect.Top + this._nDiagnosedY, this._clientRectangle.Width,
                                               boundRect.Height);
                TreeDrawHelper.FillRectangle(g, rect, _selectionColor);
            }

            Point mouseP;
            mouseP = new Point();
            // The cursor position in client coordinates drives the avatar hover border and the
            // underline on whichever crbt text is under the cursor.
            Win32.GetCursorPos(ref mouseP);
            mouseP = this.PointToClient(mouseP);

            paintContactColumn(g, this._onLineStatusImgCol);
            paintContactColumn(g, this._updateBuddyInfoImgCol);
            paintContactColumn(g, this._buddyImgCol);
            Rectangle headerRect = this._buddyImgCol.ColumnRec;
            // The hover border is drawn 2 pixels outside the avatar rectangle.
            headerRect.Inflate(2, 2);
            if (headerRect.Contains(mouseP))
            {
                DrawHelper.DrawRect(g, headerRect, Color.FromArgb(72, 144, 200));
            }

            paintMixedColumnsInOneRow(g, this._nickNameTextCol, this._nickNameCols);
            paintMixedColumnsInOneRow(g, this._moodPhraseTextCol, this._moodPhraseCols);

            paintContactColumn(g, this._mobileStatusImgCol);
            paintStatusText(g);
            // When the cursor is over no node, the crbt-to-buddy button goes back to image 0.
            TreeNode node = GetNodeAt(mouseP);
            if (node == null)
            {
                _crbtToBuddyImgCol.ImageListStatus = 0;
            }
            // With no crbt text, nothing more is drawn on the second line. Otherwise each
            // non-empty crbt entry draws its button image from its ImageListStatus and, subject to
            // a Visible flag, its text, underlined when the column under the cursor maps to that
            // text column.
            if (this._crbtToMeTextCol.ColumnText.Length == 0)
            {
                if (this._crbtToBuddyTextCol.ColumnText.Length == 0)
                {
                    return;
                }
                else
                {
                    PaintContactColumnImageButton(g, this._crbtToBuddyImgCol, this._crbtToBuddyImgCol.ImageList, this._crbtToBuddyImgCol.ImageListStatus);
                    if (this._crbtToBuddyTextCol.Visible)
                    {
                        ColumnTypeEnum colType = this.ChangeColumnType((BuddyColumnTypeEnum)getActiveColIndex(paintNode.Columns, mouseP));
                        paintContactColumn(g, this._crbtToBuddyTextCol, colType == ColumnTypeEnum.CrbtToBuddyText);
                    }

                }

            }
            else
            {
                PaintContactColumnImageButton(g, this._crbtToMeImgCol, this._crbtToMeImgCol.ImageList, this._crbtToMeImgCol.ImageListStatus);
                if (this._crbtToMeImgCol.Visible)
                {
                    ColumnTypeEnum colType = this.ChangeColumnType((BuddyColumnTypeEnum)getActiveColIndex(paintNode.Columns, mouseP));
                    paintContactColumn(g, this._crbtToMeTextCol, colType == ColumnTypeEnum.CrbtToMeText);
                }
                if (this._crbtToBuddyTextCol.ColumnText.Length != 0)
                {
                    PaintContactColumnImageButton(g, this._crbtToBuddyImgCol, this._crbtToBuddyImgCol.ImageList, this._crbtToBuddyImgCol.ImageListStatus);
                    if (this._crbtToBuddyTextCol.Visible)
                    {
                        ColumnTypeEnum colType = this.ChangeColumnType((BuddyColumnTypeEnum)getActiveColIndex(paintNode.Columns, mouseP));
                        paintContactColumn(g, this._crbtToBuddyTextCol, colType == ColumnTypeEnum.CrbtToBuddyText);
                    }
                }
            }
        }

        /// <summary>
        /// Outline drawn 2 pixels outside the column's rectangle.
        /// </summary>
        private void PaintRectangle(Graphics g, PaintTreeColumn col, Color borderColor)
        {
            Rectangle rect = col.ColumnRec;
            rect.Inflate(2, 2);
            DrawHelper.DrawRect(g, rect, borderColor);
        }

        /// <summary>
        /// Maps a ColumnTypeEnum back to a buddy column index, reversing ChangeColumnType: values
        /// above 10 drop by 2, so 12 returns column 10. Returns Empty when the index falls outside
        /// the collection.
        /// </summary>
        internal Rectangle getActiveBuddyColBounds(ColumnCollection cols, ColumnTypeEnum col)
        {
            int caseHit = (int)col;
            if (caseHit > 10)
                caseHit = caseHit - 2;
            for (int i = 0; i < cols.ColumnCount; i++)
            {
                if (i == caseHit)
                {
                    return cols[i].ColumnRec;
                }
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// Returns the rectangle of group column 0 or 1 for the values 10 or 11 that
        /// ChangeGroupColumnType produces, and Empty for any index outside the collection.
        /// </summary>
        internal Rectangle getActiveGroupColBounds(ColumnCollection cols, ColumnTypeEnum col)
        {
            int caseHit = (int)col;
            // Group column types above 1 are shifted down by 10 to map back to indexes 0 and 1.
            if (caseHit > 1)
                caseHit = caseHit - 10;
            for (int i = 0; i < cols.ColumnCount; i++)
            {
                if (i == caseHit)
                {
                    return cols[i].ColumnRec;
                }
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// getActiveColIndex
        /// </summary>
        /// <param name="cols"></param>
        /// <param name="pt"></param>
        /// <returns></returns>
        internal int getActiveColIndex(ColumnCollection cols, Point pt)
        {
            // Index of the first column whose rectangle contains pt. Returns -1 when no column
            // contains it, or when that first hit is not visible, even if a later visible column
            // also contains the point.
            int index = -1;
            for (int i = 0; i < cols.ColumnCount; i++)
            {
                Rectangle pRect = cols[i].ColumnRec;
                if (pRect.Contains(pt))
                {
                    index = i;
                    if (cols[i].Visible)
                    {
                        break;
                    }
                    else
                    {
                        return -1;
                    }
                }
            }
            return index;
        }

        internal ColumnTypeEnum ChangeGroupColumnType(GroupColumnEnum coltype)
        {
            // Both branches add 10, so group columns 0 and 1 become 10 and 11.
            int returnvalue = (int)coltype;
            if (returnvalue > 1)
            {
                return (ColumnTypeEnum)(returnvalue + 10);
            }
            else
            {
                return (ColumnTypeEnum)(returnvalue + 10);
            }
        }

        internal ColumnTypeEnum ChangeColumnType(BuddyColumnTypeEnum coltype)
        {
            // Buddy columns 0 to 9 keep their value, and columns from 10 up are raised by 2 (10
            // becomes 12), which leaves 10 and 11 for group columns. A -1 from getActiveColIndex
            // comes through as -1 and matches no column type.
            int returnvalue = (int)coltype;
            if (returnvalue > 9)
            {
                return (ColumnTypeEnum)(returnvalue + 2);
            }
            else
            {
                return (ColumnTypeEnum)returnvalue;
            }
        }

        protected bool RectIntercept(Rectangle rect1, Rectangle rect2)
        {
            // Returns true for any pair, so every clip test in the paint helpers passes; the
            // Graphics clip set in OnPaint still limits what reaches the screen.
            return true;
        }

        /// <summary>
        /// 绘制子节点的信息
        /// </summary>
        /// <param name="g"></param>
        /// <param name="node"></param>
        /// <param name="bounds"></param>
        /// <param name="selected"></param>
        protected virtual void PaintNodeColumns(Graphics g, TreeNode node, Rectangle bounds, bool selected)
        {
            // For each node, the order is: bind the shared column fields to this node's columns,
            // compute base rectangles, adjust them, then draw. Groups use columns 0 and 1. Buddies
            // use columns 0 to 4, 9 and 10, plus 5 to 8 only in double-row mode, so a buddy needs
            // at least 11 columns; any node that is not a group is treated as a ContactBuddyNode.
            PaintTreeNode paintNode = node as PaintTreeNode;
            if (paintNode is ContactGroupNode)
            {
                this._groupNameCol = paintNode.Columns[0];
                this._onLineStatisticCol = paintNode.Columns[1];

            }
            else
            {
                this._onLineStatusImgCol = paintNode.Columns[0];
                this._updateBuddyInfoImgCol = paintNode.Columns[1];
                this._buddyImgCol = paintNode.Columns[2];
                this._mobileStatusImgCol = paintNode.Columns[9];
                this._nickNameTextCol = paintNode.Columns[3];
                this._moodPhraseTextCol = paintNode.Columns[4];
                this._statusTextCol = paintNode.Columns[10];
                if (this._contactShowMode == ShowMode.DoubleRow)
                {

                    this._crbtToMeImgCol = paintNode.Columns[5];
                    this._crbtToMeTextCol = paintNode.Columns[6];
                    this._crbtToBuddyImgCol = paintNode.Columns[7];
                    this._crbtToBuddyTextCol = paintNode.Columns[8];
                }
                ContactBuddyNode buddyNode = paintNode as ContactBuddyNode;
                this._nickNameCols = buddyNode.NickNameCols;
                this._moodPhraseCols = buddyNode.MoodPhraseCols;

            }
            this.CalculateColumnRect(g, paintNode, bounds);
            this.adjustColumnRect(g, paintNode, bounds);


            if (paintNode is ContactGroupNode)
            {
                paintGroupNodeColumns(g, bounds, selected);
                return;
            }
            if (this._contactShowMode == ShowMode.SingleRow)
            {
                paintSingleRowContact(g, bounds, selected);
                return;
            }
            if (this._contactShowMode == ShowMode.DoubleRow)
            {
                paintDoubleRowContact(g, paintNode, bounds, selected);
            }
        }
        #endregion

        /// <summary>
        /// Returns true when the node has no size yet. Otherwise it returns false when the parent
        /// is collapsed or when the node misses the current clip rectangle; Rectangle.Intersect
        /// gives an empty rectangle when the two do not overlap, and the zero checks detect that.
        /// </summary>
        private bool CanPaint(TreeNode node)
        {
            PaintTreeNode paintNode = node as PaintTreeNode;
            Rectangle bounds = paintNode.Bounds;
            if (bounds.Width == 0 && bounds.Height == 0)
            {
                return true;
            }
            if (node.Parent != null)
            {
                if (!node.Parent.IsExpanded)
                {
                    return false;
                }
            }
            Rectangle interRect = Rectangle.Intersect(bounds, _clipedRectangle);
            if (interRect.Width == 0 && interRect.Height == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Records the glyph rectangle and the image drawn in PlusImgRect and PlusImg, then draws
        /// the expanded or the collapsed image.
        /// </summary>
        private void DrawPlusMinusImg(Graphics g, Rectangle bounds, bool expanded)
        {
            int imgHeight = StreamExpandImg.Height;

            Rectangle rect = GetPlusMinusImagRectangle(bounds, imgHeight);
            this.PlusImgRect = rect;
            if (expanded)
            {
                TreeDrawHelper.DrawImage(g, rect, StreamExpandImg, false);
                PlusImg = StreamExpandImg;
            }
            else
            {
                TreeDrawHelper.DrawImage(g, rect, StreamCollapseImg, false);
                PlusImg = StreamCollapseImg;
            }

        }
        /// <summary>
        /// Glyph box: vertically centred for an image nHeight tall, placed _groupIndent (15) left
        /// of the node, and always 11x11. Example: bounds (30, 40, 100, 20) with nHeight 9 give
        /// (15, 45, 11, 11).
        /// </summary>
        protected Rectangle GetPlusMinusImagRectangle(Rectangle bounds, int nHeight)
        {
            Rectangle rect = bounds;

            rect.Y = rect.Top + (rect.Height - nHeight) / 2;
            rect.X = rect.Left - _groupIndent;

            rect.Width = 11;
            rect.Height = 11;
            return rect;
        }

        /// <summary>
        /// Hit test for the glyph column: the box spans the node's full height, starts 15 px left
        /// of the node, is 11 wide, and all four edges count as inside. Always false while
        /// ShowPlusMinus is off, which is how the constructor leaves it.
        /// </summary>
        public bool IsPointInPlusMinus(TreeNode node, Point pt)
        {
            if (!ShowPlusMinus)
            {
                return false;
            }
            Rectangle bounds = node.Bounds;
            Rectangle rect = GetPlusMinusImagRectangle(bounds, bounds.Height);
            rect.Height = node.Bounds.Height;
            if (pt.X >= rect.Left && pt.X <= rect.Right && pt.Y >= rect.Top && pt.Y <= rect.Bottom)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads the two glyph images from the resources, with fuchsia as the transparent colour.
        /// It calls this class's SuspendLayout and ResumeLayout(false), so _suspened is set and
        /// then cleared again.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContactTreeCtrl));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Fuchsia;
            this.imageList1.Images.SetKeyName(0, "collapsed.bmp");
            this.imageList1.Images.SetKeyName(1, "expanded.bmp");
            this.ResumeLayout(false);

        }

        #region  Event
        /// <summary>
        /// Raised from OnMouseWheel in place of the base wheel handling.
        /// </summary>
        public event OnContactMouseWheelEventHandler OnContactMouseWheel;

        public event OnEndVScrollEventHandler OnEndVScroll;
        public event OnVScrollLineChangeEventHandler OnVScrollLineChange;
        /// <summary>
        /// Last thumb-drag delta; WndProc resets it when the non-client press message arrives.
        /// </summary>
        private int _scolledVal = 0;



        /// <summary>
        /// Passes the wheel event to OnContactMouseWheel subscribers. base.OnMouseWheel is not
        /// called, so MouseWheel event handlers are not notified.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (this.OnContactMouseWheel != null)
            {
                this.OnContactMouseWheel(this, e);
            }
        }

        /// <summary>
        /// 处理滚动条消息，触发主窗口的滚动事件
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {


            switch (m.Msg)
            {
                case 0xA1:						//非客户区鼠标按下
                    _scolledVal = 0;
                    break;
                case 0x115:						//滚动条消息

                    // The low word is the scroll request code; the high word is the thumb position
                    // used by the drag codes.
                    int test = m.WParam.ToInt32();
                    int wordParamLow = test & 0xFFFF;
                    int trackPos = (test >> 16) & 0xffff;

                    // A copy of the template is filled, so m_scrollInfo itself keeps only its size
                    // and mask.
                    Win32.tagSCROLLINFO si = m_scrollInfo;
                    Win32.GetScrollInfo(this.Handle, (int)Win32.ScrollInfoBars.SB_VERT, ref si);
                    int nPos = si.nPos;
                    switch (wordParamLow)
                    {
                        // Codes 4 and 5 report the distance from the current position to the thumb
                        // position: at position 10 dragged to 25, 15 is passed on. Code 4 always
                        // repaints; code 5 repaints only when no one handles the change.
                        case 4:
                            _scolledVal = (trackPos - nPos);
                            if (this.OnVScrollLineChange != null)
                            {
                                this.OnVScrollLineChange(_scolledVal);
                            }
                            this.Invalidate();
                            break;
                        case 5:
                            _scolledVal = (trackPos - nPos);
                            if (this.OnVScrollLineChange != null)
                            {
                                this.OnVScrollLineChange(_scolledVal);
                            }
                            else
                            {
                                this.Invalidate();
                            }
                            break;
                        case 0:							//向上翻行
                            // At the top (position 0) the message is swallowed: returning here
                            // skips base.WndProc, so no native scroll happens. With no subscriber,
                            // the message simply goes on to the base.
                            if (this.OnVScrollLineChange != null)
                            {
                                if (nPos == 0)
                                {
                                    return;
                                }
                                this.OnVScrollLineChange(-1);
                            }
                            break;
                        case 1:							//向下翻行
                            if (this.OnVScrollLineChange != null)
                            {
                                // At the bottom the message is swallowed: with nMax 100 and a page
                                // of 30, position 70 gives 30 + 70 >= 100. Otherwise subscribers
                                // get +1 and the native scroll still happens.
                                if (nPos == si.nMax || si.nPage + nPos >= si.nMax)
                                {
                                    return;
                                }
                                this.OnVScrollLineChange(1);
                            }
                            break;
                        case 3:							//向下翻页
                            // Only a position exactly equal to nMax swallows this message;
                            // otherwise subscribers get a single-line step of +1.
                            if (this.OnVScrollLineChange != null)
                            {
                                if (nPos == si.nMax)
                                {
                                    return;
                                }
                                this.OnVScrollLineChange(1);
                            }
                            break;
                        case 8:				//鼠标滚动滚动条结束
                            // The end of scrolling notifies OnEndVScroll and repaints.
                            if (this.OnEndVScroll != null)
                            {
                                this.OnEndVScroll();
                            }
                            this.Invalidate();
                            break;
                    }
                    break;

            }

            // Every message that did not return early still reaches the base handler.
            base.WndProc(ref m);
        }

        #endregion

        #region 自定义控件的委托

        public delegate void OnNCMouseLeaveEventHandler();

        public delegate void OnNCMouseMoveEventHandler();

        public delegate void ToggleGroupEventHandler(System.Windows.Forms.TreeNode node);

        public delegate void OnContactMouseMoveEventHandler(object sender, MouseEventArgs e);

        public delegate void OnContactMouseWheelEventHandler(object sender, MouseEventArgs e);

        //用于处理主窗口中的节点滚动元素
        public delegate void OnVScrollLineChangeEventHandler(int ScrolledVal);

        //用于处理主窗口中的滚动条停止元素
        public delegate void OnEndVScrollEventHandler();

        #endregion

    }

}
#pragma warning restore 1591
