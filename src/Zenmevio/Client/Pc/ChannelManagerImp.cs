/*
 * Loads the channel list for the current user and creates the channel objects that show it.
 * GetChannelsFromServer queues GetChannels on the thread pool. GetChannels requests the tab XML
 * with the ssic cookie in up to three attempts, fills Items with one ChannelItem per tab and
 * raises OnChannelRetrived on the UI thread; on the same worker it then downloads each logo and
 * raises OnChannelLogoUpdated for every success. CreateChannel builds one IChannel per type,
 * caches it and reuses it through Reset. A static browser container and a static script extension
 * are shared by all channels, and leaving Online clears the items, the logo queue and the channel
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Net;

using System.Threading;
using System.Reflection;
using System.Runtime.CompilerServices;
using Zenmevio.Client.Pc.BizControls;
using WelreTia;
using System.Drawing;
using Zenmevio.Client;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;
using System.Drawing.Imaging;


namespace Zenmevio.Client.Pc
{
    public class ChannelManagerImp : IChannelManager
    {
        #region Private Const
        /// <summary>
        /// Name of the cookie that carries User.SsiCredential on the channel list request.
        /// </summary>
        private const string SsiCookieKey = "ssic";
        /// <summary>
        /// 获取频道信息的请求地址格式
        /// </summary>
        private const string GetChannelCode =
            "{0}?ClientType={1}&Province={2}&OEMTag={3}&Region={4}";
        #endregion
        #region Private Fields
        /// <summary>
        /// 频道各项收集
        /// </summary>
        private ChannelItemCollection _items;
        /// <summary>
        /// 频道宿主窗体
        /// </summary>
        private IFrameworkWindow _frameworkWnd;
        /// <summary>
        /// Static, so channel fetches are serialized across all manager instances, not only within
        /// this one.
        /// </summary>
        private static object _syncObjChannels = new object();
        #endregion
        public User User
        {
            get { return _frameworkWnd.AccountManager.CurrentUser; }
        }

        /// <summary>
        /// The status handler is attached to the user who is current at construction time.
        /// </summary>
        public ChannelManagerImp(IFrameworkWindow framework)
        {
            _frameworkWnd = framework;
            _downloadLogoQueue = new Queue<ChannelItem>();
            _items = new ChannelItemCollection();
            User.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
        }
        void CurrentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            try
            {
                // Any status other than Online drops the list, the pending logo downloads and the
                // cached channels, so the first CreateChannel after coming back online builds new
                // channel objects.
                if (e.NewStatus != UserAccountStatus.Online)
                {
                    _items.Clear();
                    _downloadLogoQueue.Clear();
                    _cachedChannels = null;
                }
            }
            catch { }
        }

        static WebBrowserContainer webBrowser;
        static ChannelExtention channelExtention;
        /// <summary>
        /// Lazily creates one extension for the whole process from the first framework passed in;
        /// later calls return that extension and ignore their argument.
        /// </summary>
        public static ChannelExtention GetChannelExtention(IFrameworkWindow framework)
        {
            if (null == channelExtention)
            {
                channelExtention = new ChannelExtention(framework);
            }
            return channelExtention;
        }
        /// <summary>
        /// Recreated when missing or disposed; the Disposed handler clears the field so that the
        /// next access builds a new container. The script object is whatever extension exists at
        /// creation time, which is null if GetChannelExtention has not run yet; WebPageChannel.Load
        /// sets it again on every load.
        /// </summary>
        public static WebBrowserContainer ChannelWebBrowser
        {

            get
            {
                if (webBrowser == null || webBrowser.IsDisposed)
                {
                    webBrowser = new WebBrowserContainer();
                    webBrowser.Disposed += delegate { webBrowser = null; };
                    webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
                    webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
                    webBrowser.Name = "webBrowser";
                    webBrowser.ObjectForScripting = channelExtention;
                }
                return webBrowser;
            }
        }
        /// <summary>
        /// 缓存的Channle
        /// </summary>
        private Dictionary<Type, IChannel> _cachedChannels;

        /// <summary>
        /// 缓存的Channle
        /// </summary>
        private Dictionary<Type, IChannel> CachedChannels
        {
            get
            {
                // Created on demand, because the status handler sets the field to null to drop all
                // cached channels.
                if (_cachedChannels == null)
                {
                    _cachedChannels = new Dictionary<Type, IChannel>(2);
                }
                return _cachedChannels;
            }
        }

        /// <summary>
        /// 根据配置ChannelItem 实例化 IChannel 接口对象
        /// </summary>
        /// <param name="oi"></param>
        /// <returns></returns>
        public IChannel CreateChannel(ChannelItem oi)
        {
            // Returns one instance per ChannelType. A cached instance is reset first, which
            // reloads its previous InitUrl, and only afterwards receives the new StrUri as
            // InitUrl. A new instance is constructed, gets its control docked to fill and is
            // cached.
            IChannel channel = null;
            //如果对象已经缓存则取之
            if (CachedChannels.ContainsKey(oi.ChannelType))
            {
                channel = CachedChannels[oi.ChannelType];
                channel.Reset();
            }
            //否则，实例化再缓存
            else
            {
                //先查找带参数为IFrameworkWindow的构造函数
                ConstructorInfo ci = oi.ChannelType.GetConstructor(new Type[] { typeof(IFrameworkWindow) });
                // When there is no constructor taking IFrameworkWindow, the parameterless one is
                // used, and Activator throws if that one is missing too.
                if (ci == null)
                {
                    channel = (IChannel)System.Activator.CreateInstance(oi.ChannelType);
                }
                else
                {
                    channel = (IChannel)ci.Invoke(new object[] { _frameworkWnd });
                }
                // For web channels this control is the shared static browser, so each new channel
                // applies the same layout to it again.
                InitChannelControl(channel.ChannelControl);
                // Cached only after construction succeeded, so a constructor that throws leaves
                // nothing in the cache.
                CachedChannels.Add(oi.ChannelType, channel);
            }
            // Only web page channels receive the item's address.
            if (channel is Channel.WebPageChannel)
            {
                ((Channel.WebPageChannel)channel).InitUrl = oi.StrUri;
            }

            return channel;
        }

        private static void InitChannelControl(Control ctrl)
        {
            ctrl.Location = new System.Drawing.Point(0, 0);
            ctrl.Dock = DockStyle.Fill;
            ctrl.Visible = true;
        }

        #region IChannelManager 成员
        public ChannelItemCollection Items
        {
            get { return _items; }
        }

        /// <summary>
        /// 从服务器端获取频道信息
        /// </summary>
        public void GetChannelsFromServer()
        {
            // Returns at once; the results arrive through Items and through the two events, which
            // are raised on the UI thread.
            ThreadPool.QueueUserWorkItem(new WaitCallback(GetChannels), this);
        }

        /// <summary>
        /// 同步获取服务器的信息
        /// </summary>
        /// <param name="states"></param>
        public void GetChannels(object states)
        {
            // lockTaken tells the finally block whether the lock was really acquired, so Exit runs
            // only for a lock this thread holds.
            bool lockTaken = false;
            Monitor.Enter(_syncObjChannels, ref lockTaken);
            try
            {
                // Both lists are cleared before anything else, so they stay empty if every attempt
                // fails.
                _items.Clear();
                _downloadLogoQueue.Clear();

                // states must be the manager; anything else returns with the lists already
                // emptied.
                ChannelManagerImp cmi = states as ChannelManagerImp;
                if (cmi == null)
                {
                    return;
                }
                string value = string.Empty;
                // Example: base "<tab>" gives
                // "<tab>?ClientType=PC&Province=<p>&OEMTag=<o>&Region=<r>", with the last three
                // values URL-encoded.
                string getChannelUrl = string.Format(GetChannelCode,
                    User.Configuration.SystemSetting.ServerUriSetting.UriGetTabInfo,
                    "PC",
                    HttpWebRequestHelper.UrlEncode((string)User.PersonalInfo.Province),
                    HttpWebRequestHelper.UrlEncode(OemSetting.Instance.OemTag),
                    HttpWebRequestHelper.UrlEncode((string)User.PersonalInfo.UserRegion));
                
                // The post-decrement runs the loop body for 3, 2 and 1, which gives three
                // attempts; a success breaks out before the pause, and every failure, the last one
                // included, waits two seconds.
                int tryCounter = 3;
                while (tryCounter-- > 0)
                {
                    try
                    {
                        // The cookie is scoped to the host of the request address.
                        string cookieDomain = new System.Uri(getChannelUrl).Host;
                        ClientLogger.WriteGeneral("获取频道信息", getChannelUrl, 0);
                        HttpWebRequest request = ConnectionFactory.CreateHttpWebRequest(getChannelUrl, null, false, false);
                        // A new container is created only when the factory returned none, so any
                        // cookies it already holds are kept.
                        if (request.CookieContainer == null)
                        {
                            request.CookieContainer = new CookieContainer();
                        }
                        request.CookieContainer.Add(new Cookie(SsiCookieKey, User.SsiCredential, "/", cookieDomain));
                        using (HttpWebResponse Gehsr = (HttpWebResponse)request.GetResponse())
                        {
                            using (Stream Gehs = Gehsr.GetResponseStream())
                            {
                                using (StreamReader reader = new StreamReader(Gehs, System.Text.Encoding.UTF8))
                                {
                                    // The body is read as UTF-8 whatever charset the response
                                    // declares.
                                    value = reader.ReadToEnd();
                                }
                            }
                        }
                        break;
                    }
                    catch (WebException e)
                    {
                        // Failures are logged and recorded before the next attempt; if all three
                        // fail, value stays empty and nothing is parsed.
                        ClientLogger.WriteGeneral("获取频道信息失败！", e.ToString(), LogLevel.Error);
                        RecordErrorToSoldetia(string.Empty, "http", "获取频道信息失败");
                        _downloadLogoQueue.Clear();
                    }
                    catch (Exception e)
                    {
                        ClientLogger.WriteGeneral("获取频道信息失败！", e.ToString(), LogLevel.Error);
                        RecordErrorToSoldetia(string.Empty, "Exception", "获取频道信息失败");
                        _downloadLogoQueue.Clear();
                    }
                    Thread.Sleep(2000);
                }
                //如果XmlString不空
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        //根据文件内容构造频道
                        XmlDocument xd = new XmlDocument();
                        // With no resolver, external DTDs or entities that the response refers to
                        // are not fetched while loading.
                        xd.XmlResolver = null;
                        xd.LoadXml(value);
                        // Expects a tabs element directly under the root; if it is missing, tabs
                        // is null and the loop throws, which the general catch logs.
                        XmlNode tabs = xd.DocumentElement.SelectSingleNode("tabs");
                        foreach (XmlNode node in tabs.ChildNodes)
                        {
                            if (node is XmlComment)
                            {
                                continue;
                            }
                            // A tab without id or uri throws here; tabs added before it stay in
                            // Items, while the logo queue is cleared and no retrieved event is
                            // raised.
                            string id = node.Attributes["id"].Value;
                            string uri = node.Attributes["uri"].Value;
                            // Every tab becomes a WebPageChannel item; the id given to the
                            // constructor is set again inside the attribute loop.
                            ChannelItem ci = new ChannelItem(this, id, typeof(Channel.WebPageChannel));
                            //加载最基本的东西
                            foreach (XmlAttribute attr in node.Attributes)
                            {
                                // Unknown attributes are ignored; text and desc are wrapped in
                                // ProposedData.
                                switch (attr.Name)
                                {
                                    case "id":
                                        ci.ID = attr.Value;
                                        break;
                                    case "text":
                                        ci.Text = new ProposedData<string>(attr.Value);
                                        break;
                                    case "tip":
                                        ci.Tip = attr.Value;
                                        break;
                                    case "desc":
                                        ci.Description = new ProposedData<string>(attr.Value);
                                        break;
                                    case "uri":
                                        ci.StrUri = attr.Value;
                                        break;
                                    case "ordinal":
                                        ci.Ordinal = attr.Value;
                                        break;
                                    case "logo":
                                        ci.LogoUrl = attr.Value;
                                        break;
                                    case "logo-hover":
                                        ci.LogoHoverUrl = attr.Value;
                                        break;
                                    case "ex-args":
                                        ci.InitArgs = attr.Value;
                                        break;
                                }
                            }

                            cmi.Items.Add(ci);
                            //下载图片
                            _downloadLogoQueue.Enqueue(ci);
                        }
                        // Raised once, after all tabs are parsed and before any logo is
                        // downloaded.
                        if (null != _onChannelRetrived)
                        {
                            FuncDispatcher.InvokeEventHandlerInUiThread(cmi, _onChannelRetrived, EventArgs.Empty);
                        }
                        // Runs on this worker while the lock is still held, so a new fetch waits
                        // until every logo has been loaded or given up.
                        DownLoadChannelLogos(cmi);
                    }
                    catch (XmlException e)
                    {
                        ClientLogger.WriteGeneral("获取频道信息失败！", string.Format("XmlException:\r\n{0}\r\nRaw Html Body:\r\n{1}", e.ToString(), value), LogLevel.Error);
                        _downloadLogoQueue.Clear();
                    }
                    catch (Exception e)
                    {
                        ClientLogger.WriteGeneral("获取频道信息失败！", e.ToString(), LogLevel.Error);
                        _downloadLogoQueue.Clear();
                    }
                }
            }
            finally
            {
                if (lockTaken) Monitor.Exit(_syncObjChannels); ;
            }
        }



        private void DownLoadChannelLogos(ChannelManagerImp cmi)
        {
            // Works on the queue filled by GetChannels; each dequeue uses up one of the item's
            // tries.
            Queue<ChannelItem> downloadQueue = cmi._downloadLogoQueue;
            if (downloadQueue != null)
            {
                while (downloadQueue.Count > 0)
                {
                    ChannelItem channel = downloadQueue.Dequeue();
                    channel.TryCounter--;
                    Image logo = GetImage(channel.LogoUrl);
                    Image logoh = GetImage(channel.LogoHoverUrl);
                    if (logo != null)
                    {
                        channel.Logo = logo;
                        // The hover image falls back to the normal logo when it could not be
                        // loaded.
                        channel.LogoHover = (logoh == null ? logo : logoh);
                        if (null != _onChannelLogoUpdated)
                        {
                            FuncDispatcher.InvokeEventHandlerInUiThread(channel, _onChannelLogoUpdated, EventArgs.Empty);
                        }
                    }
                    else
                    {
                        // A hover image without a normal logo is disposed, because the item is not
                        // updated.
                        if (logoh != null)
                        {
                            logoh.Dispose();
                        }
                        // Requeued only while tries remain after the decrement and the user is
                        // still online; for example, a counter of 2 drops to 1 and the item is
                        // retried, while a counter of 1 drops to 0 and the item keeps no logo.
                        if (channel.TryCounter > 0 && _frameworkWnd.AccountManager.CurrentUser.Status == UserAccountStatus.Online)
                        {
                            downloadQueue.Enqueue(channel);
                        }
                    }
                    // A 200 ms pause follows every item, whether it succeeded or not.
                    Thread.Sleep(200);
                }
            }
        }
        /// <summary>
        /// 当从WEB服务器上获取频道信息之后出发
        /// </summary>
        private EventHandler _onChannelRetrived;
        public event EventHandler OnChannelRetrived
        {
            // Synchronized accessors lock on the instance, so adding and removing handlers from
            // different threads does not lose any of them.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _onChannelRetrived += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _onChannelRetrived -= value; }
        }
        /// <summary>
        /// 当频道Logo下载完成后触发事件
        /// </summary>
        private EventHandler _onChannelLogoUpdated;
        public event EventHandler OnChannelLogoUpdated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _onChannelLogoUpdated += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _onChannelLogoUpdated -= value; }
        }
        /// <summary>
        /// Shared with the status handler, which clears it when the user leaves Online, and that
        /// ends the download loop after the current item.
        /// </summary>
        internal Queue<ChannelItem> _downloadLogoQueue;

        #endregion

        #region Logo 图片下载
        /// <summary>
        /// Returns null for an empty address and for any failed download or decode, after logging
        /// and recording the error.
        /// </summary>
        private Image GetImage(string url)
        {
            Image img = null;
            if (!string.IsNullOrEmpty(url))
            {
                try
                {
                    HttpWebRequest request = ConnectionFactory.CreateHttpWebRequest(url, null, false, false);
                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        // The memory stream is not disposed, because an image made by
                        // Image.FromStream needs its stream for as long as the image lives.
                        MemoryStream ms = new MemoryStream();
                        using (Stream rs = response.GetResponseStream())
                        {
                            rs.CopyTo(ms);
                        }
                        // Rewinds after the copy so that FromStream reads from the start.
                        ms.Position = 0;
                        img = Image.FromStream(ms);
                    }
                }
                catch (WebException e)
                {
                    ClientLogger.WriteGeneral("下载频道图片过程中出现错误", e.ToString());
                    RecordErrorToSoldetia(string.Empty, "http", "下载频道图片过程中出现错误");
                }
                catch (Exception e)
                {
                    ClientLogger.WriteGeneral("下载频道图片过程中出现错误", e.ToString());
                    RecordErrorToSoldetia(string.Empty, "exception", "下载频道图片过程中出现错误");
                }
            }
            return img;
        }
        private void RecordErrorToSoldetia(string code, string errortype, string summary)
        {
            // Builds a single RAA element: the server time goes in a, and code, error type and
            // summary go in b, c and d.
            string strSoldetia = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>",
                User.ServerTime.ToString(@"yyyy-MM-dd HH:mm:ss"),
                code, errortype, summary);
            User.SoldetiaManager.Record(strSoldetia);
        }
        #endregion
    }
}
