/*
 * Provides a WinForms control strip for a music player. It hosts a hidden ActiveX Windows Media
 * Player, wraps it in a WindowsMediaPlayer object, and turns button clicks, trackbar drags and a
 * one-second timer into calls on that wrapper. The wrapper's Playing, Paused, Stoped and Ended
 * events come back through the On... handlers. These record the state through SetPlayState, which
 * swaps the play button image and starts or stops the progress timer, and then re-raise the
 * control's own events. Previous and next clicks only raise PrevMusic or NextMusic, and so does a
 * play click with no current item; the host answers by calling Play. The file also declares the
 * PlayState and PlayMode enums.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace Zenmevio.Client.Pc.MusicPlayer
{
    /// <summary>
    /// PlayerOption 播放器相应工具
    /// </summary>
    public class PlayerOption : UserControl
    {
        #region Private Memeber(字段)

        /// <summary>
        /// Written only by the IsPlayEnabled setter and read by SetPlayButtonImage; the
        /// IsPlayEnabled getter reads btnPlay.Enabled instead of this field.
        /// </summary>
        private Boolean _IsPlayEnabled;
        private Boolean _IsPrevEnabled;
        private Boolean _IsNextEnabled;
        /// <summary>
        /// Mirrors the mute flag last sent to _WMPlayer. The Mute setter, btnAudio_Click and
        /// trackbarVolume_Scroll change it, and each also pushes it to the player and refreshes
        /// btnAudio's image.
        /// </summary>
        private bool _Mute;
        /// <summary>
        /// The play and pause images are kept here rather than set on the button once, because
        /// SetPlayButtonImage swaps btnPlay between them as the play state changes.
        /// </summary>
        private Image _PlayImage;
        private Image _PauseImage;
        /// <summary>
        /// SetMuteButtonImage chooses between these two images according to _Mute.
        /// </summary>
        private Image _AudioonImage;
        private Image _AudiooffImage;
        /// <summary>
        /// Only recorded and shown through the mode buttons' DownState; nothing in this class
        /// changes playback based on it.
        /// </summary>
        private PlayMode _PlayMode;
        /// <summary>
        /// Created in the constructor around axWindowsMediaPlayer; every playback, seek, volume and
        /// mute call goes through this wrapper.
        /// </summary>
        private WindowsMediaPlayer _WMPlayer;
        /// <summary>
        /// Holds Playing, the enum's zero value, until SetPlayState first assigns a different
        /// state.
        /// </summary>
        private PlayState _PlayState;
        /// <summary>
        /// Set by Play and cleared to null by OnStoped and OnEnded; PlayAndPause treats null as
        /// "nothing loaded" and asks the host for the next track.
        /// </summary>
        private MusicItem _CurrentMusicItem;

        #endregion

        #region Controls(控件)

        private System.ComponentModel.IContainer components;
        private ButtonEx btnPrev;
        private ButtonEx btnPlay;
        private ButtonEx btnNext;
        private ButtonEx btnAudio;
        private TrackBarEx trackbarVolume;
        private TrackBarEx trackbarProgress;
        /// <summary>
        /// Enabled by SetPlayState only while the state is Playing, and disabled directly by Stop.
        /// </summary>
        private System.Windows.Forms.Timer timeProgress;
        private ButtonEx btnRandom;
        private ButtonEx btnCyc;
        private ButtonEx btnSingleRepeat;
        private InfoDisplay infoDisplay;
        private ButtonEx btnOrder;

        /// <summary>
        /// Created when the field is initialised, configured and added to Controls in the
        /// constructor, then stopped, disposed and set to null by RemoveWindowsMediaPlayers.
        /// </summary>
        public AxWMPLib.AxWindowsMediaPlayer axWindowsMediaPlayer = new AxWMPLib.AxWindowsMediaPlayer();

        #endregion

        #region Public Properties(属性)

        /// <summary>
        /// 设置播放按钮的Image图片
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image PlayButtonImage
        {
            // Write-only; stores the image and re-picks btnPlay's image, so setting it while
            // Playing leaves the pause image showing.
            set
            {
                _PlayImage = value;
                SetPlayButtonImage();
            }
        }

        /// <summary>
        /// 设置暂停按钮的Image图片
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Image PauseButtonImage
        {
            // Stores the image and re-picks btnPlay's image; it only appears while the state is
            // Playing.
            set
            {
                _PauseImage = value;
                SetPlayButtonImage();
            }
        }

        /// <summary>
        /// 设置上一首按钮的Image图片
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Image PrevButtonImage
        {
            // Write-only; the image goes straight to the button and no copy is kept here.
            set
            {
                this.btnPrev.Image = value;
            }
        }

        /// <summary>
        /// 设置下一首按钮的Image图片
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Image NextButtonImage
        {
            set
            {
                this.btnNext.Image = value;
            }
        }

        /// <summary>
        /// Write-only; sets the image of the sequential-order mode button directly.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image OrderButtonImage
        {
            set
            {
                this.btnOrder.Image = value;
            }
        }

        /// <summary>
        /// Write-only; sets the image of the Cyc mode button directly.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image CycButtonImage
        {
            set
            {
                this.btnCyc.Image = value;
            }
        }

        /// <summary>
        /// 设置随机播放按钮的Image图片
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Image RandomButtonImage
        {
            set
            {
                this.btnRandom.Image = value;
            }
        }

        /// <summary>
        /// 设置单曲循环按钮的Image图片
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image SingleRepeatButtonImage
        {
            set
            {
                this.btnSingleRepeat.Image = value;
            }
        }

        /// <summary>
        /// 设置进度条的Image图片
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Image ProgressImage
        {
            set
            {
                trackbarProgress.Image = value;
            }
        }

        /// <summary>
        /// 设置音量条的Image图片
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image VolumeImage
        {
            set
            {
                trackbarVolume.Image = value;
            }
        }

        /// <summary>
        /// 设置打开声音按钮的Image图片
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Image AudioOnImage
        {
            // Only stores the image; btnAudio is not refreshed here, so it shows up at the next
            // SetMuteButtonImage call: a mute toggle, a volume drag while muted, or a Mute set.
            set
            {
                _AudioonImage = value;
            }
        }

        /// <summary>
        /// 设置关闭声音按钮的Image图片
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image AudioOffImage
        {
            // Only stores the image; like AudioOnImage, it reaches btnAudio at the next
            // SetMuteButtonImage call.
            set
            {
                _AudiooffImage = value;
            }
        }

        /// <summary>
        /// 设置信息面板的Image图片
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image InfoDisplayImage
        {
            // Passes the image to the info panel's background, which the designer code centres.
            set
            {
                infoDisplay.BackgroundImage = value;
            }
        }

        /// <summary>
        /// 播放方式（顺序播放，随机播放，循环播放，单曲循环）
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public PlayMode PlayMode
        {
            get
            {
                return _PlayMode;
            }
            // Returns early when the mode is unchanged. Otherwise exactly one of the four mode
            // buttons is pressed and the other three are released, so they act like radio buttons.
            // The setter never raises PlayModeChanged; only the mode button click handlers do.
            set
            {
                if (_PlayMode == value)
                {
                    return;
                }
                _PlayMode = value;
                switch (value)
                {
                    case PlayMode.Order:
                        btnOrder.DownState = true;
                        btnCyc.DownState = false;
                        btnRandom.DownState = false;
                        btnSingleRepeat.DownState = false;
                        break;
                    case PlayMode.SingleRepeat:
                        btnOrder.DownState = false;
                        btnCyc.DownState = false;
                        btnRandom.DownState = false;
                        btnSingleRepeat.DownState = true;
                        break;
                    case PlayMode.Random:
                        btnOrder.DownState = false;
                        btnCyc.DownState = false;
                        btnRandom.DownState = true;
                        btnSingleRepeat.DownState = false;
                        break;
                    case PlayMode.Cyc:
                        btnOrder.DownState = false;
                        btnCyc.DownState = true;
                        btnRandom.DownState = false;
                        btnSingleRepeat.DownState = false;
                        break;
                }
                // Repaints this control after the mode buttons' pressed states change.
                this.Invalidate();
            }
        }

        /// <summary>
        /// 播放按钮是否可用
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Boolean IsPlayEnabled
        {
            // Reads the button itself, so it also reflects Play, which enables btnPlay without
            // going through this setter.
            get
            {
                return btnPlay.Enabled;
            }
            set
            {
                _IsPlayEnabled = value;
                btnPlay.Enabled = value;
            }
        }

        /// <summary>
        /// 上一首按钮是否可用
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Boolean IsPrevEnabled
        {
            get
            {
                return _IsPrevEnabled;
            }
            set
            {
                // Both the field and the button are set, so the getter returns the last value set
                // here.
                _IsPrevEnabled = value;
                btnPrev.Enabled = value;
            }
        }

        /// <summary>
        /// 下一首按钮是否可用
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Boolean IsNextEnabled
        {
            get
            {
                return _IsNextEnabled;
            }
            set
            {
                _IsNextEnabled = value;
                btnNext.Enabled = value;
            }
        }

        /// <summary>
        /// 静音
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Boolean Mute
        {
            get { return _Mute; }
            // Sets the value rather than toggling it: the player gets the flag first, then the
            // field and the button image follow.
            set
            {
                _WMPlayer.Mute = value;
                _Mute = value;
                SetMuteButtonImage();
            }
        }

        /// <summary>
        /// 播放状态
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public PlayState PlayState
        {
            // Read-only; it changes only through SetPlayState, which runs when the wrapper raises
            // its play events.
            get { return _PlayState; }
        }

        /// <summary>
        /// 当前播放的音乐项
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public MusicItem CurrentMusicItem
        {
            get { return _CurrentMusicItem; }
        }


        /// <summary>
        /// 音量
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Int32 Volume
        {
            // Reads the trackbar rather than the player; the constructor gives it a range of 0 to
            // 100 and casts the ulong value back to int.
            get
            {
                return (int)this.trackbarVolume.Value;
            }

            // Sends the level to the player, then moves the trackbar. In the default unchecked
            // context, a negative int converts to a very large ulong, so keep values within the
            // 0–100 range. Unlike a volume drag, this does not clear mute.
            set
            {
                _WMPlayer.Volume = value;
                this.trackbarVolume.Value = (ulong)value;
            }
        }

        #endregion

        #region Public Events

        /// <summary>
        /// 上一首
        /// </summary>
        public event EventHandler PrevMusic;

        /// <summary>
        /// 下一首
        /// </summary>
        public event EventHandler NextMusic;

        /// <summary>
        /// 停止
        /// </summary>
        public event EventHandler Stoped;

        /// <summary>
        /// 正在播放
        /// </summary>
        public event EventHandler Playing;

        /// <summary>
        /// 已暂停
        /// </summary>
        public event EventHandler Paused;

        /// <summary>
        /// 已完成
        /// </summary>
        public event EventHandler Ended;

        /// <summary>
        /// 播放模式改变
        /// </summary>
        public event EventHandler PlayModeChanged;

        /// <summary>
        /// 音乐项信息已异步更新
        /// </summary>
        public event EventHandler AsyncUpdatedMusicItemInfo;

        /// <summary>
        /// Passes on the raw ActiveX play-state event that _WMPlayer raises, without turning it
        /// into a PlayState.
        /// </summary>
        public event AxWMPLib._WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;

        #endregion

        #region Public Method(公共方法)

        /// <summary>
        /// 播放指定的音乐
        /// </summary>
        /// <param name="musicItem">音乐项</param>
        /// <param name="autoPlay">是否自动播放</param>
        public void Play(MusicItem musicItem, Boolean autoPlay)
        {
            // A null item is ignored: the current item, the URL and the info panel keep their
            // previous values.
            if (musicItem == null)
            {
                return;
            }
            // The wrapper gets the new URL before Play is called, so the play call applies to this
            // item. With autoPlay false the item is only loaded, and the play button is enabled so
            // the user can start it.
            _WMPlayer.URL = musicItem.URL;
            _CurrentMusicItem = musicItem;
            // Enables the button directly, so _IsPlayEnabled keeps its old value.
            btnPlay.Enabled = true;
            if (autoPlay)
            {
                _WMPlayer.Play();
            }
            // The panel shows the new title and author even when autoPlay is false.
            infoDisplay.Title = musicItem.Title;
            infoDisplay.Author = musicItem.Author;
        }

        /// <summary>
        /// 播放/暂停按钮的指定动作
        /// </summary>
        public void PlayAndPause()
        {
            // With no current item (at start-up, or after OnStoped or OnEnded cleared it), a play
            // click raises NextMusic with null sender and args so the host can pick a track and
            // call Play.
            if (_CurrentMusicItem == null)
            {
                OnNextMusic(null, null);
                return;
            }
            // Toggles on the recorded state: only Playing leads to Pause, while Paused, Stoped and
            // Ended all lead to Play. _PlayState itself changes later, when the wrapper raises its
            // events.
            if (_PlayState == PlayState.Playing)
            {
                _WMPlayer.Pause();
            }
            else
            {
                _WMPlayer.Play();
            }
        }

        /// <summary>
        /// 获取音乐文件信息
        /// </summary>
        /// <param name="path">音乐文件路径的全名</param>
        public MusicItem GetMusicInfo(String path)
        {
            // Passes the path straight to the wrapper, which builds the returned item.
            return _WMPlayer.GetMusicInfo(path);
        }

        /// <summary>
        /// 更新项信息
        /// </summary>
        /// <param name="item">需更新信息的项</param>
        public void UpdateItemInfo(MusicItem item)
        {
            // Delegates to the wrapper; the info panel is not refreshed here, which
            // UpdateCurrentItemInfo does for the current item.
            _WMPlayer.UpdateItemInfo(item);
        }

        /// <summary>
        /// 更新当前播放项的信息
        /// </summary>
        public void UpdateCurrentItemInfo()
        {
            // Re-reads Title and Author from the current item object so changes made to it appear
            // on the panel; does nothing when no item is loaded.
            if (_CurrentMusicItem != null)
            {
                infoDisplay.Title = _CurrentMusicItem.Title;
                infoDisplay.Author = _CurrentMusicItem.Author;
            }
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            // This method does not clear _CurrentMusicItem or _PlayState; those change only in
            // OnStoped when the wrapper raises Stoped.
            _WMPlayer.Stop();
            //清空播放的Url
            this._WMPlayer.URL = "";
            infoDisplay.Title = "欢迎使用飞信音乐";
            infoDisplay.Author = "";
            // The timer is turned off directly so the time text and progress bar stop updating;
            // the bar is reset to its minimum and the duration text cleared.
            timeProgress.Enabled = false;
            infoDisplay.Duration = "";
            trackbarProgress.Value = trackbarProgress.Minimum;
        }

        /// <summary>
        /// 移除WindowsMediaPlayer控件
        /// </summary>
        public void RemoveWindowsMediaPlayers()
        {
            // Only the four mode button handlers are removed here; the other button, trackbar,
            // timer and wrapper handlers stay attached until Dispose.
            btnOrder.Click -= new EventHandler(this.btnOrder_Click);
            btnCyc.Click -= new EventHandler(this.btnCyc_Click);
            btnRandom.Click -= new EventHandler(this.btnRandom_Click);
            btnSingleRepeat.Click -= new EventHandler(this.btnSingleRepeat_Click);

            // Playback is stopped before the control leaves Controls and is disposed. The field is
            // null afterwards, so a second call throws a NullReferenceException here.
            this.axWindowsMediaPlayer.Ctlcontrols.stop();
            this.Controls.Remove(axWindowsMediaPlayer);
            this.axWindowsMediaPlayer.ContainingControl = null;
            this.axWindowsMediaPlayer.Dispose();
            this.axWindowsMediaPlayer = null;
        }

        #endregion

        #region Override Memeber(重写类方法)

        /// <summary>
        /// 重写绘图
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // In the designer only, draws a red border so the fixed 308x71 control is visible on
            // the design surface.
            base.OnPaint(e);
            if (DesignMode)
            {
                using (Pen p = new Pen(Color.Red))
                {
                    e.Graphics.DrawRectangle(p, new System.Drawing.Rectangle(0, 0, Width - 1, Height - 1));
                }
            }
        }

        #endregion

        #region Private Method(私有方法)

        /// <summary>
        /// 设置Info面版
        /// </summary>
        /// <param name="musicItem">音乐项</param>
        private void SetInfo(MusicItem musicItem)
        {
            infoDisplay.Author = musicItem.Author;
            infoDisplay.Title = musicItem.Title;
        }

        #endregion

        #region Constructor(构造函数)

        public PlayerOption()
        {
            // Must run first: it creates the buttons, trackbars, timer and info panel that the
            // rest of the constructor configures and subscribes to.
            InitializeComponent();

            // Properties, including OcxState loaded from this type's resources, are set between
            // BeginInit and EndInit, and the control is added to Controls before EndInit ends the
            // block.
            this.axWindowsMediaPlayer.BeginInit();

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlayerOption));
            this.axWindowsMediaPlayer.Enabled = true;
            this.axWindowsMediaPlayer.Location = new System.Drawing.Point(0, 0);
            this.axWindowsMediaPlayer.Name = "axWindowsMediaPlayer";
            this.axWindowsMediaPlayer.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWindowsMediaPlayer.OcxState")));
            this.axWindowsMediaPlayer.Size = new System.Drawing.Size(10, 10);
            this.axWindowsMediaPlayer.TabIndex = 3;
            // Kept hidden and tiny: only its audio is used, and the visible UI is the custom
            // buttons and trackbars.
            this.axWindowsMediaPlayer.Visible = false;

            this.Controls.Add(axWindowsMediaPlayer);
            this.axWindowsMediaPlayer.EndInit();

            this.DoubleBuffered = true;

            // The wrapper is created only after EndInit, once the ActiveX control has been set up.
            _WMPlayer = new WindowsMediaPlayer(axWindowsMediaPlayer);
            timeProgress.Tick += new EventHandler(timeProgress_Tick);
            // The progress bar and time text refresh once every 1000 ms while the timer is
            // enabled.
            timeProgress.Interval = 1000;//1秒
            // The trackbar starts at 80 on a 0–100 scale. The player is not given this level here;
            // it gets a volume only from a drag or a Volume set.
            trackbarVolume.Maximum = 100;
            trackbarVolume.Minimum = 0;
            trackbarVolume.Value = 80;

            // Progress seeks only on Scrolled, while volume handles both Scroll and Scrolled;
            // running the volume handler twice is harmless because it just resends the trackbar's
            // current value.
            trackbarProgress.Scrolled += new EventHandler(trackbarProgress_Scroll);
            trackbarVolume.Scroll += new EventHandler(trackbarVolume_Scroll);
            trackbarVolume.Scrolled += new EventHandler(trackbarVolume_Scroll);
            btnAudio.Click += new EventHandler(btnAudio_Click);
            btnPlay.Click += new EventHandler(btnPlay_Click);
            btnNext.Click += new EventHandler(btnNext_Click);
            btnPrev.Click += new EventHandler(btnPrev_Click);

            // Tooltip texts for the transport and mode buttons, shown through ButtonEx's Tip
            // property.
            btnAudio.Tip = "静音";
            btnPlay.Tip = "播放/暂停";
            btnNext.Tip = "下一首";
            btnPrev.Tip = "上一首";
            btnOrder.Tip = "顺序播放";
            btnRandom.Tip = "随机播放";
            btnCyc.Tip = "循环播放";
            btnSingleRepeat.Tip = "单曲循环";
            btnOrder.Click += new EventHandler(btnOrder_Click);
            btnCyc.Click += new EventHandler(btnCyc_Click);
            btnRandom.Click += new EventHandler(btnRandom_Click);
            btnSingleRepeat.Click += new EventHandler(btnSingleRepeat_Click);
            PlayMode = Zenmevio.Client.Pc.MusicPlayer.PlayMode.Order;

            // These four handlers are the only places that call SetPlayState, so the recorded
            // state follows the wrapper's events.
            _WMPlayer.Ended += new EventHandler(OnEnded);
            _WMPlayer.Stoped += new EventHandler(OnStoped);
            _WMPlayer.Playing += new EventHandler(OnPlaying);
            _WMPlayer.Paused += new EventHandler(OnPaused);
            _WMPlayer.PlayStateChange += new AxWMPLib._WMPOCXEvents_PlayStateChangeEventHandler(_WMPlayer_PlayStateChange);

            // All three transport buttons start disabled. Play enables btnPlay; prev and next stay
            // disabled until the host sets IsPrevEnabled or IsNextEnabled.
            btnPlay.Enabled = false;
            btnPrev.Enabled = false;
            btnNext.Enabled = false;
            // The audio images are still unset at this point, so btnAudio gets a null image until
            // a later mute change reapplies them.
            SetMuteButtonImage();
        }

        #endregion

        #region Override Events

        /// <summary>
        /// 释放对象资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Detaches every handler the constructor attached; removing a new delegate instance
            // works because delegates match by target and method. Any exception is logged and
            // swallowed, which also skips the remaining steps, base.Dispose included.
            try
            {
                timeProgress.Tick -= new EventHandler(timeProgress_Tick);
                trackbarProgress.Scrolled -= new EventHandler(trackbarProgress_Scroll);
                trackbarVolume.Scroll -= new EventHandler(trackbarVolume_Scroll);
                trackbarVolume.Scrolled -= new EventHandler(trackbarVolume_Scroll);
                btnAudio.Click -= new EventHandler(btnAudio_Click);
                btnPlay.Click -= new EventHandler(btnPlay_Click);
                btnNext.Click -= new EventHandler(btnNext_Click);
                btnPrev.Click -= new EventHandler(btnPrev_Click);

                btnOrder.Click -= new EventHandler(btnOrder_Click);
                btnCyc.Click -= new EventHandler(btnCyc_Click);
                btnRandom.Click -= new EventHandler(btnRandom_Click);
                btnSingleRepeat.Click -= new EventHandler(btnSingleRepeat_Click);

                _WMPlayer.Ended -= new EventHandler(OnEnded);
                _WMPlayer.Stoped -= new EventHandler(OnStoped);
                _WMPlayer.Playing -= new EventHandler(OnPlaying);
                _WMPlayer.Paused -= new EventHandler(OnPaused);
                _WMPlayer.PlayStateChange -= new AxWMPLib._WMPOCXEvents_PlayStateChangeEventHandler(_WMPlayer_PlayStateChange);

                // The wrapper is disposed whatever the disposing flag is, and before the designer
                // components.
                _WMPlayer.Dispose();
              
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
            catch (System.Exception ex)
            {
                Zenmevio.Client.Utils.ClientLogger.WriteException(ex);
            }
        }

        #endregion

        #region EventHandler
        /// <summary>
        /// 事件：上一首按钮点击事件
        /// </summary>
        /// <param name="sender">事件发件人</param>
        /// <param name="e">事件参数</param>
        private void btnPrev_Click(object sender, EventArgs e)
        {
            OnPrevMusic(sender, e);
        }

        /// <summary>
        /// 事件：下一首按钮点击事件
        /// </summary>
        /// <param name="sender">事件发件人</param>
        /// <param name="e">事件参数</param>
        private void btnNext_Click(object sender, EventArgs e)
        {
            OnNextMusic(sender, e);
        }

        /// <summary>
        /// 上一首点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnPrevMusic(object sender, EventArgs args)
        {
            // The delegate is copied to a local before the null check, so the value checked is the
            // value invoked.
            EventHandler ev = PrevMusic;

            if (ev != null)
            {
                ev(sender, args);
            }
        }

        /// <summary>
        /// 下一首点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnNextMusic(object sender, EventArgs args)
        {
            EventHandler ev = NextMusic;

            if (ev != null)
            {
                ev(sender, args);
            }
        }

        /// <summary>
        /// 播放停止事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnStoped(object sender, EventArgs args)
        {
            // The item is cleared before the state changes and the event fires, so Stoped handlers
            // see CurrentMusicItem as null, and the next play click raises NextMusic.
            _CurrentMusicItem = null;
            SetPlayState(PlayState.Stoped);
            EventHandler ev = Stoped;

            if (ev != null)
            {
                ev(sender, args);
            }
        }

        /// <summary>
        /// 播放进行时事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnPlaying(object sender, EventArgs args)
        {
            // The state is recorded before the event is raised, so Playing handlers read PlayState
            // as Playing and the progress timer is already running.
            SetPlayState(PlayState.Playing);
            EventHandler ev = Playing;

            if (ev != null)
            {
                ev(sender, args);
            }
        }

        /// <summary>
        /// 播放暂停事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnPaused(object sender, EventArgs args)
        {
            // Moving to Paused turns the progress timer off through SetPlayState before Paused
            // handlers run.
            SetPlayState(PlayState.Paused);
            EventHandler ev = Paused;

            if (ev != null)
            {
                ev(sender, args);
            }
        }

        /// <summary>
        /// 播放完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnEnded(object sender, EventArgs args)
        {
            // Same order as OnStoped: the item is cleared and the state becomes Ended before
            // handlers run, so a later play click asks the host for the next track.
            _CurrentMusicItem = null;
            SetPlayState(PlayState.Ended);
            EventHandler ev = Ended;

            if (ev != null)
            {
                ev(sender, args);
            }
        }

        private void _WMPlayer_PlayStateChange(object sender, AxWMPLib._WMPOCXEvents_PlayStateChangeEvent e)
        {
            // The event field is read twice, once for the check and once for the call, rather than
            // copied to a local as the other raisers do.
            if (PlayStateChange != null)
            {
                PlayStateChange(sender, e);
            }
        }

        /// <summary>
        /// 播放模式改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnPlayModeChanged(object sender, EventArgs args)
        {
            EventHandler ev = PlayModeChanged;
            if (ev != null)
            {
                ev(sender, args);
            }
        }

        /// <summary>
        /// Raises PlayModeChanged, with this as sender and null args, only when the click actually
        /// changes the mode.
        /// </summary>
        private void btnOrder_Click(object sender, EventArgs e)
        {
            if (PlayMode != PlayMode.Order)
            {
                PlayMode = PlayMode.Order;
                OnPlayModeChanged(this, null);
            }
        }

        private void btnSingleRepeat_Click(object sender, EventArgs e)
        {
            if (PlayMode != PlayMode.SingleRepeat)
            {
                PlayMode = PlayMode.SingleRepeat;
                OnPlayModeChanged(this, null);
            }
        }

        private void btnRandom_Click(object sender, EventArgs e)
        {
            if (PlayMode != PlayMode.Random)
            {
                PlayMode = PlayMode.Random;
                OnPlayModeChanged(this, null);
            }
        }

        private void btnCyc_Click(object sender, EventArgs e)
        {
            if (PlayMode != PlayMode.Cyc)
            {
                PlayMode = PlayMode.Cyc;
                OnPlayModeChanged(this, null);
            }
        }

        /// <summary>
        /// 事件：声音开关的鼠标点击事件
        /// </summary>
        /// <param name="sender">事件发件人</param>
        /// <param name="e">事件参数</param>
        private void btnAudio_Click(object sender, EventArgs e)
        {
            // Toggles the flag, pushes it to the player, then swaps the button image.
            _Mute = !_Mute;

            _WMPlayer.Mute = _Mute;

            SetMuteButtonImage();
        }

        /// <summary>
        /// 事件：声音进度拖动事件
        /// </summary>
        /// <param name="sender">事件发件人</param>
        /// <param name="e">事件参数</param>
        private void trackbarVolume_Scroll(object sender, EventArgs e)
        {
            // Dragging the volume while muted turns mute off first, then the new level (the ulong
            // trackbar value cast to int) is sent to the player.
            if (_Mute)
            {
                _Mute = false;
                _WMPlayer.Mute = _Mute;
                SetMuteButtonImage();
            }
            _WMPlayer.Volume = (int)this.trackbarVolume.Value;
        }

        /// <summary>
        /// 事件：播放进度拖动事件
        /// </summary>
        /// <param name="sender">事件发件人</param>
        /// <param name="e">事件参数</param>
        private void trackbarProgress_Scroll(object sender, EventArgs e)
        {
            // Seeks to the bar's value, which the timer fills from CurrentPosition and
            // AudioLength, so it uses the same units as those positions.
            _WMPlayer.Seek(trackbarProgress.Value);
        }

        /// <summary>
        /// 事件：播放按钮的鼠标点击事件
        /// </summary>
        /// <param name="sender">事件发件人</param>
        /// <param name="e">事件参数</param>
        private void btnPlay_Click(object sender, EventArgs e)
        {
            PlayAndPause();
        }

        /// <summary>
        /// 事件：计时
        /// </summary>
        /// <param name="sender">事件发件人</param>
        /// <param name="e">事件参数</param>
        private void timeProgress_Tick(object sender, EventArgs e)
        {
            try
            {
                // Maximum is set from the current length before Value, so the position fits the
                // range on each tick. Example: with position 83500 and length 245000, the text
                // reads "01:23/04:05". Any failure is logged and the timer keeps ticking.
                trackbarProgress.Maximum = _WMPlayer.AudioLength;
                trackbarProgress.Minimum = 0;
                this.trackbarProgress.Value = _WMPlayer.CurrentPosition;
                infoDisplay.Duration = string.Format("{0}/{1}", Ulong2TimeFormat(_WMPlayer.CurrentPosition), Ulong2TimeFormat(_WMPlayer.AudioLength));
            }
            catch (System.Exception er)
            {
                Zenmevio.Client.Utils.ClientLogger.WriteException(er);
            }
        }

        #endregion

        #region 设置相应动作

        /// <summary>
        /// 设置播放标志位
        /// </summary>
        /// <param name="state">播放状态</param>
        private void SetPlayState(PlayState state)
        {
            // A repeat of the current state returns early, leaving the image and timer untouched;
            // otherwise the timer ends up enabled only for Playing.
            if (_PlayState == state)
            {
                return;
            }
            _PlayState = state;
            SetPlayButtonImage();
            timeProgress.Enabled = (_PlayState == PlayState.Playing);
        }

        /// <summary>
        /// 根据当前播放标志位改变播放按钮的图片
        /// </summary>
        private void SetPlayButtonImage()
        {
            if (_IsPlayEnabled)
            {
                btnPlay.Image = _PlayImage;
            }
            // Shows the pause image while Playing and the play image in every other state.
            btnPlay.Image = _PlayState == PlayState.Playing ? _PauseImage : _PlayImage;
        }

        /// <summary>
        /// 根据当前静音标志位改变声音开关的图片
        /// </summary>
        private void SetMuteButtonImage()
        {
            // When muted, the button shows the image given through AudioOnImage; when not muted,
            // the one given through AudioOffImage.
            btnAudio.Image = _Mute ? _AudioonImage : _AudiooffImage;
        }
        private void _WMPlayer_AsyncUpdatedMusicItemInfo(object sender, EventArgs e)
        {
            if (AsyncUpdatedMusicItemInfo != null)
            {
                AsyncUpdatedMusicItemInfo(sender, e);
            }
        }
        #endregion

        #region 辅助方法

        /// <summary>
        /// 辅助方法：将unlong时间格式化为个性的字符串格式
        /// </summary>
        /// <param name="time">时间</param>
        /// <returns>个性的字符串格式</returns>
        private string Ulong2TimeFormat(ulong time)
        {
            // Converts milliseconds to whole seconds, then splits them into hours, minutes and
            // seconds, leaving the hour part out when it is 0. Example: 83500 gives 83 s and
            // "01:23"; 3725000 gives 3725 s, h=1, m=2, s=5, and "01:02:05".
            time = time / 1000;
            int h = (int)time / 3600;
            int m = (int)time % 3600 / 60;
            int s = (int)time % 60;
            return string.Format("{0}{1}{2}",
                                 (h == 0 ? null : h.ToString("d2") + ":"),
                                 (m.ToString("d2") + ":"),
                                 s.ToString("d2"));
        }

        #endregion

        #region 组件设计器生成的代码

        /// <summary>
        /// Lays out the fixed 308x71 strip and the positions and sizes of its child controls; the
        /// timer is created in the components container, which Dispose releases.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timeProgress = new System.Windows.Forms.Timer(this.components);
            this.infoDisplay = new InfoDisplay();
            this.btnSingleRepeat = new ButtonEx();
            this.btnCyc = new ButtonEx();
            this.btnRandom = new ButtonEx();
            this.trackbarProgress = new TrackBarEx();
            this.trackbarVolume = new TrackBarEx();
            this.btnAudio = new ButtonEx();
            this.btnNext = new ButtonEx();
            this.btnPlay = new ButtonEx();
            this.btnPrev = new ButtonEx();
            this.btnOrder = new ButtonEx();
            this.SuspendLayout();
            // 
            // infoDisplay
            // 
            this.infoDisplay.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.infoDisplay.Location = new System.Drawing.Point(99, 29);
            this.infoDisplay.MaximumSize = new System.Drawing.Size(206, 24);
            this.infoDisplay.MinimumSize = new System.Drawing.Size(206, 24);
            this.infoDisplay.Name = "infoDisplay";
            this.infoDisplay.Size = new System.Drawing.Size(206, 24);
            this.infoDisplay.TabIndex = 10;
            // 
            // btnSingleRepeat
            // 
            this.btnSingleRepeat.Location = new System.Drawing.Point(288, 10);
            this.btnSingleRepeat.Name = "btnSingleRepeat";
            this.btnSingleRepeat.Size = new System.Drawing.Size(17, 16);
            this.btnSingleRepeat.TabIndex = 6;
            this.btnSingleRepeat.Tip = null;
            // 
            // btnCyc
            // 
            this.btnCyc.Location = new System.Drawing.Point(265, 10);
            this.btnCyc.Name = "btnCyc";
            this.btnCyc.Size = new System.Drawing.Size(17, 16);
            this.btnCyc.TabIndex = 5;
            this.btnCyc.Tip = null;
            // 
            // btnRandom
            // 
            this.btnRandom.Location = new System.Drawing.Point(242, 10);
            this.btnRandom.Name = "btnRandom";
            this.btnRandom.Size = new System.Drawing.Size(17, 16);
            this.btnRandom.TabIndex = 4;
            this.btnRandom.Tip = null;
            // 
            // trackbarProgress
            // 
            this.trackbarProgress.Location = new System.Drawing.Point(2, 53);
            this.trackbarProgress.Name = "trackbarProgress";
            this.trackbarProgress.Size = new System.Drawing.Size(305, 10);
            this.trackbarProgress.TabIndex = 2;
            // 
            // trackbarVolume
            // 
            this.trackbarVolume.Location = new System.Drawing.Point(126, 13);
            this.trackbarVolume.Name = "trackbarVolume";
            this.trackbarVolume.Size = new System.Drawing.Size(86, 10);
            this.trackbarVolume.TabIndex = 1;
            // 
            // btnAudio
            // 
            this.btnAudio.Location = new System.Drawing.Point(105, 11);
            this.btnAudio.Name = "btnAudio";
            this.btnAudio.Size = new System.Drawing.Size(15, 15);
            this.btnAudio.TabIndex = 0;
            this.btnAudio.Tip = null;
            // 
            // btnNext
            // 
            this.btnNext.Location = new System.Drawing.Point(72, 10);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(29, 28);
            this.btnNext.TabIndex = 0;
            this.btnNext.Tip = null;
            // 
            // btnPlay
            // 
            this.btnPlay.Location = new System.Drawing.Point(27, 0);
            this.btnPlay.Name = "btnPlay";
            this.btnPlay.Size = new System.Drawing.Size(47, 48);
            this.btnPlay.TabIndex = 0;
            this.btnPlay.Tip = null;
            // 
            // btnPrev
            // 
            this.btnPrev.Location = new System.Drawing.Point(0, 10);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Size = new System.Drawing.Size(29, 28);
            this.btnPrev.TabIndex = 0;
            this.btnPrev.Tip = null;
            // 
            // btnOrder
            // 
            this.btnOrder.Location = new System.Drawing.Point(219, 10);
            this.btnOrder.Name = "btnList";
            this.btnOrder.Size = new System.Drawing.Size(17, 16);
            this.btnOrder.TabIndex = 4;
            this.btnOrder.Tip = null;
            // 
            // PlayerOption
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Controls.Add(this.infoDisplay);
            this.Controls.Add(this.btnSingleRepeat);
            this.Controls.Add(this.btnCyc);
            this.Controls.Add(this.btnOrder);
            this.Controls.Add(this.btnRandom);
            this.Controls.Add(this.trackbarProgress);
            this.Controls.Add(this.trackbarVolume);
            this.Controls.Add(this.btnAudio);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnPlay);
            this.Controls.Add(this.btnPrev);
            this.MaximumSize = new System.Drawing.Size(308, 71);
            this.MinimumSize = new System.Drawing.Size(308, 71);
            this.Name = "PlayerOption";
            this.Size = new System.Drawing.Size(308, 71);
            this.ResumeLayout(false);
        }

        #endregion

    }

    #region 播放状态

    /// <summary>
    /// 播放状态
    /// </summary>
    public enum PlayState
    {
        /// <summary>
        /// 正在播放
        /// </summary>
        Playing,
        /// <summary>
        /// 已暂停
        /// </summary>
        Paused,
        /// <summary>
        /// 已停止
        /// </summary>
        Stoped,
        /// <summary>
        /// 已播放完毕
        /// </summary>
        Ended
    }

    #endregion

    #region 播放模式

    /// <summary>
    /// 播放模式
    /// </summary>
    public enum PlayMode
    {
        /// <summary>
        /// 顺序播放
        /// </summary>
        Order,
        /// <summary>
        /// 单曲循环
        /// </summary>
        SingleRepeat,
        /// <summary>
        /// 随机播放
        /// </summary>
        Random,
        /// <summary>
        /// 循环播放
        /// </summary>
        Cyc
    }

    #endregion
}
