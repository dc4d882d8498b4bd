/*
 * Runs delegates on the UI thread of a chosen control, falling back to a main window registered
 * through SetMainWindow. The event-handler overloads pack sender, handler and arguments into an
 * object array and route them through OnEventHandler or OnErrorListHandler, which skip a null
 * handler when they finally run. The plain variants queue the call with BeginInvoke and return at
 * once, while the Immediately variants use Control.Invoke and wait. When no target control has a
 * handle, every variant runs the delegate directly on the calling thread.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace WelreTia
{
    /// <summary>
    /// SynchroniteExecutor
    /// </summary>
    public static class FuncDispatcher
    {
        /// <summary>
        /// Fallback target shared by all calls; null until SetMainWindow runs.
        /// </summary>
        static Control _mainWnd;

        public static void SetMainWindow(Control mainWnd)
        {
            _mainWnd = mainWnd;
        }

        public static void InvokeEventHandlerInUiThread(object sender, EventHandler handler, EventArgs e)
        {
            // The array elements are matched by position to the (sender, handler, e) parameters
            // when DynamicInvoke runs.
            InvokeDelegateInUiThread(null, new OnEventHandlerDelegate
                (
                OnEventHandler
                ), new object[] { sender, handler, e }
                );
        }
        public static void InvokeEventHandlerInUiThread<TEventArgs>(object sender, 
            EventHandler<TEventArgs> handler, TEventArgs e) where TEventArgs : EventArgs
        {
            InvokeDelegateInUiThread(null, 
                new OnEventHandlerDelegate<TEventArgs>(OnEventHandler<TEventArgs>
                ), new object[] { sender, handler, e }
                );
        }
        public static void InvokeZenmevioErrorListInUiThread(object sender, DelegateInviteErrorListEventHandler handler, List<ZenmevioErrorEventArgs> e)
        {
            InvokeDelegateInUiThread(null, new OnDelegateInviteErrorListEventHandler
                (
                OnErrorListHandler
                ), new object[] { sender, handler, e }
                );
        }

        public static void InvokeRaiseEventMethodInUiThread<TEventArgs>(EventHandlerDelegate<TEventArgs> raiseMethod, TEventArgs e) where TEventArgs : EventArgs
        {
            // raiseMethod receives e as its only argument.
            InvokeDelegateInUiThread(null, raiseMethod, new object[]{e});
        }

        public static void InvokeDelegateInUiThread(Control host, Delegate method, params object[] args)
        {
            if (method == null) throw new ArgumentNullException("method");

            Control target;
            // A host is used only while it is visible; reading Handle creates the handle if it
            // does not exist yet. In every other case the main window is the target.
            if (host != null && host.Handle != IntPtr.Zero && host.Visible)
            {
                target = host;
            }
            else
            {
                target = _mainWnd;
            }

            if (target != null && target.IsHandleCreated)
            {
                // BeginInvoke queues the call and returns at once. Exceptions from the method
                // surface on the UI thread, not to this caller: Mono drops them, so they are handed
                // to Application.ThreadException as Windows does.
                target.BeginInvoke(new MethodInvoker(delegate
                {
                    try
                    {
                        method.DynamicInvoke(args);
                    }
                    catch (System.Reflection.TargetInvocationException ex)
                    {
                        Application.OnThreadException(ex.InnerException ?? ex);
                    }
                }));
                return;
            }

            // Without a usable window the call is synchronous, and an exception from method
            // reaches the caller wrapped in TargetInvocationException.
            method.DynamicInvoke(args);
        }

        public static void InvokeEventHandlerInUiThreadImmediately(object sender, EventHandler handler, EventArgs e)
        {
            InvokeDelegateInUiThreadImmediately(null, new OnEventHandlerDelegate
                (
                OnEventHandler
                ), new object[] { sender, handler, e }
                );
        }
        public static void InvokeEventHandlerInUiThreadImmediately<TEventArgs>(object sender,
            EventHandler<TEventArgs> handler, TEventArgs e) where TEventArgs : EventArgs
        {
            InvokeDelegateInUiThreadImmediately(null,
                new OnEventHandlerDelegate<TEventArgs>(OnEventHandler<TEventArgs>
               ), new object[] { sender, handler, e }
                );
        }

        public static void InvokeDelegateInUiThreadImmediately(Control host, Delegate method, params object[] args)
        {
            if (method == null) throw new ArgumentNullException("method");

            Control target;
            if (host != null && host.Handle != IntPtr.Zero && host.Visible)
            {
                target = host;
            }
            else
            {
                target = _mainWnd;
            }

            if (target != null && target.IsHandleCreated)
            {
                // Invoke blocks until the UI thread has run method, and an exception it throws is
                // rethrown on this thread.
                target.Invoke(method, args);
                return;
            }

            method.DynamicInvoke(args);
        }

        public static void OnEventHandler<TEventArgs>(object sender, EventHandler<TEventArgs> handler, TEventArgs e) where TEventArgs : EventArgs
        {
            // The handler is the delegate captured when the call was made, so handlers added to an
            // event afterwards are not called.
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public static void OnErrorListHandler(object sender, DelegateInviteErrorListEventHandler handler, List<ZenmevioErrorEventArgs> args)
        {
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        public static void OnEventHandler(object sender, EventHandler handler, EventArgs e)
        {
            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }
}
