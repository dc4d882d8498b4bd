/*
 * Holds the state of one file-sharing session inside a dialog: the negotiated transmit type, the
 * capability flags of each side, the file and P2P transport in use, and the progress, complete,
 * cancel, failed and closed events, which are raised on the UI thread. Capability strings are
 * semicolon lists that OtherSideOption.Modes and ShareContentCaps parse into flags. Events from
 * the assigned P2P transport feed RaiseShareContentProgress, RaiseShareContentComplete or
 * CancelAndRaiseFailed, and the last two end in Close. Close stops the transport and disposes the
 * file. On its first call it also cancels an unfinished session, removes it from the dialog's
 * collection, raises Closed and saves a failure entry to history. Cancel and complete notices
 * reach the other side as SIP "IN" requests with a share-content XML body. ShareContentCollection
 * holds a dialog's sessions and closes each one as it is removed.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using Zenmevio.Base;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Base;
using Zenmevio.Client.Resource;
using WelreTia.P2P.FileTransportor;
using WelreTia.P2P.ICE;
using Zenmevio.Client;

namespace WelreTia
{
    /// <summary>
    /// 会话共享的事件参数为：ShareContentEventArgs。
    /// </summary>
    public abstract class ShareContent : UserItemBase
    {
        /// <summary>
        /// Capabilities and endpoints reported by the remote side; assigning Modes recomputes every
        /// Support* flag that has a matching token, so set Modes after any manual flag changes or
        /// they are overwritten.
        /// </summary>
        public class OtherSideOption
        {
            private String _id = String.Empty;

            /// <summary>
            /// 另一端的Tcp的地址端口号的ID
            /// 如果没有传输此数据，说明另一端还没有开启共享文件服务
            /// </summary>
            public String Id
            {
                get { return _id; }
                set { _id = value; }
            }

            /// <summary>
            /// Has no setter of its own; only the Modes setter changes it, from the "scv2" token.
            /// </summary>
            private bool _supportScV2;

            /// <summary>
            /// 对方是否支持SC流程控制第二个版本
            /// </summary>
            public bool SupportPcFlowV2
            {
                get { return _supportScV2; }
            } 

            private bool _supportRelayV2;
            /// <summary>
            /// 对方是否支持继续发送第二次中转
            /// </summary>
            public bool SupportRelayV2
            {
                get { return _supportRelayV2; }
                set { _supportRelayV2 = value; }
            }

            private bool _supportP2PV2;
            public bool SupportP2PV2
            {
                get { return _supportP2PV2; }
                set { _supportP2PV2 = value; }
            }

            private bool _supportP2PV3;
            public bool SupportP2PV3
            {
                get { return _supportP2PV3; }
                set { _supportP2PV3 = value; }
            }
    

            private String _port = String.Empty;

            public String Port
            {
                get { return _port; }
                set { _port = value; }
            }

            private bool _supportP2P;

            public bool SupportP2P
            {
                get { return _supportP2P; }
                set { _supportP2P = value; }
            }

            private bool _supportRelay;

            public bool SupportRelay
            {
                get { return _supportRelay; }
                set { _supportRelay = value; }
            }

            private bool _supportBlock;

            public bool SupportBlock
            {
                get { return _supportBlock; }
                set { _supportBlock = value; }
            }


            /// <summary>
            /// Remote endpoints as carried in the negotiation; held here for the P2P path and not
            /// read anywhere else in this file.
            /// </summary>
            private AllEndPoints _endPorints;
            public AllEndPoints EndPorints
            {
                get { return _endPorints; }
                set { _endPorints = value; }
            }


            private string _modes = String.Empty;

            public String Modes
            {
                get
                {
                    return _modes;
                }
                // Lowercases, splits on ';' and matches whole tokens only. For example,
                // "Relay;P2P;scv2" gives "relay", "p2p" and "scv2", so SupportRelay, SupportP2P
                // and SupportPcFlowV2 become true and SupportBlock false. A token with spaces,
                // such as " p2p", does not match. A null value throws at ToLower.
                set
                {
                    _modes = value;
                    String[] modes = _modes.ToLower().Split(';');
                    // GetTransmitType yields the lowercase enum name, so the base modes are
                    // compared against tokens such as "relay", "block" and "p2p".
                    _supportRelay = Array.IndexOf<String>(modes, ShareContent.GetTransmitType(ShareContentTransmitType.Relay)) > -1;
                    _supportBlock = Array.IndexOf<String>(modes, ShareContent.GetTransmitType(ShareContentTransmitType.Block)) > -1;
                    _supportP2P = Array.IndexOf<String>(modes, ShareContent.GetTransmitType(ShareContentTransmitType.P2P)) > -1;
                    _supportP2PV2 = Array.IndexOf<String>(modes, "p2pv2") > -1;//是否支持第二版本的P2P中转
                    _supportRelayV2 = Array.IndexOf<String>(modes, "relayv2") >= 0;
                    _supportP2PV3 = Array.IndexOf<String>(modes, "p2pv3") >= 0;
                    _supportScV2 = Array.IndexOf<String>(modes, "scv2") >= 0;
                }
            }

            private Int32? maxSize;
            public Int32? MaxSize
            {
                get { return maxSize; }
                set { maxSize = value; }
            } 
 
        }


        /// <summary>
        /// Read-only form of a capability string, parsed once in the constructor with the same
        /// token rules as OtherSideOption.Modes; LocalCaps builds one for this client.
        /// </summary>
        public class ShareContentCaps
        {
            private bool _supportP2P;
            private bool _supportRelay;
            private bool _supportBlock ;
            private bool _supportP2PV2;
            private bool _supportRelayV2;
            private bool _supportP2PV3;
            private bool _supportScV2 ;

            private String _modes = String.Empty;

            /// <summary>
            /// caps must not be null, because ToLower is called on it; an empty string gives a
            /// single empty token, so every flag is false.
            /// </summary>
            public ShareContentCaps(String caps)
            {
                _modes = caps;
                String[] modes = _modes.ToLower().Split(';');
                _supportRelay = Array.IndexOf<String>(modes, ShareContent.GetTransmitType(ShareContentTransmitType.Relay)) > -1;
                _supportBlock = Array.IndexOf<String>(modes, ShareContent.GetTransmitType(ShareContentTransmitType.Block)) > -1;
                _supportP2P = Array.IndexOf<String>(modes, ShareContent.GetTransmitType(ShareContentTransmitType.P2P)) > -1;
                _supportP2PV2 = Array.IndexOf<String>(modes, "p2pv2") > -1;//是否支持第二版本的P2P中转
                _supportRelayV2 = Array.IndexOf<String>(modes, "relayv2") >= 0;
                _supportP2PV3 = Array.IndexOf<String>(modes, "p2pv3") >= 0;//是否支持第三版本P2P
                _supportScV2 = Array.IndexOf<String>(modes, "scv2") >= 0;//是否支持SC流程控制第二个版本
            }

            public bool SupportPcFlowV2
            {
                get { return _supportScV2; }
            } 

            public bool SupportRelayV2
            {
                get { return _supportRelayV2; }
            }

            public bool SupportP2PV2
            {
                get { return _supportP2PV2; }
            }

            public bool SupportP2PV3
            {
                get { return _supportP2PV3;}
            }


            public bool SupportP2P
            {
                get { return _supportP2P; }
            }

            public bool SupportRelay
            {
                get { return _supportRelay; }
            }

            public bool SupportBlock
            {
                get { return _supportBlock; }
            }

            /// <summary>
            /// Returns the string exactly as passed in, before lowercasing.
            /// </summary>
            public string Modes
            {
                get { return _modes;}
            }
        }

        /// <summary>
        /// 如果客户端是传输方，则报告的是文件发送的进度。
        /// 如果客户端是接收方，
        /// </summary>
        public event EventHandler<ShareContentProcessEventArgs> ShareContentProgress;

        /// <summary>
        /// 共享内容完成
        /// </summary>
        public event EventHandler ShareContentComplete;

        /// <summary>
        /// 共享内容被对方取消
        /// </summary>
        public event EventHandler ShareContentCancel;

        /// <summary>
        /// 共享内容传输失败
        /// </summary>
        public event EventHandler<ShareContentFailedEventArgs> ShareContentFailed;

        /// <summary>
        /// 共享内容被关闭（可能是另一端关掉Dialog，也可能是另一端由于其他原因关闭共享内容）。
        /// </summary>
        public event EventHandler Closed;

        /// <summary>
        /// Created by InitTcpListener and closed by CloseTcpListener; null until InitTcpListener
        /// runs.
        /// </summary>
        protected Socket _tcpListener;
        internal Socket TcpListener
        {
            get { return _tcpListener; }
        }

        protected Socket _tcpP2PSocket;
        internal Socket TcpP2PSocket
        {
            get { return _tcpP2PSocket; }
            // Assigning a connected socket tells the P2P finder it may stop searching. _p2pFinder
            // must already be set in that case, or the setter throws NullReferenceException.
            // Assigning null or an unconnected socket only stores it.
            set
            {
                _tcpP2PSocket = value;
                if (_tcpP2PSocket != null && _tcpP2PSocket.Connected)
                {
                    _p2pFinder.CanStop = true;
                }
            }
        }

        private PunchingResult _punchingResult;
        public PunchingResult PunchingResult
        {
            get { return _punchingResult; }
            internal set { _punchingResult = value; }
        }
        private TransportingFile _transportingFile;
        public TransportingFile TransportingFile
        {
            get { return _transportingFile; }
            // Also hands the file to the current transport so both use the same object. The
            // P2pTransport setter does not copy this value, so a transport assigned later gets no
            // TargetFile from here.
            internal set 
            { 
                _transportingFile = value;
                if (P2pTransport != null)
                    P2pTransport.TargetFile = _transportingFile;
            }
        }

        internal int _tryInterval = 500;

        private int _tryCount = 5;
        /// <summary>
        /// 简屏操作的最大尝试次数。
        /// 默认值为5次。
        /// 一般来说，由于简屏操作一定至少会在一个方向上得到一次简屏通讯的成功，
        /// 所以总尝试次数应该小于等于5+5=10.
        /// </summary> 
        public int TryCount
        {
            get { return _tryCount; }
            internal set { _tryCount = value; }
        }

        protected object _convertP2PToRelayLocker = new object();

        private DateTime _startTime;
        /// <summary>
        /// 当前会话关联的文件名
        /// </summary>
        private String _fileName;

        /// <summary>
        /// 取消时，对方会收到此信息
        /// </summary>
        private String _reasonOfCancel;

        private bool hasMultiReceivers;

        private String originalTo;

        /// <summary>
        /// The GUID becomes Id and SessionId; StartTime is fixed here in local time, and Rate
        /// starts at 0.
        /// </summary>
        public ShareContent(Guid id, String filePath,User owner)
            : base(owner)
        {
            _sessionGuid = id;
            _filePath = filePath;
            _rate = 0f;
            _startTime = DateTime.Now;
        }

        /// <summary>
        /// Starts a new session with a fresh random GUID.
        /// </summary>
        public ShareContent(String filePath,User owner)
            : this(Guid.NewGuid(), filePath,owner)
        {
        }

        public DateTime StartTime
        {
            get { return _startTime; }
        }

        /// <summary>
        /// 传输方是否已经准确完成了共享内容的所有工作。
        /// </summary>
        private bool _isCompleted;
        public bool IsCompleted
        {
            get { return _isCompleted; }
            internal set { _isCompleted = value; }
        }

        /// <summary>
        /// 共享内容是否完全被关闭。
        /// </summary>
        private bool _isClosed;
        public bool IsClosed
        {
            get { return _isClosed; }
            internal set { _isClosed = value; }
        }

        private float _rate;
        /// <summary>
        /// 并发安全。
        /// 发送方该变量值为0-1
        /// 接受方该变量的值为0-1
        /// </summary>
        public float Rate
        {
            // In P2P mode with a transport, progress comes from the transport; otherwise it comes
            // from the stored _rate. Negative values are clamped, so a transport rate of -0.1
            // reads as 0.
            get
            {
                float r;
                if(Transmittype==ShareContentTransmitType.P2P && P2pTransport != null)
                {
                    r = P2pTransport.Rate;
                }
                else
                {
                    r = _rate;
                }
                return r < 0f ? 0f : r;
            }
            internal set { _rate = value; }
        }

        /// <summary>
        /// 查询共享内容是否被取消
        /// </summary>
        private bool _isCancel;
        public bool IsCancel
        {
            get { return _isCancel; }
            set { _isCancel = value; }
        }

        /// <summary>
        /// 是否被对方取消的
        /// </summary>
        private bool _isCancelByOther;
        public bool IsCancelledByOther
        {
            get { return _isCancelByOther; }
            set { _isCancelByOther = value; }
        }

        /// <summary>
        /// 协商的共享文件类型
        /// 注意此属性只用于通信双方的路径协商（Relay，Block还是P2P）
        /// * Relay：中继
        /// * Block: 分片
        /// * P2P: 打洞
        /// </summary>
        private ShareContentTransmitType _transmittype;

        /// <summary>
        /// 第二版本协商的共享文件类型，包括Relay Block P2P Relav2 P2Pv2
        /// 注意此属性只用于通信双方的路径协商更详细的协商
        /// </summary>
        private ShareContentType _transmittypeV2;

        public ShareContentType TransmitTypeV2
        {
            get { return _transmittypeV2; }
            set { _transmittypeV2 = value; }
        }

        public ShareContentTransmitType Transmittype
        {
            get { return _transmittype; }
            set { _transmittype = value; }
        }

        public String Id
        {
            // "D" format is the hyphenated 36-character form; Close parses it back with new
            // Guid(Id) for the LAN listener.
            get { return SessionGuid.ToString("D"); }
        }

        /// <summary>
        /// 共享文件本地存储的路径名
        /// </summary>
        private String _filePath;

        public String FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        /// <summary>
        /// 共享内容相关的会话。
        /// </summary>
        private Dialog _dialog;

        public Dialog CurrentDialog
        {
            get { return _dialog; }
            internal set { _dialog = value; }
        }

        public String FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        private long _fileSize;
        public long FileSize
        {
            get { return _fileSize; }
            internal set { _fileSize = value; }
        }

        private String _previewImageBase64String;
        public String PreviewImageBase64String
        {
            get { return _previewImageBase64String; }
            internal set { _previewImageBase64String = value; }
        }

        private String _downLoadUrl;
        public String DownLoadUrl
        {
            get { return _downLoadUrl; }
            internal set { _downLoadUrl = value; }
        }

        public bool IsOnce
        {
            get
            {
                // The comparison is strict: a file exactly OnceUploadSize bytes long is not
                // "once", and Owner's configuration must be loaded.
                if (FileSize < Owner.Configuration.SystemSetting.FileShareSetting.OnceUploadSize)
                {
                    return true;
                }
                return false;
            }
        }

        public int EveryBlockSize
        {
            get
            {
                // Only Relay uses the relay block size; Block, P2P and Unknown all fall to the
                // block-mode size.
                if (Transmittype == ShareContentTransmitType.Relay)
                {
                    return Owner.Configuration.SystemSetting.FileShareSetting.EveryBlockSizeWhenRelay;
                }
                else
                {
                    return Owner.Configuration.SystemSetting.FileShareSetting.EveryBlockSizeWhenBlock;
                }
            }
        }

        /// <summary>
        /// 是否开始简屏
        /// </summary>
        private bool _start;
        public bool Start
        {
            get { return _start; }
            internal set { _start = value; }
        }

        /// <summary>
        /// Does nothing here; it is virtual so a derived session can supply the P2P start.
        /// </summary>
        internal virtual void AsyncStartP2P()
        {
             
        }

        private AsyncBizOperation _bizOperation;
        /// <summary>
        /// 业务操作
        /// </summary>
        public AsyncBizOperation BizOperation
        {
            get { return _bizOperation; }
            set { _bizOperation = value; }
        }

        private float _finishPercent;
        public float FinishPercent
        {
            get { return _finishPercent; }
            set { _finishPercent = value; }
        }

        private Guid _sessionGuid;

        internal Guid SessionGuid
        {
            get { return _sessionGuid; }
        }

        public string SessionId
        {
            // A fixed prefix followed by the GUID with hyphens removed. For example,
            // 0f8fad5b-d9cb-469f-a165-70867728950e contributes "0f8fad5bd9cb469fa16570867728950e",
            // 32 hex characters.
            get { return "xz4BBcV" + SessionGuid.ToString().Replace("-", string.Empty); }
        }

        private bool _isFailed;
        public bool IsFailed
        {
            get { return _isFailed; }
            internal set { _isFailed = value; }
        }

        /// <summary>
        /// 另一端参数值。
        /// </summary>
        private OtherSideOption _otherSideOption;

        private P2PSessionFinder _p2pFinder;
        public P2PSessionFinder P2pFinder
        {
            get { return _p2pFinder; }
            set { _p2pFinder = value; }
        }

        /// <summary>
        /// 我自己的终端，本地和公网端点。
        /// </summary>
        private AllEndPoints _myEndPoints;
        public AllEndPoints MyEndPoints
        {
            get { return _myEndPoints; }
            set { _myEndPoints = value; }
        }

        private long _lastCompleteSize;

        public long LastTimeCompleteSize
        {
            get { return _lastCompleteSize; }
            set { _lastCompleteSize = value; }
        }

        public OtherSideOption OtherSideSharedContentOption
        {
            get { return _otherSideOption; }
            set { _otherSideOption = value; }
        }

        private ShareContentCaps _localCaps;
        public ShareContentCaps LocalCaps
        {
            // Fetched from ConversationManager on first access and cached for the session's
            // lifetime. There is no lock, so concurrent first reads may each fetch and the last
            // assignment wins.
            get
            {
                if (_localCaps == null)
                {
                    _localCaps = ConversationManager.GetLocalShareContentCaps();
                }

                return _localCaps;
            }
        }

        public bool PlayInScV2Mode 
        {
            // OtherSideSharedContentOption must be set before this is read, or it throws. The
            // result is true only when the peer sent "scv2" and the negotiated type is P2P.
            get { return OtherSideSharedContentOption.SupportPcFlowV2 && Transmittype == ShareContentTransmitType.P2P; }
        } 

        private Peer _peer;
        /// <summary>
        /// 对方打洞数据
        /// </summary>
        public Peer RemotePeer
        {
            get { return _peer; }
            set { _peer = value; }
        }

        private IFileTransportor _p2pTransport;
        public IFileTransportor P2pTransport
        {
            get { return _p2pTransport; }
            // Reassigning the same instance is ignored. Otherwise the three handlers are taken off
            // the old transport before the new one gets them, so a replaced transport no longer
            // reports into this session. Assigning null only detaches.
            set
            {
                if (value == _p2pTransport)
                    return;

                if (_p2pTransport != null)
                {
                    _p2pTransport.BlockTransported -= new EventHandler<BlockTranEventArgs>(_p2pTransport_BlockTransported);
                    _p2pTransport.TransportCompleted -= new EventHandler(_p2pTransport_TransportCompleted);
                    _p2pTransport.TransportFailed -= new EventHandler<TranFailedEventArgs>(_p2pTransport_TransportFailed);
                }
                _p2pTransport = value;
                if (_p2pTransport != null)
                {
                    _p2pTransport.BlockTransported += new EventHandler<BlockTranEventArgs>(_p2pTransport_BlockTransported);
                    _p2pTransport.TransportCompleted += new EventHandler(_p2pTransport_TransportCompleted);
                    _p2pTransport.TransportFailed += new EventHandler<TranFailedEventArgs>(_p2pTransport_TransportFailed);
                }
            }
        }

        void _p2pTransport_TransportFailed(object sender, TranFailedEventArgs e)
        {
            // Logs the cause when the transport supplies one, then lets OnTransportFailed decide
            // what happens to the session.
            if (e.Cause != null)
            {
                ClientLogger.WriteException("P2P", e.Cause);
            }
            OnTransportFailed();
        }

        protected virtual void OnTransportFailed()
        {
            // By default a transport failure becomes a failure-cancel with empty error text;
            // exceptions are logged and not rethrown because this runs inside a transport
            // callback.
            try
            {
                CancelAndRaiseFailed(string.Empty);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        void _p2pTransport_TransportCompleted(object sender, EventArgs e)
        {
            try
            {
                // Marked complete first, so that the Close reached through
                // RaiseShareContentComplete does not treat the session as unfinished and cancel
                // it. CurrentDialog must be set; if it is null the exception lands in the catch
                // block and is recorded.
                IsCompleted = true;

                if (! CurrentDialog.CloseByBye)
                {
                    //如果dialog被对方关闭，则不用发sc的complete信息
                    AsyncSendCompleteInfo();
                }
                
                RaiseShareContentComplete();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                RecordErrorToSoldetia("", "sipc", "传输完成信息发生错误");
            }
        }

        private bool _raisedComplete;
        /// <summary>
        /// 防止并发情况下，重复发送完成信令
        /// </summary>
        private object _raiseCompleteLocker = new object();
        internal void RaiseShareContentComplete()
        {
            // The lock and flag make completion happen once even if the transport and another path
            // report it together. Close runs on the first call even with no subscriber; the chat
            // message and event need one.
            lock (_raiseCompleteLocker)
            {
                if (_raisedComplete)
                    return;

                _raisedComplete = true;

                if (ShareContentComplete != null)
                {
                    if (_dialog != null)
                    {
                        ShareContentMessage m = GetShareContentMessage(String.Format(StringTable.Conversation.MsgShareContentComplete, FileName));
                        if (this is DownLoadShareContent)
                        {
                            m.IsDownloadComplete = true;
                        }
                        RaiseShareContentMessage(m);
                        // Pauses 50 ms between posting the completion chat message and raising
                        // ShareContentComplete on the UI thread.
                        System.Threading.Thread.Sleep(50);
                    }
                    FuncDispatcher.InvokeEventHandlerInUiThread(this, ShareContentComplete, EventArgs.Empty);
                }

                Close();
            }
        }
        
        internal virtual void OnBlockTransported(BlockTranEventArgs e)
        {
            try
            {
                // Converts block counts to a fraction, for example Current 512 of Total 2048 gives
                // 0.25, and passes it through RaiseShareContentProgress so it cannot go backwards.
                RaiseShareContentProgress(new ShareContentProcessEventArgs((float)e.Current / (float)e.Total));
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        void _p2pTransport_BlockTransported(object sender, BlockTranEventArgs e)
        {
            OnBlockTransported(e);
        }  

        /// <summary>
        /// 是否p2p阶段开始失败后，转到relay中转模式。
        /// 如果为true，表明本次传输是由P2P打洞失败们后，启用Relay传输。
        /// </summary>
        private bool _p2pFailedToRelay;
        public bool P2pFailedToRelay
        {
            get { return _p2pFailedToRelay; }
            set { _p2pFailedToRelay = value; }
        }

        private string _first100MMd5;
        public string First100MMd5
        {
            get
            {
                // Copied from TransportingFile only while the stored value is null or empty; an
                // explicitly set value is kept.
                if (string.IsNullOrEmpty(_first100MMd5) && TransportingFile != null)
                {
                    _first100MMd5 = TransportingFile.First100MMd5;
                }
                return _first100MMd5;
            }
            set { _first100MMd5 = value; }
        }

        /// <summary>
        /// 是否是和会话相关的文件传输，因为如果另一端已经退出了会话无法收到消息，
        /// 这样多点共享就不能再次发送文件消息了
        /// 对方已经离线是否自动启用中转模式进行传输
        /// </summary>
        public bool HasMultiReceivers
        {
            get { return this.hasMultiReceivers; }
            set { this.hasMultiReceivers = value; }
        }

        public string OriginalTo
        {
            get { return this.originalTo; }
            set { this.originalTo = value; }
        }

        private bool hasSavedToHistory;
        protected bool HasSavedToHistory
        {
            get { return this.hasSavedToHistory; }
            set { this.hasSavedToHistory = value; }
        }

        private ShareContentFileType _fileType;
        public ShareContentFileType FileType
        {
            get { return _fileType; }
            set { _fileType = value; }
        }

        public string ReasonOfCancel
        {
            get { return _reasonOfCancel; }
            set { _reasonOfCancel = value; }
        }

        /// <summary>
        /// Recipient of the cancel notice; defaults to the dialog's To and can be overridden by a
        /// derived session.
        /// </summary>
        protected virtual string SendCancelTo
        {
            get
            {
                return CurrentDialog.To;
            }
        }

        /// <summary>
        /// A cancel notice from the other side is handled like a local cancel by default;
        /// IsCancelledByOther decides whether a notice is sent back.
        /// </summary>
        public virtual void DoReceiveCancelInfo()
        {
            CancelShareContent();
        }

        /// <summary>
        /// 关闭共享内容，但不认为是取消的共享内容。
        /// </summary>
        public virtual void Close()
        {
            // The transport is stopped only in P2P mode; any error is logged so the file and
            // listener cleanup below still runs.
            try
            {
                if (Transmittype == ShareContentTransmitType.P2P)
                {
                    if (P2pTransport != null)
                    {
                        P2pTransport.Stop();
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }

            try
            {
                // This cleanup sits before the IsClosed check, so it repeats on every Close call,
                // including the re-entrant one made from CancelShareContent.
                if (TransportingFile != null)
                {
                    TransportingFile.Dispose();
                }

                if (P2PManager.Instace.LanPeerListener != null)
                {
                    P2PManager.Instace.LanPeerListener.RemoveShareContent(new Guid(Id));
                }

            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }

            // Everything below runs once per session.
            if (IsClosed)
            {
                return;
            }

            IsClosed = true;
            // Setting IsClosed first matters: an unfinished session is turned into a cancel, and
            // CancelShareContent calls Close again, which now returns at the check above instead
            // of recursing.
            if (!IsCancel && !IsCompleted && !IsFailed)
            {
                CancelShareContent();
            }
            if (CurrentDialog != null)
            {
                // ShareContentCollection.Remove skips Close for items already marked closed, so
                // this call does not loop back.
                CurrentDialog.ShareContents.Remove(this);
            }
            RaiseClosed();
            if (!IsCompleted)
            {
                // Any close that is not a completion, whether cancelled or failed, writes a
                // failure entry, except when the cancel reason is "image-exist"; no entry is
                // written without a dialog.
                if (_dialog != null && ReasonOfCancel != "image-exist")
                {
                    SaveFailedHistory();
                }
            }
        }

        void SaveFailedHistory()
        {
            // Sessions without a file name leave no history.
            if (string.IsNullOrEmpty(this.FileName))
                return;

            string nickname = string.Empty;
            string uri = string.Empty;
            // The name and URI shown are the sender's: the From user for a download, otherwise
            // this client's Owner.
            if (this is DownLoadShareContent)
            {
                nickname = ((DownLoadShareContent)this).From.DisplayName;
                uri = ((DownLoadShareContent)this).From.Uri.Raw;

            }
            else
            {
                nickname = Owner.Nickname;
                uri = Owner.Uri.Raw;
            }

            // Uploads store a "send failed" entry with the local path in Extend; downloads store a
            // "receive failed" entry. A session of neither type saves nothing.
            if (this is UploadShareContent)
            {//对方发送失败
                ShareContentMessage msg = new ShareContentMessage(this.CurrentDialog,
                    string.Format("{0}发送失败！", FileName), nickname, uri, false)
                {
                    IsFailed = true, Time = User.ServerTime,
                    MessageType = MessageType.ImFile,
                    Extend = this.FilePath
                };
                msg.SaveMessage();

            }

            if (this is DownLoadShareContent)
            {//对方取消,或者传输失败时提示消息 
                ShareContentMessage msg = new ShareContentMessage(this.CurrentDialog, string.Format("《{0}》接收失败！", FileName), nickname, uri, false) { IsFailed = true, Time = User.ServerTime, MessageType = MessageType.ImFile };
                msg.SaveMessage();
            }
        }

        public void CancelShareContent()
        {
            // Uses the plain Cancel reason, which is sent to the peer as "cancel".
            CancelShareContent(ShareContentCancelReason.Cancel);
        }

        public virtual void CancelShareContent(ShareContentCancelReason reason)
        {
            // Does nothing once the session is cancelled, completed or failed. Otherwise it marks
            // and notifies, raises ShareContentCancel, then closes, in that order.
            if (IsCancel || IsCompleted || IsFailed)
            {
                return;
            }

            InnerCancelShareContent(reason);

            RaiseShareContentCancel();

            Close();
         
        }

        private void InnerCancelShareContent(ShareContentCancelReason reason)
        {
            // IsCancel is set first, so the Close that follows does not start a second cancel. The
            // session also leaves the dialog's ScV2 dispatcher.
            IsCancel = true;
            if (CurrentDialog != null)
            {
                CurrentDialog.ScV2Dispatcher.RemoveShareContent(this);
            }

            // The peer is told only while the dialog is Invited, for Relay, P2P or Unknown
            // transfers (never Block). The notice is skipped when the dialog was closed by BYE or
            // when the peer cancelled first.
            if (CurrentDialog != null && CurrentDialog.Status == DialogStatus.Invited)
            {
                if (this.Transmittype == ShareContentTransmitType.Relay ||
                    this.Transmittype == ShareContentTransmitType.P2P || 
                    this.Transmittype == ShareContentTransmitType.Unknown)
                {
                    if (!CurrentDialog.CloseByBye && !IsCancelledByOther)//如果不是对方取消的
                    {
                        AsyncSendCancelInfo(reason);
                    }
                }     
            }
        }

        internal void CancelAndRaiseFailed(String error)
        {
            // Same guard as CancelShareContent, but the peer gets the "failed" reason and
            // ShareContentFailed is raised instead of ShareContentCancel.
            if (IsCancel || IsCompleted || IsFailed)
            {
                return;
            }
            InnerCancelShareContent(ShareContentCancelReason.Failed);
            RaiseShareContentFailed(error);
            Close();
        }

        private void RaiseShareContentFailed(string error)
        {
            // IsFailed is set even with no subscriber, which blocks any later cancel; the chat
            // message and event need a subscriber.
            if (!IsFailed)
            {
                IsFailed = true;
                if (ShareContentFailed != null)
                {
                    if (_dialog != null)
                    {
                        ShareContentMessage m = GetShareContentMessage(string.Format(StringTable.Conversation.MsgShareContentFailed, FileName, error));
                        m.IsFailed = true;
                        RaiseShareContentMessage(m);
                    }
                    FuncDispatcher.InvokeEventHandlerInUiThread(this, ShareContentFailed, new ShareContentFailedEventArgs(error));
                }
            }
        }

        private float _oldPercent;
        internal void RaiseShareContentProgress(ShareContentProcessEventArgs e)
        {
            if (ShareContentProgress != null)
            {
                // Keeps reported progress from going backwards: 0.40 followed by 0.35 is reported
                // as 0.40. The high-water mark only updates while someone is subscribed.
                if (e.Percent < _oldPercent)
                {
                    e.Percent = _oldPercent;
                }
                else
                {
                    _oldPercent = e.Percent;
                }

                FuncDispatcher.InvokeEventHandlerInUiThread<ShareContentProcessEventArgs>(this, ShareContentProgress, e);
            }
        }

        internal void RaiseShareContentCancel()
        {
            if (ShareContentCancel != null)
            {
                // The cancel chat message is flagged as failed so it is shown like a failure.
                if (_dialog != null)
                {
                    ShareContentMessage m = GetShareContentMessage(String.Format(StringTable.Conversation.MsgShareContentCancel, FileName));
                    m.IsFailed = true;
                    RaiseShareContentMessage(m);
                }
                FuncDispatcher.InvokeEventHandlerInUiThread(this, ShareContentCancel, EventArgs.Empty);

            }
        }
       
        internal void RaiseClosed()
        {
            if (Closed != null)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, Closed, EventArgs.Empty);
            }
        }

        public static String GetTransmitType(ShareContentTransmitType type)
        {
            // Lowercase enum name, for example Relay gives "relay"; capability tokens are matched
            // against this form.
            return Enum.GetName(typeof(ShareContentTransmitType), type).ToLower();
        }

        internal void RaiseShareContentMessage(String message)
        {
            RaiseShareContentMessage(GetShareContentMessage(message));
        }

        //Image files does not need to display progress to user
        internal void RaiseShareContentMessage(ShareContentMessage msg)
        {
            // Directly sent images post no progress or status messages; for other types _dialog
            // must be set.
            if (this.FileType == ShareContentFileType.DirectSendImage)
                return;

            _dialog.RaiseMessageReceived(new MessageEventArgs(msg));
        }

        internal ShareContentMessage GetShareContentMessage(string message)
        {

            // The sender name and URI are left empty and Context points back to this session, so
            // whoever receives the message can find the transfer.
            return new ShareContentMessage(_dialog, message, String.Empty, String.Empty, true) { Context = this };


        }

        internal void AsyncSendCancelInfo(ShareContentCancelReason reason)
        {
            try
            {
                // An "IN" request inside the dialog's call with its next CSeq. A To header is
                // added only when SendCancelTo is non-empty.
                SipRequest req = CurrentDialog.InnerCreateSipRequest("IN", CurrentDialog.CallId, CurrentDialog.NextCSeq);
                if (!String.IsNullOrEmpty(SendCancelTo))
                {
                    req.Message.AddHeader(new SipcToHeader(SendCancelTo));
                }
                StringWriter writer = new StringWriter();

                Zenmevio.Utils.XmlHelper.CreateXmlWriterForSipMessage(writer
                    ,null,delegate(XmlWriter w,object context)
                    {
                        w.WriteAttributeString("action", "cancel");
                        w.WriteStartElement("file");
                        w.WriteAttributeString("url", this.DownLoadUrl);
                        w.WriteAttributeString("id", this.Id);
                        // Reason mapping: Failed gives "failed", ImageExist gives "image-exist",
                        // and every other reason gives "cancel".
                        if (reason == ShareContentCancelReason.Failed)
                        {
                            w.WriteAttributeString("reason", "failed");
                        }
                        else if (reason == ShareContentCancelReason.ImageExist)
                        {
                            w.WriteAttributeString("reason", "image-exist");
                        }
                        else
                        {
                            w.WriteAttributeString("reason", "cancel");
                        }
                        w.WriteEndElement();
                    }
                , "share-content");

                req.Message.Body = writer.ToString();
                CurrentDialog.SendSipMessage(req);
            }
            catch (Exception ex)
            {
                // Send errors are logged and recorded but not rethrown, so a failed notice never
                // stops the local cancel.
                ClientLogger.WriteException(ex);
                RecordErrorToSoldetia("", "sipc", "发送取消文件传输信令出现错误");
            }           
        }


        /// <summary>
        /// 异步发送完成信息
        /// </summary>
        internal void AsyncSendCompleteInfo()
        {
            try
            {
                // Same request shape as the cancel notice, but always addressed to the dialog's To
                // rather than SendCancelTo, and with no reason attribute.
                SipRequest req = CurrentDialog.InnerCreateSipRequest("IN", CurrentDialog.CallId, CurrentDialog.NextCSeq);
                if (!String.IsNullOrEmpty(CurrentDialog.To))
                {
                    req.Message.AddHeader(new SipcToHeader(CurrentDialog.To));
                }
                StringWriter writer = new StringWriter();

                Zenmevio.Utils.XmlHelper.CreateXmlWriterForSipMessage(writer
                    , null, delegate(XmlWriter w, object context)
                    {
                        w.WriteAttributeString("action", "complete");
                        w.WriteStartElement("file");
                        w.WriteAttributeString("url", this.DownLoadUrl);
                        w.WriteAttributeString("id", this.Id);
                        w.WriteEndElement();
                    }
                , "share-content");

                req.Message.Body = writer.ToString();
                CurrentDialog.SendSipMessage(req);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                 RecordErrorToSoldetia("", "sipc", "发送文件信息出现错误");
            }
            
        }

        internal void InitTcpListener()
        {
           // An IPv4 TCP socket bound to every local address on port 0, so the system picks a free
           // port, which can be read from LocalEndPoint; the backlog is 10.
           _tcpListener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
           _tcpListener.Bind(new IPEndPoint(IPAddress.Any, 0));
           _tcpListener.Listen(10);
        }

        internal void CloseTcpListener()
        {
            // Close errors are ignored and the field is not cleared, so calling this twice closes
            // the same socket twice.
            if (_tcpListener != null)
            {
                try
                {
                    _tcpListener.Close();
                }
                catch
                {
                }
            }
        }

        private void RecordErrorToSoldetia(string code, string errortype, string summary)
        {
            // Builds one element stamped with the server time in "yyyy-MM-dd HH:mm:ss" form, with
            // code, error type and summary as its other attributes, and hands it to the owner's
            // SoldetiaManager.
            string xml = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>",
                User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), code, errortype, summary);
            Owner.SoldetiaManager.Record(xml);
        }
    }

    /// <summary>
    /// The sessions of one dialog. Adding can notify the dialog; removing closes the session first
    /// and then notifies the dialog.
    /// </summary>
    public class ShareContentCollection : System.Collections.Generic.IEnumerable<ShareContent>
    {
        private List<ShareContent> _col;

        public ShareContent this[int index]
        {
            get { return _col[index]; }
        }

        public int Count
        {
            get { return _col.Count; }
        }

        private Dialog _dialog;

        internal ShareContentCollection(Dialog dialog)
        {
            _dialog = dialog;
            _col = new List<ShareContent>();
        }

        public void Add(ShareContent item)
        {
            _col.Add(item);
        }

        /// <summary>
        /// With raiseevent true the dialog raises its add event after the item is in the list.
        /// </summary>
        public void Add(ShareContent item, bool raiseevent)
        {
            Add(item);
            if (raiseevent)
            {
                _dialog.RaiseAddShareContent(new ShareContentEventArgs(item));
            }
        }

        public void Remove(ShareContent item)
        {
            // Items not in the list are ignored. An open item is closed first. When the item's
            // dialog collection is this one, Close re-enters Remove, which removes the item and
            // raises the event there. The outer _col.Remove then returns false, so the event fires
            // once.
            if (_col.Contains(item))
            {
                if (!item.IsClosed)
                {
                    item.Close();
                }
                if (_col.Remove(item))
                {
                    _dialog.RaiseRemoveShareContent(new ShareContentEventArgs(item));
                }
            }
        }

        public void Clear()
        {
            // Walks backwards because each Remove shrinks the list, which keeps the earlier
            // indexes valid.
            for (int i = _col.Count - 1; i >= 0; i--)
            {
                Remove(_col[i]);
            }
        }

        public IEnumerator<ShareContent> GetEnumerator()
        {
            // Enumerates the live list, so adding or removing during a foreach makes List throw
            // InvalidOperationException.
            return _col.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _col.GetEnumerator();
        }
    }
}
