/*
 * Stores contacts in a list and indexes them by URI id in three dictionaries, chosen by the kind
 * of URI. Msm-family URIs of type Ads or VodafoneMessenger each go to their own dictionary, and
 * every other URI goes to the msisdn dictionary. Add and Remove lock SyncRoot and keep the list
 * and the matching dictionary in step. FindContact sends a URI through the same choice of
 * dictionary to look it up. Sorting runs on each Add and whenever Sorted or SortComparer changes,
 * but only while Sorted is true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Zenmevio.Client;
using Zenmevio.Common;

namespace WelreTia
{
    public class ContactCollectionBase : ICollection<Contact>, IEnumerable<Contact>
    {

        private List<Contact> _col;

        Dictionary<string, Contact> _contactDicMsisdn;
        Dictionary<string, Contact> _contactDicZenmevioSip;

        /// <summary>
        /// Created on first use through ContactDicVodafoneMessengerId; Clear reads the field
        /// directly so that it does not create an empty dictionary.
        /// </summary>
        Dictionary<string, Contact> _contactDicVodafoneMessengerId;
        private Dictionary<string, Contact> ContactDicVodafoneMessengerId
        {
            get
            {
                if (_contactDicVodafoneMessengerId == null)
                {
                    _contactDicVodafoneMessengerId = new Dictionary<string, Contact>();
                }
                return _contactDicVodafoneMessengerId;
            }
        }

        private IComparer<Contact> _comparer;
        private bool _sorted;

        object _syncObj = new object();

        public ContactCollectionBase()
        {
            _col = new List<Contact>();
            _contactDicMsisdn = new Dictionary<string, Contact>();
            _contactDicZenmevioSip = new Dictionary<string, Contact>();
        }

        public object SyncRoot
        {
            get { return _syncObj; }
        }
        #region ICollection<Contact> Members

        public virtual void Add(Contact item)
        {
            if (item == null) return;
            lock (this.SyncRoot)
            {
                // Rejects the same contact already held (List.Contains, using Equals) and any
                // other contact whose URI already resolves. FindContact returns null for invalid
                // or non-contact URIs, so for those items only the first check applies.
                if (Contains(item) || FindContact(item.Uri.Raw) != null)
                {
                    return;
                }

                _col.Add(item);


				// Msm-family URIs of any type other than Ads or VodafoneMessenger are kept only in
				// the list, so FindContact returns null for them.
				if (item.Uri.Belongs(IicUriType.Msm))
				{
					if (item.Uri.Type == IicUriType.Ads)
					{
						// The ContainsKey guard keeps Dictionary.Add from throwing
						// ArgumentException if the id is already a key.
						if (!_contactDicZenmevioSip.ContainsKey(item.Uri.Id))
						{
							_contactDicZenmevioSip.Add(item.Uri.Id, item);
						}
					}
					else if (item.Uri.Type == IicUriType.VodafoneMessenger)
					{
						if (!ContactDicVodafoneMessengerId.ContainsKey(item.Uri.Id))
						{
							ContactDicVodafoneMessengerId.Add(item.Uri.Id, item);
						}
					}
				}
				else
				{
					if (!_contactDicMsisdn.ContainsKey(item.Uri.Id))
					{
						_contactDicMsisdn.Add(item.Uri.Id, item);
					}
				}

                // Re-sorts the whole list on every insert, and only when Sorted is true.
                InnerDoSort();
            }

        }

        public virtual void Clear()
        {
            _col.Clear();
            _contactDicMsisdn.Clear();
            _contactDicZenmevioSip.Clear();
            if (_contactDicVodafoneMessengerId != null)
            {
                _contactDicVodafoneMessengerId.Clear();
            }
        }

        public virtual bool Contains(Contact item)
        {
            return _col.Contains(item);
        }

        /// <summary>
        /// Anything that copies through ICollection&lt;T&gt;.CopyTo, such as new
        /// List&lt;Contact&gt;(collection), gets this exception, so copy by enumerating instead.
        /// </summary>
        public virtual void CopyTo(Contact[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }

        public virtual int Count { get { return _col.Count; } }

        public virtual bool IsReadOnly
        {
            // Passes through the inner List's value, which is false.
            get { return ((ICollection<Contact>)_col).IsReadOnly; }
        }

        /// <summary>
        /// Removes the item from the list, then removes the dictionary entry keyed by the item's
        /// own Uri.Id. Returns false when the item is not held.
        /// </summary>
        public virtual bool Remove(Contact item)
        {
			lock (this.SyncRoot)
			{
				if (Contains(item))
				{
					if (_col.Remove(item))
					{
						if (item.Uri.Belongs(IicUriType.Msm))
						{
							if (item.Uri.Type == IicUriType.Ads)
							{
								if (_contactDicZenmevioSip.ContainsKey(item.Uri.Id))
								{
									_contactDicZenmevioSip.Remove(item.Uri.Id);
								}
							}
							else if (item.Uri.Type == IicUriType.VodafoneMessenger)
							{
								if (ContactDicVodafoneMessengerId.ContainsKey(item.Uri.Id))
								{
									ContactDicVodafoneMessengerId.Remove(item.Uri.Id);
								}
							}
						}
						else
						{
							if (_contactDicMsisdn.ContainsKey(item.Uri.Id))
							{
								_contactDicMsisdn.Remove(item.Uri.Id);
							}
						}

						return true;
					}
					return false;
				}
				return false;
			}
        }

        #endregion

        #region IEnumerable<Contact> Members
        /// <summary>
        /// Enumerates the live inner list, so an Add or Remove during enumeration makes the
        /// enumerator throw InvalidOperationException.
        /// </summary>
        public IEnumerator<Contact> GetEnumerator()
        {
            return _col.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
        public virtual bool Sorted
        {
            get { return _sorted; }
            set
            {
                // Sorts only when the value changes. Setting it to false leaves the current order
                // as it is.
                if (_sorted == value) return;
                _sorted = value;
                InnerDoSort();
            }
        }

        public virtual IComparer<Contact> SortComparer
        {
            get { return _comparer; }
            set
            {
                _comparer = value;
                InnerDoSort();
            }
        }


        /// <summary>
        /// With no comparer, List.Sort() uses Comparer&lt;Contact&gt;.Default, which throws
        /// InvalidOperationException unless Contact implements IComparable.
        /// </summary>
        private void InnerDoSort()
        {
            if (_sorted)
            {
                if (this.SortComparer != null)
                {
                    _col.Sort(this.SortComparer);
                }
                else
                {
                    _col.Sort();
                }
            }
        }

        /// <summary>
        /// Returns the inner list itself, so changes made through it skip the lookup dictionaries
        /// and the lock.
        /// </summary>
        public virtual List<Contact> ListContacts { get { return _col; } }


        public virtual Contact FindContact(string uri)
        {
			// Null or empty strings return null; anything else is parsed into an IicUri.
			if (string.IsNullOrEmpty(uri)) return null;
            return FindContact(new IicUri(uri));
        }

        public virtual Contact FindContact(IicUri uri)
        {
			if (uri == null) return null;
			// Non-contact and invalid URIs return null before any lookup. For example, a valid
			// contact URI in the Msm family with type Ads is looked up by its Id in the Ads
			// dictionary.
			if (!uri.IsContact) return null;
			if (!uri.IsValid) return null;

			Contact contact = null;
	

			if (uri.Belongs(IicUriType.Msm))
			{
				if (uri.Type == IicUriType.Ads)
				{
					if (_contactDicZenmevioSip.ContainsKey(uri.Id))
					{
						contact = _contactDicZenmevioSip[uri.Id];
					}
				}
				else if (uri.Type == IicUriType.VodafoneMessenger)
				{
					if (ContactDicVodafoneMessengerId.ContainsKey(uri.Id))
					{
						contact = ContactDicVodafoneMessengerId[uri.Id];
					}
				}
			}
			else
			{
				contact = FindContactByMsisdn(uri.Id);
			}

			return contact;
        }

		/// <summary>
		/// Searches only the msisdn dictionary and returns null for a null, empty or unknown key.
		/// </summary>
		public Contact FindContactByMsisdn(string msisdn)
		{
			if (string.IsNullOrEmpty(msisdn)) return null;
			if (_contactDicMsisdn.ContainsKey(msisdn))
			{
				return _contactDicMsisdn[msisdn];
			}
			return null;
		}

        public virtual Contact this[string uri]
        {
            get { return FindContact(uri); }
        }
        public virtual Contact this[IicUri uri]
        {
            get { return FindContact(uri); }
        }

        public virtual Contact this[int index]
        {
            // Uses list order, which is sorted order while Sorted is true. An index out of range
            // throws ArgumentOutOfRangeException.
            get { return _col[index]; }
        }
    }
}
