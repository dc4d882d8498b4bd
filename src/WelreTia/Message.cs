/*
 * Holds the shared state of every chat entry in a dialog (text, sender, timestamp, direction,
 * type, optional id and extension) and turns it into a history record. SaveMessage checks the
 * user's save settings and the dialog's history flag, resolves an internal id for the sender so
 * the history view can pick an avatar, builds the recipient list through GetReceviers, and hands
 * an InstantMessage to the owner's history manager. Direction comes from comparing the sender URI
 * to the owner's own URI. MsgTime and FormatTime turn the timestamp into display text that leaves
 * out the parts matching the current date.
 */
using System;
using System.Collections.Generic;
using Zenmevio.Utils;
using Zenmevio.Utils.TagParser;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;


namespace WelreTia
{
    public abstract class Message
    {
        private Dialog _dialog;
        private string _messageId;
        private string _content;
        private string _from;
        private string _fromUri;
        private DateTime _time;
        private bool _isReceive;
        private string _fromSid;
        private string _extend;

        private bool _newLine = true;

        /// <summary>
        /// Every message starts as IM; SaveMessage copies this value onto the saved record's Type.
        /// </summary>
        private MessageType _messageType = MessageType.IM;

        public MessageType MessageType
        {
            get { return _messageType; }
            set { _messageType = value; }
        }

        public bool NewLine
        {
            get { return _newLine; }
            set { _newLine = value; }
        }

        public bool IsReceive
        {
            get { return _isReceive; }
            internal set { _isReceive = value; }
        }

        public string MessageId
        {
            get { return _messageId; }
            internal set { _messageId = value; }
        }

        public string Extend
        {
            get { return _extend; }
            internal set { _extend = value; }
        }

        public Message(Dialog dialog, string content, bool isReceive)
        {
            _dialog = dialog;
            _content = content;
            _isReceive = isReceive;
            // Local time of construction; the internal Time setter can overwrite it before
            // SaveMessage copies it into history.
            _time = DateTime.Now;
        }

        public Dialog OwnerDialog
        {
            get { return _dialog; }
        }

        public DateTime Time
        {
            get { return _time; }
            internal set { _time = value; }
        }

        public string From
        {
            get { return _from; }
            internal set { _from = value; }
        }

        public string FromUri
        {
            get { return _fromUri; }
            internal set { _fromUri = value; }
        }

        /// <summary>
        /// True whenever the sender URI differs from the owner's URI, so a message whose FromUri is
        /// null also counts as accepted.
        /// </summary>
        public bool IsAccept
        {
            get { return OwnerDialog.Owner.Uri.ToString() != FromUri; }
        }
        public string Content
        {
            get { return _content; }
            internal set { _content = value; }
        }

        public string FromSid
        {
            get { return _fromSid; }
            set { _fromSid = value; }
        }

        public virtual void SaveMessage()
        {
            // Any failure during lookup or saving is logged and swallowed, so callers never get an
            // exception out of SaveMessage.
            try
            {
                // The second half repeats the SaveMyInfo check, so the condition reduces to:
                // SaveMyInfo is off, or this dialog's SaveMessage flag is set.
                if (!OwnerDialog.Owner.Configuration.UserSetting.SaveMyInfo || (OwnerDialog.Owner.Configuration.UserSetting.SaveMyInfo && OwnerDialog.SaveMessage))
                {
                    if (OwnerDialog.EnableSaveHistory)
                    {
                        WelreTia.History.IHistoryManager manager = OwnerDialog.Owner.HistoryManager;
                        // Stays empty when a one-to-one received message comes from a URI that
                        // matches no contact.
                        string fromInnerId = "";

                        #region 确定FROM的InnerId，以此来决定页面显示什么头像

                        if (IsAccept)
                        {
                            //1.由消息获得contact,如果是计划群成员，则从群Menber中查找
                            if (this.OwnerDialog is PersonalGroupDialog)
                            {
                                // Group members are looked up by sender URI; when none matches,
                                // the raw URI is used as the id instead.
                                if ((this.OwnerDialog as PersonalGroupDialog).Group.Members[this.FromUri] == null)
                                {
                                    fromInnerId = FromUri;
                                }
                                else
                                {
                                    fromInnerId = (this.OwnerDialog as PersonalGroupDialog).Group.Members[this.FromUri].InternalId;
                                }
                            }
                            else
                            {
                                Contact c = this.OwnerDialog.Owner.ContactList.FindContact(this.FromUri);
                                if (c != null)
                                    fromInnerId = c.InternalId;
                            }
                        }
                        else
                        {
                            ///如果是我发送的信息，InnerId是my
                            fromInnerId = OwnerDialog.Owner.InternalId;
                        }
                        #endregion

                        // A received message marks the sender as a Contact, a sent one as the
                        // User.
                        Player f = new Player(fromInnerId, From, (IsAccept ? PlayerType.Contact : PlayerType.User));
                        List<Player> lstR = GetReceviers(f);

                        IMessage imsg = null;

                        // History receives the Text produced by TagParser.Create with true, not
                        // Content itself.
                        imsg = new InstantMessage(MessageId, f, TagParser.Create(Content, true).Text, lstR.ToArray());
                        imsg.Type = this.MessageType;
                        imsg.Time = this.Time;
                        imsg.Extend = this.Extend;

                        manager.SaveMessage(imsg);
                    }
                }
            }
            catch (Exception e)
            {
                ClientLogger.WriteGeneral("保存历史记录失败", e.ToString());
            }
        }

