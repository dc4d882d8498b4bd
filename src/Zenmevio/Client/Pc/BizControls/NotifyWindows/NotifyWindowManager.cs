using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using WelreTia.Blog;
using Zenmevio.Client.Pc.BizControls.NotifyWindows.Templates;

namespace Zenmevio.Client.Pc.BizControls.NotifyWindows
{
    /// <summary>
    /// Shows the notification windows stacked up from the bottom-right corner of the working
    /// area, each above the ones still shown, and keeps the blog updates waiting to be shown.
    /// </summary>
    public static class NotifyWindowManager
    {
        private static readonly List<NotifyWindowBase> _windows = new List<NotifyWindowBase>();

        /// <summary>Blog updates not yet shown; the last one is on screen.</summary>
        public static List<UserDynamicsData> uddList = new List<UserDynamicsData>();

        /// <summary>
        /// Shows a notification above the ones already shown; it leaves the stack when it hides.
        /// </summary>
        public static void Add(NotifyWindowBase window)
        {
            if (window == null || window.IsDisposed)
                return;
            lock (_windows)
            {
                _windows.RemoveAll(delegate(NotifyWindowBase w) { return w.IsDisposed; });
                Rectangle area = Screen.PrimaryScreen.WorkingArea;
                int bottom = area.Bottom;
                foreach (NotifyWindowBase shown in _windows)
                    bottom -= shown.RealHeight;
                if (bottom - window.RealHeight < area.Top)
                    bottom = area.Bottom;
                _windows.Add(window);
                window.PopupHide += new EventHandler(window_PopupHide);
                window.FormClosed += new FormClosedEventHandler(window_FormClosed);
                window.Notify(new Point(area.Right - window.RealWidth - 1, bottom), PopupDirection.Up);
            }
        }

        private static void window_PopupHide(object sender, EventArgs e)
        {
            Remove(sender as NotifyWindowBase);
        }

        private static void window_FormClosed(object sender, FormClosedEventArgs e)
        {
            Remove(sender as NotifyWindowBase);
        }

        private static void Remove(NotifyWindowBase window)
        {
            if (window == null)
                return;
            lock (_windows)
            {
                _windows.Remove(window);
            }
            window.PopupHide -= new EventHandler(window_PopupHide);
            window.FormClosed -= new FormClosedEventHandler(window_FormClosed);
        }

        /// <summary>Hides every notification shown.</summary>
        public static void Clear()
        {
            NotifyWindowBase[] windows;
            lock (_windows)
            {
                windows = _windows.ToArray();
                _windows.Clear();
            }
            foreach (NotifyWindowBase window in windows)
            {
                if (!window.IsDisposed)
                    window.Hide();
            }
        }

        /// <summary>
        /// Shows the newest waiting blog update: in the blog window already shown, or in a new
        /// one.
        /// </summary>
        public static void BlogNotifyList(IFrameworkWindow framework)
        {
            if (uddList.Count == 0 || framework == null)
                return;
            UserDynamicsData latest = uddList[uddList.Count - 1];
            lock (_windows)
            {
                foreach (NotifyWindowBase shown in _windows)
                {
                    NotifyBlogDynamic blog = shown as NotifyBlogDynamic;
                    if (blog != null && !blog.IsDisposed)
                    {
                        blog.UpdateDate(latest);
                        return;
                    }
                }
            }
            Add(new NotifyBlogDynamic(latest, framework.AccountManager.CurrentUser));
        }
    }
}
