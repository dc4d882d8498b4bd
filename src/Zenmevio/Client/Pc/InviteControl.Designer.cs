namespace Zenmevio.Client.Pc
{
    partial class InviteControl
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

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.xSplitContainer = new Zenmevio.Client.Pc.Controls.XSplitContainer();
            this.pnlOnlyForBorderShit = new System.Windows.Forms.Panel();
            this.lblNoneContacts = new System.Windows.Forms.Label();
            this.treeContacts = new Zenmevio.Client.Pc.BizControls.BuddySelectionTree();
            this.toolbarSearch = new Zenmevio.Client.Pc.Controls.BListControlToolbar();
            this.lblMessage = new System.Windows.Forms.Label();
            this.pnlAddMobileBook = new System.Windows.Forms.Panel();
            this.btnAddMobileBook = new Zenmevio.Client.Pc.Controls.XButton();
            this.txtMobileNo = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.flowPanlContacts = new System.Windows.Forms.FlowLayoutPanel();
            this.lblSelectInfo = new System.Windows.Forms.Label();
            this.menuDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.menuOperation = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
            this.xSplitContainer.Panel1.SuspendLayout();
            this.xSplitContainer.Panel2.SuspendLayout();
            this.xSplitContainer.SuspendLayout();
            this.pnlOnlyForBorderShit.SuspendLayout();
            this.pnlAddMobileBook.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.menuOperation.SuspendLayout();
            this.SuspendLayout();
            // 
            // xSplitContainer
            // 
            this.xSplitContainer.BackColor = System.Drawing.Color.Transparent;
            this.xSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.xSplitContainer.Name = "xSplitContainer";
            this.xSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // xSplitContainer.Panel1
            // 
            this.xSplitContainer.Panel1.BackColor = System.Drawing.Color.Transparent;
            this.xSplitContainer.Panel1.Controls.Add(this.pnlOnlyForBorderShit);
            this.xSplitContainer.Panel1.Controls.Add(this.toolbarSearch);
            this.xSplitContainer.Panel1.Controls.Add(this.lblMessage);
            this.xSplitContainer.Panel1.Controls.Add(this.pnlAddMobileBook);
            this.xSplitContainer.Panel1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.xSplitContainer.Panel1MinSize = 125;
            // 
            // xSplitContainer.Panel2
            // 
            this.xSplitContainer.Panel2.BackColor = System.Drawing.Color.Transparent;
            this.xSplitContainer.Panel2.Controls.Add(this.panel1);
            this.xSplitContainer.Panel2.Controls.Add(this.lblSelectInfo);
            this.xSplitContainer.Panel2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.xSplitContainer.Panel2MinSize = 125;
            this.xSplitContainer.Size = new System.Drawing.Size(269, 382);
            this.xSplitContainer.SplitterDistance = 200;
            this.xSplitContainer.TabIndex = 5;
            // 
            // pnlOnlyForBorderShit
            // 
            this.pnlOnlyForBorderShit.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(202)))), ((int)(((byte)(212)))), ((int)(((byte)(222)))));
            this.pnlOnlyForBorderShit.Controls.Add(this.lblNoneContacts);
            this.pnlOnlyForBorderShit.Controls.Add(this.treeContacts);
            this.pnlOnlyForBorderShit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlOnlyForBorderShit.Location = new System.Drawing.Point(0, 109);
            this.pnlOnlyForBorderShit.Name = "pnlOnlyForBorderShit";
            this.pnlOnlyForBorderShit.Padding = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.pnlOnlyForBorderShit.Size = new System.Drawing.Size(269, 91);
            this.pnlOnlyForBorderShit.TabIndex = 5;
            // 
            // lblNoneContacts
            // 
            this.lblNoneContacts.AutoSize = true;
            this.lblNoneContacts.BackColor = System.Drawing.Color.White;
            this.lblNoneContacts.Location = new System.Drawing.Point(4, 6);
            this.lblNoneContacts.Name = "lblNoneContacts";
            this.lblNoneContacts.Size = new System.Drawing.Size(125, 12);
            this.lblNoneContacts.TabIndex = 2;
            this.lblNoneContacts.Text = "没有符合您条件的好友";
            this.lblNoneContacts.Visible = false;
            // 
            // treeContacts
            // 
            this.treeContacts.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeContacts.ContactShowMode = Zenmevio.Client.Pc.BizControls.ShowMode.normal;
            this.treeContacts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeContacts.FullRowSelect = true;
            this.treeContacts.HideSelection = false;
            this.treeContacts.Indent = 20;
            this.treeContacts.ItemHeight = 20;
            this.treeContacts.Location = new System.Drawing.Point(1, 0);
            this.treeContacts.Name = "treeContacts";
            this.treeContacts.PaintSelected = true;
            this.treeContacts.SelectBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(131)))), ((int)(((byte)(150)))), ((int)(((byte)(195)))));
            this.treeContacts.SelectedNode = null;
            this.treeContacts.SelectionColor = System.Drawing.Color.BlueViolet;
            this.treeContacts.ShowPlusMinus = false;
            this.treeContacts.Size = new System.Drawing.Size(267, 90);
            this.treeContacts.Sorted = true;
            this.treeContacts.TabIndex = 1;
            // 
            // toolbarSearch
            // 
            this.toolbarSearch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(202)))), ((int)(((byte)(212)))), ((int)(((byte)(222)))));
            this.toolbarSearch.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolbarSearch.DropDownMenu = null;
            this.toolbarSearch.Location = new System.Drawing.Point(0, 88);
            this.toolbarSearch.Name = "toolbarSearch";
            this.toolbarSearch.ShowDisplayModeBar = false;
            this.toolbarSearch.SimpleMode = true;
            this.toolbarSearch.Size = new System.Drawing.Size(269, 21);
            this.toolbarSearch.TabIndex = 0;
            this.toolbarSearch.TipText = "请输入昵称、姓名、手机号、飞信号等查找联系人";
            this.toolbarSearch.TipTextClear = "清除输入内容";
            this.toolbarSearch.TipTextContectList = "联系人头像显示方式";
            this.toolbarSearch.TipTextDisplayMode = "";
            this.toolbarSearch.TipTextMagnifier = "请输入昵称、姓名、手机号、飞信号等查找联系人";
            this.toolbarSearch.TipTextMenu = "好友列表显示方式";
            this.toolbarSearch.TrackbarMenu = null;
            // 
            // lblMessage
            // 
            this.lblMessage.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblMessage.Location = new System.Drawing.Point(0, 58);
            this.lblMessage.Margin = new System.Windows.Forms.Padding(0);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Padding = new System.Windows.Forms.Padding(1);
            this.lblMessage.Size = new System.Drawing.Size(269, 30);
            this.lblMessage.TabIndex = 4;
            this.lblMessage.Text = "Message";
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlAddMobileBook
            // 
            this.pnlAddMobileBook.Controls.Add(this.btnAddMobileBook);
            this.pnlAddMobileBook.Controls.Add(this.txtMobileNo);
            this.pnlAddMobileBook.Controls.Add(this.label1);
            this.pnlAddMobileBook.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlAddMobileBook.Location = new System.Drawing.Point(0, 0);
            this.pnlAddMobileBook.Name = "pnlAddMobileBook";
            this.pnlAddMobileBook.Size = new System.Drawing.Size(269, 58);
            this.pnlAddMobileBook.TabIndex = 6;
            this.pnlAddMobileBook.Visible = false;
            // 
            // btnAddMobileBook
            // 
            this.btnAddMobileBook.AutoArrangementX = true;
            this.btnAddMobileBook.AutoSizeToImage = false;
            this.btnAddMobileBook.BackColor = System.Drawing.Color.Transparent;
            this.btnAddMobileBook.BackgroundImageDisable = null;
            this.btnAddMobileBook.BackgroundImageDown = null;
            this.btnAddMobileBook.BackgroundImageHover = null;
            this.btnAddMobileBook.ChangeSkin = true;
            this.btnAddMobileBook.Location = new System.Drawing.Point(191, 33);
            this.btnAddMobileBook.Name = "btnAddMobileBook";
            this.btnAddMobileBook.Size = new System.Drawing.Size(75, 21);
            this.btnAddMobileBook.TabIndex = 9;
            this.btnAddMobileBook.Text = "添加";
            this.btnAddMobileBook.UseVisualStyleBackColor = false;
            this.btnAddMobileBook.Click += new System.EventHandler(this.btnAddMobileBook_Click);
            // 
            // txtMobileNo
            // 
            this.txtMobileNo.BackColor = System.Drawing.Color.White;
            this.txtMobileNo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtMobileNo.EmptyTextTip = "输入手机号码";
            this.txtMobileNo.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.txtMobileNo.Location = new System.Drawing.Point(5, 35);
            this.txtMobileNo.MaxLength = 11;
            this.txtMobileNo.Name = "txtMobileNo";
            this.txtMobileNo.Size = new System.Drawing.Size(180, 21);
            this.txtMobileNo.TabIndex = 8;
            this.txtMobileNo.TipText = null;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(137, 12);
            this.label1.TabIndex = 7;
            this.label1.Text = "输入手机号码添加收信人";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(202)))), ((int)(((byte)(212)))), ((int)(((byte)(222)))));
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 20);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(1);
            this.panel1.Size = new System.Drawing.Size(269, 158);
            this.panel1.TabIndex = 3;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.Controls.Add(this.flowPanlContacts);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(1, 1);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(3, 3, 0, 0);
            this.panel2.Size = new System.Drawing.Size(267, 156);
            this.panel2.TabIndex = 0;
            // 
            // flowPanlContacts
            // 
            this.flowPanlContacts.AutoScroll = true;
            this.flowPanlContacts.BackColor = System.Drawing.Color.White;
            this.flowPanlContacts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowPanlContacts.Location = new System.Drawing.Point(3, 3);
            this.flowPanlContacts.Name = "flowPanlContacts";
            this.flowPanlContacts.Size = new System.Drawing.Size(264, 153);
            this.flowPanlContacts.TabIndex = 2;
            this.flowPanlContacts.TabStop = true;
            this.flowPanlContacts.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.flowPanlContacts_PreviewKeyDown);
            // 
            // lblSelectInfo
            // 
            this.lblSelectInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblSelectInfo.Location = new System.Drawing.Point(0, 0);
            this.lblSelectInfo.Margin = new System.Windows.Forms.Padding(0);
            this.lblSelectInfo.Name = "lblSelectInfo";
            this.lblSelectInfo.Size = new System.Drawing.Size(269, 20);
            this.lblSelectInfo.TabIndex = 2;
            this.lblSelectInfo.Text = "已选中[{0}]人,还能再邀请{0}人";
            this.lblSelectInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // menuDelete
            // 
            this.menuDelete.Name = "menuDelete";
            this.menuDelete.Size = new System.Drawing.Size(100, 22);
            this.menuDelete.Text = "删除";
            this.menuDelete.Click += new System.EventHandler(this.menuDelete_Click);
            // 
            // menuOperation
            // 
            this.menuOperation.drop_to_down = true;
            this.menuOperation.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuDelete});
            this.menuOperation.Name = "menuOperation";
            this.menuOperation.OwnerObject = null;
            this.menuOperation.Size = new System.Drawing.Size(101, 26);
            this.menuOperation.UseMnemonic = true;
            // 
            // InviteControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.xSplitContainer);
            this.Name = "InviteControl";
            this.Size = new System.Drawing.Size(269, 382);
            this.xSplitContainer.Panel1.ResumeLayout(false);
            this.xSplitContainer.Panel2.ResumeLayout(false);
            this.xSplitContainer.ResumeLayout(false);
            this.pnlOnlyForBorderShit.ResumeLayout(false);
            this.pnlOnlyForBorderShit.PerformLayout();
            this.pnlAddMobileBook.ResumeLayout(false);
            this.pnlAddMobileBook.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.menuOperation.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private BizControls.BuddySelectionTree treeContacts;
        private System.Windows.Forms.ToolStripMenuItem menuDelete;
        private System.Windows.Forms.FlowLayoutPanel flowPanlContacts;

        private Controls.XSplitContainer xSplitContainer;

        private Controls.BListControlToolbar toolbarSearch;
        private Controls.XTextBox txtSearch;
 
        private BizControls.menu_widget menuOperation;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.Label lblSelectInfo;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel pnlOnlyForBorderShit;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label lblNoneContacts;
        private System.Windows.Forms.Panel pnlAddMobileBook;
        private System.Windows.Forms.Label label1;
        private Controls.XTextBox txtMobileNo;
        private Zenmevio.Client.Pc.Controls.XButton btnAddMobileBook;
    }
}
