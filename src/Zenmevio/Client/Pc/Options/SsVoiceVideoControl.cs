/*
 * Builds an options page of three stacked group boxes: a voice section and a video section, each
 * with a label and a button, and an other-settings section with one check box.
 * InitializeComponent, run from the constructor, sets the whole layout and wires the two button
 * clicks and the check box change to this class's handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.Options
{
    public class SsVoiceVideoControl : OptionsControlBase
    {
        public SsVoiceVideoControl()
        {
            InitializeComponent();
        }

        private void btnVoideSet_Click(object sender, EventArgs e)
        {

        }

        private void btnVideoSet_Click(object sender, EventArgs e)
        {

        }

        private void cbPromptSet_CheckedChanged(object sender, EventArgs e)
        {

        }

        private IContainer components;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private Label lbVioce;
        private Button btnVoideSet;
        private Button btnVideoSet;
        private Label lbVideo;
        private GroupBox groupBox3;
        private CheckBox cbPromptSet;

        /// <summary>
        /// Disposes the components container only on an explicit dispose, then lets the base
        /// control release itself and its child controls.
        /// </summary>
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
            this.groupBox1 = new GroupBox();
            this.btnVoideSet = new Button();
            this.lbVioce = new Label();
            this.groupBox2 = new GroupBox();
            this.btnVideoSet = new Button();
            this.lbVideo = new Label();
            this.groupBox3 = new GroupBox();
            this.cbPromptSet = new CheckBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();

            this.groupBox1.Controls.Add(this.btnVoideSet);
            this.groupBox1.Controls.Add(this.lbVioce);
            this.groupBox1.Location = new Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(414, 127);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "语音设置";

            this.btnVoideSet.Location = new Point(289, 70);
            this.btnVoideSet.Name = "btnVoideSet";
            this.btnVoideSet.Size = new Size(75, 23);
            this.btnVoideSet.TabIndex = 1;
            this.btnVoideSet.Text = "语音设置";
            this.btnVoideSet.UseVisualStyleBackColor = true;
            this.btnVoideSet.Click += new EventHandler(this.btnVoideSet_Click);

            this.lbVioce.AutoSize = true;
            this.lbVioce.Location = new Point(23, 37);
            this.lbVioce.Name = "lbVioce";
            this.lbVioce.Size = new Size(263, 12);
            this.lbVioce.TabIndex = 0;
            this.lbVioce.Text = "调整您的音频设置以达到最佳效果,确保通话质量";

            this.groupBox2.Controls.Add(this.btnVideoSet);
            this.groupBox2.Controls.Add(this.lbVideo);
            this.groupBox2.Location = new Point(3, 141);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(414, 127);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "视频设置";

            this.btnVideoSet.Location = new Point(289, 80);
            this.btnVideoSet.Name = "btnVideoSet";
            this.btnVideoSet.Size = new Size(75, 23);
            this.btnVideoSet.TabIndex = 1;
            this.btnVideoSet.Text = "视频设置";
            this.btnVideoSet.UseVisualStyleBackColor = true;
            this.btnVideoSet.Click += new EventHandler(this.btnVideoSet_Click);

            this.lbVideo.AutoSize = true;
            this.lbVideo.Location = new Point(23, 41);
            this.lbVideo.Name = "lbVideo";
            this.lbVideo.Size = new Size(191, 12);
            this.lbVideo.TabIndex = 0;
            this.lbVideo.Text = "调整您的视频画质,确保视频的流畅";

            this.groupBox3.Controls.Add(this.cbPromptSet);
            this.groupBox3.Location = new Point(3, 283);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(414, 70);
            this.groupBox3.TabIndex = 4;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "其他设置";

            this.cbPromptSet.AutoSize = true;
            this.cbPromptSet.Location = new Point(25, 31);
            this.cbPromptSet.Name = "cbPromptSet";
            this.cbPromptSet.Size = new Size(301, 16);
            this.cbPromptSet.TabIndex = 0;
            this.cbPromptSet.Text = "向手机发送语音或视频对话邀请时，不显示收费提示";
            this.cbPromptSet.UseVisualStyleBackColor = true;
            this.cbPromptSet.CheckedChanged += new EventHandler(this.cbPromptSet_CheckedChanged);

            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "SsVoiceVideoControl";
            this.Size = new Size(420, 480);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
