using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.BizControls.Conversation;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// 飞信会话窗口。
    /// </summary>
    public partial class ConversationWindow : BaseConversationWindow
    {
        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConversationWindow));
            this.pnlRight = new System.Windows.Forms.Panel();
            this.picContact = new ContactInfoControl();
            this.pnlContactFetionShow = new System.Windows.Forms.Panel();
            this.pnlImageOwner = new System.Windows.Forms.Panel();
            this.pnlUserFetionShow = new System.Windows.Forms.Panel();
            this.menuSendType = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
            this.tsSendEnter = new System.Windows.Forms.ToolStripMenuItem();
            this.tsSendCtrlEnter = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHistoryChat = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
            this.tsHistoryChatCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.tsHistoryChatSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.tsHistorySeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsHistoryChatSendToMe = new System.Windows.Forms.ToolStripMenuItem();
            this.tsHistorySeparator = new System.Windows.Forms.ToolStripSeparator();
            this.tsHistoryAddToCustomEmotion = new System.Windows.Forms.ToolStripMenuItem();
            this.tsHistorySaveAsImage = new System.Windows.Forms.ToolStripMenuItem();
            this.menuCaptureScreenITB = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
            this.tsCaptureScreenMinFormITB = new System.Windows.Forms.ToolStripMenuItem();
            this.tsCaptureScreenDirectITB = new System.Windows.Forms.ToolStripMenuItem();
            this.tsCaptureScreenITB = new System.Windows.Forms.ToolStripSplitButton();
            this.menuInputChat = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
            this.tsInputChatUndo = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsInputChatCut = new System.Windows.Forms.ToolStripMenuItem();
            this.tsInputChatCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.tsInputChatPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.tsInputChatDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsInputChatSelectALl = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.tsInputChangeFont = new System.Windows.Forms.ToolStripMenuItem();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.openImageFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.fontDialog = new System.Windows.Forms.FontDialog();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.tsMain = new Zenmevio.Client.Pc.BizControls.IMToolstrip();
            this.tsAddFriend = new System.Windows.Forms.ToolStripButton();
            this.tsInvite = new System.Windows.Forms.ToolStripButton();
            this.tsSendFile = new System.Windows.Forms.ToolStripSplitButton();
            this.menuSendFile = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
            this.menuSendFileDirect = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSendFileToMobile = new System.Windows.Forms.ToolStripMenuItem();
            this.tsIVR = new System.Windows.Forms.ToolStripButton();
            this.tsbBlock = new System.Windows.Forms.ToolStripSplitButton();
            this.menuAddBlock = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
            this.tsMenuAddBlock = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenuRefuseGroupBlock = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenuRefuseBlock = new System.Windows.Forms.ToolStripMenuItem();
            this.tsBlock = new System.Windows.Forms.ToolStripDropDownButton();
            this.menuBlockUsers = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
            this.tsReport = new System.Windows.Forms.ToolStripSplitButton();
            this.menuReportBadUrl = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
            this.MenuReportContact = new System.Windows.Forms.ToolStripMenuItem();
            this.ReportBadUrl = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsHistory = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.tsSendMMS = new System.Windows.Forms.ToolStripButton();
            this.tsSendSMS = new System.Windows.Forms.ToolStripButton();
            this.tsGameHall = new System.Windows.Forms.ToolStripButton();
            this.menuCaptureScreen = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.pnlCenter = new System.Windows.Forms.Panel();
            this.scMain = new Zenmevio.Client.Pc.BizControls.Conversation.IMSplitContainer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.historyVScrollBar = new vscroll_widget2();
            this.rtfHistory = new Zenmevio.Client.Pc.BizControls.ChatRichTextBox();
            this.lblTooltip = new Zenmevio.Client.Pc.BizControls.XConversationTip();
            this.btnSend = new Zenmevio.Client.Pc.BizControls.Conversation.SendMessageButton();
            this.pnlForWhiteBackground = new System.Windows.Forms.Panel();
            this.inputVScrollBar = new vscroll_widget2();
            this.rtfInput = new Zenmevio.Client.Pc.BizControls.ChatRichTextBox();
            this.pnlSendTypeImage = new System.Windows.Forms.Panel();
            this.picSendTypeImage = new System.Windows.Forms.PictureBox();
            this.lblSMSSendInfo = new Zenmevio.Client.Pc.BizControls.HtmlLabel();
            this.tsSendMessage = new Zenmevio.Client.Pc.BizControls.IMToolstrip();
            this.tsbEmoticons = new System.Windows.Forms.ToolStripButton();
            this.tsFont = new System.Windows.Forms.ToolStripSplitButton();
            this.menuSetFont = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
            this.tsSetUnifiedFont = new System.Windows.Forms.ToolStripMenuItem();
            this.tsSdPicture = new System.Windows.Forms.ToolStripButton();
            this.tsSendNudge = new System.Windows.Forms.ToolStripButton();
            this.tsChangBackground = new System.Windows.Forms.ToolStripButton();
            this.pnlShowRight = new System.Windows.Forms.Panel();
            this.pictShowRight = new System.Windows.Forms.PictureBox();
            this.pnlNav = new System.Windows.Forms.Panel();
            this.miOperate = new System.Windows.Forms.ToolStripMenuItem();
            this.mainMenuOperate = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
            this.tsOperationInvite = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsOperationSendMessage = new Zenmevio.Client.Pc.BizControls.menu_radioitem();
            this.tsOperationSendSMS = new Zenmevio.Client.Pc.BizControls.menu_radioitem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsOperationIVR = new System.Windows.Forms.ToolStripMenuItem();
            this.tsOperationSendFile = new System.Windows.Forms.ToolStripMenuItem();
            this.tsOperationMessageHistory = new System.Windows.Forms.ToolStripMenuItem();
            this.tsOperationContactInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.tsOperationBlock = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.tsToolsOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.tsOperationClose = new System.Windows.Forms.ToolStripMenuItem();
            this.miEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.miTools = new System.Windows.Forms.ToolStripMenuItem();
            this.mainMenuTools = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
            this.tsToolsFront = new System.Windows.Forms.ToolStripMenuItem();
            this.miHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.mainMenuHelp = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
            this.tsMainHelpTopic = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.tsMainHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlContainer = new System.Windows.Forms.Panel();
            this.plShowToolStrip = new System.Windows.Forms.Panel();
            this.pictShowToolStrip = new System.Windows.Forms.PictureBox();
            this.menuContctOperate = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
            this.tsSaveContactPortrait = new System.Windows.Forms.ToolStripMenuItem();
            this.tsUserContactPortrait = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.tsStartTwoConversation = new System.Windows.Forms.ToolStripMenuItem();
            this.tsOpenMobileToContact = new System.Windows.Forms.ToolStripMenuItem();
            this.tsBlockContact = new System.Windows.Forms.ToolStripMenuItem();
            this.tsViewContactDetail = new System.Windows.Forms.ToolStripMenuItem();
            this.tsInviteOperater = new System.Windows.Forms.ToolStripSeparator();
            this.tsInviteContactOpenFetion = new System.Windows.Forms.ToolStripMenuItem();
            this.tsAddToFriend = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlRight.SuspendLayout();
            this.menuSendType.SuspendLayout();
            this.menuHistoryChat.SuspendLayout();
            this.menuCaptureScreenITB.SuspendLayout();
            this.menuInputChat.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.tsMain.SuspendLayout();
            this.menuSendFile.SuspendLayout();
            this.menuAddBlock.SuspendLayout();
            this.menuReportBadUrl.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.pnlCenter.SuspendLayout();
            this.scMain.Panel1.SuspendLayout();
            this.scMain.Panel2.SuspendLayout();
            this.scMain.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pnlForWhiteBackground.SuspendLayout();
            this.pnlSendTypeImage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picSendTypeImage)).BeginInit();
            this.tsSendMessage.SuspendLayout();
            this.menuSetFont.SuspendLayout();
            this.pnlShowRight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictShowRight)).BeginInit();
            this.mainMenuOperate.SuspendLayout();
            this.mainMenuTools.SuspendLayout();
            this.mainMenuHelp.SuspendLayout();
            this.pnlContainer.SuspendLayout();
            this.plShowToolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictShowToolStrip)).BeginInit();
            this.menuContctOperate.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlRight
            // 
            this.pnlRight.BackColor = System.Drawing.Color.Transparent;
            this.pnlRight.Controls.Add(this.picContact);
            this.pnlRight.Controls.Add(this.pnlContactFetionShow);
            this.pnlRight.Controls.Add(this.pnlImageOwner);
            this.pnlRight.Controls.Add(this.pnlUserFetionShow);
            this.pnlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlRight.Location = new System.Drawing.Point(550, 0);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Padding = new System.Windows.Forms.Padding(2, 4, 6, 3);
            this.pnlRight.Size = new System.Drawing.Size(140, 772);
            this.pnlRight.TabIndex = 2;
            // 
            // picContact
            // 
            this.picContact.BackColor = System.Drawing.Color.Transparent;
            this.picContact.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(170)))), ((int)(((byte)(220)))));
            this.picContact.Contact = null;
            this.picContact.DropDown = null;
            this.picContact.FetionNo = "";
            this.picContact.Framwork = null;
            this.picContact.Image = null;
            this.picContact.Location = new System.Drawing.Point(3, 3);
            this.picContact.Margin = new System.Windows.Forms.Padding(0);
            this.picContact.MobileNo = "";
            this.picContact.Name = "picContact";
            this.picContact.Size = new System.Drawing.Size(135, 184);
            this.picContact.TabIndex = 0;
            this.picContact.TabStop = false;
            this.picContact.ToolTipText = "";
            this.picContact.VIPImage = null;
            ((ContactInfoControl)(this.picContact)).PictureMouseClick += new System.EventHandler<System.Windows.Forms.MouseEventArgs>(this.picContact_Click);
            // 
            // pnlContactFetionShow
            // 
            this.pnlContactFetionShow.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlContactFetionShow.Location = new System.Drawing.Point(2, 4);
            this.pnlContactFetionShow.Name = "pnlContactFetionShow";
            this.pnlContactFetionShow.Size = new System.Drawing.Size(132, 245);
            this.pnlContactFetionShow.TabIndex = 3;
            // 
            // pnlImageOwner
            // 
            this.pnlImageOwner.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.pnlImageOwner.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pnlImageOwner.Location = new System.Drawing.Point(3, 620);
            this.pnlImageOwner.Name = "pnlImageOwner";
            this.pnlImageOwner.Size = new System.Drawing.Size(135, 150);
            this.pnlImageOwner.TabIndex = 1;
            // 
            // pnlUserFetionShow
            // 
            this.pnlUserFetionShow.BackColor = System.Drawing.Color.Transparent;
            this.pnlUserFetionShow.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlUserFetionShow.Location = new System.Drawing.Point(2, 554);
            this.pnlUserFetionShow.Name = "pnlUserFetionShow";
            this.pnlUserFetionShow.Size = new System.Drawing.Size(132, 215);
            this.pnlUserFetionShow.TabIndex = 2;
            // 
            // menuSendType
            // 
            this.menuSendType.drop_to_down = true;
            this.menuSendType.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsSendEnter,
            this.tsSendCtrlEnter});
            this.menuSendType.Name = "contextMenuSendMessage";
            this.menuSendType.OwnerObject = null;
            this.menuSendType.Size = new System.Drawing.Size(216, 48);
            this.menuSendType.UseMnemonic = true;
            // 
            // tsSendEnter
            // 
            this.tsSendEnter.Checked = true;
            this.tsSendEnter.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsSendEnter.Name = "tsSendEnter";
            this.tsSendEnter.Size = new System.Drawing.Size(215, 22);
            this.tsSendEnter.Text = "按 Enter 键发送消息";
            this.tsSendEnter.Click += new System.EventHandler(this.tsSendEnter_Click);
            // 
            // tsSendCtrlEnter
            // 
            this.tsSendCtrlEnter.Name = "tsSendCtrlEnter";
            this.tsSendCtrlEnter.Size = new System.Drawing.Size(215, 22);
            this.tsSendCtrlEnter.Text = "按 Ctrl+Enter 键发送消息";
            this.tsSendCtrlEnter.Click += new System.EventHandler(this.tsSendCtrlEnter_Click);
            // 
            // menuHistoryChat
            // 
            this.menuHistoryChat.drop_to_down = true;
            this.menuHistoryChat.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsHistoryChatCopy,
            this.tsHistoryChatSelectAll,
            this.tsHistorySeparator2,
            this.tsHistoryChatSendToMe,
            this.tsHistorySeparator,
            this.tsHistoryAddToCustomEmotion,
            this.tsHistorySaveAsImage});
            this.menuHistoryChat.Name = "menuHistoryChat";
            this.menuHistoryChat.OwnerObject = null;
            this.menuHistoryChat.Size = new System.Drawing.Size(193, 126);
            this.menuHistoryChat.UseMnemonic = true;
            // 
            // tsHistoryChatCopy
            // 
            this.tsHistoryChatCopy.Name = "tsHistoryChatCopy";
            this.tsHistoryChatCopy.Size = new System.Drawing.Size(192, 22);
            this.tsHistoryChatCopy.Text = "复制(&C)";
            this.tsHistoryChatCopy.Click += new System.EventHandler(this.tsHistoryChatCopy_Click);
            // 
            // tsHistoryChatSelectAll
            // 
            this.tsHistoryChatSelectAll.Name = "tsHistoryChatSelectAll";
            this.tsHistoryChatSelectAll.Size = new System.Drawing.Size(192, 22);
            this.tsHistoryChatSelectAll.Text = "全选(&A)";
            this.tsHistoryChatSelectAll.Click += new System.EventHandler(this.tsHistoryChatSelectAll_Click);
            // 
            // tsHistorySeparator2
            // 
            this.tsHistorySeparator2.Name = "tsHistorySeparator2";
            this.tsHistorySeparator2.Size = new System.Drawing.Size(189, 6);
            // 
            // tsHistoryChatSendToMe
            // 
            this.tsHistoryChatSendToMe.Name = "tsHistoryChatSendToMe";
            this.tsHistoryChatSendToMe.Size = new System.Drawing.Size(192, 22);
            this.tsHistoryChatSendToMe.Text = "发送到自己手机上(&M)";
            this.tsHistoryChatSendToMe.Click += new System.EventHandler(this.tsHistoryChatSendToMe_Click);
            // 
            // tsHistorySeparator
            // 
            this.tsHistorySeparator.Name = "tsHistorySeparator";
            this.tsHistorySeparator.Size = new System.Drawing.Size(189, 6);
            // 
            // tsHistoryAddToCustomEmotion
            // 
            this.tsHistoryAddToCustomEmotion.Name = "tsHistoryAddToCustomEmotion";
            this.tsHistoryAddToCustomEmotion.Size = new System.Drawing.Size(192, 22);
            this.tsHistoryAddToCustomEmotion.Text = "添加为表情(&E)...";
            this.tsHistoryAddToCustomEmotion.Click += new System.EventHandler(this.tsHistoryAddToCustomEmotion_Click);
            // 
            // tsHistorySaveAsImage
            // 
            this.tsHistorySaveAsImage.Name = "tsHistorySaveAsImage";
            this.tsHistorySaveAsImage.Size = new System.Drawing.Size(192, 22);
            this.tsHistorySaveAsImage.Text = "保存为图片(&S)...";
            this.tsHistorySaveAsImage.Click += new System.EventHandler(this.tsHistorySaveAsImage_Click);
            // 
            // menuCaptureScreenITB
            // 
            this.menuCaptureScreenITB.drop_to_down = false;
            this.menuCaptureScreenITB.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsCaptureScreenMinFormITB,
            this.tsCaptureScreenDirectITB});
            this.menuCaptureScreenITB.Name = "menuCaptureScreenITB";
            this.menuCaptureScreenITB.OwnerItem = this.tsCaptureScreenITB;
            this.menuCaptureScreenITB.OwnerObject = null;
            this.menuCaptureScreenITB.Size = new System.Drawing.Size(185, 48);
            this.menuCaptureScreenITB.UseMnemonic = true;
            // 
            // tsCaptureScreenMinFormITB
            // 
            this.tsCaptureScreenMinFormITB.Name = "tsCaptureScreenMinFormITB";
            this.tsCaptureScreenMinFormITB.Size = new System.Drawing.Size(184, 22);
            this.tsCaptureScreenMinFormITB.Text = "当前窗口最小化截屏";
            this.tsCaptureScreenMinFormITB.Click += new System.EventHandler(this.tsCaptureScreenMinFormITB_Click);
            // 
            // tsCaptureScreenDirectITB
            // 
            this.tsCaptureScreenDirectITB.Checked = true;
            this.tsCaptureScreenDirectITB.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsCaptureScreenDirectITB.Name = "tsCaptureScreenDirectITB";
            this.tsCaptureScreenDirectITB.Size = new System.Drawing.Size(184, 22);
            this.tsCaptureScreenDirectITB.Text = "直接截屏";
            this.tsCaptureScreenDirectITB.Click += new System.EventHandler(this.tsCaptureScreenDirectITB_Click);
            // 
            // tsCaptureScreenITB
            // 
            this.tsCaptureScreenITB.AutoSize = false;
            this.tsCaptureScreenITB.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsCaptureScreenITB.DropDown = this.menuCaptureScreenITB;
            this.tsCaptureScreenITB.Image = ((System.Drawing.Image)(resources.GetObject("tsCaptureScreenITB.Image")));
            this.tsCaptureScreenITB.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsCaptureScreenITB.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsCaptureScreenITB.Margin = new System.Windows.Forms.Padding(0);
            this.tsCaptureScreenITB.Name = "tsCaptureScreenITB";
            this.tsCaptureScreenITB.Size = new System.Drawing.Size(40, 27);
            this.tsCaptureScreenITB.ButtonClick += new System.EventHandler(this.tsCaptureScreenITB_ButtonClick);
            // 
            // menuInputChat
            // 
            this.menuInputChat.drop_to_down = true;
            this.menuInputChat.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsInputChatUndo,
            this.toolStripSeparator2,
            this.tsInputChatCut,
            this.tsInputChatCopy,
            this.tsInputChatPaste,
            this.tsInputChatDelete,
            this.toolStripSeparator3,
            this.tsInputChatSelectALl,
            this.toolStripSeparator9,
            this.tsInputChangeFont});
            this.menuInputChat.Name = "menuInputChat";
            this.menuInputChat.OwnerObject = null;
            this.menuInputChat.Size = new System.Drawing.Size(148, 176);
            this.menuInputChat.UseMnemonic = true;
            // 
            // tsInputChatUndo
            // 
            this.tsInputChatUndo.Name = "tsInputChatUndo";
            this.tsInputChatUndo.Size = new System.Drawing.Size(147, 22);
            this.tsInputChatUndo.Text = "撤销(&U)";
            this.tsInputChatUndo.Click += new System.EventHandler(this.tsInputChatCancel_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(144, 6);
            // 
            // tsInputChatCut
            // 
            this.tsInputChatCut.Name = "tsInputChatCut";
            this.tsInputChatCut.Size = new System.Drawing.Size(147, 22);
            this.tsInputChatCut.Text = "剪切(&T) ";
            this.tsInputChatCut.Click += new System.EventHandler(this.tsInputChatCut_Click);
            // 
            // tsInputChatCopy
            // 
            this.tsInputChatCopy.Name = "tsInputChatCopy";
            this.tsInputChatCopy.Size = new System.Drawing.Size(147, 22);
            this.tsInputChatCopy.Text = "复制(&C) ";
            this.tsInputChatCopy.Click += new System.EventHandler(this.tsInputChatCopy_Click);
            // 
            // tsInputChatPaste
            // 
            this.tsInputChatPaste.Name = "tsInputChatPaste";
            this.tsInputChatPaste.Size = new System.Drawing.Size(147, 22);
            this.tsInputChatPaste.Text = "粘贴(&P)";
            this.tsInputChatPaste.Click += new System.EventHandler(this.tsInputChatPaste_Click);
            // 
            // tsInputChatDelete
            // 
            this.tsInputChatDelete.Name = "tsInputChatDelete";
            this.tsInputChatDelete.Size = new System.Drawing.Size(147, 22);
            this.tsInputChatDelete.Text = "删除(&D)";
            this.tsInputChatDelete.Click += new System.EventHandler(this.tsInputChatDelete_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(144, 6);
            // 
            // tsInputChatSelectALl
            // 
            this.tsInputChatSelectALl.Name = "tsInputChatSelectALl";
            this.tsInputChatSelectALl.Size = new System.Drawing.Size(147, 22);
            this.tsInputChatSelectALl.Text = "全选(&A)";
            this.tsInputChatSelectALl.Click += new System.EventHandler(this.tsInputChatSelectALl_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(144, 6);
            // 
            // tsInputChangeFont
            // 
            this.tsInputChangeFont.Name = "tsInputChangeFont";
            this.tsInputChangeFont.Size = new System.Drawing.Size(147, 22);
            this.tsInputChangeFont.Text = "修改字体(&F)...";
            this.tsInputChangeFont.Click += new System.EventHandler(this.tsFont_ButtonClick);
            // 
            // openImageFileDialog
            // 
            this.openImageFileDialog.FileName = "openImageFileDialog";
            // 
            // fontDialog
            // 
            this.fontDialog.ShowColor = true;
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(32, 19);
            this.toolStripMenuItem1.Text = "toolStripMenuItem1";
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.tsMain);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
            this.pnlTop.Size = new System.Drawing.Size(700, 47);
            this.pnlTop.TabIndex = 1;
            // 
            // tsMain
            // 
            this.tsMain.AutoSize = false;
            this.tsMain.BackColor = System.Drawing.Color.Transparent;
            this.tsMain.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tsMain.BackgroundImage")));
            this.tsMain.ClickThrough = true;
            this.tsMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tsMain.Font = this.Font;
            this.tsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsMain.ImageScalingSize = new System.Drawing.Size(40, 40);
            this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsAddFriend,
            this.tsInvite,
            this.tsSendFile,
            this.tsIVR,
            this.tsbBlock,
            this.tsBlock,
            this.tsReport,
            this.toolStripSeparator1,
            this.tsHistory,
            this.toolStripSeparator10,
            this.tsSendMMS,
            this.tsSendSMS,
            this.toolStripSeparator12,
            this.tsGameHall});
            this.tsMain.Location = new System.Drawing.Point(0, 0);
            this.tsMain.Name = "tsMain";
            this.tsMain.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.tsMain.ShowBackGroundImage = false;
            this.tsMain.Size = new System.Drawing.Size(700, 43);
            this.tsMain.TabIndex = 1;
            this.tsMain.TabStop = true;
            this.tsMain.TopRim = true;
            // 
            // tsAddFriend
            // 
            this.tsAddFriend.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsAddFriend.Image = ((System.Drawing.Image)(resources.GetObject("tsAddFriend.Image")));
            this.tsAddFriend.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsAddFriend.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsAddFriend.Margin = new System.Windows.Forms.Padding(0);
            this.tsAddFriend.Name = "tsAddFriend";
            this.tsAddFriend.Size = new System.Drawing.Size(44, 42);
            this.tsAddFriend.Visible = false;
            this.tsAddFriend.Click += new System.EventHandler(this.tsAddFriend_Click);
            // 
            // tsInvite
            // 
            this.tsInvite.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsInvite.Image = ((System.Drawing.Image)(resources.GetObject("tsInvite.Image")));
            this.tsInvite.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsInvite.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsInvite.Margin = new System.Windows.Forms.Padding(0);
            this.tsInvite.Name = "tsInvite";
            this.tsInvite.Size = new System.Drawing.Size(44, 42);
            this.tsInvite.Text = "邀请好友加入会话(&I)";
            this.tsInvite.Click += new System.EventHandler(this.tsInvite_Click);
            // 
            // tsSendFile
            // 
            this.tsSendFile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsSendFile.DropDown = this.menuSendFile;
            this.tsSendFile.DropDownButtonWidth = 12;
            this.tsSendFile.Image = global::Zenmevio.Client.Pc.Properties.Resources.file;
            this.tsSendFile.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsSendFile.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsSendFile.Margin = new System.Windows.Forms.Padding(0);
            this.tsSendFile.Name = "tsSendFile";
            this.tsSendFile.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.tsSendFile.Size = new System.Drawing.Size(57, 42);
            this.tsSendFile.Text = "文件传输(&F)";
            this.tsSendFile.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsSendFile.ButtonClick += new System.EventHandler(this.tsSendFile_ButtonClick);
            // 
            // menuSendFile
            // 
            this.menuSendFile.drop_to_down = true;
            this.menuSendFile.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuSendFileDirect,
            this.menuSendFileToMobile});
            this.menuSendFile.Name = "menuSendFile";
            this.menuSendFile.OwnerItem = this.tsSendFile;
            this.menuSendFile.OwnerObject = null;
            this.menuSendFile.Size = new System.Drawing.Size(137, 48);
            this.menuSendFile.UseMnemonic = true;
            // 
            // menuSendFileDirect
            // 
            this.menuSendFileDirect.Name = "menuSendFileDirect";
            this.menuSendFileDirect.Size = new System.Drawing.Size(136, 22);
            this.menuSendFileDirect.Text = "直接发送";
            this.menuSendFileDirect.Click += new System.EventHandler(this.menuSendFileDirect_Click);
            // 
            // menuSendFileToMobile
            // 
            this.menuSendFileToMobile.Name = "menuSendFileToMobile";
            this.menuSendFileToMobile.Size = new System.Drawing.Size(136, 22);
            this.menuSendFileToMobile.Text = "发送到手机";
            this.menuSendFileToMobile.Click += new System.EventHandler(this.menuSendFileToMobile_Click);
            // 
            // tsIVR
            // 
            this.tsIVR.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsIVR.Image = ((System.Drawing.Image)(resources.GetObject("tsIVR.Image")));
            this.tsIVR.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsIVR.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsIVR.Margin = new System.Windows.Forms.Padding(0);
            this.tsIVR.Name = "tsIVR";
            this.tsIVR.Size = new System.Drawing.Size(44, 42);
            this.tsIVR.Text = "飞信语聊(&P)";
            this.tsIVR.Click += new System.EventHandler(this.tsIVR_Click);
            // 
            // tsbBlock
            // 
            this.tsbBlock.AutoSize = false;
            this.tsbBlock.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbBlock.DropDown = this.menuAddBlock;
            this.tsbBlock.DropDownButtonWidth = 12;
            this.tsbBlock.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsbBlock.Image = ((System.Drawing.Image)(resources.GetObject("tsbBlock.Image")));
            this.tsbBlock.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbBlock.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbBlock.Margin = new System.Windows.Forms.Padding(0);
            this.tsbBlock.Name = "tsbBlock";
            this.tsbBlock.Size = new System.Drawing.Size(57, 42);
            this.tsbBlock.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbBlock.ButtonClick += new System.EventHandler(this.tsbBlock_ButtonClick);
            // 
            // menuAddBlock
            // 
            this.menuAddBlock.drop_to_down = true;
            this.menuAddBlock.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsMenuAddBlock,
            this.tsMenuRefuseGroupBlock,
            this.tsMenuRefuseBlock});
            this.menuAddBlock.Name = "menuAddBlock";
            this.menuAddBlock.OwnerItem = this.tsbBlock;
            this.menuAddBlock.OwnerObject = null;
            this.menuAddBlock.Size = new System.Drawing.Size(221, 70);
            this.menuAddBlock.Text = "menuAddBlock";
            this.menuAddBlock.UseMnemonic = true;
            this.menuAddBlock.Opening += new System.ComponentModel.CancelEventHandler(this.menuAddBlock_Opening);
            // 
            // tsMenuAddBlock
            // 
            this.tsMenuAddBlock.Checked = true;
            this.tsMenuAddBlock.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsMenuAddBlock.Name = "tsMenuAddBlock";
            this.tsMenuAddBlock.Size = new System.Drawing.Size(220, 22);
            this.tsMenuAddBlock.Text = "将此人加入黑名单";
            this.tsMenuAddBlock.Click += new System.EventHandler(this.tsMenuAddBlock_Click);
            // 
            // tsMenuRefuseGroupBlock
            // 
            this.tsMenuRefuseGroupBlock.Name = "tsMenuRefuseGroupBlock";
            this.tsMenuRefuseGroupBlock.Size = new System.Drawing.Size(220, 22);
            this.tsMenuRefuseGroupBlock.Text = "屏蔽来自此群的陌生人会话";
            this.tsMenuRefuseGroupBlock.Click += new System.EventHandler(this.tsMenuRefuseGroupBlock_Click);
            // 
            // tsMenuRefuseBlock
            // 
            this.tsMenuRefuseBlock.Name = "tsMenuRefuseBlock";
            this.tsMenuRefuseBlock.Size = new System.Drawing.Size(220, 22);
            this.tsMenuRefuseBlock.Text = "屏蔽所有陌生人会话";
            this.tsMenuRefuseBlock.Click += new System.EventHandler(this.tsMenuRefuseBlock_Click);
            // 
            // tsBlock
            // 
            this.tsBlock.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsBlock.DropDown = this.menuBlockUsers;
            this.tsBlock.Image = ((System.Drawing.Image)(resources.GetObject("tsBlock.Image")));
            this.tsBlock.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsBlock.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBlock.Margin = new System.Windows.Forms.Padding(0);
            this.tsBlock.Name = "tsBlock";
            this.tsBlock.ShowDropDownArrow = false;
            this.tsBlock.Size = new System.Drawing.Size(44, 42);
            this.tsBlock.Click += new System.EventHandler(this.tsBlock_Click);
            // 
            // menuBlockUsers
            // 
            this.menuBlockUsers.drop_to_down = true;
            this.menuBlockUsers.Name = "menuBlockUsers";
            this.menuBlockUsers.OwnerItem = this.tsBlock;
            this.menuBlockUsers.OwnerObject = null;
            this.menuBlockUsers.Size = new System.Drawing.Size(61, 4);
            this.menuBlockUsers.UseMnemonic = true;
            // 
            // tsReport
            // 
            this.tsReport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsReport.DropDown = this.menuReportBadUrl;
            this.tsReport.DropDownButtonWidth = 12;
            this.tsReport.Image = ((System.Drawing.Image)(resources.GetObject("tsReport.Image")));
            this.tsReport.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsReport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsReport.Margin = new System.Windows.Forms.Padding(0);
            this.tsReport.Name = "tsReport";
            this.tsReport.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.tsReport.Size = new System.Drawing.Size(57, 42);
            this.tsReport.Text = "举报(&R)";
            this.tsReport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsReport.Click += new System.EventHandler(this.tsReport_Click);
            this.tsReport.ButtonClick += new System.EventHandler(this.tsReport_ButtonClick);
            // 
            // menuReportBadUrl
            // 
            this.menuReportBadUrl.drop_to_down = true;
            this.menuReportBadUrl.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuReportContact,
            this.ReportBadUrl});
            this.menuReportBadUrl.Name = "menuReportBadUrl";
            this.menuReportBadUrl.OwnerItem = this.tsReport;
            this.menuReportBadUrl.OwnerObject = null;
            this.menuReportBadUrl.Size = new System.Drawing.Size(149, 48);
            this.menuReportBadUrl.UseMnemonic = true;
            // 
            // MenuReportContact
            // 
            this.MenuReportContact.Name = "MenuReportContact";
            this.MenuReportContact.Size = new System.Drawing.Size(148, 22);
            this.MenuReportContact.Text = "举报联系人";
            this.MenuReportContact.Click += new System.EventHandler(this.MenuReportContact_Click);
            // 
            // ReportBadUrl
            // 
            this.ReportBadUrl.Name = "ReportBadUrl";
            this.ReportBadUrl.Size = new System.Drawing.Size(148, 22);
            this.ReportBadUrl.Text = "举报恶意网址";
            this.ReportBadUrl.Click += new System.EventHandler(this.ReportBadUrl_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 42);
            // 
            // tsHistory
            // 
            this.tsHistory.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsHistory.Image = ((System.Drawing.Image)(resources.GetObject("tsHistory.Image")));
            this.tsHistory.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsHistory.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsHistory.Margin = new System.Windows.Forms.Padding(0);
            this.tsHistory.Name = "tsHistory";
            this.tsHistory.ShowDropDownArrow = false;
            this.tsHistory.Size = new System.Drawing.Size(44, 42);
            this.tsHistory.Click += new System.EventHandler(this.tsHistory_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(6, 42);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.toolStripSeparator12.Size = new System.Drawing.Size(6, 42);
            // 
            // tsSendMMS
            // 
            this.tsSendMMS.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsSendMMS.Image = ((System.Drawing.Image)(resources.GetObject("tsSendMMS.Image")));
            this.tsSendMMS.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsSendMMS.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsSendMMS.Margin = new System.Windows.Forms.Padding(0);
            this.tsSendMMS.Name = "tsSendMMS";
            this.tsSendMMS.Size = new System.Drawing.Size(44, 42);
            this.tsSendMMS.Click += new System.EventHandler(this.tsSendMMS_Click);
            // 
            // tsSendSMS
            // 
            this.tsSendSMS.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsSendSMS.Image = ((System.Drawing.Image)(resources.GetObject("tsSendSMS.Image")));
            this.tsSendSMS.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsSendSMS.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsSendSMS.Margin = new System.Windows.Forms.Padding(0);
            this.tsSendSMS.Name = "tsSendSMS";
            this.tsSendSMS.Size = new System.Drawing.Size(44, 42);
            this.tsSendSMS.Click += new System.EventHandler(this.tsSendSMS_Click);
            // 
            // tsGameHall
            // 
            this.tsGameHall.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsGameHall.Image = ((System.Drawing.Image)(resources.GetObject("tsGameHall")));
            this.tsGameHall.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsGameHall.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsGameHall.Margin = new System.Windows.Forms.Padding(0);
            this.tsGameHall.Name = "tsGameHall";
            this.tsGameHall.Text = Zenmevio.Client.Resource.StringTable.User.TipGame;
            this.tsGameHall.Size = new System.Drawing.Size(44, 42);
            this.tsGameHall.Click += new System.EventHandler(this.tsGameHall_Click);
            // 
            // menuCaptureScreen
            // 
            this.menuCaptureScreen.drop_to_down = true;
            this.menuCaptureScreen.Name = "menuSendFile";
            this.menuCaptureScreen.OwnerObject = null;
            this.menuCaptureScreen.Size = new System.Drawing.Size(61, 4);
            this.menuCaptureScreen.UseMnemonic = true;
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.pnlCenter);
            this.pnlBottom.Controls.Add(this.pnlShowRight);
            this.pnlBottom.Controls.Add(this.pnlRight);
            this.pnlBottom.Controls.Add(this.pnlNav);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBottom.Location = new System.Drawing.Point(0, 53);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(700, 772);
            this.pnlBottom.TabIndex = 2;
            // 
            // pnlCenter
            // 
            this.pnlCenter.Controls.Add(this.scMain);
            this.pnlCenter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCenter.Location = new System.Drawing.Point(0, 0);
            this.pnlCenter.Name = "pnlCenter";
            this.pnlCenter.Padding = new System.Windows.Forms.Padding(2, 1, 0, 3);
            this.pnlCenter.Size = new System.Drawing.Size(544, 772);
            this.pnlCenter.TabIndex = 4;
            // 
            // scMain
            // 
            this.scMain.BackColor = System.Drawing.Color.Transparent;
            this.scMain.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(170)))), ((int)(((byte)(220)))));
            this.scMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scMain.Location = new System.Drawing.Point(2, 1);
            this.scMain.Name = "scMain";
            this.scMain.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // scMain.Panel1
            // 
            this.scMain.Panel1.BackColor = System.Drawing.Color.White;
            this.scMain.Panel1.Controls.Add(this.panel1);
            this.scMain.Panel1.Controls.Add(this.lblTooltip);
            this.scMain.Panel1.Margin = new System.Windows.Forms.Padding(4);
            this.scMain.Panel1.Padding = new System.Windows.Forms.Padding(1);
            this.scMain.Panel1MinSize = 70;
            // 
            // scMain.Panel2
            // 
            this.scMain.Panel2.BackColor = System.Drawing.Color.Transparent;
            this.scMain.Panel2.Controls.Add(this.btnSend);
            this.scMain.Panel2.Controls.Add(this.pnlForWhiteBackground);
            this.scMain.Panel2.Controls.Add(this.pnlSendTypeImage);
            this.scMain.Panel2.Controls.Add(this.lblSMSSendInfo);
            this.scMain.Panel2.Controls.Add(this.tsSendMessage);
            this.scMain.Panel2.Padding = new System.Windows.Forms.Padding(1);
            this.scMain.Panel2MinSize = 114;
            this.scMain.Size = new System.Drawing.Size(542, 768);
            this.scMain.SpliteImage = ((System.Drawing.Image)(resources.GetObject("scMain.SpliteImage")));
            this.scMain.SplitterDistance = 513;
            this.scMain.SplitterWidth = 9;
            this.scMain.TabIndex = 0;
            this.scMain.TabStop = false;
            this.scMain.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.scMain_SplitterMoved);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.historyVScrollBar);
            this.panel1.Controls.Add(this.rtfHistory);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(1, 18);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.panel1.Size = new System.Drawing.Size(540, 494);
            this.panel1.TabIndex = 1;
            // 
            // historyVScrollBar
            // 
            this.historyVScrollBar.active_arrow_color = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(96)))), ((int)(((byte)(168)))));
            this.historyVScrollBar.active_arrow_frame_color = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(149)))), ((int)(((byte)(204)))));
            this.historyVScrollBar.active_thumb_frame_color = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(149)))), ((int)(((byte)(204)))));
            this.historyVScrollBar.arrow_color = System.Drawing.Color.FromArgb(((int)(((byte)(136)))), ((int)(((byte)(152)))), ((int)(((byte)(152)))));
            this.historyVScrollBar.begin_color = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(247)))), ((int)(((byte)(250)))));
            this.historyVScrollBar.cover_host = true;
            this.historyVScrollBar.end_color = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(234)))), ((int)(((byte)(243)))));
            this.historyVScrollBar.for_buddytree = false;
            this.historyVScrollBar.for_pane = false;
            this.historyVScrollBar.frame_color = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(234)))), ((int)(((byte)(243)))));
            this.historyVScrollBar.hook_host = true;
            this.historyVScrollBar.host = null;
            this.historyVScrollBar.hot_begin_color = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(247)))), ((int)(((byte)(250)))));
            this.historyVScrollBar.hot_end_color = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(232)))), ((int)(((byte)(245)))));
            this.historyVScrollBar.Location = new System.Drawing.Point(415, 303);
            this.historyVScrollBar.Name = "historyVScrollBar";
            this.historyVScrollBar.sensitive = true;
            this.historyVScrollBar.ShowScroll2endArrow = false;
            this.historyVScrollBar.Size = new System.Drawing.Size(75, 23);
            this.historyVScrollBar.stylized_mode = false;
            this.historyVScrollBar.TabIndex = 1;
            this.historyVScrollBar.Text = "vscroll_widget1";
            this.historyVScrollBar.thumb_frame_color = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(193)))), ((int)(((byte)(218)))));
            this.historyVScrollBar.toggle_begin_color = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(247)))), ((int)(((byte)(250)))));
            this.historyVScrollBar.toggle_end_color = System.Drawing.Color.FromArgb(((int)(((byte)(172)))), ((int)(((byte)(231)))), ((int)(((byte)(255)))));
            this.historyVScrollBar.tunnel_color = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.historyVScrollBar.Visible = false;
            // 
            // rtfHistory
            // 
            this.rtfHistory.BackColor = System.Drawing.Color.White;
            this.rtfHistory.BorderColor = System.Drawing.Color.Empty;
            this.rtfHistory.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtfHistory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtfHistory.Location = new System.Drawing.Point(4, 0);
            this.rtfHistory.Name = "rtfHistory";
            this.rtfHistory.ReadOnly = true;
            this.rtfHistory.Size = new System.Drawing.Size(536, 494);
            this.rtfHistory.SupportDualFont = false;
            this.rtfHistory.TabIndex = 0;
            this.rtfHistory.TabStop = false;
            this.rtfHistory.Text = "";
            this.rtfHistory.TextEx = "";
            this.rtfHistory.Transparent = false;
            this.rtfHistory.VscrollBar = null;
            // 
            // lblTooltip
            // 
            this.lblTooltip.BackColor = System.Drawing.Color.Transparent;
            this.lblTooltip.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTooltip.HTML = "";
            this.lblTooltip.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(170)))), ((int)(((byte)(220)))));
            this.lblTooltip.Location = new System.Drawing.Point(1, 1);
            this.lblTooltip.Name = "lblTooltip";
            this.lblTooltip.Size = new System.Drawing.Size(540, 17);
            this.lblTooltip.TabIndex = 0;
            this.lblTooltip.TabStop = false;
            this.lblTooltip.TextFont = new System.Drawing.Font("宋体", 9F);
            this.lblTooltip.TipImage = ((System.Drawing.Image)(resources.GetObject("lblTooltip.TipImage")));
            this.lblTooltip.UseSymbol = true;
            this.lblTooltip.Visible = false;
            // 
            // btnSend
            // 
            this.btnSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSend.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(239)))), ((int)(((byte)(228)))));
            this.btnSend.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSend.BackgroundImage")));
            this.btnSend.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(170)))), ((int)(((byte)(220)))));
            this.btnSend.Disabled = false;
            this.btnSend.DisabledBackgroudColor = System.Drawing.Color.White;
            this.btnSend.DisabledBackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSend.DisabledBackgroundImage")));
            this.btnSend.DisabledBorderColor = System.Drawing.Color.Gray;
            this.btnSend.DisabledDropDownButtonImage = ((System.Drawing.Image)(resources.GetObject("btnSend.DisabledDropDownButtonImage")));
            this.btnSend.DisabledForeColor = System.Drawing.Color.Gray;
            this.btnSend.DropDownButtonImage = ((System.Drawing.Image)(resources.GetObject("btnSend.DropDownButtonImage")));
            this.btnSend.DropDownMenu = this.menuSendType;
            this.btnSend.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold);
            this.btnSend.Location = new System.Drawing.Point(442, 218);
            this.btnSend.Name = "btnSend";
            this.btnSend.Padding = new System.Windows.Forms.Padding(1);
            this.btnSend.Size = new System.Drawing.Size(100, 28);
            this.btnSend.TabIndex = 2;
            this.btnSend.TabStop = false;
            this.btnSend.Text = "发送";
            this.btnSend.ToolTipText = "点击发送聊天信息";
            this.btnSend.ButtonClick += new System.EventHandler(this.btnSend_ButtonClick);
            // 
            // pnlForWhiteBackground
            // 
            this.pnlForWhiteBackground.BackColor = System.Drawing.Color.Transparent;
            this.pnlForWhiteBackground.Controls.Add(this.inputVScrollBar);
            this.pnlForWhiteBackground.Controls.Add(this.rtfInput);
            this.pnlForWhiteBackground.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlForWhiteBackground.Location = new System.Drawing.Point(95, 1);
            this.pnlForWhiteBackground.Name = "pnlForWhiteBackground";
            this.pnlForWhiteBackground.Size = new System.Drawing.Size(446, 216);
            this.pnlForWhiteBackground.TabIndex = idleCount;
            // 
            // inputVScrollBar
            // 
            this.inputVScrollBar.active_arrow_color = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(96)))), ((int)(((byte)(168)))));
            this.inputVScrollBar.active_arrow_frame_color = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(149)))), ((int)(((byte)(204)))));
            this.inputVScrollBar.active_thumb_frame_color = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(149)))), ((int)(((byte)(204)))));
            this.inputVScrollBar.arrow_color = System.Drawing.Color.FromArgb(((int)(((byte)(136)))), ((int)(((byte)(152)))), ((int)(((byte)(152)))));
            this.inputVScrollBar.begin_color = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(247)))), ((int)(((byte)(250)))));
            this.inputVScrollBar.cover_host = true;
            this.inputVScrollBar.end_color = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(234)))), ((int)(((byte)(243)))));
            this.inputVScrollBar.for_buddytree = false;
            this.inputVScrollBar.for_pane = false;
            this.inputVScrollBar.frame_color = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(234)))), ((int)(((byte)(243)))));
            this.inputVScrollBar.hook_host = true;
            this.inputVScrollBar.host = null;
            this.inputVScrollBar.hot_begin_color = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(247)))), ((int)(((byte)(250)))));
            this.inputVScrollBar.hot_end_color = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(232)))), ((int)(((byte)(245)))));
            this.inputVScrollBar.Location = new System.Drawing.Point(345, 46);
            this.inputVScrollBar.Name = "inputVScrollBar";
            this.inputVScrollBar.sensitive = true;
            this.inputVScrollBar.ShowScroll2endArrow = false;
            this.inputVScrollBar.Size = new System.Drawing.Size(75, 23);
            this.inputVScrollBar.stylized_mode = false;
            this.inputVScrollBar.TabIndex = 1;
            this.inputVScrollBar.Text = "vscroll_widget2";
            this.inputVScrollBar.thumb_frame_color = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(193)))), ((int)(((byte)(218)))));
            this.inputVScrollBar.toggle_begin_color = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(247)))), ((int)(((byte)(250)))));
            this.inputVScrollBar.toggle_end_color = System.Drawing.Color.FromArgb(((int)(((byte)(172)))), ((int)(((byte)(231)))), ((int)(((byte)(255)))));
            this.inputVScrollBar.tunnel_color = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.inputVScrollBar.Visible = false;
            // 
            // rtfInput
            // 
            this.rtfInput.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rtfInput.BackColor = System.Drawing.Color.White;
            this.rtfInput.BorderColor = System.Drawing.Color.Empty;
            this.rtfInput.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtfInput.Location = new System.Drawing.Point(6, 4);
            this.rtfInput.Margin = new System.Windows.Forms.Padding(idleCount);
            this.rtfInput.MaxLength = 500;
            this.rtfInput.Name = "rtfInput";
            this.rtfInput.Size = new System.Drawing.Size(436, 205);
            this.rtfInput.SupportDualFont = false;
            this.rtfInput.TabIndex = 0;
            this.rtfInput.Text = "";
            this.rtfInput.TextEx = "";
            this.rtfInput.Transparent = false;
            this.rtfInput.VscrollBar = null;
            // 
            // pnlSendTypeImage
            // 
            this.pnlSendTypeImage.BackColor = System.Drawing.Color.White;
            this.pnlSendTypeImage.Controls.Add(this.picSendTypeImage);
            this.pnlSendTypeImage.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlSendTypeImage.Location = new System.Drawing.Point(1, 1);
            this.pnlSendTypeImage.Name = "pnlSendTypeImage";
            this.pnlSendTypeImage.Padding = new System.Windows.Forms.Padding(3, 5, 2, 2);
            this.pnlSendTypeImage.Size = new System.Drawing.Size(94, 216);
            this.pnlSendTypeImage.TabIndex = 12;
            // 
            // picSendTypeImage
            // 
            this.picSendTypeImage.Dock = System.Windows.Forms.DockStyle.Top;
            this.picSendTypeImage.Image = ((System.Drawing.Image)(resources.GetObject("picSendTypeImage.Image")));
            this.picSendTypeImage.Location = new System.Drawing.Point(3, 5);
            this.picSendTypeImage.Name = "picSendTypeImage";
            this.picSendTypeImage.Size = new System.Drawing.Size(89, 81);
            this.picSendTypeImage.TabIndex = 1;
            this.picSendTypeImage.TabStop = false;
            // 
            // lblSMSSendInfo
            // 
            this.lblSMSSendInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSMSSendInfo.BackColor = System.Drawing.Color.White;
            this.lblSMSSendInfo.ForeColor = System.Drawing.Color.MediumBlue;
            this.lblSMSSendInfo.LinkColor = System.Drawing.Color.Blue;
            this.lblSMSSendInfo.Location = new System.Drawing.Point(324, 219);
            this.lblSMSSendInfo.Name = "lblSMSSendInfo";
            this.lblSMSSendInfo.ShowBackgroundImage = false;
            this.lblSMSSendInfo.Size = new System.Drawing.Size(120, 26);
            this.lblSMSSendInfo.SpaceDistance = 6;
            this.lblSMSSendInfo.TabIndex = 9;
            this.lblSMSSendInfo.Text = "还可输入282个字符";
            // 
            // tsSendMessage
            // 
            this.tsSendMessage.AutoSize = false;
            this.tsSendMessage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.tsSendMessage.ClickThrough = true;
            this.tsSendMessage.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tsSendMessage.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsSendMessage.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbEmoticons,
            this.tsFont,
            this.tsSdPicture,
            this.tsCaptureScreenITB,
            this.tsSendNudge,
            this.tsChangBackground});
            this.tsSendMessage.Location = new System.Drawing.Point(1, 217);
            this.tsSendMessage.Name = "tsSendMessage";
            this.tsSendMessage.Padding = new System.Windows.Forms.Padding(2);
            this.tsSendMessage.ShowBackGroundImage = true;
            this.tsSendMessage.Size = new System.Drawing.Size(540, 28);
            this.tsSendMessage.TabIndex = 1;
            this.tsSendMessage.TabStop = true;
            this.tsSendMessage.TopRim = true;
            // 
            // tsbEmoticons
            // 
            this.tsbEmoticons.AutoSize = false;
            this.tsbEmoticons.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbEmoticons.Image = ((System.Drawing.Image)(resources.GetObject("tsbEmoticons.Image")));
            this.tsbEmoticons.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbEmoticons.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.tsbEmoticons.Name = "tsbEmoticons";
            this.tsbEmoticons.Size = new System.Drawing.Size(30, 27);
            this.tsbEmoticons.Text = "显示表情";
            this.tsbEmoticons.Click += new System.EventHandler(this.tsbEmoticons_Click);
            // 
            // tsFont
            // 
            this.tsFont.AutoSize = false;
            this.tsFont.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsFont.DropDown = this.menuSetFont;
            this.tsFont.Image = ((System.Drawing.Image)(resources.GetObject("tsFont.Image")));
            this.tsFont.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsFont.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsFont.Name = "tsFont";
            this.tsFont.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.tsFont.Size = new System.Drawing.Size(35, 27);
            this.tsFont.Text = "设置字体";
            this.tsFont.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            this.tsFont.TextDirection = System.Windows.Forms.ToolStripTextDirection.Vertical90;
            this.tsFont.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsFont.ButtonClick += new System.EventHandler(this.tsFont_ButtonClick);
            // 
            // menuSetFont
            // 
            this.menuSetFont.drop_to_down = false;
            this.menuSetFont.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsSetUnifiedFont});
            this.menuSetFont.Name = "menuSetFont";
            this.menuSetFont.OwnerItem = this.tsFont;
            this.menuSetFont.OwnerObject = null;
            this.menuSetFont.Size = new System.Drawing.Size(197, 26);
            this.menuSetFont.UseMnemonic = true;
            // 
            // tsSetUnifiedFont
            // 
            this.tsSetUnifiedFont.Name = "tsSetUnifiedFont";
            this.tsSetUnifiedFont.Size = new System.Drawing.Size(196, 22);
            this.tsSetUnifiedFont.Text = "对方消息字体与我一致";
            this.tsSetUnifiedFont.Click += new System.EventHandler(this.tsSetUnifiedFont_Click);
            // 
            // tsSdPicture
            // 
            this.tsSdPicture.AutoSize = false;
            this.tsSdPicture.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsSdPicture.Image = ((System.Drawing.Image)(resources.GetObject("tsSdPicture.Image")));
            this.tsSdPicture.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsSdPicture.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsSdPicture.Name = "tsSdPicture";
            this.tsSdPicture.Size = new System.Drawing.Size(30, 27);
            this.tsSdPicture.Click += new System.EventHandler(this.tsSdPicture_Click);
            // 
            // tsSendNudge
            // 
            this.tsSendNudge.AutoSize = false;
            this.tsSendNudge.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsSendNudge.Image = ((System.Drawing.Image)(resources.GetObject("tsSendNudge.Image")));
            this.tsSendNudge.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsSendNudge.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsSendNudge.Name = "tsSendNudge";
            this.tsSendNudge.Size = new System.Drawing.Size(30, 27);
            this.tsSendNudge.Text = "发送窗口闪屏 Alt+N";
            this.tsSendNudge.Click += new System.EventHandler(this.tsSendNudge_Click);
            // 
            // tsChangBackground
            // 
            this.tsChangBackground.AutoSize = false;
            this.tsChangBackground.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsChangBackground.Image = ((System.Drawing.Image)(resources.GetObject("tsChangBackground.Image")));
            this.tsChangBackground.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsChangBackground.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.tsChangBackground.Name = "tsChangBackground";
            this.tsChangBackground.Size = new System.Drawing.Size(30, 27);
            this.tsChangBackground.Text = "设置会话背景";
            this.tsChangBackground.Click += new System.EventHandler(this.tsChangBackground_Click);
            // 
            // pnlShowRight
            // 
            this.pnlShowRight.Controls.Add(this.pictShowRight);
            this.pnlShowRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlShowRight.Location = new System.Drawing.Point(544, 0);
            this.pnlShowRight.Name = "pnlShowRight";
            this.pnlShowRight.Size = new System.Drawing.Size(6, 772);
            this.pnlShowRight.TabIndex = 5;
            // 
            // pictShowRight
            // 
            this.pictShowRight.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictShowRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictShowRight.Location = new System.Drawing.Point(0, 0);
            this.pictShowRight.Name = "pictShowRight";
            this.pictShowRight.Size = new System.Drawing.Size(6, 772);
            this.pictShowRight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictShowRight.TabIndex = 0;
            this.pictShowRight.TabStop = false;
            this.pictShowRight.MouseLeave += new System.EventHandler(this.pictShowRight_MouseLeave);
            this.pictShowRight.Click += new System.EventHandler(this.pictShowRight_Click);
            this.pictShowRight.MouseHover += new System.EventHandler(this.pictShowRight_MouseHover);
            this.pictShowRight.MouseEnter += new System.EventHandler(this.pictShowRight_MouseEnter);
            // 
            // pnlNav
            // 
            this.pnlNav.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlNav.Location = new System.Drawing.Point(690, 0);
            this.pnlNav.Name = "pnlNav";
            this.pnlNav.Size = new System.Drawing.Size(idleCount, 772);
            this.pnlNav.TabIndex = 3;
            this.pnlNav.Visible = false;
            // 
            // miOperate
            // 
            this.miOperate.DropDown = this.mainMenuOperate;
            this.miOperate.Name = "miOperate";
            this.miOperate.Size = new System.Drawing.Size(57, 21);
            this.miOperate.Text = "操作(&O)";
            // 
            // mainMenuOperate
            // 
            this.mainMenuOperate.drop_to_down = true;
            this.mainMenuOperate.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsOperationInvite,
            this.toolStripSeparator4,
            this.tsOperationSendMessage,
            this.tsOperationSendSMS,
            this.toolStripSeparator5,
            this.tsOperationIVR,
            this.tsOperationSendFile,
            this.tsOperationMessageHistory,
            this.tsOperationContactInfo,
            this.tsOperationBlock,
            this.toolStripSeparator6,
            this.tsToolsOptions,
            this.toolStripSeparator8,
            this.tsOperationClose});
            this.mainMenuOperate.Name = "mainMenuOperate";
            this.mainMenuOperate.OwnerItem = this.miOperate;
            this.mainMenuOperate.OwnerObject = null;
            this.mainMenuOperate.RightToLeft = System.Windows.Forms.RightToLeft.Inherit;
            this.mainMenuOperate.ShowCheckMargin = true;
            this.mainMenuOperate.Size = new System.Drawing.Size(256, 248);
            this.mainMenuOperate.UseMnemonic = true;
            // 
            // tsOperationInvite
            // 
            this.tsOperationInvite.Name = "tsOperationInvite";
            this.tsOperationInvite.Size = new System.Drawing.Size(255, 22);
            this.tsOperationInvite.Text = "添加会话参与者(&I)...";
            this.tsOperationInvite.Click += new System.EventHandler(this.tsOperationAddContact_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(252, 6);
            // 
            // tsOperationSendMessage
            // 
            this.tsOperationSendMessage.Checked = true;
            this.tsOperationSendMessage.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsOperationSendMessage.Image = ((System.Drawing.Image)(resources.GetObject("tsOperationSendMessage.Image")));
            this.tsOperationSendMessage.Name = "tsOperationSendMessage";
            this.tsOperationSendMessage.Radioed = true;
            this.tsOperationSendMessage.Size = new System.Drawing.Size(255, 22);
            this.tsOperationSendMessage.Text = "发送即时消息(&M)";
            this.tsOperationSendMessage.Click += new System.EventHandler(this.tsOperationSendMessage_Click);
            // 
            // tsOperationSendSMS
            // 
            this.tsOperationSendSMS.Image = ((System.Drawing.Image)(resources.GetObject("tsOperationSendSMS.Image")));
            this.tsOperationSendSMS.Name = "tsOperationSendSMS";
            this.tsOperationSendSMS.Radioed = false;
            this.tsOperationSendSMS.Size = new System.Drawing.Size(255, 22);
            this.tsOperationSendSMS.Text = "发送短信(&S)";
            this.tsOperationSendSMS.Click += new System.EventHandler(this.tsOperationSendSMS_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(252, 6);
            // 
            // tsOperationIVR
            // 
            this.tsOperationIVR.Image = ((System.Drawing.Image)(resources.GetObject("tsOperationIVR.Image")));
            this.tsOperationIVR.Name = "tsOperationIVR";
            this.tsOperationIVR.Size = new System.Drawing.Size(255, 22);
            this.tsOperationIVR.Text = "飞信语聊(&V)...";
            this.tsOperationIVR.Click += new System.EventHandler(this.tsOperationIVR_Click);
            // 
            // tsOperationSendFile
            // 
            this.tsOperationSendFile.Image = ((System.Drawing.Image)(resources.GetObject("tsOperationSendFile.Image")));
            this.tsOperationSendFile.Name = "tsOperationSendFile";
            this.tsOperationSendFile.Size = new System.Drawing.Size(255, 22);
            this.tsOperationSendFile.Text = "移动文件传输(&F)...";
            this.tsOperationSendFile.Click += new System.EventHandler(this.tsOperationSendFile_Click);
            // 
            // tsOperationMessageHistory
            // 
            this.tsOperationMessageHistory.Name = "tsOperationMessageHistory";
            this.tsOperationMessageHistory.Size = new System.Drawing.Size(255, 22);
            this.tsOperationMessageHistory.Text = "历史记录Alt+H";
            this.tsOperationMessageHistory.Click += new System.EventHandler(this.tsHistory_Click);
            // 
            // tsOperationContactInfo
            // 
            this.tsOperationContactInfo.Name = "tsOperationContactInfo";
            this.tsOperationContactInfo.Size = new System.Drawing.Size(255, 22);
            this.tsOperationContactInfo.Text = "查看对方详细资料(&P)";
            this.tsOperationContactInfo.Click += new System.EventHandler(this.tsOperationContactInfo_Click);
            // 
            // tsOperationBlock
            // 
            this.tsOperationBlock.Image = ((System.Drawing.Image)(resources.GetObject("tsOperationBlock.Image")));
            this.tsOperationBlock.Name = "tsOperationBlock";
            this.tsOperationBlock.Size = new System.Drawing.Size(255, 22);
            this.tsOperationBlock.Text = "加入黑名单(&B)";
            this.tsOperationBlock.Click += new System.EventHandler(this.tsOperationBlock_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(252, 6);
            // 
            // tsToolsOptions
            // 
            this.tsToolsOptions.Name = "tsToolsOptions";
            this.tsToolsOptions.Size = new System.Drawing.Size(255, 22);
            this.tsToolsOptions.Text = "选项(&O)...";
            this.tsToolsOptions.Click += new System.EventHandler(this.tsToolsOptions_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(252, 6);
            // 
            // tsOperationClose
            // 
            this.tsOperationClose.Name = "tsOperationClose";
            this.tsOperationClose.Size = new System.Drawing.Size(255, 22);
            this.tsOperationClose.Text = "关闭(&C)                    Alt+F4";
            this.tsOperationClose.Click += new System.EventHandler(this.tsOperationClose_Click);
            // 
            // miEdit
            // 
            this.miEdit.Name = "miEdit";
            this.miEdit.Size = new System.Drawing.Size(56, 21);
            this.miEdit.Text = "编辑(&E)";
            this.miEdit.DropDownOpening += new System.EventHandler(this.miEdit_DropDownOpening);
            // 
            // miTools
            // 
            this.miTools.DropDown = this.mainMenuTools;
            this.miTools.Name = "miTools";
            this.miTools.Size = new System.Drawing.Size(56, 21);
            this.miTools.Text = "工具(&T)";
            // 
            // mainMenuTools
            // 
            this.mainMenuTools.drop_to_down = true;
            this.mainMenuTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsToolsFront});
            this.mainMenuTools.Name = "mainMenuTools";
            this.mainMenuTools.OwnerItem = this.miTools;
            this.mainMenuTools.OwnerObject = null;
            this.mainMenuTools.RightToLeft = System.Windows.Forms.RightToLeft.Inherit;
            this.mainMenuTools.Size = new System.Drawing.Size(152, 26);
            this.mainMenuTools.UseMnemonic = true;
            // 
            // tsToolsFront
            // 
            this.tsToolsFront.Name = "tsToolsFront";
            this.tsToolsFront.Size = new System.Drawing.Size(151, 22);
            this.tsToolsFront.Text = "总在最前面(&T)";
            this.tsToolsFront.Click += new System.EventHandler(this.tsToolsFront_Click);
            // 
            // miHelp
            // 
            this.miHelp.DropDown = this.mainMenuHelp;
            this.miHelp.Name = "miHelp";
            this.miHelp.Size = new System.Drawing.Size(57, 21);
            this.miHelp.Text = "帮助(&H)";
            // 
            // mainMenuHelp
            // 
            this.mainMenuHelp.drop_to_down = true;
            this.mainMenuHelp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsMainHelpTopic,
            this.toolStripSeparator7,
            this.tsMainHelpAbout});
            this.mainMenuHelp.Name = "mainMenuHelp";
            this.mainMenuHelp.OwnerItem = this.miHelp;
            this.mainMenuHelp.OwnerObject = null;
            this.mainMenuHelp.RightToLeft = System.Windows.Forms.RightToLeft.Inherit;
            this.mainMenuHelp.Size = new System.Drawing.Size(185, 54);
            this.mainMenuHelp.UseMnemonic = true;
            // 
            // tsMainHelpTopic
            // 
            this.tsMainHelpTopic.Image = ((System.Drawing.Image)(resources.GetObject("tsMainHelpTopic.Image")));
            this.tsMainHelpTopic.Name = "tsMainHelpTopic";
            this.tsMainHelpTopic.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.tsMainHelpTopic.Size = new System.Drawing.Size(184, 22);
            this.tsMainHelpTopic.Text = "帮助主题";
            this.tsMainHelpTopic.Click += new System.EventHandler(this.tsMainHelpTopic_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(181, 6);
            // 
            // tsMainHelpAbout
            // 
            this.tsMainHelpAbout.Name = "tsMainHelpAbout";
            this.tsMainHelpAbout.ShowShortcutKeys = false;
            this.tsMainHelpAbout.Size = new System.Drawing.Size(184, 22);
            this.tsMainHelpAbout.Text = "关于Fetion 2006(&A)...";
            this.tsMainHelpAbout.Click += new System.EventHandler(this.tsMainHelpAbout_Click);
            // 
            // pnlContainer
            // 
            this.pnlContainer.BackColor = System.Drawing.Color.White;
            this.pnlContainer.Controls.Add(this.pnlBottom);
            this.pnlContainer.Controls.Add(this.plShowToolStrip);
            this.pnlContainer.Controls.Add(this.pnlTop);
            this.pnlContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlContainer.Location = new System.Drawing.Point(4, 0);
            this.pnlContainer.Name = "pnlContainer";
            this.pnlContainer.Size = new System.Drawing.Size(700, 825);
            this.pnlContainer.TabIndex = idleCount;
            // 
            // plShowToolStrip
            // 
            this.plShowToolStrip.Controls.Add(this.pictShowToolStrip);
            this.plShowToolStrip.Dock = System.Windows.Forms.DockStyle.Top;
            this.plShowToolStrip.Location = new System.Drawing.Point(0, 47);
            this.plShowToolStrip.Name = "plShowToolStrip";
            this.plShowToolStrip.Size = new System.Drawing.Size(700, 6);
            this.plShowToolStrip.TabIndex = 3;
            // 
            // pictShowToolStrip
            // 
            this.pictShowToolStrip.BackgroundImage = global::Zenmevio.Client.Pc.Properties.Resources.横向分割线_默认状态;
            this.pictShowToolStrip.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictShowToolStrip.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictShowToolStrip.Location = new System.Drawing.Point(0, 0);
            this.pictShowToolStrip.Name = "pictShowToolStrip";
            this.pictShowToolStrip.Size = new System.Drawing.Size(700, 6);
            this.pictShowToolStrip.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictShowToolStrip.TabIndex = 0;
            this.pictShowToolStrip.TabStop = false;
            this.pictShowToolStrip.MouseLeave += new System.EventHandler(this.pictShowToolStrip_MouseLeave);
            this.pictShowToolStrip.Click += new System.EventHandler(this.pictShowToolStrip_Click);
            this.pictShowToolStrip.MouseHover += new System.EventHandler(this.pictShowToolStrip_MouseHover);
            this.pictShowToolStrip.MouseEnter += new System.EventHandler(this.pictShowToolStrip_MouseEnter);
            // 
            // menuContctOperate
            // 
            this.menuContctOperate.drop_to_down = true;
            this.menuContctOperate.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsSaveContactPortrait,
            this.tsUserContactPortrait,
            this.toolStripSeparator11,
            this.tsStartTwoConversation,
            this.tsOpenMobileToContact,
            this.tsBlockContact,
            this.tsViewContactDetail,
            this.tsInviteOperater,
            this.tsInviteContactOpenFetion,
            this.tsAddToFriend});
            this.menuContctOperate.Name = "menuSendFile";
            this.menuContctOperate.OwnerObject = null;
            this.menuContctOperate.Size = new System.Drawing.Size(173, 192);
            this.menuContctOperate.UseMnemonic = true;
            this.menuContctOperate.Opening += new System.ComponentModel.CancelEventHandler(this.menuContctOperate_Opening);
            // 
            // tsSaveContactPortrait
            // 
            this.tsSaveContactPortrait.Name = "tsSaveContactPortrait";
            this.tsSaveContactPortrait.Size = new System.Drawing.Size(172, 22);
            this.tsSaveContactPortrait.Text = "保存对方头像";
            this.tsSaveContactPortrait.Click += new System.EventHandler(this.tsSaveContactPortrait_Click);
            // 
            // tsUserContactPortrait
            // 
            this.tsUserContactPortrait.Name = "tsUserContactPortrait";
            this.tsUserContactPortrait.Size = new System.Drawing.Size(172, 22);
            this.tsUserContactPortrait.Text = "使用对方头像";
            this.tsUserContactPortrait.Click += new System.EventHandler(this.tsUserContactPortrait_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(169, 6);
            // 
            // tsStartTwoConversation
            // 
            this.tsStartTwoConversation.Name = "tsStartTwoConversation";
            this.tsStartTwoConversation.Size = new System.Drawing.Size(172, 22);
            this.tsStartTwoConversation.Text = "发起二人会话";
            this.tsStartTwoConversation.Click += new System.EventHandler(this.tsStartTwoConversation_Click);
            // 
            // tsOpenMobileToContact
            // 
            this.tsOpenMobileToContact.Name = "tsOpenMobileToContact";
            this.tsOpenMobileToContact.Size = new System.Drawing.Size(172, 22);
            this.tsOpenMobileToContact.Text = "向对方公开手机号";
            this.tsOpenMobileToContact.Click += new System.EventHandler(this.tsOpenMobileToContact_Click);
            // 
            // tsBlockContact
            // 
            this.tsBlockContact.Name = "tsBlockContact";
            this.tsBlockContact.Size = new System.Drawing.Size(172, 22);
            this.tsBlockContact.Text = "加入黑名单";
            this.tsBlockContact.Click += new System.EventHandler(this.tsBlockContact_Click);
            // 
            // tsViewContactDetail
            // 
            this.tsViewContactDetail.Name = "tsViewContactDetail";
            this.tsViewContactDetail.Size = new System.Drawing.Size(172, 22);
            this.tsViewContactDetail.Text = "查看资料";
            this.tsViewContactDetail.Click += new System.EventHandler(this.tsViewContactDetail_Click);
            // 
            // tsInviteOperater
            // 
            this.tsInviteOperater.Name = "tsInviteOperater";
            this.tsInviteOperater.Size = new System.Drawing.Size(169, 6);
            // 
            // tsInviteContactOpenFetion
            // 
            this.tsInviteContactOpenFetion.Name = "tsInviteContactOpenFetion";
            this.tsInviteContactOpenFetion.Size = new System.Drawing.Size(172, 22);
            this.tsInviteContactOpenFetion.Text = "邀请对方开通飞信";
            this.tsInviteContactOpenFetion.Click += new System.EventHandler(this.tsInviteContactOpenFetion_Click);
            // 
            // tsAddToFriend
            // 
            this.tsAddToFriend.Name = "tsAddToFriend";
            this.tsAddToFriend.Size = new System.Drawing.Size(172, 22);
            this.tsAddToFriend.Text = "添加为好友";
            this.tsAddToFriend.Click += new System.EventHandler(this.tsAddToFriend_Click);
            // 
            // ConversationWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 868;
            this.BaseWidth = 708;
            this.ClientSize = new System.Drawing.Size(708, 868);
            this.Controls.Add(this.pnlContainer);
            this.DisplayLocation = new System.Drawing.Point(19, -161);
            this.DisplaySize = new System.Drawing.Size(708, 868);
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(550, 500);
            this.Name = "ConversationWindow";
            this.Padding = new System.Windows.Forms.Padding(4, 0, 4, 43);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ConversationWindow_KeyDown);
            this.ResizeEnd += new System.EventHandler(this.ConversationWindow_ResizeEnd);
            this.Resize += new System.EventHandler(this.ConversationWindow_Resize);
            this.pnlRight.ResumeLayout(false);
            this.menuSendType.ResumeLayout(false);
            this.menuHistoryChat.ResumeLayout(false);
            this.menuCaptureScreenITB.ResumeLayout(false);
            this.menuInputChat.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.tsMain.ResumeLayout(false);
            this.tsMain.PerformLayout();
            this.menuSendFile.ResumeLayout(false);
            this.menuAddBlock.ResumeLayout(false);
            this.menuReportBadUrl.ResumeLayout(false);
            this.pnlBottom.ResumeLayout(false);
            this.pnlCenter.ResumeLayout(false);
            this.scMain.Panel1.ResumeLayout(false);
            this.scMain.Panel2.ResumeLayout(false);
            this.scMain.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.pnlForWhiteBackground.ResumeLayout(false);
            this.pnlSendTypeImage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picSendTypeImage)).EndInit();
            this.tsSendMessage.ResumeLayout(false);
            this.tsSendMessage.PerformLayout();
            this.menuSetFont.ResumeLayout(false);
            this.pnlShowRight.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictShowRight)).EndInit();
            this.mainMenuOperate.ResumeLayout(false);
            this.mainMenuTools.ResumeLayout(false);
            this.mainMenuHelp.ResumeLayout(false);
            this.pnlContainer.ResumeLayout(false);
            this.plShowToolStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictShowToolStrip)).EndInit();
            this.menuContctOperate.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
