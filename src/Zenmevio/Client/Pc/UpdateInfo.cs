/*
 * Reads an update description from an XML document, given as a file path or a stream, into typed
 * fields that callers then read or overwrite through properties. Both loading constructors first
 * run the parameterless one, so the fields hold the client's build date, its URL-encoded version
 * and the optional type until the XML replaces them. The file constructor keeps those defaults
 * when the file is absent, and either constructor throws LiveUpdateException when certain required
 * elements are missing. Save writes the loaded XML back as it was read, and WorkPathInfo holds
 * relative work-file paths.
 */
using System;
using System.IO;
using System.Xml;

using WelreTia;
using Zenmevio.Utils;

namespace Zenmevio.Client.Pc 
{ 
	internal class UpdateInfo   : EventArgs 
	{

		private UpdateType type;
		private XmlDocument config;
		private DateTime buildTime;
		private string targetVersion;
		private string downloadURL=string.Empty;
		/// <summary>
		/// Starts at Int32.MinValue widened to long, and keeps that value only when no XML is
		/// loaded; a read Size element replaces it.
		/// </summary>
		private long size=Int32.MinValue;
		private string hashCode=string.Empty;
		/// <summary>
		/// Stays null unless a Details element is read.
		/// </summary>
		private string[] details;

		/// <summary>
		/// 默认构造函数。
		/// </summary>
		internal UpdateInfo ()
		{
			this.type = UpdateType.optional ;
			this.buildTime = FixedClientSetting.Instance.BuildDate ;
            // Only this default is URL-encoded; a TargetVersion read from XML is stored as its raw
            // text.
            this.targetVersion = HttpWebRequestHelper.UrlEncode(FixedClientSetting.Instance.Version);
		} 

		internal UpdateInfo (string configFile) : this ()
		{
			// 如果配置文件不存在，则返回
			if (!File.Exists (configFile)) 
			{
				// A missing file is not an error: the object keeps its defaults and config stays
				// null, so Save later writes nothing.
				return;
			}
			// 载入升级配置文件
			this.config = new XmlDocument ();
			// With no resolver, Load does not fetch external DTDs or entities that the document
			// references.
			this.config.XmlResolver = null;
			this.config.Load (configFile);
			// Elements are looked up by name among direct children, so the root must be a
			// LiveUpdate element, and a missing Type, TargetVersion, DownloadURL, HashCode or
			// Details child raises a LiveUpdateException naming it.
			XmlElement root = this.config ["LiveUpdate"];
			if (root == null) 
			{
				throw new LiveUpdateException ("配置文件 " + configFile + " 格式错误，LiveUpdate 节点不存在");
			}
			XmlElement xeType = root ["Type"];
			if (xeType == null) 
			{
				throw new LiveUpdateException ("配置文件 " + configFile + " 格式错误，Type 节点不存在");
			}
			try 
			{
				// Matching ignores case, so Optional or OPTIONAL maps to UpdateType.optional; an
				// unknown value is swallowed and the type stays optional.
				this.type = (UpdateType)Enum.Parse (typeof (UpdateType), xeType.InnerText, true);
			}
			catch 
			{
			}

			// BuildTime
			XmlElement xeBuildTime = root ["BuildTime"];
			if (xeType == null) 
			{
				throw new LiveUpdateException ("配置文件 " + configFile + " 格式错误，BuildTime 节点不存在");
			}
			try
			{
				// When the text does not parse, TryParse still writes DateTime.MinValue, replacing
				// the build date set by the default constructor; for example "abc" yields
				// MinValue.
				DateTime.TryParse (xeBuildTime.InnerText, out this.buildTime);
			} 
			catch 
			{
				this.buildTime = DateTime.Now;
			}

			// TargetVersion
			XmlElement xeTargetVersion = root ["TargetVersion"];
			if (xeTargetVersion == null) 
			{
				throw new LiveUpdateException ("配置文件 " + configFile + " 格式错误，TargetVersion 节点不存在");
			}
			// Stored untrimmed, unlike DownloadURL and HashCode, so whitespace around the
			// element's text stays in the version string.
			this.targetVersion = xeTargetVersion.InnerText;

			// DownloadURL
			XmlElement xeDownloadURI = root ["DownloadURL"];
			if (xeDownloadURI == null) 
			{
				throw new LiveUpdateException ("配置文件 " + configFile + " 格式错误，DownloadURL 节点不存在");
			}
			this.downloadURL = xeDownloadURI.InnerText.Trim();

			// Size
			XmlElement xeSize = root ["Size"];
			if (xeType == null) 
			{
				throw new LiveUpdateException ("配置文件 " + configFile + " 格式错误，Size 节点不存在");
			}
			try
			{
				// On unparsable text such as "12MB", TryParse sets size to 0.
				long.TryParse (xeSize.InnerText, out this.size);
			} 
			catch
			{
				this.size = 0L;
			}

			// HashCode
			XmlElement xeHashCode = root ["HashCode"];
			if (xeHashCode == null) 
			{
				throw new LiveUpdateException ("配置文件 " + configFile + " 格式错误，HashCode 节点不存在");
			}
			this.hashCode = xeHashCode.InnerText.Trim();

			// Details
			XmlElement xeDetails = root ["Details"];
			if (xeDetails == null) 
			{
				throw new LiveUpdateException ("配置文件 " + configFile + " 格式错误，Details 节点不存在");
			}
			// Each child node of Details, element or comment alike, becomes one entry holding its
			// text; <Details><Item>a</Item><Item>b</Item></Details> gives {"a", "b"}.
			this.details = new string[xeDetails.ChildNodes.Count];
			for (int i = 0; i < xeDetails.ChildNodes.Count; i++)
			{
				XmlNode child = xeDetails.ChildNodes [i] ;
				this.details [i] = child.InnerText;
			}
		} 

