/*
 * A notice dialog whose link opens the bind-mobile URL from the current user's server settings and
 * passes that user's credentials to ShellHelper.StartUrl. The link and the cancel button both
 * close the dialog afterwards.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Pc.BizControls;


namespace Zenmevio.Client.Pc
{
    public class BindMobileForm : XIMDialog
    {
        /// <summary>
        /// Set only by the IFrameworkWindow constructor. The link handler reaches the current user
        /// and its settings through it.
        /// </summary>
        private IFrameworkWindow _iFrame;

        private IContainer components;
        private Panel panel1;
        private XLabel xLabel1;
        private XButton xButton1;
        private LinkLabel linkLabel1;
        private PictureBox pictureBox1;
        private Label label1;

        public BindMobileForm()
        {
            InitializeComponent();
            
            // Replaces the caption that InitializeComponent sets, so it has to run after that
            // call.
            this.Text = AppDictionary.CurrentClientName;
            this.pictureBox1.Image = ZenmevioIcons.InfoImage;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the controls and caption exist before
        /// the window reference is stored.
        /// </summary>
        public BindMobileForm(IFrameworkWindow frameworkWnd)
            : this()
        {
            _iFrame = frameworkWnd;
            
        }
        private void xButton1_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        //点击此处绑定手机号
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // A failure while walking the settings chain or launching the URL is logged. The
                // dialog still closes after the try block.
                ShellHelper.StartUrl(_iFrame.AccountManager.CurrentUser.Configuration.SystemSetting.ServerUriSetting.UrlBindMobile, _iFrame.AccountManager.CurrentUser.Credentials);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }

            this.Close();
        }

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
            this.panel1 = new Panel();
            this.label1 = new Label();
            this.pictureBox1 = new PictureBox();
            this.linkLabel1 = new LinkLabel();
            this.xLabel1 = new XLabel();
            this.xButton1 = new XButton();
            this.panel1.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.Transparent;
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.linkLabel1);
            this.panel1.Controls.Add(this.xLabel1);
            this.panel1.Location = new Point(7, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(435, 128);
            this.panel1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(96, 48);
            this.label1.Name = "label1";
            this.label1.Size = new Size(211, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "未开通飞信业务的移动手机号为好友。";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new Point(12, 20);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(78, 66);
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new Point(96, 73);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new Size(115, 13);
            this.linkLabel1.TabIndex = 2;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "点击此处绑定手机号";
            this.linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // xLabel1
            // 
            this.xLabel1.AutoSize = true;
            this.xLabel1.BorderColor = Color.Empty;
            this.xLabel1.ButtonBorderStyle = ButtonBorderStyle.None;
            this.xLabel1.Location = new Point(96, 22);
            this.xLabel1.Name = "xLabel1";
            this.xLabel1.Size = new Size(319, 13);
            this.xLabel1.TabIndex = 0;
            this.xLabel1.Text = "对不起，您是飞信互联网用户（未绑定手机号），不能添加";
            this.xLabel1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // xButton1
            // 
            this.xButton1.AutoArrangementX = true;
            this.xButton1.AutoSizeToImage = false;
            this.xButton1.BackColor = Color.Transparent;
            this.xButton1.BackgroundImageDisable = null;
            this.xButton1.BackgroundImageDown = null;
            this.xButton1.BackgroundImageHover = null;
            this.xButton1.ChangeSkin = true;
            this.xButton1.DialogResult = DialogResult.Cancel;
            this.xButton1.Location = new Point(367, 154);
            this.xButton1.Name = "xButton1";
            this.xButton1.Size = new Size(75, 23);
            this.xButton1.TabIndex = 1;
            this.xButton1.Text = "取消";
            this.xButton1.UseVisualStyleBackColor = false;
            this.xButton1.Click += new EventHandler(this.xButton1_Click);
            // 
            // BindMobileForm
            // 
            this.AcceptButton = this.xButton1;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BaseHeight = 355;
            this.BaseWidth = 580;
            this.ClientSize = new Size(580, 355);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.xButton1);
            this.DisplayLocation = new Point(15, 15);
            this.DisplaySize = new Size(580, 355);
            this.Name = "BindMobileForm";
            this.Padding = new Padding(4, 0, 4, 43);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "提示";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
