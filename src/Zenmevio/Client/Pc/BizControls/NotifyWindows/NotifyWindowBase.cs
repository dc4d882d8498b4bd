/*
 * Animates a popup in and out with a WinForms timer that drives four states: Hidden, Appearing,
 * Visible and Disappearing. Notify places the window, turns the show and hide durations into a
 * tick interval and a pixel step, and then starts or restarts the cycle depending on the current
 * state. Each OnTimer tick grows the window, waits out the stay time or shrinks it. Hide ends the
 * cycle by raising PopupHide and closing the form. Mouse enter and leave set isMouseOverPopup,
 * which the timer reads to hold the popup or show it again.
 */
namespace Zenmevio.Client.Pc.BizControls.NotifyWindows {
	#region using
	
	using System;
	using System.Windows.Forms;
	using System.Drawing;
	using Zenmevio.Client.Pc.Controls;
    using Zenmevio.Client.Pc.Theme;
	using Zenmevio.Client.Resource;
	using Zenmevio.Client.Utils.Win32;
    using Zenmevio.Client.Utils.sensmon;
    using System.Threading;
	
	#endregion
	
	[System.Runtime.InteropServices.ComVisible(true)]
		public abstract class NotifyWindowBase : Zenmevio.Client.Pc.Controls.PopupWindow
	{
		protected Rectangle workAreaRectangle;
		protected PopupStates popupState;
		protected int showEvents;
		protected int hideEvents;
		protected int visibleEvents;
		protected int incrementShow;
		protected int incrementHide;
		protected bool isMouseOverPopup;
		protected PopupDirection direction;
		protected Point startPosition;
		
		/// <summary>
		/// 动作定时器
		/// </summary>
		protected System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
		/// <summary>
		/// 显示动画时间
		/// </summary>
		protected int timeToShow = 500;
		/// <summary>
		/// 消失动画时间
		/// </summary>
		protected int timeToHide = 500;
		/// <summary>
		/// 停留时间
		/// </summary>
		protected int timeToStay = 3000;
		/// <summary>
		/// 窗体实际宽度
		/// </summary>
		protected int realWidth = 201;
		/// <summary>
		/// 窗体实际高度
		/// </summary>
		protected int realHeight = 116;
		/// <summary>
		/// 鼠标移上时是否保持显示状态
		/// </summary>
		protected bool keepVisibleOnMouseOver = true;
		/// <summary>
		/// 鼠标移上时是否重新出现
		/// </summary>
		protected bool reShowOnMouseOver = true;
		
		/// <summary>
		/// Raised by Hide after the state has become Hidden and before the form closes.
		/// </summary>
		public event EventHandler PopupHide;		
		
		public NotifyWindowBase()
		{			
			// The timer ticks from construction at its default interval. popupState starts as
			// Hidden, which OnTimer ignores, so nothing moves until Notify is called.
			timer.Enabled = true;
			timer.Tick += new EventHandler(OnTimer);
			
            this.Icon = ZenmevioIcons.Logo;
		}
		
		public PopupStates TaskbarState {
			get {
				return popupState;
			}
		}
		/// <summary>
		/// 鼠标移上时是否保持显示状态
		/// </summary>
		public bool KeepVisibleOnMousOver {
			get {
				return keepVisibleOnMouseOver;
			}
			set {
				keepVisibleOnMouseOver = value;
			}
		}
		/// <summary>
		/// 鼠标移上时是否重新出现
		/// </summary>
		public bool ReShowOnMouseOver {
			get {
				return reShowOnMouseOver;
			}
			set {
				reShowOnMouseOver = value;
			}
		}
		/// <summary>
		/// 显示动画时间
		/// </summary>
		public int TimeToShow {
			get {
				return timeToShow;
			}
			set {
				timeToShow = value;
			}
		}
		
		/// <summary>
		/// 停留时间
		/// </summary>
		public int TimeToStay {
			get {
				return timeToStay;
			}
			set {
				timeToStay = value;
			}
		}
		
		/// <summary>
		/// 消失动画时间
		/// </summary>
		public int TimeToHide {
			get {
				return timeToHide;
			}
			set {
				timeToHide = value;
			}
		}
		
