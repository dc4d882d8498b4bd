/*
 * Provides a modal dialog that adds a named custom status to a caller-owned list view, or renames
 * one already in it. Each status maps onto one of three base presences. ShowDialog fills the
 * fields from the selected item when editing, or clears them when adding. The OK handler then
 * checks the name and the radio choice and rejects names that clash with another custom item or
 * with any system presence name. After that it writes the item straight into the shared list view.
 * The chosen name and base presence stay readable through StatusName and BaseStatus after the
 * dialog closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Base;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Zenmevio.Common;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.Utils;

namespace Zenmevio.Client.Pc.Options
{
    public class StatusEditForm : XIMDialog
    {
        /// <summary>
        /// Keeps the list view it edits rather than a copy, so changes show in the caller's list as
        /// soon as OK succeeds; names are capped at 64 characters.
        /// </summary>
        public StatusEditForm(ListView lstCustomizedPresence)
        {
            InitializeComponent();
            this._lstCustomizedPresence = lstCustomizedPresence;
            
            tbCustomTo.MaxLength = 64;
        }

        /// <summary>
        /// Pass true to edit the list's first selected item and false to add a new one; edit mode
        /// with nothing selected falls through to the empty add-style form.
        /// </summary>
        public DialogResult ShowDialog(bool modified)
        {
            this._modified = modified;
            if (modified && this._lstCustomizedPresence.SelectedItems.Count > 0)
            {
                ValueNameDesc<MainPresence> vnd = (ValueNameDesc<MainPresence>)this._lstCustomizedPresence.SelectedItems[0].Tag;
                this.tbCustomTo.Text = vnd.Name;
                // Collapses the many presences onto three radios, for example VACATION checks
                // Leave and PHONING checks Busy; a value outside these cases leaves the radios as
                // they were from the previous showing.
                switch (vnd.Value)
                {
                    case MainPresence.ONLINE:
                        this.rbLeave.Checked = false;
                        this.rbBusy.Checked = false;
                        this.rbOnline.Checked = true;
                        break;
                    case MainPresence.LEAVE:
                    case MainPresence.AWAY:
                    case MainPresence.VACATION:
                        this.rbBusy.Checked = false;
                        this.rbOnline.Checked = false;
                        this.rbLeave.Checked = true;
                        break;
                    case MainPresence.BUSY:
                    case MainPresence.IMPORTANTMEETING:
                    case MainPresence.MEETING:
                    case MainPresence.PHONING:
                        this.rbLeave.Checked = false;
                        this.rbOnline.Checked = false;
                        this.rbBusy.Checked = true;
                        break;
                }
            }
            else
            {
                this.tbCustomTo.Text = string.Empty;
                this.rbLeave.Checked = false;
                this.rbOnline.Checked = false;
                this.rbBusy.Checked = false;
            }
            return base.ShowDialog();
        }

        /// <summary>
        /// The caller's list view; every item's Tag must be a ValueNameDesc&lt;MainPresence&gt;,
        /// because the lookups cast it unchecked.
        /// </summary>
        private ListView _lstCustomizedPresence;

        private string _statusName;
        public string StatusName
        {
            get { return _statusName; }
            set { _statusName = value; }
        }

        private MainPresence _baseStatus;
        public MainPresence BaseStatus
        {
            get { return _baseStatus; }
            set { _baseStatus = value; }
        }
        /// <summary>
        /// Set by each ShowDialog call; chooses between replacing the selected item and appending a
        /// new one.
        /// </summary>
        private bool  _modified;

        private void btnOk_Click(object sender, EventArgs e)
        {
            //检查名称
            _statusName = this.tbCustomTo.Text;
            // A name of only spaces is rejected, but a valid name is stored untrimmed, so
            // surrounding spaces become part of the status name.
            if (string.IsNullOrEmpty(this._statusName.Trim()))
            {
                BalloonHelper.ShowInputErrorBallon(this.tbCustomTo, "状态名称不能为空！");
                return;
            }

            string imageId = "Online";
            if (this.rbOnline.Checked)
            {
                this._baseStatus = MainPresence.ONLINE;
                imageId = "Online";
            }
            else if (this.rbBusy.Checked)
            {
                this._baseStatus = MainPresence.BUSY;
                imageId = "Busy";
            }
            else if (this.rbLeave.Checked)
            {
                this._baseStatus = MainPresence.LEAVE;
                imageId = "Leave";
            }
            else
            {
                BalloonHelper.ShowInputErrorBallon(this.rbOnline, "必须选择一个系统状态！");
                return;
            }

            // Edit mode depends on the item selected at ShowDialog time still being selected,
            // since it reads SelectedIndices[0].
            if (this._modified)
            {
                int customizedIdx = IndexOfCustomizedPresence(this._statusName);
                // A match at the item's own index is allowed, so saving "Lunch" unchanged passes,
                // while renaming it to another item's name fails.
                if ((customizedIdx >= 0 && customizedIdx != this._lstCustomizedPresence.SelectedIndices[0]) ||
                    ContainsSystemPresence(this._statusName))
                {
                    BalloonHelper.ShowInputErrorBallon(this.tbCustomTo, "不能定义同名的状态！");
                    return;
                }

                int index = this._lstCustomizedPresence.SelectedIndices[0];
                this._lstCustomizedPresence.SuspendLayout();
                // Replaces the item by removing it and inserting a new one at the same index,
                // which keeps its position and then reselects it.
                this._lstCustomizedPresence.Items.RemoveAt(index);
                ListViewItem item = new ListViewItem(this._statusName, imageId);
                item.Tag = new ValueNameDesc<MainPresence>(this._baseStatus, this._statusName);
                this._lstCustomizedPresence.Items.Insert(index, item);
                this._lstCustomizedPresence.SelectedIndices.Clear();
                this._lstCustomizedPresence.SelectedIndices.Add(index);
                this._lstCustomizedPresence.ResumeLayout();
            }
            else
            {
                if (ContainsCustomizedPresence(this._statusName) ||
                    ContainsSystemPresence(this._statusName))
                {
                    BalloonHelper.ShowInputErrorBallon(this.tbCustomTo, "不能定义同名的状态！");
                    return;
                }

                // Clears the old selection so that only the appended item, marked Selected before
                // being added, ends up selected.
                this._lstCustomizedPresence.SelectedIndices.Clear();
                ListViewItem item = new ListViewItem(this._statusName, imageId);
                item.Tag = new ValueNameDesc<MainPresence>(this._baseStatus, this._statusName);
                item.Selected = true;
                this._lstCustomizedPresence.Items.Add(item);
                this.tbCustomTo.Text = string.Empty;
            }
            // DialogResult is set only after all checks pass; every error path returns early and
            // leaves the dialog open with a balloon on the bad field.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private bool ContainsCustomizedPresence(string desc)
        {
            return IndexOfCustomizedPresence(desc) >= 0;
        }

        /// <summary>
        /// Linear scan that returns the first item whose Tag name matches exactly, with case and
        /// spaces counting, or -1 when none matches.
        /// </summary>
        private int IndexOfCustomizedPresence(string desc)
        {
            for (int i = 0; i < this._lstCustomizedPresence.Items.Count; i++)
            {
                ValueNameDesc<MainPresence> vnd = (ValueNameDesc<MainPresence>)this._lstCustomizedPresence.Items[i].Tag;
                //!!! 单个账号定义了同名状态
                if (vnd.Name == desc)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Checks every MainPresence member, converting each name back to its value and comparing
        /// the text against that value's display string from MainPresenceHelper.
        /// </summary>
        private bool ContainsSystemPresence(string desc)
        {
            foreach (string presenceName in Enum.GetNames(typeof(MainPresence)))
            {
                MainPresence presence = (MainPresence)Enum.Parse(typeof(MainPresence), presenceName);

                if (desc == MainPresenceHelper.MainPresence2Str(presence))
                {
                    return true;
                }
            }
            return false;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private IContainer components;
        private Panel panel1;
        private Label label2;
        private Label label1;
        private XTextBox tbCustomTo;
        private RadioButton rbLeave;
        private RadioButton rbBusy;
        private RadioButton rbOnline;
        private XButton btnCancel;
        private XButton btnOk;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.rbLeave = new RadioButton();
            this.rbBusy = new RadioButton();
            this.rbOnline = new RadioButton();
            this.tbCustomTo = new XTextBox();
            this.label2 = new Label();
            this.label1 = new Label();
            this.btnCancel = new XButton();
            this.btnOk = new XButton();
            this.panel1.SuspendLayout();
            this.SuspendLayout();

            this.panel1.BackColor = Color.Transparent;
            this.panel1.Controls.Add(this.rbLeave);
            this.panel1.Controls.Add(this.rbBusy);
            this.panel1.Controls.Add(this.rbOnline);
            this.panel1.Controls.Add(this.tbCustomTo);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new Point(12, 13);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(260, 127);
            this.panel1.TabIndex = 0;

            this.rbLeave.AutoSize = true;
            this.rbLeave.Location = new Point(86, 98);
            this.rbLeave.Name = "rbLeave";
            this.rbLeave.Size = new Size(49, 17);
            this.rbLeave.TabIndex = 5;
            this.rbLeave.TabStop = true;
            this.rbLeave.Text = "离开";
            this.rbLeave.UseVisualStyleBackColor = true;

            this.rbBusy.AutoSize = true;
            this.rbBusy.Location = new Point(86, 74);
            this.rbBusy.Name = "rbBusy";
            this.rbBusy.Size = new Size(49, 17);
            this.rbBusy.TabIndex = 4;
            this.rbBusy.TabStop = true;
            this.rbBusy.Text = "忙碌";
            this.rbBusy.UseVisualStyleBackColor = true;

            this.rbOnline.AutoSize = true;
            this.rbOnline.Location = new Point(86, 50);
            this.rbOnline.Name = "rbOnline";
            this.rbOnline.Size = new Size(49, 17);
            this.rbOnline.TabIndex = 3;
            this.rbOnline.TabStop = true;
            this.rbOnline.Text = "在线";
            this.rbOnline.UseVisualStyleBackColor = true;

            this.tbCustomTo.BackColor = Color.White;
            this.tbCustomTo.BorderStyle = BorderStyle.FixedSingle;
            this.tbCustomTo.EmptyTextTip = "请输入状态名称";
            this.tbCustomTo.EmptyTextTipColor = Color.DarkGray;
            this.tbCustomTo.Location = new Point(86, 18);
            this.tbCustomTo.Name = "tbCustomTo";
            this.tbCustomTo.Size = new Size(167, 20);
            this.tbCustomTo.TabIndex = 2;
            this.tbCustomTo.TipText = null;

            this.label2.AutoSize = true;
            this.label2.Location = new Point(15, 52);
            this.label2.Name = "label2";
            this.label2.Size = new Size(67, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "系统状态：";

            this.label1.AutoSize = true;
            this.label1.Location = new Point(15, 22);
            this.label1.Name = "label1";
            this.label1.Size = new Size(67, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "状态名称：";

            this.btnCancel.AutoArrangementX = true;
            this.btnCancel.AutoSizeToImage = false;
            this.btnCancel.BackColor = Color.Transparent;
            this.btnCancel.BackgroundImageDisable = null;
            this.btnCancel.BackgroundImageDown = null;
            this.btnCancel.BackgroundImageHover = null;
            this.btnCancel.ChangeSkin = true;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(197, 146);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 25);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);

            this.btnOk.AutoArrangementX = true;
            this.btnOk.AutoSizeToImage = false;
            this.btnOk.BackColor = Color.Transparent;
            this.btnOk.BackgroundImageDisable = null;
            this.btnOk.BackgroundImageDown = null;
            this.btnOk.BackgroundImageHover = null;
            this.btnOk.ChangeSkin = true;
            this.btnOk.Location = new Point(116, 146);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 25);
            this.btnOk.TabIndex = 6;
            this.btnOk.Text = "确定";
            this.btnOk.UseVisualStyleBackColor = false;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);

            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BaseHeight = 337;
            this.BaseWidth = 287;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(287, 337);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.DisplayLocation = new Point(18, 38);
            this.DisplaySize = new Size(287, 337);
            this.MinimizeBox = false;
            this.Name = "StatusEditForm";
            this.Padding = new Padding(1, 24, 13, 4);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "设置状态";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
