/*
 * Themed message box dialog built on XIMDialog. The constructor first creates the buttons for the
 * requested MessageBoxButtons and picks the icon. It then sizes the message label to the text and
 * lays out the message panel, growing the form; this order matters, because each step reads sizes
 * that the previous one set. When shown, the dialog centers itself on its owner, lines the buttons
 * up under the panel and lets Ctrl+C copy the message, and any later resize lines the buttons up
 * again. A button click stores that button's DialogResult on the form and closes it, and setting
 * Details reruns the sizing and the layout.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Resource;

namespace Zenmevio.Client.Pc
{
    public class ZenmevioMessageBox : XIMDialog
    {
        /// <summary>
        /// 仅用于两个按钮的居中定位
        /// </summary>
        private Button[] _innerButtons;
        // how far a tall message has moved the buttons down
        private int _extraHeight;

        /// <summary>
        /// Holds the icon and the message label; its size drives both the form's size and the
        /// centering of the button row.
        /// </summary>
        private Panel pnlContainer;
        private XLabel lbMessage;
        private PictureBox pbIcon;

        /// <summary>
        /// Makes the first button the accept button.
        /// </summary>
        public ZenmevioMessageBox( IWin32Window wnd, string details, MessageBoxButtons btns, MessageBoxIcon icon )
            : this( wnd, details, btns, icon, MessageBoxDefaultButton.Button1 )
        {
            
        }

        /// <summary>
        /// ZenmevioMessageBox构造函数
        /// </summary>
        /// <param name="wnd"></param>
        /// <param name="details"></param>
        /// <param name="btns"></param>
        /// <param name="icon"></param>
        /// <param name="defaultBtn"></param>
        public ZenmevioMessageBox( IWin32Window wnd, string details, MessageBoxButtons btns, MessageBoxIcon icon, MessageBoxDefaultButton defaultBtn )
        {
            InitializeComponent();
            
            // The buttons must exist before AdjustControlPosition moves them, and the label must
            // be sized by LoadResource before that layout runs, so these calls keep this order.
            InitButtons(btns, defaultBtn);
            InitIcon(icon);

            LoadResource(details);

            AdjustControlPosition();
        }

        void ZenmevioMessageBox_Shown(object sender, EventArgs e)
        {
            // KeyPreview, set in InitializeComponent, lets the form receive key presses even while
            // a button has focus, so Ctrl+C works wherever the focus is.
            this.KeyDown += btn_KeyDown;

            this.AdjustButtonsLocation();
            
            // With an owner and a Manual or CenterParent start, the location is computed by hand.
            // Example: an owner at (100, 100) sized 600 by 400 and a 283 by 197 dialog give (258,
            // 201).
            if (this.Owner != null)
            {
                if (this.StartPosition == FormStartPosition.Manual || this.StartPosition == FormStartPosition.CenterParent)
                {
                    //估计是对话框是在主窗体第一次显示之前创建的, 导致StartPosition为CenterParent的情况下对话框不能与主窗体居中
                    this.StartPosition = FormStartPosition.Manual;
                    //手动计算要作为主窗口的居左, 居顶的参数
                    Location = new Point
                    ( 
                        Owner.Location.X + ( Owner.Width - this.Width ) / 2
                        , Owner.Location.Y + ( Owner.Height - this.Height ) / 2
                    );
                }
            }
        }

        void ZenmevioMessageBox_SizeChanged(object sender, EventArgs e)
        {
            this.AdjustButtonsLocation();
        }

        void btn_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.C)
            {
                // Copies only the message text, not the title or the button labels.
                Clipboard.SetText(lbMessage.Text);
            }
        }

        XButton InnerCreateButton(string text, DialogResult result)
        {
            XButton ret = new XButton();

            // Horizontal placement is left to AdjustButtonsLocation, and vertical shifts come from
            // AdjustControlPosition.
            ret.Anchor = AnchorStyles.Top;
            ret.AutoArrangementX = true;
            ret.AutoSizeToImage = false;
            ret.BackColor = Color.Transparent;
            ret.BackgroundImageDisable = null;
            ret.BackgroundImageDown = null;
            ret.BackgroundImageHover = null;
            ret.ChangeSkin = true;
            // Every button starts at this same spot and size; AdjustButtonsLocation later spreads
            // them into a row, using the first button's size for all of them.
            ret.Location = new Point(12, 92);
            ret.Size = new Size(75, 25);
            ret.UseVisualStyleBackColor = false;
            ret.Text = text;
            ret.DialogResult = result;
            ret.Click += btn_Click;

            // Buttons go directly on the form, not inside pnlContainer, so their positions are in
            // form coordinates.
            this.Controls.Add(ret);
            // The message panel is added first and covers the lower band the buttons sit in.
            ret.BringToFront();

            return ret;
        }

        void btn_Click(object sender, EventArgs e)
        {
            // Copies the clicked button's DialogResult so that ShowDialog returns it.
            this.DialogResult = ((Button)sender).DialogResult;

            this.Close();
        }

        /// <summary>
        /// 整个MessageBox的详细
        /// </summary>
        public string Details
        {
            get
            {
                return lbMessage.Text;
            }
            set
            {
                // Resizes the label for the new text and then lays out again;
                // AdjustControlPosition keeps earlier growth in _extraHeight, so the buttons move
                // only by the difference.
                LoadResource(value);
                AdjustControlPosition();
            }
        }

        /// <summary>
        /// 加载需要加载的资源
        /// </summary>
        /// <param name="details"></param>
        private void LoadResource(string details)
        {
            this.Text = AppDictionary.CurrentClientName;
            this.MinimizeBox = false;

            #region 过长文字处理

            // The label is at most half the primary screen's working-area width and at least 160
            // pixels wide.
            int maxWidth = Screen.PrimaryScreen.WorkingArea.Width;
            int maxLabelWidth = maxWidth / 2;
            int minLabelWidth = 160;

            const TextFormatFlags flag = TextFormatFlags.NoPrefix;

            // Without WordBreak, sz.Width is the width of the text's longest line.
            Size sz = TextRenderer.MeasureText(details, lbMessage.Font, lbMessage.Size, flag);
            int exceedTimes = (int)Math.Ceiling((double)sz.Width / ((double)(maxLabelWidth)));

            int allSz = sz.Width + 10;//额外增加10个像素

            if (allSz < minLabelWidth)
            {
                allSz = minLabelWidth;
            }
            else if (allSz > maxLabelWidth)
            {
                allSz = maxLabelWidth;
            }

            // AutoSize is switched off so that the computed size holds once the text is assigned
            // below.
            lbMessage.AutoSize = false;
            lbMessage.Size = new Size(allSz, (exceedTimes + 1) * (sz.Height + 5));

            #endregion

            lbMessage.Text = details;
        }
        /// <summary>
        /// 初始化ICON
        /// </summary>
        /// <param name="icon"></param>
        private void InitIcon(MessageBoxIcon icon)
        {
            // Every listed icon type shows the same InfoImage; None hides the picture, and
            // AdjustControlPosition then centers the message instead.
            pbIcon.Visible = true;
            switch (icon)
            {
                case MessageBoxIcon.Asterisk:
                    pbIcon.Image = ZenmevioIcons.InfoImage;
                    break;
                case MessageBoxIcon.Exclamation:
                    pbIcon.Image = ZenmevioIcons.InfoImage;
                    break;
                case MessageBoxIcon.Hand:
                    pbIcon.Image = ZenmevioIcons.InfoImage;
                    break;
                case MessageBoxIcon.Question:
                    pbIcon.Image = ZenmevioIcons.InfoImage;
                    break;
                default:
                    pbIcon.Image = null;
                    pbIcon.Visible = false;
                    break;
            }
        }
        /// <summary>
        /// 初始化按钮
        /// </summary>
        /// <param name="btns"></param>
        private void InitButtons(MessageBoxButtons btns, MessageBoxDefaultButton defaultBtn)
        {
            Button[] btnFeedback = null;
            // OK and any unlisted value get a single OK button that is also CancelButton, so Esc
            // returns OK. AbortRetryIgnore gets the same Retry and Cancel pair as RetryCancel.
            switch (btns)
            {
                case MessageBoxButtons.OK:
                default:
                    {
                        btnFeedback = new Button[1];
                        btnFeedback[0] = InnerCreateButton(StringTable.DialogButton.btnOk, DialogResult.OK);
                        CancelButton = btnFeedback[0];
                        break;
                    }
                case MessageBoxButtons.OKCancel:
                    {
                        btnFeedback = new Button[2];
                        btnFeedback[0] = InnerCreateButton(StringTable.DialogButton.btnOk, DialogResult.OK);
                        btnFeedback[1] = InnerCreateButton(StringTable.DialogButton.btnCancel, DialogResult.Cancel);
                        CancelButton = btnFeedback[1];
                        break;
                    }
                case MessageBoxButtons.AbortRetryIgnore:
                case MessageBoxButtons.RetryCancel:
                    {
                        btnFeedback = new Button[2];
                        btnFeedback[0] = InnerCreateButton(StringTable.DialogButton.btnRetry, DialogResult.Retry);
                        btnFeedback[1] = InnerCreateButton(StringTable.DialogButton.btnCancel, DialogResult.Cancel);
                        CancelButton = btnFeedback[1];
                        break;
                    }
                case MessageBoxButtons.YesNo:
                    {
                        btnFeedback = new Button[2];
                        btnFeedback[0] = InnerCreateButton(StringTable.DialogButton.btnYes, DialogResult.Yes);
                        btnFeedback[1] = InnerCreateButton(StringTable.DialogButton.btnNo, DialogResult.No);
                        CancelButton = btnFeedback[1];
                        break;
                    }
                
                case MessageBoxButtons.YesNoCancel:
                    {
                        btnFeedback = new Button[3];
                        btnFeedback[0] = InnerCreateButton(StringTable.DialogButton.btnYes, DialogResult.Yes);
                        btnFeedback[1] = InnerCreateButton(StringTable.DialogButton.btnNo, DialogResult.No);
                        btnFeedback[2] = InnerCreateButton(StringTable.DialogButton.btnCancel, DialogResult.Cancel);
                        CancelButton = btnFeedback[2];
                        break;
                    }
            }
            // A default button beyond the number of buttons created is ignored, which leaves
            // AcceptButton unset; Button1 always exists.
            switch (defaultBtn)
            {
                case MessageBoxDefaultButton.Button1:
                    {
                        AcceptButton = btnFeedback[0];
                        break;
                    }
                case MessageBoxDefaultButton.Button2:
                    {
                        if (btnFeedback.Length > 1)
                        {
                            AcceptButton = btnFeedback[1];
                        }
                        break;
                    }
                case MessageBoxDefaultButton.Button3:
                    {
                        if (btnFeedback.Length > 2)
                        {
                            AcceptButton = btnFeedback[2];
                        }
                        break;
                    }
            }

            _innerButtons = btnFeedback;
        }
        /// <summary>
        /// 调整控件位置
        /// </summary>
        private void AdjustControlPosition()
        {
            // The height check below treats 40 of the 126 minimum height as margin around the
            // label.
            const int IconPanelWidth = 24;
            int minPnlWidth = 250, minPnlHeight = 40 + 86; ;
            Size minPnlSize = new Size(minPnlWidth, minPnlHeight);
            pnlContainer.MinimumSize = minPnlSize;

            Size sizeLbMsg = lbMessage.Size;

            // Example: an 80-high label fits in 126 - 40 = 86, so the height stays 126, while a
            // 120-high label raises it to 160.
            if ((minPnlSize.Height - 40) < sizeLbMsg.Height)
            {
                minPnlSize.Height = sizeLbMsg.Height + 40;
            }
            // With an icon, the label sits 20 pixels right of it and the panel width is fitted
            // exactly. Without one, the panel widens only when the label plus 24 on each side
            // needs more room, and the label is centered; a 160-wide label in a 250-wide panel
            // starts at 45.
            bool hasPbIcon = pbIcon.Image != null;
            int messageLeft;
            if (hasPbIcon)
            {
                pbIcon.Location = new Point(IconPanelWidth, (minPnlSize.Height - pbIcon.Height) / 2);
                messageLeft = pbIcon.Right + 20;
                minPnlSize.Width = messageLeft + sizeLbMsg.Width + 20;
            }
            else
            {
                if ((minPnlSize.Width - IconPanelWidth * 2) < sizeLbMsg.Width)
                {
                    minPnlSize.Width = sizeLbMsg.Width + IconPanelWidth * 2;
                }
                messageLeft = (minPnlSize.Width - sizeLbMsg.Width) / 2;
            }
            // Centers the label vertically in the panel.
            int messageTop = (minPnlSize.Height - sizeLbMsg.Height) / 2;

            lbMessage.Location = new Point(messageLeft, messageTop);
            pnlContainer.Size = minPnlSize;
            // The box grows to hold the message panel; a message taller than the panel's minimum
            // moves the buttons down by as much (Details may set a new message later).
            int moveDown = minPnlSize.Height - pnlContainer.MinimumSize.Height - _extraHeight;
            // Example: a first call with a 160-high panel gives a move of 34 and _extraHeight 34;
            // a later Details call giving 140 yields -20, which moves the buttons up and shrinks
            // the form.
            _extraHeight += moveDown;
            foreach (Button btn in _innerButtons)
            {
                if (btn != null)
                {
                    btn.Top += moveDown;
                }
            }
            // The width only grows, up to the panel's right edge plus the right padding, while the
            // height changes by moveDown.
            ClientSize = new Size(Math.Max(ClientSize.Width, pnlContainer.Right + Padding.Right), ClientSize.Height + moveDown);
        }

        /// <summary>
        /// 多于2个按钮时用缺省位置 如果少于3个按钮时主动进行排列
        /// </summary>
        private void AdjustButtonsLocation()
        {
            var btns = _innerButtons;
            if (btns==null || btns.Length <= 0)
            {
                return;
            }
            const int spl = 10;//按钮之间的间距

            // All buttons are placed using the first button's size.
            Size btnSize = btns[0].Size;

            int btnCnt = 0;
            int new_width = 0;
            foreach (var btn in btns)
            {
                // Disposed buttons and buttons with empty text are left out of the row and keep
                // their current place.
                if (btn != null && !btn.IsDisposed && btn.Text.Length > 0)
                {
                    new_width += btnSize.Width;
                    if (btnCnt > 0)
                    {
                        new_width += spl;
                    }
                    btnCnt++;
                }

            }

            // Centers the row under the panel. Example: two 75-wide buttons give a width of 160,
            // so under a 250-wide panel at left 3 they start at 48 and 133.
            int left = (this.pnlContainer.Width - new_width) / 2+this.pnlContainer.Left;

            foreach (var btn in btns)
            {
                if (btn != null && !btn.IsDisposed && btn.Text.Length > 0)
                {
                    btn.Left = left;
                    left += btnSize.Width + spl;
                }
            }
        }

        /// <summary>
        /// The label's UseMnemonic set to false, like NoPrefix in LoadResource, keeps an &amp; in
        /// the message literal.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlContainer = new Panel();
            this.pbIcon = new PictureBox();
            this.lbMessage = new XLabel();
            this.pnlContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlContainer
            // 
            this.pnlContainer.BackColor = Color.Transparent;
            this.pnlContainer.Controls.Add(this.pbIcon);
            this.pnlContainer.Controls.Add(this.lbMessage);
            this.pnlContainer.Location = new Point(3, 0);
            this.pnlContainer.Name = "pnlContainer";
            this.pnlContainer.Size = new Size(240, 64);
            this.pnlContainer.TabIndex = 2;
            // 
            // pbIcon
            // 
            this.pbIcon.ErrorImage = null;
            this.pbIcon.InitialImage = null;
            this.pbIcon.Location = new Point(3, 3);
            this.pbIcon.Name = "pbIcon";
            this.pbIcon.Size = new Size(100, 50);
            this.pbIcon.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pbIcon.TabIndex = 4;
            this.pbIcon.TabStop = false;
            this.pbIcon.Visible = false;
            // 
            // lbMessage
            // 
            this.lbMessage.AutoSize = true;
            this.lbMessage.BorderColor = Color.Empty;
            this.lbMessage.ButtonBorderStyle = ButtonBorderStyle.None;
            this.lbMessage.Location = new Point(58, 11);
            this.lbMessage.Name = "lbMessage";
            this.lbMessage.Size = new Size(0, 13);
            this.lbMessage.TabIndex = 3;
            this.lbMessage.TextAlign = ContentAlignment.MiddleLeft;
            this.lbMessage.UseMnemonic = false;
            // 
            // ZenmevioMessageBox
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BaseHeight = 197;
            this.BaseWidth = 283;
            this.ClientSize = new Size(277, 171);
            this.Controls.Add(this.pnlContainer);
            this.DisplayLocation = new Point(15, 15);
            this.DisplaySize = new Size(283, 197);
            this.KeyPreview = true;
            this.Name = "ZenmevioMessageBox";
            this.Padding = new Padding(6, 34, 19, 9);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "ZenmevioMessageBox";
            this.SizeChanged += new EventHandler(this.ZenmevioMessageBox_SizeChanged);
            this.Shown += new EventHandler(this.ZenmevioMessageBox_Shown);
            this.pnlContainer.ResumeLayout(false);
            this.pnlContainer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