		/// <summary>
		/// 窗体实际宽度
		/// </summary>
		public int RealWidth {
			get {
				return realWidth;
			}
			set {
				realWidth = value;
			}
		}
		
		/// <summary>
		/// 窗体实际高度
		/// </summary>
		public int RealHeight {
			get {
				return realHeight;
			}
			set {
				realHeight = value;
			}
		}
		
		public void Notify(Point startPosition, PopupDirection direction)
		{
            // When the check on this handle does not report full screen, the window is placed
            // topmost (hWnd -1) at the start point as a 1 by 1 pixel window and shown without
            // taking focus. The animation setup below runs in either case.
            if(!sensmon.is_fullscreen(this.Handle))
            {
                NativeMethods.SetWindowPos(this.Handle, -1, startPosition.X, startPosition.Y, 1, 1, (uint)WindowPos.SWP_NOACTIVATE);
                NativeMethods.ShowWindow(this.Handle, (int)NativeMethods.WindowShowStyle.ShowNormalNoActivate);
            }
			
			this.startPosition = startPosition;
			this.direction = direction;
			
			workAreaRectangle = Screen.GetWorkingArea(workAreaRectangle);
			
			this.visibleEvents = this.timeToStay;
			int steps;
			// The step count is capped by the height, so each step moves at least one pixel. For
			// example, timeToShow 500 and RealHeight 116 give steps = min(50, 116) = 50, a 10 ms
			// interval and 116 / 50 = 2 px per tick. At 10 ms or less, the window opens to full
			// height in one tick.
			if(this.timeToShow > 10) {
				steps = Math.Min(this.timeToShow / 10, this.RealHeight);
				this.showEvents = this.timeToShow / steps;
				this.incrementShow = this.RealHeight / steps;
			} else {
				this.showEvents = 10;
				this.incrementShow = this.RealHeight;
			}
			// Same calculation for closing, based on timeToHide.
			if(this.timeToHide > 10) {
				steps = Math.Min(this.timeToHide / 10, this.RealHeight);
				this.hideEvents = this.timeToHide / steps;
				this.incrementHide = this.RealHeight / steps;
			} else {
				this.hideEvents = 10;
				this.incrementHide = this.RealHeight;
			}
			switch(this.popupState)
			{
				// Starts at zero height at the start point and enters Appearing with the show
				// interval.
				case PopupStates.Hidden:
					MoveWindow(startPosition.X, startPosition.Y, this.RealWidth, 0);
					ShowWindow(false);
					this.popupState = PopupStates.Appearing;					
					this.timer.Interval = this.showEvents;
					this.timer.Start();
					break;
					
				case PopupStates.Appearing:
					this.Refresh();
					break;
					
				// Restarting the timer with the stay interval means a repeated notification
				// extends the visible time.
				case PopupStates.Visible:
					this.timer.Stop();
					this.timer.Interval = this.visibleEvents;
					this.timer.Start();
					this.Refresh();
					break;
					
				// Cancels the hide: the window snaps back to full size and restarts its stay time.
				// It sits below startPosition.Y when opening downward and above it otherwise;
				// start Y 800 and height 116 give top 684.
				case PopupStates.Disappearing:
					this.timer.Stop();
					this.popupState = PopupStates.Visible;
					int top = direction == PopupDirection.Down ? startPosition.Y : startPosition.Y - this.RealHeight;
					MoveWindow(startPosition.X, top, this.RealWidth, this.RealHeight);
					
					this.timer.Interval = this.visibleEvents;
					this.timer.Start();
					this.Refresh();
					break;
			}
		}		
		
		/// <summary>
		/// Does nothing when the popup is already Hidden. The state becomes Hidden before PopupHide
		/// is raised, so a Hide called from a handler returns at once. Exceptions from handlers and
		/// Close are swallowed.
		/// </summary>
		public void Hide() {
			try {
				if(this.popupState != PopupStates.Hidden)
				{
					if(this.timer != null) {
						this.timer.Stop();
					}
					this.popupState = PopupStates.Hidden;
					if(this.PopupHide != null) {
						this.PopupHide(this, EventArgs.Empty);
					}	
					
					this.Close();
				}
			} catch {}
		}
		
