using System;
using System.Collections.Generic;
using Zenmevio.Client;

namespace WelreTia
{
	/// <summary>
	/// Property store that coalesces change notifications into one pending
	/// PropertiesChangedEventArgs and delivers it on the UI thread; SuspendUpdate/ResumeUpdate nest
	/// through a counter.
	/// </summary>
	public class PropertyDictionary : ISuspendable
	{
		protected enum FireMode
		{
			None,
			Resume,
			Force
		}

		/// <summary>
		/// Nesting depth of SuspendUpdate; changed only under SyncRoot. As a byte, a 256th nested
		/// suspend wraps it back to zero.
		/// </summary>
		private volatile byte _suspendCount;

		private Dictionary<string, object> _data;
		private PropertiesChangedEventArgs _eventArgs;

		private object _syncRoot;
		private bool _modified;

		protected PropertyDictionary()
		{
			this._data = new Dictionary<string, object>();
			// The lock object is the dictionary itself, so Clear swaps the lock along with the
			// data; a thread already holding the old lock does not exclude one taking the new one.
			this._syncRoot = this._data;
			this._modified = false;
		}

		public object SyncRoot
		{
			get { return this._syncRoot; }
		}

		public bool Modified
		{
			get
			{
				return this._modified;
			}

			set
			{
				this._modified = value;
			}
		}

		/// <summary>
		/// Created lazily and kept until the next fire takes it, so changes made while suspended
		/// pile up in one instance.
		/// </summary>
		protected PropertiesChangedEventArgs InnerEventArgs
		{
			get 
			{
				lock (this.SyncRoot)
				{
					if (this._eventArgs == null)
					{
						this._eventArgs = new PropertiesChangedEventArgs();
					}

					return this._eventArgs;
				}
			}
		}

		public event EventHandler<PropertiesChangedEventArgs> PropertiesChanged;

		protected IDictionary<string, object> InnerData
		{
			get { return this._data; }
		}

		#region protected methods

		protected void InnerFirePropertyChanged<T>(string propertyName, ChangedValuePair<T> context)
		{
			lock (this.SyncRoot)
			{
				this.InnerEventArgs.AddChangedProperty<T>(propertyName, context);
			}

			this.InnerFirePropertyChanged();
		}

		protected void InnerFirePropertyChanged()
		{
			this.InnerFirePropertyChanged(FireMode.None);
		}

		/// <summary>
		/// Resume drops one suspend level, never below zero; Force clears all levels. The pending
		/// args are detached inside the lock and raised outside it so handlers never run while the
		/// lock is held.
		/// </summary>
		private void InnerFirePropertyChanged(FireMode mode)
		{
			PropertiesChangedEventArgs e = null;

			lock (this.SyncRoot)
			{
				if (mode == FireMode.Resume)
				{
					if (this._suspendCount > 0)
					{
						this._suspendCount--;
					}
				}
				else if (mode == FireMode.Force)
				{
					this._suspendCount = 0;
				}

				// Still suspended, or nothing changed since the last fire: keep the args pending.
				if (this._suspendCount > 0 || this._eventArgs == null)
				{
					return;
				}

				e = this._eventArgs;
				this._eventArgs = null;
			}

			this.OnPropertiesChanged(e);
		}

		/// <summary>
		/// fire properties changed event
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnPropertiesChanged(PropertiesChangedEventArgs e)
		{
			// A batch can end up empty when every property was set back to its first value, and
			// then no event is raised.
			if (e == null || e.Count <= 0)
			{
				return;
			}

			FuncDispatcher.InvokeEventHandlerInUiThread<PropertiesChangedEventArgs>(this, this.PropertiesChanged, e);
		}

		/// <summary>
		/// get property specified by type parameter.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="propertyName"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		protected T InnerGetPropertyValue<T>(string propertyName, T defaultValue)
		{
			T val;
			lock (this.SyncRoot)
			{
				if (this._data.ContainsKey(propertyName))
				{
					val = (T)this._data[propertyName];
				}
				else
				{
					this._data.Add(propertyName, defaultValue);
					val = defaultValue;
				}
			}

			return val;
		}

		/// <summary>
		/// get property specified by type parameter.
		/// If the property does not contains in the internal data, use type's default value.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="propertyName"></param>
		/// <returns></returns>
		protected T InnerGetPropertyValue<T>(string propertyName)
		{
			T val;
			lock (this.SyncRoot)
			{
				if (this._data.ContainsKey(propertyName))
				{
					val = (T)this._data[propertyName];
				}
				else
				{
					T defaultValue = Zenmevio.Utils.ReflectionHelper.GetDefaultValue<T>();
					this._data.Add(propertyName, defaultValue);
					val = defaultValue;
				}
			}

			return val;
		}

