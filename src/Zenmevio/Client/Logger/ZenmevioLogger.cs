/*
 * Writes log records as indented XML to a rotating numbered file, to per-category files, or both,
 * and can upload those files gzip-compressed to a server. WriteLine filters each record through
 * IsLog and creates the numbered file once, on first use, when File output is on. It then builds
 * the record in memory and appends it under lock(this), the same lock CreateLogFile takes. Every
 * file this class creates starts with LogHeader's text, which the constructor fills with machine
 * details. SendToServer posts the header, then the files in 2048-byte chunks, then an empty
 * request.
 */
namespace Zenmevio.Client.Logger
{
	using System;
	using System.Collections;
	using System.Diagnostics;
	using System.Globalization;
	using System.IO;
	using System.IO.Compression;
	using System.Net;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Xml;

	using Zenmevio.Client;
	using Zenmevio.Client.Base;
	using WelreTia;
	using Zenmevio.Client.Pc;
	using Zenmevio.Client.Utils;
	using Zenmevio.Utils;

	public class ZenmevioLogger : IZenmevioLogger
	{
		#region MEMORY_INFO
		/// <summary>
		/// GlobalMemoryStatus fills these fields in declaration order, so their order and types
		/// must stay as they are; only dwTotalPhys is read.
		/// </summary>
		private struct MEMORY_INFO
		{
			public uint dwLength;
			public uint dwMemoryLoad;
			public uint dwTotalPhys;
			public uint dwAvailPhys;
			public uint dwTotalPageFile;
			public uint dwAvailPageFile;
			public uint dwTotalVirtual;
			public uint dwAvailVirtual;
		}

		[DllImportAttribute("kernel32")]
		private static extern void GlobalMemoryStatus(ref MEMORY_INFO meminfo);
		#endregion

		private const string FileName = "Zenmevio";
		/// <summary>
		/// Size of PostFile's read buffer, so each request carries at most 2048 uncompressed bytes
		/// of a file.
		/// </summary>
		private const int PostMaxSize = 2048;
		#region ZenmevioLoggerSender
		/// <summary>
		/// Each Post is a separate HTTP request to the same URL, so SendToServer depends on calling
		/// them in order: header, file chunks, then PostEnd.
		/// </summary>
		private class ZenmevioLoggerSender
		{
			private string _ServerUrl;
			private CookieContainer cookie = new CookieContainer();

			public ZenmevioLoggerSender(string serverUrl)
			{
				_ServerUrl = serverUrl;
			}

			public void Post(byte[] buffer)
			{
				this.Post(buffer, 0, buffer.Length);
			}

			/// <summary>
			/// A non-zero length is gzip-compressed into the request body, and zero sends no body.
			/// Errors from the request or response are not caught and reach SendToServer's caller.
			/// </summary>
			public void Post(byte[] buffer, int start, int length)
			{
				HttpWebRequest request = ConnectionFactory.CreateHttpWebRequest(_ServerUrl, null, true, true);
				if (length != 0)
				{
					GZipStream stream = new GZipStream(request.GetRequestStream(), CompressionMode.Compress, false);
					stream.Write(buffer, start, length);
					stream.Close();
				}
				HttpWebResponse response = (HttpWebResponse)request.GetResponse();
				response.Close();
			}
			/// <summary>
			/// Sends a request with an empty body; SendToServer issues it after all other posts.
			/// </summary>
			public void PostEnd()
			{
				this.Post(new byte[0]);
			}
		}
		#endregion

		#region PID
		/// <summary>
		/// Static, so one cached value serves every logger; empty means the id has not been read
		/// yet.
		/// </summary>
		private static string _processId = string.Empty;
		private static string CurrentProcessId
		{
			get
			{
				if (string.IsNullOrEmpty(_processId))
				{
					_processId = Process.GetCurrentProcess().Id.ToString();
				}
				return _processId;
			}
		}

		#endregion
		/// <summary>
		/// Group 1 is the attribute text and group 2 the inner text. Multiline only changes ^ and
		/// $, so '.' still stops at newlines, and an ExtData spanning lines does not match.
		/// </summary>
		private Regex _ExtRegex = new Regex(@"<ExtData\s+(.*?)>(.*?)</ExtData>",RegexOptions.Compiled|RegexOptions.Multiline);

		#region trim value
		/// <summary>
		/// Strips one matching pair of double or single quotes; 'x' gives x, while "x' and a lone
		/// quote come back unchanged.
		/// </summary>
		private string TrimValue(string value)
		{
			if (value.Length <= 1)
			{
				return value;
			}
			if(value[0]=='"' && value[value.Length-1] == '"')
			{
				return value.Substring(1,value.Length-2);
			}
			if(value[0]=='\'' && value[value.Length-1] == '\'')
			{
				return value.Substring(1,value.Length-2);
			}
			return value;
		}
		#endregion

