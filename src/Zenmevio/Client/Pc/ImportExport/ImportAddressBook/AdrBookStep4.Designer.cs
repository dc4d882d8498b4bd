namespace  Zenmevio.Client.Pc.ImportExport.ImportAddressBook
{
    partial class AdrBookStep4
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Zenmevio.Client.Pc.Controls.XLabel xLabel1;
        private System.Windows.Forms.ListView listView1;
        private Zenmevio.Client.Pc.Controls.XLabel xlabError;
        private System.Windows.Forms.ColumnHeader columnHeader_name;
        private System.Windows.Forms.ColumnHeader columnHeader_telephone;
        private System.Windows.Forms.ColumnHeader columnHeader_company;
        private System.Windows.Forms.PictureBox pictureBox1;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdrBookStep4));
            this.xLabel1 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader_name = new System.Windows.Forms.ColumnHeader();
            this.columnHeader_telephone = new System.Windows.Forms.ColumnHeader();
            this.columnHeader_company = new System.Windows.Forms.ColumnHeader();
            this.xlabError = new Zenmevio.Client.Pc.Controls.XLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // xLabel1
            // 
            this.xLabel1.AutoSize = true;
            this.xLabel1.BorderColor = System.Drawing.Color.Empty;
            this.xLabel1.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel1.Location = new System.Drawing.Point(42, 30);
            this.xLabel1.Name = "xLabel1";
            this.xLabel1.Size = new System.Drawing.Size(125, 12);
            this.xLabel1.TabIndex = 0;
            this.xLabel1.Text = "如下联系人导入失败。";
            this.xLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader_name,
            this.columnHeader_telephone,
            this.columnHeader_company});
            this.listView1.Location = new System.Drawing.Point(39, 58);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(374, 149);
            this.listView1.TabIndex = 1;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader_name
            // 
            this.columnHeader_name.Text = "姓名";
            this.columnHeader_name.Width = 100;
            // 
            // columnHeader_telephone
            // 
            this.columnHeader_telephone.Text = "手机";
            this.columnHeader_telephone.Width = 150;
            // 
            // columnHeader_company
            // 
            this.columnHeader_company.Text = "公司";
            // 
            // xlabError
            // 
            this.xlabError.AutoSize = true;
            this.xlabError.BorderColor = System.Drawing.Color.Empty;
            this.xlabError.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xlabError.Location = new System.Drawing.Point(39, 232);
            this.xlabError.Name = "xlabError";
            this.xlabError.Size = new System.Drawing.Size(197, 12);
            this.xlabError.TabIndex = 2;
            this.xlabError.Text = "失败原因：超出通讯录联系人上限。";
            this.xlabError.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(1, 18);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(38, 35);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 4;
            this.pictureBox1.TabStop = false;
            // 
            // AdrBookStep4
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.xlabError);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.xLabel1);
            this.Name = "AdrBookStep4";
            this.Size = new System.Drawing.Size(452, 293);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
