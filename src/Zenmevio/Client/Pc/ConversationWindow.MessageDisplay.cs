/*
 * Displays messages in the conversation window's history rich-text control and keeps the window's
 * conversation, participants and title in step. AppendMessage handles each sent or received
 * message. It alerts the user when the window is not active and creates a conversation through
 * initConversation if none exists. It then dispatches by message type to helpers that write sender
 * headers, portraits, separator images, links and text through _historyChatManager. Those helpers
 * share editor state: SelectionIdent is set to 0 for headers and notices and to _richIdentity for
 * message bodies, and ProcessURL is switched off around inserts and restored afterwards.
 * Invitations flow from InviteContact or TryAddContact into AddContacts, which either invites into
 * the current dialog or opens a new conversation, while InitFormCaptionAndText rebuilds the
 * caption and icon from the current participants.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Zenmevio.Client.Resource;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Utils;
using Zenmevio.Common;
using Microsoft.Win32;
using AvatarLib;
using Zenmevio.Utils;
using Message = WelreTia.Message;


namespace Zenmevio.Client.Pc
{
    public partial class ConversationWindow : BaseConversationWindow
    {
        private int GetRemainningFreeSms()
        {
            // The result is the smaller of the monthly and daily headroom. For example, with
            // monthLimit 100, monthCount 90, dayLimit 20 and dayCount 5, it returns Math.Min(10,
            // 15) = 10. Nothing clamps the result, so a count above its limit gives a negative
            // number.
            var dayCount = CurrentUser.ValueAddedService.Frequencyquota.dayCount.Value;
            var dayLimit = CurrentUser.ValueAddedService.Frequencyquota.dayLimit.Value;
            var monthCount = CurrentUser.ValueAddedService.Frequencyquota.monthCount.Value;
            var monthLimit = CurrentUser.ValueAddedService.Frequencyquota.monthLimit.Value;

            return Math.Min(monthLimit - monthCount, dayLimit - dayCount);
        }

        private void DoAfterSendMessage(string html, Message msg)
        {
            // Emoticon clicks are recorded first, then the input is cleared and the sent message
            // is echoed into the history. Scrolling and refocusing the input come after the
            // append, so they act on the updated history.
            UpdateEmotionClicks();

            _inputChatManager.Text = string.Empty;
            AppendMessage(msg);
            _historyChatManager.ScrollToEnd();
            _inputChatManager.Focus();

            // The raw html, not the Message object, is what gets forwarded when that extra display
            // is required.
            if (NeedSendMessageToUserFetionShow())
            {
                SendMessageToUserFetionShowControl(html);
            }
        }

        private void UpdateEmotionClicks()
        {
            // The update loop and Clear run under the same lock, so code that locks
            // _clickEmoticons cannot add an entry between recording click times and clearing the
            // list. An entry added in that window would otherwise be dropped without its click
            // time being updated.
            lock (_clickEmoticons)
            {
                for (int i = 0; i < _clickEmoticons.Count; ++i)
                {
                    UserCustomEmotionManager.UpdateClickDatetime(_clickEmoticons[i]);
                }

                _clickEmoticons.Clear();
            }
        }

        private void initConversation()
        {
            // Does nothing if the window is disposed or the user is not online; in that case
            // CurrentConversation stays as it was.
            if (IsDisposed)
            {
                return;
            }

            if (CurrentUser.Status != UserAccountStatus.Online)
            {
                return;
            }

            try
            {
                // Work happens only when there is no conversation or it has no dialog. An existing
                // conversation with a dialog is left untouched.
                if (CurrentConversation == null || CurrentConversation.CurrentDialog == null)
                {
                    // An open conversation for the same Uri is reused before anything new is
                    // created, so one Uri does not get two conversations.
                    Conversation c = CurrentUser.ConversationManager.FindConversationByUri(Uri);
                    if (c != null)
                    {
                        CurrentConversation = c;
                        return;
                    }

                    IicUri uri = new IicUri(Uri);

                    // Mobile and AnyType URIs cannot get a conversation here, so the window closes
                    // itself instead of staying open without one.
                    if (uri.Type == IicUriType.Mobile || uri.Type == IicUriType.AnyType)
                    {
                        Close();
                        return;
                    }
                    Contact contact = CurrentUser.ContactList.FindOrCreateContact(Uri, _op);

                    // FindOrCreateContact may still yield null. The window then closes, because
                    // without a contact no conversation can be opened.
                    if (contact != null)
                    {
                        CurrentConversation = CurrentUser.ConversationManager.OpenConversation(Uri, contact);
                    }
                    else
                    {
                        Close();
                    }
                }
            }
            catch (Exception err)
            {
                HandleException(err);
            }
        }

        private void CheckConversaiton()
        {
            // The invitation is sent only when every condition holds: a dialog exists, its status
            // is Inited, it has exactly one participant, and that participant's contact has
            // EnableInvite set. Any other state returns without sending.
            if (CurrentConversation == null || CurrentConversation.CurrentDialog == null)
            {
                return;
            }

            if (CurrentConversation.CurrentDialog.Status != DialogStatus.Inited)
            {
                return;
            }

            if (CurrentConversation.CurrentDialog.Participants.Count != 1)
            {
                return;
            }

            if (CurrentConversation.CurrentDialog.Participants[0].Contact.EnableInvite)
            {
                CurrentConversation.CurrentDialog.AsyncSendInvite();
            }
        }

        private void AppendMessage(Message msg)
        {
            // Once the history control is disposed, messages are dropped without error.
            if (rtfHistory.IsDisposed)
            {
                return;
            }

            // The window flash and receive sound sit in their own try block, so a failure in
            // either still lets the message be written below.
            try
            {
                if (!BeActivated || WindowState == FormWindowState.Minimized)
                {
                    ControlHelper.FlashWindow(this);
                    ConversationManager.PlayMessageReceiveSource();
                }
            }
            catch (Exception err)
            {
                HandleException(err);
            }

            try
            {
                if (CurrentConversation == null || CurrentConversation.CurrentDialog == null)
                {
                    // A conversation is created on demand, so messages arriving before setup still
                    // end up with one; initConversation may also close the window.
                    initConversation();
                }
                using (new Scroll2End(this._historyChatManager, this.historyVScrollBar))
                {
                    this.rtfHistory.HideFocusSelection(true, false);
                    // If the history box had focus, focus moves to the input while text is
                    // inserted and returns to the history box after the trailing CRLF.
                    bool hasFocused = this.rtfHistory.Focused;
                    if (hasFocused)
                    {
                        this.rtfInput.Focus();
                    }
                    // The caret is moved to the end so every insert below lands after the existing
                    // content rather than at the user's selection.
                    this._historyChatManager.SelectionStart = this._historyChatManager.Length;

                    // Only IM and SMS messages go through sender-header grouping. Every other type
                    // is written as a standalone block with indentation 0.
                    if (msg is IMMessage || msg is SMSMessage)
                    {
                        this.AppendIMOrSMSMessage(msg);
                    }
                    else
                    {
                        // The current ProcessURL value is saved so branches that switch it off can
                        // put it back.
                        bool processUrl = _historyChatManager.ProcessURL;
                        if (msg is EnableSystemEmotionMessage)
                        {
                            _historyChatManager.ProcessURL = false;
                            _historyChatManager.SelectionIdent = 0;
                            _historyChatManager.InsertString(rtfHistory.TextLength, msg.Content, SystemEmoticons.PreviewSize, null, false, true);

                            _historyChatManager.ProcessURL = processUrl;
                        }
                        else if (msg is CommonMessage)
                        {
                            _historyChatManager.SelectionIdent = 0;
                            _historyChatManager.InsertString(rtfHistory.TextLength, msg.Content, SystemEmoticons.PreviewSize, null, false, false);
                        }
                        else if (msg is ShareContentMessage)
                        {
                            AppendShareContentMessage(msg as ShareContentMessage);
                        }
                        else if (msg is ParticipantJoinAndLeftMessage)
                        {
                            _historyChatManager.ProcessURL = false;
                            AppendParticipantJoinAndLeftMessage(msg as ParticipantJoinAndLeftMessage);
                            _historyChatManager.ProcessURL = processUrl;
                        }
                        else
                        {
                            _historyChatManager.SelectionIdent = 0;
                            _historyChatManager.AppentString(msg.Content, SystemEmoticons.PreviewSize);
                        }
                        // Non-IM output calls SetNextNewLine on the dialog's message manager. That
                        // manager's IsMessageNewLine is what AppendIMOrSMSMessage consults when
                        // deciding whether to write a sender header.
                        if (this.CurrentConversation != null && this.CurrentConversation.CurrentDialog != null)
                        {
                            this.CurrentConversation.CurrentDialog.MsgManager.SetNextNewLine();
                        }
                    }

                    // Every message, of any type, ends with a CRLF inside the Scroll2End scope.
                    this._historyChatManager.AppendCRLF();
                    if (hasFocused)
                    {
                        this.rtfHistory.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        /// <summary>
        /// 添加手机短信和即时消息:
        /// 如果是新行,则：
        ///     1.添加换行符
        ///     2.添加带格式的消息发送者
        /// 如果不是新行,反之
        /// </summary>

        private void AppendIMOrSMSMessage(Message msg)
        {

            // The new-line decision is stored on the message itself. A continuation gets only the
            // body indentation, while a new line gets the full header. Both paths end with
            // SelectionIdent equal to _richIdentity, so the body is indented either way.
            msg.NewLine = CurrentConversation.CurrentDialog.MsgManager.IsMessageNewLine(msg);
            if (!msg.NewLine)
            {
                _historyChatManager.SelectionIdent = _richIdentity;
            }
            else
            {
                AppendIMOrSMSMessagePrompt(msg);
            }
            // When the tsSetUnifiedFont menu item is checked, history text takes the input box's
            // selection font; otherwise null is passed and the content keeps its own formatting.
            _historyChatManager.InsertString(
                   this.rtfHistory.TextLength, msg.Content,
                   SystemEmoticons.EmoticonSize, tsSetUnifiedFont.Checked ? _inputChatManager.SelectionFont : null, false, true);

        }

        private void AppendIMOrSMSMessagePrompt(Message msg)
        {
            // Headers start at indentation 0. A portrait is added first only in multi-party chats,
            // as ShowMessageSenderPortrait decides.
            _historyChatManager.SelectionIdent = 0;
            if (ShowMessageSenderPortrait)
            {
                AppendMessageSenderPortrait(msg);
            }
            bool processUrl = _historyChatManager.ProcessURL;
            _historyChatManager.ProcessURL = false;
            // The sender name is HTML-encoded before being formatted into MsgSendIMFormat, and
            // ProcessURL is off during this insert and restored right after.
            _historyChatManager.InsertString(rtfHistory.TextLength, string.Format(Zenmevio.Client.Resource.StringTable.Conversation.MsgSendIMFormat, EncodeString(msg.From)), SystemEmoticons.PreviewSize, null, false, true);
            _historyChatManager.ProcessURL = processUrl;
            try
            {
                _historyChatManager.SelectionStart = _historyChatManager.Length;
                // Without a dialog, or when it is not Joined, the message's own MsgTime is shown.
                // In a joined dialog the local clock is used instead, for example "(14:05):".
                if (CurrentConversation == null || CurrentConversation.CurrentDialog == null || CurrentConversation.CurrentDialog.Status != DialogStatus.Joined)
                {
                    _historyChatManager.AppendRichTextPlainString(msg.MsgTime);
                }
                else
                {
                    _historyChatManager.AppendRichTextPlainString(string.Format("({0}):", DateTime.Now.ToString("HH:mm")));
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
            // The timestamp sits in its own try block, so the CRLF and the switch to body
            // indentation still happen if writing it fails.
            this._historyChatManager.AppendCRLF();
            this._historyChatManager.SelectionIdent = this._richIdentity;

        }

        private bool ShowMessageSenderPortrait
        {
            // Portraits appear only when the portrait setting is on and the conversation is
            // multi-party.
            get { return UserConversationSetting.MutiChatPortialVisible && IsMultiConversation; }
        }

        private void AppendMessageSenderPortrait(Message msg)
        {
            AppendMessageSenderPortrait(msg.FromUri);
        }

        private void AppendMessageSenderPortrait(string fromUri)
        {
            // The user's own URI maps to the user's portrait and any other URI maps to its
            // contact's portrait. An unknown sender or a missing portrait means nothing is
            // appended.
            Image img = null;
            if (fromUri == CurrentUser.Uri.Raw)
            {
                img = CurrentUser.PersonalInfo.PortraitSmaller;
            }
            else
            {
                Contact c = CurrentUser.ContactList.FindContact(fromUri);
                if (c != null)
                {
                    img = c.PersonalInfo.PortraitSmaller;
                }
            }
            if (img != null)
            {
                _historyChatManager.AppendImage(img, string.Empty, OleKeyManager.NewKey(), img.Size, ChatEditEventType.ShowImage);
            }
        }

        private void AppendParticipantJoinAndLeftMessage(ParticipantJoinAndLeftMessage msg)
        {
            // Join and leave notices get the sender's portrait regardless of the portrait setting,
            // followed by the text, a separator image and a blank line.
            _historyChatManager.SelectionIdent = 0;
            AppendMessageSenderPortrait(msg);
            _historyChatManager.InsertString(rtfHistory.TextLength, msg.Content, SystemEmoticons.PreviewSize, null, false, true);
            _historyChatManager.AppendCRLF();
            AppendSeparateImage();
            _historyChatManager.AppendCRLF();
        }

        private void AppendShareContentMessage(ShareContentMessage msg)
        {
            // The entry is framed by a separator image above and below. The status icon is
            // Sending.png unless the message is marked failed, in which case it is SendFailed.png.
            _historyChatManager.SelectionIdent = 0;
            AppendSeparateImage();
            _historyChatManager.AppendCRLF();
            _historyChatManager.AppendCRLF();

            Image img = ZenmevioResources.GetImage("Images.Sending.png");
            if (msg.IsFailed)
            {
                img = ZenmevioResources.GetImage("Images.SendFailed.png");
            }
            _historyChatManager.AppendImage(img, string.Empty, OleKeyManager.NewKey(), img.Size, ChatEditEventType.ShowImage);
            _historyChatManager.InsertString(rtfHistory.TextLength, " " + msg.Content, SystemEmoticons.PreviewSize, null, false, false);

            // After a completed download, two system links follow. The first has the
            // containing-folder label and the second shows the file path. Each is inserted at
            // Length - 1, which places it between the two spaces appended just before it.
            if (msg.IsDownloadComplete)
            {
                _historyChatManager.AppendCRLF();
                OleKey keyPath = OleKeyManager.NewKey();
                // The explorer command is carried in the key's Tag. For a FilePath of C:\a\b.txt
                // the Tag becomes explorer arg:/select,"C:\a\b.txt"; the quotes keep paths with
                // spaces intact.
                keyPath.Tag = "explorer arg:/select,\"" + msg.Context.FilePath + "\"";
                _historyChatManager.AppentString("  ");
                _historyChatManager.InsertLink(_historyChatManager.Length - 1, keyPath, "打开文件所在目录", "SYSTEM");
                _historyChatManager.AppentString("  ");
                _historyChatManager.InsertLink(_historyChatManager.Length - 1, OleKeyManager.NewKey(), msg.Context.FilePath, "SYSTEM");
            }

            _historyChatManager.AppendCRLF();
            AppendSeparateImage();
            _historyChatManager.AppendCRLF();
        }

        private void AppendSeparateImage()
        {
            _historyChatManager.AppendImage(_separateImage, string.Empty, OleKeyManager.NewKey(), _separateImage.Size, ChatEditEventType.ShowImage);
        }

        private void AppendBlockStrangersInfo()
        {
            Contact c = CurrentContact;

            // Nothing is shown without a current contact or while the user is offline.
            if (c == null ||
                CurrentUser.Status != UserAccountStatus.Online)
            {
                return;
            }

            // The notice is skipped only when all three parts hold: the contact is not a
            // ChatFriend, it is either not a Stranger or its URI belongs to the type tested here,
            // and RelationStatus is 1. A ChatFriend therefore always gets the notice.
            if (!(c is ChatFriend) &&
                (!(c is Stranger) || c.Uri.Belongs(IicUriType.Fetion)) &&
                c.RelationStatus == 1)
            {
                return;
            }

            // The notice is written with an info icon and no trailing newline, so the optional
            // block link lands on the same line before the CRLF below.
            AppendInfo(Zenmevio.Client.Resource.StringTable.Conversation.msgBlockStrangers, true, false, false);
            // The block link is offered only for a contact not yet blocked and only when
            // EnableGroupXenoConversation is set. Clicking it raises the "BLOCKSTRANGERS" command.
            if (!c.IsBlocked && EnableGroupXenoConversation)
            {
                AppendLink(Zenmevio.Client.Resource.StringTable.Conversation.msgAddBlockLink, "BLOCKSTRANGERS");
            }
            _historyChatManager.AppendCRLF();
        }

        private void AppendInfo(string info)
        {
            // This short form shows the info icon, does not force emotion parsing, and ends with a
            // newline.
            AppendInfo(info, false);
        }

        private void AppendInfo(string info, bool forceParseSystemEmotion)
        {
            AppendInfo(info, true, forceParseSystemEmotion, true);
        }

        private void AppendInfo(string info, bool showInfoIcon, bool forceParseSystemEmotion, bool endWithNewLine)
        {
            // Fills in the shared defaults: a 16×16 icon, 16×16 emotions, 9-point SimSun, and the
            // user's history colour.
            AppendInfo(info, showInfoIcon, forceParseSystemEmotion, endWithNewLine,
                new Size(16, 16), new Font("SimSun", 9.0f), UserConversationSetting.MsgHistoryColor, new Size(16, 16));
        }

        private void AppendInfo(string info, bool showInfoIcon, bool forceParseSystemEmotion, bool endWithNewLine, Size imageSize, Font font, string fontColor, Size emotionSize)
        {
            // The scroll position is read before writing. The view jumps to the end afterwards
            // only if it was already at the end, so a user reading older history is not moved.
            bool alreadyScroText = this.historyVScrollBar.AlreadyScroll2End;
            if (showInfoIcon)
            {
                Image InfoImage = ZenmevioIcons.InfoImage;
                this._historyChatManager.SelectionIdent = 0;
                this._historyChatManager.AppendImage(InfoImage, string.Empty, OleKeyManager.NewKey(), imageSize);
            }
            bool processUrl = this._historyChatManager.ProcessURL;
            this._historyChatManager.ProcessURL = false;
            // The text is wrapped in a font tag carrying the colour. For example, colour C and
            // text T become <font color="C">T</font>, inserted with URL processing off.
            this._historyChatManager.InsertString(this.rtfHistory.TextLength, string.Format("<font color=\"{0}\">{1}</font>", fontColor, info), emotionSize, font, false, forceParseSystemEmotion);
            this._historyChatManager.ProcessURL = processUrl;
            if (endWithNewLine)
            {
                this._historyChatManager.AppendCRLF();
            }
            if (alreadyScroText)
            {
                this._historyChatManager.ScrollToEnd();
            }
        }

        private void AppendLink(string linkText, string linkCommand)
        {
            // The command string, not the visible text, is what identifies the link. Examples in
            // this file are "BLOCKSTRANGERS" and "MOREMESSAGE".
            this._historyChatManager.InsertLink(this._historyChatManager.Length, OleKeyManager.NewKey(), linkText, linkCommand, null, Keys.None, new Font("SimSun", 9f));
        }

        /// <summary>
        /// Show最近的消息记录
        /// </summary>
        private void ShowLastMessages(int count)
        {
            // This flag is true when the user's info is saved but conversation messages are not.
            // In that case the settings link is offered instead of the history link.
            bool userMessageSavedAsSent = UserSetting.SaveMyInfo && (!UserConversationSetting.SaveMessages);
            //显示的前提是 setting中设置为开启， 且本地有消息记录.
            if (!UserConversationSetting.ShowLatestMessages)
            {
                //show the message record entry
                if (userMessageSavedAsSent)
                {
                    AddSetMessageHistoryLink();
                }

                return;
            }

            try
            {
                //暂不支持群聊消息的显示
                if (this.IsMultiConversation) { return; }

                // Messages are loaded for the current contact only. Nothing is shown unless
                // SaveMyInfo is on and the list is non-null.
                IList<InstantMessage> msgList = MessageHistoryManager.LoadRecentMessages<InstantMessage>(this.CurrentContact, count);
                if (msgList != null && UserSetting.SaveMyInfo)
                {
                    // A non-empty list gets a settings or history link, then the messages. An
                    // empty list gets only the settings link, and only when the flag above is set.
                    if (msgList.Count > 0)
                    {
                        if (userMessageSavedAsSent)
                        {
                            AddSetMessageHistoryLink();
                        }
                        else
                        {
                            AddShowRecent100MessageLink();
                        }

                        if (UserConversationSetting.ShowLatestMessages)
                        {
                            ShowRecentMessages(msgList);
                        }
                    }
                    else
                    {
                        if (userMessageSavedAsSent)
                        {
                            AddSetMessageHistoryLink();
                        }
                    }
                }
                // The view scrolls to the end whether or not anything was added, except for
                // multi-party conversations, which return earlier.
                _historyChatManager.ScrollToEnd();
            }
            catch (Exception err)
            {
                HandleException(err);
            }
        }

        private void ShowRecentMessages(IList<InstantMessage> messages)
        {
            // An empty list adds nothing, not even the separator.
            if (messages.Count == 0) { return; }
            // Starting from DateTime.MinValue with an empty sender makes the gap and sender checks
            // pass for the first message that has a sender, so it always gets a header.
            DateTime tempTime = DateTime.MinValue;
            string lastSender = string.Empty;
            bool processUrl = this._historyChatManager.ProcessURL;
            // URL processing stays off for the whole replay and is restored after the loop.
            this._historyChatManager.ProcessURL = false;
            // Messages are written from the last index down to index 0, so messages[Count-1]
            // appears at the top of the history.
            for (int i = messages.Count - 1; i >= 0; i--)
            {
                InstantMessage message = messages[i];
                this._historyChatManager.SelectionIdent = 0;
                if (message.Sender != null)
                {
                    // A header is written when more than NewLineInterval seconds have passed since
                    // the previous message or the sender changed. With an interval of 60, messages
                    // from one sender at 10:00:00 and 10:00:30 share one header, and a third at
                    // 10:02:00 gets a new one.
                    if ((message.Time.Subtract(tempTime).TotalSeconds > UserConversationSetting.NewLineInterval) || (lastSender != message.Sender.InternalID))
                    {
                        this._historyChatManager.InsertString(this.rtfHistory.TextLength, string.Format("<font color=\"{0}\">{1}</font>", UserConversationSetting.MsgHistoryColor, string.Format(Zenmevio.Client.Resource.StringTable.Conversation.MsgSendIMFormat, EncodeString(message.Sender.Name))), SystemEmoticons.PreviewSize, null, false, true);
                        this._historyChatManager.AppendRichTextPlainString(string.Format("({0}):", Message.FormatTime(message.Time)));
                        this._historyChatManager.AppendCRLF();
                    }
                    this._historyChatManager.SelectionIdent = this._richIdentity;
                }
                tempTime = message.Time;
                // A message without a sender gets no header and stays at indentation 0. It also
                // resets lastSender to empty, so the next message that has a sender starts a fresh
                // header.
                lastSender = message.Sender != null ? message.Sender.InternalID : string.Empty;
                // The body is HTML-encoded and coloured with the history colour, so replayed
                // messages look different from live ones.
                this._historyChatManager.InsertString(this.rtfHistory.TextLength, string.Format("<font color=\"{0}\">{1}</font>", UserConversationSetting.MsgHistoryColor, EncodeString(message.Body)), SystemEmoticons.EmoticonSize, null, false, true);
                this._historyChatManager.AppendCRLF();
            }
            this._historyChatManager.ProcessURL = processUrl;
            this._historyChatManager.SelectionIdent = 0;
            // A separator image and a blank line mark where the replayed history ends and the live
            // conversation begins.
            this._historyChatManager.AppendImage(_separateImage, string.Empty, OleKeyManager.NewKey(), _separateImage.Size, ChatEditEventType.ShowImage);
            this._historyChatManager.AppendCRLF();
            this._historyChatManager.AppendCRLF();
            this._historyChatManager.ScrollToEnd();
        }

        private void AddShowRecent100MessageLink()
        {
            try
            {
                // Adds a "MOREMESSAGE" link on its own line, followed by a blank line. Any failure
                // is passed to HandleException and not thrown.
                _historyChatManager.AppendCRLF();
                OleKey link = OleKeyManager.NewKey();
                _historyChatManager.InsertLink(_historyChatManager.Length, link, "查看历史记录", "MOREMESSAGE");
                _historyChatManager.AppendCRLF();
                _historyChatManager.AppendCRLF();
            }
            catch (Exception err)
            {
                HandleException(err);
            }
        }

        /// <summary>
        /// 增加某个联系人至会话
        /// </summary>
        private bool TryAddContact(Contact contact)
        {
            try
            {
                // The window's own contact, looked up by Uri, must be online, not blocked and not
                // a Stranger. If it fails any of these, no one can be added.
                Contact contactTemp = CurrentUser.ContactList.Contacts.FindContact(Uri);
                if (contactTemp != null)
                {
                    if (!contactTemp.Presence.MainPresence.IsOnline() || contactTemp.IsBlocked || contactTemp.Type == ContactType.Stranger)
                    {
                        return false;
                    }
                }

                int maxParticipantCount;
                if (contact.Presence.MainPresence.IsOnline())
                {
                    // The candidate must be online. When it is the window's own contact, the
                    // method reports success without doing anything.
                    if (contact.Uri.Raw == this.Uri)
                    {
                        return true;
                    }

                    if (!contact.EnableMultiIM)
                    {
                        return false;
                    }

                    if (IsXenoConversationWindow)
                    {
                        return false;
                    }

                    // A multi-IM-disabled candidate, a stranger window, or a full dialog each
                    // return false. A true result means AddContacts was called, and AddContacts
                    // may still drop the contact.
                    if (hasMaxParticipants(out maxParticipantCount))
                    {
                        return false;
                    }

                    List<Contact> list = new List<Contact>();
                    list.Add(contact);

                    this.AddContacts(list);
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception err)
            {
                HandleException(err);
                return false;
            }
        }

        private void InviteContact()
        {
            try
            {

                // A one-to-one dialog still in Inited status is given the chance to send its
                // invite before the participant count is checked.
                if (CurrentConversation != null && CurrentConversation.CurrentDialog.Status == DialogStatus.Inited)
                {
                    CheckConversaiton();
                }

                int maxCount;
                if (hasMaxParticipants(out maxCount))
                {
                    UnifiedMessageBox.ShowInfo(this, string.Format("多人会话最多能有{0}个联系人,您不能再选择联系人了!",
                        maxCount));
                    return;
                }

                List<Contact> oldList = new List<Contact>();
                if (CurrentConversation != null)
                {
                    foreach (var m in CurrentConversation.CurrentDialog.Participants)
                    {
                        oldList.Add(m.Contact);
                    }

                    //当是多人会话是，多选1位即可
                    maxCount = maxCount - CurrentConversation.CurrentDialog.Participants.Count - 1;
                }
                else
                {
                    if (!String.IsNullOrEmpty(Uri))
                    {
                        Contact contact = CurrentUser.ContactList.Contacts.FindContact(Uri);
                        if (contact != null)
                        {
                            oldList.Add(contact);
                        }
                    }

                    // Without a conversation, the count is the maximum minus 2; a maximum of 8
                    // allows 6 picks.
                    maxCount = SysConversationSetting.MaxParticipations - 2;
                }
                // The already-present contacts in oldList are passed to the form along with
                // maxCount. Only an OK result leads to AddContacts.
                using (InviteForm form = new InviteForm(_frameworkWnd,
                    string.Format(Zenmevio.Client.Resource.StringTable.Conversation.MsgConversationInvite, maxCount),
                    maxCount, true, true, null, oldList, false, false, false, false))
                {
                    form.Text = Zenmevio.Client.Resource.StringTable.Conversation.MsgSelectContacts;
                    form.SelectType = Zenmevio.Client.SelectContactsType.MultiConversation;
                    form.Location = this.Location;
                    if (form.ShowDialog(this) == DialogResult.OK)
                    {
                        AddContacts(form.SelectedContacts);
                    }
                }
            }
            catch (Exception err)
            {
                HandleException(err);
            }
        }

        private void AddContacts(List<Contact> list)
        {
            try
            {
                if (CurrentConversation != null && CurrentConversation.CurrentDialog != null)
                {
                    // The passed list is changed in place: anyone already in the dialog is removed
                    // while the participants collection is locked.
                    lock (CurrentConversation.CurrentDialog.Participants)
                    {
                        foreach (var m in CurrentConversation.CurrentDialog.Participants)
                        {
                            if (list.Contains(m.Contact))
                            {
                                list.Remove(m.Contact);
                            }
                        }
                    }
                }
                // The loop runs backwards so RemoveAt does not skip the element after each removed
                // one. Contacts without EnableInvite are dropped.
                for (int i = list.Count - 1; i >= 0; --i)
                {
                    if (!list[i].EnableInvite)
                    {
                        list.RemoveAt(i);
                    }
                }
                if (list.Count != 0)
                {
                    // With a live dialog, the remaining contacts are invited into it. Otherwise a
                    // new conversation is opened with the window's own contact placed first, ahead
                    // of the selected contacts.
                    if (CurrentConversation != null && CurrentConversation.CurrentDialog != null)
                    {
                        CurrentConversation.CurrentDialog.AsyncInviteParticipants(list);
                    }
                    else
                    {
                        Contact contact = CurrentUser.ContactList.Contacts.FindContact(Uri);
                        if (contact != null)
                        {
                            list.Insert(0, contact);
                        }

                        this.CurrentConversation = this.CurrentUser.ConversationManager.OpenConversation(null, list);
                    }
                }
            }
            catch (Exception err)
            {
                HandleException(err);
            }
        }

        private bool hasMaxParticipants(out int maxParticipants)
        {
            // The maximum is always written to the out value, even when the result is false. The
            // dialog counts as full at one below the maximum: with MaxParticipations 8, a dialog
            // with 7 participants is full. No conversation means not full.
            maxParticipants = SysConversationSetting.MaxParticipations;
            if (CurrentConversation != null && CurrentConversation.CurrentDialog != null && CurrentConversation.CurrentDialog.Participants.Count >= maxParticipants - 1)
            {
                return true;
            }

            return false;
        }

        private void BlockContact(Contact contact)
        {
            AsyncBizOperation op = new AsyncBizOperation();
            // The block state is toggled. A blacklisted contact is removed by InternalId and any
            // other is added by Uri, both asynchronously; the operation object is not observed
            // here.
            if (contact.IsInBlackList)
            {
                CurrentUser.ContactList.AsyncRemoveFromBlackListV4(contact.InternalId, op);
            }
            else
            {
                CurrentUser.ContactList.AsyncAddToBlackList(contact.Uri, op);
            }
        }

        private void InitFormCaptionAndText()
        {
            if (this.IsDisposed)
            {
                return;
            }

            try
            {
                // The special caption drawer and its display fields are cleared first, so a
                // previous stranger title does not linger after the window's state changes.
                _captionLabel.SpecialCapitalDrawer = null;
                _DisplayName = string.Empty;
                _DisplaySources = string.Empty;
                string nickName;
                if (IsMultiConversation)
                {
                    if (CurrentConversation.CurrentDialog.Participants.Count > 0)
                    {
                        nickName = string.Empty;
                        foreach (var c in CurrentConversation.CurrentDialog.Participants)
                        {
                            // Participant names are joined with commas and the trailing comma is
                            // trimmed, so "A,B," becomes "A,B". With no participants, the title is
                            // left unchanged and only the icon is set.
                            nickName += c.Contact.DisplayName + ",";
                        }

                        //显示群聊名称
                        if (nickName != string.Empty)
                        {
                            nickName = nickName.Substring(0, nickName.Length - 1);
                        }

                        string participantCount = string.Format(Zenmevio.Client.Resource.StringTable.Conversation.MsgParticipantCount, CurrentConversation.CurrentDialog.Participants.Count);

                        Text = String.Format(Zenmevio.Client.Resource.StringTable.Conversation.TitleMulitConversation, nickName, participantCount);
                    }

                    Icon = ZenmevioIcons.Logo;
                }
                else
                {
                    Contact c;
                    if (CurrentConversation != null
                        && CurrentConversation.CurrentDialog != null
                        && CurrentConversation.CurrentDialog.Participants.Count > 0)
                    {
                        // The contact comes from the first dialog participant when there is one;
                        // otherwise it is looked up by the window's Uri.
                        c = CurrentConversation.CurrentDialog.Participants[0].Contact;
                    }
                    else
                    {
                        c = this.CurrentUser.ContactList.FindContact(Uri);
                    }

                    if (c != null)
                    {
                        picContact.Contact = c;
                        try
                        {
                            // Icon.FromHandle does not take ownership of the HICON that GetHicon
                            // creates. The previous handle is therefore freed with DestroyIcon
                            // before a new one replaces it.
                            if (_icon != null)
                            {
                                DestroyIcon(_icon.Handle);
                                _icon = null;
                            }
                            this._iconImage.Image = c.PresenceIcon;
                            Bitmap bitMap = new Bitmap(c.PresenceIcon);
                            _icon = Icon.FromHandle(bitMap.GetHicon());
                            Icon = _icon;
                        }
                        catch (Exception e)
                        {
                            // A failed icon conversion is only logged, and the title is still
                            // built below.
                            ClientLogger.WriteException("将用户状态图标转换为Icon异常", e);
                        }

                        string name = c.DisplayName;
                        // An empty display name falls back to the URI's Sid.
                        if (string.IsNullOrEmpty(name))
                        {
                            name = c.Uri.Sid.ToString();
                        }

                        if (IsXenoConversationWindow)
                        {
                            // The window title combines the source nickname with a stranger label,
                            // which includes the source when one is known. A second pass then
                            // stores the plain nickname and source for CalcTitleText, which the
                            // custom caption drawer uses.
                            string displayXeno = "陌生人";
                            if (CurrentConversation != null
                                && CurrentConversation.CurrentDialog != null
                                && CurrentConversation.CurrentDialog is DialogXeno)
                            {
                                DialogXeno xenoDialog = CurrentConversation.CurrentDialog as DialogXeno;
                                if (!String.IsNullOrEmpty(xenoDialog.SourceNickname)) { name = xenoDialog.SourceNickname; }
                                if (!String.IsNullOrEmpty(xenoDialog.DisplaySource)) { displayXeno = String.Format("陌生人(来自{0})", xenoDialog.DisplaySource); }
                            }
                            Text = String.Format(Zenmevio.Client.Resource.StringTable.Conversation.TitleConversation, name, displayXeno);

                            displayXeno = string.Empty;
                            if (CurrentConversation != null
                                && CurrentConversation.CurrentDialog != null
                                && CurrentConversation.CurrentDialog is DialogXeno)
                            {
                                DialogXeno xenoDialog = CurrentConversation.CurrentDialog as DialogXeno;
                                if (!String.IsNullOrEmpty(xenoDialog.SourceNickname)) { name = xenoDialog.SourceNickname; }
                                if (!String.IsNullOrEmpty(xenoDialog.DisplaySource)) { displayXeno = xenoDialog.DisplaySource; }
                            }
                            _DisplayName = name;
                            _DisplaySources = displayXeno;
                            _captionLabel.SpecialCapitalDrawer = new XFormWndlessLabel.DrawSpecialCapital(CalcTitleText);
                        }
                        else
                        {
                            // A non-stranger title includes the contact's mood phrase when one is
                            // set; otherwise it is just the name.
                            if (!String.IsNullOrEmpty(c.Presence.MoodPhrase))
                            {
                                Text = String.Format(Zenmevio.Client.Resource.StringTable.Conversation.TitleConversation, name, c.Presence.MoodPhrase);
                            }
                            else
                            {
                                Text = name;
                            }
                        }
                        CaptionUserName = name;


                    }
                }
            }
            catch (Exception err)
            {
                HandleException(err);
            }
        }
    }
}
