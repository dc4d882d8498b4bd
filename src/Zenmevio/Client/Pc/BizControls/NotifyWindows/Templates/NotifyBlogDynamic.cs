/*
 * Notification template that shows one UserDynamicsData entry at a time in an embedded web
 * browser, with a detail link and, when more entries wait, a next link. The queue is the shared
 * NotifyWindowManager.uddList. linkNext_Click removes its last item and shows the new last one
 * through UpdateDate; closing, or the user going offline, clears it. InitContent builds the
 * caption and close button, then CreateContent lays out the browser, link panel and title.
 * Clicking the browser text reaches externalEvent through window.external.
 */
using System;
using System.Collections.Generic;
using WelreTia;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.WndlessControls;
using WelreTia.Blog;
using System.Runtime.InteropServices;
namespace Zenmevio.Client.Pc.BizControls.NotifyWindows.Templates
{
    /// <summary>
    /// 飞客通告栏模板
    /// </summary>
    [ComVisible(true)]
    public class NotifyBlogDynamic : NotifyWindowTemplateBase
    {
        /// <summary>
        /// 自己的信息
        /// </summary>
        private User _currentUser;

        /// <summary>
        /// 消息内容
        /// </summary>
        private UserDynamicsData _currentuserdynamicdata;

        /// <summary>
        /// Windowless link controls hosted on _linkPanel; InitWndLessCtrl creates them once, and
        /// its null check prevents a second build when the content is rebuilt.
        /// </summary>
        private Zenmevio.Client.Pc.WndlessControls.WndlessControlCollection _wndlessCtls;

        /// <summary>
        /// 内容区域
        /// </summary>
        private Rectangle _clientRect;

        /// <summary>
        /// 连接栏
        /// </summary>
        private Panel _linkPanel;

        /// <summary>
        /// Shows the entry text as HTML; created once in InitializeComponent and reused on every
        /// rebuild.
        /// </summary>
        private BWebBrowser contentBrowser;
        /// <summary>
        /// 提示框名称
        /// </summary>
        protected NotifyWindowLabel titleLabel;
        /// <summary>
        /// 点击查看连接
        /// </summary>
        protected WndlessLinkLabel linkLabel;
        /// <summary>
        /// 点击下一条
        /// </summary>
        protected WndlessLinkLabel linkNext;

        /// <summary>
        /// 提示框
        /// </summary>
        private NotifyWindowContent _content;
        /// <summary>
        /// 关闭按钮
        /// </summary>
        private NotifyWindowImageButton _closeButton;

        /// <summary>
        /// HTML prefix that opens the page and a clickable font element; built in
        /// InitializeComponent and placed before the encoded entry text whenever the document is
        /// set.
        /// </summary>
        protected string css = string.Empty;
        
        public NotifyBlogDynamic(UserDynamicsData _userdynamicsdata,User _user)
        {
            // Set before InitContent, and set to the same value again by UpdateDate for each new
            // entry.
            timeToStay = 40000;
            _currentuserdynamicdata = _userdynamicsdata;
            _currentUser = _user;
            // The handler closes this window when the user's status becomes offline, logging out,
            // hidden, connecting or nonexistent.
            _currentUser.StatusChanged += new EventHandler<WelreTia.UserSatusChangedEventArgs>(_user_StatusChanged);
            InitContent();
        }

        void _user_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            try
            {
                if (e.NewStatus == UserAccountStatus.Offline || e.NewStatus == UserAccountStatus.Logouting
                    || e.NewStatus == UserAccountStatus.Hidden || e.NewStatus == UserAccountStatus.Connecting || e.NewStatus == UserAccountStatus.Nonexistent)
                {
                    this.Close();
                    // Clearing the shared queue drops every pending entry along with the window.
                    NotifyWindowManager.uddList.Clear();
                }
            }
            catch 
            {
            }
        }

        public void UpdateDate(UserDynamicsData _userdynamicsdata)
        {
            _currentuserdynamicdata = _userdynamicsdata;
            timeToStay = 40000;
            // Invoke runs ReBound on the thread that owns the window and waits for it, so
            // UpdateDate can be called from another thread.
            this.Invoke(new DoInvoke(ReBound));
        }

        delegate void DoInvoke();

