/*
 * Models one remote participant of a voice chat and drives the SIP exchange with that contact. On
 * the initiating side AsyncSendInvite sends the request, and its final-response handler records
 * timing data and moves Status to Accept or Decline. On the invited side IVRManager supplies the
 * received request; this object rings on the global timer and answers through
 * AsyncSendInviteResponse, or through a 504 from AsyncSendCancel. Every status change goes through
 * the Status setter, which notifies the owning IVRDialog. Incoming "C" requests reach
 * DoReceiveCancel through the owner's SipRequestReceived subscription, and Close removes that
 * subscription.
 */
using System;
using System.Text;
using Zenmevio.Client.Base;
using Zenmevio.Base.Sipc;
using Zenmevio.Utils;
using Zenmevio.Client.Utils;
using Zenmevio.Common;
namespace WelreTia
{
    public class IVR : UserItemBase
    {
        private Contact _contact;
        private IVRDialog _dialog;
        /// <summary>
        /// Assigned only in the Status setter, which can move it away from Wait at most once.
        /// </summary>
        private IVRParticipantStatus _status;
        /// <summary>
        /// CSeq of the outgoing request; AsyncSendCancel reads it back from the stored request so
        /// both carry the same number.
        /// </summary>
        private int _cSeq = 1;
        private bool _isClosed;
        private bool _isAccpet;
        private bool _isCanceled;
        /// <summary>
        /// On the initiating side this is the request this object sent; on the invited side it is
        /// the request received from the contact. Response matching, cancel building and
        /// incoming-request filtering all compare against it.
        /// </summary>
        private SipRequest _ivrRequest;
        /// <summary>
        /// Counts ring timer ticks; see AsyncSendRinging.
        /// </summary>
        private int _ringTimes;
        /// <summary>
        /// Server time taken just before the request is sent; the response handler subtracts it to
        /// get the elapsed milliseconds.
        /// </summary>
        private DateTime _ivrRecTime;
        public IVR(Contact contact, User owner, IVRDialog dialog)
            : base(owner)
        {
            _contact = contact;
            _dialog = dialog;
            // Stays subscribed until Close detaches it.
            Owner.SipRequestReceived += new EventHandler<SipRequestReceivedEventArgs>(Owner_SipRequestReceived);
        }

        internal bool IsCanceled
        {
            get { return _isCanceled; }
            set { _isCanceled = value; }
        }
      
        internal SipRequest IvrRequest
        {
            get { return _ivrRequest; }
            set { _ivrRequest = value; }
        }

        /// <summary>
        /// 是否已经关闭
        /// </summary>
        public bool IsClosed
        {
            get { return _isClosed; }
            set { _isClosed = value; }

        }
        /// <summary>
        /// 参与者状态
        /// </summary>
        public IVRParticipantStatus Status
        {
            get { return _status; }
            set 
            {
                // The status can change only while it is Wait, and the dialog's event is raised
                // only on that change. Later assignments, such as Decline after Cancel, are
                // ignored.
                if (_status == IVRParticipantStatus.Wait && _status != value)
                {
                    _status = value;
                    _dialog.RaiseIVRStatusChange(new IVREventArgs(this));
                }
                
            }
        }
         /// <summary>
        /// 返回Ivr对应的dialog
        /// </summary>
        public IVRDialog OwnerDialog
        {
            get { return _dialog; }
        }
      
        public Contact Contact
        {
            get { return _contact; }
        }

        /*************************************SIP协议相关方法************************/

