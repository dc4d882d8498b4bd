/*
 * Lets providers record a keyed value or register a key's record interval.
 */
using System;

namespace WelreTia.SOLDETIA
{
	/// <summary>
	/// SoldetiaManager接口
	/// </summary>
	internal interface ISoldetiaManager
	{
		void TimingRecord(string key, string value);
		void RegisterTimingRecord(string key, TimeSpan timeSpan);
	}
}
