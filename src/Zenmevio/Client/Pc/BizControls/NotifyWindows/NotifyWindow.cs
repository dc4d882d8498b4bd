/*
 * Draws a popup from a background bitmap and a list of drawable elements, and routes mouse input
 * to those elements. SetContent stores the content and, when it has a background image, copies it
 * into bitmap and sizes the window and RealWidth/RealHeight to match. OnPaintBackground paints
 * that bitmap, and OnPaint then draws each element over it. Mouse moves hit-test the element
 * rectangles to track currentElement and send over/out notifications, and press, release and click
 * go to the element under the mouse. MakeTransparent builds the window region from bitmap, so it
 * has no effect until a background is set.
 */
namespace Zenmevio.Client.Pc.BizControls.NotifyWindows {
    #region using
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using Zenmevio.Utils;
    using Zenmevio.Client.Utils;
    using Zenmevio.Client.Resource;
    using Zenmevio.Client.Pc.Theme;
    #endregion
    /// <summary>
    /// Summary description for NotifyWindow.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
	public class NotifyWindow : NotifyWindowBase {
        /// <summary>
        /// The ToolTip text.
        /// </summary>
		public string TipText { get { return _tipText; } set { _tipText = value; } }

        /// <summary>
        /// The ToolTip of the window.
        /// </summary>
        private ToolTip _toolTip = new ToolTip();

        /// <summary>
        /// The default tooltip text.
        /// </summary>
		private string _tipText = "关闭";

        #region Consturct
        /// <summary>
        /// Lets subclasses construct first and supply content later through SetContent. Until then
        /// content is null, so every paint and mouse handler skips the element work.
        /// </summary>
        protected NotifyWindow() { }

		/// <summary>
		/// 构造
		/// </summary>
		public NotifyWindow(NotifyWindowContent content) {
			SetContent(content);
		}
		#endregion
		/// <summary>
		/// 窗体元素
		/// </summary>
		private NotifyWindowContent content;
		/// <summary>
		/// 窗体背景图
		/// </summary>
		protected Bitmap bitmap;
		/// <summary>
		/// 当前获取鼠标的元素
		/// </summary>
		protected INotifyWindowElement currentElement;

		/// <summary>
		/// 当前获取鼠标的元素
		/// </summary>
		public INotifyWindowElement CurrentElement { get { return currentElement; } set { currentElement = value; } }

		private object[] paramsData;
		/// <summary>
		/// 附加参数
		/// </summary>
        public object[] ParamsData { get { return paramsData; } set { paramsData = value; } }

		/// <summary>
		/// 设置配置
		/// </summary>
		protected void SetContent(NotifyWindowContent configuration) {
			
			this.content = configuration;

			// Content without a background leaves bitmap untouched, so the window keeps its
			// previous size and background.
			if(content != null && configuration.BackgroundImage != null) {
				SetBackgroundImage(configuration.BackgroundImage);
			}
		}

		/// <summary>
		/// 设置背景图
		/// </summary>
		protected virtual void SetBackgroundImage(System.Drawing.Image image) {
			// Copies the image into a bitmap owned by this window. RealWidth and RealHeight are
			// set as well because the base class's show and hide animation grows and shrinks the
			// window toward them.
			this.bitmap = new Bitmap(image);
			this.Width = RealWidth = this.bitmap.Width;
			this.Height = RealHeight = this.bitmap.Height;
		}
		
		protected void DrawElements(Graphics g) {
			if(content != null && content.Elements != null) {
				foreach (INotifyWindowElement elment in content.Elements) {
					elment.Draw(g);
				}
			}
		}

