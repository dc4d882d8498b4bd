namespace Zenmevio.Client.Pc.Password
{
  partial class PasswordPage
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
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.lnkRegetSmsValiCode = new System.Windows.Forms.LinkLabel();
      this.label1 = new System.Windows.Forms.Label();
      this.lbValiCodeTip = new Zenmevio.Client.Pc.Controls.XLabel();
      this.lbIDTips = new Zenmevio.Client.Pc.Controls.XLabel();
      this.txtSmsValiCode = new Zenmevio.Client.Pc.Controls.XTextBox();
      this.lbSmsValiCodeNotice = new Zenmevio.Client.Pc.Controls.XLabel();
      this.label3 = new System.Windows.Forms.Label();
      this.txtRePassword = new Zenmevio.Client.Pc.Controls.XTextBox();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.txtPassword = new Zenmevio.Client.Pc.Controls.XTextBox();
      this.lbPass = new Zenmevio.Client.Pc.Controls.XLabel();
      this.lbPasswordTip = new Zenmevio.Client.Pc.Controls.XLabel();
      this.lbRePassword = new Zenmevio.Client.Pc.Controls.XLabel();
      this.groupBox1.SuspendLayout();
      this.groupBox2.SuspendLayout();
      this.SuspendLayout();
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.lnkRegetSmsValiCode);
      this.groupBox1.Controls.Add(this.label1);
      this.groupBox1.Controls.Add(this.lbValiCodeTip);
      this.groupBox1.Controls.Add(this.lbIDTips);
      this.groupBox1.Controls.Add(this.txtSmsValiCode);
      this.groupBox1.Controls.Add(this.lbSmsValiCodeNotice);
      this.groupBox1.Controls.Add(this.label3);
      this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.groupBox1.Location = new System.Drawing.Point(0, 0);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(380, 164);
      this.groupBox1.TabIndex = 20;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "短信验证码";
      // 
      // lnkRegetSmsValiCode
      // 
      this.lnkRegetSmsValiCode.AutoSize = true;
      this.lnkRegetSmsValiCode.Location = new System.Drawing.Point(201, 116);
      this.lnkRegetSmsValiCode.Name = "lnkRegetSmsValiCode";
      this.lnkRegetSmsValiCode.Size = new System.Drawing.Size(101, 12);
      this.lnkRegetSmsValiCode.TabIndex = 6;
      this.lnkRegetSmsValiCode.TabStop = true;
      this.lnkRegetSmsValiCode.Text = "请点击这里重试！";
      this.lnkRegetSmsValiCode.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRegetSmsValiCode_LinkClicked);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(20, 58);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(77, 12);
      this.label1.TabIndex = 7;
      this.label1.Text = "短信验证码：";
      // 
      // lbValiCodeTip
      // 
      this.lbValiCodeTip.BorderColor = System.Drawing.Color.Empty;
      this.lbValiCodeTip.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
      this.lbValiCodeTip.Location = new System.Drawing.Point(20, 26);
      this.lbValiCodeTip.Name = "lbValiCodeTip";
      this.lbValiCodeTip.Size = new System.Drawing.Size(331, 17);
      this.lbValiCodeTip.TabIndex = 2;
      this.lbValiCodeTip.Text = "飞信已经将短信验证码发送到手机“{0}”";
      this.lbValiCodeTip.UseMnemonic = false;
      // 
      // lbIDTips
      // 
      this.lbIDTips.AutoSize = true;
      this.lbIDTips.BorderColor = System.Drawing.Color.Empty;
      this.lbIDTips.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
      this.lbIDTips.Location = new System.Drawing.Point(-41, 39);
      this.lbIDTips.Name = "lbIDTips";
      this.lbIDTips.Size = new System.Drawing.Size(0, 12);
      this.lbIDTips.TabIndex = 3;
      this.lbIDTips.UseMnemonic = false;
      // 
      // txtSmsValiCode
      // 
      this.txtSmsValiCode.BackColor = System.Drawing.Color.White;
      this.txtSmsValiCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtSmsValiCode.EmptyTextTip = "";
      this.txtSmsValiCode.EmptyTextTipColor = System.Drawing.Color.DarkGray;
      this.txtSmsValiCode.Location = new System.Drawing.Point(103, 56);
      this.txtSmsValiCode.MaxLength = 8;
      this.txtSmsValiCode.Name = "txtSmsValiCode";
      this.txtSmsValiCode.Size = new System.Drawing.Size(216, 21);
      this.txtSmsValiCode.TabIndex = 4;
      this.txtSmsValiCode.TipText = null;
      // 
      // lbSmsValiCodeNotice
      // 
      this.lbSmsValiCodeNotice.BorderColor = System.Drawing.Color.Empty;
      this.lbSmsValiCodeNotice.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
      this.lbSmsValiCodeNotice.Location = new System.Drawing.Point(20, 85);
      this.lbSmsValiCodeNotice.Name = "lbSmsValiCodeNotice";
      this.lbSmsValiCodeNotice.Size = new System.Drawing.Size(331, 19);
      this.lbSmsValiCodeNotice.TabIndex = 5;
      this.lbSmsValiCodeNotice.Text = "注意：短信可能由于网络等原因有一些延迟，请稍等．．．";
      this.lbSmsValiCodeNotice.UseMnemonic = false;
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(20, 116);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(185, 12);
      this.label3.TabIndex = 8;
      this.label3.Text = "如果您在一分钟内没有收到短信，";
      // 
      // txtRePassword
      // 
      this.txtRePassword.BackColor = System.Drawing.Color.White;
      this.txtRePassword.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtRePassword.EmptyTextTip = "";
      this.txtRePassword.EmptyTextTipColor = System.Drawing.Color.DarkGray;
      this.txtRePassword.Location = new System.Drawing.Point(91, 57);
      this.txtRePassword.MaxLength = 16;
      this.txtRePassword.Name = "txtRePassword";
      this.txtRePassword.ShortcutsEnabled = false;
      this.txtRePassword.Size = new System.Drawing.Size(175, 21);
      this.txtRePassword.TabIndex = 12;
      this.txtRePassword.TipText = null;
      this.txtRePassword.UseSystemPasswordChar = true;
      // 
      // groupBox2
      // 
      this.groupBox2.Controls.Add(this.txtPassword);
      this.groupBox2.Controls.Add(this.lbPass);
      this.groupBox2.Controls.Add(this.lbPasswordTip);
      this.groupBox2.Controls.Add(this.txtRePassword);
      this.groupBox2.Controls.Add(this.lbRePassword);
      this.groupBox2.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.groupBox2.Location = new System.Drawing.Point(0, 164);
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.Size = new System.Drawing.Size(380, 136);
      this.groupBox2.TabIndex = 21;
      this.groupBox2.TabStop = false;
      this.groupBox2.Text = "设置密码";
      // 
      // txtPassword
      // 
      this.txtPassword.BackColor = System.Drawing.Color.White;
      this.txtPassword.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtPassword.EmptyTextTip = "";
      this.txtPassword.EmptyTextTipColor = System.Drawing.Color.DarkGray;
      this.txtPassword.Location = new System.Drawing.Point(91, 30);
      this.txtPassword.MaxLength = 16;
      this.txtPassword.Name = "txtPassword";
      this.txtPassword.ShortcutsEnabled = false;
      this.txtPassword.Size = new System.Drawing.Size(175, 21);
      this.txtPassword.TabIndex = 10;
      this.txtPassword.TipText = null;
      this.txtPassword.UseSystemPasswordChar = true;
      // 
      // lbPass
      // 
      this.lbPass.AutoSize = true;
      this.lbPass.BorderColor = System.Drawing.Color.Empty;
      this.lbPass.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
      this.lbPass.Location = new System.Drawing.Point(20, 32);
      this.lbPass.Name = "lbPass";
      this.lbPass.Size = new System.Drawing.Size(65, 12);
      this.lbPass.TabIndex = 9;
      this.lbPass.Text = "输入密码：";
      this.lbPass.UseMnemonic = false;
      // 
      // lbPasswordTip
      // 
      this.lbPasswordTip.BorderColor = System.Drawing.Color.Empty;
      this.lbPasswordTip.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
      this.lbPasswordTip.ForeColor = System.Drawing.Color.Red;
      this.lbPasswordTip.Location = new System.Drawing.Point(20, 86);
      this.lbPasswordTip.Name = "lbPasswordTip";
      this.lbPasswordTip.Size = new System.Drawing.Size(282, 38);
      this.lbPasswordTip.TabIndex = 13;
      this.lbPasswordTip.Text = "lbPasswordTip";
      this.lbPasswordTip.UseMnemonic = false;
      // 
      // lbRePassword
      // 
      this.lbRePassword.AutoSize = true;
      this.lbRePassword.BorderColor = System.Drawing.Color.Empty;
      this.lbRePassword.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
      this.lbRePassword.Location = new System.Drawing.Point(20, 59);
      this.lbRePassword.Name = "lbRePassword";
      this.lbRePassword.Size = new System.Drawing.Size(65, 12);
      this.lbRePassword.TabIndex = 11;
      this.lbRePassword.Text = "确认密码：";
      this.lbRePassword.UseMnemonic = false;
      // 
      // PasswordPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.groupBox2);
      this.Name = "PasswordPage";
      this.Size = new System.Drawing.Size(380, 300);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.groupBox2.ResumeLayout(false);
      this.groupBox2.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion
  }
}
