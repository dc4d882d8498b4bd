/*
 * Builds the standard popup layout from the shared NotifyWindowStyle singleton: a background, a
 * caption image and a close button. Subclasses add their own elements through CreateContent.
 * InitContent assembles a fresh content and passes it to SetContent, so the window takes the
 * background's size, then clips the window to its non-transparent pixels. The window rebuilds
 * itself when the style changes and repaints when the colors change.
 */
namespace Zenmevio.Client.Pc.BizControls.NotifyWindows.Templates {
    #region using
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    #endregion
    [System.Runtime.InteropServices.ComVisible(true)]
		public abstract class NotifyWindowTemplateBase : NotifyWindow {
		protected Image captionImage;
		private Image backgroundImage;
		protected string title = "";

		private NotifyWindowContent _content;
		protected NotifyWindowImage _captionImage;
		private NotifyWindowImageButton _closeButton;
		private bool isDrawEmotion = true;

		public Image BackgroundImageNotify {
			get { return this.backgroundImage; }
			set { this.backgroundImage = value; }
		}
		/// <summary>
		/// 是否启用表情
		/// </summary>
		public bool IsDrawEmotion {
			get { return this.isDrawEmotion; }
			set { this.isDrawEmotion = value;
			this.SetIsDrawEmotion();}
		}

        /// <summary>
        /// 构造NotifyWindowTemplateBase
        /// </summary>
		public NotifyWindowTemplateBase() {
			// The handlers hang on a static singleton, so Dispose detaches them. Removing a new
			// delegate works because delegates with the same target and method compare equal.
			Style.StyleChanged += new EventHandler(Style_StyleChanged);
			Style.ColorChanged += new EventHandler(Style_ColorChanged);
		}

        /// <summary>
        /// 销毁窗口
        /// </summary>
        /// <param name="disposing">是否销毁</param>
		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);
			Style.StyleChanged -= new EventHandler(Style_StyleChanged);
			Style.ColorChanged -= new EventHandler(Style_ColorChanged);
        }

        /// <summary>
        /// 颜色变化事件
        /// </summary>
		private void Style_ColorChanged(object sender, EventArgs e) {
			this.Invalidate();	
		}

        /// <summary>
        /// 样式变化事件
        /// </summary>
		private void Style_StyleChanged(object sender, EventArgs e) {
			// Rebuilding resets the window to the new background size. A Visible popup is moved so
			// its bottom edge stays at startPosition.Y. In any other state the old width and
			// height are restored, so a running animation continues from where it was.
			int width = this.Width;
			int height = this.Height;
			InitContent();
			if(this.popupState == PopupStates.Visible) {
				MoveWindow(this.Left, this.startPosition.Y - this.Height, this.Width, this.Height);
			} else {
				this.Width = width;
				this.Height = height;
			}
			this.Invalidate();	
		}

		protected virtual void InitContent() {
            _content = new NotifyWindowContent();
			_content.BackgroundImage = Style.BackgroundImage;
			_content.Rectangle = new Rectangle(Style.ClientX, Style.ClientY, Style.ClientWidth, Style.ClientHeight);
			
			captionImage = Style.CaptionImage;
			Rectangle captionRectangle = new Rectangle(Style.CaptionX, Style.CaptionY, captionImage.Width, captionImage.Height);
			_captionImage = new NotifyWindowImage(captionRectangle, captionImage);
			_content.Elements.Add(_captionImage);
			Bitmap bitmapClose = Style.CloseImage;
			bitmapClose.MakeTransparent(Style.TransParentColor);
			// The button is one third of the close image's width and is measured in from the right
			// edge of the background. For example, width 201, CloseX 5 and a 45 px image give a 15
			// px button at x = 181.
			Rectangle rectangleClose = new Rectangle(_content.BackgroundImage.Width - Style.CloseX - bitmapClose.Width / 3, Style.CloseY, bitmapClose.Width / 3, bitmapClose.Height);
			_closeButton = new NotifyWindowImageButton(bitmapClose, rectangleClose);
			
			_closeButton.TransColor = Style.TransParentColor;
			
			_closeButton.Click += new NotifyWindowEventHandler(closeButton_Click);
			_content.Elements.Add(_closeButton);
			
			this.Text = title;
			// Subclass elements are added before SetContent. MakeTransparent must come after
			// SetContent because it needs the bitmap that SetContent creates.
			CreateContent(_content);
			
			SetContent(_content);
			MakeTransparent(Style.TransParentColor);
		}

        /// <summary>
        /// 设置是否可以使用Emotion
        /// </summary>
		protected void SetIsDrawEmotion() {
			// Passes the flag to every label in the current content; other element types are left
			// unchanged.
			for (int i=0; i < _content.Elements.Count; i++) {
				if (_content.Elements[i] is NotifyWindowLabel) {
					(_content.Elements[i] as NotifyWindowLabel).IsDrawEmotion = this.IsDrawEmotion;
				}
			}
		}

		#region ==================== Overrides ====================
        /// <summary>
        /// 显示在窗体的消息框
        /// </summary>
		protected override void OnCreateControl() {
			base.OnCreateControl();
			// Reapplies the region once the control has been created, using the bitmap that is set
			// by then.
			MakeTransparent(Style.TransParentColor);
		}
        #endregion
        /// <summary>
        /// 点击关闭请口事件
        /// </summary>
        /// <param name="sender">点击的窗口对象</param>
        /// <param name="e">点击的窗口参数</param>
		protected virtual void closeButton_Click(object sender, NotifyWindowEventArgs e) {
			// Hides the window that raised the click, which stops its timer, raises PopupHide and
			// closes it.
			e.NotifyWindow.Hide();
		}
		
		public static NotifyWindowStyle Style {
			get { return NotifyWindowStyle.Instance; }
		}

        protected abstract void CreateContent(NotifyWindowContent content);
	}
}
