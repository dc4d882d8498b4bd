namespace Zenmevio.Client.Pc.MessageHistory2
{
    partial class ExportSelectContext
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
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.rbExportPart = new System.Windows.Forms.RadioButton();
            this.rbExportAll = new System.Windows.Forms.RadioButton();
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
            this.label2.Location = new System.Drawing.Point(25, 69);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(185, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = "请选择您要导出历史记录的内容。";
            // 
            // rbExportPart
            // 
            this.rbExportPart.AutoSize = true;
            this.rbExportPart.Location = new System.Drawing.Point(25, 100);
            this.rbExportPart.Name = "rbExportPart";
            this.rbExportPart.Size = new System.Drawing.Size(119, 16);
            this.rbExportPart.TabIndex = 0;
            this.rbExportPart.Text = "导出部分历史记录";
            this.rbExportPart.UseVisualStyleBackColor = true;
            // 
            // rbExportAll
            // 
            this.rbExportAll.AutoSize = true;
            this.rbExportAll.Checked = true;
            this.rbExportAll.Location = new System.Drawing.Point(25, 122);
            this.rbExportAll.Name = "rbExportAll";
            this.rbExportAll.Size = new System.Drawing.Size(119, 16);
            this.rbExportAll.TabIndex = 1;
            this.rbExportAll.TabStop = true;
            this.rbExportAll.Text = "导出所有历史记录";
            this.rbExportAll.UseVisualStyleBackColor = true;
            // 
            // ExportSelectContext
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Controls.Add(this.rbExportAll);
            this.Controls.Add(this.rbExportPart);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "ExportSelectContext";
            this.Size = new System.Drawing.Size(393, 316);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.RadioButton rbExportPart;
        private System.Windows.Forms.RadioButton rbExportAll;
    }
}
