/*
 * Shows a group-message notification. It holds the title, the message text and the group's
 * portrait. The message is built as a clickable label, and the portrait is drawn into a frame
 * image beside it. A click on the label raises ContentClick, then brings CorrelativeForm forward
 * and closes the notification. Closing or disposing the notification removes the group's
 * PropertiesChanged handler and drops the form reference.
 */
using System;
using System.Drawing;
using Zenmevio.Client.Resource;
using WelreTia;
using Zenmevio.Client.Utils;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Zenmevio.Client.Pc.BizControls.NotifyWindows.Templates;

namespace Zenmevio.Client.Pc.BizControls.NotifyWindows.Templates
{
    /// <summary>
    /// 群组消息通告栏显示模板
    /// </summary>
    public class NotifyWindowGroupMessage : NotifyWindowTemplateBase
    {
        /// <summary>
        /// 消息内容
        /// </summary>
        protected NotifyWindowLabel contentLabel;

        protected System.Drawing.Image portraitImage;

        protected string contentText = "";

        private NotifyWindowEventHandler contentClick;
        public event NotifyWindowEventHandler ContentClick
        {
            // Synchronized makes add and remove lock on this instance, so subscribers changing
            // from several threads cannot lose each other's updates.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { contentClick += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { contentClick -= value; }
        }

        PersonalGroup _group;
        /// <summary>
        /// 创建一个提示消息的对象实例
        /// </summary>
        /// <param name="title">通告栏标题</param>
        /// <param name="content">通告栏中显示的消息内容</param>
        public NotifyWindowGroupMessage(string title, string content, PersonalGroup group)
        {
            this.title = title;
            this.contentText = content;
            _group = group;
            // Any failure while reading the portrait falls back to the default 120x120 group
            // portrait. A null group, null GroupInfo or missing Portrait all count as failures.
            try
            {
                portraitImage = _group.GroupInfo.Portrait.Value;
            }
            catch
            {
                portraitImage = ZenmevioPortrait.GetDefaultGroupPortrait(120, 120);
            }
            // Title, text and portrait are all assigned before InitContent is called.
            InitContent();
        }


        private Form _correlativeForm;
        public Form CorrelativeForm
        {
            get { return _correlativeForm; }
            set { _correlativeForm = value; }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // Failures while removing the handler are swallowed, so closing never throws. The base
            // close logic has already run by this point.
            try
            {
                _group.GroupInfo.PropertiesChanged -= new EventHandler<PropertiesChangedEventArgs>(GroupInfo_PropertiesChanged);
                _correlativeForm = null;
            }
            catch { }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // Does the same cleanup as OnFormClosed, before base.Dispose runs, and ignores any
                // failure.
                _group.GroupInfo.PropertiesChanged -= new EventHandler<PropertiesChangedEventArgs>(GroupInfo_PropertiesChanged);
                _correlativeForm = null;
                
            }
            catch { }
            base.Dispose(disposing);
        }

        void GroupInfo_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            // Events that arrive after disposal are dropped, so nothing is repainted.
            if (this.IsDisposed)
                return;
            try
            {
                portraitImage = _group.GroupInfo.Portrait.Value;
                // Invalidate(true) repaints the child controls as well. A failed portrait read is
                // logged, and the old image is kept.
                this.Invalidate(true);
            }
            catch (Exception x)
            {
                Zenmevio.Client.Utils.ClientLogger.WriteException(x);
            }
        }

        public void OnContentClick(NotifyWindowEventArgs e)
        {
            // Subscribers run first. After that, the form is restored and the notification is
            // closed.
            if (contentClick != null)
                contentClick(this, e);
            if (this._correlativeForm != null)
            {
                this._correlativeForm.Activate();
                this._correlativeForm.WindowState = FormWindowState.Normal;
                this.Close();
                
            }
            
        }

        /// <summary>
        /// The label starts 73 px in and is 80 px narrower than the content area. It is 60 px tall
        /// and centred vertically, then moved down 3 px. For example, Y=0 and Height=100 give
        /// (100-60)/2+3 = 23.
        /// </summary>
        protected override void CreateContent(NotifyWindowContent content)
        {
            //显示消息
            Rectangle msgRect
                = new Rectangle(content.Rectangle.X + 73,
                (content.Rectangle.Y + (content.Rectangle.Height - 60) / 2) + 3,
                content.Rectangle.Width - 80, 60);
            contentLabel
                    = new NotifyWindowLabel(contentText,
                        msgRect);
            contentLabel.IsDrawEmotion = this.IsDrawEmotion;
            contentLabel.Clickable = true;
            contentLabel.Click += new NotifyWindowEventHandler(contentLabel_Click);
            content.Elements.Add(contentLabel);

            //绘制群头像:
            {
                // The frame is 60x60, 8 px in, and centred on the same line as the label without
                // the 3 px offset.
                Rectangle rect = new Rectangle(content.Rectangle.X + 8,
                    (content.Rectangle.Y + (content.Rectangle.Height - 60) / 2),
                    60, 60);
                Bitmap feilianxiImage
                    = (Bitmap)ZenmevioResources.GetImage("Images.48.png");
                // The portrait is drawn at 8,8 and sized 48x48 inside the frame bitmap.
                using (Graphics g = Graphics.FromImage((Image)feilianxiImage))
                {
                    g.DrawImage(this.portraitImage,
                        8, 8, 48, 48);

                }
                NotifyWindowImage feilianxiImageElement
                    = new NotifyWindowImage(rect, feilianxiImage);
                content.Elements.Add(feilianxiImageElement);
            }
        }
        void contentLabel_Click(object sender, NotifyWindowEventArgs e)
        {

            OnContentClick(e);
        }
    }
}
