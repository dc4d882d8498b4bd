namespace Zenmevio.Client.Pc
{
    partial class WeakPswWarningMessageBox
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
            this.llbChangePsw.Click -= this.llbChangePsw_Click;
            this.llbSmsDetail.Click -= this.llbSmsDetail_Click;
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
            this.btnCancel = new Zenmevio.Client.Pc.Controls.XButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.llbChangePsw = new System.Windows.Forms.LinkLabel();
            this.lbBtnsDesc = new System.Windows.Forms.Label();
            this.lbMsg = new System.Windows.Forms.Label();
            this.pbInfoImage = new System.Windows.Forms.PictureBox();
            this.llbSmsDetail = new System.Windows.Forms.LinkLabel();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbInfoImage)).BeginInit();
            this.SuspendLayout();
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
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(220, 187);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(73, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "关闭";
            this.btnCancel.UseVisualStyleBackColor = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.llbChangePsw);
            this.panel1.Controls.Add(this.lbBtnsDesc);
            this.panel1.Controls.Add(this.lbMsg);
            this.panel1.Controls.Add(this.pbInfoImage);
            this.panel1.Location = new System.Drawing.Point(5, 24);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(335, 128);
            this.panel1.TabIndex = 0;
            // 
            // llbChangePsw
            // 
            this.llbChangePsw.AutoSize = true;
            this.llbChangePsw.Location = new System.Drawing.Point(222, 84);
            this.llbChangePsw.Name = "llbChangePsw";
            this.llbChangePsw.Size = new System.Drawing.Size(55, 13);
            this.llbChangePsw.TabIndex = 6;
            this.llbChangePsw.TabStop = true;
            this.llbChangePsw.Text = "修改密码";
            // 
            // lbBtnsDesc
            // 
            this.lbBtnsDesc.Location = new System.Drawing.Point(66, 59);
            this.lbBtnsDesc.Name = "lbBtnsDesc";
            this.lbBtnsDesc.Size = new System.Drawing.Size(266, 54);
            this.lbBtnsDesc.TabIndex = 5;
            this.lbBtnsDesc.Text = "说明：直接短信允许您给好友之外的联系人发短信（0.1元/条）。为防止盗号给您带来损失，请加强您的密码强度后再使用。";
            // 
            // lbMsg
            // 
            this.lbMsg.Location = new System.Drawing.Point(66, 7);
            this.lbMsg.Name = "lbMsg";
            this.lbMsg.Size = new System.Drawing.Size(269, 40);
            this.lbMsg.TabIndex = 4;
            this.lbMsg.Text = "对不起，由于您的密码过于简单，目前暂时无法使用直接短信功能。";
            this.lbMsg.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pbInfoImage
            // 
            this.pbInfoImage.Location = new System.Drawing.Point(12, 13);
            this.pbInfoImage.Name = "pbInfoImage";
            this.pbInfoImage.Size = new System.Drawing.Size(48, 48);
            this.pbInfoImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbInfoImage.TabIndex = 3;
            this.pbInfoImage.TabStop = false;
            // 
            // llbSmsDetail
            // 
            this.llbSmsDetail.LinkColor = System.Drawing.Color.White;
            this.llbSmsDetail.Location = new System.Drawing.Point(8, 156);
            this.llbSmsDetail.Name = "llbSmsDetail";
            this.llbSmsDetail.Size = new System.Drawing.Size(103, 13);
            this.llbSmsDetail.TabIndex = 2;
            this.llbSmsDetail.TabStop = true;
            this.llbSmsDetail.Text = "直接短信资费详情";
            // 
            // WeakPswWarningMessageBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 780;
            this.BaseWidth = 434;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(434, 780);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.llbSmsDetail);
            this.DisplayLocation = new System.Drawing.Point(18, 38);
            this.DisplaySize = new System.Drawing.Size(434, 780);
            this.MinimizeBox = false;
            this.Name = "WeakPswWarningMessageBox";
            this.Padding = new System.Windows.Forms.Padding(6, 24, 19, 8);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Fetion 2010";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbInfoImage)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion 

        private Zenmevio.Client.Pc.Controls.XButton btnCancel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox pbInfoImage;
        private System.Windows.Forms.Label lbBtnsDesc;
        private System.Windows.Forms.Label lbMsg;
        private System.Windows.Forms.LinkLabel llbChangePsw;
        private System.Windows.Forms.LinkLabel llbSmsDetail;

    }
}