		#region category file
		/// <summary>
		/// Maps lower-cased category to its path; an entry is added only after its file has been
		/// created with a header.
		/// </summary>
		private Hashtable _LogFileNames = new Hashtable();
		/// <summary>
		/// Lower-casing makes "Biz" and "biz" share biz.log. A category's first use in this
		/// instance overwrites any file of that name left from before.
		/// </summary>
		private string GetLogFileNameByCategory(string category)
		{
			category = category.ToLower();
			if (! _LogFileNames.ContainsKey(category))
			{
				if (!Directory.Exists(LogFolder))
				{
					Directory.CreateDirectory(LogFolder);
				}
				string logFile = Path.Combine(LogFolder, category + ".log");
				using (StreamWriter sw = new StreamWriter(logFile, false, Encoding.UTF8))
				{
					sw.WriteLine(this.LogHeader.ToString());
				}
				_LogFileNames.Add(category, logFile);
			}
			return _LogFileNames[category] as string;
		}
		#endregion

		private IFrameworkWindow _host;
		/// <summary>
		/// Files copy LogHeader's text when they are created, so header changes made later appear
		/// only in files created afterwards.
		/// </summary>
		public ZenmevioLogger(IFrameworkWindow host)
		{
			this._host = host;
			LogHeader.TimeStamp = DateTime.Now;
			LogHeader.Version = "1.0";
			LogHeader.MachineEnv.OS = Environment.OSVersion.ToString();
			LogHeader.MachineEnv.Language = CultureInfo.CurrentCulture.Name;
			LogHeader.MachineEnv.IE = string.Empty;
			LogHeader.MachineEnv.MemorySize = GetMemorySize();
			LogHeader.MachineEnv.VideoCard = GetVideoCard();
		}
		/// <summary>
		/// Exception always gets a call stack and Sipc never does; other categories get one from
		/// level 20 up, so Biz at 25 gets a stack and at 19 does not.
		/// </summary>
		private bool IsNeedCallStack(string category, int level)
		{
			bool isUpgrade = level >= 20;
			switch(category)
			{
				case "Exception":
					return true;
				case "Sipc":
					return false;
			}
			return isUpgrade;
		}

		private string _LogFile;
		private string _LogFolder;
		private int _ThresholdLevel;


		/// <summary>
		/// Pads the number to three digits; for example, 7 gives Zenmevio.007.log in LogFolder.
		/// </summary>
		private string CombineFileName(int no)
		{
			return Path.Combine(LogFolder, FileName + "." + no.ToString("000") + ".log");
		}
		/// <summary>
		/// A missing file, including a null path, is skipped. A 5000-byte file is sent as posts of
		/// 2048, 2048 and 904 bytes.
		/// </summary>
		private void PostFile(ZenmevioLoggerSender sender, string logFile)
		{
			if (!File.Exists(logFile))
			{
				return;
			}
			byte[] buff = new byte[PostMaxSize];
			using (FileStream fs = new FileStream(logFile, FileMode.Open))
			{
				int length = 0;
				while ((length = fs.Read(buff, 0, buff.Length)) > 0)
				{
					sender.Post(buff, 0, length);
				}
			}
		}
		/// <summary>
		/// Volatile so WriteLine's unlocked check sees the false set inside CreateLogFile;
		/// CreateLogFile checks again under its lock so only one thread creates the file.
		/// </summary>
		private volatile bool _CreateNewLogFile = true;
		public string LogFolder { get { return _LogFolder; } set { _LogFolder = value; } }
		private int _MaxLogNo = 9;
		/// <summary>
		/// Values outside 1 to 100 throw; CombineFileName's three-digit padding still fits 100.
		/// </summary>
		public int MaxLogNo
		{
			get
			{
				return _MaxLogNo;
			}
			set
			{
				if (value <= 0 || value > 100)
				{
					throw new ArgumentException("最大文件号必须在1-100范围之内");
				}
				_MaxLogNo = value;
			}
		}

		private LogType _LogType = LogType.File | LogType.CategoryFile;
		public LogType LogType
		{
			get
			{
				return _LogType;
			}
			set
			{
				_LogType = value;
			}
		}

		public int ThresholdLevel { get { return _ThresholdLevel; } set { _ThresholdLevel = value; } }

		#region IsLog*
		private bool _IsLogException = true;
		public bool IsLogException
		{
			get
			{
				return _IsLogException;
			}
			set
			{
				_IsLogException = value;
			}
		}
		private bool _IsLogInstall = true;
		public bool IsLogInstall
		{
			get
			{
				return _IsLogInstall;
			}
			set
			{
				_IsLogInstall = value;
			}
		}
		private bool _IsLogLiveUpdate = true;
		public bool IsLogLiveUpdate
		{
			get
			{
				return _IsLogLiveUpdate;
			}
			set
			{
				_IsLogLiveUpdate = value;
			}
		}

