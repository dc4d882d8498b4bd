/*
 * Shows a list of rows as a checkbox column and an icon-and-text column, and lets the user flip a
 * row's State by clicking its checkbox or double-clicking it, or move the selected row with the Up
 * and Down buttons. The nested DataRow and DataTable types are the data model. BindingData
 * rebuilds the three columns and binds the grid to the table's own Rows list, so StateChange and
 * PosChange edit that list in place and then raise DataStateChange. Button availability follows
 * the selected row's position through ButtonEnable, which runs once on Load and then on each
 * selection change. Dispose also disposes the bound table, which empties its lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Resource;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Grid with a checkbox column, an icon-and-text column and a hidden item column, bound
    /// directly to a DataTable's Rows list. Toggles and moves change that list in place.
    /// </summary>
    public class PanelItemManage : UserControl, IDisposable
    {
        /// <summary>
        /// 绑定的数据,(免打 提示收新消息或关于我 和上下线消息的设置)
        /// </summary>
        private DataTable _DataTable;

        private IContainer components = null;
        private TableLayoutPanel tableLayoutPanel1;
        private Label labName;
        private DataGridViewEx dataGridView1;
        private UButton btnMoveUp;
        private UButton btnMoveDown;

        /// <summary>
        /// 16 is the default minimum row height. A null table leaves the grid unbound.
        /// </summary>
        public PanelItemManage() : this(null, 16) { }

        /// <summary>
        /// 初始化PanelItemManage窗口
        /// </summary>
        internal PanelItemManage(DataTable dataTable, int imageHeight) {
            // InitializeComponent must run first, because it creates the grid and buttons that the
            // lines below configure; before it those fields are null.
            InitializeComponent();
            //设置按钮文本
            btnMoveUp.Text = StringTable.PanelManage.DataGridViewMoveUp;
            btnMoveDown.Text = StringTable.PanelManage.DataGridViewMoveDown;
            //奇数颜色
            DataGridViewCellStyle rowColor1 = new DataGridViewCellStyle();
            rowColor1.BackColor = Color.White;
            rowColor1.ForeColor = Color.Black;
            rowColor1.SelectionBackColor = Color.FromArgb(168, 233, 254);
            rowColor1.SelectionForeColor = Color.Black;
            //偶数颜色
            DataGridViewCellStyle rowColor2 = new DataGridViewCellStyle();
            // Alignment, Font and WrapMode are set only on this default style. Properties the
            // alternating style leaves unset are taken from the default style, so the white rows
            // get them too.
            rowColor2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowColor2.BackColor = Color.FromArgb(244, 247, 249);
            rowColor2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            rowColor2.ForeColor = Color.Black;
            rowColor2.SelectionBackColor = Color.FromArgb(168, 233, 254);
            rowColor2.SelectionForeColor = Color.Black;
            rowColor2.WrapMode = DataGridViewTriState.False;

            this.dataGridView1.BackgroundColor = System.Drawing.Color.White;
            this.dataGridView1.BorderStyle = BorderStyle.FixedSingle;
            this.dataGridView1.CellBorderStyle = DataGridViewCellBorderStyle.None;
            // This overrides the AutoSize header mode set in InitializeComponent, so the header
            // height stays fixed.
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridView1.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeColumns = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            // Rows are sized to their content but never below the MinimumHeight that BindingData
            // sets from imageHeight.
            this.dataGridView1.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            this.dataGridView1.EnableHeadersVisualStyles = false;
            this.dataGridView1.GridColor = Color.FromArgb(219, 232, 240);
            // Alternating rows (indexes 1, 3, 5 and so on) are white, and the others use the pale
            // default style below.
            this.dataGridView1.AlternatingRowsDefaultCellStyle = rowColor1;
            this.dataGridView1.DefaultCellStyle = rowColor2;
            // With a null table BindingData returns at once, so the field stays null until
            // BindingData is later called with a real table.
            _DataTable = null;
            this.Dock = DockStyle.Fill;
            BindingData(dataTable, imageHeight);
        }

        /// <summary>
        /// 单击单元格上下移动时选中该行 如果单元格无状态, 禁用上下移动按钮
        /// </summary>
        private void dataGridView1_SelectionChanged(object sender, EventArgs e) {
            // Returns with the buttons unchanged when nothing is selected, for example while the
            // grid is empty.
            if (this.dataGridView1.SelectedRows.Count < 1) {
                return;
            }
            // MultiSelect is off and whole rows are selected, so index 0 is the only selected row.
            ButtonEnable(dataGridView1.SelectedRows[0].Index);
        }

        /// <summary>
        /// The selection handler is attached only after Load, so selection changes raised while
        /// binding do not run ButtonEnable early.
        /// </summary>
        private void ChannelitemManage_Load(object sender, EventArgs e) {
            // Sets the buttons as if row 0 were selected. With one row, 0 - 1 < 0 disables Up and
            // 0 + 1 > 0 disables Down, so both are off.
            ButtonEnable(0);
            this.dataGridView1.SelectionChanged += new System.EventHandler(this.dataGridView1_SelectionChanged);
        }

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e) {
            // CellContentClick fires on the checkbox. The grid is ReadOnly, so the value is
            // flipped here on the row object instead.
            StateChange(e.RowIndex);
        }

        /// <summary>
        /// A double-click on any cell of a row toggles that row, not only a click on the checkbox.
        /// </summary>
        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e) {
            StateChange(e.RowIndex);
        }

        /// <summary>
        /// 重设单元格的状态,及点击,双击事件发生时调用
        /// </summary>
        private void StateChange(int rowIndex) {
            // Clicks on the header row arrive with index -1.
            if (rowIndex < 0) {
                return;
            }
            // The grid row index is also the list index, because the grid is bound straight to the
            // Rows list.
            _DataTable.Rows[rowIndex].State = !_DataTable.Rows[rowIndex].State;
            // The event is raised after the flip, so handlers read the new State.
            if (DataStateChange != null) {
                DataStateChange(this, new EventArgs());
            }
            // The grid is not told when a plain property changes, so the row is repainted by hand.
            this.dataGridView1.InvalidateRow(rowIndex);
        }

        /// <summary>
        /// 上下移动时调用, 刷DataGridView的状态
        /// </summary>
        private void PosChange_Click(object sender, EventArgs e) {
            if (this.dataGridView1.SelectedRows.Count < 1) {
                return;
            }
            // The index of the selected row is the list position of the row being moved.
            int nowPos = this.dataGridView1.SelectedRows[0].Index;
            int offset = 0;
            Button bt = (Button)sender;
            // The direction comes from the button Name set in InitializeComponent. Renaming the Up
            // button would make it move rows down.
            if (bt.Name == "btnMoveUp") {
                offset = -1;
            }
            else {
                offset = 1;
            }
            // Selection and scrolling follow only when the swap happened. DataStateChange is
            // raised either way.
            if (PosChange(nowPos, nowPos + offset)) {
                // MultiSelect is off, so this selection replaces the old one. After Load it also
                // raises SelectionChanged, so ButtonEnable runs for the new position. For example,
                // moving row 1 up in three rows selects row 0 and disables Up.
                this.dataGridView1.Rows[nowPos + offset].Selected = true;
                // When the moved row is off-screen, the view scrolls one row in the same
                // direction.
                if (!this.dataGridView1.Rows[nowPos + offset].Displayed) {
                    this.dataGridView1.FirstDisplayedScrollingRowIndex += offset;
                }
            }
            if (DataStateChange != null) {
                DataStateChange(this, new EventArgs());
            }
        }

        /// <summary>
        /// Exchanges the rows at the two positions and reports whether it did. With 3 rows, (2, 3)
        /// fails because 3 &gt; 2, while (1, 0) swaps the first two rows.
        /// </summary>
        private bool PosChange(int nowPos, int newPos) {
            // Moving the top row up or the last row down returns false and leaves the list
            // unchanged.
            if (nowPos < 0 || newPos < 0 || newPos > _DataTable.Rows.Count - 1)
                return false;
            // The temporary keeps the row at nowPos, which the next assignment overwrites.
            DataRow tempRow = _DataTable.Rows[nowPos];
            // Swaps the two row objects in the bound list.
            _DataTable.Rows[nowPos] = _DataTable.Rows[newPos];
            _DataTable.Rows[newPos] = tempRow;
            return true;
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        public void BindingData(DataTable dataTable, int imageHeight) {
            // A null table keeps the current binding. The parameterless constructor relies on
            // this.
            if (dataTable == null)
                return;
            // The field takes the new table before the columns are built, so it refers to that
            // table even if the setup below throws and the exception is swallowed.
            _DataTable = dataTable;
            // The control is disabled while the columns are rebuilt. Exceptions are caught, and
            // finally always re-enables the control.
            this.Enabled = false;
            try {
                // Starting from no columns keeps the fixed indexes 0 to 2 used below pointing at
                // the three columns added here when the grid is bound again.
                dataGridView1.Columns.Clear();
                this.dataGridView1.DataSource = null;

                this.dataGridView1.Columns.Add(new DataGridViewCheckBoxColumn());
                // Captions must hold at least two entries, one for each visible column.
                this.dataGridView1.Columns[0].HeaderText = dataTable.Captions[0];
                // The DataPropertyName values must match the DataRow property names State,
                // DataGridViewImageText and MyItem.
                this.dataGridView1.Columns[0].DataPropertyName = "State";
                this.dataGridView1.Columns[0].Width = 60;
                this.dataGridView1.Columns[0].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                this.dataGridView1.Columns[0].SortMode = DataGridViewColumnSortMode.NotSortable;

                this.dataGridView1.Columns.Add(new DataGridViewImageTextColumn());
                this.dataGridView1.Columns[1].HeaderText = dataTable.Captions[1];
                this.dataGridView1.Columns[1].DataPropertyName = "DataGridViewImageText";
                this.dataGridView1.Columns[1].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                // Fill lets this column take all width left after the fixed 60-pixel checkbox
                // column.
                this.dataGridView1.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

                // The hidden column keeps the caller's MyItem object bound to each grid row
                // without showing it.
                this.dataGridView1.Columns.Add(new DataGridViewTextBoxColumn());
                this.dataGridView1.Columns[2].DataPropertyName = "MyItem";
                this.dataGridView1.Columns[2].Visible = false;

                // This is set before DataSource is assigned, so rows created from the template by
                // that binding get the minimum height.
                this.dataGridView1.RowTemplate.MinimumHeight = imageHeight;

                // The BindingSource wraps the table's own Rows list, so the row objects that
                // StateChange and PosChange edit are the ones the grid shows.
                BindingSource sourcedataview = new BindingSource();
                sourcedataview.DataSource = dataTable.Rows;
                this.dataGridView1.DataSource = sourcedataview;
            }
            catch { }
            finally {
                this.Enabled = true;
            }
        }

        /// <summary>
        /// 子项的名字 和_DataTable.Captions重复显示
        /// </summary>
        public string ListName {
            get { return labName.Text; }
            set { labName.Text = value; }
        }

        /// <summary>
        /// 是否可以用上下移动按钮,当存在多个子项时用按钮, 存一个时禁用
        /// </summary>
        private bool _isButtonEnable = true;

        /// <summary>
        /// 根据当前行的位置设置上下移动按钮是否可用
        /// </summary>
        private void ButtonEnable(int nowPos) {
            // When moving is switched off, the buttons stay disabled whatever row is selected.
            if (!_isButtonEnable) {
                return;
            }
            // Both buttons are enabled first, and each end of the list then turns one off. Focus
            // moves to the other button.
            btnMoveUp.Enabled = true;
            btnMoveDown.Enabled = true;
            //防止没有行但是还按按钮, 主要是用于上下移动用
            if (nowPos - 1 < 0) {
                btnMoveUp.Enabled = false;
                this.btnMoveDown.Focus();
            }
            // With 3 rows and row 2 selected, 2 + 1 > 2 disables Down while Up stays on. With an
            // empty grid, row 0 disables both buttons.
            if (nowPos + 1 > dataGridView1.Rows.Count - 1) {
                btnMoveDown.Enabled = false;
                this.btnMoveUp.Focus();
            }
        }

        /// <summary>
        /// 设置是否能用上下移动功能, 没用则禁用上下移动按钮
        /// </summary>
        public bool isButtonEnable {
            get { return _isButtonEnable; }
            // Setting this enables or disables both buttons together, without looking at the
            // current row.
            set { btnMoveDown.Enabled = btnMoveUp.Enabled = _isButtonEnable = value; }
        }

        #region 事件定义
        /// <summary>
        /// DataGridViewCell数据发生改变时发生
        /// </summary>
        public event EventHandler DataStateChange;
        #endregion

        //本类其他
        #region

        #region IDisposable 成员
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            // The BindingSource held as the grid's DataSource is disposed together with the grid.
            if (dataGridView1 != null) {
                BindingSource d= dataGridView1.DataSource as BindingSource;
                if (d != null) {
                    d.Dispose();
                    d = null;
                }
                dataGridView1.Dispose();
                dataGridView1 = null;
            }
            // The table is the object the caller passed in. Disposing the control empties that
            // caller's Rows and Captions lists too.
            if (_DataTable != null) {
                _DataTable.Dispose();
                _DataTable = null;
            }
            base.Dispose(disposing);
        }
        #endregion

        #endregion

        /// <summary>
        /// Lays out a 6-column by 7-row table: the label at column 1, row 1; the grid at column 1,
        /// row 3, spanning 2 columns and 4 rows; and the buttons in column 4, rows 3 and 4. It
        /// wires the click, double-click, button Click and Load handlers. SelectionChanged is not
        /// wired here.
        /// </summary>
        private void InitializeComponent() {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.labName = new Label();
            this.dataGridView1 = new DataGridViewEx();
            this.btnMoveUp = new UButton();
            this.btnMoveDown = new UButton();
            this.tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 6;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 5F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 112F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 282F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 76F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 27F));
            this.tableLayoutPanel1.Controls.Add(this.labName, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.dataGridView1, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.btnMoveUp, 4, 3);
            this.tableLayoutPanel1.Controls.Add(this.btnMoveDown, 4, 4);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 7;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 13F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 5F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 27F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
            this.tableLayoutPanel1.Size = new Size(510, 313);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // labName
            // 
            this.labName.AutoSize = true;
            this.labName.BackColor = Color.Transparent;
            this.tableLayoutPanel1.SetColumnSpan(this.labName, 2);
            this.labName.Dock = DockStyle.Fill;
            this.labName.Location = new Point(8, 13);
            this.labName.Name = "labName";
            this.labName.Size = new Size(388, 22);
            this.labName.TabIndex = 0;
            this.labName.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // dataGridView1
            // 
            this.dataGridView1.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = SystemColors.Control;
            dataGridViewCellStyle1.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.tableLayoutPanel1.SetColumnSpan(this.dataGridView1, 2);
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.Location = new Point(8, 43);
            this.dataGridView1.Name = "dataGridView1";
            this.tableLayoutPanel1.SetRowSpan(this.dataGridView1, 4);
            this.dataGridView1.RowTemplate.Height = 50;
            this.dataGridView1.ScrollBars = ScrollBars.Vertical;
            this.dataGridView1.Size = new Size(388, 267);
            this.dataGridView1.TabIndex = 1;
            this.dataGridView1.CellDoubleClick += new DataGridViewCellEventHandler(this.dataGridView1_CellDoubleClick);
            this.dataGridView1.CellContentClick += new DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);
            // 
            // btnMoveUp
            // 
            this.btnMoveUp.BackgroundImage = Properties.Resources.moveup_normal;
            this.btnMoveUp.DisabledBackgroundImage = null;
            this.btnMoveUp.HoverBackgroundImage = Properties.Resources.moveup_hover;
            this.btnMoveUp.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnMoveUp.Location = new Point(412, 43);
            this.btnMoveUp.Name = "btnMoveUp";
            this.btnMoveUp.NormalBackgroundImage = Properties.Resources.moveup_normal;
            this.btnMoveUp.PushedBackgroundImage = Properties.Resources.moveup_down;
            this.btnMoveUp.Size = new Size(74, 21);
            this.btnMoveUp.TabIndex = 2;
            this.btnMoveUp.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnMoveUp.UseVisualStyleBackColor = false;
            this.btnMoveUp.Click += new EventHandler(this.PosChange_Click);
            // 
            // btnMoveDown
            // 
            this.btnMoveDown.BackgroundImage = Properties.Resources.movedown_normal;
            this.btnMoveDown.DisabledBackgroundImage = null;
            this.btnMoveDown.HoverBackgroundImage = Properties.Resources.movedown_hover;
            this.btnMoveDown.Location = new Point(412, 70);
            this.btnMoveDown.Name = "btnMoveDown";
            this.btnMoveDown.NormalBackgroundImage = Properties.Resources.movedown_normal;
            this.btnMoveDown.PushedBackgroundImage = Properties.Resources.movedown_down;
            this.btnMoveDown.Size = new Size(74, 21);
            this.btnMoveDown.TabIndex = 3;
            this.btnMoveDown.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnMoveDown.UseVisualStyleBackColor = false;
            this.btnMoveDown.Click += new EventHandler(this.PosChange_Click);
            // 
            // PanelItemManage
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Margin = new Padding(0);
            this.Name = "PanelItemManage";
            this.Size = new Size(510, 313);
            this.Load += new EventHandler(this.ChannelitemManage_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 用于绑定到_DataTable.Rows的数据模型
        /// </summary>
        public class DataRow
        {
            /// <summary>
            /// The property names of this class are used as the grid's DataPropertyName. Renaming
            /// one breaks that column's binding.
            /// </summary>
            private bool _State;
            private DataGridViewImageText _dataGridViewItem;
            /// <summary>
            /// 任何你想要的类型
            /// </summary>
            private object _MyItem;

            /// <summary>
            /// Stores the three values as given, without checking for null.
            /// </summary>
            public DataRow(bool state, DataGridViewImageText _imageText, object myItem)
            {

                _State = state;
                _dataGridViewItem = _imageText;
                _MyItem = myItem;
            }

            public DataRow() { }

            /// <summary>
            /// Bound to the checkbox column and flipped by StateChange on each click or
            /// double-click.
            /// </summary>
            public bool State
            {
                get { return _State; }
                set { _State = value; }
            }

            public DataGridViewImageText DataGridViewImageText
            {
                get { return _dataGridViewItem; }
                set { _dataGridViewItem = value; }
            }

            public object MyItem
            {
                get { return _MyItem; }
                set { _MyItem = value; }
            }

        }

        /// <summary>
        /// 简单的数据表,保存行和列标题
        /// </summary>
        public class DataTable : IDisposable
        {
            private List<DataRow> _Rows;
            /// <summary>
            /// 列标题
            /// </summary>
            private List<string> _Captions;
            /// <summary>
            /// 构造函数
            /// </summary>
            public DataTable()
            {
                // Both lists are created once and exposed through getters with no setters. Callers
                // fill Captions and Rows in place, and the grid binds to this same Rows list.
                _Rows = new List<DataRow>();
                _Captions = new List<string>();
            }

            public List<string> Captions
            {
                get { return _Captions; }
            }

            public List<DataRow> Rows
            {
                get { return _Rows; }
            }

            /// <summary>
            /// 添加一行
            /// </summary>
            /// <param name="dr"></param>
            public void Add(DataRow dr)
            {
                // There is no null or duplicate check. The same DataRow added twice appears as two
                // grid rows that always toggle together.
                _Rows.Add(dr);
            }

            /// <summary>
            /// 添加一行
            /// </summary>
            public void Add(bool state, DataGridViewImageText _imageText, object myItem)
            {
                // Builds the row from the three values and appends it, like the other overload.
                DataRow dr = new DataRow(state, _imageText, myItem);
                _Rows.Add(dr);
            }

            #region IDisposable 成员

            /// <summary>
            /// Only empties the lists. Row images, fonts and brushes are disposed by
            /// PanelManageAdapter.Close.
            /// </summary>
            public void Dispose()
            {
                // The lists are cleared, not set to null, so a disposed table can still be filled
                // again and a second call does no harm.
                _Rows.Clear();
                _Captions.Clear();
            }

            #endregion
        }

    }
}
