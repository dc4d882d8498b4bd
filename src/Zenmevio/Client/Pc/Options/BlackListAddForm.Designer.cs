namespace Zenmevio.Client.Pc.Options
{
    partial class BlackListAddForm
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lNickName = new System.Windows.Forms.Label();
            this.linkLabelDetail = new System.Windows.Forms.LinkLabel();
            this.tbSid = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.tbMobile = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.rbSID = new System.Windows.Forms.RadioButton();
            this.rbMobile = new System.Windows.Forms.RadioButton();
            this.xbOK = new Zenmevio.Client.Pc.Controls.XButton();
            this.xbCancel = new Zenmevio.Client.Pc.Controls.XButton();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(291, 197);
            this.panel1.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Controls.Add(this.tbSid);
            this.groupBox1.Controls.Add(this.tbMobile);
            this.groupBox1.Controls.Add(this.rbSID);
            this.groupBox1.Controls.Add(this.rbMobile);
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(285, 179);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.Color.Transparent;
            this.groupBox2.Controls.Add(this.lNickName);
            this.groupBox2.Controls.Add(this.linkLabelDetail);
            this.groupBox2.Location = new System.Drawing.Point(0, 101);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(285, 78);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "联系人信息";
            // 
            // lNickName
            // 
            this.lNickName.AutoEllipsis = true;
            this.lNickName.Location = new System.Drawing.Point(81, 23);
            this.lNickName.Name = "lNickName";
            this.lNickName.Size = new System.Drawing.Size(184, 13);
            this.lNickName.TabIndex = 31;
            this.lNickName.Text = "昵称：";
            // 
            // linkLabelDetail
            // 
            this.linkLabelDetail.AutoSize = true;
            this.linkLabelDetail.LinkColor = System.Drawing.Color.Green;
            this.linkLabelDetail.Location = new System.Drawing.Point(81, 49);
            this.linkLabelDetail.Name = "linkLabelDetail";
            this.linkLabelDetail.Size = new System.Drawing.Size(55, 13);
            this.linkLabelDetail.TabIndex = 30;
            this.linkLabelDetail.TabStop = true;
            this.linkLabelDetail.Text = "查看资料";
            this.linkLabelDetail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelDetail_LinkClicked);
            // 
            // tbSid
            // 
            this.tbSid.BackColor = System.Drawing.Color.White;
            this.tbSid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbSid.EmptyTextTip = "请输入飞信号";
            this.tbSid.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.tbSid.Enabled = false;
            this.tbSid.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.tbSid.Location = new System.Drawing.Point(83, 55);
            this.tbSid.MaxLength = 9;
            this.tbSid.Name = "tbSid";
            this.tbSid.Size = new System.Drawing.Size(167, 20);
            this.tbSid.TabIndex = 4;
            this.tbSid.TipText = null;
            this.tbSid.TextChanged += new System.EventHandler(this.tbSid_TextChanged);
            // 
            // tbMobile
            // 
            this.tbMobile.BackColor = System.Drawing.Color.White;
            this.tbMobile.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbMobile.EmptyTextTip = "请输入手机号";
            this.tbMobile.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.tbMobile.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.tbMobile.Location = new System.Drawing.Point(83, 22);
            this.tbMobile.MaxLength = 11;
            this.tbMobile.Name = "tbMobile";
            this.tbMobile.Size = new System.Drawing.Size(167, 20);
            this.tbMobile.TabIndex = 3;
            this.tbMobile.TipText = null;
            this.tbMobile.TextChanged += new System.EventHandler(this.tbMobile_TextChanged);
            // 
            // rbSID
            // 
            this.rbSID.AutoSize = true;
            this.rbSID.Location = new System.Drawing.Point(6, 55);
            this.rbSID.Name = "rbSID";
            this.rbSID.Size = new System.Drawing.Size(73, 17);
            this.rbSID.TabIndex = 1;
            this.rbSID.Text = "飞信号：";
            this.rbSID.UseVisualStyleBackColor = true;
            this.rbSID.CheckedChanged += new System.EventHandler(this.rbSID_CheckedChanged);
            // 
            // rbMobile
            // 
            this.rbMobile.AutoSize = true;
            this.rbMobile.Checked = true;
            this.rbMobile.Location = new System.Drawing.Point(6, 22);
            this.rbMobile.Name = "rbMobile";
            this.rbMobile.Size = new System.Drawing.Size(73, 17);
            this.rbMobile.TabIndex = 0;
            this.rbMobile.TabStop = true;
            this.rbMobile.Text = "手机号：";
            this.rbMobile.UseVisualStyleBackColor = true;
            this.rbMobile.CheckedChanged += new System.EventHandler(this.rbMobile_CheckedChanged);
            // 
            // xbOK
            // 
            this.xbOK.AutoArrangementX = true;
            this.xbOK.AutoSizeToImage = false;
            this.xbOK.BackColor = System.Drawing.Color.Transparent;
            this.xbOK.BackgroundImageDisable = null;
            this.xbOK.BackgroundImageDown = null;
            this.xbOK.BackgroundImageHover = null;
            this.xbOK.ChangeSkin = true;
            this.xbOK.Location = new System.Drawing.Point(117, 203);
            this.xbOK.Name = "xbOK";
            this.xbOK.Size = new System.Drawing.Size(75, 23);
            this.xbOK.TabIndex = 5;
            this.xbOK.Text = "确定";
            this.xbOK.UseVisualStyleBackColor = false;
            this.xbOK.Click += new System.EventHandler(this.xbOK_Click);
            // 
            // xbCancel
            // 
            this.xbCancel.AutoArrangementX = true;
            this.xbCancel.AutoSizeToImage = false;
            this.xbCancel.BackColor = System.Drawing.Color.Transparent;
            this.xbCancel.BackgroundImageDisable = null;
            this.xbCancel.BackgroundImageDown = null;
            this.xbCancel.BackgroundImageHover = null;
            this.xbCancel.ChangeSkin = true;
            this.xbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.xbCancel.Location = new System.Drawing.Point(198, 203);
            this.xbCancel.Name = "xbCancel";
            this.xbCancel.Size = new System.Drawing.Size(75, 23);
            this.xbCancel.TabIndex = 6;
            this.xbCancel.Text = "取消";
            this.xbCancel.UseVisualStyleBackColor = false;
            this.xbCancel.Click += new System.EventHandler(this.xbCancel_Click);
            // 
            // BlackListAddForm
            // 
            this.AcceptButton = this.xbOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Background = null;
            this.BaseHeight = 370;
            this.BaseWidth = 299;
            this.CancelButton = this.xbCancel;
            this.ClientSize = new System.Drawing.Size(299, 370);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.xbCancel);
            this.Controls.Add(xbOK);
            this.DisplayLocation = new System.Drawing.Point(18, 38);
            this.DisplaySize = new System.Drawing.Size(299, 370);
            this.Name = "BlackListAddForm";
            this.Padding = new System.Windows.Forms.Padding(1, 22, 13, 4);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "添加黑名单";
            this.Load += new System.EventHandler(this.BlackListAddForm_Load);
            this.panel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rbSID;
        private System.Windows.Forms.RadioButton rbMobile;
        private Zenmevio.Client.Pc.Controls.XTextBox tbSid;
        private Zenmevio.Client.Pc.Controls.XTextBox tbMobile;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.LinkLabel linkLabelDetail;
        private System.Windows.Forms.Label lNickName;
        private Zenmevio.Client.Pc.Controls.XButton xbOK;
        private Zenmevio.Client.Pc.Controls.XButton xbCancel;
    }
}
