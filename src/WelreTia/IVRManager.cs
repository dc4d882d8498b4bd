/*
 * Tracks the owner's voice-chat dialogs and turns incoming invites into IVRDialog objects. It
 * watches every SIP request the owner receives and takes "I" requests whose body carries the
 * s=VoiceChat line. From the sender and the a=user lines it builds an invited dialog, which it
 * then auto-accepts, rings or declines based on blocking and permission settings. Outgoing dialogs
 * are registered through OpenIVRDialog, and IVRDialog.Close removes dialogs from the same list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Zenmevio.Client.Base;
using Zenmevio.Base.Sipc;
using Zenmevio.Utils;
using Zenmevio.Client.Utils;
using Zenmevio.Common.Permission;
using Zenmevio.Client;

namespace WelreTia
{
    public class IVRManager : UserItemBase
    {
        public IVRManager(User owner)
            : base(owner)
        {
            _list = new List<IVRDialog>();
            owner.SipRequestReceived += new EventHandler<SipRequestReceivedEventArgs>(owner_SipRequestReceived);
            owner.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(owner_StatusChanged);
        }

        private void owner_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            // Busy, Invisible and Offline all clear the recorded start times of dialogs this user
            // started.
            if (e.NewStatus == UserAccountStatus.Busy || e.NewStatus == UserAccountStatus.Invisible
                || e.NewStatus == UserAccountStatus.Offline)
            {
                //下线时清除 我发起的语聊启动时间
                IVRStartTime.Clear();
            }
        }

        // 发送一端IVRDialog列表
        public event EventHandler<IVRDialogEventArgs> ReceiveIVRInvite;

        public int InviteTimeOut = 120;
      
        private List<IVRDialog> _list;

        
        public bool IsStart
        {
            get { return _isStart; }
            internal set { _isStart = value; }
        }
        private bool _isStart;

        private List<DateTime> _iVRStartTime;
        public List<DateTime> IVRStartTime
        {
            get
            {
                // Created on first access.
                if (_iVRStartTime == null)
                {
                    _iVRStartTime = new List<DateTime>();
                }
                return _iVRStartTime;
            }
        }

        public List<IVRDialog> IVRDialogList
        {
            get { return _list; }
        }

        public IVRDialog OwnerStartIVRDialog
        {
            get
            {

                // Returns the first dialog this user started, or null when every listed dialog was
                // received.
                foreach (IVRDialog d in _list)
                {
                    if (!d.IsBeInvite)
                    {
                        return d;
                    }
                }
                return null;
            }
        }

        public IVRDialog OpenIVRDialog(List<Contact> contacts)
        {
            // Listed at once, so IVRDialog.Close can remove it and OwnerStartIVRDialog can find
            // it.
            IVRDialog dialog = new IVRDialog(this.Owner, contacts);
            _list.Add(dialog);
            return dialog;
        }

        void owner_SipRequestReceived(object sender, SipRequestReceivedEventArgs e)
        {
            switch (e.Request.Message.Method)
            {
                case "I":
                    // Only invites whose body contains the s=VoiceChat line written by
                    // IVR.GetInviteBody are handled as voice chat.
                    if (e.Request.Message.Body.IndexOf("s=VoiceChat") > -1)
                    {
                        this.DoReceiveInvite(e.Request);
                    }
                    break;
                default:
                    break;
            }
        }
        private void DoReceiveInvite(SipRequest req)
        {
            Contact cnt = Owner.ContactList
                    .FindOrCreateContact(req.Message.From.Value,new AsyncBizOperation());

            foreach(IVRDialog d in this.IVRDialogList )
            {
                // A repeated invite from the same contact is dropped while an earlier
                // single-contact invited dialog from that contact is still pending, meaning it is
                // neither cancelled, accepted nor overtime.
                if(d.IsBeInvite && (d.IVRList.Count==1) && d.IVRList[0].Contact == cnt
                        && (!d.IsCanceled) && !(d.IsAccepted) && !d.IsOvertime)
                {
                    return;
                }

            }

            List<Contact> contacts = new List<Contact>();
            contacts.Add(cnt);
            IVRDialog dialog = new IVRDialog(this.Owner, contacts);
            // At this point the dialog holds only the sender. The received request is stored on
            // that participant, and later ringing, accept and cancel replies answer it.
            foreach (IVR ivr in dialog.IVRList)
            {
                ivr.IvrRequest =req;
            }

            
            dialog.IsBeInvite = true;
            dialog.InviteContactIVR = dialog.IVRList[0];

                
            // Adds the other participants named in the body, skipping the owner and any contact
            // already in the dialog.
            List<Contact> tempcontacts = GetContactsBySDP(req.Message.Body);
            foreach (Contact c in tempcontacts)
            {
                if (!dialog.ContainsContact(c))
                {
                    IVR i = new IVR(c, this.Owner, dialog);
                    dialog.IVRList.Add(i);
                }              
            }

            if (dialog.IVRList.Count > 1)
            {
                dialog.IsMultiDialog = true;
            }
            _list.Add(dialog);

            IVR invitee = dialog.InviteContactIVR;

            // Blocked contacts are declined. Otherwise the permission value picks Accept or
            // Decline, and any other value leaves the status unchanged.
            if (invitee.Contact.IsBlocked == true)
            {
                invitee.Status = IVRParticipantStatus.Decline;
            }
            else
            {
                switch (invitee.Contact.Permissions[PermissionPointName.CanBeInvitedBySingleVoiceChat].FinalValue)
                {
                    case (int)PermissionValue.Allow:
                        invitee.Status = IVRParticipantStatus.Accept;
                        break;
                    case (int)PermissionValue.Deny:
                        invitee.Status = IVRParticipantStatus.Decline;
                        break;
                    default:
                        break;
                }
            }
            //当前终端设置为不接受语聊
            if (invitee.Status != IVRParticipantStatus.Decline)
            {
                //需要根据权限判断 
                if (invitee.Status == IVRParticipantStatus.Accept)
                {
                    dialog.AcceptInvite();
                }
                else
                {
                    dialog.InviteContactIVR.RegisterRing();

                    dialog.Closed += (s, a) =>
                    {
                        dialog.InviteContactIVR.UnRegisterRing();
                    };
                }
                //触发接收语聊的事件，不论已经接受

                FuncDispatcher.InvokeEventHandlerInUiThread(this, ReceiveIVRInvite, new IVRDialogEventArgs(dialog));

            }
            else
            {
                
                // Close cancels this unaccepted invited dialog, so the inviter participant replies
                // 504 to the stored request; the dialog is also removed from the list.
                dialog.Close();
            }
        }

        private List<Contact> GetContactsBySDP(string sdp)
        {
            List<Contact> contacts = new List<Contact>();
            using (StringReader sr = new StringReader(sdp))
            {
                while (sr.Peek() >= 0)
                {
                    string line = sr.ReadLine();
                    // Example: a line a=user:X gives X. A URI equal to the owner's raw URI is
                    // skipped, and a lookup that returns null is dropped.
                    if (line.StartsWith("a=user:"))
                    {
                        //去掉uri前缀
                        string uri = line.Replace("a=user:", string.Empty);
                        if (Owner.Uri.Raw != uri)
                        {
                            Contact cnt = Owner.ContactList.FindOrCreateContact(uri,new AsyncBizOperation());
                            if (cnt != null)
                            {
                                contacts.Add(cnt);
                            }
                        }
                    }
                }
            }
            return contacts;
        }

    }

}
