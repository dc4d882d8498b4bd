/*
 * Adds a framework reference to PopupWindow. The first assignment subscribes to the current user's
 * StatusChanged so that the popup hides whenever that status changes. WndProc turns a close system
 * command into Hide, so the form survives instead of being disposed.
 */
using System;
using System.Windows.Forms;
using Zenmevio.Client.Pc.Theme;
using Zenmevio.Client.Utils.Win32;
using WelreTia;
using Zenmevio.Client.Utils;
namespace Zenmevio.Client.Pc.Controls
{
    /// <summary>
    /// 扩展了切换用户登录的窗口
    /// </summary>
    public abstract class PopupWindowEx : PopupWindow
    {
        private IFrameworkWindow _frameWork;
        protected PopupWindowEx()
            : base()
        {
            _frameWork = null;
        }

        public IFrameworkWindow FrameWork
        {
            get { return _frameWork; }
            set
            {
                // Only the first assignment takes effect, so the StatusChanged handler is attached
                // at most once.
                if (_frameWork != null)
                {
                    return;
                }
                _frameWork = value;
                _frameWork.AccountManager.CurrentUser.StatusChanged += ((a, b) =>
                {
                    this.Hide();
                });
            }
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            //屏蔽 ALT+F4 按键
            if (m.Msg == 274 && m.WParam == (System.IntPtr)61536)
            {
                Hide();
                return;
            }
            base.WndProc(ref m);
        }
    }
}