        /// <summary>
        /// 发送INVITE请求
        /// </summary>
        public void AsyncSendInvite()
        {
            // A fresh Call-ID for each invite; a later cancel reuses it to refer to this same
            // request.
            long callId = Owner.SipConnection.NextCallId();
            SipRequest req = CreateSipRequest("I", callId, _cSeq);

            req.Message.AddHeader(new SipcToHeader(this.Contact.Uri.Raw));
            req.Message.Body = GetInviteBody();        
            // Runs when the final response arrives; sn is the request the handler was attached to.
            req.FinalResponseReceived += (sn, e) =>
            {
                SipResponse rsp = e.Response;
                try
                {
                    int code = rsp.Message.StatusCode;
                    SipRequest request = sn as SipRequest;
                    // Finds the participant whose stored request is this one and records a QAF
                    // line: a is the send time, b the status code, c the dialog's head count and d
                    // the elapsed milliseconds. Example: sent at 10:00:00.000 and answered with
                    // 200 at 10:00:02.500, in a dialog with two contacts, this gives b=200, c=3,
                    // d=2500.
                    foreach(IVR ivr in _dialog.IVRList)
                    {
                        if( ivr._ivrRequest== request)
                        {
                            TimeSpan ts = (User.ServerTime - ivr._ivrRecTime);
                            int dtm =(int)ts.TotalMilliseconds;
                            string qa = string.Format("<QAF a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\" />",ivr._ivrRecTime.ToString("yyyy-MM-dd HH:mm:ss"),
                                                        code, _dialog.people, dtm);
                            Owner.SoldetiaManager.Record(qa);
                        }
                    }
                    
                }
                catch (Exception ex)
                {
                    LogHelper.LogError("搜集语聊的信息失败 " + ex.Message);
                }



                // A 200 is acknowledged with To and From headers before the status moves to
                // Accept; Accept is skipped once the participant is closed. Any other final code
                // moves the status to Decline.
                if (rsp.Message.StatusCode == 200)
                {
                    SipAckRequest ack = new SipAckRequest(rsp as SipInviteResponse, Owner.Domain);
                    ack.Message.AddHeader(new SipcToHeader(this.Contact.Uri.Raw));

                    ack.Message.AddHeader(new SipcFromHeader(Owner.Sid.ToString()));
                    SendSipMessage(ack);
                    if (!IsClosed)
                    {
                        Status = IVRParticipantStatus.Accept;
                    }
                }
                else
                {
                    Status = IVRParticipantStatus.Decline;
                }
            };
            // Stored before sending so that both the response lookup above and
            // Owner_SipRequestReceived can match on it.
            this._ivrRequest = req;
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            _ivrRecTime = User.ServerTime;
            SendSipMessage(req);
        }
        /// <summary>
        /// 发送关闭IVR请求
        /// </summary>
        public void AsyncSendCancel()
        {
            // Runs once per participant. The flag is set even when no request is stored, so later
            // calls then do nothing.
            if (!IsCanceled)
            {
                IsCanceled = true;

                if (_ivrRequest != null)
                {
                    // The initiating side sends its own "C" request with the original Call-ID and
                    // CSeq, so the far end can tie it to the invite, then marks Cancel and closes.
                    // The invited side answers the stored request with 504 instead.
                    if (!OwnerDialog.IsBeInvite)
                    {
                        SipRequest request = InnerCreateSipRequest("C", _ivrRequest.Message.CallId.CallId, _ivrRequest.Message.CSeq.Number);
                        request.Message.AddHeader(new SipcToHeader(this.Contact.Uri.Raw));
                        ErrorHelper.HandleSendRequestErrorAndTimeout(request);
                        SendSipMessage(request);
                        Status = IVRParticipantStatus.Cancel;
                        Close();
                    }
                    else
                    {
                        AsyncSendResponse(504, "Server Time-out", _ivrRequest);

                        //远程取消会话不应掉用close ，否则会出现多余两人会话 的问题，也不能掉用close ivrdialog，否则会因为sip消息发送失败而递归
                    }
                }
            }
        }

        public void AsyncSendBye()
        {

        }
        /// <summary>
        /// 被邀请的人同意 语聊
        /// </summary>
        public void AsyncSendInviteResponse()
        {

            // Invited side: setting Accept first notifies the dialog; the stored request is then
            // answered with a body that lists this dialog's participants.
            this.Status = IVRParticipantStatus.Accept;
            SipInviteResponse sipInviteResp = new SipInviteResponse(_ivrRequest);
            sipInviteResp.Message.AddHeader(new SipcFromHeader(_ivrRequest.Message.From.Value));
            sipInviteResp.Message.Body = GetInviteBody();


            sipInviteResp.AckReceived += (senderAck, ee) =>
            {
            };
            sipInviteResp.WaitAckTimeout += (a, b) =>
            {
            };
            sipInviteResp.SendMessageFailed += (a, b) =>
            {
            };
            SendSipMessage(sipInviteResp);

        }

        /// <summary>
        /// Timer callback. Each tick increments the counter. Ticks 1 to 11 send a 180 Ringing on
        /// the stored request; on the 12th tick 12 &lt; 12 is false and the callback unregisters
        /// itself, so at most 11 ringing responses go out.
        /// </summary>
        private void AsyncSendRinging(object sender, EventArgs e)
        {
            _ringTimes++;
            if (_ringTimes < 12)
            {
                AsyncSendResponse(180, "Ringing", _ivrRequest);
            }
            else
            {
                UnRegisterRing();

            }
        }
        /// <summary>
        /// 发送应答请求
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="reasonPhrase"></param>
        /// <param name="req"></param>
        internal void AsyncSendResponse(int statusCode, string reasonPhrase, SipRequest req)
        {
            // The From header copies the request's From value.
            SipResponse resp = new SipResponse(statusCode, reasonPhrase, req);
            resp.Message.AddHeader(new SipcFromHeader(req.Message.From.Value));
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            SendSipMessage(resp);
        }

