namespace Zenmevio.Client.Pc
{
    partial class MultiIVRForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel panel1;
        private Zenmevio.Client.Pc.Controls.XButton btnCancel;
        private Zenmevio.Client.Pc.Controls.XButton btnStart;
        private Zenmevio.Client.Pc.Controls.XLabel label2;
        private Zenmevio.Client.Pc.Controls.XLabel lblBeInviteUsers;
        private Zenmevio.Client.Pc.Controls.XLabel label1;
        private IVRListBox lstContacts;
        private Zenmevio.Client.Pc.BizControls.DisplayPortrait PicOwner;
        private Zenmevio.Client.Pc.Controls.XButton btnClose;
        private Zenmevio.Client.Pc.Controls.XLabel lblInviteInfo;
        private Zenmevio.Client.Pc.Controls.XLabel lblCurrentUser;
        private System.Windows.Forms.LinkLabel linkChargeInfo;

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

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiIVRForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblCurrentUser = new Zenmevio.Client.Pc.Controls.XLabel();
            this.lblInviteInfo = new Zenmevio.Client.Pc.Controls.XLabel();
            this.label2 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.lblBeInviteUsers = new Zenmevio.Client.Pc.Controls.XLabel();
            this.label1 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.lstContacts = new IVRListBox();
            this.PicOwner = new Zenmevio.Client.Pc.BizControls.DisplayPortrait();
            this.btnClose = new Zenmevio.Client.Pc.Controls.XButton();
            this.btnCancel = new Zenmevio.Client.Pc.Controls.XButton();
            this.btnStart = new Zenmevio.Client.Pc.Controls.XButton();
            this.linkChargeInfo = new System.Windows.Forms.LinkLabel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.linkChargeInfo);
            this.panel1.Controls.Add(this.lblCurrentUser);
            this.panel1.Controls.Add(this.lblInviteInfo);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.lblBeInviteUsers);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.lstContacts);
            this.panel1.Controls.Add(this.PicOwner);
            this.panel1.Location = new System.Drawing.Point(4, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(584, 416);
            this.panel1.TabIndex = 0;
            // 
            // lblCurrentUser
            // 
            this.lblCurrentUser.AutoEllipsis = true;
            this.lblCurrentUser.BorderColor = System.Drawing.Color.Empty;
            this.lblCurrentUser.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lblCurrentUser.ForeColor = System.Drawing.Color.Blue;
            this.lblCurrentUser.Location = new System.Drawing.Point(137, 18);
            this.lblCurrentUser.Name = "lblCurrentUser";
            this.lblCurrentUser.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.lblCurrentUser.Size = new System.Drawing.Size(280, 16);
            this.lblCurrentUser.TabIndex = 23;
            this.lblCurrentUser.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblInviteInfo
            // 
            this.lblInviteInfo.AutoEllipsis = true;
            this.lblInviteInfo.BorderColor = System.Drawing.Color.Empty;
            this.lblInviteInfo.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lblInviteInfo.Location = new System.Drawing.Point(137, 46);
            this.lblInviteInfo.Name = "lblInviteInfo";
            this.lblInviteInfo.Size = new System.Drawing.Size(280, 40);
            this.lblInviteInfo.TabIndex = 21;
            this.lblInviteInfo.Text = "您正在发起飞信语聊，请等待对方接受邀请。";
            this.lblInviteInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.BorderColor = System.Drawing.Color.Empty;
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.label2.Location = new System.Drawing.Point(15, 400);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(550, 2);
            this.label2.TabIndex = 6;
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblBeInviteUsers
            // 
            this.lblBeInviteUsers.AutoSize = true;
            this.lblBeInviteUsers.BorderColor = System.Drawing.Color.Empty;
            this.lblBeInviteUsers.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lblBeInviteUsers.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblBeInviteUsers.ForeColor = System.Drawing.Color.Blue;
            this.lblBeInviteUsers.Location = new System.Drawing.Point(15, 156);
            this.lblBeInviteUsers.Name = "lblBeInviteUsers";
            this.lblBeInviteUsers.Size = new System.Drawing.Size(55, 15);
            this.lblBeInviteUsers.TabIndex = 3;
            this.lblBeInviteUsers.Text = "被邀请者";
            this.lblBeInviteUsers.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.BorderColor = System.Drawing.Color.Empty;
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label1.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.label1.Location = new System.Drawing.Point(76, 163);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(490, 2);
            this.label1.TabIndex = 4;
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lstContacts
            // 
            this.lstContacts.BackColor = System.Drawing.Color.White;
            this.lstContacts.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lstContacts.CancelDescription = "取消邀请";
            this.lstContacts.CancelImage = null;
            this.lstContacts.DisableColor = System.Drawing.Color.FromArgb(164, 170, 220);
            this.lstContacts.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.lstContacts.FormattingEnabled = true;
            this.lstContacts.IVRItemHeight = 80;
            this.lstContacts.LnkFont = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lstContacts.Location = new System.Drawing.Point(30, 188);
            this.lstContacts.MoodPhraseColor = System.Drawing.Color.FromArgb(164, 170, 220);
            this.lstContacts.MoodPhraseFont = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lstContacts.Name = "lstContacts";
            this.lstContacts.SeperatorHeight = 1;
            this.lstContacts.ShowOneLine = false;
            this.lstContacts.Size = new System.Drawing.Size(535, 195);
            this.lstContacts.TabIndex = 5;
            this.lstContacts.TabStop = false;
            // 
            // PicOwner
            // 
            this.PicOwner.BackColor = System.Drawing.Color.White;
            this.PicOwner.BorderColor = System.Drawing.Color.FromArgb(164, 170, 220);
            this.PicOwner.Image = ((System.Drawing.Image)(resources.GetObject("PicOwner.Image")));
            this.PicOwner.Location = new System.Drawing.Point(14, 13);
            this.PicOwner.Name = "PicOwner";
            this.PicOwner.Size = new System.Drawing.Size(118, 118);
            this.PicOwner.TabIndex = 0;
            this.PicOwner.TabStop = false;
            this.PicOwner.ToolTipText = "";
            this.PicOwner.VIPIcon = null;
            this.PicOwner.Click += new System.EventHandler(this.PicOwner_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnClose.AutoArrangementX = true;
            this.btnClose.AutoSizeToImage = false;
            this.btnClose.BackColor = System.Drawing.Color.Transparent;
            this.btnClose.BackgroundImageDisable = null;
            this.btnClose.BackgroundImageDown = null;
            this.btnClose.BackgroundImageHover = null;
            this.btnClose.ChangeSkin = true;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(495, 426);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(84, 23);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "关闭";
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Visible = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnCancel.AutoArrangementX = true;
            this.btnCancel.AutoSizeToImage = false;
            this.btnCancel.BackColor = System.Drawing.Color.Transparent;
            this.btnCancel.BackgroundImageDisable = null;
            this.btnCancel.BackgroundImageDown = null;
            this.btnCancel.BackgroundImageHover = null;
            this.btnCancel.ChangeSkin = true;
            this.btnCancel.Location = new System.Drawing.Point(427, 455);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(151, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "取消通话";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnStart
            // 
            this.btnStart.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnStart.AutoArrangementX = true;
            this.btnStart.AutoSizeToImage = false;
            this.btnStart.BackColor = System.Drawing.Color.Transparent;
            this.btnStart.BackgroundImageDisable = null;
            this.btnStart.BackgroundImageDown = null;
            this.btnStart.BackgroundImageHover = null;
            this.btnStart.ChangeSkin = true;
            this.btnStart.Location = new System.Drawing.Point(240, 455);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(170, 23);
            this.btnStart.TabIndex = 0;
            this.btnStart.Text = "开始通话 (60秒后将自动开始)";
            this.btnStart.UseVisualStyleBackColor = false;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // linkChargeInfo
            // 
            this.linkChargeInfo.AutoSize = true;
            this.linkChargeInfo.Location = new System.Drawing.Point(138, 106);
            this.linkChargeInfo.Name = "linkChargeInfo";
            this.linkChargeInfo.Size = new System.Drawing.Size(103, 13);
            this.linkChargeInfo.TabIndex = 24;
            this.linkChargeInfo.TabStop = true;
            this.linkChargeInfo.Text = "飞信语聊资费说明";
            this.linkChargeInfo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkChargeInfo_LinkClicked);
            // 
            // MultiIVRForm
            // 
            this.AcceptButton = this.btnStart;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 826;
            this.BaseWidth = 619;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(619, 826);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnStart);
            this.DisplayLocation = new System.Drawing.Point(18, 38);
            this.DisplaySize = new System.Drawing.Size(619, 826);
            this.Name = "MultiIVRForm";
            this.Padding = new System.Windows.Forms.Padding(4);
            this.Text = "飞信语聊";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
