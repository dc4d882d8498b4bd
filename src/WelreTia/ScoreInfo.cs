using System;
using System.Xml;
using Zenmevio.Utils;

namespace WelreTia
{
    /// <summary>
    /// The user's score: total value, level and the score of the level, with the date the server
    /// gave them. They come with the profile (value, level, level-score, score-save-date) and with
    /// the score node of the sign-in reply; NewScoreDataArrive tells the views.
    /// </summary>
    public class ScoreInfo
    {
        private readonly User _owner;

        internal DateTime _saveDate = new DateTime(1900, 1, 1);
        internal int _levelScore;
        internal int _scoreLevel;
        internal int _scoreVale;

        internal ScoreInfo(User owner)
        {
            _owner = owner;
        }

        public event EventHandler NewScoreDataArrive;

        public int ScoreValue
        {
            get { return _scoreVale; }
        }

        public int ScoreLevel
        {
            get { return _scoreLevel; }
        }

        public int LevelScore
        {
            get { return _levelScore; }
        }

        public DateTime CacheSaveDate
        {
            get { return _saveDate; }
        }

        /// <summary>
        /// Takes value, level, level-score and score-save-date from a node; absent ones keep their
        /// value. The views are told afterwards.
        /// </summary>
        internal void LoadXmlNode(XmlNode node)
        {
            if (node == null)
            {
                return;
            }
            int i;
            DateTime d;
            XmlAttribute a = node.Attributes["value"];
            if (a != null && int.TryParse(a.Value, out i)) _scoreVale = i;
            a = node.Attributes["level"];
            if (a != null && int.TryParse(a.Value, out i)) _scoreLevel = i;
            a = node.Attributes["level-score"];
            if (a != null && int.TryParse(a.Value, out i)) _levelScore = i;
            a = node.Attributes["score-save-date"];
            if (a != null && DateTime.TryParse(a.Value, out d)) _saveDate = d;
            OnNewScoreDataArrive();
        }

        /// <summary>
        /// Reads the score kept with the cached profile.
        /// </summary>
        public void loadScoreFromLocalStorage()
        {
            if (_owner.PersistentManager != null)
            {
                _owner.PersistentManager.LoadUserInfo(LoadXmlNode);
            }
        }

        internal void OnNewScoreDataArrive()
        {
            FuncDispatcher.InvokeEventHandlerInUiThread(this, NewScoreDataArrive, EventArgs.Empty);
        }
    }
}
