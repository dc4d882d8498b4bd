/*
 * Downloads a URL to a local path through a temporary ".Downloading" file. It resumes from bytes
 * already on disk with an HTTP range request and moves the file into place only after the whole
 * body has been read. Download sets the Downloading flag and raises begin, per-chunk and end
 * events through FuncDispatcher; a finally block clears the flag and raises the end event.
 * HasDownloadedSize, FileSize and LastModified refuse changes while Downloading is set, and chunk
 * writes update HasDownloadedSize under DownloadLocker.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Threading;
using Zenmevio.Client.Base;
using WelreTia;

namespace Zenmevio.Client.Pc {
	internal class Downloader {
		public Downloader() {
		}

		private IWebProxy _WebProxy = WebRequest.DefaultWebProxy;
		public IWebProxy WebProxy {
			get { return _WebProxy; }
			set { _WebProxy = value; }
		}

		private const int MaxTryTimes = 10;

		public object DownloadLocker = new object();

		public void Download(String url, String path) {
			bool isComplete = true;
			try {
				_Downloading = true;
				this.RaiseBeginDownload();

				if (File.Exists(path)) {
					File.SetAttributes(path, FileAttributes.Normal);
					File.Delete(path);
				}

				String tempPath = path + ".Downloading";

				if (!Directory.Exists(Path.GetDirectoryName(tempPath))) {
					Directory.CreateDirectory(Path.GetDirectoryName(tempPath));
				}

				// This reconciles the stored progress count with the temp file. If the count
				// exceeds the file length, the download starts over. If it is smaller, the file
				// length is adopted. For example, a stored 0 with a 5000-byte file becomes 5000,
				// and PartDownloaded reports 5000.
				if (!File.Exists(tempPath)) {
					_HasDownloadedSize = 0;
				} else {
					long tempSize = new FileInfo(tempPath).Length;
					if (_HasDownloadedSize > tempSize) {
						_HasDownloadedSize = 0;
						File.Delete(tempPath);
					} else if (_HasDownloadedSize < tempSize) {
						_HasDownloadedSize = tempSize;
						using (FileStream fse = new FileStream(tempPath, FileMode.Open, FileAccess.Write)) {
							fse.SetLength(_HasDownloadedSize);
							this.RaisePartDownloadedEvent(_HasDownloadedSize);
						}
					}
				}

				using (FileStream fs = new FileStream(tempPath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None)) {
					fs.Seek(0, SeekOrigin.End);
					try {
						HttpWebRequest req = ConnectionFactory.CreateHttpWebRequest(url, null, false, false);


						if (HasDownloadedSize > 0) {
							// The checked cast throws OverflowException once the offset passes
							// int.MaxValue. The generic catch below wraps that exception in a
							// DownloadException.
							req.AddRange(checked((int)HasDownloadedSize));
						}

						HttpWebResponse resp = null;
						int tryCount = 0;
						// Only a WebException whose response has status 408 is retried. tryCount
						// runs from 0 to 10, so up to 11 attempts are made before the exception
						// propagates.
						while (true) {
							try {
								resp = (HttpWebResponse)req.GetResponse();
								break;
							} catch (WebException ex) {
								if (tryCount >= MaxTryTimes) {
									throw;
								}
								if (ex.Response == null) {
									throw;
								}
								if ((ex.Response as HttpWebResponse).StatusCode != HttpStatusCode.RequestTimeout) {
									throw;
								}
							} catch (Exception) {
								throw;
							}
							tryCount++;
						}

						using (resp) {
							int code = (int)resp.StatusCode;
							if (code >= 200 && code <= 299) {
								// A 204 response deletes the temp file and returns before
								// File.Move runs. The finally block still reports the download as
								// complete.
								if (code == 204) {
									fs.Close();
									File.Delete(tempPath);
									return;
								}
								// A success code other than 206 carries the full body. Any partial
								// bytes are dropped so that the body is not appended after them.
								if (code != 206 && fs.Length > 0) {
									fs.SetLength(0);
									fs.Seek(0, SeekOrigin.Begin);
									_HasDownloadedSize = 0;
								}
								using (Stream stm = resp.GetResponseStream()) {
									byte[] buff = new byte[32 * 1024];
									int size;
									try {
										while ((size = stm.Read(buff, 0, buff.Length)) > 0) {
											lock (DownloadLocker) {
												fs.Write(buff, 0, size);
												_HasDownloadedSize = fs.Length;
											}
											// Here Size is this chunk's byte count, whereas the
											// event raised during reconciliation carries the
											// running total.
											this.RaisePartDownloadedEvent(size);
										}
									} finally {
										_HasDownloadedSize = fs.Length;
										// The zero-size event marks the end of reading, whether
										// the stream ended normally or threw.
										this.RaisePartDownloadedEvent(0);
									}
								}
							} else {
								// Non-2xx codes are rethrown unchanged by the DownloadException
								// catch below.
								throw new DownloadException(String.Empty, code);
							}
						}
					} catch (DownloadException) {
						isComplete = false;
						throw;
					} catch (WebException win) {
						isComplete = false;
						HttpWebResponse resp = win.Response as HttpWebResponse;
						// Status is 0 when the exception carries no HTTP response, such as a
						// connection failure.
						int status = (int)(resp == null ? 0 : resp.StatusCode);
						if (win.Response != null) {
							win.Response.Close();
						}
						throw new DownloadException(win.Message + "\tUrl:" + url, status, win);
					} catch (ThreadAbortException) {
						// An aborted thread is reported as complete. The temp file is kept, so a
						// later call can resume from it.
						isComplete = true;
						// cancel downloading
						throw;
					} catch (Exception ex) {
						isComplete = false;
						throw new DownloadException(ex.Message + "\tUrl:" + url, ex);
					}
				}

				// Any existing file at path was deleted at the start, so the move does not collide
				// with it.
				File.Move(tempPath, path);
			} finally {
				_Downloading = false;
				this.RaiseEndDownload(isComplete);
			}
		}



		DateTime _LastModified = DateTime.MinValue;

		public event EventHandler<PartDownloadedEventArgs> PartDownloaded;

		public event EventHandler BeginDownload;

		public event EventHandler<EndDownloadedEventArgs> EndDownload;

		private void RaiseBeginDownload() {
			FuncDispatcher.InvokeEventHandlerInUiThread(this, this.BeginDownload, null);
		}

		private void RaiseEndDownload(bool isComplete) {
			FuncDispatcher.InvokeEventHandlerInUiThread<EndDownloadedEventArgs>(this, this.EndDownload, new EndDownloadedEventArgs(isComplete));
		}

		private void RaisePartDownloadedEvent(long size) {
			FuncDispatcher.InvokeEventHandlerInUiThread<PartDownloadedEventArgs>(this, this.PartDownloaded, new PartDownloadedEventArgs(size));
		}

		/// <summary>
		/// Callers may set this value before Download to state prior progress. Download checks it
		/// against the temp file's length.
		/// </summary>
		private long _HasDownloadedSize = 0;

		public long HasDownloadedSize {
			get { return _HasDownloadedSize; }
			set {
				if (this.Downloading) {
					throw new DownloadException("在下载过程中更改了已下载字节大小");
				}
				if (value < 0) {
					throw new ArgumentException("设置了小于零的已下载字节大小");
				}
				_HasDownloadedSize = value;
			}
		}


		private long _FileSize = 0;

		public long FileSize {
			get { return _FileSize; }
			set {
				if (this.Downloading) {
					throw new DownloadException("在下载过程中更改了文件大小");
				}
				if (value < 0) {
					throw new DownloadException("设置了小于零的字节数");
				}
				_FileSize = value;
			}
		}



		private volatile bool _Downloading = false;

		public bool Downloading {
			get { return _Downloading; }
		}


		public DateTime LastModified {
			get { return _LastModified; }
			set {
				if (this.Downloading) {
					throw new DownloadException("在下载过程中更改了上次修改时间");
				}
				_LastModified = value;
			}
		}
	}

	/// <summary>
	/// Size holds a chunk length, a resumed total, or 0 at the end of a read.
	/// </summary>
	class PartDownloadedEventArgs : EventArgs {
		public PartDownloadedEventArgs(long size) {
			_Size = size;
		}

		private long _Size;

		public long Size {
			get { return _Size; }
		}
	}

	/// <summary>
	/// IsComplete is false only when Download failed with an exception other than a thread abort.
	/// </summary>
	class EndDownloadedEventArgs : EventArgs {
		public EndDownloadedEventArgs(bool isComplete) {
			_isComplete = isComplete;
		}

		private bool _isComplete = true;

		public bool IsComplete {
			get { return _isComplete; }
		}
	}
}
