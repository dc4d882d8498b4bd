/*
 * Holds short-message send requests in a list while queuing is active and later hands them all to
 * a ConversationManager. Each Push records one request, for a single receiver or for a list of
 * receivers. If queuing is off, Push first switches it on, and that step creates or clears the
 * list. Flush switches queuing off, replays every stored request in push order through the
 * matching ConversationManager send method, and then empties the list. The DSMS classes are plain
 * holders, and the list is the only state shared between Push and Flush.
 */
using System.Collections.Generic;
using Zenmevio.Common;

namespace WelreTia
{
    /// <summary>
    /// 存储等待的短信队列
    /// </summary>
    public class DSMSCatch
    {
        /// <summary>
        /// Base record for one queued message. It holds the content, the sign and the operation
        /// object, which are passed unchanged to the send call.
        /// </summary>
        private class DSMS
        {
            private string _Content;
            private string _Sign;
            private AsyncBizOperation _OP;
            public string Content
            {
                get
                {
                    return _Content;
                }
                set
                {
                    _Content = value;
                }
            }
            public string Sign
            {
                get
                {
                    return _Sign;
                }
                set
                {
                    _Sign = value;
                }
            }
            public AsyncBizOperation OP
            {
                get
                {
                    return _OP;
                }
                set
                {
                    _OP = value;
                }
            }
            public DSMS(string content,string sign, AsyncBizOperation op)
            {
                _Content = content;
                _Sign = sign;
                _OP = op;
            }
        }

        /// <summary>
        /// Queued request for one receiver; Flush sends it with AsyncSendDirectSMS using the stored
        /// uri, content, sign, operation and contact.
        /// </summary>
        private class SingleReceiverDSMS : DSMS
        {
            private string _URI;
            private Contact _Receiver;
            public string URI
            {
                get
                {
                    return _URI;
                }
                set
                {
                    _URI = value;
                }
            }
            public Contact Receiver
            {
                get
                {
                    return _Receiver;
                }
                set
                {
                    _Receiver = value;
                }
            }

            public SingleReceiverDSMS(string uri,string content,string sign, AsyncBizOperation op,Contact receiver) : base(content,sign, op)
            {
                _URI = uri;
                _Receiver = receiver;
            }
        }

        /// <summary>
        /// Queued request for several receivers; Flush sends it with AsyncMultiReceiverDirectSMS,
        /// passing both stored lists as they are.
        /// </summary>
        private class MultiReceiverDSMS : DSMS
        {
            private List<IicUri> _URIS;
            private List<Contact> _Receivers;
            public List<IicUri> URIS
            {
                get
                {
                    return _URIS;
                }
                set
                {
                    _URIS = value;
                }
            }
            public List<Contact> Receivers
            {
                get
                {
                    return _Receivers;
                }
                set
                {
                    _Receivers = value;
                }
            }

            public MultiReceiverDSMS(List<IicUri> uris, string content, string sign, AsyncBizOperation op, List<Contact> receivers)
                : base(content,sign, op)
            {
                _URIS = uris;
                _Receivers = receivers;
            }
        }


        /// <summary>
        /// Null until Active is first set to true; Flush returns early while it is still null.
        /// </summary>
        private List<DSMS> _DSMSList;
        private bool _Acitve;
        /// <summary>
        /// Setting true creates the list or clears it, so switching queuing on discards anything
        /// still waiting; setting false leaves the list untouched.
        /// </summary>
        public bool Active
        {
            get
            {
                return _Acitve;
            }
            set
            {
                _Acitve = value;
                if (_Acitve)
                {
                    if (_DSMSList == null)
                    {
                        _DSMSList = new List<DSMS>();                        
                    }
                    else
                    {
                        _DSMSList.Clear();
                    }
                }
            }
        }
        private ConversationManager _ConversationManager;
        /// <summary>
        /// Keeps only the manager that Flush sends through; the list is not created here but on
        /// first activation.
        /// </summary>
        public DSMSCatch(ConversationManager cm)
        {
            _ConversationManager = cm;
        }
        /// <summary>
        /// 保存获得联系人信息前的短信
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="content"></param>
        /// <param name="op"></param>
        public void Push(string uri, string content,string sign, AsyncBizOperation op, Contact receiver)
        {
            // The first Push after construction or after a Flush switches queuing on, which
            // creates or empties the list. While queuing is already active, earlier entries are
            // kept.
            if (! Active)
            {
                Active = true;
            }
            DSMS dsms = new SingleReceiverDSMS(uri, content,sign, op,receiver);
            // Appended at the end, so Flush sends requests in the order they were pushed.
            _DSMSList.Add(dsms);
        }
        /// <summary>
        /// 保存获得联系人信息前的短信
        /// </summary>
        /// <param name="uris"></param>
        /// <param name="content"></param>
        /// <param name="op"></param>
        public void Push(List<IicUri> uris, string content, string sign, AsyncBizOperation op, List<Contact> receivers)
        {
            // Follows the same activation rule as the single-receiver Push. The two lists are
            // stored as references, not copies, so later changes to them show up when the request
            // is sent.
            if (!Active)
            {
                Active = true;
            }
            DSMS dsms = new MultiReceiverDSMS(uris, content, sign, op, receivers);
            _DSMSList.Add(dsms);
        }

        /// <summary>
        /// 发送队列中挂起的短信。并清空队列
        /// </summary>
        public void Flush()
        {
            // Nothing has ever been pushed, so there is nothing to send.
            if (null == _DSMSList)
            {
                return;
            }
            // Queuing is switched off before the replay starts. The field is written directly; for
            // false this has the same effect as the setter, which only clears the list on true.
            if (_Acitve)
            {
                _Acitve = false;
            }
            SingleReceiverDSMS singleReceiverDSMS;
            MultiReceiverDSMS multiReceiverDSMS;
            foreach (DSMS dsms in _DSMSList)
            {
                // Any entry that is not a SingleReceiverDSMS is treated as a MultiReceiverDSMS;
                // the two Push overloads add only these two kinds.
                if (dsms is SingleReceiverDSMS)
                {
                    singleReceiverDSMS = dsms as SingleReceiverDSMS;
                    _ConversationManager.AsyncSendDirectSMS(singleReceiverDSMS.URI, singleReceiverDSMS.Content,singleReceiverDSMS.Sign, singleReceiverDSMS.OP,singleReceiverDSMS.Receiver);
                }
                else
                {
                    multiReceiverDSMS = dsms as MultiReceiverDSMS;
                    _ConversationManager.AsyncMultiReceiverDirectSMS(multiReceiverDSMS.URIS, multiReceiverDSMS.Content, multiReceiverDSMS.Sign, multiReceiverDSMS.OP, multiReceiverDSMS.Receivers);
                }

            }
            // Emptied only after every send has been issued, so a later Flush does not send these
            // requests again.
            _DSMSList.Clear();
        }

        
    }
}
