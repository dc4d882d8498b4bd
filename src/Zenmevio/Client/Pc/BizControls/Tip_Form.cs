/*
 * Shows a single shared, borderless tip window beside an item of an owner control, and hides it
 * once the pointer leaves. show swaps in the tip control and widens the item rectangle. It
 * converts the rectangle to screen coordinates and remembers it, then SetLocation chooses a
 * screen, positions the window and shows it without activation. While the tip is shown, a
 * GlobalTimer callback polls the cursor and hides the window once the pointer is outside both the
 * window and the owner's client area. IsPlaying and the on_mouse_leavehide event can keep the
 * window open. When it becomes visible, its Owner is set to the owner control's form or the
 * framework's main window.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Utils.Win32;
using Zenmevio.Utils;

#endregion

namespace Zenmevio.Client.Pc.BizControls
{
    public class Tip_Form : PopupWindowEx
    {
        #region field
        /// <summary>
        /// The owner control's client area counts as part of the hover zone, together with the
        /// window's own bounds.
        /// </summary>
        private Control _OwnerObject;
        /// <summary>
        /// The last screen rectangle and tip size are kept so that the parameterless SetLocation
        /// can reapply the same placement.
        /// </summary>
        private Rectangle _LastRectangle;
        private Size _LastSize;
        /// <summary>
        /// 防止头像闪动时窗口被隐藏
        /// 头像闪动的时候会不停的取头像出来作为图像显示，可能导致鼠标不在提示区域内
        /// </summary>
        private bool _isPlaying;
        private System.Drawing.Rectangle _ShowItemRect = Rectangle.Empty;
        /// <summary>
        /// The item rectangle is widened 3 px to the left before positioning.
        /// </summary>
        private int _LeftFix = 3;

        private Tip_Form()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keeps the window's opacity in step with the theme, then compares screen cursor
        /// coordinates with the window bounds. Only when the cursor is outside the window does it
        /// also test the owner's client area, converting the cursor into owner coordinates first.
        /// </summary>
        private void m_Timer_Tick(object sender, EventArgs e)
        {
                //优化光标变化的延时问题
                if (this.Opacity != Theme.ThemeManager.UsedOpacity)
                    this.Opacity = Theme.ThemeManager.UsedOpacity;

                Rectangle selfRec = this.Bounds;
                if (!selfRec.Contains(Cursor.Position))
                {
                    if (!this.OwnerObject.ClientRectangle.Contains(this.OwnerObject.PointToClient(Cursor.Position)))
                    {
                        // A null sender makes TryHideObject hide without matching the owner,
                        // unless IsPlaying is set.
                        TryHideObject(null);
                    }
 
                }

        }
        #endregion field

        #region property
        private Rectangle LastRectangle
        {
            get { return _LastRectangle; }
            set { _LastRectangle = value; }
        }

        private Size LastSize
        {
            get { return _LastSize; }
            set { _LastSize = value; }
        }
        #endregion property

        #region 重写事件
        /// <summary>
        /// MouseLeave also fires when the pointer moves onto a hosted child control, so the Bounds
        /// check below keeps the tip open in that case.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            this.Cursor = Cursors.Default;

            //判断是不是点在下面了,因为下面滚轮有滚动的事件
            if (this.Bounds.Contains(Cursor.Position)) { return; }

            // A subscriber can veto the hide by setting Cancel. When a subscriber exists,
            // IsPlaying is not consulted here.
            if (this.on_mouse_leavehide != null)
            {
                CancelEventArgs ce = new CancelEventArgs(false);
                this.on_mouse_leavehide(this, ce);
                if (!ce.Cancel)
                    this.Hide();
            }
            else if (!IsPlaying)
            {
                this.Hide();
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            try
            {
                if (this.Visible)
                {
                    //显示
                    if (this.Controls.Count > 0)
                    {
                        // Only the first hosted control is made visible again; show keeps at most
                        // one control hosted.
                        this.Controls[0].Visible = true;
                    }

                    // Registers the same polling callback that show and Escape unregister.
                    GlobalTimer.Register(m_Timer_Tick, 150);
                }
                else
                {
                    //隐藏
                    GlobalTimer.Unregister(m_Timer_Tick);
                }

                //获取控件所在的窗口
                if (this.OwnerObject != null && this.OwnerObject.FindForm() != null)
                {
                    this.Owner = this.OwnerObject.FindForm();
                }
                else if (this.FrameWork != null && this.FrameWork.MainWindow != null)
                {
                    this.Owner = this.FrameWork.MainWindow;
                }
            }
            catch (Exception err)
            {
                // Failures are logged by message only, and the visibility change still stands.
                ErrorLog.WriteLog(err.Message);
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Base handling runs first and its result is returned unchanged. Escape therefore also
            // hides the window and stops polling.
            bool b = base.ProcessCmdKey(ref msg, keyData);
            if (Keys.Escape == keyData)
            {
                GlobalTimer.Unregister(m_Timer_Tick);
                this.Hide();
            }

            return b;
        }
        #endregion

        #region mem

        private System.Drawing.Rectangle ShowItemRect
        {
            get { return _ShowItemRect; }
            set { _ShowItemRect = value; }
        }

        public Control OwnerObject
        {
            get { return _OwnerObject; }
            private set { _OwnerObject = value; }
        }

        public bool IsPlaying
        {
            get { return _isPlaying; }
            set { _isPlaying = value; }
        }
        #endregion

        #region method

        public void SetTopMost()
        {
            try
            {
                // In SetWindowPos an insert-after handle of 0 is HWND_TOP. With the size, move and
                // activate flags, the window is raised in z-order without moving or taking focus.
                win32api_wrapper.SetWindowPos(this.Handle, new IntPtr(0), 0, 0, 0, 0,
                    (uint)(win32api_wrapper.WindowPos.SW_NOSIZE | win32api_wrapper.WindowPos.SW_NOMOVE | win32api_wrapper.WindowPos.SW_NOACTIVATE));
            }
            catch (Exception err)
            {
                ErrorLog.WriteLog(err.Message);
            }
            
        }

        /// <summary>
        /// 显示
        /// </summary>
        /// <param name="showItem"></param>
        public void show(Control owner, Rectangle showItem, Control tipControl)
        {
            // Without an owner there is no hover zone or coordinate frame, so the call does
            // nothing.
            if (owner == null) return;
            try
            {
                // Polling stops while the window is repositioned so a pending tick cannot hide it
                // in mid-move. The finally block registers it again, even if positioning throws.
                GlobalTimer.Unregister(m_Timer_Tick);

                OwnerObject = owner;

                // Hosting a different control clears the previous one; passing the same control
                // again keeps it.
                if (!this.Controls.Contains(tipControl))
                {
                    this.Controls.Clear();
                    this.Controls.Add(tipControl);
                }
                tipControl.Invalidate();

                //悬浮提示窗口之间的偏移量
                Rectangle rect = Rectangle.FromLTRB(showItem.Left - this._LeftFix, showItem.Top, showItem.Right, showItem.Bottom);

                // The rectangle is in the owner's client coordinates and must be in screen
                // coordinates for screen selection and MoveWindow.
                rect = OwnerObject.RectangleToScreen(rect);
                LastRectangle = rect;
                LastSize = tipControl.Size;
                SetLocation(rect, tipControl.Size);
            }
            catch (Exception)
            {

            }
            finally
            {
                //由于System.Windows.Forms.Timer(10-2)的计时不是精确计时，所有这里不能使用它的计时
                GlobalTimer.Register(m_Timer_Tick, 5);
            }
        }


        /// <summary>
        /// Raised from OnMouseLeave with a CancelEventArgs; setting Cancel keeps the window shown.
        /// </summary>
        public event mouse_leavehide_handler on_mouse_leavehide;
        #endregion

        #region IPopupWindow 成员

        /// <summary>
        /// Hides only when IsPlaying is false and the cursor is outside the window, and then only
        /// for a null sender or the current owner. Other senders are ignored.
        /// </summary>
        public void TryHideObject(Control sender)
        {
            //在拖动滚动条的过程中不隐藏，直到正常的隐藏
            if (this.IsPlaying) { return; }
            //判断是不是点在下面了,因为下面滚轮有滚动的事件
            if (this.Bounds.Contains(Cursor.Position)) { return; }

            if (null == sender) { this.Hide(); }

            if (this.OwnerObject == sender)
            {
                this.Hide();
            }
        }

        #endregion

        #region IPopupWindow 成员


        public void SetLocation()
        {
            // Reapplies the last rectangle and size recorded by show.
            SetLocation(LastRectangle, LastSize);
        }

        /// <summary>
        /// 使用系统控件进行提醒时候自动调整位置
        /// </summary>
        private void SetLocation(Rectangle contact_rect, Size sz)
        {
            // Picks the screen whose working area overlaps the item rectangle most. If no screen
            // overlaps it at all, the primary screen is used.
            Screen ss = null;
            int iTempResult = 0;
            foreach (Screen s in Screen.AllScreens)
            {
                Rectangle r = Rectangle.Intersect(s.WorkingArea, 
                    contact_rect);
                if (iTempResult < (r.Width * r.Height))
                {
                    iTempResult = r.Width * r.Height;
                    ss = s;
                }
            }
            if (ss == null)
            {
                ss = Screen.PrimaryScreen;
            }

            // The tip goes to the right of the item when there is no room for it to the left,
            // otherwise to the left. For example, working-area left 0, tip width 280 and item left
            // 200 give 280 > 200, so x = item right.
            int x = (ss.WorkingArea.Left + sz.Width) > contact_rect.Left
                             ? contact_rect.Right
                             : contact_rect.Left - sz.Width;
            // Clamps to the right edge: item right 1800 with a 280 px tip on a screen ending at
            // 1920 gives x = 1640.
            if (x +sz.Width
                  > ss.WorkingArea.Right)
            {
                x = ss.WorkingArea.Right - sz.Width;
            }

            // Top-aligns with the item unless that would run past the bottom; then the tip is
            // bottom-aligned. For example, bottom 1040, height 150 and item top 950 give y = 890.
            int y = (ss.WorkingArea.Bottom - sz.Height) <
                    contact_rect.Top
                        ? (ss.WorkingArea.Bottom - sz.Height)
                        : contact_rect.Top;
            this.MoveWindow(x, y, sz.Width, sz.Height);
            // Win32 show command 4 (SW_SHOWNOACTIVATE) shows the window without taking focus from
            // the owner.
            win32api_wrapper.ShowWindow(this.Handle, 4);
            win32api_wrapper.SetWindowPos(this.Handle, new IntPtr(0), 0, 0, 0, 0,
                (uint)(win32api_wrapper.WindowPos.SW_NOSIZE | win32api_wrapper.WindowPos.SW_NOMOVE | win32api_wrapper.WindowPos.SW_NOACTIVATE));
        }
        #endregion

        #region Singleting
        private static Tip_Form _tip_From;

        public static Tip_Form Instance
        {
            get
            {
                // A closed modeless form is disposed, so a fresh instance is created whenever the
                // cached one is null or disposed.
                if (_tip_From == null || _tip_From.IsDisposed == true)
                {
                    _tip_From = new Tip_Form();
                }
                return _tip_From;
            }
        }
        #endregion


        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Tip_Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(247, 250, 248);
            this.ClientSize = new System.Drawing.Size(240, 236);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Tip_Form";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Tip_Form";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Signature of on_mouse_leavehide; handlers cancel the hide through args.Cancel.
        /// </summary>
        public delegate void mouse_leavehide_handler(object sender, CancelEventArgs args);
    }
}
