/*
 * Builds and sends a report about a contact from a dialog. The report constructor fills a
 * read-only box with the contact's mobile number or URI id and an optional shortened name. It also
 * lists the supplied chat messages as evidence. It then subscribes to the current user's status
 * changes, and ReportFrm_FormClosed removes that subscription. On submit, the checked types become
 * a code list and the request goes out through an AsyncBizOperation. Submit stays disabled until
 * that operation reports failure, which re-enables it, or success, which closes the form. When
 * there is no chat history, Submit is governed by tbSupplement_TextChanged, which enables it only
 * for non-blank explanation text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using WelreTia;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Utils;
using Zenmevio.Client.Pc.Controls;

namespace Zenmevio.Client.Pc
{
    public class ReportFrm : XIMDialog
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Set only by the report constructor. The status subscription, the report request and the
        /// error box all reach the account and UI services through it.
        /// </summary>
        private IFrameworkWindow _framework;
        /// <summary>
        /// Kept after construction so tbSupplement_TextChanged can tell whether Submit depends on
        /// the explanation.
        /// </summary>
        private IList<InstantMessage> mMessageList = null;
        /// <summary>
        /// The contact's URI as a string, sent as the report target.
        /// </summary>
        private string mSenderUri;
        /// <summary>
        /// Passed unchanged from the constructor's source argument to AsyncReportToService.
        /// </summary>
        private string mMessageFrom;
        /// <summary>
        /// Holds the mobile number or URI id chosen in the constructor, the first text placed in
        /// the account box.
        /// </summary>
        private string labText = string.Empty;

        /// <summary>
        /// All account box text is appended through this manager, which also applies its font and
        /// symbol settings.
        /// </summary>
        private ChatEditCtrlManager m_textBoxNicknameMng;
        private XLabel labAccount;
        private ChatRichTextBox tbxNickname;
        private XLabel labContent;
        private ChatRichTextBox rtbChatRegister;
        private XLabel labType;
        private CheckBox cbAnnoy;
        private CheckBox cbBilk;
        private CheckBox cbOther;
        private XLabel labOther;
        private XTextBox tbSupplement;
        private XLabel labProof;
        private Panel panel1;
        private XButton btnOk;
        private XButton btnCancel;
        private XLabel labMustFill;

        /// <summary>
        /// This constructor only builds the designer layout. The report constructor adds the data
        /// and handlers.
        /// </summary>
        public ReportFrm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Any status other than Online closes the dialog, going offline for example. Close raises
        /// FormClosed, which removes this handler.
        /// </summary>
        void CurrentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            if (e.NewStatus != UserAccountStatus.Online)
            {
                this.Close();
            }
        }

        // 聊天举报
        public ReportFrm(IList<InstantMessage> messages, IFrameworkWindow framworkwindow, Contact contact, string source)
            : this()
        {
            // Nickname text box
            tbxNickname.Text = "";
            // The manager is created before any setting or append below, since each of them goes
            // through it.
            m_textBoxNicknameMng = new ChatEditCtrlManager(tbxNickname, false);
            m_textBoxNicknameMng.DefaultTextFont = System.Drawing.SystemFonts.DefaultFont;
            // Clicking the account box gives it focus, even though the box is read-only and
            // skipped by Tab.
            this.tbxNickname.MouseDown += new MouseEventHandler(tbxNickname_MouseDown);
            m_textBoxNicknameMng.UseDefaultFont = true;

            tbxNickname.Font = this.Font;

            m_textBoxNicknameMng.ConvertString = new DelegateConvert(StringHelper.EncodString);
            // Symbol conversion is enabled only when the animated GIF control is registered.
            if (EnvHelper.DynamicGifCtlRegistered)
            {
                m_textBoxNicknameMng.ConvertSymbol = true;
            }
            // Converted symbols in the account box are drawn at 14 by 14 pixels.
            m_textBoxNicknameMng.SympolSize = new Size(14, 14);

            _framework = framworkwindow;


            //聊天记录为空时，填写补充说明后才可提交
            mMessageList = messages;
            // With no chat history the explanation is the only evidence, so Submit starts disabled
            // and "必填" is shown. The explanation box is always empty here because the designer
            // gives it no text; tbSupplement_TextChanged re-enables Submit once it holds non-blank
            // text.
            if ((null == mMessageList || mMessageList.Count <= 0) && this.tbSupplement.Text == string.Empty)
            {
                labMustFill.Visible = true;
                btnOk.Enabled = false;
            }
            else
                appendChat(messages);

            // The mobile number is preferred. Without one, the URI id is shown instead.
            if (!String.IsNullOrEmpty(contact.PersonalInfo.MobileNo))
            {
                labText = contact.PersonalInfo.MobileNo;
            }
            else
            {
                labText = contact.Uri.Id;
            }

            m_textBoxNicknameMng.AppentString(labText, true, true);

            // A name is appended in brackets only when Provision is non-zero.
            if (contact.PersonalInfo.Provision != 0)
            {
                if (!String.IsNullOrEmpty(contact.DisplayName))
                {
                    m_textBoxNicknameMng.AppentString("(", false, false);
                    // Names shorter than 5 characters are shown whole. Longer names keep their
                    // first 5 characters plus "...", so an 8-character name shows 5 characters and
                    // "...".
                    m_textBoxNicknameMng.AppentString(contact.PersonalInfo.DisplayName.Length < 5 ? contact.PersonalInfo.DisplayName : contact.PersonalInfo.DisplayName.Substring(0, 5) + "...", true, true);
                    m_textBoxNicknameMng.AppentString(")", false, false);
                }
                else if (!String.IsNullOrEmpty((string)contact.PersonalInfo.Nickname))
                {
                    m_textBoxNicknameMng.AppentString("(", false, false);
                    // Same 5-character rule as the display name, applied to the nickname's string
                    // form.
                    m_textBoxNicknameMng.AppentString(contact.PersonalInfo.Nickname.ToString().Length < 5 ? contact.PersonalInfo.Nickname.ToString() : contact.PersonalInfo.Nickname.ToString().Substring(0, 5) + "...", true, true);
                    m_textBoxNicknameMng.AppentString(")", false, false);
                }
                else
                {
                    // The test two branches up reads contact.DisplayName, but the text shown here
                    // comes from contact.PersonalInfo.DisplayName.
                    m_textBoxNicknameMng.AppentString("(", true, true);
                    m_textBoxNicknameMng.AppentString(contact.PersonalInfo.DisplayName.Length < 5 ? contact.PersonalInfo.DisplayName : contact.PersonalInfo.DisplayName.Substring(0, 5) + "...", false, false);
                    m_textBoxNicknameMng.AppentString(")", true, true);
                }
            }

            // The URI string is taken after the text is built, and only used as the report target.
            mSenderUri = contact.Uri.ToString();
            mMessageFrom = source;

            // Read-only is set only after all appends, once the box is filled.
            m_textBoxNicknameMng.ReadOnly = true;

            // This handler closes the dialog when the user leaves Online. It is removed in
            // ReportFrm_FormClosed, so both must stay paired.
            _framework.AccountManager.CurrentUser.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
        }

        /// <summary>
        /// Any exception from focusing is logged and swallowed, so a click never throws out of the
        /// handler.
        /// </summary>
        void tbxNickname_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                (sender as ChatRichTextBox).Focus();
            }
            catch (Exception err)
            {
                ClientLogger.WriteException(err);
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Submit stays disabled while the request is pending so it cannot be sent twice. Only
            // op_ZenmevioError turns it back on; on success the form closes.
            this.btnOk.Enabled = false;

            // At least one type is always sent, because "other" is forced on when nothing is
            // checked.
            if (!cbAnnoy.Checked && !cbBilk.Checked && !cbOther.Checked)
            {
                // Forcing "other" also ticks the box on screen, so after a failed submit the user
                // sees the type that was sent.
                cbOther.Checked = true;
            }

            // Both handlers are attached before AsyncReportToService is called, so they are
            // already in place whenever the operation reports.
            AsyncBizOperation op = new AsyncBizOperation();

            op.Successed += new EventHandler(op_Successed);

            op.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);

            // Type codes are 1 for harassment, 2 for fraud and 3 for other, joined by commas. For
            // example, fraud plus other builds ",2,3", which is trimmed to "2,3", and harassment
            // alone gives "1".
            string convTypesStr = "";
            if (cbAnnoy.Checked)
            {
                convTypesStr += "1";
            }
            if (cbBilk.Checked)
            {
                convTypesStr += ",2";
            }
            if (cbOther.Checked)
            {
                convTypesStr += ",3";
            }

            // Only a leading comma can appear, because only the first code is added without one.
            // It comes up whenever harassment is unchecked.
            if (convTypesStr.StartsWith(","))
            {
                convTypesStr = convTypesStr.Substring(1);
            }
            // The evidence sent is the whole chat box text, including the header set in the
            // designer.
            _framework.AccountManager.CurrentUser.ConversationManager.AsyncReportToService(op, mSenderUri, rtbChatRegister.Text, convTypesStr, mMessageFrom, tbSupplement.Text);
        }

        /// <summary>
        /// The form stays open with its entries intact, so the user can retry with the same data.
        /// </summary>
        void op_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            this.btnOk.Enabled = true;

            _framework.UnifiedMessageBox.ShowError("举报失败，请重新尝试。");
        }

        /// <summary>
        /// The confirmation is modal and centred on this form, so Close runs only after the user
        /// dismisses it. Close then triggers the FormClosed unsubscribe.
        /// </summary>
        void op_Successed(object sender, EventArgs e)
        {
            ZenmevioMessageBox MsgBox = new ZenmevioMessageBox(this, "您的举报信息已经成功提交，经飞信工作人员审核后会进行相应处理。", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            MsgBox.Text = "提示";
            ControlHelper.ShowDialogCenterOnParent(MsgBox, this);
            this.Close();
        }

        /// <summary>
        /// The designer also sets this button as CancelButton with DialogResult Cancel, so Esc
        /// leads to the same close.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 追加聊天记录
        /// </summary>
        /// <param name="chatMessages"></param>
        private void appendChat(IList<InstantMessage> chatMessages)
        {
            // An empty list returns early and leaves only the designer header in the box. A null
            // list is not checked here; the constructor calls this only when the list is non-null
            // and non-empty.
            if (chatMessages.Count <= 0)
            {
                return;
            }

            InstantMessage m;
            // Messages are appended from the last list entry to the first. Entries with a null
            // Sender are skipped.
            for (int i = chatMessages.Count; i > 0; i--)
            {
                // For a list of 3 messages, i runs 3, 2, 1 and reads indexes 2, 1 and 0, so the
                // last entry appears first.
                m = chatMessages[i - 1];
                if (m.Sender != null)
                {
                    // The text outside the date specifiers in the format string is copied
                    // literally around the timestamp.
                    this.rtbChatRegister.AppendText(m.Sender.ToString() + m.Time.ToString(" 说(MM-dd HH:mm:ss)") + ":\n");
                    // Each message takes two lines: a sender and time header, then the body
                    // indented by two spaces.
                    this.rtbChatRegister.AppendText("  " + m.Body.ToString() + "\n");
                }
            }
        }

        /// <summary>
        /// Runs on every edit to the explanation box, which the designer wires up.
        /// </summary>
        private void tbSupplement_TextChanged(object sender, EventArgs e)
        {
            // When chat history exists, Submit never depends on the explanation, so leave its
            // state untouched.
            if (mMessageList != null && mMessageList.Count > 0)
            {
                return;
            }

            // Trim makes whitespace-only input count as blank: "   " keeps Submit disabled, while
            // " a " enables it.
            if (tbSupplement.Text.Trim() != string.Empty)
            {
                this.btnOk.Enabled = true;
            }
            else
            {
                this.btnOk.Enabled = false;
            }
        }

        private void ReportFrm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Unsubscribing here stops the long-lived user object from keeping the closed form
            // alive and calling into it.
            _framework.AccountManager.CurrentUser.StatusChanged -= new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components are disposed only on an explicit Dispose, not from a finalizer. The base
            // class is always disposed.
            if (disposing)
            {
                if (components != null)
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
            this.labAccount = new XLabel();
            this.labContent = new XLabel();
            this.labType = new XLabel();
            this.labOther = new XLabel();
            this.labProof = new XLabel();
            this.panel1 = new Panel();
            this.tbxNickname = new ChatRichTextBox();
            this.labMustFill = new XLabel();
            this.rtbChatRegister = new ChatRichTextBox();
            this.tbSupplement = new XTextBox();
            this.cbOther = new CheckBox();
            this.cbBilk = new CheckBox();
            this.cbAnnoy = new CheckBox();
            this.btnOk = new XButton();
            this.btnCancel = new XButton();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labAccount
            // 
            this.labAccount.AutoSize = true;
            this.labAccount.BackColor = System.Drawing.Color.Transparent;
            this.labAccount.BorderColor = System.Drawing.Color.Empty;
            this.labAccount.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.labAccount.Location = new System.Drawing.Point(27, 28);
            this.labAccount.Name = "labAccount";
            this.labAccount.Size = new System.Drawing.Size(67, 13);
            this.labAccount.TabIndex = 0;
            this.labAccount.Text = "举报帐号：";
            this.labAccount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labContent
            // 
            this.labContent.AutoSize = true;
            this.labContent.BackColor = System.Drawing.Color.Transparent;
            this.labContent.BorderColor = System.Drawing.Color.Empty;
            this.labContent.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.labContent.Location = new System.Drawing.Point(27, 68);
            this.labContent.Name = "labContent";
            this.labContent.Size = new System.Drawing.Size(67, 13);
            this.labContent.TabIndex = 0;
            this.labContent.Text = "举报内容：";
            this.labContent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labType
            // 
            this.labType.AutoSize = true;
            this.labType.BackColor = System.Drawing.Color.Transparent;
            this.labType.BorderColor = System.Drawing.Color.Empty;
            this.labType.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.labType.Location = new System.Drawing.Point(27, 226);
            this.labType.Name = "labType";
            this.labType.Size = new System.Drawing.Size(67, 13);
            this.labType.TabIndex = 0;
            this.labType.Text = "举报类型：";
            this.labType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labOther
            // 
            this.labOther.AutoSize = true;
            this.labOther.BackColor = System.Drawing.Color.Transparent;
            this.labOther.BorderColor = System.Drawing.Color.Empty;
            this.labOther.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.labOther.Location = new System.Drawing.Point(27, 264);
            this.labOther.Name = "labOther";
            this.labOther.Size = new System.Drawing.Size(67, 13);
            this.labOther.TabIndex = 0;
            this.labOther.Text = "补充说明：";
            this.labOther.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labProof
            // 
            this.labProof.AutoSize = true;
            this.labProof.BackColor = System.Drawing.Color.Transparent;
            this.labProof.BorderColor = System.Drawing.Color.Empty;
            this.labProof.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.labProof.Location = new System.Drawing.Point(100, 68);
            this.labProof.Name = "labProof";
            this.labProof.Size = new System.Drawing.Size(199, 13);
            this.labProof.TabIndex = 0;
            this.labProof.Text = "最近的聊天记录将作为举报证据提交";
            this.labProof.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.tbxNickname);
            this.panel1.Controls.Add(this.labMustFill);
            this.panel1.Controls.Add(this.rtbChatRegister);
            this.panel1.Controls.Add(this.tbSupplement);
            this.panel1.Controls.Add(this.cbOther);
            this.panel1.Controls.Add(this.cbBilk);
            this.panel1.Controls.Add(this.cbAnnoy);
            this.panel1.Controls.Add(this.labContent);
            this.panel1.Controls.Add(this.labProof);
            this.panel1.Controls.Add(this.labAccount);
            this.panel1.Controls.Add(this.labOther);
            this.panel1.Controls.Add(this.labType);
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(433, 296);
            this.panel1.TabIndex = 0;
            // 
            // tbxNickname
            // 
            this.tbxNickname.BackColor = System.Drawing.Color.White;
            this.tbxNickname.BorderColor = System.Drawing.Color.Silver;
            this.tbxNickname.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbxNickname.Location = new System.Drawing.Point(103, 28);
            this.tbxNickname.MaxLength = 64;
            this.tbxNickname.Multiline = false;
            this.tbxNickname.Name = "tbxNickname";
            this.tbxNickname.Size = new System.Drawing.Size(159, 18);
            this.tbxNickname.SupportDualFont = false;
            this.tbxNickname.TabIndex = 0;
            this.tbxNickname.TabStop = false;
            this.tbxNickname.Text = "12345678(联系昵称)";
            this.tbxNickname.TextEx = "";
            this.tbxNickname.Transparent = false;
            this.tbxNickname.VscrollBar = null;
            // 
            // labMustFill
            // 
            this.labMustFill.AutoSize = true;
            this.labMustFill.BackColor = System.Drawing.Color.Transparent;
            this.labMustFill.BorderColor = System.Drawing.Color.Empty;
            this.labMustFill.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.labMustFill.Location = new System.Drawing.Point(386, 264);
            this.labMustFill.Name = "labMustFill";
            this.labMustFill.Size = new System.Drawing.Size(31, 13);
            this.labMustFill.TabIndex = 5;
            this.labMustFill.Text = "必填";
            this.labMustFill.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labMustFill.Visible = false;
            // 
            // rtbChatRegister
            // 
            this.rtbChatRegister.BorderColor = System.Drawing.Color.DarkGray;
            this.rtbChatRegister.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.rtbChatRegister.Location = new System.Drawing.Point(103, 94);
            this.rtbChatRegister.Name = "rtbChatRegister";
            this.rtbChatRegister.ReadOnly = true;
            this.rtbChatRegister.Size = new System.Drawing.Size(274, 110);
            this.rtbChatRegister.SupportDualFont = false;
            this.rtbChatRegister.TabIndex = 2;
            this.rtbChatRegister.TabStop = false;
            this.rtbChatRegister.Text = "\n聊天记录\n--------------\n";
            this.rtbChatRegister.TextEx = "";
            this.rtbChatRegister.Transparent = false;
            this.rtbChatRegister.VscrollBar = null;
            // 
            // tbSupplement
            // 
            this.tbSupplement.BackColor = System.Drawing.Color.White;
            this.tbSupplement.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbSupplement.EmptyTextTip = "";
            this.tbSupplement.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.tbSupplement.Location = new System.Drawing.Point(100, 260);
            this.tbSupplement.MaxLength = 200;
            this.tbSupplement.Name = "tbSupplement";
            this.tbSupplement.Size = new System.Drawing.Size(277, 20);
            this.tbSupplement.TabIndex = 4;
            this.tbSupplement.TipText = null;
            this.tbSupplement.TextChanged += new System.EventHandler(this.tbSupplement_TextChanged);
            // 
            // cbOther
            // 
            this.cbOther.AutoSize = true;
            this.cbOther.Location = new System.Drawing.Point(220, 222);
            this.cbOther.Name = "cbOther";
            this.cbOther.Size = new System.Drawing.Size(50, 17);
            this.cbOther.TabIndex = 3;
            this.cbOther.Text = "其他";
            this.cbOther.UseVisualStyleBackColor = true;
            // 
            // cbBilk
            // 
            this.cbBilk.AutoSize = true;
            this.cbBilk.Location = new System.Drawing.Point(160, 222);
            this.cbBilk.Name = "cbBilk";
            this.cbBilk.Size = new System.Drawing.Size(50, 17);
            this.cbBilk.TabIndex = 2;
            this.cbBilk.Text = "诈骗";
            this.cbBilk.UseVisualStyleBackColor = true;
            // 
            // cbAnnoy
            // 
            this.cbAnnoy.AutoSize = true;
            this.cbAnnoy.Checked = true;
            this.cbAnnoy.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbAnnoy.Location = new System.Drawing.Point(100, 222);
            this.cbAnnoy.Name = "cbAnnoy";
            this.cbAnnoy.Size = new System.Drawing.Size(50, 17);
            this.cbAnnoy.TabIndex = 1;
            this.cbAnnoy.Text = "骚扰";
            this.cbAnnoy.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.AutoArrangementX = true;
            this.btnOk.AutoSizeToImage = false;
            this.btnOk.BackColor = System.Drawing.Color.Transparent;
            this.btnOk.BackgroundImageDisable = null;
            this.btnOk.BackgroundImageDown = null;
            this.btnOk.BackgroundImageHover = null;
            this.btnOk.ChangeSkin = true;
            this.btnOk.Location = new System.Drawing.Point(264, 305);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "提交";
            this.btnOk.UseVisualStyleBackColor = false;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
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
            this.btnCancel.Location = new System.Drawing.Point(345, 305);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // ReportFrm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 912;
            this.BaseWidth = 566;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(560, 901);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.DisplayLocation = new System.Drawing.Point(15, 15);
            this.DisplaySize = new System.Drawing.Size(566, 912);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "ReportFrm";
            this.Padding = new System.Windows.Forms.Padding(4, 0, 4, 43);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "举报";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ReportFrm_FormClosed);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
