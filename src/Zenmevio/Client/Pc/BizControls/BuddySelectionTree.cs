/*
 * Draws a contact tree in which each group row and each buddy row has a check box image, and lets
 * the user flip those boxes by mouse or keyboard. Mouse presses, double-clicks and the Space key
 * all go through NodeClick, which changes the check state, brings a group's state in line with its
 * buddies and raises the after-check event. Painting is done column by column: PaintNodeColumns
 * copies the node's column objects into shared fields, then computes their rectangles and draws
 * from those fields. Because of that, every painting helper reads whichever node was prepared
 * last, so the fields must be set before the rectangle and draw calls run.
 */
using System;
using System.Drawing;

using System.Windows.Forms;

using Zenmevio.Client;
using Zenmevio.Client.Pc.Theme;

using Core = WelreTia;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// 联系人树
    /// </summary>
    public class BuddySelectionTree : ContactTreeCtrl
    {
        /// <summary>
        /// Holds the node hit by the most recent mouse press or the handled double-click.
        /// </summary>
        PaintTreeNode _lastnode;
        /// <summary>
        /// Handlers added through the NodeAferCheck event; NodeClick calls them after each
        /// check-state change.
        /// </summary>
        private NodeAfterCheck _nodeAfterCheck;

        #region Column
        /// <summary>
        /// These column fields hold the columns of the node being painted at the moment, and are
        /// overwritten for each node.
        /// </summary>
        private PaintTreeColumn _groupCheckBoxCol;
        private PaintTreeColumn _groupNameCol;
        private PaintTreeColumn _onLineStatisticCol;
        private PaintTreeColumn _buddyCheckBoxCol;
        #endregion

        #region MyProperty
        /// <summary>
        /// The buddy check box is drawn only while this is false.
        /// </summary>
        public bool _bolDrawCheckBox = false;
        #endregion

        /// <summary>
        /// One image per CheckState value, looked up by the enum's integer value.
        /// </summary>
        private ImageList _chekStateList;

        public BuddySelectionTree()
            : base()
        {
            // Splits the check box strip image into the list that DrawCheckBox indexes.
            Image theImg = ZenmevioResources.GetImage("Images.checkbox.png");
            _chekStateList = ThemeManager.GetImageList(theImg, 3, 1, false);

            _indent = 11;
            // Space toggles the selected node exactly as a click on its box would.
            this.KeyDown += new KeyEventHandler(BuddySelectionTree_KeyDown);
            ShowPlusMinus = false;
        }

        void BuddySelectionTree_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space)
            {
                NodeClick(SelectedNode);
            }
        }

        protected override void WndProc(ref Message m)
        {
            // Message 515 is handled here only when it lands on a group's check box, and in that
            // case it is not passed on to the base control.
            if (m.Msg == 515)
            {
                Point pt = new Point();
                // Shifting left then arithmetic-right by 16 keeps the signed low word as X, and
                // the high word becomes Y; for example, LParam 0x00140032 gives X = 50 and Y = 20.
                pt.X = m.LParam.ToInt32() << 16 >> 16;
                pt.Y = m.LParam.ToInt32() >> 16;
                TreeNode cNode = GetNodeAt(pt);

                if (cNode != null)
                {
                    Point itemPoint = pt;
                    Rectangle cNodeRect = cNode.Bounds;
                    Rectangle ImgSearchR = GetPlusMinusImagRectangle(cNodeRect, cNodeRect.Height);
                    ImgSearchR.X = 0;
                    PaintTreeNode cPaintNode = cNode as PaintTreeNode;
                    ImgSearchR.Width = cPaintNode.Columns[0].ColumnRec.X;
                    ImgSearchR.Height = cNode.Bounds.Height;
                    ContactGroupNode g = cNode as ContactGroupNode;
                    if (g != null)
                    {
                        Rectangle colRec = g.Columns[0].ColumnRec;
                        // The box is drawn vertically centred in the row, so the hit rectangle is
                        // moved the same way; with a row height of 24 and a 12-pixel box it moves
                        // down by 6.
                        colRec.Y += (_itemHeight - colRec.Height) / 2;
                        if (colRec.Contains(itemPoint))
                        {
                            NodeClick(cNode);

                            _lastnode = cNode as PaintTreeNode;

                            // Returning here keeps the base control from also acting on this
                            // message.
                            return;
                        }
                    }
                }
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Custom accessors store the handlers in the private delegate, so NodeClick can test it
        /// for null and call it directly.
        /// </summary>
        public event NodeAfterCheck NodeAferCheck
        {
            add
            {
                _nodeAfterCheck += value;
            }
            remove
            {
                _nodeAfterCheck -= value;
            }
        }

        /// <summary>
        /// The base handler is not called, so selection and expand or collapse on a press come only
        /// from this method.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            TreeNode cNode = GetNodeAt(e.Location);

            _lastnode = cNode as PaintTreeNode;

            if (cNode != null)
            {
                Point itemPoint = e.Location;
                Rectangle cNodeRect = cNode.Bounds;
                Rectangle ImgSearchR = GetPlusMinusImagRectangle(cNodeRect, cNodeRect.Height);
                ImgSearchR.X = 0;
                PaintTreeNode cPaintNode = cNode as PaintTreeNode;
                ImgSearchR.Width = cPaintNode.Columns[0].ColumnRec.X;
                ImgSearchR.Height = cNode.Bounds.Height;

                ContactGroupNode g = cNode as ContactGroupNode;
                if (g != null)
                {

                    Rectangle colRec = g.Columns[0].ColumnRec;
                    colRec.Y += (_itemHeight - colRec.Height) / 2;

                    // On a group row, a hit on the check box toggles the check state; a hit
                    // anywhere else expands or collapses the group.
                    if (colRec.Contains(itemPoint))
                    {
                        NodeClick(cNode);

                        _lastnode = cNode as PaintTreeNode;
                    }
                    else
                    {
                        cNode.Toggle();

                        _lastnode = cNode as PaintTreeNode;
                    }
                }
                else
                {
                    // A buddy row changes only when its check box is hit, but the node is still
                    // selected below.
                    ContactBuddyNode b = cNode as ContactBuddyNode;
                    Rectangle colRec = b.Columns[0].ColumnRec;
                    colRec.Y += (_itemHeight - colRec.Height)/2;
                    if (colRec.Contains(itemPoint))
                    {
                        NodeClick(cNode);
                    }
                }

                SelectedNode = cNode as PaintTreeNode;
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

        }

        public void CheckNodebox(TreeNode node)
        {
            this.Invalidate();
        }

        /// <summary>
        /// Group rows follow their own rules, described below; a buddy row flips between Checked
        /// and Unchecked, and its group is then recomputed. Nodes of any other type do nothing.
        /// </summary>
        void NodeClick(TreeNode eventNode)
        {
            BuddySelectionGroupNode group = eventNode as BuddySelectionGroupNode;

            if (group != null)
            {
                TreeNode node = group as TreeNode;

                // A Checked group becomes Unchecked. Otherwise it becomes Checked only if none of
                // its buddies are checked; a group with some buddies checked goes to Unchecked.
                if (group.CheckState == CheckState.Checked)
                {
                    group.CheckState = CheckState.Unchecked;
                }
                else
                {
                    bool seted = false;
                    foreach (TreeNode cNode in node.Nodes)
                    {
                        BuddySelectionBuddyNode b = cNode as BuddySelectionBuddyNode;

                        if (b.CheckState == CheckState.Checked)
                        {
                            seted = true;
                            break;
                        }
                    }

                    if (seted)
                    {
                        group.CheckState = CheckState.Unchecked;
                    }
                    else
                    {
                        group.CheckState = CheckState.Checked;

                    }

                    if (group.CheckState == CheckState.Checked)
                    {
                        // A group that has just been checked is expanded so its buddies can be
                        // seen.
                        if (!group.IsExpanded)
                        {
                            group.Expand();
                        }
                    }
                }

                // Listeners receive the node and the state it has after the change.
                if (_nodeAfterCheck != null)
                {
                    BuddySelectionTreeCheckEventArgs ce
                        = new BuddySelectionTreeCheckEventArgs(
                        group,
                        group.CheckState);
                    _nodeAfterCheck(this, ce);
                }
            }
            else
            {
                BuddySelectionBuddyNode b = eventNode as BuddySelectionBuddyNode;

                if (b == null)
                {
                    return;
                }
                else
                {
                    if (b.CheckState == CheckState.Unchecked)
                    {
                        b.CheckState = CheckState.Checked;
                    }
                    else
                    {
                        b.CheckState = CheckState.Unchecked;
                    }
                }

                SetParentCheckState(b);

                if (_nodeAfterCheck != null)
                {
                    BuddySelectionTreeCheckEventArgs ce
                        = new BuddySelectionTreeCheckEventArgs(
                        b,
                        b.CheckState);
                    _nodeAfterCheck(this, ce);
                }
            }

            // The check box images are drawn from state during painting, so the control is
            // repainted here.
            this.Invalidate();
        }

        /// <summary>
        /// Sets the group to Indeterminate once both a Checked and an Unchecked buddy have been
        /// seen. Otherwise it becomes Checked only if the scan found checked buddies and no
        /// unchecked ones; a group with no buddies ends up Unchecked. For example, buddies
        /// [Checked, Unchecked] stop the scan at the second buddy with Indeterminate.
        /// </summary>
        private void SetParentCheckState(BuddySelectionBuddyNode node)
        {
            BuddySelectionGroupNode parent = node.Parent as BuddySelectionGroupNode;
            TreeNode parentNode = parent as TreeNode;

            bool seted = false;
            bool unseted = false;
            if (parent != null)
            {
                foreach (TreeNode cNode in parentNode.Nodes)
                {
                    BuddySelectionBuddyNode cBu = cNode as BuddySelectionBuddyNode;
                    if (cBu.CheckState == CheckState.Checked)
                    {
                        seted = true;
                    }
                    if (cBu.CheckState == CheckState.Unchecked)
                    {
                        unseted = true;
                    }
                    if (seted)
                    {
                        if (unseted)
                        {
                            parent.CheckState = CheckState.Indeterminate;
                            return;
                        }
                    }
                }

                if (seted && !unseted)
                {
                    parent.CheckState = CheckState.Checked;
                }
                else
                {
                    parent.CheckState = CheckState.Unchecked;
                }
            }
        }

        protected override void PaintNodeColumns(Graphics g, TreeNode node, Rectangle bounds, bool selected)
        {

            PaintTreeNode paintNode = node as PaintTreeNode;

            // Group nodes are expected to have check box, name and online-statistic columns at 0
            // to 2; buddy nodes have check box, status image, nickname and mood phrase at 0 to 3.
            if (paintNode is BuddySelectionGroupNode)
            {
                _groupCheckBoxCol = paintNode.Columns[0];
                _groupNameCol = paintNode.Columns[1];
                _onLineStatisticCol = paintNode.Columns[2];

                CalculateColumnRect(g, paintNode, bounds);
                adjustColumnRect(g, paintNode, bounds);

                paintGroupNodeColumns(g, paintNode as BuddySelectionGroupNode, bounds, selected);
            }
            else
            {
                _buddyCheckBoxCol = paintNode.Columns[0];
                _onLineStatusImgCol = paintNode.Columns[1];
                _nickNameTextCol = paintNode.Columns[2];
                _moodPhraseTextCol = paintNode.Columns[3];
                BuddySelectionBuddyNode buddyNode = paintNode as BuddySelectionBuddyNode;
                // The parsed nickname and mood collections are taken from the node so that the
                // base painting code sees this buddy's values.
                _nickNameCols = buddyNode.NickNameCols;
                _moodPhraseCols = buddyNode.MoodPhraseCols;
                CalculateColumnRect(g, paintNode, bounds);
                adjustColumnRect(g, paintNode, bounds);

                paintSingleRowContact(g, paintNode as BuddySelectionBuddyNode, bounds, selected);
            }
        }

        protected void paintSingleRowContact(Graphics g, BuddySelectionBuddyNode buddy, Rectangle boundsRect, bool selected)
        {
            if (selected)
            {
                // The selection fill spans the whole client width, not just the node bounds.
                Rectangle fillRect = new Rectangle(0, boundsRect.Top, _clientRectangle.Width, boundsRect.Height);
                TreeDrawHelper.FillRectangle(g, fillRect, _selectionColor);
            }

            Rectangle _cehckBoxRec;
            if (!_bolDrawCheckBox)
            {
                _cehckBoxRec = _buddyCheckBoxCol.ColumnRec;
                DrawCheckBox(g, _cehckBoxRec, buddy.CheckState);
            }
            DragImage(g, _onLineStatusImgCol.ColumnRec, _onLineStatusImgCol.image);

            // The VIP red is set on the shared column object, so the original colour is kept and
            // put back after drawing to stop it carrying over.
            Color temp = _nickNameTextCol.ColumnColor;
            if (buddy.IsVIP)
            {
                _nickNameTextCol.ColumnColor = Color.Red;
            }
            paintNickNameCol(g);

            if (buddy.IsVIP)
            {
                _nickNameTextCol.ColumnColor = temp;
            }

            paintMoodPhraseCol(g);
        }

        /// <summary>
        /// The text width is limited to the space left to the right edge. With a client width of
        /// 200 and a left of 60 there are 140 pixels; a measured width of 150.4 becomes 151, which
        /// is more than 140, so 140 is used.
        /// </summary>
        protected override void paintNickNameCol(Graphics g)
        {
            Rectangle rect = _nickNameTextCol.ColumnRec;
            int tempRight = rect.Right;

            if (RectIntercept(rect, _clipedRectangle))
            {
                WelreTia.rich_string str = new WelreTia.rich_string();
                str.support_link = false;

                str.plane_text = _nickNameTextCol.ColumnText;

                int drawWidth = this.ClientRectangle.Width - rect.Left;
                SizeF strSize = str.MeasureText(g, _nickNameTextCol.ColumnFont);
                if ((int)(strSize.Width + 1) > drawWidth)
                {
                    rect.Width = drawWidth;
                }
                else
                {
                    rect.Width = (int)(strSize.Width + 1);
                }

                rect.Y += 3;
                // The mood phrase starts where the drawn nickname ends. This happens only when the
                // nickname is inside the clip, so nicknames must be painted before mood phrases.
                _moodPhraseTextCol.ColumnRec.X = rect.Right;

                str.Draw(g, _nickNameTextCol.ColumnFont, _nickNameTextCol.ColumnColor, rect);
                str.clear();
            }
        }

        /// <summary>
        /// Replaces CR and LF with spaces inside the given builder, which changes the builder
        /// itself, and returns the result.
        /// </summary>
        private string EllipsisDisplay(System.Text.StringBuilder str)
        {
            str.Replace('\r', ' ');
            str.Replace('\n', ' ');
            return str.ToString();
        }

        protected override void paintMoodPhraseCol(Graphics g)
        {
            Rectangle rect = _moodPhraseTextCol.ColumnRec;

            int temRight = rect.Right;

            // Nothing is drawn when the mood phrase would start at or past the right edge.
            if (rect.Left + 1 >= this.ClientRectangle.Right)
            {
                return;
            }

            if (RectIntercept(rect, _clipedRectangle))
            {
                WelreTia.rich_string str = new WelreTia.rich_string();
                str.support_link = false;

                str.plane_text = _moodPhraseTextCol.ColumnText;

                // The width is limited in the same way as the nickname: the measured width plus
                // one, capped at the room left.
                int drawWidth = this.ClientRectangle.Width - rect.Left;
                SizeF strSize = str.MeasureText(g, _moodPhraseTextCol.ColumnFont);
                if ((int)(strSize.Width + 1) > drawWidth)
                {
                    rect.Width = drawWidth - 0;
                }
                else
                {
                    rect.Width = (int)(strSize.Width + 1) - 0;
                }

                rect.Y += 3;
                str.Draw(g, _moodPhraseTextCol.ColumnFont, _moodPhraseTextCol.ColumnColor, rect);
                str.clear();
            }
        }

        private void CalculateColumnRect(Graphics g, PaintTreeNode paintNode, Rectangle bounds)
        {
            int boundsY = bounds.Top;
            int boundsHeight = bounds.Height;

            // Rows that aren't ContactBuddyNode are laid out as groups: check box, then name, then
            // online statistic, from left to right.
            ContactBuddyNode cNode = paintNode as ContactBuddyNode;
            if (cNode == null)
            {
                Rectangle cRec = new Rectangle(0, 0, 0, 0);
                cRec.X = bounds.Left;
                cRec.Y = boundsY + _nDiagnosedY;
                cRec = GetCheckBoxRectangle(new Point(cRec.X, cRec.Y));
                _groupCheckBoxCol.ColumnRec = cRec;

                Rectangle nameRec = new Rectangle(
                    _groupCheckBoxCol.ColumnRec.Right,
                    _groupCheckBoxCol.ColumnRec.Top,
                    0, 0);
                SizeF size = g.MeasureString(_groupNameCol.ColumnText, _groupNameCol.ColumnFont);
                // The name width is the measured width rounded up, capped at the client width
                // minus 36.
                nameRec.Width = (int)Math.Ceiling((double)size.Width);
                if (nameRec.Width > this.ClientRectangle.Width - 36)
                {
                    int w = this.ClientRectangle.Width;
                    nameRec.Width = w - 36;
                }
                nameRec.Height = boundsHeight;
                _groupNameCol.ColumnRec = nameRec;

                cRec.X = _groupNameCol.ColumnRec.Right;
                cRec.Y = _groupNameCol.ColumnRec.Top;

                size = g.MeasureString(_onLineStatisticCol.ColumnText, _onLineStatisticCol.ColumnFont);
                cRec.Width = (int)Math.Ceiling((double)size.Width);
                // When the statistic would run past the right edge, it is pinned 1 pixel inside
                // the edge and the name shrinks to fit. With a client width of 200 and a statistic
                // 40 wide, X is 159 and the name width is 123.
                if (cRec.X + cRec.Width > this.ClientRectangle.Width)
                {
                    int w = this.ClientRectangle.Width;
                    cRec.X = w - cRec.Width - 1;
                    _groupNameCol.ColumnRec.Width = this.ClientRectangle.Width - cRec.Width - 1 - 36;
                }
                cRec.Height = boundsHeight;
                _onLineStatisticCol.ColumnRec = cRec;
            }
            else
            {
                // When NeedReCaculate returns false, the buddy keeps the rectangles computed on an
                // earlier pass.
                if (!NeedReCaculate(cNode))
                {
                    return;
                }

                Rectangle cRec = new Rectangle(0, 0, 0, 0);
                // Top-level buddies undo the group indent and nested ones undo _indent, so the
                // check box sits left of the node's text bounds.
                if (paintNode.Level == 0)
                {
                    cRec.X = bounds.Left - _groupIndent;
                }
                else
                {
                    cRec.X = bounds.Left - _indent;
                }
                cRec.Y = boundsY;
                cRec = GetCheckBoxRectangle(new Point(cRec.X, cRec.Y));
                _buddyCheckBoxCol.ColumnRec = cRec;

                if (_onLineStatusImgCol.image != null)
                {
                    Image srcIconImg = _onLineStatusImgCol.image;
                    // The status image starts 2 pixels past the check box. For example, a box at X
                    // 10 ends at 22, a 16-pixel image sits at 24, and the nickname then starts at
                    // 40.
                    cRec.X = _buddyCheckBoxCol.ColumnRec.Right + 2;
                    cRec.Width = srcIconImg.Width;
                    cRec.Height = srcIconImg.Height;
                    _onLineStatusImgCol.ColumnRec = cRec;
                }
                else
                {
                    // Without an image, cRec keeps the check box's 12-pixel width, so the nickname
                    // still leaves room for an icon.
                    cRec.X = _buddyCheckBoxCol.ColumnRec.Right + 2;
                    cRec.Height = _buddyCheckBoxCol.ColumnRec.Height + 4;
                }

                cRec.X = cRec.Right;
                // Nickname and mood phrase start out 1 pixel wide; their widths are set later by
                // adjustColumnRect and when the text is measured during painting.
                cRec.Width = 1;
                _nickNameTextCol.ColumnRec = cRec;


                cRec.X = cRec.Right;
                cRec.Width = 1;
                _moodPhraseTextCol.ColumnRec = cRec;
            }
        }

        /// <summary>
        /// Group rectangles are final after CalculateColumnRect; only buddy rows get the extra
        /// adjustment.
        /// </summary>
        private void adjustColumnRect(Graphics g, PaintTreeNode paintNode, Rectangle bounds)
        {
            if (paintNode is BuddySelectionGroupNode)
            {
                return;
            }

            adjustSingleRowColumnRectangles(g, paintNode as ContactBuddyNode, bounds);
        }

        private void paintGroupNodeColumns(Graphics g, BuddySelectionGroupNode group, Rectangle bounds, bool selected)
        {
            Rectangle nameRec = _groupNameCol.ColumnRec;
            Rectangle cRec = _onLineStatisticCol.ColumnRec;
            Rectangle cehckBoxRec = _groupCheckBoxCol.ColumnRec;

            // The row rectangle is widened to the full client width, both for the selection fill
            // and for anything else drawn from bounds.
            bounds = new Rectangle(0, bounds.Top, _clientRectangle.Width, bounds.Height);
            if (selected)
            {
                TreeDrawHelper.FillRectangle(g, bounds, _selectionColor);
            }

            DrawCheckBox(g, cehckBoxRec, group.CheckState);

            _brush.Color = _groupNameCol.ColumnColor;
            // Trimming is set on the shared string format, so the name and the statistic both end
            // in an ellipsis when cut off, and the setting stays for later draws.
            _sf.Trimming = StringTrimming.EllipsisCharacter;

            TreeDrawHelper.DrawString(g, _groupNameCol.ColumnFont,
                _brush, nameRec, _groupNameCol.ColumnText, _sf);
            _brush.Color = _onLineStatisticCol.ColumnColor;
            TreeDrawHelper.DrawString(g, _onLineStatisticCol.ColumnFont,
            _brush, cRec, _onLineStatisticCol.ColumnText, _sf);
        }

        /// <summary>
        /// Returns the cached nickname column's X from the node painted last; the rect passed in is
        /// not used.
        /// </summary>
        protected override int GetNickNameLeft(Rectangle rect)
        {
            return _nickNameTextCol.ColumnRec.X;
        }

        #region AddItem

        public int AddBuddyGroup(BuddySelectionGroupNode gNode)
        {
            // Owner is set before the base add runs.
            gNode.Owner = this;
            int res = base.AddBuddyGroup(gNode);

            return res;
        }

        public int AddBuddyNode(BuddySelectionGroupNode group, BuddySelectionBuddyNode buddy)
        {
            buddy.Owner = this;

            TreeNode parent = group as TreeNode;
            // Marks the buddy's layout as needing to be computed on its first paint.
            buddy.NeedCaculate = true;
            int index = 0;

            // A buddy with no group goes into the root list just before the first group node, or
            // at the end if there is none, so ungrouped buddies are listed above the groups.
            if (parent == null)
            {
                bool added = false;
                for (int i = 0; i < Nodes.Count; i++)
                {
                    if (Nodes[i] is BuddySelectionGroupNode)
                    {
                        TreeNode node = buddy;
                        node.Tag = buddy.Tag;
                        Nodes.Insert(i, node);
                        index = i;
                        added = true;
                        break;
                    }
                }/////End of for

                if (!added)
                {
                    index = Nodes.Add(buddy);
                }
            }
            else
            {
                TreeNode node = buddy;
                node.Tag = buddy.Tag;
                index = parent.Nodes.Add(node);
            }

            _nickNameTextCol = buddy.Columns[2];
            _moodPhraseTextCol = buddy.Columns[3];
            // Nickname and mood text are parsed once here, when the buddy is added. A null result
            // leaves the buddy's existing collection and the shared field as they were.
            ColumnCollection nickNameCol = ParseStringToColumnCollection(_nickNameTextCol);
            if (nickNameCol != null)
            {
                buddy.NickNameCols = nickNameCol;
                _nickNameCols = nickNameCol;
            }

            ColumnCollection moodPhraseCol = ParseStringToColumnCollection(_moodPhraseTextCol);
            if (moodPhraseCol != null)
            {
                buddy.MoodPhraseCols = moodPhraseCol;
                _moodPhraseCols = moodPhraseCol;
            }

            // The row height multiplier is 1 in single-row mode and 2 in any other mode.
            int heightHandle = 1;
            if (_contactShowMode == ShowMode.SingleRow)
            {
                heightHandle = 1;
            }
            else
            {
                heightHandle = 2;
            }
            // Reading Handle creates the window handle if it doesn't exist yet, so the item height
            // can be set.
            this.setItemHeight(this.Handle, buddy, heightHandle);

            _modifyColumnRectTopOnly = false;
            return index;
        }

        #endregion


        /// <summary>
        /// 获得选择器
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        Rectangle GetCheckBoxRectangle(Point pt)
        {
            // Every check box is 12 by 12 pixels, with its top-left corner at the given point.
            return new Rectangle(pt, new Size(12, 12));
        }

        private void DrawCheckBox(Graphics g, Rectangle rect, CheckState state)
        {
            // Unchecked, Checked and Indeterminate map to images 0, 1 and 2.
            Image theImg = _chekStateList.Images[(int)state];
            DragImage(g, rect, theImg);
        }

        private void DragImage(Graphics g, Rectangle rect, Image image)
        {
            // Centres the image vertically within the row height; the hit tests in OnMouseDown and
            // WndProc apply the same offset.
            rect.Y = rect.Y + (_itemHeight - rect.Height) / 2;

            TreeDrawHelper.DrawImage(g, rect, image, false);
        }
    }////End of class

}
