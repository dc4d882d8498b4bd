using System.Windows.Forms;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.CustomEmotionUI;
using Zenmevio.Client.Resource;
using static Zenmevio.Client.Resource.StringTable.CustomEmotions;

namespace Zenmevio.Client.Pc
{
    partial class CustomEmotionManagerForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomEmotionManagerForm));
            this.dgvCustomEmotionList = new System.Windows.Forms.DataGridView();
            this.columnImage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnShotCut = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lTitleMessage = new System.Windows.Forms.Label();
            this.lPages = new System.Windows.Forms.Label();
            this.btnAdd = new Zenmevio.Client.Pc.Controls.XButton();
            this.btnDelete = new Zenmevio.Client.Pc.Controls.XButton();
            this.btnEdit = new Zenmevio.Client.Pc.Controls.XButton();
            this.btnImport = new Zenmevio.Client.Pc.Controls.XButton();
            this.btnExport = new Zenmevio.Client.Pc.Controls.XButton();
            this.cmsExport = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
            this.tsmiExportSelected = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiExportAll = new System.Windows.Forms.ToolStripMenuItem();
            this.pbEmotion = new System.Windows.Forms.PictureBox();
            this.btnOK = new Zenmevio.Client.Pc.Controls.XButton();
            this.sfdExport = new System.Windows.Forms.SaveFileDialog();
            this.llLastPage = new System.Windows.Forms.LinkLabel();
            this.llNextPage = new System.Windows.Forms.LinkLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.upGridView = new Zenmevio.Client.Pc.Controls.UPanel();
            this.upPicture = new Zenmevio.Client.Pc.Controls.UPanel();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCustomEmotionList)).BeginInit();
            this.cmsExport.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbEmotion)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.upGridView.SuspendLayout();
            this.upPicture.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvCustomEmotionList
            // 
            this.dgvCustomEmotionList.AllowUserToAddRows = false;
            this.dgvCustomEmotionList.AllowUserToDeleteRows = false;
            this.dgvCustomEmotionList.AllowUserToResizeColumns = false;
            this.dgvCustomEmotionList.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(233)))), ((int)(((byte)(254)))));
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
            this.dgvCustomEmotionList.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvCustomEmotionList.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvCustomEmotionList.BackgroundColor = System.Drawing.Color.White;
            this.dgvCustomEmotionList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvCustomEmotionList.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvCustomEmotionList.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dgvCustomEmotionList.ColumnHeadersHeight = 22;
            this.dgvCustomEmotionList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvCustomEmotionList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnImage,
            this.columnShotCut,
            this.columnName});
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249)))));
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(233)))), ((int)(((byte)(254)))));
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvCustomEmotionList.DefaultCellStyle = dataGridViewCellStyle3;
            this.dgvCustomEmotionList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvCustomEmotionList.EnableHeadersVisualStyles = false;
            this.dgvCustomEmotionList.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(219)))), ((int)(((byte)(232)))), ((int)(((byte)(240)))));
            this.dgvCustomEmotionList.Location = new System.Drawing.Point(1, 1);
            this.dgvCustomEmotionList.Name = "dgvCustomEmotionList";
            this.dgvCustomEmotionList.ReadOnly = true;
            this.dgvCustomEmotionList.RowHeadersVisible = false;
            this.dgvCustomEmotionList.RowTemplate.Height = 23;
            this.dgvCustomEmotionList.RowTemplate.ReadOnly = true;
            this.dgvCustomEmotionList.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dgvCustomEmotionList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvCustomEmotionList.Size = new System.Drawing.Size(227, 321);
            this.dgvCustomEmotionList.TabIndex = 0;
            this.dgvCustomEmotionList.Scroll += new System.Windows.Forms.ScrollEventHandler(this.dgvCustomEmotionList_Scroll);
            this.dgvCustomEmotionList.Enter += new System.EventHandler(this.dgvCustomEmotionList_Enter);
            this.dgvCustomEmotionList.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvCustomEmotionList_DataError);
            this.dgvCustomEmotionList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvCustomEmotionList_KeyDown);
            this.dgvCustomEmotionList.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvCustomEmotionList_CellEnter);
            this.dgvCustomEmotionList.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.dgvCustomEmotionList_KeyPress);
            this.dgvCustomEmotionList.SelectionChanged += new System.EventHandler(this.dgvCustomEmotionList_SelectionChanged);
            // 
            // columnImage
            // 
            this.columnImage.HeaderText = "表情图片";
            this.columnImage.Name = "columnImage";
            this.columnImage.ReadOnly = true;
            this.columnImage.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.columnImage.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // columnShotCut
            // 
            this.columnShotCut.DataPropertyName = "ShortCut";
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.columnShotCut.DefaultCellStyle = dataGridViewCellStyle4;
            this.columnShotCut.HeaderText = "快捷方式";
            this.columnShotCut.Name = "columnShotCut";
            this.columnShotCut.ReadOnly = true;
            this.columnShotCut.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // columnName
            // 
            this.columnName.DataPropertyName = "Name";
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.columnName.DefaultCellStyle = dataGridViewCellStyle5;
            this.columnName.HeaderText = "表情名称";
            this.columnName.Name = "columnName";
            this.columnName.ReadOnly = true;
            this.columnName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // lTitleMessage
            // 
            this.lTitleMessage.AutoSize = true;
            this.lTitleMessage.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lTitleMessage.Location = new System.Drawing.Point(9, 8);
            this.lTitleMessage.Name = "lTitleMessage";
            this.lTitleMessage.Size = new System.Drawing.Size(245, 12);
            this.lTitleMessage.TabIndex = 1;
            this.lTitleMessage.Text = "点击“添加表情”按钮，添加你喜欢的图片。";
            // 
            // lPages
            // 
            this.lPages.AutoSize = true;
            this.lPages.ForeColor = System.Drawing.Color.Blue;
            this.lPages.Location = new System.Drawing.Point(11, 356);
            this.lPages.Name = "lPages";
            this.lPages.Size = new System.Drawing.Size(29, 13);
            this.lPages.TabIndex = 4;
            this.lPages.Text = "N/M";
            // 
            // btnAdd
            // 
            this.btnAdd.AutoArrangementX = true;
            this.btnAdd.AutoSizeToImage = false;
            this.btnAdd.BackColor = System.Drawing.Color.Transparent;
            this.btnAdd.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAdd.BackgroundImage")));
            this.btnAdd.BackgroundImageDisable = ((System.Drawing.Image)(resources.GetObject("btnAdd.BackgroundImageDisable")));
            this.btnAdd.BackgroundImageDown = ((System.Drawing.Image)(resources.GetObject("btnAdd.BackgroundImageDown")));
            this.btnAdd.BackgroundImageHover = ((System.Drawing.Image)(resources.GetObject("btnAdd.BackgroundImageHover")));
            this.btnAdd.ChangeSkin = false;
            this.btnAdd.Location = new System.Drawing.Point(242, 30);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(89, 21);
            this.btnAdd.TabIndex = 3;
            this.btnAdd.Text = "添加表情...";
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.AutoArrangementX = true;
            this.btnDelete.AutoSizeToImage = false;
            this.btnDelete.BackColor = System.Drawing.Color.Transparent;
            this.btnDelete.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnDelete.BackgroundImage")));
            this.btnDelete.BackgroundImageDisable = ((System.Drawing.Image)(resources.GetObject("btnDelete.BackgroundImageDisable")));
            this.btnDelete.BackgroundImageDown = ((System.Drawing.Image)(resources.GetObject("btnDelete.BackgroundImageDown")));
            this.btnDelete.BackgroundImageHover = ((System.Drawing.Image)(resources.GetObject("btnDelete.BackgroundImageHover")));
            this.btnDelete.ChangeSkin = false;
            this.btnDelete.Enabled = false;
            this.btnDelete.Location = new System.Drawing.Point(242, 60);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(89, 21);
            this.btnDelete.TabIndex = 4;
            this.btnDelete.Text = "删除表情...";
            this.btnDelete.UseVisualStyleBackColor = false;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.AutoArrangementX = true;
            this.btnEdit.AutoSizeToImage = false;
            this.btnEdit.BackColor = System.Drawing.Color.Transparent;
            this.btnEdit.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnEdit.BackgroundImage")));
            this.btnEdit.BackgroundImageDisable = ((System.Drawing.Image)(resources.GetObject("btnEdit.BackgroundImageDisable")));
            this.btnEdit.BackgroundImageDown = ((System.Drawing.Image)(resources.GetObject("btnEdit.BackgroundImageDown")));
            this.btnEdit.BackgroundImageHover = ((System.Drawing.Image)(resources.GetObject("btnEdit.BackgroundImageHover")));
            this.btnEdit.ChangeSkin = false;
            this.btnEdit.Enabled = false;
            this.btnEdit.Location = new System.Drawing.Point(242, 90);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(89, 21);
            this.btnEdit.TabIndex = 5;
            this.btnEdit.Text = "编辑...";
            this.btnEdit.UseVisualStyleBackColor = false;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            this.btnEdit.EnabledChanged += new System.EventHandler(this.btnEdit_EnabledChanged);
            // 
            // btnImport
            // 
            this.btnImport.AutoArrangementX = true;
            this.btnImport.AutoSizeToImage = false;
            this.btnImport.BackColor = System.Drawing.Color.Transparent;
            this.btnImport.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnImport.BackgroundImage")));
            this.btnImport.BackgroundImageDisable = ((System.Drawing.Image)(resources.GetObject("btnImport.BackgroundImageDisable")));
            this.btnImport.BackgroundImageDown = ((System.Drawing.Image)(resources.GetObject("btnImport.BackgroundImageDown")));
            this.btnImport.BackgroundImageHover = ((System.Drawing.Image)(resources.GetObject("btnImport.BackgroundImageHover")));
            this.btnImport.ChangeSkin = false;
            this.btnImport.Location = new System.Drawing.Point(242, 120);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(89, 21);
            this.btnImport.TabIndex = 6;
            this.btnImport.Text = "导入表情...";
            this.btnImport.UseVisualStyleBackColor = false;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnExport
            // 
            this.btnExport.AutoArrangementX = true;
            this.btnExport.AutoSizeToImage = false;
            this.btnExport.BackColor = System.Drawing.Color.Transparent;
            this.btnExport.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnExport.BackgroundImage")));
            this.btnExport.BackgroundImageDisable = ((System.Drawing.Image)(resources.GetObject("btnExport.BackgroundImageDisable")));
            this.btnExport.BackgroundImageDown = ((System.Drawing.Image)(resources.GetObject("btnExport.BackgroundImageDown")));
            this.btnExport.BackgroundImageHover = ((System.Drawing.Image)(resources.GetObject("btnExport.BackgroundImageHover")));
            this.btnExport.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnExport.ChangeSkin = false;
            this.btnExport.ContextMenuStrip = this.cmsExport;
            this.btnExport.Image = ((System.Drawing.Image)(resources.GetObject("btnExport.Image")));
            this.btnExport.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnExport.Location = new System.Drawing.Point(242, 150);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(89, 21);
            this.btnExport.TabIndex = 7;
            this.btnExport.Text = "导出表情...";
            this.btnExport.UseVisualStyleBackColor = false;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // cmsExport
            // 
            this.cmsExport.drop_to_down = true;
            this.cmsExport.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiExportSelected,
            this.tsmiExportAll});
            this.cmsExport.Name = "cmsExport";
            this.cmsExport.Size = new System.Drawing.Size(143, 48);
            this.cmsExport.UseMnemonic = true;
            // 
            // tsmiExportSelected
            // 
            this.tsmiExportSelected.Enabled = false;
            this.tsmiExportSelected.Name = "tsmiExportSelected";
            this.tsmiExportSelected.Size = new System.Drawing.Size(142, 22);
            this.tsmiExportSelected.Text = "导出选择表情";
            this.tsmiExportSelected.Click += new System.EventHandler(this.tsmiExportSelected_Click);
            // 
            // tsmiExportAll
            // 
            this.tsmiExportAll.Name = "tsmiExportAll";
            this.tsmiExportAll.Size = new System.Drawing.Size(142, 22);
            this.tsmiExportAll.Text = "导出全部表情";
            this.tsmiExportAll.Click += new System.EventHandler(this.tsmiExportAll_Click);
            // 
            // pbEmotion
            // 
            this.pbEmotion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbEmotion.Location = new System.Drawing.Point(3, 8);
            this.pbEmotion.Name = "pbEmotion";
            this.pbEmotion.Size = new System.Drawing.Size(83, 83);
            this.pbEmotion.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbEmotion.TabIndex = 12;
            this.pbEmotion.TabStop = false;
            // 
            // btnOK
            // 
            this.btnOK.AutoArrangementX = true;
            this.btnOK.AutoSizeToImage = true;
            this.btnOK.BackColor = System.Drawing.Color.Transparent;
            this.btnOK.BackgroundImageDisable = null;
            this.btnOK.BackgroundImageDown = null;
            this.btnOK.BackgroundImageHover = null;
            this.btnOK.ChangeSkin = true;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnOK.Location = new System.Drawing.Point(257, 384);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(77, 27);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // sfdExport
            // 
            this.sfdExport.DefaultExt = "ffl";
            this.sfdExport.Filter = "飞信表情文件*.ffl|*.ffl";
            // 
            // llLastPage
            // 
            this.llLastPage.AutoSize = true;
            this.llLastPage.LinkColor = System.Drawing.Color.Green;
            this.llLastPage.Location = new System.Drawing.Point(121, 356);
            this.llLastPage.Name = "llLastPage";
            this.llLastPage.Size = new System.Drawing.Size(55, 13);
            this.llLastPage.TabIndex = 1;
            this.llLastPage.TabStop = true;
            this.llLastPage.Text = "＜上一页";
            this.llLastPage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llLastPage_LinkClicked);
            // 
            // llNextPage
            // 
            this.llNextPage.AutoSize = true;
            this.llNextPage.LinkColor = System.Drawing.Color.Green;
            this.llNextPage.Location = new System.Drawing.Point(183, 356);
            this.llNextPage.Name = "llNextPage";
            this.llNextPage.Size = new System.Drawing.Size(58, 13);
            this.llNextPage.TabIndex = 2;
            this.llNextPage.TabStop = true;
            this.llNextPage.Text = "下一页 ＞";
            this.llNextPage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llNextPage_LinkClicked);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.upGridView);
            this.panel1.Controls.Add(this.upPicture);
            this.panel1.Controls.Add(this.lTitleMessage);
            this.panel1.Controls.Add(this.btnAdd);
            this.panel1.Controls.Add(this.llNextPage);
            this.panel1.Controls.Add(this.llLastPage);
            this.panel1.Controls.Add(this.btnDelete);
            this.panel1.Controls.Add(this.lPages);
            this.panel1.Controls.Add(this.btnEdit);
            this.panel1.Controls.Add(this.btnImport);
            this.panel1.Controls.Add(this.btnExport);
            this.panel1.Location = new System.Drawing.Point(1, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(338, 376);
            this.panel1.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label1);
            this.panel2.Location = new System.Drawing.Point(259, 251);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(55, 16);
            this.panel2.TabIndex = 15;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(55, 13);
            this.label1.TabIndex = 16;
            this.label1.Text = "表情预览";
            // 
            // upGridView
            // 
            this.upGridView.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(212)))), ((int)(((byte)(222)))));
            this.upGridView.BorderInsideColor = System.Drawing.Color.White;
            this.upGridView.BorderInsideWidth = 1;
            this.upGridView.BorderWidth = 1;
            this.upGridView.Controls.Add(this.dgvCustomEmotionList);
            this.upGridView.Location = new System.Drawing.Point(8, 30);
            this.upGridView.Name = "upGridView";
            this.upGridView.Padding = new System.Windows.Forms.Padding(1);
            this.upGridView.Size = new System.Drawing.Size(229, 323);
            this.upGridView.TabIndex = 0;
            // 
            // upPicture
            // 
            this.upPicture.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(212)))), ((int)(((byte)(222)))));
            this.upPicture.BorderInsideColor = System.Drawing.Color.White;
            this.upPicture.BorderInsideWidth = 1;
            this.upPicture.BorderWidth = 1;
            this.upPicture.Controls.Add(this.pbEmotion);
            this.upPicture.Controls.Add(this.label2);
            this.upPicture.Location = new System.Drawing.Point(242, 259);
            this.upPicture.Name = "upPicture";
            this.upPicture.Padding = new System.Windows.Forms.Padding(3);
            this.upPicture.Size = new System.Drawing.Size(89, 94);
            this.upPicture.TabIndex = 13;
            // 
            // label2
            // 
            this.label2.Dock = System.Windows.Forms.DockStyle.Top;
            this.label2.Location = new System.Drawing.Point(3, 3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(83, 5);
            this.label2.TabIndex = 13;
            // 
            // CustomEmotionManagerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BaseHeight = 441;
            this.BaseWidth = 346;
            this.CancelButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(346, 441);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnOK);
            this.DisplayLocation = new System.Drawing.Point(15, 15);
            this.DisplaySize = new System.Drawing.Size(346, 441);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MinimizeBox = false;
            this.Name = "CustomEmotionManagerForm";
            this.Padding = new System.Windows.Forms.Padding(8);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = AppDictionary.CurrentClientName;
            this.Load += new System.EventHandler(this.CustomEmotionManagerForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CustomEmotionManagerForm_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.dgvCustomEmotionList)).EndInit();
            this.cmsExport.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbEmotion)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.upGridView.ResumeLayout(false);
            this.upPicture.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion


        private DataGridView dgvCustomEmotionList;
        private DataGridViewTextBoxColumn columnImage;
        private DataGridViewTextBoxColumn columnShotCut;
        private DataGridViewTextBoxColumn columnName;

        private Label lTitleMessage;

        private XButton btnAdd, btnDelete, btnEdit, btnImport, btnExport;
        private Label lPages;
        private PictureBox pbEmotion;
        private XButton btnOK;
        private SaveFileDialog sfdExport;
        private menu_widget cmsExport;
        private ToolStripMenuItem tsmiExportSelected, tsmiExportAll;
        private LinkLabel llLastPage;
        private LinkLabel llNextPage;
        private Panel panel1;
        private Panel panel2;
        private UPanel upGridView;
        private UPanel upPicture;
        private Label label2;
        private Label label1;
    }
}
