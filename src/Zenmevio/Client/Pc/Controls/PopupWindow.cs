/*
 * Abstract base for borderless popup forms. The WS_EX_TOOLWINDOW style keeps the window out of the
 * taskbar and Alt+Tab. The theme's opacity is applied at construction and again whenever the
 * window is displayed. While visible, it listens to BossKey.HiddenEvent and passes that event to
 * an overridable handler. The protected helpers place the window as topmost through native calls,
 * either activating it or not, and show nothing while BossKey.Hidden is set.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Zenmevio.Client.Pc.Theme;
using Zenmevio.Client.Utils.Win32;
using Zenmevio.Client.Utils;
using System.Runtime.InteropServices;

namespace Zenmevio.Client.Pc.Controls
{
    /// <summary>
    /// 简易的弹出窗口
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class PopupWindow : Form
    {
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x00000080;   // WS_EX_TOOLWINDOW
                return cp;
            }
        }

        public PopupWindow()
            : base()
        {
            InitializeComponent();
            // Ensures the boss-key subscription is removed even if the form is disposed while
            // still visible.
            this.Disposed += new EventHandler(PopupWindow_Disposed);
            //只有不是1的时候才设置
            if (Theme.ThemeManager.UsedOpacity != 1)
                this.Opacity = Theme.ThemeManager.UsedOpacity;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (this.Visible)
            {
                // Subscribing only while visible means hidden popups are not asked to react to the
                // boss key. Removing with a new delegate works because delegates compare equal by
                // target and method.
                BossKey.HiddenEvent += new EventHandler(BossKey_HiddenEvent);
            }
            else
            {
                BossKey.HiddenEvent -= new EventHandler(BossKey_HiddenEvent);
            }            
        }

        void BossKey_HiddenEvent(object sender, EventArgs e)
        {
            this.HandleBossKey();
        }

        /// <summary>
        /// Subclasses can override this to react differently when the boss key fires.
        /// </summary>
        protected virtual void HandleBossKey()
        {
            BossKey.HandleBossKeyEvent(this);
        }

        void PopupWindow_Disposed(object sender, EventArgs e)
        {
            BossKey.HiddenEvent -= new EventHandler(BossKey_HiddenEvent);
        }

        protected void DisplayWithActive(int x, int y)
        {
            // An insert-after value of -1 is HWND_TOPMOST: the window moves to (x, y) at its
            // current size, above other windows, without being activated. DisplayWithoutActive
            // differs only in the show command used next.
            NativeMethods.SetWindowPos(this.Handle, -1, x, y, this.Width, this.Height,
                                    (uint)(WindowPos.SWP_NOACTIVATE));
            this.ShowWindow(true);
            //不能以此作为弹出窗口的判断条件。因为创建窗口的时候就初始化了Opacity属性
            if (Theme.ThemeManager.UsedOpacity != this.Opacity)
                this.Opacity = Theme.ThemeManager.UsedOpacity;
        }

        protected void DisplayWithoutActive(int x, int y)
        {
            NativeMethods.SetWindowPos(this.Handle, -1, x, y, this.Width, this.Height,
                                    (uint)(WindowPos.SWP_NOACTIVATE));
            this.ShowWindow(false);
            //不能以此作为弹出窗口的判断条件。因为创建窗口的时候就初始化了Opacity属性
            if (Theme.ThemeManager.UsedOpacity != this.Opacity)
                this.Opacity = Theme.ThemeManager.UsedOpacity;
        }

        protected void ShowWindow(bool active)
        {
            // While the boss key has hidden the application, nothing is shown, even though the
            // caller may already have positioned the window.
            if (BossKey.Hidden)
            {
                return;
            }

            if (active)
                NativeMethods.ShowWindow(this.Handle, (int)NativeMethods.WindowShowStyle.Show);
            else
                NativeMethods.ShowWindow(this.Handle, (int)NativeMethods.WindowShowStyle.ShowNormalNoActivate);
        }
        protected void MoveWindow(int left, int top, int width, int height)
        {
            // The final true repaints the window after the move.
            NativeMethods.MoveWindow(this.Handle, left, top, width, height, true);
        }

        protected IContainer components = null;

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
            Zenmevio.Utils.ReflectionHelper.ClearAllEvents(this);
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        protected virtual void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PopupWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CausesValidation = false;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.ControlBox = false;
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PopupWindow";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "PopupWindow";
            this.ResumeLayout(false);
        }
    }
}
