/*
 * Fetches blog content for IBlogProvider objects and turns user-dynamics SIP notifications into a
 * UI-thread event. AsyncGetBlog takes the provider's lock, tries LoadCacheBlog, and on a miss
 * queues the provider on the priority thread manager, whose handler is this instance. ThreadHandle
 * receives the provider back as its context, fetches provider.UriBlog over HTTP, lets the provider
 * accept or reject the parsed blog, optionally writes it to the per-user cache and releases the
 * lock taken in AsyncGetBlog. Separately, user_SipNotifyReceived, subscribed in the constructor,
 * parses "SystemNotifyV4" bodies and raises UserDynamicsUpdate.
 */
using System;
using System.Collections;

using Zenmevio.Client.Base;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;
using System.Xml;



namespace WelreTia.Blog
{    
    /// <summary>
    /// Blog管理
    /// </summary>
    public class BlogManager : IPriorityThreadHandler
    {
        private IPriorityThreadManager _threadManager;
        private IBlogCacheManager _cacheManager;
        private User _currentUser;

        /// <summary>
        /// Shared by every BlogManager instance and post-incremented per queued fetch, so each
        /// request gets a larger number than the one before it.
        /// </summary>
        private static int _priority = 0;

        /// <summary>
        /// Set to true the first time a cached blog is accepted by a provider; nothing in this
        /// class sets it back to false.
        /// </summary>
        private bool m_isLoadCacheBlog = false;

        /// <summary>
        /// Registers this instance as the thread manager's handler and subscribes to the user's SIP
        /// notifications, so every notification for this user reaches user_SipNotifyReceived.
        /// </summary>
        internal BlogManager(User user)
        {
            _currentUser = user;
            _cacheManager = new BlogCacheManager(user);
            _threadManager = new PriorityThreadManager(this);
            user.SipNotifyReceived += new EventHandler<SipRequestReceivedEventArgs>(user_SipNotifyReceived);
        }

        /// <summary>
        /// 请求飞客
        /// </summary>
        public void AsyncGetBlog(IBlogProvider provider)
        {
            // A provider whose blog is closed but has a positive version is never fetched; a
            // closed blog with version 0 still goes through.
            if (!provider.BlogOpened && provider.BlogVersion > 0)
            {
                return;
            }

            // The lock allows one fetch per provider at a time; if it is already held, this
            // request is dropped silently rather than queued.
            if (!provider.LockGettingBlog())
            {
                return;
            }

            // On a cache hit the lock is released here because no thread work follows; on a miss
            // it stays held until the finally block in ThreadHandle.
            if (provider.NeedGetFromCache 
                && this.LoadCacheBlog(provider))
            {
                provider.ReleaseGettingBlog();
                return;
            }

            // Post-increment: the first request gets 0, the next 1, and so on across all
            // instances.
            this._threadManager.StartHandling(provider, _priority++);
        }

        public bool IsLoadCacheBlog
        {
            get { return this.m_isLoadCacheBlog; }
        }

