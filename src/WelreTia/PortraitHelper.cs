/*
 * Supplies portrait images for the owner and its contacts and keeps them in step with a
 * server-side CRC. GetPortrait returns a stored image or a built-in default, and queues a download
 * when the stored hash no longer matches the CRC. BeginDownload then starts one pool worker,
 * flagged by _isDownloading, which drains the priority queue over HTTP, saves each image and
 * pushes it to its PersonalInfo. Uploads run on a pool thread, post a JPEG, adopt the CRC the
 * server returns and queue the owner's own portrait at priority 100. Failures are logged and
 * recorded through RecordErrorToSoldetia.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;

using Zenmevio.Client.Base;
using Zenmevio.Common;
using Zenmevio.Client.Resource;
using Zenmevio.Utils;
using Zenmevio.Client.Data;
using Zenmevio.Client.Utils;

namespace WelreTia
{
    public class PortraitHelper
    {
        private PortraitQueue _queue;
        private User _owner;
        /// <summary>
        /// Set by BeginDownload and cleared when the worker leaves its loop; while it is set, no
        /// second worker is queued.
        /// </summary>
        private bool _isDownloading;

        public PortraitHelper(User owner)
        {
            _queue = new PortraitQueue();

            _owner = owner;
        }

        internal static bool IsCrcEmpty(string crc)
        {
            // A null, empty or "0" CRC means the person has no portrait, so GetPortrait queues
            // nothing for it.
            return
                string.IsNullOrEmpty(crc)
                ||
                string.Equals(crc, "0");
        }

        public void StopDownload()
        {
            try
            {
                // Clearing under the queue lock makes the worker's next Dequeue return null, which
                // ends its loop; any exception here is swallowed.
                lock (_queue.SyncObj)
                {
                    _queue.Clear();
                }
            }
            catch { }
        }

        public void BeginDownload()
        {
            // Nothing starts without a credential, while a worker is already draining the queue,
            // or when there is nothing to fetch.
            if (string.IsNullOrEmpty(_owner.SsiCredential) || _isDownloading || _queue.Count == 0)
            {
                return;
            }

            _isDownloading = true;
            ThreadPool.QueueUserWorkItem(new WaitCallback(downloadPortrait), 0);
        }

        private void downloadPortrait(object data)
        {
            try
            {
                // Pool threads are reused and a thread's name can be set only once, so the name is
                // assigned only when none exists yet.
                if (string.IsNullOrEmpty(Thread.CurrentThread.Name))
                {
                    Thread.CurrentThread.Name = "Zenmevio.Client.Pc.DownloadPortrait";
                }

                while (true)
                {
                    PortraitQueueItem o;
                    lock (_queue.SyncObj)
                    {
                        // Only the dequeue is locked; the HTTP work runs outside the lock, so
                        // other threads can keep enqueuing meanwhile.
                        o = _queue.Dequeue();
                        if (o == null) break;
                    }

                    // If the credential disappears mid-run, the remaining items are dropped; the
                    // outer finally still clears the running flag.
                    if (string.IsNullOrEmpty(_owner.SsiCredential))
                    {
                        _queue.Clear();
                        return;
                    }

                    HttpWebRequest req = null;
                    HttpWebResponse resp = null;
                    string uri = string.Empty;

                    try
                    {
                        // The query carries the person's raw URI, a fixed Size of 120 and the
                        // URL-encoded credential of the owner.
                        uri = string.Format("{0}?Uri={1}&Size={2}&c={3}",
                            _owner.Configuration.SystemSetting.PortraitSetting.UriDownloadPortrait, 
                            o.Uri.Raw, 120, _owner.SsicUrlEncoded);
                        req = ConnectionFactory.CreateHttpWebRequest(uri, _owner, false, false);
                        req.Accept = "image/pjpeg;image/jpeg;image/bmp;image/x-windows-bmp;image/png;image/gif";
                        req.ContentLength = 0;

                        Image img = null;
                        // The image is decoded from a copy of the response that it keeps: a GDI+
                        // image needs its stream for its lifetime, and the response is closed here.
                        using (resp = (HttpWebResponse)req.GetResponse())
                        {
                            if (resp.StatusCode == HttpStatusCode.OK)
                            {
                                MemoryStream ms = new MemoryStream();
                                resp.GetResponseStream().CopyTo(ms);
                                img = Image.FromStream(ms);
                            }
                            resp.Close();
                        }

                        if (img != null)
                        {
                            // The image is stored with the hash of the current CRC string, the
                            // same value GetPortrait compares with the stored hash to decide
                            // whether to download again.
                            _owner.PersistentManager.SavePortrait(o.Uri, img, o.PersonalInfo.PortraitCrc.GetHashCode());
                            o.PersonalInfo.SetPortrait(img, o.PersonalInfo.PortraitCrc);
                        }
                    }
                    catch (WebException ex)
                    {
                        HttpWebResponse errorResponse = ex.Response as HttpWebResponse;
                        // A 404 means the server has no portrait for this URI and is logged with
                        // the URI and CRC at the default level; other web errors are logged at
                        // level 10.
                        if (errorResponse != null && errorResponse.StatusCode == HttpStatusCode.NotFound)
                        {
                            ClientLogger.WriteBizOperation("下载头像",
                                string.Format("不存在,uri={0},crc={1}",
                                    o.Uri.Raw, o.PersonalInfo.PortraitCrc));
                        }
                        else
                        {
                            ClientLogger.WriteBizOperation("下载头像", ex.ToString(), 10);
                        }

                        // Both kinds of web failure are also recorded, with the status code when a
                        // response exists.
                        RecordErrorToSoldetia(errorResponse, "下载头像发生错误");

                        if (errorResponse != null)
                        {
                            errorResponse.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        ClientLogger.WriteBizOperation("下载头像", ex.ToString(), 20);
                        RecordErrorToSoldetia(null, "下载头像发生错误");
                    }
                    finally
                    {
                        // If GetResponse threw, resp is still null and the pending request is
                        // aborted instead. A failure on one item never stops the loop from moving
                        // to the next.
                        if (resp != null)
                        {
                            resp.Close();
                        }
                        else if (req != null)
                        {
                            req.Abort();
                        }
                    }
                }
            }
            finally
            {
                _isDownloading = false;
            }
        }

        internal Image GetPortrait(PersonalInfoBase personalInfo)
        {
            return GetPortrait(personalInfo, DownloadPortraitPriority.Normal);
        }

        /// <summary>
        /// 取得头像。
        /// </summary>
        /// <param name="personalInfo"></param>
        /// <param name="priority">当本地没有头像保存，但是头像文件存在的时候，下载优先度</param>
        /// <returns></returns>
        internal Image GetPortrait(PersonalInfoBase personalInfo, DownloadPortraitPriority priority)
        {
            // Contact may be a member of local-group, who is not a contact in fact.
            if (personalInfo == null)
            {
                return null;
            }

            User u = null;
            Contact c = null;

            Image img = null;
            try
            {
                IicUri iicUri;
                
                // 先判断这是用户还是联系人，进而取得各自的扩展信息对象。
                if (personalInfo is ContactInfo)
                {
                    ContactInfo ci = personalInfo as ContactInfo;

                    // A contact with Provision 0, or of the contact type checked next, gets a
                    // fixed built-in image and never queues a download.
                    if (ci.Provision == 0)
                    {
                        return ZenmevioPortrait.GetMobilePortrait(120, 120);
                    }
                    else if(ci.Owner.Type == ContactType.VodafoneBuddy)
                    {
                        return ZenmevioPortrait.GetVodafonePortrait(120, 120);
                    }

                    iicUri = ci.Owner.Uri;
                    c = ci.Owner;
                }
                else
                {
                    // Anything that is not a ContactInfo is cast to UserInfo; a failed cast lands
                    // in the catch below and yields the gender default.
                    iicUri = ((UserInfo)personalInfo).Owner.Uri;
                    u = ((UserInfo)personalInfo).Owner;
                }

                int hashIdOfShowed;

                // Portrait CRC 有两种情况表示这个用户没有头像：
                //     1. 为空
                //     2. CRC 的值为 0
                if(!IsCrcEmpty(personalInfo.PortraitCrc))
                {
                    // 读取本地已存储的头像，与当前 CRC 不一致时加入下载队列
                    img = _owner.PersistentManager.LoadPortrait(iicUri, out hashIdOfShowed);

                    // On a mismatch the stored image, possibly outdated, is still returned now,
                    // and the fresh one arrives later through the download worker.
                    if (hashIdOfShowed != personalInfo.PortraitCrc.GetHashCode())
                    {
                        // No download is queued while the owner's InitPresence, cast to int,
                        // equals -100.
                        if ((int)_owner.InitPresence != -100)
                        {
                            AddDownloadQueue(personalInfo, (int)priority);
                        }
                    }
                }
            }
            catch
            {
                img = null;
            }
            // No stored image, an empty CRC or any exception all lead here: users and contacts get
            // a default chosen by VIP level, and anything else gets the gender default.
            if (img == null)
            {
                if (u != null)
                {
                    img = GetVipDefaultPortrait(u.ValueAddedService.VipLevel, personalInfo.InnerGender);
                }
                else if(c != null)
                {
                    img = GetVipDefaultPortrait(c.ValueAddedService.VipLevel, personalInfo.InnerGender);
                }
                else
                {
                    img = GetDefaultPortrait(personalInfo.InnerGender);
                }
            }

            return img;
        }

        private static Image GetVipDefaultPortrait(VipLevel lvl, Gender gender)
        {
            if (lvl != VipLevel.none)
            {
                // Levels other than the three listed, including none, fall back to the gender
                // image.
                switch (lvl)
                {
                    case VipLevel.sophomore:
                        return ZenmevioPortrait.GetVip1DefaultPortrait(120, 120);
                    case VipLevel.junior:
                        return ZenmevioPortrait.GetVip2DefaultPortrait(120, 120);
                    case VipLevel.senior:
                        return ZenmevioPortrait.GetVip3DefaultPortrait(120, 120);
                }
            }

            return GetDefaultPortrait(gender);
        }

        private static Image GetDefaultPortrait(Gender gender)
        {
            // Any gender other than male or female gets the neutral image.
            switch (gender)
            {
                case Gender.male:
                    return ZenmevioPortrait.GetBoyPortrait(120, 120);
                case Gender.female:
                    return ZenmevioPortrait.GetGirlPortrait(120, 120);
                default:
                    return ZenmevioPortrait.GetDefaultPortrait(120, 120);
            }
        }

        /// <summary>
        /// 添加到下载队列。
        /// </summary>
        /// <param name="personalInfo"></param>
        /// <param name="priority">优先度</param>
        private void AddDownloadQueue(PersonalInfoBase personalInfo, int priority)
        {
            lock (_queue.SyncObj)
            {
                // The queue lock is reentrant for the same thread, so Enqueue and BeginDownload
                // can take it again. Calling BeginDownload here means a newly queued item gets
                // fetched even when the queue was empty before.
                _queue.Enqueue(personalInfo, priority);

                BeginDownload();
            }
        }

        public void AsyncGetPortrait(PersonalInfoBase personalInfo, DownloadPortraitPriority priority)
        {
            if (personalInfo == null)
            {
                return;
            }

            // The lookup itself runs on the caller's thread; only a download it queues happens in
            // the background.
            Image img = GetPortrait(personalInfo, priority);
            string newCrc = personalInfo.PortraitCrc;
            string oldCrc = personalInfo.LocalPortraitCrc;

            // The image is pushed when the recorded CRC differs from the current one, or on every
            // call when both are "0". For recorded "a" and current "b", it is set with "b" even if
            // it is still the older stored image.
            if (oldCrc != newCrc || (oldCrc == "0" && newCrc == "0"))
            {
                personalInfo.SetPortrait(img, newCrc);
            }
        }

        /// <summary>
        /// 异步上载头像。
        /// </summary>
        /// <param name="newPortrait"></param>
        public void AsyncUploadPortrait(Image newPortrait, AsyncBizOperation op)
        {
            UploadPortraitObject oUploadPortraitObject = new UploadPortraitObject(newPortrait, op);
            // QueueUserWorkItem passes a single state object, so the image and the operation
            // travel together in UploadPortraitObject.
            ThreadPool.QueueUserWorkItem(new WaitCallback(uploadPortrait), oUploadPortraitObject);
        }

        private void uploadPortrait(object obj)
        {
            if (string.IsNullOrEmpty(Thread.CurrentThread.Name))
            {
                Thread.CurrentThread.Name = "Zenmevio.Client.Pc.UploadPortrait";
            }

            UploadPortraitObject oUploadPortraitObject = (UploadPortraitObject)obj;
            Image portrait = oUploadPortraitObject.Portrait;
            AsyncBizOperation op = oUploadPortraitObject.AsyncBizOperation;

            // A null image, or an empty encoding below, returns without raising success or error
            // on the operation.
            if (portrait == null)
            {
                return;
            }

            MemoryStream ms = new MemoryStream();
            ImageHelper.TryGetHighQualifiedJpegStream(ms, portrait, 120);

            if (ms.Length == 0)
            {
                return;
            }

            // 头像不能大于 200K
            if (ms.Length > 200 * 1024)
            {
                // The limit is 200 × 1024 = 204800 bytes of encoded JPEG; larger images raise
                // error code 111 on the UI thread.
                _owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.Portrait.MsgTooBig, 111), op);
                ms.Dispose();
                return;
            }

            HttpWebRequest req = ConnectionFactory.CreateHttpWebRequest(
                _owner.Configuration.SystemSetting.PortraitSetting.UriUploadPortrait, _owner, true, true);
            req.ContentType = "image/jpeg";

            try
            {
                using (Stream reqStream = req.GetRequestStream())
                {
                    // GetBuffer can be longer than the data, so only ms.Length bytes are written.
                    byte[] buf = ms.GetBuffer();
                    reqStream.Write(buf, 0, (int)ms.Length);
                }
                ms.Dispose();

                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                {
                    string crc;
                    using (Stream stream = resp.GetResponseStream())
                    {
                        StreamReader reader = new StreamReader(stream);
                        // The whole response body is taken as the new portrait CRC.
                        crc = reader.ReadToEnd();
                        reader.Close();
                    }
                    _owner.PersonalInfo.PortraitCrc = crc;
                    resp.Close();
                }

                // PC 客户端上载了自己的头像之后，将以 100 的**最**高的优先级下载头像
                // 否则，头像比较大的情况下，例如 100K ， PC 客户端显示自己的头像，在 10 kbps 的连接环境下需要 1.5 分钟
                AddDownloadQueue(_owner.PersonalInfo, 100);
                op.FireSuccessedInUiThread(EventArgs.Empty);
            }
            catch (WebException ex)
            {
                ClientLogger.WriteGeneral("上载头像", ex.ToString(), 20);

                string summary = null;

                HttpWebResponse resp = ex.Response as HttpWebResponse;
                RecordErrorToSoldetia(resp, "上载头像发生错误");
                if (resp != null)
                {
                    // 400 and 415 map to the invalid-portrait message and 401 to the
                    // expired-credential message; any other status, or no response at all, gets
                    // the generic failure text.
                    switch ((int)resp.StatusCode)
                    {
                        case (int)HttpStatusCode.BadRequest:
                        case (int)HttpStatusCode.UnsupportedMediaType:
                            summary = Zenmevio.Client.Resource.StringTable.Portrait.UploadIvalidPortrait;
                            break;
                        case (int)HttpStatusCode.Unauthorized:
                            summary = Zenmevio.Client.Resource.StringTable.User.SsiCredentialExpired;
                            break;
                    }
                    resp.Close();
                }

                if (string.IsNullOrEmpty(summary))
                {
                    summary = Zenmevio.Client.Resource.StringTable.Portrait.UploadFailed;
                }

                _owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(summary), op);
            }
            catch (Exception ex)
            {
                _owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.Portrait.UploadFailed), op);
                ClientLogger.WriteGeneral("上载头像", ex.ToString(), 20);

                RecordErrorToSoldetia(null, "上载头像发生错误");
            }
        }

        private void RecordErrorToSoldetia(HttpWebResponse resp, string summary)
        {
            string code = string.Empty;
            if (resp != null)
            {
                code = ((int)resp.StatusCode).ToString();
            }

            // The record holds the server time, the HTTP status code or an empty string, the
            // literal "http" and the summary, in attributes a to d.
            string record = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>",
                 User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"),
                 code, "http", summary);
            _owner.SoldetiaManager.Record(record);
        }
    }

    /// <summary>
    /// Carries the image and its operation across the single state argument of QueueUserWorkItem.
    /// </summary>
    internal class UploadPortraitObject
    {
        private Image _portrait;
        private AsyncBizOperation _op;

        public UploadPortraitObject(Image portrait, AsyncBizOperation op)
        {
            _portrait = portrait;
            _op = op;
        }

        public Image Portrait
        {
            get { return _portrait; }
            set { _portrait = value; }
        }

        public AsyncBizOperation AsyncBizOperation
        {
            get { return _op; }
            set { _op = value; }
        }
    }
}
