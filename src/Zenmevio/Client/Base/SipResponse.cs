/*
 * Response wrapper whose Parent is the request it answers. IsOK and IsSensitiveWords read the
 * status code. SipInviteResponse adds events for the ACK that follows an INVITE: one when it
 * arrives, one when it does not come in time. Both are raised through SipMessageHelper like the
 * request events.
 */
using System;
using Zenmevio.Base.Sipc;

namespace Zenmevio.Client.Base
{
    /// <summary>
    /// 所有Sip响应的基类
    /// </summary>
    /// <remarks>
    /// 非INVITE方法的响应无需应用层或更上层的消息，所以没有声明成虚方法或由所有处理以便少写几个方法
    /// </remarks>
    public class SipResponse : SipMessageBase
    {
        public SipResponse(SipcResponse sipcResponse, SipRequest parentRequest)
            : base(sipcResponse, parentRequest)
        { }

        /// <summary>
        /// Builds the SipcResponse from the parent's SipcRequest. A null parentRequest throws
        /// NullReferenceException while this argument is evaluated, before the base null check
        /// runs.
        /// </summary>
        public SipResponse(int statusCode, string reasonPhrase, SipRequest parentRequest)
            : base(new SipcResponse(statusCode, reasonPhrase, parentRequest.Message), parentRequest)
        {
        }
        /// <summary>
        /// Shorthand for a 200 "OK" answer to parentRequest.
        /// </summary>
        public SipResponse(SipRequest parentRequest)
            : this (200, "OK", parentRequest)
        {
        }

        /// <summary>
        /// 获取此响应对应的请求
        /// </summary>
        public SipRequest Request
        {
            // Constructors take the parent as SipRequest, so the cast holds. It is null only if
            // the first constructor got a null parent.
            get { return (SipRequest)Parent; }
        }
        public SipcResponse Message
        {
            get { return (SipcResponse)base.Message; }
        }
        /// <summary>
        /// True only for status 406; for example, a 200 or a 403 gives false.
        /// </summary>
        public bool IsSensitiveWords
        {
            get
            {
                if (null != Message)
                {
                    return (Message.StatusCode == 406);
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Only exactly 200 counts; another 2xx code such as 202 returns false.
        /// </summary>
        public bool IsOK
        {
            get
            {
                if (null != Message)
                {
                    return (Message.StatusCode == 200);
                }
                else
                {
                    return false;
                }
            }
        }
    }

    /// <summary>
    /// Response to an INVITE; ACK requests point back to it.
    /// </summary>
    public class SipInviteResponse : SipResponse
    {
        public SipInviteResponse(SipcResponse sipcResponse, SipRequest parentRequest)
            : base(sipcResponse, parentRequest)
        { }
        public SipInviteResponse(SipRequest parentRequest)
            : base(parentRequest)
        { }
        /// <summary>
        /// 当收到ACK请求时将发生此事件
        /// </summary>
        public event EventHandler<SipAckReceivedEventArgs> AckReceived;

        /// <summary>
        /// Raised by SipMessageHelper.RaiseAckReceived. The handler is copied to a local so it
        /// cannot become null after the check.
        /// </summary>
        internal void RaiseAckReceived(SipAckReceivedEventArgs e)
        {
            EventHandler<SipAckReceivedEventArgs> handler = AckReceived;
            if (null != handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// 当长时间未收到ACK应答时将发生该事件
        /// </summary>
        public event EventHandler WaitAckTimeout;

        /// <summary>
        /// Raised by SipMessageHelper.RaiseWaitAckTimeout with EventArgs.Empty.
        /// </summary>
        internal void RaiseWaitAckTimeout(EventArgs e)
        {
            EventHandler handler = WaitAckTimeout;
            if (null != handler)
            {
                handler(this, e);
            }
        }
    }
}
