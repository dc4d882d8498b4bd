/*
 * Maps presence states to icon images loaded through ZenmevioResources, in two shared static
 * tables: one keyed by MainPresence alone for the local user, and one keyed by CompositePresence,
 * which is a presence paired with a client category. The static constructor fills both tables
 * once, before the type is first used. The single instance exposes the composite table through a
 * read-only IDictionary view, so lookups and enumeration go to the static dictionary and mutating
 * calls throw. A few standalone icons are loaded lazily and cached per instance.
 */
using System.Collections.Generic;
using Zenmevio.Common;
using System.Drawing;

namespace Zenmevio.Client.Resource
{
    /// <summary>
    /// The IDictionary facade only reads; every instance shares the same static data, and the
    /// private constructor leaves Instance as the single one.
    /// </summary>
    public class ZenmevioPresenceIcons : IDictionary<CompositePresence, Image>   
    {
        /// <summary>
        /// Prefix joined to each file name, so "pc.png" is requested as "PresenceIcons.pc.png".
        /// </summary>
        protected const string _ourNamespace = "PresenceIcons.";
 
        /// <summary>
        /// Static field initializers run in textual order before the static constructor body, so
        /// both dictionaries exist before the constructor adds to them.
        /// </summary>
        private static Dictionary<CompositePresence, Image> _presenceIcons = new Dictionary<CompositePresence, Image>();
        /// <summary>
        /// Used by the static UserPresenceIcons property and otherwise read by nothing in this
        /// type.
        /// </summary>
        private static Dictionary<MainPresence, Image> _userPresenceIcons = new Dictionary<MainPresence, Image>();
        /// <summary>
        /// Created after both dictionaries, and its constructor does nothing, so creating it early
        /// does not depend on the tables being filled yet.
        /// </summary>
        private static ZenmevioPresenceIcons _zenmevioPresence = new ZenmevioPresenceIcons();

