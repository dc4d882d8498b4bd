/*
 * Holds ring-back tone data for a contact and plays its preview link. Crbt keeps four strings
 * (name, singer, preview URL, provider), reports itself valid when any of them is non-empty, and
 * opens the URL in Windows Media Player. CrbtToBuddy adds region, code, info, price, dates,
 * download count and an expired flag, and fills all of them from the child elements of an XML
 * node. CrbtCollection stores CrbtToBuddy objects in a list without duplicates and looks one up by
 * its tone code.
 */
using System;
using System.Collections.Generic;

using System.Xml;

using Microsoft.Win32;

using System.IO;

using Zenmevio.Client.Utils;

using Debug = System.Diagnostics.Debug;

namespace WelreTia
{
    /// <summary>
    /// 联系人彩铃
    /// </summary>
    /// <remarks>
    /// 参考CRBTtoBuddy.xsd
    /// </remarks>
    public class Crbt
    {
        /// <summary>
        /// All four strings start empty rather than null, so a new instance reports IsValid() as
        /// false and Play finds an empty Url.
        /// </summary>
        public Crbt()
        {
            _name = string.Empty;
            _singer = string.Empty;
            _url = string.Empty;
            _sp = string.Empty;
        }

        #region IsValid()
        /// <summary>
        /// 使用
        /// </summary>
        public virtual bool IsValid()
        {
            // Returns false only when all four fields are empty. Any single non-empty field
            // counts, so an object with only Singer set is valid.
            if ( _name.Equals( string.Empty ) && _singer.Equals( string.Empty ) &&
                 _url.Equals( string.Empty ) && _sp.Equals( string.Empty ) )
            {
                return false;
            }
            return true;
        }
        #endregion

        #region 属性
        /// <summary>
        /// 彩铃名
        /// </summary>
        public string ToneName
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// 歌手
        /// </summary>
        public string Singer
        {
            get { return _singer; }
            set { _singer = value; }
        }

        /// <summary>
        /// 试听链接
        /// </summary>
        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        /// <summary>
        /// 服务提供商
        /// </summary>
        public string ServiceProvider
        {
            get { return _sp; }
            set { _sp = value; }
        }
        #endregion

        #region 播放
        /// <summary>
        /// 试听
        /// </summary>
        public void Play()
        {
            // Reads the default value of the wmplayer.exe App Paths key. Registry.GetValue returns
            // null when the key is absent, and "as string" then gives null, which File.Exists
            // treats as not found.
            object path = Microsoft.Win32.Registry.GetValue( "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\wmplayer.exe", string.Empty, string.Empty );
            if ( !File.Exists( path as string ) )
            {
                // The player check runs before the Url check, so a machine without the player
                // throws even when there is nothing to play.
                throw new FileLoadException( "没有找到Windows Media Player，需要使用Windows Media Player才能播放彩铃", path as string );
            }
            // An empty or null URL ends the call silently, with no player launched.
            if ( string.IsNullOrEmpty( Url ) )
            {
                return;
            }
            // Starts the player executable with the preview URL as its command-line argument.
            ShellHelper.ShellExecute( IntPtr.Zero, "open", path as string, Url, string.Empty , 1 );
        }
        #endregion

        #region 成员变量
        private string _name;
        private string _singer;
        private string _url;
        private string _sp;
        #endregion
    }
    
    /// <summary>
    /// 某个飞信好友的彩铃信息
    /// </summary>
    /// <remarks>
    /// 参考CRBTtoBuddy.xsd
    /// </remarks>
    public class CrbtToBuddy : Crbt
    {
        /// <summary>
        /// Adds no setup of its own: the string fields here stay null, the numbers stay 0 and the
        /// dates stay DateTime.MinValue until they are set or loaded.
        /// </summary>
        public CrbtToBuddy()
            : base()
        {
        }

        #region 属性
        /// <summary>
        /// 地区
        /// </summary>
        public string Region
        {
            get { return _region; }
            set { _region = value; }
        }

        /// <summary>
        /// 飞信好友彩铃码
        /// </summary>
        public string ToneCode
        {
            get { return _toneCode; }
            set { _toneCode = value; }
        }

        /// <summary>
        /// 飞信好友彩铃信息
        /// </summary>
        public string ToneInfo
        {
            get { return _toneInfo; }
            set { _toneInfo = value; }
        }

        /// <summary>
        /// 彩铃价格
        /// </summary>
        public double Price
        {
            get { return _price; }
            set { _price = value; }
        }

        /// <summary>
        /// 彩铃有效日期
        /// </summary>
        public DateTime ToneValidDay
        {
            get { return _toneValidDay; }
            set { _toneValidDay = value; }
        }

        /// <summary>
        /// 彩铃下载次数
        /// </summary>
        public int DownloadTimes
        {
            get { return _downloadTimes; }
            set { _downloadTimes = value; }
        }

        /// <summary>
        /// 彩铃上次更新时间
        /// </summary>
        public DateTime UpdateTime
        {
            get { return _updateTime; }
            set { _updateTime = value; }
        }
        #endregion

        #region 属性
        /// <summary>
        /// 彩铃是否已过期
        /// </summary>
        public bool IsExpired
        {
            get { return m_fExpired; }
            set { m_fExpired = value; }
        }
        #endregion

