/*
 * Draws a scrollable side panel as one stacked column: a bulletin header over an 80-pixel text
 * box, a group-topic header with a create-topic link, up to five group topic rows, and an optional
 * recommended-topic section. Each paint lays everything out from currentY, which starts at the
 * negated Win32 vertical scroll position, so the row rectangles stored in the lists are already in
 * scrolled client coordinates. The mouse handlers hit-test the rectangles from the latest paint to
 * open topic URLs, set the cursor and show tooltips. Scroll messages, wheel input and the paint
 * pass all share the window's SB_VERT scroll info, and paint sets its range from the measured
 * content height.
 */
using System;

using System.Drawing;


using System.Text;


using System.Windows.Forms;

using Zenmevio.Client.Utils;

using WelreTia;

using Zenmevio.Client.Pc.BizControls;

using System.Collections.Generic;

using Zenmevio.Utils;

namespace Zenmevio.Client.Pc
{
	/// <summary>
	/// Rows are painted rather than built from child controls, and the whole layout is recomputed
	/// on every Paint.
	/// </summary>
	public class RollBar : System.Windows.Forms.UserControl
	{
		#region 属性

		/// <summary>
		/// Height of each header band; the draw methods still advance currentY by a literal 25, so
		/// changing this alone does not move the content below.
		/// </summary>
		private int rectangleHeight = 25;

		/// <summary>
		/// Hit area of the create-topic link, set in DrawGroupTitle with the current scroll offset
		/// and tested in MouseDown and MouseMove.
		/// </summary>
		private System.Drawing.Rectangle rectCreateTopic = new System.Drawing.Rectangle();

		/// <summary>
		/// Recommended topic rows from the last paint, rebuilt when there are recommended topics
		/// and cleared when there are none.
		/// </summary>
		List<RectangleInfo> listCommendTopic = new List<RectangleInfo>();

		/// <summary>
		/// Group topic rows from the last paint, at most five.
		/// </summary>
		List<RectangleInfo> listGroupTopic = new List<RectangleInfo>();

		/// <summary>
		/// Scratch list that MouseMove fills with both row lists so it can hit-test them in one
		/// loop.
		/// </summary>
		List<RectangleInfo> listCompages = new List<RectangleInfo>();

		/// <summary>
		/// One renderer shared by the bulletin and every topic row; plane_text is overwritten
		/// before each draw.
		/// </summary>
		rich_string richBulletin = new rich_string();

		private System.Windows.Forms.ToolTip tip;

		IFrameworkWindow _frameworkWnd;
		private int ScrollBarY;
		/// <summary>
		/// Layout cursor in client coordinates: Paint starts it at minus the scroll position, each
		/// draw step adds its height, and Paint sets it back to 0 at the end.
		/// </summary>
		private int currentY;
		private int rollBarHeight;
		/// <summary>
		/// 公告区域
		/// </summary>
		Rectangle m_rectBulletin;
		/// <summary>
		/// 公告提示
		/// </summary>
		String tipStrBulletin = string.Empty;
		/// <summary>
		/// Supplies the group Id for the create-topic URL; while it is null, CreateTopic_Click only
		/// logs the failure.
		/// </summary>
		private PersonalGroup _group;

		GroupTopicCollection _groupTopicList;
		GroupTopicCollection _commendTopicList;

		private String _strBulletin = string.Empty;
		/// <summary>
		/// 公告内容
		/// </summary>
		public String StrBulletin
		{
			get { return _strBulletin; }
			set
			{
				_strBulletin = value;
				// Repainting also refreshes m_rectBulletin and the scroll range.
				this.Invalidate();
			}
		}

		private String _strCreateTopicLink = string.Empty;
		/// <summary>
		/// 创建话题链接
		/// </summary>
		public String StrCreateTopicLink
		{
			get { return _strCreateTopicLink; }
			set { _strCreateTopicLink = value; }
		}

		/// <summary>
		/// 当前群信息
		/// </summary>
		public PersonalGroup Group
		{
			get { return _group; }
			set
			{
				_group = value;
			}
		}

