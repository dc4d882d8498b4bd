/*
 * Contract that ConnectionFactory forwards to. It creates HTTP requests and SIP connections,
 * resets state, and tests a configuration. Test results come back through TestConnectionCallBack
 * with a status and a text.
 */
using System.Net;
using System.Net.Sockets;
using Zenmevio.Base.Sipc;

namespace Zenmevio.Client.Base
{
    public delegate void HttpConnectionModeChangedDelegate(object sender, HttpConnectionModeChangedEventArgs e);

    public enum HttpConnectionMode
    {
        Director,
        UseSocksProxy,
        UseHttpProxy,
        Disable
    }

    public interface IConnectionManager
    {
        HttpWebRequest CreateHttpWebRequest(string url, object context, bool doPost, bool withCookie);
        ISipConnection CreateSipConnection(object context);
        void Reset();
        void TestConnection(TestConnectionCallBack callBack, IConnectionConfigation configation, ConnectionType connectionType);

        /// <summary>
        /// Raised with the HttpConnectionMode the manager switches to.
        /// </summary>
        event HttpConnectionModeChangedDelegate ConnectionModeChanged;
        IWebProxy WebProxy { get; }
        ISipConnection CreateTcpSipConnection(object context);
        ISipConnection CreateHTSSipConnection(object context);
    }

    public enum TestConnectionStatus
    {
        Info,
        Successed,
        Failed,
        /// <summary>
        /// The connection layer reports Progress, Success and Finished; the test window shows
        /// Info and Warning in blue and Exception in red.
        /// </summary>
        Progress = Info,
        Success = Successed,
        Finished = Successed,
        Warning = Successed,
        Exception = Failed
    }
    /// <summary>
    /// Several status names share one value; for example Success, Finished and Warning all equal
    /// Successed, so a receiver cannot tell them apart and must rely on desc.
    /// </summary>
    public delegate void TestConnectionCallBack(TestConnectionStatus status, string desc);
}