        #region 从XML里加载
        /// <summary>
        /// 尝试加载XML节点
        /// </summary>
        /// <param name="node"></param>
        public void TryLoadXmlNode( XmlNode node )
        {
            // Only the direct children of node are read, matched by element name. Unknown names
            // are skipped, and each child has its own try, so one bad element does not stop the
            // rest. The node itself must not be null, because ChildNodes is read outside the try.
            foreach ( XmlNode item in node.ChildNodes )
            {
                try
                {
                    switch ( item.Name )
                    {
                        case "tone-name":
                            // Text fields take InnerText, while the numeric and date fields below
                            // parse InnerXml.
                            ToneName = item.InnerText;
                            break;
                        case "singer":
                            Singer = item.InnerText;
                            break;
                        case "prelisten-url":
                            Url = item.InnerText;
                            break;
                        case "sp-name":
                            ServiceProvider = item.InnerText;
                            break;
                        case "region":
                            Region = item.InnerText;
                            break;
                        case "tone-code":
                            ToneCode = item.InnerText;
                            break;
                        case "tone-info":
                            ToneInfo = item.InnerText;
                            break;
                        case "price":
                            // TryParse writes straight into the backing field and sets it to 0 on
                            // failure, so "abc" overwrites any earlier price with 0, while "1.5"
                            // gives 1.5.
                            double.TryParse( item.InnerXml, out _price );
                            break;
                        case "tone-valid-day":
                            try
                            {
                                // A date that fails to parse leaves DateTime.MinValue in the
                                // field. Parsing follows the current culture's date format.
                                DateTime.TryParse( item.InnerXml, out _toneValidDay );
                            }
                            catch ( Exception )
                            {
                            }
                            break;
                        case "update-time":
                            try
                            {
                                DateTime.TryParse( item.InnerXml, out _updateTime );
                            }
                            catch ( Exception )
                            {
                            }
                            break;
                        case "download-times":
                            // A count that fails to parse is stored as 0.
                            int.TryParse( item.InnerXml, out _downloadTimes );
                            break;
                        case "tone-valid":
                            int toneValidValue = 0;
                            int.TryParse( item.InnerXml, out toneValidValue );
                            // Any non-zero parsed value sets IsExpired to true. "0", an empty
                            // value or text that is not an integer all give false; for example "1"
                            // gives true.
                            IsExpired = ( toneValidValue == 0 ? false : true );
                            break;
                        default:
                            break;
                    }
                }
                catch ( Exception )
                {
                }
            }
        }
        #endregion

        #region 成员
        private string _region;//地区
        private string _toneCode;//彩铃码
        private double _price;//价格
        private string _toneInfo;//彩铃信息
        private DateTime _toneValidDay;//有效期
        private int _downloadTimes;//下载次数
        private DateTime _updateTime;//更新时间

        /// <summary>
        /// Stays false unless a tone-valid element is loaded or the property is set.
        /// </summary>
        private bool m_fExpired = false;
        #endregion
    }

    /// <summary>
    /// A wrapper over a list that implements ICollection&lt;CrbtToBuddy&gt; and ignores duplicate
    /// adds.
    /// </summary>
    public class CrbtCollection : ICollection<CrbtToBuddy>
    {
        public CrbtCollection()
        {
            _col = new List<CrbtToBuddy>();
        }

        #region ICollection<CrbtToBuddy> 成员
        public void Add( CrbtToBuddy item )
        {
            // Neither Crbt class overrides Equals, so Contains compares references. The same
            // instance is stored once, but two separate objects with equal data are both kept.
            if ( Contains( item ) )
            {
                return;
            }
            _col.Add( item );
        }
        public void Clear()
        {
            _col.Clear();
        }
        public bool Contains( CrbtToBuddy item )
        {
            return _col.Contains( item );
        }
        public void CopyTo( CrbtToBuddy[] array, int arrayIndex )
        {
            // Anything that copies through ICollection<T>.CopyTo, such as building a List<T> from
            // this collection, gets this exception, so callers should enumerate instead.
            throw new NotSupportedException();
        }
        public int Count
        {
            get { return _col.Count; }
        }
        public bool IsReadOnly
        {
            get { return _col.IsReadOnly; }
        }
        public bool Remove( CrbtToBuddy item )
        {
            // Returns false without touching the list when the item is absent.
            return _col.Contains( item ) ? _col.Remove( item ) : false;
        }
        #endregion

        #region IEnumerable<CrbtToBuddy> 成员

        public IEnumerator<CrbtToBuddy> GetEnumerator()
        {
            // Hands out the inner list's enumerator, so adding or removing items while enumerating
            // throws InvalidOperationException.
            return _col.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Scans in insertion order and returns the first item whose ToneCode compares equal to
        /// code, or null when none matches. string.CompareTo is culture-sensitive, and a null code
        /// never matches a non-null ToneCode.
        /// </summary>
        public CrbtToBuddy FindCrbt( string code )
        {
            foreach ( CrbtToBuddy item in _col )
            {
                if ( item.ToneCode.CompareTo( code ) == 0 )
                {
                    return item;
                }
            }
            return null;
        }

        ICollection<CrbtToBuddy> _col;
    }
}
