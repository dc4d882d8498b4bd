/*
 * Event arguments listing the names of changed properties, optionally paired with old and new
 * values as ChangedValuePair objects keyed by name. AddChangedProperty merges repeated changes to
 * one property. Access to both the name list and the context dictionary locks on the list itself,
 * which SyncRoot exposes.
 */
using System;
using System.Collections.Generic;

namespace WelreTia
{
	/// <summary>
	/// provide attached contextual information for properties changed.
	/// </summary>
	public class ChangedValuePair<T>
	{
		private readonly T _old;
		private readonly T _new;

		public ChangedValuePair(T oldVal, T newVal)
		{
			this._old = oldVal;
			this._new = newVal;
		}

		public T OldValue
		{
			get { return this._old; }
		}

		public T NewValue
		{
			get { return this._new; }
		}
	}

	public class PropertiesChangedEventArgs : EventArgs
	{
		private IList<string> _changedProperties;
		private IDictionary<string, object> _changedContext;

		private object _syncRoot;

		public object SyncRoot
		{
			get { return this._syncRoot; }
		}

		public PropertiesChangedEventArgs()
		{
			this._changedProperties = new List<string>();
			this._syncRoot = this._changedProperties;
		}

		/// <summary>
		/// The names are copied, so later changes to the caller's sequence do not show here; a null
		/// sequence makes the List constructor throw.
		/// </summary>
		public PropertiesChangedEventArgs(IEnumerable<string> changedProperties)
		{
			//create a copy here
			this._changedProperties = new List<string>(changedProperties);
			this._syncRoot = this._changedProperties;
		}

		public int Count
		{
			get
			{
				lock (this._syncRoot)
				{
					return this._changedProperties.Count;
				}
			}
		}

		public string this[int index]
		{
			get
			{
				lock (this._syncRoot)
				{
					return this._changedProperties[index];
				}
			}
		}

		public object this[string name]
		{
			get
			{
				lock (this._syncRoot)
				{
					// Returns null when no context exists for this name.
					object value;
					return this._changedContext != null && this._changedContext.TryGetValue(name, out value) ? value : null;
				}
			}
		}

		public IEnumerator<string> GetEnumerator()
		{
			lock (this._syncRoot)
			{
				return this._changedProperties.GetEnumerator();
			}
		}

		/// <summary>
		/// Adds the name once, then merges the context. A second change keeps the first OldValue,
		/// so a→b followed by b→c is stored as a→c. A later c→a then finds OldValue a equal to
		/// NewValue a and drops the name and its context entirely. A null context only records the
		/// name and leaves any stored context unchanged.
		/// </summary>
		public void AddChangedProperty<T>(string name, ChangedValuePair<T> context)
		{
			lock (this._syncRoot)
			{
				if (!this._changedProperties.Contains(name))
				{
					this._changedProperties.Add(name);
				}

				if (context == null)
				{
					return;
				}

				if (this._changedContext == null)
				{
					this._changedContext = new Dictionary<string, object>();
				}

				if (this._changedContext.ContainsKey(name))
				{
					// If the stored pair was built with a different T, the cast gives null; the
					// old pair is then discarded and the new one is stored unchanged.
					ChangedValuePair<T> oldContext = this._changedContext[name] as ChangedValuePair<T>;

					this._changedContext.Remove(name);

					if (oldContext != null)
					{
						//值又变回来, 则不用通知
						if (object.Equals(oldContext.OldValue, context.NewValue))
						{
							this._changedProperties.Remove(name);
							return;
						}
						//如果还是变化的, 那么使用最原始的上下文
						else
						{
							context = new ChangedValuePair<T>(oldContext.OldValue, context.NewValue);
						}
					}

				}
				this._changedContext.Add(name, context);

			}
		}

		public void RemoveChangedProperty(string name)
		{
			lock (this._syncRoot)
			{
				this._changedProperties.Remove(name);

				if (this._changedContext != null)
				{
					this._changedContext.Remove(name);
				}
			}
		}

		public bool ContainsProperty(string name)
		{
			lock (this._syncRoot)
			{
				return this._changedProperties.Contains(name);
			}
		}

		/// <summary>
		/// An empty names array gives false here, but true in ContainsAllOfProperties.
		/// </summary>
		public bool ContainsAnyOfProperties(params string[] names)
		{
			lock (this._syncRoot)
			{
				for (int i = 0; i < names.Length; i++)
				{
					if (this._changedProperties.Contains(names[i]))
					{
						return true;
					}
				}

				return false;
			}
		}

		public bool ContainsAllOfProperties(params string[] names)
		{
			lock (this._syncRoot)
			{
				for (int i = 0; i < names.Length; i++)
				{
					if (!this._changedProperties.Contains(names[i]))
					{
						return false;
					}
				}

				return true;
			}
		}
	}
}
