/*
 * Receives a shared file from a contact over one of several transports: a direct TCP socket, a P2P
 * session found by punching, or HTTP range requests for the Relay and RTcp types. The constructor
 * used fixes Transmittype; the P2P constructor that takes local endpoints starts TryTcpConnect,
 * which falls back to a thread-pool search in AsyncFindP2PSession. For the non-RTcp paths the
 * download only begins once both the user has accepted (DownloadFile) and a response has arrived
 * (SetHadResponse); SendAcceptInfo checks this pair under _sendAcceptLocker and sends a SIP
 * accept, and a 200 reply leads to DownLoad. DownLoad either starts the P2P transport or runs
 * DownloadFileInThread, which fetches the file block by block with retries. P2P failures send a
 * "p2ptorelay" reconnect and a timer cancels the transfer if Transmittype has not become Relay by
 * the time it fires.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Base;
using WelreTia.P2P;
using WelreTia.P2P.FileTransportor;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;
using System.Net;
using System.Threading;
using System.IO;
using WelreTia.P2P.ICE;
using System.Runtime.CompilerServices;
using Zenmevio.Client;

namespace WelreTia
{
    /// <summary>
    /// Receiving side of a share; the state that decides which transport runs (Transmittype,
    /// P2pTransport, DownLoadUrl, TransportingFile) is shared between the SIP callbacks, timer
    /// callbacks and thread-pool work items set up below.
    /// </summary>
    public class DownLoadShareContent : ShareContent
    {
        
        /// <summary>
        /// A TCP attempt is made only when the local setting has the Tcp flag and the other side
        /// reports SupportP2PV3; the socket result, if any, decides between building a receiver now
        /// and searching for a P2P session on the thread pool.
        /// </summary>
        internal void TryTcpConnect()
        {
            // ShareContentType is tested as a bit flag, so other flags set alongside Tcp do not
            // affect this check.
            bool tcpEnabled = (Configuration.FixedClientSetting.ShareContentType &
                         ShareContentType.Tcp) == ShareContentType.Tcp;
            if (tcpEnabled && OtherSideSharedContentOption.SupportP2PV3)
            {
                // The other side's Id string is parsed as a Guid and sent as its 16-byte form; an
                // Id that is not a valid Guid makes the Guid constructor throw here.
                TcpP2PSocket = P2PManager.Instace.TryTcpConnect(RemotePeer,
                    OtherSideSharedContentOption.EndPorints.InnerEndPoints,
                    OtherSideSharedContentOption.Port,
                    new Guid(OtherSideSharedContentOption.Id).ToByteArray());
            }

            if (tcpEnabled)
            {
                if (TcpP2PSocket != null)
                {
                    // With a connected socket the punching step is skipped entirely: the TCP
                    // socket is wrapped as the punching result and a receiver is created straight
                    // from it.
                    PunchingResult = new TcpConnectingResult(P2pFinder.LocalPeer, P2pFinder.RemotePeer, TcpP2PSocket);
                    P2pTransport = AbstractFileTransportor.CreateReceiver(PunchingResult, TransportingFile);
                }
                else
                {
                    // Without a socket the content is registered with the LAN peer listener under
                    // its Id, and a GlobalTimer callback registered with 40 removes it again.
                    P2PManager.Instace.LanPeerListener.AddShareContent(new Guid(Id), this);
                    GlobalTimer.Register(RemoveShareContentFromLanPeerListener, 40);
                    //假设对方支持TCP;但是本地没有TCP文件；则尝试查找p2psession    
                    ThreadPool.QueueUserWorkItem(AsyncFindP2PSession);
                }
                // Returning here keeps the session search from being queued a second time, since
                // the else branch has already queued it and the success branch does not need it.
                return;
            }
            // When TCP is disabled locally the only route is the P2P session search.
            ThreadPool.QueueUserWorkItem(AsyncFindP2PSession);
        }

        /// <summary>
        /// The callback unregisters itself before removing the entry, so it acts once per
        /// registration.
        /// </summary>
        private void RemoveShareContentFromLanPeerListener(object sender, EventArgs e)
        {
            GlobalTimer.Unregister(RemoveShareContentFromLanPeerListener);
            P2PManager.Instace.LanPeerListener.RemoveShareContent(new Guid(Id));
        }

        /// <summary>
        /// Runs on a thread-pool thread. Punching is always attempted; if a TCP socket exists and
        /// TCP is allowed, its result replaces the punching result. A receiver is then built from
        /// whichever result is kept. On success with a receiver, SendAcceptInfo is tried (it only
        /// sends once the user has accepted); on success without a receiver, or on any exception,
        /// the other side is asked to switch to relay. When punching does not succeed, nothing is
        /// sent from here.
        /// </summary>
        private void AsyncFindP2PSession(object context)
        {
            try
            {
                bool supportTcp = (Configuration.FixedClientSetting.ShareContentType & ShareContentType.Tcp) ==
                        ShareContentType.Tcp;
                PunchingResult = P2pFinder.SendPunchingRequests(OtherSideSharedContentOption, MyEndPoints.OuterEndPoint);
                if (TcpP2PSocket != null && supportTcp)
                {
                    PunchingResult = new TcpConnectingResult(this.P2pFinder.LocalPeer, this.P2pFinder.RemotePeer, TcpP2PSocket);
                }
                // CreateReceiver is called even when punching failed; P2pTransport may therefore
                // be null, which SendAcceptInfo later treats as "not ready" for the P2P type.
                P2pTransport = AbstractFileTransportor.CreateReceiver(PunchingResult, TransportingFile);
                if (PunchingResult.Succeed)
                {
                    if (P2pTransport == null)
                    {
                        AsyncSendReConnectInfo("p2ptorelay");
                    }
                    else
                    {
                        SendAcceptInfo();
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("P2P", ex.ToString(),LogLevel.Error);
                // Any exception in punching or receiver creation is logged and turned into a
                // request to fall back to relay rather than being rethrown on the pool thread.
                AsyncSendReConnectInfo("p2ptorelay");
            }
        }

        /// <summary>
        /// Sender of the share; SendCancelTo and the history message both read its Uri, and the
        /// history message also reads its DisplayName.
        /// </summary>
        private Contact _from;

        public Contact From
        {
            get { return _from; }
            internal set { _from = value; }
        }

        /// <summary>
        /// Set only by DownloadFile; together with _hadResponse it gates every accept sent by
        /// SendAcceptInfo.
        /// </summary>
        private bool _accept;

        /// <summary>
        /// Set by the URL constructor and by SetHadResponse; the P2P and relay constructors leave
        /// it false, so an accept waits for SetHadResponse.
        /// </summary>
        private bool _hadResponse;


        /// <summary>
        /// Guards _accept, _hadResponse and the decision in SendAcceptInfo. C# locks are re-entrant
        /// on the same thread, so DownloadFile and SetHadResponse can call SendAcceptInfo while
        /// already holding it.
        /// </summary>
        private readonly object _sendAcceptLocker = new object();
        /// <summary>
        /// Builds a download for a known URL. _hadResponse starts true, so only DownloadFile is
        /// needed before the accept goes out. Path.GetFileName drops any directory part of the
        /// sender's name, e.g. "dir/a.txt" becomes "a.txt".
        /// </summary>
        public DownLoadShareContent(Dialog dialog, Contact from, string id, string remoteUri, string fileName, int size,
                                    ShareContentTransmitType transmittype)
            : base(new Guid(id), null, dialog.Owner)
        {
            this.CurrentDialog = dialog;
            this._from = from;
            this.DownLoadUrl = remoteUri;
            this.Transmittype = transmittype;
            this.FileName = Path.GetFileName(fileName);
            this.FileSize = size;
            this.FilePath = Path.Combine(String.Empty, this.FileName);
            this._hadResponse = true;
        }

        /// <summary>
        /// P2P download where local endpoints are known; the TCP attempt and the fallback session
        /// search begin straight away from the constructor.
        /// </summary>
        public DownLoadShareContent(Dialog dialog, Contact from, string id,P2PSessionFinder finder,
            AllEndPoints _myEndPoints,OtherSideOption option,Peer remotePeer)
            : base(new Guid(id), null, dialog.Owner)
        {
            this.CurrentDialog = dialog;
            this.From = from;
            this.P2pFinder = finder;
            this.MyEndPoints = _myEndPoints;
            this.OtherSideSharedContentOption = option;
            this.Transmittype = ShareContentTransmitType.P2P;
            this.RemotePeer = remotePeer;
            TryTcpConnect();
        }

        /// <summary>
        /// P2P download without local endpoints; no connection attempt is started here, and
        /// MyEndPoints stays unset, which AsyncFindP2PSession reads.
        /// </summary>
        public DownLoadShareContent(Dialog dialog, Contact from, string id, P2PSessionFinder finder,
            OtherSideOption option, Peer remotePeer)
            : base(new Guid(id), null, dialog.Owner)
        {
            this.CurrentDialog = dialog;
            this.From = from;
            this.P2pFinder = finder;
            this.OtherSideSharedContentOption = option;
            this.Transmittype = ShareContentTransmitType.P2P;
            this.RemotePeer = remotePeer;
        }

        /// <summary>
        /// Relay download; DownLoadUrl is not set here, so SendAcceptInfo sends nothing for this
        /// type until a URL has been assigned.
        /// </summary>
        public DownLoadShareContent(Dialog dialog, Contact from, string id,OtherSideOption option)
            : base(new Guid(id), null, dialog.Owner)
        {
            this.CurrentDialog = dialog;
            this.From = from;
            this.OtherSideSharedContentOption = option;
            this.Transmittype = ShareContentTransmitType.Relay;

        } 

        /// <summary>
        /// Cancel target is the sender's raw URI, or an empty string when no sender is known.
        /// </summary>
        protected override string SendCancelTo
        {
            get
            {
                if (this.From != null)
                {
                   return this.From.Uri.Raw;
                }
                return string.Empty;
            } 
        }

        /// <summary>
        /// RTcp starts the HTTP download at once with no SIP accept; every other type records
        /// acceptance and lets SendAcceptInfo decide whether all conditions hold yet.
        /// </summary>
        public void DownloadFile()
        {
            Start = true;
            if (Transmittype == ShareContentTransmitType.RTcp)
            {
                DownLoad();
                return;
            }
            lock (_sendAcceptLocker)
            {
                _accept = true;
                SendAcceptInfo();
            }
        }

        /// <summary>
        /// Counterpart of DownloadFile: whichever of the two calls comes second is the one that
        /// actually triggers the accept.
        /// </summary>
        public void SetHadResponse()
        {
             lock (_sendAcceptLocker)
            {
                _hadResponse = true;
                SendAcceptInfo();
            }
        }

        /// <summary>
        /// Sends nothing until both flags are set. Then, in order: ScV2 mode with local PcFlowV2
        /// support hands the transfer to the dialog's dispatcher; RTcp downloads directly; P2P
        /// needs a receiver and Relay needs a non-empty URL before the SIP accept is sent. For
        /// example, a P2P share accepted before punching ends sends nothing, and the later call
        /// from AsyncFindP2PSession sends the accept.
        /// </summary>
        public void SendAcceptInfo()
        {
            lock (_sendAcceptLocker)
            {
                if (_accept && _hadResponse)
                {
                    if (this.PlayInScV2Mode && LocalCaps.SupportPcFlowV2)
                    {
                        CurrentDialog.ScV2Dispatcher.StartAsReceiver(this);
                    }
                    else if (Transmittype == ShareContentTransmitType.RTcp)
                    {
                        DownLoad();
                    }
                    else if ((Transmittype == ShareContentTransmitType.P2P && P2pTransport != null)||(Transmittype==ShareContentTransmitType.Relay &&!string.IsNullOrEmpty(DownLoadUrl)))
                    {
                        AsyncSendAcceptInfo();
                    }
                }
            }
        }  
        
        /// <summary>
        /// Sends an "IN" request in the current dialog whose XML body says action="accept" with the
        /// file url, and for P2P and Relay also the id and a resume offset. A 200 final response
        /// starts DownLoad; any other status, a send failure, a timeout or an exception in the
        /// handler cancels the share.
        /// </summary>
        internal void AsyncSendAcceptInfo()
        {
            SipRequest acceptRequest = CurrentDialog.InnerCreateSipRequest("IN", CurrentDialog.CallId,
                CurrentDialog.NextCSeq);
            if (!string.IsNullOrEmpty(CurrentDialog.To))
            {
                acceptRequest.Message.AddHeader(new SipcToHeader(CurrentDialog.To));
            }
            StringWriter sw = new StringWriter();
            XmlHelper.CreateXmlWriterForSipMessage(sw, null, (writer, context) =>
            {
                writer.WriteAttributeString("action", "accept");
                writer.WriteStartElement("file");
                writer.WriteAttributeString("url", DownLoadUrl);
                if (Transmittype == ShareContentTransmitType.P2P || Transmittype == ShareContentTransmitType.Relay)
                {
                    writer.WriteAttributeString("id", Id);
                    // completesize is only written when a partial download is recorded; it is
                    // forced to "0" when the temp file for FilePath and First100MMd5 is gone or
                    // cannot be resolved, so the sender restarts from the beginning. Example:
                    // LastTimeCompleteSize 5000 with no temp file on disk sends completesize="0"
                    // and clears the field.
                    if (LastTimeCompleteSize != 0)
                    {
                        string lastTimeCompleteSize = LastTimeCompleteSize.ToString();
                        string filepath;
                        try
                        {
                            filepath = TransportingFile.GetTempFileName(FilePath,First100MMd5);
                            if (!File.Exists(filepath))
                            {
                                LastTimeCompleteSize = 0;
                                lastTimeCompleteSize = "0";
                            }
                        }
                        catch (Exception ex)
                        {
                            ClientLogger.WriteException(ex);
                            LastTimeCompleteSize = 0;
                            lastTimeCompleteSize = "0";
                        }
                        writer.WriteAttributeString("completesize", lastTimeCompleteSize);
                    }
                }
                writer.WriteEndElement();
            }, "share-content");

            // The handlers are attached before SendSipMessage so that no outcome of the request
            // can arrive without one.
            acceptRequest.FinalResponseReceived += (sender, e) =>
            {
                try
                {
                    ClientLogger.WriteGeneral("P2P", "Download File " + FilePath + " StatusCode: " + e.Response.Message.StatusCode);
                    if (e.Response.Message.StatusCode == 200)
                    {
                        DownLoad();
                    }
                    else
                    {
                        CancelShareContent();
                    }
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteBizOperation("P2P", "Download File Exception: " + Environment.NewLine + ex.ToString());
                    CancelShareContent();
                }
            };
            acceptRequest.SendMessageFailed += (sender, e) =>
            {
                ClientLogger.WriteGeneral("P2P", "Download File " + FilePath + " Error: AsyncSendAcceptInfo Message Failed");
                CancelShareContent();
            };
            acceptRequest.WaitResponseTimeout += (sender, e) =>
            {
                ClientLogger.WriteGeneral("P2P", "Download File " + FilePath + " Error: AsyncSendAcceptInfo Message WaitResponseTimeout");
                CancelShareContent();
            };
            acceptRequest.Message.Body = sw.ToString();
            CurrentDialog.SendSipMessage(acceptRequest);
        }

        /// <summary>
        /// Sends an "IN" request with action="reconnect", naming the operation (this class only
        /// passes "p2ptorelay") together with url, id and the current LastTimeCompleteSize, which
        /// here is always included even when zero. Failures are logged and recorded instead of
        /// thrown.
        /// </summary>
        internal void AsyncSendReConnectInfo(string operate)
        {
            try
            {
                SipRequest reconnectReuqest = CurrentDialog.InnerCreateSipRequest("IN", CurrentDialog.CallId,
                    CurrentDialog.NextCSeq);
                if (!string.IsNullOrEmpty(CurrentDialog.To))
                {
                    reconnectReuqest.Message.AddHeader(new SipcToHeader(CurrentDialog.To));
                }
                StringWriter sw = new StringWriter();
                XmlHelper.CreateXmlWriterForSipMessage(sw, null, (writer, context) =>
                                                           {
                                                               writer.WriteAttributeString("action", "reconnect");
                                                               writer.WriteStartElement("file");
                                                               writer.WriteAttributeString("operate", operate);
                                                               writer.WriteAttributeString("url", DownLoadUrl);
                                                               writer.WriteAttributeString("id", Id);
                                                               writer.WriteAttributeString("completesize",
                                                                                           LastTimeCompleteSize.ToString());
                                                               writer.WriteEndElement();
                                                           }, "share-content");
                reconnectReuqest.Message.Body = sw.ToString();
                CurrentDialog.SendSipMessage(reconnectReuqest);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                // Recorded with an empty code and the "sipc" error type.
                RecordErrorToSoldetia("", "sipc", "发送重新连接的信令出现错误");
            }

        }

        /// <summary>
        /// P2P types start the prepared receiver; every other type deletes any existing file at
        /// FilePath and runs the HTTP block download on the thread pool. The history entry is
        /// written in both cases.
        /// </summary>
        private void DownLoad()
        {
            //p2p的模式出现错误时，才会向服务器请求
            ClientLogger.WriteGeneral("P2P", "--" + Transmittype.ToString() + "传送开始,下载" + FileName);
            if (Transmittype == ShareContentTransmitType.P2P)
            {
                AsyncStartP2P();
            }
            else
            {
                DeleteExistFile();
                ThreadPool.QueueUserWorkItem(DownloadFileInThread);
            }
            SaveContentDownloadMessage();
        }

        /// <summary>
        /// Writes one "received" entry to the dialog history; HasSavedToHistory keeps repeated
        /// DownLoad calls from adding more. Any exception is logged, leaving the flag unset so a
        /// later call can try again.
        /// </summary>
        internal void SaveContentDownloadMessage()
        {
            try
            {
                if (this.CurrentDialog == null)
                {
                    return;
                }
                
                if (this.HasSavedToHistory)
                {
                    return;
                }

                // The message is built with the sender's display name and raw URI; the saved entry
                // carries FilePath in Extend and the server time.
                var message = new ShareContentMessage(this.CurrentDialog,
                    "您接收了{0}", From.DisplayName, this.From.Uri.Raw, true);

                message.Time = User.ServerTime;
                message.MessageType = MessageType.ImFile;
                message.Extend = this.FilePath;
                message.SaveMessage();
                this.HasSavedToHistory = true;
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }            
        }

        /// <summary>
        /// A failure to delete is swallowed, so the download proceeds and the writer opens whatever
        /// is still at that path.
        /// </summary>
        private void DeleteExistFile()
        {
            //文件存在就删除 
            if (File.Exists(FilePath))
            {
                try
                {
                    File.Delete(FilePath);
                }
                catch
                {
                } 
            } 
        }

        /// <summary>
        /// HTTP download loop for Relay and RTcp. Each outer pass computes the next byte range and
        /// an inner loop requests it until the block is written or the transfer ends. Status 401
        /// and 404 cancel at once; other error statuses retry with growing sleeps until their sum
        /// for the block passes RelayMaxTryTime seconds; stream read errors re-request the block up
        /// to three more times. After the last block the share is marked complete, and a completion
        /// message is sent when both sides support PcFlowV2.
        /// </summary>
        private void DownloadFileInThread(object context)
        {
            TransmitTypeV2 = ShareContentType.RTcp;
            try
            {
                Start = true;
                long startPosition = 0L;
                //记录全局下一次开始位置
                long endPosition = 0L; //记录全局这次结束位置
                int tryCount = 0; //失败重试次数
                int readTryCount = 0;
                int tryIntervalTotal = 0; //重试总等候时间
                // Set once and never moved, so Rate below is the average since the download began,
                // not the speed of the last block.
                DateTime preWaiterTime = System.DateTime.Now; //计算传输速度开始时间
                int preHttpStatusCode = (int) HttpStatusCode.OK;
                DateTime preBlockTime = System.DateTime.Now;
                string preResponseContent = string.Empty;

                string downLoadUrl;
                if (!String.IsNullOrEmpty(DownLoadUrl) && DownLoadUrl.LastIndexOf('?') > 0)
                {
                    downLoadUrl = DownLoadUrl + "&";
                }
                else
                {
                    downLoadUrl = DownLoadUrl + "?";
                }
                // A non-empty debug setting replaces the whole URL, including the separator added
                // above.
                if (!String.IsNullOrEmpty(FixedClientSetting.Instance.Debug_RelayOrBlockUrl))
                {
                    downLoadUrl = FixedClientSetting.Instance.Debug_RelayOrBlockUrl;
                }
                //需要先关竖来之前下载的文件，远程启动接收方方法时，会挂在关闭文件上，导致waitFile一直在等待
                try
                {
                    // Both the old and the current transporting file are closed before a new
                    // writer is opened on the same path; errors while closing are ignored.
                    CloseTransportingFileOld();
                    if (TransportingFile!=null)
                    {
                        this.TransportingFile.Close();
                    }
                }
                catch
                {
                }
                // The remote peer is taken from the dialog's first participant, so the dialog must
                // have at least one.
                Peer remote = new Peer(CurrentDialog.Participants[0].Contact.Uri.Sid,
                                       CurrentDialog.Participants[0].Contact.InternalId);
                // The using block disposes the writer on every exit, including the early returns
                // for cancel and failure.
                using (
                    TransportingFile writer = new TransportingFile(FilePath, FileSize, FileName, LastTimeCompleteSize,
                                                             First100MMd5, remote)
                    )
                {
                    TransportingFile = writer;
                    do
                    {
                        // Cancellation is checked once per block here and again just before each
                        // response body is read.
                        if (IsCancel)
                        {
                            return;
                        }
                        // Moves the range forward from the previous end; see CalculatePosition for
                        // the exact start and end values.
                        this.CalculatePosition(ref startPosition, ref endPosition);
                        readTryCount = 0;
                        tryCount = 0;
                        // The retry counters and the base sleep are reset for each new block.
                        _tryInterval = 500; //500ms  
                        HttpWebResponse response = null;
                        while (true)
                        {

                            HttpWebRequest request =
                                ConnectionFactory.CreateHttpWebRequest(downLoadUrl + Environment.TickCount, this.Owner,
                                                                       false, true);
                            // ReadWriteTimeout is in milliseconds, so a stalled body read gives up
                            // after 100 seconds.
                            request.ReadWriteTimeout = 100000;
                            // Convert.ToInt32 throws OverflowException for offsets above
                            // int.MaxValue; that exception ends in the outer catch and fails the
                            // transfer.
                            request.AddRange(Convert.ToInt32(startPosition), Convert.ToInt32(endPosition));
                            //在request中添加Pragma标示，标明是重连操作
                            request.Headers.Add("Pragma", SessionId);
                            //可能在GetResponse的过程中会发生异常

                            response = null;
                            try
                            {
                                response = (request.GetResponse() as HttpWebResponse);
                                preHttpStatusCode = (int) response.StatusCode;
                                preBlockTime = DateTime.Now;
                            }
                            catch (WebException webException)
                            {
                                int statusCode = 0;
                                var sendResponseContent = string.Empty;
                                using (var responseException = webException.Response as HttpWebResponse)
                                {
                                    if (responseException != null)
                                    {
                                        statusCode = (int) responseException.StatusCode;

                                        using (
                                            var sreader = new StreamReader(responseException.GetResponseStream(),
                                                                           Encoding.UTF8)
                                            )
                                        {
                                            sendResponseContent = sreader.ReadToEnd();
                                            sreader.Close();
                                        }
                                        responseException.Close();
                                    }
                                    else
                                    {
                                        // A WebException that carries no HTTP response is given
                                        // code 520, which falls into the default retry branch
                                        // below.
                                        statusCode = 520;
                                    }
                                }
                                RecordErrorToSoldetia("", "http", "下载文件内容是发生错误");

                                if (statusCode > 299)
                                {
                                    preResponseContent = sendResponseContent;
                                    switch ((HttpStatusCode) statusCode)
                                    {
                                        // Unauthorized and NotFound are final: the share is
                                        // cancelled, a full diagnostic of the request is logged
                                        // and the thread ends without retrying.
                                        case HttpStatusCode.Unauthorized:
                                        case HttpStatusCode.NotFound:
                                            {
                                                CancelShareContent();
                                                StringBuilder sb = new StringBuilder();
                                                sb.Append(String.Format("Type:\t{0}\r\n", "Response"));
                                                sb.Append(String.Format("URL:\t{0}\r\n", downLoadUrl));
                                                sb.Append(String.Format("Range:\t{0}-{1}\r\n", startPosition, endPosition));
                                                sb.Append(String.Format("Pragma:\t{0}\r\n", SessionId));
                                                sb.Append(String.Format("FileSize:\t{0}\r\n", FileSize));
                                                sb.Append(String.Format("FilePath:\t{0}\r\n", FilePath));
                                                sb.Append(String.Format("Try Count:\t{0}\r\n", tryCount));
                                                sb.Append(String.Format("PreBlockDateTime:\t{0}\r\n", preBlockTime));
                                                sb.Append(String.Format("PreHttpStatusCode:\t{0}\r\n", preHttpStatusCode));
                                                sb.Append(String.Format("StatusCode:\t{0}\r\n", statusCode));
                                                sb.Append("--------------------------------ResponseContent-------------------------------\r\n");
                                                sb.Append(preResponseContent);
                                                sb.Append("\r\n--------------------------------ResponseContent-------------------------------\r\n");
                                                sb.Append(webException);
                                                ClientLogger.WriteGeneral("DownLoad Failed", sb.ToString(), LogLevel.Fatal);

                                                return ;

                                            }                                            
                                        case HttpStatusCode.RequestedRangeNotSatisfiable:
                                        case HttpStatusCode.InternalServerError:
                                        default:
                                            // Every other error status retries. The budget check
                                            // reads the total before this sleep is added, so one
                                            // sleep may overshoot RelayMaxTryTime; once exceeded,
                                            // the partial file is deleted and the share fails.
                                            tryCount++;
                                            if (tryIntervalTotal > (Owner.Configuration.SystemSetting.FileShareSetting.RelayMaxTryTime * 1000))
                                            {
                                                {
                                                    StringBuilder sb = new StringBuilder();
                                                    sb.Append(String.Format("Type:\t{0}\r\n", "Response"));
                                                    sb.Append(String.Format("URL:\t{0}\r\n", downLoadUrl));
                                                    sb.Append(String.Format("Range:\t{0}-{1}\r\n", startPosition, endPosition));
                                                    sb.Append(String.Format("Pragma:\t{0}\r\n", SessionId));
                                                    sb.Append(String.Format("FileSize:\t{0}\r\n", FileSize));
                                                    sb.Append(String.Format("FilePath:\t{0}\r\n", FilePath));
                                                    sb.Append(String.Format("Try Count:\t{0}\r\n", tryCount));
                                                    sb.Append(String.Format("PreBlockDateTime:\t{0}\r\n", preBlockTime));
                                                    sb.Append(String.Format("PreHttpStatusCode:\t{0}\r\n", preHttpStatusCode));
                                                    sb.Append(String.Format("StatusCode:\t{0}\r\n", statusCode));
                                                    sb.Append("--------------------------------ResponseContent-------------------------------\r\n");
                                                    sb.Append(preResponseContent);
                                                    sb.Append("\r\n--------------------------------ResponseContent-------------------------------\r\n");
                                                    sb.Append(webException);
                                                    ClientLogger.WriteGeneral("DownLoad Failed", sb.ToString(), LogLevel.Fatal);


                                                    this.DeleteExistFile();
                                                    this.CancelAndRaiseFailed(String.Empty);
                                                    return;
                                                }

                                            }
                                            //停留时间按指数增长
                                            int t = _tryInterval*tryCount;
                                            _tryInterval = t;
                                            tryIntervalTotal += t;
                                            Thread.Sleep(t);
                                            preHttpStatusCode = statusCode;
                                            preBlockTime = DateTime.Now;
                                            // continue re-sends the same range; startPosition and
                                            // endPosition are unchanged.
                                            continue;
                                    }
                                }
                            }
                            // Resume case. On the first block of a resumed download the body is
                            // not written; both positions jump to LastTimeCompleteSize, and the
                            // next CalculatePosition begins at that byte without adding one.
                            // Example: LastTimeCompleteSize 5000 and block size 1000 makes the
                            // next request 5000-5999.
                            if (LastTimeCompleteSize != 0 && startPosition == 0)
                            {
                                startPosition = endPosition = LastTimeCompleteSize;
                                break;
                            }
                            else
                            {
                                // write to disk
                                using (Stream responseStream = response.GetResponseStream())
                                {
                                    long wTotal;
                                    if (IsCancel)
                                    {
                                        return;
                                    }
                                    // The buffer covers the whole block, e.g. 1000 bytes for range
                                    // 0-999; each Read refills it from offset 0 and the bytes are
                                    // written at the current absolute position.
                                    byte[] buffer = new byte[endPosition - startPosition + 1];
                                    // wTotal keeps the block start so a failed read can rewind
                                    // startPosition to it.
                                    wTotal = startPosition;
                                    tryCount = 0;
                                    try
                                    {
                                        while (startPosition <= endPosition)
                                        {
                                            // If Read returns 0 before the range is complete,
                                            // the block is retried like a stream read WebException.
                                            var count = responseStream.Read(buffer, 0, buffer.Length);
                                            if (count == 0)
                                            {
                                                throw new WebException("Response stream ended before the requested range was received.");
                                            }
                                            // Writes count bytes from the buffer at absolute
                                            // offset startPosition in the target file.
                                            TransportingFile.WriteToFile(startPosition, buffer, count);

                                            startPosition += count;
                                        }
                                    }
                                    catch (WebException wex)
                                    {
                                        // After a stream read WebException, startPosition goes
                                        // back to the start of the block and the whole range is
                                        // requested again. Once readTryCount passes 3, the exception
                                        // reaches the outer catch, which fails the transfer.
                                        readTryCount++;
                                        // Rewinding to the block start makes the retried request
                                        // cover the whole block again, so bytes already written
                                        // for it are written again at the same offsets.
                                        startPosition = wTotal;
                                        if (readTryCount > 3)
                                        {
                                            ClientLogger.WriteGeneral("重试了3次,StreamRead都出现了WebExption");
                                            throw wex; 
                                        }
                                        continue;
                                    }
                                    catch (System.Exception exu)
                                    {
                                        ClientLogger.WriteGeneral("StreamRead 出现未知异常");
                                        throw exu;
                                        
                                    }
                                    // Progress is endPosition over FileSize, e.g. block 0-999 of a
                                    // 2500-byte file reports about 0.4.
                                    this.RaiseShareContentProgress(
                                        new ShareContentProcessEventArgs((float) endPosition/FileSize));
                                    break;
                                }
                            }
                        }
                        // A finished block resets the retry budget, so RelayMaxTryTime applies per
                        // block, not to the whole download.
                        tryCount = 0;
                        tryIntervalTotal = 0; //重试总等候时间

                        //计算传输速度
                        float subtraction = (float) System.DateTime.Now.Subtract(preWaiterTime).TotalMilliseconds/1000;
                        if (subtraction != 0f)
                        {
                            // Bytes counted for the rate exclude the resumed part, e.g.
                            // endPosition 9999 after resuming at 5000 over 2 s gives about 2500
                            // bytes/s.
                            if (endPosition >= this.LastTimeCompleteSize)
                                Rate = ((float) endPosition - (float) this.LastTimeCompleteSize)/subtraction;
                            else
                                Rate = (float) endPosition/subtraction;
                        }
                        if (response != null)
                        {
                            response.Close();
                        }
                    } while (endPosition < FileSize - 1);
                }
                // Reached only after every block has been written, since cancel and failure leave
                // the method earlier.
                IsCompleted = true; 
                RaiseShareContentComplete();
                // The completion message is sent only when the other side's option exists and both
                // sides support PcFlowV2.
                if (OtherSideSharedContentOption != null && OtherSideSharedContentOption.SupportPcFlowV2 && LocalCaps.SupportPcFlowV2)
                {
                    AsyncSendCompleteInfo();
                }
            }
            catch (Exception ex)
            {
                // Exceptions caused by a cancel in progress end the thread without reporting a
                // failure.
                if (IsCancel)
                {
                    return;
                }
                ClientLogger.WriteException("Downlad " + FilePath + " Failed ", ex);
                RecordErrorToSoldetia("", "http", "下载文件出现错误");
                CancelAndRaiseFailed(String.Empty);
            }
        }

        /// <summary>
        /// Formats one record with the server time in "yyyy-MM-dd HH:mm:ss" form and the code,
        /// error type and summary as attributes, and hands it to the owner's SoldetiaManager. The
        /// arguments are inserted as given, without escaping.
        /// </summary>
        private void RecordErrorToSoldetia(string code,string errortype,string summary)
        {

            var record = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>", User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), code, errortype,
                summary);
            this.Owner.SoldetiaManager.Record(record);
        }

        /// <summary>
        /// Turns the previous end into the next range. The start moves one past the previous end
        /// except at 0 and at LastTimeCompleteSize, which are both used as exact starts. IsOnce
        /// asks for everything up to the last byte; otherwise the range is EveryBlockSize bytes,
        /// clipped to FileSize - 1. Example: FileSize 2500, block 1000, previous end 1999 gives
        /// start 2000; 2000 + 1000 &gt;= 2500, so end is 2499.
        /// </summary>
        private void CalculatePosition(ref long start, ref long end)
        {
            start = end;
            if (start != 0 && start != LastTimeCompleteSize)
            {
                //如果不是首次或者接着上次传，则必须把开始位置同时后移一位
                ++start;

            }
            if (IsOnce)
            {
                end = Convert.ToInt32(FileSize - 1);
            }
            else
            {
                if (start + this.EveryBlockSize >= FileSize)
                {
                    end = Convert.ToInt32(FileSize) - 1;
                }
                else
                {
                    end = start + this.EveryBlockSize - 1;
                }
            }
        }

        /// <summary>
        /// Reports the completed size to the owner's TransportManager and ignores any error from
        /// that, while the finally block makes sure the base handler always runs.
        /// </summary>
        internal override void OnBlockTransported(BlockTranEventArgs e)
        {
            try
            {
                try
                {
                    this.Owner.TransportManager.UpdateCompletedSize(TransportingFile.Id, e.Current);
                }
                catch
                {
                }
            }
            finally
            {
                base.OnBlockTransported(e);                
            }
        }

        /// <summary>
        /// Does nothing without a receiver. Otherwise it closes the old file, opens a new
        /// TransportingFile with the resume size and MD5 of the first part, attaches it to the
        /// receiver and starts it.
        /// </summary>
        internal override void AsyncStartP2P()
        {
            if (P2pTransport != null)
            {
                CloseTransportingFileOld();
                TransportingFile = new TransportingFile(FilePath, FileSize, FileName, LastTimeCompleteSize,First100MMd5, RemotePeer);
                P2pTransport.TargetFile = this.TransportingFile;
                P2pTransport.Start();
                Start = true;
            }
        }

        /// <summary>
        /// After a P2P failure the transport is stopped and, unless the dialog ended with BYE, the
        /// sender is asked to move to relay; a timer registered with 1200 then checks whether that
        /// switch happened.
        /// </summary>
        protected override void OnTransportFailed()
        {
            CloseP2PTransport();
            if (!CurrentDialog.CloseByBye)
            {
                AsyncSendReConnectInfo("p2ptorelay");
            }
            ClientLogger.WriteGeneral("P2P下载文件失败,发送请求转relay并等待发送方转Relay " +
                                             FileName);
            GlobalTimer.Register(WaitP2pToRelayEventHandler, 1200);
        }

        /// <summary>
        /// Runs once, since it unregisters itself first. If Transmittype is still not Relay by
        /// then, the share is cancelled; any error is only logged.
        /// </summary>
        private void WaitP2pToRelayEventHandler(object sender, EventArgs e)
        {
            try
            {
                GlobalTimer.Unregister(WaitP2pToRelayEventHandler);
                if (Transmittype != ShareContentTransmitType.Relay)
                {
                    //如果没有处理对方的重连判断;
                    this.CancelShareContent();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral(String.Empty, ex.ToString());
            }
        }

        /// <summary>
        /// Stops the receiver if one exists and always clears the field, so SendAcceptInfo no
        /// longer sees a ready P2P transport afterwards.
        /// </summary>
        internal void CloseP2PTransport()
        {
            if (P2pTransport !=null)
            {
                P2pTransport.Stop();
            }
            P2pTransport = null;
        }
        
        /// <summary>
        /// With a single receiver the base class handles cancel. With several receivers the cancel
        /// runs at most once, since it returns if the share is already cancelled, completed or
        /// failed. The cancel event is raised, and a cancel message goes out only while the dialog
        /// is Invited, the type is Relay, P2P or RTcp, and the dialog was not closed by BYE; the
        /// share is closed in every case.
        /// </summary>
        public override void CancelShareContent(ShareContentCancelReason reason)
        {
            if (!HasMultiReceivers)
            {
                base.CancelShareContent(reason);
                return;
            }
            if (IsCancel || IsCompleted || IsFailed) return;
            IsCancel = true;
            RaiseShareContentCancel();
            if (CurrentDialog != null && CurrentDialog.Status == DialogStatus.Invited)
            {
                if (Transmittype == ShareContentTransmitType.Relay || Transmittype == ShareContentTransmitType.P2P || Transmittype == ShareContentTransmitType.RTcp)
                {
                    if (!CurrentDialog.CloseByBye)
                    {
                        AsyncSendCancelInfo(reason);
                    }
                }
            }
            this.Close();
        }
        /// <summary>
        /// Previous transporting file kept so it can be disposed before a new one is opened on the
        /// same path.
        /// </summary>
        private TransportingFile _transportingFileOld;
        public TransportingFile TransportingFileOld
        {
            get { return _transportingFileOld; }
            set { _transportingFileOld = value; }
        }

        /// <summary>
        /// Disposes the previous file and clears the reference; errors are swallowed so callers in
        /// the download and P2P paths are not interrupted.
        /// </summary>
        public void CloseTransportingFileOld()
        {
            try
            {
                if (TransportingFileOld != null)
                {
                    TransportingFileOld.Dispose();

                    TransportingFileOld = null;

                }
            }
            catch 
            {
            }
        }
        /// <summary>
        /// The previous transporting file is released before the base close runs.
        /// </summary>
        public override void Close()
        {
            CloseTransportingFileOld();
            base.Close();
            
        }
    }

}
