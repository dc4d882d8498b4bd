/*
 * Holds contacts in a list and indexes them three ways: by id for Sid and Smcid uris, by id for
 * all other uri types in the phone-number map, and by internal id. An instance belongs either to a
 * ContactList or to a group. For a ContactList, it subscribes to each member's personal-info,
 * presence and block events and forwards them to the owner's ContactList as ContactChanged
 * notifications. For a group, it hooks presence into the group and keeps each contact's
 * BelongToGroups in step. Add and Remove keep list, maps and subscriptions together under
 * SyncRoot, and an optional sort is reapplied after each Add.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Zenmevio.Common;
using Zenmevio.Client.Utils;

namespace WelreTia
{
	/// <summary>
    /// 线程安全
	/// </summary>
	public class ContactCollection : ICollection<Contact>
	{
		/// <summary>
		/// Backing list in display order; the three maps index the same contacts and must change
		/// along with it.
		/// </summary>
		private List<Contact> _col;
		/// <summary>
		/// 如果OwnedGroup==null，表示本容器是User.ContactList的_contacts属性，OwnedGroup非空，表示本容器从属于一个ContactGroup
		/// </summary>
		private ContactGroupBase _ownedGroup;

        /// <summary>
        /// Set only by the ContactList constructor. When non-null, InnerAddContact subscribes to
        /// each member's change events.
        /// </summary>
        private ContactList _contactList;

		/// <summary>
		/// 对象自身锁
		/// </summary>
        private readonly object _syncObj = new object();

        /// <summary>
        /// Each contact is stored in exactly one of these maps by uri type: Sid and Smcid uris are
        /// keyed by id in the Zenmevio map, and all other types go to the phone-number map.
        /// </summary>
        private Dictionary<string, Contact> _contactDicMsisdn;//存储 手机号
        private Dictionary<string, Contact> _contactDicZenmevioSip;//飞加uri
        /// <summary>
        /// Filled only for contacts whose InternalId is non-null when added; FindContactByUserId
        /// scans the list for the rest.
        /// </summary>
        private Dictionary<string, Contact> _contactDicUserId;//internalid

		#region 构造函数

		/// <summary>
		/// With neither a ContactList nor a group set, Add and Remove maintain only the list and
		/// maps and hook no events.
		/// </summary>
		public ContactCollection()
		{
			_col = new List<Contact>();
            _contactDicMsisdn = new Dictionary<string, Contact>();
            _contactDicZenmevioSip = new Dictionary<string, Contact>();
            _contactDicUserId = new Dictionary<string, Contact>();
            
		}

        public ContactCollection(ContactList contactList) 
            : this() 
		{
            _contactList = contactList;
		}

		public ContactCollection(ContactGroupBase owner)
            : this()
		{
			_ownedGroup = owner;
		}

		#endregion
        /// <summary>
        /// 锁的对象
        /// </summary>
		public object SyncRoot
		{
			get
			{
				return _syncObj;
			}
		}

        /// <summary>
        /// 线程安全
        /// </summary>
        /// <param name="item"></param>
        public void Add(Contact item)
        {
            // Monitor locks are re-entrant, so the nested Remove call below takes SyncRoot again
            // without blocking.
            lock (SyncRoot)
            {
                if (Contains(item))//存在的不添加
                    return;

                //飞加号不存在，判断手机号存不存在，存在的话，
                Contact contact = this.FindContact(item.Uri.Raw);
                // A different object with the same uri is removed first. That also unhooks its
                // events and frees its map keys before the new item takes them.
                if (contact != null)
                    Remove(contact);

                
                /*否则应该报错，但是实际服务器端可能有脏数据，如果服务器返回重复联系人，以后覆盖之前的*/
                InnerAddContact(item);
                _col.Add(item);

                // The group is told after the list grows, so it sees the new count.
                if (_ownedGroup != null)
                    _ownedGroup.InnerContactCountChanged();

                // Routing must match Remove and FindContact: Sid and Smcid ids go to the Zenmevio
                // map, and every other type goes to the phone-number map. A key already present
                // keeps its existing contact.
                if (item.Uri.Type == IicUriType.Sid || item.Uri.Type == IicUriType.Smcid)
                {
                    if (!_contactDicZenmevioSip.ContainsKey(item.Uri.Id))
                        _contactDicZenmevioSip.Add(item.Uri.Id, item);
                }
                else
                {
                    if (!_contactDicMsisdn.ContainsKey(item.Uri.Id))
                        _contactDicMsisdn.Add(item.Uri.Id, item);
                }

                if (item.InternalId != null)
                {
                    if (!_contactDicUserId.ContainsKey(item.InternalId))
                        _contactDicUserId.Add(item.InternalId, item);
                }
                // With Sorted on, every Add re-sorts the whole list.
                InnerDoSort();
            }
        }

        /// <summary>
        /// Unhooks every member's events, empties the list, notifies the group once, then empties
        /// all three maps.
        /// </summary>
        public void Clear()
        {
            foreach (Contact c in _col)
                InnerRemoveContact(c);
            _col.Clear();

            if (_ownedGroup != null)
                _ownedGroup.InnerContactCountChanged();

            _contactDicMsisdn.Clear();
            _contactDicZenmevioSip.Clear();
            _contactDicUserId.Clear();
        }

		public bool Contains(Contact item)
		{
            // Linear search of the list using its default equality check.
            return _col.Contains(item);
		}

        void ICollection<Contact>.CopyTo(Contact[] array, int arrayIndex)
		{
			// Copying out is not supported; enumerate the collection or use ListContacts instead.
			throw new NotSupportedException();
		}

		public int Count
		{
			get { return _col.Count; }
		}

        bool ICollection<Contact>.IsReadOnly
		{
            // Forwards to List<Contact>, which reports false.
            get { return ((ICollection<Contact>)_col).IsReadOnly; }
		}

		/// <summary>
		/// 线程安全,基本上没作用
		/// </summary>
		/// <param name="item"></param>
        public bool Remove(Contact item)
        {
            lock (SyncRoot)
            {
                try
                {
                    if (Contains(item))
                    {
                        // Events are unhooked, and for a group the group id is dropped from
                        // BelongToGroups, before the list removal runs.
                        InnerRemoveContact(item);

                        bool ret = _col.Remove(item);
                        if (ret)
                        {
                            if (_ownedGroup != null)
                                _ownedGroup.InnerContactCountChanged();
                            // Map keys are chosen by the same uri-type rule as in Add.
                            if (item.Uri.Type == IicUriType.Sid || item.Uri.Type == IicUriType.Smcid)
                            {
                                if (_contactDicZenmevioSip.ContainsKey(item.Uri.Id))
                                    _contactDicZenmevioSip.Remove(item.Uri.Id);
                            }
                            else
                            {
                                if (_contactDicMsisdn.ContainsKey(item.Uri.Id))
                                    _contactDicMsisdn.Remove(item.Uri.Id);
                            }

                            if (item.InternalId != null)
                            {
                                if (_contactDicUserId.ContainsKey(item.InternalId))
                                    _contactDicUserId.Remove(item.InternalId);
                            }

                            return true;
                        }
						// Reached when the list held the item but List.Remove still reported
						// failure; the attempt is logged and false is returned.
						Zenmevio.Client.Utils.ClientLogger.WriteGeneral(string.Format("Remove Contact {0}({1}) Failed", item.ToString(), item.Uri.Sid.ToString()));
                        return false;
                    }
                    else
                    {
						Zenmevio.Client.Utils.ClientLogger.WriteGeneral(string.Format("Remove Contact {0}({1}) Failed", item.ToString(), item.Uri.Sid.ToString()));
                        return false;
                    }
                }
                catch (ArgumentNullException ex)
                {
					Zenmevio.Client.Utils.ClientLogger.WriteGeneral(string.Format("Remove Contact {0}({1}) Failed", item.ToString(), item.Uri.Sid.ToString()), ex.ToString());
                    return false;
                }
            }
		}

        public IEnumerator<Contact> GetEnumerator()
		{
			return _col.GetEnumerator();
		}

        IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Returns and replaces the backing list itself. The setter leaves the maps, subscriptions
		/// and sort state as they are.
		/// </summary>
		public List<Contact> ListContacts
		{
            get { return _col; }
            set { _col = value; }
		}

        /// <param name="uri"></param>
        public Contact FindContact(string uri)
        {

            // A null or empty uri finds nothing.
            if (String.IsNullOrEmpty(uri))
                return null;
            else
            {
                IicUri iicuri;
                iicuri=new IicUri(uri);
                // The text is parsed into an IicUri. If formatting it back does not give the same
                // text, the mismatch is logged, but the lookup still uses the parsed uri.
                if(uri!=iicuri.ToString())
                {
                    Zenmevio.Client.Utils.ClientLogger.WriteBizOperation("uri generate fail",string.Format("uri : {0},iic-string : {1}",uri,iicuri.ToString()));
                }
                return FindContact(iicuri);
            }
        }

        /// <summary>
        /// Looks only in the Zenmevio map, keyed by the decimal text of sid, so 12345 looks up
        /// "12345". Contacts with other uri types are never found here.
        /// </summary>
        public Contact FindContactBySid(int sid)
        {
            if (_contactDicZenmevioSip.ContainsKey(sid.ToString()))
                return _contactDicZenmevioSip[sid.ToString()];
            else
                return null;
        }
        public Contact FindContactByMsisdn(string msisdn)
        {
            if (String.IsNullOrEmpty(msisdn))
                return null;
            else
            {
                if (_contactDicMsisdn.ContainsKey(msisdn))
                    return _contactDicMsisdn[msisdn];
                else
                    return null;
            }
        }
        /// <param name="uri"></param>
        public Contact FindContact(IicUri uri)
        {
            // An empty collection, or a null, invalid or non-contact uri, returns null before any
            // map is read.
            if (this.Count == 0)
                return null;

            if (uri == null || !uri.IsValid || !uri.IsContact)
                return null;

            Contact c = null;
            // Same routing as Add: Sid and Smcid ids are looked up in the Zenmevio map, and any
            // other type goes through FindContactByMsisdn.
            if (uri.Type == IicUriType.Sid ||uri.Type==IicUriType.Smcid)
            {
                if (_contactDicZenmevioSip.ContainsKey(uri.Id))
                    c = _contactDicZenmevioSip[uri.Id];
            }
            else
                c = FindContactByMsisdn(uri.Id);
 
            return c;
        }
        /// <param name="userid"></param>
        /// <remarks>有效率问题</remarks>
        public Contact FindContactByUserId(string userid)
        {
            if (this.Count == 0)
                return null;

            if (String.IsNullOrEmpty(userid))
                return null;

            Contact c = null;

            // A map miss falls back to a linear scan of the list comparing InternalId, which
            // covers contacts not entered in the map at Add time.
            if (_contactDicUserId.ContainsKey(userid))
                c = _contactDicUserId[userid];
            else
            {
                c = _col.Find(delegate(Contact obj)
                {
                    return obj.InternalId == userid;
                });
            }

            return c;
        }

        public Contact this[string uri]
        {
            get { return FindContact(uri); }
        }
        
        public Contact this[IicUri uri]
        {
            get {return FindContact(uri);}
        }

		/// <summary>
		/// Positional access into the current, possibly sorted, order. An index outside 0..Count-1
		/// throws from the list.
		/// </summary>
		public Contact this[int index]
		{
			get { return _col[index]; }
		}
       
		/// <summary>
		/// Mirrors InnerAddContact. The group id is removed from BelongToGroups for any group type,
		/// though only a ContactGroup adds it.
		/// </summary>
		private void InnerRemoveContact(Contact c)
		{
            if (_contactList != null)
            {
                c.PersonalInfo.InnerPropertiesChanged -= contactPersonalInfo_PropertiesChanged;
                c.Presence.InnerPropertiesChanged -= contactPresence_PropertiesChanged;
                c.IsBlockChanged -= contact_IsBlockChanged;
            }
            if (_ownedGroup != null)
            {
                c.Presence.InnerPropertiesChanged -= _ownedGroup.ContactPresence_PropertiesChanged;
                c.BelongToGroups.Remove(_ownedGroup.Id);
            }
		}
       
        private void InnerAddContact(Contact c)
        {
            if (_contactList != null)
            {
                c.PersonalInfo.InnerPropertiesChanged += contactPersonalInfo_PropertiesChanged;
                c.Presence.InnerPropertiesChanged += contactPresence_PropertiesChanged;
                c.IsBlockChanged += contact_IsBlockChanged;
            }
            if (_ownedGroup != null)
            {
                // Only a ContactGroup, not other ContactGroupBase types, records its id in
                // BelongToGroups, and the Contains check keeps the id from being listed twice.
                c.Presence.InnerPropertiesChanged += _ownedGroup.ContactPresence_PropertiesChanged;

                //each contact can belong to no more than one group
                if (_ownedGroup is ContactGroup && !c.BelongToGroups.Contains(_ownedGroup.Id))
                    c.BelongToGroups.Add(_ownedGroup.Id);
            }
        }

        /// <summary>
        /// Each forwarder casts the sender back to its contact and raises the change on the
        /// contact's owner's ContactList, not through this collection's _contactList field.
        /// </summary>
        void contact_IsBlockChanged(object sender, BlockEventArgs e)
        {
            Contact contact = (Contact)sender;
			contact.Owner.ContactList.InnerOnContactChanged(new ContactChangedEventArgs(contact, ContactEventType.BlockChanged));
        }

        void contactPersonalInfo_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            ContactInfo info = (ContactInfo)sender;
            Contact contact = info.Owner;

            ContactChangedEventArgs ce = new ContactChangedEventArgs(contact, ContactEventType.PropertiesChanged);

            // The original property-change args travel with the event, so listeners get the full
            // change details, not just the event type.
            ce.ContactInfoPropertiesChangedEventArgs = e;

            contact.Owner.ContactList.InnerOnContactChanged(ce);
        }

        void contactPresence_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            ContactPresence presence = (ContactPresence)sender;
            Contact contact = presence.Owner;

            ContactChangedEventArgs ce = new ContactChangedEventArgs(contact, ContactEventType.PresenceChanged);

            ce.PresencePropertiesChangedEventArgs = e;

            contact.Owner.ContactList.InnerOnContactChanged(ce);
        }


        bool _sorted = false;
        /// <summary>
        /// Setting the same value does nothing. Turning sorting on sorts at once; turning it off
        /// keeps the current order.
        /// </summary>
        public bool Sorted
        {
            get
            {
                return _sorted;
            }
            set
            {
                if (_sorted == value)
                    return;
                _sorted = value;
                InnerDoSort();
            }
        }

        IComparer<Contact> _comparer = null;
        /// <summary>
        /// A new comparer re-sorts at once when Sorted is on; null falls back to the default
        /// ordering.
        /// </summary>
        public IComparer<Contact> SortComparer
        {
            get
            {
                return _comparer;
            }
            set
            {
                _comparer = value;
                InnerDoSort();
            }
        }

        /// <summary>
        /// Without a comparer, List.Sort uses Contact's default comparison, which throws
        /// InvalidOperationException if Contact does not implement IComparable.
        /// </summary>
        private void InnerDoSort()
        {
            if (_sorted)
            {
                if (SortComparer != null)
                    _col.Sort(SortComparer);
                else
                    _col.Sort();
            }
        }
	}
}