        private void ReBound()
        {
            this.SuspendLayout();
            // InitContent builds a new content object, caption and close button; the browser and
            // link controls are reused because their creation is guarded.
            InitContent();
            // CDATE is HTML-encoded before it follows the css prefix, so any markup in it shows as
            // plain text.
            contentBrowser.DocumentText = string.Format("{0}{1}</A>", css, System.Net.WebUtility.HtmlEncode(_currentuserdynamicdata.CDATE));
            this.Controls.Add(contentBrowser);
            // With at most one queued entry, only the long detail link shows, 103 pixels from the
            // panel's right edge. With more, a shorter detail link moves 20 pixels further left to
            // make room for the next link at 55 pixels.
            if (NotifyWindowManager.uddList.Count <= 1)
            {
                linkLabel.Text = "点击查看详情>>";
                linkLabel.SetBounds(_linkPanel.Right - 103, 3, 100, 18);
                linkNext.Visible = false;
            }else
            {
                linkLabel.Text = "查看详情>";
                linkLabel.SetBounds(_linkPanel.Right - 123, 3, 100, 18);
                linkNext.Text = "下一条>";
                linkNext.SetBounds(_linkPanel.Right - 55, 3, 100, 18);
                // Removing the handler before adding it keeps exactly one linkNext_Click
                // subscription however often ReBound runs.
                linkNext.Click -= new EventHandler(linkNext_Click);
                linkNext.Click += new EventHandler(linkNext_Click);
                linkNext.Visible = true;
            }
        }
        protected override void InitContent()
        {
            _content = new NotifyWindowContent();
            _content.BackgroundImage
                = Style.FeikeBackgroundImage;
            _content.Rectangle
                = new Rectangle(Style.ClientX,
                Style.ClientY,
                Style.FeikeClientWidth,
                Style.FeikeClientHeight);

            //标题区域
            this.captionImage
                = Style.CaptionImage;
            Rectangle captionRect
                = new Rectangle(Style.CaptionX,
                Style.CaptionY,
                captionImage.Width,
                captionImage.Height);
            _captionImage
                = new NotifyWindowImage(captionRect, captionImage);
            _content.Elements.Add(_captionImage);

            //关闭按钮
            Bitmap closeButtonImage = Style.CloseImage;
            // Pixels in the style's transparent colour become transparent in this bitmap before it
            // is used for the button.
            closeButtonImage.MakeTransparent(Style.TransParentColor);
            // The close image is a strip of three frames, so one frame is Width/3 wide. A 57-pixel
            // strip gives a 19-pixel button whose right edge is Style.CloseX from the right edge
            // of the background image.
            Rectangle closeButtonRect
                = new Rectangle(_content.BackgroundImage.Width - Style.CloseX - closeButtonImage.Width / 3,
                Style.CloseY,
                closeButtonImage.Width / 3,
                closeButtonImage.Height);

            _closeButton = new NotifyWindowImageButton(closeButtonImage, closeButtonRect);
            _closeButton.TransColor = Style.TransParentColor;
            _closeButton.Click += new NotifyWindowEventHandler(closeButton_Click);
            _content.Elements.Add(_closeButton);
            this.Text = title;
            // CreateContent adds the browser layout and title label to the content before
            // SetContent installs it on the window.
            CreateContent(_content);
            SetContent(_content);
            this.MakeTransparent(Style.TransParentColor);
        }

        protected override void closeButton_Click(object sender, NotifyWindowEventArgs e)
        {
            // Closing disposes the window and empties the shared queue, so pending entries are
            // dropped with it.
            base.Dispose();
            NotifyWindowManager.uddList.Clear();
        }

        

        public void linkLabel_Click(object sender, EventArgs e)
        {
            // Opens the entry's Url with the user's credentials, then steps on. With two queued
            // entries, one is removed and the other is shown; with one, the queue empties and the
            // window closes.
            Zenmevio.Client.Utils.ShellHelper.StartUrl(_currentuserdynamicdata.Url, _currentUser.Credentials);
            linkNext_Click(sender, e);
            if(NotifyWindowManager.uddList.Count == 0)
            {
                this.Close();
            }
        }

