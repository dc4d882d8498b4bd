/*
 * Wraps a Windows Media Player ActiveX control. It forwards play, pause, stop and seek to its
 * Ctlcontrols, exposes volume, mute and current-media metadata, and turns the control's
 * PlayStateChange and MediaError events into Ended, Playing, Paused and Stoped. Times cross this
 * API as ulong milliseconds while the control uses double seconds, so the getters and Seek convert
 * by 1000. The constructor subscribes to the control's events; Dispose unsubscribes them and drops
 * the control reference, after which members that use the control cannot be called.
 * AsyncUpdatedMusicItemInfoEventArgs carries a MusicItem.
 */
using AxWMPLib;
using WMPLib;
using System.IO;

namespace Zenmevio.Client.Pc.MusicPlayer
{
    /// <summary>
    /// 音乐播放类
    /// </summary>
    public class WindowsMediaPlayer
        : System.IDisposable
    {
        /// <summary>
        /// 播放器控件  
        /// </summary>
        private AxWMPLib.AxWindowsMediaPlayer _Player;

        /// <summary>
        /// 播放结束
        /// </summary>
        public event System.EventHandler Ended;
        void OnEnded(object sender, System.EventArgs args)
        {
            if (Ended != null)
                Ended(sender, args);
        }

        /// <summary>
        /// 正在播放
        /// </summary>
        public event System.EventHandler Playing;
        void OnPlaying(object sender, System.EventArgs args)
        {
            if (Playing != null)
                Playing(sender, args);
        }

        /// <summary>
        /// 正在暂停
        /// </summary>
        public event System.EventHandler Paused;
        void OnPaused(object sender, System.EventArgs args)
        {
            if (Paused != null)
                Paused(sender, args);
        }

        /// <summary>
        /// 正在停止
        /// </summary>
        public event System.EventHandler Stoped;
        void OnStoped(object sender, System.EventArgs args)
        {
            if (Stoped != null)
                Stoped(sender, args);
        }

        /// <summary>
        /// 是否静音
        /// </summary>
        private bool _Mute = false;
        /// <summary>
        /// 获取或设置 是否静音
        /// </summary>
        public bool Mute
        {
            get { return _Mute; }
            set
            {
                // Mute is tracked in a local field that starts false rather than being read from
                // the control. Only a change is written to the control's settings.
                if (_Mute == value)
                    return;

                _Mute = value;
                this._Player.settings.mute = _Mute;
            }
        }

        /// <summary>
        /// 获取或设置 音量大小
        /// </summary>
        public int Volume
        {
            // Passed straight through to the control's settings, so the control's own range
            // applies.
            get { return this._Player.settings.volume; }
            set { _Player.settings.volume = value; }
        }
        private string _url = null;
        /// <summary>
        /// 音频文件路径
        /// </summary>
        public string URL
        {
            get { return _url; }
            set 
            { 
                // Assigning the control's URL makes it load that media. The getter returns the
                // cached string rather than reading the control back.
                _url = value;
                _Player.URL = value;
            }
        }

        /// <summary>
        /// 获取音频文件长度
        /// </summary>
        public ulong AudioLength
        {
            get
            {
                // Returns 0 when nothing is loaded. Otherwise the duration in seconds becomes
                // milliseconds, truncated; for example, 215.5 becomes 215500.
                if (this._Player.currentMedia == null)
                    return 0;
                return (ulong)(_Player.currentMedia.duration * 1000.0);
            }
        }

        /// <summary>
        /// 获取当前音频播放位置
        /// </summary>
        public ulong CurrentPosition
        {
            get
            {
                // Converts seconds to milliseconds with truncation. There is no currentMedia check
                // here.
                return (ulong)(_Player.Ctlcontrols.currentPosition*1000.0);
            }
        }

        /// <summary>
        /// 获取音频文件信息
        /// </summary>
        public string Title
        {
            get
            {
                if (this._Player.currentMedia == null)
                    return null;

                // getItemInfo reads a named metadata attribute of the current media. The result is
                // null when nothing is loaded.
                return this._Player.currentMedia.getItemInfo("Title");
            }
        }

        /// <summary>
        /// 获取文件作者
        /// </summary>
        public string Author
        {
            get
            {
                if (this._Player.currentMedia == null)
                    return null;
                return this._Player.currentMedia.getItemInfo("Author");
            }
        }


        public MusicItem GetMusicInfo(string path)
        {
            // Returns null for a missing file. newMedia builds a media object for the path, so its
            // metadata is read without switching what the player has loaded.
            if (!File.Exists(path))
                return null;
            
            IWMPMedia media = _Player.newMedia(path);
            if (media == null) return null;

            return new MusicItem()
            {
                Author = media.getItemInfo("Author"),
                Duration = Double2TimeFormat(media.duration),
                Title = media.getItemInfo("Title"),
                URL = path
            };
        }

        /// <summary>
        /// 更新音频文件信息
        /// </summary>
        public void UpdateItemInfo(MusicItem item)
        {
            if (item == null)
                return;

            // A missing file is reported to the item through UpdateInfoFailure, and no metadata is
            // read.
            if (!File.Exists(item.URL))
            {
                item.UpdateInfoFailure();
                return;
            }
            // For a different file, a separate media object is read. For the file already loaded,
            // the player's live Title, Author and AudioLength are used.
            if (item.URL != _Player.URL)
            {
                IWMPMedia media = _Player.newMedia(item.URL);
                if (media == null) return;
                item.UpdateInfo(media.getItemInfo("Title"), media.getItemInfo("Author"),Double2TimeFormat(media.duration));
            }
            else
            {
                // This path formats with Ulong2TimeFormat, which pads hours to two digits, while
                // the other path uses Double2TimeFormat. For example, 3725 s gives 01:02:05 here
                // and 1:02:05 there.
                item.UpdateInfo(this.Title, this.Author, Ulong2TimeFormat(AudioLength));
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public WindowsMediaPlayer(AxWMPLib.AxWindowsMediaPlayer player)
        {
            // The wrapper needs a live control. Its events are attached here and detached in
            // Dispose.
            if (player == null)
                throw new System.ArgumentNullException();

            this._Player = player;
            this._Player.PlayStateChange += new AxWMPLib._WMPOCXEvents_PlayStateChangeEventHandler(_Player_PlayStateChange);
            this._Player.MediaError += new AxWMPLib._WMPOCXEvents_MediaErrorEventHandler(_Player_MediaError);
        }

        private void _Player_MediaError(object sender, _WMPOCXEvents_MediaErrorEvent e)
        {
            // A media error reaches listeners as a stop, with a null sender.
            this.OnStoped(null, null);
        }

        /// <summary>
        /// 快进快退到指定位置
        /// </summary>
        public void Seek(ulong pos)
        {
            // Converts milliseconds to seconds; for example, 90500 becomes 90.5.
            this._Player.Ctlcontrols.currentPosition = pos / 1000.0;
        }

        /// <summary>
        /// 停止播放音频
        /// </summary>
        public void Stop()
        {
            _Player.Ctlcontrols.stop();
        }

        /// <summary>
        /// 开始播放
        /// </summary>
        public void Play()
        {
            this._Player.Ctlcontrols.play();
        }

        /// <summary>
        /// 暂停播放
        /// </summary>
        public void Pause()
        {
            this._Player.Ctlcontrols.pause();
        }

        /// <summary>
        /// 播放状态改变
        /// </summary>
        void _Player_PlayStateChange(object sender, _WMPOCXEvents_PlayStateChangeEvent e)
        {
            // Only these four states map to events. Every state, including the others, is also
            // forwarded unchanged through PlayStateChange.
            if (e.newState == (int)WMPPlayState.wmppsMediaEnded)
                OnEnded(this, null);
            else if (e.newState == (int)WMPLib.WMPPlayState.wmppsPlaying)
                OnPlaying(this, null);
            else if (e.newState == (int)WMPLib.WMPPlayState.wmppsStopped)
                OnStoped(this, null);
            else if (e.newState == (int)WMPLib.WMPPlayState.wmppsPaused)
                OnPaused(this, null);

            this.OnPlayStateChange(sender, e);
        }

        /// <summary>
        /// 状态改变事件
        /// </summary>
        public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;
        void OnPlayStateChange(object sender, _WMPOCXEvents_PlayStateChangeEvent args)
        {
            if (null != PlayStateChange)
                PlayStateChange(sender, args);
        }

        /// <summary>
        /// 转换时间格式(双精度)
        /// </summary>
        string Double2TimeFormat(double time)
        {
            // Fractional seconds are truncated and hours are omitted when zero. For example, 65.7
            // gives 01:05.
            int Hour = (int)time / 3600;
            int Minute = ((int)time % 3600) / 60;
            int Seconds = ((int)time % 60);

            return string.Format("{0}{1}{2}", Hour == 0 ? null : Hour.ToString("d") + ":", Minute.ToString("d2") + ":", Seconds.ToString("d2"));
        }

        /// <summary>
        /// 转换时间格式(ulong)
        /// </summary>
        string Ulong2TimeFormat(ulong time)
        {
            // Milliseconds are reduced to whole seconds before the split into hours, minutes and
            // seconds.
            time /= 1000;

            int Hour = (int)time / 3600;
            int Minute = ((int)time % 3600) / 60;
            int Seconds = ((int)time % 60);

            return string.Format("{0}{1}{2}", Hour == 0 ? null : Hour.ToString("d2") + ":", Minute.ToString("d2") + ":", Seconds.ToString("d2"));
        }
        #region IDisposable 成员

        public void Dispose()
        {
            // Unsubscribing before the reference is dropped stops the control from calling back
            // into this object.
            this._Player.PlayStateChange -= _Player_PlayStateChange;
            this._Player.MediaError -= new _WMPOCXEvents_MediaErrorEventHandler(_Player_MediaError);
            this._Player = null;
        }

        #endregion
    }
    /// <summary>
    /// 异步更新事件对象
    /// </summary>

    public class AsyncUpdatedMusicItemInfoEventArgs : System.EventArgs
    {
        private MusicItem _MusicItem;
        /// <summary>
        /// 获取更新的musicItem
        /// </summary>       
        public MusicItem MusicItem
        {
            get { return _MusicItem; }
        }


        /// <summary>
        /// The item is fixed at construction, and the class exposes no setter.
        /// </summary>
        public AsyncUpdatedMusicItemInfoEventArgs(MusicItem item)
        {
            this._MusicItem = item;
        }
    }
}
