/*
 * Carries a registration result as event data: error code, sid, explanation text and uri, each a
 * plain settable property with no checks.
 */
using System;

namespace WelreTia
{
	public class RegisterResultEventArgs : EventArgs
	{
		private short _errCode;
		private long _sid;
		private string _explain;
		private string _uri;

		public short ErrorCode
		{
			get { return this._errCode; }
			set { this._errCode = value; }
		}

		public long Sid
		{
			get { return this._sid; }
			set { this._sid = value; }
		}

		public string Explain
		{
			get { return this._explain; }
			set { this._explain = value; }
		}

		/// <summary>
		/// iic uri
		/// </summary>
		public string Uri
		{
			get { return this._uri; }
			set { this._uri = value; }
		}
	}
}
