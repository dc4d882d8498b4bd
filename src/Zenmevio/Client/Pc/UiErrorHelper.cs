/*
 * Runs UI handlers and reports their failures through the framework window's unified message box.
 * An ApplicationException is shown to the user by its Message alone, while any other exception
 * goes to ShowException. The generic HandEventSafely also records an entry through the current
 * user's SoldetiaManager when an ApplicationException is caught. ShowZenmevioError and
 * ShowZenmevioAlert log the error event, pick a usable owner window, show the event once and mark
 * it handled, so repeat calls skip it. Any failure of their own is logged and swallowed.
 */
using System;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    public static class UiErrorHelper
    {
        /// <summary>
        /// The ApplicationException clause has to stay before the general one, since the compiler
        /// rejects the reverse order. Exceptions raised by the message box or by Record inside a
        /// catch clause escape to the caller.
        /// </summary>
        public static void HandEventSafely<TEventArgs>(IFrameworkWindow frameworkWnd, EventHandler<TEventArgs> handler, object sender, TEventArgs e) where TEventArgs : EventArgs
        {
            try
            {
                handler(sender, e);
            }
            catch (ApplicationException ex)
            {
                frameworkWnd.UnifiedMessageBox.ShowError(ex.Message);
                // The timestamp is the server time in a fixed 24-hour format; the remaining
                // attributes are fixed text.
                string record = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>",
                    User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), "", "exception", "ApplicationException ");
                // CurrentUser and its SoldetiaManager exist from the account manager's start, signed
                // in or not; Record keeps the text only when the user permits recording.
                frameworkWnd.AccountManager.CurrentUser.SoldetiaManager.Record(record);
            }
            catch (Exception ex)
            {
                frameworkWnd.UnifiedMessageBox.ShowException(ex);
            }
        }

        /// <summary>
        /// Same split between ApplicationException and other exceptions, for parameterless
        /// handlers, without recording anything.
        /// </summary>
        public static void HandEventSafely(IFrameworkWindow frameworkWnd, SimpleEventHandler handler)
        {
            try
            {
                handler();
            }
            catch (ApplicationException ex)
            {
                frameworkWnd.UnifiedMessageBox.ShowError(ex.Message);
            }
            catch (Exception ex)
            {
                frameworkWnd.UnifiedMessageBox.ShowException(ex);
            }
        }

        /// <summary>
        /// For exceptions already caught elsewhere; subclasses of ApplicationException also take
        /// the plain-message path.
        /// </summary>
        public static void HandExceptionSafely(IFrameworkWindow frameworkWnd, Exception ex)
        {
            if (ex is ApplicationException)
            {
                frameworkWnd.UnifiedMessageBox.ShowError(ex.Message);
                return;
            }
            frameworkWnd.UnifiedMessageBox.ShowException(ex);
        }

        public static void ShowZenmevioError(IFrameworkWindow framework, Form owner, ZenmevioErrorEventArgs e)
        {
            try
            {
                // Once set, Handled makes every later call return at once, so an event is shown
                // only once.
                if (e.Handled)
                {
                    return;
                }
                // A null description is treated as empty. The logged detail appends the exception
                // text on a new line, for example "Timeout\r\n" followed by the exception's
                // ToString output.
                string description = e.Description ?? string.Empty;
                string detail = description;
                if (e.ErrorException != null)
                {
                    detail = detail + "\r\n" + e.ErrorException.ToString();
                }
                ClientLogger.WriteGeneral(e.Summary, detail);
                // A missing, unshown or hidden owner is replaced by the main window, so the dialog
                // still has a visible parent.
                if (owner == null || !owner.IsHandleCreated || !owner.Visible)
                {
                    owner = framework.MainWindow;
                }
                framework.UnifiedMessageBox.ShowWarning(owner, e.Summary, description);
                // Set only after the box returns. If showing throws, the catch logs the failure
                // and Handled stays false.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Like ShowZenmevioError but lets the caller choose buttons and icon; returns Cancel when
        /// already handled or on failure.
        /// </summary>
        public static DialogResult ShowZenmevioAlert(IFrameworkWindow framework, Form owner, ZenmevioErrorEventArgs e, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            DialogResult result = DialogResult.Cancel;
            try
            {
                if (e.Handled)
                {
                    return result;
                }
                string description = e.Description ?? string.Empty;
                string detail = description;
                if (e.ErrorException != null)
                {
                    detail = detail + "\r\n" + e.ErrorException.ToString();
                }
                ClientLogger.WriteGeneral(e.Summary, detail);
                if (owner == null || !owner.IsHandleCreated || !owner.Visible)
                {
                    owner = framework.MainWindow;
                }
                // Unlike ShowZenmevioError, the description is only logged; the box receives the
                // summary and an empty string.
                result = framework.UnifiedMessageBox.Show(owner, e.Summary, "", buttons, icon);
                e.Handled = true;
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
            return result;
        }
    }
}
