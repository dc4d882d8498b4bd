/*
 * Builds one tab page per adapter, each filled by that adapter's own control, and keeps Apply
 * enabled only while some tab holds changes not yet saved. Saving walks the adapters in list
 * order, so the first tab is always saved before the second. Cancel closes with no save. On any
 * close the adapters are released and the list is emptied.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using StringTable = Zenmevio.Client.Resource.StringTable;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// The panel manager: one tab for the side-bar panels (order and visibility) and one for the
    /// other areas of the main window. OK and Apply save every tab through its adapter; closing
    /// releases the tabs.
    /// </summary>
    public class PanelManageController : XIMDialog
    {
        /// <summary>
        /// Row image height handed to both adapters, so the two tabs draw their items at the same
        /// size.
        /// </summary>
        private const int ImageHeight = 20;

        /// <summary>
        /// List order is both tab order and save order.
        /// </summary>
        private readonly List<PanelManageAdapter> _adapters = new List<PanelManageAdapter>();
        private TabControl tabPanels;
        private XButton btnOK;
        private XButton btnCancel;
        private XButton btnApply;

        public PanelManageController(IFrameworkWindow framework)
        {
            InitializeComponent();
            _adapters.Add(new PanelManageChanelItemSetDataList(framework, ImageHeight));
            _adapters.Add(new PanelManageUserSetting(framework, ImageHeight));
            foreach (PanelManageAdapter adapter in _adapters)
            {
                TabPage page = new TabPage(adapter.TabName);
                page.Font = adapter.TabFont;
                adapter.PanelItemManage.Dock = DockStyle.Fill;
                // A change on any tab enables Apply.
                adapter.PanelItemManage.DataStateChange += new EventHandler(PanelItemManage_DataStateChange);
                page.Controls.Add(adapter.PanelItemManage);
                tabPanels.TabPages.Add(page);
            }
        }

        private void PanelItemManage_DataStateChange(object sender, EventArgs e)
        {
            btnApply.Enabled = true;
        }

        private void SaveAll()
        {
            foreach (PanelManageAdapter adapter in _adapters)
            {
                adapter.Save();
            }
            // Apply stays off until a tab reports its next change.
            btnApply.Enabled = false;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            SaveAll();
            // DialogResult is set before Close so the caller sees OK.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            SaveAll();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            foreach (PanelManageAdapter adapter in _adapters)
            {
                // Adapters are released whether the dialog ends by OK or Cancel; changes not saved
                // are dropped.
                adapter.Close();
            }
            _adapters.Clear();
            base.OnFormClosed(e);
        }

        private void InitializeComponent()
        {
            this.tabPanels = new TabControl();
            this.btnOK = new XButton();
            this.btnCancel = new XButton();
            this.btnApply = new XButton();
            this.SuspendLayout();
            this.tabPanels.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tabPanels.Location = new Point(10, 10);
            this.tabPanels.Size = new Size(530, 345);
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Location = new Point(303, 365);
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "确定";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(384, 365);
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "取消";
            this.btnApply.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnApply.Enabled = false;
            this.btnApply.Location = new Point(465, 365);
            this.btnApply.Size = new Size(75, 23);
            this.btnApply.Text = "应用";
            this.btnApply.Click += new EventHandler(this.btnApply_Click);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(550, 398);
            this.Controls.Add(this.tabPanels);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnApply);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Text = StringTable.PanelManage.PanelManageText;
            this.ResumeLayout(false);
        }
    }
}