        public void linkNext_Click(object sender, EventArgs e)
        {
            if (NotifyWindowManager.uddList.Count > 0)
            {
                // Drops the last item of the shared queue; an empty queue is left unchanged.
                NotifyWindowManager.uddList.Remove(NotifyWindowManager.uddList[NotifyWindowManager.uddList.Count - 1]);
            }
            if (NotifyWindowManager.uddList.Count > 0)
            {
                // The new last item, if any, replaces the shown entry; when none is left, the
                // window keeps its current text.
                this.UpdateDate(NotifyWindowManager.uddList[NotifyWindowManager.uddList.Count - 1]);
            }
        }

        /// <summary>
        /// Creates the browser and link panel on the first call; later calls only move and resize
        /// the panel to the current _clientRect. The panel is 18 pixels high and its top is 25
        /// pixels above the content bottom. DocumentCompleted is attached only in the creating
        /// branch, so it is attached once.
        /// </summary>
        protected void InitializeComponent()
        {
            if (this._linkPanel != null && !this._linkPanel.IsDisposed)
            {
                this._linkPanel.Location = new System.Drawing.Point(this._clientRect.Left + 1, this._clientRect.Bottom - 25);
                this._linkPanel.Size = new System.Drawing.Size(this._clientRect.Width - 2, 18);
            }
            else
            {
                this._linkPanel = new System.Windows.Forms.Panel();
                this.SuspendLayout();
                // 
                // LinkPanel
                // 
                this._linkPanel.Location = new System.Drawing.Point(this._clientRect.Left + 1, this._clientRect.Bottom - 25);
                this._linkPanel.Size = new System.Drawing.Size(this._clientRect.Width - 2, 18);
                this._linkPanel.Name = "LinkPanel";
                this._linkPanel.TabIndex = 0;
                this._linkPanel.BackColor = System.Drawing.Color.White;
                ControlHelper.SetDoubleBuffered(this._linkPanel);
                this._linkPanel.Dock = System.Windows.Forms.DockStyle.None;
                contentBrowser = new BWebBrowser();
                contentBrowser.Location = new System.Drawing.Point(this._clientRect.Left + 1, this._clientRect.Top);
                contentBrowser.Size = new System.Drawing.Size(this._clientRect.Width - 2, this._clientRect.Height - 25);
                ControlHelper.SetDoubleBuffered(contentBrowser);
                contentBrowser.Dock = DockStyle.None;
                contentBrowser.ScrollBarsEnabled = false;
                css = string.Format(
                "<html>" +
                "<font " +
                "onclick=DoExternal(); " +
                "style=\"text-decoration:none;color:Black;cursor:hand;font-size:12\" " +
                "onmouseover=\"this.style.color='#0066ff'\" " +
                "onmouseout=\"this.style.color='#000000'\">"
                );
                contentBrowser.DocumentText = string.Format("{0}{1}</font></html>", css, System.Net.WebUtility.HtmlEncode(_currentuserdynamicdata.CDATE));
                contentBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(contentBrowser_DocumentCompleted);
                this.Controls.Add(contentBrowser);
                this.Controls.Add(this._linkPanel);
            }

        }

        /// <summary>
        /// Public on a ComVisible class so that script can call it through window.external; it acts
        /// exactly like clicking the detail link.
        /// </summary>
        public void externalEvent()
        {
            this.linkLabel_Click(this.linkLabel, new EventArgs());
        }

