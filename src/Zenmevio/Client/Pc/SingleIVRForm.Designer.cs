namespace Zenmevio.Client.Pc
{
    partial class SingleIVRForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SingleIVRForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBoxError = new System.Windows.Forms.PictureBox();
            this.lblStatus = new Zenmevio.Client.Pc.Controls.XLabel();
            this.picWait = new System.Windows.Forms.PictureBox();
            this.lblContact = new Zenmevio.Client.Pc.Controls.XLabel();
            this.lblCurrentUser = new Zenmevio.Client.Pc.Controls.XLabel();
            this.lblInviteInfo = new Zenmevio.Client.Pc.Controls.XLabel();
            this.label1 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.PicOwner = new Zenmevio.Client.Pc.BizControls.DisplayPortrait();
            this.picContact = new Zenmevio.Client.Pc.BizControls.DisplayPortrait();
            this.btnClose = new Zenmevio.Client.Pc.Controls.XButton();
            this.btnCancel = new Zenmevio.Client.Pc.Controls.XButton();
            this.linkChargeInfo = new System.Windows.Forms.LinkLabel();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxError)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picWait)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.linkChargeInfo);
            this.panel1.Controls.Add(this.pictureBoxError);
            this.panel1.Controls.Add(this.lblStatus);
            this.panel1.Controls.Add(this.picWait);
            this.panel1.Controls.Add(this.lblContact);
            this.panel1.Controls.Add(this.lblCurrentUser);
            this.panel1.Controls.Add(this.lblInviteInfo);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.PicOwner);
            this.panel1.Controls.Add(this.picContact);
            this.panel1.Location = new System.Drawing.Point(5, 33);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(536, 284);
            this.panel1.TabIndex = 0;
            // 
            // pictureBoxError
            // 
            this.pictureBoxError.Location = new System.Drawing.Point(149, 222);
            this.pictureBoxError.Name = "pictureBoxError";
            this.pictureBoxError.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxError.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxError.TabIndex = 20;
            this.pictureBoxError.TabStop = false;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.BorderColor = System.Drawing.Color.Empty;
            this.lblStatus.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lblStatus.Location = new System.Drawing.Point(172, 229);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(52, 13);
            this.lblStatus.TabIndex = 6;
            this.lblStatus.Text = "邀请中...";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // picWait
            // 
            this.picWait.Location = new System.Drawing.Point(133, 215);
            this.picWait.Name = "picWait";
            this.picWait.Size = new System.Drawing.Size(36, 36);
            this.picWait.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picWait.TabIndex = 18;
            this.picWait.TabStop = false;
            // 
            // lblContact
            // 
            this.lblContact.AutoEllipsis = true;
            this.lblContact.BorderColor = System.Drawing.Color.Empty;
            this.lblContact.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lblContact.Location = new System.Drawing.Point(133, 187);
            this.lblContact.Name = "lblContact";
            this.lblContact.Size = new System.Drawing.Size(272, 23);
            this.lblContact.TabIndex = 5;
            this.lblContact.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCurrentUser
            // 
            this.lblCurrentUser.AutoEllipsis = true;
            this.lblCurrentUser.BorderColor = System.Drawing.Color.Empty;
            this.lblCurrentUser.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lblCurrentUser.Location = new System.Drawing.Point(133, 24);
            this.lblCurrentUser.Name = "lblCurrentUser";
            this.lblCurrentUser.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.lblCurrentUser.Size = new System.Drawing.Size(272, 16);
            this.lblCurrentUser.TabIndex = 1;
            this.lblCurrentUser.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblInviteInfo
            // 
            this.lblInviteInfo.AutoEllipsis = true;
            this.lblInviteInfo.BorderColor = System.Drawing.Color.Empty;
            this.lblInviteInfo.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lblInviteInfo.Location = new System.Drawing.Point(133, 48);
            this.lblInviteInfo.Name = "lblInviteInfo";
            this.lblInviteInfo.Size = new System.Drawing.Size(272, 59);
            this.lblInviteInfo.TabIndex = 2;
            this.lblInviteInfo.Text = "您正在发起飞信语聊，请等待对方接受邀请。";
            this.lblInviteInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInviteInfo.UseMnemonic = false;
            // 
            // label1
            // 
            this.label1.BorderColor = System.Drawing.Color.Empty;
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label1.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.label1.Location = new System.Drawing.Point(11, 142);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(515, 2);
            this.label1.TabIndex = 3;
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // PicOwner
            // 
            this.PicOwner.BackColor = System.Drawing.Color.White;
            this.PicOwner.BorderColor = System.Drawing.Color.FromArgb(164, 170, 220);
            this.PicOwner.Image = ((System.Drawing.Image)(resources.GetObject("PicOwner.Image")));
            this.PicOwner.Location = new System.Drawing.Point(7, 9);
            this.PicOwner.Name = "PicOwner";
            this.PicOwner.Size = new System.Drawing.Size(118, 118);
            this.PicOwner.TabIndex = 0;
            this.PicOwner.ToolTipText = "";
            this.PicOwner.VIPIcon = null;
            this.PicOwner.Click += new System.EventHandler(this.PicCurrentUser_Click);
            // 
            // picContact
            // 
            this.picContact.BackColor = System.Drawing.Color.White;
            this.picContact.BorderColor = System.Drawing.Color.FromArgb(164, 170, 220);
            this.picContact.Image = ((System.Drawing.Image)(resources.GetObject("picContact.Image")));
            this.picContact.Location = new System.Drawing.Point(7, 158);
            this.picContact.Name = "picContact";
            this.picContact.Size = new System.Drawing.Size(118, 118);
            this.picContact.TabIndex = 4;
            this.picContact.ToolTipText = "";
            this.picContact.VIPIcon = null;
            this.picContact.Click += new System.EventHandler(this.picContact_Click);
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
            this.btnClose.Location = new System.Drawing.Point(469, 326);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 10;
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
            this.btnCancel.Location = new System.Drawing.Point(259, 355);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(285, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "点击这里可以取消通话(120秒后自动取消)";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // linkChargeInfo
            // 
            this.linkChargeInfo.AutoSize = true;
            this.linkChargeInfo.Location = new System.Drawing.Point(136, 111);
            this.linkChargeInfo.Name = "linkChargeInfo";
            this.linkChargeInfo.Size = new System.Drawing.Size(103, 13);
            this.linkChargeInfo.TabIndex = 21;
            this.linkChargeInfo.TabStop = true;
            this.linkChargeInfo.Text = "飞信语聊资费说明";
            this.linkChargeInfo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkChargeInfo_LinkClicked);
            // 
            // SingleIVRForm
            // 
            this.AcceptButton = this.btnCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 810;
            this.BaseWidth = 604;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(604, 810);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnCancel);
            this.DisplayLocation = new System.Drawing.Point(18, 44);
            this.DisplaySize = new System.Drawing.Size(604, 810);
            this.Name = "SingleIVRForm";
            this.Padding = new System.Windows.Forms.Padding(5, 33, 19, 8);
            this.Text = "飞信语聊";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxError)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picWait)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private Zenmevio.Client.Pc.Controls.XLabel lblStatus;
        private System.Windows.Forms.PictureBox picWait;
        private Zenmevio.Client.Pc.Controls.XLabel lblContact;
        private Zenmevio.Client.Pc.Controls.XLabel lblCurrentUser;
        private Zenmevio.Client.Pc.Controls.XLabel lblInviteInfo;
        private Zenmevio.Client.Pc.Controls.XLabel label1;
        private Zenmevio.Client.Pc.BizControls.DisplayPortrait PicOwner;
        private Zenmevio.Client.Pc.BizControls.DisplayPortrait picContact;
        private Zenmevio.Client.Pc.Controls.XButton btnClose;
        private Zenmevio.Client.Pc.Controls.XButton btnCancel;
        private System.Windows.Forms.PictureBox pictureBoxError;
        private System.Windows.Forms.LinkLabel linkChargeInfo;
    }
}