		/// <summary>
		/// 群话题 
		/// </summary>
		public GroupTopicCollection GroupTopicList
		{
			get { return _groupTopicList; }
			set
			{
				_groupTopicList = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// 推荐话题
		/// </summary>
		public GroupTopicCollection CommendTopicList
		{
			get { return _commendTopicList; }
			set
			{
				_commendTopicList = value;

				this.Invalidate();
			}
		}

		#endregion

		#region 构造

		public RollBar()
			: this(null, null, null)
		{
		}

		/// <summary>
		/// Properties are assigned through their setters, so each one invalidates. Row clicks need
		/// a non-null frameworkWnd, because MouseDown reads its account credentials, and the
		/// default constructor passes null.
		/// </summary>
		public RollBar(GroupTopicCollection grpTopicList, GroupTopicCollection commendTopicList, IFrameworkWindow frameworkWnd)
		{
			InitializeComponent();
			rollBarHeight = 0;
			CommendTopicList = commendTopicList;
			GroupTopicList = grpTopicList;
			_frameworkWnd = frameworkWnd;
			tip = new System.Windows.Forms.ToolTip();
			// Double buffering reduces flicker from the full repaint that every mouse move
			// triggers.
			this.DoubleBuffered = true;
		}

		#endregion

		#region 公告
		/// <summary>
		/// 截取字符串
		/// </summary>
		/// <param name="str"></param>
		/// <param name="length"></param>
		/// <returns></returns>
		private String CutString(String str, int length)
		{
			int strLeght = length;
			if (str == null || str.Length == 0 || strLeght <= 0)
			{
				return String.Empty;
			}
			if (System.Text.Encoding.Default.GetByteCount(str) < 2 * length)
				return str;
			while (System.Text.Encoding.Default.GetByteCount(str.Substring(0, strLeght)) < 2 * length)
			{
				strLeght++;
			}
			return str.Substring(0, strLeght);
		}

		/// <summary>
		/// 格式化要显示的公告内容
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		private string BulletinStringFormat(string str)
		{
			String result = string.Empty;
			String temp = str;
			if (System.Text.Encoding.Default.GetByteCount(str) > 80)
			{
				result += CutString(temp, 10);
				temp = str.Substring(result.Length);

				result += "\n\r";
				result += CutString(temp, 10);
				// Each offset subtracts 2 for every separator already appended. Example: 50 ASCII
				// bytes give 20 characters, then temp from 20; after 42 result characters, temp
				// from 40, which leaves the last 10.
				temp = str.Substring(result.Length - 2);

				result += "\n\r";
				result += CutString(temp, 10);
				temp = str.Substring(result.Length - 4);

				result += "\n\r";
				result += CutString(temp, 8);
				result += "…";
				return result;
			}
			if (System.Text.Encoding.Default.GetByteCount(str) > 60)
			{
				result += CutString(temp, 10);
				temp = str.Substring(result.Length);

				result += "\n\r";
				result += CutString(temp, 10);
				temp = str.Substring(result.Length - 2);

				result += "\n\r";
				result += CutString(temp, 10);
				temp = str.Substring(result.Length - 4);

				result += "\n\r";
				result += CutString(temp, 10);
				return result;
			}
			if (System.Text.Encoding.Default.GetByteCount(str) > 40)
			{
				result += CutString(temp, 10);
				temp = str.Substring(result.Length);

				result += "\n\r";
				result += CutString(temp, 10);
				temp = str.Substring(result.Length - 2);

				result += "\n\r";
				result += CutString(temp, 10);

				return result;
			}
			if (System.Text.Encoding.Default.GetByteCount(str) > 20)
			{
				result += CutString(temp, 10);
				temp = str.Substring(result.Length);

				result += "\n\r";
				result += CutString(temp, 10);

				return result;
			}
			// At 20 bytes or fewer the text is returned unchanged.
			return str;
		}

		/// <summary>
		/// 画公告标题
		/// </summary>
		/// <param name="g"></param>
		private void DrawBulletinTitle(Graphics g, string title)
		{
			using (SolidBrush brush = new SolidBrush(Color.FromArgb(239, 242, 247)))
			{
				g.FillRectangle(brush, new Rectangle(new Point(0, currentY), new Size(this.Width, rectangleHeight)));
				g.DrawString(title, this.Font, Brushes.Black, new PointF(2, 7 + currentY));
				currentY += 25;
				rollBarHeight += 25;
			}
		}

		/// <summary>
		/// 画公告内容
		/// </summary>
		/// <param name="g"></param>
		private void DrawBulletinContent(Graphics g, string content)
		{
			string strContent = string.Empty;
			// The box is a fixed 80 pixels whatever the text length, and 17 pixels narrower than
			// the control.
			Rectangle rect = new Rectangle(new Point(0, currentY), new Size(this.Width - 17, 80));
			// Saved so MouseMove can show the full bulletin as a tooltip while the pointer is over
			// this box.
			m_rectBulletin = rect;
			using (Pen p = new Pen(Brushes.White, 1))
			{
				g.DrawRectangle(p, rect);
				g.FillRectangle(Brushes.White, rect);

			}
			{
				RectangleF r = rect;
				r.Location = new PointF(2, 5 + currentY);
				richBulletin.plane_text = content;
				richBulletin.DrawMultiLineMode(g, this.Font, Color.Black, r, 4);
				currentY += 80;
				rollBarHeight += 80;
			}
		}

		#endregion

		#region 群话题

		/// <summary>
		/// 画群话题标题
		/// </summary>
		/// <param name="g"></param>
		private void DrawGroupTitle(Graphics g)
		{
			using (SolidBrush brush = new SolidBrush(Color.FromArgb(239, 242, 247)))
			{
				g.FillRectangle(brush, new Rectangle(new Point(0, currentY), new Size(this.Width, rectangleHeight)));
				g.DrawString("群话题", this.Font, Brushes.Black, new Point(2, 7 + currentY));
				g.DrawString("创建话题", this.Font, Brushes.Blue, new PointF(60, 7 + currentY));
				// Stored with the scrolled y, so it compares directly with mouse coordinates.
				this.rectCreateTopic.Location = new Point(58, currentY);
				this.rectCreateTopic.Size = new Size(60, 20);
				currentY += 25;
				rollBarHeight += 25;
			}
		}

		/// <summary>
		/// 初始化视图２
		/// </summary>
		/// <param name="g"></param>
		private void initListRectCommend(Graphics g)
		{
			if (this._commendTopicList == null)
			{
				return;
			}

			listCommendTopic.Clear();

			foreach (GroupTopicInfo item in _commendTopicList)
			{
				RectangleInfo rinfo = new RectangleInfo();

				SizeF r = g.MeasureString(item.Title + "• ", this.Font);
				if (r.Width > 136)
				{
					rinfo.rectangle = new Rectangle(new Point(0, currentY), new Size(this.Width, 45));
					rinfo.text = "• " + item.Title;
					currentY += 45;
					rollBarHeight += 45;
				}
				else
				{
					rinfo.rectangle = new Rectangle(new Point(0, currentY), new Size(this.Width, 25));
					rinfo.text = "• " + item.Title;
					currentY += 25;
					rollBarHeight += 25;
				}
				rinfo.Url = item.URL;
				listCommendTopic.Add(rinfo);
			}
		}

		/// <summary>
		/// 初始化视图
		/// </summary>
		/// <param name="g"></param>
		private void initListRectGroupTopic(Graphics g)
		{
			if (this._groupTopicList == null)
			{
				return;
			}

			listGroupTopic.Clear();

			foreach (GroupTopicInfo item in _groupTopicList)
			{
				RectangleInfo rinfo = new RectangleInfo();
				SizeF r = g.MeasureString(item.Title + "• ", this.Font);
				if (r.Width > 136)
				{
					rinfo.rectangle = new Rectangle(new Point(0, currentY), new Size(this.Width, 45));
					rinfo.text = "• " + item.Title;
					currentY += 45;
					rollBarHeight += 45;
				}
				else
				{
					rinfo.rectangle = new Rectangle(new Point(0, currentY), new Size(this.Width, 25));
					rinfo.text = "• " + item.Title;
					currentY += 25;
					rollBarHeight += 25;
				}
				rinfo.Url = item.URL;
				listGroupTopic.Add(rinfo);
				// The check comes after Add, so the fifth row is kept, and the console line below
				// is written only for the first four.
				if (5 == listGroupTopic.Count)
				{
					return;
				}

				Console.WriteLine("TroupTopic:  " + rinfo.text);
			}
		}

		/// <summary>
		/// 画推荐话题
		/// </summary>
		/// <param name="g"></param>
		private void DrawCommendTopic(Graphics g, List<RectangleInfo> listRect)
		{
			initListRectCommend(g);
			foreach (RectangleInfo item in listRect)
			{
				using (Pen p = new Pen(Brushes.White, 1))
				{
					g.DrawRectangle(p, item.rectangle);
					g.FillRectangle(Brushes.White, item.rectangle);
					RectangleF r;
					// Text is inset 2 pixels from the left and 5 from the top, and kept 17 pixels
					// short of the right edge.
					r = new RectangleF(item.rectangle.X + 2, item.rectangle.Y + 5, this.Width - 17, item.rectangle.Height);
					richBulletin.plane_text = item.text;

					richBulletin.DrawMultiLineMode(g, this.Font, Color.Blue, r, 2);
				}
			}
		}

		/// <summary>
		/// 画群话题
		/// </summary>
		/// <param name="g"></param>
		private void DrawGroupTopic(Graphics g)
		{
			initListRectGroupTopic(g);
			foreach (RectangleInfo item in listGroupTopic)
			{
				using (Pen p = new Pen(Brushes.White, 1))
				{
					g.DrawRectangle(p, item.rectangle);
					g.FillRectangle(Brushes.White, item.rectangle);
					RectangleF r;
					r = new RectangleF(item.rectangle.X + 2, item.rectangle.Y + 5, this.Width - 17, item.rectangle.Height);
					richBulletin.plane_text = item.text;
					richBulletin.DrawMultiLineMode(g, this.Font, Color.Blue, r, 2);
				}
			}
		}
		#endregion

		#region 事件
		/// <summary>
		/// Draws every section from y = -nPos, so scrolling shifts the content up. After drawing,
		/// currentY + nPos is the full content height, and that value sizes the scroll range.
		/// </summary>
		private void RollBar_Paint(object sender, PaintEventArgs e)
		{
			win32api_wrapper.SCROLLINFO info = new win32api_wrapper.SCROLLINFO();

			// 28 bytes is the size of the seven 4-byte SCROLLINFO fields.
			info.cbSize = (uint)28;

			info.fMask = win32api_wrapper.SIF_RANGE | win32api_wrapper.SIF_PAGE | win32api_wrapper.SIF_POS | win32api_wrapper.SIF_TRACKPOS;

			win32api_wrapper.GetScrollInfo(this.Handle, win32api_wrapper.SB_VERT, ref info);
			currentY = -info.nPos;

			System.Console.WriteLine("sioldv ：" + info.nPos);

			try
			{
				this.DrawBulletinTitle(e.Graphics, "公告");
				if (_strBulletin != null)
				{
					DrawBulletinContent(e.Graphics, _strBulletin);
				}
				DrawGroupTitle(e.Graphics);
				//绘制话题
				if (_groupTopicList != null && _groupTopicList.Count > 0)
				{
					DrawGroupTopic(e.Graphics);
				}
				else
				{
					// With no group topics, the old rows are cleared and a blank 25-pixel gap is
					// left under the header.
					listGroupTopic.Clear();
					currentY += 25;
				}
				//绘制推荐话题
				if (_commendTopicList != null && _commendTopicList.Count > 0)
				{
					DrawBulletinTitle(e.Graphics, "推荐话题");
					DrawCommendTopic(e.Graphics, listCommendTopic);
				}
				else
				{
					// Without recommended topics the whole section, header included, is left out,
					// and the old rows are cleared so they stop reacting to the mouse.
					listCommendTopic.Clear();
				}

				string state = string.Format("npos{0} trackpos{1} min{2} max{3} page{4} currentY:{5}",
					info.nPos, info.nTrackPos, info.nMin, info.nMax, info.nPage, currentY);
				System.Console.WriteLine("paint start:" + state);

				// Example: with nPos 40 and 300 pixels of content, currentY ends at 260 and max is
				// 300; in a 262-pixel client area the bar is shown with range 0 to 300 and page
				// 262.
				int max = (currentY + info.nPos);
				if (max > this.ClientRectangle.Height)
				{
					win32api_wrapper.SCROLLINFO rangeInfo = new win32api_wrapper.SCROLLINFO();
					rangeInfo.cbSize = (uint)28;
					// Only range and page are applied; the nPos and nTrackPos set below take no
					// effect because SIF_POS is not in the mask.
					rangeInfo.fMask = win32api_wrapper.SIF_RANGE | win32api_wrapper.SIF_PAGE;
					rangeInfo.nMin = 0;
					rangeInfo.nPage = (uint)this.ClientRectangle.Height;
					rangeInfo.nPos = 0;
					rangeInfo.nTrackPos = 0;
					rangeInfo.nMax = max;
					System.Console.WriteLine("最大：" + max);

					win32api_wrapper.ShowScrollBar(this.Handle, win32api_wrapper.SB_VERT, true);
					win32api_wrapper.SetScrollInfo(this.Handle, win32api_wrapper.SB_VERT, ref rangeInfo, true);
					// The flag limits this post to once per change from fitting content to
					// overflowing content, instead of on every paint.
					if (!m_isResetedScrollbar)
					{
						win32api_wrapper.PostMessage(this.Handle, win32api_wrapper.WM_VSCROLL, (IntPtr)6, (IntPtr)6);
					}
					m_isResetedScrollbar = true;
				}
				else
				{
					win32api_wrapper.ShowScrollBar(this.Handle, win32api_wrapper.SB_VERT, false);
					win32api_wrapper.SCROLLINFO positionInfo = new win32api_wrapper.SCROLLINFO();
					positionInfo.cbSize = (uint)28;
					positionInfo.fMask = win32api_wrapper.SIF_POS;
					positionInfo.nPos = 0;
					win32api_wrapper.SetScrollInfo(this.Handle, win32api_wrapper.SB_VERT, ref positionInfo, true);
					// This paint used the old offset, so after the content stops overflowing one
					// more repaint redraws it from position 0.
					if (m_isResetedScrollbar)
					{
						this.Invalidate();
					}
					m_isResetedScrollbar = false;
				}
				currentY = 0;
			}
			catch (System.Exception ex)
			{
				ClientLogger.WriteException(ex);
			}
		}

		/// <summary>
		/// 提示信息
		/// </summary>
		/// <param name="strTip"></param>
		private void ShowTip(String strTip)
		{
			try
			{
				if (string.IsNullOrEmpty(strTip))
					tip.Active = false;
				else
				{
					bool bNeedShow = false;
					if (strTip != tip.GetToolTip(this))
					{
						tip.SetToolTip(this, strTip);
						bNeedShow = true;
					}
					if (!tip.Active || bNeedShow)
						tip.Active = true;
				}
			}
			catch (Exception ex)
			{
				ClientLogger.WriteGeneral("GroupTopicTip", ex.ToString(), Logger.Priority.HIGH);
			}
		}

		/// <summary>
		/// True while the last paint found content taller than the client area.
		/// </summary>
		bool m_isResetedScrollbar = false;

		/// <summary>
		/// Turns WM_VSCROLL requests into ScrollEventArgs for vScrollBar1_Scroll, then passes the
		/// message to the base handler. An exception thrown first is logged, and base handling is
		/// skipped for that message.
		/// </summary>
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			try
			{
				// 开始滑动
				if (m.Msg == win32api_wrapper.WM_VSCROLL)
				{
					// The low word of wParam is the scroll request; for thumb requests the high
					// word holds the 16-bit thumb position.
					uint request = (uint)(((int)((long)m.WParam)) & 0xffff);
					ScrollEventArgs e = null;
					switch (request)
					{
						case win32api_wrapper.SB_THUMBPOSITION:
							e = new ScrollEventArgs(ScrollEventType.ThumbPosition, (((int)((long)m.WParam)) >> 0x10) & 0xffff, ScrollOrientation.VerticalScroll);
							break;

						case win32api_wrapper.SB_THUMBTRACK:
							e = new ScrollEventArgs(ScrollEventType.ThumbTrack, (((int)((long)m.WParam)) >> 0x10) & 0xffff, ScrollOrientation.VerticalScroll);
							break;

						case win32api_wrapper.SB_TOP:
						case win32api_wrapper.SB_BOTTOM:
							// Top and bottom requests produce no event, and neither do codes not
							// listed here.
							break;
						case win32api_wrapper.SB_LINEDOWN:
							e = new ScrollEventArgs(ScrollEventType.SmallIncrement, 0, ScrollOrientation.VerticalScroll);
							break;

						case win32api_wrapper.SB_LINEUP:
							e = new ScrollEventArgs(ScrollEventType.SmallDecrement, 0, ScrollOrientation.VerticalScroll);
							break;

						case win32api_wrapper.SB_PAGEDOWN:
							e = new ScrollEventArgs(ScrollEventType.LargeIncrement, 0, ScrollOrientation.VerticalScroll);
							break;

						case win32api_wrapper.SB_PAGEUP:
							e = new ScrollEventArgs(ScrollEventType.LargeDecrement, 0, ScrollOrientation.VerticalScroll);
							break;
					}
					if (e != null)
					{
						this.vScrollBar1_Scroll(this, e);
					}
				}
				base.WndProc(ref m);
			}
			catch (Exception exp)
			{
				ClientLogger.WriteGeneral("RollBar Scrollbar Error", exp.ToString(), Logger.Priority.HIGH);
			}
		}

		/// <summary>
		/// Reads the whole scroll state, changes only nPos, and writes it back with SIF_POS alone.
		/// Refresh then repaints at once, so Paint picks up the new offset.
		/// </summary>
		private void vScrollBar1_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			if (ScrollOrientation.VerticalScroll == e.ScrollOrientation)
			{
				win32api_wrapper.SCROLLINFO info = new win32api_wrapper.SCROLLINFO();
				info.cbSize = (uint)28;
				info.fMask = win32api_wrapper.SIF_RANGE | win32api_wrapper.SIF_PAGE | win32api_wrapper.SIF_POS | win32api_wrapper.SIF_TRACKPOS;

				win32api_wrapper.GetScrollInfo(this.Handle, win32api_wrapper.SB_VERT, ref info);
				info.fMask = win32api_wrapper.SIF_POS;
				switch (e.Type)
				{
					case ScrollEventType.LargeIncrement:
						// A page step moves by the page height less 16 pixels when the page is
						// taller than that, which keeps a 16-pixel overlap; example: page 262 at
						// position 0 moves to 246.
						info.nPos += (int)info.nPage;
						if (info.nPage > 16)
						{
							info.nPos -= 16;
						}
						if (info.nPos > info.nMax)
						{
							info.nPos = info.nMax;
						}
						break;

					case ScrollEventType.SmallIncrement:
						// A line step is a fixed 16 pixels, the same step the mouse wheel uses.
						info.nPos += 16;
						if (info.nPos > info.nMax)
						{
							info.nPos = info.nMax;
						}
						break;

					case ScrollEventType.LargeDecrement:
						info.nPos -= (int)info.nPage;
						if (info.nPage > 16)
						{
							info.nPos += 16;
						}
						if (info.nPos < info.nMin)
						{
							info.nPos = info.nMin;
						}
						break;

					case ScrollEventType.SmallDecrement:
						info.nPos -= 16;
						if (info.nPos < info.nMin)
						{
							info.nPos = info.nMin;
						}
						break;

					case ScrollEventType.ThumbPosition:
					case ScrollEventType.ThumbTrack:
						info.nPos = e.NewValue;
						System.Console.WriteLine("si.nPos:" + info.nPos);
						break;

					case ScrollEventType.First:
						info.nPos = info.nMin;
						break;

					case ScrollEventType.Last:
						info.nPos = info.nMax;
						break;

					case ScrollEventType.EndScroll:
						break;
				}

				win32api_wrapper.SetScrollInfo(this.Handle, win32api_wrapper.SB_VERT, ref info, true);

				this.Refresh();
			}
		}

