namespace Zenmevio.Client.Pc.Options
{
    partial class SsSoundControl
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows 窗体设计器生成的代码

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

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SsSoundControl));
            this.chkMsgNotify = new System.Windows.Forms.CheckBox();
            this.xtbFilePath = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.openFileDialogSound = new System.Windows.Forms.OpenFileDialog();
            this.rbAllYes = new System.Windows.Forms.RadioButton();
            this.rbAllNo = new System.Windows.Forms.RadioButton();
            this.rbByContact = new System.Windows.Forms.RadioButton();
            this.label1 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnModify = new Zenmevio.Client.Pc.Controls.XButton();
            this.btnPlay = new Zenmevio.Client.Pc.Controls.XButton();
            this.lvSound = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkMsgNotify
            // 
            this.chkMsgNotify.AutoSize = true;
            this.chkMsgNotify.Location = new System.Drawing.Point(6, 103);
            this.chkMsgNotify.Name = "chkMsgNotify";
            this.chkMsgNotify.Size = new System.Drawing.Size(144, 16);
            this.chkMsgNotify.TabIndex = 3;
            this.chkMsgNotify.Text = "新消息到达时显示通知";
            this.chkMsgNotify.UseVisualStyleBackColor = true;
            // 
            // xtbFilePath
            // 
            this.xtbFilePath.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.xtbFilePath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xtbFilePath.EmptyTextTip = "";
            this.xtbFilePath.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtbFilePath.Location = new System.Drawing.Point(8, 122);
            this.xtbFilePath.Name = "xtbFilePath";
            this.xtbFilePath.ReadOnly = true;
            this.xtbFilePath.Size = new System.Drawing.Size(266, 21);
            this.xtbFilePath.TabIndex = 1;
            this.xtbFilePath.TabStop = false;
            this.xtbFilePath.TipText = null;
            // 
            // openFileDialogSound
            // 
            this.openFileDialogSound.Filter = "wave files (*.wav)|*.wav";
            // 
            // rbAllYes
            // 
            this.rbAllYes.AutoSize = true;
            this.rbAllYes.Checked = true;
            this.rbAllYes.Location = new System.Drawing.Point(26, 35);
            this.rbAllYes.Name = "rbAllYes";
            this.rbAllYes.Size = new System.Drawing.Size(119, 16);
            this.rbAllYes.TabIndex = 0;
            this.rbAllYes.TabStop = true;
            this.rbAllYes.Text = "好友上线时通知我";
            this.rbAllYes.UseVisualStyleBackColor = true;
            // 
            // rbAllNo
            // 
            this.rbAllNo.AutoSize = true;
            this.rbAllNo.Location = new System.Drawing.Point(26, 57);
            this.rbAllNo.Name = "rbAllNo";
            this.rbAllNo.Size = new System.Drawing.Size(131, 16);
            this.rbAllNo.TabIndex = 1;
            this.rbAllNo.Text = "不显示好友上线通知";
            this.rbAllNo.UseVisualStyleBackColor = true;
            // 
            // rbByContact
            // 
            this.rbByContact.AutoSize = true;
            this.rbByContact.Location = new System.Drawing.Point(26, 78);
            this.rbByContact.Name = "rbByContact";
            this.rbByContact.Size = new System.Drawing.Size(119, 16);
            this.rbByContact.TabIndex = 2;
            this.rbByContact.Text = "每个好友单独设置";
            this.rbByContact.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BorderColor = System.Drawing.Color.Empty;
            this.label1.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.label1.Location = new System.Drawing.Point(6, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 12);
            this.label1.TabIndex = 7;
            this.label1.Text = "好友上线通知";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label1.UseMnemonic = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.chkMsgNotify);
            this.groupBox1.Controls.Add(this.rbAllYes);
            this.groupBox1.Controls.Add(this.rbAllNo);
            this.groupBox1.Controls.Add(this.rbByContact);
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(414, 127);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "通知设置";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnModify);
            this.groupBox2.Controls.Add(this.btnPlay);
            this.groupBox2.Controls.Add(this.lvSound);
            this.groupBox2.Controls.Add(this.xtbFilePath);
            this.groupBox2.Location = new System.Drawing.Point(3, 136);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(414, 149);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "声音设置";
            // 
            // btnModify
            // 
            this.btnModify.AutoArrangementX = true;
            this.btnModify.AutoSizeToImage = false;
            this.btnModify.BackColor = System.Drawing.Color.Transparent;
            this.btnModify.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnModify.BackgroundImage")));
            this.btnModify.BackgroundImageDisable = ((System.Drawing.Image)(resources.GetObject("btnModify.BackgroundImageDisable")));
            this.btnModify.BackgroundImageDown = ((System.Drawing.Image)(resources.GetObject("btnModify.BackgroundImageDown")));
            this.btnModify.BackgroundImageHover = ((System.Drawing.Image)(resources.GetObject("btnModify.BackgroundImageHover")));
            this.btnModify.ChangeSkin = false;
            this.btnModify.Location = new System.Drawing.Point(347, 122);
            this.btnModify.Name = "btnModify";
            this.btnModify.Size = new System.Drawing.Size(53, 21);
            this.btnModify.TabIndex = 3;
            this.btnModify.Text = "更改...";
            this.btnModify.UseVisualStyleBackColor = false;
            this.btnModify.Click += new System.EventHandler(this.btnModify_Click);
            // 
            // btnPlay
            // 
            this.btnPlay.AutoArrangementX = true;
            this.btnPlay.AutoSizeToImage = false;
            this.btnPlay.BackColor = System.Drawing.Color.Transparent;
            this.btnPlay.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPlay.BackgroundImage")));
            this.btnPlay.BackgroundImageDisable = ((System.Drawing.Image)(resources.GetObject("btnPlay.BackgroundImageDisable")));
            this.btnPlay.BackgroundImageDown = ((System.Drawing.Image)(resources.GetObject("btnPlay.BackgroundImageDown")));
            this.btnPlay.BackgroundImageHover = ((System.Drawing.Image)(resources.GetObject("btnPlay.BackgroundImageHover")));
            this.btnPlay.ChangeSkin = false;
            this.btnPlay.Location = new System.Drawing.Point(280, 122);
            this.btnPlay.Name = "btnPlay";
            this.btnPlay.Size = new System.Drawing.Size(53, 21);
            this.btnPlay.TabIndex = 2;
            this.btnPlay.Text = "播放";
            this.btnPlay.UseVisualStyleBackColor = false;
            this.btnPlay.Click += new System.EventHandler(this.btnPlay_Click);
            // 
            // lvSound
            // 
            this.lvSound.CheckBoxes = true;
            this.lvSound.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.lvSound.FullRowSelect = true;
            this.lvSound.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvSound.HideSelection = false;
            this.lvSound.Location = new System.Drawing.Point(8, 20);
            this.lvSound.MultiSelect = false;
            this.lvSound.Name = "lvSound";
            this.lvSound.Size = new System.Drawing.Size(400, 97);
            this.lvSound.TabIndex = 0;
            this.lvSound.UseCompatibleStateImageBehavior = false;
            this.lvSound.View = System.Windows.Forms.View.Details;
            this.lvSound.SelectedIndexChanged += new System.EventHandler(this.lvSound_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Width = 390;
            // 
            // SsSoundControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "SsSoundControl";
            this.Size = new System.Drawing.Size(420, 480);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.CheckBox chkMsgNotify;
        private Zenmevio.Client.Pc.Controls.XTextBox xtbFilePath;
        private System.Windows.Forms.OpenFileDialog openFileDialogSound;
        private System.Windows.Forms.RadioButton rbAllYes;
        private System.Windows.Forms.RadioButton rbAllNo;
        private System.Windows.Forms.RadioButton rbByContact;
        private Zenmevio.Client.Pc.Controls.XLabel label1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private Zenmevio.Client.Pc.Controls.XButton btnModify;
        private Zenmevio.Client.Pc.Controls.XButton btnPlay;
        private System.Windows.Forms.ListView lvSound;
        private System.Windows.Forms.ColumnHeader columnHeader1;
    }
}
