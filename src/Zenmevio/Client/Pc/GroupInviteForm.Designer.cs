namespace Zenmevio.Client.Pc
{
    partial class GroupInviteForm
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlMain = new System.Windows.Forms.Panel();
            this.pnlInvite = new System.Windows.Forms.Panel();
            this.lblInfo = new Zenmevio.Client.Pc.BizControls.HtmlLabel();
            this.xbtnCancel = new Zenmevio.Client.Pc.Controls.XButton();
            this.xbtnSend = new Zenmevio.Client.Pc.Controls.XButton();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.BackColor = System.Drawing.Color.Transparent;
            this.pnlMain.Controls.Add(this.pnlInvite);
            this.pnlMain.Controls.Add(this.lblInfo);
            this.pnlMain.Location = new System.Drawing.Point(7, 3);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(315, 501);
            this.pnlMain.TabIndex = 2;
            // 
            // pnlInvite
            // 
            this.pnlInvite.Location = new System.Drawing.Point(11, 63);
            this.pnlInvite.Name = "pnlInvite";
            this.pnlInvite.Size = new System.Drawing.Size(293, 429);
            this.pnlInvite.TabIndex = 3;
            // 
            // lblInfo
            // 
            this.lblInfo.LinkColor = System.Drawing.Color.Blue;
            this.lblInfo.Location = new System.Drawing.Point(11, 8);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.ShowBackgroundImage = false;
            this.lblInfo.Size = new System.Drawing.Size(293, 55);
            this.lblInfo.TabIndex = 5;
            this.lblInfo.Text = "欢迎邀请您的好友加入群。";
            this.lblInfo.UseMnemonic = false;
            // 
            // xbtnCancel
            // 
            this.xbtnCancel.AutoArrangementX = true;
            this.xbtnCancel.AutoSizeToImage = false;
            this.xbtnCancel.BackColor = System.Drawing.Color.Transparent;
            this.xbtnCancel.BackgroundImageDisable = null;
            this.xbtnCancel.BackgroundImageDown = null;
            this.xbtnCancel.BackgroundImageHover = null;
            this.xbtnCancel.ChangeSkin = true;
            this.xbtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.xbtnCancel.Location = new System.Drawing.Point(247, 510);
            this.xbtnCancel.Name = "xbtnCancel";
            this.xbtnCancel.Size = new System.Drawing.Size(75, 23);
            this.xbtnCancel.TabIndex = 1;
            this.xbtnCancel.Text = "取消";
            this.xbtnCancel.UseVisualStyleBackColor = false;
            this.xbtnCancel.Click += new System.EventHandler(this.xbtnCancel_Click);
            // 
            // xbtnSend
            // 
            this.xbtnSend.AutoArrangementX = true;
            this.xbtnSend.AutoSizeToImage = false;
            this.xbtnSend.BackColor = System.Drawing.Color.Transparent;
            this.xbtnSend.BackgroundImageDisable = null;
            this.xbtnSend.BackgroundImageDown = null;
            this.xbtnSend.BackgroundImageHover = null;
            this.xbtnSend.ChangeSkin = true;
            this.xbtnSend.Location = new System.Drawing.Point(164, 510);
            this.xbtnSend.Name = "xbtnSend";
            this.xbtnSend.Size = new System.Drawing.Size(75, 23);
            this.xbtnSend.TabIndex = 0;
            this.xbtnSend.Text = "确定";
            this.xbtnSend.UseVisualStyleBackColor = false;
            this.xbtnSend.Click += new System.EventHandler(this.xbtnSend_Click);
            // 
            // GroupInviteForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 727;
            this.BaseWidth = 375;
            this.CancelButton = this.xbtnCancel;
            this.ClientSize = new System.Drawing.Size(375, 727);
            this.Controls.Add(this.xbtnCancel);
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.xbtnSend);
            this.DisplayLocation = new System.Drawing.Point(15, -280);
            this.DisplaySize = new System.Drawing.Size(375, 727);
            this.Name = "GroupInviteForm";
            this.Padding = new System.Windows.Forms.Padding(4, 0, 4, 43);
            this.Text = "邀请加入群";
            this.pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlMain;
        private Zenmevio.Client.Pc.BizControls.HtmlLabel lblInfo;
        private System.Windows.Forms.Panel pnlInvite;
        private Controls.XButton xbtnCancel;
        private Controls.XButton xbtnSend;
    }
}
