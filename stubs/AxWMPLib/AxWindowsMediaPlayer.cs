// Stand-in for AxWMPLib.AxWindowsMediaPlayer, the Windows Forms host of the Windows Media Player
// ActiveX control, which cannot be had here. It is a plain control that plays no sound: it keeps
// the URL, playlist, play state, position (by the clock while "playing"), volume and mute, raises
// PlayStateChange on each change, and reports a missing local file through MediaError/ErrorEvent
// and the Error queue, so the music player and the ringback-tone page run as they would. Shown, it
// draws its play/pause and stop buttons and the state, which answer clicks.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using WMPLib;

namespace AxWMPLib
{
    public class _WMPOCXEvents_PlayStateChangeEvent
    {
        public int newState;

        public _WMPOCXEvents_PlayStateChangeEvent(int newState)
        {
            this.newState = newState;
        }
    }

    public delegate void _WMPOCXEvents_PlayStateChangeEventHandler(object sender, _WMPOCXEvents_PlayStateChangeEvent e);

    public class _WMPOCXEvents_MediaErrorEvent
    {
        public object pMediaObject;

        public _WMPOCXEvents_MediaErrorEvent(object pMediaObject)
        {
            this.pMediaObject = pMediaObject;
        }
    }

    public delegate void _WMPOCXEvents_MediaErrorEventHandler(object sender, _WMPOCXEvents_MediaErrorEvent e);

    public class AxWindowsMediaPlayer : Control, ISupportInitialize
    {
        /// <summary>
        /// The error code the real control gives a file it cannot open.
        /// </summary>
        public const int FileNotFoundError = unchecked((int)0xC00D1197);

        private readonly PlayerControls _controls;
        private readonly WMPSettings _settings = new WMPSettings();
        private readonly WMPNetwork _network = new WMPNetwork();
        private readonly WMPPlaylist _playlist = new WMPPlaylist();
        private readonly WMPError _error = new WMPError();
        private IWMPMedia _currentMedia;
        private WMPPlayState _playState = WMPPlayState.wmppsUndefined;

        public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;
        public event _WMPOCXEvents_MediaErrorEventHandler MediaError;
        public event EventHandler ErrorEvent;

        public AxWindowsMediaPlayer()
        {
            _controls = new PlayerControls(this);
        }

        public AxHost.State OcxState { get; set; }

        public ContainerControl ContainingControl { get; set; }

        public void BeginInit() { }

        /// <summary>
        /// As AxHost's, a player already placed in a created parent is created now, visible or
        /// not (the ring-back tone page waits for IsHandleCreated).
        /// </summary>
        public void EndInit()
        {
            if (Parent != null && Parent.IsHandleCreated && !IsHandleCreated)
                CreateHandle();
        }

        /// <summary>
        /// Setting a URL makes it the current media and plays it, as the real control does.
        /// </summary>
        public string URL
        {
            get { return _currentMedia == null ? string.Empty : _currentMedia.sourceURL; }
            set
            {
                _playlist.clear();
                if (string.IsNullOrEmpty(value))
                {
                    _controls.stop();
                    _currentMedia = null;
                    return;
                }
                _currentMedia = newMedia(value);
                _playlist.appendItem(_currentMedia);
                _controls.play();
            }
        }

        public IWMPMedia currentMedia
        {
            get { return _currentMedia; }
            set { _currentMedia = value; }
        }

        public IWMPControls Ctlcontrols { get { return _controls; } }

        public IWMPSettings settings { get { return _settings; } }

        public IWMPNetwork network { get { return _network; } }

        public IWMPPlaylist currentPlaylist { get { return _playlist; } }

        public IWMPError Error { get { return _error; } }

        public WMPPlayState playState { get { return _playState; } }

        public IWMPMedia newMedia(string bstrURL)
        {
            return new WMPMedia(bstrURL);
        }

        private void SetState(WMPPlayState state)
        {
            if (_playState == state)
                return;
            _playState = state;
            Invalidate();
            if (PlayStateChange != null)
                PlayStateChange(this, new _WMPOCXEvents_PlayStateChangeEvent((int)state));
        }

