namespace Zenmevio.Client.Pc.ImportExport.ImportAddressBook
{
    partial class AdrBookStep2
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
            this.xLabInfo = new Zenmevio.Client.Pc.Controls.XLabel();
            this.xLabel2 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.rbReplace = new System.Windows.Forms.RadioButton();
            this.rbDuplicate = new System.Windows.Forms.RadioButton();
            this.rbiIgnore = new System.Windows.Forms.RadioButton();
            this.panelProgress = new System.Windows.Forms.Panel();
            this.xLabel5 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.dataGridView1 = new DataGridViewEx();
            this.panelProgress.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // xLabInfo
            // 
            this.xLabInfo.AutoSize = true;
            this.xLabInfo.BorderColor = System.Drawing.Color.Empty;
            this.xLabInfo.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabInfo.Location = new System.Drawing.Point(35, 31);
            this.xLabInfo.Name = "xLabInfo";
            this.xLabInfo.Size = new System.Drawing.Size(371, 12);
            this.xLabInfo.TabIndex = 0;
            this.xLabInfo.Text = "已读取100位联系人的联系信息，其中50位联系人在通讯录中已存在。";
            this.xLabInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // xLabel2
            // 
            this.xLabel2.AutoSize = true;
            this.xLabel2.BorderColor = System.Drawing.Color.Empty;
            this.xLabel2.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel2.Location = new System.Drawing.Point(35, 56);
            this.xLabel2.Name = "xLabel2";
            this.xLabel2.Size = new System.Drawing.Size(89, 12);
            this.xLabel2.TabIndex = 1;
            this.xLabel2.Text = "重复的联系人：";
            this.xLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rbReplace
            // 
            this.rbReplace.AutoSize = true;
            this.rbReplace.Checked = true;
            this.rbReplace.Location = new System.Drawing.Point(35, 195);
            this.rbReplace.Name = "rbReplace";
            this.rbReplace.Size = new System.Drawing.Size(215, 16);
            this.rbReplace.TabIndex = 3;
            this.rbReplace.TabStop = true;
            this.rbReplace.Text = "用导入的联系人字段覆盖重复的字段";
            this.rbReplace.UseVisualStyleBackColor = true;
            // 
            // rbDuplicate
            // 
            this.rbDuplicate.AutoSize = true;
            this.rbDuplicate.Location = new System.Drawing.Point(35, 217);
            this.rbDuplicate.Name = "rbDuplicate";
            this.rbDuplicate.Size = new System.Drawing.Size(143, 16);
            this.rbDuplicate.TabIndex = 4;
            this.rbDuplicate.Text = "允许创建重复的联系人";
            this.rbDuplicate.UseVisualStyleBackColor = true;
            // 
            // rbiIgnore
            // 
            this.rbiIgnore.AutoSize = true;
            this.rbiIgnore.Location = new System.Drawing.Point(35, 239);
            this.rbiIgnore.Name = "rbiIgnore";
            this.rbiIgnore.Size = new System.Drawing.Size(131, 16);
            this.rbiIgnore.TabIndex = 5;
            this.rbiIgnore.Text = "不导入重复的联系人";
            this.rbiIgnore.UseVisualStyleBackColor = true;
            // 
            // panelProgress
            // 
            this.panelProgress.Controls.Add(this.xLabel5);
            this.panelProgress.Controls.Add(this.progressBar1);
            this.panelProgress.Location = new System.Drawing.Point(35, 66);
            this.panelProgress.Name = "panelProgress";
            this.panelProgress.Size = new System.Drawing.Size(360, 134);
            this.panelProgress.TabIndex = 10;
            // 
            // xLabel5
            // 
            this.xLabel5.AutoSize = true;
            this.xLabel5.BorderColor = System.Drawing.Color.Empty;
            this.xLabel5.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel5.Location = new System.Drawing.Point(104, 54);
            this.xLabel5.Name = "xLabel5";
            this.xLabel5.Size = new System.Drawing.Size(71, 12);
            this.xLabel5.TabIndex = 1;
            this.xLabel5.Text = "正在导入...";
            this.xLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(70, 86);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(215, 21);
            this.progressBar1.TabIndex = 0;
            // 
            // dataGridView1
            // 
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Location = new System.Drawing.Point(35, 77);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowTemplate.Height = 23;
            this.dataGridView1.Size = new System.Drawing.Size(360, 111);
            this.dataGridView1.TabIndex = 11;
            this.dataGridView1.TabStop = false;
            // 
            // AdrBookStep2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.panelProgress);
            this.Controls.Add(this.rbiIgnore);
            this.Controls.Add(this.rbDuplicate);
            this.Controls.Add(this.rbReplace);
            this.Controls.Add(this.xLabel2);
            this.Controls.Add(this.xLabInfo);
            this.Name = "AdrBookStep2";
            this.Size = new System.Drawing.Size(452, 293);
            this.panelProgress.ResumeLayout(false);
            this.panelProgress.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Controls.XLabel xLabInfo;
        private Controls.XLabel xLabel2;
        private System.Windows.Forms.RadioButton rbReplace;
        private System.Windows.Forms.RadioButton rbDuplicate;
        private System.Windows.Forms.RadioButton rbiIgnore;
        private System.Windows.Forms.Panel panelProgress;
        private System.Windows.Forms.ProgressBar progressBar1;
        private Controls.XLabel xLabel5;
        private DataGridViewEx dataGridView1;



    }
}
