/*
 * Keeps one user's emoticons in three indexes at once. A map by Id backs the IDictionary members.
 * A second map is keyed by CustomEmotionManager.GetShortCutDictionaryKey of each shortcut. A list
 * holds the emoticons in the order Sort gives them for display. Add and Remove update all three
 * and Clear empties them, while SortedShortCuts is a separate snapshot of the shortcut keys that
 * only SortShortCuts refreshes.
 */
using System;
using System.Collections.Generic;
using Zenmevio.Utils;

namespace WelreTia.CustomEmotion
{
    //节约内存空间
    public class CustomEmotionDictionary : IDictionary<string, CustomEmotion>
    {
        /// <summary>
        /// Maps Id to emoticon; this is the index that Keys, Values, TryGetValue, Count and
        /// enumeration read.
        /// </summary>
        private IDictionary<string, CustomEmotion> _dicEmotionsById = new Dictionary<string, CustomEmotion>();
        /// <summary>
        /// Maps shortcut key to emoticon; emoticons without a shortcut are absent, and on a
        /// duplicate key the first emoticon added keeps the entry.
        /// </summary>
        private IDictionary<string, CustomEmotion> _dicEmotionsByShortCut = new Dictionary<string, CustomEmotion>();
        /// <summary>
        /// Holds the emoticons added through Add, in insertion order until Sort is called.
        /// </summary>
        private List<CustomEmotion> _lstEmoitons = new List<CustomEmotion>();
        private IComparer<string> _shortCutCompare;
        /// <summary>
        /// Starts empty rather than null so readers can iterate before the first SortShortCuts.
        /// </summary>
        private string[] _sortedShortCuts = new string[0];

        private object syncObject = new object();

        public List<CustomEmotion> LstEmoitons
        {
            get { return _lstEmoitons; }
            set { _lstEmoitons = value; }
        }
        internal string[] SortedShortCuts
        {
            get { return _sortedShortCuts; }
        }

        public CustomEmotion GetEmotionByShortCut(string shortCut)
        {
            // Both the check and the fetch go through GetShortCutDictionaryKey, so a lookup
            // matches exactly the keys that Add stored.
            if (_dicEmotionsByShortCut.ContainsKey(CustomEmotionManager.GetShortCutDictionaryKey(shortCut)))
                return _dicEmotionsByShortCut[CustomEmotionManager.GetShortCutDictionaryKey(shortCut)];
            return null;
        }


        public List<CustomEmotion> GetEmotions(int start, int end)
        {
            List<CustomEmotion> lstCustomEmotions = new List<CustomEmotion>();

            // end is inclusive. With 10 emoticons, (2, 4) returns items 2, 3 and 4, while (0, 10)
            // is rejected, logged and returns an empty list.
            if (start < 0 || end < start || end >= LstEmoitons.Count)
            {
                Zenmevio.Client.Utils.ClientLogger.WriteGeneral(
                   string.Format("GetEmotions 参数错误。start={0}, end={1}, lstEmotion.Count={2}",
                                start, end, LstEmoitons.Count));
            }
            else
            {
                for (int i = start; i <= end; i++)
                {
                    lstCustomEmotions.Add(LstEmoitons[i]);
                }
            }

            return lstCustomEmotions;
        }

        //内部使用
        internal void Sort()
        {
            // Ordered by CustomEmotion.CompareTo, which puts the most recently added emoticons
            // first.
            InsertSort(_lstEmoitons);
        }


        #region 排序

        /// <summary>
        /// 选择排序
        /// </summary>
        public static void SelectionSort<T>(List<T> list)
        {
            // Every element is checked before any move, so a list with a non-comparable element
            // throws and is left unchanged.
            if (list.Count == 0)
                return;
            for (int i = 0; i < list.Count; i++)
            {
                if (!(list[i] is IComparable<T>))
                {
                    throw new ArgumentException("参数未实现IComparable<T>接口");
                }
            }

            // Each pass finds the smallest remaining element under CompareTo and swaps it into
            // position i; n elements take n-1 passes.
            for (int i = 0; i < list.Count - 1; i++)
            {
                int k = i;
                for (int j = i + 1; j < list.Count; j++)
                {
                    IComparable<T> comparableObject = list[k] as IComparable<T>;
                    if (comparableObject != null)
                        if (((IComparable<T>)list[j]).CompareTo((T)comparableObject) < 0)
                            k = j;
                }

                T tmpObject = list[k];
                list[k] = list[i];
                list[i] = tmpObject;
            }
        }

        /// <summary>
        /// 插入排序
        /// </summary>
        public static void InsertSort<T>(List<T> list)
        {
            if (list.Count == 0)
                return;
            for (int i = 0; i < list.Count; i++)
            {
                if (!(list[i] is IComparable<T>))
                {
                    throw new ArgumentException("参数未实现IComparable<T>接口");
                }
            }

            // Shifts larger elements right until one is not larger than the held element; equal
            // elements stop the shift, so their order is kept. For 3,1,2, i=1 gives 1,3,2 and i=2
            // gives 1,2,3.
            for (int i = 1; i < list.Count; i++)
            {
                T tempObject = list[i];
                int j = i - 1;
                while (((IComparable<T>)list[j]).CompareTo(tempObject) > 0)
                {
                    list[j + 1] = list[j];
                    j--;
                    // Stops at the front so list[-1] is never read when the held element is the
                    // smallest so far.
                    if (j == -1)
                        break;
                }

                list[j + 1] = tempObject;
            }
        }

