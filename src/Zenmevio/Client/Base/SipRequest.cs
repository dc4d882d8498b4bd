/*
 * Request wrapper with three events, each raised through SipMessageHelper on its background
 * thread. A response raises ResponseReceived, and a final response also raises
 * FinalResponseReceived afterwards with the same args object. A request that gets no reply in time
 * raises WaitResponseTimeout.
 */
using System;
using Zenmevio.Base.Sipc;

namespace Zenmevio.Client.Base
{
    /// <summary>
    /// 所有Sip请求的基类
    /// </summary>
    public class SipRequest : SipMessageBase
    {
        public SipRequest(SipcRequest sipcRequest) : base (sipcRequest)
        {

        }
        public SipRequest(string method, string uri)
            : base(new SipcRequest(method, uri))
        {

        }

        protected SipRequest(SipcRequest sipcRequest, SipMessageBase parent)
            : base(sipcRequest, parent)
        {
        }
        /// <summary>
        /// Hides base.Message with the typed SipcRequest. Every constructor passes a SipcRequest,
        /// so the cast holds.
        /// </summary>
        public SipcRequest Message { get { return (SipcRequest)base.Message; } }

        /// <summary>
        /// 当请求成功应答之后发生
        /// 注意SipConnection.StateChanged事件如果在这个事件返回之前发生其原因必是由此事件中发生异常的代码引起的
        /// </summary>
        public event EventHandler<SipResponseReceivedEventArgs> FinalResponseReceived;

        /// <summary>
        /// Copies the handler to a local before the check, so an unsubscribe between the check and
        /// the call does no harm.
        /// </summary>
        internal void RaiseFinalResponseReceived(SipResponseReceivedEventArgs e)
        {
            EventHandler<SipResponseReceivedEventArgs> handler = FinalResponseReceived;
            if (null != handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// 当请求成功应答之后发生,注意生命周期
        /// </summary>
        public event EventHandler<SipResponseReceivedEventArgs> ResponseReceived;

        /// <summary>
        /// For a final response this runs before FinalResponseReceived, because the helper queues
        /// it first.
        /// </summary>
        internal void RaiseResponseReceived(SipResponseReceivedEventArgs e)
        {
            EventHandler<SipResponseReceivedEventArgs> handler = ResponseReceived;
            if (null != handler)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// 当超过超时时间未收到应答抛出此事件
        /// </summary>
        public event EventHandler WaitResponseTimeout;

        /// <summary>
        /// Raised by SipMessageHelper.RaiseWaitResponseTimeout with EventArgs.Empty.
        /// </summary>
        internal void RaiseWaitResponseTimeout(EventArgs e)
        {
            EventHandler handler = WaitResponseTimeout;
            if (null != handler)
            {
                handler(this, e);
            }
        }
    }
}