		internal UpdateInfo (Stream configStream) : this ()
		{	
			// 载入升级配置文件
			this.config = new XmlDocument ();
			this.config.XmlResolver = null;
			// The same element checks and parsing rules as the file constructor follow; the
			// messages carry no path because a stream has none to name.
			this.config.Load (configStream);

			XmlElement root = this.config ["LiveUpdate"];
			if (root == null) 
			{
                throw new LiveUpdateException("配置文件 格式错误，LiveUpdate 节点不存在");
			}
			XmlElement xeType = root ["Type"];
			if (xeType == null) 
			{
				throw new LiveUpdateException ("配置文件 格式错误，Type 节点不存在");
			}
			try 
			{
				this.type = (UpdateType)Enum.Parse (typeof (UpdateType), xeType.InnerText, true);
			}
			catch 
			{
			}

            // BuildTime
            XmlElement xeBuildTime = root["BuildTime"];
            if (xeType == null)
            {
                throw new LiveUpdateException("配置文件 格式错误，BuildTime 节点不存在");
            }
            try
            {
                DateTime.TryParse(xeBuildTime.InnerText, out this.buildTime);
            }
            catch
            {
                this.buildTime = DateTime.Now;
            }

            // TargetVersion
            XmlElement xeTargetVersion = root["TargetVersion"];
            if (xeTargetVersion == null)
            {
                throw new LiveUpdateException("配置文件 格式错误，TargetVersion 节点不存在");
            }
            this.targetVersion = xeTargetVersion.InnerText;

            // DownloadURL
            XmlElement xeDownloadURI = root["DownloadURL"];
            if (xeDownloadURI == null)
            {
                throw new LiveUpdateException("配置文件 格式错误，DownloadURL 节点不存在");
            }
            this.downloadURL = xeDownloadURI.InnerText.Trim();

            // Size
            XmlElement xeSize = root["Size"];
            if (xeType == null)
            {
                throw new LiveUpdateException("配置文件 格式错误，Size 节点不存在");
            }
            try
            {
                long.TryParse(xeSize.InnerText, out this.size);
            }
            catch
            {
                this.size = 0L;
            }

            // HashCode
            XmlElement xeHashCode = root["HashCode"];
            if (xeHashCode == null)
            {
                throw new LiveUpdateException("配置文件 格式错误，HashCode 节点不存在");
            }
            this.hashCode = xeHashCode.InnerText.Trim();

            // Details
            XmlElement xeDetails = root["Details"];
            if (xeDetails == null)
            {
                throw new LiveUpdateException("配置文件 格式错误，Details 节点不存在");
            }
            this.details = new string[xeDetails.ChildNodes.Count];
            for (int i = 0; i < xeDetails.ChildNodes.Count; i++)
            {
                XmlNode child = xeDetails.ChildNodes[i];
                this.details[i] = child.InnerText;
            }
		} 

