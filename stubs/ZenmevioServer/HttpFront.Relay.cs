// ZenmevioServer, a local stand-in for the navigator, sign-in and SIPC servers, for tests and tries.
// The relay of shared files: the address the client uploads a file to (the navigator's
// relay-upload-share-content, FileShareSetting.RelayUploadUri), and the files a user sends to his
// own phone (offered in Session.Relay.cs), kept under RelayDir; the phone is told of a whole file
// by a WAP push, recorded as the server's SMS.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Security.Cryptography;

namespace ZenmevioServer
{
    /// <summary>A file offered to the relay: who sends it, its name, size and MD5, and where it is kept.</summary>
    public class RelayFile
    {
        public Account Owner;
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
        /// POST upload.aspx?id=&amp;offset=&amp;size= (UploadShareContent.Upload): a block of a file
        /// offered to the relay, from its sender (ssic cookie), written at its offset; the last
        /// block makes the file whole, checked against the offered MD5.
        /// </summary>
        private HttpAnswer RelayUpload(string method, NameValueCollection query, string cookie, byte[] block)
        {
            Account account;
            lock (_ssicTokens)
            {
                _ssicTokens.TryGetValue(cookie ?? string.Empty, out account);
            }
            RelayFile file;
            lock (RelayFiles)
            {
                RelayFiles.TryGetValue(query["id"] ?? string.Empty, out file);
            }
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
        /// The sender's complete (or cancel) for a file to his phone: a whole file with the
        /// offered MD5 is pushed to his phone (WAP push with the download address); a cancelled
        /// one is dropped.
        /// </summary>
        internal void EndRelay(Account owner, string id, string action)
        {
            RelayFile file;
            lock (RelayFiles)
            {
                if (!RelayFiles.TryGetValue(id ?? string.Empty, out file) || file.Owner != owner)
                {
                    return;
                }
                RelayFiles.Remove(id);
            }
            lock (file)
            {
                if (action == "complete" && file.Received == file.Size && RelayMd5(file.Path) == file.Md5)
                {
                    RecordSms(new SmsRecord { FromSid = owner.Sid, To = owner.MobileNo, Event = "WapPush", Text = file.Name + " (" + file.Size + " bytes) " + file.Url });
                    return;
                }
                Log("relay: " + file.Name + " from " + owner.Sid + " ended (" + action + ") with " + file.Received + " of " + file.Size + " bytes");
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
