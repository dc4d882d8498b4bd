/*
 * A strip of four flat picture-over-text buttons whose clicks are passed on as this control's own
 * events, with this control as sender. Each button's Enabled state is exposed as a property; only
 * the import and export ones report a change, and only when the value actually differs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.MessageHistory2
{
    /// <summary>
    /// The tool bar of the history manager: import, export, delete and refresh. Each button can be
    /// turned off through its *Enable property; a change of ImportEnable or ExportEnable raises
    /// ImportEnabledChanged or ExportEnabledChanged.
    /// </summary>
    public class UserToolBarControl : UserControl
    {
        /// <summary>
        /// Created in the constructor by NewButton, which also adds them to Controls; the *Enable
        /// properties read and write their Enabled state directly.
        /// </summary>
        private readonly Button btnImport;
        private readonly Button btnExport;
        private readonly Button btnDelete;
        private readonly Button btnRefresh;

        public event EventHandler ImportCLick;
        public event EventHandler ExportCLick;
        public event EventHandler DeleteCLick;
        public event EventHandler RefreshCLick;
        public event EventHandler ImportEnabledChanged;
        public event EventHandler ExportEnabledChanged;

        public UserToolBarControl()
        {
            btnImport = NewButton("导入", "Images.history_import.png", 0);
            btnExport = NewButton("导出", "Images.history_export.png", 1);
            btnDelete = NewButton("删除", "Images.history_delete.png", 2);
            btnRefresh = NewButton("刷新", "Images.history_refresh.png", 3);
            // Each handler forwards through Raise, so subscribers see this control as sender
            // instead of the inner button, and a click with no subscriber does nothing.
            btnImport.Click += delegate(object sender, EventArgs e) { Raise(ImportCLick, e); };
            btnExport.Click += delegate(object sender, EventArgs e) { Raise(ExportCLick, e); };
            btnDelete.Click += delegate(object sender, EventArgs e) { Raise(DeleteCLick, e); };
            btnRefresh.Click += delegate(object sender, EventArgs e) { Raise(RefreshCLick, e); };
            Size = new Size(383, 66);
        }

        private Button NewButton(string text, string image, int index)
        {
            Button b = new Button();
            b.Text = text;
            b.Image = ZenmevioResources.GetImage(image);
            b.TextImageRelation = TextImageRelation.ImageAboveText;
            b.FlatStyle = FlatStyle.Flat;
            b.FlatAppearance.BorderSize = 0;
            b.BackColor = Color.Transparent;
            // Buttons are 56 wide on a 60 pitch, so index 0 starts at x=8 and index 3 at x=188,
            // leaving a 4-pixel gap between neighbours.
            b.Location = new Point(8 + index * 60, 8);
            b.Size = new Size(56, 52);
            Controls.Add(b);
            return b;
        }

        /// <summary>
        /// With a null handler, the case when no one has subscribed, nothing happens.
        /// </summary>
        private void Raise(EventHandler handler, EventArgs e)
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public bool ImportEnable
        {
            get { return btnImport.Enabled; }
            set
            {
                // Setting the same value again changes nothing and raises no ImportEnabledChanged.
                if (btnImport.Enabled != value)
                {
                    btnImport.Enabled = value;
                    Raise(ImportEnabledChanged, EventArgs.Empty);
                }
            }
        }

        public bool ExportEnable
        {
            get { return btnExport.Enabled; }
            set
            {
                if (btnExport.Enabled != value)
                {
                    btnExport.Enabled = value;
                    Raise(ExportEnabledChanged, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Unlike import and export, delete and refresh raise no event when their state changes.
        /// </summary>
        public bool DeleteEnable
        {
            get { return btnDelete.Enabled; }
            set { btnDelete.Enabled = value; }
        }

        public bool RefreshEnable
        {
            get { return btnRefresh.Enabled; }
            set { btnRefresh.Enabled = value; }
        }
    }
}