        /// <summary>
        /// The player's own controls, as the real one shows them when visible: a play/pause
        /// button, a stop button, then the state and the current media's title.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int h = ClientSize.Height;
            bool playing = _playState == WMPPlayState.wmppsPlaying;
            e.Graphics.DrawRectangle(SystemPens.ControlDark, 2, 2, h - 5, h - 5);
            e.Graphics.DrawRectangle(SystemPens.ControlDark, h + 1, 2, h - 5, h - 5);
            TextRenderer.DrawText(e.Graphics, playing ? "||" : ">", Font, new Rectangle(2, 2, h - 4, h - 4), ForeColor);
            TextRenderer.DrawText(e.Graphics, "[]", Font, new Rectangle(h + 1, 2, h - 4, h - 4), ForeColor);
            IWMPMedia media = _currentMedia ?? (_playlist.count > 0 ? _playlist.get_Item(0) : null);
            string text = _playState.ToString().Substring(5) + (media != null ? "  " + media.name : string.Empty);
            TextRenderer.DrawText(e.Graphics, text, Font, new Rectangle(2 * h + 2, 0, Math.Max(0, ClientSize.Width - 2 * h - 2), h), ForeColor, TextFormatFlags.VerticalCenter);
        }

        /// <summary>The first button plays or pauses, the second stops.</summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            int h = ClientSize.Height;
            if (e.X < h)
            {
                if (_playState == WMPPlayState.wmppsPlaying)
                    _controls.pause();
                else
                    _controls.play();
            }
            else if (e.X < 2 * h)
            {
                _controls.stop();
            }
        }

        /// <summary>
        /// False, with the error raised, when the media is a local file that is not there.
        /// </summary>
        private bool CanOpen(IWMPMedia media)
        {
            string url = media.sourceURL;
            Uri uri;
            bool remote = Uri.TryCreate(url, UriKind.Absolute, out uri) && !uri.IsFile;
            if (remote || File.Exists(url))
                return true;
            _error.Add(new WMPErrorItem(FileNotFoundError, "Cannot find the file: " + url));
            if (MediaError != null)
                MediaError(this, new _WMPOCXEvents_MediaErrorEvent(media));
            if (ErrorEvent != null)
                ErrorEvent(this, EventArgs.Empty);
            return false;
        }

        private class PlayerControls : IWMPControls
        {
            private readonly AxWindowsMediaPlayer _owner;
            private readonly Stopwatch _clock = new Stopwatch();
            private double _startPosition;

            public PlayerControls(AxWindowsMediaPlayer owner)
            {
                _owner = owner;
            }

            public double currentPosition
            {
                get { return _startPosition + _clock.Elapsed.TotalSeconds; }
                set
                {
                    _startPosition = value < 0 ? 0 : value;
                    if (_clock.IsRunning)
                        _clock.Restart();
                    else
                        _clock.Reset();
                }
            }

            public void play()
            {
                // a playlist refilled since (the ring-back page's next buddy) plays its own first item
                if (_owner._playlist.count > 0 && !InPlaylist(_owner._currentMedia))
                    _owner._currentMedia = _owner._playlist.get_Item(0);
                if (_owner._currentMedia == null || _owner._playState == WMPPlayState.wmppsPlaying)
                    return;
                _owner.SetState(WMPPlayState.wmppsTransitioning);
                if (!_owner.CanOpen(_owner._currentMedia))
                {
                    _owner.SetState(WMPPlayState.wmppsReady);
                    return;
                }
                _clock.Start();
                _owner.SetState(WMPPlayState.wmppsPlaying);
            }

            private bool InPlaylist(IWMPMedia media)
            {
                for (int i = 0; i < _owner._playlist.count; i++)
                {
                    if (_owner._playlist.get_Item(i) == media)
                        return true;
                }
                return false;
            }

            public void pause()
            {
                if (_owner._playState != WMPPlayState.wmppsPlaying)
                    return;
                _clock.Stop();
                _owner.SetState(WMPPlayState.wmppsPaused);
            }

            public void stop()
            {
                if (_owner._playState == WMPPlayState.wmppsUndefined || _owner._playState == WMPPlayState.wmppsStopped)
                    return;
                _clock.Reset();
                _startPosition = 0;
                _owner.SetState(WMPPlayState.wmppsStopped);
            }
        }
    }
}