        internal void SortShortCuts()
        {
            // Copies the keys rather than the emoticons; Add, Remove and UpdateEmotionsByShortCut
            // do not refresh this array, so call this after them.
            _sortedShortCuts = new string[_dicEmotionsByShortCut.Count];
            _dicEmotionsByShortCut.Keys.CopyTo(_sortedShortCuts, 0);
            Array.Sort<string>(_sortedShortCuts, StringHelper.ComparsionByCharValue);
        }

        /// <summary>
        /// 当开启/关闭时更改并验证ShortCut
        /// </summary>
        internal void UpdateEmotionsByShortCut(CustomEmotion emotion, string shortCut)
        {
            // The old key is derived from emotion.ShortCut, so this must run before the emoticon's
            // ShortCut changes; otherwise the old entry could not be found.
            string key = CustomEmotionManager.GetShortCutDictionaryKey(emotion.ShortCut);
            if (_dicEmotionsByShortCut.ContainsKey(key))
            {
                _dicEmotionsByShortCut.Remove(key);
            }

            // An empty new shortcut only removes the old entry, leaving the emoticon reachable by
            // Id alone.
            if (string.IsNullOrEmpty(shortCut))
                return;
            string newKey = CustomEmotionManager.GetShortCutDictionaryKey(shortCut);
            // If another emoticon already holds the new key, this one is left without a shortcut
            // entry.
            if (!_dicEmotionsByShortCut.ContainsKey(newKey))
            {
                _dicEmotionsByShortCut.Add(newKey, emotion);
            }
        }
        #endregion

        #region IDictionary<string,CustomEmotion> 成员

        public void Add(string key, CustomEmotion value)
        {
            // A duplicate Id throws from Dictionary.Add before the list or the shortcut map is
            // touched.
            _dicEmotionsById.Add(key, value);
            _lstEmoitons.Add(value);
            if (!string.IsNullOrEmpty(value.ShortCut))
            {
                string shortCutKey = CustomEmotionManager.GetShortCutDictionaryKey(value.ShortCut);
                if (!_dicEmotionsByShortCut.ContainsKey(shortCutKey))
                {
                    _dicEmotionsByShortCut.Add(shortCutKey, value);
                }
            }
        }

        public bool Remove(string key)
        {
            if (!ContainsKey(key))
                return false;
            CustomEmotion emotion = this[key];
            // The emoticon is fetched first so its list entry and shortcut key can be removed
            // before the Id entry.
            if (_lstEmoitons.Contains(emotion))
                _lstEmoitons.Remove(emotion);
            if (!string.IsNullOrEmpty(emotion.ShortCut))
            {
                string shortKey = CustomEmotionManager.GetShortCutDictionaryKey(emotion.ShortCut);
                if (_dicEmotionsByShortCut.ContainsKey(shortKey))
                {
                    _dicEmotionsByShortCut.Remove(shortKey);
                }
            }
            return _dicEmotionsById.Remove(key);
        }

        public bool ContainsKey(string key)
        {
            return _dicEmotionsById.ContainsKey(key);
        }

        public ICollection<string> Keys
        {
            get { return _dicEmotionsById.Keys; }
        }

        public bool TryGetValue(string key, out CustomEmotion value)
        {
            return _dicEmotionsById.TryGetValue(key, out value);
        }

        public ICollection<CustomEmotion> Values
        {
            get { return _dicEmotionsById.Values; }
        }

        public CustomEmotion this[string key]
        {
            get
            {
                return _dicEmotionsById[key];
            }
            set
            {
                // Writes only the Id map; the list and the shortcut map still hold the previous
                // emoticon.
                _dicEmotionsById[key] = value;
            }
        }

        #endregion

        #region ICollection<KeyValuePair<string,CustomEmotion>> 成员

        public void Add(KeyValuePair<string, CustomEmotion> item)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Clear()
        {
            _dicEmotionsById.Clear();
            _dicEmotionsByShortCut.Clear();
            _lstEmoitons.Clear();
        }

        public bool Contains(KeyValuePair<string, CustomEmotion> item)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void CopyTo(KeyValuePair<string, CustomEmotion>[] array, int arrayIndex)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public int Count
        {
            get { return _dicEmotionsById.Count; }
        }

        public bool IsReadOnly
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public bool Remove(KeyValuePair<string, CustomEmotion> item)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region IEnumerable<KeyValuePair<string,CustomEmotion>> 成员

        public IEnumerator<KeyValuePair<string, CustomEmotion>> GetEnumerator()
        {
            // Yields Id and emoticon pairs in the Id map's order, not the sorted list's.
            return _dicEmotionsById.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _dicEmotionsById.GetEnumerator();
        }
        #endregion
    }
}
