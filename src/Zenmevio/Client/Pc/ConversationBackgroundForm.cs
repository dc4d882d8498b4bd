/*
 * Popup panel for picking a conversation background. It holds a paged ResourceListControl filled
 * with twelve built-in images, a painted "我的背景" heading and two owner-drawn underlined link
 * buttons. InitializeComponent builds the list, loads the images, turns to the first page and then
 * adds the links. OnSizeChanged places them: the list fills the width, the share link goes below
 * it on the left and the setup link sits right-aligned on the same row. Callers attach behaviour
 * through the Add/Remove methods. These wire handlers to the links' Click events, to the list's
 * selection change, or to two private events that the floating-window click handlers raise after
 * selecting their item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Zenmevio.Client.Pc.Controls;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// ConversationBackgroundForm 的摘要说明。
    /// </summary>
    public sealed class ConversationBackgroundForm : KeepActiveForm
    {
        /// <summary>
        /// Link-like label that paints its own centred text from the cached textSize. Hovering
        /// switches to a brighter blue, a hand cursor and an underlined font. When disabled, the
        /// text is drawn in gray.
        /// </summary>
        private class UnderlineButton : Control
        {
            private enum MouseState
            {
                MouseLeave,
                MouseEnter,
            }

            private Size textSize;
            private MouseState mouseState;

            private Pen pen;
            private SolidBrush brush;
            private Font normalFont;
            private Font underlineFont;

            public UnderlineButton()
            {
                // Text is still empty here. The real size is measured again in OnTextChanged and
                // OnFontChanged once Text is assigned.
                textSize = MeasureTextSize(Text);

                ForeColor = Color.FromArgb(0, 75, 151);
                this.pen = new Pen(ForeColor);
                this.brush = new SolidBrush(ForeColor);
                
                // Both fonts are captured once from the font at construction. OnFontChanged only
                // measures again and does not rebuild normalFont or underlineFont.
                normalFont = Font;
                // Underline is added to whatever style the font already has; for example, Bold
                // becomes Bold | Underline.
                underlineFont = new System.Drawing.Font(Font,
                    FontStyle.Underline | Font.Style);
            }

            protected override void OnMouseEnter(EventArgs e)
            {
                base.OnMouseEnter(e);

                mouseState = MouseState.MouseEnter;

                ForeColor = Color.FromArgb(0, 0, 255);
                pen.Color = ForeColor;
                brush.Color = ForeColor;
                this.Cursor = Cursors.Hand;

                // Forces a repaint so that the new colour and the underline show immediately.
                Invalidate();
            }

            protected override void OnMouseLeave(EventArgs e)
            {
                base.OnMouseLeave(e);

                mouseState = MouseState.MouseLeave;

                ForeColor = Color.FromArgb(0, 75, 151);
                pen.Color = ForeColor;
                brush.Color = ForeColor;
                this.Cursor = Cursors.Default;

                Invalidate();
            }

            protected override void OnFontChanged(EventArgs e)
            {
                base.OnFontChanged(e);
                this.textSize = MeasureTextSize(Text);
            }

            protected override void OnTextChanged(EventArgs e)
            {
                base.OnTextChanged(e);
                this.textSize = MeasureTextSize(Text);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);

                // Disabled state: the brush is switched to gray only for this draw and then set
                // back, so the hover and normal colours are kept.
                if (!this.Enabled)
                {
                    Color color = this.brush.Color;
                    this.brush.Color = Color.FromArgb(200, 200, 200);
                    // Centring example: a client width of 100 and a text width of 60 give x = 20.
                    // Integer division drops odd halves.
                    e.Graphics.DrawString(Text,
                    Font, brush,
                    (ClientRectangle.Width - textSize.Width) / 2,
                    (ClientRectangle.Height - textSize.Height) / 2);
                    this.brush.Color = color;
                }
                else if (mouseState == MouseState.MouseEnter)
                {
                    e.Graphics.DrawString(Text,
                        underlineFont, brush,
                        (ClientRectangle.Width - textSize.Width) / 2,
                        (ClientRectangle.Height - textSize.Height) / 2);
                }
                else
                {
                    e.Graphics.DrawString(Text,
                    normalFont, brush,
                    (ClientRectangle.Width - textSize.Width) / 2,
                    (ClientRectangle.Height - textSize.Height) / 2);
                }
            }

            /// <summary>
            /// Public because the form sizes the links from it. SizeF.ToSize truncates, so 58.7
            /// becomes 58, and callers add padding on top.
            /// </summary>
            public Size MeasureTextSize(string text)
            {
                Graphics g = CreateGraphics();
                Size size = g.MeasureString(text, Font).ToSize();

                g.Dispose();

                return size;
            }

            private int MeasureTextHeight()
            {
                return MeasureTextSize("任意字符串").Height;
            }

            ~UnderlineButton()
            {
            }

            /// <summary>
            /// Each field is set to null after disposal, so a repeated Dispose skips it.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (pen != null)
                    {
                        pen.Dispose();
                        pen = null;
                    }

                    if (brush != null)
                    {
                        brush.Dispose();
                        brush = null;
                    }
                }
            
                base.Dispose (disposing);

            }
        }

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.Container components;

        /// <summary>
        /// Paged list of background thumbnails; the current selection is read through
        /// GetShareImagePath.
        /// </summary>
        private Controls.ResourceListControl imageButtonListCtl;
        private UnderlineButton shareBackgroundBtn;
        private UnderlineButton setupBtn;

        /// <summary>
        /// Font used only by OnPaint for the heading.
        /// </summary>
        private Font textFont;

        private ToolTip tip;

        public ConversationBackgroundForm()
        {
            // Created before InitializeComponent so that it exists before any paint.
            textFont = new Font("宋体", 9.0f, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point,
                ((System.Byte)(134)));

            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
        }

        ~ConversationBackgroundForm()
        {
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Every field is set to null after disposal, so a second Dispose call skips what was
            // already released.
            if (disposing)
            {
                GC.SuppressFinalize(this);

                if (components != null)
                {
                    components.Dispose();
                    components = null;
                }
            }

            if (imageButtonListCtl != null)
            {
                imageButtonListCtl.Dispose();
                imageButtonListCtl = null;
            }

            if (shareBackgroundBtn != null)
            {
                shareBackgroundBtn.Dispose();
                shareBackgroundBtn = null;
            }

            if (setupBtn != null)
            {
                setupBtn.Dispose();
                setupBtn = null;
            }

            if (textFont != null)
            {
                textFont.Dispose();
                textFont = null;
            }

            if (tip != null)
            {
                tip.Dispose();
                tip = null;
            }
            
            base.Dispose( disposing );
        }


        /// <summary>
        /// 开启或禁用共享功能
        /// </summary>
        /// <param name="enable">True 启用</param>
        public void EnableAllShareFunction(bool enable)
        {
            this.EnableShareFunctionLink(enable);
            this.EnableBackgroundFloatButton(enable);
        }

        /// <summary>
        /// 激活或禁用可设置的背景
        /// </summary>
        /// <param name="enable">True 启用</param>
        public void EnableBackgroundFloatButton(bool enable)
        {
        }

        /// <summary>
        /// 启用共享功能
        /// </summary>
        /// <param name="enable">True -- 启用</param>
        public void EnableShareFunctionLink(bool enable)
        {
            // A disabled link ignores clicks and is painted gray by UnderlineButton.OnPaint.
            this.shareBackgroundBtn.Enabled = enable;
        }

        /// <summary>
        /// Has the same shape as EventHandler, so one handler can feed the links' Click events, the
        /// list's selection event and the private events.
        /// </summary>
        public delegate void ButtonClickHandlerEvent(object sender, EventArgs e);

        /// <summary>
        /// Raised only by shareBackgroundFloat_Click and backgroundForAllFloat_Click, after the
        /// clicked item has been selected.
        /// </summary>
        private event ButtonClickHandlerEvent FW_shareBackground;
        private event ButtonClickHandlerEvent FW_shareBackgroundForAll;
        /// <summary>
        /// 添加资源改变事件
        /// </summary>
        /// <param name="onClick"></param>
        public void AddBackgroundImageSelectedChanged(ButtonClickHandlerEvent onClick)
        {
            // The caller's handler runs whenever the list selection changes; removal goes through
            // RemoveBackgroundImageSelectedChanged.
            this.imageButtonListCtl.SelectedChanged += new ResourceListControl.SelectChangedEventHandler(onClick);
        }

        /// <summary>
        /// 注销资源改变事件
        /// </summary>
        /// <param name="onClick"></param>
        public void RemoveBackgroundImageSelectedChanged(ButtonClickHandlerEvent onClick)
        {
            this.imageButtonListCtl.SelectedChanged -= new ResourceListControl.SelectChangedEventHandler(onClick);
        }
        /// <summary>
        /// 添加共享背景按钮点击处理函数
        /// </summary>
        /// <param name="onClick">处理函数</param>
        public void AddShareBackgroundBtnClick(ButtonClickHandlerEvent onClick)
        {
            if (shareBackgroundBtn != null)
            {
                // The same handler is attached twice: to the link's Click and to the private
                // event. It therefore runs both for a link click and for a share click on a
                // floating window.
                this.shareBackgroundBtn.Click += new EventHandler(onClick);
            }

            this.FW_shareBackground += onClick;
        }

        /// <summary>
        /// 删除共享背景按钮点击处理函数
        /// </summary>
        /// <param name="onClick">处理函数</param>
        public void RemoveShareBackgroundBtnClick(ButtonClickHandlerEvent onClick)
        {
            if (shareBackgroundBtn != null)
            {
                this.shareBackgroundBtn.Click -= new EventHandler(onClick);
            }

            this.FW_shareBackground -= onClick;
        }

        /// <summary>
        /// 添加为全部设置默认背景按钮点击处理函数
        /// </summary>
        /// <param name="onClick">处理函数</param>
        public void AddBackgroundForAllBtnClick(ButtonClickHandlerEvent onClick)
        {

            // Only attached to the private event; no visible link raises it.
            this.FW_shareBackgroundForAll += onClick;
        }

        /// <summary>
        /// 删除为全部设置默认背景按钮点击处理函数
        /// </summary>
        /// <param name="onClick">处理函数</param>
        public void RemoveBackgroundForAllBtnClick(ButtonClickHandlerEvent onClick)
        {

            this.FW_shareBackgroundForAll -= onClick;
        }

        /// <summary>
        /// 添加系统背景设置按钮点击处理函数
        /// </summary>
        /// <param name="onClick">处理函数</param>
        public void AddSetupBtnClick(ButtonClickHandlerEvent onClick)
        {
            // Has no effect if the setup link has not been created yet.
            if (setupBtn != null)
            {
                this.setupBtn.Click += new EventHandler(onClick);
            }
        }

        /// <summary>
        /// 删除系统背景设置按钮点击处理函数
        /// </summary>
        /// <param name="onClick">处理函数</param>
        public void RemoveSetupBtnClick(ButtonClickHandlerEvent onClick)
        {
            if (setupBtn != null)
            {
                this.setupBtn.Click -= new EventHandler(onClick);
            }
        }

        /// <summary>
        /// 获取当前选中的背景资源图片文件名
        /// </summary>
        /// <returns>选中的背景资源图片文件名</returns>
        public string GetShareImagePath()
        {
            // Returns null when the list is missing or nothing is selected; otherwise it returns
            // the selected item's Resource string.
            ResourceInfo info = null;

            if (this.imageButtonListCtl != null)
            {
                info = this.imageButtonListCtl.GetSelectedInfo();

                if (info != null)
                {
                    return info.Resource;
                }
            }

            return null;
        }

        /// <summary>
        /// 设置选中的资源
        /// </summary>
        /// <param name="resource"></param>
        public void SetSelectedResource(string resource)
        {
            SetSelectedResource(resource, false);
        }

        /// <summary>
        /// 设置选中的资源
        /// </summary>
        /// <param name="resource"></param>
        /// <param name="forceTurnPage">是否强制翻页</param>
        public void SetSelectedResource(string resource, bool forceTurnPage)
        {
            // forceTurnPage is passed through to the list unchanged.
            this.imageButtonListCtl.SetSelectedRes(resource, forceTurnPage);
        }

        /// <summary>
        /// 获取指定资源对应的缩略图
        /// </summary>
        /// <param name="resPath">资源项</param>
        /// <returns>对应的缩略图,或null</returns>
        public Image GetBkgndThumbnailImage( string resPath )
        {
            return this.imageButtonListCtl.GetThumbnailImageOfResource(resPath);
        }

        /// <summary>
        /// 绘制窗体元素
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);

            // The heading sits at (5,5); the list is placed at y = 20, just below it.
            e.Graphics.DrawString("我的背景", textFont, Brushes.Black, 5, 5);
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);

            // Transparent is not passed on, so the list keeps an opaque colour.
            if (this.imageButtonListCtl != null && this.BackColor != Color.Transparent)
            {
                this.imageButtonListCtl.BackColor = this.BackColor;
            }
        }

        /// <summary>
        /// 改变大小时处理
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Suspend and Resume group the moves below into one layout pass.
            SuspendLayout();
            
            if (imageButtonListCtl != null)
            {
                // With the list at X = 5, subtracting 10 leaves a 5-pixel margin on each side. The
                // height is fixed at 110.
                imageButtonListCtl.Size = new Size(ClientRectangle.Width - 10, 110);
            }

            if (shareBackgroundBtn != null)
            {
                Size textSize = shareBackgroundBtn.MeasureTextSize
                    (shareBackgroundBtn.Text);
                                
                // Placed 6 pixels below the list's bottom edge, aligned with its left edge.
                shareBackgroundBtn.Location =
                    new Point( imageButtonListCtl.Location.X,
                    imageButtonListCtl.Location.Y + imageButtonListCtl.Height + 6);

                // Padding of 10 in width and 2 in height; for example, text measuring 70x12 gives
                // a 80x14 link.
                shareBackgroundBtn.Width = 10 + textSize.Width;
                shareBackgroundBtn.Height = 2 + textSize.Height;
            }

            if (setupBtn != null)
            {
                Size textSize = setupBtn.MeasureTextSize(setupBtn.Text);
                setupBtn.Width = 10 + textSize.Width;
                setupBtn.Height = 2 + textSize.Height;

                // Right-aligned to the list. A list ending at 295 and a link 50 wide give x = 245.
                // The Y comes from shareBackgroundBtn, so the share link must be placed first.
                setupBtn.Location = new Point(imageButtonListCtl.Right - setupBtn.Width,
                    shareBackgroundBtn.Location.Y);
            }

            ResumeLayout();
        }

        /// <summary>
        /// 加载显示资源图片
        /// </summary>
        private void LoadResource()
        {
            // Entries are added in display order. The final 默认 entry passes null where the others
            // pass an embedded resource name.
            ResourceInfo info = null;

            info = new ResourceInfo(Properties.Resources.cool,
                "Zenmevio.Client.Pc.Resources.ConversationBackGround.ResourceImage.cool.jpg",
                "cool", "cool");
            imageButtonListCtl.AddResourceInfo(info);

            info = new ResourceInfo(Properties.Resources.前进,
                "Zenmevio.Client.Pc.Resources.ConversationBackGround.ResourceImage.前进.jpg",
                "前  进", "前进");
            imageButtonListCtl.AddResourceInfo(info);

            info = new ResourceInfo(Properties.Resources.动感,
                "Zenmevio.Client.Pc.Resources.ConversationBackGround.ResourceImage.动感.jpg",
                "动  感", "动感");
            imageButtonListCtl.AddResourceInfo(info);

            info = new ResourceInfo(Properties.Resources.奥运,
                "Zenmevio.Client.Pc.Resources.ConversationBackGround.ResourceImage.奥运.jpg",
                "奥  运", "奥运");
            imageButtonListCtl.AddResourceInfo(info);

            info = new ResourceInfo(Properties.Resources.洒脱,
                "Zenmevio.Client.Pc.Resources.ConversationBackGround.ResourceImage.洒脱.jpg",
                "洒  脱", "洒脱");
            imageButtonListCtl.AddResourceInfo(info);

            info = new ResourceInfo(Properties.Resources.甜蜜,
                "Zenmevio.Client.Pc.Resources.ConversationBackGround.ResourceImage.甜蜜.jpg",
                "甜  蜜", "甜蜜");
            imageButtonListCtl.AddResourceInfo(info);

            info = new ResourceInfo(Properties.Resources.祥云,
                "Zenmevio.Client.Pc.Resources.ConversationBackGround.ResourceImage.祥云.jpg",
                "祥  云", "祥云");
            imageButtonListCtl.AddResourceInfo(info);

            info = new ResourceInfo(Properties.Resources.移动,
                "Zenmevio.Client.Pc.Resources.ConversationBackGround.ResourceImage.移动.jpg",
                "移  动", "移动");
            imageButtonListCtl.AddResourceInfo(info);

            info = new ResourceInfo(Properties.Resources.童话,
                "Zenmevio.Client.Pc.Resources.ConversationBackGround.ResourceImage.童话.jpg",
                "童  话", "童话");
            imageButtonListCtl.AddResourceInfo(info);

            info = new ResourceInfo(Properties.Resources.自然,
                "Zenmevio.Client.Pc.Resources.ConversationBackGround.ResourceImage.自然.jpg",
                "自  然", "自然");
            imageButtonListCtl.AddResourceInfo(info);

            info = new ResourceInfo(Properties.Resources.飘逸,
                "Zenmevio.Client.Pc.Resources.ConversationBackGround.ResourceImage.飘逸.jpg",
                "飘  逸", "飘逸");
            imageButtonListCtl.AddResourceInfo(info);

            info = new ResourceInfo(Properties.Resources.默认,
                null,
                "默  认", "默认");
            imageButtonListCtl.AddResourceInfo(info);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.imageButtonListCtl = new Zenmevio.Client.Pc.Controls.ResourceListControl(2, 6, 
                false, false) ;
            SuspendLayout();

            this.imageButtonListCtl.Size = new Size(0, 0);
            this.imageButtonListCtl.Location = new Point(5, 20);
            this.Controls.Add(this.imageButtonListCtl);

            LoadResource();
            this.imageButtonListCtl.TurnPage(0);

            this.shareBackgroundBtn = new UnderlineButton();
            this.shareBackgroundBtn.Text = "共享当前背景";
            this.Controls.Add(this.shareBackgroundBtn);

            this.setupBtn = new UnderlineButton();
            this.setupBtn.Text = "设置...";
            this.Controls.Add(this.setupBtn);

            this.tip = new ToolTip();

            this.AssociateFWLAndControl();

            this.ResumeLayout();
        }
        #endregion

        /// <summary>
        /// Casts sender to FloatingWindow and its Parent to ResourceItemControl; any other sender
        /// throws InvalidCastException. The item is selected before the event is raised, so
        /// subscribers that call GetShareImagePath read the clicked item.
        /// </summary>
        void backgroundForAllFloat_Click(object sender, EventArgs e)
        {
            FloatingWindow floatWindow = (FloatingWindow)sender;
            ResourceItemControl ric = (ResourceItemControl)floatWindow.Parent;

            if (ric != null)
            {
                this.imageButtonListCtl.SetSelectedRes(ric);
            }

            // Raised only when at least one handler is attached; with none, the click just selects
            // the item.
            if (this.FW_shareBackgroundForAll != null)
            {
                FW_shareBackgroundForAll(sender, e);
            }
        }

        void shareBackgroundFloat_Click(object sender, EventArgs e)
        {
            // Same pattern as backgroundForAllFloat_Click, but raises FW_shareBackground, which
            // also receives the share link's handlers.
            FloatingWindow floatWindow = (FloatingWindow)sender;
            ResourceItemControl ric = (ResourceItemControl)floatWindow.Parent;

            if (ric != null)
            {
                this.imageButtonListCtl.SetSelectedRes(ric);
            }

            if (this.FW_shareBackground != null)
            {
                FW_shareBackground(sender, e);
            }
        }

        /// <summary>
        /// 遍历 FloatWindowsList 里的项
        /// </summary>
        private void AssociateFWLAndControl()
        {
            List<ResourceItemControl> fwl = this.imageButtonListCtl.GetResourceItemControlList();
            
            if (fwl != null)
            {
                foreach (ResourceItemControl ric in fwl)
                {
                    if (ric.ResourceString != null && ric.ResourceString.Length > 0)
                    {
                    }
                }
            }
        }
    }
}
