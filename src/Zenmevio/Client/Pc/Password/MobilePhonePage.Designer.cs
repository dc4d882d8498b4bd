using Zenmevio.Client.Pc.Controls;

namespace Zenmevio.Client.Pc.Password
{
	partial class MobilePhonePage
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
			this.lbSmsKtTip = new Zenmevio.Client.Pc.Controls.XLabel();
			this.pbValiCode = new System.Windows.Forms.PictureBox();
            this.txtValiCode = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.lbValiCode = new Zenmevio.Client.Pc.Controls.XLabel();
			this.pbLoading = new System.Windows.Forms.PictureBox();
            this.lbLoading = new Zenmevio.Client.Pc.Controls.XLabel();
            this.lbMobileNo = new Zenmevio.Client.Pc.Controls.XLabel();
            this.txtMobileNo = new Zenmevio.Client.Pc.Controls.XTextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.linkCertReGet = new System.Windows.Forms.LinkLabel();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			((System.ComponentModel.ISupportInitialize)(this.pbValiCode)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbLoading)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// lbSmsKtTip
			// 

			this.lbSmsKtTip.BorderColor = System.Drawing.Color.Empty;
			this.lbSmsKtTip.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
			this.lbSmsKtTip.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.lbSmsKtTip.Location = new System.Drawing.Point(6, 17);
            this.lbSmsKtTip.Name = "lbSmsKtTip";
			this.lbSmsKtTip.Size = new System.Drawing.Size(362, 80);
			this.lbSmsKtTip.TabIndex = 41;
			this.lbSmsKtTip.UseMnemonic = false;
			// 
			// pbValiCode
			// 
			this.pbValiCode.ErrorImage = null;
			this.pbValiCode.InitialImage = null;
			this.pbValiCode.Location = new System.Drawing.Point(223, 81);
			this.pbValiCode.Name = "pbValiCode";
			this.pbValiCode.Size = new System.Drawing.Size(100, 21);
			this.pbValiCode.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pbValiCode.TabIndex = 33;
			this.pbValiCode.TabStop = false;
			// 
            // txtValiCode
			// 
            this.txtValiCode.BackColor = System.Drawing.Color.White;
			this.txtValiCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtValiCode.EmptyTextTip = "请输入图片中的验证数字";
			this.txtValiCode.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.txtValiCode.Location = new System.Drawing.Point(72, 81);
			this.txtValiCode.MaxLength = 8;
            this.txtValiCode.Name = "txtValiCode";
            this.txtValiCode.Size = new System.Drawing.Size(145, 21);
            this.txtValiCode.TabIndex = 25;
            this.txtValiCode.TipText = null;
			// 
			// lbValiCode
			// 
			this.lbValiCode.AutoSize = true;
			this.lbValiCode.BorderColor = System.Drawing.Color.Empty;
			this.lbValiCode.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
			this.lbValiCode.Font = new System.Drawing.Font("宋体", 9F);
			this.lbValiCode.Location = new System.Drawing.Point(19, 85);
			this.lbValiCode.Name = "lbValiCode";
			this.lbValiCode.Size = new System.Drawing.Size(53, 12);
			this.lbValiCode.TabIndex = 31;
			this.lbValiCode.Text = "验证码：";
			this.lbValiCode.UseMnemonic = false;
			// 
			// pbLoading
			// 
			this.pbLoading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.pbLoading.ErrorImage = null;
			this.pbLoading.InitialImage = null;
			this.pbLoading.Location = new System.Drawing.Point(16, 124);
			this.pbLoading.Name = "pbLoading";
			this.pbLoading.Size = new System.Drawing.Size(50, 52);
			this.pbLoading.TabIndex = 39;
			this.pbLoading.TabStop = false;
			this.pbLoading.Visible = false;
			// 
			// lbLoading
			// 
			this.lbLoading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.lbLoading.BorderColor = System.Drawing.Color.Empty;
			this.lbLoading.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
			this.lbLoading.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.lbLoading.Location = new System.Drawing.Point(72, 124);
			this.lbLoading.Name = "lbLoading";
			this.lbLoading.Size = new System.Drawing.Size(288, 52);
			this.lbLoading.TabIndex = 40;
			this.lbLoading.Text = "正在通过网络获取图形验证码，请稍候！";
			this.lbLoading.UseMnemonic = false;
			this.lbLoading.Visible = false;
			// 
			// lbMobileNo
			// 
			this.lbMobileNo.AutoSize = true;
			this.lbMobileNo.BorderColor = System.Drawing.Color.Empty;
			this.lbMobileNo.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
			this.lbMobileNo.Font = new System.Drawing.Font("宋体", 9F);
			this.lbMobileNo.Location = new System.Drawing.Point(19, 55);
			this.lbMobileNo.Name = "lbMobileNo";
			this.lbMobileNo.Size = new System.Drawing.Size(53, 12);
			this.lbMobileNo.TabIndex = 26;
			this.lbMobileNo.Text = "手机号：";
			this.lbMobileNo.UseMnemonic = false;
			// 
            // txtMobileNo
			// 
            this.txtMobileNo.BackColor = System.Drawing.Color.White;
			this.txtMobileNo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtMobileNo.EmptyTextTip = "请输入蓝鲸通信手机号码";
			this.txtMobileNo.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.txtMobileNo.Location = new System.Drawing.Point(72, 51);
			this.txtMobileNo.MaxLength = 11;
            this.txtMobileNo.Name = "txtMobileNo";
            this.txtMobileNo.Size = new System.Drawing.Size(145, 21);
            this.txtMobileNo.TabIndex = 22;
            this.txtMobileNo.TipText = null;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.linkCertReGet);
			this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.txtMobileNo);
			this.groupBox1.Controls.Add(this.lbMobileNo);
			this.groupBox1.Controls.Add(this.lbLoading);
			this.groupBox1.Controls.Add(this.pbLoading);
            this.groupBox1.Controls.Add(this.txtValiCode);
			this.groupBox1.Controls.Add(this.pbValiCode);
			this.groupBox1.Controls.Add(this.lbValiCode);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(380, 188);
			this.groupBox1.TabIndex = 42;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "PC设置密码";
			// 
			// linkCertReGet
			// 
			this.linkCertReGet.AutoSize = true;
			this.linkCertReGet.Location = new System.Drawing.Point(312, 85);
			this.linkCertReGet.Name = "linkCertReGet";
			this.linkCertReGet.Size = new System.Drawing.Size(53, 12);
			this.linkCertReGet.TabIndex = 42;
			this.linkCertReGet.TabStop = true;
			this.linkCertReGet.Text = "重新获取";
			this.linkCertReGet.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkCertReGet_LinkClicked);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(19, 26);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(317, 12);
			this.label1.TabIndex = 41;
			this.label1.Text = "请输入手机号和验证码，系统将发送确认码到您的手机上。";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.lbSmsKtTip);
			this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox2.Location = new System.Drawing.Point(0, 188);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(380, 112);
			this.groupBox2.TabIndex = 43;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "短信设置密码";
			// 
			// MobilePhonePage
			// 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Name = "MobilePhonePage";
			this.Size = new System.Drawing.Size(380, 300);
			((System.ComponentModel.ISupportInitialize)(this.pbValiCode)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbLoading)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
        XLabel lbSmsKtTip;
        System.Windows.Forms.PictureBox pbValiCode;
        XTextBox txtValiCode;
        XLabel lbValiCode;
        System.Windows.Forms.PictureBox pbLoading;
        XLabel lbLoading;
        XLabel lbMobileNo;
        XTextBox txtMobileNo;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.LinkLabel linkCertReGet;
	}
}
