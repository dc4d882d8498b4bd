/*
 * Tracks one chat session, identified by a call id, that holds its dialogs. The session can ask
 * the server to create a temporary group of participants only once, using its own call id and an
 * incrementing sequence number. Close closes each dialog, removes the session from the owner's
 * ConversationManager and raises Closed. It defers instead while the current dialog still awaits
 * message responses. Closed and AddDialog are dispatched to the UI thread, and Dispose only calls
 * Close.
 */
using System;
using System.Collections.Generic;
using Zenmevio.Client.Base;
using Zenmevio.Base.Sipc;

namespace WelreTia
{
    /// <summary>
    /// 会话
    /// </summary>
    public class Conversation : UserItemBase, IDisposable
    {
        #region Member

        /// <summary>
        /// Comes from the constructor argument or, when none is given, from the owner's SIP
        /// connection; the temporary-group request reuses it.
        /// </summary>
        private long _callId;
        private DialogCollection _dialogs;
        private AsyncBizOperation _bizOperation;
        private bool _hasCreateTempGroup;
        private bool _isClosed;
        /// <summary>
        /// The sequence number for requests sent with this call id. It starts at 1 and is
        /// post-incremented per request, so the first temporary-group request uses 1.
        /// </summary>
        private int _cSeq = 1;
        /// <summary>
        /// Defaults to true; only code in this assembly can change it.
        /// </summary>
        private bool _findForm = true;
        private bool _ownerFormCreated = false;

        #endregion

        #region Constructor

        internal Conversation(User owner)
            : this(owner, null)
        {
        }
        internal Conversation(User owner, long? callId)            
            : base(owner)
        {
            // A supplied id, even 0, is used as is; null draws the next id from the owner's
            // SipConnection.
            if (callId.HasValue)
            {
                _callId = callId.Value;
            }
            else
            {
                _callId = Owner.SipConnection.NextCallId();
            }
            _dialogs = new DialogCollection();
        }

        #endregion

        #region Event

        public event EventHandler<DialogEventArgs> AddDialog;
        public event EventHandler Closed;

        #endregion

        #region Property

        public bool FindForm
        {
            get { return _findForm; }
            internal set { _findForm = value; }
        }
        #region IDisposable 成员

        /// <summary>
        /// 是否已释放
        /// </summary>
        protected bool _isDisposed = false;

        /// <summary>
        /// 是否已释放
        /// </summary>
        public bool IsDisposed
        {
            get { return _isDisposed; }
        }

        #endregion
        /// <summary>
        /// 创建者是否已经创建了界面，某些时候界面关闭了，就不会检查界面是否创建
        /// </summary>
        public bool OwnerFormCreated
        {
            get { return _ownerFormCreated; }
            set { _ownerFormCreated = value; }
        }
        public bool IsClosed
        {
            get { return _isClosed; }
            set { _isClosed = value; }
        }


        /// <summary>
        /// 用于标识一个会话（Session）的唯一标识符。
        /// </summary>
        public long CallId
        {
            get
            {
                return _callId;
            }
        }


        /// <summary>
        /// 本会话中的所有Dialog。
        /// </summary>
        public DialogCollection Dialogs
        {
            get
            {
                return _dialogs;
            }
        }

        public AsyncBizOperation BizOperation
        {
            get
            {
                // Created on first read with IsZenmevioErrorHandled set. Assigning null makes the
                // next read create a fresh one.
                if (_bizOperation == null)
                {
                    _bizOperation = new AsyncBizOperation();
                    _bizOperation.IsZenmevioErrorHandled = true;
                }
                return _bizOperation;
            }
            set { _bizOperation = value; }
        }

