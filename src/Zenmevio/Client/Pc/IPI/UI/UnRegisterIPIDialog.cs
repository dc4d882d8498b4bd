/*
 * Asks the user to confirm unsubscribing by typing the account password. The constructor keeps the
 * framework window, builds the controls and fills the title, button and prompt texts from the
 * string table. Validation happens in OnClosing, which cancels an OK close with a balloon tip on
 * the password box until the trimmed entry hashes to the current user's stored password. Other
 * closes pass without a check.
 */
using Core = WelreTia;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.Utils;
using Zenmevio.Client.Resource;

namespace Zenmevio.Client.Pc.IPI.UI
{
    /// <summary>
    /// Dialog for unsubscribing: it closes with OK only after the user enters the current account
    /// password.
    /// </summary>
    public class UnRegisterIPIDialog : XIMDialog
    {
        /// <summary>
        /// This is the only source of the user; the User property reads it on every access.
        /// </summary>
        private IFrameworkWindow _frmWnd;

        private IContainer components;
        private Panel pnlContainer;
        private XLabel label1;
        private XButton btnOk;
        private XButton btnCancel;
        private Panel pnlPage;
        private XLabel lbConfirm;
        private XLabel lbWord;
        private XLabel lbPass;
        private XTextBox txtPassword;
        private XLabel label2;
        private XLabel lbPromot;
        private PictureBox pbUnRegister;

        public Core.User User
        {
            // This reads the account manager on every access, so checks use the user current at
            // that moment.
            get { return _frmWnd.AccountManager.CurrentUser; }
        }

        public UnRegisterIPIDialog(IFrameworkWindow wnd)
        {
            _frmWnd = wnd;
            DialogResult = DialogResult.No;
            InitializeComponent();
            // This runs after InitializeComponent, so string-table texts replace designer defaults
            // such as the fixed title.
            LoadResources();
        }

        private void LoadResources()
        {
            pbUnRegister.Image = ZenmevioResources.GetImage("Images.UnRegister.png");
            Text = string.Format(StringTable.UnRegister.UnRegisterFormTitle, StringTable.Services.ServiceName_Vodafone);
            btnOk.Text = StringTable.UnRegister.btnUnRegister;
            btnCancel.Text = StringTable.Common.btnCancel;
            lbPromot.Text = string.Format(StringTable.UnRegister.lbPromot, StringTable.Services.ServiceName_Vodafone);
        }

