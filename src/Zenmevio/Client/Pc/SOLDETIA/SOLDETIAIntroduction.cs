/*
 * Shows a dialog that lets the user join or decline an improvement program, and stores the choice
 * in the manager passed to the constructor. The constructor subscribes to the current user's
 * status changes and builds the controls. Load then fills the read-only text box and colours two
 * headings in it. Checking either radio button, by mouse or with the W or N key, enables OK. OK
 * writes the matching setting and closes with DialogResult.OK, while Cancel closes with
 * DialogResult.Cancel and leaves the setting alone.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;

namespace Zenmevio.Client.Pc.SOLDETIA
{
    public class SOLDETIAIntroduction : XIMDialog
    {
        /// <summary>
        /// Receives the user's choice in btnOk_Click, and is not read anywhere else in this dialog.
        /// </summary>
        private SoldetiaManager _soldetiaManager;
        private System.ComponentModel.IContainer components;
        private Panel pnlContent;
        private RadioButton rbCancel;
        private RadioButton rbAccept;
        private XButton btnOk;
        private GroupBox groupBox1;
        private XLabel1 label1;
        private XButton btnCancel;
        private ChatRichTextBox chatRichTextBox1;

        /// <summary>
        /// frameworkWin.AccountManager.CurrentUser must be non-null, or the subscription throws
        /// before any control is built.
        /// </summary>
        public SOLDETIAIntroduction(IFrameworkWindow frameworkWin, SoldetiaManager feipmanager)
        {
            // Any status other than Online disposes the dialog, so it never stays open after the
            // user goes offline.
            frameworkWin.AccountManager.CurrentUser.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
            _soldetiaManager = feipmanager;         
            InitializeComponent();
            // This runs after InitializeComponent, which adds pnlContent last. Index 0 brings the
            // panel to the front of the z-order.
            this.Controls.SetChildIndex(pnlContent, 0);
        }
        
       
        void CurrentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            if (e.NewStatus != UserAccountStatus.Online)
            {
                Dispose();
            }
        }

        /// <summary>
        /// Callers of ShowDialog read the DialogResult set here, so it must be assigned before
        /// Close.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // OK starts disabled and is only enabled once a radio button is checked. If neither is
            // checked, the stored setting is left unchanged.
            if (rbAccept.Checked)
            {
                 _soldetiaManager.UserSOLDETIASetting = SOLDETIASetting.Accept;
            }
            else if (rbCancel.Checked)
            {
                 _soldetiaManager.UserSOLDETIASetting = SOLDETIASetting.Reject;
            }  
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// btnCancel is also the form's CancelButton and has DialogResult.Cancel set on it, so
        /// Escape ends up with the same result as a click.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
      

        private void rbAccept_CheckedChanged(object sender, EventArgs e)
        {
            btnOk.Enabled = true;
        }

        private void rbCancel_CheckedChanged(object sender, EventArgs e)
        {
            btnOk.Enabled = true;
        }

        private void xRichTextBox1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {

        }

        /// <summary>
        /// W and N match the (&amp;W) and (&amp;N) mnemonics in the radio texts. Checking a radio
        /// raises CheckedChanged, which enables OK. These keys are not passed to the base handler.
        /// </summary>
        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            // Pressing a key for a radio that is already checked changes nothing, because
            // CheckedChanged only fires when the value actually changes.
            if (e.KeyCode == System.Windows.Forms.Keys.W)
            {
                this.rbAccept.Checked = true;
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.N)
            {
                this.rbCancel.Checked = true;
            }
            else
            {
                base.OnKeyDown(e);
            }
        }

        private void InitChatRichTextBoxText()
        {


            // The text is filled on Load rather than in the constructor. The headings below are
            // looked up in this exact text, so wording changes must be made in both places.
            chatRichTextBox1.Text = "欢迎您加入飞信体验改善计划，为飞信的建设提供帮助。" +
            "\r\n\r\n参加本次计划不会影响到您正常使用飞信，不需要填写调查表，也不会有飞信工作人员与您联系。如果您确认加入，我们将收集您的一些使用信息，这些信息有助于我们确定趋势和使用模式，从而改善飞信的体验和服务。" +
            "\r\n\r\n计划里收集的信息是完全匿名的，您的隐私信息，包括手机和飞信号码、昵称和地址等，任何形式的聊天内容，还有好友的隐私信息都不会被收集。我们将使用最新的技术来保证隐私信息的安全，而不会被泄露。" +
            "\r\n\r\n收集哪些类型的数据？" +
            "\r\n\r\n我们将会收集您使用飞信时可能遇到的一些问题、操作系统以及飞信程序性能方面的信息，另外，我们还会确定您使用的互联网连接类型，如拨号连接、局域网等等。" +
            "\r\n\r\n通过这些数据，我们想回答的一些问题是：" +
            "\r\n    无法正常登陆飞信的用户比例" +
            "\r\n    登陆所花费的平均时间" +
            "\r\n    发送成功的消息无法正常接收的数量";

            ChangeColor("欢迎您加入飞信体验改善计划，为飞信的建设提供帮助。");
            ChangeColor("收集哪些类型的数据？");
            // Set only after colouring, once the text is final.
            this.chatRichTextBox1.ReadOnly = true;
        }

        /// <summary>
        /// Find selects the first match only, so a heading that appears more than once is coloured
        /// only at its first occurrence.
        /// </summary>
        private void ChangeColor(string text)
        {
            // SelectionColor applies to the current selection, so a heading is coloured only when
            // Find has found it. Otherwise nothing changes.
            int index = this.chatRichTextBox1.Find(text);
            if (index != -1)
            {
                chatRichTextBox1.SelectionColor = Color.Blue;
            }

        }

        /// <summary>
        /// Load fires once, before the dialog is first shown, so the text is in place before the
        /// user sees it.
        /// </summary>
        private void SOLDETIAIntroduction_Load(object sender, EventArgs e)
        {
            InitChatRichTextBoxText();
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
        /// btnOk starts disabled and is also the AcceptButton, so Enter does nothing until a radio
        /// button has been checked. pnlContent is added to Controls last, and the constructor then
        /// moves it to the front of the z-order.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlContent = new Panel();
            this.label1 = new XLabel1();
            this.groupBox1 = new GroupBox();
            this.chatRichTextBox1 = new ChatRichTextBox();
            this.rbCancel = new RadioButton();
            this.rbAccept = new RadioButton();
            this.btnOk = new XButton();
            this.btnCancel = new XButton();
            this.pnlContent.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlContent
            // 
            this.pnlContent.BackColor = Color.Transparent;
            this.pnlContent.Controls.Add(this.label1);
            this.pnlContent.Controls.Add(this.groupBox1);
            this.pnlContent.Controls.Add(this.rbCancel);
            this.pnlContent.Controls.Add(this.rbAccept);
            this.pnlContent.Location = new Point(22, 28);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Padding = new Padding(3);
            this.pnlContent.Size = new Size(430, 344);
            this.pnlContent.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoEllipsis = false;
            this.label1.AutoSize = true;
            this.label1.BorderColor = Color.Black;
            this.label1.BorderStyle = BorderStyle.None;
            this.label1.ButtonBorderStyle = ButtonBorderStyle.Solid;
            this.label1.Location = new Point(11, 7);
            this.label1.Name = "label1";
            this.label1.Size = new Size(165, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "您的帮助将使飞信更加完善。";
            this.label1.TextAlign = ContentAlignment.TopLeft;
            this.label1.UseMnemonic = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chatRichTextBox1);
            this.groupBox1.Location = new Point(14, 27);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(400, 266);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "介绍说明";
            // 
            // chatRichTextBox1
            // 
            this.chatRichTextBox1.BackColor = Color.White;
            this.chatRichTextBox1.BorderColor = Color.Silver;
            this.chatRichTextBox1.BorderStyle = BorderStyle.FixedSingle;
            this.chatRichTextBox1.Location = new Point(10, 20);
            this.chatRichTextBox1.Name = "chatRichTextBox1";
            this.chatRichTextBox1.Size = new Size(380, 233);
            this.chatRichTextBox1.SupportDualFont = false;
            this.chatRichTextBox1.TabIndex = 3;
            this.chatRichTextBox1.Text = "";
            this.chatRichTextBox1.TextEx = "";
            this.chatRichTextBox1.Transparent = false;
            this.chatRichTextBox1.VscrollBar = null;
            // 
            // rbCancel
            // 
            this.rbCancel.AutoSize = true;
            this.rbCancel.Location = new Point(14, 322);
            this.rbCancel.Name = "rbCancel";
            this.rbCancel.Size = new Size(243, 17);
            this.rbCancel.TabIndex = 2;
            this.rbCancel.Text = "我暂时还不想加入飞信体验改善计划(&N)。";
            this.rbCancel.UseVisualStyleBackColor = true;
            this.rbCancel.CheckedChanged += new EventHandler(this.rbCancel_CheckedChanged);
            // 
            // rbAccept
            // 
            this.rbAccept.AutoSize = true;
            this.rbAccept.Location = new Point(14, 299);
            this.rbAccept.Name = "rbAccept";
            this.rbAccept.Size = new Size(330, 17);
            this.rbAccept.TabIndex = 1;
            this.rbAccept.Text = "我已阅读介绍，我想加入飞信体验改善计划(&W)。（推荐）";
            this.rbAccept.UseVisualStyleBackColor = true;
            this.rbAccept.CheckedChanged += new EventHandler(this.rbAccept_CheckedChanged);
            // 
            // btnOk
            // 
            this.btnOk.AutoArrangementX = true;
            this.btnOk.AutoSizeToImage = false;
            this.btnOk.BackColor = Color.Transparent;
            this.btnOk.BackgroundImageDisable = null;
            this.btnOk.BackgroundImageDown = null;
            this.btnOk.BackgroundImageHover = null;
            this.btnOk.ChangeSkin = true;
            this.btnOk.Enabled = false;
            this.btnOk.Location = new Point(274, 378);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "确定";
            this.btnOk.UseVisualStyleBackColor = false;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AutoArrangementX = true;
            this.btnCancel.AutoSizeToImage = false;
            this.btnCancel.BackColor = Color.Transparent;
            this.btnCancel.BackgroundImageDisable = null;
            this.btnCancel.BackgroundImageDown = null;
            this.btnCancel.BackgroundImageHover = null;
            this.btnCancel.ChangeSkin = true;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(377, 378);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // SOLDETIAIntroduction
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BaseHeight = 592;
            this.BaseWidth = 541;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(541, 592);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.pnlContent);
            this.DisplayLocation = new Point(15, 15);
            this.DisplaySize = new Size(541, 592);
            this.MinimizeBox = false;
            this.Name = "SOLDETIAIntroduction";
            this.Padding = new Padding(4, 0, 4, 43);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "飞信体验改善计划";
            this.Load += new EventHandler(this.SOLDETIAIntroduction_Load);
            this.pnlContent.ResumeLayout(false);
            this.pnlContent.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }

}
