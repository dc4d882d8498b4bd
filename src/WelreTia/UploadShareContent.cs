using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using System.Web;
using System.Xml;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;

namespace WelreTia
{
    /// <summary>
    /// A file this user sends in a conversation, through the relay server. Once the chat is set
    /// up, SendFile sends the share-content option (O, K: ShareContent) with the file's id and the
    /// relay modes, then offers it to the peer with an IN whose body is
    /// &lt;action type="share-content"&gt;&lt;transmit type="relay"/&gt;&lt;file size url name id md5 [file-type]/&gt;&lt;/action&gt;;
    /// when the peer accepts, StartTransfer posts the file block by block to the relay upload
    /// address (…?id=&lt;id&gt;&amp;offset=&lt;n&gt;&amp;size=&lt;total&gt;), the peer reads it from the offered
    /// URL with ranges, and a complete IN ends the transfer.
    /// </summary>
    public class UploadShareContent : ShareContent
    {
        private readonly bool _toMobile;
        private int _transferStarted;
        private int _optionSent;

        public UploadShareContent(string filePath, Dialog dialog, bool toMobile)
            : base(filePath, dialog.Owner)
        {
            _toMobile = toMobile;
            CurrentDialog = dialog;
            FileName = Path.GetFileName(filePath);
            FileSize = new FileInfo(filePath).Length;
            Transmittype = ShareContentTransmitType.Relay;
            OtherSideSharedContentOption = new OtherSideOption();
        }

        /// <summary>
        /// True when the file goes to the user's own phone rather than to the peer's client.
        /// </summary>
        public bool ToMobile
        {
            get { return _toMobile; }
        }

        private string RelayUploadUri
        {
            get { return Owner.Configuration.SystemSetting.FileShareSetting.RelayUploadUri; }
        }

        /// <summary>
        /// Offers the file to the peer. Without a relay address the transfer fails at once. While
        /// the chat is being set up the offer waits, as the messages typed meanwhile do
        /// (Dialog.InnerSendIm), until the dialog leaves Inviting.
        /// </summary>
        public void SendFile()
        {
            if (string.IsNullOrEmpty(RelayUploadUri))
            {
                CancelAndRaiseFailed(string.Format("{0}发送失败！", FileName));
                return;
            }
            // The downloader appends a tick count to the URL, so it ends with "&t=".
            DownLoadUrl = string.Format("{0}{1}id={2}&t=", RelayUploadUri, RelayUploadUri.IndexOf('?') >= 0 ? "&" : "?", Id);
            CurrentDialog.StatusChangeForcibly += SendOptionWhenNotInviting;
            SendOptionWhenNotInviting(CurrentDialog, null);
        }

        private void SendOptionWhenNotInviting(object sender, DialogStatusChangeEventArgs e)
        {
            if (CurrentDialog.Status == DialogStatus.Inviting || Interlocked.Exchange(ref _optionSent, 1) == 1)
            {
                return;
            }
            CurrentDialog.StatusChangeForcibly -= SendOptionWhenNotInviting;
            SendOption();
        }

        /// <summary>
        /// The share-content option that the receiver reads first (Dialog.DoReceiveShareContentOption
        /// keeps it as the offer's OtherSideSharedContentOption): the file's id and the modes this
        /// sender serves, the relay's. The offer follows once the option is answered.
        /// </summary>
        private void SendOption()
        {
            SipRequest req = CurrentDialog.InnerCreateSipRequest("O", CurrentDialog.CallId, CurrentDialog.NextCSeq);
            if (!string.IsNullOrEmpty(CurrentDialog.To))
            {
                req.Message.AddHeader(new SipcToHeader(CurrentDialog.To));
            }
            req.Message.AddHeader(new SipcSupportedHeader("ShareContent"));
            StringWriter writer = new StringWriter();
            Zenmevio.Utils.XmlHelper.CreateXmlWriterForSipMessage(writer, null, delegate(XmlWriter w, object context)
            {
                w.WriteAttributeString("id", Id);
                w.WriteStartElement("caps");
                w.WriteAttributeString("modes", ShareContent.GetTransmitType(ShareContentTransmitType.Relay) + ";relayv2");
                w.WriteAttributeString("max-size", (Owner.Configuration.SystemSetting.FileShareSetting.MaxRelaySize / 1024).ToString());
                w.WriteEndElement();
            }, "share-content");
            req.Message.Body = writer.ToString();
            req.FinalResponseReceived += delegate(object sender, SipResponseReceivedEventArgs e)
            {
                if (!e.Response.IsOK)
                {
                    CancelAndRaiseFailed(string.Format("{0}发送失败！", FileName));
                    return;
                }
                SendOffer(false);
            };
            CurrentDialog.SendSipMessage(req);
        }