        /// <summary>
        /// 重索画事件
        /// </summary>
		protected override void OnPaint ( PaintEventArgs e ) {
			DrawElements(e.Graphics);
		}
        /// <summary>
        /// 背景绘制事件
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e) {
            // Builds the background in an off-screen bitmap of RealWidth by RealHeight and copies
            // it to the screen in one call; that bitmap stays blank when no background is set.
            // Exceptions are logged and swallowed, so a failed background paint does not
            // propagate.
            try {
                Graphics g = e.Graphics;
                g.PageUnit=GraphicsUnit.Pixel;
                Graphics tempG;
                using (Bitmap icon_temp = new Bitmap(RealWidth, RealHeight))
                using (tempG = Graphics.FromImage(icon_temp)) {
                    if (this.bitmap != null) {
                        // The low and high key are the same color, so only pixels of exactly that
                        // color become transparent. When the theme turns on a color matrix, it
                        // recolors the remaining pixels.
                        using (ImageAttributes attributes = new ImageAttributes()) {
                            //去掉透明色
                            attributes.SetColorKey(NotifyWindowStyle.Instance.TransParentColor, NotifyWindowStyle.Instance.TransParentColor);
                            if (ThemeManager.IsColorMatrix) {
                                attributes.SetColorMatrix(ThemeManager.ChangedColorMatrix);
                            }
                            tempG.DrawImage(bitmap,
                                 new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                 0, 0, //srcRect starting corner point.
                                 bitmap.Width, //width of srcRect.
                                 bitmap.Height, //height of srcRect.
                                 GraphicsUnit.Pixel, //units of measurement.
                                 attributes); //ImageAttributes object.
                        }
                    }
                    g.DrawImage(icon_temp, 0, 0);
                }
            }
            catch (Exception e2) {
                ClientLogger.WriteException(e2);
            }
		}
        /// <summary>
        /// 鼠标进入事件
        /// </summary>
		protected override void OnMouseEnter(EventArgs e) {
			// The base call marks the mouse as over the popup for the hide timer before the
			// repaint.
			base.OnMouseEnter(e);
			this.Refresh();
		}
        /// <summary>
        /// 鼠标离开事件
        /// </summary>
		protected override void OnMouseLeave(EventArgs e) {
			// Every element still flagged as under the mouse gets a mouse-out, because no further
			// MouseMove arrives once the pointer has left the window.
			base.OnMouseLeave(e);
			if(content != null && content.Elements != null) {
				NotifyWindowEventArgs args;
				foreach (INotifyWindowElement elment in content.Elements) {
					if(elment.IsMouseOver) {
						args = new NotifyWindowEventArgs(this, elment);
						elment.OnMouseOut(args);
					}
				}
			}
			this.Refresh();
    }
        /// <summary>
        /// 鼠标移动事件
        /// </summary>
		protected override void OnMouseMove(MouseEventArgs e) {
			// Only elements under the point that are not yet flagged as under the mouse trigger
			// work, so moving inside one element changes nothing and causes no repaint.
			base.OnMouseMove(e);
			bool refresh = false;
			bool hit = false;//判断是否有需要标记或取消标记的元素处理
			if(this.content != null) {
				if(content.Elements != null) {
					NotifyWindowEventArgs args;
					foreach (INotifyWindowElement elment in content.Elements) {
						if(elment.Rectangle.Contains(new Point(e.X, e.Y))) {
							hit = true;
							if(!elment.IsMouseOver) {
								// The tooltip text shows only over image buttons; entering any
								// other element turns the tooltip off.
								if (elment is NotifyWindowImageButton) {
									//设置tipText到ToolTip
									_toolTip.ShowAlways = true;
									_toolTip.Active = true;
									_toolTip.SetToolTip(this, this._tipText);
								} else {
									//不是按钮，就设置不显示toolTip
									_toolTip.Active = false;
								}

								// The previous element gets its mouse-out before the new element
								// gets its mouse-over and becomes currentElement.
								if (currentElement != null && currentElement.IsMouseOver) {
									args = new NotifyWindowEventArgs(this, currentElement);
									currentElement.OnMouseOut(args);
								}
								args = new NotifyWindowEventArgs(this, elment);
								elment.OnMouseOver(args);
								currentElement = elment;
								if (elment.Clickable) {
									Cursor = Cursors.Hand;
								}
								refresh = true;
							}
						}
					}
				}
				// When no element is under the point, the tooltip and cursor are reset and the
				// current element gets a mouse-out. currentElement itself is kept, so a later
				// click still checks its IsMouseOver flag.
				if (!hit) {
					//如果没有命中目标就取消ToolTip
					_toolTip.Active = false;
					this.Cursor = Cursors.Default;
					if (currentElement != null) {
						if (currentElement.IsMouseOver) {
							NotifyWindowEventArgs args = new NotifyWindowEventArgs(this, currentElement);
							currentElement.OnMouseOut(args);
							refresh = true;
						}
					}
				}
			}
			if(refresh) {
				this.Refresh();
			}
		}
        /// <summary>
        /// 鼠标按下事件
        /// </summary>
		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);
			if(content != null && content.Elements != null) {
				NotifyWindowEventArgs args;
				foreach (INotifyWindowElement elment in content.Elements) {
					if(elment.IsMouseOver) {
						// Only the first element flagged as under the mouse receives the press.
						// Its rectangle is invalidated, so the queued repaint shows whatever state
						// the handler sets.
						this.Invalidate(elment.Rectangle);
						args = new NotifyWindowEventArgs(this, elment);
						elment.OnMouseDown(args);
						break;
					}
				}
			}
		}
        /// <summary>
        /// 鼠标抬起事件
        /// </summary>
		protected override void OnMouseUp(MouseEventArgs e) {
			base.OnMouseUp(e);
			if(content != null && content.Elements != null) {
				NotifyWindowEventArgs args;
				foreach (INotifyWindowElement elment in content.Elements) {
					if(elment.IsMouseOver) {
						this.Invalidate(elment.Rectangle);
						args = new NotifyWindowEventArgs(this, elment);
						elment.OnMouseUp(args);
						break;
					}
				}
			}
		}

		//处理鼠标单击事件
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			// The click goes to currentElement instead of a fresh hit test, and only while that
			// element is still under the mouse and clickable.
			if (this.currentElement != null) {
				if(this.currentElement.IsMouseOver && this.currentElement.Clickable) {
					NotifyWindowEventArgs args = new NotifyWindowEventArgs(this, currentElement);
					this.currentElement.OnClick(args);
							    
				}
			}
		}
        /// <summary>
        /// 窗体背景透明
        /// </summary>
        /// <param name="transparencyColor"></param>
		public void MakeTransparent(Color transparencyColor) {
			if(bitmap != null) {
				// Clips the window to the region built from bitmap and the given color. With no
				// background, the existing region is left as it is.
				this.Region = BitmapToRegion.Convert(this.bitmap, transparencyColor);
			}
		}//end MakeTransparent()
	}
}
