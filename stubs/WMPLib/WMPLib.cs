// Stand-in for WMPLib, the type library of the Windows Media Player ActiveX control, which
// cannot be had here (a media-playing host control). Only the members the music player and the
// ringback-tone page call. It plays no sound: AxWMPLib.AxWindowsMediaPlayer keeps the play
// state, position, playlist, volume and errors, so the callers run as they would.
using System.Collections.Generic;
using System.IO;

namespace WMPLib
{
    public enum WMPPlayState
    {
        wmppsUndefined = 0,
        wmppsStopped = 1,
        wmppsPaused = 2,
        wmppsPlaying = 3,
        wmppsScanForward = 4,
        wmppsScanReverse = 5,
        wmppsBuffering = 6,
        wmppsWaiting = 7,
        wmppsMediaEnded = 8,
        wmppsTransitioning = 9,
        wmppsReady = 10,
        wmppsReconnecting = 11,
        wmppsLast = 12
    }

    public interface IWMPMedia
    {
        string sourceURL { get; }
        string name { get; }
        double duration { get; }
        string getItemInfo(string bstrItemName);
    }

    public interface IWMPErrorItem
    {
        int errorCode { get; }
        string errorDescription { get; }
    }

    public interface IWMPError
    {
        int errorCount { get; }
        IWMPErrorItem this[int dwIndex] { get; }
        void clearErrorQueue();
    }

    public interface IWMPNetwork
    {
        void setProxySettings(string bstrProtocol, int lProxySetting);
        void setProxyName(string bstrProtocol, string bstrProxyName);
        void setProxyPort(string bstrProtocol, int lProxyPort);
        int getProxySettings(string bstrProtocol);
        string getProxyName(string bstrProtocol);
        int getProxyPort(string bstrProtocol);
    }

    public interface IWMPSettings
    {
        int volume { get; set; }
        bool mute { get; set; }
    }

    public interface IWMPPlaylist
    {
        int count { get; }
        IWMPMedia get_Item(int lIndex);
        void appendItem(IWMPMedia pIWMPMedia);
        void clear();
    }

    public interface IWMPControls
    {
        double currentPosition { get; set; }
        void play();
        void pause();
        void stop();
    }

    /// <summary>
    /// A media item made from its URL: the title is the file name, author and duration are not
    /// known without decoding, so they are empty and 0.
    /// </summary>
    public class WMPMedia : IWMPMedia
    {
        private readonly string _url;

        public WMPMedia(string url)
        {
            _url = url ?? string.Empty;
        }

        public string sourceURL { get { return _url; } }

        public string name { get { return getItemInfo("Title"); } }

        /// <summary>
        /// Always 0 in this stub, whereas Windows Media Player gives the clip's length in seconds
        /// once the media has been opened.
        /// </summary>
        public double duration { get { return 0d; } }

        public string getItemInfo(string bstrItemName)
        {
            switch (bstrItemName)
            {
                case "Title":
                    try { return Path.GetFileNameWithoutExtension(_url); }
                    catch (System.ArgumentException) { return _url; }
                case "SourceURL":
                    return _url;
                // Only Title and SourceURL are answered here, and any other attribute name gives
                // an empty string; Windows Media Player reads other attributes, such as Author,
                // from the media's metadata.
                default:
                    return string.Empty;
            }
        }
    }

    public class WMPErrorItem : IWMPErrorItem
    {
        private readonly int _code;
        private readonly string _description;

        public WMPErrorItem(int code, string description)
        {
            _code = code;
            _description = description;
        }

        public int errorCode { get { return _code; } }

        public string errorDescription { get { return _description; } }
    }

    public class WMPError : IWMPError
    {
        private readonly List<IWMPErrorItem> _items = new List<IWMPErrorItem>();

        public int errorCount { get { return _items.Count; } }

        public IWMPErrorItem this[int dwIndex] { get { return _items[dwIndex]; } }

        public void clearErrorQueue() { _items.Clear(); }

        internal void Add(IWMPErrorItem item) { _items.Add(item); }
    }

    public class WMPNetwork : IWMPNetwork
    {
        private readonly Dictionary<string, int> _settings = new Dictionary<string, int>();
        private readonly Dictionary<string, string> _names = new Dictionary<string, string>();
        private readonly Dictionary<string, int> _ports = new Dictionary<string, int>();

        public void setProxySettings(string bstrProtocol, int lProxySetting) { _settings[bstrProtocol] = lProxySetting; }
        public void setProxyName(string bstrProtocol, string bstrProxyName) { _names[bstrProtocol] = bstrProxyName; }
        public void setProxyPort(string bstrProtocol, int lProxyPort) { _ports[bstrProtocol] = lProxyPort; }

        public int getProxySettings(string bstrProtocol)
        {
            int v;
            return _settings.TryGetValue(bstrProtocol, out v) ? v : 1;
        }

        public string getProxyName(string bstrProtocol)
        {
            string v;
            return _names.TryGetValue(bstrProtocol, out v) ? v : string.Empty;
        }

        public int getProxyPort(string bstrProtocol)
        {
            int v;
            return _ports.TryGetValue(bstrProtocol, out v) ? v : 0;
        }
    }

    public class WMPSettings : IWMPSettings
    {
        private int _volume = 50;

        /// <summary>
        /// 0 to 100.
        /// </summary>
        public int volume
        {
            get { return _volume; }
            set { _volume = value < 0 ? 0 : value > 100 ? 100 : value; }
        }

        public bool mute { get; set; }
    }

    public class WMPPlaylist : IWMPPlaylist
    {
        private readonly List<IWMPMedia> _items = new List<IWMPMedia>();

        public int count { get { return _items.Count; } }

        public IWMPMedia get_Item(int lIndex) { return _items[lIndex]; }

        public void appendItem(IWMPMedia pIWMPMedia) { _items.Add(pIWMPMedia); }

        public void clear() { _items.Clear(); }
    }
}
