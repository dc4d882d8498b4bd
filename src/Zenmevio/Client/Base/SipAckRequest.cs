/*
 * ACK request tied to the INVITE response it acknowledges; that response is held as the message's
 * Parent.
 */
using Zenmevio.Base.Sipc;

namespace Zenmevio.Client.Base
{
    /// <summary>
    /// SipACK请求(无响应)
    /// </summary>
    public class SipAckRequest : SipMessageBase
    {
        public SipAckRequest(SipInviteResponse parentResponse, string uri)
            : base(new SipcRequest("A", uri), parentResponse)
        {
            // Copies the response's Call-ID and CSeq number, with method "A", so the ACK matches
            // its INVITE. A null parentResponse throws NullReferenceException here, because the
            // base constructor does not check parent.
            Message.AddHeader(new SipcCallIdHeader(parentResponse.Message.CallId.CallId));
            Message.AddHeader(new SipcCSeqHeader(parentResponse.Message.CSeq.Number, "A"));
        }

        public SipAckRequest(SipcRequest sipcRequest, SipInviteResponse parentResponse)
            : base(sipcRequest, parentResponse)
        {
        }

        /// <summary>
        /// 发送此ACK请求对应的INVITE响应
        /// </summary>
        public SipInviteResponse InviteResponse
        {
            // Both constructors take a SipInviteResponse as parent, so this cast holds. It returns
            // null if null was passed to the second constructor.
            get { return (SipInviteResponse)Parent; }
        }
    }
}
