/*
 * Handles everything the conversation window sends: pictures, shared files, instant messages and
 * SMS, plus starting IVR calls and group SMS, and notices about the remaining free SMS quota. A
 * typed message goes from SendMessage to SendMessageCore, which checks emotions, images and
 * verification first, then sends images and the text by SMS (SendSmsCore) or IM (SendImCore).
 * Pictures larger than 1 MB are turned away from inline sending by checkBeforeSendImage, which can
 * offer to send them through SendFile instead. SendFile checks the dialog, builds an
 * UploadShareContent, registers it in the dialog's ShareContents and starts the upload. Most send
 * paths call initConversation when there is no conversation or dialog, then CheckConversaiton,
 * before touching CurrentConversation.CurrentDialog.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Pc.BizControls;
using WelreTia;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.Utils;
using WelreTia.CustomEmotion;
using Zenmevio.Utils;
using Zenmevio.Common;
using Message = WelreTia.Message;

namespace Zenmevio.Client.Pc
{
    public partial class ConversationWindow : BaseConversationWindow
    {
        /// <summary>
        /// Lets the user pick an image file, then inserts the image into the input box as a
        /// direct-send image. Files over the size limit are handled by checkBeforeSendImage instead
        /// and never reach the input box.
        /// </summary>
        internal void SendImage()
        {
            if (openImageFileDialog.ShowDialog() != DialogResult.OK) return;
            String filePath = openImageFileDialog.FileName;
            // The file name is cleared so the next dialog opens with no selection, while the
            // chosen folder is kept in initialImagePath and InitialDirectory.
            openImageFileDialog.FileName = String.Empty;
            initialImagePath = System.IO.Path.GetDirectoryName(filePath);
            openImageFileDialog.InitialDirectory = initialImagePath;
            if (!File.Exists(filePath)) return;
            try
            {
                // checkBeforeSendImage returns false for any oversize file after it has dealt with
                // the file itself (a notice, or an offer to send it as a file), so this method
                // just stops.
                if (!checkBeforeSendImage(filePath)) return;
                Image img = null;
                if (ImageHelper.IsImageFile(filePath))
                {
                    img = ImageHelper.GetImage(filePath);
                }

                // img is still null both when IsImageFile rejects the file and when GetImage
                // returns nothing, so both cases show the same format-error notice.
                if (img == null)
                {
                    UnifiedMessageBox.ShowInfo(this, "文件格式错误，或者文件不存在。");
                    return;
                }

                _inputChatManager.InsertDirectSendImage(img);
            }
            catch (Exception exp)
            {
                HandleException(exp);
            }
        }

        /// <summary>
        /// Returns true only when the file is at most 1024 * 1024 = 1,048,576 bytes, so a file of
        /// exactly that size passes. A 2 MB file in a multi-person dialog gets a not-supported
        /// notice. In any other dialog the user is asked to confirm, and Yes sends the file through
        /// SendFile. Every oversize case returns false, even after sending as a file, and
        /// exceptions in that branch go to HandleException before the same false. The caller
        /// therefore never also inserts the image inline.
        /// </summary>
        private bool checkBeforeSendImage(String filePath)
        {
            FileInfo fi = new FileInfo(filePath);
            long length = fi.Length;
            if (length > 1024 * 1024)
            {
                try
                {
                    // Creating the conversation here is needed because the multi-conversation test
                    // below reads CurrentDialog.
                    if (CurrentConversation == null || CurrentConversation.CurrentDialog == null)
                    {
                        initConversation();
                    }
                    CheckConversaiton();
                    if (CurrentConversation != null && CurrentConversation.CurrentDialog != null && CurrentConversation.CurrentDialog.IsMultiConversation)
                    {
                        UnifiedMessageBox.ShowInfo(this, StringTable.Conversation.MsgSendImageNotSupport);
                    }
                    else
                    {
                        if (UnifiedMessageBox.ShowConfirmation(this, StringTable.Conversation.MsgSendImageOverSize) == DialogResult.Yes)
                        {
                            SendFile(filePath);
                        }
                    }
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes a failure entry at the end of the history box. The entry holds an info icon, red
        /// text, an optional preview image, more red text and a ReSend link button bound to sc,
        /// followed by a line break and a scroll to the end. A null sc writes nothing.
        /// </summary>
        private void sendImageFailed(UploadShareContent sc)
        {
            if (sc == null) return;
            Image img = null;
            if (!String.IsNullOrEmpty(sc.PreviewImageBase64String))
            {
                // A preview is decoded only when the share content carries a Base64 string;
                // otherwise the entry is written without a picture.
                img = ImageHelper.Base64ToImage(sc.PreviewImageBase64String, 60, 45);
            }
            _historyChatManager.SelectionIdent = 0;
            _historyChatManager.AppendImage(ZenmevioIcons.InfoImage, String.Empty,
                                                OleKeyManager.NewKey(), SystemEmoticons.PreviewSize,
                                                ChatEditEventType.NONE);
            // Inserting at rtfHistory.TextLength puts each piece at the current end of the
            // history, so the pieces appear in the order they are written here.
            _historyChatManager.InsertString(rtfHistory.TextLength,
                String.Format("<font color=\"{0}\">{1}</font>",
                                                ColorTranslator.ToHtml(Color.Red),
                                                "发送图片"),
                                                SystemEmoticons.PreviewSize, null, false, false);

            if (img != null)
            {
                _historyChatManager.AppendImage(img, null,
                                                OleKeyManager.NewKey(), img.Size,
                                                ChatEditEventType.NONE);
            }
            _historyChatManager.InsertString(rtfHistory.TextLength,
                String.Format("<font color=\"{0}\">{1}</font>",
                                                ColorTranslator.ToHtml(Color.Red),
                                                "失败，"),
                                                SystemEmoticons.PreviewSize, null, false, false);
            // The link button carries sc, so whatever handles the ReSend command receives this
            // share content.
            InsertShareContentLinkButton("ReSend", "重新发送", Keys.None, sc);

            _historyChatManager.AppendCRLF();
            _historyChatManager.ScrollToEnd();
        }

        /// <summary>
        /// Sends the image again from the path stored in sc. It first sends the DirectSendImage's
        /// XML as an IM, then calls FindShareContentLinkAndCancel on the old share content, and
        /// finally starts a new upload typed DirectSendImage. Any exception goes to
        /// HandleException.
        /// </summary>
        private void ReSendImage(ShareContent sc)
        {
            if (sc == null) return;
            try
            {
                if (CurrentConversation == null || CurrentConversation.CurrentDialog == null)
                {
                    initConversation();
                }
                CheckConversaiton();
                string filePath = sc.FileName;
                // A fresh DirectSendImage is built from sc.FileName, and the upload below uses its
                // FilePath, not the original path.
                DirectSendImage dsi = new DirectSendImage(_currentUser, filePath);
                String msg = dsi.ToXmlString();
                Message im;
                SendImCore(msg, out im);
                FindShareContentLinkAndCancel(sc);
                SendFile(false, dsi.FilePath, ShareContentFileType.DirectSendImage);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Reacts only to the "OverSize" reason from the input box; other reasons are ignored. The
        /// refused image is saved into the default image folder, which is created first if it is
        /// missing, and the saved file then goes through the same size check as a picked file. The
        /// check's return value is not used because the input box has already refused the image.
        /// </summary>
        private void _inputChatManager_InsertImageFailed(object sender, InsertImageFailedEventArgs e)
        {
            if (e.Reason == "OverSize")
            {
                if (!Directory.Exists(UserSetting.ConversationSetting.DefaultImagePath))
                    Directory.CreateDirectory(UserSetting.ConversationSetting.DefaultImagePath);

                DirectSendImage dsi = new DirectSendImage(_currentUser, e.Image);
                dsi.Save(dsi.FilePath);
                checkBeforeSendImage(dsi.FilePath);
            }
        }

        /// <summary>
        /// The public overloads always pass toMobile false. A null path makes
        /// CreateUploadShareContent open a file dialog.
        /// </summary>
        internal void SendFile()
        {
            SendFile(false, null);
        }

        internal void SendFile(String filePath)
        {
            SendFile(false, filePath);
        }

        /// <summary>
        /// Sends with ShareContentFileType.Unknown; only ReSendImage passes another type.
        /// </summary>
        private void SendFile(bool toMobile, String filePath)
        {
            SendFile(toMobile, filePath, ShareContentFileType.Unknown);
        }
        /// <summary>
        /// Runs the checks in this order: the DynamicGifCtlRegistered gate, conversation setup, the
        /// shrunken-group reopen, the limit and contact checks, and finally file selection and
        /// validation. Only then is the upload registered and started. Exceptions are not shown to
        /// the user; they are logged and recorded through RecordErrorToSoldetia.
        /// </summary>
        private void SendFile(bool toMobile, string filePath, ShareContentFileType fileType)
        {
            try
            {
                // When this flag is false the user only gets a notice to contact the system
                // administrator, and nothing else is tried.
                if (!EnvHelper.DynamicGifCtlRegistered)
                {
                    UnifiedMessageBox.ShowInfo(this,"您现在没法发送共享文件，请与系统管理员联系！");
                    return;
                }
                if (CurrentConversation == null || CurrentConversation.CurrentDialog == null)
                {
                    initConversation();
                }
                CheckConversaiton();
                // A multi-person dialog that has shrunk to one participant and has no shared
                // content yet is closed and reopened as a one-to-one conversation with that
                // contact, and the send is then retried on it. The retry passes only toMobile and
                // filePath, so it goes through the overload that uses ShareContentFileType.Unknown.
                if (CurrentConversation.CurrentDialog.ShareContents.Count == 0 &&
                    CurrentConversation.CurrentDialog.IsMultiConversation && CurrentConversation.CurrentDialog.Participants.Count == 1)
                {
                        Contact ct = CurrentConversation.CurrentDialog.Participants[0].Contact;

                    CurrentConversation.Close();
                    // The short pause comes between closing the old conversation and opening a new
                    // one with the same contact.
                    Thread.Sleep(50);
                    CurrentConversation = CurrentUser.ConversationManager.OpenConversation(ct);
                    SendFile(toMobile, filePath);
                    return;
                }
                // Count and contact limits are checked before CreateUploadShareContent, so a send
                // that would be refused fails before any file dialog opens.
                if (!checkBeforeUpload()) return;
                UploadShareContent uploadShareContent = CreateUploadShareContent(toMobile, filePath, fileType);
                if (uploadShareContent == null) return;
                if (!checkBeforeUpload())
                    return;
                // The operation is attached to the upload so that its errors reach
                // op_ZenmevioError, which shows them in this window.
                AsyncBizOperation operation = new AsyncBizOperation();
                uploadShareContent.BizOperation = operation;
                operation.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);
                // The upload is added to the dialog's ShareContents before it starts, so later
                // checks against ShareContents.Count count it.
                CurrentConversation.CurrentDialog.ShareContents.Add(uploadShareContent, true);
                uploadShareContent.SendFile();
                // The error handler is also removed when the window closes. This keeps a pending
                // upload from calling back into a closed form. op_ZenmevioError removes itself too, so
                // the handler fires at most once per operation.
                this.FormClosed += (sender, e) =>
                {
                    operation.ZenmevioError -= new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);
                };
            }
            catch (Exception ex)
            {
                // Failures are logged and recorded through SoldetiaManager rather than shown to the
                // user.
                ClientLogger.WriteGeneral("发送文件失败", ex.ToString());
                RecordErrorToSoldetia("", "http", "发送文件失败");
            }
        }

        /// <summary>
        /// Builds a single RAA element whose attribute a holds the server time as yyyy-MM-dd
        /// HH:mm:ss, and whose b, c and d hold code, errortype and summary. A failed SendFile, for
        /// example, records an empty b and "http" in c. The string is then handed to
        /// CurrentUser.SoldetiaManager.Record.
        /// </summary>
        private void RecordErrorToSoldetia(string code, string errortype, string summary)
        {
            string xmlString = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>",
                                                WelreTia.User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"),
                                                code,
                                                errortype,
                                                summary);
            CurrentUser.SoldetiaManager.Record(xmlString);
        }

        /// <summary>
        /// Uses &gt;= for the count limit, because one more item is about to be added. With a
        /// maximum of 5 and 5 existing share contents the send is refused; with 4 it is allowed.
        /// For a one-participant dialog it then rejects a blocked contact, a Mobile contact and a
        /// disabled EnableSendFile, in that order. Dialogs with several participants skip those
        /// three checks.
        /// </summary>
        private bool checkBeforeUpload()
        {

            if (CurrentConversation.CurrentDialog.ShareContents.Count >= SystemSetting.FileShareSetting.MaxShareContentCountOnOneDialog)
            {
                UnifiedMessageBox.ShowInfo(this, string.Format(StringTable.Conversation.MsgMaxSendShareContentCount, SystemSetting.FileShareSetting.MaxShareContentCountOnOneDialog));
                return false;
            }
            if (CurrentConversation.CurrentDialog.Participants.Count == 1)
            {
                Contact tempCt = CurrentConversation.CurrentDialog.Participants[0].Contact;
                if (tempCt.IsBlocked)
                {
                    UnifiedMessageBox.ShowInfo(this, StringTable.Conversation.MsgCanNotSendFileToBlockContact);
                    return false;
                }
                else if (tempCt.Type == ContactType.Mobile)
                {
                    UnifiedMessageBox.ShowInfo(this, "不能给手机好友发送文件!");
                    return false;
                }
                else if (!EnableSendFile)
                {
                    UnifiedMessageBox.ShowInfo(this, StringTable.Conversation.MsgCanNotSendFileToThisContact);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Returns a ready UploadShareContent, or null after showing the reason. A null or missing
        /// path opens a file dialog, with a title that depends on toMobile. Cancelling the dialog
        /// returns null. Each rejection after construction closes the upload before returning.
        /// </summary>
        private UploadShareContent CreateUploadShareContent(bool toMobile, string filePath, ShareContentFileType fileType)
        {
            if (filePath == null || !File.Exists(filePath))
            {
                OpenFileDialog ofd = new OpenFileDialog();
                if (toMobile)
                {
                    ofd.Title = StringTable.Conversation.MsgSendFileToMobie;
                }
                else
                {
                    ofd.Title = StringTable.Conversation.MsgSendFileDirect;
                }

                if (ofd.ShowDialog() != DialogResult.OK) return null;
                filePath = ofd.FileName;
            }

            if (!File.Exists(filePath)) return null;
            UploadShareContent uploadShareContent;
            try
            {
                // An IOException from the constructor is reported as the file probably being in
                // use.
                uploadShareContent = new UploadShareContent(filePath, CurrentConversation.CurrentDialog, toMobile) { FileType = fileType };
            }
            catch (IOException)
            {
                UnifiedMessageBox.ShowInfo(this, "请检测此文件是否正在被使用！");
                return null;
            }
            // Empty files are refused.
            if (uploadShareContent.FileSize == 0)
            {
                uploadShareContent.Close();
                UnifiedMessageBox.ShowInfo(this, StringTable.Conversation.MsgCanNotSendBlankFile);
                return null;
            }

            // The setting is treated as a list separated by commas or semicolons, with lnk always
            // appended and everything lowercased. For example "exe;bat" becomes "exe;bat,lnk",
            // which splits to exe, bat and lnk. A file named Setup.EXE yields the extension "exe",
            // which is in the list, so it is refused.
            string forbidenType = SystemSetting.FileShareSetting.ForbiddenShareContentType;
            forbidenType += ",lnk";
            string[] fileTypes = (forbidenType).ToLower().Split(',', ';');

            if (Array.IndexOf(fileTypes, Path.GetExtension(filePath).Replace(".", string.Empty).ToLower()) >= 0)
            {
                uploadShareContent.Close();
                UnifiedMessageBox.ShowInfo(this, StringTable.Conversation.MsgNotSupportFileFormat);
                return null;
            }

            // The offline limit applies only to a one-to-one dialog whose status is Unknown while
            // the contact is offline. The comparison is strict, so a file of exactly
            // MaxSizeWhenOffline bytes passes.
            if (CurrentConversation.CurrentDialog.Participants.Count == 1 && CurrentConversation.CurrentDialog.Status == DialogStatus.Unknown
                && !CurrentConversation.CurrentDialog.Participants[0].Contact.Presence.IsOnline
                && uploadShareContent.FileSize > SystemSetting.FileShareSetting.MaxSizeWhenOffline)
            {
                uploadShareContent.Close();
                UnifiedMessageBox.ShowInfo(this, string.Format(StringTable.Conversation.MsgOfflineSendFileLimit,
                     StringHelper.GetFileSize(SystemSetting.FileShareSetting.MaxSizeWhenOffline, false)));
                return null;
            }
            // Multi-person dialogs have their own size cap, MaxShareContentSize, also compared
            // strictly.
            if (CurrentConversation.CurrentDialog.IsMultiConversation && uploadShareContent.FileSize > SystemSetting.FileShareSetting.MaxShareContentSize)
            {
                uploadShareContent.Close();
                UnifiedMessageBox.ShowInfo(this, string.Format(StringTable.Conversation.MsgSendFileLimit,
                     StringHelper.GetFileSize(SystemSetting.FileShareSetting.MaxShareContentSize)));
                return null;
            }
            return uploadShareContent;
        }
        /// <summary>
        /// Detaches itself from the operation before showing the summary, so the operation's error
        /// can show at most one box.
        /// </summary>
        void op_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            ((AsyncBizOperation)sender).ZenmevioError -= new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);
            UnifiedMessageBox.ShowInfo(this, e.Summary);
        }

        /// <summary>
        /// Starts IVR for the dialog's participants. A single participant passes one URI. With
        /// several participants, all URIs are passed, and the overload with true is chosen when
        /// their count exceeds MaxNumForIVR - 1. For example, with MaxNumForIVR 10, 9 participants
        /// use the plain call and 10 use the other one. With no dialog or no participants, the
        /// window's Uri is used if the contact list contains it.
        /// </summary>
        private void StartIVR()
        {
            try
            {
                if (CurrentConversation != null && CurrentConversation.CurrentDialog != null && CurrentConversation.CurrentDialog.Participants.Count > 0)
                {
                    if (CurrentConversation.CurrentDialog.Participants.Count == 1)
                    {
                        IVRManager.StartIVR(this, new[] { CurrentConversation.CurrentDialog.Participants[0].Contact.Uri.Raw });
                    }
                    else
                    {
                        int maxNum = SystemSetting.IvrSetting.MaxNumForIVR - 1;
                        String[] uris = new string[CurrentConversation.CurrentDialog.Participants.Count];
                        for (int i = 0; i < CurrentConversation.CurrentDialog.Participants.Count; i++)
                        {
                            uris[i] = CurrentConversation.CurrentDialog.Participants[i].Contact.Uri.Raw;
                        }
                        if (uris.Length > maxNum)
                        {
                            IVRManager.StartIVR(this, true, uris);
                        }
                        else
                        {
                            IVRManager.StartIVR(this, uris);
                        }
                    }
                }
                else if (CurrentUser.ContactList.Contacts.FindContact(Uri) != null)
                {
                    IVRManager.StartIVR(this, new[] { Uri });
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Collects the raw URI of every participant and starts a StartImSms conversation with
        /// them. Nothing happens when there is no current conversation.
        /// </summary>
        private void SendMultiSMS()
        {
            try
            {
                List<string> participates = null;
                if (CurrentConversation != null)
                {
                    participates = new List<string>();
                    for (int i = 0; i < CurrentConversation.CurrentDialog.Participants.Count; i++)
                    {
                        participates.Add(CurrentConversation.CurrentDialog.Participants[i].Contact.Uri.Raw);
                    }
                }
                if (participates != null)
                    ConversationManager.StartConversation(this, ConversationOperation.StartImSms, participates.ToArray());
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Decides once, before any checks run, whether the SMS verification window must come up
        /// during this send.
        /// </summary>
        private void SendMessage()
        {
            if (NeedShowSmsValidateWindow())
            {
                SendMessageCore(true);
            }
            else
            {
                SendMessageCore(false);
            }
        }

        /// <summary>
        /// Returns quietly on empty HTML. Next come the emotion limit and image checks, and only
        /// after they pass is the verification window shown, so the user is never asked to verify a
        /// message that would be refused. Custom emotion images are uploaded asynchronously and
        /// direct-send images are sent before the text itself. tsSendSMS then chooses the SMS or IM
        /// path.
        /// </summary>
        private void SendMessageCore(bool needShowValidateWindow)
        {
            try
            {
                string html = _inputChatManager.HTML;
                if (string.IsNullOrEmpty(html))
                {
                    return;
                }
                List<CustomEmotion> ces;
                if (!CheckEmotions(out ces)) return;
                // Clicked custom emoticons that no longer appear in the message are dropped from
                // _clickEmoticons before sending.
                RemoveUnusedClickedCE(ces);

                List<DirectSendImage> dsImages;
                if (!CheckImages(out dsImages))
                {
                    return;
                }
                if (needShowValidateWindow && !ShowSmsValidateWindow(false))
                {
                    return;
                }
                if (CurrentConversation == null || CurrentConversation.CurrentDialog == null)
                {
                    initConversation();
                }
                CheckConversaiton();
                if (ces.Count > 0)
                {
                    UserCustomEmotionManager.AsyncUploadEmotionImages(ces);
                }
                if (dsImages.Count > 0)
                {
                    SendImages(dsImages);
                }
                Message msg;
                if (tsSendSMS.Checked)
                {
                    msg = SendSmsCore(html);
                }
                else
                {
                    // SendImCore may shorten the HTML, so the text it returns is what
                    // DoAfterSendMessage receives.
                    html = SendImCore(html, out msg);
                }
                DoAfterSendMessage(html, msg);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// A linear scan matching on Id; true at the first custom emotion with the same Id.
        /// </summary>
        private bool IsEmoticonUsed(CustomEmoticon ci, List<CustomEmotion> ces)
        {
            for (int i = 0; i < ces.Count; i++)
            {
                if (ci.Id == ces[i].Id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only CustomEmoticon entries missing from ces are removed; other kinds of Emoticon stay.
        /// The removals happen in a second loop so _clickEmoticons is not changed while foreach is
        /// enumerating it. A null list leaves everything as it is.
        /// </summary>
        private void RemoveUnusedClickedCE(List<CustomEmotion> ces)
        {
            if (ces == null)
            {
                return;
            }
            List<CustomEmoticon> cis = new List<CustomEmoticon>();
            foreach (Emoticon item in this._clickEmoticons)
            {
                CustomEmoticon ci = item as CustomEmoticon;
                if (ci != null && !IsEmoticonUsed(ci, ces))
                {
                    cis.Add(ci);
                }
            }
            for (int i = 0; i < cis.Count; i++)
            {
                this._clickEmoticons.Remove(cis[i]);
            }
        }

        /// <summary>
        /// Up to 15 emotions are allowed; 16 or more are refused with a notice. ownerEmotions is
        /// filled by GetTotalEmotion in both cases.
        /// </summary>
        private bool CheckEmotions(out List<CustomEmotion> ownerEmotions)
        {
            int total = _inputChatManager.GetTotalEmotion(out ownerEmotions);
            if (total > 15)
            {
                UnifiedMessageBox.ShowInfo(this, "发送表情的数量不能超过15个！");
                return false;
            }
            return true;
        }

        /// <summary>
        /// All checks apply only when the input contains direct-send images. SMS mode or an offline
        /// contact needs EnableSendFileToMobile, and a known contact also needs EnableSendFile. The
        /// image count plus ShareContentsCount must not exceed the dialog maximum: with a maximum
        /// of 5 and 3 existing, 2 images pass but 3 images (total 6) are refused.
        /// </summary>
        private bool CheckImages(out List<DirectSendImage> directSendImages)
        {
            directSendImages = _inputChatManager.GetDirectSendImages();
            if (directSendImages.Count > 0)
            {
                if (tsSendSMS.Checked || (CurrentContact != null && !MainPresenceHelper.IsOnline(CurrentContact.Presence.MainPresence)))
                {
                    if (!EnableSendFileToMobile)
                    {
                        UnifiedMessageBox.ShowInfo(this, StringTable.Conversation.MsgCanNotSendFileToThisContact);
                        return false;
                    }
                }
                if (CurrentContact != null)
                {
                    if (!CurrentContact.EnableSendFile)
                    {
                        UnifiedMessageBox.ShowInfo(this, StringTable.Conversation.MsgCanNotSendFileToThisContact);
                        return false;
                    }
                }
                if (directSendImages.Count + ShareContentsCount > CurrentUser.Configuration.SystemSetting.FileShareSetting.MaxShareContentCountOnOneDialog)
                {
                    UnifiedMessageBox.ShowInfo(this, string.Format(StringTable.Conversation.MsgMaxSendShareContentCount, CurrentUser.Configuration.SystemSetting.FileShareSetting.MaxShareContentCountOnOneDialog));
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Duplicates are removed from the list before it is sent.
        /// </summary>
        private void SendImages(List<DirectSendImage> directSendImages)
        {
            this._inputChatManager.RemoveDuplicate(directSendImages);
            SendDirectImages(directSendImages);
        }
        /// <summary>
        /// When verification is needed, the operation is built with a dictionary holding the
        /// verification Id and Value and the message text. smsOperation_ZenmevioError expects to
        /// find that dictionary as ContextForUi and uses it to resend. Without verification there
        /// is no dictionary, so a 420 or 421 error cannot resend the text. The method returns null
        /// when an exception occurs.
        /// </summary>
        private Message SendSmsCore(String message)
        {
            Message msg = null;
            try
            {
                AsyncBizOperation operation;
                if (NeedShowSmsValidateWindow())
                {
                    operation = new AsyncBizOperation(new Dictionary<string, string>()
                    {
                        {"id",CurrentUser.VerificationManager.Verification.Id },
                        {"value",CurrentUser.VerificationManager.Verification.Value },
                        {"message",message }
                    });
                }
                else
                {
                    operation = new AsyncBizOperation();
                }
                operation.ZenmevioError += smsOperation_ZenmevioError;
                operation.Successed += new EventHandler(smsOperation_Successed);
                SMSManager.smsType = "force";
                if (CurrentConversation == null || CurrentConversation.CurrentDialog == null)
                {
                    initConversation();
                }
                msg = CurrentConversation.CurrentDialog.AsyncSendSms(message, operation);
            }
            catch (Exception exp)
            {
                HandleException(exp);
            }
            return msg;
        }
        /// <summary>
        /// Keeps the message under MaxLengthOneMessageWithHtmlTag. If the HTML is too long, it is
        /// rebuilt by GetHtmlWithTags with the OBJECT tag list. If that is still too long, only the
        /// encoded plain text is sent. With a limit of 4000, for example, 5000 characters of HTML
        /// reduced to 3500 is sent as HTML, while a reduction to 4200 falls back to text. The
        /// returned string is what was sent; msg stays null if sending threw.
        /// </summary>
        private String SendImCore(String html, out Message msg)
        {
            msg = null;
            try
            {
                if (html.Length >= SysConversationSetting.MaxLengthOneMessageWithHtmlTag)
                {
                    html = _inputChatManager.GetHtmlWithTags(new string[] { "OBJECT" });

                    if (html.Length >= SysConversationSetting.MaxLengthOneMessageWithHtmlTag)
                    {
                        html = EncodeString(_inputChatManager.Text);
                    }
                }
                if (CurrentConversation == null || CurrentConversation.CurrentDialog == null)
                {
                    initConversation();
                }
                msg = CurrentConversation.CurrentDialog.AsyncSendIm(html);
            }
            catch (Exception exp)
            {
                HandleException(exp);
            }
            return html;
        }

        /// <summary>
        /// Does nothing once the window is disposed. Otherwise it may append a quota notice, and
        /// when no free SMS remain (0 or less) it sets the input box's Enabled state from
        /// EnableInput.
        /// </summary>
        void smsOperation_Successed(object sender, EventArgs e)
        {
            if (IsDisposed) return;
            AppendFreeSmsInfo();
            int remaining = GetRemainningFreeSms();
            if (remaining <= 0)
            {
                this.rtfInput.Enabled = EnableInput;
            }
        }
        /// <summary>
        /// The error is marked handled first, even when the window is already disposed. Codes 420
        /// and 421 open the verification window, with validateAgain true for 420 and false for 421.
        /// After OK, the text stored in the operation's dictionary is sent again through
        /// SendSmsCore. Other codes append an error line built from ContextForBiz and the summary.
        /// </summary>
        void smsOperation_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            try
            {
                e.Handled = true;
                if (IsDisposed) return;

                if (e.ErrorCode == 420 || e.ErrorCode == 421)
                {
                    bool validateAgain;
                    if (e.ErrorCode == 420)
                    {
                        validateAgain = true;
                    }
                    else
                    {
                        validateAgain = false;
                    }
                    if (ShowSmsValidateWindow(validateAgain))
                    {
                        AsyncBizOperation operation = sender as AsyncBizOperation;
                        if (operation != null)
                        {
                            Dictionary<string, string> dic = operation.ContextForUi as Dictionary<string, string>;
                            if (dic != null && dic["message"] != null)
                            {
                                SendSmsCore(dic["message"]);
                            }
                        }
                    }
                    return;
                }
                AppendSendMessageError((sender as AsyncBizOperation).ContextForBiz.ToString(), e.Summary);
            }
            catch (Exception exp)
            {
                HandleException(exp);
            }
        }

        /// <summary>
        /// True only in SMS mode, and then only for a lite user or one whose carrier status is
        /// Suspend.
        /// </summary>
        private bool NeedShowSmsValidateWindow()
        {
            if (!tsSendSMS.Checked)
            {
                return false;
            }
            if (CurrentUser.IsLiteUser || CurrentUser.CarrierStatus == CarrierStatus.Suspend)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Clears the previous verification Id, picture, operation and type so the form starts
        /// empty, then sets the retry flag and the texts. The form is shown modally, centred on
        /// this window. SendSmsCore later reads Verification.Id and Value, which the form is
        /// expected to fill, and true is returned only for OK.
        /// </summary>
        private bool ShowSmsValidateWindow(bool validateAgain)
        {
            CurrentUser.VerificationManager.Verification.Id = string.Empty;
            CurrentUser.VerificationManager.Verification.Picture = null;
            CurrentUser.VerificationManager.CertificateOperate = string.Empty;
            CurrentUser.VerificationManager.CertificateType = string.Empty;
            CurrentUser.VerificationManager.ValidateAgain = validateAgain;
            CurrentUser.VerificationManager.ReasonText = GetSmsValidateReasonText();
            CurrentUser.VerificationManager.Tips = getSmsValidateTips();
            Pc.UserAccount.VerificationForm form = new Pc.UserAccount.VerificationForm(_frameworkWnd);
            if (form.ShowDialogCenterOnParent(this) == System.Windows.Forms.DialogResult.OK)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Chooses one of four templates: lite user or suspended user, crossed with whether the day
        /// and month limits are equal. Equal limits use the two-argument form (remaining, monthly
        /// limit); different limits also pass the day limit.
        /// </summary>
        private string GetSmsValidateReasonText()
        {
            int dayLimit = CurrentUser.ValueAddedService.Frequencyquota.dayLimit.Value;
            int monthLimit = CurrentUser.ValueAddedService.Frequencyquota.monthLimit.Value;
            if (CurrentUser.IsLiteUser)
            {
                if (dayLimit == monthLimit)
                {
                    return string.Format(StringTable.FreeSms.MsgVerificationSmsLimit, GetRemainningFreeSms(), monthLimit);
                }
                else
                {
                    return string.Format(StringTable.FreeSms.MsgVerificationSmsLimitToday, GetRemainningFreeSms(), monthLimit, dayLimit);
                }
            }
            else
            {
                if (dayLimit == monthLimit)
                {
                    return string.Format(StringTable.FreeSms.MsgVerificationSuspendUserSms, GetRemainningFreeSms(), monthLimit);
                }
                else
                {
                    return string.Format(StringTable.FreeSms.MsgVerificationSuspendUserSmsToday, GetRemainningFreeSms(), monthLimit, dayLimit);
                }
            }
        }

        /// <summary>
        /// Only lite users get a tip, which is formatted with the bind-mobile URL from server
        /// settings.
        /// </summary>
        private string getSmsValidateTips()
        {
            if (CurrentUser.IsLiteUser)
            {
                return string.Format(StringTable.FreeSms.MsgVerificationLinkBindMobile, CurrentUser.Configuration.SystemSetting.ServerUriSetting.UrlBindMobile);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Shows a quota notice only in a one-to-one dialog in SMS mode, for a lite or suspended
        /// user, and only when 3 or fewer free SMS remain. _freeSmsNumbers stops the same remaining
        /// count from being shown twice in this window. If the remaining count goes 5, 4, 3, 2,
        /// notices appear at 3 and 2, and another send that still leaves 2 adds nothing.
        /// </summary>
        private void AppendFreeSmsInfo()
        {
            try
            {
                if (this.IsMultiConversation) return;
                if (!tsSendSMS.Checked) return;
                if (!CurrentUser.IsLiteUser && CurrentUser.CarrierStatus != CarrierStatus.Suspend) return;

                int freeSmsRemainning = GetRemainningFreeSms();
                if (freeSmsRemainning > 3) return;
                if (_freeSmsNumbers.Contains(freeSmsRemainning))
                {
                    return;
                }
                _freeSmsNumbers.Add(freeSmsRemainning);

                if (CurrentUser.IsLiteUser)
                {
                    AppendLiteUserFreeSmsInfo(freeSmsRemainning);
                }
                else if (CurrentUser.CarrierStatus == CarrierStatus.Suspend)
                {
                    AppendSuspendUserFreeSmsInfo(freeSmsRemainning);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void AppendLiteUserFreeSmsInfo(int freeSmsNumber)
        {
            // The scroll position is read before anything is appended, so the view follows new
            // text only if the user was already at the bottom.
            bool shouldScroll = this.historyVScrollBar.AlreadyScroll2End;
            string info = GetLiteUserSmsInfo(freeSmsNumber);
            this.AppendInfo(info, true, false, false);
            // When the quota is used up and the contact is offline but not a Mobile contact, an
            // offline-message link is offered as well.
            if (freeSmsNumber == 0 && !MainPresenceHelper.IsOnline(CurrentContact.Presence.MainPresence)
                && CurrentContact.Type != ContactType.Mobile)
            {
                AppendInfo(StringTable.FreeSms.MsgYouCan, false, false, false);
                AppendLink(StringTable.FreeSms.LinkTextSendOfflineMessage, "OfflineMessage");
            }
            AppendInfo(StringTable.FreeSms.MsgMoreSms, false, false, false);
            AppendLink(StringTable.FreeSms.LinkTextBindMobile, "BindMobile");
            _historyChatManager.AppendCRLF();
            if (shouldScroll)
            {
                _historyChatManager.ScrollToEnd();
            }
        }

        /// <summary>
        /// Same layout as the lite-user notice, but without the bind-mobile prompt and link.
        /// </summary>
        private void AppendSuspendUserFreeSmsInfo(int freeSmsNumber)
        {
            bool shouldScroll = this.historyVScrollBar.AlreadyScroll2End;
            string info = GetSuspendUserFreeSmsInfo(freeSmsNumber);
            this.AppendInfo(info, true, false, false);
            if (freeSmsNumber == 0 && !MainPresenceHelper.IsOnline(CurrentContact.Presence.MainPresence)
                && CurrentContact.Type != ContactType.Mobile)
            {
                AppendInfo(StringTable.FreeSms.MsgYouCan, false, false, false);
                AppendLink(StringTable.FreeSms.LinkTextSendOfflineMessage, "OfflineMessage");
            }
            _historyChatManager.AppendCRLF();
            if (shouldScroll)
            {
                _historyChatManager.ScrollToEnd();
            }
        }

        /// <summary>
        /// With equal day and month limits, a single-limit message is used, and zero remaining gets
        /// the no-more text with no arguments. Otherwise the "today" variants are used, with the
        /// month and day limits as extra arguments.
        /// </summary>
        private string GetLiteUserSmsInfo(int freeSmsNumber)
        {
            int dayCount = CurrentUser.ValueAddedService.Frequencyquota.dayCount.Value;
            int dayLimit = CurrentUser.ValueAddedService.Frequencyquota.dayLimit.Value;
            int monthLimit = CurrentUser.ValueAddedService.Frequencyquota.monthLimit.Value;
            string info = string.Empty;
            if (dayLimit == monthLimit)
            {
                if (freeSmsNumber == 0)
                {
                    info = StringTable.FreeSms.MsgNoMoreSms;
                }
                else
                {
                    info = string.Format(StringTable.FreeSms.MsgSmsLimit, freeSmsNumber);
                }
            }
            else
            {
                if (freeSmsNumber == 0)
                {
                    info = string.Format(StringTable.FreeSms.MsgNoMoreSmsToday, monthLimit, dayLimit);
                }
                else
                {
                    info = string.Format(StringTable.FreeSms.MsgSmsLimitToday, freeSmsNumber, monthLimit, dayLimit);
                }
            }
            return info;
        }

        /// <summary>
        /// Mirrors GetLiteUserSmsInfo with the suspended-user templates, choosing between them by
        /// the same limit comparison and the same zero check.
        /// </summary>
        private string GetSuspendUserFreeSmsInfo(int freeSmsNumber)
        {
            int dayCount = CurrentUser.ValueAddedService.Frequencyquota.dayCount.Value;
            int dayLimit = CurrentUser.ValueAddedService.Frequencyquota.dayLimit.Value;
            int monthLimit = CurrentUser.ValueAddedService.Frequencyquota.monthLimit.Value;
            string info = string.Empty;
            if (dayLimit == monthLimit)
            {
                if (freeSmsNumber == 0)
                {
                    info = StringTable.FreeSms.MsgSuspendUserNoMoreSms;
                }
                else
                {
                    info = string.Format(StringTable.FreeSms.MsgSuspendUserSmsLimit, freeSmsNumber);
                }
            }
            else
            {
                if (freeSmsNumber == 0)
                {
                    info = string.Format(StringTable.FreeSms.MsgSuspendUserNoMoreSmsToday, monthLimit, dayLimit);
                }
                else
                {
                    info = string.Format(StringTable.FreeSms.MsgSuspendUserSmsLimitToday, freeSmsNumber, monthLimit, dayLimit);
                }
            }
            return info;
        }
    }
}
