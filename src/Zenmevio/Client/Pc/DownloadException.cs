using System;

namespace Zenmevio.Client.Pc {
	/// <summary>
	/// Raised by Downloader when a download fails or its state is changed while it runs. Code holds
	/// the HTTP status code of the failed response, or 0 when there was none.
	/// </summary>
	internal class DownloadException : Exception {
		private int _Code;

		public DownloadException(string message)
			: base(message) {
		}

		public DownloadException(string message, Exception innerException)
			: base(message, innerException) {
		}

		public DownloadException(string message, int code)
			: this(message, code, null) {
		}

		public DownloadException(string message, int code, Exception innerException)
			: base(message, innerException) {
			_Code = code;
		}

		public int Code {
			get { return _Code; }
		}
	}
}
