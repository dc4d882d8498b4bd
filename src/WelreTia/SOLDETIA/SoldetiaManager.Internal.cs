/*
 * Keeps one record item per key: a key must first be registered with an interval, after which
 * Record replaces its value only once the item is overdue, and IsNew flags mark values changed
 * since the last clear.
 */
using System;
using System.Collections.Generic;

namespace WelreTia.SOLDETIA
{
	internal class SoldetiaRecordDictionary : Dictionary<string, SoldetiaRecordItem>
	{
		/// <summary>
		/// 只有当FeipRecordItem过期的情况下才可以记录，否则无法记录
		/// </summary>
		/// <param name="key"></param>
		/// <param name="value"></param>
		internal void Record(string key,string value)
		{
			// Unregistered keys are silently ignored, and an item that is not overdue keeps its
			// old value.
			if (this.ContainsKey(key))
			{
				SoldetiaRecordItem item = this[key];
				if (item.IsOverdue)
				{
					item.Value = value;
					item.LastRecordTime = User.ServerTime;
					item.IsNew = true;
				}
			}
		}

		internal void ClearIsNewFlag()
		{
			foreach (var item in Values)
			{
				item.IsNew = false;
			}
		}

		internal bool HasNewRecord()
		{
			foreach (var item in Values)
			{
				if (item.IsNew)
				{
					return true;
				}
			}
			return false;
		}

		internal void Register(string key,TimeSpan timeSpan)
		{
			if (this.ContainsKey(key))
			{
				this[key].RecordTimeSpan = timeSpan;
			}
			else
			{
				SoldetiaRecordItem item = new SoldetiaRecordItem();
				item.RecordTimeSpan = timeSpan;
				this.Add(key, item);
			}
		}
	}
}