		private bool _IsLogLogin = true;
		public bool IsLogLogin
		{
			get
			{
				return _IsLogLogin;
			}
			set
			{
				_IsLogLogin = value;
			}
		}
		private bool _IsLogGeneral = true;
		public bool IsLogGeneral
		{
			get
			{
				return _IsLogGeneral;
			}
			set
			{
				_IsLogGeneral = value;
			}
		}
		private bool _IsLogSipc = true;
		public bool IsLogSipc
		{
			get
			{
				return _IsLogSipc;
			}
			set
			{
				_IsLogSipc = value;
			}
		}
		private bool _IsLogConnection = true;
		public bool IsLogConnection
		{
			get
			{
				return _IsLogConnection;
			}
			set
			{
				_IsLogConnection = value;
			}
		}
		private bool _IsLogBiz = true;
		public bool IsLogBiz
		{
			get
			{
				return _IsLogBiz;
			}
			set
			{
				_IsLogBiz = value;
			}
		}
		#endregion

		private string _ServerUrl = string.Empty;
		public string ServerUrl
		{
			get
			{
				return _ServerUrl;
			}
			set
			{
				_ServerUrl = value;
			}
		}

		/// <summary>
		/// If the current user's RecordMyLog setting is on, every record is logged regardless of
		/// level and category. Otherwise a level below ThresholdLevel is dropped, and the category
		/// must match one of the six case-sensitive names below; any other category is dropped.
		/// </summary>
		private bool IsLog(string category, int infoLevel)
		{
			// logged on user
			if (_host != null && _host.AccountManager != null)
			{
				User user = _host.AccountManager.CurrentUser;
				if (user != null)
				{
					if (user.Configuration.SystemSetting.RecordMyLog)
					{
						return true;
					}
				}
			}
			if (infoLevel < ThresholdLevel)
			{
				return false;
			}
			switch (category)
			{
				case "General":
					return IsLogGeneral;
				case "Biz":
					return IsLogBiz;
				case "Connection":
					return IsLogConnection;
				case "LogIn":
					return IsLogLogin;
				case "Sipc":
					return IsLogSipc;
				case "Exception":
					return IsLogException;
			}
			return false;
		}

		/// <summary>
		/// Returns total physical memory as reported by GlobalMemoryStatus, in a uint.
		/// </summary>
		private static uint GetMemorySize()
		{
			MEMORY_INFO memInfo = new MEMORY_INFO();
			GlobalMemoryStatus(ref memInfo);
			return memInfo.dwTotalPhys;
		}

		private static string GetVideoCard()
		{
			return string.Empty;
		}

		private LogHeader _LogHeader=new LogHeader();
		public LogHeader LogHeader { get { return this._LogHeader; } }
		/// <summary>
		/// Uses the first missing name from 001 to MaxLogNo. If every slot exists, files shift down
		/// one number and the top one is reused. With MaxLogNo 3 and 001 to 003 present, 001 is
		/// deleted, 002 becomes 001, 003 becomes 002, and a new 003 is written. It runs once per
		/// instance.
		/// </summary>
		public void CreateLogFile()
		{
			lock (this)
			{
				if (!_CreateNewLogFile) return;

				if (!Directory.Exists(LogFolder))
				{
					Directory.CreateDirectory(LogFolder);
				}
				string logFile = string.Empty;
				for(int i=1;i<=MaxLogNo;i++)
				{
					if(!File.Exists(logFile = CombineFileName(i)))
					{
						break;
					}
					// Cleared so an empty value after the loop means every slot is taken.
					logFile = string.Empty;
				}
				if(string.IsNullOrEmpty(logFile))
				{
					// From the second pass on, the previous name was already moved away, and
					// File.Delete does nothing for a missing file.
					for (int i = 2; i <= MaxLogNo; i++)
					{
						string fileName = CombineFileName(i);
						string previousFileName = CombineFileName(i - 1);
						if (File.Exists(fileName))
						{
							File.Delete(previousFileName);
							File.Move(fileName, previousFileName);
						}
					}
					logFile = CombineFileName(MaxLogNo);
				}

				using(StreamWriter sw = new StreamWriter(logFile ,false, Encoding.UTF8))
				{
					sw.WriteLine(this.LogHeader.ToString());
				}
				_CreateNewLogFile = false;
				_LogFile = logFile;
			}
		}