		/// <summary>
		/// Hit-tests the rectangles from the last paint, which already include the scroll offset.
		/// Only a left click on a row with a URL opens it, each list stops at its first matching
		/// row, and the create-topic link is checked on its own.
		/// </summary>
		private void RollBar_MouseDown(object sender, MouseEventArgs e)
		{
			//点击推荐　话题
			foreach (RectangleInfo item in this.listCommendTopic)
			{
				if (item.rectangle.Contains(e.X, e.Y))
				{
					if (item.Url != null && e.Button == System.Windows.Forms.MouseButtons.Left)
					{
						ShellHelper.StartUrl(item.Url, _frameworkWnd.AccountManager.CurrentUser.Credentials);

					}
					break;
				}
			}
			//点击群话题
			foreach (RectangleInfo item in this.listGroupTopic)
			{
				if (item.rectangle.Contains(e.X, e.Y))
				{
					if (item.Url != null && e.Button == System.Windows.Forms.MouseButtons.Left)
					{
						ShellHelper.StartUrl(item.Url, _frameworkWnd.AccountManager.CurrentUser.Credentials);
					}
					break;
				}
			}

			if (this.rectCreateTopic.Contains(e.X, e.Y) && e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				this.CreateTopic_Click();
			}

		}

		/// <summary>
		/// Chooses the cursor and tooltip for whatever is under the pointer. The create-topic link,
		/// and after it the bulletin box, replace a row's tooltip text. Invalidate on every move
		/// keeps the control repainting while the mouse moves.
		/// </summary>
		private void RollBar_MouseMove(object sender, MouseEventArgs e)
		{
			this.listCompages.Clear();
			listCompages.AddRange(this.listCommendTopic);
			listCompages.AddRange(this.listGroupTopic);
			string tipStr = string.Empty;
			foreach (RectangleInfo item in this.listCompages)
			{
				if (item.rectangle.Contains(e.X, e.Y))
				{
					this.Cursor = Cursors.Hand;
					tipStr = item.text;
					break;
				}
				else
				{
					// Every row that misses sets the arrow, so after the loop the cursor is the
					// hand only if some row matched.
					this.Cursor = Cursors.Arrow;
				}
			}

			if (this.rectCreateTopic.Contains(e.X, e.Y))
			{
				this.Cursor = Cursors.Hand;
				tipStr = "创建话题";
			}
			else
			{
				// The loop sets no cursor when both lists are empty, so the arrow is set here.
				if (listCompages.Count == 0)
				{
					this.Cursor = Cursors.Arrow;
				}
			}

			if (this.m_rectBulletin.Contains(e.X, e.Y) && _strBulletin != string.Empty)
			{
				this.stringFormt(_strBulletin);
				tipStr = this.tipStrBulletin;
			}
			ShowTip(tipStr);
			this.Invalidate();
		}

