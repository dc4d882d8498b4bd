/*
 * Holds connection settings shared by the concrete option types: a timeout that defaults to 90 and
 * rejects zero or negative values, and a send-failure delay that defaults to 3.
 */
using System;

namespace Zenmevio.Client.CommLayer.Common
{
    [Serializable]
    abstract class SipConnectionOption
    {
        int _timeout = 90;
        int _SendFaildDelay = 3;
        public SipConnectionOption() { }
        public int Timeout
        {
            get { return _timeout; }
            set {
                // A zero or negative value throws and keeps the previous timeout.
                if (value <= 0)
                {
                    throw new ArgumentException("不接收小于或等于零的超时时间");

                }
                _timeout = value; }
        }
        public int SendFaildDelay
        {
            get { return _SendFaildDelay; }
            set { _SendFaildDelay = value; }
        }
    }
}
