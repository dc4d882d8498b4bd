namespace Zenmevio.Client.Pc.Provsion2 {
    partial class CompactProfile {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompactProfile));
            this.lbNickName = new Zenmevio.Client.Pc.Controls.XLabel();
            this.lbSex = new Zenmevio.Client.Pc.Controls.XLabel();
            this.txtNickName = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.btnDetailProfile = new Zenmevio.Client.Pc.Controls.XButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.linkBindMobilEmail = new Zenmevio.Client.Pc.Options.MobileEmailLinkControl();
            this.comboBoxGender = new Zenmevio.Client.Pc.Controls.XComboBox();
            this.xBtnProtrait = new Zenmevio.Client.Pc.Controls.XButton();
            this.xpbProtrait = new Zenmevio.Client.Pc.BizControls.DisplayPortrait();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbNickName
            // 
            this.lbNickName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbNickName.AutoSize = true;
            this.lbNickName.BorderColor = System.Drawing.Color.Empty;
            this.lbNickName.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lbNickName.Location = new System.Drawing.Point(77, 201);
            this.lbNickName.Name = "lbNickName";
            this.lbNickName.Size = new System.Drawing.Size(41, 12);
            this.lbNickName.TabIndex = 3;
            this.lbNickName.Text = "昵称：";
            this.lbNickName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbNickName.UseMnemonic = false;
            // 
            // lbSex
            // 
            this.lbSex.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbSex.AutoSize = true;
            this.lbSex.BorderColor = System.Drawing.Color.Empty;
            this.lbSex.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lbSex.Location = new System.Drawing.Point(77, 231);
            this.lbSex.Name = "lbSex";
            this.lbSex.Size = new System.Drawing.Size(41, 12);
            this.lbSex.TabIndex = 5;
            this.lbSex.Text = "性别：";
            this.lbSex.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbSex.UseMnemonic = false;
            // 
            // txtNickName
            // 
            this.txtNickName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtNickName.BackColor = System.Drawing.Color.White;
            this.txtNickName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtNickName.EmptyTextTip = "";
            this.txtNickName.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.txtNickName.Location = new System.Drawing.Point(124, 197);
            this.txtNickName.MaxLength = 64;
            this.txtNickName.Name = "txtNickName";
            this.txtNickName.Size = new System.Drawing.Size(102, 21);
            this.txtNickName.TabIndex = 1;
            this.txtNickName.TipText = null;
            // 
            // btnDetailProfile
            // 
            this.btnDetailProfile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDetailProfile.AutoArrangementX = true;
            this.btnDetailProfile.AutoSizeToImage = false;
            this.btnDetailProfile.BackColor = System.Drawing.Color.Transparent;
            this.btnDetailProfile.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnDetailProfile.BackgroundImage")));
            this.btnDetailProfile.BackgroundImageDisable = ((System.Drawing.Image)(resources.GetObject("btnDetailProfile.BackgroundImageDisable")));
            this.btnDetailProfile.BackgroundImageDown = ((System.Drawing.Image)(resources.GetObject("btnDetailProfile.BackgroundImageDown")));
            this.btnDetailProfile.BackgroundImageHover = ((System.Drawing.Image)(resources.GetObject("btnDetailProfile.BackgroundImageHover")));
            this.btnDetailProfile.ChangeSkin = false;
            this.btnDetailProfile.Location = new System.Drawing.Point(232, 228);
            this.btnDetailProfile.Name = "btnDetailProfile";
            this.btnDetailProfile.Size = new System.Drawing.Size(83, 21);
            this.btnDetailProfile.TabIndex = 3;
            this.btnDetailProfile.Text = "设置更多…";
            this.btnDetailProfile.UseVisualStyleBackColor = false;
            this.btnDetailProfile.Click += new System.EventHandler(this.btnDetailProfile_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.linkBindMobilEmail);
            this.groupBox1.Controls.Add(this.comboBoxGender);
            this.groupBox1.Controls.Add(this.xBtnProtrait);
            this.groupBox1.Controls.Add(this.xpbProtrait);
            this.groupBox1.Controls.Add(this.lbNickName);
            this.groupBox1.Controls.Add(this.lbSex);
            this.groupBox1.Controls.Add(this.txtNickName);
            this.groupBox1.Controls.Add(this.btnDetailProfile);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(393, 316);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "设置个人资料";
            // 
            // linkBindMobilEmail
            // 
            this.linkBindMobilEmail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.linkBindMobilEmail.AutoSize = true;
            this.linkBindMobilEmail.Location = new System.Drawing.Point(232, 252);
            this.linkBindMobilEmail.Name = "linkBindMobilEmail";
            this.linkBindMobilEmail.Size = new System.Drawing.Size(71, 12);
            this.linkBindMobilEmail.TabIndex = 0;
            this.linkBindMobilEmail.TabStop = true;
            this.linkBindMobilEmail.Text = "绑定139邮箱";
            // 
            // comboBoxGender
            // 
            this.comboBoxGender.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.comboBoxGender.BackColor = System.Drawing.Color.White;
            this.comboBoxGender.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxGender.EmptyTextTip = "";
            this.comboBoxGender.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.comboBoxGender.FormattingEnabled = true;
            this.comboBoxGender.Items.AddRange(new object[] {
            "男",
            "女",
            "保密"});
            this.comboBoxGender.Location = new System.Drawing.Point(124, 228);
            this.comboBoxGender.MaxDropDownItems = 3;
            this.comboBoxGender.MaxLength = 1;
            this.comboBoxGender.Name = "comboBoxGender";
            this.comboBoxGender.Size = new System.Drawing.Size(102, 20);
            this.comboBoxGender.TabIndex = 2;
            // 
            // xBtnProtrait
            // 
            this.xBtnProtrait.AutoArrangementX = true;
            this.xBtnProtrait.AutoSizeToImage = false;
            this.xBtnProtrait.BackColor = System.Drawing.Color.Transparent;
            this.xBtnProtrait.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("xBtnProtrait.BackgroundImage")));
            this.xBtnProtrait.BackgroundImageDisable = ((System.Drawing.Image)(resources.GetObject("xBtnProtrait.BackgroundImageDisable")));
            this.xBtnProtrait.BackgroundImageDown = ((System.Drawing.Image)(resources.GetObject("xBtnProtrait.BackgroundImageDown")));
            this.xBtnProtrait.BackgroundImageHover = ((System.Drawing.Image)(resources.GetObject("xBtnProtrait.BackgroundImageHover")));
            this.xBtnProtrait.ChangeSkin = false;
            this.xBtnProtrait.Location = new System.Drawing.Point(232, 128);
            this.xBtnProtrait.Name = "xBtnProtrait";
            this.xBtnProtrait.Size = new System.Drawing.Size(75, 21);
            this.xBtnProtrait.TabIndex = 0;
            this.xBtnProtrait.Text = "更改头像...";
            this.xBtnProtrait.UseVisualStyleBackColor = false;
            this.xBtnProtrait.Click += new System.EventHandler(this.xBtnProtrait_Click);
            // 
            // xpbProtrait
            // 
            this.xpbProtrait.BackColor = System.Drawing.Color.White;
            this.xpbProtrait.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(170)))), ((int)(((byte)(220)))));
            this.xpbProtrait.Image = ((System.Drawing.Image)(resources.GetObject("xpbProtrait.Image")));
            this.xpbProtrait.Location = new System.Drawing.Point(124, 52);
            this.xpbProtrait.Name = "xpbProtrait";
            this.xpbProtrait.ShowSecondBorder = false;
            this.xpbProtrait.Size = new System.Drawing.Size(102, 102);
            this.xpbProtrait.TabIndex = 14;
            this.xpbProtrait.ToolTipText = "";
            this.xpbProtrait.Click += new System.EventHandler(this.xpbProtrait_Click);
            // 
            // CompactProfile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "CompactProfile";
            this.Size = new System.Drawing.Size(393, 316);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private Controls.XLabel lbNickName;
        private Controls.XLabel lbSex;
        private Pc.Controls.XButton btnDetailProfile;
        private Pc.Controls.XTextBox txtNickName;
        private System.Windows.Forms.GroupBox groupBox1;
        private BizControls.DisplayPortrait xpbProtrait;
        private Controls.XButton xBtnProtrait;
        private Pc.Controls.XComboBox comboBoxGender;
        private Pc.Options.MobileEmailLinkControl linkBindMobilEmail;

    }
}
