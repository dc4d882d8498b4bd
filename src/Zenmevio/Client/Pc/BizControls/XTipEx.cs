/*
 * User control that shows a 16-pixel tip icon on the left and a read-only ChatRichTextBox to its
 * right, sized to the number of lines the text needs. Setting Text or HTML measures the plain text
 * against the current width and counts wrapped lines in _currentLines through SetReturn.
 * ResizeEdit turns that count, capped at MaxLines, into the text box height, and ResizeHeight
 * makes the control follow it. A ChatEditCtrlManager wraps the text box, renders the content and
 * raises link clicks, which the control re-raises as its own events. Visible shows or hides the
 * text box and icon together, and OnPaint draws only the icon.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Security.Permissions;
using System.IO;

using Zenmevio.Client.Pc;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Theme;
using Zenmevio.Client.Resource;
using WelreTia;
using Zenmevio.Utils.TagParser;
using Zenmevio.Utils;
using Zenmevio.Client.Utils;
using System.ComponentModel;
namespace Zenmevio.Client.Pc.BizControls
{
	public class XTipEx : System.Windows.Forms.UserControl
	{
		#region 成员变量

		/// <summary>
		/// 文字编辑处理对象
		/// </summary>
		public ChatEditCtrlManager _tipEditShowMgr;

		/// <summary>
		/// 链接文本客户端回调
		/// </summary>
		public event ChatEditClickEventHandler LinkButtonClick;
		/// <summary>
		/// 链接文本客户端回调
		/// </summary>
		public event ChatEditClickEventHandler LinkClick;

		/// <summary>
		/// Selects the emoticon-aware measuring path in MeasureText; UseSymbol does not change it,
		/// because that property sets the edit manager's flag.
		/// </summary>
		private bool _convertSymbol = true;
		private Font _textFont = new Font("宋体", 12);
		private Color _foreColor = Color.Red;
		protected string _text = string.Empty;

		protected string _html = string.Empty;

		private int _maxLines = 2;

		/// <summary>
		/// Pixel height of one text line, used by ResizeEdit: 8 until MeasureText first runs, then
		/// 16, or 19 when the text contains an emoticon.
		/// </summary>
		private int _baseHeight = 8;
		private Point _tipImagePoint = new Point(0, 0);
		private Image _tipImage = ZenmevioIcons.InfoIcon;
		protected int _oriLines = 0;
		private bool _showIcon = false;
		/// <summary>
		/// Line count from the latest MeasureText: it starts at 1 and SetReturn adds one for each
		/// wrap.
		/// </summary>
		protected int _currentLines = 0;
		private ConversationTipType _conversationTipType;

		private System.ComponentModel.IContainer components;
		protected ChatRichTextBox richTextBox1;
		#endregion

		#region 构造函数
		public XTipEx()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this._tipEditShowMgr = new ChatEditCtrlManager(this.richTextBox1, true);
			this._tipEditShowMgr.SympolSize = new Size(16, 16);
			this._tipEditShowMgr.ReadOnly = true;
			//添加双缓存功能
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);

			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);//双缓冲


			// Starts hidden. this.Visible here is the new Visible property further down, so
			// HideEdit also runs and clears the icon flag.
			this.richTextBox1.Visible = false;
			this.Visible = false;

			this._maxLines = 2;

			this.SizeChanged += new EventHandler(UserControl1_SizeChanged);
			this._tipEditShowMgr.LinkButtonClick += new ChatEditClickEventHandler(this._tipEditShowMgr_LinkButtonClick);
			this._tipEditShowMgr.LinkClick += new ChatEditClickEventHandler(this._tipEditShowMgr_LinkClick);

		}

		/// <summary>
		/// Re-raises the manager's link click with the original sender and arguments; the
		/// subscriber's result is ignored and 0 is returned.
		/// </summary>
		private int _tipEditShowMgr_LinkClick(object sender, ChatEditClickEventArgs e)
		{
			if (this.LinkClick != null)
			{
				this.LinkClick(sender, e);
			}
			return 0;
		}

		private int _tipEditShowMgr_LinkButtonClick(object sender, ChatEditClickEventArgs e)
		{
			if (this.LinkButtonClick != null)
			{
				this.LinkButtonClick(sender, e);
			}
			return 0;
		}

		/// <summary>
		/// Wrap points depend on the width, so a resize re-measures, but only while the tip is
		/// visible; a tip resized while hidden keeps its old line count until Text is set again.
		/// </summary>
		private void UserControl1_SizeChanged(object sender, EventArgs e)
		{
			if (this.Visible)
			{
				Graphics g = this.CreateGraphics();
				MeasureText(g, this._textFont, this._text);
				g.Dispose();
				ResizeEdit();
				this.Invalidate();
			}
		}
		#endregion

		#region 属性
		public bool UseSymbol
		{
			get { return this._tipEditShowMgr.ConvertSymbol; }
			set
			{
				this._tipEditShowMgr.ConvertSymbol = value;
			}
		}
		public Font TextFont
		{
			get { return this._textFont; }
			set
			{
				this._textFont = value;
				this._tipEditShowMgr.SelectionFont = this._textFont;
				this._tipEditShowMgr.LinkButtonFont = this._textFont;
			}
		}

		public override Color ForeColor
		{
			get { return this._foreColor; }
			set
			{
				this._foreColor = value;
				this._tipEditShowMgr.ForeColor = value;
			}
		}

		public override string Text
		{
			get { return _text; }
			set
			{
				{
					_text = value;

					// Measures first so ResizeEdit can size the box from the new line count, then
					// hands the text to the manager and moves its selection back to the start.
					Graphics g = this.CreateGraphics();
					MeasureText(g, this._textFont, _text);
					ResizeEdit();
					this._tipEditShowMgr.HTML = _text;
					this._tipEditShowMgr.SelectionStart = 0;
					g.Dispose();
				}
			}
		}

		public string HTML
		{
			get
			{
				return this._html;
			}
			set
			{
				// Assigning equal markup returns early, so it neither re-measures nor re-renders.
				if (this._html == value) return;

				this._html = value;
				// Tags are stripped so lines are counted on the visible text only. The Text setter
				// also passes that plain text to the manager, and the next line then replaces it
				// with the full markup.
				TagParser _tp = TagParser.Create(this._html, true);
				this.Text = _tp.Text;
				this._tipEditShowMgr.HTML = this._html;
			}
		}

		[DefaultValue(2)]
		public int MaxLines
		{
			get { return this._maxLines; }
			set { this._maxLines = value; }
		}
		#endregion

		#region 全局处理函数
		/// <summary>
		/// 隐藏绘制在控件中的元素
		/// </summary>
		private void HideEdit()
		{
			this.richTextBox1.Visible = false;
			_showIcon = false;
		}

		/// <summary>
		/// 显示绘制在控件中的元素
		/// </summary>
		private void ShowEdit()
		{
			_showIcon = true;
			this.richTextBox1.Visible = true;
		}

		/// <summary>
		/// 调整编辑框大小，根据行数调整高，左边与被绘制图形的右边对齐
		/// </summary>
		protected virtual void ResizeEdit()
		{
			int growHeight = 0;

			if (_currentLines >= _maxLines)
			{
				// Past the limit the box is capped at MaxLines lines minus 6 pixels. With MaxLines
				// 2 and a base height of 16 that is 26 pixels, or 32 when an emoticon raised the
				// base to 19.
				this.richTextBox1.Height = this._maxLines * _baseHeight + growHeight - 6;
				this.richTextBox1.ScrollBars = RichTextBoxScrollBars.Both;
			}
			else
			{
				// Below the limit each line gets the base height; one plain line gives 16 pixels.
				this.richTextBox1.Height = _currentLines * _baseHeight + growHeight;
				this.richTextBox1.ScrollBars = RichTextBoxScrollBars.Both;
			}

			// Places the box right of the 16-pixel icon. With the icon at X 0 and no padding, Left
			// is 17, and on a 290-pixel control with the default 12-point font, Width is 290 - 17
			// + 6 - 4 = 275.
			this.richTextBox1.Left = _tipImagePoint.X + 16 + this.Padding.Left + 1;
			this.richTextBox1.Width = this.Width - this.richTextBox1.Left + (int)(this._textFont.SizeInPoints / 2) - 4;
			this.richTextBox1.SelectionStart = 0;
			this.richTextBox1.Top = 0;

			// Runs after the box height is set because ResizeHeight copies that height to the
			// control; subclasses override it to add room, as XConversationTip does for its bottom
			// line.
			ResizeHeight();

			this._tipEditShowMgr.RefreshLink();
		}

		protected virtual void ResizeHeight()
		{
			if (this.Height != this.richTextBox1.Height)
			{
				this._oriLines = _currentLines;
			}
			this.Height = this.richTextBox1.Height;
		}

		/// <summary>
		/// 界面绘制
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			DrawIconImage(e.Graphics, e.ClipRectangle);
		}

		/// <summary>
		/// 测量文字并计算行数
		/// </summary>
		/// <param name="g"></param>
		/// <param name="font"></param>
		/// <param name="sText"></param>
		/// <returns></returns>
		private Size MeasureText(Graphics g, Font font, string sText)
		{
			// A text box narrower than 5 pixels skips measuring, and _currentLines and _baseHeight
			// keep their old values.
			if (this.richTextBox1.Width < 5)
			{
				return new Size(0, 0);
			}
			this._currentLines = 1;
			int iTextWidth = 0;
			using (StringFormat sf = new StringFormat())
			{
				sf.Trimming = StringTrimming.None;

				iTextWidth = 0;
				// Resets the line height to 16 before each measure; any emoticon below raises it
				// to 19.
				this._baseHeight = 16;
				if (this._convertSymbol)
				{
					string msg = sText;
					// Splits the text into Emoticon, URLObject and string pieces; a URL is
					// measured by its URL string.
					List<Object> l = WelreTia.EmoticonParser.ParseString((User)null, msg);
					// Measuring starts at the same left offset that SetReturn returns to, just
					// right of the icon column.
					int x = this.ClientRectangle.X + this.Padding.Left + 16 + 1;
					int y = this.ClientRectangle.Y + this.Padding.Top + 2;
					int iWidth = this.Width;
					int iHeight = this.ClientRectangle.Height;

					foreach (Object o in l)
					{
						if (o is Emoticon)
						{
							Emoticon e = (Emoticon)o;

							// draw emotion using smiley preview image
							Image image = e.PreviewImage;
							int iImageWidth = 16;

							// An emoticon is 16 pixels wide and moves to a new line when it would
							// pass the control's width.
							if (x + iImageWidth > this.Width)
							{
								this.SetReturn(font, ref x, ref y);
							}

							DrawHelper.DrawImage(g, image, new Rectangle(x, y, iImageWidth, 16));

							x += iImageWidth;
							iWidth -= iImageWidth;

							this._baseHeight = 19;
							iTextWidth += iImageWidth;
						}
						else
						{
							// draw plain text
							string temp = string.Empty;
							if (o is URLObject)
							{
								temp = ((URLObject)o).UrlString;
							}
							else
							{
								temp = (string)o;
							}

							// Together these tests wrap when x + SizeInPoints + 3 reaches the
							// client area's right edge; with a 12-point font and a right edge of
							// 290, text starting at x 275 or more goes to the next line.
							if (x + font.SizeInPoints >= this.ClientRectangle.Right
								|| x + font.SizeInPoints + 1 >= this.ClientRectangle.Right
								|| x + font.SizeInPoints + 2 >= this.ClientRectangle.Right
								|| x + font.SizeInPoints + 3 >= this.ClientRectangle.Right)
							{
								this.SetReturn(font, ref x, ref y);
							}

							// The start is shifted 5 pixels left and the width left on the line is
							// passed as the limit; the returned point carries x and y on to the
							// next piece.
							Point point = this.DrawString(g, temp, font, x - 5, y, this.ClientSize.Width - x, sf);
							x = point.X;
							y = point.Y;
						}
					}
					return new Size(x, y);
				}
				else
				{
					// Without symbol conversion the text is measured in one call that wraps at the
					// control width, and _currentLines stays 1.
					SizeF size = g.MeasureString(sText, font, this.Width, sf);
					float width = size.Width;
					iTextWidth = (int)width;
					g.DrawString(sText, font, SystemBrushes.WindowText, this.ClientRectangle, sf);

					return size.ToSize();
				}
			}
		}


		/// <summary>
		/// 在窗体上绘制字符串
		/// </summary>
		/// <param name="g"></param>
		/// <param name="sText"></param>
		/// <param name="font"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="iWidth"></param>
		/// <param name="sf"></param>
		/// <returns></returns>
		private Point DrawString(Graphics g, string sText, Font font, int x, int y, int iWidth, StringFormat sf)
		{
			// Binary search over prefix lengths for how much of sText fits: iRange is the current
			// guess, iLowTemp the longest length known to fit, and iTemp the last length found too
			// long (the full length at the start).
			int iLow = 0;
			int iHigh = sText.Length;
			int iRange = sText.Length;
			int iTemp = iRange;
			int iLowTemp = iLow;
			bool bWrapped = false;
			while (iWidth >= 0)
			{
				string sTemp = sText.Substring(iLow, iRange - iLow);
				SizeF size = g.MeasureString(sTemp, font, 10000000, sf);
				int sizei = (int)size.Width;

				// A prefix fits when its width minus one font size stays within iWidth - 7.
				if (sizei - font.SizeInPoints <= iWidth - 7)
				{
					// The search has converged once iTemp is within one of iRange. Example with 10
					// characters of which 6 fit: 10 fails so iRange drops to 5, 5 fits so it rises
					// to 7, 7 fails so it drops to 6, and 6 fits with iTemp 7, so 6 characters
					// form a line and the remaining 4 continue after a wrap.
					if (iTemp == iRange || iTemp == iRange + 1)
					{
						//Draw text
						size = DrawText(g, x, y, sf, sTemp, size);
						if (iRange >= iHigh || iRange + 1 >= iHigh)
						{
							// The whole rest fitted, so x advances past it, with an early wrap if
							// it ends near the right edge.
							x += sizei;
							if (x - font.SizeInPoints >= this.ClientRectangle.Right
								|| x - font.SizeInPoints + 1 >= this.ClientRectangle.Right)
							{
								this.SetReturn(font, ref x, ref y);
							}
							break;
						}
						else
						{
							this.SetReturn(font, ref x, ref y);
							// Only a prefix fitted, so the remainder continues on the new line and
							// the search restarts at its full length.
							sText = sText.Substring(iRange, iHigh - iRange);
							iHigh = sText.Length;
							iRange = iHigh;
							iTemp = iRange;
							iLow = 0;
							iLowTemp = iLow;
						}
					}
					else
					{
						// The prefix fits but the search has not converged, so this length is
						// recorded as fitting and the guess moves halfway toward iTemp.
						iLowTemp = iRange;
						iRange += (iTemp - iRange) / 2;
					}
				}
				else if (sizei > iWidth - x)
				{
					iTemp = iRange;
					iRange = iLowTemp + (iRange - iLowTemp) / 2;
					// Halving reached zero characters: the whole text is retried once on a fresh
					// line, and if even that fails the loop ends.
					if (iRange == iLow)
					{
						if (iLow == 0)
						{
							if (bWrapped)
							{
								break;
							}
							bWrapped = true;
							//换行绘制
							this.SetReturn(font, ref x, ref y);
							iHigh = sText.Length;
							iRange = iHigh;
							iTemp = iRange;
							iLow = 0;
							iLowTemp = iLow;
						}
					}
				}
				else
				{
					//Draw text
					size = DrawText(g, x, y, sf, sTemp, size);

					//换行绘制
					this.SetReturn(font, ref x, ref y);

					if (iRange > iHigh)
					{
						break;
					}
					// The prefix is taken as a line, and measuring resumes with the remainder
					// after the wrap.
					sText = sText.Substring(iRange, iHigh - iRange);
					iHigh = sText.Length;
					iRange = iHigh;
					iTemp = iRange;
					iLow = 0;
					iLowTemp = iLow;
				}
			}
			return new Point(x, y);
		}

		private SizeF DrawText(Graphics g, int x, int y, StringFormat sf, string sTemp, SizeF size)
		{
			return size;
		}

		/// <summary>
		/// 绘制图标
		/// </summary>
		/// <param name="g"></param>
		/// <param name="clipedRect"></param>
		private void DrawIconImage(Graphics g, Rectangle clipedRect)
		{
			if (_showIcon)
			{
				int iy = 0;
				// Centres the icon on the first line, taking one line as Height divided by the
				// line count, or by MaxLines when capped; one line in a 19-pixel control gives (19
				// - 16) / 2 = 1.
				if (_currentLines > 0 && _currentLines < _maxLines)
				{
					iy = (this._tipImagePoint.Y + this.Height / _currentLines - 16) / 2;
					int _itextheight = this.Height / _currentLines;
				}
				else
				{
					iy = (this._tipImagePoint.Y + this.Height / _maxLines - 16) / 2;
					int _itextheight = this.Height / _maxLines;
				}
				Rectangle rect = new Rectangle(new Point(this._tipImagePoint.X, iy), new Size(16, 16));
				// Draws only when the icon rectangle meets the area being repainted.
				if (rect.IntersectsWith(clipedRect))
					g.DrawImage(this._tipImage, rect);
			}
		}

		/// <summary>
		/// 换行绘制
		/// </summary>
		/// <param name="font"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		private void SetReturn(Font font, ref int x, ref int y)
		{
			x = this.ClientRectangle.X + this.Padding.Left + 16 + 1;
			y = y + font.Height;
			this._currentLines++;
		}
		#endregion

		/// <summary>
		/// Hides Control.Visible so that showing or hiding also toggles the text box and the icon
		/// flag; code that holds the tip as a plain Control sets the base property and skips this.
		/// </summary>
		[Browsable(false)]
		new public bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				base.Visible = value;
				if (value)
				{
					ShowEdit();
				}
				else
				{
					HideEdit();
				}
			}
		}

		[DefaultValue(ConversationTipType.Information)]
		public ConversationTipType ConversationTipType
		{
			get
			{
				return this._conversationTipType;
			}
			set
			{
				this._conversationTipType = value;
				// Information and Error pick their icons, Warning keeps whatever image is already
				// set, and any other value throws.
				switch (this._conversationTipType)
				{
					case ConversationTipType.Information:
						this._tipImage = ZenmevioIcons.InfoIcon;
						break;
					case ConversationTipType.Error:
						this._tipImage = ZenmevioIcons.ErrorImage;
						break;
					case ConversationTipType.Warning:
						break;
					default:
						throw new Exception("Invalid Parameter Value");
				}
			}
		}

		/// <summary>
		/// 图片是根据ConversationTipType来确定的,这里无需设置
		/// </summary>
		[Browsable(false)]
		public Image TipImage
		{
			get
			{
				return this._tipImage;
			}

			set
			{
				this._tipImage = value;
			}
		}

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (this._tipEditShowMgr != null)
			{
				// The handlers are detached before the manager is disposed, and setting it to null
				// makes a second Dispose skip this block.
				this._tipEditShowMgr.LinkButtonClick -= new ChatEditClickEventHandler(this._tipEditShowMgr_LinkButtonClick);
				this._tipEditShowMgr.LinkClick -= new ChatEditClickEventHandler(this._tipEditShowMgr_LinkClick);

				this._tipEditShowMgr.Dispose();
				this._tipEditShowMgr = null;
			}
			// The text box is disposed whether or not disposing is true.
			this.richTextBox1.Dispose();
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.richTextBox1 = new ChatRichTextBox();
			this.SuspendLayout();
			// 
			// richTextBox1
			// 
			this.richTextBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.richTextBox1.BackColor = Color.White;
			this.richTextBox1.BorderColor = Color.Empty;
			this.richTextBox1.BorderStyle = BorderStyle.None;
			this.richTextBox1.Location = new Point(0, 0);
			this.richTextBox1.Margin = new Padding(0);
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.Size = new Size(290, 44);
			this.richTextBox1.TabIndex = 0;
			this.richTextBox1.Text = "";
			// 
			// XTipEx
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.Transparent;
			this.Controls.Add(this.richTextBox1);
			this.Name = "XTipEx";
			this.Size = new Size(290, 46);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
