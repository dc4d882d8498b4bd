/*
 * Shows a dialog telling the user they must bind a mobile number first, and offers to open the
 * page where they can do it. The constructor that takes an IFrameworkWindow stores it, and the
 * bind button later uses it to reach the current user's bind URL and credentials. The bind button
 * opens that URL through ShellHelper.StartUrl and then closes with OK. The close button closes
 * with Cancel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc;

using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
namespace Zenmevio.Client.Pc.Options
{
	public class MobileBindForm : XIMDialog
	{
        private Label label1;
        private Panel panel1;
        private XButton xButton1;
        private XButton xButton2;
        private PictureBox pictureBox1;
        private Label label2;
        /// <summary>
        /// Framework window used to look up the current user. It is set only by the second
        /// constructor, so the bind button needs an instance built that way.
        /// </summary>
        private IFrameworkWindow _iFrame;


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

        public MobileBindForm()
        {
            this.InitializeComponent();
            this.Text = AppDictionary.CurrentClientName;
            pictureBox1.Image = ZenmevioIcons.InfoImage;
        }
        /// <summary>
        /// Runs the parameterless constructor first, so the controls, title and icon exist before
        /// the window is stored.
        /// </summary>
        public MobileBindForm(IFrameworkWindow frameworkWnd)
            : this()
        {
            _iFrame = frameworkWnd;
        }

  

 

        private void xButton1_Click(object sender, EventArgs e)
        {
            try
            {
                Zenmevio.Client.Utils.ShellHelper.StartUrl(_iFrame.AccountManager.CurrentUser.Configuration.SystemSetting.ServerUriSetting.UrlBindMobile, _iFrame.AccountManager.CurrentUser.Credentials);
            }
            catch (Exception x)
            {
                // A failure to open the page is only logged and is not shown to the user.
                ClientLogger.WriteException(x);
            }
            // The result is OK whether or not the page opened.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
     

        private void xButton2_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
     

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if ( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.xButton1 = new Zenmevio.Client.Pc.Controls.XButton();
            this.xButton2 = new Zenmevio.Client.Pc.Controls.XButton();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(90, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(247, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "您需要先绑定手机号成为飞信移动用户，才能";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new System.Drawing.Point(7, 35);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(341, 93);
            this.panel1.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(90, 47);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(88, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "使用139 邮箱。";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(12, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(78, 66);
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            // 
            // xButton1
            // 
            this.xButton1.AutoArrangementX = true;
            this.xButton1.AutoSizeToImage = false;
            this.xButton1.BackColor = System.Drawing.Color.Transparent;
            this.xButton1.BackgroundImageDisable = null;
            this.xButton1.BackgroundImageDown = null;
            this.xButton1.BackgroundImageHover = null;
            this.xButton1.ChangeSkin = true;
            this.xButton1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.xButton1.Location = new System.Drawing.Point(126, 207);
            this.xButton1.Name = "xButton1";
            this.xButton1.Size = new System.Drawing.Size(75, 23);
            this.xButton1.TabIndex = 4;
            this.xButton1.Text = "绑定手机号";
            this.xButton1.UseVisualStyleBackColor = false;
            this.xButton1.Click += new System.EventHandler(this.xButton1_Click);
            // 
            // xButton2
            // 
            this.xButton2.AutoArrangementX = true;
            this.xButton2.AutoSizeToImage = false;
            this.xButton2.BackColor = System.Drawing.Color.Transparent;
            this.xButton2.BackgroundImageDisable = null;
            this.xButton2.BackgroundImageDown = null;
            this.xButton2.BackgroundImageHover = null;
            this.xButton2.ChangeSkin = true;
            this.xButton2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.xButton2.Location = new System.Drawing.Point(301, 207);
            this.xButton2.Name = "xButton2";
            this.xButton2.Size = new System.Drawing.Size(75, 23);
            this.xButton2.TabIndex = 5;
            this.xButton2.Text = "关闭";
            this.xButton2.UseVisualStyleBackColor = false;
            this.xButton2.Click += new System.EventHandler(this.xButton2_Click);
            // 
            // MobileBindForm
            // 
            this.AcceptButton = this.xButton1;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 298;
            this.BaseWidth = 457;
            this.ClientSize = new System.Drawing.Size(457, 298);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.xButton2);
            this.Controls.Add(this.xButton1);
            this.DisplayLocation = new System.Drawing.Point(15, 15);
            this.DisplaySize = new System.Drawing.Size(457, 298);
            this.MinimizeBox = false;
            this.Name = "MobileBindForm";
            this.Padding = new System.Windows.Forms.Padding(4, 0, 4, 43);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "提示";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
	}
}
