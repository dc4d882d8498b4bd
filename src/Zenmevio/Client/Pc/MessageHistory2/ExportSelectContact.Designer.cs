namespace Zenmevio.Client.Pc.MessageHistory2
{
    partial class ExportSelectContact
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportSelectContact));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.treeContacts = new System.Windows.Forms.TreeView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("微软雅黑", 10F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(7, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(173, 19);
            this.label1.TabIndex = 0;
            this.label1.Text = "Fetion2010历史记录导出";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(25, 42);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(149, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = "请选择您要导出的历史记录";
            // 
            // treeContacts
            // 
            this.treeContacts.CheckBoxes = true;
            this.treeContacts.ImageIndex = 0;
            this.treeContacts.ImageList = this.imageList;
            this.treeContacts.Indent = 20;
            this.treeContacts.ItemHeight = 20;
            this.treeContacts.Location = new System.Drawing.Point(25, 62);
            this.treeContacts.Name = "treeContacts";
            this.treeContacts.SelectedImageIndex = 0;
            this.treeContacts.Size = new System.Drawing.Size(331, 207);
            this.treeContacts.TabIndex = 0;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "NewFolderHS");
            this.imageList.Images.SetKeyName(1, "OpenfolderHS");
            this.imageList.Images.SetKeyName(2, "Search");
            this.imageList.Images.SetKeyName(3, "SMS");
            this.imageList.Images.SetKeyName(4, "ForceSMS");
            this.imageList.Images.SetKeyName(5, "up");
            this.imageList.Images.SetKeyName(6, "down");
            this.imageList.Images.SetKeyName(7, "Default");
            this.imageList.Images.SetKeyName(8, "IM");
            this.imageList.Images.SetKeyName(9, "SendFile");
            this.imageList.Images.SetKeyName(10, "Group");
            this.imageList.Images.SetKeyName(11, "Contact");
            this.imageList.Images.SetKeyName(12, "System");
            this.imageList.Images.SetKeyName(13, "Myself");
            this.imageList.Images.SetKeyName(14, "File");
            this.imageList.Images.SetKeyName(15, "AddBuddy");
            this.imageList.Images.SetKeyName(16, "Player");
            this.imageList.Images.SetKeyName(17, "InviteJoinGroup");
            this.imageList.Images.SetKeyName(18, "PhoneBookContact");
            this.imageList.Images.SetKeyName(19, "DirectSMSFolder");
            // 
            // ExportSelectContact
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Controls.Add(this.treeContacts);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "ExportSelectContact";
            this.Size = new System.Drawing.Size(393, 316);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TreeView treeContacts;
        private System.Windows.Forms.ImageList imageList;
    }
}
