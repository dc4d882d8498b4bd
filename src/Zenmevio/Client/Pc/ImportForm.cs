/*
 * Runs a two-step wizard on shared state. _step decides which panel FormatForm shows and what Next
 * does, and _finished turns Next into a close button once the request has succeeded. In step 1, a
 * plugin's IImportContacts object produces contacts XML, ReadContacts turns it into rows of name,
 * mobile number and id, and FillContacts lists them all ticked. In step 2, the ticked rows become
 * AddBuddyInfo records, which are handed to the contact manager with an AsyncBizOperation whose
 * events update the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// The buddy import wizard. Step 1 picks one of the manager's import plugins and a file; step 2
    /// lists the people the plugin read from it, and Import sends one batch add-buddy request for
    /// the ticked ones. Opened with a ready list (people an SMS went to), it starts at step 2.
    /// </summary>
    public class ImportForm : XIMDialog
    {
        private IFrameworkWindow _frameworkWin;
        private ImportExportManager _manager;
        private int _step = 1;
        private bool _finished;
        /// <summary>
        /// Holds the last batch request's operation; each Import replaces it.
        /// </summary>
        private AsyncBizOperation _op;

        private Panel pnlStep1;
        private Panel pnlStep2;
        private XLabel lblSelectPlugin;
        private ListBox lstPlugins;
        private XLabel lblDescription;
        private XLabel lblSelectFile;
        private TextBox txtFilePath;
        private XButton btnBrowse;
        private XLabel lblSelectContacts;
        private ListView lvContacts;
        private XLabel lblDesc;
        private TextBox txtDesc;
        private XButton btnPrevious;
        private XButton btnNext;
        private XButton btnCancel;

        public ImportForm(IFrameworkWindow frameworkWin, ImportExportManager manager)
        {
            _frameworkWin = frameworkWin;
            _manager = manager;
            InitializeComponent();
            lstPlugins.DisplayMember = "Name";
            lstPlugins.DataSource = _manager.GetImportPlugins();
            FormatForm();
        }

        /// <summary>
        /// Without a manager there are no plugins, so step 1 is never reached: the id column stays
        /// empty, and Previous is both hidden by FormatForm and disabled.
        /// </summary>
        public ImportForm(IFrameworkWindow frameworkWin, Dictionary<Contact, string> contacts)
        {
            _frameworkWin = frameworkWin;
            InitializeComponent();
            List<string[]> rows = new List<string[]>();
            foreach (KeyValuePair<Contact, string> pair in contacts)
            {
                // The dictionary's value fills the mobile number column.
                rows.Add(new string[] { pair.Key.DisplayName, pair.Value, string.Empty });
            }
            FillContacts(rows);
            _step = 2;
            btnPrevious.Enabled = false;
            FormatForm();
        }

        /// <summary>
        /// Reads the plugins' contacts XML into rows of name, mobile number and id. The name is the
        /// Name element, else 姓名, else Nickname; the mobile number is MobileNo, else 手机1; the id is
        /// FetionId when it is a number. People with neither a mobile number nor an id can't be
        /// added and are left out.
        /// </summary>
        public static List<string[]> ReadContacts(string contactsXml)
        {
            List<string[]> rows = new List<string[]>();
            if (string.IsNullOrEmpty(contactsXml))
            {
                return rows;
            }
            XmlDocument doc = new XmlDocument();
            // Malformed XML throws here; ReadSelectedPlugin catches it and reports a read failure.
            doc.LoadXml(contactsXml);
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                // Comments, text and other non-element children of the root are skipped.
                if (node.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                string name = FirstValue(node, "Name", "姓名", "Nickname");
                // Spaces and dashes are removed from the number, so 123-45 67 becomes 1234567.
                string mobile = FirstValue(node, "MobileNo", "手机1").Replace(" ", string.Empty).Replace("-", string.Empty);
                string sid = FirstValue(node, "FetionId");
                long number;
                // An id that isn't a whole number, such as abc, is dropped rather than failing the
                // row.
                if (!long.TryParse(sid, out number))
                {
                    sid = string.Empty;
                }
                if (mobile.Length == 0 && sid.Length == 0)
                {
                    continue;
                }
                rows.Add(new string[] { name, mobile, sid });
            }
            return rows;
        }

        private static string FirstValue(XmlNode node, params string[] names)
        {
            foreach (string name in names)
            {
                // The indexer finds the first child element with that name; a value that is empty
                // or only whitespace counts as missing, so the next name is tried.
                XmlNode child = node[name];
                if (child != null && child.InnerText.Trim().Length > 0)
                {
                    return child.InnerText.Trim();
                }
            }
            return string.Empty;
        }

        private ImportExportManager.ImportExportPlugin SelectedPlugin
        {
            get { return lstPlugins.SelectedItem as ImportExportManager.ImportExportPlugin; }
        }

        private void FillContacts(List<string[]> rows)
        {
            lvContacts.Items.Clear();
            foreach (string[] row in rows)
            {
                ListViewItem item = new ListViewItem(row);
                item.Checked = true;
                lvContacts.Items.Add(item);
            }
        }

        /// <summary>
        /// Recomputes everything from _step, so callers change _step first and then call this.
        /// </summary>
        private void FormatForm()
        {
            pnlStep1.Visible = _step == 1;
            pnlStep2.Visible = _step == 2;
            // Previous needs the manager, since without it there is no plugin list to go back to.
            btnPrevious.Visible = _step == 2 && _manager != null;
            if (_step == 1)
            {
                btnNext.Text = "下一步(&N)";
                // In step 1, Next needs a selected plugin and a path to an existing file.
                btnNext.Enabled = SelectedPlugin != null && File.Exists(txtFilePath.Text);
                lblDescription.Text = SelectedPlugin == null ? string.Empty : SelectedPlugin.Description;
            }
            else
            {
                btnNext.Text = "导入(&I)";
                btnNext.Enabled = lvContacts.CheckedItems.Count > 0;
            }
        }

        private void lstPlugins_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The path is cleared so a file picked for one plugin is never read by another.
            txtFilePath.Text = string.Empty;
            FormatForm();
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            IImportContacts importer = SelectedPlugin == null ? null : SelectedPlugin.ImportExportObject as IImportContacts;
            if (importer == null)
            {
                return;
            }
            // Anything thrown while reading the plugin's filter or showing the dialog ends in the
            // catch below.
            try
            {
                using (OpenFileDialog dlg = new OpenFileDialog())
                {
                    dlg.Filter = importer.Filter;
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        txtFilePath.Text = dlg.FileName;
                    }
                }
            }
            catch (Exception ex)
            {
                // A plugin that reads no file (it has no file filter) reads its source on Next.
                ClientLogger.WriteException(ex);
                txtFilePath.Text = string.Empty;
                // Here the plugin is read at once with an empty path, and on success the form
                // moves to step 2 without Next being pressed.
                ReadSelectedPlugin(string.Empty);
                return;
            }
            FormatForm();
        }

        private void ReadSelectedPlugin(string filePath)
        {
            try
            {
                IImportContacts importer = SelectedPlugin.ImportExportObject as IImportContacts;
                List<string[]> rows = ReadContacts(importer.GetContactsXML(this, filePath));
                // With no usable rows the form stays on step 1 and shows a message.
                if (rows.Count == 0)
                {
                    _frameworkWin.UnifiedMessageBox.ShowInfo(this, "没有找到可以导入的联系人，联系人需要有手机号或帐号。");
                    return;
                }
                FillContacts(rows);
                _step = 2;
                FormatForm();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                _frameworkWin.UnifiedMessageBox.ShowInfo(this, "读取联系人失败，请确认文件格式正确！");
            }
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            // Next has three jobs: after success it closes the form, in step 1 it reads the chosen
            // source, and in step 2 it sends the request.
            if (_finished)
            {
                this.Close();
            }
            else if (_step == 1)
            {
                ReadSelectedPlugin(txtFilePath.Text);
            }
            else
            {
                Import();
            }
        }

        private void btnPrevious_Click(object sender, EventArgs e)
        {
            // The listed rows stay, but reading a source again replaces them.
            _step = 1;
            FormatForm();
        }

        private void Import()
        {
            List<AddBuddyInfo> buddies = new List<AddBuddyInfo>();
            foreach (ListViewItem item in lvContacts.CheckedItems)
            {
                AddBuddyInfo info = new AddBuddyInfo();
                info.DisplayName = item.SubItems[0].Text;
                // Columns are read by position, so the order name, mobile number, id used by
                // FillContacts and the column headers must stay the same; every buddy gets the
                // same note.
                info.MobileNo = item.SubItems[1].Text;
                info.Sid = item.SubItems[2].Text;
                info.Desc = txtDesc.Text;
                buddies.Add(info);
            }
            _op = new AsyncBizOperation();
            _op.Successed += delegate
            {
                _finished = true;
                lblSelectContacts.Text = string.Format("已向{0}人发出添加好友的邀请。", buddies.Count);
                btnNext.Text = "完成(&F)";
                btnNext.Enabled = true;
                btnPrevious.Enabled = false;
                btnCancel.Enabled = false;
            };
            _op.ZenmevioError += delegate(object s, ZenmevioErrorEventArgs err)
            {
                btnNext.Enabled = true;
                _frameworkWin.UnifiedMessageBox.ShowInfo(this, "导入失败：" + err.Summary);
            };
            // Next stays disabled while the request runs, so it can't be sent twice; Successed
            // turns it into the Finish button, and ZenmevioError enables it again for a retry.
            btnNext.Enabled = false;
            _frameworkWin.ContactManager.ImportContacts(null, null, buddies, _op);
        }

        /// <summary>
        /// The ItemChecked handler keeps Next in step with the ticks, but not after success, so
        /// unticking rows can't disable the Finish button.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlStep1 = new Panel();
            this.pnlStep2 = new Panel();
            this.lblSelectPlugin = new XLabel();
            this.lstPlugins = new ListBox();
            this.lblDescription = new XLabel();
            this.lblSelectFile = new XLabel();
            this.txtFilePath = new TextBox();
            this.btnBrowse = new XButton();
            this.lblSelectContacts = new XLabel();
            this.lvContacts = new ListView();
            this.lblDesc = new XLabel();
            this.txtDesc = new TextBox();
            this.btnPrevious = new XButton();
            this.btnNext = new XButton();
            this.btnCancel = new XButton();
            this.SuspendLayout();

            this.pnlStep1.SetBounds(0, 28, 440, 280);
            this.lblSelectPlugin.AutoSize = true;
            this.lblSelectPlugin.Location = new Point(16, 16);
            this.lblSelectPlugin.Text = "请选择导入方式：";
            this.lstPlugins.SetBounds(16, 40, 408, 100);
            this.lstPlugins.SelectedIndexChanged += new EventHandler(lstPlugins_SelectedIndexChanged);
            this.lblDescription.SetBounds(16, 148, 408, 40);
            this.lblSelectFile.AutoSize = true;
            this.lblSelectFile.Location = new Point(16, 200);
            this.lblSelectFile.Text = "请选择要导入的文件：";
            this.txtFilePath.SetBounds(16, 224, 320, 21);
            this.txtFilePath.ReadOnly = true;
            this.btnBrowse.SetBounds(344, 223, 80, 23);
            this.btnBrowse.Text = "浏览(&B)...";
            this.btnBrowse.Click += new EventHandler(btnBrowse_Click);
            this.pnlStep1.Controls.AddRange(new Control[] { lblSelectPlugin, lstPlugins, lblDescription, lblSelectFile, txtFilePath, btnBrowse });

            this.pnlStep2.SetBounds(0, 28, 440, 280);
            this.lblSelectContacts.AutoSize = true;
            this.lblSelectContacts.Location = new Point(16, 16);
            this.lblSelectContacts.Text = "请选择要添加为好友的联系人：";
            this.lvContacts.SetBounds(16, 40, 408, 170);
            this.lvContacts.View = View.Details;
            this.lvContacts.CheckBoxes = true;
            this.lvContacts.FullRowSelect = true;
            this.lvContacts.Columns.Add("姓名", 150);
            this.lvContacts.Columns.Add("手机号", 120);
            this.lvContacts.Columns.Add("帐号", 120);
            this.lvContacts.ItemChecked += delegate { if (_step == 2 && !_finished) FormatForm(); };
            this.lblDesc.AutoSize = true;
            this.lblDesc.Location = new Point(16, 220);
            this.lblDesc.Text = "附言：";
            this.txtDesc.SetBounds(16, 240, 408, 21);
            this.txtDesc.MaxLength = 20;
            this.pnlStep2.Controls.AddRange(new Control[] { lblSelectContacts, lvContacts, lblDesc, txtDesc });

            this.btnPrevious.SetBounds(176, 320, 80, 23);
            this.btnPrevious.Text = "上一步(&P)";
            this.btnPrevious.Click += new EventHandler(btnPrevious_Click);
            this.btnNext.SetBounds(262, 320, 80, 23);
            this.btnNext.Click += new EventHandler(btnNext_Click);
            this.btnCancel.SetBounds(348, 320, 80, 23);
            this.btnCancel.Text = "取消";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Click += delegate { this.Close(); };
            this.CancelButton = this.btnCancel;

            this.ClientSize = new Size(440, 356);
            this.Controls.Add(this.pnlStep1);
            this.Controls.Add(this.pnlStep2);
            this.Controls.Add(this.btnPrevious);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.Text = "导入联系人";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
