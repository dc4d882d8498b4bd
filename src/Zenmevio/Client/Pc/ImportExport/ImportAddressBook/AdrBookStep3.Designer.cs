namespace Zenmevio.Client.Pc.ImportExport.ImportAddressBook
{
    partial class AdrBookStep3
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdrBookStep3));
            this.xlbError = new Zenmevio.Client.Pc.Controls.XLabel();
            this.xLabel1 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.xlabDetail = new Zenmevio.Client.Pc.Controls.XLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // xlbError
            // 
            this.xlbError.AutoSize = true;
            this.xlbError.BorderColor = System.Drawing.Color.Empty;
            this.xlbError.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xlbError.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.xlbError.Location = new System.Drawing.Point(43, 42);
            this.xlbError.Name = "xlbError";
            this.xlbError.Size = new System.Drawing.Size(280, 13);
            this.xlbError.TabIndex = 0;
            this.xlbError.Text = "读取联系人信息失败，请返回上一步重新选择。";
            this.xlbError.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // xLabel1
            // 
            this.xLabel1.AutoSize = true;
            this.xLabel1.BorderColor = System.Drawing.Color.Empty;
            this.xLabel1.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel1.Location = new System.Drawing.Point(43, 78);
            this.xLabel1.Name = "xLabel1";
            this.xLabel1.Size = new System.Drawing.Size(67, 13);
            this.xLabel1.TabIndex = 1;
            this.xLabel1.Text = "错误原因：";
            this.xLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // xlabDetail
            // 
            this.xlabDetail.AutoSize = true;
            this.xlabDetail.BorderColor = System.Drawing.Color.Empty;
            this.xlabDetail.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xlabDetail.Location = new System.Drawing.Point(109, 78);
            this.xlabDetail.Name = "xlabDetail";
            this.xlabDetail.Size = new System.Drawing.Size(79, 13);
            this.xlabDetail.TabIndex = 2;
            this.xlabDetail.Text = "详细错误原因";
            this.xlabDetail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(3, 27);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(42, 60);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 4;
            this.pictureBox1.TabStop = false;
            // 
            // AdrBookStep3
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.xlabDetail);
            this.Controls.Add(this.xLabel1);
            this.Controls.Add(this.xlbError);
            this.Name = "AdrBookStep3";
            this.Size = new System.Drawing.Size(452, 317);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Controls.XLabel xlbError;
        private Controls.XLabel xLabel1;
        private Controls.XLabel xlabDetail;
        private System.Windows.Forms.PictureBox pictureBox1;
    }
}
