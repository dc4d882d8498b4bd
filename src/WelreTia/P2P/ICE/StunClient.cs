/*
 * Classifies the local network's NAT behaviour by exchanging STUN binding requests with a server,
 * and can also look up the public endpoint of an existing socket. Query builds a client that opens
 * an asynchronous UDP session and sends the first request once the session opens. Each response,
 * or null for none, is routed by queryStep to a handler that either sends the next request and
 * advances the step or reports a StunResult through DoEndQuery. DoEndQuery sets a static event
 * that the blocking Query waits on, and the result travels through a static field, so concurrent
 * Query calls share both.
 */
using System;
using System.Reflection;
using NCindy.Util;
using System.Net;
using System.Net.Sockets;
using NCindy;
using NCindy.Util.Logging;
using NCindy.Session.AIO;
using Zenmevio.Client.Utils;
using WelreTia.P2P.ICE.Message;
using System.Threading;
using System.Diagnostics;

namespace WelreTia.P2P.ICE
{
    public class StunClient
    {
        #region Fields
        private static readonly ILogger log = LogFactory.CreateLogger(MethodInfo.GetCurrentMethod().ReflectedType);

        /// <summary>
        /// Says which test the next response belongs to; each handler sets it before sending, so
        /// the reply lands in the right branch.
        /// </summary>
        private Step queryStep;
        private AsyncUdpSession querySession;
        /// <summary>
        /// The mapped public endpoint from the first test, compared against later responses and
        /// reported in most results.
        /// </summary>
        private IPEndPoint remoteEndPoint;
        private EndQuery _endQuery;
        #endregion

        protected StunClient()
        {
            
        }

        /// <summary>
        /// The host is resolved and only its first address is used. Handlers are attached before
        /// Open so the change to the opened state is not missed.
        /// </summary>
        protected void BeginQuery(string host, int port, EndQuery endQuery)
        {
            this._endQuery = endQuery;

            querySession = new AsyncUdpSession(new IPEndPoint(Dns.GetHostAddresses(host)[0], port));
            querySession.PacketDecoder = new StunDecoder();
            querySession.PacketEncoder = new StunEncoder();
            querySession.ObjectReceived += new EventHandler<SessionEventArgs>(OnQueryResultReceived);
            querySession.StateChanged += new EventHandler<SessionEventArgs>(OnQuerySessionOpened);

            querySession.Open();
        }

        /// <summary>
        /// StateChanged fires for any state, so only the change to Opened starts the first test: a
        /// plain binding request to learn the mapped address.
        /// </summary>
        private void OnQuerySessionOpened(object sender, SessionEventArgs e)
        {
            if (e.Session.State != SessionState.Opened) return;

            queryStep = Step.PublicIPTest;
            StunMessage publicIPTestReq = new StunMessage();
            publicIPTestReq.Type = StunMessageType.BindingRequest;

            querySession.Send(publicIPTestReq);
        }

        /// <summary>
        /// Exceptions from the callback are logged, and the finally always sets endQueryEvent, so
        /// Query wakes even if the callback throws.
        /// </summary>
        private void DoEndQuery(StunResult result)
        {
            try
            {
                if (_endQuery != null)
                {
                    _endQuery(result);
                }
            }
            catch (Exception e)
            {
                log.Error("DoEndQuery failed.", e);
            }
            finally
            {
                endQueryEvent.Set();

            }
        }

        /// <summary>
        /// No reply means UDP cannot reach the server, which is reported with no public endpoint.
        /// Otherwise it stores the mapped and changed addresses and asks the server to reply from a
        /// different IP and port. If the local endpoint equals the mapped one there is no
        /// translation and the reply decides OpenInternet; otherwise this request tests for full
        /// cone NAT.
        /// </summary>
        private void ProcessPublicIPTestResult(StunMessage testResponse, IPEndPoint localEndPoint)
        {
            if (testResponse == null)
            {
                DoEndQuery(new StunResult(StunNetType.UdpBlocked, null, localEndPoint));
                queryStep = Step.End;
            }
            else
            {
                StunMessage openInternetTestReq = new StunMessage();
                openInternetTestReq.Type = StunMessageType.BindingRequest;
                openInternetTestReq.ChangeRequest = new StunChangeRequestParams(true, true);
                remoteEndPoint = testResponse.MappedAddress;
                changedEndPoint = testResponse.ChangedAddress;

                if (!localEndPoint.Equals(remoteEndPoint))
                {
                    queryStep = Step.FullConeTest;
                }
                else
                {
                    queryStep = Step.OpenInternetTest;
                }

                querySession.Send(openInternetTestReq);
            }
        }

