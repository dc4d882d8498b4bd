/*
 * Loads emoticon definitions from an embedded XML resource into one shared dictionary keyed by
 * text pattern, and exposes it through a singleton. The static field initializer creates the
 * instance. Its constructor runs Init to fill the static dictionary and the list of visible
 * emoticons, then builds a sorted copy of the keys. Lookups, Keys, Values and enumeration all read
 * that one static dictionary. ResetEmotions can add one entry after construction and rebuilds the
 * sorted key array when it does.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Xml;
using Zenmevio.Utils;

#endregion

namespace Zenmevio.Client.Resource
{
    public class ZenmevioEmoticons : IDictionary<string, Emoticon>
    {
        #region Private Fields

        /// <summary>
        /// Prefix for resource names: joined to "emoticons.xml" to load the definitions, and to
        /// each face name to find its .png and .gif images.
        /// </summary>
        private const string BaseNameSpace = "emoticons.";

        /// <summary>
        /// Dictionary keys ordered by StringHelper.ComparsionByCharValue; it must be rebuilt after
        /// any change to the dictionary, as the constructor and ResetEmotions do.
        /// </summary>
        private string[] sortedKeys;

        /// <summary>
        /// One Emoticon per visible face, in XML order, carrying the face's first pattern; alias
        /// patterns and invisible faces are left out.
        /// </summary>
        private static List<Emoticon> _emoticonList;

        #endregion

        #region Public Properties

        /// <summary>
        /// Filled only by Init, so entries added by ResetEmotions never appear here.
        /// </summary>
        public static List<Emoticon> DistinctEmoticonList
        {
            get { return _emoticonList; }
        }

        #endregion

        #region Instance

        /// <summary>
        ///     表情字典
        /// </summary>
        private static readonly Dictionary<string, Emoticon> _emoticons
            = new Dictionary<string, Emoticon>();

        /// <summary>
        ///     ZenmevioEmoticons构造函数
        /// </summary>
        private ZenmevioEmoticons()
        {
            // Static fields initialize in textual order, so _emoticons, declared above the
            // singleton field, already exists when this runs; moving it below would leave it null
            // during Init.
            Init();
            // Count and Keys read the dictionary Init just filled; sizing the array from Count
            // lets CopyTo fill it exactly.
            sortedKeys = new string[Count];
            Keys.CopyTo(sortedKeys, 0);
            Array.Sort(sortedKeys, StringHelper.ComparsionByCharValue);
        }

        private void Init()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(ZenmevioResources.GetResourceStream(BaseNameSpace + "emoticons.xml"));
            XmlNodeList facenodes = doc.DocumentElement.SelectNodes("Faces/Face");
            _emoticonList = new List<Emoticon>(facenodes.Count);
            foreach (XmlNode facenode in facenodes)
            {
                string facename = XmlHelper.ReadXmlAttributeString(facenode, "name");
                string facedesc = XmlHelper.ReadXmlAttributeString(facenode, "desc");
                string facepatterns = XmlHelper.ReadXmlAttributeString(facenode, "patterns");
                // A missing circles attribute gives 0 and a missing visible attribute gives true.
                int facecircles = XmlHelper.ReadXmlAttributeInt32(facenode, "circles", 0);
                bool facevisible = XmlHelper.ReadXmlAttributeBoolean(facenode, "visible", true);
                facename = BaseNameSpace + facename;
                // For a face named "smile" this loads "emoticons.smile.png" and
                // "emoticons.smile.gif".
                Image img = ZenmevioResources.GetImage(facename + ".png");
                Image gif = ZenmevioResources.GetImage(facename + ".gif");
                // Splits on single spaces, so ":) :-)" yields two patterns, while two adjacent
                // spaces would yield an empty pattern.
                string[] lstrpatterns = facepatterns.Split(' ');
                Emoticon e = null;
                for (int i = 0; i < lstrpatterns.Length; i++)
                {
                    // Only the first pattern creates the Emoticon; later patterns reuse e, so
                    // aliases map to the same instance, whose own text is the first pattern.
                    if (i == 0)
                    {
                        e = new Emoticon(lstrpatterns[i], img, gif, facedesc, facecircles);
                        if (facevisible)
                        {
                            _emoticonList.Add(e);
                        }
                    }
                    // Dictionary.Add throws ArgumentException for a pattern already present, even
                    // one from an earlier face; inside the static initializer this surfaces as a
                    // TypeInitializationException on first use of the class.
                    _emoticons.Add(lstrpatterns[i], e);
                }
            }
        }

        /// <summary>
        ///     单例的ImpsEmoticons
        /// </summary>
        public static ZenmevioEmoticons Instance
        {
            get { return _zenmevioEmoticons; }
        }

        /// <summary>
        ///     实例的ImpsEmoticons
        /// </summary>
        private static readonly ZenmevioEmoticons _zenmevioEmoticons = new ZenmevioEmoticons();

        #endregion

        #region emoticon size

        /// <summary>
        ///     表情动画图片的大小
        /// </summary>
        public static Size EmoticonSize { get { return new Size(48, 48); } }

        /// <summary>
        ///     表情图片的大小
        /// </summary>
        public static Size Size { get { return new Size(19, 19); } }

        #endregion

        #region member of dictionary

        /// <summary>
        ///     有序SortedKey
        /// </summary>
        public string[] SortedKeys
        {
            // Returns the field itself, not a copy; because ResetEmotions assigns a new array, an
            // array fetched earlier will not contain the added key.
            get { return sortedKeys; }
        }

        /// <summary>
        ///     添加表情
        /// </summary>
        /// <param name="key">菜单项Key</param>
        /// <param name="value">菜单项值</param>
        public void Add(string key, Emoticon value)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        ///     判断是不是该种表情
        /// </summary>
        /// <param name="key">菜单项Key</param>
        /// <returns>是否</returns>
        public bool ContainsKey(string key)
        {
            return _emoticons.ContainsKey(key);
        }

        /// <summary>
        ///     Key集合
        /// </summary>
        public ICollection<string> Keys
        {
            get { return _emoticons.Keys; }
        }

        /// <summary>
        ///     删除某种表情
        /// </summary>
        /// <param name="key">菜单项key</param>
        /// <returns>是否</returns>
        public bool Remove(string key)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        ///     试图得到表情的值
        /// </summary>
        /// <param name="key">菜单项Key</param>
        /// <param name="value">菜单项值</param>
        /// <returns>是否</returns>
        public bool TryGetValue(string key, out Emoticon value)
        {
            // A missing key leaves value null and returns false.
            if (_emoticons.ContainsKey(key))
            {
                value = _emoticons[key];
                return true;
            }
            value = null;
            return false;
        }

        /// <summary>
        ///     表情集合
        /// </summary>
        public ICollection<Emoticon> Values
        {
            get { return _emoticons.Values; }
        }

        /// <summary>
        ///     通过菜单项Key访问菜单项
        /// </summary>
        /// <param name="key">菜单项Key</param>
        /// <returns>菜单项</returns>
        public Emoticon this[string key]
        {
            // Unlike Dictionary, a missing key returns null instead of throwing.
            get { return ContainsKey(key) ? _emoticons[key] : null; }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Adds one emoticon whose name is decoded from a Base64 UTF-8 string and whose image is
        /// the "Images." resource of that name. It returns without change if the key exists or the
        /// image is null, and it swallows any exception. The entry uses the same image for both
        /// forms and zero circles.
        /// </summary>
        public void ResetEmotions()
        {
            try
            {
                string emoticonName = Encoding.UTF8.GetString(Convert.FromBase64String(""));
                if (ContainsKey(emoticonName)) return;
                Image emoticonImage = ZenmevioResources.GetImage("Images." + emoticonName);
                if (emoticonImage == null) return;
                Emoticon emoticon = new Emoticon(emoticonName, emoticonImage, emoticonImage, emoticonName, 0);
                _emoticons.Add(emoticonName, emoticon);
                // Same rebuild as the constructor, so SortedKeys includes the new key.
                sortedKeys = new string[Count];
                Keys.CopyTo(sortedKeys, 0);
                Array.Sort(sortedKeys, StringHelper.ComparsionByCharValue);
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region ICollection<KeyValuePair<string,Emoticon>> 成员

        public void Add(KeyValuePair<string, Emoticon> item)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Clear()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool Contains(KeyValuePair<string, Emoticon> item)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void CopyTo(KeyValuePair<string, Emoticon>[] array, int arrayIndex)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        ///     表情个数
        /// </summary>
        public int Count
        {
            // Counts pattern keys, aliases included, not distinct faces.
            get { return _emoticons.Count; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public bool Remove(KeyValuePair<string, Emoticon> item)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region IEnumerable<KeyValuePair<string,Emoticon>> 成员

        /// <summary>
        ///     获得枚举器
        /// </summary>
        /// <returns>枚举器</returns>
        public IEnumerator<KeyValuePair<string, Emoticon>> GetEnumerator()
        {
            // Each alias appears as its own pair, sharing the Emoticon of its face's first
            // pattern.
            return _emoticons.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        /// <summary>
        ///     获取枚举器
        /// </summary>
        /// <returns>枚举器</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Same enumerator as the generic version, for non-generic callers.
            return _emoticons.GetEnumerator();
        }

        #endregion
    }
}
