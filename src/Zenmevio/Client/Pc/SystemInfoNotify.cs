/*
 * Builds a popup notification for one system message. Each constructor stores the title and
 * message and then calls InitContent. CreateContent lays out a clickable content label and a
 * caption title label inside the given content area, and the unread count in effect when it runs
 * picks the content label's height. Clicks on the content label are passed on to ContentClick
 * subscribers with this window as sender, and ReadNextMessage is raised through OnReadNextMessage.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using Zenmevio.Client.Pc.BizControls.NotifyWindows;
using Zenmevio.Client.Pc.BizControls.NotifyWindows.Templates;
using WelreTia;

namespace Zenmevio.Client.Pc
{
	public class SystemInfoNotify : NotifyWindowTemplateBase
	{
		protected NotifyWindowLabel contentLabel = null;
		protected NotifyWindowLabel titleLabel = null;
		protected NotifyWindowLabel nextMsgLabel = null;
		protected Rectangle rcLinkLabel;
		protected Rectangle rcNextMsgLabel;
        /// <summary>
        /// Unread message count; any value above zero shrinks the content label's height from 72 to
        /// 54 pixels.
        /// </summary>
        protected int notReadMsg = 0;
		private SystemMessage _msg;

        public int NotReadMessage
        {
            set
            {
                notReadMsg = value;
            }
        }
        public SystemMessage SystemMessage
        {
            get { return _msg; }
        }


		/// <summary>
		/// Wraps the content in a SystemMessage whose other three fields are empty strings, then
		/// delegates to the SystemMessage constructor with an empty title.
		/// </summary>
		public SystemInfoNotify(string title, string content)
            : this(string.Empty,new SystemMessage(string.Empty,content,string.Empty,string.Empty))
		{

		}

        public SystemInfoNotify(string title, SystemMessage msg)
        {
            this.title = title;
            this._msg = msg;
            InitContent();
        }
        public SystemInfoNotify(string title, SystemMessage msg,int unReadMsg)
        {
            this.title = title;
            this._msg = msg;
            this.notReadMsg = unReadMsg;
            InitContent();
        }
     
		protected override void CreateContent(NotifyWindowContent content)
		{
			Rectangle rect=Rectangle.Empty;
			// Both rectangles are inset 12 pixels on the left and 7 at the top, and are 20 pixels
			// narrower than the area. With unread messages the height is 54 instead of 72, which
			// leaves 18 pixels free below the label.
			if (notReadMsg > 0)
			{
				rect = new Rectangle(content.Rectangle.X + 12, content.Rectangle.Y + 7, content.Rectangle.Width - 20, 54);
                
            }
			else
			{
				rect = new Rectangle(content.Rectangle.X + 12, content.Rectangle.Y + 7, content.Rectangle.Width - 20, 72);
			}
			// Longer text is cut to 35 characters plus "...", so a 50-character message shows as
			// 38 characters.
			string info = _msg.Content.Length > 35 ? _msg.Content.Substring(0, 35) + "..." : _msg.Content;
            // The heading and CRLF put the message text on a second line.
            info = "系统消息:\r\n" + info;
			contentLabel = new NotifyWindowLabel(info, rect);
            contentLabel.IsDrawEmotion = base.IsDrawEmotion;
			
            contentLabel.Clickable = true;
            contentLabel.Click += new NotifyWindowEventHandler(contentLabel_Click);
			content.Elements.Add(contentLabel);

            Rectangle rctitle = new Rectangle(Style.CaptionX + captionImage.Width + 3, Style.CaptionY - 2, 80, 15);
           
            titleLabel = new NotifyWindowLabel(title, rctitle);
            StringFormat StrF = new StringFormat();
            StrF.Alignment = StringAlignment.Center; // 主要是在这里，align of string
            StrF.LineAlignment = StringAlignment.Center;
            // These assignments override the two above, so the title is left-aligned and
            // vertically centred.
            StrF.Alignment = StringAlignment.Near;
            StrF.LineAlignment = StringAlignment.Center; // 主要是这里，Alignof rectangle

            // NoWrap with character trimming keeps the title on one line within its 80-pixel
            // width.
            StrF.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
            StrF.Trimming = StringTrimming.Character;
            StrF.HotkeyPrefix = HotkeyPrefix.None;

            titleLabel.Format = StrF;
    		// Replaces the rectangle from the constructor, moving the title 3 pixels lower.
    		titleLabel.Rectangle = new Rectangle(Style.CaptionX + captionImage.Width + 3, Style.CaptionY + 1, 80, 15);
    		titleLabel.TextFont = new Font("宋体", 12F, FontStyle.Bold, GraphicsUnit.Pixel);
    		titleLabel.TextColor = System.Drawing.Color.White;
    		titleLabel.HoverTextFont = new Font("宋体", 12F, FontStyle.Bold, GraphicsUnit.Pixel);
    		titleLabel.HoverTextColor = System.Drawing.Color.White;
			content.Elements.Add(titleLabel);
        }

        private NotifyWindowEventHandler contentClickHandler;
        public event NotifyWindowEventHandler ContentClick
        {
            add
            {
                // The lock serialises subscription changes; Delegate.Combine returns a new
                // delegate rather than changing the old one.
                lock(this)
                {
                    contentClickHandler = (NotifyWindowEventHandler) System.Delegate.Combine(contentClickHandler, value);
                }
            }
            remove
            {
                lock(this)
                {
                    contentClickHandler = (NotifyWindowEventHandler) System.Delegate.Remove(contentClickHandler, value);
                }
            }
        }

        /// <summary>
        /// Forwards the click with this window as sender and discards any exception a subscriber
        /// throws.
        /// </summary>
        private void contentLabel_Click(object sender, NotifyWindowEventArgs e)
        {
            try
            {
                if (contentClickHandler != null)
                {
                    contentClickHandler(this, e);
                }
            }
            catch
            {
            }
        }

        private System.EventHandler readNextMessageHandler;
        public event System.EventHandler ReadNextMessage
        {
            add
            {
                lock(this)
                {
                    readNextMessageHandler = (System.EventHandler) System.Delegate.Combine(readNextMessageHandler, value);
                }
            }
            remove
            {
                lock(this)
                {
                    readNextMessageHandler = (System.EventHandler) System.Delegate.Remove(readNextMessageHandler, value);
                }
            }
        }
        /// <summary>
        /// With no subscribers the field is null and nothing is raised.
        /// </summary>
        protected void OnReadNextMessage(System.EventArgs e)
        {
            if (readNextMessageHandler != null){
                readNextMessageHandler(this, e);
            }
        }
    }
}
