/*
 * Loads branding strings from oem.config in the startup directory into one process-wide instance
 * created by the static field initializer. The private constructor reads five elements under the
 * root's OemSetting node and keeps them in fields, and the read-only properties return those
 * fields.
 */
namespace WelreTia
{
    using Zenmevio.Client.Resource;
    using System;
    using System.IO;
    using System.Windows.Forms;
    using System.Xml;

    public class OemSetting
    {
        private const string _oemCfgFile = "oem.config";
        /// <summary>
        /// Created once, when the type is first used, so the file is read at most once per process
        /// and later edits to it take effect only after a restart.
        /// </summary>
        private static OemSetting _oemSetting = new OemSetting();
        private const string _NN_oemShortName = "OemSetting/ShortName";
        private const string _NN_oemFullName = "OemSetting/FullName";
        private const string _NN_oemEnglishName = "OemSetting/EnglishName";
        private const string _NN_oemLogo = "OemSetting/Logo";
        private const string _NN_oemTag = "OemSetting/Tag";
        private string _oemShortName;
        private string _oemFullName;
        private string _oemEnglishName;
        private string _oemTag;
        private string _oemLogo;

        private OemSetting()
        {
            string path = Path.Combine(ZenmevioPathInfo.StartupPath, _oemCfgFile);
            // With no file present, all five fields stay null rather than empty.
            if (File.Exists(path))
            {
                XmlDocument document = new XmlDocument();
                // A load or parse failure is swallowed, leaving fields read before the failure set
                // and the rest null; a malformed file fails in Load, so all five stay null.
                try
                {
                    document.Load(path);
                    XmlNode node = document.DocumentElement.SelectSingleNode(_NN_oemShortName);
                    // Each value is trimmed, and a missing element yields an empty string.
                    this._oemShortName = (node != null) ? node.InnerText.Trim() : string.Empty;
                    XmlNode fullNameNode = document.DocumentElement.SelectSingleNode(_NN_oemFullName);
                    this._oemFullName = (fullNameNode != null) ? fullNameNode.InnerText.Trim() : string.Empty;
                    XmlNode englishNameNode = document.DocumentElement.SelectSingleNode(_NN_oemEnglishName);
                    this._oemEnglishName = (englishNameNode != null) ? englishNameNode.InnerText.Trim() : string.Empty;
                    XmlNode logoNode = document.DocumentElement.SelectSingleNode(_NN_oemLogo);
                    this._oemLogo = (logoNode != null) ? logoNode.InnerText.Trim() : string.Empty;
                    XmlNode tagNode = document.DocumentElement.SelectSingleNode(_NN_oemTag);
                    this._oemTag = (tagNode != null) ? tagNode.InnerText.Trim() : string.Empty;
                }
                catch
                {
                }
            }
        }

        public static OemSetting Instance
        {
            get
            {
                return _oemSetting;
            }
        }

        public string OemEnglishName
        {
            get
            {
                return this._oemEnglishName;
            }
        }

        public string OemFullName
        {
            get
            {
                return this._oemFullName;
            }
        }

        public string OemLogo
        {
            get
            {
                return this._oemLogo;
            }
        }

        public string OemShortName
        {
            get
            {
                return this._oemShortName;
            }
        }

        public string OemTag
        {
            get
            {
                return this._oemTag;
            }
        }
    }
}
