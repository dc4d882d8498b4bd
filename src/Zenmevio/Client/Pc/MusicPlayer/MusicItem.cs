/*
 * Holds the data shown in one playlist row: its location, title, author, duration text and several
 * selection and playing flags. The three constructors start from different states: the
 * parameterless one fills in placeholder text, the URL one derives the title from the file name,
 * and the full one marks the information as already updated. UpdateInfo and UpdateInfoFailure both
 * set InfoUpdated to true, so the flag records that a lookup finished, not that it succeeded.
 */
using System.Windows.Forms;
using System.IO;

namespace Zenmevio.Client.Pc.MusicPlayer
{
    /// <summary>
    /// 音乐播放列表中的一行
    /// </summary>
    public class MusicItem
    {
        private string _URL;
        private string _Title;
        private string _Author;
        private string _Duration;
        private bool _IsCurrent;
        private bool _IsPrimerSelected;
        private bool _InfoUpdated;
        private bool _IsSelected;

        /// <summary>
        /// 播放列表中的一行 的 URL
        /// </summary>
        public string URL
        {
            get { return _URL; }
            set { _URL = value; }
        }

        /// <summary>
        /// 播放列表中的一行对应的歌曲的标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        /// <summary>
        /// 播放列表中的一行对应的歌曲的作者
        /// </summary>
        public string Author
        {
            get { return _Author; }
            set { _Author = value; }
        }

        /// <summary>
        /// 播放列表中的一行对应的歌曲的时间长度
        /// </summary>
        public string Duration
        {
            get { return _Duration; }
            set { _Duration = value; }
        }

        /// <summary>
        /// 当前歌曲是否为正在播放的歌曲
        /// </summary>
        public bool IsCurrent
        {
            get { return _IsCurrent; }
            set { _IsCurrent = value; }
        }

        /// <summary>
        /// 当前项的行是否被选中
        /// </summary>
        public bool IsPrimerSelected
        {
            get { return _IsPrimerSelected; }
            set { _IsPrimerSelected = value; }
        }

        /// <summary>
        /// 某行的播放项——标题、作者、持续时间等是否已更新
        /// </summary>
        public bool InfoUpdated
        {
            get { return _InfoUpdated; }
            set { _InfoUpdated = value; }
        }

        /// <summary>
        /// 某行的播放项是否被选中
        /// </summary>
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { _IsSelected = value; }
        }

        /// <summary>
        /// 播放列表中的一行
        /// </summary>
        public MusicItem()
        {
            // Placeholder dashes stand in for unknown text, while the duration stays empty rather
            // than showing a dash.
            _URL = "--";
            _Title = "--";
            _Author = "--";
            _Duration = "";
            _InfoUpdated = false;
        }


        /// <summary>
        /// 播放列表中的一行
        /// </summary>
        /// <param name="url">此行的对应的歌曲URL</param>
        public MusicItem(string url)
        {
            _URL = url;

            // The title falls back to the file name without its extension; for example, a location
            // ending in song.mp3 gives song.
            _Title = Path.GetFileNameWithoutExtension(url);
            _Author = "--";
            _Duration = "";
            _InfoUpdated = false;
        }

        /// <summary>
        /// 播放列表中的一行
        /// </summary>
        /// <param name="url">此行的对应的歌曲URL</param>
        /// <param name="title">标题</param>
        /// <param name="author">作者</param>
        /// <param name="length">时间长度</param>
        public MusicItem(string url, string title, string author, string length)
        {
            _URL = url;
            _Title = title;
            _Author = author;
            _Duration = length;
            // The caller supplied every value, so the row is marked as updated and no lookup is
            // left pending.
            _InfoUpdated = true;
        }

        /// <summary>
        /// 更新播放媒体信息
        /// </summary>
        public void UpdateInfo(string title, string author, string length)
        {
            _Title = title;
            _Author = author;
            // A reported length of exactly "00:00" is treated as unknown and stored as an empty
            // duration, which matches the constructors' default; any other string, such as
            // "03:45", is kept as given.
            if (length == "00:00")
            {
                _Duration = "";
            }
            else
            {
                _Duration = length;
            }
            _InfoUpdated = true;
        }

        /// <summary>
        /// 更新媒体查询失败
        /// </summary>
        public void UpdateInfoFailure()
        {
            // Title, author and duration are left unchanged, but the row is still marked as
            // processed, so InfoUpdated cannot tell success from failure.
            _InfoUpdated = true;
        }
    }
}
