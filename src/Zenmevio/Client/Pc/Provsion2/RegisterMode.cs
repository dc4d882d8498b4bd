/*
 * Lets the user choose between registering with a mobile number and registering by mail. Each
 * choice button records its choice in isUseCMNumber and then closes the dialog. The caller reads
 * IsUseCMNumber afterwards. The cancel button closes with DialogResult.Cancel and does not touch
 * the flag.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.BizControls;

namespace Zenmevio.Client.Pc.Provsion2
{
	public class RegisterMode : XIMDialog
	{
        #region DeclareComponents

        private IContainer components;

        private Panel pnlContainer;
        private PictureBox pbProvision;
        private Controls.XLabel lbMobileNo;
        private Controls.XButton btnMail;
        private Controls.XButton btnChinaCMNumber;
        private Controls.XButton btnCancel;
        private Panel pnlMail;
        /// <summary>
        /// Defaults to false, so a cancelled dialog reads the same as the mail choice. Callers must
        /// check the dialog result to tell the two apart.
        /// </summary>
        private bool isUseCMNumber;
        private Panel pnlCMNumber;
        private Label label1;

        #endregion

        public RegisterMode()
		{
            InitializeComponent();
            // Moves label1 out of pnlCMNumber and onto the button itself.
            label1.Parent = btnChinaCMNumber;
            // The designer text is cleared here, so only the background images are shown on both
            // choice buttons.
            this.btnChinaCMNumber.Text = "";
            this.btnMail.Text = "";
            // Brings the content panel in front of the cancel button.
            this.Controls.SetChildIndex(this.pnlContainer, 0);
		}


        private void btnChinaCMNumber_Click(object sender, EventArgs e)
        {
            isUseCMNumber = true;
            Close();
        }

        private void btnMail_Click(object sender, EventArgs e)
        {
            isUseCMNumber = false;
            Close();
        }
        public bool IsUseCMNumber
        {
            get { return isUseCMNumber; }
        }
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegisterMode));
            this.pnlContainer = new System.Windows.Forms.Panel();
            this.pbProvision = new System.Windows.Forms.PictureBox();
            this.lbMobileNo = new Zenmevio.Client.Pc.Controls.XLabel();
            this.btnMail = new Zenmevio.Client.Pc.Controls.XButton();
            this.btnChinaCMNumber = new Zenmevio.Client.Pc.Controls.XButton();
            this.btnCancel = new Zenmevio.Client.Pc.Controls.XButton();
            this.pnlMail = new System.Windows.Forms.Panel();
            this.pnlCMNumber = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.pnlContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbProvision)).BeginInit();
            this.pnlMail.SuspendLayout();
            this.pnlCMNumber.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlContainer
            // 
            this.pnlContainer.BackColor = System.Drawing.Color.Transparent;
            this.pnlContainer.Controls.Add(this.lbMobileNo);
            this.pnlContainer.Controls.Add(this.pnlCMNumber);
            this.pnlContainer.Controls.Add(this.pnlMail);
            this.pnlContainer.Controls.Add(this.pbProvision);
            this.pnlContainer.Location = new System.Drawing.Point(7, 3);
            this.pnlContainer.Name = "pnlContainer";
            this.pnlContainer.Size = new System.Drawing.Size(546, 416);
            this.pnlContainer.TabIndex = 1;
            // 
            // pbProvision
            // 
            this.pbProvision.Dock = System.Windows.Forms.DockStyle.Left;
            this.pbProvision.ErrorImage = null;
            this.pbProvision.Image = global::Zenmevio.Client.Pc.Properties.Resources.Banner;
            this.pbProvision.InitialImage = null;
            this.pbProvision.Location = new System.Drawing.Point(0, 0);
            this.pbProvision.Name = "pbProvision";
            this.pbProvision.Size = new System.Drawing.Size(151, 416);
            this.pbProvision.TabIndex = 0;
            this.pbProvision.TabStop = false;
            // 
            // lbMobileNo
            // 
            this.lbMobileNo.AutoSize = true;
            this.lbMobileNo.BorderColor = System.Drawing.Color.Empty;
            this.lbMobileNo.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lbMobileNo.Font = new System.Drawing.Font("SimSun", 9F);
            this.lbMobileNo.Location = new System.Drawing.Point(174, 13);
            this.lbMobileNo.Name = "lbMobileNo";
            this.lbMobileNo.Size = new System.Drawing.Size(95, 12);
            this.lbMobileNo.TabIndex = 27;
            this.lbMobileNo.Text = "请选择注册方式:";
            this.lbMobileNo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbMobileNo.UseMnemonic = false;
            // 
            // btnMail
            // 
            this.btnMail.AutoArrangementX = true;
            this.btnMail.AutoSizeToImage = false;
            this.btnMail.BackColor = System.Drawing.Color.Transparent;
            this.btnMail.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnMail.BackgroundImage")));
            this.btnMail.BackgroundImageDisable = null;
            this.btnMail.BackgroundImageDown = null;
            this.btnMail.BackgroundImageHover = null;
            this.btnMail.ChangeSkin = false;
            this.btnMail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnMail.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnMail.Location = new System.Drawing.Point(0, 0);
            this.btnMail.Name = "btnMail";
            this.btnMail.Size = new System.Drawing.Size(322, 79);
            this.btnMail.TabIndex = 29;
            this.btnMail.Text = "使用邮箱注册...\r\n您没有中国移动手机号？访问飞信官方网站，用常用邮箱注册，理解过去飞信帐号";
            this.btnMail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnMail.UseVisualStyleBackColor = false;
            this.btnMail.Click += new System.EventHandler(this.btnMail_Click);
            // 
            // btnChinaCMNumber
            // 
            this.btnChinaCMNumber.AutoArrangementX = true;
            this.btnChinaCMNumber.AutoSizeToImage = false;
            this.btnChinaCMNumber.BackColor = System.Drawing.Color.Transparent;
            this.btnChinaCMNumber.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnChinaCMNumber.BackgroundImage")));
            this.btnChinaCMNumber.BackgroundImageDisable = null;
            this.btnChinaCMNumber.BackgroundImageDown = null;
            this.btnChinaCMNumber.BackgroundImageHover = null;
            this.btnChinaCMNumber.ChangeSkin = false;
            this.btnChinaCMNumber.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnChinaCMNumber.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnChinaCMNumber.Location = new System.Drawing.Point(0, 0);
            this.btnChinaCMNumber.Name = "btnChinaCMNumber";
            this.btnChinaCMNumber.Size = new System.Drawing.Size(327, 79);
            this.btnChinaCMNumber.TabIndex = 28;
            this.btnChinaCMNumber.Text = "使用中国移动手机号注册\r\n\r\n您可以使用手机号注册或者发送短信注册\r\n";
            this.btnChinaCMNumber.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnChinaCMNumber.UseVisualStyleBackColor = false;
            this.btnChinaCMNumber.Click += new System.EventHandler(this.btnChinaCMNumber_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AutoArrangementX = true;
            this.btnCancel.AutoSizeToImage = false;
            this.btnCancel.BackColor = System.Drawing.Color.Transparent;
            this.btnCancel.BackgroundImageDisable = null;
            this.btnCancel.BackgroundImageDown = null;
            this.btnCancel.BackgroundImageHover = null;
            this.btnCancel.ChangeSkin = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(478, 434);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 30;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // pnlMail
            // 
            this.pnlMail.Controls.Add(this.btnMail);
            this.pnlMail.Location = new System.Drawing.Point(176, 193);
            this.pnlMail.Name = "pnlMail";
            this.pnlMail.Size = new System.Drawing.Size(322, 79);
            this.pnlMail.TabIndex = 30;
            // 
            // pnlCMNumber
            // 
            this.pnlCMNumber.Controls.Add(this.label1);
            this.pnlCMNumber.Controls.Add(this.btnChinaCMNumber);
            this.pnlCMNumber.Location = new System.Drawing.Point(176, 67);
            this.pnlCMNumber.Name = "pnlCMNumber";
            this.pnlCMNumber.Size = new System.Drawing.Size(327, 79);
            this.pnlCMNumber.TabIndex = 30;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(21, 33);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0, 13);
            this.label1.TabIndex = 29;
            // 
            // RegisterMode
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 469;
            this.BaseWidth = 652;
            this.ClientSize = new System.Drawing.Size(652, 469);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.pnlContainer);
            this.DisplayLocation = new System.Drawing.Point(15, 15);
            this.DisplaySize = new System.Drawing.Size(652, 469);
            this.Name = "RegisterMode";
            this.Padding = new System.Windows.Forms.Padding(4, 0, 4, 43);
            this.Text = "RegisterMode";
            this.pnlContainer.ResumeLayout(false);
            this.pnlContainer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbProvision)).EndInit();
            this.pnlMail.ResumeLayout(false);
            this.pnlCMNumber.ResumeLayout(false);
            this.pnlCMNumber.PerformLayout();
            this.ResumeLayout(false);

        }
	}
}
