/*
 * Draws a custom scroll bar as a separate control, laid over or beside a native scrollable window
 * (the host), and keeps it in step with that window's scroll state. Assigning host subclasses the
 * host's window procedure with the static host_wndproc. A static map keyed by host handle lets one
 * vertical and one horizontal bar share a host, and the original procedure is restored when the
 * last bar detaches. Host messages lead to on_update_pos, which sizes and places the bar from the
 * host's window and client rectangles, recomputes the thumb from GetScrollInfo and repaints. Mouse
 * presses are hit-tested against calculate_arrows_rect and m_thumb_rect and become WM_VSCROLL or
 * WM_HSCROLL messages to the host, or abstract callbacks when hook_host is off; a held press
 * repeats through GlobalTimer, first on_startup_tick and then on_slide_tick. An optional
 * scroll-to-end button can blink to flag new content and stays lit until the content reaches its
 * end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Zenmevio.Utils;

namespace Zenmevio.Client.Pc.BizControls
{
	/// <summary>
	/// scroll_widget 的摘要说明。
	/// </summary>
	public abstract class scroll_widget : Control
	{
		[DllImport("imm32.dll", EntryPoint = "ImmGetContext")]
		private static extern IntPtr ImmGetContext(IntPtr hWnd);

		[DllImport("imm32.dll", EntryPoint = "ImmGetCompositionString")]
		private static extern int ImmGetCompositionString(IntPtr hIMC, int dwIndex, StringBuilder lpBuf, int dwBufLen);

		[DllImport("imm32.dll", EntryPoint = "ImmReleaseContext")]
		private static extern bool ImmReleaseContext(IntPtr hWnd, IntPtr hIMC);

		[DllImport("kernel32.dll", EntryPoint = "LCMapStringA")]
		private static extern int LCMapStringA(int Locale, int dwMapFlags, string lpSrcStr, int cchSrc, StringBuilder lpDestStr, int cchDest);

		///<summary>
		///本机窗口处理函数指针
		///</summary>
		protected static win32api_wrapper.wndproc_type ms_host_wndproc = new win32api_wrapper.wndproc_type(host_wndproc);

		/// <summary>
		/// 结构体，用来保存本机可滚动窗口处理函数和水平垂直的滚动条对象
		/// </summary>
		protected class hostproc_scrolls
		{
			///<summary>
			///本机处理函数
			///</summary>
			public IntPtr		hostproc;
			///<summary>
			///垂直滚动条控件指针
			///</summary>
			public scroll_widget	vscroll;
			///<summary>
			///水平滚动条控件指针
			///</summary>
			public scroll_widget	hscroll;

			public hostproc_scrolls()
			{
			}

			/// <summary>
			/// Used when a host is first subclassed; on_change_host fills this bar's vertical or
			/// horizontal slot right after creating the entry.
			/// </summary>
			public hostproc_scrolls(IntPtr hostproc)
			{
				this.hostproc = hostproc;
			}

			public hostproc_scrolls(IntPtr hostproc, scroll_widget vscroll, scroll_widget hscroll)
			{
				this.hostproc = hostproc;
				this.vscroll = vscroll;
				this.hscroll = hscroll;
			}
		}

		/// <summary>
		/// Shared by every instance and keyed by host window handle, so the single static
		/// host_wndproc can find the original procedure and the attached bars for whichever hwnd it
		/// is called with. There is one entry per subclassed host.
		/// </summary>
		protected static Dictionary<IntPtr, hostproc_scrolls> ms_host_procscrolls_map = new Dictionary<IntPtr,hostproc_scrolls>();


		/// <summary>
		/// Which part of the bar the current left-button press started on; toggle_null while no
		/// press is in progress.
		/// </summary>
		protected enum toggleingpos_type { toggle_null, prev_button, back_button, thumb_button, tunnel, scroll2end_button };

		/// <summary>
		/// Minimum thumb length in pixels, unless the tunnel itself is shorter.
		/// </summary>
		protected const int m_min_thumb_size = 10;

		private const int WM_ERASEBKGND = 0x0014;
		private const int WM_SHOWWINDOW = 0x0018;
		private const int WM_WINDOWPOSCHANGING = 0x0046;
		private const int EM_GETMODIFY = 0x00B8;
		private const uint SWP_HIDEWINDOW = 0x0080;

		/// <summary>
		/// 这是滚动条开始滑动前的定时器间隔
		/// </summary>
		protected static int ms_statup_interval = 2;
		/// <summary>
		/// 这是滚动条滑动时的定时器间隔
		/// </summary>
		protected static int ms_slide_interval = 1;

        /// <summary>
        /// Number of state flips in one blink sequence, which gives five on/off pairs.
        /// </summary>
        private const int maxFlickerAmount = 10;
		/// <summary>
		/// 正在水平或者垂直滚动吗
		/// </summary>
		protected bool m_toggling;
		/// <summary>
		/// 正在切换的位置类型
		/// </summary>
		protected toggleingpos_type m_togglingpos = toggleingpos_type.toggle_null;
		/// <summary>
		/// 滑块是否可视
		/// </summary>
		protected bool m_thumb_is_visable;
		/// <summary>
		/// pm_last_hit_thumb_pos
		/// </summary>
		protected int m_last_hit_thumb_pos;
		/// <summary>
		/// m_host
		/// </summary>
		private Control m_host;
		/// <summary>
		/// 是否是风格化模式
		/// </summary>
		protected bool m_stylized_mode;
		/// <summary>
		/// 滚动条逻辑是否和和本地可滚动窗口是否联动敏感
		/// </summary>
		protected bool m_sensitive;
		/// <summary>
		/// 给面板专门使用的滚动条
		/// </summary>
		bool m_for_pane;
		/// <summary>
		/// 给好友树专门使用的滚动条
		/// </summary>
		bool m_for_buddytree;
        /// <summary>
        /// 是否显示滚动条底部按钮
        /// </summary>
        bool m_show_scroll2end_arrow;
		/// <summary>
		/// 构造函数
		/// </summary>
		public scroll_widget()
		{
			
		}
		/// <summary>
        /// 是否显示滚动条底部按钮
		/// </summary>
        public bool ShowScroll2endArrow
        {
            get { return m_show_scroll2end_arrow; }
            // Setting this neither repaints nor re-lays out the bar. With it on, a vertical bar
            // reserves a third button slot at the bottom for the scroll-to-end button.
            set { m_show_scroll2end_arrow = value; }
        }

        /// <summary>
        /// Counts flips in Flicker_Tick; reaching maxFlickerAmount ends the blinking.
        /// </summary>
        int flickerAmount = 0;

        /// <summary>
        /// Set when blinking finishes. While it is set, the Scroll2End_Arrow_State setter ignores
        /// writes, so the button stays lit until SetScroll2EndState clears it.
        /// </summary>
        bool hasUnReadedInfo = false;

        /// <summary>
        /// 底部按钮的状态
        /// </summary>
        protected DrawItemState m_scroll2end_arrow_state = DrawItemState.Inactive;
		/// <summary>
		/// 底部按钮状态对象访问器
		/// </summary>
        private DrawItemState Scroll2End_Arrow_State
		{
			get { return m_scroll2end_arrow_state; }
            // Writes are dropped while the button is flagged unread, so hover, press and leave
            // handling cannot dim it; Flicker_Tick and SetScroll2EndState bypass this by writing
            // the field directly.
            set {
                if (!hasUnReadedInfo)
                {
                    m_scroll2end_arrow_state = value;
                }
            }
		}




		#region 水平、垂直滚动条当以工程驱动的平台绘制方式进行着色的时候，以下属性和方法用到
		/// <summary>
		/// b_stylized_mode
		/// </summary>
		public bool stylized_mode
		{
			get { return m_stylized_mode; }
			set
			{
				m_stylized_mode = value;
				// Re-lays out at once, because stylized mode changes the bar's size and origin in
				// on_update_pos.
				on_update_pos(false);
			}
		}
		#endregion


		// 先声明绘图图素
		#region 按钮状态
        protected DrawItemState m_prev_arrow_state = DrawItemState.Inactive;

        protected DrawItemState m_back_arrow_state = DrawItemState.Inactive;

        protected DrawItemState m_thumb_state = DrawItemState.Inactive;

        protected DrawItemState m_tunnel_state = DrawItemState.Inactive;
		
		#endregion

		#region 滚动条矩形
		
		protected Rectangle m_thumb_rect = Rectangle.FromLTRB(0, 0, 0, 0);
		#endregion
		#region 相关属性和方法

		/// <summary>
		/// m_host
		/// </summary>
		public Control host {
			get { return m_host; }
			// Goes through on_change_host, which detaches from the old host before subclassing the
			// new one; null only detaches.
			set { on_change_host(value); }
		}

		bool m_cover_host = true;

		public bool cover_host {
			get { return m_cover_host; }
			set
			{
				// Re-lays out only on an actual change. True places the bar over the host's own
				// scroll bar area inside its window; false places it just outside the window.
				if(value == m_cover_host) return;
				m_cover_host = value;
				on_update_pos(false);
			}
		}
		/// <summary>
		/// m_sensitive
		/// </summary>
		public bool sensitive
		{
			get { return m_sensitive; }
			set
			{
				// Read by host_wndproc: only sensitive bars re-sync when the host receives
				// WM_HSCROLL, WM_VSCROLL or EM_GETMODIFY.
				m_sensitive = value;
			}
		}
		/// <summary>
		/// m_for_pane
		/// </summary>
		public bool for_pane
		{
			get { return m_for_pane; }
			set
			{
				// When set, a thumb press and release also send WM_NCLBUTTONDOWN and
				// WM_NCLBUTTONUP to the host, and drags send SB_THUMBTRACK instead of
				// SB_THUMBPOSITION.
				m_for_pane = value;
			}
		}
		/// <summary>
		/// m_for_buddytree
		/// </summary>
		public bool for_buddytree
		{
			get { return m_for_buddytree; }
			set
			{
				// When set, an unhooked bar stays visible whatever the host's state, and releasing
				// after a tunnel press also sends SB_ENDSCROLL.
				m_for_buddytree = value;
			}
		}

		bool m_hook_host = true;

		public bool hook_host {
			get { return m_hook_host; }
			set
			{
				// Re-lays out only when turned on. A hooked bar scrolls the host with messages and
				// reads its thumb from the host; an unhooked one sends clicks to the abstract
				// callbacks and leaves the tunnel inactive.
				if(value == m_hook_host) return;
				m_hook_host = value;
				if(m_hook_host)
					on_update_pos(false);
			}
		}

		/// <summary>
		/// m_clr_frame
		/// </summary>
		Color m_clr_frame = Color.FromArgb(255, 226, 234, 243);
		/// <summary>
		/// m_clr_frame访问器
		/// </summary>
		public Color frame_color
		{
			get {
				return m_clr_frame;
			}	

			set {
                if (value == m_clr_frame)
                {
                    return;
                }
				m_clr_frame = value;
                // Reading Handle creates the window if needed, so do_paint has something to draw
                // on; every color setter below follows the same pattern.
                IntPtr handle = Handle;
                do_paint();
			}
		}

		/// <summary>
		/// 隧道色
		/// </summary>
		Color m_clr_tunnel = Color.FromArgb(255, 255, 255, 255);

		public Color tunnel_color
		{
			get {
				return m_clr_tunnel;
			}	

			set {
                if (value == m_clr_tunnel)
                {
                    return;
                }
				m_clr_tunnel = value;
                IntPtr handle = Handle;
                do_paint();
			}
		}


		Color m_clr_thumb_frame = Color.FromArgb(255, 168, 193, 218);

		public Color thumb_frame_color
		{
			get {
				return m_clr_thumb_frame;
			}	

			set {
                if (value == m_clr_thumb_frame)
                {
                    return;
                }
				m_clr_thumb_frame = value;
                IntPtr handle = Handle;
                do_paint();
			}
		}

		Color m_clr_active_thumb_frame = Color.FromArgb(255, 74, 149, 204);

		public Color active_thumb_frame_color
		{
			get {
				return m_clr_active_thumb_frame;
			}	

			set {
                if (value == m_clr_active_thumb_frame)
                {
                    return;
                }
				m_clr_active_thumb_frame = value;
                IntPtr handle = Handle;
                do_paint();
			}
		}

		Color m_clr_arrow = Color.FromArgb(255, 136, 152, 152);

		public Color arrow_color
		{
			get {
				return m_clr_arrow;
			}	

			set {
                if (value == m_clr_arrow)
                {
                    return;
                }
				m_clr_arrow = value;
                IntPtr handle = Handle;
                do_paint();
			}
		}

		Color m_clr_active_arrow = Color.FromArgb(255, 72, 96, 168);

		public Color active_arrow_color
		{
			get {
				return m_clr_active_arrow;
			}	

			set {
                if (value == m_clr_active_arrow)
                {
                    return;
                }
				m_clr_active_arrow = value;
                IntPtr handle = Handle;
                do_paint();
			}
		}

		Color m_clr_active_arrow_frame = Color.FromArgb(255, 74, 149, 204);

		public Color active_arrow_frame_color
		{
			get {
				return m_clr_active_arrow_frame;
			}	

			set {
                if (value == m_clr_active_arrow_frame)
                {
                    return;
                }
				m_clr_active_arrow_frame = value;
                IntPtr handle = Handle;
                do_paint();
			}
		}


		Color m_clr_begin = Color.FromArgb(255, 243, 247, 250);

		public Color begin_color
		{
			get {
				return m_clr_begin;
			}	

			set {
                if (value == m_clr_begin)
                {
                    return;
                }
				m_clr_begin = value;
                IntPtr handle = Handle;
                do_paint();
			}
		}

		Color m_clr_end = Color.FromArgb(255, 226, 234, 243);

		public Color end_color
		{
			get {
				return m_clr_end;
			}	

			set {
                if (value == m_clr_end)
                {
                    return;
                }
				m_clr_end = value;
                IntPtr handle = Handle;
                do_paint();
			}
		}

		Color m_clr_hot_begin = Color.FromArgb(255, 243, 247, 250);

		public Color hot_begin_color
		{
			get {
				return m_clr_hot_begin;
			}	

			set {
                if (value == m_clr_hot_begin)
                {
                    return;
                }
				m_clr_hot_begin = value;
                IntPtr handle = Handle;
                do_paint();
			}
		}

		Color m_clr_hot_end = Color.FromArgb(255, 208, 232, 245);

		public Color hot_end_color
		{
			get {
				return m_clr_hot_end;
			}	

			set {
                if (value == m_clr_hot_end)
                {
                    return;
                }
				m_clr_hot_end = value;
                IntPtr handle = Handle;
                do_paint();
			}
		}

		Color m_clr_toggle_begin = Color.FromArgb(255, 243, 247, 250);

		public Color toggle_begin_color
		{
			get {
				return m_clr_toggle_begin;
			}	

			set {
                if (value == m_clr_toggle_begin)
                {
                    return;
                }
				m_clr_toggle_begin = value;
                IntPtr handle = Handle;
                do_paint();
			}
		}

		Color m_clr_toggle_end = Color.FromArgb(255, 172, 231, 255);

		public Color toggle_end_color
		{
			get {
				return m_clr_toggle_end;
			}	

			set {
				if(value == m_clr_toggle_end)
					return;
				
				m_clr_toggle_end = value;

                IntPtr handle = Handle;
                do_paint();
			}
		}
		#endregion

		#region Width Height

        /// <summary>
        /// 绘制一个箭头按钮
        /// </summary>
		protected virtual void draw_arrow_button(Graphics g, Rectangle rcArrow, draw_tools.arrow_type button, DrawItemState state)
		{
			// Only the four arrow directions from left through bottom are accepted. This relies
			// on their order in the enum.
			if(draw_tools.arrow_type.left > button || draw_tools.arrow_type.bottom < button)
				throw new ArgumentOutOfRangeException();

			Color clr;
			// Inactive draws only the arrow, in the muted color. Any other state uses the active
			// arrow color, and HotLight adds a gradient fill and a frame: the hot gradient when
			// Selected is also set (pressed), otherwise the normal gradient reversed (hovered).
			// Default is not Inactive, so it gets the active color with no fill.
			if((DrawItemState.Inactive & state) == DrawItemState.Inactive)
			{
				clr = m_clr_arrow;
			}
			else
			{
				clr = m_clr_active_arrow;

				if((DrawItemState.HotLight & state) == DrawItemState.HotLight)
				{
					if((DrawItemState.Selected & state) == DrawItemState.Selected)
					{
                        if (vertical)//垂直
                        {
                            LinearGradientBrush b = new LinearGradientBrush(rcArrow, m_clr_hot_end, m_clr_hot_begin, LinearGradientMode.Vertical);
                            g.FillRectangle(b, rcArrow);
                            b.Dispose();
                        }
                        else//水平
                        {
                            LinearGradientBrush b = new LinearGradientBrush(rcArrow, m_clr_hot_end, m_clr_hot_begin, LinearGradientMode.Horizontal);
                            g.FillRectangle(b, rcArrow);
                            b.Dispose();
                        }
					}
					else
					{
						if(vertical)
						{
							LinearGradientBrush b = new LinearGradientBrush(rcArrow, m_clr_end, m_clr_begin, LinearGradientMode.Vertical);
							g.FillRectangle(b, rcArrow);
							b.Dispose();
						}
						else
						{
							LinearGradientBrush b = new LinearGradientBrush(rcArrow, m_clr_end, m_clr_begin, LinearGradientMode.Horizontal);
							g.FillRectangle(b, rcArrow);
							b.Dispose();
						}
					}
					
					g.DrawRectangle(new Pen(m_clr_active_arrow_frame), rcArrow);
				}
			}

            switch (button)
            {
                default:
                    break;
                case draw_tools.arrow_type.left:
                    // Arrows are 7 pixels and centered in the button. Example: a left arrow in a
                    // 15 by 15 button is placed at (15 + 2) / 2 = 8 from the left and (15 - 6) / 2
                    // = 4 from the top.
                    draw_tools.draw_simple_arrow(g, rcArrow.Left + (rcArrow.Width + 2) / 2, rcArrow.Top + (rcArrow.Height - 6) / 2, 7, clr, draw_tools.arrow_type.left);
                    break;
                case draw_tools.arrow_type.top:
                    draw_tools.draw_simple_arrow(g, rcArrow.Left + (rcArrow.Width - 6) / 2, rcArrow.Top + (rcArrow.Height + 2) / 2, 7, clr, draw_tools.arrow_type.top);
                    break;
                case draw_tools.arrow_type.right:
                    draw_tools.draw_simple_arrow(g, rcArrow.Right - (rcArrow.Width + 2) / 2, rcArrow.Top + (rcArrow.Height - 6) / 2, 7, clr, draw_tools.arrow_type.right);
                    break;
                case draw_tools.arrow_type.bottom:
                    draw_tools.draw_simple_arrow(g, rcArrow.Left + (rcArrow.Width - 6) / 2, rcArrow.Bottom - (rcArrow.Height + 2) / 2, 7, clr, draw_tools.arrow_type.bottom);
                    break;
            }
		}

        /// <summary>
        /// 绘制滚动到底部按钮
        /// </summary>
        protected virtual void draw_scroll2end_arrow_button(Graphics g, Rectangle rcScroll2EndArrow, DrawItemState state)
        {
            // Same coloring rules as draw_arrow_button, but the gradient is always vertical.
            Color clr;
            if ((DrawItemState.Inactive & state) == DrawItemState.Inactive)
            {
                clr = m_clr_arrow;
            }
            else
            {
                clr = m_clr_active_arrow;

                if ((DrawItemState.HotLight & state) == DrawItemState.HotLight)
                {
                    if ((DrawItemState.Selected & state) == DrawItemState.Selected)
                    {
                        LinearGradientBrush b = new LinearGradientBrush(rcScroll2EndArrow, m_clr_hot_end, m_clr_hot_begin, LinearGradientMode.Vertical);
                        g.FillRectangle(b, rcScroll2EndArrow);
                        b.Dispose();
                    }
                    else
                    {
                        LinearGradientBrush b = new LinearGradientBrush(rcScroll2EndArrow, m_clr_end, m_clr_begin, LinearGradientMode.Vertical);
                        g.FillRectangle(b, rcScroll2EndArrow);
                        b.Dispose();
                    }
                    g.DrawRectangle(new Pen(m_clr_active_arrow_frame), rcScroll2EndArrow);
                }
            }
            // The glyph is placed like the down arrow: centered across the button and measured up
            // from its bottom.
            draw_tools.draw_scroll2end_arrow(g, rcScroll2EndArrow.Left + (rcScroll2EndArrow.Width - 6) / 2, rcScroll2EndArrow.Bottom - (rcScroll2EndArrow.Height + 2) / 2, 7, clr);
        }

		/// <summary>
		/// Fills the thumb as two mirrored gradients meeting in the middle, with the begin color at
		/// both ends and the end color at the seam, then frames it. Inactive uses the plain colors,
		/// pressed (HotLight with Selected) the toggle colors, and any other active state,
		/// including plain Default, the hot colors.
		/// </summary>
		protected virtual void draw_thumb_button(Graphics g, Rectangle rcThumb, DrawItemState state)
		{
			Color clr_end, clr_begin, clr_frame;
			if((int)DrawItemState.Inactive == ((int)DrawItemState.Inactive & (int)state))
			{
				clr_frame = m_clr_thumb_frame;
				clr_begin = m_clr_begin;
				clr_end = m_clr_end;
			}
			else
			{
				clr_frame = m_clr_active_thumb_frame;

				if((int)(DrawItemState.HotLight | DrawItemState.Selected) == ((int)(DrawItemState.HotLight | DrawItemState.Selected) & (int)state))
				{
					clr_begin = m_clr_toggle_begin;
					clr_end = m_clr_toggle_end;
				}
				else
				{
					clr_begin = m_clr_hot_begin;
					clr_end = m_clr_hot_end;
				}
			}


			if(vertical)
			{
				// An odd length gives the extra pixel to the second half: 41 splits into 20 and
				// 21.
				int nHalfHeight = rcThumb.Height / 2;
				Rectangle rc;
				
				// 绘制上部分
				rc = Rectangle.FromLTRB(rcThumb.Left, rcThumb.Top, rcThumb.Right, rcThumb.Top + nHalfHeight);
				// LinearGradientBrush rejects an empty rectangle, so a half with no width or
				// height is skipped.
				if(0 < rc.Width && 0 < rc.Height)
				{
					using(LinearGradientBrush b = new LinearGradientBrush(rc, clr_begin, clr_end, LinearGradientMode.Vertical))
					{
						g.FillRectangle(b, rc);
					}
				}
				
				// 绘制下部分
				rc = Rectangle.FromLTRB(rcThumb.Left, rcThumb.Bottom - (rcThumb.Height - nHalfHeight), rcThumb.Right, rcThumb.Bottom);
				if(0 < rc.Width && 0 < rc.Height)
				{
					using(LinearGradientBrush b = new LinearGradientBrush(rc, clr_end, clr_begin, LinearGradientMode.Vertical))
					{
                        g.FillRectangle(b, rc);
                        using (Pen p = new Pen(clr_end))
                        {
                            // A line in the end color marks the seam where the two halves meet.
                            g.DrawLine(p, rc.Left, rc.Top, rc.Right, rc.Top);
                        }
					}
				}
			}
			else
			{
				int nHalfWidth = rcThumb.Width / 2;
				Rectangle rc;
				
				rc = Rectangle.FromLTRB(rcThumb.Left, rcThumb.Top, rcThumb.Left + nHalfWidth, rcThumb.Bottom);
				if(0 < rc.Width && 0 < rc.Height)
				{
					using(LinearGradientBrush b = new LinearGradientBrush(rc, clr_begin, clr_end, LinearGradientMode.Horizontal))
					{
						g.FillRectangle(b, rc);
					}
				}
				
				rc = Rectangle.FromLTRB(rcThumb.Right - (rcThumb.Width - nHalfWidth), rcThumb.Top, rcThumb.Right, rcThumb.Bottom);
				if(0 < rc.Width && 0 < rc.Height)
				{
					using(LinearGradientBrush b = new LinearGradientBrush(rc, clr_end, clr_begin, LinearGradientMode.Horizontal))
					{
                        g.FillRectangle(b, rc);
                        using (Pen p = new Pen(clr_end))
                        {
                            g.DrawLine(p, rc.Left, rc.Top, rc.Left, rc.Bottom);
                        }
					}
				}
			}
			
			using(Pen p = new Pen(clr_frame))
			{
				g.DrawRectangle(p, rcThumb);
			}
		}
		/// <summary>
		/// 绘制隧道
		/// </summary>
		protected virtual void draw_tunnel(Graphics g, Rectangle rcTunnel)
		{
            using (Brush b = new SolidBrush(m_clr_tunnel))
            {
                g.FillRectangle(b, rcTunnel);
            }
            using (Pen p = new Pen(m_clr_frame))
            {
                // DrawRectangle covers width + 1 pixels, so one is taken off to keep the frame
                // inside the control.
                g.DrawRectangle(p, rcTunnel.Left, rcTunnel.Top, rcTunnel.Width - 1, rcTunnel.Height - 1);
            }
			
		}

		#endregion

		/// <summary>
		/// 绘制滚动条
		/// </summary>
		protected void do_paint(Graphics g)
		{
            // Everything is drawn in client coordinates from 0,0 into a surface the size of the
            // client area.
            Rectangle rcClient = Rectangle.FromLTRB(0, 0, ClientRectangle.Width, ClientRectangle.Height);

			// The tunnel fill and frame cover the whole control first; buttons and thumb are drawn
			// on top.
			draw_tunnel(g, rcClient);

            int H,L;//上下按钮的高度  左右按钮的宽度


			if(vertical)
			{

                // 获取上下参数
                H = win32api_wrapper.GetSystemMetrics(win32api_wrapper.SM_CYVSCROLL);
                // Same shrinking rule as calculate_arrows_rect, so the drawn buttons line up with
                // their hit areas. Example: SM_CYVSCROLL 17 and height 30 gives buttons 15 high.
                if (!m_show_scroll2end_arrow)
                {
                    if (H * 2 > rcClient.Height)
                    {
                        H = rcClient.Height / 2;
                    }
                }
                else
                {
                    if (H * 3 > rcClient.Height)
                    {
                        H = rcClient.Height / 3;
                    }
                }
        
				// 绘制上按钮
				draw_arrow_button(g, Rectangle.FromLTRB(rcClient.Left + 1, rcClient.Top + 1, rcClient.Right - 2, rcClient.Top + H - 1),
					draw_tools.arrow_type.top, m_prev_arrow_state);

				// With the extra button, it takes the bottom slot and the down arrow is drawn one
				// slot higher. Each button is inset from the frame by a pixel on the left and two
				// on the right.
				if(m_show_scroll2end_arrow)
				{
					draw_scroll2end_arrow_button(g, Rectangle.FromLTRB(rcClient.Left + 1, rcClient.Bottom - H, rcClient.Right - 2, rcClient.Bottom - 2),
						Scroll2End_Arrow_State);
					draw_arrow_button(g, Rectangle.FromLTRB(rcClient.Left + 1, rcClient.Bottom - H * 2 + 1, rcClient.Right - 2, rcClient.Bottom - H - 1),
						draw_tools.arrow_type.bottom, m_back_arrow_state);
				}
				else
				{
					// 绘制下按钮
					draw_arrow_button(g, Rectangle.FromLTRB(rcClient.Left + 1, rcClient.Bottom - H, rcClient.Right - 2, rcClient.Bottom - 2),
						draw_tools.arrow_type.bottom, m_back_arrow_state);
				}
			}
			else
			{
				// 获取左右按钮的宽度
                L = win32api_wrapper.GetSystemMetrics(win32api_wrapper.SM_CXHSCROLL);
				if(2 * L > rcClient.Width)
				{
					L = rcClient.Width / 2;
				}

				// 绘制左按钮
				draw_arrow_button(g, Rectangle.FromLTRB(rcClient.Left + 1, rcClient.Top + 1, rcClient.Left + L - 1, rcClient.Bottom - 2), 
					draw_tools.arrow_type.left, m_prev_arrow_state);

				// 绘制右按钮
				draw_arrow_button(g, Rectangle.FromLTRB(rcClient.Right - L, rcClient.Top + 1, rcClient.Right - 2, rcClient.Bottom - 2),
					draw_tools.arrow_type.right, m_back_arrow_state);
			}
			
			Rectangle thumb_rect;

			if(m_thumb_is_visable)
			{
				if(vertical)
				{
                    // The thumb is inset one pixel inside the tunnel frame on its long sides and
                    // trimmed by a pixel at its far end.
                    thumb_rect = Rectangle.FromLTRB(m_thumb_rect.Left + 1, m_thumb_rect.Top, m_thumb_rect.Right - 2, m_thumb_rect.Bottom - 1);
				}
				else
				{
                    thumb_rect = Rectangle.FromLTRB(m_thumb_rect.Left, m_thumb_rect.Top + 1, m_thumb_rect.Right - 1, m_thumb_rect.Bottom - 2);
				}

                Rectangle client = ClientRectangle;
                thumb_rect.Offset(-client.Left, -ClientRectangle.Top);
				draw_thumb_button(g, thumb_rect, m_thumb_state);
			}
		}

		protected void do_paint()
		{
            // A zero-sized control has nothing to draw, and Bitmap rejects zero dimensions.
            if (ClientRectangle.Width <= 0 || ClientRectangle.Height <= 0)
            {
                return;
            }

			// Paints outside the paint cycle, straight onto the window, after each state or color
			// change. The bar is drawn into a bitmap and copied in one step, so a half-drawn bar
			// is never shown. Any exception is swallowed, leaving the old pixels until the next
			// OnPaint.
			try
			{
				using(Graphics g = Graphics.FromHwndInternal(Handle))
				{
                    using (Bitmap bitmap = new Bitmap(ClientRectangle.Width, ClientRectangle.Height))
					{
						using(Graphics memory_graphics = Graphics.FromImage(bitmap))
						{
							do_paint(memory_graphics);
                            g.DrawImage(bitmap, ClientRectangle);
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// 用来绘制滚动条
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
            // Same off-screen drawing as do_paint(), but onto the paint event's Graphics.
            if (ClientRectangle.Width <= 0 || ClientRectangle.Height <= 0)
            {
                return;
            }
            using (Bitmap bitmap = new Bitmap(ClientRectangle.Width, ClientRectangle.Height))
			{
				using(Graphics memory_graphics = Graphics.FromImage(bitmap))
				{
					do_paint(memory_graphics);
					e.Graphics.DrawImage(bitmap, ClientRectangle);
				}
			}
		}

		/// <summary>
		/// The background pass also draws the complete bar, so the area is not cleared to a plain
		/// background color before OnPaint runs.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
            if (ClientRectangle.Width <= 0 || ClientRectangle.Height <= 0)
            {
                return;
            }
            using (Bitmap bitmap = new Bitmap(ClientRectangle.Width, ClientRectangle.Height))
			{
				using(Graphics memory_graphics = Graphics.FromImage(bitmap))
				{
					do_paint(memory_graphics);
					e.Graphics.DrawImage(bitmap, ClientRectangle);
				}
			}
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			// Assigning null detaches from the host through on_change_host.
			host = null;

			base.OnHandleDestroyed(e);
		}

		// 鼠标事件处理
		protected override void OnMouseEnter(EventArgs e)
		{
			// Entering moves every part from Inactive to Default, which draws arrows in the active
			// color without a hover fill. A scroll-to-end button flagged unread keeps its lit
			// state because its setter ignores the write.
			m_thumb_state = DrawItemState.Default;
			m_tunnel_state = DrawItemState.Default;
			m_prev_arrow_state = DrawItemState.Default;
			m_back_arrow_state = DrawItemState.Default;
			Scroll2End_Arrow_State = DrawItemState.Default;

			do_paint();

			base.OnMouseEnter (e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			// Leaving returns every part to Inactive, the muted colors.
			m_thumb_state = DrawItemState.Inactive;
			m_tunnel_state = DrawItemState.Inactive;
			m_prev_arrow_state = DrawItemState.Inactive;
			m_back_arrow_state = DrawItemState.Inactive;
			Scroll2End_Arrow_State = DrawItemState.Inactive;

			do_paint();

			base.OnMouseLeave (e);
		}
		
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove (e);

			// While a press is held only a thumb drag reacts to movement, and hover highlighting
			// waits until release.
			if(m_toggling)
			{
				if(toggleingpos_type.thumb_button == m_togglingpos)
				{
					on_drag_thumb(e.Location);
                    // Reaching the end by dragging clears the scroll-to-end button's blinking or
                    // lit state.
                    if (AlreadyScroll2End)
                    {
                        SetScroll2EndState();
                    }
				}
				return ;
			}

            Rectangle rcPrevArrow = new Rectangle(), rcBackArrow = new Rectangle(), rcScroll2End = new Rectangle();

			// Hover is hit-tested with the same rectangles as clicks. Each branch repaints only
			// when the part under the cursor was not already hot, so movement within one part does
			// not redraw.
			calculate_arrows_rect(ref rcPrevArrow, ref rcBackArrow, ref rcScroll2End);

			if(rcPrevArrow.Contains(e.Location))
			{
				if((int)DrawItemState.HotLight != ((int)m_prev_arrow_state & (int)DrawItemState.HotLight))
				{
					m_prev_arrow_state = DrawItemState.HotLight;
					m_back_arrow_state = DrawItemState.Default;
					m_thumb_state = DrawItemState.Default;
					m_tunnel_state = DrawItemState.Default;

					do_paint();
				}
			}
			else if(rcBackArrow.Contains(e.Location))
			{
				if((int)DrawItemState.HotLight != ((int)m_back_arrow_state & (int)DrawItemState.HotLight))
				{
					m_prev_arrow_state = DrawItemState.Default;
					m_back_arrow_state = DrawItemState.HotLight;
					m_thumb_state = DrawItemState.Default;
					m_tunnel_state = DrawItemState.Default;

					do_paint();
				}
			}
			else if(rcScroll2End.Contains(e.Location))
			{
				if ((int)DrawItemState.HotLight != ((int)Scroll2End_Arrow_State & (int)DrawItemState.HotLight))
				{
					m_prev_arrow_state = DrawItemState.Default;
					m_back_arrow_state = DrawItemState.Default;
					Scroll2End_Arrow_State = DrawItemState.HotLight;
					m_thumb_state = DrawItemState.Default;
					m_tunnel_state = DrawItemState.Default;

					do_paint();
				}
			}
			else if(m_thumb_is_visable)
			{
				if(m_thumb_rect.Contains(e.Location))
				{
					if((int)DrawItemState.HotLight != ((int)m_thumb_state & (int)DrawItemState.HotLight))
					{
						m_prev_arrow_state = DrawItemState.Default;
						m_back_arrow_state = DrawItemState.Default;
						Scroll2End_Arrow_State = DrawItemState.Default;
						m_thumb_state = DrawItemState.HotLight;
						m_tunnel_state = DrawItemState.Default;

						do_paint();
					}
				}
				else if((int)DrawItemState.HotLight != ((int)m_tunnel_state & (int)DrawItemState.HotLight))
				{
					m_prev_arrow_state = DrawItemState.Default;
					m_back_arrow_state = DrawItemState.Default;
					Scroll2End_Arrow_State = DrawItemState.Default;
					m_thumb_state = DrawItemState.Default;
					m_tunnel_state = DrawItemState.HotLight;

					do_paint();
				}
			}
			else if((int)DrawItemState.HotLight == ((int)m_tunnel_state & (int)DrawItemState.HotLight))
			{
				// With no thumb, a hot tunnel loses its highlight once the cursor is over none of
				// the buttons.
				m_prev_arrow_state = DrawItemState.Default;
				m_back_arrow_state = DrawItemState.Default;
				Scroll2End_Arrow_State = DrawItemState.Default;
				m_thumb_state = DrawItemState.Default;
				m_tunnel_state = DrawItemState.Default;

				do_paint();
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);

			// Only the left button scrolls; other buttons only reach the base handler.
			if(MouseButtons.Left != e.Button) return;

			// Set before hit-testing, so OnMouseMove stops hover tracking for the whole press
			// whichever part was hit.
			m_toggling = true;

            Rectangle rcPrevArrow = new Rectangle(), rcBackArrow = new Rectangle(), rcScroll2End = new Rectangle();

			calculate_arrows_rect(ref rcPrevArrow, ref rcBackArrow, ref rcScroll2End);

			if(rcPrevArrow.Contains(e.Location))
			{
				m_togglingpos = toggleingpos_type.prev_button;

				// HotLight with Selected is the pressed look, drawn with the hot gradient.
				m_prev_arrow_state = DrawItemState.HotLight | DrawItemState.Selected;
				m_back_arrow_state = DrawItemState.Default;
				Scroll2End_Arrow_State = DrawItemState.Default;
				m_thumb_state = DrawItemState.Default;
				m_tunnel_state = DrawItemState.Default;

				// Painted before the action so the pressed look shows at once. One step happens on
				// the press itself, and GlobalTimer adds repeats only if the button is still held
				// after the startup delay.
				do_paint();

				click_prev_button();

				GlobalTimer.Register(new EventHandler(on_startup_tick), this, ms_statup_interval);
			}
			else if(rcBackArrow.Contains(e.Location))
			{
				m_togglingpos = toggleingpos_type.back_button;

				m_prev_arrow_state = DrawItemState.Default;
				m_back_arrow_state = DrawItemState.HotLight | DrawItemState.Selected;
				Scroll2End_Arrow_State = DrawItemState.Default;
				m_thumb_state = DrawItemState.Default;
				m_tunnel_state = DrawItemState.Default;

				do_paint();

				click_back_button();

				GlobalTimer.Register(new EventHandler(on_startup_tick), this, ms_statup_interval);
			}
			else if(rcScroll2End.Contains(e.Location))
			{
				m_togglingpos = toggleingpos_type.scroll2end_button;

				m_prev_arrow_state = DrawItemState.Default;
				m_back_arrow_state = DrawItemState.Default;
				Scroll2End_Arrow_State = DrawItemState.HotLight | DrawItemState.Selected;
				m_thumb_state = DrawItemState.Default;
				m_tunnel_state = DrawItemState.Default;

				do_paint();

				// The scroll-to-end button acts once and starts no repeat timer.
				click_scroll2end_button();
			}
			else if(m_thumb_is_visable)
			{
				if(m_thumb_rect.Contains(e.Location))
				{
					// Pane bars also report a non-client left-button press on the host's own
					// scroll bar, with the screen point packed as x in the low word and y in the
					// high word; (100, 200) becomes 100 + 200 * 65536.
					if(m_for_pane)
					{
                        Point pt = PointToScreen(e.Location);
                        win32api_wrapper.SendMessage(m_host.Handle, win32api_wrapper.WM_NCLBUTTONDOWN, new IntPtr(vertical ? win32api_wrapper.HTVSCROLL : win32api_wrapper.HTHSCROLL)
															, new IntPtr(pt.X + (pt.Y << 16)));
                    }

                    // Remembers where along the bar's axis the press landed inside the thumb, so
                    // on_drag_thumb keeps that point under the cursor.
                    m_last_hit_thumb_pos = vertical?e.Location.Y - m_thumb_rect.Top:e.Location.X - m_thumb_rect.Left;

					m_togglingpos = toggleingpos_type.thumb_button;
					
					m_prev_arrow_state = DrawItemState.Default;
					m_back_arrow_state = DrawItemState.Default;
					Scroll2End_Arrow_State = DrawItemState.Default;
					m_thumb_state = DrawItemState.HotLight | DrawItemState.Selected;
					m_tunnel_state = DrawItemState.Default;

					do_paint();
				}
				else
				{
					// A press in the tunnel pages once at once and, after the startup delay, keeps
					// paging through on_slide_tick.
					m_togglingpos = toggleingpos_type.tunnel;

					click_tunnel(e.Location);

					GlobalTimer.Register(new EventHandler(on_startup_tick), this, ms_statup_interval);
				}
			}
			else
			{
				// With the thumb hidden, everything outside the buttons counts as tunnel.
				m_togglingpos = toggleingpos_type.tunnel;

				click_tunnel(e.Location);

				GlobalTimer.Register(new EventHandler(on_startup_tick), this, ms_statup_interval);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);

			if(MouseButtons.Left != e.Button) return;

			// A thumb release applies the final position, sends the matching WM_NCLBUTTONUP for
			// pane bars, and ends with SB_ENDSCROLL to the host.
			if(toggleingpos_type.thumb_button == m_togglingpos)
			{
				on_drag_thumb(e.Location);

				if(m_for_pane)
				{
                    Point pt = PointToScreen(e.Location);

					win32api_wrapper.SendMessage(m_host.Handle, win32api_wrapper.WM_NCLBUTTONUP, new IntPtr(vertical ? win32api_wrapper.HTVSCROLL : win32api_wrapper.HTHSCROLL)
						, new IntPtr(pt.X + (pt.Y << 16)));
				}

				on_end_drag_thumb(e.Location);

			}
			else if(toggleingpos_type.tunnel == m_togglingpos && m_for_buddytree)
			{
				// Buddy-tree bars also end a tunnel press with SB_ENDSCROLL.
				on_end_drag_thumb(e.Location);
			}

			// Clears the press and stops both timers, whether the repeat was still in its startup
			// delay or already sliding.
			m_toggling = false;
			m_togglingpos = toggleingpos_type.toggle_null;

			GlobalTimer.Unregister(new EventHandler(on_startup_tick));
			GlobalTimer.Unregister(new EventHandler(on_slide_tick));

			// Released outside the control: nothing is hovered, so every part goes Inactive.
			if(!ClientRectangle.Contains(e.Location))
			{
				m_thumb_state = DrawItemState.Inactive;
				m_tunnel_state = DrawItemState.Inactive;
				m_prev_arrow_state = DrawItemState.Inactive;
				m_back_arrow_state = DrawItemState.Inactive;
				Scroll2End_Arrow_State = DrawItemState.Inactive;

				do_paint();

				return ;
			}

            Rectangle rcPrevArrow = new Rectangle(), rcBackArrow = new Rectangle(), rcScroll2End = new Rectangle();
			calculate_arrows_rect(ref rcPrevArrow, ref rcBackArrow, ref rcScroll2End);

			if(rcPrevArrow.Contains(e.Location))
			{
				if((int)DrawItemState.HotLight != ((int)m_prev_arrow_state & (int)DrawItemState.HotLight))
				{
					m_prev_arrow_state = DrawItemState.HotLight;
					m_back_arrow_state = DrawItemState.Default;
					Scroll2End_Arrow_State = DrawItemState.Default;
					m_thumb_state = DrawItemState.Default;
					m_tunnel_state = DrawItemState.Default;

					do_paint();
				}
			}
			else if(rcBackArrow.Contains(e.Location))
			{
				if((int)DrawItemState.HotLight != ((int)m_back_arrow_state & (int)DrawItemState.HotLight))
				{
					m_prev_arrow_state = DrawItemState.Default;
					m_back_arrow_state = DrawItemState.HotLight;
					Scroll2End_Arrow_State = DrawItemState.Default;
					m_thumb_state = DrawItemState.Default;
					m_tunnel_state = DrawItemState.Default;

					do_paint();
				}
			}
			else if(rcScroll2End.Contains(e.Location))
			{
				if ((int)DrawItemState.HotLight != ((int)Scroll2End_Arrow_State & (int)DrawItemState.HotLight))
				{
					m_prev_arrow_state = DrawItemState.Default;
					m_back_arrow_state = DrawItemState.Default;
					Scroll2End_Arrow_State = DrawItemState.HotLight;
					m_thumb_state = DrawItemState.Default;
					m_tunnel_state = DrawItemState.Default;

					do_paint();
				}
			}
			else if(m_thumb_is_visable)
			{
				if(m_thumb_rect.Contains(e.Location))
				{
					// The pressed thumb still carries HotLight, so releasing over it returns the
					// thumb to Default.
					if((int)DrawItemState.HotLight == ((int)m_thumb_state & (int)DrawItemState.HotLight))
					{
						m_prev_arrow_state = DrawItemState.Default;
						m_back_arrow_state = DrawItemState.Default;
						Scroll2End_Arrow_State = DrawItemState.Default;
						m_thumb_state = DrawItemState.Default;
						m_tunnel_state = DrawItemState.Default;

						do_paint();
					}
				}
				else if((int)DrawItemState.HotLight != ((int)m_tunnel_state & (int)DrawItemState.HotLight))
				{
					m_prev_arrow_state = DrawItemState.Default;
					m_back_arrow_state = DrawItemState.Default;
					Scroll2End_Arrow_State = DrawItemState.Default;
					m_thumb_state = DrawItemState.Default;
					m_tunnel_state = DrawItemState.HotLight;

					do_paint();
				}
			}
			else if((int)DrawItemState.HotLight == ((int)m_tunnel_state & (int)DrawItemState.HotLight))
			{
				m_prev_arrow_state = DrawItemState.Default;
				m_back_arrow_state = DrawItemState.Default;
				Scroll2End_Arrow_State = DrawItemState.Default;
				m_thumb_state = DrawItemState.Default;
				m_tunnel_state = DrawItemState.Default;

				do_paint();
			}
		}

		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			// Losing capture ends the press. Arrow and scroll-to-end positions are also cleared
			// and their timers stopped; a thumb or tunnel position is kept, so OnMouseUp can still
			// finish it.
			if(m_toggling)
			{
				m_toggling = false;
			}

			if(toggleingpos_type.back_button == m_togglingpos || 
				toggleingpos_type.prev_button == m_togglingpos ||
				toggleingpos_type.scroll2end_button == m_togglingpos)
			{
				m_togglingpos = toggleingpos_type.toggle_null;
				GlobalTimer.Unregister(new EventHandler(on_slide_tick));
				GlobalTimer.Unregister(new EventHandler(on_startup_tick));
			}
			
			base.OnMouseCaptureChanged (e);
		}

		// 重写基类方法
		protected override void Dispose(bool disposing)
		{
			// Stops any repeat timers and detaches from the host, which restores the host's window
			// procedure when no other bar uses it.
			GlobalTimer.Unregister(new EventHandler(on_slide_tick));
			GlobalTimer.Unregister(new EventHandler(on_startup_tick));

			host = null;

			base.Dispose(disposing);
		}

		// 操纵水平或者垂直滚动条所用到的函数成员			
		/// <summary>
		/// 美化主窗口处理函数，以便可以响应本地可滚动窗口的相关消息
		/// </summary>
		unsafe protected static IntPtr host_wndproc(IntPtr hwnd, int uMsg, IntPtr wParam, IntPtr lParam)
		{
			// Runs for each message of each subclassed host. The original procedure runs first, so
			// the bars read the host's updated scroll and window state when they react afterwards,
			// and its result is what this procedure returns.
			hostproc_scrolls hps;

			// With no entry there is no original procedure to chain to, so the message falls back
			// to DefWindowProc and the miss is logged.
			if(!ms_host_procscrolls_map.TryGetValue(hwnd, out hps))
			{
                IntPtr l_result = win32api_wrapper.DefWindowProc(hwnd, uMsg, wParam, lParam);
				Zenmevio.Client.Utils.ClientLogger.WriteException(new Exception("没有找到滚动条宿主窗口的WndProc"));
				return l_result;
			}

            IntPtr result = win32api_wrapper.CallWindowProc(hps.hostproc, hwnd, uMsg, wParam, lParam);

			switch(uMsg)
			{
				default:
					break;
				// On the host's WM_DESTROY each attached bar disposes itself. Dispose sets host to
				// null, which restores the original procedure and removes the map entry once both
				// slots are empty.
				case win32api_wrapper.WM_DESTROY:
					if(null != hps.hscroll) hps.hscroll.on_host_destroy();
					if(null != hps.vscroll) hps.vscroll.on_host_destroy();
					break;
				case WM_WINDOWPOSCHANGING:
				case win32api_wrapper.WM_WINDOWPOSCHANGED:
                    // For both position messages lParam points at the WINDOWPOS being applied. The
                    // bars are forced visible unless its flags contain SWP_HIDEWINDOW; true makes
                    // on_update_pos skip its own visibility and style checks.
                    win32api_wrapper.WINDOWPOS* pos = (win32api_wrapper.WINDOWPOS*)lParam.ToPointer();
					bool force_visable = !(SWP_HIDEWINDOW == (SWP_HIDEWINDOW & pos->flags));
					if(null != hps.hscroll) hps.hscroll.on_update_pos(force_visable);
					if(null != hps.vscroll) hps.vscroll.on_update_pos(force_visable);
					break;
				// A nonzero wParam means the host is being shown, which forces the bars visible;
				// when it is hidden, false lets on_update_pos read the host's real visibility.
				case WM_SHOWWINDOW:
					if(null != hps.hscroll) hps.hscroll.on_update_pos(IntPtr.Zero != wParam);
					if(null != hps.vscroll) hps.vscroll.on_update_pos(IntPtr.Zero != wParam);
					break;
				// These three re-sync only bars whose sensitive flag is set, so scrolling done by
				// the host itself moves the thumb only on sensitive bars.
				case EM_GETMODIFY:
				case win32api_wrapper.WM_HSCROLL:
				case win32api_wrapper.WM_VSCROLL:
					if(null != hps.hscroll)
					{
						if(hps.hscroll.m_sensitive)
						{
							hps.hscroll.on_update_pos(false);
						}
					}
					if(null != hps.vscroll)
					{
						if(hps.vscroll.m_sensitive)
						{
							hps.vscroll.on_update_pos(false);
						}
					}
					break;
				// Each background erase of the host re-lays out and repaints both bars, so every
				// host repaint is followed by the bars redrawing themselves.
				case WM_ERASEBKGND:
					if(null != hps.hscroll) hps.hscroll.on_update_pos(false);
					if(null != hps.vscroll) hps.vscroll.on_update_pos(false);
					break;
			}

			return result;
		}
		///<summary>
		///改变宿主
		///</summary>
		protected void on_change_host(Control host)
		{
			// Detach from the previous host first: clear this bar's slot in the shared entry and,
			// when the other slot is empty too, put the original window procedure back and drop
			// the entry. This is skipped when the old host's handle is gone or disposed.
			if(null != m_host && m_host.IsHandleCreated && !m_host.IsDisposed)
			{
				if(ms_host_procscrolls_map.ContainsKey(m_host.Handle))
				{
					if(vertical) ms_host_procscrolls_map[m_host.Handle].vscroll = null;
					else ms_host_procscrolls_map[m_host.Handle].hscroll = null;

					if(null == ms_host_procscrolls_map[m_host.Handle].vscroll &&
						null == ms_host_procscrolls_map[m_host.Handle].hscroll)
					{
                        win32api_wrapper.SetWindowLong(m_host.Handle, win32api_wrapper.GWL_WNDPROC, ms_host_procscrolls_map[m_host.Handle].hostproc);
						ms_host_procscrolls_map.Remove(m_host.Handle);
					}
				}

				m_host = null;
			}

			if(null == host) 
				return ;

			// Reading host.Handle creates the host's window if it has none, so the subclassing
			// below has a handle to work with.
			if(IntPtr.Zero != host.Handle)
			{
				if(!ms_host_procscrolls_map.ContainsKey(host.Handle))
				{
					// SetWindowLong installs the static ms_host_wndproc delegate and returns the
					// procedure it replaces, which is stored so host_wndproc can chain to it. A
					// second bar on the same host finds the entry and reuses it rather than
					// subclassing twice.
					ms_host_procscrolls_map[host.Handle] = new hostproc_scrolls(win32api_wrapper.SetWindowLong(host.Handle, win32api_wrapper.GWL_WNDPROC, ms_host_wndproc));
				}
				
				// A host holds at most one bar per direction; attaching another bar of the same
				// direction replaces the first in the slot.
				if(vertical) ms_host_procscrolls_map[host.Handle].vscroll = this;
				else ms_host_procscrolls_map[host.Handle].hscroll = this;

				m_host = host;

				on_update_pos(false);
			}
		}
		///<summary>
		///宿主释放
		///</summary>
		protected void on_host_destroy()
		{
			// Called from host_wndproc on the host's WM_DESTROY; disposing stops the repeat timers
			// and detaches from the host.
			Dispose();
		}
		///<summary>
		///计算滚动条矩形
		///</summary>
		protected void calculate_thumb_rect()
		{
			// Without a live host the previous thumb rectangle and visibility are kept.
			if(null == m_host || IntPtr.Zero == m_host.Handle) return;

			// Starts hidden so each early return below leaves the thumb undrawn and not
			// hit-testable.
			m_thumb_is_visable = false;

			Rectangle rcTunnel;

			if(vertical)
			{
				// The tunnel is the client height minus two button heights, or three with the
				// scroll-to-end button. Unlike painting, H is not shrunk here, so a short bar has
				// no thumb: height 40 with H 17 leaves 6 pixels, but with the extra button 40 - 51
				// is negative and the method returns.
				int H = win32api_wrapper.GetSystemMetrics(win32api_wrapper.SM_CYVSCROLL);
				if(!m_show_scroll2end_arrow)
				{
					int nTunnelHeight = ClientRectangle.Height - 2 * H;

					if(0 >= nTunnelHeight) return;

					rcTunnel = Rectangle.FromLTRB(ClientRectangle.Left, ClientRectangle.Top + H,
											 ClientRectangle.Right, ClientRectangle.Bottom - H);
				}
				else
				{
					int nTunnelHeight = ClientRectangle.Height - 3 * H;

					if(0 >= nTunnelHeight) return;

					rcTunnel = Rectangle.FromLTRB(ClientRectangle.Left, ClientRectangle.Top + H,
						ClientRectangle.Right, ClientRectangle.Bottom - 2 * H);
				}
			}
			else
			{
				int L = win32api_wrapper.GetSystemMetrics(win32api_wrapper.SM_CXHSCROLL);
				int nTunnelWeidth = ClientRectangle.Width - 2 * L;

				if(0 >= nTunnelWeidth) return;

				rcTunnel = Rectangle.FromLTRB(ClientRectangle.Left + L, ClientRectangle.Top, 
					ClientRectangle.Right - L, ClientRectangle.Bottom);
			}

			// 获取滚动条数据
			win32api_wrapper.SCROLLINFO si = new win32api_wrapper.SCROLLINFO();
			// cbSize must hold the structure size, and fMask selects the page, position, track
			// position and range fields for GetScrollInfo to fill.
			si.cbSize = (uint)Marshal.SizeOf(typeof(win32api_wrapper.SCROLLINFO));
			si.fMask = win32api_wrapper.SIF_PAGE | win32api_wrapper.SIF_POS | win32api_wrapper.SIF_TRACKPOS | win32api_wrapper.SIF_RANGE;
            win32api_wrapper.GetScrollInfo(m_host.Handle, vertical ? win32api_wrapper.SB_VERT : win32api_wrapper.SB_HORZ, ref si);

			// When the page ends exactly at nMax, the scroll-to-end button's blinking or lit state
			// is cleared.
			if((long)si.nPage + si.nPos == si.nMax)
			{
				SetScroll2EndState();
			}


			// No range, or a page larger than the range, leaves nothing to scroll and so no thumb.
			// This also keeps nMax - nPage + 1 at 1 or more in the offset divisions below.
			if(0 == si.nMax)
			{
				m_thumb_is_visable = false;
			}
			else if((long)si.nMax < (long)si.nPage)
			{
				m_thumb_is_visable = false;
			}
			else
			{
				if(vertical)
				{
					// The thumb length is the page's share of the nMax + 1 range. Example: nPage
					// 20, nMax 99 and a 200-pixel tunnel give 20 / 100 * 200 = 40.
					int nThumbHeight = (int)(((double)si.nPage / (si.nMax + 1)) * rcTunnel.Height);
					if(nThumbHeight < m_min_thumb_size) 
					{
						// A short thumb grows to m_min_thumb_size, or to the whole tunnel when the
						// tunnel is shorter than that.
						nThumbHeight = rcTunnel.Height < m_min_thumb_size ? rcTunnel.Height : m_min_thumb_size;
					};
					// Positions 0 through nMax - nPage + 1 are spread over the tunnel length left
					// after the thumb. Continuing the example, nPos 40 gives 40 / 80 * 160 = 80,
					// so the thumb spans tunnel top + 80 to + 121, one pixel taller than
					// nThumbHeight.
					int nOffset = (int)(((double)si.nPos / (si.nMax - si.nPage + 1)) * (rcTunnel.Height - nThumbHeight));
					m_thumb_rect = Rectangle.FromLTRB(rcTunnel.Left, rcTunnel.Top + nOffset,
						rcTunnel.Right, rcTunnel.Top + nOffset + nThumbHeight + 1);
					m_thumb_is_visable = true;
				}
				else
				{
					// Same proportions as the vertical case, along the width, without the extra
					// pixel.
					int nThumbWeidth = (int)(((double)si.nPage / (si.nMax + 1)) * rcTunnel.Width);
					if(nThumbWeidth < m_min_thumb_size)
					{
						nThumbWeidth = rcTunnel.Width < m_min_thumb_size ? rcTunnel.Width : m_min_thumb_size;
					};
					int nOffset = (int)(((double)si.nPos / (si.nMax - si.nPage + 1) ) * (rcTunnel.Width - nThumbWeidth));
					m_thumb_rect = Rectangle.FromLTRB(rcTunnel.Left + nOffset, rcTunnel.Top,
						rcTunnel.Left + nOffset + nThumbWeidth, rcTunnel.Bottom);
					m_thumb_is_visable = true;
				}
			}
		}
		///<summary>
		///计算箭头矩形
		///</summary>
		protected void calculate_arrows_rect(ref Rectangle rcPrevArrow, ref Rectangle rcBackArrow, ref Rectangle rcScroll2End)
		{
			// Fills the hit rectangles in client coordinates. rcScroll2End is set only for a
			// vertical bar with the button shown; otherwise it keeps the caller's value, which
			// each caller here passes as an empty rectangle containing no point.
			if(vertical)
			{
                int H = win32api_wrapper.GetSystemMetrics(win32api_wrapper.SM_CYVSCROLL);
				if(!m_show_scroll2end_arrow)
				{
					// Buttons shrink to share the height equally when they cannot fit at full
					// size. Example: SM_CYVSCROLL 17 and height 30 give H 15; with three buttons
					// and height 40, H becomes 13.
					if(H * 2 > ClientRectangle.Height) 
					{
						H =  ClientRectangle.Height / 2;
					}
				}
				else
				{
					if(H * 3 > ClientRectangle.Height)
					{
						H = ClientRectangle.Height / 3;
					}
				}

				rcPrevArrow = Rectangle.FromLTRB(ClientRectangle.Left, ClientRectangle.Top, ClientRectangle.Right, ClientRectangle.Top + H);
				if(!m_show_scroll2end_arrow)
				{
					rcBackArrow = Rectangle.FromLTRB(ClientRectangle.Left, ClientRectangle.Bottom - H, ClientRectangle.Right, ClientRectangle.Bottom);
				}
				else
				{
					rcScroll2End = Rectangle.FromLTRB(ClientRectangle.Left, ClientRectangle.Bottom - H, ClientRectangle.Right, ClientRectangle.Bottom);
					// The down arrow sits one slot above the bottom button, raised by one more
					// pixel.
					rcBackArrow = Rectangle.FromLTRB(ClientRectangle.Left, ClientRectangle.Bottom - H * 2 - 1, ClientRectangle.Right, ClientRectangle.Bottom - H - 1);
				}
				
			}
			else
			{
                int W = win32api_wrapper.GetSystemMetrics(win32api_wrapper.SM_CXHTHUMB);
				if(2 * W > ClientRectangle.Width)
				{ 
					W = ClientRectangle.Width / 2;
				}
				rcPrevArrow = Rectangle.FromLTRB(ClientRectangle.Left, ClientRectangle.Top, ClientRectangle.Left + W, ClientRectangle.Bottom);
				rcBackArrow = Rectangle.FromLTRB(ClientRectangle.Right - W, ClientRectangle.Top, ClientRectangle.Right, ClientRectangle.Bottom);
			}
		}

		/// <summary>
		/// 更新位置
		/// </summary>
		protected void on_update_pos(bool fForceVisable)
		{
			// Lays the bar out from the host's window geometry. With fForceVisable true the host
			// counts as visible and as having both scroll styles, whatever IsWindowVisible and its
			// style bits say. Any failing Win32 query returns early and leaves position and
			// visibility as they were.
			if(null == m_host) return;

            // 获取窗口矩形
            win32api_wrapper.RECT WindowRect = new win32api_wrapper.RECT();
            if (!win32api_wrapper.GetWindowRect(m_host.Handle, ref WindowRect)) return;

            // 获取客户矩形
            win32api_wrapper.RECT ClientRect = new win32api_wrapper.RECT();
            if (!win32api_wrapper.GetClientRect(m_host.Handle, ref ClientRect)) return;

            // The window corners are converted to the client coordinates of the host's parent
            // window, which is the frame Location is then set in.
            win32api_wrapper.POINT Point1 = new win32api_wrapper.POINT();
            Point1.x = WindowRect.left;
            Point1.y = WindowRect.top;
            if (!win32api_wrapper.ScreenToClient(win32api_wrapper.GetParent(m_host.Handle), ref Point1)) return;

            win32api_wrapper.POINT Point2 = new win32api_wrapper.POINT();
            Point2.x = WindowRect.right;
            Point2.y = WindowRect.bottom;
            if (!win32api_wrapper.ScreenToClient(win32api_wrapper.GetParent(m_host.Handle), ref Point2)) return;

            // WS_VSCROLL and WS_HSCROLL in the style tell whether the host shows its own bars;
            // WS_EX_LEFTSCROLLBAR in the extended style puts the vertical one on the left.
            int gwl_style = (int)win32api_wrapper.GetWindowLong(m_host.Handle, win32api_wrapper.GWL_STYLE);
            int gwl_exstyle = (int)win32api_wrapper.GetWindowLong(m_host.Handle, win32api_wrapper.GWL_EXSTYLE);

            bool is_visable = fForceVisable ? true : win32api_wrapper.IsWindowVisible(m_host.Handle);
            int vertical_width = win32api_wrapper.GetSystemMetrics(win32api_wrapper.SM_CXVSCROLL);
            int horizonatl_height = win32api_wrapper.GetSystemMetrics(win32api_wrapper.SM_CYHSCROLL);

            if (vertical)
            {
                bool has_showv = fForceVisable ? true : win32api_wrapper.WS_VSCROLL == (win32api_wrapper.WS_VSCROLL & gwl_style);
                bool has_show_bottom_btn = fForceVisable ? true : win32api_wrapper.WS_HSCROLL == (win32api_wrapper.WS_HSCROLL & gwl_style);

                // A vertical bar shows only while the host shows its own vertical scroll bar,
                // which this control then covers.
                if (is_visable && !has_showv)
                {
                    is_visable = false;
                }

                Point point = new Point();
                Size size = new Size();

                if (is_visable)
                {
                    if (m_cover_host)
                    {
                        // The window width beyond the client area is the native bar plus two equal
                        // borders, so halving what remains after removing the bar gives one
                        // border. Example: window 120, client 99 and bar 17 give (120 - 17 - 99) /
                        // 2 = 2, so a right-side bar starts at the right edge - 17 - 2.
                        bool left_scrollbar = win32api_wrapper.WS_EX_LEFTSCROLLBAR == (win32api_wrapper.WS_EX_LEFTSCROLLBAR & gwl_exstyle);

                        if (left_scrollbar)
                        {
                            point.X = Point1.x + (WindowRect.right - WindowRect.left - vertical_width - (ClientRect.right - ClientRect.left)) / 2;
                        }
                        else
                        {
                            point.X = Point2.x - vertical_width - (WindowRect.right - WindowRect.left - vertical_width -
                                (ClientRect.right - ClientRect.left)) / 2;
                        }

                        // With a horizontal bar present, its height is removed before halving the
                        // vertical slack. Example: window height 100, client 96 and bar 17 give
                        // (100 - 17 - 96) / 2 = -6, above the window top, so half the bar height,
                        // 8, is added to reach top + 2.
                        if (has_show_bottom_btn)
                        {
                            point.Y = Point1.y + (WindowRect.bottom - WindowRect.top -
                                horizonatl_height - (ClientRect.bottom - ClientRect.top)) / 2;
                            if (point.Y < Point1.y)
                            {
                                point.Y += horizonatl_height / 2;
                            }
                        }
                        else
                        {
                            point.Y = Point1.y + (WindowRect.bottom - WindowRect.top -
                                (ClientRect.bottom - ClientRect.top)) / 2;
                        }

                        size.Width = vertical_width;
                        // Stylized mode stretches the bar up to the top of the parent's client
                        // area: the height grows by point.Y and the top moves to 0, keeping the
                        // bottom edge in place.
                        if (m_stylized_mode)
                        {
                            size.Height = ClientRect.bottom - ClientRect.top + point.Y;
                            point.Y = 0;
                        }
                        else
                        {
                            size.Height = ClientRect.bottom - ClientRect.top;
                        }
                        // A window no wider than client plus one bar has no room where a native
                        // bar would be, so the bar hides.
                        if (WindowRect.right - WindowRect.left < vertical_width + ClientRect.right - ClientRect.left)
                        {
                            is_visable = false;
                        }
                    }
                    else
                    {
                        // Not covering: the bar sits just outside the host window on its
                        // scroll-bar side, as tall as the whole window.
                        if (win32api_wrapper.WS_EX_LEFTSCROLLBAR == (win32api_wrapper.WS_EX_LEFTSCROLLBAR & gwl_exstyle))
                        {
                            point.X = Point1.x - vertical_width;
                        }
                        else
                        {
                            point.X = Point2.x;
                        }

                        point.Y = Point1.y;
                        size.Width = vertical_width;
                        size.Height = WindowRect.bottom - WindowRect.top;
                    }
                }

                // A buddy-tree bar that is not hooked stays visible whatever the host's state;
                // every other bar follows is_visable.
                if (for_buddytree)
                {
                    if (m_hook_host)
                    {
                        Visible = is_visable;
                    }
                    else
                    {
                        Visible = true;
                    }
                }
                else
                {
                    Visible = is_visable;
                }

                if (is_visable)
                {
                    // Bounds are set and the bar raised above its siblings only when shown; a
                    // hidden bar keeps its old bounds.
                    Location = point;
                    Size = size;

                    BringToFront();

                    // Only a hooked bar takes its thumb from the host's scroll info; otherwise
                    // m_thumb_rect and m_thumb_is_visable are left unchanged here.
                    if (m_hook_host)
                    {
                        calculate_thumb_rect();
                    }

                    do_paint();
                }
            }
            else
            {
                bool has_style_showv = fForceVisable ? true : win32api_wrapper.WS_VSCROLL == (win32api_wrapper.WS_VSCROLL & gwl_style);
                bool has_style_showh = fForceVisable ? true : win32api_wrapper.WS_HSCROLL == (win32api_wrapper.WS_HSCROLL & gwl_style);

                // A horizontal bar needs the host's WS_HSCROLL style, mirroring the vertical case.
                if (is_visable && !has_style_showh)
                {
                    is_visable = false;
                }

                Point point = new Point();
                Size size = new Size();

                if (is_visable)
                {
                    if (m_cover_host)
                    {
                        bool left_scrollbar = win32api_wrapper.WS_EX_LEFTSCROLLBAR == (win32api_wrapper.WS_EX_LEFTSCROLLBAR & gwl_exstyle);
                        // When the host also has a vertical bar, it is part of the width slack and
                        // is removed before halving. On a left-side layout the bar starts past it
                        // by horizonatl_height; otherwise a start left of the window edge is
                        // pushed right by half that height.
                        if (has_style_showv)
                        {
                            if (left_scrollbar)
                            {
                                point.X = Point1.x +
                                    (WindowRect.right - WindowRect.left - (ClientRect.right - ClientRect.left) - horizonatl_height) / 2 + horizonatl_height;
                            }
                            else
                            {
                                point.X = Point1.x + (WindowRect.right - WindowRect.left - (ClientRect.right - ClientRect.left) - horizonatl_height) / 2;
                                if (point.X < Point1.x)
                                {
                                    point.X += horizonatl_height / 2;
                                }
                            }
                        }
                        else
                        {
                            point.X = Point1.x + (WindowRect.right - WindowRect.left - (ClientRect.right - ClientRect.left)) / 2;
                        }

                        // The bar sits one border above the bottom edge, the border being half the
                        // height slack after removing the bar. Example: window 100, client 79 and
                        // bar 17 give Y = bottom - 17 - 2.
                        point.Y = Point2.y - horizonatl_height -
                            (WindowRect.bottom - WindowRect.top - (ClientRect.bottom - ClientRect.top) - horizonatl_height) / 2;

                        // Stylized mode stretches the bar left to x 0 of the parent's client area,
                        // keeping its right end in place.
                        if (m_stylized_mode)
                        {
                            size.Width = ClientRect.right - ClientRect.left + point.X;
                            point.X = 0;                            
                        }
                        else
                        {
                            size.Width = ClientRect.right - ClientRect.left;
                        }

                        size.Height = horizonatl_height;

                        // A window no taller than client plus one bar leaves no room, so the bar
                        // hides.
                        if (WindowRect.bottom - WindowRect.top < horizonatl_height + ClientRect.bottom - ClientRect.top)
                        {
                            is_visable = false;
                        }
                    }
                    else
                    {
                        // Not covering: directly below the host window, as wide as the window.
                        point.X = Point1.x;
                        point.Y = Point2.y;
                        size.Width = WindowRect.right - WindowRect.left;
                        size.Height = horizonatl_height;
                    }
                }

                if (for_buddytree)
                {
                    if (m_hook_host)
                    {
                        Visible = is_visable;
                    }
                    else
                    {
                        Visible = true;
                    }
                }
                else
                {
                    Visible = is_visable;
                }

                if (is_visable)
                {
                    Location = point;
                    Size = size;

                    BringToFront();

                    if (m_hook_host)
                    {
                        calculate_thumb_rect();
                    }

                    do_paint();
                }
            }
		}

		/// <summary>
		/// One step toward the start for a press on the first arrow. A hooked bar sends SB_LINEUP
		/// or SB_LINELEFT to the host; an unhooked one calls on_click_prev_button. Without a live
		/// host neither happens.
		/// </summary>
		protected void click_prev_button()
		{
			if(null == m_host || IntPtr.Zero == m_host.Handle) return;

			if(!m_hook_host)
			{
				on_click_prev_button();
				return ;
			}

			if(vertical)
			{
                win32api_wrapper.SendMessage(m_host.Handle, win32api_wrapper.WM_VSCROLL, new IntPtr(win32api_wrapper.SB_LINEUP), IntPtr.Zero);
			}
			else
			{
                win32api_wrapper.SendMessage(m_host.Handle, win32api_wrapper.WM_HSCROLL, new IntPtr(win32api_wrapper.SB_LINELEFT), IntPtr.Zero);
			}
		}

		/// <summary>
		/// Mirror of click_prev_button toward the end, using SB_LINEDOWN, SB_LINERIGHT or
		/// on_click_back_button.
		/// </summary>
		protected void click_back_button()
		{
			if(null == m_host || IntPtr.Zero == m_host.Handle) return;

			if(!m_hook_host)
			{
				on_click_back_button();
				return ;
			}

			if(vertical)
			{
                win32api_wrapper.SendMessage(m_host.Handle, win32api_wrapper.WM_VSCROLL, new IntPtr(win32api_wrapper.SB_LINEDOWN), IntPtr.Zero);
			}
			else
			{
                win32api_wrapper.SendMessage(m_host.Handle, win32api_wrapper.WM_HSCROLL, new IntPtr(win32api_wrapper.SB_LINERIGHT), IntPtr.Zero);
			}
		}
		/// <summary>
		/// 滚动到末尾
		/// </summary>
		protected void click_scroll2end_button()
		{
			if(null == m_host || IntPtr.Zero == m_host.Handle) return;

			if(!m_hook_host)
			{
				on_click_scroll2end_button();
				return ;
			}

			// Only a vertical bar has a hooked scroll-to-end action: SB_BOTTOM goes to the host
			// and the button's lit state is cleared at once. A hooked horizontal bar does nothing.
			if(vertical)
			{
				win32api_wrapper.SendMessage(m_host.Handle, win32api_wrapper.WM_VSCROLL, new IntPtr(win32api_wrapper.SB_BOTTOM), IntPtr.Zero);
                SetScroll2EndState();
            }
		}
		///<summary>
		///点击隧道
		///</summary>
		protected void click_tunnel(Point pt)
		{
			if(null == m_host || IntPtr.Zero == m_host.Handle) return;

			// An unhooked bar has no tunnel action and no callback for it.
			if(!m_hook_host)
			{
				return ;
			}

			// A point above or left of the thumb pages back, and one below or right pages forward.
			// A point within the thumb's span sends nothing, which is what stops a held tunnel
			// press once the thumb reaches the cursor.
			if(vertical)
			{
				if(pt.Y < m_thumb_rect.Top)
				{
                    win32api_wrapper.SendMessage(m_host.Handle, win32api_wrapper.WM_VSCROLL, new IntPtr(win32api_wrapper.SB_PAGEUP), IntPtr.Zero);
				}
				else if(pt.Y > m_thumb_rect.Bottom)
				{
                    win32api_wrapper.SendMessage(m_host.Handle, win32api_wrapper.WM_VSCROLL, new IntPtr(win32api_wrapper.SB_PAGEDOWN), IntPtr.Zero);
				}
			}
			else
			{
				if(pt.X < m_thumb_rect.Left)
				{
                    win32api_wrapper.SendMessage(m_host.Handle, win32api_wrapper.WM_HSCROLL, new IntPtr(win32api_wrapper.SB_PAGELEFT), IntPtr.Zero);
				}
				else if(pt.X > m_thumb_rect.Right)
				{
                    win32api_wrapper.SendMessage(m_host.Handle, win32api_wrapper.WM_HSCROLL, new IntPtr(win32api_wrapper.SB_PAGERIGHT), IntPtr.Zero);
				}
			}
		}

		/// <summary>
		/// Turns the mouse point into a new scroll position and pushes it to the host. It runs on
		/// each move while the thumb is held and once more on release; only a hooked bar does
		/// anything.
		/// </summary>
		protected void on_drag_thumb(Point pt)
		{
			if(null == m_host || IntPtr.Zero == m_host.Handle) return;

			// Holds the scroll request code placed in the low word of wParam: SB_THUMBTRACK for
			// pane bars, SB_THUMBPOSITION for others.
			uint fMask = m_for_pane ? win32api_wrapper.SB_THUMBTRACK : win32api_wrapper.SB_THUMBPOSITION;
			
			// 移动当前位置
			if(m_hook_host)
			{
                win32api_wrapper.SCROLLINFO si = new win32api_wrapper.SCROLLINFO();
				si.cbSize = (uint)Marshal.SizeOf(typeof(win32api_wrapper.SCROLLINFO));
				si.fMask = win32api_wrapper.SIF_PAGE | win32api_wrapper.SIF_POS | win32api_wrapper.SIF_TRACKPOS | win32api_wrapper.SIF_RANGE;
                win32api_wrapper.GetScrollInfo(m_host.Handle,vertical ? win32api_wrapper.SB_VERT : win32api_wrapper.SB_HORZ , ref si);

				// No range, or a page covering the whole range, leaves nothing to drag.
				if(si.nMax < 0 || si.nMax < si.nPage) return ;
				
				Rectangle rcPrevArrow = new Rectangle(), rcBackArrow = new Rectangle(), rcScroll2End = new Rectangle();

				calculate_arrows_rect(ref rcPrevArrow, ref rcBackArrow, ref rcScroll2End);

				if(vertical)
				{
					// The distance the thumb can travel: client height minus the buttons and the
					// thumb. rcScroll2End is empty unless that button exists, so it adds 0
					// otherwise. Example: height 250, two 17-pixel arrows and a 41-pixel thumb
					// give 175.
					int nTunnelHeight = ClientRectangle.Height - rcPrevArrow.Height - rcBackArrow.Height - rcScroll2End.Height -
						m_thumb_rect.Height;
					if(nTunnelHeight > 0)
					{
						// How far the cursor has moved, measured from the current thumb top plus
						// the grab offset, so the grabbed point stays under the cursor.
						int nThumbOffset = pt.Y - (m_thumb_rect.Top + m_last_hit_thumb_pos);

						// Pixels scale to positions by range over travel. With the numbers above
						// and nMax - nPage + 1 = 80, a 35-pixel move adds 35 * 80 / 175 = 16 to
						// nPos.
						int nPos = si.nPos + (int)((double)nThumbOffset * (double)(si.nMax - si.nPage + 1) / nTunnelHeight);

						// Clamped to 0 through nMax - nPage + 1, the last position at which a full
						// page still fits.
						if(0 > nPos) nPos = 0;
						else if(nPos > si.nMax - si.nPage + 1) nPos = ((int)(si.nMax - si.nPage + 1));
						
						// The position goes in the high word of wParam and the request code in the
						// low word. The host's subclassed procedure sees this message, and a
						// sensitive bar then recomputes m_thumb_rect, which the next move's offset
						// is measured from.
						int thumb_pos_high_flag = nPos << 16;
                        win32api_wrapper.SendMessage(m_host.Handle, win32api_wrapper.WM_VSCROLL, new IntPtr(thumb_pos_high_flag + fMask), IntPtr.Zero);
                        // SetScrollPos also stores the position in the host's own scroll bar and
                        // redraws it.
                        win32api_wrapper.SetScrollPos(m_host.Handle, win32api_wrapper.SB_VERT, nPos, true);
					}
				}
				else
				{
					// Horizontal travel leaves out rcScroll2End, which is never set for a
					// horizontal bar.
					int nTunnelWeidth = ClientRectangle.Width - rcPrevArrow.Width - rcBackArrow.Width - m_thumb_rect.Width;
					if(nTunnelWeidth > 0)
					{
						int nThumbOffset = pt.X - (m_thumb_rect.Left + m_last_hit_thumb_pos);

						int nPos = si.nPos + (int)((double)nThumbOffset * (double)(si.nMax - si.nPage + 1) / nTunnelWeidth);

						if(0 > nPos) nPos = 0;
						else if(nPos > si.nMax - si.nPage + 1) nPos = ((int)(si.nMax - si.nPage + 1));

						int thumb_pos_high_flag = nPos << 16;
                        win32api_wrapper.SendMessage(m_host.Handle, win32api_wrapper.WM_HSCROLL, new IntPtr(thumb_pos_high_flag + fMask), IntPtr.Zero);
                        win32api_wrapper.SetScrollPos(m_host.Handle, win32api_wrapper.SB_HORZ, nPos, true);
					}
				}
			}
		}

		/// <summary>
		/// Sends SB_ENDSCROLL to a hooked host to finish a thumb drag, or a tunnel press on a
		/// buddy-tree bar; the point is not used.
		/// </summary>
		protected void on_end_drag_thumb(Point pt)
		{
			if(null == m_host || IntPtr.Zero == m_host.Handle) return;

			if(m_hook_host)
			{
				if(vertical)
				{
					win32api_wrapper.SendMessage(m_host.Handle, win32api_wrapper.WM_VSCROLL, new IntPtr(win32api_wrapper.SB_ENDSCROLL), IntPtr.Zero);
				}
				else
				{
					win32api_wrapper.SendMessage(m_host.Handle, win32api_wrapper.WM_HSCROLL, new IntPtr(win32api_wrapper.SB_ENDSCROLL), IntPtr.Zero);
				}
			}
		}

		///<summary>
		///滑动的第一时刻事件处理
		///</summary>
		protected void on_startup_tick(object sender, EventArgs args)
		{
			// The first tick after a press only swaps timers, from the ms_statup_interval delay to
			// repeats every ms_slide_interval: a held press takes one step, pauses, then repeats.
			GlobalTimer.Unregister(new EventHandler(on_startup_tick));
			GlobalTimer.Register(new EventHandler(on_slide_tick), this, ms_slide_interval);
		}
		///<summary>
		///滑动事件处理
		///</summary>
		protected void on_slide_tick(object sender, EventArgs args)
		{
			if(null == m_host || IntPtr.Zero == m_host.Handle) return;


			// Positions with no repeat, including toggle_null after a release, unregister the
			// timer.
			switch(m_togglingpos)
			{
				default:
					GlobalTimer.Unregister(new EventHandler(on_slide_tick));
					break;
				case toggleingpos_type.prev_button:
					if(m_hook_host)
					{
						if(vertical)
						{
                            win32api_wrapper.SendMessage(m_host.Handle, win32api_wrapper.WM_VSCROLL, new IntPtr(win32api_wrapper.SB_LINEUP), IntPtr.Zero);
						}
						else
						{
                            win32api_wrapper.SendMessage(m_host.Handle, win32api_wrapper.WM_HSCROLL, new IntPtr(win32api_wrapper.SB_LINELEFT), IntPtr.Zero);
						}
					}
					else
					{
						// Unhooked bars repeat through on_scroll_line_prev, a different callback
						// from the first click's on_click_prev_button.
						on_scroll_line_prev();
					}
					break;
				case toggleingpos_type.back_button:
					if(m_hook_host)
					{
						if(vertical)
						{
                            win32api_wrapper.SendMessage(m_host.Handle, win32api_wrapper.WM_VSCROLL, new IntPtr(win32api_wrapper.SB_LINEDOWN), IntPtr.Zero);
						}
						else
						{
                            win32api_wrapper.SendMessage(m_host.Handle, win32api_wrapper.WM_HSCROLL, new IntPtr(win32api_wrapper.SB_LINERIGHT), IntPtr.Zero);
						}
					}
					else
					{
						on_scroll_line_back();
					}
					break;
				case toggleingpos_type.tunnel:
					// The tunnel repeats from the cursor's current position, so the paging
					// direction follows the cursor if it moves while the button is held.
					click_tunnel(this.PointToClient(Control.MousePosition));
					break;
			}
		}

		/// <summary>
		/// Callbacks for an unhooked bar: the first click on each button, and the repeated steps
		/// while an arrow is held.
		/// </summary>
		protected abstract void on_click_prev_button();
		protected abstract void on_click_back_button();
		protected abstract void on_click_scroll2end_button();
		protected abstract void on_scroll_line_prev();
		protected abstract void on_scroll_line_back();
		/// <summary>
		/// Each subclass fixes the direction; layout, hit-testing and the scroll messages chosen in
		/// this class all branch on it.
		/// </summary>
		public abstract bool vertical { get; }

		#region 滚动条底部按钮特效
		/// <summary>
		/// Starts blinking the scroll-to-end button and does nothing when the button is not shown.
		/// Resetting flickerAmount restarts the count of flips.
		/// </summary>
		public void FlickerScroll2EndButton()
		{
			if(m_show_scroll2end_arrow)
			{
				flickerAmount = 0;
				// Registered without the owner control argument that the repeat timers pass.
				GlobalTimer.Register(new EventHandler(Flicker_Tick), 5);
			}
		}
		/// <summary>
		/// Each tick flips the button between Inactive and HotLight through the guarded setter and
		/// repaints. Starting from Inactive, ten flips end Inactive; the next tick then lights the
		/// button directly through the field, sets hasUnReadedInfo so hover no longer changes it,
		/// and stops the timer.
		/// </summary>
		private void Flicker_Tick(object sender, EventArgs e)
		{
			if(m_show_scroll2end_arrow)
			{
				if (flickerAmount < maxFlickerAmount)
				{
					// If hasUnReadedInfo is still set from an earlier blink, the setter ignores
					// these flips and the button just stays lit.
					Scroll2End_Arrow_State = (Scroll2End_Arrow_State == DrawItemState.Inactive) ? DrawItemState.HotLight : DrawItemState.Inactive;
					do_paint();
					flickerAmount++;
					return;
				}
				else
				{
                    hasUnReadedInfo = true;
					m_scroll2end_arrow_state = DrawItemState.HotLight;
					do_paint();
					GlobalTimer.Unregister(new EventHandler(Flicker_Tick));
				}
			}
		}
        /// <summary>
        /// 请不要这样使用，这种函数存在语义问题。
        /// </summary>
        public bool AlreadyScroll2End
        {
            get {
                // Reads the host's scroll info and reports true once page plus position reaches
                // nMax. Example: nPage 20 and nMax 99 report true from nPos 79. Used during thumb
                // drags to clear the scroll-to-end state.
                win32api_wrapper.SCROLLINFO si = new win32api_wrapper.SCROLLINFO();
                si.cbSize = (uint)Marshal.SizeOf(typeof(win32api_wrapper.SCROLLINFO));
                si.fMask = win32api_wrapper.SIF_PAGE | win32api_wrapper.SIF_POS | win32api_wrapper.SIF_TRACKPOS | win32api_wrapper.SIF_RANGE;
                win32api_wrapper.GetScrollInfo(m_host.Handle, vertical ? win32api_wrapper.SB_VERT : win32api_wrapper.SB_HORZ, ref si);

                if (si.nPage + si.nPos >= si.nMax)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Clears the unread signal: stops blinking, sets the counter to its maximum, drops
        /// hasUnReadedInfo so the setter works again, and repaints with the button inactive. Called
        /// when calculate_thumb_rect, a thumb drag or a scroll-to-end click finds the content at
        /// its end.
        /// </summary>
        private void SetScroll2EndState()
        {
            GlobalTimer.Unregister(new EventHandler(Flicker_Tick));
            flickerAmount = maxFlickerAmount;
            hasUnReadedInfo = false;
            m_scroll2end_arrow_state = DrawItemState.Inactive;
            do_paint();
        }
		#endregion
	}
}
