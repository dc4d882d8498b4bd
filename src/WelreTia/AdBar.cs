/*
 * Fetches advertisement bulletins over HTTP for a signed-in user and exposes them as a bar URL, a
 * notify-window URL and a parsed status-bar ad. When the owner goes Online, a timer tick queues a
 * thread-pool job that requests the AdBar, StatusBar and NotifyWnd bulletins. Each response's
 * update-hours attribute then registers a per-type timer that refetches only that type. Any other
 * status unregisters all of these timers. Results reach the UI through change events raised on the
 * UI thread, and AdInfo turns the status-bar ad element into an ordered list of text and image
 * items.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Zenmevio.Client.Base;
using Zenmevio.Client.Data;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;
using Zenmevio.Client;

namespace WelreTia
{
    /// <summary>
    /// Base for one piece of an ad's content; each subclass fills itself from the single XML child
    /// node that AdInfo.LoadXmlNode hands to it.
    /// </summary>
    public abstract class AdItemBase
    {
        public abstract void LoadXmlNode(XmlNode node);
    }

    public class TextAdItem : AdItemBase
    {
        private string _text;

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public override void LoadXmlNode(XmlNode node)
        {
            // The node given here is a text node, so Value holds its text directly; for an element
            // node Value would be null.
            this.Text = node.Value;
        }
    }

    public class LogoAdItem : AdItemBase
    {
        private string _src;
        private int _width;
        private int _height;

        public string Source
        {
            get { return _src; }
            set { _src = value; }
        }

        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public override void LoadXmlNode(XmlNode node)
        {
            this.Source = XmlHelper.ReadXmlAttributeString(node, "src");
            // A missing width or height attribute falls back to 0.
            this.Width  = XmlHelper.ReadXmlAttributeInt32(node, "width", 0);
            this.Height = XmlHelper.ReadXmlAttributeInt32(node, "height", 0);
        }
    }

    public class AdInfo
    {
        private List<AdItemBase> _items;
        private string _title;
        private string _href;

        public bool IsValid
        {
            // True only when an href was read and at least one text or img item was parsed, so an
            // ad made only of other elements counts as invalid.
            get { return !string.IsNullOrEmpty(_href) && _items.Count > 0; }
        }

        public List<AdItemBase> Items
        {
            get { return _items; }
            set { _items = value; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public string Href
        {
            get { return _href; }
            set { _href = value; }
        }

        public AdInfo()
        {
            _items = new List<AdItemBase>();
        }

        /// <summary>
        /// Replaces the whole content in place: the items are cleared before reading, so reloading
        /// the same instance never piles up old items. Children keep document order; for example
        /// &lt;ad href="h"&gt;Hi&lt;img src="a" width="16"/&gt;there&lt;/ad&gt; yields TextAdItem
        /// "Hi", LogoAdItem (width 16, height 0) and TextAdItem "there".
        /// </summary>
        public void LoadXmlNode(System.Xml.XmlNode node)
        {
            _items.Clear();

            _href = XmlHelper.ReadXmlAttributeString(node, "href");
            _title = XmlHelper.ReadXmlAttributeString(node, "title");

            AdItemBase item;

            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Text)
                {
                    item = new TextAdItem();
                }
                else if (child.NodeType == XmlNodeType.Element && child.Name == "img")
                {
                    item = new LogoAdItem();
                }
                else
                {
                    // Comments, CDATA sections and any element other than img are skipped and add
                    // no item.
                    continue;
                }

                item.LoadXmlNode(child);
                _items.Add(item);
            }
        }
    }

    /// <summary>
    /// Base for objects tied to one User: it rejects a null owner and forwards message sending and
    /// SIP request and response construction to that owner.
    /// </summary>
    public abstract class UserItemBase
    {
        private User _owner;

        public User Owner
        {
            get { return _owner; }
        }

        public UserItemBase(User owner)
        {
            if (owner == null) throw new ArgumentNullException("owner");
            _owner = owner;
        }

        /// <summary>
        /// Subclasses may override this; the default passes the message straight to the owner.
        /// </summary>
        internal virtual void SendSipMessage(SipMessageBase msg)
        {
            _owner.SendSipMessage(msg);
        }

        protected SipRequest CreateSipRequest(string method)
        {
            return Owner.CreateSipRequest(method);
        }

		protected SipRequestEx CreateSipRequestEx(string method, AsyncBizOperation op)
		{
			return Owner.CreateSipRequestEx(method, op);
		}

        protected SipRequest CreateSipRequest(string method, long callId, int cSeq)
        {
            return Owner.CreateSipRequest(method, callId, cSeq);
        }

		protected SipRequestEx CreateSipRequestEx(string method, long callId, int cSeq, AsyncBizOperation op)
		{
			return Owner.CreateSipRequestEx(method, callId, cSeq, op);
		}

        protected SipResponse CreateSipResponse(SipRequest req)
        {
            return Owner.CreateSipResponse(req);
        }

        protected SipResponse CreateSipResponse(SipRequest req, int statusCode, string reasonPhrease)
        {
            return Owner.CreateSipResponse(req, statusCode, reasonPhrease);
        }
    }

    public class AdManager : UserItemBase
    {
        const string BT_StatusBar = "StatusBar";
        const string BT_AdBar = "AdBar2008";
        const string BT_NotifyWnd = "NotifyWnd";
        const string BT_Logo = "Logo";

        /// <summary>
        /// Maps each bulletin type name to the tick handler that refetches it. RequestBulletin uses
        /// it to find which timer to register or unregister from the type string, and the offline
        /// path uses it to unregister all four handlers.
        /// </summary>
        Dictionary<string, EventHandler> _updateTickHandlers;
        string _urlAdBar;
        string _urlAdNotify;

        string GetAdUrl
        {
            get { return Owner.Configuration.SystemSetting.ServerUriSetting.UriGetAD; }
        }

        public string AdBarUrl
        {
            get { return this._urlAdBar; }
            set 
            {
                if (this._urlAdBar != value && this.AdBarUrlChanged != null)
                {
                    this._urlAdBar = value;
                    FuncDispatcher.InvokeEventHandlerInUiThread(this, this.AdBarUrlChanged, EventArgs.Empty);
                }
            }
        }

        AdInfo _adStatusBar;

        public event EventHandler AdBarUrlChanged;

        public event EventHandler AdStatusBarChanged;

        public event EventHandler AdNotifyUrlChanged;

        public AdInfo AdStatusBar
        {
            get { return _adStatusBar; }
        }

        public string AdNotifyUrl
        {
            get { return _urlAdNotify; }
            set 
            {
                if (_urlAdNotify != value && AdNotifyUrlChanged != null)
                {
                    _urlAdNotify = value;
                    FuncDispatcher.InvokeEventHandlerInUiThread(this, AdNotifyUrlChanged, EventArgs.Empty);
                }
            }
        }

        internal AdManager(User owner) : base(owner)
        {
            _updateTickHandlers = new Dictionary<string, EventHandler>();
            _updateTickHandlers.Add(BT_AdBar, AdBar_UpdateTick);
            _updateTickHandlers.Add(BT_StatusBar, StatusBar_UpdateTick);
            _updateTickHandlers.Add(BT_NotifyWnd, NotifyWnd_UpdateTick);
            _updateTickHandlers.Add(BT_Logo, Logo_UpdateTick);

            // One AdInfo instance lives for the manager's lifetime, and refreshes reload it in
            // place rather than replacing it, so a reference taken from AdStatusBar stays current.
            _adStatusBar = new AdInfo();
            owner.RealtimeStatusChanged += owner_RealtimeStatusChanged;
        }

        /// <summary>
        /// Online registers the all-types fetch tick with period 1800. Any other status removes
        /// that tick and every per-type refresh timer, so no fetches are scheduled while the user
        /// is not Online.
        /// </summary>
        void owner_RealtimeStatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            if (e.NewStatus == UserAccountStatus.Online)
            {
                GlobalTimer.Register(AdAll_UpdateTick, 1800, TimerHandlerPriority.AboveNormal);
            }
            else
            {
                GlobalTimer.Unregister(AdAll_UpdateTick);
                foreach (EventHandler handler in _updateTickHandlers.Values)
                {
                    GlobalTimer.Unregister(handler);
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. A null or non-string state becomes the empty string, and
        /// the all-types tick passes no state. The empty string selects the AdBar, StatusBar and
        /// NotifyWnd branches, while a specific type name selects only its own branch. Any
        /// exception is logged and swallowed, so a failed fetch does not end the worker.
        /// </summary>
        void InnerGetAdInfo(object state)
        {
            try
            {
                string bulletinType = state is string ? (string)state : string.Empty;

                XmlNode node;

                if (bulletinType.Length == 0 || bulletinType == BT_AdBar)
                {
                    node = RequestBulletin(BT_AdBar);
                    // A missing bulletin sets the bar URL to empty rather than keeping the
                    // previous one.
                    AdBarUrl = node != null ? node.InnerText : string.Empty;
                }

                if (bulletinType.Length == 0 || bulletinType == BT_StatusBar)
                {
                    node = RequestBulletin(BT_StatusBar);
                    if (node != null)
                    {
                        // Only the first ad child is loaded. If there is none, the previous
                        // status-bar ad and its items are kept and no event is raised.
                        XmlNode adNode = node.SelectSingleNode("ad");
                        if (adNode != null)
                        {
                            _adStatusBar.LoadXmlNode(adNode);
                            FuncDispatcher.InvokeEventHandlerInUiThread(this, AdStatusBarChanged, EventArgs.Empty);
                        }
                    }
                }

                if (bulletinType.Length == 0 || bulletinType == BT_NotifyWnd)
                {
                    node = RequestBulletin(BT_NotifyWnd);
                    // A missing notify bulletin leaves the previous URL in place, unlike the bar
                    // URL above.
                    if (node != null)
                    {
                        AdNotifyUrl = node.InnerText;
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteBizOperation("获取广告信息", ex.ToString(), 20);
            }
        }

        /// <summary>
        /// Returns the bulletin element. It returns null for an empty body, for a response without
        /// a bulletin child, or on any failure; failures are recorded through SoldetiaManager
        /// instead of being thrown. Reading a bulletin also reschedules that type's own refresh
        /// timer.
        /// </summary>
        XmlNode RequestBulletin(string bulletinType)
        {
            // For example, if UriGetAD is u, the AdBar request goes to u?BulletinType=AdBar2008.
            string url = GetAdUrl + "?BulletinType=" + bulletinType;
            ClientLogger.WriteBizOperation("获取广告信息", url);

            try
            {
                System.Net.HttpWebRequest req = ConnectionFactory.CreateHttpWebRequest(url, Owner, false, true);

                using (System.Net.HttpWebResponse resp = (System.Net.HttpWebResponse)req.GetResponse())
                {
                    // ContentLength is -1 when the server sends no length, so only 0 means
                    // empty.
                    if (resp.ContentLength == 0)
                    {
                        ClientLogger.WriteBizOperation("广告信息为空");
                        return null;
                    }

                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    using (System.IO.StreamReader reader = new System.IO.StreamReader(resp.GetResponseStream(), true))
                    {
                        string xml = reader.ReadToEnd();
                        ClientLogger.WriteBizOperation("广告信息", xml);
                        xmlDoc.LoadXml(xml);
                    }

                    // The bulletin is looked up only as a direct child of the root element, not
                    // anywhere in the document.
                    XmlNode bulletin = xmlDoc.DocumentElement.SelectSingleNode("bulletin");
                    if (bulletin != null)
                    {
                        // The timer period is update-hours multiplied by 36000; for example,
                        // update-hours="2" registers with 72000. A value of 0, a missing attribute
                        // or a negative value unregisters that type's timer, so the type is no
                        // longer refreshed.
                        int hourPeriod = XmlHelper.ReadXmlAttributeInt32(bulletin, "update-hours", 0);
                        // Indexing throws for a type with no entry in the map, and the catch below
                        // turns that into a null result.
                        EventHandler handler = _updateTickHandlers[bulletinType];
                        if (hourPeriod > 0)
                        {
                            GlobalTimer.Register(handler, hourPeriod * 36000);
                        }
                        else
                        {
                            GlobalTimer.Unregister(handler);
                        }
                    }
                    resp.Close();
                    return bulletin;
                }
            }
            catch
            {
                string err = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>", User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), "", "http", "获取广告信息发生错误");
                Owner.SoldetiaManager.Record(err);
                return null;
            }
        }

        void AdAll_UpdateTick(object sender, EventArgs e)
        {
            // Unregisters itself first, so the all-types fetch runs once per Online registration;
            // later refreshes come only from the per-type timers set in RequestBulletin.
            GlobalTimer.Unregister(AdAll_UpdateTick);
            // A tick that fires after the user has left Online fetches nothing.
            if (Owner.Status != UserAccountStatus.Online)
            {
                return;
            }
            System.Threading.ThreadPool.QueueUserWorkItem(InnerGetAdInfo);
        }

        void AdBar_UpdateTick(object sender, EventArgs e)
        {
            // Each per-type tick stays registered and queues a fetch of only its own bulletin
            // type, skipping the fetch while the user is not Online.
            if (Owner.Status != UserAccountStatus.Online)
            {
                return;
            }
            System.Threading.ThreadPool.QueueUserWorkItem(InnerGetAdInfo, BT_AdBar);
        }

        void StatusBar_UpdateTick(object sender, EventArgs e)
        {
            if (Owner.Status != UserAccountStatus.Online)
            {
                return;
            }
            System.Threading.ThreadPool.QueueUserWorkItem(InnerGetAdInfo, BT_StatusBar);
        }

        void NotifyWnd_UpdateTick(object sender, EventArgs e)
        {
            if (Owner.Status != UserAccountStatus.Online)
            {
                return;
            }
            System.Threading.ThreadPool.QueueUserWorkItem(InnerGetAdInfo, BT_NotifyWnd);
        }

        void Logo_UpdateTick(object sender, EventArgs e)
        {
            if (Owner.Status != UserAccountStatus.Online)
            {
                return;
            }
            System.Threading.ThreadPool.QueueUserWorkItem(InnerGetAdInfo, BT_Logo);
        }
    }
}