		/// <summary>
		/// Every exception is swallowed, so a failed write drops the record without telling the
		/// caller. A null detail makes IndexOfAny throw, so such a record is dropped too.
		/// </summary>
		public void WriteLine(string category, int infoLevel, string summary, string detail, string ext)
		{
			if(!IsLog(category,infoLevel))
			{
				return; // log is cancelled
			}
			try
			{
				// Only File output needs the numbered file. If the File flag is set later, the
				// next call creates the file then.
				if(_CreateNewLogFile)
				{
					if((LogType & LogType.File) >0)
					{
						CreateLogFile();
					}
				}
				if(LogType != LogType.None)
				{
					MemoryStream ms = new MemoryStream();
					using(XmlTextWriter sw = new XmlTextWriter(ms,Encoding.UTF8))
					{
						sw.Formatting = Formatting.Indented;
						sw.WriteStartElement("Record");
						sw.WriteAttributeString("pid",CurrentProcessId);
						sw.WriteAttributeString("timestamp", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
						sw.WriteAttributeString("level", infoLevel.ToString());
						sw.WriteAttributeString("category", category);
						sw.WriteStartElement("Summary");
						sw.WriteString(summary);
						sw.WriteEndElement();
						sw.WriteStartElement("Detail");
						// Detail containing < or > goes into CDATA, with "]]>" changed so it
						// cannot end the section early; other text is escaped by WriteString.
						if (detail.IndexOfAny("<>".ToCharArray())>=0)
						{
							// 内包如下特殊字符
							sw.WriteCData(detail.Replace("]]>","?]>"));
						}
						else
						{
							sw.WriteString(detail);
						}
						sw.WriteEndElement();
						sw.WriteStartElement("CallStack");
						// An empty CDATA is written when no stack is needed, so every record has a
						// CallStack element.
						sw.WriteCData(IsNeedCallStack(category, infoLevel) ? DebugHelper.GetCallStackString(1) : string.Empty);
						sw.WriteEndElement();
						sw.WriteStartElement("ExtData");
						if (!string.IsNullOrEmpty(ext))
						{
							// Only the first <ExtData ...>...</ExtData> in ext is parsed. Its
							// key=value pairs become attributes and its inner text becomes CDATA.
							// For example, <ExtData a='x'>body</ExtData> gives a="x" with "body".
							// Text that does not match is kept whole as CDATA. As in Detail, "]]>"
							// becomes "?]>".
							Match m = _ExtRegex.Match(ext);
							if (m.Success)
							{
								foreach (Match mAttr in Regex.Matches(m.Groups[1].Value, @"(\S+?)\s*=\s*(\S+)", RegexOptions.Multiline))
								{
									sw.WriteAttributeString(mAttr.Groups[1].Value, TrimValue(mAttr.Groups[2].Value));
								}
								sw.WriteCData(m.Groups[2].Value.Replace("]]>","?]>"));
							}
							else
							{
								sw.WriteCData(ext.Replace("]]>","?]>"));
							}
						}
						sw.WriteEndElement();
						sw.WriteEndElement();
						// A CRLF follows each record so records in a file are separated by line
						// breaks; ms.ToArray still works after the writer closes ms.
						sw.Flush();
						{
							byte[] nls = Encoding.UTF8.GetBytes("\r\n");
							ms.Write(nls,0,nls.Length);
						}
					}
					// The XML is built outside the lock, and only the appends are serialized. This
					// keeps records from interleaving and keeps appends from racing file creation.
					lock (this)
					{
						string sLog = Encoding.UTF8.GetString(ms.ToArray());
						if ((LogType & LogType.File) != LogType.None)
						{
							File.AppendAllText(_LogFile, sLog, Encoding.UTF8);
						}
						if ((LogType & LogType.CategoryFile) != LogType.None)
						{
							File.AppendAllText(this.GetLogFileNameByCategory(category), sLog, Encoding.UTF8);
						}
					}
				}
			}
			catch{}
		}

		/// <summary>
		/// Throws if ServerUrl is empty. Category files are those created by this instance, taken
		/// from _LogFileNames.
		/// </summary>
		public void SendToServer(LogType logType)
		{
			if(logType == LogType.None) return;
			if(string.IsNullOrEmpty(ServerUrl))
			{
				throw new ApplicationException("未指定服务器URL");
			}
			ZenmevioLoggerSender sender = new ZenmevioLoggerSender(this._ServerUrl);
			sender.Post(LogHeader.ToArray());
			if((logType & LogType.File) >0)
			{
				PostFile(sender,this._LogFile);
			}
			if((logType & LogType.CategoryFile)>0)
			{
				foreach(string fileName in this._LogFileNames.Values)
				{
					PostFile(sender , fileName);
				}
			}
			sender.PostEnd();
		}
	}
}