        /// <summary>
        /// An e.Obj that is missing or is not a StunMessage becomes null and is handled as no
        /// response; after End, further responses are ignored.
        /// </summary>
        private void OnQueryResultReceived(object sender, SessionEventArgs e)
        {
            StunMessage testResponse = e.Obj as StunMessage;
            IPEndPoint localEndPoint = ((AsyncUdpSession)e.Session).LocalEndPoint;

            switch (queryStep)
            {
                case Step.PublicIPTest:
                    ProcessPublicIPTestResult(testResponse, localEndPoint);
                    break;
                case Step.OpenInternetTest:
                    ProcessOpenInternetTestResult(testResponse, localEndPoint);
                    break;
                case Step.FullConeTest:
                    ProcessFullConeTestResult(testResponse, localEndPoint);
                    break;
                case Step.SymmetricTest:
                    ProcessSymmetricTestResult(testResponse, localEndPoint);
                    break;
                case Step.RestrictedTest:
                    ProcessRestrictedTestResult(testResponse, localEndPoint);
                    break;
                case Step.End:
                default:
                    break;
            }
        }

        /// <summary>
        /// In the last test, a reply from the changed port means only the remote IP is restricted;
        /// no reply means the port is restricted as well.
        /// </summary>
        private void ProcessRestrictedTestResult(StunMessage testResponse, IPEndPoint localEndPoint)
        {
            queryStep = Step.End;

            if (testResponse != null)
            {
                DoEndQuery(new StunResult(StunNetType.RestrictedCone, remoteEndPoint, localEndPoint));
            }
            else
            {
                DoEndQuery(new StunResult(StunNetType.PortRestrictedCone, remoteEndPoint, localEndPoint));
            }
        }

        /// <summary>
        /// Compares the address mapped for the server's alternate address with the first mapping. A
        /// different mapping per destination means symmetric NAT; the same mapping moves on to the
        /// restricted test, which asks for a change of port only. A missing reply throws instead of
        /// reporting a result.
        /// </summary>
        private void ProcessSymmetricTestResult(StunMessage testResponse, IPEndPoint localEndPoint)
        {
            if (testResponse == null)
            {
                queryStep = Step.End;
                throw new Exception("Symmetric NAT test did not get resonse !");
            }
            else
            {
                if (!testResponse.MappedAddress.Equals(remoteEndPoint))
                {
                    queryStep = Step.End;
                    DoEndQuery(new StunResult(StunNetType.Symmetric, remoteEndPoint, localEndPoint));
                }
                else
                {
                    queryStep = Step.RestrictedTest;
                    StunMessage restrictedTestReq = new StunMessage();
                    restrictedTestReq.Type = StunMessageType.BindingRequest;
                    restrictedTestReq.ChangeRequest = new StunChangeRequestParams(false, true);

                    querySession.RemoteEndPoint = changedEndPoint; ;

                    querySession.Send(restrictedTestReq);
                }
            }
        }

        /// <summary>
        /// The server's alternate address taken from the first response; the symmetric and
        /// restricted tests send to it.
        /// </summary>
        private IPEndPoint changedEndPoint;

        /// <summary>
        /// If a reply sent from a different IP and port got through, any outside host can reach the
        /// mapping, which is full cone. Without one, the next request goes plainly to the alternate
        /// address to see whether the mapping changes.
        /// </summary>
        private void ProcessFullConeTestResult(StunMessage testResponse, IPEndPoint localEndPoint)
        {
            if (testResponse != null)
            {
                queryStep = Step.End;
                DoEndQuery(new StunResult(StunNetType.FullCone, remoteEndPoint, localEndPoint));
            }
            else
            {
                queryStep = Step.SymmetricTest;
                StunMessage symmetricTestReq = new StunMessage();
                symmetricTestReq.Type = StunMessageType.BindingRequest;

                querySession.RemoteEndPoint = changedEndPoint;

                querySession.Send(symmetricTestReq);
            }
        }

