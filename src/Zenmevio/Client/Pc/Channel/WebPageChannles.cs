using System;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Permissions;

using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Utils.Win32;
using Zenmevio.Utils;
using Zenmevio.Client;

namespace Zenmevio.Client.Pc.Channel
{
    /// <summary>
    /// Visible to COM so that the browser's script host can reach an instance set as
    /// ObjectForScripting, as BuddyMatchChannel does with itself.
    /// </summary>
    [ComVisibleAttribute(true)]
    public class WebPageChannel : IChannel
    {
        /// <summary>
        /// The host is kept for the whole life of the channel and gives access to the current user,
        /// the managers and the main window.
        /// </summary>
        public WebPageChannel(IFrameworkWindow host)
        {
            _host = host;
        }

        #region IChannel 成员

        protected IFrameworkWindow FrameworkWnd
        {
            get { return _host; }
        }

        public string InitUrl
        {
            get { return _initUrl; }
            set { _initUrl = value; }
        }

        /// <summary>
        /// Every channel returns the same static container, so navigating from one channel replaces
        /// whatever another channel showed.
        /// </summary>
        protected WebBrowserContainer InnerWebBrowser
        {
            get
            {
                return ChannelManagerImp.ChannelWebBrowser;
            }
        }

        protected void NavigateToBlankPage()
        {
            InnerWebBrowser.Navigate("about:blank");
        }

        public System.Windows.Forms.Control ChannelControl
        {
            get
            {
                // WebBrowserContainer 用来显示频道
                return ChannelManagerImp.ChannelWebBrowser;
            }
        }


        public virtual bool Load(string strUri, string args)
        {
            //为了兼容以前的频道页面，URL后再追加一些参数
            try
            {
                //WebBrowser中显示的地址。如果空则显示空白页
                this.InnerWebBrowser.ObjectForScripting = ChannelManagerImp.GetChannelExtention(_host);
                string targetUrl = strUri;
                if (string.IsNullOrEmpty(targetUrl))
                {
                    targetUrl = "about:blank";
                }
                else if (!string.IsNullOrEmpty(args))
                {
                    // A '?' starts the query only when the address has none yet; otherwise the
                    // arguments are joined with '&'.
                    targetUrl += (targetUrl.IndexOf('?') < 0 ? '?' : '&');
                    targetUrl += GetArgsValue(args);
                }
                FixedClientSetting setting = FixedClientSetting.Instance;
                // The version is always appended, so the separator is chosen again after any
                // arguments were added.
                targetUrl += (targetUrl.IndexOf('?') < 0 ? '?' : '&');
                targetUrl = targetUrl + "v=" + setting.Version;
                // The Navigating handler is attached only while the shared container reports that
                // it has none.
                if (!ChannelManagerImp.ChannelWebBrowser.HasNavigatingEvent)
                {
                    ChannelManagerImp.ChannelWebBrowser.BBrowserNavigating += new WebBrowserNavigatingEventHandler(this.WebBrowser_Navigating);
                }
                ChannelManagerImp.ChannelWebBrowser.Navigate(targetUrl);
                return true;
            }
            catch (System.Exception ex)
            {
                return false;
            }
        }

