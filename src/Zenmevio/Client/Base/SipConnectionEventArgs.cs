/*
 * Event argument types for SIP traffic. Each wraps the message it reports, set at construction and
 * not null-checked. SipRequestReceivedEventArgs is the only mutable one: handlers set Handled to
 * tell the base layer they have dealt with the request.
 */
using System;

using System.Security.Permissions;
using System.Net.Sockets;

using Zenmevio.Base.Sipc;
using Zenmevio.Base;


namespace Zenmevio.Client.Base
{
    /// <summary>
    /// 收到应答时发生
    /// </summary>
    public class SipResponseReceivedEventArgs : EventArgs
    {
        SipResponse _sipResp;
        public SipResponse Response
        {
            get { return _sipResp; }
        }
        /// <summary>
        /// SipMessageHelper.RaiseFinalResponseReceived builds one instance and passes it to both
        /// the ResponseReceived and FinalResponseReceived handlers.
        /// </summary>
        public SipResponseReceivedEventArgs(SipResponse response)
        {
            _sipResp = response;
        }
    }

    /// <summary>
    /// 消息接收完成时发生
    /// </summary>
    public class SipRequestReceivedEventArgs : EventArgs
    {
        SipRequest _sipReq;
        /// <summary>
        /// Starts false in the constructor; only a handler sets it true.
        /// </summary>
        bool _handled;
        /// <summary>
        /// 获取一个值，该值设置接收到的消息是否已经处理
        /// </summary>
        /// <remarks >
        /// 如果应用层已经处理了这个消息的话，应该将该属性设置成true
        /// 否则base层会根据需要应答对方
        /// </remarks>
        public bool Handled
        {
            get { return _handled; }
            set { _handled = value; }
        }
        public SipRequest Request
        {
            get { return _sipReq; }
        }
        public SipRequestReceivedEventArgs(SipRequest request)
        {
            _sipReq = request;
            _handled = false;
        }
    }

    /// <summary>
    /// 当接收到的消息需要校验时发生
    /// </summary>
    public class SipValidateEventArgs : EventArgs
    {
        SipResponse _sipRes;
        public SipResponse Response
        {
            get { return _sipRes; }
        }

        /// <summary>
        /// Wraps the response to be checked.
        /// </summary>
        public SipValidateEventArgs(SipResponse response)
        {
            _sipRes = response;
        }
    }
    /// <summary>
    /// SipACK请求被收到时发生
    /// </summary>
    public class SipAckReceivedEventArgs : EventArgs
    {
        SipAckRequest _sipReq;
        public SipAckRequest Ack
        {
            get { return _sipReq; }
        }
        /// <summary>
        /// Built by SipMessageHelper.RaiseAckReceived around the received ACK.
        /// </summary>
        public SipAckReceivedEventArgs(SipAckRequest request)
        {
            _sipReq = request;
        }
    }
}
