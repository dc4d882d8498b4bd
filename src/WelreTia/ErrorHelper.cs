/*
 * Routes SIP send failures, response timeouts, error responses and exceptions to logging and, when
 * error details are given, to an error event raised on the UI thread. Error responses and
 * exceptions are logged at once. Send requests get a wrapper that subscribes to the request's
 * failure and timeout events and reports only when one fires. Where an error is raised, an
 * operation given by the caller receives it in place of the user.
 */
using System;
using Zenmevio.Client.Base;

namespace WelreTia
{
    /// <summary>
    /// 错误处理辅助类
    /// </summary>
    internal static class ErrorHelper
    {
        public static void HandleSendRequestErrorAndTimeout(SipRequest req)
        {
            // With no user, operation or message, the wrapper only logs the request's failure or
            // timeout.
            HandleSendRequestErrorAndTimeout(req, null, null, null);
        }

        /// <summary>
        /// As an extension method this can be called as req.HandleSendRequestErrorAndTimeout(user,
        /// op, errmsg).
        /// </summary>
        public static void HandleSendRequestErrorAndTimeout(this SipRequest req,
            User user,
            AsyncBizOperation op,
            String errmsg)
        {
            // The wrapper is not stored. It stays reachable through the handlers attached to the
            // request's events, and it reports when either event fires.
            new ErrorAndTimeoutWraper(req, user, op, errmsg);
        }

        public static void HandleReceivedErrorResponse(SipResponse resp)
        {
            HandleReceivedErrorResponse(resp, null, null, null);
        }

        public static void HandleReceivedErrorResponse(SipResponse resp,
             User user,
             AsyncBizOperation op,
             ZenmevioErrorEventArgs eaError)
        {
            LogHelper.LogReceivedSipMessage(resp);
            // Without error arguments only logging happens. An operation takes precedence over the
            // user, so the error is raised on at most one of them.
            if (eaError != null)
            {
                if (op != null)
                {
                    op.FireZenmevioErrorInUiThread(eaError);
                    return;
                }
                if (user != null)
                {
                    user.FireZenmevioErrorInUiThread(eaError);
                }
            }
        }

        public static void HandleException(Exception ex)
        {
            HandleException(ex, null, null, null);
        }

        /// <summary>
        /// Same precedence as for error responses. The exception is always logged first, and a null
        /// eaError means it is only logged.
        /// </summary>
        public static void HandleException(Exception ex,
            User user,
            AsyncBizOperation op,
            ZenmevioErrorEventArgs eaError)
        {
            LogHelper.LogException(ex);
            if (eaError != null)
            {

                if (op != null)
                {
                    op.FireZenmevioErrorInUiThread(eaError);
                    return;
                }
                if (user != null)
                {
                    user.FireZenmevioErrorInUiThread(eaError);
                }
            }
        }

        /// <summary>
        /// Keeps the request, user, operation and message so the event handlers can report after
        /// the send call has returned.
        /// </summary>
        private class ErrorAndTimeoutWraper
        {
            private String _errmsg;
            private SipRequest _req;

            private User _user;
            private AsyncBizOperation _op;

            internal ErrorAndTimeoutWraper(
                SipRequest req,
                User user,
                AsyncBizOperation op,
                String errmsg)
            {
                _errmsg = errmsg;

                _req = req;
                _user = user;
                _op = op;
                // The handlers are never detached, so each time either event is raised, the
                // failure is logged and reported again.
                req.SendMessageFailed += req_SendMessageFailed;
                req.WaitResponseTimeout += req_WaitResponseTimeout;
            }

            private void req_WaitResponseTimeout(Object sender, EventArgs e)
            {
                LogHelper.LogWaitSipResponseTimeout(_req);
                DoFireZenmevioError();
            }

            private void req_SendMessageFailed(Object sender, FailedEventArgs e)
            {
                LogHelper.LogSendSipMessageFailed(_req, e.Explain, e.FailedException);
                DoFireZenmevioError();
            }

            private void DoFireZenmevioError()
            {
                // With no message, failures and timeouts are only logged.
                if (String.IsNullOrEmpty(this._errmsg) == false)
                {
                    if (_op != null)
                    {
                        // Each report builds new error arguments that carry only the stored
                        // message.
                        _op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(this._errmsg));
                        return;
                    }
                    if (this._user != null)
                    {
                        this._user.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(this._errmsg));
                    }
                }
            }
        }
    }
}
