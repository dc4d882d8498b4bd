/*
 * Holds one logical SIP connection for a user by trying transport types in turn and keeping the
 * first one that connects and registers. Connect walks the registered ConnectionInfo list and then
 * any entries supplied by ReadNextConnectionInfo handlers. For each entry, TryConnectionProc
 * builds the transport and the out parameter puts it into _candidateConn. TryConnection's handlers
 * then promote it to conBase through InnerSipConnection and run SipCRegV4Action before signalling
 * Connect. Most members delegate to conBase once it exists and fall back to local fields before
 * that, and events from conBase are re-raised on the thread pool. The NetBIOS structs at the top
 * serve GetMacAddress.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Security;
using System.Runtime.InteropServices;
using System.Net;
using System.Net.Sockets;

using Zenmevio.Client.Base;
using Zenmevio.Client.Base.Comm;
using WelreTia;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;
using Zenmevio.Client.CommLayer.Common;
using ClientCommLayerString = Zenmevio.Client.Resource.StringTable.ClientCommLayerString;

namespace Zenmevio.Client.CommLayer
{
    #region NetGear

    /// <summary>
    /// Adapter status followed by NUM_NAMEBUF name entries. GetMacAddress sizes its native buffer
    /// to this shape but reads back only the ADAPTER_STATUS part into adapt.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    public struct ASTAT
    {
        public ADAPTER_STATUS adapt;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)NCBCONST.NUM_NAMEBUF, ArraySubType = UnmanagedType.Struct)]    //30
        public NAME_BUFFER[] NameBuff;
    }

    /// <summary>
    /// Mixes name and table sizes with NetBIOS command and return codes, which are cast to byte or
    /// int where they are used.
    /// </summary>
    public enum NCBCONST
    {
        NCBNAMSZ = 16,   // absolute length of a net name
        MAX_LANA = 254,   // lana's in range 0 to MAX_LANA inclusive

        /*
         *		NCB Command codes
         */

        NCBENUM = 0x37,   // NCB ENUMERATE LANA NUMBERS
        NRC_GOODRET = 0x00,   // good return
        NCBRESET = 0x32,      // NCB RESET
        NCBASTAT = 0x33,   // NCB ADAPTER STATUS
        NUM_NAMEBUF = 30
        /*
         *		Structure returned to the NCB command NCBENUM
         *
         *	On a system containing lana's 0, 2 and 3, a structure with
         *	length =3, lana[0]=0, lana[1]=2 and lana[2]=3 will be returned.
         */
    }

    /// <summary>
    /// Filled by the NCBENUM command. Only the first length entries of lana are meaningful, and
    /// GetMacAddress loops over exactly those.
    /// </summary>
    public struct LANA_ENUM
    {
        public byte length;        // Number of lana's in following array
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)NCBCONST.MAX_LANA)]
        public byte[] lana;        // An array cotaining all the lana
    }

    /*  
     *		Adapter Status
     */

    public struct ADAPTER_STATUS
    {
        /// <summary>
        /// The six adapter address bytes are the only part GetMacAddress uses. The fields after
        /// them keep their order and widths so the struct marshals over the native status block.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] adapter_address;
        public byte rev_major;
        public byte reserved0;
        public byte adapter_type;
        public byte rev_minor;
        public UInt16 duration;
        public UInt16 frmr_recv;
        public UInt16 frmr_xmit;
        public UInt16 iframe_recv_err;
        public UInt16 xmit_aborts;
        public UInt32 xmit_success;
        public UInt32 recv_success;
        public UInt16 iframe_xmit_err;
        public UInt16 recv_buff_unavail;
        public UInt16 t1_timeouts;
        public UInt16 ti_timeouts;
        public UInt32 reserved1;
        public UInt16 free_ncbs;
        public UInt16 max_cfg_ncbs;
        public UInt16 max_ncbs;
        public UInt16 xmit_buf_unavail;
        public UInt16 max_dgram_size;
        public UInt16 pending_sess;
        public UInt16 max_cfg_sess;
        public UInt16 max_sess;
        public UInt16 max_sess_pkt_size;
        public UInt16 name_count;
    }

    //NCB (Network Control Block)
    public struct NCB
    {

        /// <summary>
        /// Passed by reference to Win32API.Netbios, so every field keeps its declared order and
        /// width. GetMacAddress reuses one instance across commands by rewriting the command, lana,
        /// buffer and length.
        /// </summary>
        public byte ncb_command;
        public byte ncb_retcode;
        public byte ncb_lsn;
        public byte ncb_num;
        public IntPtr ncb_buffer;
        public UInt16 ncb_length;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)NCBCONST.NCBNAMSZ)]
        public byte[] ncb_callname;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)NCBCONST.NCBNAMSZ)]
        public byte[] ncb_name;
        public byte ncb_rto;
        public byte ncb_sto;
        public IntPtr ncb_post;
        public byte ncb_lana_num;
        public byte ncb_cmd_cplt;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] ncb_reserve;
        public IntPtr ncb_event;
    }

    /// <summary>
    /// One NetBIOS name entry: a fixed 16-byte name plus its number and flags.
    /// </summary>
    public struct NAME_BUFFER
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)NCBCONST.NCBNAMSZ)]
        public byte[] name;
        public byte name_num;
        public byte name_flags;
    }
    #endregion

    /// <summary>
    /// Implements ISipConnection itself, so callers keep one stable object while the transport
    /// behind it is replaced on each successful attempt.
    /// </summary>
    class SipConnectionImp : ISipConnection, IDisposable
    {
        private string _Host;
        private int _Port;
        /// <summary>
        /// Transport types in registration order. Connect tries these before it asks
        /// ReadNextConnectionInfo handlers for more.
        /// </summary>
        private List<ConnectionInfo> _ConnectionTypes = new List<ConnectionInfo>();
        /// <summary>
        /// Guards the swap of conBase in the InnerSipConnection setter.
        /// </summary>
        private object _syncObjConnection = new object();
        /// <summary>
        /// Active transport. Once it is set, Context, State, the end points, Send, Close and
        /// NextCallId all go through it.
        /// </summary>
        private ISipConnection conBase = null;
        private object _Context;
        /// <summary>
        /// Own state, returned by State only while conBase is null.
        /// </summary>
        private volatile ConnectionState _State = ConnectionState.NotInit;
        /// <summary>
        /// Transport under trial. It is written through the out parameter of
        /// TryConnectionProc.Connect and cleared when registration fails, and ConnectionType
        /// reports it.
        /// </summary>
        private ISipConnection _candidateConn = null;
        /// <summary>
        /// 判断此连接是否用于会话服务
        /// </summary>
        private bool _isForConversationConnection;


        private delegate void ConnectResultDelegate(FailedEventArgs args);
        /// <summary>
        /// Verdict after a failed attempt. TryOnlyHttp makes Connect skip every type except
        /// HttpSipConnection, and NotTry ends the loop.
        /// </summary>
        private enum TryNextType
        {
            TryAll = 0,
            TryOnlyHttp,
            NotTry
        }

        public SipConnectionImp() 
        { 
        }

        /// <summary>
        /// 使用指定的上下文对象初始化 SipConnectionImp 类的对象
        /// </summary>
        /// <param name="context">此连接实例所属的用户对象</param>
        public SipConnectionImp(object context) : this()
        {
            _Context = context;
            // Status events are tracked only for a User context, and only to clear regAction.
            if (_Context is User)
            {               
                ((User)_Context).StatusChanged += User_StatusChanged;
            }
        }

        void User_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            // Clearing regAction once the user is connected or kicked out keeps the response-code
            // check in Connect from ending a later attempt on a stale registration result.
            if (e.NewStatus == UserAccountStatus.Connected || e.NewStatus == UserAccountStatus.Kickout )
            {
                regAction = null;
            }
        }

        public void Dispose()
        {
            if (conBase != null)
            {
                conBase.Dispose();
            }
        }

        #region ISipConnection 成员

        #region SipC实现对连接的封装
        /// <summary>
        /// 判断此连接是否用于会话服务
        /// </summary>
        public bool IsForConversationConnection
        {
            get { return _isForConversationConnection; }
            set { _isForConversationConnection = value; }
        }

        public virtual SipConnectionType ConnectionType
        {
            get
            {
                // Reports the transport under trial rather than conBase, so this shows the type
                // last attempted, and None before any attempt.
                if (_candidateConn != null)
                {
                    return _candidateConn.ConnectionType;
                }
                else
                {
                    return SipConnectionType.None;
                }
            }
        }

        /// <summary>
        /// 当前网卡的带宽
        /// </summary>
        public virtual long CurrentAdapterSpeed
        {
            get
            {
                System.Net.NetworkInformation.NetworkInterface cFace = ZENMEVIONetworkChange.GetAdapterByIP(LocalEndPoint);
                // Zero when no adapter matches the local end point.
                if (cFace == null)
                {
                    return 0;
                }
                // Speed is in bits per second, so an adapter reporting 100,000,000 gives 97,656
                // here.
                return cFace.Speed / 1024;
            }
        }

        /// <summary>
        /// 获取硬卡地址 
        /// </summary>
        public string CurrentAdapterCardAddress
        {
            get
            {
                string address = GetMacAddress();
                // Falls back to the current month number as text, 1 to 12, so the property never
                // returns an empty string.
                if (string.IsNullOrEmpty(address))
                {
                    address = DateTime.Now.Month.ToString();
                }
                return address;
            }
    }

        /// <summary>
        /// 取得网卡的物理地址 
        /// </summary>
        private string GetMacAddress()
        {
            string macAddress = "";

            // The first call, NCBENUM, lists the LANA numbers into a native buffer sized for
            // LANA_ENUM.
            int iSize = Marshal.SizeOf(typeof(LANA_ENUM));
            IntPtr buf = Marshal.AllocHGlobal(iSize);
            NCB ncb = new NCB();
            ncb.ncb_command = (byte)NCBCONST.NCBENUM;
            ncb.ncb_length = (ushort)iSize;
            ncb.ncb_buffer = buf;

            char returnCode = Win32API.Netbios(ref ncb);
            // The buffer is read and freed before the return code is checked, so the early return
            // below leaves nothing allocated.
            LANA_ENUM lenum = (LANA_ENUM)Marshal.PtrToStructure(ncb.ncb_buffer, typeof(LANA_ENUM));
            Marshal.FreeHGlobal(buf);
            if (returnCode != 0)
            {
                //returns empty on False;
                return "";
            }

            // Each LANA is reset and then queried for adapter status. A failed reset abandons the
            // whole result, while a failed status query only skips that LANA.
            for (int i = 0; i < lenum.length; ++i)
            {
                ASTAT adapt;

                ncb.ncb_command = (byte)NCBCONST.NCBRESET;
                ncb.ncb_lana_num = lenum.lana[i];

                returnCode = Win32API.Netbios(ref ncb);
                if (returnCode != 0)
                {
                    return "";//error
                }

                ncb.ncb_command = (byte)NCBCONST.NCBASTAT;
                ncb.ncb_lana_num = lenum.lana[i];

                ncb.ncb_callname[0] = 42;// '*';

                // The buffer holds the status block plus 30 name entries, matching the ASTAT
                // layout.
                iSize = Marshal.SizeOf(typeof(ADAPTER_STATUS))
                    + Marshal.SizeOf(typeof(NAME_BUFFER)) * (int)NCBCONST.NUM_NAMEBUF;
                buf = Marshal.AllocHGlobal(iSize);
                ncb.ncb_buffer = buf;
                ncb.ncb_length = (ushort)iSize;

                returnCode = Win32API.Netbios(ref ncb);

                adapt.adapt = (ADAPTER_STATUS)Marshal.PtrToStructure(ncb.ncb_buffer, typeof(ADAPTER_STATUS));
                Marshal.FreeHGlobal(buf);
                if (returnCode == 0)
                {
                    if (i > 0)
                        macAddress += ":";
                    // The assignment replaces macAddress, so the returned value is the address of
                    // the last LANA whose status query succeeded. Each byte is written
                    // right-aligned in two hex digits with space padding, so 0x0A gives " A".
                    macAddress = string.Format("{0,2:X}{1,2:X}{2,2:X}{3,2:X}{4,2:X}{5,2:X}",
                        adapt.adapt.adapter_address[0],
                        adapt.adapt.adapter_address[1],
                        adapt.adapt.adapter_address[2],
                        adapt.adapt.adapter_address[3],
                        adapt.adapt.adapter_address[4],
                        adapt.adapt.adapter_address[5]);
                }
            }
            // Turns the padding spaces into zeros, so " A" becomes "0A" and six bytes give twelve
            // hex digits.
            return macAddress.Replace(' ', '0');
        }
        /// <summary>
        /// 获取与此连接对象相关联的用户对象
        /// </summary>
        public object Context
        {//返回user
            get
            {
                // Prefers the transport's context and falls back to the one given at construction.
                if (conBase != null)
                {
                    return conBase.Context;
                }
                return _Context;
            }
        }

        /// <summary>
        /// 获取此连接的本地终结点
        /// </summary>
        public IPEndPoint LocalEndPoint
        {
            get
            {
                if (conBase != null)
                {
                    return conBase.LocalEndPoint;
                }
                return null;
            }
        }

        /// <summary>
        /// 获取此连接的远程终结点
        /// </summary>
        public IPEndPoint RemoteEndPoint
        {
            get
            {
                if (conBase != null)
                {
                    return conBase.RemoteEndPoint;
                }
                return null;
            }
        }

        public event EventHandler<FailedEventArgs> ConnectFailed;

        public event EventHandler<SipRequestReceivedEventArgs> RequestReceived;

        public event EventHandler<StateChangedEventArgs> StateChanged;

        public ConnectionState State
        {
            get
            {
                if (conBase != null)
                {
                    return conBase.State;
                }
                return _State;
            }
            set
            {//保存自己状态 
                // Only a move to Connected raises StateChanged here, and other values are stored
                // silently. While conBase exists the getter ignores _State, so values written then
                // are not visible through State.
                if (value != _State)
                {
                    StateChangedEventArgs argument = new StateChangedEventArgs(_State, value);
                    _State = value;
                    if (_State == ConnectionState.Connected)
                    {
                        RaiseStateChanged(argument);
                    }
                }
            }
        }
        //添加连接实现
        private List<ConnectionInfo> ConnectionTypes
        {
            get
            {
                return _ConnectionTypes;
            }
        }
        //添加底层连接实现
        public void RegisterConnectionType(Type type, SipConnectionOption option)
        {
            // Duplicates are kept and are tried again in order.
            _ConnectionTypes.Add(new ConnectionInfo(type, option));
        }//添加底层连接实现

        public ISipConnection InnerSipConnection
        {
            get
            {
                return conBase;
            }
            private set
            {
                // The old transport is unhooked before it is closed, so its closing events do not
                // reach this object's subscribers. Close and Dispose errors are swallowed so the
                // swap always completes.
                lock (_syncObjConnection)
                {
                    #region 将事件处理挪开
                    if (conBase!= null)
                    {
                        conBase.ConnectFailed -= conBase_ConnectFailed;
                        conBase.SendFailed -= conBase_SendFailed;
                        conBase.RequestReceived -= conBase_RequestReceived;
                        conBase.StateChanged -= conBase_StateChanged;
                        conBase.Validate -= conBase_Validate;
                        try
                        {
                            conBase.Close();
                            conBase.Dispose();
                        }
                        catch
                        {
                        }
                        conBase = null;
                    }
                    #endregion

                    // The new transport inherits the conversation flag and gets the forwarding
                    // handlers.
                    conBase = value;
                    conBase.IsForConversationConnection = this.IsForConversationConnection;
                    if (conBase != null)
                    {
                        conBase.ConnectFailed += conBase_ConnectFailed;
                        conBase.SendFailed += conBase_SendFailed;
                        conBase.RequestReceived += conBase_RequestReceived;
                        conBase.StateChanged += conBase_StateChanged;
                        conBase.Validate += conBase_Validate;
                    }
                }
            }
        }

        public override string ToString()
        {
            if(InnerSipConnection == null)
            {
                return ClientCommLayerString.NoConnection;
            }

            return InnerSipConnection.ToString();
        }

        public void Connect(string host, int port)
        {
            // Host and port are kept for ReConnect.
            State = ConnectionState.Connecting;
            _Host = host;
            _Port = port;

            TryNextType tryType = TryNextType.TryAll;
            ConnectionInfo info;
            // Enumerated lazily, so extra types from ReadNextConnectionInfo are requested only
            // after the earlier ones fail.
            foreach(var _info in GetConnectionTypes())
            {
                info = _info;
                ClientLogger.WriteGeneral("开始尝试连接", info.Type.Name);
                //1.7.2修复 HTTP-> HTTPS->SOCKS连接优先级别修改，
                //修改底层连接实现链接优先级
                //遍历
                if (tryType == TryNextType.TryOnlyHttp && info.Type != typeof(Zenmevio.Client.CommLayer.HttpSipConnection.HttpSipConnection))
                {
                    // Skipped without an attempt while the previous failure asked for HTTP only.
                    continue;
                }

                // Set by the result callback. The callback runs with the error on failure, or with
                // null once registration has finished.
                ManualResetEvent waitConnectionResult = new ManualResetEvent(false);

                //调用TryConnection方法 尝试连接底层链接               

                TryConnection(host, port, info, args => {
                    // On failure, a readable reason is logged and GetTryNextType picks how the
                    // loop continues.
                    if (args != null)
                    {
                        //有错误信息产生
                        string error;
                        if (args.FailedException == null)
                        {
                            error = "未知错误！";
                        }
                        else if (args.FailedException is SocketException)
                        {
                            SocketException se = (SocketException)args.FailedException;
                            // Socket errors also log the error code and the stack trace. A failure
                            // without an exception logs a fixed text.
                            error = string.Format("{0}: {1} - ({2})\r\n{3}", se.GetType(), se.Message, se.SocketErrorCode, se.StackTrace);
                        }
                        else
                        {
                            error = args.FailedException.Message;
                        }
                        ClientLogger.WriteConnectionFailed(info.Type.Name, error);

                        //跳过这个连接类型并继续尝试连接
                        tryType = GetTryNextType(info, args.FailedException);
                    }

                    waitConnectionResult.Set();
                });

                // Waits up to 60 seconds. On timeout, for a User whose verification has begun, it
                // waits without limit on Validating and then allows another 60 seconds. The flag
                // is cleared either way.
                if (!waitConnectionResult.WaitOne(60 * 1000, true) && _Context is User)//如果链接超时且有验证指令需要处理
                {
                    User user = (User)_Context;
                    if (user.VerificationManager.ValidatBegin)
                    {
                        if (user.VerificationManager.Validating.WaitOne())
                        {
                            waitConnectionResult.Reset();
                            waitConnectionResult.WaitOne(60 * 1000, true);//重新开始等待
                        }
                    }
                    user.VerificationManager.ValidatBegin = false;//清空
                }

                // A candidate dropped after a failed registration is null here, though a transport
                // that closes on its own thread (HTTP) may still report Connected.
                if (_candidateConn != null && State == ConnectionState.Connected)
                {
                    //连接成功 
                    return;
                }
                // A registration response of 400, 404 or 410, or a NotTry verdict, ends the search
                // instead of trying the next type.
                if ((regAction != null && (regAction.SipResponseCode == 400 || regAction.SipResponseCode == 404 || regAction.SipResponseCode == 410)) || (tryType == SipConnectionImp.TryNextType.NotTry))
                {
                    //如果出现sipc错误（重新登录就不会出现这个错误）
                    break;
                }
            }

            //所有连接均失败
            State = ConnectionState.Closed;
            // Reached when the types run out or the loop breaks. State becomes Closed without
            // raising StateChanged, and ConnectFailed carries the default text.
            string errorText = ClientCommLayerString.DefaultErrorText;
            RaiseConnectFailed(new FailedEventArgs(new SipConnectionException(errorText), errorText));
        }

        

        /// <summary>
        /// The handlers from conBase_ConnectFailed to conBase_Validate are hooked onto the active
        /// transport by the InnerSipConnection setter and re-raise its events from this object on
        /// the thread pool.
        /// </summary>
        private void conBase_ConnectFailed(object sender, FailedEventArgs e)
        {
            RaiseConnectFailed(e);
        }

        

        private void conBase_RequestReceived(object sender, SipRequestReceivedEventArgs e)
        {
            RaiseRequestReceived(e);
        }

        private void conBase_SendFailed(object sender, SendFailedEventArgs e)
        {
            RaiseSendFailed(e);
        }

        private void conBase_StateChanged(object sender, StateChangedEventArgs e)
        {
            RaiseStateChanged(e);
        }

        /// <summary>
        /// 底层连接实现验证
        /// </summary>
        private void conBase_Validate(object sender, SipValidateEventArgs e)
        {
            RaiseValidate(e);
        }

        /// <summary>
        /// Yields the registered types first. It then asks ReadNextConnectionInfo for one more each
        /// time the caller moves on, and stops at the first null.
        /// </summary>
        private IEnumerable<ConnectionInfo> GetConnectionTypes()
        {
            foreach (ConnectionInfo info in ConnectionTypes)
            {
                yield return info;
            }
            ConnectionInfo nextInfo;
            while ((nextInfo = RaiseReadNextConnectionInfo()) != null)
            {
                yield return nextInfo;
            }
        }

        /// <summary>
        /// One connection attempt. It creates the transport type through its (context, option)
        /// constructor and reports either the transport's state changes or a failure.
        /// </summary>
        private class TryConnectionProc
        {
            private ConnectionInfo Info;
            private object Context;

            private ISipConnection _connection;
            public TryConnectionProc(ConnectionInfo info, object context)
            {
                this.Info = info;
                this.Context = context;
            }

            public ISipConnection Connection
            {
                get
                {
                    return _connection;
                }
            }

            public void Connect(string host, int port, out ISipConnection sipConn)
            {
                try
                {
                    // The caller passes a field as the out argument, so this assignment writes
                    // _candidateConn before Connect runs. State changes raised during Connect
                    // therefore already find the candidate set.
                    sipConn = Activator.CreateInstance(Info.Type, new object[] { Context, Info.Option }) as ISipConnection;
                    sipConn.ConnectFailed += conBase_ConnectFailed;
                    sipConn.StateChanged += conBase_StateChanged;
                    sipConn.Connect(host, port);
                }
                catch (Exception error)
                {
                    // Errors from creation or from Connect clear the candidate and surface as
                    // Failed instead of escaping.
                    sipConn = null;
                    RaiseFailed(new FailedEventArgs(error, "未能与服务器建立连接"));
                }
            }
            
            private void conBase_StateChanged(object sender, StateChangedEventArgs e)
            {
                ISipConnection connection = sender as ISipConnection;
                // Once the transport is connected, the attempt's handlers are removed so later
                // events flow only through the handlers that InnerSipConnection attaches.
                if (connection.State == ConnectionState.Connected)
                {
                    connection.ConnectFailed -= conBase_ConnectFailed;
                    connection.StateChanged -= conBase_StateChanged;
                }
                RaiseStateChanged(e);
            }

            public event EventHandler<StateChangedEventArgs> StateChanged;
            private void RaiseStateChanged(StateChangedEventArgs e)
            {
                var handler = StateChanged;
                if (handler != null)
                {
                    handler(this, e);
                }
            }
            private void conBase_ConnectFailed(object sender, FailedEventArgs e)
            {
                RaiseFailed(e);
            }
            public event EventHandler<FailedEventArgs> Failed;
            private void RaiseFailed(FailedEventArgs args)
            {
                var handler = Failed;
                if (handler != null)
                {
                    handler(this, args);
                }
            }
        }


        /// <summary>
        /// Returns TryAll for every input, so TryOnlyHttp and NotTry are never chosen here.
        /// </summary>
        private SipConnectionImp.TryNextType GetTryNextType(ConnectionInfo info, Exception error)
        {
            return TryNextType.TryAll;
        }

        public void Send(SipMessageBase msg)
        {
            // Sends while the transport is connected or still connecting. Otherwise the message is
            // logged and reported through SendFailed on the thread pool.
            if (conBase != null &&
                (conBase.State == ConnectionState.Connected ||
                conBase.State == ConnectionState.Connecting)
               )
            {
                conBase.Send(msg);
            }
            else
            {
                ClientLogger.WriteGeneral(ClientCommLayerString.NetworkDownSendFaildText + ", Connection State = " + State, msg.Message.ToString());
                RaiseSendFailed(new SendFailedEventArgs(msg, new ApplicationException(ClientCommLayerString.NetworkDownSendFaildText)));
            }            
        }

        public void Close()
        {
            if (conBase != null)
            {
                conBase.Close();
            }
        }
        public long NextCallId()
        {
            // -1 means there is no transport to number calls.
            if (conBase == null)
            {
                return -1;
            }
            return conBase.NextCallId();
        }
        #endregion

        /// <summary>
        /// 重新开始进行连接
        /// </summary>
        public void ReConnect()
        {
            // Ignored while an attempt is under way or the connection is up. Otherwise Connect is
            // repeated with the last host and port, which are null and 0 before any Connect.
            if (State == ConnectionState.Connecting || State == ConnectionState.Connected)
            {
                return;
            }
            Connect(_Host, _Port);
        }

        private void TryConnection(string host, int port, ConnectionInfo connectionInfo, ConnectResultDelegate connectResultProc)
        {
            TryConnectionProc tryProc = new TryConnectionProc(connectionInfo, this.Context);
            // Acts only when the candidate is Connected. The candidate becomes the inner
            // transport, and unless the user is already connected, SipCRegV4Action must succeed
            // before StateChanged is raised.
            tryProc.StateChanged += (sender, args) =>
            {
                if (_candidateConn != null && _candidateConn.State == ConnectionState.Connected)
                {
                    ISipConnection sipConn = _candidateConn;
                    try
                    {
                        InnerSipConnection = sipConn;

                        SipConnectionImp connection = this;
                        // Context must be a User. Otherwise the cast throws, and the catch below
                        // closes and drops the candidate.
                        User user = ((User)Context);
                        if (user.Status != UserAccountStatus.Connected)
                        {
                            regAction = new SipCRegV4Action(user, ((User)Context).LoginListner);
                            // Registration runs only if the inner transport is still this
                            // candidate.
                            if (connection.conBase == null || sipConn == connection.conBase)
                            {
                                if (regAction.Execute(sipConn))
                                {
                                    RaiseStateChanged(args);
                                }
                                else
                                {
                                    // Clearing the candidate makes the success check in Connect
                                    // fail, so the next type is tried.
                                    sipConn.Close();
                                    _candidateConn = null;
                                }
                            }
                        }
                        else
                        {
                            RaiseStateChanged(args);
                        }
                    }
                    catch (Exception sendex)
                    {
                        ClientLogger.WriteGeneral("SipC Reg action failed.", sendex.ToString(), 10);
                        try
                        {
                            sipConn.Close();
                        }
                        catch
                        {
                        }
                        _candidateConn = null;
                    }
                    // Signals with null whether or not registration worked. Connect judges the
                    // outcome from _candidateConn and State.
                    if (connectResultProc != null)
                    {
                        connectResultProc(null);
                    }
                }
            };
            // Creation and transport failures go to the callback with their arguments, and the
            // callback logs them and ends the wait.
            tryProc.Failed += (sender, args) =>
            {
                if (connectResultProc != null)
                {
                    connectResultProc(args);
                }
            };

            // Passing the field as the out argument lets the attempt fill _candidateConn directly.
            tryProc.Connect(host, port, out _candidateConn);
        }

        /// <summary>
        /// Each Raise method queues the handler call to the thread pool. The event field is read
        /// when the work item runs, not when it is queued.
        /// </summary>
        private void RaiseRequestReceived(SipRequestReceivedEventArgs argument)
        {
            SipMessageHelper.RaiseEventInThreadPool(new RaiseMethodWrapper<SipRequestReceivedEventArgs>(
                ((SipRequestReceivedEventArgs e) =>
                {
                    if (RequestReceived != null)
                    {
                        RequestReceived(this, e);
                    }
                })),
                argument
            );
        }

        private void RaiseSendFailed(SendFailedEventArgs argument)
        {
            SipMessageHelper.RaiseEventInThreadPool(new RaiseMethodWrapper<SendFailedEventArgs>(
                ((SendFailedEventArgs e) =>
                {

                    if (SendFailed != null)
                    {
                        SendFailed(this, e);
                    }
                })),
                argument
            );
        }

        private void RaiseConnectFailed(FailedEventArgs argument)
        {
            SipMessageHelper.RaiseEventInThreadPool(new RaiseMethodWrapper<FailedEventArgs>(
                ((FailedEventArgs e) =>
                {

                    if (ConnectFailed != null)
                    {
                        if (conBase != null && conBase.State != ConnectionState.Closed)
                        {
                            ConnectFailed(this, e);
                        }
                        else
                        {
                            ConnectFailed(this, e);
                        }
                    }
                })),
                argument
            );
        }

        private void RaiseStateChanged(StateChangedEventArgs argument)
        {
            SipMessageHelper.RaiseEventInThreadPool(new RaiseMethodWrapper<StateChangedEventArgs>(
                ((StateChangedEventArgs e) =>
                {
                    if (StateChanged != null)
                    {
                        StateChanged(this, e);
                    }
                })),
                argument
            );
        }

        /// <summary>
        /// 接收到底层链接请求验证信号后触发
        /// </summary>
        private void RaiseValidate(SipValidateEventArgs argument)
        {
            SipMessageHelper.RaiseEventInThreadPool(new RaiseMethodWrapper<SipValidateEventArgs>(
                ((SipValidateEventArgs e) =>
                {
                    if (Validate != null)
                    {
                        Validate(this, e);
                    }
                })),
                argument
            );
        }



        #region 实现连接事件
        /// <summary>
        /// 有底层连接请求验证触发事件
        /// </summary>
        public event EventHandler<SipValidateEventArgs> Validate;
        #endregion

        /// <summary>
        /// The last registration attempt. Connect reads its response code, and user status changes
        /// clear it.
        /// </summary>
        SipCRegV4Action regAction = null;


        #endregion

        public event EventHandler<SendFailedEventArgs> SendFailed;

        public event EventHandler<ConnectionInfoArgs> ReadNextConnectionInfo;
        /// <summary>
        /// 读取下一个底层链接信息
        /// </summary>
        private ConnectionInfo RaiseReadNextConnectionInfo()
        {
            // A fresh ConnectionInfoArgs is used for each call, and handlers set Info on it. With
            // several subscribers, the last value written wins. A null Info, or no handler at all,
            // ends GetConnectionTypes.
            var handler = ReadNextConnectionInfo;
            if (handler != null)
            {
                ConnectionInfoArgs args = new ConnectionInfoArgs();
                handler(this, args);
                return args.Info;
            }
            return null;
        }
    }
}
