using System.ComponentModel;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.BizControls.Conversation;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.ScheduleSmsUI;

namespace Zenmevio.Client.Pc
{
    partial class DirectSmsForm
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DirectSmsForm));
            this.pnlContainer = new System.Windows.Forms.Panel();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.pnlCenter = new System.Windows.Forms.Panel();
            this.scMain = new Zenmevio.Client.Pc.BizControls.Conversation.IMSplitContainer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rtfHistory = new Zenmevio.Client.Pc.BizControls.ChatRichTextBox();
            this.historyVScrollBar = new Zenmevio.Client.Pc.BizControls.vscroll_widget2();
            this.lblTooltip = new Zenmevio.Client.Pc.BizControls.XConversationTip();
            this.pnlInput = new System.Windows.Forms.Panel();
            this.rtfInput = new Zenmevio.Client.Pc.BizControls.ChatRichTextBox();
            this.inputVScrollBar = new Zenmevio.Client.Pc.BizControls.vscroll_widget2();
            this.pnlPersonalSign = new System.Windows.Forms.Panel();
            this.comboBoxSign = new Zenmevio.Client.Pc.Controls.XComboBox();
            this.lblSMSSendInfo = new Zenmevio.Client.Pc.BizControls.HtmlLabel();
            this.chkSign = new System.Windows.Forms.CheckBox();
            this.pnlSend = new System.Windows.Forms.Panel();
            this.timeSelector = new Zenmevio.Client.Pc.ScheduleSmsUI.TimeSelector();
            this.chkTimingSms = new System.Windows.Forms.CheckBox();
            this.btnSend = new Zenmevio.Client.Pc.BizControls.Conversation.SendMessageButton();
            this.pnlShowRight = new System.Windows.Forms.Panel();
            this.pictShowRight = new System.Windows.Forms.PictureBox();
            this.pnlRight = new System.Windows.Forms.Panel();
            this.pnlSendee = new System.Windows.Forms.Panel();
            this.txtSendeeMobileNo = new System.Windows.Forms.RichTextBox();
            this.txtSendeeName = new System.Windows.Forms.RichTextBox();
            this.pnlImageOwner = new System.Windows.Forms.Panel();
            this.plShowToolStrip = new System.Windows.Forms.Panel();
            this.pictShowToolStrip = new System.Windows.Forms.PictureBox();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.tsMain = new Zenmevio.Client.Pc.BizControls.IMToolstrip();
            this.tsAddSendees = new System.Windows.Forms.ToolStripButton();
            this.tsAddBuddy = new System.Windows.Forms.ToolStripButton();
            this.tsAddToAddressBook = new System.Windows.Forms.ToolStripButton();
            this.tsInviteSubscribeFetion = new System.Windows.Forms.ToolStripButton();
            this.tsSmsManager = new System.Windows.Forms.ToolStripButton();
            this.tsAddToBlack = new System.Windows.Forms.ToolStripButton();
            this.tsHistory = new System.Windows.Forms.ToolStripButton();
            this.menuHistoryChat = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
            this.tsHistoryChatCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.tsHistoryChatSelectAll = new System.Windows.Forms.ToolStripMenuItem();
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
            this.menuSendType = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
            this.tsSendEnter = new System.Windows.Forms.ToolStripMenuItem();
            this.tsSendCtrlEnter = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSendee = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
            this.tsSendeeAddBuddy = new System.Windows.Forms.ToolStripMenuItem();
            this.tsSendeeAddToAddressBook = new System.Windows.Forms.ToolStripMenuItem();
            this.tsSendeeInviteFetion = new System.Windows.Forms.ToolStripMenuItem();
            this.tsSendeeOpenMobileNo = new System.Windows.Forms.ToolStripMenuItem();
            this.tsSendeeAddToBlack = new System.Windows.Forms.ToolStripMenuItem();
            this.fontDialog = new System.Windows.Forms.FontDialog();

            this.pnlContainer.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.pnlCenter.SuspendLayout();
            this.scMain.Panel1.SuspendLayout();
            this.scMain.Panel2.SuspendLayout();
            this.scMain.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pnlInput.SuspendLayout();
            this.pnlPersonalSign.SuspendLayout();
            this.pnlSend.SuspendLayout();
            this.pnlShowRight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictShowRight)).BeginInit();
            this.pnlRight.SuspendLayout();
            this.pnlSendee.SuspendLayout();
            this.plShowToolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictShowToolStrip)).BeginInit();
            this.pnlTop.SuspendLayout();
            this.tsMain.SuspendLayout();
            this.menuHistoryChat.SuspendLayout();
            this.menuInputChat.SuspendLayout();
            this.menuSendType.SuspendLayout();
            this.menuSendee.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlContainer
            // 
            this.pnlContainer.BackColor = System.Drawing.Color.Transparent;
            this.pnlContainer.Controls.Add(this.pnlBottom);
            this.pnlContainer.Controls.Add(this.plShowToolStrip);
            this.pnlContainer.Controls.Add(this.pnlTop);
            this.pnlContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlContainer.Location = new System.Drawing.Point(4, 0);
            this.pnlContainer.Name = "pnlContainer";
            this.pnlContainer.Size = new System.Drawing.Size(628, 703);
            this.pnlContainer.TabIndex = 0;
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.pnlCenter);
            this.pnlBottom.Controls.Add(this.pnlShowRight);
            this.pnlBottom.Controls.Add(this.pnlRight);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBottom.Location = new System.Drawing.Point(0, 53);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(628, 650);
            this.pnlBottom.TabIndex = 2;
            // 
            // pnlCenter
            // 
            this.pnlCenter.Controls.Add(this.scMain);
            this.pnlCenter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCenter.Location = new System.Drawing.Point(0, 0);
            this.pnlCenter.Name = "pnlCenter";
            this.pnlCenter.Padding = new System.Windows.Forms.Padding(2, 4, 0, 3);
            this.pnlCenter.Size = new System.Drawing.Size(507, 650);
            this.pnlCenter.TabIndex = 1;
            // 
            // scMain
            // 
            this.scMain.BackColor = System.Drawing.Color.Transparent;
            this.scMain.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(170)))), ((int)(((byte)(220)))));
            this.scMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scMain.Location = new System.Drawing.Point(2, 4);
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
            this.scMain.Panel2.Controls.Add(this.pnlInput);
            this.scMain.Panel2.Controls.Add(this.pnlPersonalSign);
            this.scMain.Panel2.Controls.Add(this.pnlSend);
            this.scMain.Panel2.Padding = new System.Windows.Forms.Padding(1);
            this.scMain.Panel2MinSize = 114;
            this.scMain.Size = new System.Drawing.Size(505, 643);
            this.scMain.SpliteImage = ((System.Drawing.Image)(resources.GetObject("scMain.SpliteImage")));
            this.scMain.SplitterDistance = 363;
            this.scMain.SplitterWidth = 9;
            this.scMain.TabIndex = 0;
            this.scMain.TabStop = false;
            this.scMain.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.scMain_SplitterMoved);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.rtfHistory);
            this.panel1.Controls.Add(this.historyVScrollBar);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(1, 18);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.panel1.Size = new System.Drawing.Size(503, 344);
            this.panel1.TabIndex = 1;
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
            this.rtfHistory.Size = new System.Drawing.Size(499, 344);
            this.rtfHistory.SupportDualFont = false;
            this.rtfHistory.TabIndex = 1;
            this.rtfHistory.TabStop = false;
            this.rtfHistory.Text = "";
            this.rtfHistory.TextEx = "";
            this.rtfHistory.Transparent = false;
            this.rtfHistory.VscrollBar = null;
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
            this.historyVScrollBar.Location = new System.Drawing.Point(296, 48);
            this.historyVScrollBar.Name = "historyVScrollBar";
            this.historyVScrollBar.sensitive = true;
            this.historyVScrollBar.ShowScroll2endArrow = false;
            this.historyVScrollBar.Size = new System.Drawing.Size(75, 23);
            this.historyVScrollBar.stylized_mode = false;
            this.historyVScrollBar.TabIndex = 0;
            this.historyVScrollBar.Text = "vscroll_widget21";
            this.historyVScrollBar.thumb_frame_color = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(193)))), ((int)(((byte)(218)))));
            this.historyVScrollBar.toggle_begin_color = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(247)))), ((int)(((byte)(250)))));
            this.historyVScrollBar.toggle_end_color = System.Drawing.Color.FromArgb(((int)(((byte)(172)))), ((int)(((byte)(231)))), ((int)(((byte)(255)))));
            this.historyVScrollBar.tunnel_color = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.historyVScrollBar.Visible = false;
            // 
            // lblTooltip
            // 
            this.lblTooltip.BackColor = System.Drawing.Color.Transparent;
            this.lblTooltip.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTooltip.HTML = "";
            this.lblTooltip.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(170)))), ((int)(((byte)(220)))));
            this.lblTooltip.Location = new System.Drawing.Point(1, 1);
            this.lblTooltip.Name = "lblTooltip";
            this.lblTooltip.Size = new System.Drawing.Size(503, 17);
            this.lblTooltip.TabIndex = 0;
            this.lblTooltip.TextFont = new System.Drawing.Font("SimSun", 9F);
            this.lblTooltip.TipImage = ((System.Drawing.Image)(resources.GetObject("lblTooltip.TipImage")));
            this.lblTooltip.UseSymbol = true;
            this.lblTooltip.Visible = false;
            // 
            // pnlInput
            // 
            this.pnlInput.Controls.Add(this.rtfInput);
            this.pnlInput.Controls.Add(this.inputVScrollBar);
            this.pnlInput.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlInput.Location = new System.Drawing.Point(1, 1);
            this.pnlInput.Name = "pnlInput";
            this.pnlInput.Size = new System.Drawing.Size(503, 213);
            this.pnlInput.TabIndex = 3;
            // 
            // rtfInput
            // 
            this.rtfInput.BackColor = System.Drawing.Color.White;
            this.rtfInput.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtfInput.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtfInput.Location = new System.Drawing.Point(0, 0);
            this.rtfInput.Margin = new System.Windows.Forms.Padding(10);
            this.rtfInput.MaxLength = 500;
            this.rtfInput.Name = "rtfInput";
            this.rtfInput.Size = new System.Drawing.Size(503, 213);
            this.rtfInput.SupportDualFont = false;
            this.rtfInput.TabIndex = 0;
            this.rtfInput.Text = "";
            this.rtfInput.TextEx = "";
            this.rtfInput.Transparent = false;
            this.rtfInput.VscrollBar = null;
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
            this.inputVScrollBar.Location = new System.Drawing.Point(296, 20);
            this.inputVScrollBar.Name = "inputVScrollBar";
            this.inputVScrollBar.sensitive = true;
            this.inputVScrollBar.ShowScroll2endArrow = false;
            this.inputVScrollBar.Size = new System.Drawing.Size(75, 23);
            this.inputVScrollBar.stylized_mode = false;
            this.inputVScrollBar.TabIndex = 0;
            this.inputVScrollBar.Text = "vscroll_widget21";
            this.inputVScrollBar.thumb_frame_color = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(193)))), ((int)(((byte)(218)))));
            this.inputVScrollBar.toggle_begin_color = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(247)))), ((int)(((byte)(250)))));
            this.inputVScrollBar.toggle_end_color = System.Drawing.Color.FromArgb(((int)(((byte)(172)))), ((int)(((byte)(231)))), ((int)(((byte)(255)))));
            this.inputVScrollBar.tunnel_color = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.inputVScrollBar.Visible = false;
            // 
            // pnlPersonalSign
            // 
            this.pnlPersonalSign.BackColor = System.Drawing.Color.AliceBlue;
            this.pnlPersonalSign.Controls.Add(this.comboBoxSign);
            this.pnlPersonalSign.Controls.Add(this.lblSMSSendInfo);
            this.pnlPersonalSign.Controls.Add(this.chkSign);
            this.pnlPersonalSign.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlPersonalSign.Location = new System.Drawing.Point(1, 214);
            this.pnlPersonalSign.Name = "pnlPersonalSign";
            this.pnlPersonalSign.Size = new System.Drawing.Size(503, 28);
            this.pnlPersonalSign.TabIndex = 2;
            // 
            // comboBoxSign
            // 
            this.comboBoxSign.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxSign.BackColor = System.Drawing.Color.White;
            this.comboBoxSign.EmptyTextTip = "";
            this.comboBoxSign.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.comboBoxSign.Enabled = false;
            this.comboBoxSign.FormattingEnabled = true;
            this.comboBoxSign.Location = new System.Drawing.Point(406, 5);
            this.comboBoxSign.Name = "comboBoxSign";
            this.comboBoxSign.Size = new System.Drawing.Size(95, 21);
            this.comboBoxSign.TabIndex = 1;
            // 
            // lblSMSSendInfo
            // 
            this.lblSMSSendInfo.BackColor = System.Drawing.Color.Transparent;
            this.lblSMSSendInfo.LinkColor = System.Drawing.Color.Blue;
            this.lblSMSSendInfo.Location = new System.Drawing.Point(10, 5);
            this.lblSMSSendInfo.Name = "lblSMSSendInfo";
            this.lblSMSSendInfo.ShowBackgroundImage = false;
            this.lblSMSSendInfo.Size = new System.Drawing.Size(220, 17);
            this.lblSMSSendInfo.TabIndex = 4;
            this.lblSMSSendInfo.Text = "最多{0}字，已输入{1}字，分为{2}条短信"; 
            // 
            // chkSign
            // 
            this.chkSign.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.chkSign.Location = new System.Drawing.Point(354, 7);
            this.chkSign.Name = "chkSign";
            this.chkSign.Size = new System.Drawing.Size(50, 17);
            this.chkSign.TabIndex = 0;
            this.chkSign.Text = "签名";
            this.chkSign.UseVisualStyleBackColor = true;
            this.chkSign.CheckedChanged += new System.EventHandler(this.chkSign_CheckedChanged);
            // 
            // pnlSend
            // 
            this.pnlSend.Controls.Add(this.timeSelector);
            this.pnlSend.Controls.Add(this.chkTimingSms);
            this.pnlSend.Controls.Add(this.btnSend);
            this.pnlSend.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlSend.Location = new System.Drawing.Point(1, 242);
            this.pnlSend.Name = "pnlSend";
            this.pnlSend.Size = new System.Drawing.Size(503, 28);
            this.pnlSend.TabIndex = 1;
            // 
            // timeSelector
            // 
            this.timeSelector.BackColor = System.Drawing.Color.Transparent;
            this.timeSelector.Location = new System.Drawing.Point(77, 3);
            this.timeSelector.Name = "timeSelector";
            this.timeSelector.SelectedTime = new System.DateTime(2009, 8, 19, 12, 0, 0, 0);
            this.timeSelector.Size = new System.Drawing.Size(227, 23);
            this.timeSelector.TabIndex = 19;
            // 
            // chkTimingSms
            // 
            this.chkTimingSms.Location = new System.Drawing.Point(4, 5);
            this.chkTimingSms.Name = "chkTimingSms";
            this.chkTimingSms.Size = new System.Drawing.Size(74, 19);
            this.chkTimingSms.TabIndex = 1;
            this.chkTimingSms.Text = "定时短信";
            this.chkTimingSms.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkTimingSms.UseVisualStyleBackColor = true;
            this.chkTimingSms.CheckStateChanged += new System.EventHandler(this.chkTimingSms_CheckStateChanged);
            // 
            // btnSend
            // 
            this.btnSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSend.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(239)))), ((int)(((byte)(228)))));
            this.btnSend.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(170)))), ((int)(((byte)(220)))));
            this.btnSend.Disabled = false;
            this.btnSend.DisabledBackgroudColor = System.Drawing.Color.White;
            this.btnSend.DisabledBackgroundImage = null;
            this.btnSend.DisabledBorderColor = System.Drawing.Color.Gray;
            this.btnSend.DisabledDropDownButtonImage = null;
            this.btnSend.DisabledForeColor = System.Drawing.Color.Gray;
            this.btnSend.DropDownButtonImage = null;
            this.btnSend.DropDownMenu = null;
            this.btnSend.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Bold);
            this.btnSend.Location = new System.Drawing.Point(417, 1);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(84, 28);
            this.btnSend.TabIndex = 0;
            this.btnSend.TabStop = false;
            this.btnSend.Text = "发送";
            this.btnSend.ToolTipText = "";
            this.btnSend.ButtonClick += new System.EventHandler(this.btnSend_ButtonClick);
            // 
            // pnlShowRight
            // 
            this.pnlShowRight.Controls.Add(this.pictShowRight);
            this.pnlShowRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlShowRight.Location = new System.Drawing.Point(507, 0);
            this.pnlShowRight.Name = "pnlShowRight";
            this.pnlShowRight.Size = new System.Drawing.Size(6, 650);
            this.pnlShowRight.TabIndex = 5;
            // 
            // pictShowRight
            // 
            this.pictShowRight.BackgroundImage = global::Zenmevio.Client.Pc.Properties.Resources.横向分割线_默认状态;
            this.pictShowRight.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictShowRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictShowRight.Location = new System.Drawing.Point(0, 0);
            this.pictShowRight.Name = "pictShowRight";
            this.pictShowRight.Size = new System.Drawing.Size(6, 650);
            this.pictShowRight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictShowRight.TabIndex = 0;
            this.pictShowRight.TabStop = false;
            this.pictShowRight.MouseLeave += new System.EventHandler(this.pictShowRight_MouseLeave);
            this.pictShowRight.Click += new System.EventHandler(this.pictShowRight_Click);
            this.pictShowRight.MouseHover += new System.EventHandler(this.pictShowRight_MouseHover);
            this.pictShowRight.MouseEnter += new System.EventHandler(this.pictShowRight_MouseEnter);
            // 
            // pnlRight
            // 
            this.pnlRight.Controls.Add(this.pnlSendee);
            this.pnlRight.Controls.Add(this.pnlImageOwner);
            this.pnlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlRight.Location = new System.Drawing.Point(416, 0);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Padding = new System.Windows.Forms.Padding(2, 4, 6, 3);
            this.pnlRight.Size = new System.Drawing.Size(140, 650);
            this.pnlRight.TabIndex = 0;
            // 
            // pnlSendee
            // 
            this.pnlSendee.Controls.Add(this.txtSendeeMobileNo);
            this.pnlSendee.Controls.Add(this.txtSendeeName);
            this.pnlSendee.Location = new System.Drawing.Point(2, 0);
            this.pnlSendee.Name = "pnlSendee";
            this.pnlSendee.Size = new System.Drawing.Size(135, 184);
            this.pnlSendee.TabIndex = 4;
            // 
            // txtSendeeMobileNo
            // 
            this.txtSendeeMobileNo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSendeeMobileNo.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.txtSendeeMobileNo.Location = new System.Drawing.Point(21, 138);
            this.txtSendeeMobileNo.Name = "txtSendeeMobileNo";
            this.txtSendeeMobileNo.ReadOnly = true;
            this.txtSendeeMobileNo.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.txtSendeeMobileNo.Size = new System.Drawing.Size(68, 14);
            this.txtSendeeMobileNo.TabIndex = 3;
            this.txtSendeeMobileNo.Text = "13900000000";
            // 
            // txtSendeeName
            // 
            this.txtSendeeName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSendeeName.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.txtSendeeName.Location = new System.Drawing.Point(8, 125);
            this.txtSendeeName.Name = "txtSendeeName";
            this.txtSendeeName.ReadOnly = true;
            this.txtSendeeName.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.txtSendeeName.Size = new System.Drawing.Size(68, 14);
            this.txtSendeeName.TabIndex = 2;
            this.txtSendeeName.Text = "sendee";
            // 
            // pnlImageOwner
            // 
            this.pnlImageOwner.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlImageOwner.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pnlImageOwner.Location = new System.Drawing.Point(2, 495);
            this.pnlImageOwner.Name = "pnlImageOwner";
            this.pnlImageOwner.Size = new System.Drawing.Size(135, 150);
            this.pnlImageOwner.TabIndex = 0;
            // 
            // plShowToolStrip
            // 
            this.plShowToolStrip.Controls.Add(this.pictShowToolStrip);
            this.plShowToolStrip.Dock = System.Windows.Forms.DockStyle.Top;
            this.plShowToolStrip.Location = new System.Drawing.Point(0, 47);
            this.plShowToolStrip.Name = "plShowToolStrip";
            this.plShowToolStrip.Size = new System.Drawing.Size(628, 6);
            this.plShowToolStrip.TabIndex = 3;
            // 
            // pictShowToolStrip
            // 
            this.pictShowToolStrip.BackgroundImage = global::Zenmevio.Client.Pc.Properties.Resources.横向分割线_默认状态;
            this.pictShowToolStrip.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictShowToolStrip.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictShowToolStrip.Location = new System.Drawing.Point(0, 0);
            this.pictShowToolStrip.Name = "pictShowToolStrip";
            this.pictShowToolStrip.Size = new System.Drawing.Size(628, 6);
            this.pictShowToolStrip.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictShowToolStrip.TabIndex = 0;
            this.pictShowToolStrip.TabStop = false;
            this.pictShowToolStrip.MouseLeave += new System.EventHandler(this.pictShowToolStrip_MouseLeave);
            this.pictShowToolStrip.Click += new System.EventHandler(this.pictShowToolStrip_Click);
            this.pictShowToolStrip.MouseHover += new System.EventHandler(this.pictShowToolStrip_MouseHover);
            this.pictShowToolStrip.MouseEnter += new System.EventHandler(this.pictShowToolStrip_MouseEnter);
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.tsMain);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(628, 47);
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
            this.tsAddSendees,
            this.tsAddBuddy,
            this.tsAddToAddressBook,
            this.tsInviteSubscribeFetion,
            this.tsSmsManager,
            this.tsAddToBlack,
            this.tsHistory});
            this.tsMain.Location = new System.Drawing.Point(0, 0);
            this.tsMain.Name = "tsMain";
            this.tsMain.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.tsMain.ShowBackGroundImage = false;
            this.tsMain.Size = new System.Drawing.Size(628, 47);
            this.tsMain.Stretch = true;
            this.tsMain.TabIndex = 1;
            this.tsMain.TabStop = true;
            this.tsMain.TopRim = true;
            // 
            // tsAddSendees
            // 
            this.tsAddSendees.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsAddSendees.Image = ((System.Drawing.Image)(resources.GetObject("tsAddSendees.Image")));
            this.tsAddSendees.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsAddSendees.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsAddSendees.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.tsAddSendees.Name = "tsAddSendees";
            this.tsAddSendees.Size = new System.Drawing.Size(46, 46);
            this.tsAddSendees.Text = "添加收信人";
            this.tsAddSendees.Click += new System.EventHandler(this.tsAddSendees_Click);
            // 
            // tsAddBuddy
            // 
            this.tsAddBuddy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsAddBuddy.Image = ((System.Drawing.Image)(resources.GetObject("tsAddBuddy.Image")));
            this.tsAddBuddy.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsAddBuddy.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsAddBuddy.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.tsAddBuddy.Name = "tsAddBuddy";
            this.tsAddBuddy.Size = new System.Drawing.Size(46, 46);
            this.tsAddBuddy.Text = "添加好友";
            this.tsAddBuddy.Click += new System.EventHandler(this.tsAddBuddy_Click);
            // 
            // tsAddToAddressBook
            // 
            this.tsAddToAddressBook.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsAddToAddressBook.Image = ((System.Drawing.Image)(resources.GetObject("tsAddToAddressBook.Image")));
            this.tsAddToAddressBook.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsAddToAddressBook.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsAddToAddressBook.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.tsAddToAddressBook.Name = "tsAddToAddressBook";
            this.tsAddToAddressBook.Size = new System.Drawing.Size(46, 46);
            this.tsAddToAddressBook.Text = "添加到通讯录";
            this.tsAddToAddressBook.Click += new System.EventHandler(this.tsAddToAddressBook_Click);
            // 
            // tsInviteSubscribeFetion
            // 
            this.tsInviteSubscribeFetion.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsInviteSubscribeFetion.Image = ((System.Drawing.Image)(resources.GetObject("tsInviteSubscribeFetion.Image")));
            this.tsInviteSubscribeFetion.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsInviteSubscribeFetion.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsInviteSubscribeFetion.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.tsInviteSubscribeFetion.Name = "tsInviteSubscribeFetion";
            this.tsInviteSubscribeFetion.Size = new System.Drawing.Size(46, 46);
            this.tsInviteSubscribeFetion.Text = "邀请开通飞信";
            this.tsInviteSubscribeFetion.Click += new System.EventHandler(this.tsInviteSubscribeFetion_Click);
            // 
            // tsSmsManager
            // 
            this.tsSmsManager.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsSmsManager.Image = ((System.Drawing.Image)(resources.GetObject("tsSmsManager.Image")));
            this.tsSmsManager.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsSmsManager.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsSmsManager.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.tsSmsManager.Name = "tsSmsManager";
            this.tsSmsManager.Size = new System.Drawing.Size(46, 46);
            this.tsSmsManager.Text = "定时短信管理器";
            this.tsSmsManager.Click += new System.EventHandler(this.tsSmsManager_Click);
            // 
            // tsAddToBlack
            // 
            this.tsAddToBlack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsAddToBlack.Image = ((System.Drawing.Image)(resources.GetObject("tsAddToBlack.Image")));
            this.tsAddToBlack.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsAddToBlack.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsAddToBlack.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.tsAddToBlack.Name = "tsAddToBlack";
            this.tsAddToBlack.Size = new System.Drawing.Size(44, 46);
            this.tsAddToBlack.Text = "加入黑名单";
            this.tsAddToBlack.Visible = false;
            this.tsAddToBlack.Click += new System.EventHandler(this.tsAddToBlack_Click);
            // 
            // tsHistory
            // 
            this.tsHistory.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsHistory.Image = ((System.Drawing.Image)(resources.GetObject("tsHistory.Image")));
            this.tsHistory.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsHistory.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsHistory.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.tsHistory.Name = "tsHistory";
            this.tsHistory.Size = new System.Drawing.Size(44, 46);
            this.tsHistory.Text = "历史记录Alt+H";
            this.tsHistory.Click += new System.EventHandler(this.tsHistory_Click);
            // 
            // menuHistoryChat
            // 
            this.menuHistoryChat.drop_to_down = true;
            this.menuHistoryChat.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsHistoryChatCopy,
            this.tsHistoryChatSelectAll});
            this.menuHistoryChat.Name = "menuHistoryChat";
            this.menuHistoryChat.OwnerObject = null;
            this.menuHistoryChat.Size = new System.Drawing.Size(113, 48);
            this.menuHistoryChat.UseMnemonic = true;
            // 
            // tsHistoryChatCopy
            // 
            this.tsHistoryChatCopy.Name = "tsHistoryChatCopy";
            this.tsHistoryChatCopy.Size = new System.Drawing.Size(112, 22);
            this.tsHistoryChatCopy.Text = "复制(&C)"; 
            this.tsHistoryChatCopy.Click += new System.EventHandler(this.tsHistoryChatCopy_Click);
            // 
            // tsHistoryChatSelectAll
            // 
            this.tsHistoryChatSelectAll.Name = "tsHistoryChatSelectAll";
            this.tsHistoryChatSelectAll.Size = new System.Drawing.Size(112, 22);
            this.tsHistoryChatSelectAll.Text = "全选(&A)"; 
            this.tsHistoryChatSelectAll.Click += new System.EventHandler(this.tsHistoryChatSelectAll_Click);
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
            this.toolStripSeparator9});
            this.menuInputChat.Name = "menuInputChat";
            this.menuInputChat.OwnerObject = null;
            this.menuInputChat.Size = new System.Drawing.Size(119, 154);
            this.menuInputChat.UseMnemonic = true;
            // 
            // tsInputChatUndo
            // 
            this.tsInputChatUndo.Name = "tsInputChatUndo";
            this.tsInputChatUndo.Size = new System.Drawing.Size(152, 22);
            this.tsInputChatUndo.Text = "撤销(&U)"; 
            this.tsInputChatUndo.Click += new System.EventHandler(this.tsInputChatUndo_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(149, 6);
            // 
            // tsInputChatCut
            // 
            this.tsInputChatCut.Name = "tsInputChatCut";
            this.tsInputChatCut.Size = new System.Drawing.Size(152, 22);
            this.tsInputChatCut.Text = "剪切(&T) "; 
            this.tsInputChatCut.Click += new System.EventHandler(this.tsInputChatCut_Click);
            // 
            // tsInputChatCopy
            // 
            this.tsInputChatCopy.Name = "tsInputChatCopy";
            this.tsInputChatCopy.Size = new System.Drawing.Size(152, 22);
            this.tsInputChatCopy.Text = "复制(&C) "; 
            this.tsInputChatCopy.Click += new System.EventHandler(this.tsInputChatCopy_Click);
            // 
            // tsInputChatPaste
            // 
            this.tsInputChatPaste.Name = "tsInputChatPaste";
            this.tsInputChatPaste.Size = new System.Drawing.Size(152, 22);
            this.tsInputChatPaste.Text = "粘贴(&P)"; 
            this.tsInputChatPaste.Click += new System.EventHandler(this.tsInputChatPaste_Click);
            // 
            // tsInputChatDelete
            // 
            this.tsInputChatDelete.Name = "tsInputChatDelete";
            this.tsInputChatDelete.Size = new System.Drawing.Size(152, 22);
            this.tsInputChatDelete.Text = "删除(&D)"; 
            this.tsInputChatDelete.Click += new System.EventHandler(this.tsInputChatDelete_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(149, 6);
            // 
            // tsInputChatSelectALl
            // 
            this.tsInputChatSelectALl.Name = "tsInputChatSelectALl";
            this.tsInputChatSelectALl.Size = new System.Drawing.Size(152, 22);
            this.tsInputChatSelectALl.Text = "全选(&A)"; 
            this.tsInputChatSelectALl.Click += new System.EventHandler(this.tsInputChatSelectALl_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(149, 6);
            // 
            // menuSendType
            // 
            this.menuSendType.drop_to_down = true;
            this.menuSendType.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsSendEnter,
            this.tsSendCtrlEnter});
            this.menuSendType.Name = "contextMenuSendMessage";
            this.menuSendType.OwnerObject = null;
            this.menuSendType.Size = new System.Drawing.Size(215, 48);
            this.menuSendType.UseMnemonic = true;
            // 
            // tsSendEnter
            // 
            this.tsSendEnter.Checked = true;
            this.tsSendEnter.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsSendEnter.Name = "tsSendEnter";
            this.tsSendEnter.Size = new System.Drawing.Size(214, 22);
            this.tsSendEnter.Text = "按 Enter 键发送消息"; 
            this.tsSendEnter.Click += new System.EventHandler(this.tsSendEnter_Click);
            // 
            // tsSendCtrlEnter
            // 
            this.tsSendCtrlEnter.Name = "tsSendCtrlEnter";
            this.tsSendCtrlEnter.Size = new System.Drawing.Size(214, 22);
            this.tsSendCtrlEnter.Text = "按 Ctrl+Enter 键发送消息"; 
            this.tsSendCtrlEnter.Click += new System.EventHandler(this.tsSendCtrlEnter_Click);
            // 
            // menuSendee
            // 
            this.menuSendee.drop_to_down = true;
            this.menuSendee.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsSendeeAddBuddy,
            this.tsSendeeAddToAddressBook,
            this.tsSendeeInviteFetion,
            this.tsSendeeOpenMobileNo});
            this.menuSendee.Name = "menuInputChat";
            this.menuSendee.OwnerObject = null;
            this.menuSendee.Size = new System.Drawing.Size(179, 92);
            this.menuSendee.UseMnemonic = true;
            this.menuSendee.Opening += new System.ComponentModel.CancelEventHandler(this.menuSendee_Opening);
            // 
            // tsSendeeAddBuddy
            // 
            this.tsSendeeAddBuddy.Name = "tsSendeeAddBuddy";
            this.tsSendeeAddBuddy.Size = new System.Drawing.Size(178, 22);
            this.tsSendeeAddBuddy.Text = "添加为好友"; 
            this.tsSendeeAddBuddy.Click += new System.EventHandler(this.tsSendeeAddBuddy_Click);
            // 
            // tsSendeeAddToAddressBook
            // 
            this.tsSendeeAddToAddressBook.Name = "tsSendeeAddToAddressBook";
            this.tsSendeeAddToAddressBook.Size = new System.Drawing.Size(178, 22);
            this.tsSendeeAddToAddressBook.Text = "添加到通讯录"; 
            this.tsSendeeAddToAddressBook.Click += new System.EventHandler(this.tsSendeeAddToAddressBook_Click);
            // 
            // tsSendeeInviteFetion
            // 
            this.tsSendeeInviteFetion.Name = "tsSendeeInviteFetion";
            this.tsSendeeInviteFetion.Size = new System.Drawing.Size(178, 22);
            this.tsSendeeInviteFetion.Text = "邀请开通飞信"; 
            this.tsSendeeInviteFetion.Click += new System.EventHandler(this.tsSendeeInviteFetiom_Click);
            // 
            // tsSendeeOpenMobileNo
            // 
            this.tsSendeeOpenMobileNo.Name = "tsSendeeOpenMobileNo";
            this.tsSendeeOpenMobileNo.Size = new System.Drawing.Size(178, 22);
            this.tsSendeeOpenMobileNo.Text = "向对方公开手机号"; 
            this.tsSendeeOpenMobileNo.Click += new System.EventHandler(this.tsSendeeOpenMobileNo_Click);
            // 
            // tsSendeeAddToBlack
            // 
            this.tsSendeeAddToBlack.Name = "tsSendeeAddToBlack";
            this.tsSendeeAddToBlack.Size = new System.Drawing.Size(178, 22);
            this.tsSendeeAddToBlack.Text = "加入黑名单"; 
            this.tsSendeeAddToBlack.Click += new System.EventHandler(this.tsSendeeAddToBlack_Click);
            // 
            // fontDialog
            // 
            this.fontDialog.ShowColor = true;
            // 
            // DirectSmsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 746;
            this.BaseWidth = 636;
            this.ClientSize = new System.Drawing.Size(636, 746);
            this.Controls.Add(this.pnlContainer);
            this.DisplayLocation = new System.Drawing.Point(15, -312);
            this.DisplaySize = new System.Drawing.Size(636, 746);
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(550, 500);
            this.Name = "DirectSmsForm";
            this.Padding = new System.Windows.Forms.Padding(4, 0, 4, 43);
            this.Text = "直接短信";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DirectSmsForm_KeyDown);
            this.pnlContainer.ResumeLayout(false);
            this.pnlBottom.ResumeLayout(false);
            this.pnlCenter.ResumeLayout(false);
            this.scMain.Panel1.ResumeLayout(false);
            this.scMain.Panel2.ResumeLayout(false);
            this.scMain.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.pnlInput.ResumeLayout(false);
            this.pnlPersonalSign.ResumeLayout(false);
            this.pnlSend.ResumeLayout(false);
            this.pnlShowRight.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictShowRight)).EndInit();
            this.pnlRight.ResumeLayout(false);
            this.pnlSendee.ResumeLayout(false);
            this.plShowToolStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictShowToolStrip)).EndInit();
            this.pnlTop.ResumeLayout(false);
            this.tsMain.ResumeLayout(false);
            this.tsMain.PerformLayout();
            this.menuHistoryChat.ResumeLayout(false);
            this.menuInputChat.ResumeLayout(false);
            this.menuSendType.ResumeLayout(false);
            this.menuSendee.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