		internal void Save (string configFile)
		{
			// config is set only by the loading constructors, so an object built by the default
			// constructor, or from an absent file, saves nothing; property changes are never
			// written back into the XML.
			if (this.config != null) 
			{
				this.config.Save (configFile);
			}
		}

		public UpdateType Type 
		{
			get 
			{
				return this.type;
			} 
			set 
			{
				this.type = value;
			}
		} 

		public DateTime BuildTime 
		{
			get 
			{
				return this.buildTime;
			} 
			set 
			{
				this.buildTime = value;
			}
		} 

		public string TargetVersion 
		{
			get 
			{
				return this.targetVersion;
			} 
			set 
			{
				this.targetVersion = value;
			}
		} 

		public string DownloadURL 
		{
			get 
			{
				return this.downloadURL;
			} 
			set 
			{
				this.downloadURL = value;
			}
		} 

		public long Size 
		{
			get 
			{
				return this.size;
			} 
			set 
			{
				this.size = value;
			}
		} 

		public string HashCode 
		{
			get 
			{
				return this.hashCode;
			} 
			set 
			{
				this.hashCode = value;
			}
		} 

		public string[] Details 
		{
			get 
			{
				return this.details;
			} 
			set 
			{
				this.details = value;
			}
		} 
	} 

	/// <summary>
    /// LiveUpdate 文件工作路径信息
	/// </summary>
	public class WorkPathInfo 
	{
		/// <summary>
		/// None of these defaults starts with a drive letter, so passing one to GetFullPath joins
		/// it onto ApplicationDataDir; DownloadDir keeps its trailing backslash.
		/// </summary>
		private string _DownloadDir = @"LiveUpdate\Download\";
        private string _SvrInfoFile = @"LiveUpdate\ServerVersion.xml";
        private string _clientUpdateFile = @"LiveUpdate\FetionUpdate.exe";
        private string _DlStatInfoFile = @"LiveUpdate\DLState.ini";
		private string _LogFile = @"LiveUpdate\LiveUpdate.log" ;

        /// <summary>
        /// Only code in the same assembly can create an instance, which starts with the default
        /// paths above.
        /// </summary>
        internal WorkPathInfo()
        { 
        
        }

        /// <summary>
        /// 下载目录
        /// </summary>
		public string DownloadDir
		{
			get 
			{
				return this._DownloadDir;
			}
            set
            {
                // Setters take any string unchecked; an absolute drive path set here is used as is
                // when resolved through GetFullPath.
                this._DownloadDir = value;
            }
		} 

        /// <summary>
        /// 更新server版本信息
        /// </summary>
        public string SvrInfoFile
		{
		    get 
            {
				return this._SvrInfoFile;
			}
            set
            {
                this._SvrInfoFile = value;
            }
		} 

        /// <summary>
        /// 更新工具信息文件
        /// </summary>
        public string ClientUpdateFile
		{
		    get 
            {
				return this._clientUpdateFile;
			}
            set
            {
                this._clientUpdateFile = value;
            }
		} 

        /// <summary>
        /// 升级WORK状态
        /// </summary>
        public string DlStatInfoFile
		{
		    get 
            {
				return this._DlStatInfoFile;
			}
            set
            {
                this._DlStatInfoFile = value;
            }
		} 

        /// <summary>
        /// LOG日志文件
        /// </summary>
		public string LogFile
		{
			get 
			{
				return this._LogFile;
			}
            set
            {
                this._LogFile = value;
            }
		}
	}

}