		protected void InnerSetPropertyValue<T>(string propertyName, T propertyValue)
		{
			this.InnerSetPropertyValue(propertyName, propertyValue, false);
		}

		protected void InnerSetPropertyValue<T>(string propertyName, T propertyValue, bool withContext)
		{
			this.InnerSetPropertyValue(propertyName, propertyValue, withContext, false);
		}

		/// <summary>
		/// set value of a property specified by type parameter
		/// </summary>
		/// <typeparam name="T">type of the value</typeparam>
		/// <param name="propertyName">name of the property</param>
		/// <param name="propertyValue">the value of the property</param>
		/// <param name="withContext">contains previous value when true, otherwise not contains.</param>
		/// <param name="fireEvent">fire PropertyChanged when true, otherwise not fire.</param>
		protected void InnerSetPropertyValue<T>(string propertyName, T propertyValue, bool withContext, bool fireEvent)
		{
			ChangedValuePair<T> context = null;

			lock (this.SyncRoot)
			{
				T oldValue;
				if (this._data.ContainsKey(propertyName))
				{
					if (!fireEvent && object.Equals(this._data[propertyName], propertyValue))
					{
						return;
					}

					oldValue = (T)this._data[propertyName];
					this._data[propertyName] = propertyValue;
				}
				else
				{
					oldValue = Zenmevio.Utils.ReflectionHelper.GetDefaultValue<T>();
					this._data.Add(propertyName, propertyValue);
				}

				if (withContext)
				{
					context = new ChangedValuePair<T>(oldValue, propertyValue);
				}

				this._modified = true;
			}

			// also update the changed properties in dictionary
			this.InnerFirePropertyChanged(propertyName, context);
		}

		#endregion


		public object this[string propertyName]
		{
			get 
			{
				lock (this.SyncRoot)
				{
					return ForceGetDictionaryValue(this._data, propertyName);
				}
			}
		}


		/// <summary>
		/// Takes no lock; callers are expected to hold SyncRoot.
		/// </summary>
		protected void TryRemove(string propertyName)
		{
			if (this._data.ContainsKey(propertyName))
			{
				this._data.Remove(propertyName);
			}
		}

		#region ISuspendable

		/// <summary>
		/// Each call must be paired with ResumeUpdate, or ForceUpdate used, or no further events
		/// are raised.
		/// </summary>
		public void SuspendUpdate()
		{
			lock (this.SyncRoot)
			{
				this._suspendCount++;
			}
		}

		public void ResumeUpdate()
		{
			this.InnerFirePropertyChanged(FireMode.Resume);
		}

		public void ForceUpdate()
		{
			this.InnerFirePropertyChanged(FireMode.Force);
		}

		#endregion

		#region Proposed Changes methods

		/// <summary>
		/// check if this property contains proposed changes
		/// </summary>
		/// <returns></returns>
		public virtual bool HasProposedProperty()
		{
			lock (this.SyncRoot)
			{
				foreach (object value in this._data.Values)
				{
					if (value is IDataCanProposed
						&& ((IDataCanProposed)value).HasProposedValue)
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// remove all proposed changes
		/// </summary>
		internal void InnerResetProposedProperties()
		{
			lock (this.SyncRoot)
			{
				foreach (object value in this._data.Values)
				{
					if (value is IDataCanProposed)
					{
						((IDataCanProposed)value).RemoveProposedValue();
					}
				}
			}
		}

		/// <summary>
		/// commit all proposed changes.
		/// this is a virtual method which may implemented in the sub class of PropertyDictionary
		/// </summary>
		/// <param name="op"></param>
		internal virtual void CommitProposedProperties(AsyncBizOperation op)
		{

		}

		#endregion

		/// <summary>
		/// clear data
		/// </summary>
		internal virtual void Clear()
		{
			this._data = new Dictionary<string, object>();
			this._syncRoot = this._data;
			this._modified = false;
		}

		/// <summary>
		/// Returns null for a missing key instead of throwing.
		/// </summary>
		private static object ForceGetDictionaryValue(IDictionary<string, object> dict, string key)
		{
			if (!dict.ContainsKey(key))
			{
				return null;
			}

			return dict[key];
		}
	}
}
