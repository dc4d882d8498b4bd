/*
 * A DataGridView subclass with double buffering and no Tab stop or focus cues, which draws a thin
 * flat border over its edges and a vertical gradient behind header cells. The constructor hooks
 * two handlers: CellPainting repaints only header cells, and SelectionChanged scrolls by one row
 * when a single selected row sits just below the visible rows.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// 自定义的DataGridView
    /// </summary>
    public class DataGridViewEx : DataGridView
    {
        /// <summary>
        /// Double buffering reduces flicker when the grid repaints, and TabStop false keeps the
        /// grid out of the form's Tab order.
        /// </summary>
        public DataGridViewEx() {
            base.DoubleBuffered = true;
            base.TabStop = false;
            CellPainting += new DataGridViewCellPaintingEventHandler(DataGridViewEx_CellPainting);
            SelectionChanged += new EventHandler(DataGridViewEx_SelectionChanged);
        }

        /// <summary>
        /// 选中行超出可见区域时向下滚动一行
        /// </summary>
        private void DataGridViewEx_SelectionChanged(object sender, EventArgs e) {
            if (this.SelectedRows.Count == 1) {
                DataGridViewRow row = this.SelectedRows[0];
                // DisplayedRowCount(false) counts only fully visible rows. For example, if row 10
                // is first displayed and 5 rows are fully shown, rows 10 to 14 are visible, so
                // selecting row 15 makes row 11 the first displayed row. A selection further below
                // moves nothing.
                if (row.Index == this.DisplayedRowCount(false) + this.FirstDisplayedScrollingRowIndex) {
                    this.FirstDisplayedScrollingRowIndex += 1;
                }
            }
        }

        /// <summary>
        /// 换掉原来丑的绘制边框
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            // The pen is disposed once the four edges are drawn. Using Width - 1 and Height - 1
            // puts each line on the last pixel row or column inside the control.
            using (Pen DisbalePen = new Pen(Color.FromArgb(180, 180, 210), 1)) {
                e.Graphics.DrawLine(DisbalePen, new Point(0, 0), new Point(this.Width - 1, 0));
                e.Graphics.DrawLine(DisbalePen, new Point(0, this.Height - 1), new Point(this.Width - 1, this.Height - 1));
                e.Graphics.DrawLine(DisbalePen, new Point(this.Width - 1, 1), new Point(this.Width - 1, this.Height - 1));
                e.Graphics.DrawLine(DisbalePen, new Point(0, 1), new Point(0, this.Height - 1));
            }
        }

        /// <summary>
        /// Returning false stops the grid from drawing dotted focus rectangles.
        /// </summary>
        protected override bool ShowFocusCues {
            get {
                return false;
            }
        }

        /// <summary>
        /// 绘制背景
        /// </summary>
        private void DataGridViewEx_CellPainting(object sender, DataGridViewCellPaintingEventArgs e) {
            // A RowIndex of -1 marks header cells, including the top-left corner cell. Row header
            // cells in data rows have a RowIndex of 0 or more, so they keep the default look.
            if (e.RowIndex == -1) {
                //用渐变画标题栏
                Color colorTop = Color.White;
                Color colorBottom = Color.FromArgb(210, 210, 210);
                using (Brush backBrush = new LinearGradientBrush(e.CellBounds, colorTop, colorBottom, LinearGradientMode.Vertical)) {
                    e.Graphics.FillRectangle(backBrush, e.CellBounds);
                }
                //e.Paint分别重画背景以外的部分
                DataGridViewPaintParts sparts = DataGridViewPaintParts.Border | DataGridViewPaintParts.ContentBackground |
                       DataGridViewPaintParts.ContentForeground | DataGridViewPaintParts.ErrorIcon |
                       DataGridViewPaintParts.Focus | DataGridViewPaintParts.SelectionBackground;

                // Background is left out of the parts so the gradient stays visible. Handled =
                // true stops the grid's default painting, which would otherwise paint over the
                // whole cell.
                e.Paint(e.ClipBounds, sparts);
                e.Handled = true;
            }
        }

        /// <summary>
        /// 屏蔽Tab键
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e) {
            // Tab returns without calling the base handler, so the grid never moves its current
            // cell on Tab.
            if (e.KeyCode == Keys.Tab) {
                return;
            }
            base.OnKeyDown(e);
        }
    }

}
