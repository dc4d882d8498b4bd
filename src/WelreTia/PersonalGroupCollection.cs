/*
 * Holds a user's PersonalGroup list behind ICollection, with lookup by uri text, IicUri or index,
 * and counts of groups whose user identity is SuperManager. A load status is kept as well, and its
 * changes are raised to GroupLoadStatusChanged subscribers through FuncDispatcher. Uri lookup,
 * counting, Add and Remove lock on the SyncRoot object; the other members use the list directly.
 */
using System;
using System.Collections.Generic;
using Zenmevio.Client.Base;
using Zenmevio.Common;

namespace WelreTia
{
	public class PersonalGroupCollection : UserItemBase, ICollection<PersonalGroup>
	{
		private List<PersonalGroup> _col = new List<PersonalGroup>();
		private object _syncObj = new object();

		private EventHandler _groupLoadStatusChanged;
		private string _version;
		private PersonalGroupLoadStatus _groupLoadStatus;

		internal PersonalGroupCollection(User owner)
			: base(owner)
		{
		}

		#region Events

		public event EventHandler GroupLoadStatusChanged
		{
			add { this._groupLoadStatusChanged += value; }
			remove { this._groupLoadStatusChanged -= value; }
		}

		#endregion


		public PersonalGroupLoadStatus GroupLoadStatus
		{
			get { return this._groupLoadStatus; }
			internal set
			{
				// Assigning the current value does nothing. A real change is stored and reported
				// through OnMemberLoadStatusChanged unless the new status is Loading, so entering
				// Loading raises no event.
				if (this._groupLoadStatus != value)
				{
					this._groupLoadStatus = value;

					if (value != PersonalGroupLoadStatus.Loading)
					{
						this.OnMemberLoadStatusChanged(EventArgs.Empty);
					}
				}
			}
		}

		internal string Version
		{
			get
			{
				return this._version;
			}
			set
			{
				this._version = value;
			}
		}

		public object SyncRoot
		{
			get { return this._syncObj; }
		}

		/// <summary>
		/// Linear scan with ordinal string equality on Uri.Raw; returns the first match, or null
		/// when no group has that uri.
		/// </summary>
		public PersonalGroup this[string uri]
		{
			get
			{
				lock (this.SyncRoot)
				{
					foreach (PersonalGroup group in this._col)
					{
						if (group.Uri.Raw == uri)
						{
							return group;
						}
					}

					return null;
				}
			}
		}

		/// <summary>
		/// Passes uri.Raw to the string indexer, so a null uri throws NullReferenceException here.
		/// </summary>
		public PersonalGroup this[IicUri uri]
		{
			get 
			{
				return this[uri.Raw];
			}
		}

        public PersonalGroup this[int i]
        {
            get { return this._col[i]; }
        }

		#region Count Relative Method

		public int CountSuperManager
		{
			get 
			{
				lock (this.SyncRoot)
				{
					int count = 0;
					foreach (PersonalGroup group in this._col)
					{
						if (group.UserInfo.GroupUserIdentity.Value == UserIdentity.SuperManager)
						{
							count++;
						}
					}

					return count;
				}
			}
		}

		/// <summary>
		/// Derived as Count minus CountSuperManager, so 5 groups with 2 super managers gives 3.
		/// </summary>
		public int CountButNotSuperManager
		{
			get
			{
				return this.Count - this.CountSuperManager;
			}
		}

		#endregion

		#region method

		internal void OnMemberLoadStatusChanged(EventArgs e)
		{
			if (this._groupLoadStatusChanged != null)
			{
				FuncDispatcher.InvokeEventHandlerInUiThread(this, this._groupLoadStatusChanged, e);
			}
		}

		public void Sort()
		{
			this._col.Sort();
		}

		#endregion

		#region ICollection<Group> 成员

		public bool Contains(PersonalGroup item)
		{
			return this._col.Contains(item);
		}

		public void Add(PersonalGroup item)
		{
			lock (this._syncObj)
			{
				this._col.Add(item);
			}

		}

		/// <summary>
		/// Returns true only when the item was found. List.Remove drops just its first occurrence,
		/// so a group added twice is still held once.
		/// </summary>
		public bool Remove(PersonalGroup item)
		{
			lock (this._syncObj)
			{
				if (this.Contains(item))
				{
					this._col.Remove(item);
					return true;
				}
			}

			return false;
		}

		public void Clear()
		{
			this._col.Clear();
		}

        /// <summary>
        /// Explicit implementation that always throws NotSupportedException; callers who need the
        /// groups in an array have to enumerate the collection.
        /// </summary>
        void ICollection<PersonalGroup>.CopyTo(PersonalGroup[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }

        public int Count
        {
            get { return this._col.Count; }
        }

        bool ICollection<PersonalGroup>.IsReadOnly
        {
            get { return ((ICollection<PersonalGroup>)this._col).IsReadOnly; }
        }

		#endregion



        #region IEnumerable<Group> 成员

        public IEnumerator<PersonalGroup> GetEnumerator()
        {
            return this._col.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

	}
}
