/*
 * Holds one direct short message: its text, sender and receiver URIs, and a message type that is
 * fixed at construction. It also carries an id, a time and a sign that only code in this assembly
 * can set afterwards.
 */
using System;
using Zenmevio.Common;

namespace WelreTia
{
    public class DirectSMSMessage
    {
        private string _content;
        private string _senderUri;
        private string _sendeeUri;
        private DateTime _time;
        private string _messageId ;
        private MessageType _type;
        /// <summary>
        /// 验签赋值，发短信时使用
        /// </summary>
        private string _sign;
        /// <summary>
        /// Uses MessageType.DirectNoteSMS when no type is given.
        /// </summary>
        public DirectSMSMessage(string content, string senderUri, string sendeeUri)
            :this(content,senderUri,sendeeUri,MessageType.DirectNoteSMS)
        {
        }
        /// <summary>
        /// Sets only the content, the two URIs and the type. MessageId and Sign stay null and Time
        /// stays DateTime.MinValue until they are assigned internally.
        /// </summary>
        public DirectSMSMessage(string content, string senderUri, string sendeeUri, MessageType smsType)
        {
            _content = content;
            _senderUri = senderUri;
            _sendeeUri = sendeeUri;
            _type = smsType;
        }
        public string MessageId
        {
            get
            {
                return _messageId;
            }
            internal set
            {
                _messageId = value;
            }
        }
        public DateTime Time
        {
            get
            {
                return _time;
            }
            internal set
            {
                _time = value;
            }
        }
        /// <summary>
        /// Read-only, like both URIs and Type, so these values cannot change after construction.
        /// </summary>
        public string Content
        {
            get
            {
                return _content;
            }
        }
        public string SenderUri
        {
            get
            {
                return _senderUri;
            }
        }
        public string SendeeUri
        {
            get
            {
                return _sendeeUri;
            }
        }
        public MessageType Type
        {
            get
            {
                return _type;
            }
        }
        public string Sign
        {
            get
            {
                return _sign;
            }
            internal set
            {
                _sign = value;
            }
        }
    }
}
