// ZenmevioServer, a local stand-in for the navigator, sign-in and SIPC servers, for tests and tries.
// The relay of shared files: the address the client uploads a file to (the navigator's
// relay-upload-share-content, FileShareSetting.RelayUploadUri) and its buddy downloads it from,
// the files offered to a buddy (in a chat) or to one's own phone (Session.Relay.cs), kept under
// RelayDir; the phone is told of a whole file by a WAP push, recorded as the server's SMS.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Xml;

namespace ZenmevioServer
{
    /// <summary>A file offered to the relay: who sends it to whom (none: his phone), its name, size and MD5, and where it is kept.</summary>
    public class RelayFile
    {
        public Account Owner;
        public Account To;
        public string Id;
        public string Name;
        public long Size;
        public string Md5;
        public string Url;
        public string Path;
        public long Received;
    }

    public partial class Server
    {
        /// <summary>Where the relay keeps the files uploaded to it, one file an id.</summary>
        public string RelayDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "relay");

        /// <summary>The files offered to the relay, by their share-content id.</summary>
        internal readonly Dictionary<string, RelayFile> RelayFiles = new Dictionary<string, RelayFile>();

        /// <summary>The navigator's http-applications item of the relay upload address.</summary>
        private static string RelayHttpApplications(string http)
        {
            return "<relay-upload-share-content>" + http + "/relay/upload.aspx</relay-upload-share-content>";
        }

