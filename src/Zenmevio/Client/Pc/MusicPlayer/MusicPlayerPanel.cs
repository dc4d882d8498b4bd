/*
 * Holds a play list of local audio files, shows it in a two-column list view between the player
 * controls and the add/clear bar, and drives playback from the player control's events. Every
 * change to the item collection rebuilds the view and writes the list, with the play mode, to an
 * XML file in the base folder, except while that file is being read. _current is the index of the
 * playing song or -1 and is kept in step when rows are removed; NextIndex alone decides which song
 * follows. A tray icon offers play/pause, next and showing the main window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.MusicPlayer
{
    /// <summary>
    /// The music player's body: the player controls (PlayerOption) on top, the play list in the
    /// middle and its add/clear bar (MusicItemsOption) below, plus a tray icon. The list is kept
    /// in MusicList.xml under BaseDirForZenmevio. When a song ends, the next one is chosen by the
    /// play mode: Order stops after the last, Cyc starts over, Random picks any other, and
    /// SingleRepeat plays the same song again.
    /// </summary>
    public class MusicPlayerPanel : UserControl
    {
        public const string ListFileName = "MusicList.xml";
        /// <summary>
        /// IsMusicFile compares against these case-insensitively, so .MP3 and .mp3 both count; the
        /// open-file dialog's filter lists the same extensions.
        /// </summary>
        private static readonly string[] MusicExtensions = { ".mp3", ".wma", ".wav", ".mid", ".midi", ".asf" };

        private readonly PlayerOption _player;
        private readonly ListView _list;
        private readonly Panel _toolBar;
        private readonly MusicItemsOption _options;
        private readonly NotifyIcon _notify;
        private readonly ImageList _stateImages;
        private readonly MusicItemCollection _items = new MusicItemCollection();
        private readonly Random _random = new Random();
        /// <summary>
        /// Index into _items of the song being played, or -1 when none is; PlayAt, RemoveSelected
        /// and the clear handler keep it in range.
        /// </summary>
        private int _current = -1;
        private string _baseDir;
        /// <summary>
        /// True while LoadList fills the collection; it stops the ItemChanged handler and SaveList
        /// from acting on a half-read list.
        /// </summary>
        private bool _loading;
        private Image _removeImage;
        private Image _selectedBackImage;

        /// <summary>
        /// Asks the host to show the client's main window (from the tray icon).
        /// </summary>
        public event EventHandler ShowMainForm;

        public MusicPlayerPanel()
        {
            _player = new PlayerOption();
            _player.Dock = DockStyle.Top;

            _stateImages = new ImageList();
            _stateImages.ColorDepth = ColorDepth.Depth32Bit;
            _stateImages.ImageSize = new Size(16, 16);

            _list = new ListView();
            _list.Dock = DockStyle.Fill;
            _list.View = View.Details;
            _list.FullRowSelect = true;
            _list.HeaderStyle = ColumnHeaderStyle.None;
            _list.MultiSelect = true;
            _list.HideSelection = false;
            _list.BorderStyle = BorderStyle.None;
            _list.SmallImageList = _stateImages;
            _list.Columns.Add(string.Empty, 200);
            _list.Columns.Add(string.Empty, 60, HorizontalAlignment.Right);
            _list.DoubleClick += new EventHandler(_list_DoubleClick);
            _list.KeyDown += new KeyEventHandler(_list_KeyDown);
            _list.Resize += (s, e) => FitColumns();

            _options = new MusicItemsOption();
            _options.Dock = DockStyle.Right;
            _toolBar = new Panel();
            _toolBar.Dock = DockStyle.Bottom;
            _toolBar.Height = _options.Height;
            _toolBar.BackgroundImageLayout = ImageLayout.Stretch;
            _toolBar.Controls.Add(_options);

            // The Fill list is added before the top and bottom docked controls so they claim their
            // edges first and the list takes only the space left between them.
            Controls.Add(_list);
            Controls.Add(_toolBar);
            Controls.Add(_player);

            _notify = new NotifyIcon();
            _notify.Text = "飞信音乐";
            _notify.DoubleClick += (s, e) => OnShowMainForm();
            ContextMenuStrip trayMenu = new ContextMenuStrip();
            trayMenu.Items.Add("播放/暂停", null, (s, e) => _player.PlayAndPause());
            trayMenu.Items.Add("下一首", null, (s, e) => PlayNext(true));
            trayMenu.Items.Add("显示主窗口", null, (s, e) => OnShowMainForm());
            _notify.ContextMenuStrip = trayMenu;

            // The player's own Next button counts as a user request, while a song ending by itself
            // does not; the difference matters to Order and SingleRepeat in NextIndex.
            _player.NextMusic += (s, e) => PlayNext(true);
            _player.PrevMusic += (s, e) => PlayPrev();
            _player.Ended += (s, e) => PlayNext(false);
            _player.Playing += (s, e) => ShowStates();
            _player.Paused += (s, e) => ShowStates();
            _player.Stoped += (s, e) => ShowStates();
            // Saving on a mode change keeps the mode stored with the list, which LoadList
            // restores.
            _player.PlayModeChanged += (s, e) => SaveList();
            _options.AddFile += new EventHandler(_options_AddFile);
            _options.AddFolder += new EventHandler(_options_AddFolder);
            _options.Clear += new EventHandler(_options_Clear);
            // Any add, remove or clear redraws the view and rewrites the file, unless a load is in
            // progress, in which case LoadList refreshes once at the end.
            _items.ItemChanged += (s, e) => { if (!_loading) { RefreshList(); SaveList(); } };

            AllowDrop = true;
            _list.AllowDrop = true;
            _list.DragEnter += new DragEventHandler(OnFilesDragEnter);
            _list.DragDrop += new DragEventHandler(OnFilesDragDrop);
            DragEnter += new DragEventHandler(OnFilesDragEnter);
            DragDrop += new DragEventHandler(OnFilesDragDrop);
            // Starts with the play, next and previous buttons off, since the collection is empty
            // until a list is loaded or files are added.
            UpdateButtons();
        }

        #region properties
        /// <summary>
        /// The client's main window.
        /// </summary>
        public Form FrameworkWnd { get; set; }

        /// <summary>
        /// The client's data folder; setting it loads the play list kept there.
        /// </summary>
        public string BaseDirForZenmevio
        {
            get { return _baseDir; }
            // Each assignment reloads from the new folder; a null or empty folder, or one without
            // the list file, leaves the current list unchanged.
            set { _baseDir = value; LoadList(); }
        }

        public MusicItemCollection Items
        {
            get { return _items; }
        }

        public PlayMode PlayMode
        {
            get { return _player.PlayMode; }
            set { _player.PlayMode = value; }
        }

        public bool Mute
        {
            get { return _player.Mute; }
            set { _player.Mute = value; }
        }

        public Icon NotifyIcon
        {
            get { return _notify.Icon; }
            set { _notify.Icon = value; }
        }

        public bool NotifyIconVisible
        {
            get { return _notify.Visible; }
            // The tray icon is shown only when an icon has been set; set NotifyIcon before turning
            // this on, or the request is dropped.
            set { _notify.Visible = value && _notify.Icon != null; }
        }

        public Image PlayingImage
        {
            get { return _stateImages.Images.Count > 0 ? _stateImages.Images[0] : null; }
            set
            {
                // The list's state image always sits at index 0; a null value leaves the image
                // list empty, so ShowStates then marks the playing row by bold text only.
                _stateImages.Images.Clear();
                if (value != null)
                    _stateImages.Images.Add(value);
                ShowStates();
            }
        }

        /// <summary>
        /// The picture of the Delete key's removal; kept for the list's look.
        /// </summary>
        public Image RemoveImage { get { return _removeImage; } set { _removeImage = value; } }
        public Image SelectedBackImage { get { return _selectedBackImage; } set { _selectedBackImage = value; } }
        public Image FetionMusicImage { get; set; }
        public Cursor LVICursor { get; set; }

        public Image PlayButtonImage { set { _player.PlayButtonImage = value; } }
        public Image PauseButtonImage { set { _player.PauseButtonImage = value; } }
        public Image AudioOnImage { set { _player.AudioOnImage = value; } }
        public Image AudioOffImage { set { _player.AudioOffImage = value; } }
        public Image PrevButtonImage { set { _player.PrevButtonImage = value; } }
        public Image NextButtonImage { set { _player.NextButtonImage = value; } }
        public Image OrderButtonImage { set { _player.OrderButtonImage = value; } }
        public Image CycButtonImage { set { _player.CycButtonImage = value; } }
        public Image RandomButtonImage { set { _player.RandomButtonImage = value; } }
        public Image SingleRepeatButtonImage { set { _player.SingleRepeatButtonImage = value; } }
        public Image ProgressImage { set { _player.ProgressImage = value; } }
        public Image VolumeImage { set { _player.VolumeImage = value; } }
        public Image InfoDisplayImage { set { _player.InfoDisplayImage = value; } }
        public Image PlayerBackImage { set { _player.BackgroundImage = value; } }
        public Image ToolBarBackImage { set { _toolBar.BackgroundImage = value; } }
        public Image AddMusicButtonImage { set { _options.BackgroundImage = value; } }
        public Image AddButtonImage { set { _options.AddButtonImage = value; } }
        public Image AddButtonDropImage { set { _options.AddButtonDropImage = value; } }
        public Image ClearButtonImage { set { _options.ClearButtomImage = value; } }
        #endregion

        #region playing
        /// <summary>
        /// The song after current: by the play mode, or, when the user asks (Next), simply the
        /// following one. -1 when playing stops.
        /// </summary>
        public static int NextIndex(int current, int count, PlayMode mode, bool userAsked, Random random)
        {
            // An empty list stops playing whatever the mode.
            if (count <= 0)
                return -1;
            switch (mode)
            {
                case PlayMode.Random:
                    if (count == 1)
                        return 0;
                    // Draws from count-1 values and shifts those at or above current up by one, so
                    // the current song is never repeated: with count 5 and current 2, r=2 gives 3,
                    // r=3 gives 4 and r=1 stays 1.
                    int r = random.Next(count - 1);
                    return r >= current && current >= 0 ? r + 1 : r;
                case PlayMode.SingleRepeat:
                    if (current < 0)
                        return 0;
                    // A song ending by itself plays again; only an explicit Next moves on,
                    // wrapping from the last to 0.
                    return userAsked ? (current + 1) % count : current;
                case PlayMode.Cyc:
                    // Wraps from the last song to the first; with current -1 this gives 0.
                    return (current + 1) % count;
                default:
                    if (current + 1 < count)
                        return current + 1;
                    // Order: after the last song (current 4 of count 5) a natural end returns -1
                    // and stops, while a user's Next starts again at 0.
                    return userAsked ? 0 : -1;
            }
        }

        private void PlayNext(bool userAsked)
        {
            PlayAt(NextIndex(_current, _items.Count, _player.PlayMode, userAsked, _random));
        }

        private void PlayPrev()
        {
            int count = _items.Count;
            if (count == 0)
                return;
            // In Random mode Previous draws another song rather than retracing; otherwise it steps
            // back and wraps, so from index 0 or -1 it goes to the last song.
            if (_player.PlayMode == PlayMode.Random)
                PlayAt(NextIndex(_current, count, PlayMode.Random, true, _random));
            else
                PlayAt(_current > 0 ? _current - 1 : count - 1);
        }

        /// <summary>
        /// Plays the song at index; -1 stops.
        /// </summary>
        public void PlayAt(int index)
        {
            // Any out-of-range index, including the -1 from NextIndex, stops the player and clears
            // the current song rather than throwing.
            if (index < 0 || index >= _items.Count)
            {
                _current = -1;
                _player.Stop();
                ShowStates();
                UpdateButtons();
                return;
            }
            _current = index;
            MusicItem item = _items[index];
            // Song details are fetched on first play when the item does not yet have them.
            if (!item.InfoUpdated)
                _player.UpdateItemInfo(item);
            _player.Play(item, true);
            ShowStates();
            UpdateButtons();
        }
        #endregion

        #region list
        private void _list_DoubleClick(object sender, EventArgs e)
        {
            if (_list.SelectedIndices.Count > 0)
                PlayAt(_list.SelectedIndices[0]);
        }

        private void _list_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
                RemoveSelected();
            else if (e.KeyCode == Keys.Enter && _list.SelectedIndices.Count > 0)
                PlayAt(_list.SelectedIndices[0]);
        }

        private void RemoveSelected()
        {
            List<int> indices = new List<int>();
            foreach (int i in _list.SelectedIndices)
                indices.Add(i);
            indices.Sort();
            // Removes from the highest index down so each lower index still points at its row.
            // Removing the playing song stops it; each removed row before it moves _current down
            // by one, so with _current 5 and rows 1 and 3 removed it ends at 3.
            for (int k = indices.Count - 1; k >= 0; k--)
            {
                int i = indices[k];
                if (i == _current)
                {
                    _player.Stop();
                    _current = -1;
                }
                else if (i < _current)
                {
                    _current--;
                }
                _items.RemoveAt(i);
            }
        }

        /// <summary>
        /// Adds the music files among paths (folders are searched), skipping ones already listed.
        /// </summary>
        public void AddFiles(IEnumerable<string> paths)
        {
            List<string> files = new List<string>();
            foreach (string path in paths)
            {
                if (Directory.Exists(path))
                {
                    // Folders are searched through all their subfolders, keeping only files with a
                    // listed music extension.
                    foreach (string f in Directory.GetFiles(path, "*.*", SearchOption.AllDirectories))
                        if (IsMusicFile(f))
                            files.Add(f);
                }
                else if (IsMusicFile(path))
                {
                    files.Add(path);
                }
            }
            // The additions are bracketed by BeginEdit and EndEdit, and the finally makes sure
            // EndEdit runs even if reading a file's details throws.
            _items.BeginEdit();
            try
            {
                foreach (string f in files)
                {
                    // Contains checks the collection as it grows, so a path given twice in one
                    // call, or differing only in letter case, is added once.
                    if (Contains(f))
                        continue;
                    // When the player returns no details a bare item is made, and an empty title
                    // falls back to the file name, so C:\Music\song.mp3 is listed as song.
                    MusicItem item = _player.GetMusicInfo(f) ?? new MusicItem(f);
                    if (string.IsNullOrEmpty(item.Title))
                        item.Title = Path.GetFileNameWithoutExtension(f);
                    _items.Add(item);
                }
            }
            finally
            {
                _items.EndEdit();
            }
        }

        private bool Contains(string path)
        {
            foreach (MusicItem item in _items)
                if (string.Equals(item.URL, path, StringComparison.OrdinalIgnoreCase))
                    return true;
            return false;
        }

        private static bool IsMusicFile(string path)
        {
            string ext = Path.GetExtension(path);
            foreach (string e in MusicExtensions)
                if (string.Equals(e, ext, StringComparison.OrdinalIgnoreCase))
                    return true;
            return false;
        }

        private void _options_AddFile(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Multiselect = true;
                dlg.Filter = "音乐文件|*.mp3;*.wma;*.wav;*.mid;*.midi;*.asf|所有文件|*.*";
                if (dlg.ShowDialog(FindForm()) == DialogResult.OK)
                    AddFiles(dlg.FileNames);
            }
        }

        private void _options_AddFolder(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                if (dlg.ShowDialog(FindForm()) == DialogResult.OK)
                    AddFiles(new[] { dlg.SelectedPath });
            }
        }

        private void _options_Clear(object sender, EventArgs e)
        {
            // Stopping before clearing keeps _current from pointing at a song that no longer
            // exists.
            _player.Stop();
            _current = -1;
            _items.Clear();
        }

        private void OnFilesDragEnter(object sender, DragEventArgs e)
        {
            // Only file drops are accepted; anything else shows the no-drop cursor.
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void OnFilesDragDrop(object sender, DragEventArgs e)
        {
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (files != null)
                AddFiles(files);
        }

        private void RefreshList()
        {
            _list.BeginUpdate();
            try
            {
                _list.Items.Clear();
                foreach (MusicItem item in _items)
                {
                    // An empty author or the placeholder -- shows the title alone; otherwise title
                    // A with author B shows as A - B. The full path is the row's tooltip.
                    string title = string.IsNullOrEmpty(item.Author) || item.Author == "--"
                        ? item.Title : item.Title + " - " + item.Author;
                    ListViewItem row = new ListViewItem(new[] { title, item.Duration ?? string.Empty });
                    row.ToolTipText = item.URL;
                    _list.Items.Add(row);
                }
            }
            finally
            {
                _list.EndUpdate();
            }
            // Rebuilt rows have lost their bold text and icon, so the playing mark is applied
            // again.
            ShowStates();
            UpdateButtons();
        }

        private void ShowStates()
        {
            // A paused song still counts as current; once stopped no row is marked.
            bool playing = _player.PlayState == PlayState.Playing || _player.PlayState == PlayState.Paused;
            // Bounded by both counts because the view and the collection can differ in length
            // until RefreshList runs after a change.
            for (int i = 0; i < _list.Items.Count && i < _items.Count; i++)
            {
                bool current = i == _current && playing;
                _items[i].IsCurrent = current;
                // The icon is used only if PlayingImage has put an image at index 0.
                _list.Items[i].ImageIndex = current && _stateImages.Images.Count > 0 ? 0 : -1;
                _list.Items[i].Font = current ? new Font(_list.Font, FontStyle.Bold) : _list.Font;
            }
        }

        private void UpdateButtons()
        {
            bool any = _items.Count > 0;
            _player.IsNextEnabled = any;
            _player.IsPrevEnabled = any;
            _player.IsPlayEnabled = any;
        }

        private void FitColumns()
        {
            // The length column stays 60 wide and the title column takes the rest, at least 40: a
            // 300-wide client area gives 240 and 60.
            int w = _list.ClientSize.Width;
            _list.Columns[1].Width = 60;
            _list.Columns[0].Width = Math.Max(40, w - 60);
        }
        #endregion

        #region keeping the list
        private string ListPath
        {
            // Null when no base folder has been set, which makes both LoadList and SaveList return
            // at once.
            get { return string.IsNullOrEmpty(_baseDir) ? null : Path.Combine(_baseDir, ListFileName); }
        }

        private void LoadList()
        {
            string path = ListPath;
            if (path == null || !File.Exists(path))
                return;
            _loading = true;
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, references in the file to outside resources are not fetched
                // while it is read.
                doc.XmlResolver = null;
                doc.Load(path);
                PlayMode mode;
                // A missing or unknown mode attribute fails to parse and leaves the current mode;
                // any save the assignment triggers is skipped because _loading is already true.
                if (Enum.TryParse(doc.DocumentElement.GetAttribute("mode"), out mode))
                    _player.PlayMode = mode;
                _items.Clear();
                foreach (XmlElement e in doc.DocumentElement.SelectNodes("Item"))
                {
                    // GetAttribute returns an empty string for a missing attribute, so no null
                    // reaches the MusicItem constructor.
                    _items.Add(new MusicItem(e.GetAttribute("url"), e.GetAttribute("title"),
                        e.GetAttribute("author"), e.GetAttribute("duration")));
                }
            }
            catch (Exception ex)
            {
                // A broken or unreadable file is logged, not thrown; items read before the error
                // stay in the list.
                ClientLogger.WriteException(ex);
            }
            finally
            {
                _loading = false;
            }
            // Runs once after loading, since the ItemChanged handler was held off during it.
            RefreshList();
        }

        private void SaveList()
        {
            string path = ListPath;
            // Skipped during a load so a partly read list never overwrites the file it came from.
            if (path == null || _loading)
                return;
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement("MusicList");
                root.SetAttribute("mode", _player.PlayMode.ToString());
                doc.AppendChild(root);
                foreach (MusicItem item in _items)
                {
                    XmlElement e = doc.CreateElement("Item");
                    // Null fields are written as empty strings, matching what LoadList reads back
                    // for missing attributes.
                    e.SetAttribute("url", item.URL ?? string.Empty);
                    e.SetAttribute("title", item.Title ?? string.Empty);
                    e.SetAttribute("author", item.Author ?? string.Empty);
                    e.SetAttribute("duration", item.Duration ?? string.Empty);
                    root.AppendChild(e);
                }
                // Creates the base folder if needed so the first save into a new folder succeeds.
                Directory.CreateDirectory(_baseDir);
                doc.Save(path);
            }
            catch (Exception ex)
            {
                // Write failures are logged and the list in memory is kept.
                ClientLogger.WriteException(ex);
            }
        }
        #endregion

        private void OnShowMainForm()
        {
            if (ShowMainForm != null)
                ShowMainForm(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The tray icon is hidden before disposal so it does not stay behind in the
                // notification area.
                _notify.Visible = false;
                _notify.Dispose();
                _items.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
