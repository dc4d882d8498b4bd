namespace Zenmevio.Client.Pc
{
    partial class UrlOperateFrm
    {
        private System.ComponentModel.IContainer components = null;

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
            this.labOpenLink = new System.Windows.Forms.Label();
            this.labCopyLink = new System.Windows.Forms.Label();
            this.labReport = new System.Windows.Forms.Label();
            this.labMemo = new System.Windows.Forms.Label();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.labCopyBlackUrl = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // labOpenLink
            // 
            this.labOpenLink.AutoSize = true;
            this.labOpenLink.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labOpenLink.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labOpenLink.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.labOpenLink.Location = new System.Drawing.Point(12, 9);
            this.labOpenLink.Name = "labOpenLink";
            this.labOpenLink.Size = new System.Drawing.Size(53, 12);
            this.labOpenLink.TabIndex = 0;
            this.labOpenLink.Text = "打开链接";
            this.labOpenLink.Click += new System.EventHandler(this.labOpenLink_Click);
            // 
            // labCopyLink
            // 
            this.labCopyLink.AutoSize = true;
            this.labCopyLink.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labCopyLink.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labCopyLink.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.labCopyLink.Location = new System.Drawing.Point(94, 9);
            this.labCopyLink.Name = "labCopyLink";
            this.labCopyLink.Size = new System.Drawing.Size(29, 12);
            this.labCopyLink.TabIndex = 1;
            this.labCopyLink.Text = "复制";
            this.labCopyLink.Click += new System.EventHandler(this.labCopyLink_Click);
            // 
            // labReport
            // 
            this.labReport.AutoSize = true;
            this.labReport.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labReport.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labReport.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.labReport.Location = new System.Drawing.Point(151, 9);
            this.labReport.Name = "labReport";
            this.labReport.Size = new System.Drawing.Size(29, 12);
            this.labReport.TabIndex = 2;
            this.labReport.Text = "举报";
            this.labReport.Click += new System.EventHandler(this.labReport_Click);
            // 
            // labMemo
            // 
            this.labMemo.AutoSize = true;
            this.labMemo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labMemo.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labMemo.Location = new System.Drawing.Point(50, 31);
            this.labMemo.Name = "labMemo";
            this.labMemo.Size = new System.Drawing.Size(173, 24);
            this.labMemo.TabIndex = 3;
            this.labMemo.Text = "飞信无法确认此链接的安全性，\r\n建议您只打开来源可靠的网址。\r\n";
            // 
            // pictureBox
            // 
            this.pictureBox.Location = new System.Drawing.Point(12, 26);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(32, 32);
            this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox.TabIndex = 4;
            this.pictureBox.TabStop = false;
            // 
            // labCopyBlackUrl
            // 
            this.labCopyBlackUrl.AutoSize = true;
            this.labCopyBlackUrl.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labCopyBlackUrl.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labCopyBlackUrl.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.labCopyBlackUrl.Location = new System.Drawing.Point(199, 9);
            this.labCopyBlackUrl.Name = "labCopyBlackUrl";
            this.labCopyBlackUrl.Size = new System.Drawing.Size(53, 12);
            this.labCopyBlackUrl.TabIndex = 5;
            this.labCopyBlackUrl.Text = "复制链接";
            this.labCopyBlackUrl.Click += new System.EventHandler(this.labCopyBlackUrl_Click);
            // 
            // UrlOperateFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(255, 73);
            this.Controls.Add(this.labCopyBlackUrl);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.labMemo);
            this.Controls.Add(this.labReport);
            this.Controls.Add(this.labCopyLink);
            this.Controls.Add(this.labOpenLink);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "UrlOperateFrm";
            this.Text = "UrlOperateFrm";
            this.Load += new System.EventHandler(this.UrlOperateFrm_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.UrlOperateFrm_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label labCopyLink;
        private System.Windows.Forms.Label labReport;
        private System.Windows.Forms.Label labMemo;
        private System.Windows.Forms.PictureBox pictureBox;
        private System.Windows.Forms.Label labOpenLink;
        private System.Windows.Forms.Label labCopyBlackUrl;
    }
}
