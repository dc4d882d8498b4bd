namespace Zenmevio.Client.Pc
{
    partial class PGConversationTopControl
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PGConversationTopControl));
            this.pnlContainer = new System.Windows.Forms.Panel();
            this.pnlBulletin = new System.Windows.Forms.Panel();
            this.pnlBulletinEx = new System.Windows.Forms.Panel();
            this.lblBulletin = new Zenmevio.Client.Pc.BizControls.HtmlLabel();
            this.pnlHotCtrl = new System.Windows.Forms.Panel();
            this.pnlOperate = new System.Windows.Forms.Panel();
            this.picVisitGroupWebsite = new System.Windows.Forms.PictureBox();
            this.picInviteFriend = new System.Windows.Forms.PictureBox();
            this.picGroupSetting = new System.Windows.Forms.PictureBox();
            this.picSendSMS = new System.Windows.Forms.PictureBox();
            this.pnlPortrait = new System.Windows.Forms.Panel();
            this.menuDropdown = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
            this.tsGroupSetup = new System.Windows.Forms.ToolStripMenuItem();
            this.tsGroupWebSite = new System.Windows.Forms.ToolStripMenuItem();
            this.tsHistory = new System.Windows.Forms.ToolStripMenuItem();
            this.tsInviteFriends = new System.Windows.Forms.ToolStripMenuItem();
            this.tsClose = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlContainer.SuspendLayout();
            this.pnlBulletin.SuspendLayout();
            this.pnlBulletinEx.SuspendLayout();
            this.pnlOperate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picVisitGroupWebsite)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picInviteFriend)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picGroupSetting)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSendSMS)).BeginInit();
            this.menuDropdown.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlContainer
            // 
            this.pnlContainer.BackColor = System.Drawing.Color.Transparent;
            this.pnlContainer.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlContainer.BackgroundImage")));
            this.pnlContainer.Controls.Add(this.pnlBulletin);
            this.pnlContainer.Controls.Add(this.pnlOperate);
            this.pnlContainer.Controls.Add(this.pnlPortrait);
            this.pnlContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlContainer.Location = new System.Drawing.Point(3, 3);
            this.pnlContainer.Name = "pnlContainer";
            this.pnlContainer.Size = new System.Drawing.Size(439, 60);
            this.pnlContainer.TabIndex = 3;
            // 
            // pnlBulletin
            // 
            this.pnlBulletin.AutoScroll = true;
            this.pnlBulletin.Controls.Add(this.pnlBulletinEx);
            this.pnlBulletin.Controls.Add(this.pnlHotCtrl);
            this.pnlBulletin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBulletin.Location = new System.Drawing.Point(77, 0);
            this.pnlBulletin.Name = "pnlBulletin";
            this.pnlBulletin.Size = new System.Drawing.Size(298, 60);
            this.pnlBulletin.TabIndex = 4;
            // 
            // pnlBulletinEx
            // 
            this.pnlBulletinEx.Controls.Add(this.lblBulletin);
            this.pnlBulletinEx.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBulletinEx.Location = new System.Drawing.Point(36, 0);
            this.pnlBulletinEx.Name = "pnlBulletinEx";
            this.pnlBulletinEx.Size = new System.Drawing.Size(262, 60);
            this.pnlBulletinEx.TabIndex = 2;
            // 
            // lblBulletin
            // 
            this.lblBulletin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblBulletin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblBulletin.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblBulletin.ForeColor = System.Drawing.Color.White;
            this.lblBulletin.LinkColor = System.Drawing.Color.Blue;
            this.lblBulletin.Location = new System.Drawing.Point(0, 0);
            this.lblBulletin.Name = "lblBulletin";
            this.lblBulletin.ParseEmotion = true;
            this.lblBulletin.ShowBackgroundImage = false;
            this.lblBulletin.Size = new System.Drawing.Size(262, 60);
            this.lblBulletin.TabIndex = 0;
            this.lblBulletin.Text = "  ";
            this.lblBulletin.UseMnemonic = false;
            this.lblBulletin.DoubleClick += new System.EventHandler(this.lblBulletin_DoubleClick);
            this.lblBulletin.MouseHover += new System.EventHandler(this.lblBulletin_MouseHover);
            this.lblBulletin.MouseEnter += new System.EventHandler(this.lblBulletin_MouseEnter);
            // 
            // pnlHotCtrl
            // 
            this.pnlHotCtrl.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pnlHotCtrl.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlHotCtrl.Location = new System.Drawing.Point(0, 0);
            this.pnlHotCtrl.Name = "pnlHotCtrl";
            this.pnlHotCtrl.Size = new System.Drawing.Size(36, 60);
            this.pnlHotCtrl.TabIndex = 1;
            this.pnlHotCtrl.MouseLeave += new System.EventHandler(this.pnlHotCtrl_MouseLeave);
            this.pnlHotCtrl.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pnlHotCtrl_MouseClick);
            this.pnlHotCtrl.MouseHover += new System.EventHandler(this.pnlHotCtrl_MouseHover);
            // 
            // pnlOperate
            // 
            this.pnlOperate.BackColor = System.Drawing.Color.Transparent;
            this.pnlOperate.Controls.Add(this.picVisitGroupWebsite);
            this.pnlOperate.Controls.Add(this.picInviteFriend);
            this.pnlOperate.Controls.Add(this.picGroupSetting);
            this.pnlOperate.Controls.Add(this.picSendSMS);
            this.pnlOperate.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlOperate.Location = new System.Drawing.Point(375, 0);
            this.pnlOperate.Name = "pnlOperate";
            this.pnlOperate.Size = new System.Drawing.Size(64, 60);
            this.pnlOperate.TabIndex = 2;
            // 
            // picVisitGroupWebsite
            // 
            this.picVisitGroupWebsite.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picVisitGroupWebsite.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picVisitGroupWebsite.Image = global::Zenmevio.Client.Pc.Properties.Resources.PG_Website;
            this.picVisitGroupWebsite.Location = new System.Drawing.Point(37, 6);
            this.picVisitGroupWebsite.Name = "picVisitGroupWebsite";
            this.picVisitGroupWebsite.Size = new System.Drawing.Size(24, 22);
            this.picVisitGroupWebsite.TabIndex = 2;
            this.picVisitGroupWebsite.TabStop = false;
            this.picVisitGroupWebsite.MouseLeave += new System.EventHandler(this.picVisitGroupWebsite_MouseLeave);
            this.picVisitGroupWebsite.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picVisitGroupWebsite_MouseClick);
            this.picVisitGroupWebsite.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picVisitGroupWebsite_MouseDown);
            this.picVisitGroupWebsite.MouseHover += new System.EventHandler(this.picVisitGroupWebsite_MouseHover);
            this.picVisitGroupWebsite.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picVisitGroupWebsite_MouseUp);
            // 
            // picInviteFriend
            // 
            this.picInviteFriend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picInviteFriend.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picInviteFriend.Image = global::Zenmevio.Client.Pc.Properties.Resources.PG_Invite;
            this.picInviteFriend.Location = new System.Drawing.Point(6, 6);
            this.picInviteFriend.Name = "picInviteFriend";
            this.picInviteFriend.Size = new System.Drawing.Size(24, 22);
            this.picInviteFriend.TabIndex = 1;
            this.picInviteFriend.TabStop = false;
            this.picInviteFriend.MouseLeave += new System.EventHandler(this.picInviteFriend_MouseLeave);
            this.picInviteFriend.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picInviteFriend_MouseClick);
            this.picInviteFriend.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picInviteFriend_MouseDown);
            this.picInviteFriend.MouseHover += new System.EventHandler(this.picInviteFriend_MouseHover);
            this.picInviteFriend.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picInviteFriend_MouseUp);
            // 
            // picGroupSetting
            // 
            this.picGroupSetting.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picGroupSetting.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picGroupSetting.Image = global::Zenmevio.Client.Pc.Properties.Resources.PG_Setup;
            this.picGroupSetting.Location = new System.Drawing.Point(37, 32);
            this.picGroupSetting.Name = "picGroupSetting";
            this.picGroupSetting.Size = new System.Drawing.Size(24, 22);
            this.picGroupSetting.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picGroupSetting.TabIndex = 0;
            this.picGroupSetting.TabStop = false;
            this.picGroupSetting.MouseLeave += new System.EventHandler(this.picGroupSetting_MouseLeave);
            this.picGroupSetting.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picGroupSetting_MouseClick);
            this.picGroupSetting.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picGroupSetting_MouseDown);
            this.picGroupSetting.MouseHover += new System.EventHandler(this.picGroupSetting_MouseHover);
            this.picGroupSetting.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picGroupSetting_MouseUp);
            // 
            // picSendSMS
            // 
            this.picSendSMS.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picSendSMS.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picSendSMS.Image = global::Zenmevio.Client.Pc.Properties.Resources.PG_SMS;
            this.picSendSMS.Location = new System.Drawing.Point(6, 32);
            this.picSendSMS.Name = "picSendSMS";
            this.picSendSMS.Size = new System.Drawing.Size(24, 22);
            this.picSendSMS.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picSendSMS.TabIndex = 0;
            this.picSendSMS.TabStop = false;
            this.picSendSMS.MouseLeave += new System.EventHandler(this.picSendSMS_MouseLeave);
            this.picSendSMS.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picSendSMS_MouseClick);
            this.picSendSMS.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picSendSMS_MouseDown);
            this.picSendSMS.MouseHover += new System.EventHandler(this.picSendSMS_MouseHover);
            this.picSendSMS.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picSendSMS_MouseUp);
            // 
            // pnlPortrait
            // 
            this.pnlPortrait.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlPortrait.Location = new System.Drawing.Point(0, 0);
            this.pnlPortrait.Name = "pnlPortrait";
            this.pnlPortrait.Size = new System.Drawing.Size(77, 60);
            this.pnlPortrait.TabIndex = 3;
            // 
            // menuDropdown
            // 
            this.menuDropdown.drop_to_down = true;
            this.menuDropdown.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsGroupSetup,
            this.tsGroupWebSite,
            this.tsHistory,
            this.tsInviteFriends,
            this.tsClose});
            this.menuDropdown.Name = "menuInputChat";
            this.menuDropdown.Size = new System.Drawing.Size(153, 136);
            this.menuDropdown.UseMnemonic = true;
            this.menuDropdown.Opening += new System.ComponentModel.CancelEventHandler(this.menuDropdown_Opening);
            // 
            // tsGroupSetup
            // 
            this.tsGroupSetup.Image = global::Zenmevio.Client.Pc.Properties.Resources.PG_Menu_Setup;
            this.tsGroupSetup.Name = "tsGroupSetup";
            this.tsGroupSetup.Size = new System.Drawing.Size(152, 22);
            this.tsGroupSetup.Text = "群设置";
            this.tsGroupSetup.Click += new System.EventHandler(this.tsGroupSetup_Click);
            // 
            // tsGroupWebSite
            // 
            this.tsGroupWebSite.Image = global::Zenmevio.Client.Pc.Properties.Resources.PG_Menu_Website;
            this.tsGroupWebSite.Name = "tsGroupWebSite";
            this.tsGroupWebSite.Size = new System.Drawing.Size(152, 22);
            this.tsGroupWebSite.Text = "访问群空间";
            this.tsGroupWebSite.Click += new System.EventHandler(this.tsGroupWebSite_Click);
            // 
            // tsHistory
            // 
            this.tsHistory.Image = global::Zenmevio.Client.Pc.Properties.Resources.PG_Menu_History;
            this.tsHistory.Name = "tsHistory";
            this.tsHistory.Size = new System.Drawing.Size(152, 22);
            this.tsHistory.Text = "历史记录";
            this.tsHistory.Click += new System.EventHandler(this.tsHistory_Click);
            // 
            // tsInviteFriends
            // 
            this.tsInviteFriends.Image = global::Zenmevio.Client.Pc.Properties.Resources.PG_Menu_Invite;
            this.tsInviteFriends.Name = "tsInviteFriends";
            this.tsInviteFriends.Size = new System.Drawing.Size(152, 22);
            this.tsInviteFriends.Text = "邀请加入群";
            this.tsInviteFriends.Click += new System.EventHandler(this.tsInviteFriends_Click);
            // 
            // tsClose
            // 
            this.tsClose.Name = "tsClose";
            this.tsClose.Size = new System.Drawing.Size(152, 22);
            this.tsClose.Text = "关闭";
            this.tsClose.Visible = false;
            this.tsClose.Click += new System.EventHandler(this.tsClose_Click);
            // 
            // PGConversationTopControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.pnlContainer);
            this.DoubleBuffered = true;
            this.Name = "PGConversationTopControl";
            this.Padding = new System.Windows.Forms.Padding(3, 3, 3, 5);
            this.Size = new System.Drawing.Size(445, 68);
            this.pnlContainer.ResumeLayout(false);
            this.pnlBulletin.ResumeLayout(false);
            this.pnlBulletinEx.ResumeLayout(false);
            this.pnlOperate.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picVisitGroupWebsite)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picInviteFriend)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picGroupSetting)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSendSMS)).EndInit();
            this.menuDropdown.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel pnlOperate;
        private System.Windows.Forms.PictureBox picGroupSetting;
        private System.Windows.Forms.PictureBox picSendSMS;
        private System.Windows.Forms.Panel pnlContainer;
        private Zenmevio.Client.Pc.BizControls.menu_widget menuDropdown;
        private System.Windows.Forms.ToolStripMenuItem tsGroupSetup;
        private System.Windows.Forms.ToolStripMenuItem tsGroupWebSite;
        private System.Windows.Forms.ToolStripMenuItem tsHistory;
        private System.Windows.Forms.ToolStripMenuItem tsClose;
        private System.Windows.Forms.Panel pnlPortrait;
        private System.Windows.Forms.ToolStripMenuItem tsInviteFriends;
        private System.Windows.Forms.PictureBox picVisitGroupWebsite;
        private System.Windows.Forms.PictureBox picInviteFriend;
        private System.Windows.Forms.Panel pnlBulletin;
        private System.Windows.Forms.Panel pnlHotCtrl;
        private System.Windows.Forms.Panel pnlBulletinEx;
        private Zenmevio.Client.Pc.BizControls.HtmlLabel lblBulletin;
    }
}