        public static ZenmevioPresenceIcons Instance
        {
            get { return _zenmevioPresence; }
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so any change a caller makes is seen by
        /// every other caller.
        /// </summary>
        public static Dictionary<MainPresence, Image> UserPresenceIcons
        {
            get { return _userPresenceIcons; }
        }
        
        private Image _onlineIcon;
        
        private Image _blockIcon;
        
        private Image _unblockIcon;
        
        private Image _mobileBuddy;

        private Image _offline;

        private ZenmevioPresenceIcons()
        {
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so a repeated key here makes the type
        /// initializer fail and the type cannot be used afterwards.
        /// </summary>
        static ZenmevioPresenceIcons()
        {
            // UserPresence
            Image im = ZenmevioResources.GetImage(_ourNamespace + "user_online.png");
            // Several presences share one loaded Image object, so disposing an image taken from
            // this table would affect every key mapped to it.
            _userPresenceIcons.Add(MainPresence.Online, im);

            im = ZenmevioResources.GetImage(_ourNamespace + "user_away.png");
            _userPresenceIcons.Add(MainPresence.Idle, im);
            _userPresenceIcons.Add(MainPresence.Away, im);
            _userPresenceIcons.Add(MainPresence.NA, im);

            im = ZenmevioResources.GetImage(_ourNamespace + "user_busy.png");
            _userPresenceIcons.Add(MainPresence.DND, im);
            _userPresenceIcons.Add(MainPresence.OutToLunch, im);
            _userPresenceIcons.Add(MainPresence.Busy, im);
            _userPresenceIcons.Add(MainPresence.OnThePhone, im);

            im = ZenmevioResources.GetImage(_ourNamespace + "user_invisible.png");
            _userPresenceIcons.Add(MainPresence.Invisible, im);
            _userPresenceIcons.Add(MainPresence.Hidden, im);
            _userPresenceIcons.Add(MainPresence.Offline, im);
            _userPresenceIcons.Add(MainPresence.SMS, im);
            _userPresenceIcons.Add(MainPresence.Unchecked, im);

            // our composite presence icons

            // PC            
            Image icon = ZenmevioResources.GetImage(_ourNamespace + "pc.png");
            _presenceIcons.Add(new CompositePresence(MainPresence.Online, ClientTypeCategory.PC), icon);

            // Smartphone
            icon = ZenmevioResources.GetImage(_ourNamespace + "smartphone.png");
            _presenceIcons.Add(new CompositePresence(MainPresence.Online, ClientTypeCategory.Smartphone), icon);

            // WAP
            icon = ZenmevioResources.GetImage(_ourNamespace + "wap.png");
            _presenceIcons.Add(new CompositePresence(MainPresence.Online, ClientTypeCategory.WAP), icon);
            
            // SMS
            icon = ZenmevioResources.GetImage(_ourNamespace + "sms.png");
            // A null category is a distinct key, so a presence with no category still finds an
            // icon for SMS, Offline and Unset.
            _presenceIcons.Add(new CompositePresence(MainPresence.SMS, null), icon);
            _presenceIcons.Add(new CompositePresence(MainPresence.SMS, ClientTypeCategory.PC), icon);
            _presenceIcons.Add(new CompositePresence(MainPresence.SMS, ClientTypeCategory.Smartphone), icon);
            _presenceIcons.Add(new CompositePresence(MainPresence.SMS, ClientTypeCategory.Undefined), icon);
            _presenceIcons.Add(new CompositePresence(MainPresence.SMS, ClientTypeCategory.WAP), icon);

            // Offline
            icon = ZenmevioResources.GetImage(_ourNamespace + "offline.png");
            // Unset gets the offline image, so every MainPresence value added to the user table
            // has an icon.
            _userPresenceIcons.Add(MainPresence.Unset, icon);
            // Each presence that appears with every category is listed once per category, because
            // the lookup has no fallback to the null key.
            _presenceIcons.Add(new CompositePresence(MainPresence.Offline, null), icon);
            _presenceIcons.Add(new CompositePresence(MainPresence.Offline, ClientTypeCategory.PC), icon);
            _presenceIcons.Add(new CompositePresence(MainPresence.Offline, ClientTypeCategory.Smartphone), icon);
            _presenceIcons.Add(new CompositePresence(MainPresence.Offline, ClientTypeCategory.Undefined), icon);
            _presenceIcons.Add(new CompositePresence(MainPresence.Offline, ClientTypeCategory.WAP), icon);

            // PC busy
            Image im_pc_busy = ZenmevioResources.GetImage(_ourNamespace + "pc_busy.png");
            // Busy-type presences get their icons only for PC, Smartphone and WAP. For example,
            // (DND, Undefined) is not a key, so the indexer throws KeyNotFoundException and
            // TryGetValue returns false.
            _presenceIcons.Add(new CompositePresence(MainPresence.OnThePhone, ClientTypeCategory.PC), im_pc_busy);
            _presenceIcons.Add(new CompositePresence(MainPresence.DND, ClientTypeCategory.PC), im_pc_busy);
            _presenceIcons.Add(new CompositePresence(MainPresence.Busy, ClientTypeCategory.PC), im_pc_busy);
            _presenceIcons.Add(new CompositePresence(MainPresence.OutToLunch, ClientTypeCategory.PC), im_pc_busy);

            // Smartphone busy
            Image im_smartphone_busy = ZenmevioResources.GetImage(_ourNamespace + "smartphone_busy.png");
            _presenceIcons.Add(new CompositePresence(MainPresence.OnThePhone, ClientTypeCategory.Smartphone), im_smartphone_busy);
            _presenceIcons.Add(new CompositePresence(MainPresence.DND, ClientTypeCategory.Smartphone), im_smartphone_busy);
            _presenceIcons.Add(new CompositePresence(MainPresence.Busy, ClientTypeCategory.Smartphone), im_smartphone_busy);
            _presenceIcons.Add(new CompositePresence(MainPresence.OutToLunch, ClientTypeCategory.Smartphone), im_smartphone_busy);

            // WAP busy
            Image im_wap_busy = ZenmevioResources.GetImage(_ourNamespace + "wap_busy.png");
            _presenceIcons.Add(new CompositePresence(MainPresence.OnThePhone, ClientTypeCategory.WAP), im_wap_busy);
            _presenceIcons.Add(new CompositePresence(MainPresence.DND, ClientTypeCategory.WAP), im_wap_busy);
            _presenceIcons.Add(new CompositePresence(MainPresence.Busy, ClientTypeCategory.WAP), im_wap_busy);
            _presenceIcons.Add(new CompositePresence(MainPresence.OutToLunch, ClientTypeCategory.WAP), im_wap_busy);
 
            // PC away
            Image pc_away = ZenmevioResources.GetImage(_ourNamespace + "pc_away.png");
            _presenceIcons.Add(new CompositePresence(MainPresence.Away, ClientTypeCategory.PC), pc_away);
            _presenceIcons.Add(new CompositePresence(MainPresence.NA, ClientTypeCategory.PC), pc_away);
            _presenceIcons.Add(new CompositePresence(MainPresence.Idle, ClientTypeCategory.PC), pc_away);

            // Smartphone away
            // not used yet
            Image icon_smartphone_away = ZenmevioResources.GetImage(_ourNamespace + "smartphone_away.png");
            // These keys map to the pc_away image. The smartphone_away image loaded just above is
            // not stored anywhere.
            _presenceIcons.Add(new CompositePresence(MainPresence.Away, ClientTypeCategory.Smartphone), pc_away);
            _presenceIcons.Add(new CompositePresence(MainPresence.NA, ClientTypeCategory.Smartphone), pc_away);
            _presenceIcons.Add(new CompositePresence(MainPresence.Idle, ClientTypeCategory.Smartphone), pc_away);

            // WAP away            
            Image wap_away = ZenmevioResources.GetImage(_ourNamespace + "wap_away.png");
            _presenceIcons.Add(new CompositePresence(MainPresence.Away, ClientTypeCategory.WAP), wap_away);
            _presenceIcons.Add(new CompositePresence(MainPresence.NA, ClientTypeCategory.WAP), wap_away);
            _presenceIcons.Add(new CompositePresence(MainPresence.Idle, ClientTypeCategory.WAP), wap_away);

            // Add all icons with offline:
            _presenceIcons.Add(new CompositePresence(MainPresence.Unset, null), icon);
            _presenceIcons.Add(new CompositePresence(MainPresence.Unset, ClientTypeCategory.PC), icon);
            _presenceIcons.Add(new CompositePresence(MainPresence.Unset, ClientTypeCategory.Smartphone), icon);            
            _presenceIcons.Add(new CompositePresence(MainPresence.Unset, ClientTypeCategory.Undefined), icon);
            _presenceIcons.Add(new CompositePresence(MainPresence.Unset, ClientTypeCategory.WAP), icon); 

        }

        /// <summary>
        /// Each of these getters loads its image on first access and keeps it in a per-instance
        /// field. If GetImage returns null, the field stays null and the load is tried again on the
        /// next access.
        /// </summary>
        public Image OnlineIcon
        {
            // cache the image for performance
            get
            {
                if (_onlineIcon == null)
                {
                    // This image is loaded separately from the pc.png entry in the composite
                    // table.
                    _onlineIcon = ZenmevioResources.GetImage(_ourNamespace + "pc.png");
                }
                return _onlineIcon;
            }
        }

        public Image BlockIcon
        {
            // cache the image for performance
            get
            {
                if (_blockIcon == null)
                {
                    _blockIcon = ZenmevioResources.GetImage(_ourNamespace + "block.png");
                }
                return _blockIcon;
            }
        }

        public Image UnBlockIcon
        {
            // cache the image for performance
            get
            {
                if (_unblockIcon == null)
                {
                    _unblockIcon = ZenmevioResources.GetImage(_ourNamespace + "unblock.png");
                }
                return _unblockIcon;
            }
        }

        public Image MobileBuddy
        {
            // cache the image for performance
            get
            {
                if (_mobileBuddy == null)
                {
                    _mobileBuddy = ZenmevioResources.GetImage(_ourNamespace + "mobilebuddy.png");
                }
                return _mobileBuddy;
            }
        }

        public Image Offline
        {
            // cache the image for performance
            get
            {
                if (_offline == null)
                {
                    _offline = ZenmevioResources.GetImage(_ourNamespace + "offline.png");
                }
                return _offline;
            }
        }

        /// <summary>
        /// Any call that would change the table throws System.Exception, because the table is fixed
        /// by the static constructor.
        /// </summary>
        public void Add(CompositePresence key, Image value)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Matching keys relies on CompositePresence's equality, through the dictionary's default
        /// comparer.
        /// </summary>
        public bool ContainsKey(CompositePresence key)
        {
            return _presenceIcons.ContainsKey(key);
        }

        /// <summary>
        /// Returns the dictionary's live key collection, not a snapshot.
        /// </summary>
        public ICollection<CompositePresence> Keys
        {
            get 
            {
                return _presenceIcons.Keys;
            }
        }

        /// <summary>
        /// Never removes anything. It returns false even when the key is present.
        /// </summary>
        public bool Remove(CompositePresence key)
        {
            return false;
        }

        /// <summary>
        /// The preferred lookup for keys that may be missing, such as (Online, Undefined) or
        /// (Online, null), which are never added.
        /// </summary>
        public bool TryGetValue(CompositePresence key, out Image value)
        {
            return _presenceIcons.TryGetValue(key, out value);
        }

        public ICollection<Image> Values
        {
            get 
            {
                return _presenceIcons.Values;
            }
        }

        /// <summary>
        /// The getter throws KeyNotFoundException when the key is missing. The setter always
        /// throws.
        /// </summary>
        public Image this[CompositePresence key]
        {
            get
            {
                return _presenceIcons[key];
            }
            set
            {
                throw new System.Exception("The method or operation is not implemented.");
            }
        }

        public void Add(KeyValuePair<CompositePresence, Image> item)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Clear and the other members below that take key-value pairs throw rather than act on the
        /// static table.
        /// </summary>
        public void Clear()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public bool Contains(KeyValuePair<CompositePresence, Image> item)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public void CopyTo(KeyValuePair<CompositePresence, Image>[] array, int arrayIndex)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// As the static constructor is written, this is 39: three Online entries, five each for
        /// SMS, Offline and Unset, four for each busy category, and three for each away category.
        /// </summary>
        public int Count
        {
            get 
            {
                return _presenceIcons.Count;
            }
        }

        /// <summary>
        /// Returns true so that callers checking ICollection.IsReadOnly know not to mutate the
        /// table.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return true; ;
            }
        }

        public bool Remove(KeyValuePair<CompositePresence, Image> item)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Enumerates the shared static dictionary. Changing it through another path during
        /// enumeration makes the enumerator throw.
        /// </summary>
        public IEnumerator<KeyValuePair<CompositePresence, Image>> GetEnumerator()
        {
            return _presenceIcons.GetEnumerator();
        }

        /// <summary>
        /// The non-generic enumerator yields the same KeyValuePair items, boxed.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _presenceIcons.GetEnumerator();
        }
    }
}
