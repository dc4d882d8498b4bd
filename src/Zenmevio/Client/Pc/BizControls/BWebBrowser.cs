/*
 * Adds a NavigateError event to the WinForms WebBrowser by connecting its own COM sink to the
 * browser's DWebBrowserEvents2 connection point. CreateSink connects the sink after the base sink,
 * and DetachSink disconnects it before the base. Each NavigateError call from the browser becomes
 * a BWebBrowserNavigatingEventArgs raised through OnNavigateError. The handler's Cancel is then
 * written back to the browser.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>Data of a failed navigation; Cancel stops the browser's own error page.</summary>
    public class BWebBrowserNavigatingEventArgs : EventArgs
    {
        private readonly string _url;
        private readonly string _frame;
        private readonly int _statusCode;
        /// <summary>
        /// False unless a handler sets it; the sink hands it back to the browser as the cancel
        /// flag.
        /// </summary>
        private bool _cancel;

        public BWebBrowserNavigatingEventArgs(string url, string frame, int statusCode)
        {
            _url = url;
            _frame = frame;
            _statusCode = statusCode;
        }

        public string Url
        {
            get { return _url; }
        }

        public string Frame
        {
            get { return _frame; }
        }

        /// <summary>The HTTP status or the error code of the failure.</summary>
        public int StatusCode
        {
            get { return _statusCode; }
        }

        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }
    }

    /// <summary>
    /// The browser's DWebBrowserEvents2 dispatch interface, for the events WebBrowser does not
    /// raise itself.
    /// </summary>
    [ComImport, Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
     TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface DWebBrowserEvents2
    {
        /// <summary>
        /// As an IDispatch interface it is called by DispId, so only the events the sink handles
        /// need to be declared.
        /// </summary>
        [DispId(271)]
        void NavigateError([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp, [In] ref object URL,
            [In] ref object frame, [In] ref object statusCode, [In, Out] ref bool cancel);
    }

    /// <summary>
    /// The program's web browser: a WebBrowser that also reports failed navigations
    /// (NavigateError).
    /// </summary>
    public class BWebBrowser : WebBrowser
    {
        public event EventHandler<BWebBrowserNavigatingEventArgs> NavigateError;

        /// <summary>
        /// Null while no sink is connected; DetachSink checks it so a second detach does nothing.
        /// </summary>
        private AxHost.ConnectionPointCookie _cookie;
        private EventSink _sink;

        protected override void CreateSink()
        {
            base.CreateSink();
            _sink = new EventSink(this);
            // ActiveXInstance is the browser object created by the base class; the cookie holds
            // the connection until Disconnect.
            _cookie = new AxHost.ConnectionPointCookie(ActiveXInstance, _sink, typeof(DWebBrowserEvents2));
        }

        protected override void DetachSink()
        {
            if (_cookie != null)
            {
                _cookie.Disconnect();
                _cookie = null;
            }
            base.DetachSink();
        }

        protected virtual void OnNavigateError(BWebBrowserNavigatingEventArgs e)
        {
            if (NavigateError != null)
                NavigateError(this, e);
        }

        /// <summary>
        /// Derives from StandardOleMarshalObject so the browser reaches the sink through the
        /// standard COM marshaler.
        /// </summary>
        private class EventSink : StandardOleMarshalObject, DWebBrowserEvents2
        {
            private readonly BWebBrowser _browser;

            public EventSink(BWebBrowser browser)
            {
                _browser = browser;
            }

            public void NavigateError(object pDisp, ref object url, ref object frame, ref object statusCode, ref bool cancel)
            {
                BWebBrowserNavigatingEventArgs e = new BWebBrowserNavigatingEventArgs(
                    url as string, frame as string, statusCode is int ? (int)statusCode : 0);
                _browser.OnNavigateError(e);
                // Writing Cancel back through the ref parameter is what tells the browser whether
                // to show its error page.
                cancel = e.Cancel;
            }
        }
    }
}
