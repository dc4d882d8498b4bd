using System;
using System.Collections.Generic;
using System.Xml;

namespace WelreTia
{
    /// <summary>
    /// The score needed for each level (parameter score-config): the scores of level 0, 1, 2, …
    /// in order, separated by commas.
    /// </summary>
    public class ScoreConfigSetting
    {
        SystemSetting _systemSetting;
        private int[] _levelScores = new int[0];

        internal ScoreConfigSetting(SystemSetting systemSetting)
        {
            _systemSetting = systemSetting;
        }

        /// <summary>
        /// Reads the level scores; an entry that is not a number counts as 0.
        /// </summary>
        internal void InitValue(XmlNode node)
        {
            List<int> scores = new List<int>();
            foreach (string part in node.InnerText.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int score;
                int.TryParse(part.Trim(), out score);
                scores.Add(score);
            }
            _levelScores = scores.ToArray();
        }

        /// <summary>
        /// The score at which a level starts. Below level 0 it is 0; above the last configured
        /// level it is the last level's score.
        /// </summary>
        public int GetLevelValue(int level)
        {
            if (level <= 0 || _levelScores.Length == 0)
            {
                return _levelScores.Length > 0 && level == 0 ? _levelScores[0] : 0;
            }
            return _levelScores[Math.Min(level, _levelScores.Length - 1)];
        }

        public override string ToString()
        {
            return string.Join(",", Array.ConvertAll(_levelScores, s => s.ToString()));
        }
    }
}