        /// <summary>
        /// Builds the recipient list for the saved record. In a multi-party dialog it takes every
        /// participant except the sender of a received message, and then adds the owner when the
        /// message was received. In a group dialog it takes only the group itself, marked
        /// Successed. Otherwise it takes the single other side: the owner for received messages, or
        /// the first participant for sent ones.
        /// </summary>
        private List<Player> GetReceviers(Player sender)
        {
            List<Player> list = new List<Player>();
            if (_dialog.IsMultiConversation)
            {
                foreach (ConversationParticipant cp in _dialog.Participants)
                {
                    // Example: owner O receives from A with participants A and B, so only B is
                    // listed here and O is appended below. If O sends instead, the check passes
                    // for everyone and both A and B are listed.
                    if (!(IsAccept && cp.Contact.Uri.Raw == FromUri))
                    {
                        // A participant whose raw URI equals the owner's is typed User; everyone
                        // else is typed Contact.
                        Player p = new Player(cp.Contact.InternalId, cp.Contact.DisplayName, cp.Contact.Uri.Raw == OwnerDialog.Owner.Uri.Raw ? PlayerType.User : PlayerType.Contact);
                        list.Add(p);
                    }
                }
                if (IsAccept)
                {
                    list.Add(new Player(OwnerDialog.Owner.InternalId, OwnerDialog.Owner.PersonalInfo.DisplayName, PlayerType.User));
                }
            }
            else if (_dialog is PersonalGroupDialog)
            {
                PersonalGroup pg = (_dialog as PersonalGroupDialog).Group;
                list.Add(new Player(pg.Uri.Raw, pg.GroupInfo.Name.Value, PlayerType.Group, MessageStatus.Successed));

            }
            else // 单聊
            {
                if (IsAccept)
                {
                    Player me = new Player(OwnerDialog.Owner.InternalId, OwnerDialog.Owner.Nickname, PlayerType.User);
                    list.Add(me);
                }
                else
                {
                    // Requires at least one participant in a one-to-one dialog, and takes the
                    // first one as the other side.
                    Player contact = new Player(_dialog.Participants[0].Contact.InternalId, _dialog.Participants[0].Contact.DisplayName, PlayerType.Contact);
                    list.Add(contact);
                }
            }
            return list;
        }

        public override string ToString()
        {
            return Content;
        }

        public string MsgTime
        {
            get
            {
                // A timestamp is shown only when the user's conversation setting asks for one on
                // every message; a message from 14:05 today yields "(14:05):".
                if (_dialog.Owner.Configuration.UserSetting.ConversationSetting.ShowTimestampEveryMsg)
                {
                    return string.Format("({0}):", FormatTime(this.Time));
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Shortens a timestamp relative to now. Another year shows yyyy-MM-dd HH:mm; the same year
        /// but another month or day shows MM-dd HH:mm; today shows only HH:mm, on a 24-hour clock.
        /// </summary>
        public static string FormatTime(DateTime dateTime)
        {
            if (dateTime.Year != DateTime.Now.Year)
            {
                return dateTime.ToString("yyyy-MM-dd HH:mm");
            }
            else
            {
                // Month and day are compared separately, so the same day number in a different
                // month still shows the date.
                if (dateTime.Month != DateTime.Now.Month || dateTime.Day != DateTime.Now.Day)
                {
                    return dateTime.ToString("MM-dd HH:mm");
                }
                else
                {
                    return dateTime.ToString("HH:mm");
                }
            }
        }
    }
}
