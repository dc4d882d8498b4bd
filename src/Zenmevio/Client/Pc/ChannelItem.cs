/*
 * Describes one channel tab and keeps an ordered set of them. A ChannelItem holds a channel's
 * descriptive strings and the IChannel type it must be built from. CreateChannel asks the
 * IChannelManager passed to the constructor to build the IChannel, and Channel and
 * ChannelAvailable then reflect the result. The logo images fall back to a bundled unknown-tab
 * image while none has been set, and assigning a new image disposes the old one.
 * ChannelItemCollection keeps its items in a list that is re-sorted after every Add, by the
 * comma-separated numeric Ordinal and then by Text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Zenmevio.Client.Resource;

namespace Zenmevio.Client.Pc
{
    public class ChannelItem
    {
        /// <summary>
        /// Cached IChannel type that the constructor checks each requested channel type against.
        /// </summary>
        private static Type _typeChannel = typeof(IChannel);

        private readonly string _name;
        private Type _type;
        private string _args;
        private string _id;
        private string _tip;
        private string _logoUrl;
        private string _logoHoverUrl;
        private string _strUri;
        private string _text;
        private string _ordinal;
        private string _description;
        private IChannel _channel;
        private IChannelManager _manager;
        private string _initArgs;
        /// <summary>
        /// Volatile so that a write made on one thread is seen by reads on another; null means no
        /// image has been set yet, and the getter then loads the fallback.
        /// </summary>
        private volatile Image _logoHover;
        private volatile Image _logo;
        /// <summary>
        /// Starts at 3; this class only stores the value and exposes it through TryCounter.
        /// </summary>
        private int _tryCounter = 3;

        /// <summary>
        /// Uses IChannel itself as the channel type and, through the next overload, an empty Text.
        /// </summary>
        public ChannelItem(IChannelManager manager, string name)
            : this(manager, name, typeof(IChannel))
        {
        }

        public ChannelItem(IChannelManager manager, string name, Type type)
            : this(manager, name, type, string.Empty)
        {
        }

        /// <summary>
        /// Rejects any type not assignable to IChannel. For example, typeof(string) throws an
        /// ArgumentException naming "type". A null type also fails the check, because
        /// IsAssignableFrom returns false for null. The manager is stored without being checked.
        /// </summary>
        public ChannelItem(IChannelManager manager, string name, Type type, string text)
        {
            if (!_typeChannel.IsAssignableFrom(type))
            {
                throw new ArgumentException("The channel item type must implement interface IChannel!", "type");
            }
            _manager = manager;
            _name = name;
            Text = text;
            _type = type;
        }

        public string StrUri
        {
            get { return _strUri; }
            set { _strUri = value; }
        }

        public string LogoUrl
        {
            get { return _logoUrl; }
            set { _logoUrl = value; }
        }

        public string LogoHoverUrl
        {
            get { return _logoHoverUrl; }
            set { _logoHoverUrl = value; }
        }

        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Tip
        {
            get { return _tip; }
            set { _tip = value; }
        }

        public string Name
        {
            get { return _name; }
        }

        public Type ChannelType
        {
            get { return _type; }
            set { _type = value; }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public string Ordinal
        {
            get { return _ordinal; }
            set { _ordinal = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public string InitArgs
        {
            get { return _initArgs; }
            set { _initArgs = value; }
        }

        /// <summary>
        /// Falls back to InitArgs while no explicit value is set, so setting Args to null or ""
        /// brings the initial arguments back. For example, with InitArgs "a=1" and Args never set,
        /// the getter returns "a=1".
        /// </summary>
        public string Args
        {
            get
            {
                if (!string.IsNullOrEmpty(_args))
                {
                    return _args;
                }
                return InitArgs;
            }
            set { _args = value; }
        }

        /// <summary>
        /// The getter lazily loads the unknown-tab image. The setter disposes whatever image was
        /// held before, including that fallback, so an image obtained earlier from the getter must
        /// not be used after a replacement.
        /// </summary>
        public Image LogoHover
        {
            get
            {
                if (_logoHover == null)
                {
                    _logoHover = ZenmevioResources.GetImage("Images.tab_unknown.png");
                }
                return _logoHover;
            }
            set
            {
                if (_logoHover != null)
                {
                    _logoHover.Dispose();
                }
                _logoHover = value;
            }
        }

        /// <summary>
        /// Same lazy fallback and dispose-on-replace rule as LogoHover, applied to the normal logo.
        /// </summary>
        public Image Logo
        {
            get
            {
                if (_logo == null)
                {
                    _logo = ZenmevioResources.GetImage("Images.tab_unknown.png");
                }
                return _logo;
            }
            set
            {
                if (_logo != null)
                {
                    _logo.Dispose();
                }
                _logo = value;
            }
        }

        /// <summary>
        /// Null until CreateChannel has stored a non-null result from the manager.
        /// </summary>
        public IChannel Channel
        {
            get { return _channel; }
        }

        public int TryCounter
        {
            get { return _tryCounter; }
            set { _tryCounter = value; }
        }

        public bool ChannelAvailable
        {
            get { return _channel != null; }
        }

        /// <summary>
        /// Each call replaces the stored channel with whatever the manager returns, and a null
        /// result leaves ChannelAvailable false. The method is virtual, so a subclass may override
        /// how the channel is obtained.
        /// </summary>
        public virtual void CreateChannel()
        {
            _channel = _manager.CreateChannel(this);
        }
    }

    public class ChannelItemCollection : ICollection<ChannelItem>
    {
        private List<ChannelItem> _items;

        public ChannelItemCollection()
        {
            _items = new List<ChannelItem>();
        }

        /// <summary>
        /// Items with equal Ordinal strings are ordered by Text, ignoring case, in the current
        /// culture. Otherwise the comma-separated segments are compared as numbers from left to
        /// right. A segment that does not parse counts as 0, and so does a segment missing from the
        /// second item. For example, "1,2" vs "1,10" gives -1 at the second segment, and "2,1" vs
        /// "2" gives 1 because the missing segment is 0. Segments past the first item's length are
        /// never examined.
        /// </summary>
        private static int ChannelItemComparison(ChannelItem item1, ChannelItem item2)
        {
            if (item1.Ordinal == item2.Ordinal)
            {
                return string.Compare(item1.Text, item2.Text, StringComparison.CurrentCultureIgnoreCase);
            }
            string[] parts1 = item1.Ordinal.Split(',');
            string[] parts2 = item2.Ordinal.Split(',');
            for (int i = 0; i < parts1.Length; i++)
            {
                int value1;
                int value2 = 0;
                // On a parse failure TryParse sets value1 to 0, so a non-numeric segment sorts
                // like 0.
                int.TryParse(parts1[i], out value1);
                if (i < parts2.Length)
                {
                    int.TryParse(parts2[i], out value2);
                }
                if (value1 > value2)
                {
                    return 1;
                }
                if (value1 < value2)
                {
                    return -1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the item itself, not a position. It takes the first item whose Name matches by
        /// ordinal, case-sensitive comparison, and returns null when none matches.
        /// </summary>
        public ChannelItem IndexOf(string channelName)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                if (_items[i].Name == channelName)
                {
                    return _items[i];
                }
            }
            return null;
        }

        public bool Contains(string channelName)
        {
            return IndexOf(channelName) != null;
        }

        /// <summary>
        /// Removes only the first item with that name, and returns false when no item has it.
        /// </summary>
        public bool Remove(string channelName)
        {
            ChannelItem item = IndexOf(channelName);
            return item != null && _items.Remove(item);
        }

        public void Sort()
        {
            _items.Sort(ChannelItemComparison);
        }

        public IEnumerator<ChannelItem> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        /// <summary>
        /// Sorting after every Add keeps enumeration in Ordinal order. List.Sort is not stable, so
        /// items with equal Ordinal and Text may swap places.
        /// </summary>
        public void Add(ChannelItem item)
        {
            _items.Add(item);
            Sort();
        }

        public void Clear()
        {
            _items.Clear();
        }

        public bool Contains(ChannelItem item)
        {
            return _items.Contains(item);
        }

        public void CopyTo(ChannelItem[] array, int arrayIndex)
        {
            _items.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public bool IsReadOnly
        {
            // Reports the inner List's value, which is false.
            get { return ((ICollection<ChannelItem>)_items).IsReadOnly; }
        }

        public bool Remove(ChannelItem item)
        {
            return _items.Remove(item);
        }
    }
}
