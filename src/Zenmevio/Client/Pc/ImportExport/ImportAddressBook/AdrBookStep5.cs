/*
 * Shows the final summary page: counts of added and updated contacts and, only when the shared
 * error list is not empty, a read-only grid of failed entries with name, mobile and reason. The
 * constructor sets the grid's look and makes sure it has at least three columns. The form calls
 * UpdateControl each time this page is shown, and it fills the labels and rows from static values
 * of the base class.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using WelreTia;
using Zenmevio.Client.Pc;
using Zenmevio.Client.Pc.BizControls;

namespace Zenmevio.Client.Pc.ImportExport.ImportAddressBook
{
    public partial class AdrBookStep5 : ImportAdrBookStepBase
    {
        public AdrBookStep5()
        {
            base.StepNum = 5;
            InitializeComponent();
            this.xLabel1.Text = StringTable.AdrsBook.ImportFinish;
            this.dataGridView1.ColumnHeadersVisible = false;
            this.dataGridView1.BackgroundColor = Color.White;
            this.dataGridView1.BorderStyle = BorderStyle.FixedSingle;
            this.dataGridView1.CellBorderStyle = DataGridViewCellBorderStyle.None;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridView1.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeColumns = true;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridView1.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            this.dataGridView1.EnableHeadersVisualStyles = false;
            this.dataGridView1.GridColor = Color.FromArgb(219, 232, 240);

            // FillDataGridView adds three values per row, so the grid needs at least three columns
            // before any row is added.
            while (this.dataGridView1.Columns.Count < 3)
            {
                this.dataGridView1.Columns.Add(new DataGridViewTextBoxColumn());
            }

            this.dataGridView1.Columns[0].Width = 60;
            // The third column takes the width left over. With the designer's 360-pixel grid and
            // the standard 100-pixel width of the untouched middle column, it gets 360 - 60 - 100
            // - 19 = 181 pixels.
            this.dataGridView1.Columns[2].Width = this.dataGridView1.Width - this.dataGridView1.Columns[0].Width - this.dataGridView1.Columns[1].Width - 19;
        }

        public override void UpdateControl()
        {
            // Old rows are cleared first, so showing the page again does not list failed entries
            // twice.
            this.dataGridView1.Rows.Clear();
            // The label text is a composite format: {0} takes AddCount and {1} takes UpdateCount.
            // For example, 3 and 1 put those numbers into its two lines.
            this.xlabInfo.Text = string.Format(this.xlabInfo.Text, AddCount, UpdateCount);

            // With no errors, the heading and the grid are both hidden and only the summary
            // remains.
            if (ImportErrorList.Count == 0)
            {
                this.xLabel2.Visible = false;
                this.dataGridView1.Visible = false;
            }
            else
            {
                FillDataGridView();
                this.xLabel2.Visible = true;
                this.dataGridView1.Visible = true;
            }

            // Next stays enabled on this last page because the form turns that button into the
            // finish button, which closes the dialog.
            base.EnableNext = true;
        }

        private void FillDataGridView()
        {
            foreach (ErrorItem item in ImportErrorList)
            {
                string[] s = new string[3] { item._name, item._mob, item._reason };
                this.dataGridView1.Rows.Add(s);
            }
        }

        private string GetErrorString(ErrorItem item, int nameMaxLength, int mobMaxLength, int reasonMaxLength)
        {
            return null;
        }
    }

}
