/*
 * Converts channel item visibility settings to and from a "id:visible;" string. Items built from a
 * ChannelItem are marked as existing and get written. Parsed items keep only the id and the flag,
 * with exist false, so ToStrings skips them.
 */
using System;
using System.Collections.Generic;



namespace Zenmevio.Client.Pc
{
	public class ChanelItemSetData
	{
		public ChannelItem ci;

		public string id;
		public bool visible;
		public bool exist;

		public ChanelItemSetData()
		{
			visible = true;
			exist = false;
		}

		public ChanelItemSetData(ChannelItem ci)
		{
			this.ci = ci;

			this.visible = true;
			exist = true;
		}

		public override string ToString()
		{
			// This reads ci.ID, so ci must be set. An ID of 7 gives "7:True;".
			return string.Format("{0}:{1};",ci.ID,visible.ToString());
		}

		public void FromString(string s)
		{
			string[] sa = s.Split(':');
			// A piece that doesn't have exactly one colon keeps the default values. bool.Parse
			// throws on any flag other than true or false.
			if (sa.Length == 2)
			{
				id = sa[0];
				visible = bool.Parse(sa[1]);
			}
		}

		public static List<ChanelItemSetData> FromStrings(string s)
		{
			List<ChanelItemSetData> list = new List<ChanelItemSetData>();
			string[] parts = s.Split(';');
			foreach (string p in parts)
			{
				// This skips the empty piece that the trailing semicolon leaves.
				if (p == "")
				{
					continue;
				}

				ChanelItemSetData item = new ChanelItemSetData();
				item.FromString(p);
				list.Add(item);
			}

			return list;
		}

		public static string ToStrings(List<ChanelItemSetData> items)
		{
			string saved = "";
			foreach (ChanelItemSetData item in items)
			{
				if (item.exist)
				{
					saved += item.ToString();
				}
			}

			return saved;
		}
	}
}
