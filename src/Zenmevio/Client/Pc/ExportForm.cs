/*
 * A two-step wizard dialog that exports ticked contacts of the current user to a file through an
 * export plugin supplied by ImportExportManager. On load it binds the plugin list, lays out step 1
 * and fills a checkbox tree with grouped and ungrouped contacts. DoNext and btnPrevious_Click move
 * _step between 1 and _maxStep, and FormatForm then shows the matching pnlStep panel and sets the
 * Next button's text and enabled state. Export turns the selection into one string, hands it to
 * the chosen plugin, then shows panelOK and sets _finished so the next press closes the form. A
 * status-change subscription made in the constructor is dropped when the form closes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using System.Windows.Forms;
using WelreTia;
using System.IO;
using Zenmevio.Common;

namespace Zenmevio.Client.Pc
{
    public class ExportForm : XIMDialog
    {
        /// <summary>
        /// Host window that supplies the account and contact data, the message boxes and the
        /// HandEventSafely wrapper used by most handlers.
        /// </summary>
        private IFrameworkWindow _frameworkWin;
        /// <summary>
        /// Source of the export plugins bound to lstPlugins in OnLoad.
        /// </summary>
        private ImportExportManager _manager;
        /// <summary>
        /// Current wizard step, counted from 1; FormatForm shows the panel named "pnlStep" plus
        /// this value, so starting at 1 opens on the contact tree.
        /// </summary>
        private int _step = 1;
        /// <summary>
        /// Last step number. FormatForm visits pnlStep1 to pnlStep{_maxStep}, so with 2 it only
        /// touches pnlStep1 and pnlStep2.
        /// </summary>
        private int _maxStep = 2;
        /// <summary>
        /// Set only after a successful Export; DoNext then closes the dialog instead of exporting
        /// again.
        /// </summary>
        private bool _finished ;
        /// <summary>
        /// Re-entry guard for treeContacts_AfterCheck, true only while that handler is itself
        /// changing a node's Checked value.
        /// </summary>
        private bool bUsed = false;

        private System.ComponentModel.IContainer components;
        private XButton btnPrevious;
        private XButton btnNext;
        private XButton btnCancel;
        private System.Windows.Forms.Panel pnlContainer;
        private System.Windows.Forms.Panel pnlStep2;
        private XLabel lblSelectPlugin;
        private XLabel lblDescription;
        private System.Windows.Forms.ListBox lstPlugins;
        private System.Windows.Forms.Panel pnlStep4;
        private System.Windows.Forms.Panel pnlStep1;
        private XLabel lblSelectControls;
        private System.Windows.Forms.TreeView treeContacts;
        private XLabel lblSelectSavePath;
        private System.Windows.Forms.ProgressBar progressBarExport;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.PictureBox pbExportImport;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.TextBox txtFilePath;
        private XButton btnBrowse;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel panelOK;
        private System.Windows.Forms.PictureBox pbOK;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.Label labelOK;
        private XLabel xLabel1;

        /// <summary>
        /// The status handler is removed again in FormClosed. A new delegate for the same method
        /// and target compares equal, so the removal matches this subscription.
        /// </summary>
        public ExportForm(IFrameworkWindow frameworkWin, ImportExportManager manager)
        {
            InitializeComponent();
            this.FormClosed += new FormClosedEventHandler(ExportForm_FormClosed);
            _frameworkWin = frameworkWin;
            _manager = manager;
            this.initComponentRegion();
            lstPlugins.MouseDoubleClick += new MouseEventHandler(lstPlugins_MouseDoubleClick);
            frameworkWin.AccountManager.CurrentUser.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
        }

        /// <summary>
        /// Without this removal the user object would keep a reference to the closed form through
        /// its StatusChanged event and would still call Close on it at later status changes.
        /// </summary>
        void ExportForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            _frameworkWin.AccountManager.CurrentUser.StatusChanged -= new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
        }

        /// <summary>
        /// Signing out, signing off or a login conflict closes the dialog.
        /// </summary>
        void CurrentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            if (e.NewStatus == Zenmevio.Client.UserAccountStatus.SigningOut || e.NewStatus == Zenmevio.Client.UserAccountStatus.SigningOff
                || e.NewStatus == Zenmevio.Client.UserAccountStatus.Conflict)
            {
                this.Close();
            }
        }

        void lstPlugins_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // IndexFromPoint returns -1 on the empty area below the items, so a double-click there
            // does not advance.
            int index = lstPlugins.IndexFromPoint(e.Location);
            if (index != -1)
            {
                DoNext();
            }
        }

        void lstPlugins_DoubleClick(object sender, EventArgs e)
        {
            DoNext();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            UiErrorHelper.HandEventSafely(_frameworkWin, delegate
            {
                // DisplayMember is set before DataSource so the items show the plugin's Name from
                // the moment they are bound.
                lstPlugins.DisplayMember = "Name";
                // On a non-empty list, binding selects the first plugin and raises
                // SelectedIndexChanged, so lstPlugins_SelectedIndexChanged fills txtFilePath
                // before the user makes a choice.
                lstPlugins.DataSource = _manager.GetExportPlugins();
                // With _step still 1, this shows pnlStep1, hides Previous and enables Next.
                FormatForm();
                InitData();
            });
        }

        private void InitData()
        {
            // Groups are added first, so at the tree's top level the group nodes come before the
            // contacts that belong to no group.
            BindGroupContacts();
            BindNoneGroupContacts();
        }

        /// <summary>
        /// Groups with id -1 are skipped and ChatFriend contacts are left out. Every node starts
        /// checked, with the group id or the contact's raw URI as its node name. The group list
        /// stays locked while the tree is built.
        /// </summary>
        private void BindGroupContacts()
        {
            lock (_frameworkWin.AccountManager.CurrentUser.ContactList.Groups.SyncRoot)
            {
                foreach (ContactGroup g in _frameworkWin.AccountManager.CurrentUser.ContactList.Groups)
                {
                    if (g.Id != -1)
                    {
                        TreeNode gn = new TreeNode(g.Name);
                        gn.Name = g.Id.ToString();
                        gn.Checked = true;
                        gn.Tag = g;
                        treeContacts.Nodes.Add(gn);
                        List<Contact> list = g.Contacts.ListContacts;
                        // This sorts the list returned by ListContacts in place, ordered by
                        // display name.
                        list.Sort(new ContactCompare());
                        foreach (Contact c in list)
                        {
                            if (!(c is ChatFriend))
                            {
                                TreeNode cn = new TreeNode(c.DisplayName);
                                cn.Name = c.Uri.Raw;
                                cn.Checked = true;
                                cn.Tag = c;
                                gn.Nodes.Add(cn);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Orders contacts by DisplayName with string.CompareTo, which uses the current culture.
        /// Every compared contact needs a non-null DisplayName on the left-hand side.
        /// </summary>
        private class ContactCompare : IComparer<Contact>
        {

            public int Compare(Contact x, Contact y)
            {
                return x.DisplayName.CompareTo(y.DisplayName);
            }
        }

        /// <summary>
        /// Contacts that belong to no group are placed at the top level of the tree, beside the
        /// group nodes.
        /// </summary>
        private void BindNoneGroupContacts()
        {
            lock (_frameworkWin.AccountManager.CurrentUser.ContactList.Contacts.SyncRoot)
            {
                foreach (Contact c in _frameworkWin.AccountManager.CurrentUser.ContactList.Contacts)
                {
                    // Unlike BindGroupContacts, this makes no ChatFriend check, so every contact
                    // with an empty BelongToGroups becomes a top-level node.
                    if (c.BelongToGroups.Count == 0)
                    {
                        TreeNode cn = new TreeNode(c.DisplayName);
                        cn.Name = c.Uri.Raw;
                        cn.Checked = true;
                        cn.Tag = c;
                        treeContacts.Nodes.Add(cn);
                    }
                }
            }
        }

        /// <summary>
        /// Only contact nodes are read, whether top-level or under a group, and a group's own check
        /// box is ignored. A contact that sits in several groups appears once per group in the tree
        /// but is added to the result only once.
        /// </summary>
        private List<Contact> GetSelectedContacts()
        {
            List<Contact> contacts = new List<Contact>();
            foreach (TreeNode n in treeContacts.Nodes)
            {
                // Top-level nodes are either ungrouped contacts or groups, and the Tag is what
                // tells them apart.
                if (n.Tag is Contact)
                {
                    if (n.Checked)
                    {
                        Contact c = n.Tag as Contact;
                        // Example: if a contact is ticked under both "A" and "B", Contains finds
                        // it on the second visit, so it appears once in the result and counts once
                        // in labelOK.
                        if (!contacts.Contains(c))
                        {
                            contacts.Add(c);
                        }
                    }
                }
                else
                {
                    foreach (TreeNode cn in n.Nodes)
                    {
                        if (cn.Checked)
                        {
                            Contact c = cn.Tag as Contact;
                            if (!contacts.Contains(c))
                            {
                                contacts.Add(c);
                            }
                        }
                    }
                }

            }
            return contacts;
        }

        /// <summary>
        /// Contacts are serialised into one XML-like string, which the selected plugin turns into
        /// the target file. On success the dialog switches to the finished panel and sets
        /// _finished, so the next press of the button closes the form.
        /// </summary>
        private void Export()
        {
            try
            {
                List<Contact> contacts = GetSelectedContacts();

                // The maximum is set from the selection count before the path is checked. The bar
                // is shown only once export goes ahead.
                progressBarExport.Maximum = contacts.Count;
                if (CanExport())
                {
                    progressBarExport.Value = 0;
                    progressBarExport.Visible = true;

                    StringBuilder sb = new StringBuilder();
                    sb.Append("<Contacts>\r\n");
                    // Each contact becomes one line of the form
                    // <Contact><FetionId/><MobileNo/><Name/><Nickname/></Contact>, each element
                    // holding its value and the line ending in CRLF, all wrapped in a single
                    // Contacts element.
                    foreach (Contact c in contacts)
                    {
                        sb.Append("<Contact>");
                        // Contacts of type Mobile_NoFetionv4 get an empty id element instead of
                        // their Sid.
                        sb.Append(string.Format("<FetionId>{0}</FetionId>", (c.Type == ContactType.Mobile_NoFetionv4 ? string.Empty : c.Uri.Sid.ToString())));
                        string mobile = c.PersonalInfo.MobileNo;
                        // An empty MobileNo falls back to the number the user set by hand.
                        if (string.IsNullOrEmpty(mobile))
                        {
                            mobile = c.PersonalInfo.MobileNoUserSet;
                        }
                        sb.Append(string.Format("<MobileNo>{0}</MobileNo>", mobile));
                        // Name and Nickname go through EncodString, while the id and mobile number
                        // are inserted as they are.
                        sb.Append(string.Format("<Name>{0}</Name>", Zenmevio.Utils.StringHelper.EncodString(c.PersonalInfo.Name)));
                        sb.Append(string.Format("<Nickname>{0}</Nickname>", Zenmevio.Utils.StringHelper.EncodString(c.PersonalInfo.Nickname)));

                        sb.Append("</Contact>\r\n");

                        // The bar advances once per contact. With 3 contacts and Maximum 3, it
                        // reads 1, 2 and 3 after the loop.
                        progressBarExport.Value = progressBarExport.Value + 1;
                    }
                    sb.Append("</Contacts>");
                    ((lstPlugins.SelectedItem as ImportExportManager.ImportExportPlugin).ImportExportObject as IExportContacts).ExportContacts(this, txtFilePath.Text, sb.ToString());

                    // Set in full after the plugin has written the file, not at the end of the
                    // loop, so the bar completes only after a successful write.
                    progressBarExport.Value = progressBarExport.Maximum;
                    // panelOK fills the container and is moved in front of the step panels, which
                    // stay docked beneath it.
                    panelOK.Dock = DockStyle.Fill;
                    panelOK.BringToFront();
                    // With 5 exported contacts the label reports 5; the count is taken after
                    // de-duplication in GetSelectedContacts.
                    labelOK.Text = string.Format("成功导出{0}人", contacts.Count);
                    btnNext.Text = "完成(&F)";
                    // Only the renamed Finish button remains active; Escape still closes the form
                    // through OnKeyDown.
                    btnPrevious.Enabled = false;
                    btnCancel.Enabled = false;
                    _finished = true;
                }
                else
                {
                    _frameworkWin.UnifiedMessageBox.ShowInfo(this, "不能导出,请选择正确的文件路径!");
                }
            }
            catch (IOException ei)
            {
                // IOException is caught before the general Exception, so disk and file-lock errors
                // get their own message. Both paths log the exception and leave the dialog on step
                // 2.
                _frameworkWin.UnifiedMessageBox.ShowInfo(this, "导出失败,请确认磁盘空间充足以及文件是否正在被使用！");
                Client.Utils.ClientLogger.WriteException(ei);
            }
            catch (Exception e)
            {
                _frameworkWin.UnifiedMessageBox.ShowInfo(this, "导出失败！");
                Client.Utils.ClientLogger.WriteException(e);
            }
        }

        /// <summary>
        /// Rebuilds the button state and panel visibility from _step alone. It runs on load and
        /// after every step change.
        /// </summary>
        private void FormatForm()
        {
            btnPrevious.Visible = _step != 1;
            if (_step == _maxStep)
            {
                btnNext.Text = "导出(&E)";
                // On the last step, Export stays disabled until the path passes CanExport;
                // txtFilePath_TextChanged keeps this in step as the path changes.
                btnNext.Enabled = CanExport();
            }
            else
            {
                btnNext.Enabled = true;
                btnNext.Text = "下一步(&N)";
            }

            for (int i = 1; i <= _maxStep; i++)
            {
                // Panels are looked up by the name "pnlStep" plus the step number, so pnlContainer
                // must hold a panel named for every step from 1 to _maxStep, or Find returns an
                // empty array and indexing it throws.
                Panel pnlStep = pnlContainer.Controls.Find("pnlStep" + i, false)[0] as Panel;
                pnlStep.Visible = (_step == i);
                // Docking and BringToFront happen only the first time a panel is visited, because
                // after that its Dock is already Fill.
                if (pnlStep.Dock != DockStyle.Fill)
                {
                    pnlStep.Dock = DockStyle.Fill;
                    pnlStep.BringToFront();
                }
            }
        }

        /// <summary>
        /// The path must contain a folder separator (a backslash, or this system's own), end in .csv
        /// or .fcl in any case, not name an existing directory, and have an existing parent folder.
        /// For example, "C:\Exports\list.csv" passes when C:\Exports exists, while "list.csv" fails
        /// for lack of a separator.
        /// </summary>
        private bool CanExport()
        {
            string filePath = txtFilePath.Text;
            if (filePath == "")
            {
                return false;
            }
            // Both '\\' and the platform separator are searched, so a path using either form
            // yields the index of its last separator.
            int separator = filePath.LastIndexOfAny(new char[] { '\\', Path.DirectorySeparatorChar });
            if (separator == -1)
            {
                return false;
            }
            // Upper-casing makes the check case-insensitive: "list.Csv" passes just as "list.CSV"
            // does.
            if (!filePath.ToUpper().EndsWith(".CSV") && !filePath.ToUpper().EndsWith(".FCL"))
            {
                return false;
            }
            // This rejects a folder whose name happens to end in .csv or .fcl.
            if (Directory.Exists(filePath))
            {
                return false;
            }

            if (Directory.Exists(filePath.Substring(0, separator)))
            {
                return true;
            }
            return false;
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            DoNext();
        }

        /// <summary>
        /// On step 1 at least one contact must be ticked before moving on. On the last step the
        /// button either exports or, once the export has finished, closes the dialog.
        /// </summary>
        private void DoNext()
        {
            UiErrorHelper.HandEventSafely(_frameworkWin, delegate
            {
                if (_step != _maxStep)
                {
                    if (_step == 1)
                    {
                        // The tree is read afresh here, so ticking and unticking on step 1 is
                        // never cached.
                        if (GetSelectedContacts().Count == 0)
                        {
                            _frameworkWin.UnifiedMessageBox.ShowInfo(this, "至少选择一个联系人！");
                            return;
                        }
                    }
                    // Moving to step 2 does not check the path; FormatForm disables Export there
                    // until CanExport passes.
                    _step++;
                    FormatForm();
                }
                else
                {
                    if (_finished)
                    {
                        this.Close();
                        return;
                    }
                    Export();

                }
            });
        }

        /// <summary>
        /// _step has no lower bound check here. FormatForm hides Previous on step 1, which keeps
        /// _step from dropping below 1 through this button.
        /// </summary>
        private void btnPrevious_Click(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(_frameworkWin, delegate
            {
                _step--;
                FormatForm();
            });
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Setting Checked inside this handler raises AfterCheck again, so bUsed is raised around
        /// every programmatic change to stop the cascade from feeding back into itself. Checking a
        /// group sets all its children; checking a contact checks its group only when every sibling
        /// is checked; unchecking any contact unchecks its group.
        /// </summary>
        private void treeContacts_AfterCheck(object sender, TreeViewEventArgs e)
        {
            UiErrorHelper.HandEventSafely(_frameworkWin, delegate
            {
                if (!bUsed)
                {
                    if (e.Node.Tag is ContactGroup)
                    {
                        foreach (TreeNode n in e.Node.Nodes)
                        {
                            bUsed = true;
                            n.Checked = e.Node.Checked;
                            bUsed = false;
                        }
                    }
                    else
                    {
                        if (e.Node.Parent != null)
                        {
                            if (e.Node.Checked)
                            {
                                bool cc = true;
                                // The loop includes e.Node itself, which is already checked.
                                // Example: a group has 3 contacts with 2 ticked; ticking the third
                                // finds all 3 checked and ticks the group, while bUsed stops that
                                // tick from re-setting the children.
                                foreach (TreeNode n in e.Node.Parent.Nodes)
                                {
                                    if (!n.Checked)
                                    {
                                        cc = false;
                                        break;
                                    }
                                }
                                if (cc)
                                {
                                    bUsed = true;
                                    e.Node.Parent.Checked = true;
                                    bUsed = false;
                                }
                            }
                            else
                            {
                                bUsed = true;
                                // Because bUsed is set, unchecking the group here leaves its other
                                // children as they are instead of clearing them all.
                                e.Node.Parent.Checked = false;
                                bUsed = false;
                            }
                        }
                    }
                }

            });
        }

        /// <summary>
        /// The save dialog's filter comes from the selected plugin. An existing file is offered as
        /// the starting name. The extension is appended when the chosen name lacks it, using .csv
        /// when the filter ends in .CSV and .fcl otherwise.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            try
            {
                // The filter is read from the selected plugin each time the dialog opens, so
                // changing the plugin changes the file types offered.
                saveFileDialog.Filter = ((lstPlugins.SelectedItem as ImportExportManager.ImportExportPlugin).ImportExportObject as IExportContacts).Filter;
                saveFileDialog.FileName = string.Empty;
                if (txtFilePath.Text != "" && File.Exists(txtFilePath.Text))
                {
                    saveFileDialog.FileName = txtFilePath.Text;
                }
                if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Example: a filter such as "CSV files|*.csv" upper-cases to end in ".CSV", so
                    // a chosen name "list" becomes "list.csv". Any other filter leads to ".fcl".
                    if (saveFileDialog.Filter.ToUpper().EndsWith(".CSV"))
                    {
                        if (!saveFileDialog.FileName.ToUpper().EndsWith(".CSV"))
                        {
                            saveFileDialog.FileName = saveFileDialog.FileName + ".csv";
                        }
                    }
                    else
                    {
                        if (!saveFileDialog.FileName.ToUpper().EndsWith(".FCL"))
                        {
                            saveFileDialog.FileName = saveFileDialog.FileName + ".fcl";
                        }
                    }
                    // Setting the text raises TextChanged, which re-runs CanExport and updates the
                    // Export button.
                    txtFilePath.Text = saveFileDialog.FileName;
                }
            }
            catch (IOException)
            {
                _frameworkWin.UnifiedMessageBox.ShowInfo(this, "不能导出,请选择正确的文件路径!");
            }
            catch (Exception ei)
            {
                Client.Utils.ClientLogger.WriteException(ei);
            }
        }

        /// <summary>
        /// txtFilePath is read-only, so its text changes only through Browse or a plugin change,
        /// and each change re-checks whether export is allowed.
        /// </summary>
        private void txtFilePath_TextChanged(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(_frameworkWin, delegate
            {
                btnNext.Enabled = CanExport();
            });
        }

        /// <summary>
        /// Enter triggers the Next/Export button.
        /// </summary>
        private void ExportForm_Load(object sender, EventArgs e)
        {
            AcceptButton = btnNext;
        }

        /// <summary>
        /// The plugin's Description is appended to a base name to form the path. With an empty box,
        /// the default share-content folder is used only when SaveMyInfo is set, and that folder is
        /// created if missing. Otherwise a path ending in lowercase ".csv" or ".fcl" loses its last
        /// four characters and takes the new suffix. Any other path clears the box.
        /// </summary>
        private void lstPlugins_SelectedIndexChanged(object sender, EventArgs e)
        {
            string fileName = string.Empty;
            string defaultFileName = "我的好友列表";

            string selectedPluginName = string.Empty;
            if (lstPlugins.SelectedItem != null)
            {
                // Description is appended straight to the base name, so it decides the file
                // extension that CanExport later checks.
                selectedPluginName = (lstPlugins.SelectedItem as ImportExportManager.ImportExportPlugin).Description;
            }

            if (string.IsNullOrEmpty(txtFilePath.Text))
            {
                if (_frameworkWin.AccountManager.CurrentUser.Configuration.UserSetting.SaveMyInfo)
                {
                    // Example: with a default folder of D:\Share, the path becomes D:\Share, a
                    // backslash, the default base name, then the plugin's Description.
                    fileName = _frameworkWin.AccountManager.CurrentUser.Configuration.UserSetting.ConversationSetting.DefaultShareContentSavePath + "\\" + defaultFileName + selectedPluginName;

                    // LastIndexOf finds the backslash added just above, so the folder tested is
                    // DefaultShareContentSavePath itself, and that folder is what gets created.
                    if (!Directory.Exists(fileName.Substring(0, fileName.LastIndexOf("\\"))))
                    {
                        Directory.CreateDirectory(_frameworkWin.AccountManager.CurrentUser.Configuration.UserSetting.ConversationSetting.DefaultShareContentSavePath);
                    }
                }
            }
            else
            {
                // This test is case-sensitive, unlike CanExport: a path ending in ".CSV" does not
                // match and the box is cleared.
                if (txtFilePath.Text.EndsWith(".csv") || txtFilePath.Text.EndsWith(".fcl"))
                {
                    // Example: "C:\a\list.csv" loses its last four characters to give "C:\a\list",
                    // then takes the newly selected plugin's Description.
                    fileName = txtFilePath.Text.Substring(0, txtFilePath.Text.Length - 4);
                    fileName += selectedPluginName;
                }
            }

            // When SaveMyInfo is off and the box was empty, fileName is still empty here, so the
            // box stays empty and Export stays disabled until Browse is used.
            txtFilePath.Text = fileName;
        }

        private void pnlStep1_Paint(object sender, PaintEventArgs e)
        {

        }

        private void pnlStep4_Paint(object sender, PaintEventArgs e)
        {

        }
        
        /// <summary>
        /// Opens the folder of the exported file. Failures are only logged.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // DirectoryName is the folder part of the exported path. Starting a process on a
                // folder opens it in the system shell.
                FileInfo fi = new FileInfo(txtFilePath.Text);
                System.Diagnostics.Process.Start(fi.DirectoryName);
            }
            catch (Exception ei)
            {
                Client.Utils.ClientLogger.WriteException(ei);
            }
        }

        private void pnlMain_Paint(object sender, PaintEventArgs e)
        {

        }

        private void lblDescription_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// KeyPreview is on, so Escape closes the dialog whichever control has focus.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                this.Close();
                return;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Disposes the designer's component container before the base form releases its own
        /// resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout. pnlStep4 starts hidden and falls outside the steps
        /// FormatForm visits while _maxStep is 2, and panelOK is brought forward only by Export.
        /// The Escape handling in OnKeyDown relies on KeyPreview being set to true here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportForm));
            this.btnPrevious = new XButton();
            this.btnNext = new XButton();
            this.btnCancel = new XButton();
            this.pnlContainer = new System.Windows.Forms.Panel();
            this.pnlStep1 = new System.Windows.Forms.Panel();
            this.treeContacts = new System.Windows.Forms.TreeView();
            this.lblSelectControls = new XLabel();
            this.pnlStep2 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtFilePath = new System.Windows.Forms.TextBox();
            this.btnBrowse = new XButton();
            this.lblSelectPlugin = new XLabel();
            this.lblDescription = new XLabel();
            this.lstPlugins = new System.Windows.Forms.ListBox();
            this.pnlStep4 = new System.Windows.Forms.Panel();
            this.progressBarExport = new System.Windows.Forms.ProgressBar();
            this.lblSelectSavePath = new XLabel();
            this.panelOK = new System.Windows.Forms.Panel();
            this.xLabel1 = new XLabel();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.labelOK = new System.Windows.Forms.Label();
            this.pbOK = new System.Windows.Forms.PictureBox();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.pbExportImport = new System.Windows.Forms.PictureBox();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.pnlContainer.SuspendLayout();
            this.pnlStep1.SuspendLayout();
            this.pnlStep2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.pnlStep4.SuspendLayout();
            this.panelOK.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbOK)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbExportImport)).BeginInit();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnPrevious
            // 
            this.btnPrevious.AutoArrangementX = true;
            this.btnPrevious.AutoSizeToImage = false;
            this.btnPrevious.BackColor = System.Drawing.Color.Transparent;
            this.btnPrevious.BackgroundImageDisable = null;
            this.btnPrevious.BackgroundImageDown = null;
            this.btnPrevious.BackgroundImageHover = null;
            this.btnPrevious.ChangeSkin = true;
            this.btnPrevious.Location = new System.Drawing.Point(247, 360);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.Size = new System.Drawing.Size(75, 23);
            this.btnPrevious.TabIndex = 2;
            this.btnPrevious.Text = "上一步(&B)";
            this.btnPrevious.UseVisualStyleBackColor = false;
            this.btnPrevious.Click += new System.EventHandler(this.btnPrevious_Click);
            // 
            // btnNext
            // 
            this.btnNext.AutoArrangementX = true;
            this.btnNext.AutoSizeToImage = false;
            this.btnNext.BackColor = System.Drawing.Color.Transparent;
            this.btnNext.BackgroundImageDisable = null;
            this.btnNext.BackgroundImageDown = null;
            this.btnNext.BackgroundImageHover = null;
            this.btnNext.ChangeSkin = true;
            this.btnNext.Location = new System.Drawing.Point(328, 360);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 23);
            this.btnNext.TabIndex = 3;
            this.btnNext.Text = "下一步(&N)";
            this.btnNext.UseVisualStyleBackColor = false;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AutoArrangementX = true;
            this.btnCancel.AutoSizeToImage = false;
            this.btnCancel.BackColor = System.Drawing.Color.Transparent;
            this.btnCancel.BackgroundImageDisable = null;
            this.btnCancel.BackgroundImageDown = null;
            this.btnCancel.BackgroundImageHover = null;
            this.btnCancel.ChangeSkin = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(409, 360);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // pnlContainer
            // 
            this.pnlContainer.Controls.Add(this.pnlStep1);
            this.pnlContainer.Controls.Add(this.pnlStep2);
            this.pnlContainer.Controls.Add(this.pnlStep4);
            this.pnlContainer.Controls.Add(this.panelOK);
            this.pnlContainer.Location = new System.Drawing.Point(151, 0);
            this.pnlContainer.Name = "pnlContainer";
            this.pnlContainer.Size = new System.Drawing.Size(343, 316);
            this.pnlContainer.TabIndex = 0;
            // 
            // pnlStep1
            // 
            this.pnlStep1.Controls.Add(this.treeContacts);
            this.pnlStep1.Controls.Add(this.lblSelectControls);
            this.pnlStep1.Location = new System.Drawing.Point(192, 8);
            this.pnlStep1.Name = "pnlStep1";
            this.pnlStep1.Size = new System.Drawing.Size(151, 184);
            this.pnlStep1.TabIndex = 2;
            this.pnlStep1.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlStep1_Paint);
            // 
            // treeContacts
            // 
            this.treeContacts.CheckBoxes = true;
            this.treeContacts.Location = new System.Drawing.Point(10, 32);
            this.treeContacts.Name = "treeContacts";
            this.treeContacts.Size = new System.Drawing.Size(323, 274);
            this.treeContacts.TabIndex = 1;
            this.treeContacts.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeContacts_AfterCheck);
            // 
            // lblSelectControls
            // 
            this.lblSelectControls.AutoSize = true;
            this.lblSelectControls.BorderColor = System.Drawing.Color.Empty;
            this.lblSelectControls.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lblSelectControls.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblSelectControls.Location = new System.Drawing.Point(6, 8);
            this.lblSelectControls.Name = "lblSelectControls";
            this.lblSelectControls.Size = new System.Drawing.Size(111, 13);
            this.lblSelectControls.TabIndex = 0;
            this.lblSelectControls.Text = "选择导出的联系人";
            // 
            // pnlStep2
            // 
            this.pnlStep2.Controls.Add(this.groupBox1);
            this.pnlStep2.Controls.Add(this.lblSelectPlugin);
            this.pnlStep2.Controls.Add(this.lblDescription);
            this.pnlStep2.Controls.Add(this.lstPlugins);
            this.pnlStep2.Location = new System.Drawing.Point(7, 8);
            this.pnlStep2.Name = "pnlStep2";
            this.pnlStep2.Size = new System.Drawing.Size(153, 301);
            this.pnlStep2.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtFilePath);
            this.groupBox1.Controls.Add(this.btnBrowse);
            this.groupBox1.Location = new System.Drawing.Point(18, 173);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(304, 100);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "导出到文件及路径";
            // 
            // txtFilePath
            // 
            this.txtFilePath.Location = new System.Drawing.Point(12, 43);
            this.txtFilePath.Name = "txtFilePath";
            this.txtFilePath.ReadOnly = true;
            this.txtFilePath.Size = new System.Drawing.Size(202, 20);
            this.txtFilePath.TabIndex = 3;
            this.txtFilePath.TextChanged += new System.EventHandler(this.txtFilePath_TextChanged);
            // 
            // btnBrowse
            // 
            this.btnBrowse.AutoArrangementX = true;
            this.btnBrowse.AutoSizeToImage = false;
            this.btnBrowse.BackColor = System.Drawing.Color.Transparent;
            this.btnBrowse.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnBrowse.BackgroundImage")));
            this.btnBrowse.BackgroundImageDisable = ((System.Drawing.Image)(resources.GetObject("btnBrowse.BackgroundImageDisable")));
            this.btnBrowse.BackgroundImageDown = ((System.Drawing.Image)(resources.GetObject("btnBrowse.BackgroundImageDown")));
            this.btnBrowse.BackgroundImageHover = ((System.Drawing.Image)(resources.GetObject("btnBrowse.BackgroundImageHover")));
            this.btnBrowse.ChangeSkin = false;
            this.btnBrowse.Location = new System.Drawing.Point(220, 43);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(75, 21);
            this.btnBrowse.TabIndex = 4;
            this.btnBrowse.Text = "浏览...";
            this.btnBrowse.UseVisualStyleBackColor = false;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // lblSelectPlugin
            // 
            this.lblSelectPlugin.AutoSize = true;
            this.lblSelectPlugin.BorderColor = System.Drawing.Color.Empty;
            this.lblSelectPlugin.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lblSelectPlugin.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblSelectPlugin.Location = new System.Drawing.Point(6, 8);
            this.lblSelectPlugin.Name = "lblSelectPlugin";
            this.lblSelectPlugin.Size = new System.Drawing.Size(98, 13);
            this.lblSelectPlugin.TabIndex = 0;
            this.lblSelectPlugin.Text = "选择导出的文件格式";
            // 
            // lblDescription
            // 
            this.lblDescription.BorderColor = System.Drawing.Color.Empty;
            this.lblDescription.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lblDescription.Location = new System.Drawing.Point(18, 119);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(303, 51);
            this.lblDescription.TabIndex = 2;
            this.lblDescription.Text = "lblPluginDescription";
            this.lblDescription.Visible = false;
            this.lblDescription.Click += new System.EventHandler(this.lblDescription_Click);
            // 
            // lstPlugins
            // 
            this.lstPlugins.FormattingEnabled = true;
            this.lstPlugins.Location = new System.Drawing.Point(18, 34);
            this.lstPlugins.Name = "lstPlugins";
            this.lstPlugins.Size = new System.Drawing.Size(303, 82);
            this.lstPlugins.TabIndex = 1;
            this.lstPlugins.SelectedIndexChanged += new System.EventHandler(this.lstPlugins_SelectedIndexChanged);
            // 
            // pnlStep4
            // 
            this.pnlStep4.Controls.Add(this.progressBarExport);
            this.pnlStep4.Controls.Add(this.lblSelectSavePath);
            this.pnlStep4.Location = new System.Drawing.Point(231, 198);
            this.pnlStep4.Name = "pnlStep4";
            this.pnlStep4.Size = new System.Drawing.Size(111, 73);
            this.pnlStep4.TabIndex = 3;
            this.pnlStep4.Visible = false;
            this.pnlStep4.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlStep4_Paint);
            // 
            // progressBarExport
            // 
            this.progressBarExport.Location = new System.Drawing.Point(7, 39);
            this.progressBarExport.Name = "progressBarExport";
            this.progressBarExport.Size = new System.Drawing.Size(278, 20);
            this.progressBarExport.TabIndex = 3;
            this.progressBarExport.Visible = false;
            // 
            // lblSelectSavePath
            // 
            this.lblSelectSavePath.AutoSize = true;
            this.lblSelectSavePath.BorderColor = System.Drawing.Color.Empty;
            this.lblSelectSavePath.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lblSelectSavePath.Location = new System.Drawing.Point(10, 9);
            this.lblSelectSavePath.Name = "lblSelectSavePath";
            this.lblSelectSavePath.Size = new System.Drawing.Size(178, 13);
            this.lblSelectSavePath.TabIndex = 0;
            this.lblSelectSavePath.Text = "第三步:选择导出文件的保存位置";
            // 
            // panelOK
            // 
            this.panelOK.Controls.Add(this.xLabel1);
            this.panelOK.Controls.Add(this.linkLabel1);
            this.panelOK.Controls.Add(this.labelOK);
            this.panelOK.Controls.Add(this.pbOK);
            this.panelOK.Location = new System.Drawing.Point(192, 223);
            this.panelOK.Name = "panelOK";
            this.panelOK.Size = new System.Drawing.Size(200, 100);
            this.panelOK.TabIndex = 0;
            // 
            // xLabel1
            // 
            this.xLabel1.AutoSize = true;
            this.xLabel1.BorderColor = System.Drawing.Color.Empty;
            this.xLabel1.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.xLabel1.Location = new System.Drawing.Point(6, 8);
            this.xLabel1.Name = "xLabel1";
            this.xLabel1.Size = new System.Drawing.Size(59, 13);
            this.xLabel1.TabIndex = 3;
            this.xLabel1.Text = "导出完成";
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.LinkColor = System.Drawing.Color.Green;
            this.linkLabel1.Location = new System.Drawing.Point(123, 152);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(91, 13);
            this.linkLabel1.TabIndex = 2;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "打开所在文件夹";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // labelOK
            // 
            this.labelOK.AutoSize = true;
            this.labelOK.Location = new System.Drawing.Point(123, 124);
            this.labelOK.Name = "labelOK";
            this.labelOK.Size = new System.Drawing.Size(55, 13);
            this.labelOK.TabIndex = 1;
            this.labelOK.Text = "成功导出";
            // 
            // pbOK
            // 
            this.pbOK.Image = ((System.Drawing.Image)(resources.GetObject("pbOK.Image")));
            this.pbOK.Location = new System.Drawing.Point(50, 115);
            this.pbOK.Name = "pbOK";
            this.pbOK.Size = new System.Drawing.Size(67, 63);
            this.pbOK.TabIndex = 0;
            this.pbOK.TabStop = false;
            // 
            // pbExportImport
            // 
            this.pbExportImport.Image = ((System.Drawing.Image)(resources.GetObject("pbExportImport.Image")));
            this.pbExportImport.Location = new System.Drawing.Point(0, 0);
            this.pbExportImport.Name = "pbExportImport";
            this.pbExportImport.Size = new System.Drawing.Size(151, 316);
            this.pbExportImport.TabIndex = 4;
            this.pbExportImport.TabStop = false;
            // 
            // pnlMain
            // 
            this.pnlMain.BackColor = System.Drawing.Color.Transparent;
            this.pnlMain.Controls.Add(this.pbExportImport);
            this.pnlMain.Controls.Add(this.pnlContainer);
            this.pnlMain.Location = new System.Drawing.Point(6, 31);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(494, 316);
            this.pnlMain.TabIndex = 0;
            this.pnlMain.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlMain_Paint);
            // 
            // ExportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 438;
            this.BaseWidth = 511;
            this.ClientSize = new System.Drawing.Size(511, 438);
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnPrevious);
            this.DisplayLocation = new System.Drawing.Point(18, -29);
            this.DisplaySize = new System.Drawing.Size(511, 438);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "ExportForm";
            this.Padding = new System.Windows.Forms.Padding(6, 31, 19, 8);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "导出好友列表";
            this.Load += new System.EventHandler(this.ExportForm_Load);
            this.pnlContainer.ResumeLayout(false);
            this.pnlStep1.ResumeLayout(false);
            this.pnlStep1.PerformLayout();
            this.pnlStep2.ResumeLayout(false);
            this.pnlStep2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.pnlStep4.ResumeLayout(false);
            this.pnlStep4.PerformLayout();
            this.panelOK.ResumeLayout(false);
            this.panelOK.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbOK)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbExportImport)).EndInit();
            this.pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
