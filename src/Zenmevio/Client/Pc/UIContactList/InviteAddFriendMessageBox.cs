/*
 * A dialog with a caption, a hint label, an optional icon and OK and Cancel buttons; after
 * construction the caller fills its texts, icon and layout through InitText, InitIcon, SetFormSize
 * and HideCancelButton. Pressing OK raises OkClick to subscribers and then closes the dialog,
 * while Cancel only closes it. The dialog also listens to the given user's status and closes
 * itself on logout or forced removal.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using WelreTia;
using Zenmevio.Client.Resource;

namespace Zenmevio.Client.Pc.UIContactList
{
    /// <summary>
    /// 页面名称：[InviteAddFriendMessageBox]
    /// </summary>
    public class InviteAddFriendMessageBox : Pc.BizControls.XIMDialog
    {
        /// <summary>
        /// Raised only from the OK button's click handler, with the button as sender. The OK button
        /// is also the form's AcceptButton, so pressing Enter raises it too.
        /// </summary>
        public event EventHandler OkClick;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private Zenmevio.Client.Pc.Controls.XButton xButtonOK;
        private Zenmevio.Client.Pc.Controls.XButton xButtonCancel;
        private Zenmevio.Client.Pc.Controls.XLabel xLabelHint;
        private System.Windows.Forms.PictureBox pbIcon;

        /// <summary>
        /// The user must not be null; the dialog closes itself when that account is logged out or
        /// removed.
        /// </summary>
        public InviteAddFriendMessageBox(User user)
        {
            // Must run before the caption is set, or the designer's caption "开通会员" would replace
            // the client name.
            InitializeComponent();
            this.Text = AppDictionary.CurrentClientName;
            user.StatusChanged += user_StatusChanged;
        }
        /// <summary>
        /// Once the account is logged out or removed by the server, the invitation can no longer
        /// apply, so the dialog closes.
        /// </summary>
        void user_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            if (((e.NewStatus == UserAccountStatus.ServerForceRemove)
                || (e.NewStatus == UserAccountStatus.ClientLogout))
                || (e.NewStatus == UserAccountStatus.ClientForceLogout))
            {
                this.Close();
            }
        }
        #region event handlers
        /// <summary>
        /// The button's DialogResult of Cancel closes a modal display, and Close also ends a
        /// modeless one.
        /// </summary>
        private void xButtonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        private void xButtonOK_Click(object sender, EventArgs e)
        {
            // Subscribers run before Close, while the dialog and its controls still exist.
            if (OkClick != null)
            {
                OkClick(sender, e);
            }
            this.Close();
        }
        #endregion

        /// <summary>
        /// The base constructor first sets the caption to the client name, then the given title
        /// replaces it.
        /// </summary>
        public InviteAddFriendMessageBox(string title, User user)
            : this(user)
        {
            this.Text = title;
        }
        /// <summary>
        /// Until this is called, the label shows the designer text "xLabelHint" and the buttons
        /// show "确定" and "取消".
        /// </summary>
        public void InitText(string strHint, string strOkBtnText, string strCancelBtnText)
        {
            this.xLabelHint.Text = strHint;
            this.xButtonOK.Text = strOkBtnText;
            this.xButtonCancel.Text = strCancelBtnText;
        }

        /// <summary>
        /// Visible is set first, so a recognised icon shows again even after an earlier call with
        /// None hid the box.
        /// </summary>
        public void InitIcon(MessageBoxIcon icon)
        {
            pbIcon.Visible = true;

            // The four named icons all show the same information image; any other value, such as
            // None, hides the picture box.
            switch (icon)
            {
                case MessageBoxIcon.Asterisk: // same as Information:
                case MessageBoxIcon.Question: // same as Asterisk:
                case MessageBoxIcon.Exclamation: // same as Warning:
                case MessageBoxIcon.Hand: // same as Error:
                    this.pbIcon.Image = ZenmevioIcons.InfoImage;
                    break;
                default:
                    this.pbIcon.Image = null;
                    this.pbIcon.Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Only the inner panel is resized, not the form. Height comes first here, while Size takes
        /// width first.
        /// </summary>
        public void SetFormSize(int intHeight, int intWidth)
        {
            panel1.Size = new Size(intWidth, intHeight);
        }

        public void HideCancelButton()
        {
            xButtonCancel.Visible = false;
            // With neither Left nor Right anchored, the button keeps its centred position when the
            // width changes. Example: form width 400 and button width 87 give Left = (400 - 87) /
            // 2 = 156.
            this.xButtonOK.Anchor = AnchorStyles.Top;
            // This uses the form's Width at the moment of the call, so the form should already
            // have its final size.
            this.xButtonOK.Left = (this.Width - this.xButtonOK.Width) / 2;
        }

        /// <summary>
        /// components holds the non-control components the designer creates; the child controls are
        /// disposed by the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.pbIcon = new System.Windows.Forms.PictureBox();
            this.xLabelHint = new Zenmevio.Client.Pc.Controls.XLabel();
            this.xButtonOK = new Zenmevio.Client.Pc.Controls.XButton();
            this.xButtonCancel = new Zenmevio.Client.Pc.Controls.XButton();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.pbIcon);
            this.panel1.Controls.Add(this.xLabelHint);
            this.panel1.Location = new System.Drawing.Point(4, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(376, 124);
            this.panel1.TabIndex = 0;
            // 
            // pbIcon
            // 
            this.pbIcon.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.pbIcon.Location = new System.Drawing.Point(39, 22);
            this.pbIcon.Name = "pbIcon";
            this.pbIcon.Size = new System.Drawing.Size(88, 81);
            this.pbIcon.TabIndex = 1;
            this.pbIcon.TabStop = false;
            // 
            // xLabelHint
            // 
            this.xLabelHint.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.xLabelHint.BorderColor = System.Drawing.Color.Empty;
            this.xLabelHint.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabelHint.Location = new System.Drawing.Point(133, 22);
            this.xLabelHint.Name = "xLabelHint";
            this.xLabelHint.Size = new System.Drawing.Size(232, 81);
            this.xLabelHint.TabIndex = 0;
            this.xLabelHint.Text = "xLabelHint";
            this.xLabelHint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // xButtonOK
            // 
            this.xButtonOK.AutoArrangementX = true;
            this.xButtonOK.AutoSizeToImage = false;
            this.xButtonOK.BackColor = System.Drawing.Color.Transparent;
            this.xButtonOK.BackgroundImageDisable = null;
            this.xButtonOK.BackgroundImageDown = null;
            this.xButtonOK.BackgroundImageHover = null;
            this.xButtonOK.ChangeSkin = true;
            this.xButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.xButtonOK.Location = new System.Drawing.Point(98, 137);
            this.xButtonOK.Name = "xButtonOK";
            this.xButtonOK.Size = new System.Drawing.Size(87, 23);
            this.xButtonOK.TabIndex = 1;
            this.xButtonOK.Text = "确定";
            this.xButtonOK.UseVisualStyleBackColor = false;
            this.xButtonOK.Click += new System.EventHandler(this.xButtonOK_Click);
            // 
            // xButtonCancel
            // 
            this.xButtonCancel.AutoArrangementX = true;
            this.xButtonCancel.AutoSizeToImage = false;
            this.xButtonCancel.BackColor = System.Drawing.Color.Transparent;
            this.xButtonCancel.BackgroundImageDisable = null;
            this.xButtonCancel.BackgroundImageDown = null;
            this.xButtonCancel.BackgroundImageHover = null;
            this.xButtonCancel.ChangeSkin = true;
            this.xButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.xButtonCancel.Location = new System.Drawing.Point(206, 137);
            this.xButtonCancel.Name = "xButtonCancel";
            this.xButtonCancel.Size = new System.Drawing.Size(87, 23);
            this.xButtonCancel.TabIndex = 2;
            this.xButtonCancel.Text = "取消";
            this.xButtonCancel.UseVisualStyleBackColor = false;
            this.xButtonCancel.Click += new System.EventHandler(this.xButtonCancel_Click);
            // 
            // InviteAddFriendMessageBox
            // 
            this.AcceptButton = this.xButtonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 163;
            this.BaseWidth = 383;
            this.ClientSize = new System.Drawing.Size(383, 163);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.xButtonCancel);
            this.Controls.Add(this.xButtonOK);
            this.DisplayLocation = new System.Drawing.Point(15, 15);
            this.DisplaySize = new System.Drawing.Size(383, 163);
            this.Name = "InviteAddFriendMessageBox";
            this.Padding = new System.Windows.Forms.Padding(4, 0, 4, 43);
            this.Text = "开通会员";
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