		protected override void Dispose( bool disposing )
		{
			base.Dispose(disposing);
			
			// timer is set to null after disposal, and Hide checks for null before stopping it.
			if(this.timer != null) {
				this.timer.Dispose();
				this.timer = null;
			}
		}
		
		#region enumerations

        /// <summary>
        /// 窗口显示状态枚举
        /// </summary>
		public enum PopupStates
		{
            /// <summary>
            /// 隐藏
            /// </summary>
			Hidden,
            /// <summary>
            /// 显示中
            /// </summary>
			Appearing,
            /// <summary>
            /// 已显示
            /// </summary>
			Visible,
            /// <summary>
            /// 隐藏中
            /// </summary>
			Disappearing,
		}

		#endregion
		
		#region methods and event handlers
		protected void OnTimer(object obj, EventArgs ea)
		{
            try
            {
                switch (this.popupState)
                {
                    case PopupStates.Appearing:
                        // Opening downward keeps the top fixed. Otherwise the top moves up by the
                        // same step, so the bottom stays at the start point. Once the height
                        // reaches RealHeight, it is clamped to that value, which absorbs the
                        // overshoot from integer steps, and the stay interval begins.
                        if (this.Height < this.RealHeight)
                        {
                            int newTop = this.direction == PopupDirection.Down ? this.Top : this.Top - this.incrementShow;
                            MoveWindow(this.Left, newTop, this.Width, this.Height + this.incrementShow);
                        }
                        else
                        {
                            this.timer.Stop();
                            this.Height = this.RealHeight;
                            this.timer.Interval = this.visibleEvents;
                            this.popupState = PopupStates.Visible;
                            this.timer.Start();
                        }
                        break;

                    // The stay time has elapsed, and the interval switches to hideEvents in every
                    // case. If keepVisibleOnMouseOver is set and the mouse is over the popup, it
                    // stays Visible, and the check repeats every hideEvents milliseconds instead
                    // of after a full stay.
                    case PopupStates.Visible:
                        this.timer.Stop();
                        this.timer.Interval = this.hideEvents;
                        if ((this.keepVisibleOnMouseOver && !this.isMouseOverPopup) || (!this.keepVisibleOnMouseOver))
                        {
                            this.popupState = PopupStates.Disappearing;
                        }
                        this.timer.Start();
                        break;

                    case PopupStates.Disappearing:
                        // With reShowOnMouseOver set and the mouse over the popup, the window
                        // grows back as Appearing, still at the hide interval.
                        if (this.reShowOnMouseOver && this.isMouseOverPopup)
                        {
                            this.popupState = PopupStates.Appearing;
                        }
                        else if (this.direction == PopupDirection.Down)
                        {
                            // Downward: the window shrinks from the bottom by incrementHide and
                            // hides once its height is no larger than one step.
                            if (this.Height > this.incrementHide)
                            {
                                MoveWindow(this.Left, this.Top, this.Width, this.Height - this.incrementHide);
                            }
                            else
                            {
                                Hide();
                            }
                        }
                        else if (this.Top < this.startPosition.Y)
                        {
                            // Upward: the top moves down by incrementShow while the height shrinks
                            // by incrementHide, until the top reaches startPosition.Y.
                            MoveWindow(this.Left, this.Top + this.incrementShow, this.Width, this.Height - this.incrementHide);
                        }
                        else
                        {
                            Hide();
                        }
                        break;
                }
            }
            catch
            {
                // Any exception during a tick ends the cycle through Hide.
                Hide();
            }
		}
		
		protected override void OnMouseEnter(EventArgs ea)
		{
			base.OnMouseEnter(ea);
			// Read by OnTimer to hold the popup visible or show it again.
			isMouseOverPopup = true;
		}
		
		protected override void OnMouseLeave(EventArgs ea)
		{
			base.OnMouseLeave(ea);
			isMouseOverPopup = false;
		}
		#endregion
	}
}
