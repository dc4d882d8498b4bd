/*
 * Shows ResourceInfo entries page by page in a fixed grid of item cells, built once when the
 * control is constructed. AddResourceInfo only appends and recomputes the page count, and cells
 * change only when TurnPage copies a slice of the list into them. The selection is one absolute
 * index into the list, shared by the SetSelectedRes overloads, TurnPage and
 * _SetResourceControlState. _SetResourceControlState moves the highlight and raises both events.
 * UpdateLayout recomputes cell positions on every size or spacing change, and Dispose disposes the
 * stored ResourceInfo objects along with the child controls.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Windows.Forms;


namespace Zenmevio.Client.Pc.Controls
{
    /// <summary>
    /// Grid of rows times columns item cells showing one page of ResourceInfo at a time, with
    /// optional page buttons and name captions below each cell.
    /// </summary>
    public class ResourceListControl : UserControl
    {
        public delegate void SelectResourceItemEventHandler(object sender, SelectResourceItemEventArgs e);

        /// <summary>
        /// The arguments carry whatever GetSelectedInfo returns before the highlight moves: the
        /// prior selection on a click, or null if none. After SetSelectedRes(int) has stored the
        /// index, they carry the new selection. It also fires when the same cell is clicked again,
        /// or when TurnPage re-highlights the stored selection.
        /// </summary>
        public event SelectResourceItemEventHandler SelectResourceItem;//点击资源响应事件

        public delegate void SelectChangedEventHandler(object sender, SelectChangedEventArgs e);

        /// <summary>
        /// Raised only when the recomputed absolute index differs from the stored one. Selecting by
        /// index through SetSelectedRes(int) stores the index first, so this event does not fire on
        /// that path.
        /// </summary>
        public event SelectChangedEventHandler SelectedChanged;//选中资源改变事件

        /// <summary>
        /// Owned by the control: Dispose disposes every entry and sets the list to null, which is
        /// why most methods check it for null.
        /// </summary>
        List<ResourceInfo> ResInfoColl = new List<ResourceInfo>();//存放资源信息   

        /// <summary>
        /// One cell per grid position in row-major order, rows times columns of them. A cell's
        /// position in this list is also its offset within a page.
        /// </summary>
        List<ResourceItemControl> ResouceControlColl = new List<ResourceItemControl>(); //存放资源显示控件

        /// <summary>
        /// Filled only when captions are enabled; otherwise it stays empty. Every access is guarded
        /// by _showImageName, and the list is parallel to ResouceControlColl.
        /// </summary>
        List<BCSameWithControl> showNameControlColl = new List<BCSameWithControl>();

        /// <summary>
        /// Absolute index into ResInfoColl; cell index on a page is this value modulo the cell
        /// count, page is this value divided by it.
        /// </summary>
        int IndexOfSelectedRes_InResInfoColl = -1; //  被选择的资源在ResInfoColl中的索引          

        /// <summary>
        /// Fixed at construction and always at least 1, so the divisions in UpdateLayout and the
        /// page arithmetic never divide by zero.
        /// </summary>
        int _rows, _columns;

        /// <summary>
        /// When false, prePageBtn and nextPageBtn are never created and stay null, so every use of
        /// them is guarded by this flag.
        /// </summary>
        private bool _showTurnPageButton = false;

        private bool _showImageName = false;

        /// <summary>
        /// Stays 0 until the first AddResourceInfo, so TurnPage rejects every page index until
        /// something has been added.
        /// </summary>
        private int _PageCount;

        /// <summary>
        /// Pixel gap used between rows, between columns and between each page button and the grid.
        /// </summary>
        private int _SpaceBetween;

        /// <summary>
        /// Cleared and refilled on every page turn, so only cells with a resource have a tip.
        /// </summary>
        ToolTip toolTip = new ToolTip();//为资源控件提供提示信息

        /// <summary>
        /// No page buttons or captions, and no cell shows anything until TurnPage is called after
        /// resources are added.
        /// </summary>
        public ResourceListControl(int RowsNum, int ColumnsNum)
        {
            this.InitParam(RowsNum, ColumnsNum, false, false);
        }

        public ResourceListControl(int RowsNum, int ColumnsNum, bool showTurnPageBtn,bool showName)
        {
            this.InitParam(RowsNum, ColumnsNum, showTurnPageBtn,showName);
        }

        ~ResourceListControl()
        {
        }

        void InitParam(int RowsNum, int ColumnsNum, bool showTurnPageBtn,bool showName)
        {
            // Non-positive row or column counts fall back to 1, so the cell count is never zero.
            _rows = RowsNum > 0 ? RowsNum : 1;
            _columns = ColumnsNum > 0 ? ColumnsNum : 1;
            _showTurnPageButton = showTurnPageBtn;
            _showImageName = showName;
            this._SpaceBetween = 5;
            // Must run after the flags above are set, because it reads them to decide which child
            // controls to create.
            this.InitializeComponent();
        }

        /// <summary>
        /// Derived in AddResourceInfo from the list and cell counts; nothing here lowers it.
        /// </summary>
        public int PageCount
        {
            get
            {
                return _PageCount;
            }
        }

        /// <summary>
        /// -1 until the first successful TurnPage, so NextPage called first requests page 0.
        /// </summary>
        int _CurrentPageIndex = -1;

        public int CurrentPageIndex
        {
            get
            {
                return _CurrentPageIndex;
            }
        }

        /// <summary>
        /// Write-only; any change immediately re-runs UpdateLayout.
        /// </summary>
        public int SpaceBetween
        {
            set
            {
                if (this._SpaceBetween == value) return;
                this._SpaceBetween = value;
                this.UpdateLayout();
            }
        }

        /// <summary>
        /// After Dispose the list is null and the call does nothing.
        /// </summary>
        public void AddResourceInfo(ResourceInfo resInfo)
        {
            if (ResInfoColl != null)
            {
                ResInfoColl.Add(resInfo);
                if (ResouceControlColl != null && ResouceControlColl.Count > 0)
                {
                    int resoCtlNum = ResouceControlColl.Count;
                    int resInfoNum = ResInfoColl.Count;
                    // Ceiling division; 7 resources in 4 cells give 2 pages. Pages only grow here,
                    // so TurnPage is needed to show newly added items.
                    _PageCount = (resInfoNum + resoCtlNum - 1) / resoCtlNum;
                }
            }
        }

        /// <summary>
        /// Past the last page, TurnPage's range check ignores the request.
        /// </summary>
        public void NextPage()
        {
            this.TurnPage(this.CurrentPageIndex + 1);
        }

        /// <summary>
        /// On page 0 this requests page -1, which TurnPage rejects.
        /// </summary>
        public void PrePage()
        {
            this.TurnPage(this.CurrentPageIndex - 1);
        }

        public void SetSelectedRes(int indexInResInfoColl)
        {
            this.SetSelectedRes(indexInResInfoColl, false);
        }

        public void SetSelectedRes(int indexInResInfoColl, bool forceTurnPage)
        {
            if (ResouceControlColl == null || ResouceControlColl.Count == 0)
            {
                return;
            }
            // Out-of-range indexes are ignored without changing the current selection.
            if (ResInfoColl == null || indexInResInfoColl < 0 || indexInResInfoColl >= ResInfoColl.Count)
            {
                return;
            }

            //将原来选择的资源控件状态设置为未选择状态
            if (this.IndexOfSelectedRes_InResInfoColl != indexInResInfoColl)
            {
                // Every highlighted cell is cleared, not only the one for the old index.
                foreach (ResourceItemControl resCtl in ResouceControlColl)
                {
                    if (resCtl.Selected)
                    {
                        resCtl.Selected = false;
                    }
                }
            }
            // Stored before the page turn so TurnPage's final step finds it on the target page and
            // highlights it.
            this.IndexOfSelectedRes_InResInfoColl = indexInResInfoColl;
            // Forcing the page redraw lets the new selection be highlighted even when it is on the
            // page already shown.
            this.TurnPage(indexInResInfoColl / this.ResouceControlColl.Count, forceTurnPage);
        }

        /// <summary>
        /// Selects within the current page only; no page is turned. With 4 cells on page 2, cell 1
        /// becomes absolute index 9.
        /// </summary>
        public void SetSelectedRes(ResourceItemControl resItem)
        {
            int indexInResoControlColl = _GetResControlIndex(resItem);

            // A cell that is not in this grid returns Count and is ignored.
            if (indexInResoControlColl == ResouceControlColl.Count || CurrentPageIndex < 0 || !resItem.Enabled)
            {
                return;
            }
            _SetResourceControlState(resItem);
            // Matches the index _SetResourceControlState has just stored.
            IndexOfSelectedRes_InResInfoColl = CurrentPageIndex * ResouceControlColl.Count + indexInResoControlColl;
        }

        public void SetSelectedRes(String resource)
        {
            SetSelectedRes(resource, false);
        }

        /// <summary>
        /// String == compares values, and the first matching entry wins.
        /// </summary>
        public void SetSelectedRes(String resource, bool forceTurnPage)
        {
            if (ResInfoColl == null)
            {
                return;
            }
            // A blank or whitespace string matches a resource whose value is null.
            if (resource != null && resource.Trim() == String.Empty)
            {
                resource = null;
            }
            for (int i = 0; i < ResInfoColl.Count; i++)
            {
                if (ResInfoColl[i].Resource == resource)
                {
                    SetSelectedRes(i, forceTurnPage);
                    return;
                }
            }
        }

        /// <summary>
        /// Unlike SetSelectedRes(String), null or empty input never matches, and null is returned
        /// when nothing matches.
        /// </summary>
        public System.Drawing.Image GetThumbnailImageOfResource(String resource)
        {
            if (ResInfoColl == null)
            {
                return null;
            }
            if (String.IsNullOrEmpty(resource))
            {
                return null;
            }
            for (int i = 0; i < ResInfoColl.Count; i++)
            {
                if (ResInfoColl[i].Resource == resource)
                {
                    return ResInfoColl[i].Microimage;
                }
            }
            return null;
        }

        public ResourceInfo GetSelectedInfo()
        {
            if (IndexOfSelectedRes_InResInfoColl < 0)
            {
                return null;
            }
            // Throws if the stored index is beyond the list, for example after ResInfoColl is
            // emptied.
            return ResInfoColl[IndexOfSelectedRes_InResInfoColl];
        }

        /// <summary>
        /// Returns the control's own list, not a copy, so changes made by callers alter the grid's
        /// cells.
        /// </summary>
        public List<ResourceItemControl> GetResourceItemControlList()
        {
            return this.ResouceControlColl;
        }

        /// <summary>
        /// String.Empty, not null, means nothing is selected.
        /// </summary>
        public String GetSelectedResource()
        {
            ResourceInfo resInfo = this.GetSelectedInfo();
            if (resInfo != null)
            {
                return resInfo.Resource;
            }
            return String.Empty;
        }

        /// <summary>
        /// 翻到从0开始的第indexOfPages页
        /// </summary>
        /// <param name="indexOfPages"></param>
        public void TurnPage(int indexOfPages)
        {
            this.TurnPage(indexOfPages, false);
        }

        /// <summary>
        /// Without forceTurnPage, turning to the current page does nothing, so selection highlights
        /// are not refreshed.
        /// </summary>
        public void TurnPage(int indexOfPages, bool forceTurnPage)
        {
            // The same-page check comes first, so a forced turn still passes through the remaining
            // guards.
            if (!forceTurnPage && this._CurrentPageIndex == indexOfPages)
                return;
            if (ResouceControlColl == null || ResouceControlColl.Count == 0)
                return;
            if (ResInfoColl == null || ResInfoColl.Count == 0)
                return;

            // Rejects negative indexes, including the -1 from PrePage on the first page, and any
            // index at or past _PageCount.
            if (indexOfPages < 0 || indexOfPages >= this._PageCount)
                return;

            this.SuspendLayout();
            int resoCtlNum = ResouceControlColl.Count;
            // Every cell is cleared and disabled first, so cells past the last resource on the
            // final page stay empty.
            for (int i = 0; i < resoCtlNum; i++)
            {
                ResouceControlColl[i].Name = String.Empty;
                ResouceControlColl[i].TipText = String.Empty;
                ResouceControlColl[i].ResourceString = String.Empty;
                ResouceControlColl[i].ForeImage = null;
                ResouceControlColl[i].Enabled = false;
                if (this._showImageName)
                {
                    this.showNameControlColl[i].Text = String.Empty;
                }
            }
            // Drops tips left from the previous page so emptied cells show none.
            toolTip.RemoveAll();

            // With 7 resources and 4 cells, page 1 fills 3 cells and leaves one disabled.
            int maxItemCount = Math.Min(resoCtlNum, ResInfoColl.Count - (indexOfPages * resoCtlNum));
            for (int i = 0; i < maxItemCount; i++)
            {
                // Absolute list index; with 4 cells, page 1 and cell 2 read entry 6.
                int index = i + indexOfPages * resoCtlNum;
                ResouceControlColl[i].ForeImage = ResInfoColl[index].Microimage;
                ResouceControlColl[i].Name = ResInfoColl[index].Name;
                ResouceControlColl[i].ResourceString = ResInfoColl[index].Resource;
                ResouceControlColl[i].TipText = ResInfoColl[index].TipText;
                ResouceControlColl[i].Enabled = true;
                toolTip.SetToolTip(this.ResouceControlColl[i], ResouceControlColl[i].TipText);
                if (this._showImageName)
                {
                    this.showNameControlColl[i].Text = ResInfoColl[index].Name;
                }
            }

            // Set before the highlight step because _SetResourceControlState derives the absolute
            // index from CurrentPageIndex.
            this._CurrentPageIndex = indexOfPages;

            // With 2 pages, page 0 disables previous and enables next, and page 1 does the
            // reverse.
            if (_showTurnPageButton)
            {
                if (indexOfPages >= this._PageCount - 1)
                {
                    this.nextPageBtn.Enabled = false;
                }
                else
                {
                    this.nextPageBtn.Enabled = true;
                }
                if (indexOfPages <= 0)
                {
                    this.prePageBtn.Enabled = false;
                }
                else
                {
                    this.prePageBtn.Enabled = true;
                }


            }

            // Highlights the stored selection only when it is on this page; otherwise all
            // highlights are cleared but the stored index is kept.
            if (IndexOfSelectedRes_InResInfoColl >= 0 && IndexOfSelectedRes_InResInfoColl / ResouceControlColl.Count == indexOfPages)
            {
                // Index 6 with 4 cells is on page 1 and lights cell 2. This also fires
                // SelectResourceItem during the page turn.
                _SetResourceControlState(ResouceControlColl[IndexOfSelectedRes_InResInfoColl % ResouceControlColl.Count]);
            }
            else
            {
                foreach (ResourceItemControl resCtl in ResouceControlColl)
                {
                    if (resCtl.Selected)
                    {
                        resCtl.Selected = false;
                    }
                }
            }
            this.ResumeLayout();
        }

        /// <summary>
        /// Created only when page buttons are enabled.
        /// </summary>
        TurnPageButton prePageBtn, nextPageBtn;

        protected void OnClick_PrePage(object sender, EventArgs e)
        {
            this.PrePage();
        }

        protected void OnClick_NextPage(object sender, EventArgs e)
        {
            this.NextPage();
        }

        /// <summary>
        /// Each resize re-runs the grid layout.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateLayout();
        }

        /// <summary>
        /// Handlers are detached before each control is disposed, and the lists are set to null so
        /// that later calls stop at their null checks.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (nextPageBtn != null)
            {
                nextPageBtn.Click -= this.OnClick_NextPage;
                nextPageBtn.Dispose();
                nextPageBtn = null;
            }
            if (prePageBtn != null)
            {
                prePageBtn.Click -= this.OnClick_PrePage;
                prePageBtn.Dispose();
                prePageBtn = null;
            }
            if (this.ResInfoColl != null)
            {
                foreach (ResourceInfo resInfo in ResInfoColl)
                {
                    // Each ResourceInfo is disposed here, so images handed in through
                    // AddResourceInfo belong to this control.
                    resInfo.Dispose();
                }
                this.ResInfoColl.Clear();
                this.ResInfoColl = null;
            }
            if (this.ResouceControlColl != null)
            {
                foreach (ResourceItemControl resCtl in ResouceControlColl)
                {
                    resCtl.Click -= this.ResouceItemControl_Click;
                    resCtl.Dispose();
                }
                this.ResouceControlColl.Clear();
                this.ResouceControlColl = null;
            }
            if (this.showNameControlColl != null)
            {
                foreach (BCSameWithControl showNameCtl in this.showNameControlColl)
                {
                    showNameCtl.Dispose();
                }
                this.showNameControlColl.Clear();
                this.showNameControlColl = null;
            }
            if (this.toolTip != null)
            {
                toolTip.Dispose();
                toolTip = null;
            }
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fires SelectResourceItem with the previous selection, then moves the highlight, then
        /// fires SelectedChanged only when the absolute index actually changed.
        /// </summary>
        void _SetResourceControlState(ResourceItemControl selectedCtl)
        {
            // Empty cells on the last page are disabled, so clicks on them change nothing.
            if (selectedCtl == null)
                return;
            if (selectedCtl.Enabled == false)
                return;
            if (SelectResourceItem != null)
            {
                SelectResourceItemEventArgs evtargs = new SelectResourceItemEventArgs(this.GetSelectedInfo());
                SelectResourceItem(selectedCtl, evtargs);
            }
            bool isSetNewRes = false;
            // Uses the old index modulo the cell count; an old selection at index 5 with 4 cells
            // clears cell 1 of whatever page is shown.
            if (IndexOfSelectedRes_InResInfoColl >= 0)
            {
                // Clears the cell at the old index's position on the current page, even when the
                // old selection was on another page.
                ResouceControlColl[IndexOfSelectedRes_InResInfoColl % ResouceControlColl.Count].Selected = false;
            }
            // Compares the stored absolute index with the clicked cell's absolute index; cell 3 on
            // page 1 with 4 cells is 7.
            if (IndexOfSelectedRes_InResInfoColl != this._GetResControlIndex(selectedCtl) + this.ResouceControlColl.Count * this.CurrentPageIndex)
            {
                isSetNewRes = true;
            }
            selectedCtl.Selected = true;
            IndexOfSelectedRes_InResInfoColl = this._GetResControlIndex(selectedCtl) + this.ResouceControlColl.Count * this.CurrentPageIndex;
            if (SelectedChanged != null)
            {
                if (isSetNewRes)
                {
                    SelectChangedEventArgs srcArgs = new SelectChangedEventArgs(this.GetSelectedInfo());
                    SelectedChanged(selectedCtl, srcArgs);
                }
            }
        }
        /// <summary>
        /// Linear search by reference; returning Count instead of -1 marks a cell that is not in
        /// this grid.
        /// </summary>
        int _GetResControlIndex(ResourceItemControl selectedCtl)
        {
            int result = 0;
            foreach (ResourceItemControl resCtl in this.ResouceControlColl)
            {
                if (selectedCtl == resCtl)
                {
                    return result;
                }
                result++;
            }
            return ResouceControlColl.Count;
        }

        /// <summary>
        /// Sizes square cells to fit the grid; nothing happens while the client area is empty.
        /// </summary>
        void UpdateLayout()
        {
            if (this.ClientSize.IsEmpty)
                return;
            int buttonsWidth = 0;
            // The 1 taken off here is added back in the width formulas below.
            int itemTotalWidth = this.ClientRectangle.Width - 1;
            this.SuspendLayout();
            if (this._showTurnPageButton)
            {
                this.prePageBtn.Location = new System.Drawing.Point(0, (this.ClientSize.Height - prePageBtn.Height) / 2);
                this.nextPageBtn.Location = new System.Drawing.Point(this.ClientRectangle.Width - nextPageBtn.Width, (this.ClientSize.Height - nextPageBtn.Height) / 2);
                // buttonsWidth covers the left button plus its gap. Subtracting it again in the
                // formulas below also reserves the right button.
                buttonsWidth = prePageBtn.Width + _SpaceBetween;
                // Width 200 with 15-pixel buttons and gap 5 gives 179 here. The cell formulas then
                // use 179 - 20 + 1 = 160.
                itemTotalWidth = this.ClientRectangle.Width - (prePageBtn.Width + _SpaceBetween) - 1;
            }

            int clientHeight = this.ClientRectangle.Height;
            // With height 100, 2 rows and spacing 5, each row gets (100 - 5) / 2 = 47 pixels.
            int eachItemHeight = (clientHeight - (this._rows - 1) * this._SpaceBetween) / this._rows;
            // 160 pixels, 4 columns and gap 5 give (160 - 15) / 4 = 36 pixels per column.
            int eachItemWidth = (itemTotalWidth - buttonsWidth + 1 - (this._columns - 1) * this._SpaceBetween) / this._columns;

            if (this._showImageName)
            {
                //MeasureTextHeight 只是为了得到文本的高度
                int measureTextHeight = MeasureTextHeight();
                // The caption row is the text height plus 10 pixels; the caption control itself
                // uses plus 8.
                int lableHeight = measureTextHeight + 10;
                // With captions, the square image is limited by both the column width and the row
                // height minus the caption height.
                int imageHeight = Math.Min(eachItemWidth, eachItemHeight - lableHeight);
                // Leftover height is split evenly per row. Height 100, one row, image 40 and
                // caption 26 give a gap of 34 below the row.
                int rowsSpaceBetween = (this.ClientRectangle.Height - this._rows * (imageHeight + lableHeight)) / this._rows;
                // Leftover width is split per column, and one gap is also placed before the first
                // column.
                int columnsSpaceBetween = (itemTotalWidth - buttonsWidth + 1 - this._columns * imageHeight) / this._columns;
                for (int i = 0; i < this._rows; i++)
                {
                    for (int j = 0; j < this._columns; j++)
                    {
                        // x is buttonsWidth plus one gap plus j image-and-gap steps; y steps by
                        // image, caption and row gap.
                        ResouceControlColl[i * this._columns + j].Location = new System.Drawing.Point(j * (imageHeight + columnsSpaceBetween) + buttonsWidth + columnsSpaceBetween, i * (imageHeight + lableHeight + rowsSpaceBetween));
                        ResouceControlColl[i * this._columns + j].Size = new System.Drawing.Size(imageHeight, imageHeight);

                        // The caption sits directly below its cell, measureTextHeight plus 8
                        // pixels tall.
                        showNameControlColl[i * this._columns + j].Location = new System.Drawing.Point(j * (imageHeight + columnsSpaceBetween) + buttonsWidth + columnsSpaceBetween, (i + 1) * (imageHeight + lableHeight + rowsSpaceBetween) - rowsSpaceBetween - measureTextHeight - 8);
                        showNameControlColl[i * this._columns + j].Size = new System.Drawing.Size(imageHeight, measureTextHeight + 8);
                    }
                }

                // With a single row, the page buttons are centred on the image height rather than
                // on the whole control.
                if (this._rows == 1 && this._showTurnPageButton)
                {
                    // Both buttons use prePageBtn.Height, so equal button heights are assumed.
                    prePageBtn.Location = new System.Drawing.Point(prePageBtn.Location.X, (imageHeight - prePageBtn.Height) / 2);
                    nextPageBtn.Location = new System.Drawing.Point(nextPageBtn.Location.X, (imageHeight - prePageBtn.Height) / 2);
                }
            }
            else
            {
                // Cells stay square, limited by whichever of column width and row height is
                // smaller.
                int resCtlWndSize = Math.Min(eachItemWidth, eachItemHeight);

                int rowSpaceBetween = (this.ClientRectangle.Height - this._rows * resCtlWndSize) / this._rows;
                // In this branch the first column starts right at buttonsWidth, with no leading
                // gap.
                int columnSpaceBetween = (itemTotalWidth - buttonsWidth + 1 - this._columns * resCtlWndSize) / this._columns;
                for (int i = 0; i < this._rows; i++)
                {
                    for (int j = 0; j < this._columns; j++)
                    {
                        ResouceControlColl[i * this._columns + j].Location = new System.Drawing.Point(j * (resCtlWndSize + columnSpaceBetween) + buttonsWidth,
                            i * (resCtlWndSize + rowSpaceBetween));
                        ResouceControlColl[i * this._columns + j].Size = new System.Drawing.Size(resCtlWndSize, resCtlWndSize);
                    }
                }
            }
            this.ResumeLayout();
        }


        /// <summary>
        /// Measures a fixed sample string only to get the line height of the current Font.
        /// </summary>
        int MeasureTextHeight()
        {
            // The Graphics is disposed immediately after the single measurement.
            System.Drawing.Graphics g = this.CreateGraphics();
            int height = g.MeasureString("任意字符串", this.Font).ToSize().Height;
            g.Dispose();
            return height;
        }

        /// <summary>
        /// Creates all cells once; the grid size and button or caption options cannot change after
        /// construction.
        /// </summary>
        void InitializeComponent()
        {
            this.SuspendLayout();
            if (this._showTurnPageButton)
            {
                this.prePageBtn = new TurnPageButton(TurnPageButton.ArrowWay.LEFT);
                this.Controls.Add(this.prePageBtn);
                prePageBtn.Click += this.OnClick_PrePage;
                prePageBtn.Size = new System.Drawing.Size(15, 30);
                prePageBtn.Location = new System.Drawing.Point(0, 0);
                prePageBtn.BackgroundImage = this.BackgroundImage;
                prePageBtn.ArrowImage = Zenmevio.Client.ZenmevioResources.GetImage("Images.theme_back_up.png");                

                this.nextPageBtn = new TurnPageButton(TurnPageButton.ArrowWay.RIGHT);
                this.Controls.Add(this.nextPageBtn);
                nextPageBtn.Click += this.OnClick_NextPage;
                nextPageBtn.Size = new System.Drawing.Size(15, 30);
                nextPageBtn.Location = new System.Drawing.Point(0, 0);
                nextPageBtn.BackgroundImage = this.BackgroundImage;
                nextPageBtn.ArrowImage = Zenmevio.Client.ZenmevioResources.GetImage("Images.theme_next_up.png");
            }
            int Num = _rows * _columns;
            for (int i = 0; i < Num; i++)
            {
                ResourceItemControl ctrl = new ResourceItemControl();
                ctrl.BackgroundImageLayout =  System.Windows.Forms.ImageLayout.Stretch;
                ctrl.BackgroundImage = null;
                if (this.BackColor != System.Drawing.Color.Transparent)
                {
                    ctrl.BackColor = this.BackColor;
                }
                ctrl.Click += this.ResouceItemControl_Click;
                ResouceControlColl.Add(ctrl);
                this.Controls.Add(ctrl);
            }

            if (this._showImageName)
            {
                showNameControlColl = new List<BCSameWithControl>();
                for (int i = 0; i < Num; i++)
                {
                    BCSameWithControl imageNameCtrl = new BCSameWithControl();
                    if (this.BackColor != System.Drawing.Color.Transparent)
                    {
                        imageNameCtrl.BackColor = this.BackColor;
                    }
                    showNameControlColl.Add(imageNameCtrl);
                    this.Controls.Add(imageNameCtrl);
                }
            }
            this.ResumeLayout();
        }

        /// <summary>
        /// Clicks on disabled cells are ignored by _SetResourceControlState.
        /// </summary>
        void ResouceItemControl_Click(object sender, EventArgs e)
        {
            // Only ResourceItemControl senders are handled.
            if (sender is ResourceItemControl)
            {
                ResourceItemControl resItem = (ResourceItemControl)sender;
                // The click path uses the current page and does not turn pages.
                _SetResourceControlState(resItem);
                
            }
        }

      



    }
}