        /// <summary>
        /// After a document loads, navigating to a javascript: URL defines DoExternal in the page.
        /// The font element's onclick calls DoExternal, which forwards the click to externalEvent.
        /// </summary>
        void contentBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            //动态注入脚本
            contentBrowser.Navigate("javascript:\r\n" +
                "            function DoExternal()\r\n" +
                "            {\r\n" +
                "                window.external.externalEvent();\r\n" +
                "            }");
            // Making this window the scripting object is what lets window.external.externalEvent
            // reach externalEvent.
            contentBrowser.ObjectForScripting = this;
        }

        private void InitWndLessCtrl()
        {
            try
            {
                if (this._wndlessCtls != null)
                    return; //避免重复初始化
                // The collection hosts the links on _linkPanel, so the panel must already exist;
                // CreateContent calls InitializeComponent before this.
                this._wndlessCtls = new WndlessControlCollection(_linkPanel);
                // 
                // linkLabel
                // 
                this.linkLabel = new Zenmevio.Client.Pc.WndlessControls.WndlessLinkLabel();
                this.linkLabel.ForeColor = System.Drawing.Color.Blue;
                this.linkLabel.Cursor = System.Windows.Forms.Cursors.Hand;
                this.linkLabel.Click += new EventHandler(linkLabel_Click);
                this.linkLabel.BackColor = System.Drawing.Color.Transparent;
                linkNext = new Zenmevio.Client.Pc.WndlessControls.WndlessLinkLabel();
                this.linkNext.ForeColor = System.Drawing.Color.Blue;
                this.linkNext.Cursor = System.Windows.Forms.Cursors.Hand;

                this.linkNext.Cursor = System.Windows.Forms.Cursors.Hand;
                // Placed with zero size first; only the multi-link branch below gives it a real
                // size.
                this.linkNext.SetBounds(_linkPanel.Right - 55, 3, 0, 0);

                // Exactly one queued entry shows only the long detail link; any other count shows
                // the short detail link and the next link side by side.
                if (NotifyWindowManager.uddList.Count == 1)
                {
                    linkLabel.Text = "点击查看详情>>";
                    linkLabel.SetBounds(_linkPanel.Right - 103, 3, 100, 18);
                    linkNext.Visible = false;
                }
                else
                {
                    linkLabel.Text = "查看详情>";
                    linkLabel.SetBounds(_linkPanel.Right - 123, 3, 100, 18);
                    linkNext.Visible = true;
                    linkNext.Text = "下一条>";
                    linkNext.SetBounds(_linkPanel.Right - 55, 3, 100, 18);
                    // Attached only here on the first build; ReBound detaches before attaching, so
                    // the two paths never leave two subscriptions.
                    linkNext.Click += new EventHandler(linkNext_Click);
                }
                // linkNext is added even when hidden, so ReBound can show it later without
                // rebuilding the collection.
                this._wndlessCtls.Add(linkNext);
                this._wndlessCtls.Add(this.linkLabel);
            }
            catch
            {
            }
        }

        private void setLocation()
        {
            // Same placement as in InitializeComponent, applied again so the reused browser
            // follows _clientRect; the bottom 25 pixels are left for the link panel.
            contentBrowser.Location = new System.Drawing.Point(_clientRect.Left + 1, _clientRect.Top);
            contentBrowser.Size = new System.Drawing.Size(_clientRect.Width - 2, _clientRect.Height - 25);
        }

        protected override void CreateContent(NotifyWindowContent content)
        {
            
            // The height is fixed at 114 pixels; X and Y are the style's client origin because the
            // +1 and -1 cancel. With 114, the browser gets 89 pixels of height.
            content.Rectangle = new Rectangle(Style.ClientX + 1 - 1,
                Style.ClientY + 1 - 1,
                Style.FeikeClientWidth,
                114);
            // Must be set before the layout calls below, which all read it.
            _clientRect = content.Rectangle;
            InitializeComponent();
            setLocation();
            this.InitWndLessCtrl();
            this._captionImage.Image = null;
            Rectangle diliRect
                = new Rectangle(Style.CaptionX + 3,
                Style.CaptionY + 2, 80, 15);
            titleLabel = new NotifyWindowLabel(this.title, diliRect);
            
            // Left-aligned and vertically centred on one line. Text that is too wide is cut at a
            // character, and & is drawn literally rather than as a hotkey prefix.
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;
            format.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
            format.Trimming = StringTrimming.Character;
            format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            // Recalculation is off, so the title keeps its 145x20 rectangle instead of growing.
            titleLabel.IsReCalSize = false;
            titleLabel.Format = format;
            titleLabel.Rectangle = new Rectangle(Style.CaptionX, Style.CaptionY - 2, 145, 20);
            titleLabel.TextFont = new Font("宋体", 12, FontStyle.Bold, GraphicsUnit.Pixel);
            titleLabel.TextColor = Color.White;
            // The hover font and colour equal the normal ones, so the title never changes its
            // look.
            titleLabel.HoverTextFont = new Font("宋体", 12, FontStyle.Bold, GraphicsUnit.Pixel);
            titleLabel.HoverTextColor = Color.White;
            
            titleLabel.Text = string.Format("{0}",_currentuserdynamicdata.Title);
            // The base title field gets the same text; InitContent copies title into the window
            // Text.
            title = string.Format("{0}", _currentuserdynamicdata.Title);
            content.Elements.Add(titleLabel);
        }

    }
}
