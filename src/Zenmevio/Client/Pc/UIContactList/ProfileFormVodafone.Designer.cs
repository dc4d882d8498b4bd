namespace Zenmevio.Client.Pc.UIContactList
{
    partial class ProfileFormVodafone
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Zenmevio.Client.Pc.Controls.XLabel label1;
        private Zenmevio.Client.Pc.Controls.XLabel label2;
        private Zenmevio.Client.Pc.Controls.XLabel label3;
        private Zenmevio.Client.Pc.Controls.XLabel labelNickname;
        private Zenmevio.Client.Pc.Controls.XLabel labelID;
        private Zenmevio.Client.Pc.Controls.XLabel labelMobileNo;
        private Zenmevio.Client.Pc.Controls.XButton buttonOk;
        private Zenmevio.Client.Pc.BizControls.DisplayPortrait pictureBoxProtrait;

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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProfileFormVodafone));
            this.label1 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.label2 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.label3 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.labelNickname = new Zenmevio.Client.Pc.Controls.XLabel();
            this.labelID = new Zenmevio.Client.Pc.Controls.XLabel();
            this.labelMobileNo = new Zenmevio.Client.Pc.Controls.XLabel();
            this.buttonOk = new Zenmevio.Client.Pc.Controls.XButton();
            this.pictureBoxProtrait = new Zenmevio.Client.Pc.BizControls.DisplayPortrait();
            this.panel1 = new System.Windows.Forms.Panel();
            Zenmevio.Client.Pc.Controls.XLabel label7;
            label7 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label7
            // 
            label7.BorderColor = System.Drawing.Color.Empty;
            label7.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            label7.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            label7.Location = new System.Drawing.Point(9, 170);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(407, 2);
            label7.TabIndex = 28;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.BorderColor = System.Drawing.Color.Empty;
            this.label1.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.label1.Location = new System.Drawing.Point(9, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(43, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "昵称：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.BorderColor = System.Drawing.Color.Empty;
            this.label2.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.label2.Location = new System.Drawing.Point(9, 60);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(134, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Vodafone Messenger ID：";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.BorderColor = System.Drawing.Color.Empty;
            this.label3.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.label3.Location = new System.Drawing.Point(9, 94);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(67, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "手机号码：";
            // 
            // labelNickname
            // 
            this.labelNickname.BackColor = System.Drawing.Color.Transparent;
            this.labelNickname.BorderColor = System.Drawing.Color.Empty;
            this.labelNickname.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.labelNickname.Location = new System.Drawing.Point(58, 26);
            this.labelNickname.Name = "labelNickname";
            this.labelNickname.Size = new System.Drawing.Size(209, 13);
            this.labelNickname.TabIndex = 5;
            this.labelNickname.Text = "labelNickname";
            // 
            // labelID
            // 
            this.labelID.BackColor = System.Drawing.Color.Transparent;
            this.labelID.BorderColor = System.Drawing.Color.Empty;
            this.labelID.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.labelID.Location = new System.Drawing.Point(146, 60);
            this.labelID.Name = "labelID";
            this.labelID.Size = new System.Drawing.Size(121, 13);
            this.labelID.TabIndex = 6;
            this.labelID.Text = "labelID";
            // 
            // labelMobileNo
            // 
            this.labelMobileNo.BackColor = System.Drawing.Color.Transparent;
            this.labelMobileNo.BorderColor = System.Drawing.Color.Empty;
            this.labelMobileNo.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.labelMobileNo.Location = new System.Drawing.Point(82, 94);
            this.labelMobileNo.Name = "labelMobileNo";
            this.labelMobileNo.Size = new System.Drawing.Size(185, 13);
            this.labelMobileNo.TabIndex = 7;
            this.labelMobileNo.Text = "labelMobileNo";
            // 
            // buttonOk
            // 
            this.buttonOk.AutoArrangementX = true;
            this.buttonOk.AutoSizeToImage = false;
            this.buttonOk.BackColor = System.Drawing.Color.Transparent;
            this.buttonOk.BackgroundImageDisable = null;
            this.buttonOk.BackgroundImageDown = null;
            this.buttonOk.BackgroundImageHover = null;
            this.buttonOk.ChangeSkin = true;
            this.buttonOk.Location = new System.Drawing.Point(326, 177);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 29;
            this.buttonOk.Text = "确定";
            this.buttonOk.UseVisualStyleBackColor = false;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // pictureBoxProtrait
            // 
            this.pictureBoxProtrait.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxProtrait.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(170)))), ((int)(((byte)(220)))));
            this.pictureBoxProtrait.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.pictureBoxProtrait.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxProtrait.Image")));
            this.pictureBoxProtrait.Location = new System.Drawing.Point(269, 15);
            this.pictureBoxProtrait.Name = "pictureBoxProtrait";
            this.pictureBoxProtrait.Size = new System.Drawing.Size(118, 118);
            this.pictureBoxProtrait.TabIndex = 30;
            this.pictureBoxProtrait.TabStop = false;
            this.pictureBoxProtrait.ToolTipText = "";
            this.pictureBoxProtrait.UseHandCursor = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.pictureBoxProtrait);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.labelNickname);
            this.panel1.Controls.Add(this.labelID);
            this.panel1.Controls.Add(this.labelMobileNo);
            this.panel1.Location = new System.Drawing.Point(17, 28);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(393, 137);
            this.panel1.TabIndex = 31;
            // 
            // ProfileFormVodafone
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 283;
            this.BaseWidth = 455;
            this.ClientSize = new System.Drawing.Size(455, 283);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(label7);
            this.DisplayLocation = new System.Drawing.Point(15, 15);
            this.DisplaySize = new System.Drawing.Size(455, 283);
            this.Name = "ProfileFormVodafone";
            this.Padding = new System.Windows.Forms.Padding(6, 25, 19, 8);
            this.Text = "ProfileFormVodafone";
            this.Load += new System.EventHandler(this.ProfileFormVodafone_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
    }
}
