/*
 * Coordinates the peer-to-peer transfer of one or more shared files over a single data channel
 * within a dialog. StartAsSender or StartAsReceiver queues a transfer item, and the first call
 * while the selection status is None also queues SenderProc or ReceiverProc on the thread pool.
 * Those workers exchange "share-content" XML bodies over SIP describing local addresses and
 * preferred channel types, then start TCP client, TCP server, UDP and TCP relay channel creators
 * in parallel. SelectChannelCallback keeps the first channel that succeeds and signals
 * _evtSelChannel, after which the worker aborts the other creators and runs DoTransfer, which
 * cycles through the queued items one buffer at a time. A missing channel or a transfer exception
 * moves items to HTTP relay, and when the worker ends the channel is disposed and the status goes
 * back to None.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;
using Zenmevio.Client;

using WelreTia.P2P.FileTransportor;

namespace WelreTia.ShareContentV2
{
    /// <summary>
    /// 负责分发待传输的文件列表（一个或多个）。
    /// </summary>
    class ShareContentDispatcher
    {
        /// <summary>
        /// 等待选取一个信道的时间 30 秒
        /// </summary>
        private const int SelectChannelTimeout = 30000;
        /// <summary>
        /// Size of the one buffer DoTransfer allocates and reuses for every item, so each
        /// DoTransferViaChannel call moves at most 32768 bytes; the sender also passes it as the
        /// FileSenderStream block size.
        /// </summary>
        private const int ChannelBufferSize = 32 * 1024;

        /// <summary>
        /// Channel picked by SelectChannelCallback, null until some creator succeeds; set and
        /// tested under _setSelChannel, read by the worker after _evtSelChannel fires, and cleared
        /// again by DisposeChannel.
        /// </summary>
        private IDataChannel _selectedChannel;
        /// <summary>
        /// Wakes DoTransfer from its idle wait when AddSctItem queues a new item or Close runs;
        /// DoTransfer resets it before each wait.
        /// </summary>
        private ManualResetEvent _evtDelayDisposeChannel = new ManualResetEvent(false);
        /// <summary>
        /// Released when a channel is selected, when Close runs, or when the accept exchange fails
        /// or yields no client node; each worker proc resets it before starting its creators and
        /// then waits on it.
        /// </summary>
        private ManualResetEvent _evtSelChannel = new ManualResetEvent(false);
        private object _syncObjSelChannel = new object();

        /// <summary>
        /// Relay authorization delivered by OnTcpRelayAuthReceived and read only after
        /// _evtTcpRelayAuth fires.
        /// </summary>
        private string _tcpRelayAuth = string.Empty;
        /// <summary>
        /// Auto-reset, so each wait in ReceiverProcReceivedAcceptResponse consumes exactly one
        /// delivered authorization signal.
        /// </summary>
        private AutoResetEvent _evtTcpRelayAuth = new AutoResetEvent(false);
        private object _syncObjTcpRelayAuth = new object();

        /// <summary>
        /// UDP creator that ReceiverProc opens before sending its accept, so its port can be
        /// advertised; ReceiverProcReceivedAcceptResponse later connects it to the peer's UDP
        /// endpoints. It stays null when UDP is off or opening failed.
        /// </summary>
        private P2pChannelCreator _udpChannelCreator;

        /// <summary>
        /// Transport labels copied onto each item by DoTransfer and written into the sender's
        /// completion record; SenderProc overwrites them with each creator it starts, so the last
        /// kind started wins.
        /// </summary>
        private string transWay = string.Empty;
        private string transPro = string.Empty;

        private Dialog _dialog;
        private ChannelSelectionParams _channelArgs;

        /// <summary>
        /// Creators started in the current selection round; each worker proc replaces the list, and
        /// ReceiverProcReceivedAcceptResponse adds to the receiver's list from another thread.
        /// </summary>
        private List<IDataChannelCreator> _creators;
        /// <summary>
        /// Set by RemoveShareContent; when true, DoTransfer returns as soon as the queue is empty
        /// instead of keeping the channel open. The one-argument overload sets it back to false.
        /// </summary>
        private bool _toHttp;

        /// <summary>
        /// Lock for reading and setting _selectedChannel in SelectChannelCallback and Selected.
        /// </summary>
        private object _setSelChannel = new object();
        /// <summary>
        /// Lock for _sctItems; the list is kept null rather than empty once no items remain.
        /// </summary>
        private object _syncObjSctItems = new object();

        /// <summary>
        /// Queued transfer items, visited round-robin by DoTransfer through PeekSctItem.
        /// </summary>
        private List<ShareContentTransferItem> _sctItems;

        /// <summary>
        /// Builds the selection parameters from the configured share-content type and records the
        /// local addresses that WriteClientNode later advertises as inner-ip.
        /// </summary>
        public ShareContentDispatcher(Dialog dialog)
        {
            _dialog = dialog;
            _channelArgs = new ChannelSelectionParams(Configuration.FixedClientSetting.ShareContentType);
            _channelArgs.MineNetInfo.InnerIPs = ScV2Helper.GetLocalIPAddresses();
        }

        private Dialog CurrentDialog { get { return _dialog; } }
        private ChannelSelectionParams SelectionArgs { get { return _channelArgs; } }

        /// <summary>
        /// Marking the status Disposing makes a worker skip DoTransfer after its selection wait,
        /// makes ReceiverProcReceivedAcceptResponse skip the relay, and makes an idle DoTransfer
        /// leave its loop; setting all three events wakes whichever of those waits is blocked.
        /// </summary>
        public void Close()
        {
            SelectionArgs.Status = SelectionStatus.Disposing;
            _evtDelayDisposeChannel.Set();
            _evtSelChannel.Set();
            _evtTcpRelayAuth.Set();
        }

        /// <summary>
        /// The item is queued before the status check, so a transfer already running on an existing
        /// channel can pick it up. With no selection in progress, SenderProc is queued and answers
        /// the accept request itself once its creators have started; otherwise the request is
        /// answered at once and the item shares the current channel.
        /// </summary>
        public void StartAsSender(ShareContent shareContent, SipRequest reqAccept)
        {
            AddSctItem(new ShareContentTransferItem(this, shareContent, true));
            SelectionStatus status;
            // Locking _channelArgs makes the read and update of Status atomic across concurrent
            // start calls, so only one worker is queued per selection round.
            lock (_channelArgs)
            {
                status = _channelArgs.Status;
                ClientLogger.WriteGeneral("ScV2", string.Format("StartAsSender: {0}, ChannelStatus={1}, ChannelType={2} ", shareContent.FileName, status, _channelArgs.Type));
                if (status == SelectionStatus.None)
                {
                    _channelArgs.Status = SelectionStatus.Selecting;
                    ThreadPool.QueueUserWorkItem(SenderProc, new object[] { shareContent, reqAccept });
                }
                else
                {
                    AsyncSendAcceptResp(reqAccept, shareContent);
                }

                //保存发送记录。
                if (shareContent is UploadShareContent)
                {
                    (shareContent as UploadShareContent).SaveShareContentHistory();
                }
            }
        }
        /// <summary>
        /// The item that starts a new round is marked HadSendAccept because ReceiverProc sends the
        /// accept; items joining an existing round send theirs on their first pass through
        /// DoTransferViaChannel. An item joining while a round is already in progress queues no
        /// worker.
        /// </summary>
        public void StartAsReceiver(ShareContent shareContent)
        {
            ShareContentTransferItem item = new ShareContentTransferItem(this, shareContent, false);
            AddSctItem(item);
            SelectionStatus status;
            lock (_channelArgs)
            {
                status = _channelArgs.Status;
                ClientLogger.WriteGeneral("ScV2", string.Format("StartAsReceiver: {0}, ChannelStatus={1}, ChannelType={2} ", shareContent.FileName, status, _channelArgs.Type));
                if (status == SelectionStatus.None)
                {
                    _channelArgs.Status = SelectionStatus.Selecting;
                    item.HadSendAccept = true;
                    ThreadPool.QueueUserWorkItem(ReceiverProc, shareContent);
                }
                //保存接收文件下载记录。
                if (shareContent is DownLoadShareContent)
                {
                    (shareContent as DownLoadShareContent).SaveContentDownloadMessage();
                }
            }
        }

        /// <summary>
        /// The value is stored before the event is set, so the thread waiting in
        /// ReceiverProcReceivedAcceptResponse reads the new authorization.
        /// </summary>
        internal void OnTcpRelayAuthReceived(string auth)
        {
            _tcpRelayAuth = auth;
            _evtTcpRelayAuth.Set();
        }

        /// <summary>
        /// 仅用于移除交互未建立的情况。下同。
        /// </summary>
        /// <param name="sc"></param>
        public void RemoveShareContent(ShareContent sc)
        {
            RemoveShareContent(sc, false);
        }
        /// <summary>
        /// Removes and disposes the first item whose ShareContent is the same reference, saving its
        /// resume point through RemoveSctItem; the flag is stored even when nothing matches.
        /// RemoveSctItem takes the same lock again, which Monitor locks allow, and the break is
        /// needed because the list changes during the loop.
        /// </summary>
        public void RemoveShareContent(ShareContent sc, bool tohttp)
        {
            lock (_syncObjSctItems)
            {
                _toHttp = tohttp;

                if (_sctItems != null)
                {
                    foreach (ShareContentTransferItem item in _sctItems)
                    {
                        if (item.ShareContent == sc)
                        {
                            RemoveSctItem(item);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>转为http中继或取消传输</summary>
        private void AbortAllShareContents(Exception ex)
        {
            // Aborts every creator with no channel kept, then takes a snapshot of the items and
            // clears the list under the lock; outside the lock each item is removed, disposed and
            // switched to HTTP relay. When the list is already null nothing is switched, so a
            // second call leaves the items alone.
            string s = "AbortAllShareContents - ";
            if (ex != null)
            {
                s += ex.ToString();
            }
            ClientLogger.WriteGeneral("ScV2", s, LogLevel.Error);

            AbortChannelCreators(null);
            ShareContentTransferItem[] items = null;
            lock (_syncObjSctItems)
            {
                if (_sctItems != null)
                {
                    items = new ShareContentTransferItem[_sctItems.Count];
                    _sctItems.CopyTo(items);
                    // Nulling the list under the lock means PeekSctItem in a running DoTransfer
                    // sees no more items from this point.
                    _sctItems = null;
                }
                else
                {
                    return;
                }
            }
            foreach (ShareContentTransferItem item in items)
            {
                RemoveSctItem(item);
                item.SwitchToHttpRelayMode();
            }
        }

        /// <summary>根据发送方的选择逻辑实现的线程模型。</summary>
        private void SenderProc(object state)
        {
            IDataChannel dataChannel = null;
            try
            {
                // A pool thread is named only when it has no name yet, because pool threads are
                // reused and a thread's name can be set only once.
                if (string.IsNullOrEmpty(Thread.CurrentThread.Name)) Thread.CurrentThread.Name = "Zenmevio.Client.Pc.ScV2.SenderProc";
                _creators = new List<IDataChannelCreator>();
                // State is the two-element array built by StartAsSender: the ShareContent, then
                // the peer's accept request.
                object[] args = state as object[];
                ShareContent shareContent = (ShareContent)args[0];
                SipRequest reqAccept = (SipRequest)args[1];
                ChannelSelectionParams channelArgs = SelectionArgs;
                ClientLogger.WriteGeneral("ScV2", "SenderProc...\r\n" + reqAccept.Message.Body);

                XmlDocument xd = new XmlDocument();
                // With no resolver, external resources referenced by the peer's XML body are not
                // fetched.
                xd.XmlResolver = null;
                xd.LoadXml(reqAccept.Message.Body);
                // The client element carries the peer's addresses and prefer-types;
                // ParseClientNode stores the addresses in BuddyNetInfo and returns the peer's
                // channel types.
                XmlNode xnClient = xd.DocumentElement.SelectSingleNode("client");
                //用接收组件优先请求的文件通道
                ShareContentType channelTypes = ParseClientNode(xnClient);

                // Clearing the selection and the event first keeps a signal left over from an
                // earlier round from ending this round's wait at once.
                _selectedChannel = null;
                _evtSelChannel.Reset();

                // Prewait is a delay in seconds before the relay attempt; a nonzero maxwait only
                // means that at least one creator was started.
                int prewait = 0;
                int maxwait = 0;
                // A TCP client attempt needs local support, the peer's TcpClient flag and a usable
                // peer TCP port; one connection is started for each of the peer's inner addresses,
                // and the loop stops as soon as any of them has been selected.
                if (channelArgs.PlayAsTcpClient && (0 != (channelTypes & ShareContentType.TcpClient)) && SelectionArgs.BuddyNetInfo.IsTcpAvailable)
                {
                    try
                    {
                        //客户端以选择优先展开
                        foreach (IPAddress ip in SelectionArgs.BuddyNetInfo.InnerIPs)
                        {
                            if (Selected) break;
                            IPEndPoint remoteEP = new IPEndPoint(ip, SelectionArgs.BuddyNetInfo.TcpPort);
                            P2pChannelCreator channelCreator = new P2pChannelCreator(SelectChannelCallback, shareContent.SessionGuid, true, 0, 0);
                            channelCreator.AsyncCreateTcpClientChannel(remoteEP);
                            _creators.Add(channelCreator);
                            transPro = "tcp";
                            transWay = "tcp";
                        }
                        maxwait = SelectChannelTimeout;//30秒 
                    }
                    catch (Exception ex)
                    {
                        ClientLogger.WriteGeneral("ScV2", ex.ToString(), LogLevel.Error);
                    }
                }

                // The listening port goes into MineNetInfo.TcpPort before AsyncSendAcceptResp,
                // because WriteClientNode reads it for the tcp-port attribute.
                if (channelArgs.PlayAsTcpServer && (0 != (channelTypes & ShareContentType.TcpServer)))
                {
                    try
                    {
                        if (!Selected)
                        {
                            P2pChannelCreator channelCreator = new P2pChannelCreator(SelectChannelCallback, shareContent.SessionGuid, true, 0, 0);
                            IPEndPoint localEP = channelCreator.AsyncCreateTcpServerChannel();
                            SelectionArgs.MineNetInfo.TcpPort = localEP.Port;
                            _creators.Add(channelCreator);
                            transPro = "tcp";
                            transWay = "tcp";
                            maxwait = SelectChannelTimeout;//30秒
                        }
                    }
                    catch (Exception ex)
                    {
                        ClientLogger.WriteGeneral("ScV2", ex.ToString(), LogLevel.Error);
                    }
                }

                // UDP is tried only when the peer reported at least one UDP endpoint.
                if (channelArgs.PlayAsUdp && (0 != (channelTypes & ShareContentType.Udp)))
                {
                    try
                    {
                        if (!Selected)
                        {
                            IList<IPEndPoint> remoteUdps = SelectionArgs.BuddyNetInfo.GetAllUdpEPs();
                            if (remoteUdps.Count > 0)
                            {
                                if (prewait > 0)
                                {
                                    Thread.Sleep(prewait * 1000);
                                }

                                int port = 0;
                                string stunserver = P2PManager.Instace.StunHost + ":" + P2PManager.Instace.StunPort;
                                int localPort = 0;
                                IPEndPoint ipep;

                                // The STUN check supplies the NAT type, outer endpoint and local
                                // UDP port that the accept response advertises; a channel is
                                // opened only for a usable type and a positive port. Prewait
                                // becomes 5 even when no channel was opened, which delays the
                                // relay attempt.
                                SelectionArgs.MineNetInfo.NetType = ScV2Helper.CheckStunType(stunserver, ref port, out ipep, out localPort);

                                SelectionArgs.MineNetInfo.OutterUdpEP = ipep;
                                SelectionArgs.MineNetInfo.InnerUdpPort = port;
                                if (NetworkType.UdpNotAvailable != SelectionArgs.MineNetInfo.NetType)
                                {
                                    if (port > 0)
                                    {
                                        P2pChannelCreator udpChannelCreator = new P2pChannelCreator(SelectChannelCallback, shareContent.SessionGuid, true, 0, 0);
                                        udpChannelCreator.OpenUdpChannel(port);
                                        udpChannelCreator.AsyncConnectUdpChannel(remoteUdps);
                                        _creators.Add(udpChannelCreator);
                                        transPro = "udp";
                                        transWay = "udp";
                                    }
                                }
                                prewait = 5;
                                maxwait = SelectChannelTimeout;//30秒 
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ClientLogger.WriteGeneral("ScV2", ex.ToString(), LogLevel.Error);
                    }
                }

                // The response is sent only after the TCP and UDP details are filled in, because
                // WriteClientNode reads them; it is sent even when every creator failed.
                AsyncSendAcceptResp(reqAccept, shareContent);

                // The relay waits up to prewait seconds for an earlier channel; with prewait 0,
                // WaitOne returns at once. For example, after a UDP attempt prewait is 5, so the
                // relay sender starts about 5 seconds later unless TCP or UDP was selected first.
                if (channelArgs.PlayAsTcpRelay && (0 != (channelTypes & ShareContentType.TcpRelay)))
                {
                    if (!Selected)
                    {
                        if (!_evtSelChannel.WaitOne(prewait * 1000, false))
                        {
                            TcpRelayChannelCreator trncSender = TcpRelayChannelCreator.CreateInstance(CurrentDialog);
                            trncSender.AsyncCreateSender(shareContent.SessionGuid, (uint)shareContent.FileSize, SelectChannelCallback);
                            _creators.Add(trncSender);
                            transPro = "tcp";
                            transWay = "tcpRelay";
                            maxwait = SelectChannelTimeout;//30秒 
                        }
                    }
                }

                // When no creator was started, the channel stays null and DoTransfer then moves
                // every queued item to HTTP relay. Otherwise the wait is a full 30000 ms after the
                // relay step.
                if (maxwait > 0)
                {
                    if (!_evtSelChannel.WaitOne(SelectChannelTimeout, false))
                    {
                        ClientLogger.WriteGeneral("ScV2", "自适应channel超时", LogLevel.Error);
                    }
                }
                dataChannel = _selectedChannel;

                // Creators are aborted before the transfer begins; any creator that still reports
                // success afterwards finds _selectedChannel set and its channel is disposed in
                // SelectChannelCallback.
                AbortChannelCreators(dataChannel);

                // The transfer is skipped when Close changed the status to Disposing during the
                // wait.
                if (channelArgs.Status == SelectionStatus.Selecting)
                {
                    DoTransfer(dataChannel);
                }
            }
            catch (Exception ex)
            {
                // Any failure while setting up moves all items to HTTP relay and records an error;
                // the finally block then disposes the channel and resets the status to None, so
                // the next start call opens a new round.
                AbortAllShareContents(ex);
                RecordErrorToSoldetia("", "exception", "建立信道 发生错误");
            }
            finally
            {
                DisposeChannel(dataChannel);
            }
        }

        private void AbortChannelCreators(IDataChannel selectedChannel)
        {
            try
            {
                // The list is read once into a local, and creators are aborted from last to first.
                // The try block wraps the whole loop, so one throwing Abort skips the remaining
                // creators and is only logged.
                List<IDataChannelCreator> creators = _creators;
                if (creators != null && creators.Count > 0)
                {
                    for (int i = creators.Count - 1; i >= 0; i--)
                    {
                        IDataChannelCreator creator = creators[i];
                        creator.Abort(selectedChannel);
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException("AbortChannelCreators", ex);
            }
        }

        internal void AsyncSendAcceptResp(SipRequest req, ShareContent sc)
        {
            try
            {
                // The response body is a share-content element holding only this side's client
                // node. A failure to build or send it moves every queued item to HTTP relay.
                SipResponse resp = CurrentDialog.Owner.CreateSipResponse(req);
                StringWriter sw = new StringWriter();
                XmlTextWriter writer = new XmlTextWriter(sw);
                writer.WriteStartElement("share-content");
                WriteClientNode(writer);
                writer.WriteEndElement();
                writer.Flush();
                writer.Close();
                resp.Message.Body = sw.ToString();
                CurrentDialog.SendSipMessage(resp);

                ClientLogger.WriteGeneral("ScV2", "AsyncSendAcceptResp:\r\n" + resp.Message.Body);
            }
            catch (Exception ex)
            {
               AbortAllShareContents(ex);
               RecordErrorToSoldetia("", "sipc", "AsyncSendAcceptResp 发送消息失败");
            }
        }

        /// <summary>根据接收方的响应逻辑实现的线程模型。</summary>
        private void ReceiverProc(object state)
        {
            IDataChannel dataChannel = null;
            // Clearing the UDP creator keeps ReceiverProcReceivedAcceptResponse from connecting a
            // creator left from an earlier round.
            _udpChannelCreator = null;
            try
            {
                if (string.IsNullOrEmpty(Thread.CurrentThread.Name)) Thread.CurrentThread.Name = "Zenmevio.Client.Pc.ScV2.ReceiverProc";
                _creators = new List<IDataChannelCreator>();
                ChannelSelectionParams channelArgs = SelectionArgs;
                ShareContent shareContent = (ShareContent)state;                
                

                //不管是否启用了p2p，都建立自己支持的所有通道。
                ClientLogger.WriteGeneral("ScV2", "ReceiverProc...");

                _selectedChannel = null;
                _evtSelChannel.Reset();
                //发送自己准备好的可接收的通道给发送方选择，然后等待发送方确定。
                if (channelArgs.PlayAsTcpServer)
                {
                    try
                    {
                        // The receiver opens its own listener first so that its port can be
                        // advertised in the accept.
                        P2pChannelCreator channelCreator = new P2pChannelCreator(SelectChannelCallback, shareContent.SessionGuid, false, 0, 0);
                        IPEndPoint localEP = channelCreator.AsyncCreateTcpServerChannel();
                        SelectionArgs.MineNetInfo.TcpPort = localEP.Port;
                        _creators.Add(channelCreator);
                    }
                    catch (Exception ex)
                    {
                        ClientLogger.WriteGeneral("ScV2", ex.ToString(), LogLevel.Error);
                    }
                }

                if (channelArgs.PlayAsUdp)
                {
                    try
                    {
                        int port = 0;
                        IPEndPoint ipep;
                        int localPort;
                        string stunserver = P2PManager.Instace.StunHost + ":" + P2PManager.Instace.StunPort;
                        // Unlike SenderProc, the UDP channel is opened whatever NAT type or port
                        // the STUN check returns.
                        SelectionArgs.MineNetInfo.NetType = ScV2Helper.CheckStunType(stunserver, ref port, out ipep, out localPort);
                        SelectionArgs.MineNetInfo.OutterUdpEP = ipep;
                        SelectionArgs.MineNetInfo.InnerUdpPort = port;

                        _udpChannelCreator = new P2pChannelCreator(SelectChannelCallback, shareContent.SessionGuid, false, 0, 0);
                        _udpChannelCreator.OpenUdpChannel(port);
                        _creators.Add(_udpChannelCreator);
                    }
                    catch (Exception ex)
                    {
                        ClientLogger.WriteGeneral("ScV2", ex.ToString(), LogLevel.Error);
                    }
                }

                // The accept is sent only after the listener port and STUN results are stored,
                // because WriteClientNode reads them.
                AsyncSendAccept(shareContent);

                //等待发送方选择，如果收到，那么创建通道。
                if (!_evtSelChannel.WaitOne(ShareContentDispatcher.SelectChannelTimeout, false))
                {
                    ClientLogger.WriteGeneral("ScV2", "自适应channel超时", LogLevel.Error);
                }
                dataChannel = _selectedChannel;

                AbortChannelCreators(dataChannel);

                if (channelArgs.Status == SelectionStatus.Selecting)
                {
                    DoTransfer(dataChannel);
                }
            }
            catch (Exception ex)
            {
                AbortAllShareContents(ex);
                RecordErrorToSoldetia("", "exception", "ReceiverProc,即接收者创建的通道 发生错误");
            }
            finally
            {
                DisposeChannel(dataChannel);
            }
        }

        #region 4种传输通道选择中，不稳定的通道，要等选取完后才断开。
        /// <summary>
        /// Idle time in milliseconds that DoTransfer keeps a channel open for new items: 5 × 60 ×
        /// 1000 = 300000, or five minutes.
        /// </summary>
        private int DelayDisposeChannel
        {
            get
            {
                return 5 * 60 * 1000;
            }
        }

        /// <summary>
        /// Clears the selection, disposes the channel and resets the status to None even after
        /// Close set Disposing; exceptions are swallowed because this runs in the workers' finally
        /// blocks.
        /// </summary>
        private void DisposeChannel(IDataChannel channel)
        {
            try
            {
                _selectedChannel = null;
                if (channel != null) channel.Dispose();
                SelectionArgs.Status = SelectionStatus.None;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Installed as the channel's NeedToDiscardDataPackage check: it returns false when a
        /// queued item has the header's session id, and true otherwise, including when no items are
        /// queued.
        /// </summary>
        private bool CheckDataPackageDiscardable(DataChannelProtocolHeader header)
        {
            lock (_syncObjSctItems)
            {
                if (_sctItems != null)
                {
                    //有这个ID文件传输
                    foreach (ShareContentTransferItem item in _sctItems)
                    {
                        if (item.ShareContent.SessionGuid.Equals(header.SessionID))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Sets the status to Transferring and loops over the queued items, giving each one buffer
        /// step per visit until the queue empties and the idle wait ends. A null channel is treated
        /// as a failed transfer, so each item is switched to HTTP relay.
        /// </summary>
        private void DoTransfer(IDataChannel channel)
        {
            ClientLogger.WriteGeneral("ScV2", "DoTransfer...");

            SelectionArgs.Status = SelectionStatus.Transferring;
            byte[] buffer = new byte[ShareContentDispatcher.ChannelBufferSize];
            // Round-robin position passed to PeekSctItem, so several queued files advance in turn
            // over one channel.
            int nextIndex = 0;

            while (true)
            {               
                ShareContentTransferItem scItem = PeekSctItem(ref nextIndex);
                if (scItem == null)
                {
                    if (channel == null)
                    {
                        break;
                    }

                    // Once a removal requested HTTP relay, the loop returns as soon as the queue
                    // is empty rather than idling.
                    if (_toHttp)
                    {
                        return;
                    }

                    // The event is reset and the list checked again because AddSctItem may have
                    // added an item and set the event between the empty peek and this reset;
                    // without the recheck that item would wait out the full idle period.
                    _evtDelayDisposeChannel.Reset();
                    lock (_syncObjSctItems)
                    {
                        if (_sctItems != null && _sctItems.Count > 0)
                        {
                            continue;
                        }
                    }
                    if (DelayDisposeChannel > 0)
                    {
                        // A wake-up with the status still Transferring means a new item arrived,
                        // so the loop continues. A wake-up caused by Close, or five minutes with
                        // no new item, ends the transfer.
                        if (_evtDelayDisposeChannel.WaitOne(DelayDisposeChannel, false))
                        {
                            if (SelectionArgs.Status != SelectionStatus.Transferring)
                            {
                                break;
                            }
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }

                // A missing channel takes the same path as a transfer exception.
                bool exception = null == channel;
                if (!exception)
                {
                    try
                    {
                        scItem.TransPro = transPro;
                        scItem.TransWay = transWay;
                        // True means the file is complete, so the item is removed, which saves its
                        // state and disposes it.
                        if (scItem.DoTransferViaChannel(channel, buffer))
                        {
                            RemoveSctItem(scItem);
                        }
                    }
                    catch (SocketException ex)
                    {
                        ClientLogger.WriteGeneral("ScV2 to HttpRelay", string.Format("SocketErrorCode:{0} , ErrorCode:{1} , NativeErrorCode:{2} \r\n {3}", ex.SocketErrorCode, ex.ErrorCode, ex.NativeErrorCode, ex), LogLevel.Error);
                        exception = true;
                    }
                    catch (Exception ex)
                    {
                        ClientLogger.WriteGeneral("ScV2 to HttpRelay", ex.ToString(), LogLevel.Error);
                        exception = true;
                    }
                }

                if (exception)
                {
                    // An item already disposing was removed elsewhere, for example by
                    // RemoveShareContent, so it is not switched to relay again. The loop ends only
                    // when no items remain; otherwise the remaining items keep using the same
                    // channel.
                    if (!scItem.Disposing)
                    {
                        scItem.SwitchToHttpRelayMode();
                        RemoveSctItem(scItem);
                    }
                    lock (_syncObjSctItems)
                    {
                        if (_sctItems == null || _sctItems.Count == 0)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>接收方收到发送方回复的Accept-Response后相关建立信道逻辑</summary>
        private void ReceiverProcReceivedAcceptResponse(object state)
        {
            // Runs on a pool thread after the sender's OK to the accept request; the ShareContent
            // comes from the request Context set in AsyncSendAccept.
            ShareContent shareContent = null;
            try
            {
                if (string.IsNullOrEmpty(Thread.CurrentThread.Name)) Thread.CurrentThread.Name = "Zenmevio.Client.Pc.ScV2.ReceiverProcReceivedAcceptResponse";
                SipResponse resp = (SipResponse)state;
                shareContent = (ShareContent)resp.Request.Context;
                //用发送组件优先请求的文件通道
                ChannelSelectionParams channelArgs = SelectionArgs;
                ClientLogger.WriteGeneral("ScV2", "ReceiverProcReceivedAcceptResponse:\r\n" + resp.Message.Body);

                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.LoadXml(resp.Message.Body);
                XmlNode xnClient = xd.DocumentElement.SelectSingleNode("client");
                // Without a client node, the selection wait is released with no channel, so
                // ReceiverProc passes null to DoTransfer and the items move to HTTP relay.
                if (xnClient == null)
                {
                    _evtSelChannel.Set();
                    return;
                }

                ShareContentType channelTypes = ParseClientNode(xnClient);

                int prewait = 0;
                // Same TCP client attempt as in SenderProc, aimed at the sender's inner addresses;
                // prewait 1 gives these connections a one-second head start over UDP.
                if (SelectionArgs.PlayAsTcpClient && (0 != (channelTypes & ShareContentType.TcpClient)) && SelectionArgs.BuddyNetInfo.IsTcpAvailable)
                {
                    try
                    {
                        //客户端
                        foreach (IPAddress ip in SelectionArgs.BuddyNetInfo.InnerIPs)
                        {
                            if (Selected) break;
                            IPEndPoint remoteEP = new IPEndPoint(ip, SelectionArgs.BuddyNetInfo.TcpPort);
                            P2pChannelCreator channelCreator = new P2pChannelCreator(SelectChannelCallback, shareContent.SessionGuid, false, 0, 0);
                            channelCreator.AsyncCreateTcpClientChannel(remoteEP);
                            _creators.Add(channelCreator);
                        }
                        prewait = 1;
                    }
                    catch (Exception ex)
                    {
                        ClientLogger.WriteGeneral("ScV2", ex.ToString(), LogLevel.Error);
                    }
                }

                // UDP connects only the creator ReceiverProc opened; afterwards prewait is 5. When
                // UDP does not apply, prewait drops to 0 so the relay wait uses the full timeout.
                if (SelectionArgs.PlayAsUdp && (0 != (channelTypes & ShareContentType.Udp)) && SelectionArgs.BuddyNetInfo.IsUdpAvailable)
                {
                    try
                    {
                        if (!Selected && _udpChannelCreator != null)
                        {
                            if (prewait > 0) Thread.Sleep(prewait * 1000);

                            _udpChannelCreator.AsyncConnectUdpChannel(SelectionArgs.BuddyNetInfo.GetAllUdpEPs());
                            prewait = 5;
                        }
                    }
                    catch (Exception ex)
                    {
                        ClientLogger.WriteGeneral("ScV2", ex.ToString(), LogLevel.Error);
                    }
                }
                else
                {
                    prewait = 0;
                }

                if (!Selected && SelectionArgs.PlayAsTcpRelay && (0 != (channelTypes & ShareContentType.TcpRelay)))
                {
                    // The authorization wait is shortened by prewait; for example, after TCP and
                    // UDP attempts it is 30000 − 5 × 1000 = 25000 ms. The relay receiver starts
                    // only if the round is still selecting and nothing has been selected.
                    if (_evtTcpRelayAuth.WaitOne(SelectChannelTimeout - prewait * 1000, false) && SelectionArgs.Status == SelectionStatus.Selecting)
                    {
                        if (!Selected)
                        {
                            TcpRelayChannelCreator trncReceiver = TcpRelayChannelCreator.CreateInstance(CurrentDialog);
                            trncReceiver.AsyncCreateReceiver(shareContent.SessionGuid, (uint)shareContent.FileSize, _tcpRelayAuth, SelectChannelCallback);
                            _creators.Add(trncReceiver);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Releasing the selection wait lets ReceiverProc stop waiting instead of running
                // out the full timeout.
                ClientLogger.WriteGeneral("ScV2", "ReceiverProcReceivedAcceptResponse:\r\n" + ex.ToString(), LogLevel.Error);
                RecordErrorToSoldetia("", "exception", "接收请求回应发生错误");
                _evtSelChannel.Set();
            }
        }

        #endregion

        #region 三种传输方式检测，第一个判断可行，判断后不再判断。
        /// <summary>
        /// 根据渠道决定发送本信道是可以使用的，在C2c的情况下，信道协议简化协商
        /// <remarks>接收方发送</remarks>
        /// </summary>
        internal void AsyncSendAccept(ShareContent sc)
        {
            // Sends an in-dialog "IN" request with the next CSeq, addressed to the original
            // recipient. Its body is a share-content element with action="accept", the file id, an
            // optional completesize and this side's client node.
            SipRequest reqAccept = CurrentDialog.InnerCreateSipRequest("IN", CurrentDialog.CallId, CurrentDialog.NextCSeq);
            reqAccept.Message.AddHeader(new SipcToHeader(sc.OriginalTo));//扩展回话的时候以原始接受方uri

            StringWriter sw = new StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);
            writer.WriteStartElement("share-content");
            writer.WriteAttributeString("action", "accept");
            writer.WriteStartElement("file");
            writer.WriteAttributeString("id", sc.Id);
            //如果是发送的断点续传的文件，那么发送已经传送的字节数
            if (sc.LastTimeCompleteSize != 0)
            {
                string completesize = sc.LastTimeCompleteSize.ToString();
                try
                {
                    string tempFilePath = TransportingFile.GetTempFileName(sc.FilePath, sc.First100MMd5);
                    if (!File.Exists(tempFilePath))
                    {
                        sc.LastTimeCompleteSize = 0;
                        completesize = "0";
                    }
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException(ex);
                    sc.LastTimeCompleteSize = 0;
                    completesize = "0";
                }
                writer.WriteAttributeString("completesize", completesize);
            }
            writer.WriteEndElement();
            WriteClientNode(writer);
            writer.WriteEndElement();
            writer.Flush();
            writer.Close();
            reqAccept.Message.Body = sw.ToString();
            // The Context lets ReceiverProcReceivedAcceptResponse recover the ShareContent from
            // the response.
            reqAccept.Context = sc;

            ClientLogger.WriteGeneral("ScV2", "AsyncSendAccept:\r\n" + reqAccept.Message.Body);
            // An OK final response continues in ReceiverProcReceivedAcceptResponse. Send failures
            // and timeouts abort every item only while the round is still selecting, so a late
            // failure after the transfer started or after Close is ignored.
            reqAccept.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(SipcAccept_FinalResponseReceived);
            reqAccept.SendMessageFailed += delegate(object sender, FailedEventArgs e) { if (SelectionArgs.Status == SelectionStatus.Selecting) AbortAllShareContents(new Exception("AsyncSendAccept - SendMessageFailed", e.FailedException)); };
            reqAccept.WaitResponseTimeout += delegate { if (SelectionArgs.Status == SelectionStatus.Selecting) AbortAllShareContents(new Exception("AsyncSendAccept - WaitResponseTimeout")); };
            CurrentDialog.SendSipMessage(reqAccept);
        }


        #region var to string

        /// <summary>
        /// Addresses travel as StringHelper.Hex2Str of the raw address bytes, and ParseIPAddress
        /// reverses this with Str2Hex.
        /// </summary>
        private static string IPAddressToString(IPAddress addr)
        {
            return StringHelper.Hex2Str(addr.GetAddressBytes());
        }
        private static IPAddress ParseIPAddress(string addrStr)
        {
            return new IPAddress(StringHelper.Str2Hex(addrStr));
        }

        /// <summary>
        /// Stores the peer's ports and addresses in BuddyNetInfo and returns its prefer-types
        /// parsed as hexadecimal; for example, "1F" gives 31. When the attribute is missing or not
        /// hexadecimal, the result stays ShareContentType.All.
        /// </summary>
        private ShareContentType ParseClientNode(XmlNode xnClient)
        {
            string strOuterIP = XmlHelper.ReadXmlAttributeString(xnClient, "outer-ip");
            int outerUdpPort = XmlHelper.ReadXmlAttributeInt32(xnClient, "udp-outer-port", 0);
            string strInnerIP = XmlHelper.ReadXmlAttributeString(xnClient, "inner-ip");
            SelectionArgs.BuddyNetInfo.InnerUdpPort = XmlHelper.ReadXmlAttributeInt32(xnClient, "udp-inner-port", 0);
            SelectionArgs.BuddyNetInfo.TcpPort = XmlHelper.ReadXmlAttributeInt32(xnClient, "tcp-port", 0);
            string strTypes = XmlHelper.ReadXmlAttributeString(xnClient, "prefer-types");

            ShareContentType channelTypes = ShareContentType.All;
            try
            {

                int iTypes;
                if (int.TryParse(strTypes, System.Globalization.NumberStyles.HexNumber, null, out iTypes))
                {
                    channelTypes = (ShareContentType)iTypes;
                }
            }
            catch
            {
                //容错,如果没有填写就取默认
            }

            try
            {
                // Addresses are separated by ';'. Because the try block wraps the whole loop, an
                // entry that fails to parse stops the remaining ones while keeping those already
                // added.
                foreach (string str in strInnerIP.Split(';'))
                {
                    SelectionArgs.BuddyNetInfo.InnerIPs.Add(ParseIPAddress(str));
                }
            }
            catch
            {
            }

            // The outer UDP endpoint is set only when both the port and the address are present;
            // otherwise it is cleared to null.
            if (outerUdpPort > 0 && !string.IsNullOrEmpty(strOuterIP))
            {
                SelectionArgs.BuddyNetInfo.OutterUdpEP = new IPEndPoint(ParseIPAddress(strOuterIP), outerUdpPort);
            }
            else
            {
                SelectionArgs.BuddyNetInfo.OutterUdpEP = null;
            }
            return channelTypes;
        }

        /// <summary>
        /// Writes this side's client element with prefer-types in uppercase hexadecimal, for
        /// example 31 as "1F". Addresses are written only when acting as UDP or TCP server; the UDP
        /// fields depend on the STUN results, and tcp-port appears only once a listener port is
        /// known.
        /// </summary>
        private void WriteClientNode(XmlWriter writer)
        {
            IPEndPoint outterUdpEP = SelectionArgs.MineNetInfo.OutterUdpEP;
            writer.WriteStartElement("client");
            writer.WriteAttributeString("prefer-types", ((int)SelectionArgs.Type).ToString("X"));

            if (SelectionArgs.PlayAsUdp || SelectionArgs.PlayAsTcpServer)
            {
                StringBuilder sb = new StringBuilder();
                foreach (IPAddress ip in SelectionArgs.MineNetInfo.InnerIPs)
                {
                    if (sb.Length > 0) sb.Append(';');
                    sb.Append(IPAddressToString(ip));
                }
                if (sb.Length > 0)
                {
                    writer.WriteAttributeString("inner-ip", sb.ToString());
                }

                if (SelectionArgs.PlayAsUdp)
                {
                    writer.WriteAttributeString("net-type", ((int)SelectionArgs.MineNetInfo.NetType).ToString());
                    if (outterUdpEP != null)
                    {
                        writer.WriteAttributeString("outer-ip", IPAddressToString(outterUdpEP.Address));
                        writer.WriteAttributeString("udp-outer-port", outterUdpEP.Port.ToString());
                    }
                    if (SelectionArgs.MineNetInfo.InnerUdpPort > 0)
                    {
                        writer.WriteAttributeString("udp-inner-port", SelectionArgs.MineNetInfo.InnerUdpPort.ToString());
                    }
                }
                if (SelectionArgs.PlayAsTcpServer && SelectionArgs.MineNetInfo.TcpPort > 0)
                {
                    writer.WriteAttributeString("tcp-port", SelectionArgs.MineNetInfo.TcpPort.ToString());
                }
            }

            writer.WriteEndElement();
        }
        #endregion var to string

        private void SipcAccept_FinalResponseReceived(object sender, SipResponseReceivedEventArgs e)
        {
            // Responses that arrive after the round stopped selecting are ignored.
            if (SelectionArgs.Status != SelectionStatus.Selecting)
            {
                return;
            }
            if (e.Response.IsOK)
            {
                ThreadPool.QueueUserWorkItem(ReceiverProcReceivedAcceptResponse, e.Response);
            }
            else
            {
                // A non-OK response moves every item to HTTP relay and releases ReceiverProc's
                // selection wait.
                AbortAllShareContents(new Exception(e.Response.ToString()));
                _evtSelChannel.Set();
            }
        }

        /// <summary>
        /// The first successful channel wins under the lock: it gets the discard check, is stored,
        /// and releases the worker's wait. A later success, or a failure that still carries a
        /// channel, falls through and that channel is disposed.
        /// </summary>
        private void SelectChannelCallback(ShareContentType channelType, IDataChannel channel, bool successed, Exception failedEx)
        {
            if (successed)
            {
                lock (_setSelChannel)
                {
                    if (_selectedChannel == null)
                    {
                        ClientLogger.WriteGeneral("ScV2", "SelectChannelCallback - successed selected " + channelType.ToString());
                        channel.NeedToDiscardDataPackage = CheckDataPackageDiscardable;
                        _selectedChannel = channel;
                        _evtSelChannel.Set();
                        return;
                    }
                }
            }
            else
            {
                // A failed TcpClient, TcpServer or Udp attempt removes that type from the
                // selection parameters; relay failures leave them unchanged.
                switch (channelType)
                {
                    case ShareContentType.TcpClient:
                    case ShareContentType.TcpServer:
                    case ShareContentType.Udp:
                        SelectionArgs.RemoveTypes(channelType);
                        break;
                }
            }
            if (channel != null)
                channel.Dispose();
        }

        private bool Selected
        {
            get 
            {
                lock (_setSelChannel)
                {
                    return _selectedChannel != null;
                }
            }
        }

        /// <summary>
        /// The list is created on first use, and the idle event is set after adding so a waiting
        /// DoTransfer wakes to serve the item.
        /// </summary>
        private void AddSctItem(ShareContentTransferItem item)
        {
            lock (_syncObjSctItems)
            {
                if (_sctItems == null)
                {
                    _sctItems = new List<ShareContentTransferItem>();
                }
                _sctItems.Add(item);
            }
            _evtDelayDisposeChannel.Set();
        }

        /// <summary>
        /// The list becomes null once the last item leaves. Resume state is saved and the item
        /// disposed outside the lock, even when the item was not in the list.
        /// </summary>
        private void RemoveSctItem(ShareContentTransferItem item)
        {
            lock (_syncObjSctItems)
            {
                if (_sctItems != null)
                {
                    _sctItems.Remove(item);
                    if (_sctItems.Count <= 0)
                    { 
                        _sctItems = null;
                    }
                }
            }
            //保存文件传输断点信息。
            item.UpdateIncompleteInfo();
            item.Dispose();
        }
        /// <summary>
        /// Returns the item at index and advances it, wrapping to 0 when the index is out of range;
        /// for example, with 3 items and index 3 it returns item 0 and leaves index at 1. Cancelled
        /// items are removed and the index stepped back before retrying; for example, with [A,B,C],
        /// index 1 and B cancelled, B is removed and the call returns C with index 2.
        /// </summary>
        private ShareContentTransferItem PeekSctItem(ref int index)
        {
            ShareContentTransferItem item = null;
            lock (_syncObjSctItems)
            {
                if (_sctItems == null) { return null; }
                if (_sctItems.Count == 0) { return null; }
                if (index < 0 || index >= _sctItems.Count)
                {
                    index = 0;
                }
                item = _sctItems[index++];
            }
            if (item.ShareContent.IsCancel)
            {
                RemoveSctItem(item);
                index--;
                return PeekSctItem(ref index);
            }
            return item;
        }
        #endregion

        /// <summary>
        /// Formats an RAA record with the server time and the given code, type and summary, and
        /// hands it to the dialog owner's SoldetiaManager.
        /// </summary>
        private void RecordErrorToSoldetia(string code, string errortype, string summary)
        {
            string log = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>",
                User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), code, errortype, summary);
            _dialog.Owner.SoldetiaManager.Record(log);
        }


        /// <summary>
        /// Holds one file's transfer in one direction: it opens the local file lazily, wraps the
        /// channel in a sender or receiver stream on its first pass, and tracks the offset for
        /// progress reporting and resuming.
        /// </summary>
        private class ShareContentTransferItem : IDisposable
        {
            private ShareContentDispatcher _dispatcher;
            private ShareContent _sc;
            private bool _playAsSender;

            private FileStream _fs;
            private TransportingFile _tf;
            private Stream _senderStream;
            private Stream _receiverStream;

            /// <summary>
            /// Absolute file position, starting at the resume offset; exposed as CompleteSize.
            /// </summary>
            private long _offset;
            /// <summary>
            /// Bytes moved since rate timing began, used to compute Rate.
            /// </summary>
            private long _transferredSize;
            /// <summary>
            /// Environment.TickCount values in milliseconds; 0 means timing has not started yet.
            /// </summary>
            private int _tickStarted, _tickLastFire;
            private bool _hadSendSipcMessage;
            private bool _disposing;

            public string TransPro = string.Empty;
            public string TransWay = string.Empty;

            /// <summary>
            /// Server times used only for the sender's completion record.
            /// </summary>
            private DateTime uploadStartTime;
            private DateTime uploadEndTime;
            private DateTime startCreateConnTime;

            public ShareContentTransferItem(ShareContentDispatcher dispatcher, ShareContent sc, bool playAsSender)
            {
                _dispatcher = dispatcher;
                _sc = sc;
                _playAsSender = playAsSender;
                _offset = sc.LastTimeCompleteSize;
                _transferredSize = 0;
                _tickStarted = 0;
            }
            internal bool HadSendAccept { get { return _hadSendSipcMessage; } set { _hadSendSipcMessage = value; } }

            public ShareContent ShareContent { get { return _sc; } }
            public int TickStarted { get { return _tickStarted; } set { _tickStarted = value; } }

            public long FileSize
            {
                get
                {
                    return _sc.FileSize;
                }
            }
            public long CompleteSize
            {
                get
                {
                    return _offset;
                }
            }
            public bool Disposing
            {
                get
                {
                    return _disposing;
                }
            }
            /// <summary>
            /// Created on first access. The sender opens the file read-only with shared reading and
            /// seeks to the resume offset; the receiver opens a TransportingFile tied to the first
            /// participant's contact and uses its inner stream.
            /// </summary>
            private FileStream LocalFileStream
            {
                get
                {
                    if (_fs == null)
                    {
                        if (PlayAsSender)
                        {
                            _fs = new FileStream(_sc.FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                            long offset = _sc.LastTimeCompleteSize;
                            if (offset > 0)
                            {
                                _fs.Seek(offset, SeekOrigin.Begin);
                            }
                        }
                        else
                        {
                            Contact c = _sc.CurrentDialog.Participants[0].Contact;
                            WelreTia.P2P.ICE.Peer peer = new WelreTia.P2P.ICE.Peer(c.Uri.Sid, c.InternalId);
                            _tf = new TransportingFile(_sc.FilePath, _sc.FileSize, _sc.FileName, _sc.LastTimeCompleteSize, _sc.First100MMd5, peer);
                            _fs = _tf.InnerFileStream;
                        }
                    }

                    return _fs;
                }
            }
            private bool PlayAsSender
            {
                get { return _playAsSender; }
            }

            /// <summary>
            /// Performs one step and returns true once the whole file has been handled. The sender
            /// reads and writes only when the channel polls writable within one microsecond; the
            /// receiver reads only when the channel polls readable. When the poll fails, bytesRead
            /// stays 0 and only the progress bookkeeping runs.
            /// </summary>
            public bool DoTransferViaChannel(IDataChannel channel, byte[] buffer)
            {
                bool firstTransfered = false;
                int bytesRead = 0;
                string fileType = "";

                if (PlayAsSender)
                {
                    if (channel.Poll(1, SelectMode.SelectWrite))
                    {
                        bytesRead = LocalFileStream.Read(buffer, 0, buffer.Length);
                        FileInfo fileInfo = new FileInfo(LocalFileStream.Name);
                        if (!string.IsNullOrEmpty(fileInfo.Extension))
                        {
                            // The leading dot is dropped for the completion record, so ".txt"
                            // becomes "txt".
                            fileType = fileInfo.Extension.Remove(0, 1);
                        }
                        firstTransfered = null == _senderStream;
                        if (firstTransfered)
                        {
                            //发送成功后 客户已接受 准备发送文件
                            startCreateConnTime = User.ServerTime;
                            FileSenderStream fs = new FileSenderStream(channel, buffer.Length, _sc.SessionGuid);
                            _senderStream = fs;
                            uploadStartTime = User.ServerTime;
                        }

                        _senderStream.Write(buffer, 0, bytesRead);
                    }
                }
                else
                {
                    firstTransfered = null == _receiverStream;
                    if (firstTransfered)
                    {
                        // On the receiver's first pass, the accept is sent here if StartAsReceiver
                        // did not send it.
                        if (!HadSendAccept)
                        {
                            _dispatcher.AsyncSendAccept(_sc);
                            HadSendAccept = true;
                        }
                        FileReceiverStream fs = new FileReceiverStream(channel, _sc.SessionGuid);
                        _receiverStream = fs;
                    }
                    if (channel.Poll(1, SelectMode.SelectRead))
                    {
                        bytesRead = _receiverStream.Read(buffer, 0, buffer.Length);
                        if (bytesRead > 0)
                        {
                            LocalFileStream.Write(buffer, 0, bytesRead);
                        }
                    }
                }

                if (firstTransfered)
                {
                    _sc.TransmitTypeV2 = channel.ChannelType;
                    ClientLogger.WriteGeneral("ScV2", string.Format("Transferred first {0:n} bytes.", bytesRead));
                }

                // The offset is clamped to FileSize once reached. For example, with FileSize
                // 100000 and offset 98304, the sender reads only the remaining 1696 bytes and
                // finishes. A zero-byte file finishes on its first call because 0 >= 0.
                _offset += bytesRead;
                _transferredSize += bytesRead;
                bool finished = false;
                if (_offset >= FileSize)
                {
                    _offset = FileSize;
                    finished = true;
                    uploadEndTime = User.ServerTime;
                }

                // The first call only starts the clock and zeroes the counter, so its bytes are
                // left out of the rate.
                if (_tickStarted <= 0)
                {
                    _tickStarted = Environment.TickCount;
                    _transferredSize = 0;
                }
                else
                {
                    int tick = Environment.TickCount;
                    if (_tickLastFire <= 0)
                    {
                        _tickLastFire = tick;
                    }
                    int tickLeft = tick - _tickLastFire;
                    // Progress fires at most once a second or on completion. Rate is bytes × 1000
                    // / elapsed ms, with elapsed at least 1000; for example, 3276800 bytes in 4000
                    // ms gives 819200 bytes per second, and an offset of 50000 of 100000 reports
                    // 0.5.
                    if (tickLeft >= 1000 || finished)
                    {
                        if (_transferredSize > 0)
                        {
                            double time = tick - _tickStarted < 1000 ? 1000 : tick - _tickStarted;
                            _sc.Rate = (float)(_transferredSize * 1000 / time);
                            _sc.RaiseShareContentProgress(new ShareContentProcessEventArgs((float)(_offset / (double)FileSize)));
                        }
                        _tickLastFire = tick;
                    }
                }

                if (finished)
                {
                    // The sender writes a QAE record with the talk type, extension, upload and
                    // setup durations in milliseconds, transport labels and size; errors while
                    // recording are ignored before the stream is flushed.
                    if (PlayAsSender)
                    {
                        try
                        {
                            string talkType = "";
                            if (_sc.CurrentDialog == null)
                            {
                                talkType = "general";
                            }
                            else
                            {
                                talkType = _sc.CurrentDialog.IsMultiConversation == true ? "group" : "general";
                            }
                            int timeCost = (int)((uploadEndTime - uploadStartTime).TotalMilliseconds);
                            int timeCost_create = (int)((uploadStartTime - startCreateConnTime).TotalMilliseconds);

                            string log = string.Format("<QAE a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\" e=\"{4}\" f=\"{5}\" g=\"{6}\" h=\"{7}\" i=\"{8}\" />",
                                uploadStartTime.ToString("yyyy-MM-dd HH:mm:ss"), "",
                                talkType, fileType, timeCost, TransPro, TransWay, FileSize, timeCost_create);
                            _dispatcher.CurrentDialog.Owner.SoldetiaManager.Record(log);
                        }
                        catch
                        {
                        }

                        _senderStream.Flush();
                    }
                    else
                    {
                        //刷新断点续传缓存文件
                        if (_tf != null)
                        {
                            _tf.CompletedSize = FileSize;
                            _tf.Close();
                            _tf = null;
                        }
                        _sc.IsCompleted = true;
                        _sc.AsyncSendCompleteInfo();
                        _sc.RaiseShareContentComplete();
                    }
                    ClientLogger.WriteGeneral("ScV2", "Completed transferring - " + _sc.FileName);
                }

                return finished;
            }

            public void SwitchToHttpRelayMode()
            {
                ClientLogger.WriteGeneral("ScV2", "SwitchToHttpRelayMode - " + _sc.FileName);

                // Clearing TransmitTypeV2 marks the content as no longer on a P2P channel; the
                // sender converts its upload to relay, and the receiver sends a "p2ptorelay"
                // reconnect.
                _sc.TransmitTypeV2 = 0;
                if (PlayAsSender)
                {
                    ((UploadShareContent)_sc).ConvertP2pToRelay();
                }
                else
                {
                    ((DownLoadShareContent)_sc).AsyncSendReConnectInfo("p2ptorelay");
                }
            }
            public void UpdateIncompleteInfo()
            {
                try
                {
                    //保存文件传输断点信息。
                    if (CompleteSize > 0 && CompleteSize < FileSize)
                    {
                        if (!PlayAsSender)
                        {
                            if (_tf != null)
                            {
                                _tf.CompletedSize = CompleteSize;
                                _sc.CurrentDialog.Owner.TransportManager.UpdateCompletedSize(_tf.Id, CompleteSize);
                                ClientLogger.WriteGeneral("ScV2", string.Format("UpdateIncompleteInfo - {0}, Offset = {1}", _sc.FileName, CompleteSize));
                            }

                            
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    ClientLogger.WriteGeneral("P2PV2", ex.ToString(), LogLevel.Error);
                }
            }
            public void Dispose()
            {
                // The flag is set first so DoTransfer can tell a disposed item apart. Each
                // resource is nulled after disposal, so a repeated call does not dispose it twice.
                _disposing = true;
                if (_tf != null)
                {
                    _tf.Dispose();
                    _tf = null;
                }
                if (_fs != null)
                {
                    _fs.Dispose();
                    _fs = null;
                }
                if (_senderStream != null)
                {
                    _senderStream.Dispose();
                    _senderStream = null;
                }
                if (_receiverStream != null)
                {
                    _receiverStream.Dispose();
                    _receiverStream = null;
                }
            }


        }
    }
}