        /// <summary>
        /// An IN from one user to another (or to himself): an offer (action type="share-content"
        /// with its file) is kept, and returned; a cancel or complete about a kept file ends it
        /// (EndRelay). In a multi-person chat the offer's addressee is the first other member.
        /// </summary>
        internal RelayFile RelayInfo(Account from, Account to, string body)
        {
            if (to == null || string.IsNullOrEmpty(body) || body.IndexOf("share-content") < 0)
            {
                return null;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(body);
            XmlElement root = doc.DocumentElement;
            XmlElement file = root.SelectSingleNode("file") as XmlElement;
            if (file == null)
            {
                return null;
            }
            if (root.Name == "share-content")
            {
                EndRelay(from, file.GetAttribute("id"), root.GetAttribute("action"));
                return null;
            }
            long size;
            long.TryParse(file.GetAttribute("size"), out size);
            RelayFile relay = new RelayFile
            {
                Owner = from,
                To = to == from ? null : to,
                Id = file.GetAttribute("id"),
                Name = file.GetAttribute("name"),
                Size = size,
                Md5 = file.GetAttribute("md5"),
                Url = file.GetAttribute("url"),
                Path = Path.Combine(RelayDir, Path.GetFileName(file.GetAttribute("id") + "-" + file.GetAttribute("name")))
            };
            lock (RelayFiles)
            {
                RelayFiles[relay.Id] = relay;
            }
            Log("relay: " + from.Sid + " sends " + relay.Name + " (" + size + " bytes) to " + (to == from ? "his phone " + from.MobileNo : to.Sid));
            return relay;
        }

        /// <summary>
        /// The file offered to the relay under the query's id, and the signed-in user of the ssic
        /// cookie; null where none.
        /// </summary>
        private RelayFile FindRelayFile(NameValueCollection query, string cookie, out Account account)
        {
            lock (_ssicTokens)
            {
                _ssicTokens.TryGetValue(cookie ?? string.Empty, out account);
            }
            RelayFile file;
            lock (RelayFiles)
            {
                RelayFiles.TryGetValue(query["id"] ?? string.Empty, out file);
            }
            return file;
        }

        /// <summary>
        /// POST upload.aspx?id=&amp;offset=&amp;size= (UploadShareContent.Upload): a block of a file
        /// offered to the relay, from its sender (ssic cookie), written at its offset; the last
        /// block makes the file whole, checked against the offered MD5.
        /// </summary>
        private HttpAnswer RelayUpload(string method, NameValueCollection query, string cookie, byte[] block)
        {
            Account account;
            RelayFile file = FindRelayFile(query, cookie, out account);
            long offset, size;
            if (method != "POST" || file == null)
            {
                return Results(404, "Not Found");
            }
            if (account != file.Owner)
            {
                return Results(403, "Forbidden");
            }
            if (!long.TryParse(query["offset"], out offset) || !long.TryParse(query["size"], out size)
                || size != file.Size || offset < 0 || offset > file.Received || offset + block.Length > size)
            {
                return Results(400, "Bad Request");
            }
            lock (file)
            {
                Directory.CreateDirectory(RelayDir);
                using (FileStream fs = new FileStream(file.Path, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    fs.Seek(offset, SeekOrigin.Begin);
                    fs.Write(block, 0, block.Length);
                }
                file.Received = Math.Max(file.Received, offset + block.Length);
                if (file.Received == file.Size)
                {
                    Log("relay: " + file.Name + " (" + file.Size + " bytes, MD5 " + (RelayMd5(file.Path) == file.Md5 ? "as offered" : "NOT as offered")
                        + ") from " + file.Owner.Sid + " kept at " + file.Path);
                }
            }
            return new HttpAnswer(200, "OK", string.Empty);
        }

        /// <summary>
        /// GET upload.aspx?id= with a Range (DownLoadShareContent.DownloadFileInThread): the asked
        /// bytes of a file offered to a buddy, for a signed-in user (ssic cookie). The receiver
        /// asks as soon as his accept is answered, while the sender may still be uploading: the
        /// answer waits for the bytes to be uploaded, and is 503 (the reader waits and asks
        /// again) when they are not there after 20 s; 404 for a file no longer offered.
        /// </summary>
        private HttpAnswer RelayDownload(NameValueCollection query, string cookie, string range)
        {
            Account account;
            RelayFile file = FindRelayFile(query, cookie, out account);
            if (file == null || file.To == null)
            {
                return Results(404, "Not Found");
            }
            if (account == null)
            {
                return Results(401, "Unauthorized");
            }
            long from = 0, to = file.Size - 1;
            string[] bytes = (range ?? string.Empty).Replace("bytes=", string.Empty).Split('-');
            if (range != null && (bytes.Length != 2 || !long.TryParse(bytes[0], out from) || !long.TryParse(bytes[1], out to) || from > to || to >= file.Size))
            {
                return Results(416, "Requested Range Not Satisfiable");
            }
            for (int i = 0; i < 200 && file.Received <= to; i++)
            {
                Thread.Sleep(100);
            }
            byte[] data = new byte[to - from + 1];
            lock (file)
            {
                if (file.Received <= to || !File.Exists(file.Path))
                {
                    return Results(503, "Service Unavailable");
                }
                using (FileStream fs = new FileStream(file.Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    fs.Seek(from, SeekOrigin.Begin);
                    for (int n = 0, read; n < data.Length; n += read)
                    {
                        read = fs.Read(data, n, data.Length - n);
                    }
                }
            }
            if (to == file.Size - 1)
            {
                Log("relay: " + file.Name + " (" + file.Size + " bytes) from " + file.Owner.Sid + " served to " + account.Sid + " up to its end");
            }
            return new HttpAnswer(206, "Partial Content", null) { Data = data, ContentRange = "bytes " + from + "-" + to + "/" + file.Size };
        }

        /// <summary>
        /// The complete or cancel for a file: the sender's complete of a whole file with the
        /// offered MD5 pushes it to his phone (WAP push with the download address), or leaves it
        /// to his buddy's download; a cancel, his or his buddy's, drops it.
        /// </summary>
        internal void EndRelay(Account sender, string id, string action)
        {
            RelayFile file;
            lock (RelayFiles)
            {
                if (!RelayFiles.TryGetValue(id ?? string.Empty, out file) || (file.Owner != sender && file.To != sender) || (action != "complete" && action != "cancel"))
                {
                    return;
                }
                if (file.To == null || action == "cancel")
                {
                    RelayFiles.Remove(id);
                }
            }
            lock (file)
            {
                if (action == "complete" && file.Received == file.Size && RelayMd5(file.Path) == file.Md5)
                {
                    if (file.To == null)
                    {
                        RecordSms(new SmsRecord { FromSid = sender.Sid, To = sender.MobileNo, Event = "WapPush", Text = file.Name + " (" + file.Size + " bytes) " + file.Url });
                    }
                    return;
                }
                Log("relay: " + file.Name + " from " + file.Owner.Sid + " ended (" + action + " from " + sender.Sid + ") with " + file.Received + " of " + file.Size + " bytes");
                File.Delete(file.Path);
            }
        }

        private static string RelayMd5(string path)
        {
            if (!File.Exists(path))
            {
                return string.Empty;
            }
            using (MD5 md5 = MD5.Create())
            using (FileStream fs = File.OpenRead(path))
            {
                return BitConverter.ToString(md5.ComputeHash(fs)).Replace("-", string.Empty);
            }
        }
    }
}
