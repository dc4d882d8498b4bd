/*
 * Shows a fixed message saying the SMS verification code was wrong, and offers to request a new
 * one. No click handlers are attached. The buttons' DialogResult values close the dialog, with Yes
 * for getting a new code and No for cancel. The constructor builds the controls, brings the
 * message panel to the front and shows the info icon. It also replaces the designer title with the
 * client name.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Resource;


namespace Zenmevio.Client.Pc.Provsion2
{
	public class ErrorMsgValidate : XIMDialog
	{
        #region DeclareComponents

        private System.ComponentModel.IContainer components;
        
        private Zenmevio.Client.Pc.Controls.XLabel lbMessage;
        private Panel pnlContainer;
        private XButton btnGetNew;
        private XButton btnCancel;
        private PictureBox pbIconInfo;
        private XLabel labNotic;

        #endregion

        public ErrorMsgValidate()
		{
            InitializeComponent();

            // Child index 0 puts the panel at the top of the z-order, in front of the two buttons.
            this.Controls.SetChildIndex(this.pnlContainer, 0);

            InitIcon(MessageBoxIcon.Information);
            // Overrides the "ErrorMsgValidate" title set in InitializeComponent.
            this.Text = AppDictionary.CurrentClientName;

            this.ShowInTaskbar = false;
		}

        /// <summary>
        /// Information, Exclamation, Hand and Question all map to the same InfoImage. Any other
        /// value clears the picture box and hides it.
        /// </summary>
        private void InitIcon(MessageBoxIcon icon)
        {
            pbIconInfo.Visible = true;
            
            switch (icon)
            {
                case MessageBoxIcon.Information:
                case MessageBoxIcon.Exclamation:
                    pbIconInfo.Image = ZenmevioIcons.InfoImage;
                    break;
                case MessageBoxIcon.Hand:
                    pbIconInfo.Image = ZenmevioIcons.InfoImage;
                    break;
                case MessageBoxIcon.Question:
                    pbIconInfo.Image = ZenmevioIcons.InfoImage;
                    break;
                default:
                    pbIconInfo.Image = null;
                    pbIconInfo.Visible = false;
                    break;
            }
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
            this.pnlContainer = new System.Windows.Forms.Panel();
            this.labNotic = new Zenmevio.Client.Pc.Controls.XLabel();
            this.pbIconInfo = new System.Windows.Forms.PictureBox();
            this.lbMessage = new Zenmevio.Client.Pc.Controls.XLabel();
            this.btnGetNew = new Zenmevio.Client.Pc.Controls.XButton();
            this.btnCancel = new Zenmevio.Client.Pc.Controls.XButton();
            this.pnlContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbIconInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlContainer
            // 
            this.pnlContainer.BackColor = System.Drawing.Color.Transparent;
            this.pnlContainer.Controls.Add(this.labNotic);
            this.pnlContainer.Controls.Add(this.pbIconInfo);
            this.pnlContainer.Controls.Add(this.lbMessage);
            this.pnlContainer.Location = new System.Drawing.Point(7, 3);
            this.pnlContainer.Name = "pnlContainer";
            this.pnlContainer.Size = new System.Drawing.Size(380, 138);
            this.pnlContainer.TabIndex = 3;
            // 
            // labNotic
            // 
            this.labNotic.AutoSize = true;
            this.labNotic.BorderColor = System.Drawing.Color.Empty;
            this.labNotic.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.labNotic.Location = new System.Drawing.Point(37, 109);
            this.labNotic.Name = "labNotic";
            this.labNotic.Size = new System.Drawing.Size(292, 13);
            this.labNotic.TabIndex = 6;
            this.labNotic.Text = "注意:短信可能由于网络等原因有一些延迟，请稍候......";
            this.labNotic.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labNotic.UseMnemonic = false;
            // 
            // pbIconInfo
            // 
            this.pbIconInfo.ErrorImage = null;
            this.pbIconInfo.InitialImage = null;
            this.pbIconInfo.Location = new System.Drawing.Point(21, 19);
            this.pbIconInfo.Name = "pbIconInfo";
            this.pbIconInfo.Size = new System.Drawing.Size(70, 50);
            this.pbIconInfo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pbIconInfo.TabIndex = 4;
            this.pbIconInfo.TabStop = false;
            this.pbIconInfo.Visible = false;
            // 
            // lbMessage
            // 
            this.lbMessage.AutoSize = true;
            this.lbMessage.BorderColor = System.Drawing.Color.Empty;
            this.lbMessage.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lbMessage.Location = new System.Drawing.Point(96, 30);
            this.lbMessage.Name = "lbMessage";
            this.lbMessage.Size = new System.Drawing.Size(243, 39);
            this.lbMessage.TabIndex = 3;
            this.lbMessage.Text = "短信验证码输入错误！\r\n原有短信验证码已失效，请点击“获取验证码”\r\n按钮，获取新的验证码并重新输入。";
            this.lbMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbMessage.UseMnemonic = false;
            // 
            // btnGetNew
            // 
            this.btnGetNew.AutoArrangementX = true;
            this.btnGetNew.AutoSizeToImage = false;
            this.btnGetNew.BackColor = System.Drawing.Color.Transparent;
            this.btnGetNew.BackgroundImageDisable = null;
            this.btnGetNew.BackgroundImageDown = null;
            this.btnGetNew.BackgroundImageHover = null;
            this.btnGetNew.ChangeSkin = true;
            this.btnGetNew.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnGetNew.Location = new System.Drawing.Point(160, 160);
            this.btnGetNew.Name = "btnGetNew";
            this.btnGetNew.Size = new System.Drawing.Size(75, 23);
            this.btnGetNew.TabIndex = 0;
            this.btnGetNew.Text = "获取验证码";
            this.btnGetNew.UseVisualStyleBackColor = false;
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
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btnCancel.Location = new System.Drawing.Point(261, 160);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = false;
            // 
            // ErrorMsgValidate
            // 
            this.AcceptButton = this.btnGetNew;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 325;
            this.BaseWidth = 456;
            this.ClientSize = new System.Drawing.Size(456, 325);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnGetNew);
            this.Controls.Add(this.pnlContainer);
            this.DisplayLocation = new System.Drawing.Point(15, 15);
            this.DisplaySize = new System.Drawing.Size(456, 325);
            this.MinimizeBox = false;
            this.Name = "ErrorMsgValidate";
            this.Padding = new System.Windows.Forms.Padding(4, 0, 4, 43);
            this.Text = "ErrorMsgValidate";
            this.pnlContainer.ResumeLayout(false);
            this.pnlContainer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbIconInfo)).EndInit();
            this.ResumeLayout(false);

        }
	}
}