        /// <summary>
        /// 响应一个请求，请求方为主要对话方
        /// </summary>
        /// <param name="req"></param>
        internal void AsyncSendResponse(SipRequest req)
        {

            // Builds the response through the base class without adding headers; DoReceiveCancel
            // uses it to answer an incoming "C" request.
            SipResponse resp = CreateSipResponse(req);
            SendSipMessage(resp);

        }
        
        private void Owner_SipRequestReceived(object sender, SipRequestReceivedEventArgs e)
        {
            // Ignores all traffic until a request is stored. After that it takes only requests on
            // the same Call-ID from this participant's contact, and handles only the "C" method
            // among them.
            if (_ivrRequest == null)
            {
                return;
            }

            if (e.Request.Message.CallId.CallId != _ivrRequest.Message.CallId.CallId)
            {
                return;
            }

            if (e.Request.Message.From.Value != this.Contact.Uri.Raw)
            {
                return;
            }

            switch (e.Request.Message.Method)
            {
                case "C":
                    DoReceiveCancel(e.Request);
                    break;        
                default:
                    break;
            }
        }
        /// <summary>
        /// 如果接收到的远程的cancel 请求，需要取消计时 并且关闭会话
        /// </summary>
        /// <param name="req"></param>
        public void DoReceiveCancel(SipRequest req)
        {
            // Acts once. It shares the IsCanceled flag with AsyncSendCancel, so whichever runs
            // first stops the other. Close runs before the status change, and that change still
            // notifies the dialog if the status was Wait.
            if (!IsCanceled)
            {
                IsCanceled = true;
                
                AsyncSendResponse(req);
                Close();
                this.Status = IVRParticipantStatus.Cancel;
                // Marking the dialog cancelled when the inviter cancels keeps IVRManager's
                // duplicate-invite check from matching this dialog.
                if (this == _dialog.InviteContactIVR)
                {
                    _dialog.IsCanceled = true;
                }
            }
        }
        internal void RegisterRing()
        {
            // AsyncSendRinging stops itself after its 12th tick; UnRegisterRing stops it earlier.
            GlobalTimer.Register(AsyncSendRinging, 100);
        }
        internal void UnRegisterRing()
        {
            GlobalTimer.Unregister(AsyncSendRinging);
        }
        public void Close()
        {
            // Idempotent: stops ringing and detaches the request handler. Removal works with a new
            // delegate because delegates for the same method and target compare equal. Status and
            // the dialog are left unchanged.
            if (!_isClosed)
            {
                _isClosed = true;
                UnRegisterRing();

                Owner.SipRequestReceived -= new EventHandler<SipRequestReceivedEventArgs>(Owner_SipRequestReceived);
            }
        }
        /*****************************************构造消息体***********************************************/
        private string GetInviteBody()
        {
            // Builds the body of both the invite and the accept response. IP and port stay empty
            // when the connection has no local endpoint. One a=user line is written per dialog
            // participant; IVRManager detects voice chat by the s=VoiceChat line and reads those
            // a=user lines back.
            string localIP = string.Empty;
            string localPort = string.Empty;

            if (Owner.SipConnection.LocalEndPoint != null)
            {
                localIP = Owner.SipConnection.LocalEndPoint.Address.ToString();
                localPort = Owner.SipConnection.LocalEndPoint.Port.ToString();
            }

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("v=0");
            sb.AppendLine("o=-0 0 IN P4" + localIP);
            sb.AppendLine("s=VoiceChat");
            sb.AppendLine("c=IN IP4 " + localIP);
            sb.AppendLine("t=0 0");
            foreach (IVR ivr in _dialog.IVRList)
            {
                sb.AppendLine("a=user:" + ivr.Contact.Uri.Raw);
            }
            sb.AppendLine("m=ivr " + localPort + " sip " + Owner.Uri.ToString());
            return sb.ToString();
        }
        /*****************************************供dialog调用的方法***********************************************/
        internal SipRequest InnerCreateSipRequest(string method, long callId, int cSeq)
        {
            // The caller supplies the Call-ID and CSeq, which lets AsyncSendCancel repeat the
            // original request's values; From is set to the owner's Sid.
            SipcRequest req = new SipcRequest(method, Owner.Domain);
            req.AddHeader(new SipcFromHeader(Owner.Sid.ToString()));
            req.AddHeader(new SipcCallIdHeader(callId));
            req.AddHeader(new SipcCSeqHeader(cSeq, method));
            return new SipRequest(req);
        }
    }
}
