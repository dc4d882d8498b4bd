/*
 * Maps enum type names and member names to display strings read from an embedded XML resource,
 * through one shared instance. The static map is filled once when the type initializes: the
 * private constructor runs Init, which parses the resource and adds one inner dictionary per enum
 * type. Static helpers look up text by an enum's simple type name and its ToString form, list
 * every member with its text, or find a member from its text. The class also implements
 * IDictionary over the same static map, so the indexer and the static helpers read the same data.
 */
using System;
using System.Collections.Generic;

using System.Xml;

namespace Zenmevio.Client.Resource
{
    /// <summary>
    /// 处理.net可扩充类型。
    /// 枚举类型value和string对照。
    /// </summary>
    public class ZENMEVIOEnums : IDictionary<string, Dictionary<string, string>>
    {
        /// <summary>
        /// Name passed to ZenmevioResources.GetResourceStream. Under its root the document needs an
        /// Enums element, each child named after an enum type, whose own children map member names
        /// to display text.
        /// </summary>
        private const string resXml = "Enum.ZENMEVIOEnumDictionary.xml";
        private const string NN_RootNode = "Enums";
        private static Dictionary<string, Dictionary<string, string>> _EnumDic
            = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// Static initializers run in declaration order, so _EnumDic already exists when this
        /// constructor calls Init. If this line came first, Init would hit a null field and its
        /// catch would leave the map empty.
        /// </summary>
        private static ZENMEVIOEnums _instance = new ZENMEVIOEnums();

        private ZENMEVIOEnums()
        {
            Init();
        }

        /// <summary>
        /// 用资源文件初始化。
        /// </summary>
        private void Init()
        {
            // Any exception is swallowed, such as a missing resource or a duplicate element name
            // rejected by Dictionary.Add. Enum types added before the failure stay, and the rest
            // are absent keys to every later lookup.
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(ZenmevioResources.GetResourceStream(resXml));
                XmlNode rootNode = xmlDoc.DocumentElement.SelectSingleNode(NN_RootNode);
                foreach (XmlNode enumTypeNode in rootNode.ChildNodes)
                {
                    Dictionary<string, string> enumTypeDic = new Dictionary<string, string>();
                    foreach (XmlNode vNode in enumTypeNode.ChildNodes)
                    {
                        enumTypeDic.Add(vNode.Name, vNode.InnerText);
                    }
                    _EnumDic.Add(enumTypeNode.Name, enumTypeDic);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 是客户端公用资源。
        /// </summary>
        public static ZENMEVIOEnums Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// 取那点儿事的Description
        /// Description是取值名，枚举是取值路径。
        /// </summary>
        /// <typeparam name="Enum"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetEnumDescription<Enum>(Enum value) where Enum : struct
        {
            // Lookup is by simple type name, so enums with the same name in different namespaces
            // share one entry. An unknown type makes the indexer return null, and the second index
            // then throws NullReferenceException. An unknown member throws KeyNotFoundException.
            // The type parameter named Enum only requires a struct.
            return Instance[value.GetType().Name][value.ToString()];
        }

        public static List<EnumDescription<T>> GetEnumDescriptionList<T>() where T : struct
        {
            List<EnumDescription<T>> results = new List<EnumDescription<T>>();
            Type t = typeof(T);

            // A non-enum T yields an empty list. Missing text for any member throws the same way
            // as in GetEnumDescription.
            if (t.IsEnum)
            {
                T[] enums = (T[])Enum.GetValues(t);
                for (int i = 0; i < enums.Length; ++i)
                {
                    results.Add(new EnumDescription<T>(enums[i], Instance[t.Name][enums[i].ToString()]));
                }
            }
            return results;
        }

        public static T GetEnumByDescription<T>(string p)
        {
            // Returns the first member whose text equals p. With no match, or a non-enum T, it
            // returns default(T), the zero value even if no member has it. This reads _EnumDic
            // directly, so an unknown type throws KeyNotFoundException rather than
            // NullReferenceException.
            T result = default(T);
            Type t = typeof(T);
            if (t.IsEnum)
            {
                T[] enums = (T[])Enum.GetValues(t);
                for (int i = 0; i < enums.Length; ++i)
                {
                    if (_EnumDic[t.Name][enums[i].ToString()] == p)
                    {
                        result = enums[i];
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Pairs an enum value with its display text. The constructor and setters are internal, so
        /// only code in this assembly builds or changes one.
        /// </summary>
        public class EnumDescription<T>
        {
            internal EnumDescription(T value, string description)
            {
                _value = value;
                _description = description;
            }

            private string _description;

            public string Description
            {
                get { return _description; }
                internal set { _description = value; }
            }
            private T _value;

            public T Value
            {
                get { return _value; }
                internal set { _value = value; }
            }
        }
        #region IDictionary<string,Dictionary<string,string>> Members

        /// <summary>
        /// Writes straight into the shared static map, so every lookup sees the new entry. A
        /// duplicate key throws ArgumentException.
        /// </summary>
        public void Add(string key, Dictionary<string, string> value)
        {
            _EnumDic.Add(key, value);
        }

        public bool ContainsKey(string key)
        {
            return _EnumDic.ContainsKey(key);
        }

        public ICollection<string> Keys
        {
            get { return _EnumDic.Keys; }
        }

        public bool Remove(string key)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool TryGetValue(string key, out Dictionary<string, string> value)
        {
            return _EnumDic.TryGetValue(key, out value);
        }

        public ICollection<Dictionary<string, string>> Values
        {
            get { return _EnumDic.Values; }
        }

        /// <summary>
        /// The getter returns null for an unknown key instead of throwing. The setter only replaces
        /// the dictionary of an existing key and ignores a key not already present, so it cannot
        /// add types.
        /// </summary>
        public Dictionary<string, string> this[string key]
        {
            get
            {
                if (ContainsKey(key))
                {
                    return _EnumDic[key];
                }
                return null;
            }
            set
            {
                if (ContainsKey(key))
                {
                    _EnumDic[key] = value;
                }
            }
        }

        #endregion

        #region ICollection<KeyValuePair<string,Dictionary<string,string>>> Members

        public void Add(KeyValuePair<string, Dictionary<string, string>> item)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Clear()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool Contains(KeyValuePair<string, Dictionary<string, string>> item)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void CopyTo(KeyValuePair<string, Dictionary<string, string>>[] array, int arrayIndex)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public int Count
        {
            get { return _EnumDic.Count; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public bool Remove(KeyValuePair<string, Dictionary<string, string>> item)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region IEnumerable<KeyValuePair<string,Dictionary<string,string>>> Members

        public IEnumerator<KeyValuePair<string, Dictionary<string, string>>> GetEnumerator()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