		//公告提示信息
		private void stringFormt(String strBulletin)
		{
			int remainder = 0;
			String strTip = string.Empty;
			//一行30个字节
			int rows = System.Text.Encoding.Default.GetBytes(strBulletin).Length / 30;
			if (rows > 1)
			{
				int index = 0; int size = 15;
				while (size <= (remainder = strBulletin.Length - index))
				{
					if (System.Text.Encoding.Default.GetBytes(strBulletin.Substring(index, size)).Length == 30 ||
						 System.Text.Encoding.Default.GetBytes(strBulletin.Substring(index, size)).Length == 31)
					{
						strTip += strBulletin.Substring(index, size);
						strTip += "\n";
						index += size;
						size = 15;
					}
					else if (System.Text.Encoding.Default.GetBytes(strBulletin.Substring(index, size)).Length < 30)
					{
						size++;
					}
					else if (System.Text.Encoding.Default.GetBytes(strBulletin.Substring(index, size)).Length > 30)
					{
						size--;
					}
				}
				if (remainder > 0)
				{
					strTip += strBulletin.Substring(strBulletin.Length - remainder, remainder);
				}
			}
			else
			{
				strTip = strBulletin;
			}
			this.tipStrBulletin = strTip;
		}

		/// <summary>
		/// Moves the scroll position 16 pixels per wheel message in the direction of Delta's sign,
		/// whatever its size. Unlike vScrollBar1_Scroll, it does not clamp nPos here.
		/// </summary>
		private void RollBar_MouseWheel(object sender, MouseEventArgs e)
		{
			win32api_wrapper.SCROLLINFO info = new win32api_wrapper.SCROLLINFO();
			info.cbSize = (uint)28;
			info.fMask = win32api_wrapper.SIF_RANGE | win32api_wrapper.SIF_PAGE | win32api_wrapper.SIF_POS | win32api_wrapper.SIF_TRACKPOS;
			win32api_wrapper.GetScrollInfo(this.Handle, win32api_wrapper.SB_VERT, ref info);
			info.fMask = win32api_wrapper.SIF_POS;
			if (e.Delta > 0)
			{
				info.nPos -= 16;
			}
			else
			{
				info.nPos += 16;
			}
			info.fMask = win32api_wrapper.SIF_POS;
			win32api_wrapper.SetScrollInfo(this.Handle, win32api_wrapper.SB_VERT, ref info, true);
			this.Refresh();
		}
		private void RollBar_Load(object sender, System.EventArgs e)
		{

		}