        /// <summary>
        /// Only an OK close, from btnOk or Enter via AcceptButton, is validated. Cancel and the
        /// window close button skip these checks.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (DialogResult != DialogResult.OK)
            {
                return;
            }
            // Input is trimmed, so a whitespace-only entry counts as empty and is rejected.
            var passWord = txtPassword.Text.Trim();
            if (string.IsNullOrEmpty(passWord))
            {
                BalloonHelper.ShowBallon(txtPassword, StringTable.UnRegister.Msg_UnRegister_NoPassword,
                                         StringTable.Common.Notice,
                                         ToolTipIcon.Info, 1500);
                // Focus returns to the empty box, and the return skips the hash check, so no
                // digest is computed for an empty entry.
                txtPassword.Focus();
                e.Cancel = true;
                return;
            }
            // The stored password is the digest the sign-in sends (SSIAuthAction), not the text:
            // with the user id (V4) or without it (a temporary password, or the hash the password
            // cache switch hands back). The entry is hashed both ways before the exact comparison.
            byte[] typed = System.Text.Encoding.UTF8.GetBytes(passWord);
            // The digests are taken over the trimmed text. The close is rejected only when both
            // differ from User.Password, so a match with either one lets the OK close proceed.
            if (User.Password != User.HashPasswordV4(User.InternalId, typed) && User.Password != User.HashPasswordV4(string.Empty, typed))
            {
                BalloonHelper.ShowBallon(txtPassword, StringTable.UnRegister.Msg_UnRegister_WrongPassword,
                                         StringTable.Common.Error,
                                         ToolTipIcon.Error, 1500);
                // The wrong entry is selected so that typing replaces it. Setting e.Cancel keeps
                // the dialog open.
                txtPassword.SelectAll();
                txtPassword.Focus();
                e.Cancel=true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// btnOk returns OK and is the AcceptButton, so both a click and Enter go through the
        /// password check in OnClosing. btnCancel returns Cancel and is the CancelButton, so Escape
        /// closes without it. txtPassword masks input with '*'.
        /// </summary>
        private void InitializeComponent()
        {
            pnlContainer = new Panel();
            label1 = new Controls.XLabel();
            btnOk = new Controls.XButton();
            btnCancel = new Controls.XButton();
            pnlPage = new Panel();
            lbConfirm = new Controls.XLabel();
            lbWord = new Controls.XLabel();
            lbPass = new Controls.XLabel();
            txtPassword = new Controls.XTextBox();
            label2 = new Controls.XLabel();
            lbPromot = new Controls.XLabel();
            pbUnRegister = new PictureBox();
            pnlContainer.SuspendLayout();
            pnlPage.SuspendLayout();
            ((ISupportInitialize) (pbUnRegister)).BeginInit();
            SuspendLayout();
            // 
            // pnlContainer
            // 
            pnlContainer.BackColor = Color.Transparent;
            pnlContainer.Controls.Add(label1);
            pnlContainer.Controls.Add(btnOk);
            pnlContainer.Controls.Add(btnCancel);
            pnlContainer.Controls.Add(pnlPage);
            pnlContainer.Controls.Add(pbUnRegister);
            pnlContainer.Dock = DockStyle.Fill;
            pnlContainer.Location = new Point(6, 31);
            pnlContainer.Name = "pnlContainer";
            pnlContainer.Padding = new Padding(2);
            pnlContainer.Size = new Size(539, 555);
            pnlContainer.TabIndex = 1;
            // 
            // label1
            // 
            label1.BorderColor = Color.Empty;
            label1.BorderStyle = BorderStyle.Fixed3D;
            label1.ButtonBorderStyle = ButtonBorderStyle.None;
            label1.Location = new Point(1, 350);
            label1.Name = "label1";
            label1.Size = new Size(500, 2);
            label1.TabIndex = 25;
            label1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // btnOk
            // 
            btnOk.AutoArrangementX = true;
            btnOk.AutoSizeToImage = false;
            btnOk.BackColor = Color.Transparent;
            btnOk.BackgroundImageDisable = null;
            btnOk.BackgroundImageDown = null;
            btnOk.BackgroundImageHover = null;
            btnOk.ChangeSkin = true;
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Location = new Point(336, 355);
            btnOk.Name = "btnOk";
            btnOk.Size = new Size(75, 25);
            btnOk.TabIndex = 3;
            btnOk.UseVisualStyleBackColor = false;
            // 
            // btnCancel
            // 
            btnCancel.AutoArrangementX = true;
            btnCancel.AutoSizeToImage = false;
            btnCancel.BackColor = Color.Transparent;
            btnCancel.BackgroundImageDisable = null;
            btnCancel.BackgroundImageDown = null;
            btnCancel.BackgroundImageHover = null;
            btnCancel.ChangeSkin = true;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(417, 355);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 25);
            btnCancel.TabIndex = 4;
            btnCancel.UseVisualStyleBackColor = false;
            // 
            // pnlPage
            // 
            pnlPage.Controls.Add(lbConfirm);
            pnlPage.Controls.Add(lbWord);
            pnlPage.Controls.Add(lbPass);
            pnlPage.Controls.Add(txtPassword);
            pnlPage.Controls.Add(label2);
            pnlPage.Controls.Add(lbPromot);
            pnlPage.Location = new Point(132, 5);
            pnlPage.Name = "pnlPage";
            pnlPage.Size = new Size(360, 340);
            pnlPage.TabIndex = 0;
            // 
            // lbConfirm
            // 
            lbConfirm.AutoSize = true;
            lbConfirm.BorderColor = Color.Empty;
            lbConfirm.ButtonBorderStyle = ButtonBorderStyle.None;
            lbConfirm.Location = new Point(10, 211);
            lbConfirm.Name = "lbConfirm";
            lbConfirm.Size = new Size(0, 13);
            lbConfirm.TabIndex = 32;
            lbConfirm.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lbWord
            // 
            lbWord.AutoSize = true;
            lbWord.BorderColor = Color.Empty;
            lbWord.ButtonBorderStyle = ButtonBorderStyle.None;
            lbWord.Location = new Point(70, 242);
            lbWord.Name = "lbWord";
            lbWord.Size = new Size(19, 13);
            lbWord.TabIndex = 31;
            lbWord.Text = "码";
            lbWord.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lbPass
            // 
            lbPass.AutoSize = true;
            lbPass.BorderColor = Color.Empty;
            lbPass.ButtonBorderStyle = ButtonBorderStyle.None;
            lbPass.Location = new Point(34, 242);
            lbPass.Name = "lbPass";
            lbPass.Size = new Size(19, 13);
            lbPass.TabIndex = 30;
            lbPass.Text = "密";
            lbPass.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // txtPassword
            // 
            txtPassword.BackColor = Color.White;
            txtPassword.BorderStyle = BorderStyle.FixedSingle;
            txtPassword.EmptyTextTip = "";
            txtPassword.EmptyTextTipColor = Color.DarkGray;
            txtPassword.Location = new Point(98, 238);
            txtPassword.Name = "txtPassword";
            txtPassword.PasswordChar = '*';
            txtPassword.Size = new Size(203, 20);
            txtPassword.TabIndex = 27;
            txtPassword.TipText = null;
            // 
            // label2
            // 
            label2.BorderColor = Color.Empty;
            label2.BorderStyle = BorderStyle.Fixed3D;
            label2.ButtonBorderStyle = ButtonBorderStyle.None;
            label2.Location = new Point(57, 218);
            label2.Name = "label2";
            label2.Size = new Size(300, 2);
            label2.TabIndex = 26;
            label2.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lbPromot
            // 
            lbPromot.AutoSize = true;
            lbPromot.BorderColor = Color.Empty;
            lbPromot.ButtonBorderStyle = ButtonBorderStyle.None;
            lbPromot.Location = new Point(34, 114);
            lbPromot.Name = "lbPromot";
            lbPromot.Size = new Size(0, 13);
            lbPromot.TabIndex = 0;
            lbPromot.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // pbUnRegister
            // 
            pbUnRegister.BorderStyle = BorderStyle.FixedSingle;
            pbUnRegister.ErrorImage = null;
            pbUnRegister.InitialImage = null;
            pbUnRegister.Location = new Point(6, 5);
            pbUnRegister.Name = "pbUnRegister";
            pbUnRegister.Size = new Size(120, 340);
            pbUnRegister.TabIndex = 0;
            pbUnRegister.TabStop = false;
            // 
            // UnRegisterIPIDialog
            // 
            AcceptButton = btnOk;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BaseHeight = 594;
            BaseWidth = 564;
            CancelButton = btnCancel;
            ClientSize = new Size(564, 594);
            Controls.Add(pnlContainer);
            DisplayLocation = new Point(15, 15);
            DisplaySize = new Size(564, 594);
            MinimizeBox = false;
            Name = "UnRegisterIPIDialog";
            Padding = new Padding(6, 31, 19, 8);
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "UnRegisterIPI";
            pnlContainer.ResumeLayout(false);
            pnlPage.ResumeLayout(false);
            pnlPage.PerformLayout();
            ((ISupportInitialize) (pbUnRegister)).EndInit();
            ResumeLayout(false);
        }
    }
}
