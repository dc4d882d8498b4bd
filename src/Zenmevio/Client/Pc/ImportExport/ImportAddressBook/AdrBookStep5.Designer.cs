namespace  Zenmevio.Client.Pc.ImportExport.ImportAddressBook
{
    partial class AdrBookStep5
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Zenmevio.Client.Pc.Controls.XLabel xLabel1;
        private Zenmevio.Client.Pc.Controls.XLabel xlabInfo;
        private Zenmevio.Client.Pc.Controls.XLabel xLabel2;
        private DataGridViewEx dataGridView1;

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
            this.xLabel1 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.xlabInfo = new Zenmevio.Client.Pc.Controls.XLabel();
            this.xLabel2 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.dataGridView1 = new Zenmevio.Client.Pc.DataGridViewEx();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // xLabel1
            // 
            this.xLabel1.AutoSize = true;
            this.xLabel1.BorderColor = System.Drawing.Color.Empty;
            this.xLabel1.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel1.Location = new System.Drawing.Point(47, 20);
            this.xLabel1.Name = "xLabel1";
            this.xLabel1.Size = new System.Drawing.Size(65, 12);
            this.xLabel1.TabIndex = 0;
            this.xLabel1.Text = "导入完成。";
            this.xLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // xlabInfo
            // 
            this.xlabInfo.AutoSize = true;
            this.xlabInfo.BorderColor = System.Drawing.Color.Empty;
            this.xlabInfo.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xlabInfo.Location = new System.Drawing.Point(47, 51);
            this.xlabInfo.Name = "xlabInfo";
            this.xlabInfo.Size = new System.Drawing.Size(179, 24);
            this.xlabInfo.TabIndex = 1;
            this.xlabInfo.Text = "导入了{0}位新联系人。\r\n更新了{1}位联系人的联系资料。";
            this.xlabInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // xLabel2
            // 
            this.xLabel2.AutoSize = true;
            this.xLabel2.BorderColor = System.Drawing.Color.Empty;
            this.xLabel2.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel2.Location = new System.Drawing.Point(47, 99);
            this.xLabel2.Name = "xLabel2";
            this.xLabel2.Size = new System.Drawing.Size(125, 12);
            this.xLabel2.TabIndex = 2;
            this.xLabel2.Text = "以下联系人导入失败：";
            this.xLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // dataGridView1
            // 
            this.dataGridView1.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.GridColor = System.Drawing.SystemColors.Window;
            this.dataGridView1.Location = new System.Drawing.Point(49, 127);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowTemplate.Height = 23;
            this.dataGridView1.Size = new System.Drawing.Size(360, 119);
            this.dataGridView1.TabIndex = 4;
            this.dataGridView1.TabStop = false;
            // 
            // AdrBookStep5
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.xLabel2);
            this.Controls.Add(this.xlabInfo);
            this.Controls.Add(this.xLabel1);
            this.Name = "AdrBookStep5";
            this.Size = new System.Drawing.Size(452, 293);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
