/*
 * Base wrapper around a SipcMessage, plus the failure argument types. Each message keeps an
 * optional parent (a response's request, an ACK's INVITE response), a retry count starting at 0,
 * an application context object and send events. SipMessageHelper raises those events off the
 * caller's thread through the internal members. SendFailedEventArgs adds the message to
 * FailedEventArgs, for connection-level subscribers.
 */
using System;
using Zenmevio.Base.Sipc;

namespace Zenmevio.Client.Base
{
    /// <summary>
    /// Used when the message has no SendMessageFailed subscribers, so the connection's handler can
    /// see which message failed.
    /// </summary>
    public class SendFailedEventArgs : FailedEventArgs
    {
        SipMessageBase _sipMsg;
        public SipMessageBase SipMessage { get { return _sipMsg; } }

        public SendFailedEventArgs(SipMessageBase sipMsg, Exception exFailed)
            : base(exFailed)
        {
            _sipMsg = sipMsg;
        }
        public SendFailedEventArgs(SipMessageBase sipMsg, Exception exFailed, string explanation)
            : base(exFailed, explanation)
        {
            _sipMsg = sipMsg;
        }
    }

    public class FailedEventArgs : EventArgs
    {
        string _explain;
        Exception _ex;

        /// <summary>
        /// 不为空则返回此解释，为空则返回异常的信息
        /// </summary>
        public string Explain
        {
            // If the explanation is null or "", the text comes from the exception. For example, an
            // explanation of "" with exception message "timeout" returns "timeout". If both are
            // null, reading this throws NullReferenceException.
            get
            {
                if (string.IsNullOrEmpty(_explain))
                {
                    return _ex.Message;
                }
                return _explain;
            }
        }
        /// <summary>
        /// 发送失败的异常
        /// </summary>
        public Exception FailedException { get { return _ex; } }

        /// <summary>
        /// This constructor leaves the explanation null, so Explain always returns the exception's
        /// message.
        /// </summary>
        public FailedEventArgs(Exception exFailed)
        {
            _ex = exFailed;
        }
        public FailedEventArgs(Exception exFailed, string explanation)
        {
            _ex = exFailed;
            _explain = explanation;
        }
    }

    /// <summary>
    /// 所有Sip消息的基类
    /// </summary>
    public abstract class SipMessageBase
    {
        SipMessageBase _parent;
        SipcMessage _message;
        int _retryTimes;

        object _context;
        public object Context
        {
            get { return _context; }
            set { _context = value; }
        }
        protected SipMessageBase(SipcMessage message)
            : this(message, null)
        {
        }

        /// <summary>
        /// A message is required and null throws ArgumentNullException; parent may be null.
        /// </summary>
        protected SipMessageBase(SipcMessage message, SipMessageBase parent)
        {
            if (null == message)
            {
                throw new ArgumentNullException("message");
            }
            _message = message;
            _parent = parent;
            _retryTimes = 0;
        }

        /// <summary>
        /// 此消息的父消息(可能为null)
        /// </summary>
        public SipMessageBase Parent
        {
            get { return _parent; }
        }
        /// <summary>
        /// 当消息发送发生错误后拿此属性获取对应的SipcMessage实例
        /// </summary>
        public SipcMessage Message
        {
            get { return _message; }
        }
        /// <summary>
        /// 此消息的重试次数，缺省为0
        /// </summary>
        public int RetryTimes
        {
            get { return _retryTimes; }
            set { _retryTimes = value; }
        }

        /// <summary>
        /// 当发送这个消息的时候如果发现格式不对，则触发这个事件
        /// </summary>
        public event EventHandler<FailedEventArgs> SendMessageFailed;

        /// <summary>
        /// Exposes the subscriber list so SendMessageFailedWrapper can tell whether anyone listens
        /// on the message before it falls back to the connection.
        /// </summary>
        internal EventHandler<FailedEventArgs> InnerSendMessageFailed { get { return SendMessageFailed; } }

        /// <summary>
        /// 当消息已经被发送了之后发生此事件
        /// </summary>
        public event EventHandler Sent;

        /// <summary>
        /// Called on the helper's executing thread. The handler is copied to a local first, so an
        /// unsubscribe between the null check and the call cannot cause a NullReferenceException.
        /// </summary>
        internal void RaiseSent(EventArgs e)
        {
            EventHandler handler = Sent;
            if (null != handler)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// 消息初始化的时候是否是属于conversation connection 的
        /// </summary>
        bool _isFromConversationConnection;
        /// <summary>
        /// Plain flag set by callers; nothing shown here reads it.
        /// </summary>
        public bool IsFromConversationConnection 
        {
            get { return _isFromConversationConnection; }
            set { _isFromConversationConnection = value; }
        }
    }
}
