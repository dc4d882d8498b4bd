using System.Collections.Generic;
using System.Drawing;

namespace Zenmevio.Client.Resource
{
    /// <summary>
    /// The built-in emoticons (the set ZenmevioEmoticons loads from emoticons.xml) as the chat
    /// windows and the emoticon parser use them: looked up by any of their shortcuts, in the
    /// picker's order, with their preview and animated pictures.
    /// </summary>
    public static class SystemEmoticons
    {
        private static readonly object _syncRoot = new object();
        private static Dictionary<Emoticon, SystemEmoticon> _converted = new Dictionary<Emoticon, SystemEmoticon>();

        /// <summary>Size of the full (animated) picture.</summary>
        public static Size EmoticonSize
        {
            get { return ZenmevioEmoticons.EmoticonSize; }
        }

        /// <summary>Size of the small picture in the chat text.</summary>
        public static Size PreviewSize
        {
            get { return ZenmevioEmoticons.Size; }
        }

        /// <summary>
        /// Every shortcut, sorted for the parser's binary search.
        /// </summary>
        public static string[] SortedKeys
        {
            get { return ZenmevioEmoticons.Instance.SortedKeys; }
        }

        public static bool ContainsKey(string shortcut)
        {
            return shortcut != null && ZenmevioEmoticons.Instance.ContainsKey(shortcut);
        }

        /// <summary>
        /// One entry for each visible emoticon, in the picker's order.
        /// </summary>
        public static List<SystemEmoticon> DistinctList
        {
            get
            {
                // Instance loads the set, and with it the list read below.
                ZenmevioEmoticons set = ZenmevioEmoticons.Instance;
                List<SystemEmoticon> list = new List<SystemEmoticon>();
                foreach (Emoticon e in ZenmevioEmoticons.DistinctEmoticonList)
                {
                    list.Add(Convert(e));
                }
                return list;
            }
        }

        /// <summary>
        /// The emoticon filed under the shortcut (or id); null when there is none.
        /// </summary>
        public static SystemEmoticon GetEmoticon(string shortcut)
        {
            if (shortcut == null)
            {
                return null;
            }
            Emoticon e = ZenmevioEmoticons.Instance[shortcut];
            return e == null ? null : Convert(e);
        }

        public static Image GetOriginalImage(string id)
        {
            SystemEmoticon e = GetEmoticon(id);
            return e == null ? null : e.OriginalImage;
        }

        public static Image GetOriginalImage(SystemEmoticon emoticon)
        {
            if (emoticon == null)
            {
                return null;
            }
            return GetOriginalImage(emoticon.Id) ?? emoticon.OriginalImage;
        }

        /// <summary>
        /// Adds the hidden emoticons to the set.
        /// </summary>
        public static void ActiveHiddenEmotions()
        {
            ZenmevioEmoticons.Instance.ResetEmotions();
        }

        private static SystemEmoticon Convert(Emoticon e)
        {
            SystemEmoticon s = e as SystemEmoticon;
            if (s != null)
            {
                return s;
            }
            lock (_syncRoot)
            {
                if (!_converted.TryGetValue(e, out s))
                {
                    s = new SystemEmoticon(e);
                    _converted.Add(e, s);
                }
            }
            return s;
        }
    }
}
