/*
 * Downloads an update file and checks it against the expected MD5 hash held by the UpdateInfo
 * passed to the constructor. StartAutoDownload waits, downloads through its own Downloader, and on
 * a hash mismatch deletes the file and downloads once more. A second mismatch or any exception is
 * logged and yields false. CheckHashValid hashes the file on disk and compares the result as hex
 * text.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    internal class AutoUpdate
    {
        private UpdateInfo updateInfo;

        private Downloader autoDownloader = new Downloader();

        public AutoUpdate(UpdateInfo updateInfo)
        {
            this.updateInfo = updateInfo;
        }

        public bool StartAutoDownload(string url, string path)
        {
          
            try
            {
                // Blocks the calling thread for 120000 ms (two minutes) before the first download
                // starts.
                System.Threading.Thread.Sleep(120000);
                autoDownloader.Download(url, path);
                // At most two attempts are made: the first mismatch deletes the file and retries,
                // the second gives up.
                if (!CheckHashValid(updateInfo.HashCode, path))
                {
                    if (System.IO.File.Exists(path))
                    {
                        System.IO.File.Delete(path);
                    }
                    autoDownloader.Download(url, path);
                    if (!CheckHashValid(updateInfo.HashCode, path))
                    {
                        if (System.IO.File.Exists(path))
                        {
                            System.IO.File.Delete(path);
                        }
                        Zenmevio.Client.Utils.ClientLogger.WriteGeneral("下载更新失败", "更新文件校验失败", 20);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the sleep, either download, a delete or the hashing ends up
                // here and returns false.
                Zenmevio.Client.Utils.ClientLogger.WriteGeneral("下载更新失败", ex.ToString(), 20);
                return false;
            }
            return true;

        }

        private bool CheckHashValid(string updateHashCode, string path)
        {
            if (string.IsNullOrEmpty(updateHashCode))
            {
                //表示验证码为空的情况下不进行验证。
                return true;
            }
            byte[] result = null;
            using (System.IO.FileStream fs = new FileStream(path, FileMode.Open))
            {
                System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                result = md5.ComputeHash(fs);
            }
            if (result != null)
            {

                StringBuilder sBuilder = new StringBuilder();

                for (int i = 0; i < result.Length; i++)
                {
                    // Each byte becomes two lowercase hex digits, so byte 0x0A gives "0a" and a
                    // 16-byte MD5 gives 32 characters.
                    sBuilder.Append(result[i].ToString("x2"));
                }


                // The comparison is case-sensitive, so the expected hash must be lowercase hex to
                // match.
                if (sBuilder.ToString() != updateHashCode)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
