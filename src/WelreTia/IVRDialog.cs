/*
 * Groups the IVR participants of one voice chat, one per remote contact, and coordinates them. An
 * outgoing dialog comes from IVRManager.OpenIVRDialog and invites each contact through SendInvite.
 * StartIVR later cancels anyone still waiting and sends an "S" request listing the accepted users.
 * An incoming dialog is built by IVRManager with InviteContactIVR set to the sender, and is
 * answered through AcceptInvite or CancelIVR. Close tears everything down, removes the dialog from
 * the manager and raises Closed on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Zenmevio.Client.Base;
using Zenmevio.Base.Sipc;
using Zenmevio.Utils;
using Zenmevio.Client.Utils;

namespace WelreTia
{
    public class IVRDialog : UserItemBase
    {
        public IVRDialog(User owner)
            : this(owner, null)
        { }
        private List<IVR> _list = new List<IVR>();
        /// <summary>
        /// Creates one IVR per contact, and more than one contact marks the dialog as multi-party.
        /// A null or empty list leaves the dialog with no participants.
        /// </summary>
        public IVRDialog(User owner, List<Contact> contacts)
            : base(owner)
        {
            if (contacts != null && contacts.Count > 0)
            {
                foreach (Contact cnt in contacts)
                {
                    IVR ivr = new IVR(cnt, this.Owner, this);
                    _list.Add(ivr);
                }
                if (_list.Count > 1)
                {
                    _isMultiDialog = true;
                }
            }
        }

        /// <summary>
        /// Head count including the local user, so one contact gives 2; the QAF record uses it.
        /// </summary>
        internal int people
        {
            get { return _list.Count + 1; }
        }

        private AsyncBizOperation _bizOperation;
        /// <summary>
        /// True for dialogs built from a received invite. IVR.AsyncSendCancel uses it to choose
        /// between sending a "C" request and replying 504.
        /// </summary>
        private bool _IsBeInvite;

        /// <summary>
        /// The participant that sent the invite. It is set only on invited dialogs, and
        /// AcceptInvite and CancelIVR act on it there.
        /// </summary>
        private IVR _inviteContactIVR;

        private bool _hasStart;
        private bool _isMultiDialog;
        private bool _isClosed;
        private bool _isCanceled;
        private bool _isAccepted;
        private bool _isOvertime;

        public bool IsOvertime
        {
            get { return _isOvertime; }
            set { _isOvertime = value; }
        }
        public bool IsAccepted
        {
            get { return _isAccepted; }
            set { _isAccepted = value; }
        }

        public bool IsCanceled
        {
            get { return _isCanceled; }
            set { _isCanceled = value; }
        }
        public bool IsClosed
        {
            get { return _isClosed; }
            set { _isClosed = value; }
        }
        public bool HasStart
        {
            get { return _hasStart; }
            set { _hasStart = value; }
        }
        public bool IsBeInvite
        {
            get
            {
                return _IsBeInvite;
            }
            internal set
            {
                _IsBeInvite = value;
            }
        }
        public List<IVR> IVRList
        {
            get { return _list; }
        }
        public AsyncBizOperation BizOperation
        {
            get { return _bizOperation; }
            set { _bizOperation = value; }
        }

        public IVR InviteContactIVR
        {
            get { return _inviteContactIVR; }
            internal set { _inviteContactIVR = value; }
        }
        public bool IsMultiDialog
        {
            get { return _isMultiDialog; }
            internal set { _isMultiDialog = value; }
        }

        /// <summary>
        /// 发起人发起语聊，需要向服务器提交INVITE 消息
        /// </summary>
        public void StartIVR()
        {
            // Runs once. Participants still in Wait are cancelled before the start request, and
            // only those in Accept are written into it.
            if (!_hasStart)
            {
                _hasStart = true;
                for (int i = _list.Count-1; i >= 0; i--)
                {
                    if (_list[i].Status == IVRParticipantStatus.Wait)
                    {
                        _list[i].AsyncSendCancel();
                    }
                }
                this.AsyncStartIVR();
            }
        }
        private void AsyncStartIVR()
        {
            // Kept in the manager's list, which IVRManager clears when the user goes busy,
            // invisible or offline.
            Owner.IVRManager.IVRStartTime.Add(DateTime.Now);
            SipRequest req = CreateSipRequest("S", Owner.SipConnection.NextCallId(),1);

            req.Message.Headers.Add(new SipcEventHeader("StartVoiceChat"));

            StringWriter sw = new StringWriter();

            // The body holds a voice-chat element with a millisecond begin date, then a users
            // element with one user entry, by Sid, for each accepted participant.
            XmlHelper.CreateXmlWriterForSipRequest(sw, null, (writer, context) =>
            {
                writer.WriteStartElement("voice-chat");
                writer.WriteAttributeString("begin-date", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                writer.WriteEndElement();

                writer.WriteStartElement("users");
                foreach (IVR ivr in _list)
                {
                    //只有接受语聊的用户才可以进入语聊
                    if (ivr.Status == IVRParticipantStatus.Accept)
                    {
                        writer.WriteStartElement("user");
                        writer.WriteAttributeString("sid", ivr.Contact.Uri.Sid.ToString());
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
            });

            req.Message.Body = sw.ToString();

            ErrorHelper.HandleSendRequestErrorAndTimeout(req);

            SendSipMessage(req);
        }
        public void SendInvite()
        {
            // Contacts with EnableIvr false get no invite and keep their status.
            foreach (IVR ivr in _list)
            {
                if (ivr.Contact.EnableIvr)
                {
                    ivr.AsyncSendInvite();
                }
            }
        }
        /// <summary>
        /// 接受语聊会话
        /// </summary>
        public void AcceptInvite()
        {
            // Runs once, and only on a dialog with an inviting participant. The response goes out
            // first, then strangers among the participants are added as chat friends, then ringing
            // stops.
            if (!_isAccepted && InviteContactIVR != null)
            {

                //这里不处理发送的回应，如果发送失败，则HANDLE本身的SEND MESSAGE FAILED EVENT
                _isAccepted = true;
                InviteContactIVR.AsyncSendInviteResponse();
                AsyncBizOperation op = new AsyncBizOperation();
                op.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);
                foreach (IVR ivr in IVRList)
                {
                    //如果是陌生人则加入好友
                    if (ivr.Contact is Stranger)
                    {
                        Owner.ContactList.AsyncAddChatFriend(ivr.Contact.Uri, op);
                    }
                }
                InviteContactIVR.UnRegisterRing();
            }

        }

        void op_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            // Marks every add-friend error as handled, so a failed friend request goes no further.
            e.Handled = true;
        }
        /// <summary>
        /// 取消语聊会话
        /// </summary>
        public void CancelIVR()
        {
            try
            {
                // Ringing stops on every call; the rest runs once. An accepted dialog sends
                // nothing. Otherwise the invited side cancels its inviter, which replies 504, and
                // the initiating side cancels each participant still in Wait. Exceptions are only
                // logged.
                if (InviteContactIVR != null)
                {
                    InviteContactIVR.UnRegisterRing();
                }
                if (!_isCanceled)
                {

                    _isCanceled = true;
                    if (!_isAccepted)
                    {
                        if (IsBeInvite)
                        {
                            InviteContactIVR.AsyncSendCancel();
                        }
                        else
                        {
                            for (int i = _list.Count - 1; i >= 0; i--)
                            {
                                if (_list[i].Status == IVRParticipantStatus.Wait)
                                {
                                    _list[i].AsyncSendCancel();
                                }
                            }
                        }
                    }
                   
                }

            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("会话取消失败！", ex.ToString());
            }

        }

        // 按IVRDialog分发事件,暂不需要向BaseUI转发事件
        public event EventHandler<IVREventArgs> IVRStatusChange;
        public void RaiseIVRStatusChange(IVREventArgs e)
        {
            // IVR.Status calls this on each change; FuncDispatcher runs the handlers on the UI
            // thread.
            if (IVRStatusChange != null)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, IVRStatusChange, e);
            }
        }

        public event EventHandler Closed;
        public void Close()
        {
            Close(true);
        }
        public void Close(bool cancel)
        {
            // Runs once. With cancel true the pending invitation is cancelled first. Then the
            // dialog leaves the manager's list, each participant is closed and Closed is raised on
            // the UI thread. Close() passes true.
            if (!_isClosed)
            {
                _isClosed = true;
                if (cancel)
                {
                    this.CancelIVR();
                }
                if (Owner.IVRManager.IVRDialogList.Contains(this))
                {
                    Owner.IVRManager.IVRDialogList.Remove(this);
                }
                foreach (IVR ivr in IVRList)
                {
                    ivr.Close();
                }
                if (Closed != null)
                {
                    FuncDispatcher.InvokeEventHandlerInUiThread(this, Closed, EventArgs.Empty);
                }
            }
        }

        public bool ContainsContact(Contact contact)
        {
            // Matches by reference; IVRManager uses it to skip contacts from the invite body that
            // are already in the dialog.
            foreach (IVR ivr in IVRList)
            {
                if (ivr.Contact == contact)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
