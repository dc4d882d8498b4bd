namespace Zenmevio.Client.Pc
{
    partial class SendFileToSelfForm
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblSendFileStatus = new System.Windows.Forms.Label();
            this.btnCancel = new Zenmevio.Client.Pc.Controls.XButton();
            this.proSendPercent = new TextProgressBar();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.proSendPercent);
            this.panel1.Controls.Add(this.lblSendFileStatus);
            this.panel1.Location = new System.Drawing.Point(6, 30);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(315, 95);
            this.panel1.TabIndex = 1;
            // 
            // lblSendFileStatus
            // 
            this.lblSendFileStatus.AutoSize = true;
            this.lblSendFileStatus.Location = new System.Drawing.Point(13, 11);
            this.lblSendFileStatus.Name = "lblSendFileStatus";
            this.lblSendFileStatus.Size = new System.Drawing.Size(85, 13);
            this.lblSendFileStatus.TabIndex = 0;
            this.lblSendFileStatus.Text = "发送文件中......";
            // 
            // btnCancel
            // 
            this.btnCancel.AutoArrangementX = true;
            this.btnCancel.AutoSizeToImage = false;
            this.btnCancel.BackColor = System.Drawing.Color.Transparent;
            this.btnCancel.BackgroundImageDisable = null;
            this.btnCancel.BackgroundImageDown = null;
            this.btnCancel.BackgroundImageHover = null;
            this.btnCancel.ChangeSkin = true;
            this.btnCancel.Location = new System.Drawing.Point(131, 131);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(76, 25);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "取消(&N)";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // proSendPercent
            // 
            this.proSendPercent.BackColor = System.Drawing.Color.White;
            this.proSendPercent.ForeColor = System.Drawing.Color.FromArgb(0, 192, 0);
            this.proSendPercent.Location = new System.Drawing.Point(16, 47);
            this.proSendPercent.Name = "proSendPercent";
            this.proSendPercent.Size = new System.Drawing.Size(282, 21);
            this.proSendPercent.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.proSendPercent.TabIndex = 1;
            this.proSendPercent.TextColor = System.Drawing.Color.Black;
            this.proSendPercent.TextFont = new System.Drawing.Font("宋体", 10F);
            this.proSendPercent.Value = 50;
            // 
            // SendFileToSelfForm
            // 
            this.AcceptButton = this.btnCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 163;
            this.BaseWidth = 324;
            this.ClientSize = new System.Drawing.Size(324, 163);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnCancel);
            this.DisplayLocation = new System.Drawing.Point(18, 44);
            this.DisplaySize = new System.Drawing.Size(324, 163);
            this.MinimizeBox = false;
            this.Name = "SendFileToSelfForm";
            this.Padding = new System.Windows.Forms.Padding(6, 31, 19, 8);
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "SendFileToSelfForm";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private TextProgressBar proSendPercent;
        private System.Windows.Forms.Label lblSendFileStatus;
        private Zenmevio.Client.Pc.Controls.XButton btnCancel;
    }
}
