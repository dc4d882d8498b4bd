/*
 * Wraps a SIP message with a timer tick counter and a retry count copied from the message, and can
 * rebuild a body that arrived in several parts. Callers add each partial message's raw bytes with
 * AppendBodyPart, then pass the last part to GetFullBody, which adds it and decodes the whole
 * buffer as UTF-8. The explicit casts convert in both directions and turn null into null.
 */
using System;
using System.IO;
using System.Text;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Base;
namespace Zenmevio.Client.CommLayer.Common
{
    class MessageValue
    {
        int _timerCounter;
        SipMessageBase _message;
        /// <summary>
        /// Starts as the message's own RetryTimes and is then changed only through the RetryTimes
        /// property; the int is a copy, so the message itself is not updated.
        /// </summary>
        int _RetryTimes;
        /// <summary>
        /// Created on the first non-null body part and stays null when the body came whole, which
        /// is how GetFullBody knows it can return message.Body directly.
        /// </summary>
        MemoryStream _BodyParts;
        public MessageValue(SipMessageBase message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }
            Message = message;
            _RetryTimes = message.RetryTimes;
        }
        public int TimerCounter { get { return _timerCounter; } private set{_timerCounter = value;} }

        public SipMessageBase Message { get { return _message; } private set { _message = value; } }

        public static explicit operator SipMessageBase(MessageValue messageValue)
        {
            if (messageValue == null)
            {
                return null;
            }
            return messageValue.Message;
        }

        /// <summary>
        /// Each cast builds a new wrapper, so casting the same message twice gives two objects with
        /// separate counters.
        /// </summary>
        public static explicit operator MessageValue(SipMessageBase message)
        {
            if (message == null)
            {
                return null;
            }
            return new MessageValue(message);
        }
        public void ResetTimerCounter()
        {
            TimerCounter = 0;
        }

        /// <summary>
        /// Pre-increments, so the first call after ResetTimerCounter returns 1.
        /// </summary>
        public int GrowTimerCounter(){
            return ++TimerCounter;
        }

        public int RetryTimes
        {
            get { return _RetryTimes; }
            set { _RetryTimes = value; }
        }
        public void AppendBodyPart(SipcMessage message)
        {
            var body = message.BodyBuffer;
            if (body == null)
            {
                return;
            }
            if (_BodyParts == null)
            {
                _BodyParts = new MemoryStream();
            }
            _BodyParts.Write(body, 0, body.Length);
        }
        /// <summary>
        /// Example: parts of 1000 and 500 bytes were appended and the final message adds 200;
        /// decoding is bounded by Length, 1700, because GetBuffer can return a larger internal
        /// array with unused bytes at the end.
        /// </summary>
        public string GetFullBody(SipcMessage message)
        {
            string body;
            if (_BodyParts == null)
            {
                return message.Body;
            }
            // The using block disposes the accumulated stream once the body is decoded.
            using (_BodyParts)
            {
                AppendBodyPart(message);
                body = Encoding.UTF8.GetString(_BodyParts.GetBuffer(),0,(int) _BodyParts.Length);
            }
            return body;
        }
        public override string ToString()
        {
            if (_message == null)
            {
                return string.Empty;
            }
            return _message.ToString();
        }
    }
}