        /// <summary>
        /// 当前会话所属的Dialog，如果没有Dialog与本会话关联，则返回null。如果与本会话关联的Dialog有多个，则仅返回最新的一个。
        /// </summary>
        public Dialog CurrentDialog
        {
            get
            {
                // The last entry is treated as the newest and index 0 as the first. With one
                // dialog, CurrentDialog and FirstDialog return the same object.
                if (Dialogs.Count > 0)
                {
                    return Dialogs[Dialogs.Count - 1];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 如果存在Dialog，则该Dialog在会话中是最开始的
        /// </summary>
        public Dialog FirstDialog
        {
            get
            {
                if (_dialogs.Count > 0)
                {
                    return _dialogs[0];
                }
                else
                {
                    return null;
                }
            }
        }



        #endregion

        #region Method

        internal void AsyncCreateTemporaryGroup(List<Contact> contacts)
        {
            // The flag is set under the lock before the request is sent, so it stays set even if
            // the request fails, and later calls send nothing.
            lock (this)
            {
                if (_hasCreateTempGroup) //一个会话只能创建一次组，创建成功后，以后邀请新联系人不能调用该方法
                {
                    return;
                }
                _hasCreateTempGroup = true;
            }//end lock           
            // Reuses this session's call id with the next sequence number.
            SipRequest req = CreateSipRequest("S", this.CallId, _cSeq++);
            req.Message.AddHeader(new SipcEventHeader("CreateTemporaryGroup"));
            req.Message.AddHeader(new SipcSupportedHeader("text/html-fragment"));
            String xmlContent;
            using (System.IO.StringWriter sw = new System.IO.StringWriter())
            {
                Zenmevio.Utils.XmlHelper.CreateXmlWriterForSipRequest(sw, null,
                delegate(System.Xml.XmlWriter writer, object context)
                {
                    // Writes one participant element per contact URI. An empty list still sends an
                    // empty participants element.
                    writer.WriteStartElement("participants");
                    foreach (Contact con in contacts)
                    {
                        writer.WriteStartElement("participant");
                        writer.WriteAttributeString("uri", con.Uri.Raw);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                });
                xmlContent = sw.ToString();
            }
            req.Message.Body = xmlContent;

            req.FinalResponseReceived += delegate(object sender, SipResponseReceivedEventArgs e)
            {
                SipResponse sipResponse = e.Response;
                // Only status 520 is acted on in this handler: it raises the limit-exceeded
                // message through BizOperation.
                if (sipResponse.Message.StatusCode == 520)
                {
                    Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.Conversation.MsgLimitExceeded), this.BizOperation);
                }
            };
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            SendSipMessage(req);
        }

        /// <summary>
        /// 关闭，关闭后不能再次使用此对象
        /// </summary>
        public virtual void Close()
        {
            lock (this)
            {
                if (!_isClosed)
                {
                    //如果在close操作的时候当前会话正在等待消息的回应，则关闭操作暂时等待消息收到回应后，再次触发close时候关闭会话
                    if (this.CurrentDialog != null && this.CurrentDialog.WaitingMessageResponseCount > 0)
                    {
                        this.CurrentDialog.WaitingClose = true;
                        return;
                    }

                    // The flag is set before the dialogs close, so a nested Close on the same
                    // thread sees it set and returns.
                    _isClosed = true;

                    // Dialogs close newest first. Then the list is cleared, the session leaves the
                    // manager and Closed is raised, all while the lock is still held.
                    for (int i = Dialogs.Count - 1; i >= 0; i--)
                    {
                        Dialogs[i].Close();
                    }
                    Dialogs.Clear();
                    Owner.ConversationManager.RemoveConversation(this);
                    RaiseClosed();
                }
            }
        }

        internal void RaiseClosed()
        {
            // Raises nothing when no handler is attached; otherwise the handlers run through
            // FuncDispatcher on the UI thread.
            if (Closed != null)
                FuncDispatcher.InvokeEventHandlerInUiThread(this, Closed, EventArgs.Empty);
        }

        internal void RaiseAddDialog(DialogEventArgs e)
        {
            if (AddDialog != null)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, AddDialog, e);
            }
        }

        #endregion

        #region IDisposable 成员

        /// <summary>
        /// Disposing is the same as closing, so it is also deferred while the current dialog awaits
        /// responses.
        /// </summary>
        public virtual void Dispose()
        {
            Close();
        }

        #endregion
    }
}