		#region 按钮事件
		//触发创建话题事件
		private void CreateTopic_Click()
		{
			try
			{
				string strUri = string.Format(_frameworkWnd.AccountManager.CurrentUser.Configuration.SystemSetting.ServerUriSetting.UriGroupCreateTopic.ToString(),
					 _group.GroupInfo.Id);

				ShellHelper.StartUrl(strUri, _frameworkWnd.AccountManager.CurrentUser.Credentials);
			}
			catch (Exception ex)
			{
				ClientLogger.WriteException(ex);
			}
		}
		#endregion
		#endregion

		#region 组件设计器生成的代码

		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Stays invisible; its Scroll event shares vScrollBar1_Scroll with WndProc, while the
		/// scrolling itself uses the window's SB_VERT bar.
		/// </summary>
		private System.Windows.Forms.VScrollBar vScrollBar1;
		private vscroll_widget vscroll_widget1;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates both scroll controls docked right and wires up the paint, mouse and load
		/// handlers, which carry all drawing and input.
		/// </summary>
		private void InitializeComponent()
		{
			this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
			this.vscroll_widget1 = new vscroll_widget();
			this.SuspendLayout();
			// 
			// vScrollBar1
			// 
			this.vScrollBar1.Dock = System.Windows.Forms.DockStyle.Right;
			this.vScrollBar1.Location = new System.Drawing.Point(135, 0);
			this.vScrollBar1.Name = "vScrollBar1";
			this.vScrollBar1.Size = new System.Drawing.Size(17, 262);
			this.vScrollBar1.TabIndex = 0;
			this.vScrollBar1.Visible = false;
			this.vScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar1_Scroll);
			// 
			// vscroll_widget1
			// 
			this.vscroll_widget1.active_arrow_color = System.Drawing.Color.FromArgb(72, 96, 168);
			this.vscroll_widget1.active_arrow_frame_color = System.Drawing.Color.FromArgb(74, 149, 204);
			this.vscroll_widget1.active_thumb_frame_color = System.Drawing.Color.FromArgb(74, 149, 204);
			this.vscroll_widget1.arrow_color = System.Drawing.Color.FromArgb(136, 152, 152);
			this.vscroll_widget1.begin_color = System.Drawing.Color.FromArgb(243, 247, 250);
			this.vscroll_widget1.cover_host = true;
			this.vscroll_widget1.Dock = System.Windows.Forms.DockStyle.Right;
			this.vscroll_widget1.end_color = System.Drawing.Color.FromArgb(226, 234, 243);
			this.vscroll_widget1.for_buddytree = false;
			this.vscroll_widget1.for_pane = false;
			this.vscroll_widget1.frame_color = System.Drawing.Color.FromArgb(226, 234, 243);
			this.vscroll_widget1.hook_host = true;
			this.vscroll_widget1.host = this;
			this.vscroll_widget1.hot_begin_color = System.Drawing.Color.FromArgb(243, 247, 250);
			this.vscroll_widget1.hot_end_color = System.Drawing.Color.FromArgb(208, 232, 245);
			this.vscroll_widget1.Location = new System.Drawing.Point(130, 0);
			this.vscroll_widget1.Name = "vscroll_widget1";
			this.vscroll_widget1.sensitive = true;
			this.vscroll_widget1.ShowScroll2endArrow = false;
			this.vscroll_widget1.Size = new System.Drawing.Size(22, 259);
			this.vscroll_widget1.stylized_mode = false;
			this.vscroll_widget1.TabIndex = 1;
			this.vscroll_widget1.Text = "vscroll_widget1";
			this.vscroll_widget1.thumb_frame_color = System.Drawing.Color.FromArgb(168, 193, 218);
			this.vscroll_widget1.toggle_begin_color = System.Drawing.Color.FromArgb(243, 247, 250);
			this.vscroll_widget1.toggle_end_color = System.Drawing.Color.FromArgb(172, 231, 255);
			this.vscroll_widget1.tunnel_color = System.Drawing.Color.FromArgb(255, 255, 255);
			// 
			// RollBar
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.vscroll_widget1);
			this.Controls.Add(this.vScrollBar1);
			this.Name = "RollBar";
			this.Size = new System.Drawing.Size(152, 262);
			this.Load += new System.EventHandler(this.RollBar_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.RollBar_Paint);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.RollBar_MouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.RollBar_MouseDown);
			this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.RollBar_MouseWheel);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