        /// <summary>
        /// With no NAT, a reply from the changed address means open internet, and no reply means a
        /// firewall blocks unsolicited UDP. The open case reports the mapped address from this
        /// response.
        /// </summary>
        private void ProcessOpenInternetTestResult(StunMessage testResponse, IPEndPoint localEndPoint)
        {
            if (testResponse != null)
            {
                DoEndQuery(new StunResult(StunNetType.OpenInternet, testResponse.MappedAddress, localEndPoint));
                queryStep = Step.End;
            }
            else
            {
                DoEndQuery(new StunResult(StunNetType.SymmetricUdpFirewall, remoteEndPoint, localEndPoint));
                queryStep = Step.End;
            }
        }

        enum Step
        {
            PublicIPTest,
            OpenInternetTest,
            FullConeTest,
            SymmetricTest,
            RestrictedTest,
            End
        }

        private static StunResult _result;
        protected delegate void EndQuery(StunResult result);
        /// <summary>
        /// Static and auto-reset, so one Set releases one waiting Query.
        /// </summary>
        private static readonly AutoResetEvent endQueryEvent = new AutoResetEvent(false);

        /// <summary>
        /// 查询stun服务器,阻塞方法
        /// </summary>
        /// <param name="host"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public static StunResult Query(String host, int port)
        {

            // If BeginQuery throws, for example when the host does not resolve, null is returned
            // without waiting. Otherwise WaitOne has no timeout and returns once DoEndQuery runs.
            try
            {
                StunClient client = new StunClient();
                client.BeginQuery(host, port, delegate(StunResult result)
                {
                    _result = result;

                });
            }
            catch (System.Exception e)
            {
                log.Error("Query failed.", e);
                return null;
            }
            endQueryEvent.WaitOne();
            return _result;
        }
        /// <summary>
        /// Sends one binding request from the caller's own socket, so the mapped address returned
        /// is that socket's public endpoint. It returns null if the server does not answer within
        /// DoTransaction's window or on any error, which is logged. As a side effect, the socket's
        /// send and receive timeouts are set to 3 seconds.
        /// </summary>
        public static IPEndPoint GetPublicEndpoint(Socket socket, String host, int port)
        {
            LangHelper.CheckNullArgument("host", host);
            LangHelper.CheckNullArgument("socket", socket);
            try
            {
                if (port < 1)
                {
                    throw new ArgumentException("Port value must be >= 1 !");
                }
                IPEndPoint serverEndpoint = new IPEndPoint(Dns.GetHostAddresses(host)[0], port);
                socket.ReceiveTimeout = 3000;
                socket.SendTimeout = 3000;

                StunMessage publicIPTestReq = new StunMessage();
                publicIPTestReq.Type = StunMessageType.BindingRequest;
                StunMessage publicIPTestRes = DoTransaction(publicIPTestReq, socket, serverEndpoint);
                if (publicIPTestRes == null)
                {
                    return null;
                }
                return publicIPTestRes.MappedAddress;
            }
            catch (Exception e)
            {
                ClientLogger.WriteException("检测公共端点失败", e);
            }
            return null;

        }
        private void GetSharedSecret()
        {
        }
        /// <summary>
        /// Resends the request, then polls up to 100 ms for a reply, repeating for about 2 seconds.
        /// A reply counts only if its transaction ID matches, so stray or late packets are skipped.
        /// Errors are printed and the loop continues; null is returned when time runs out.
        /// </summary>
        private static StunMessage DoTransaction(StunMessage request, Socket socket, IPEndPoint remoteEndPoint)
        {
            byte[] b = request.ToByteData();

            Stopwatch stw = Stopwatch.StartNew();
            while (stw.ElapsedMilliseconds < 2000)
            {
                try
                {
                    socket.SendTo(b, remoteEndPoint);
                    if (socket.Poll(100000, SelectMode.SelectRead))
                    {
                        // Each reply is read into 512 bytes, and Parse receives the whole buffer,
                        // including unused trailing bytes.
                        byte[] responseBytes = new byte[512];
                        socket.Receive(responseBytes);
                        StunMessage stunResponse = new StunMessage();
                        stunResponse.Parse(responseBytes);
                        if (request.TransactionID.Equals(stunResponse.TransactionID))
                        {
                            return stunResponse;
                        }
                    }

                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex);
                }

            }
            stw.Stop();
            return null;

        }
    }
}