        /// <summary>
        /// 从缓存读取
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        public bool LoadCacheBlog(IBlogProvider provider)
        {
            // Returns false for an empty cache file, a blog that does not parse, a version
            // mismatch, a provider rejection or any exception. It takes no lock of its own, so a
            // caller outside AsyncGetBlog is responsible for that. Example: cached version 3 with
            // provider.BlogVersion 4 returns false and AsyncGetBlog falls through to a network
            // fetch.
            try
            {
                string content = this._cacheManager.LoadBlog(provider.BlogCacheFileName);

                if (string.IsNullOrEmpty(content))
                {
                    return false;
                }

                Blog blog = provider.ParseBlog(content);

                if (blog == null)
                {
                    return false;
                }

                // ThreadHandle stamps the provider's version onto a blog before caching it, so a
                // match means the cache was written for the current version.
                if (blog.Version != provider.BlogVersion)
                {
                    return false;
                }

                if (provider.GetBlogFinished(blog))
                {
                    this.m_isLoadCacheBlog = true;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                return false;
            }
        }

        public bool Disabled
        {
            // True when there is no user or the user has no credentials.
            get { return _currentUser == null || _currentUser.Credentials.Count <= 0; }
        }
 
        public string ThreadName
        {
            get { return "Zenmevio.Client.Pc.GetBlog"; }
        }

        /// <summary>
        /// 当飞客获取成功后触发该事件
        /// </summary>
        public event EventHandler<FriendBlogGotEventArgs> HadGotFeiKe;

        /// <summary>
        /// 取消飞客获取事件处理器
        /// </summary>
        /// <param name="eventHandler"></param>
        public void UnregisterGotBlogEventHandler(EventHandler<FriendBlogGotEventArgs> eventHandler)
        {
            this.HadGotFeiKe -= eventHandler;
        }

        /// <summary>
        /// Runs with the provider as its context. An empty response or a rejection by
        /// GetBlogFinished reports GetBlogFailed. A blog that does not parse returns without that
        /// report. Every path ends in the finally block, which releases the provider's lock.
        /// </summary>
        public void ThreadHandle(object context)
        {
            IBlogProvider provider = context as IBlogProvider;

            try
            {
                if (provider == null)
                {
                    return;
                }

                string responseBlog = BlogHelper.HttpRequest(provider.UriBlog);

                if (!string.IsNullOrEmpty(responseBlog))
                {
                    Blog blog = provider.ParseBlog(responseBlog);

                    if (blog == null)
                    {
                        return;
                    }

                    if (provider.GetBlogFinished(blog))
                    {
                        // Overwrites whatever version the parsed content carried, so the cached
                        // copy later matches provider.BlogVersion in LoadCacheBlog.
                        blog.Version = provider.BlogVersion;
                        // The blog is only cached when the user's SaveMyInfo setting is on;
                        // otherwise the next request goes to the network again.
                        if (_currentUser.Configuration.UserSetting.SaveMyInfo)
                        {
                            this._cacheManager.CacheBlog(provider.BlogCacheFileName, provider.GetCacheBlogString(blog));
                        }

                        return;
                    }
                }

                provider.GetBlogFailed();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                
                provider.GetBlogFailed();
            }
            finally
            {
                // Releases the lock taken in AsyncGetBlog on success, failure and exception alike,
                // so the provider can be fetched again.
                provider.ReleaseGettingBlog();
            }
        }

        /// <summary>
        /// 初始化UserDynamicsInfo
        /// </summary>
        /// <returns>Hashtabl</returns>
        private static System.Collections.Hashtable InitUserDynamicsInfo()
        {
            // Builds a table from type code strings to a small table holding the two display
            // strings "RemindTypeName" and "RemindWindowName" for that code. A new table is built
            // on every call.
            Hashtable userDynamicsInfo = new Hashtable();

            string typeName = "RemindTypeName";
            string windowName = "RemindWindowName";

            Hashtable table = null;

            table = new Hashtable();
            table.Add(typeName, StringTable.UserDynamicsInfo.TypeNameBy10001);
            table.Add(windowName, StringTable.UserDynamicsInfo.WindowNameBy10001);
            userDynamicsInfo.Add("10001", table);

            table = new Hashtable();
            table.Add(typeName, StringTable.UserDynamicsInfo.TypeNameBy10002);
            table.Add(windowName, StringTable.UserDynamicsInfo.WindowNameBy10002);
            userDynamicsInfo.Add("10002", table);

            table = new Hashtable();
            table.Add(typeName, StringTable.UserDynamicsInfo.TypeNameBy10010);
            table.Add(windowName, StringTable.UserDynamicsInfo.WindowNameBy10010);
            userDynamicsInfo.Add("10010", table);

            table = new Hashtable();
            table.Add(typeName, StringTable.UserDynamicsInfo.TypeNameBy10011);
            table.Add(windowName, StringTable.UserDynamicsInfo.WindowNameBy10011);
            userDynamicsInfo.Add("10011", table);

            table = new Hashtable();
            table.Add(typeName, StringTable.UserDynamicsInfo.TypeNameBy10020);
            table.Add(windowName, StringTable.UserDynamicsInfo.WindowNameBy10020);
            userDynamicsInfo.Add("10020", table);

            table = new Hashtable();
            table.Add(typeName, StringTable.UserDynamicsInfo.TypeNameBy10021);
            table.Add(windowName, StringTable.UserDynamicsInfo.WindowNameBy10021);
            userDynamicsInfo.Add("10021", table);

            table = new Hashtable();
            table.Add(typeName, StringTable.UserDynamicsInfo.TypeNameBy10030);
            table.Add(windowName, StringTable.UserDynamicsInfo.WindowNameBy10030);
            userDynamicsInfo.Add("10030", table);

            table = new Hashtable();
            table.Add(typeName, StringTable.UserDynamicsInfo.TypeNameBy10031);
            table.Add(windowName, StringTable.UserDynamicsInfo.WindowNameBy10031);
            userDynamicsInfo.Add("10031", table);

            table = new Hashtable();
            table.Add(typeName, StringTable.UserDynamicsInfo.TypeNameBy10040);
            table.Add(windowName, StringTable.UserDynamicsInfo.WindowNameBy10040);
            userDynamicsInfo.Add("10040", table);

            table = new Hashtable();
            table.Add(typeName, StringTable.UserDynamicsInfo.TypeNameBy10041);
            table.Add(windowName, StringTable.UserDynamicsInfo.WindowNameBy10041);
            userDynamicsInfo.Add("10041", table);

            table = new Hashtable();
            table.Add(typeName, StringTable.UserDynamicsInfo.TypeNameBy20001);
            table.Add(windowName, StringTable.UserDynamicsInfo.WindowNameBy20001);
            userDynamicsInfo.Add("20001", table);

            return userDynamicsInfo;
        }

        /// <summary>
        /// An unknown type returns the UserDynamicsUnknown string. For a known type, Remind has to
        /// be one of the two keys set in InitUserDynamicsInfo, because the looked-up value is
        /// converted with ToString directly.
        /// </summary>
        private string GetRemindName(string type, string Remind)
        {
            Hashtable userDynamicsInfo = BlogManager.InitUserDynamicsInfo();

            if (userDynamicsInfo.Contains(type))
            {
                return ((Hashtable)userDynamicsInfo[type])[Remind].ToString();
            }
            else
            {
                return StringTable.UserDynamicsInfo.UserDynamicsUnknown;
            }
        }

        /// <summary>
        /// 当用户动态更新数据获取成功后触发该事件
        /// </summary>
        public event EventHandler<ArgsUserDynamicsUpdate> UserDynamicsUpdate;

        /// <summary>
        /// 用户动态改变通知
        /// </summary>
         private void user_SipNotifyReceived(object sender, SipRequestReceivedEventArgs e)
        {
            // Any failure, such as a malformed body or a missing type attribute, is logged and
            // swallowed, so one bad notification does not affect the SIP event chain.
            try
            {
                Zenmevio.Client.Base.SipRequest request = e.Request;
           
      
                // The guard checks Event.Name, but the dispatch below compares Event.Value.
                if (request.Message.Event == null || request.Message.Event.Name == null)
                {
                    return;
                }

                if (request.Message.Event.Value == "SystemNotifyV4")
                {
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.LoadXml(request.Message.Body.Trim());

                    // The first child of the document element carries the notification; the
                    // XmlNodeList indexer returns null when the root has no children, which the
                    // check below handles.
                    XmlNode content = xmldoc.DocumentElement.ChildNodes[0];
                    if (content == null)
                    {
                        return;
                    }

                    // Only "UserDynamicsChanged" is acted on; other notification types fall to the
                    // default branch and are ignored.
                    string type = content.Attributes["type"].Value;
                    switch (type)
                    {
                        case "UserDynamicsChanged":
                            {
                                if (content != null)
                                {
                                    UserDynamics userDynamics = new UserDynamics();
                                    // Each child becomes one entry: its type attribute, the text
                                    // of its own first child as CDATE, and its title and url
                                    // attributes.
                                    foreach (XmlNode childNode in content.ChildNodes)
                                    {
                                        UserDynamicsData item = new UserDynamicsData();

                                        string nodeType = string.Empty;
                                       
                                        nodeType = childNode.Attributes["type"].InnerText;


                                        item.CDATE = childNode.ChildNodes[0].InnerText;

                                        item.Type = nodeType;
                                            item.Title = XmlHelper.ReadXmlAttributeString(childNode, "title");
                                        item.Url = XmlHelper.ReadXmlAttributeString(childNode, "url");

                                        userDynamics.UserDynamicsList.Add(item);
                                    }

                                    ArgsUserDynamicsUpdate args = new ArgsUserDynamicsUpdate(userDynamics);
                                    // Raised through the dispatcher on the UI thread, so handlers
                                    // can touch UI objects directly.
                                    FuncDispatcher.InvokeEventHandlerInUiThread<ArgsUserDynamicsUpdate>(this, UserDynamicsUpdate, args);
                                }

                                break;
                            }
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

}
}