        private void SendOffer(bool p2pToRelay)
        {
            string md5 = FileMd5();
            SipRequest req = CurrentDialog.InnerCreateSipRequest("IN", CurrentDialog.CallId, CurrentDialog.NextCSeq);
            if (!string.IsNullOrEmpty(CurrentDialog.To))
            {
                req.Message.AddHeader(new SipcToHeader(CurrentDialog.To));
            }
            StringWriter writer = new StringWriter();
            Zenmevio.Utils.XmlHelper.CreateXmlWriterForSipMessage(writer, null, delegate(XmlWriter w, object context)
            {
                w.WriteAttributeString("type", "share-content");
                w.WriteStartElement("transmit");
                w.WriteAttributeString("type", ShareContent.GetTransmitType(Transmittype));
                w.WriteEndElement();
                w.WriteStartElement("file");
                w.WriteAttributeString("size", FileSize.ToString());
                w.WriteAttributeString("url", DownLoadUrl);
                w.WriteAttributeString("name", FileName);
                w.WriteAttributeString("id", Id);
                w.WriteAttributeString("md5", md5);
                if (FileType == ShareContentFileType.DirectSendImage)
                {
                    w.WriteAttributeString("file-type", "direct-send-image");
                }
                if (p2pToRelay)
                {
                    w.WriteAttributeString("p2ptorelay", "1");
                }
                w.WriteEndElement();
            }, "action");
            req.Message.Body = writer.ToString();
            req.FinalResponseReceived += delegate(object sender, SipResponseReceivedEventArgs e)
            {
                if (!e.Response.IsOK)
                {
                    CancelAndRaiseFailed(string.Format("{0}发送失败！", FileName));
                }
            };
            CurrentDialog.SendSipMessage(req);
        }

        /// <summary>
        /// The peer accepted: the file is uploaded on a worker thread, from the size the peer
        /// already has.
        /// </summary>
        public void StartTransfer()
        {
            if (Interlocked.Exchange(ref _transferStarted, 1) == 1)
            {
                return;
            }
            Start = true;
            SaveShareContentHistory();
            ThreadPool.QueueUserWorkItem(delegate { Upload(); });
        }

        private void Upload()
        {
            try
            {
                int blockSize = Math.Max(1, EveryBlockSize);
                byte[] buffer = new byte[blockSize];
                using (FileStream fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    long offset = Math.Max(0, Math.Min(LastTimeCompleteSize, FileSize));
                    fs.Seek(offset, SeekOrigin.Begin);
                    do
                    {
                        if (IsCancel || IsClosed)
                        {
                            return;
                        }
                        int read = fs.Read(buffer, 0, buffer.Length);
                        string url = string.Format("{0}{1}id={2}&offset={3}&size={4}", RelayUploadUri,
                            RelayUploadUri.IndexOf('?') >= 0 ? "&" : "?", Id, offset, FileSize);
                        HttpWebRequest request = ConnectionFactory.CreateHttpWebRequest(url, Owner, true, true);
                        request.ContentType = "application/octet-stream";
                        request.Headers.Add("Pragma", SessionId);
                        request.ContentLength = read;
                        using (Stream s = request.GetRequestStream())
                        {
                            s.Write(buffer, 0, read);
                        }
                        using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                        {
                            response.Close();
                        }
                        offset += read;
                        if (FileSize > 0)
                        {
                            FinishPercent = (float)offset / FileSize;
                            RaiseShareContentProgress(new ShareContentProcessEventArgs(FinishPercent));
                        }
                    }
                    while (fs.Position < FileSize);
                }
                IsCompleted = true;
                AsyncSendCompleteInfo();
                RaiseShareContentComplete();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                CancelAndRaiseFailed(string.Format("{0}发送失败！", FileName));
            }
        }

        /// <summary>
        /// The peer could not reach this client directly: the file goes through the relay and is
        /// offered again with p2ptorelay="1".
        /// </summary>
        public void ConvertP2pToRelay()
        {
            Transmittype = ShareContentTransmitType.Relay;
            if (string.IsNullOrEmpty(RelayUploadUri))
            {
                CancelAndRaiseFailed(string.Format("{0}发送失败！", FileName));
                return;
            }
            Interlocked.Exchange(ref _transferStarted, 0);
            DownLoadUrl = string.Format("{0}{1}id={2}&t=", RelayUploadUri, RelayUploadUri.IndexOf('?') >= 0 ? "&" : "?", Id);
            SendOffer(true);
        }

        /// <summary>
        /// Records the sent file in the history once.
        /// </summary>
        internal void SaveShareContentHistory()
        {
            try
            {
                if (CurrentDialog == null || HasSavedToHistory)
                {
                    return;
                }
                ShareContentMessage message = new ShareContentMessage(CurrentDialog,
                    "您发送了{0}", Owner.Nickname, Owner.Uri.Raw, false);
                message.Time = User.ServerTime;
                message.MessageType = MessageType.ImFile;
                message.Extend = FilePath;
                message.SaveMessage();
                HasSavedToHistory = true;
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private string FileMd5()
        {
            try
            {
                using (MD5 md5 = MD5.Create())
                using (FileStream fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    return BitConverter.ToString(md5.ComputeHash(fs)).Replace("-", string.Empty);
                }
            }
            catch (IOException)
            {
                return string.Empty;
            }
        }
    }
}
