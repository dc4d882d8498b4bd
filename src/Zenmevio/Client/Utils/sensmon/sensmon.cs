/*
 * Turns the system's session-switch notifications into four event ids and calls the callbacks
 * subscribed for each id, passing the context each one gave when subscribing. A single lock guards
 * both the subscription list and the registered flag. simple_subscribe registers with SystemEvents
 * on first use, so callers need no separate setup call. is_fullscreen stands apart from the events
 * and compares the foreground window with its monitor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using Zenmevio.Client.Utils.Win32;

namespace Zenmevio.Client.Utils.sensmon
{
    /// <summary>
    /// Notifies the client of session events (lock, unlock or logon, the display going off and
    /// on) through the system's session-switch notification, and tells whether another program
    /// runs full screen.
    /// </summary>
    public static class sensmon
    {
        public enum event_id
        {
            SENS_EVENT_LOCK,
            LogonOrUnlock,
            EVENT_DISPLAYOFF,
            EVENT_DISPLAYON
        }

        /// <summary>
        /// Called with the id that was raised and the context that was passed to simple_subscribe.
        /// </summary>
        public delegate void sens_simple_notify_proc_type(event_id id, IntPtr context);

        private class Subscription
        {
            public event_id Id;
            public sens_simple_notify_proc_type Proc;
            public IntPtr Context;
        }

        private static readonly object _sync = new object();
        private static readonly List<Subscription> _subscriptions = new List<Subscription>();
        private static bool _registered;

        /// <summary>
        /// Starts listening to the session events; false when the system offers no such
        /// notification.
        /// </summary>
        public static bool try_register()
        {
            lock (_sync)
            {
                // Registration happens at most once; later calls report success without adding a
                // second handler.
                if (_registered)
                {
                    return true;
                }
                try
                {
                    // The handler stays attached for the rest of the process, since nothing here
                    // removes it.
                    SystemEvents.SessionSwitch += SystemEvents_SessionSwitch;
                    _registered = true;
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException("sensmon", ex);
                }
                // Returns false after a failure, and the next call tries again.
                return _registered;
            }
        }

        public static void simple_subscribe(event_id id, sens_simple_notify_proc_type proc, IntPtr context)
        {
            // Runs before this method takes its own lock. If registration fails, the subscription
            // is still stored but never fires.
            try_register();
            lock (_sync)
            {
                Subscription subscription = new Subscription();
                subscription.Id = id;
                subscription.Proc = proc;
                subscription.Context = context;
                // Duplicates are kept, so a proc subscribed twice for one id is called twice.
                _subscriptions.Add(subscription);
            }
        }

        public static void simple_unsubscribe(event_id id, sens_simple_notify_proc_type proc)
        {
            lock (_sync)
            {
                // Removes every entry with this id and proc, whatever its context.
                _subscriptions.RemoveAll(delegate(Subscription s) { return s.Id == id && s.Proc == proc; });
            }
        }

        private static void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            // Each handled reason raises two ids in a fixed order: lock before display off, and
            // unlock or logon before display on. Other reasons, such as a logoff, raise nothing.
            switch (e.Reason)
            {
                case SessionSwitchReason.SessionLock:
                case SessionSwitchReason.ConsoleDisconnect:
                case SessionSwitchReason.RemoteDisconnect:
                    Raise(event_id.SENS_EVENT_LOCK);
                    Raise(event_id.EVENT_DISPLAYOFF);
                    break;
                case SessionSwitchReason.SessionUnlock:
                case SessionSwitchReason.SessionLogon:
                case SessionSwitchReason.ConsoleConnect:
                case SessionSwitchReason.RemoteConnect:
                    Raise(event_id.LogonOrUnlock);
                    Raise(event_id.EVENT_DISPLAYON);
                    break;
            }
        }

        private static void Raise(event_id id)
        {
            List<Subscription> targets;
            lock (_sync)
            {
                // The handlers run on a copy taken under the lock and are called outside it, so a
                // handler can subscribe or unsubscribe without changing the list being walked.
                targets = _subscriptions.FindAll(delegate(Subscription s) { return s.Id == id; });
            }
            foreach (Subscription s in targets)
            {
                try
                {
                    s.Proc(id, s.Context);
                }
                catch (Exception ex)
                {
                    // An exception from one handler is logged, and the remaining handlers still
                    // run.
                    ClientLogger.WriteException("sensmon", ex);
                }
            }
        }

        /// <summary>
        /// Whether the foreground window, when it is not hwnd, covers its whole screen.
        /// </summary>
        public static bool is_fullscreen(IntPtr hwnd)
        {
            try
            {
                IntPtr foreground = NativeMethods.GetForegroundWindow();
                // The window passed as hwnd and the desktop never count as full screen.
                if (foreground == IntPtr.Zero || foreground == hwnd || foreground == NativeMethods.GetDesktopWindow())
                {
                    return false;
                }
                RECT rect;
                if (!NativeMethods.GetWindowRect(foreground, out rect))
                {
                    return false;
                }
                Rectangle bounds = Screen.FromHandle(foreground).Bounds;
                // Full screen means covering the whole monitor the window is on. On a 1920x1080
                // monitor at 0,0, a window from -8,-8 to 1928,1088 counts, but a maximized window
                // that ends at 1040 above a taskbar does not.
                return rect.Left <= bounds.Left && rect.Top <= bounds.Top && rect.Right >= bounds.Right && rect.Bottom >= bounds.Bottom;
            }
            catch (Exception)
            {
                // No native window system (user32) here.
                return false;
            }
        }
    }
}
