/*
 * Matches SIPC messages to one another when used as a hash table key. The constructors take the
 * call id, CSeq, To and From headers from the message. They keep the message itself only for
 * ToString. Equals filters in steps: first the call id, then the CSeq by a rule chosen from this
 * key's method, then From and To.
 */
namespace Zenmevio.Client.CommLayer.Common
{
    using System;
    using Zenmevio.Base.Sipc;
    using Zenmevio.Client.Base;

    /// <summary>
    /// HashTable Key
    /// </summary>
    class MessageKey
    {
        private SipcCallIdHeader _callId;
        private SipcCSeqHeader _cSeq;
        private SipcToHeader _to;
        private SipcFromHeader _from;
        private SipcMessage _Message;

        public MessageKey(SipMessageBase msg)
            : this(msg.Message)
        {
        }

        public MessageKey(SipcMessage msg)
        {
            CallId = msg.CallId;
            CSeq = msg.CSeq;
            To = msg.To;
            From = msg.From;
            _Message = msg;
        }

        public SipcCallIdHeader CallId
        {
            get
            {
                return this._callId;
            }
            private set
            {
                this._callId = value;
            }
        }

        public SipcCSeqHeader CSeq
        {
            get
            {
                return this._cSeq;
            }
            private set
            {
                this._cSeq = value;
            }
        }

        public SipcToHeader To
        {
            get
            {
                return this._to;
            }
            private set
            {
                this._to = value;
            }
        }

        public SipcFromHeader From
        {
            get
            {
                return this._from;
            }
            private set
            {
                this._from = value;
            }
        }

        public override bool Equals(object obj)
        {
            MessageKey thatKey = obj as MessageKey;
            if (thatKey == null)
            {
                return false;
            }
            // A key with no CSeq matches any key with the same call id number; GetHashCode uses
            // only the call id number so such keys can be found in the table.
            if (thatKey.CSeq == null && thatKey.CallId != null && this.CallId != null)
            {
                if (this.CallId.CallId == thatKey.CallId.CallId)
                {
                    return true;
                }
            }
            // A key without a call id equals nothing; a key missing only its CSeq matches only
            // through the call id branch above.
            if (this.CallId == null || this.CSeq == null || thatKey.CallId == null || thatKey.CSeq == null)
            {
                return false;
            }
            if (this.CallId.CallId != thatKey.CallId.CallId)
            {
                return false;
            }
            // For "C" the whole CSeq must be equal; for "I" the number must match and the other
            // method must be "I" or "A", so an ACK finds its INVITE.
            if (this.CSeq.Method == "C")
            {
                if (!this.CSeq.Equals(thatKey.CSeq))
                {
                    return false;
                }
            }
            else if (this.CSeq.Method == "I")
            {
                if (this.CSeq.Number != thatKey.CSeq.Number || (thatKey.CSeq.Method != "I" && thatKey.CSeq.Method != "A"))
                {
                    return false;
                }
            }
            else if (this.CSeq.Number != thatKey.CSeq.Number)
            {
                return false;
            }
            if (!this.CheckFromHeader(thatKey.From))
            {
                return false;
            }
            if (!this.CheckToHeader(thatKey.To))
            {
                return false;
            }
            return true;
        }


        private bool CheckToHeader(SipcToHeader to)
        {
            // To is strict: a missing To matches only a missing To, and present ones must have
            // equal Value text.
            if (to == null)
            {
                return this.To == null;
            }

            return this.To != null && to.Value == To.Value;
        }

        private bool CheckFromHeader(SipcFromHeader from)
        {
            // From is lenient: when the other key has no From, any From on this key is accepted;
            // otherwise both must exist with equal Value text.
            if (from == null)
            {
                return true;
            }


            if (this.From == null)
            {
                return false;
            }

            return from.Value == this.From.Value;
        }

        public override int GetHashCode()
        {
            // Without a call id the object hash is used, which is harmless because Equals never
            // returns true for such a key.
            if (this.CallId == null)
            {
                return base.GetHashCode();
            }
            // With or without a CSeq the hash is the same call id number; e.g. call id 7 gives 7
            // for "1 R" and "2 C" alike, so every key of one call lands in the same bucket.
            if (this.CSeq == null)
            {
                uint callId = this.CallId.CallId;
                return (int)callId;
            }
            // Only the call id number is used. The result must stay
            // the same for keys that Equals treats as equal.
            return (int)this.CallId.CallId;
        }

        public override string ToString()
        {
            if (_Message == null)
            {
                return string.Empty;
            }

            return _Message.ToString();
        }
    }
}