        private void WebBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            if (e.Url.ToString().StartsWith("mda://mmsres") && !string.IsNullOrEmpty(e.Url.Query))
            {
                string mdatype = GetParameter(e.Url.ToString(), "type");
                if (mdatype == "0")
                {
                    string mmsArgs = string.Empty;
                    string musicUrl = GetParameter(e.Url.ToString(), "picurl");
                    if (!string.IsNullOrEmpty(musicUrl))
                    {
                        mmsArgs = mmsArgs + "&picurl=" + musicUrl;
                    }
                    string strMmsTitle = GetParameter(e.Url.ToString(), "musicurl");
                    if (!string.IsNullOrEmpty(strMmsTitle))
                    {
                        mmsArgs = mmsArgs + "&musicurl=" + strMmsTitle;
                    }
                    this._host.ConversationManager.StartMms(this._host.MainWindow, true, mmsArgs, null);
                    e.Cancel = true;
                }
            }
        }
        private string GetParameter(string url, string type)
        {
            string value = string.Empty;
            int index = url.IndexOf(type);
            if (index != -1)
            {
                string temp = url.Substring(index);
                int mArgsIndex = temp.IndexOf('&');
                if (mArgsIndex == -1)
                {
                    value = temp.Substring(type.Length + 1);
                }
                else
                {
                    value = temp.Substring(type.Length + 1, mArgsIndex - type.Length - 1);
                }
            }
            return value;
        }
        /// <summary>
        /// Uses the same address rules as Load, but adds no version and does not navigate; it
        /// returns null if building the arguments throws.
        /// </summary>
        public string GetTargetUrl(string strUri, string args)
        {
            try
            {
                string targetUrl = strUri;
                if (string.IsNullOrEmpty(targetUrl))
                {
                    targetUrl = "about:blank";
                }
                else if (!string.IsNullOrEmpty(args))
                {
                    targetUrl += (targetUrl.IndexOf('?') < 0 ? '?' : '&');
                    targetUrl += GetArgsValue(args);
                }

                return targetUrl;
            }
            catch (System.Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 重置 到初始化地址
        /// </summary>
        public virtual void Reset()
        {
            // Does nothing until InitUrl has been set; the channel manager sets it after each
            // CreateChannel.
            if (!string.IsNullOrEmpty(_initUrl))
            {
                Load(_initUrl, string.Empty);
            }
        }

        /// <summary>
        /// Turns a comma-separated list of names into a query string. A bare name gets '=' and, for
        /// the known names, the matching value of the current user; an unknown bare name ends as
        /// "name=", and an item that already contains '=' is copied unchanged. Example: "c,x=1,sid"
        /// gives "c=&lt;ssic&gt;&amp;x=1&amp;sid=&lt;sid&gt;".
        /// </summary>
        private string GetArgsValue(string args)
        {
            if (string.IsNullOrEmpty(args))
            {
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder();
            User user = FrameworkWnd.AccountManager.CurrentUser;
            string[] items = args.Split(',');
            foreach (string item in items)
            {
                if (sb.Length > 0)
                {
                    sb.Append('&');
                }
                sb.Append(item);
                if (item.IndexOf('=') < 0)
                {
                    sb.Append('=');
                }
                switch (item)
                {
                    case "c":
                        sb.Append(user.SsicUrlEncoded);                        
                        break;
                    case "gender":
                        sb.Append(((int)user.PersonalInfo.Gender.Value).ToString());
                        break;
                    case "province":
                        sb.Append(user.PersonalInfo.Province.Value);
                        break;
                    case "city":
                        sb.Append(user.PersonalInfo.City.Value);
                        break;
                    case "avatarUrlBase":
                        // Only this value goes through UrlEncode here; province, city and mobile
                        // number are appended as they are.
                        sb.Append(HttpWebRequestHelper.UrlEncode(user.Configuration.SystemSetting.PortraitSetting.UriDownloadPortrait));
                        break;
                    case "mobileNo":
                        sb.Append(((PersonalInfoBase)user.PersonalInfo).MobileNo);
                        break;
                    case "sid":
                        sb.Append(user.Sid.ToString());
                        break;
                    case "t":
                        sb.Append(new Random().Next().ToString());
                        break;
                }
            }
            return sb.ToString();
        }
        #endregion

        #region 变量
        /// <summary>
        /// Set once by the constructor.
        /// </summary>
        IFrameworkWindow _host;
        /// <summary>
        /// 初始化访问的地址
        /// </summary>
        string _initUrl;
        #endregion
    }

    /// <summary>
    /// Matching channel: it loads MatchingPortal with user data sent as a POST body, and it sets
    /// itself as the page's script object so that the page can call the JavaScript API methods
    /// below.
    /// </summary>
    [ComVisibleAttribute(true)]
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public class BuddyMatchChannel : WebPageChannel
    {
        public BuddyMatchChannel(IFrameworkWindow host)
            : base(host)
        {
        }

        /// <summary>
        /// 匹配频道的Base Url
        /// </summary>
        private string BaseUrl
        {
            get
            {
                return FrameworkWnd.AccountManager.CurrentUser.Configuration.SystemSetting.ServerUriSetting.MatchingPortal;
            }
        }

        /// <summary>
        /// strUri is ignored, because the address always comes from the user's server settings, so
        /// Reset reloads the portal as well. Example: args "a=1" give
        /// "&lt;portal&gt;?a=1&amp;t=&lt;random&gt;", with args inserted as they are. With no
        /// portal it shows a blank page and still returns true.
        /// </summary>
        public override bool Load(string strUri, string args)
        {
            string targetUrl = BaseUrl;
            if (string.IsNullOrEmpty(targetUrl))
            {
                NavigateToBlankPage();
            }
            //加上ssic，城市，省份，性别，头像前缀，和随机数给webBrowser控件导航
            else
            {
                if (!string.IsNullOrEmpty(args))
                {
                    targetUrl = targetUrl + "?" + args + "&";
                }
                else
                {
                    targetUrl = targetUrl + "?";
                }
                InitUrl = targetUrl + "t=" + new Random().Next().ToString();
                // The logged address is the one from before t is added.
                ClientLogger.WriteBizOperation("速配", targetUrl);
                // The body holds c, gender, province, city, avatar base and its own random t,
                // encoded as UTF-8 form data.
                byte[] postData = CreatePostData(FrameworkWnd.AccountManager.CurrentUser);

                InnerWebBrowser.ObjectForScripting = this;
                // Navigates the inner WebBrowser directly with the POST body and a form content
                // type header, so the Navigating handler setup done by the base Load does not run
                // here.
                InnerWebBrowser.WebBrowser.Navigate(InitUrl, null, postData, "Content-Type: application/x-www-form-urlencoded\r\n");
            }
            return true;
        }

        /// <summary>
        /// Unlike GetArgsValue, this method puts avatarUrlBase in without URL-encoding it.
        /// </summary>
        private string getUrlArguments(User user)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("c={0}", user.SsicUrlEncoded);
            sb.AppendFormat("&gender={0}", ((int)user.PersonalInfo.Gender.Value).ToString());
            sb.AppendFormat("&province={0}", user.PersonalInfo.Province.Value);
            sb.AppendFormat("&city={0}", user.PersonalInfo.City.Value);
            sb.AppendFormat("&avatarUrlBase={0}", user.Configuration.SystemSetting.PortraitSetting.UriDownloadPortrait);
            sb.AppendFormat("&t={0}", new Random().Next().ToString());

            return sb.ToString();
        }

        private byte[] CreatePostData(User user)
        {
            string s = getUrlArguments(user);
            return Encoding.UTF8.GetBytes(s);
        }
        #region JavaScript API
        public void ShowAddBuddyWindow(string sidText)
        {
            // A sid that cannot be parsed leaves 0, which is passed on as it is.
            long sid = 0;
            long.TryParse(sidText, out sid);
            FrameworkWnd.ContactManager.ShowAddBuddyWindow(null, null, sid, string.Empty, null, Zenmevio.Common.ContactType.All);
        }
        public void ShowContactDetail(string contactUri)
        {
            FrameworkWnd.ContactManager.ShowContactDetail(contactUri);
        }
        public void StartConversation(string contactUri)
        {
            FrameworkWnd.ConversationManager.StartConversation(this.FrameworkWnd.MainWindow, ConversationOperation.None, contactUri);
        }
        public void StartIVR(string contactUri)
        {
            FrameworkWnd.IVRManager.StartIVR(this.FrameworkWnd.MainWindow, contactUri);
        }
        #endregion
    }
    /// <summary>
    /// 彩铃频道
    /// </summary>
    [ComVisibleAttribute(true)]
    public class CrbtChannel : WebPageChannel
    {
        public CrbtChannel(IFrameworkWindow host) : base(host) 
        {
        }

        /// <summary>
        /// 彩铃频道的Base Url
        /// </summary>
        private string BaseUrl
        {
            get
            {
                return FrameworkWnd.AccountManager.CurrentUser.Configuration.SystemSetting.ServerUriSetting.CrbtPortal;
            }
        }

        /// <summary>
        /// Posts province, city and c to CrbtPortal; strUri and args are ignored, and InitUrl
        /// becomes the bare portal address, so Reset repeats the post with the current user's
        /// values. Unlike BuddyMatchChannel, it leaves the browser's script object as it was.
        /// </summary>
        public override bool Load(string strUri, string args)
        {
            string targetUrl = BaseUrl;
            if (string.IsNullOrEmpty(targetUrl))
            {
                NavigateToBlankPage();
            }
            //带着ssic，城市，省份信息通过POST方式导航
            else
            {
                InitUrl = targetUrl;
                byte[] postData = CreatePostData(FrameworkWnd.AccountManager.CurrentUser);                
                InnerWebBrowser.WebBrowser.Navigate(InitUrl, null, postData, "Content-Type: application/x-www-form-urlencoded\r\n");
            }
            return true;
        }

        /// <summary>
        /// Fields come in the order province, city, c; province and city are not URL-encoded.
        /// </summary>
        private byte[] CreatePostData(User user)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("province={0}", user.PersonalInfo.Province.Value);
            sb.AppendFormat("&city={0}", user.PersonalInfo.City.Value);
            sb.AppendFormat("&c={0}", user.SsicUrlEncoded);
            return Encoding.UTF8.GetBytes(sb.ToString());
        }
    }
}
